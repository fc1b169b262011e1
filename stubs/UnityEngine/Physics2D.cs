// Stand-in for the Unity engine (UnityEngine): 2D colliders and point queries by layer mask.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box around the object's position: offset and size.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        internal float Distance(Vector2 point)
        {
            Vector2 center = (Vector2)transform.position + offset;
            float dx = System.Math.Max(System.Math.Abs(point.x - center.x) - size.x / 2, 0);
            float dy = System.Math.Max(System.Math.Abs(point.y - center.y) - size.y / 2, 0);
            return (float)System.Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public class BoxCollider2D : Collider2D { }

    /// <summary>Taken as its box.</summary>
    public class PolygonCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Wounds", "DamageableArea", "ForcepsTray", "ForcepsBodyArea", "ScalpelPath", "SuctionPoint" };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(_names, layerName);
        }
    }

    /// <summary>
    /// Point queries: with a zero direction a ray returns the enabled colliders under the point, the
    /// nearest (lowest z, then the latest made) first.
    /// </summary>
    public static class Physics2D
    {
        static IEnumerable<Collider2D> On(int layerMask)
        {
            return Engine._behaviours.OfType<Collider2D>()
                .Where(c => !c._destroyed && c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.gameObject._order);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return On(layerMask).Where(c => c.Distance(origin) <= 0)
                .Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        }

        /// <summary>The nearest collider within the radius, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return On(layerMask).Where(c => c.Distance(point) <= radius).OrderBy(c => c.Distance(point)).FirstOrDefault();
        }
    }
}
