// Stand-in for the Unity engine (UnityEngine): Camera, 2D physics and sprite components, Sprite and Font. Not the real engine.

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// The first active, enabled camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.scene)
					if (g.tag == "MainCamera" && !g.destroyed && g.activeInHierarchy)
					{
						Camera c = g.GetComponent<Camera>();
						if (c is not null && c.enabled)
							return c;
					}
				return null;
			}
		}

		// Orthographic projection
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 cam = transform.position;
			float aspect = Screen.width / (float)Screen.height;
			return new Vector3(
				cam.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				cam.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize,
				cam.z + p.z);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Sprite : Object
	{
	}

	public class Font : Object
	{
	}
}
