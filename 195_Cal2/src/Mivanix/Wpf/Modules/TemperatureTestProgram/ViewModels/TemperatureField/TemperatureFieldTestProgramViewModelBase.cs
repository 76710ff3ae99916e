/*
 * Runs a temperature field test: a one-second timer tracks how long the current test point has
 * been held, and the Skip and switch-point actions can end that hold early. A verification pass
 * takes one reading from each reference sensor and then waits for the operator to accept or redo
 * it. A background loop reads the controller and reference sensors about every two seconds and
 * feeds the charts, the over-temperature alarm and the stability collector.
 * InitStandardTestDataPanel builds StdTestPanelList, and InitializeChart builds one chart line per
 * panel in the same order. AddChartPoint depends on that shared order to pair each panel's reading
 * with its line.
 */
namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField
{
    using Cal2.Core.Extensions;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Device.Interfaces;
    using Cal2.Device.Base;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Util;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using Selbera.Domain;
    using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

    /// <summary>
    /// 温度场测试项目运行逻辑
    /// </summary>
    public abstract class TemperatureFieldTestProgramViewModelBase : TemperatureTestProgramViewModelBase
    {
        #region 私有字段

        /// <summary>
        /// 温度场测试状态
        /// </summary>
        private string _TemperatureFieldTestStatus;

        /// <summary>
        /// 温度场测试持续时间
        /// </summary>
        private TimeSpan _TemperatureFieldTestDuration;

        /// <summary>
        /// 温度场测试定时器
        /// </summary>
        private TimeSpan _TemperatureFieldTestTimeSpan;

        /// <summary>
        /// 温度场实验时间到？
        /// </summary>
        private bool _IsTemperatureFieldTestTimerFull = true;

        /// <summary>
        /// Set to true by SwitchTetsPoint, which also ends the current point's timed hold in the
        /// same call.
        /// </summary>
        private bool _IsSwitchTetsPoint = false;

        /// <summary>
        /// 是否开启重测均匀性测试模态对话框
        /// </summary>
        private bool _IsOpenRedoUniformityTestModalDialog;

        /// <summary>
        /// 是否开启均匀性模态测试对话框
        /// </summary>
        private bool _IsOpenUniformityTestModalDialog;

        /// <summary>
        /// 是否开启选择条目模态测试对话框
        /// </summary>
        private bool _IsOpenSelectItemModalDialog;

        /// <summary>
        /// 是否为校准JJF1184标准
        /// </summary>
        private bool _IsJJF1184 = false;

        /// <summary>
        /// 列表视图中每个基准面板对应的曲线
        /// </summary>
        private List<Cal2Chart2DLine<Cal2Chart2DPoint>> _ListViewSecondaryTemperatureLines = new List<Cal2Chart2DLine<Cal2Chart2DPoint>>();

        #endregion

        #region 构造函数

        protected TemperatureFieldTestProgramViewModelBase()
        {
        }

        #endregion

        #region 公共属性

        /// <summary>
        /// 温度场测试状态
        /// </summary>
        public string TemperatureFieldTestStatus
        {
            get { return _TemperatureFieldTestStatus; }
            set
            {
                SetPropertyValue(ref _TemperatureFieldTestStatus, value, () => TemperatureFieldTestStatus);
            }
        }

        /// <summary>
        /// 温度场当前测试点实验时间是否达到？
        /// </summary>
        public bool IsTemperatureFieldTestTimerFull
        {
            // Starts true, so no hold is running until StartTemperatureFieldTestTimer clears it.
            // It becomes true again when the duration elapses or when Skip or SwitchTetsPoint ends
            // the hold. The timer callback stops itself as soon as it sees true.
            get { return _IsTemperatureFieldTestTimerFull; }
            set
            {
                SetPropertyValue(ref _IsTemperatureFieldTestTimerFull, value, () => IsTemperatureFieldTestTimerFull);
            }
        }

        /// <summary>
        /// 温度场测试持续时间
        /// </summary>
        public TimeSpan TemperatureFieldTestDuration
        {
            // Read again on every timer tick, so a change during a running hold moves its end
            // point.
            get { return _TemperatureFieldTestDuration; }
            set
            {
                SetPropertyValue(ref _TemperatureFieldTestDuration, value, () => TemperatureFieldTestDuration);
            }
        }

        /// <summary>
        /// 温度场测试定时器
        /// </summary>
        public TimeSpan TemperatureFieldTestTimeSpan
        {
            // Elapsed time shown for the current hold. It is reset to zero on start and capped at
            // TemperatureFieldTestDuration when the hold ends.
            get { return _TemperatureFieldTestTimeSpan; }
            set
            {
                SetPropertyValue(ref _TemperatureFieldTestTimeSpan, value, () => TemperatureFieldTestTimeSpan);
            }
        }

        /// <summary>
        /// 是否开启重测均匀性测试模态对话框
        /// </summary>
        public bool IsOpenRedoUniformityTestModalDialog
        {
            get { return _IsOpenRedoUniformityTestModalDialog; }
            set
            {
                SetPropertyValue(ref _IsOpenRedoUniformityTestModalDialog, value, () => IsOpenRedoUniformityTestModalDialog);
            }
        }

        /// <summary>
        /// 是否开启均匀性模态测试对话框
        /// </summary>
        public bool IsOpenUniformityTestModalDialog
        {
            get { return _IsOpenUniformityTestModalDialog; }
            set
            {
                SetPropertyValue(ref _IsOpenUniformityTestModalDialog, value, () => IsOpenUniformityTestModalDialog);
            }
        }

        /// <summary>
        /// 是否开启选择条目模态测试对话框
        /// </summary>
        public bool IsOpenSelectItemModalDialog
        {
            get { return _IsOpenSelectItemModalDialog; }
            set
            {
                SetPropertyValue(ref _IsOpenSelectItemModalDialog, value, () => IsOpenSelectItemModalDialog);
            }
        }

        /// <summary>
        /// 创建温度场测试定时器
        /// </summary>
        public virtual void StartTemperatureFieldTestTimer()
        {
            // Clearing the flag first keeps the new timer's first tick from stopping it at once.
            this.IsTemperatureFieldTestTimerFull = false;

            // The start time is captured by the closure, so each tick measures wall-clock time
            // from here and not by counting ticks.
            var fluctuationTestStartTime = DateTime.Now;
            this.TemperatureFieldTestTimeSpan = TimeSpan.Zero;

            // System.Timers.Timer raises Elapsed on a thread-pool thread about once per second, so
            // the properties below are set off the UI thread. The timer is a local, and its only
            // way to end is to stop itself inside the callback.
            var fluctuationTestTimerThread = new System.Timers.Timer(1000);
            fluctuationTestTimerThread.Elapsed += (sender, e) =>
                {
                    // The tick stops the timer when another path has already ended the hold or the
                    // task is no longer running. In that case the displayed time keeps its last
                    // value.
                    if (this.IsTemperatureFieldTestTimerFull || !IsContinueRunningTask())
                    {
                        fluctuationTestTimerThread.Stop();
                        return;
                    }
                    //实验时间大于等于总测试时间
                    if (DateTime.Now - fluctuationTestStartTime >= this.TemperatureFieldTestDuration)
                    {
                        //温度场测试达到实验预设时间
                        this.IsTemperatureFieldTestTimerFull = true;
                        //当前显示的时间等于等于测试时间
                        this.TemperatureFieldTestTimeSpan = this.TemperatureFieldTestDuration;
                        //终止计时器
                        fluctuationTestTimerThread.Stop();
                    }
                    ////实验时间未到预设值
                    else
                    {
                        //设置当前实验时间
                        this.TemperatureFieldTestTimeSpan = DateTime.Now - fluctuationTestStartTime;
                    }
                };
            //开启定时器
            fluctuationTestTimerThread.Start();
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 跳过按钮点击
        /// </summary>
        protected override void Skip()
        {
            // The question is asked only while a hold is in progress. Once the hold has ended
            // there is nothing to skip, and the call does nothing.
            if (!IsTemperatureFieldTestTimerFull)
            {
                // 提示是否跳过当前重点？“目前正在进行{0}，是否跳过当前检测点？”
                var rs =
                    ShowModalQuestion(
                        LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                        string.Format(
                            "{0} \"{1}\"",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEST_SKIPTIP"),
                            TemperatureFieldTestStatus),
                        MessageBoxResult.Yes,
                        vitalTipCountDownSecond);

                // Both Yes and OK are accepted as agreement.
                if (rs == MessageBoxResult.Yes || rs == MessageBoxResult.OK)
                {
                    // The flag is checked again because the timer may have finished the hold while
                    // the dialog was open.
                    if (!IsTemperatureFieldTestTimerFull)
                    {
                        // Setting the flag ends the hold. The running timer sees it on its next
                        // tick and stops.
                        IsTemperatureFieldTestTimerFull = true;
                    }
                }
            }
        }

        /// <summary>
        /// 切换检测点
        /// </summary>
        public bool IsSwitchTetsPoint
        {
            get { return _IsSwitchTetsPoint; }
            set
            {
                // Assigned through SetPropertyValue like the other bindable properties of this
                // class.
                SetPropertyValue(ref _IsSwitchTetsPoint, value, () => IsSwitchTetsPoint);
            }
        }

        /// <summary>
        /// 切换检测点
        /// </summary>
        protected override void SwitchTetsPoint()
        {
            // The switch flag is set first, and then the hold ends the same way the timer or Skip
            // would end it.
            IsSwitchTetsPoint = true;
            IsTemperatureFieldTestTimerFull = true;
        }

        /// <summary>
        /// 是否为校准JJF1184标准
        /// </summary>
        public bool IsJJF1184
        {
            get { return _IsJJF1184; }
            set
            {
                SetPropertyValue(ref _IsJJF1184, value, () => IsJJF1184);
            }
        }

        /// <summary>
        /// Takes one verification reading per reference panel and then blocks the calling thread
        /// until the operator clicks OK, the task stops or verification is disabled. Clicking Redo
        /// repeats the whole pass with fresh collection lists.
        /// </summary>
        public override void VerifyCollectDataProcess(GeneralTemperatureTaskCalPointInfo point)
        {
            try
            {
                // The device-under-test panels are hidden while the references are verified.
                IsShowDUTDataPanels = false;
                EnableVerifyCollecteData = true;
                // Each pass clears the OK, Redo and finished flags, so a click from an earlier
                // pass cannot end this one.
                do
                {
                    IsCollectionPanelClickRedo = false;
                    IsCollectionPanelClickOk = false;
                    IsVerifyCollectDataFinished = false;
                    // Collection lists are replaced on the UI thread. StdTestPanelList[0] is used,
                    // and [1] only when a second reference panel exists.
                    DispatcherInvoke(() =>
                        {
                            // All() is used here as a for-each: the lambda always returns true, so
                            // every panel gets a new collection list.
                            StdTestPanelList.All(t =>
                                {
                                    t.CollectDataList = new CollectionDataMuster(t, 1);
                                    return true;
                                });

                            // 初始化基准面板
                            CoolTestDataPanel.CollectDataList = new CollectionDataMuster(CoolTestDataPanel, 1);

                            //把列表中第一个设置为表单标准显示，默认第一个是主面板
                            StandardTestDataPanel = StdTestPanelList[0];
                            // Index 0 must exist; an empty StdTestPanelList would throw at the
                            // line above. A second standard panel is bound only when at least two
                            // panels exist.
                            if (StdTestPanelList.Count > 1)
                                StandardTestDataPanel2 = StdTestPanelList[1];
                        });

                    // Gives the UI-thread list replacement time to settle before readings are
                    // added to the new lists.
                    Thread.Sleep(200);

                    // The external cold-junction temperature is read first, only for a cool panel
                    // that needs channel configuration.
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        ReadExternalCJCTemperature();
                    }

                    // The entry with collection index 1 in the new list is marked as collecting
                    // for the length of the sensor read.
                    var processInfoWithSolution = StandardTestDataPanel
                        .CollectDataList.FirstOrDefault(t => t.CollectionIndex == 1);

                    if (processInfoWithSolution != null)
                    {
                        processInfoWithSolution.IsCollecting = true;
                    }

                    var ss1 = ReadStandardTemperatureSensor(1);

                    if (ss1 != null)
                    {
                        // The reading takes the collection index of that entry and is then added
                        // on the UI thread, because the list is bound to the view.
                        ss1.CollectionIndex = processInfoWithSolution.CollectionIndex;
                        DispatcherInvoke(() =>
                            {
                                StandardTestDataPanel.CollectDataList.Add(ss1);
                            });
                    }

                    if (processInfoWithSolution != null)
                    {
                        processInfoWithSolution.IsCollecting = false;
                    }

                    // The same steps run for the second reference. Each step is skipped when no
                    // second standard panel is bound.
                    processInfoWithSolution = StandardTestDataPanel2 == null ? null : StandardTestDataPanel2
                        .CollectDataList.FirstOrDefault(t => t.CollectionIndex == 1);

                    if (processInfoWithSolution != null)
                    {
                        processInfoWithSolution.IsCollecting = true;
                    }

                    var ss2 = StandardTestDataPanel2 == null ? null : ReadStandardTemperatureSensor(2);

                    if (ss2 != null)
                    {
                        ss2.CollectionIndex = processInfoWithSolution.CollectionIndex;
                        DispatcherInvoke(() =>
                        {
                            StandardTestDataPanel2.CollectDataList.Add(ss2);
                        });
                    }

                    if (processInfoWithSolution != null)
                    {
                        processInfoWithSolution.IsCollecting = false;
                    }

                    // Marks the readings as ready for the operator, then stops the simple DAQ scan
                    // before the wait.
                    IsVerifyCollectDataFinished = true;
                    StopSimpleDAQScan();

                    // Polls every 200 ms. The loop exits on task stop, OK, cleared
                    // EnableVerifyCollecteData or Redo; only Redo restarts the outer loop.
                    while ((IsTaskRunning() && !IsCollectionPanelClickOk) && EnableVerifyCollecteData)
                    {
                        if (IsCollectionPanelClickRedo)
                        {
                            break;
                        }
                        Thread.Sleep(200);
                    }

                } while (IsCollectionPanelClickRedo);
            }
            finally
            {
                // Runs even on an exception, so the next verification starts with every flag
                // cleared and verification disabled.
                EnableVerifyCollecteData = false;
                IsVerifyCollectDataFinished = false;
                IsCollectionPanelClickRedo = false;
                IsCollectionPanelClickOk = false;
            }
        }

        /// <summary>
        /// 初始化标准装置面板
        /// </summary>
        /// <param name="labDevices">实验室装置</param>
        protected override void InitStandardTestDataPanel(List<LabDevice> labDevices)
        {
            // A null or empty device list returns at once and keeps the existing panels and
            // reference sensors.
            if (labDevices == null || labDevices.Count == 0) return;

            // The panel list and the profile's reference sensors are cleared on the UI thread; the
            // sensor list is created first when the profile has none.
            DispatcherInvoke(() =>
            {
                StdTestPanelList.Clear();
                if (this.CalibrationTask.CalProfile.ReferenceSensors == null)
                    this.CalibrationTask.CalProfile.ReferenceSensors = new List<LabDevice>();
                this.CalibrationTask.CalProfile.ReferenceSensors.Clear();
            });
            for (int i = 0; i < labDevices.Count; i++)
            {
                var labDevice = labDevices[i];
                // Devices are numbered 1..n only when there is more than one. A single device
                // keeps its existing SortNumber.
                if (labDevices.Count > 1)
                    labDevice.SortNumber = i + 1;

                var stdPanel = new StandardDeviceTestPanel(this, labDevice);
                // Every panel is set up as a general temperature sensor whose channel must be
                // configured and which supports automatic reference reading.
                stdPanel.ReferenceFeature = TemperatureReferenceFeature.GeneralTemperatureSensor;
                //通道需要设置
                stdPanel.IsNeedConfigChannel = true;
                stdPanel.SupportAutoReadingReference = true;

                // The panel and its device are added together, so StdTestPanelList and
                // ReferenceSensors stay in the same order.
                DispatcherInvoke(() =>
                {
                    StdTestPanelList.Add(stdPanel);
                    this.CalibrationTask.CalProfile.ReferenceSensors.Add(labDevice);
                });

                // The first device becomes the main standard panel and the second becomes the
                // second reference, which also turns on its display. Example: with three devices,
                // panels 1 and 2 are bound and panel 3 exists only in StdTestPanelList.
                if (i == 0)
                {
                    StandardTestDataPanel = stdPanel;
                    base.CalibrationTask.RaiseOutputSingalUnitPropertyChanged();
                }
                if (i == 1)
                {
                    StandardTestDataPanel2 = stdPanel;
                    IsShowSecondReference = true;
                    base.CalibrationTask.RaiseOutputSingalUnitPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 初始化图形
        /// </summary>
        protected override void InitializeChart()
        {
            // In device sharing mode the base chart setup is used unchanged.
            if (IsEnabledDeviceSharingMode)
            {
                base.InitializeChart();
            }
            else
            {
                DispatcherInvoke(() =>
                {
                    // All existing lines are removed on the UI thread before rebuilding, so a
                    // repeated call does not duplicate lines.
                    Lines.Clear();
                    MarkLines.Clear();
                    ListViewLines.Clear();

                    string refName = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_REFERENCEINSTRUMENT");
                    string ctrName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURECONTROLLER");
                    // The controller line is added to both charts only when the working controller
                    // can communicate.
                    if (HasCommunicationCapability(WorkingTemperatureController))
                    {
                        RealTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(ctrName, new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
                        Lines.Add(RealTemperatureLine);

                        ListViewRealTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(ctrName, new List<Cal2Chart2DPoint>(), new Pen(Brushes.Blue, 1));
                        ListViewLines.Add(ListViewRealTemperatureLine);
                    }

                    var trackCount = StdTestPanelList.Count;
                    var index = 0;
                    var allBrushes = new List<Brush>
                        {
                            Brushes.Violet,
                            Brushes.LimeGreen,
                            Brushes.Aqua
                        };
                    var useBrushes = new List<Brush>();
                    Brush brush = null;
                    SecondaryTemperatureLines = new List<Cal2Chart2DLine<Cal2Chart2DPoint>>();
                    _ListViewSecondaryTemperatureLines = new List<Cal2Chart2DLine<Cal2Chart2DPoint>>();
                    // One line per reference panel is added to each chart, in StdTestPanelList
                    // order. AddChartPoint pairs panels and lines by that shared index.
                    StdTestPanelList.ForEach(t =>
                        {
                            index++;
                            // With more than one panel the names get a 1-based suffix (reference
                            // name plus 1, then 2). A single panel keeps the plain name.
                            if (trackCount > 1)
                                refName = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_REFERENCEINSTRUMENT") + index;
                            // Each panel takes the first of the three brushes not yet used:
                            // violet, then lime green, then aqua.
                            brush = allBrushes.Where(b => !useBrushes.Contains(b)).FirstOrDefault();
                            useBrushes.Add(brush);
                            var refLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(refName, new List<Cal2Chart2DPoint>(), new Pen(brush, 1));

                            SecondaryTemperatureLines.Add(refLine);
                            Lines.Add(refLine);

                            // The list-view line gets its own line object in the same colour and
                            // is kept in _ListViewSecondaryTemperatureLines.
                            // ListViewSecondaryTemperatureLine ends up holding the last panel's
                            // line.
                            ListViewSecondaryTemperatureLine = new Cal2Chart2DLine<Cal2Chart2DPoint>(refName, new List<Cal2Chart2DPoint>(), new Pen(brush, 1));
                            ListViewLines.Add(ListViewSecondaryTemperatureLine);
                            _ListViewSecondaryTemperatureLines.Add(ListViewSecondaryTemperatureLine);
                        });
                });
            }
        }

        /// <summary>
        /// 获取现在的温度（进入设定点准备阶段时开始调用或调用启动方法）
        /// </summary>
        public override void GetPresentTemperature()
        {
            // Measures the time since the previous read, so each cycle's wait covers only what is
            // left of the two-second period.
            Stopwatch sw = new Stopwatch();
            try
            {
                int noTemperatureCount = 0;
                // The chart time axis starts here, and each point's TimeLong is measured from this
                // moment.
                this._ChartStartTime = DateTime.Now;

                // Gets the task manager for the working controller, which supplies its current
                // temperature.
                var tctm = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController];
                // The loop runs until the task stops, an auto-standby over-temperature stop
                // returns, or an exception ends it.
                while (true)
                {
                    if (!IsContinueRunningTask())
                    {
                        break;
                    }

                    // 增加一个进行读数的间隔时间保证每两秒读一次数据
                    int waitMs = (int)(2000 - sw.ElapsedMilliseconds);
                    // Example: a cycle whose work took 1500 ms sleeps 500 ms, and one that took
                    // 2500 ms sleeps the 100 ms minimum. The first cycle sleeps the full 2000 ms,
                    // because the stopwatch has not run yet.
                    if (waitMs < 100) waitMs = 100;
                    Thread.Sleep(waitMs);
                    sw.Restart();

                    // Nothing is read until at least one chart line exists.
                    if (RealTemperatureLine == null && SecondaryTemperatureLine == null && SecondaryTemperatureLines == null)
                    {
                        continue;
                    }

                    TemperatureControllerProcessValue tempControllerProcessValue = null;

                    if (IsExistAvailableTempController && tctm != null)
                    {
                        try
                        {
                            tempControllerProcessValue = tctm.CurrentTemperature;
                        }
                        catch (ThreadAbortException) { throw; }
                        catch (Exception ex)
                        {
                            // A failed read is logged and then handled the same way as a missing
                            // reading.
                            if (!(ex is ThreadAbortException)) Cal2Logger.Instance.Exception(ex);
                        }

                        // A missing or empty reading sets both temperatures to Empty. The cycle
                        // skips charting and the stability update.
                        if (tempControllerProcessValue == null || tempControllerProcessValue.MeasureTemperature == null || tempControllerProcessValue.MeasureTemperature.IsEmpty())
                        {
                            noTemperatureCount++;
                            ControllerMeasureTemperature = CurrentTemperature = Temperature.Empty;
                            // From the third missed reading in a row, each further miss removes
                            // the earliest three seconds from the stability collector.
                            if (noTemperatureCount >= 3 && dataCollector != null)
                                dataCollector.RemoveEarliestData(TimeSpan.FromSeconds(3));
                            continue;
                        }

                        // A valid reading resets the miss count.
                        noTemperatureCount = 0;

                        // The reading is converted to the unit of the current set point's
                        // calibration temperature. CurrentTemperature follows it only when the
                        // controller is the chosen data source.
                        ControllerMeasureTemperature = tempControllerProcessValue.MeasureTemperature.ToOtherUnit(this.CurrentSetPoint.BindingCalPointTemperature.Unit) as Temperature;
                        if (CurrentTemperatureDataSource == TemperatureDataSource.Controller)
                            CurrentTemperature = ControllerMeasureTemperature;

                        // The controller counts as controlling in the constant, normal and
                        // over-temperature controlling states.
                        IsControllingOfTemperatureController = tempControllerProcessValue.ControlState == ControllingTemperatureState.ConstantControlling || tempControllerProcessValue.ControlState == ControllingTemperatureState.Controlling || tempControllerProcessValue.ControlState == ControllingTemperatureState.OverTemperatureControlling;
                    }

                    if (!IsEnabledDeviceSharingMode)
                    {
                        // StopAddChartPoint can skip the reference reads and the charting for this
                        // cycle.
                        if (StopAddChartPoint())
                        {
                            continue;
                        }

                        // 标记正在读取基准温度
                        isReadingStandardTemperature = true;
                        // The try/finally clears the reading flag even when a sensor read throws.
                        try
                        {
                            GetCJCTemperatureOfPointCalibrationProcess();
                            ReadStandardTemperatureSensor(1);
                            ReadStandardTemperatureSensor(2);
                        }
                        finally
                        {
                            // 标记读取基准温度结束
                            isReadingStandardTemperature = false;
                        }

                        //标准值每个都收到才进入曲线添加
                        if (StdTestPanelList.Any(t => t.TestPanelData.TemperatureValue == null))
                        {
                            // A point is charted only when every panel has a reference value.
                            // AddChartPoint reads every panel's TemperatureValue without a null
                            // check.
                            continue;
                        }
                    }

                    // A missing or NaN current temperature skips charting, alarms and stability
                    // for this cycle.
                    if (CurrentTemperature == null || double.IsNaN(CurrentTemperature.Value))
                    {
                        continue;
                    }
                    AddChartPoint();

                    //如果设定点存在温度过程过程模板，并且当前温度超出保护温度范围
                    if (CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile != null
                        && CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsOverTemperature(CurrentTemperature))
                    {
                        //将发生超温保护指令，记录该指令
                        var message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXECUTEOVERTEMPPROTECTION");
                        // The over-temperature event is written to the process log and the logger,
                        // and the alarm is started only when it is not already sounding.
                        AddCalibrateProcessLog(message);
                        Cal2Logger.Instance.Info(message);

                        //超温报警即时变量化，防止报警处理系统未启动导致读取数据出错
                        if (!AlarmHelper.IsAlarming) AlarmHelper.StartAlarm();
                        //当前测试点接受超温保护处理时，将暂停实验，测量控温全部停止，最后一步执行执行躺眠指令
                        if (this.CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsAutoStandbyWhenOverTemperature)
                        {
                            //将开始进入超温保护指令，记录该指令
                            message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_OVERTEMPPROTECTION_AUTOSTOP");
                            AddCalibrateProcessLog(message);
                            Cal2Logger.Instance.Info(message);
                            // With auto standby on, calibration is stopped and the method returns,
                            // which ends the reading loop for good.
                            StopCalibration(false, false, true);
                            return;
                        }

                    }
                    else
                    {
                        // A reading inside the protection range, or a set point with no such
                        // profile, stops the alarm.
                        AlarmHelper.StopAlarm();
                    }
                    // The up/down limit lines are drawn unless an over-temperature test is running
                    // without needing stability.
                    if (!RunningOverTemperatureTest || CurrentCalibrationParameter.IsOverTemperatureNeedWaitingStability)
                    {
                        if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.StartUpHeatingSource || CurrentPointCalibrateProcess == SetPointCalibrateProcess.PowerOnProgressTempAch)
                        {
                            DrawUpDownLineBeforeCalibrating();
                        }
                        else if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.Calibrating)
                        {
                            DrawUpDownLineCalibrating();
                        }
                    }

                    // The current temperature feeds the stability collector. The standard
                    // temperature is used when the current one is empty, and the stability flag
                    // follows the collector.
                    if (dataCollector != null)
                    {
                        if (CurrentTemperature != null && !CurrentTemperature.IsEmpty())
                            dataCollector.Add(CurrentTemperature.Value);
                        else if (StandardTemperature != null && !StandardTemperature.IsEmpty())
                            dataCollector.Add(StandardTemperature.Value);

                        IsStableOfTemperatureController = dataCollector.IsStable;
                    }

                    // Runs at the end of every cycle that reached charting.
                    UpdateFluctuationAndControlDeviation();
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                // Any other exception is logged and ends the loop; a thread abort ends it quietly.
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                sw.Stop();
                sw = null;
            }
        }

        /// <summary>
        /// 添加图形中的曲线
        /// </summary>
        public override void AddChartPoint()
        {
            try
            {
                if (IsEnabledDeviceSharingMode)
                {
                    // In sharing mode charting is left entirely to the base.
                    base.AddChartPoint();
                    return;
                }

                // Limits the chart to about one point per second, measured from the previous
                // controller point's time.
                if (lastPoint != null && (DateTime.Now - lastPoint.TimeAt).TotalSeconds < 1) return;

                DateTime nowTime = DateTime.Now;


                // 先判断数据有效性


                // 取得当前温度的曲线值
                bool isShowTemperatureControllerValue = HasCommunicationCapability(WorkingTemperatureController) && ControllerMeasureTemperature != null && !ControllerMeasureTemperature.IsEmpty() && !double.IsInfinity(ControllerMeasureTemperature.Value);

                var newPoint = new Cal2Chart2DPoint();
                var lvNewPoint = new Cal2Chart2DPoint();

                double ctrValue = double.NaN;
                double refTemp = double.NaN;
                if (isShowTemperatureControllerValue)
                {
                    newPoint.YValue = ControllerMeasureTemperature.Value;
                    //为了使曲线加载快点,数据一次性组装好
                    ctrValue = ControllerMeasureTemperature.Value;
                    newPoint.TimeAt = nowTime;
                    newPoint.TimeLong = nowTime - _ChartStartTime;
                    // The list-view point is a copy made through export and import, so the two
                    // charts do not share one point object.
                    lvNewPoint.ImportData(newPoint.ExportData());
                }

                Cal2Chart2DPoint secondaryPoint = null;
                Cal2Chart2DPoint lvSecondaryPoint = null;
                List<Cal2Chart2DPoint> secondaryPoints = new List<Cal2Chart2DPoint>();
                List<Cal2Chart2DPoint> lvSecondaryPoints = new List<Cal2Chart2DPoint>();
                List<double> stdTV = new List<double>();
                List<Selbera.Domain.Unit> stdTVUnit = new List<Selbera.Domain.Unit>();
                // Collects each panel's value, unit and a pair of points in StdTestPanelList
                // order. refTemp ends up holding the last panel's value for the log entry.
                StdTestPanelList.ForEach(t =>
                {
                    stdTV.Add(t.TestPanelData.TemperatureValue.Value);
                    stdTVUnit.Add(t.TestPanelData.TemperatureValue.Unit);
                    secondaryPoint = new Cal2Chart2DPoint();
                    lvSecondaryPoint = new Cal2Chart2DPoint();
                    secondaryPoint.YValue = t.TestPanelData.TemperatureValue.Value;
                    refTemp = t.TestPanelData.TemperatureValue.Value;
                    secondaryPoint.TimeAt = nowTime;
                    secondaryPoint.TimeLong = nowTime - _ChartStartTime;

                    lvSecondaryPoint.ImportData(secondaryPoint.ExportData());

                    secondaryPoints.Add(secondaryPoint);
                    lvSecondaryPoints.Add(lvSecondaryPoint);
                });

                // 记录当前温度曲线的读取时刻日志
                AddProcessInfo(CreateChartPointProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_DRAWCHART"), ctrValue, refTemp), false);

                DispatcherInvoke(() =>
                {
                    //Chart1
                    if (RealTemperatureLine != null & isShowTemperatureControllerValue)
                    {
                        // The label uses ControllerDisplayDecimals. Example: with 2 decimals,
                        // 25.0371 in °C is shown as "25.04" followed by the unit.
                        RealTemperatureLine.LastPointText = ListViewRealTemperatureLine.LastPointText = ControllerMeasureTemperature.Value.ToString(String.Format("F{0}", ControllerDisplayDecimals)) + ControllerMeasureTemperature.Unit.ToString();
                        RealTemperatureLine.AppendPoints(new List<Cal2Chart2DPoint> { newPoint });
                        ListViewRealTemperatureLine.AppendPoints(new List<Cal2Chart2DPoint> { lvNewPoint });
                    }
                    if (SecondaryTemperatureLines != null && SecondaryTemperatureLines.Count != 0)
                    {
                        int index = -1;

                        // The index pairs each line with the panel value, unit and points gathered
                        // above, so both line lists must match StdTestPanelList in count and
                        // order.
                        SecondaryTemperatureLines.ForEach(t =>
                        {
                            index++;

                            t.LastPointText = _ListViewSecondaryTemperatureLines[index].LastPointText = stdTV[index].ToString(String.Format("F{0}", ControllerDisplayDecimals)) + stdTVUnit[index].ToString();
                            t.AppendPoints(new List<Cal2Chart2DPoint> { secondaryPoints[index] });
                            _ListViewSecondaryTemperatureLines[index].AppendPoints(new List<Cal2Chart2DPoint> { lvSecondaryPoints[index] });
                        });
                    }
                });

                // Stored for the one-second limit on the next call.
                lastPoint = newPoint;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更新测量波动度
        /// </summary>
        protected override void UpdateMeasuringFluctuation()
        {
        }

        #endregion
    }
}
