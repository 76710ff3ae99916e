// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
namespace Cal2.Core.Interfaces
{
    /// <summary>
    /// Delivers messages by key to the [MessageMediatorTarget] methods of registered objects.
    /// </summary>
    public interface IMessageMediator
    {
        /// <summary>
        /// Registers the [MessageMediatorTarget] methods of the object; the object is held weakly.
        /// </summary>
        void Register(object view);

        /// <summary>
        /// Removes every method of the object from delivery.
        /// </summary>
        void Unregister(object view);

        /// <summary>
        /// Calls every registered method of the key whose parameter accepts the message; true when
        /// at least one was called.
        /// </summary>
        bool SendMessage<T>(string key, T message);
    }
}
