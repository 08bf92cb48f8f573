// Stand-in for Unity's rendering objects (Shader, Material, Renderer, SpriteRenderer, Camera,
// Projector, GL). Nothing is drawn: they keep their settings, and Camera computes its matrices and
// screen mappings for real from its transform, its fields and Screen's size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Shader : Object {
        public static Shader Find(string name) {
            return new Shader { name = name };
        }
    }

    public class Material : Object {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) {
            this.shader = shader;
        }

        public Material(Material source) {
            shader = source.shader;
            props = new Dictionary<string, object>(source.props);
            color = source.color;
            name = source.name;
        }

        public Color color = Color.white;

        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { props[name] = value; }
    }

    public class Renderer : Component {
        Material shared;
        // A clone gets its own instance again when it first asks for .material.
        [NonSerialized] bool own;
        public int sortingOrder;

        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material {
            get {
                if (!own) {
                    shared = shared == null ? new Material(Shader.Find("Sprites/Default")) : new Material(shared);
                    own = true;
                }
                return shared;
            }
            set { shared = value; own = true; }
        }
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
    }

    public class Camera : Behaviour {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;

        // The first enabled, active camera tagged MainCamera.
        public static Camera main {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public Matrix4x4 projectionMatrix {
            get {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float w = orthographicSize * aspect;
                return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            }
        }

        // View space looks down -z, so the camera's forward axis is flipped.
        public Matrix4x4 worldToCameraMatrix {
            get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Vector3 WorldToViewportPoint(Vector3 p) {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
            Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            float w = c.w == 0 ? 1e-6f : c.w;
            return new Vector3((c.x / w + 1f) / 2f, (c.y / w + 1f) / 2f, -v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 vp = WorldToViewportPoint(p);
            return new Vector3(vp.x * pixelWidth, vp.y * pixelHeight, vp.z);
        }

        // z is the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 p) {
            Matrix4x4 inv = projectionMatrix.inverse;
            Vector4 n = inv * new Vector4(p.x * 2f - 1f, p.y * 2f - 1f, -1f, 1f);
            var near = new Vector3(n.x / n.w, n.y / n.w, n.z / n.w);
            Vector3 view = orthographic ? new Vector3(near.x, near.y, -p.z) : near * (p.z / -near.z);
            return cameraToWorldMatrix.MultiplyPoint3x4(view);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
        }

        public void Render() { }
    }

    public class Projector : Behaviour {
        public float nearClipPlane = 0.1f;
        public float farClipPlane = 100f;
        public float fieldOfView = 60f;
        public Material material = new Material(Shader.Find("Projector/Multiply"));
    }

    public static class GL {
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) {
            return proj;
        }
    }
}
