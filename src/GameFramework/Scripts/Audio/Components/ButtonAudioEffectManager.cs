/*
 * At Start, every Button under each scene root, including inactive ones, gets a click listener
 * that plays EffectClip through GameManager. Buttons that carry their own
 * OnButtonClickPlayerEffectAudio component are skipped.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.UI.Buttons.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GameFramework.Scripts.Audio.Components
{
    /// <summary>
    /// 该组件挂载到全局管理器GameManager上，用于将音效片段播放到所有的按钮上（除非按钮被单独分配有音效）
    /// </summary>
    [AddComponentMenu("Game Framework/Audio/ButtonAudioEffectManager")]
    public class ButtonAudioEffectManager : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("按钮被点击时声音片段（全局默认）")]
        private AudioClip _audioClip;

        public AudioClip EffectClip
        {
            get { return _audioClip; }
            set { _audioClip = value; }
        }

        private void Start()
        {
            // When no clip is set at Start, no listeners are added, and setting a clip later does
            // not attach any.
            if (EffectClip == null)
                return;

            // Only root transforms are used, so each button is reached once. Roots found here must
            // be active, and buttons created after Start get no listener.
            Transform[] objs = FindObjectsOfType<Transform>();
            foreach (Transform obj in objs)
            {
                if (obj.parent != null)
                    continue;

                Button[] buttons = obj.GetComponentsInChildren<Button>(true);
                foreach (Button button in buttons)
                {
                    if (button.gameObject.GetComponent<OnButtonClickPlayerEffectAudio>() == null)
                    {
                        button.onClick.AddListener(PlayEffect);
                    }
                }
            }
        }

        private void PlayEffect()
        {

            // The clip is checked again at click time, so setting EffectClip to null later
            // silences buttons that were already registered.
            if (GameManager.IsActive && EffectClip != null)
                GameManager.Instance.PlayEffect(EffectClip);
        }
    }
}
