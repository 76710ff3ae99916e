/*
 * Handles calibration events for an electric contact test program. One handler tells the device to
 * stop switch auto-measurement narrowly. Another copies the panel's switch reading into the event
 * arguments and then releases a waiting calibration step. The forced-stop override visits every
 * multiplex switch before the base stop runs.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Pressure;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public partial class ISO17025_ElectricContactTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        private void Process_SetSwitchAutoMeasureStopNarrow(CalibrationEventArgs e)
        {
            // The cast throws if the event's device does not implement IPressureSwitchAutoMeasure.
            IPressureSwitchAutoMeasure psam = (IPressureSwitchAutoMeasure)e.CommInstance;

            psam.SetSwitchAutoMeasureStopNarrow();
        }


        /// <summary>
        /// 从电接点压力开关检定器获得压力开关状态和动作的压力值
        /// </summary>
        /// <param name="e"></param>
        private void Process_GetSwitchValue(CalibrationEventArgs e)
        {
            // With as, a panel of any other type yields null, so the panel must be this type.
            ISO17025_ElectricContactTestPanelViewModel tp = e.UUTTestPanel as ISO17025_ElectricContactTestPanelViewModel;
            // The prior reading is saved here so it stays available after the new one overwrites
            // it.
            e.ActionStatusOld = e.ActionStatus;//记录上一个状态
            e.ActionPressureOld = e.ActionPressure;//记录上一个动作值
            e.ActionStatus = tp.SwitchValue.Status2;
            // The pressure is converted to the calibration range's unit, and only its numeric
            // value is kept.
            e.ActionPressure = Pressure.ConvertTo(tp.SwitchValue.ActionPressure2, e.CalibrationProfile.Range.Unit)
                .P;
            // The event is signalled last, so the released waiter sees all four updated values.
            _WaitCalibrationProcessEvent.Set();
        }

        private void Process_SetControllerVent(CalibrationEventArgs e)
        {
        }

        /// <summary>
        /// 强制停止
        /// </summary>
        protected override void StopPressureMultiplexSwitch()
        {
            // ForAll blocks until every switch is processed, so the base stop runs afterwards.
            this.AllPressureMultiplexSwitchs.AsParallel().ForAll(pressureMultiplexSwitch =>
            {
                if (pressureMultiplexSwitch.CommInstance != null && !pressureMultiplexSwitch.CommInstance.IsVirtualed)
                {
                }
            });
            //开关归0
            base.StopPressureMultiplexSwitch();
        }

        private delegate void CalibrationEventHandler(CalibrationEventArgs e);
    }
}
