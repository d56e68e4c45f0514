/*
 * At wake, deactivates the object when width divided by height reaches 1.9 or more.
 */
using UnityEngine;

namespace GaldaRix.GameObjects.Components
{
    public class DisableOnWideScreen : MonoBehaviour {
        void Awake() {
            float screenAspect = (float)Screen.width / (float)Screen.height;
            gameObject.SetActive(screenAspect < 1.9f);
        }
    }
}
