// Stand-in for Unity's physics: colliders, rigidbodies, raycasts, triggers and layers.
// Raycasts and triggers test enabled colliders' world bounds (boxes around their shapes); nothing else is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		// Unity's default mask: every layer but "Ignore Raycast".
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray)
		{
			RaycastHit hitInfo;
			return Raycast(ray, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		// The nearest enabled collider of the mask's layers whose world bounds the ray meets within the distance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			foreach (Collider collider in PlayerLoop.Active<Collider>())
			{
				RaycastHit hit;
				if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out hit, distance))
				{
					hitInfo = hit;
					distance = hit.distance;
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hitInfo;
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		// The pairs of colliders that overlapped at the last fixed step.
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// Each fixed step: OnTriggerEnter, Stay or Exit to both objects of a trigger collider and another collider whose
		// world bounds overlap it, where one of the two has a Rigidbody. A pair ends without a message when one of its
		// colliders is turned off or destroyed.
		internal static void Triggers()
		{
			List<Collider> colliders = PlayerLoop.Active<Collider>().Where(c => c.enabled).ToList();
			List<Bounds> bounds = colliders.Select(c => c.Bounds).ToList();
			List<bool> bodies = colliders.Select(c => c.HasBody).ToList();
			HashSet<Collider> present = new HashSet<Collider>(colliders);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if ((colliders[i].isTrigger || colliders[j].isTrigger) && (bodies[i] || bodies[j]) && bounds[i].Intersects(bounds[j]))
						now.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
			foreach (KeyValuePair<Collider, Collider> pair in touching)
				if (!now.Contains(pair) && present.Contains(pair.Key) && present.Contains(pair.Value))
					Send("OnTriggerExit", pair);
			foreach (KeyValuePair<Collider, Collider> pair in now)
				Send(touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair);
			touching = now;
		}

		static void Send(string message, KeyValuePair<Collider, Collider> pair)
		{
			if (pair.Key && pair.Value && pair.Key.gameObject.activeInHierarchy)
				pair.Key.gameObject.SendMessage(message, pair.Value);
			if (pair.Key && pair.Value && pair.Value.gameObject.activeInHierarchy)
				pair.Value.gameObject.SendMessage(message, pair.Key);
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		internal float distance;
	}

	public struct LayerMask
	{
		// Unity's built-in layers, then the project's user layers from 8 on.
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 },
			{ "NGUI", 8 }, { "GUI", 9 }, { "Obstacle", 10 }, { "NonCollision", 11 }, { "Billboard", 12 },
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float entry;
			if (!enabled || !Bounds.IntersectRay(ray, out entry) || entry > distance)
				return false;
			hitInfo = new RaycastHit { collider = this, point = ray.origin + ray.direction * entry, distance = entry };
			return true;
		}

		// Whether a Rigidbody on its object or a parent carries the collider.
		internal bool HasBody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null)
						return true;
				return false;
			}
		}

		// The collider's shape in its object's space, as a box.
		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal virtual Vector3 Size { get { return Vector3.one; } }

		// The world box around the shape: its eight corners through the hierarchy's scale, rotation and position.
		internal Bounds Bounds
		{
			get
			{
				Vector3 min = Vector3.one * Mathf.Infinity, max = min * -1f;
				for (int corner = 0; corner < 8; corner++)
				{
					Vector3 p = Center + Vector3.Scale(Size * 0.5f, new Vector3((corner & 1) * 2 - 1, (corner & 2) - 1, (corner & 4) / 2 - 1));
					for (Transform t = transform; t != null; t = t.parent)
						p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
				return new Bounds { center = (min + max) * 0.5f, size = max - min };
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return Vector3.one * radius * 2f; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
	}

	// The mesh's own bounds are not kept: a mesh collider is a unit box.
	public class MeshCollider : Collider
	{
		public bool convex { get; set; }
		public Mesh sharedMesh { get; set; }
	}

	public enum ForceMode
	{
		VelocityChange = 2,
		Acceleration = 5,
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }

		public void AddForce(Vector3 force)
		{
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
		}
	}

	public struct ContactPoint
	{
		public Collider otherCollider { get; }
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; }
	}
}
