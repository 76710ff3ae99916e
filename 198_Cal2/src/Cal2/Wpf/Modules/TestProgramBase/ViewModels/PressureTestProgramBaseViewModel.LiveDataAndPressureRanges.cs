/*
 * Runs the pressure test program: it prepares for calibration, polls controller state while
 * adjusting, keeps live reference and controller readings current, and picks the working devices
 * and pressure ranges. ReadReferenceLiveData reads from the controller, the gauge or simulated
 * test values, converts each reading to the unit of the active range and publishes it through
 * RealReferencePressure and RealControllerValue. AdjustmentProcess polls RealControllerValue to
 * set the control and stable flags. The reading loop depends on WorkingReference and
 * WorkingPressureController, which GetWorkingSolutionDevice sets, and it ends at once when both
 * are null. Range helpers take their data from the calibration profile or the first UUT test
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Threading;
using Cal2.Device.Interfaces.Electrics;
using UserPlugsBase;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region 程序基础处理

        /// <summary>
        /// 校正前的基础操作，如清除上一次的数据，首次执行Blowndown之类的
        /// </summary>
        protected virtual bool BeforeCalibrationProcess()
        {
            // Gen2 recognizer setups close the vent only when it is driven by an automatic valve,
            // and then reset the recognition focus; other setups skip both steps.
            if(IsGen2Recognizer)
            {
                if (TestConfiguration.VentControlDevice == Cal2.MetrologyBase.VentControlDevice.V_AUTOMATIC_VALVE)
                {
                    CloseVentValve();
                }
                SetDefaultRecognizeFocus();
            }
            // 1. 校准前清零
            BlowndownBeforeCalibration();

            // 2. 启动TDAP
            if (IsSupportScanTDAPDevice)
            {
                // The live-data loop is started here only for devices that support TDAP scanning;
                // otherwise no reading is started by this method.
                StartGetLiveData();
            }

            // Always returns true in this implementation, after the blowdown and the optional
            // live-data start.
            return true;
        }

        #endregion

        #region 设定点过程

        /// <summary>
        /// 调壓過程
        /// </summary>
        public virtual void AdjustmentProcess()
        {
            // Marks the program as adjusting before polling starts, so code that checks the status
            // sees the change while this loop runs.
            ProgramStatus = TestProgramStatus.Adjusting;

            // Polls every 100 ms and returns only when the status becomes Stopping, so the calling
            // thread is held for the whole adjustment.
            while (true)
            {
                Thread.Sleep(100);

                //Step1 提前结束
                if (ProgramStatus == TestProgramStatus.Stopping) return;

                // No valid controller reading has been published yet, or the last one failed
                // validation; both flags keep their previous values until a reading arrives.
                if (RealControllerValue == null) continue;

                //Step2 判定控压仪控压状态(STAB,FILL)，此为程序暂停的首要条件
                if (RealControllerValue.ControlMode == PressureControlMode.STAB || RealControllerValue.ControlMode == PressureControlMode.FILL)
                {
                    PressureControllerControlState = true;
                }
                else
                {
                    PressureControllerControlState = false;
                }

                //Step3 判定控压仪稳定状态
                PressureControllerStableState = RealControllerValue.StableState;


            }

        }
        #endregion

        /// <summary>
        /// 启动程序过程数据记录
        /// </summary>
        public virtual void StartProcesDataLog()
        {
            // ReadReferenceLiveData reads this flag and writes a timestamped reading only while
            // both this flag and IsEnableProcessData are set.
            IsLogingProcessData = true;
        }

        /// <summary>
        /// 停止程序过程数据记录
        /// </summary>
        public virtual void StopProcesDataLog()
        {
            // Clearing the flag stops process-data writes from the next reading on; data already
            // written is left as it is.
            IsLogingProcessData = false;
        }



        #region 实时值刷新
        /// <summary>
        /// 1. 刷新标准压力表和压力控制器的数据；
        /// </summary>
        public virtual void ReadReferenceLiveData()
        {

            //=================采数
            Pressure lastReferencePressure = Pressure.Empty;
            processFilePath = string.Empty;
            // Each pass waits RealReferenceReadingInterval and then reads once; the loop ends only
            // through the device checks below or the UserException and ThreadAbortException
            // handlers.
            while (true)
            {
                DispatcherSleeper.Sleep(RealReferenceReadingInterval);
                // While paused, the wait still runs but no device is read, and the published
                // values stay unchanged.
                if (ProgramStatus == TestProgramStatus.Paused)
                {
                    continue;
                }
                // Both devices missing means nothing can be read, so the reading loop ends. A null
                // gauge with a present controller is handled by the next check.
                if (this.WorkingReference == null && this.WorkingPressureController == null)
                {
                    return;
                }

                // 连续监视压力表数据，
                // 由于电性表类在刷新较高频率读取压力表，
                // 可能出现仪表离线后callback异常卡住的情况
                if ((this.WorkingReference != null && !this.WorkingReference.CommInstance.IsVirtualed && !this.WorkingReference.CommInstance.Enabled)
                    || ((this.WorkingReference == null || this.WorkingReference.CommInstance.IsVirtualed || !this.WorkingReference.CommInstance.Enabled)
                        && (this.WorkingPressureController == null || !this.WorkingPressureController.CommInstance.Enabled)))
                {
                    // The loop ends when a real, non-virtual gauge is disabled, or when no gauge
                    // is usable (absent, virtual or disabled) and the controller is absent or
                    // disabled. Example: a virtual gauge with an enabled controller keeps reading,
                    // but the same gauge with a disabled controller ends the loop.
                    return;
                }

                try
                {
                    PressureControllerMeasureValue value = null;
                    PressureRange curRange = PressureRange.Empty;
                    // Outside adjustment the profile range is used; during adjustment, or when no
                    // profile is loaded, the first test panel's gauge range is used. Every reading
                    // below is converted to this range's unit.
                    if (!IsStartAdjustment && this.CalibrationProfile != null)
                        curRange = this.GetCurrentProfileRangeOnReadReferenceLiveData();
                    else
                        curRange = this.GetAdjustmentRange();
                    // When gauge and controller are the same device, one controller read yields
                    // both values; when only one of them is null, the else branch runs.
                    if (this.WorkingReference == this.WorkingPressureController)
                    {
                        #region 压力表与控压仪同一个
                        if (!SystemTestDevice.IsTestMode)
                        {
                            value = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                        }
                        else
                        {
                            #region 测试模式
                            // Test mode builds a reading near the current set point and prefers
                            // CurrentSetPoint; without any set point, value stays null and the
                            // reading is treated as invalid below.
                            if (this.CurrentSetPoint != null || this.CurrentExerciseSetPoint != null)
                            {
                                var point = CurrentSetPoint != null ? CurrentSetPoint : CurrentExerciseSetPoint;
                                Random rd = new Random(DateTime.Now.Millisecond);
                                // Adds up to 0.1 of noise above the set point and rounds to four
                                // decimals; for a set point of 100, readings fall between 100 and
                                // 100.1.
                                double currentPres = point.SetPoint + rd.NextDouble() * 0.1;

                                currentPres = Math.Round(currentPres, 4);

                                var isStable = false;
                                // testPointCount is compared before it is incremented, so the
                                // first 200 simulated readings report unstable and the 201st
                                // onward report stable.
                                if (this.testPointCount++ >= 200)
                                {
                                    isStable = true;
                                }

                                if (isStable)
                                {
                                    // Once stable, every fourth count narrows the noise below
                                    // 0.0001; for a set point of 100 the rounded reading is then
                                    // 100 or 100.0001.
                                    if (this.testPointCount % 4 == 0)
                                    {
                                        currentPres = Math.Round(point.SetPoint + rd.NextDouble() * 0.0001, 4);
                                    }
                                }


                                // The simulated value uses the set point as target and Control as
                                // the control mode, and takes its stability from the counter
                                // above.
                                value = new PressureControllerMeasureValue(
                                    new Pressure(point.SetPoint, point.Unit),
                                    new Pressure(currentPres, point.Unit)
                                    {
                                        PressureStringValue = currentPres.ToString()
                                    },
                                null, null, isStable, PressureControlMode.Control, false, false);

                            }

                            #endregion
                        }

                        // A missing or invalid reading clears both published values so no stale
                        // data remains; the pass then skips the conversion, state update and
                        // logging below.
                        if (value == null || !value.ValidateReceiveIOData())
                        {
                            this.RealControllerValue = null;
                            this.RealReferencePressure = Pressure.Empty;

                            continue;
                        }

                        // With IsUseSetPointValue the reading is replaced by the current or exercise
                        // set point converted to the range unit. This needs one of them to be non-null.
                        if (IsUseSetPointValue)
                        {
                            // Only CurrentPressure is replaced here, and TargetPressure stays in
                            // the device unit on this path.
                            var setPoint = this.CurrentSetPoint != null ? this.CurrentSetPoint : this.CurrentExerciseSetPoint;
                            var setPointPressure = new Pressure(setPoint.SetPoint, setPoint.Unit);
                            value.CurrentPressure = new Pressure(
                                UnitConverter.TransferUnit(setPointPressure.P, setPointPressure.Unit, curRange.Unit),
                                curRange.Unit.Name);
                        }
                        else
                        {
                            // Target and current pressure are both converted to curRange's unit;
                            // for example, a reading of 1 bar with a kPa range becomes 100 kPa.
                            value.TargetPressure = new Pressure(
                                UnitConverter.TransferUnit(value.TargetPressure.P, value.TargetPressure.Unit, curRange.Unit),
                                curRange.Unit.Name);

                            value.CurrentPressure = new Pressure(
                                UnitConverter.TransferUnit(value.CurrentPressure.P, value.CurrentPressure.Unit, curRange.Unit),
                                curRange.Unit.Name);

                            //当开启了自动切换测量模块后再走次逻辑，将使用的模块信息保存
                            //此状态下只有动态平衡仪使用，动态平衡仪实时反馈当前使用的测量模块信息
                            if (IsAllowSwitchMeasureModule && (!lastReferencePressure.Equals(value.TargetPressure) && (value.StableState || ProgramStatus == TestProgramStatus.CollectingData)))
                            {
                                // lastReferencePressure holds the last target for which module
                                // info was fetched, so the device is queried once per new target,
                                // and only when the reading is stable or data is being collected.
                                lastReferencePressure = value.TargetPressure;

                                // With this flag on, the controller's CommInstance is cast to
                                // IManualSwitchMeasurePressureModule, and the module it reports
                                // becomes CurrentMeasureModule.
                                SwitchableMeasureModuleInfo measureModuleInfo = ((WorkingPressureController.CommInstance as IManualSwitchMeasurePressureModule).GetCurrentMeasureModuleInfo());
                                CurrentMeasureModule = measureModuleInfo;

                                if (WorkingPressureControllerUsingMeasureModules == null)
                                    WorkingPressureControllerUsingMeasureModules = new List<SwitchableMeasureModuleInfo>();

                                // Modules are matched by serial number, so each distinct module
                                // used during the run is listed once; a null module info is not
                                // added.
                                if (measureModuleInfo != null && WorkingPressureControllerUsingMeasureModules.FindIndex(m => m.SerialNumber == measureModuleInfo.SerialNumber) == -1)
                                {

                                    WorkingPressureControllerUsingMeasureModules.Add(measureModuleInfo);
                                }
                            }

                            //当开启了自动切换控制模块后再走次逻辑，将使用的模块信息保存
                            //此状态下只有动态平衡仪使用，动态平衡仪实时反馈当前使用的测量模块信息
                            if (IsAllowControllerSwitchControlModule && (!lastReferencePressure.Equals(value.TargetPressure) && (value.StableState || ProgramStatus == TestProgramStatus.CollectingData)))
                            {
                                lastReferencePressure = value.TargetPressure;

                                // With this flag on, the controller's CommInstance is cast to
                                // IManualSwitchControlPressureModule, and the reported control
                                // module is published as ControllerCurrentControlModule.
                                SwitchableControlModuleInfo controllerControlModule = ((WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).GetCurrentControlModuleInfo());

                                ControllerCurrentControlModule = controllerControlModule;
                            }
                        }

                        // Published after conversion, so RealReferencePressure is the converted
                        // current pressure of the shared device.
                        this.RealControllerValue = value;
                        this.RealReferencePressure = this.RealControllerValue.CurrentPressure;

                        #region 控压状态
                        // On this path the control state is also true while step control has
                        // begun, unlike the separate-device branch below.
                        this.PressureControllerControlState = value.ControlMode == PressureControlMode.STAB || value.ControlMode == PressureControlMode.FILL
                                              || _IsBeginStepControl;
                        #endregion

                        // BalanceInstance receives each published reference value as a plain
                        // number in the range unit.
                        if (this.BalanceInstance != null)
                            BalanceInstance.Add(this.RealReferencePressure.P);

                        if (IsEnableProcessData && IsLogingProcessData)
                        {
                            // Process data is written only in this shared-device branch, tagged
                            // with the local time and passed with the test panels.
                            WriteSTDProcessData(new PressureWithTimestamp()
                            {
                                PressureData = this.RealReferencePressure,
                                Timestamp = DateTime.Now
                            }, UUTTestPanels);
                        }

                        #endregion
                    }
                    else
                    {
                        if (!SystemTestDevice.IsTestMode)
                        {
                            // controllerOP stays null when the controller is absent or virtual,
                            // and then no wait follows.
                            DispatcherOperation controllerOP = null;

                            if (this.WorkingPressureController != null && !this.WorkingPressureController.CommInstance.IsVirtualed)
                            {
                                // The controller read is queued to the application dispatcher
                                // while this thread reads the gauge, so both devices are polled in
                                // parallel; the delegate publishes RealControllerValue and the
                                // control state itself.
                                controllerOP = Application.Current.Dispatcher.BeginInvoke(
                                    new Action(() =>
                                    {
                                        value = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                        if (value == null || !value.ValidateReceiveIOData())
                                        {
                                            this.RealControllerValue = null;
                                            this.RealReferencePressure = Pressure.Empty;
                                        }
                                        else
                                        {
                                            // 单位换算
                                            value.CurrentPressure = new Pressure(
                                                UnitConverter.TransferUnit(value.CurrentPressure.P, value.CurrentPressure.Unit, curRange.Unit),
                                                curRange.Unit.Name);

                                            // Only CurrentPressure is converted in this branch;
                                            // TargetPressure keeps the controller's unit, and the
                                            // control state counts only STAB and FILL.
                                            this.RealControllerValue = value;
                                            this.PressureControllerControlState = value.ControlMode == PressureControlMode.STAB || value.ControlMode == PressureControlMode.FILL;
                                        }

                                    }));
                            }

                            // A missing or virtual gauge leaves RealReferencePressure unchanged
                            // for this pass.
                            if (this.WorkingReference != null && !this.WorkingReference.CommInstance.IsVirtualed)
                            {
                                // The gauge reading is converted to curRange's unit and replaces
                                // RealReferencePressure whatever the controller delegate returns.
                                var pressure = (this.WorkingReference.CommInstance as IPressureGauge).GetPressure();

                                this.RealReferencePressure = new Pressure(
                                    UnitConverter.TransferUnit(pressure.P, pressure.Unit, curRange.Unit),
                                    curRange.Unit.Name);

                                if (this.BalanceInstance != null)
                                    BalanceInstance.Add(this.RealReferencePressure.P);
                            }

                            if (controllerOP != null)
                            {
                                // TimeSpan.FromSeconds treats the reading interval as seconds for
                                // this wait.
                                var ts = TimeSpan.FromSeconds(this.RealReferenceReadingInterval);

                                int i = 0;
                                // Status is checked before each sleep; after five sleeps, the
                                // sixth pass calls Abort and then leaves. Example: with an
                                // interval of 0.5, an unfinished controller read gets about 2.5
                                // seconds before it is aborted.
                                while (true)
                                {
                                    // 等待最多 5 * 读取时长
                                    if (++i > 5)
                                        controllerOP.Abort();

                                    if (controllerOP.Status == DispatcherOperationStatus.Completed
                                        || controllerOP.Status == DispatcherOperationStatus.Aborted)
                                    {
                                        break;
                                    }

                                    Thread.Sleep(ts);
                                }
                            }
                        }
                        else
                        {
                            #region 测试模式
                            // Without any set point, the simulated reference sits at 0 kPa plus
                            // noise.
                            CalibrationPointInfo curPoint = new CalibrationPointInfo(
                                new Pressure(0, PressureUnit.kPa.Name));

                            if (CurrentSetPoint != null)
                            {
                                curPoint = CurrentSetPoint;
                            }
                            else if (CurrentExerciseSetPoint != null)
                            {
                                curPoint = CurrentExerciseSetPoint;
                            }

                            Random rd = new Random(DateTime.Now.Millisecond);
                            // The noise here is below 0.01, tighter than the 0.1 used in the
                            // shared-device simulation.
                            double currentPres = curPoint.SetPoint + rd.NextDouble() * 0.01;
                            currentPres = Math.Round(currentPres, 4);

                            this.RealReferencePressure = new Pressure(currentPres, curPoint.Unit);
                            this.RealReferencePressure.PressureStringValue = Math.Round(currentPres, 4).ToString();
                            #endregion
                        }
                    }

                    // Runs at the end of every pass that reaches it, test mode included, inside
                    // the same try, so its exceptions reach the handlers below.
                    ReadReferenceMoreLiveData();
                }
                catch (ThreadAbortException)
                {
                    // 线程中断, 重置状态
                    this.RealReferencePressure = Pressure.Empty;
                    // Returning ends the reading loop, and the published reference stays empty.
                    return;
                }
                catch (UserException)
                {
                    this.RealReferencePressure = Pressure.Empty;
                    // A UserException also ends the loop, after clearing the reference value.
                    return;
                }
                catch (Exception ex)
                {
                    // Errors raised while stopping or after finishing are neither logged nor
                    // shown; the value is still cleared below, and the loop goes on to its next
                    // pass.
                    if (ProgramStatus != TestProgramStatus.Finished
                       && ProgramStatus != TestProgramStatus.Stopped
                       && ProgramStatus != TestProgramStatus.Stopping)
                    {

                        // 日志记录
                        Cal2Logger.Instance.Exception(ex);

                        // 提示异常
                        if (this.WorkingReference != null && this.WorkingReference.CommInstance != null && !this.WorkingReference.CommInstance.Online)
                        {
                            // result starts as None; any outcome other than Yes, including a None
                            // left unchanged, stops the calibration.
                            MessageBoxResult result = MessageBoxResult.None;
                            base.DispatcherInvoke(new Action(
                                () =>
                                {
                                    var title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                    var content = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEDISCONNECTEDRRETRY"),
                                        this.WorkingReference.DeviceModel);
                                    var retryMessageBoxButton = new ACalMessageBoxButton()
                                                                    {
                                                                        Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"),
                                                                        ClickResult = MessageBoxResult.Yes
                                                                    };
                                    var stopMessageBoxButton = new ACalMessageBoxButton()
                                                                   {
                                                                       Content = LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"),
                                                                       ClickResult = MessageBoxResult.Cancel,
                                                                       IsDefault = true
                                                                   };
                                    var buttons = new List<ACalMessageBoxButton>()
                                                      {
                                                          retryMessageBoxButton,
                                                          stopMessageBoxButton
                                                      };
                                    // Stop is the default button, and Cancel is the default
                                    // result.
                                    result = ACalMessageBox.ShowQuestion(title,
                                                                         content,
                                                                         buttons,
                                                                         MessageBoxResult.Cancel);
                                }));

                            switch (result)
                            {
                                case MessageBoxResult.Yes:

                                    // Retry lets the loop continue with its next pass after the
                                    // value is cleared below.
                                    break;

                                case MessageBoxResult.Cancel:
                                default:
                                    // 停止程序
                                    StopCalibration(false);
                                    break;
                            }
                        }


                    }

                    // Reached for every general exception handled here, so the next pass starts
                    // from an empty reference value.
                    this.RealReferencePressure = Pressure.Empty;
                }
            }
        }
        /// <summary>
        /// Empty virtual hook for reading UUT values through a parallel collector; the base class
        /// does nothing.
        /// </summary>
        public virtual void ReadParallelCollectorUUTLiveData()
        {

        }
        /// <summary>
        /// Empty virtual hook for reading UUT values through a multimeter.
        /// </summary>
        public virtual void ReadMultimeterUUTLiveData()
        {

        }
        /// <summary>
        /// Empty virtual hook for reading UUT live values.
        /// </summary>
        public virtual void ReadUUTLiveData()
        {
        }

        /// <summary>
        /// Empty hook that ReadReferenceLiveData calls once per pass, after the main readings are
        /// published.
        /// </summary>
        public virtual void ReadReferenceMoreLiveData()
        {

        }

        /// <summary>
        /// 设置测试面板的小数位数
        /// </summary>
        public virtual void SetUUTTestPanelReferenceDecimalDigits()
        {
            // Each panel sets its own reference decimal digits; with no panels nothing happens.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                this.UUTTestPanels[i].SetReferenceDecimalDigitsOfTestData();
            }
        }
        #endregion

        #region 参数方法

        /// <summary>
        /// 获取初始化方案时的校准量程的并集对象
        /// </summary>
        /// <returns></returns>
        public virtual PressureRange GetProfileRangeUnionOnSolutionInit()
        {
            // Returns the profile range as it is; a null CalibrationProfile throws here.
            return this.CalibrationProfile.Range;
        }

        /// <summary>
        /// 获取程序运行时读取参考值时的量程的并集对象
        /// </summary>
        /// <returns></returns>
        protected virtual PressureRange GetCurrentProfileRangeOnReadReferenceLiveData()
        {
            // ReadReferenceLiveData calls this when not adjusting, so an override changes the unit
            // that every live reading is converted to.
            return CalibrationProfile.Range;
        }

        /// <summary>
        /// 获取设定点集合中包含的压力范围
        /// </summary>
        /// <returns></returns>
        public virtual PressureRange GetCalibrationProfilePointsPressureRange()
        {
            // Passes the smallest set point as the first argument and the largest as the second,
            // with the first point's unit; an empty point list throws, and
            // ValidateCalibrationProfilePoints reports whether points exist.
            double up = this.CalibrationProfile.Points.Min(t => t.SetPoint);
            double down = this.CalibrationProfile.Points.Max(t => t.SetPoint);
            //以上比较假定各设定点单位相同
            string unit = this.CalibrationProfile.Points[0].Unit;
            return new PressureRange(up, down, unit);
        }

        public virtual bool ValidateCalibrationProfilePoints()
        {
            // True only for a non-null list with at least one point.
            return this.CalibrationProfile.Points != null && this.CalibrationProfile.Points.Count > 0;
        }

        /// <summary>
        /// 获取被校对象的压力类型 压力计 压力变送器 真空计
        /// </summary>
        /// <returns></returns>
        public virtual PressureSensorType GetDUTPressureType()
        {
            //找到UUT
            var uut = this.UUTTestPanels?.FirstOrDefault()?.UUTInfo;

            // Only the first panel's UUT counts; a null panel list, no panels or a UUT that is not
            // a PressureGaugeInfo give Unknow.
            if (uut is PressureGaugeInfo)
            {
                return (uut as PressureGaugeInfo).SensorType;
            }
            return PressureSensorType.Unknow;
        }

        /// <summary>
        /// 获取被校源对象的量程
        /// </summary>
        /// <returns></returns>
        public virtual PressureRange GetDUTPressureRange()
        {
            //找到UUT
            var uut = this.UUTTestPanels?.FirstOrDefault()?.UUTInfo;

            // Same rule as GetDUTPressureType: first panel only, and PressureRange.Empty
            // otherwise.
            if (uut is PressureGaugeInfo)
            {
                return (uut as PressureGaugeInfo).Range;
            }
            return PressureRange.Empty;
        }

        /// <summary>
        /// 获取程序运行中调压过程的校对量程
        /// </summary>
        /// <returns></returns>
        public virtual PressureRange GetAdjustmentRange()
        {
            //找到UUT
            return (this.UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
        }

        /// <summary>
        /// Same logic as GetDUTPressureType; being virtual, it can be overridden separately.
        /// </summary>
        public virtual PressureSensorType GetAdjustmentPressureType()
        {
            //找到UUT
            var uut = this.UUTTestPanels?.FirstOrDefault()?.UUTInfo;

            if (uut is PressureGaugeInfo)
            {
                return (uut as PressureGaugeInfo).SensorType;
            }
            return PressureSensorType.Unknow;
        }

        private List<PressureRange> GetPressureRangeFromPressureModuleInfo(PressureModuleInfo pressureModuleInfo)
        {
            // Wraps the single module in a list; a null module yields an empty list.
            return this.GetPressureRangeFromPressureModuleInfo(new List<PressureModuleInfo>() { pressureModuleInfo });
        }

        private List<PressureRange> GetPressureRangeFromPressureModuleInfo(List<PressureModuleInfo> pressureModuleInfos)
        {
            // Flattens the modules into their individual ranges: a single-range module adds its
            // Range, and a multi-range module adds each non-null, non-auto range. Any exception is
            // logged, and the ranges gathered so far are returned.
            List<PressureRange> ranges = new List<PressureRange>();
            try
            {
                if (pressureModuleInfos != null && pressureModuleInfos.Count > 0)
                {
                    foreach (var pressureModuleInfo in pressureModuleInfos)
                    {
                        if (pressureModuleInfo != null)
                        {
                            if (!pressureModuleInfo.IsMutilRange)
                            {
                                ranges.Add(pressureModuleInfo.Range);
                            }
                            else
                            {
                                foreach (var rangeInfo in pressureModuleInfo.Ranges)
                                {
                                    //自动档位不添加量程，一般情况下，自动档位的量程是各个量程叠加的结果
                                    if (rangeInfo != null && !rangeInfo.IsAuto)
                                    {
                                        ranges.Add(rangeInfo.Range);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return ranges;
        }

        /// <summary>
        /// 当外置模块量程超出设定点的范围时，返回超量程的模块及它的量程
        /// </summary>
        /// <param name="configurableDevice"></param>
        /// <param name="dutSetpointRange"></param>
        /// <returns>Dictionary的Key为模块位置(扣除端口.压力模块位置为端口4表示为A，压力模块位置为端口5表示为B)，Value为量程</returns>
        protected virtual Dictionary<string, PressureRange> GetOutRangeExternalPressureModule(ConfigurableDevice configurableDevice, PressureRange dutSetpointRange)
        {
            Dictionary<string, PressureRange> outRangeDict = new Dictionary<string, PressureRange>();
            try
            {
                // A device whose CommInstance is not an IPressureController yields an empty
                // dictionary.
                var pressureController = (configurableDevice.CommInstance) as IPressureController;
                if (pressureController != null)
                {
                    var moduleInfos = new List<PressureModuleInfo>();

                    // Controllers that can report several external modules are asked for all of
                    // them; others give at most one through GetExtenalPressureModuleInfo.
                    if (pressureController is IGetMultipleExternalPressureModuleInfo)
                        moduleInfos = ((pressureController) as IGetMultipleExternalPressureModuleInfo).GetMultipleExternalPressureModuleInfo();
                    else
                    {
                        var exterPressureModule = pressureController.GetExtenalPressureModuleInfo();
                        if (exterPressureModule != null)
                            moduleInfos.Add(exterPressureModule);
                    }

                    if (moduleInfos != null && moduleInfos.Count > 0)
                    {
                        foreach (var externalModuleInfo in moduleInfos)
                        {
                            if (externalModuleInfo != null)
                            {
                                var externalModuleTotalRange = PressureRange.Empty;//外因模块总量程
                                if (externalModuleInfo.IsMutilRange)
                                {
                                    // A multi-range module is judged by the union of its ranges,
                                    // as built by GetUnionRange.
                                    externalModuleTotalRange = GetUnionRange(externalModuleInfo.Ranges.Select(rangeInfo => rangeInfo.Range).ToList());
                                }
                                else
                                {
                                    externalModuleTotalRange = externalModuleInfo.Range;
                                }

                                // A module is reported when its total range is non-empty and
                                // IsOverrideRange returns false for the DUT set-point range.
                                if (externalModuleTotalRange != null && externalModuleTotalRange != PressureRange.Empty
                                    && !externalModuleTotalRange.IsOverrideRange(dutSetpointRange))
                                {
                                    string modulePosition = string.Empty;
                                    // External1 maps to key A and External2 to key B; any other
                                    // position keeps the empty-string key.
                                    if (externalModuleInfo.Position == PressureModulePosition.External1)
                                        modulePosition = "A";
                                    else if (externalModuleInfo.Position == PressureModulePosition.External2)
                                        modulePosition = "B";

                                    // Dictionary.Add throws on a repeated key; the catch below
                                    // logs it, and the entries added before are returned.
                                    outRangeDict.Add(modulePosition, externalModuleTotalRange);
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return outRangeDict;
        }

        private string SetPointPressureRangeToString(PressureRange range)
        {
            try
            {
                // Null or empty ranges give an empty string, and equal bounds give one number (Up
                // and Down both 10 give "10"); otherwise the range's own ToString is used.
                if (range == null || range.IsEmpty()) return string.Empty;
                if (range.Up == range.Down)
                {
                    return range.Up.ToString();
                }
                return range.ToString();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return string.Empty;
            }
        }

        #endregion

        #region 设备

        /// <summary>
        /// 获取方案选中的设备
        /// </summary>
        /// <param name="pointInfo">当前校准点</param>
        public virtual void GetWorkingSolutionDevice(CalibrationPointInfo pointInfo = null)
        {
            // Resets all three controller state flags so that values from the previous device or
            // point don't carry over.
            PressureControllerStableState = PressureControllerMeasureState = PressureControllerControlState = false;

            var hasInitPressureController = false;
            var hasInitPressureReferences = false;

            //找到WorkingController
            var workingPressureController = this.GetWorkingPressureController(this.CurrentSetPoint);
            // Reinitialization happens only when a device was already assigned and the new choice
            // is a different object; a first assignment from null triggers none.
            if (this.WorkingPressureController != null && this.WorkingPressureController != workingPressureController)
            {
                hasInitPressureController = true;
            }

            // Both lookups use CurrentSetPoint, so the devices chosen depend on the current
            // calibration point.
            var workingReference = this.GetWorkingPressureReferences(this.CurrentSetPoint);
            if (this.WorkingReference != null && this.WorkingReference != workingReference)
            {
                hasInitPressureReferences = true;
            }


            // The new devices are assigned before the Initialize calls below, so those calls act
            // on the new selection.
            this.WorkingReference = workingReference;
            this.WorkingPressureController = workingPressureController;

            this.WorkingParallelCollector = this.GetWorkingParallelCollector();

            if (hasInitPressureController)
                this.InitializeWorkingPressureController();
            if (hasInitPressureReferences)
                this.InitializeWorkingReference();

            // The virtual and manual flags are cleared first and set again below only for the
            // conditions that hold now.
            this.IsVirtualPressureController = false;
            this.IsVirtualReference = false;
            this.IsManualInputReferenceValue = false; ;

            this.IsShowPressureControllerPanel = this.WorkingPressureController != null;

            // A missing controller, one without a CommInstance, or a virtual one counts as
            // virtual.
            if ((this.WorkingPressureController == null || this.WorkingPressureController.CommInstance == null) ||
                this.WorkingPressureController.CommInstance.IsVirtualed)
            {
                this.IsVirtualPressureController = true;
            }

            // 对象相同, 且切未扩展压力计, 则不显示压力计
            this.IsShowReferencePanel = this.WorkingReference != null;

            // The reference panel is hidden when gauge and controller are the same object with no
            // external devices, unless inner module info is enabled and the controller has inner
            // devices.
            if (this.WorkingPressureController != null && this.WorkingReference != null
                && this.WorkingPressureController.Equals(this.WorkingReference)
                && (this.WorkingPressureController.ExternalDevices == null || this.WorkingPressureController.ExternalDevices.Count == 0))
            {
                // 当控压仪不存在扩展的子设备时, 且压力计和压力控制器为同一个对象, 则不显示压力计面板
                if (!(this.TestConfiguration.IsAddInnerModuleInfo && this.WorkingPressureController.InnerDevices != null
                    && this.WorkingPressureController.InnerDevices.Count > 0))
                    this.IsShowReferencePanel = false;
            }

            // Without a real gauge, the reference value starts at the current set point (or empty
            // without one), and the user enters it manually.
            if ((this.WorkingReference == null || this.WorkingReference.CommInstance == null) ||
                this.WorkingReference.CommInstance.IsVirtualed)
            {
                if (this.CurrentSetPoint != null)
                {
                    this.RealReferencePressure = Pressure.Empty;
                    this.RealReferencePressure = new Pressure(this.CurrentSetPoint.SetPoint, this.CurrentSetPoint.Unit);
                }
                else
                {
                    this.RealReferencePressure = Pressure.Empty;
                }

                this.IsManualInputReferenceValue = true;
                this.IsVirtualReference = true;
            }

            // The collector counts as virtual when it is missing, has no CommInstance or is
            // virtual.
            if (this.WorkingParallelCollector == null || this.WorkingParallelCollector.CommInstance == null ||
                this.WorkingParallelCollector.CommInstance.IsVirtualed)
            {
                this.IsVirtualParallelCollector = true;
            }

        }
        /// <summary>
        /// 万用表
        /// </summary>
        public ConfigurableDevice WorkingMultimeter
        {
            get { return _WorkingMultimeter; }
            // Stores the value through SetPropertyValue under the name WorkingMultimeter.
            set { SetPropertyValue(ref _WorkingMultimeter, value, "WorkingMultimeter"); }
        }


        /// <summary>
        /// 依据校准点获取当前进行校准的万用表
        /// </summary>
        /// <param name="calPoint"></param>
        /// <returns></returns>
        public virtual ConfigurableDevice GetWorkingMultimeter(CalibrationPointInfo calPoint = null)
        {
            //依据接口匹配
            foreach (InterfaceDeviceConfigViewModel interfaceDeviceConfigViewModel in TestConfiguration.TestSolution.SolutionConfigs)
            {
                // The first solution config whose interface ID equals the IMultimeter type name
                // decides the result: its first device, or null when it has none, and later
                // configs are not checked. When no config matches, the method returns null.
                if (interfaceDeviceConfigViewModel.InterfaceInfo.InterfaceID.Equals(typeof(IMultimeter).Name))
                {
                    if (interfaceDeviceConfigViewModel.InterfaceSolutionDevices == null ||
                        interfaceDeviceConfigViewModel.InterfaceSolutionDevices.Count == 0) return null;
                    else
                        return interfaceDeviceConfigViewModel.InterfaceSolutionDevices[0];
                }
            }

            return null;
        }

        #endregion
    }
}
