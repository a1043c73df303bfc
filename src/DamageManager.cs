/*
 * Routes incoming damage by the object's role. Player hits go to the shield or the car's HP.
 * Opponent hits flash the shield or trigger a rocket reaction, then fall through to local HP. Heli
 * hits are forwarded as a getHit message. Anything else loses HP until Dead spawns the effect and
 * destroys it.
 */
using UnityEngine;

public class DamageManager : MonoBehaviour
{
	
	public AudioClip[] HitSound;
	public GameObject Effect;
	private int HP = 100;
	
	public bool isPlayer=false;
	public bool isOpponent=false;
	public OpponentCar owner=null;
	public bool isHeli=false;
	public ParticleSystem shieldFlash;

	/// <summary>
	/// Must be called before an opponent takes damage, because ApplyDamage reads owner.isShielded
	/// without a null check.
	/// </summary>
	public void initiate(OpponentCar owner_)
	{
		owner=owner_;
	}

	public void ApplyDamage(int damage)
	{

		if(isPlayer==true)
		{
			// Above 80 counts as a landmine. Any smaller hit costs exactly 1 shield or HP point,
			// whatever its size.
			if(damage>80){
				PlayerCar.instance.onLandmine();
			}else{
				if(PlayerCar.instance.getShield()==true)
				{
					PlayerCar.instance.damageShield(1);
				}else{
					CarHP.instance.decreaseHP(1);
				}
			}
			return;
		}else if(isOpponent==true)
		{
			if(owner.isShielded==true){
				playShieldHit();
			}else{
				if(damage>80){
					owner.onRocketHit();
				}
			}
		}
		
		
		if(isHeli==true)
		{
			print("apply damage");
			gameObject.SendMessage("getHit");
			return;
		}
		
		if(HP<0)return;
		
		
		//play sound
		if( HitSound.Length>0 )
			AudioSource.PlayClipAtPoint( HitSound[Random.Range(0,HitSound.Length)], transform.position );
		
		
		
		
		// With the default 100 HP, five hits of 20 bring HP to 0 and call Dead.
		HP-=damage;
		if(HP<=0)
			Dead();
	}
	
	void Dead()
	{
		if(isPlayer==true)return;
		
		
		if(isHeli==true)
		{
			return;
		}
		
		//create a new effect
		if(Effect)
			Instantiate(Effect,transform.position,transform.rotation);
		
		
		//Destroy the object
		Destroy(gameObject);
	}
	
	
	
	public void playShieldHit()
	{
		if(shieldFlash != null)
		{
			shieldFlash.Play();
		}
		AudioSource au = F3DPool.instance.SpawnAudio( (F3DPool.instance.audioPoolItems[53]), this.transform.position, PlayerCar.instance.transform);
		if( au != null )
			au.Play();
	}
}
