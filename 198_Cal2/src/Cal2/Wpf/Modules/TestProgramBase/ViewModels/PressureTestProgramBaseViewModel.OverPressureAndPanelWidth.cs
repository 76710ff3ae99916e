using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
	using UUT = Cal2.DomainModel.UUT;
	public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        /// <summary>
        /// Returns the target with the smallest absolute distance from `from`; OrderBy is stable,
        /// so a tie goes to the earlier list entry, and an empty list yields 0. Example: from 7
        /// with targets {0, 5, 10} gives distances 7, 2 and 3, so 5 is returned.
        /// </summary>
        private double GetTheNearestOne(double from, List<double> targets)
        {
            return targets.OrderBy(p => Math.Abs(p - from)).FirstOrDefault();
        }

        //用SetPointRange（设备相应压力档位的压力范围）的下限限制定值，同时定值也不低于 -100kPa（不给予设置报错提示）.
        public Pressure VacuumTargetPressureHandle(Pressure targetPressure)
        {
            // Builds a new Pressure so clamping never alters the caller's object; the value can
            // only be raised, first to the SetPointRange lower bound and then to -100 kPa.
            // Example: -150 kPa with a range floor of -95 kPa becomes -95 kPa; -120 kPa with an
            // empty range becomes -100 kPa.
            Pressure newTarget = new Pressure(targetPressure.P, targetPressure.Unit.Name);

            // In test mode, or with no real controller, the target comes back unchanged and no
            // limit is applied.
            if (SystemTestDevice.IsTestMode) return newTarget;
            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                IPressureController controller = WorkingPressureController.CommInstance as IPressureController;
                var currentRange = controller.SetPointRange;
                if (!currentRange.IsEmpty())
                {
                    // The range bound is converted into the target's unit before the comparison,
                    // so the targets may use any pressure unit.
                    var min = Pressure.ConvertTo(currentRange.Down, newTarget.Unit);
                    if (newTarget < min)
                    {
                        newTarget = min;
                    }
                }

                // The -100 kPa floor is expressed in the target's unit and rounded to
                // PressureControllerDigitDecimals; in bar, for example, it is -1 bar.
                var min2 = new Pressure(DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(-100.0, PressureUnit.kPa, newTarget.Unit), this.PressureControllerDigitDecimals), newTarget.Unit.Name);
                if (newTarget < min2)
                {
                    newTarget = min2;
                }
            }

            return newTarget;
        }

        public Pressure PressureRangeUpperTargetPressureHandle()
        {
            // Starts from the calibration profile's range upper limit and can only lower it to the
            // controller's maximum.
            Pressure newTarget = new Pressure(CalibrationProfile.Range.Up.P, CalibrationProfile.Range.Up.Unit.Name);

            if (SystemTestDevice.IsTestMode) return newTarget;
            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                IPressureController controller = WorkingPressureController.CommInstance as IPressureController;
                // The rated range is used unless the controller reports that set point limits are
                // active, in which case SetPointRange replaces it. Example: a profile upper limit
                // of 700 kPa with a controller limit of 0.6 MPa becomes 600 kPa; an empty range
                // leaves 700 kPa.
                var range = controller.RatedRange;
                if (controller.GetSetPointLimitsState())
                {
                    range = controller.SetPointRange;
                }
                if (!range.IsEmpty())
                {
                    var max = Pressure.ConvertTo(range.Up, newTarget.Unit);
                    if (newTarget > max)
                    {
                        newTarget = max;
                    }
                }
            }

            return newTarget;
        }

        public string RoundPressureControllerData(double data)
        {
            // A negative decimal count means no rounding, and the value is formatted with the
            // default ToString.
            if (PressureControllerDigitDecimals < 0) return data.ToString();
            return DecimalDigitsRound.Round(data, PressureControllerDigitDecimals);
        }

        public virtual string RoundPressureReferenceData(double data)
        {
            // Same rule as RoundPressureControllerData, but uses the reference decimals; derived
            // view models can override it.
            if (PressureReferenceDigitDecimals < 0) return data.ToString();
            return DecimalDigitsRound.Round(data, PressureReferenceDigitDecimals);
        }

        private void ShowPendingUUTWindow()
        {
            try
            {
                // Only an explicit true dialog result adds the selected units; exceptions from the
                // dialog or from adding go to ExceptionHelper and do not propagate.
                UUTTestQueueWindowViewModel vm = new UUTTestQueueWindowViewModel(this.TestConfiguration.UUTType);
                bool? isOk = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_UUTTestQueueView", vm, this.View, MyWindow);
                if (isOk.HasValue && isOk.Value)
                {
                    ProcessAddingUUTList(vm.SelectedTodoUUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void AddUUTTestQueue()
        {
            // The dialog allows only single selection when IsGen2Recognizer is set; unlike
            // ShowPendingUUTWindow, exceptions are not caught here.
            BaseData.ViewModels.AddUUTTestQueueViewModel vm = new BaseData.ViewModels.AddUUTTestQueueViewModel(this.TestConfiguration.UUTType, true)
                                              {IsSingleSelect = this.IsGen2Recognizer, IsShowAddUUTTestQueue = IsShowAddUUTTestQueue};
            bool? isOk = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", vm, this.View, MyWindow);
            if (isOk.HasValue && isOk.Value)
            {
                ProcessAddingUUTList(vm.SelectedTodoUUTList);
            }
        }

        /// <summary>
        /// Returns the newly created panel, or null when the dialog is cancelled, the unit already
        /// has a panel, or ProcessAddingUUTList rejects it.
        /// </summary>
        public UUTTestPanelViewModelBase QueryAndAddOneUUT()
        {
            BaseData.ViewModels.AddUUTTestQueueViewModel vm = new BaseData.ViewModels.AddUUTTestQueueViewModel(this.TestConfiguration.UUTType, true)
            {
                IsSingleSelect = this.IsGen2Recognizer,
                IsShowAddUUTTestQueue = this.IsShowAddUUTTestQueue
            };
            bool? isOk = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", vm, this.View, MyWindow);
            if (isOk.HasValue && isOk.Value)
            {
                // Only the first selected unit is used, even if the dialog returned more.
                if (!IsExistUUTTestPanel(vm.SelectedTodoUUTList[0]))
                {
                    // ProcessAddingUUTList can reject a unit for an accuracy mismatch without
                    // telling the caller, so the panel count is compared before and after; growth
                    // means the new panel is the last one.
                    var count = UUTTestPanels.Count;
                    ProcessAddingUUTList(new ObservableCollection<UUTBaseInfo>() { vm.SelectedTodoUUTList[0] });

                    if (UUTTestPanels.Count > count)
                    {
                        return UUTTestPanels.LastOrDefault();
                    }
                }
                else
                {
                    ShowWarningAndErrorOfQuiteTestMode("LANG_AUTOMATICCOLLECTION_DUTEXIST", true);
                }
            }

            return null;
        }

        /// <summary>
        /// UUT objects for which CreateInstance returns null are dropped without any message before
        /// the batch is processed.
        /// </summary>
        protected void ProcessAddingUUTList(ObservableCollection<UUT> uutList)
        {
            ObservableCollection<UUTBaseInfo> newList = new ObservableCollection<UUTBaseInfo>();
            foreach (var uut in uutList)
            {
                UUTBaseInfo uutInfo = UUTBaseInfo.CreateInstance(uut);
                if (uutInfo != null) newList.Add(uutInfo);
            }
            ProcessAddingUUTList(newList);
        }

        /// <summary>
        /// Panels are appended in input order; units that already have a panel are skipped silently
        /// and are not reported as rejected.
        /// </summary>
        protected virtual void ProcessAddingUUTList(ObservableCollection<UUTBaseInfo> uutInfoList)
        {
            List<AccuracyType> accuracyTypeList = TestConfiguration.Configuration.GetAccuracyTypeList();
            List<PressureGaugeInfo> noSupportUutList = new List<PressureGaugeInfo>();
            List<AccuracyType> noSupportAccuracyTypeList = new List<AccuracyType>();
            foreach (var singleUut in uutInfoList)
            {
                if (IsExistUUTTestPanel(singleUut)) continue;
                if (singleUut is PressureGaugeInfo)
                {
                    PressureGaugeInfo pressureUut = singleUut as PressureGaugeInfo;
                    // Gauges with a null or unknown accuracy are accepted; a gauge is rejected
                    // only if its known accuracy type is missing from the profile's list, and
                    // units that are not PressureGaugeInfo are never rejected.
                    if (pressureUut.Accuracy != null && !pressureUut.Accuracy.Type.IsUnknown())
                    {
                        if (!accuracyTypeList.Contains(pressureUut.Accuracy.Type))
                        {
                            // The unsupported type list is kept distinct so each type appears once
                            // in the message, while every rejected gauge is listed.
                            if (!noSupportAccuracyTypeList.Contains(pressureUut.Accuracy.Type)) noSupportAccuracyTypeList.Add(pressureUut.Accuracy.Type);
                            noSupportUutList.Add(pressureUut);
                            continue;
                        }
                    }
                }
                UUTTestPanelViewModelBase uutTestPanel = CreateUUTTestPanel(singleUut);
                UUTTestPanels.Add(uutTestPanel);
            }

            // Called even when nothing was rejected; the message is shown only if the reject list
            // is non-empty.
            ShowCannotAddingUUTList(accuracyTypeList, noSupportAccuracyTypeList, noSupportUutList);

            // The profile is reinitialised after every batch, including batches that added no
            // panel.
            InitCalibrationProfile();
        }

        /// <summary>
        /// Builds a localized message with the profile name, the supported types, the unsupported
        /// types and the rejected units' FactoryNo values, each list joined by commas; nothing is
        /// shown when noSupportUUT is empty.
        /// </summary>
        protected void ShowCannotAddingUUTList(List<AccuracyType> profileAccuracyTypes, List<AccuracyType> noSupportAccuracyTypes, List<PressureGaugeInfo> noSupportUUT)
        {
            if (noSupportUUT.Count > 0)
            {
                List<string> supprotAccuracyTypes = new List<string>();
                foreach (var accuracyType in profileAccuracyTypes)
                {
                    supprotAccuracyTypes.Add(accuracyType.Description);
                }
                List<string> noSupportAccuracyTypesStr = new List<string>();
                foreach (var accuracyType in noSupportAccuracyTypes)
                {
                    noSupportAccuracyTypesStr.Add(accuracyType.Description);
                }

                List<string> noSupportUUTStr = new List<string>();
                foreach (var uut in noSupportUUT)
                {
                    noSupportUUTStr.Add(uut.FactoryNo);
                }

                StringBuilder msg = new StringBuilder();
                msg.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTPROGRAM_UUTACCURACYTYPE_PROFILE_NOTMATCH"));
                msg.AppendLine();
                msg.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CURRENTCALBRATIONPROFILE"));
                msg.Append(":   ");
                msg.AppendLine(TestConfiguration.Configuration.Name);
                msg.AppendLine();
                msg.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SUPPORTACCURACYTYPETITLE"));
                msg.Append("   ");
                msg.AppendLine(string.Join(",", supprotAccuracyTypes.ToArray()));
                msg.AppendLine();
                msg.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOSUPPORTACCURACYTYPETITLE"));
                msg.Append("   ");
                msg.AppendLine(string.Join(",", noSupportAccuracyTypesStr.ToArray()));
                msg.AppendLine();
                msg.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOSUPPORTUUTTITLE"));
                msg.Append("   ");
                msg.AppendLine(string.Join(",", noSupportUUTStr.ToArray()));
                msg.AppendLine();
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNABLETOADDTHEUUT_TO_TESTPROGRAM"), msg.ToString());
            }
        }

        /// <summary>
        /// A shorter variant for UUT objects that lists only the profile name and the rejected
        /// FactoryNo values, with no accuracy type sections.
        /// </summary>
        protected void ShowCannotAddingUUTList(List<UUT> noSupportUUT)
        {
            if (noSupportUUT.Count > 0)
            {
                List<string> noSupportUUTStr = new List<string>();
                foreach (var uut in noSupportUUT)
                {
                    noSupportUUTStr.Add(uut.FactoryNo);
                }

                StringBuilder msg = new StringBuilder();
                msg.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTPROGRAM_UUTACCURACYTYPE_PROFILE_NOTMATCH"));
                msg.AppendLine();
                msg.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CURRENTCALBRATIONPROFILE"));
                msg.Append(":   ");
                msg.AppendLine(TestConfiguration.Configuration.Name);
                msg.AppendLine();
                msg.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_NOSUPPORTUUTTITLE"));
                msg.Append("   ");
                msg.AppendLine(string.Join(",", noSupportUUTStr.ToArray()));
                msg.AppendLine();
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_UNABLETOADDTHEUUT_TO_TESTPROGRAM"), msg.ToString());
            }
        }

        /// <summary>
        /// Countdown text shown during the over-pressure hold; SetPropertyValue raises the change
        /// notification.
        /// </summary>
        public string RemainingTime
        {
            get { return _RemainingTime; }
            set { SetPropertyValue(ref _RemainingTime, value, "RemainingTime"); }
        }

        /// <summary>
        /// Positive seconds become text such as "17s"; zero or a negative value clears the display.
        /// </summary>
        protected void SetRemainingTime(int remainingTime)
        {
            if (remainingTime > 0)
            {
                RemainingTime = string.Format("{0:0}s", remainingTime);
            }
            else
            {
                RemainingTime = string.Empty;
            }
        }

        /// <summary>
        /// Virtual so derived view models can supply the unit that ExecuteOverPressure uses for the
        /// target and for the converted live controller value.
        /// </summary>
        public virtual Unit GetCurrentCalibrationProfileRangeUnit()
        {
            return CalibrationProfile.Range.Unit;
        }

        /// <summary>
        /// Virtual hook that decides whether ExecuteOverPressure may use the second set of
        /// over-pressure settings for negative points.
        /// </summary>
        public virtual bool GetCurrentCalibrationProfileIsComRange()
        {
            return this.CalibrationProfile.IsComRange;
        }

        /// <summary>
        /// Returns null when the controller rejects the target or the run is stopping; otherwise it
        /// returns the record, which keeps IsAutoOverPressure false if over-pressure is disabled,
        /// handled manually, or the controller never became stable.
        /// </summary>
        public virtual OverPressureInfo ExecuteOverPressure()
        {
            OverPressureInfo overPressureInfo = new OverPressureInfo() { IsAutoOverPressure = false };
            bool isOverPressure = false;
            double overPercent = 0;
            double overDuration = 0;
            // Copy of the original set point, kept for the record because CurrentSetPoint is
            // replaced by the over-pressure point below.
            Pressure setPoint = new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
            var profileUnit = this.GetCurrentCalibrationProfileRangeUnit();
            // A compound range with a negative set point uses the second settings; despite its
            // name, overPercent holds the resulting pressure. Example: -80 with OverPercent2 = 10
            // gives -80 × 1.1 = -88; 500 with OverPercent = 20 gives 600.
            if (GetCurrentCalibrationProfileIsComRange() && CurrentSetPoint.SetPoint < 0)
            {
                overPercent = CurrentSetPoint.SetPoint * (1 + CalibrationProfile.OverPercent2 * 0.01);
                overDuration = CalibrationProfile.OverDuration2;
                isOverPressure = CalibrationProfile.IsOverPressure2;
            }
            else
            {
                overPercent = CurrentSetPoint.SetPoint * (1 + CalibrationProfile.OverPercent * 0.01);
                overDuration = CalibrationProfile.OverDuration;
                isOverPressure = CalibrationProfile.IsOverPressure;
            }

            if (isOverPressure)
            {
                //超压时关闭手动控制面板，防止冲突
                ProgramStatus = TestProgramStatus.OverPressure;
                // The manual data input panel is closed only when a real controller will drive the
                // pressure.
                if (WorkingPressureController != null && WorkingPressureController.CommInstance != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    IsOpenDataInputPanel = false;
                }

                // Rounded to the reference decimals, or to a whole number when that count is
                // negative, and expressed in the profile range unit.
                overPercent = Math.Round(overPercent, PressureReferenceDigitDecimals >= 0 ? PressureReferenceDigitDecimals : 0);
                var overPressure = new Pressure(overPercent, profileUnit.Name);
                CurrentSetPoint = new CalibrationPointInfo(overPressure);
                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                {
                    // A rejected target aborts the whole step with null, leaving CurrentSetPoint
                    // on the over-pressure point.
                    if (SetTargetPressure(overPressure) == false)
                    {
                        return null;
                    }
                    Thread.Sleep(100);

                    // Seeds RealControllerValue with one live reading converted into the profile
                    // unit, so the loop's first pass has controller data.
                    var controllerValue = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                    controllerValue.CurrentPressure = new Pressure(UnitConverter.TransferUnit(controllerValue.CurrentPressure.P, controllerValue.CurrentPressure.Unit, profileUnit), profileUnit.Name);
                    this.RealControllerValue = controllerValue;

                    bool pressureReached = false;
                    bool pressureStarted = false;
                    // timePressureReached times the approach limit until the target is reached and
                    // is reset at arrival; timePressureStarted times the hold from the first
                    // stable reading.
                    var timePressureReached = DateTime.Now;
                    var timePressureStarted = DateTime.Now;
                    while (true)
                    {
                        // Stopping returns null without recording a result, and the measure-mode
                        // reset after the loop is skipped.
                        if (ProgramStatus == TestProgramStatus.Stopping)
                        {
                            RemainingTime = String.Empty;
                            return null;
                        }

                        // Pausing or moving to another point records the partial result with the
                        // current reference pressure and returns the record.
                        if (ProgramStatus == TestProgramStatus.Pausing || ProgramStatus == TestProgramStatus.RedoCalCurrentPoint ||
                            ProgramStatus == TestProgramStatus.CalPreviousPoint || ProgramStatus == TestProgramStatus.CalNextPoint)
                        {
                            this.RecordOverPressureResult(overPressureInfo, this.RealReferencePressure);
                            RemainingTime = String.Empty;
                            break;
                        }

                        DispatcherSleeper.Sleep(0.2);

                        // With missing or faulted controller data, this pass skips the timeout,
                        // target and hold checks; only the status checks above still run.
                        if (RealControllerValue == null || RealControllerValue.IsFault)
                        {
                            continue;
                        }

                        // PressureControllerControlState is set to true in TR or SP mode and is
                        // not reset anywhere in this loop.
                        if (RealControllerValue.ControlMode == PressureControlMode.TR_Mode || RealControllerValue.ControlMode == PressureControlMode.SP_Mode)
                        {
                            PressureControllerControlState = true;
                        }

                        try
                        {
                            if (!pressureReached)
                            {
                                // The approach may take up to five times the hold duration.
                                // Example: a 30 s hold breaks after 150 s without arrival, and
                                // nothing is recorded.
                                if ((DateTime.Now - timePressureReached).TotalSeconds > overDuration * 5)
                                {
                                    break;
                                }

                                // No reference reading yet means arrival cannot be judged, so the
                                // loop polls again.
                                if (RealReferencePressure == null || RealReferencePressure == Pressure.Empty)
                                {
                                    continue;
                                }
                                // Arrival is a relative error under 2% of the target. Example:
                                // target 600 with reference 590 gives 10 / 600 = 0.0167, which
                                // counts as reached.
                                double diffPercent = ((overPressure - RealReferencePressure).P / overPressure.P);
                                if (Math.Abs(diffPercent) < 0.02)
                                {
                                    timePressureReached = DateTime.Now;
                                    pressureReached = true;
                                }
                                else
                                {
                                    // Overshooting by 10% in the target's direction ends the loop
                                    // unrecorded. Example: target 600 stops at reference ≥ 660;
                                    // target -88 stops at ≤ -96.8.
                                    if (overPressure.P > 0 && RealReferencePressure.P >= overPressure.P * 1.1)
                                    {
                                        break;
                                    }
                                    if (overPressure.P < 0 && RealReferencePressure.P <= overPressure.P * 1.1)
                                    {
                                        break;
                                    }

                                    continue;
                                }
                            }
                        }
                        catch
                        {
                        }

                        // The hold timer starts at the first stable controller reading, which can
                        // come before arrival; an exception in the checks above is swallowed and
                        // also falls through to here.
                        PressureControllerStableState = RealControllerValue.StableState;
                        if (PressureControllerStableState && !pressureStarted)
                        {
                            pressureStarted = true;
                            timePressureStarted = DateTime.Now;

                            // Replaces the default record, so IsAutoOverPressure becomes true and
                            // the start pressure is the reference reading at the moment of
                            // stability.
                            overPressureInfo = RecordOverPressureStartingInfo(RealReferencePressure, overPressure, setPoint, overDuration);

                            if (CalibrationProfile.IsSwitchMeasureMode)
                            {
                                PressureControllerMeasureState = true;
                                SetMeasurePressureMode();
                            }
                        }

                        // The hold ends when both flags are set and the time since the stable
                        // start reaches the duration. Example: 30 s with 12.4 s elapsed shows
                        // int(17.6) = "17s".
                        if (pressureStarted && pressureReached)
                        {
                            var totalCalibrationTime = (DateTime.Now - timePressureStarted).TotalSeconds;
                            //停留计时
                            if (totalCalibrationTime >= overDuration)
                            {
                                this.RecordOverPressureResult(overPressureInfo, this.RealReferencePressure);
                                RemainingTime = String.Empty;
                                break;
                            }

                            SetRemainingTime((int)(overDuration - totalCalibrationTime));
                        }
                    }
                    // Measure state is cleared after every break path, but not after the Stopping
                    // return.
                    if (CalibrationProfile.IsSwitchMeasureMode) PressureControllerMeasureState = false;
                }
                else
                {
                    // Without a real controller, the operator is told on the dispatcher to apply
                    // the over-pressure manually, and the default record is returned.
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PLEASEHANDLEOVERPRESSURETEST"), overPressure.ToString()));
                    });
                }
            }

            return overPressureInfo;
        }

        private OverPressureInfo RecordOverPressureStartingInfo(Pressure realReferencePressure, Pressure overPressure, Pressure setPoint, double overDuration)
        {
            // Builds a fresh record carrying the original set point, the cycle index, the hold
            // duration and the start pressure and time.
            OverPressureInfo overPressureInfo = new OverPressureInfo()
            {
                CycleIndex = this.CycleIndex,
                SetPoint = setPoint,
                SetDuration = overDuration,
                IsAutoOverPressure = true,
                IsSwitchMeasureMode = this.CalibrationProfile.IsSwitchMeasureMode,
                StartTime = DateTime.Now,
                StartPressure = realReferencePressure,
                OverPressure = overPressure
            };
            return overPressureInfo;
        }

        private void RecordOverPressureResult(OverPressureInfo overPressureInfo, Pressure realReferencePressure)
        {
            // Duration is the whole number of elapsed seconds, truncated and clamped at 0; a
            // record without StartTime gets no end data.
            if (overPressureInfo.StartTime.HasValue)
            {
                overPressureInfo.EndTime = DateTime.Now;
                var diffTime = overPressureInfo.EndTime.Value - overPressureInfo.StartTime.Value;
                overPressureInfo.Duration = (int)(diffTime > TimeSpan.Zero ? diffTime.TotalSeconds : 0);
            }

            // Leakage is the absolute difference of the raw P values, compared without unit
            // conversion and rounded to 7 decimals. Example: start 600.0 and end 599.2 give 0.8.
            if (overPressureInfo.StartPressure?.IsEmpty() == false)
            {
                overPressureInfo.EndPressure = realReferencePressure;
                if (overPressureInfo.EndPressure?.IsEmpty() == false)
                {
                    var diff = Math.Abs(overPressureInfo.EndPressure.P - overPressureInfo.StartPressure.P);
                    overPressureInfo.LeakagePressure = new Pressure(Math.Round(diff, 7), overPressureInfo.EndPressure.Unit?.Name);
                }
            }
        }

        private void WriteSTDProcessData(PressureWithTimestamp pressureData, ObservableCollection<UUTTestPanelViewModelBase> uUTTestPanels)
        {
            try
            {
                // The path is resolved once and kept in processFilePath; the first call deletes
                // any existing file, and later calls add rows to it.
                if (string.IsNullOrEmpty(processFilePath))
                {
                    var dataFolder = Path.Combine(Cal2FileSystem.Instance.USER_DATABASE_DIR, Cal2FileSystem.Instance.StandaloneFileServerName, "PressureProcessData");
                    processFilePath = Path.Combine(dataFolder, "ProcessData.csv");

                    if (File.Exists(processFilePath)) File.Delete(processFilePath);
                }

                var cycleNo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CYCLENO");
                var stable = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STABLE");
                var time = LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_TIME");
                var pointIndex = LanguageHelper.Instance.GetString("LANG_PROFILE_SRTPOINTINDEX");
                // The set point, reference and UUT column headers include the profile range unit
                // in parentheses.
                var signalType = LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + string.Format("({0})", CalibrationProfile.Range.Unit);
                var masterType = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_PRESSURE_VALUE") + string.Format("({0})", CalibrationProfile.Range.Unit);
                var uutType = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTVALUE") + string.Format("({0})", CalibrationProfile.Range.Unit);
                var state = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROL_PRESSURE_TIMING");


                List<Dictionary<string, string>> strDicList = new List<Dictionary<string, string>>();
                // Writes one row per call, keyed by localized header text, with PointIndex shown
                // 1-based and the value from the first UUT panel only. An empty panel list throws
                // inside the try, and that row is dropped silently.
                strDicList.Add(new Dictionary<string, string>
                {
                    {cycleNo,CycleIndex.ToString()},
                    {pointIndex,(PointIndex+1).ToString()},
                    {signalType,CurrentSetPoint?.SetPoint.ToString()},
                    {masterType,pressureData.PressureData.P.ToString()},
                    {uutType,uUTTestPanels[0].UUTValue.ToString()},
                    {time,"\"  "+ pressureData.Timestamp.ToString("yyyy/MM/dd HH:mm:ss.fff") + "\""},
                });
                if (strDicList.Count > 0) Cal2.Util.CsvHelper.WriteCsv(processFilePath, strDicList, true, ',');
            }
            catch
            {

            }
        }

        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            set
            {
                // After the value is stored, both UUT panel widths and auto reader panel width are
                // recalculated.
                SetPropertyValue(ref _IsAutomatic, value, "IsAutomatic");
                SetUUTPanelWidth();
                SetAutoReaderPanelWidth();
            }
        }

        public bool IsShowHorizontalScrollBar
        {
            get { return _IsShowHorizontalScrollBar; }
            set { SetPropertyValue(ref _IsShowHorizontalScrollBar, value, "IsShowHorizontalScrollBar"); }
        }

        public void SetUUTPanelWidth()
        {
            // 300 is only a starting value; the station layouts ignore the width they are passed
            // and compute their own.
            int standardOnePanelWidth = 300;

            // Traditional or station-less layouts split the window evenly, reserving 425 px in
            // automatic mode and 48 px otherwise. Example: 1625 px, automatic, 4 panels gives
            // (1625 - 425) / 4 = 300, then 298 after the 2 px gap. With no panels, nothing
            // changes.
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                if (UUTTestPanels.Count > 0)
                {
                    if (IsAutomatic)
                    {
                        standardOnePanelWidth = (WindowWidth - 425) / UUTTestPanels.Count;
                    }
                    else
                    {
                        standardOnePanelWidth = (WindowWidth - 48) / UUTTestPanels.Count;
                    }

                    // The 2 px reduction applies only when there are several panels.
                    if (UUTTestPanels.Count > 1) standardOnePanelWidth -= 2;

                    foreach (UUTTestPanelViewModelBase uutTestPanel in UUTTestPanels)
                    {
                        uutTestPanel.PanelWidth = standardOnePanelWidth;
                        uutTestPanel.IsShowShrinkUUTTestPanelButton = false;
                    }
                }
            }
            else
            {
                // Station layouts are applied only when stations exist; a layout method other than
                // Horizontal or Vertical leaves the widths unchanged.
                if (TestProgramStations?.Count > 0)
                {
                    if (TestConfiguration.StationLayoutMethod == LayoutMethod.Horizontal)
                    {
                        SetUUTPanelWithInStationHorizontalLayout(standardOnePanelWidth);
                    }
                    else if (TestConfiguration.StationLayoutMethod == LayoutMethod.Vertical)
                    {
                        SetUUTPanelWithInStationVerticalLayout(standardOnePanelWidth);
                    }
                }
            }
        }

        private void SetUUTPanelWithInStationHorizontalLayout(int onePanelWidth)
        {
            // Caller guarantees at least one station. Example: 1920 px and 8 stations give 240;
            // with a 300 px minimum, Math.Max(1, 1920 / 300) = 6 gives 320, then 314 after the
            // border.
            onePanelWidth = WindowWidth / TestProgramStations.Count;

            //目前默认的最小宽度
            if (onePanelWidth < TestProgramStations[0].UUTPanel.PanelMinWidth)
            {
                // Math.Max keeps the divisor at least 1 when the window is narrower than one
                // minimum panel.
                int newStationCount = Math.Max(1, WindowWidth / (TestProgramStations[0].UUTPanel.PanelMinWidth));
                onePanelWidth = WindowWidth / newStationCount;
            }
            //边框宽度补贴
            int borderWidth = 6;
            onePanelWidth -= borderWidth;

            //UUT面板设置选择器宽度是240，如果不是240的整数倍，有些设置可能会出问题，后续的布局需要以这个条件为处理依据
            int uutInfoColumns = 1;
            if (IsGen2Recognizer)
            {
                uutInfoColumns = 1;
            }
            else
            {
                // Integer division, so a panel narrower than 240 px gets 0 info columns; 314 px
                // gives 1.
                uutInfoColumns = onePanelWidth / 240;
            }

            // Test item columns by station count: 1 gives 6, 2 or 3 give 3, 4 or more give 3 for
            // Gen2, otherwise 4 gives 2 and more than 4 give 1.
            int testItemColumns = 1;
            if (TestProgramStations.Count == 1)
            {
                testItemColumns = 6;
            }
            else if (TestProgramStations.Count == 2 || TestProgramStations.Count == 3)
            {
                testItemColumns = 3;
            }
            else
            {
                if (IsGen2Recognizer)
                {
                    testItemColumns = 3;
                }
                else
                {
                    if (TestProgramStations.Count == 4)
                    {
                        testItemColumns = 2;
                    }
                    else
                    {
                        testItemColumns = 1;
                    }
                }
            }

            foreach (PressureTestProgramStationViewModel stationViewModel in TestProgramStations)
            {
                // Stations without a UUT panel are skipped.
                if (stationViewModel.UUTPanel != null)
                {
                    stationViewModel.UUTPanel.PanelWidth = onePanelWidth;
                    stationViewModel.UUTPanel.UUTInfoColumns = uutInfoColumns;
                    stationViewModel.UUTPanel.TestItemColumns = testItemColumns;
                    stationViewModel.UUTPanel.IsShowShrinkUUTTestPanelButton = false; 
                }
            }
        }

        private void SetUUTPanelWithInStationVerticalLayout(int onePanelWidth)
        {
            // The configured station number is used, except that Gen2 uses the actual station list
            // count; zero stations leaves the layout untouched.
            int stationCount = TestConfiguration.StationNumber;
            if (IsGen2Recognizer)
            {
                stationCount = TestProgramStations.Count;
            }

            if (stationCount < 1) return;

            int minUUTPanelWidth = 630;//每一个工位的面板（UUT部分）暂定不能小于630, 因为高度有限
            bool isMorePanelMessageShowing = false;
            bool isHasHorizontalBarShowing = false;

            // Number of 630 px columns that fit, at least 1. Example: 1920 px gives 3 columns.
            int maxColumnNumber = Math.Max(1, WindowWidth / minUUTPanelWidth);
            if (stationCount <= maxColumnNumber)
            {
                onePanelWidth = WindowWidth / stationCount;
            }
            else
            {
                // With more stations than columns, rows are counted by ceiling division, and the
                // panel height is halved below.
                isMorePanelMessageShowing = true;

                var temp = stationCount / maxColumnNumber;
                var remained = stationCount % maxColumnNumber;
                if (remained != 0)
                {
                    temp++;
                }

                // Two rows: if the last row would leave more than one column empty, the columns
                // are rebalanced. Example: 4 stations in 3 columns becomes ceil(4 / 2) = 2 columns
                // of 960 px; 5 stations keep 3 columns of 640 px.
                if (temp == 2)
                {
                    if ((maxColumnNumber - remained) > 1)
                    {
                        maxColumnNumber = (int)Math.Ceiling((decimal)stationCount / temp);
                        onePanelWidth = WindowWidth / maxColumnNumber;
                    }
                    else
                    {
                        onePanelWidth = WindowWidth / maxColumnNumber;
                    }
                }
                else
                {
                    // Three or more rows reserve 15 px and turn on the horizontal scroll bar.
                    // Example: 7 stations give (1920 - 15) / 3 = 635 px.
                    int controlWidth = 15; //需要预留滚动条宽度
                    onePanelWidth = (WindowWidth - controlWidth) / maxColumnNumber;
                    isHasHorizontalBarShowing = true;
                }
            }

            //边框宽度补贴
            int borderWidth = 6;
            onePanelWidth -= borderWidth;

            //每一个工位面板的最低高度
            int station_messagePaneltHeight = 30;
            int station_controlStatusBarHeight = 60;
            // Height subtracts the 30 px message bar and 60 px status bar, halves when rows
            // overflow and removes 6 px of border. Example: 1000 gives 910, then 455, then 449.
            int onePanelHeight = this.WindowHeight - station_messagePaneltHeight - station_controlStatusBarHeight;
            if (isMorePanelMessageShowing)
            {
                onePanelHeight = onePanelHeight / 2;
            }
            //边框高度补贴
            onePanelHeight -= 6;

            //UUT panel中的gridview显示列数目
            int uutInfoColumns = 1;
            if (IsGen2Recognizer)
            {
                uutInfoColumns = 1;
            }
            else
            {
                uutInfoColumns = onePanelWidth / 240;
            }
            //UUT panel中的gridview中每一行显示的列的数量
            int testItemColumns = onePanelWidth / 200;

            // The scroll bar flag is true only in the three-or-more-row case and is reset on every
            // other recalculation.
            this.IsShowHorizontalScrollBar = isHasHorizontalBarShowing;
            foreach (PressureTestProgramStationViewModel stationViewModel in TestProgramStations)
            {
                if (stationViewModel.UUTPanel != null)
                {
                    stationViewModel.UUTPanel.PanelWidth = onePanelWidth;
                    stationViewModel.UUTPanel.PanelHeight = onePanelHeight;

                    stationViewModel.UUTPanel.UUTInfoColumns = uutInfoColumns;
                    stationViewModel.UUTPanel.TestItemColumns = testItemColumns;
                    stationViewModel.UUTPanel.IsShowShrinkUUTTestPanelButton = false; 
                }
            }
        }
    }
}
