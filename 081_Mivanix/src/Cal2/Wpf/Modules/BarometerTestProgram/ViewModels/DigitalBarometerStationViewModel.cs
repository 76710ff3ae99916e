/*
 * Station view model for a digital barometer in a pressure test program. It sets UUT defaults,
 * scans a device into this station, keeps per-station communication settings and creates the
 * working reading device on background threads. Communication settings are shared through
 * DigitalBarometerStationSetting.Instance.StationCommunicationConfigs, matched by station Name,
 * and CommDUTModelChanged writes them as JSON into an INI file under the user station config path.
 * The config dialog stops live reading on all stations first. On OK it applies configs to each
 * station while that station's IsTriggerModelChangedEvent is false, replaces the shared list and
 * recreates all working devices on one thread; on cancel it reinitializes the reading devices.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Modules.BarometerTestProgram.Domain;
using Cal2.Wpf.Modules.BarometerTestProgram.Views;
using Cal2.Wpf.Modules.DigitalBarometerTestProgram.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Cal2.Util;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
using Cal2.Device.Base;
using System;

namespace Cal2.Wpf.Modules.BarometerTestProgram.ViewModels
{
    /// <summary>
    /// 工作站ViewModel
    /// </summary>
    public class DigitalBarometerStationViewModel : PressureTestProgramStationViewModel
    {
        #region Properties

        #region StationConfigFilePath

        /// <summary>
        /// 文件路径
        /// </summary>
        public string StationConfigFilePath
        {
            get
            {
                // The folder path and file name are joined by plain concatenation, so the folder
                // path must already end with a separator.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalBarometerStationConfig.ini";
            }
        }

        #endregion

        #region ResolutionList 分辨力列表
        /// <summary>
        /// 分辨力列表
        /// </summary>
        private List<double> _ResolutionList;
        /// <summary>
        /// 分辨力列表
        /// </summary>
        public List<double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }

            set
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        #endregion

        #region CanConfigCommunication 是否可配置通讯

        public bool CanConfigCommunication
        {
            get
            {
                // Also the can-execute test of DUTCommunicationConfigCommand, so configuration is
                // blocked while the test program is calibrating.
                return !TestProgramViewModel.IsCalibratingStatus();
            }
        }
        #endregion
        #region Commands

        #region CommDUTModelChangedCommand
        /// <summary>
        /// 通讯设备型号改变命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CommDUTModelChangedCommand { get; private set; }
        #endregion

        #region DUTCommunicationConfigCommand
        /// <summary>
        /// 通讯配置命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand DUTCommunicationConfigCommand { get; private set; }
        #endregion

        #region DUTCommunicationConnectCommand
        /// <summary>
        /// 通讯连接命令
        /// </summary>
        public Windows.Interfaces.IDelegateCommand DUTCommunicationConnectCommand { get; private set; }
        #endregion
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// 工作站ViewModel构造方法
        /// </summary>
        public DigitalBarometerStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram)
            : this(pressureTestProgram, null)
        {

        }

        /// <summary>
        /// 工作站ViewModel构造方法
        /// </summary>
        /// <param name="pressureTestProgram">压力测试程序ViewModel</param>
        /// <param name="autoReader">自动读取输入端ViewModel</param>
        public DigitalBarometerStationViewModel(PressureTestProgramBaseViewModel pressureTestProgram,
            AutoReaderViewModel autoReader)
            : base(pressureTestProgram, autoReader)
        {
            // Accuracy choices come from the global digital barometer settings, not from this
            // station.
            AccuracyGradeCN = GlobalParam.Instance.DigitalBarometer.Accuracy.AccuracyList;
            // Resolution choices go from 1 down to 0.00001, each step a tenth of the one before.
            ResolutionList = new List<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            //通讯代理
            CommDUTModelChangedCommand = new Windows.Mvvm.DelegateCommand(CommDUTModelChanged);
            // The can-execute delegate reads CanConfigCommunication each time it is evaluated.
            DUTCommunicationConfigCommand = new Windows.Mvvm.DelegateCommand(DUTCommunicationConfig, () => CanConfigCommunication);
            DUTCommunicationConnectCommand = new Windows.Mvvm.DelegateCommand(DUTCommunicationConnect);
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// When false, CommDUTModelChanged returns without doing anything. DUTCommunicationConfig
        /// clears it on each station while it sets that station's model, then sets it back to true.
        /// </summary>
        public bool IsTriggerModelChangedEvent = true;
        /// <summary>
        /// 初始化UUT默认值
        /// </summary>
        /// <param name="uut">被校设备</param>
        protected override void InitializeUUTDefaultValue(Cal2.DomainModel.UUT uut)
        {
            // For a null uut nothing is set, and the base initialization is skipped too.
            if (uut != null)
            {
                // Only a missing input unit defaults to hPa; a unit that is already set is kept.
                if (uut.InputSignalUnitObject == null)
                    uut.InputSignalUnitObject = PressureUnit.HPa;

                // The sensor type is overwritten with A before the base runs, so the base sees A.
                uut.PressureSensorType = PressureSensorType.A;
                base.InitializeUUTDefaultValue(uut);
            }
        }

        /// <summary>
        /// 扫描被校档案
        /// </summary>
        protected override void ScanUUT()
        {
            //显示通讯设备档案
            ScanDigitalBarometerViewModel scanDigitalBarometerViewModel = new ScanDigitalBarometerViewModel
                (TestProgramViewModel.UsingSolutionDevices, TestProgramViewModel.TestConfiguration.Configuration, null)
            {
                IsSingleSelect = true,
                IsShowSelectStation = false,
                IsStationMode = true
            };
            // Cleared before the dialog opens, so the replace infos are gone even if the scan is
            // cancelled.
            ClearDutInfoFieldReplaceInfos();
            bool? result =
                ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_ScanDigitalBarometerView",
                scanDigitalBarometerViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
            // If the dialog returns null or false, or nothing is selected, the station is left
            // unchanged. The bool returned by SetScanUUTToStation is not used here.
            if (result.HasValue && result.Value && scanDigitalBarometerViewModel.SelectedScanedDevice != null)
            {
                SetScanUUTToStation(scanDigitalBarometerViewModel.SelectedScanedDevice);
            }
        }

        protected override void CloseScanUUTDevice()
        {
            // Releases this station's working barometer; a panel of any other type is left alone.
            DigitalBarometerTestPanelViewModel digitalBarometerTestPanelViewModel = UUTPanel as DigitalBarometerTestPanelViewModel;
            if (digitalBarometerTestPanelViewModel != null)
            {
                digitalBarometerTestPanelViewModel.WorkingDigitalBarometer = null;
            }
        }

        protected override CalibrationProfileBase CreateCalibrationProfile(Cal2.DomainModel.UUT uut, CalibrationProfileBase profile)
        {
            // Returns the base profile unchanged; this station adds nothing of its own.
            CalibrationProfileBase calibrationProfile = base.CreateCalibrationProfile(uut, profile);
            return calibrationProfile;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// 通讯设备型号改变命令
        /// </summary>
        private void CommDUTModelChanged()
        {
            DigitalBarometerTestPanelViewModel pressureGaugeTestPanel;
            // The flag is checked first, so while it is false the panel cast is not evaluated.
            if (IsTriggerModelChangedEvent && (pressureGaugeTestPanel = UUTPanel as DigitalBarometerTestPanelViewModel) != null)
            {
                // The device is created on a background thread that is never joined, so the config
                // save below runs at the same time. Being a background thread, it will not keep
                // the process alive.
                Thread thread = new Thread(() => pressureGaugeTestPanel.CreateWorkingDigitalBarometer());
                thread.IsBackground = true;
                thread.Start();
                try
                {
                    // Creates the list on first use, so the first model change on fresh settings
                    // can add an entry.
                    if (DigitalBarometerStationSetting.Instance.StationCommunicationConfigs == null)
                        DigitalBarometerStationSetting.Instance.StationCommunicationConfigs = new System.Collections.ObjectModel.ObservableCollection<DigitalBarometerCommunicationConfig>();
                    // Matches by station Name and updates the first match. For example, with
                    // entries for stations "A" and "B", a change on "B" updates only B's model,
                    // then the whole list is serialized and written to section
                    // StationCommunicableConfig, key ConfigInfo.
                    if (DigitalBarometerStationSetting.Instance.StationCommunicationConfigs.FirstOrDefault(i => i.StationName == Name) != null)
                    {
                        DigitalBarometerStationSetting.Instance.StationCommunicationConfigs.FirstOrDefault(i => i.StationName == Name)
                            .CommunicationDUTModel = (UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationDUTModel;
                        string communicableConfigs = JsonConvert.SerializeObject(DigitalBarometerStationSetting.Instance.StationCommunicationConfigs);
                        INIFile.WriteINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo", communicableConfigs);
                    }
                    else
                    {
                        // With no entry yet for this station, a new one holding only the name and
                        // model is added, and the whole list is saved in the same way.
                        DigitalBarometerCommunicationConfig digitalBarometerCommunicationConfig = new DigitalBarometerCommunicationConfig()
                        {
                            StationName = Name,
                            CommunicationDUTModel = (UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationDUTModel
                        };
                        DigitalBarometerStationSetting.Instance.StationCommunicationConfigs.Add(digitalBarometerCommunicationConfig);
                        string communicableConfigs = JsonConvert.SerializeObject(DigitalBarometerStationSetting.Instance.StationCommunicationConfigs);
                        INIFile.WriteINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo", communicableConfigs);
                    }
                }
                catch (Exception ex)
                {
                    // Save errors are logged, not rethrown; the device-creation thread has already
                    // started by then.
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// 更新被校设备面板
        /// </summary>
        /// <param name="calibrationProfile">标定档案</param>
        public override void UpdateUUTPanel(CalibrationProfileBase calibrationProfile = null, bool isInitDUTCalibrationProfile = true, bool isClearCalRecord = true)
        {
            // The base update runs first; afterwards a digital barometer panel also closes its
            // last-time calibration data info.
            base.UpdateUUTPanel(calibrationProfile, isInitDUTCalibrationProfile, isClearCalRecord);
            if (UUTPanel != null && UUTPanel is DigitalBarometerTestPanelViewModel)
            {
                (UUTPanel as DigitalBarometerTestPanelViewModel).CloseCalDataLastTimeInfo();
            }
        }

        /// <summary>
        /// 测试界面：被关闭，未使用状态时，清除保留数据
        /// </summary>
        public override void ClearDataWhenFieldHidden()
        {
            // In DUT association mode no field is cleared.
            if (DUTAssociationMode) return;
            // For the numbered fields, either condition is enough to clear: the field is hidden in
            // the field settings, or its global setting is not in use.
            if (!DUTFiledSetting.Instance.ConsignationNoVisibility || !GlobalParam.Instance.ConsignationNoSetting.IsUsing)
            {
                UUT.ConsignationNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.SampleNoVisibility || !GlobalParam.Instance.SampleNoSetting.IsUsing)
            {
                UUT.SampleNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTNoVisibility || !GlobalParam.Instance.DUTNoSetting.IsUsing)
            {
                UUT.DUTNo = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoOneVisibility || !GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
            {
                UUT.ReserveNoOne = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ReserveNoTwoVisibility || !GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
            {
                UUT.ReserveNoTwo = string.Empty;
            }
            // The remaining fields depend only on their visibility; hiding the customer clears
            // both its text and its object.
            if (!DUTFiledSetting.Instance.CustomerVisibility)
            {
                UUT.CustomerText = string.Empty;
                UUT.Customer = null;
            }
            if (!DUTFiledSetting.Instance.DUTNameVisibility)
            {
                UUT.Name = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ManufacturerVisibility)
            {
                UUT.ManufacturerName = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTModelVisibility)
            {
                UUT.Model = string.Empty;
            }
            if (!DUTFiledSetting.Instance.CalFeeVisibility)
            {
                UUT.CalFee = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallLocationVisibility)
            {
                UUT.InstallLocation = string.Empty;
            }
            if (!DUTFiledSetting.Instance.DUTInstallModeVisibility)
            {
                UUT.InstallMode = string.Empty;
            }
            if (!DUTFiledSetting.Instance.ConnectionTypeVisibility)
            {
                UUT.ConnectionType = string.Empty;
            }
            if (!DUTFiledSetting.Instance.OtherInformationVisibility)
            {
                UUT.OtherInformation = string.Empty;
            }
        }

        /// <summary>
        /// 设置维护站端扫描的设备
        /// </summary>
        /// <param name="scanedDevice">维护站端设备扫描结果</param>
        /// <returns>是否设备</returns>
        public bool SetScanUUTToStation(ScanedDevice scanedDevice)
        {
            try
            {
                // A null scanedDevice, or UUTInfo that is not DigitalBarometerInfo, leads to false
                // with no change.
                DigitalBarometerInfo digitalBarometerInfo = scanedDevice?.UUTInfo as DigitalBarometerInfo;
                DigitalBarometerTestPanelViewModel pressureGaugeTestPanel;
                DigitalBarometerTestProgramViewModel digitalBarometerTestProgramViewModel;
                DigitalBarometerTestPanelViewModel testPanelViewModel;
                if (digitalBarometerInfo != null && (pressureGaugeTestPanel = UUTPanel as DigitalBarometerTestPanelViewModel) != null
                    && (digitalBarometerTestProgramViewModel = TestProgramViewModel as DigitalBarometerTestProgramViewModel) != null)
                {
                    // Any other station whose panel holds the same device, as judged by
                    // IsSameDevice, loses its working device; in the end only this station keeps
                    // it.
                    foreach (PressureTestProgramStationViewModel item in TestProgramViewModel.TestProgramStations)
                    {
                        if (item.Name != Name && (testPanelViewModel = item.UUTPanel as DigitalBarometerTestPanelViewModel) != null && digitalBarometerTestProgramViewModel.IsSameDevice(testPanelViewModel, scanedDevice))
                        {
                            testPanelViewModel.WorkingDigitalBarometer = null;
                        }
                    }
                    // The converted UUT is cloned before the query field settings are applied to
                    // it.
                    Cal2.DomainModel.UUT uut = digitalBarometerInfo.ConvertToUUT().Clone();
                    //更新被校设备标签模板
                    ApplyQueryDutInfo(uut, TestProgramViewModel.GetQueryFieldSettings(), false);
                    //更新被校设备特征
                    UUTFeatureInfoChanged();

                    // The config is set on the object just assigned, so the working device carries
                    // the scan's communication config.
                    pressureGaugeTestPanel.WorkingDigitalBarometer = scanedDevice.DeviceInfo;
                    pressureGaugeTestPanel.WorkingDigitalBarometer.CurrentCommunicationConfig = scanedDevice.CommConfig;
                    // Only ever sets the flag to true; a true value left from an earlier device
                    // stays.
                    if (scanedDevice.UUTInfo.IsTDAPDevice) pressureGaugeTestPanel.IsTDAPDevice = true;
                    return true;
                }
            }
            catch { }
            // Reached on any exception, which the empty catch swallows, and whenever a cast or
            // null check fails.
            return false;
        }
        /// <summary>
        /// 通讯配置
        /// </summary>
        protected void DUTCommunicationConfig()
        {
            try
            {
                // Live reading is closed on all stations in parallel. Each failure, including a
                // panel of another type whose cast gives null, is logged on its own, so the other
                // stations still close.
                TestProgramViewModel.TestProgramStations.AsParallel().ForAll(station =>
                {
                    try
                    {
                        (station.UUTPanel as DigitalBarometerTestPanelViewModel).CloseReadUUTLiveData();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                });
                // The dialog receives the shared config list, the range of communicable devices
                // and the pressure station information.
                DigitalBarometerCommunicationConfigViewModel digitalBarometerCommunicationConfigViewModel =
                    new DigitalBarometerCommunicationConfigViewModel(
                    DigitalBarometerStationSetting.Instance.StationCommunicationConfigs,
                    DigitalBarometerStationSetting.Instance.ScopeOfCommunicableDigitalBarometer,
                    TestProgramViewModel.TestConfiguration.PressureStationInfomation);
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_PressureTestProgram_DigitalBarometerDUTCommunicationConfigView",
                    digitalBarometerCommunicationConfigViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
                // Only a true result applies the changes; null or false takes the cancel branch.
                if (result.HasValue && result.Value)
                {
                    // Stations with no matching entry get a null config and the unknown device
                    // model.
                    foreach (PressureTestProgramStationViewModel station in TestProgramViewModel.TestProgramStations)
                    {
                        (station as DigitalBarometerStationViewModel).IsTriggerModelChangedEvent = false;
                        // Matches by station Name; if the dialog's list has two entries with the
                        // same name, only the first is used.
                        DigitalBarometerCommunicationConfig digitalBarometerCommunicationConfig =
                            digitalBarometerCommunicationConfigViewModel.StationConfigList.FirstOrDefault(config => config.StationName == station.Name);
                        //根据保存的自定义站位配置信息设置物理通信接口类型
                        if (digitalBarometerCommunicationConfig != null)
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationConfig = digitalBarometerCommunicationConfig;
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationDUTModel = digitalBarometerCommunicationConfig.CommunicationDUTModel;
                        }
                        else//未设置默认设置为未知
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationConfig = null;
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CurrentCommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
                        }
                        (station as DigitalBarometerStationViewModel).IsTriggerModelChangedEvent = true;
                    }
                    //将修改后的通信配置统一保存起来
                    DigitalBarometerStationSetting.Instance.StationCommunicationConfigs =
                        new System.Collections.ObjectModel.ObservableCollection<DigitalBarometerCommunicationConfig>(digitalBarometerCommunicationConfigViewModel.StationConfigList);
                    // Runs after the shared list is replaced, and creates every station's working
                    // device one after another on a single background thread that is never joined.
                    Thread thread = new Thread(() =>
                    {
                        foreach (PressureTestProgramStationViewModel station in TestProgramViewModel.TestProgramStations)
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).CreateWorkingDigitalBarometer();
                        }
                    });
                    thread.IsBackground = true;
                    thread.Start();
                }
                else
                {
                    // On cancel, each station's reading device is reinitialized in parallel,
                    // because live reading was closed at the start.
                    TestProgramViewModel.TestProgramStations.AsParallel().ForAll(station =>
                    {
                        try
                        {
                            (station.UUTPanel as DigitalBarometerTestPanelViewModel).InitializeUUTReadingDevice();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-station lambdas, including from the dialog, are logged
                // and not rethrown.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        /// <summary>
        /// 连接通讯接口
        /// </summary>
        private void DUTCommunicationConnect()
        {
            DigitalBarometerTestPanelViewModel pressureGaugeTestPanel;
            // Connecting only recreates this station's working device on a background thread; no
            // configuration is saved here.
            if ((pressureGaugeTestPanel = UUTPanel as DigitalBarometerTestPanelViewModel) != null)
            {
                Thread thread = new Thread(() => pressureGaugeTestPanel.CreateWorkingDigitalBarometer());
                thread.IsBackground = true;
                thread.Start();
            }
        }
        #endregion
    }
}
