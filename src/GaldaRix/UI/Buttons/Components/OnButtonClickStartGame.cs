/*
 * Selects the first level, using the first world's first level when any worlds exist and otherwise
 * the first level in the flat list. Then, if the selected character is unlocked, it records that
 * level as the start level and loads it by number.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.UI.Dialogs.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.UI.Buttons.Components
{  
	//An Button Click script, when used will start the game from the first level.
	[RequireComponent(typeof(Button))]
	public class OnButtonClickStartGame : GameFramework.UI.Buttons.Components.AbstractClasses.OnButtonClick
	{				
		public override void OnClick()
		{
			if (GameManager.Instance.Worlds.Items.Length > 0) {
				GameManager.Instance.Worlds.Selected = GameManager.Instance.Worlds.Items[0];
				GameManager.Instance.Levels.SetSelected(GameManager.Instance.Worlds.Selected.Levels.Items[0]);
			}
			else if (GameManager.Instance.Levels.Items.Length > 0) {
				GameManager.Instance.Levels.SetSelected (GameManager.Instance.Levels.Items[0]);
			}
			
			// When both lists are empty, no new selection is made, so any earlier selection is
			// used and the click only stops if there is none.
			if (GameManager.Instance.Levels.Selected == null) {
				Debug.LogError("Level was empty!");
				return;
			}
			// With a locked character the click loads nothing, though the level selection above
			// has already changed.
			if (GameManager.Instance.Characters.Selected.IsUnlocked) {
				var levelNumber = GameManager.Instance.Levels.Selected.Number;
				GaldaRixSettings.Instance.SetStartLevel(levelNumber);
				GameKernel.LoadLevelByNumber (levelNumber);
			}
		}
	}
}
