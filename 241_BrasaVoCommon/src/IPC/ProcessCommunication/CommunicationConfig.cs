/*
 * Settings for a plugin channel: the target session, the transport kind, and a send timeout that
 * defaults to waiting indefinitely.
 */
using System;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    public class CommunicationConfig
    {
        public string SessionId { get; set; }
        public CommunicationType Type { get; set; } = CommunicationType.Default;
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMilliseconds(-1); //-1表示不超时，一直等待
    }
}
