// Stand-in for the Unity engine's built-in components (Camera, SpriteRenderer, Sprite, TextMesh,
// AudioSource, Animator, BoxCollider2D, Canvas) and its two physics queries. Not Unity's code: nothing
// is drawn or heard; each keeps the state the game sets and reads.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;

		public static Camera main =>
			Host.objects.Where(o => !o.destroyed && o.activeInHierarchy && o.tag == "MainCamera")
				.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public float aspect => (float)Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(
				eye.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
				eye.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
				eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(
				((position.x - eye.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
				((position.y - eye.y) / orthographicSize + 1) / 2 * Screen.height,
				position.z - eye.z);
		}

		public Ray ScreenPointToRay(Vector3 position) =>
			new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
	}

	public class Canvas : Behaviour { }

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	/// <summary>Art is a blank placeholder: a name and a size in world units (100 pixels to the unit).</summary>
	public class Sprite : Object
	{
		public Bounds bounds { get; private set; }
		public float pixelsPerUnit => 100;

		/// <summary>Not part of Unity's API: a blank sprite standing in for missing art.</summary>
		public static Sprite Blank(string name, float width, float height) =>
			new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0.2f)) };
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	/// <summary>There is no sound device: Play and Stop are recorded.</summary>
	public class AudioSource : Behaviour
	{
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		/// <summary>Not part of Unity's API: how many times Play was called.</summary>
		public int playCount { get; private set; }

		public void Play() { isPlaying = true; playCount++; }
		public void Stop() => isPlaying = false;
	}

	public class Animator : Behaviour
	{
		/// <summary>Not part of Unity's API: the state last passed to Play.</summary>
		public string playedState { get; private set; }

		public void Play(string stateName) => playedState = stateName;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public struct RaycastHit
	{
		public Transform transform => null;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	/// <summary>No 3D collider exists in this project, so nothing is hit.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}
	}

	public static class Physics2D
	{
		/// <summary>With a zero direction: the active box collider whose world rectangle holds the point, nearest the camera.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			BoxCollider2D hit = Host.objects.Where(o => !o.destroyed && o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled && Holds(c, origin))
				.OrderBy(c => c.transform.position.z).FirstOrDefault();
			return new RaycastHit2D { collider = hit };
		}

		static bool Holds(BoxCollider2D box, Vector2 point)
		{
			Vector3 scale = box.transform.lossyScale;
			Vector3 center = box.transform.position + Vector3.Scale(scale, box.offset);
			return Mathf.Abs(point.x - center.x) <= Mathf.Abs(box.size.x * scale.x) / 2
				&& Mathf.Abs(point.y - center.y) <= Mathf.Abs(box.size.y * scale.y) / 2;
		}
	}
}
