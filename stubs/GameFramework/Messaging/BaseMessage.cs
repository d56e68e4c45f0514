// Replacement for the Game Framework asset: the message base, written from its callers in this repository.
namespace GameFramework.Messaging
{
    /// <summary>A message queued through GameManager.SafeQueueMessage and delivered to its listeners.</summary>
    public abstract class BaseMessage
    {
    }

    /// <summary>A message listener; it returns whether it handled the message.</summary>
    public delegate bool MessageListenerDelegate(BaseMessage message);
}
