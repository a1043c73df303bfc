/*
 * Plays impact effects while the player car is airborne: sparks at each contact, a random pooled
 * sound, and smoke on road hits.
 */
using System;
using UnityEngine;

public class CollisionListener : MonoBehaviour
{
	public GameObject spark;

	public ParticleSystem impactGroundSmoke;

	public Vector3 posFix;

	private void OnCollisionEnter(Collision collision)
	{
		if (!PlayerCar.instance.isGrounded())
		{
			foreach (var contactPoint in collision.contacts)
			{
				generateSpark(contactPoint.point);
			}
			// Integer Random.Range excludes its maximum, so one of pool entries 58 to 62 is used.
			var audioSource = F3DPool.instance.SpawnAudio(F3DPool.instance.audioPoolItems[UnityEngine.Random.Range(58, 63)], transform.position, null);
			if (audioSource != null)
			{
				audioSource.volume = 0.25f;
				audioSource.Play();
				// Smoke is played only if a sound spawned, and is skipped while it is already
				// playing.
				if (collision.collider.name.Equals("road_new") && impactGroundSmoke != null && !impactGroundSmoke.isPlaying)
				{
					impactGroundSmoke.transform.position = collision.contacts[0].point + posFix;
					impactGroundSmoke.transform.rotation = Quaternion.identity;
					impactGroundSmoke.Play();
				}
			}
		}
	}

	private void generateSpark(Vector3 pos)
	{
		var sparkObj = (GameObject)Instantiate(spark, pos, spark.transform.rotation);
		// Parenting makes each spark follow this object.
		sparkObj.transform.parent = transform;
	}
}
