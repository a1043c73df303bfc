// The prefabs the code loads by name (Resources.Load, PhotonNetwork.Instantiate): blank placeholders with the
// child names and components the code looks up. Also the player car tree, shared by the race scene's
// single-player car and the Photon "_Player" prefab, and the small builders both use.
using UnityEngine;
using static Scenes;

public static class Prefabs
{
	// Prefabs of the example itself (effects and shots assigned to fields), built once and cached.
	public const string CarEffect = "example/carEffect", Shot = "example/shot", Blast = "example/explosion", TrafficCar = "example/trafficCar";

	public static void Register()
	{
		for (int i = 1; i <= 14; i++) {
			string model = "car_" + i.ToString("00") + "_animated", preview = "Car0" + i;
			EngineHost.RegisterPrefab("_player_cars/" + model, () => CarModel(model));
			EngineHost.RegisterPrefab("UI_CarModels/" + preview, () => new GameObject(preview));
		}
		EngineHost.RegisterPrefab("_Player", () => PlayerCarTree("_Player", true, null));
		EngineHost.RegisterPrefab(CarEffect, CarEffectTree);
		EngineHost.RegisterPrefab(Shot, () => Particles(null, "shot").gameObject);
		EngineHost.RegisterPrefab(Blast, () => Particles(null, "explosion").gameObject);
		EngineHost.RegisterPrefab(TrafficCar, () => Traffic(null, "trafficCar", false, true));
	}

	// ---- small builders ----

	public static ParticleSystem Particles(GameObject parent, string name)
	{
		return Add<ParticleSystem>(parent, name);
	}

	// A box collider (layer 0) on its own child, tagged.
	public static BoxCollider Box(GameObject parent, string name, string tag, Vector3 size, bool trigger = false)
	{
		BoxCollider box = Add<BoxCollider>(parent, name);
		box.gameObject.tag = tag;
		box.size = size;
		box.center = new Vector3(0, size.y * 0.5f, 0);
		box.isTrigger = trigger;
		return box;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	// An ease-in-out curve from (0,0) to (1,1) (flat tangents at both keys).
	public static AnimationCurve Ease()
	{
		return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	}

	// ---- car models, effects, traffic ----

	// "_player_cars/car_NN_animated": the animated model. PlayerCar/OpponentCar take its Animator and DamageManager,
	// put the effects under "bone_main" (anywhere below) and the guns under "bone_base" (a direct child).
	static GameObject CarModel(string name)
	{
		GameObject model = new GameObject(name);
		model.AddComponent<Animator>();
		DamageManager damage = model.AddComponent<DamageManager>();
		damage.isPlayer = true;
		damage.HitSound = new AudioClip[0];
		GameObject boneBase = Child(model, "bone_base");
		Child(boneBase, "bone_main", 0, 0.75f, 0);
		return model;
	}

	// The car effects (ParticleController): every effect field gets a child named after it.
	static GameObject CarEffectTree()
	{
		GameObject fx = new GameObject("carEffect");
		ParticleController pc = fx.AddComponent<ParticleController>();
		pc.tailLight = new[] { Particles(fx, "tailLight0"), Particles(fx, "tailLight1") };
		pc.list_rimsparkParticle = new ParticleSystem[4];
		for (int i = 0; i < 4; i++)
			pc.list_rimsparkParticle[i] = Particles(fx, "rimSpark" + i);
		EngineHost.Wire(fx);
		pc.shield.SetActive(false);
		pc.dmgFire.SetActive(false);
		return fx;
	}

	// A traffic car (Car) or a police car (PoliceCarV2): root and body collider tagged "car"/"police",
	// a Rigidbody frozen until a hit throws it (then gravity takes it down onto the road).
	public static GameObject Traffic(GameObject parent, string name, bool police, bool active)
	{
		GameObject g = Child(parent, name);
		g.tag = police ? "police" : "car";
		g.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		if (police)
			g.AddComponent<PoliceCarV2>();
		else
			g.AddComponent<Car>();
		CarTurn turn = g.AddComponent<CarTurn>();
		turn.isCar = !police;
		turn.isPolice = police;
		turn.turnCurve = Ease();
		Box(g, "Body", g.tag, new Vector3(2, 1.5f, 4.5f));
		g.SetActive(active);
		return g;
	}

	// ---- the player car ----

	// The player car: PlayerCar, PlayerTurnV2, PlayerRayCaster and (disabled) OpponentCar on one root tagged "Player",
	// with the children they look up. networked adds PhotonView + PhotoCarInit and its own F3DFXController ("_Player");
	// the race scene's single-player car passes the scene's controller.
	public static GameObject PlayerCarTree(string name, bool networked, F3DFXController fx)
	{
		GameObject car = new GameObject(name);
		car.tag = "Player";
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.mass = 20;
		body.constraints = RigidbodyConstraints.FreezeAll;
		if (networked) {
			car.AddComponent<PhotonView>().observed = car.AddComponent<PhotoCarInit>();
		}
		PlayerCar player = car.AddComponent<PlayerCar>();
		car.AddComponent<PlayerTurnV2>();
		PlayerRayCaster rays = car.AddComponent<PlayerRayCaster>();
		OpponentCar opponent = car.AddComponent<OpponentCar>();
		opponent.enabled = false;
		WeaponController weapon = car.AddComponent<WeaponController>();

		Box(car, "Body", "Player", new Vector3(2, 1.5f, 4.5f));
		Transform shadow = Add<Renderer>(car, "shadow", 0.12f, 0.1f, 0).transform;
		player.CenterPoint = Child(car, "CenterPoint", 0, 0.5f, 0).transform;
		player.FrontPoint = Child(car, "FrontPoint", 0, 0.5f, 2.25f).transform;
		player.rayOrigin = Child(car, "rayOrigin", 0, 0.5f, 2.3f).transform;
		// The front ray reaches 1.5 (+ this frame's move) from originBack, so it sits at the front bumper.
		rays.originBack = Child(car, "originBack", 0, 0.5f, 2.3f).transform;
		rays.originBack_left = Child(car, "originBack_left", -0.8f, 0.5f, 2.3f).transform;
		rays.originBack_right = Child(car, "originBack_right", 0.8f, 0.5f, 2.3f).transform;
		rays.originCenter = Child(car, "originCenter", 0, 0.5f, 0).transform;
		rays.originFront = Child(car, "originFront", 0, 0.5f, 1.8f).transform;

		GameObject mainGun = Child(car, "MainGun", 0, 1.2f, 0.5f);
		GameObject backGun = Child(car, "BackGun", 0, 1.2f, -1.5f);
		// PlayerCar toggles the back gun through the grandparent of backGunMuzzle[0].
		GameObject backPivot = Child(backGun, "BackGunPivot");
		Transform[] mainMuzzles = new Transform[2], backMuzzles = new Transform[2];
		ParticleSystem[] mainShells = new ParticleSystem[2], backShells = new ParticleSystem[2];
		for (int i = 0; i < 2; i++) {
			mainMuzzles[i] = Child(mainGun, "MainGunMuzzle" + i, i == 0 ? -0.4f : 0.4f, 0, 1).transform;
			mainShells[i] = Particles(mainMuzzles[i].gameObject, "shell_001");
			backMuzzles[i] = Child(backPivot, "BackGunMuzzle" + i, i == 0 ? -0.4f : 0.4f, 0, -1).transform;
			backMuzzles[i].localRotation = Quaternion.Euler(0, 180, 0); // the back gun fires backward
			backShells[i] = Particles(backMuzzles[i].gameObject, "shell_001");
		}
		RocketLauncher rocket = Add<RocketLauncher>(car, "RocketLauncher", 0, 1.2f, 0);
		rocket.rocketPrefab = (GameObject)Resources.Load(Shot);
		rocket.explosionPrefab = (GameObject)Resources.Load(Blast);
		weapon.WeaponLists = new[] { rocket.gameObject };

		GameObject hitSpark = Child(car, "hitSpark");
		hitSpark.AddComponent<HitSpark>();
		Particles(hitSpark, "spark").emissionRate = 0;
		NameTag nameTag = Add<NameTag>(car, "NameTag", 0, 3, 0);
		nameTag.label = nameTag.gameObject.AddComponent<UILabel>();
		if (fx == null) {
			fx = Add<F3DFXController>(car, "F3DFX");
			fx.soloGunShot = fx.vulcanShot = (GameObject)Resources.Load(Shot);
		}

		player.shadow = opponent.shadow = shadow;
		player.carEffect = opponent.carEffect = (GameObject)Resources.Load(CarEffect);
		player.BackGun = opponent.BackGun = backGun;
		player.MainGun = opponent.MainGun = mainGun;
		player.mainGunMuzzle = opponent.mainGunMuzzle = mainMuzzles;
		player.backGunMuzzle = opponent.backGunMuzzle = backMuzzles;
		player.ShellMainGun = opponent.ShellMainGun = mainShells;
		player.ShellBackGun = opponent.ShellBackGun = backShells;
		player.rocketLauncher = opponent.rocketLauncher = rocket;
		player.nameTag = opponent.nameTag = nameTag;
		player.repairAffect = opponent.repairAffect = Particles(car, "repairAffect").gameObject;
		player.shockAffect = opponent.shockAffect = Particles(car, "shockAffect").gameObject;
		player.spikeActiveParticle = Particles(car, "spikeActiveParticle");
		player.hitSpark = hitSpark;
		player.npcSpeedCurve = Ease();
		player.turnCurve = Ease();
		player.isMultiplayer = networked;
		player.opponentAhead = opponent;
		opponent.RocketLauncher = rocket.gameObject;
		opponent.missilePos = rocket.transform;
		opponent.weapon = weapon;
		opponent.f3dController = fx;
		return car;
	}
}
