/*
 * Static helpers switch map panning and touch input on or off and set the map camera's zoom
 * target. They find the Lean Touch components by scene path on first use and cache them in static
 * fields.
 */
using UnityEngine;
using Lean.Touch;

namespace ixteria {
    public class MapController : MonoBehaviour {
        private static GameObject leanTouchObject = null;
        private static Lean.Touch.LeanPanSmooth LeanPanSmoothScript = null;
        private static Lean.Touch.LeanZoomCameraSmooth LeanZoomCameraSmoothScript = null;

        public static void setMapEnable(bool value) {
            // Both references are cached together, but only the pan script is checked. If a path
            // is missing, Find returns null and the GetComponent call on it throws.
            if (null == LeanPanSmoothScript) {
                LeanPanSmoothScript = UnityEngine.GameObject.Find("mapCameraP/Camera").GetComponent<LeanPanSmooth>();
                leanTouchObject = UnityEngine.GameObject.Find("mapCameraP/LeanTouch");
            }

            LeanPanSmoothScript.enabled = value;
            // Deactivating the LeanTouch object also deactivates its children, including the zoom
            // script's object.
            leanTouchObject.SetActive(value);
        }

        public static void setMapSize(float value) {
            if (null == LeanZoomCameraSmoothScript) {
                LeanZoomCameraSmoothScript = UnityEngine.GameObject.Find("mapCameraP/LeanTouch/LeanZoomCameraSmooth").GetComponent<LeanZoomCameraSmooth>();
            }

            LeanZoomCameraSmoothScript.Target = value;
        }
    }
}
