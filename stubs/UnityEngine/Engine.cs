// Stand-in for Unity's engine (UnityEngine): the player loop (life cycle, frames, coroutines, Invoke, Destroy, scene loads,
// Instantiate), driven by the host through Engine; also Time, Application, AsyncOperation and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		const double Eps = 1e-6;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> comps = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static int building;
		static string pendingLoad;
		static AsyncOperation pendingAsync;
		static readonly Queue<Action> posted = new Queue<Action>();

		class InvokeEntry { public MonoBehaviour owner; public string method; public double due; }

		public static bool QuitRequested { get; internal set; }
		public static int FrameCount { get; private set; }

		// ---------- host API ----------
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered"); return; }
			pendingLoad = null;
			pendingAsync = null;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parentT == null && !g.isPrefabRoot && !g.keep) DestroyNow(g);
			Application.loadedLevelName = name;
			Build(build);
		}

		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) AwakePending();
		}

		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			g.isPrefabRoot = true;
			return g;
		}

		public static IEnumerable<GameObject> SceneObjects { get { return objects.FindAll(IsLive); } }

		// As Unity's messages: a handler may leave out the parameter (OnApplicationPause()).
		public static void Broadcast(string method, params object[] args)
		{
			foreach (GameObject g in SceneObjects)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
					{
						MethodInfo m = Find(c.GetType(), method, args.Length);
						if (m != null) Invoke(c, m, args);
						else Invoke(c, Find(c.GetType(), method, 0), null);
					}
			Raise(Broadcasted, h => h(method, args));
		}

		// Stand-ins that aren't scene objects hear the messages too, after the objects (the Play Games room: OnApplicationPause).
		internal static event Action<string, object[]> Broadcasted;

		// Queues a call for the frame loop, from any thread: it runs in a Frame right after Update (one posted by
		// a posted call waits for the next Frame). Reset drops what is queued.
		internal static void Post(Action action)
		{
			lock (posted) posted.Enqueue(action);
		}

		static void RunPosted()
		{
			Action[] due;
			lock (posted) { due = posted.ToArray(); posted.Clear(); }
			foreach (Action action in due) Try(action);
		}

		// Calls each handler by itself: one that fails (e.g. on a screen already destroyed) is logged and the others still run.
		internal static void Raise<T>(T handlers, Action<T> call) where T : Delegate
		{
			if (handlers != null) foreach (Delegate h in handlers.GetInvocationList()) Try(() => call((T)h));
		}

		static void Try(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parentT == null && !g.isPrefabRoot) DestroyNow(g);
			coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			lock (posted) posted.Clear();
			pendingLoad = null; pendingAsync = null; building = 0;
			QuitRequested = false; FrameCount = 0;
			Time.Reset();
			Input.Clear();
			GUI.Drawn.Clear();
			Application.loadedLevelName = "";
			PlayerPrefs.Reload();
		}

		public static void Frame()
		{
			FrameCount++;
			Time.Advance();
			GUI.Drawn.Clear();
			float dt = Time.deltaTime;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour && !c.started && c.awoken && c.IsOn && !c.destroyed && IsLive(c.go))
				{
					c.started = true;
					object r = Invoke(c, Find(c.GetType(), "Start", 0), null);
					if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
				}
			// FixedUpdate is never called in this stub, unlike Unity, which calls it on a fixed
			// timestep.
			CallAll("Update");
			RunPosted();
			RunInvokes();
			RunCoroutines();
			foreach (Component c in comps.ToArray())
				if (!(c is MonoBehaviour) && c.IsOn && !c.destroyed && IsLive(c.go)) c.Tick(dt);
			CallAll("LateUpdate");
			CallAll("OnGUI");
			RunDestroys();
			if (pendingLoad != null) LoadScene(pendingLoad);
			else if (pendingAsync != null && pendingAsync.allowSceneActivation)
			{
				AsyncOperation op = pendingAsync;
				LoadScene(op.scene);
				op.isDone = true;
				op.progress = 1f;
			}
			Input.EndFrame();
		}

		// ---------- registry and life cycle ----------
		internal static void Register(GameObject g) { objects.Add(g); }
		internal static void Register(Component c) { comps.Add(c); }

		internal static bool InPrefab(this GameObject g) { return g.transform.root.gameObject.isPrefabRoot; }
		internal static bool IsLive(GameObject g) { return g != null && !g.destroyed && g.activeInHierarchy && !g.InPrefab(); }

		internal static List<Object> FindAll(Type t)
		{
			List<Object> list = new List<Object>();
			if (t.IsAssignableFrom(typeof(GameObject))) list.AddRange(objects.FindAll(IsLive));
			else foreach (Component c in comps) if (t.IsInstanceOfType(c) && !c.destroyed && IsLive(c.go)) list.Add(c);
			return list;
		}

		internal static void Activate(Component c)
		{
			if (building > 0 || c.destroyed || !IsLive(c.go)) return;
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour && c.IsOn && !c.enableCalled && !c.destroyed && IsLive(c.go)) { c.enableCalled = true; Call(c, "OnEnable"); }
		}

		static void ActivateTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Activate(c);
			foreach (Transform child in g.transform.children.ToArray())
				if (child.go.active && !child.go.destroyed) ActivateTree(child.go);
		}

		static void DeactivateTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
			StopCoroutines(g);
			foreach (Transform child in g.transform.children.ToArray()) DeactivateTree(child.go);
		}

		internal static void LiveChanged(GameObject g, bool wasLive)
		{
			bool live = IsLive(g);
			if (live && !wasLive) { if (building == 0) ActivateTree(g); }
			else if (!live && wasLive) DeactivateTree(g);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.awoken || !IsLive(b.go)) return;
			if (b.enabled && !b.enableCalled) { b.enableCalled = true; Call(b, "OnEnable"); }
			else if (!b.enabled && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
		}

		static void AwakePending()
		{
			foreach (Component c in comps.ToArray()) Activate(c);
		}

		static void CallAll(string method)
		{
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour && c.started && c.IsOn && !c.destroyed && IsLive(c.go)) Call(c, method);
		}

		// ---------- reflection ----------
		static MethodInfo Find(Type type, string name, int argCount)
		{
			MethodInfo[] all = Methods(type, name);
			foreach (MethodInfo m in all) if (m.GetParameters().Length == argCount) return m;
			return null;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		static void Call(Component c, string method)
		{
			if (c is MonoBehaviour) Invoke(c, Find(c.GetType(), method, 0), null);
		}

		// Calls a 0- or 1-parameter method by name (Invoke, StartCoroutine(string)).
		internal static object CallMethod(Component c, string name, object value)
		{
			MethodInfo[] all = Methods(c.GetType(), name);
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in all)
			{
				if (m.GetParameters().Length == 0) { if (zero == null) zero = m; }
				else if (one == null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)
					|| m.GetParameters()[0].ParameterType == typeof(float) && value is int)) one = m;
			}
			if (one != null && (value != null || zero == null))
			{
				Type pt = one.GetParameters()[0].ParameterType;
				object arg = value == null ? (pt.IsValueType ? Activator.CreateInstance(pt) : null) : Convert(value, pt);
				return Invoke(c, one, new[] { arg });
			}
			if (zero != null) return Invoke(c, zero, null);
			Debug.LogError("Method '" + name + "' not found on " + c.GetType().Name);
			return null;
		}

		static object Convert(object v, Type t) { return t == typeof(float) && v is int ? (object)(float)(int)v : v; }

		internal static void SendAnimationEvent(GameObject g, AnimationEvent ev)
		{
			bool received = false;
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo[] all = Methods(c.GetType(), ev.functionName);
				if (all.Length == 0) continue;
				received = true;
				MethodInfo m = all[0];
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { Invoke(c, m, null); continue; }
				Type pt = ps[0].ParameterType;
				object arg = pt == typeof(string) ? ev.stringParameter : pt == typeof(float) ? ev.floatParameter
					: pt == typeof(int) ? ev.intParameter : pt == typeof(AnimationEvent) ? ev
					: pt.IsEnum ? Enum.ToObject(pt, ev.intParameter) : (object)ev.objectReferenceParameter;
				Invoke(c, m, new[] { arg });
			}
			if (!received) Debug.LogError("AnimationEvent '" + ev.functionName + "' on object '" + g.name + "' has no receiver!");
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			if (routine == null) { co.done = true; return co; }
			if (!IsLive(owner.gameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.waitFrame = 0; co.waitTime = 0; co.waitCo = null; co.waitAsync = null;
			while (!co.done)
			{
				if (co.owner.destroyed || !IsLive(co.owner.gameObject)) { Finish(co); return; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitFrame = FrameCount + 1;
				if (y is WaitForSeconds) co.waitTime = Time.now + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine) co.waitCo = (Coroutine)y;
				else if (y is AsyncOperation) co.waitAsync = (AsyncOperation)y;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			if (co.done) return;
			co.done = true;
			co.stack.Clear();
			foreach (Coroutine w in coroutines.ToArray())
				if (w.waitCo == co && !w.done) Step(w);
		}

		static bool Ready(Coroutine co)
		{
			return FrameCount >= co.waitFrame && Time.now + Eps >= co.waitTime
				&& (co.waitCo == null || co.waitCo.done) && (co.waitAsync == null || co.waitAsync.isDone);
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && Ready(co)) Step(co);
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == owner && !co.done) Finish(co);
		}

		static void StopCoroutines(GameObject g)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner.go == g && !co.done) Finish(co);
		}

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.now + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			invokes.RemoveAll(e => e.owner == owner);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				if (Time.now + Eps < e.due || !invokes.Contains(e)) continue;
				invokes.Remove(e);
				// Unity's Invoke calls only parameterless methods; here CallMethod with a null
				// value also takes a one-parameter method, passing that parameter type's default,
				// when no parameterless one exists.
				if (IsLive(e.owner.gameObject)) CallMethod(e.owner, e.method, null);
			}
		}

		// ---------- Destroy ----------
		internal static void DestroyLater(Object o, float t)
		{
			if (o != null) destroyQueue.Add(new KeyValuePair<Object, double>(o, Time.now + t));
		}

		static void RunDestroys()
		{
			for (int guard = 0; guard < 10; guard++)
			{
				List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(e => e.Value <= Time.now + Eps);
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(e => e.Value <= Time.now + Eps);
				foreach (KeyValuePair<Object, double> e in due) DestroyNow(e.Key);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null || o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				DestroyTree(g);
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
			}
			else if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
			else if (c != null) { DestroyComponent(c); c.go.components.Remove(c); }
			else o.destroyed = true;
			Compact();
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) DestroyComponent(c);
			foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.go);
			g.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c); CancelInvokes((MonoBehaviour)c); }
		}

		static void Compact()
		{
			objects.RemoveAll(x => x.destroyed);
			comps.RemoveAll(x => x.destroyed);
		}

		// ---------- scene loads ----------
		internal static void RequestLoad(string name) { pendingLoad = name; }

		internal static AsyncOperation RequestLoadAsync(string name)
		{
			pendingAsync = new AsyncOperation { scene = name };
			return pendingAsync;
		}

		// ---------- Instantiate ----------
		internal static Object Clone(Object original, Vector3? position)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Component oc = original as Component;
			GameObject og = oc != null ? oc.gameObject : original as GameObject;
			if (og == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject copy = CopyTree(og, null, map, pairs);
			copy.name = og.name + "(Clone)";
			if (position.HasValue) copy.transform.localPosition = position.Value;
			foreach (Component c in pairs) CopyFields(c, (Component)map[c], map);
			LiveChanged(copy, false);
			return oc != null ? (Object)map[oc] : copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject n = new GameObject(src.name);
			n.active = src.active;
			map[src] = n;
			map[src.transform] = n.transform;
			n.transform.localPosition = src.transform.localPosition;
			n.transform.localScale = src.transform.localScale;
			if (parent != null) { n.transform.parentT = parent; parent.children.Add(n.transform); }
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = n;
				n.components.Add(nc);
				Register(nc);
				map[c] = nc;
				pairs.Add(c);
			}
			foreach (Transform child in src.transform.children) CopyTree(child.go, n.transform, map, pairs);
			return n;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			// Every instance field not marked NonSerialized is copied here, private ones and
			// dictionaries included, with references inside the copied tree remapped; Unity's
			// Instantiate copies only serialized fields (public or SerializeField, of serializable
			// types) and leaves the rest at their initial values.
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized) f.SetValue(to, CloneValue(f.GetValue(from), map));
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object r;
			Type t = v.GetType();
			if (!t.IsValueType && map.TryGetValue(v, out r)) return r;
			if (v is Object || v is string || v is Delegate || v is Type || t.IsPrimitive || t.IsEnum) return v;
			if (t.IsValueType)
			{
				if (t.Namespace == "UnityEngine" || (t.Namespace ?? "").StartsWith("System")) return v;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(v, CloneValue(f.GetValue(v), map));
				return v;
			}
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array a = (Array)v, na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) nl.Add(CloneValue(e, map));
				return nl;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in (IDictionary)v) nd[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
				return nd;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
			{
				object c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				map[v] = c;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(c, CloneValue(f.GetValue(v), map));
				return c;
			}
			return v;
		}
	}

	public sealed class Time
	{
		public const float fixedStep = 1f / 30f;
		internal static double now, real;
		public static float time { get { return (float)now; } }
		/// <summary>
		/// deltaTime is always fixedStep here, so each Frame is exactly 1/30 s; Unity's deltaTime
		/// is the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return fixedStep; } }
		/// <summary>
		/// realtimeSinceStartup advances by fixedStep per Frame here, not with the wall clock as in
		/// Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)real; } }
		internal static void Advance() { now += fixedStep; real += fixedStep; }
		internal static void Reset() { now = 0; real = 0; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public sealed class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always true here; in Unity it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// A settable field fixed at local-network reachability here; in Unity internetReachability
		/// is a read-only property reporting the device's network.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoadAsync(levelName); }

		public static void Quit()
		{
			if (Engine.QuitRequested) return;
			Engine.QuitRequested = true;
			Engine.Broadcast("OnApplicationQuit");
		}
	}

	public class YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
		/// <summary>
		/// progress is 0.9 from the start here and becomes 1 once the scene is loaded; in Unity it
		/// rises from 0 while the scene loads.
		/// </summary>
		public float progress { get; internal set; } = 0.9f;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int waitFrame;
		internal double waitTime;
		internal Coroutine waitCo;
		internal AsyncOperation waitAsync;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
