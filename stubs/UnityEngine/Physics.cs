// Stands in for the Unity engine's 2D physics: circle overlaps and contacts; it is not the engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// <summary>A shape only (camera areas): it takes part in no overlap or contact.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points;
    }

    public class Collision2D
    {
        /// <summary>The other object.</summary>
        public GameObject gameObject { get; }

        internal Collision2D(GameObject other) => gameObject = other;
    }

    public static class Physics2D
    {
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        /// <summary>The active circle colliders on the mask's layers that overlap the circle.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Circles().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Touch(point, radius, c)).ToArray();

        static List<CircleCollider2D> Circles() => Engine.Live().OfType<CircleCollider2D>().ToList();

        static bool Touch(Vector2 point, float radius, CircleCollider2D c) => (point - (Vector2)c.transform.position).magnitude <= radius + c.radius;

        /// <summary>OnCollisionEnter2D goes to both objects when two circles start to touch.</summary>
        internal static void Contacts()
        {
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            List<CircleCollider2D> circles = Circles();
            for (int i = 0; i < circles.Count; i++)
            {
                for (int j = i + 1; j < circles.Count; j++)
                {
                    CircleCollider2D a = circles[i], b = circles[j];
                    if (a.gameObject == b.gameObject || !Touch(a.transform.position, a.radius, b))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    Engine.Message(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Engine.Message(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
            touching = now;
        }
    }
}
