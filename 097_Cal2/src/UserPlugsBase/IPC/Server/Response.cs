/*
 * Serializable response with the same Session, Client and Body shape as Request.
 */
using System;

namespace UserPlugsBase.IPC.Server
{
    [Serializable()]
    public struct Response
    {
        public Session Session;
        public int Client;
        public object Body;
    }
}
