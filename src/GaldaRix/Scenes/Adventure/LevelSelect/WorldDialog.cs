/*
 * Lists one world's levels as LevelItem buttons and starts the chosen level. GameSetup finds the
 * canvas, scroll view, start button and text fields, some by object name, and hides the canvas.
 * Show rebuilds the scroll content, picks a default selection and opens the canvas. Hide closes it
 * and runs the close callback once. Item clicks come back through SetSelectedLevelItem, and
 * StartGame commits the world and level to GameManager and loads the level.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameObjects;
using GameFramework.GameStructure.Worlds.ObjectModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework.GameStructure;
using GaldaRix.GameStructure.Game.ObjectModel;

namespace GaldaRix.Scenes.Adventure.LevelSelect
{
    public class WorldDialog : Singleton<WorldDialog>
    {
        private Text _worldName;
        private Text _worldDesc;
        private Button _btnStartGame;
        private ScrollRect _scrollLevels;
        private Canvas _canvas;

        private readonly List<LevelItem> LevelItems = new List<LevelItem>();

        private Action _onCloseHandler;

        public LevelItem levelItemPrefab;

        public LevelItem SelectedLevelItem { get; private set; }

        public World TargetWorld { get; private set; }

        protected override void GameSetup()
        {
            base.GameSetup();
            this._canvas = this.GetComponentInChildren<Canvas>(true);
            this._canvas.gameObject.SetActive(false);
            // The canvas object stays inactive but its Canvas component is enabled, so activating
            // the object in Show is enough to display it.
            this._canvas.enabled = true;
            this._scrollLevels = this._canvas.gameObject.GetComponentInChildren<ScrollRect>(true);
            _btnStartGame = this._canvas.gameObject.GetChildComponentOnNamedGameObject<Button>("StartGame", true);
            _btnStartGame.gameObject.SetActive(false);

            this._worldName = this._canvas.gameObject.GetChildComponentOnNamedGameObject<Text>("WorldName", true);
            this._worldDesc = this._canvas.gameObject.GetChildComponentOnNamedGameObject<Text>("WorldDesc", true);
        }

        public bool SetSelectedLevelItem(LevelItem levelItem)
        {
            // Only items built by the latest Show are accepted; any other item returns false and
            // leaves the selection as it was.
            foreach (var item in this.LevelItems)
            {
                if (item != levelItem)
                    continue;

                this._btnStartGame.gameObject.SetActive(this.TargetWorld.IsUnlocked && levelItem.TargetLevel.IsUnlocked);

                if (this.SelectedLevelItem != levelItem)
                {
                    // The old item's highlight is removed here; the new item highlights itself in
                    // its own OnClick.
                    if (this.SelectedLevelItem != null)
                        this.SelectedLevelItem.RemoveSelectedState();

                    this.SelectedLevelItem = levelItem;
                }

                return true;
            }

            return false;
        }

        public void StartGame()
        {
            if (this.TargetWorld != null && this.SelectedLevelItem != null && this.SelectedLevelItem.TargetLevel != null && this.TargetWorld.IsUnlocked && this.SelectedLevelItem.TargetLevel.IsUnlocked)
            {
                GameManager.Instance.Worlds.SetSelected(this.TargetWorld);
                GameManager.Instance.Levels.SetSelected(this.SelectedLevelItem.TargetLevel);

                var levelNumber = GameManager.Instance.Levels.Selected.Number;
                GaldaRixSettings.Instance.SetStartLevel(levelNumber);
                GameKernel.LoadLevelByNumber(levelNumber, false);
            }
        }

        public void Show(World world, Action onClose = null)
        {
            this._btnStartGame.gameObject.SetActive(false);
            this._onCloseHandler = onClose;
            this.TargetWorld = world;

            this._worldName.text = world.Name;
            this._worldDesc.text = world.Description;

            this.ClearLevels();

            // If no level is unlocked, index stays 1 and the scroll stays at the start.
            var index = 1;
            
            var count = 0;
            foreach (var level in world.Levels)
            {
                var go = GameObject.Instantiate(this.levelItemPrefab.gameObject, this._scrollLevels.content);
                var item = go.GetComponent<LevelItem>();
                item.Initialize(level);
                this.LevelItems.Add(item);

                if (level.IsUnlocked)
                {
                    // Each unlocked level overwrites the selection, so the default is the last
                    // unlocked level, and index holds its zero-based position.
                    index = count;
                    this.SelectedLevelItem = item;
                }

                count++;
            }

            // - Show canvas
            this._canvas.gameObject.SetActive(true);


            if (index > 3)
            {
                // With 20 levels, index 8 scrolls to 8/20 = 0.4, while index 18 is not below 17
                // and scrolls to the far end, 1.
                var percentage = index < world.Levels.Items.Length - 3 ? index / (float)world.Levels.Items.Length : 1;
                this._scrollLevels.horizontalNormalizedPosition = percentage;
            }
            else
            {
                this._scrollLevels.horizontalNormalizedPosition = 0;
            }


        }

        public void Hide()
        {
            this._canvas.gameObject.SetActive(false);

            if (this._onCloseHandler != null)
            {
                this._onCloseHandler();
                // The handler is cleared after its call, so a second Hide does not run it again.
                this._onCloseHandler = null;
            }
        }

        private void ClearLevels()
        {
            for (var i = this._scrollLevels.content.childCount - 1; i >= 0; i--)
            {
                var child = this._scrollLevels.content.GetChild(i);
                GameObject.Destroy(child.gameObject);
            }

            // Destroy takes effect only at the end of the frame, so children are detached now and
            // the content is empty before Show adds new items.
            this._scrollLevels.content.DetachChildren();
            this.LevelItems.Clear();
        }
    }
}
