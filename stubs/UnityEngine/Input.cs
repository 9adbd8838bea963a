// Part of the stand-in for the Unity engine: input fed by the host, and the camera that looks straight down.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>(), eased = new Dictionary<string, float>();
		static List<Touch> next = new List<Touch>(), live = new List<Touch>();
		static Vector3 mouse;

		// host feeders
		public static void HostKey(KeyCode key) { lock (pending) pending.Add(key); }
		public static void HostAxis(string axis, float value) { axes[axis] = value; }
		public static void HostTouch(int fingerId, Vector2 pos, TouchPhase phase) { lock (next) next.Add(new Touch { fingerId = fingerId, position = pos, phase = phase }); }
		public static void HostMouse(Vector3 pos) { mouse = pos; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static float GetAxis(string axisName) { float v; return eased.TryGetValue(axisName, out v) ? v : 0f; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return live.Count; } }
		public static Touch[] touches { get { return live.ToArray(); } }
		public static Touch GetTouch(int index) { return live[index]; }

		// A key fed by the host is down (and held) for the next frame and up the frame after; a touch
		// fed by the host shows from the next frame, stays (Stationary) until fed again, and an
		// Ended/Canceled one is gone after its frame. A new touch is a press on no UI, so it clears
		// the event system's selection as Unity's input module does. An axis moves toward the host's
		// value at 3 units a second, as Unity's keyboard axes do.
		internal static void BeginFrame()
		{
			foreach (var kv in axes)
				eased[kv.Key] = Mathf.MoveTowards(eased.TryGetValue(kv.Key, out float v) ? v : 0f, kv.Value, 3f * Time.unscaledDeltaTime);
			var t = up; up = down; down = t; down.Clear();
			lock (pending) { down.UnionWith(pending); pending.Clear(); }
			up.ExceptWith(down);
			for (int i = 0; i < live.Count; i++) { Touch o = live[i]; o.phase = TouchPhase.Stationary; live[i] = o; }
			lock (next)
			{
				foreach (Touch n in next)
				{
					int i = live.FindIndex(o => o.fingerId == n.fingerId);
					if (i < 0 || n.phase == TouchPhase.Began) EventSystems.EventSystem.current.currentSelectedGameObject = null;
					if (i < 0) live.Add(n); else live[i] = n;
				}
				next.Clear();
			}
		}

		internal static void EndFrame() { live.RemoveAll(o => o.phase == TouchPhase.Ended || o.phase == TouchPhase.Canceled); }

		internal static void ResetAll()
		{
			pending.Clear(); down.Clear(); up.Clear(); axes.Clear(); eased.Clear(); next.Clear(); live.Clear(); mouse = Vector3.zero;
			EventSystems.EventSystem.current.currentSelectedGameObject = null;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.SceneObjects)
				{
					if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, 1000, pos.y), new Vector3(0, -1, 0)); }
	}
}
