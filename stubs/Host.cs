// Stand-in for the Unity player loop: the host's part, which is not Unity API. Frame runs one frame
// (Start, Update, due Invokes, coroutines, end-of-frame destroys and level load); Pause sends
// OnApplicationPause; Reset empties the world, PlayerPrefs and the device stand-ins for the next run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static string levelToLoad;
		internal static int frame;

		internal static IEnumerable<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

		private static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		public static void Frame(float seconds)
		{
			frame++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (var b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				if (b && b.gameObject.activeInHierarchy) Call(b, "Start");
			}
			foreach (var b in behaviours)
				if (b && b.gameObject.activeInHierarchy) Call(b, "Update");
			foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.behaviour) Call(i.behaviour, i.method);
			}
			foreach (var c in coroutines.Where(c => c.frame < frame).ToList())
			{
				// Whatever the routine yields, it resumes on the next frame; Unity would also
				// honour WaitForSeconds, nested coroutines and its other yield instructions.
				if (!c.owner || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext()) coroutines.Remove(c);
			}
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				Kill(o);
			}
			if (levelToLoad != null)
			{
				// Only the level name changes and no objects of the new level are created, whereas
				// Unity builds that level's scene.
				foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) Kill(g);
				Application.loadedLevelName = levelToLoad;
				levelToLoad = null;
			}
			Input.touches = new Touch[0];
			Input.keys.Clear();
		}

		public static void Pause(bool paused)
		{
			foreach (var b in Behaviours()) Call(b, "OnApplicationPause", paused);
		}

		public static void Reset()
		{
			foreach (var g in objects)
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
			}
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			doomed.Clear();
			levelToLoad = null;
			Application.loadedLevelName = "";
			Time.timeScale = 1;
			Time.time = 0;
			AudioListener.volume = 1;
			Input.touches = new Touch[0];
			Input.keys.Clear();
			PlayerPrefs.DeleteAll();
			com.bridadex.IxviRo.Reset();
			Billing.Reset();
		}

		internal static void Awake(GameObject g)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Awake(b);
			foreach (var t in g.transform.children.ToList())
				if (t.gameObject.activeInHierarchy) Awake(t.gameObject);
		}

		internal static void Awake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			// Only Awake is sent here; OnEnable, which Unity sends right after Awake and on each
			// activation, is never sent by this stub.
			Call(b, "Awake");
		}

		private static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
				foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList()) Call(b, "OnDestroy");
				foreach (var c in g.components) c.destroyed = true;
				g.transform.SetParent(null);
				objects.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		// Calls a message by name, private ones too; a method without parameters takes no value.
		internal static void Call(object target, string method, params object[] args)
		{
			var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == method).ToList();
			MethodInfo found = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (found != null) Run(found, target, found.GetParameters().Length == 0 ? null : args);
		}

		internal static object Run(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		internal static GameObject Copy(GameObject original, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(original, null, map);
			// A field holding a plain class instance keeps the same reference in the copy, while
			// Unity's Instantiate never shares such an instance with the original.
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized)
							f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy) Awake(copy);
			return copy;
		}

		private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag, layer = original.layer, active = original.active };
			map[original] = g;
			map[original.transform] = g.transform;
			g.transform.SetParent(parent);
			g.transform.localPosition = parent == null ? original.transform.position : original.transform.localPosition;
			g.transform.localScale = original.transform.localScale;
			g.transform.rotation = original.transform.rotation;
			foreach (var c in original.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (var t in original.transform.children.ToList()) Clone(t.gameObject, g.transform, map);
			return g;
		}

		private static object Map(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
			if (value is Array a)
			{
				var n = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
				return n;
			}
			if (value is IList l && value.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(value.GetType());
				foreach (var x in l) n.Add(Map(x, map));
				return n;
			}
			return value;
		}
	}
}
