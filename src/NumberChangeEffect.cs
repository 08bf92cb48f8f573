/*
 * Animates a Text counting from the last shown number to each new InputField value in countChange
 * steps over time seconds, with a horizontal shake.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using ixteria;

class NumberChangeEffect : MonoBehaviour
{
	int number;
	int countChange = 20;
	[SerializeField]
	Text content;
	[SerializeField]
	float time = 1;
    InputField hiddenContent;

	void Awake(){
		content = transform.FindChild ("Text").GetComponent<Text> ();
		hiddenContent = gameObject.GetComponent<InputField> ();
		hiddenContent.onValueChanged.AddListener (OnValueChanged);
	}

	void OnValueChanged(string str){
		// Stops a previous count, found through SetTarget, without running its OnComplete, so
		// number keeps the value reached so far.
		content.DOKill (false);
		// A running shake is completed, so the next one starts from the rest scale.
		content.transform.DOKill (true);

		int value = Convert.ToInt32 (str);
		int change = value - number;
        // Integer division can drop a remainder: going from 0 to 1050 gives count 52, twenty steps
        // reach 1040, and OnComplete then sets 1050.
        int count = change / countChange;

        content.transform.DOShakeScale(time,new Vector3(0.3f, 0f, 0f), 20, 90f);

		Sequence sequence = DOTween.Sequence ();
		sequence.SetTarget (content);
		sequence.SetLoops (countChange);
		sequence.AppendInterval (time/countChange);
		sequence.AppendCallback(()=>{
			number += count;
            content.text = FormatMoney.convert(number);
        });
		sequence.OnComplete(()=>{
            content.text = FormatMoney.convert(value);
            number = value;
        });
	}
}
