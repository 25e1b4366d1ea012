// Stand-in of the game engine: the immediate GUI and gizmos, which record what is drawn, and the sign-in service.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public static class GUI {
		public static int depth;
		public static Color backgroundColor = new Color(1, 1, 1, 1);
		// What the last OnGUI pass drew, for a host to print.
		public static List<(string what, Rect rect)> drawn = new();
		internal static Vector3? click;

		// Queues a click for the next OnGUI pass: the button under it answers true.
		public static void Click (float x, float y) {
			click = new Vector3(x, y, 0);
		}

		public static void DrawTexture (Rect position, Texture2D image) {
			drawn.Add(("texture " + image.name, position));
		}

		public static void Box (Rect position, string text) {
			drawn.Add(("box " + text, position));
		}

		public static bool Button (Rect position, string text) {
			drawn.Add(("button " + text, position));
			bool hit = click.HasValue && position.Contains(click.Value);
			if (hit) click = null;
			return hit;
		}
	}

	public static class Gizmos {
		public static Color color;
		public static List<(Vector3 from, Vector3 to)> drawn = new();

		public static void DrawLine (Vector3 from, Vector3 to) {
			drawn.Add((from, to));
		}
	}

	public static class Social {
		public static LocalUser localUser = new LocalUser();
	}

	// The sign-in service is not rebuilt: it answers not signed in unless a test sets signsIn.
	public class LocalUser {
		public bool signsIn;

		public void Authenticate (Action<bool> callback) {
			callback(signsIn);
		}
	}
}
