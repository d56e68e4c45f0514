// Stand-in for the Unity engine: Rigidbody. At each physics step a body moves to the place given
// by MovePosition, or else (when not kinematic) by its velocity; there is no gravity and no
// collision response (the scripts move their bodies themselves).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private RigidbodyConstraints m_Constraints;
        private Vector3 currentVelocity;
        private Vector3? targetPosition;

        public Vector3 velocity
        {
            get { return currentVelocity; }
            set { currentVelocity = value; }
        }

        /// <summary>A kinematic body is moved only by MovePosition.</summary>
        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        /// <summary>The body's position; a MovePosition takes effect at the next physics step.</summary>
        public Vector3 position
        {
            get { return transform.position; }
        }

        public void MovePosition(Vector3 position)
        {
            targetPosition = position;
        }

        /// <summary>The body's move in one physics step.</summary>
        internal void Step(float deltaTime)
        {
            if (targetPosition.HasValue)
            {
                transform.position = targetPosition.Value;
                targetPosition = null;
            }
            else if (!m_IsKinematic && currentVelocity != Vector3.zero)
            {
                transform.position += currentVelocity * deltaTime;
            }
        }
    }
}
