using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using UnityEngine;


namespace GameFramework.Audio.Components
{
    /// <summary>
    /// Cross-fades the GameManager background AudioSource: it fades the current clip out, swaps in
    /// the target clip and fades it back in. At most one of the two fade flags is set at a time.
    /// </summary>
    public class BackgroundMusickSwitcher : MonoBehaviour
    {
        private static BackgroundMusickSwitcher _instance;

        public static BackgroundMusickSwitcher Instance
        {
            get
            {
                // Created on first access and kept across scene loads. Use IsActive to check for
                // it without creating one.
                if (_instance == null)
                {
                    var obj = new GameObject("~BGMSwitcher");
                    _instance = obj.AddComponent<BackgroundMusickSwitcher>();
                    DontDestroyOnLoad(obj);
                }

                return _instance;
            }
        }

        public static bool IsActive
        {
            get { return _instance != null; }
        }

        private AudioClip defaultBackgroundMusic;
        private const float volumeIncreaseSpeed = 0.5f;
        private const float volumeDecreaseSpeed = 0.5f;
        private AudioClip targetAudioClip;
        private bool isVolumeIncreasing = false;
        private bool isVolumeDecreasing = false;
        private float increaseFadeVelocity;
        private float decreaseFadeVelocity;

        private void Awake()
        {
            // The default clip is read once, as the switcher is created. Later changes to the
            // GameManager clip are not picked up.
            defaultBackgroundMusic = GameManager.Instance.BackGroundAudioSource.clip;
        }

        /// <summary>
        /// Plays the background music clip based on the state of the current one, provided it is different from the one that's currently playing.
        /// </summary>
        /// <param name="audioClip"></param>
        public void Play(AudioClip audioClip = null)
        {
            if (GameManager.Instance.BackGroundAudioSource == null)
                return;


            // While something plays, only a different non-null clip has an effect. A null clip or
            // the same clip leaves playback as it is.
            if (GameManager.Instance.BackGroundAudioSource.isPlaying) // already playing some bgmusic
            {
                // if the given clip is not the same as the one that's playing switch clips by lowering the volume of the current track
                if (audioClip != null && audioClip != GameManager.Instance.BackGroundAudioSource.clip)
                {
                    // The clip swap happens in Update once the fade-out reaches silence.
                    targetAudioClip = audioClip;
                    isVolumeIncreasing = false;
                    isVolumeDecreasing = true;
                }
            }
            else // no bg music was playing
            {
                // the given clip is null? use the default value, either way it's not null
                if (audioClip == null)
                    audioClip = defaultBackgroundMusic;

                // null audioclip given and no default and no current clip set? consider it no clip set and just return
                if (audioClip == null && GameManager.Instance.BackGroundAudioSource.clip == null)
                    return;

                // if given clip is valid. set the clip
                if (audioClip != null && GameManager.Instance.BackGroundAudioSource.clip != audioClip)
                    GameManager.Instance.BackGroundAudioSource.clip = audioClip; // set clip
                                                                                 // play the clip
                GameManager.Instance.BackGroundAudioSource.volume = 0f;
                // Starts from silence and fades in. With no clip given, the default clip is
                // played, or else the clip already on the source.
                GameManager.Instance.BackGroundAudioSource.Play();

                isVolumeDecreasing = false;
                isVolumeIncreasing = true;
            }
        }

        /// <summary>
        /// Plays the default background music determined by the value of defaultBackgroundMusic.
        /// </summary>
        /// <param name="stopIfEmptyDefault">If set to <c>false</c> [stop if empty default].</param>
        public void PlayDefault(bool stopIfEmptyDefault = true)
        {
            if (!stopIfEmptyDefault || defaultBackgroundMusic != null)
                Play(defaultBackgroundMusic);
            else
                // there's no track to play at all, stop playing any music if any and just return
                Stop(false);
        }

        /// <summary>
        /// Stops the clip being played with the option of decreasing the volume gracefully.
        /// </summary>
        /// <param name="immediately">If set to true it will stop the background music clip imediately, or else it will decrease the volume gracefully. <c>true</c> if immediately.</param>
        public void Stop(bool immediately = false)
        {
            // An idle source is left alone, so a fade-out is never started on silence.
            if (GameManager.Instance.BackGroundAudioSource == null || !GameManager.Instance.BackGroundAudioSource.isPlaying)
                return;

            if (immediately)
            {
                GameManager.Instance.BackGroundAudioSource.Stop();
                // A fade in progress and its queued clip end too, so the music stays stopped.
                isVolumeIncreasing = false;
                isVolumeDecreasing = false;
                targetAudioClip = null;
            }
            else
            {
                isVolumeIncreasing = false;
                isVolumeDecreasing = true;
                // Cleared so the fade-out ends in silence instead of starting a queued clip.
                targetAudioClip = null;
            }
        }

        private void Update()
        {
            if (isVolumeIncreasing && GameManager.Instance.BackGroundAudioSource != null)
            {
                // A max speed of 1 caps the change at 1 volume unit per second, so a full fade
                // takes at least 1 s. Each direction keeps its own velocity.
                GameManager.Instance.BackGroundAudioSource.volume = Mathf.SmoothDamp(GameManager.Instance.BackGroundAudioSource.volume, 1f, ref increaseFadeVelocity, volumeIncreaseSpeed, 1f);
                // SmoothDamp only approaches its target, so the volume is snapped once it is
                // within 0.01 of it.
                if (GameManager.Instance.BackGroundAudioSource.volume > 0.99f)
                {
                    GameManager.Instance.BackGroundAudioSource.volume = 1;
                    isVolumeIncreasing = false;
                }
            }
            else if (isVolumeDecreasing && GameManager.Instance.BackGroundAudioSource != null)
            {
                GameManager.Instance.BackGroundAudioSource.volume = Mathf.SmoothDamp(GameManager.Instance.BackGroundAudioSource.volume, 0f, ref decreaseFadeVelocity, volumeDecreaseSpeed, 1f);
                if (GameManager.Instance.BackGroundAudioSource.volume < 0.01f)
                {
                    GameManager.Instance.BackGroundAudioSource.volume = 0f;
                    GameManager.Instance.BackGroundAudioSource.Stop();
                    isVolumeDecreasing = false;

                    // if a new replacement clip is set play it
                    if (targetAudioClip != null)
                    {
                        // The new clip starts at volume 0, where the fade-out left it.
                        GameManager.Instance.BackGroundAudioSource.clip = targetAudioClip;
                        GameManager.Instance.BackGroundAudioSource.Play();
                        isVolumeIncreasing = true;
                    }
                }
            }
        }
    }
}
