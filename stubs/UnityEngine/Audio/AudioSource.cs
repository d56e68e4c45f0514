// Stand-in for the Unity engine: AudioSource. It keeps its clip, volume, pitch, whether it plays and
// the last one-shot clip, and makes no sound.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        private bool playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        /// <summary>0..1, clamped as in Unity.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        /// <summary>True from Play until Stop.</summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>The clip that PlayOneShot last played (the stand-in's record of a sound effect).</summary>
        public AudioClip oneShotClip { get; private set; }

        /// <summary>Plays a clip over the current one (nothing is heard).</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            oneShotClip = clip;
        }
    }
}
