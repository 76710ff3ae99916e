/*
 * Drives calibration of electric-contact dial pressure gauges as a non-shared MEF part built on
 * the pressure test program base. The constructor fixes the view name, reads the one-way
 * round-trip setting and wires a switch-signal helper back to this view model. Point navigation
 * and manual pressure control are enabled only while the program is calibrating, over pressure or
 * collecting data. Automatic reading either reads each panel in turn or, when tapping is on, runs
 * a read, tap, wait and read cycle for every panel in parallel tasks.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Threading;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.ViewModels;
using System.Threading.Tasks;
using Cal2.Wpf.Modules.BaseData.Views;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;

#endregion

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ElectricContactDialPressureTestProgramVM")]
    public partial class ElectricContactPressureGaugeTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Created in the constructor with this view model as its test program; _StrokeHelper keeps
        /// the stroke helper it exposes at that moment.
        /// </summary>
        private PressureSwitchSignalTestProgramHelper _SwitchHelper;
        PressureSwitchSignalStrokeHelper _StrokeHelper;

        private Queue<CalibrationEventHandler> _CalibrationEventQueue;
        private Queue<CalibrationEventArgs> _CalibrationEventArgsQueue;
        private bool _IsHandleCalibrationEvent;
        private AutoResetEvent _WaitHandleCalibrationEvent;
        private AutoResetEvent _WaitCalibrationProcessEvent;

        private string _View;
        public override string View
        {
            get { return _View; }
        }

        #region Public Properties

        /// <summary>
        /// Starts on the ascending stroke.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        public TestStroke CurrStroke { get { return _CurrStroke; } set { SetPropertyValue(ref _CurrStroke, value); } }

        private int _PointCount = 0;
        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                // Only when SetPropertyValue reports a change are both navigation properties
                // re-raised, so bound buttons re-query them.
                if (SetPropertyValue(ref _PointCount, value))
                {
                    RaisePropertyChanged(() => CanCalPreviousPoint);
                    RaisePropertyChanged(() => CanCalNextPoint);
                }
            }
        }

        //是否可以进行校准前一点
        private bool _CanCalPreviousPoint = false;
        public override bool CanCalPreviousPoint
        {
            get
            {
                // Outside these three statuses previous-point navigation is always off, whatever
                // the stored flag holds.
                if (ProgramStatus == TestProgramStatus.Calibrating
                    || ProgramStatus == TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    return _CanCalPreviousPoint;
                }
                return false;
            }
        }

        private bool _CanCalNextPoint = false;
        public override bool CanCalNextPoint
        {
            get
            {
                if (ProgramStatus == TestProgramStatus.Calibrating
                    || ProgramStatus == TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // Next-point navigation also needs a profile with at least two points, so a
                    // single-point profile returns false even while calibrating.
                    if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2)
                        return false;
                    return _CanCalNextPoint;
                }
                return false;
            }
        }

        private Pressure ZERO_PRESSURE { get; set; }
        #endregion

        public ElectricContactPressureGaugeTestProgramViewModel()
        {
            // Returned by the View getter.
            _View = "Cal2UI_PressureTestProgram_ElectricContactPressureGaugeTestProgramView";

            // The global value is copied once here and not read again by this class.
            IsOneWayReverseCalRoundTrip = GlobalParam.Instance.IsOneWayCalRoundTrip;

            // The helper gets a back-reference to this view model, so it must be created here
            // before anything uses it.
            _SwitchHelper = new PressureSwitchSignalTestProgramHelper() { TestProgram = this };
            _StrokeHelper = _SwitchHelper.StrokeHelper;
        }

        #region Event handlers

        private int _SelectedTestItemIndex;
        public int SelectedTestItemIndex
        {
            get { return _SelectedTestItemIndex; }
            set
            {
                // SetCurrentTestItem runs on every assignment, even when the index is unchanged.
                SetPropertyValue(ref _SelectedTestItemIndex, value);
                SetCurrentTestItem();
            }
        }

        //是否是校验压力值
        private bool _IsPressureTestItem;
        public bool IsPressureTestItem
        {
            get { return _IsPressureTestItem; }
            set
            {
                SetPropertyValue(ref _IsPressureTestItem, value);
            }
        }

        //是否是校验电接点值
        private bool _IsElectricContactPointTestItem;
        public bool IsElectricContactPointTestItem
        {
            get { return _IsElectricContactPointTestItem; }
            set
            {
                SetPropertyValue(ref _IsElectricContactPointTestItem, value);
            }
        }

        private bool _IsShowMultimeter;
        public bool IsShowMultimeter
        {
            get { return _IsShowMultimeter; }
            set
            {
                // This overload names the property through an expression rather than relying on
                // the caller's member name.
                SetPropertyValue(ref _IsShowMultimeter, value, () => IsShowMultimeter);
            }
        }

        #endregion


        public override bool CanManualControlPressure
        {
            get
            {
                // Manual control needs a controller with a communication instance that is not
                // virtual.
                if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
                    return false;

                if (ProgramStatus == TestProgramStatus.Calibrating
                    || ProgramStatus == TestProgramStatus.OverPressure
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // During an active status manual control is blocked only while the electric
                    // contact point item is being tested.
                    return IsElectricContactPointTestItem ? false : true;
                }

                return false;
            }
        }

        public override Visibility PauseButtonVisibility
        {
            get { return _PauseButtonVisibility; }
            set { SetPropertyValue(ref _PauseButtonVisibility, value); }
        }

        public override double RealReferenceReadingInterval
        {
            // A fixed interval replaces the base value for reference readings.
            get { return 0.005; }
        }

        //电接压力表不需要设置通道
        protected override bool NeedToSetMultiplexSwitchChannelWhenCollectData
        {
            get { return false; }
        }

        //需要设置通道指示灯
        protected override bool NeedToSetMultiplexSwitchChannelPilotLamps
        {
            get { return true; }
        }

        public override void StartCalibration()
        {
            base.StartCalibration();
        }

        public override void InitializeTestProgram()
        {
            base.InitializeTestProgram();
            // Both item flags are cleared after base initialisation, so no test item shows as
            // selected until one is chosen again.
            IsPressureTestItem = IsElectricContactPointTestItem = false;
        }


        public void AutoReadUUTValue()
        {
            // Cleared first and set back to true only on the older camera path below.
            IsDisplayCameraPlayer = false;

            #region 老的读数方式
            List<IInstrumentRecognizer> camDevices;
            List<UUTTestPanelViewModelBase> cameraPanels;
            // Gen2 readers come from AutoReaderVmList, and panels that are null there are dropped.
            if (IsGen2Recognizer)
            {
                camDevices = AutoReaderVmList.Select(t => t.Reader).ToList();
                cameraPanels = AutoReaderVmList.Select(t => t.UUTPanel).Where(t => t != null).ToList();
            }
            else
            {
                // The older path takes each panel's scanned camera and shows the camera player.
                camDevices = UUTTestPanels.Select(t => t.ScanedCamera.CameraInstance).ToList();
                cameraPanels = UUTTestPanels.ToList();
                IsDisplayCameraPlayer = true;
            } 
            #endregion

            // With tapping on, every electric-contact panel gets its own task and panels of other
            // types are skipped.
            if (CalibrationProfile.IsTapping)
            {
                List<Task> Tasks = new List<Task>();
                for (int i = 0; i < cameraPanels.Count; i++)
                {
                    UUTTestPanelViewModelBase item = cameraPanels[i];
                    // Declared inside the loop, so each lambda captures its own panel and not the
                    // last one.
                    ElectricContactPressureGaugeTestPanelViewModel item2 = item as ElectricContactPressureGaugeTestPanelViewModel;
                    if (item2 != null)
                        Tasks.Add(Task.Factory.StartNew(() =>
                            ReadingAndTapping(item2)));
                }
                // Blocks the calling thread until every panel has finished its cycle; a task
                // failure surfaces here as an AggregateException.
                Task.WaitAll(Tasks.ToArray());
            }
            else
            {
                // Without tapping the panels are read one after another on the calling thread,
                // each with a single reading.
                for (int i = 0; i < cameraPanels.Count; i++)
                {
                    var item = cameraPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                    item.AutoReadValue(CalibrationProfile.IsTapping, true);
                }
            }
        }

        /// <summary>
        /// Runs on a worker task: a first reading, a tap, a pause, then a second reading that
        /// passes true where the first passed false.
        /// </summary>
        private void ReadingAndTapping(ElectricContactPressureGaugeTestPanelViewModel electricContactPressureGaugeTestPanelViewModel)
        {
            electricContactPressureGaugeTestPanelViewModel.AutoReadValue(CalibrationProfile.IsTapping, false);
            electricContactPressureGaugeTestPanelViewModel.AutoTapping();
            // ReadingDelay is in seconds and is scaled to milliseconds, so a delay of 2 sleeps
            // 2000 ms and ties up this task's thread for that time.
            Thread.Sleep(TestConfiguration.IntegratedTapperProfile.ReadingDelay * 1000);
            electricContactPressureGaugeTestPanelViewModel.AutoReadValue(CalibrationProfile.IsTapping, true);
        }
    }
}
