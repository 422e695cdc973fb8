// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box by center and extents (half size).
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Encapsulate(Bounds bounds) { SetMinMax(Vector3.Min(min, bounds.min), Vector3.Max(max, bounds.max)); }

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}

		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }

		// Slab test along each axis. distance is where the ray enters the box; it is negative when the
		// origin is inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 lo = min, hi = max, o = ray.origin, dir = ray.direction;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = dir[i], l = lo[i], h = hi[i];
				if (di == 0f)
				{
					if (oi < l || oi > h) { distance = 0f; return false; }
					continue;
				}
				float t1 = (l - oi) / di, t2 = (h - oi) / di;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			distance = tmin;
			return tmax >= tmin && tmax >= 0f;
		}
	}
}
