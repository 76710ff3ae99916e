/*
 * Lets the user tick which enabled lab devices act as standard devices. The list is limited to the
 * device types it is given, and the devices passed in start out ticked. Each tick toggle rebuilds
 * StandardDeviceList from the ticked rows, so that list always holds the current choice. New and
 * edit dialogs reload the device list through Refurbish, which keeps the ticks across the reload.
 * Save and Cancel close the view with true or false.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.Config;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe
{
    public class ManageProbeViewModel : ViewModel
    {
        
        #region 界面属性
        private ObservableCollection<LabDevice> _LabDeviceList;
        public ObservableCollection<LabDevice> LabDeviceList
        {
            get
            {
                return _LabDeviceList;
            }

            set
            {
                SetPropertyValue(ref this._LabDeviceList, value, "LabDeviceList");
            }
        }

        private LabDevice _SelectedLabDevice;
        public LabDevice SelectedLabDevice
        {
            get
            {
                return _SelectedLabDevice;
            }

            set
            {
                SetPropertyValue(ref this._SelectedLabDevice, value, "SelectedLabDevice");
            }
        }

        private ObservableCollection<LabDevice> _StandardDeviceList;
        public ObservableCollection<LabDevice> StandardDeviceList
        {
            get { return _StandardDeviceList; }
            set { SetPropertyValue(ref _StandardDeviceList, value, "StandardDeviceList"); }
        }

        /// <summary>
        /// While this is true, SelectionChanged and MouseDown leave the ticks alone. Refurbish sets
        /// it around its own selection change. It raises no change notification.
        /// </summary>
        private bool _IsDefault;
        public bool IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }

        private List<String> _deviceTypeList;
        public List<string> DeviceTypeList
        {
            get { return _deviceTypeList; }
            set { SetPropertyValue(ref _deviceTypeList, value, "DeviceTypeList"); }
        }
        #endregion

        public IDelegateCommand SelectionChangedCommand { get; private set; }

        public IDelegateCommand MouseDownCommand { get; private set; }

        public IDelegateCommand DoubleClickCommand { get; private set; }

        public IDelegateCommand NewLabDeviceCommand { get; private set; }

        public IDelegateCommand EditLabDeviceCommand { get; private set; }

        public IDelegateCommand SaveLabDeviceCommand { get; private set; }

        public IDelegateCommand CancelLabDeviceCommand { get; private set; }

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Both lists must be non-null. Refurbish counts StandardDeviceList and filters on
        /// DeviceTypeList on its first run.
        /// </summary>
        public ManageProbeViewModel(ObservableCollection<LabDevice> standardDeviceList,List<string> deviceTypeList)
        {
            NewLabDeviceCommand = new DelegateCommand(NewLabDevice);
            EditLabDeviceCommand = new DelegateCommand(EditLabDevice);
            SaveLabDeviceCommand = new DelegateCommand(Save);
            CancelLabDeviceCommand = new DelegateCommand(Cancel);
            SelectionChangedCommand = new DelegateCommand<MouseButtonEventArgs>(SelectionChanged);
            MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseDown);
            DoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleClick);
            this.StandardDeviceList = standardDeviceList;
            this.DeviceTypeList = deviceTypeList;
            Refurbish();
        }

        /// <summary>
        /// Toggles the tick of the selected row, then rebuilds StandardDeviceList from all ticked
        /// rows. It does nothing to the tick when no row is selected or Refurbish is running. The
        /// event is marked handled in every case.
        /// </summary>
        public void SelectionChanged(MouseButtonEventArgs e)
        {

            if (this.SelectedLabDevice != null)
            {
                if (!this.IsDefault)
                {
                    this.SelectedLabDevice.IsSelect = !this.SelectedLabDevice.IsSelect;
                    this.StandardDeviceList = GetSelectedItems();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same toggle as SelectionChanged, bound to the mouse-down gesture.
        /// </summary>
        public void MouseDown(MouseButtonEventArgs e)
        {
            if (this.SelectedLabDevice != null)
            {
                if (!this.IsDefault)
                {
                    this.SelectedLabDevice.IsSelect = !this.SelectedLabDevice.IsSelect;
                    this.StandardDeviceList = GetSelectedItems();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Reloads the device list from the data layer and keeps the current ticks. It also moves
        /// the selection to the first standard device.
        /// </summary>
        private void Refurbish()
        {
            // LabDeviceList is null only on the first call. After that, the ticks the user has set
            // are saved into StandardDeviceList before the list is replaced.
            if (this.LabDeviceList != null)
                StandardDeviceList = GetSelectedItems();
            var labDevices = LabDeviceDAO.GetAllEnabledLabDevice();
            // Keeps only devices whose SystemDeviceID is one of the given types. For example, with
            // types ["A"], devices of type "A" and "B" leave only the "A" device.
            LabDeviceList = new ObservableCollection<LabDevice>(labDevices.Where(t => DeviceTypeList.Contains(t.SystemDeviceID)));
            // Re-ticks each reloaded device whose DeviceID matches a standard device. The break
            // stops at the first match.
            for (int i = 0; i < StandardDeviceList.Count; i++)
            {
                for (int j = 0; j < LabDeviceList.Count; j++)
                {
                    if (LabDeviceList[j].DeviceID == StandardDeviceList[i].DeviceID)
                    {
                        LabDeviceList[j].IsSelect = true;
                        break;
                    }
                }
            }
            // Guards the programmatic SelectedLabDevice assignment, so any toggle handler it
            // triggers cannot flip a tick.
            IsDefault = true;
            if (LabDeviceList != null && LabDeviceList.Count > 0)
            {
                // With no standard devices the ID is "", which matches no device, and
                // SelectedLabDevice becomes null. A non-empty list with no matching ID also gives
                // null.
                string deviceId = this.StandardDeviceList != null && this.StandardDeviceList.Count > 0 ? this.StandardDeviceList[0].DeviceID : "";
                this.SelectedLabDevice = this.LabDeviceList.Where(t => t.DeviceID == deviceId).FirstOrDefault();
            }
            else
                this.SelectedLabDevice = new LabDevice();
            // Toggling is allowed again only after the selection has been set.
            IsDefault = false;
        }

        /// <summary>
        /// Opens the shared lab-device dialog on a blank device. On OK it reloads the list so the
        /// new device shows up.
        /// </summary>
        private void NewLabDevice()
        {
            try
            {
                LabDevice newLabDevice = new LabDevice()
                {
                    IsDelete = false
                };

                NewLabDeviceViewModelV2 newLabDeviceViewModel = new NewLabDeviceViewModelV2(newLabDevice);
                // The dialog is given the temperature-field solution device types, not this view's
                // DeviceTypeList. The first type is preselected.
                newLabDeviceViewModel.DeviceTypeList = DeviceType.GetTempFieldSolutionDeviceTypes();
                
                newLabDeviceViewModel.SelectedDeviceType = newLabDeviceViewModel.DeviceTypeList.FirstOrDefault();
                newLabDeviceViewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", newLabDeviceViewModel);
                if (result.HasValue && result.Value)
                {
                    this.Refurbish();
                }
                // Brings this view's window back to the front after the dialog, whatever the
                // result.
                MyViewWindow.Activate();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void EditLabDevice()
        {
            try
            {
                // Loads the device again by DeviceID and does not pass the list row itself. If
                // nothing is found, no dialog opens.
                LabDevice editLabDevice = LabDeviceDAO.GetLabDeviceByDeviceID(this.SelectedLabDevice.DeviceID);
                if (editLabDevice != null)
                {
                    NewLabDeviceViewModelV2 newLabDeviceViewModel = new NewLabDeviceViewModelV2(editLabDevice);
                    newLabDeviceViewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                    newLabDeviceViewModel.IsShowEditRecordButton = true;
                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", newLabDeviceViewModel);
                    if (result.HasValue && result.Value)
                    {
                        this.Refurbish();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void DoubleClick(MouseButtonEventArgs e)
        {

            // Double clicks on the scroll area or a column header are swallowed and do not open
            // the editor.
            if ((e.MouseDevice.DirectlyOver is ScrollViewer) || (e.MouseDevice.DirectlyOver is DataGridColumnHeader))
            {
                e.Handled = true;
                return;
            }

            if (this.SelectedLabDevice != null)
            {
                EditLabDevice();
                e.Handled = true;
            }
        }

        /// <summary>
        /// StandardDeviceList already holds the ticked devices when the view closes with true.
        /// </summary>
        private void Save()
        {
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Returns a new collection of the ticked devices in LabDeviceList order. It is empty when
        /// none are ticked. LabDeviceList must be non-null.
        /// </summary>
        public ObservableCollection<LabDevice> GetSelectedItems()
        {
            ObservableCollection<LabDevice> items = new ObservableCollection<LabDevice>();
            for (int i = 0; i < this.LabDeviceList.Count; i++)
            {
                if (this.LabDeviceList[i].IsSelect)
                {
                    items.Add(this.LabDeviceList[i]);
                }
            }
            return items;
        }
    }
}
