/*
 * Switches from the logo scene to the scene named main, once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoScene : MonoBehaviour {
    private bool bFirstEnter = true;
    private float fDelta = 0f;

    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        if(bFirstEnter)
        {
            fDelta += Time.deltaTime;
            // deltaTime is never negative, so this holds on the first frame; clearing bFirstEnter
            // stops the load from repeating.
            if(fDelta >= 0.0f)
            {
                bFirstEnter = false;
                SceneManager.LoadScene("main");
            }
        }
	}
}
