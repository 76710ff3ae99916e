/*
 * Checks that the selected UUTs can be tested together, runs the pre-test exercise cycle, and
 * sends target pressures to the pressure controller. ValidUUTInfo and IsAllSameRange reject an
 * empty selection, a missing resolution, mixed sensor or electric-contact adjust types, and mixed
 * ranges. ExerciseCalibration builds the end points with GenerateVerificationPoints and drives
 * each one through SetTargetPressure, then waits for stability. The private handlers set
 * IsSkipExercise, IsFinishExercise and IsRedoExercise, and the exercise loop polls those flags.
 * SetTargetPressure routes a gauge-zero target through venting first and otherwise calls
 * SetTargetPressureHandleException, which turns controller failures into retry, skip or pause
 * prompts. ZeroTargetPressureHandle and InvalidRangeTargetPressureHandle move targets that sit on
 * zero or inside a controller's invalid ranges to values the controller can output.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.Util;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestProgramBase.Views;

#endregion

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// 压力校验子程序
    /// 包含手动调节
    /// 包含回环检查
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region [静态属性]

        #endregion

        #region [属性]

        #endregion

        #region [方法]

        /// <summary>
        /// 验证UUT是否有效
        /// </summary>
        public virtual bool ValidUUTInfo()
        {
            // These lists are filled from each panel's UUT info, and every later consistency check
            // compares all entries against the first one.
            List<PressureSensorType> sensorTypeList;        // 有效的uut.pressureSensorType列表
            List<ElectricContactPressureGaugeAdjustType> adjustTypeList;        // 有效的电接点压力表adjustType列表
            List<PressureRange> uutRangeList;       // 有效的UUT压力范围列表
            /*
             * 此处需要验证已选择的UUT信息是否合理
             * 1. UUT信息字段不能为空
             * 2. UUT的量程应该一致
             * 3. UUT的压力类型应该一致
             * 
             * 若任意一项不合理，则返回false
             */

            /*
             * 1. UUT信息字段不能为空
             */
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
            {
                // In quiet test mode, warnings go through ShowWarningAndErrorOfQuiteTestMode
                // instead of a modal box. Resource keys are passed with true, and already
                // formatted messages are passed with false.
                if (!IsQuiteTestMode)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SELECTUUTBEFORECALIBRATION"));
                else
                    ShowWarningAndErrorOfQuiteTestMode("LANG_MODULE_TESTPROGRAME_SELECTUUTBEFORECALIBRATION", true);
                // There is nothing to compare, so validation stops before any list is built.
                return false;
            }

            uutRangeList = new List<PressureRange>();
            sensorTypeList = new List<PressureSensorType>();
            adjustTypeList = new List<ElectricContactPressureGaugeAdjustType>();

            // Each panel is checked in turn, and the first UUT with an unusable resolution ends
            // validation at once.
            foreach (UUTTestPanelViewModelBase panel in UUTTestPanels)
            {
                PressureGaugeInfo uutInfo = panel.UUTInfo as PressureGaugeInfo;
                // A resolution that is NaN or exactly zero blocks the start, and the UUT name is
                // formatted into the message.
                if (double.IsNaN(uutInfo.Resolution) || uutInfo.Resolution == 0)
                {
                    if (!IsQuiteTestMode)
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                            string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULLCONNOTSTART"),
                                uutInfo.UUTName));
                    else
                        ShowWarningAndErrorOfQuiteTestMode(
                            string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULLCONNOTSTART"),
                                uutInfo.UUTName), false);
                    return false;
                }

                // 添加到列表中
                if (uutInfo != null)
                {
                    // Range and sensor type are gathered for every gauge, but the adjust type is
                    // gathered only for electric-contact gauges, so adjustTypeList can be shorter
                    // than the others or empty.
                    uutRangeList.Add(uutInfo.Range);
                    sensorTypeList.Add(uutInfo.SensorType);
                    if (uutInfo is ElectricContactPressureGaugeInfo)
                    {
                        adjustTypeList.Add(((uutInfo as ElectricContactPressureGaugeInfo)).ElectricContactAdjustType);
                    }
                }
            }

            /*
             * 2. UUT的压力类型应该一致
             */
            int count = sensorTypeList.Count(sensorType => sensorType != sensorTypeList[0]);
            // count is the number of entries that differ from the first one. For example, types
            // [A, A, B] give 1 and fail. An empty list gives 0 without evaluating the lambda.
            if (count > 0)
            {
                if (!IsQuiteTestMode)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTPRESSURETYPEERROR"));
                else
                    ShowWarningAndErrorOfQuiteTestMode("LANG_MODULE_TESTPROGRAME_DIFFERENTPRESSURETYPEERROR", true);
                return false;
            }

            /*
             * 3. UUT的电接类型应该一致
             */
            if (adjustTypeList != null && adjustTypeList.Count > 0)
            {
                // Only electric-contact gauges are in this list, so mixing plain and
                // electric-contact gauges is not rejected here. Only differing adjust types among
                // the electric-contact ones are.
                count = adjustTypeList.Count(adjustType => adjustType != adjustTypeList[0]);
            }
            else
            {
                count = 0;
            }
            if (count > 0)
            {
                if (!IsQuiteTestMode)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTELECTRICCONTACTADJUSTTYPEERROR"));
                else
                    ShowWarningAndErrorOfQuiteTestMode("LANG_MODULE_TESTPROGRAME_DIFFERENTELECTRICCONTACTADJUSTTYPEERROR", true);
                return false;
            }
            /*
             * 4. UUT的量程应该一致
             */
            string errorMsg;
            // The range check is delegated to the overridable IsAllSameRange. A non-empty errorMsg
            // from it is shown as is in a modal warning, and an empty one falls back to the
            // standard message.
            if (!IsAllSameRange(uutRangeList, out errorMsg))
            {
                if (!String.IsNullOrEmpty(errorMsg))
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), errorMsg);
                }
                else
                {
                    if (!IsQuiteTestMode)
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR"));
                    else
                        ShowWarningAndErrorOfQuiteTestMode("LANG_MODULE_TESTPROGRAME_DIFFERENTRANGEERROR", true);
                }
                return false;
            }

            // All four checks passed.
            return true;
        }

        /// <summary>
        /// 验证UUT的量程是否是一致的
        /// 可由继承者重写
        /// </summary>
        /// <param name="uutRangeList">UUT的有效量程列表</param>
        /// <param name="errorMsg">错误信息</param>
        public virtual bool IsAllSameRange(List<PressureRange> uutRangeList, out string errorMsg)
        {
            // The base version never produces its own message, so the caller uses its standard
            // different-range text.
            errorMsg = String.Empty;
            // Ranges are compared with the PressureRange inequality operator against the first
            // entry, and an empty list yields true.
            int count = uutRangeList.Count(range => range != uutRangeList[0]);
            if (count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 一次测试开始前的附加校验
        /// 可由继承者重写
        /// </summary>
        public virtual bool AdditionalVerificationBeforeTest()
        {
            // The base implementation adds no extra check.
            return true;
        }

        /// <summary>
        /// 是否为新加载的校准概要，可用于系统性判断
        /// </summary>
        /// <returns></returns>
        public virtual bool IsValidCalibrationProfile()
        {
            //1.所选择的UUT是否为空
            if (UUTTestPanels == null || UUTTestPanels.Count == 0)
            {
                // The message box is raised through DispatcherInvoke, so this check can run off
                // the UI thread.
                DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_DUTISNULL"));
                return false;
            }

            //2.当前压力范围和加载出来的测试概要压力范围是否相同
            PressureRange rang = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range;
            // The profile is rejected when it is missing, has a null or empty range, or its range
            // differs from the first UUT's range. Only the first panel is compared, since
            // ValidUUTInfo already requires all ranges to match.
            if (CalibrationProfile == null || CalibrationProfile.Range == null || CalibrationProfile.Range.IsEmpty() || CalibrationProfile.Range != rang)
            {
                DispatcherInvoke(() => ACalMessageBox.ShowResxError("LANG_MODULE_TESTPROGRAME_CALIBRATIONPROFILEISNULL"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断是否Profile对测试数据产生了影响
        /// 产生了影响，则重新生成测试数据
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        protected virtual bool IsProfileChangeHasInfluenceToData(PressureCalibrationProfile profile)
        {
            // A null profile counts as having no influence, so no data is regenerated.
            if (profile == null) return false;
            // Test data needs regenerating only when the set-point lists differ. Other profile
            // changes report no influence.
            return !CalibrationProfile.IsSetPointsListEqual(profile.Points);
        }

        /// <summary>
        /// 生成验证点集
        /// </summary>
        public virtual void GenerateVerificationPoints()
        {
            // The collection is replaced, not cleared, inside DispatcherInvoke, so the bound view
            // receives a fresh list on the dispatcher thread.
            DispatcherInvoke(() =>
                                 {
                                     ExercisePoints = new ObservableCollection<CalibrationPointInfo>();
                                     // Point order depends on the range type. A closed range gives
                                     // Up then Down. A negative closed range gives Down then Up.
                                     // Any other type gives Down, Up and then zero in the profile
                                     // unit, for example -100, 100, 0 kPa.
                                     if (CalibrationProfile.Range.RangeType == PressureRangeType.ClosedRange)
                                     {
                                         ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Up));
                                         ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down));
                                     }
                                     else if (CalibrationProfile.Range.RangeType == PressureRangeType.NegtiveClosedRange)
                                     {
                                         ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down));
                                         ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Up));
                                     }
                                     else
                                     {
                                         ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Down));
                                         ExercisePoints.Add(new CalibrationPointInfo(CalibrationProfile.Range.Up));
                                         ExercisePoints.Add(new CalibrationPointInfo(new Pressure(0, CalibrationProfile.Range.Unit.Name)));
                                     }
                                 });
        }

        /// <summary>
        /// 执行预备模块，包含的流程如下：
        /// 1.根据选择的校准概要生成验证点集
        /// 2.启动一个线程，该线程控制压力控制器输出验证点，若压力控制器为虚拟控制器，则模拟一定时间后输出稳压
        /// 3.开启执行完成后可进行的操作
        /// </summary>
        public virtual void ExerciseCalibration()
        {
            // The exercise runs over the whole range of the current calibration profile.
            ExerciseCalibration(CalibrationProfile.Range);
        }

        /// <summary>
        /// 添加 使用某个范围，带新增测试点的 的校验压力测试的功能
        /// </summary>
        public virtual void ExerciseCalibration(PressureRange range)
        {
            // The arrival tolerance is 1% of the span. For example, a 0 to 600 kPa range gives 6
            // kPa, and -100 to 0 kPa gives 1 kPa.
            double resolutionValue = Math.Abs(range.Up.P - range.Down.P)*0.01;

            try
            {
                // The exercise points must exist before the loop indexes _ExercisePoints.
                GenerateVerificationPoints();

                // Each pass exercises all points once. A new pass starts only after a redo
                // request, and stop, skip or finish leave the method through the finally block.
                while (true)      // 循环
                {
                    if (_IsHandStop)        // 外界要求停止验证，则退出该线程
                        break;

                    ProgramStatus = TestProgramStatus.Exercising;       // 置状态为预备中
                    // The working devices are cleared before GetWorkingSolutionDevice so they are
                    // resolved again at the start of every pass.
                    WorkingReference = null;
                    WorkingPressureController = null;
                    GetWorkingSolutionDevice();
                    // 不停地调整压力
                    #region [construct the set points ]

                    for (int i = 0; i < _ExercisePoints.Count; i++)
                    {
                        // Both flags are reset so that a redo pass shows every point as pending
                        // again.
                        ExercisePoints[i].IsFinished = ExercisePoints[i].IsCalibrating = false;
                    }

                    #endregion

                    // With a virtual reference no pressure is driven, and the pass goes straight
                    // to waiting for the user.
                    if (!IsVirtualReference)  //虚拟时候，不用调整压力
                    {

                        #region [adjust pressure]

                        for (int i = 0; i < _ExercisePoints.Count; i++)
                        {
                            // CurrentExerciseSetPoint and IsCalibrating mark the point being
                            // driven so the panel can show progress.
                            CurrentExerciseSetPoint = _ExercisePoints[i];
                            ExercisePoints[i].IsCalibrating = true;
                            Pressure targetPressure = new Pressure(_ExercisePoints[i].SetPoint, _ExercisePoints[i].Unit);
                            #region [设置压力控制器的输出值]

                            try
                            {
                                // Failures of these three exception types are swallowed, and the
                                // loop still waits for the pressure to settle at this point.
                                SetTargetPressure(targetPressure);
                            }
                            catch (UserException)
                            {
                            }
                            catch (MachineException)
                            {
                            }
                            catch (PressureControllerSetPressureException)
                            {
                            }
                            #endregion

                            #region 监控并等待压力稳定

                            // This wait polls until the point counts as reached. Skip, stop or
                            // hand stop return from the whole method, so the remaining points are
                            // not visited.
                            while (true)
                            {
                                if (IsSkipExercise || ProgramStatus == TestProgramStatus.Stopping || _IsHandStop)
                                    return;

                                //若压力控制器是虚拟的，不需比较参考压力和工作压力
                                if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
                                {
                                    // For a real controller, live data is read every 100 ms and
                                    // its pressure is converted to the range unit before it is
                                    // stored in RealControllerValue.
                                    Thread.Sleep(100);
                                    PressureControllerMeasureValue value = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                                    value.CurrentPressure = new Pressure(UnitConverter.TransferUnit(value.CurrentPressure.P, value.CurrentPressure.Unit, range.Unit), range.Unit.Name);
                                    RealControllerValue = value;
                                    if (RealControllerValue != null && RealControllerValue.StableState)     //压力控制器打到稳压之后
                                    {
                                        // After the controller reports stable, the loop waits
                                        // ExerciseDelayAfterStablity × 2 ticks of 500 ms, that is
                                        // the setting in seconds. For example, 5 gives 10 ticks,
                                        // or 5 s. Skip and stop are checked on each tick.
                                        for (int j = 0; j < GlobalParam.Instance.ExerciseDelayAfterStablity * 2; j++)
                                        {
                                            if (IsSkipExercise || ProgramStatus == TestProgramStatus.Stopping)
                                                return;
                                            Thread.Sleep(500);
                                        }
                                        break;
                                    }
                                }
                                else
                                {
                                    // Without a real controller (null or virtual), arrival is
                                    // judged from RealReferencePressure, and value is the target
                                    // minus the reference.
                                    double value = (targetPressure - RealReferencePressure).P;
                                    // A zero target counts as reached when the reference lies
                                    // within ± resolutionValue of it. For example, with a 6 kPa
                                    // tolerance, a reading of 4 kPa passes.
                                    if (targetPressure.P == 0)
                                    {
                                        if (Math.Abs(value) < resolutionValue)
                                        {
                                            // In test mode, each reached point is held for 100 ×
                                            // 100 ms (10 s), and skip and stop are still checked
                                            // every 100 ms.
                                            if (SystemTestDevice.IsTestMode)        //测试模式
                                            {
                                                for (int k = 0; k < 100; k++)
                                                {
                                                    Thread.Sleep(100);
                                                    if (IsSkipExercise || ProgramStatus == TestProgramStatus.Stopping)
                                                        return;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // A positive target only has to be approached from below.
                                        // For example, target 600 with tolerance 6 is reached once
                                        // the reference is at least 594, and overshoot also
                                        // counts.
                                        if (targetPressure.P > 0)
                                        {
                                            if (RealReferencePressure.P >= (targetPressure.P - resolutionValue))
                                            {
                                                if (SystemTestDevice.IsTestMode)        //测试模式
                                                {
                                                    for (int k = 0; k < 100; k++)
                                                    {
                                                        Thread.Sleep(100);
                                                        if (IsSkipExercise || ProgramStatus == TestProgramStatus.Stopping)
                                                            return;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // A negative target is reached once the reference is
                                            // at or below the target plus the tolerance. For
                                            // example, target -100 with tolerance 1 is reached at
                                            // -99 or lower.
                                            if (RealReferencePressure.P <= (targetPressure.P + resolutionValue))
                                            {
                                                if (SystemTestDevice.IsTestMode)        //测试模式
                                                {
                                                    for (int k = 0; k < 100; k++)
                                                    {
                                                        Thread.Sleep(100);
                                                        if (IsSkipExercise || ProgramStatus == TestProgramStatus.Stopping)
                                                            return;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                                // The gap between polls is 150 ms, in addition to the 100 ms read
                                // delay on the real-controller path.
                                Thread.Sleep(150);
                            }

                            #endregion


                            // The point is marked done only after the wait loop breaks, never on
                            // the early-return paths.
                            ExercisePoints[i].IsFinished = true;
                            ExercisePoints[i].IsCalibrating = false;
                        }

                        #endregion
                    }

                    // The status switches here so the panel can offer finish and redo. The thread
                    // then blocks in the loop below until the user chooses.
                    ProgramStatus = TestProgramStatus.ExerciseFinishing;
                    #region [wait for finishing of exercise and redo]

                    // 此处应该等待，让用户确认是否完成验证或确认重验
                    while (true)
                    {
                        // Redo is checked first, so it wins over a finish set at the same moment,
                        // and the outer loop runs another pass.
                        if (IsRedoExercise) break;
                        if (IsFinishExercise || ProgramStatus == TestProgramStatus.Stopping || _IsHandStop)
                            return;
                        Thread.Sleep(150);
                    }

                    //若是重验，则不等待，直接开展重验
                    if (IsRedoExercise)
                    { }
                    //若验证完成，则等待指定的时间
                    else
                    {
                        // This check repeats the exit conditions of the wait loop. The loop only
                        // breaks on redo, which takes the other branch.
                        if (IsFinishExercise || ProgramStatus == TestProgramStatus.Stopping || _IsHandStop)
                            return;
                        Thread.Sleep(200);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any other exception is logged and swallowed, so the caller never sees a failed
                // exercise except through the panel state set in finally.
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                // On every exit path the working devices are resolved again and the exercise panel
                // is released and closed, including the early returns inside the loops.
                WorkingReference = null;
                WorkingPressureController = null;
                GetWorkingSolutionDevice();
                CanCloseExercisePanel = true;
                IsOpenExercisePanel = false;
            }
        }

        /// <summary>
        /// 关闭验证面板
        /// </summary>
        private void CloseExercisePanel()
        {
        }

        /// <summary>
        /// 跳过验证流程
        /// </summary>
        private void SkipExercise()
        {
            // ExerciseCalibration polls this flag, and setting it makes the wait loops return
            // without finishing the remaining points.
            IsSkipExercise = true;
        }

        /// <summary>
        /// 结束验证流程
        /// </summary>
        private void FinishExercise()
        {
            // This ends the wait after the last point. ExerciseCalibration sees the flag in its
            // finishing loop and returns.
            IsFinishExercise = true;
        }

        /// <summary>
        /// 验证重做，取消验证按钮被按下时候所进行的操作
        /// </summary>
        private void RedoExercise()
        {
            // The finishing loop in ExerciseCalibration sees this flag and starts another full
            // pass over the exercise points.
            IsRedoExercise = true;
        }

        /// <summary>
        /// 控制压力控制器输出压力
        /// 输出压力后，由使用方自行控制参考压力及线性度值
        /// </summary>
        public virtual ControlPressureStatus ExecuteControlPressure(Pressure targetPressure, int controlDelay = 100)
        {
            // 如果压力控制器存在则控制压力控制器输出压力值
            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                // Only a real (non-virtual) controller is driven. Otherwise the method reports OK
                // without doing anything.
                try
                {
                    SetTargetPressure(targetPressure);
                }
                catch (PressureControllerSetPressureException ex)
                {
                    // When the set point is out of the controller's reach, the user is asked
                    // whether to skip. Yes gives Skip and anything else gives Error, while other
                    // exception types go back to the caller.
                    if (ex.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.SetPointFlowOut)
                    {
                        MessageBoxResult result = MessageBoxResult.None;
                        DispatcherInvoke(() =>
                        {
                            string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTFLOWOUTSKIP");
                            result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                        });
                        if (result == MessageBoxResult.Yes)
                            return ControlPressureStatus.Skip;
                        return ControlPressureStatus.Error;
                    }
                    else
                    {
                        throw ex;
                    }
                }

                // The settle delay has a floor of 100 ms. For example, 50 is raised to 100 and 300
                // stays 300.
                if (controlDelay < 100) controlDelay = 100;
                Thread.Sleep(controlDelay);
                PressureControllerMeasureValue value = (WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                // The live reading is converted to the target's unit before it is stored, so
                // RealControllerValue can be compared with the target directly.
                value.CurrentPressure = new Pressure(UnitConverter.TransferUnit(value.CurrentPressure.P, value.CurrentPressure.Unit, targetPressure.Unit), targetPressure.Unit.Name);
                RealControllerValue = value;
                return ControlPressureStatus.OK;
            }
            else
            {
                return ControlPressureStatus.OK;
            }
        }

        /// <summary>
        /// 设置压力控制器的输出压力
        /// </summary>
        /// <param name="targetPressure"></param>
        /// <exception cref="Cal2.Exceptions.PressureControllerSetPressureException" />
        public virtual bool SetTargetPressure(Pressure targetPressure)
        {
            // ret holds the result of the last attempt made.
            bool ret = true;

            //如果发送点是表压零点，则特殊处理 
            if (targetPressure == PressureControllerVentArgs.GAUGE_PRESSURE_ZERO)
            {
                // A gauge-pressure zero target is handed to the venting routine along with a
                // callback that sets the target. If venting reports false, the zero is sent
                // straight to the controller.
                ret = VentPressureJunctionBoardAndPressureController(() => SetTargetPressureHandleException(targetPressure));
                if (!ret)
                {
                    ret = SetTargetPressureHandleException(targetPressure); // 如果压力接点板打开失败，则使用压力控制器打开
                }
            }
            else
            {
                // Every non-zero target goes directly to the controller path.
                ret = SetTargetPressureHandleException(targetPressure);
            }

            return ret;
        }

        /// <summary>
        /// 设置压力控制器的输出值，（设置异常则（强制）中断实验
        /// </summary>
        /// <param name="targetPressure"></param>
        /// <exception cref="PressureControllerSetPressureException" />
        public virtual bool SetTargetPressureHandleException(Pressure targetPressure)
        {
            // In test mode no device is touched and success is reported.
            if (SystemTestDevice.IsTestMode) return true;

            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                // The loop repeats only when the user chooses Retry or Pause after a control
                // error. Every other outcome returns or throws.
                while (true)
                {
                    try
                    {
                        // The target is recorded before each attempt, and IsUseSetPointValue is
                        // cleared. Only the Skip choice sets it back to true.
                        ReverseCalibationTargetPressureValue = targetPressure.P;
                        IsUseSetPointValue = false;
                        bool finished = false;
                        bool ret = true;

                        #region [设置压力控制器]

                        var controller = WorkingPressureController.CommInstance as IPressureController;
                        // A step controller in AsController slew mode is not given a set point
                        // directly. The direction runs from the current reference to the target,
                        // step control starts with StepControllerStepValue, and finished stops the
                        // normal send below. In other modes step control is paused, and the target
                        // is sent normally.
                        if (controller is IStepPressureController)
                        {
                            if (_CurrentSlewRateMode == SlewRateMode.AsController)
                            {
                                Pressure temp = RealReferencePressure;
                                // Without a reference reading, the target itself is used as the
                                // starting value for the direction calculation.
                                if (temp == Pressure.Empty)
                                {
                                    temp = targetPressure;
                                }
                                // A sign of zero or more is treated as increasing pressure.
                                int sign = Cal2.MetrologyBase.PressureSwitchTestStroke.CalculateSign(temp.P, targetPressure.P);
                                bool increase = sign >= 0;
                                double step = GlobalParam.Instance.StepControllerStepValue;

                                InitializeStepControl(increase, step);

                                ContinueStepControl();

                                finished = true;
                            }
                            else
                            {
                                PauseStepControl();
                            }
                        }

                        if (!finished)
                        {
                            // A false return from the controller is turned into an OtherError
                            // exception further down, so it reaches the same retry prompt.
                            ret = controller.SetTargetPressure(targetPressure);
                            finished = true;
                            // 在设置压力时为压力控制器使用的量程注入
                            if (WorkingPressureController.CommInstance is IMultiControlModuleOrRange)
                            {
                                // Each distinct inner module range, matched by Up and Down, is
                                // added once to WorkingPressureControllerUsingRange and converted
                                // to the target's unit.
                                PressureRange range =
                                    (WorkingPressureController.CommInstance as IMultiControlModuleOrRange).GetCurrentInnerModuleControlRange();
                                if (range != null && !range.IsEmpty() &&
                                    WorkingPressureControllerUsingRange.FindIndex(
                                        rg => rg.Up == range.Up && rg.Down == range.Down) == -1)
                                {
                                    WorkingPressureControllerUsingRange.Add(range.ConvertTo(targetPressure.Unit));
                                }
                            }

                            // 设置压力控制器切换控制模块，
                            if (IsAllowControllerSwitchControlModule)
                            {
                                // When switching control modules is allowed, the module now in use
                                // is read back after every set.
                                ControllerCurrentControlModule =
                                    (WorkingPressureController.CommInstance as IManualSwitchControlPressureModule).
                                        GetCurrentControlModuleInfo();
                            }

                            //在设置压力控制器时，保存当前正在使用的测量模块。
                            if (IsAllowSwitchMeasureModule)
                            {
                                // The current measure module is stored. The list of used modules
                                // is created on first use and holds each serial number once.
                                SwitchableMeasureModuleInfo module =
                                    (WorkingPressureController.CommInstance as IManualSwitchMeasurePressureModule).
                                        GetCurrentMeasureModuleInfo();
                                CurrentMeasureModule = module;
                                if (WorkingPressureControllerUsingMeasureModules == null)
                                    WorkingPressureControllerUsingMeasureModules = new List<SwitchableMeasureModuleInfo>();
                                if (module != null &&
                                    WorkingPressureControllerUsingMeasureModules.FindIndex(
                                        m => m.SerialNumber == module.SerialNumber) == -1)
                                {
                                    WorkingPressureControllerUsingMeasureModules.Add(module);
                                }
                            }
                        }


                        #endregion

                        if (!ret)
                        {
                            throw new PressureControllerSetPressureException(PressureControllerSetPressureException.ControlExceptionType.OtherError);
                        }

                        return true;
                    }
                    catch (PressureControllerSetPressureException pcEx)
                    {
                        // Once the program is finished, stopping or stopped, a control error shows
                        // no prompt and the target is not sent again.
                        if (IsTestProgramFinishedOrStoppingOrStopped)
                            return false;
                        // Control errors are only handled here while the program is still running.
                        if (!IsTestProgramFinishedOrStoppingOrStopped)
                        {
                            // An OtherError offers Retry, Skip and Pause, and Pause is left out in
                            // adjustment mode. The default Cancel result falls into the pause
                            // branch.
                            if (pcEx.ExceptionType == PressureControllerSetPressureException.ControlExceptionType.OtherError)
                            {
                                MessageBoxResult result = MessageBoxResult.None;
                                DispatcherInvoke(() =>
                                {
                                    string caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                                    string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLERRORRETRY");
                                    string messagePressure = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_MEASUREPRESSURE");
                                    string targetPre = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TARGETPRESSURE");
                                    // The reference is shown as "---" when no usable reading
                                    // exists, whether it is null or NaN.
                                    string currentValue = (RealReferencePressure == null || Double.IsNaN(RealReferencePressure.P)) ? "---" : RealReferencePressure.ToString();
                                    string preValue = string.Format("{0}: {1}; {2}: {3}", messagePressure, currentValue, targetPre, targetPressure);
                                    message = message + System.Environment.NewLine + preValue;
                                    ACalMessageBoxButton retry = new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"), ClickResult = MessageBoxResult.Yes };
                                    ACalMessageBoxButton skip = new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_SKIP"), ClickResult = MessageBoxResult.No };
                                    ACalMessageBoxButton pause = new ACalMessageBoxButton { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_PAUSE"), ClickResult = MessageBoxResult.Cancel, IsDefault = true };
                                    List<ACalMessageBoxButton> buttons = new List<ACalMessageBoxButton>();
                                    if (IsInAdjustmentMode)
                                    {
                                        buttons = new List<ACalMessageBoxButton> {retry, skip};
                                    }
                                    else
                                    {
                                        buttons = new List<ACalMessageBoxButton> { retry, skip, pause };
                                    }
                                    result = ACalMessageBox.ShowQuestion(caption, message, buttons, MessageBoxResult.Cancel);
                                });
                                // Retry sends the same target again from the top of the loop.
                                if (result == MessageBoxResult.Yes)     // 重试
                                {
                                    continue;
                                }
                                else if (result == MessageBoxResult.No) // 跳过
                                {
                                    // Skip tells the caller to use the set-point value instead of
                                    // a measured one, and returns false.
                                    IsUseSetPointValue = true;
                                    return false;
                                }
                                else                                   // 暂停
                                {
                                    // After SetPauseStatus the loop continues, so the same target
                                    // is sent again once the method carries on.
                                    SetPauseStatus();
                                }
                            }
                            else
                            {
                                // Any other control error type is shown to the user with its
                                // reason and then rethrown to the caller.
                                DispatcherInvoke(() =>
                                {
                                    string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLERRORREASON") + pcEx.Message;
                                    ACalMessageBox.ShowWarningAndError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                                });
                                throw pcEx;
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // Unexpected errors are shown with their message and rethrown. They are
                        // not retried.
                        DispatcherInvoke(() =>
                        {
                            string message = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROLERRORREASON") + ex.Message;
                            ACalMessageBox.ShowWarningAndError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                        });
                        throw ex;
                    }
                }
            }
            
            // There is no real controller to drive, so success is reported.
            return true;
        }

        /// <summary>
        /// 零点规整化
        /// 负压规整化
        /// </summary>
        /// <returns></returns>
        public Pressure ZeroTargetPressureHandle(Pressure targetPressure)
        {
            // The target is copied from its value and unit name, so the adjustments below leave
            // the caller's object untouched.
            Pressure pressure = new Pressure(targetPressure.P, targetPressure.Unit.Name);
            if (SystemTestDevice.IsTestMode) return pressure;

            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                // An exact zero is replaced by 0.01% of the controller's rated span, converted to
                // the target unit. For example, rated 0 to 1000 kPa gives 0.1 kPa, and a rated
                // range at or below zero such as -100 to 0 kPa gives -0.01 kPa.
                if (pressure.P == 0)
                {
                    //0位规整
                    PressureRange ratedRnage = (WorkingPressureController.CommInstance as IPressureController).RatedRange;
                    // With an empty rated range, the zero target is returned unchanged and the
                    // invalid-range check is skipped.
                    if (ratedRnage.IsEmpty()) return pressure;

                    double value = Math.Abs(ratedRnage.Up.P - ratedRnage.Down.P)*0.0001;
                    if (ratedRnage.Down.P <= 0 && ratedRnage.Up.P <= 0) //若压力范围都小于等于0，则零点规整为最小的负值
                    {
                        value = -value;
                    }

                    pressure = Pressure.ConvertTo(new Pressure(value, ratedRnage.Unit.Name), pressure.Unit);
                }
                //负压规整
                PressureRange[] invalidRanges = (WorkingPressureController.CommInstance as IPressureController).InvalidRange;
                // A target strictly inside an invalid range is moved to that range's Up bound, or
                // to its Down bound when Up is zero. Only the first matching range is applied.
                foreach (var range in invalidRanges)
                {
                    if (pressure > range.Down && pressure < range.Up)
                    {
                        if (range.Up.P != 0)
                            pressure = Pressure.ConvertTo(range.Up, pressure.Unit);
                        else //若范围的Up为0：本来输出不到，那么否则就是输出最小
                            pressure = Pressure.ConvertTo(range.Down, pressure.Unit);
                        break;
                    }
                }
            }

            return pressure;
        }

        /// <summary>
        /// 将反向校验（负压规整化后）的反向压力输出
        /// </summary>
        /// <param name="targetPressure"></param>
        /// <returns></returns>
        public Pressure InvalidRangeTargetPressureHandle(Pressure targetPressure)
        {
            // The target is copied so the caller's value stays as it was, and test mode returns
            // the copy unchanged.
            Pressure pressure = new Pressure(targetPressure.P, targetPressure.Unit.Name);
            if (SystemTestDevice.IsTestMode) return pressure;

            if (WorkingPressureController != null && !WorkingPressureController.CommInstance.IsVirtualed)
            {
                //负压规整
                PressureRange[] invalidRanges = (WorkingPressureController.CommInstance as IPressureController).InvalidRange;
                foreach (var range in invalidRanges)
                {
                    // A target inside an invalid range, as judged by Contains, is converted to the
                    // range unit and replaced by whichever bound GetTheNearestOne picks, then
                    // converted back. For example, with an invalid range of -5 to 5 kPa and a
                    // target of -2 kPa, the candidates are -5 and 5.
                    if (range.Contains(pressure))
                    {
                        Pressure ppp = Pressure.ConvertTo(pressure, range.Unit);
                        double converV = ppp.P;
                        List<double> rangeV = new List<double> { range.Down.P, range.Up.P };
                        double invalidRangeExitV = GetTheNearestOne(converV, rangeV);
                        Pressure fillBackP = new Pressure(invalidRangeExitV, range.Unit.Name);
                        pressure = Pressure.ConvertTo(fillBackP, pressure.Unit);
                        break;
                    }
                }
            }

            return pressure;
        }

        #endregion
    }
}
