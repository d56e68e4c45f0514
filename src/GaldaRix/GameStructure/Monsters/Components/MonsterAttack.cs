/*
 * Damages the player while a tagged Player collider overlaps the monster's trigger, once per
 * DamageInterval, or once per contact when the interval is zero or less.
 */
using GaldaRix.GameStructure.Players.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Components
{
	[RequireComponent(typeof(MonsterController))]
	public class MonsterAttack : MonoBehaviour
	{
		[Tooltip("每次伤害的值")]
		public float DamageAmount = 0.5f;

		[Tooltip("当与怪物接触（碰撞）时对玩家伤害的频率（两次伤害之间的时间间隔），如果设置为小于等于零，那么每次碰撞只产生一次伤害")]
		public float DamageInterval;

		private MonsterController ctrl;
		/// <summary>
		/// Starting at float.MaxValue makes the first tick in range hit at once.
		/// </summary>
		private float attackTimer = float.MaxValue;
		private bool playerInRange;

		private void Start()
		{
			ctrl = GetComponent<MonsterController>();
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				playerInRange = true;
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				playerInRange = false;
			}
		}

		private void Update()
		{
			if (!PlayerController.IsActive || !PlayerController.Instance.IsReady || DamageAmount <= 0f || !playerInRange || ctrl.IsMonsterDead)
			{
				// The timer stops counting while the player is out of range, so on re-entry the
				// player waits out the rest of the interval.
				return;
			}

			attackTimer += Time.deltaTime;

			if (attackTimer >= DamageInterval)
			{
				attackTimer = 0f;

				if (!(DamageInterval > 0f))
				{
					// Clearing the flag ends damage until a new OnTriggerEnter sets it again.
					playerInRange = false;
				}
				PlayerController.Instance.TakeDamage(DamageAmount);
			}


		}
	}
}
