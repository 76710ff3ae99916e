/*
 * Finds core service hosts on the local network by broadcasting a request and collecting the
 * replies into a bindable list the user picks from. Loaded records the local IP and runs Search.
 * Search clears the list, starts a background countdown that drives IsEarching and Msg, creates
 * the listener once, and sends the request to the subnet broadcast address. Each reply is handled
 * on the listener's callback: it is skipped if its MAC address is already listed, flagged local
 * when its server host equals the local IP, and added through the dispatcher. OK and Cancel both
 * call Dispose before closing, and the port getters read the settings INI file, falling back to
 * per-company defaults.
 */
using BroadcastLibrary;
using Cal2.ServiceRef;
using Cal2.Util.Broadcast;
using Cal2.Wpf.Business.Views.DBManager;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using Cal2.Windows.Interfaces;
using System.Threading;
using System.Windows.Input;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// Backs the server-discovery dialog. A true close result means a server was chosen and is in
    /// SelectedAddress; IsRestart tells the caller that the firewall step asked for an application
    /// restart.
    /// </summary>
    public class ACalCoreServiceManagementViewModel : ViewModel
    {
        private BroadcastListener listener;
        private IPAddress localIP;
        /// <summary>
        /// Set by the countdown thread while a search runs. It disables SearchCommand and
        /// SeetingCommand, and clearing it ends the countdown early.
        /// </summary>
        private bool _IsEarching = false;
        private string _Msg = "";
        /// <summary>
        /// Guards only the list setter; items the listener callback adds are marshalled through
        /// DispatcherInvoke instead.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// Search starts a new countdown only when none exists or the previous one has stopped, so
        /// repeated clicks don't stack countdowns.
        /// </summary>
        private Thread msgThread;
        private ObservableCollection<BroadcastMessage> _ACalCoreServiceAddressList = new ObservableCollection<BroadcastMessage>();
        private BroadcastMessage _SelectedAddress;
        public bool IsRestart = false;
        /// <summary>
        /// OK and TestAppServer stay disabled until an address is selected; Search and Setting stay
        /// disabled while a search is running.
        /// </summary>
        public ACalCoreServiceManagementViewModel()
        {
            LoadedCommand = new DelegateCommand(Loaded);
            CancelCommand = new DelegateCommand(Cancel);
            OKCommand = new DelegateCommand(OK, () => SelectedAddress != null);
            SearchCommand = new DelegateCommand(Search, () => !IsEarching);
            TestAppServerCommand = new DelegateCommand(TestAppServer, () => SelectedAddress != null);
            SeetingCommand = new DelegateCommand(Setting, () => !IsEarching);
            FirewallCommand = new DelegateCommand(Firewall);
        }

        public bool IsEarching
        {
            get { return _IsEarching; }
            set { SetPropertyValue(ref _IsEarching, value); }
        }

        public string Msg
        {
            get { return _Msg; }
            set { SetPropertyValue(ref _Msg, value); }
        }

        public ObservableCollection<BroadcastMessage> ACalCoreServiceAddressList
        {
            get
            {
                return _ACalCoreServiceAddressList;
            }
            set
            {
                lock (locker)
                {
                    SetPropertyValue(ref _ACalCoreServiceAddressList, value);
                }
            }
        }

        public BroadcastMessage SelectedAddress
        {
            get { return _SelectedAddress; }
            set { SetPropertyValue(ref _SelectedAddress, value); }
        }

        #region Commands
        
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand LoadedCommand { get; private set; }
        public IDelegateCommand SeetingCommand { get; private set; }
        public IDelegateCommand FirewallCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand TestAppServerCommand { get; private set; }

        #endregion Commands

        #region privates




        /// <summary>
        /// 处理取消按钮动作
        /// </summary>
        private void Cancel()
        {
            Dispose();
            RaiseCloseRequest(false);
        }



        /// <summary>
        /// 设置
        /// </summary>
        private void Setting()
        {
            // The settings dialog can change the ports in the settings file. The existing listener
            // only gets its port reloaded here; it is not recreated.
            var v = new BroadcastSetting();
            v.Owner = MyViewWindow;
            v.ShowDialog();
            if (listener != null)
            {
                listener.listeningPort = GetBroadCastDefaultPortServer2Client();
            }
            
        }

        private void Firewall()
        {
            // Runs the firewall tool from Tools\Firewall under the working directory, passing the
            // client executable path, a protocol name and "false", and blocks until the tool
            // exits.
            string exeFile = Environment.CurrentDirectory + "\\Tools\\Firewall\\ACalFirewallBuilder.exe";
            string parameters = "";
            parameters = parameters + Environment.CurrentDirectory + "\\ACal.exe";
            parameters = parameters + " " + "ACalClientProtocol";
            parameters = parameters + " " + "false";
            Process p = new Process() { StartInfo = new ProcessStartInfo(exeFile, parameters) };
            p.Start();
            p.WaitForExit();
            // If the user accepts, IsRestart is set and the dialog closes through Cancel, so the
            // caller sees a false result together with IsRestart.
            if (ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANGS_BROADCAST_APPLYFIREWALLTORESTART")) == MessageBoxResult.OK)
            {
                IsRestart = true;
                Cancel();
            }
        }

        /// <summary>
        /// 处理OK按钮动作
        /// </summary>
        private void OK()
        {
            Dispose();
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void Loaded()
        {

            //在子线程中获取
            IPAddressQuery.GetLocalIP(out localIP);
            // The local IP is read before searching so replies can be flagged IsLocal; if it stays
            // null, no reply is marked local.
            Search();
        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void Search()
        {
            // Clearing first means a repeated search lists only servers that answer again.
            ACalCoreServiceAddressList.Clear();
            if (msgThread == null || msgThread.ThreadState == System.Threading.ThreadState.Stopped)
            {
                msgThread = new System.Threading.Thread(() =>
                {
                    ShowMsgWithTime(5);
                });
                msgThread.IsBackground = true;
                msgThread.Start();
            }

            // The listener is built once per view model and reused by later searches, which only
            // resend the request. A constructor failure is logged and leaves listener null, so the
            // next Search tries again.
            if (listener == null)
            {
                try
                {
                    listener = new BroadcastListener(GetBroadCastDefaultPortServer2Client(),
                    BroadcastLibrary.Global.BroadcastMsgSplitter,
                    BoardcastMsgAnalysis.GetReply, (t) =>
                    {
                        // Runs once per received message and returns an empty string on every
                        // path.
                        if (string.IsNullOrEmpty(t))
                        {
                            return string.Empty;
                        }
                        try
                        {
                            BroadcastMessage temp = BroadcastMessage.GetBroadcastMessageFromJson(t);
                            // A reply whose PCMacAddress is already listed is ignored, so a host
                            // that answers twice appears once.
                            if (temp != null && ACalCoreServiceAddressList.FirstOrDefault(x => x.PCMacAddress.Equals(temp.PCMacAddress)) == null)
                            {
                                try
                                {
                                    if (localIP != null)
                                    {
                                        string address = temp.ServerAddress;
                                        if (string.IsNullOrEmpty(address)) return string.Empty;

                                        address = address.ToLower();
                                        address = address.Replace("http://", "").Replace("https://", "");
                                        string ipStr = address.Split(new char[] { ':' })[0];
                                        if (localIP.Equals(System.Net.IPAddress.Parse(ipStr)))
                                        {
                                            temp.IsLocal = true;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // The list is bound to the UI, so additions run on the dispatcher
                                // thread.
                                DispatcherInvoke(() =>
                                {
                                    ACalCoreServiceAddressList.Add(temp);
                                });
                            }
                        }
                        catch (ArgumentNullException)
                        {
                        }
                        catch (InvalidCastException)
                        {
                        }
                        catch (ArgumentException)
                        {
                        }
                        catch (FormatException)
                        {
                        }
                        catch (Exception)
                        {
                        }

                        //在执行searchAction之后，IsSearching变成了true，这里应该为false。
                        //原因不明。
                        IsEarching = false;
                        return string.Empty;
                    });
                    listener.StartListening();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }

            // addr is used only when GetBroadcastAddress succeeds; otherwise no request is sent
            // and the search simply counts down.
            IPAddress addr = IPAddress.None;
            //发送信息
            if (IPAddressQuery.GetBroadcastAddress(ref addr))
            {
                BoardcastSender sender = new BoardcastSender(GetBroadCastDefaultPortClient2Server(), addr);
                // The request ends with the same splitter the listener is constructed with.
                sender.SendAsync("GetACalCoreService" + BroadcastLibrary.Global.BroadcastMsgSplitter, 100);
            }
        }

        /// <summary>
        /// With seconds = 5, Msg grows by "..5", "..4" down to "..1", one step per second. The loop
        /// stops early when a reply clears IsEarching. State is then reset on the dispatcher, and
        /// requery is forced so the command buttons re-enable.
        /// </summary>
        private void ShowMsgWithTime(int seconds)
        {
            Msg = LanguageHelper.Instance.GetString("LANGS_BROADCAST_SERCHSERVER");
            IsEarching = true;
            while (seconds>0 && IsEarching)
            {
                Msg = Msg + ".." + seconds.ToString();
                --seconds;
                System.Threading.Thread.Sleep(1000);
            }

            DispatcherInvoke(() =>
            {
                IsEarching = false;
                Msg = "";
                CommandManager.InvalidateRequerySuggested();
            });

            // seconds reaches 0 only when the countdown ran out rather than being cut short, so
            // "not found" is shown only after a full wait with an empty list.
            if (seconds == 0 && (ACalCoreServiceAddressList == null || ACalCoreServiceAddressList.Count == 0))
            {
                Msg = LanguageHelper.Instance.GetString("LANGS_BROADCAST_SERVERNOTFOUND");
            }
        }

        /// <summary>
        /// Any exception from building the helper or from the GetServerDateTime call counts as
        /// unreachable. The outcome is reported only through a message box.
        /// </summary>
        private void TestAppServer()
        {
            string serverAddr = SelectedAddress.ServerAddress;

            if (string.IsNullOrEmpty(serverAddr))
                return;

            bool canConnect = true;
            string serverUrl = serverAddr.ToLower();
            string str = string.Empty;

            try
            {
                if (serverUrl.StartsWith("http://") || serverUrl.StartsWith("https://"))
                {
                    str = serverUrl.Replace("http://", "").Replace("https://", "");
                    int num = str.LastIndexOf(":");
                    if (num <= 0)
                    {
                        serverUrl = serverUrl + ":" + GetDefaultACalServerPort();
                    }
                }

                var helper = new BaseServiceHelper(serverUrl);
                helper.GetServerDateTime();
            }
            catch (Exception ex)
            {
                canConnect = false;
            }

            if (canConnect)
            {
                string resourceText = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION");
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), resourceText);
            }
            else
            {
                string resourceText = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION");
                ACalMessageBox.ShowError(resourceText);
            }
        }

        /// <summary>
        /// 获取服务器端口号 0,2
        /// </summary>
        /// <returns></returns>
        public static int GetBroadCastDefaultPortServer2Client()
        {
            // Reads ACalServiceSendingPort, the port the listener receives replies on. An empty or
            // non-integer value falls back to 8402 or 8502, depending on ACalProductInfo.Company.
            string settingPath = Cal2FileSystem.Instance.MySettingsFile;
            string strTmp = INIFile.ReadINIValue(settingPath, "Settings", "ACalServiceSendingPort");

            if (string.IsNullOrEmpty(strTmp)) return (ACalProductInfo.Company == CompanyName.ConST) ? 8402 : 8502;

            int port;
            if (!int.TryParse(strTmp, out port))
            {
                return (ACalProductInfo.Company == CompanyName.ConST) ? 8402 : 8502;
            }
            return port;
        }

        /// <summary>
        ///  获取客户端端口号 1,3
        /// </summary>
        /// <returns></returns>
        public static int GetBroadCastDefaultPortClient2Server()
        {
            // Reads ACalServiceListeningPort, the destination port for the discovery request. An
            // empty or non-integer value falls back to 8401 or 8501, depending on the company.
            string settingPath = Cal2FileSystem.Instance.MySettingsFile;
            string strTmp = INIFile.ReadINIValue(settingPath, "Settings", "ACalServiceListeningPort");

            if (string.IsNullOrEmpty(strTmp)) return (ACalProductInfo.Company == CompanyName.ConST) ? 8401 : 8501;

            int port;
            if (!int.TryParse(strTmp, out port))
            {
                return (ACalProductInfo.Company == CompanyName.ConST) ? 8401 : 8501;
            }
            return port;
        }

        /// <summary>
        /// Returns the stored text without parsing it; only a missing or empty value falls back to
        /// "8400" or "8500".
        /// </summary>
        public static string GetDefaultACalServerPort()
        {
            string settingPath = Cal2FileSystem.Instance.MySettingsFile;
            string strTmp = INIFile.ReadINIValue(settingPath, "Settings", "ACalServicePort");

            if (string.IsNullOrEmpty(strTmp)) 
                return (ACalProductInfo.Company == CompanyName.ConST) ? "8400" : "8500";

            return strTmp;
        }
        #region IDisposable 成员


        /// <summary>
        /// Aborts the countdown thread only while it reports Running, then disposes the listener.
        /// Any exception is swallowed, so closing the dialog always proceeds.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (msgThread != null && msgThread.ThreadState == System.Threading.ThreadState.Running)
                {
                    msgThread.Abort();
                }
                listener.Dispose();
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #endregion privates
    }
}
