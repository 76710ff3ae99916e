/*
 * Dialog over a calibration item collection supplied by the caller. The same collection instance
 * is exposed, not a copy. Save and Cancel only set the dialog result, so Cancel does not undo
 * changes made to that collection. Saving can be disabled through the constructor flag.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Business.ViewModels
{
    public class EditCalibrationItemListViewModel : ViewModel
    {
        public IDelegateCommand SaveCommand
        {
            get;
            set;
        }

        public IDelegateCommand CancelCommand
        {
            get;
            set;
        }
        private ObservableCollection<CalibrationItem> _CalibrationItemList;
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value); }
        }

        private bool _IsEnableSave = false;
        public bool IsEnableSave
        {
            get { return _IsEnableSave; }
            set { SetPropertyValue(ref _IsEnableSave, value); }
        }


        public EditCalibrationItemListViewModel(ObservableCollection<CalibrationItem> calibrationItemList,bool isCanSave)
        {
            IsEnableSave = isCanSave;
            Initialization();
            CalibrationItemList = calibrationItemList;
        }

        private void Initialization()
        {
            CancelCommand = new DelegateCommand(Cancel);
            // The can-execute lambda reads IsEnableSave each time it is queried, so Save is
            // available only while that property is true.
            SaveCommand = new DelegateCommand(Save, () => IsEnableSave);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        private void Save()
        {
            RaiseCloseRequest(true);
        }
    }
}
