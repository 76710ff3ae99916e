/*
 * Holds the screen state for one device under test in a temperature calibration run: its UUT info,
 * calibration record, test data, live readings from a communicating thermometer and the axis
 * ranges of its error chart. The constructor finds the UUT's record in CalTask.DUTRecords and
 * takes its as-left or as-found data. If there is none, it builds new test data by reflection;
 * existing data gets its decimal digits set and its set points recalculated, and every path ends
 * by preparing the multichannel settings. Live reading runs CreateCommInstance,
 * VerifyCommunication, StartGetTemperature, StopGetTemperature in that order, and _CommInstance is
 * shared among them. The reading loop only casts _CommInstance, so the instance must already exist
 * and be open, which VerifyCommunication does. RefreshGraph sets the chart titles, the horizontal
 * range from the measuring range or the set points, and the vertical range from tolerance or
 * accuracy.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Cal2.Core.Services;
using Cal2.Device.Base;
using Cal2.Device.Base.Communications;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;
using Selbera.Comm.Common;
using Selbera.Domain.Thermology;
using Cal2.DataAccess.DataClass;
using System.Windows.Threading;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// Relies on DeviceTestPanelBase for CalTask, TestProgramVM, ChannelInfo, ChannelInfos,
    /// IsNeedConfigChannel, IsEnableMultichannel, DecimalDigits, CollectDataList and
    /// DispatcherInvoke, which the members below read and write.
    /// </summary>
    public class TemperatureDUTTestPanel : DeviceTestPanelBase
    {
        #region Attribute
        /// <summary>
        /// Worker thread that runs ReadingTemperautre; a new one is created on each
        /// StartGetTemperature and aborted by StopGetTemperature.
        /// </summary>
        private Thread _communicableDUTReadingThread = null;
        /// <summary>
        /// Loop condition of the reading thread. Because both loops are do-while, one reading is
        /// taken even if the flag is already false when the body first runs.
        /// </summary>
        private bool _readingFlag = false;
        /// <summary>
        /// Prefix shared by ChannelList, which builds names such as "CH2", and Channel, which
        /// strips it again to parse the number; both must use the same prefix.
        /// </summary>
        private string _chPrefix = "CH";
        private bool _IsCollecting;

        public bool IsCollecting
        {
            get { return _IsCollecting; }
            set { SetPropertyValue(ref _IsCollecting, value, () => IsCollecting); }
        }

        /// <summary>
        /// Shared by VerifyCommunication, ReadingTemperautre and DisposeCommInstance; the setter
        /// stores the value without raising a change notification.
        /// </summary>
        private Cal2.Device.Interfaces.Base.ISolutionDevice _CommInstance;
        public Cal2.Device.Interfaces.Base.ISolutionDevice CommInstance
        {
            get { return _CommInstance; }
            set
            {
                _CommInstance = value;
            }
        }

        private CommunicableDUTDeviceInfo _CommunicableDUTDevice;
        public CommunicableDUTDeviceInfo CommunicableDUTDevice
        {
            get { return _CommunicableDUTDevice; }
            set
            {
                // The dependent properties are re-raised only for a non-null device, so clearing
                // the device does not refresh ChannelList, IsUnknownDevice or
                // IsShowCommunicationLine.
                SetPropertyValue(ref _CommunicableDUTDevice, value, () => CommunicableDUTDevice);
                if (value != null)
                {
                    RaisePropertyChanged(() => ChannelList);
                    RaisePropertyChanged(() => IsUnknownDevice);
                    RaisePropertyChanged(() => IsShowCommunicationLine);
                }
            }
        }

        public bool IsUnknownDevice
        {
            // A missing device counts as unknown, which in turn hides the communication line.
            get { return CommunicableDUTDevice == null || CommunicableDUTDevice.IsUnknownDevice; }
        }

        private CommunicationLine _CommunicationLine;
        public CommunicationLine CommunicationLine
        {
            get { return _CommunicationLine; }
            set
            {
                SetPropertyValue(ref _CommunicationLine, value, () => CommunicationLine);
                // IsShowCommunicationLine depends on both the line and the device, so both setters
                // raise it.
                RaisePropertyChanged(() => IsShowCommunicationLine);
            }
        }
        public bool IsShowCommunicationLine
        {
            // True only when a line is set, that line reports IsValid, and the device is known.
            get { return CommunicationLine != null && CommunicationLine.IsValid && !IsUnknownDevice; }
        }
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }
        private string _ChannelStr;
        public string ChannelStr
        {
            get { return _ChannelStr; }
            set { SetPropertyValue(ref _ChannelStr, value, () => ChannelStr); }
        }
        public List<string> ChannelList
        {
            // A new list is built on every get: with ChannelCount 3 it yields CH1, CH2 and CH3,
            // and with no device or a count of zero it is empty.
            get
            {
                var result = new List<string>();
                if (CommunicableDUTDevice != null)
                    for (var i = 1; i <= CommunicableDUTDevice.ChannelCount; i++)
                    {
                        result.Add($@"{_chPrefix}{i}");
                    }
                return result;
            }
        }
        /// <summary>
        /// The channel picker is shown only when the device has more than one channel.
        /// </summary>
        public Visibility ChannelListVisibility =>
            CommunicableDUTDevice != null && CommunicableDUTDevice.ChannelCount > 1 ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// An empty selection means channel 1; "CH3" becomes 3. Text that is still not a number
        /// after removing the prefix makes int.Parse throw.
        /// </summary>
        public int Channel => string.IsNullOrEmpty(ChannelStr) ? 1 : int.Parse(ChannelStr.Replace(_chPrefix, ""));
        private bool _VerifyingCommunication;
        public bool VerifyingCommunication
        {
            get { return _VerifyingCommunication; }
            set { SetPropertyValue(ref _VerifyingCommunication, value, () => VerifyingCommunication); }
        }
        public IDelegateCommand VerifyCommunicationCommand { get; protected set; }
        private bool? _VerifyPassed;
        /// <summary>
        /// Null while nothing is known or a check is running, then true or false from
        /// VerifyCommunication.
        /// </summary>
        public bool? VerifyPassed
        {
            get { return _VerifyPassed; }
            set { SetPropertyValue(ref _VerifyPassed, value, () => VerifyPassed); }
        }
        private Temperature _CurrentTemperature;
        public Temperature CurrentTemperature
        {
            get { return _CurrentTemperature; }
            set
            {
                // The value is stored first. Then either the unit text and the value rounded to
                // Decimal digits are published, or the display falls back to "---". UnitStr keeps
                // its last value when an empty reading arrives.
                SetPropertyValue(ref _CurrentTemperature, value, () => CurrentTemperature);
                if (value != Temperature.Empty)
                {
                    UnitStr = value.Unit.ToString();
                    CurrentTemperatureStr = DecimalDigitsRound.Round(value.Value, Decimal);
                }
                else
                    CurrentTemperatureStr = "---";

            }
        }
        private string _CurrentTemperatureStr = "---";
        public string CurrentTemperatureStr
        {
            get { return _CurrentTemperatureStr; }
            set { SetPropertyValue(ref _CurrentTemperatureStr, value, () => CurrentTemperatureStr); }
        }
        private string _UnitStr;
        public string UnitStr
        {
            get { return _UnitStr; }
            set { SetPropertyValue(ref _UnitStr, value, () => UnitStr); }
        }
        /// <summary>
        /// Digits come from the UUT's resolution, so UUTInfo must be set before a non-empty
        /// temperature is assigned.
        /// </summary>
        private int Decimal => DecimalDigitsRound.GetDataDigits(UUTInfo.Resolution);
        /// <summary>
        /// Set to true by the reading loop after each non-empty reading; nothing here sets it back
        /// to false.
        /// </summary>
        public bool IsNewData = false;

        /// <summary>
        /// AddChartPoint does nothing while this is still DateTime.MinValue, and each point's
        /// TimeLong is measured from it.
        /// </summary>
        public DateTime ChartStartTime;
        /// <summary>
        /// Two separate lines so the chart view and the list view each hold their own point list;
        /// AddChartPoint appends the same point to both.
        /// </summary>
        protected Cal2Chart2DLine<Cal2Chart2DPoint> _TemperatureLine;
        public Cal2Chart2DLine<Cal2Chart2DPoint> TemperatureLine
        {
            get { return _TemperatureLine; }
            set { SetPropertyValue(ref _TemperatureLine, value, () => TemperatureLine); }
        }
        protected Cal2Chart2DLine<Cal2Chart2DPoint> _ListViewTemperatureLine;
        public Cal2Chart2DLine<Cal2Chart2DPoint> ListViewTemperatureLine
        {
            get { return _ListViewTemperatureLine; }
            set { SetPropertyValue(ref _ListViewTemperatureLine, value, () => ListViewTemperatureLine); }
        }
        public CommInstanceKey CommInstanceKey
        {
            // A fresh key is built on each get from the device primary key and the line number; it
            // throws if either CommunicableDUTDevice or CommunicationLine is null.
            get
            {
                return new CommInstanceKey
                {
                    DevicePrimaryKey = CommunicableDUTDevice.PrimaryKey,
                    CommLineNo = CommunicationLine.No
                };
            }
        }
        private TemperatureUUTInfo _UUTInfo;
        public TemperatureUUTInfo UUTInfo
        {
            get { return _UUTInfo; }
            set { SetPropertyValue(ref _UUTInfo, value); }
        }

        private CalibrationRecord _CalRecord;
        public CalibrationRecord CalRecord
        {
            get { return _CalRecord; }
            set { SetPropertyValue(ref _CalRecord, value); }
        }

        private TemperatureTestData _TestData;
        public TemperatureTestData TestData
        {
            get { return _TestData; }
            set
            {
                // Digits are copied before the value is stored, and only for non-null data;
                // SetDecimalDigits also does nothing while CollectDataList is null.
                if (value != null)
                {
                    SetDecimalDigits(value);
                }
                SetPropertyValue(ref _TestData, value);
            }
        }

        private TemperatureSetPointDataBase _CurrentSetPointData;
        public TemperatureSetPointDataBase CurrentSetPointData
        {
            get { return _CurrentSetPointData; }
            set { SetPropertyValue(ref _CurrentSetPointData, value, () => CurrentSetPointData); }
        }

        private string _CalRemark;
        public string CalRemark
        {
            get { return _CalRemark; }
            set { SetPropertyValue(ref _CalRemark, value); }
        }

        private PhysicalQuantity _TemperatureValue;
        public PhysicalQuantity TemperatureValue
        {
            get { return _TemperatureValue; }
            set { SetPropertyValue(ref _TemperatureValue, value); }
        }

        private SwitchStatus _SwitchStatus;
        public SwitchStatus SwitchStatus
        {
            get { return _SwitchStatus; }
            set { SetPropertyValue(ref _SwitchStatus, value, () => SwitchStatus); }
        }
        private bool _IsSwitchAction;
        public bool IsSwitchAction
        {
            get { return _IsSwitchAction; }
            set { SetPropertyValue(ref _IsSwitchAction, value, () => IsSwitchAction); }
        }
        private DateTime? _SwitchActionTime;
        public DateTime? SwitchActionTime
        {
            get { return _SwitchActionTime; }
            set { SetPropertyValue(ref _SwitchActionTime, value, () => SwitchActionTime); }
        }
        private bool _IsInputRevealedColumnTemperature;
        public bool IsInputRevealedColumnTemperature
        {
            get { return _IsInputRevealedColumnTemperature; }
            set { SetPropertyValue(ref _IsInputRevealedColumnTemperature, value, () => IsInputRevealedColumnTemperature); }
        }

        private string _RevealedColumnMapTemperature = "0";
        public string RevealedColumnMapTemperature
        {
            get { return _RevealedColumnMapTemperature; }
            set { SetPropertyValue(ref _RevealedColumnMapTemperature, value); }
        }

        private string _RevealedColumnTemperature = "25";
        public string RevealedColumnTemperature
        {
            get { return _RevealedColumnTemperature; }
            set { SetPropertyValue(ref _RevealedColumnTemperature, value); }
        }
        /// <summary>
        /// Filled by MEF composition and passed to ShowSubWindow by EditUUTInfo to open the edit
        /// dialog.
        /// </summary>
        [Import]
        public IUIVisualizer _uiVisualizer = null;

        private CollectionDataBase _SelfHeatingEffectUnder1mACollectData;
        public CollectionDataBase SelfHeatingEffectUnder1mACollectData
        {
            get { return _SelfHeatingEffectUnder1mACollectData; }
            set { SetPropertyValue(ref _SelfHeatingEffectUnder1mACollectData, value, () => SelfHeatingEffectUnder1mACollectData); }
        }
        private CollectionDataBase _SelfHeatingEffectUnder2mACollectData;
        public CollectionDataBase SelfHeatingEffectUnder2mACollectData
        {
            get { return _SelfHeatingEffectUnder2mACollectData; }
            set { SetPropertyValue(ref _SelfHeatingEffectUnder2mACollectData, value, () => SelfHeatingEffectUnder2mACollectData); }
        }
        private bool _IsSPRT;
        public bool IsSPRT
        {
            get { return _IsSPRT; }
            set { SetPropertyValue(ref _IsSPRT, value, () => IsSPRT); }
        }

        private bool _SupportAutoReadingDutData;
        public bool SupportAutoReadingDutData
        {
            get { return _SupportAutoReadingDutData; }
            set { SetPropertyValue(ref _SupportAutoReadingDutData, value, () => SupportAutoReadingDutData); }
        }

        private string _HydrostaticCorrectionValue = "0";

        public string HydrostaticCorrectionValue
        {
            get { return _HydrostaticCorrectionValue; }
            set { SetPropertyValue(ref _HydrostaticCorrectionValue, value, () => HydrostaticCorrectionValue); }
        }

        /// <summary>
        /// Starts as an empty dictionary, so readers see null only if the setter is given null.
        /// </summary>
        private Dictionary<string, UncertaintyEvaluationRecord> _UncertaintyRecordDics = new Dictionary<string, UncertaintyEvaluationRecord>();
        public Dictionary<string, UncertaintyEvaluationRecord> UncertaintyRecordDics
        {
            get { return _UncertaintyRecordDics; }
            set { SetPropertyValue(ref _UncertaintyRecordDics, value, () => UncertaintyRecordDics); }
        }
        /// <summary>
        /// Default width, replaced by UUTInfo.PanelWith in InitializeMultiChannel when a
        /// transformer winding thermometer has a TransformerWithCT test item.
        /// </summary>
        private int _PanelWith = 180;
        public int PanelWith
        {
            get { return _PanelWith; }
            set { SetPropertyValue(ref _PanelWith, value, () => PanelWith); }
        }
        #endregion
        public TemperatureDUTTestPanel(TemperatureUUTInfo uut, TemperatureTestProgramViewModelBase tpViewModel, TestDataType tdType, DataAcquisitionChannelInfo channelInfo = null)
            : base(tpViewModel, channelInfo)
        {
            // Clicking the panel opens the UUT editor, and the verify command starts the
            // background connection check.
            TestPanelClickCommand = new DelegateCommand(EditUUTInfo);
            VerifyCommunicationCommand = new DelegateCommand(VerifyCommunication);

            // An accuracy without a UUTTypeID takes the UUT's own type ID, for both Accuracy and
            // Accuracy2.
            if (uut != null)
            {
                // 不准确度特殊处理
                if (uut.Accuracy != null && !uut.Accuracy.UUTTypeID.HasValue)
                    uut.Accuracy.UUTTypeID = uut.UUTType.UUTTypeID;
                if (uut.Accuracy2 != null && !uut.Accuracy2.UUTTypeID.HasValue)
                    uut.Accuracy2.UUTTypeID = uut.UUTType.UUTTypeID;
            }
            UUTInfo = uut;
            // The record is looked up only when the UUT, its ID and CalTask.DUTRecords are all
            // non-null and the ID is a key; otherwise CalRecord stays null.
            if (uut != null && uut.UUTID != null && CalTask.DUTRecords != null)
            {
                if (CalTask.DUTRecords.ContainsKey(uut.UUTID))
                    CalRecord = CalTask.DUTRecords[uut.UUTID];
                if (CalRecord != null)
                {
                    // AsLeft picks the as-left data and any other type picks the as-found data.
                    // The cast gives null when the stored data is not TemperatureTestData, which
                    // leads to the creation path below.
                    TestData = (tdType == TestDataType.AsLeft ? CalRecord.AsLeftData : CalRecord.AsFoundData) as TemperatureTestData;
                    if (TestData != null)
                        TestData.UUTInfo = UUTInfo;
                }
            }
            //外部测试程序需要TestData对象
            if (TestData == null)
            {
                // With no reflection type set, TestData stays null after this block.
                if (tpViewModel.TestDataReflectionType != null)
                {
                    //修复保存成工装，未保存校准方案数据
                    CalTask.CalProfile.UUTConfiguration = CalTask.CalConfiguration;
                    // The data type is created through its constructor taking the UUT info, the
                    // calibration profile and the configuration's calibration item list. The
                    // profile's UUTConfiguration is assigned first so the new object sees the
                    // current configuration.
                    TestData = Activator.CreateInstance(tpViewModel.TestDataReflectionType, new object[] { UUTInfo, CalTask.CalProfile, CalTask.CalConfiguration.CalibrationItemList }) as TemperatureTestData;
                }
            }
            else
            {
                // Pending tasks initialise the profile and Calibrating tasks update it. Other
                // statuses touch neither, but all existing data still gets SetDecimalDigits and
                // CalculateAllSetpoints, which data newly created above does not.
                if (CalTask.Status == TemperatureCalTaskStatus.Pending)
                {
                    TestData.InitializeDecimalDigits();
                    TestData.InitilizeProfile(CalTask.CalProfile);
                }
                else if (CalTask.Status == TemperatureCalTaskStatus.Calibrating)
                {
                    TestData.InitializeDecimalDigits();
                    TestData.UpdateProfile(CalTask.CalProfile);
                }


                SetDecimalDigits(TestData);
                TestData.CalculateAllSetpoints();
            }
            // Runs on every path and reads UUTInfo.UUTType, so a UUT must have been given.
            InitializeMultiChannel();
        }

        /// <summary>
        /// When true, IsCalibrating lets the UUT take part even when a channel is needed but none
        /// is configured.
        /// </summary>
        public bool IsTDAPDevice { get; set; }

        #region Communication
        public Cal2.Device.Interfaces.Base.ISolutionDevice CreateCommInstance()
        {
            // Returns null when there is no device or its CommunicationLibrary is null or empty.
            if (string.IsNullOrEmpty(CommunicableDUTDevice?.CommunicationLibrary))
                return null;

            Cal2.Device.Interfaces.Base.ISolutionDevice instance = null;
            try
            {
                // Any earlier instance is closed and disposed first, but the field is not cleared
                // here; the new instance only replaces it when the caller assigns the result.
                DisposeCommInstance();
                var type = TypeLoader.GetTypeWithCache(CommunicableDUTDevice.CommunicationLibrary);
                // The type is found by name through TypeLoader's cache. A type that is not found,
                // not an ISolutionDevice, or throws while loading or constructing gives null.
                if (type != null)
                    instance = Activator.CreateInstance(type) as Cal2.Device.Interfaces.Base.ISolutionDevice;
            }
            catch
            {
                return null;
            }
            return instance;
        }

        private void VerifyCommunication()
        {
            // The check itself runs on a new background thread, so Open and IsExist calls do not
            // run inside the dispatched action.
            DispatcherInvoke(() =>
            {
                var thread = new Thread(() => VerifyCommunication(true)) { IsBackground = true };
                thread.Start();
            });
        }

        public void VerifyCommunication(bool showMessageBox)
        {
            // The result is cleared and the busy flag raised before any device call, and the
            // finally block always lowers the flag again.
            VerifyPassed = null;
            VerifyingCommunication = true;
            try
            {
                // An instance is created and initialised from the communication line only on first
                // use; later calls reuse it and call Open again.
                if (_CommInstance == null)
                {
                    CommInstance = CreateCommInstance();
                    // If CreateCommInstance returned null, this call throws and the catch below
                    // reports the check as failed.
                    CommInstance.InitializeCommunication(CommunicationLine.GetCommunicationConfiguration);
                }
                // A failed Open counts as not connected; a successful Open still needs IsExist to
                // confirm the device answers.
                if (!_CommInstance.Open())
                {
                    VerifyPassed = false;
                    if (showMessageBox)
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                    return;
                }
                if (_CommInstance.IsExist())
                {
                    VerifyPassed = true;
                    if (showMessageBox)
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                    return;
                }
                // Open succeeded but IsExist returned false, which is reported the same way as a
                // failed Open.
                VerifyPassed = false;
                if (showMessageBox)
                    ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
            }
            catch (Exception ex)
            {
                // Any exception, including a failed instance creation, is logged and reported as a
                // failed verification rather than rethrown.
                VerifyPassed = false;
                Cal2Logger.Instance.Exception(ex);
                if (showMessageBox)
                    ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
            }
            finally
            {
                VerifyingCommunication = false;
            }
        }

        public void DisposeCommInstance()
        {
            // Close runs before Dispose, and an exception from either is logged and swallowed so
            // callers such as StopGetTemperature and CreateCommInstance carry on.
            try
            {
                if (_CommInstance != null)
                {
                    _CommInstance.Close();
                    _CommInstance.Dispose();
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        public void StartGetTemperature()
        {
            // A new thread is made on every call. The flag is set before Start so the loop sees it
            // as true from its first iteration.
            _communicableDUTReadingThread = new Thread(ReadingTemperautre);
            _readingFlag = true;
            _communicableDUTReadingThread.IsBackground = true;
            // The loop only casts _CommInstance; if no instance of the right interface exists yet,
            // the thread returns straight away.
            _communicableDUTReadingThread.Start();
        }

        public void StopGetTemperature()
        {
            // The flag is cleared before the abort and the instance is disposed afterwards.
            _readingFlag = false;
            _communicableDUTReadingThread?.Abort();
            DisposeCommInstance();
        }

        public void InitChartLine()
        {
            // Both lines are named after the UUT's BindingSequenceNumber, start empty, and each
            // gets its own random colour with a pen width of 1.
            TemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(UUTInfo.BindingSequenceNumber, new List<Cal2Chart2DPoint>(),
                new Pen(new SolidColorBrush { Color = ColorHelper.RandomColor, Opacity = 1 }, 1));
            ListViewTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(UUTInfo.BindingSequenceNumber, new List<Cal2Chart2DPoint>(),
                new Pen(new SolidColorBrush { Color = ColorHelper.RandomColor, Opacity = 1 }, 1));
        }

        /// <summary>
        /// Reads on the worker thread and assigns CurrentTemperature there, so the display strings
        /// are also updated from this thread.
        /// </summary>
        private void ReadingTemperautre()
        {
            if (CommunicableDUTDevice == null)
                return;

            // Multichannel devices must implement IMultichannelThermometer and single-channel ones
            // ITemperatureGauge; a mismatch ends the thread with no reading.
            if (CommunicableDUTDevice.IsMulitChannel)
            {
                var multichannelThermometer = _CommInstance as IMultichannelThermometer;
                if (multichannelThermometer == null)
                    return;
                do
                {
                    Thread.Sleep(1000);
                    // Channel is read on each pass, so changing ChannelStr switches the channel
                    // being polled without restarting the thread.
                    CurrentTemperature = multichannelThermometer.GetTemperature(Channel);
                    if (!CurrentTemperature.IsEmpty())
                        IsNewData = true;
                } while (_readingFlag);
            }
            else
            {
                var temperatureGauge = _CommInstance as ITemperatureGauge;
                if (temperatureGauge == null)
                    return;
                do
                {
                    // The wait is a random 100 to 999 ms, because Next excludes its upper bound,
                    // from a new Random seeded with a fresh Guid hash on each pass.
                    var interval = new Random(Guid.NewGuid().GetHashCode()).Next(100, 1000);
                    Thread.Sleep(interval);
                    CurrentTemperature = temperatureGauge.GetTemperature();
                    if (!CurrentTemperature.IsEmpty())
                        IsNewData = true;
                } while (_readingFlag);
            }
        }

        private void AddChartPoint()
        {
            // Points are added only after ChartStartTime has been set and InitChartLine has
            // created both lines.
            if (ChartStartTime == DateTime.MinValue || TemperatureLine == null || ListViewTemperatureLine == null)
                return;

            DispatcherInvoke(() =>
            {
                // DateTime.Now is read twice, so TimeAt and the elapsed TimeLong can differ by a
                // very small amount.
                var point = new Cal2Chart2DPoint
                {
                    YValue = CurrentTemperature.Value,
                    TimeAt = DateTime.Now,
                    TimeLong = DateTime.Now - ChartStartTime
                };
                // The label shows the already rounded display text plus the unit, such as "25.3"
                // and "℃" shown together, and is set before the point is appended.
                TemperatureLine.LastPointText = $"{CurrentTemperatureStr}{UnitStr}";
                TemperatureLine.AppendPoints(new List<Cal2Chart2DPoint> { point });
                ListViewTemperatureLine.LastPointText = $"{CurrentTemperatureStr}{UnitStr}";
                ListViewTemperatureLine.AppendPoints(new List<Cal2Chart2DPoint> { point });
            });
        }
        #endregion

        /// <summary>
        /// Hook for derived panels; by default the panel reports itself ready.
        /// </summary>
        public virtual bool InitializeTestPanel() { return true; }
        public virtual void StopTestPanel() { }
        /// <summary>
        /// Uses the visualizer passed in, not the field. Any exception is logged and false is
        /// returned, so callers treat it like a cancelled dialog.
        /// </summary>
        public virtual bool? ShowSubWindow(IUIVisualizer _uiVisualizer, string viewKey, ViewModel viewModel)
        {
            try
            {
                return _uiVisualizer.ShowDialog(viewKey, viewModel, MyViewWindow);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        public virtual void EditUUTInfo()
        {
            try
            {
                // The UUT info is rebuilt from its BuildInfo output twice and converted to a
                // domain UUT for the editor, which keeps the existing CalProfileData.
                var uut = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as TemperatureUUTInfo;
                var newUUTInfo = UUTBaseInfo.LoadUUTInfo(uut.BuildInfo());

                Cal2.DomainModel.UUT uut2 = (newUUTInfo as TemperatureUUTInfo).ConvertToUUT();

                if (UUTInfo.UUT != null)
                    uut2.CalProfileData = UUTInfo.UUT.CalProfileData;
                EditUUTViewModel vm = new EditUUTViewModel(uut2, null, CalTask.CalConfiguration, false)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                    IsShowOKBtn = true,
                    IsEnableEditUUTType = false,
                    IsTestProgramEntry = true
                };

                var popupResult = ShowSubWindow(_uiVisualizer, "EditUUTView", vm);
                // Only an OK result changes anything; cancel, close or an error leaves the task
                // untouched.
                if (popupResult.HasValue && popupResult.Value)
                {
                    uut = UUTBaseInfo.CreateInstance(uut2) as TemperatureUUTInfo;

                    if (uut != null)
                    {
                        // SequenceNumber is 1-based, so the UUT at sequence 3 is replaced at list
                        // index 2 and the list is renumbered before UUTInfo is read back from the
                        // same slot.
                        CalTask.UUTList.RemoveAt(UUTInfo.SequenceNumber - 1);
                        CalTask.UUTList.Insert(UUTInfo.SequenceNumber - 1, uut);
                        SequencingService.SetCollectionSequence(CalTask.UUTList);
                        UUTInfo = CalTask.UUTList[UUTInfo.SequenceNumber - 1];
                        // The whole task is saved right after the replacement; the result of Save
                        // is not checked.
                        var res = CalibrationTaskDataDAO.Save(CalTask);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        public virtual bool IsCalibrating(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            // A UUT must be marked for calibration, must have a channel when one is needed (unless
            // it is a TDAP device), and must be included for the given point.
            if (!UUTInfo.IsCalibrating)
                return false;

            if (IsNeedConfigChannel && ChannelInfo == null && (ChannelInfos == null || ChannelInfos.Count == 0) && !IsTDAPDevice)
                return false;

            return IsNeedCalibrateCalPoint(cpInfo);
        }

        public virtual bool IsNeedCalibrateCalPoint(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            // A missing point or a test item not found in the profile excludes the UUT.
            if (!UUTInfo.IsCalibrating || cpInfo == null)
                return false;
            var item = CalTask.CalProfile.GetTestItem(cpInfo);
            if (item == null)
                return false;
            else
            {
                // A point with no entry in SetPointConfigDicts applies to every UUT; a point with
                // an entry applies only to the UUT IDs it lists.
                if (item.SetPointConfigDicts != null && item.SetPointConfigDicts.ContainsKey(cpInfo.InnerID))
                {
                    if (!item.SetPointConfigDicts[cpInfo.InnerID].Contains(UUTInfo.UUTID))
                        return false;
                }
            }
            return true;
        }

        public void SetCalRecordData(TestDataType dataType)
        {
            // Without a record nothing is written; any data type other than AsFound or AsLeft is
            // also ignored.
            if (CalRecord == null)
                return;

            if (dataType == TestDataType.AsFound)
            {
                CalRecord.AsFoundData = TestData;
            }
            else if (dataType == TestDataType.AsLeft)
            {
                CalRecord.AsLeftData = TestData;
            }
        }

        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channel)
        {
            // The base class stores the channel first, so ChannelInfo below refers to the base's
            // copy, which this method then fills or clears.
            base.SetChannelInfo(channel);
            if (UUTInfo == null || channel == null)
                return;
            // A UUT that needs no channel keeps none, even after the base stored one.
            if (!IsNeedConfigChannel)
            {
                ChannelInfo = null;
                return;
            }
            UUTInfo.SetChannelInfo(ChannelInfo);
            ChannelInfo.Instrument = UUTInfo;
            ChannelInfo.InstrumentInfo1 = TestProgramVM.CalibrationTask.TaskName;
            ChannelInfo.UUTType = UUTInfo.UUTType;
            ChannelInfo.SubUUTType = UUTInfo.SubUUTType;
            // Thermocouples only get cold-junction settings through SetChannelCJCnfo; the gear
            // logic below is for transformer winding thermometers.
            if (UUTInfo is TCInfo)
            {
                SetChannelCJCnfo();
            }
            else if (UUTInfo is TransformerWindingThermometerInfo)
            {
                var transformerWindingThermometerInfo = UUTInfo as TransformerWindingThermometerInfo;
                // The transmitter item uses the present measuring gear. The .Value on the nullable
                // wire type throws InvalidOperationException when the UUT gives no wire type.
                if (TestProgramVM.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Transmitter)
                {
                    ChannelInfo.Gear = ChannelInfo.MeasuringItem = transformerWindingThermometerInfo.PresentMeasuringGear;
                    ChannelInfo.RTDWireType = (transformerWindingThermometerInfo.GetTeletransmissionSignalWireType()).Value;
                }
                else
                {
                    // The multichannel path needs both the enable flag and a channel profile;
                    // otherwise the single default signal gear is used.
                    if (IsEnableMultichannel && channel.ChannelProfile != null)
                    {
                        DataAcquisitionChannelAssociatedDUT channelAssociatedDUT = null;

                        // A directly associated instrument wins; otherwise the matching
                        // sub-channel is looked up.
                        if (channel.ChannelProfile.AssociateInstrument != null)
                            channelAssociatedDUT = channel.ChannelProfile.AssociateInstrument as DataAcquisitionChannelAssociatedDUT;
                        else
                        {
                            if (channel.ChannelProfile.SubChannelProfile != null)
                            {
                                // Descriptions containing an uppercase "A" map to sub-channel 1
                                // and every other description to sub-channel 2; for example "CH1A"
                                // gives 1 and "CH1B" gives 2.
                                int subChannelNumber = channel.Description.Contains("A") ? 1 : 2;
                                // Takes the first sub-channel with that number whose associated
                                // instrument ID equals this UUT's ID; none gives null.
                                channelAssociatedDUT = channel.ChannelProfile.SubChannelProfile.Where(t => t.ChannelNumber == subChannelNumber && t.AssociateInstrument != null && t.AssociateInstrument.InstrumentID == transformerWindingThermometerInfo.UUTID).FirstOrDefault()?.AssociateInstrument as DataAcquisitionChannelAssociatedDUT;
                            }
                        }

                        if (channelAssociatedDUT != null && channelAssociatedDUT.ChannelParameters != null)
                        {
                            // The associated parameters' ID selects a multiplexed signal. A
                            // missing signal, or one of type Thermometer, returns with ChannelInfo
                            // left as the base set it.
                            var subTypeInfo = transformerWindingThermometerInfo.SignalInfo.MultiplexedSignalInfoList.Where(t => t.ID == channelAssociatedDUT.ChannelParameters.ID).FirstOrDefault();
                            if (subTypeInfo == null || subTypeInfo.SignalType == TeletransmissionSignalType.Thermometer)
                            {
                                return;
                            }

                            if (subTypeInfo != null)
                            {
                                MeasuringGearBase proofMeter = transformerWindingThermometerInfo.GetTeletransmissionSignalMeasuringGear(subTypeInfo);
                                if (proofMeter == null)
                                    return;

                                // Gear and measuring item get the same object, and the wire type
                                // comes from the signal type; the same .Value rule applies.
                                ChannelInfo.Gear = ChannelInfo.MeasuringItem = proofMeter;
                                ChannelInfo.RTDWireType = (transformerWindingThermometerInfo.GetTeletransmissionSignalWireType(subTypeInfo.SignalType)).Value;
                                ChannelInfo.ID = subTypeInfo.ID;
                            }

                            // A channel with the same Description is replaced in place; otherwise
                            // the channel is appended.
                            DispatcherInvoke(() =>
                            {
                                var oldChannel = ChannelInfos.Where(t => t.Description == channel.Description).FirstOrDefault();
                                if (oldChannel == null)
                                {
                                    ChannelInfos.Add(ChannelInfo);
                                }
                                else
                                {
                                    var index = ChannelInfos.IndexOf(oldChannel);
                                    ChannelInfos[index] = ChannelInfo;
                                }
                            });



                            // The collection is rebuilt in the order of the signals in
                            // MultiplexedSignalInfoList. A channel whose ID is not in that list
                            // gets index -1 and sorts first, and OrderBy keeps ties in their
                            // existing order.
                            ChannelInfos = new ObservableCollection<DataAcquisitionChannelInfoBase>(ChannelInfos
                                .OrderBy(t => transformerWindingThermometerInfo.SignalInfo.MultiplexedSignalInfoList.FindIndex(i => i.ID == t.ID)).ToList());
                        }
                        else
                        {
                            // An association without ChannelParameters clears the channel.
                            ChannelInfo = null;
                        }
                    }
                    else
                    {
                        // With no gear for the default signal the channel is cleared; otherwise
                        // gear, measuring item and wire type are filled as in the transmitter
                        // case.
                        MeasuringGearBase proofMeter = transformerWindingThermometerInfo.GetTeletransmissionSignalMeasuringGear();
                        if (proofMeter == null)
                        {
                            ChannelInfo = null;
                            return;
                        }
                        ChannelInfo.Gear = ChannelInfo.MeasuringItem = proofMeter;
                        ChannelInfo.RTDWireType = (transformerWindingThermometerInfo.GetTeletransmissionSignalWireType()).Value;
                    }
                }
            }
        }

        public void InitializeMultiChannel()
        {
            // Channels are reset to an empty collection on every call. Only the transformer
            // winding thermometer type changes IsEnableMultichannel here; other types keep the
            // value they had.
            ChannelInfos = new ObservableCollection<DataAcquisitionChannelInfoBase>();
            switch (UUTInfo.UUTType.UUTTypeID)
            {
                case UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER:
                    IsEnableMultichannel = UUTInfo.GetEnableMultichannel();
                    // Multichannel needs both the UUT's own flag and a TransformerWithCT item in
                    // the profile; the width from the UUT is taken only when that item exists.
                    if (CalTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.TransformerWithCT) == null)
                        IsEnableMultichannel = false;
                    else
                        PanelWith = UUTInfo.PanelWith;
                    break;
            }
        }

        protected void SetDecimalDigits(TemperatureTestData testdata)
        {
            // Both UUT digit settings are copied from the test data only when CollectDataList and
            // the data are non-null.
            if (CollectDataList != null && testdata != null)
            {
                DecimalDigits = testdata.UUTDecimalDigits;
                DecimalDigits_T = testdata.UUTDecimalDigits_T;
            }
        }

        #region Chart
        public IDelegateCommand ShowErrorGraphCommand { get; private set; }
        private ObservableCollection<ChartPoint> _ChartPoint;
        public ObservableCollection<ChartPoint> ChartPoint
        {
            get { return _ChartPoint; }
            set { SetPropertyValue(ref _ChartPoint, value); }
        }

        private bool _IsShowChart = false;
        public bool IsShowChart
        {
            get { return _IsShowChart; }
            set { SetPropertyValue(ref _IsShowChart, value); }
        }
        private string _ChartTitle;
        public string ChartTitle
        {
            get { return _ChartTitle; }
            set { SetPropertyValue(ref _ChartTitle, value); }
        }
        private string _ChartHorTitle;
        public string ChartHorTitle
        {
            get { return _ChartHorTitle; }
            set { SetPropertyValue(ref _ChartHorTitle, value); }
        }
        private string _ChartVerTitle;
        public string ChartVerTitle
        {
            get { return _ChartVerTitle; }
            set { SetPropertyValue(ref _ChartVerTitle, value); }
        }
        private Range<double>? _HorizontalRange;
        public Range<double>? HorizontalRange
        {
            get { return _HorizontalRange; }
            set { SetPropertyValue(ref _HorizontalRange, value); }
        }
        private bool _IsShowErrorLineDataLable;
        public bool IsShowErrorLineDataLable
        {
            get { return _IsShowErrorLineDataLable; }
            set { SetPropertyValue(ref _IsShowErrorLineDataLable, value); }
        }
        private VerticalAxisType _ChartVerticalAxisType = VerticalAxisType.Percent;
        public VerticalAxisType ChartVerticalAxisType
        {
            get { return _ChartVerticalAxisType; }
            set { SetPropertyValue(ref _ChartVerticalAxisType, value); }
        }
        private Range<double>? _VerticalRange;
        public Range<double>? VerticalRange
        {
            get { return _VerticalRange; }
            set { SetPropertyValue(ref _VerticalRange, value); }
        }
        private Range<double>? _MinVerticalRange;
        public Range<double>? MinVerticalRange
        {
            get { return _MinVerticalRange; }
            set { SetPropertyValue(ref _MinVerticalRange, value); }
        }
        private Range<double>? _MaxVerticalRange;
        public Range<double>? MaxVerticalRange
        {
            get { return _MaxVerticalRange; }
            set { SetPropertyValue(ref _MaxVerticalRange, value); }
        }
        /// <summary>
        /// 刷新图
        /// </summary>
        public void RefreshGraph()
        {
            // Runs synchronously on the application dispatcher, so the caller waits until the
            // chart properties are set.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                //return if TempInd Data is null 
                if (TestData.TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase == null)
                    return;

                IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;

                if (UUTInfo is ThermometerInfo)
                {
                    // Thermometers take the horizontal axis from their measuring range; other UUTs
                    // take it from the highest and lowest set points.
                    double down = UUTInfo.MeasureRange.Lower.Value;
                    double up = UUTInfo.MeasureRange.Upper.Value;
                    SetHorizontalByPressureGaugeRange(down, up);
                }
                else
                {
                    var TempIndData = TestData.TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                    // mintuut holds the highest set point and maxuut the lowest; the order does
                    // not matter because SetHorizontalByPressureGaugeRange sorts its two values
                    // itself.
                    var mintuut = TempIndData.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
                    var maxuut = TempIndData.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
                    SetHorizontalByPressureGaugeRange(mintuut.TemperatureSetPoint.Value,
                        maxuut.TemperatureSetPoint.Value);
                }
                // The vertical range is set before the titles, because CombineVerticalHeader reads
                // the axis type chosen there.
                SetTemperatureVerticalRangeByAccuracy(UUTInfo, TestData);
                ChartTitle = $"{UUTInfo.BindingSequenceNumber} {LanguageHelper.Instance.GetString(UUTInfo.UUTType.ResxName)}";
                ChartHorTitle = String.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), TestData.SetPointUnitString);
                ChartVerTitle = CombineVerticalHeader(TestData.SetPointUnitString);
                if (TestData != null)
                {
                    if (ChartPoint != null)
                    {
                        // The old collection is cleared and dropped before the new list from
                        // GetChartPointList is assigned.
                        ChartPoint.Clear();
                        ChartPoint = null;
                    }
                    ChartPoint = TestData.GetChartPointList();
                }
            }));
        }

        public void SetHorizontalByPressureGaugeRange(double up, double down)
        {
            // Pads the span by 10% on each side in either argument order: 0 and 100 give a space
            // of 10 and a range of -10 to 110. Equal values give a zero-width range.
            double space = Math.Abs((up - down) * 0.1);
            if (down <= up)
            {
                HorizontalRange = new Range<double>(down - space, up + space);
            }
            else
            {
                HorizontalRange = new Range<double>(up - space, down + space);
            }
        }

        public virtual void SetTemperatureVerticalRangeByAccuracy(TemperatureUUTInfo temperatureGaugeInfo, TestDataBase data)
        {
            // Thermocouples and RTDs use a value axis, symmetric around zero.
            if (temperatureGaugeInfo is TCInfo || temperatureGaugeInfo is RTDInfo)
            {
                ChartVerticalAxisType = VerticalAxisType.Value;
                var tempIndItem = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                double maxUUT = double.NaN;
                // Takes the set point with the largest absolute upper limit of the maximum reading
                // error. NaN sorts as the smallest double, so the first entry is NaN only when
                // every limit is NaN.
                var minuut = tempIndItem.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
                if (double.IsNaN(minuut.ToleranceOfMaxReadingError.Upper))
                {
                    // When no limits are known, the bound is the largest upper tolerance the UUT
                    // gives for each set point.
                    List<double> list = new List<double>();
                    foreach (var temp in tempIndItem.SetPointDatas)
                    {
                        list.Add(temperatureGaugeInfo.GetTolerance(temp.TemperatureSetPoint).Upper.Value);
                    }
                    maxUUT = list.Max();
                }
                else
                    maxUUT = Math.Abs(minuut.ToleranceOfMaxReadingError.Upper);
                Range<double> r = new Range<double>(-maxUUT, maxUUT);
                // The range is widened by 10%: a bound of 0.5 gives -0.55 to 0.55 for the current,
                // minimum and maximum ranges alike.
                VerticalRange = new Range<double>(r.Min * 1.1, r.Max * 1.1);
                MinVerticalRange = new Range<double>(r.Min * 1.1, r.Max * 1.1);
                MaxVerticalRange = new Range<double>(r.Min * 1.1, r.Max * 1.1);
            }
            else
            {
                // Fixed-value and full-span accuracy give ±Value widened by 15%, so 1.0 becomes
                // -1.15 to 1.15. Full span plots in percent and fixed value in value units.
                if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FixedValue ||
                temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FullSpan)
                {
                    if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FullSpan)
                        ChartVerticalAxisType = VerticalAxisType.Percent;
                    else ChartVerticalAxisType = VerticalAxisType.Value;
                    double arValue = temperatureGaugeInfo.Accuracy.Value;
                    Range<double> _r_temp_led_Max = new Range<double>(-(arValue), arValue);
                    VerticalRange = new Range<double>(_r_temp_led_Max.Min * 1.15, _r_temp_led_Max.Max * 1.15);
                    MinVerticalRange = new Range<double>(_r_temp_led_Max.Min * 1.15, _r_temp_led_Max.Max * 1.15);
                    MaxVerticalRange = new Range<double>(_r_temp_led_Max.Min * 1.15, _r_temp_led_Max.Max * 1.15);
                }
                else if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.Range)
                {
                    ChartVerticalAxisType = VerticalAxisType.Value;
                    Range<double> result = new Range<double>(temperatureGaugeInfo.Accuracy.Value, temperatureGaugeInfo.Accuracy.Value2);
                    double arMin, arMax;
                    // Each end moves outward by 15%: a negative end is multiplied and a positive
                    // end divided, and the reverse for the upper end. For example -2 and 3 give
                    // -2.3 and 3.45, and 1 and 3 give about 0.87 and 3.45.
                    arMin = result.Min < 0 ? result.Min * 1.15 : result.Min / 1.15;
                    arMax = result.Max < 0 ? result.Max / 1.15 : result.Max * 1.15;
                    VerticalRange = new Range<double>(arMin, arMax);
                    MinVerticalRange = new Range<double>(arMin, arMax);
                    MaxVerticalRange = new Range<double>(arMin, arMax);
                }
                else if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.Custom)
                {
                    // Custom accuracy plots percent from -1 to 1 and clears the min and max
                    // limits; accuracy types not handled here leave all ranges as they were.
                    ChartVerticalAxisType = VerticalAxisType.Percent;
                    Range<double> result = new Range<double>(-1, 1);
                    VerticalRange = result;
                    MinVerticalRange = null;
                    MaxVerticalRange = null;
                }
            }
        }

        public virtual string CombineVerticalHeader(string unitString)
        {
            string vertical = null;
            // A value axis labels with the set-point unit and a percent axis with "%"; any other
            // axis type returns null.
            switch (ChartVerticalAxisType)
            {
                case VerticalAxisType.Value:
                    vertical = string.Format(
                    LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unitString);
                    break;
                case VerticalAxisType.Percent:
                    vertical = string.Format(
                    LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), "%");
                    break;
            }
            return vertical;
        }

        /// <summary>
        /// Create Temperature Uncertainty Record By UncertaintyConfiguration From
        /// TaskCalPoint
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public virtual UncertaintyEvaluationRecord CreateUncertaintyRecordByUncertaintyConfiguration(
            UncertaintyConfiguration config)
        {
            // The record is stamped with the current time, the task configuration, the operator
            // and the record number from CalRecord, which must be non-null.
            var record = new UncertaintyEvaluationRecord();
            record.EvaluationDate = DateTime.Now;
            record.UUTConfiguration = TestProgramVM.CalibrationTask.CalConfiguration;
            record.Profile = new EvaluationProfile();
            record.Operator = CalRecord.Operator;
            record.CurrentUUTType = UUTInfo.UUTType;
            record.DataNo = CalRecord.CalibrationInfo.RecordNo;
            record.IsFromCalRecord = true;
            // Pre-evaluation copies the profile, model and evaluation data from a stored record
            // found by RecordID and attaches CalRecord to it.
            if (config.ConfigProfile.PreEvaluationMode)
            {
                var data = UncertaintyAccessDataDAO.GetUncertaintyRecordByID(config.ConfigProfile.RecordID);
                record.Profile = data.Profile;
                record.ModelID = data.ModelID;
                record.EvaluationData = data.EvaluationData;
                record.SetCalibrationRecord(CalRecord);
            }
            else
            {
                var model = UncertaintyModelDAO.GetDataByID(config.ConfigProfile.ModelID, false);
                record.ModelID = config.ConfigProfile.ModelID;
                record.Profile.SetPoints = new ObservableCollection<EvaluationPoint>();
                Selbera.Domain.Unit unit;
                // When the model's uncertainty unit for this record parses as a temperature unit,
                // both digit counts follow the UUT's temperature resolution; otherwise they follow
                // its electrical resolution.
                if (TemperatureUnit.TryParse(model.UncertaintyUnitInfo.GetUnit(CalRecord), out unit))
                {
                    record.Profile.UncertaintyDecimalDigit = DecimalDigitsRound.GetDataDigits(UUTInfo.Resolution);
                    record.Profile.ExUncertaintyDecimalDigit = DecimalDigitsRound.GetDataDigits(UUTInfo.Resolution);
                }
                else
                {
                    record.Profile.UncertaintyDecimalDigit = DecimalDigitsRound.GetDataDigits(UUTInfo.ElectricalResolution);
                    record.Profile.ExUncertaintyDecimalDigit = DecimalDigitsRound.GetDataDigits(UUTInfo.ElectricalResolution);
                }
                // The unit comes from the test program's current set point, and the evaluation
                // data is then rebuilt from CalRecord.
                record.Profile.Unit = TestProgramVM.CurrentSetPoint.Unit;
                record.RefreshEvaluationData(CalRecord, config.ConfigProfile.RefreshRepetitiveData);
            }
            // Both branches end by calculating the evaluation data, so the returned record already
            // holds its results.
            record.EvaluationData.Calculate();
            return record;
        }
        #endregion

        #region 校赵环境数据部分
        public double UUTLiveData { get; set; }
        public string UUTLiveDataUnit { get; set; }
        /// <summary>
        /// Starts with the same "---" placeholder that CurrentTemperatureStr uses before any
        /// reading.
        /// </summary>
        private string _UUTLiveDataString = "---";
        public string UUTLiveDataString
        {
            get { return _UUTLiveDataString; }
            set { SetPropertyValue(ref _UUTLiveDataString, value, () => UUTLiveDataString); }
        }

        private DateTime _LiveDataTime;
        public DateTime LiveDataTime
        {
            get { return _LiveDataTime; }
            set { SetPropertyValue(ref _LiveDataTime, value, () => LiveDataTime); }
        }

        private TimeSpan _WaiteForTime;
        public TimeSpan WaiteForTime
        {
            get { return _WaiteForTime; }
            set { SetPropertyValue(ref _WaiteForTime, value, () => WaiteForTime); }
        }

        private bool _IsLiveDataValid;
        public bool IsLiveDataValid
        {
            get { return _IsLiveDataValid; }
            set { SetPropertyValue(ref _IsLiveDataValid, value, () => IsLiveDataValid); }
        }

        private bool _IsScanningChannel;
        public bool IsScanningChannel
        {
            get { return _IsScanningChannel; }
            set { SetPropertyValue(ref _IsScanningChannel, value, () => IsScanningChannel); }
        }
        #endregion
    }
}
