// Replacement for the BeautifulTransitions asset: ShakeCamera, written from its callers in this repository.
namespace BeautifulTransitions.Scripts.Shake.Components
{
    using UnityEngine;

    /// <summary>
    /// Shakes this object (the camera) by a random offset within a range for a duration: at full
    /// strength until decayStart (a fraction of the duration), then fading to nothing. The offset
    /// is added to whatever else moves the object and taken off again at the end.
    /// </summary>
    public class ShakeCamera : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Seconds that Shake() lasts")]
        private float _duration = 0.5f;

        [SerializeField]
        [Tooltip("The largest offset of Shake() on each axis")]
        private Vector3 _range = new Vector3(0.2f, 0.2f, 0f);

        [SerializeField]
        [Tooltip("Fraction of the duration after which Shake() fades out")]
        private float _decayStart = 0.5f;

        private float shakeDuration;
        private Vector3 shakeRange;
        private float shakeDecayStart;
        private float shakeTime;
        private Vector3 offset;

        public static ShakeCamera Instance { get; private set; }

        public static bool IsActive
        {
            get { return Instance != null; }
        }

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public Vector3 Range
        {
            get { return _range; }
            set { _range = value; }
        }

        public float DecayStart
        {
            get { return _decayStart; }
            set { _decayStart = value; }
        }

        private bool IsShaking
        {
            get { return shakeTime < shakeDuration; }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void Shake()
        {
            Shake(Duration, Range, DecayStart);
        }

        public void Shake(float duration, Vector3 range, float decayStart)
        {
            shakeDuration = duration;
            shakeRange = range;
            shakeDecayStart = decayStart;
            shakeTime = 0f;
        }

        private void Update()
        {
            if (!IsShaking && offset == Vector3.zero)
            {
                return;
            }
            shakeTime += Time.deltaTime;
            var newOffset = Vector3.zero;
            if (IsShaking)
            {
                var progress = shakeTime / shakeDuration;
                var strength = progress <= shakeDecayStart ? 1f : 1f - (progress - shakeDecayStart) / (1f - shakeDecayStart);
                newOffset = Vector3.Scale(shakeRange, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))) * strength;
            }
            transform.localPosition += newOffset - offset;
            offset = newOffset;
        }
    }
}
