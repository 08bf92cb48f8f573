/*
 * Each frame, sets this RectTransform's height to the summed heights of active children plus
 * spacing per child, and copies it to element.minHeight.
 */
using UnityEngine;
using UnityEngine.UI;

public class VerticalStretchElement : MonoBehaviour {
    public int spacing;
    public LayoutElement element;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        var rect = gameObject.GetComponent<RectTransform>();

        var height = 0f;
        var childCount = gameObject.transform.childCount;
        for (var i = 0; i < childCount; i++)
        {
            var child = gameObject.transform.GetChild(i);
            if (child.gameObject.activeSelf == true)
            {
                var childRect = child.GetComponent<RectTransform>();
                height += childRect.sizeDelta.y;
            }
        }
        // Spacing counts inactive children too: heights 40 and 60 plus one inactive child, with
        // spacing 5, give 115.
        height += spacing * childCount;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
        element.minHeight = height;
	}
}
