/*
 * Runs switch-point (electrical contact) calibration for a temperature task in two modes, plus a
 * helper that reads the cold-junction (CJC) temperature. In the automatic flow the controller
 * first holds just outside the switch action detection range on the starting side. It then drives
 * across that range while the DUT panels are polled, and each panel's switch temperature is
 * recorded when it reports a switch action. In the manual flow the operator turns capture on and
 * off, and each capture writes an ascending or descending switch value into the current cycle's
 * collection entry. Both flows share CurrentPointCalibrateProcess, the DUT panel list, the
 * first-cycle flag passed to ReadDUTSwitchValue, and cascade channel scanning, which is stopped
 * again before leaving.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Percents;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Cal2.Wpf.Modules.TestProgramBase;
using Selbera.Domain;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels {
	/// <summary>
	/// Temperature calibration base task welding Vm
	/// </summary>
	public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
	{
		/// <summary>
		/// Automatic control point point calibration flow
		/// </summary>
		/// <param name="point">Calibration point</param>
		/// <returns></returns>
		protected virtual SetPointCalibrationReturnType AutoSwitchPointCalibrationProcess(GeneralTemperatureTaskCalPointInfo point) {
            // Stays None unless a save or dialog result replaces it, so early returns on a stopped
            // task and caught exceptions report None.
            var re = SetPointCalibrationReturnType.None;
            var readingCascadeSwitch = WorkingMultiChannelTemperatureCollector.CommInstance as IReadingCascadeChannelTemperatureSwitchValue;
            try {
                CollectDataButtonVisibility = Visibility.Collapsed;
                CurrentPointCalibrateProcess = SetPointCalibrateProcess.Initialize;
                // The cycle index shown for the switch test follows the group being calibrated,
                // which is also used 1-based to index TestGroupProgress below.
                CurrentSwtichCycleIndex = CurrentGroupIndex;
                InitTestPanelPointCalParameter(point);
                HeatPreservationTimeSpan = TimeSpan.FromMinutes(CurrentCalibrationParameter.SwitchHeatPreservationMinutes.Value);

                bool isPwmTypeController = IsPWMTypeTemperatureController();

                var switchPoint = point as TemperatureSwitchCalPointInfo;

                // Selects the direction. If ascending is disabled for this group, the run is
                // descending; otherwise it is ascending. When both directions are enabled the run
                // is ascending, and when both are disabled it is descending.
                bool tag = true;

                if(!switchPoint.TestGroupProgress[CurrentGroupIndex - 1].EnabledAsc) {
                    tag = false;
                }
                else if (!switchPoint.TestGroupProgress[CurrentGroupIndex - 1].EnabledDesc) {
                    tag = true;
                }

                IsAscCalibration = tag;
                var controllerRate = PhysicalQuantity.Empty;
                // A slew-rate controller receives the configured change rate converted to the set
                // point's unit. A PWM controller receives a fixed 20% output instead. Any other
                // controller keeps an empty rate.
                if (WorkingTemperatureController.CommInstance is ITemperatureSlewrateValue) {
                    controllerRate = CalSwitchTempChangeRate.ToOtherUnit_Span(CurrentSetPoint.BindingCalPointTemperature.Unit);
                } else if (WorkingTemperatureController.CommInstance is ITemperatureSlewratePWM) {
                    controllerRate = new Cal2.MetrologyBase.Percents.Percent(20, Selbera.Domain.Percent.PercentUnit.Percent);
                }

                AddCalProcessInfo(CalProcessStateType.Start, "", true);
                AddCalProcessInfo(CalProcessStateType.TestSolution, "", true);

                // The cascade box must have its channel profile before StartScanSwitchChannels is
                // used in the capture loops.
                if (HasReadingCascadeChannelDataInterface()) {
                    GetCascadeBoxChannelsInfo();
                    readingCascadeSwitch.SetChannelsProfile(SwitchCascadeChannelsInfo);
                }

                // High/low control points use a separate recognition range for the descending
                // direction. Every other case uses the single action range.
                SwitchActionDetectionRange = switchPoint.ActionRecognizationRange;
                if (!IsAscCalibration ) {
                    if(switchPoint.IsHighAndLowControlType)
                    {
                        SwitchActionDetectionRange = switchPoint.LowActionRecognizationRange;
                    }
                   
                }

                // An empty range gives nothing to capture, so the point ends with None before any
                // device is locked or controlled.
                if (SwitchActionDetectionRange.IsEmpty()) {
                    return re;
                }

                DispatcherInvoke(() => {
                    AddMarkLine(setValueLineName, point.BindingCalPointTemperature.Value,
                        point.BindingCalPointTemperature.ToString(), targetSetPointLineBrush);
                });

                // Polls every 100 ms until the shared device lock is obtained. Stopping the task
                // abandons the point.
                if (IsLockSharingDeviceWhenReadingReference()) {
                    while (!LockSharingDevice()) {
                        if (!IsContinueRunningTask()) {
                            return re;
                        }
                        Thread.Sleep(100);
                    }
                }
                CurrentPointCalibrateProcess = SetPointCalibrateProcess.SetTemperature;

                // The delay offset puts the targets one unit beyond the range edges. For a 50–55
                // °C ascending range it gives a rough target of 49 and a crossing target of 56.
                // With heat preservation enabled the offset is 0, so the targets sit exactly on
                // the edges.
                var delayTargetTemperature = new Temperature(1, SwitchActionDetectionRange.Unit);
                // Reloads the parameters for this point's temperature. Everything below, including
                // the heat preservation checks, reads this instance.
                CurrentCalibrationParameter = CalibrationTask.CalSetting.GetParameter(point.BindingCalPointTemperature);
                //Refreshing the delay control target temperature, heating temperature preservation, delay control target temperature for 0
                if (CurrentCalibrationParameter.EnableHeatPreservation) {
                    delayTargetTemperature = new Temperature(0, SwitchActionDetectionRange.Unit);
                }

                IsShowTemperatureControllerPanel = true;
                #region Control to control range
                // The rough-control targets need a measured temperature and its unit, so the flow
                // waits for the first reading.
                while (CurrentTemperature == null || CurrentTemperature.IsEmpty()) {
                    if (!IsContinueRunningTask()) {
                        return re;
                    }
                    Thread.Sleep(200);
                }
                // The controller counts as having reached the rough target when its measurement is
                // within 0.1 of it, in the current temperature's unit.
                var tempThreshold = new Temperature(0.1, CurrentTemperature.Unit);
                // Inside or outside the range, the flow drives to the start-side edge minus
                // (ascending) or plus (descending) the delay offset.
                if (SwitchActionDetectionRange.Contains(CurrentTemperature)) {
                    Temperature roughControlTemperature = Temperature.Empty;
                    if (tag) roughControlTemperature = (SwitchActionDetectionRange.Lower - delayTargetTemperature) as Temperature;
                    else roughControlTemperature = (SwitchActionDetectionRange.Upper + delayTargetTemperature) as Temperature;

                    FullSpeedAutoControlTemperature(roughControlTemperature, false);

                    // Waits for the controller to reach the rough target. Developer mode skips the
                    // wait entirely.
                    do {
                        if (TemperatureCalTaskManager.Instance.IsDeveloperMode) {
                            break;
                        }
                        if (!IsContinueRunningTask()) {
                            return re;
                        }
                        Thread.Sleep(100);
                    } while (!roughControlTemperature.IsNear(ControllerMeasureTemperature, tempThreshold));

                    // The optional hold at the rough target runs only after the target is reached.
                    if (CurrentCalibrationParameter.EnableSwitchHeatPreservation.Value) {
                        WaitHeatComplete(point, roughControlTemperature);
                    }
                } else {
                    Temperature roughControlTemperature = Temperature.Empty;
                    if (tag) roughControlTemperature = (SwitchActionDetectionRange.Lower - delayTargetTemperature) as Temperature;
                    else roughControlTemperature = (SwitchActionDetectionRange.Upper + delayTargetTemperature) as Temperature;

                    // Same rough approach as the in-range branch, driving to just outside the
                    // start-side edge.
                    FullSpeedAutoControlTemperature(roughControlTemperature, false);

                    // Polls every 100 ms until the controller measures within 0.1 of the rough
                    // target. Developer mode skips this, and stopping the task ends the point.
                    do {
                        if (TemperatureCalTaskManager.Instance.IsDeveloperMode) {
                            break;
                        }
                        if (!IsContinueRunningTask()) {
                            return re;
                        }
                        Thread.Sleep(100);
                    } while (!roughControlTemperature.IsNear(ControllerMeasureTemperature, tempThreshold));

                    // If switch heat preservation is enabled, holds at the rough target until
                    // stable and the countdown ends.
                    if (CurrentCalibrationParameter.EnableSwitchHeatPreservation.Value) {
                        WaitHeatComplete(point, roughControlTemperature);
                    }
                }
                #endregion

                // Control target temperature
                var targetTemperature = Temperature.Empty;
                IsShowAscTemperatureArrow = IsShowDescTemperatureArrow = false;
                // ReadDUTSwitchValue gets true only on its first call for this point. Each later
                // call clears the flag.
                var firstCycleFlag = true;

                CurrentFluctuationLimitStr = CurrentCalibrationParameter.ControlFluctuationLimits.Value + point.Unit;
                CurrentControlDeviationLimitStr = string.Format("±{0}", CurrentCalibrationParameter.AllowableControlDeviation.Value + point.Unit);
                IsShowControlDeviationInfo = false;

                // Each pass drives across the range toward the far edge plus the offset, captures
                // switch actions, and then ends or repeats after the operator's choice.
                while (true) {
                    if (!IsContinueRunningTask()) {
                        return re;
                    }
                    if (tag) {
                        targetTemperature = (SwitchActionDetectionRange.Upper + delayTargetTemperature) as Temperature;
                        IsShowAscTemperatureArrow = true;
                    } else {
                        targetTemperature = (SwitchActionDetectionRange.Lower - delayTargetTemperature) as Temperature;
                        IsShowDescTemperatureArrow = true;
                    }

                    // An ascending PWM controller only gets its output rate here. The crossing
                    // target is sent after capture ends. Every other case sets target and rate
                    // now, and the point returns Exception if the controller rejects them.
                    if ((isPwmTypeController) && tag) {
                        SetControlTemperatureRate(controllerRate);
                    } else {
                        if (!AutoControlTemperature(targetTemperature, controllerRate)) {
                            return SetPointCalibrationReturnType.Exception;
                        }
                    }

                    // With the DUT as the temperature source, one reading is taken before the
                    // capture loop. Cascade scanning is started and stopped around it.
                    if (CurrentTemperatureDataSource == TemperatureDataSource.DUT) {
                        if (HasReadingCascadeChannelDataInterface()) {
                            readingCascadeSwitch.StartScanSwitchChannels(SwitchCascadeChannelsInfo);
                            ReadDUTSwitchValue(firstCycleFlag);
                            firstCycleFlag = false;
                            readingCascadeSwitch.StopScanSwitchChannels();
                        } else {
                            ReadDUTSwitchValue(firstCycleFlag);
                            firstCycleFlag = false;
                        }
                    }
                    #region Data acquisition

                    // Arms automatic collection and clears the collection panel's countdown and
                    // button state for this pass.
                    EnableAutoCollectData = true;
                    IsAutoCollectDataFinished = false;
                    IsStartCollectDataFinishedCountDown = false;
                    IsCollectionPanelClickOk = false;
                    IsCollectionPanelClickRedo = false;
                    #endregion

                    // Ascending runs keep capturing until the temperature reaches the upper edge,
                    // and descending runs until it falls to the lower edge. In developer mode only
                    // the all-switched break at the bottom ends the loop.
                    while ((tag && SwitchActionDetectionRange.Upper > CurrentTemperature) || 
                        (!tag && SwitchActionDetectionRange.Lower < CurrentTemperature) ||
                        TemperatureCalTaskManager.Instance.IsDeveloperMode
                        ) {

                        if (!IsContinueRunningTask()) {
                            return re;
                        }
                        var waitCount = 0;
                        // Between readings outside the range, the process goes back to
                        // SetTemperature and cascade scanning is paused. Developer mode gives up
                        // after 51 polls of 100 ms, about 5 seconds.
                        while (!SwitchActionDetectionRange.Contains(CurrentTemperature)) {
                            if (TemperatureCalTaskManager.Instance.IsDeveloperMode && waitCount++ > 50) {
                                break;
                            }
                            if (!IsContinueRunningTask()) {
                                return re;
                            }

                            if (CurrentPointCalibrateProcess != SetPointCalibrateProcess.SetTemperature) CurrentPointCalibrateProcess = SetPointCalibrateProcess.SetTemperature;

                            if (HasReadingCascadeChannelDataInterface()) {
                                readingCascadeSwitch.StopScanSwitchChannels();
                            }
                            Thread.Sleep(100);
                        }

                        // Inside the range, the collection panel opens and the process switches to
                        // capturing switch actions.
                        IsOpenDataCollectionPanel = true;
                        if (CurrentPointCalibrateProcess != SetPointCalibrateProcess.CapturingSwitchAction) CurrentPointCalibrateProcess = SetPointCalibrateProcess.CapturingSwitchAction;

                        if (HasReadingCascadeChannelDataInterface()) {
                            readingCascadeSwitch.StartScanSwitchChannels(SwitchCascadeChannelsInfo);
                        }

                        ReadDUTSwitchValue(firstCycleFlag);
                        if (firstCycleFlag) firstCycleFlag = false;

                        // All with an always-true predicate visits every panel. Each calibrating
                        // panel that reports a switch action gets its present temperature as its
                        // switch value. The value is rewritten on every pass while the action is
                        // reported.
                        DUTTestPanelList.All(t => {
                            if (t.IsCalibrating(CurrentSetPoint) && t.IsSwitchAction) {
                                t.SwitchValue.TemperatureValue = t.TemperatureValue;
                            }
                            return true;
                        });

                        // Ends capture once every calibrating panel has switched. With no
                        // calibrating panels both counts are 0, so the loop ends at once.
                        if (DUTTestPanelList.Count(t => t.IsSwitchAction && t.IsCalibrating(CurrentSetPoint)) == DUTTestPanelList.Count(t => t.IsCalibrating(CurrentSetPoint))) {
                            break;
                        }
                    }
                    if (HasReadingCascadeChannelDataInterface()) {
                        readingCascadeSwitch.StopScanSwitchChannels();
                    }
                    // PWM controllers only now receive the crossing target that was held back
                    // during capture.
                    if (isPwmTypeController) AutoControlTemperature(targetTemperature, controllerRate);
                    // Sequence numbers of calibrating panels that never switched. They are listed
                    // to the operator in the dialog below.
                    var unswitchedPanelList = DUTTestPanelList.Where(t => !t.IsSwitchAction && t.IsCalibrating(CurrentSetPoint)).Select(t => t.UUTInfo.BindingSequenceNumber);

                    if (unswitchedPanelList != null && unswitchedPanelList.Count() > 0) {
                        // The dialog starts from the far edge of the range. Continue writes
                        // ncav.Value back to that edge and repeats the pass. For example, an upper
                        // edge changed from 55 to 57 gives a new ascending target of 58.
                        var ncav = new NoElectricContactActionViewModel() {
                            ContentText = string.Join(",", unswitchedPanelList.ToArray()),
                            Value = tag ? SwitchActionDetectionRange.Upper.Value : SwitchActionDetectionRange.Lower.Value,
                            Unit = SwitchActionDetectionRange.Upper.Unit.Display,
                            IsAsc = tag
                        };

                        var result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), ncav, new ACalMessageBoxButton() {
                            Content = LanguageHelper.Instance.GetString("LANG_BUTTON_CONTINUE"),
                            ClickResult = MessageBoxResult.Yes,
                            IsDefault = true,
                            Visibility = Visibility.Visible
                        }, new ACalMessageBoxButton() {
                            Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NEXTPOINT"),
                            ClickResult = MessageBoxResult.No,
                            IsDefault = false,
                            Visibility = Visibility.Visible
                        }, new ACalMessageBoxButton() {
                            Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"),
                            ClickResult = MessageBoxResult.Cancel,
                            IsDefault = false,
                            Visibility = Visibility.Visible
                        }, MessageBoxResult.Yes);

                        // Continue keeps the unswitched panels in the point and runs the
                        // drive-and-capture pass again with the edge from the dialog.
                        if (result == MessageBoxResult.Yes) {
                            // Fine adjustment setting to control the lower limit temperature
                            if (tag) SwitchActionDetectionRange.Upper.Value = ncav.Value;
                            else SwitchActionDetectionRange.Lower.Value = ncav.Value;

                            if (firstCycleFlag) firstCycleFlag = false;
                            continue;
                        }else if(result == MessageBoxResult.No) {
                            // Next point refreshes the point and task status, saves whatever was
                            // captured, and reports Save whatever the save returned.
                            RefreshCalPointStatus(false);
                            RefreshCalTaskStatus();
                            var editResult = SaveOnePointData();
                            return SetPointCalibrationReturnType.Save;
                        }else {
                            // Stop, or any other dialog result, ends the point without saving.
                            return SetPointCalibrationReturnType.Stop;
                        }
                    } else {
                        break;
                    }
                }
                // Reached only when every calibrating panel switched, or no calibrating panel
                // remained. The save result becomes the return value.
                re = SaveOnePointData();

                AddCalProcessInfo(CalProcessStateType.Finished, "", true);

            } catch (Exception ex) {
                // A thread abort is not logged. The point returns the value re held when the
                // exception occurred.
                if (!(ex is ThreadAbortException))
                    Cal2Logger.Instance.Exception(ex);

            } finally {
                // Runs on every exit, including the early returns. It closes the collection panel,
                // clears the collection flags and stops cascade scanning.
                IsOpenDataCollectionPanel = false;
                EnableAutoCollectData = false;
                IsStartCollectDataFinishedCountDown = false;
                IsCollectionPanelClickOk = false;
                IsCollectionPanelClickRedo = false;
                if (HasReadingCascadeChannelDataInterface()) readingCascadeSwitch.StopScanSwitchChannels();
                
            }

            return re;
		}
        /// <summary>
        /// Heating and timing
        /// </summary>
        private void WaitHeatComplete(GeneralTemperatureTaskCalPointInfo point, Temperature autoTargetTemperature) {
            // Waits a fixed delay, then waits until the data collector reports stable, then counts
            // down heat preservation. All three waits end early when the task is stopped.
            PointCalDelayBeginTime = DateTime.Now;
            // The delay before stability is judged comes from the fluctuation minutes through
            // DelayMinutesBeforeJudegBalance.
            DelayMinutesBeforeJudgeBalance = DelayMinutesBeforeJudegBalance(CurrentCalibrationParameter.FluctuateMinutes);

            while (DateTime.Now - PointCalDelayBeginTime < TimeSpan.FromMinutes(DelayMinutesBeforeJudgeBalance)) {
                if (!IsContinueRunningTask()) {
                    return;
                }
                Thread.Sleep(100);
            }
            // Stability is read from dataCollector, which StopDataCollector stops once this method
            // finishes.
            while (!dataCollector.IsStable) {
                if (!IsContinueRunningTask()) {
                    return;
                }
                Thread.Sleep(100);
            }

            AddCalProcessInfo(CalProcessStateType.TemperatureFieldStable, "", true);

            CurrentPointCalibrateProcess = SetPointCalibrateProcess.HeatPreservationTime;
            bool isFinishedHeatPreservation = false;

            //Start time
            var startTime = DateTime.Now;

            //Start the heating and temperature process, test panel status display heating timing
            var previousTime = DateTime.Now;
            // From here the loop ends when the countdown reaches zero or the task stops. It also
            // ends at once if heat preservation is disabled.
            AddCalProcessInfo(CalProcessStateType.TemperatureKeeping, "", true);
            while (!isFinishedHeatPreservation) {
                if (!IsContinueRunningTask()) {
                    break;
                }
                //Control target temperature to stabilize, open countdown
                Util.DispatcherSleeper.Sleep(0.9);
                // Only the HeatPreservationTime state is evaluated. In any other state the loop
                // keeps waiting until the task stops.
                switch(CurrentPointCalibrateProcess) {
                    case SetPointCalibrateProcess.HeatPreservationTime: {
                            DrawUpDownLineBeforeCalibrating();
                            //Only when the incubation is checked
                            if (CurrentCalibrationParameter.EnableHeatPreservation) {
                                // HeatPreservationCountdown is not decremented here. This method
                                // only reads it to decide when the hold is finished.
                                if (HeatPreservationCountdown <= TimeSpan.Zero) {
                                    isFinishedHeatPreservation = true;
                                }

                                // While the field is unstable, 30 s is added to the hold about
                                // every 5 s. Twenty unstable seconds therefore add about two
                                // minutes.
                                if (!dataCollector.IsStable) {
                                    if (DateTime.Now - previousTime >= TimeSpan.FromSeconds(5)) {
                                        HeatPreservationExpandTimeSpan += TimeSpan.FromSeconds(30);
                                        previousTime = DateTime.Now;
                                        AddHeatExpandTimeSpanCalProcessInfo();
                                    }
                                }

                            } else {
                                //Incubation is cancelled and not required
                                isFinishedHeatPreservation = true;
                            }

                        }
                        break;
                    default:
                        break;

                }
            }


            // Runs after completion or a stop. It turns off the state timer, stops the data
            // collector and removes the upper and lower mark lines on the UI thread.
            EnabledStateTime = false;
            StopDataCollector();
            DispatcherInvoke(() => {
                RemoveMarkLine(upMarkLineName);
                RemoveMarkLine(bottomMarkLineName);
            });
        }

        /// <summary>
        /// Manual control point point calibration flow
        /// </summary>
        /// <param name="point">Calibration point</param>
        protected virtual SetPointCalibrationReturnType ManualSwitchPointCalibrationProcess(GeneralTemperatureTaskCalPointInfo point) {
            // Logs the start of contact calibration for the point's temperature in the general
            // process history.
            AddProcessInfo(CreateGeneralProcessInfo(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_SWITCHCALIBRATION"),
                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STARTELECTRICALCONTACTCALIBRATION"), GetTemperatureString(point.BindingCalPointTemperature))), false);
            var re = SetPointCalibrationReturnType.None;
            CollectDataButtonVisibility = Visibility.Collapsed;
            // The acquisition limit comes from the task's calibration settings.
            MaxNumberOfSwitchDataAcquistion = CalibrationTask.CalSetting.NumberOfSwitchDataAcquistion;

            var readingCascadeSwitch = WorkingMultiChannelTemperatureCollector.CommInstance as IReadingCascadeChannelTemperatureSwitchValue;

            // These flags are changed on the dispatcher thread. Each run restarts at cycle 1,
            // detecting the ascending value, with capture off until the operator enables it.
            DispatcherInvoke(() => {
                // Reset the set operation manual point calibration parameters
                EnabledManualCaptureSwitchAction = false;
                IsDetectingAscSwitchValue = true;
                CurrentSwtichCycleIndex = 1;
            
            });

            var switchPoint = point as TemperatureSwitchCalPointInfo;

            CurrentPointCalibrateProcess = SetPointCalibrateProcess.Initialize;

            InitTestPanelPointCalParameter(point);

            AddCalProcessInfo(CalProcessStateType.Start, "", true);

            if (HasReadingCascadeChannelDataInterface()) {
                GetCascadeBoxChannelsInfo();
                readingCascadeSwitch.SetChannelsProfile(SwitchCascadeChannelsInfo);
            }
            //Mark the set point line
            DispatcherInvoke(() => {
                AddMarkLine(setValueLineName, point.BindingCalPointTemperature.Value,
                    point.BindingCalPointTemperature.ToString(), targetSetPointLineBrush);
            });

            if (IsLockSharingDeviceWhenReadingReference()) {
                while (!LockSharingDevice()) {
                    if (!IsContinueRunningTask()) {
                        return re;
                    }
                    Thread.Sleep(100);
                }
            }
            IsShowTemperatureControllerPanel = true;
            CurrentPointCalibrateProcess = SetPointCalibrateProcess.SetTemperature;

            // Repeats until every calibrating panel holds both switch values in every collection
            // entry. The flags are reset on each pass, so the first reading of a pass is flagged
            // again.
            while (true) {
                bool isStartCapture = false;
                bool firstCycleFlag = true;
                if (!IsContinueRunningTask()) {
                    return re;
                }
                if (CurrentTemperatureDataSource == TemperatureDataSource.DUT) {
                    if (HasReadingCascadeChannelDataInterface()) {
                        readingCascadeSwitch.StartScanSwitchChannels(SwitchCascadeChannelsInfo);
                        ReadDUTSwitchValue(firstCycleFlag);
                        firstCycleFlag = false;
                        readingCascadeSwitch.StopScanSwitchChannels();
                    } else {
                        ReadDUTSwitchValue(firstCycleFlag);
                        firstCycleFlag = false;
                    }
                }
                // Capture runs only while the operator keeps it enabled. It also turns itself off
                // once every calibrating panel has switched.
                while (EnabledManualCaptureSwitchAction) {
                    if (!IsContinueRunningTask()) {
                        return re;
                    }
                    isStartCapture = true;
                    if (CurrentPointCalibrateProcess != SetPointCalibrateProcess.CapturingSwitchAction) CurrentPointCalibrateProcess = SetPointCalibrateProcess.CapturingSwitchAction;
                     
                    if (HasReadingCascadeChannelDataInterface()) {
                        readingCascadeSwitch.StartScanSwitchChannels(SwitchCascadeChannelsInfo);
                    }

                    ReadDUTSwitchValue(firstCycleFlag);
                    if (firstCycleFlag) firstCycleFlag = false;    

                    DUTTestPanelList.All(t => {
                        if (t.IsCalibrating(CurrentSetPoint) &&
                            t.IsSwitchAction) {
                            // The entry for the current cycle (CurrentSwtichCycleIndex is 1-based)
                            // receives the ascending or descending value, depending on which one
                            // the operator is detecting.
                            var data = t.CollectDataList[CurrentSwtichCycleIndex - 1] as CollectionDataSwitch;
                            if(IsDetectingAscSwitchValue)
                                data.AscSwitchValue = t.TemperatureValue;
                            else
                                data.DescSwitchValue = t.TemperatureValue;
                            // Direction and group index are synced to the manual selection, and
                            // the manual save flags are raised around SaveOnePointData. The point
                            // is saved once for each switched panel on every capture pass.
                            IsAscCalibration = IsDetectingAscSwitchValue;
                            CurrentGroupIndex = CurrentSwtichCycleIndex;

                            EnableManualCollectData = true;
                            IsSaveManualCollectData = true;
                            SaveOnePointData();
                            EnableManualCollectData = false;
                            IsSaveManualCollectData = false;
                        }
                        return true;
                    });

                    if (DUTTestPanelList.Count(t => t.IsSwitchAction && t.IsCalibrating(CurrentSetPoint)) == 
                        DUTTestPanelList.Count(t => t.IsCalibrating(CurrentSetPoint))) {
                        // Turns capture off on the dispatcher thread, which also stops the outer
                        // loop from entering capture again until the operator re-enables it.
                        DispatcherInvoke(() => EnabledManualCaptureSwitchAction = false);
                        break;
                    }
                }

                #region Cycle end condition
                // Any calibrating panel with a null or empty ascending or descending value in any
                // entry keeps the point open. Panels that are not calibrating are ignored.
                bool isFinishCalibration = true;
                DUTTestPanelList.All(t => {
                    if (t.IsCalibrating(CurrentSetPoint) &&
                        t.CollectDataList.Any(t2 => (t2 as CollectionDataSwitch).AscSwitchValue == null ||
                                ((t2 as CollectionDataSwitch).AscSwitchValue).IsEmpty() ||
                                (t2 as CollectionDataSwitch).DescSwitchValue == null ||
                                (t2 as CollectionDataSwitch).DescSwitchValue.IsEmpty())) {
                        isFinishCalibration = false;
                    }
                    return true;
                });
                if (isFinishCalibration) {
                    break;
                }

                // After a capture pass the state returns to SetTemperature so the operator can
                // move to the next direction or cycle.
                if (isStartCapture)
                    CurrentPointCalibrateProcess = SetPointCalibrateProcess.SetTemperature;
                #endregion
            }
            DispatcherInvoke(() => EnabledManualCaptureSwitchAction = false);

            // The final save uses group 1 with the manual save flags raised. Its result is
            // returned.
            CurrentGroupIndex = 1;
            EnableManualCollectData = true;
            IsSaveManualCollectData = true;
            re = SaveOnePointData();
            EnableManualCollectData = false;
            IsSaveManualCollectData = false;
            
            // Clears both direction flags on every test group of the point once the manual run has
            // saved.
            foreach(var tg in switchPoint.TestGroupProgress){
                //Set false all whether to modify the current calibration point
                tg.EnabledAsc = false;
                tg.EnabledDesc = false;
            }
            return re;
		}
		


		/// <summary>
		/// Obtain automatic read test line cold CJC temperature value of the point calibration, the timing of access needs to allow its own strategy
		/// </summary>
		protected virtual void GetCJCTemperatureOfPointCalibrationProcess() {
            // When the device share strategy is enabled, this method never reads CJC values.
            if (CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.EnabledDeviceShareStrategy) return;
            // Auto-measure reads the external CJC channel at intervals. Otherwise the fixed
            // cold-end temperature from the profile is used.
            if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure) {
                // Without a required, configured channel there is nothing to read, and
                // CoolendTemperature is left unchanged.
                if (!CoolTestDataPanel.IsNeedConfigChannel || CoolTestDataPanel.ChannelInfo == null) return;

                //Enter the calibration or control cooling temperature, and the incubation process to get data if there is a check to read the internal temperature of test piece, use the Test Channel shall prevail
                if (CurrentPointCalibrateProcess != SetPointCalibrateProcess.CollectingData &&
                    CurrentPointCalibrateProcess != SetPointCalibrateProcess.ForceCollectingData) {

                    //The interval collected if more temperature calibration procedure or process incubated to get data
                    double intervalSeconds = 30;            
                    // The heat-preservation or pre-calibration interval from the cold-end profile
                    // is divided by 1000 and used as seconds. The default of 30 is always
                    // overwritten.
                    if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.HeatPreservationTime) {
                        intervalSeconds = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.CollectIntervalOfHeatPreservation / 1000;
                    } else {
                        intervalSeconds = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.CollectIntervalBeforeCalibration / 1000;
                    }
                    
                    //The first time obtain the temperature or certain time interval to read the cold test line temperature
                    if (isFirstCollectCJCTemperature ||
                        (DateTime.Now - LastCollectCJCTime > TimeSpan.FromSeconds(intervalSeconds))) {
                        // If the shared device cannot be locked, the timestamp is not updated, so
                        // the next call tries again.
                        if (LockSharingDevice()) {
                            if (!IsTaskRunning()) {
                                return;
                            }
                            // The device is unlocked right after the read. A stop detected after
                            // the read returns before the timestamp is recorded.
                            ReadExternalCJCTemperature();
                            UnLockCurrentPointSharingDevice();
                            if (!IsTaskRunning()) {
                                return;
                            }
                            LastCollectCJCTime = DateTime.Now;
                            if (isFirstCollectCJCTemperature) isFirstCollectCJCTemperature = false;
                        }
                    }
                }
            } else {
                // A fixed cold-end temperature replaces any measured value on every call.
                CoolendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
            }
        }
        /// <summary>
        /// Empty by default. Derived view models override it to act after a point's calibration
        /// finishes.
        /// </summary>
        public virtual void OnOnePointCalibrationCompleted() {
        }
	}
}
