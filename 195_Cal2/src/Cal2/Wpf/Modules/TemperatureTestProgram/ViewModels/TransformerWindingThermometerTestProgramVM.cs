/*
 * Runs a transformer winding thermometer test program view model whose test data is
 * JBT8450_2005_TestData: it sizes collection slots per calibration point, runs an operator-paced
 * thermal simulation loop, and writes collected readings into set point data.
 * ThermalSimulationPointCalibrationProcess creates a one-second count-up timer and sets
 * IsThermalSimulation, which makes SinglePointCollectProcessMethodOfIndicator return the name of
 * ThermalSimulationCollectDataProcess before the base indicator process runs. That loop calls
 * InputCurrent, which blocks until SetTestCurrent closes the current picker, then waits for the 9
 * and/or 45 minute marks. The SpaceWaitTime, WriteData and SetTestCurrent commands change flags
 * and the timer value that these loops poll every 100 ms. Per-current progress is kept as a
 * localized "finished" suffix on CurrentBinding entries.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
    /// <summary>
    /// NonShared gives each MEF import its own instance, so the timer, flags and current lists
    /// below are never shared between two open test programs.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_TransformerWindingThermometerTestProgramVM")]
    public class TransformerWindingThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
        /// <summary>
        /// Equals the name of the public ThermalSimulationCollectDataProcess method and is returned
        /// by SinglePointCollectProcessMethodOfIndicator while IsThermalSimulation is true.
        /// </summary>
        public const string THERMAL_SIMULATION_COLLECT_DATA_PROCESS = "ThermalSimulationCollectDataProcess";
        private bool _IsThermalSimulation = false;
        /// <summary>
        /// Current labels of the form "SetPoint Unit"; InputCurrent appends the localized finished
        /// text to an entry once its 45-minute wait expires, and IsAllPointCompleted reads that
        /// suffix.
        /// </summary>
        private ObservableCollection<string> _CurrentBinding = new ObservableCollection<string>();
        /// <summary>
        /// Same labels as CurrentBinding, built at the same time, but nothing here appends the
        /// finished suffix to them.
        /// </summary>
        private ObservableCollection<string> _CurrentShow = new ObservableCollection<string>();
        private ObservableCollection<bool> _IsCompleted;
        private bool _WriteTestData;
        private bool _CollectionDataTip;
        private bool _IsShowSetPointData9Min;//九分钟只能一种，四十五分采集数据
        private bool _BtnSpaceOpen;
        private bool _SetTestCurrentTipOpen = false;



        /// <summary>
        /// The channel verification button is hidden for this program, matching
        /// IsNeedVerifyChannelSettings, which also returns false.
        /// </summary>
        public override bool IsShowVerifyChannelButton
        {
            get { return false; }



        }
        public override string View
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_TWT_TestProgramUserControl";
            }
        }
        public override string ListView
        {
            get { return "Cal2UI_TemperatureTestProgram_TWT_TestProgramUserControl_ListView"; }
        }
        public bool IsJBT8450_2005
        {
            get { return true; }
        }
        /// <summary>
        /// Set by ThermalSimulationPointCalibrationProcess and cleared in the finally block of
        /// ThermalSimulationCollectDataProcess; it chooses which collect-process name the base
        /// class receives.
        /// </summary>
        public bool IsThermalSimulation
        {
            get { return _IsThermalSimulation; }
            set { SetPropertyValue(ref _IsThermalSimulation, value, () => IsThermalSimulation); }
        }

        /// <summary>
        /// Bound to the current picker; its parameter is a CurrentBinding entry, and running it
        /// releases the spin-wait in InputCurrent.
        /// </summary>
        public IDelegateCommand SetTestCurrentCommand { get; private set; }
        /// <summary>
        /// Lets the operator skip ahead to the next 9 or 45 minute mark of the running wait.
        /// </summary>
        public IDelegateCommand SpaceWaitTimeCommand { get; private set; }


        public IDelegateCommand WriteTestDataCommand { get; private set; }

        public ObservableCollection<string> CurrentBinding
        {
            get
            {
                return _CurrentBinding;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._CurrentBinding, value, "CurrentBinding");
            }
        }
        public ObservableCollection<string> CurrentShow
        {
            get
            {
                return _CurrentShow;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._CurrentShow, value, "CurrentShow");
            }
        }
        /// <summary>
        /// Rebuilt in InitCollectData with one false per current label, so its indexes line up with
        /// CurrentBinding.
        /// </summary>
        public ObservableCollection<bool> IsCompleted
        {
            get
            {
                return _IsCompleted;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<bool>>(ref this._IsCompleted, value, "IsCompleted");
            }
        }
        /// <summary>
        /// Raised by WriteTestDataCommand and polled by ThermalSimulationCollectDataProcess; when
        /// seen, it saves the current point data and moves on to the next current.
        /// </summary>
        public bool WriteTestData
        {
            get { return _WriteTestData; }
            set { SetPropertyValue(ref _WriteTestData, value, () => WriteTestData); }
        }
        /// <summary>
        /// Set true once the 45-minute wait expires without a manual save, and cleared at the start
        /// of each current and in cleanup.
        /// </summary>
        public bool CollectionDataTip
        {
            get { return _CollectionDataTip; }
            set { SetPropertyValue(ref _CollectionDataTip, value, () => CollectionDataTip); }
        }
        /// <summary>
        /// When true, each current gets two readings, at 9 and at 45 minutes. The collection lists
        /// are then twice as long, and SpaceWaitTime and InputCurrent stop at both marks.
        /// </summary>
        public bool IsShowSetPointData9Min
        {
            get { return _IsShowSetPointData9Min; }
            set { SetPropertyValue(ref _IsShowSetPointData9Min, value, () => IsShowSetPointData9Min); }
        }
        /// <summary>
        /// Turned on by InputCurrent when a current is being chosen and turned off only in the
        /// cleanup of ThermalSimulationCollectDataProcess.
        /// </summary>
        public bool BtnSpaceOpen
        {
            get { return _BtnSpaceOpen; }
            set { SetPropertyValue(ref _BtnSpaceOpen, value, () => BtnSpaceOpen); }
        }
        public bool SetTestCurrentTipOpen
        {
            get { return _SetTestCurrentTipOpen; }
            set { SetPropertyValue(ref _SetTestCurrentTipOpen, value, () => SetTestCurrentTipOpen); }
        }

        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                if (IsThermalSimulation)
                {
                    return THERMAL_SIMULATION_COLLECT_DATA_PROCESS;
                }
                else
                {
                    return "ManualCollectDataProcessOfIndicator";
                }
            }
        }


        /// <summary>
        /// Tells the base class which concrete test data type this program reads and writes; the
        /// casts below depend on it.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JBT8450_2005_TestData); }
        }

        /// <summary>
        /// Created by ThermalSimulationPointCalibrationProcess, started and stopped by
        /// InputCurrent, and closed in the finally block of ThermalSimulationCollectDataProcess. It
        /// must exist before either of those two methods runs.
        /// </summary>
        protected System.Timers.Timer countDownTimerThread;
        /// <summary>
        /// Elapsed wait for the current being tested, counted up one second per timer tick and
        /// reset to zero before each wait.
        /// </summary>
        private System.TimeSpan _WaitingTimeSpan =new System.TimeSpan(0, 0, 0);

        public TimeSpan WaitingTimeSpan
        {
            get { return _WaitingTimeSpan; }
            set { SetPropertyValue(ref _WaitingTimeSpan, value, () => WaitingTimeSpan); }
        }
        /// <summary>
        /// "---" means no current is selected; SetTestCurrent stores the chosen label here without
        /// the finished suffix, and cleanup restores "---".
        /// </summary>
        private string _CurrentValue = "---";

        public string CurrentValue
        {
            get { return _CurrentValue; }
            set { SetPropertyValue(ref _CurrentValue, value, () => CurrentValue); }
        }

        /// <summary>
        /// The base commands are created first; the three commands here tie the UI buttons to the
        /// thermal simulation flags.
        /// </summary>
        protected override void InitializeCommand()
        {
            base.InitializeCommand();
            SpaceWaitTimeCommand = new DelegateCommand(SpaceWaitTime);
            WriteTestDataCommand = new DelegateCommand(WriteData);
            SetTestCurrentCommand = new DelegateCommand(SetTestCurrent);

        }

        /// <summary>
        /// Sizes every panel's collection list for the coming point: one slot per cycle by default,
        /// one switch slot per cycle for switch points, and one or two slots per current for
        /// thermal simulation. It reads DUTTestPanelList[0] outside the dispatcher, so at least one
        /// DUT panel whose TestData is JBT8450_2005_TestData must already exist.
        /// </summary>
        public override void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            // The 9-minute mode is on whenever the time-constant item is not NotCalibration, so
            // every later branch that splits 9 and 45 minute readings depends on this value.
            IsShowSetPointData9Min = ((DUTTestPanelList[0].TestData as JBT8450_2005_TestData).TestItemOfThermalSimulation.TestItemOfTimeConstant.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration);

        
           

          // The collections are bound to the UI, so they are replaced on the dispatcher thread.
          base.  DispatcherInvoke(() =>
            {
                // All() with a lambda that always returns true works as a foreach over every
                // standard panel. The thermal simulation branch below replaces these lists again.
                this.StdTestPanelList.All(t =>
                {
                    t.CollectDataList = new CollectionDataMuster(t, base.CurrentCalibrationItem.Cycles);
                    return true;
                });

                // For a switch point, each DUT panel gets Cycles switch entries numbered from 1,
                // plus one SwitchValue slot, and its switch state starts as not yet acted and
                // Unknown.
                if (point is TemperatureSwitchCalPointInfo)
                {//出厂，开出数据
                    this.DUTTestPanelList.All(t =>
                    {
                        t.CollectDataList.Clear();
                        for (int i = 0; i < base.CurrentCalibrationItem.Cycles; i++)
                        {
                            t.CollectDataList.Add(new CollectionDataSwitch(t, i + 1));
                        }
                        t.SwitchValue = new CollectionDataBase(t, 1);

                        // DataCount is set to the cycle count so the data count matches the number
                        // of switch entries just added.
                        t.CollectDataList.DataCount = base.CurrentCalibrationItem.Cycles;

                        t.IsSwitchAction = false;
                        t.SwitchStatus = SwitchStatus.Unknown;
                        return true;
                    });
                }
                else if (base.CurrentCalibrationItem is ThermalSimulationCalibrationItem&&point is ThermalSimulationCalPointInfo)
                {//热模拟

                   // New collections are assigned through the properties so the view rebinds. Each
                   // current point yields one label, such as SetPoint 2 with unit A giving "2 A".
                   ThermalSimulationCalibrationItem thermalSimulationCalibrationItem = base.CurrentCalibrationItem as ThermalSimulationCalibrationItem;
                   //框架
                   CurrentBinding = new ObservableCollection<string>();
                   IsCompleted = new ObservableCollection<bool>();
                   CurrentShow = new ObservableCollection<string>();
                   foreach (var item in thermalSimulationCalibrationItem.CurrentPoints)
               {
                   CurrentBinding.Add(item.SetPoint.ToString() + " " + item.Point.Unit.Display);
                   CurrentShow.Add(item.SetPoint.ToString() + " " + item.Point.Unit.Display);
               }
               foreach (var item in CurrentBinding)
               {
                   IsCompleted.Add(false);

               }
                    //面板
                    foreach (var item in base.StdTestPanelList)
            {
                // Slot count example: with three currents and the 9-minute mode off, each panel
                // gets 3 slots; with it on, each gets 6, laid out as 9-minute then 45-minute
                // reading per current.
                if (IsShowSetPointData9Min == false)
                {
                    item.CollectDataList = new CollectionDataMuster(item, CurrentBinding.Count);
                }
                else
                {
                    item.CollectDataList = new CollectionDataMuster(item, CurrentBinding.Count*2);
                }

            }
                    foreach (var item in base.DUTTestPanelList)
            {
                if (IsShowSetPointData9Min == false)
                {
                    item.CollectDataList = new CollectionDataMuster(item, CurrentBinding.Count);
                }
                else
                {
                    item.CollectDataList = new CollectionDataMuster(item, CurrentBinding.Count * 2);
                }
            }

                }


                else
                {
                    // Any other point type leaves the standard panels sized by Cycles from above
                    // and gives each DUT panel the same cycle count.
                    foreach (var item in base.DUTTestPanelList)
                    {
                        item.CollectDataList = new CollectionDataMuster(item, base.CurrentCalibrationItem.Cycles);
                    }


                }
            });

        }
        /// <summary>
        /// Entry for a thermal simulation point. It builds a new one-second timer whose ticks add
        /// to WaitingTimeSpan, then sets IsThermalSimulation before the base indicator process
        /// runs, so the base process gets the thermal simulation collect-process name.
        /// </summary>
        public  SetPointCalibrationReturnType ThermalSimulationPointCalibrationProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            countDownTimerThread = new System.Timers.Timer(1000);
            // Hook up the Elapsed event for the timer.
            countDownTimerThread.Elapsed += TimerThread_Elapsed_CountUp;
            IsThermalSimulation = true;
            return IndicatorPointCalibrationProcess(point);

        }
        /// <summary>
        /// Runs on each one-second Elapsed event and adds one second to the wait; SpaceWaitTime and
        /// InputCurrent reset the same value.
        /// </summary>
        private void TimerThread_Elapsed_CountUp(object sender, ElapsedEventArgs e)
        {
            WaitingTimeSpan = WaitingTimeSpan + new TimeSpan(0, 0, 1);

        }


        /// <summary>
        /// Moves the wait to the next mark without waiting. For example, in 9-minute mode 3 minutes
        /// jumps to 9, and a later press at 12 minutes jumps to 45. Because the bounds are strict,
        /// a press at exactly 9:00 does nothing until the next tick. A zero wait, where no count
        /// has started, is never changed.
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
                // Both checks run in order, but after the first sets exactly 9 minutes the second
                // fails, so one press only ever moves one stage.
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
        /// Only raises the flag; the save itself happens in the polling loop of
        /// ThermalSimulationCollectDataProcess.
        /// </summary>
        private void WriteData(object obj)
        {
            WriteTestData = true;
        }
        /// <summary>
        /// Takes the picked label, strips " " plus the localized finished text so CurrentValue is a
        /// bare label, and closes the picker, which ends the spin-wait in InputCurrent.
        /// </summary>
        private void SetTestCurrent(object o)
        {
            string item = o as string;
            if (item.Contains(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED")))
            {
                CurrentValue = item.Replace(" " + LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED"), "");
            }
            else
            {
                CurrentValue = item;
            }
            SetTestCurrentTipOpen = false;
        }
        /// <summary>
        /// Runs the operator-driven thermal simulation loop for one point: pick a current, wait the
        /// 9/45 minute period, then save, and repeat while IsAllPointCompleted reports unfinished
        /// currents. It polls flags every 100 ms and returns early if a manual save is made.
        /// Cleanup is only reached when the point is a ThermalSimulationCalPointInfo.
        /// </summary>
        public void ThermalSimulationCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            // Switches the list view to its second tab and opens manual collection with the save
            // flag cleared, so an old save does not end the loop at once.
            this.SelectedListViewTabIndex = 1;
            base.EnableManualCollectData = true;
            base.IsSaveManualCollectData = false;
            ThermalSimulationCalPointInfo currentPoint = point as ThermalSimulationCalPointInfo;
            if (currentPoint != null)
            {
                try
                {
                    do
                    {
                        CollectionDataTip = false;
                        WriteTestData = false;
                        // Blocks until a current is chosen and its wait ends or a manual save is
                        // made.
                        InputCurrent();
                        Thread.Sleep(100);
                        while (true)
                        {
                            // A manual save ends both this inner loop and the outer do-while.
                            if (base.IsSaveManualCollectData == true)
                            {
                                break;
                            }
                            else
                            {
                                // WriteTestData only saves while the task is still meant to run;
                                // otherwise the loop keeps polling.
                                if (IsContinueRunningTask())
                                {
                                    if (WriteTestData == true)
                                    {
                                        base.SaveCurrentPointData();
                                        Thread.Sleep(100);
                                        break;
                                    }
                                }
                            }
                            Thread.Sleep(100);
                        }

                       

                        if (base.IsSaveManualCollectData == true)
                        {
                            break;
                        }
                    } while (IsAllPointCompleted());
                }
                finally
                {
                    // Releases the timer and returns every shared flag, value and tip to its idle
                    // state, so the next point or program starts clean. It then hands control back
                    // by setting the process to WaitingProcessEvent.
                    countDownTimerThread.Close();
                    WaitingTimeSpan = new TimeSpan(0, 0, 0);
                    CurrentValue = "---";
                    BtnSpaceOpen = false;
                    CollectionDataTip = false;
                    WriteTestData = false;
                    base.EnableManualCollectData = false;
                    base.IsSaveManualCollectData = false;
                    SetTestCurrentTipOpen = false;
                    IsThermalSimulation = false;
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.WaitingProcessEvent;
                }
            }
        }
        /// <summary>
        /// 所有的测试点都完成了
        /// </summary>
        /// <returns></returns>
        private bool IsAllPointCompleted()
        {
            // Returns true on the first label without the localized finished text; for example,
            // labels "1 A <finished>" and "2 A" give true.
            foreach (var item in CurrentBinding)
            {
                if (!item.Contains(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED")))
                {
                    return true;//还有一个测试电流没有完成
                }
            }
            return false;//全部都测试完了
        }




        /// <summary>
        /// Waits through one current's test. It opens the picker and spins until SetTestCurrent
        /// closes it, restarts the wait at zero, then in 9-minute mode waits for the 9-minute mark.
        /// After that it waits for the 45-minute mark, marking the chosen label finished if no
        /// manual save came first.
        /// </summary>
        private void InputCurrent()
        {
            BtnSpaceOpen = true;//只能选一个测试项测试
            SetTestCurrentTipOpen = true;//弹出
            Thread.Sleep(100);
            // An empty busy-wait; only SetTestCurrent, or another writer of SetTestCurrentTipOpen,
            // lets it continue.
            while (SetTestCurrentTipOpen)
            {
               
            }
            WaitingTimeSpan = new TimeSpan(0, 0, 0);
            Thread.Sleep(100);

            //可能会有两个9分钟的选项等待
            if (IsShowSetPointData9Min)
            {//采集9变化
                // Start on an already enabled timer has no further effect, so this loop only polls
                // until a manual save or the 9-minute mark.
                do
                {
                    countDownTimerThread.Start();
                } while (!base.IsSaveManualCollectData && WaitingTimeSpan.TotalMinutes < 9);
                //如果9分钟未选择，自动采集数据
                if (!base.IsSaveManualCollectData)
                {
                    base.ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_READTESTVALUE9"));
                    Thread.Sleep(100);
                }

            }

            // The timer is not stopped after the 9-minute phase, so this phase counts on from 9
            // and ends at the 45-minute mark or on a manual save.
            do
            {
                countDownTimerThread.Start();
            } while (!base.IsSaveManualCollectData && WaitingTimeSpan.TotalMinutes < 45);
            countDownTimerThread.Stop();
            //如果45分钟未选择，自动采集数据
            if (!base.IsSaveManualCollectData)
            {
                base.ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_READTESTVALUE45"));

                // WriteTestData is cleared after the tip is raised, so the polling loop waits for
                // a fresh WriteData press before saving.
                CollectionDataTip = true;
                WriteTestData = false;
                base.DispatcherInvoke(() =>
                {
                    for (int i = 0; i < CurrentBinding.Count; i++)
                    {
                        // Only the label equal to the bare CurrentValue gets the suffix. An
                        // already finished label has the suffix and so never equals CurrentValue,
                        // and the Contains check prevents adding it twice.
                        if (CurrentValue == CurrentBinding[i])
                        {
                            if (!CurrentValue.Contains(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED")))
                            {
                                CurrentBinding[i] = CurrentBinding[i] + " " + LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_THREEWIRE_PICTURE_ISFINISHED");
                            }
                        }
                    }
                });
            }
        }


        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;
        }
        /// <summary>
        /// Copies the current point's collected values into the DUT panel's JBT8450_2005_TestData,
        /// chosen by calibration item type. If the set point data for CurrentSetPoint is missing,
        /// the profile is synced once and the lookup retried. Early returns skip SetCalRecordData;
        /// any other item type goes straight to it.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            JBT8450_2005_TestData currentData = dutPanel.TestData as JBT8450_2005_TestData;
            if (currentData != null)
            {
                if (base.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
                {
                    TemperatureDUTSetPointDataFinalResultBase setPointData = currentData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == base.CurrentSetPoint.InnerID);
                    if (setPointData == null)
                    {
                        currentData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                        setPointData = currentData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == base.CurrentSetPoint.InnerID);
                    }
                    // CurrentGroupIndex is 1-based, so a list of 2 round trips accepts groups 1
                    // and 2. A shorter list leaves the test data untouched.
                    if (setPointData == null || setPointData.RoundTripSetPointData == null || setPointData.RoundTripSetPointData.Count < base.CurrentGroupIndex)
                        return;

                    TemperatureDUTRoundTripSetPointDataBase temp = setPointData.RoundTripSetPointData[base.CurrentGroupIndex - 1];

                    TemperatureIndicatorSetPointDataBase indicatorData = base.BuildSetPointIndicatorData(temp, dutPanel);


                    dutPanel.CurrentSetPointData = indicatorData;

                    base.SetIndicatorPointData(temp, indicatorData);
                }
                else if (base.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
                {
                    TemperatureSwitchSetPointDataBase setPointData = currentData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == base.CurrentSetPoint.InnerID);
                    if (setPointData == null)
                    {
                        currentData.TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                        setPointData = currentData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == base.CurrentSetPoint.InnerID);
                    }
                    if (setPointData == null)
                        return;
                    base.WriteReferenceInfoToSetPointData(setPointData);

                    // In automatic switch mode, the single SwitchValue is written only to the high
                    // list for ascending runs or to the low list otherwise, at the group's slot.
                    // In manual mode, every collected switch entry fills both lists at its own
                    // index.
                    if (!base.CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                    {
                        if (base.IsAscCalibration)
                        {
                            setPointData.HighSwitchingValue[base.CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                        }
                        else
                        {
                            setPointData.LowSwitchingValue[base.CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < dutPanel.CollectDataList.Count; i++)
                        {
                            setPointData.HighSwitchingValue[i].Value = (dutPanel.CollectDataList[i] as CollectionDataSwitch).AscSwitchValue.Value;
                            setPointData.LowSwitchingValue[i].Value = (dutPanel.CollectDataList[i] as CollectionDataSwitch).DescSwitchValue.Value;
                        }
                    }
                    dutPanel.CurrentSetPointData = setPointData;
                }
                else if (base.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.ThermalSimulation)
                {
                    //热模拟的提取值
                    TemperatureThermalSimulationSetPointDataBase setPointData = currentData.TestItemOfThermalSimulation.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == base.CurrentSetPoint.InnerID);
                    if (setPointData == null)
                    {
                        currentData.TestItemOfThermalSimulation.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                        setPointData = currentData.TestItemOfThermalSimulation.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == base.CurrentSetPoint.InnerID);
                    }
                    if (setPointData == null)
                        return;
                    base.WriteReferenceInfoToSetPointData(setPointData);

                    #region 赋值
                    // Values are written only when there is exactly one standard panel. Slot
                    // layout follows InitCollectData: with the 9-minute mode off, current i uses
                    // slot i; with it on, current i uses slot 2i for 9 minutes and 2i+1 for 45, so
                    // i = 1 reads slots 2 and 3.
                    if (base.StdTestPanelList.Count == 1)
                    {
                        for (int i = 0; i < CurrentBinding.Count; i++)
                        {
                            if (IsShowSetPointData9Min == false)
                            {
                                setPointData.CurrentSetPointData[i].SubSetPointData45Mins.RefTemperatureData[0].Value = Convert.ToDouble(base.StdTestPanelList[0].CollectDataList[i].TemperatureValueString);
                                setPointData.CurrentSetPointData[i].SubSetPointData45Mins.UUTData[0].Value = Convert.ToDouble(dutPanel.CollectDataList[i].TemperatureValueString);
                            }
                            else
                            {
                                setPointData.CurrentSetPointData[i].SubSetPointData9Mins.RefTemperatureData[0].Value = Convert.ToDouble(base.StdTestPanelList[0].CollectDataList[2 * i].TemperatureValueString);
                                setPointData.CurrentSetPointData[i].SubSetPointData45Mins.RefTemperatureData[0].Value = Convert.ToDouble(base.StdTestPanelList[0].CollectDataList[2 * i + 1].TemperatureValueString);
                                setPointData.CurrentSetPointData[i].SubSetPointData9Mins.UUTData[0].Value = Convert.ToDouble(dutPanel.CollectDataList[2 * i].TemperatureValueString);
                                setPointData.CurrentSetPointData[i].SubSetPointData45Mins.UUTData[0].Value = Convert.ToDouble(dutPanel.CollectDataList[2 * i + 1].TemperatureValueString);
                            }
                        }
                    }


                    #endregion

                    dutPanel.CurrentSetPointData = setPointData;

                }
                // Runs for every item type that reaches this point, after CurrentSetPointData has
                // been set.
                dutPanel.SetCalRecordData(dataType);
            }
        }
        /// <summary>
        /// 将DUT面板上测试数据写入到setPointData中
        /// </summary>

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Fills UUTData from the first DataCount collected slots, rounded to the panel's
            // resolution. Only ThermometerSetPointDataBase data is handled, and null slots or
            // values leave the matching UUTData entry unchanged. UUTData must hold at least
            // DataCount entries.
            ThermometerSetPointDataBase thermometerData = spData as ThermometerSetPointDataBase;
            if (thermometerData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    CollectionDataBase item = dutPanel.CollectDataList[i];
                    if (item != null)
                    {
                        if (item.TemperatureValue != null)
                            thermometerData.UUTData[i].Value = DecimalDigitsRound.RoundDoubleDataByResolution(item.TemperatureValue.Value, dutPanel.UUTInfo.Resolution, 0.1);
                    }
                }
            }
        }
    }
}
