/*
 * Backs a dialog that edits the interface devices of a solution: their order, their station
 * numbers and their communication settings. The dialog closes with true on OK and false on Cancel.
 * Order and station numbers are kept in step: moving a device renumbers every device by its
 * position, and choosing a station number on one device clears a clash on another. Test opens a
 * communication-settings dialog through the imported IUIVisualizer and saves the device's settings
 * only when that dialog returns true.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Base.Attributes;

namespace Cal2.DomainModel.TestConfiguration.ViewModels
{
    /// <summary>
    /// InterfaceDeviceConfigViewModel
    /// </summary>
    public class InterfaceDeviceConfigViewModel : ViewModel
    {
        #region private member

        /// <summary>
        /// The interface these devices belong to, set by the one-argument constructor.
        /// </summary>
        DeviceInterfaceAttribute _InterfaceInfo;


        ObservableCollection<ConfigurableDevice> _InterfaceSolutionDevices;

        /// <summary>
        /// The choices for StationIndex. Its first entry is the fallback given to a device whose
        /// number clashed with another.
        /// </summary>
        ObservableCollection<string> _StationNumberList;

        #endregion

        #region property

        /// <summary>
        /// InterfaceInfo
        /// </summary>
        public DeviceInterfaceAttribute InterfaceInfo
        {
            get { return _InterfaceInfo; }
            set
            {
                SetPropertyValue<DeviceInterfaceAttribute>(ref _InterfaceInfo, value, "InterfaceInfo");
            }
        }

        /// <summary>
        /// 接口设备列表
        /// </summary> 
        public ObservableCollection<ConfigurableDevice> InterfaceSolutionDevices
        {
            get { return _InterfaceSolutionDevices; }
            set { SetPropertyValue<ObservableCollection<ConfigurableDevice>>(ref _InterfaceSolutionDevices, value, "InterfaceSolutionDevices"); }
        }


        public ObservableCollection<string> StationNumberList
        {
            get { return _StationNumberList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _StationNumberList, value, () => StationNumberList); }
        }

        #endregion

        #region IDelegateCommand
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }

        public IDelegateCommand MoveUpCommand
        {
            get;
            private set;
        }

        public IDelegateCommand MoveDownCommand
        {
            get;
            private set;
        }

        public IDelegateCommand TestCommand
        {
            get;
            private set;
        }

        public IDelegateCommand StationIndexSelectChangedCommand
        {
            get;
            private set;
        }
        #endregion


        /// <summary>
        /// Filled by MEF composition and null until the instance is composed, so Test needs a
        /// composed instance.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public InterfaceDeviceConfigViewModel()
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            MoveUpCommand = new DelegateCommand<ConfigurableDevice>(MoveUp);
            MoveDownCommand = new DelegateCommand<ConfigurableDevice>(MoveDown);
            TestCommand = new DelegateCommand<ConfigurableDevice>(Test);
            StationIndexSelectChangedCommand = new DelegateCommand<ConfigurableDevice>(StationIndexSelectChanged);
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so commands are left unset for
        /// instances built this way: they only hold a solution's interface devices, and the
        /// multi-source dialog is shown with an instance of the parameterless constructor.
        /// </summary>
        public InterfaceDeviceConfigViewModel(DeviceInterfaceAttribute interfaceAttr)
        {
            InterfaceInfo = interfaceAttr;
            InterfaceSolutionDevices = new ObservableCollection<ConfigurableDevice>();
        }

        private void OK()
        {
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        private void MoveUp(ConfigurableDevice device)
        {
            // At index 0 nothing happens. After a move, every StationIndex is rewritten as its
            // 1-based position. For example, moving the third of three devices up gives the rows
            // "1", "2" and "3" in the new order, so the moved device now holds "2".
            int idx = InterfaceSolutionDevices.IndexOf(device);
            if (idx != 0)
            {
                InterfaceSolutionDevices.Move(idx, idx - 1);

                for (int i = 0; i < InterfaceSolutionDevices.Count; i++)
                {
                    InterfaceSolutionDevices[i].StationIndex = (i + 1).ToString();
                }
            }
        }

        private void MoveDown(ConfigurableDevice device)
        {
            int idx = InterfaceSolutionDevices.IndexOf(device);
            // The last device cannot move down. Otherwise the move is followed by the same
            // renumbering as in MoveUp.
            if (idx != InterfaceSolutionDevices.Count - 1)
            {
                InterfaceSolutionDevices.Move(idx, idx + 1);
                for (int i = 0; i < InterfaceSolutionDevices.Count; i++)
                {
                    InterfaceSolutionDevices[i].StationIndex = (i + 1).ToString();
                }
            }
        }

        private void Test(ConfigurableDevice device)
        {
            // A device without a communication view model has nothing to test.
            if (device == null || device.CommunicationConfigViewModel == null)
                return;

            CommunicationConfigurationViewModel viewmodel = device.CommunicationConfigViewModel;

            // Only a true result calls SaveConfig; a false or null result skips it.
            bool? isShowDialog = _uiVisualizer.ShowDialog("Cal2UI_UcCommunicationConfigurationView2", viewmodel, this);
            if (isShowDialog.HasValue && isShowDialog.Value)
            {
                device.CommunicationConfigViewModel.SaveConfig();
            }
        }

        /// <summary>
        /// Looks up the device by ID. The other devices are compared until the first one that
        /// has the same station number, which is reset to the first entry of StationNumberList, or
        /// null if that list is empty.
        /// </summary>
        private void StationIndexSelectChanged(ConfigurableDevice device)
        {
            // The device is matched by ID, so vmDevice is the instance held in this list.
            var vmDevice = InterfaceSolutionDevices.Where(t => t.ID == device.ID).FirstOrDefault();
            if (vmDevice != null)
            {
                for (int i = 0; i < InterfaceSolutionDevices.Count; i++)
                {
                    if (InterfaceSolutionDevices[i] != vmDevice)
                    {
                        // The reference check above excludes the changed device itself; equal
                        // strings mark the clash.
                        if (InterfaceSolutionDevices[i].StationIndex == vmDevice.StationIndex)
                        {
                            InterfaceSolutionDevices[i].StationIndex = StationNumberList.FirstOrDefault();
                            InterfaceSolutionDevices[i].RefreshFields("StationIndex");

                            // The loop stops after resetting the first other device with the same
                            // station number.
                            break;
                        }
                    }
                }
            }
        }
    }
}
