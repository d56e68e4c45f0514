using GameFramework.GameStructure;
using GameFramework.GameStructure.Characters.Messages;
using GameFramework.GameStructure.Characters.ObjectModel;
using GameFramework.GameStructure.GameItems.ObjectModel;
using UnityEngine;

namespace GaldaRix.UI.Buttons.Components
{
    using GameFramework.GameObjects.Components;

    //An Button Click script, when used will call the unity method Unlock. It unlock the selected.
	public class UnlockSelectedCharacterButton : UnlockSelectedButton<Character>
	{	
		protected override GameItemManager<Character, GameItem> GetGameItemManager () {
			return GameManager.Instance.Characters;
		}

		protected override void ProcessUnlock ()
		{
			base.ProcessUnlock();
			
			// The message is queued only when the base class actually unlocked something. It
			// carries the currently selected character, with null as the second argument.
			if (!_alreadyUnlocked) {
				var charMessage = new CharacterChangedMessage(GetGameItem<Character>(), null);
				GameManager.SafeQueueMessage(charMessage) ;
			}
		}
	}
}
