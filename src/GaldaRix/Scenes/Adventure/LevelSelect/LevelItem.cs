/*
 * Drives one level button in the level-select strip. Initialize binds it to a Level, labels it and
 * picks one of four backgrounds by boss and unlocked state, then sends clicks to WorldDialog.
 * Highlighting is shared: WorldDialog clears the previous item's highlight, and OnClick turns this
 * one's on. Each frame Update raises or lowers the inner container by its horizontal screen
 * position, bending the row.
 */
using GameFramework.GameStructure.Levels.ObjectModel;

using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.Scenes.Adventure.LevelSelect
{
    public class LevelItem : MonoBehaviour
    {
        public float maxBendingHeight = 80;
        public Transform itemContainer;
        public GameObject selectedState;

        public Sprite backgroundDefaultLevel;
        public Sprite backgroundDefaultLevelUnlocked;

        public Sprite backgroundBossLevel;
        public Sprite backgroundBossLevelUnlocked;

        private Button _levelButton;
        private Text _levelName;

        
        public Level TargetLevel { get; private set; }

        public void Initialize(Level level)
        {
            // - Set target level
            this.TargetLevel = level;


            // Both lookups include inactive children, and the label is searched only inside the
            // button.
            this._levelButton = this.GetComponentInChildren<Button>(true);

            this._levelName = this._levelButton.GetComponentInChildren<Text>(true);

            this._levelName.text = level.IsBossLevel ? "BOSS" : level.Number.ToString();

            // - Background
            if (level.IsUnlocked)
            {
                this._levelButton.image.sprite = level.IsBossLevel ? this.backgroundBossLevelUnlocked : this.backgroundDefaultLevelUnlocked;
            }
            else
            {
                this._levelButton.image.sprite = level.IsBossLevel ? this.backgroundBossLevel : this.backgroundDefaultLevel;
            }

            // - Setting event to the button
            this._levelButton.onClick.RemoveAllListeners();
            // Listeners are cleared first, so initialising the same item again does not stack
            // click handlers.
            this._levelButton.onClick.AddListener(this.OnClick);


            // - Remove selected state                      
            this.RemoveSelectedState();
        }

        public void RemoveSelectedState()
        {
            if (null != this.selectedState)
            {

                this.selectedState.SetActive(false);
            }
        }

        public void SetSelectedState()
        {
            if (null != this.selectedState)
            {
                this.selectedState.SetActive(true);
            }
        }

        private void OnClick()
        {
            // Select level item
            WorldDialog.Instance.SetSelectedLevelItem(this);

            this.SetSelectedState();
        }

        private void Update()
        {
            // A height of 20 or less turns the bending off.
            if (this.maxBendingHeight > 20)
            {
                // posDiff is the pixel distance from the screen centre: with a width of 1000 and x
                // at 900, posDiff is 400 and ratio is 0.4.
                var posDiff = Mathf.Abs(Mathf.Abs(this.transform.position.x) - Screen.width / 2);
                float ratio = posDiff / Screen.width;
                var pos = this.itemContainer.localPosition;

                var logValue = Mathf.Log10(ratio);
                // Log10 of a ratio at or below 1 is not positive, so only the first term applies
                // there: a ratio of 0.4 and a height of 80 give y = 40 * 0.4 = 16.
                pos.y = maxBendingHeight / 2 * ratio - (logValue > 0 ? logValue : 0) * maxBendingHeight;
                this.itemContainer.localPosition = pos;
            }
        }
    }
}
