using System;

namespace UserPlugsBase.IPC
{
    /// <summary>
    /// A user plug-in's command to Cal2.exe: the request goes into Cal2.exe's mailbox of the
    /// session ("ACAL_IPC_MAIL" + session ID), and Cal2.exe acknowledges it in the plug-in's
    /// mailbox ("USERPLUGIN_IPC_MAIL" + session ID) once it has written the response file.
    /// </summary>
    public class UserPluginIPCCommand
    {
        private readonly string _SessionID;

        public UserPluginIPCCommand(string sessionID)
        {
            _SessionID = sessionID;
        }

        /// <summary>
        /// Sends the message and waits at most <paramref name="timeout"/> for Cal2.exe's answer;
        /// false when none came in time.
        /// </summary>
        protected bool SendMessageAndWaitResponse(IPCMessage msg, TimeSpan timeout)
        {
            using (ProcessMailBox acalMailbox = new ProcessMailBox("ACAL_IPC_MAIL" + _SessionID, 1048576))
            using (ProcessMailBox userPluginMailbox = new ProcessMailBox("USERPLUGIN_IPC_MAIL" + _SessionID, 8192))
            {
                acalMailbox.Content = msg;
                return userPluginMailbox.Receive(timeout) is UserPluginIPCResponseMessage;
            }
        }
    }
}
