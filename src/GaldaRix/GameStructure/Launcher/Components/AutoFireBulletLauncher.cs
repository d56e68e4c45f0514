/*
 * Bullet launcher that fires on every frame while IsFiring holds, aiming its bullets at the damage
 * target chosen in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GaldaRix.GameStructure.Launcher.Components
{
    public class AutoFireBulletLauncher : DefaultBulletLauncher
    {        
        [Tooltip("子弹攻击对象")]
        public DamageTargetType damageTarget = DamageTargetType.Monster;
        [Tooltip("是否立即开始射击")]
        public bool autoStart = false;
        private bool _isFiring;
        private bool _stopped;
        /// <summary>
        /// Before any set, autoStart decides. Setting false marks the launcher stopped, which
        /// overrides autoStart, and setting true clears that stop.
        /// </summary>
        public bool IsFiring
        {
            get
            {
                if (_stopped)
                {
                    return false;
                }
                else
                {
                    return _isFiring || autoStart;
                }
            }
            set { _isFiring = value; _stopped = !_isFiring; }
        }
        protected override void GameSetup()
        {
            DamageTarget = damageTarget;
        }

        void Update()
        {
            if (IsFiring)
            {
                Fire(0f, true);
            }
        }
    }
}
