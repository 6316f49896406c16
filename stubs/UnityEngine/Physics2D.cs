// Stand-in for Unity's 2D colliders: Collider2D, BoxCollider2D and CircleCollider2D, state and shape
// only. What it really does: a collider's shape in the world (its offset and size scaled by the
// transform's lossyScale, a circle by the larger of |x| and |y| scale) and its world AABB (bounds); the
// engine loop (StandIn/Engine.cs) sweeps the live colliders after Update each frame and sends
// OnTriggerEnter2D for new overlaps, testing boxes as boxes and circles as real circles. A bare
// Collider2D (a placeholder the game's prefabs leave) has no shape and touches nothing.
// Left out: rotation (shapes stay axis-aligned), Rigidbody2D (no body is needed on either side, unlike
// Unity), isTrigger as a filter (every overlap is reported as a trigger), collisions and their
// messages, OnTriggerStay2D/OnTriggerExit2D, layers, other collider shapes, queries (Physics2D).
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>A collider's shape in the world for one sweep: a box, or a circle whose radius is half.x.</summary>
        internal struct Shape
        {
            internal bool solid;
            internal bool circle;
            internal Vector2 center;
            internal Vector2 half;
        }

        [SerializeField] private Vector2 offsetValue;

        public Vector2 offset
        {
            get { return offsetValue; }
            set { offsetValue = value; }
        }

        /// <summary>The collider's axis-aligned box in the world (no depth).</summary>
        public Bounds bounds
        {
            get
            {
                var shape = WorldShape();
                return new Bounds(new Vector3(shape.center.x, shape.center.y, transform.position.z), new Vector3(shape.half.x * 2f, shape.half.y * 2f, 0f));
            }
        }

        internal Shape WorldShape()
        {
            var t = transform;
            var scale = t.lossyScale;
            var position = t.position;
            var shape = new Shape();
            shape.center = new Vector2(position.x + offsetValue.x * scale.x, position.y + offsetValue.y * scale.y);
            FillShape(ref shape, Math.Abs(scale.x), Math.Abs(scale.y));
            return shape;
        }

        /// <summary>Sets the shape's kind and half size from the absolute world scale.</summary>
        internal virtual void FillShape(ref Shape shape, float scaleX, float scaleY)
        {
        }

        /// <summary>Whether two shapes overlap or touch (on x and y; depth does not count in 2D).</summary>
        internal static bool Overlap(Shape a, Shape b)
        {
            if (!a.solid || !b.solid) return false;
            float dx = b.center.x - a.center.x, dy = b.center.y - a.center.y;
            if (Math.Abs(dx) > a.half.x + b.half.x || Math.Abs(dy) > a.half.y + b.half.y) return false;
            if (a.circle && b.circle)
            {
                float r = a.half.x + b.half.x;
                return dx * dx + dy * dy <= r * r;
            }
            if (!a.circle && !b.circle) return true;
            var circle = a.circle ? a : b;
            var box = a.circle ? b : a;
            float nearX = Mathf.Clamp(circle.center.x, box.center.x - box.half.x, box.center.x + box.half.x);
            float nearY = Mathf.Clamp(circle.center.y, box.center.y - box.half.y, box.center.y + box.half.y);
            float ex = circle.center.x - nearX, ey = circle.center.y - nearY;
            return ex * ex + ey * ey <= circle.half.x * circle.half.x;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 sizeValue = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return sizeValue; }
            set { sizeValue = value; }
        }

        internal override void FillShape(ref Shape shape, float scaleX, float scaleY)
        {
            shape.solid = true;
            shape.half = new Vector2(Math.Abs(sizeValue.x) * scaleX / 2f, Math.Abs(sizeValue.y) * scaleY / 2f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float radiusValue = 0.5f;

        internal override void FillShape(ref Shape shape, float scaleX, float scaleY)
        {
            float r = Math.Abs(radiusValue) * Math.Max(scaleX, scaleY);
            shape.solid = true;
            shape.circle = true;
            shape.half = new Vector2(r, r);
        }
    }
}
