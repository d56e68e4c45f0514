/*
 * Turns a click on the required Button into a rage shot from the player's launcher manager.
 */
using GaldaRix.GameStructure.Players;
using GaldaRix.GameStructure.Players.Components;
using GameFramework.UI.Buttons.Components.AbstractClasses;
using UnityEngine;
using UnityEngine.UI;



namespace GaldaRix.GameStructure.Players.Components.UI
{


    /// <summary>
    /// A class to handle button clicking to run rage shooting
    /// </summary>
    [RequireComponent(typeof(Button))]
    [AddComponentMenu("GaldaRix/Player/UI/OnButtonClickRageShooting")]
    public class OnButtonClickRageShooting : OnButtonClick
    {


        /// <inheritdoc />
        public override void OnClick()
        {
            // Clicks are dropped while no launcher manager singleton is active.
            if (PlayerLauncherManager.IsActive)
                PlayerLauncherManager.Instance.RageShooting();
        }
    }
}
