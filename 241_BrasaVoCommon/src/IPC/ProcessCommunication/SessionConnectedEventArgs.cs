/*
 * Event data for a newly connected session: its ID, the connect time, its addressing header and an
 * associated request.
 */
using System;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    public class SessionConnectedEventArgs : EventArgs
    {
        public string SessionId { get; set; }

        public DateTime ConnectedTime { get; set; }

        public ProcessMessageInfo ProcessMessageInfo { get; set; }

        public ProcessRequestMessage RequestMessage { get; set; }
    }
}
