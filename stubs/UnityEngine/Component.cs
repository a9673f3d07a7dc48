// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and Transform. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;

		public override string name
		{
			get => go is null ? objName : go.name;
			set => go.name = value;
		}

		public string tag
		{
			get => go.tag;
			set => go.tag = value;
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public void SendMessage(string methodName, object value = null)
		{
			Engine.Send(go, methodName, value);
		}

		public bool CompareTag(string tag)
		{
			return go.tag == tag;
		}
	}

	public abstract class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public abstract class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs the named method after time seconds of scaled game time
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}
	}

	public sealed class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; }

		// Parent rotation and scale are not composed
		public Vector3 position
		{
			get => parentT is null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT is null ? value : value - parentT.position;
		}

		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Transform parent
		{
			get => parentT;
			set
			{
				Vector3 world = position;
				SetParentRaw(value);
				position = world;
			}
		}

		internal void SetParentRaw(Transform p)
		{
			if (parentT is not null)
				parentT.children.Remove(this);
			parentT = p;
			if (p is not null)
				p.children.Add(this);
		}

		public int childCount => children.Count;

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Only a direct child whose name matches exactly is found in this stub, unlike Unity,
		/// where a name with '/' is followed down as a path.
		/// </summary>
		public Transform FindChild(string name)
		{
			foreach (Transform c in children)
				if (c.go.objName == name)
					return c;
			return null;
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}
	}
}
