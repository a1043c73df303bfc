/*
 * Scales the speed-line particles to the player car's speed on each physics step, and turns their
 * emission off at speed 20 or below.
 */
using UnityEngine;

public class ParticleCamera : MonoBehaviour
{
	public ParticleSystemRenderer lineRenderer;
	public ParticleSystem linemotionEffect;
	
	void FixedUpdate()
	{
		if(PlayerCar.instance == null)
		{
			return;
		}
		float carSpeed = PlayerCar.instance.getSpeed();
		
		if(carSpeed <= 20)
		{
			linemotionEffect.emissionRate = 0;
		}
		else
		{	
			// At speed 60 these give a lifetime of about 0.770, a start speed of 214.87, emission
			// of 32.97 and a velocity scale of 0.204.
			linemotionEffect.startLifetime = (-0.006756f * carSpeed) + 1.17567f;
			linemotionEffect.startSpeed = (3.37839f * carSpeed) + 12.1621f;
			linemotionEffect.emissionRate = (0.67567f * carSpeed) - 7.5675f;
			
			lineRenderer.velocityScale = (-0.0013513f* carSpeed) + 0.28513f;
		}
	}
}
