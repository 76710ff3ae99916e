/*
 * Serializable request carrying its Session, an integer Client and an untyped Body.
 */
using System;

namespace UserPlugsBase.IPC.Server
{
    [Serializable()]
    public struct Request
    {
        public Session Session;
        public int Client;
        public object Body;
    }
}
