// Stand-in for the Unity engine (part of the engine stand-in): the frame loop and the host API
// (EngineHost), Time, coroutines, messages found by name, deferred Destroy, scene loading and the
// deep clone behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's player loop with simulated time. Each EngineHost.Step advances Time by a
	/// fixed 1/60 s, scaled by timeScale, and is not driven by a real clock as in Unity. Within a
	/// step it runs Start, then FixedUpdate with physics, Update, coroutines, due Invoke calls,
	/// LateUpdate, end-of-frame coroutines, due destroys and any queued scene load. Objects made
	/// while a scene builder or clone runs get Awake and OnEnable together after it returns.
	/// </summary>
	public static class Time
	{
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 1f / 60f;
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object wait;
		internal int readyFrame;
		internal double readyTime;
		internal bool done;
	}

	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		public static Action<string> Log = Console.WriteLine;

		static readonly List<GameObject> all = new List<GameObject>();          // every GameObject not destroyed
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<GameObject> pending = new List<GameObject>();      // made in a deferred build, not woken yet
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int deferDepth, frame;
		static double fixedAccum;
		internal static string pendingScene, loadedScene = "";

		// True once the run has ended (Quit, or the game's Application.Quit).
		public static bool HasQuit { get; private set; }

		// The end of a run: PlayerPrefs are saved, as Unity does when the app quits.
		public static void Quit()
		{
			HasQuit = true;
			PlayerPrefs.Save();
		}

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

		public static IEnumerable<GameObject> SceneObjects => all.Where(g => !g.isAsset && !g.destroyed).ToList();

		public static GameObject MakeAsset(Func<GameObject> build)
		{
			GameObject root = null;
			Deferred(() =>
			{
				root = build();
				foreach (GameObject g in Hierarchy(root, true)) { g.isAsset = true; g.pendingWake = false; }
			});
			return root;
		}

		public static void LoadScene(string name)
		{
			ProcessDestroys();
			pendingScene = null;
			Load(name);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Step()
		{
			frame++;
			// Always 1/60 s here; Unity measures this from real frame time.
			Time.unscaledDeltaTime = FrameTime;
			float dt = FrameTime * Time.timeScale;
			Time.deltaTime = dt;
			Time.now += dt;
			Input.BeginFrame();

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.onEnabled && !Doomed(mb)) { mb.started = true; Send(mb, "Start", null); }

			fixedAccum += dt;
			while (Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.FixedStep();
			}
			Time.deltaTime = dt;

			Broadcast("Update");
			ResumeCoroutines(false);
			foreach (var inv in invokes.ToArray())
				if (Time.now + 1e-5 >= inv.due && invokes.Remove(inv) && !inv.mb.destroyed) Call(inv.mb, inv.method, null);
			Broadcast("LateUpdate");
			ResumeCoroutines(true);
			ProcessDestroys();
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; Load(s); }
			Input.EndFrame();
		}

		public static void Reset()
		{
			foreach (GameObject g in all.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
			foreach (GameObject g in all) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			all.Clear(); behaviours.Clear(); pending.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			scenes.Clear(); resources.Clear();
			deferDepth = 0; frame = 0; fixedAccum = 0;
			pendingScene = null; loadedScene = ""; HasQuit = false;
			Time.now = 0; Time.deltaTime = 0; Time.unscaledDeltaTime = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 1f / 60f;
			PlayerPrefs.ResetMemory();
			Physics.ResetAll();
			Input.ResetAll();
			LayerMask.ResetAll();
		}

		// ---- objects and wake order ----

		internal static void Register(GameObject g)
		{
			all.Add(g);
			if (deferDepth > 0) { g.pendingWake = true; pending.Add(g); }
		}

		static bool Live(GameObject g) { return !g.isAsset && !g.pendingWake && !g.destroyed; }

		internal static IEnumerable<GameObject> Hierarchy(GameObject root, bool includeInactive)
		{
			if (!includeInactive && !root.activeInHierarchy) yield break;
			yield return root;
			foreach (Transform c in root.transform.children.ToList())
				foreach (GameObject g in Hierarchy(c.gameObject, includeInactive)) yield return g;
		}

		// Runs build with wake deferred; what it made wakes after it returns (Awake for all, then OnEnable).
		static void Deferred(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			if (deferDepth > 0) return;
			List<GameObject> woken = pending.ToList();
			pending.Clear();
			foreach (GameObject g in woken) g.pendingWake = false;
			Wake(woken.Where(Live));
		}

		static void Wake(IEnumerable<GameObject> gos)
		{
			List<MonoBehaviour> mbs = gos.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour mb in mbs)
				if (!mb.awoken && !mb.destroyed && Live(mb.gameObject) && mb.gameObject.activeInHierarchy) { mb.awoken = true; Send(mb, "Awake", null); }
			foreach (MonoBehaviour mb in mbs) RefreshEnabled(mb);
		}

		// A runtime AddComponent on an active object wakes at once.
		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			behaviours.Add(mb);
			if (c.gameObject.pendingWake && !pending.Contains(c.gameObject)) pending.Add(c.gameObject);
			if (Live(c.gameObject)) Wake(new[] { c.gameObject });
		}

		// After SetActive or SetParent: Awake/OnEnable what became active, OnDisable and stop coroutines of what did not.
		internal static void Refresh(GameObject root)
		{
			if (!Live(root)) return;
			List<GameObject> gos = Hierarchy(root, true).ToList();
			Wake(gos);
			foreach (MonoBehaviour mb in gos.Where(g => !g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()))
				StopCoroutines(mb, c => true);
		}

		internal static void RefreshEnabled(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.awoken || !Live(mb.gameObject)) return;
			bool on = mb.enabled && mb.gameObject.activeInHierarchy;
			if (on == mb.onEnabled) return;
			mb.onEnabled = on;
			Send(mb, on ? "OnEnable" : "OnDisable", null);
		}

		static bool Doomed(Component c)
		{
			if (c.doomed || c.destroyed) return true;
			for (Transform t = c.transform; t != null; t = t.parent) if (t.gameObject.doomed) return true;
			return false;
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		internal static object Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void Send(MonoBehaviour mb, string name, object arg)
		{
			Call(mb, name, arg);
		}

		static void Broadcast(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.onEnabled && !mb.destroyed) Send(mb, name, null);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (!mb.gameObject.activeInHierarchy || mb.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			if (routine == null) return null;
			Coroutine co = new Coroutine { owner = mb, routine = routine, method = method };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.done)
			{
				co.done = true;
				coroutines.Remove(co);
				foreach (Coroutine parent in coroutines.Where(p => ReferenceEquals(p.wait, co)).ToList()) Advance(parent);
				return;
			}
			co.wait = co.routine.Current;
			co.readyFrame = frame + 1;
			if (co.wait is WaitForSeconds w) co.readyTime = Time.now + w.seconds;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame && frame < co.readyFrame) continue;
				if (co.wait is WaitForSeconds && Time.now + 1e-5 < co.readyTime) continue;
				if (co.wait is CustomYieldInstruction cy && cy.keepWaiting) continue;
				if (co.wait is Coroutine child && !child.done) continue;
				Advance(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)mb && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time) { invokes.Add((mb, method, Time.now + time)); }
		internal static void CancelInvokes(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
		}

		// ---- destroy and scenes ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t <= 0) obj.doomed = true;
			destroys.Add((obj, Time.now + t));
		}

		static void ProcessDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = destroys.Where(d => Time.now + 1e-5 >= d.due).ToList();
				if (due.Count == 0) return;
				destroys.RemoveAll(d => due.Contains(d));
				foreach (var d in due) DestroyNow(d.obj);
			}
		}

		// OnDisable, then OnDestroy (only where Awake ran), then gone.
		static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			List<GameObject> gos = obj is GameObject go ? Hierarchy(go, true).ToList() : new List<GameObject>();
			List<Component> comps = obj is Component one ? new List<Component> { one } : gos.SelectMany(g => g.components).ToList();
			List<MonoBehaviour> mbs = comps.OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour mb in mbs)
				if (mb.onEnabled && !mb.destroyed) { mb.onEnabled = false; Send(mb, "OnDisable", null); }
			foreach (MonoBehaviour mb in mbs)
				if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy", null);
			foreach (Component c in comps) c.destroyed = true;
			foreach (GameObject g in gos) g.destroyed = true;
			if (obj is Component gone) gone.gameObject.components.Remove(gone);
			if (obj is GameObject root && root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
			obj.destroyed = true;
			all.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			foreach (Coroutine co in coroutines.Where(c => c.owner.destroyed)) co.done = true;
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(i => i.mb.destroyed);
		}

		// At the end of the frame: everything not kept (DontDestroyOnLoad) goes, then the builder runs.
		static void Load(string name)
		{
			Action builder;
			if (!scenes.TryGetValue(name, out builder))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (GameObject g in all.Where(g => !g.isAsset && g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(g);
			loadedScene = name;
			Deferred(builder);
		}

		// ---- Instantiate: deep clone of the hierarchy ----

		static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.ShallowCopy();
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> gos = Hierarchy(src, true).ToList();
			Deferred(() =>
			{
				foreach (GameObject g in gos)
				{
					GameObject n = new GameObject(g == src ? g.name + "(Clone)" : g.name, true) { tag = g.tag, layer = g.layer };
					if (!g.activeSelf) n.SetActive(false);
					map[g] = n;
					foreach (Component c in g.components)
					{
						Component k = (Component)c.ShallowCopy();
						k.gameObject = n;
						if (k is MonoBehaviour mb) { mb.awoken = mb.started = mb.onEnabled = false; behaviours.Add(mb); }
						if (k is Transform t) { n.transform = t; t.children = new List<Transform>(); }
						n.components.Add(k);
						map[c] = k;
					}
				}
				foreach (GameObject g in gos)
				{
					Transform t = (Transform)map[g.transform];
					t.par = g == src ? null : (Transform)map[g.transform.parent];
					if (t.par != null) t.par.children.Add(t);
					foreach (Component c in g.components) Repoint(map[c], map);
				}
				Transform rt = (Transform)map[src.transform];
				rt.lp = place ? position : src.transform.position;
				rt.lr = place ? rotation : src.transform.rotation;
			});
			return map[original];
		}

		// Fields (public or not, inherited) that point into the original now point into the clone;
		// arrays and lists are copied.
		static void Repoint(Object comp, Dictionary<Object, Object> map)
		{
			// Unity's Instantiate copies only serialized fields. Here every instance field,
			// private ones too, comes over from the shallow copy and is repointed. A
			// one-dimensional array or a List<> field gets a fresh copy whose entries that point
			// into the original are remapped to the clone. Any other reference field keeps
			// whatever the shallow copy left in it.
			for (Type t = comp.GetType(); !coreTypes.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(comp);
					if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(comp, n); }
					else if (v is Array a && a.Rank == 1)
					{
						Array na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object n)) na.SetValue(n, i);
						f.SetValue(comp, na);
					}
					else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						IList nl = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out Object n) ? n : e);
						f.SetValue(comp, nl);
					}
				}
		}
	}
}
