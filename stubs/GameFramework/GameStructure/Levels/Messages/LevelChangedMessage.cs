// Replacement for the Game Framework asset: LevelChangedMessage, written from its callers in this repository.
namespace GameFramework.GameStructure.Levels.Messages
{
    using Messaging;
    using ObjectModel;

    /// <summary>Another level was selected.</summary>
    public class LevelChangedMessage : BaseMessage
    {
        public LevelChangedMessage(Level newLevel, Level oldLevel)
        {
            NewLevel = newLevel;
            OldLevel = oldLevel;
        }

        public Level NewLevel { get; private set; }

        public Level OldLevel { get; private set; }
    }
}
