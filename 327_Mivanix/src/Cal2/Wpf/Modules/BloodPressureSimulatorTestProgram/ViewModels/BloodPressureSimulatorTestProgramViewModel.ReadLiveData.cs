/*
 * Polls the working reference, the high-speed acquisition module and the pressure controller in a
 * loop until the program status becomes Finished, Stopping or Stopped. Each reading is converted
 * into the calibration range unit and published to RealReferencePressure, RealControllerValue and
 * the first test panel's reference display. When a waveform flag is set, the batch of timestamped
 * samples from fast reading is charted on the UI dispatcher, written to CSV and used for
 * amplitude, repeatability and pulse-rate work. A second loop copies the reference onto every
 * panel, or makes up values in test mode. Smaller helpers set up charts and writers, leave fast
 * reading mode, check for a communicating module, and build panels from stored records.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
 
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
 
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.MetrologyBase.Electricity;
using Cal2.Exceptions;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess.DataClass;
using System.Windows.Controls;
using System.Windows;
using Cal2.Wpf.Modules.TestProgramBase;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    /// <summary>
    ///     BP综合仪程序视图模型
    /// </summary>
    public partial class BloodPressureSimulatorTestProgramViewModel
        : PressureTestProgramBaseViewModel
    {


        #region 标称值调试的相关方法

        /// <summary>
        /// 初始脉率误差波形曲线
        /// </summary>
        /// <param name="index">第几个血压界面</param>
        public void InitPulsRateErrorChart(int index)
        {
            // Chart setup is sent through DispatcherInvoke, while InitWriter runs directly on the
            // calling thread for each panel; index picks which blood-pressure view both belong to.
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
            {
                DispatcherInvoke(() => uutPanel.InitPulseRateErrorChart(index));
                uutPanel.InitWriter(index, BloodPressureSimulatorItemType.PulseRateError, false);
            }
        }

        /// <summary>
        /// 初始化气密性试验项压力曲线
        /// </summary>
        public void InitPressureChartOfAirTightnessTestItem()
        {
            // Same pattern as the pulse-rate setup, but the writer for the air-tightness item is
            // always opened with index 0.
            foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
            {
                DispatcherInvoke(() => uutPanel.InitPressureChartOfAirTightnessTestItem());
                uutPanel.InitWriter(0, BloodPressureSimulatorItemType.AirTightness, false);
            }
        }

        /// <summary>
        /// A long-running polling loop. It returns when the status leaves the running states, on
        /// ThreadAbortException or UserException, or after an acquisition-module read that finds a
        /// stop was requested. Each pass waits, reads one or more devices, and then refreshes the
        /// first panel's reference value.
        /// </summary>
        public override void ReadReferenceLiveData()
        {
            // Reset to an empty list at the start of each reading cycle. Only the fast reading branch
            // replaces it, so the waveform steps below work on the batch read in this cycle.
            var tmpReferencePressureData = new List<PressureWithTimestamp>();
            // Wait passed to DispatcherSleeper.Sleep on each pass while fast reading mode is on,
            // against 0.1 otherwise, so fast mode polls less often and takes in a whole batch per
            // call.
            var fastReadingInterval = 0.5;
            PressureRange range = PressureRange.Empty;
            // Outside adjustment, the profile's range sets the unit that every reading is
            // converted to. During adjustment, or with no profile, the first panel's instrument
            // range is used, which requires that panel's UUTInfo to be a
            // BloodPressureSimulatorInfo.
            if (!IsStartAdjustment && CalibrationProfile != null)
                range = CalibrationProfile.Range;
            else
                range = (UUTTestPanels[0].UUTInfo as BloodPressureSimulatorInfo).Range;
            // Only the first panel receives charts, CSV rows and the reference display from this
            // loop, whatever the number of panels.
            var dutTestPanel = UUTTestPanels[0] as BloodPressureSimulatorTestPanelViewModel;
            // The status is read again on every pass, so a stop takes effect after the current
            // pass's wait and read.
            while ((ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping) && ProgramStatus != TestProgramStatus.Stopped)
            {
                // While fast reading is being set up, the pass does no read and no wait and goes
                // straight back to the status check.
                if (IsFastReadingConfiging)
                {

                }
                else if (WorkingReference == null || WorkingReference.CommInstance.IsVirtualed)
                {
                    // With no reference device, or a virtual one, there is nothing to read, so the
                    // loop idles in 0.2 steps until one is available or the program stops.
                    DispatcherSleeper.Sleep(0.2);
                    continue;
                }
                else
                {
                    if (!IsFastReadingMode)
                        DispatcherSleeper.Sleep(0.1);
                    else
                        DispatcherSleeper.Sleep(fastReadingInterval);

                    // The range is fixed before the loop, so an empty range makes every pass skip
                    // reading; without it there is no target unit for the conversions below.
                    if (range.IsEmpty())
                    {
                        continue;
                    }

                    try
                    {
                        // Filled by whichever branch reads the controller; it stays null in test
                        // mode on the acquisition-module path, which then clears
                        // RealControllerValue.
                        PressureControllerMeasureValue pcmv = null;

                        // In the calibration-control function the reference comes from the
                        // high-speed acquisition module. Otherwise it comes from the pressure
                        // controller or from the separate reference gauge.
                        if (IsCalibrationControlFunction)
                        {
                            // This path cannot run without a real acquisition module, so the pass
                            // idles for 0.2 and retries.
                            if (WorkingDynamicPressureHighSpeedAcquisitionModule == null || WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.IsVirtualed)
                            {
                                DispatcherSleeper.Sleep(0.2);
                                continue;
                            }

                            DateTime st = DateTime.Now;
                            // Reset for this pass so that a batch read earlier is never charted or
                            // saved twice.
                            tmpReferencePressureData = new List<PressureWithTimestamp>();

                            if (!SystemTestDevice.IsTestMode)
                            {
                                // Without fast mode a single pressure is read; with fast mode the
                                // batch of samples gathered by the module is fetched.
                                if (!IsFastReadingMode)
                                {

                                    // The gauge interface is looked for first on the communication
                                    // instance and then on its host device. If neither has it,
                                    // RealReferencePressure keeps its previous value.
                                    IPressureGauge presssureGauge = WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance as IPressureGauge;
                                    if (presssureGauge == null)
                                    {
                                        if (WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.HostDevice is IPressureGauge)
                                        {
                                            presssureGauge = WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.HostDevice as IPressureGauge;
                                        }
                                    }
                                    if (presssureGauge != null)
                                    {
                                        Pressure tmpPressure = presssureGauge.GetPressure();
                                        // TransferUnit moves the value from the reading's unit
                                        // into the range unit, so a reading of 1 kPa in a range
                                        // kept in mmHg is stored as about 7.5 mmHg.
                                        RealReferencePressure = new Pressure(UnitConverter.TransferUnit(tmpPressure.P, tmpPressure.Unit, range.Unit), range.Unit.Name);
                                    }
                                }
                                else
                                {
                                    // Same lookup as above, first on the communication instance
                                    // and then on its host device, but for the fast-reading
                                    // interface.
                                    IFastReadingPressure fastPressureGauge = WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance as IFastReadingPressure;

                                    if (fastPressureGauge == null)
                                    {
                                        if (WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.HostDevice is IFastReadingPressure)
                                        {
                                            fastPressureGauge = WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.HostDevice as IFastReadingPressure;
                                        }
                                    }

                                    if (fastPressureGauge != null)
                                    {
                                        // The batch can come back null or empty; both are checked
                                        // before any use.
                                        tmpReferencePressureData = fastPressureGauge.GetUnreadingPressureWithTimestamp();
                                    }

                                    if (tmpReferencePressureData != null && tmpReferencePressureData.Count > 0)
                                    {
                                        // The last element of the batch becomes the current
                                        // reference value; the earlier samples only feed the
                                        // waveform, stability and CSV steps below.
                                        Pressure tmpPressure = tmpReferencePressureData[tmpReferencePressureData.Count - 1].PressureData;
                                        RealReferencePressure = new Pressure(UnitConverter.TransferUnit(tmpPressure.P, tmpPressure.Unit, range.Unit), range.Unit.Name);
                                    }
                                }
                            }
                            else
                            {

                                // In test mode a reading is made up from the current set point,
                                // else the exercise set point, else 0 kPa, plus a random offset
                                // under 0.01, rounded to 4 places. For example, set point 10 with
                                // NextDouble 0.37 gives 10.0037. The batch stays empty, so no
                                // waveform step runs.
                                CalibrationPointInfo currentSettingPoint = new CalibrationPointInfo(new Pressure(0, PressureUnit.kPa.Name));
                                if (CurrentSetPoint != null)
                                {
                                    currentSettingPoint = CurrentSetPoint;
                                }
                                else if (CurrentExerciseSetPoint != null)
                                {
                                    currentSettingPoint = CurrentExerciseSetPoint;
                                }
                                var ran = new Random(DateTime.Now.Millisecond);
                                var currentValue = Math.Round(currentSettingPoint.SetPoint + ran.NextDouble() * 0.01, 4);
                                RealReferencePressure = new Pressure(currentValue, currentSettingPoint.Unit);
                                RealReferencePressure.PressureStringValue = Math.Round(currentValue, 4).ToString();
                            }

                            // Checked again after the read, so a stop requested meanwhile ends the
                            // method before any chart, CSV or controller work for this pass.
                            if (!(ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping) || ProgramStatus == TestProgramStatus.Stopped)
                            {
                                return;
                            }
                            var span = DateTime.Now - st;

                            // Waveform work needs real samples, so it runs only when fast reading
                            // returned a non-empty batch.
                            if (tmpReferencePressureData != null && tmpReferencePressureData.Any())
                            {
                                // For the simulated blood-pressure range, the chart append and the
                                // amplitude calculation run in one dispatcher call. amplist is
                                // filled inside that call and then written to CSV after the raw
                                // batch.
                                if (IsReadingSimulatorBloodPressureWaveFormData)
                                {
                                    var amplist = new List<PressureWithTimestamp>();
                                    DispatcherInvoke(() =>
                                    {
                                        // Errors from charting or the amplitude calculation are
                                        // logged and swallowed here, so the outer loop keeps
                                        // reading.
                                        try
                                        {
                                            //加入曲线界面
                                            dutTestPanel.AppendTmpPoints(tmpReferencePressureData, BloodPressureSimulatorItemType.SimulateBloodPressureRange);
                                            if (IsCalculateAmplitude)
                                                amplist = dutTestPanel.UpdateSimulateBloodPressureRangeAmplitude(tmpReferencePressureData);
                                        }
                                        catch (Exception er)
                                        {
                                            Cal2Logger.Instance.Exception(er);
                                        }

                                    });
                                    if (IsCalculateAmplitude)
                                    {
                                        dutTestPanel.WriteDataToCsv(tmpReferencePressureData);
                                        dutTestPanel.WriteDataToCsv(amplist, true);
                                    }

                                }
                                // Each batch is charted, saved and checked for the end of the
                                // repeatability run. Once the panel reports the end, the flag is
                                // cleared, so later batches are no longer charted or saved for
                                // this item.
                                if (IsReadingPressureRepeatabilityWaveFormData)
                                {
                                    //加入曲线界面
                                    DispatcherInvoke(() =>
                                    {
                                        dutTestPanel.AppendTmpPoints(tmpReferencePressureData, BloodPressureSimulatorItemType.PressureRepeatability);
                                    });
                                    //保存实时数据
                                    dutTestPanel.WriteDataToCsv(tmpReferencePressureData);
                                    //如果三个周期遍历结束，
                                    //BT-102不会主动停止，但是要停止标称值调试的动作
                                    if (dutTestPanel.IsPressureRepeatabilityEnd(tmpReferencePressureData))
                                        IsReadingPressureRepeatabilityWaveFormData = false;
                                }

                                //读取脉率误差波形数据
                                if (IsReadingPulseRateErrorWaveFormData)
                                {
                                    //加入曲线界面
                                    DispatcherInvoke(() =>
                                    {
                                        // Pulse-rate batches are charted, saved and then passed to
                                        // UpdatePulseRateErrorSegment. Unlike repeatability,
                                        // nothing in this block clears the flag, so every later
                                        // batch is processed the same way.
                                        dutTestPanel.AppendTmpPoints(tmpReferencePressureData, BloodPressureSimulatorItemType.PulseRateError);
                                    });
                                    //保存实时数据
                                    dutTestPanel.WriteDataToCsv(tmpReferencePressureData);
                                    //计算脉率误差

                                    dutTestPanel.UpdatePulseRateErrorSegment(tmpReferencePressureData);
                                }

                            }

                            // Raw samples go in with the pressure in the unit the gauge reported,
                            // not the range unit used for RealReferencePressure. In test mode the
                            // batch is empty, so nothing is added.
                            if (controlStabilityCollector != null)
                            {
                                foreach (PressureWithTimestamp pwt in tmpReferencePressureData)
                                    controlStabilityCollector.Add(pwt.PressureData.P, pwt.Timestamp);
                            }

                            // When the reference device is the controller itself, the controller
                            // is read directly on this thread.
                            if (WorkingReference == WorkingPressureController)
                            {
                                if (!SystemTestDevice.IsTestMode)
                                {
                                    pcmv = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                }

                                // An absent or invalid reply clears RealControllerValue but leaves
                                // the reference from the acquisition module in place.
                                if (pcmv == null || !pcmv.ValidateReceiveIOData())
                                {
                                    RealControllerValue = null;
                                }
                                else
                                {
                                    // The current pressure is rewritten in the range unit before
                                    // the value is published, so consumers of RealControllerValue
                                    // see range units.
                                    pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, range.Unit), range.Unit.Name);
                                    RealControllerValue = pcmv;
                                    PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Control;
                                    // The measure state is true only for Standby_Measure; the
                                    // control state is tested only against Control.
                                    PressureControllerMeasureState = pcmv.ControlMode == PressureControlMode.Standby_Measure;
                                }
                            }
                            else
                            {
                                // With a separate controller, its read is queued on the
                                // application dispatcher with BeginInvoke, and this thread waits
                                // on the queued operation.
                                if (!SystemTestDevice.IsTestMode)
                                {
                                    DispatcherOperation controllerTask = null;
                                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        controllerTask = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            pcmv = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();

                                            if (pcmv == null || !pcmv.ValidateReceiveIOData())
                                            {
                                                RealControllerValue = null;
                                            }
                                            else
                                            {
                                                pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, range.Unit), range.Unit.Name);
                                                RealControllerValue = pcmv;
                                                PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Control;
                                                PressureControllerMeasureState = pcmv.ControlMode == PressureControlMode.Standby_Measure;
                                            }
                                        }));
                                    }

                                    if (controllerTask != null)
                                    {
                                        // Polls the queued read every 20 ms. On the sixth check,
                                        // after about 100 ms of sleeping, Abort is requested on
                                        // every pass. The loop leaves once the status is Completed
                                        // or Aborted; Abort only cancels an operation that is
                                        // still pending, so a read already running is waited out.
                                        int waitTime = 0;
                                        while (true)
                                        {
                                            if (++waitTime > 5)
                                            {
                                                controllerTask.Abort();
                                            }

                                            if (controllerTask.Status == DispatcherOperationStatus.Completed || controllerTask.Status == DispatcherOperationStatus.Aborted)
                                            {
                                                break;
                                            }
                                            Thread.Sleep(20);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Outside the calibration-control function, the controller reading
                            // drives the reference when the controller is the reference device.
                            if (WorkingReference == WorkingPressureController)
                            {
                                if (!SystemTestDevice.IsTestMode)
                                {
                                    pcmv = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                }
                                else
                                {
                                    // Test mode makes up a controller reply: the set point plus an
                                    // offset under 0.1. Once testPointCount was already 200 or
                                    // more before its increment, isReachedTime becomes true, and
                                    // on counts divisible by 4 the offset shrinks below 0.0001.
                                    // For example, set point 50 with NextDouble 0.25 gives 50.0000
                                    // on such a count.
                                    if (CurrentSetPoint != null || CurrentExerciseSetPoint != null)
                                    {
                                        CalibrationPointInfo currentSettingPoint = CurrentSetPoint != null ? CurrentSetPoint : CurrentExerciseSetPoint;
                                        var ran = new Random(DateTime.Now.Millisecond);
                                        var currentValue = Math.Round(currentSettingPoint.SetPoint + ran.NextDouble() * 0.1, 4);

                                        bool isReachedTime = false;
                                        if (testPointCount++ < 200)
                                        {
                                            isReachedTime = false;
                                        }
                                        else
                                        {
                                            isReachedTime = true;
                                        }
                                        if (isReachedTime)
                                        {
                                            if (testPointCount % 4 == 0)
                                            {
                                                currentValue = Math.Round(currentSettingPoint.SetPoint + ran.NextDouble() * 0.0001, 4);
                                            }
                                        }
                                        // Built with the set point as target, the made-up value as
                                        // current pressure, isReachedTime and Control mode, so the
                                        // rest of the code sees it like a real device reply.
                                        pcmv = new PressureControllerMeasureValue(
                                            new Pressure(currentSettingPoint.SetPoint, currentSettingPoint.Unit),
                                            new Pressure(currentValue, currentSettingPoint.Unit) { PressureStringValue = currentValue.ToString() },
                                            null,
                                            null,
                                            isReachedTime,
                                            PressureControlMode.Control,
                                            false,
                                            false);
                                    }
                                }

                                // With no valid reply both values are cleared and the pass ends
                                // early. This skips the air-tightness point and the panel refresh,
                                // so the panel keeps its last display.
                                if (pcmv == null || !pcmv.ValidateReceiveIOData())
                                {
                                    RealControllerValue = null;
                                    RealReferencePressure = Pressure.Empty;
                                    continue;
                                }
                                else
                                {
                                    pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, range.Unit), range.Unit.Name);
                                    RealControllerValue = pcmv;
                                    // Here the reference is the controller's converted current
                                    // pressure, and BalanceInstance, when present, is fed that
                                    // value each pass.
                                    RealReferencePressure = RealControllerValue.CurrentPressure;
                                    if (BalanceInstance != null)
                                        BalanceInstance.Add(RealReferencePressure.P);
                                    PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Control;
                                    PressureControllerMeasureState = pcmv.ControlMode == PressureControlMode.Standby_Measure;
                                }
                            }
                            else
                            {
                                // With a separate gauge, the controller read is queued on the
                                // dispatcher first, then the gauge is read on this thread, so both
                                // reads overlap before the wait below.
                                if (!SystemTestDevice.IsTestMode)
                                {
                                    DispatcherOperation controllerTask = null;
                                    if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        controllerTask = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            pcmv = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                            if (pcmv == null || !pcmv.ValidateReceiveIOData())
                                            {
                                                RealControllerValue = null;
                                                RealReferencePressure = Pressure.Empty;
                                            }
                                            else
                                            {
                                                pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, range.Unit), range.Unit.Name);
                                                RealControllerValue = pcmv;
                                                PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Control;
                                                PressureControllerMeasureState = pcmv.ControlMode == PressureControlMode.Standby_Measure;
                                            }
                                        }));
                                    }

                                    // Unlike the acquisition-module path, there is no host-device
                                    // fallback here; the reference instance itself must implement
                                    // IPressureGauge.
                                    var tmpValue = (WorkingReference.CommInstance as IPressureGauge).GetPressure();
                                    RealReferencePressure = new Pressure(UnitConverter.TransferUnit(tmpValue.P, tmpValue.Unit, range.Unit), range.Unit.Name);
                                    if (BalanceInstance != null)
                                        BalanceInstance.Add(RealReferencePressure.P);


                                    if (controllerTask != null)
                                    {
                                        int waitTime = 0;
                                        while (true)
                                        {
                                            if (++waitTime > 5)
                                            {
                                                controllerTask.Abort();
                                            }

                                            if (controllerTask.Status == DispatcherOperationStatus.Completed || controllerTask.Status == DispatcherOperationStatus.Aborted)
                                            {
                                                break;
                                            }
                                            Thread.Sleep(20);
                                        }
                                    }
                                }
                                else
                                {
                                    // Test mode builds only a made-up reference pressure, using
                                    // the same formula as the acquisition-module path;
                                    // RealControllerValue is left unchanged.
                                    CalibrationPointInfo currentSettingPoint = new CalibrationPointInfo(new Pressure(0, PressureUnit.kPa.Name));
                                    if (CurrentSetPoint != null)
                                    {
                                        currentSettingPoint = CurrentSetPoint;
                                    }
                                    else if (CurrentExerciseSetPoint != null)
                                    {
                                        currentSettingPoint = CurrentExerciseSetPoint;
                                    }
                                    var ran = new Random(DateTime.Now.Millisecond);
                                    var currentValue = Math.Round(currentSettingPoint.SetPoint + ran.NextDouble() * 0.01, 4);
                                    RealReferencePressure = new Pressure(currentValue, currentSettingPoint.Unit);
                                    RealReferencePressure.PressureStringValue = Math.Round(currentValue, 4).ToString();
                                }
                            }
                            //气密性
                            if (IsReadingLiveDataOfAirTightnessTestItem)
                            {
                                // One point per pass is taken from the already-converted reference
                                // and stamped with the current time. It is charted whenever
                                // reading is on and written to CSV only when saving is also on.
                                var pressure = new PressureWithTimestamp
                                {
                                    PressureData = RealReferencePressure,
                                    Timestamp = DateTime.Now
                                };
                                //加入曲线界面
                                DispatcherInvoke(() =>
                                {
                                    dutTestPanel.AppendTmpPoints(new List<PressureWithTimestamp> { pressure }, BloodPressureSimulatorItemType.AirTightness);
                                });

                                if (IsSavingLiveDataOfAirTightnessTestItem)
                                    //保存实时数据
                                    dutTestPanel.WriteDataToCsv(new List<PressureWithTimestamp>() { pressure });
                            }
                        }

                        if (dutTestPanel != null)
                        {
                            if (RealReferencePressure != null && !RealReferencePressure.IsEmpty())
                            {
                                // The number of display decimals follows the device that supplied
                                // the reference: the acquisition module in the control function,
                                // otherwise the pressure reference.
                                int decimalDigit = IsCalibrationControlFunction ? DynamicPressureHighSpeedAcquisitionModuleDigitDecimals : PressureReferenceDigitDecimals;
                                dutTestPanel.RefValue = DecimalDigitsRound.RoundDouble(RealReferencePressure.P, decimalDigit);
                                // The text form is updated only for a number; a NaN result leaves
                                // the previous RefValueString in place.
                                if (!double.IsNaN(dutTestPanel.RefValue))
                                    dutTestPanel.RefValueString = DecimalDigitsRound.Round(dutTestPanel.RefValue, decimalDigit);

                                dutTestPanel.RefUnitString = RealReferencePressure.Unit.Name;
                            }
                            else
                            {
                                // A null or empty reference clears the display to NaN and blank
                                // strings, so no stale value stays visible.
                                dutTestPanel.RefValue = Double.NaN;
                                dutTestPanel.RefValueString = "";
                                dutTestPanel.RefUnitString = "";
                            }
                        }


                    }
                    catch (ThreadAbortException)
                    {
                        // Thread abort ends the loop at once, without logging.
                        return;
                    }
                    catch (UserException)
                    {
                        // A UserException also ends the loop, without logging or prompting.
                        return;
                    }
                    catch (Exception er)
                    {
                        // Other errors count only while the program is still running. They are
                        // logged, and if the reference device has gone offline the user is asked
                        // to retry or stop.
                        if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                        {
                            Cal2Logger.Instance.Exception(er);
                            // While the reference is still online, the error is only logged and
                            // the loop goes on to its next pass.
                            if (WorkingReference.CommInstance != null && !WorkingReference.CommInstance.Online)
                            {
                                MessageBoxResult result = MessageBoxResult.None;
                                DispatcherInvoke(new Action(() =>
                                {
                                    var caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                    var content = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEDISCONNECTEDRRETRY"), WorkingReference.DeviceModel);
                                    var yesButton = new ACalMessageBoxButton()
                                    {
                                        Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"),
                                        ClickResult = MessageBoxResult.Yes
                                    };
                                    var cancelButton = new ACalMessageBoxButton()
                                    {
                                        Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"),
                                        ClickResult = MessageBoxResult.Cancel,
                                        IsDefault = true
                                    };
                                    List<ACalMessageBoxButton> buttons = new List<ACalMessageBoxButton>() { yesButton, cancelButton };
                                    // Cancel is passed as the default result, matching the stop
                                    // button's IsDefault.
                                    result = ACalMessageBox.ShowQuestion(caption, content, buttons, MessageBoxResult.Cancel, 0);
                                }));

                                // Retry simply lets the loop run again. Every other result,
                                // including the default, stops the calibration through
                                // StopCalibration(false).
                                switch (result)
                                {
                                    case MessageBoxResult.Yes:
                                        break;
                                    case MessageBoxResult.No:
                                    case MessageBoxResult.Cancel:
                                    default:
                                        StopCalibration(false);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs under fastReadingLock, so concurrent callers turn fast mode off only once. The flag
        /// is cleared before the device call, which moves ReadReferenceLiveData to its
        /// single-reading path on its next pass.
        /// </summary>
        private void CloseFastReading()
        {
            lock (fastReadingLock)
            {
                if (IsFastReadingMode)
                {
                    IsFastReadingMode = false;
                    // The interface is looked up on the communication instance first and then on
                    // its host; without either, only the flag is changed.
                    IFastReadingPressure fastPressureGauge = WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance as IFastReadingPressure;
                    if (fastPressureGauge == null)
                    {
                        if (WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.HostDevice is IFastReadingPressure)
                        {
                            fastPressureGauge = WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.HostDevice as IFastReadingPressure;
                        }
                    }
                    if (fastPressureGauge != null)
                    {
                        fastPressureGauge.SetFastReadingMode(false, PressureUnit.kPa);
                    }
                }
            }
        }

        private bool IsCommuncationReference()
        {
            // Returns false and shows a message on the UI thread when the acquisition module is
            // missing, has no communication instance, or is virtual; otherwise returns true.
            if (WorkingDynamicPressureHighSpeedAcquisitionModule == null || WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance == null || WorkingDynamicPressureHighSpeedAcquisitionModule.CommInstance.IsVirtualed)
            {
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_SOLUTIONDEVICE_NOSUPPORTREFERENCENOCOMMFUNC");
                }));
                return false;
            }

            return true;
        }
        #endregion


        #region  Override
        /// <summary>
        /// 读取被校仪表实时数据
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Polls every 100 ms until the program stops; panels are only touched while a set
            // point is active.
            while ((ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping) && ProgramStatus != TestProgramStatus.Stopped)
            {
                Thread.Sleep(100);
                try
                {
                    if (CurrentSetPoint != null)
                    {
                        // A missing or virtual reference ends this loop for good, in test mode as
                        // well, instead of waiting for one.
                        if (WorkingReference == null || WorkingReference.CommInstance == null || WorkingReference.CommInstance.IsVirtualed) return;
                        foreach (BloodPressureSimulatorTestPanelViewModel uutPanel in UUTTestPanels)
                        {
                            // Test mode gives each panel a made-up instrument value: the set point
                            // plus an offset under 0.01, formatted by the panel's RoundUUTValue.
                            if (SystemTestDevice.IsTestMode)
                            {
                                var r = new Random(DateTime.Now.Millisecond);
                                var curValue = Math.Round(CurrentSetPoint.SetPoint + r.NextDouble() * 0.01, 4);
                                uutPanel.UUTValue = curValue;
                                uutPanel.UUTValueString = uutPanel.RoundUUTValue(curValue);
                            }
                            else

                            {
                                // Outside test mode, the panel's reference display gets one more
                                // decimal than the digit count derived from its instrument's
                                // resolution. If that count is 1, the value is rounded and shown
                                // with the F2 format.
                                int decimalDigit = DecimalDigitsRound.GetDataDigits((uutPanel.UUTInfo as BloodPressureSimulatorInfo).Resolution);
                                uutPanel.RefValue = DecimalDigitsRound.RoundDouble(RealReferencePressure.P, decimalDigit + 1);
                                if (!double.IsNaN(uutPanel.RefValue))
                                    uutPanel.RefValueString = uutPanel.RefValue.ToString(string.Format("F{0}", decimalDigit + 1));
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception er)
                {
                    // Errors are logged only while the program is running, and the loop then
                    // carries on.
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(er);
                    }
                }
            }
        }


        protected override void OpenDataInputPanel()
        {
            // The base behaviour runs first; the input-panel flag is then set only when the item
            // id matches the string exactly, using case-sensitive string equality.
            base.OpenDataInputPanel();

            //微压静态压力指示误差，开启系统误差界面
            if (CurrentControlTestItem.TestItemID == "StaticPressureIndicationError")
            {
                IsOpenDataInputPanel = true;
            }
        }

        #endregion

        #region Private Methods

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Each panel gets the shared test configuration and this view model as its owner.
            BloodPressureSimulatorTestPanelViewModel uutPanial = new BloodPressureSimulatorTestPanelViewModel(uutInfo, TestConfiguration, this);
            return uutPanial;
        }


        #endregion


        /// <summary>
        /// 创建BP综合仪测试UI面板
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(CalibrationRecord record)
        {
            // The base method builds the panel, which is then treated as the blood-pressure panel
            // type for the steps below.
            BloodPressureSimulatorTestPanelViewModel uutTestPanel = base.CreateUUTTestPanel(record) as BloodPressureSimulatorTestPanelViewModel;

            CalibrationRecord calRecord = null;
            if (record.SourceCalData != null)
            {
                // The record is rebuilt from its source data through the data-access layer. If no
                // source data exists, calRecord stays null and no stored test data is loaded.
                calRecord = CalibrationDataDAO.CreateCalibrationRecord(record.SourceCalData);
            }

            if (calRecord != null && calRecord.SourceCalData.AsFoundData != null &&
               calRecord.SourceCalData.AsFoundData.Length != 0)
            {
                if (calRecord.AsFoundData != null)
                {
                    uutTestPanel.UUTTestData = calRecord.AsFoundData;
                }
            }

            if (calRecord != null && calRecord.SourceCalData.AsLeftData != null &&
                calRecord.SourceCalData.AsLeftData.Length != 0)
            {
                if (calRecord.AsLeftData != null)
                {
                    // As-left data is assigned after as-found data, so when both exist the panel
                    // ends up showing the as-left data.
                    uutTestPanel.UUTTestData = calRecord.AsLeftData;
                }
            }

            if (uutTestPanel.UUTTestData != null)
            {
                // DataMapping runs on whichever data was loaded. Grouped lists are initialised
                // only when that data is a JJF1626_2017_TestData; other types skip that step.
                uutTestPanel.UUTTestData.DataMapping();
                JJF1626_2017_TestData jjf1626Data = uutTestPanel.UUTTestData as JJF1626_2017_TestData;
                jjf1626Data?.InitilizeGroupedTestDataList();
            }
            // CalRecord is assigned even when null, so a panel built without source data carries
            // no record.
            uutTestPanel.CalRecord = calRecord;
            uutTestPanel.InitializeOtherItemTestData();
            // Re-calibration of multiple items is offered only when both a rebuilt record and test
            // data exist on this panel. Each call overwrites the flag with the result for the
            // latest panel built.
            IsShowReCalibrationOfMultipleTestItem = uutTestPanel.CalRecord != null && uutTestPanel.UUTTestData != null;
            return uutTestPanel;
        }
    }
}
