/*
 * Event data carrying an incoming request; handlers can set Response on the same object to supply
 * a reply.
 */
using System;

namespace BrasaVo.Common.IPC.ProcessCommunication
{
    public class MessageReceivedEventArgs : EventArgs
    {
        public ProcessRequestMessage Request { get; set; }
        
        public ProcessResponseMessage Response { get; set; }

        public MessageReceivedEventArgs(ProcessRequestMessage request)
        {
            this.Request = request;
        }
    }
}
