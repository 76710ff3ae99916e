/*
 * Manages the set of TCP and UDP server pages and chooses which one the shared server view shows.
 * The create commands require IP and Port, reject a port already used by a server of the same
 * protocol, and build a WebServerPageViewModel wired to this view. The page is registered only if
 * its StartTCP or StartUDP returns true. Each protocol keeps an ObservableCollection of port
 * indexes for its list box and a plain list of page models at matching positions. The selection
 * commands use that position to swap the shown page and restore its client selection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using Selbera.CommTool.ADATool.DeviceComm.View;
using Selbera.CommTool.ADATool.Command;
using System.Windows.Input;
using System.Windows;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    public class WebServerViewModel:ViewModelBase
    {
        #region 变量
        /// <summary>
        /// Must be set before any command runs. It supplies tbxPort, the two server list boxes and
        /// ucServerView, which every page shares as its own view.
        /// </summary>
        public View.WebServerView view = null;


        #endregion

        #region 构造函数
        public WebServerViewModel()
        {
            CreateNewTCPServerCommand = new RelayCommand(CreateNewTCPServer);
            CreateNewUDPServerCommand = new RelayCommand(CreateNewUDPServer);
            TCPSelectionChangedCommand = new RelayCommand<ServerInstanceIndex>(TCPSelectionChanged);
            UDPSelectionChangedCommand = new RelayCommand<ServerInstanceIndex>(UDPSelectionChanged);
            TCPServerInstanceList = new List<WebServerPageViewModel>();
            UDPServerInstanceList = new List<WebServerPageViewModel>();
            UDPServerIndexList = new ObservableCollection<ServerInstanceIndex>();
            TCPServerIndexList = new ObservableCollection<ServerInstanceIndex>();
            // Resolving the local host name lists this machine's addresses. If none is IPv4, First
            // throws InvalidOperationException and construction fails.
            IPHostEntry IP = Dns.GetHostEntry(Dns.GetHostName());
            // The servers' sockets are IPv4 (InterNetwork), so the first IPv4 address the host
            // resolves to.
            this.IP = IP.AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString();
        }
        #endregion


        #region 属性
        public ICommand CreateNewTCPServerCommand { get; private set; }
        public ICommand CreateNewUDPServerCommand { get; private set; }
        public ICommand TCPSelectionChangedCommand { get; private set; }
        public ICommand UDPSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Bound to the address box and only parsed when a page binds, through IPAddress.Parse in
        /// StartTCP or StartUDP.
        /// </summary>
        private string _IP;
        public string IP
        {
            get
            {
                return this._IP;
            }
            set
            {
                if (this._IP != value)
                {
                    this._IP = value;
                    this.NotifyPropertyChanged("IP");
                }
            }
        }
       
        /// <summary>
        /// Duplicate checks compare Port as text, so "5000" and "05000" count as different ports
        /// even though Int32.Parse binds both to 5000.
        /// </summary>
        private string _Port;
        public string Port
        {
            get
            {
                return this._Port;
            }
            set
            {
                if (this._Port != value)
                {
                    this._Port = value;
                    this.NotifyPropertyChanged("Port");
                }
            }
        }

        /// <summary>
        /// The selection command sets the list box's SelectedIndex to -1 after switching pages, so
        /// the list box shows no lasting selection.
        /// </summary>
        private ServerInstanceIndex _SelectedTCPServerIndex;
        public ServerInstanceIndex SelectedTCPServerIndex
        {
            get
            {
                return this._SelectedTCPServerIndex;
            }
            set
            {
                if (!(_SelectedTCPServerIndex == value))
                {
                    this._SelectedTCPServerIndex = value;
                    this.NotifyPropertyChanged("SelectedTCPServerIndex");
                }
            }
        }

        private ServerInstanceIndex _SelectedUDPServerIndex;
        public ServerInstanceIndex SelectedUDPServerIndex
        {
            get
            {
                return this._SelectedUDPServerIndex;
            }
            set
            {
                if (!(_SelectedUDPServerIndex == value))
                {
                    this._SelectedUDPServerIndex = value;
                    this.NotifyPropertyChanged("SelectedUDPServerIndex");
                }
            }
        }

        private ObservableCollection<ServerInstanceIndex> _UDPServerIndexList;
        public ObservableCollection<ServerInstanceIndex> UDPServerIndexList
        {
            get
            {
                return this._UDPServerIndexList;
            }
            set
            {
                if (!(_UDPServerIndexList == value))
                {
                    this._UDPServerIndexList = value;
                    this.NotifyPropertyChanged("UDPServerIndexList");
                }
            }
        }

        /// <summary>
        /// Holds one entry per started TCP server, in the same order as TCPServerInstanceList; both
        /// lists are appended together only after StartTCP succeeds.
        /// </summary>
        private ObservableCollection<ServerInstanceIndex> _TCPServerIndexList; 
        public ObservableCollection<ServerInstanceIndex> TCPServerIndexList
        {
            get
            {
                return this._TCPServerIndexList;
            }
            set
            {
                if (!(_TCPServerIndexList == value))
                {
                    this._TCPServerIndexList = value;
                    this.NotifyPropertyChanged("TCPServerIndexList");
                }
            }
        }

        /// <summary>
        /// Position i holds the page for TCPServerIndexList[i]; TCPSelectionChanged relies on this
        /// to find a page by IndexOf.
        /// </summary>
        private List<WebServerPageViewModel> _TCPServerInstanceList;
        public List<WebServerPageViewModel> TCPServerInstanceList
        {
            get
            {
                return this._TCPServerInstanceList;
            }
            set
            {
                if (!(_TCPServerInstanceList == value))
                {
                    this._TCPServerInstanceList = value;
                }
            }
        }

        private List<WebServerPageViewModel> _UDPServerInstanceList; 
        public List<WebServerPageViewModel> UDPServerInstanceList
        {
            get
            {
                return this._UDPServerInstanceList;
            }
            set
            {
                if (!(_UDPServerInstanceList == value))
                {
                    this._UDPServerInstanceList = value;
                }
            }
        }
 
        #endregion


        #region 方法
        /// <summary>
        /// The DataContext, view and ParentView are set before StartTCP, because StartTCP reads IP
        /// and Port through ParentView.wsvm and its threads use view. The duplicate check only
        /// covers TCP servers, so TCP 5000 and UDP 5000 can both be created. If the port is already
        /// used or StartTCP fails, nothing is added to either list.
        /// </summary>
        private void CreateNewTCPServer()
        {
            if (!String.IsNullOrWhiteSpace(Port) && !String.IsNullOrWhiteSpace(IP))
            {
                foreach(ServerInstanceIndex sii in TCPServerIndexList)
                {
                    if (sii.ServerPort.Equals(Port))
                    {
                        System.Windows.Forms.MessageBox.Show("端口已被占用！",
                    "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        view.tbxPort.Text = null;
                        view.tbxPort.Focus();
                        return;
                    }
                }
                WebServerPageViewModel WebServerInstance = new WebServerPageViewModel();
                view.ucServerView.DataContext = WebServerInstance;
                WebServerInstance.view = this.view.ucServerView;
                WebServerInstance.ParentView = this.view; ;
                if (WebServerInstance.StartTCP())
                {
                    ServerInstanceIndex sii = new ServerInstanceIndex();
                    sii.ServerPort = Port;
                    TCPServerIndexList.Add(sii);
                    WebServerInstance.Title = "TCPServer:" + IP + ":" + Port;
                    // Marks the page as listening; the setter only raises PropertyChanged and does
                    // not call Monitor or StartTCP again.
                    WebServerInstance.IsListen = true;
                    TCPServerInstanceList.Add(WebServerInstance);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("端口号为空！",
                "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                view.tbxPort.Focus();
            }
        }

        /// <summary>
        /// Follows the same order and checks as CreateNewTCPServer but calls StartUDP. IsListen is
        /// not set, since UDP pages have no listen toggle.
        /// </summary>
        private void CreateNewUDPServer()
        {
            if (!String.IsNullOrWhiteSpace(Port) && !String.IsNullOrWhiteSpace(IP))
            {
                foreach (ServerInstanceIndex sii in UDPServerIndexList)
                {
                    if (sii.ServerPort.Equals(Port))
                    {
                        System.Windows.Forms.MessageBox.Show("端口已被占用！",
                    "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        view.tbxPort.Text = null;
                        view.tbxPort.Focus();
                        return;
                    }
                }
                WebServerPageViewModel WebServerInstance = new WebServerPageViewModel();
                view.ucServerView.DataContext = WebServerInstance;

                WebServerInstance.view = this.view.ucServerView;
                WebServerInstance.ParentView = this.view;
                if (WebServerInstance.StartUDP())
                {
                    ServerInstanceIndex sii = new ServerInstanceIndex();
                    sii.ServerPort = Port;
                    UDPServerIndexList.Add(sii);
                    WebServerInstance.Title = "UDPServer:" + IP + ":" + Port;
                    UDPServerInstanceList.Add(WebServerInstance);
                }   
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("IP地址或字符串为空！",
                "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                view.tbxPort.Focus();
            }
        }

        /// <summary>
        /// Finds the page at the same position as the selected index, shows it, then restores its
        /// client view. If no client was selected, the first client is shown and its index is
        /// stored as the selection; otherwise the client at the saved index's position is shown.
        /// For example, if the saved index is the second of three, ClientInstanceList[1] is shown.
        /// A page with no clients keeps whatever client view was there.
        /// </summary>
        private void TCPSelectionChanged(ServerInstanceIndex sii)
        {
            foreach (ServerInstanceIndex i in TCPServerIndexList)
            {
                if (i.Equals(sii))
                {
                    view.ucServerView.DataContext = TCPServerInstanceList[TCPServerIndexList.IndexOf(i)];
                    view.lbxTCPServerIndex.SelectedIndex = -1;
                    if (TCPServerInstanceList[TCPServerIndexList.IndexOf(i)].ClientIndexList.Count > 0)
                    {
                        if (TCPServerInstanceList[TCPServerIndexList.IndexOf(i)].SelectedClientIndex == null)
                        {

                            // The cast reads back the page just assigned as DataContext, which is
                            // the same object as TCPServerInstanceList at this position.
                            view.ucServerView.ucClientView.DataContext = ((WebServerPageViewModel)view.ucServerView.DataContext).ClientInstanceList.First();

                            TCPServerInstanceList[TCPServerIndexList.IndexOf(i)].SelectedClientIndex = ((WebServerPageViewModel)view.ucServerView.DataContext).ClientIndexList.First();
                        }
                        else
                        {
                            ClientInstanceIndex cii = (TCPServerInstanceList[TCPServerIndexList.IndexOf(i)].SelectedClientIndex);
                            view.ucServerView.ucClientView.DataContext = ((WebServerPageViewModel)view.ucServerView.DataContext).ClientInstanceList[((WebServerPageViewModel)view.ucServerView.DataContext).ClientIndexList.IndexOf(cii)];
                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The UDP counterpart of TCPSelectionChanged. It finds the page at the selected index's
        /// position, shows it, deselects the list box, and then shows either the first client or
        /// the one at the saved index's position.
        /// </summary>
        private void UDPSelectionChanged(ServerInstanceIndex sii)
        {
            foreach (ServerInstanceIndex i in UDPServerIndexList)
            {
                if (i.Equals(sii))
                {
                        view.ucServerView.DataContext = UDPServerInstanceList[UDPServerIndexList.IndexOf(i)];
                        view.lbxUDPServerIndex.SelectedIndex = -1;
                        if (UDPServerInstanceList[UDPServerIndexList.IndexOf(i)].ClientIndexList.Count > 0)
                        {
                            if (UDPServerInstanceList[UDPServerIndexList.IndexOf(i)].SelectedClientIndex == null)
                            {
                                view.ucServerView.ucClientView.DataContext = ((WebServerPageViewModel)view.ucServerView.DataContext).ClientInstanceList.First();

                                UDPServerInstanceList[UDPServerIndexList.IndexOf(i)].SelectedClientIndex = ((WebServerPageViewModel)view.ucServerView.DataContext).ClientIndexList.First();
                            }
                            else
                            {
                                ClientInstanceIndex cii = (UDPServerInstanceList[UDPServerIndexList.IndexOf(i)].SelectedClientIndex);
                                view.ucServerView.ucClientView.DataContext = ((WebServerPageViewModel)view.ucServerView.DataContext).ClientInstanceList[((WebServerPageViewModel)view.ucServerView.DataContext).ClientIndexList.IndexOf(cii)];

                            }
                        }
                }
            }
        }
        #endregion
    }
}
