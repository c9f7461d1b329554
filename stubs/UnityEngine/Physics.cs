// Stand-in for Unity's 2D and 3D physics as the game uses it: colliders as boxes, point hit tests
// (the last-drawn collider under the point) and the screen-to-rect mapping.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 Size { get { return Vector2.zero; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        internal override Vector2 Size { get { return size; } }
    }

    public class Rigidbody2D : Component
    {
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The direction is ignored and only the origin point is hit-tested, unlike Unity, which
        /// casts along the direction.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D { collider = Engine.HitTest<Collider2D>(origin, c => c.Size) };
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { collider = Engine.HitTest<Collider>(ray.origin, c => Vector2.zero) };
            return hitInfo.collider != null;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and true is always returned, unlike Unity.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
