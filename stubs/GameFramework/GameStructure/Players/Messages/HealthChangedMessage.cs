// Replacement for the Game Framework asset: HealthChangedMessage, written from its callers in this repository.
namespace GameFramework.GameStructure.Players.Messages
{
    using Messaging;

    /// <summary>The player's health (0..1) changed.</summary>
    public class HealthChangedMessage : BaseMessage
    {
        public HealthChangedMessage(float newHealth)
        {
            NewHealth = newHealth;
        }

        public float NewHealth { get; private set; }
    }
}
