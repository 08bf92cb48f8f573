/*
 * Pairs a GameObject reference with an integer id kept through setId and getId.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class EffectObject {

	public GameObject gameObject;
	int _uId;
	public void setId(int id){
		_uId = id;
	}
	public int getId(){
		return _uId;
	}

	void Start () {
	}
	
	void Update () {
	
	}
}
