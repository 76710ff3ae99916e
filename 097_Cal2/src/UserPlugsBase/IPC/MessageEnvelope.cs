/*
 * Serializable pair of an integer ID and an untyped message payload.
 */
using System;

namespace UserPlugsBase.IPC
{
    [Serializable()]
    public struct MessageEnvelope
    {
        public int ID;
        public object Message;
    }
}
