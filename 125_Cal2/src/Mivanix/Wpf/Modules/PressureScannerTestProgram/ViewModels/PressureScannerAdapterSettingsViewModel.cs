/*
 * Edits the IPv4 settings of a local Ethernet adapter and manages a list of saved network
 * parameter groups kept in an INI file. Tab 0 lists the adapters from
 * EthernetNetwork.GetEthernetAdapterInfoList and splits the chosen adapter's address, mask and
 * gateway into IpAddressInfo fields. Save then runs on a background task: it stops the UUT panel's
 * live network reading and starts a helper executable through an elevated proxy, which sends its
 * output back over a named pipe. Tab 1 loads the groups as JSON from the INI key. Both tabs share
 * the IPAddress, SubnetMask and Gateway properties, and edits are copied into a group only when
 * the selection changes or SaveGroups runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Core;
using Cal2.Device.Communications;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.PressureScannerTestProgram.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels
{
    /// <summary>
    ///     压力模控制器适配器设置窗口
    /// </summary>
    public class PressureScannerAdapterSettingsViewModel : ViewModel
    {

        /// <summary>
        /// Starts at -1 so that the constructor's assignment of 0 counts as a change,
        /// SetPropertyValue returns true, and the tab 0 initialisation runs.
        /// </summary>
        private int _SelectedTabIndex = -1;

        /// <summary>
        /// Save will not start another task while this one is not completed. Close cancels it
        /// through the token source below.
        /// </summary>
        private Task _saveAdapterSettingsTask;

        private CancellationTokenSource _saveAdapterSettingsTaskCancel;

        /// <summary>
        /// Its DUT connection state is checked, and its live reading is closed, before the adapter
        /// is reconfigured.
        /// </summary>
        private PressureScannerTestPanelViewModel _uutPanel;

        /// <summary>
        /// Shared by GetNetworkParamGroups and SaveGroups. The file name is appended directly to
        /// the base path, with no separator inserted.
        /// </summary>
        public string StationConfigFilePath
        {
            get
            {
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath +
                       "PressureScannerStationConfig.ini";
            }
        }

        public Cal2.Windows.Interfaces.IDelegateCommand SaveCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand CloseCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand LoadSelectedParamCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand AddGroupCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand DeleteGroupCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand SaveGroupsCommand { get; private set; }

        private ObservableCollection<EthernetNetwork> _EthernetNetworkList;
        public ObservableCollection<EthernetNetwork> EthernetNetworkList
        {
            get { return _EthernetNetworkList; }
            set { SetPropertyValue(ref _EthernetNetworkList, value, () => EthernetNetworkList); }
        }


        private EthernetNetwork _SelectEthernet;
        public EthernetNetwork SelectEthernet
        {
            get { return _SelectEthernet; }
            // Each new adapter selection refreshes IsDHCP and the three address fields.
            // UpDateSettingsInfo returns at once for null.
            set
            {
                SetPropertyValue(ref _SelectEthernet, value, () => SelectEthernet);
                UpDateSettingsInfo();
            }
        }


        /// <summary>
        /// Filled by InitialNetworkSetting from the same INI data as NetworkParamGroups, but it is
        /// a separate collection instance.
        /// </summary>
        private ObservableCollection<EthernetNetwork> _ParamGroups;
        public ObservableCollection<EthernetNetwork> ParamGroups
        {
            get { return _ParamGroups; }
            set { SetPropertyValue(ref _ParamGroups, value, () => ParamGroups); }
        }

        private ObservableCollection<EthernetNetwork> _NetworkParamGroups;
        public ObservableCollection<EthernetNetwork> NetworkParamGroups
        {
            get { return _NetworkParamGroups; }
            set { SetPropertyValue(ref _NetworkParamGroups, value, () => NetworkParamGroups); }
        }

        private EthernetNetwork _SelectedNetworkParamGroup;
        public EthernetNetwork SelectedNetworkParamGroup
        {
            get { return _SelectedNetworkParamGroup; }
            // The order matters. The fields still on screen are first written back into the
            // previous group by its SettingID, and only then reloaded from the new group (cleared
            // when it is null). Reversing the steps would copy the new group's values into the old
            // one.
            set
            {
                if (this._SelectedNetworkParamGroup != null)
                {
                    SetNetworkParam(this._SelectedNetworkParamGroup.SettingID);
                }

                SetPropertyValue(ref _SelectedNetworkParamGroup, value, () => SelectedNetworkParamGroup);
                LoadParamInfo(value);
            }
        }


        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set
            {
                // Only a real change reinitialises anything. Index 0 reloads adapters and groups;
                // index 1 reloads groups from the file, which discards unsaved group edits. Other
                // indexes do nothing.
                if (this.SetPropertyValue(ref _SelectedTabIndex, value, () => SelectedTabIndex))
                {
                    if (value == 0)
                    {
                        InitialNetworkSetting();
                    }
                    else if (value == 1)
                    {
                        InitialNetworkParamSetting();
                    }
                }
            }
        }

        private bool _IsDHCP;
        public bool IsDHCP
        {
            get { return _IsDHCP; }
            set { this.SetPropertyValue(ref _IsDHCP, value, () => IsDHCP); }
        }

        private bool _IsSaving;
        public bool IsSaving
        {
            get { return _IsSaving; }
            set { this.SetPropertyValue(ref _IsSaving, value, () => IsSaving); }
        }


        private IpAddressInfo _IPAddress;
        public IpAddressInfo IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, () => IPAddress); }
        }

        private IpAddressInfo _SubnetMask;
        public IpAddressInfo SubnetMask
        {
            get { return _SubnetMask; }
            set { SetPropertyValue(ref _SubnetMask, value, () => SubnetMask); }
        }
        private IpAddressInfo _Gateway;
        public IpAddressInfo Gateway
        {
            get { return _Gateway; }
            set { SetPropertyValue(ref _Gateway, value, () => Gateway); }
        }
        public PressureScannerAdapterSettingsViewModel(PressureScannerTestPanelViewModel uutPanel)
        {
            this._uutPanel = uutPanel;
            this.SaveCommand = new DelegateCommand(this.Save);
            this.CloseCommand = new DelegateCommand(this.Close);
            this.LoadSelectedParamCommand = new DelegateCommand(LoadSelectedParam);
            this.AddGroupCommand = new DelegateCommand(AddGroup);
            this.DeleteGroupCommand = new DelegateCommand(DeleteGroup);
            this.SaveGroupsCommand = new DelegateCommand(SaveGroups);

            // Because the field starts at -1, this assignment triggers InitialNetworkSetting.
            this.SelectedTabIndex = 0;
        }

        private void InitialNetworkSetting()
        {
            this.EthernetNetworkList = EthernetNetwork.GetEthernetAdapterInfoList();
            // The first adapter, or null when there are none, already fills the fields through the
            // setter. The repeated call below does nothing for null.
            this.SelectEthernet = this.EthernetNetworkList.FirstOrDefault();
            UpDateSettingsInfo();


            this.ParamGroups = GetNetworkParamGroups();
        }


        /// <summary>
        /// Applies a saved group on the adapter tab by copying its DHCP flag and addresses into the
        /// fields. Nothing reaches the adapter until Save runs, and parameters that are not
        /// EthernetNetwork are ignored.
        /// </summary>
        private void LoadSelectedParam(Object parm)
        {
            EthernetNetwork ethernetNetwork = parm as EthernetNetwork;
            if (ethernetNetwork != null)
            {
                this.IsDHCP = ethernetNetwork.IsDhcpEnabled;
                LoadParamInfo(ethernetNetwork);
            }
        }


        private void Save(Object obj)
        {
            // The token is only passed to StartNew. Cancelling therefore prevents a task that has
            // not started yet, but SaveAdapterSettings itself never checks it.
            if (this._saveAdapterSettingsTask != null && !this._saveAdapterSettingsTask.IsCompleted)
                return;
            this._saveAdapterSettingsTaskCancel = new CancellationTokenSource();
            this._saveAdapterSettingsTask = Task.Factory.StartNew(this.SaveAdapterSettings,
                this._saveAdapterSettingsTaskCancel.Token);
        }

        private void SaveAdapterSettings()
        {
            // Runs on a worker thread, so every UI-bound property and message box goes through
            // DispatcherInvoke.
            this.DispatcherInvoke(() => { this.IsSaving = true; });
            // Live reading is closed only when the DUT communicates over the network and is
            // currently connected.
            if (this._uutPanel.DUTCommunicationConfig != null && this._uutPanel.DUTCommunicationConfig.CommunicationMode == CommunicationMode.Network && this._uutPanel.DUTConnectStatus == CommunicatibleDeviceConnectStatus.Connected)
            {
                this._uutPanel.CloseReadUUTLiveData(true);
            }

            //参数格式：AdapterID,IpAddress,SubnetMask,Gateway,IsDhcpEnabled
            string arguments = string.Join(",", SelectEthernet.SettingID, IPAddress.ToString(), SubnetMask.ToString(), Gateway.ToString(), IsDHCP);
            // The argument string joins the adapter's SettingID, the ToString text of each address
            // field, and IsDHCP as "True" or "False". The helper path is resolved relative to the
            // executing assembly's folder.
            string appDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string exePath = Path.Combine(appDirectory, $"EmbedTools/IPv4Helper/IPv4Helper.exe");
            // Only the exact text "1" counts as success. Empty output, error text, or any extra
            // output line leads to the failure message.
            string result = StartAdminProgramAndGetOutput(exePath, arguments);

            // Delays clearing IsSaving and reloading the adapter list by one second.
            Thread.Sleep(1000);

            this.DispatcherInvoke(() => { this.IsSaving = false; });
            if (result == "1")
            {
                this.DispatcherInvoke(() =>
                {
                    // The SettingID is captured before the list is reloaded, so the same adapter
                    // can be selected again by id in the fresh list. If it is gone, SelectEthernet
                    // becomes null and the fields keep their values.
                    string settingsId = SelectEthernet.SettingID;
                    this.EthernetNetworkList = EthernetNetwork.GetEthernetAdapterInfoList();
                    SelectEthernet = EthernetNetworkList.FirstOrDefault(p => p.SettingID == settingsId);
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADAPTERCONFIG_APPLYSUCC"));
                    // Closes the dialog with a true result; on failure the dialog stays open.
                    this.RaiseCloseRequest(true);
                });
            }
            else
            {
                this.DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADAPTERCONFIG_APPLYFAILED"));
                });
            }
        }

        /// <summary>
        /// Starts the proxy elevated and passes it the quoted target path, the pipe name and the
        /// raw arguments. A receiver thread collects the proxy's prefixed lines from the pipe.
        /// Returns the collected text with line breaks removed, or a message string when the proxy
        /// is missing or cannot start; such messages never equal "1".
        /// </summary>
        private string StartAdminProgramAndGetOutput(string targetPath, string targetArgs)
        {
            // 1. 生成唯一Pipe名称
            string pipeName = "AdminOutput_" + Guid.NewGuid().ToString("N");

            // 2. 启动管道接收线程（异步）
            StringBuilder outputBuilder = new StringBuilder();
            // Set by the receiver once the pipe reaches end of stream or an EXIT line arrives. It
            // is polled after the proxy exits.
            bool isCompleted = false;

            // 在后台线程接收代理程序的输出
            Thread receiverThread = new Thread(() =>
            {
                // An inbound-only server accepting one connection; the thread blocks until the
                // proxy connects.
                using (NamedPipeServerStream pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.In))
                {
                    pipeServer.WaitForConnection(); // 等待代理程序连接

                    using (StreamReader reader = new StreamReader(pipeServer, Encoding.UTF8))
                    {
                        string line;
                        // Reading stops at end of stream or at the first line starting with
                        // "EXIT|". Lines without a known prefix are skipped.
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.StartsWith("EXIT|"))
                            {
                                break; // 代理程序退出信号
                            }
                            else if (line.StartsWith("OUT|"))
                            {
                                // Split('|')[1] keeps only the text between the first and second
                                // bar. For example, "OUT|a|b" yields "a", so data containing a bar
                                // is cut short.
                                string data = line.Split('|')[1];
                                outputBuilder.AppendLine(data); // 收集标准输出
                            }
                            else if (line.StartsWith("ERR|"))
                            {
                                string errorData = line.Split('|')[1];
                                outputBuilder.AppendLine($"错误: {errorData}"); // 收集错误输出
                            }
                            else if (line.StartsWith("ERROR|"))
                            {
                                string statusError = line.Split('|')[1];
                                outputBuilder.AppendLine(statusError); // 处理状态错误
                            }
                        }
                    }
                }

                isCompleted = true;
            });

            // A background thread does not keep the process alive if the proxy never connects.
            receiverThread.IsBackground = true;
            receiverThread.Start();

            // 3. 以管理员权限启动代理程序
            try
            {
                string appDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string proxyExePath = Path.Combine(appDirectory, $"EmbedTools/IPv4Helper/IPAddressSettings.exe"); // 代理程序路径
                if (!File.Exists(proxyExePath))
                {
                    return $"代理程序未找到: {proxyExePath}";
                }

                // 代理参数：目标程序路径 | Pipe名称 | 原始参数
                string proxyArgs = $"\"{targetPath}\" \"{pipeName}\"" + $" {targetArgs}";

                // The "runas" verb requires shell execute, and shell execute cannot redirect
                // standard streams. That is why the output is returned through the pipe.
                ProcessStartInfo proxyInfo = new ProcessStartInfo
                {
                    FileName = proxyExePath,
                    Arguments = proxyArgs,
                    Verb = "runas", // 请求管理员权限
                    UseShellExecute = true, // 必须为true以支持Verb
                    CreateNoWindow = true // 不显示代理窗口
                };

                using (Process proxyProcess = Process.Start(proxyInfo))
                {
                    // Blocks the worker thread until the proxy process ends.
                    proxyProcess.WaitForExit(); // 等待代理程序执行完成
                }
            }
            catch (Win32Exception ex)
            {
                if (ex.NativeErrorCode == 1223) // 用户取消UAC
                {
                    return "用户拒绝了管理员权限请求，无法执行程序";
                }
                return "启动代理失败: " + ex.Message;
            }
            catch (Exception ex)
            {
                return "发生错误: " + ex.Message;
            }

            // 4. 等待接收线程完成（最多3秒）
            int waitCount = 0;
            // Polls up to 30 times at 100 ms, about three seconds after the proxy exits. If the
            // receiver has not finished by then, whatever was collected so far is returned.
            while (!isCompleted && waitCount < 30)
            {
                Thread.Sleep(100);
                waitCount++;
            }
            
            // Removing CRLF joins the lines together. "1" followed by "OK" becomes "1OK", which
            // the caller treats as failure.
            return outputBuilder.ToString().Replace("\r\n", string.Empty);
        }
        
        private void Close(Object obj)
        {
            // Only cancels the token of a save still running, then closes with a false result.
            if (this._saveAdapterSettingsTask != null && !this._saveAdapterSettingsTask.IsCompleted)
                this._saveAdapterSettingsTaskCancel.Cancel();
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// Rebuilds the fields from the selected adapter by splitting each string on dots. When
        /// fewer than four parts result, all four parts become "0": an empty gateway splits into
        /// one element and shows 0.0.0.0. Parts beyond the fourth are ignored. Only the address
        /// field gets IsPart1Focused.
        /// </summary>
        private void UpDateSettingsInfo()
        {
            if (SelectEthernet == null)
                return;
            this.IsDHCP = SelectEthernet.IsDhcpEnabled;

            string[] ips = SelectEthernet.IPAddress.Split('.');
            bool isAddressValid = ips.Length >= 4;

            this.IPAddress = new IpAddressInfo()
            {
                Part1 = isAddressValid ? ips[0] : "0",
                Part2 = isAddressValid ? ips[1] : "0",
                Part3 = isAddressValid ? ips[2] : "0",
                Part4 = isAddressValid ? ips[3] : "0",
                IsPart1Focused = true
            };

            string[] masks = SelectEthernet.SubnetMask.Split('.');
            isAddressValid = masks.Length >= 4;

            this.SubnetMask = new IpAddressInfo()
            {
                Part1 = isAddressValid ? masks[0] : "0",
                Part2 = isAddressValid ? masks[1] : "0",
                Part3 = isAddressValid ? masks[2] : "0",
                Part4 = isAddressValid ? masks[3] : "0"
            };

            string[] gateways = SelectEthernet.Gateway.Split('.');
            isAddressValid = gateways.Length >= 4;

            this.Gateway = new IpAddressInfo()
            {
                Part1 = isAddressValid ? gateways[0] : "0",
                Part2 = isAddressValid ? gateways[1] : "0",
                Part3 = isAddressValid ? gateways[2] : "0",
                Part4 = isAddressValid ? gateways[3] : "0"
            };
        }

        private void InitialNetworkParamSetting()
        {
            // Clearing the backing field bypasses the setter. This keeps the current fields from
            // being copied into the previous selection before the list is reloaded from the file.
            this._SelectedNetworkParamGroup = null;
            this.NetworkParamGroups = GetNetworkParamGroups();
            // Selecting the first group loads its addresses, or clears the fields when the list is
            // empty.
            this.SelectedNetworkParamGroup = this.NetworkParamGroups.FirstOrDefault();
        }

        private void AddGroup()
        {
            if (NetworkParamGroups == null)
                NetworkParamGroups = new ObservableCollection<EthernetNetwork>();
            // The new group gets a fresh id, empty addresses and DHCP on. Selecting it writes the
            // fields back into the previous group and then clears them. With two groups the name
            // is "Internet3"; after deleting one of two, the next added name can repeat an
            // existing one, and SaveGroups rejects that.
            EthernetNetwork _newMotor = new EthernetNetwork();
            _newMotor.SettingID = Cal2Guid.NewGuid();
            _newMotor.Name = $"Internet{NetworkParamGroups.Count + 1}";
            _newMotor.IPAddress = _newMotor.SubnetMask = _newMotor.Gateway = string.Empty;
            _newMotor.IsDhcpEnabled = true;
            NetworkParamGroups.Add(_newMotor);
            SelectedNetworkParamGroup = _newMotor;
        }

        private void DeleteGroup(Object obj)
        {
            EthernetNetwork networkParam = obj as EthernetNetwork;
            if (networkParam == null) return;
            // The selection moves before removal, so the setter's write-back targets the deleted
            // group while it is still in the list.
            if (SelectedNetworkParamGroup == networkParam)
                SelectedNetworkParamGroup = NetworkParamGroups.FirstOrDefault();
            NetworkParamGroups.Remove(networkParam);
        }

        /// <summary>
        /// Validates and persists all groups in order. It first writes the visible fields into the
        /// selected group, then rejects blank names, duplicate names, and invalid IP
        /// configurations, each with an error message and no save. Exceptions are only logged, with
        /// no message shown.
        /// </summary>
        private void SaveGroups()
        {
            try
            {
                if (NetworkParamGroups == null)
                    NetworkParamGroups = new ObservableCollection<EthernetNetwork>();
                if (SelectedNetworkParamGroup != null)
                    SetNetworkParam(SelectedNetworkParamGroup.SettingID);

                var weakTimeList = NetworkParamGroups.Where(s => String.IsNullOrWhiteSpace(s.Name)).ToList();
                if (weakTimeList.Any())
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString(
                        "LANG_MODULE_TESTPROGRAME_ADAPTERCONFIG_CONFIGNAMENULL"));
                    return;
                }

                // Names are compared trimmed and case-insensitively, so " Lab" and "lab" clash.
                // Trim cannot meet a null name because blank names returned above.
                var duplicateNames = NetworkParamGroups.GroupBy(s => s.Name.Trim(), StringComparer.OrdinalIgnoreCase)
                                .Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                if (duplicateNames.Any())
                {
                    string message = string.Join(", ", duplicateNames);
                    ACalMessageBox.ShowError(
                        string.Format(
                            LanguageHelper.Instance.GetString(
                                "LANG_MODULE_TESTPROGRAME_ADAPTERCONFIG_APPLYFAILED"), message));
                    return;
                }


                List<string> invalidNetworks = new List<string>();
                foreach (var network in NetworkParamGroups)
                {
                    // IPAddressValidateHelper.ValidateIPConfig receives the DHCP flag together
                    // with the three strings. Every failing group is collected by name, so one
                    // message lists them all.
                    if (!IPAddressValidateHelper.ValidateIPConfig(network.IsDhcpEnabled, network.IPAddress, network.SubnetMask, network.Gateway))
                    {
                        invalidNetworks.Add(network.Name);
                    }
                }
                if (invalidNetworks.Count > 0)
                {
                    string networksNeedAttention = string.Join(", ", invalidNetworks);
                    ACalMessageBox.ShowError(string.Format(
                        LanguageHelper.Instance.GetString(
                            "LANG_MODULE_TESTPROGRAME_ADAPTERCONFIG_PARAINVALID"), networksNeedAttention));
                    return;
                }
                // The whole collection is serialised to JSON and stored under section
                // NetworkParamConfig, key Params, which GetNetworkParamGroups reads back.
                var saveString = Newtonsoft.Json.JsonConvert.SerializeObject(NetworkParamGroups);
                INIFile.WriteINIValue(StationConfigFilePath, "NetworkParamConfig", "Params",
                    saveString);

                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    LanguageHelper.Instance.GetString("LANG_COMMON_SAVESUCCESSFULLY"));
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }


        /// <summary>
        /// Returns the deserialised groups, or an empty collection when the key is empty or missing
        /// or when reading or parsing throws (the exception is logged).
        /// </summary>
        private ObservableCollection<EthernetNetwork> GetNetworkParamGroups()
        {
            try
            {
                string paramString = "";
                paramString = INIFile.ReadINIValue(StationConfigFilePath,
                    "NetworkParamConfig", "Params");
                if (!String.IsNullOrEmpty(paramString))
                {
                    return JsonConvert.DeserializeObject<ObservableCollection<EthernetNetwork>>(paramString);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return new ObservableCollection<EthernetNetwork>();
        }


        /// <summary>
        /// All three fields are cleared first, so a null config or any address rejected by
        /// IsValidIPv4 shows as empty parts. Only accepted strings are split on dots into the four
        /// parts.
        /// </summary>
        private void LoadParamInfo(EthernetNetwork config)
        {

            this.IPAddress = new IpAddressInfo() { Part1 = String.Empty, Part2 = String.Empty, Part3 = String.Empty, Part4 = String.Empty};
            this.SubnetMask = new IpAddressInfo() { Part1 = String.Empty, Part2 = String.Empty, Part3 = String.Empty, Part4 = String.Empty };
            this.Gateway = new IpAddressInfo() { Part1 = String.Empty, Part2 = String.Empty, Part3 = String.Empty, Part4 = String.Empty};

            if (config == null)
                return;

            if (IPAddressValidateHelper.IsValidIPv4(config.IPAddress))
            {
                string[] ips = config.IPAddress.Split('.');
                this.IPAddress = new IpAddressInfo()
                {
                    Part1 = ips[0], 
                    Part2 = ips[1],
                    Part3 = ips[2], 
                    Part4 = ips[3],
                    IsPart1Focused = true
                };
            }

            if (IPAddressValidateHelper.IsValidIPv4(config.SubnetMask))
            {
                string[] masks = config.SubnetMask.Split('.');
                this.SubnetMask = new IpAddressInfo()
                {
                    Part1 = masks[0], 
                    Part2 = masks[1], 
                    Part3 = masks[2], 
                    Part4 = masks[3]
                };
            }

            if (IPAddressValidateHelper.IsValidIPv4(config.Gateway))
            {
                string[] gateways = config.Gateway.Split('.');
                this.Gateway = new IpAddressInfo()
                {
                    Part1 = gateways[0], 
                    Part2 = gateways[1], 
                    Part3 = gateways[2], 
                    Part4 = gateways[3]
                };
            }
        }


        /// <summary>
        /// Copies the current fields into the group whose SettingID matches, using each field's
        /// ToString text. A null field becomes an empty string; no match, a null list or an empty
        /// id changes nothing.
        /// </summary>
        private void SetNetworkParam(string settingID)
        {
            if (NetworkParamGroups == null || String.IsNullOrEmpty(settingID)) return;
            var configModel =
                NetworkParamGroups.FirstOrDefault(
                    m => m.SettingID == settingID);
            if (configModel != null)
            {
                configModel.IPAddress = IPAddress?.ToString() ?? String.Empty;
                configModel.Gateway = Gateway?.ToString() ?? String.Empty;
                configModel.SubnetMask = SubnetMask?.ToString() ?? String.Empty;
            }
        }
    }
}
