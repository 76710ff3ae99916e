/*
 * View model for a dialog holding a unit, set point, resolution, interval time and a pair of
 * switch-interval bounds. It has two commands, and each one requests that the dialog close.
 * AdjustSection requests a close with true only when the lower bound is below the upper bound and
 * resolution and interval time are non-negative. NextCalPoint requests a close with false whatever
 * the values are.
 */
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    [ExportViewModel("Cal2_ProNew_AdjustSwitchSectionViewModel")]
    public class AdjustSwitchSectionViewModel : ViewModel
    {
        string _Unit = string.Empty;
        double _SetPoint = 0.1;
        double _Resolution = 0.1;
        double _IntervalTime = 1;
        /// <summary>
        /// Both bounds start as NaN, and any comparison with NaN is false, so AdjustSection does
        /// nothing until both bounds hold numbers.
        /// </summary>
        double _SwitchIntervalLower = double.NaN;
        double _SwitchIntervalUpper = double.NaN;

        public IDelegateCommand AdjustSectionCommand { get; set; }
        public IDelegateCommand NextCalPointCommand { get; set; }

        public AdjustSwitchSectionViewModel()
        {
            this.AdjustSectionCommand = new DelegateCommand(AdjustSection);
            this.NextCalPointCommand = new DelegateCommand(NextCalPoint);
        }

        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => this.Unit); }
        }
        public double SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => this.SetPoint); }
        }
        public double Resolution
        {
            get { return _Resolution; }
            set { SetPropertyValue(ref _Resolution, value, () => this.Resolution); }
        }
        public double IntervalTime
        {
            get { return _IntervalTime; }
            set { SetPropertyValue(ref _IntervalTime, value, () => this.IntervalTime); }
        }
        public double SwitchIntervalLower
        {
            get { return _SwitchIntervalLower; }
            set { SetPropertyValue(ref _SwitchIntervalLower, value, () => this.SwitchIntervalLower); }
        }
        
        public double SwitchIntervalUpper
        {
            get { return _SwitchIntervalUpper; }
            set { SetPropertyValue(ref _SwitchIntervalUpper, value, () => this.SwitchIntervalUpper); }
        }


        void AdjustSection()
        {
            // Example: lower 1.5, upper 2.0, resolution 0.1 and interval 1 request a close with
            // true. Equal bounds such as 2.0 and 2.0, or a negative resolution, skip the call, and
            // nothing else happens here.
            if (this.SwitchIntervalLower < this.SwitchIntervalUpper &&
                this.Resolution >= 0 &&
                this.IntervalTime >= 0)
                this.RaiseCloseRequest(true);
        }

        void NextCalPoint()
        {
            // Requests a close with false without checking any of the entered values.
            this.RaiseCloseRequest(false);
        }
    }
}
