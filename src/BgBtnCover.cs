/*
 * Adds a Button on start and sizes the cover to 650 by 1301. Each click hides the parent's Lua
 * object, then blocks further clicks for half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LuaFramework;


/// <summary>
/// 记录模态框打开一段时间后可操作
/// </summary>
public class BgBtnCover : MonoBehaviour {
	void Start(){
		//挂脚本时就自动添加组件，暂停model下其他ui的事件消息频繁弹出
		gameObject.AddComponent<Button> ();

		gameObject.GetComponent<Button>().transition = Selectable.Transition.Animation;
		RectTransform cover = gameObject.GetComponent<RectTransform> ();
		if(cover!=null)
			cover.sizeDelta = new Vector2(650, 1301);
		gameObject.GetComponent<Button> ().onClick.AddListener (() => {
			// The sequence below turns the button back on after 0.5 seconds, so repeated clicks in
			// that window are ignored.
			gameObject.GetComponent<Button> ().enabled = false;
			transform.parent.GetComponent<LuaBehaviour>().SetObjActive(false);
			Sequence sequence = DOTween.Sequence ();
			sequence.AppendInterval (0.5f);
			sequence.AppendCallback (() => {
				gameObject.GetComponent<Button> ().enabled = true;
			});
		});
	}
}
