/*
 * Backs a dialog in which many lab devices are entered as rows of a grid and then saved in one
 * pass. Rows are BatchLabDeviceInput objects held in LabDeviceList, and every command that adds,
 * copies, deletes or imports rows renumbers them afterwards through SetSequenceNumber. Saving
 * first checks every row's Error text and stops if any row fails, then stamps and saves each row's
 * LabDevice in turn. Before each save, UpdateLabDeviceTechnicalSpecification turns the certificate
 * range and accuracy text into the technical-indicator XML of the linked system device. The
 * reference lists are static, so all instances share them, and each new instance reloads them.
 */
using Cal2.DataAccess.DataClass; 
using Cal2.DomainModel;
using Cal2.DataAccess.Config; 
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using System.Collections.Generic;
using System;
using System.ComponentModel.Composition;
using System.Text;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization; 
using Cal2.Metro;
using System.Windows;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Device.Base.Attributes; 
using System.Xml; 
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics; 
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;
using Cal2.UserPlugs.UserPlugsBase; 
using Cal2.MetrologyBase.Temperatures; 
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.Helpers;
using Cal2.Dongles.Client.Interfaces;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// View model of the batch-create dialog; the grid's selection reaches it through
    /// SelectionChangedCommand, and a successful save closes the dialog with a true result.
    /// </summary>
    public class BatchCreateLabDeviceViewModel : ViewModel
    {
        /// <summary>
        /// Filled in by composition; FromPlatformCommand uses it to open the platform query dialog,
        /// so that command needs composition to have run first.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Localized once, when the field is initialized.
        /// </summary>
        private string _Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_BATCHCREATELABDEVICE");
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        #region 属性

        /// <summary>
        /// Each element is one editable grid row; its position in this collection sets its
        /// SequenceNumber (first row 1).
        /// </summary>
        private ObservableCollection<BatchLabDeviceInput> _LabDeviceList = new ObservableCollection<BatchLabDeviceInput>();
        public ObservableCollection<BatchLabDeviceInput> LabDeviceList
        {
            get { return _LabDeviceList; }
            set { SetPropertyValue(ref _LabDeviceList, value, () => LabDeviceList); }
        }


        /// <summary>
        /// Single current row; CopyCommand copies this item, not the multi-selection.
        /// </summary>
        private BatchLabDeviceInput _SelectedLabDevice;
        public BatchLabDeviceInput SelectedLabDevice
        {
            get { return _SelectedLabDevice; }
            set { SetPropertyValue(ref _SelectedLabDevice, value, () => SelectedLabDevice); }
        }

        /// <summary>
        /// Rows currently selected in the grid, rebuilt on each selection change; delete, and the
        /// enabled state of copy and delete, are driven by this list.
        /// </summary>
        private ObservableCollection<BatchLabDeviceInput> _SelectedLabDeviceList = new ObservableCollection<BatchLabDeviceInput>();
        public ObservableCollection<BatchLabDeviceInput> SelectedLabDeviceList
        {
            get { return _SelectedLabDeviceList; }
            set { SetPropertyValue(ref _SelectedLabDeviceList, value, () => SelectedLabDeviceList); }
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public static List<DeviceType> DeviceTypeList { get; set; }

        /// <summary>
        /// Enabled system devices, looked up by ID when a row's technical specification is built
        /// during save.
        /// </summary>
        public static List<ConfigurableDevice> SystemConfigurableDevice { get; set; }

        /// <summary>
        /// 校准间隔
        /// </summary>
        public static List<CalibrationIntervalDateType> CalIntervalTypes { get; set; }

        /// <summary>
        /// 管理类别
        /// </summary>
        public static List<ReferenceCategory> ManageCategoryList { get; set; }

        /// <summary>
        /// True only when the installed software version is XCal; the constructor then always shows
        /// the platform import.
        /// </summary>
        public bool IsXCal
        {
            get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal; }
        }

        /// <summary>
        /// Read through to the global parameter on every access, so it is never cached here.
        /// </summary>
        public bool IsPlatformUser
        {
            get { return GlobalParam.Instance.IsPlatformUser; }
        }

        #endregion


        /// <summary>
        /// Loads the shared lookup lists, starts the grid with one row and decides whether
        /// importing from the platform is offered.
        /// </summary>
        public BatchCreateLabDeviceViewModel()
        {
            // These static lists are replaced on every construction, so an open instance sees
            // whatever the latest instance loaded.
            DeviceTypeList = DeviceType.GetAvailableTypes();
            SystemConfigurableDevice = DeviceDAO.GetEnableDevices().ToList();
            CalIntervalTypes = CalibrationIntervalDateType.GetData();
            ManageCategoryList = ReferenceCategoryDAO.GetData().ToList(); 
            // Runs the add logic once; the list is empty here, so the first row is a new blank
            // BatchLabDeviceInput.
            AddCommand.Execute(null);

            // SelectedLabDevice has not been assigned at this point, so the list holds whatever
            // that property currently holds.
            SelectedLabDeviceList = new ObservableCollection<BatchLabDeviceInput>() { SelectedLabDevice };

            // The platform import needs both the plugin profile and its lab-device option enabled,
            // unless the XCal check below turns it on anyway.
            IsShowFromPlatform = (UserPlugs.UserPlugsBase.UserPluginProfile.Enabled && UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetLabDevice);
            if (IsXCal)
            {
                IsShowFromPlatform = true;
            }
        }

        /// <summary>
        /// Bound to the grid's SelectionChanged event; a new command object is built on every read,
        /// like the other commands here.
        /// </summary>
        public IDelegateCommand SelectionChangedCommand
        {
            get
            {
                return new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>((e) =>
                {
                    // Assumes the event source is a DataGrid; its SelectedItems gives the whole
                    // multi-selection, not just the last clicked row.
                    var selectedItems = (e.Source as System.Windows.Controls.DataGrid).SelectedItems;
                    // OfType skips any selected item that is not a BatchLabDeviceInput; replacing
                    // the collection raises a change notification for bindings.
                    SelectedLabDeviceList = new ObservableCollection<BatchLabDeviceInput>(selectedItems.OfType<BatchLabDeviceInput>());
                    // Marks the routed event handled so it does not bubble further up the visual
                    // tree.
                    e.Handled = true;
                });
            }
        }

        /// <summary>
        /// 添加测试仪器
        /// </summary>
        public IDelegateCommand AddCommand
        {
            get
            {
                // Appends one row; when rows exist, the new row is a clone of the last one, so
                // consecutive entries carry over its values.
                return new DelegateCommand((() =>
                {
                    BatchLabDeviceInput labDevice = null;
                    // Only an empty list gets a blank row; otherwise the last row serves as the
                    // template.
                    if (LabDeviceList.Count > 0)
                    {
                        //取最后一行的数据
                        BatchLabDeviceInput item = LabDeviceList.LastOrDefault();
                        labDevice = item.Clone();
                    }
                    else
                    { labDevice = new BatchLabDeviceInput(); }

                    LabDeviceList.Add(labDevice);

                    // Renumbers all rows; for example, after adding to three rows the new row gets
                    // SequenceNumber 4.
                    SetSequenceNumber();
                }));
            }
        }

        /// <summary>
        /// 复制
        /// </summary>
        public DelegateCommand CopyCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Copy works on the single current row; without one the command does nothing.
                    if (SelectedLabDevice == null) { return; }

                    //创建一份测量仪器的副本
                    BatchLabDeviceInput newLabDevice = SelectedLabDevice.Clone();
                    // IndexOf compares against the live list; a selected item that is no longer in
                    // it gives -1.
                    int insertIndex = this.LabDeviceList.IndexOf(SelectedLabDevice);
                    // With -1 the copy is appended at the end: index Count-1 plus one equals
                    // Count.
                    if (insertIndex < 0) { insertIndex = LabDeviceList.Count - 1; }
                    // The copy goes right after its source; e.g. copying the row at index 1 of
                    // three puts the copy at index 2, and the old third row moves to index 3.
                    LabDeviceList.Insert(insertIndex + 1, newLabDevice);

                    SetSequenceNumber();
                },
                 () =>
                {
                    return IsEnableCopy;
                });
            }
        }

        /// <summary>
        /// 复制是否有效
        /// </summary>
        public bool IsEnableCopy
        {
            get
            {
                // Copy is offered only when exactly one row is selected in the grid.
                return SelectedLabDeviceList.Count == 1;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Nothing to delete without a grid selection.
                    if (SelectedLabDeviceList == null || SelectedLabDeviceList.Count() == 0) { return; }

                    // Rows are removed only when the user answers Yes; any other answer leaves the
                    // grid unchanged.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), "确认删除选中行?") != MessageBoxResult.Yes)
                        return;

                    // Safe to loop here because items are removed from LabDeviceList, not from the
                    // selection list being walked.
                    foreach (var item in SelectedLabDeviceList)
                    {
                        LabDeviceList.Remove(item);
                    }

                    SetSequenceNumber();
                },
                 () =>
                {
                    return IsEnableDelete;
                });
            }
        }

        /// <summary>
        /// 删除是否有效
        /// </summary>
        public bool IsEnableDelete
        {
            get
            {
                // Delete is offered when at least one row is selected.
                return SelectedLabDeviceList.Count > 0;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public IDelegateCommand SaveCommand
        {
            get
            {
                return new DelegateCommand((() =>
                {
                    // Saving an empty grid is a no-op.
                    if (LabDeviceList == null || LabDeviceList.Count == 0) { return; }

                    StringBuilder sb = new StringBuilder();
                    // First pass: validation only. Every row's failure flag is refreshed, so rows
                    // fixed since the last try are cleared.
                    foreach (var batchInput in LabDeviceList)
                    {
                        var error = batchInput.Error;
                        if (!string.IsNullOrEmpty(error))
                        {
                            // Marks the row so the grid can show it as failed.
                            batchInput.IsSaveFailed = true;

                            // Each error line names the row by its sequence number, matching the
                            // numbers shown after SetSequenceNumber.
                            var preMessage = string.Format("{0}: [{1}]", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID"), 
                                batchInput.LabDevice.SequenceNumber);
                            var message = preMessage + ", " + error;
                            sb.AppendLine(message);
                        }
                        else
                        {
                            batchInput.IsSaveFailed = false;
                        }
                    }

                    // If any row failed validation, all errors are shown together and nothing is
                    // saved.
                    if (sb.Length > 0)
                    {
                        ACalMessageBox.ShowError(sb.ToString());
                        return;
                    }

                    int count = 0;
                    // Application.Current is expected to implement IApp; the logged-in user is
                    // stamped on every saved row as Operator.
                    var app = Application.Current as IApp;
                    var loginUser = app.LoginUser;
                    var createDate = DateTime.Now;
                    // Step in seconds between rows' timestamps, so rows saved in the same pass get
                    // distinct, ordered dates.
                    int adjustSecond = 1;
                    // With this option the step is negative, so timestamps fall as the row index
                    // rises.
                    if (GlobalParam.Instance.IsSameAsAddedDutList)
                    { adjustSecond = -1; }

                    // Starts at -1 and is incremented first, so the first row gets offset 0.
                    var index = -1;
                    foreach (var batchInput in LabDeviceList)
                    {
                        index++;
                        try
                        {
                            var labDevice = batchInput.LabDevice;
                            // Rebuilds the row's technical-specification XML from its certificate
                            // fields before it is written.
                            UpdateLabDeviceTechnicalSpecification(labDevice, SystemConfigurableDevice);

                            // CreateDate and UpdateDate share one value per row; e.g. with base
                            // time T and three rows they get T, T+1s, T+2s, or T, T-1s, T-2s when
                            // the step is -1.
                            labDevice.CreateDate = labDevice.UpdateDate = createDate.AddSeconds(index * adjustSecond);
                            labDevice.Operator = loginUser;
                            labDevice.IsDelete = false;
                            // The returned flag, not an exception, decides success here; a thrown
                            // exception is handled below.
                            bool isSuccess = LabDeviceDAO.SaveOrUpdate(labDevice);

                            batchInput.IsSaveFailed = !isSuccess;
                            if (isSuccess)
                            { count++; }
                        }
                        catch (Exception )
                        {
                            // A failure, including a malformed specification XML, marks only this
                            // row; the loop goes on with the next row.
                            batchInput.IsSaveFailed = true;
                        }
                    }

                    // The dialog closes only when every row saved; if any row failed, the rows
                    // already saved stay saved and the dialog stays open with the failed rows
                    // marked.
                    if (count == LabDeviceList.Count)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_SAVESUCCESSFULLY"));
                        // Closing with true tells the opener that the batch was saved.
                        this.RaiseCloseRequest(true); 
                    }
                    else
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED"));
                    }
                }),
                () =>
                {
                    return IsEnableSave;
                });
            }
        }

        /// <summary>
        /// 保存是否有效
        /// </summary>
        public bool IsEnableSave
        {
            get
            {
                return LabDeviceList.Count > 0;
            }
        }

        /// <summary>
        /// Visibility of the platform import, set once in the constructor.
        /// </summary>
        private bool _IsShowFromPlatform;
        public bool IsShowFromPlatform
        {
            get { return _IsShowFromPlatform; }
            set { SetPropertyValue(ref _IsShowFromPlatform, value, () => IsShowFromPlatform); }
        }

        /// <summary>
        /// 从平台获取已存在的仪器
        /// </summary>
        public DelegateCommand FromPlatformCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    try
                    {
                        // A fresh query view model per use, so no earlier selection is carried
                        // over.
                        var vm = new QueryLabDeviceFromPlatformViewModel();
                        // Shown modally over this dialog's window; only a true result imports
                        // anything.
                        var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_QueryLabDeviceFromPlatform", vm, this.MyViewWindow);
                        if (result == true)
                        {
                            var list = vm.SelectedLabDeviceList;
                            if (list != null && list.Count > 0)
                            {
                                // When the grid holds just the initial placeholder row, with no
                                // DeviceName and no DeviceNo, that row is dropped instead of being
                                // kept above the imported rows.
                                if (LabDeviceList.Count == 1 && string.IsNullOrEmpty(LabDeviceList.First().LabDevice?.DeviceName) && string.IsNullOrEmpty(LabDeviceList.First().LabDevice?.DeviceNo))
                                {
                                    LabDeviceList.Clear();
                                }

                                // Imported devices are appended in the order the query dialog
                                // returns them, each wrapped in a new input row.
                                foreach (var item in list)
                                {
                                    var input = new BatchLabDeviceInput(item);
                                    LabDeviceList.Add(input);
                                }

                                // Renumbers so imported rows continue the existing sequence.
                                SetSequenceNumber();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any error in the dialog or import is passed to the shared exception
                        // handler instead of escaping the command.
                        ExceptionHelper.HandleException(ex);
                    }
                });
            }
        }

        /// <summary>
        /// Assigns consecutive 1-based numbers in list order; every command that changes the list
        /// calls it afterwards.
        /// </summary>
        private void SetSequenceNumber()
        {
            int index = 1;
            foreach (var batchInput in this.LabDeviceList)
            {
                // Assumes each row has a LabDevice.
                batchInput.LabDevice.SequenceNumber = index++; 
            }
        }

        /// <summary>
        /// 根据系统设备更新测量仪器的技术指标描述
        /// </summary>
        public static void UpdateLabDeviceTechnicalSpecification(LabDevice labDevice, List<ConfigurableDevice> configurableDevices)
        {
            // A device with no linked system device keeps its current TechnicalSpecification
            // unchanged.
            if (string.IsNullOrEmpty(labDevice.SystemDeviceID)) { return; }

            //获取系统设备对象
            ConfigurableDevice device = configurableDevices.FirstOrDefault(d => d.ID == labDevice.SystemDeviceID);
            // An ID that matches no enabled system device also leaves the specification unchanged.
            if (device == null) { return; }

            //获取系统设备实现的接口
            ConfigurableDevice.LoadDeviceInterfaces(new ObservableCollection<ConfigurableDevice>() { device });
            // Loading fills ImplementInterfaces on the device; the sections below each act only
            // when one of their interface IDs is present.
            var implementsInterfaces = device.ImplementInterfaces;
            // Each section below writes TechnicalSpecification, and later sections start from that
            // value through InitializeOrLoadTechnicalIndicatorDocument when it loads existing XML,
            // so section order matters.
            if (implementsInterfaces == null) { return; }

            #region 其它计量器具

            // Generic measuring instrument: range and accuracy are stored as plain text
            // indicators.
            var otherDeviceInterface = implementsInterfaces.FirstOrDefault(i => i.InterfaceID == "IOtherDevice");
            if (otherDeviceInterface != null)
            {
                // The document is either the stored XML or a fresh skeleton with one element per
                // implemented interface.
                var utd = InitializeOrLoadTechnicalIndicatorDocument(labDevice, implementsInterfaces);
                // The manager works on its own copy loaded from the XML text, so its changes reach
                // the device only through BuildXml below.
                labDevice.TechnicalIndicatorManager.LoadXml(utd.InnerXml);

                string range = labDevice.Certificate_MeasuringRange;
                labDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification(
                    "IOtherDevice", "LANG_LABDEVICE_TECHNICALINDICATOR_CERTIFICATE_MEASURINGRANGE",
                    range);

                string accuracy = labDevice.Certificate_AccuracyClass;
                labDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification(
                   "IOtherDevice", "LANG_LABDEVICE_TECHNICALINDICATOR_CERTIFICATE_ACCURACYCLASS",
                   accuracy);

                // The XML is rebuilt only if the manager holds at least one indicator; otherwise
                // the previous specification stays.
                if (labDevice.TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                {
                    // Stores the text-indicator XML, which the later sections may load again.
                    labDevice.TechnicalSpecification = labDevice.TechnicalIndicatorManager.BuildXml();
                }
            }

            #endregion

            #region 压力表（便携式压力校验仪）
            // Pressure gauge: the same text approach, plus the uncertainty text.
            var pressiureGaugeInterface = implementsInterfaces.FirstOrDefault(i => i.InterfaceID == "IPressureGauge");
            if (pressiureGaugeInterface != null)
            {
                // Reloads from TechnicalSpecification, which may already hold the output of the
                // section above.
                var utd = InitializeOrLoadTechnicalIndicatorDocument(labDevice, implementsInterfaces);
                labDevice.TechnicalIndicatorManager.LoadXml(utd.InnerXml);

                string range = labDevice.Certificate_MeasuringRange;
                labDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification(
                    "IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE",
                    range);

                string accuracy = labDevice.Certificate_AccuracyClass;
                labDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification(
                   "IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY",
                   accuracy);

                string uncertainty = labDevice.Uncertainty;
                labDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification(
                   "IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY",
                   uncertainty);

                if (labDevice.TechnicalIndicatorManager.TechnicalIndicators.Count > 0)
                {
                    labDevice.TechnicalSpecification = labDevice.TechnicalIndicatorManager.BuildXml();
                }
            }
            #endregion

            #region 一般要求准确度的接口：压力表（便携式压力校验仪）

            // Interfaces whose indicator is a structured reference accuracy; a pressure gauge gets
            // both the text entries above and this structured form.
            List<string> referenceAccuracyInterfaceIDs = new List<string>()
             {
                 "IPressureGauge",
             };
            // Every listed interface the device implements is handled, one pass each.
            var referenceAccuracyInterfaces = implementsInterfaces.Where(i => referenceAccuracyInterfaceIDs.Contains(i.InterfaceID)).ToList();
            foreach (var i in referenceAccuracyInterfaces)
            {
                // Built again for each interface so each pass starts from the XML the previous
                // pass stored.
                var utd = InitializeOrLoadTechnicalIndicatorDocument(labDevice, implementsInterfaces);
                // The view model binds the interface, the device and the document; its
                // TechnicalIndicator is the object filled in below.
                var ti = TechnicalIndicatorViewModelBase.Create(i, labDevice, utd);

                // Range and accuracy are only written when the indicator really is a
                // ReferenceAccuracy.
                var accuracyTI = ti.TechnicalIndicator as ReferenceAccuracy;
                if (accuracyTI != null)
                {
                    //尝试写入测量范围和准确度
                    #region 测量范围

                    PressureRange range = null;
                    string certificateRange = labDevice.Certificate_MeasuringRange;
                    if (!string.IsNullOrEmpty(certificateRange))
                    {
                        ParseRangeOption option = new ParseRangeOption()
                        {
                            IsRangeLowRequired = false,
                            IsRangeUnitRequired = false,
                        };
                        ParsedRange parsedRange = new ParsedRange();
                        // The parser may accept a range without a lower bound or a unit, since
                        // neither is required by the option above.
                        bool success = PraseUserUUTHelper.TryParseRange(certificateRange, option, out parsedRange);
                        if (success)
                        {
                            // Missing bounds become 0; e.g. text giving only an upper value of 10
                            // with no unit yields the range 0 to 10 MPa.
                            var downValue = parsedRange.RangeDown.GetValueOrDefault();
                            var upValue = parsedRange.RangeUp.GetValueOrDefault();
                            // MPa is the default unit, used when no unit was parsed or the parsed
                            // unit is not a known pressure unit.
                            Unit unit = PressureUnit.MPa;
                            if (parsedRange.RangeUnit != null)
                            {
                                Unit unitOut;
                                if (PressureUnit.TryParse(parsedRange.RangeUnit, out unitOut))
                                {
                                    unit = unitOut;
                                }
                            }

                            // Kept for the accuracy step below, which uses its bounds for a new
                            // accuracy segment.
                            range = new PressureRange(downValue, upValue, unit.Display);

                            //更新设备的测量范围
                            var pressureRange = new PressureRange(downValue, upValue, unit.Display);
                            var pressureRanges = new List<PressureRange>() {
                            pressureRange
                        };
                            // Passed by ref, so the helper may replace the labDevice reference
                            // used by the rest of this method.
                            LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDevice, pressureRanges);
                        }
                    }

                    #endregion

                    #region 准确度
                    // The certificate accuracy text becomes a numeric percentage only when it
                    // parses; unparsable text is skipped here.
                    string certificateAccuracy = labDevice.Certificate_AccuracyClass;
                    if (!string.IsNullOrEmpty(certificateAccuracy))
                    {
                        double accuracyOutput = 0;
                        // accuracyOutput keeps 0 when parsing fails, but it is used only on
                        // success.
                        bool success = PraseUserUUTHelper.TryParseAccuracy(certificateAccuracy, out accuracyOutput);
                        if (success)
                        {
                            // Looks up the numeric accuracy indicator kept by the device's
                            // indicator manager; without it, no accuracy value is written.
                            var tempIndicator = labDevice.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault(t => t.InterfaceID == "NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                                as ReferenceAccuracy;
                            if (tempIndicator != null)
                            {
                                ti.TechnicalIndicator = tempIndicator;

                                // Only the first accuracy segment is updated; any others keep
                                // their values.
                                var item = tempIndicator.AccuracyItems?.FirstOrDefault();
                                if (item == null)
                                {
                                    // With no segment yet, one is created that spans the parsed
                                    // range when a range was parsed; otherwise its bounds and unit
                                    // are left at their defaults.
                                    item = new SegmentAccuracyItem();
                                    if (range != null)
                                    {
                                        item.RangeMin = range.Down.P;
                                        item.RangeMax = range.Up.P;
                                        item.Unit = range.Unit.Name;
                                    }
                                    tempIndicator.AccuracyItems.Add(item);
                                }

                                // The parsed accuracy is set as the percentage value of the chosen
                                // segment.
                                item.PercentRange = accuracyOutput;
                            }
                        }
                    }
                    #endregion
                }

                // Read then write: the text indicators are read into the view model before it
                // writes its indicator into the document.
                ti.ReadTextTechnicalIndicator();
                ti.WriteTechnicalIndicator();
                // Overwrites the device's specification with this pass's document.
                labDevice.TechnicalSpecification = ti.TechnicalIndicatorDocument.InnerXml;
            }

            #endregion

            #region 一般需要导入工具书的温度传感器接口

            // Temperature sensors whose range and grade are taken from the certificate fields.
            var generalTemperatureSensorInterfaceIDs = new List<string>()
            {
                "IPlatinumThermalResistance",
                "ICVDSensor",
                "ISThermocouple",
                "IBThermocouple",
                "ITemperatureGauge",
            };
            var generalTemperatureSensorInterfaces = implementsInterfaces.Where(i => generalTemperatureSensorInterfaceIDs.Contains(i.InterfaceID)).ToList();
            foreach (var i in generalTemperatureSensorInterfaces)
            {
                // Each sensor interface gets its own pass, starting from the XML stored by the
                // previous pass or section.
                var utd = InitializeOrLoadTechnicalIndicatorDocument(labDevice, implementsInterfaces);

                var ti = TechnicalIndicatorViewModelBase.Create(i, labDevice, utd);
                // Only indicators derived from TTechnicalIndicatorBase carry Range and Grade;
                // other types are written back unchanged.
                var tempTi = ti.TechnicalIndicator as TTechnicalIndicatorBase;
                if (tempTi != null)
                {
                    //测量范围
                    string certificateRange = labDevice.Certificate_MeasuringRange;
                    if (!string.IsNullOrEmpty(certificateRange))
                    {
                        ParseRangeOption option = new ParseRangeOption()
                        {
                            IsRangeLowRequired = false,
                            IsRangeUnitRequired = false,
                        };

                        ParsedRange parsedRange = new ParsedRange();
                        // Same relaxed parse as for pressure: lower bound and unit are optional.
                        bool success = PraseUserUUTHelper.TryParseRange(certificateRange, option, out parsedRange);
                        if (success)
                        {
                            var downValue = parsedRange.RangeDown.GetValueOrDefault();
                            var upValue = parsedRange.RangeUp.GetValueOrDefault();
                            // Celsius is the default; e.g. a range with only an upper value of 420
                            // and no unit becomes 0 to 420 in Celsius.
                            Unit unit = TemperatureUnit.C;
                            if (parsedRange.RangeUnit != null)
                            {
                                Unit unitOut;
                                if (TemperatureUnit.TryParse(parsedRange.RangeUnit, out unitOut))
                                {
                                    unit = unitOut;
                                }
                            }

                            // A failed parse leaves the indicator's existing range as it is.
                            tempTi.Range = new TemperatureRange(downValue, upValue, unit);
                        }
                    }

                    string certificateAccuracy = labDevice.Certificate_AccuracyClass;
                    if (!string.IsNullOrEmpty(certificateAccuracy))
                    {
                        // The accuracy text is stored verbatim as the grade, with no parsing.
                        tempTi.Grade = certificateAccuracy;
                    }
                }

                // Written even when the indicator had another type, so the document is still
                // stored.
                ti.WriteTechnicalIndicator();
                labDevice.TechnicalSpecification = ti.TechnicalIndicatorDocument.InnerXml;
            }

            #endregion

            #region 多功能源表或多功能校表仪或直流多功能源或直流多功能校表仪或参考多功能源表

            // Multifunction sources and meters; here range and accuracy are copied as free text.
            var multimeterInterfaceIDs = new List<string>()
            {
                "IMultimeter",
                "IMultiSource"
            };
            var multimeterInterfaces = implementsInterfaces.Where(i => multimeterInterfaceIDs.Contains(i.InterfaceID)).ToList();
            foreach (var i in multimeterInterfaces)
            {
                var technicalIndicatorDocument = InitializeOrLoadTechnicalIndicatorDocument(labDevice, implementsInterfaces);

                var ti = TechnicalIndicatorViewModelBase.Create(i, labDevice, technicalIndicatorDocument);
                // Only an indicator that exposes range and accuracy text receives the certificate
                // values.
                var v7mti = ti.TechnicalIndicator as IMultimeterMeasureTechinicalIndicatorInfo;
                if (v7mti != null)
                {
                    string rangeInfo = labDevice.Certificate_MeasuringRange;
                    if (!string.IsNullOrEmpty(rangeInfo))
                    {
                        // Empty certificate fields leave the indicator's existing text alone.
                        v7mti.MeasureRangeInfo = rangeInfo;
                    }

                    string accuracy = labDevice.Certificate_AccuracyClass;
                    if (!string.IsNullOrEmpty(accuracy))
                    {
                        v7mti.AccuracyInfo = accuracy;
                    }
                }

                ti.WriteTechnicalIndicator();
                labDevice.TechnicalSpecification = ti.TechnicalIndicatorDocument.InnerXml;
            }

            #endregion

            #region 露点发生器
            // Dewpoint instruments follow the same text-copy pattern as the multimeters.
            var dewpointMeterInterfaceIDs = new List<string>()
                {
                    "IDewpointMeter"
                };
            var dewpointMeterInterfaces = implementsInterfaces.Where(i => dewpointMeterInterfaceIDs.Contains(i.InterfaceID)).ToList();
            foreach (var i in dewpointMeterInterfaces)
            {
                var technicalIndicatorDocument = InitializeOrLoadTechnicalIndicatorDocument(labDevice, implementsInterfaces);
                var ti = TechnicalIndicatorViewModelBase.Create(i, labDevice, technicalIndicatorDocument);
                // Fields are set only when the indicator is a DewpointMeterTechnicalIndicator.
                var dti = ti.TechnicalIndicator as DewpointMeterTechnicalIndicator;
                if (dti != null)
                {
                    //测量范围
                    string rangeInfo = labDevice.Certificate_MeasuringRange;
                    if (!string.IsNullOrEmpty(rangeInfo))
                    {
                        dti.MeasureRangeInfo = rangeInfo;
                    }

                    string accuracy = labDevice.Certificate_AccuracyClass;
                    if (!string.IsNullOrEmpty(accuracy))
                    {
                        dti.AccuracyInfo = accuracy;
                    }
                }

                // Writes the indicator back and stores the document as the device's specification.
                ti.WriteTechnicalIndicator();
                labDevice.TechnicalSpecification = ti.TechnicalIndicatorDocument.InnerXml;
            }
            #endregion

        }

        /// <summary>
        /// 初始化或装载计量设备的技术指标文档
        /// </summary>
        /// <param name="implementInterfaces">设备实现的接口</param>
        /// <returns>已存在XML-装载XML; 未存在-构造XML</returns>
        private static XmlDocument InitializeOrLoadTechnicalIndicatorDocument(LabDevice labDevice,
           List<DeviceInterfaceAttribute> implementInterfaces)
        {
            // Returns existing XML when the rules below allow it, and otherwise a new skeleton.
            var document = new XmlDocument();

            //判断是否是基于标准设备
            bool isFromStandardDevice = string.IsNullOrEmpty(labDevice.DeviceID);

            //判断是否是从证书中提取数据
            bool isFromCertificate = isFromStandardDevice && !string.IsNullOrEmpty(labDevice.DeviceNo);

            // Stored XML is reused when DeviceID is set, or, in the next branch, when DeviceID is
            // empty but DeviceNo is set; malformed stored XML makes LoadXml throw.
            if (!isFromStandardDevice && !string.IsNullOrEmpty(labDevice.TechnicalSpecification))
            {
                document.LoadXml(labDevice.TechnicalSpecification);
            }
            else if (isFromCertificate && !string.IsNullOrEmpty(labDevice.TechnicalSpecification))
            {
                document.LoadXml(labDevice.TechnicalSpecification);
            }
            else
            {
                // With both DeviceID and DeviceNo empty, or no stored XML, a fresh document is
                // built, so XML from an earlier section is not carried over in that case.
                var rootElement = document.CreateElement("Root");
                document.AppendChild(rootElement);

                // A null interface list yields just an empty Root element.
                if (implementInterfaces != null)
                {
                    for (int i = 0; i < implementInterfaces.Count; i++)
                    {
                        // One empty child element per interface, named by its InterfaceID and kept
                        // in list order.
                        var elmt = document.CreateElement(implementInterfaces[i].InterfaceID);
                        rootElement.AppendChild(elmt);
                    }
                }
            }

            // The caller owns the returned document; the device's TechnicalSpecification is not
            // changed here.
            return document;
        }
    }
}
