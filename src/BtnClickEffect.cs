/*
 * Shrinks the object toward scaleValue while pressed and springs it back to full size with an
 * elastic ease on release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

//点击按钮时缩放、还原
public class BtnClickEffect : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
	/// <summary>
	/// Defaults to 0, so the press shrink is instant unless set in the inspector.
	/// </summary>
	[SerializeField]
	float scaleTime;
	[SerializeField]
	float scaleValue = 0.8f;
	[SerializeField]
	float popTime = 0.3f;
	public void OnPointerDown(PointerEventData eventData)
	{
		//缩放
		transform.DOScale(scaleValue,scaleTime);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		//还原
		transform.DOKill(false);
		transform.DOScale(1f,popTime).SetEase(Ease.OutElastic);
	}
}
