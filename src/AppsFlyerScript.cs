/*
 * Keeps a persistent, portrait, background-running object that starts AppsFlyer tracking with
 * debug logging, then prints each attribution result or error it is handed as a string.
 */
using UnityEngine;
public class AppsFlyerScript : MonoBehaviour {

	public GameObject text;

	private bool tokenSent;

	void Start() {
		Application.runInBackground = true;
		Screen.orientation = ScreenOrientation.Portrait;
		DontDestroyOnLoad (this);

		AppsFlyer.setIsDebug (true);

		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID ("YOUR_APP_ID");
		// Passes the name of the GameObject meant to receive conversion-data results; the public
		// methods below only print what they receive.
		AppsFlyer.loadConversionData("AppsFlyerObj");
	}

	void Update() {
		if( Input.GetKeyDown(KeyCode.Escape) )                      //监听返回键
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			jo.Call<bool> ("moveTaskToBack", true);                   //动态调用moveTaskToBack，后台运行
		}
	}

	public void didReceiveConversionData(string conversionData){
		print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
	}

	public void didReceiveConversionDataWithError(string error){
		print("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);
	}

	public void onAppOpenAttribution(string validateResult){
		print("AppsFlyerTrackerCallbacks:: got onAppOpenAttribution  = " + validateResult);
	}

	public void onAppOpenAttributionFailure(string error){
		print("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);
	}


}
