/*
 * Hit reactions for a PVP monster, which has no health or score handling. Start takes the
 * Animation and creates this instance's own five hit effects, parented beside the monster.
 * Monsterbullet calls Attacked on a hit. Attacked plays a sound, plays aida with stand queued
 * after it, and shows the next pooled effect at the bullet's board position for 0.7 s.
 */
using System;
using UnityEngine;
using DG.Tweening;
using ixteria;

class MonsterPVP : MonoBehaviour
{
	Logic _logic = null;
	Animation _animation = null;

	int bulletId= 0;
	/// <summary>
	/// Owned by this instance and filled in Start, so Attacked relies on Start having run first.
	/// </summary>
	GameObject[] aBulletEffect = new GameObject[5];
	public void Attacked(Vector3 bulletPosition)
	{
		
		TTSoundManager.PlaySoundEffect("audios/tt_Monster");
		if (_animation != null)
		{
			PlayMonsterAnimation(MonsterAnimation.MA_AIDA, false);
			PlayMonsterAnimation(MonsterAnimation.MA_STAND, true);
		}
		
		// The cursor cycles 0 to 4. After slot 4 it becomes 5 and is reset to 0.
		GameObject bulletEffect = aBulletEffect[bulletId++];
		if (bulletId > 4)
		{
			bulletId = 0;
		}
		
		bulletEffect.SetActive(true);
		bulletEffect.transform.localPosition = bulletPosition;
		// If a slot is reused while its earlier hide is still pending, that hide is killed, so the
		// effect gets a full 0.7 s again.
		bulletEffect.transform.DOKill(false);
		Sequence sequence = DOTween.Sequence();
		sequence.SetTarget(bulletEffect.transform);
		sequence.AppendInterval(0.7f);
		sequence.AppendCallback(() =>
		                        {
			bulletEffect.SetActive(false);
			
		});
	}

	private void createAttackedEffect()
	{
		for (int i = 0; i< 5; ++i)
		{
			// Unlike the shared pool in Monster, each slot is created fresh for every instance.
			aBulletEffect[i] = Instantiate(Resources.Load("effects/baozha/da-bo_effect")) as GameObject;
			aBulletEffect[i].transform.SetParent(this.transform.parent);
			aBulletEffect[i].transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			aBulletEffect[i].SetActive(false);
		}

	}

	void PlayMonsterAnimation(MonsterAnimation type, bool isQueue)
	{
		String str = "";
		switch (type)
		{
		case MonsterAnimation.MA_AIDA:
			str = "aida";
			break;
		case MonsterAnimation.MA_STAND:
			str = "stand";
			break;
		default:
			str = "stand";
			break;
		}
		
		
		if (_animation == null)
		{
			return;
		}
		
		if (isQueue)
		{
			_animation.PlayQueued(str);
		}
		else
		{
			
			_animation.Play(str); 
		}
	}

	void Start()
	{
		_logic = Logic.Instance;
		_animation = transform.GetComponent<Animation>();
		createAttackedEffect();
	}
}
