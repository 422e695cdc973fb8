// Stand-in for Unity's UnityEngine.Plane: points p with Dot(normal, p) + distance = 0.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 n;

		public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; distance = -Vector3.Dot(n, inPoint); }

		public Vector3 normal { get { return n; } }
		public float distance { get; set; }

		// Signed: positive on the side the normal points to.
		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(n, point) + distance; }
	}
}
