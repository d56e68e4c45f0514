// Replacement for the Game Framework asset: FixedRotation, written from its callers in this repository.
namespace GameFramework.Display.Placement.Components
{
    using UnityEngine;

    /// <summary>While enabled, the object keeps facing the main camera.</summary>
    public class FixedRotation : MonoBehaviour
    {
        private void LateUpdate()
        {
            var camera = Camera.main;
            if (camera != null)
            {
                transform.rotation = Quaternion.LookRotation(camera.transform.position - transform.position);
            }
        }
    }
}
