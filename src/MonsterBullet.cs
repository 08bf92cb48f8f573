using UnityEngine;
using DG.Tweening;
using ixteria;

public class Monsterbullet : MonoBehaviour
{
	/// <summary>
	/// 重力加速度
	/// </summary>
	public const float g = 10.8f;

	public GameObject target = null; //受击对象

	float verticalSpeed;   //垂直初速度
	float angleSpeed;	//旋转角速度

	float speed = 1.5f; //飞行速度
	float angle; //子弹的倾角
	float time; //时间


	Vector3 targetPosition = new Vector3(0,0,0);
	Vector3 moveDirection;
	float flyTime;
	//记录发射子弹次数
	public static int s_shootTimes = 0;

	/// <summary>
	/// Flies as Monsterbullet2 does: level speed toward the target plus a vertical speed that
	/// peaks halfway, so the arc comes back down onto the target.
	/// </summary>
	void Start ()
	{
		// zidan-g also flies as a stage-mode EliminateBullet, with no target here: then it stays put.
		if (null == target)
		{
			enabled = false;
			return;
		}
		targetPosition = target.transform.position;
		moveDirection = targetPosition - transform.position;
		flyTime = moveDirection.magnitude/speed;
		verticalSpeed = g*flyTime/2;
		angle = Mathf.Atan(verticalSpeed/speed)*Mathf.Rad2Deg;
		angleSpeed = angle/(flyTime/2);
		s_shootTimes++;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (null == target)
		{
			Destroy(this.gameObject);
			return;
		}

		// A hit within 0.2 units, or when the flight time is up so a long frame cannot skip it.
		if (Vector3.Distance(transform.position, target.transform.position) < 0.2f || time >= flyTime)
		{
			MonsterPVP monsterPVP = target.GetComponent<MonsterPVP>();
			if (monsterPVP != null)
			{
				// The hit effect sits in the board's space, where this bullet flies.
				monsterPVP.Attacked(transform.localPosition);
			}
			else
			{
				((RoleController)target.GetComponent("RoleController")).damage();
			}
			Destroy(this.gameObject);
			return;
		}

		time += Time.deltaTime;
		float cvs = verticalSpeed - g*time;
		transform.Translate(moveDirection.normalized * speed * Time.deltaTime, Space.World);
		transform.Translate(Vector3.up * cvs * Time.deltaTime, Space.World);
		transform.eulerAngles = new Vector3(0, 0, angle - angleSpeed*time);
	}

	/// <summary>
	/// Always returns 0; the offset it computes is discarded.
	/// </summary>
	float GetAngleOffset(Vector3 a, Vector3 b)
	{
		b.x -= a.x;
		b.y -= a.y;
		return 0.0f;
	}

	/// <summary>
	/// 计算三角形角度
	/// </summary>
	float GetAngle(Vector3 a, Vector3 b)
	{
		//b向量移动到a的原点，变成从a点指向b
		b.x -= a.x;
		b.y -= a.y;
		float angle = 0.0f;
		// Same point: returns 0 rather than dividing by zero below.
		if(b.x == 0 && b.y == 0){
			return 0.0f;
		}
		if(b.x > 0 && b.y > 0){
			angle = 0;
		}else if(b.x > 0 && b.y == 0){
			return 90;
		}else if(b.x > 0 && b.y < 0){
			angle = 180;
		}else if(b.x == 0 && b.y <0){
			return 180;
		}else if(b.x < 0 && b.y < 0){
			angle = -180;
		}else if(b.x < 0 && b.y == 0){
			return -90;
		}else if(b.x < 0 && b.y > 0){
			angle = 0;
		}
		// This overwrites every quadrant value set above, so only Atan of x/y remains and the
		// result stays within -90 to 90.
		angle = 0f;
		// Degrees from the y axis toward x: a vector of (1, 1) gives 45.
		return Mathf.Atan(b.x/b.y)*Mathf.Rad2Deg + angle;

	}

	
}
