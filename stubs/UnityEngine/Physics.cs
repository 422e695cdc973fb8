// Stand-in for Unity's physics (UnityEngine.Rigidbody, ForceMode, Collider, BoxCollider, SphereCollider,
// CapsuleCollider, MeshCollider, Collision, ContactPoint, RaycastHit, Physics): rigidbodies integrate
// velocity and gravity, colliders are their world-space bounding boxes, raycasts and overlaps test those
// boxes, and each fixed step raises trigger and collision messages for overlapping pairs of layers that
// the layer collision matrix lets meet. No solver.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		Vector3 vel, angVel, accel, angAccel;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		bool sleeping, hasMovePos, hasMoveRot;
		Vector3 movePos;
		Quaternion moveRot;

		public Vector3 velocity { get { return vel; } set { vel = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return angVel; } set { angVel = value; sleeping = false; } }
		public Vector3 position { get { return transform.position; } }
		public Quaternion rotation { get { return transform.rotation; } }
		/// <summary>
		/// Gives the object's position, not the centre of mass that Unity works out from the
		/// attached colliders.
		/// </summary>
		public Vector3 worldCenterOfMass { get { return transform.position; } }

		public void MovePosition(Vector3 position) { movePos = position; hasMovePos = true; }
		public void MoveRotation(Quaternion rot) { moveRot = rot; hasMoveRot = true; }
		public void Sleep() { sleeping = true; vel = angVel = accel = angAccel = Vector3.zero; }
		public void WakeUp() { sleeping = false; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: accel += force / mass; break;
				case ForceMode.Acceleration: accel += force; break;
				case ForceMode.Impulse: vel += force / mass; break;
				default: vel += force; break;
			}
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: angAccel += torque / mass; break;
				case ForceMode.Acceleration: angAccel += torque; break;
				case ForceMode.Impulse: angVel += torque / mass; break;
				default: angVel += torque; break;
			}
		}

		internal void Step(float dt)
		{
			// A body only sleeps after Sleep() or while the flag stays set; Unity also puts slow
			// bodies to sleep on its own.
			if (!isKinematic && !sleeping)
			{
				vel += (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
				vel *= 1f / (1f + drag * dt);
				angVel += angAccel * dt;
				angVel *= 1f / (1f + angularDrag * dt);
				transform.position += vel * dt;
				if (angVel != Vector3.zero)
					transform.rotation = Quaternion.AngleAxis(angVel.magnitude * dt * Mathf.Rad2Deg, angVel.normalized) * transform.rotation;
			}
			accel = angAccel = Vector3.zero;
			if (hasMovePos) transform.position = movePos;
			if (hasMoveRot) transform.rotation = moveRot;
			hasMovePos = hasMoveRot = false;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// The collider's shape in local space as a box (center, size).
		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }

		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return WorldBox(transform, LocalBox()); }

		// The world-space box around a local box placed by the transform (also used for renderers).
		internal static Bounds WorldBox(Transform t, Bounds local)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			Bounds world = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
			Vector3 e = local.extents;
			for (int i = 0; i < 8; i++)
				world.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return world;
		}

		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * radius * 2f); }

		// A sphere turned is the same sphere: its box does not grow with the rotation.
		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2f * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;

		internal override Bounds LocalBox()
		{
			float d = radius * 2f, h = Mathf.Max(height, d);
			return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds LocalBox()
		{
			Mesh mesh = sharedMesh;
			if (mesh == null && GetComponent<MeshFilter>() != null) mesh = GetComponent<MeshFilter>().sharedMesh;
			return mesh != null ? mesh.bounds : base.LocalBox();
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		// As in Unity: the rigidbody's object when the collider has one.
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		// As in Unity: the rigidbody's transform when the collider has one.
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();
		// The project's layer collision matrix: for each layer, the layers its colliders do not meet.
		static int[] ignoredLayers = new int[32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int b1 = 1 << layer1, b2 = 1 << layer2;
			ignoredLayers[layer1] = ignore ? ignoredLayers[layer1] | b2 : ignoredLayers[layer1] & ~b2;
			ignoredLayers[layer2] = ignore ? ignoredLayers[layer2] | b1 : ignoredLayers[layer2] & ~b1;
		}

		static List<Collider> LiveColliders(int layerMask)
		{
			var list = new List<Collider>();
			foreach (Collider c in Engine.AllComponents<Collider>())
				if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			return list;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			hitInfo = default(RaycastHit);
			foreach (RaycastHit h in hits)
				if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}

		// Slab test against each collider's world box; a ray starting inside a box does not hit it.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			direction = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				Bounds b = c.bounds;
				float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (direction[i] == 0f) { miss = origin[i] < b.min[i] || origin[i] > b.max[i]; continue; }
					float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > tMin) { tMin = t1; axis = i; }
					tMax = Mathf.Min(tMax, t2);
					miss = tMin > tMax;
				}
				if (miss || axis < 0 || tMin < 0f || tMin > distance) continue;
				float side = direction[axis] > 0f ? -1f : 1f;
				Vector3 normal = new Vector3(axis == 0 ? side : 0f, axis == 1 ? side : 0f, axis == 2 ? side : 0f);
				hits.Add(new RaycastHit { point = origin + direction * tMin, normal = normal, distance = tMin, collider = c });
			}
			return hits.ToArray();
		}

		// Like Unity 4, tests the colliders' bounding boxes against the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var result = new List<Collider>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				Bounds b = c.bounds;
				if ((Vector3.Max(b.min, Vector3.Min(b.max, position)) - position).sqrMagnitude <= radius * radius) result.Add(c);
			}
			return result.ToArray();
		}

		internal static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Engine.AllComponents<Rigidbody>())
				if (rb.gameObject.activeInHierarchy) rb.Step(dt);

			List<Collider> cols = LiveColliders(AllLayers);
			var boxes = new Bounds[cols.Count];
			var bodies = new Rigidbody[cols.Count];
			for (int i = 0; i < cols.Count; i++) { boxes[i] = cols[i].bounds; bodies[i] = cols[i].attachedRigidbody; }

			var now = new Dictionary<long, Collider[]>();
			var sends = new List<System.Action>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb)) || !boxes[i].Intersects(boxes[j])) continue;
					Collider a = cols[i], b = cols[j];
					if ((ignoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0) continue;
					long key = Key(a, b);
					bool wasTouching = touching.ContainsKey(key);
					now[key] = new[] { a, b };
					// Trigger pairs get Enter, then Stay while they overlap, and an exit message
					// below; solid pairs only get OnCollisionEnter on the first step they touch,
					// with no OnCollisionStay or OnCollisionExit, which Unity also sends.
					if (a.isTrigger || b.isTrigger)
					{
						string msg = wasTouching ? "OnTriggerStay" : "OnTriggerEnter";
						sends.Add(() => { Send(a, msg, b); Send(b, msg, a); });
					}
					else if (!wasTouching && ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)))
					{
						Bounds overlap = new Bounds();
						overlap.SetMinMax(Vector3.Max(boxes[i].min, boxes[j].min), Vector3.Min(boxes[i].max, boxes[j].max));
						// Each side gets a single contact at the centre of the overlap of the two
						// bounding boxes, not points on the colliders' surfaces as Unity reports.
						Collision forA = MakeCollision(ra, b, rb, overlap.center), forB = MakeCollision(rb, a, ra, overlap.center);
						sends.Add(() => { Send(a, "OnCollisionEnter", forA); Send(b, "OnCollisionEnter", forB); });
					}
				}
			foreach (var pair in touching)
			{
				Collider a = pair.Value[0], b = pair.Value[1];
				// Like Unity 4, no exit message for a collider that was disabled, deactivated or destroyed.
				if (!now.ContainsKey(pair.Key) && (a.isTrigger || b.isTrigger) && a && b && a.Live && b.Live)
					sends.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
			}
			touching = now;
			foreach (var send in sends) send();
		}

		static long Key(Collider a, Collider b) { return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID(); }

		static Collision MakeCollision(Rigidbody selfBody, Collider other, Rigidbody otherBody, Vector3 point)
		{
			Vector3 selfVel = selfBody != null ? selfBody.velocity : Vector3.zero, otherVel = otherBody != null ? otherBody.velocity : Vector3.zero;
			var contact = new ContactPoint { point = point };
			return new Collision { collider = other, rigidbody = otherBody, relativeVelocity = otherVel - selfVel, contacts = new[] { contact } };
		}

		// Sent to the collider's object and, for a compound collider, also to its rigidbody's object.
		static void Send(Collider target, string message, object arg)
		{
			if (!target) return;
			target.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = target.attachedRigidbody;
			if (body != null && body.gameObject != target.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
