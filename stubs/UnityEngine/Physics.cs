// Engine stand-in: simple 2D physics in place of the Unity engine's. Colliders are unrotated boxes
// and circles; bodies move by their velocity with no gravity and no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal Vector2 center
        {
            get { return (Vector2)transform.position + offset; }
        }

        internal abstract Vector2 ClosestPoint(Vector2 _point);

        /// <summary>
        /// The distance along the unit direction where the ray enters, 0 when it starts inside.
        /// </summary>
        internal abstract bool Cast(Vector2 _origin, Vector2 _direction, out float _distance, out Vector2 _normal);

        internal abstract bool Overlaps(Collider2D _other);
    }

    public class BoxCollider2D : Collider2D
    {
        /// <summary>
        /// The size ignores the transform's scale here; Unity scales a box collider by it.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 ClosestPoint(Vector2 _point)
        {
            Vector2 half = size / 2;
            return new Vector2(Mathf.Clamp(_point.x, center.x - half.x, center.x + half.x), Mathf.Clamp(_point.y, center.y - half.y, center.y + half.y));
        }

        internal override bool Overlaps(Collider2D _other)
        {
            if (!(_other is BoxCollider2D box))
            {
                return _other.Overlaps(this);
            }
            Vector2 gap = center - box.center;
            return System.MathF.Abs(gap.x) < (size.x + box.size.x) / 2 && System.MathF.Abs(gap.y) < (size.y + box.size.y) / 2;
        }

        internal override bool Cast(Vector2 _origin, Vector2 _direction, out float _distance, out Vector2 _normal)
        {
            _distance = 0;
            _normal = -_direction;
            float exit = float.MaxValue;
            float[] origin = { _origin.x, _origin.y };
            float[] direction = { _direction.x, _direction.y };
            float[] low = { center.x - size.x / 2, center.y - size.y / 2 };
            float[] high = { center.x + size.x / 2, center.y + size.y / 2 };
            for (int axis = 0; axis < 2; ++axis)
            {
                if (System.MathF.Abs(direction[axis]) < 1e-6f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float near = (low[axis] - origin[axis]) / direction[axis];
                float far = (high[axis] - origin[axis]) / direction[axis];
                float side = -1;
                if (near > far)
                {
                    (near, far, side) = (far, near, 1);
                }
                if (near > _distance)
                {
                    _distance = near;
                    _normal = axis == 0 ? new Vector2(side, 0) : new Vector2(0, side);
                }
                exit = System.MathF.Min(exit, far);
            }
            return _distance <= exit && exit >= 0;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 ClosestPoint(Vector2 _point)
        {
            Vector2 fromCenter = _point - center;
            return fromCenter.magnitude <= radius ? _point : center + fromCenter.normalized * radius;
        }

        internal override bool Overlaps(Collider2D _other)
        {
            return (_other.ClosestPoint(center) - center).magnitude < radius;
        }

        internal override bool Cast(Vector2 _origin, Vector2 _direction, out float _distance, out Vector2 _normal)
        {
            Vector2 fromCenter = _origin - center;
            float along = fromCenter.x * _direction.x + fromCenter.y * _direction.y;
            float outside = fromCenter.x * fromCenter.x + fromCenter.y * fromCenter.y - radius * radius;
            float discriminant = along * along - outside;
            _distance = outside <= 0 ? 0 : -along - System.MathF.Sqrt(System.MathF.Max(discriminant, 0));
            _normal = outside <= 0 ? -_direction : (_origin + _direction * _distance - center).normalized;
            return outside <= 0 || (discriminant >= 0 && _distance >= 0);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        /// <summary>
        /// Changes the velocity by force over mass for one fixed step.
        /// </summary>
        public void AddForce(Vector2 _force)
        {
            velocity += _force / mass * Time.fixedDeltaTime;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> s_touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders(int _layerMask)
        {
            // Disabled colliders are still found here; Unity's queries and contacts leave them
            // out.
            return Object.FindObjectsOfType<Collider2D>().Where(_c => (_layerMask & (1 << _c.gameObject.layer)) != 0);
        }

        public static RaycastHit2D Raycast(Vector2 _origin, Vector2 _direction, float _distance, int _layerMask)
        {
            var nearest = new RaycastHit2D();
            Vector2 direction = _direction.normalized;
            foreach (var collider in Colliders(_layerMask))
            {
                if (collider.Cast(_origin, direction, out float distance, out Vector2 normal) && distance <= _distance && (nearest.collider == null || distance < nearest.distance))
                {
                    nearest = new RaycastHit2D { collider = collider, point = _origin + direction * distance, normal = normal, distance = distance };
                }
            }
            return nearest;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 _point, float _radius, int _layerMask)
        {
            return Colliders(_layerMask).Where(_c => (_c.ClosestPoint(_point) - _point).magnitude <= _radius).ToArray();
        }

        /// <summary>
        /// One fixed step: bodies move, then the pairs that overlap get their trigger and collision
        /// messages.
        /// </summary>
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
            }
            Collider2D[] colliders = Colliders(-1).ToArray();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; ++i)
            {
                for (int j = i + 1; j < colliders.Length; ++j)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if ((a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) || !a.Overlaps(b))
                    {
                        continue;
                    }
                    bool wasTouching = s_touching.Contains((a, b));
                    touching.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        string message = wasTouching ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        a.gameObject.SendMessage(message, b);
                        b.gameObject.SendMessage(message, a);
                    }
                    else if (!wasTouching)
                    {
                        a.gameObject.SendMessage("OnCollisionEnter2D", Collide(a, b));
                        b.gameObject.SendMessage("OnCollisionEnter2D", Collide(b, a));
                    }
                }
            }
            // No exit or stay messages for collisions are sent here; Unity also sends
            // OnTriggerExit2D, OnCollisionStay2D and OnCollisionExit2D.
            s_touching = touching;
        }

        /// <summary>
        /// What the receiver is told: the other collider, and the contact with a normal pointing
        /// from it to the receiver.
        /// </summary>
        static Collision2D Collide(Collider2D _receiver, Collider2D _other)
        {
            Vector2 point = _other.ClosestPoint(_receiver.center);
            Vector2 normal = (_receiver.center - point).normalized;
            if (normal.magnitude == 0)
            {
                normal = (_receiver.center - _other.center).normalized;
            }
            return new Collision2D { collider = _other, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
        }
    }
}
