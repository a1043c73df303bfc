/*
 * Keeps player health in static fields shared with other code and eases a fill-amount bar toward
 * currentHp/maxHP. Damage goes through decreaseHP; at zero HP it clamps to 0, marks the death
 * once, and either opens the revive panel or reports a wreck to StageMaster. resetHP reloads maxHP
 * from CarInfo and clears the death flag.
 */
using UnityEngine;

public class CarHP : MonoBehaviour
{
	public static float maxHP = 100f;
	bool isDeadAlready;
	public RevivePanel revivePan;
	public UISprite content;
	public static float currentHp;
	public static CarHP instance;

	void Start ()
	{
		instance = this;
		resetHP ();
	}

	void FixedUpdate ()
	{
		// Moves the bar 5% of the remaining gap per physics step, so changes in HP animate.
		content.fillAmount = Mathf.Lerp (content.fillAmount, currentHp/maxHP, 0.05f);
	}

	public void resetHP ()
	{
		maxHP = CarInfo.maxHP;
		currentHp = maxHP;
		isDeadAlready = false;
	}

	public void restoreHp (float amount)
	{
		// A heal that would overflow calls resetHP, which also rereads maxHP and clears
		// isDeadAlready.
		if (amount + currentHp > maxHP) {
			resetHP ();
		} else {
			currentHp += amount;
		}
	}

	public bool decreaseHP (float amount)
	{
		bool _return = false;
		currentHp -= amount;
		// Any call, even one with zero damage, clears the no-damage bonus.
		RaceInfo.hasnoDamageBonus = false;
		if (currentHp <= 0) {
			currentHp = 0;
			// Only the first lethal hit returns true; later hits at zero return false but still
			// reach the revive or wreck branch.
			if (!isDeadAlready) {
				_return = true;
				isDeadAlready = true;
				Debug.Log ("returning dead true");
			}
			// Revive is offered only in single player, before the race ends and with a revive
			// count of 1 or less; isDisplaying stops repeated hits from starting the panel
			// coroutine again.
			if (revivePan.getReviveCount () <= 1 && !StageMaster.current.isMultiplayer  && !RaceInfo.flg_raceFinished) {
				if (!revivePan.isDisplaying) {
					revivePan.isDisplaying = true;
					StartCoroutine (revivePan.onEnter (1));
				}
			} else {
				StageMaster.current.onWrecked ();
			}
		}
		PlayerCar.instance.nameTag.showTag ();
		return _return;
	}

	/// <summary>
	/// Same flow without a return value; the source is stored as the killer on the first lethal hit
	/// only.
	/// </summary>
	public void decreaseHP (float amount, string source)
	{
		currentHp -= amount;
		RaceInfo.hasnoDamageBonus = false;
		if (currentHp <= 0) {
			currentHp = 0;
			if (!isDeadAlready) {
				isDeadAlready = true;
				PlayerCar.instance.damageRecord.Killer = source;
				Debug.Log ("returning dead true");
			}
			if (revivePan.getReviveCount () <= 1 && !StageMaster.current.isMultiplayer  && !RaceInfo.flg_raceFinished) {
				if (!revivePan.isDisplaying) {
					revivePan.isDisplaying = true;
					StartCoroutine (revivePan.onEnter (1));
				}
			} else {
				StageMaster.current.onWrecked ();
			}
		}
		PlayerCar.instance.nameTag.showTag ();
	}
}
