/*
 * A data-program view model for channel collect difference test data, exported under a fixed name.
 * Opening a record fills the cycle-number list. It also rebuilds a grouped list of calibration
 * devices from each set point's temperature and electrical references plus the record's peripheral
 * devices. The user can swap a set point's temperature reference (either slot) or its electrical
 * reference through a browser dialog, or edit the device under test. Each swap writes back to the
 * set point, rebuilds the device list, and recalculates with Calculate(false).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Device.Base;
using Cal2.Core.Extensions;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so the cycle list and device lists
    /// are never shared between open records.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1098_2003_ChannelCollectDifferenceDataProgramViewModel")]
    internal class JJF1098_2003_ChannelCollectDifferenceDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region 数据模型
        /// <summary>
        /// Holds 1-based cycle numbers, filled by InitializeSetPointDatas from the test item's
        /// configured cycle count.
        /// </summary>
        private ObservableCollection<int> _SequenceNumberList;
        #endregion

        #region 数据模型访问器
        /// <summary>
        /// Returns the view name assigned in the constructor; the field starts empty until then.
        /// </summary>
        public override string View
        {
            get
            {
                return _View;
            }
        }


        /// <summary>
        /// Tells the base class which concrete test data type this program works on; the casts
        /// below expect the same type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJF1098_2003_ChannelCollectDifference_TestData);
            }
        }

        public ObservableCollection<int> SequenceNumberList
        {
            get
            {
                return _SequenceNumberList;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumberList, value, () => this.SequenceNumberList);
            }
        }
        #endregion

        #region 字段
        private string _View = string.Empty;
        #endregion

        #region 构造函数
        public JJF1098_2003_ChannelCollectDifferenceDataProgramViewModel()
            : base()
        {
            _View = "Cal2UI_PressureDataProgram_JJF1098_2003_ChannelCollectDifferenceDataProgramView";
            // The switch-data-model button is hidden for this program.
            base.IsShowSwitchDataModelButton = false;
        }


        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // A new record gets the "new" title; CreateByCalibrationRecord below sets the "edit"
            // title. Both run the base setup first, so the title set here is the one that stays.
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_CHANNELCOLLECTDIFFERENCE");
        }

        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_CHANNELCOLLECTDIFFERENCE");
        }
        #endregion
        #region 处理机制

        protected override void InitializeSetPointDatas()
        {
            // A fresh collection is assigned through the property, so a rebind is raised even when
            // the list stays empty.
            SequenceNumberList = new ObservableCollection<int>();

            JJF1098_2003_ChannelCollectDifference_TestData data = CalRecord.TestData as JJF1098_2003_ChannelCollectDifference_TestData;
            if (data != null)
            {
                // With Cycles = 3 the list becomes 1, 2, 3; with Cycles of 0 or less, or when the
                // test data is not of the expected type, it stays empty.
                for (int i = 1; i <= data.TestItemOfChannelCollectDifference.CalibrationItemProfile.Cycles; i++)
                    SequenceNumberList.Add(i);
            }
        }

        /// <summary>
        /// 更新校准设备信息
        /// </summary>
        public override void RefreshCalInfoDeviceList()
        {
            // Without a record or its calibration info, the current device lists are left as they
            // are.
            if (CalRecord == null || CalRecord.CalibrationInfo == null) return;

            // The list is rebuilt from scratch on every call, so devices dropped from every set
            // point disappear after a reference change.
            CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();

            JJF1098_2003_ChannelCollectDifference_TestData testData = CalRecord.TestData as JJF1098_2003_ChannelCollectDifference_TestData;
            if (testData != null && testData.TestItemOfChannelCollectDifference != null && testData.TestItemOfChannelCollectDifference.SetPointDatas != null)
            {
                foreach (ChannelCollectDifferenceSetPointData data in testData.TestItemOfChannelCollectDifference.SetPointDatas)
                {
                    List<LabDevice> refA = new List<LabDevice>();
                    List<LabDevice> refB = new List<LabDevice>();
                    // Both lists come back through out parameters, so the empty lists created
                    // above are replaced by whatever GetReferences returns.
                    data.GetReferences(out refA, out refB);

                    foreach (LabDevice device in refA)
                    {
                        // Duplicates are checked per device ID and per category. The same device
                        // can therefore appear once as a temperature reference and again as an
                        // electrical reference, but only once within each.
                        if (CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.T_Reference))
                        {
                            continue;
                        }
                        CalibrationDeviceInfo calDevice = new CalibrationDeviceInfo();
                        calDevice.Device = device;
                        calDevice.DeviceType = TemperatureCalibrationDeviceType.T_Reference;
                        calDevice.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATURE_REFERENCE");
                        CalibrationDeviceList.Add(calDevice);
                    }

                    foreach (LabDevice device in refB)
                    {
                        // Same deduplication as above, scoped to the electrical-reference
                        // category.
                        if (CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.E_Reference))
                        {
                            continue;
                        }
                        CalibrationDeviceInfo calDevice = new CalibrationDeviceInfo();
                        calDevice.Device = device;
                        calDevice.DeviceType = TemperatureCalibrationDeviceType.E_Reference;
                        calDevice.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_REFERENCE");
                        CalibrationDeviceList.Add(calDevice);
                    }
                }
            }

            // Devices recorded on the calibration info are added as peripheral equipment,
            // deduplicated the same way.
            if (CalRecord.CalibrationInfo.CalibrationDeviceList != null)
            {
                foreach (LabDevice device in CalRecord.CalibrationInfo.CalibrationDeviceList)
                {
                    if (CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.OtherDevice))
                    {
                        continue;
                    }
                    CalibrationDeviceInfo calDevice = new CalibrationDeviceInfo();
                    calDevice.Device = device;
                    calDevice.DeviceType = TemperatureCalibrationDeviceType.OtherDevice;
                    calDevice.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT");
                    CalibrationDeviceList.Add(calDevice);
                }
            }

            // Groups the flat list by its localized category text, so the grouping order and
            // labels follow the strings assigned above.
            GroupedCalibrationDeviceList = TestDataBase.CreateGroupedTestDataList(CalibrationDeviceList, "DeviceTypeStr");
        }

        /// <summary>
        /// 选择现场测试温度参考设备
        /// </summary>
        /// <param name="spData"></param>
        public void SelectTemperatureFieldTestReference(TemperatureFieldTestSetPointDataBase spData)
        {
            // Fills the first temperature-reference slot; the shared helper checks it against the
            // second slot.
            SelectTemperatureReference(spData, false);
        }

        /// <summary>
        /// 选择现场测试温度参考设备2
        /// </summary>
        /// <param name="spData"></param>
        public void SelectTemperatureFieldTestReference2(TemperatureFieldTestSetPointDataBase spData)
        {
            // Fills the second temperature-reference slot; the shared helper checks it against the
            // first slot.
            SelectTemperatureReference(spData, true);
        }

        /// <summary>
        /// 选择现场测试温度参考设备
        /// </summary>
        /// <param name="spData"></param>
        private void SelectTemperatureReference(TemperatureFieldTestSetPointDataBase spData, bool isReference2)
        {
            if (spData == null) return;

            // The set point is parsed with its unit so the browser can offer sensors suited to
            // that temperature.
            Temperature setPoint = Temperature.Parse(spData.CalibrationPoint.SetPoint, spData.CalibrationPoint.Unit);

            // An empty parsed set point ends the call before any dialog opens.
            if (setPoint.IsEmpty()) return;

            TemperatureReferenceBrowserViewModel vm = new TemperatureReferenceBrowserViewModel(setPoint, false, true);

            // ShowDialog returns a nullable bool; only an explicit true counts as confirmation,
            // and cancel or close leaves the set point unchanged.
            bool? isConfirm = _uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", vm, this.MyViewWindow);

            if (isConfirm.HasValue && isConfirm.Value)
            {
                // Rejects a device already used in the other slot. For example, choosing device 5
                // for slot 1 while ReferenceID2 is 5 shows a notice and changes nothing.
                if ((!isReference2 && spData.ReferenceID2 == vm.SelectedLabDevice.DeviceID) ||
                    (isReference2 && spData.ReferenceID == vm.SelectedLabDevice.DeviceID))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSOLUTION_REFERENCE_REPEAT"));
                }
                else
                {
                    string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    string msg = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_CHANGE_MSG");
                    // The user must confirm the change a second time; any answer but Yes returns
                    // with no data touched.
                    bool result = ACalMessageBox.ShowQuestion(title, msg) == System.Windows.MessageBoxResult.Yes;
                    if (!result) return;

                    // The full device is reloaded by ID rather than taken from the browser's
                    // selection object.
                    LabDevice selectedDevice = LabDeviceDAO.GetLabDeviceByDeviceID(vm.SelectedLabDevice.DeviceID);
                    if (!isReference2)
                        spData.SetReference_T(selectedDevice);
                    else
                        spData.SetReference_T2(selectedDevice);

                    // The set point is updated first, then the broader refreshes run. The device
                    // list rebuild reads references through GetReferences, so it must follow
                    // SetReference_T/T2. Calculate runs last on the refreshed data.
                    RefreshSetPointDatasReference(selectedDevice);
                    RefreshProfileReference(selectedDevice);
                    RefreshCalInfoDeviceList();
                    RefreshTestDataPorfile();
                    Calculate(false);
                }
            }
        }

        /// <summary>
        /// 选择现场测试电测参考设备
        /// </summary>
        /// <param name="spData"></param>
        public void SelectTemperatureFieldTestElectricityReference(TemperatureFieldTestSetPointDataBase spData)
        {
            if (spData == null) return;

            // This browser shows only multimeter and parallel-collector devices. Unlike the
            // temperature path, no duplicate check is made before asking to confirm.
            TemperatureReferenceBrowserViewModel vm = new TemperatureReferenceBrowserViewModel(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SELECT_ELECTRICAL_REFERENCE"), new List<DeviceType> { DeviceType.Multimeter, DeviceType.ParallelCollecter }, false);

            bool? isConfirm = _uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", vm, this.MyViewWindow);

            if (isConfirm.HasValue && isConfirm.Value)
            {
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string msg = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_CHANGE_MSG");
                bool result = ACalMessageBox.ShowQuestion(title, msg) == System.Windows.MessageBoxResult.Yes;
                if (!result) return;

                LabDevice selectedDevice = LabDeviceDAO.GetLabDeviceByDeviceID(vm.SelectedLabDevice.DeviceID);
                // After the electrical reference is stored, the same refresh-and-recalculate
                // sequence follows as for temperature references.
                spData.SetReference_E(selectedDevice);
                RefreshSetPointDatasReference(selectedDevice);
                RefreshProfileReference(selectedDevice);
                RefreshCalInfoDeviceList();
                RefreshTestDataPorfile();
                Calculate(false);
            }
        }

        /// <summary>
        /// Edits the device under test when the record's UUT info is a lab-device type; any other
        /// UUT info returns at once.
        /// </summary>
        public override void EditUUT(string uutTile)
        {
            try
            {
                TemperatureLabDeviceDUTInfo info = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
                if (info == null) return;

                // The dialog edits a clone, and info.DUTInfo is replaced only after both the
                // dialog and the follow-up question are confirmed.
                LabDevice uut = info.DUTInfo.Clone();
                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(uut);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel, this.MyViewWindow);
                if (result.HasValue && result.Value)
                {
                    string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    string msg = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DUT_CHANGE_MSG");
                    bool r = ACalMessageBox.ShowQuestion(title, msg) == System.Windows.MessageBoxResult.Yes;
                    if (!r) return;

                    // The new device is assigned before SetLabDeviceDUTInfo, UUTInfoChange and
                    // Calculate run, so those steps see the edited device.
                    info.DUTInfo = viewModel.NewLabDevice;
                    info.SetLabDeviceDUTInfo();
                    UUTInfoChange(CalRecord);
                    Calculate(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs or the update is passed to ExceptionHelper rather
                // than propagated to the caller.
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
    }
}
