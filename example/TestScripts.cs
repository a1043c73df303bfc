// The developer test scripts that `add` makes: their inspector values, the scene objects they need, and a screen line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using static Scenes;

public static class TestScripts
{
	// Called by `add` once the components are on the new object (Awake has run, Start comes on the next frame).
	public static void Prepare(GameObject go)
	{
		Transform t = go.transform;
		if (go.GetComponent<TestTurn>() != null)
			Show(go, () => "x " + F(t.position.x) + " yaw " + F(Signed(t.eulerAngles.y)));

		TempPlayer proto = go.GetComponent<TempPlayer>();
		if (proto != null) {
			Need<Animator>(go); // moveLane sets its triggers
			Show(go, () => "position " + t.position + " speed " + F(proto.getSpeed()) + " gear " + proto.getGear());
		}

		if (go.GetComponent<CarCameraTest>() != null) {
			MakeTargetCar();
			Show(go, () => "camera " + t.position + " car " + PlayerCar.instance.transform.position);
		}

		SlowTimer slow = go.GetComponent<SlowTimer>();
		if (slow != null) {
			if (slow.mNitro == null)
				slow.mNitro = NitroBar();
			Show(go, () => "timeScale " + F(Time.timeScale) + " nitro " + F(slow.mNitro.getNitrogen()));
		}

		StopTimer stop = go.GetComponent<StopTimer>();
		if (stop != null) {
			if (stop.timerBar == null)
				stop.timerBar = Add<UISprite>(go, "timerBar");
			Show(go, () => "timeScale " + F(Time.timeScale) + " timerBar " + F(stop.timerBar.fillAmount));
		}

		if (go.GetComponent<ParticlePlayback>() != null) {
			ParticleSystem particles = Need<ParticleSystem>(go);
			Show(go, () => "particles " + (particles.isPlaying ? "playing" : "stopped"));
		}

		TestingLoadscene loading = go.GetComponent<TestingLoadscene>();
		if (loading != null) {
			if (loading.rotator == null)
				loading.rotator = Add<Transform>(go, "spinner");
			Show(go, () => "spinner angle " + F(loading.rotator.eulerAngles.z));
		}

		if (go.GetComponent<TestGuiLabel>() != null)
			Need<UILabel>(go); // the label setText writes

		EquipItems equip = go.GetComponent<EquipItems>();
		EquipRandomItem random = go.GetComponent<EquipRandomItem>();
		if (equip != null || random != null) {
			InvDatabase db = Database();
			InvEquipment equipment = Need<InvEquipment>(go);
			if (equip != null && equip.itemIDs == null)
				equip.itemIDs = new[] { db.items[0].id16, db.items[1].id16 };
			if (random != null) {
				if (random.equipment == null)
					random.equipment = equipment;
				Need<TestProbe>(go).submit = true;
			}
			foreach (InvBaseItem.Slot s in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body }) {
				UIEquipmentSlot slot = Add<UIEquipmentSlot>(go, go.name + " " + s + " slot");
				slot.equipment = equipment;
				slot.slot = s;
				slot.label = Need<UILabel>(slot.gameObject);
			}
		}
	}

	// CarCameraTest follows PlayerCar.instance: the race scene's car if there is one, else the prototype car (TempPlayer),
	// which drives on by itself, carrying an inactive PlayerCar (PlayerCar's own Awake and Start need the whole race scene).
	static void MakeTargetCar()
	{
		if (PlayerCar.instance != null)
			return;
		GameObject car = new GameObject("car");
		Need<Animator>(car);
		car.AddComponent<TempPlayer>();
		GameObject body = Child(car, "PlayerCar");
		body.SetActive(false);
		PlayerCar.instance = body.AddComponent<PlayerCar>();
	}

	// The nitro gauge SlowTimer drains: the scene's "NitroBar", else a new one.
	static Nitrogen_scr NitroBar()
	{
		GameObject found = GameObject.Find("NitroBar");
		Nitrogen_scr nitro = found != null ? found.GetComponent<Nitrogen_scr>() : null;
		if (nitro != null)
			return nitro;
		UISprite bar = Add<UISprite>(null, "NitroBar");
		nitro = bar.gameObject.AddComponent<Nitrogen_scr>();
		nitro.bar = bar;
		return nitro;
	}

	// NGUI's inventory example database: the scene's first, else one with three items (ids 0, 1, 2 of database 0).
	static InvDatabase Database()
	{
		if (InvDatabase.list.Length > 0)
			return InvDatabase.list[0];
		InvDatabase db = new GameObject("InvDatabase").AddComponent<InvDatabase>();
		db.items.Add(new InvBaseItem { id16 = 0, name = "Sword", slot = InvBaseItem.Slot.Weapon });
		db.items.Add(new InvBaseItem { id16 = 1, name = "Shield", slot = InvBaseItem.Slot.Shield });
		db.items.Add(new InvBaseItem { id16 = 2, name = "Armor", slot = InvBaseItem.Slot.Body });
		return db;
	}

	// Adds a line to the object's UILabel (what `show` prints), written every frame after the scripts have run.
	static void Show(GameObject go, Func<string> line)
	{
		Need<UILabel>(go);
		Need<TestProbe>(go).lines.Add(line);
	}

	static float Signed(float angle) { return angle > 180f ? angle - 360f : angle; }
	static string F(float value) { return value.ToString("0.00", CultureInfo.InvariantCulture); }
}

// A test object's screen line, and NGUI's submit key: Return sends OnClick to the object, as UICamera does to the selected one.
public class TestProbe : MonoBehaviour
{
	public readonly List<Func<string>> lines = new List<Func<string>>();
	public bool submit;

	void Update()
	{
		if (submit && Input.GetKeyDown(KeyCode.Return))
			SendMessage("OnClick");
	}

	void LateUpdate()
	{
		if (lines.Count > 0)
			GetComponent<UILabel>().text = string.Join("; ", lines.ConvertAll(l => l()));
	}
}
