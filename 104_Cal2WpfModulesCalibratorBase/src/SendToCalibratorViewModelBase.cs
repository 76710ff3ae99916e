/*
 * Base view model for dialogs that send work to a calibrator: it builds Calibrators either from
 * the single calibrator handed to the constructor or from the list persisted by
 * CalibratorConfigSaveHelper. From that list it derives SelectableCalibrators, keeping only models
 * that have the capability a subclass reports through CurrentCapabilitie. Picking a calibrator
 * marks only entries with its serial number as checked and saves the list, while a scan merges
 * newly found checked devices in by serial number. Subclasses override CurrentCapabilitie and
 * CheckCalibratorCapabilities and call ConnectCalibrator to verify communication through a modal
 * dialog.
 */
using Cal2.Device;
using Cal2.DomainModel;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    public class SendToCalibratorViewModelBase : ViewModel
    {
        /// <summary>
        /// 設定關閉時的UI視窗
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        private bool _IsExternalSpecifiedCalibrator;
        /// <summary>
        /// True when the constructor received a calibrator; then Calibrators holds only that one
        /// and SelectableCalibrators is never filled by initialization.
        /// </summary>
        public bool IsExternalSpecifiedCalibrator
        {
            set { SetPropertyValue(ref _IsExternalSpecifiedCalibrator, value, () => IsExternalSpecifiedCalibrator); }
            get { return _IsExternalSpecifiedCalibrator; }
        }

        private ScanedCalibrators _CalibratorDevice;
        public ScanedCalibrators CalibratorDevice
        {
            get { return _CalibratorDevice; }
            set
            {
                // The follow-up work runs only when SetPropertyValue reports a change; assigning
                // null skips both the capability check and the save.
                if (SetPropertyValue<ScanedCalibrators>(ref _CalibratorDevice, value, () => CalibratorDevice))
                {
                    if (value != null)
                    { 
                        CheckCalibratorCapabilities(); 
                        // Persists the whole Calibrators list with this serial as the only checked
                        // entry, so the choice is remembered the next time the list is loaded.
                        this.UpdateOnlySelectedCalibrator(value.SerialNumber);
                    }
                }
            }
        }

        /// <summary>
        /// The base returns the type's default value; subclasses override it to name the capability
        /// their task needs, and both initialization and scanning filter on it.
        /// </summary>
        public virtual CalibratorCapabilities CurrentCapabilitie
        {
            get { return default(CalibratorCapabilities); }
        }

        Cursor _CursorStatus = Cursors.Arrow;
        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set { SetPropertyValue(ref _CursorStatus, value, () => CursorStatus); }
        }

        bool _IsDownloading = false;
        public bool IsDownloading
        {
            set
            {
                this.SetPropertyValue(ref _IsDownloading, value, () => IsDownloading);
                // Derived from the new IsDownloading value, so setting IsDownloading to true also
                // shows the wait cursor and setting it to false restores the arrow.
                this.CursorStatus = this.IsDownloading ? Cursors.Wait : Cursors.Arrow;
            }
            get { return _IsDownloading; }
        }

        bool _IsDeviceVersionTooLow;
        public bool IsDeviceVersionTooLow
        {
            set
            {
                SetPropertyValue(ref _IsDeviceVersionTooLow, value, () => IsDeviceVersionTooLow);
            }
            get { return _IsDeviceVersionTooLow; }
        }

        //這個用來記錄連線的所有校驗器
        private ObservableCollection<ScanedCalibrators> _Calibrators;
        public ObservableCollection<ScanedCalibrators> Calibrators
        {
            set { SetPropertyValue(ref _Calibrators, value, () => Calibrators); }
            get { return _Calibrators; }
        }
        //這個用來記錄連線的ReferenceCalibrator（可用的）
        private ObservableCollection<ScanedCalibrators> _SelectableCalibrators;
        /// <summary>
        /// Rebuilt as a new collection at initialization and after each accepted scan rather than
        /// edited in place; it stays null when a calibrator was passed in.
        /// </summary>
        public ObservableCollection<ScanedCalibrators> SelectableCalibrators
        {
            set { SetPropertyValue(ref _SelectableCalibrators, value, () => SelectableCalibrators); }
            get { return _SelectableCalibrators; }
        }

        #region delegate commands

        /// <summary>
        /// Only reruns the capability check; unlike setting CalibratorDevice, it does not change
        /// IsChecked flags or save the list.
        /// </summary>
        public IDelegateCommand CalibratorChangedCommand { get; private set; }
        public IDelegateCommand ScanCalibratorCommand { get; private set; }
        public IDelegateCommand CloseCommand { get; private set; }

        #endregion

        /// <summary>
        /// Construct
        /// </summary>
        public SendToCalibratorViewModelBase(ScanedCalibrators calibrator)
        {
            //delegate commands
            this.CalibratorChangedCommand = new DelegateCommand(CalibratorChanged);
            this.ScanCalibratorCommand = new DelegateCommand(ScanCalibrator);
            // InitialCalibrator runs inside this base constructor and calls the virtual
            // CurrentCapabilitie and CheckCalibratorCapabilities, so subclass overrides execute
            // before any subclass constructor body and must not rely on fields it sets.
            this.CloseCommand = new DelegateCommand(Close);

            //initial
            this.InitialCalibrator(calibrator);
        }

        /// <summary>
        /// initial calibrator
        /// </summary>
        /// <param name="calibrator"></param>
        private void InitialCalibrator(ScanedCalibrators calibrator)
        {
            if (calibrator != null)
            {
                this.IsExternalSpecifiedCalibrator = true;
                // Assigning the list before CalibratorDevice matters: the setter's
                // UpdateOnlySelectedCalibrator returns early while Calibrators is null.
                this.Calibrators = new ObservableCollection<ScanedCalibrators>() { calibrator };
                this.CalibratorDevice = calibrator;
            }
            else
            {
                this.IsExternalSpecifiedCalibrator = false;
                // The persisted list may be null, in which case SelectableCalibrators becomes an
                // empty collection.
                this.Calibrators = CalibratorConfigSaveHelper.LoadCalibratorList();
                if(Calibrators != null)
                {
                    var query = Calibrators.Where(m => m.CalibratorModel.HasCapabilities(CurrentCapabilitie)).ToList();
                    this.SelectableCalibrators = new ObservableCollection<ScanedCalibrators>(query);
                }
                else
                {
                    this.SelectableCalibrators = new ObservableCollection<ScanedCalibrators>();
                }

                // Prefers the calibrator saved as checked, otherwise the first selectable one;
                // with an empty list this yields null and the setter does nothing.
                this.CalibratorDevice = this.SelectableCalibrators.FirstOrDefault(d => d.IsChecked) ?? this.SelectableCalibrators.FirstOrDefault();
            }
        }

        private void CalibratorChanged()
        {
            CheckCalibratorCapabilities();
        }

        private void ScanCalibrator()
        {
            ScanCalibratorViewModel vm = new ScanCalibratorViewModel(false);
            // A null dialog result counts as cancelled, leaving every list untouched.
            if (_uiVisualizer.ShowDialog(Cal2.Wpf.ModuleBase.ModuleInventory.TASKMANAGEMENT_SCAN_CALIBRATOR_VIEW, vm) ?? false)
            {
                if (this.Calibrators == null)
                {
                    this.Calibrators = new System.Collections.ObjectModel.ObservableCollection<ScanedCalibrators>();
                }
                foreach (ScanedCalibrators calibrator in vm.ScanedDeviceList)
                {
                    // Only devices the user ticked in the scan dialog are merged.
                    if (!calibrator.IsChecked) continue;
                    int index = -1;
                    for (int i = 0; i < this.Calibrators.Count; i++)
                    {
                        // Matches by serial number, so a rescanned device replaces its earlier
                        // entry instead of being added twice; an unmatched device is appended.
                        if (this.Calibrators[i].SerialNumber == calibrator.SerialNumber) { index = i; break; }
                    }
                    if (index < 0)
                    {
                        this.Calibrators.Add(calibrator);
                    }
                    else
                    {
                        this.Calibrators[index] = calibrator;
                    }
                }

                // Merged devices arrive already checked, so this restores a single check. Example:
                // A is checked and the scan returns B; after the merge both are checked, and this
                // call unchecks B and saves. With no current device the serial is null and every
                // entry with a serial is unchecked.
                this.UpdateOnlySelectedCalibrator(this.CalibratorDevice?.SerialNumber);

                var query = Calibrators.Where(m => m.CalibratorModel.HasCapabilities(CurrentCapabilitie)).ToList();
                this.SelectableCalibrators = new ObservableCollection<ScanedCalibrators>(query);

                // After the merge the picked entry may be a new object with the same serial, which
                // makes the setter fire again and rerun the capability check.
                this.CalibratorDevice = this.SelectableCalibrators.FirstOrDefault(d => d.IsChecked) ?? this.SelectableCalibrators.FirstOrDefault();
            }

        }
  
        /// <summary>
        /// Hook for subclasses; the base class performs no check.
        /// </summary>
        public virtual void CheckCalibratorCapabilities()
        {
        }

        private void Close()
        {
            // Closes the dialog with a false result.
            this.RaiseCloseRequest(false);
        }

        protected bool ConnectCalibrator()
        {
            VerifyCalibratorCommunicationViewModel vm = new VerifyCalibratorCommunicationViewModel(this.CalibratorDevice);
            bool? result = _uiVisualizer.ShowDialog(Cal2.Wpf.ModuleBase.ModuleInventory.TASKMANAGEMENT_VERIFYCOMMUNICATION_VIEW, vm);
            // Returns true only when the verification dialog closes with true; false or null both
            // give false.
            if (!(result ?? false)) return false;
            return true;
        }

        private void UpdateOnlySelectedCalibrator(string serialNumber)
        {
            // Nothing is saved when there is no list.
            if (Calibrators == null) return;
            foreach (var item in Calibrators)
            {
                // Every entry whose serial equals the argument is checked, so duplicate serials
                // can leave more than one checked; a null argument unchecks entries that have a
                // serial.
                item.IsChecked = item.SerialNumber == serialNumber;
            }
            CalibratorConfigSaveHelper.SaveCalibratorList(Calibrators);
        }
    }
}
