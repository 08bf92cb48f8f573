/*
 * Records, on each new press, whether the first touch or the mouse was over a UI element, for
 * other code to query through isTouchOnUI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ixteria
{
    public class UITouchDetect : MonoBehaviour
    {

        private static bool s_bIsTouchOnUI = false;

        // Update is called once per frame
        //检测手指触碰是否在UI上 使用手指FingerAbleUse 为原点的 PC 上使用的是鼠标
        void Update()
        {
            // Updated only on a new press, so the value holds until the next one.
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
                // -1 is the EventSystem pointer id for the mouse; a touch uses its finger id.
                int pointerId = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
                if (EventSystem.current.IsPointerOverGameObject(pointerId))
                {
                    s_bIsTouchOnUI = true;
                }
                else
                {
                    s_bIsTouchOnUI = false;
                }
            }
        }

        public static bool isTouchOnUI()
        {
            return s_bIsTouchOnUI;
        }
    }

}
