using GameFramework.GameObjects.Components;
using GameFramework.UI.Joysticks.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Players.Components
{
	/// <summary>
	/// The level's two on-screen sticks: the left one moves the player, the right one aims (and fires
	/// while held).
	/// </summary>
	public class JoystickManager : Singleton<JoystickManager>
	{
		[SerializeField, Tooltip("移动摇杆")]
		private Joystick _movement;

		[SerializeField, Tooltip("转向（射击）摇杆")]
		private Joystick _turning;

		[SerializeField, Tooltip("是否允许移动")]
		private bool _movementEnabled = true;

		[SerializeField, Tooltip("是否允许转向（射击）")]
		private bool _turningEnabled = true;

		public Joystick Movement
		{
			get { return _movement; }
			set { _movement = value; }
		}

		public Joystick Turning
		{
			get { return _turning; }
			set { _turning = value; }
		}

		public bool MovementEnabled
		{
			get { return _movementEnabled; }
			set { _movementEnabled = value; }
		}

		public bool TurningEnabled
		{
			get { return _turningEnabled; }
			set { _turningEnabled = value; }
		}
	}
}
