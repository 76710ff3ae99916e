/*
 * Finds devices on the local networks by UDP broadcast. StartService runs Discover on a task;
 * Discover walks each Ethernet and Wi-Fi interface that supports IPv4 and, for each IPv4 address
 * with a computable broadcast address, starts NetBroadcast on its own task bound to that address
 * and LocalPort. NetBroadcast sends Command to the broadcast address on BoardcastPort
 * BroadcastTimes times while a background thread reads replies and raises OnDiscoving once per new
 * IP. When every send task has ended, Discover cancels the shared cancellation source and raises
 * OnDiscovingCompleted; StopService cancels the same source and raises OnDiscovingCanceled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cal2.Util.Broadcast;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace Cal2.Device.Base
{

    /// <summary>
    /// 网络设备发现
    /// </summary>
    public class DeviceDiscovery
    {
        /// <summary>
        /// Raised on a receive thread, not the caller's thread, once for each new IP whose reply
        /// passes the device filter.
        /// </summary>
        public event EventHandler<NetworkDeviceDiscoveryEventArgs> OnDiscoving;
        public event EventHandler<NetworkDeviceDiscoveryEventArgs> OnDiscovingCanceled;
        /// <summary>
        /// Raised on the discovery task after all broadcast tasks end; this also happens after
        /// StopService, because the send loops run their remaining rounds regardless of
        /// cancellation.
        /// </summary>
        public event EventHandler<NetworkDeviceDiscoveryEventArgs> OnDiscovingCompleted;

        /// <summary>
        /// 发现命令
        /// </summary>
        public string Command { get; private set; } = $"*IDN:ECHO?{Environment.NewLine}";

        /// <summary>
        /// 本地端口: 8001
        /// </summary>
        public int LocalPort { get; private set; } = 8001;
        /// <summary>
        /// 广播端口: 8000
        /// </summary>
        public int BoardcastPort { get; private set; } = 8000;
         /// <summary>
        /// 广播 设备次数: 3次 默认值
        /// </summary>
        public int BroadcastTimes { get; private set; } = 3;
        /// <summary>
        /// 广播发送间隔时间1000ms
        /// </summary>
        public int BroadcastSendInterval { get; private set; } = 1000;
        /// <summary>
        /// 是否已经在运行
        /// </summary>
        public bool IsRunning
        {
            // Only the task state counts: after StopService the task runs on until its send loops
            // finish, so IsRunning can stay true and StartService does nothing during that time.
            get { return _discoveryTask != null && !_discoveryTask.IsCompleted; }
        }

        /// <summary>
        /// 找到的在线设备IP列表
        /// </summary>
        public List<string> FoundDeviceIPList
        {
            get { return _FoundDeviceIPList; }
        }

        private Task _discoveryTask;
        /// <summary>
        /// Created anew by each StartService; Discover and every receive thread read it to know
        /// when to stop listening.
        /// </summary>
        private CancellationTokenSource _discoveryTaskCancel;
        /// <summary>
        /// Cleared at the start of each Discover run and filled from receive threads; each IP
        /// appears at most once.
        /// </summary>
        private List<string> _FoundDeviceIPList = new List<string>();

        /// <summary>
        /// Null or empty means every reply counts; otherwise a reply must contain one of these
        /// texts, compared case-insensitively.
        /// </summary>
        private List<string> searchingDeviceList;
        /// <summary>
        /// 网络设备发现
        /// </summary>
        /// <param name="discoveryCommand">发现命令</param>
        /// <param name="localPort">本地端口 默认8001</param>
        /// <param name="boardcastTimes">广播次数 默认3次</param>
        /// <param name="boardcastIntervalMs">广播发送间隔 默认1000ms</param>
        /// <param name="searchDevices">被查找的设备列表</param>
        /// <example><![CDATA[
        ///DeviceDiscovery disc = new DeviceDiscovery();
        /// disc.OnDiscoving+=   new EventHandler<NetworkDeviceDiscoveryEventArgs>(m_Discovery_OnDiscoving);
        /// disc.OnDiscovingCanceled += new EventHandler<NetworkDeviceDiscoveryEventArgs>(m_Discovery_OnDiscovingCanceled);
        /// disc.OnDiscovingCompleted +=  new EventHandler<NetworkDeviceDiscoveryEventArgs>(m_Discovery_OnDiscoveringCompleted);
        /// disc.StartService();          
        /// ]]></example>
        public DeviceDiscovery(string discoveryCommand, int localPort = 8001, int boardcastTimes = 3, int boardcastIntervalMs = 1000, params string[] searchDevices)
        {
            this.Command = discoveryCommand;
            this.LocalPort = localPort;
            this.BroadcastTimes = boardcastTimes;
            this.BroadcastSendInterval = boardcastIntervalMs;
            // The items are copied into a new list, so later changes to the caller's array do not
            // change the filter.
            if (searchDevices != null) this.searchingDeviceList = new List<string>(searchDevices);
        }
        /// <summary>
        /// 网络设备发现，默认端口及命令
        /// </summary>
        /// <param name="searchDevices">被查找的设备列表</param>
        /// <example><![CDATA[
        ///DeviceDiscovery disc = new DeviceDiscovery();
        /// disc.OnDiscoving+=   new EventHandler<NetworkDeviceDiscoveryEventArgs>(m_Discovery_OnDiscoving);
        /// disc.OnDiscovingCanceled += new EventHandler<NetworkDeviceDiscoveryEventArgs>(m_Discovery_OnDiscovingCanceled);
        /// disc.OnDiscovingCompleted +=  new EventHandler<NetworkDeviceDiscoveryEventArgs>(m_Discovery_OnDiscoveringCompleted);
        /// disc.StartService();          
        /// ]]></example>
        public DeviceDiscovery(params string[] searchDevices)
        {
            // Command, ports, send count and interval keep their property defaults with this
            // constructor.
            if (searchDevices != null) this.searchingDeviceList = new List<string>(searchDevices);
        }
       
        /// <summary>
        /// 启动服务
        /// </summary>
        public void StartService()
        {
            if (IsRunning) return;
            // A fresh source per run, because a source that has been cancelled cannot be reset.
            _discoveryTaskCancel = new CancellationTokenSource();
            _discoveryTask = Task.Factory.StartNew(Discover, _discoveryTaskCancel.Token);
        }


        /// <summary>
        /// 停止服务
        /// </summary>
        public void StopService()
        { 
           // Cancelling ends the receive threads; the send loops are not checked and finish their
           // rounds.
           if (!_discoveryTaskCancel.IsCancellationRequested)
           {
               _discoveryTaskCancel.Cancel();
           } 
           // The event fires at once without waiting for the task, so OnDiscovingCompleted can
           // still follow it.
           if (OnDiscovingCanceled != null) OnDiscovingCanceled(this, new NetworkDeviceDiscoveryEventArgs(string.Empty, string.Empty) { IsCanceled = true, IsCompleted = false });
        }

        /// <summary>
        /// 广播 开始发现
        /// </summary>
        private void Discover()
        {
            // Clearing here means a restarted run reports every device again through OnDiscoving.
            _FoundDeviceIPList.Clear();
            //获取本地网络配置，遍历每个网卡
            NetworkInterface[] nets = NetworkInterface.GetAllNetworkInterfaces();
            List<Task> taskList = new List<Task>();
            foreach (NetworkInterface net in nets)
            {
                if (net.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                    net.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    if (!net.Supports(NetworkInterfaceComponent.IPv4))
                    {
                        continue;
                    }
                    // An error while reading one interface's properties skips the rest of that
                    // interface only; the others still get their broadcasts.
                    try
                    {
                        IPInterfaceProperties inet = net.GetIPProperties();
                        foreach (UnicastIPAddressInformation uni in inet.UnicastAddresses)
                        {
                            if (uni.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                //计算网络广播地址
                                IPAddress boardcastAddr = null;
                                // An address for which no broadcast address can be computed gets
                                // no broadcast task.
                                if (IPAddressQuery.GetBroadcastAddressWithPara(uni.Address, uni.IPv4Mask, ref boardcastAddr))
                                {
                                    // Binding to each local address makes that address the source
                                    // of the request, so replies come back to it; every address
                                    // uses the same LocalPort.
                                    IPEndPoint localEP = new IPEndPoint(uni.Address, LocalPort);
                                    IPEndPoint broadcastEndpoint = new IPEndPoint(boardcastAddr, BoardcastPort);
                                    taskList.Add(Task.Factory.StartNew(() => NetBroadcast(localEP, broadcastEndpoint)));
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            // Blocks until each interface's NetBroadcast returns; they run in parallel and with
            // defaults each lasts about 100 + 3 × 1000 = 3100 ms, so a run takes roughly three
            // seconds.
            Task.WaitAll(taskList.ToArray());
            // Cancelling here ends any receive thread still polling before the completion event is
            // raised.
            if (!_discoveryTaskCancel.IsCancellationRequested)
            {
                _discoveryTaskCancel.Cancel();
            }
            //全部发送完成        
            if (OnDiscovingCompleted != null) OnDiscovingCompleted(this, new NetworkDeviceDiscoveryEventArgs(string.Empty, string.Empty) { IsCanceled = false, IsCompleted = true });
        }
        
        /// <summary>
        /// 广播发现命令
        /// </summary>
        /// <param name="localEP">本机IP节点</param>
        /// <param name="boardcastEndpoint">广播IP终端</param>
        private void NetBroadcast(IPEndPoint localEP, IPEndPoint boardcastEndpoint)
        {
            // Any failure, such as the local port already being in use, ends broadcasting on this
            // interface without being reported.
            try
            {
                // The client is disposed as soon as the send loop ends, which also stops the
                // receive thread: replies that arrive after the last interval are not read.
                using (UdpClient client = new UdpClient(localEP))
                {
                    // The request is encoded with the system default encoding, while replies are
                    // decoded as UTF-8.
                    byte[] bs = System.Text.Encoding.Default.GetBytes(Command);

                    Thread thReceive = new Thread(() =>
                        {
                            IPEndPoint ipEndpoint = new IPEndPoint(IPAddress.Any, 0);
                            // The loop ends once the discovery task has finished or been
                            // cancelled; the checks inside also end it on cancellation or a
                            // missing socket.
                            while (!_discoveryTask.IsCanceled && _discoveryTask.Status != TaskStatus.RanToCompletion)
                            {
                                try
                                {
                                if (_discoveryTaskCancel.Token.IsCancellationRequested || client.Client == null)
                                {
                                    return;
                                }
                                // Polling Available with 100 ms sleeps keeps the loop from
                                // blocking in Receive, so cancellation is seen within about 100
                                // ms.
                                if (client.Available > 0)
                                {
                                    byte[] ms = client.Receive(ref ipEndpoint);
                                    #region 接收到远程回复数据，进行事件回调
                                    string msg = Encoding.UTF8.GetString(ms);
                                    // Replies are only examined when OnDiscoving has a handler, so
                                    // without one FoundDeviceIPList stays empty.
                                    if (OnDiscoving != null)
                                    {
                                        bool isCalSourceDevice = true;//是否是校准源设备 
                                        if (searchingDeviceList != null && searchingDeviceList.Count > 0)
                                            isCalSourceDevice = searchingDeviceList.Any(id => msg.ToUpper().Contains(id.ToUpper()));
                                        if (isCalSourceDevice)
                                        {
                                            string ipaddr = ipEndpoint.Address.ToString();
                                            // A device that answers several of the repeated
                                            // broadcasts, or on several interfaces, is reported
                                            // only once.
                                            if (!_FoundDeviceIPList.Contains(ipaddr))
                                            {
                                                _FoundDeviceIPList.Add(ipaddr);
                                                OnDiscoving(this, new NetworkDeviceDiscoveryEventArgs(ipEndpoint.Address.ToString(), msg));
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                else
                                {
                                    Thread.Sleep(100);
                                }
                                }
                                catch (ObjectDisposedException) { return; }
                                catch (SocketException) { return; }
                                catch (NullReferenceException) { return; }
                            }
                        });
                    thReceive.IsBackground = true;
                    thReceive.Start();
                    // Gives the receive thread a moment to start before the first request goes
                    // out.
                    Thread.Sleep(100);
                    // Each round waits BroadcastSendInterval after sending, including the last
                    // one, so that final wait is the last window for replies.
                    for (int i = 0; i < BroadcastTimes; i++)
                    {
                        client.Send(bs, bs.Length, boardcastEndpoint);
                        Thread.Sleep(BroadcastSendInterval);
                    }
                }
            }
            catch
            {

            }
        }

    }
}
