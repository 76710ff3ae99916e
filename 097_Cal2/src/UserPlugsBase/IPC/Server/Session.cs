/*
 * Serializable session identity that wraps a single Guid.
 */
using System;

namespace UserPlugsBase.IPC.Server
{
    [Serializable()]
    public struct Session
    {
        public Guid ID;
    }
}
