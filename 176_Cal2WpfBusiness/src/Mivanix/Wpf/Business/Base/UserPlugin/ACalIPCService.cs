/*
 * Serves requests from another process for one session through two mailboxes: a background thread
 * reads requests from one and posts replies on the other. The static constructor creates the
 * single shared instance. Start must run first, because it creates both mailboxes and the thread
 * that Stop and SendToUserPluginMailbox use. Each request of the two known query types goes to a
 * helper, and a generic response follows every non-null request.
 */
using System;
using System.ComponentModel.Composition;
using UserPlugsBase.IPC;
using System.Threading;

namespace Cal2.Wpf.Business.Base.UserPlugin
{
    public class ACalIPCService
    {
        private static ACalIPCService _Instance;
        public static ACalIPCService Instance
        {
            get { return _Instance; }
        }

        static ACalIPCService()
        {
            _Instance = new ACalIPCService();
        }


        ProcessMailBox acalMailbox;
        ProcessMailBox userPluginMailbox;



        public void Start(string sessionID)
        {
            // Appending the session id gives each session its own pair of mailbox names.
            acalMailbox = new UserPlugsBase.IPC.ProcessMailBox("ACAL_IPC_MAIL" + sessionID, 1048576);
            userPluginMailbox = new UserPlugsBase.IPC.ProcessMailBox("USERPLUGIN_IPC_MAIL" + sessionID, 8192);
            receiveThread = new Thread(() => { Receive(); });
            // A background thread does not keep the process alive on exit.
            receiveThread.IsBackground = true;
            receiveThread.Start();
        }
        Thread receiveThread;
        public void Stop()
        {
            // Any exception here is swallowed, including null references when Start was never
            // called.
            try
            {
                acalMailbox.Dispose();
                userPluginMailbox.Dispose();
                receiveThread.Abort();
            }
            catch
            {
            }
        }

        public void SendToUserPluginMailbox(IPCMessage msg)
        {
            Send(userPluginMailbox, msg);
        }
        void Send(UserPlugsBase.IPC.ProcessMailBox mailbox, UserPlugsBase.IPC.IPCMessage msg)
        {
            // Only types marked Serializable, directly or through inheritance, are accepted; any
            // other type throws before the mailbox is written.
            if (msg.GetType().GetCustomAttributes(typeof(SerializableAttribute), true).Length == 0)
            {
                throw new ArgumentException("The message doesn't support binary serializition.");
            }
            mailbox.Content = msg;
        }
        void Receive()
        {
            while (true)
            {
                IPCMessage req = acalMailbox.Content as IPCMessage;
                // Content that is null or is not an IPCMessage is skipped, and the loop reads
                // again.
                if (req != null)
                {
                    try
                    {
                        if (req is QueryACalUUTIPCMessage)
                        {
                            Cal2.UserPlugin.SearchUUTHelper.QueryACalUUT(req as QueryACalUUTIPCMessage);
                        }
                        else if (req is Cal2.UserPlugs.UserPlugsBase.IPC.ACal.QueryACalRecordIPCMessage)
                        {
                            Cal2.UserPlugin.SearchUUTHelper.QueryACalRecord(req as Cal2.UserPlugs.UserPlugsBase.IPC.ACal.QueryACalRecordIPCMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    finally
                    {
                        // The reply is sent even when handling threw or the request matched
                        // neither type; a failed send is ignored so the loop keeps running.
                        try
                        {
                            SendToUserPluginMailbox(new UserPluginIPCResponseMessage());
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

    }
}
