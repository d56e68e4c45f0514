// Stand-in for the Unity engine: Camera, a plain perspective projection on the fixed screen
// (Screen.width x Screen.height). It draws nothing.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// No public property exposes this field or the near clip plane here, unlike Unity's
        /// fieldOfView and nearClipPlane.
        /// </summary>
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private bool m_AllowHDR = true;

        /// <summary>The enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public bool allowHDR
        {
            get { return m_AllowHDR; }
            set { m_AllowHDR = value; }
        }

        public float aspect
        {
            // Always the whole screen's ratio and read-only, unlike Unity, where aspect can be set
            // and follows the camera's viewport.
            get { return (float)Screen.width / Screen.height; }
        }

        private float HalfHeight
        {
            get { return Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var depth = local.z == 0f ? 1e-6f : local.z;
            return new Vector3((local.x / (depth * HalfHeight * aspect) + 1f) * 0.5f, (local.y / (depth * HalfHeight) + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * position.z * HalfHeight * aspect, (position.y / Screen.height * 2f - 1f) * position.z * HalfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }
}
