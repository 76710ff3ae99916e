/*
 * Drives a dialog that scans USB for calibrators, lists them and lets the user pick one before
 * moving on to the task-kind selection. The constructor wires the commands and starts a scan at
 * once. Refresh runs on a background thread and marshals every change to ScanedDeviceList and
 * SelectedDevice through DispatcherInvoke. DeviceSelected keeps at most one HPCDevice marked and
 * sets IsSelectedDevice, and OK reads that flag to choose its outcome. Exit closes the HPC
 * instance held by each listed device.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Collections.Generic;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.IO.USB;
using Selbera.Comm.Devices;
using Selbera.Comm.Core;
using Selbera.Comm.Common;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    ///  ViewModel for DeviceScanView.
    /// </summary>
    public class DeviceScanViewModel : ViewModel
    {
        #region Field
        /// <summary>
        /// This field indicate whether is selected a device.
        /// </summary>
        private bool _IsSelectedDevice = false;

        /// <summary>
        /// The list of HPCDevice object.
        /// </summary>
       private ObservableCollection<HPCDevice> _ScanedDeviceList = new ObservableCollection<HPCDevice>();

        /// <summary>
        /// The selected HPCDevice object.
        /// </summary>
        private HPCDevice _SelectedDevice;
        #endregion Field

        #region Property
        /// <summary>
        ///  The instance of DelegateCommand.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }
        /// <summary>
        ///  The instance of DelegateCommand.
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }
        /// <summary>
        ///  The instance of DelegateCommand.
        /// </summary>
        public IDelegateCommand SelectedDeviceCommand { get; private set; }
        /// <summary>
        ///  The instance of DelegateCommand.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// The object is indicate whether is selected a device.
        /// </summary>
        public bool IsSelectedDevice
        {
            get
            {
                return _IsSelectedDevice;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsSelectedDevice, value, () => IsSelectedDevice);
            }
        }
        /// <summary>
        ///  The object is List of HPCDevice object.
        /// </summary>
        public ObservableCollection<HPCDevice> ScanedDeviceList
        {
            get
            {
                return _ScanedDeviceList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<HPCDevice>>(ref _ScanedDeviceList, value, () => ScanedDeviceList);
            }
        }
        /// <summary>
        ///  The object is selected HPCDevice object.
        /// </summary>
        public HPCDevice SelectedDevice
        {
            get
            {
                return _SelectedDevice;
            }
            set
            {
                SetPropertyValue<HPCDevice>(ref _SelectedDevice, value, () => SelectedDevice);
            }
        }
        #endregion Property
        /// <summary>
        /// Filled in by composition after construction, so it may be null inside the constructor;
        /// only OK reads it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region ViewModelCommand

        /// <summary>
        /// DeviceScanViewModel constructor function.
        /// </summary>
        public DeviceScanViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            ExitCommand = new DelegateCommand(Exit);
            SelectedDeviceCommand = new DelegateCommand(DeviceSelected);
            OKCommand = new DelegateCommand(OK);
            // The first scan starts while the view model is still being built. The list starts
            // empty and fills asynchronously.
            Refresh();
        }
        /// <summary>
        /// Scans the online USB devices on a background thread and lists the HPC calibrators found.
        /// </summary>
        private void Refresh()
        {
            Thread thread = new Thread(() =>
            {
                // The list is replaced rather than cleared, so the view rebinds to a fresh empty
                // collection before new results arrive.
                DispatcherInvoke(() => { ScanedDeviceList = new ObservableCollection<HPCDevice>(); });
                List<DeviceProperties> deviceProperties = HPCBase.GetAllOnlineUSBDevices();
                if (deviceProperties != null && deviceProperties.Count > 0)
                {
                    foreach (DeviceProperties deviceProperty in deviceProperties)
                    {
                        HPC hpcDevice = null;
                        try
                        {
                            hpcDevice = new HPC(deviceProperty.VID, deviceProperty.PID, deviceProperty.DeviceLocation);
                            // .Result blocks this background thread until the device answers, so
                            // devices are queried one after another.
                            string HPCVersion = hpcDevice.GetVersion().Result;
                            string strHPCSN = hpcDevice.GetSerialNumber().Result;
                            // Only devices whose version string contains "HPC" are listed. Others
                            // are skipped but still closed in finally.
                            if (HPCVersion.Contains("HPC"))
                            {
                                HPCDevice HPCdev = new HPCDevice();
                                HPCdev.DeviceVersion = HPCVersion;
                                HPCdev.SerialNumber = strHPCSN;
                                HPCdev.DeviceName = hpcDevice.GetName();
                                HPCdev.HPCBaseInstance = hpcDevice;
                                // Each add also resets SelectedDevice to the first entry, so after
                                // a scan the first device found stays selected.
                                DispatcherInvoke(() => { ScanedDeviceList.Add(HPCdev); SelectedDevice = ScanedDeviceList[0]; });
                            }
                        }
                        catch { }
                        finally
                        {
                            // This runs for listed devices too, so the HPC stored in
                            // HPCBaseInstance has already had Close called by the time it is
                            // shown.
                            if (hpcDevice != null)
                                hpcDevice.Close();
                        }
                    }
                }
                else
                {
                    // Shown from the background thread when no USB device is online or the list is
                    // null; this is why the thread is STA.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
                }
            });
            // A background thread does not keep the application alive if the dialog closes
            // mid-scan.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
        /// <summary>
        /// Closes the connections of all scanned devices.
        /// </summary>
        private void Exit()
        {
            if (ScanedDeviceList != null && ScanedDeviceList.Count > 0)
            {
                try
                {
                    foreach (HPCDevice hpcDevcie in ScanedDeviceList)
                    {
                        // One failing Close ends the loop, and the remaining devices are not
                        // closed.
                        hpcDevcie.HPCBaseInstance.Close();
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Toggles the selection of the selected device and clears all others.
        /// </summary>
        private void DeviceSelected()
        {
            // Clears every mark first, so at most one device is marked afterwards.
            foreach (HPCDevice hpcDevice in ScanedDeviceList)
            {
                hpcDevice.IsSelected = false;
            }
            if(this.SelectedDevice != null)
            {
               // The loop has just set this to false, so the toggle always makes it true and
               // IsSelectedDevice becomes true. A null SelectedDevice leaves IsSelectedDevice
               // unchanged.
               this.SelectedDevice.IsSelected = !this.SelectedDevice.IsSelected;
               if (this.SelectedDevice.IsSelected) this.IsSelectedDevice = true;
               else this.IsSelectedDevice = false;
            }
        }
        /// <summary>
        /// Shows the task kind selection for the selected device and closes the dialog.
        /// </summary>
        private void OK()
        {
            // With no device chosen, the dialog closes with a false result.
            if (!IsSelectedDevice)
            {
                RaiseCloseRequest(false);
                return;
            }
            TaskKindSelectViewModel taskKindSelectViewModel = new TaskKindSelectViewModel(false);
            // The dialog's result follows whatever the task-kind view returns: true closes with
            // true, anything else with false.
            if (ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.HPCTaskImportAssistant.TaskKindSelectView", taskKindSelectViewModel).Value)
            {
                RaiseCloseRequest(true);
            }
            else
            {
                RaiseCloseRequest(false);
            }
        }
        #endregion ViewModelCommand
    }
}
