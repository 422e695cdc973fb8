// Stand-in for the Unity player loop: object registry, script messages, frames, scene loading,
// Instantiate/Destroy. The host and the tests drive it with Engine.Step().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		internal class Invocation { public string method; public float time; public float repeat; }

		class Scene { public int index; public string name; public Action build; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int batchDepth;
		static float fixedAccumulator;
		static object pendingLevel;
		static bool pendingAdditive;
		static AsyncOperation pendingOperation;

		// Every error and exception logged while the game runs.
		public static readonly List<string> Errors = new List<string>();

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes.Add(new Scene { index = index, name = name, build = build });
		}

		// Forgets every object, scene and static engine state: a fresh player (used between tests).
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); scenes.Clear(); destroyQueue.Clear(); pendingAwake.Clear(); Errors.Clear();
			batchDepth = 0; fixedAccumulator = 0; pendingLevel = null; pendingOperation = null;
			Time.Reset(); Input.Reset(); Application.Reset();
		}

		// Creates objects the way a loaded scene holds them: Awake/OnEnable run when the batch ends.
		public static void Batch(Action build)
		{
			batchDepth++;
			try { build(); }
			finally
			{
				batchDepth--;
				if (batchDepth == 0) FlushAwake();
			}
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed) yield return go;
		}

		internal static IEnumerable<Component> ActiveComponents(Type type)
		{
			foreach (GameObject go in LiveObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.Live()) if (type.IsInstanceOfType(c)) yield return c;
		}

		// Every live component of T, in active or inactive objects.
		internal static IEnumerable<T> AllComponents<T>() where T : Component
		{
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.Live()) if (c is T t) yield return t;
		}

		// ---- script messages ----

		static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			var key = (type, name + (withArgument ? "/1" : "/0"));
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo best = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (best == null || (n == 1) == withArgument) best = m;
				}
				if (best != null) { found = best; break; }
			}
			methods[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour mb, string name, object value, bool withArgument)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, withArgument);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException, mb, name); }
			catch (ArgumentException e) { LogException(e, mb, name); }
			return null;
		}

		static void LogException(Exception e, MonoBehaviour mb, string name)
		{
			Debug.LogError(e.GetType().Name + " in " + mb.GetType().Name + "." + name + " (" + mb.name + "): " + e.Message + "\n" + e.StackTrace);
		}

		// SendMessage: every script on an active object that has the method gets it.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.Live())
			{
				if (!(c is MonoBehaviour mb) || FindMethod(mb.GetType(), name, value != null) == null) continue;
				any = true;
				Call(mb, name, value, value != null);
			}
			return any;
		}

		static void RunMessage(MonoBehaviour mb, string name)
		{
			if (FindMethod(mb.GetType(), name, false) == null) return;
			object result = Call(mb, name, null, false);
			// Any message whose method returns an IEnumerator is started as a coroutine here,
			// Awake, OnEnable and Update included; Unity runs only some messages, such as Start,
			// as coroutines, and not Awake or Update.
			if (result is IEnumerator routine && !mb.destroyed) mb.StartCoroutine(routine);
		}

		// ---- lifecycle ----

		internal static void OnComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (batchDepth > 0) { pendingAwake.Add(mb); return; }
			if (mb.owner.activeInHierarchy) AwakeAndEnable(mb);
		}

		static void FlushAwake()
		{
			while (pendingAwake.Count > 0)
			{
				MonoBehaviour[] list = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (MonoBehaviour mb in list)
					if (!mb.destroyed && !mb.awoken && mb.owner.activeInHierarchy) AwakeAndEnable(mb);
			}
		}

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				RunMessage(mb, "Awake");
			}
			if (mb.enabledField && !mb.destroyed && mb.owner.activeInHierarchy) RunMessage(mb, "OnEnable");
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || b.destroyed || !mb.owner.activeInHierarchy) return;
			if (!mb.awoken) return;
			RunMessage(mb, b.enabledField ? "OnEnable" : "OnDisable");
		}

		internal static void OnActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			var affected = new List<MonoBehaviour>();
			Collect(go.transform, affected, true);
			if (now)
			{
				if (batchDepth > 0) { pendingAwake.AddRange(affected); return; }
				foreach (MonoBehaviour mb in affected) if (!mb.destroyed && mb.owner.activeInHierarchy) AwakeAndEnable(mb);
			}
			else
			{
				foreach (MonoBehaviour mb in affected)
				{
					if (mb.destroyed) continue;
					mb.StopAllCoroutines();
					if (mb.awoken && mb.enabledField) RunMessage(mb, "OnDisable");
				}
			}
		}

		// The scripts under t whose activity follows t's (their own objects are active themselves).
		static void Collect(Transform t, List<MonoBehaviour> list, bool top)
		{
			if (!top && !t.gameObject.activeSelfField) return;
			foreach (Component c in t.gameObject.Live()) if (c is MonoBehaviour mb) list.Add(mb);
			foreach (Transform child in t.children.ToArray()) Collect(child, list, false);
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component comp)
			{
				// Destroying a Transform here destroys its whole GameObject; Unity refuses that
				// call and logs an error telling the caller to destroy the game object instead.
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				DestroyComponent(comp, comp.owner.activeInHierarchy);
				comp.owner.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (active && mb.enabledField) RunMessage(mb, "OnDisable");
				RunMessage(mb, "OnDestroy");
				mb.coroutines.Clear();
				mb.invocations.Clear();
			}
			c.OnRemoved();
			c.destroyed = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is GameObject || original is Component)
			{
				GameObject source = original as GameObject ?? ((Component)original).gameObject;
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				var pairs = new List<KeyValuePair<Component, Component>>();
				GameObject clone = null;
				Batch(() =>
				{
					clone = CloneObject(source, null, map, pairs);
					foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
					foreach (var p in pairs) p.Value.OnAdded();
					clone.name = source.name + "(Clone)";
					if (position.HasValue) clone.transform.position = position.Value;
					if (rotation.HasValue) clone.transform.rotation = rotation.Value;
					foreach (var p in pairs) if (p.Value is MonoBehaviour mb) pendingAwake.Add(mb);
				});
				return original is GameObject ? clone : (Object)map[original];
			}
			// Other Objects are copied with MemberwiseClone, so arrays, lists and class instances
			// they hold stay shared with the original, while Unity's Instantiate gives the copy
			// its own serialized data.
			Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			copy.ResetId();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfField = source.activeSelfField;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.Live())
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.owner = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.children.ToArray())
				if (!child.destroyed) CloneObject(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static readonly Assembly engineAssembly = typeof(Engine).Assembly;

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
			bool engineType = from.GetType().Assembly == engineAssembly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType && !IsSerialized(f)) continue;
					if (f.IsInitOnly && !engineType) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.Assembly == engineAssembly && t.IsValueType) return true;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate) return v is Delegate ? null : v;
			if (v is Object u) return map.TryGetValue(u, out object m) ? m : u;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum) return v;
			if (t.IsValueType)
			{
				FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (Array.TrueForAll(fs, f => f.FieldType.IsValueType)) return v;
				object boxed = v;
				foreach (FieldInfo f in fs) f.SetValue(boxed, CopyValue(f.GetValue(v), map));
				return boxed;
			}
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				map[v] = copy;
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (v is IDictionary dict && t.IsGenericType)
			{
				var copy = (IDictionary)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (DictionaryEntry e in dict) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
				return copy;
			}
			if (!t.IsSerializable && t.Assembly != engineAssembly) return v;
			object obj = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = obj;
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(obj, CopyValue(f.GetValue(v), map));
			return obj;
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLevel(object level, bool additive)
		{
			pendingLevel = level;
			pendingAdditive = additive;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		internal static bool IsLoadingLevel { get { return pendingLevel != null; } }

		static void LoadPendingLevel()
		{
			object level = pendingLevel;
			AsyncOperation op = pendingOperation;
			pendingLevel = null;
			Scene scene = scenes.Find(s => level is int i ? s.index == i : s.name == (string)level);
			if (scene == null)
			{
				Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!pendingAdditive)
				foreach (GameObject go in LiveObjects())
					if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			if (!pendingAdditive)
			{
				Application.loadedLevel = scene.index;
				Application.loadedLevelName = scene.name;
				Time.levelLoadTime = Time.time;
			}
			Console.WriteLine("[engine] level " + scene.index + " (" + scene.name + ")" + (pendingAdditive ? " loaded additively" : " loaded"));
			Batch(scene.build);
			op.isDone = true;
		}

		// ---- the frame ----

		public static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			ForEachScript(null);
			float dt = Time.deltaTime;
			fixedAccumulator += dt;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				ForEachScript("FixedUpdate");
				// WaitForFixedUpdate coroutines resume before Physics.Simulate, so before this
				// step's trigger and collision messages; in Unity they resume after the physics
				// update and those messages.
				RunCoroutines(typeof(WaitForFixedUpdate));
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			ForEachScript("Update");
			RunCoroutines(null);
			RunInvokes();
			ForEachScript("LateUpdate");
			EngineTicks.Frame(dt);
			// OnGUI runs once per frame here; Unity calls it at least twice a frame, for the
			// layout and repaint events, and again for input events.
			ForEachScript("OnGUI");
			RunCoroutines(typeof(WaitForEndOfFrame));
			foreach (var d in destroyQueue.ToArray())
			{
				if (d.Value > Time.time + 1e-5f) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingLevel != null) LoadPendingLevel();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Step();
		}

		static void ForEachScript(string message)
		{
			foreach (MonoBehaviour mb in AllComponents<MonoBehaviour>())
			{
				if (mb.destroyed || !mb.awoken || !mb.enabledField || !mb.owner.activeInHierarchy) continue;
				if (!mb.started)
				{
					mb.started = true;
					RunMessage(mb, "Start");
				}
				if (message != null && !mb.destroyed && mb.enabledField && mb.owner.activeInHierarchy) RunMessage(mb, message);
			}
		}

		static void RunCoroutines(Type phase)
		{
			foreach (MonoBehaviour mb in AllComponents<MonoBehaviour>())
			{
				foreach (Coroutine c in mb.coroutines.ToArray())
				{
					if (c.done || mb.destroyed) continue;
					object w = c.waitFor;
					bool ready;
					if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) ready = w.GetType() == phase;
					else if (phase != null) ready = false;
					else if (w is WaitForSeconds) ready = Time.time >= c.resumeTime - 1e-5f;
					else if (w is Coroutine other) ready = other.done;
					else if (w is AsyncOperation op) ready = op.isDone;
					else ready = Time.frameCount >= c.resumeFrame;
					if (!ready) continue;
					try { c.MoveNext(); }
					catch (Exception e) { c.done = true; LogException(e, mb, c.methodName ?? "coroutine"); }
				}
				mb.coroutines.RemoveAll(c => c.done);
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in AllComponents<MonoBehaviour>())
			{
				foreach (Invocation i in mb.invocations.ToArray())
				{
					if (mb.destroyed || i.time > Time.time + 1e-5f || !mb.invocations.Contains(i)) continue;
					if (i.repeat > 0f) i.time += i.repeat; else mb.invocations.Remove(i);
					// A name the script has no method for is skipped silently; Unity logs an error
					// that the method couldn't be called.
					Call(mb, i.method, null, false);
				}
			}
		}

		// Ends the player: scripts get OnApplicationQuit, the objects are destroyed (OnDisable/OnDestroy), and
		// then PlayerPrefs are written.
		public static void Quit()
		{
			foreach (GameObject go in LiveObjects()) Send(go, "OnApplicationQuit", null);
			foreach (GameObject go in LiveObjects()) if (go.transform.parent == null) DestroyNow(go);
			PlayerPrefs.Save();
		}
	}
}
