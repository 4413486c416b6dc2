// Engine stand-in: colliders, CharacterController, Rigidbody and Physics as plain axis-aligned boxes (Unity is not on these machines).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	// Every collider is an axis-aligned box: centre and size in local space, scaled by the transform, rotation ignored.
	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }
		internal bool Live { get { return !m_Destroyed && m_Enabled && gameObject && gameObject.activeInHierarchy; } }

		internal void GetBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(LocalCenter);
			Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
			Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
			min = c - half;
			max = c + half;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Vector3 LocalCenter { get { return m_Center; } }
		internal override Vector3 LocalSize { get { return m_Size; } }
	}

	// A sphere is the cube of its diameter.
	public class SphereCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override Vector3 LocalCenter { get { return m_Center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * (2f * m_Radius); } }
	}

	// A capsule is the box around it: 2*radius across, height along its direction (0 x, 1 y, 2 z).
	public class CapsuleCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f, m_Height = 2f;
		int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		internal override Vector3 LocalCenter { get { return m_Center; } }
		internal override Vector3 LocalSize
		{
			get
			{
				Vector3 s = Vector3.one * (2f * m_Radius);
				s[m_Direction] = Mathf.Max(m_Height, 2f * m_Radius);
				return s;
			}
		}
	}

	public class CharacterController : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f, m_Height = 2f;
		CollisionFlags m_Flags;
		Vector3 m_Velocity;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		/// <summary>
		/// slopeLimit and stepOffset are only stored: Move never reads them, so it neither steps up
		/// ledges nor stops at steep slopes as Unity's controller does.
		/// </summary>
		public float slopeLimit { get; set; } = 45f;
		public float stepOffset { get; set; } = 0.3f;
		public bool isGrounded { get { return (m_Flags & CollisionFlags.Below) != 0; } }
		public CollisionFlags collisionFlags { get { return m_Flags; } }
		public Vector3 velocity { get { return m_Velocity; } }

		internal override Vector3 LocalCenter { get { return m_Center; } }
		internal override Vector3 LocalSize { get { return new Vector3(2f * m_Radius, Mathf.Max(m_Height, 2f * m_Radius), 2f * m_Radius); } }

		// Moves by motion, x then y then z, each axis stopping at the first non-trigger box face in the way.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!Live) return CollisionFlags.None;
			GetBox(out Vector3 min, out Vector3 max);
			var hits = new List<Physics.Contact>();
			Vector3 moved = motion;
			m_Flags = Physics.Sweep(transform, min, max, ref moved, hits);
			transform.position += moved;
			float dt = Time.deltaTime;
			m_Velocity = dt > 0f ? moved / dt : Vector3.zero;
			GetBox(out min, out max);
			Vector3 mid = (min + max) * 0.5f;
			foreach (Physics.Contact h in hits)
			{
				if (!gameObject) break;
				Vector3 point = new Vector3(Mathf.Clamp(mid.x, h.m_Min.x, h.m_Max.x), Mathf.Clamp(mid.y, h.m_Min.y, h.m_Max.y), Mathf.Clamp(mid.z, h.m_Min.z, h.m_Max.z));
				point[h.m_Axis] = h.m_Dir > 0 ? h.m_Min[h.m_Axis] : h.m_Max[h.m_Axis];
				Vector3 normal = Vector3.zero;
				normal[h.m_Axis] = -h.m_Dir;
				var hit = new ControllerColliderHit(this, h.m_Collider, point, normal, motion.normalized, motion.magnitude);
				Engine.Deliver(gameObject, "OnControllerColliderHit", hit, true);
			}
			return m_Flags;
		}
	}

	public class ControllerColliderHit
	{
		readonly CharacterController m_Controller;
		readonly Collider m_Collider;
		readonly Vector3 m_Point, m_Normal, m_MoveDirection;
		readonly float m_MoveLength;

		internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 moveDirection, float moveLength)
		{
			m_Controller = controller; m_Collider = collider; m_Point = point; m_Normal = normal; m_MoveDirection = moveDirection; m_MoveLength = moveLength;
		}

		public CharacterController controller { get { return m_Controller; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Transform transform { get { return m_Collider.transform; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Vector3 moveDirection { get { return m_MoveDirection; } }
		public float moveLength { get { return m_MoveLength; } }
	}

	public class Rigidbody : Component
	{
		Vector3 m_Velocity, m_Acceleration;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public bool freezeRotation { get; set; }
		/// <summary>
		/// freezeRotation and interpolation are only stored: Step never rotates a body and never
		/// interpolates its position between fixed steps.
		/// </summary>
		public RigidbodyInterpolation interpolation { get; set; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_Acceleration += force / mass; break;
				case ForceMode.Acceleration: m_Acceleration += force; break;
				case ForceMode.Impulse: m_Velocity += force / mass; break;
				default: m_Velocity += force; break;
			}
		}

		// One fixed step: gravity and pending forces into velocity, then a move that stops on non-trigger boxes.
		internal void Step(float dt)
		{
			Vector3 accel = m_Acceleration;
			m_Acceleration = Vector3.zero;
			if (isKinematic) return;
			if (useGravity) accel += Physics.gravity;
			m_Velocity += accel * dt;
			Vector3 motion = m_Velocity * dt;
			if (motion == Vector3.zero) return;
			bool any = false;
			Vector3 min = Vector3.zero, max = Vector3.zero;
			// All live non-trigger colliders of the body and its children merge into one bounding
			// box, so a compound body collides as the box around its parts rather than shape by
			// shape as in Unity.
			foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
			{
				if (!c.Live || c.isTrigger) continue;
				c.GetBox(out Vector3 cmin, out Vector3 cmax);
				min = any ? Vector3.Min(min, cmin) : cmin;
				max = any ? Vector3.Max(max, cmax) : cmax;
				any = true;
			}
			if (any)
			{
				var hits = new List<Physics.Contact>();
				Physics.Sweep(transform, min, max, ref motion, hits);
				// A blocked axis loses all its velocity, with no bounce or friction; Unity
				// resolves contacts using physic materials instead.
				foreach (Physics.Contact h in hits) m_Velocity[h.m_Axis] = 0f;
			}
			transform.position += motion;
		}
	}

	public class Collision
	{
		readonly Collider m_Collider;
		readonly Vector3 m_RelativeVelocity;

		internal Collision(Collider other, Vector3 relativeVelocity) { m_Collider = other; m_RelativeVelocity = relativeVelocity; }

		/// <summary>
		/// Unlike Unity's Collision, this carries no contact points or impulse, only the other
		/// collider and the relative velocity.
		/// </summary>
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Transform transform { get { return m_Collider.transform; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);
		public static Vector3 gravity { get; set; } = s_DefaultGravity;

		// Slack for touching faces, so boxes resting on or beside each other do not count as overlapping.
		const float Skin = 1e-3f;

		internal struct Contact
		{
			public Collider m_Collider;
			public Vector3 m_Min, m_Max;
			public int m_Axis, m_Dir;
		}

		// Pairs overlapping at the last fixed step, by instance ids (lower first).
		static readonly Dictionary<(int, int), (Collider, Collider)> s_Triggers = new Dictionary<(int, int), (Collider, Collider)>();
		static readonly Dictionary<(int, int), (Collider, Collider)> s_Collisions = new Dictionary<(int, int), (Collider, Collider)>();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register()
		{
			Engine.s_OnFixedStep += FixedStep;
			Engine.s_OnReset += () => { s_Triggers.Clear(); s_Collisions.Clear(); gravity = s_DefaultGravity; };
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return Cast(origin, direction, out RaycastHit hit, maxDistance, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// Nearest enabled non-trigger box on the ray within maxDistance (slab test); a box the ray starts inside is not hit.
		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			if (direction.sqrMagnitude == 0f) return false;
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				// Triggers are always skipped, while Unity's raycasts hit triggers by default
				// unless queriesHitTriggers is turned off.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.GetBox(out Vector3 min, out Vector3 max);
				float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					if (dir[a] == 0f)
					{
						miss = origin[a] < min[a] || origin[a] > max[a];
						continue;
					}
					float t1 = (min[a] - origin[a]) / dir[a], t2 = (max[a] - origin[a]) / dir[a];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > tIn) { tIn = t1; axis = a; }
					if (t2 < tOut) tOut = t2;
				}
				if (miss || axis < 0 || tIn > tOut || tIn < 0f || tIn > best || (found && tIn == best)) continue;
				best = tIn;
				found = true;
				Vector3 normal = Vector3.zero;
				normal[axis] = dir[axis] > 0f ? -1f : 1f;
				hit = new RaycastHit { m_Point = origin + dir * tIn, m_Normal = normal, m_Distance = tIn, m_Collider = c };
			}
			return found;
		}

		static List<Collider> LiveColliders()
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine.s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
					if (c is Collider col && col.Live) list.Add(col);
			}
			return list;
		}

		// Moves the box [min, max] of mover one axis at a time; motion comes back as the movement made.
		// Non-trigger boxes outside mover's own hierarchy block it; the nearest blockers of each axis go into hits.
		internal static CollisionFlags Sweep(Transform mover, Vector3 min, Vector3 max, ref Vector3 motion, List<Contact> hits)
		{
			var obstacles = new List<Contact>();
			foreach (Collider c in LiveColliders())
			{
				if (c.isTrigger || c.transform.IsChildOf(mover)) continue;
				c.GetBox(out Vector3 bmin, out Vector3 bmax);
				obstacles.Add(new Contact { m_Collider = c, m_Min = bmin, m_Max = bmax });
			}
			CollisionFlags flags = CollisionFlags.None;
			Vector3 moved = Vector3.zero;
			var blockers = new List<Contact>();
			for (int a = 0; a < 3; a++)
			{
				float d = motion[a];
				if (d == 0f) continue;
				float allowed = Mathf.Abs(d);
				blockers.Clear();
				foreach (Contact b in obstacles)
				{
					if (!OverlapOthers(min, max, b.m_Min, b.m_Max, a)) continue;
					float gap = d > 0f ? b.m_Min[a] - max[a] : min[a] - b.m_Max[a];
					// A box overlapped short of the mover's middle still blocks: the negative gap pushes the mover back out.
					if (gap < -Skin && ((d > 0f ? b.m_Min[a] : b.m_Max[a]) - (min[a] + max[a]) * 0.5f) * d < 0f) continue;
					if (gap < allowed - 1e-6f) { allowed = gap; blockers.Clear(); blockers.Add(b); }
					else if (blockers.Count > 0 && gap <= allowed + 1e-6f) blockers.Add(b);
				}
				float step = d > 0f ? allowed : -allowed;
				min[a] += step;
				max[a] += step;
				moved[a] = step;
				if (blockers.Count == 0) continue;
				flags |= a != 1 ? CollisionFlags.Sides : d < 0f ? CollisionFlags.Below : CollisionFlags.Above;
				foreach (Contact b in blockers)
				{
					Contact h = b;
					h.m_Axis = a;
					h.m_Dir = d > 0f ? 1 : -1;
					hits.Add(h);
				}
			}
			motion = moved;
			return flags;
		}

		static bool OverlapOthers(Vector3 min, Vector3 max, Vector3 bmin, Vector3 bmax, int axis)
		{
			for (int i = 0; i < 3; i++)
				if (i != axis && (min[i] >= bmax[i] - Skin || max[i] <= bmin[i] + Skin)) return false;
			return true;
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float slack)
		{
			for (int i = 0; i < 3; i++)
				if (amin[i] >= bmax[i] + slack || amax[i] <= bmin[i] - slack) return false;
			return true;
		}

		// Each fixed step: rigidbodies move, then trigger and collision pairs are found and their messages sent.
		static void FixedStep()
		{
			float dt = Time.deltaTime;
			foreach (GameObject go in Engine.s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is Rigidbody rb && !rb.m_Destroyed && go.activeInHierarchy) rb.Step(dt);
			}

			List<Collider> all = LiveColliders();
			var mins = new Vector3[all.Count];
			var maxs = new Vector3[all.Count];
			for (int i = 0; i < all.Count; i++) all[i].GetBox(out mins[i], out maxs[i]);
			var triggers = new Dictionary<(int, int), (Collider, Collider)>();
			var collisions = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra != null && ra == rb) continue;
					if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
					var key = (a.GetInstanceID(), b.GetInstanceID());
					// Trigger pairs are reported even when neither collider has a Rigidbody. Unity
					// sends trigger messages only if at least one of the two has a Rigidbody or is
					// a CharacterController.
					if (a.isTrigger || b.isTrigger)
					{
						if (Overlap(mins[i], maxs[i], mins[j], maxs[j], -Skin)) triggers[key] = (a, b);
					}
					else if (((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)) && Overlap(mins[i], maxs[i], mins[j], maxs[j], Skin))
						collisions[key] = (a, b);
				}
			Dispatch(s_Triggers, triggers, "OnTrigger", true);
			Dispatch(s_Collisions, collisions, "OnCollision", false);
		}

		static void Dispatch(Dictionary<(int, int), (Collider, Collider)> last, Dictionary<(int, int), (Collider, Collider)> now, string prefix, bool trigger)
		{
			foreach (var kv in now) Send(kv.Value, prefix + (last.ContainsKey(kv.Key) ? "Stay" : "Enter"), trigger);
			// As in Unity, a collider destroyed while touching sends no exit.
			foreach (var kv in last) if (!now.ContainsKey(kv.Key) && kv.Value.Item1 && kv.Value.Item2) Send(kv.Value, prefix + "Exit", trigger);
			last.Clear();
			foreach (var kv in now) last[kv.Key] = kv.Value;
		}

		static void Send((Collider, Collider) pair, string method, bool trigger)
		{
			SendTo(pair.Item1, pair.Item2, method, trigger);
			SendTo(pair.Item2, pair.Item1, method, trigger);
		}

		static void SendTo(Collider self, Collider other, string method, bool trigger)
		{
			GameObject go = self.gameObject;
			if (!go || !go.activeInHierarchy) return;
			object arg = other;
			if (!trigger)
			{
				Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
				arg = new Collision(other, (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero));
			}
			Engine.Deliver(go, method, arg, true);
		}
	}
}
