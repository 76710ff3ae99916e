/*
 * View model for calibrating electric-contact pressure gauges, exported under a composition name
 * and created as a new instance for each import. It builds on the pressure test-program base and
 * overrides its flags and button-gating properties, most of which depend on ProgramStatus. The
 * constructor links a switch-signal helper back to this view model and takes the helper's stroke
 * helper. Choosing a test item by index stores the index and then calls SetCurrentTestItem.
 * AutoReadUUTValue has every unit-under-test panel read its value, with an extra tap-and-wait step
 * when the profile asks for tapping.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using Cal2.Wpf.Modules.TestProgramBase.Utils;
using System.Threading;

using System.Collections.Generic;


namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 電接點型壓力錶檢定
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("ISO17025_Cal2ElectricContactPressureTestProgramVM")]
    public partial class ISO17025_ElectricContactTestProgramViewModel : PressureTestProgramBaseViewModel
    {

        #region fields ---------

        /// <summary>
        /// 訊號控制幫手
        /// </summary>
        private PressureSwitchSignalTestProgramHelper _SwitchHelper;

        /// <summary>
        /// 行程幫手
        /// </summary>
        private PressureSwitchSignalStrokeHelper _StrokeHelper;
        #endregion

        /// <summary>
        /// Sets up the view name, the round-trip mode and the switch and stroke helpers before any
        /// calibration starts.
        /// </summary>
        public ISO17025_ElectricContactTestProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureTestProgram_ISO17025_ElectricContactPressureGaugeTestProgramView";

            // The global setting is copied once here, so changing it later does not affect an
            // instance that already exists.
            this.IsOneWayReverseCalRoundTrip = GlobalParam.Instance.IsOneWayCalRoundTrip;

            // The helper gets a back reference to this view model as its TestProgram.
            this._SwitchHelper = new PressureSwitchSignalTestProgramHelper
            {
                TestProgram = this
            };

            // Takes the stroke helper the switch helper holds at this moment; if the switch helper
            // later replaces it, this field keeps the old value.
            this._StrokeHelper = this._SwitchHelper.StrokeHelper;
        }

        #region public properties -------------


        #region View

        private string _View;

        /// <summary>
        /// Returns the view name set in the constructor; there is no setter, so it stays fixed for
        /// the instance's lifetime.
        /// </summary>
        override public string View
        {
            get
            {
                return _View;
            }
        }

        #endregion
        
        #region CurrStroke

        /// <summary>
        /// A new program starts on the ascending stroke.
        /// </summary>
        private TestStroke _CurrStroke = TestStroke.Asc;
        public  TestStroke CurrStroke
        {
            get { return _CurrStroke; }
            set
            {
                SetPropertyValue(ref _CurrStroke, value, "CurrStroke");
            }
        }

        #endregion

        #region PointCount 行程判定用的點數

        /// <summary>
        /// 行程判定用的點數
        /// </summary>
        private int _PointCount = 0;

        public int PointCount
        {
            get { return _PointCount; }
            set
            {
                // The previous/next buttons are told to re-query only when the count actually
                // changes, because SetPropertyValue reports whether it stored a new value.
                if (SetPropertyValue(ref _PointCount, value, "PointCount"))
                {
                    this.RaisePropertyChanged("CanCalPreviousPoint");
                    this.RaisePropertyChanged("CanCalNextPoint");
                }

            }
        }

        #endregion

        #region SelectedTestItemIndex

        private int _SelectedTestItemIndex;

        /// <summary>
        /// 目前選擇的檢測項目
        /// </summary>
        public int SelectedTestItemIndex
        {
            get { return _SelectedTestItemIndex; }
            set
            {
                SetPropertyValue(ref _SelectedTestItemIndex,value,"SelectedTestItemIndex");

                // Runs on every assignment, even when the index is unchanged, because
                // SetPropertyValue's result is ignored here.
                SetCurrentTestItem();
            }
        }

        #endregion

        #region IsPressureTestItem 是否是壓力檢測項目

        private bool _IsPressureTestItem;
        /// <summary>
        /// 是否是壓力檢測項目
        /// </summary>
        public bool IsPressureTestItem
        {
            get
            {
                return _IsPressureTestItem;
            }
            set
            {
               SetPropertyValue(ref _IsPressureTestItem,value, "IsPressureTestItem");
            }
        }
        #endregion

        #region IsElectricContactPointTestItem 是否是電接點檢測項目

        private bool _IsElectricContactPointTestItem;
        public bool IsElectricContactPointTestItem
        {
            get
            {
                return _IsElectricContactPointTestItem;
            }
            set
            {
                SetPropertyValue(ref _IsElectricContactPointTestItem, value, "IsElectricContactPointTestItem");
            }
        }

        #endregion

        #region IsShowMultimeter

        private bool _IsShowMultimeter;
        public bool IsShowMultimeter
        {
            get
            {
                return _IsShowMultimeter;
            }
            set
            {
                // Uses the expression overload, so the property name comes from the lambda rather
                // than a string.
                SetPropertyValue(ref _IsShowMultimeter, value,()=>IsShowMultimeter);
            }
        }


        #endregion


        #region CanCalPreviousPoint

        private bool _CanCalPreviousPoint = false;

        override public bool CanCalPreviousPoint
        {
            get
            {
                // The negated condition is true when the status is Calibrating or OverPressure,
                // and the CollectingData case is added by the OR; in any other status the button
                // is off whatever the backing field holds.
                if (!(ProgramStatus != TestProgramStatus.Calibrating
                    && ProgramStatus != TestProgramStatus.OverPressure)
                    || ProgramStatus == TestProgramStatus.CollectingData)
                    return _CanCalPreviousPoint;
                else
                    return false;
            }
        }

        #endregion

        #region CanCalNextPoint

        private bool _CanCalNextPoint = false;

        override public bool CanCalNextPoint
        {
            get
            {
                // Uses the same status gate as CanCalPreviousPoint: Calibrating, OverPressure or
                // CollectingData.
                if (!(ProgramStatus != TestProgramStatus.Calibrating
                    && ProgramStatus != TestProgramStatus.OverPressure)
                    || ProgramStatus == TestProgramStatus.CollectingData)
                {
                    // A missing profile or a profile with fewer than two points has no next point
                    // to move to; for example, a single-point profile always returns false.
                    if (this.CalibrationProfile == null
                        || this.CalibrationProfile.Points == null
                        || this.CalibrationProfile.Points.Count < 2)
                        return false;

                    return _CanCalNextPoint;
                }

                else
                    return false;
            }
        }


        #endregion


        #region CanManualControlPresssure

        override public bool CanManualControlPressure
        {
            get
            {
                // The checks run in order: a missing controller or comm instance, then a virtual
                // controller, then the status gate. Inside an allowed status, manual control is
                // still turned off while an electric-contact item is selected.
                if (WorkingPressureController == null || WorkingPressureController.CommInstance == null)
                    return false;
                else if (WorkingPressureController.CommInstance.IsVirtualed) //非真實控制器就一樣不能控
                    return false;
                else if (!(ProgramStatus != TestProgramStatus.Calibrating
                    && ProgramStatus != TestProgramStatus.OverPressure)
                    || ProgramStatus == TestProgramStatus.CollectingData)
                    return IsElectricContactPointTestItem ? false : true;
                else
                    return false;
            }
        }


        #endregion

        #region PauseButtonVisibility

        /// <summary>
        /// Reads and writes the backing field declared in the base class and raises change
        /// notification on set.
        /// </summary>
        override public Visibility PauseButtonVisibility
        {
            get { return _PauseButtonVisibility; }

            set { SetPropertyValue(ref _PauseButtonVisibility, value, "PauseButtonVisibility"); }
        }

        #endregion

        #region RealReferenceReadingInterval


        public override double RealReferenceReadingInterval
        {
            // A fixed reading interval for this program, whatever the base class would return.
            get { return 0.005; }
        }


        #endregion

        #region NeedToSetMultiplexSwitchChannelWhenCollectData


        protected override bool NeedToSetMultiplexSwitchChannelWhenCollectData
        {
            // The multiplex switch channel is left alone while data is being collected.
            get { return false; }
        }


        #endregion

        #region NeedToSetMultiplexSwitchChannelPilotLamps


        protected override bool NeedToSetMultiplexSwitchChannelPilotLamps
        {
            // The multiplex switch channel pilot lamps are driven in this program.
            get { return true; }
        }


        #endregion

        #endregion

        #region public methods -------------


        #region StartCalibration

        override public void StartCalibration()
        {
            // Adds nothing to the base start sequence.
            base.StartCalibration();
        }



        #endregion

        #region InitializeTestProgram
        public override void InitializeTestProgram()
        {
            base.InitializeTestProgram();
            // Both item flags are cleared after the base has reset, so neither item type is active
            // until a test item is chosen.
            this.IsPressureTestItem = IsElectricContactPointTestItem = false;
        }
        #endregion
        #endregion

        #region HandleCalibrationEvent ----------

        private Queue<CalibrationEventHandler> _CalibrationEventQueue;
        private Queue<CalibrationEventArgs> _CalibrationEventArgsQueue;
        private bool _IsHandleCalibrationEvent;
        private AutoResetEvent _WaitHandleCalibrationEvent;
        private AutoResetEvent _WaitCalibrationProcessEvent;

        #endregion

        #region ZERO_PRESSURE
        /// <summary>
        /// 零壓力值
        /// </summary>
        private Pressure ZERO_PRESSURE { get; set; }
        #endregion
        #region 自動抓取數值
        /// <summary>
        /// Camera playback is shown only when the Gen2 recognizer is not in use. Every panel in
        /// UUTTestPanels must be an ISO17025_ElectricContactTestPanelViewModel, because the as-cast
        /// would otherwise give null and the method call would throw.
        /// </summary>
        public void AutoReadUUTValue()
        {
           
            IsDisplayCameraPlayer = false;
            if (!IsGen2Recognizer)
            {
                IsDisplayCameraPlayer = true;
            }
            // With tapping, every panel first reads with the second flag false, then the first
            // panel taps, and after a pause every panel reads again with the flag true. This path
            // needs at least one panel, because index 0 is accessed directly.
            if (CalibrationProfile.IsTapping)
            {
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).AutoReadValue(this.CalibrationProfile.IsTapping, false);
                }
                (UUTTestPanels[0] as ISO17025_ElectricContactTestPanelViewModel).AutoTapping();
                // Blocks the calling thread for 3000 ms between the tap and the second read.
                Thread.Sleep(3000);
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).AutoReadValue(this.CalibrationProfile.IsTapping, true);
                }
            }
            else
            {
                // Without tapping, each panel reads once with the second flag true.
                for (int i = 0; i < UUTTestPanels.Count; i++)
                {
                    (UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel).AutoReadValue(this.CalibrationProfile.IsTapping, true);
                }
            }
        }
        #endregion


    }
}
