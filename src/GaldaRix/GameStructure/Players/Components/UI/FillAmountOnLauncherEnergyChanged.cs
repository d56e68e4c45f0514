/*
 * Sets the attached Image's fill to the energy percentage of the equipped or the spare launcher,
 * chosen by LauncherType, whenever a launcher energy message arrives.
 */
using GaldaRix.GameStructure.Players.Messages;
using GameFramework.Messaging.Components;
using GameFramework.Messaging.Components.AbstractClasses;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.GameStructure.Players.Components.UI
{
    [AddComponentMenu("GaldaRix/Player/UI/FillAmountOnLauncherEnergyChanged")]
    [RequireComponent(typeof(Image))]
    public class FillAmountOnLauncherEnergyChanged : RunOnMessage<PlayerLauncherEnergyChangedMessage>
    {
        public PlayerLauncherType LauncherType;

        /// <summary>
        /// Returns false without touching the image when no manager exists; checking IsActive first
        /// avoids creating one through Instance.
        /// </summary>
        public override bool RunMethod(PlayerLauncherEnergyChangedMessage message)
        {
            if (!PlayerLauncherManager.IsActive)
            {
                return false;
            }

            var image = GetComponent<Image>();
            image.fillAmount = LauncherType == PlayerLauncherType.EquippedLauncher ? PlayerLauncherManager.Instance.EnergyPercentageOfEquippedLauncher : PlayerLauncherManager.Instance.EnergyPercentageOfSparingLauncher;

            return true;
        }
    }
}
