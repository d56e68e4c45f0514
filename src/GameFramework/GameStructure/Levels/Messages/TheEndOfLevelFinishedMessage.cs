/*
 * A message with no data, queued when no further level or world remains.
 */
namespace GameFramework.GameStructure.Levels.Messages
{
    using GameFramework.Messaging;

    public class TheEndOfLevelFinishedMessage : BaseMessage
    {
    }
}
