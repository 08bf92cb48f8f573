/*
 * Builds effect objects from resource prefabs under this object's transform and keeps them in a
 * list keyed by an integer id, so later calls can show, hide, scale, rotate or destroy them by
 * that id. Lookups scan the list in insertion order, act only on the first entry whose id matches,
 * and do nothing when none does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class AnimationContrller : MonoBehaviour {

	private ArrayList _List = new ArrayList();
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Expects "fileName|x,y,z|id"; for example, "fileName|0,1.5,0|7" places the prefab at local
	/// (0, 1.5, 0) with id 7. Missing fields or bad numbers throw before anything is instantiated.
	/// </summary>
	public void createFBXEffect(String fileInfo)
	{
		String[] datas = fileInfo.Split('|');
		String fileName = datas[0];
		String position = datas[1];
		int id = int.Parse(datas[2]);
		
		String[] posInfo = position.Split(',');
		float px = float.Parse(posInfo[0]);
		float py = float.Parse(posInfo[1]);
		float pz = float.Parse(posInfo[2]);

		EffectObject effectInfo = new EffectObject();
		effectInfo.gameObject = Instantiate(Resources.Load(fileName)) as GameObject;

		// SetParent keeps the world pose by default, which changes the local rotation, so the
		// prefab's own local rotation is saved here and restored after parenting.
		Quaternion temp = effectInfo.gameObject.transform.localRotation;

		effectInfo.gameObject.transform.SetParent(this.transform);
		effectInfo.gameObject.transform.localPosition = new Vector3(px, py, pz);
		effectInfo.gameObject.transform.localRotation = temp;
		effectInfo.gameObject.transform.localScale = new Vector3(1, 1, 1);

		effectInfo.setId(id);

		_List.Add(effectInfo);
	}

	/// <summary>
	/// Takes the same format as createFBXEffect plus a fourth field naming a child path; if Find
	/// returns null, the effect is parented to this object instead.
	/// </summary>
	public void createEffectInObject(String fileInfo)
	{
		String[] datas = fileInfo.Split('|');
		String fileName = datas[0];
		String position = datas[1];
		int id = int.Parse(datas[2]);
		
		String[] posInfo = position.Split(',');
		float px = float.Parse(posInfo[0]);
		float py = float.Parse(posInfo[1]);
		float pz = float.Parse(posInfo[2]);
		
		EffectObject effectInfo = new EffectObject();
		effectInfo.gameObject = Instantiate(Resources.Load(fileName)) as GameObject;
		Quaternion temp = effectInfo.gameObject.transform.localRotation;
		Transform tempParent = this.transform.Find(datas[3]);
		if(null != tempParent)
		{
			effectInfo.gameObject.transform.SetParent(tempParent);
		}
		else
		{
			effectInfo.gameObject.transform.SetParent(this.transform);
		}

		effectInfo.gameObject.transform.localPosition = new Vector3(px, py, pz);
		effectInfo.gameObject.transform.localRotation = temp;
		effectInfo.gameObject.transform.localScale = new Vector3(1, 1, 1);
		
		effectInfo.setId(id);
		
		_List.Add(effectInfo);
	}
	public void removeEffect(int id)
	{
		foreach (object info in _List)
		{
			EffectObject effectInfo = (EffectObject)info;
			if (effectInfo.getId() == id)
			{
				// Returning right after Remove stops the foreach from advancing over the changed
				// ArrayList, which would throw.
				_List.Remove(info);
				Destroy(effectInfo.gameObject);
				effectInfo = null;
				return;
			}
		}
	}

	public void removeAllEffect()
	{
		foreach (object info in _List)
		{
			EffectObject effectInfo = (EffectObject)info;
			Destroy(effectInfo.gameObject);
			effectInfo = null;
		}

		// The list is cleared after the loop rather than inside it, since changing it
		// mid-enumeration would throw.
		_List.Clear();
	}

	public void showEffect(int id)
	{
		foreach (object info in _List)
		{
			EffectObject effectInfo = (EffectObject)info;
			if (effectInfo.getId() == id)
			{
				effectInfo.gameObject.SetActive(true);
				return;
			}
		}
	}

	public void hideEffect(int id)
	{
		foreach (object info in _List)
		{
			EffectObject effectInfo = (EffectObject)info;
			if (effectInfo.getId() == id)
			{
				effectInfo.gameObject.SetActive(false);
				return;
			}
		}
	}

	/// <summary>
	/// Expects "id,scale,time"; for example, "7,2,0.5" tweens all axes of effect 7 to scale 2 over
	/// half a second.
	/// </summary>
	public void scaleEffect(String info)
	{
		String[] datas = info.Split(',');
		float id = float.Parse(datas[0]);
		float scaleDist = float.Parse(datas[1]);
		float scaleTime = float.Parse(datas[2]);

		foreach (object item in _List)
		{
			EffectObject effectInfo = (EffectObject)item;
			if (effectInfo.getId() == id)
			{
				effectInfo.gameObject.transform.DOScale(scaleDist, scaleTime);
				return;
			}
		}
	}

	/// <summary>
	/// Expects "id|x,y,z|time" with local Euler angles; RotateMode.Fast takes the shortest path,
	/// never spinning past 360 degrees.
	/// </summary>
	public void rotateEffect(String info)
	{
		String[] datas = info.Split('|');
		int id = int.Parse(datas[0]);

		String[] axis = datas[1].Split(',');
		float px = float.Parse(axis[0]);
		float py = float.Parse(axis[1]);
		float pz = float.Parse(axis[2]);

		float rotateTime = float.Parse(datas[2]);
		
		foreach (object item in _List)
		{
			EffectObject effectInfo = (EffectObject)item;
			if (effectInfo.getId() == id)
			{
				effectInfo.gameObject.transform.DOLocalRotate(new Vector3(px, py, pz), rotateTime, RotateMode.Fast);
				return;
			}
		}
	}

	public void destroySelf()
	{
		Destroy(this.gameObject);
	}
}
