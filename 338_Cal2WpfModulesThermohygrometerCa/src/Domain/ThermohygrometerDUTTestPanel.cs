using Cal2.Core.Services;
using Cal2.Device.Base;
using Cal2.Device.Base.Communications;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Converters;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Microsoft.Research.DynamicDataDisplay;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Media;
using Selbera.DynamicDataDisplay.Controls.Lines;
using Selbera.DynamicDataDisplay.Controls.Points;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain
{
    /// <summary>
    /// State here is shared between the UI thread and the background reading and verification
    /// threads; UI-bound chart changes are marshalled through DispatcherInvoke, while display
    /// properties are set directly and raise change notifications through SetPropertyValue.
    /// </summary>
    public class ThermohygrometerDUTTestPanel : ViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the background thread running ReadingData; StarReadingData replaces it only once
        /// it is no longer alive, and StopReadingData aborts it.
        /// </summary>
        private Thread _communicableDUTReadingThread = null;
        /// <summary>
        /// Loop condition of the polling do-while loops in ReadingData; it is set true before the
        /// thread starts and cleared by StopReadingData.
        /// </summary>
        private bool _readingFlag = false;
        private String _chPrefix = "CH";

        /// <summary>
        /// The order matters: unit conversion runs first so that any test data created below
        /// receives the converted UUTInfo, and InitializeCollectDataList runs last because it reads
        /// the final UUTInfo and profile.
        /// </summary>
        public ThermohygrometerDUTTestPanel(ThermohygrometerTestProgramViewModelBase testProgram,
            ThermohygrometerDUTInfo uutInfo, TestDataType tdType) {
            OpenUUTDataCommand = new DelegateCommand(OpenUUTData);
            VerifyCommunicationCommand = new DelegateCommand(VerifyCommunication);
            TestProgramVM = testProgram;
            CalTask = testProgram.CalibrationTask;
            UUTInfo = uutInfo;
            if (null != UUTInfo) {
                // The profile's set-point temperature unit is the target; nothing is converted
                // when the unit's measuring range already uses it.
                Unit expectedUnit = Unit.Parse(CalTask.CalProfile.SetPointTemperatureUnit);
                Unit actualUnit = UUTInfo.TemperatureMeasureRange.Unit;

                if (actualUnit != expectedUnit) {
                    TemperatureRange tr = UUTInfo.TemperatureMeasureRange.ToUnit(expectedUnit);
                    UUTInfo.TemperatureMeasureRange = TemperatureRange.Empty;
                    UUTInfo.TemperatureMeasureRange = tr;

                    // Tolerances are turned into Temperature values in the old unit and passed
                    // through the span conversion into the profile unit. Mechanical instruments
                    // also have their hysteresis and repeatability tolerances converted the same
                    // way.
                    UUTInfo.FixedTemperatureToleranceValue = new Temperature(UUTInfo.FixedTemperatureToleranceValue, actualUnit).ToOtherUnit_Span(expectedUnit).Value;
                    if (UUTInfo is MechanicalThermohygrometerInfo) {
                        (UUTInfo as MechanicalThermohygrometerInfo).HystersisTemperatureToleranceValue = new Temperature((UUTInfo as MechanicalThermohygrometerInfo).HystersisTemperatureToleranceValue, actualUnit).ToOtherUnit_Span(expectedUnit).Value;
                        (UUTInfo as MechanicalThermohygrometerInfo).RepeatTemperatureToleranceValue = new Temperature((UUTInfo as MechanicalThermohygrometerInfo).RepeatTemperatureToleranceValue, actualUnit).ToOtherUnit_Span(expectedUnit).Value;
                    }
                }

            }

            // Existing data is reused only when the unit has an ID and the task's DUTRecords
            // contains a record under that ID.
            if ((uutInfo != null) && (uutInfo.UUTID != null) && (this.CalTask.DUTRecords != null) &&
                this.CalTask.DUTRecords.ContainsKey(uutInfo.UUTID)) {
                this.CalRecord = this.CalTask.DUTRecords[uutInfo.UUTID];
                // tdType chooses between the record's AsLeftData and AsFoundData. The as-cast
                // yields null for data of another type, which sends control into the creation
                // branch below.
                if (this.CalRecord != null)
                    this.TestData = (tdType == TestDataType.AsLeft
                        ? this.CalRecord.AsLeftData
                        : this.CalRecord.AsFoundData) as ThermohygrometerTestData;
            }

            // With no reusable data, a new object of the program's TestDataReflectionType is built
            // from the unit info, the profile and the configuration's calibration item list. The
            // profile's UUTConfiguration is pointed at the task configuration first. If no
            // reflection type is set, TestData stays null.
            if (this.TestData == null) {
                if (testProgram.TestDataReflectionType != null) {
                    CalTask.CalProfile.UUTConfiguration = CalTask.CalConfiguration;
                    this.TestData =
                        Activator.CreateInstance(testProgram.TestDataReflectionType, UUTInfo, this.CalTask.CalProfile,
                            this.CalTask.CalConfiguration.CalibrationItemList) as ThermohygrometerTestData;
                }
            }
            else
            {
                // Reused data for a task that is still Pending has its profile re-initialized with
                // false.
                if (CalTask.Status == TemperatureCalTaskStatus.Pending)
                {
                    TestData.InitilizeProfile(false);
                }
            }

            // Without unit info, no channel configuration is requested.
            IsNeedConfigChannel = uutInfo == null ? false : uutInfo.IsNeedConfigChannel;

            InitializeCollectDataList();
        }

        #endregion

        #region communicate

        /// <summary>
        /// Filled by MEF composition when available; OpenUUTData resolves it from the
        /// ServiceLocator if it is still null.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// "---" is the placeholder shown until a valid reading arrives and whenever a reading is
        /// NaN.
        /// </summary>
        private String _CurrentDataStr = "---";
        private String _UnitStr;
        private bool _IsShowSecondValue = false;
        private String _SecondDataStr = "---";
        private String _SecondUnitStr;
        private Device.Base.Communications.CommunicationLine _CommunicationLine;
        private bool _IsSelected;
        private bool _IsShowDataLine;
        /// <summary>
        /// Set true after each valid humidity-sensor reading; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool IsNewData = false;

        /// <summary>
        /// Set when reading starts; AddChartPoint adds nothing while it still holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ChartStartTime;
        private TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> _DataLine;
        private Humidity _CurrentHumidityValue = Humidity.Empty;
        private Temperature _CurrentDewPointValue = Temperature.Empty;
        /// <summary>
        /// Keeps the most recently appended chart point.
        /// </summary>
        private TimeAxisLineChartPoint lastPoint = null;

        /// <summary>
        /// The three computed flags depend on this device, so their change notifications are raised
        /// together with it.
        /// </summary>
        public CommunicableDUTDeviceInfo CommunicableDUTDevice
        {
            get { return _CommunicableDUTDevice; }
            set
            {
                SetPropertyValue(ref _CommunicableDUTDevice, value, () => CommunicableDUTDevice);
                RaisePropertyChanged<bool>(() => IsAutoCollectData);
                RaisePropertyChanged<bool>(() => IsUnknownDevice);
                RaisePropertyChanged<bool>(() => IsShowCommunicationLine);
            }
        }

        /// <summary>
        /// A missing device counts as not unknown.
        /// </summary>
        public bool IsUnknownDevice
        {
            get
            {
                if (CommunicableDUTDevice == null)
                    return false;
                return CommunicableDUTDevice.IsUnknownDevice;
            }
        }

        /// <summary>
        /// Combines the program's binding index with the unit's sequence number; for example, index
        /// 2 and sequence 5 give "2-5". InitChartLine uses it as the chart line name.
        /// </summary>
        public string DutName
        {
            get { return $"{TestProgramVM.BindingIndex}-{UUTInfo.BindingSequenceNumber}"; }
        }

        public string CurrentDataStr
        {
            get { return _CurrentDataStr; }
            set { SetPropertyValue(ref _CurrentDataStr, value, () => CurrentDataStr); }
        }

        public string UnitStr
        {
            get { return _UnitStr; }
            set { SetPropertyValue(ref _UnitStr, value, () => UnitStr); }
        }

        /// <summary>
        /// 显示第二个值,如第二个值为:湿度值
        /// </summary>
        public bool IsShowSecondValue
        {
            get { return _IsShowSecondValue; }
            set { SetPropertyValue(ref _IsShowSecondValue, value, () => IsShowSecondValue); }
        }

        public string SecondDataStr
        {
            get { return _SecondDataStr; }
            set { SetPropertyValue(ref _SecondDataStr, value, () => SecondDataStr); }
        }

        public string SecondUnitStr
        {
            get { return _SecondUnitStr; }
            set { SetPropertyValue(ref _SecondUnitStr, value, () => SecondUnitStr); }
        }

        /// <summary>
        /// IsShowCommunicationLine is derived from this line, so its notification is raised as
        /// well.
        /// </summary>
        public CommunicationLine CommunicationLine
        {
            get { return _CommunicationLine; }
            set
            {
                SetPropertyValue(ref _CommunicationLine, value, () => CommunicationLine);
                RaisePropertyChanged<bool>(() => IsShowCommunicationLine);
            }
        }

        /// <summary>
        /// True only when a line is set, the line reports itself as valid and the device is not the
        /// unknown device.
        /// </summary>
        public bool IsShowCommunicationLine
        {
            get
            {
                if (CommunicationLine == null)
                    return false;
                return CommunicationLine.IsValid && !IsUnknownDevice;
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }

        public bool IsShowDataLine
        {
            get { return _IsShowDataLine; }
            set { SetPropertyValue(ref _IsShowDataLine, value, () => IsShowDataLine); }
        }

        #endregion
        /// <summary>
        /// 创建被检设备通信实例
        /// </summary>
        /// <returns>如果创建通信实例失败,则返回false</returns>
        private bool CreateCommInstance()
        {
            // Without a device or a library name, the call returns false before any existing
            // instance is disposed.
            if (string.IsNullOrEmpty(CommunicableDUTDevice?.CommunicationLibrary))
                return false;
            try
            {
                // Any previous instance is closed and disposed before a new one is loaded.
                DisposeCommInstance();

                // The library name is resolved to a type through the cached type loader, and the
                // instance is created with its parameterless constructor. An instance that does
                // not implement ISolutionDevice becomes null through the as-cast.
                Type commType = TypeLoader.GetTypeWithCache(CommunicableDUTDevice.CommunicationLibrary);
                if (commType != null)
                {
                    _CommInstance = Activator.CreateInstance(commType) as ISolutionDevice;                    
                }
            }
            catch (Exception e)
            {
                // Load and construction exceptions are logged and reported as false.
                Cal2Logger.Instance.Exception(e);
                return false;                
            }
            // The result is true when _CommInstance is non-null at this point.
            return _CommInstance != null;
        }

        /// <summary>
        /// 开启线程进行通讯校验
        /// </summary>
        private void VerifyCommunication()
        {
            // The worker thread is created through the dispatcher, while the blocking open and
            // probe run on a background thread so the UI stays responsive; this variant always
            // shows result messages.
            DispatcherInvoke(() =>
            {
                Thread t = new Thread(() =>
                {
                    VerifyCommunication(true);
                });
                t.IsBackground = true;
                t.Start();
            });
        }

        /// <summary>
        /// 通讯校验
        /// </summary>
        public void VerifyCommunication(bool showMessageBox)
        {
            // VerifyPassed goes back to null, meaning undecided, for the duration of the check.
            // The finally block clears VerifyingCommunication on every path, including the early
            // returns. If CreateCommInstance fails, VerifyPassed stays null and no message is
            // shown.
            VerifyPassed = null;
            VerifyingCommunication = true;
            try
            {
                if (CreateCommInstance())
                {
                    // The unknown device is reported as connected without opening any
                    // communication.
                    if (IsUnknownDevice)
                    {
                        VerifyPassed = true;
                        if (showMessageBox)
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                                "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                        return;
                    }
                    // When no communication line is set, a null configuration is passed to the
                    // device.
                    CommunicationConfiguration comConfig = CommunicationLine?.GetCommunicationConfiguration;
                    _CommInstance.InitializeCommunication(comConfig);
                    // A failed Open counts as not connected. After a successful Open, IsExist
                    // decides the result.
                    if (!_CommInstance.Open())
                    {
                        VerifyPassed = false;
                        if (showMessageBox)
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                                "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                        return;
                    }

                    // The connection opened here stays open for ReadingData to use; it is closed
                    // only by DisposeCommInstance.
                    if (_CommInstance.IsExist())
                    {
                        VerifyPassed = true;
                        if (showMessageBox)
                            ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                                "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                        return;
                    }

                    VerifyPassed = false;
                    if (showMessageBox)
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                            "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                    return;
                }
            }
            catch (Exception e)
            {
                // Any exception during verification is logged and counts as a failure, and a
                // distinct failure message is shown.
                VerifyPassed = false;
                Cal2Logger.Instance.Exception(e);
                if (showMessageBox)
                    ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE",
                        "LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
            }
            finally
            {
                VerifyingCommunication = false;
            }
        }

        /// <summary>
        /// 释放通讯实例资源
        /// </summary>
        public void DisposeCommInstance()
        {
            // The device is closed before it is disposed. Exceptions from either call are logged
            // and swallowed so callers such as StopReadingData can continue. The field itself
            // keeps its reference.
            try
            {
                if (_CommInstance != null)
                {
                    _CommInstance.Close();
                    _CommInstance.Dispose();
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// 开启线程进行数据采集值读取
        /// </summary>
        public void StarReadingData()
        {
            // A new thread is started only when none exists or the previous one has finished, so
            // repeated calls never run two polling loops. The flag is set before Start so the loop
            // sees it as true.
            if (_communicableDUTReadingThread == null || !_communicableDUTReadingThread.IsAlive)
            {
                _communicableDUTReadingThread = new Thread(ReadingData);
                _readingFlag = true;
                _communicableDUTReadingThread.IsBackground = true;
                _communicableDUTReadingThread.Start();
            }
        }

        /// <summary>
        /// 停止线程读取数据
        /// </summary>
        public void StopReadingData()
        {
            // Clearing the flag first lets a loop that is between reads stop at its next check.
            // The abort then interrupts a sleeping or blocked thread, which ReadingData absorbs by
            // catching ThreadAbortException. The device is released last, after reading has been
            // stopped.
            _readingFlag = false;

            _communicableDUTReadingThread?.Abort();

            DisposeCommInstance();
        }

        /// <summary>
        /// 初始化图表趋势线
        /// </summary>
        public void InitChartLine()
        {
            // Only dew point meters and humidity sensors get a line; for other types DataLine
            // keeps its current value. Each line gets a random colour drawn at width 1.
            if (UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER || UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
            {
                DataLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(DutName,
                new List<TimeAxisLineChartPoint>(),
                new Pen(new SolidColorBrush()
                {
                    Color = ColorHelper.RandomColor,
                    Opacity = 1
                }, 1));
                // Humidity sensor lines are assigned the chart name "HumidityLine".
                if (UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
                {
                    DataLine.ChartName = "HumidityLine";
                }
            }
        }

        /// <summary>
        /// 读取采集值实现函数
        /// </summary>
        private void ReadingData()
        {
            try
            {
                // Reading requires a device, a created communication instance and VerifyPassed
                // being exactly true; otherwise the thread ends at once. The chart time origin is
                // reset at each start.
                if (CommunicableDUTDevice != null && _CommInstance != null && VerifyPassed == true)
                {
                    ChartStartTime = DateTime.Now;
                    // For a dew point meter, both the dew point temperature and the relative
                    // humidity are polled. If the instance does not implement IDewpointMeter, the
                    // thread ends without reading.
                    if (UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)//露点仪
                    {
                        IsShowSecondValue = true;
                        if (_CommInstance is IDewpointMeter)
                        {
                            IDewpointMeter device = _CommInstance as IDewpointMeter;
                            do{
                                // A null reading updates nothing but still waits out the interval.
                                var dewDataInfo = device.GetDewDataInfo();
                                if (dewDataInfo != null)
                                {
                                    var temperature = dewDataInfo.DewPointTemperature;
                                    var humidity = dewDataInfo.RelativeHumidity;
                                    CurrentDewPointValue = temperature;
                                    CurrentHumidityValue = humidity;
                                    if (!double.IsNaN(temperature.Value))
                                    {
                                        // The value is formatted with the unit's temperature digit
                                        // count; for example, 5.1 with 2 digits gives "5.10".
                                        CurrentDataStr = temperature.Value.ToString($"F{UUTInfo.TemperatureDataDigits}");
                                        UnitStr = temperature.Unit.ToString();
                                    }
                                    else
                                    {
                                        CurrentDataStr = $"---";
                                        UnitStr = $"";
                                    }

                                    if (!double.IsNaN(humidity.Value))
                                    {
                                        // Humidity above 100 is capped at 100 before display;
                                        // humidity is formatted with the temperature digit count.
                                        if (humidity.Value > 100)
                                        {
                                            humidity.Value = 100;
                                        }
                                        SecondDataStr = humidity.Value.ToString($"F{UUTInfo.TemperatureDataDigits}");
                                        SecondUnitStr = humidity.Unit.ToString();
                                    }
                                    else
                                    {
                                        SecondDataStr = $"---";
                                        SecondUnitStr = $"";
                                    }

                                    // A chart point is attempted for every non-null reading,
                                    // including NaN ones.
                                    AddChartPoint();
                                }
                                // The body is a do-while, so one reading is always taken even if
                                // the flag was cleared just before the first check.
                                Thread.Sleep(1000); //线程休眠是为了减少CPU资源的使用,因为轮询读探头值速度非常快

                            } while (_readingFlag);
                                                        
                        }
                    }
                    else if (UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)//湿度棒
                    {
                        // For a humidity sensor, only humidity is polled, every two seconds, and
                        // only when the instance implements IHygroGauge.
                        IsShowSecondValue = false;
                        if (_CommInstance is IHygroGauge)
                        {
                            IHygroGauge device = _CommInstance as IHygroGauge;
                            do
                            {
                                //湿度值
                                CurrentHumidityValue = device.GetHumidity();
                                // Invalid readings leave the previous display strings in place and
                                // add no chart point.
                                if (CurrentHumidityValue!= null && !double.IsNaN(CurrentHumidityValue.Value))
                                {
                                    CurrentDataStr = CurrentHumidityValue.Value.ToString($"F{UUTInfo.HumidityDataDigits}");
                                    UnitStr = CurrentHumidityValue.Unit.ToString();

                                    AddChartPoint();
                                    IsNewData = true;
                                }

                                Thread.Sleep(2000); //线程休眠是为了减少CPU资源的使用,因为轮询读探头值速度非常快

                            } while (_readingFlag);
                        }
                    }
                }
            } catch (ThreadAbortException) {
            } catch (Exception ex) {
                Cal2Logger.Instance.Exception(ex);
            }
            
        }

        public TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> DataLine
        {
            get { return _DataLine; }
            set
            {
                SetPropertyValue(ref _DataLine, value, () => DataLine);
            }
        }

        private void AddChartPoint()
        {
            // Points are added only after reading has started and InitChartLine has created
            // DataLine.
            if (ChartStartTime != DateTime.MinValue)
            {
                if (DataLine != null)
                {
                    // Dew point meters plot the dew point temperature; humidity sensors plot the
                    // humidity.
                    if(UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                    {
                        if (CurrentDewPointValue != null)
                        {
                            DateTime dt = DateTime.Now;
                            TimeAxisLineChartPoint dataPoint = new TimeAxisLineChartPoint();
                            dataPoint.YValue = CurrentDewPointValue.Value;
                            dataPoint.TimeAt = dt;
                            // TimeLong is the time elapsed since the chart start; for example, a
                            // start at 10:00:00 and a reading at 10:00:05 give 5 seconds.
                            dataPoint.TimeLong = dt - ChartStartTime;
                            // The line is bound to the UI, so the label and the new point are
                            // applied on the dispatcher. The label joins the current value and
                            // unit strings, for example "12.35" and "°C". Exceptions are rethrown.
                            DispatcherInvoke(() => {
                                try
                                {
                                    DataLine.LastPointText = $"{CurrentDataStr}{UnitStr}";
                                    DataLine.AppendPoints(new List<TimeAxisLineChartPoint>() { dataPoint });
                                }
                                catch (Exception ex)
                                {
                                    throw;
                                }
                            });                        
                            lastPoint = dataPoint;
                        }
                    }
                    else if (UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
                    {
                        if (CurrentHumidityValue != null)
                        {
                            DateTime dt = DateTime.Now;
                            TimeAxisLineChartPoint dataPoint = new TimeAxisLineChartPoint();
                            dataPoint.YValue = CurrentHumidityValue.Value;
                            dataPoint.TimeAt = dt;
                            dataPoint.TimeLong = dt - ChartStartTime;                          
                            DispatcherInvoke(() => {
                                try
                                {
                                    DataLine.LastPointText = $"{CurrentDataStr}{UnitStr}";
                                    DataLine.AppendPoints(new List<TimeAxisLineChartPoint>() { dataPoint });
                                }
                                catch (Exception ex)
                                {
                                    throw;
                                }
                            });
                            lastPoint = dataPoint;
                        }
                    }
                }
                
            }
            
        }

        /// <summary>
        /// 初始化采集数据列表
        /// </summary>
        public void InitializeCollectDataList()
        {
            // The electrical display flag is reset first so each call recomputes it. Without unit
            // info, no collection list is built.
            IsShowElectricalValue = false;
            if (UUTInfo == null)
                return;
            if (UUTInfo is DewPointHygrometerInfo)
            {
                // Dew point hygrometers display humidity with the same digit count as temperature.
                UUTInfo.HumidityDataDigits = UUTInfo.TemperatureDataDigits;
            }
            // The list is sized by the profile's reading count and uses the unit's digit counts
            // together with the profile's set-point temperature and humidity units.
            CollectDataList = new TestCollectionDataMuster(CalTask.CalProfile.ReadingTimes,
                UUTInfo.TemperatureDataDigits, UUTInfo.HumidityDataDigits,
                Unit.Parse(CalTask.CalProfile.SetPointTemperatureUnit),
                Unit.Parse(CalTask.CalProfile.SetPointHumidityUnit));
            // Transmitters show electrical values for both output signals, in the units of their
            // temperature and humidity outputs.
            if (UUTInfo is TemperatureHumidityTransmitterInfo)
            {
                TemperatureHumidityTransmitterInfo transmitterInfo = UUTInfo as TemperatureHumidityTransmitterInfo;
                Unit temperatureSignalUnit = Unit.Parse(transmitterInfo.TemperatureOutputSignal.Unit);
                Unit humiditySignalUnit = Unit.Parse(transmitterInfo.HumidityOutputSignal.Unit);
                IsShowElectricalValue = true;
                CollectDataList.SetElectricalDisplay(temperatureSignalUnit, humiditySignalUnit);
            }
            // Humidity sensors of the sub type matched here show an electrical value for the
            // humidity output only.
            if (UUTInfo is HumiditySensorInfo && UUTInfo.SubUUTType.UUTTypeID == 60004001)
            {
                HumiditySensorInfo sensorInfo = UUTInfo as HumiditySensorInfo;
                Unit humiditySignalUnit = Unit.Parse(sensorInfo.HumidityOutputSignal.Unit);
                IsShowElectricalValue = true;
                CollectDataList.SetElectricalDisplay(humiditySignalUnit);
            }
        }

        /// <summary>
        /// 设置通道信息
        /// </summary>
        public void SetChannelInfo(DataAcquisitionChannelInfoBase channel)
        {
            // A null channel or one without a profile is ignored.
            if (channel != null && channel.ChannelProfile != null)
            {
                DataAcquisitionChannelAssociatedInsBase associatedInstrument = null;
                if (channel is DataAcquisitionSubChannelInfo)
                {
                    // A sub-channel takes its instrument from the sub-channel profile with the
                    // same channel number; a plain channel uses its profile's own instrument.
                    // Without an instrument, nothing is changed.
                    associatedInstrument = channel.ChannelProfile.SubChannelProfile?
                        .Where(t => t.ChannelNumber == channel.ChannelNumber)
                        .FirstOrDefault()?.AssociateInstrument;
                }
                else
                {
                    associatedInstrument = channel.ChannelProfile.AssociateInstrument;
                }
                if (associatedInstrument == null)
                    return;

                // The instrument index is read as the input type. UUTInfo.MeasuringGears must
                // contain a gear for that type, because its MeasuringGear is read directly and
                // becomes both the measuring item and the gear.
                ThermohygroInputType inputType = (ThermohygroInputType)associatedInstrument.InstrumentIndex;
                channel.MeasuringItem = channel.Gear = UUTInfo.MeasuringGears.FirstOrDefault(t => t.InputType == inputType).MeasuringGear;
                // The wire type comes from the transmitter or humidity sensor info. A value of 0
                // is replaced by 4.
                if (UUTInfo is TemperatureHumidityTransmitterInfo)
                    channel.RTDWireType = (UUTInfo as TemperatureHumidityTransmitterInfo).WireType.Value;
                else if (UUTInfo is HumiditySensorInfo)
                    channel.RTDWireType = (UUTInfo as HumiditySensorInfo).WireType.Value;
                if (channel.RTDWireType == 0)
                    channel.RTDWireType = 4;

                // A temperature input becomes the temperature channel and a humidity input becomes
                // the humidity channel, and each is tagged with the unit, the task name and the
                // unit types. Other input types get their gear and wire type but are not stored.
                if (inputType == ThermohygroInputType.T)
                {
                    TemperatureChannelInfo = channel;
                    TemperatureChannelInfo.Instrument = UUTInfo;
                    TemperatureChannelInfo.InstrumentInfo1 = TestProgramVM.CalibrationTask.TaskName;
                    TemperatureChannelInfo.UUTType = UUTInfo.UUTType;
                    TemperatureChannelInfo.SubUUTType = UUTInfo.SubUUTType;
                }
                else if (inputType == ThermohygroInputType.H)
                {
                    HumidityChannelInfo = channel;
                    HumidityChannelInfo.Instrument = UUTInfo;
                    HumidityChannelInfo.InstrumentInfo1 = TestProgramVM.CalibrationTask.TaskName;
                    HumidityChannelInfo.UUTType = UUTInfo.UUTType;
                    HumidityChannelInfo.SubUUTType = UUTInfo.SubUUTType;
                }
            }
        }

        /// <summary>
        /// 清除通道信息
        /// </summary>
        public void ClearChannelInfo()
        {
            // Clearing both channels makes VerifyChannelSetting fail for any unit that needs
            // configured channels.
            TemperatureChannelInfo = null;
            HumidityChannelInfo = null;
        }

        /// <summary>
        /// 校验通道设置是否完整
        /// </summary>
        public bool VerifyChannelSetting()
        {
            // Units that need no channel configuration always pass. Otherwise each required gear
            // needs the matching channel; for example, T and H gears with only a temperature
            // channel set give false.
            if (UUTInfo.IsNeedConfigChannel)
            {
                foreach (DUTRequiredChannelInfo requiredChannel in UUTInfo.MeasuringGears)
                {
                    if (requiredChannel.InputType == ThermohygroInputType.T && TemperatureChannelInfo == null)
                        return false;
                    if (requiredChannel.InputType == ThermohygroInputType.H && HumidityChannelInfo == null)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 打开被检仪器的校准数据
        /// </summary>
        public void OpenUUTData()
        {
            // Without a record that carries calibration info, only a no-data message is shown.
            if (CalRecord != null && CalRecord.CalibrationInfo != null)
            {
                // The task's data program name is resolved to a view model; if none is registered,
                // the method returns silently.
                string dataProgram = CalTask.CalConfiguration.DataProcessorDefinition.DataProgram;
                object viewModel;
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgram, out viewModel))
                    return;
                DataProgramViewModelBase dataProgramVM = viewModel as DataProgramViewModelBase;
                // Records already judged Pass or UnPass open with item selection editing disabled.
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ||
                    CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    dataProgramVM.IsEnableEditSelectItem = false;
                }
                dataProgramVM.CreateByCalibrationRecord(CalRecord);
                if (_uiVisualizer == null)
                {
                    _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                }
                // The record is loaded into the data program view model and shown as a dialog
                // owned by this panel's window.
                _uiVisualizer.ShowDialog(dataProgramVM.View, dataProgramVM, MyViewWindow);
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NO_CAL_DATA"));
            }
        }

        #region Properties

        /// <summary>
        /// Both commands are created in the constructor and run OpenUUTData and the threaded
        /// VerifyCommunication.
        /// </summary>
        public IDelegateCommand OpenUUTDataCommand { get; private set; }
        public IDelegateCommand VerifyCommunicationCommand { get; protected set; }

        private ThermohygrometerTestProgramViewModelBase _TestProgramVM;

        public ThermohygrometerTestProgramViewModelBase TestProgramVM
        {
            get { return _TestProgramVM; }
            set { SetPropertyValue(ref _TestProgramVM, value, () => TestProgramVM); }
        }

        private ThermohygrometerCalTask _CalTask;

        public ThermohygrometerCalTask CalTask
        {
            get { return _CalTask; }
            set { SetPropertyValue(ref _CalTask, value, "CalTask"); }
        }

        private ThermohygrometerDUTInfo _UUTInfo;

        public ThermohygrometerDUTInfo UUTInfo
        {
            get { return _UUTInfo; }
            set { SetPropertyValue(ref _UUTInfo, value, "UUTInfo"); }
        }

        private CalibrationRecord _CalRecord;

        public CalibrationRecord CalRecord
        {
            get { return _CalRecord; }
            set { SetPropertyValue(ref _CalRecord, value, "CalRecord"); }
        }

        private ThermohygrometerTestData _TestData;

        public ThermohygrometerTestData TestData
        {
            get { return _TestData; }
            set { SetPropertyValue(ref _TestData, value, "TestData"); }
        }

        private TestCollectionDataMuster _CollectDataList;

        public TestCollectionDataMuster CollectDataList
        {
            get { return _CollectDataList; }
            set { SetPropertyValue(ref _CollectDataList, value, "CollectDataList"); }
        }

        public Humidity CurrentHumidityValue
        {
            get { return _CurrentHumidityValue; }
            set { SetPropertyValue(ref _CurrentHumidityValue, value, () => CurrentHumidityValue); }
        }

        public Temperature CurrentDewPointValue
        {
            get { return _CurrentDewPointValue; }
            set { SetPropertyValue(ref _CurrentDewPointValue, value, () => CurrentDewPointValue); }
        }

        private bool _IsNeedConfigChannel = false;

        public bool IsNeedConfigChannel
        {
            get { return _IsNeedConfigChannel; }
            set { SetPropertyValue(ref _IsNeedConfigChannel, value, "IsNeedConfigChannel"); }
        }

        private string _CalRemark;

        public string CalRemark
        {
            get { return _CalRemark; }
            set { SetPropertyValue(ref _CalRemark, value, "CalRemark"); }
        }

        private DataAcquisitionChannelInfoBase _TemperatureChannelInfo;

        /// <summary>
        /// Set only through SetChannelInfo and ClearChannelInfo; VerifyChannelSetting checks it for
        /// temperature gears.
        /// </summary>
        public DataAcquisitionChannelInfoBase TemperatureChannelInfo
        {
            get { return _TemperatureChannelInfo; }
            protected set
            {
                SetPropertyValue(ref _TemperatureChannelInfo, value, () => TemperatureChannelInfo);
            }
        }

        private DataAcquisitionChannelInfoBase _HumidityChannelInfo;

        /// <summary>
        /// Set only through SetChannelInfo and ClearChannelInfo; VerifyChannelSetting checks it for
        /// humidity gears.
        /// </summary>
        public DataAcquisitionChannelInfoBase HumidityChannelInfo
        {
            get { return _HumidityChannelInfo; }
            protected set
            {
                SetPropertyValue(ref _HumidityChannelInfo, value, () => HumidityChannelInfo);
            }
        }

        private String _BindingChannelText;

        public String BindingChannelText
        {
            get { return _BindingChannelText; }
            set { SetPropertyValue(ref _BindingChannelText, value, "BindingChannelText"); }
        }

        private bool _IsShowElectricalValue = false;

        public bool IsShowElectricalValue
        {
            get { return _IsShowElectricalValue; }
            set { SetPropertyValue(ref _IsShowElectricalValue, value, "IsShowElectricalValue"); }
        }

        private bool _IsAutoCollectData = false;

        public bool IsAutoCollectData
        {
            // True for any assigned device whose primary key differs from the unknown device's,
            // and false when no device is set.
            get {
                if (CommunicableDUTDevice == null)
                    return false;
                if (CommunicableDUTDevice.PrimaryKey !=
                    MeteorologicalDeviceHelper.UnknownDevice.PrimaryKey)
                    return true;
                return false;
            }
        }


        #endregion

        #region 通讯校验

        private bool _VerifyingCommunication;

        /// <summary>
        /// True while VerifyCommunication is running, and cleared in its finally block.
        /// </summary>
        public bool VerifyingCommunication
        {
            get { return _VerifyingCommunication; }
            set { SetPropertyValue(ref _VerifyingCommunication, value, () => VerifyingCommunication); }
        }

        /// <summary>
        /// Three-state result: null while undecided or when no instance could be created, true when
        /// connected or when the device is unknown, and false otherwise. ReadingData proceeds only
        /// when it is true.
        /// </summary>
        private bool? _VerifyPassed;
        /// <summary>
        /// Shared between verification and the reading thread; it is replaced by CreateCommInstance
        /// and released by DisposeCommInstance.
        /// </summary>
        private ISolutionDevice _CommInstance;
        private Wpf.ModuleBase.Configuration.CommunicableDUTDeviceInfo _CommunicableDUTDevice;

        public bool? VerifyPassed
        {
            get { return _VerifyPassed; }
            set { SetPropertyValue(ref _VerifyPassed, value, () => VerifyPassed); }
        }

        #endregion        

    }

}
