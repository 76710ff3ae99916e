/*
 * Runs a polling loop that keeps reading the working reference device until the test program
 * finishes or stops, converting each reading into the unit of the chosen pressure range. Each pass
 * takes one of three paths. The calibration-control path gathers single, batched or simulated
 * readings and feeds the chart, the min/max tracking, setpoint-reach timing and the stability
 * collector. The other two paths read a controller reference directly, or read a gauge reference
 * while a controller read is queued on the application dispatcher. Batched fast readings go to
 * WriteProcessData, which appends them on a background thread to a CSV file for each test item
 * under a folder for each UUT. Reading failures end the loop or, if the reference is offline, ask
 * the user whether to retry or stop.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Exceptions;
using Cal2.DataAccess;
using Cal2.Wpf.Modules.UUT;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region Method
        /// <summary>
        /// 读取压力校准器的数据
        /// </summary>
        public override void ReadReferenceLiveData()
        {
            // Pause between passes in fast-reading mode. It is also added into the chart spacing
            // estimate on every stability-checking pass, whichever mode is active.
            double sleepSeconds = 0.5D;
            // The range whose unit every reading is converted into. The profile's range is used
            // when not adjusting and a profile exists; otherwise the range comes from the first
            // UUT panel's gauge info.
            PressureRange pressureRange = PressureRange.Empty;
            if (!IsStartAdjustment && CalibrationProfile != null)
                pressureRange = CalibrationProfile.Range;
            else
                pressureRange = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;

            // The process-data folder is per UUT: the controller process-data directory combined
            // with the UUT id. WriteProcessData builds its CSV paths under it, so it must be set
            // before any batch is written.
            string uutId = DUTTestPanel.UUTTestData.ID;
            ProcessDataFolderPath = Path.Combine(Cal2FileSystem.Instance.PRESSURECONTROLLER_CALPROCESSDATAS_DIR, uutId);

            // Unit name of the DUT controller's range, used only to label the setpoint and value
            // column headers in the process-data CSV.
            DUTUnit = ((this.DUTTestPanel.UUTInfo as PressureControllerInfo).Range).Unit.Name;
            
            // The same three stop states are checked again after a reading and before the error
            // handling, so a stop requested mid-pass prevents stale updates and prompts.
            while (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
            {
                // 取数设置过程中中断取数
                if (IsFastReadingConfiging)
                {

                }
                // 如果没有实例,让线程睡眠一阵子
                else if (WorkingReference == null || WorkingReference.CommInstance.IsVirtualed)
                {
                    // 睡0.2秒
                    DispatcherSleeper.Sleep(0.2D);

                    // Passes are skipped until a real, non-virtual reference instance exists,
                    // without touching any displayed values.
                    continue;
                }
                else
                {
                    // 校准器采样过程中发生异常，导致现在的工作实例为null
                    if (!IsFastReadingMode)
                        DispatcherSleeper.Sleep(0.1D);
                    else
                        DispatcherSleeper.Sleep(sleepSeconds);
                    // 没有压力信息的时候，页面元素举出界的时候，不用继续下去
                    if (pressureRange.IsEmpty()) continue;
                    // Each pass is wrapped separately, so one failed reading only ends the loop
                    // for thread aborts or UserException; other errors are logged and the loop
                    // carries on.
                    try
                    {
                        // 读取数据
                        PressureControllerMeasureValue pcmv = null;

                        // Calibration-control passes always end with the continue below, so they
                        // never reach the DUT panel display update at the end of the pass.
                        if (IsCalibrationControlFunction)
                        {
                            // 校准控制功能
                            if (this.tmpReferencePressureList == null)
                                this.tmpReferencePressureList = new List<Pressure>();
                            else
                                this.tmpReferencePressureList.Clear();

                            // Marks when reading started for this pass. The time spent reading is
                            // later spread across the samples to space them on the chart.
                            DateTime loopStartTime = DateTime.Now;

                            // When the system test device is in test mode, a simulated value near
                            // the current setpoint replaces real device I/O.
                            if (SystemTestDevice.IsTestMode == false)
                            {
                                // Normal mode yields exactly one sample per pass, converted to the
                                // range unit before it is stored.
                                if (!IsFastReadingMode)
                                {
                                    // 普通模式取数
                                    Pressure rp = (WorkingReference.CommInstance as IPressureGauge).GetPressure();
                                    this.RealReferencePressure = new Pressure(UnitConverter.TransferUnit(rp.P, rp.Unit, pressureRange.Unit), pressureRange.Unit.Name);
                                    this.tmpReferencePressureList.Add(this.RealReferencePressure);
                                }
                                else
                                {
                                    // 快速取数模式
                                    IFastReadingPressure fastReferenceDevice = WorkingReference.CommInstance as IFastReadingPressure;
                                    // 兼容793要改设备的HostDevice
                                    if (fastReferenceDevice == null)
                                    {
                                        // Fallback when the instance itself has no fast-reading
                                        // interface: its host device is used if it implements it.
                                        // If neither does, the list stays empty and the rest of
                                        // the pass does nothing.
                                        if (WorkingReference.CommInstance.HostDevice is IFastReadingPressure)
                                        {
                                            fastReferenceDevice = WorkingReference.CommInstance.HostDevice as IFastReadingPressure;
                                        }
                                    }

                                    if (fastReferenceDevice != null)
                                    {
                                        // 读数
                                        List<PressureWithTimestamp> pressureDatas = fastReferenceDevice.GetUnreadingPressureWithTimestamp(true);
                                        // The batch replaces the cleared list. Samples are still
                                        // in device units here and are converted below.
                                        this.tmpReferencePressureList = pressureDatas.Select(p => p.PressureData).ToList();
                                        // Only non-empty batches are handed to the background CSV
                                        // writer, so passes with no new samples create no write
                                        // threads.
                                        if (pressureDatas.Count > 0)
                                            this.WriteProcessData(pressureDatas);
                                    }

                                    // 单位换算
                                    if (tmpReferencePressureList != null && tmpReferencePressureList.Count > 0)
                                    {
                                        // The newest sample (last in the batch) becomes the live
                                        // reference value; the whole batch is then rebuilt in the
                                        // range unit.
                                        Pressure rp = tmpReferencePressureList[tmpReferencePressureList.Count - 1];
                                        this.RealReferencePressure = new Pressure(UnitConverter.TransferUnit(rp.P, rp.Unit, pressureRange.Unit), pressureRange.Unit.Name);

                                        List<Pressure> tmpList = new List<Pressure>();
                                        foreach (Pressure item in this.tmpReferencePressureList)
                                        {
                                            // Empty samples are dropped, so the converted list can
                                            // be shorter than the batch that was read.
                                            if (item.IsEmpty())
                                                continue;

                                            Pressure pp1 = new Pressure(UnitConverter.TransferUnit(item.P, item.Unit, pressureRange.Unit), pressureRange.Unit.Name);
                                            tmpList.Add(pp1);
                                        }
                                        tmpReferencePressureList = tmpList;
                                    }
                                }
                            }
                            else
                            {
                                // Simulation falls back to a 0 kPa point when neither a setpoint
                                // nor an exercise setpoint is active. The value is setpoint plus a
                                // random offset in [0, 0.01), rounded to 4 places: setpoint 100
                                // with NextDouble 0.37 gives 100.0037.
                                CalibrationPointInfo cp = new CalibrationPointInfo(new Pressure(0, PressureUnit.kPa.Name));
                                if (this.CurrentSetPoint != null) cp = this.CurrentSetPoint;
                                else if (this.CurrentExerciseSetPoint != null) cp = this.CurrentExerciseSetPoint;
                                // Seeding from the current millisecond means two Random instances
                                // made in the same millisecond produce the same offset.
                                Random random = new Random(DateTime.Now.Millisecond);
                                double value = Math.Round(cp.SetPoint + random.NextDouble() * 0.01, 4);//0.01是随机生成的浮动上限值，用以保证热机过程大于误差最低值
                                this.RealReferencePressure = new Pressure(value, cp.Unit);
                                this.RealReferencePressure.PressureStringValue = Math.Round(value, 4).ToString();

                                this.tmpReferencePressureList.Add(this.RealReferencePressure);
                            }

                            // Status is checked again because reading may have taken long enough
                            // for the program to stop in the meantime.
                            if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
                            {
                                TimeSpan loopElapsedTime = DateTime.Now - loopStartTime;

                                // Stability work needs at least one sample and a non-empty live
                                // value; otherwise the pass ends without chart or timing updates.
                                if (this.tmpReferencePressureList != null && this.tmpReferencePressureList.Count > 0 && !this.RealReferencePressure.IsEmpty())
                                {
                                    if (StartCheckStability)
                                    {
                                        // The control and chart clocks are refreshed once per
                                        // pass, before the samples are walked.
                                        this.DUTControlElapsedTime = DateTime.Now - this.DUTControlStartTime;
                                        TimeSpan yValue = DateTime.Now - this.ChartStartTime.Value;
                                        // Spreads the pass duration evenly over the samples. With
                                        // sleepSeconds 0.5, 0.15 s spent reading and the 0.05
                                        // margin, 0.7 s over 7 samples gives 0.1 s between points.
                                        double interval = (
                                            sleepSeconds
                                            + loopElapsedTime.TotalSeconds
                                            + 0.05
                                            ) / this.tmpReferencePressureList.Count;
                                        List<PointF> chartPoints = new List<PointF>();
                                        for (int i = 0; i < this.tmpReferencePressureList.Count; i++)
                                        {
                                            // Each sample updates the running min/max and the
                                            // chart, and is checked against the setpoint for reach
                                            // timing.
                                            Pressure p = this.tmpReferencePressureList[i];

                                            // 加入压力数据到下一个功能模块用的功能数据器
                                            if (balanceInstance != null)
                                                balanceInstance.Add(this.RealReferencePressure.P);

                                            // 判稳
                                            if (this.CurrentSetPoint.SetPoint < 0)
                                            {//针对负压排序
                                                // For negative setpoints the roles are swapped, so
                                                // Max holds the value farthest below zero. For
                                                // samples -10 then -12, Max ends at -12 and Min at
                                                // -10. NaN means unset, so the first sample
                                                // initialises both.
                                                if (double.IsNaN(this.MaxPressureValue) || p.P < this.MaxPressureValue)
                                                    this.MaxPressureValue = p.P;
                                                if (double.IsNaN(this.MinPressureValue) || p.P > this.MinPressureValue)
                                                    this.MinPressureValue = p.P;
                                            }
                                            else
                                            {
                                                // For zero or positive setpoints this is an ordinary
                                                // running minimum and maximum, initialised by the
                                                // first sample while the values are NaN.
                                                if (double.IsNaN(this.MinPressureValue) || p.P < this.MinPressureValue)
                                                    this.MinPressureValue = p.P;
                                                if (double.IsNaN(this.MaxPressureValue) || p.P > this.MaxPressureValue)
                                                    this.MaxPressureValue = p.P;
                                            }

                                            if (ChartStartTime != null)
                                            {
                                                // The last sample sits at the current chart time and
                                                // earlier samples step back by interval. With yValue
                                                // 30 s, interval 0.1 and 7 samples, i=0 is plotted
                                                // at 29.4 s and i=6 at 30 s.
                                                float xValue = (float)(yValue.TotalSeconds - interval * (this.tmpReferencePressureList.Count - i - 1));
                                                chartPoints.Add(new PointF(xValue, (float)p.P));
                                            }

                                            // 延时计时
                                            if (this.CurrentSetPoint is StepRangeCalbrationPointInfo)
                                            {
                                                // Step-range points measure reach against
                                                // targetPressureValue rather than the point's
                                                // SetPoint. Once the live value is within the test
                                                // data's ToleranceOfReading, the reach time is
                                                // stamped once; nothing here clears the flag again.
                                                if (!IsReachedSetpoint && Math.Abs(targetPressureValue - this.RealReferencePressure.P) < (DUTTestPanel.UUTTestData as Cal2.DomainModel.Calibration.TestData.JJG1107_2015_TestData).ToleranceOfReading)
                                                {
                                                    IsReachedSetpoint = true;
                                                    DelayCollectStartTime = DateTime.Now;
                                                }
                                            }
                                            else
                                            {
                                                // Other points measure reach against the setpoint
                                                // itself. The tolerance comes from the DUT's
                                                // JJG1107_2015_TestData, so the test data must be of
                                                // that type on this path.
                                                if (!IsReachedSetpoint && Math.Abs(this.CurrentSetPoint.SetPoint - this.RealReferencePressure.P) <
                                                    (DUTTestPanel.UUTTestData as Cal2.DomainModel.Calibration.TestData.JJG1107_2015_TestData).ToleranceOfReading)
                                                {
                                                    IsReachedSetpoint = true;
                                                    DelayCollectStartTime = DateTime.Now;
                                                }
                                            }
                                        }

                                        if (ChartStartTime != null && chartPoints.Count > 0)
                                        {
                                            // Points for the whole pass are appended in one call
                                            // on the UI dispatcher, rather than one call per
                                            // sample.
                                            DispatcherInvoke(() =>
                                            {
                                                if (chartInstance != null)
                                                    chartInstance.AppendPoints(ChartLineName, chartPoints);
                                            });
                                        }

                                        // 延时计时
                                        if (IsReachedSetpoint)
                                        {
                                            // Once the setpoint has been reached, the delay clock
                                            // keeps growing on every pass from the stamped reach
                                            // time.
                                            DelayCollectElapsedTime = DateTime.Now - DelayCollectStartTime;
                                        }

                                        // 收集压力值用于计算稳定性
                                        if (StartControlStabilityReadingData)
                                        {
                                            // Every converted sample of the pass feeds the
                                            // stability collector. The max, min and average
                                            // display strings are then rebuilt from the collector,
                                            // rounded and suffixed with the DUT range unit name.
                                            foreach (Pressure p in this.tmpReferencePressureList)
                                                controlStabilityCollector.Add(p.P);

                                            // 钟表开始计时
                                            this.DUTStableElapsedTime = DateTime.Now - this.DUTStableStartTime;
                                            this.StabilityMaxPressureValueString = RoundPressureReferenceData(controlStabilityCollector.Max) + ((this.DUTTestPanel.UUTInfo as PressureControllerInfo).Range).Unit.Name;
                                            this.StabilityMinPressureValueString = RoundPressureReferenceData(controlStabilityCollector.Min) + ((this.DUTTestPanel.UUTInfo as PressureControllerInfo).Range).Unit.Name;
                                            this.StabilityAveragePressureValueString = RoundPressureReferenceData(controlStabilityCollector.Average) + ((this.DUTTestPanel.UUTInfo as PressureControllerInfo).Range).Unit.Name;
                                        }
                                    }
                                }
                            }

                            // 当是控制稳定性以及调零的校准项目情况下，下面数据就无需读取
                            continue;
                        }
                        else
                        {
                            //读取校准器的压力值
                            if (this.WorkingReference == this.WorkingPressureController) //校准器工作实例是一个压力控制器
                            {
                                // When the reference is the pressure controller itself, one
                                // live-data read supplies both the controller state and the
                                // reference pressure.
                                if (SystemTestDevice.IsTestMode == false)
                                    pcmv = (base.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData(); //读取当前压力控制器的压力值等数据
                                else
                                {
                                    // Simulated controller data adds noise in [0, 0.1) to the
                                    // setpoint. Once the counter has passed 200, the value is
                                    // reported as control-stable, and every fourth pass uses noise
                                    // below 0.0001, which rounds back to the setpoint, e.g. 50
                                    // becomes 50.0000. With no setpoint at all, pcmv stays null
                                    // and the pass is dropped below.
                                    if (this.CurrentSetPoint != null || this.CurrentExerciseSetPoint != null)
                                    {
                                        CalibrationPointInfo cp = this.CurrentSetPoint != null ? this.CurrentSetPoint : this.CurrentExerciseSetPoint;
                                        Random random = new Random(DateTime.Now.Millisecond);
                                        double value = Math.Round(cp.SetPoint + random.NextDouble() * 0.1, 4);
                                        bool isControlStable = false;
                                        if (testPointCount++ >= 200)
                                        {
                                            isControlStable = true;
                                        }

                                        if (isControlStable)
                                        {
                                            if (testPointCount % 4 == 0)
                                            {
                                                value = Math.Round(cp.SetPoint + random.NextDouble() * 0.0001, 4);
                                            }
                                        }

                                        pcmv = new PressureControllerMeasureValue(
                                            new Pressure(cp.SetPoint, cp.Unit),
                                            new Pressure(value, cp.Unit) { PressureStringValue = value.ToString() },
                                            null,
                                            null,
                                            isControlStable,
                                            PressureControlMode.Control,
                                            false,
                                            false);
                                    }
                                }

                                // 当读数读到空值时不继续下去
                                if (pcmv == null || !pcmv.ValidateReceiveIOData())
                                {
                                    // A missing or invalid reading clears the live values and
                                    // skips the display update. The DUT panel therefore keeps
                                    // showing the previous reference value.
                                    this.RealControllerValue = null;
                                    this.RealReferencePressure = Pressure.Empty;
                                    continue;
                                }

                                // The current pressure is converted in place to the range unit
                                // before it becomes both the controller value and the reference
                                // pressure.
                                pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, pressureRange.Unit),
                                                                    pressureRange.Unit.Name);

                                this.RealControllerValue = pcmv;

                                this.RealReferencePressure = this.RealControllerValue.CurrentPressure;
                                if (BalanceInstance != null)
                                    BalanceInstance.Add(this.RealReferencePressure.P);

                                this.PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control
                                    || pcmv.ControlMode == PressureControlMode.Control;
                            }
                            else  // 压力校准器工作实例是压力表
                            {
                                if (SystemTestDevice.IsTestMode == false)
                                {
                                    System.Windows.Threading.DispatcherOperation dispatcherOperation = null;
                                    if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                                    {
                                        // With a gauge as reference, the controller is read
                                        // through the application dispatcher asynchronously while
                                        // this thread reads the gauge. Controller results, or
                                        // their clearing on invalid data, are applied inside that
                                        // callback.
                                        dispatcherOperation = Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                          {
                                              pcmv = (base.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData(); //读取当前压力控制器的压力值等数据
                                              if (pcmv == null || !pcmv.ValidateReceiveIOData())
                                              {
                                                  this.RealControllerValue = null;
                                                  this.RealReferencePressure = Pressure.Empty;
                                                  return;
                                              }

                                              pcmv.CurrentPressure = new Pressure(UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, pressureRange.Unit),
                                                                      pressureRange.Unit.Name);

                                              this.RealControllerValue = pcmv;

                                              this.PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control
                                                  || pcmv.ControlMode == PressureControlMode.Control;
                                          })
                                          );
                                    }

                                    // The gauge reading runs at the same time as the queued
                                    // controller read, and it alone sets the reference pressure on
                                    // this path.
                                    Pressure p = (WorkingReference.CommInstance as IPressureGauge).GetPressure();
                                    this.RealReferencePressure = new Pressure(UnitConverter.TransferUnit(p.P, p.Unit, pressureRange.Unit), pressureRange.Unit.Name);

                                    // 球版
                                    if (BalanceInstance != null)
                                        BalanceInstance.Add(this.RealReferencePressure.P);


                                    //判断异步线程是否完成并添加超时控制方式
                                    if (dispatcherOperation != null)
                                    {
                                        // Polls every 20 ms for the queued controller read to
                                        // finish. After more than five polls (about 100 ms), Abort
                                        // is requested on each further poll. Abort only affects an
                                        // operation that has not started, so one already running
                                        // is waited out until it completes.
                                        int timeoutCount = 0;
                                        while (true)
                                        {
                                            if (++timeoutCount > 5)
                                            {
                                                dispatcherOperation.Abort();
                                            }
                                            if (dispatcherOperation.Status == DispatcherOperationStatus.Completed || dispatcherOperation.Status == DispatcherOperationStatus.Aborted)
                                            {
                                                break;
                                            }
                                            Thread.Sleep(20);
                                        }

                                    }
                                }
                                else
                                {
                                    // Same simulation as in the calibration-control branch: the
                                    // active or exercise setpoint, or 0 kPa, plus a random offset
                                    // in [0, 0.01) rounded to 4 places.
                                    CalibrationPointInfo cp = new CalibrationPointInfo(new Pressure(0, PressureUnit.kPa.Name));
                                    if (this.CurrentSetPoint != null) cp = this.CurrentSetPoint;
                                    else if (this.CurrentExerciseSetPoint != null) cp = this.CurrentExerciseSetPoint;
                                    Random random = new Random(DateTime.Now.Millisecond);
                                    double value = Math.Round(cp.SetPoint + random.NextDouble() * 0.01, 4);//0.01是随机生成的浮动上限值，用以保证热机过程大于误差最低值
                                    this.RealReferencePressure = new Pressure(value, cp.Unit);
                                    this.RealReferencePressure.PressureStringValue = Math.Round(value, 4).ToString();
                                }

                            }
                        }


                        // Pushes the live reference value to the DUT panel. The value is rounded
                        // to PressureReferenceDigitDecimals, its text is produced only when the
                        // rounded value is not NaN, and the unit comes from the reading.
                        if (this.DUTTestPanel != null)
                        {
                            // 显示压力值
                            if (this.RealReferencePressure != null && !this.RealReferencePressure.IsEmpty())
                            {
                                int decimalDigits = DecimalDigitsRound.GetDataDigits((this.DUTTestPanel.UUTInfo as PressureGaugeInfo).Resolution);

                                this.DUTTestPanel.RefValue = DecimalDigitsRound.RoundDouble(this.RealReferencePressure.P, (this.PressureReferenceDigitDecimals));
                                if (!double.IsNaN(this.DUTTestPanel.RefValue))
                                    this.DUTTestPanel.RefValueString = DecimalDigitsRound.Round(this.DUTTestPanel.RefValue, (this.PressureReferenceDigitDecimals));
                                this.DUTTestPanel.RefUnitString = this.RealReferencePressure.Unit.Name;
                            }
                            else
                            {
                                // An empty reading blanks the panel: NaN for the value and empty
                                // strings for the text and unit.
                                this.DUTTestPanel.RefValue = double.NaN;
                                this.DUTTestPanel.RefValueString = "";
                                this.DUTTestPanel.RefUnitString = "";
                            }
                        }

                    }
                    catch (ThreadAbortException)
                    {
                        // A thread abort ends the loop and so the method, without logging.
                        break;
                    }
                    catch (Cal2.Exceptions.UserException)
                    {
                        // A UserException also ends reading outright, with no log or prompt here.
                        break;
                    }
                    catch (Exception ex)
                    {
                        // 写测试日志
                        if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                        {
                            Cal2Logger.Instance.Exception(ex);

                            // A prompt is shown only when the reference reports itself offline.
                            // Errors while the device is online are just logged, and the next pass
                            // tries again.
                            if (WorkingReference.CommInstance != null && !WorkingReference.CommInstance.Online)
                            {
                                MessageBoxResult result = MessageBoxResult.None;
                                // The question is built on the UI thread. Stop is the default
                                // button and Cancel the default result, so dismissing the dialog
                                // leads to stopping.
                                DispatcherInvoke(() =>
                                {
                                    var title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                    var message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEDISCONNECTEDRRETRY"),
                                        WorkingReference.DeviceModel);
                                    ACalMessageBoxButton yes = new ACalMessageBoxButton()
                                    {
                                        Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"),
                                        ClickResult = MessageBoxResult.Yes
                                    };
                                    ACalMessageBoxButton cancel = new ACalMessageBoxButton()
                                    {
                                        Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"),
                                        ClickResult = MessageBoxResult.Cancel,
                                        IsDefault = true
                                    };
                                    List<ACalMessageBoxButton> messageBoxButtons = new List<ACalMessageBoxButton>()
                                            { yes,cancel };
                                    result = ACalMessageBox.ShowQuestion(
                                        title,
                                        message,
                                        messageBoxButtons,
                                        MessageBoxResult.Cancel
                                        , 0);
                                });
                                // Retry (Yes) just lets the loop continue with the next pass.
                                // Cancel and any other result, including the initial None, stops
                                // the calibration.
                                switch (result)
                                {
                                    case MessageBoxResult.Yes:
                                        //继续读取压力信息
                                        break;
                                    case MessageBoxResult.Cancel:
                                    default:
                                        this.StopCalibration(false);
                                        break;
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Turns one batch of timestamped readings into CSV rows keyed by localized column names
        /// and appends them on a background thread, so the reading loop does not wait on file I/O.
        /// Stroke, point index, setpoint and stability flags are read from the view model when the
        /// thread runs, not when the batch was taken.
        /// </summary>
        private void WriteProcessData(List<PressureWithTimestamp> pressureDatas)
        {

            try
            {
                ///起线程写csv时间超过200ms，这样会产生错误的读数

                System.Threading.Thread WiteProcessDataThread = new System.Threading.Thread(new ThreadStart(
                    delegate ()
                    {
                        string cycleNo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CYCLENO");
                        string processMode = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_PROCESSMODE");
                        string stable = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STABLE");
                        string time = LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_TIME");
                        string pointIndex = LanguageHelper.Instance.GetString("LANG_PROFILE_SRTPOINTINDEX");
                        string pointSetpoint = LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + $"({DUTUnit})";
                        string signalValue = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_PRESSURE_VALUE") + $"({DUTUnit})";
                        string timingControl = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROL_PRESSURE_TIMING");
                        // With no current control test item there is no target file, so the batch
                        // is discarded.
                        if (CurrentControlTestItem != null)
                        {
                            // Each test item gets its own CSV named after the item, inside the
                            // per-UUT folder set up by ReadReferenceLiveData.
                            string processDataFilePath = Path.Combine(this.ProcessDataFolderPath, CurrentControlTestItem.TestItemName + ".csv");
                            List<Dictionary<string, string>> writeDictList = new List<Dictionary<string, string>>();

                            var profile = this.CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureControllerCalibrationProfile;
                            // Response-time rows carry the step target instead of the cycle number
                            // and stable flag. The down target is used on the descending stroke
                            // and the up target otherwise. If the current setpoint is not a
                            // step-range point, no rows are written.
                            if (CurrentControlTestItem.TestItemID == profile.TestItemOfControlResponseTime.TestItemID)
                            {
                                //控制响应时间
                                StepRangeCalbrationPointInfo stepCPInfo = this.CurrentSetPoint as StepRangeCalbrationPointInfo;
                                if (stepCPInfo != null)
                                {
                                    string setPointValue = this.CurrStroke == TestStroke.Desc ? stepCPInfo.StepRangeDown.ToString() : stepCPInfo.StepRangeUp.ToString();
                                    foreach (var pd in pressureDatas)
                                    {
                                        // Point indexes are written one-based. The timestamp keeps
                                        // milliseconds and is wrapped in double quotes with
                                        // leading spaces.
                                        writeDictList.Add
                                        (
                                            new Dictionary<string, string>()
                                            {
                                                {processMode, this.CurrStroke.ToString() },
                                                {pointIndex, (this.PointIndex+1).ToString() },
                                                {timingControl, IsControlResponseTimeTestItemControlling? "Y":"N" },
                                                {pointSetpoint, setPointValue },
                                                { signalValue,pd.PressureData.P.ToString() },
                                                {time,"\"  "+pd.Timestamp.ToString("yyyy/MM/dd HH:mm:ss.fff")+ "\"" },
                                            }
                                        );
                                    }
                                }
                            }
                            else
                            {
                                //控制稳定性、示值变差、回程误差
                                foreach (var pd in pressureDatas)
                                {
                                    // Rows for the other control test items include the cycle and
                                    // the stable flag. The setpoint cell is null when no setpoint
                                    // is active.
                                    writeDictList.Add
                                        (
                                        new Dictionary<string, string>()
                                        {
                                            { cycleNo, this.CycleIndex.ToString () },
                                            { processMode, this.CurrStroke.ToString() },
                                            {pointIndex, (this.PointIndex+1).ToString() },
                                            { pointSetpoint, this.CurrentSetPoint?.SetPoint.ToString() },
                                            {stable, this.DUTPressureControllerStableState?"Y":"N" },
                                            {signalValue,pd.PressureData.P.ToString() },
                                            {time,"\"  "+pd.Timestamp.ToString("yyyy/MM/dd HH:mm:ss.fff")+ "\"" },
                                        }
                                        );
                                }
                            }

                            // An empty row list, e.g. from a non-step point on the response-time
                            // item, skips the write entirely.
                            if (writeDictList.Count > 0)
                                Cal2.Util.CsvHelper.WriteCsv(processDataFilePath, writeDictList, true);
                        }
                    }
                    ));
                // The thread is prepared by LanguageHelper before it starts, and is marked as a
                // background thread so it never keeps the process alive on exit.
                LanguageHelper.Instance.SetNonUIThreadCulture(WiteProcessDataThread);
                WiteProcessDataThread.IsBackground = true;
                WiteProcessDataThread.Start();
            }
            catch
            {

            }
        }

        #endregion
    }
}
