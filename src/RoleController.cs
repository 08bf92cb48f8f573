/*
 * Controls the intro prey's animations and blood bar. attack starts the attack clip only when no
 * attack is running, and attackOver clears that flag. damage plays the hit clip and fills the bar
 * with the score over the next box score. Once the bar is full, later hits stop updating it.
 * setIsDead fills the bar, plays the death sound and makes damage ignore further calls.
 * shootBullet spawns a Monsterbullet aimed at target.
 */
using UnityEngine;
using DG.Tweening;
using ixteria;


public class RoleController : MonoBehaviour
{


	private GameObject _tripleGame = null; 

	
	public GameObject target;
	public GameObject bloodBar;//血条
	
	
	/// <summary>
	/// Set by attack and cleared only by attackOver, so attack calls do nothing until then.
	/// </summary>
	bool bAttacking = false; //正在攻击
	
	bool bIsDead = false;
	bool bNoHp = false;//暂时先到最大值
	
	/// <summary>
	/// Read when the component is constructed, so Logic.Instance must already exist.
	/// </summary>
	Logic _logic = Logic.Instance;
	// Use this for initialization
	void Start ()
	{
		
		_tripleGame = GameObject.FindGameObjectWithTag("tripGame");
	}


	void Update ()
	{
		
	}
	
	public void attack()
	{
		if (!bAttacking)
		{
			bAttacking = true;
			transform.GetComponent<Animation>().Stop();
			transform.GetComponent<Animation>().Play("attack");
			transform.GetComponent<Animation>().PlayQueued("stand");
		}
		
	}
	
	void shootBullet()
	{
		GameObject bullet =Instantiate(Resources.Load("prefabs/bullet/monsterbullet")) as GameObject;
		// The parent is the object tagged tripGame, found in Start, so this needs Start to have
		// run.
		bullet.transform.SetParent(_tripleGame.transform);
		bullet.transform.localPosition = transform.localPosition;
		bullet.transform.localScale = new Vector3(0.3f,0.3f,0.3f);
		
		Monsterbullet bulletObj = (Monsterbullet)bullet.GetComponent("Monsterbullet");   
		bulletObj.target = target;

	}
	
	public void attackOver()
	{
		bAttacking = false;	
	}

	public bool isAttacking()
	{
		return bAttacking;
	}
	
	public void damage()
	{
		if (bIsDead) //死了，不触发受击动画和飘血动画
		{			
			return;
		}
		TTSoundManager.PlaySoundEffect("audios/Monster");
		transform.GetComponent<Animation>().Play("aida");
		transform.GetComponent<Animation>().PlayQueued("stand");
		
		// After the bar has once reached full, later hits only play the animation.
		if (bNoHp)
		{			
			
			return;
		}
		BloodBar m_BloodBar = (BloodBar)bloodBar.GetComponent("BloodBar");
		// Fill is the score over the next box score. For example, 45 over 60 gives 0.75. Values of
		// 1 or more are capped at 1 and latch bNoHp.
		float fPercent = (float)_logic._totalScore/_logic.nextBoxScore;
		if (fPercent >= 1)
		{			
			
			fPercent = 1.0f;
			bNoHp = true;	
		}
		
		m_BloodBar.updatePercent (fPercent);
		Debug.Log("fPercent = " + fPercent);
	}
	
	public void updateBlood()
	{
		BloodBar m_BloodBar = (BloodBar)bloodBar.GetComponent("BloodBar");
		// Unlike damage, this does not cap the value or change bNoHp.
		float fPercent = (float)_logic._totalScore/_logic.nextBoxScore;
		m_BloodBar.updatePercent (fPercent);
	}
	
	public void setIsDead()
	{
		if (!bIsDead)
		{
			TTSoundManager.PlaySoundEffect("audios/MonsterDie");
			BloodBar m_BloodBar = (BloodBar)bloodBar.GetComponent("BloodBar");
			// On death the bar is shown full, and only the first call has any effect.
			m_BloodBar.updatePercent (1.0f);
			bIsDead = true;
		}
		
	}
}
