// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;

namespace Cal2.Core
{
    /// <summary>
    /// Marks a one-parameter method that the message mediator calls with the messages sent under
    /// the key, once its object has been registered with the mediator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class MessageMediatorTargetAttribute : Attribute
    {
        public MessageMediatorTargetAttribute(string key)
        {
            Key = key;
        }

        /// <summary>
        /// The message key the method receives.
        /// </summary>
        public string Key { get; private set; }
    }
}
