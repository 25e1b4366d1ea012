// Does the engine's part for one run of the game: builds its scenes in code from the game's classes, with
// blank placeholder art, runs frames on the engine's stand-in and sends the physics messages.
using System;
using System.Collections.Generic;
using UnityEngine;

class Program {

	/// <summary>
	/// Game seconds as counted by Frame alone, one Engine.frameTime per call, so it keeps rising
	/// even while Time.timeScale is zero.
	/// </summary>
	static float time;
	static GameObject player, playerCube, playerCollider;
	static CarGenerator generator;
	static SimplePeopleAnimator walker;
	static GameObject pedestrianDeath;
	/// <summary>
	/// physicsRoots are the hierarchies Frame searches for colliders; treePools are the tree pool
	/// roots whose children Main prints.
	/// </summary>
	static List<Transform> physicsRoots = new List<Transform>(), treePools = new List<Transform>();
	/// <summary>
	/// Probe and target pairs that are currently within reach, so each pair gets one OnTriggerEnter
	/// when it comes close and one OnTriggerExit when it parts, not one message per frame.
	/// </summary>
	static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
	/// <summary>
	/// The last state printed under each label, so Watch prints only changes.
	/// </summary>
	static Dictionary<string, string> seen = new Dictionary<string, string>();

	static void Main () {
		// Scene 0: the start screen.
		GameObject prefabs = Holder();
		var hud = new GameObject("StartScreen").AddComponent<HUD_StartScreen>();
		hud.backgroundTexture = Texture("background");
		hud.captionTexture = Texture("caption");
		hud.startTexture = Texture("start");
		// The core is built under the inactive holder, so Engine skips it until the start screen's
		// HUD copies it from corePrefab.
		GameObject core = Node("Core", prefabs.transform, Vector3.zero);
		core.AddComponent<GameCore>();
		core.AddComponent<AudioSource>();
		var sound = core.AddComponent<SoundClass>();
		sound.click = new AudioClip { name = "click" };
		sound.carHorn = new AudioClip { name = "carHorn" };
		hud.corePrefab = core;
		// The first step runs Start on the HUD and on anything created during that Start;
		// GUI.drawn then holds only the last step's OnGUI pass, because Step clears it every
		// frame.
		Engine.Step(3);
		foreach (var d in GUI.drawn) Console.WriteLine("Start screen draws " + d.what + " at " + d.rect);
		Console.WriteLine("Google Play prompt shows: " + HUD_GooglePlayGames.alertVisible);
		// The start button is drawn with empty text; if none was drawn, Find gives a default entry
		// and the click lands at (0, 0).
		Rect start = GUI.drawn.Find(d => d.what == "button ").rect;
		Console.WriteLine("Click on the start button");
		// GUI.Click only queues the click, so the following Step is what delivers it to the
		// button's OnGUI check.
		GUI.Click(start.x + start.width / 2, start.y + start.height / 2);
		Engine.Step();
		Console.WriteLine("Loaded scene " + Application.loadedLevel);
		// Exit code 1 marks the run as failed when the click did not load level 1.
		if (Application.loadedLevel != 1) Environment.Exit(1);

		// Scene 1: a level with traffic, a pedestrian and trees.
		Level();
		// Frame reads the generator's first child, so the traffic car must exist after this first
		// step.
		Frame();
		Transform car = Car();
		foreach (Transform pool in treePools)
			foreach (Transform tree in pool) Console.WriteLine("Tree " + tree.gameObject.name + " at " + tree.position);
		var driver = car.GetComponent<SimpleCarAnimator>();
		Console.WriteLine("Traffic car spawned at " + car.position + ", heading for waypoint " + driver.WPindexPointer);
		Vector3 last = car.position;
		// With 0.02 s frames this loop runs about 500 frames, printing only the changes that Watch
		// reports.
		while (time < 10) {
			Frame();
			Watch("traffic car", car.position == last ? "stopped" : "driving");
			Watch("lights", driver.flashFront.activeSelf ? "on" : "off");
			// True once per whole second: at 1.00 s, time * 50 rounds to 50 and 50 % 50 is 0; the
			// rounding absorbs the drift from summing 0.02 in floats.
			if (Math.Round(time * 50) % 50 == 0) Console.WriteLine($"{time:F2}s traffic car at {car.position}, heading for waypoint {driver.WPindexPointer}");
			last = car.position;
		}
		// The player drives to the pedestrian, stops in its way, then backs off.
		player.transform.position = new Vector3(106, 0, 0);
		Console.WriteLine($"{time:F2}s player's car moves to {player.transform.position}");
		while (time < 25) {
			// The z == 0 check runs the move once; at z = -8 the car is 8 units off that leg,
			// beyond the CarCollider's 2 but still inside the Cube's 20.
			if (time > 14 && player.transform.position.z == 0) {
				player.transform.position = new Vector3(106, 0, -8);
				Console.WriteLine($"{time:F2}s player's car moves to {player.transform.position}");
			}
			Frame();
		}
		// The crash.
		player.transform.position = walker.transform.position;
		Console.WriteLine($"{time:F2}s player's car hits the pedestrian");
		// The collision is sent by hand to the pedestrian's death detector, with the player's
		// object, named "Car", as the other side.
		pedestrianDeath.SendMessage("OnCollisionEnter", new Collision(player));
		Frame();
		// ShowFailedLevel is expected to have set the time scale to 0, so later steps get a
		// deltaTime of 0.
		Console.WriteLine("FAIL_TYPE " + LevelCore.FAIL_TYPE + ", time scale " + Time.timeScale);
		foreach (var d in GUI.drawn) Console.WriteLine("Fail screen draws " + d.what + " at " + d.rect);
	}

	static void Level () {
		// The start screen's holder was destroyed with the old scene, so the level makes its own.
		GameObject prefabs = Holder();
		new GameObject("LevelCore").AddComponent<LevelCore>().failTextures = new[] { Texture("failCar"), Texture("failPedestrian") };
		var people = new GameObject("PeoplesResource").AddComponent<PeoplesResource>();
		people.prefabs = new[] { Node("Man", prefabs.transform, Vector3.zero), Node("Woman", prefabs.transform, Vector3.zero) };
		foreach (GameObject prefab in people.prefabs) prefab.AddComponent<Animation>();

		// Lights, model and both triggers are children of the prefab, so Instantiate copies them
		// together and points the copy's fields at the copied children.
		GameObject car = Node("TrafficCar", prefabs.transform, Vector3.zero);
		car.AddComponent<BoxCollider>();
		var driver = car.AddComponent<SimpleCarAnimator>();
		car.AddComponent<SimpleCarControler>().carObject = Node("carObject", car.transform, Vector3.zero);
		driver.flashFront = Node("flashFront", car.transform, new Vector3(0.8f, 0, 2));
		driver.flashBack = Node("flashBack", car.transform, new Vector3(0.8f, 0, -2));
		Trigger("DeathDetector", car.transform, Vector3.zero).AddComponent<CarDeathDetector>();
		Trigger("FrontDetector", car.transform, new Vector3(0, 0.5f, 3)).AddComponent<PlayerCarDetector>();
		generator = new GameObject("CarGenerator").AddComponent<CarGenerator>();
		generator.carPrefabs = new[] { car };
		generator.left = true;
		// Markers(Vector3.zero, 20) gives the loop (0,0,0), (20,0,0), (20,0,20), (0,0,20).
		generator.waypoints = Markers(Vector3.zero, 20);

		GameObject pedestrian = Node("Pedestrian", null, new Vector3(100, 0, 0));
		pedestrian.AddComponent<BoxCollider>();
		walker = pedestrian.AddComponent<SimplePeopleAnimator>();
		walker.waypoints = Markers(new Vector3(100, 0, 0), 10);
		walker.WPindexPointer = 1;
		walker.speedLimit = 2;
		// The pedestrian stays still until the player's Cube enters it and wakes it.
		walker.enabled = false;
		pedestrian.AddComponent<SimplePeopleControler>().people1 = Node("placeholder", pedestrian.transform, Vector3.zero);
		pedestrianDeath = Trigger("DeathDetector", pedestrian.transform, Vector3.zero);
		pedestrianDeath.AddComponent<PeopleDeathDetector>();

		// Corner at (-50, 0, -50) with size 200 covers x and z from -50 to 150.
		var terrain = Node("Terrain", null, new Vector3(-50, 0, -50)).AddComponent<Terrain>();
		terrain.terrainData = new TerrainData { size = new Vector3(200, 10, 200), treeInstances = new TreeInstance[5] };
		for (int i = 0; i < 5; i++) {
			// Tree i sits at a normalised (0.1 + 0.2i, 0, 0.9 - 0.2i) and uses pool i % 4; tree 0
			// maps to (-30, 0, 130), and tree 4 to (130, 0, -30) in the second Oak slot.
			terrain.terrainData.treeInstances[i].position = new Vector3(0.1f + i * 0.2f, 0, 0.9f - i * 0.2f);
			terrain.terrainData.treeInstances[i].prototypeIndex = i % 4;
		}
		var trees = new GameObject("TreeCreator").AddComponent<TreeCreator>();
		trees.ter = terrain;
		trees.obj1root = Pool("Oak", out trees.obj1Array);
		trees.obj2root = Pool("Pine", out trees.obj2Array);
		trees.obj3root = Pool("Birch", out trees.obj3Array);
		trees.obj4root = Pool("Bush", out trees.obj4Array);

		// (10, 0, 10) is the centre of the traffic loop, about 10 from a car spawned halfway along
		// a side, so inside the Cube's reach of 20.
		player = Node("Car", null, new Vector3(10, 0, 10));
		playerCollider = Trigger("CarCollider", player.transform, Vector3.zero);
		playerCube = Trigger("Cube", player.transform, Vector3.zero);
		trees.car = player;
		// Only these two roots are searched, so trees and markers never get trigger messages.
		physicsRoots.Add(generator.transform);
		physicsRoots.Add(pedestrian.transform);
	}

	// One frame, then the physics engine's part: the player's "Cube" reaches 20 units, its "CarCollider" 2.
	static void Frame () {
		Engine.Step();
		time += Engine.frameTime;
		foreach (var (probe, reach) in new[] { (playerCube, 20f), (playerCollider, 2f) })
			foreach (Transform root in physicsRoots)
				foreach (GameObject target in Colliders(root)) {
					// The test is the distance between object origins, a sphere of the given
					// reach; collider sizes play no part.
					bool inside = Vector3.Distance(probe.transform.position, target.transform.position) < reach;
					if (inside == touching.Contains((probe, target))) continue;
					if (inside) touching.Add((probe, target)); else touching.Remove((probe, target));
					Console.WriteLine($"{time:F2}s {probe.name} {(inside ? "enters" : "leaves")} {target.name}");
					// The target receives the probe's BoxCollider from CreatePrimitive as the
					// message value.
					target.SendMessage(inside ? "OnTriggerEnter" : "OnTriggerExit", probe.GetComponent<Collider>());
				}
		// walker.people stays null until the pedestrian swaps in its model, and until then this
		// label is skipped.
		if (walker.people) Watch("pedestrian", walker.people.name + (walker.people.activeSelf ? " shown, " : " hidden, ") + (walker.people.animation.playing ?? "still"));
		// This throws if the generator has no child car.
		Watch("traffic car model", Car().GetComponent<SimpleCarControler>().carObject.activeSelf ? "shown" : "hidden");
	}

	// The car that the generator spawned under it.
	static Transform Car () {
		// The Transform enumerator yields the children in order, so this returns the first one.
		foreach (Transform car in generator.transform) return car;
		return null;
	}

	static void Watch (string what, string state) {
		// A label seen for the first time always prints.
		if (seen.TryGetValue(what, out string last) && last == state) return;
		seen[what] = state;
		Console.WriteLine($"{time:F2}s {what}: {state}");
	}

	static IEnumerable<GameObject> Colliders (Transform root) {
		// Depth first, each object before its children, so trigger children such as the car's
		// detectors are found too.
		if (root.GetComponent<Collider>() != null) yield return root.gameObject;
		foreach (Transform child in root)
			foreach (GameObject go in Colliders(child)) yield return go;
	}

	// Prefabs wait under an inactive holder, so they get no messages.
	static GameObject Holder () {
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		return holder;
	}

	static GameObject Node (string name, Transform parent, Vector3 localPosition) {
		var go = new GameObject(name);
		// The parent is set before localPosition, so the offset is taken relative to the parent;
		// with a null parent it is a world position.
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	static GameObject Trigger (string name, Transform parent, Vector3 localPosition) {
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		// The object made by CreatePrimitive keeps its Renderer; only its collider becomes a
		// trigger.
		go.GetComponent<BoxCollider>().isTrigger = true;
		return go;
	}

	static Transform[] Markers (Vector3 corner, float side) {
		var markers = new Transform[4];
		for (int i = 0; i < 4; i++) {
			markers[i] = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
			// Corners in loop order: i = 0 is the corner, 1 is +x, 2 is +x+z and 3 is +z.
			markers[i].position = corner + new Vector3(i == 1 || i == 2 ? side : 0, 0, i > 1 ? side : 0);
		}
		return markers;
	}

	static GameObject Pool (string name, out GameObject[] pool) {
		GameObject root = Node(name, null, Vector3.zero);
		treePools.Add(root.transform);
		// The array gets two empty slots, and the root gets two children named name0 and name1;
		// JobTests reads the placed trees back through these slots.
		pool = new GameObject[2];
		for (int i = 0; i < 2; i++) Node(name + i, root.transform, Vector3.zero);
		return root;
	}

	static Texture2D Texture (string name) {
		return new Texture2D { name = name };
	}
}
