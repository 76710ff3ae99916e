/*
 * Factory that turns a communication type and an endpoint's addressing header into a concrete
 * server or client transport object.
 */
namespace BrasaVo.Common.IPC.ProcessCommunication
{
    /// <summary>
    /// 创建Client或Server
    /// </summary>
    public class ProcessCommunicationConnection
    {
        /// <summary>
        /// Both branches construct a PipeServer, so Default, NamedPipe (the same value, 1) and
        /// ThreadMsg all yield a named-pipe server built from messageInfo.
        /// </summary>
        public static IProcessCommunicationServer CreateServer(CommunicationType communicationType, ProcessMessageInfo messageInfo)
        {
            IProcessCommunicationServer ipcServer = null;

            if (communicationType == CommunicationType.Default)
            {
                ipcServer = new PipeServer(messageInfo);
            }
            else
            {
                ipcServer = new PipeServer(messageInfo);
            }
            return ipcServer;
        }

        public static IProcessCommunicationClient CreateClient(CommunicationType communicationType, ProcessMessageInfo messageInfo)
        {
            IProcessCommunicationClient ipcClient = null;
            // Passed to PipeClient as the server host; in named-pipe addressing "." means the
            // local machine.
            string serverHostName = ".";

            // Default equals NamedPipe (both 1); ThreadMsg falls into the else branch, which also
            // builds a PipeClient.
            if (communicationType == CommunicationType.Default)
            {
                ipcClient = new PipeClient(serverHostName, messageInfo);
            }
            else
            {
                ipcClient = new PipeClient(serverHostName, messageInfo);
            }
            return ipcClient;
        }
    }
}
