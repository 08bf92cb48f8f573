/*
 * Drives a launch screen's progress bar and status text: Initiate fixes the maximum, the phase and
 * the display language, and UpdateProgress then sizes the bar and writes a percentage followed by
 * a caption for that phase. While the object is enabled, it listens for "UpdateMessage" through
 * AppFacade and shows each message body in the same text. SimulationProgressBegin fakes progress
 * with a looping DOTween sequence that targets the transform. SimulationProgressEnd kills that
 * sequence, jumps to 100% and hides the "progress" child half a second later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LaunchController : MonoBehaviour, IView {
	public Text detail;
	public Text progMsg;
	public RectTransform progMax;
	public RectTransform progCurr;

	private string _msg;
	private int _max_val;
	private int _language;

	/// <summary>
	/// _type:1.解压;2.下载;3.资源更新
	/// </summary>
	private int _type = 1;
	private void OnEnable()
	{
		progMsg.text = null;
		AppFacade.Instance.RegisterViewCommand(this, new string[] { "UpdateMessage" });
	}

	private void OnDisable()
	{
		AppFacade.Instance.RemoveViewCommand(this, new string[] { "UpdateMessage" });
	}

	public void OnMessage(IMessage message) {
		// A body that is not a string arrives as null and blanks the text.
		LogDetail(message.Body as string);
	}


	public void Initiate(string msg, int max_val, int type) {
		// GetInt returns 0 when the key is absent, so the system-language check runs only when -1
		// was stored; 1 selects the Chinese captions and any other value selects English.
		_language=PlayerPrefs.GetInt("language");
		if (_language==-1) {
			//初始化语言
			if(Application.systemLanguage==SystemLanguage.Chinese){
				_language=1;
			}else{
				_language=0;
			}
		}
		_msg = msg;
		_max_val=max_val;
		_type = type;

		UpdateProgress(0);

	}

	// Show something while we're thinking
	public void LogDetail(string msg, bool prompt=true) {
		if (prompt)
			progMsg.text = msg;
	}
	public void UpdateProgress(int curr_val) {
		
		if (progMax.gameObject.activeInHierarchy == false)
			progMax.gameObject.SetActive(true);
		if (progCurr.gameObject.activeInHierarchy == false)
			progCurr.gameObject.SetActive(true);
		if (progMsg.gameObject.activeInHierarchy == false)
			progMsg.gameObject.SetActive(true);
		
		// Example: curr_val 37 with _max_val 200 gives 18.5, which truncates to 18, so the text
		// reads "18% " plus the caption.
		float loadednum=(float)curr_val/_max_val*100;
		int num=(int)loadednum;
		progMsg.text = string.Format("{0}% {1}", num,getShowDes());
		
		// The fill width tops out at 99% of the track width: a 500-wide track at 37 of 200 gets
		// 500 * 37 / 200 * 0.99 = 91.575.
		progCurr.sizeDelta = new Vector2(progMax.sizeDelta.x * curr_val / _max_val * 0.99f, progCurr.sizeDelta.y);
	}

	public void StopProgessSequence()
	{
		// With -1, getShowDes falls back to the generic loading caption, and
		// SimulationProgressEnd's delayed callback no longer hides the progress child.
		_type = -1;
	}
	public void SimulationProgressBegin()
	{
		Initiate(string.Empty, 100, 3);
		var progress = 0;
		gameObject.SetActive(true);
        transform.FindChild("progress").gameObject.SetActive(true);
		// Because the sequence targets the transform, transform.DOKill can stop it. Each 0.1 s
		// pass adds one step, so reaching 100 takes about ten seconds.
		var sq = DOTween.Sequence().SetTarget(transform);
		sq.AppendInterval(0.1f);
		sq.AppendCallback(() =>
		{
			++progress;
			if (progress >= 100)
			{
				sq.Kill(true);
				transform.FindChild("progress").gameObject.SetActive(false);
			}

			UpdateProgress(progress);
		});

		sq.SetLoops(-1);
	}

	public void SimulationProgressEnd()
	{
		transform.DOKill();
		UpdateProgress(100);
		var sq = DOTween.Sequence().SetTarget(transform);
		sq.AppendInterval(0.5f);
		sq.AppendCallback(() =>
		{
			// The child is hidden only if no other phase was set during the 0.5 s wait.
			if(_type == 3)
			{
				transform.FindChild("progress").gameObject.SetActive(false);
			}
		});
	}

	public void SetActiveDeal()
	{
		gameObject.SetActive(true);
		transform.FindChild("progress").gameObject.SetActive(true);
	}

	public string getShowDes(){
		if(_language == 1){
			if(_type == 1){
				return "解压资源中 ...";
			} else if(_type == 2){
				// In the download phase the caption is whatever text the caller passed to
				// Initiate.
				return _msg;
			} else if(_type == 3){
				return "资源初始化 ...";
			} else {
				return "加载中 ...";
			}
		}else{
			if(_type == 1){
				return "extracting files ...";
			} else if(_type == 2){
				return _msg;
			} else if(_type == 3){
				return "Initialize resources ...";
			} else {
				return "loading ...";
			}
		}
	}
	public string getUpdateDes(string m,string n){
		if(_language == 1){
			return string.Format("更新内容 从 {0} 到 {1} ...", m,n);
		}else{
			return string.Format("update from {0} to {1} ...", m,n);
		}
	}
}
