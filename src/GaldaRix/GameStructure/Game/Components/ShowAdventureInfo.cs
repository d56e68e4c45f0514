/*
 * Shows a running coin total in a Text. At Start, GaldaRixSettings supplies the coins carried in
 * for the current level number. Each frame while the level is running, that base is added to the
 * level's own coins.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GaldaRix.GameStructure.Game.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.GameStructure.Game.Components
{
    public class ShowAdventureInfo : MonoBehaviour
    {
        public Text textLevelCoins;
        private float lastCostTime;
        private int lastCoins;

        private void Awake()
        {
            // Falls back to a Text on the same object; if none exists, Update never writes.
            if (this.textLevelCoins == null)
            {
                this.textLevelCoins = GetComponent<Text>();
            }

            if (this.textLevelCoins != null)
            {
                this.textLevelCoins.text = "0";
            }
        }

        private void Start()
        {
            if (GameManager.IsActive && LevelManager.IsActive)
            {
                // The base coins are filled through ref; when either manager is inactive,
                // lastCoins stays 0.
                GaldaRixSettings.Instance.UpdateAdventureInfo(LevelManager.Instance.Level.Number, ref lastCoins, ref lastCostTime);
            }
        }

        private void Update()
        {
            if (LevelManager.IsActive && LevelManager.Instance.IsLevelRunning && this.textLevelCoins != null)
            {
                // A base of 120 with 15 coins picked up in the level shows "135".
                var currentCoins = this.lastCoins + LevelManager.Instance.Level.Coins;
                this.textLevelCoins.text = currentCoins.ToString();
            }
        }
    }
}
