/*
 * Runs one board monster whose health is paid from the shared score in Logic. InitMonster copies
 * the config, picks a start time and drops the monster into place. Each Attacked call plays the
 * hit animation, shows a pooled hit effect and calls EliminateToAttack. That method fills the
 * blood bar with score over hp and kills the monster once the score covers hp. For a boss,
 * FixedUpdate polls the Lua server time; when ttl runs out it resets the score and removes the
 * monster with no reward.
 */
using UnityEngine;
using System;

using LuaFramework;
using LuaInterface;

using DG.Tweening;
using ixteria;

public class Monster : MonoBehaviour
{
	/// <summary>
	/// Set in InitMonster and shared by every monster. Drop's callback, FixedUpdate,
	/// EliminateToAttack and Dead all read these two, so InitMonster must run before any of them.
	/// </summary>
	static Logic _logicInstance = null;
	static TripleGameUI _tripleUI = null;
	private int _mid = 0;
	private String _boxModel;
	private int _hp = 0;
	private int _boxCount = 0;
	private int _ttl = 0;
	private String _modelPath;
	private bool _isBoss = false;
	private bool _isDead = false;
	private int _time = 0;

	LuaManager _luaMgr = null;

	Animation _animation = null;
	BloodBar _bloodBar = null;

	/// <summary>
	/// Static pool shared by all monsters. createAttackedEffect fills only its empty slots, so the
	/// first monster's Start creates the effects and later monsters reuse them.
	/// </summary>
	static GameObject[] aBulletEffect = new GameObject[5];
	LuaTable _playerInfo = null;

	public void PlayMonsterAnimation(MonsterAnimation type, bool isQueue)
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
		
		
		// With no Animation component the clip name is worked out but nothing plays.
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

	public bool CheckBoss()
	{
		return _isBoss;
	}

	public void InitMonster(Logic.MonsterConfig config, int start)
	{
		_logicInstance = Logic.Instance;
		_tripleUI = GameObject.FindGameObjectWithTag("tripGameObj").GetComponent<TripleGameUI>();

		_mid = config.id;
		_boxModel = config.boxModel;
		_hp = config.score;
		_ttl = config.ttl;
		_modelPath = config.model;
		_boxCount = config.count;
		_isBoss = config.isBoss;

		
		// A start of 0 means "now": the current server time is read from the Lua registry. Any
		// other value is taken as the spawn time, and it is the base for the boss countdown in
		// FixedUpdate.
		if (0 == start)
		{
			if (null == _luaMgr)
			{       
				_luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
			}
			
			LuaTable registryLua = _luaMgr.CallFunction("require", "wrap.registry")[0] as LuaTable;
			_playerInfo = registryLua["player"] as LuaTable;
			_time = Convert.ToInt32(_playerInfo["curServerTime"]);
			
		}
		else
		{
			_time = start;
		}

		_bloodBar = transform.FindChild("bloodBar").GetComponent<BloodBar>();
		_animation = transform.GetComponent<Animation>();
		PlayMonsterAnimation(MonsterAnimation.MA_STAND, false);


		Drop(true);
		// The drop moves from y 1.8 to y 1.447 in 0.5 s. DOTween reads a tween's start position
		// when the tween first runs, so setting the position after the Drop call still sets where
		// the fall begins.
		transform.localPosition = new Vector3(0.611f, 1.8f, 0f);

	}

	public void Drop(bool effect)
	{
		transform.DOLocalMove(new Vector3(0.611f, 1.447f, 0f), 0.5f).OnComplete(() =>
		                                                                       {
			// Only a living boss shakes the screen, and only when the caller asked for the effect.
			if (_isBoss && !_isDead&&effect)
			{
				_logicInstance.Shake();
			}
		});
	}

	/// <summary>
	/// Per-monster cursor into the shared five-effect pool. After slot 4 is used the cursor becomes
	/// 5 and wraps to 0.
	/// </summary>
	int bulletId = 0;
	public void Attacked(Vector3 bulletPosition)
	{
		
		TTSoundManager.PlaySoundEffect("audios/tt_Monster");
		if (_animation != null)
		{
			PlayMonsterAnimation(MonsterAnimation.MA_AIDA, false);
			PlayMonsterAnimation(MonsterAnimation.MA_STAND, true);
		}

		// This call can kill the monster. Destroy takes effect at the end of the frame, so the hit
		// effect below is still shown.
		EliminateToAttack();

		GameObject bulletEffect = aBulletEffect[bulletId++];
		if (bulletId > 4)
		{
			bulletId = 0;
		}
		
		bulletEffect.SetActive(true);
		bulletEffect.transform.localPosition = bulletPosition;
		// The hide sequence targets the effect's transform, so DOKill drops an earlier hide of this
		// effect.
		bulletEffect.transform.DOKill(false);
		Sequence sequence = DOTween.Sequence();
		sequence.SetTarget(bulletEffect.transform);
		// The effect stays visible for 0.7 s after its most recent hit.
		sequence.AppendInterval(0.7f);
		sequence.AppendCallback(() =>
		                        {
			bulletEffect.SetActive(false);

		});
	}

	void Start()
	{

		createAttackedEffect();
	}

	void FixedUpdate()
	{
		if (!_isBoss || _isDead)
		{
			return ;
		}
		if (null == _luaMgr)
		{       
			_luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
		}
		
		LuaTable registryLua = _luaMgr.CallFunction("require", "wrap.registry")[0] as LuaTable;
		_playerInfo = registryLua["player"] as LuaTable;
		// Elapsed time since spawn. For example, with _time 1000, a server time of 1030 and a ttl
		// of 60, elapsed is 30 and the UI shows 30.
		int curTime = Convert.ToInt32(_playerInfo["curServerTime"]) - _time;
		
		if (curTime >= _ttl)
		{

			// On timeout Dead(false) removes the monster with no boxes. It sets _isDead, so later
			// fixed steps return early. A new monster is then requested.
			_logicInstance.ResetScore();
			Dead(false);
			_logicInstance.RequestBornMonster();

		}
		else
		{
			_tripleUI.SetMonsterCountDown(_ttl-curTime);
			
		}

	}

	/// <summary>
	///时间消除引起消除
	/// </summary>
	public void EliminateToAttack()
	{
		if (!_isDead)
		{
			// Health shown as the fraction of hp covered by the score, capped at 1. For example, a
			// score of 30 against 50 hp gives 0.6.
			float per = (float)_logicInstance._totalScore/_hp;
			if (per > 1.0f)
			{
				per = 1.0f;
			}
			_bloodBar.updatePercent(per);
		}
		if (!_isDead && _hp <= _logicInstance._totalScore)
		{
			// The surplus carries over. For example, a score of 70 against 50 hp leaves 20 for the
			// next monster.
			_logicInstance._totalScore = _logicInstance._totalScore-_hp;
			Dead();
		}
	}

	void Dead(bool isAttackToDead = true)
	{

		// Rewards are paid only on a kill. Boxes of the configured model and count are created,
		// and the pop-up counts 5 for a boss and 1 otherwise.
		if (isAttackToDead)
		{
			_logicInstance.CreateBox(_boxModel, _boxCount, BoxType.BT_NORMAL);
			//弹出前端表现
			if (_isBoss)
			{
				_logicInstance.AddMonsterBoxNum(5,transform.position);
			}
			else
			{
				_logicInstance.AddMonsterBoxNum(1,transform.position);
			}
		}

		_logicInstance.RemoveMonster();

        _animation = null;
		//他死了之后我产生一个随机岛屿Boss
		_logicInstance.CreateMonster(false);
		// This flag stops further FixedUpdate work, blood bar updates, kills and the boss shake.
		_isDead = true;
		gameObject.SetActive(false);

		
		if (_isBoss)
		{	
			_tripleUI.SetMonsterCountDown(0);
		}

		Destroy(this.gameObject);
		
	}

	void createAttackedEffect()
	{
		for (int i = 0; i < 5; ++i)
		{
			if (null == aBulletEffect[i])
			{
				aBulletEffect[i] = Instantiate(Resources.Load("effects/baozha/da-bo_effect")) as GameObject;
				// The effects are parented to the monster's parent, not the monster, so they
				// outlive the Destroy in Dead.
				aBulletEffect[i].transform.SetParent(this.transform.parent);
				aBulletEffect[i].transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
				aBulletEffect[i].SetActive(false);
			}
		
		}
	}
	
	
}
