/*
 * Flies a bullet in a parabola onto its target and calls RoleController.damage when it lands.
 * Level speed is fixed, so the flight time is the distance over speed. The starting vertical speed
 * is g times half that time, so upward speed reaches zero at the midpoint and the arc ends at
 * launch height. For example, a distance of 3.6 gives t = 2 s, a vertical speed of 8.8 and a tilt
 * of about 78.4°.
 */
using System;
using UnityEngine;
using DG.Tweening;
using ixteria;

//怪物打球 抛物线
public class Monsterbullet2 : MonoBehaviour
{

	
	float verticalSpeed;   //垂直初速度
	
	public const float g = 8.8f; //重力加速度
	float angleSpeed;	//旋转角速度
	
	Vector3 moveDirection;
	
	float speed = 1.8f; //飞行速度
	float angle; //子弹的倾角
	float time; //时间

	public GameObject target; //受击对象


	// Use this for initialization  
	void Start ()
	{  
		
		// target must be set before Start runs, since it is read here without a null check.
		float distance = Vector3.Distance(transform.position, target.transform.position);
		//飞行总时间
		float t = distance/speed;
		float t1 = t/2;
		verticalSpeed = g*t1;
		
		transform.LookAt(target.transform.position);
		
		float tanA = verticalSpeed/speed;
		double a = Math.Atan(tanA);
		angle =(float)( 180d/Math.PI*a);

		gameObject.transform.eulerAngles = new Vector3(-angle,gameObject.transform.eulerAngles.y,gameObject.transform.eulerAngles.z);
		// This rate takes the pitch from -angle to 0 in half the flight time and on to +angle at
		// the end.
		angleSpeed = angle/t1;

		
		// The direction is fixed at launch, so the bullet flies to where the target was and does
		// not follow it if it moves.
		moveDirection = target.transform.position - transform.position;
	}  
	
	// Update is called once per frame  
	void Update ()
	{
		if (null == target)
		{
			Destroy(this.gameObject);
			return;
		}

		float distance = Vector3.Distance(transform.position, target.transform.position);

		// A hit counts only within 0.2 units of the target's current position.
		if (distance<0.2f)
		{
			
			if (null != target)
			{
				// The target is expected to carry a RoleController.
				RoleController roleController = (RoleController)target.GetComponent("RoleController"); 
				roleController.damage();
			}

			Destroy(this.gameObject);
			return;
		}

		time += Time.deltaTime;
		
		//运动到当前的垂直速度 = 垂直初速度 - 时间*重力加速度 
		float cvs = verticalSpeed - g*time;
		
		transform.Translate(moveDirection.normalized * speed * Time.deltaTime, Space.World);  
		transform.Translate(Vector3.up * cvs * Time.deltaTime , Space.World);  

		//角度变化  angleSpeed*time
		float mz = -angle + angleSpeed*time;
		// mz runs from -angle at launch, through 0 at the peak, to +angle on landing, so the nose
		// follows the arc.
		transform.eulerAngles = new Vector3(mz,transform.eulerAngles.y,transform.eulerAngles.z);
		
	}
	
	
}
