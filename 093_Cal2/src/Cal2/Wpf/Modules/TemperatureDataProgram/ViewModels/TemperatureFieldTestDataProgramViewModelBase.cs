/*
 * Abstract WPF view model for field temperature test data programs. It lets the user replace a set
 * point's temperature reference, second reference or electrical reference, and it rebuilds the
 * grouped list of calibration devices shown for the record. Each reference change follows the same
 * steps: open a browser dialog, ask for confirmation, load the device by ID, and assign it to the
 * set point. The inherited refresh methods then run in a fixed order, ending with
 * Calculate(false). RefreshCalInfoDeviceList<T> merges devices from the given set points and from
 * the record's calibration info. EditUUT edits a copy of the record's device under test and
 * applies it only after confirmation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels {
    /// <summary>
    /// 现场温度数统数据采集模块界面ViewModel
    /// </summary>
    public abstract class TemperatureFieldTestDataProgramViewModelBase : TemperatureDataProgramViewModelBase {
        /// <summary>
        /// 初始化
        /// </summary>
        public TemperatureFieldTestDataProgramViewModelBase() {
            // Each command passes the clicked set point to its handler. The first two commands
            // route to abstract methods that a subclass supplies, typically by calling
            // SelectTemperatureReference with the matching isReference2 flag.
            SelectTemperatureFieldTestReferenceCommand = new DelegateCommand<TemperatureFieldTestSetPointDataBase>(this.SelectTemperatureFieldTestReference);
            SelectTemperatureFieldTestReference2Command = new DelegateCommand<TemperatureFieldTestSetPointDataBase>(this.SelectTemperatureFieldTestReference2);
            SelectTemperatureFieldTestElectricityReferenceCommand = new DelegateCommand<TemperatureFieldTestSetPointDataBase>(this.SelectTemperatureFieldTestElectricityReference);
            // Field test views start with the switch-data-model button hidden.
            IsShowSwitchDataModelButton = false;
        }
        #region "属性"
        /// <summary>
        /// Sequence列表
        /// </summary>
        private ObservableCollection<int> _SequenceNumberList;

        /// <summary>
        /// Sequence Number列表
        /// </summary>
        public ObservableCollection<int> SequenceNumberList {
            get { return _SequenceNumberList; }
            // SetPropertyValue is given the property name as a string, so the string must stay
            // equal to the property name for bindings to update.
            set { SetPropertyValue(ref _SequenceNumberList, value, "SequenceNumberList"); }
        }

        /// <summary>
        /// Returns false here; a subclass overrides this when its view should show the work medium.
        /// </summary>
        public virtual bool IsShowWorkMeidum {
            get { return false; }
        }

        /// <summary>
        /// Returns false here; a subclass overrides this when its view should show the work area
        /// depth.
        /// </summary>
        public virtual bool IsShowWorkAreaDepth {
            get { return false; }
        }

        #endregion

        #region 命令

        public IDelegateCommand SelectTemperatureFieldTestReferenceCommand { get; private set; }

        public IDelegateCommand SelectTemperatureFieldTestReference2Command { get; private set; }

        public IDelegateCommand SelectTemperatureFieldTestElectricityReferenceCommand { get; private set; }

        #endregion

        #region "方法"


        /// <summary>
        /// 更新校准设备信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="temperatureFieldTestSetPointDataList"></param>
        public void RefreshCalInfoDeviceList<T>(ObservableCollection<T> temperatureFieldTestSetPointDataList) where T : TemperatureFieldTestSetPointDataBase {
            // The list is replaced with a new collection rather than cleared, so every call
            // rebuilds it from scratch. A null set point list still yields the record's devices
            // below.
            CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();

            if (temperatureFieldTestSetPointDataList != null) {
                foreach (T setPointData in temperatureFieldTestSetPointDataList) {
                    ///温度参考设备
                    List<LabDevice> refSensorList = new List<LabDevice>(), refSensorList2 = new List<LabDevice>();
                    // The empty lists created above are only placeholders, because the out
                    // parameters overwrite them.
                    setPointData.GetReferences(out refSensorList, out refSensorList2);

                    ///其他参考设备
                    List<LabDevice> workdMediumList = new List<LabDevice>(), additionalList = new List<LabDevice>();
                    setPointData.GetOtherDevices(out workdMediumList, out additionalList);
                    // Work medium and additional devices are merged because both are shown under
                    // the same OtherDevice category.
                    List<LabDevice> tempList = new List<LabDevice>(workdMediumList);
                    tempList.AddRange(additionalList);

                    //温度参考设备
                    foreach (LabDevice device in refSensorList) {
                        // Duplicates are detected by device ID plus category, so one device
                        // appears at most once per category. For example, if device A is the
                        // temperature reference on two set points and the electrical reference on
                        // a third, it appears as two rows, one under each heading.
                        if (!CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.T_Reference)) {
                            CalibrationDeviceInfo calibrationDeviceInfo = new CalibrationDeviceInfo();
                            calibrationDeviceInfo.Device = device;
                            calibrationDeviceInfo.DeviceType = TemperatureCalibrationDeviceType.T_Reference;
                            calibrationDeviceInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATURE_REFERENCE");
                            CalibrationDeviceList.Add(calibrationDeviceInfo);
                        }
                    }

                    //温度电测参考设备
                    foreach (LabDevice device in refSensorList2) {
                        // This loop uses the same ID-plus-category check, applied to the
                        // electrical reference category.
                        if (!CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.E_Reference)) {
                            CalibrationDeviceInfo calibrationDeviceInfo = new CalibrationDeviceInfo();
                            calibrationDeviceInfo.Device = device;
                            calibrationDeviceInfo.DeviceType = TemperatureCalibrationDeviceType.E_Reference;
                            calibrationDeviceInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_REFERENCE");
                            CalibrationDeviceList.Add(calibrationDeviceInfo);
                        }
                    }

                    //作业介质及其他设备
                    foreach (LabDevice device in tempList) {
                        // This loop uses the same check for the OtherDevice category, covering the
                        // merged work medium and additional devices.
                        if (!CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.OtherDevice)) {
                            CalibrationDeviceInfo calibrationDeviceInfo = new CalibrationDeviceInfo();
                            calibrationDeviceInfo.Device = device;
                            calibrationDeviceInfo.DeviceType = TemperatureCalibrationDeviceType.OtherDevice;
                            calibrationDeviceInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT");
                            CalibrationDeviceList.Add(calibrationDeviceInfo);
                        }
                    }
                }
            }

            // The record's own calibration devices are added last and always as OtherDevice. A
            // device already listed under OtherDevice is skipped, but a device listed as a
            // reference gets a second row here.
            if (CalRecord != null && CalRecord.CalibrationInfo != null && CalRecord.CalibrationInfo.CalibrationDeviceList != null) {
                foreach (LabDevice device in CalRecord.CalibrationInfo.CalibrationDeviceList) {

                    //作业介质及其他设备
                    if (!CalibrationDeviceList.Any(t => t.DeviceID == device.DeviceID && t.DeviceType == TemperatureCalibrationDeviceType.OtherDevice)) {
                        CalibrationDeviceInfo calibrationDeviceInfo = new CalibrationDeviceInfo();
                        calibrationDeviceInfo.Device = device;
                        calibrationDeviceInfo.DeviceType = TemperatureCalibrationDeviceType.OtherDevice;
                        calibrationDeviceInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT");
                        CalibrationDeviceList.Add(calibrationDeviceInfo);
                    }
                }
            }

            // Grouping uses DeviceTypeStr, the localized label, so the group headings come from
            // the language strings assigned above.
            GroupedCalibrationDeviceList = TestDataBase.CreateGroupedTestDataList(CalibrationDeviceList, "DeviceTypeStr");
        }

        #region "切换各种温度参考"

        /// <summary>
        /// 选择现场温度测试值的参考
        /// </summary>
        /// <param name="spData"></param>
        public abstract void SelectTemperatureFieldTestReference(TemperatureFieldTestSetPointDataBase spData);

        /// <summary>
        /// 选择现场温度测试值的第二参考
        /// </summary>
        /// <param name="spData"></param>
        public abstract void SelectTemperatureFieldTestReference2(TemperatureFieldTestSetPointDataBase spData);

        /// <summary>
        /// 选择作业介质温度的参考
        /// </summary>
        /// <param name="spData"></param>
        /// <param name="isReference2">是否为第二参考</param>
        /// <param name="onlyShowPtRTDSensors">是否只显示铂电阻基准参考</param>
        /// <param name="onlyShowSTCSensors">是否只显示标准热电偶参考</param>
        protected void SelectTemperatureReference(TemperatureFieldTestSetPointDataBase spData, bool isReference2, bool onlyShowPtRTDSensors = false, bool onlyShowSTCSensors = false) {
            // A null set point, or a set point whose value parses to an empty temperature, leaves
            // everything unchanged. The browser is built from this temperature, so it cannot be
            // opened without one.
            if (spData == null) {
                return;
            }
            Temperature temperature = Temperature.Parse(spData.CalibrationPoint.SetPoint, spData.CalibrationPoint.Unit);
            if (temperature.IsEmpty()) {
                return;
            }
            //选择温度的参考
            TemperatureReferenceBrowserViewModel viewModel = new TemperatureReferenceBrowserViewModel(temperature, onlyShowPtRTDSensors, onlyShowSTCSensors);
            // Only a true dialog result continues. A false or null result (dialog closed) does
            // nothing.
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", viewModel, MyViewWindow);
            if (result.HasValue && result.Value) {
                //跟现有参考相同
                if ((!isReference2 && spData.ReferenceID2 == viewModel.SelectedLabDevice.DeviceID)
                    || (isReference2 && spData.ReferenceID == viewModel.SelectedLabDevice.DeviceID)) {
                    // The user cannot choose, for one slot, the device already held in the other
                    // slot. Re-choosing the device already in the same slot passes this check and
                    // goes on to the confirmation.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTSOLUTION_REFERENCE_REPEAT"));
                    return;
                }

                string msg = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string talk = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_CHANGE_MSG");
                // Only a Yes answer applies the change. Any other answer returns with the set
                // point untouched.
                bool isChange = (ACalMessageBox.ShowQuestion(msg, talk) == System.Windows.MessageBoxResult.Yes);
                if (!isChange) {
                    return;
                }

                // The set point receives the device fetched by ID through the data access layer,
                // not the instance held by the dialog.
                LabDevice selectedDevice = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(viewModel.SelectedLabDevice.DeviceID);

                // isReference2 selects which slot is written. The steps that follow copy the
                // device to the other set points and the profile, rebuild the device list and the
                // preview, and run Calculate(false) last, after every reference and view has been
                // updated.
                if (!isReference2) {
                    spData.SetReference_T(selectedDevice);
                }
                else {
                    spData.SetReference_T2(selectedDevice);
                }

                //重新设置所有校准点的参考
                RefreshSetPointDatasReference(selectedDevice);

                //重新设置Profile的参考
                RefreshProfileReference(selectedDevice);

                //更新显示的参考设备信息
                RefreshCalInfoDeviceList();

                //更新测试数据预览视图
                RefreshTestDataPorfile();

                //重新计算
                Calculate(false);
            }
        }

        /// <summary>
        /// 选择现场温度测试值的电测参考
        /// </summary>
        /// <param name="spData"></param>
        public void SelectTemperatureFieldTestElectricityReference(TemperatureFieldTestSetPointDataBase spData) {
            // A null set point leaves everything unchanged. Unlike SelectTemperatureReference, no
            // set point temperature is needed to open this browser.
            if (spData == null) {
                return;
            }

            //选择温度的参考
            TemperatureReferenceBrowserViewModel viewModel = new TemperatureReferenceBrowserViewModel(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SELECT_ELECTRICAL_REFERENCE"),
                                                                                                      new List<DeviceType>() { DeviceType.Multimeter, DeviceType.MultiChannelTemperatureCollector, DeviceType.ParallelCollecter },
                                                                                                      false);
            // The browser lists only multimeters, multichannel temperature collectors and parallel
            // collectors. There is no check against the temperature reference slots here.
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", viewModel, MyViewWindow);
            if (result.HasValue && result.Value) {
                string msg = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string talk = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_CHANGE_MSG");
                bool isChange = (ACalMessageBox.ShowQuestion(msg, talk) == System.Windows.MessageBoxResult.Yes);
                if (!isChange) {
                    return;
                }

                LabDevice selectedDevice = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(viewModel.SelectedLabDevice.DeviceID);

                // Only the electrical reference is assigned. The refresh and recalculation steps
                // that follow match those in SelectTemperatureReference.
                spData.SetReference_E(selectedDevice);

                //重新设置所有校准点的参考
                RefreshSetPointDatasReference(selectedDevice);

                //重新设置Profile的参考
                RefreshProfileReference(selectedDevice);

                //更新显示的参考设备信息
                RefreshCalInfoDeviceList();

                //更新测试数据预览视图
                RefreshTestDataPorfile();

                //重新计算
                Calculate(false);
            }
        }
        #endregion

        /// <summary>
        /// 改变当前采集数据被检对象设备
        /// </summary>
        public override void EditUUT(string uutTile) {
            try {
                // If the record's UUT info is not a TemperatureLabDeviceDUTInfo, the method
                // returns without opening a dialog.
                TemperatureLabDeviceDUTInfo dutInfo = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
                if (dutInfo == null) {
                    return;
                }

                // The dialog edits a clone, so cancelling or declining the confirmation leaves the
                // record's device unchanged.
                LabDevice device = dutInfo.DUTInfo.Clone();

                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(device);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWCALIBRATORDEVICE");
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel, MyViewWindow);

                if (result.HasValue && result.Value) {
                    string msg = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    string talk = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DUT_CHANGE_MSG");
                    bool isChange = (ACalMessageBox.ShowQuestion(msg, talk) == System.Windows.MessageBoxResult.Yes);
                    if (!isChange) {
                        return;
                    }
                    // The edited device replaces DUTInfo. SetLabDeviceDUTInfo and UUTInfoChange
                    // then run on the updated record, before the recalculation.
                    dutInfo.DUTInfo = viewModel.NewLabDevice;
                    dutInfo.SetLabDeviceDUTInfo();
                    UUTInfoChange(CalRecord);

                    //重新计算
                    Calculate(false);
                }
            }
            catch (Exception ex) {
                // Any exception from the dialog, the update or the calculation, including one
                // raised when CalRecord is null, is passed to ExceptionHelper instead of reaching
                // the command caller.
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion
    }
}
