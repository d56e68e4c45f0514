/*
 * Runs a monster's attack logic from a BehaviorTree. Start builds the root behaviour for this
 * GameObject. Each Update while the monster lives, it refreshes the context's status and ticks the
 * root, and it resets the root after a success so that the tree starts over.
 */
using UnityEngine;
using GameFramework.GameStructure.Game.AI.Behaviors;

namespace GaldaRix.GameStructure.Monsters.Components
{
    public class MonsterShooting : MonoBehaviour
    {
        public BehaviorTree behaviorTree;

        private MonsterController ctrl;
        private IBehavior rootBehavior;


        #region Main

        private void Start()
        {
            ctrl = GetComponent<MonsterController>();
            if (behaviorTree != null)
                behaviorTree.Initialize(ref rootBehavior, gameObject);
        }
        private void Update()
        {
            if (ctrl != null && !ctrl.IsMonsterDead && rootBehavior != null) {
                if (ctrl.Context != null)
                    ctrl.Context.Upstatus(ctrl, Time.deltaTime);
                var result = rootBehavior.Tick();
                if(result == BehaviorState.Success) {
                    rootBehavior.LogicReset();
                }
            }
        }
        #endregion
    }
}
