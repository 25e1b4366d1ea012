/*
 * Each test builds objects with the Scene helpers (Core, Traffic, Pedestrian, Level, Node, Child),
 * steps frames on Engine and stands in for physics by sending trigger and collision messages with
 * Send. Results are read from statics, PlayerPrefs, the printed log and the last OnGUI pass in
 * GUI.drawn. Timing checks count frames of Engine.frameTime, 0.02 s each.
 */
using UnityEngine;
using Xunit;

// One test for each job of the game, through its classes as the scenes join them.
public class JobTests : Scene {

	/// <summary>
	/// The start screen without a caption texture, with Core() as its prefab; one step runs Start
	/// and the first draw, and calling it again stands for coming back to the start screen.
	/// </summary>
	void StartScreen () {
		var hud = new GameObject("StartScreen").AddComponent<HUD_StartScreen>();
		hud.backgroundTexture = new Texture2D { name = "background" };
		hud.startTexture = new Texture2D { name = "start" };
		hud.corePrefab = Core();
		Engine.Step();
	}

	/// <summary>
	/// The button is looked up by its label in the last drawn pass and clicked at its centre, and
	/// the step after the click delivers it.
	/// </summary>
	void Click (string button) {
		Rect r = GUI.drawn.Find(d => d.what == "button " + button).rect;
		GUI.Click(r.x + r.width / 2, r.y + r.height / 2);
		Engine.Step();
	}

	[Fact]
	public void StartScreenCreatesCoreOnceDrawsAndStartsLevel () {
		// At 720 lines scaleY multiplies by 2/3, so 510 by 154 becomes 340 by 102.67, and x =
		// (1280 - 340) / 2 = 470.
		Screen.width = 1280;
		Screen.height = 720;
		// A zero time scale beforehand shows that the start screen sets it back to 1.
		Time.timeScale = 0;
		StartScreen();
		Assert.Equal(-2, Settings.activeLevel);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(Color.clear, GUI.backgroundColor);
		Assert.Contains(("texture background", new Rect(0, 0, 1280, 720)), GUI.drawn);
		// 510 by 154 on a 1080 screen, centred, one button height above the bottom of the stack over a 50-pixel banner.
		Rect start = GUI.drawn.Find(d => d.what == "texture start").rect;
		// Close is needed because 278.86 and 102.67 are rounded.
		Assert.Equal(new[] { 470, 278.86, 340, 102.67 }, new double[] { start.x, start.y, start.width, start.height }, new Close());
		Assert.Contains(("button ", start), GUI.drawn);

		// The start button has empty text; clicking it should play the click sound and load level
		// 1.
		Click("");
		Assert.Contains("Sound: click", log.ToString());
		Assert.Equal(1, Application.loadedLevel);
		// A second start screen must not create another core, so exactly one copy named
		// Core(Clone) remains.
		StartScreen();
		Assert.Single(Engine.objects, o => o.name == "Core(Clone)");
	}

	class Close : System.Collections.Generic.IEqualityComparer<double> {
		/// <summary>
		/// The tolerance is 0.01.
		/// </summary>
		public bool Equals (double a, double b) { return System.Math.Abs(a - b) < 0.01; }
		/// <summary>
		/// Equal values under a tolerance can differ in bits, so every value shares one hash.
		/// </summary>
		public int GetHashCode (double d) { return 0; }
	}

	[Fact]
	public void GooglePlayPromptSavesSignInAndShowsOncePerRun () {
		StartScreen();
		Assert.True(HUD_GooglePlayGames.alertVisible);
		Assert.Contains(GUI.drawn, d => d.what.StartsWith("box"));
		// A refused sign-in saves nothing, and the prompt does not come back in this run.
		Click("Sign in");
		Assert.False(HUD_GooglePlayGames.alertVisible);
		Assert.Equal(0, PlayerPrefs.GetInt("GOOGLE_PLAY", 0));
		StartScreen();
		Assert.False(HUD_GooglePlayGames.alertVisible);

		NewRun();
		StartScreen();
		Assert.True(HUD_GooglePlayGames.alertVisible);
		// With signsIn true the callback reports success, and the sign-in is saved as 1.
		Social.localUser.signsIn = true;
		Click("Sign in");
		Assert.Equal(1, PlayerPrefs.GetInt("GOOGLE_PLAY", 0));
		NewRun();
		StartScreen();
		// After a saved sign-in the prompt stays hidden in the next run.
		Assert.False(HUD_GooglePlayGames.alertVisible);
	}

	[Fact]
	public void CarSpawnsHalfwayAlongTheSegmentAfterItsWaypoint () {
		SimpleCarAnimator car = Traffic(true);
		var generator = car.transform.parent.GetComponent<CarGenerator>();
		Transform[] w = generator.waypoints;
		// Markers are hidden by disabling their renderers.
		Assert.All(w, m => Assert.False(m.GetComponent<Renderer>().enabled));
		Assert.Same(w, car.waypoints);
		Assert.True(car.left);
		Assert.False(car.enabled);
		int next = car.WPindexPointer;
		// (next + 3) % 4 is the marker before next, so next = 0 compares against the midpoint of
		// w[3] and w[0].
		Assert.Equal(Vector3.Lerp(w[(next + 3) % 4].position, w[next].position, 0.5f), car.transform.position);

		generator.gameObject.SendMessage("OnDrawGizmos", null);
		// The gizmo lines close the loop, the last one going from w[3] back to w[0].
		Assert.Equal(new[] { (w[0].position, w[1].position), (w[1].position, w[2].position), (w[2].position, w[3].position), (w[3].position, w[0].position) }, Gizmos.drawn);
	}

	[Fact]
	public void CarDrivesToItsWaypointStopsAndDrivesOn () {
		SimpleCarAnimator car = Traffic(true);
		car.enabled = true;
		int target = car.WPindexPointer;
		Vector3 waypoint = car.waypoints[target].position, last = car.transform.position;
		int stopped = 0;
		bool blinked = false;
		// The loop ends on the first frame that moves after at least one still frame.
		for (float moved = 1; stopped == 0 || moved == 0;) {
			Engine.Step();
			moved = Vector3.Distance(last, car.transform.position);
			// The frame that reaches the waypoint also starts slowing, so only the frames before it are checked.
			if (car.WPindexPointer == target) Assert.True(moved <= car.speedLimit * Time.deltaTime + 0.0001f);
			blinked |= car.flashFront.activeSelf;
			if (moved == 0) stopped++;
			last = car.transform.position;
		}
		Assert.True(blinked);
		Assert.Equal(-0.8f, car.flashFront.transform.localPosition.x);
		Assert.True(Vector3.Distance(waypoint, last) < 3);
		Assert.Equal((target + 1) % 4, car.WPindexPointer);
		// The still frames times 0.02 s must equal stopTime to one decimal place.
		Assert.Equal(car.stopTime, stopped * Engine.frameTime, 1);
	}

	[Fact]
	public void CarWakesOnlyInsideTheCubeAndFailsOnCollision () {
		SimpleCarAnimator car = Traffic(false);
		var controler = car.GetComponent<SimpleCarControler>();
		Assert.False(controler.carObject.activeSelf);
		// A CarCollider entering does not wake the car; only the Cube does, and the Cube leaving
		// puts it back to sleep.
		Send(car.gameObject, "OnTriggerEnter", "CarCollider");
		Assert.False(car.enabled);
		Send(car.gameObject, "OnTriggerEnter", "Cube");
		Assert.True(controler.carObject.activeSelf && car.enabled);
		Send(car.gameObject, "OnTriggerExit", "Cube");
		Assert.False(controler.carObject.activeSelf || car.enabled);
		// A CarCollider collision on the car itself stops time, while the DeathDetector child in
		// the later test ignores it.
		Send(car.gameObject, "OnCollisionEnter", "CarCollider");
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void BlockedCarAndPedestrianGoOnFiveSecondsAfterTheColliderLeaves () {
		// A copied core gives SoundClass an instance, so the horn shows in the log.
		Object.Instantiate(Core());
		SimpleCarAnimator car = Traffic(false);
		car.enabled = true;
		GameObject front = Child(car.transform, "FrontDetector");
		Send(front, "OnTriggerEnter", "CarCollider");
		Assert.False(car.enabled);
		Assert.Contains("Sound: carHorn", log.ToString());
		// Another collider back before the 5 s are up keeps it stopped.
		Send(front, "OnTriggerExit", "CarCollider");
		// 200 frames are 4 s, so the collider returns before 5 s have passed.
		Engine.Step(200);
		Send(front, "OnTriggerEnter", "CarCollider");
		Engine.Step(100);
		Assert.False(car.enabled);
		Send(front, "OnTriggerExit", "CarCollider");
		// 245 frames are 4.9 s and the car is still stopped; 10 more frames bring it to 5.1 s and
		// it drives again.
		Engine.Step(245);
		Assert.False(car.enabled);
		Engine.Step(10);
		Assert.True(car.enabled);

		SimplePeopleControler pedestrian = Pedestrian();
		var walker = pedestrian.GetComponent<SimplePeopleAnimator>();
		// Between steps 10 and 12 the placeholder becomes the real model.
		Engine.Step(12);
		Send(pedestrian.gameObject, "OnTriggerEnter", "Cube");
		GameObject detector = pedestrian.transform.children.Find(c => c.GetComponent<PlayerCarDetector>()).gameObject;
		Send(detector, "OnTriggerEnter", "CarCollider");
		Assert.Equal("Idle", walker.people.animation.playing);
		Assert.False(walker.enabled);
		Send(detector, "OnTriggerExit", "CarCollider");
		// 255 frames are 5.1 s, just past the wait.
		Engine.Step(255);
		Assert.Equal("Walk", walker.people.animation.playing);
		Assert.True(walker.enabled);
	}

	[Fact]
	public void HittingACarOrAPedestrianFailsTheLevelWithItsType () {
		Level();
		SimplePeopleControler pedestrian = Pedestrian();
		var walker = pedestrian.GetComponent<SimplePeopleAnimator>();
		Engine.Step(12);
		Send(pedestrian.gameObject, "OnTriggerEnter", "Cube");
		Engine.Step();
		Send(Child(pedestrian.transform, "DeathDetector"), "OnCollisionEnter", "Car");
		Assert.Equal("Idle", walker.people.animation.playing);
		Assert.False(walker.people.animation.enabled || walker.enabled);
		Assert.Equal(1, LevelCore.FAIL_TYPE);
		Assert.Equal(0, Time.timeScale);
		// With time scale 0 the next step has deltaTime 0, and the fail texture covers the whole
		// 1920 by 1080 screen.
		Engine.Step();
		Assert.Equal(0, Time.deltaTime);
		Assert.Contains(("texture failPedestrian", new Rect(0, 0, 1920, 1080)), GUI.drawn);

		// The scale is restored by hand so the car half of the test can run.
		Time.timeScale = 1;
		SimpleCarAnimator car = Traffic(false);
		car.enabled = true;
		GameObject carDeath = Child(car.transform, "DeathDetector");
		Send(carDeath, "OnCollisionEnter", "CarCollider");
		Assert.True(car.enabled);
		Assert.Equal(1, Time.timeScale);
		Send(carDeath, "OnCollisionEnter", "Car");
		Assert.False(car.enabled);
		Assert.Equal(0, LevelCore.FAIL_TYPE);
		Engine.Step();
		Assert.Contains(("texture failCar", new Rect(0, 0, 1920, 1080)), GUI.drawn);
	}

	[Fact]
	public void PeoplesResourceCyclesThroughItsPrefabs () {
		var people = new GameObject("PeoplesResource").AddComponent<PeoplesResource>();
		people.prefabs = new[] { Node("Man", null), Node("Woman", null) };
		// Before its Start runs, no prefab is given.
		Assert.Null(PeoplesResource.getRandomPrefab());
		Engine.Step();
		int first = System.Array.IndexOf(people.prefabs, PeoplesResource.getRandomPrefab());
		// With two prefabs the calls alternate: first + 1, first + 2 and first + 3, each taken mod
		// 2.
		for (int i = 1; i < 4; i++) Assert.Same(people.prefabs[(first + i) % 2], PeoplesResource.getRandomPrefab());
		Assert.Same(people.prefabs[1], PeoplesResource.getPrefab(1));
		// An index past the end gives null.
		Assert.Null(PeoplesResource.getPrefab(2));
	}

	[Fact]
	public void PedestrianSwapsItsPlaceholderForAHiddenPrefab () {
		SimplePeopleControler pedestrian = Pedestrian();
		var walker = pedestrian.GetComponent<SimplePeopleAnimator>();
		GameObject placeholder = pedestrian.people1;
		Engine.Step(9);
		// After 9 steps the placeholder is still alive; after 12 it has been destroyed.
		Assert.True(placeholder);
		Engine.Step(3);
		Assert.False(placeholder);
		GameObject model = pedestrian.people1;
		Assert.Equal("Man(Clone)", model.name);
		Assert.Same(pedestrian.transform, model.transform.parent);
		Assert.Equal(new Vector3(100, 0, 0.5f), model.transform.position);
		Assert.Same(model, walker.people);
		Assert.False(model.activeSelf || walker.enabled);
		Assert.All(walker.waypoints, m => Assert.False(m.GetComponent<Renderer>().enabled));
		Transform detector = pedestrian.transform.children.Find(c => c.GetComponent<PlayerCarDetector>());
		Assert.True(detector.GetComponent<PlayerCarDetector>().people);
		Assert.True(detector.GetComponent<BoxCollider>().isTrigger);
		Assert.Null(detector.GetComponent<Renderer>());
		// The detector is a trigger without a Renderer, 0.5 up and 1 ahead of the pedestrian.
		Assert.Equal(new Vector3(0, 0.5f, 1), detector.localPosition);

		Send(pedestrian.gameObject, "OnTriggerEnter", "Cube");
		Assert.True(model.activeSelf && walker.enabled);
		Send(pedestrian.gameObject, "OnTriggerExit", "Cube");
		Assert.False(model.activeSelf || walker.enabled);
	}

	[Fact]
	public void PedestrianWalksItsLoopAndIdlesAtEachWaypoint () {
		SimplePeopleControler pedestrian = Pedestrian();
		var walker = pedestrian.GetComponent<SimplePeopleAnimator>();
		Engine.Step(12);
		Send(pedestrian.gameObject, "OnTriggerEnter", "Cube");
		Animation animation = walker.people.animation;
		var clips = new System.Collections.Generic.List<string>();
		Vector3 last = walker.transform.position;
		int still = 0;
		// Clip changes are recorded until there are nine; the order is then checked against
		// alternating Walk and Idle, ending on Walk.
		while (clips.Count < 9) {
			string clip = animation.playing;
			Engine.Step();
			bool moved = walker.transform.position != last;
			last = walker.transform.position;
			if (clip == "Walk") Assert.True(moved);
			if (clip == "Idle" && !moved) still++;
			if (animation.playing == clip) continue;
			// Each Idle lasts stopTime, counted in still frames, to one decimal place.
			if (clip == "Idle") Assert.Equal(walker.stopTime, still * Engine.frameTime, 1);
			clips.Add(animation.playing);
			still = 0;
		}
		Assert.Equal("Walk Idle Walk Idle Walk Idle Walk Idle Walk", string.Join(" ", clips));
		Assert.Equal(1, walker.WPindexPointer);
	}

	[Fact]
	public void TreesStandOnTheTerrainsTreeInstances () {
		var terrain = Node("Terrain", null).AddComponent<Terrain>();
		// Terrain at (100, 5, -50) with size (200, 10, 400): instance i at (0.25i, 0.5, 1 - 0.25i)
		// maps to (100 + 50i, 10, 350 - 100i); tree 4 uses pool 0, slot 1.
		terrain.transform.position = new Vector3(100, 5, -50);
		terrain.terrainData = new TerrainData { size = new Vector3(200, 10, 400), treeInstances = new TreeInstance[5] };
		for (int i = 0; i < 5; i++) terrain.terrainData.treeInstances[i] = new TreeInstance { position = new Vector3(i * 0.25f, 0.5f, 1 - i * 0.25f), prototypeIndex = i % 4 };
		var trees = new GameObject("TreeCreator").AddComponent<TreeCreator>();
		trees.ter = terrain;
		trees.obj1root = Pool(out trees.obj1Array);
		trees.obj2root = Pool(out trees.obj2Array);
		trees.obj3root = Pool(out trees.obj3Array);
		trees.obj4root = Pool(out trees.obj4Array);
		Engine.Step();
		GameObject[][] pools = { trees.obj1Array, trees.obj2Array, trees.obj3Array, trees.obj4Array };
		for (int i = 0; i < 5; i++) Assert.Equal(new Vector3(100 + i * 50, 10, 350 - i * 100), pools[i % 4][i / 4].transform.position);
	}

	/// <summary>
	/// The pool root gets two children and an array of two empty slots for TreeCreator to fill.
	/// </summary>
	static GameObject Pool (out GameObject[] pool) {
		GameObject root = Node("Pool", null);
		Node("Tree", root.transform);
		Node("Tree", root.transform);
		pool = new GameObject[2];
		return root;
	}
}
