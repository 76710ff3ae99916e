/*
 * Handler signature for message-received events, taking a sender and a MessageReceivedEventArgs.
 */
using BrasaVo.Common.IPC.ProcessCommunication;

namespace UserPlugsBase.IPC
{
    public delegate void MessageReceivedEventHandler(object sender, MessageReceivedEventArgs e);
}
