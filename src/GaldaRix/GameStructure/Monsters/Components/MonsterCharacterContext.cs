/*
 * Holds a monster's tuning values, which are set in the inspector, and a blackboard of tagged
 * Variables for behaviours. Start fills unset values with defaults: the animator, the model
 * radius, the launch points and the lives. Each call to Upstatus samples the player and level
 * state and derives the status flags. It stores them both as properties and in the tagged
 * Variables, so readers of either see the same values.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Variables.ObjectModel;
using GaldaRix.GameStructure.Players.Components;
using System.Collections.Generic;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Components
{
	public class MonsterCharacterContext : MonoBehaviour, IBehaviorContext
	{
		/// <summary>
		/// Each of these variables holds its default of false or zero until the first Upstatus
		/// call. Its tags must match the TAG_ constants that Upstatus looks up.
		/// </summary>
		private Variables _variables = new Variables()
		{
			BoolVariables = new BoolVariable[]
			{
				new BoolVariable() { Tag = TAG_IS_LEVEL_RUNNING,  DefaultValue = false},
				new BoolVariable() { Tag = TAG_IS_PLAYER_IN_SIGHT, DefaultValue = false},
				new BoolVariable() { Tag = TAG_IS_PLAYER_DEAD, DefaultValue = false},
				new BoolVariable() { Tag = TAG_IS_MONSTER_SHOOTABLE, DefaultValue = false},
				new BoolVariable() { Tag = TAG_IS_MONSTER_MOVEABLE, DefaultValue = false},
				new BoolVariable() { Tag = TAG_IS_MONSTER_DEAD, DefaultValue = false},
			},
			Vector3Variables = new Vector3Variable[]
			{
				new Vector3Variable() { Tag = TAG_PLAYER_POSITION, DefaultValue = Vector3.zero },
			},
		};

		[Tooltip("怪物类型")]
		public MonsterType MonsterType;

		[Tooltip("怪物模型的动画控制器（如果是在当前游戏对象上则可以不填写）。")]
		public Animator Animator;

		[Tooltip("怪物控制器的动画（移动）速度缩放。")]
		public float AnimatorMoveSpeed = 1;

		[Tooltip("怪物模型的半径。用于设置子弹的初始位置等操作。")]
		public float ModelRadius;

		[Tooltip("怪物的视野范围（这里仅计算直线距离，所以如果怪物视野大于球体直径时玩家一直可见）")]
		public float FieldOfView = 100;

		[Tooltip("怪物默认的子弹发射器对应的枪口位置。")]
		public Transform DefaultLaunchPoint;

		[Tooltip("怪物弹幕子弹发射器对应的枪口位置（如果为空则使用默认枪口位置）。")]
		public Transform BarrageLaunchPoint;

		[Tooltip("怪物技能子弹发射器对应的枪口位置（如果为空则使用默认枪口位置）。")]
		public Transform RagedLaunchPoint;

		[Tooltip("怪物技能子弹发射器对应的枪口位置列表（如果为空则使用上面的配置）。")]
		public Transform[] RagedLaunchPoints;

		[Tooltip("角色特殊子弹发射器对应的枪口位置（如果为空则使用默认枪口位置）。")]
		public Transform SpecialLaunchPoint;

		[Tooltip("当前怪物的命数")]
		public int Lives = 1;

		[Tooltip("当前怪物的每条命的生命值")]
		public float Health = 1f;

		[Tooltip("默认的怪物移动速度。")]
		public float MovingSpeed = 1;

		[Tooltip("怪物死亡声效")]
		public AudioClip DeathAudioClip;

		[Tooltip("怪物死亡时的特效（如粒子系统）游戏对象预制体")]
		public GameObject DeathEffect;

		[Tooltip("怪物死亡时玩家当前关卡增加的积分")]
		[HideInInspector()]
		public int Score;

		[Tooltip("怪物死亡时玩家当前关卡增加的金币")]
		public int Coins;

		[Tooltip("怪物死亡时的掉落物品清单")]
		public List<DropsEntry> Drops = new List<DropsEntry>();

		public Variables Variables
		{
			get
			{
				return _variables;
			}
			set
			{
				_variables = value;
			}
		}

		public Vector3 PlayerPosition
		{
			get;
			private set;
		}

		public bool IsLevelRunning
		{
			get;
			private set;
		}

		public bool IsPlayerInSight
		{
			get;
			private set;
		}

		public bool IsPlayerDead
		{
			get;
			private set;
		}

		public bool IsMonsterShootable
		{
			get;
			private set;
		}

		public bool IsMonsterMovable
		{
			get;
			private set;
		}

		public bool IsMonsterDead
		{
			get;
			private set;
		}

		/// <summary>
		/// All derived values are computed first, and only then are they copied into the Variables,
		/// so the properties and the blackboard agree after every call.
		/// </summary>
		public void Upstatus(MonsterController ctrl, float deltaTime)
		{
			PlayerPosition = PlayerController.Instance.transform.position;

			IsLevelRunning = LevelManager.IsActive && LevelManager.Instance.IsLevelRunning;
			// Sight is a straight-line distance check: with FieldOfView 100, a player 80 units
			// away is in sight whatever lies between them.
			IsPlayerInSight = Vector3.Distance(PlayerPosition, ctrl.transform.position) <= FieldOfView;
			IsPlayerDead = PlayerController.Instance.IsPlayerDead;
			IsMonsterMovable = ctrl.IsMonsterMovable;
			IsMonsterDead = ctrl.IsMonsterDead;

			// Shooting needs the player ready and in sight, the level running and both sides
			// alive; whether the monster can move plays no part in it.
			IsMonsterShootable = PlayerController.Instance.IsReady && IsPlayerInSight && IsLevelRunning && !IsMonsterDead && !IsPlayerDead;

			Variables.GetVector3(TAG_PLAYER_POSITION).Value = PlayerPosition;
			Variables.GetBool(TAG_IS_LEVEL_RUNNING).Value = IsLevelRunning;
			Variables.GetBool(TAG_IS_PLAYER_IN_SIGHT).Value = IsPlayerInSight;
			Variables.GetBool(TAG_IS_PLAYER_DEAD).Value = IsPlayerDead;
			Variables.GetBool(TAG_IS_MONSTER_SHOOTABLE).Value = IsMonsterShootable;
			Variables.GetBool(TAG_IS_MONSTER_MOVEABLE).Value = IsMonsterMovable;
			Variables.GetBool(TAG_IS_MONSTER_DEAD).Value = IsMonsterDead;
		}

		public const string TAG_PLAYER_POSITION = "PlayerPosition";
		public const string TAG_IS_LEVEL_RUNNING = "IsLevelRunning";
		public const string TAG_IS_PLAYER_IN_SIGHT = "IsPlayerInSight";
		public const string TAG_IS_PLAYER_DEAD = "IsPlayerDead";
		public const string TAG_IS_MONSTER_SHOOTABLE = "IsMonsterShootable";
		public const string TAG_IS_MONSTER_MOVEABLE = "IsMonsterMovable";
		public const string TAG_IS_MONSTER_DEAD = "IsMonsterDead";

		protected virtual void Start()
		{
			// Falls back to an Animator on this same object; with neither, the animator setup is
			// skipped.
			if (Animator == null)
			{
				Animator = GetComponent<Animator>();
			}
			if (Animator != null)
			{
				Animator.SetFloat("MoveSpeed", AnimatorMoveSpeed);
			}

			if (ModelRadius <= 0)
			{
				var colliders = GetComponents<Collider>();
				foreach (var collider in colliders)
				{
					// Takes half of the widest world-space X extent among this object's own
					// colliders: widths of 2 and 3 give 1.5. With no colliders the radius keeps
					// its value.
					ModelRadius = Mathf.Max(ModelRadius, collider.bounds.size.x / 2f);
				}
			}
			// RagedLaunchPoint is defaulted before the array below is built, so an unset list ends
			// up holding DefaultLaunchPoint. If DefaultLaunchPoint is also unset, these points
			// remain null.
			if (BarrageLaunchPoint == null)
			{
				BarrageLaunchPoint = DefaultLaunchPoint;
			}
			if (RagedLaunchPoint == null)
			{
				RagedLaunchPoint = DefaultLaunchPoint;
			}
			if (SpecialLaunchPoint == null)
			{
				SpecialLaunchPoint = DefaultLaunchPoint;
			}
			if (RagedLaunchPoints == null || RagedLaunchPoints.Length == 0)
			{
				RagedLaunchPoints = new Transform[] { RagedLaunchPoint };
			}

			// A monster always starts with at least one life.
			if (Lives < 1)
			{
				Lives = 1;
			}
		}

		/// <summary>
		/// One possible drop, made up of a prefab and its chance of dropping.
		/// </summary>
		[System.Serializable]
		public class DropsEntry
		{
			[Tooltip("掉落的物品游戏对象预制体")]
			public GameObject Prefab;

			[Tooltip("物品掉落的几率（0.0 ~ 1.0")]
			[Range(0f, 1f)]
			public float Rate = 1;
		}
	}
}
