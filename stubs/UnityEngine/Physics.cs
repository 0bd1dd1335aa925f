// Stand-in for Unity's engine: raycasts against enabled BoxColliders of active scene objects. Written for this project's callers; not Unity's code.
using System;

namespace UnityEngine
{
	public static class Physics
	{
		// Nearest hit wins; a ray that starts inside a box does not hit it (as in Unity).
		public static bool Raycast(Ray _ray, out RaycastHit _hit, float _distance, int _layerMask)
		{
			_hit = new RaycastHit();
			bool found = false;
			float best = _distance;
			foreach (BoxCollider box in Engine.FindObjects<BoxCollider>())
			{
				if (!box.enabled || !box.gameObject.activeInHierarchy || (_layerMask & (1 << box.gameObject.layer)) == 0) continue;
				float t;
				Vector3 n;
				if (!HitBox(box, _ray, out t, out n) || t > best) continue;
				best = t;
				found = true;
				_hit = new RaycastHit { point = _ray.GetPoint(t), normal = n, distance = t, collider = box };
			}
			return found;
		}

		// Slab test in the box's local space; the ray parameter stays the world distance (the local direction keeps the scale).
		static bool HitBox(BoxCollider _box, Ray _ray, out float _t, out Vector3 _normal)
		{
			Transform tr = _box.transform;
			Vector3 o = tr.InverseTransformPoint(_ray.origin);
			Vector3 d = tr.InverseTransformPoint(_ray.origin + _ray.direction) - o;
			Vector3 min = _box.center - _box.size * 0.5f, max = _box.center + _box.size * 0.5f;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			_t = 0f;
			_normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float lo = Math.Min(min[i], max[i]), hi = Math.Max(min[i], max[i]);
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo || o[i] > hi) return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tNear) { tNear = t1; axis = i; sign = s; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (axis < 0 || tNear < 0f) return false;
			Vector3 ln = Vector3.zero;
			ln[axis] = sign;
			_t = tNear;
			_normal = tr.TransformDirection(ln).normalized;
			return true;
		}
	}
}
