/*
 * Keeps a UI image over the object's screen position. Start caches the size of a child canvas, and
 * Update converts the object's viewport point into canvas coordinates and eases the image toward
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.GameStructure.Players.Components
{
    public class PlayerHealthBar : MonoBehaviour
    {
        public Image imageHealthBar;
        public float followSpeed = 1.0f;

        private Vector2 canvasSizeDelta;
        private Vector3 uiOffset;
        private bool found = false;

        /// <summary>
        /// 玩家角色血条
        /// </summary>
        void Start()
        {
            Canvas canvas = GetComponentInChildren<Canvas>();
            if (canvas != null)
            {
                this.canvasSizeDelta = canvas.GetComponent<RectTransform>().sizeDelta;
                // Half the canvas size re-centres the coordinates: on an 800x600 canvas, viewport
                // (0.75, 0.5) gives (600, 300) minus (400, 300), which is (200, 0).
                this.uiOffset = new Vector3(canvasSizeDelta.x / 2f, canvasSizeDelta.y / 2f, 0);
                this.found = true;
            }       
        }

        /// <summary>
        /// 玩家血条跟随玩家
        /// </summary>
        void Update()
        {
            if(!found || imageHealthBar == null)
            {
                return;
            }
            
            Vector3 ViewportPosition = Camera.main.WorldToViewportPoint(transform.position);
            Vector3 Position = new Vector3(canvasSizeDelta.x * ViewportPosition.x,
                                            canvasSizeDelta.y * ViewportPosition.y, 
                                            0);

            // The blend factor is followSpeed*10*deltaTime, about 0.17 per frame at 60 fps; a
            // factor of 1 or more snaps the image to the target.
            imageHealthBar.transform.localPosition = Vector3.Lerp(imageHealthBar.transform.localPosition, Position - uiOffset, followSpeed * 10 * Time.deltaTime);
        }
    }
}
