// Stand-in for the Unity engine (Transform, RectTransform): positions and scales through the parents,
// no rotation. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 m_LocalPosition;
		Vector3 m_LocalScale = Vector3.one;

		public virtual Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

		public Transform parent { get => parentTransform; set => SetParent(value, true); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position, worldScale = lossyScale;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			Host.ActiveChanged(gameObject);
		}

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			set => localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b) =>
			new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		// Moves this transform's place in the hierarchy onto a replacement (a Transform becoming a RectTransform).
		internal void CopyTo(Transform other, GameObject owner)
		{
			other.m_LocalPosition = m_LocalPosition;
			other.m_LocalScale = m_LocalScale;
			other.parentTransform = parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
			foreach (Transform child in children) { child.parentTransform = other; other.children.Add(child); }
			owner.ReplaceTransform(other);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);

		/// <summary>
		/// In this stub anchoredPosition is just the x and y of localPosition. In Unity it is the
		/// pivot's offset from the anchors' reference point, so it differs from localPosition once
		/// the anchors or the pivot move.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}
}
