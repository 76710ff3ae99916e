/*
 * Backs a dialog that shows a list of auto-scanned devices and asks the user to confirm them. OK
 * is enabled only while every device in the list has a non-empty SelectedSN. OK closes the dialog
 * with true and Cancel closes it with false.
 */
namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;

    public class ConfirmDeviceCommViewModel : ViewModel
    {
        private ObservableCollection<AutoScanConfirmDevice> _AutoScanConfirmDeviceList;

        public ObservableCollection<AutoScanConfirmDevice> AutoScanConfirmDeviceList
        {
            get { return _AutoScanConfirmDeviceList; }
            set { SetPropertyValue(ref _AutoScanConfirmDeviceList, value, () => AutoScanConfirmDeviceList); }
        }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public bool CanSave
        {
            get
            {
                // All returns true for an empty list, so OK is enabled when there are no devices.
                // The list must not be null when this is evaluated.
                return AutoScanConfirmDeviceList.All(t => (false == string.IsNullOrEmpty(t.SelectedSN)));          
            }
        }

        public ConfirmDeviceCommViewModel(ObservableCollection<AutoScanConfirmDevice> AutoScanConfirmDeviceList)
        {
            this.AutoScanConfirmDeviceList = AutoScanConfirmDeviceList;
            // The can-execute delegate reads CanSave again each time it is evaluated, so
            // serial-number choices made after construction are taken into account.
            OKCommand = new DelegateCommand(Save, () => this.CanSave);
            CancelCommand = new DelegateCommand(Cancel);
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }


        private void Save()
        {
            this.RaiseCloseRequest(true);
        }
    }
}
