/*
 * Adds units under test to a temperature calibration task and manages the task's reference lab
 * device. A scanned barcode is resolved in one of three ways: through the LIMS platform, through a
 * user plugin, or through the local UUT database. Each result must pass a type check against
 * SelectedUUTType and a duplicate check against Task.UUTList before it is added. AddUUT (which
 * opens an edit dialog first) and AddUUT2List (which adds directly) share the same tail: build a
 * TemperatureUUTInfo, attach it to each calibration point, resequence the list, select the first
 * item, and auto-choose calibration parameters only when the list was empty. LoadTDAPComponent
 * must run before ScanUUT, because ScanUUT reads the TDAPComponentHelper it creates.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.UserPlugin;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using MimeZo.Dto.Account;
using MimeZo.Services;
using Cal2.Device.Interfaces.MultiMedia;
using UUTInfo = Cal2.DomainModel.Calibration.UUTInfo;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        #region 属性

        #region 扫描
        /// <summary>
        /// Resolves a barcode through the LIMS platform. The scanner's configured sub-type decides
        /// both which LIMS query field gets the scanned text and which local field is checked for
        /// duplicates.
        /// </summary>
        private void PlatformnUUTBarcodeHandler(BarCodeData value)
        {
            UUTInfo.TemperatureUUTInfo temperatureUUTInfo = null;
            var param = new Param_Lims_GetTaskByScanCode();

            #region 参数定义
            // SampleNo maps to ManagementNum and SampleNo, FactoryNo to SerialNum and FactoryNo,
            // and DUTNo to TaskId and DUTNo. Any other sub-type drops the scan without showing a
            // message.
            if (MakerProvider.MakerInstance.SubDataType == ScannerDataSubType.SampleNo)
            {
                param.ManagementNum = value.Data;
                // If Task.UUTList is null, the lookup yields null and the duplicate check below
                // lets the scan through.
                temperatureUUTInfo = Task.UUTList?.FirstOrDefault(t => t.SampleNo == value.Data);
            }
            else if (MakerProvider.MakerInstance.SubDataType == ScannerDataSubType.FactoryNo)
            {
                param.SerialNum = value.Data;
                temperatureUUTInfo = Task.UUTList?.FirstOrDefault(t => t.FactoryNo == value.Data);
            }
            else if (MakerProvider.MakerInstance.SubDataType == ScannerDataSubType.DUTNo)
            {
                param.TaskId = value.Data;
                temperatureUUTInfo = Task.UUTList?.FirstOrDefault(t => t.DUTNo == value.Data);
            }
            else
            {
                return;
            }
            #endregion

            // The duplicate check runs before the remote call, so a unit already in the list never
            // triggers a LIMS request.
            if (temperatureUUTInfo != null)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                return;
            }

            var service = LimsPlatform.Default.LimsApiService;
            var result = service.GetTaskByScanCode(param);

            #region 验证无结果
            // A null result, a non-OK status, a null DUT list and an empty DUT list all show the
            // same "no such code" message.
            if (result == null || result.Status != LimsResultStatus.OK || result.Duts == null || result.Duts.Count == 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                return;
            }
            #endregion

            #region 转换为UUT

            Cal2.DomainModel.UUT uut = null;
            try
            {
                // When several DUTs match, the one with the latest ReceivedDate is used. For
                // example, if the same serial number was received twice, the newer record wins.
                MimeZo.Dto.DUT found = result.Duts.OrderByDescending(d => d.ReceivedDate).FirstOrDefault();
                if(found != null)
                {
                    Selbera.ACal.Dto.Instruments.Instrument instrument = found.Instrument;
                    // A DUT with no instrument leaves uut null, and that case is reported below as
                    // "no such code".
                    if (instrument != null) uut = ACalAPIService.DtoConverters.Instruments.UUTDtoConverter.GetUUT(instrument);
                }
            }
            catch (Exception ex)
            {
                // A conversion failure is only logged, and the scan ends with no message box.
                Cal2Logger.Instance.Exception(ex);
                return;
            }

            if (uut == null)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                return;
            }
            #endregion

            #region 验证条码的UUT是否类型是当前UUT类型
            // The converted unit must carry the same UUT type the task was opened for; otherwise
            // an error is shown and nothing is added.
            if (uut.CurrentUUTType != SelectedUUTType)
            {
                ACalMessageBox.ShowResxError("LANG_PROFILE_BARCODEUUTTYPENOTSUITTHISCALPROGRAM");
                return;
            }
            #endregion

            #region 转换成UUTBaseInfo
            // The flag is set before CreateInstance so the conversion sees it.
            uut.IsTemporaryUUT = true;   //临时器件不计入证书编号
            UUTInfo.UUTBaseInfo baseInfo = UUTInfo.UUTBaseInfo.CreateInstance(uut);
            #endregion

            // This path hands over a one-item collection to ProcessAddingUUTList rather than going
            // through AddUUT or AddUUT2List.
            ProcessAddingUUTList(new ObservableCollection<UUTInfo.UUTBaseInfo> { baseInfo });



        }

        /// <summary>
        /// Resolves a barcode through the user plugin. Only the first UUT in the response is used,
        /// and every later entry is ignored.
        /// </summary>
        private void UserPluginBarcodeHandler(BarCodeData value)
        {


            #region 获取UUT
            UUTResponseMsg msg = UserPluginHelper.GetUUTByBarcode(SelectedUUTType, value);
            if (msg == null || msg.UUTList == null || msg.UUTList.Count == 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                return;
            }

            #endregion

            #region 处理UUT
            Cal2.DomainModel.UUT userUUT = msg.UUTList[0];
            // A UUTTypeID of 0 means the plugin left the type unset. The unit then takes the
            // current type, so the check below passes.
            if (userUUT.UUTTypeID == 0) userUUT.CurrentUUTType = SelectedUUTType;


            #region 验证条码的UUT是否类型是当前UUT类型
            if (userUUT.CurrentUUTType != SelectedUUTType)
            {
                ACalMessageBox.ShowResxError("LANG_PROFILE_BARCODEUUTTYPENOTSUITTHISCALPROGRAM");
                return;
            }
            #endregion

            // Looks for a matching database record by the returned unique numbers and merges it
            // into the plugin unit. The merge can replace UUTID, so the duplicate check that
            // follows compares against the merged ID.
            Cal2.DomainModel.UUT acalUUT = UUTDAO.GetUserUUTByUniqueNumberType(msg.UniqueNoList, userUUT);
            this.InitialUserUUTByACalUUT(userUUT, acalUUT);

            foreach (var item in Task.UUTList)
            {
                if (item.UUTID.Equals(userUUT.UUTID))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                    return;
                }
            }

            // Goes through AddUUT, so the user confirms or edits the unit in a dialog before it
            // joins the list.
            this.AddUUT(userUUT);
            #endregion

        }

        /// <summary>
        /// Resolves a barcode against the local database and uses only the first match. A type
        /// mismatch, compared by UUTTypeID, shows an error rather than an information message. A
        /// match is added directly, with no dialog.
        /// </summary>
        private void DefaultBarcodeHandler(BarCodeData value)
        {
            var uutList = UUTDAO.GetUUTByBarcodeData(value);
            if (uutList == null || uutList.Count == 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                return;
            }

            var uut = uutList[0];
            if (uut.UUTTypeID != SelectedUUTType.UUTTypeID)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT"));
                return;
            }

            foreach (var item in Task.UUTList)
            {
                if (item.UUTID.Equals(uut.UUTID))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEEXISTSINLIST"));
                    return;
                }
            }

            this.AddUUT2List(uut);
        }

        /// <summary>
        /// Merges a database record into a plugin-supplied unit. It does so only when the record
        /// exists and has the same UUTTypeID; otherwise the plugin unit is left unchanged. Text
        /// fields, dates and Model fill only gaps, while interval, interval type, resolution and
        /// service condition are always taken from the record. The adopted UUTID and the cleared
        /// plugin flag make the unit count as a database unit from here on.
        /// </summary>
        private void InitialUserUUTByACalUUT(Cal2.DomainModel.UUT userUUT, Cal2.DomainModel.UUT acalUUT)
        {
            if (acalUUT == null || userUUT.UUTTypeID != acalUUT.UUTTypeID) return;

            userUUT.UUTID = acalUUT.UUTID;
            userUUT.IsUserPluinUUT = false;

            if (string.IsNullOrEmpty(userUUT.WorkMedium)) userUUT.WorkMedium = acalUUT.WorkMedium;
            if (string.IsNullOrEmpty(userUUT.Uncertainty)) userUUT.Uncertainty = acalUUT.Uncertainty;
            if (string.IsNullOrEmpty(userUUT.InstallLocation)) userUUT.InstallLocation = acalUUT.InstallLocation;
            if (string.IsNullOrEmpty(userUUT.InstallMode)) userUUT.InstallMode = acalUUT.InstallMode;
            if (string.IsNullOrEmpty(userUUT.Remark)) userUUT.Remark = acalUUT.Remark;

            if (userUUT.CalDateObject == null) userUUT.CalDateObject = acalUUT.CalDateObject;
            if (userUUT.DueDate == null) userUUT.DueDate = acalUUT.DueDate;
            if (userUUT.ManufactureDate == null) userUUT.ManufactureDate = acalUUT.ManufactureDate;

            userUUT.CalIntervalDateTypeObject = acalUUT.CalIntervalDateTypeObject;
            userUUT.CalIntervalObject = acalUUT.CalIntervalObject;

            #region 量程
            // Range, accuracy and output signal are each copied as a whole group, and only when
            // the user's group is invalid and the record's group is valid. For example, an invalid
            // user range takes LRV, URV and unit together, so values from the two sources are
            // never mixed.
            if (!userUUT.IsValialRange())
            {
                if (acalUUT.IsValialRange())
                {
                    userUUT.InputSignalLRV = acalUUT.InputSignalLRV;
                    userUUT.InputSignalURV = acalUUT.InputSignalURV;
                    userUUT.InputSignalUnit = acalUUT.InputSignalUnit;
                }
            }
            #endregion

            #region 温度精度等级
            if (!userUUT.IsValidTemperatureAccuracy())
            {
                if (acalUUT.IsValidTemperatureAccuracy())
                {
                    userUUT.SelectedToleranceType = acalUUT.SelectedToleranceType;
                    userUUT.SegmentAccuracy = acalUUT.SegmentAccuracy;
                    userUUT.ToleranceFullSpan = acalUUT.ToleranceFullSpan;
                    userUUT.ToleranceLevelSelectedItem = acalUUT.ToleranceLevelSelectedItem;
                    userUUT.ToleranceReading = acalUUT.ToleranceReading;
                    userUUT.ToleranceSpan = acalUUT.ToleranceSpan;
                    userUUT.TMPLevelID = acalUUT.TMPLevelID;
                }
            }
            #endregion
            userUUT.Resolution = acalUUT.Resolution;

            #region 输出信号
            if (!userUUT.IsValidOutputSignal())
            {
                if (acalUUT.IsValidOutputSignal())
                {
                    userUUT.OutputSignalTypeID = acalUUT.OutputSignalTypeID;
                    userUUT.OutputSignalLRV = acalUUT.OutputSignalLRV;
                    userUUT.OutputSignalUnit = acalUUT.OutputSignalUnit;
                    userUUT.OutputSignalURV = acalUUT.OutputSignalURV;
                    userUUT.OutputSignalUnitString = acalUUT.OutputSignalUnitString;
                }
            }
            #endregion

            if (string.IsNullOrEmpty(userUUT.Model)) userUUT.Model = acalUUT.Model;
            userUUT.ServiceConditionID = acalUUT.ServiceConditionID;
            userUUT.ServiceCondition = acalUUT.ServiceCondition;
        }

        /// <summary>
        /// Opens the new-UUT dialog with the type locked and only an add button. Only a true result
        /// adds the unit; cancelling or closing (false or null) leaves the list untouched.
        /// </summary>
        private void AddUUT(Cal2.DomainModel.UUT uut)
        {
            // The count is taken before adding so parameters are auto-chosen only for the first
            // unit. A count of 0 before adding leads to AutoChooseCalParameter; a count of 2 does
            // not.
            int uutCount = this.Task.UUTList.Count;
            EditUUTViewModel viewModel = new EditUUTViewModel(uut, null, this.SelectedUUTConfiguration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsEnableEditUUTType = false,
                IsShowOnlyAddBtn = true
            };
            bool? value = this._uiVisualizer.ShowDialog("EditUUTView", viewModel, MyViewWindow);
            if (value.HasValue && value.Value)
            {
                var uutInfo = UUTInfo.UUTBaseInfo.CreateInstance(viewModel.UUT) as TemperatureUUTInfo;
                uutInfo.IsCalibrating = true;

                this.Task.UUTList.Add(uutInfo);
                // The new unit is registered with each calibration point before the list is
                // renumbered.
                AddUUTForEachCalPoint(uutInfo);
                SequencingService.SetCollectionSequence<TemperatureUUTInfo>(this.Task.UUTList);
                // After resequencing, the selection moves to the first item, not to the unit just
                // added.
                if (this.Task.UUTList.Count > 0) this.SelectedUUT = this.Task.UUTList[0];

                //初始化测量范围
                if (uutCount == 0) this.AutoChooseCalParameter();
            }

        }

        /// <summary>
        /// Follows the same steps as the confirmed branch of AddUUT, but without showing a dialog.
        /// </summary>
        private void AddUUT2List(Cal2.DomainModel.UUT uut)
        {
            int uutCount = this.Task.UUTList.Count;
            var uutInfo = UUTInfo.UUTBaseInfo.CreateInstance(uut) as TemperatureUUTInfo;
            uutInfo.IsCalibrating = true;

            this.Task.UUTList.Add(uutInfo);
            AddUUTForEachCalPoint(uutInfo);
            SequencingService.SetCollectionSequence<TemperatureUUTInfo>(this.Task.UUTList);
            if (this.Task.UUTList.Count > 0) this.SelectedUUT = this.Task.UUTList[0];

            //初始化测量范围
            if (uutCount == 0) this.AutoChooseCalParameter();
        }

        /// <summary>
        /// Shows the webcam preview while keeping a single preview view model stored on the scanner
        /// instance. It creates and shows one if none exists, and shows it again if its window is
        /// missing or not loaded. The window is then owned by this task window, restored from
        /// minimized, and activated. Nothing happens while IsShowOpenWebCamScanner is false.
        /// </summary>
        private void OpenWebCamScanner()
        {
            if (!this.IsShowOpenWebCamScanner) return;

            // All window work is wrapped in DispatcherInvoke.
            DispatcherInvoke(() =>
            {
                var viewModel = ScannerProvider.ScannerInstance.ScannerPreviewViewModel as WebCamScannerViewModel;
                if (viewModel == null)
                {
                    viewModel = new WebCamScannerViewModel();
                    ScannerProvider.ScannerInstance.ScannerPreviewViewModel = viewModel;
                    this._uiVisualizer.Show("Cal2UI_Scan_WebCamScannerView", viewModel, true, null);
                }

                Window previewWindow = viewModel.MyViewWindow;
                if (previewWindow == null || !previewWindow.IsLoaded)
                {
                    this._uiVisualizer.Show("Cal2UI_Scan_WebCamScannerView", viewModel, true, null);
                    previewWindow = viewModel.MyViewWindow;
                }

                // Setting the owner keeps the preview tied to this task window.
                if (previewWindow.Owner != this.MyViewWindow)
                {
                    previewWindow.Owner = this.MyViewWindow;
                }

                if (previewWindow.WindowState == WindowState.Minimized)
                {
                    previewWindow.WindowState = WindowState.Normal;
                }

                if (!previewWindow.IsActive)
                {
                    previewWindow.Activate();
                }
            });

        }
        #endregion

        /// <summary>
        /// 是否显示“扫描UUT”按钮
        /// </summary>
        public bool IsShowScanUUTButton
        {
            get { return this._IsShowScanUUTButton; }
            set { this.SetPropertyValue(ref this._IsShowScanUUTButton, value, () => this.IsShowScanUUTButton); }
        }

        // 本JUMP，还有哪些TDAP设备需要被校准
        public TDAPComponentHelper TDAPComponentHelper { get; protected set; }

        /// <summary>
        /// 设备校准的配置文件路径
        /// </summary>
        public string TDAPDeviceCalibrationConfigFilePath { get; protected set; }

        /// <summary>
        /// The button is hidden first, so it stays hidden unless the helper reports valid
        /// components. The config path is set only in that case; for an instrument type named X it
        /// becomes X.ini under CalibrationConfigPath. Otherwise the path keeps its previous value.
        /// </summary>
        protected virtual void LoadTDAPComponent(int uutTypeid)
        {
            IsShowScanUUTButton = false;
            TDAPComponentHelper = new TDAPComponentHelper(uutTypeid);
            if (TDAPComponentHelper.HasValidComponents)
            {
                IsShowScanUUTButton = true;
                TDAPDeviceCalibrationConfigFilePath =Path.Combine(
                  Cal2FileSystem.Instance.CalibrationConfigPath,
                    string.Format("{0}.ini", TDAPComponentHelper.InstrumentType.ToString()));
            }
        }

        /// <summary>
        /// 扫描UUT
        /// </summary>
        private void ScanUUT()
        {
            // Uses the TDAPComponentHelper built by LoadTDAPComponent for the same UUT type.
            var scanner = new ScanTDAPDevicesViewModel(SelectedUUTType, TDAPComponentHelper);
            bool? ret = this._uiVisualizer.ShowDialog("Cal2UI_Scan_TemperatureTDAPDeviceView", scanner);
            // Only a true dialog result is processed; false and null ignore every selection.
            if (ret == true)
            {
                // 处理UUT添加
                foreach (var uutItem in scanner.AvailableList)
                {
                    if (!uutItem.IsChecked) continue;

                    // Units are matched by FactoryNo. A new unit is appended and its DC info and
                    // device address are copied onto the last list entry. An existing unit only
                    // has those two values refreshed, so rescanning never duplicates a unit.
                    var isExisted = Task.UUTList.Any(t => t.FactoryNo == uutItem.UUTInfo.FactoryNo);
                    if (!isExisted)
                    {
                        AddUUT2List(uutItem.UUTInfo.UUT); //add
                        Task.UUTList.Last().TdapDCInfo = uutItem.UUTInfo.TdapDCInfo; // for sdp
                        Task.UUTList.Last().DeviceAddress = uutItem.UUTInfo.DeviceAddress;
                    }
                    else
                    {
                        Task.UUTList.FirstOrDefault(t => t.FactoryNo == uutItem.UUTInfo.FactoryNo).TdapDCInfo = uutItem.UUTInfo.TdapDCInfo; // for sdp
                        Task.UUTList.FirstOrDefault(t => t.FactoryNo == uutItem.UUTInfo.FactoryNo).DeviceAddress = uutItem.UUTInfo.DeviceAddress;
                    }
                }
            }
        }
        #region 设备信息界面切换
        #region 计量参考
        /// <summary>
        /// On OK, the full device is reloaded by DeviceID rather than taken from the browser's
        /// selected row. The default lab device profile is then rebuilt and calibration parameters
        /// are re-chosen.
        /// </summary>
        private void QueryLabDeviceDUT()
        {
            TemperatureReferenceBrowserViewModel viewModal = new TemperatureReferenceBrowserViewModel(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UUTSEARCH"), this.Task.GetLabDeviceType(this.SelectedUUTType), true);
            bool? value = this._uiVisualizer.ShowDialog("Cal2UI_Modules_ReferenceTemperatureSensorBrowserView", viewModal, MyViewWindow);

            if (value.HasValue && value.Value)
            {
                var device = LabDeviceDAO.GetLabDeviceByDeviceID(viewModal.SelectedLabDevice.DeviceID);
                Task.LabDeviceDUTInfo = device;
                this.CreateDefaultLabDeviceCalProfile(Task.LabDeviceDUTInfo);
                this.AutoChooseCalParameter();
            }
        }

        private void NewLabDeviceDUT()
        {
            var deviceTypes = this.Task.GetLabDeviceType(this.SelectedUUTType);
            // Nothing happens when the selected UUT type has no lab device types. Otherwise the
            // first type is preselected in the dialog.
            if (deviceTypes == null || deviceTypes.Count == 0) return;

            LabDevice device = new LabDevice() { IsDelete = false };
            NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(device);  
            viewModel.SelectedDeviceType = deviceTypes[0];
            viewModel.Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT");

            bool? value = this._uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel, MyViewWindow);
            if (value.HasValue && value.Value)
            {
                Task.LabDeviceDUTInfo = viewModel.NewLabDevice;
                this.CreateDefaultLabDeviceCalProfile(Task.LabDeviceDUTInfo);
                this.AutoChooseCalParameter();
            }
        }

        /// <summary>
        /// Edits a clone, so cancelling leaves the task's device unchanged. On OK the edited device
        /// replaces it and raises a change notice for its technical specification. Unlike query and
        /// new, editing does not rebuild the profile or re-choose parameters.
        /// </summary>
        private void EditLabDeviceDUT()
        {
            LabDevice device = this.Task.LabDeviceDUTInfo.Clone();
            NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(device);
            viewModel.Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT");
            bool? value = this._uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView",viewModel, MyViewWindow);

            if (value.HasValue && value.Value)
            {
                Task.LabDeviceDUTInfo = viewModel.NewLabDevice;
                Task.LabDeviceDUTInfo.RaiseTemperatureTechnicalSpecificationPropertyChanged();
            }
        }


        public void DoubleEditLabDeviceDUT(MouseButtonEventArgs e)
        {
            // Double-clicks on a scroll viewer or a column header are consumed without opening the
            // editor.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader) //如果是滑动条或标题行
            {
                e.Handled = true;
                return;
            }

            if (this.CanEditLabDeviceDUT) EditLabDeviceDUT();
            // The event is marked handled whether or not editing was allowed.
            e.Handled = true;
        }
        private void RemoveLabDeviceDUT()
        {
            // Any answer other than Yes keeps the device.
            if (ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) != MessageBoxResult.Yes) return;
            this.Task.LabDeviceDUTInfo = null;
            this.InitializeLabDeviceTestSolutions();
            // Only thermostatic bath and calibration furnace types also get empty calibration
            // points and cleared set-point configs; other types stop after the test solutions are
            // reinitialized.
            if (this.SelectedUUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH)
            {
                this.TestItemOfThermostaticBath.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                this.TestItemOfThermostaticBath.TestItem.SetPointConfigDicts.Clear();
            }
            else if (this.SelectedUUTType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)
            {
                this.TestItemOfCalibrationFurnace.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                this.TestItemOfCalibrationFurnace.TestItem.SetPointConfigDicts.Clear();
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
