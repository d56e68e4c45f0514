/*
 * Builds one launcher row in the launcher picker and wires its buttons. Initialize reads the
 * selected character's CharacterExtension and picks a Status from the item: equipped first, then
 * unlocked, then level-locked or purchasable. It passes that Status to SetStatus, which sets the
 * edge and button sprites, the price area, the button label and the select button's click action.
 * Click actions equip the launcher, or spend coins to unlock and equip it, or open the purchasing
 * dialog, and then close the GaldaRixBulletLaunchers panel through Done or Cancel. Each UI
 * reference is null-checked before use, so any of them may be left unassigned.
 */
using GameFramework.GameStructure;
using GameFramework.GameStructure.Characters.Messages;
using GameFramework.GameStructure.Characters.ObjectModel;
using GameFramework.Localisation;
using GaldaRix.GameObjects.Components;
using GaldaRix.GameStructure.Characters.ObjectModel;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.GameStructure.Launcher.ObjectModel;

using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.UI.Dialogs.Components.BulletLaunchers
{
    public class BulletLaunchersItem : MonoBehaviour
    {
        /// <summary>
        /// The states are never used as numbers; Initialize's order of checks decides which one
        /// applies.
        /// </summary>
        private enum Status
        {
            Equiped = 0,
            Unlocked,
            Purchasable,
            LevelUnlock
        }

        [Header("Templates")]
        [SerializeField]
        private Sprite _spriteEquipedEdge;

        [SerializeField]
        private Sprite _spriteDisableEdge;

        [SerializeField]
        private Sprite _spriteOwnedEdge;

        [SerializeField]
        private Sprite _buttonBgEquiped;

        [SerializeField]
        private Sprite _buttonBgNormal;


        [Header("GameObjects")]
        [SerializeField]
        private Button _buttonPreview;

        [SerializeField]
        private Image _imagePreview;

        [SerializeField]
        private Image _imageBulletEdge;

        [SerializeField]
        private Image _imageBullet;

        [SerializeField]
        private Text _textName;

        [SerializeField]
        private Text _textDescription;

        [SerializeField]
        private Button _buttonSelect;

        [SerializeField]
        private Image _buttonBackground;

        [SerializeField]
        private Text _buttonLabel;

        [SerializeField]
        private GameObject _PriceArea;

        [SerializeField]
        private Text _textPrice;

		/// <summary>
		/// These keys go to GlobalLocalisation, and _keyUnlockInLevel is formatted with the
		/// unlocking level's name.
		/// </summary>
		[Header("Localisation")]
		[SerializeField]
		private string _keySelect = "Launcher.Select";
		[SerializeField]
		private string _keyUnlockInLevel = "Launcher.LevelUnlock";
		[SerializeField]
		private string _keyEquiped = "Launcher.Equiped";
        

        /// <summary>
        /// Runs once per cloned row, and can safely run again on the same row because both buttons
        /// drop their old listeners first.
        /// </summary>
        public void Initialize(LauncherItem item)
        {
            // 当前角色
            var character = GameManager.Instance.Characters.Selected;
            // The selected character's data is reloaded on every call, before its extension is
            // asked which launcher is equipped.
            character.LoadData();

            var extension = character.GetExtension<CharacterExtension>();

            // This check comes first, so an equipped launcher shows as equipped whatever its
            // IsUnlocked flag says.
            if (extension.IsSameLauncher(item.Launcher))
            {
                SetStatus(item, extension, Status.Equiped);
            }
            else if (item.IsUnlocked)
            {
                SetStatus(item, extension, Status.Unlocked);
            }
            else
            {
                switch (item.UnlockType)
                {
                    // A level-locked item shows no price (0 coins) and passes the level name into
                    // the label text.
                    case LauncherUnlockType.Level:
                        {
                            SetStatus(item, extension, Status.LevelUnlock, 0, item.UnlockLevelName);
                        }
                        break;
                    // Every other unlock type is treated as a coin purchase priced at
                    // CoinsToUnlock.
                    default:
                        {
                            SetStatus(item, extension, Status.Purchasable, item.CoinsToUnlock);
                        }
                        break;
                }
            }

            // With no clip the preview image is hidden and no preview listener is attached.
            if (item.MoveClip == null)
            {
                if (_imagePreview != null)
                {
                    _imagePreview.enabled = false;
                }
            }
            else if (_buttonPreview != null)
            {
                if (_imagePreview != null)
                {
                    _imagePreview.enabled = true;
                }

                // Old listeners are cleared so that calling Initialize again does not stack
                // several handlers on one button.
                _buttonPreview.onClick.RemoveAllListeners();
                _buttonPreview.onClick.AddListener(()=>
                {
                    // The clip plays only while the video player is active; otherwise the click
                    // does nothing.
                    if (GaldaRixVideoPlayer.IsActive)
                    {
                        GaldaRixVideoPlayer.Instance.Show(item.MoveClip, item.Launcher.Name);
                    }
                });
            }

            if (_imageBullet != null)
            {
                _imageBullet.sprite = item.Launcher.Sprite;
            }

            if (_textName != null)
            {
                _textName.text = item.Launcher.Name;
            }

            if (_textDescription != null)
            {
                _textDescription.text = item.Launcher.Description;
            }
        }

        /// <summary>
        /// coins only matters for Purchasable and levelName only for LevelUnlock; the other states
        /// leave them at 0 and an empty string.
        /// </summary>
        private void SetStatus(LauncherItem item, CharacterExtension ext, Status state, int coins = 0, string levelName = "")
        {
            if (_imageBulletEdge != null)
            {
                switch (state)
                {
                    case Status.Equiped:
                        _imageBulletEdge.sprite = _spriteEquipedEdge;
                        break;
                    case Status.Unlocked:
                        _imageBulletEdge.sprite = _spriteOwnedEdge;
                        break;
                    // Purchasable and LevelUnlock share the disabled edge sprite.
                    default:
                        _imageBulletEdge.sprite = _spriteDisableEdge;
                        break;
                }
            }

            if(_buttonBackground != null)
            {
                switch(state)
                {
                    case Status.Equiped:
                        _buttonBackground.sprite = _buttonBgEquiped;
                        break;
                    default:
                        _buttonBackground.sprite = _buttonBgNormal;
                        break;
                }
            }
            
            if (_PriceArea != null)
            {
                // Only purchasable rows show the price area. The price text is still written for
                // every state, so other states hold a hidden "0".
                _PriceArea.SetActive(state == Status.Purchasable);

                if (_textPrice != null)
                {
                    _textPrice.text = coins.ToString();
                }
            }

            if (_buttonLabel != null)
            {
                // For purchasable rows the label is hidden and the price takes its place; the
                // default case leaves their label text unchanged.
                _buttonLabel.gameObject.SetActive(state != Status.Purchasable);
                switch (state)
                {
					case Status.Equiped:
						_buttonLabel.text = GlobalLocalisation.GetText(_keyEquiped);
						break;
					case Status.Unlocked:
						_buttonLabel.text = GlobalLocalisation.GetText(_keySelect);
						break;
					case Status.LevelUnlock:
						_buttonLabel.text = GlobalLocalisation.FormatText(_keyUnlockInLevel, levelName);
                        break;
                    default:
                        break;
                }
            }
            
            if (_buttonSelect != null)
            {
                // Listeners are cleared before the current state's action is added, so only one
                // action is ever bound.
                _buttonSelect.onClick.RemoveAllListeners();
                switch (state)
                {
                    case Status.Equiped:
                        {
                            // Clicking the launcher that is already equipped changes nothing and
                            // just closes the panel.
                            _buttonSelect.onClick.AddListener(() =>
                            {
                                GaldaRixBulletLaunchers.Instance.Cancel();
                            });
                        }
                        break;
                    case Status.Unlocked:
                        {
                            _buttonSelect.onClick.AddListener(() =>
                            {
                                // The launcher is equipped, a CharacterChangedMessage for the
                                // selected character is queued so listeners can refresh, and then
                                // the panel closes.
                                ext.SwitchBulletLauncher(item.Launcher);

                                GameManager.SafeQueueMessage(
                                    new CharacterChangedMessage(
                                        GameManager.Instance.Characters.Selected));

                                GaldaRixBulletLaunchers.Instance.Done();
                            });
                        }
                        break;
                    case Status.Purchasable:
                        {
                            _buttonSelect.onClick.AddListener(() =>
                            {
                                var player = GameManager.Instance.Player;
                                // The price is read again from the item at click time. For
                                // example, 200 coins against a cost of 150 leaves 50, unlocks the
                                // item and equips it. With 100 coins nothing is spent, and the
                                // purchasing dialog opens while this panel closes.
                                if (player.Coins >= item.CoinsToUnlock)
                                {
                                    player.Coins -= item.CoinsToUnlock;
                                    item.IsUnlocked = true;
                                    ext.SwitchBulletLauncher(item.Launcher);

                                    GameManager.SafeQueueMessage(
                                        new CharacterChangedMessage(
                                            GameManager.Instance.Characters.Selected));
                                    GaldaRixBulletLaunchers.Instance.Done();
                                }
                                else
                                {
                                    GaldaRixPurchasing.Instance.Show();
                                    GaldaRixBulletLaunchers.Instance.Cancel();
                                }
                            });
                        }
                        break;
                    // No listener is added, so the select button of a level-locked row does
                    // nothing.
                    case Status.LevelUnlock:
                        {
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
