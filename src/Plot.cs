/*
 * Runs the intro monster on the block board and fires score bullets at it. Awake registers the
 * component as the static instance. Init must run before play or createPrey, because both parent
 * their objects to the BlockBoard found there by path. createPrey replaces any current prey and
 * slides it down into place. play launches a Monsterbullet from a block position after a delay.
 * destroyPrey plays the death clip and marks the prey dead but leaves the object in place.
 */
using UnityEngine;
using DG.Tweening;
using ixteria;



public class Plot : MonoBehaviour
{
	GameObject _prey = null; //怪兽
	GameObject[] aTribe = new GameObject[3];

	/// <summary>
	/// Set in Awake, so the last Plot to awake is the one that Instance returns.
	/// </summary>
	static Plot _instance = null;

	GameObject _blockBoard = null;
	
	void Awake ()
	{
		_instance = this;
	}
	// Use this for initialization
	void Start ()
	{
		
		Debug.Log("plot start");
	}

	/// <summary>
	/// 播放子弹效果
	/// </summary>
	public void play(Vector3 blockPosition,float time)
	{

		// An empty sequence is used as a timer. The prey is checked when the delay ends, so no
		// bullet is fired if no prey exists at that moment.
		DOTween.Sequence().SetDelay(time).OnComplete(() =>
		                                             {

			if (null != _prey)
			{
				GameObject bullet =Instantiate(Resources.Load("effects/zidan/zd")) as GameObject;
				bullet.transform.SetParent(_blockBoard.transform);
				//子弹出生位置
				bullet.transform.localPosition = new Vector3(blockPosition.x ,blockPosition.y, -0.2f);
				bullet.transform.localScale = new Vector3(0.4f,0.25f,0.25f);
				Monsterbullet bulletObj = (Monsterbullet)bullet.GetComponent("Monsterbullet"); 
				// Monsterbullet reads target in its Start, which runs after this assignment, so
				// the bullet aims at the prey.
				bulletObj.target = _prey;

				
			}
			
		});

	}
	
	public void createPrey()
	{
		if (null != _prey)
		{
			Destroy(_prey);
			_prey = null;
		}



		// Any earlier prey was destroyed above, so only one exists at a time.
		_prey = Instantiate(Resources.Load("prefabs/guai1/guai1")) as GameObject;
		_prey.transform.SetParent(_blockBoard.transform);
		_prey.transform.localPosition = new Vector3(1.013f, 3.03f, -0.073f);
		_prey.transform.localRotation = Quaternion.identity;
		_prey.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
		_prey.transform.GetComponent<Animation>().Play("stand");
		RoleController roleController = (RoleController)_prey.GetComponent("RoleController");
		// The blood bar starts from the current score.
		roleController.updateBlood();

		//向下移动
		Sequence hsDoTween = DOTween.Sequence();
		// The prey falls from y 3.03 to 2.4 in 0.3 s, then settles to 2.36 in 0.05 s.
		hsDoTween.Append(_prey.transform.DOLocalMove(new Vector3(1.013f, 2.4f, -0.073f), 0.3f));
		hsDoTween.Append(_prey.transform.DOLocalMove(new Vector3(1.013f, 2.36f, -0.073f), 0.05f));

	}

	public void destroyPrey()
	{
		if (null != _prey)
		{
			_prey.transform.GetComponent<Animation>().Stop();
			_prey.transform.GetComponent<Animation>().Play("dead");
			RoleController roleController = (RoleController)_prey.GetComponent("RoleController");
			// After this, RoleController.damage ignores further hits.
			roleController.setIsDead(); 
		}

	}

	public static Plot Instance
	{
		get
		{
			return _instance;
		}
	}

	public void Init()
	{
		_blockBoard = GameObject.Find("HomeSpace/TripleGame(Clone)/BlockBoard");
	}
	
}
