// Stand-in for the Unity engine (UnityEngine): the host side, what the Unity player does (frames, messages, cloning). Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		sealed class Entry
		{
			public MethodInfo method;
			public ParameterInfo[] pars;
		}

		struct Pending
		{
			public float due;
			public Object target;
			public string method;
		}

		const BindingFlags anyInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly Dictionary<(Type, string), Entry> methods = new Dictionary<(Type, string), Entry>();
		static readonly Dictionary<Type, FieldInfo[]> publicFields = new Dictionary<Type, FieldInfo[]>();
		static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<Pending> timedDestroys = new List<Pending>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<MonoBehaviour> frame = new List<MonoBehaviour>();

		public static float frameTime = 1 / 30f;

		internal static void AddToScene(GameObject g)
		{
			g.inScene = true;
			scene.Add(g);
		}

		// Removes a GameObject and its children from the scene: it is an asset now
		internal static void MakeAsset(GameObject g)
		{
			if (g.transform.parentT is not null)
				g.transform.SetParentRaw(null);
			MarkAsset(g);
			scene.RemoveAll(x => !x.inScene);
		}

		static void MarkAsset(GameObject g)
		{
			g.asset = true;
			g.inScene = false;
			foreach (Transform c in g.transform.children)
				MarkAsset(c.go);
		}

		// First method of that name with 0 or 1 parameters, up the class chain
		static Entry Lookup(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out Entry e))
				return e;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(anyInstance))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
			e = found == null ? null : new Entry { method = found, pars = found.GetParameters() };
			methods[(type, name)] = e;
			return e;
		}

		// Faults surface as thrown, not wrapped in TargetInvocationException
		static void Call(Entry e, object target, object[] args) => e.method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

		static void CallPlain(MonoBehaviour mb, string name)
		{
			Entry e = Lookup(mb.GetType(), name);
			if (e != null && e.pars.Length == 0)
				Call(e, mb, null);
		}

		internal static void Send(GameObject go, string methodName, object value)
		{
			bool received = false;
			List<Component> comps = go.components;
			for (int i = 0; i < comps.Count; i++)
			{
				if (!(comps[i] is MonoBehaviour mb) || mb.destroyed)
					continue;
				Entry e = Lookup(mb.GetType(), methodName);
				if (e == null)
					continue;
				received = true;
				object[] args = null;
				if (e.pars.Length == 1)
					args = new object[] { Convert(e.pars[0], value) };
				Call(e, mb, args);
			}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static object Convert(ParameterInfo p, object value)
		{
			Type pt = p.ParameterType;
			if (value == null)
			{
				value = p.HasDefaultValue ? p.DefaultValue : null;
				if (value == null && pt.IsValueType)
					value = Activator.CreateInstance(pt);
				return value;
			}
			if (pt.IsInstanceOfType(value) || !(value is IConvertible))
				return value;
			if (pt.IsEnum)
				return Enum.ToObject(pt, value);
			if (pt.IsPrimitive || pt == typeof(decimal))
				return System.Convert.ChangeType(value, pt);
			return value;
		}

		internal static void AddInvoke(MonoBehaviour mb, string methodName, float time)
		{
			invokes.Add(new Pending { due = Time.time + time, target = mb, method = methodName });
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed)
				return;
			if (obj.asset || obj is Component c && c.go.asset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (t > 0)
				timedDestroys.Add(new Pending { due = Time.time + t, target = obj });
			else
				pendingDestroys.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject g)
			{
				g.transform.SetParentRaw(null);
				DestroyTree(g);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted.");
			else
			{
				obj.destroyed = true;
				if (obj is Component c)
					c.go.components.Remove(c);
			}
		}

		static void DestroyTree(GameObject g)
		{
			g.destroyed = true;
			g.inScene = false;
			foreach (Component c in g.components)
				c.destroyed = true;
			foreach (Transform t in g.transform.children)
				DestroyTree(t.go);
		}

		// One frame of the Unity player
		public static void Step(float seconds)
		{
			float dt = seconds * Time.timeScale;
			Time.deltaTime = dt;
			Time.time += dt;

			frame.Clear();
			for (int i = 0; i < scene.Count; i++)
			{
				GameObject g = scene[i];
				if (g.destroyed || !g.activeInHierarchy)
					continue;
				foreach (Component c in g.components)
					if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled)
						frame.Add(mb);
			}
			MonoBehaviour[] list = frame.ToArray();
			foreach (MonoBehaviour mb in list)
				if (!mb.started && Alive(mb))
				{
					mb.started = true;
					CallPlain(mb, "Start");
				}
			foreach (MonoBehaviour mb in list)
				if (mb.started && Alive(mb))
					CallPlain(mb, "Update");

			RunInvokes();

			for (int i = 0; i < scene.Count; i++)
			{
				GameObject g = scene[i];
				if (g.destroyed || !g.activeInHierarchy)
					continue;
				foreach (Component c in g.components)
					if (c is Rigidbody2D rb && !rb.destroyed)
						g.transform.position += (Vector3)(rb.velocity * dt);
			}

			List<Object> batch = timedDestroys.FindAll(p => p.due <= Time.time).ConvertAll(p => p.target);
			timedDestroys.RemoveAll(p => p.due <= Time.time);
			batch.AddRange(pendingDestroys);
			pendingDestroys.Clear();
			if (batch.Count > 0)
			{
				foreach (Object o in batch)
					DestroyNow(o);
				scene.RemoveAll(x => !x.inScene);
			}
			Input.EndFrame();
		}

		static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.enabled && !mb.go.destroyed && mb.go.activeInHierarchy;

		// Due invokes, earliest first; those added meanwhile wait for the next frame
		static void RunInvokes()
		{
			List<Pending> due = invokes.FindAll(p => p.due <= Time.time);
			invokes.RemoveAll(p => p.due <= Time.time);
			foreach (Pending p in due.OrderBy(p => p.due))
			{
				if (p.target.destroyed)
					continue;
				Entry e = Lookup(p.target.GetType(), p.method);
				if (e == null || e.pars.Length != 0)
					Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
				else
					Call(e, p.target, null);
			}
		}

		// Frames of frameTime until that much unscaled time has passed
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
			for (int i = 0; i < frames; i++)
				Step(frameTime);
		}

		public static void Clear()
		{
			foreach (GameObject g in scene)
				DestroyTree(g);
			scene.Clear();
			Resources.Forget();
			invokes.Clear();
			timedDestroys.Clear();
			pendingDestroys.Clear();
			Input.Reset();
			Time.timeScale = 1;
		}

		static FieldInfo[] PublicFields(Type type)
		{
			if (publicFields.TryGetValue(type, out FieldInfo[] fields))
				return fields;
			// Base classes first, as an inspector lists them
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null; t = t.BaseType)
				chain.Insert(0, t);
			List<FieldInfo> list = new List<FieldInfo>();
			foreach (Type t in chain)
				list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public));
			fields = list.ToArray();
			publicFields[type] = fields;
			return fields;
		}

		/// <summary>
		/// Unlike Unity, only public instance fields are copied, so private serialized fields keep
		/// their constructor values in the copy; Object references into the copied tree are
		/// remapped and one-dimensional arrays rebuilt, but any other reference value, such as a
		/// List, ends up shared by original and copy.
		/// </summary>
		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src is null)
				throw new ArgumentException("Instantiate takes a GameObject or a Component.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject copy = CopyTree(src, null, map, pairs);
			copy.objName = src.objName + "(Clone)";
			copy.transform.localPosition = placed ? position : src.transform.position;
			copy.transform.rotation = placed ? rotation : src.transform.rotation;
			for (int i = 0; i < pairs.Count; i += 2)
				foreach (FieldInfo f in PublicFields(pairs[i].GetType()))
					f.SetValue(pairs[i + 1], MapValue(f.GetValue(pairs[i]), map));
			return original is Component ? map[original] : copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject dst = new GameObject(src.objName, false);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeFlag = src.activeFlag;
			Transform st = src.transform, dt = dst.transform;
			dt.SetParentRaw(parent);
			dt.localPosition = st.localPosition;
			dt.localScale = st.localScale;
			dt.rotation = st.rotation;
			AddToScene(dst);
			map[src] = dst;
			map[st] = dt;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				if (c is Behaviour b)
					((Behaviour)n).enabled = b.enabled;
				map[c] = n;
				pairs.Add(c);
				pairs.Add(n);
			}
			foreach (Transform child in st.children)
				CopyTree(child.go, dt, map, pairs);
			return dst;
		}

		static object MapValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object m) ? m : value;
			if (value is Array a && a.Rank == 1)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(MapValue(a.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		// A scene object with component T, its null public GameObject/Component fields wired to new children
		public static T Create<T>(string name) where T : Component
		{
			GameObject go = new GameObject(name);
			T comp = go.AddComponent<T>();
			foreach (FieldInfo f in PublicFields(typeof(T)))
			{
				Type ft = f.FieldType;
				if (Wirable(ft))
				{
					if (f.GetValue(comp) == null)
						f.SetValue(comp, Wire(go, f.Name, ft));
				}
				else if (ft.IsArray && Wirable(ft.GetElementType()) && f.GetValue(comp) is Array a)
				{
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) == null)
							a.SetValue(Wire(go, f.Name + "_" + i, ft.GetElementType()), i);
				}
			}
			return comp;
		}

		static bool Wirable(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;

		static Object Wire(GameObject parent, string name, Type type)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParentRaw(parent.transform);
			if (type == typeof(GameObject))
				return child;
			return child.AddComponent(type);
		}
	}
}
