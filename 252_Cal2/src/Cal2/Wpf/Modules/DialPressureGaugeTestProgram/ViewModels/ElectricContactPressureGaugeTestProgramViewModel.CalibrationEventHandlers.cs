/*
 * Watches the test program's status on a worker thread and dispatches the device steps that each
 * status change needs. CatchProgramStatus polls ProgramStatus every 10 ms while
 * _IsHandleCalibrationEvent is true. It reacts once to each change: a stop runs auto-measure stop,
 * venting and then EnterStopingStatus, while any status other than pausing releases
 * _WaitHandleCalibrationEvent. The Enter methods coordinate through two wait handles.
 * _WaitHandleCalibrationEvent holds a paused calibration, and _WaitCalibrationProcessEvent
 * releases a step that is waiting for a device action.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public partial class ElectricContactPressureGaugeTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        private void CatchProgramStatus(object arg)
        {
            var e=arg as CalibrationEventArgs;
            var isFirst = true;
            // Starting from NoStartup means a program still in NoStartup triggers nothing, while
            // any other starting status is handled on the first pass.
            var oldProgramStatus = TestProgramStatus.NoStartup;
            while (_IsHandleCalibrationEvent)
            {
                if (ProgramStatus != oldProgramStatus)
                {
                    oldProgramStatus = ProgramStatus;
                    isFirst = false;
                }
                // isFirst is false only just after a change is seen, so each new status is acted
                // on once before isFirst is set back to true.
                if (!isFirst)
                {
                    // No action is taken here, so _WaitHandleCalibrationEvent is not set for a
                    // pause.
                    if (ProgramStatus==TestProgramStatus.Pausing)
                    {
                    }
                    else if (ProgramStatus == TestProgramStatus.Stopping)//停止
                    {
                        //当点击“停止”或发生异常的时候，自动执行“停止”动作

                        //1.停止自动测量(默认操作，为了能够安全归位而已)
                        InvokeHandleCalibrationEvent(new CalibrationEventHandler(Process_SetSwitchAutoMeasureStop), e);

                        //2.放空压力(默认操作，为了能够回到初始状态而已)
                        InvokeHandleCalibrationEvent(new CalibrationEventHandler(Process_SetControllerVent), e);

                        //3.由检定改为"停止"状态，并退出循环(默认操作，为了能够回到初始状态而已)
                        InvokeHandleCalibrationEvent(new CalibrationEventHandler(EnterStopingStatus), null);
                    }
                    else //"开始"(或为变成"暂停"状态)
                    {
                        // Any other status, for example resuming after a pause, sets the gate so a
                        // step blocked in EnterPausingStatus can go on.
                        EnterCalibratingStatus(null);
                    }
                    isFirst = true;
                }
                //释放当前线程的执行权力
                Thread.Sleep(10);
            }
        }

        private void EnterPausingStatus(CalibrationEventArgs e)
        {
            // Blocks the calling thread until EnterCalibratingStatus or EnterStopingStatus sets
            // this handle.
            _WaitHandleCalibrationEvent.WaitOne();
        }
        private void EnterStopingStatus(CalibrationEventArgs e)
        {
            // Clearing the flag ends the CatchProgramStatus loop after its current pass, and
            // setting the handle afterwards wakes a paused step so it does not stay blocked.
            _IsHandleCalibrationEvent = false;
            _WaitHandleCalibrationEvent.Set();
            Thread.Sleep(1);
            _WaitCalibrationProcessEvent.Set();//结束检定前的等待，以便退出检定循环
        }
        private void EnterCalibratingStatus(CalibrationEventArgs e)
        {
            _WaitHandleCalibrationEvent.Set();
        }

        #region 子线程挂钩开关控制器真空泵的响应方法
        private void Process_SetSwitchPressureRange(CalibrationEventArgs e)
        {
            var p = e.CommInstance as IPressureSwitchAutoMeasure;
            // The lower bound and unit come from the profile range, but the upper bound is then
            // replaced by the value from PressureRangeUpperTargetPressureHandle.
            var pr = new PressureRange(e.CalibrationProfile.Range.Down.P, e.CalibrationProfile.Range.Up.P, e.CalibrationProfile.Range.Unit);
            pr.Up = PressureRangeUpperTargetPressureHandle();
            p.SetSwitchPressureRange(pr);
        }

        #endregion

        #region 子线程挂钩压力开关的响应方法
        private void Process_SetSwitchAutoMeasureStop(CalibrationEventArgs e)
        {
            var p = e.CommInstance as IPressureSwitchAutoMeasure;
            p.SetSwitchAutoMeasureStop();
            // Signalling here releases the process waiting on this step, including during the stop
            // sequence.
            _WaitCalibrationProcessEvent.Set();
        }

        private void Process_SetSwitchAutoMeasureStart(CalibrationEventArgs e)
        {
            var p = e.CommInstance as IPressureSwitchAutoMeasure;
            p.SetSwitchAutoMeasureStart();
        }
        private void Process_SetSwitchAutoMeasureStopNarrow(CalibrationEventArgs e)
        {
            var p = e.CommInstance as IPressureSwitchAutoMeasure;
            p.SetSwitchAutoMeasureStopNarrow();//可用于外部方式处理,也可用于自动遍历处理
        }
        private void Process_GetSwitchValue(CalibrationEventArgs e)
        {
            var pstpvm = e.UUTTestPanel as ElectricContactPressureGaugeTestPanelViewModel;//转换为所需要的具体测试面板
            e.ActionStatusOld = e.ActionStatus;//把正确的状态都赋值给旧状态
            e.ActionPressureOld = e.ActionPressure;//把正确的压力值都赋值给旧压力
            // Status2 and ActionPressure2 become the new current values, and the pressure is
            // converted into the profile's range unit so it matches the saved old value.
            e.ActionStatus = pstpvm.SwitchValue.Status2;
            e.ActionPressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, e.CalibrationProfile.Range.Unit).P;//有交点的压力值
            _WaitCalibrationProcessEvent.Set();
        }
        private void Process_SetControllerVent(CalibrationEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Every handler passed to InvokeHandleCalibrationEvent uses this signature, and since
        /// EnterStopingStatus is passed null, a handler given null must not read e.
        /// </summary>
        private delegate void CalibrationEventHandler(CalibrationEventArgs e);//声明了一个委托类型的处理方法
    }
}
