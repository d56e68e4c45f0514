using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Players.Messages;
using GameFramework.Messaging;
using GaldaRix.GameStructure.Characters.ObjectModel;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.UI.Dialogs.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Players.Components
{
	/// <summary>
	/// The player in a level. It puts the selected character's model in place, takes the character's
	/// stats from its upgrades, keeps health (0..1, the Game Framework player's health), dies and
	/// relives on the player messages (the last life lost ends the level, lost), and hands the
	/// launchers their start once ready.
	/// </summary>
	public class PlayerController : Singleton<PlayerController>
	{
		[Tooltip("选中角色的游戏内模型实例化的位置（为空则为当前对象）。")]
		public Transform ModelHolder;

		private PlayerEffectsManager effects;
		private bool isLauncherReady;

		/// <summary>
		/// 角色模型
		/// </summary>
		public PlayerCharacterContext Context { get; private set; }

		public bool IsPlayerDead { get; private set; }

		/// <summary>
		/// The model exists, the player lives and the level runs: enemies, buffers and turrets act only then.
		/// </summary>
		public bool IsReady
		{
			get { return Context != null && !IsPlayerDead && LevelManager.IsActive && LevelManager.Instance.IsLevelRunning; }
		}

		/// <summary>
		/// 移动速度：模型的速度加上角色升级的移速
		/// </summary>
		public float MovingSpeed
		{
			get { return (Context != null ? Context.MovingSpeed : 0) + (Extension != null ? Extension.MovingSpeed : 0); }
		}

		/// <summary>
		/// 附加攻击力（角色升级）
		/// </summary>
		public float DamageAppendValue
		{
			get { return Extension != null ? Extension.DamageValue : 0; }
		}

		/// <summary>
		/// 幸运值（角色升级）
		/// </summary>
		public float LuckyValue
		{
			get { return Extension != null ? Extension.LuckyValue : 0; }
		}

		/// <summary>
		/// 默认子弹发射器（角色装备的发射器）
		/// </summary>
		public DefaultBulletLauncher DefaultLauncher
		{
			get { return Extension != null ? Extension.BulletLauncher : null; }
		}

		/// <summary>
		/// 生命值（0~1）：Game Framework 玩家的生命值，其变化消息驱动扣命
		/// </summary>
		public float Health
		{
			get { return GameManager.Instance.Player.Health; }
			set { GameManager.Instance.Player.Health = value; }
		}

		private CharacterExtension Extension { get; set; }

		protected override void GameSetup()
		{
			base.GameSetup();

			effects = GetComponent<PlayerEffectsManager>();

			var character = GameManager.Instance.Characters.Selected;
			if (character != null)
			{
				character.LoadData();
				Extension = character.GetExtension<CharacterExtension>();
			}

			Context = GetComponentInChildren<PlayerCharacterContext>();
			if (Context == null && character != null && character.GetPrefabInGame() != null)
			{
				var model = Instantiate(character.GetPrefabInGame(), ModelHolder != null ? ModelHolder : transform, false);
				Context = model.GetComponentInChildren<PlayerCharacterContext>();
			}
		}

		private void Start()
		{
			GameManager.SafeAddListener<PlayerDeathMessage>(OnPlayerDeath);
			GameManager.SafeAddListener<PlayerReliveMessage>(OnPlayerRelive);
		}

		protected override void GameDestroy()
		{
			GameManager.SafeRemoveListener<PlayerDeathMessage>(OnPlayerDeath);
			GameManager.SafeRemoveListener<PlayerReliveMessage>(OnPlayerRelive);
			base.GameDestroy();
		}

		private void Update()
		{
			if (!IsReady)
			{
				return;
			}
			// The launchers start once, when the player is first ready; health and lives are then kept
			// there so that they carry over to the next level.
			if (!isLauncherReady)
			{
				isLauncherReady = true;
				PlayerLauncherManager.Instance.InitOnPlayerReady();
			}
			PlayerLauncherManager.Instance.Health = Health;
			PlayerLauncherManager.Instance.Lives = GameManager.Instance.Player.Lives;
		}

		public void SetWalking(bool isWalking)
		{
			if (Context != null && Context.Animator != null)
			{
				Context.Animator.SetBool("IsWalking", isWalking);
			}
		}

		/// <summary>
		/// 受到伤害：生命值升级越高，同样的伤害扣除的生命值比例越少
		/// </summary>
		public void TakeDamage(float amount)
		{
			if (IsReady)
			{
				AddHealth(-amount / (1f + (Extension != null ? Extension.Health : 0)));
			}
		}

		/// <summary>
		/// 增减生命值（0~1）
		/// </summary>
		public void AddHealth(float amount = -0.1f)
		{
			if (IsPlayerDead)
			{
				return;
			}
			Health = Mathf.Clamp01(Health + amount);
			if (effects != null)
			{
				effects.HandleHealthChanged(Health);
			}
		}

		private bool OnPlayerDeath(BaseMessage message)
		{
			IsPlayerDead = true;
			SetWalking(false);
			if (effects != null)
			{
				effects.HandleDeath(Context);
			}
			// 最后一条命：本局失败
			if (GameManager.Instance.Player.Lives <= 0 && GaldaRixGameOver.Instance != null)
			{
				GaldaRixGameOver.Instance.DelayShow(false);
			}
			return true;
		}

		private bool OnPlayerRelive(BaseMessage message)
		{
			IsPlayerDead = false;
			if (effects != null)
			{
				effects.HandleRelive(Context);
				effects.ResetHealthBar(1);
			}
			return true;
		}
	}
}
