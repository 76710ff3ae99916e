/*
 * Carries one pressure switch reading between calibration steps, together with the communication
 * object, profile and panel it belongs to. The status properties compare the current reading with
 * the previous one and with the original status, to find a new switch action and say whether it
 * moves away from the original status or back to it.
 */
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase.Electricity;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.Entities
{
    class CalibrationEventArgs : EventArgs
    {
        public IPressureSwitchAutoMeasure CommInstance;
        public PressureCalibrationProfile CalibrationProfile;
        public SwitchStatus OriginalStatus;
        public UUTTestPanelViewModelBase UUTTestPanel;
        public SwitchStatus ActionStatus;
        public double ActionPressure;
        /// <summary>
        /// The previous reading; an action counts only when the status differs from this.
        /// </summary>
        public SwitchStatus ActionStatusOld;
        public double ActionPressureOld;
        public bool IsOccurred
        {
            get
            {
                // A status change is accepted only with a known status and a real pressure. For
                // example, old status A and new status B at 2.0 gives true, while the same status
                // or a NaN pressure gives false.
                if ((this.ActionStatus != SwitchStatus.Unknown) && (this.ActionStatus != this.ActionStatusOld) && !double.IsNaN(this.ActionPressure))
                    return true;
                else
                    return false;
            }
        }
        public bool IsOddNumberAction
        {
            get
            {
                // True when the new status differs from the original, such as the first change.
                if (this.IsOccurred && (this.ActionStatus != this.OriginalStatus))
                    return true;
                else
                    return false;
            }
        }
        public bool IsEvenNumberAction
        {
            get
            {
                // True when the status returns to the original value.
                if (this.IsOccurred && (this.ActionStatus == this.OriginalStatus))
                    return true;
                else
                    return false;
            }
        }
    }
}
