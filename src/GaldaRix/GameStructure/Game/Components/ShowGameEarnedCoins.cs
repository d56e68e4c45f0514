/*
 * On every enable, writes coin figures from GaldaRixSettings into the required Text, and Format
 * chooses which ones appear.
 */
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GaldaRix.GameStructure.Game.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.GameStructure.Game.Components
{
    [RequireComponent(typeof(Text))]
    public class ShowGameEarnedCoins : MonoBehaviour
    {
        [Tooltip("在场景中拾取的金币数量显示格式\n0 - 所有获得金币\n1 - 拾取的金币\n2 - 额外奖励金币\n3 - 目标奖励金币")]
        public string Format = "{0}";

        private void OnEnable()
        {
            // Index 0 is GameCoins plus GameCoinsAdd, then those two alone, then GameMonsterCoins;
            // GameCoins 50 with GameCoinsAdd 20 shows "70" under the default format.
            GetComponent<Text>().text = string.Format(this.Format,
                GaldaRixSettings.Instance.GameCoins + GaldaRixSettings.Instance.GameCoinsAdd,
                GaldaRixSettings.Instance.GameCoins,
                GaldaRixSettings.Instance.GameCoinsAdd,
                GaldaRixSettings.Instance.GameMonsterCoins
            );
        }
    }
}
