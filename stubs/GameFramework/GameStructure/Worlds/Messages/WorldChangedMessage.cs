// Replacement for the Game Framework asset: WorldChangedMessage, written from its callers in this repository.
namespace GameFramework.GameStructure.Worlds.Messages
{
    using Messaging;
    using ObjectModel;

    /// <summary>Another world was selected.</summary>
    public class WorldChangedMessage : BaseMessage
    {
        public WorldChangedMessage(World newWorld, World oldWorld)
        {
            NewWorld = newWorld;
            OldWorld = oldWorld;
        }

        public World NewWorld { get; private set; }

        public World OldWorld { get; private set; }
    }
}
