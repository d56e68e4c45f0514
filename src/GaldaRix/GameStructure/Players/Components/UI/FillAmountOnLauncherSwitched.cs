using GaldaRix.GameStructure.Players;
using GaldaRix.GameStructure.Players.Components;
using GaldaRix.GameStructure.Players.Messages;
using GameFramework.Messaging.Components.AbstractClasses;
using UnityEngine;
using UnityEngine.UI;



namespace GaldaRix.GameStructure.Players.Components.UI
{


    /// <inheritdoc />
    /// <summary>
    /// A class to apply fill amount on value changedd of Launcher Energy.
    /// </summary>
    [RequireComponent(typeof(Image))]
    [AddComponentMenu("GaldaRix/Player/UI/FillAmountOnLauncherSwitched")]
    public class FillAmountOnLauncherSwitched : RunOnMessage<PlayerLauncherSwitchedMessage>
    {
        /// <summary>
        /// Chooses which gauge this image shows: EquippedLauncher reads the equipped launcher's
        /// energy, and any other value reads the sparing launcher's energy.
        /// </summary>
        public PlayerLauncherType LauncherType;



        /// <summary>
        /// Runs only on a launcher switch, so energy changes between switches do not refresh this
        /// image. Returns false while no PlayerLauncherManager is active.
        /// </summary>
        public override bool RunMethod(PlayerLauncherSwitchedMessage message)
        {
            if (!PlayerLauncherManager.IsActive)
                return false;

            // - Set fill amount of the Image element of ths game object        
            GetComponent<Image>().fillAmount = LauncherType == PlayerLauncherType.EquippedLauncher
                ? PlayerLauncherManager.Instance.EnergyPercentageOfEquippedLauncher
                : PlayerLauncherManager.Instance.EnergyPercentageOfSparingLauncher;
            return true;
        }

    }
}
