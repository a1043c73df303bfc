using UnityEngine;

public class MoverBullet : WeaponBase
{
	public float Speed=80;
	public float SpeedMax=80;
	public float SpeedMult=1;//speed increment
	public int Lifetime;


	// Use this for initialization
	void Start () {
		
		//self destruct after Lifetime
		Destroy(gameObject,Lifetime);
	}
	
	void FixedUpdate () {
		
		if( (!GetComponent<Rigidbody>()) )return;
		
		// When false, velocity is overwritten every physics step, so gravity and collisions cannot
		// bend the path. When true, physics moves it and only the facing follows.
		if(RigidbodyProjectile==false)
		{
			//move projectile using rigidbody.velocity
			GetComponent<Rigidbody>().velocity=(transform.forward*Speed);
		}else{
			//force projectile to move forward
			if(GetComponent<Rigidbody>().velocity.normalized!=Vector3.zero)
				transform.forward=GetComponent<Rigidbody>().velocity.normalized;
		}
		
		//simple weapons acceleration
		if(Speed<SpeedMax)
			Speed+=SpeedMult*Time.fixedDeltaTime;
		
		
		
		//check if hit terrain or object
		RaycastHit rh;
		if( Physics.Raycast ( transform.position , transform.forward*2 ,out rh,1) )
		{
		}
	}
}
