using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image base for the project's own image kinds: it shows a sprite and gives the layout sizes
/// computed from it, at the canvas' reference of 100 pixels per unit.
/// </summary>
public class BaseImage : MaskableGraphic
{
    const float referencePixelsPerUnit = 100;

    [SerializeField]
    private Sprite m_Sprite;
    private Sprite m_OverrideSprite;

    public Sprite sprite
    {
        get { return m_Sprite; }
        set
        {
            m_Sprite = value;
            SetAllDirty();
        }
    }

    // The sprite shown: the override when one is set, else sprite.
    public Sprite overrideSprite
    {
        get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
        set
        {
            m_OverrideSprite = value;
            SetAllDirty();
        }
    }

    public override Texture mainTexture
    {
        get { return overrideSprite != null ? overrideSprite.texture : null; }
    }

    public float pixelsPerUnit
    {
        get
        {
            float spritePixelsPerUnit = overrideSprite != null ? overrideSprite.pixelsPerUnit : referencePixelsPerUnit;
            return spritePixelsPerUnit / referencePixelsPerUnit;
        }
    }

    public float minWidth
    {
        get { return 0; }
    }

    // The sprite's width in pixels over pixelsPerUnit; 0 without a sprite.
    public float preferredWidth
    {
        get { return overrideSprite != null ? overrideSprite.rect.width / pixelsPerUnit : 0; }
    }

    public float flexibleWidth
    {
        get { return -1; }
    }

    public float minHeight
    {
        get { return 0; }
    }

    public float preferredHeight
    {
        get { return overrideSprite != null ? overrideSprite.rect.height / pixelsPerUnit : 0; }
    }

    public float flexibleHeight
    {
        get { return -1; }
    }

    public int layoutPriority
    {
        get { return 0; }
    }

    // Sizes are read from the sprite when asked, so there is nothing to prepare here.
    public void CalculateLayoutInputHorizontal()
    {
    }

    public void CalculateLayoutInputVertical()
    {
    }

    // Nothing is derived from the serialized fields, so there is nothing to fix up around
    // serialization.
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
    }

    // The raycaster has already found the point inside the rect; the whole rect is hit.
    public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return true;
    }
}
