using UnityEngine;

namespace ixteria
{
    /// <summary>
    /// Grid of list items: item i sits in row i / maxPerLine and column i % maxPerLine, rows going
    /// down from the origin. onInitializeItem is called when an item gets its index.
    /// </summary>
    public class UIWarpContent : MonoBehaviour
    {
        public delegate void OnInitializeItem(GameObject go, int dataIndex);

        public OnInitializeItem onInitializeItem;

        public int maxPerLine = 1;
        public float cellWidth = 100;
        public float cellHeight = 100;
        public float cellWidthSpace = 0;
        public float cellHeightSpace = 0;

        public Vector3 getLocalPositionByIndex(int index)
        {
            float x = (index % maxPerLine) * (cellWidth + cellWidthSpace);
            float y = -(index / maxPerLine) * (cellHeight + cellHeightSpace);
            return new Vector3(x, y, 0);
        }
    }
}
