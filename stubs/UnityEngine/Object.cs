// Stand-in of the game engine: objects, components and the scene hierarchy, only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// False for null or destroyed objects.
		public static implicit operator bool (Object o) {
			return o != null && !o.destroyed;
		}

		/// <summary>
		/// Copies the object with its components and children, with no parent; references into the copied
		/// hierarchy point at the copy.
		/// </summary>
		public static Object Instantiate (Object original) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, null, map);
			copy.name += "(Clone)";
			foreach (Object o in map.Values)
				for (Type t = o.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue(o);
						if (value is Array array) {
							array = (Array)array.Clone();
							for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
							value = array;
						}
						f.SetValue(o, Remap(value, map));
					}
			return copy;
		}

		static object Remap (object value, Dictionary<Object, Object> map) {
			return value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;
		}

		static GameObject Copy (GameObject original, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(original.name);
			go.components.Clear();
			go.SetActive(original.activeSelf);
			map[original] = go;
			foreach (Component c in original.components) {
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				if (copy is MonoBehaviour b) {
					b.started = false;
					b.routines = new();
				}
			}
			Transform t = go.transform = go.GetComponent<Transform>();
			t.children = new List<Transform>();
			t.p = parent;
			if (parent != null) {
				parent.children.Add(t);
			} else {
				t.localPosition = original.transform.position;
				t.localRotation = original.transform.rotation;
			}
			foreach (Transform child in original.transform) Copy(child.gameObject, t, map);
			return go;
		}

		/// <summary>
		/// Destroys a game object with its children, or removes one component from its object.
		/// </summary>
		public static void Destroy (Object obj) {
			// Destruction is immediate here: the object tests false and a component leaves its
			// object at once, while Unity waits until the end of the current frame.
			if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else if (obj is GameObject go) {
				// The transform keeps its parent, so its position can still be read this frame.
				go.transform.p?.children.Remove(go.transform);
				go.Kill();
			}
		}

		/// <summary>
		/// Only a GameObject is accepted here, and a component throws on the cast, while Unity
		/// keeps the whole object of a component passed to it.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) {
			((GameObject)target).kept = true;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;
		public Transform transform { get; internal set; }

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && !destroyed && (transform.p == null || transform.p.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only the flag changes here; Unity would also call OnEnable or OnDisable on the object's
		/// behaviours.
		/// </summary>
		public void SetActive (bool value) {
			active = value;
		}

		public T GetComponent<T> () {
			foreach (Component c in components)
				if (c is T found) return found;
			return default;
		}

		public T AddComponent<T> () where T : Component, new() {
			return (T)Add(new T());
		}

		public Component AddComponent (string className) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(className);
				if (t != null) return Add((Component)Activator.CreateInstance(t));
			}
			return null;
		}

		Component Add (Component c) {
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Animation animation { get { return GetComponent<Animation>(); } }

		public static GameObject CreatePrimitive (PrimitiveType type) {
			var go = new GameObject(type.ToString());
			go.AddComponent<BoxCollider>();
			go.AddComponent<Renderer>();
			return go;
		}

		/// <summary>
		/// Calls the method on each behaviour of an active object, with the value when it takes one.
		/// </summary>
		public void SendMessage (string methodName, object value) {
			// A message that no behaviour handles is dropped silently here, while Unity's default
			// SendMessage logs an error when it finds no receiver.
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b) b.Call(methodName, value);
		}

		internal void Kill () {
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in transform) child.gameObject.Kill();
		}
	}

	public enum PrimitiveType { Cube }

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal List<(float due, IEnumerator routine)> routines = new();
		internal bool live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

		/// <summary>
		/// Runs the routine to its first yield; after a WaitForSeconds it resumes once that much game time has passed.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) {
			Resume(routine);
		}

		internal void Resume (IEnumerator routine) {
			if (routine.MoveNext()) routines.Add((Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
		}

		internal void Call (string method, object value = null) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && !destroyed) m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Transform : Component, IEnumerable {
		internal Transform p;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return p; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				p?.children.Remove(this);
				p = value;
				p?.children.Add(this);
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 position {
			// The parent's localScale never enters the world position here, unlike Unity, where a
			// parent's scale multiplies the child's local offset.
			get { return p != null ? p.position + p.rotation * localPosition : localPosition; }
			set { localPosition = p != null ? Quaternion.Inverse(p.rotation) * (value - p.position) : value; }
		}

		public Quaternion rotation {
			get { return p != null ? p.rotation * localRotation : localRotation; }
			set { localRotation = p != null ? Quaternion.Inverse(p.rotation) * value : value; }
		}

		// Moves along the object's own axes.
		public void Translate (float x, float y, float z) {
			position = position + rotation * new Vector3(x, y, z);
		}

		public IEnumerator GetEnumerator () {
			return children.ToArray().GetEnumerator();
		}
	}

	public class Collider : Component {}

	public class BoxCollider : Collider {
		public bool isTrigger;
	}

	public class Collision {
		public GameObject gameObject;

		public Collision (GameObject gameObject) {
			this.gameObject = gameObject;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Animation : Behaviour {
		public string playing { get; private set; }

		public void Play (string animation) {
			playing = animation;
		}
	}

	public class AudioClip : Object {}

	// The sound device: prints the clip played.
	public class AudioSource : Behaviour {
		public void PlayOneShot (AudioClip clip) {
			Console.WriteLine("Sound: " + clip.name);
		}
	}

	public class Camera : Behaviour {}

	public class Texture2D : Object {}

	public class Terrain : Component {
		public TerrainData terrainData;
	}

	public class TerrainData : Object {
		public TreeInstance[] treeInstances = new TreeInstance[0];
		public Vector3 size;
	}

	public struct TreeInstance {
		// Normalised from 0 to 1 across the terrain.
		public Vector3 position;
		public int prototypeIndex;
	}
}
