/*
 * Turns and moves the player from joystick input. Update sets the character model's yaw from the
 * turning stick each frame, and FixedUpdate moves the rigidbody with MovePosition along the
 * movement stick. Both do nothing while the player is missing or dead, the joystick manager is
 * missing, or the matching input is disabled. If faux gravity is active at Start, the body is
 * registered with it.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure.Levels;

using UnityEngine;

namespace GaldaRix.GameStructure.Players.Components
{
    /// <summary>
    /// Player movement class
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class PlayerMovement : Singleton<PlayerMovement>
    {
        private Rigidbody rb;
        private bool fauxGravity = false;

		#region Start

		private void Start()
		{
			fauxGravity = FauxGravityAttractor.IsActive;
			rb = GetComponent<Rigidbody>();

			if (fauxGravity)
			{
				FauxGravityAttractor.SetAsFauxGravityBody(gameObject, rb, true, 0f);
			}
		}

		#endregion
		#region Update

		void Update()
        {
			if (!PlayerController.IsActive || PlayerController.Instance.IsPlayerDead || !JoystickManager.IsActive || JoystickManager.Instance.TurningEnabled == false)
			{
				return;
			}

			PlayerCharacterContext context = PlayerController.Instance.Context;

            var deltaTime = Time.deltaTime;

            if (deltaTime > 0 && context != null)
            {
                var pos = JoystickManager.Instance.Turning.targetVector;
                var model = context.transform;

                if (pos != Vector2.zero)
                {
                    var eulerAngles = model.localRotation.eulerAngles;
                    // Atan2(x, y) measures from the stick's up axis: up gives 0°, right 90° and
                    // down 180°. Only the yaw of the model's local rotation changes.
                    var angle = Mathf.Atan2(pos.x, pos.y) * Mathf.Rad2Deg;
                    model.localRotation = Quaternion.Euler(eulerAngles.x, angle, eulerAngles.z);
                }
            }
		}

		#endregion
		#region FixedUpdate

		private void FixedUpdate()
        {
			if (!PlayerController.IsActive || PlayerController.Instance.IsPlayerDead || !JoystickManager.IsActive || JoystickManager.Instance.MovementEnabled == false)
			{
				// Velocity is zeroed every physics step so only MovePosition moves the player and
				// collisions leave no drift; with no controller there is no walk to stop.
				if (PlayerController.IsActive)
				{
					PlayerController.Instance.SetWalking(false);
				}
				rb.velocity = Vector3.zero;
                return;
			}

            PlayerCharacterContext context = PlayerController.Instance.Context;

            var deltaTime = Time.fixedDeltaTime;

            if (deltaTime > 0 && context != null)
            {
                var pos = JoystickManager.Instance.Movement.targetVector;
                this.MovePlayer(deltaTime, context.MovingSpeed, pos);
            }
            else
            {
                PlayerController.Instance.SetWalking(false);
            }

			rb.velocity = Vector3.zero;
		}

		private void MovePlayer(float deltaTime, float speed, Vector2 vector)
		{
			bool isWalking = vector != Vector2.zero;
			PlayerController.Instance.SetWalking(isWalking);
			// The speed comes from the controller's current MovingSpeed; the value passed in is
			// overwritten.
			speed = PlayerController.Instance.MovingSpeed;

			// character displacement
			if (isWalking)
			{
				// move direction
				Vector3 direction = transform.TransformDirection(new Vector3(vector.x, 0, vector.y));
				rb.MovePosition(rb.position + direction * speed * deltaTime);
			}
		}

		#endregion
    }
}
