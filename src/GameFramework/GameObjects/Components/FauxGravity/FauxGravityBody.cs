namespace GameFramework.GameObjects.Components.FauxGravity
{
    using UnityEngine;

    /// <summary>
    /// A body kept on the planet (FauxGravityAttractor) at a hovering height, standing along the
    /// surface normal. It is placed in Update, after the frame's physics steps, so the next
    /// MovePosition starts from the surface.
    /// </summary>
    public class FauxGravityBody : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Height above the planet's surface")]
        private float _hoveringHeight;

        /// <summary>
        /// Height above the planet's surface.
        /// </summary>
        public float HoveringHeight
        {
            get { return _hoveringHeight; }
            set { _hoveringHeight = value; }
        }

        /// <summary>
        /// Holds the body at the height of the given point above the surface (bullets fly at the
        /// height of their launcher).
        /// </summary>
        public void UpdateHoveringHeight(Vector3 point)
        {
            if (FauxGravityAttractor.IsActive)
            {
                var attractor = FauxGravityAttractor.Instance;
                HoveringHeight = Vector3.Distance(point, attractor.transform.position) - attractor.Radius;
            }
        }

        private void Update()
        {
            if (FauxGravityAttractor.IsActive)
            {
                FauxGravityAttractor.Instance.Attract(transform, HoveringHeight);
            }
        }
    }
}
