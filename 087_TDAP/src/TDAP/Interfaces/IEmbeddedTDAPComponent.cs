using System;

namespace TDAP.Interfaces
{
    /// <summary>
    /// A TDAP component that runs inside the program: loaded from its assembly, initialized for
    /// the instrument type under test, and connected to the TDAP server.
    /// </summary>
    public interface IEmbeddedTDAPComponent : IDisposable
    {
        void Initialize(TdapInstrumentType instrumentType);

        /// <summary>
        /// Connects to the TDAP server; true when the connection stands.
        /// </summary>
        bool ConnectTDAPServer(string ipAddress, int port);

        void DisconnectTDAPServer();

        /// <summary>
        /// Shows the component's own communication settings.
        /// </summary>
        void SetCommunicationConfig();
    }
}
