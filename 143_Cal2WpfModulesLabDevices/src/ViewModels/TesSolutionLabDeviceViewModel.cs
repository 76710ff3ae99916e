/*
 * Manages the reference devices of a test solution as a list of ConfigurableDevice and tracks
 * which one is the measurement reference, a device whose communication instance implements
 * IPressureGauge. Each constructor runs Initialize, which binds the list, selects its first device
 * and builds the commands. Adding, editing and deleting go through browser and editor dialogs and
 * then call RefreshMeasurePressureReference. That method keeps the current reference if it is
 * still listed and otherwise picks the first qualifying device. The static SelectReferences builds
 * a new list with the same rule, and scanned bar codes add single devices while this view is the
 * active one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.MetrologyBase.Scanner;

using Cal2.Wpf.Modules.LabDevices.Views;
namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    public class TesSolutionLabDeviceViewModel : ViewModel
    {
        /// <summary>
        /// Set by MEF through [Import]. AddLabDevice and EditLabDevice pass it to ModuleManager to
        /// show their dialogs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand CloseCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        public IDelegateCommand SetMeasurePressureReferenceCommand { get; private set; }

        private string _title = string.Empty;
        public string Title {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, nameof(Title)); }
        }

        private ObservableCollection<ConfigurableDevice> _LabDeviceList;
        /// <summary>
        /// 标准设备列表
        /// </summary>
        public ObservableCollection<ConfigurableDevice> LabDeviceList
        {
            get { return _LabDeviceList; }
            set { SetPropertyValue(ref _LabDeviceList, value, nameof(LabDeviceList)); }
        }

        private ConfigurableDevice _SelectedDevice;
        /// <summary>
        /// 当前选择的标准设备
        /// </summary>
        public ConfigurableDevice SelectedDevice
        {
            get { return _SelectedDevice; }
            // CanEdit is re-announced only when SetPropertyValue returns true, that is, when the
            // selection actually changes.
            set { if (SetPropertyValue(ref _SelectedDevice, value, nameof(SelectedDevice))) OnPropertyChanged(nameof(CanEdit)); }
        }

        /// <summary>
        /// 是否可以编辑
        /// </summary>
        public bool CanEdit {
            // Needs a non-empty list and a selected device. EditCommand and DeleteCommand use it
            // as their can-execute check.
            get { return LabDeviceList != null && LabDeviceList.Count > 0 && SelectedDevice != null; }
        }

        /// <summary>
        /// ID of the device flagged IsMeasurementReferenceDevice. SetMeasurePressureReference and
        /// RefreshMeasurePressureReference keep this ID and the per-device flags in step.
        /// </summary>
        private string _MeasurementReferenceDeviceID;
        /// <summary>
        /// 测量基准设备ID
        /// </summary>
        public string MeasurementReferenceDeviceID
        {
            get { return _MeasurementReferenceDeviceID; }
            set { SetPropertyValue(ref _MeasurementReferenceDeviceID, value, nameof(MeasurementReferenceDeviceID)); }
        }

        private bool _IsShowMeasurementReferenceDevice;
        /// <summary>
        /// 是否显示测量基准设备
        /// </summary>
        public bool IsShowMeasurementReferenceDevice
        {
            get { return _IsShowMeasurementReferenceDevice; }
            set { SetPropertyValue(ref _IsShowMeasurementReferenceDevice, value, nameof(IsShowMeasurementReferenceDevice)); }
        }

        /// <summary>
        /// 打开对话功能的构造函数
        /// </summary>
        /// <param name="labDevices">标准设备</param>
        /// <param name="measurementReferenceDeviceID">测量基准设备ID</param>
        public TesSolutionLabDeviceViewModel(ObservableCollection<ConfigurableDevice> labDevices, string measurementReferenceDeviceID)
        {
            // labDevices must not be null in this constructor, because the loop below walks it
            // directly.
            Initialize(labDevices);

            IsShowMeasurementReferenceDevice = true;

            MeasurementReferenceDeviceID = measurementReferenceDeviceID;

            // Flags only the device whose DeviceID equals the passed ID and clears the flag on all
            // others. A null ID matches nothing, so every flag is cleared. Devices without
            // LabDeviceInfo are skipped, and no IPressureGauge check is made here.
            foreach (ConfigurableDevice d in labDevices)
            {
                if (d.LabDeviceInfo != null)
                {
                    if (d.LabDeviceInfo.DeviceID.Equals(MeasurementReferenceDeviceID))
                        d.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                    else
                        d.LabDeviceInfo.IsMeasurementReferenceDevice = false;
                }
            }

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALIBRATIONREFERENCE");
        }

        /// <summary>
        /// 标准设备成功调用构造函数
        /// </summary>
        /// <param name="labDevices">标准设备</param>
         /// <param name="solutionTypeID">检定方案类型</param>
        public TesSolutionLabDeviceViewModel(ObservableCollection<ConfigurableDevice> labDevices, int solutionTypeID)
        {
            Initialize(labDevices);

            // The reference column is shown only for pressure solutions. This constructor does not
            // set MeasurementReferenceDeviceID, so it stays null.
            IsShowMeasurementReferenceDevice = (solutionTypeID == TestSolutionType.Pressure.ID);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALIBRATIONREFERENCE");
        } 

        /// <summary>
        /// Same as the previous constructor, but the caller supplies the title instead of the
        /// localized one.
        /// </summary>
        public TesSolutionLabDeviceViewModel(ObservableCollection<ConfigurableDevice> labDevices, int solutionTypeID, string title)
        {
            Initialize(labDevices);

            IsShowMeasurementReferenceDevice = (solutionTypeID == TestSolutionType.Pressure.ID);

            Title = title;
        }

        private void Initialize(ObservableCollection<ConfigurableDevice> labDevices)
        {
            LabDeviceList = labDevices;
            // Sequencing runs before the pick, so the first device of the sequenced collection
            // becomes selected.
            if (LabDeviceList != null) SequencingService.SetCollectionSequence<ConfigurableDevice>(LabDeviceList);
            SelectedDevice = LabDeviceList != null ? LabDeviceList.FirstOrDefault() : null;

            // Building the commands here lets all three constructors share them. Edit and Delete
            // are disabled while CanEdit is false.
            CloseCommand = new DelegateCommand(Close);
            AddCommand = new DelegateCommand(AddLabDevice);
            EditCommand = new DelegateCommand(EditLabDevice, () => CanEdit);
            DeleteCommand = new DelegateCommand(DeleteLabDevice, () => CanEdit);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditLabDevice);  // 双击编辑命令
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            SetMeasurePressureReferenceCommand = new DelegateCommand(SetMeasurePressureReference);
        }




        /// <summary>
        /// 设置测量基准设备
        /// </summary>
        private void SetMeasurePressureReference()
        {
            // flag stays true only when a selected device has LabDeviceInfo and a communication
            // instance. CreateCommInstance is tried only when CommInstance is null.
            bool flag = true;
            //被选中基准表不能为空
            if (SelectedDevice != null && SelectedDevice.LabDeviceInfo != null
                && (SelectedDevice.CommInstance != null || SelectedDevice.CreateCommInstance()))
            {
            }
            else flag = false;

            // The instance must also pass AsOneTypeOf(IPressureGauge). Otherwise the user is told
            // the device lacks a pressure-gauge interface, and nothing changes.
            if (flag && (SelectedDevice.CommInstance == null || (!SelectedDevice.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))))
            {
                flag = false;
            }

            if (!flag)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SHOWLABDEVICE_NOHAS_PRESSUREGAUGEINTERFACE");
                return;
            }
            else
            {
                // Every flag is cleared before the selected device is flagged, so at most one
                // device in the list is marked after this call.
                MeasurementReferenceDeviceID = "";
                foreach (ConfigurableDevice d in LabDeviceList)
                {
                    if (d.LabDeviceInfo != null)
                    {
                        d.LabDeviceInfo.IsMeasurementReferenceDevice = false;
                    }
                }

                if (SelectedDevice != null && SelectedDevice.LabDeviceInfo != null)
                {
                    SelectedDevice.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                    MeasurementReferenceDeviceID = SelectedDevice.LabDeviceInfo.DeviceID;
                }
            }
        }

        /// <summary>
        /// 刷新测量基准设备
        /// </summary>
        private void RefreshMeasurePressureReference()
        {
            // First pass: keeps the current reference if a listed device still has its ID, and
            // re-syncs every device's flag on the way. Example: a list P1, P2, T1 with P2 as
            // reference; after P2 is deleted, nothing matches.
            bool flag = false;

            foreach (ConfigurableDevice d in LabDeviceList)
            {
                if (d.LabDeviceInfo != null)
                {
                    if (d.LabDeviceInfo.DeviceID.Equals(MeasurementReferenceDeviceID))
                    {
                        d.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                        flag = true;
                    }
                    else
                        d.LabDeviceInfo.IsMeasurementReferenceDevice = false;
                }
            }

            // With no match, the first device with LabDeviceInfo and an IPressureGauge
            // communication instance (created on demand) becomes the reference; in the example, P1
            // if it qualifies. If no device qualifies, the ID stays cleared. LabDeviceList must
            // not be null.
            if (!flag)
            {
                MeasurementReferenceDeviceID = "";
                foreach (ConfigurableDevice d in LabDeviceList)
                {
                    bool f = true;
                    if (d.LabDeviceInfo == null || (d.CommInstance == null && !d.CreateCommInstance()))
                    {
                        f = false;
                    }

                    if (f && (d.CommInstance == null || (!d.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))))
                    {
                        f = false;
                    }

                    if (f)
                    {
                        d.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                        MeasurementReferenceDeviceID = d.LabDeviceInfo.DeviceID;
                        break;
                    }
                }
            }

        }


        /// <summary>
        /// 选择基准设备,返回Null表示没有选择
        /// </summary>
        /// <param name="measurementReferenceDeviceID">返回测量基准设备ID</param>
        /// <returns></returns>
        public static ObservableCollection<ConfigurableDevice> SelectReferences(IUIVisualizer _uiVisualizer, out string measurementReferenceDeviceID)
        {
            // The out ID is cleared up front, and the browser opens with no devices preselected.
            // If the dialog is not confirmed, the empty collection created here is returned and
            // the ID stays cleared.
            measurementReferenceDeviceID = "";
            ObservableCollection<ConfigurableDevice> selectedDevices = new ObservableCollection<ConfigurableDevice>();
            ObservableCollection< LabDevice> labDevices = new ObservableCollection< LabDevice>();
            LabDeviceBrowserViewModel vm = new LabDeviceBrowserViewModel(labDevices);
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_LabDevices_LabDeviceBrowserView",
                vm, "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView");
            if (result == true)
            {
                // The browser's picks are converted to ConfigurableDevice and sequenced before the
                // reference search, so "first" below means first after sequencing.
                selectedDevices = LabDeviceDAO.GetConfigurableDevices(vm.StandardDeviceList);
                SequencingService.SetCollectionSequence<ConfigurableDevice>(selectedDevices);
            }

            // Same rule as the fallback in RefreshMeasurePressureReference: the first device with
            // LabDeviceInfo and an IPressureGauge communication instance becomes the reference.
            // The loop stops there, so it flags one device at most.
            foreach (ConfigurableDevice cfgDevice in selectedDevices)
            {
                bool flag = true;
                if (cfgDevice.LabDeviceInfo == null || (cfgDevice.CommInstance == null && !cfgDevice.CreateCommInstance()))
                {
                    flag = false;
                }

                if (flag && (cfgDevice.CommInstance == null || (!cfgDevice.CommInstance.AsOneTypeOf(typeof(IPressureGauge)))))
                {
                    flag = false;
                }

                if (flag)
                {
                    cfgDevice.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                    measurementReferenceDeviceID = cfgDevice.LabDeviceInfo.DeviceID;
                    break;
                }
            }

            return selectedDevices;
        }

        /// <summary>
        /// 添加新的标准设备
        /// </summary>
        private void AddLabDevice()
        {
            try
            {
                // The current devices are passed to the browser as its preselection, skipping
                // those without LabDeviceInfo. LabDeviceList must not be null here.
                ObservableCollection<LabDevice> selectedDevices = new ObservableCollection<LabDevice>();
                foreach (ConfigurableDevice lb in LabDeviceList)
                {
                    if (lb.LabDeviceInfo != null)
                        selectedDevices.Add(lb.LabDeviceInfo);
                }

                LabDeviceBrowserViewModel vm = new LabDeviceBrowserViewModel(selectedDevices);
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_LabDevices_LabDeviceBrowserView",
                    vm, "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView");
                if (result == true)
                {
                    ObservableCollection<ConfigurableDevice> selectedDevice = LabDeviceDAO.GetConfigurableDevices(vm.StandardDeviceList);

                    // On confirm, the list is cleared and refilled in place, so the same
                    // collection instance stays bound. The browser's result defines the whole new
                    // list, not just additions to it.
                    LabDeviceList.Clear();

                    if (selectedDevice != null && selectedDevice.Count > 0)
                    {
                         selectedDevice.ToList().ForEach(t => LabDeviceList.Add(t));
                    }

                    SequencingService.SetCollectionSequence<ConfigurableDevice>(LabDeviceList);
                    SelectedDevice = LabDeviceList.FirstOrDefault();
                }

                // This also runs when the browser is cancelled, so the reference is re-checked
                // even if the list is unchanged.
                RefreshMeasurePressureReference();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑标准设备
        /// </summary>
        private void EditLabDevice()
        {
            try
            {
                // labDevice is refreshed after the reload below; the dialog edits that instance and
                // it is written back on confirm.
                LabDevice labDevice = SelectedDevice.LabDeviceInfo;

                // A device without LabDeviceInfo gets a new one from CreateLabDeviceInstance. One
                // that has a DeviceID is reloaded from LabDeviceDAO, so the editor starts from the
                // stored record. SelectedDevice must not be null; CanEdit and DoubleEditLabDevice
                // check this before calling.
                if (SelectedDevice.LabDeviceInfo == null)
                {
                    SelectedDevice.LabDeviceInfo = SelectedDevice.CreateLabDeviceInstance();
                }
                else if (!string.IsNullOrEmpty(SelectedDevice.LabDeviceInfo.DeviceID))
                {
                    SelectedDevice.LabDeviceInfo = LabDeviceDAO.GetLabDeviceByDeviceID(SelectedDevice.LabDeviceInfo.DeviceID);
                }

                // If LabDeviceInfo is still null here, no editor opens and only the reference
                // refresh runs.
                if (SelectedDevice.LabDeviceInfo != null)
                {
                    labDevice = SelectedDevice.LabDeviceInfo;
                    NewLabDeviceViewModelV2 vm = new NewLabDeviceViewModelV2(labDevice);

                    bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_V2NewLabDeviceView",
                        vm, "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView");
                    if (result == true)
                    { 
                        SelectedDevice.LabDeviceInfo = labDevice;
                    }
                }
                RefreshMeasurePressureReference();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 删除选中的标准设备
        /// </summary>
        private void DeleteLabDevice()
        {
            if (SelectedDevice == null) return;
            // Only an explicit Yes goes ahead; any other answer leaves the list untouched.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_CONFIRMTODELETETHESTANGARDDEVICE")) != MessageBoxResult.Yes) return;

            // After the removal, the first remaining device is selected. It is null when the list
            // is empty, which also turns CanEdit off. The reference is then re-chosen in case the
            // removed device held it.
            LabDeviceList.Remove(SelectedDevice);
            SequencingService.SetCollectionSequence<ConfigurableDevice>(LabDeviceList);
            SelectedDevice = LabDeviceList.FirstOrDefault();


            RefreshMeasurePressureReference();
        }

        private void DoubleEditLabDevice(MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll area or a column header are swallowed. Anywhere else,
            // the selected device is edited and the event is left unhandled.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer
                 || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (SelectedDevice == null) return;
                EditLabDevice();
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void Close()
        {
            // There is no cancel result: the dialog always closes with true, and changes already
            // made to LabDeviceList and the reference remain.
            RaiseCloseRequest(true);

        }

        private void OnClosingWindow(CancelEventArgs e)
        {
            // Disposes this view model as the window closes, and never vetoes the close.
            Dispose();
            e.Cancel = false;
        }


        /// <summary>
        /// Receives bar-code messages from the mediator. The work is queued through
        /// DispatcherBeginInvoke, so the list changes and message boxes run there.
        /// </summary>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    // A scan is ignored unless this view is the active one and the scanned data
                    // describes a lab device.
                    if (ModuleManager.Instance.CurrentModuleActivatedViewKey != "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView") return;
                    BarCodeData barCodeData = barCodeMsg.Message as BarCodeData;

                    if (barCodeData.ScannerDataType != ScannerDataType.LaBDevice) return;
                    ObservableCollection< LabDevice> labDevice = LabDeviceDAO.GetLabDeviceByBarCodeData(barCodeData);
                    if (labDevice == null || labDevice.Count == 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_NOTHISCODE");
                        return;
                    }

                    // Only the first device converted from the lookup is added, even if several
                    // devices match the code.
                    ConfigurableDevice newAddDevice = LabDeviceDAO.GetConfigurableDevices(labDevice)[0];
                    //判断列表里是否存在相同的标准设备
                    if (LabDeviceList == null)
                    {
                        LabDeviceList = new ObservableCollection<ConfigurableDevice>();
                    }

                    // Duplicates are found by DeviceID. A second scan of a listed device shows a
                    // message and adds nothing. Example: scanning device X twice adds it once.
                    foreach (ConfigurableDevice d in LabDeviceList)
                    {
                        if (d.LabDeviceInfo != null)
                        {
                            if (d.LabDeviceInfo.DeviceID.Equals(newAddDevice.LabDeviceInfo.DeviceID))
                            {
                                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST");
                                return;
                            }
                        }
                    }

                    // The new device is marked IsSelected and appended, and then LabDeviceList is
                    // reassigned from the sequencing result. The measurement reference is not
                    // re-evaluated on this path.
                    newAddDevice.IsSelected = true;
                    LabDeviceList.Add(newAddDevice);

                    LabDeviceList=SequencingService.SetCollectionSequence<ConfigurableDevice>(LabDeviceList);
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex, false, true);
                }
            });
        }
    }
}
