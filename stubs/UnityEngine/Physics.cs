// Stand-in for the Unity engine: 2D box colliders and ray hit-tests (no 3D colliders, no simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour { }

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
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	public class Rigidbody2D : Component
	{
		public void AddForce(Vector2 force) { }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5,
			float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			return RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth).FirstOrDefault();
		}
		/// <summary>
		/// Direction, distance and layerMask are ignored, so only colliders containing origin are
		/// hit; Unity tests along the ray and filters by layer.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5,
			float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			var hits = new List<BoxCollider2D>();
			foreach (GameObject go in Player.objects)
				if (go.activeInHierarchy)
					foreach (BoxCollider2D b in go.GetComponents<BoxCollider2D>())
					{
						float z = go.transform.position.z;
						if (b.enabled && z >= minDepth && z <= maxDepth && b.Contains(origin)) hits.Add(b);
					}
			return hits.OrderBy(b => b.transform.position.z).Select(b => new RaycastHit2D { collider = b }).ToArray();
		}
	}

	public class Collider : Behaviour { }

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		// The game's views and scenes hold no 3D collider, so a 3D ray hits nothing.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
		{
			hit = new RaycastHit();
			return false;
		}
	}
}
