// Stand-in for the Unity engine's player loop: the one entry of the stand-in's own (RunFrame) that runs
// a frame, plus Reset and MakePrefab for whoever plays the engine's part. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> all = new List<Component>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static List<MonoBehaviour> behaviours;
		static bool running;
		static int frame;
		static long count;

		/// <summary>Empties the scene and sets time back, for a new scene in the same process.</summary>
		public static void Reset()
		{
			objects.Clear();
			all.Clear();
			colliders.Clear();
			doomed.Clear();
			routines.Clear();
			behaviours = null;
			running = false;
			frame = 0;
			Time.Reset();
			Social.Active = null;
		}

		/// <summary>Takes the object and its children out of the scene: no messages, no Find.</summary>
		public static void MakePrefab(GameObject gameObject) => gameObject.prefab = true;

		/// <summary>Runs one frame: awakes the scene on the first, then Start, FixedUpdate, Update,
		/// agents, coroutines, LateUpdate and the pending Destroy calls.</summary>
		public static void RunFrame()
		{
			Time.BeginFrame();
			if (!running)
			{
				running = true;
				Enable(all.Where(Alive).ToList());
			}
			List<MonoBehaviour> pending;
			while ((pending = Behaviours().Where(m => !m.started && m.awoken && m.enabled && Alive(m)).ToList()).Count > 0)
			{
				foreach (MonoBehaviour m in pending)
				{
					m.started = true;
					if (Invoke(m, "Start", null, false) is IEnumerator routine)
						StartCoroutine(m, routine);
				}
			}
			List<MonoBehaviour> snapshot = Behaviours();
			// FixedUpdate runs exactly once per frame in this stub, unlike Unity, which runs it
			// once for each fixed time step that has passed, possibly zero times.
			Phase(snapshot, "FixedUpdate");
			Phase(snapshot, "Update");
			foreach (NavMeshAgent agent in all.OfType<NavMeshAgent>().ToList())
				if (agent.enabled && Alive(agent))
					agent.Move();
			foreach (Coroutine c in routines.ToList())
			{
				if (!Alive(c.owner))
					routines.Remove(c);
				else if (c.frame != frame && Time.clock + 1e-9 >= c.until)
					Advance(c);
			}
			Phase(snapshot, "LateUpdate");
			foreach (Object o in doomed.ToList())
			{
				if (o is GameObject g)
					Remove(g);
				else if (o is Component c && !c.destroyed)
				{
					Disable(c);
					c.gameObject.components.Remove(c);
					Unregister(c);
				}
			}
			doomed.Clear();
			frame++;
		}

		internal static bool Alive(Component c) => !c.destroyed && c.gameObject.InScene && c.gameObject.activeInHierarchy;
		internal static IEnumerable<GameObject> Live() => objects.Where(g => g.InScene && g.activeInHierarchy);

		internal static void Register(Component c)
		{
			c.order = count++;
			all.Add(c);
			if (c is Collider collider)
				colliders.Add(collider);
			behaviours = null;
		}

		static void Unregister(Component c)
		{
			c.destroyed = true;
			all.Remove(c);
			if (c is Collider collider)
				colliders.Remove(collider);
			behaviours = null;
		}

		static int ExecutionOrder(Type type) => type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
		static IEnumerable<T> Sorted<T>(IEnumerable<T> items) where T : Component => items.OrderBy(c => ExecutionOrder(c.GetType())).ThenBy(c => c.order);
		static List<MonoBehaviour> Behaviours() => behaviours ??= Sorted(all.OfType<MonoBehaviour>()).ToList();

		static void Phase(List<MonoBehaviour> snapshot, string message)
		{
			foreach (MonoBehaviour m in snapshot)
				if (m.started && m.enabled && Alive(m))
					Invoke(m, message, null, false);
		}

		// Awake for those not yet awoken, then OnEnable for the enabled ones.
		static void Enable(List<Component> components)
		{
			foreach (Component c in Sorted(components).ToList())
			{
				if (!c.awoken)
				{
					c.awoken = true;
					if (c is MonoBehaviour)
						Invoke(c, "Awake", null, false);
				}
				if (c is MonoBehaviour m && m.enabled && Alive(m))
					Invoke(m, "OnEnable", null, false);
			}
		}

		static void Disable(Component c)
		{
			if (c is MonoBehaviour m && m.awoken && m.enabled && Alive(m))
				Invoke(m, "OnDisable", null, false);
		}

		static List<Component> Tree(GameObject g) =>
			g.components.Concat(g.transform.children.Where(t => t.gameObject.active).SelectMany(t => Tree(t.gameObject))).ToList();

		internal static void Added(Component c)
		{
			if (running && c.gameObject.InScene && c.gameObject.activeInHierarchy)
				Enable(new List<Component> { c });
		}

		internal static void ActiveChanged(GameObject g, bool active)
		{
			if (!running || !g.InScene)
				return;
			if (active)
				Enable(Tree(g));
			else
				foreach (Component c in Sorted(Tree(g)).Where(c => c.awoken).ToList())
					if (c is MonoBehaviour m && m.enabled)
						Invoke(m, "OnDisable", null, false);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (running && b is MonoBehaviour && b.awoken && Alive(b))
				Invoke(b, b.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void Destroy(Object o)
		{
			if (!(o is null))
				doomed.Add(o);
		}

		static void Remove(GameObject g)
		{
			if (g.destroyed)
				return;
			foreach (Transform child in g.transform.children.ToList())
				Remove(child.gameObject);
			foreach (Component c in g.components.ToList())
			{
				Disable(c);
				Unregister(c);
			}
			g.transform.parentTransform?.children.Remove(g.transform);
			g.destroyed = true;
			objects.Remove(g);
		}

		// Every method of that name on the object's MonoBehaviours, private ones included.
		internal static void Send(GameObject g, string name, object value, bool hasValue)
		{
			if (!g.activeInHierarchy)
				return;
			bool received = false;
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
				received |= Invoke(m, name, value, hasValue) != Missing.Value;
			if (!received)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !list.Any(l => l.GetBaseDefinition() == mi.GetBaseDefinition())));
				methods[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		// Calls the method, with the value where it takes one; an exception is logged, as Unity does.
		internal static object Invoke(Component target, string name, object value, bool hasValue)
		{
			MethodInfo[] found = Methods(target.GetType(), name);
			MethodInfo method = found.FirstOrDefault(mi => mi.GetParameters().Length == (hasValue ? 1 : 0)) ?? found.FirstOrDefault();
			if (method == null)
				return Missing.Value;
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.frame = frame;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
				routines.Remove(c);
			else
				c.until = c.routine.Current is WaitForSeconds wait ? Time.clock + wait.seconds : 0;
		}

		// Instantiate: copies the hierarchy, points references inside it at the copies, and joins the scene.
		internal static T Copy<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
				Relink(c, map);
			if (running && copy.active)
				Enable(Tree(copy));
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			Transform from = source.transform;
			var copy = new GameObject(source.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.active = source.active;
			copy.tag = source.tag;
			copy.layer = source.layer;
			Transform to = copy.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if (from is RectTransform rect)
			{
				((RectTransform)to).sizeDelta = rect.sizeDelta;
				((RectTransform)to).anchoredPosition = rect.anchoredPosition;
			}
			map[source] = copy;
			map[from] = to;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				var k = (Component)c.CloneRaw();
				k.awoken = k.started = false;
				copy.Attach(k);
				k.Copied();
				map[c] = k;
			}
			foreach (Transform child in from.children)
			{
				Transform childCopy = Clone(child.gameObject, map).transform;
				childCopy.parentTransform = to;
				to.children.Add(childCopy);
			}
			return copy;
		}

		static void Relink(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					// Only fields holding an Object or an array are pointed at the copies; a List
					// of references keeps pointing at the originals, unlike Unity, which remaps
					// serialized lists too.
					if (value is Object o && map.TryGetValue(o, out Object mapped))
						f.SetValue(c, mapped);
					else if (value is Array array)
					{
						var copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
								copy.SetValue(m, i);
						f.SetValue(c, copy);
					}
				}
			}
		}
	}
}
