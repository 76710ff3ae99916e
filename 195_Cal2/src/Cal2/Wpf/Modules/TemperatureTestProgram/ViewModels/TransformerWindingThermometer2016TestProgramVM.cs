/*
 * Runs the calibration of transformer winding thermometers, storing results in the 2016 test data
 * layout, on top of the shared temperature test-program view model. InitCollectData shapes the
 * collection grids for the current point as switch, thermal simulation or indicator rows. The
 * automatic cycle reads the reference and device channels, and the Write methods copy those
 * readings into the JBT8450_2016_TestData set-point records. Thermal simulation is paced by the
 * operator: ThermalSimulationPointCalibrationProcess creates a one-second timer and raises
 * IsThermalSimulation, which selects ThermalSimulationCollectDataProcess. That method waits for a
 * test current to be chosen, counts to the 9- and 45-minute marks, then waits for a write command
 * for each current. The UI and the worker thread coordinate only through shared flags such as
 * SetTestCurrentTipOpen, WriteTestData and IsSaveManualCollectData, so those flags must be set and
 * cleared in the order the loops expect.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

#endregion

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
    /// <summary>
    /// 变压器绕组测温装置校验作业视窗ViewModel
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_TransformerWindingThermometer2016TestProgramVM")]
    public class TransformerWindingThermometer2016TestProgramVM : TemperatureTestProgramViewModelBase
    {
        /// <summary>
        /// The value equals the name of the ThermalSimulationCollectDataProcess method below, and
        /// SinglePointCollectProcessMethodOfIndicator returns it while thermal simulation is
        /// active.
        /// </summary>
        public const string THERMAL_SIMULATION_COLLECT_DATA_PROCESS = "ThermalSimulationCollectDataProcess";

        /// <summary>
        /// Raised by ThermalSimulationPointCalibrationProcess and cleared in the finally block of
        /// ThermalSimulationCollectDataProcess; between those two points the thermal simulation
        /// collect method is the one selected.
        /// </summary>
        private bool _IsThermalSimulation = false;

        /// <summary>
        /// Always false for this device type, so the channel verification button stays hidden;
        /// IsNeedVerifyChannelSettings below also answers false.
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get { return false; }
        }

        /// <summary>
        /// 作业视窗
        /// </summary>
        public override string View
        {
            get { return "Cal2UI_TemperatureTestProgram_TWT_TestProgramUserControl"; }
        }

        /// <summary>
        /// 数据列表视窗
        /// </summary>
        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_TWT_TestProgramUserControl_ListView"; }
        }

        /// <summary>
        /// 是否为JBT8450-2005器身温度计
        /// </summary>
        public bool IsJBT8450_2005 { get { return false; } }

        /// <summary>
        /// 是否为热传真方式
        /// </summary>
        public bool IsThermalSimulation
        {
            get { return _IsThermalSimulation; }
            set
            {
                SetPropertyValue(ref _IsThermalSimulation, value, () => IsThermalSimulation);
            }
        }

        /// <summary>
        /// Receives the operator's chosen test current; its handler copies the chosen label into
        /// CurrentValue and releases the wait in InputCurrent.
        /// </summary>
        public IDelegateCommand SetTestCurrentCommand
        {
            get; private set;
        }
        /// <summary>
        /// Lets the operator jump the thermal simulation wait forward to the next 9- or 45-minute
        /// reading.
        /// </summary>
        public IDelegateCommand SpaceWaitTimeCommand
        {
            get; private set;
        }
        /// <summary>
        /// Sets WriteTestData, which the polling loop in ThermalSimulationCollectDataProcess waits
        /// for before saving the current point.
        /// </summary>
        public IDelegateCommand WriteTestDataCommand
        {
            get; private set;
        }
        /// <summary>
        /// One label per thermal simulation current, in the form "setpoint unit". InputCurrent
        /// appends the localized finished marker to an entry once its 45-minute reading is
        /// prompted, and IsAllPointCompleted reads those markers to decide whether to loop again.
        /// </summary>
        private ObservableCollection<string> _CurrentBinding = new ObservableCollection<string>();
        public ObservableCollection<string> CurrentBinding
        {
            get
            {
                return _CurrentBinding;
            }
            set
            {
                SetPropertyValue(ref _CurrentBinding, value, "CurrentBinding");
            }
        }
        /// <summary>
        /// Built with the same labels as CurrentBinding, but the finished marker is only ever
        /// appended to CurrentBinding here, so these keep the plain text.
        /// </summary>
        private ObservableCollection<string> _CurrentShow = new ObservableCollection<string>();
        public ObservableCollection<string> CurrentShow
        {
            get
            {
                return _CurrentShow;
            }
            set
            {
                SetPropertyValue(ref _CurrentShow, value, "CurrentShow");
            }
        }
        /// <summary>
        /// Rebuilt in InitCollectData with one false entry per CurrentBinding label, in label
        /// order.
        /// </summary>
        private ObservableCollection<bool> _IsCompleted;
        public ObservableCollection<bool> IsCompleted
        {
            get
            {
                return _IsCompleted;
            }
            set
            {
                SetPropertyValue(ref _IsCompleted, value, "IsCompleted");
            }
        }
        /// <summary>
        /// Handshake flag. The write command sets it and the collect loop polls it every 100 ms.
        /// Both the loop start and InputCurrent clear it, so a press made during the timed wait
        /// does not count as the write for that current.
        /// </summary>
        private bool _WriteTestData;
        public bool WriteTestData
        {
            get
            {
                return _WriteTestData;
            }
            set
            {
                SetPropertyValue(ref _WriteTestData, value, () => WriteTestData);
            }
        }
        /// <summary>
        /// Set after the 45-minute prompt to show the collection hint; cleared at each loop start
        /// and in the finally block.
        /// </summary>
        private bool _CollectionDataTip;
        public bool CollectionDataTip
        {
            get
            {
                return _CollectionDataTip;
            }
            set
            {
                SetPropertyValue(ref _CollectionDataTip, value, () => CollectionDataTip);
            }
        }
        /// <summary>
        /// True when the time-constant item of the first device panel's test data is being
        /// calibrated. Each current then gets a 9-minute and a 45-minute reading, which doubles the
        /// collection slots and adds the 9-minute wait.
        /// </summary>
        private bool _IsShowSetPointData9Min;
        public bool IsShowSetPointData9Min
        {
            get
            {
                return _IsShowSetPointData9Min;
            }
            set
            {
                SetPropertyValue(ref _IsShowSetPointData9Min, value, () => IsShowSetPointData9Min);
            }
        }
        /// <summary>
        /// Opened by InputCurrent when the timed wait begins and closed again only in the finally
        /// block of ThermalSimulationCollectDataProcess.
        /// </summary>
        private bool _BtnSpaceOpen;
        public bool BtnSpaceOpen
        {
            get
            {
                return _BtnSpaceOpen;
            }
            set
            {
                SetPropertyValue(ref _BtnSpaceOpen, value, () => BtnSpaceOpen);
            }
        }
        /// <summary>
        /// InputCurrent sets it and spins until SetTestCurrent clears it, so the timed wait starts
        /// only once a current has been chosen.
        /// </summary>
        private bool _SetTestCurrentTipOpen = false;
        public bool SetTestCurrentTipOpen
        {
            get
            {
                return _SetTestCurrentTipOpen;
            }
            set
            {
                SetPropertyValue(ref _SetTestCurrentTipOpen, value, () => SetTestCurrentTipOpen);
            }
        }

        /// <summary>
        /// Thermal simulation takes precedence over the recognizer choice; otherwise the recognizer
        /// or the auto/manual indicator process name is returned.
        /// </summary>
        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                if (IsThermalSimulation)
                {
                    return THERMAL_SIMULATION_COLLECT_DATA_PROCESS;
                }

                if (EnableInstrumentRecognizer)
                {
                    return "RecognizerCollectDataProcessOfIndicator";
                }
                else
                {
                    return "AutoManualCollectDataProcessOfIndicator";
                }
            }
        }

        /// <summary>
        /// Matches the casts to JBT8450_2016_TestData made in InitCollectData and the Write
        /// methods.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JBT8450_2016_TestData); }
        }

        /// <summary>
        /// Elapsed wait time. InputCurrent resets it to zero after the current is chosen, each
        /// timer tick adds one second, and SpaceWaitTime moves it forward.
        /// </summary>
        private TimeSpan _WaitingTimeSpan = new TimeSpan(0, 0, 0);
        public TimeSpan WaitingTimeSpan
        {
            get { return _WaitingTimeSpan; }
            set { SetPropertyValue(ref _WaitingTimeSpan, value, () => WaitingTimeSpan); }
        }

        /// <summary>
        /// "---" is the placeholder shown until a current is chosen, and the finally block of the
        /// collect loop restores it.
        /// </summary>
        private string _CurrentValue = "---";
        public string CurrentValue
        {
            get { return _CurrentValue; }
            set { SetPropertyValue(ref _CurrentValue, value, () => CurrentValue); }
        }

        /// <summary>
        /// The base commands are created first, then the three thermal simulation commands are
        /// bound to their handlers.
        /// </summary>
        protected override void InitializeCommand()
        {
            base.InitializeCommand();
            SpaceWaitTimeCommand = new DelegateCommand(SpaceWaitTime);
            WriteTestDataCommand = new DelegateCommand(WriteData);
            SetTestCurrentCommand = new DelegateCommand(SetTestCurrent);
        }

        /// <summary>
        /// 初始化数据采集类
        /// </summary>
        /// <param name="point"></param>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            // Reads the first device panel only, so at least one panel must exist and its TestData
            // must be JBT8450_2016_TestData. Any status other than NotCalibration turns on the
            // 9-minute readings.
            IsShowSetPointData9Min = (((JBT8450_2016_TestData)DUTTestPanelList[0].TestData).TestItemOfThermalSimulation.TestItemOfTimeConstant).TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration;

            // The grids are bound to the view, so they are rebuilt on the UI thread through
            // DispatcherInvoke.
            DispatcherInvoke(() =>
            {
                // All is used only to visit every panel, since each lambda returns true. Each
                // reference panel first gets one slot per cycle, and the thermal simulation branch
                // below replaces this.
                StdTestPanelList.All(t =>
                {
                    t.CollectDataList = new CollectionDataMuster(t, CurrentCalibrationItem.Cycles);
                    return true;
                });

                if (point is TemperatureSwitchCalPointInfo)
                {
                    // Switch points: each device grid is refilled with one switch row per cycle,
                    // numbered 1 to Cycles, and the switch state is reset to Unknown with no
                    // action seen.
                    DUTTestPanelList.All(t =>
                    {
                        t.CollectDataList.Clear();
                        for (int i = 0; i < CurrentCalibrationItem.Cycles; i++)
                        {
                            t.CollectDataList.Add(new CollectionDataSwitch(t, i + 1));
                        }
                        t.SwitchValue = new CollectionDataBase(t, 1);
                        t.CollectDataList.DataCount = CurrentCalibrationItem.Cycles;
                        t.IsSwitchAction = false;
                        t.SwitchStatus = SwitchStatus.Unknown;
                        return true;
                    });
                }
                else if (CurrentCalibrationItem is ThermalSimulationCalibrationItem && point is ThermalSimulationCalPointInfo)
                {
                    // The labels come from each current point's set point followed by its unit
                    // display. CurrentBinding, IsCompleted and CurrentShow are replaced with new
                    // collections, so no entries from an earlier point remain.
                    var currentItem = CurrentCalibrationItem as ThermalSimulationCalibrationItem;
                    CurrentBinding = new ObservableCollection<string>();
                    IsCompleted = new ObservableCollection<bool>();
                    CurrentShow = new ObservableCollection<string>();

                    foreach (var i in currentItem.CurrentPoints)
                    {
                        CurrentBinding.Add(i.SetPoint.ToString() + " " + i.Point.Unit.Display);
                        CurrentShow.Add(i.SetPoint.ToString() + " " + i.Point.Unit.Display);
                    }

                    foreach (var n in CurrentBinding)
                    {
                        IsCompleted.Add(false);
                    }

                    // Each panel gets one slot per current, or two when 9-minute readings are on.
                    // For three currents that is 3 slots, or 6 slots laid out as
                    // 9-minute/45-minute pairs.
                    foreach (var m in StdTestPanelList)
                    {
                        if (IsShowSetPointData9Min == false)
                        {
                            m.CollectDataList = new CollectionDataMuster(m, CurrentBinding.Count);
                        }
                        else
                        {
                            m.CollectDataList = new CollectionDataMuster(m, CurrentBinding.Count * 2);
                        }
                    }

                    // Device panels get the same layout as the reference panels, so slot indices
                    // line up when WriteCurrentSetPointDataToTestData pairs them.
                    foreach (var add in DUTTestPanelList)
                    {
                        if (IsShowSetPointData9Min == false)
                        {
                            add.CollectDataList = new CollectionDataMuster(add, CurrentBinding.Count);
                        }
                        else
                        {
                            add.CollectDataList = new CollectionDataMuster(add, CurrentBinding.Count * 2);
                        }
                    }
                }
                else
                {
                    // Indicator points: each device panel is shaped by whether it reads several
                    // multiplexed signals or a single one.
                    foreach (var uutPanel in DUTTestPanelList)
                    {
                        if (uutPanel.IsEnableMultichannel)
                        {
                            // The multichannel grid has rows keyed by each multiplexed signal ID
                            // for each cycle.
                            var thermometerIDList = ((uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList.Select(t => t.ID)).ToList();

                            uutPanel.CollectDataList = new CollectionDataMuster(uutPanel, thermometerIDList, CurrentCalibrationItem.Cycles);

                            // Only rows of the first multiplexed signal keep the temperature
                            // column; the others show just their electrical reading. The ID read
                            // here needs a non-empty signal list.
                            var electricalValueUUTID = (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList.FirstOrDefault().ID;

                            // Each row whose ID matches a signal gets that signal's function code
                            // in its description and that signal's unit binding. Rows of
                            // thermometer-type signals lose the collection button.
                            foreach (var signalInfo in (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList)
                            {
                                foreach (var collectionData in uutPanel.CollectDataList)
                                {
                                    if (collectionData.ID == signalInfo.ID)
                                    {
                                        collectionData.Description = string.Format("{0} {1}", LanguageHelper.Instance.GetString("LANG_UUT_TELETRANSMISSIONSIGNAL"), signalInfo.FunctionCode);
                                        collectionData.ElectricalValueUnitBinding = signalInfo.UnitBinding;
                                    }

                                    if (signalInfo.SignalType == TeletransmissionSignalType.Thermometer && collectionData.ID == signalInfo.ID)
                                    {
                                        collectionData.IsShowCollectionButton = false;
                                    }

                                    if (collectionData.ID != electricalValueUUTID)
                                    {
                                        collectionData.IsShowTemperatureData = false;
                                    }

                                    // When the device needs an estimated reading, every row's
                                    // temperature is set to the point's bound temperature. This
                                    // runs for each signal/row pair and writes the same value each
                                    // time.
                                    if (uutPanel.UUTInfo.IsNeedEstimateReading)
                                    {
                                        uutPanel.CollectDataList.ForEach(t => { t.TemperatureValue = point.BindingCalPointTemperature; });
                                    }
                                }
                            }

                            // Thermometer-type signals are visited again to hide the collection
                            // button on the first row carrying their ID.
                            var thermometerList = ((uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.MultiplexedSignalInfoList.Where(t => t.SignalType == TeletransmissionSignalType.Thermometer)).Select(t => t.ID).ToList();
                            foreach (var thermometerID in thermometerList)
                            {
                                var line = uutPanel.CollectDataList.Where(t => t.ID == thermometerID).FirstOrDefault();
                                if (line != null)
                                {
                                    var index = uutPanel.CollectDataList.IndexOf(line);
                                    uutPanel.CollectDataList[index].IsShowCollectionButton = false;
                                }
                            }
                        }
                        else
                        {
                            // Single-signal panel: one row per cycle, all sharing the signal's
                            // description and teletransmission unit.
                            uutPanel.CollectDataList = new CollectionDataMuster(uutPanel, CurrentCalibrationItem.Cycles);

                            var description = string.Format("{0} {1}", LanguageHelper.Instance.GetString("LANG_UUT_TELETRANSMISSIONSIGNAL"), (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.FunctionCode);
                            var unitBinding = (uutPanel.UUTInfo as TransformerWindingThermometerInfo).TeletransmissionSignalUnit;
                            var signalInfo = (uutPanel.UUTInfo as TransformerWindingThermometerInfo).SignalInfo;
                            uutPanel.CollectDataList.ForEach(t =>
                            {
                                if (signalInfo.SignalType == TeletransmissionSignalType.Thermometer) t.IsShowCollectionButton = false;
                                t.Description = description;
                                t.ElectricalValueUnitBinding = unitBinding;
                                if (uutPanel.UUTInfo.IsNeedEstimateReading)
                                {
                                    t.TemperatureValue = point.BindingCalPointTemperature;
                                }
                            });
                        }
                    }
                }

                // Only the first Indicator item of the profile is looked up, and its enable flag
                // is not checked here.
                var tempItem = CalibrationTask.CalProfile.TestItems.Where(t => t.Type == TemperatureCalibrationItemType.Indicator).FirstOrDefault();
                if (tempItem != null)
                {
                    // With an indicator item, panels with teletransmission enabled and a
                    // non-thermometer signal are marked for automatic reading of device data.
                    DUTTestPanelList.All(t =>
                    {
                        if ((t.UUTInfo as TransformerWindingThermometerInfo).IsEnabledTeletransmissionSignal && (t.UUTInfo as TransformerWindingThermometerInfo).SignalInfo.SignalType != TeletransmissionSignalType.Thermometer)
                        {
                            t.SupportAutoReadingDutData = true;
                        }
                        return true;
                    });
                }
                else
                {
                    // Without an indicator item, the teletransmission test item is unchecked on
                    // every panel.
                    DUTTestPanelList.All(t =>
                    {
                        (t.TestData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck = false;
                        return true;
                    });
                }
            });
        }

        /// <summary>
        /// 强制采集数据，如手动设置点校正时采集记录
        /// </summary>
        public override void ForceCollectData()
        {
            // The branches are checked in this order: over-temperature, cooling, then the
            // set-point process. Each branch shows at most one confirmation and returns, and both
            // Yes and OK count as confirmation.
            if (!RunningOverTemperatureTest)
            {
                if (!RunningCooling)
                {
                    // Outside the ControllingTemperature, CoolTargetTemperature and
                    // ThermalSimulationCollecting phases, the operator is asked to skip
                    // temperature control. On confirmation the program moves to CollectingData
                    // with the process at ControllingTemperature.
                    if (CurrentPointCalibrateProcess != SetPointCalibrateProcess.ControllingTemperature && CurrentPointCalibrateProcess != SetPointCalibrateProcess.CoolTargetTemperature && CurrentPointCalibrateProcess != SetPointCalibrateProcess.ThermalSimulationCollecting)
                    {
                        var ret = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SKIP_TEMPERATURE_CONTROL_CAL_MSG"), MessageBoxResult.Yes, vitalTipCountDownSecond);
                        if (ret == MessageBoxResult.Yes || ret == MessageBoxResult.OK)
                        {
                            ProgramStatus = TemperatureTestProgramStatus.CollectingData;
                            CurrentPointCalibrateProcess = SetPointCalibrateProcess.ControllingTemperature;
                        }
                        return;
                    }
                    else
                    {
                        // Already in one of those phases: thermal simulation jumps the wait
                        // forward through SpaceWaitTime, and other items open the data collection
                        // panel.
                        if (CurrentCalibrationItem.Type != TemperatureCalibrationItemType.ThermalSimulation)
                            IsOpenDataCollectionPanel = true;
                        else
                            SpaceWaitTime(null);
                        return;
                    }
                }
                else//跳过降温过冲测试时
                {
                    // Skipping the cooling overshoot test moves the process to CoolingTask.
                    var ret = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIRM_SKIP_COOLING_TEST"), MessageBoxResult.Yes, vitalTipCountDownSecond);
                    if (ret == MessageBoxResult.Yes || ret == MessageBoxResult.OK)
                    {
                        CurrentPointCalibrateProcess = SetPointCalibrateProcess.CoolingTask;
                    }
                    return;
                }
            }
            else//跳过过温
            {
                // Skipping the over-temperature test moves the process to OverTemperatureTask.
                var ret = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIRM_SKIP_OVERTEMPERATURE_TEST"), MessageBoxResult.Yes, vitalTipCountDownSecond);
                if (ret == MessageBoxResult.Yes || ret == MessageBoxResult.OK)
                {
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.OverTemperatureTask;
                }
                return;
            }
        }

        /// <summary>
        /// 控制温度计过程
        /// </summary>
        /// <param name="point"></param>
        public SetPointCalibrationReturnType ThermalSimulationPointCalibrationProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            // Each call creates a new one-second timer and replaces the field. InputCurrent starts
            // it and the finally block of ThermalSimulationCollectDataProcess closes it, so this
            // method has to run before that one.
            countDownTimerThread = new System.Timers.Timer(1000);
            countDownTimerThread.Elapsed += new System.Timers.ElapsedEventHandler(TimerThread_Elapsed_CountUp);

            // Set before delegating, so any read of SinglePointCollectProcessMethodOfIndicator
            // during IndicatorPointCalibrationProcess returns the thermal simulation name.
            IsThermalSimulation = true;

            // The shared indicator set-point process does the rest, and its result is returned
            // unchanged.
            return IndicatorPointCalibrationProcess(point);
        }

        /// <summary>
        /// Shared by ThermalSimulationPointCalibrationProcess, InputCurrent and the finally block
        /// of ThermalSimulationCollectDataProcess.
        /// </summary>
        protected System.Timers.Timer countDownTimerThread;

        /// <summary>
        /// Counts up, not down. System.Timers.Timer raises Elapsed on a thread-pool thread, and
        /// with the 1000 ms interval each tick adds one second to WaitingTimeSpan.
        /// </summary>
        private void TimerThread_Elapsed_CountUp(object sender, ElapsedEventArgs e)
        {
            WaitingTimeSpan += new TimeSpan(0, 0, 1);
        }

        /// <summary>
        /// Jumps only forward, and only once counting has started. With 45-minute readings only, 12
        /// minutes becomes 45. With 9-minute readings, 3 minutes becomes 9 (the second check then
        /// sees exactly 9 and does nothing), and 20 minutes becomes 45. Zero, exactly 9, and 45 or
        /// more are left as they are.
        /// </summary>
        private void SpaceWaitTime(object obj)
        {
            if (IsShowSetPointData9Min == false)
            {
                if (WaitingTimeSpan.TotalMinutes > 0 && WaitingTimeSpan.TotalMinutes < 45)
                {
                    WaitingTimeSpan = new TimeSpan(0, 45, 0);
                }
            }
            else
            {
                if (WaitingTimeSpan.TotalMinutes > 0 && WaitingTimeSpan.TotalMinutes < 9)
                {
                    WaitingTimeSpan = new TimeSpan(0, 9, 0);
                }

                if (WaitingTimeSpan.TotalMinutes > 9 && WaitingTimeSpan.TotalMinutes < 45)
                {
                    WaitingTimeSpan = new TimeSpan(0, 45, 0);
                }
            }
        }

        /// <summary>
        /// The save itself happens on the collect thread, which polls this flag.
        /// </summary>
        private void WriteData(object obj)
        {
            WriteTestData = true;
        }

        /// <summary>
        /// Takes the chosen label as the command parameter. A label taken from CurrentBinding may
        /// already carry the finished marker, which is removed together with its leading space so
        /// that CurrentValue holds the plain label.
        /// </summary>
        private void SetTestCurrent(object obj)
        {
            var str = obj as string;

            if (str.Contains(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED")))
            {
                CurrentValue = str.Replace(" " + LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED"), "");
            }
            else
            {
                CurrentValue = str;
            }

            // Clearing this ends the spin in InputCurrent, so it has to come after CurrentValue is
            // set.
            SetTestCurrentTipOpen = false;
        }

        public void ThermalSimulationCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            // Switches to the second list tab and enables manual collection.
            // IsSaveManualCollectData is cleared so that only a save made during this run can end
            // it.
            SelectedListViewTabIndex = 1;
            EnableManualCollectData = true;
            IsSaveManualCollectData = false;

            // Other point types return here, before the try, so the finally reset below does not
            // run for them.
            var thermalSimulationPoint = point as ThermalSimulationCalPointInfo;
            if (thermalSimulationPoint == null)
                return;

            try
            {
                // One pass per current: InputCurrent runs the timed waits, then the inner loop
                // polls every 100 ms until the operator writes the data or IsSaveManualCollectData
                // is raised.
                do
                {
                    CollectionDataTip = false;
                    WriteTestData = false;

                    InputCurrent();

                    Thread.Sleep(100);

                    while (true)
                    {
                        if (IsSaveManualCollectData)
                        {
                            break;
                        }

                        // The write is accepted only while the task may continue.
                        // SaveCurrentPointData is called once for that pass, then the inner loop
                        // ends.
                        if (IsContinueRunningTask() && WriteTestData)
                        {
                            SaveCurrentPointData();
                            Thread.Sleep(100);
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            continue;
                        }
                    }

                    // A raised IsSaveManualCollectData ends the outer loop too. Otherwise the loop
                    // repeats while IsAllPointCompleted finds a label without the finished marker.
                    if (IsSaveManualCollectData)
                    {
                        break;
                    }
                } while (IsAllPointCompleted());
            }
            finally
            {
                // Runs on every exit, including exceptions. The timer is closed, every flag and
                // display value returns to its start state, and the process is set to
                // ThermalSimulationCollecting, which ForceCollectData treats as a data collection
                // phase.
                countDownTimerThread.Close();
                WaitingTimeSpan = new TimeSpan(0, 0, 0);
                CurrentValue = "---";
                BtnSpaceOpen = false;
                CollectionDataTip = false;
                WriteTestData = false;
                EnableManualCollectData = false;
                IsSaveManualCollectData = false;
                SetTestCurrentTipOpen = false;
                IsThermalSimulation = false;
                CurrentPointCalibrateProcess = SetPointCalibrateProcess.ThermalSimulationCollecting;
            }
        }

        /// <summary>
        /// Returns true as soon as one label lacks the localized finished marker, and false when
        /// every label has it or the list is empty; the do-while in
        /// ThermalSimulationCollectDataProcess repeats on true. Example: with two labels of which
        /// only the first carries the marker, the result is true.
        /// </summary>
        private bool IsAllPointCompleted()
        {
            foreach (var name in CurrentBinding)
            {
                if (!name.Contains(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED")))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows the space button and the current tip, then spins without sleeping until
        /// SetTestCurrent clears the tip flag.
        /// </summary>
        private void InputCurrent()
        {
            BtnSpaceOpen = true;
            SetTestCurrentTipOpen = true;

            Thread.Sleep(100);
            while (SetTestCurrentTipOpen)
            {
            }

            // The count restarts at zero only after the current is chosen, so the 9- and 45-minute
            // marks are measured from that moment.
            WaitingTimeSpan = new TimeSpan(0, 0, 0);
            Thread.Sleep(100);

            // With 9-minute readings, the timer is started and the loop runs until 9 minutes have
            // passed or a save ends the run. Calling Start on a running timer leaves it running.
            if (IsShowSetPointData9Min)
            {
                do
                {
                    countDownTimerThread.Start();

                    if (IsSaveManualCollectData)
                    {
                        break;
                    }
                }
                while (WaitingTimeSpan.TotalMinutes < 9);

                // The timer is not stopped here, so the count keeps going through the 9-minute
                // prompt toward 45 minutes.
                if (!IsSaveManualCollectData)
                {
                    ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_READTESTVALUE9"));
                    Thread.Sleep(100);
                }
            }

            // The 45-minute wait continues from the current count, so after a 9-minute reading it
            // covers the remaining 36 minutes. SpaceWaitTime can shorten it.
            do
            {
                countDownTimerThread.Start();

                if (IsSaveManualCollectData)
                {
                    break;
                }
            }
            while (WaitingTimeSpan.TotalMinutes < 45);

            // The timer stops at 45 minutes or on save, and the count is kept until the next
            // InputCurrent resets it.
            countDownTimerThread.Stop();

            // After the 45-minute prompt, the label equal to CurrentValue gets the finished marker
            // on the UI thread unless it already has one. This is what eventually lets
            // IsAllPointCompleted return false.
            if (!IsSaveManualCollectData)
            {
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_READTESTVALUE45"));
                CollectionDataTip = true;
                WriteTestData = false;

                DispatcherInvoke(() =>
                {
                    for (int i = 0; i < CurrentBinding.Count; i++)
                    {
                        if (CurrentValue == CurrentBinding[i] && !CurrentValue.Contains(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED")))
                        {
                            CurrentBinding[i] = CurrentBinding[i] + " " + LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 是否需要写入点通道配置单数据
        /// </summary>
        /// <returns></returns>
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            // Answers false for every point, so no point channel sheet is requested.
            return false;
        }

        /// <summary>
        /// Copies one device panel's collected readings into the set-point record of the current
        /// calibration item, then records them with SetCalRecordData. A panel whose test data is of
        /// another type is skipped.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var testData = dutPanel.TestData as JBT8450_2016_TestData;
            if (testData == null)
                return;

            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                // Each branch finds the record by the point's InnerID. If it is missing, the item
                // is synchronized with the task profile once and the lookup is repeated; a record
                // still missing after that returns without calling SetCalRecordData.
                var currentSetpointData = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                if (currentSetpointData == null)
                {
                    testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    currentSetpointData = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                }

                // CurrentGroupIndex is one-based: group 2 needs at least two round-trip entries
                // and uses index 1. Fewer entries skip both the write and SetCalRecordData.
                if (currentSetpointData == null || currentSetpointData.RoundTripSetPointData == null || currentSetpointData.RoundTripSetPointData.Count < CurrentGroupIndex)
                    return;

                var trimpData = currentSetpointData.RoundTripSetPointData[CurrentGroupIndex - 1];

                // The built indicator data is shown as the panel's current set-point data and also
                // written into the round-trip entry.
                var indicatorSetPointData = BuildSetPointIndicatorData(trimpData, dutPanel);
                //设定点数据
                dutPanel.CurrentSetPointData = indicatorSetPointData;

                //写入本次采集数据
                SetIndicatorPointData(trimpData, indicatorSetPointData);
            }
            else if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
            {
                var setpointData = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                if (setpointData == null)
                {
                    testData.TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    setpointData = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                }

                if (setpointData == null)
                    return;

                //将标准数据写入报告
                WriteReferenceInfoToSetPointData(setpointData);

                // In automatic switch mode only this group's entry is filled, from the panel's
                // switch temperature: High for ascending runs, Low for descending runs.
                if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                {
                    if (IsAscCalibration)
                    {
                        setpointData.HighSwitchingValue[CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                    else
                    {
                        setpointData.LowSwitchingValue[CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                }
                else
                {
                    // In manual switch mode every switch row fills both sides at its own index.
                    // The rows must be CollectionDataSwitch, as InitCollectData builds them for
                    // switch points.
                    for (int i = 0; i < dutPanel.CollectDataList.Count; i++)
                    {
                        setpointData.HighSwitchingValue[i].Value = (double)((CollectionDataSwitch)dutPanel.CollectDataList[i]).AscSwitchValue.Value;
                        setpointData.LowSwitchingValue[i].Value = (double)((CollectionDataSwitch)dutPanel.CollectDataList[i]).DescSwitchValue.Value;
                    }
                }

                dutPanel.CurrentSetPointData = setpointData;
            }
            else if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.ThermalSimulation)
            {
                var setpointData = testData.TestItemOfThermalSimulation.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                if (setpointData == null)
                {
                    testData.TestItemOfThermalSimulation.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    setpointData = testData.TestItemOfThermalSimulation.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
                }

                if (setpointData == null)
                    return;

                //将标准数据写入报告
                WriteReferenceInfoToSetPointData(setpointData);

                // Readings are copied only when there is exactly one reference panel. Current i
                // uses slot i, or slots 2i and 2i+1 for the 9- and 45-minute readings when those
                // are on, so current 1 reads slots 2 and 3.
                if (StdTestPanelList.Count == 1)
                {
                    for (int i = 0; i < CurrentBinding.Count; i++)
                    {
                        if (IsShowSetPointData9Min == false)
                        {
                            setpointData.CurrentSetPointData[i].SubSetPointData45Mins.RefTemperatureData[0].Value = Convert.ToDouble(StdTestPanelList[0].CollectDataList[i].TemperatureValueString);
                            setpointData.CurrentSetPointData[i].SubSetPointData45Mins.UUTData[0].Value = Convert.ToDouble(dutPanel.CollectDataList[i].TemperatureValueString);
                        }
                        else
                        {
                            setpointData.CurrentSetPointData[i].SubSetPointData9Mins.RefTemperatureData[0].Value = Convert.ToDouble(StdTestPanelList[0].CollectDataList[2 * i].TemperatureValueString);
                            setpointData.CurrentSetPointData[i].SubSetPointData45Mins.RefTemperatureData[0].Value = Convert.ToDouble(StdTestPanelList[0].CollectDataList[2 * i + 1].TemperatureValueString);
                            setpointData.CurrentSetPointData[i].SubSetPointData9Mins.UUTData[0].Value = Convert.ToDouble(dutPanel.CollectDataList[2 * i].TemperatureValueString);
                            setpointData.CurrentSetPointData[i].SubSetPointData45Mins.UUTData[0].Value = Convert.ToDouble(dutPanel.CollectDataList[2 * i + 1].TemperatureValueString);
                        }
                    }
                }

                dutPanel.CurrentSetPointData = setpointData;
            }

            // Runs for every item type that reaches this point, including types that have no
            // branch above.
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Fills an indicator set-point record from the panel's rows. Other record types, a null
        /// panel or a missing grid leave the record untouched.
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var transformerWindingSetPointData = spData as TransformerWindingThermometer2016SetPointData;
            if (transformerWindingSetPointData == null || dutPanel == null || dutPanel.CollectDataList == null)
                return;

            if (dutPanel.IsEnableMultichannel)
            {
                // Multichannel: for zero-based cycle c, the first row with CollectionIndex c+1
                // supplies the device temperature, rounded by the device resolution with 0.1
                // passed as the second argument.
                for (var cycleIndex = 0; cycleIndex < CurrentCalibrationItem.Cycles; cycleIndex++)
                {
                    var line = dutPanel.CollectDataList.Where(t => t.CollectionIndex == cycleIndex + 1).FirstOrDefault();
                    if (line != null)
                    {
                        if (line.TemperatureValue != null)
                            transformerWindingSetPointData.UUTData[cycleIndex].Value = line.TemperatureValue.Value.RoundDoubleDataByResolution(dutPanel.UUTInfo.Resolution, 0.1);
                    }

                    // Each signal record then takes the electrical reading of the row that has the
                    // same cycle index and that signal's ID.
                    foreach (var signalSetPointData in transformerWindingSetPointData.SignalSetPointDataList)
                    {
                        line = dutPanel.CollectDataList.Where(t => t.CollectionIndex == cycleIndex + 1 && t.ID == signalSetPointData.ID).FirstOrDefault();
                        if (line != null)
                        {
                            if (line.ElectricalValue != null)
                                signalSetPointData.TeletransmissionSignalRawData[cycleIndex].Value = line.ElectricalValue.Value;
                        }
                    }
                }
            }
            else
            {
                // Single channel: rows are taken by position up to DataCount, so row k fills cycle
                // k of both the temperature array and the raw signal array.
                for (var cycleIndex = 0; cycleIndex < dutPanel.CollectDataList.DataCount; cycleIndex++)
                {
                    var collectionData = dutPanel.CollectDataList[cycleIndex];
                    if (collectionData != null)
                    {
                        if (collectionData.TemperatureValue != null)
                            transformerWindingSetPointData.UUTData[cycleIndex].Value = collectionData.TemperatureValue.Value.RoundDoubleDataByResolution(dutPanel.UUTInfo.Resolution, 0.1);
                        if (collectionData.ElectricalValue != null)
                            transformerWindingSetPointData.TeletransmissionSignalRawData[cycleIndex].Value = collectionData.ElectricalValue.Value;
                    }
                }
            }
        }

        /// <summary>
        /// 是否需要配置DUT点通道配置单
        /// </summary>
        /// <returns></returns>
        public override bool IsNeedConfigurationDUTChannel(GeneralTemperatureTaskCalPointInfo currentPoint, TemperatureUUTInfo uutInfo)
        {
            // The device's own flag decides first. Otherwise only enabled items that contain this
            // point are considered, in profile order.
            if (uutInfo.IsNeedConfigChannel)
                return true;

            foreach (var item in CalibrationTask.CalProfile.TestItems)
            {
                if (!item.IsEnable || item.Points.FirstOrDefault(p => p.InnerID == currentPoint.InnerID) == null)
                    continue;

                // Switch items need channel configuration when any set-point configuration entry
                // lists this device's UUTID.
                if (item.Type == TemperatureCalibrationItemType.Switch || item.Type == TemperatureCalibrationItemType.Switch)
                {
                    if (item.SetPointConfigDicts != null && item.SetPointConfigDicts.Values != null &&
                        item.SetPointConfigDicts.Values.Any(p => p.Contains(uutInfo.UUTID)))
                        return true;
                }
                else if (item.Type == TemperatureCalibrationItemType.Indicator)
                {
                    // An enabled Indicator item containing the point ends the search. The result
                    // is true only when teletransmission is enabled and the signal can be read
                    // electrically.
                    if (CalibrationTask.CalProfile.TestItems.Any(tt =>
                            tt.Type == TemperatureCalibrationItemType.Indicator &&
                                tt.IsEnable))
                    {
                        var windingInfo = uutInfo as TransformerWindingThermometerInfo;
                        // Thermometer signals give false, multiplexed signals need at least one
                        // non-thermometer member, and any other signal type counts as readable.
                        // The & evaluates both sides but gives the same result as a logical AND.
                        var hasSignal = windingInfo.SignalInfo.SignalType == TeletransmissionSignalType.Thermometer ? false :
                            windingInfo.SignalInfo.SignalType == TeletransmissionSignalType.Multiplexed ?
                            windingInfo.SignalInfo.MultiplexedSignalInfoList.Any(i => i.SignalType != TeletransmissionSignalType.Thermometer) : true;
                        return windingInfo.IsEnabledTeletransmissionSignal & hasSignal;
                    }

                    return false;
                }
            }

            // Items of other types are skipped, and no match gives false.
            return false;
        }

        /// <summary>
        /// Point-independent variant: after the device flag, the first enabled Indicator item
        /// decides from the teletransmission setting and a non-thermometer signal type. Enabled
        /// items of other types are passed over, and no Indicator item gives false.
        /// </summary>
        public override bool IsNeedConfigurationDUTChannel(TemperatureUUTInfo temperatureUUTInfo)
        {
            if (temperatureUUTInfo.IsNeedConfigChannel == true)
            {
                return true;
            }
            else
            {
                foreach (var i in CalibrationTask.CalProfile.TestItems)
                {
                    if (i.IsEnable)
                    {
                        if (i.Type == TemperatureCalibrationItemType.Indicator)
                        {
                            var currentInfo = temperatureUUTInfo as TransformerWindingThermometerInfo;

                            return currentInfo.IsEnabledTeletransmissionSignal && currentInfo.SignalInfo.SignalType != TeletransmissionSignalType.Thermometer;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 执行指示器单个连续稳定性采集动作
        /// </summary>
        /// <param name="currentCycle"></param>
        public override void AutoCollectOneCycleDataOfIndicator_ProductionMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            // Odd cycles read upward: reference first, then panels in order. Even cycles read
            // downward: panels in reverse with multichannel rows reversed, reference last. For
            // cycles 1 and 2 with two panels the order is ref, P0, P1, then P1, P0, ref.
            bool IsUpRange = (currentCycle % 2) == 1;

            // Returns without reading when the task is not running, when no panel has any channel,
            // or when no enabled Indicator item exists.
            if (!IsTaskRunning())
                return;

            if (DUTTestPanelList.All(t => t.ChannelInfo == null && (t.ChannelInfos == null || t.ChannelInfos.Count == 0)))
                return;

            if (!CalibrationTask.CalProfile.TestItems.Any(t => t.Type == TemperatureCalibrationItemType.Indicator && t.IsEnable))
                return;

            try
            {
                // The channel reading delay flag stays raised for the whole cycle and is cleared
                // in finally, including after early returns.
                isAppliedChannelReadingDelay = true;
                if (IsUpRange)
                {
                    // When CoolTestDataPanel needs a configured channel,
                    // ReadExternalCJCTemperature runs before the other reads.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        ReadExternalCJCTemperature();
                    }

                    //手动中途结束时，跳出此循环
                    if (!IsContinueRunningTask())
                    {
                        return;
                    }

                    //标准器电阻数据
                    //检查是否存在，并设置为采集中
                    var collectData = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle); if (collectData != null) collectData.IsCollecting = true;
                    //读值
                    CollectionDataBase refChannelData = ReadStandardValue(false);
                    // The reference row for this cycle is marked as collecting before the read. A
                    // successful read is tagged with the cycle and added on the UI thread, and a
                    // failed read clears the mark.
                    if (refChannelData != null)
                    {
                        refChannelData.CollectionIndex = currentCycle;
                        DispatcherInvoke(() => { StandardTestDataPanel.CollectDataList.Add(refChannelData); });
                    }
                    else if (collectData != null) collectData.IsCollecting = false;

                    // AddCollectionDataInfo receives the result even when the read returned null.
                    // The scroll position sent to SVPositionChanged below uses integer division
                    // (i*5)/Count, so with four panels, panel 2 gives 2.
                    AddCollectionDataInfo(refChannelData);

                    //DUT数据
                    for (int i = 0; i < DUTTestPanelList.Count; i++)
                    {
                        //滚动条位置发生改变
                        SVPositionChanged?.Invoke((i * 5) / DUTTestPanelList.Count);

                        //手动中途结束时，跳出此循环
                        if (!IsContinueRunningTask())
                        {
                            return;
                        }

                        // A panel that is not calibrating at this point is skipped.
                        if (!DUTTestPanelList[i].IsCalibrating(point))
                            continue;

                        // Multichannel panels read each of this cycle's rows through the channel
                        // with the same ID, and rows with no matching channel are skipped. Each
                        // result is merged as an electrical value on the UI thread, which also
                        // clears the row's collecting mark.
                        if (DUTTestPanelList[i].IsEnableMultichannel)
                        {
                            List<CollectionDataBase> collectDataList = DUTTestPanelList[i].CollectDataList.Where(t => t.CollectionIndex == currentCycle).ToList();
                            foreach (var dutData in collectDataList)
                            {
                                Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase dutChannelInfo = DUTTestPanelList[i].ChannelInfos.Where(t => t.ID == dutData.ID).FirstOrDefault();
                                if (dutChannelInfo == null) continue;
                                //检查是否存在，并设置为采集中
                                if (dutData != null) dutData.IsCollecting = true;
                                //读值
                                CollectionDataBase collectionData = ReadDutElectricy(dutData, dutChannelInfo);
                                if (collectionData != null)
                                {
                                    DispatcherInvoke(() =>
                                    {
                                        DUTTestPanelList[i].CollectDataList.AddElectricalValue(collectionData);
                                        dutData.IsCollecting = false;
                                    });
                                }
                                else if (dutData != null) dutData.IsCollecting = false;

                                AddCollectionDataInfo(collectionData);
                            }
                        }
                        else
                        {
                            //检查是否存在，并设置为采集中
                            var dutData = DUTTestPanelList[i].CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle); if (dutData != null) dutData.IsCollecting = true;
                            //读值
                            CollectionDataBase collectionData = ReadDutElectricy(DUTTestPanelList[i]);
                            // Single-channel panels read through their one channel. The result is
                            // tagged with the cycle before merging, and the row's collecting mark
                            // is cleared either way.
                            if (collectionData != null)
                            {
                                collectionData.CollectionIndex = currentCycle;
                                DispatcherInvoke(() =>
                                {
                                    DUTTestPanelList[i].CollectDataList.AddElectricalValue(collectionData);
                                    dutData.IsCollecting = false;
                                });
                            }
                            else if (dutData != null) dutData.IsCollecting = false;

                            AddCollectionDataInfo(collectionData);
                        }
                    }
                }
                else
                {
                    // Downward pass: the same ReadExternalCJCTemperature step comes first, then
                    // the device panels from last to first.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        ReadExternalCJCTemperature();
                    }

                    //DUT数据
                    for (int i = DUTTestPanelList.Count - 1; i >= 0; i--)
                    {
                        //滚动条位置发生改变
                        SVPositionChanged?.Invoke((i * 5) / DUTTestPanelList.Count);

                        //手动中途结束时，跳出此循环
                        if (!IsContinueRunningTask())
                        {
                            return;
                        }

                        if (!DUTTestPanelList[i].IsCalibrating(point))
                            continue;

                        if (DUTTestPanelList[i].IsEnableMultichannel)
                        {
                            // Rows are taken in reverse, so multichannel signals are also read in
                            // mirrored order.
                            List<CollectionDataBase> collectDataList = DUTTestPanelList[i].CollectDataList.Where(t => t.CollectionIndex == currentCycle).Reverse().ToList();
                            foreach (var dutData in collectDataList)
                            {
                                Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase dutChannelInfo = DUTTestPanelList[i].ChannelInfos.Where(t => t.ID == dutData.ID).FirstOrDefault();
                                if (dutChannelInfo == null) continue;
                                //检查是否存在，并设置为采集中
                                if (dutData != null) dutData.IsCollecting = true;
                                //读值
                                CollectionDataBase collectionData = ReadDutElectricy(dutData, dutChannelInfo);
                                if (collectionData != null)
                                {
                                    DispatcherInvoke(() =>
                                    {
                                        DUTTestPanelList[i].CollectDataList.AddElectricalValue(collectionData);
                                        dutData.IsCollecting = false;
                                    });
                                }
                                else if (dutData != null) dutData.IsCollecting = false;

                                AddCollectionDataInfo(collectionData);
                            }
                        }
                        else
                        {
                            //检查是否存在，并设置为采集中
                            var dutData = DUTTestPanelList[i].CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle); if (dutData != null) dutData.IsCollecting = true;
                            //读值
                            CollectionDataBase collectionData = ReadDutElectricy(DUTTestPanelList[i]);
                            if (collectionData != null)
                            {
                                collectionData.CollectionIndex = currentCycle;
                                DispatcherInvoke(() =>
                                {
                                    DUTTestPanelList[i].CollectDataList.AddElectricalValue(collectionData);
                                    dutData.IsCollecting = false;
                                });
                            }
                            else if (dutData != null) dutData.IsCollecting = false;

                            AddCollectionDataInfo(collectionData);
                        }
                    }

                    //手动中途结束时，跳出此循环
                    if (!IsContinueRunningTask())
                    {
                        return;
                    }

                    //标准器电阻数据
                    //检查是否存在，并设置为采集中
                    var collectData = StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle); if (collectData != null) collectData.IsCollecting = true;
                    //读值
                    CollectionDataBase refChannelData = ReadStandardValue(false);
                    if (refChannelData != null)
                    {
                        refChannelData.CollectionIndex = currentCycle;
                        DispatcherInvoke(() => { StandardTestDataPanel.CollectDataList.Add(refChannelData); });
                    }
                    else if (collectData != null) collectData.IsCollecting = false;

                    AddCollectionDataInfo(refChannelData);

                    // Only downward cycles add a chart point, and only when the reference is the
                    // temperature source; it comes after the reference read.
                    if (CurrentTemperatureDataSource == TemperatureDataSource.Reference)
                        AddChartPoint();
                }
            }
            finally
            {
                isAppliedChannelReadingDelay = false;
            }
        }

        /// <summary>
        /// 自动读取单台检测单元数据
        /// </summary>
        /// <returns></returns>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            // Always returns a new row bound to the panel. Without a channel, or when the reading
            // is neither channel data nor a PhysicalQuantity, its ElectricalValue stays unset.
            CollectionDataBase collectionData = new CollectionDataBase(dutPanel);

            if (dutPanel.ChannelInfo != null)
            {
                // Channel data results are unwrapped to their ChannelData, and a bare
                // PhysicalQuantity is used as it is.
                var data = GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);
                if (data is Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelData)
                {
                    collectionData.ElectricalValue = (data as Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelData).ChannelData;
                }
                else if (data is PhysicalQuantity)
                {
                    collectionData.ElectricalValue = data as PhysicalQuantity;
                }
            }
            return collectionData;
        }
    }
}
