/*
 * Counts a slider down from full to empty over a given number of seconds under a localised
 * caption, then hides both. Show resets the timer and reveals them. Update advances the countdown
 * only while the slider's object is active, so visibility doubles as the running state.
 */
using GameFramework.GameObjects.Components;
using GameFramework.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.UI.Other.Components
{
    /// <summary>
    /// 时间进度条: a bar that runs down for a duration under a localised label, then hides.
    /// </summary>
    public class ShowTimeProgressBar : Singleton<ShowTimeProgressBar>
    {
        [SerializeField]
        [Tooltip("进度条（剩余时间）")]
        private Slider _progressBar;

        [SerializeField]
        [Tooltip("进度条文字")]
        private Text _informationText;

        private float duration;
        private float timer;

        public Slider ProgressBar { get => _progressBar; set => _progressBar = value; }

        public Text InformationText { get => _informationText; set => _informationText = value; }

        protected override void GameSetup()
        {
            SetVisible(false);
        }

        /// <summary>
        /// 显示进度条
        /// </summary>
        /// <param name="duration">持续时间（秒）</param>
        /// <param name="informationKey">文字内容的本地化键</param>
        public void Show(float duration, string informationKey)
        {
            this.duration = duration;
            timer = 0f;
            InformationText.text = GlobalLocalisation.GetText(informationKey);
            ProgressBar.value = 1f;
            SetVisible(true);
        }

        private void SetVisible(bool visible)
        {
            ProgressBar.gameObject.SetActive(visible);
            InformationText.gameObject.SetActive(visible);
        }

        private void Update()
        {
            // A bar hidden by other code stops counting here, because activeSelf is the running
            // flag.
            if (!ProgressBar.gameObject.activeSelf)
            {
                return;
            }
            timer += Time.deltaTime;
            // The value falls linearly: with a duration of 5, after 2 seconds it is 1 - 2/5 = 0.6.
            // The last frame can push it below zero just before hiding, and the slider's range
            // clamps that.
            ProgressBar.value = 1f - timer / duration;
            if (timer >= duration)
            {
                SetVisible(false);
            }
        }
    }
}
