/*
 * Plays an effect clip through the GameManager when the attached button is clicked.
 */
namespace GameFramework.UI.Buttons.Components
{
    using GameFramework.GameStructure;
    using GameFramework.UI.Buttons.Components.AbstractClasses;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    [AddComponentMenu("Game Framework/UI/Buttons/OnButtonClickPlayerEffectAudio")]
    public class OnButtonClickPlayerEffectAudio : OnButtonClick
    {
        [Tooltip("按钮被点击时播放的声音片段")]
        [SerializeField] private AudioClip _audioClip;

        public AudioClip EffectClip { get => _audioClip; set => _audioClip = value; }

        public override void OnClick()
        {
            // Does nothing when no GameManager is active or no clip is assigned, so the button can
            // be used in scenes without a GameManager.
            if (GameManager.IsActive && EffectClip != null)
            {
                GameManager.Instance.PlayEffect(EffectClip, 1f, 1f);
            }
        }
    }
}
