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
				if (!HitBox(box, _ray, out t) || t > best) continue;
				best = t;
				found = true;
				_hit = new RaycastHit { collider = box };
			}
			return found;
		}

		// Slab test in the box's local space; the ray parameter stays the world distance (the local direction keeps the scale).
		static bool HitBox(BoxCollider _box, Ray _ray, out float _t)
		{
			Transform tr = _box.transform;
			Vector3 o = tr.InverseTransformPoint(_ray.origin);
			Vector3 d = tr.InverseTransformPoint(_ray.origin + _ray.direction) - o;
			Vector3 min = _box.center - _box.size * 0.5f, max = _box.center + _box.size * 0.5f;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			_t = 0f;
			for (int i = 0; i < 3; i++)
			{
				float lo = Math.Min(min[i], max[i]), hi = Math.Max(min[i], max[i]);
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo || o[i] > hi) return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tNear) tNear = t1;
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (tNear < 0f) return false;
			_t = tNear;
			return true;
		}
	}
}
