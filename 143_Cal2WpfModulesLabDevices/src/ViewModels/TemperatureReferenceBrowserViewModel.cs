/*
 * Lists temperature-related lab devices for the user to choose as references, and lets the user
 * add or edit devices from the same window. Each constructor stores its filter inputs, calls
 * Initialize to create the commands, the title and the default device-type filter, then calls
 * Refresh. Refresh loads LabDeviceList from the data access layer and preselects the first row.
 * Grid selection feeds StandardDeviceList, and New and Edit open the shared device dialog and
 * reload on success. Save checks the selected device's range against an optional set point before
 * closing with a true result.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.Views;
using CalroLix;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    using LabDeviceView = Cal2.DomainModel.TestConfiguration.LabDeviceView;
    public class TemperatureReferenceBrowserViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region 字段

        /// <summary>
        /// MEF import; NewLabDevice and EditLabDevice use it to show the device dialog.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #endregion 字段
        #region 属性

        string _Title;

        /// <summary>
        /// Title, IsDefault, IsShowSelectButton and IsDUT use plain setters that raise no change
        /// notification.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        ObservableCollection<LabDeviceView> _LabDeviceList;

        public ObservableCollection<LabDeviceView> LabDeviceList
        {
            get { return _LabDeviceList; }
            set { SetPropertyValue(ref _LabDeviceList, value, () => LabDeviceList); }
        }

        LabDeviceView _SelectedLabDevice;

        public LabDeviceView SelectedLabDevice
        {
            get { return _SelectedLabDevice; }
            set { SetPropertyValue(ref _SelectedLabDevice, value, () => SelectedLabDevice); }
        }

        ObservableCollection<LabDeviceView> _StandardDeviceList;

        public ObservableCollection<LabDeviceView> StandardDeviceList
        {
            get { return _StandardDeviceList; }
            set { SetPropertyValue(ref _StandardDeviceList, value, () => StandardDeviceList); }
        }

        bool _IsDefault;
        /// <summary>
        /// 是否是默认设备
        /// </summary>
        public bool IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }


        /// <summary>
        /// Optional set point; when it is present, Save rejects a device whose temperature sensor
        /// range excludes it.
        /// </summary>
        Cal2.MetrologyBase.Temperatures.Temperature currentSetPoint;

        /// <summary>
        /// In Refresh the PtRTD flag takes priority over the STC flag, and both take priority over
        /// the device-type filter.
        /// </summary>
        bool _OnlyShowPtRTDSensors;

        bool _OnlyShowSTCSensors;

        /// <summary>
        /// 按类型过滤
        /// </summary>
        List<Cal2.Device.Base.DeviceType> _DeviceTypeList;

        /// <summary>
        /// Refresh queries by these IDs only when the device-type list is null or empty.
        /// </summary>
        List<string> _SystemDeviceIDList;

        /// <summary>
        /// Edit and Save are enabled only when the loaded list has at least one device.
        /// </summary>
        public bool CanEditOrSelected
        {
            get
            {
                return LabDeviceList != null && LabDeviceList.Count > 0;
            }
        }
        /// <summary>
        /// 是否显示选择按钮
        /// </summary>
        bool _IsShowSelectButton = true;

        public bool IsShowSelectButton
        {
            get { return _IsShowSelectButton; }
            set { _IsShowSelectButton = value; }
        }

        bool _IsDUT;
        public bool IsDUT
        {
            get { return _IsDUT; }
            set { _IsDUT = value; }
        }
        #endregion 属性

        #region Command

        public Cal2.Windows.Interfaces.IDelegateCommand SelectionChangedCommand
        {
            get;
            private set;
        }

        public Cal2.Windows.Interfaces.IDelegateCommand NewLabDeviceCommand
        {
            get;
            private set;
        }

        public Cal2.Windows.Interfaces.IDelegateCommand EditLabDeviceCommand
        {
            get;
            private set;
        }

        public Cal2.Windows.Interfaces.IDelegateCommand SaveLabDeviceCommand
        {
            get;
            private set;
        }

        public Cal2.Windows.Interfaces.IDelegateCommand CancelLabDeviceCommand
        {
            get;
            private set;
        }

        public Cal2.Windows.Interfaces.IDelegateCommand DoubleClickCommand
        {
            get;
            private set;
        }

        #endregion Command

        #region :构造

        /// <summary>
        /// The flags and the set point are stored before Refresh because Refresh reads them to
        /// choose the query.
        /// </summary>
        public TemperatureReferenceBrowserViewModel(Cal2.MetrologyBase.Temperatures.Temperature setPoint = null, bool onlyShowPtRTDSensors = false, bool onlyShowSTCSensors = false)
        {
            _OnlyShowPtRTDSensors = onlyShowPtRTDSensors;
            _OnlyShowSTCSensors = onlyShowSTCSensors;
            currentSetPoint = setPoint;
            Initialize();
            Refresh();
        }

        /// <summary>
        /// 按类型过滤的构造
        /// </summary>
        public TemperatureReferenceBrowserViewModel(Cal2.Device.Base.DeviceType deviceType)
        {
            // Initialize must run first. It sets the default three-type filter, which the next
            // line then replaces with the single requested type.
            Initialize();
            _DeviceTypeList = new List<Device.Base.DeviceType>() { deviceType };
            Refresh();
        }

        /// <summary>
        /// 按类型过滤的构造
        /// </summary>
        public TemperatureReferenceBrowserViewModel(string title, List<Cal2.Device.Base.DeviceType> deviceTypeList, bool isDUT = false)
        {
            // IsDUT is set before Initialize so that Initialize picks the DUT title. The passed
            // title then replaces it, and the passed list replaces the default filter. A null or
            // empty list makes Refresh fall back to the system device IDs.
            IsDUT = isDUT;
            Initialize();
            Title = title;
            _DeviceTypeList = deviceTypeList;
            Refresh();
        }
        #endregion :构造

        #region pirvate
        private void Initialize()
        {
            NewLabDeviceCommand = new Cal2.Windows.Mvvm.DelegateCommand(NewLabDevice);
            EditLabDeviceCommand = new Cal2.Windows.Mvvm.DelegateCommand(EditLabDevice, () => CanEditOrSelected);
            SaveLabDeviceCommand = new Cal2.Windows.Mvvm.DelegateCommand(Save, () => CanEditOrSelected);
            CancelLabDeviceCommand = new Cal2.Windows.Mvvm.DelegateCommand(Cancel);
            SelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            DoubleClickCommand = new Cal2.Windows.Mvvm.DelegateCommand(DoubleClick);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_TEMPERATURE_SENSOR_BROWSER");
            if (IsDUT)
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT");
            // Default filter covering temperature sensors, gauges and calibrators. Constructors
            // that take device types overwrite it afterwards.
            _DeviceTypeList = new List<Device.Base.DeviceType>() { Device.Base.DeviceType.TemperatureSensor, Device.Base.DeviceType.TemperatureGauge, Device.Base.DeviceType.TemperatureCalibrator };
        }

        /// <summary>
        /// Rebuilds StandardDeviceList from the grid's current selection on every change, keeping
        /// the grid's order.
        /// </summary>
        void SelectionChanged(SelectionChangedEventArgs e)
        {
            StandardDeviceList = new ObservableCollection<LabDeviceView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                LabDeviceView item = ((DataGrid)e.Source).SelectedItems[i] as LabDeviceView;
                StandardDeviceList.Add(item);
            }
        }

        private void Refresh()
        {
            // Reset first, so the list is empty rather than stale when none of the branches below
            // assigns it.
            LabDeviceList = new ObservableCollection<LabDeviceView>();
            if (_OnlyShowPtRTDSensors)
            {
                LabDeviceList = Cal2.DataAccess.Config.LabDeviceViewDAO.GetPtRTDSensors();
            }
            else if (_OnlyShowSTCSensors)
            {
                LabDeviceList = Cal2.DataAccess.Config.LabDeviceViewDAO.GetSTCSensors();
            }
            else
            {
                if (_DeviceTypeList != null && _DeviceTypeList.Count > 0)
                    LabDeviceList = Cal2.DataAccess.Config.LabDeviceViewDAO.GetLabDeviceViews(_DeviceTypeList.ToArray());
                else if (_SystemDeviceIDList != null && _SystemDeviceIDList.Count > 0)
                    LabDeviceList = Cal2.DataAccess.Config.LabDeviceViewDAO.GetLabDeviceViewsBySystemDeviceID(_SystemDeviceIDList.ToArray());
            }

            SequencingService.SetCollectionSequence(LabDeviceList);

            StandardDeviceList = new ObservableCollection<LabDeviceView>();
            SelectedLabDevice = null;
            // The first device is preselected and placed in StandardDeviceList, so Save works
            // without the user touching the grid.
            if (LabDeviceList != null && LabDeviceList.Count > 0)
            {
                SelectedLabDevice = LabDeviceList[0];
                StandardDeviceList.Add(SelectedLabDevice);
            }
        }

        private void NewLabDevice()
        {
            try
            {
                // A new device starts undeleted. Its type defaults to TemperatureSensor unless a
                // filter list supplies a first type.
                LabDevice device = new LabDevice();
                device.IsDelete = false;
                var viewModel = new NewLabDeviceViewModelV2(device);
                viewModel.SelectedDeviceType = Device.Base.DeviceType.TemperatureSensor;
                if (_DeviceTypeList != null && _DeviceTypeList.Count != 0)
                    viewModel.SelectedDeviceType = _DeviceTypeList.FirstOrDefault();
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");
                if (IsDUT) viewModel.Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT");
                // Reloads the list only when the dialog returns true; a cancelled dialog leaves
                // the list as it is.
                if (_uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel, MyViewWindow) == true)
                {
                    Refresh();
                }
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
                if (SelectedLabDevice == null) return;
                // Rows hold LabDeviceView objects, so the full LabDevice is reloaded by DeviceID
                // before it is handed to the edit dialog.
                LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceID(SelectedLabDevice.DeviceID);
                var viewModel = new NewLabDeviceViewModelV2(device);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                viewModel.IsShowEditRecordButton = true;
                if (_uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel, MyViewWindow) == true)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Double-clicking a row opens the same edit dialog as the Edit command.
        /// </summary>
        private void DoubleClick()
        {
            EditLabDevice();
        }

        private void Save()
        {
            // With no set point, any selection is accepted. With one, a device whose temperature
            // sensor indicator or range is missing also passes. Only a known range that excludes
            // the set point blocks closing.
            if (currentSetPoint != null)
            {
                var device = LabDeviceDAO.GetLabDeviceByDeviceID(SelectedLabDevice.DeviceID);
                var technicalindicator = device.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                if (technicalindicator != null && technicalindicator.Range != null && !technicalindicator.Range.Contains(currentSetPoint))
                {
                    // The error text shows both the range and the set point, and the window stays
                    // open so the user can choose again.
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECT_TREFERENCE_RANGE_ERROR"), technicalindicator.Range.ToString(), currentSetPoint.ToString()));
                    return;
                }
            }
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion pirvate
    }
}
