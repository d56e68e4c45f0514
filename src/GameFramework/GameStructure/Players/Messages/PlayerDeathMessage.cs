/*
 * Two messages with no data, queued when a player dies and when a player is revived.
 */
namespace GameFramework.GameStructure.Players.Messages
{
    using GameFramework.Messaging;

    public class PlayerDeathMessage : BaseMessage
    {
    }

    public class PlayerReliveMessage : BaseMessage
    {
    }
}
