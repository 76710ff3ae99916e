using System;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// A link a device driver talks through; a driver made from settings gets the client those
    /// settings ask for.
    /// </summary>
    public interface ICommClient : IClient, IDisposable
    {
        /// <summary>
        /// Sends a command that expects no reply.
        /// </summary>
        void ExetuteNonQuery(iCommand command);
    }
}
