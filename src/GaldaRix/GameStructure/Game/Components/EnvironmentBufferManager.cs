/*
 * Keeps at most one active environment effect per EnvironmentBufferType, each a copy of the data
 * that first triggered it. Trigger creates the copy and its scene effect object, or restarts the
 * timer of the existing one, and other code reads active effects through HasBuffer and
 * GetBufferData. Update ages every effect each frame, destroying its effect object and dropping it
 * when its Duration is reached. It clears all of them once the player is not ready.
 */
using System.Collections.Generic;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GaldaRix.GameStructure.Players.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.Components
{
    /// <summary>
    /// 环境增益特效管理
    /// </summary>
    public class EnvironmentBufferManager : Singleton<EnvironmentBufferManager>
    {
        /// <summary>
        /// Entries exist only while an effect is active; a missing key means the effect is off.
        /// </summary>
        private readonly Dictionary<EnvironmentBufferType, EnvironmentBufferData> Buffers = new Dictionary<EnvironmentBufferType, EnvironmentBufferData>();

        /// <summary>
        /// 是否存在指定的增益类型
        /// </summary>
        /// <param name="bufferType"></param>
        /// <returns></returns>
        public bool HasBuffer(EnvironmentBufferType bufferType)
        {
            return Buffers.ContainsKey(bufferType);
        }

        /// <summary>
        /// 获取指定类型的增益数据集
        /// </summary>
        public EnvironmentBufferData GetBufferData(EnvironmentBufferType bufferType)
        {
            if (Buffers.ContainsKey(bufferType))
            {
                return Buffers[bufferType];
            }
            return null;
        }

        private void Update()
        {
            if (Buffers.Count == 0)
            {
                return;
            }
            if (!PlayerController.IsActive || !PlayerController.Instance.IsReady)
            {
                // Ends every buffer once the player is no longer ready, with its effect object.
                foreach (var buffer in Buffers.Values)
                {
                    if (buffer.ReferenceGameObject != null)
                    {
                        Destroy(buffer.ReferenceGameObject);
                    }
                }
                Buffers.Clear(); //结算成功或玩家死亡时
                return;
            }

            // Expired keys are gathered first because removing from the dictionary while
            // enumerating it would throw.
            List<EnvironmentBufferType> removedKeys = new List<EnvironmentBufferType>();
            foreach (var item in Buffers)
            {
                item.Value.Timer += Time.deltaTime;
                // With Duration 10, an effect triggered again after 7 s restarts at 0 and ends 10
                // s after that last trigger.
                if (item.Value.Timer >= item.Value.Duration)
                {
                    //销毁场景上的环境增益特效
                    if (item.Value.ReferenceGameObject != null)
                    {
                        Destroy(item.Value.ReferenceGameObject);
                    }

                    //取消 环境增益特效
                    removedKeys.Add(item.Key);
                }
            }
            foreach (var key in removedKeys)
            {
                Buffers.Remove(key);
            }
        }

        /// <summary>
        /// 触发环境增益
        /// </summary>
        public void Trigger(EnvironmentBufferData data)
        {
            if (data == null || data.Duration <= 0)
            {
                return;
            }

            // Monster speed takes precedence: data with both a nonzero MonsterSpeedAddPercent and
            // PlayerBulletRebound only registers the monster effect, and data with neither does
            // nothing.
            if (data.MonsterSpeedAddPercent != 0)
            {
                EnvironmentBufferData buffer;
                // A repeated trigger keeps the stored copy and its effect object from the first
                // trigger, including its values and Duration; only the timer restarts.
                if (!Buffers.TryGetValue(EnvironmentBufferType.MonsterDeceleration, out buffer))
                {
                    //首次初始化
                    buffer = CreateBuffer(data);
                    Buffers.Add(EnvironmentBufferType.MonsterDeceleration, buffer);
                }

                //降低怪物减速完毕，重置计时器
                buffer.Timer = 0f;
            }
            else if (data.PlayerBulletRebound)
            {
                //启用子弹反弹
                EnvironmentBufferData buffer;
                if (!Buffers.TryGetValue(EnvironmentBufferType.PlayerBulletRebound, out buffer))
                {
                    //首次初始化
                    buffer = CreateBuffer(data);
                    Buffers.Add(EnvironmentBufferType.PlayerBulletRebound, buffer);
                }

                //启用子弹反弹完毕，重置计时器
                buffer.Timer = 0f;
            }
        }

        /// <summary>
        /// 创建一个增益数据
        /// </summary>
        /// <param name="origin"></param>
        /// <returns></returns>
        private EnvironmentBufferData CreateBuffer(EnvironmentBufferData origin)
        {
            // Copies the values rather than keeping origin, so the stored Timer and
            // ReferenceGameObject never touch the caller's object.
            EnvironmentBufferData buffer = new EnvironmentBufferData();
            buffer.MonsterSpeedAddPercent = origin.MonsterSpeedAddPercent;
            buffer.PlayerBulletRebound = origin.PlayerBulletRebound;
            buffer.BulletReboundLifeTimeAddPercent = origin.BulletReboundLifeTimeAddPercent;
            buffer.BulletReboundSpeedAddPercent = origin.BulletReboundSpeedAddPercent;
            buffer.Duration = origin.Duration;
            buffer.Prefab = origin.Prefab;

            //加载场景上的环境增益特效
            if (buffer.Prefab != null)
            {
                // Spawned at the world origin with no rotation, and destroyed by Update when the
                // effect ends.
                buffer.ReferenceGameObject = Instantiate(buffer.Prefab, Vector3.zero, Quaternion.identity);
            }
            return buffer;
        }
    }
}
