/*
 * Event data for an ended session: its ID, a reason text and when it ended.
 */
using System;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    public class SessionDisconnectedEventArgs : EventArgs
    {
        public string SessionId { get; set; }

        public string Reason { get; set; }

        public DateTime DisconnectedTime { get; set; }
    }
}
