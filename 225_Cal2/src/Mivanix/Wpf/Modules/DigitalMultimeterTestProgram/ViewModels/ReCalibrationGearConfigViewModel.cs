/*
 * Backs a dialog that lists DigitalMultimeterGearProcess entries, each with a check box, plus a
 * select-all toggle. OK and Cancel raise a close request with true and false respectively, and
 * neither one changes GearProcesses.
 */
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.ViewModels
{
    public class ReCalibrationGearConfigViewModel : ViewModel
    {
        /// <summary>
        /// Starts as null and must be assigned before IsCheckedAll is changed, because that setter
        /// walks this collection.
        /// </summary>
        private ObservableCollection<DigitalMultimeterGearProcess> _GearProcesses = null;
        public ObservableCollection<DigitalMultimeterGearProcess> GearProcesses
        {
            get { return _GearProcesses; }
            set { SetPropertyValue(ref _GearProcesses, value, () => GearProcesses); }
        }

        public string View
        {
            get { return "ReCalibrationGearConfigView"; }
        }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }
        public bool IsCheckedAll {
            get { return _IsCheckedAll; }
            set {
                // The value is pushed into every entry's IsChecked only when SetPropertyValue
                // reports a change. Checking entries one by one never updates IsCheckedAll here,
                // so the two can disagree.
                if (SetPropertyValue(ref _IsCheckedAll, value, () => IsCheckedAll))
                {
                    GearProcesses.ForEach(t => t.IsChecked = value);
                }
            }
        }

        private bool _IsCheckedAll;

        public ReCalibrationGearConfigViewModel()
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
        }

        private void OK()
        {
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
