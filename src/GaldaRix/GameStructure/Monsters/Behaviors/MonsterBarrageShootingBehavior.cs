/*
 * Monster behavior that fires a barrage from the monster's barrage launch point while optionally
 * sweeping the firing angle back and forth. Initialize creates the launcher and clamps the
 * settings, and LogicReset restores the sweep state for a new run. Each Update fires once at
 * currentAngle and advances the angle. At the end of a sweep it either succeeds after
 * reciprocatingTimes sweeps or reverses, optionally pausing for reciprocatingInterval seconds. If
 * setMonsterStopMoving is set, the monster is held still while this runs and movement is restored
 * on success or halt.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using System;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Behaviors
{
    [Serializable]
    [Behavior("Monster Barrage Shooting", Path = "Monster/Monster Barrage Shooting")]
    public class MonsterBarrageShootingBehavior : BaseMonsterShootingBehavior
    {
        [Tooltip("子弹发射器型旋转（扫射）的角度，如果设置为小于等于零，则不旋转")]
        public int launcherRotatingAngle = 0;
        [Tooltip("子弹发射器旋转的速度")]
        public float launcherRotatingSpeed = 1f;
        [Tooltip("子弹发射器旋转的次数（注意，这里**不是**往复次数）\n如果子弹发射器不选择，这个值作为子弹发射器发射的次数")]
        public int reciprocatingTimes = 1;
        [Tooltip("子弹发射器从达到旋转角度到开始反向旋转的时间间隔。\n如果设置为小于等于零，则立即反向旋转\n如果子弹发射器不旋转，这个值作为子弹发射器每次发射的时间间隔")]
        public float reciprocatingInterval;
        [Tooltip("弹幕运行时，是否停止怪物模型的移动")]
        public bool setMonsterStopMoving = true;

        private DefaultBulletLauncher launcher;//buffer
        private MonsterController ctrl;//buffer
        private int reciprocatedTimes;
        private int rotateFactor = 1;
        private float reciprocateTimer;
        private bool isReciprocating;
        private float rotatedAngle;
        private float currentAngle;
        private float startAngle;

        protected override void Initialize()
        {
            ctrl = gameObject.GetComponent<MonsterController>();
            if (ctrl != null && LauncherData != null)
            {
                // Without a sweep, BulletInterval on LauncherData is set to 0 before the launcher
                // is created from it.
                if (launcherRotatingAngle <= 0)
                {
                    LauncherData.BulletInterval = 0;
                }
                launcher = ctrl.CreateBulletLauncher(LauncherData, MonsterLaunchPointType.Barrage);
            }

            if (launcherRotatingAngle < 0)
            {
                launcherRotatingAngle = 0;
            }
            if (reciprocatingTimes < 1)
            {
                reciprocatingTimes = 1;
            }
            // Sweeps are centered on zero: an angle of 90 gives a start of -45 and a sweep to +45.
            // A multiple of 360, such as 360, gives a start of 0 and a sweep from 0 to 360.
            startAngle = launcherRotatingAngle % 360 > 0 ? launcherRotatingAngle / -2f : 0 ;
        }

        public override void LogicReset()
        {
            reciprocatedTimes = 0;
            rotateFactor = 1;
            reciprocateTimer = 0;
            isReciprocating = false;
            currentAngle = startAngle;
            rotatedAngle = 0;
            base.LogicReset();
        }

        public override void LogicHalted()
        {
            base.LogicHalted();
            LogicState = BehaviorState.Idle;
            // Movement is only restored if this behavior stops movement and the monster is
            // currently immobile.
            if (ctrl != null && setMonsterStopMoving && !ctrl.IsMonsterMovable)
            {
                ctrl.SetMoveable(true);
            }
        }

        protected override BehaviorState Update()
        {
            if (ctrl == null || ctrl.IsMonsterDead || launcher == null || PlayerController.Instance == null || !PlayerController.Instance.IsReady)
            {
                return BehaviorState.Failure;
            }

            if (setMonsterStopMoving)
            {
                //设置怪物是否在弹幕时可移动，当弹幕结束时恢复怪物移动
                ctrl.SetMoveable(false);
            }

            // While waiting between sweeps nothing fires, and the wait is measured in unscaled
            // real time.
            if (isReciprocating)
            {
                float interval = reciprocatingInterval;
                if (EnvironmentBufferManager.IsActive)
                {
                    var monsterSpeedBuffer = EnvironmentBufferManager.Instance.GetBufferData(EnvironmentBufferType.MonsterDeceleration);
                    if (monsterSpeedBuffer != null)
                    {
                        // A speed buffer shortens the wait: an interval of 1 with
                        // MonsterSpeedAddPercent 0.5 becomes 1/1.5 ≈ 0.67 s. The same factor
                        // speeds up the sweep below.
                        interval /= 1f + monsterSpeedBuffer.MonsterSpeedAddPercent;
                    }
                }
                if (interval > 0f && Time.realtimeSinceStartup - reciprocateTimer < interval)
                {
                    return BehaviorState.Running;
                }
                else
                {
                    isReciprocating = false;
                }
            }

            launcher.Fire(currentAngle, false);

            if (launcherRotatingAngle > 0)
            {
                float rotateSpeed = launcherRotatingSpeed;
                if (EnvironmentBufferManager.IsActive)
                {
                    var monsterSpeedBuffer = EnvironmentBufferManager.Instance.GetBufferData(EnvironmentBufferType.MonsterDeceleration);
                    if (monsterSpeedBuffer != null)
                    {
                        rotateSpeed *= 1f + monsterSpeedBuffer.MonsterSpeedAddPercent;
                    }
                }

                // A speed of 1 at a deltaTime of 0.02 advances 1 degree per frame, so a 90 degree
                // sweep takes about 90 frames.
                float delta = rotateSpeed * 50 * Time.deltaTime;
                currentAngle += delta * rotateFactor;
                rotatedAngle += delta;
            }

            // With an angle of 0, rotatedAngle stays 0 and this test passes on every fired frame.
            // Each shot then counts as one repetition, and reciprocatingInterval spaces the shots.
            if (rotatedAngle >= launcherRotatingAngle)
            {
                if (++reciprocatedTimes >= reciprocatingTimes)
                {
                    if (setMonsterStopMoving)
                    {
                        //设置怪物是否在弹幕时可移动，当弹幕结束时恢复怪物移动
                        ctrl.SetMoveable(true);
                    }
                    return BehaviorState.Success;
                }
                if (reciprocatingTimes > 1)
                {
                    reciprocateTimer = Time.realtimeSinceStartup;
                    isReciprocating = true;
                }
                // Reverses direction and restarts from the mirrored start: after sweeping -45 to
                // +45, the next sweep begins at +45 and runs down to -45.
                rotateFactor = (rotateFactor == 1) ? -1 : 1;
                currentAngle = startAngle * rotateFactor;
                rotatedAngle = 0f;
            }

            return BehaviorState.Running;
        }
    }
}
