// Stand-in for the Unity engine: ParticleSystem. It keeps whether it plays and its timings (main
// module: duration and start lifetime), and draws nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private float m_StartLifetime = 5f;
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>The main module's settings, written through to the system as in Unity.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>How long the system emits, in seconds.</summary>
            public float duration
            {
                get { return system.m_Duration; }
                set { system.m_Duration = value; }
            }

            /// <summary>How long each particle lives, in seconds.</summary>
            public float startLifetimeMultiplier
            {
                get { return system.m_StartLifetime; }
                set { system.m_StartLifetime = value; }
            }
        }
    }
}
