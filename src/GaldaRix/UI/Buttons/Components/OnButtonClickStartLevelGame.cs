/*
 * Keeps a button's interactable state matched to whether the selected level is unlocked. It sets
 * the state once in Start and again on each LevelChangedMessage, and on click it stores and loads
 * the selected level if that level is unlocked.
 */
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels.Messages;
using GameFramework.Messaging.Components.AbstractClasses;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.UI.Buttons.Components
{
	using GameFramework.GameObjects.Components;
	using GaldaRix.GameStructure.Game.ObjectModel;
	
	//An Button Click script, when used will start the selected level.
	[RequireComponent(typeof(Button))]
	public class OnButtonClickStartLevelGame : RunOnMessage<LevelChangedMessage> {
		Button _button;
		
		public override void Start() {
			_button = gameObject.GetComponent<Button>();

			_button.onClick.AddListener(OnClick);

			// The initial state is read directly, because no message has arrived yet when Start
			// runs.
			_button.interactable = GameManager.Instance.Levels.Selected.IsUnlocked ;

			base.Start();
		}

		public override bool RunMethod(LevelChangedMessage message) {
			// The state follows the new level carried by the message, not a fresh read of the
			// selection.
			_button.interactable = message.NewLevel.IsUnlocked ;
			return true;
		}
		
		private void OnClick() {
			// The lock is checked again at click time rather than relying on the button's
			// interactable flag.
			if(GameManager.Instance.Levels.Selected.IsUnlocked)	{
				var levelNumber = GameManager.Instance.Levels.Selected.Number;
				GaldaRixSettings.Instance.SetStartLevel(levelNumber);
				
				GameKernel.LoadLevelByNumber(levelNumber) ;
			}			
		}		
	}
}
