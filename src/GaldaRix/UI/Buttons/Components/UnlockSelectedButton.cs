/*
 * Base for buttons that spend the player's coins to unlock the game item selected in their
 * context. A click runs Unlock, which takes the item and then either opens the purchasing window
 * when coins are short, shows a confirm dialog, or unlocks straight away. The dialog's Ok path and
 * the direct path both end in ProcessUnlock. The item and whether it was already unlocked are kept
 * in fields from Unlock through to the dialog callback. Subclasses supply the item manager and may
 * extend the display and unlock steps.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.GameItems.Components.AbstractClasses;
using GameFramework.GameStructure.GameItems.ObjectModel;
using GameFramework.Localisation.ObjectModel;
using GameFramework.UI.Dialogs.Components;
using UnityEngine;
using UnityEngine.UI;

using GaldaRix.UI.Dialogs.Components;

namespace GaldaRix.UI.Buttons.Components
{	//An Button Click script, when used will call the unity method Unlock. It unlock the selected.
	[RequireComponent(typeof(Button))]
	public abstract class UnlockSelectedButton<T> : GameItemContextBaseRunnable<T> where T: GameItem, new()
	{
		public GameObject ConfirmDialogPrefab  ;
		/// <summary>
		/// When false, an affordable item is unlocked without any dialog.
		/// </summary>
		public bool ShowConfirmWindow;

		/// <summary>
		/// Built on the first confirm and then reused, so the localisation keys come from the item
		/// shown at that first call.
		/// </summary>
		private LocalisableText _confirmTitleText ;
		private LocalisableText _confirmText1 ;

		#region Protected Properties
		
		protected Button _button  ;
		protected T _gameItemToUnlock ;
		/// <summary>
		/// Captured in Unlock so that ProcessUnlock neither fires the event nor charges coins for
		/// an item already unlocked when clicked.
		/// </summary>
		protected bool _alreadyUnlocked = false ;

		#endregion

		protected override void Awake ()
		{
			// Forces the context to the selected item, so GetGameItem returns whatever is selected
			// at click time.
			Context.ContextMode = GameItemContext.ContextModeType.Selected ;

			base.Awake();

			_button = GetComponent <Button> ();
			
			_button.onClick.AddListener (Unlock);
		}

		public override void RunMethod (bool isStart = true)
		{
			//To overide the IRunnable set to nothing
		}

		public void Unlock ()
		{
			var gameItem = GetGameItem<T>();
			if (gameItem != null) {
				_gameItemToUnlock = gameItem ;
				_alreadyUnlocked = _gameItemToUnlock.IsUnlocked ;
				
				// Example: a cost of 500 with 300 coins takes the cannot-unlock path, while
				// exactly 500 coins passes and proceeds.
				if (gameItem.ValueToUnlock > GameManager.Instance.Player.Coins) {
					DisplayCanNotUnlockWindow();
				}
				else if (ShowConfirmWindow) {
					DisplayConfirmWindow();
				}
				else {
					ProcessUnlock();
				}
			}
		}

		/// <summary>
		/// Does nothing when no purchasing window is active.
		/// </summary>
		protected virtual void DisplayCanNotUnlockWindow() {
			if (GaldaRixPurchasing.IsActive) {
				GaldaRixPurchasing.Instance.Show();
			}
		}
		
		protected virtual void DisplayConfirmWindow() {
			if (_confirmTitleText == null) {
				_confirmTitleText = new LocalisableText {
					IsLocalised = true,
					Data = _gameItemToUnlock.IdentifierBase + ".Unlock.Title"
				} ;
			}
			if (_confirmText1 == null) {
				_confirmText1 = new LocalisableText {
					IsLocalised = true,
					Data = _gameItemToUnlock.IdentifierBase + ".Unlock.Confirm.Text1",
				};
			}

			var dialogInstance = DialogManager.Instance.Create(ConfirmDialogPrefab);
			
			// Title and body are formatted with name, description and cost as arguments 0, 1 and
			// 2; an empty body is passed as null.
			dialogInstance.Show(
				_confirmTitleText.FormatValue(_gameItemToUnlock.Name, _gameItemToUnlock.Description, _gameItemToUnlock.ValueToUnlock), 
				null,
				ValueOrNull(_confirmText1.FormatValue(_gameItemToUnlock.Name, _gameItemToUnlock.Description, _gameItemToUnlock.ValueToUnlock)),
				callback: ConfirmWindowCallback);
		}

		/// <summary>
		/// Any result other than Ok leaves coins and the item untouched.
		/// </summary>
		void ConfirmWindowCallback(DialogInstance dialogInstance) {
			if (dialogInstance.DialogResult == DialogInstance.DialogResultType.Ok) {
				ProcessUnlock();				
			}
		}
		
		protected virtual void ProcessUnlock() {
			if (!_alreadyUnlocked) {
				// Fires the manager's Unlocked event, then deducts the cost and saves the player's
				// preferences.
				GetGameItemManager().Unlocked.Invoke (_gameItemToUnlock); 

				GameManager.Instance.Player.Coins -= _gameItemToUnlock.ValueToUnlock;
				GameManager.Instance.Player.UpdatePlayerPrefs(); //Save
			}
		}
		
		private static string ValueOrNull(string value) {
			return string.IsNullOrEmpty(value) ? null : value;
		}
	}
}
