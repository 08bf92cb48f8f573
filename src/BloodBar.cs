using UnityEngine;

/// <summary>
/// Health bar over a monster. updatePercent gets the share of health taken (0 full, 1 empty), and
/// the bar child is scaled along x to the share left.
/// </summary>
public class BloodBar : MonoBehaviour
{
    public Transform bar;       // the fill; its scale at start stands for full health

    private float _fullScaleX = -1;

    public void updatePercent(float percent)
    {
        if (_fullScaleX < 0)
        {
            _fullScaleX = bar.localScale.x;
        }
        Vector3 scale = bar.localScale;
        scale.x = _fullScaleX * (1 - Mathf.Clamp01(percent));
        bar.localScale = scale;
    }
}
