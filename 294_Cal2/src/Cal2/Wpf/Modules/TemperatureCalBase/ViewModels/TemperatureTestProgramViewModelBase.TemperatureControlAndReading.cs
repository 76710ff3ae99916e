/*
 * Drives the calibration's temperature controller and reads channels of a shared multi-channel
 * temperature collector and multimeter for a temperature calibration view model. Controller
 * commands go through the task entry that TemperatureCalTaskManager.Instance.BlendTaskDictionary
 * holds for WorkingTemperatureController, and developer mode skips them. A channel read first
 * switches the shared device to the channel, retrying and then asking the operator, and then reads
 * data with nested retry loops. When outlier processing is on, each reading can be checked against
 * the set point to decide on a rescan. Multimeter setup closes all multiplex channels, pauses,
 * sets the gear and caches it on the sharing device, so an unchanged gear is skipped on the next
 * call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;

using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// Returns true without touching hardware in developer mode, and also when no controller is
        /// available, after the operator is told to set the target by hand. Otherwise it returns
        /// whatever CustomControlTemperature reports. It returns false for an empty slew rate or
        /// when the running task should no longer continue.
        /// </summary>
        protected virtual bool AutoControlTemperature(Temperature t, PhysicalQuantity slewrate)
        {
            // In developer mode only the bound properties change, so the display shows the
            // requested target and rate while no device is commanded.
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
            {
                IsControllingTemperature = true;
                ControllerSetTemperature = t;
                ControlTemperatureRate = slewrate;
                return true;
            }

            if (IsExistAvailableTempController)
            {
                // An empty slew rate is rejected before any device call is made.
                if (slewrate.IsEmpty()) return false;

                // The loop repeats only after a caught TemperatureControllerSetPressureException:
                // while the status is Stopping, or after a timeout the operator did not answer
                // with No. A successful call returns at once.
                for (; ; )
                {
                    // This exit is checked only while IsRunning is true. When the program is not
                    // running, the control call is always attempted.
                    if (IsRunning && !IsContinueRunningTask())
                    {
                        return false;
                    }

                    try
                    {
                        bool result = false;

                        // Locking _TemperatureControllerLock keeps this controller call from
                        // overlapping with other code that locks the same object.
                        lock(_TemperatureControllerLock)
                        {
                            // slewrate is cast with as, so a quantity that is not a Temperature
                            // reaches CustomControlTemperature as null. This view model is passed
                            // in as the caller.
                            result = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController]
                                .CustomControlTemperature(t, slewrate as Temperature, this);
                        }

                        return result;
                    }
                    catch (TemperatureControllerSetPressureException ex)
                    {
                        // While stopping, the exception is swallowed and the next pass re-checks
                        // the continue condition at the top of the loop.
                        if (ProgramStatus == TemperatureTestProgramStatus.Stopping)
                            continue;

                        // On a timeout the operator is asked whether to retry. No throws
                        // UserException to abort, and any other answer loops and sends the command
                        // again.
                        if (ex.ExceptionType == TemperatureControllerSetPressureException.TemperatureControlExceptionType.TimeOutException)
                        {
                            MessageBoxResult isContinueRetryControl = MessageBoxResult.None;
                            var info = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROL_TEMPERATURE_ERRORRETRY");
                            isContinueRetryControl = ShowModalQuestion(info);
                            if (isContinueRetryControl == MessageBoxResult.No)
                            {
                                throw new UserException();
                            }
                        }
                        else
                        {
                            // Any other failure type shows the exception message after the
                            // localized reason prefix and aborts with MachineException.
                            ShowModalError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROL_TEMPERATURE_ERRORREASON") + ex.Message);
                            throw new MachineException();
                        }
                    }
                }
            }
            else
            {
                // With no available controller, the operator sees the target temperature and must
                // set it manually. This path counts as success.
                ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_CONTROL_MANUALLY")
                    + string.Format("：{0}", t.ToString()));

                return true;
            }
        }

        /// <summary>
        /// True only when a controller is available, WorkingTemperatureController is not null and
        /// its communication instance implements ITemperatureSlewratePWM.
        /// </summary>
        private bool IsPWMTypeTemperatureController()
        {
            return IsExistAvailableTempController
                && WorkingTemperatureController != null
                && WorkingTemperatureController.CommInstance is ITemperatureSlewratePWM;
        }

        /// <summary>
        /// Sends the rate currently held in ControlTemperatureRate again.
        /// </summary>
        protected void SetControlTemperatureRate()
        {
            SetControlTemperatureRate(ControlTemperatureRate);
        }

        /// <summary>
        /// Sends the slew rate in the form the controller accepts. PWM controllers get the raw
        /// rate.Value, and value-type controllers get the rate cast to Temperature. A controller
        /// implementing neither interface receives nothing.
        /// </summary>
        protected void SetControlTemperatureRate(PhysicalQuantity rate)
        {
            // Returns early only when both the controller lacks communication capability and no
            // controller is available. If either condition holds, the method continues.
            if (!HasCommunicationCapability(WorkingTemperatureController)
                && !IsExistAvailableTempController)
                return;

            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
                return;

            // The controller instance is taken from the task entry's own
            // WorkingTemperatureController, not read directly from this view model's device.
            var targetTemperatureController = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController]
                .WorkingTemperatureController.CommInstance as ITemperatureController;

            // PWM is tested first, so a controller implementing both slew-rate interfaces always
            // gets the PWM form.
            if (targetTemperatureController is ITemperatureSlewratePWM)
            {
                TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController]
                            .SetSlewratePWM(rate.Value);
            }
            else if (targetTemperatureController is ITemperatureSlewrateValue)
            {
                TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController]
                            .SetSlewrateValue(rate as Temperature);
            }
        }

        /// <summary>
        /// Writes the current set point's control deviation, stability band, stability duration and
        /// control method to the controller. Returns false only when the write still fails after
        /// retries. Skipped cases (developer mode, no communication, or a controller that cannot
        /// write these settings) return true.
        /// </summary>
        protected bool SetCurrentSetPointControlParameter()
        {
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode || !HasCommunicationCapability(WorkingTemperatureController))
                return true;

            var targetTemperatureController = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController]
                .WorkingTemperatureController.CommInstance as ITemperatureController;

            if (targetTemperatureController.CanWriteControllingTemperature)
            {
                Selbera.Comm.Data.Common.ControllingTemperatureSettings setting
                    = new Selbera.Comm.Data.Common.ControllingTemperatureSettings();

                // The control parameters are looked up by the calibration temperature bound to the
                // current set point.
                var controlParamter = CalibrationTask.CalSetting.GetParameter(CurrentSetPoint.BindingCalPointTemperature);

                setting.Unit = CalibrationTask.CalSetting.SetPointUnit;
                setting.ControlDeviation = controlParamter.AllowableControlDeviation.ToXmasValue();

                // Stability is half the fluctuation limit in the same unit. For example, a limit
                // of 0.2 °C gives a stability of 0.1 °C.
                var stability = new Temperature(controlParamter.ControlFluctuationLimits.Value / 2, controlParamter.ControlFluctuationLimits.Unit);
                setting.Stability = stability.ToXmasValue();

                // The cast truncates fractional minutes, so 2.5 minutes is sent as 2.
                setting.StabilityDurationTime = (int)controlParamter.FluctuateMinutes;
                // Internal is the default, and it is replaced by External only when
                // IsExternalControlMethod is set.
                setting.ControlMethod = Selbera.Comm.Data.Common.ControllingTemperatureMethod.Internal;

                if (IsExternalControlMethod)
                {
                    setting.ControlMethod = Selbera.Comm.Data.Common.ControllingTemperatureMethod.External;
                }

                bool status = false;
                int tryCount = 0;

                // At most four writes are made. After the fourth failure tryCount is 4, which is
                // greater than 3, and the loop breaks. Every attempt before that, including a
                // successful one, is followed by a 300 ms pause.
                do
                {
                    status = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController]
                                .SetControllingTemperatureSettings(setting);

                    tryCount++;
                    if (tryCount > 3)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(300);
                } while (!status);

                // Reached after four failed writes. The operator is shown a localized error and
                // the caller gets false.
                if (!status)
                {
                    ShowModalResxError("LANG_MODULE_TESTCENTER_CONTROL_PARAMETER_WRITE_FAILED");

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Configures filtering on the channel, switches the shared collector to it, then reads
        /// with retries and an optional outlier check. Returns null for null arguments, when the
        /// operator stops, when collection is being stopped or when the task should not continue.
        /// Otherwise it returns the last reading, which can still be null or flagged with
        /// IsExistException.
        /// </summary>
        public virtual DataAcquisitionChannelData ReadingMultiCollectorData(ISolutionDevice collector, DataAcquisitionChannelInfoBase channelInfo)
        {
            if (collector == null || channelInfo == null) return null;

            // Software filtering applies only to non-switch gears when the profile enables it.
            // Otherwise the channel is read once, unfiltered.
            if (!(channelInfo.Gear is SwitchMeasuringGear)
                && CurrentSetPoint.SubscribedTestSolution.DataCollectProfile != null
                && CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.EnableSoftFilter)
            {
                channelInfo.DataFilterMethod = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.FilteringMethod;
                channelInfo.Times = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DataCollectTimes;
            }
            else
            {
                channelInfo.DataFilterMethod = DataCollectorFilteringMethod.None;
                channelInfo.Times = 1;
            }

            // The profile's reading delay and current-reversal delay are copied onto the channel
            // info for the device to use.
            channelInfo.ChannelReadingDealy = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy;

            channelInfo.CompensateInterval = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.DelayOfReversingCurrent;

            // The collector must be registered with SharingDeviceManager, otherwise an
            // ApplicationException is thrown.
            var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiChannelTemperatureCollector);
            if (sharingDevice == null)
                throw new ApplicationException("Not found WorkingMultiChannelTemperatureCollector");
            else
            {
                // Matches the channel by Description to a DUT panel calibrating at the current set
                // point, or to the standard panel. The match decides which outlier check runs and
                // how failures are labelled.
                var targetDUTTestPanel = DUTTestPanelList.FirstOrDefault(
                    t => t.IsNeedConfigChannel && t.IsCalibrating(CurrentSetPoint) && t.ChannelInfo != null && t.ChannelInfo.Description == channelInfo.Description );

                var targetStandardTestPanel = StandardTestDataPanel.IsNeedConfigChannel
                                              && StandardTestDataPanel.ChannelInfo!=null 
                                              && StandardTestDataPanel.ChannelInfo.Description == channelInfo.Description
                    ? StandardTestDataPanel : null;

                // Compared before scanning. If the device last used a different channel, the
                // reading delay is applied before the first read.
                bool isReScanChannel = sharingDevice.CurrentChannelInfo != channelInfo;

                var tryCount = 0;

                // Each failed scan increments tryCount. On the fourth failure the operator
                // chooses: Retry resets the counter and scans again, and Stop calls
                // StopCalibration and returns null. A correct response leaves the loop.
                while (true)
                {
                    Device.Base.CommResponse resp = sharingDevice.ScanChannelOfMultiTemperatureCollector(channelInfo);
                    AddCalibrateProcessLog(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SCANTARGETCHANNEL"), channelInfo.Description));

                    if (resp == null || !resp.IsCorrect)
                    {
                        if ((++tryCount) > 3)
                        {
                            MessageBoxResult result = MessageBoxResult.None;
                            // resp may be null here, so the error code and trace data use
                            // null-conditional access and format as empty text.
                            string conent = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_UNABLETOSWITCHCHANNEL"), channelInfo.Description)
                                            + "\r\n" + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_ERRORCODE"), resp?.ErrorCode)
                                            + "\r\n" + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_ERRORMSG"), resp?.TraceData);
                            // The first button is hidden, leaving Retry (OK, default) and Stop
                            // (Cancel).
                            result = ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED_SWITCHCHANNEL"),
                            conent,
                                new ACalMessageBoxButton { Visibility = Visibility.Collapsed },
                                new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"), ClickResult = MessageBoxResult.OK, IsDefault = true },
                                new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STOP"), ClickResult = MessageBoxResult.Cancel, IsDefault = false});

                            if (result == MessageBoxResult.OK)
                            {
                                tryCount = 0;
                                continue;
                            }
                            else
                            {
                                StopCalibration(false, true, false);
                                return null;
                            }
                        }

                    }
                    else
                    {
                        break;
                    }

                    // Reached only after a failed scan that has not exhausted its retries. A stop
                    // request ends the read with null instead of scanning again.
                    if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.StopCollectingData)
                        return null;
                }

                DataAcquisitionChannelData result_data = null;
                int tryGetCount = 0;
                bool needReScan = false;

                // Three read attempts when outlier processing is off, otherwise
                // RetryDataCollectTimes. Because the loop is do-while, a value of 0 or 1 still
                // gives exactly one attempt. With 3, attempts run at tryGetCount 0, 1 and 2.
                int wholeTryCount = !CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.EnableOutliersProcessing ? 3 :
                    CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.RetryDataCollectTimes;

                do
                {
                    needReScan = false;

                    // From the second attempt on, the channel is rescanned on the multi-channel
                    // instrument before reading again.
                    if (tryGetCount > 0)
                    {
                        if (WorkingMultiChannelTemperatureCollector.CommInstance is IReadingMultiChannelData)
                        {
                            var unitsOfMultiChannelInstrument = WorkingMultiChannelTemperatureCollector.CommInstance as IReadingMultiChannelData;
                            unitsOfMultiChannelInstrument.ReScanChannel(channelInfo);
                        }
                    }

                    // The profile's reading delay is applied on retries, after a channel switch,
                    // or whenever isAppliedChannelReadingDelay is set.
                    if (tryGetCount > 0 || isReScanChannel || isAppliedChannelReadingDelay)
                    {
                        System.Threading.Thread.Sleep(CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                    }

                    sharingDevice.DelayOfMultiTemperatureCollector(channelInfo);

                    // analysis starts as a fresh instance so its contents can be joined below. A
                    // collector that does not implement IReadingMultiChannelData leaves
                    // result_data null, and the attempt counts as failed.
                    var analysis = new DataAcquistionChannelDataAnalysis();
                    if (collector is IReadingMultiChannelData)
                    {
                        int tryCountOfGet = 0;
                        // Up to three GetChannelData calls, pausing 500 ms after each null result.
                        // A stop or end-of-task check returns null immediately, even when data was
                        // just read.
                        do
                        {

                            result_data = (collector as IReadingMultiChannelData).GetChannelData(channelInfo, out analysis);

                            if (!IsContinueRunningTask())
                                return null;

                            if (CurrentPointCalibrateProcess == SetPointCalibrateProcess.StopCollectingData)
                                return null;

                            if (result_data == null)
                                System.Threading.Thread.Sleep(500);
                        } while (result_data == null && (++tryCountOfGet) < 3);
                    }

                    var commContent = string.Join(" | ", analysis.ResultContents);
                    // A null reading always forces a rescan. A non-null reading is checked only
                    // during automatic one-cycle collection with outlier processing on and neither
                    // forced nor stopped collection.
                    if (result_data == null)
                    {
                        needReScan = true;
                    }
                    else if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.EnableOutliersProcessing
                        && ProgramStatus == TemperatureTestProgramStatus.CollectingData
                        && CurrentPointCalibrateProcess != SetPointCalibrateProcess.ForceCollectingData
                        && CurrentPointCalibrateProcess != SetPointCalibrateProcess.StopCollectingData
                        && IsAutoCollectingOneCycleData)
                    {
                        // A matching DUT panel takes precedence over the standard panel. The DUT
                        // check returns false unless overridden.
                        if (targetDUTTestPanel != null)
                        {
                            needReScan = IsNeedRetryMeasureDUTPanel(result_data, channelInfo, targetDUTTestPanel);
                        }
                        else if (targetStandardTestPanel != null)
                        {
                            needReScan = IsNeedRetryMeasureSTDPanel(result_data, channelInfo, targetStandardTestPanel);
                        }

                        // A rejected reading is flagged, and if the attempts run out it is
                        // returned with that flag still set.
                        if (needReScan)
                            result_data.IsExistException = true;
                    }

                    // Each failed attempt is logged with the current cycle, the one-based attempt
                    // number, the analysis description and the communication contents. The label
                    // is the DUT's sequence number, or the LANG_PROFILE_PRESSUREREFERENCE text
                    // when no DUT panel matched.
                    if (needReScan)
                    {
                        AddReScanChannelCalProcessInfo(
                            string.Format("{0}：{1}", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_CURRENT")+ LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLLECTIONTIMES_SHORT"), CurrentCycle)
                            + System.Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_EXISTCOLLECTIONEXCEPTION"),
                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TRYCOLLECTDATAFAIL"), channelInfo.Description, tryGetCount + 1),
                            analysis.Description,
                            commContent,
                            channelInfo.Description, targetDUTTestPanel == null ? LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE") : targetDUTTestPanel.UUTInfo.BindingSequenceNumber
                        );
                    }

                } while (needReScan && (++tryGetCount) < wholeTryCount);

                return result_data;
            }
        }

        /// <summary>
        /// Reads every channel in one GetReferencesData call, with up to three outer attempts of up
        /// to three calls each and a 500 ms pause after a null result. Each failed outer attempt
        /// logs one communication error per channel. Returns null for null arguments, when the task
        /// should stop, or when all attempts fail.
        /// </summary>
        public virtual List<DataAcquisitionChannelData> ParallelReadingMultiChannelData(ISolutionDevice collector, List<DataAcquisitionChannelInfoBase> channelInfos)
        {
            if (collector == null || channelInfos == null) return null;

            var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiChannelTemperatureCollector);
            if (sharingDevice == null)
                throw new ApplicationException("Not found WorkingMultiChannelTemperatureCollector");

            List<DataAcquisitionChannelData> result_datas = null;
            int wholeTryCount = 0;
            bool needReScan = false;

            do
            {
                needReScan = false;

                var analysis = new DataAcquistionChannelDataAnalysis();
                // Collectors not implementing IReadingMultiChannelData skip the read, leave
                // result_datas null and use up an outer attempt.
                if (collector is IReadingMultiChannelData)
                {
                    int tryCountOfGet = 0;
                    do
                    {
                        result_datas = (collector as IParallelReadingMultiChannelData).GetReferencesData(channelInfos, out analysis);

                        if (!IsContinueRunningTask())
                            return null;

                        if (result_datas == null)
                            System.Threading.Thread.Sleep(500);
                    } while (result_datas == null && (++tryCountOfGet) < 3);
                }

                var commContent = string.Join(" | ", analysis.ResultContents);
                if (result_datas == null)
                {
                    // One error entry is added for each channel, numbered wholeTryCount + 1, and
                    // passed to AddProcessInfo with false.
                    channelInfos.ForEach(t => AddProcessInfo(CreateCommErrorProcessInfo(
                            t.Description + LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_COLLECTIONFAILED"),
                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TRYCOLLECTDATAFAIL"), t.Description, wholeTryCount + 1),
                            analysis.Description,
                            commContent,
                            t.Description,
                            LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE")
                        ), false));

                    needReScan = true;
                }

            } while (needReScan && (++wholeTryCount) < 3);

            return result_datas;
        }

        /// <summary>
        /// By default a DUT reading never needs re-measuring. Derived view models can override
        /// this.
        /// </summary>
        protected virtual bool IsNeedRetryMeasureDUTPanel(DataAcquisitionChannelData data, DataAcquisitionChannelInfoBase channelInfo, TemperatureDUTTestPanel dutPanel)
        {
            return false;
        }

        /// <summary>
        /// Does nothing here. Derived view models can override it.
        /// </summary>
        protected virtual void AutoDeterminationExceptionData(Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelData data, TemperatureDUTTestPanel dutPanel)
        {

        }

        /// <summary>
        /// Units whose accuracy uses the level type with an Unknown level take their tolerance from
        /// the last enabled calibration level for the UUT type and subtype. All other units use
        /// UUTInfo.GetTolerance. The result stays TemperatureRange.Empty when no levels can be
        /// loaded.
        /// </summary>
        public TemperatureRange GetDUTToleranceRange(TemperatureDUTTestPanel dutPanel, Temperature temperature)
        {
            var result = TemperatureRange.Empty;

            if (dutPanel.UUTInfo.Accuracy.Type == TemperatureAccuracyType.ACalLevel
                && dutPanel.UUTInfo.Accuracy.Level != null
                && dutPanel.UUTInfo.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.UnKnown.LevelID)
            {
                // The enabled levels are loaded once and stored on UUTInfo, so later calls reuse
                // them.
                if (dutPanel.UUTInfo.CalibrationLevels == null)
                    dutPanel.UUTInfo.CalibrationLevels = TemperatureUUTCalibrationLevelDAO.GetEnableData(dutPanel.UUTInfo.UUTType, dutPanel.UUTInfo.SubUUTType);

                if (dutPanel.UUTInfo.CalibrationLevels != null)
                {
                    var expressionParameter = new TemperatureToleranceExpressionParameter();
                    expressionParameter.SetPoint = temperature;
                    expressionParameter.Range = dutPanel.UUTInfo.MeasureRange;
                    expressionParameter.ToleranceUnit = temperature.Unit ;

                    // The last entry in the level list supplies the tolerance expression,
                    // evaluated with the set point, measure range and set point unit.
                    var tor = dutPanel.UUTInfo.CalibrationLevels.LastOrDefault().GetTemperatureTolerance(temperature);

                    result = tor.GetTemperatureToleranceRange(expressionParameter);
                }
            }
            else
            {
                result = dutPanel.UUTInfo.GetTolerance(temperature);
            }

            return result;
        }

        /// <summary>
        /// Converts the raw standard reading to a reference temperature and asks for a retry when
        /// it is off the set point by more than AllowableControlDeviation. With a set point of 100
        /// and a deviation of 0.5, a reading of 100.3 is kept and 100.7 is retried. A null panel or
        /// any exception returns false, and a panel that is neither TC nor RTD returns true.
        /// </summary>
        protected virtual bool IsNeedRetryMeasureSTDPanel(DataAcquisitionChannelData data, DataAcquisitionChannelInfoBase channelInfo, StandardDeviceTestPanel stdPanel)
        {
            try
            {
                if (stdPanel != null)
                {
                    var technicalIndicator = stdPanel.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    Temperature referenceTemperature = null;

                    if (stdPanel.IsTC)
                    {
                        // The cold-junction temperature defaults to the CJC value carried by the
                        // reading.
                        Temperature coldendTemperature = data.CJCTemperature;

                        // With a cold-end channel configured, the senior model chooses by the
                        // channel's CJC type: External uses the measured CoolendTemperature, Fixed
                        // uses the profile value, and any other type keeps the reading. Without
                        // the senior model, the measured value is used only when auto-measure is
                        // on and the inner cold end is off, otherwise the fixed value.
                        if (CoolTestDataPanel.IsNeedConfigChannel)
                        {
                            if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.IsSeniorCJCConfigModel)
                            {
                                if (stdPanel.ChannelInfo.ChannelProfile.SelectedCJCType.ID == CJCModeType.External.ID)
                                {
                                    coldendTemperature = CoolendTemperature;
                                }
                                else if (stdPanel.ChannelInfo.ChannelProfile.SelectedCJCType.ID == CJCModeType.Fixed.ID)
                                {
                                    coldendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                                }
                            }
                            else
                            {
                                if (CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.EnableInnerCoolend)
                                {
                                    coldendTemperature = CoolendTemperature;
                                }
                                else
                                {
                                    coldendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                                }
                            }
                        }
                        else
                        {
                            // Without a cold-end channel, the fixed value replaces the reading
                            // only when the data has no CJC value and auto-measure is off.
                            if (data.CJCTemperature == null && !CurrentSetPoint.SubscribedTestSolution.CoolendProfile.AutoMeasure)
                            {
                                coldendTemperature = CurrentSetPoint.SubscribedTestSolution.CoolendProfile.FixedCoolTemperature;
                            }
                        }

                        referenceTemperature = TSensorConverterHelper.GetReferenceSensorTemperature(technicalIndicator, data.ChannelData,
                                coldendTemperature,
                                CurrentSetPoint.BindingCalPointTemperature.Unit);
                    }
                    else if (stdPanel.IsRTD)
                    {
                        // RTD conversion needs no cold-junction temperature.
                        referenceTemperature = TSensorConverterHelper.GetReferenceSensorTemperature(technicalIndicator, data.ChannelData,
                                CurrentSetPoint.BindingCalPointTemperature.Unit);
                    }

                    if (referenceTemperature != null && Math.Abs((referenceTemperature - CurrentSetPoint.BindingCalPointTemperature).Value) <= CurrentCalibrationParameter.AllowableControlDeviation.Value)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
            catch
            {
                // A failed conversion never triggers a re-measurement, because the exception
                // yields false.
                return false;
            }
        }

        /// <summary>
        /// Acts only when device sharing is enabled and this view model holds the sharing lock. Up
        /// to three stop commands are sent, ending at the first that returns true. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        public virtual void StopSimpleDAQScan()
        {
            if (!_EnabledDeviceSharingMode || !IsLockingSharingDevice())
                return;

            if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
            {
                if (WorkingMultiChannelTemperatureCollector.CommInstance is ISimpleDAQ)
                {
                    try
                    {
                        var retryStopCount = 0;

                        do
                        {
                            if ((WorkingMultiChannelTemperatureCollector.CommInstance as ISimpleDAQ)
                                .StopSimpleDAQScan())
                            {
                                break;
                            }

                        } while (++retryStopCount < 3);
                    }
                    catch (Exception e)
                    {
                        Cal2Logger.Instance.Exception(e);
                    }
                }
            }
        }

        /// <summary>
        /// Multi-channel multimeters are configured from the full channel info, all others from the
        /// channel's gear alone.
        /// </summary>
        public bool SetMultimeterMeasuringGear(DataAcquisitionChannelInfoBase channelInfo)
        {
            if (WorkingMultimeter.CommInstance is IMultimeterWithMultiChannel)
            {
                return SetMultimeterMeasuringGearByChannelInfo(channelInfo);
            }
            else
            {
                return SetMultimeterMeasuringGear(channelInfo.Gear);
            }
        }

        /// <summary>
        /// Returns false for multimeters without multi-channel support. When the cached channel
        /// info is unchanged, it only calls SetMultimeterChanne1 and returns that result. Otherwise
        /// it closes all multiplex channels, waits 100 ms, sets the gear, caches the channel info
        /// on success and waits 100 ms more.
        /// </summary>
        public bool SetMultimeterMeasuringGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            bool result = false;

            if (!(WorkingMultimeter.CommInstance is IMultimeterWithMultiChannel)) { return false; }

            if (!IsCurrMultimeterMeasuringChannelInfoChanged(channelInfo))
                return (WorkingMultimeter.CommInstance as IMultimeterWithMultiChannel).SetMultimeterChanne1();

            MultiplexCloseAllChannels();
            System.Threading.Thread.Sleep(100);

            result = (WorkingMultimeter.CommInstance as IMultimeterWithMultiChannel).SetMeasureGearByChannelInfo(channelInfo);

            if (result)
            {
                var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultimeter);
                // Caching only on success means a failed write is attempted again on the next
                // call.
                if (sharingDevice != null)
                    sharingDevice.CurrMultimeterMeasuringChannelInfo = channelInfo;
            }

            System.Threading.Thread.Sleep(100);

            return result;
        }

        /// <summary>
        /// Returns false only when both the instrument and its sharing device are found and the
        /// cached channel info gives the same gear. A missing sharing device therefore always
        /// forces reconfiguration.
        /// </summary>
        private bool IsCurrMultimeterMeasuringChannelInfoChanged(DataAcquisitionChannelInfoBase channelInfo)
        {
            var instrument = WorkingMultimeter.CommInstance as IMultimeterWithMultiChannel;
            var device = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultimeter);

            if (instrument != null && device != null)
            {
                if (instrument.IsSameMeasureGearByChannelInfo(device.CurrMultimeterMeasuringChannelInfo, channelInfo)) return false;

                // The current is set to its initial direction only when the measuring item
                // changes or nothing is cached yet, and only on a switch that supports commutation
                // for this multimeter.
                // This check has a side effect even though its name reads as a query.
                var additionalCommunicateDevice = WorkingMultiplexChannelSwitch?.CommInstance as ICurrentCommutation;

                if (additionalCommunicateDevice != null
                    && additionalCommunicateDevice.IsSupportCurrentCommutationCommand
                    && additionalCommunicateDevice.IsCompatibleWithSpecifiedMultimeter(WorkingMultimeter.CommInstance)
                    )
                {
                    if (device.CurrMultimeterMeasuringChannelInfo == null
                        || device.CurrMultimeterMeasuringChannelInfo.MeasuringItem != channelInfo.MeasuringItem
                        )
                    {
                        (WorkingMultiplexChannelSwitch.CommInstance
                            as ICurrentCommutation)
                                .CurrentCommunicate(DirectionOfCurrent.Positive);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true without device calls when IsCurrMeasuringGearChanged reports no change.
        /// Otherwise it runs the same close, wait, set, cache and wait sequence, caching the gear
        /// itself.
        /// </summary>
        public bool SetMultimeterMeasuringGear(MeasuringGearBase measuringGear)
        {
            bool result = false;

            if (!IsCurrMeasuringGearChanged(measuringGear)) return true;

            MultiplexCloseAllChannels();
            System.Threading.Thread.Sleep(100);

            result = (WorkingMultimeter.CommInstance as IMultimeter).SetMeasureGear(measuringGear);

            if (result)
            {
                var sharingDevice = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultimeter);
                if (sharingDevice != null)
                    sharingDevice.CurrMeasuringGear = measuringGear;
            }

            System.Threading.Thread.Sleep(100);

            return result;
        }

        /// <summary>
        /// Returns true whenever the multimeter implements IDataAcquisitionRate, after calling
        /// SetPresentRate. Otherwise it makes no call and returns false.
        /// </summary>
        public bool SetMultimeterMeasuringRate(DataAcquisitionRate rate)
        {
            bool result = false;

            if (WorkingMultimeter.CommInstance is IDataAcquisitionRate)
            {
                (WorkingMultimeter.CommInstance as IDataAcquisitionRate).SetPresentRate(rate);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Multi-channel multimeters are set from the standard panel's channel info. Others go
        /// through the overload that takes the panel's Reference.
        /// </summary>
        public bool SetReferenceMeasuringGear(StandardDeviceTestPanel stdTestPanel)
        {
            if (WorkingMultimeter.CommInstance is IMultimeterWithMultiChannel)
            {
                return SetMultimeterMeasuringGearByChannelInfo(stdTestPanel.ChannelInfo);
            }
            else
            {
                return SetReferenceMeasuringGear(stdTestPanel.Reference);
            }
        }
    }
}
