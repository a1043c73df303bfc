/*
 * Fires the player car's charge weapon at most once per five-second cooldown and shows the
 * cooldown's progress as a sprite fill.
 */
using UnityEngine;

public class ChargeWeapon : MonoBehaviour
{
	private float coolDown;
	public UISprite fill;
	private float coolIncr = 5f;

	private void FixedUpdate()
	{
		coolDown -= Time.deltaTime;
		if (coolDown < 0f)
		{
			coolDown = 0f;
		}
		fill.fillAmount = (coolIncr - coolDown) / coolIncr;
	}

	public void deployWeapon()
	{
		if (coolDown <= 0f)
		{
			if (PlayerCar.instance != null)
			{
				PlayerCar.instance.onChargeWeapon();
				coolDown = coolIncr;
			}
		}
	}
}
