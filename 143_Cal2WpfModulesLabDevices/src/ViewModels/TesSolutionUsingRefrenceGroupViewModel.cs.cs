/*
 * Edits a set of pressure reference groups and the pool of lab devices they draw on, both passed
 * in by the caller and changed in place. Selecting a group rebuilds CurrentGroupLabDeviceList from
 * LabDeviceList by the group's UsingReferenceIDs, marks the group's measurement reference device,
 * and copies the group's range into Up, Down and SelectedRangeUnit; editing those three writes a
 * new range back to the group. The add, delete and barcode commands change UsingReferenceIDs and
 * keep LabDeviceList to devices some group lists, then re-run the list, measurement reference and
 * range refreshes in that order. The measurement reference must expose a pressure gauge interface,
 * and a non-default group's range follows that device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;

using Cal2.Core;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Business.Helper;
using Cal2.MetrologyBase.Scanner;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.Core.Services;


namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    public class TesSolutionUsingRefrenceGroupViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition rather than the constructor; the Add and Edit commands pass it
        /// to ModuleManager.ShowView, so those dialogs need the view model to have been composed
        /// first.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// The shared pool for all groups is the same collection the caller passed in, so additions
        /// and removals made here change the caller's collection too.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _LabDeviceList;
        private ObservableCollection<UsingPressureReferenceGroup> _ReferenceGroup;
        private UsingPressureReferenceGroup _SelectedReferenceGroup;
        /// <summary>
        /// Rebuilt as a new collection on each refresh, but it holds the same device objects as
        /// LabDeviceList, so flag changes on them show in the pool as well.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _CurrentGroupLabDeviceList;
        private ConfigurableDevice _SelectedDevice;
        private ObservableCollection<string> _WorkMediumList;
        private List<Unit> _PressureUnitList;
        private Unit _SelectedRangeUnit;
        /// <summary>
        /// _Up and _Down mirror the selected group's range; RefreshGroupRangeBinding writes these
        /// fields directly so that loading a range does not write it back through the setters.
        /// </summary>
        private double _Up;
        private double _Down;



        private string _title = string.Empty;
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue<string>(ref _title, value, "Title"); }
        }

        /// <summary>
        /// 实验设备列表
        /// </summary>
        public ObservableCollection<ConfigurableDevice> LabDeviceList
        {
            get { return _LabDeviceList; }
            set { SetPropertyValue<ObservableCollection<ConfigurableDevice>>(ref _LabDeviceList, value, "LabDeviceList"); }
        }

        /// <summary>
        /// 引用组
        /// </summary>
        public ObservableCollection<UsingPressureReferenceGroup> ReferenceGroup
        {
            get { return _ReferenceGroup; }
            set { SetPropertyValue<ObservableCollection<UsingPressureReferenceGroup>>(ref _ReferenceGroup, value, "ReferenceGroup"); }
        }

        /// <summary>
        /// 选择的引用组
        /// </summary>
        public UsingPressureReferenceGroup SelectedReferenceGroup
        {
            get { return _SelectedReferenceGroup; }
            set
            {
                // Both refreshes read the field, so it must be stored first. The range is only
                // loaded into the editors here, not recalculated, so switching groups leaves each
                // group's stored Range as it was.
                SetPropertyValue<UsingPressureReferenceGroup>(ref _SelectedReferenceGroup, value, "SelectedReferenceGroup");
                RefreshCurrentGroupLabDeviceList();

                RefreshGroupRangeBinding();
            }
        }

        /// <summary>
        /// 当前选择的引用组中的所有标准设备列表
        /// </summary>
        public ObservableCollection<ConfigurableDevice> CurrentGroupLabDeviceList
        {
            get { return _CurrentGroupLabDeviceList; }
            set { SetPropertyValue<ObservableCollection<ConfigurableDevice>>(ref _CurrentGroupLabDeviceList, value, "CurrentGroupLabDeviceList"); }
        }

        /// <summary>
        /// 选择的实验设备
        /// </summary>
        public ConfigurableDevice SelectedDevice
        {
            get { return _SelectedDevice; }
            set { SetPropertyValue<ConfigurableDevice>(ref _SelectedDevice, value, "SelectedDevice"); }
        }

        /// <summary>
        /// 工作介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// 压力单位列表
        /// </summary>
        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue<List<Unit>>(ref _PressureUnitList, value, "PressureUnitList"); }
        }

        /// <summary>
        /// 选择的单位
        /// </summary>
        public Unit SelectedRangeUnit
        {
            get { return _SelectedRangeUnit; }
            set
            {
                SetPropertyValue<Unit>(ref _SelectedRangeUnit, value, "SelectedRangeUnit");
                // Each change of unit, Up or Down rebuilds the whole range from the three current
                // values; choosing a new unit passes the numbers as they stand, so Down 0 and Up
                // 100 in kPa become 0 and 100 in the new unit.
                RefreshSelecetedGroupRange();
            }
        }

        /// <summary>
        /// 上限值
        /// </summary>
        public double Up
        {
            get { return _Up; }
            set
            {
                SetPropertyValue<double>(ref _Up, value, "Up");
                RefreshSelecetedGroupRange();
            }
        }

        /// <summary>
        /// 下限值
        /// </summary>
        public double Down
        {
            get { return _Down; }
            set
            {
                SetPropertyValue<double>(ref _Down, value, "Down");
                RefreshSelecetedGroupRange();
            }
        }

        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand CloseCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        public IDelegateCommand SetMeasurePressureReferenceCommand { get; private set; }
        public IDelegateCommand AddGroupCommand { get; private set; }
        public IDelegateCommand DeleteGroupCommand { get; private set; } 

        /// <summary>
        /// Serves as the CanExecute of Edit and Delete, which need a selected device in a non-empty
        /// group list.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return CurrentGroupLabDeviceList != null && CurrentGroupLabDeviceList.Count > 0 && SelectedDevice != null;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TesSolutionUsingRefrenceGroupViewModel(
            ObservableCollection<UsingPressureReferenceGroup> group, 
            ObservableCollection<ConfigurableDevice> devices)
        {
            CloseCommand = new DelegateCommand(Close);
            AddCommand = new Cal2.Windows.Mvvm.DelegateCommand(AddLabDevice);
            EditCommand = new DelegateCommand(EditLabDevice, () => CanEdit);
            DeleteCommand = new DelegateCommand(DeleteLabDevice, () => CanEdit);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditLabDevice);
            OnClosingWindowCommand = new DelegateCommand<CancelEventArgs>(OnClosingWindow);

            SetMeasurePressureReferenceCommand = new DelegateCommand(SetMeasurePressureReference);
            AddGroupCommand=new DelegateCommand(AddGroup);
            // Takes an object parameter so the view can pass the group to remove, which need not
            // be the selected one.
            DeleteGroupCommand=new DelegateCommand(new Action<object>(DeleteGroup));
          

            WorkMediumList = WorkMediumHelper.GetAllGaugeData();
            PressureUnitList = Unit.GetPressureUnits();

            // LabDeviceList must be set before the selection below, because selecting a group
            // filters this pool.
            LabDeviceList = devices;
            ReferenceGroup = group;
            // Assigning through the property runs the list and range refreshes for the first
            // group; an empty group collection gives a null selection and an empty device list.
            // The collection itself must not be null here.
            SelectedReferenceGroup = ReferenceGroup.FirstOrDefault();


            Title = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALIBRATIONREFERENCE");
        }

        /// <summary>
        /// Removes a group and then prunes from LabDeviceList each device that no remaining group
        /// lists, so devices shared with other groups stay in the pool.
        /// </summary>
        void DeleteGroup(object obj)
        {
            UsingPressureReferenceGroup group = obj as UsingPressureReferenceGroup;
            if (group == null) return;

            // The selection moves to another group before removal, so the refreshes never run on a
            // group that has left the collection; when the last group is deleted the selection
            // becomes null and the device list empties.
            if (SelectedReferenceGroup == group)
                SelectedReferenceGroup = ReferenceGroup.FirstOrDefault(g => g != group);

            ReferenceGroup.Remove(group);

            // The query is deferred and runs after the removal; Distinct merges IDs shared by
            // several groups. Example: groups A{d1,d2} and B{d2}, deleting A leaves {d2}, so d1
            // leaves the pool and d2 stays.
            var list = (from t in ReferenceGroup
                        from r in t.UsingReferenceIDs
                        select r).Distinct();

            (from t in LabDeviceList
             where !list.Contains(t.LabDeviceInfo.DeviceID)
             select t).ToList().ForEach(t => LabDeviceList.Remove(t));

        }

        /// <summary>
        /// Creates a group with a fresh ID that inherits the selected group's unit and work medium
        /// where those are set, falling back to kPa and air, then adds and selects it.
        /// </summary>
        void AddGroup()
        {
            UsingPressureReferenceGroup t = new UsingPressureReferenceGroup();
            t.ID = Cal2Guid.NewGuid();
            if (SelectedReferenceGroup == null || SelectedReferenceGroup.Range.IsEmpty())
                t.Range = new PressureRange(0, 0, PressureUnit.kPa);
            else
                t.Range = new PressureRange(0, 0, SelectedReferenceGroup.Range.Unit);

            if (SelectedReferenceGroup == null || string.IsNullOrEmpty(SelectedReferenceGroup.WorkMedium))
                t.WorkMedium = WorkMediumHelper.Air;
            else
                t.WorkMedium = SelectedReferenceGroup.WorkMedium;

            // Starts with no reference device ID, the same value the two reference methods write
            // before choosing one.
            t.MeasurementReferenceDeviceID = "";

            ReferenceGroup.Add(t);
            // Selecting it rebuilds the device list for the new group and loads its 0 to 0 range
            // into the Up, Down and unit editors.
            SelectedReferenceGroup = t;
        }

        /// <summary>
        /// 当前选择的组
        /// </summary>
        void RefreshCurrentGroupLabDeviceList()
        {
            // A group whose UsingReferenceIDs is null is handled like no selection.
            if (_SelectedReferenceGroup != null && _SelectedReferenceGroup.UsingReferenceIDs != null)
            {
                // Order follows LabDeviceList, not the order of the IDs; SetCollectionSequence is
                // then applied to the new collection.
                CurrentGroupLabDeviceList = new ObservableCollection<ConfigurableDevice>(
                                       from t in LabDeviceList
                                       where _SelectedReferenceGroup.UsingReferenceIDs.Contains(t.LabDeviceInfo.DeviceID)
                                       select t);

                SequencingService.SetCollectionSequence(CurrentGroupLabDeviceList);

                // The IsMeasurementReferenceDevice flag lives on the shared device objects, so it
                // is reset here for the shown group; a device in several groups carries the flag
                // of the group shown last.
                foreach (var t in CurrentGroupLabDeviceList)
                {
                    if (t.LabDeviceInfo != null)
                    {
                        if (t.LabDeviceInfo.DeviceID.Equals(_SelectedReferenceGroup.MeasurementReferenceDeviceID))
                            t.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                        else
                            t.LabDeviceInfo.IsMeasurementReferenceDevice = false;
                    }
                }

                // The first device is selected so Edit and Delete have a target; it is null for an
                // empty list, which disables them through CanEdit.
                SelectedDevice = CurrentGroupLabDeviceList.FirstOrDefault();
            }
            else
            {
                CurrentGroupLabDeviceList = new ObservableCollection<ConfigurableDevice>();
                SelectedDevice = null;
            }
        }

        /// <summary>
        /// 刷新当前选中引用组的物理量范围
        /// </summary>
        void RefreshSelecetedGroupRange()
        {
            // The default group keeps an empty range (see RefreshGroupRange), so editor changes
            // are not written to it.
            if (SelectedReferenceGroup == null || SelectedReferenceGroup.IsDefaultGroup)
                return;

            // A NaN in either editor leaves the stored range as it was.
            if (Double.IsNaN(Down) || Double.IsNaN(Up))
                return;

            // Runs on each single-field change, so typing a new Up writes a range with the current
            // Down and unit right away.
            SelectedReferenceGroup.Range = new PressureRange(Down, Up, SelectedRangeUnit);
        }

        /// <summary>
        /// 设置测量参考 
        /// </summary>
        void SetMeasurePressureReference()
        {
            // A device qualifies only if it has device info and a communication instance, created
            // on demand, that implements the pressure gauge interface; otherwise a message is
            // shown and the current reference is kept.
            bool isValid = true;
            if (SelectedReferenceGroup == null || CurrentGroupLabDeviceList == null)
                isValid = false;
            // CreateCommInstance is tried only when the device has no instance yet; a false result
            // rejects the device.
            if (SelectedDevice == null || SelectedDevice.LabDeviceInfo == null ||
                 (SelectedDevice.CommInstance == null && !SelectedDevice.CreateCommInstance()))
                isValid = false;
            if (isValid && (SelectedDevice.CommInstance == null || !SelectedDevice.CommInstance.AsOneTypeOf(typeof(Device.Interfaces.Pressure.IPressureGauge))))
                isValid = false;
            if (!isValid)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_SHOWLABDEVICE_NOHAS_PRESSUREGAUGEINTERFACE");
                return;
            }

            // All flags in the current list are cleared first, so exactly one device ends up
            // marked.
            SelectedReferenceGroup.MeasurementReferenceDeviceID = "";
            foreach (var t in CurrentGroupLabDeviceList)
            {
                if (t.LabDeviceInfo != null)
                {
                    t.LabDeviceInfo.IsMeasurementReferenceDevice = false;
                }
            }

            if (SelectedDevice != null && SelectedDevice.LabDeviceInfo != null)
            { 
                SelectedDevice.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                SelectedReferenceGroup.MeasurementReferenceDeviceID = SelectedDevice.LabDeviceInfo.DeviceID;
            }

            // The group's range is then taken from the new reference device.
            RefreshGroupRange();
        }

        /// <summary>
        /// 刷新引用组中的测量参考设备
        /// </summary>
        void RefreshMeasurePressureReference()
        {
            // Re-marks the stored reference if it is still in the current list; otherwise picks
            // the first device in list order that passes the same gauge check as
            // SetMeasurePressureReference, or leaves the ID cleared if none does.
            bool isExist = false;
            foreach (var t in CurrentGroupLabDeviceList)
            {
                if (t.LabDeviceInfo != null)
                {
                    if (t.LabDeviceInfo.DeviceID.Equals(SelectedReferenceGroup.MeasurementReferenceDeviceID))
                    {
                        t.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                        isExist = true;
                    }
                    else
                        t.LabDeviceInfo.IsMeasurementReferenceDevice = false;
                }
            }

            if (!isExist)
            {
                SelectedReferenceGroup.MeasurementReferenceDeviceID = "";

                foreach (var t in CurrentGroupLabDeviceList)
                {
                    bool isValid = true;
                    // The check may create communication instances for devices that had none, so
                    // this loop can create them for several devices until one qualifies.
                    if (t.LabDeviceInfo == null || (t.CommInstance == null && !t.CreateCommInstance()))
                        isValid = false;
                    if (isValid && (t.CommInstance == null || !t.CommInstance.AsOneTypeOf(typeof(Device.Interfaces.Pressure.IPressureGauge))))
                        isValid = false;

                    if (isValid)
                    {
                        t.LabDeviceInfo.IsMeasurementReferenceDevice = true;
                        SelectedReferenceGroup.MeasurementReferenceDeviceID = t.LabDeviceInfo.DeviceID;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 刷新引用组的范围。只有当前引用组不是包含一切设备的默认引用组，并且当前实验设备集合不为空时，
        /// 引用组取当前选中的测量参考设备的最大有效范围
        /// </summary>
        void RefreshGroupRange()
        {
            if (SelectedReferenceGroup == null)
                return;

            // The default group always gets an empty range, whatever devices it holds.
            if (SelectedReferenceGroup.IsDefaultGroup)
            {
                SelectedReferenceGroup.Range = PressureRange.Empty;
            }
            else
            {
                // Reads the flags set by the reference methods, so one of them must run before
                // this.
                var selectedMeasureReference = (from t in CurrentGroupLabDeviceList
                                                where t.LabDeviceInfo.IsMeasurementReferenceDevice
                                                select t).FirstOrDefault();
                if (selectedMeasureReference != null)
                {
                    var pressureRange = ConfigurableDeviceHelper.GetPressureReferenceRange(selectedMeasureReference);
                    // An invalid range from the helper leaves the group's range and the editors
                    // unchanged.
                    if (pressureRange.IsValidRange())
                    {
                        SelectedReferenceGroup.Range = pressureRange;
                        RefreshGroupRangeBinding();
                    }
                }
                else
                {
                    // With no reference device, for example after the only gauge is deleted, the
                    // range resets to 0 to 0 kPa.
                    SelectedReferenceGroup.Range = new PressureRange(0, 0, PressureUnit.kPa);
                    RefreshGroupRangeBinding();
                }
            }
        }

        /// <summary>
        /// Copies the group's range into the editor fields without the setters, because each setter
        /// calls RefreshSelecetedGroupRange and would rebuild the range from half-updated values,
        /// such as the new unit with the old Down and Up.
        /// </summary>
        void RefreshGroupRangeBinding()
        {
            if (_SelectedReferenceGroup != null && !_SelectedReferenceGroup.IsDefaultGroup)
            {
                _SelectedRangeUnit = _SelectedReferenceGroup.Range.Unit;
                RaisePropertyChanged("SelectedRangeUnit");

                // NaN bounds are skipped, so that editor keeps the number from the previously
                // shown group.
                if (!Double.IsNaN(_SelectedReferenceGroup.Range.Down.P))
                {
                    _Down = _SelectedReferenceGroup.Range.Down.P;
                    RaisePropertyChanged("Down");
                }

                if (!Double.IsNaN(_SelectedReferenceGroup.Range.Up.P))
                {
                    _Up = _SelectedReferenceGroup.Range.Up.P;
                    RaisePropertyChanged("Up");
                }
            }
        }

        /// <summary>
        /// 添加实验设备
        /// </summary>
        void AddLabDevice()
        {
            try
            {
                // The browser gets the current group's device infos as its preselection; on OK its
                // StandardDeviceList replaces the group's membership entirely.
                var selectedDevice = new ObservableCollection<LabDevice>();

                foreach (var t in CurrentGroupLabDeviceList)
                {
                    if (t.LabDeviceInfo != null)
                        selectedDevice.Add(t.LabDeviceInfo);
                }

                var vm = new LabDeviceBrowserViewModel(selectedDevice);

                var result =
                    ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_LabDevices_LabDeviceBrowserView", vm,
                                                    "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView");
                if (result != null && result.Value)
                {
                    var newDeviceList = LabDeviceDAO.GetConfigurableDevices(vm.StandardDeviceList);

                    // IDs are cleared before pruning, so devices used only by this group leave the
                    // pool and come back as the freshly loaded objects, while a device still
                    // listed by another group keeps its existing pool object.
                    SelectedReferenceGroup.UsingReferenceIDs.Clear();
                    var list = (from t in ReferenceGroup
                                from r in t.UsingReferenceIDs
                                select r).Distinct();

                    (from t in LabDeviceList
                     where !list.Contains(t.LabDeviceInfo.DeviceID)
                     select t).ToList().ForEach(t => LabDeviceList.Remove(t));



                    if (newDeviceList != null)
                    {
                        foreach (var device in newDeviceList)
                        {
                            if (LabDeviceList.All(t => t.LabDeviceInfo.DeviceID != device.LabDeviceInfo.DeviceID))
                                LabDeviceList.Add(device);

                            SelectedReferenceGroup.UsingReferenceIDs.Add(device.LabDeviceInfo.DeviceID);
                        }
                    }

                    RefreshCurrentGroupLabDeviceList();
                }

                // These run even when the dialog is cancelled.
                RefreshMeasurePressureReference();
                RefreshGroupRange();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑实验设备
        /// </summary>
        void EditLabDevice()
        {
            try
            {
                // The dialog edits the instance the device holds after the reload from the
                // database. On OK that instance is put back on the device.
                var oldDevice = SelectedDevice.LabDeviceInfo;

                // A device without info gets a new instance; one with an ID is reloaded from the
                // database, whatever the dialog result later is.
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
                    oldDevice = SelectedDevice.LabDeviceInfo;
                    var vm = new NewLabDeviceViewModelV2(oldDevice);

                    var result =
                        ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_V2NewLabDeviceView", vm,
                                                        "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView");
                    if (result != null && result.Value)
                    {
                        SelectedDevice.LabDeviceInfo = oldDevice;

                    }
                }

                // The info object may have been replaced, so the reference flag is re-derived from
                // the group's stored ID before deciding whether the range must follow an edited
                // reference device.
                RefreshMeasurePressureReference();
                if (SelectedDevice.LabDeviceInfo.IsMeasurementReferenceDevice)
                    RefreshGroupRange();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 删除实验设备
        /// </summary>
        void DeleteLabDevice()
        {
            if (SelectedDevice == null)
                return;

            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_CONFIRMTODELETETHESTANGARDDEVICE")) != System.Windows.MessageBoxResult.Yes)
                return;


            // Only this group's membership is removed; the device leaves the pool only when no
            // group lists its ID any more.
            SelectedReferenceGroup.UsingReferenceIDs.Remove(SelectedDevice.LabDeviceInfo.DeviceID);
           
            if (ReferenceGroup.All(g => g.UsingReferenceIDs.All(r => r != SelectedDevice.LabDeviceInfo.DeviceID)))
                LabDeviceList.Remove(SelectedDevice);

            // The list is rebuilt first so the reference check and range use the remaining
            // devices; deleting the reference device promotes the next qualifying gauge.
            RefreshCurrentGroupLabDeviceList();
            RefreshMeasurePressureReference();
            RefreshGroupRange();
        }

        /// <summary>
        /// 双击编辑实验设备
        /// </summary>
        /// <param name="e"></param>
        void DoubleEditLabDevice(MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll area or a column header are marked handled and do not
            // open the editor.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer ||
                 e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }

            if (SelectedDevice == null)
                return;

            EditLabDevice();
        }

        void Close()
        {
            RaiseCloseRequest(true);
        }

        private void OnClosingWindow(CancelEventArgs e)
        {
            // Disposes the view model and always lets the window close.
            Dispose();
            e.Cancel = false;
        }

        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            // The work is posted to the dispatcher because it changes bound collections and shows
            // message boxes.
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    // Acts only while this dialog's view key is the active one, so scans meant for
                    // other views are ignored.
                    if (ModuleManager.Instance.CurrentModuleActivatedViewKey != "Cal2UI_SystemConfiguration_TesSolutionLabDeviceView")
                        return;

                    var scanBarcode = barCodeMsg.Message as BarCodeData;
                    if (scanBarcode.ScannerDataType != ScannerDataType.LaBDevice)
                        return;

                    var devices = LabDeviceDAO.GetLabDeviceByBarCodeData(scanBarcode);

                    if (devices == null || devices.Count == 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_NOTHISCODE");
                        return;
                    }

                    // Only the first device matched by the code is used.
                    var labDevice = LabDeviceDAO.GetConfigurableDevices(devices)[0];

                    if (LabDeviceList == null)
                    {
                        LabDeviceList = new ObservableCollection<ConfigurableDevice>();
                    }

                    // A repeated scan for the current group shows a message and changes nothing; a
                    // device already known from another group is linked by ID and keeps its pool
                    // object.
                    if (SelectedReferenceGroup.UsingReferenceIDs.Contains(labDevice.LabDeviceInfo.DeviceID))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST");
                        return;
                    }

                    SelectedReferenceGroup.UsingReferenceIDs.Add(labDevice.LabDeviceInfo.DeviceID);
                    if (LabDeviceList.All(t => t.LabDeviceInfo.DeviceID != labDevice.LabDeviceInfo.DeviceID))
                        LabDeviceList.Add(labDevice);

                    RefreshCurrentGroupLabDeviceList();
                    RefreshMeasurePressureReference();
                    RefreshGroupRange();

                    // The scanned device is selected after the refreshes, which would otherwise
                    // leave the first device selected.
                    SelectedDevice = (from t in CurrentGroupLabDeviceList
                                      where t.LabDeviceInfo.DeviceID == labDevice.LabDeviceInfo.DeviceID
                                      select t).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex, false, true);
                }
            });
        }
    }
}
