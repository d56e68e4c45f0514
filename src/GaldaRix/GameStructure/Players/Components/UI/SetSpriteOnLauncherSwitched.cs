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
    /// A class to apply the sprite of the launcher when the launcher is switched.
    /// </summary>
    [RequireComponent(typeof(Image))]
    [AddComponentMenu("GaldaRix/Player/UI/SetSpriteOnLauncherSwitched")]
    public class SetSpriteOnLauncherSwitched : RunOnMessage<PlayerLauncherSwitchedMessage>
    {
        /// <summary>
        /// EquippedLauncher shows the equipped launcher's sprite, and any other value shows the
        /// sparing launcher's sprite.
        /// </summary>
        public PlayerLauncherType LauncherType;



        /// <summary>
        /// Runs only on a launcher switch. Returns false while no PlayerLauncherManager is active,
        /// so the image keeps its previous sprite.
        /// </summary>
        public override bool RunMethod(PlayerLauncherSwitchedMessage message)
        {
            if (!PlayerLauncherManager.IsActive)
                return false;

            // - Set sprite of the Image element of ths game object        
            GetComponent<Image>().sprite = LauncherType == PlayerLauncherType.EquippedLauncher
                ? PlayerLauncherManager.Instance.SpriteOfEquippedLauncher
                : PlayerLauncherManager.Instance.SpriteOfSparingLauncher;
            return true;
        }

    }
}
