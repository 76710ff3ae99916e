/*
 * Runs the calibration, adjustment and device-scanning workflow for digital pressure gauges as an
 * abstract view model, and subclasses supply the per-point test records through virtual hooks such
 * as GetRoundTripSetPointData and GetStabilitySetPointData. CalibrationProcess can first run one
 * stability pass, then loops over the cycles through CalibratePointsForCurrentCycle. That method
 * walks each segment up and then down, waits for stable pressure and confirmed readings, and
 * stores reference and gauge values. The worker and the UI coordinate only through ProgramStatus:
 * commands set values such as Pausing, Stopping, CalNextPoint or CollectingData, and the polling
 * loops react by rewinding or advancing their point counters. Adjustment mode follows a parallel
 * path from EnterAdjustmentModeMethod through StartAdjustment, AdjustmentProcess and
 * SaveAdjustmentData.
 */
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.UserPlugin;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Domain;
using Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Selbera.Comm.Devices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Threading;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram
{
    public abstract class DigitalPressureGaugeTestProgramViewModelBase : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Candidate gauge resolutions, from coarsest to finest, one per step of decimal places.
        /// CreateUUTObject takes the first entry whose GetPointPlaces result equals that of the
        /// recognized reading, so the order of this list decides which entry wins if two ever give
        /// the same result.
        /// </summary>
        protected List<double> ResolutionList = new List<double>() { 1d, 0.1, 0.01, 0.001, 0.0001, 0.00001};

        /// <summary>
        /// 调零点数据的判定误差
        /// </summary>
        public double AdjustmentPointMaxTolerance = double.NaN;

        #region Properties

        //声明一个私有变量_AdjustmentUUTTestPanels， 来实现AdjustmentUUTTestPanels属性的通知， 用于获取调零界面被选中调零的UUT。
        private ObservableCollection<UUTTestPanelViewModelBase> _AdjustmentUUTTestPanels;


        /// <summary>
        /// Read from the product info on every access rather than cached here. The constructor uses
        /// it to hide the scan button, and IsSupportDUTRealTimeReadingOnStation builds on it.
        /// </summary>
        public bool IsMeteorologicalVersion
        {
            get
            {
                return ACalProductInfo.IsPressureMet;
            }
        }

        /// <summary>
        /// True only when the product flag is set and the recognizer is not Gen2. When true,
        /// station panels read their own gauges: ReadUUTLiveData stops calling GetPressure,
        /// InitializeUUTReadingDevice skips opening devices, and closing the window or opening the
        /// station configuration shuts each station's reader down.
        /// </summary>
        public bool IsSupportDUTRealTimeReadingOnStation
        {
            get
            {
                if (IsMeteorologicalVersion)
                {
                    return !IsGen2Recognizer;
                }

                return false;
            }
        }

        /// <summary>
        /// 当前测试路线(0,上升;1,下降)
        /// </summary>
        public TestStroke CurrStroke
        {
            get
            {
                return _CurrStroke;
            }
            set
            {
                SetPropertyValue(ref _CurrStroke, value, () => CurrStroke);
            }
        }
        /// <summary>
        /// Starts as Up. CalibratePointsForCurrentCycle rewrites it at the start of each stroke,
        /// and OpenDataInputPanel reads it to decide whether an up or down stored reading is put
        /// back into the input box.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Up;

        /// <summary>
        /// 点数总次数
        /// </summary>
        public int PointCount
        {
            get
            {
                return _PointCount;
            }
            set
            {
                // Change notifications for the two navigation properties are raised only when the
                // count actually changes. Those getters also depend on ProgramStatus and on
                // backing flags that the point walk writes directly without raising any
                // notification.
                if (SetPropertyValue(ref _PointCount, value, () => PointCount))
                {
                    RaisePropertyChanged(() => CanCalPreviousPoint);
                    RaisePropertyChanged(() => CanCalNextPoint);
                }
            }
        }
        private int _PointCount = 0;

        public override bool CanCalPreviousPoint
        {
            get
            {
                // The cached flag is reported only while calibrating, over-pressuring or
                // collecting data. In every other state, such as paused or stopped, stepping back
                // is refused whatever the flag holds.
                if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return _CanCalPreviousPoint;
                }
                return false;
            }
        }

        public override bool CanCalNextPoint
        {
            get
            {
                if (ProgramStatus == TestProgramStatus.Calibrating || ProgramStatus == TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // A profile with fewer than two points has nothing to step to, so the command
                    // stays disabled even though the walk sets the backing flag to true for every
                    // point.
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2)
                        return false;
                    return _CanCalNextPoint;
                }
                return false;
            }
        }

        /// <summary>
        /// Holds the panels being adjusted. EnterAdjustmentMode passes the whole UUTTestPanels
        /// collection object, and EnterAdjustmentModeForSelectedUUT passes the caller's list. Every
        /// adjustment method afterwards works only on this collection.
        /// </summary>
        public ObservableCollection<UUTTestPanelViewModelBase> AdjustmentUUTTestPanels
        {
            get
            {
                return _AdjustmentUUTTestPanels;
            }
            set
            {
                //属性通知方法, 在数据赋值前后触发属性修改事件。
                SetPropertyValue(ref _AdjustmentUUTTestPanels, value, () => AdjustmentUUTTestPanels);
            }
        }

        /// <summary>
        /// Set to true only by EnterAdjustmentModeForSelectedUUT and to false by
        /// EnterAdjustmentMode. ExitAdjustmentMode reads it to decide whether to reopen the options
        /// window shown after a finished test.
        /// </summary>
        public bool IsEnterAdjustmentModelFromCalFinishedWindow
        {
            get
            {
                return _IsEnterAdjustmentModelFromCalFinishedWindow;
            }
            set
            {
                SetPropertyValue(ref _IsEnterAdjustmentModelFromCalFinishedWindow, value, () => IsEnterAdjustmentModelFromCalFinishedWindow);
            }
        }
        #endregion

        #region Commands
        //Command Implement


        /// <summary>
        /// 恢复调零数据命令(单个)
        /// </summary>
        public IDelegateCommand RestoreAdjustmentDataCommand
        {
            get;
            private set;
        }
        

        
        

        /// <summary>
        /// 取消去皮命令
        /// </summary>
        public IDelegateCommand CancelClearCommand
        {
            get;
            private set;
        }
        #endregion

        #region Field - Adjustment

        private bool _IsEnterAdjustmentModelFromCalFinishedWindow = false;
        /// <summary>
        /// Holds the ProgramStatus captured on entering adjustment mode. ExitAdjustmentMode
        /// restores it in its finally block, so the calibration screen returns to its earlier state
        /// even when device cleanup throws.
        /// </summary>
        TestProgramStatus _StateBeforEnterAdjustmentMode = TestProgramStatus.NoStartup;
        #endregion





        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the DigitalPressureGaugeTestProgramViewModelBase class.
        /// </summary>
        public DigitalPressureGaugeTestProgramViewModelBase()
        {
            // Both commands take the panel as their parameter, so one command instance serves
            // every panel row and acts only on the panel that raised it.
            RestoreAdjustmentDataCommand = new DelegateCommand<UUTTestPanelViewModelBase>(RestoreAdjustmentData);
            CancelClearCommand = new DelegateCommand<UUTTestPanelViewModelBase>(CancelClear);

            // The scan button is hidden in the meteorological product. Automatic adjustment is
            // switched on for every instance of this view model.
            IsShowScanUUTButton = !IsMeteorologicalVersion;
            AutoAdjustmentEnabled = true;
        }
        #endregion

        /// <summary>
        /// Backing flags for CanCalPreviousPoint and CanCalNextPoint.
        /// CalibratePointsForCurrentCycle recomputes them for every visited point from the walk
        /// position and the stroke direction.
        /// </summary>
        private bool _CanCalPreviousPoint = false;

        private bool _CanCalNextPoint = false;

        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();

            // Manual entry only applies when no instrument recognizer is in use. With a
            // recognizer, readings come from AutoReadUUTValue, and this override leaves
            // IsOpenDataInputPanel as the base left it.
            if (!EnabledInstrumentReconginer)
            {
                // isOpen starts true and is cleared as soon as one panel needs typed input. The
                // final line inverts it, so the panel opens if at least one gauge is not read over
                // a live, non-virtual connection.
                bool isOpen = true;

                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    // Every entry in UUTTestPanels is expected to be a
                    // DigitalPressureGaugeTestPanelViewModelBase, because the cast result is used
                    // without a null check.
                    var panel = UUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;

                    // 若数字压力计的输入框为压力计联网获取值,需阻塞协议压力值赋值给数字压力计,需首先断言压力计通讯连接正常且非虚拟模式
                    if (panel.WorkingDigitalPressureGauge != null && panel.WorkingDigitalPressureGauge.CommInstance != null && !panel.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                    {
                        // A networked gauge supplies its own reading, so its value counts as
                        // confirmed at once and no typed value is asked for.
                        panel.IsConfirmUUTValue = true;
                    }
                    else
                    {
                        // The set point is the fallback value. Any reading already stored for this
                        // point and stroke overwrites it below, so reopening the panel shows what
                        // was entered before.
                        panel.UUTValue = CurrentSetPoint.SetPoint;

                        // The record index flattens (point, cycle) into one list position:
                        // PointIndex * CycleCount + CycleIndex - 1. With 3 cycles, PointIndex 2
                        // and CycleIndex 2 give 2*3+2-1 = 7, so every point keeps its cycles side
                        // by side.
                        var sd = GetRoundTripSetPointData(UUTTestPanels[i].UUTTestData, (PointIndex * CycleCount + CycleIndex - 1));
                        if (CurrStroke == TestStroke.Up)
                        {
                            if (!Double.IsNaN(sd.AscUUTValue))
                                panel.UUTValue = sd.AscUUTValue;
                        }
                        else
                        {
                            // On the down stroke the stored down reading is preferred. If none
                            // exists yet, the up reading of the same point is shown, so the
                            // operator starts from the nearest known value instead of the bare set
                            // point.
                            if (!Double.IsNaN(sd.DescUUTValue))
                                panel.UUTValue = sd.DescUUTValue;
                            else
                            {
                                if (!Double.IsNaN(sd.AscUUTValue))
                                    panel.UUTValue = sd.AscUUTValue;
                            }
                        }

                        isOpen = false;
                    }
                }

                // The panel opens exactly when some gauge needs manual entry. If every gauge is
                // read over a live connection, isOpen stays true and the panel is closed.
                IsOpenDataInputPanel = !isOpen;
            }
        }

        #region Methods(Calibration)

        /// <summary>
        /// 校准过程
        /// </summary>
        public override void CalibrationProcess()
        {
            // Sets Calibrating, stamps start dates, optionally runs a single stability pass, then
            // runs every cycle. It then optionally waits on the stability panel and finally marks
            // the test Finished. Each checkpoint returns early on Stopping, so an interrupted run
            // never reaches the finish stamps.
            try
            {
                ProgramStatus = TestProgramStatus.Calibrating;

                //计算稳定性时,需显示选择数据列表
                this.IsOpenCycleStabilityDataPanel = false;

                // The profile reference is read once here. Cycle count, point count, range type
                // and negative-point count below all come from this same object for the whole run.
                var profile = CalibrationProfile;

                foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                {
                    // Finish dates are cleared at the start and written only after every cycle
                    // completes, so a stopped run leaves FinishTestDate null.
                    panel.UUTTestData.StartTestDate = DateTime.Now;
                    panel.UUTTestData.FinishTestDate = null;
                    // A hook that does nothing in this class. Subclasses can reset per-set-point
                    // timing in each panel's test data before any point is measured.
                    InitializeSetPointTestTime(panel.UUTTestData);
                }

                // The stability pre-pass needs a subclass to report at least one gauge needing
                // stability. The false argument asks without checking the previous reading, unlike
                // the true used after the cycles.
                if (GetIsExistGaugeNeedCheckStability(false))
                {
                    // A hook that does nothing here. It runs whenever a gauge needs stability
                    // checking, even when the standard stability method is off and no pre-pass
                    // follows.
                    AutoEnterCalibrationDataLastTime();

                    // With the standard method, stability readings are taken in a dedicated pass
                    // before the normal cycles. Otherwise they are collected during cycle 1 of the
                    // normal run, and the stability panel is shown after all cycles.
                    if (GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod)
                    {
                        // The stability pass is a single cycle. CycleCount is set to 1 so the
                        // record index formula used during the pass stays within one cycle.
                        CycleCount = 1;
                        PointCount = profile.Points.Count;

                        // The loop body runs exactly once. It keeps the same pause and stop
                        // checkpoints as the main cycle loop.
                        for (int i = 0; i < 1; i++)
                        {
                            //跳出校准-1
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }

                            // CycleIndex is 1-based for the index formula, and PointIndex -1 marks
                            // that no point of the new cycle has been visited yet.
                            CycleIndex = i + 1;
                            PointIndex = -1;

                            // A compound range with ascending points and at least two negative
                            // points is split into two walks. With 7 points and
                            // NegativeSetPointNumber 3, the first call walks indices 1 down to 0
                            // as the negative segment, and the second walks 2 through 6.
                            if (profile.Range.RangeType == PressureRangeType.Compound)
                            {
                                if (profile.isPointsInAscOrder() && profile.NegativeSetPointNumber > 1)
                                {
                                    // The final true makes CalibratePointsForCurrentCycle write
                                    // stability records and skip the direction arrows and the
                                    // round-trip records.
                                    CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0, true, true);
                                    CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, profile.Points.Count - 1, false, true);
                                }
                                else
                                {
                                    CalibratePointsForCurrentCycle(0, profile.Points.Count - 1, false, true);
                                }
                            }
                            else
                            {
                                CalibratePointsForCurrentCycle(0, profile.Points.Count - 1, false, true);
                            }

                            //清除本轮稳定性的显示
                            for (int j = 0; j < this.UUTTestPanels.Count; j++)
                            {
                                // After the pass, each gauge panel drops its reference to the
                                // stability record, so later cycles do not keep showing the pass's
                                // values.
                                var panel = this.UUTTestPanels[j] as DigitalPressureGaugeTestPanelViewModelBase;
                                if(panel != null)
                                    panel.SelectedStabilitySetPointData = null;
                            }

                            //跳出校准-2
                            if (ProgramStatus == TestProgramStatus.Pausing)
                            {
                                SetPauseStatus();
                            }
                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                        }

                        // The data input panel is closed before the stability panel opens. The
                        // stability panel stays up until the user closes it, which clears
                        // IsOpenCycleStabilityDataPanel.
                        this.IsOpenDataInputPanel = false;
                        this.IsOpenDataInputPanel = false;
                        this.IsOpenCycleStabilityDataPanel = true;

                        // Polls until the stability panel is closed. A stop request ends the whole
                        // calibration here, without finish dates.
                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping)
                                return;

                            DispatcherSleeper.Sleep(0.1);

                        } while (this.IsOpenCycleStabilityDataPanel);


                        // An empty message means nothing needs the user's attention. A non-empty
                        // one is shown with Continue and Stop buttons. The third button is
                        // collapsed and never visible.
                        string message = CalculateStabilityTestItem();
                        if (!string.IsNullOrEmpty(message))
                        {
                            MessageBoxResult result = MessageBoxResult.None;

                            // The message box must be shown on the UI thread, so the call is
                            // marshalled through DispatcherInvoke and the result is read back from
                            // the captured variable.
                            DispatcherInvoke(() =>
                            {
                                result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message,
                                    new List<ACalMessageBoxButton>()
                                    {
                                        new ACalMessageBoxButton()
                                        {
                                            Content = LanguageHelper.Instance.GetString("LANG_BUTTON_CONTINUE"),
                                            ClickResult = MessageBoxResult.Yes,
                                            IsDefault = true,
                                            Visibility = Visibility.Visible
                                        },
                                        new ACalMessageBoxButton()
                                        {
                                            Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"),
                                            ClickResult = MessageBoxResult.Cancel,
                                            IsDefault = false,
                                            Visibility = Visibility.Visible
                                        },
                                        new ACalMessageBoxButton()
                                        {
                                            Content = LanguageHelper.Instance.GetString("LANG_BUTTON_CANCEL"),
                                            ClickResult = MessageBoxResult.Cancel,
                                            IsDefault = false,
                                            Visibility = Visibility.Collapsed
                                        },}
                                    );
                            });

                            // Only Continue (Yes) goes on to the normal cycles. Stop, or any other
                            // result, calls StopCalibration and ends the run.
                            if (result != MessageBoxResult.Yes)
                            {
                                StopCalibration();
                                return;
                            }
                        }
                    }
                }

                // The normal run uses the profile's own cycle count. If Cycles is 0, no points are
                // measured and the method goes straight to the finish stamps.
                CycleCount = profile.Cycles;
                PointCount = profile.Points.Count;
                for (int i = 0; i < CycleCount; i++)
                {
                    //跳出校准-1
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }

                    CycleIndex = i + 1;
                    PointIndex = -1;

                    // The same compound split as the stability pass, with negative points walked
                    // first from the innermost index towards index 0, and then the rest of the
                    // range.
                    if (profile.Range.RangeType == PressureRangeType.Compound)
                    {
                        if (profile.isPointsInAscOrder() && profile.NegativeSetPointNumber > 1)
                        {
                            // ClearTestDataStatus is a hook, empty here. It is called only on the
                            // split path, before the negative segment is walked in each cycle.
                            ClearTestDataStatus();
                            CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 2, 0, true);
                            CalibratePointsForCurrentCycle(profile.NegativeSetPointNumber - 1, profile.Points.Count - 1);
                        }
                        else
                        {
                            CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                        }
                    }
                    else
                    {
                        CalibratePointsForCurrentCycle(0, profile.Points.Count - 1);
                    }

                    //跳出校准-2
                    if (ProgramStatus == TestProgramStatus.Pausing)
                    {
                        SetPauseStatus();
                    }
                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        return;
                    }
                }

                // With the non-standard method, stability readings were taken during cycle 1. The
                // panel for choosing them opens only if a gauge still needs stability after
                // checking the last reading (true).
                if (!GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod)
                {
                    //通过判断是否有仪器需要计算稳定性项
                    if (GetIsExistGaugeNeedCheckStability(true))
                    {
                        this.IsOpenDataInputPanel = false;
                        this.IsOpenCycleStabilityDataPanel = true;

                        do
                        {
                            if (ProgramStatus == TestProgramStatus.Stopping)
                                return;

                            DispatcherSleeper.Sleep(0.1);

                        } while (this.IsOpenCycleStabilityDataPanel);
                    }
                }

                // Reached only when no checkpoint returned on Stopping, so the finish date and the
                // Finished status are set together for a complete run.
                foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
                {
                    panel.UUTTestData.FinishTestDate = DateTime.Now;
                }

                ProgramStatus = TestProgramStatus.Finished;
            }
            catch (UserException)
            {

            }
            catch (Exception ex)
            {
                // UserException is swallowed with no logging. Other exceptions are logged only
                // while the run is still active. Those raised once the status is Finished, Stopped
                // or Stopping are dropped.
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
        }

        /// <summary>
        /// 开始处理指定的某一区段的采集点
        /// </summary>
        /// <param name="startPointIndex">起始Index</param>
        /// <param name="endpointIndex">结束Index</param>
        /// <param name="isNegative">所处理区段是否为负压值</param>
        /// <param name="isExecutingIndicationOfStabilityItem">是否需要进行读取稳定性项的值</param>
        private void CalibratePointsForCurrentCycle(int startPointIndex, int endpointIndex, bool isNegative = false, bool isExecutingIndicationOfStabilityItem = false)
        {
            //跳出校准-1
            if (this.ProgramStatus == TestProgramStatus.Pausing)
            {
                // After SetPauseStatus returns, the status is tested for Stopping before any point
                // of this segment is touched.
                SetPauseStatus();
            }

            if (this.ProgramStatus == TestProgramStatus.Stopping)
                return;

            // True only if every panel has a gauge on a live, non-virtual connection. It stays
            // true for an empty panel list. Later, when pressure never settled, it lets the wait
            // end as soon as the input panel is open.
            bool isAllHaveUSBDigitalPressureGuage = true;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                var panel = UUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;

                //存在压力计未进行联网的情况
                if (panel.WorkingDigitalPressureGauge == null || panel.WorkingDigitalPressureGauge.CommInstance == null || panel.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                {
                    isAllHaveUSBDigitalPressureGuage = false;
                }
            }

            var profile = CalibrationProfile;

            // GetPoints supplies the points of this segment. For a reversed segment (start above
            // end), the PointIndex mapping below expects element j to sit at profile index start -
            // j. A null result skips the segment.
            var points = profile.GetPoints(startPointIndex, endpointIndex);
            if (points == null)
                return;

            // Both strokes are always attempted, up first. The down stroke can be cut short by
            // DefaultDescEqualAsc, in which case the up stroke has already mirrored its values
            // into the down fields.
            var strokes = new TestStroke[] { TestStroke.Up, TestStroke.Down };

            for (int s = 0; s < strokes.Length; s++)
            {
                TestStroke stroke = strokes[s];
                CurrStroke = stroke;
                // i counts visits from 1 to points.Count, and j indexes points. Up starts j at -1
                // and steps it to 0; down starts at points.Count and steps it to Count-1. With 4
                // points, up visits j = 0,1,2,3 and down visits 3,2,1,0.
                int i = 0, j = -1;

                if (stroke == TestStroke.Down)
                {
                    j = points.Count;
                }

                // Becomes true when the stability check after collection fails and the point is
                // retried. The retry visit then skips resending the set point and the one-second
                // wait, and clears the flag again.
                bool isHandled = false;

                // Every rewind below lowers i along with j, so this bound still counts exactly
                // points.Count successful visits per stroke.
                while ((++i) <= points.Count)
                {
                    if (stroke == TestStroke.Up)
                    {
                        j++;

                        // On the way up, stepping back is allowed from the second point onward (j
                        // > 0). j < points.Count always holds inside the loop, so CalNextPoint
                        // stays allowed.
                        _CanCalPreviousPoint = j > 0;
                        _CanCalNextPoint = j < points.Count;

                        //方向箭头
                        if (!isExecutingIndicationOfStabilityItem)
                        {
                            if (isNegative)
                            {
                                this.IsShowLeftDirectionArrow = true;
                                this.IsShowRightDirectionArrow = false;
                            }
                            else
                            {
                                this.IsShowLeftDirectionArrow = false;
                                this.IsShowRightDirectionArrow = true;
                            }
                        }
                    }
                    else
                    {
                        // When down readings default to the up readings, the down stroke is
                        // dropped at its first visit, before any point is set.
                        if (DefaultDescEqualAsc)
                        {
                            break;
                        }

                        j--;

                        // On the way down, stepping back means returning to a higher index, which
                        // is allowed below the top point. j >= 0 always holds inside the loop.
                        _CanCalPreviousPoint = j < points.Count - 1;
                        _CanCalNextPoint = j >= 0;

                        //方向箭头
                        if (!isExecutingIndicationOfStabilityItem)
                        {
                            if (isNegative)
                            {
                                this.IsShowLeftDirectionArrow = false;
                                this.IsShowRightDirectionArrow = true;
                            }
                            else
                            {
                                this.IsShowLeftDirectionArrow = true;
                                this.IsShowRightDirectionArrow = false;
                            }
                        }
                    }

                    // Maps the walk position to the profile index. For a reversed segment starting
                    // at 1, j = 0 and 1 give PointIndex 1 and 0. For a forward segment starting at
                    // 2, j = 0 gives PointIndex 2.
                    PointIndex = startPointIndex > endpointIndex ? startPointIndex - j : j + startPointIndex;

                    //下行首点无需重复测试时, 直接沿用上行数据
                    if (stroke == TestStroke.Down && i == 1
                        && (!profile.IsOverPressure && !profile.IsComRange || profile.IsComRange && (!profile.IsOverPressure2 && isNegative || !profile.IsOverPressure && !isNegative))
                        && ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        // Reached for the first down point, which is the same pressure as the last
                        // up point. Its up values are reused unless over-pressure applies on that
                        // side: IsOverPressure2 for the negative segment of a compound range,
                        // IsOverPressure otherwise. Reuse is also skipped when the user stepped
                        // back into it.
                        if (!isExecutingIndicationOfStabilityItem)
                        {
                            for (int p = 0; p < UUTTestPanels.Count; p++)
                            {
                                var sd = GetRoundTripSetPointData(UUTTestPanels[p].UUTTestData, (PointIndex * CycleCount + CycleIndex - 1));
                                // The up values are copied into the down fields, and then
                                // AssignmentData and Calculate run so any derived values of the
                                // record reflect the copied down reading.
                                sd.DescRefValue = sd.AscRefValue;
                                sd.DescUUTValue = sd.AscUUTValue;
                                sd.DescImageFileID = sd.AscImageFileID;
                                sd.AssignmentData();//延时
                                sd.Calculate();
                                sd.FinishTestDate = DateTime.Now;
                            }
                        }

                        //采集稳定性数据的上升和下降都在循环一的时候进行
                        if (isExecutingIndicationOfStabilityItem || CycleIndex == 1 && !GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod) 
                        {
                            // The stability record gets the same mirroring during a stability
                            // pass, or during cycle 1 of a non-standard run. No Calculate call is
                            // made for stability records.
                            for (int p = 0; p < UUTTestPanels.Count; p++)
                            {
                                var sd = GetStabilitySetPointData(UUTTestPanels[p].UUTTestData, (PointIndex));
                                sd.DescRefValue = sd.AscRefValue;
                                sd.DescUUTValue = sd.AscUUTValue;
                                sd.DescImageFileID = sd.AscImageFileID;
                                sd.FinishTestDate = DateTime.Now;
                            }
                        }
                    }
                    else
                    {
                        // 若数字压力计的输入框为压力计联网获取值,将从压力计控制器界面隐藏数字压力计输入框,避免操作冲突(输入框指向的是协议值)
                        if (!CalibrationProfile.IsReferenceJudgeStable)
                        {
                            // With controller-based judgement, a live controller decides when the
                            // pressure has settled, so the manual input panel is hidden to keep
                            // typed values from overlapping the automatic flow.
                            if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                this.IsOpenDataInputPanel = false;
                            }
                            else if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                // Without a live controller, the panel is hidden only if the
                                // reference is live and every gauge is networked. One gauge
                                // without a live connection keeps the panel available.
                                bool isOpenBalanceInput = true;
                                for (int p = 0; p < UUTTestPanels.Count; p++)
                                {
                                    var panel = UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase;

                                    // 若数字压力计的输入框为压力计联网获取值,需阻塞协议压力值赋值给数字压力计,需首先断言压力计通讯连接正常且非虚拟模式
                                    if (panel.WorkingDigitalPressureGauge == null || panel.WorkingDigitalPressureGauge.CommInstance == null || panel.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                                    {
                                        isOpenBalanceInput = false;
                                        break;
                                    }
                                }

                                if (isOpenBalanceInput)
                                    this.IsOpenDataInputPanel = false;
                            }
                        }
                        else
                        {
                            // With reference-based judgement, a live reference alone is enough to
                            // hide the manual input panel.
                            if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                            {
                                this.IsOpenDataInputPanel = false;
                            }
                        }

                        // Both indicators are cleared before the new set point is sent, so the
                        // view never shows the previous point's control or stable state for this
                        // one.
                        this.PressureControllerControlState = false;
                        this.PressureControllerStableState = false;

                        if (this.ProgramStatus == TestProgramStatus.Pausing)
                        {
                            SetPauseStatus();
                        }
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                            return;

                        // Resets transient commands left over from the previous point, such as
                        // CalNextPoint or RedoCalCurrentPoint. The wait loops below react to any
                        // of these, so they must not carry over.
                        ProgramStatus = TestProgramStatus.Calibrating;

                        // points[j] is the current set point whatever the segment direction.
                        // PointIndex, computed above, is the matching profile index used for
                        // record lookup.
                        CurrentSetPoint = points[j];
                        // The manual pressure target is offset from the set point by
                        // ManualControlPressureDiff. With a set point of 10 and a diff of 0.2, the
                        // manual panel targets 10.2.
                        ManualControlPressureValue = CurrentSetPoint.SetPoint + ManualControlPressureDiff;
                        IsShowManualControlPressurePanel = false;

                        testPointCount = 0;

                        for (int p = 0; p < UUTTestPanels.Count; p++)
                        {
                            //修复由于被测仪器会把第一次读取到的压力值进行缓存，第二次测试的情况相同的压力值会读取成第一次测试的值;
                            UUTTestPanels[p].IsConfirmUUTValue = false;

                            (UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).UUTValue = CurrentSetPoint.SetPoint;
                            // Logs each panel's pre-filled value by panel position, so the value
                            // before the gauge reading arrives can be traced per point.
                            Cal2Logger.Instance.Debug($"{p}={UUTTestPanels[p].UUTValue}");
                        }

                        for (int p = 0; p < UUTTestPanels.Count; p++)
                        {
                            // 计算稳定性项的show值与此处定义的SelectedPressureSetPointData有重复
                            if (!isExecutingIndicationOfStabilityItem)
                            {
                                // In normal passes each panel selects its round-trip record for
                                // this point and cycle, and the SetTestDataStatus hook runs. Start
                                // time is stamped only on the up stroke, so the down stroke keeps
                                // the start time from the way up.
                                UUTTestPanels[p].SelectedPressureSetPointData = GetRoundTripSetPointData(UUTTestPanels[p].UUTTestData, (PointIndex * CycleCount + CycleIndex - 1));
                                SetTestDataStatus(UUTTestPanels[p].UUTTestData, points, isNegative);

                                //上行 开始时间
                                if (stroke == TestStroke.Up)
                                {
                                    UUTTestPanels[p].SelectedPressureSetPointData.StartTestDate = DateTime.Now;
                                    UUTTestPanels[p].SelectedPressureSetPointData.FinishTestDate = null;
                                }
                            }

                            if (isExecutingIndicationOfStabilityItem)
                            {
                                // A stability pass selects the stability record instead, indexed
                                // by PointIndex alone because stability keeps one record per
                                // point, not per cycle.
                                var ssd = GetStabilitySetPointData(UUTTestPanels[p].UUTTestData, (PointIndex));
                                var pDGP = (UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase);
                                if (pDGP != null)
                                {
                                    //缓存计算稳定性的值传递给指定的属性作二级传递
                                    pDGP.SelectedStabilitySetPointData = ssd;
                                }
                            }
                        }


                        // Picks the solution devices for this set point. When the chosen reference
                        // is virtual, the reference pressure is taken to be exactly the set point.
                        GetWorkingSolutionDevice(CurrentSetPoint);
                        if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                        {
                            RealReferencePressure = new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit);
                        }

                        if (this.ProgramStatus == TestProgramStatus.Pausing)
                        {
                            // A pause requested while devices are being prepared retries this
                            // point. Both i and j are rewound so the same point is visited again.
                            if (stroke == TestStroke.Up)
                                j--;
                            else
                                j++;

                            i--;
                            continue;
                        }
                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                            return;


                        // 若不使用压力控制器的标准器做稳定判断,将不进行压力控制器的设点
                        if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                        {
                            //如果是第2点后，发送压力控制命令
                            if (!isHandled)
                            {
                                // The set point is sent in the profile range's unit, not the
                                // point's own unit field.
                                Pressure targetPressure = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);
                                // 设点有可能抛错, 若压力源为上位机,且超压时将发的流量设点设为0时抛出,此时将向用户提示,询问是否要继续校准
                                try
                                {
                                    SetTargetPressure(targetPressure);
                                }
                                catch (PressureControllerSetPressureException ex)
                                {
                                    // Only BeyondSetPointRange is turned into a question. Yes
                                    // continues the loop with i and j already advanced, so this
                                    // point is skipped with nothing recorded. Any other answer
                                    // ends the segment. Other exception types propagate.
                                    if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                                    {
                                        MessageBoxResult result = MessageBoxResult.None;

                                        DispatcherInvoke(() =>
                                        {
                                            var message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                        });

                                        if (result == MessageBoxResult.Yes)
                                            continue;
                                        return;
                                    }
                                    else
                                        throw ex;
                                }

                                // Gives the controller one second to start moving towards the new
                                // target before its state is polled.
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                // The retry visit after a failed post-collection check does not
                                // resend the set point. The flag is cleared so a later visit sends
                                // normally.
                                isHandled = false;
                            }

                            // Cleared so the wait loop below keeps polling until a new controller
                            // reading is assigned after the set point was sent.
                            RealControllerValue = null;
                        }

                        // Both start as NaN, so the first panel's tolerance sets both. With panel
                        // tolerances 0.02 and 0.05 at this set point, minTolerance is 0.02 for the
                        // stability judge and maxTolerance is 0.05 for the closeness check.
                        var minTolerance = double.NaN;
                        var maxTolerance = double.NaN;
                        // Despite its name, minRange ends up as the range of the last panel in the
                        // list. It only feeds the stability threshold span.
                        PressureRange minRange = PressureRange.Empty;

                        for (int p = 0; p < UUTTestPanels.Count; p++)
                        {
                            // Each panel's UUTInfo is expected to be a DigitalPressureGaugeInfo.
                            // The result of the as cast is used without a null check.
                            PressureGaugeInfo dgInfo = UUTTestPanels[p].UUTInfo as DigitalPressureGaugeInfo;
                            minRange = dgInfo.Range;
                            var tolerance = dgInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN);
                            if (Double.IsNaN(minTolerance) || minTolerance > tolerance)
                                minTolerance = tolerance;

                            if (Double.IsNaN(maxTolerance) || maxTolerance < tolerance)
                                maxTolerance = tolerance;
                        }

                        bool confirmedDataInput = false;    // 确认数据输入控件点击标记,用于稳定后将自动关闭输入控件
                        bool controllerStableState = false; // 控制器稳定性标记,跳出循环的标志之一
                        // Repeats the whole stability wait when the controller loses stability
                        // during the post-stable delay. controllerStableState is set true only in
                        // that case.
                        do
                        {
                            if (!CalibrationProfile.IsReferenceJudgeStable)     // 若不是压力流量稳定判断标准的判断方式
                            {
                                // 若流量需作为判断标准,需发送流量约束
                                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    int stableTimes = 0;    // 稳定计数,需连续稳定3次

                                    // Three consecutive passes must report stable before the loop
                                    // ends. Readings stable, stable, unstable, stable count 1, 2,
                                    // 0, 1, so waiting goes on.
                                    do
                                    {
                                        //跳出校准-1
                                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                                            return;

                                        // CalNextPoint or CollectingData means the user confirmed
                                        // early. The wait ends and confirmedDataInput skips the
                                        // post-collection stability check later.
                                        if (this.ProgramStatus == TestProgramStatus.CalNextPoint
                                            || this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            confirmedDataInput = true;
                                            break;
                                        }

                                        // These commands also end the wait. The status checks
                                        // after the outer loop decide whether to rewind, step back
                                        // or collect.
                                        if (this.ProgramStatus == TestProgramStatus.Pausing
                                            || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                            || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                                            || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                                            break;

                                        // No reading yet, or a faulted one, neither counts nor
                                        // resets the stable counter. The loop condition keeps
                                        // polling.
                                        if (RealControllerValue == null)
                                            continue;

                                        if (RealControllerValue.IsFault)
                                            continue;

                                        if (RealControllerValue.ControlMode == PressureControlMode.Control
                                            || RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            this.PressureControllerControlState = true;
                                        }
                                        // Any unstable reading restarts the count of three.
                                        if (!RealControllerValue.StableState)
                                            stableTimes = 0;
                                        else
                                            stableTimes++;

                                        this.PressureControllerStableState = RealControllerValue.StableState;
                                    } while (RealControllerValue == null || !RealControllerValue.StableState || stableTimes < 3);
                                }
                            }
                            else
                            {
                                // 若压力流量稳定判断都以参考值作准,采用参考监测点的关联压力与设定值做比较,需断言参考标准器为非虚拟
                                if (WorkingReference != null && WorkingReference.CommInstance != null && !WorkingReference.CommInstance.IsVirtualed)
                                {
                                    // The threshold is a percentage of the range span. With a span
                                    // of 10 and StabilityParameter 0.5, readings must stay within
                                    // 0.05. A new collector is created per point with the
                                    // profile's size and time limits.
                                    var threshold = minRange.GetSpan() * (CalibrationProfile.StabilityParameter * 0.01);//因为CalibrationProfile发生变化，导致当前点计算稳定错误
                                    BalanceInstance = new DataCollector(threshold, CalibrationProfile.LimitDataSize, new TimeSpan(0, 0, CalibrationProfile.LimitCollectionTime));

                                    do
                                    {
                                        //跳出校准-1
                                        if (this.ProgramStatus == TestProgramStatus.Stopping)
                                        {
                                            return;
                                        }

                                        if (this.ProgramStatus == TestProgramStatus.CalNextPoint
                                            || this.ProgramStatus == TestProgramStatus.CollectingData)
                                        {
                                            confirmedDataInput = true;
                                            break;
                                        }

                                        if (this.ProgramStatus == TestProgramStatus.Pausing
                                            || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                            || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                                            || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                                            break;

                                        // Each pass waits a short time before checking, so the
                                        // collector behind IsStableByReferenceJudge gets new
                                        // reference samples between checks.
                                        DispatcherSleeper.Sleep(0.1);

                                        if (RealControllerValue == null)
                                            continue;

                                        if (RealControllerValue.IsFault)
                                            continue;

                                        if (RealControllerValue.ControlMode == PressureControlMode.Control
                                            || RealControllerValue.ControlMode == PressureControlMode.Control)
                                        {
                                            this.PressureControllerControlState = true;
                                        }

                                        // The loop ends only with a controller reading present,
                                        // the reference judged stable against minTolerance, and
                                        // the reference close to the set point. A controller
                                        // reading is therefore still needed in this mode.
                                        this.PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                                    } while (RealControllerValue == null || !PressureControllerStableState || RealControllerValue == null || !IsReferencePressureCloseToCurrentSetPoint(maxTolerance));
                                }
                            }

                            //等待稳定结束之后的延时
                            controllerStableState = false;
                            // The extra delay applies only to controller-based judgement.
                            // Reference-based judgement has already sampled the reference over the
                            // collector window.
                            if (this.PressureControllerStableState)
                            {
                                // 若将标准器频率作为判断是否稳定的依据则不需要作进一步的稳定性延时
                                if (!CalibrationProfile.IsReferenceJudgeStable)
                                {
                                    // With no delay configured, one dispatcher pump lets pending
                                    // UI updates run before collection.
                                    if (GlobalParam.Instance.DelayAfterStablity <= 0)
                                    {
                                        Thread.Sleep(0);
                                        DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                                    }
                                    else
                                    {
                                        // 在 “稳定后延时时间“ 内需持续检测稳定,若控制器不稳定则需要重新进入循环
                                        DateTime tick = DateTime.Now;
                                        // For DelayAfterStablity seconds the controller is
                                        // rechecked roughly every 30 ms. Any unstable reading sets
                                        // controllerStableState, so the outer loop starts the
                                        // whole stability wait over.
                                        do
                                        {
                                            //跳出校准-1
                                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                                                return;

                                            if (this.ProgramStatus == TestProgramStatus.CalNextPoint
                                                || this.ProgramStatus == TestProgramStatus.CollectingData)
                                            {
                                                confirmedDataInput = true;
                                                break;
                                            }

                                            if (this.ProgramStatus == TestProgramStatus.Pausing
                                                || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                                || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                                                || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                                                break;

                                            Thread.Sleep(0);
                                            Thread.Sleep(30);
                                            DispatcherExtensions.DoEvents(Dispatcher.CurrentDispatcher);
                                            // RealControllerValue is read without a null check
                                            // here. Reaching this code needs the controller path
                                            // above, which only ends once a reading exists.
                                            if (!RealControllerValue.StableState)
                                            {
                                                controllerStableState = true;
                                                this.PressureControllerStableState = RealControllerValue.StableState;
                                                break;
                                            }
                                        } while ((DateTime.Now - tick).TotalSeconds < GlobalParam.Instance.DelayAfterStablity);
                                    }
                                }
                            }
                            else
                            {
                                //在稳定前有时会变成非稳定状态造成无法进行下一点校准(读取点未变化导致不能继续下一点校准)
                                while (true)
                                {
                                    // Reached when pressure was never judged stable, for example
                                    // because a command broke the wait or no live device exists to
                                    // judge. The loop then waits for a command or for a condition
                                    // that allows collection anyway.
                                    if (this.ProgramStatus == TestProgramStatus.CalNextPoint
                                        || this.ProgramStatus == TestProgramStatus.CollectingData)
                                    {
                                        confirmedDataInput = true;
                                        break;
                                    }

                                    //跳出校准-1
                                    if (this.ProgramStatus == TestProgramStatus.Stopping
                                        || this.ProgramStatus == TestProgramStatus.Pausing
                                        || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                        || this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                                        break;

                                    // With a recognizer, only a command ends this wait. Without
                                    // one, the exits depend on which devices are live.
                                    if (!EnabledInstrumentReconginer)
                                    {
                                        // When every gauge is networked, the wait ends once the
                                        // input panel is open, because the readings need no
                                        // typing.
                                        if (isAllHaveUSBDigitalPressureGuage)
                                        {
                                            if (IsOpenDataInputPanel == true)
                                                break;
                                        }
                                        else
                                        {
                                            // 若数字压力计的输入框为压力计联网获取值,需阻塞协议压力值赋值给数字压力计,需首先断言压力计通讯连接正常且非虚拟模式
                                            if (!CalibrationProfile.IsReferenceJudgeStable)
                                            {
                                                // When the judging device is missing or virtual, no
                                                // automatic settling can happen, so the wait ends at
                                                // once and collection proceeds.
                                                if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                                                    break;
                                            }
                                            else
                                            {
                                                if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed)
                                                    break;
                                            }
                                        }
                                    }

                                    DispatcherSleeper.Sleep(0.2);
                                }
                            }

                        } while (controllerStableState);

                        if (ProgramStatus == TestProgramStatus.Stopping)
                            return;


                        // Pause or redo repeats the same point. Up lowers j by one so the next
                        // step lands on it again, down raises it, and i-- keeps the visit count.
                        // Up at j = 2 becomes 1 and is stepped back to 2.
                        if (ProgramStatus == TestProgramStatus.Pausing
                            || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Up)
                                j--;
                            else
                                j++;

                            i--;
                            continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            // Stepping back: lowering j and i by two makes the next pass visit the
                            // previous point. Up at j = 2, i = 3 becomes 0 and 1, then 1 and 2
                            // after the step. At the first point of a stroke, the current point is
                            // collected instead.
                            if (stroke == TestStroke.Up && j > 0)//校准上一点已做了重复前一点检查无需再次判断
                            {
                                j -= 2;
                                i -= 2;
                                continue;
                            }
                            else if (stroke == TestStroke.Down && j < points.Count - 1)
                            {
                                // On the down stroke the previous point has the higher index, so j
                                // is raised by two and the next step lands one above the current
                                // index.
                                j += 2;
                                i -= 2;
                                continue;
                            }
                        }

                        // Clears confirmations so each panel must confirm a new reading, unless
                        // the user already moved to CollectingData, whose confirmations are kept.
                        if (ProgramStatus != TestProgramStatus.CollectingData)
                        {
                            for (int p = 0; p < UUTTestPanels.Count; p++)
                            {
                                UUTTestPanels[p].IsConfirmUUTValue = false;
                            }
                        }

                        // 进入数据手动输入状态
                        ProgramStatus = TestProgramStatus.CollectingData;

                        // At a zero set point on the way down without a recognizer, IsZero waits,
                        // up to 60 seconds, for the reference to come close to zero before values
                        // are collected.
                        if (stroke == TestStroke.Down && CurrentSetPoint?.SetPoint == 0 && !EnabledInstrumentReconginer)
                        {
                            IsZero();
                        }

                        // In this loop the flag means every gauge confirms automatically. Any
                        // panel needing typed input clears it, and the input panel is opened
                        // below.
                        bool isJumpBecauseExistRecgZero = true;


                        for (int p = 0; p < UUTTestPanels.Count; p++)
                        {
                            var panel = UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase;
                            // Same record index as in OpenDataInputPanel. The pre-fill below
                            // mirrors that method's choice of set point, then stored up value,
                            // then stored down value.
                            var sd = GetRoundTripSetPointData(UUTTestPanels[p].UUTTestData, (PointIndex * CycleCount + CycleIndex - 1));


                            // 若本身存在数字压力计且数字压力计通讯连接正常且非虚拟模式
                            if (panel.WorkingDigitalPressureGauge != null && panel.WorkingDigitalPressureGauge.CommInstance != null && !panel.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                            {
                                //有数字压力计的不需要进行输入数据, 使用数字压力计读数自动赋值作为被检仪器的读数
                                UUTTestPanels[p].IsConfirmUUTValue = true;
                            }
                            else
                            {
                                // A gauge without a live connection starts from the set point, and
                                // its stored reading for this stroke overwrites that below.
                                panel.UUTValue = CurrentSetPoint.SetPoint;
                                isJumpBecauseExistRecgZero = false;
                            }

                            // 若不是稳定项的采集
                            if (!isExecutingIndicationOfStabilityItem)
                            {
                                #region 上行

                                // 若为上行且设置压力控制器作为压力稳定判断标准,将需获取参考标准器的数值
                                if (stroke == TestStroke.Up)
                                {
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        // With a virtual reference, the first panel's stored
                                        // reference value, or else the set point, becomes the
                                        // shared reference pressure. Only panel 0 sets it, because
                                        // every panel records the same reference.
                                        if (p == 0)
                                        {
                                            RealReferencePressure = Double.IsNaN(sd.AscRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(sd.AscRefValue, CurrentSetPoint.Unit);
                                        }
                                    }
                                    // A stored up reading, from an earlier visit of this point,
                                    // replaces the set point in the input box.
                                    if (!Double.IsNaN(sd.AscUUTValue))
                                        panel.UUTValue = sd.AscUUTValue;
                                }
                                #endregion

                                #region 下行

                                // 要记录校准数据
                                else
                                {
                                    // 若为下行且设置压力控制器作为压力稳定判断标准,将需获取参考标准器的数值
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        if (p == 0)
                                        {
                                            RealReferencePressure = Double.IsNaN(sd.DescRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(sd.DescRefValue, CurrentSetPoint.Unit);
                                        }
                                    }
                                    // The down stroke prefers its own stored reading and falls
                                    // back to the up reading of the same point.
                                    if (!Double.IsNaN(sd.DescUUTValue))
                                        panel.UUTValue = sd.DescUUTValue;
                                    else if (!Double.IsNaN(sd.AscUUTValue))
                                        panel.UUTValue = sd.AscUUTValue;
                                }
                                #endregion
                            }
                            else
                            {
                                // The stability pass pre-fills from the stability record with the
                                // same rules as the round-trip record.
                                var ssd = GetStabilitySetPointData(UUTTestPanels[p].UUTTestData, (PointIndex));

                                // 若为上行且设置压力控制器作为压力稳定判断标准,将需获取参考标准器的数值
                                if (stroke == TestStroke.Up)
                                {
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        if (p == 0)
                                        {
                                            RealReferencePressure = Double.IsNaN(ssd.AscRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(ssd.AscRefValue, CurrentSetPoint.Unit);
                                        }
                                    }
                                    if (!Double.IsNaN(ssd.AscUUTValue))
                                        panel.UUTValue = ssd.AscUUTValue;
                                }
                                else
                                {
                                    // 若为下行且设置压力控制器作为压力稳定判断标准,将需获取参考标准器的数值
                                    if (WorkingReference != null && WorkingReference.CommInstance != null && WorkingReference.CommInstance.IsVirtualed)
                                    {
                                        if (p == 0)
                                        {
                                            RealReferencePressure = Double.IsNaN(ssd.DescRefValue) ? new Pressure(CurrentSetPoint.SetPoint, CurrentSetPoint.Unit) : new Pressure(ssd.DescRefValue, CurrentSetPoint.Unit);
                                        }
                                    }
                                    if (!Double.IsNaN(ssd.DescUUTValue))
                                        panel.UUTValue = ssd.DescUUTValue;
                                    else if (!Double.IsNaN(ssd.AscUUTValue))
                                        panel.UUTValue = ssd.AscUUTValue;
                                }
                            }
                        }

                        //若存在数字压力计,则不弹出校准的输入状态面板
                        if (!EnabledInstrumentReconginer)
                        {
                            // Without a recognizer, the input panel opens only when some gauge
                            // needs typed input, after InitDataInputPanel prepares it.
                            if (isJumpBecauseExistRecgZero == false)
                            {
                                InitDataInputPanel();
                                IsOpenDataInputPanel = true;
                            }
                        }
                        else
                        {
                            // With a recognizer, values are read automatically while the reader is
                            // online. Down-stroke zero points get the IsZero wait first. An
                            // offline reader pauses the calibration instead.
                            if (IsAutoReaderOnLine())
                            {
                                if (stroke == TestStroke.Down && CurrentSetPoint?.SetPoint == 0)
                                {
                                    IsZero();
                                }

                                AutoReadUUTValue(points);
                            }
                            else
                            {
                                PauseCalibration();
                            }
                        }


                        //采集数据之后 ------------------

                        isJumpBecauseExistRecgZero = true;
                        // Waits until every panel has confirmed its reading, polling at short
                        // intervals. The controller and stability indicators are refreshed on each
                        // pass so the view shows live state while the operator confirms.
                        do
                        {
                            //跳出校准-1
                            if (this.ProgramStatus == TestProgramStatus.Stopping)
                                return;

                            // CalNextPoint ends the wait as an early confirmation. The status
                            // checks below then fill and confirm any missing values.
                            if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                confirmedDataInput = true;
                                break;
                            }

                            if (this.ProgramStatus == TestProgramStatus.Pausing
                                || this.ProgramStatus == TestProgramStatus.RedoCalCurrentPoint
                                || this.ProgramStatus == TestProgramStatus.CalPreviousPoint
                                || this.ProgramStatus == TestProgramStatus.CalNextPoint)
                                break;

                            // Only a live, non-faulted controller reading can turn the control
                            // indicator on during this wait. It is not turned back off here.
                            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed &&
                                RealControllerValue != null && !RealControllerValue.IsFault)
                            {
                                if (RealControllerValue.ControlMode == PressureControlMode.Control)
                                {
                                    this.PressureControllerControlState = true;
                                }
                            }

                            // 若流量需作为判断标准,需发送流量约束
                            if (!CalibrationProfile.IsReferenceJudgeStable)
                            {
                                // 若取流量稳定作为标准,则判断流量是否处理稳定状态
                                if (RealControllerValue != null)
                                    this.PressureControllerStableState = RealControllerValue.StableState;
                            }
                            else
                            {
                                // In reference mode the stability indicator is refreshed only once
                                // a collector exists for this point.
                                if (BalanceInstance != null)
                                    this.PressureControllerStableState = IsStableByReferenceJudge(minTolerance);
                            }

                            DispatcherSleeper.Sleep(0.2);

                            //跳出校准-2
                            isJumpBecauseExistRecgZero = true;
                            // The flag is rebuilt each pass and stays false while any panel is
                            // unconfirmed, which keeps the loop running.
                            for (int p = 0; p < UUTTestPanels.Count; p++)
                            {
                                if (!UUTTestPanels[p].IsConfirmUUTValue)
                                {
                                    isJumpBecauseExistRecgZero = false;
                                    break;
                                }
                            }
                        } while (!isJumpBecauseExistRecgZero);

                        // 获取环境值
                        GlobalDAO.GetEnvironmentRealInfo(CalibrationProfile);

                        // The same rewind rules as before collection. A CalNextPoint status
                        // refills unconfirmed panels through GoNextPointConfirmDataInput and then
                        // records them.
                        if (ProgramStatus == TestProgramStatus.Pausing
                            || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                        {
                            if (stroke == TestStroke.Up)
                                j--;
                            else
                                j++;

                            i--;
                            continue;
                        }
                        else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            //如果是确认返回，则校准下一个点
                            GoNextPointConfirmDataInput(stroke);
                        }
                        else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                        {
                            //如果是确认返回，则校准下一个点
                            if (stroke == TestStroke.Up && j > 0)
                            {
                                j -= 2;
                                i -= 2;
                                continue;
                            }
                            else if (stroke == TestStroke.Down && j < points.Count - 1)
                            {
                                j += 2;
                                i -= 2;
                                continue;
                            }
                        }

                        #region 采集
                        // Each panel's values are written to its round-trip record in normal
                        // passes, and also to its stability record during a stability pass or
                        // during cycle 1 of a non-standard run. The reference value written is the
                        // shared RealReferencePressure.
                        for (int p = 0; p < UUTTestPanels.Count; p++)
                        {
                            // 若不是稳定项的采集
                            // 数字压力计数据单独获取
                            if (!isExecutingIndicationOfStabilityItem)
                            {
                                // NaN when the gauge cannot report an original value, and then the
                                // stored original value is left as it was.
                                var originalValue = GetDigitalPressureGaugeOriginalValue(UUTTestPanels[p], stroke);

                                // Same (point, cycle) record index used for pre-filling, so the
                                // confirmed value lands where the pre-fill came from.
                                var sd = GetRoundTripSetPointData(UUTTestPanels[p].UUTTestData, (PointIndex * CycleCount + CycleIndex - 1));

                                #region 上行

                                if (stroke == TestStroke.Up)
                                {
                                    //赋值文件名
                                    sd.AscRefValue = RealReferencePressure.P;
                                    sd.AscUUTValue = ((UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).UUTValue);
                                    if (!double.IsNaN(originalValue))
                                        sd.AscUUTOriginalValue = originalValue;
                                    sd.AscImageFileID = (UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).NotTappedUUTValueImageFileID;

                                    // When the down stroke is skipped, the up values are copied
                                    // into the down fields at once, including the original value
                                    // and image ID.
                                    if (DefaultDescEqualAsc)
                                    {
                                        //赋值文件名
                                        sd.DescRefValue = sd.AscRefValue;
                                        sd.DescUUTValue = sd.AscUUTValue;
                                        sd.DescUUTOriginalValue = sd.AscUUTOriginalValue;
                                        sd.DescImageFileID = sd.AscImageFileID;
                                    }
                                }

                                #endregion
                                #region 下行

                                // 要记录校准数据
                                else
                                {
                                    //赋值文件名
                                    sd.DescRefValue = RealReferencePressure.P;
                                    sd.DescUUTValue = ((UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).UUTValue);
                                    if (!double.IsNaN(originalValue))
                                        sd.DescUUTOriginalValue = originalValue;
                                    sd.DescImageFileID = (UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).NotTappedUUTValueImageFileID;
                                }

                                // AssignmentData and Calculate are run after each stroke's values
                                // are stored, and the finish date is stamped for this point.
                                sd.AssignmentData();//延时
                                sd.Calculate();
                                sd.FinishTestDate = DateTime.Now;

                                #endregion
                            }

                            //采集稳定性数据的上升和下降都在循环一的时候进行
                            if (isExecutingIndicationOfStabilityItem || CycleIndex == 1 && !GlobalParam.Instance.DigitalPressureGauge.DigitalStabliltyIsStandardTestMethod) 
                            {
                                // Stability records keep one entry per point. Their values are
                                // stored without Calculate.
                                var sd = GetStabilitySetPointData(UUTTestPanels[p].UUTTestData, (PointIndex));

                                #region 上行

                                if (stroke == TestStroke.Up)
                                {
                                    //赋值文件名
                                    sd.AscRefValue = RealReferencePressure.P;
                                    sd.AscUUTValue = ((UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).UUTValue);
                                    sd.AscImageFileID = (UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).NotTappedUUTValueImageFileID;

                                    // 上下行确认采集时如果上下行判定一致时, 确认采集上行后默认第二行的信息为和第一行一致
                                    if (DefaultDescEqualAsc)
                                    {
                                        //赋值文件名
                                        sd.DescRefValue = sd.AscRefValue;
                                        sd.DescUUTValue = sd.AscUUTValue;
                                        sd.DescImageFileID = sd.AscImageFileID;
                                    }
                                }

                                #endregion
                                #region 下行

                                // 要记录校准数据
                                else
                                {
                                    //赋值文件名
                                    sd.DescRefValue = RealReferencePressure.P;
                                    sd.DescUUTValue = ((UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).UUTValue);
                                    sd.DescImageFileID = (UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase).NotTappedUUTValueImageFileID;
                                }
                                #endregion
                            }
                        }
                        #endregion

                        //采集数据后等待稳定
                        if (!confirmedDataInput && !GetStableAfterCollectionData(minTolerance))
                        {
                            // Pressure drifted during collection, so the point is repeated with
                            // the same rewind as a pause. isHandled keeps the set point from being
                            // resent on the retry.
                            if (stroke == TestStroke.Up)
                                j--;
                            else
                                j++;

                            i--;
                            isHandled = true;
                            continue;
                        }
                    } // else 压力源状态不符合下一步测试要求

                    // 检查是否需要做超压
                    if (!isExecutingIndicationOfStabilityItem)
                    {
                        if (stroke == TestStroke.Up
                                && CalibrationProfile.RequiredExecuteOverPressureOfJJG(PointIndex))    //JJG2011的检定规程要求从测试点数组中获取超压测试点做超压
                        {
                            // Over-pressure is checked after each up point, when the profile
                            // requires it at this PointIndex. The status checks that follow use
                            // the same rewind and step-back rules.
                            OverPressureInfo overPressureInfo = ExecuteOverPressure();

                            if (ProgramStatus == TestProgramStatus.Pausing
                                || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint)
                            {
                                if (stroke == TestStroke.Up)
                                    j--;
                                else
                                    j++;

                                i--;
                                continue;
                            }
                            else if (ProgramStatus == TestProgramStatus.CalNextPoint)
                            {
                                //如果是确认返回，则校准下一个点
                            }
                            else if (ProgramStatus == TestProgramStatus.CalPreviousPoint)
                            {
                                //如果是确认返回，则校准下一个点
                                if (stroke == TestStroke.Up && j > 0)
                                {
                                    j -= 2;
                                    i -= 2;
                                    continue;
                                }
                                else if (stroke == TestStroke.Down && j < points.Count - 1)
                                {
                                    j += 2;
                                    i -= 2;
                                    continue;
                                }
                            }

                            // Only an automatic over-pressure result is recorded. It is appended
                            // to every panel whose test data is either of the two types carrying
                            // an OverPressureRecord list.
                            if (overPressureInfo != null)
                            {
                                if (overPressureInfo.IsAutoOverPressure) //标记为自动时,才加入数据记录
                                {
                                    for (int p = 0; p < UUTTestPanels.Count; p++)
                                    {
                                        var pdt = UUTTestPanels[p].UUTTestData as JJG875_2005_TestData;
                                        if (pdt != null)
                                        {
                                            // The record list is created the first time one is
                                            // added.
                                            if (pdt.OverPressureRecord == null)
                                                pdt.OverPressureRecord = new List<OverPressureInfo>();

                                            pdt.OverPressureRecord.Add(overPressureInfo);
                                        }
                                        else
                                        {
                                            var ptd = UUTTestPanels[p].UUTTestData as JJG875_2019_TestData;
                                            if (ptd != null)
                                            {
                                                if (ptd.OverPressureRecord == null)
                                                    ptd.OverPressureRecord = new List<OverPressureInfo>();

                                                ptd.OverPressureRecord.Add(overPressureInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool GetStableAfterCollectionData(double minTolerance)
        {
            // Defaults to stable, so no controller, or a faulted controller reading, does not
            // force a retry.
            bool result = true;

            // In controller mode a new reading is needed. The current value is cleared and the
            // method polls every 50 ms until another assignment arrives, then uses its
            // StableState.
            if (!CalibrationProfile.IsReferenceJudgeStable)
            {
                PressureControllerMeasureValue controllerMeasureValue = null;

                // 若流量需作为判断标准,需发送流量约束
                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    RealControllerValue = null;

                    do
                    {
                        Thread.Sleep(50);
                    } while (RealControllerValue == null);
                    controllerMeasureValue = RealControllerValue;
                }

                // 若取流量稳定作为标准,则判断流量是否处理稳定状态,在最严格的情况下,需确保 “稳定后延时时间” 到达
                if (controllerMeasureValue != null && !controllerMeasureValue.IsFault)
                    result = controllerMeasureValue.StableState;

            }
            else
            {
                // In reference mode the collector for this point decides stability against the
                // tightest tolerance.
                if (BalanceInstance != null)
                    result = this.IsStableByReferenceJudge(minTolerance);
            }

            return result;
        }

        // 由派生类实现
        protected virtual void SetTestDataStatus(TestDataBase uUTTestData, ObservableCollection<CalibrationPointInfo> currentCalPoints, bool isNegative)
        {

        }

        /// <summary>
        /// A hook that does nothing here. CalibrationProcess calls it before splitting a compound
        /// profile into negative and positive walks.
        /// </summary>
        protected virtual void ClearTestDataStatus()
        {

        }

        /// <summary>
        /// 执行完当前循环的校准点处理之后回显数据
        /// </summary>
        ///<param name="currStroke">当前的测试走向</param>
        private void GoNextPointConfirmDataInput(TestStroke currStroke)
        {
            // Used when the user moves on before confirming. Networked gauges confirm their live
            // readings, and the rest get the set point or their stored stroke reading before
            // ConfirmDataInput(true) accepts them.
            for (int p = 0; p < UUTTestPanels.Count; p++)
            {
                var panel = UUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase;

                // 若本身存在数字压力计且数字压力计通讯连接正常且非虚拟模式
                if (panel.WorkingDigitalPressureGauge != null && panel.WorkingDigitalPressureGauge.CommInstance != null && !panel.WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
                {
                    //有数字压力计的不需要进行输入数据, 使用数字压力计读数自动赋值作为被检仪器的读数
                    panel.IsConfirmUUTValue = true;
                }
                else
                {
                    panel.UUTValue = CurrentSetPoint.SetPoint;

                    var sd = GetRoundTripSetPointData(UUTTestPanels[p].UUTTestData, (PointIndex * CycleCount + CycleIndex - 1));
                    if (currStroke == TestStroke.Up)
                    {
                        if (!Double.IsNaN(sd.AscUUTValue))
                            panel.UUTValue = sd.AscUUTValue;
                    }
                    else
                    {
                        if (!Double.IsNaN(sd.DescUUTValue))
                            panel.UUTValue = sd.DescUUTValue;
                        else if (!Double.IsNaN(sd.AscUUTValue))
                            panel.UUTValue = sd.AscUUTValue;
                    }
                }
            }

            // Confirms all panels in one step, the same call that ReverseCalDataInput makes.
            ConfirmDataInput(true);
        }


        /// <summary>
        /// 参考压力值是否靠近设定点
        /// </summary>
        /// <param name="maxTolerance"></param>
        /// <returns></returns>
        public override bool IsReferencePressureCloseToCurrentSetPoint(double maxTolerance)
        {
            // The allowed deviation uses the span of the first panel's range, so the list must
            // hold at least one panel. Without a set point or a reference reading, the result is
            // false.
            PressureRange range = ((PressureGaugeInfo)UUTTestPanels[0].UUTInfo).Range;
            if (CurrentSetPoint != null && RealReferencePressure != null)
            {
                var st = new Pressure(CurrentSetPoint.SetPoint, CalibrationProfile.Range.Unit.Name);

                // The allowance is a percentage of span. With span 10 and AllowDeviationParameter
                // 1, it is 0.1. Set point 5 and reference 4.95 differ by 0.05 and pass. For
                // negative set points, the negative parameter applies when it is enabled.
                double exceptValue = CalibrationProfile.AllowDeviationParameter * 0.01 * range.GetSpan();
                if (CalibrationProfile.IsEnableNegativeAllowDeviationParameter && CurrentSetPoint.SetPoint < 0)
                {
                    exceptValue = CalibrationProfile.NegativeAllowDeviationParameter * 0.01 * range.GetSpan();
                }

                // The set point is built in the profile range unit before subtraction, and the
                // difference comes from subtracting one Pressure from the other.
                return Math.Abs((st - RealReferencePressure).P) <= exceptValue;
            }
            return false;
        }

        /// <summary>
        /// A hook that does nothing here. It is called once per panel when calibration starts,
        /// before any point is walked.
        /// </summary>
        protected virtual void InitializeSetPointTestTime(TestDataBase td)
        {

        }

        /// <summary>
        /// 获取可往返式校准数字压力计对应的测量点测试数据
        /// </summary>
        /// <param name="td">测试数据</param>
        /// <param name="setPointIndex">设定点脚标</param>
        /// <returns></returns>
        protected virtual RoundTripDigitalPressureGaugeSetPointData GetRoundTripSetPointData(TestDataBase td, int setPointIndex)
        {
            // Returns null in this class. The calibration code dereferences the result, so a
            // subclass that runs calibration has to supply the record.
            return null;
        }

        /// <summary>
        /// 获取可往返式校准数字压力计对应的测量点测试数据
        /// </summary>
        /// <param name="td">测试数据</param>
        /// <param name="setPointIndex">设定点脚标</param>
        /// <returns></returns>
        protected virtual RoundTripDigitalPressureGaugeSetPointData GetStabilitySetPointData(TestDataBase td, int setPointIndex)
        {
            // Returns null here. Stability passes dereference the result, so subclasses that
            // report gauges needing stability must supply these records.
            return null;
        }

        /// <summary>
        /// 判断是否存在需要检查稳定性的仪器
        /// </summary>
        /// <param name="isValidLastTimeUUTValue">是否需要检查被检仪器上次读数</param>
        /// <returns></returns>
        public virtual bool GetIsExistGaugeNeedCheckStability(bool isValidLastTimeUUTValue)
        {
            // False here, which turns off both the stability pre-pass and the stability panel
            // after the cycles.
            return false;
        }

        /// <summary>
        /// 计算稳定性项的显示提示内容
        /// </summary>
        /// <returns></returns>
        public virtual string CalculateStabilityTestItem()
        {
            // An empty result means no prompt after the stability pass, and calibration continues.
            return string.Empty;
        }

        #endregion

        #region Methods(Actions)


        public override void ScanUUT()
        {
            // Station mode applies only when the configuration is not using the traditional model
            // and stations are supported. Otherwise scanning replaces the panel list.
            bool isStation = TestConfiguration?.UsingTraditionalModel == false && IsSupportStation;

            // The third constructor argument passes false. The same view model is used for both
            // modes, and only the station properties differ.
            ScanDigitalPressureGaugeViewModel vm = new ScanDigitalPressureGaugeViewModel(UsingSolutionDevices, TestConfiguration.Configuration, false);

            if (isStation)
            {
                // Replacement info from earlier scans is cleared on every station before the
                // dialog opens.
                foreach (var station in TestProgramStations)
                {
                    station.ClearDutInfoFieldReplaceInfos();
                }

                // Only enabled stations are offered for assignment in the dialog.
                vm.Stations = new ObservableCollection<string>(from t in this.TestProgramStations where t.Enabled select t.Name);
                vm.IsShowSelectStation = true;
                vm.IsStationMode = true;
            }

            // Nothing changes unless the dialog returns true.
            if (ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_ScanDigitalPressureGaugeView", vm, this.View, MyWindow) == true)
            {
                if (isStation)
                {
                    int fcount = 0;

                    foreach (var station in this.TestProgramStations)
                    {
                        if (station.Enabled)
                        {
                            // Each enabled station takes at most one scanned device, the first one
                            // whose StationName matches, and only gauge stations accept it.
                            var scanDevice = vm.ScanedDeviceList.FirstOrDefault(t => t.StationName == station.Name);
                            if (scanDevice != null && station is DigitalPressureGaugeStationViewModel)
                            {
                                string gen2ReaderMAC = string.Empty;
                                if (scanDevice.CommConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                                {
                                    if (!string.IsNullOrEmpty(scanDevice.ZigbeeMacAddress))
                                    {
                                        // The lookup returns the scanned MAC only if the wireless
                                        // device's address list holds it. Otherwise the station
                                        // gets an empty string.
                                        var key = (scanDevice.DeviceInfo.CommInstance.DeviceCommInstance as DPGW_Wireless).DeviceAddressList.Keys.FirstOrDefault(k => k == scanDevice.ZigbeeMacAddress);
                                        if (!string.IsNullOrEmpty(key))
                                        {
                                            gen2ReaderMAC = key;
                                        }
                                    }

                                    fcount++;
                                }

                                (station as DigitalPressureGaugeStationViewModel).SetScanUUTToStation(scanDevice, gen2ReaderMAC);
                            }
                        }
                    }
                }
                else
                {
                    // Iterates backward so RemoveAt does not shift the panels still to be checked.
                    // A panel is removed at most once, on its first matching scanned device.
                    for (int i = this.UUTTestPanels.Count - 1; i >= 0; i--)
                    {
                        var panelVm = this.UUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;

                        foreach (var sdev in vm.AvailableList)
                        {
                            // Panels with a working gauge are matched by IsSameDevice. Panels
                            // without one are matched by UUTID, and only when that ID is not
                            // empty.
                            if (panelVm != null && panelVm.WorkingDigitalPressureGauge != null)
                            {
                                if (IsSameDevice(panelVm, sdev))
                                {
                                    this.UUTTestPanels.RemoveAt(i);
                                    break;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(panelVm.UUTInfo.UUTID) && sdev.UUTInfo.UUTID.Equals(panelVm.UUTInfo.UUTID))
                                {
                                    this.UUTTestPanels.RemoveAt(i);
                                    break;
                                }
                            }
                        }
                    }

                    // Each scanned device becomes a new panel unless its accuracy type is known
                    // and missing from the configuration's accuracy list. Rejected devices and
                    // their distinct accuracy types are reported together at the end.
                    List<AccuracyType> accuracyTypes = this.TestConfiguration.Configuration.GetAccuracyTypeList();
                    List<PressureGaugeInfo> cannotAddingList = new List<PressureGaugeInfo>();
                    List<AccuracyType> cannotAddingAccuracyType = new List<AccuracyType>();
                    int fcount = 0;
                    foreach (var sd in vm.AvailableList)
                    {
                        if (sd.UUTInfo is PressureGaugeInfo)
                        {
                            PressureGaugeInfo dgInfo = sd.UUTInfo as PressureGaugeInfo;
                            // A device whose accuracy is null or of unknown type is still added,
                            // because only a known but unsupported type rejects it.
                            if (dgInfo.Accuracy != null && !dgInfo.Accuracy.Type.IsUnknown() && !accuracyTypes.Contains(dgInfo.Accuracy.Type))
                            {
                                if (!cannotAddingAccuracyType.Contains(dgInfo.Accuracy.Type))
                                    cannotAddingAccuracyType.Add(dgInfo.Accuracy.Type);

                                cannotAddingList.Add(dgInfo);
                                continue;
                            }
                        }

                        //将自动读取到的校准点列表赋值给当前UUTProfile
                        if (sd.UUTInfo != null && sd.UUTInfo.DUTProfile != null)
                        {
                            // The profile carried by a scanned device replaces CalibrationProfile,
                            // so with several devices the last one that carries a profile decides.
                            CalibrationProfile = sd.UUTInfo.DUTProfile as PressureCalibrationProfile;
                        }

                        // The new panel takes the scanned device, its communication settings, its
                        // calibration capability flags and its device address.
                        DigitalPressureGaugeTestPanelViewModelBase dgTestPanel = CreateUUTTestPanel(sd.UUTInfo) as DigitalPressureGaugeTestPanelViewModelBase;
                        dgTestPanel.WorkingDigitalPressureGauge = sd.DeviceInfo;
                        dgTestPanel.WorkingDigitalPressureGauge.CurrentCommunicationConfig = sd.CommConfig;
                        dgTestPanel.IsUserCalibrationSupported = sd.IsSupportUserCalibration;
                        dgTestPanel.IsSupportsDirectWriteDataCalibration = sd.IsSupportDirectWriteCalibrationData;
                        dgTestPanel.address = sd.DeviceInfo.CommInstance.DeviceAddress;

                        if (sd.CommConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                        {
                            if (!string.IsNullOrEmpty(sd.ZigbeeMacAddress))
                            {
                                // The same MAC check as in station mode. A panel keeps its default
                                // MAC when the address list does not hold it.
                                var key = (sd.DeviceInfo.CommInstance.DeviceCommInstance as DPGW_Wireless).DeviceAddressList.Keys.FirstOrDefault(k => k == sd.ZigbeeMacAddress);
                                if (!string.IsNullOrEmpty(key))
                                {
                                    dgTestPanel.MAC = key;
                                }
                            }

                            fcount++;
                        }

                        this.UUTTestPanels.Add(dgTestPanel);
                    }

                    // Shows the rejected devices, if any, after all accepted ones have been added.
                    this.ShowCannotAddingUUTList(accuracyTypes, cannotAddingAccuracyType, cannotAddingList);
                }
            }
        }


        public bool IsSameDevice(DigitalPressureGaugeTestPanelViewModelBase panelVm, DigitalPressureGaugeScanedDevice sdev)
        {
            try
            {
                // A panel without a gauge never matches.
                if (panelVm.WorkingDigitalPressureGauge == null)
                {
                    return false;
                }

                // The factory number is compared first. Matching numbers identify the device
                // whatever its connection.
                if (sdev.UUTInfo.FactoryNo.Equals(panelVm.UUTInfo.FactoryNo))
                {
                    return true;
                }

                // Without a factory match, devices match on the same connection: the same serial
                // port, the same IP address and port, or the same USB location. The connection
                // mode must be the same on both sides.
                if (panelVm.WorkingDigitalPressureGauge?.CurrentCommunicationConfig != null && sdev.CommConfig != null)
                {
                    if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.SerialPort
                        && panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.SerialPort == sdev.CommConfig.SerialPort)
                        {
                            return true;
                        }
                    }
                    else if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Network
                        && panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.IPAddress == sdev.CommConfig.IPAddress &&
                            panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.Port == sdev.CommConfig.Port)
                        {
                            return true;
                        }
                    }
                    else if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.USB
                        && panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == sdev.CommConfig.CommunicationMode)
                    {
                        if (panelVm.WorkingDigitalPressureGauge.CurrentCommunicationConfig.Location == sdev.CommConfig.Location)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // Any exception while comparing, such as a missing factory number, counts as no
                // match.
                ;
            }

            return false;
        }



        /// <summary>
        /// 读取被检设备的读数, 异步读写标记,防止协议被设备的读数阻塞
        /// </summary>
        public override void ReadUUTLiveData()
        {
            while (true)
            {
                // Runs until the run is finished or stopped. Each pass waits 100 ms and then
                // refreshes every panel that can communicate, while a set point exists.
                if (ProgramStatus == TestProgramStatus.Finished
                    || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    return;

                System.Threading.Thread.Sleep(100); //睡眠,防止CPU超负荷运转

                try
                {
                    //上位机
                    if (CurrentSetPoint != null)
                    {
                        foreach (DigitalPressureGaugeTestPanelViewModelBase panel in UUTTestPanels)
                        {
                            if (panel.CanAutoCommunication)
                            {
                                //接口已做过自动连接处理
                                if (Cal2.Device.Base.SystemTestDevice.IsTestMode)//TestMode
                                {
                                    // In test mode the reading is simulated as the set point plus
                                    // a random offset below 0.01, rounded to four decimals. A set
                                    // point of 10 gives values from 10.0000 up to 10.0100.
                                    Random r = new Random(DateTime.Now.Millisecond);

                                    // The generator is seeded from the current millisecond on
                                    // every pass, so readings vary between passes.
                                    double v = Math.Round(CurrentSetPoint.SetPoint + r.NextDouble() * 0.01, 4);

                                    panel.UUTValue = v;
                                    panel.UUTValueString = panel.RoundUUTValue(v);
                                }
                                else//实际读取
                                {
                                    IPressureGauge dev = (panel.WorkingDigitalPressureGauge.CommInstance as IPressureGauge);

                                    if (panel.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                                    {
                                        (dev.DeviceCommInstance as DPGW_Wireless).MAC = panel.MAC;
                                    }

                                    // Dots comes from the gauge's resolution and sets how many
                                    // decimals the readings are shown with.
                                    int Dots = DecimalDigitsRound.GetDataDigits((panel.UUTInfo as PressureGaugeInfo).Resolution);

                                    // The reference is shown with one decimal more than the gauge,
                                    // both as a rounded number and as a fixed-point string.
                                    panel.RefValue = DecimalDigitsRound.RoundDouble(RealReferencePressure.P, Dots + 1);
                                    if (!Double.IsNaN(panel.RefValue))
                                        panel.RefValueString = panel.RefValue.ToString(string.Format("F{0}", Dots + 1));//多读一位

                                    // With station real-time reading, the panel reads its own
                                    // gauge, so only the reference display is refreshed here.
                                    if (!IsSupportDUTRealTimeReadingOnStation)
                                    {
                                        var v = dev.GetPressure();
                                        // The gauge reading is converted from its own unit into
                                        // the set point's unit before it is shown.
                                        panel.UUTValue = UnitConverter.TransferUnit(v.P, v.Unit, PressureUnit.Parse(CurrentSetPoint.Unit));
                                        // 使用保留指定位数的数据
                                        panel.UUTValueString = panel.RoundUUTValue(panel.UUTValue);
                                        panel.UUTUnitString = CurrentSetPoint.Unit;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // An aborted thread or a UserException ends the loop. Other exceptions are
                    // logged only while the run is active, and polling continues.
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        protected override void OnClosingWindow(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosingWindow(e);

            // Station readers are closed in parallel. Each failure is logged inside its own
            // iteration, so one station cannot stop the others from closing.
            if (IsSupportDUTRealTimeReadingOnStation)
            {
                this.TestProgramStations.AsParallel().ForAll(station =>
                {
                    try
                    {
                        (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CloseReadUUTLiveData();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                });
            }

        }

        /// <summary>
        /// 初始化UUT读值控制接口,如数字压力计
        /// </summary>
        /// <returns></returns>
        protected override bool InitializeUUTReadingDevice()
        {
            // Calibration initializes every panel. Adjustment mode calls the private overload with
            // only the adjustment panels.
            return InitializeUUTReadingDevice(this.UUTTestPanels);
        }

        /// <summary>
        /// 初始化UUT读值控制接口,如数字压力计
        /// </summary>
        /// <param name="uutTestPanels"></param>
        /// <returns></returns>
        private bool InitializeUUTReadingDevice(System.Collections.ObjectModel.ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels)
        {
            //工控机无需初始化读值接口
            if (!IsSupportDUTRealTimeReadingOnStation)
            {
                try
                {
                    // okCount is counted but does not affect the result. Failing to open a device
                    // leaves that panel for manual reading and still returns true.
                    int okCount = 0;

                    foreach (var vm in uutTestPanels)
                    {
                        var uutVm = vm as DigitalPressureGaugeTestPanelViewModelBase;

                        // The prompt is cleared first, so only panels that cannot communicate show
                        // it after this pass.
                        uutVm.NoSupportMultimeterPrompt = "";
                        if (uutVm.CanAutoCommunication)
                        {
                            // 如果初始化失败,则让用户手动读写
                            if (uutVm.WorkingDigitalPressureGauge.CommInstance.Open())
                            {
                                // The panel's saved device address is applied right after the
                                // connection opens, before the device is initialized.
                                uutVm.WorkingDigitalPressureGauge.CommInstance.SetDeviceAddress(uutVm.address);

                                okCount++;

                                var dgInfo = vm.UUTInfo as DigitalPressureGaugeInfo;

                                // During adjustment, or when no profile exists, the gauge is
                                // initialized over its own range. Otherwise it uses the profile's
                                // range.
                                DeviceInitializationArgument arg = new DeviceInitializationArgument
                                {
                                    InterfaceTypes = new List<Type> { typeof(IPressureGauge) },
                                    UUTPressureRange = IsStartAdjustment || CalibrationProfile == null ? dgInfo.Range : CalibrationProfile.Range,
                                    UUTType = TestConfiguration.UUTType,
                                    WorkMode = GlobalParam.Instance.WorkMode
                                };

                                IPressureGauge dev = (uutVm.WorkingDigitalPressureGauge.CommInstance as IPressureGauge);

                                dev.InitializeDevice(arg);
                            }
                        }
                        else
                        {
                            // Panels without automatic communication get a localized prompt saying
                            // automatic reading is not supported.
                            uutVm.NoSupportMultimeterPrompt = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOSUPPORTAUTOREADING");
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception while initializing blocks the test start.
                    Cal2Logger.Instance.Exception(ex);

                    //初始化读值接口失败，不允许测试程序启动测试
                    return false;
                }
            }

            return true;
        }

        protected override void BatchNewUUT()
        {
            try
            {
                // Shows the add-UUT dialog for this configuration, and accepted UUTs go through
                // ProcessAddingUUTList. Exceptions go to ExceptionHelper instead of reaching the
                // caller.
                AddUUTViewModel vm = new AddUUTViewModel(this.TestConfiguration);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    this.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                // Same dialog, pre-filled with the given UUT list.
                AddUUTViewModel vm = new AddUUTViewModel(uutList);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    this.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                // Same dialog, built from a plugin response with its unique numbers and a true
                // flag.
                AddUUTViewModel vm = new AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result.HasValue && result.Value)
                {
                    this.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // The handler lets the edit view add a panel through AddUUTPanel.
            RefreshUUTHandler aRefreshUUTHandler = new RefreshUUTHandler(AddUUTPanel);
            //编辑产品界面路径:Cal2.Wpf.Modules.UUT/ViewModels
            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, aRefreshUUTHandler, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
                IsShowEditBatchButton = !this.IsGen2Recognizer
            };

            //通过ModuleManager展示添加产品界面
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, this.View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only raises a warning. The UUT is still added.
                if (editUUTViewModel.UUT.Resolution == null) ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));

                // A single UUT adds one panel. Batch mode adds one panel for each UUT in the batch
                // list, and an empty list adds none.
                if (!editUUTViewModel.IsBatchMode)
                {
                    AddUUTPanel(editUUTViewModel.UUT);
                }
                else
                {
                    if (editUUTViewModel.BatchUUTList != null && editUUTViewModel.BatchUUTList.Count > 0)
                    {
                        foreach (var batchUUT in editUUTViewModel.BatchUUTList)
                        {
                            AddUUTPanel(batchUUT);
                        }
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取待添加UUT控件的宽度
        /// </summary>
        /// <returns></returns>
        protected override int GetUUTTestDataPanelWidth()
        {
            return 470;
        }

        /// <summary>
        /// 自动读取
        /// </summary>
        /// <param name="currentCalPoints"></param>
        public void AutoReadUUTValue(ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {

            //显示读值过程所需要的时间
            System.Threading.Thread.Sleep(200);
            // The camera player is hidden while the readers are chosen and shown again only on the
            // camera path.
            IsDisplayCameraPlayer = false;

            List<IInstrumentRecognizer> readerList;
            List<UUTTestPanelViewModelBase> vmList;

            // Gen2 panels come from the auto readers, skipping readers without a panel. Otherwise
            // every panel is used with its scanned camera.
            if (IsGen2Recognizer)
            {
                readerList = this.AutoReaderVmList.Select(t => t.Reader).ToList();
                vmList = this.AutoReaderVmList.Select(t => t.UUTPanel).Where(t => t != null).ToList();
            }
            else
            {
                readerList = this.UUTTestPanels.Select(t => t.ScanedCamera.CameraInstance).ToList();
                vmList = this.UUTTestPanels.ToList();

                IsDisplayCameraPlayer = true;
            }

            // Panels read in list order, each one given the current segment's points. Every entry
            // must be a gauge panel, because the cast result is used directly.
            for (int i = 0; i < vmList.Count; i++)
            {
                // 建议不要按顺序设计的方式取
                (vmList[i] as DigitalPressureGaugeTestPanelViewModelBase).AutoReadValue(currentCalPoints);
            }

        }

        protected override bool IsUUTValid(Cal2.DomainModel.UUT uut, out string messageresxName, out ObservableCollection<string> unValidString)
        {
            if (base.IsUUTValid(uut, out messageresxName, out unValidString))
            {
                // Extra check after the base validation passes: the UUT's selected tolerance level
                // must be in the globally supported accuracy list.
                var specifiedAccuracy = GlobalParam.Instance.DigitalPressureGauge;

                // A null anywhere in the accuracy chain makes the comparison non-true, which also
                // marks the UUT invalid.
                if (specifiedAccuracy?.Accuracy?.AccuracyList?.Contains(uut.ToleranceLevelSelectedItem) != true)
                {
                    messageresxName = "LANG_AUTOMATICCOLLECTION_SUPPORTEDACCURACY";
                    unValidString.AddRange(GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.Select(t => DataConverter.DoubleToICString(t)));
                }
            }

            // Valid only when no reason was collected, whether from the base check or from the
            // accuracy check.
            return unValidString.Count == 0;
        }

        protected override void ProcessSetPoints(ref CalibrationProfileBase calibrationProfile, AutoReaderDutInfo dutInfo)
        {
            // 先执行超类的代码....
            base.ProcessSetPoints(ref calibrationProfile, dutInfo);

            // Recognized set points replace the profile's points and cycles only when at least one
            // point was recognized. Otherwise the base result stands.
            if (calibrationProfile != null && dutInfo.SetPointInfo?.Points?.Count > 0)
            {
                calibrationProfile.Cycles = dutInfo.SetPointInfo.Cycles;
                calibrationProfile.Points.Clear();
                foreach (var st in dutInfo.SetPointInfo.Points)
                {
                    calibrationProfile.Points.Add(new CalibrationPointInfo(st, dutInfo.Unit));
                }

                // Collection order is set again after the points are rebuilt.
                calibrationProfile.Points.SetCollectionSequence();
            }
        }

        /// <summary>
        /// 操作UUT界面部分功能是否可用
        /// </summary>
        public override bool IsSupportAutoReader()
        {
            return true;
        }

        protected override void ShowingPressureProfile(PressureProfileWindowViewModel profileViewModel)
        {
            // For Gen2 recognizers, the option that makes down values default to up values is
            // hidden.
            if (IsGen2Recognizer && profileViewModel.ProfileData is DigitalPressureGaugeProfileViewModel pdgProfileVm)
            {
                pdgProfileVm.IsShowDefaultDescEqualAsc = false;
            }
        }

        /// <summary>
        /// 进入调零模式
        /// </summary>
        public override void EnterAdjustmentMode()
        {
            // Entering from the main screen adjusts every panel and does not reopen the finish
            // window on exit.
            IsEnterAdjustmentModelFromCalFinishedWindow = false;
            EnterAdjustmentModeMethod(UUTTestPanels);
        }

        public override void EnterAdjustmentModeForSelectedUUT(ObservableCollection<UUTTestPanelViewModelBase> uutPanelVMList)
        {
            // Entering from the finish window adjusts only the chosen panels, and on exit the
            // finish window opens again.
            IsEnterAdjustmentModelFromCalFinishedWindow = true;
            EnterAdjustmentModeMethod(uutPanelVMList);
        }

        /// <summary>
        /// 进入调零模式方法实现
        /// </summary>
        /// <param name="uutTestPanels">,指定进入调零模型的被测列表</param>
        private void EnterAdjustmentModeMethod(ObservableCollection<UUTTestPanelViewModelBase> uutTestPanels)
        {
            try
            {
                // The status is saved and reset to NoStartup first. An early return after failed
                // validation leaves it at NoStartup.
                _StateBeforEnterAdjustmentMode = ProgramStatus;
                this.ProgramStatus = TestProgramStatus.NoStartup;

                // Both the UUT validation and the device initialization can end entry early,
                // before any panel is marked for participation.
                if (!ValidUUTInfo())
                    return;

                base.EnterAdjustmentMode();
                // Only the panels passed in are initialized and used by the adjustment methods
                // that follow.
                this.AdjustmentUUTTestPanels = uutTestPanels;

                //初始化界面可能变更为非工根用户界面
                if (!InitializeUUTReadingDevice(this.AdjustmentUUTTestPanels))
                    return;

                if (AdjustmentUUTTestPanels != null && AdjustmentUUTTestPanels.Count > 0)
                {
                    for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                    {
                        DigitalPressureGaugeTestPanelViewModelBase panel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                        if (panel != null)
                        {
                            // The display unit is reset to the gauge range's unit, the unit that
                            // refreshed history data is converted to.
                            panel.UUTUnitString = (panel.UUTInfo as PressureGaugeInfo).Range.Unit.Name;
                            if (panel.WorkingDigitalPressureGauge != null)
                            {
                                IPressureGauge instance = panel.WorkingDigitalPressureGauge.CommInstance as IPressureGauge;

                                if (panel.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.ZIGBEE && instance.DeviceCommInstance is DPGW_Wireless)
                                {
                                    (instance.DeviceCommInstance as DPGW_Wireless).MAC = panel.MAC;
                                }

                                // A panel takes part only when it communicates automatically, its
                                // device exposes user calibration, and UserCalibraionInitialize
                                // succeeds. The capability flags are then copied from the device.
                                if (panel.CanAutoCommunication && panel.WorkingDigitalPressureGauge.CommInstance is IPressureModuleUserCalibration)
                                {
                                    IPressureModuleUserCalibration IUC = panel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                    if (IUC.UserCalibraionInitialize())
                                    {
                                        panel.IsUserCalibrationSupported = true;
                                        panel.IsParticipateCalibration = true;
                                        panel.IsSupportCancelZero = IUC.IsSupportCancelZero;
                                        panel.IsSupportGetHistoryCalibrationData = IUC.IsSupportGetHistoryCalibraionData;
                                        panel.IsSupportsDirectWriteDataCalibration = IUC.IsSupportWriteDirect;

                                        // Participating panels skip the reset below.
                                        continue;
                                    }
                                }
                            }

                            // Every other gauge panel is marked as not taking part, with no
                            // cancel-zero support. History support is still set to true.
                            panel.IsUserCalibrationSupported = false;
                            panel.IsParticipateCalibration = false;
                            panel.IsSupportCancelZero = false;
                            panel.IsSupportGetHistoryCalibrationData = true;
                        }
                    }
                }

                //异步线程中刷新数据
                RefreshHsitoryAdjustmentData();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 退出调零模式
        /// </summary>
        public override void ExitAdjustmentMode()
        {
            try
            {
                // The point is cleared first, so the live-reading loop stops using it.
                CurrentAdjustmentPoint = null;
                AdjustmentPointIndex = -1;

                for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                {
                    DigitalPressureGaugeTestPanelViewModelBase adjustmentUUTTestPanel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                    if (adjustmentUUTTestPanel != null)
                    {
                        // Panels that took part have their device calibration cancelled and their
                        // connection closed. Every panel's user calibration data is cleared.
                        if (adjustmentUUTTestPanel.IsParticipateCalibration)
                        {
                            IPressureModuleUserCalibration IUC = adjustmentUUTTestPanel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                            IUC.CancelCalibration();
                            if (adjustmentUUTTestPanel.WorkingDigitalPressureGauge.CommInstance != null)
                            {
                                //做过调零的仪器断开通讯
                                adjustmentUUTTestPanel.WorkingDigitalPressureGauge.CommInstance.Close();
                            }
                        }

                        // Data and history flags are cleared for every gauge panel, including
                        // those that did not take part.
                        adjustmentUUTTestPanel.UserCalibrationData = null;
                        adjustmentUUTTestPanel.IsExistHistoryUserCalibrationData = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // Runs even after a cleanup failure, so the saved status is always restored and
                // the base exit always happens.
                this.ProgramStatus = _StateBeforEnterAdjustmentMode;

                base.ExitAdjustmentMode();

                if (this.TestConfiguration.UsingTraditionalModel || !IsSupportStation)
                {
                    // The finish options window reopens only for the traditional model or without
                    // station support, and only when entry came from that window.
                    if (IsEnterAdjustmentModelFromCalFinishedWindow)
                    {
                        //显示数据处理完成窗口
                        OperationOptionsOnFinishingTestViewModel vm = new OperationOptionsOnFinishingTestViewModel(this, this.UUTTestPanels);
                        bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "OperationOptionsOnFinishingTestView", vm, this.View, MyWindow);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新客户校准恢复量,异步
        /// </summary>
        private void RefreshHsitoryAdjustmentData()
        {
            // Reloads the device-side calibration history on a background thread while
            // IsLoadingAdjustmentData is true. The finally block clears the flag even on failure.
            Thread th = new Thread(() =>
            {
                try
                {
                    IsLoadingAdjustmentData = true;

                    // All participating panels are cleared before any reading starts, so no panel
                    // shows stale data while others are still loading.
                    if (AdjustmentUUTTestPanels != null && AdjustmentUUTTestPanels.Count > 0)
                    {
                        for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                        {
                            DigitalPressureGaugeTestPanelViewModelBase panel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                            if (panel != null && panel.IsParticipateCalibration)
                            {
                                panel.UserCalibrationData = null;
                                panel.IsExistHistoryUserCalibrationData = false;
                            }
                        }
                        // Panels are read one after another on the same thread.
                        for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                        {
                            DigitalPressureGaugeTestPanelViewModelBase panel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                            if (panel != null && panel.IsParticipateCalibration)
                            {
                                PressureGaugeInfo dgInfo = panel.UUTInfo as PressureGaugeInfo;
                                IPressureModuleUserCalibration IUC = panel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                // A device that has gone offline is reopened before its history is
                                // requested.
                                if (!panel.WorkingDigitalPressureGauge.CommInstance.Online)
                                    panel.WorkingDigitalPressureGauge.CommInstance.Open();

                                var PressureCalibrationData = IUC.GetCalibraionData();

                                if (PressureCalibrationData != null && PressureCalibrationData.Datas != null && PressureCalibrationData.Datas.Count > 0)
                                {
                                    string UUTUnit = dgInfo.Range.Unit.Name;
                                    int UUTResulotionDigit = DecimalDigitsRound.GetDataDigits(dgInfo.Resolution);
                                    foreach (var item in PressureCalibrationData.Datas)
                                    {
                                        // History values are converted into the gauge's range
                                        // unit. Actual values are rounded to the resolution's
                                        // digits and reference values to one digit more, the same
                                        // precision the live display uses.
                                        item.ActualValue = Math.Round(UnitConverter.TransferUnit(item.ActualValue.Value, Unit.GetUnit(item.StrUnit), Unit.GetUnit(UUTUnit)), UUTResulotionDigit);
                                        item.ReferenceValue = Math.Round(UnitConverter.TransferUnit(item.ReferenceValue.Value, Unit.GetUnit(item.StrUnit), Unit.GetUnit(UUTUnit)), UUTResulotionDigit + 1);
                                        item.StrUnit = UUTUnit;
                                    }

                                    panel.UserCalibrationData = PressureCalibrationData;
                                    panel.IsExistHistoryUserCalibrationData = true;
                                }
                                else
                                {
                                    // No data, or an empty list, marks the panel as having no
                                    // history.
                                    panel.UserCalibrationData = null;
                                    panel.IsExistHistoryUserCalibrationData = false;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // ExceptionHelper handles any failure, and panels already read keep their
                    // loaded data.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsLoadingAdjustmentData = false;
                }
            });

            // The thread gets the UI language before starting, so localized strings it produces
            // match the interface.
            LanguageHelper.Instance.SetNonUIThreadCulture(th);

            //设置线程为后台线程
            th.IsBackground = true;
            //线程开始
            th.Start();
        }

        /// <summary>
        /// 恢复调零数据, 针对批量(所有)仪表执行恢复操作, 用于调零页面
        /// </summary>
        public override void BatchRestoreAdjustmentData()
        {
            // The confirmation appears only if at least one panel takes part. Failed panels are
            // listed by name afterwards, and successful ones have their data cleared.
            try
            {
                // 只要存在一个仪表可恢复数据,才弹出询问框
                var panel = AdjustmentUUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as DigitalPressureGaugeTestPanelViewModelBase).IsParticipateCalibration);

                if (panel != null)
                {
                    if ((MessageBoxResult.Yes == ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_RESETALLADJUSTMENTDATAPROMPT")))
                    {
                        // Names of panels whose device refused to restore are collected and shown
                        // together after all panels are tried.
                        List<string> failedUUTs = new List<string>();
                        for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                        {
                            DigitalPressureGaugeTestPanelViewModelBase uutPanel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                            if (uutPanel.IsParticipateCalibration)
                            {
                                IPressureModuleUserCalibration IUC = uutPanel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                if (!IUC.RestoreCalibrationData())
                                {
                                    failedUUTs.Add(uutPanel.PanelName);
                                }
                                else
                                {
                                    uutPanel.UserCalibrationData = null;
                                    uutPanel.IsExistHistoryUserCalibrationData = false;
                                }
                            }
                        }
                        if (failedUUTs.Count > 0)
                        {
                            string aUUTtring = string.Join("\r\n", failedUUTs);
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATAFAILEDPROMPT")}\r\n{aUUTtring}");
                        }
                        else
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATASUCCESSPROMPT"));
                        }
                    }
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDUTEMPTY"));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 恢复调零数据, 针对单个仪表执行恢复操作, 用于调零页面
        /// </summary>
        public void RestoreAdjustmentData(UUTTestPanelViewModelBase uutPanel)
        {
            try
            {
                // Only gauge panels are handled. The confirmation is asked before participation is
                // checked, so a non-participating panel gets the question and then nothing
                // happens.
                if (uutPanel != null && uutPanel is DigitalPressureGaugeTestPanelViewModelBase)
                {
                    if ((MessageBoxResult.Yes == ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATAPROMPT")))
                    {
                        DigitalPressureGaugeTestPanelViewModelBase panel = uutPanel as DigitalPressureGaugeTestPanelViewModelBase;
                        if (panel.IsParticipateCalibration)
                        {
                            IPressureModuleUserCalibration IUC = panel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                            // On success the panel's data and history flag are cleared to match
                            // the restored device.
                            bool result = IUC.RestoreCalibrationData();
                            if (result)
                            {
                                panel.UserCalibrationData = null;
                                panel.IsExistHistoryUserCalibrationData = false;

                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATASUCCESSPROMPT"));
                            }
                            else
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RESETADJUSTMENTDATAFAILEDPROMPT"));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 取消调零(去皮), 针对某个被测产品执行取消操作, 用于调零页面
        /// </summary>
        public void CancelClear(UUTTestPanelViewModelBase uutPanel)
        {
            try
            {
                // Acts only on a participating gauge panel, without asking for confirmation, and
                // reports success or failure.
                if (uutPanel != null && uutPanel is DigitalPressureGaugeTestPanelViewModelBase)
                {
                    DigitalPressureGaugeTestPanelViewModelBase panel = uutPanel as DigitalPressureGaugeTestPanelViewModelBase;
                    if (panel.IsParticipateCalibration)
                    {
                        IPressureModuleUserCalibration IUC = panel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                        bool result = IUC.CancleZero();
                        if (result)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CANCELZEROSUCCESSPROMPT"));
                        }
                        else
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CANCELZEROFAILEDPROMPT"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        protected override void StartAdjustment()
        {
            try
            {
                // True when every participating panel's device supports direct writing. Panels
                // that do not take part count as true. The result is passed to the configuration
                // dialog.
                bool allSupportStandardPollingWay = AdjustmentUUTTestPanels.All(uutTestPanel =>
                                                                            (uutTestPanel as DigitalPressureGaugeTestPanelViewModelBase).IsParticipateCalibration ?
                                                                            ((uutTestPanel as DigitalPressureGaugeTestPanelViewModelBase).WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration).IsSupportWriteDirect :
                                                                            true);
                // The first participating panel's device and gauge info configure the dialog for
                // all panels.
                var panel = AdjustmentUUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as DigitalPressureGaugeTestPanelViewModelBase).IsParticipateCalibration);
                if (panel != null)
                {
                    DigitalPressureGaugeTestPanelViewModelBase dgPanel = panel as DigitalPressureGaugeTestPanelViewModelBase;
                    IPressureModuleUserCalibration IUC = dgPanel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                    PressureGaugeInfo dgInfo = panel.UUTInfo as PressureGaugeInfo;
                    // The supported calibration types come from that one device only.
                    List<PressureModuleCalibrationType> supportedCalWays = IUC.GetSupportedCalibrationType();

                    DigitalPressureGaugeAdjustmentConfigViewModel vm = new DigitalPressureGaugeAdjustmentConfigViewModel(supportedCalWays, IUC, dgInfo.Range, dgInfo.Resolution, allSupportStandardPollingWay);

                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestProgram_DigitalPressureGaugeAdjustmentConfigView", vm);

                    // Nothing starts unless the dialog returns true.
                    if (result.HasValue && result.Value)
                    {
                        // 超量程10%为异常调零限值,不合理则需终止调零且提示
                        AdjustmentPointMaxTolerance = dgInfo.Range.GetSpan() * 0.1;

                        if (vm.SelectedCalibrationWay == CalibrationWay.PressureCalibration || vm.SelectedCalibrationWay == CalibrationWay.EnterCalibrationData)
                        {
                            // The dialog's default points become the adjustment points. With more
                            // than one point, each participating device is told the point count,
                            // and the first refusal aborts the start.
                            AdjustmentPointList = vm.DefaultCalibrationPoints;

                            if (AdjustmentPointList.Count > 1)
                            {
                                for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                                {
                                    DigitalPressureGaugeTestPanelViewModelBase uutPanel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                                    if (uutPanel.IsParticipateCalibration)
                                    {
                                        IPressureModuleUserCalibration adjustmentUUTIUC = uutPanel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;

                                        if (!adjustmentUUTIUC.StartCalibration(AdjustmentPointList.Count))
                                        {
                                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDUTINITFAILED"));
                                            return;
                                        }
                                    }
                                }
                            }

                            for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                            {
                                DigitalPressureGaugeTestPanelViewModelBase uutPanel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                                if (uutPanel.IsParticipateCalibration)
                                {
                                    // Each participant gets fresh calibration data, with its own
                                    // list built from ObjectCloner.Clone of each default point, so
                                    // values collected per panel do not go into the dialog's list.
                                    uutPanel.UserCalibrationData = new PressureCalibrationData();
                                    if (vm.DefaultCalibrationPoints.Count > 0)
                                    {
                                        uutPanel.UserCalibrationData.Datas = new ObservableCollection<PressureCalibrationPointData>(from point in vm.DefaultCalibrationPoints select ObjectCloner.Clone(point));
                                    }
                                }
                            }
                        }
                        // Pressure calibration runs Adjustment on a background thread. Entering
                        // calibration data only switches to Adjusting and enables saving, so the
                        // values are typed and no point walk runs.
                        if (vm.SelectedCalibrationWay == CalibrationWay.PressureCalibration)
                        {
                            UsingAdjustmentWay = CalibrationWay.PressureCalibration;
                            //启动一个线程开始执行校准
                            adjustmentMainThread = new Thread(Adjustment);
                            adjustmentMainThread.IsBackground = true;
                            adjustmentMainThread.Name = "adjustmentMainThread";
                            LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentMainThread);
                            adjustmentMainThread.Start();
                            IsStartAdjustment = true;
                        }
                        else if (vm.SelectedCalibrationWay == CalibrationWay.EnterCalibrationData)
                        {
                            // Passing through Initializing before Adjusting gives any status
                            // watchers that step in between.
                            ProgramStatus = TestProgramStatus.Initializing;
                            UsingAdjustmentWay = CalibrationWay.EnterCalibrationData;
                            IsStartAdjustment = true;
                            ProgramStatus = TestProgramStatus.Adjusting;
                            EnableSaveAdjustmentData = true;
                        }
                    }
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDUTEMPTY"));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        public override void Adjustment()
        {
            try
            {
                //由于调零模式改变了压力源控制的状态,需重置压力源控制的状态
                this.IsShowTestFlow = false;
                // Adjustment changes how the pressure source is controlled, so the run state is
                // set and the test flow view hidden before initialization.
                this.PressureControllerRunState = true;

                // 第一：初始化调零的状态
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_INITIALIZATIONTESTSTATUS"));
                InitializeCalibration();

                // 第二：初始化测试设备
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_VERIFICATEANDINITIALIZATIONTESTDEVICE"));
                // Validation failure stops the adjustment as not finished before any reading
                // thread starts.
                if (!ValidateAndInitializeTestSolution())
                {
                    StopAdjustment(false);
                    return;
                }

                // 第三： 启动读取参考标准器值的线程
                Cal2Logger.Instance.Debug(LanguageHelper.Instance.GetString("LANG_LOGS_STARTREADREFERANCELIVEDATATHREAD"));
                // The reference reader and the adjustment reading loop run on their own background
                // threads, started before the process thread so readings already flow when points
                // are walked.
                readLiveDataThread = new System.Threading.Thread(ReadReferenceLiveData);
                readLiveDataThread.IsBackground = true;
                readLiveDataThread.Name = "ReferenceReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(readLiveDataThread);
                readLiveDataThread.Start();

                // 第四： 启动线程读取被测仪表值
                uutLiveDataThread = new System.Threading.Thread(ReadUUTLiveData_Adjustment);
                uutLiveDataThread.IsBackground = true;
                uutLiveDataThread.Name = "UUTReadLiveDataThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(uutLiveDataThread);
                uutLiveDataThread.Start();

                // 第五：初始化执行校准的前提
                if (!BeforeCalibrationProcess())
                    return;


                // 第六： 启动一个线程开始执行校准
                adjustmentProcedureThread = new System.Threading.Thread(AdjustmentProcess);
                adjustmentProcedureThread.IsBackground = true;
                adjustmentProcedureThread.Name = "AdjustmentProcedureThread";
                LanguageHelper.Instance.SetNonUIThreadCulture(adjustmentProcedureThread);
                adjustmentProcedureThread.Start();

                //设置作为执行快捷键页面
                this.RaiseSetFocusRequest();

                //skip 100ms
                System.Threading.Thread.Sleep(100);

                //等待线程结束
                if (this.EnabledInstrumentReconginer)
                {
                    // Waits for the process thread in 100 ms steps. A Stopping status returns at
                    // once without calling StopAdjustment here.
                    while (this.adjustmentProcedureThread.IsAlive && !(this.adjustmentProcedureThread.ThreadState == System.Threading.ThreadState.Stopped))
                    {
                        try
                        {
                            System.Threading.Thread.Sleep(100);

                            if (ProgramStatus == TestProgramStatus.Stopping)
                            {
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                else
                {
                    while (this.adjustmentProcedureThread.IsAlive && !(this.adjustmentProcedureThread.ThreadState == System.Threading.ThreadState.Stopped))
                    {
                        System.Threading.Thread.Sleep(100);
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            return;
                        }
                    }
                }

                // Finished stops as completed, and any status other than Stopping stops as not
                // completed.
                if (ProgramStatus == TestProgramStatus.Finished)
                {
                    StopAdjustment(true);
                }
                else if (ProgramStatus != TestProgramStatus.Stopping)
                {
                    StopAdjustment(false);
                }
            }
            catch (MachineException)//超压错误已经处理
            {
                StopAdjustment(false);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                StopAdjustment(false);
            }
        }

        public override void AdjustmentProcess()
        {
            // Same i/j stepping as the calibration walk. i counts visits and j indexes
            // AdjustmentPointList, so a step back lowers both by two.
            int i = 0, j = -1;

            while ((++i) <= AdjustmentPointList.Count)
            {
                j++;

                if (ProgramStatus == TestProgramStatus.Stopping)
                    return;

                if (ProgramStatus == TestProgramStatus.Finished)
                    return;

                // Each point starts in Adjusting, which clears the CalNextPoint or
                // CalPreviousPoint that ended the previous point.
                this.ProgramStatus = TestProgramStatus.Adjusting;

                //当前校准采集点
                AdjustmentPointIndex = j;
                CurrentAdjustmentPoint = AdjustmentPointList[AdjustmentPointIndex];

                // Exactly one point is marked selected, the current one, so the view can highlight
                // it.
                for (int m = 0; m < AdjustmentPointList.Count; m++)
                {
                    if (m == AdjustmentPointIndex)
                        AdjustmentPointList[m].IsSelected = true;
                    else
                        AdjustmentPointList[m].IsSelected = false;
                }

                //设置压力控制器
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    // The controller is driven to the point only when it is real.
                    // SetControllerControl also publishes a first controller reading.
                    SetControllerControl();
                }


                //有数字压力计的不需要进行输入数据
                //对AdjustmentUUTTestPanels的判断，因为在同一次中所有的被检仪器都是同一种模式
                while (true)
                {
                    // Polls every 100 ms until a stop, a finish or a navigation command.
                    // Collection requests are handled inside without leaving the point.
                    System.Threading.Thread.Sleep(100);

                    if (ProgramStatus == TestProgramStatus.Stopping)
                    {
                        break;
                    }
                    if (ProgramStatus == TestProgramStatus.Finished)
                    {
                        break;
                    }

                    // The controller indicators follow the latest reading on every poll, so a
                    // RealControllerValue must be present here.
                    PressureControllerControlState = RealControllerValue.ControlMode == PressureControlMode.Control || RealControllerValue.ControlMode == PressureControlMode.Control;
                    PressureControllerStableState = RealControllerValue.StableState;

                    if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                    {
                        break;
                    }

                    if (this.ProgramStatus == TestProgramStatus.CalPreviousPoint)
                    {
                        // At index 0 no rewind happens, so the loop moves on to the next point
                        // instead of staying.
                        if (AdjustmentPointIndex > 0)
                        {
                            i -= 2;
                            j -= 2;
                        }
                        break;
                    }

                    // CollectingData stores each participating panel's rounded reading as the
                    // actual value of the current point, then returns to Adjusting so another
                    // collection can be requested.
                    if (ProgramStatus == TestProgramStatus.CollectingData)
                    {
                        //有数字压力计的不需要进行输入数据
                        for (int p = 0; p < AdjustmentUUTTestPanels.Count; p++)
                        {
                            DigitalPressureGaugeTestPanelViewModelBase panel = AdjustmentUUTTestPanels[p] as DigitalPressureGaugeTestPanelViewModelBase;
                            if (panel.IsParticipateCalibration && panel.UserCalibrationData != null && panel.UserCalibrationData.Datas != null)
                            {
                                if (!Double.IsNaN(panel.UUTValue))
                                {
                                    // The value stored is the rounded display string parsed back,
                                    // so it matches what the operator sees.
                                    panel.UserCalibrationData.Datas[AdjustmentPointIndex].ActualValue = Double.Parse(panel.RoundUUTValue(panel.UUTValue));

                                    IPressureModuleUserCalibration adjustmentUUTIUC = panel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                                    // Devices without direct writing receive each point right
                                    // after it is collected. Direct-write devices get all points
                                    // at once in SaveAdjustmentData.
                                    if (!adjustmentUUTIUC.IsSupportWriteDirect)
                                    {
                                        PressureCalibrationPointData calPoint = panel.UserCalibrationData.Datas[AdjustmentPointIndex];
                                        adjustmentUUTIUC.SetCalibrationData(calPoint, panel.UserCalibrationData.Datas.Count);
                                    }
                                }
                                else
                                {
                                    // A panel without a reading gets a message and keeps its
                                    // previous value for this point.
                                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATACOLLECTIONFAILED"));
                                }
                            }
                        }

                        ProgramStatus = TestProgramStatus.Adjusting;
                    }
                }
            }
        }

        /// <summary>
        /// 设置流量和压力参数
        /// </summary>
        private void SetControllerControl()
        {
            //设置压力源控制状态
            this.PressureControllerControlState = false;
            // Both indicators are cleared before the new target is sent.
            this.PressureControllerStableState = false;

            // Only a real controller and a point with a set-point value are driven. Otherwise
            // RealControllerValue is left unchanged.
            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed && CurrentAdjustmentPoint.SetPointValue.HasValue)
            {
                Pressure targetPressure = new Pressure(CurrentAdjustmentPoint.SetPointValue.Value, CurrentAdjustmentPoint.StrUnit);

                // 设点有可能抛错, 若压力源为上位机,且超压时将发的流量设点设为0时抛出,此时将向用户提示,询问是否要继续校准
                try
                {
                    SetTargetPressure(targetPressure);
                }
                catch (PressureControllerSetPressureException ex)
                {
                    // BeyondSetPointRange shows the same question as in calibration and then
                    // returns without reading live data. Other exception types propagate.
                    if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange)
                    {
                        MessageBoxResult result = MessageBoxResult.None;

                        DispatcherInvoke(() =>
                        {
                            var message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                        });

                        return;
                    }
                    else
                        throw ex;
                }

                // After a one-second wait, one live reading is taken directly from the controller.
                // Its pressure is converted into the point's unit and published as
                // RealControllerValue.
                Thread.Sleep(1000);

                IPressureController controller = WorkingPressureController.CommInstance as IPressureController;
                PressureControllerMeasureValue controllerLiveValue = controller.GetPressureControllerLiveData();
                controllerLiveValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(controllerLiveValue.CurrentPressure.P, controllerLiveValue.CurrentPressure.Unit, Unit.GetUnit(CurrentAdjustmentPoint.StrUnit)), CurrentAdjustmentPoint.StrUnit);
                RealControllerValue = controllerLiveValue;
            }
        }

        public override void PreviousAdjustmentPoint()
        {
            // Stepping back clears the current point's actual value on every participating panel,
            // so it must be collected again.
            for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
            {
                DigitalPressureGaugeTestPanelViewModelBase panel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                if (panel.IsParticipateCalibration && panel.UserCalibrationData != null && panel.UserCalibrationData.Datas != null)
                {
                    panel.UserCalibrationData.Datas[AdjustmentPointIndex].ActualValue = null;
                }
            }
            // AdjustmentProcess sees this status, rewinds two positions and revisits the previous
            // point.
            ProgramStatus = TestProgramStatus.CalPreviousPoint;
        }

        public override void NextAdjustmentPoint()
        {
            // Moving on requires every participating panel to hold an actual value for the current
            // point.
            List<string> uutNameList = new List<string>();
            for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
            {
                DigitalPressureGaugeTestPanelViewModelBase panel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                if (panel.IsParticipateCalibration && panel.UserCalibrationData != null && panel.UserCalibrationData.Datas != null && !panel.UserCalibrationData.Datas[AdjustmentPointIndex].ActualValue.HasValue)
                {
                    uutNameList.Add(panel.PanelName);
                }
                // The check runs after each panel, so the prompt appears at the first panel found
                // without a value, naming that panel, and the status stays unchanged.
                if (uutNameList.Count > 0)
                {
                    string uutStr = string.Join("\r\n", uutNameList);
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CURRENTPOINTADJUSTMENTDATAISNULL"), uutStr));
                    return;
                }
            }
            // AdjustmentProcess leaves the current point when it sees this status.
            ProgramStatus = TestProgramStatus.CalNextPoint;
        }

        public override void CollectionAdjustmentData()
        {
            // Only sets the status. AdjustmentProcess does the collecting on its next poll.
            ProgramStatus = TestProgramStatus.CollectingData;
        }

        protected override void StopAdjustment()
        {
            try
            {
                // Pressure calibration stops through the base, which manages the threads. Typed
                // entry simply resets the flags.
                if (UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                {
                    base.StopAdjustment();
                }
                else if (UsingAdjustmentWay == CalibrationWay.EnterCalibrationData)
                {
                    IsStartAdjustment = false;
                    ProgramStatus = TestProgramStatus.Stopped;
                }

                // Every participating device's calibration is cancelled, and the history is then
                // reloaded in the background.
                for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                {
                    DigitalPressureGaugeTestPanelViewModelBase uutPanel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                    if (uutPanel != null && uutPanel.IsParticipateCalibration)
                    {
                        IPressureModuleUserCalibration IUC = uutPanel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                        IUC.CancelCalibration();
                    }
                }

                RefreshHsitoryAdjustmentData();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        protected override void StopAdjustment(bool normalFinished)
        {
            // The current point is cleared before the base stop, so the live-reading loop stops
            // using it.
            AdjustmentPointIndex = -1;
            CurrentAdjustmentPoint = null;
            base.StopAdjustment(normalFinished);
            IsShowTestFlow = false;
        }

        /// <summary>
        /// 确认调零数据
        /// </summary>
        public override void SaveAdjustmentData()
        {
            try
            {
                // Validation fills the list with panels whose values fail. The list is replaced
                // afterwards to collect write failures instead.
                List<string> errorUUTList = new List<string>();

                //校验客户调零值,格式,无效值
                if (ValidateUserCalibrationData(ref errorUUTList))
                {
                    errorUUTList = new List<string>();

                    //写入调零设定点值
                    for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
                    {
                        DigitalPressureGaugeTestPanelViewModelBase panel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                        if (panel.IsParticipateCalibration && panel.UserCalibrationData != null)
                        {
                            PressureGaugeInfo dgInfo = panel.UUTInfo as PressureGaugeInfo;
                            IPressureModuleUserCalibration IUC = panel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                            // Validation has already required at least one point, so the else
                            // branch handles exactly one point through AbsModuleZero.
                            if (panel.UserCalibrationData.Datas.Count > 1)
                            {
                                bool setCalDataResult = true;
                                // Direct-write devices receive every point now. A failed write is
                                // remembered, but the remaining points are still sent.
                                if (IUC.IsSupportWriteDirect)
                                {
                                    foreach (PressureCalibrationPointData item in panel.UserCalibrationData.Datas)
                                    {
                                        if (!IUC.SetCalibrationData(item, panel.UserCalibrationData.Datas.Count))
                                        {
                                            setCalDataResult = false;
                                        }
                                    }
                                }
                                // The save call carries the current time and a due date computed
                                // from the gauge's calibration interval and interval type.
                                DateTime CalTime = DateTime.Now;
                                DateTime calDueTime = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalTime, (int)dgInfo.CalInterval, dgInfo.CalIntervalDateType);
                                if (!setCalDataResult || !IUC.SaveAndCancelCalibraion(CalTime, calDueTime))
                                {
                                    //完成调零之后Cancel Calibration 会导致失败
                                    errorUUTList.Add(panel.PanelName);
                                }
                            }
                            else
                            {
                                //当无调零数据保存,需对此设备处于"保存并确认调零数据"状态进行解除该状态操作;
                                if (!IUC.AbsModuleZero(panel.UserCalibrationData.Datas.FirstOrDefault()))
                                {
                                    errorUUTList.Add(panel.PanelName);
                                }
                            }
                        }
                    }

                    // Any write failure ends the adjustment, as not completed for pressure
                    // calibration and as finished for typed entry. Failed panels are listed, and
                    // the history is reloaded.
                    if (errorUUTList.Count > 0)
                    {
                        if (UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                        {
                            StopAdjustment(false);
                        }
                        else if (UsingAdjustmentWay == CalibrationWay.EnterCalibrationData)
                        {
                            ProgramStatus = TestProgramStatus.Finished;
                            IsStartAdjustment = false;
                        }

                        string str = string.Join("\r\n", errorUUTList);
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATASAVEFAILED"), str));
                        RefreshHsitoryAdjustmentData();
                    }
                    else
                    {
                        // Without failures both ways end as Finished, and typed entry also clears
                        // IsStartAdjustment.
                        if (UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                        {
                            ProgramStatus = TestProgramStatus.Finished;
                        }
                        else if (UsingAdjustmentWay == CalibrationWay.EnterCalibrationData)
                        {
                            ProgramStatus = TestProgramStatus.Finished;
                            IsStartAdjustment = false;
                        }

                        RefreshHsitoryAdjustmentData();
                    }
                }
                else
                {
                    // Validation failure reports the names of failing panels and leaves the
                    // adjustment running, so values can be corrected.
                    if (errorUUTList.Count > 0)
                    {
                        string str = string.Join("\r\n", errorUUTList);
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATANOTVALID"), str));
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void ReadUUTLiveData_Adjustment()
        {
            while (true)
            {
                // Like ReadUUTLiveData but for adjustment: every 100 ms each participating,
                // communicating panel reads its original value while the current point has a
                // set-point value.
                if (ProgramStatus == TestProgramStatus.Finished
                    || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped)
                    return;

                System.Threading.Thread.Sleep(100); //睡眠,防止CPU超负荷运转

                try
                {
                    //上位机
                    if (CurrentAdjustmentPoint != null && CurrentAdjustmentPoint.SetPointValue.HasValue)
                    {
                        foreach (DigitalPressureGaugeTestPanelViewModelBase panel in AdjustmentUUTTestPanels)
                        {
                            // Panels that do not take part are not polled, even when they can
                            // communicate.
                            if (panel.CanAutoCommunication && panel.IsParticipateCalibration)
                            {
                                //接口已做过自动连接处理
                                if (Cal2.Device.Base.SystemTestDevice.IsTestMode)//TestMode
                                {
                                    Random r = new Random(DateTime.Now.Millisecond);

                                    // In test mode the reading is simulated as the point's set
                                    // point plus up to 0.01, rounded to four decimals.
                                    double v = Math.Round(CurrentAdjustmentPoint.SetPointValue.Value + r.NextDouble() * 0.01, 4);

                                    panel.UUTValue = v;
                                    panel.UUTValueString = panel.RoundUUTValue(v);
                                }
                                else
                                {
                                    //接口已做过自动连接处理
                                    IPressureModuleUserCalibration puc = panel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;

                                    if (puc != null)
                                    {
                                        IPressureGauge dev = (panel.WorkingDigitalPressureGauge.CommInstance as IPressureGauge);

                                        if (panel.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                                        {
                                            (dev.DeviceCommInstance as DPGW_Wireless).MAC = panel.MAC;
                                        }

                                        // The original value is read through the user-calibration
                                        // interface, not through IPressureGauge.
                                        Pressure originalValue = puc.GetOriginalValue();

                                        int Dots = DecimalDigitsRound.GetDataDigits((panel.UUTInfo as DigitalPressureGaugeInfo).Resolution);

                                        panel.RefValue = DecimalDigitsRound.RoundDouble(RealReferencePressure.P, Dots + 1);
                                        if (!Double.IsNaN(panel.RefValue))
                                            panel.RefValueString = panel.RefValue.ToString(string.Format("F{0}", Dots + 1));//多读一位

                                        // The reading is converted into the point's unit and shown
                                        // with the gauge's resolution rounding.
                                        panel.UUTValue = UnitConverter.TransferUnit(originalValue.P, originalValue.Unit, PressureUnit.Parse(CurrentAdjustmentPoint.StrUnit));
                                        panel.UUTValueString = panel.RoundUUTValue(panel.UUTValue);

                                        // The foreground string depends on whether the reading is
                                        // within AdjustmentPointMaxTolerance of the point's
                                        // reference. There is one shared property, so the last
                                        // panel polled decides it. With tolerance 2 and reference
                                        // 10, a reading of 11 gets the first string.
                                        if (CurrentAdjustmentPoint.ReferenceValue.HasValue && !double.IsNaN(AdjustmentPointMaxTolerance) && Math.Abs(CurrentAdjustmentPoint.ReferenceValue.Value - panel.UUTValue) <= AdjustmentPointMaxTolerance)
                                            AdjustmentUUTValueForegroundString = "#FF008000";
                                        else
                                            AdjustmentUUTValueForegroundString = "#FF000000";

                                        panel.UUTUnitString = CurrentAdjustmentPoint.StrUnit;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 校验调零数据
        /// </summary>
        /// <param name="errorUUTNames"></param>
        /// <returns></returns>
        private bool ValidateUserCalibrationData(ref List<string> errorUUTNames)
        {
            // The list passed in is replaced, so callers always get a fresh list of failing panel
            // names.
            errorUUTNames = new List<string>();

            for (int i = 0; i < AdjustmentUUTTestPanels.Count; i++)
            {
                DigitalPressureGaugeTestPanelViewModelBase panel = AdjustmentUUTTestPanels[i] as DigitalPressureGaugeTestPanelViewModelBase;
                // Only participating panels are checked. A participant with no data, or an empty
                // list, fails outright.
                if (panel.IsParticipateCalibration)
                {
                    if (panel.UserCalibrationData != null && panel.UserCalibrationData.Datas != null && panel.UserCalibrationData.Datas.Count > 0)
                    {
                        for (int j = 0; j < panel.UserCalibrationData.Datas.Count; j++)
                        {
                            PressureCalibrationPointData iData = panel.UserCalibrationData.Datas[j];
                            // Each point needs both values, and they must differ by no more than
                            // the tolerance. With tolerance 2, reference 10 and actual 11.5 pass,
                            // and 12.5 fails. A NaN tolerance fails every point, and each panel is
                            // named only once.
                            if (iData == null || !iData.ReferenceValue.HasValue || !iData.ActualValue.HasValue || double.IsNaN(AdjustmentPointMaxTolerance) || Math.Abs(iData.ReferenceValue.Value - iData.ActualValue.Value) > AdjustmentPointMaxTolerance)
                            {
                                errorUUTNames.Add(panel.PanelName);
                                break;
                            }
                        }
                    }
                    else
                        errorUUTNames.Add(panel.PanelName);
                }
            }

            // Validation passes only with no failing panel.
            if (errorUUTNames.Count > 0)
                return false;

            return true;
        }

        private double GetDigitalPressureGaugeOriginalValue(UUTTestPanelViewModelBase uutPanel, TestStroke currStroke)
        {
            // Stays NaN unless the device supports automatic communication, user calibration and
            // direct writing, or if reading fails.
            double value = double.NaN;

            try
            {
                DigitalPressureGaugeTestPanelViewModelBase panel = uutPanel as DigitalPressureGaugeTestPanelViewModelBase;
                // The ZIGBEE MAC is set before reading, so the shared wireless transport addresses
                // this panel's gauge.
                if (panel.CanAutoCommunication && panel.IsUserCalibrationSupported
                    && panel.IsSupportsDirectWriteDataCalibration
                    && panel.WorkingDigitalPressureGauge.CommInstance is IPressureModuleUserCalibration)
                {
                    var instance = panel.WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
                    if (instance != null)
                    {
                        if (panel.WorkingDigitalPressureGauge.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.ZIGBEE)
                        {
                            (panel.WorkingDigitalPressureGauge.CommInstance.DeviceCommInstance as DPGW_Wireless).MAC = panel.MAC;
                        }

                        Pressure dtPr = instance.GetOriginalValue();

                        // The original value is converted into the set point's unit so it is
                        // stored alongside the panel reading.
                        value = UnitConverter.TransferUnit(dtPr.P, dtPr.Unit, PressureUnit.Parse(CurrentSetPoint.Unit));
                    }
                }
            }
            catch (Exception ex)
            {
                // ExceptionHelper handles read failures, and the caller receives NaN.
                ExceptionHelper.HandleException(ex);
            }

            return value;
        }

        /// <summary>
        /// 清零检查
        /// </summary>
        /// <returns>是否清零检查成功</returns>
        protected override bool IsZero()
        {
            // Waits for the reference to come within tolerance of the zero set point. The result
            // is true in every case except an exception.
            bool isValidable;
            try
            {
                // The wait needs a controller implementing IWaitZero, a non-empty reference
                // reading and at least one panel that communicates automatically. Otherwise the
                // method returns true immediately.
                if (WorkingPressureController != null && WorkingPressureController.CommInstance is IWaitZero
                && RealReferencePressure != null && !RealReferencePressure.IsEmpty()
                && UUTTestPanels.FirstOrDefault(uutTestPanel => (uutTestPanel as DigitalPressureGaugeTestPanelViewModelBase).CanAutoCommunication) != null)
                {
                    // The tightest tolerance across panels at the current set point. If none is
                    // available, the result stays NaN and the method returns true without waiting.
                    double minTolerance = double.NaN;
                    for (int p = 0; p < UUTTestPanels.Count; p++)
                    {
                        var dgInfo = UUTTestPanels[p].UUTInfo as DigitalPressureGaugeInfo;
                        var tolerance = dgInfo.GetTolerance(CurrentSetPoint.SetPoint, double.NaN);
                        if (Double.IsNaN(minTolerance) || minTolerance > tolerance)
                            minTolerance = tolerance;
                    }

                    if (Double.IsNaN(minTolerance))
                    {
                        return true;
                    }

                    // The wait is capped at 60 seconds from now.
                    DateTime endTick = DateTime.Now.AddSeconds(60.0);
                    bool inTolerance = false;
                    int inToleranceCtrl = 0;
                    do
                    {
                        Thread.Sleep(100);

                        // The difference is signed, so any reference at or below set point plus
                        // tolerance counts. The counter must exceed 5, which means six consecutive
                        // passes of about 100 ms, about 0.6 s in tolerance.
                        inTolerance = RealReferencePressure.P - CurrentSetPoint.SetPoint <= minTolerance;
                        if (inTolerance) inToleranceCtrl++; else inToleranceCtrl = 0;
                    } while (DateTime.Now <= endTick && inToleranceCtrl <= 5);
                }

                // Reaching this line returns true, whether the tolerance was reached or the 60
                // seconds ran out.
                isValidable = true;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                isValidable = false;
            }

            return isValidable;
        }

        #endregion

        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // Stations are created with or without an auto reader, and always tied back to this
            // view model.
            if (autoReader == null)
            {
                return new DigitalPressureGaugeStationViewModel(this);
            }
            else
            {
                return new DigitalPressureGaugeStationViewModel(this, autoReader);
            }
        }

        protected override void InitialTestProgramStation(PressureTestProgramStationViewModel station, int stationNumber, bool isReload = false)
        {
            base.InitialTestProgramStation(station, stationNumber, isReload);

            // The setup applies only to station real-time reading, and only for a station whose
            // panel is a gauge panel.
            if (IsSupportDUTRealTimeReadingOnStation && station != null && station.UUTPanel is DigitalPressureGaugeTestPanelViewModelBase)
            {
                //default communication config
                if (DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs != null)
                {
                    // The saved configuration whose station name matches supplies the device model
                    // and connection settings. Without one, the panel keeps its defaults.
                    var config = DigitalPressureGaugeStationSetting.Instance.StationCommunicationConfigs.FirstOrDefault(i => i.StationName == station.Name);
                    if (config != null)
                    {
                        (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CurrentCommunicationDUTModel = config.CommunicationDUTModel;
                        DigitalPressureGaugeCommunicationConfig dgConfig = new DigitalPressureGaugeCommunicationConfig()
                        {
                            StationName = config.StationName,
                            IPAddress = config.IPAddress,
                            CommTypeID = config.CommTypeID,
                            Port = config.Port
                        };
                        (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).DUTCommunicationConfig = dgConfig;
                    }
                }

                // The gauge instance is created on a background thread, so station setup does not
                // wait for the device.
                Thread th = new Thread(() =>
                {
                    (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CreateWorkingDigitalPressureGaugeInstance();
                });

                th.IsBackground = true;

                th.Start();
            }
        }

        public override void OpenStationConfig()
        {
            // Opens the station configuration dialog. Live station reading is stopped first and
            // restarted with new instances afterwards.
            StationSetting = CreatePressureStationModeConfigVm();

            if (StationSetting != null)
            {
                // Each station reader is closed in parallel. Failures are logged per station.
                if (IsSupportDUTRealTimeReadingOnStation)
                {
                    TestProgramStations.AsParallel().ForAll(station =>
                    {
                        try
                        {
                            (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CloseReadUUTLiveData();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    });
                }

                // Environment settings are saved to the ini file before the dialog opens.
                GlobalDAO.SaveEnvironmentInfoToIniFile(CalibrationProfile);

                // A true result saves the station configuration. The connection settings below are
                // applied from the dialog's view model whatever the result.
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_PressureTestProgram_PressureStationModeConfigView", StationSetting, this.View, MyWindow);
                if (result.HasValue && result.Value)
                {
                    SaveStationConfig();
                }

                // Model-change events are turned off while each station's config and model are
                // replaced, then turned back on. Stations without a config entry get no connection
                // settings and the unknown-device model.
                if (IsSupportDUTRealTimeReadingOnStation)
                {
                    foreach (var station in TestProgramStations)
                    {
                        (station as DigitalPressureGaugeStationViewModel).IsTriggerModelChangedEvent = false;

                        //配置更新
                        var dgConfig = (StationSetting as DigitalPressureGaugeStationModeConfigViewModel).DUTCommunicationConfigInfo.FirstOrDefault(config => config.StationName == station.Name);
                        if (dgConfig != null)
                        {
                            (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).DUTCommunicationConfig = dgConfig;
                            (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CurrentCommunicationDUTModel = dgConfig.CommunicationDUTModel;
                        }
                        else
                        {
                            (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).DUTCommunicationConfig = null;
                            (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CurrentCommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
                        }

                        (station as DigitalPressureGaugeStationViewModel).IsTriggerModelChangedEvent = true;
                    }

                    // All gauge instances are recreated one after another on a single background
                    // thread.
                    Thread th = new Thread(() =>
                    {
                        foreach (var station in TestProgramStations)
                        {
                            (station.UUTPanel as DigitalPressureGaugeTestPanelViewModelBase).CreateWorkingDigitalPressureGaugeInstance();
                        }
                    });

                    th.IsBackground = true;

                    th.Start();
                }
            }
        }

        /// <summary>
        /// A hook that does nothing here. CalibrationProcess calls it when a gauge needs stability
        /// checking.
        /// </summary>
        protected virtual void AutoEnterCalibrationDataLastTime()
        {

        }

        public override Cal2.DomainModel.UUT CreateUUTObject(RecognizedDutInfo dutInfoFromRecognizer, AutoReaderViewModel autoReader = null, bool checkDutInfo = true)
        {
            // For Gen2 recognizers the resolution is inferred from the original reading: it
            // becomes the first entry in ResolutionList with the same GetPointPlaces result. With
            // no match, the base resolution is kept.
            Cal2.DomainModel.UUT uut = base.CreateUUTObject(dutInfoFromRecognizer, autoReader, checkDutInfo);
            if (IsGen2Recognizer && uut != null && !string.IsNullOrEmpty(autoReader?.OriginalReadingValue))
            {
                // A negative result from GetPointPlaces leaves the resolution unchanged.
                int pointLength = DataConverter.GetPointPlaces(autoReader.OriginalReadingValue);
                if (pointLength >= 0)
                {
                    var recgResolution = ResolutionList.Where(t => DataConverter.GetPointPlaces(DataConverter.DoubleToICString(t)) == pointLength);
                    if (recgResolution != null && recgResolution.Count() > 0)
                    {
                        uut.Resolution = recgResolution.FirstOrDefault();
                    }
                }
            }

            return uut;
        }

        public override bool AdditionalVerificationBeforeTest()
        {
            // Only Gen2 recognizers are checked. Every other setup passes.
            if (!IsGen2Recognizer)
                return true;

            List<string> uutinver = new List<string>();

            // Traditional or stationless setups check each panel's auto reader. Station mode
            // checks each enabled station's reader.
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                if (this.UUTTestPanels?.Count > 0)
                {
                    foreach (UUTTestPanelViewModelBase uutTestPanel in this.UUTTestPanels)
                    {
                        AutoReaderViewModel autoReader = QueryAutoReaderByUUTPanel(uutTestPanel);
                        if (autoReader != null && !autoReader.PanelResolutionMatchesRecogResolution())
                            uutinver.Add(uutTestPanel.PanelName);
                    }
                }
            }
            else if (this.TestProgramStations?.Count > 0)
            {
                foreach (PressureTestProgramStationViewModel station in this.TestProgramStations)
                {
                    if (station.Enabled && station.AutoReader != null && !station.AutoReader.PanelResolutionMatchesRecogResolution())
                    {
                        uutinver.Add(station.Name);
                    }
                }
            }

            // With no mismatches the test starts without asking.
            if (uutinver.Count == 0)
                return true;

            string str = string.Join(System.Environment.NewLine, uutinver);


            // The question lists every mismatching panel or station, and No is the default button.
            var buttons = new List<ACalMessageBoxButton>{ new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), ClickResult = MessageBoxResult.Yes },
                                                          new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"), ClickResult = MessageBoxResult.No }};

            MessageBoxResult result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRESOLUTIONWITHWRITEANDREC") + System.Environment.NewLine + str, buttons, MessageBoxResult.No, 0);


            // Only an explicit No stops the test, and any other result lets it proceed.
            return result != MessageBoxResult.No;
        }

        public override void ReverseCalDataInput()
        {
            // Accepts the current input through ConfirmDataInput(true), the same confirmation
            // GoNextPointConfirmDataInput performs after refilling the panels.
            ConfirmDataInput(true);
        }
    }
}
