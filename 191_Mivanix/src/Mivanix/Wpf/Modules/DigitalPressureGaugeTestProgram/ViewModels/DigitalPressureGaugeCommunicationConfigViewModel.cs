/*
 * Builds the per-station communication settings for the digital pressure gauge program and lets
 * the user test and save them. The constructor walks the station list in order and names each
 * station from a localized prefix, a 1-based index and its custom name. For each station it reuses
 * a clone of a matching saved config or creates a blank one. Verify and VerifyAll run connection
 * checks on background threads, updating each config's IsVerified and IsVerifyCommandEnable flags
 * as they go. Confirm serializes the whole StationConfigList to JSON, writes it to an INI file
 * under the user's station config path and closes the dialog.
 */
namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;

    using Newtonsoft.Json;

    using Cal2.Core;
    using Cal2.Device.Base;
    using Cal2.Device.Communications;
    using Cal2.Device.Interfaces.Base;

    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram;
    using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Domain;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;

    public class DigitalPressureGaugeCommunicationConfigViewModel : ViewModel
    {
        #region Attribute
        /// <summary>站台通訊設定檔路徑</summary>
        public string StationConfigFilePath
        {
            // The folder path and file name are joined by plain concatenation, so the folder path
            // must already end with a separator.
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalPressureGaugeStationConfig.ini"; }
        }

        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        /// <summary>
        /// 通訊類別列表
        /// </summary>
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, () => CommunicationModeList); }
        }

        private ObservableCollection<DigitalPressureGaugeCommunicationConfig> _StationConfigList;
        /// <summary>
        /// 站台通訊配置列表
        /// </summary>
        public ObservableCollection<DigitalPressureGaugeCommunicationConfig> StationConfigList
        {
            get { return _StationConfigList; }
            set { SetPropertyValue(ref _StationConfigList, value, () => StationConfigList); }
        }

        private bool _IsAutoVerifyingCommunication;
        /// <summary>
        /// 是否正在自動Verify
        /// </summary>
        public bool IsAutoVerifyingCommunication
        {
            get { return _IsAutoVerifyingCommunication; }
            set { SetPropertyValue(ref _IsAutoVerifyingCommunication, value, () => IsAutoVerifyingCommunication); }
        }

        private ObservableCollection<CommunicableDUTDeviceInfo> _ScopeOfCommunicableDigitalPressureGauge;
        /// <summary>
        /// 可以通訊的DUT裝置範圍
        /// </summary>
        public ObservableCollection<CommunicableDUTDeviceInfo> ScopeOfCommunicableDigitalPressureGauge
        {
            get { return _ScopeOfCommunicableDigitalPressureGauge; }
            set { SetPropertyValue(ref _ScopeOfCommunicableDigitalPressureGauge, value, () => ScopeOfCommunicableDigitalPressureGauge); }
        }

        /// <summary>確認通訊設定</summary>
        public IDelegateCommand ConfirmCommand { get; private set; }

        /// <summary>驗證通訊設定</summary>
        public IDelegateCommand VerifyCommand { get; private set; }

        /// <summary>驗證所有通訊設定</summary>
        public IDelegateCommand VerifyAllCommand { get; private set; }

        /// <summary>
        /// 站台名稱前綴
        /// </summary>
        protected string _StationPref = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION");
        #endregion Attribute

        #region Constructors

        /// <summary>
        /// 建構通訊設定VM
        /// </summary>
        /// <param name="stationConfigList">站台配置LIST物件</param>
        /// <param name="scopeOfCommunicableDigitalPressureGauge">可以通訊的數位壓力計範圍</param>
        /// <param name="pressureStationInfomation">站台資訊</param>
        public DigitalPressureGaugeCommunicationConfigViewModel(ObservableCollection<DigitalPressureGaugeCommunicationConfig> stationConfigList, ObservableCollection<CommunicableDUTDeviceInfo> scopeOfCommunicableDigitalPressureGauge, ObservableCollection<PressureStationInfo> pressureStationInfomation)
        {
            // Network and NA are the modes offered here; VerifyCommunication builds a connection
            // only for Network.
            CommunicationModeList = new ObservableCollection<CommunicationMode>()
            {
                CommunicationMode.Network,
                CommunicationMode.NA
            };
            ScopeOfCommunicableDigitalPressureGauge = scopeOfCommunicableDigitalPressureGauge;

            // A new list is filled rather than reusing stationConfigList, giving one entry per
            // station in pressureStationInfomation, in the same order; saved entries for stations
            // not in that list are left out.
            StationConfigList = new ObservableCollection<DigitalPressureGaugeCommunicationConfig>();
            var i = 1;

            foreach (PressureStationInfo item in pressureStationInfomation)
            {
                // Example: with prefix S, index 2 and custom name Lab, stationName is S2 and
                // stationFullName is S2-Lab.
                var stationName = string.Format("{0}{1}", _StationPref, i);
                var stationFullName = stationName + "-" + item.StationCustomName;
                DigitalPressureGaugeCommunicationConfig matchedConfig = null;
                // A null saved list means every station gets a fresh config.
                if (stationConfigList != null)
                {
                    // 先以展示名稱比對,比對不到再以原始名稱比對
                    matchedConfig = stationConfigList.FirstOrDefault(m => m.StationName == stationFullName);
                    if (matchedConfig == null)
                    {
                        matchedConfig = stationConfigList.FirstOrDefault(m => m.StationName == stationName);
                    }
                }

                if (matchedConfig == null)
                {
                    // New entries carry only the full name; other settings keep the class's
                    // defaults.
                    matchedConfig = new DigitalPressureGaugeCommunicationConfig
                    {
                        StationName = stationFullName
                    };

                    StationConfigList.Add(matchedConfig);
                }
                else
                {
                    // 以實體交換表的內容複製出新的物件，交換表內容改變是不會影響實體
                    var cloneConfig = (DigitalPressureGaugeCommunicationConfig)matchedConfig.Clone();
                    // The clone is renamed to the full name, so an entry matched by its short name
                    // is stored under the full name at the next Confirm.
                    if (cloneConfig != null)
                    {
                        cloneConfig.StationName = stationFullName;
                    }
                    // 如果此裝置不在名單內，則將其視為不認識裝置
                    if (scopeOfCommunicableDigitalPressureGauge.FirstOrDefault(m => m.PrimaryKey == cloneConfig.CommunicationDUTModel.PrimaryKey) == null)
                        cloneConfig.CommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
                    // The clone is added after the scope check, so a model outside
                    // ScopeOfCommunicableDigitalPressureGauge is stored as the unknown device,
                    // which VerifyAll then skips.
                    StationConfigList.Add(cloneConfig);
                }

                // The index advances for every station, matched or not, so names follow each
                // station's position in the list.
                i++;
            }

            // VerifyCommand receives the row's config object as its parameter.
            ConfirmCommand = new DelegateCommand(Confirm);
            VerifyCommand = new DelegateCommand<DigitalPressureGaugeCommunicationConfig>(Verify);
            VerifyAllCommand = new DelegateCommand(VerifyAll);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// 確認
        /// </summary>
        private void Confirm()
        {
            // 序列化
            var reaultString = JsonConvert.SerializeObject(StationConfigList);
            // Each save overwrites the single ConfigInfo key in section StationCommunicableConfig
            // with the full serialized list.
            INIFile.WriteINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo", reaultString);

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 驗證通訊
        /// </summary>
        /// <param name="stationCommConfig">站台通訊設定</param>
        private void Verify(DigitalPressureGaugeCommunicationConfig stationCommConfig)
        {
            // The dispatcher call only starts a background thread, so the UI thread is not blocked
            // while the device is opened and queried; the config flags then change on that worker
            // thread.
            base.DispatcherInvoke(() =>
            {
                Thread t = new Thread(new ThreadStart(() =>
                {
                    VerifyCommunication(stationCommConfig, true);
                }));
                // As a background thread, it does not keep the process alive if the application
                // exits during a check.
                t.IsBackground = true;
                t.Start();
            });
        }

        private void VerifyCommunication(DigitalPressureGaugeCommunicationConfig stationCommConfig, bool showMessageBox)
        {
            // Stations set to NA are skipped without touching their flags.
            if (stationCommConfig.CommTypeID == CommunicationMode.NA.ID) return;

            // Disabling the command and setting IsVerified to null marks the check as running; the
            // finally block re-enables the command on every path after this point.
            stationCommConfig.IsVerifyCommandEnable = false;
            stationCommConfig.IsVerified = null;
            var configInstance = new ConfigurableDevice();

            // 建立工作站裝置的實體
            var commType = Type.GetType(stationCommConfig.CommunicationDUTModel.CommunicationLibrary);
            if (commType != null)
            {
                var deviceInstance = Activator.CreateInstance(commType) as ISolutionDevice;
                configInstance.CommInstance = deviceInstance;
            }

            try
            {
                CommunicationConfiguration commConfig = null;
                // 初始化實體的Communication屬性
                if (stationCommConfig.CommTypeID == CommunicationMode.Network.ID)
                {
                    // Only the Network mode produces a configuration; the port number is passed as
                    // a string.
                    commConfig = new CommunicationConfiguration
                    {
                        CommunicationMode = CommunicationMode.Network,
                        IPAddress = stationCommConfig.IPAddress,
                        Port = stationCommConfig.Port.ToString()
                    };
                }
                else if (stationCommConfig.CommTypeID == CommunicationMode.SerialPort.ID)
                {
                }

                // Without a device instance or a connection config nothing is attempted, and
                // IsVerified stays null, which VerifyAll counts as not connected.
                if (configInstance.CommInstance != null)
                {
                    // The using block disposes the device after the check; Close is called here
                    // and again in finally, so the connection is closed even if the check throws.
                    using (configInstance.CommInstance)
                    {
                        if (commConfig != null)
                        {
                            configInstance.CommInstance.InitializeCommunication(commConfig);

                            if (configInstance.CommInstance.Open())
                            {
                                // Opening the connection is not enough: the device must also be an
                                // IPressureGauge whose IsExist returns true to count as verified.
                                if ((configInstance.CommInstance is Cal2.Device.Interfaces.Pressure.IPressureGauge)
                                    && (configInstance.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureGauge).IsExist())
                                {
                                    stationCommConfig.IsVerified = true;
                                }
                                else
                                {
                                    stationCommConfig.IsVerified = false;
                                    // Messages appear only for a single Verify; VerifyAll passes
                                    // false and reports once at the end.
                                    if (showMessageBox) ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                                }
                            }
                            else
                            {
                                stationCommConfig.IsVerified = false;
                                if (showMessageBox) ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                            }

                            configInstance.CommInstance.Close();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception marks the station as not verified and is logged instead of leaving
                // the worker thread.
                stationCommConfig.IsVerified = false;
                Cal2Logger.Instance.Exception(ex);
                if (showMessageBox) ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
            }
            finally
            {
                if (configInstance.CommInstance != null) configInstance.CommInstance.Close();
                stationCommConfig.IsVerifyCommandEnable = true;
            }
        }

        /// <summary>
        /// 驗證所有裝置通訊
        /// </summary>
        private void VerifyAll()
        {
            // As with Verify, the work runs on one background thread, and stations are checked one
            // after another, not in parallel.
            base.DispatcherInvoke(() =>
            {
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        // IsAutoVerifyingCommunication stays true for the whole run and is cleared
                        // in finally even on failure.
                        IsAutoVerifyingCommunication = true;
                        foreach (var configInstance in StationConfigList)
                        {
                            // 沒有裝置 或 為自定義裝置 略過
                            if (configInstance.CommTypeID == CommunicationMode.NA.ID
                                || configInstance.CommunicationDUTModel.PrimaryKey == MeteorologicalDeviceHelper.UnknownDevice.PrimaryKey) continue;

                            VerifyCommunication(configInstance, false);
                        }

                        // Collects stations that were eligible for checking but did not end with
                        // IsVerified true; a null result counts as failed. Example: if S1 passed
                        // while S2 and S3 failed, the message begins with S2，S3.
                        var unknownStationName = string.Join("，", StationConfigList.Where(t => t.CommTypeID != CommunicationMode.NA.ID
                            && t.CommunicationDUTModel.PrimaryKey != MeteorologicalDeviceHelper.UnknownDevice.PrimaryKey
                            && ((!t.IsVerified.HasValue) || (t.IsVerified.Value == false))).Select(x => x.StationName).ToArray());
                        if (!string.IsNullOrEmpty(unknownStationName))
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), string.Format("{0}{1}", unknownStationName, LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED")));
                        }
                        else
                        {
                            // Also shown when no station was eligible, since the name list is then
                            // empty.
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        IsAutoVerifyingCommunication = false;
                    }
                }));
                thread.IsBackground = true;
                thread.Start();
            });
        }

        #endregion Methods
    }
}
