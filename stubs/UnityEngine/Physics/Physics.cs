// Stand-in for the Unity engine: the physics step and raycasts over the colliders' world boxes.
// Each fixed step moves the rigidbodies, then sends OnTriggerEnter/OnTriggerExit(Collider) and
// OnCollisionEnter(Collision) to each collider's object and to its rigidbody's object, with
// Unity's rules: a trigger pair needs a rigidbody on either side; a collision needs two
// non-trigger colliders and a non-kinematic rigidbody. Inactive objects and disabled colliders take
// no part; as in Unity, a contact that ends because one side is disabled or destroyed sends no exit.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>The contacts of the last step, each pair once; true for a trigger pair.</summary>
        private static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        /// <summary>The nearest collider box that the ray enters within maxDistance; a box holding the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            var found = false;
            foreach (Collider collider in Runtime.FindObjects(typeof(Collider), false))
            {
                float distance;
                if (collider.Participates && Enter(ray, collider.bounds, out distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit(collider, ray.GetPoint(distance), distance);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>One physics step, run by the frame loop after FixedUpdate.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (Rigidbody body in Runtime.FindObjects(typeof(Rigidbody), false))
            {
                body.Step(deltaTime);
            }
            var colliders = Runtime.FindObjects(typeof(Collider), false).ConvertAll(c => (Collider)c).FindAll(c => c.Participates);
            var current = new Dictionary<(Collider, Collider), bool>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    bool isTrigger;
                    if (Interact(colliders[i], colliders[j], out isTrigger) && colliders[i].bounds.Intersects(colliders[j].bounds))
                    {
                        current[Ordered(colliders[i], colliders[j])] = isTrigger;
                    }
                }
            }
            var previous = contacts;
            contacts = current;
            foreach (var pair in previous)
            {
                if (pair.Value && !current.ContainsKey(pair.Key) && pair.Key.Item1.Participates && pair.Key.Item2.Participates)
                {
                    Send(pair.Key.Item1, "OnTriggerExit", pair.Key.Item2);
                    Send(pair.Key.Item2, "OnTriggerExit", pair.Key.Item1);
                }
            }
            foreach (var pair in current)
            {
                bool wasTrigger;
                if (previous.TryGetValue(pair.Key, out wasTrigger) && wasTrigger == pair.Value)
                {
                    continue;
                }
                var a = pair.Key.Item1;
                var b = pair.Key.Item2;
                if (pair.Value)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", new Collision(b));
                    Send(b, "OnCollisionEnter", new Collision(a));
                }
            }
        }

        private static bool Interact(Collider a, Collider b, out bool isTrigger)
        {
            var bodyA = a.attachedRigidbody;
            var bodyB = b.attachedRigidbody;
            isTrigger = a.isTrigger || b.isTrigger;
            if (bodyA != null && bodyA == bodyB)
            {
                return false;
            }
            if (isTrigger)
            {
                return bodyA != null || bodyB != null;
            }
            return bodyA != null && !bodyA.isKinematic || bodyB != null && !bodyB.isKinematic;
        }

        private static (Collider, Collider) Ordered(Collider a, Collider b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        /// <summary>Sends a contact message to the collider's object and to its rigidbody's object, while they take part.</summary>
        private static void Send(Collider receiver, string message, object argument)
        {
            if (!receiver.Participates)
            {
                return;
            }
            var body = receiver.attachedRigidbody;
            Runtime.SendMessage(receiver.gameObject, message, argument);
            if (body != null && body.gameObject != receiver.gameObject && body.gameObject.activeInHierarchy)
            {
                Runtime.SendMessage(body.gameObject, message, argument);
            }
        }

        /// <summary>The distance at which the ray enters the box (slab test); false when it misses or starts inside.</summary>
        private static bool Enter(Ray ray, Bounds box, out float distance)
        {
            var enter = float.MinValue;
            var exit = float.MaxValue;
            for (var axis = 0; axis < 3; axis++)
            {
                var origin = ray.origin[axis];
                var direction = ray.direction[axis];
                if (Math.Abs(direction) < 1e-8f)
                {
                    if (origin < box.min[axis] || origin > box.max[axis])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                var t1 = (box.min[axis] - origin) / direction;
                var t2 = (box.max[axis] - origin) / direction;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            distance = enter;
            return enter <= exit && enter >= 0f;
        }
    }

    public struct RaycastHit
    {
        private readonly Collider m_Collider;
        private readonly Vector3 m_Point;
        private readonly float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Distance = distance;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }

        public float distance
        {
            get { return m_Distance; }
        }
    }

    /// <summary>What OnCollisionEnter receives: the other side of the contact.</summary>
    public class Collision
    {
        private readonly Collider m_Collider;
        private readonly Rigidbody m_Body;

        internal Collision(Collider other)
        {
            m_Collider = other;
            m_Body = other.attachedRigidbody;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        /// <summary>The other rigidbody's object, or the other collider's when it has none.</summary>
        public GameObject gameObject
        {
            get { return m_Body != null ? m_Body.gameObject : m_Collider.gameObject; }
        }
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { m_Mask = intVal };
        }
    }
}
