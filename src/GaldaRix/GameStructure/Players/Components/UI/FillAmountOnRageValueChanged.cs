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
    /// A class to apply fill amount on value changedd of Launcher Rage.
    /// </summary>
    [RequireComponent(typeof(Image))]
    [AddComponentMenu("GaldaRix/Player/UI/FillAmountOnRageValueChanged")]
    public class FillAmountOnRageValueChanged : RunOnMessage<PlayerRageValueChangedMessage>
    {



        /// <summary>
        /// Refreshes the rage gauge from the manager's percentage rather than from the message,
        /// which carries no data. Returns false while no PlayerLauncherManager is active.
        /// </summary>
        public override bool RunMethod(PlayerRageValueChangedMessage message)
        {
            if (!PlayerLauncherManager.IsActive)
                return false;

            // - Set fill amount of the Image element of ths game object        
            GetComponent<Image>().fillAmount = PlayerLauncherManager.Instance.PercentageOfRageValue;
            return true;
        }

    }
}
