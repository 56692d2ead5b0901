// Part of a plain headless stand-in for the Unity engine (not the real engine): 2D colliders and point queries (no simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }
        /// <summary>Whether the world point lies inside, seen down the camera's axis (z ignored).</summary>
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public override bool OverlapPoint(Vector2 point)
        {
            var local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(local.x) <= size.x * 0.5f && Mathf.Abs(local.y) <= size.y * 0.5f;
        }

        public override Bounds bounds
        {
            get
            {
                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                for (int i = 0; i < 4; i++)
                {
                    var c = transform.TransformPoint(new Vector3(size.x * (i % 2 == 0 ? -0.5f : 0.5f), size.y * (i < 2 ? -0.5f : 0.5f), 0f));
                    minX = Mathf.Min(minX, c.x); maxX = Mathf.Max(maxX, c.x);
                    minY = Mathf.Min(minY, c.y); maxY = Mathf.Max(maxY, c.y);
                }
                return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0f));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>Queries over the active, enabled colliders of the scene. Results come topmost first (see TopmostFirst).</summary>
    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1)
        {
            return TopmostFirst(Engine.AllActiveInOrder()
                .Where(go => (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.GetComponents<Collider2D>())
                .Where(c => c.enabled && c.OverlapPoint(point))).ToArray();
        }

        /// <summary>Only the point cast that the game uses: a zero direction or zero distance tests the origin.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            if (direction != Vector2.zero && distance != 0f)
                throw new NotSupportedException("the engine stand-in casts points only (zero direction or distance)");
            return OverlapPointAll(origin, layerMask).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        /// <summary>The topmost hit of RaycastAll, or none.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }

        /// <summary>Draw order for sprites with colliders: higher sortingOrder of the object's SpriteRenderer, then nearer
        /// the camera (smaller z), then later in the scene's draw order. Input is in scene draw order.</summary>
        private static IEnumerable<Collider2D> TopmostFirst(IEnumerable<Collider2D> inDrawOrder)
        {
            return inDrawOrder.Select((c, i) => (c, i))
                .OrderByDescending(t => { var r = t.c.GetComponent<SpriteRenderer>(); return r != null ? r.sortingOrder : 0; })
                .ThenBy(t => t.c.transform.position.z)
                .ThenByDescending(t => t.i)
                .Select(t => t.c);
        }
    }
}
