/*
 * Holds the bindable state of a pressure test program view model and derives the screen's enable
 * flags, button visibility and labels from it. Each property stores its value through
 * SetPropertyValue, and the setters below run their follow-up work only when that call returns
 * true. The ProgramStatus setter is the hub: each status change rewrites the start, stop, pause
 * and continue buttons, the toolbars, the exercise flags and the locks on configuration actions.
 * AdjustmentPointIndex reads ProgramStatus, AdjustmentPointList and UsingAdjustmentWay, so those
 * should be set before the index. The command properties have private setters, so only this class
 * assigns them.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using AForge.Imaging;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2Chart;
using CalneVia.Windows.Drawing;
using Cal2.Wpf.ModuleBase;
using MeasureValue = Cal2.MetrologyBase.MeasureValue;
using InstrumentRecognizer = Cal2.Device.Base.InstrumentRecognizer;

#endregion

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region Properties


        /// <summary>
        /// Plain notifying flag with no derived effects in these setters.
        /// </summary>
        public bool IsPressureAdjustment
        {
            get { return _IsPressureAdjustment; }
            set { SetPropertyValue(ref _IsPressureAdjustment, value, () => IsPressureAdjustment); }
        }

        /// <summary>
        /// 【只读】当前项目的校准点数据
        /// </summary>
        public ObservableCollection<PressureCalibrationPointData> AdjustmentPointList
        {
            get { return _AdjustmentPointList; }
            set { SetPropertyValue(ref _AdjustmentPointList, value, () => AdjustmentPointList); }
        }
        /// <summary>
        /// 【只读】当前被校准的数据
        /// </summary>
        public PressureCalibrationPointData CurrentAdjustmentPoint
        {
            get { return _CurrentAdjustmentPoint; }
            set
            {
                SetPropertyValue(ref _CurrentAdjustmentPoint, value, () => CurrentAdjustmentPoint);
            }
        }

        /// <summary>
        /// 被校准数据的索引号
        /// </summary>
        public int AdjustmentPointIndex
        {
            get { return _AdjustmentPointIndex; }
            set
            {
                // The derived enables are recomputed only when the index actually changes.
                // Assigning the same index again does not refresh them, even if ProgramStatus or
                // the list changed in the meantime.
                if (SetPropertyValue(ref _AdjustmentPointIndex, value, () => AdjustmentPointIndex))
                {
                    // Navigation is possible only while adjusting. For example, with 5 points,
                    // index 0 gives previous off and next on, and index 4 gives previous on and
                    // next off.
                    if (ProgramStatus == TestProgramStatus.Adjusting)
                    {
                        EnableAdjustmentPreviousPoint = AdjustmentPointIndex > 0;
                        // With no list or a single point there is nowhere to step forward, so next
                        // stays off.
                        if (AdjustmentPointList == null || AdjustmentPointList.Count < 2)
                        {
                            EnableAdjustmentNextPoint = false;
                        }
                        else
                        {
                            EnableAdjustmentNextPoint = AdjustmentPointIndex < AdjustmentPointList.Count - 1;

                        }
                    }
                    else
                    {
                        EnableAdjustmentPreviousPoint = false;
                        EnableAdjustmentNextPoint = false;
                    }
                    // For pressure calibration, saving is allowed only at the last point. With 5
                    // points, 4 >= 4 enables it. With an empty list, 0 >= -1 also enables it. This
                    // branch reads AdjustmentPointList.Count, so the list must be assigned first.
                    // Any other way allows saving at every index.
                    if (UsingAdjustmentWay == CalibrationWay.PressureCalibration)
                    {
                        EnableSaveAdjustmentData = (AdjustmentPointIndex >= AdjustmentPointList.Count - 1); 
                    }
                    else
                    {
                        EnableSaveAdjustmentData = true;
                    }
                }
            }
        }
        /// <summary>
        /// 允许导出校准调校数据
        /// </summary>
        public bool EnableSaveAdjustmentData
        {
            get { return _EnableSaveAdjustmentData; }
            set { SetPropertyValue(ref _EnableSaveAdjustmentData, value, () => EnableSaveAdjustmentData); }
        }
        /// <summary>
        /// 【只读】允许被上一点击按钮控制
        /// </summary>
        public bool EnableAdjustmentPreviousPoint
        {
            get { return _EnableAdjustmentPreviousPoint; }
            set { SetPropertyValue(ref _EnableAdjustmentPreviousPoint, value, () => EnableAdjustmentPreviousPoint); }
        }
        /// <summary>
        /// 【只读】允许被下一点击按钮控制
        /// </summary>
        public bool EnableAdjustmentNextPoint
        {
            get { return _EnableAdjustmentNextPoint; }
            set { SetPropertyValue(ref _EnableAdjustmentNextPoint, value, () => EnableAdjustmentNextPoint); }
        }

        /// <summary>
        /// 允许数据采集操作
        /// </summary>
        public bool EnableCollectionAdjustmentData
        {
            get { return _EnableCollectionAdjustmentData; }
            set { SetPropertyValue(ref _EnableCollectionAdjustmentData, value, () => EnableCollectionAdjustmentData); }
        }
        /// <summary>
        /// 校准点界面UUD数值的前景色
        /// </summary>
        public string AdjustmentUUTValueForegroundString
        {
            get { return _AdjustmentUUTValueForegroundString; }
            set { SetPropertyValue(ref _AdjustmentUUTValueForegroundString, value, () => AdjustmentUUTValueForegroundString); }
        }
        /// <summary>
        /// When the start time changes and a finish time already exists, the elapsed-time text is
        /// refreshed. The FinishTestDate setter mirrors this, so the two dates can be set in either
        /// order.
        /// </summary>
        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            set
            {
                if (SetPropertyValue(ref _StartTestDate, value, "StartTestDate"))
                {
                    if (_StartTestDate != null)
                    {
                        // The text is rewritten only when both dates exist and the finish is not
                        // earlier than the start. Otherwise TestElapsedTime keeps its previous
                        // text; clearing a date does not reset it.
                        if (_FinishTestDate != null && ((_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0))
                        {
                            TimeSpan testSpan = _FinishTestDate.Value - _StartTestDate.Value;
                            // Only the Hours, Minutes and Seconds components are formatted, so
                            // whole days are dropped. A span of 1 day 2 h 3 min 4 s shows as
                            // "02:03:04".
                            TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", testSpan.Hours, testSpan.Minutes, testSpan.Seconds);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same elapsed-time rule as StartTestDate, triggered from the finish side.
        /// </summary>
        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                if (SetPropertyValue(ref _FinishTestDate, value, "FinishTestDate"))
                {
                    if (_StartTestDate != null)
                    {
                        if (_FinishTestDate != null && ((_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0))
                        {
                            TimeSpan testSpan = _FinishTestDate.Value - _StartTestDate.Value;
                            TestElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", testSpan.Hours, testSpan.Minutes, testSpan.Seconds);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Written by the two date setters above whenever both dates form a non-negative span.
        /// </summary>
        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set { SetPropertyValue(ref _TestElapsedTime, value, "TestElapsedTime"); }
        }
        /// <summary>
        /// The values in this group are stored and notified with no derived effects.
        /// </summary>
        public int PressureControllerDataLength { get { return _PressureControllerDataLength; } set { SetPropertyValue(ref _PressureControllerDataLength, value, "PressureControllerDataLength"); } }
        public int PressureControllerDigitDecimals { get { return _PressureControllerDigitDecimals; } set { SetPropertyValue(ref _PressureControllerDigitDecimals, value, "PressureControllerDigitDecimals"); } }
        public int PressureReferenceDataLength { get { return _PressureReferenceDataLength; } set { SetPropertyValue(ref _PressureReferenceDataLength, value, "PressureReferenceDataLength"); } }
        public int PressureReferenceDigitDecimals { get { return _PressureReferenceDigitDecimals; } set { SetPropertyValue(ref _PressureReferenceDigitDecimals, value, "PressureReferenceDigitDecimals"); } }
        public int MultimeterDigitDecimals { get { return _MultimeterDigitDecimals; } set { SetPropertyValue(ref _MultimeterDigitDecimals, value, "MultimeterDigitDecimals"); } }
        public int DynamicPressureHighSpeedAcquisitionModuleDigitDecimals { get { return _DynamicPressureHighSpeedAcquisitionModuleDigitDecimals; } set { SetPropertyValue(ref _DynamicPressureHighSpeedAcquisitionModuleDigitDecimals, value, "DynamicPressureHighSpeedAcquisitionModuleDigitDecimals"); } }
        public string PressureReferenceDataInputInterval { get { return _PressureReferenceDataInputInterval; } set { SetPropertyValue(ref _PressureReferenceDataInputInterval, value, "PressureReferenceDataInputInterval"); } }
        public string PressureReferenceDataInputFormat { get { return _PressureReferenceDataInputFormat; } set { SetPropertyValue(ref _PressureReferenceDataInputFormat, value, "PressureReferenceDataInputFormat"); } }
        /// <summary>
        /// Notifying collection property. Replacing the whole collection raises a change; changes
        /// to its items are reported by the collection itself.
        /// </summary>
        public ObservableCollection<ConfigurableDevice> UsingSolutionDevices
        {
            get { return _UsingSolutionDevices; }
            set { SetPropertyValue(ref _UsingSolutionDevices, value, "UsingSolutionDevices"); }
        }

        protected List<StringBuilder> _ValidateDeviceMessageFragments { get; set; }
        /// <summary>
        /// 【只读】当前测试项目的文本
        /// </summary>
        public string CurrentTestItemText
        {
            get { return _CurrentTestItemText; }
            set
            {
                SetPropertyValue(ref _CurrentTestItemText, value, "CurrentTestItemText");
            }
        }
        #region 继承

        /// <summary>
        /// Empty hook, called by the ProgramStatus setter right after a status change and before
        /// the UI flags are recomputed. Overrides can set CurrentTestItemText for the new status.
        /// </summary>
        public virtual void SetCurrentTestItemText() { }

        #endregion


        #endregion 

         #region Properties  of UI

        /// <summary>
        /// Central status property. A successful change re-derives most UI flags in this file from
        /// the new value.
        /// </summary>
        public TestProgramStatus ProgramStatus
        {
            get { return _ProgramStatus; }
            set
            {
                // A request to enter Adjusting is ignored, without notification, once the program
                // is Stopping, Stopped or Finished. A late adjustment request therefore cannot
                // reactivate an ended run.
                if (value == TestProgramStatus.Adjusting && (ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped || ProgramStatus == TestProgramStatus.Finished)) return;
                if (SetPropertyValue(ref _ProgramStatus, value, "ProgramStatus"))
                {
                    SetCurrentTestItemText();

                    
                    // The adjustment controller panel is usable in exactly two statuses: Adjusting
                    // and Calibrating.
                    IsEnableAdjustmentControllerPanel = value == TestProgramStatus.Adjusting || value == TestProgramStatus.Calibrating;
                    // Active statuses, including OverPressure: show stop and pause, hide start and
                    // continue, and withdraw the auto-recognize start option.
                    if (_ProgramStatus == TestProgramStatus.Initializing || _ProgramStatus == TestProgramStatus.Calibrating 
                        || _ProgramStatus == TestProgramStatus.Pausing || _ProgramStatus == TestProgramStatus.Stopping
                        || _ProgramStatus == TestProgramStatus.OverPressure)
                    {
                        ContinueButtonVisibility = StartButtonVisibility = Visibility.Collapsed;
                        StopButtonVisibility = PauseButtonVisibility = Visibility.Visible;
                        IsShowStartWithAutoRecognizeDutInfo = false;
                        if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                        {
                            IsShowSetPointControlToolbar = false;

                        }
                        // Controller and electric contact dial gauge types keep the set-point
                        // toolbar as it is. Every other UUT type, switches included, has it shown.
                        if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_CONTROLLER) { }
                        else if (TestConfiguration.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE) { }
                        else
                            IsShowSetPointControlToolbar = true;
                        // The UUT toolbar is hidden while a run is active.
                        IsShowUUTToolbar = false;

                    }
                    else
                    if (_ProgramStatus == TestProgramStatus.Finished || _ProgramStatus == TestProgramStatus.Stopped || _ProgramStatus == TestProgramStatus.NoStartup)
                    {
                        // Clearing the reference, controller reading and current set point keeps
                        // values from the last run off the idle screen.
                        RealReferencePressure = Pressure.Empty;
                        RealControllerValue = MeasureValue.PressureControllerMeasureValue.Empty;
                        CurrentSetPoint = null;
                        StartButtonVisibility = Visibility.Visible;
                        StopButtonVisibility = PauseButtonVisibility = ContinueButtonVisibility = Visibility.Collapsed;

                        // The chained assignment turns off all four controller state indicators at
                        // once.
                        PressureControllerRunState = PressureControllerControlState = PressureControllerStableState = PressureControllerMeasureState = false;
                        IsShowSetPointControlToolbar = false;
                        IsOpenDataInputPanel = false;
                        // The auto-recognize start option needs a Gen2 recognizer and every auto
                        // reader showing its info. All returns true for an empty AutoReaderVmList,
                        // so an empty list with Gen2 still shows it.
                        IsShowStartWithAutoRecognizeDutInfo = IsGen2Recognizer && AutoReaderVmList.All((t => t.IsShowAutoRecognizeDutInfo));
                        if (_ProgramStatus == TestProgramStatus.Finished)
                        {
                            // Only on Finished, and only in the traditional model or without
                            // station support, the mouse cursor is moved to the fixed screen
                            // position passed here.
                            if (TestConfiguration.UsingTraditionalModel || IsSupportStation == false)
                            {
                                AutomationHelper.SetCursorPos(100, 440);
                            }
                        }
                        // Without a Gen2 recognizer the UUT toolbar always returns. With one, it
                        // returns only when IsSupportAutoReader reports no support.
                        if (!IsGen2Recognizer)
                        {
                            IsShowUUTToolbar = true; 
                        }
                        else
                        {
                            IsShowUUTToolbar = !IsSupportAutoReader();
                        }
                        
                    }
                    else
                        if (_ProgramStatus == TestProgramStatus.Paused)
                        {
                            // Paused offers stop and continue, and hides pause and start.
                            StopButtonVisibility = ContinueButtonVisibility = Visibility.Visible;
                            PauseButtonVisibility = StartButtonVisibility = Visibility.Collapsed;
                            IsShowStartWithAutoRecognizeDutInfo = false;
                        }
                        else if (_ProgramStatus == TestProgramStatus.Exercising)
                        {
                            // Entering Exercising clears the previous exercise set point and
                            // resets the redo, finish and skip flags. Skipping is offered and
                            // finishing is not.
                            CurrentExerciseSetPoint = null;
                            // A non-Gen2 recognizer uses the camera exercise panel. Otherwise the
                            // plain exercise panel opens only when the pressure controller panel
                            // is not shown.
                            if (EnabledInstrumentReconginer && !IsGen2Recognizer)
                                IsOpenCameraExercisePanel = true;
                            else
                            {
                                IsOpenExercisePanel = !IsShowPressureControllerPanel;
                            }
                            IsRedoExercise = IsFinishExercise = IsSkipExercise = false;
                            CanFinishExercise = false;
                            CanSkipExercise = true;

                        }
                        else if (_ProgramStatus == TestProgramStatus.ExerciseFinishing)
                        {
                            // ExerciseFinishing swaps the options: finishing becomes possible and
                            // skipping does not. With the controller panel shown, finish is marked
                            // right away.
                            CanFinishExercise = true;
                            CanSkipExercise = false;
                            if (IsShowPressureControllerPanel)
                            {
                                IsFinishExercise = true;
                            }
                        }
                    // From here the rules apply to every status change, whichever branch above
                    // ran. Statuses with no branch above, such as Adjusting or CollectingData,
                    // leave the button visibilities as they were.
                    EnableCollection = _ProgramStatus == TestProgramStatus.Calibrating || _ProgramStatus == TestProgramStatus.CollectingData;
                    bool validTestState = IsCalibratingStatus();
                    // While IsCalibratingStatus reports a test in progress, exiting, adding UUTs
                    // and changing profile, standard or reference are all locked, and the program
                    // info is shown instead.
                    CanExit = CanAddUUT = CanSetCalibrationProfile = CanSelectMeasurementStandard = CanSelectReference = !validTestState;

                    IsShowTestProgramInfo = validTestState;
                    // Stop is unavailable while already stopping, finished or setting the solenoid
                    // valve. Pause is additionally unavailable while pausing. Continue stays
                    // available even when Finished or Pausing.
                    IsStopCalibration = !(_ProgramStatus == TestProgramStatus.Stopping || _ProgramStatus == TestProgramStatus.Finished ||
                                         _ProgramStatus == TestProgramStatus.SetSolenoidValve);
                    IsPauseCalibration = !(_ProgramStatus == TestProgramStatus.Stopping ||
                                          _ProgramStatus == TestProgramStatus.Finished ||
                                          _ProgramStatus == TestProgramStatus.SetSolenoidValve ||
                                          _ProgramStatus == TestProgramStatus.Pausing);

                    IsContinueCalibration = !(_ProgramStatus == TestProgramStatus.Stopping ||
                                             _ProgramStatus == TestProgramStatus.SetSolenoidValve);
                    EnableCollectionAdjustmentData = _ProgramStatus == TestProgramStatus.Adjusting;

                    StationStatusToolTipEnabled = _ProgramStatus == TestProgramStatus.Finished;


                    // Outside the four point-stepping statuses both direction arrows are hidden.
                    // Inside them, the arrows keep whatever was set elsewhere.
                    if (_ProgramStatus != TestProgramStatus.Calibrating && _ProgramStatus != TestProgramStatus.CollectingData && _ProgramStatus != TestProgramStatus.CalNextPoint && _ProgramStatus != TestProgramStatus.CalPreviousPoint)
                    {
                        IsShowLeftDirectionArrow = false;
                        IsShowRightDirectionArrow = false;
                    }
                    // The cycle index text is shown in the same four statuses that leave the
                    // arrows alone.
                    IsShowCurrentCycleIndex = _ProgramStatus == TestProgramStatus.Calibrating || _ProgramStatus == TestProgramStatus.CollectingData ||
                                              _ProgramStatus == TestProgramStatus.CalNextPoint || _ProgramStatus == TestProgramStatus.CalPreviousPoint;

                    // With a Gen2 recognizer, subscribers learn the AIR test status that
                    // corresponds to the new program status. None is not reported, the event is
                    // raised with a null sender, and the null-conditional call tolerates no
                    // subscribers.
                    if (IsGen2Recognizer)
                    {
                        var airTestStatus = GetAIRTestStatus();
                        if (airTestStatus != InstrumentRecognizer.AIRTestStatus.None)
                        {
                            NotifyAIRTestStatusChanged?.Invoke(null, new InstrumentRecognizer.AIRTaskEventArgs(airTestStatus));
                        }
                    }
                    // Notification for IsPromptStartCalibration is raised by hand on each status
                    // change, so its bindings re-read it.
                    RaisePropertyChanged(() => IsPromptStartCalibration);
                    // Any exception from DispatcherSleeper.Sleep is swallowed, so the status
                    // change and flags set above stand regardless.
                    try
                    {
                        DispatcherSleeper.Sleep(0);
                    }
                    catch { }
                    
                }
            }
        }
        /// <summary>
        /// Computed on each read from ProgramStatus. No change notification is raised for these two
        /// properties.
        /// </summary>
        public bool IsTestProgramFinishedOrStoppingOrStopped { get { return ProgramStatus == TestProgramStatus.Finished || ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped; } }
        public bool IsTestProgramStoppingOrStopped { get { return ProgramStatus == TestProgramStatus.Stopping || ProgramStatus == TestProgramStatus.Stopped; } }
        public virtual bool IsCollapseControlStatus
        {
            get { return _IsCollapseControlStatus; }
            set { SetPropertyValue(ref  _IsCollapseControlStatus, value, () => IsCollapseControlStatus); }
        }


        /// <summary>
        /// These four controller state flags are reset together when ProgramStatus reaches an idle
        /// or ended status.
        /// </summary>
        public bool PressureControllerRunState
        {
            get { return _PressureControllerRunState; }
            set
            {
                SetPropertyValue(ref _PressureControllerRunState, value, "PressureControllerRunState");
            }
        }
        public bool PressureControllerControlState
        {
            get { return _PressureControllerControlState; }
            set
            {
                SetPropertyValue(ref _PressureControllerControlState, value, "PressureControllerControlState");

            }
        }
        public bool PressureControllerStableState
        {
            get { return _PressureControllerStableState; }
            set
            {
                SetPropertyValue(ref _PressureControllerStableState, value, "PressureControllerStableState");
            }
        }
        public bool PressureControllerMeasureState
        {
            get { return _PressureControllerMeasureState; }
            set { SetPropertyValue(ref _PressureControllerMeasureState, value, () => PressureControllerMeasureState); }
        }
        public virtual bool IsCollapseCalibrationPoint
        {
            get { return _IsCollapseCalibrationPoint; }
            set { SetPropertyValue(ref _IsCollapseCalibrationPoint, value, () => IsCollapseCalibrationPoint); }
        }
        /// <summary>
        /// Auto-property without change notification, so bindings do not see updates to it.
        /// </summary>
        public PressureSwitchTestStroke CurrentStroke { get; set; }
        /// <summary>
        /// A change also notifies BindingCycleInfo, which is built from this value and CycleCount.
        /// </summary>
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set
            {
                if (SetPropertyValue(ref _CycleIndex, value, "CycleIndex"))
                    RaisePropertyChanged("BindingCycleInfo");
            }
        }

        public int PointIndex
        {
            get { return _PointIndex; }
            set
            {
                // A point change re-notifies CanCalPreviousPoint and CanCalNextPoint, so their
                // bindings re-evaluate.
                if (SetPropertyValue(ref _PointIndex, value, "PointIndex"))
                {
                    RaisePropertyChanged("CanCalPreviousPoint");
                    RaisePropertyChanged("CanCalNextPoint");
                }
            }
        }

        /// <summary>
        /// Like CycleIndex, a change refreshes BindingCycleInfo.
        /// </summary>
        public int CycleCount
        {
            get { return _CycleCount; }
            set
            {
                if (SetPropertyValue(ref _CycleCount, value, "CycleCount"))
                    RaisePropertyChanged("BindingCycleInfo");
            }
        }
        /// <summary>
        /// Shows "---" until both values are at least 1. For example, index 2 of 3 cycles gives "2
        /// / 3", and index 0 gives "---".
        /// </summary>
        public string BindingCycleInfo { get { return CycleIndex < 1 || CycleCount < 1 ? "---" : string.Format("{0} / {1}", CycleIndex, CycleCount); } }
        /// <summary>
        /// Set to null by the ProgramStatus setter in the idle and ended statuses.
        /// </summary>
        public CalibrationPointInfo CurrentSetPoint { get { return _CurrentSetPoint; } set { SetPropertyValue(ref _CurrentSetPoint, value, "CurrentSetPoint"); } }
        public Visibility CycleInfoVisibility { get { return _CycleInfoVisibility; } set { SetPropertyValue(ref _CycleInfoVisibility, value, "CycleInfoVisibility"); } }

        public virtual bool IsShowEnvironmentInfo { get { return _IsShowEnvironmentInfo; } set { SetPropertyValue(ref _IsShowEnvironmentInfo, value, "IsShowEnvironmentInfo"); } }
        public bool IsValidEnvironmentData { get { return _IsValidEnvironmentData; } set { SetPropertyValue(ref _IsValidEnvironmentData, value, "IsValidEnvironmentData"); } }
        public string Temperature { get { return _Temperature; } set { SetPropertyValue(ref _Temperature, value, "Temperature"); } }
        public string Humidity { get { return _Humidity; } set { SetPropertyValue(ref _Humidity, value, "Humidity"); } }
        public string BarometricPressure { get { return _BarometricPressure; } set { SetPropertyValue(ref _BarometricPressure, value, "BarometricPressure"); } }
        public string EnvironmentDataUtcDateTimeStr { get { return _EnvironmentDataUtcDateTimeStr; } set { SetPropertyValue(ref _EnvironmentDataUtcDateTimeStr, value, "EnvironmentDataUtcDateTimeStr"); } }

        /// <summary>
        /// These four visibilities are driven by the ProgramStatus setter for the status groups it
        /// handles.
        /// </summary>
        public Visibility StartButtonVisibility { get { return _StartButtonVisibility; } set { SetPropertyValue(ref _StartButtonVisibility, value, "StartButtonVisibility"); } }
        public Visibility StopButtonVisibility { get { return _StopButtonVisibility; } set { SetPropertyValue(ref _StopButtonVisibility, value, "StopButtonVisibility"); } }
        public virtual Visibility PauseButtonVisibility { get { return _PauseButtonVisibility; } set { SetPropertyValue(ref _PauseButtonVisibility, value, "PauseButtonVisibility"); } }
        public Visibility ContinueButtonVisibility { get { return _ContinueButtonVisibility; } set { SetPropertyValue(ref _ContinueButtonVisibility, value, "ContinueButtonVisibility"); } }


        public PressureCalibrationProfile CalibrationProfile
        {
            get { return _CalibrationProfile; }
            set
            {
                SetPropertyValue(ref  _CalibrationProfile, value, "CalibrationProfile");
            }
        }

        public string ProfileButtonCaption
        {
            get { return _ProfileButtonCaption; }
            set { SetPropertyValue(ref _ProfileButtonCaption, value, "ProfileButtonCaption"); }
        }
        public bool IsShowReCalibrationOfMultipleTestItem { get { return _IsShowReCalibrationOfMultipleTestItem; } set { SetPropertyValue(ref _IsShowReCalibrationOfMultipleTestItem, value, () => IsShowReCalibrationOfMultipleTestItem); } }
        /// <summary>
        /// Only this class and derived classes can replace the station configuration.
        /// </summary>
        public PressureStationModeConfigBaseViewModel StationSetting { get; protected set; }
        /// <summary>
        /// Read by the ProgramStatus setter when the status becomes Finished, to decide whether the
        /// cursor is moved.
        /// </summary>
        public bool IsSupportStation { get { return _IsSupportStation; } set { SetPropertyValue(ref _IsSupportStation, value, "IsSupportStation"); } }
        public ObservableCollection<PressureTestProgramStationViewModel> TestProgramStations { get { return _TestProgramStations; } set { SetPropertyValue(ref _TestProgramStations, value, () => TestProgramStations); } }
        public bool IsVerticalLayoutStationShowCalDataView { get { return _IsVerticalLayoutStationShowCalDataView; } set { SetPropertyValue(ref _IsVerticalLayoutStationShowCalDataView, value, () => IsVerticalLayoutStationShowCalDataView); } }
        /// <summary>
        /// Both arrows are forced hidden by the ProgramStatus setter outside the point-stepping
        /// statuses.
        /// </summary>
        public bool IsShowLeftDirectionArrow { get { return _IsShowLeftDirectionArrow; } set { SetPropertyValue(ref _IsShowLeftDirectionArrow, value, () => IsShowLeftDirectionArrow); } }
        public bool IsShowRightDirectionArrow { get { return _IsShowRightDirectionArrow; } set { SetPropertyValue(ref _IsShowRightDirectionArrow, value, () => IsShowRightDirectionArrow); } }

        /// <summary>
        /// 表示是否显示"第1卷/-共3卷"文本(TextBlock)
        /// </summary>
        public bool IsShowCurrentCycleIndex { get { return _IsShowCurrentCycleIndex; } set { SetPropertyValue(ref _IsShowCurrentCycleIndex, value, () => IsShowCurrentCycleIndex); } }
        #endregion


        #region Command

        /// <summary>
        /// The command properties here have private setters, so they are assigned only inside this
        /// class, and each stays null until that assignment runs.
        /// </summary>
        public IDelegateCommand HelpDialControlCommand { get; private set; }
        public IDelegateCommand PressureControllerSettingsCommand { get; private set; }
        public IDelegateCommand ShowManualControlPressurePanelCommand { get; private set; }
        public IDelegateCommand ExecuteManualControlPressureCommand { get; private set; }
        public IDelegateCommand ExecuteAdjustmentControlPressureCommand { get; private set; }
        public IDelegateCommand SetMeasurePressureCommand { get; private set; }
        public IDelegateCommand ExecuteVentPressureCommand { get; private set; }
        public IDelegateCommand SetLowerPointPressureCommand { get; private set; }
        public IDelegateCommand SetMiddlePointPressureCommand { get; private set; }
        public IDelegateCommand SetUpperPointPressureCommand { get; private set; }
        public IDelegateCommand SetLowRateControlCommand { get; private set; }
        public IDelegateCommand SetHighRateControlCommand { get; private set; }
        public IDelegateCommand ShowPendingUUTWindowCommand { get; private set; }
        public IDelegateCommand AddUUTTestQueueCommand { get; private set; }

        public IDelegateCommand SelectReferenceCommand { get; private set; }
        public IDelegateCommand SelectMeasurementStandardCommand { get; private set; }

        public IDelegateCommand OnClosingWindowCommand { get; private set; }
        public IDelegateCommand OnContentRenderedCommand { get; private set; }

        public IDelegateCommand StartCalibrationCommand { get; private set; }
        public IDelegateCommand StopCalibrationCommand { get; private set; }
        public IDelegateCommand PauseCalibrationCommand { get; private set; }
        public IDelegateCommand ContinueCalibrationCommand { get; private set; }
        public IDelegateCommand StartAdjustmentCommand { get; private set; }
        public IDelegateCommand StopAdjustmentCommand { get; private set; }
        public IDelegateCommand UUTPointConfigCommand { get; private set; }
        public IDelegateCommand OpenStationConfigCommand { get; private set; }
        public IDelegateCommand OpenDataCenterCommand { get; private set; }
        public IDelegateCommand SwitchViewOfVerticalLayoutStaionCommand { get; private set; }
        public IDelegateCommand OnBusinessTypeCheckedCommand { get; private set; }
        public IDelegateCommand OpenTestProgramMainPanelCommand { get; private set; }
        public IDelegateCommand UpLoadRecordsCommand { get; private set; }
        public IDelegateCommand CalibrationProfileCommand { get; private set; }
        public IDelegateCommand NewCalibrationCommand { get; private set; }
        public IDelegateCommand SaveCalibrationCommand { get; private set; }
        public IDelegateCommand CancelSaveCommand { get; private set; }
        public IDelegateCommand OpenSavePanelCommand { get; private set; }
        public IDelegateCommand OpenDataInputPanelCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }

        public IDelegateCommand ScanUUTCommand { get; private set; }
        public IDelegateCommand NewUUTCommand { get; private set; }
        public IDelegateCommand BatchNewUUTCommand { get; private set; }
        public IDelegateCommand AddDatabaseUUTCommand { get; private set; }
        public IDelegateCommand AddUUTCommand { get; private set; }

        public IDelegateCommand StationSelectionDUTCommand { get; private set; }


        #endregion



    }
}
