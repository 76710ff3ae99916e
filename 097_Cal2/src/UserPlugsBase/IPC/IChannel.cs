/*
 * Sends and receives untyped objects, with an overload for each that takes a TimeSpan timeout, and
 * inherits the IReliability dump members.
 */
using System;

namespace UserPlugsBase.IPC
{
    public interface IChannel : IReliability
    {
        void Send(object item);

        void Send(object item, TimeSpan timeout);

        object Receive();

        object Receive(TimeSpan timeout);
    }
}
