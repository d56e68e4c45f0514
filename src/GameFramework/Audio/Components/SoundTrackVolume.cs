/*
 * When a collider on one of the selected layers enters this trigger, the parent SoundTrack
 * receives this object's name through PushTrack, and PopTrack runs when it leaves.
 */
using UnityEngine;

namespace GameFramework.Audio.Components
{
    public class SoundTrackVolume : MonoBehaviour
    {
        public LayerMask layers;

        private SoundTrack soundTrack;

        void OnEnable()
        {
            soundTrack = GetComponentInParent<SoundTrack>();
        }

        void OnTriggerEnter(Collider other)
        {
            // For example, layer 8 tests bit value 256 of the mask.
            if ((layers.value & (1 << other.gameObject.layer)) != 0)
            {
                soundTrack.PushTrack(name);
            }
        }

        void OnTriggerExit(Collider other)
        {
            if ((layers.value & (1 << other.gameObject.layer)) != 0)
            {
                soundTrack.PopTrack();
            }
        }
    }
}
