/*
 * Backs the devices page of a test configuration. The page lists the reference devices that a test
 * program uses. The user can add devices from a lab-device browser dialog, edit one in a device
 * dialog, or remove one after confirming. The constructor fills the list from the test solution's
 * devices for the configured UUT type, keeping only those with a communication instance that is
 * not virtual. It stores the filtered collection in TestConfig.UsingReferences and sets
 * LabDeviceList to that same collection. Add, delete and edit all change LabDeviceList in place,
 * and SaveCurrentPageData writes it back to the configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    [ExportViewModel("Cal2_TestConfig_DevicesInfoPage")]
    public class DevicesInfoPageViewModel : TestConfigurationInfoPageBaseViewModel
    {
        /// <summary>
        /// MEF fills this through the Import attribute after construction. It stays null when the
        /// object is built without composition, and both the add and edit dialogs are opened
        /// through it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// This constructor creates no commands and leaves LabDeviceList null, so CanEdit is false.
        /// </summary>
        public DevicesInfoPageViewModel()
        { }

        /// <summary>
        /// The CanExecute of both edit and delete reads CanEdit, which only checks that the list
        /// has items, not that a device is selected.
        /// </summary>
        public DevicesInfoPageViewModel(TestProgramConfiguration config) : base(config)
        {
            AddCommand = new DelegateCommand(AddLabDevice);
            EditCommand = new DelegateCommand(EditLabDevice, () => this.CanEdit);
            DeleteCommand = new DelegateCommand(DeleteLabDevice, () => this.CanEdit);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditLabDevice);
            this.InitializeUsingSolutionDevices();
        }

        /// <summary>
        /// This method is virtual and is called from the base-derived constructor, so an override
        /// runs before the body of any further derived constructor. Each call replaces
        /// UsingReferences with a new collection.
        /// </summary>
        protected virtual void InitializeUsingSolutionDevices()
        {
            ObservableCollection<ConfigurableDevice> sols = TestConfig.TestSolution.GetUsingSolutionDevices(TestConfig.UUTType);
            this.TestConfig.UsingReferences = new ObservableCollection<ConfigurableDevice>();
            foreach (var solution in sols)
            {
                // Devices that have no communication instance are dropped, as well as virtual
                // ones.
                if (solution.CommInstance != null && !solution.CommInstance.IsVirtualed)
                {
                    this.TestConfig.UsingReferences.Add(solution);//筛选掉不需要使用的参考设备#
                }
            }
            this.LabDeviceList = this.TestConfig.UsingReferences;
            // Numbers the devices in their current order. The same call is repeated after each
            // add.
            SequencingService.SetCollectionSequence(LabDeviceList);
        }

        #region Properties
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        ObservableCollection<ConfigurableDevice> _LabDeviceList;
        public ObservableCollection<ConfigurableDevice> LabDeviceList
        {
            get { return _LabDeviceList; }
            set { SetPropertyValue(ref _LabDeviceList, value, () => LabDeviceList); }
        }
        ConfigurableDevice _SelectedDevice;
        public ConfigurableDevice SelectedDevice
        {
            get { return _SelectedDevice; }
            set
            {
                if (SetPropertyValue(ref _SelectedDevice, value, () => SelectedDevice))
                {
                }
            }
        }
        public bool CanEdit
        {
            get
            {
                return LabDeviceList != null && LabDeviceList.Count > 0;
            }
        }
        #endregion

        #region Title
        /// <summary>
        /// 获取类的名称
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_DEVICES");
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// This page has nothing to check, so it always reports valid.
        /// </summary>
        internal override bool IsValid()
        {
            return true;
        }
        #endregion

        #region 方法
        /// <summary>
        /// Passes the lab devices already on the page to the browser as its starting selection.
        /// After OK, it turns the browser's StandardDeviceList into configurable devices and
        /// appends each one whose DeviceID is not already listed. For example, with A and B listed
        /// and A, B and C chosen, only C is added. Any exception goes to ExceptionHelper.
        /// </summary>
        private void AddLabDevice()
        {
            try
            { 
                var selectedLDevices = new ObservableCollection<LabDevice>();
                foreach (var lDevice in this.LabDeviceList)
                {
                    if (lDevice.LabDeviceInfo != null)//这一句是保护，不可删除！
                        selectedLDevices.Add(lDevice.LabDeviceInfo);
                }
                LabDeviceBrowserViewModel viewModel = new LabDeviceBrowserViewModel(selectedLDevices);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Modules_LabDevices_LabDeviceBrowserView", viewModel);
                // A null result, from a dialog closed without a result, is treated as cancel.
                if (result != null && (bool)result)
                {
                    var selectedDevices = LabDeviceDAO.GetConfigurableDevices(viewModel.StandardDeviceList);
                    for (int i = 0; i < selectedDevices.Count; i++)
                    {
                        // The predicate also creates LabDeviceInfo on any listed device that lacks
                        // one, so the DeviceID comparison has an object to read. Devices appended
                        // earlier in this loop are already in LabDeviceList, so a DeviceID
                        // repeated within the selection is added only once.
                        int matchCount = LabDeviceList.Count(cfgDevice =>
                            {
                                if(cfgDevice.LabDeviceInfo == null) cfgDevice.LabDeviceInfo = cfgDevice.CreateLabDeviceInstance();
                                return selectedDevices[i].LabDeviceInfo.DeviceID.Equals(cfgDevice.LabDeviceInfo.DeviceID);
                            });
                        if (matchCount == 0)
                        {
                            //这个设备还没有添加过
                            LabDeviceList.Add(selectedDevices[i]);
                        }
                    }
                    SequencingService.SetCollectionSequence(LabDeviceList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Saves the current LabDeviceInfo in temp, then loads the object the dialog will edit. A
        /// device with no info gets a new instance, and one with a non-empty DeviceID gets the
        /// record that LabDeviceDAO returns for that ID. A device whose DeviceID is empty keeps its
        /// existing info. Nothing is shown if the result is null. Callers need a SelectedDevice;
        /// DoubleEditLabDevice checks for one before calling.
        /// </summary>
        private void EditLabDevice()
        {
            try
            {
                LabDevice temp = SelectedDevice.LabDeviceInfo;
                if (SelectedDevice.LabDeviceInfo == null)
                {
                    SelectedDevice.LabDeviceInfo = SelectedDevice.CreateLabDeviceInstance();
                }
                else if (!string.IsNullOrEmpty(SelectedDevice.LabDeviceInfo.DeviceID))
                {
                    SelectedDevice.LabDeviceInfo = LabDeviceDAO.GetLabDeviceByDeviceID(SelectedDevice.LabDeviceInfo.DeviceID);
                }
                
                
                if (SelectedDevice.LabDeviceInfo != null)
                {
                    NewLabDeviceViewModel viewModel = new NewLabDeviceViewModel(SelectedDevice.LabDeviceInfo);
                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewLabDeviceView", viewModel);
                    if (result == null || !(bool)result)
                    {
                        // After cancel, the saved temp is put back on the device, not the object the
                        // dialog edited.
                        SelectedDevice.LabDeviceInfo = temp;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns without doing anything when no device is selected. Otherwise the device is
        /// removed from LabDeviceList only when the user answers Yes.
        /// </summary>
        private void DeleteLabDevice()
        {
            if (this.SelectedDevice == null)
            {
                return;
            }

            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_CONFIRMTODELETETHESTANGARDDEVICE")) == System.Windows.MessageBoxResult.Yes)
            {
                LabDeviceList.Remove(this.SelectedDevice);
            }
        }

        /// <summary>
        /// A double-click directly on the scroll area or a column header is marked handled and
        /// opens nothing. Any other double-click edits the selected device, if there is one.
        /// </summary>
        private void DoubleEditLabDevice(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (this.SelectedDevice == null)
                {
                    return;
                }
                this.EditLabDevice();
            }
        }

        /// <summary>
        /// Stores the page's list as the configuration's UsingReferences and always reports
        /// success.
        /// </summary>
        internal override bool SaveCurrentPageData()
        {
            this.TestConfig.UsingReferences = this.LabDeviceList;
            return true; 
        }
        #endregion
    }
}
