/*
 * Builds and drives the test panel for a multi-channel pressure scanner under calibration. It
 * prepares test data and display formats from the unit's info. It builds one live-data row per
 * checked channel, either for each range group or for a single range. On a background thread it
 * connects to the scanner through a communication class chosen by name, then starts a polling
 * thread that reads channel pressures every 200 ms. Each reading is compared with the reference
 * pressure against the channel's tolerance. CreateWorkingPressureScannerInstance opens the link
 * and hands it to InitializeUUTReadingDevice, which starts polling; CloseReadUUTLiveData stops
 * polling and releases the connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System.Threading;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using ISolutionDevice = Cal2.Device.Interfaces.Base.ISolutionDevice;
using Cal2.Device.Interfaces;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels
{
    /// <summary>
    /// Panel view model for one pressure scanner. It owns the connected scanner, the per-channel
    /// live readings and the connection status the UI binds to.
    /// </summary>
    public class PressureScannerTestPanelViewModel : UUTTestPanelViewModelBase
    {
        #region 属性

        public override UUTBaseInfo UUTInfo
        {
            get { return base.UUTInfo; }
            set
            {
                base.UUTInfo = value;
            }
        }

        /// <summary>
        /// 通讯扫描阀对象
        /// </summary>
        private ConfigurableDevice _WorkingPressureScanner;
        public ConfigurableDevice WorkingPressureScanner
        {
            get
            {
                return _WorkingPressureScanner;
            }
            set
            {
                // The three capability flags depend on WorkingPressureScanner, so they are raised
                // again only when SetPropertyValue reports that the value changed.
                if (SetPropertyValue(ref _WorkingPressureScanner, value, () => this.WorkingPressureScanner))
                {
                    RaisePropertyChanged(() => this.CanAutoCommunication);
                    RaisePropertyChanged(() =>this.CanExecuteAdjustmentProcess);
                    RaisePropertyChanged(() =>this.CanWriteAdjustmentCoefficient);
                }
            }
        }


        public bool CanAutoCommunication
        {
            get
            {
                // Auto communication needs a real connection: a missing instance or a virtual one
                // both give false, and the adjustment flags below inherit this.
                return WorkingPressureScanner != null && WorkingPressureScanner.CommInstance != null && !WorkingPressureScanner.CommInstance.IsVirtualed;

            }
        }


        public bool CanExecuteAdjustmentProcess
        {
            // Adjustment also needs the connected instance to implement
            // IPressureScannerCalibration.
            get { return CanAutoCommunication &&WorkingPressureScanner.CommInstance is IPressureScannerCalibration; }
        }

        public bool CanWriteAdjustmentCoefficient
        {
            // The && is evaluated before ?:, so the device's own IsSupportWirteCalCoefficient flag
            // is read only when communication is possible and the instance is a calibration
            // device; otherwise the result is false.
            get { return CanAutoCommunication && (WorkingPressureScanner.CommInstance is IPressureScannerCalibration)?(WorkingPressureScanner.CommInstance as IPressureScannerCalibration).IsSupportWirteCalCoefficient:false ; }
        }


        /// <summary>
        /// 通道LiveData信息
        /// </summary>
        private ObservableCollection<PressureScannerChannelLiveData> _ChannelLiveData;
        public ObservableCollection<PressureScannerChannelLiveData> ChannelLiveData
        {
            get
            {
                return _ChannelLiveData;
            }
            set
            {
                SetPropertyValue(ref _ChannelLiveData, value, () => this.ChannelLiveData);
            }
        }


        /// <summary>
        /// 正在初始化trace data grid
        /// </summary>
        private bool _IsInitializingLiveData = false;
        /// <summary>
        /// Stays true from the start of a connection attempt until the polling thread finishes its
        /// first pass, or until an attempt fails.
        /// </summary>
        public bool IsInitializingLiveData
        {
            get
            {
                return _IsInitializingLiveData;
            }
            set
            {
                SetPropertyValue(ref _IsInitializingLiveData, value, () => this.IsInitializingLiveData);
            }
        }

        #endregion

        #region 字段

        /// <summary>
        /// 获取LiveData的线程
        /// </summary>
        protected Thread uutLiveDataThread;

        #endregion

        public PressureScannerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {

        }

        public override void InitializeTestData()
        {
            // Without a calibration profile, UUTTestData is left as it was.
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                PressureScannerInfo pGaugeInfo = UUTInfo as PressureScannerInfo;
                // The accuracy passed in is the global pressure scanner setting, not the one on
                // the unit's info.
                UUTTestData = new JJF329_2022_TestData(UUTInfo as PressureScannerInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.PressureScanner.Accuracy);
                // Only configured calibration items whose ServiceCondition matches the unit's are
                // loaded.
                UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>((TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList).Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }
        }

        public override void InitializeOtherItemTestData()
        {
            PressureScannerInfo pGaugeInfo = UUTInfo as PressureScannerInfo;
            // Fresh test data is built when there is no record, or when the record holds neither
            // as-left nor as-found data.
            if (CalRecord == null ||(CalRecord.AsLeftData == null &&CalRecord.AsFoundData == null) )
            {
                OtherItemTestData = new JJF329_2022_TestData(pGaugeInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.PressureScanner.Accuracy);
            }
            else
            {
                //优先读取已经标定的数据，如果没有，则读取源数据
                if(CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else
                    OtherItemTestData = CalRecord.AsFoundData;
            }
            // The unit info is assigned even to data taken from a stored record, so that data
            // refers to the panel's current unit.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            // The same ServiceCondition filter as InitializeTestData is used, so both data sets
            // hold the same item list.
            OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>((TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList).Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        public override void SetUUTDataFormat()
        {
            var PGaugeInfo = (UUTInfo as PressureScannerInfo);
            // The unit's Resolution is cast to double before it is passed to the overload that
            // builds the formats.
            this.SetUUTDataFormat((double)PGaugeInfo.Resolution);
        }

        public void SetUUTDataFormat(double resolution)
        {
            // Rounding to 7 decimals keeps the digit count within the 8 entries of the format
            // table below (0 to 7 decimals); a larger count would index past its end.
            var resolutionRound = Math.Round(resolution, 7);
            int dataDigits = DecimalDigitsRound.GetDataDigits(resolutionRound);
            string[] format = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            // The rounded resolution is shown without its leading zero. If Round returns "0.001",
            // the interval becomes ".001", and with a digit count of 3 the format is "0.000".
            UUTDataInputInterval = DecimalDigitsRound.Round(resolutionRound, dataDigits).Replace("0.", ".");
            UUTDataInputFormat = format[dataDigits];
        }

        /// <summary>
        /// 通道LiveData信息
        /// </summary>
        public void InitChannelsLiveData()
        {
            // Rebuilds ChannelLiveData from the unit's channel setup: checked channels only, with
            // unit, display digits and tolerance taken from their group or from the unit.
            PressureScannerInfo pGaugeInfo = UUTInfo as PressureScannerInfo;
            ObservableCollection<PressureScannerChannelLiveData> col = new ObservableCollection<PressureScannerChannelLiveData>();

            //多量程的情况
            if (pGaugeInfo.PressureScannerExtendInfo?.IsMultiGroup ?? false)
            {
                if (pGaugeInfo.PressureScannerExtendInfo.ChannelGroups?.Count > 0)
                {
                    // j counts from 1 so that group names shown to the user are numbered from 1,
                    // while the list itself is indexed with j-1.
                    for (int j = 1; j<= pGaugeInfo.PressureScannerExtendInfo.ChannelGroups.Count; j++)
                    {
                        PressureScannerChannelGroup group = pGaugeInfo.PressureScannerExtendInfo.ChannelGroups[j-1];
                        //设置实时数据保留小数点
                        int dataDigits = 0;

                        // Without a group resolution the readings are shown with 0 decimals.
                        if (group.UUTResolution.HasValue)
                            dataDigits = DecimalDigitsRound.GetDataDigits(group.UUTResolution.Value);
                        
                        string unit = group.InputSignalUnitObject.Name;

                        //计算容差
                        double tolerance = double.NaN;
                        // The tolerance is the group's span times its tolerance level percent. For
                        // example, URV 100, LRV 0 and level 0.5 give 100 × 0.5 × 0.01 = 0.5. If
                        // either bound or the level is missing, it stays NaN and the tolerance
                        // check is skipped.
                        if (group.InputSignalURV.HasValue && group.InputSignalLRV.HasValue && !double.IsNaN(group.ToleranceLevelSelectedItem))
                            tolerance = Math.Abs(group.InputSignalURV.Value - group.InputSignalLRV.Value) * group.ToleranceLevelSelectedItem * 0.01;

                        // Only checked channels get a row; a group with none adds nothing.
                        List<PressureScannerChannelInfo> channelNumbers = group.Channels.Where(c => c.IsChecked == true).ToList();
                        for (int i = 0; i < channelNumbers.Count; i++)
                        {
                            PressureScannerChannelInfo channel = channelNumbers[i];
                            // Group channels start with IsCal false; UpdateChannelsState later
                            // marks the group being calibrated.
                            col.Add(new PressureScannerChannelLiveData(channel.ChannelNumber, unit, dataDigits)
                            {
                                GroupID = group.GroupID,
                                GroupName = string.Format("{0}.{1}", j.ToString(), group.RangeText),
                                Tolerance = tolerance,
                                IsCal = false,
                            });
                        }
                    }
                }
            }
            else//单量程情况
            {
                //设置实时数据保留小数点
                int dataDigits = DecimalDigitsRound.GetDataDigits(pGaugeInfo.Resolution);
                string unit = pGaugeInfo.GetMeasureRangeUnit();


                //计算容差
                double tolerance = double.NaN;
                // Single range: the tolerance is the full-scale span times the FSPercent accuracy.
                // For example, 0 to 10 with 0.1 % gives 0.01. It stays NaN when the range or
                // accuracy is missing or empty.
                if (pGaugeInfo.Range != null && !pGaugeInfo.Range.IsEmpty() && pGaugeInfo.Accuracy != null && !double.IsNaN(pGaugeInfo.Accuracy.FSPercent)) tolerance = Math.Abs(pGaugeInfo.Range.Up.P - pGaugeInfo.Range.Down.P) * pGaugeInfo.Accuracy.FSPercent * 0.01;

                // Unlike the group branch, this branch reads PressureScannerExtendInfo.Channels
                // without a null check.
                List<PressureScannerChannelInfo> channelNumbers = pGaugeInfo.PressureScannerExtendInfo.Channels.Where(c => c.IsChecked == true).ToList();
                if (channelNumbers != null && channelNumbers.Count > 0)
                {
                    for (int i = 0; i < channelNumbers.Count; i++)
                    {
                        PressureScannerChannelInfo channel = channelNumbers[i];
                        // With a single range every checked channel is under calibration, so IsCal
                        // is true from the start and no group ID is set.
                        col.Add(new PressureScannerChannelLiveData(channel.ChannelNumber, unit, dataDigits)
                        {
                            Tolerance = tolerance,
                            IsCal = true
                        });
                    }
                }
            }

            // The whole collection is replaced in one assignment, so bindings and the polling
            // thread see either the old rows or the new ones.
            ChannelLiveData = col;
        }

        /// <summary>
        /// Marks only the channels whose GroupID matches the given group as under calibration and
        /// clears every other channel. This decides which channels are tolerance-checked, and which
        /// are read while adjustment runs.
        /// </summary>
        public void UpdateChannelsState(PressureScannerChannelGroup groupInfo)
        {
            if (ChannelLiveData != null && ChannelLiveData.Count > 0)
            {
                foreach (var channel in ChannelLiveData)
                {
                    // Single-range rows have no GroupID set, so the result for them depends on the
                    // GroupID passed in.
                    channel.IsCal = channel.GroupID == groupInfo.GroupID;
                }
            }
        }

        /// <summary>
        /// 当前通讯控制扫描阀对象
        /// </summary>
        private PressureScannerDeviceInfo _DeviceInfo;
        public PressureScannerDeviceInfo DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                SetPropertyValue(ref _DeviceInfo, value, () => this.DeviceInfo);
            }
        }

        #region --DUT通讯

        /// <summary>
        /// 自动通讯设备列表
        /// </summary>
        public ObservableCollection<CommunicatibleDeviceInfo> CommunicatibleDeviceModels
        {
            get
            {
                // A new list is built on every read, with the unknown-device entry always first
                // and the supported pressure scanner models after it.
                List<CommunicatibleDeviceInfo> ret = new List<CommunicatibleDeviceInfo>() { CommunicatibleDeviceHelper.UnknownDevice };
                ret.AddRange(CommunicatibleDeviceHelper.PressureScannerDevices);
                return new ObservableCollection<CommunicatibleDeviceInfo>(ret);
            }
        }


        /// <summary>
        /// 被选中的DUT通讯设备
        /// </summary>
        private CommunicatibleDeviceInfo _SelectedCommunicatibleDeviceModel = CommunicatibleDeviceHelper.UnknownDevice;
        public CommunicatibleDeviceInfo SelectedCommunicatibleDeviceModel
        {
            get
            {
                return _SelectedCommunicatibleDeviceModel;
            }
            set
            {
                SetPropertyValue(ref _SelectedCommunicatibleDeviceModel, value, () => this.SelectedCommunicatibleDeviceModel);
            }
        }

        private CommunicatibleDeviceConnectStatus _DUTConnectStatus;
        /// <summary>
        /// 当前数据接收源的通讯状态
        /// </summary>
        public CommunicatibleDeviceConnectStatus DUTConnectStatus
        {
            get
            {
                return _DUTConnectStatus;
            }
            set
            {
                // Every assignment of the status, including an unchanged one, also refreshes
                // DeviceInfo through InitDeviceInfo.
                SetPropertyValue(ref _DUTConnectStatus, value, () => this.DUTConnectStatus);
                InitDeviceInfo();
            }
        }

        private CommunicationConfiguration _DUTCommunicationConfig;
        /// <summary>
        /// 当前被通讯扫描阀的通讯配置
        /// </summary>
        public CommunicationConfiguration DUTCommunicationConfig
        {
            get
            {
                return _DUTCommunicationConfig;
            }
            set
            {
                SetPropertyValue(ref _DUTCommunicationConfig, value, () => this.DUTCommunicationConfig);
            }
        }
        #endregion

        /// <summary>
        /// 压力开关阀门是否关闭范围值
        /// </summary>
        private PressureRange _PushValvePressureRange = PressureRange.Empty;
        public PressureRange PushValvePressureRange
        {
            get { return _PushValvePressureRange; }
            set {
                // The display text is updated before the range is stored; a null or empty range
                // shows as "/".
                if (value != null && !value.IsEmpty())
                    this.PushValvePressureRangeBinding = value.ToString();
                else
                    this.PushValvePressureRangeBinding = "/";
                SetPropertyValue(ref _PushValvePressureRange, value, () => this.PushValvePressureRange);
            }
        }

        /// <summary>
        /// 压力开关阀门是否关闭范围值绑定文本
        /// </summary>
        private string _PushValvePressureRangeBinding = "/";
        public string PushValvePressureRangeBinding
        {
            get { return _PushValvePressureRangeBinding; }
            set { SetPropertyValue(ref _PushValvePressureRangeBinding, value, () => this.PushValvePressureRangeBinding); }
        }



        #region　工作仪器

        /// <summary>
        /// Does the whole connection on a new thread so the UI stays responsive. UI-bound state is
        /// changed from that thread, partly through DispatcherInvoke.
        /// </summary>
        public void CreateWorkingPressureScannerInstance()
        {
            this.IsInitializingLiveData = true;
            Thread th = new Thread(() =>
            {
                try
                {
                    // false keeps IsInitializingLiveData set while any earlier polling thread and
                    // connection are torn down before a new one is built.
                    this.CloseReadUUTLiveData(false);
                    this.WorkingPressureScanner = null;
                    this.PushValvePressureRange = PressureRange.Empty;
                    base.DispatcherInvoke(() => {
                        this.IsInitializingLiveData = true;
                        this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.OnConnection;
                    });

                    // A null selection is replaced by the unknown device, so the check below
                    // reports NotSupportingAutoCommunication instead of failing on null.
                    if (this.SelectedCommunicatibleDeviceModel == null)
                    {
                        this.SelectedCommunicatibleDeviceModel = CommunicatibleDeviceHelper.UnknownDevice;
                    }

                    if (DUTCommunicationConfig == null || DUTCommunicationConfig.CommunicationMode == CommunicationMode.NA)
                    {
                        this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.NotConfigured;
                    }
                    else if (SelectedCommunicatibleDeviceModel == CommunicatibleDeviceHelper.UnknownDevice)
                    {
                        this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.NotSupportingAutoCommunication;
                    }
                    else
                    {
                        // The model's CommunicationLibrary string is resolved to a type at run
                        // time; if it cannot be resolved, no device is created and the status
                        // below ends as ConnectionFailed.
                        Type type = Type.GetType(SelectedCommunicatibleDeviceModel.CommunicationLibrary);
                        if (type != null)
                        {
                            // The as-cast yields null when the created type is not an
                            // ISolutionDevice. The wrapper is still built, but only a non-null
                            // instance is connected.
                            ISolutionDevice robot = Activator.CreateInstance(type) as ISolutionDevice;
                            {
                                ConfigurableDevice pc = new ConfigurableDevice();
                                pc.CommInstance = robot;

                                if (robot != null)
                                {
                                    CommunicationConfiguration addedConfig = null;

                                    // Only network and serial-port configurations are used; any
                                    // other mode leaves addedConfig null, so no connection is
                                    // tried.
                                    if (DUTCommunicationConfig.CommunicationMode == CommunicationMode.Network || DUTCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort)
                                    {
                                        addedConfig = DUTCommunicationConfig;
                                    }

                                    if (addedConfig != null)
                                    {
                                        robot.InitializeCommunication(addedConfig);
                                        try
                                        {
                                            bool isConnected = false;
                                            // Up to 10 Open attempts with a 1 s pause after each
                                            // failure, so an unreachable device is given up on
                                            // after about 10 s.
                                            int attemptCount = 10;
                                            while (attemptCount > 0)
                                            {
                                                isConnected = robot.Open();
                                                if (isConnected)
                                                {
                                                    break;
                                                }

                                                attemptCount--;
                                                Thread.Sleep(1000);
                                            }
                                            
                                        

                                            if (isConnected)
                                            {
                                                IPressureScanner pressurescanner = robot as IPressureScanner;
                                                // The connection is kept only if the device is a
                                                // pressure scanner and reports that it exists;
                                                // otherwise it is closed and WorkingPressureScanner
                                                // stays null.
                                                if (pressurescanner != null && robot.IsExist())
                                                {
                                                    this.WorkingPressureScanner = pc;
                                                    // The push-valve range is read from the device right
                                                    // after connecting, and its display text is set by
                                                    // the property setter.
                                                    this.PushValvePressureRange = pressurescanner.GetPushValvePressureRange();
                                                }
                                                else
                                                {
                                                    robot.Close();
                                                }
                                            }
                                            else
                                            {
                                                robot.Close();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Cal2Logger.Instance.Exception(ex);
                                            // After logging, the status is failure.
                                            // WorkingPressureScanner is still null here, so the
                                            // check below also reports failure.
                                            this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                                            //连接出现异常，关闭连接
                                            robot.Close();
                                        }
                                    }
                                }
                            }
                        }

                        if (this.WorkingPressureScanner != null)
                        {
                            // This reuses the open connection and starts the polling thread.
                            // Connected is set only when it succeeded and polling is running.
                            if (InitializeUUTReadingDevice() && uutLiveDataThread != null)
                                this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.Connected;
                        }
                        else
                        {
                            // Every path that leaves WorkingPressureScanner null ends here: no
                            // type, a wrong type, an unusable mode, failed opens or a missing
                            // device.
                            this.IsInitializingLiveData = false;
                            this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                        }
                    }

                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    // Any unexpected error clears the busy flag, so the UI does not stay in the
                    // initializing state.
                    this.IsInitializingLiveData = false;
                    this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                }
            });
            // As a background thread it does not keep the process alive if the app exits during a
            // connection attempt.
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// 初始化显示UUT数值的设备
        /// </summary>
        public bool InitializeUUTReadingDevice()
        {
            try
            {
                // The preconditions below repeat the connection method's checks, so this method
                // can also be called on its own with an existing WorkingPressureScanner.
                this.IsInitializingLiveData = true;
                this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.OnConnection;

                if (DUTCommunicationConfig == null || DUTCommunicationConfig.CommunicationMode == CommunicationMode.NA)
                {
                    this.IsInitializingLiveData = false;
                    this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.NotConfigured;
                    return false;
                }
                else if (SelectedCommunicatibleDeviceModel == CommunicatibleDeviceHelper.UnknownDevice)
                {
                    this.IsInitializingLiveData = false;
                    this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.NotSupportingAutoCommunication;
                    return false;
                }
                else if (!CanAutoCommunication)
                {
                    this.IsInitializingLiveData = false;
                    this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                    return false;
                }

                // Failed opens are retried every 5 s. The loop stops once the count exceeds 10,
                // i.e. after 11 failed tries (about 55 s), with the status ConnectionFailed.
                int attemptCount = 0;
                while (true)
                {
                    //工作仪器对象不为空，并且工作仪器已连接并且IDeviceDriver已创建
                    if ((WorkingPressureScanner.CommInstance.DeviceCommInstance != null &&WorkingPressureScanner.CommInstance.DeviceCommInstance.Connected) || WorkingPressureScanner.CommInstance.Open())
                    {
                        // The device is told which interface it will serve (IPressureScanner), the
                        // UUT type and the global work mode before polling begins.
                        var injectParam = new DeviceInitializationArgument()
                            {
                                UUTType = base.TestConfiguration.UUTType,
                                InterfaceTypes =new List<Type> {typeof(IPressureScanner)},
                                WorkMode = GlobalParam.Instance.WorkMode
                            };
                        ISolutionDevice injectionDevice = WorkingPressureScanner.CommInstance;
                        injectionDevice.InitializeDevice(injectParam);
                        
                        uutLiveDataThread = new Thread(ReadUUTLiveData);
                        uutLiveDataThread.IsBackground = true;
                        uutLiveDataThread.Name = this.PanelName + "UUTReadLiveDataThread";
                        // The polling thread gets the UI language before it starts, so text it
                        // formats matches the interface.
                        LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                        uutLiveDataThread.Start();
                        this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.Connected;
                        break;
                    }
                    else
                    {
                        Thread.Sleep(5000);
                        attemptCount++;
                        if (attemptCount > 10)
                        {
                            this.IsInitializingLiveData = false;
                            this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                            break;
                        }

                        continue;
                    }
                }
                
                // true is also returned after the retries run out; callers can tell the two apart
                // by uutLiveDataThread, which is set only on success.
                return true;
            }
            catch (Exception ex)
            {
                // On error the status is failure and false is returned, and no polling thread is
                // started by this call.
                Cal2Logger.Instance.Exception(ex);
                this.IsInitializingLiveData = false;
                this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.ConnectionFailed;
                return false;
            }
        }

        /// <summary>
        /// 关闭读取LiveData线程，并关闭连接
        /// </summary>
        public void CloseReadUUTLiveData(bool resetInitializingState = true)
        {
            if (resetInitializingState)
                this.IsInitializingLiveData = false;
            // Checked before CommInstance is cleared below; afterwards CanAutoCommunication is
            // false and the status would not change.
            if (this.CanAutoCommunication)
                this.DUTConnectStatus = CommunicatibleDeviceConnectStatus.Disconnect;
            // A thread that has already stopped is not aborted; the field is cleared in both cases
            // so a later start builds a new thread.
            if (uutLiveDataThread != null && uutLiveDataThread.ThreadState != ThreadState.Stopped)
            {
                uutLiveDataThread.Abort();
            }
            uutLiveDataThread = null;

            // Virtual instances are neither closed nor dropped. WorkingPressureScanner itself is
            // kept, but with a null CommInstance it no longer counts as able to communicate.
            if (this.WorkingPressureScanner != null && WorkingPressureScanner.CommInstance != null && !WorkingPressureScanner.CommInstance.IsVirtualed)
            {
                WorkingPressureScanner.CommInstance.Close();
                WorkingPressureScanner.CommInstance = null;
            }
        }

        /// <summary>
        /// 读取UUT显示数值
        /// </summary>
        private void ReadUUTLiveData()
        {
            // Used so the busy flag is cleared once, after the first pass, whether that pass read
            // data or failed.
            bool isFirstTime = true;
            while (true)
            {
                // The 200 ms pause sets the polling rate, and each pass reads the current rows and
                // reference again.
                Thread.Sleep(200);
                try
                {
                    if (CanAutoCommunication)
                    {
                        // The display digits start from the unit's resolution and are replaced by
                        // those of the first channel under calibration, if there is one.
                        int uutDecimalDigits =DecimalDigitsRound.GetDataDigits((UUTInfo as PressureScannerInfo).Resolution);
                        if (ChannelLiveData?.Count > 0 && ChannelLiveData.Any(c => c.IsCal))
                        {
                            uutDecimalDigits = ChannelLiveData.FirstOrDefault(c => c.IsCal).DUTDecimalDigits;
                        }
                        // The reference is shown with one decimal more than the unit. With 3 unit
                        // digits it is rounded to 4 places and formatted "F4", e.g. 50.12345
                        // becomes "50.1235".
                        RefValue = DecimalDigitsRound.RoundDouble(TestProgramViewModel.RealReferencePressure.P, uutDecimalDigits + 1);

                        if (!double.IsNaN(RefValue))
                        {
                            RefValueString = RefValue.ToString(string.Format("F{0}", uutDecimalDigits + 1));
                        }

                        if (this.WorkingPressureScanner.CommInstance is IPressureScanner pressurescanner && ChannelLiveData?.Count > 0)
                        {
                            //读取通道的通道值
                            List<int> channelNums = ChannelLiveData.Select(c => c.ChannelNumber).ToList();

                            // While adjustment runs, only channels under calibration are requested
                            // from the device; the rest get no reading in this pass.
                            if (TestProgramViewModel.IsStartAdjustment)
                            {
                                //读取通道的通道值
                                channelNums = ChannelLiveData.Where(c => c.IsCal).Select(c => c.ChannelNumber).ToList();
                            }

                            List<PressureScannerLiveData> pressureScannerLiveDatas = pressurescanner.GetPressure(channelNums);

                            foreach (PressureScannerChannelLiveData channel in ChannelLiveData)
                            {
                                // A channel missing from the reply falls back to Pressure.Empty
                                // before unit conversion into the channel's own unit.
                                Pressure pressure = pressureScannerLiveDatas.FirstOrDefault(c => c.ChannelNumber == channel.ChannelNumber)?.ChannelPressure ?? Pressure.Empty;
                                double value = UnitConverter.TransferUnit(pressure.P, pressure.Unit, Unit.GetUnit(channel.DUTUnit));
                                channel.ChannelValue = DecimalDigitsRound.RoundDouble(value, channel.DUTDecimalDigits);
                                //超出容差判断
                                channel.IsOverTolerance = null;
                                // The check runs only while calibrating with a stable pressure
                                // controller, for channels under calibration, and only when the
                                // reference, the reading and the tolerance are all numbers.
                                if (TestProgramViewModel.ProgramStatus == TestProgramStatus.Calibrating && TestProgramViewModel.PressureControllerStableState && !double.IsNaN(RefValue) && !double.IsNaN(channel.ChannelValue) && !double.IsNaN(channel.Tolerance) && channel.IsCal)
                                {
                                    // Example: reference 50.0, reading 50.3 and tolerance 0.5 give
                                    // |0.3| ≤ 0.5, so the channel is within tolerance; a reading
                                    // of 50.6 would be flagged.
                                    if (Math.Abs(channel.ChannelValue - RefValue) > channel.Tolerance)
                                    {
                                        channel.IsOverTolerance = true;
                                    }
                                    else
                                    {
                                        channel.IsOverTolerance = false;
                                    }
                                }
                                // A reading that is not a number is shown as "---".
                                if (double.IsNaN(channel.ChannelValue))
                                {
                                    channel.ChannelValueString = "---";
                                }
                            }
                        }
                        else
                        {
                            //通讯读取不到数据时把通道信息数据设空
                            if (ChannelLiveData != null)
                            {
                                foreach (PressureScannerChannelLiveData channel in ChannelLiveData)
                                {
                                    // With no scanner interface or no rows, every row is cleared
                                    // to NaN and shown as "---".
                                    channel.ChannelValue = double.NaN;
                                    channel.ChannelValueString = "---";
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException tae)
                {
                    // The abort from CloseReadUUTLiveData ends the loop without logging.
                    return;
                }
                catch (UserException)
                {
                    //用户手动取消连接的情况不输出日志
                    return;
                }
                catch (Exception ex)
                {
                    // Other errors are logged and polling goes on with the next pass after the 200
                    // ms pause.
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    if (isFirstTime)
                    {
                        isFirstTime = false;
                        // The flag is a bound property, so it is cleared through the dispatcher
                        // and not set directly from the polling thread.
                        base.DispatcherInvoke(() =>
                        {
                            this.IsInitializingLiveData = false;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Builds the device card shown to the user, only when the status is Connected; for other
        /// statuses the previous DeviceInfo is kept.
        /// </summary>
        private void InitDeviceInfo()
        {
            if (this.DUTConnectStatus == CommunicatibleDeviceConnectStatus.Connected)
            {
                // Network connections show the IP address and all others show the serial port. A
                // null address is stored as an empty string in the CommunicationMode field.
                string address = this.DUTCommunicationConfig.CommunicationMode == CommunicationMode.Network ? this.DUTCommunicationConfig.IPAddress : this.DUTCommunicationConfig.SerialPort;
                this.DeviceInfo = new PressureScannerDeviceInfo() { Logo = this.SelectedCommunicatibleDeviceModel.Logo, CommunicationMode = address ?? "" };
            }
        }

        #endregion
    }
}
