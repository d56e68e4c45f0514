namespace GameFramework.GameObjects.Components.FauxGravity
{
    using UnityEngine;

    /// <summary>
    /// The planet: a sphere round this object's position that keeps faux gravity bodies on its
    /// surface, their up along the surface normal.
    /// </summary>
    public class FauxGravityAttractor : Singleton<FauxGravityAttractor>
    {
        [SerializeField]
        [Tooltip("Radius of the planet's surface")]
        private float _radius;

        /// <summary>
        /// Radius of the planet's surface; the centre is this object's position.
        /// </summary>
        public float Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        /// <summary>
        /// Makes the object a faux gravity body (adding a FauxGravityBody if it has none) held at the
        /// given height above the surface. Its rigidbody (the given one, or the object's own) no
        /// longer uses engine gravity and, if asked, no longer rotates by physics.
        /// </summary>
        public static void SetAsFauxGravityBody(GameObject body, Rigidbody rb = null, bool bodyFreezeRotation = false, float height = 0f)
        {
            if (rb == null)
            {
                rb = body.GetComponent<Rigidbody>();
            }
            if (rb != null)
            {
                rb.useGravity = false;
                if (bodyFreezeRotation)
                {
                    rb.constraints = RigidbodyConstraints.FreezeRotation;
                }
            }
            var fauxGravityBody = body.GetComponent<FauxGravityBody>();
            if (fauxGravityBody == null)
            {
                fauxGravityBody = body.AddComponent<FauxGravityBody>();
            }
            fauxGravityBody.HoveringHeight = height;
            fauxGravityBody.enabled = true;
        }

        /// <summary>
        /// Puts the body on the sphere at the given height above the surface, its up turned to the
        /// surface normal and its heading kept.
        /// </summary>
        public void Attract(Transform body, float height)
        {
            var up = (body.position - transform.position).normalized;
            if (up == Vector3.zero)
            {
                return;
            }
            body.position = transform.position + up * (Radius + height);
            body.rotation = Quaternion.FromToRotation(body.up, up) * body.rotation;
        }
    }
}
