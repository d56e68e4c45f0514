using GameFramework.GameObjects.Components;
using UnityEngine;

namespace GameFramework.Audio.Components
{
    /// <summary>
    /// This class allows you to replace the default background music in the scene just by adding this component to a gameObject and setting up a background music clip.
    /// </summary>
    [AddComponentMenu("Game Framework/Audio/BackgroundMusicManager")]
    public class BackgroundMusicManager : MonoBehaviour
    {
        /// <summary>
        /// List of possible actions that can be taken by this BackgroundMusicManager
        /// </summary>
        public enum ModeType { None, Play, Restore, Stop }            // types of actions to take on turn on and off

	    [Tooltip("启用此组件时，要替换的背景音乐片段文件（如果不设置则使用 GameManager 上的默认背景音乐）")]  
        public AudioClip BackgroundMusic;         // clip to play when this component is enabled

	    [Tooltip("启用此组件时要采取的操作类型")]  
        public ModeType Enable = ModeType.Play;           // mode to use on enable
	
	    [Tooltip("禁用此组件时要采取的操作类型")]  
        public ModeType Disable = ModeType.Restore;          // mode to use on disable



        /// <summary>
        /// Instance creates the switcher if needed. ModeType.None takes no action.
        /// </summary>
        void OnEnable()
        {
            if (Enable == ModeType.Play)
            {
                BackgroundMusickSwitcher.Instance.Play(BackgroundMusic);
            }
            else if (Enable == ModeType.Restore)
            {
                // Restore stops the music when there is no default clip.
                BackgroundMusickSwitcher.Instance.PlayDefault(true);
            }
            else if (Enable == ModeType.Stop)
            {
                BackgroundMusickSwitcher.Instance.Stop();
            }
        }

        void OnDisable()
        {
            // IsActive is checked instead of Instance, so disabling during teardown never creates
            // a new switcher object.
            if (!BackgroundMusickSwitcher.IsActive)
                return;

            if (Disable == ModeType.Play)
            {
                BackgroundMusickSwitcher.Instance.Play(BackgroundMusic);
            }
            else if (Disable == ModeType.Restore)
            {
                BackgroundMusickSwitcher.Instance.PlayDefault(true);
            }

            else if (Disable == ModeType.Stop)
            {
                BackgroundMusickSwitcher.Instance.Stop();
            }
        }
    }
}
