// Stand-in for the Unity engine: UnityEngine.Video. The player keeps its settings and whether it
// plays, and shows nothing.
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane,
        CameraNearPlane,
        RenderTexture,
        MaterialOverride,
        APIOnly
    }

    public enum VideoAudioOutputMode
    {
        None,
        AudioSource,
        Direct,
        APIOnly
    }

    public sealed class VideoClip : Object
    {
    }

    public sealed class VideoPlayer : Behaviour
    {
        [SerializeField] private VideoClip m_Clip;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private VideoRenderMode m_RenderMode;
        [SerializeField] private Renderer m_TargetMaterialRenderer;
        [SerializeField] private string m_TargetMaterialProperty;
        [SerializeField] private VideoAudioOutputMode m_AudioOutputMode;
        private AudioSource targetAudioSource;
        private bool playing;

        public VideoClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public VideoRenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Renderer targetMaterialRenderer
        {
            get { return m_TargetMaterialRenderer; }
            set { m_TargetMaterialRenderer = value; }
        }

        public string targetMaterialProperty
        {
            get { return m_TargetMaterialProperty; }
            set { m_TargetMaterialProperty = value; }
        }

        public VideoAudioOutputMode audioOutputMode
        {
            get { return m_AudioOutputMode; }
            set { m_AudioOutputMode = value; }
        }

        /// <summary>True from Play until Pause.</summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        /// <summary>
        /// In this stub the track index is ignored and one source is kept for every track, unlike
        /// Unity, which sets the audio source of the track with that index.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            targetAudioSource = source;
        }

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }
    }
}
