// Stand-in for the Unity engine: 2D/3D box colliders and ray hit-tests (no simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal override void Added()
		{
			Sprite s = GetComponent<SpriteRenderer>()?.sprite;
			if (s == null) return;
			size = new Vector2(s.rect.width / s.pixelsPerUnit, s.rect.height / s.pixelsPerUnit);
			offset = new Vector2((s.rect.width / 2 - s.pivot.x) / s.pixelsPerUnit, (s.rect.height / 2 - s.pivot.y) / s.pixelsPerUnit);
		}
		internal bool Contains(Vector2 p)
		{
			Vector3 c = transform.position, s = transform.lossyScale;
			float x = c.x + offset.x * s.x, y = c.y + offset.y * s.y, w = Math.Abs(size.x * s.x) / 2, h = Math.Abs(size.y * s.y) / 2;
			return p.x >= x - w && p.x <= x + w && p.y >= y - h && p.y <= y + h;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		public void AddForce(Vector2 force) { velocity += force * (0.02f / mass); }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5,
			float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			return RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth).FirstOrDefault();
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5,
			float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			var hits = new List<BoxCollider2D>();
			foreach (GameObject go in Player.objects)
				if (go.activeInHierarchy && (layerMask & 1 << go.layer) != 0)
					foreach (BoxCollider2D b in go.GetComponents<BoxCollider2D>())
					{
						float z = go.transform.position.z;
						if (b.enabled && z >= minDepth && z <= maxDepth && b.Contains(origin)) hits.Add(b);
					}
			return hits.OrderBy(b => b.transform.position.z).Select(b => new RaycastHit2D { collider = b, point = origin }).ToArray();
		}
	}

	public class Collider : Behaviour { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject go in Player.objects)
				if (go.activeInHierarchy && go.layer != 2)
					foreach (BoxCollider b in go.GetComponents<BoxCollider>())
					{
						float t = b.enabled ? Enter(ray, b) : -1;
						if (t >= 0 && t <= maxDistance && t < hit.distance) hit = new RaycastHit { collider = b, distance = t, point = ray.GetPoint(t) };
					}
			return hit.collider != null;
		}

		static float Enter(Ray r, BoxCollider b)
		{
			Vector3 p = b.transform.position, s = b.transform.lossyScale;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] c = { p.x + b.center.x * s.x, p.y + b.center.y * s.y, p.z + b.center.z * s.z };
			float[] h = { Math.Abs(b.size.x * s.x) / 2, Math.Abs(b.size.y * s.y) / 2, Math.Abs(b.size.z * s.z) / 2 };
			float lo = 0, hi = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0) { if (Math.Abs(o[i] - c[i]) > h[i]) return -1; continue; }
				float t1 = (c[i] - h[i] - o[i]) / d[i], t2 = (c[i] + h[i] - o[i]) / d[i];
				lo = Math.Max(lo, Math.Min(t1, t2)); hi = Math.Min(hi, Math.Max(t1, t2));
			}
			return lo <= hi ? lo : -1;
		}
	}
}
