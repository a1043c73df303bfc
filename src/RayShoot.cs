/*
 * Fires a single instant ray in Start. It aims at the first hit within Range, or at the point
 * Range units straight ahead. It spawns Explosion there, draws the LineRenderer from the muzzle to
 * that point, and removes itself after LifeTime seconds.
 */
using UnityEngine;

public class RayShoot : DamageBase
{

	public Vector3 AimPoint;
	public GameObject Explosion;
	public int Range=10000;
	public float LifeTime=1;

	private LineRenderer trail;



	// Use this for initialization
	void Start ()
	{
		trail=gameObject.GetComponent<LineRenderer>();
		
		//set defaults
		RaycastHit rh;
		GameObject explosionObj=null;
		if(Physics.Raycast ( transform.position , transform.forward ,out rh,Range) )
		{
			AimPoint=rh.point;
			if(Explosion != null)
				explosionObj=(GameObject) Instantiate ( Explosion , AimPoint, transform.rotation);
		}else{
			AimPoint=transform.position+transform.forward*Range;
			
			if(Explosion != null)
				explosionObj=(GameObject) Instantiate ( Explosion , AimPoint, transform.rotation);
		}
		
		if(explosionObj)
		{
			DamageBase dmg_=explosionObj.GetComponent<DamageBase>();
			if(dmg_)
			{
				// Passes this shot's target tags on to the explosion, so its damage hits the same
				// targets.
				dmg_.TargetTag=TargetTag;
			}
		}
		
		if(trail)
		{
			trail.SetPosition(0,transform.position);
			trail.SetPosition(1,AimPoint);
		}
		
		Destroy(gameObject,LifeTime);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	

}
