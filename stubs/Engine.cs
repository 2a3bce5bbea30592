// Stand-in for Unity 4's engine (UnityEngine), which can't be had here: the player loop, physics, input, time and GUI.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static string levelToLoad;

		public static void LoadLevel(string name) { levelToLoad = name; }

		// one frame of the player loop: physics, Start and Update, OnGUI, then what waits for the end of the frame
		public static void Frame(float deltaTime, KeyCode key)
		{
			EndOfFrame(); // a level asked for outside a frame, such as the first one
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.down = key;
			Physics.Simulate();
			MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (MonoBehaviour m in behaviours)
				if (!m.started && m.gameObject.activeInHierarchy) { m.started = true; m.Send("Start"); }
			foreach (MonoBehaviour m in behaviours)
				if (m.gameObject.activeInHierarchy) m.Send("Update");
			GUI.drawn.Clear();
			foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>()) m.Send("OnGUI");
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			Object.DestroyDoomed();
			if (levelToLoad == null) return;
			foreach (GameObject g in GameObject.scene.ToArray()) g.DestroyNow();
			string name = levelToLoad;
			levelToLoad = null;
			levels[name]();
			foreach (GameObject g in GameObject.scene.ToArray())
				if (g.transform.parent == null) g.Awaken();
		}
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// Each collider counts as a ball of radius 0.5 at its position, whatever its shape, unlike
		/// Unity, which tests the collider's real bounds.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => Vector3.Distance(c.transform.position, position) < radius + 0.5f).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			Vector3 unit = direction * (1 / Vector3.Distance(direction, Vector3.zero));
			return Object.FindObjectsOfType<Collider>().Where(c => {
				Vector3 p = c.transform.position - origin;
				float along = Math.Clamp(p.x * unit.x + p.y * unit.y + p.z * unit.z, 0, distance);
				return Vector3.Distance(p, unit * along) <= 0.5f;
			}).Select(c => new RaycastHit { transform = c.transform }).ToArray();
		}

		// sends OnTriggerEnter/OnTriggerExit to both sides when a collider starts/stops overlapping a trigger
		internal static void Simulate()
		{
			Collider[] all = Object.FindObjectsOfType<Collider>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(
				from t in all where t.isTrigger from c in all
				where c != t && Vector3.Distance(t.transform.position, c.transform.position) < 1 select (t, c));
			foreach ((Collider t, Collider c) in now.Except(touching)) { t.gameObject.Send("OnTriggerEnter", c); c.gameObject.Send("OnTriggerEnter", t); }
			foreach ((Collider t, Collider c) in touching.Except(now)) { t.gameObject.Send("OnTriggerExit", c); c.gameObject.Send("OnTriggerExit", t); }
			touching = now;
		}
	}

	public struct RaycastHit { public Transform transform; }

	public static class Input
	{
		internal static KeyCode down;
		/// <summary>
		/// Only the single key handed to the frame is down here, while Unity reports any key
		/// pressed that frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return key == down; }
	}

	public enum KeyCode { None = 0, Space = 32, A = 97, D = 100, S = 115, W = 119 }

	public static class Time
	{
		public static float time, deltaTime;
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		public static int Range(int min, int max) { return generator.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * generator.Next(16777217) / 16777216f; }
	}

	public static class Mathf
	{
		static System.Random shuffle = new System.Random(0);
		static int[] hash = Enumerable.Range(0, 256).OrderBy(i => shuffle.Next()).ToArray();

		// 2D gradient noise: a unit gradient at each lattice corner, blended with a quintic fade
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
			float fx = x - xi, fy = y - yi, u = Fade(fx);
			float bottom = Lerp(Corner(xi, yi, fx, fy), Corner(xi + 1, yi, fx - 1, fy), u);
			float top = Lerp(Corner(xi, yi + 1, fx, fy - 1), Corner(xi + 1, yi + 1, fx - 1, fy - 1), u);
			return Math.Clamp(0.5f + Lerp(bottom, top, Fade(fy)) / 1.4142135f, 0, 1);
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
		static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

		static float Corner(int x, int y, float dx, float dy)
		{
			double angle = hash[(hash[x & 255] + y) & 255] * Math.PI / 128;
			return (float)(dx * Math.Cos(angle) + dy * Math.Sin(angle));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, where Unity gives the real size of the window.
		/// </summary>
		public static int width = 1024, height = 768;
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color;
		public static List<string> drawn = new List<string>();
		/// <summary>
		/// Draws nothing here: the text is only recorded in drawn, which the frame clears before
		/// OnGUI.
		/// </summary>
		public static void Label(Rect position, string text) { drawn.Add(text); }
		public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode) { drawn.Add(image.name); }
	}

	public class GUISkin
	{
		public Font font;
		public GUIStyle label = new GUIStyle();
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
	}
}
