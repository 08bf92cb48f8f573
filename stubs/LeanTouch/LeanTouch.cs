// Stand-in for the Lean Touch plug-in's LeanPanSmooth and LeanZoomCameraSmooth (no touch input here).
using UnityEngine;

namespace Lean.Touch {
    // Pans its camera by finger drags in the plug-in; here it only holds its enabled flag.
    public class LeanPanSmooth : MonoBehaviour {
    }

    // Eases its camera's orthographicSize (orthographic) or fieldOfView toward Target every frame;
    // an unset Target starts at the camera's current value.
    public class LeanZoomCameraSmooth : MonoBehaviour {
        public Camera Camera;
        public float Target;
        public float Dampening = 10f;

        Camera Cam { get { return Camera != null ? Camera : Camera.main; } }

        void Start() {
            Camera cam = Cam;
            if (cam != null && Target == 0f) {
                Target = cam.orthographic ? cam.orthographicSize : cam.fieldOfView;
            }
        }

        void Update() {
            Camera cam = Cam;
            if (cam == null) {
                return;
            }
            float t = 1f - System.MathF.Exp(-Dampening * Time.deltaTime);
            if (cam.orthographic) {
                cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, Target, t);
            } else {
                cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, Target, t);
            }
        }
    }
}
