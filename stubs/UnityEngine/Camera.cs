// Stand-in for Unity's UnityEngine.Camera and GeometryUtility: a perspective camera over the whole
// Screen, placed by its transform (position and rotation, looking along its forward axis). Screen,
// viewport and world conversions and the frustum planes all use the same projection.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera in an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.ActiveComponents(typeof(Camera)))
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		internal float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

		// x, y in 0..1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = TanHalfFov;
			return new Vector3(p.x / (p.z * t * aspect) * 0.5f + 0.5f, p.y / (p.z * t) * 0.5f + 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float t = TanHalfFov * position.z;
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * t * aspect, (position.y - 0.5f) * 2f * t, position.z);
			return transform.position + transform.rotation * p;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}

	public static class GeometryUtility
	{
		// Inward-facing planes in Unity's order: left, right, bottom, top, near, far.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Quaternion r = camera.transform.rotation;
			Vector3 p = camera.transform.position, forward = r * Vector3.forward;
			float h = camera.TanHalfFov, w = h * camera.aspect;
			return new[]
			{
				new Plane(r * new Vector3(1f, 0f, w), p),
				new Plane(r * new Vector3(-1f, 0f, w), p),
				new Plane(r * new Vector3(0f, 1f, h), p),
				new Plane(r * new Vector3(0f, -1f, h), p),
				new Plane(forward, p + forward * camera.nearClipPlane),
				new Plane(-forward, p + forward * camera.farClipPlane)
			};
		}

		// False when the box lies wholly outside one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				if (plane.GetDistanceToPoint(c) + Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z < 0f) return false;
			}
			return true;
		}
	}
}
