// Stand-in for Unity's UnityEngine.Plane: points p with Dot(normal, p) + distance = 0.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 n;

		public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; distance = -Vector3.Dot(n, inPoint); }
		public Plane(Vector3 inNormal, float d) { n = inNormal.normalized; distance = d; }
		public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }

		public Vector3 normal { get { return n; } set { n = value; } }
		public float distance { get; set; }

		// Signed: positive on the side the normal points to.
		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(n, point) + distance; }

		// True when the ray meets the plane ahead of its origin; enter is the distance along the ray
		// (negative when the plane is behind, 0 when the ray runs parallel).
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, n);
			float toPlane = -GetDistanceToPoint(ray.origin);
			if (Mathf.Approximately(along, 0f)) { enter = 0f; return false; }
			enter = toPlane / along;
			return enter > 0f;
		}
	}
}
