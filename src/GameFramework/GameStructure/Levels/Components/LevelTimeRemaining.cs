/*
 * Shows a level timer as mm:ss, or as hh:mm:ss from one hour up. It counts either down from a
 * limit to zero or up from zero to the limit. Start sets the limit, optionally from the selected
 * level's time target, and may hide the object when the limit is zero or less. Each frame the
 * value is recomputed from the level's running seconds, and the text is rewritten only when the
 * whole-second value changes.
 */
namespace GameFramework.GameStructure.Levels.Components
{
    using EditorExtras;
    using GameObjects.Components;
    using UnityEngine;
    using UnityEngine.UI;

    [AddComponentMenu("Game Framework/GameStructure/Levels/LevelTimeRemaining")]
    public class LevelTimeRemaining : MonoBehaviour
    {
        [Tooltip("如果关卡时间限制为零，是否禁用此游戏对象。")]
        public bool DisableIfTimeTargetIsZero = true;

        public enum CounterModeType
        {
            Up,
            Down

        }


        public CounterModeType CounterMode;

        [Tooltip("当前的计数器限制是否应该从当前选择的关卡获取。如果为false，则可以指定自定义值。")]
        public bool LimitFromLevelTimeTarget;
        [Tooltip("计数器的上/下限")]
        [ConditionalHide("LimitFromLevelTimeTarget", Inverse = true)]
        public int Limit;

        public Text Text;

        /// <summary>
        /// The last value drawn; Update compares against it to skip redundant text writes.
        /// </summary>
        private int _lastTimeRemaining;
        private bool _isUpdating;

        void Start()
        {
            if (Text == null)
            {
                Text = GetComponent<Text>();
            }

            if (LimitFromLevelTimeTarget)
            {
                // The level's time target is truncated to whole seconds.
                Limit = (int)GameManager.Instance.Levels.Selected.TimeTarget;
            }

            if (DisableIfTimeTargetIsZero && Limit <= 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                UpdateDisplay();
            }
        }

        void Update()
        {
            if (!_isUpdating)
            {
                UpdateTimeRemainingStart();
            }
        }

        /// <summary>
        /// 立即更新显示
        /// </summary>
        public void UpdateDisplay()
        {
            UpdateTimeRemaining();
        }

        private void UpdateTimeRemainingStart()
        {
            // LevelManager.SecondsRunning ticks over each second, recalc if we need update (optimization)
            var timeRemaining = CalculateTimeRemaining();
            // _isUpdating is set and cleared within this same call, so it never stays set across
            // frames here.
            if (_lastTimeRemaining != timeRemaining)
            {
                _isUpdating = true;
                UpdateTimeRemaining();
                UpdateCompleted();
            }
        }

        private int CalculateTimeRemaining()
        {
            if (CounterMode == CounterModeType.Down)
            {
                // Down mode never shows below zero: Limit 90 at 100 seconds running shows 00:00.
                // Up mode stops at Limit.
                return Mathf.Max(Limit - (int)LevelManager.Instance.SecondsRunning, 0);
            }
            else
            {
                return Mathf.Min((int)LevelManager.Instance.SecondsRunning, Limit);
            }
        }

        public void UpdateTimeRemaining()
        {
            _lastTimeRemaining = CalculateTimeRemaining();

            // Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05; 125
            // seconds shows 02:05.
            int hours = _lastTimeRemaining / 3600;
            int minutes = (_lastTimeRemaining % 3600) / 60;
            int seconds = (_lastTimeRemaining % 3600) % 60;

            if (hours > 0)
            {
                Text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
            }
            else
            {
                Text.text = string.Format("{0:D2}:{1:D2}", minutes, seconds);
            }

        }
        public void UpdateCompleted()
        {
            _isUpdating = false;
        }
    }
}
