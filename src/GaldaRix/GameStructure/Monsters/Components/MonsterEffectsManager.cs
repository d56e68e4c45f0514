/*
 * Adds monster-specific effects on top of ShaderTargeter. It passes the end of the spawn effect to
 * MonsterController so the monster can move, and it plays death audio and a death effect before
 * the base death handling. It also runs a warning blink that toggles shader vector properties:
 * OnWarning arms it, Update advances it each frame before the base Update runs, and OnWarningEnd
 * invokes the callback given to OnWarning.
 */
using System.Collections;
using UnityEngine;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.Helper.Utils;
using GaldaRix.GameStructure.Game.Components;

namespace GaldaRix.GameStructure.Monsters.Components
{
    public class MonsterEffectsManager : ShaderTargeter
    {
        [Header("Warning")]
        public string[] warningVectorNames = new string[] {
            "Vector1_8B51E322"
        };
        /// <summary>
        /// The time each blink state is held before the value switches.
        /// </summary>
        public float warningKeepSeconds = 0.1F;
        public float warningVectorMin = 0;
        public float warningVectorMax = 0.5F;
        private bool warningReverse = false;
        private float warningDuration;
        private float warningTotalTimer;
        
        private float warningTimer;

        private bool isWarning;

        /// <summary>
        /// Holds the callback from the latest OnWarning; a new warning replaces it.
        /// </summary>
        System.Action HandleWarningFinished;
        #region Main
        private MonsterController ctrl;

        protected override void Awake()
        {
            // ctrl is fetched before base.Awake so that it is already set for OnEndSpawn and
            // OnDeath.
            ctrl = GetComponent<MonsterController>();
            base.Awake();
        }

        public override void OnEndSpawn() {
            base.OnEndSpawn();
            ctrl.OnEndSpawn();
        }

        public override void OnDeath ()
        {
            // Audio and the effect spawn while the monster is still in place, before the base
            // death handling runs.
            PlayDeathEffects();
            base.OnDeath();
        }

        #endregion


        #region Warning
       
        public virtual void OnWarning(float duration, System.Action onWarningFinished = null) {
            // add event handler
            HandleWarningFinished = onWarningFinished;

            warningDuration = duration;
            // The warning starts at the maximum value at once, and the first toggle sets it back
            // to min.
            SetVector(warningVectorMax, warningVectorNames);
            warningTotalTimer = 0f;
            warningTimer = 0f;
            warningReverse = false;
            isWarning = true;
        }

        public virtual void OnWarningEnd() {
            if (HandleWarningFinished != null)
                HandleWarningFinished();
        }


        protected override void Update() {
            if (isWarning) { 
                warningTotalTimer += Time.deltaTime;
                warningTimer += Time.deltaTime;
                // The total duration is checked before the blink step, so the final frame puts
                // the value back to min and fires the callback rather than toggling again.
                if (warningTotalTimer >= warningDuration) {
                    warningTotalTimer = 0f;
                    isWarning = false;
                    SetVector(warningVectorMin, warningVectorNames);
                    OnWarningEnd();
                }
                else if (warningTimer >= warningKeepSeconds) {
                    // The value alternates between min and max. With a duration of 0.5 and a hold
                    // of 0.1, it goes to min at about 0.1, max at 0.2, min at 0.3 and max at 0.4,
                    // then ends at min with the callback.
                    float vector = warningReverse ? warningVectorMax : warningVectorMin;
                    warningReverse = !warningReverse;
                    SetVector(vector, warningVectorNames);
                    warningTimer = 0f;
                }
            }
            base.Update();
        }
        #endregion
        #region deathing
        private void PlayDeathEffects ()
        {
            if (GameManager.IsActive && ctrl.Context.DeathAudioClip != null)
                GameManager.Instance.PlayEffect(ctrl.Context.DeathAudioClip);
            if (ctrl.Context.DeathEffect == null)
                return;
            GameObject fx = null;
            Vector3 position = transform.position + Vector3.up * ctrl.Context.ModelRadius;
            // The pool is used when it is ready. Otherwise, or if it returns nothing, a fresh
            // instance is created that destroys itself after the effect's duration.
            if (ProPooling.Components.GlobalPools.IsActive && ProPooling.Components.GlobalPools.Instance.IsInitialised)
                fx = ProPooling.Components.GlobalPools.Instance.Spawn(ctrl.Context.DeathEffect, position, transform.rotation);
            if (fx == null)
            {
                fx = Instantiate(ctrl.Context.DeathEffect, position, transform.rotation);
                fx.AddComponent<DelayDestroy>().DestroySelf(fx.GetEffectsDuration());
            }
            Collider col = fx.GetComponent<Collider>();
            // The effect's collider is enabled for 0.1 s and then turned off, giving the death
            // effect a short window of contact.
            StartCoroutine(DelayDisableCollider(col));
        }

        private IEnumerator DelayDisableCollider(Collider col, float delay = 0.1f)
        {
            if (col != null)
                col.enabled = true;
            yield return new WaitForSeconds(delay);
            if (col != null)
                col.enabled = false;
        }

        #endregion
    }
}
