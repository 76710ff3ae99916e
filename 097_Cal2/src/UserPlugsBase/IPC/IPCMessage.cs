using System;

namespace UserPlugsBase.IPC
{
    /// <summary>
    /// A message passed between Cal2.exe and a user plug-in through a process mailbox; it is
    /// binary-serialized, so every message type must be marked Serializable.
    /// </summary>
    [Serializable]
    public class IPCMessage
    {
        public IPCMessage()
        {
        }
    }

    /// <summary>
    /// Cal2.exe's acknowledgement that it has handled a plug-in's request; the answer itself is
    /// written to the request's response file.
    /// </summary>
    [Serializable]
    public class UserPluginIPCResponseMessage : IPCMessage
    {
    }
}
