using GaldaRix.GameStructure.Players.Components;
using GameFramework.GameStructure;
using GameFramework.GameObjects.Components;
using GameFramework.Messaging;
using UnityEngine;



namespace GaldaRix.GameStructure.Players.Messages
{

    /// <summary>
    /// Class PlayerRageValueChangedMessage.
    /// </summary>
    public class PlayerRageValueChangedMessage : BaseMessage
    {
    }
}
