// Stand-in for Unity's Transform: the hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 position = this.position, scale = lossyScale;
			Quaternion rotation = this.rotation;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			if (worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				localScale = parentTransform == null ? scale : Vector3.Divide(scale, parentTransform.lossyScale);
			}
			if (!destroyed)
				Engine.Refresh(gameObject);
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set
			{
				localPosition = parentTransform == null ? value
					: Vector3.Divide(parentTransform.rotation.Inverse().Rotate(value - parentTransform.position), parentTransform.lossyScale);
			}
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation.Rotate(Vector3.Scale(lossyScale, point));
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : Quaternion.Multiply(parentTransform.rotation, localRotation); }
			set { localRotation = parentTransform == null ? value : Quaternion.Multiply(parentTransform.rotation.Inverse(), value); }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		/// <summary>
		/// Unity also lets right and up be set; here they are read-only.
		/// </summary>
		public Vector3 right { get { return rotation.Rotate(new Vector3(1, 0, 0)); } }
		public Vector3 up { get { return rotation.Rotate(new Vector3(0, 1, 0)); } }

		public void Rotate(Vector3 eulers)
		{
			localRotation = Quaternion.Multiply(localRotation, Quaternion.Euler(eulers));
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localRotation = Quaternion.Multiply(localRotation, Quaternion.AngleAxis(angle, axis));
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? rotation.Rotate(translation) : translation;
		}

		/// <summary>
		/// Only a direct child whose whole name matches is found, while Unity's Find also follows
		/// slash-separated paths into deeper children.
		/// </summary>
		public Transform Find(string name)
		{
			return children.FirstOrDefault(c => c.name == name);
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}
	}
}
