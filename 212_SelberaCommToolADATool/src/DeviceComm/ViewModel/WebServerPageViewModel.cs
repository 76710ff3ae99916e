/*
 * Runs one TCP or UDP listening endpoint for a server page and keeps a client model for each
 * remote peer that connects or sends to it. StartTCP or StartUDP binds a socket to the IP and port
 * read through ParentView.wsvm, then starts a background thread. For TCP, an accept loop starts
 * one polling receive thread per connection. For UDP, a single ReceiveFrom loop routes each
 * datagram to a client model keyed by the sender's endpoint text. ClientInstanceList and
 * ClientIndexList are read as parallel lists, so a selected index entry finds its client model by
 * position, and received text is appended to that model's RecText.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using Selbera.CommTool.ADATool.DeviceComm.View;
using Selbera.CommTool.ADATool.Command;
using System.Windows.Input;
using System.Windows;
using System.Threading;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    public class WebServerPageViewModel : ViewModelBase
    {
        #region 变量
        /// <summary>
        /// The shared server page control. Its ucClientView DataContext is switched to the shown
        /// client, and its tbxServerTitle text decides whether a new client is shown at once.
        /// Receive threads dereference it, so it must be set before StartTCP or StartUDP.
        /// </summary>
        public View.WebServerPageView view = null;
        /// <summary>
        /// Source of the IP and port used for Bind, through wsvm. Also supplies tbxPort, which is
        /// cleared and focused when binding fails.
        /// </summary>
        public View.WebServerView ParentView = null;

        

        /// <summary>
        /// Null while not listening. Closing it in StopTCP makes the blocked Accept in OnListening
        /// throw, and that exception is what ends the listen thread.
        /// </summary>
        private Socket TCPserver = null;
        /// <summary>
        /// Passed to OnReceivingUDP and stored as skt in every UDP client model, so all UDP peers
        /// of this page share this one bound socket.
        /// </summary>
        private Socket UDPserver = null;


        private Thread listenThread = null;
        /// <summary>
        /// Loop flag for OnListening. It is only checked between Accept calls, so clearing it alone
        /// does not wake a thread blocked in Accept.
        /// </summary>
        private bool isRunListenThread = false;

        #endregion

        #region 构造函数
        public WebServerPageViewModel()
        {
            ClientSelectionChangedCommand = new RelayCommand<ClientInstanceIndex>(ClientSelectionChanged);
            MonitorCommand = new RelayCommand(Monitor);
            ClientInstanceList = new List<SingleClientViewModel>();
            ClientIndexList = new ObservableCollection<ClientInstanceIndex>();
            // Listen controls stay hidden until StartTCP binds successfully; StartUDP keeps them
            // collapsed, so UDP pages never show them.
            IsListenVisibility = Visibility.Collapsed;
            ListenStatusVisibility = Visibility.Collapsed;
        }
        #endregion
        
        #region 属性
        public ICommand ClientSelectionChangedCommand { get; private set; }
        public ICommand MonitorCommand { get; private set; }

        private string _ListenStatus;
        public string ListenStatus
        {
            get
            {
                return this._ListenStatus;
            }
            set
            {
                if (this._ListenStatus != value)
                {
                    this._ListenStatus = value;
                    this.NotifyPropertyChanged("ListenStatus");
                }
            }
        }

        private bool _IsListen;
        public bool IsListen
        {
            get
            {
                return this._IsListen;
            }
            set
            {
                if (!(this._IsListen == value))
                {
                    this._IsListen = value;
                    this.NotifyPropertyChanged("IsListen");
                }
            }
        }

        private string _Title;
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                if (this._Title != value)
                {
                    this._Title = value;
                    this.NotifyPropertyChanged("Title");
                }
            }
        }


        /// <summary>
        /// Plain list with no change notification; the UI reaches its items only through matching
        /// positions in ClientIndexList.
        /// </summary>
        private List<SingleClientViewModel> _ClientInstanceList; 
        public List<SingleClientViewModel> ClientInstanceList
        {
            get
            {
                return this._ClientInstanceList;
            }
            set
            {
                if (!(_ClientInstanceList == value))
                {
                    this._ClientInstanceList = value;
                }
            }
        }

        /// <summary>
        /// Bound to the client list in the view. The receive loops add to it only through the
        /// view's Dispatcher, because ObservableCollection raises CollectionChanged on the thread
        /// that changes it.
        /// </summary>
        private ObservableCollection<ClientInstanceIndex> _ClientIndexList;
        public ObservableCollection<ClientInstanceIndex> ClientIndexList
        {
            get
            {
                return this._ClientIndexList;
            }
            set
            {
                if (!(_ClientIndexList == value))
                {
                    this._ClientIndexList = value;
                    this.NotifyPropertyChanged("ClientIndexList");
                }
            }
        }
    
        /// <summary>
        /// Read by WebServerViewModel when this page is selected again, to restore the shown
        /// client. When it is null, that code shows the first client and sets this to the first
        /// index.
        /// </summary>
        private ClientInstanceIndex _SelectedClientIndex;
        public ClientInstanceIndex SelectedClientIndex
        {
            get
            {
                return this._SelectedClientIndex;
            }
            set
            {
                if (!(_SelectedClientIndex == value))
                {
                    this._SelectedClientIndex = value;
                    this.NotifyPropertyChanged("SelectedClientIndex");
                }
            }
        }

        private Visibility _ListenStatusVisibility = Visibility.Collapsed;
        public Visibility ListenStatusVisibility
        {
            get
            {
                return this._ListenStatusVisibility;
            }
            set
            {
                if (this._ListenStatusVisibility != value)
                {
                    this._ListenStatusVisibility = value;
                    this.NotifyPropertyChanged("ListenStatusVisibility");
                }
            }
        }

        private Visibility _IsListenVisibility = Visibility.Collapsed;
        public Visibility IsListenVisibility
        {
            get
            {
                return this._IsListenVisibility;
            }
            set
            {
                if (this._IsListenVisibility != value)
                {
                    this._IsListenVisibility = value;
                    this.NotifyPropertyChanged("IsListenVisibility");
                }
            }
        }
        
    
        #endregion
        /// <summary>
        /// Finds the index entry equal to the selection and shows the client model at the same
        /// position. If no entry matches, the client view is left unchanged.
        /// </summary>
        private void ClientSelectionChanged(ClientInstanceIndex cii)
        {
            foreach (ClientInstanceIndex i in ClientIndexList)
            {
                if (i.Equals(cii))
                {
                    view.ucClientView.DataContext = ClientInstanceList[ClientIndexList.IndexOf(i)];
                }
            }
        }

        /// <summary>
        /// Acts on the current IsListen value: true binds a new listener through StartTCP, and
        /// false closes the current one.
        /// </summary>
        public void Monitor()
        {
            if (IsListen == true)
            {
                StartTCP();
            }
            else
                StopTCP();
        }

        /// <summary>
        /// The socket is bound before any status is shown, so a bad address or port lands in the
        /// catch without showing the listening state. For example, Port "70000" parses as an Int32,
        /// but the IPEndPoint constructor rejects it as out of range. Every failure shows the same
        /// port warning and returns false. CreateNewTCPServer then does not register the page.
        /// </summary>
        public bool StartTCP()
        {
            try
            {
                TCPserver = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                TCPserver.Bind(new IPEndPoint(IPAddress.Parse(ParentView.wsvm.IP), Int32.Parse(ParentView.wsvm.Port)));
                ListenStatus = "正在监听";
                ListenStatusVisibility = Visibility.Visible;
                IsListenVisibility = Visibility.Visible;
                // A backlog of 20 lets up to 20 pending connections queue before OnListening
                // accepts them.
                TCPserver.Listen(20);
                listenThread = new Thread(OnListening);
                listenThread.IsBackground = true;
                // The flag is set before Start so that the loop's first check passes.
                isRunListenThread = true;
                listenThread.Start();
                return true;
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("错误的端口号，请输入0至65535之间的整数！",
                    "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                ParentView.tbxPort.Text = null;
                ParentView.tbxPort.Focus();
                return false;
            }
        }

        /// <summary>
        /// Closing the listener unblocks Accept and ends OnListening. Accepted client sockets are
        /// not touched here; each receive thread keeps running until its peer disconnects.
        /// </summary>
        private void StopTCP()
        {
            if (TCPserver != null)
            {
                TCPserver.Close();
                TCPserver = null;
            }
            ListenStatus = "停止监听";
            isRunListenThread = false;
            listenThread = null;
        }

        private void OnListening()
        {
            try
            {
                while (isRunListenThread)
                {
                    Socket skt = TCPserver.Accept();
                    IPEndPoint EP = (IPEndPoint)skt.RemoteEndPoint;
                    SingleClientViewModel ClientInstance = new SingleClientViewModel();
                    ClientInstance.skt = skt;
                    ClientInstanceIndex cii = new ClientInstanceIndex();
                    ClientInstance.ClientTitle = "TCPClient：" + EP.Address.ToString() + ":" + EP.Port.ToString();
                    cii.ClientID = EP.Address.ToString() + "_" + EP.Port.ToString();
                    view.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (view.tbxServerTitle.Text.Contains(ClientInstance.skt.LocalEndPoint.ToString()) && view.tbxServerTitle.Text.Contains("TCP"))
                            view.ucClientView.DataContext = ClientInstance;
                    }));
                    // The bound index collection is changed on the UI thread, while
                    // ClientInstanceList is appended directly on this listen thread.
                    view.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ClientIndexList.Add(cii);
                    }));
                    ClientInstanceList.Add(ClientInstance);
                    // Each connection gets its own background receive thread, passed the client
                    // model that holds its socket.
                    Thread thRecTCP = new Thread(OnReceivingTCP);
                    thRecTCP.IsBackground = true;
                    thRecTCP.Start(ClientInstance);
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Polls the socket every 10 ms rather than blocking in Receive. The buffer is sized from
        /// Available, and data is read only when Available is above zero, so an empty read never
        /// happens. The loop ends when the peer disconnects, and the client socket is then closed.
        /// </summary>
        private void OnReceivingTCP(object obj)
        {
            SingleClientViewModel ClientInstance = obj as SingleClientViewModel;
            
            try
            {
                while (true)
                {
                    // Poll in SelectRead mode returns true when data is pending or when the
                    // connection has been closed. Only the second case leaves Available at zero,
                    // so this test detects a peer disconnect without blocking.
                    if (ClientInstance.skt.Poll(0, SelectMode.SelectRead) && ClientInstance.skt.Available == 0)
                        break;
                    byte[] buffer = new byte[ClientInstance.skt.Available];
                    if (ClientInstance.skt.Available > 0)
                    {
                        int len = ClientInstance.skt.Receive(buffer);
                        // Encoding.ASCII turns each byte above 127 into '?'. RecText keeps every
                        // chunk received on this connection.
                        ClientInstance.RecText = ClientInstance.RecText + Encoding.ASCII.GetString(buffer, 0, len);
                    }
                    Thread.Sleep(10);
                }
            }
            catch (SocketException)
            {
            }
            ClientInstance.skt.Close();
        }

        public bool StartUDP()
        {
            try
            {
                UDPserver = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                UDPserver.Bind(new IPEndPoint(IPAddress.Parse(ParentView.wsvm.IP), Int32.Parse(ParentView.wsvm.Port)));
                ListenStatusVisibility = Visibility.Collapsed;
                IsListenVisibility = Visibility.Collapsed;
                Thread myThread = new Thread(OnReceivingUDP);
                myThread.IsBackground = true;
                myThread.Start(UDPserver);
                return true;
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("错误的端口号，请输入0至65535之间的整数！",
                    "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                ParentView.tbxPort.Text = null;
                ParentView.tbxPort.Focus();
                return false;
            }
        }

        private void OnReceivingUDP(object obj)
        {
            Socket sk = obj as Socket;
            // One buffer is reused for every datagram; each datagram is decoded into RecText
            // before the next ReceiveFrom overwrites the buffer.
            byte[] buff = new byte[4096];
            Boolean isReceivedFromNewClient = true;
            while (true)
            {
                isReceivedFromNewClient = true;
                // A fresh Any:0 endpoint is made on each pass. ReceiveFrom fills it with the
                // sender, and it is then stored as the Remote of a new client model.
                IPEndPoint senderRemote = new IPEndPoint(IPAddress.Any, 0);
                EndPoint Remote = senderRemote;
                int recLen;
                try
                {
                    recLen = sk.ReceiveFrom(buff, ref Remote);
                }
                catch (SocketException e)
                {
                    if (e.SocketErrorCode == SocketError.MessageSize || e.SocketErrorCode == SocketError.ConnectionReset)
                        continue;
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                // With no clients yet, the first sender always creates a client model; this branch
                // does the same work as the unseen-sender branch below.
                if (ClientInstanceList == null || ClientInstanceList.Count == 0)
                {
                    ClientInstanceIndex cii = new ClientInstanceIndex();
                    cii.ClientID = Remote.ToString();
                    SingleClientViewModel ClientInstance = new SingleClientViewModel();
                    ClientInstance.skt = sk;
                    ClientInstance.Remote = Remote;
                    ClientInstance.ClientTitle = "UDPClient：" + Remote.ToString();
                    view.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ClientIndexList.Add(cii);
                        if (view.tbxServerTitle.Text.Contains(ClientInstance.skt.LocalEndPoint.ToString()) && view.tbxServerTitle.Text.Contains("UDP"))
                            view.ucClientView.DataContext = ClientInstance;
                    }));
                    ClientInstance.RecText = ClientInstance.RecText + Encoding.ASCII.GetString(buff, 0, recLen);
                    ClientInstanceList.Add(ClientInstance);
                }
                else
                {
                    // Matches on endpoint text and skips models with no Remote. There is no break,
                    // so text is appended to every matching model.
                    for (int i = 0; i < ClientInstanceList.Count; i++)
                    {
                        if (ClientInstanceList[i].Remote != null && ClientInstanceList[i].Remote.ToString().Equals(Remote.ToString()))
                        {
                            ClientInstanceList[i].RecText = ClientInstanceList[i].RecText + Encoding.ASCII.GetString(buff, 0, recLen);
                            isReceivedFromNewClient = false;
                        }
                    }
                    // No model matched this sender, so a new one is created and given this
                    // datagram's text.
                    if (isReceivedFromNewClient)
                    {
                        ClientInstanceIndex cii = new ClientInstanceIndex();
                        cii.ClientID = Remote.ToString();
                        SingleClientViewModel ClientInstance = new SingleClientViewModel();
                        ClientInstance.skt = sk;
                        ClientInstance.Remote = Remote;
                        ClientInstance.ClientTitle = "UDPClient：" + Remote.ToString();
                        view.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ClientIndexList.Add(cii);
                            if (view.tbxServerTitle.Text.Contains(ClientInstance.skt.LocalEndPoint.ToString()) && view.tbxServerTitle.Text.Contains("UDP"))
                                view.ucClientView.DataContext = ClientInstance;
                        }));
                        ClientInstance.RecText = ClientInstance.RecText + Encoding.ASCII.GetString(buff, 0, recLen);
                        ClientInstanceList.Add(ClientInstance);
                    }
                }
            }
        }

        /// <summary>
        /// Closing the socket makes the blocked ReceiveFrom throw ObjectDisposedException or a
        /// SocketException, and either one returns from OnReceivingUDP.
        /// </summary>
        private void StopUDP()
        {
            if (UDPserver != null)
            {
                UDPserver.Close();
                UDPserver = null;
            }
        }
    }
}
