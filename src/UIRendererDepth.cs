/*
 * At start, gives each active Renderer here and below the sortingOrder order.
 */
using UnityEngine;

public class UIRendererDepth : MonoBehaviour
{
    public int order;

    void Start()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach(Renderer sprite in renderers)
        {
            sprite.sortingOrder = order;
        }
    }
}
