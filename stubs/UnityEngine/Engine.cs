// Stand-in for the Unity player loop: the registry of objects, the frame (Start, Update, Invoke,
// coroutines, then Destroy and scene loads at the end of the frame), SendMessage, Instantiate and
// the log. The console player in stubs/Player drives it and builds the scenes it is asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		/// <summary>Where Debug.Log and the stand-ins print.</summary>
		public static TextWriter Output = Console.Out;

		/// <summary>Builds the named scene; set by the player.</summary>
		public static Action<string> SceneLoader;

		public static bool quitRequested;
		internal static int frame;
		internal static double now { get { return frame / 30.0; } }

		static string pendingScene;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static List<MonoBehaviour> deferredAwake;
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double due;
			public double rate;
			public bool cancelled;
		}

		public static void Log(string line) { Output.WriteLine(line); }

		/// <summary>A new run of the player: every object is dropped without OnDestroy, as at process exit.</summary>
		public static void Reset(int seed)
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			coroutines.Clear();
			deferredAwake = null;
			pendingScene = null;
			quitRequested = false;
			frame = 0;
			Random.source = new System.Random(seed);
			PlayerPrefs.Unload();
			Input.Clear();
		}

		/// <summary>Live objects that belong to the scene: prefabs are left out.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(go => go.alive && !go.prefab).ToArray();
		}

		public static IEnumerable<GameObject> Roots()
		{
			return SceneObjects().Where(go => go.transform.parent == null);
		}

		/// <summary>Marks a template and its children: they get no life cycle and Find does not see them.</summary>
		public static void MarkPrefab(GameObject go)
		{
			go.prefab = true;
			foreach (Transform child in go.transform.children) MarkPrefab(child.gameObject);
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			if (deferredAwake != null) deferredAwake.Add(mb);
			else Awake(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || !mb.alive || mb.gameObject.prefab || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		static void AwakeAll(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour mb in list) Awake(mb);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				if (deferredAwake == null) AwakeAll(behaviours.Where(mb => Under(mb.gameObject, go)).ToList());
			}
			else
			{
				coroutines.RemoveAll(c => Under(c.owner.gameObject, go));
			}
		}

		static bool Under(GameObject child, GameObject ancestor)
		{
			for (Transform t = child.transform; t != null; t = t.parent)
			{
				if (ReferenceEquals(t.gameObject, ancestor)) return true;
			}
			return false;
		}

		/// <summary>Loads a scene now: what is not kept is destroyed, then the loader builds the new one and it wakes.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.alive && go.transform.parent == null && !go.keep) DestroyNow(go);
			}
			deferredAwake = new List<MonoBehaviour>();
			SceneLoader(name);
			List<MonoBehaviour> built = deferredAwake;
			deferredAwake = null;
			Log("scene: " + name);
			AwakeAll(built);
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		/// <summary>One frame of FrameTime seconds.</summary>
		public static void Frame()
		{
			WWW.WaitForPending();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.awoken && !mb.started && Running(mb))
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && Running(mb)) Call(mb, "Update");
			}
			RunInvokes();
			RunCoroutines();
			Input.Clear();
			ProcessDestroys();
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
			frame++;
		}

		static bool Running(MonoBehaviour mb)
		{
			return mb.alive && mb.enabled && !mb.gameObject.prefab && mb.gameObject.activeInHierarchy;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			if (Methods(mb.GetType(), method).Length == 0)
			{
				Log("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			invokes.Add(new Invocation { target = mb, method = method, due = now + time, rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour mb, string method = null)
		{
			foreach (Invocation i in invokes.Where(i => ReferenceEquals(i.target, mb) && (method == null || i.method == method)).ToArray())
			{
				i.cancelled = true;
				invokes.Remove(i);
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.due <= now + 1e-6).OrderBy(i => i.due).ToArray())
			{
				if (i.cancelled) continue;
				if (!i.target.alive)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.rate > 0) i.due += i.rate;
				else invokes.Remove(i);
				Call(i.target, i.method);
			}
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Report(e);
				c.done = true;
				return;
			}
			c.wait = c.routine.Current;
			if (c.wait is WaitForSeconds w) c.resumeTime = now + w.seconds;
			else c.resumeFrame = frame + 1;
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds) return now >= c.resumeTime - 1e-6;
			if (c.wait is WWW www) return www.isDone;
			return frame >= c.resumeFrame;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && c.owner.alive && coroutines.Contains(c) && Ready(c)) Step(c);
			}
			coroutines.RemoveAll(c => c.done || !c.owner.alive);
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object obj) { destroyQueue.Add(obj); }

		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is Transform)) DestroyNow(c);
				}
				go.destroyed = true;
				go.transform.parent = null;
				objects.Remove(go);
				return;
			}
			Component component = (Component)o;
			if (component is Transform)
			{
				DestroyNow(component.gameObject);
				return;
			}
			MonoBehaviour mb = component as MonoBehaviour;
			if (mb != null && mb.awoken) Call(mb, "OnDestroy");
			component.destroyed = true;
			component.gameObject.components.Remove(component);
			if (mb != null) behaviours.Remove(mb);
		}

		// ---- Instantiate ----

		/// <summary>Clones a GameObject with its children and components; references inside the copy point at the copy.</summary>
		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			List<MonoBehaviour> outer = deferredAwake;
			deferredAwake = new List<MonoBehaviour>();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values)
			{
				if (o is Component c && !(c is Transform)) Remap(c, map);
			}
			List<MonoBehaviour> created = deferredAwake;
			deferredAwake = outer;
			if (outer != null) outer.AddRange(created);
			else AwakeAll(created);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || !c.alive) continue;
				Component clone = (Component)c.ShallowCopy();
				clone.owner = copy;
				if (clone is MonoBehaviour mb)
				{
					mb.awoken = false;
					mb.started = false;
				}
				copy.components.Add(clone);
				map[c] = clone;
				Added(clone);
			}
			foreach (Transform child in source.transform.children.ToArray())
			{
				if (child.alive) CloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
					else if (value is Object[] array && array.Any(e => e is Object && map.ContainsKey(e)))
					{
						Array copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							if (array[i] is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
						}
						f.SetValue(c, copy);
					}
				}
			}
		}

		// ---- Calls by name ----

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (!methodCache.TryGetValue(key, out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				}
				found = list.ToArray();
				methodCache[key] = found;
			}
			return found;
		}

		/// <summary>Calls a method that takes no arguments, if the behaviour has one; an exception is logged, as Unity does.</summary>
		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m != null) Invoke(mb, m, new object[0]);
		}

		static void Invoke(Component target, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		static void Report(Exception e)
		{
			string where = (e.StackTrace ?? "").Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.Length > 0 && !s.StartsWith("at System.")) ?? "";
			Log(e.GetType().Name + ": " + e.Message + " " + where);
		}

		/// <summary>
		/// Calls the named method on every MonoBehaviour of an active GameObject, public or private. The
		/// argument is passed when the method takes one; a method that takes none is called without it.
		/// </summary>
		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.alive && go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour) || !c.alive) continue;
					MethodInfo[] found = Methods(c.GetType(), name);
					MethodInfo withArg = found.FirstOrDefault(m => m.GetParameters().Length == 1);
					MethodInfo noArg = found.FirstOrDefault(m => m.GetParameters().Length == 0);
					if (hasValue && withArg != null && Accepts(withArg.GetParameters()[0].ParameterType, value)) Invoke(c, withArg, new object[] { value });
					else if (noArg != null) Invoke(c, noArg, new object[0]);
					else if (withArg != null) Log("Error: failed to call function " + name + " of class " + c.GetType().Name + ": the argument does not fit");
					else continue;
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Log("Error: SendMessage " + name + " has no receiver!");
		}

		static bool Accepts(Type type, object value)
		{
			return value == null ? !type.IsValueType : type.IsInstanceOfType(value);
		}
	}
}
