using UnityEngine;

public class DamageBase : MonoBehaviour
{
	public int Damage=20;
	/// <summary>
	/// Each instance gets its own copy of these default target tags.
	/// </summary>
	public string[] TargetTag=new string[]{"Enemy","car"};
	
	public GameObject Effect;//effect when collide
	
	[HideInInspector]//set internally
	public GameObject Owner;//my owner object
	
	
}
