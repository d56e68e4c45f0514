/*
 * On every enable, writes GaldaRixSettings.GameMonsterCount through Format into the required Text;
 * it is read once per enable, not every frame.
 */
using GaldaRix.GameStructure.Game.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.GameStructure.Game.Components
{
    [RequireComponent(typeof(Text))]
    public class ShowGameKilledCount : MonoBehaviour
    {
        [Tooltip("在场景中击杀怪物的数量显示格式")]
        public string Format = "{0}";

        private void OnEnable()
        {
            GetComponent<Text>().text = string.Format(this.Format,
                GaldaRixSettings.Instance.GameMonsterCount
            );
        }
    }
}
