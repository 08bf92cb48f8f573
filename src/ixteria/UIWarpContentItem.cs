/*
 * Positions and names one item of a UIWarpContent by its index and calls the content's
 * onInitializeItem callback.
 */
using UnityEngine;

namespace ixteria
{
    public class UIWarpContentItem : MonoBehaviour
    {

        private int index;
        private UIWarpContent warpContent;

        void OnDestroy()
        {
            warpContent = null;
        }

        /// <summary>
        /// Must be set before Index, whose setter dereferences it.
        /// </summary>
        public UIWarpContent WarpContent
        {
            set
            {
                warpContent = value;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
                transform.localPosition = warpContent.getLocalPositionByIndex(index);
                // Pads one-digit indices, so 7 becomes "07" and 12 stays "12".
                gameObject.name = index < 10 ? "0" + index : "" + index;
                // Negative indices are still positioned and renamed but skip the callback.
                if (warpContent.onInitializeItem != null && index >= 0)
                {
                    warpContent.onInitializeItem(gameObject, index);
                }
            }
        }
    }
}
