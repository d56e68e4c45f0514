/*
 * Lets a pointer drag spin Target about the world Y axis. Pointer down records the starting
 * rotation and mouse position, each drag sets the yaw from them, and pointer up ends the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameFramework.Display.Placement.Components
{
    public class MouseRotation : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        public Transform Target;
        public float StartYAngle = 140f;

        private Quaternion startRotation;
        private Vector3 startPosition;
        private bool started;

        void Awake()
        {
            if (Target == null)
                Target = transform;
        }

        void Start()
        {
            Rotate(StartYAngle);
        }

        /// <summary>
        /// The whole rotation is replaced, so any X or Z tilt on Target is lost.
        /// </summary>
        private void Rotate(float angle)
        {
            Target.rotation = Quaternion.Euler(0f, angle, 0f);
        }

        #region IDragHandler Interface
        public void OnPointerDown(PointerEventData eventData)
        {
            startRotation = Target.rotation;
            startPosition = Input.mousePosition;
            started = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!started)
                return;

            // The yaw changes by one degree per screen pixel: dragging from x=500 to x=460 adds 40
            // degrees.
            var diffInScreenX = startPosition.x - Input.mousePosition.x;
            Rotate(startRotation.eulerAngles.y + diffInScreenX);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            started = false;
        }
        #endregion
    }
}
