// Stand-in for UnityEngine.UI's components (Graphic, MaskableGraphic, Image, RawImage, Text,
// Selectable, Button, InputField, Slider, LayoutElement). Nothing is drawn or laid out: they keep
// their values and fire their events when set from code.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Graphic : UIBehaviour {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        // Each graphic gets its own default material on first use.
        public virtual Material material {
            // Unity's getter hands back one shared default material without storing it; here a new
            // Material is made and kept in m_Material.
            get { return m_Material ?? (m_Material = new Material(Shader.Find("UI/Default"))); }
            set { m_Material = value; }
        }

        public virtual Texture mainTexture { get { return null; } }

        // UI components live on a RectTransform; one is added when missing.
        public RectTransform rectTransform {
            get { return GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>(); }
        }

        public virtual void SetNativeSize() { }
        public virtual void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Sprite m_OverrideSprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite ?? m_Sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>
        /// With no sprite this gives null, where Unity falls back to the material's main texture or
        /// a white texture.
        /// </summary>
        public override Texture mainTexture { get { return overrideSprite?.texture; } }

        // The rect takes the sprite's size in pixels.
        public override void SetNativeSize() {
            Sprite s = overrideSprite;
            // Unity also scales the size by the sprite's pixels per unit against the canvas and
            // sets anchorMax to anchorMin; here only sizeDelta changes, to the raw rect size.
            if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic {
        public Texture texture;

        public override Texture mainTexture { get { return texture; } }

        public override void SetNativeSize() {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Text : MaskableGraphic {
        [SerializeField] string m_Text = "";
        public int fontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : UIBehaviour {
        public enum Transition { ColorTint = 1, Animation = 3 }

        public Transition transition = Transition.ColorTint;
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        // Setting a new text fires onValueChanged with it.
        public string text {
            get { return m_Text; }
            set {
                value = value ?? "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // Clamped to m_MinValue..m_MaxValue; a change fires onValueChanged.
        public float value {
            get { return m_Value; }
            set {
                value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (value == m_Value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class LayoutElement : UIBehaviour {
        public float minHeight = -1f;
        public float preferredWidth = -1f, preferredHeight = -1f;
    }
}
