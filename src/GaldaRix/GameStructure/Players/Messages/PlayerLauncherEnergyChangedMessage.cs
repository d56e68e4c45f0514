using GaldaRix.GameStructure.Players.Components;
using GameFramework.GameStructure;
using GameFramework.GameObjects.Components;
using GameFramework.Messaging;
using UnityEngine;



namespace GaldaRix.GameStructure.Players.Messages
{

    /// <summary>
    /// Class PlayerLauncherEnergyChangedMessage.
    /// </summary>
    public class PlayerLauncherEnergyChangedMessage : BaseMessage
    {
    }
}
