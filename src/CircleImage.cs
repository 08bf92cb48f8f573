using UnityEngine;

/// <summary>
/// Round image (player portraits): only the circle inside its rect takes pointer hits.
/// </summary>
public class CircleImage : BaseImage
{
    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        RectTransform rectTrans = rectTransform;
        Vector3 point = screenPoint;
        if (eventCamera != null)
        {
            // The screen point is taken at the depth of the rect's centre.
            point.z = eventCamera.WorldToScreenPoint(rectTrans.position).z;
            point = eventCamera.ScreenToWorldPoint(point);
        }
        Vector3 local = rectTrans.InverseTransformPoint(point);
        Rect rect = rectTrans.rect;
        float dx = (local.x - rect.x) / rect.width * 2 - 1;
        float dy = (local.y - rect.y) / rect.height * 2 - 1;
        return dx * dx + dy * dy <= 1;
    }
}
