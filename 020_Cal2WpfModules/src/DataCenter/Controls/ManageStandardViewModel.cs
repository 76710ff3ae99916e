/*
 * Backs a dialog for choosing standard devices from the enabled lab devices, starting from the
 * list passed to the constructor. Refurbish loads the devices from LabDeviceDAO, marks the ones
 * already chosen by matching DeviceID, and picks the first chosen one as the current row. Each
 * click toggles IsSelect on the selected device and rebuilds StandardDeviceList from the checked
 * devices through GetSelectedItems. The IsDefault flag blocks those toggles while Refurbish sets
 * the selection. New and Edit open a lab-device dialog through the imported visualizer and call
 * Refurbish again after OK; Save and Cancel close this dialog with true or false.
 */
using System;
using System.Linq;

using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.UI;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Device.Interfaces;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    public class ManageStandardViewModel : ViewModel
    {
        private ObservableCollection<LabDevice> _LabDeviceList;

        public ObservableCollection<LabDevice> LabDeviceList
        {
            get { return _LabDeviceList; }
            set { SetPropertyValue("LabDeviceList", ref _LabDeviceList, value); }
        }

        private LabDevice _SelectedLabDevice;

        public LabDevice SelectedLabDevice
        {
            get { return _SelectedLabDevice; }
            set { SetPropertyValue("SelectedLabDevice", ref _SelectedLabDevice, value); }
        }
        
        private ObservableCollection<LabDevice> _StandardDeviceList;

        public ObservableCollection<LabDevice> StandardDeviceList
        {
            get { return _StandardDeviceList; }
            set { SetPropertyValue("StandardDeviceList", ref _StandardDeviceList, value); }
        }
        
        /// <summary>
        /// Set to true only during the end of Refurbish, while it sets SelectedLabDevice; while it
        /// is true the click handlers change no IsSelect flags. The setter raises no change
        /// notification.
        /// </summary>
        private bool _IsDefault;

        public bool IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }
 

        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public IDelegateCommand MouseDownCommand { get; private set; }
        public IDelegateCommand DoubleClickCommand { get; private set; }
        public IDelegateCommand NewLabDeviceCommand { get; private set; }
        public IDelegateCommand EditLabDeviceCommand { get; private set; }
        public IDelegateCommand SaveLabDeviceCommand { get; private set; }
        public IDelegateCommand CancelLabDeviceCommand { get; private set; }

        /// <summary>
        /// Filled by MEF composition. It stays null until the instance has been composed, and
        /// NewLabDevice and EditLabDevice call it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// The commands are created before Refurbish runs. The incoming list is only read: later
        /// toggles replace StandardDeviceList with a new collection and do not add to or remove
        /// from the caller's collection.
        /// </summary>
        public ManageStandardViewModel(ObservableCollection<LabDevice> standardDeviceList)
        {
            NewLabDeviceCommand = new DelegateCommand(NewLabDevice);
            EditLabDeviceCommand = new DelegateCommand(EditLabDevice);
            SaveLabDeviceCommand = new DelegateCommand(Save);
            CancelLabDeviceCommand = new DelegateCommand(Cancel);
            SelectionChangedCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(SelectionChanged);
            MouseDownCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(MouseDown);
            DoubleClickCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(DoubleClick);
       
            StandardDeviceList = standardDeviceList;
            // On this first call LabDeviceList is still null, so Refurbish uses the incoming list
            // as the selection to restore.
            Refurbish();
        }

        public void SelectionChanged(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SelectedLabDevice != null)
            {
                // The toggle also reassigns StandardDeviceList, so the checked set and
                // StandardDeviceList stay in step after every click.
                if (!IsDefault)
                {
                    SelectedLabDevice.IsSelect = !SelectedLabDevice.IsSelect;
                    StandardDeviceList = GetSelectedItems(); 
                }
            }
            // The event is marked handled even when nothing was toggled because no device is
            // selected.
            e.Handled = true;
        }

        public void MouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SelectedLabDevice != null)
            {
                if (!IsDefault)
                {
                    // Same toggle and rebuild as SelectionChanged, for the mouse-down command.
                    SelectedLabDevice.IsSelect = !SelectedLabDevice.IsSelect;
                    StandardDeviceList = GetSelectedItems();
                }
            }
            e.Handled = true;
        }


        /// <summary>
        /// 刷新右边栏界面
        /// </summary>
        private void Refurbish()
        {
            //数据还原列表
            if (LabDeviceList != null)
                StandardDeviceList = GetSelectedItems();

            // The reload replaces every LabDevice object and their IsSelect flags. For that reason
            // the current checked set was first copied into StandardDeviceList (when a list
            // already existed), and it is restored below.
            LabDeviceList = LabDeviceDAO.GetAllEnabledLabDevice();

            // Marks the first loaded device whose DeviceID matches each chosen device. For
            // example, with chosen IDs A and C and loaded A, B, C, devices A and C get IsSelect
            // true and B stays unchecked.
            for (int i = 0; i < StandardDeviceList.Count; i++)
            {
                for (int p = 0; p < LabDeviceList.Count; p++)
                {
                    if (LabDeviceList[p].DeviceID == StandardDeviceList[i].DeviceID)
                    {
                        LabDeviceList[p].IsSelect = true;
                        break;
                    }
                }
            }

            // Raised so that the change of SelectedLabDevice below causes no toggle in the click
            // handlers. It is cleared again at the end.
            IsDefault = true;
            if (LabDeviceList != null && LabDeviceList.Count > 0)
            {
                string deviceId = StandardDeviceList != null && StandardDeviceList.Count > 0 ? StandardDeviceList[0].DeviceID : "";
                // FirstOrDefault gives null when no loaded device matches. When no devices load at
                // all, a blank LabDevice is selected instead.
                SelectedLabDevice = LabDeviceList.Where(t => t.DeviceID == deviceId).FirstOrDefault();
            }
            else
                SelectedLabDevice = new LabDevice();
            IsDefault = false;
        }

        private void NewLabDevice()
        {
            try
            {
                // A new device record starts with IsDelete false before the shared lab-device
                // dialog edits it.
                LabDevice labDevice = new LabDevice() {IsDelete = false};
                NewLabDeviceViewModel viewModel = new NewLabDeviceViewModel(labDevice);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewLabDeviceView", viewModel);

                // A null or false dialog result leaves the list untouched. Only OK reloads it,
                // which also keeps the current checks.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    Refurbish();
                }
            }
            catch (Exception ex)
            {
                // Any failure in building or showing the dialog goes to ExceptionHelper and is not
                // thrown further.
                ExceptionHelper.HandleException(ex);
            }
        }

        private void EditLabDevice()
        {
            try
            {
                // The device is fetched again by DeviceID and not taken from LabDeviceList, so the
                // dialog edits a separate object from the row.
                LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceID(SelectedLabDevice.DeviceID);
                NewLabDeviceViewModel viewModel = new NewLabDeviceViewModel(device);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                // This is the same dialog as NewLabDevice, but in edit mode it also shows the
                // edit-record button.
                viewModel.IsShowEditRecordButton = true;
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewLabDeviceView", viewModel);

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    Refurbish();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 列表双击事件
        /// </summary>
        private void DoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll area or on a column header are consumed without opening
            // the editor.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer ||
                e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                // With no selected device nothing opens, and the event is left unhandled.
                if (SelectedLabDevice != null)
                {
                    EditLabDevice();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 保存事件
        /// </summary>
        private void Save()
        {
            // Closes with true. The checked set is already in StandardDeviceList, because every
            // toggle rebuilds it.
            RaiseCloseRequest(true);        
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        private void Cancel()
        {
            // Closes with false, but StandardDeviceList still holds whatever the toggles left in
            // it.
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Builds a new collection of the checked devices in LabDeviceList order. It holds the same
        /// LabDevice objects, not copies. If nothing is checked it returns an empty collection.
        /// </summary>
        public ObservableCollection<LabDevice> GetSelectedItems()
        {
            ObservableCollection<LabDevice> selectedItems = new ObservableCollection<LabDevice>();
            for (int i = 0; i < LabDeviceList.Count; i++)
            {
                if (LabDeviceList[i].IsSelect)
                {
                    selectedItems.Add(LabDeviceList[i]);
                }
            }
            return selectedItems;
        }
    }
}
