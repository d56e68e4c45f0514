/*
 * On each health message with health at or below zero, takes one life and queues a death message.
 * If lives remain, it pauses the level and runs two timed phases in Update. After
 * PlayerReliveSeconds, health is set to 1 and a relive message is queued. After ResumeLevelSeconds
 * more, the level resumes. With no lives left, nothing is paused or revived.
 */
namespace GameFramework.GameStructure.Players.Components
{
    using GameFramework.GameObjects.Components;
    using GameFramework.GameStructure.Levels;
    using GameFramework.Messaging.Components.AbstractClasses;
    using Messages;
    using UnityEngine;

    [AddComponentMenu("Game Framework/GameStructure/Players/PlayerDecreaseLives")]
    public class PlayerDecreaseLives : RunOnMessage<HealthChangedMessage>
    {
        [SerializeField, Tooltip("当玩家死亡时，如果还有剩余命数，等待多长时间（秒）之后重生。")]
        private float _playerReliveSeconds = 3;
        public float PlayerReliveSeconds
        {
            get { return _playerReliveSeconds; }
            set { _playerReliveSeconds = value; }
        }

        [SerializeField, Tooltip("当玩家重生之后，等待多长时间（秒）关卡回复运行状态。")]
        private float _resumeLevelSeconds = 1;
        public float ResumeLevelSeconds
        {
            get { return _resumeLevelSeconds; }
            set { _resumeLevelSeconds = value; }
        }

        /// <summary>
        /// True while waiting to revive. It is cleared when the revive phase ends and delayResume
        /// takes over.
        /// </summary>
        private bool delayStarted;

        private bool delayResume;

        /// <summary>
        /// Shared by both phases and reset to 0 at each phase change.
        /// </summary>
        private float timer;

        public override bool RunMethod(HealthChangedMessage message)
        {
            if (message.NewHealth <= 0)
            {
                GameManager.Instance.Player.Lives--;

                GameManager.SafeQueueMessage(new PlayerDeathMessage());

                if (GameManager.Instance.Player.Lives > 0)
                {
                    // 暂停游戏，将等待在 Update() 中恢复
                    LevelManager.Instance.PauseLevel(false, 1);

                    delayStarted = true;
                    timer = 0;
                }
            }

            // Returns true whether or not a life was taken.
            return true;
        }

        private void Update()
        {
            if (delayStarted)
            {
                timer += Time.deltaTime;

                if (timer >= PlayerReliveSeconds)
                {
                    delayStarted = false;
                    delayResume = true;
                    timer = 0;

                    GameManager.Instance.Player.Health = 1;

                    GameManager.SafeQueueMessage(new PlayerReliveMessage());
                }
            }

            // Runs in the same frame the revive phase ends, so the resume wait starts counting
            // immediately.
            if (delayResume)
            {
                timer += Time.deltaTime;

                if (timer >= ResumeLevelSeconds)
                {
                    delayResume = false;

                    // do not put this code in "delayStarted", others game actions have paused this
                    LevelManager.Instance.ResumeLevel();
                }
            }
        }
    }
}
