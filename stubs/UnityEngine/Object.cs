// Stand-in for the Unity engine (UnityEngine): Object and GameObject. Not the real engine.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string objName = "";
		internal bool destroyed;
		internal bool asset;

		public virtual string name
		{
			get => objName;
			set => objName = value;
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, true, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.Destroy(obj, t);
		}

		static bool IsNull(Object o)
		{
			return o is null || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other is null)
				return destroyed;
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool inScene;
		readonly Transform trans;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform => trans;
		public bool activeSelf => activeFlag;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool joinScene)
		{
			objName = name;
			trans = new Transform();
			Attach(trans);
			if (joinScene)
				Engine.AddToScene(this);
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = trans; t is not null; t = t.parentT)
					if (!t.go.activeFlag)
						return false;
				return true;
			}
		}

		/// <summary>
		/// Only sets the flag; unlike Unity, no OnEnable or OnDisable is sent.
		/// </summary>
		public void SetActive(bool value)
		{
			activeFlag = value;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Unlike Unity, the new component gets no Awake or OnEnable call here; a script's first
		/// call is Start, inside a later Engine.Step.
		/// </summary>
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
				return trans;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		public void SendMessage(string methodName, object value = null)
		{
			Engine.Send(this, methodName, value);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public static GameObject Find(string name)
		{
			List<GameObject> scene = Engine.scene;
			if (name.IndexOf('/') < 0)
			{
				for (int i = 0; i < scene.Count; i++)
					if (scene[i].objName == name && scene[i].activeInHierarchy)
						return scene[i];
				return null;
			}
			// Path from an active root object, each step an active child
			string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
			Transform cur = null;
			for (int i = 0; i < scene.Count && cur is null; i++)
			{
				GameObject g = scene[i];
				if (g.trans.parentT is null && g.activeFlag && g.objName == parts[0])
					cur = g.trans;
			}
			for (int p = 1; p < parts.Length && cur is not null; p++)
			{
				Transform next = null;
				foreach (Transform c in cur.children)
					if (c.go.activeFlag && c.go.objName == parts[p])
					{
						next = c;
						break;
					}
				cur = next;
			}
			return cur is null ? null : cur.go;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> scene = Engine.scene;
			List<GameObject> found = new List<GameObject>();
			for (int i = 0; i < scene.Count; i++)
			{
				GameObject g = scene[i];
				if (g.tag == tag && !g.destroyed && g.activeInHierarchy)
					found.Add(g);
			}
			return found.ToArray();
		}
	}
}
