// Stand-in for the Unity engine's player loop: how the Host and tests drive the engine (not a Unity type).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		public static string ResourcesPath = "Resources";
		public static string DataPath = ".";
		public static Action<string> SceneBuilder;
		public static Action<string> Log = Console.WriteLine;

		internal class Invocation { public MonoBehaviour target; public string method; public float time; }
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
		internal static List<MonoBehaviour> deferred;
		internal static string pendingLevel;
		static bool paused;

		public static void LoadScene(string name)
		{
			pendingLevel = null;
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
			Application.loadedLevelName = name;
			deferred = new List<MonoBehaviour>();
			try { SceneBuilder?.Invoke(name); }
			finally
			{
				var wake = deferred;
				deferred = null;
				foreach (MonoBehaviour mb in wake.Distinct().ToList()) if (!mb.awoken) mb.Wake();
			}
		}

		public static void Step()
		{
			if (paused) return;
			WWW.Settle(10000);
			Time.frameCount++;
			// Every frame lasts exactly 1/30 s here; Unity's deltaTime follows the real frame
			// time.
			Time.deltaTime = 1f / 30f * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += 1f / 30f;
			Input.NextFrame();
			foreach (MonoBehaviour mb in Started()) if (mb.started) Messages.Call(mb, "Update");
			foreach (Coroutine c in coroutines.ToList())
				if (coroutines.Contains(c) && c.Ready()) c.Advance();
			foreach (Invocation i in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.target) Messages.Call(i.target, i.method);
			}
			foreach (MonoBehaviour mb in Started()) if (mb.started) Messages.Call(mb, "LateUpdate");
			foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
			{
				destroys.Remove(d);
				if (d.obj) DestroyNow(d.obj);
			}
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds * 30); n > 0; n--) Step();
		}

		// The components of the active objects; each list is taken as it is reached.
		internal static IEnumerable<Component> ActiveComponents()
		{
			foreach (GameObject go in objects.ToList())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToList()) yield return c;
		}
		static List<MonoBehaviour> Live()
		{
			return ActiveComponents().OfType<MonoBehaviour>().Where(mb => mb.enabledRaw && mb.awoken).ToList();
		}
		// Calls Start where it is due, then gives the live behaviours (all started, unless Start calls kept adding more for ten passes).
		static List<MonoBehaviour> Started()
		{
			List<MonoBehaviour> live = Live();
			for (int pass = 0; pass < 10 && live.Any(m => !m.started); pass++)
			{
				foreach (MonoBehaviour mb in live)
					if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Messages.Call(mb, "Start"); }
				live = Live();
			}
			return live;
		}

		static void SendAll(string message, object arg)
		{
			foreach (MonoBehaviour mb in ActiveComponents().OfType<MonoBehaviour>())
				if (!mb.destroyed) Messages.Call(mb, message, arg);
		}
		public static void Pause(bool pause)
		{
			SendAll("OnApplicationPause", pause);
			paused = pause;
		}
		public static void Quit() { SendAll("OnApplicationQuit", null); }

		public static void Reset()
		{
			foreach (GameObject go in objects) foreach (GameObject g in go.Tree()) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			pendingLevel = null; paused = false; deferred = null;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.cache.Clear();
			Random.InitState(0);
			SetScreen(640, 1136);
		}

		public static void Touch(Vector2 p) { Input.Queue(p, TouchPhase.Began); Input.Queue(p, TouchPhase.Ended); }
		public static void Drag(Vector2 from, Vector2 delta, int frames)
		{
			Input.Queue(from, TouchPhase.Began);
			for (int i = 1; i <= frames; i++) Input.Queue(from + delta * ((float)i / frames), TouchPhase.Moved);
			Input.Queue(from + delta, TouchPhase.Ended);
		}
		public static void PressKey(KeyCode key) { Input.keys.Enqueue(key); }
		public static Vector2 ScreenPointOf(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		internal static void ScheduleDestroy(Object obj, float time) { destroys.Add((obj, time)); }
		internal static void DestroyNow(Object obj)
		{
			if (obj is Component c && !(obj is Transform))
			{
				if (c is Behaviour b && c.gameObject.activeInHierarchy) b.Sleep();
				End(c);
				c.gameObject.components.Remove(c);
				return;
			}
			// Given a Transform, the whole GameObject is destroyed here; Unity refuses to destroy
			// a Transform and logs an error.
			GameObject go = obj as GameObject ?? (obj as Transform)?.gameObject;
			if (go == null) { obj.destroyed = true; return; }
			if (go.activeInHierarchy) GameObject.Changing(go, () => go.activeSelfRaw = false);
			foreach (GameObject g in go.Tree().ToList())
			{
				foreach (Component k in g.components.ToList()) End(k);
				g.destroyed = true;
				objects.Remove(g);
			}
			go.transform.SetParentRaw(null, false);
		}
		static void End(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.awoken && !mb.destroyed) Messages.Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}
	}
}
