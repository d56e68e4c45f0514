using GameFramework.GameObjects.Components;
using GameFramework.GameStructure.Levels;
using GaldaRix.UI.Dialogs.Components;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Sdk;

namespace GaldaRix.UI.Buttons.Components
{  
	//An Button Click script, when used will pause the level and show the pause window.
	[RequireComponent(typeof(Button))]
	public class OnButtonClickPauseGaldaRixLevel : GameFramework.UI.Buttons.Components.AbstractClasses.OnButtonClick
	{
		//the timescale when it is paused. Use this to stop physics and other effects during Pause.
		[Tooltip("The time scale that should be set when paused. Use this to stop physics and other effects.")]
		[Range(0.0f, 1f)]
		public float TimeScale = 0.0f;
		
		/// <summary>
		/// The level is paused before the window opens. With TimeScale 0, physics and timed effects
		/// stop until the level is resumed.
		/// </summary>
		public override void OnClick()
		{
			LevelManager.Instance.PauseLevel(false, TimeScale);

			GaldaRixPauseWindow.Instance.Show ();
		}
	}
}
