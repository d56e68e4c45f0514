/*
 * Inspector settings for a player character model, read by other code. Awake fills in values left
 * empty: the Animator from this same object, the radius from child collider bounds, and the raged
 * launch point from the default one.
 */
using GaldaRix.GameStructure.Launcher.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Players.Components
{
	/// <summary>
	/// The player's character model: its launch points, raged launcher, rage speeds and effects.
	/// </summary>
	public class PlayerCharacterContext : MonoBehaviour
	{
		[Tooltip("玩家模型的动画控制器（如果是在当前游戏对象上则可以不填写）。")]
		public Animator Animator;

		[Tooltip("玩家模型的半径（小于等于零时由碰撞体计算）。")]
		public float ModelRadius;

		[Tooltip("默认的玩家移动速度（角色升级的移速在此之上叠加）。")]
		public float MovingSpeed = 1;

		[Tooltip("默认子弹发射器对应的枪口位置。")]
		public Transform DefaultLaunchPoint;

		[Tooltip("狂暴子弹发射器对应的枪口位置（如果为空则使用默认枪口位置）。")]
		public Transform RagedLaunchPoint;

		[Tooltip("狂暴时使用的子弹发射器。")]
		public DefaultBulletLauncher RagedLauncher;

		[Tooltip("怒气每秒增长值。")]
		public float RageIncreaseSpeed;

		[Tooltip("怒气每秒衰减值。")]
		public float RageDecreaseSpeed;

		[Tooltip("狂暴状态持续时间（秒）。")]
		public float RagedDuration = 5;

		[Tooltip("狂暴时的特效游戏对象预制体")]
		public GameObject RagedEffect;

		[Tooltip("玩家重生时的特效游戏对象预制体")]
		public GameObject ReliveEffect;

		[Tooltip("玩家死亡时的特效游戏对象预制体")]
		public GameObject DeathEffect;

		[Tooltip("玩家死亡声效")]
		public AudioClip DeathAudioClip;

		private void Awake()
		{
			if (Animator == null)
			{
				Animator = GetComponent<Animator>();
			}

			// A non-positive radius is the widest half-width of this object's colliders.
			if (ModelRadius <= 0)
			{
				foreach (var collider in GetComponentsInChildren<Collider>())
				{
					// ModelRadius starts at zero or below, so the first collider's half-width
					// replaces it and later colliders can only raise it. For example, x widths of
					// 1.2 and 0.8 give 0.6. With no colliders, the value stays non-positive.
					ModelRadius = Mathf.Max(ModelRadius, collider.bounds.size.x / 2f);
				}
			}

			if (RagedLaunchPoint == null)
			{
				// Copying the default here means readers can take RagedLaunchPoint without
				// checking it for null themselves.
				RagedLaunchPoint = DefaultLaunchPoint;
			}
		}
	}
}
