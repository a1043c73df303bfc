using UnityEngine;

public class WeaponBase : MonoBehaviour
{
	[HideInInspector]//set internally
	public GameObject Owner;//my owner object
	[HideInInspector]//set internally
	public GameObject Target;//my target, tank?,fighter?
	
	public string[] TargetTag=new string[]{"Enemy","car"};
	
	/// <summary>
	/// Read by MoverBullet: true lets physics move it, false forces velocity every step.
	/// </summary>
	public bool RigidbodyProjectile;
	public Vector3 TorqueSpeedAxis;
	public GameObject TorqueObject;
	

}
