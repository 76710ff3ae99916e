/*
 * Lists the devices returned by DeviceDAO.GetSystemDevices and drives their creation, editing and
 * deletion. The list loads on a background thread and is published on the UI dispatcher, grouped
 * by device type name and sorted; the constructor starts this load at once. New and edit both open
 * a NewSystemDeviceViewModel through the imported IUIVisualizer and reload the list when the
 * dialog returns true. Deletion sets IsDelete on the selected device, saves it as an update, then
 * reloads.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows;
using System.Threading;

namespace Cal2.Wpf.Modules.DeviceManagement.ViewModels
{
    [ExportViewModel("Cal2ModuleConfigSystemDeviceVM")]
    public class SystemDeviceViewModel : global::Cal2.Wpf.ModuleBase.ModuleViewModel
    {
        public IDelegateCommand RefreshDeviceCommand { get; private set; }

        public IDelegateCommand NewCalibrationDeviceCommand { get; private set; }

        public IDelegateCommand EditCalibrationDeviceCommand { get; private set; }

        public IDelegateCommand DeleteCalibrationDeviceCommand { get; private set; }

        public IDelegateCommand DoubleEditCalibrationDeviceCommand { get; private set; }

        /// <summary>
        /// Get Cal Device List
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _DeviceList = null;
        public ObservableCollection<ConfigurableDevice> DeviceList
        {
            get
            {
                return _DeviceList;
            }
            set
            {
                SetPropertyValue(ref _DeviceList, value, "DeviceList");
            }
        }

        /// <summary>
        /// Gets/Sets the selectedCalibrationDevice
        /// </summary>
        private ConfigurableDevice _SelectedDevice;
        public ConfigurableDevice SelectedDevice
        {
            get
            {
                return this._SelectedDevice;
            }
            set
            {
                this.SetPropertyValue(ref this._SelectedDevice, value, "SelectedDevice");
            }
        }

        /// <summary>
        /// Only checks that the list has items, not that a device is selected; edit and delete use
        /// SelectedDevice as it stands.
        /// </summary>
        public bool CanEditDevice
        {
            get
            {
                return DeviceList != null && DeviceList.Count > 0;
            }
        }

        /// <summary>
        /// Filled by MEF composition after construction, so it is used only in command handlers and
        /// not by the constructor's Refresh call.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public SystemDeviceViewModel()
        {
            RefreshDeviceCommand = new DelegateCommand(Refresh);
            NewCalibrationDeviceCommand = new DelegateCommand(NewCalibrationDevice);
            EditCalibrationDeviceCommand = new DelegateCommand(EditCalibrationDevice, () => CanEditDevice);
            DeleteCalibrationDeviceCommand = new DelegateCommand(DeleteCalibrationDevice, () => CanEditDevice);
            DoubleEditCalibrationDeviceCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditCalibrationSolution);
            // The first load starts here on another thread, so DeviceList may still be null when
            // the constructor returns.
            Refresh();
        }

        #region Methods

        public void Refresh()
        {
            RefreshCalibrationDevices();
        }

        public void RefreshCalibrationDevices()
        {
            // The load runs off the UI thread. DeviceList and its view are set on the UI
            // dispatcher once the load completes.
            Thread refreshThread = new Thread(() =>
            {
                try
                {
                    // IsWaittingStatus stays raised for the whole load and is cleared in finally,
                    // also when the load throws.
                    this.IsWaittingStatus = true;
                    var devices = DeviceDAO.GetSystemDevices();
                    // DeviceList and its view are bound to the UI, so they are changed only on the
                    // dispatcher.
                    DispatcherInvoke(() =>
                    {
                    DeviceList = devices;
                    var collView = CollectionViewSource.GetDefaultView(DeviceList);
                    // Clearing first keeps repeated loads from stacking group and sort
                    // descriptions on a reused view; rows end up sorted by type ID, then by
                    // UpdateDate, oldest first.
                    collView.GroupDescriptions.Clear();
                    collView.GroupDescriptions.Add(new PropertyGroupDescription("DeviceType.Name"));
                    collView.SortDescriptions.Clear();
                    collView.SortDescriptions.Add(new SortDescription("DeviceType.ID", ListSortDirection.Ascending));
                    collView.SortDescriptions.Add(new SortDescription("UpdateDate", ListSortDirection.Ascending));
                    // Selects index 0 of the underlying collection, which need not be the first
                    // row of the sorted view.
                    if (DeviceList != null && DeviceList.Count > 0)
                        SelectedDevice = DeviceList[0];
                    });
                }
                catch (Exception e)
                {
                    // Errors from the load or the dispatcher call are reported here rather than
                    // escaping the background thread.
                    ExceptionHelper.HandleException(e);
                }
                finally
                {
                    this.IsWaittingStatus = false;
                }
            });
            refreshThread.IsBackground = true;
            // Applied before Start, so the culture is in place when the load runs.
            LanguageHelper.Instance.SetNonUIThreadCulture(refreshThread);
            refreshThread.Start(); 
        }
        #endregion Methods

        #region UI Behavior

        private void NewCalibrationDevice()
        {
            try
            {
                // A new system device starts enabled and with IsUserDevice false;
                // NewSystemDeviceViewModel assigns its ID.
                ConfigurableDevice device = new ConfigurableDevice() { IsUserDevice = false, IsEnable = true };

                NewSystemDeviceViewModel vm = new NewSystemDeviceViewModel(device);
                bool? showResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewSystemDeviceView", vm);

                if (showResult.HasValue && showResult.Value == true)
                {
                    RefreshCalibrationDevices();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        private void EditCalibrationDevice()
        {
            try
            {
                // The dialog edits the selected device object, and the list is reloaded only when
                // the dialog reports success.
                NewSystemDeviceViewModel vm = new NewSystemDeviceViewModel(this.SelectedDevice);
                bool? showResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewSystemDeviceView", vm);

                if (showResult.HasValue && showResult.Value == true)
                {
                    RefreshCalibrationDevices();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        private void DeleteCalibrationDevice()
        {
            try
            {
                // Any answer but Yes aborts without touching the device.
                if (ACalMessageBox.ShowResxQuestion(@"LANG_MESSAGE_INFORMATION", @"LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;

                // Deletion is a flag saved through the update path with isNew false, not a removal
                // call; the reload then shows whatever GetSystemDevices returns.
                SelectedDevice.IsDelete = true;
                if (DeviceDAO.Save(SelectedDevice, false) == true)
                    RefreshCalibrationDevices();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        public void DoubleEditCalibrationSolution(MouseButtonEventArgs e)
        {
            //Avoid ScrollViewer and DataGridColumnHeader to open the device editor.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }

            // With no selection the event is left unhandled; otherwise the editor opens for the
            // selected device and the event is marked handled.
            if (SelectedDevice == null)
                return;

            EditCalibrationDevice();
            e.Handled = true;
        }
        #endregion UI Behavior

        /// <summary>
        /// Gets/Sets the IsShowNew
        /// </summary>
        private bool _IsShowNew;
        public bool IsShowNew
        {
            get
            {
                return _IsShowNew;
            }
            set
            {
                SetPropertyValue(ref _IsShowNew, value, "IsShowNew");
            }
        }
        /// <summary>
        /// Gets/Sets the IsShowEdit
        /// </summary>
        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get
            {
                return _IsShowEdit;
            }
            set
            {
                SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit");
            }
        }
        /// <summary>
        /// Gets/Sets the IsShowDelete
        /// </summary>
        private bool _IsShowDelete;
        public bool IsShowDelete
        {
            get
            {
                return _IsShowDelete;
            }
            set
            {
                SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete");
            }
        }

        /// <summary>
        /// Shows all three actions unconditionally; no permission is checked here.
        /// </summary>
        public override void SetAuthoritys()
        {
            this.IsShowNew = true;
            this.IsShowEdit = true;
            this.IsShowDelete = true;
        }
    }
}
