/*
 * At start, shrinks pages on wider screens by the width/height ratio; ratios at or below 0.62
 * leave them unscaled.
 */
using UnityEngine;

public class screenAdapter : MonoBehaviour {
    public GameObject[] pages;
	// Use this for initialization
	void Start () {
        float screenRadio = (float)Screen.width / Screen.height;
        Debug.Log("screenRadio = "+ screenRadio+ "   Screen.width="+ Screen.width + "   Screen.height="+ Screen.height);
        // Scale is k·(1 − ratio): ratio 0.75 gives 0.7 with k 2.8, and ratio 0.65 gives 0.875 with
        // k 2.5.
        if (screenRadio > 0.72)
        {
            foreach (var page in pages)
            {
                page.transform.localScale = new Vector2(2.8f* (1 - screenRadio), 2.8f * (1 - screenRadio));
            }
            
        }
        else if(screenRadio > 0.62)
        {
            foreach (var page in pages)
            {
                page.transform.localScale = new Vector2(2.5f * (1 - screenRadio), 2.5f * (1 - screenRadio));
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
