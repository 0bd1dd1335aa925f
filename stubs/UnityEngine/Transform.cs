// Stand-in for Unity's engine: position, rotation, scale and the parent/child hierarchy. Written for this project's callers; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		public bool IsChildOf(Transform _parent) { return this == _parent || (parentT != null && parentT.IsChildOf(_parent)); }
		public void SetParent(Transform _parent, bool _worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentT != null) parentT.children.Remove(this);
			parentT = _parent;
			if (parentT != null) parentT.children.Add(this);
			if (_worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 p = parentT == null ? Vector3.one : parentT.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public Vector3 TransformPoint(Vector3 _p)
		{
			Vector3 p = localPosition + localRotation * new Vector3(_p.x * localScale.x, _p.y * localScale.y, _p.z * localScale.z);
			return parentT == null ? p : parentT.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 _p)
		{
			Vector3 p = parentT == null ? _p : parentT.InverseTransformPoint(_p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void LookAt(Transform _target) { LookAt(_target.position); }
		public void LookAt(Vector3 _worldPosition)
		{
			Vector3 dir = _worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public void Rotate(Vector3 _euler) { localRotation = localRotation * Quaternion.Euler(_euler); }
	}
}
