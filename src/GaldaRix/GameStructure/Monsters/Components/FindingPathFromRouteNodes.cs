/*
 * Moves a monster around a looping route of points, copied from SimpleRouteNodes at Start, by
 * stepping its Rigidbody toward the current point each physics tick. Awake prepares the body for
 * scripted motion. FixedUpdate turns the monster toward the point and stands it upright on a
 * sphere centred on the faux-gravity attractor, or on the world origin when no attractor is
 * active. Reaching a point moves the index on, wrapping back to the first point after the last.
 */
using GameFramework.GameObjects.Components.FauxGravity;
using GaldaRix.GameObjects.Components;
using GaldaRix.GameObjects.Components.Maps.Spawner;
using System.Collections.Generic;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Components
{
	public class FindingPathFromRouteNodes : MonoBehaviour
	{
		public SimpleRouteNodes simpleRouteNodes;
		private MonsterController ctrl;
		private Rigidbody rb;

		[Tooltip("怪物改变方向的速度")]
		public float rotateSpeed = 1f;

		private List<Vector3> mPoints = new List<Vector3>();
		/// <summary>
		/// Starts at 1, so the monster heads for the second point first; on a route of one point
		/// it wraps to that point, and with no points the monster stays where it is.
		/// </summary>
		private int index = 1;

		private void Awake()
		{
			ctrl = GetComponent<MonsterController>();

			rb = GetComponent<Rigidbody>();
			// Physics must not spin the body, because FixedUpdate sets the rotation directly.
			rb.constraints = RigidbodyConstraints.FreezeRotation;

			rb.isKinematic = false;
			rb.useGravity = false;
			foreach (var collider in GetComponentsInChildren<Collider>())
			{
				// Turning the colliders into triggers makes contacts arrive as trigger events,
				// which MonsterAttack listens for.
				collider.isTrigger = true;
			}
		}

		private void Start()
		{
			if (simpleRouteNodes != null)
			{
				mPoints.AddRange(simpleRouteNodes.GetPoints());
			}
		}

		private void FixedUpdate()
		{
			if (ctrl.IsMonsterDead || mPoints.Count == 0)
			{
				return;
			}

			var targetPoint = mPoints[index % mPoints.Count];
			var forward = (targetPoint - transform.position).normalized;
			// The step is speed times tick length; for example, a speed of 2 with a 0.02 s tick
			// moves 0.04 units.
			var velocity = forward * ctrl.MovingSpeed * Time.fixedDeltaTime;
			rb.MovePosition(rb.position + velocity);

			// 朝向目标
			var rotation = Quaternion.LookRotation(forward, transform.up);
			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, rotateSpeed * Time.fixedDeltaTime);

			var up = transform.position.normalized;
			if (FauxGravityAttractor.IsActive)
			{
				up = (transform.position - FauxGravityAttractor.Instance.transform.position).normalized;
			}
			// This runs after the lerp toward the target, so the facing is kept while the up axis
			// is realigned to the sphere.
			transform.rotation = Quaternion.FromToRotation(transform.up, up) * transform.rotation;

			if (Vector3.Distance(targetPoint, transform.position) < 0.125f)
			{
				// On three points the index runs 1, 2, 0, 1 and so on.
				if (++index > mPoints.Count - 1)
				{
					index = 0;
				}
			}
		}
	}
}
