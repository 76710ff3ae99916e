/*
 * View model for a dialog that holds four stability settings: a count limit, a time limit,
 * stability and pressure control accuracy. Each property raises change notification through
 * SetPropertyValue. It is filled either from a PressureCalibrationProfile or from four separate
 * values. Its OK command only requests closing with a true result. This class never writes edited
 * values back to a profile.
 */
using System.Diagnostics.Contracts;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    public class JudgeStableInforViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }

        private int _LimitCountCapacity;

        public int LimitCountCapacity
        {
            get { return _LimitCountCapacity; }
            set
            {
                // SetPropertyValue stores the value and notifies bindings, so the dialog's fields
                // update when the constructors assign them.
                SetPropertyValue(ref _LimitCountCapacity, value, () => LimitCountCapacity);
            }
        }

        private int _LimitTimeCapacity;

        public int LimitTimeCapacity
        {
            get { return _LimitTimeCapacity; }
            set
            {
                SetPropertyValue(ref _LimitTimeCapacity, value, () => LimitTimeCapacity);
            }
        }

        private double _Stability = 0.0;

        public double Stability
        {
            get { return _Stability; }
            set
            {
                SetPropertyValue(ref _Stability, value, () => Stability);
            }
        }

        private double _PressureControlAccuracy = 0.0;

        public double PressureControlAccuracy
        {
            get { return _PressureControlAccuracy; }
            set
            {
                SetPropertyValue(ref _PressureControlAccuracy, value, () => PressureControlAccuracy);
            }
        }
        
        /// <summary>
        /// Copies the four values out of the profile once, so later edits change only this view
        /// model and leave the profile as it was.
        /// </summary>
        public JudgeStableInforViewModel(PressureCalibrationProfile profile)
        {
            OKCommand = new DelegateCommand(OK);
            LimitCountCapacity = profile.LimitCountCapacity;
            LimitTimeCapacity = profile.LimitTimeCapacity;
            Stability = profile.Stability;
            PressureControlAccuracy = profile.PressureControlAccuracy;
        }

        public JudgeStableInforViewModel(int limitCountCapacity, int limitTimeCapacity, double stability,double pressureControlAccuracy)
        {
            OKCommand = new DelegateCommand(OK);
            LimitCountCapacity = limitCountCapacity;
            LimitTimeCapacity = limitTimeCapacity;
            Stability = stability;
            PressureControlAccuracy = pressureControlAccuracy;
        }

        /// <summary>
        /// Requests that the view close with true as the result. No command in this class closes
        /// with false.
        /// </summary>
        private void OK()
        {
            RaiseCloseRequest(true);
        }
    }
}
