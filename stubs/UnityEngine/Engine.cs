// Stand-in of the game engine: the frame loop that a host calls, game time, the screen, levels, saved settings and the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// The frame loop. Physics, rendering and input are not rebuilt: a host builds the scene, calls Step and
	/// sends OnTriggerEnter, OnTriggerExit and OnCollisionEnter itself with SendMessage.
	/// </summary>
	public static class Engine {
		public const float frameTime = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();

		static IEnumerable<MonoBehaviour> Behaviours () {
			return objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>();
		}

		static void Send (string message) {
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.live) b.Call(message);
		}

		/// <summary>
		/// Runs frames: Start once before a behaviour's first Update, then FixedUpdate and Update, the
		/// coroutines that are due, and the OnGUI pass. Inactive objects and disabled behaviours get no message.
		/// </summary>
		public static void Step (int frames = 1) {
			for (int i = 0; i < frames; i++) {
				Time.deltaTime = frameTime * Time.timeScale;
				Time.time += Time.deltaTime;
				// Objects created in a Start get their Start in the same pass.
				for (bool again = true; again;) {
					again = false;
					foreach (MonoBehaviour b in Behaviours())
						if (!b.started && b.live) {
							b.started = again = true;
							b.Call("Start");
						}
				}
				Send("FixedUpdate");
				Send("Update");
				foreach (MonoBehaviour b in Behaviours())
					foreach (var r in b.routines.ToArray())
						if (r.due <= Time.time && !b.destroyed && b.gameObject.activeInHierarchy && b.routines.Remove(r)) b.Resume(r.routine);
				GUI.drawn.Clear();
				Send("OnGUI");
				GUI.click = null;
			}
		}

		// Starts a new run: an empty scene at level 0 with nothing saved.
		public static void Reset () {
			objects.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Application.loadedLevel = 0;
			PlayerPrefs.ints.Clear();
			Gizmos.drawn.Clear();
			GUI.backgroundColor = new Color(1, 1, 1, 1);
			QualitySettings.vSyncCount = 1;
			Social.localUser.signsIn = false;
			Screen.width = 1920;
			Screen.height = 1080;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		internal static float time;
	}

	public static class Screen {
		public static int width = 1920, height = 1080;
	}

	public static class QualitySettings {
		public static int vSyncCount = 1;
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }

		// Destroys every object not kept by DontDestroyOnLoad; the host then builds the scene.
		public static void LoadLevel (int index) {
			loadedLevel = index;
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.transform.p == null && !go.kept) Object.Destroy(go);
		}
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		internal static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt (string key, int defaultValue) {
			return ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) {
			ints[key] = value;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}
}
