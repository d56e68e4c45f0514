/*
 * On every enable, splits GaldaRixSettings.GameCostTime into hours, minutes and seconds and writes
 * them through Format into the required Text.
 */
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GaldaRix.GameStructure.Game.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.GameStructure.Game.Components
{
    [RequireComponent(typeof(Text))]
    public class ShowGameCostTime : MonoBehaviour
    {
        [Tooltip("整场战斗所耗时间的显示格式（时分秒）")]
        public string Format = "{0:D2}:{1:D2}:{2:D2}";

        private void OnEnable()
        {
            var costTime = GaldaRixSettings.Instance.GameCostTime;
            // With whole seconds, 3725 gives 1 hour, 2 minutes and 5 seconds, shown as "01:02:05".
            var hour = costTime / 3600;
            var minute = (costTime % 3600) / 60;
            var second = (costTime % 3600) % 60;

            GetComponent<Text>().text = string.Format(this.Format, hour, minute, second);
        }
    }
}
