/*
 * Plays a given video clip onto a renderer under a title text. GameSetup configures the required
 * VideoPlayer to draw frames into the screen renderer's material and send sound through the
 * required AudioSource, then hides screen and title. Show sets the title and clip, reveals both
 * and plays. Hide pauses and hides them again.
 */
using GameFramework.GameObjects.Components;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace GaldaRix.UI.Dialogs.Components
{
    /// <summary>
    /// 武器预览视频播放器: like MoviePlayer, a VideoPlayer that plays a clip into a renderer, here a
    /// launcher's video under its name; Hide stops it.
    /// </summary>
    [RequireComponent(typeof(VideoPlayer))]
    [RequireComponent(typeof(AudioSource))]
    public class GaldaRixVideoPlayer : Singleton<GaldaRixVideoPlayer>
    {
        [SerializeField]
        [Tooltip("播放视频的渲染器")]
        private Renderer _screen;

        [SerializeField]
        [Tooltip("视频标题")]
        private Text _title;

        private VideoPlayer _videoPlayer;

        public Renderer Screen { get => _screen; set => _screen = value; }

        public Text Title { get => _title; set => _title = value; }

        protected override void GameSetup()
        {
            base.GameSetup();
            _videoPlayer = GetComponent<VideoPlayer>();
            _videoPlayer.playOnAwake = false;
            // MaterialOverride writes frames into the _MainTex texture of Screen's material.
            // Screen is read only here, so it must be assigned before GameSetup; assigning it
            // later does not reach the player.
            _videoPlayer.renderMode = VideoRenderMode.MaterialOverride;
            _videoPlayer.targetMaterialRenderer = Screen;
            _videoPlayer.targetMaterialProperty = "_MainTex";
            _videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            // Audio track 0 is routed to this object's AudioSource, which RequireComponent ensures
            // exists.
            _videoPlayer.SetTargetAudioSource(0, GetComponent<AudioSource>());
            SetVisible(false);
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        /// <param name="clip">视频片段</param>
        /// <param name="title">视频标题</param>
        public void Show(VideoClip clip, string title)
        {
            Title.text = title;
            _videoPlayer.clip = clip;
            SetVisible(true);
            _videoPlayer.Play();
        }

        /// <summary>
        /// 关闭视频
        /// </summary>
        public void Hide()
        {
            // Pause rather than Stop keeps the clip assigned. Show always sets the clip again
            // before playing.
            _videoPlayer.Pause();
            SetVisible(false);
        }

        private void SetVisible(bool visible)
        {
            Screen.gameObject.SetActive(visible);
            Title.gameObject.SetActive(visible);
        }
    }
}
