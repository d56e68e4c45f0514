// Replacement for the Game Framework asset: LevelManager, written from its callers in this repository.
namespace GameFramework.GameStructure.Levels
{
    using GameObjects.Components;
    using ObjectModel;
    using UI.Dialogs.Components;
    using UnityEngine;

    /// <summary>
    /// The level being played (the selected one): started, paused (with a time scale) and resumed; it
    /// counts the seconds it runs.
    /// </summary>
    public class LevelManager : Singleton<LevelManager>
    {
        [SerializeField, Tooltip("Seconds from the level's end to the game over dialog.")]
        private float _showGameOverDialogDelay = 1f;

        private float timeScaleBeforePause = 1f;

        public float ShowGameOverDialogDelay
        {
            get { return _showGameOverDialogDelay; }
            set { _showGameOverDialogDelay = value; }
        }

        public Level Level { get; private set; }

        public bool IsLevelStarted { get; private set; }

        public bool IsLevelRunning { get; private set; }

        public float SecondsRunning { get; private set; }

        protected override void GameSetup()
        {
            base.GameSetup();
            Level = GameManager.Instance.Levels.Selected;
        }

        public void StartLevel()
        {
            IsLevelStarted = true;
            IsLevelRunning = true;
            SecondsRunning = 0f;
            Level.Coins = 0;
        }

        /// <summary>Stops the level's clock and sets the time scale; the pause window opens when asked.</summary>
        public void PauseLevel(bool showPauseWindow, float timeScale)
        {
            IsLevelRunning = false;
            timeScaleBeforePause = Time.timeScale;
            Time.timeScale = timeScale;
            if (showPauseWindow && PauseWindow.IsActive)
            {
                PauseWindow.Instance.Show();
            }
        }

        public void ResumeLevel()
        {
            Time.timeScale = timeScaleBeforePause;
            IsLevelRunning = true;
        }

        private void Update()
        {
            if (IsLevelRunning)
            {
                SecondsRunning += Time.deltaTime;
            }
        }
    }
}
