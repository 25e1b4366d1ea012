using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new run from an empty scene, with what is printed kept in log; the scenes are built as
/// the game's scenes join its classes.
/// </summary>
public abstract class Scene {

	protected StringWriter log = new StringWriter();

	protected Scene () {
		Engine.Reset();
		NewRun();
		Console.SetOut(log);
	}

	// A second copy of the game's scripts, whose static fields keep their first values.
	static Assembly first = new AssemblyLoadContext(null).LoadFromAssemblyPath(typeof(GameCore).Assembly.Location);

	// The game's static fields take their first values again, as when the game starts.
	protected static void NewRun () {
		const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (Type t in typeof(GameCore).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(statics))
				if (!f.IsInitOnly) f.SetValue(null, first.GetType(t.FullName).GetField(f.Name, statics).GetValue(null));
	}

	protected static GameObject Node (string name, Transform parent) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	protected static GameObject Cube (string name, Transform parent, Vector3 localPosition) {
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	protected static GameObject Child (Transform parent, string name) {
		return parent.children.Find(c => c.gameObject.name == name).gameObject;
	}

	protected static GameObject Holder () {
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		return holder;
	}

	protected static Transform[] Markers (Vector3 corner, float side) {
		var markers = new Transform[4];
		for (int i = 0; i < 4; i++) markers[i] = Cube("marker", null, corner + new Vector3(i == 1 || i == 2 ? side : 0, 0, i > 1 ? side : 0)).transform;
		return markers;
	}

	protected static void Send (GameObject target, string message, string from) {
		target.SendMessage(message, message == "OnCollisionEnter" ? new Collision(new GameObject(from)) : Cube(from, null, Vector3.zero).GetComponent<Collider>());
	}

	protected static GameObject Core () {
		GameObject core = Node("Core", Holder().transform);
		core.AddComponent<GameCore>();
		core.AddComponent<AudioSource>();
		var sound = core.AddComponent<SoundClass>();
		sound.click = new AudioClip { name = "click" };
		sound.carHorn = new AudioClip { name = "carHorn" };
		return core;
	}

	protected static LevelCore Level () {
		var level = new GameObject("LevelCore").AddComponent<LevelCore>();
		level.failTextures = new[] { new Texture2D { name = "failCar" }, new Texture2D { name = "failPedestrian" } };
		return level;
	}

	// A car loop with a 20-unit side and the car that its generator spawned.
	protected static SimpleCarAnimator Traffic (bool left) {
		GameObject car = Node("TrafficCar", Holder().transform);
		var animator = car.AddComponent<SimpleCarAnimator>();
		car.AddComponent<SimpleCarControler>().carObject = Node("carObject", car.transform);
		animator.flashFront = Cube("flashFront", car.transform, new Vector3(0.8f, 0, 2));
		animator.flashBack = Cube("flashBack", car.transform, new Vector3(0.8f, 0, -2));
		Cube("DeathDetector", car.transform, Vector3.zero).AddComponent<CarDeathDetector>();
		Cube("FrontDetector", car.transform, new Vector3(0, 0.5f, 3)).AddComponent<PlayerCarDetector>();
		var generator = new GameObject("CarGenerator").AddComponent<CarGenerator>();
		generator.carPrefabs = new[] { car };
		generator.left = left;
		generator.waypoints = Markers(Vector3.zero, 20);
		Engine.Step();
		return generator.transform.children[0].GetComponent<SimpleCarAnimator>();
	}

	// A pedestrian on a 4-unit loop, before its model is swapped, with one prefab to take.
	protected static SimplePeopleControler Pedestrian () {
		var people = new GameObject("PeoplesResource").AddComponent<PeoplesResource>();
		people.prefabs = new[] { Node("Man", Holder().transform) };
		people.prefabs[0].AddComponent<Animation>();
		GameObject pedestrian = Node("Pedestrian", null);
		pedestrian.transform.position = new Vector3(100, 0, 0);
		var walker = pedestrian.AddComponent<SimplePeopleAnimator>();
		walker.waypoints = Markers(new Vector3(100, 0, 0), 4);
		walker.WPindexPointer = 1;
		walker.speedLimit = 2;
		walker.enabled = false;
		Cube("DeathDetector", pedestrian.transform, Vector3.zero).AddComponent<PeopleDeathDetector>();
		var controler = pedestrian.AddComponent<SimplePeopleControler>();
		controler.people1 = Cube("placeholder", pedestrian.transform, new Vector3(0, 0, 0.5f));
		return controler;
	}
}
