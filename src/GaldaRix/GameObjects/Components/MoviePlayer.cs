/*
 * Plays a configured video clip on this object's own renderer material, with sound through its
 * AudioSource, and toggles pause and play when the Jump button is pressed. GameSetup wires the
 * VideoPlayer once, and Update only flips its state.
 */
using GameFramework.GameObjects.Components;
using UnityEngine;
using UnityEngine.Video;

namespace GaldaRix.GameObjects.Components
{
    [RequireComponent(typeof(VideoPlayer))]
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(Renderer))]
    public class MoviePlayer : Singleton<MoviePlayer>
    {
        [SerializeField] private VideoClip _videoClip;
        private VideoPlayer _videoPlayer;
        private AudioSource _audioSource;

        protected override void GameSetup()
        {
            base.GameSetup();

            _videoPlayer = GetComponent<VideoPlayer>();
            _audioSource = GetComponent<AudioSource>();

            // Playback waits for the Jump button, since auto-play is turned off here.
            _videoPlayer.playOnAwake = false;
            _videoPlayer.clip = _videoClip;
            _videoPlayer.renderMode = VideoRenderMode.MaterialOverride;
            _videoPlayer.targetMaterialRenderer = GetComponent<Renderer>();
            // Video frames replace the _MainTex texture of the Renderer's material rather than
            // drawing to a camera or render texture.
            _videoPlayer.targetMaterialProperty = "_MainTex";
            _videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            _videoPlayer.SetTargetAudioSource(0, _audioSource);
        }

        void Update()
        {
            if (Input.GetButtonDown("Jump"))
            {
                if (_videoPlayer.isPlaying)
                {
                    _videoPlayer.Pause();
                }
                else
                {
                    _videoPlayer.Play();
                }
            }
        }
    }
}
