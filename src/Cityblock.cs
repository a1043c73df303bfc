/*
 * Hands this block to the track swapper once the player car is more than 120 units past it on z.
 */
using UnityEngine;

public class Cityblock : MonoBehaviour
{
	public TrackSwaper trackSwaper;

	private void FixedUpdate()
	{
		if (PlayerCar.instance == null)
		{
			return;
		}
		if (PlayerCar.instance.transform.position.z - 120f > transform.position.z)
		{
			trackSwaper.updateBuilding(transform);
		}
	}
}
