/*
 * Backs the lab device management screen, which has a paged grid of lab devices and a second paged
 * grid of calibration records for the device selected in the first. The device grid is filtered
 * either by the classification tree or by the search flyout. Both device queries run on their own
 * background thread, assign LabDeviceList there, and pick the selected row through the dispatcher.
 * A grid selection change rebuilds LabDeviceSelectedItems and reloads the record grid, and most
 * commands read those shared selection fields. Create, copy and edit open modal dialogs through
 * the imported UI visualizer and re-query on OK so the saved row comes back selected. Other
 * commands print labels, export to Excel or to a standalone database file, hand devices to the
 * calibrator module, and pull device data from a plugin or a platform service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Dongles.Client.Interfaces;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.Windows.Interfaces;
using Cal2.Device;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.DataSync;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using CalroLix;
using ACalAPIService.DtoConverters.References;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace Cal2.Wpf.Modules.DeviceManagement.ViewModels
{
    using MakerType = Cal2.MetrologyBase.BarcodeMaker.MakerType;
    /// <summary>
    /// 实验室设备管理ViewModel
    /// </summary>
    [ExportViewModel("Cal2ModuleConfigLabDeviceVM")]
    public class LabDeviceViewModel : ModuleViewModel
    {
        #region 字段区

        /// <summary>
        /// MEF fills this field when the import is satisfied after the constructor has run, so the
        /// null assigned in the constructor is replaced. Every modal dialog in the class goes
        /// through it, except the progress dialog in ArchiveCalibrationData, which resolves its own
        /// visualizer from the service locator.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        #region 设备列表

        /// <summary>
        /// Holds the current page of devices. Each query replaces the whole collection from its
        /// worker thread instead of editing it in place, so bindings see a new instance after every
        /// search.
        /// </summary>
        private ObservableCollection<LabDeviceView> _LabDeviceList;

        private LabDeviceView _LabDeviceSelectedItem;

        /// <summary>
        /// Multi-selection of the device grid, rebuilt as a fresh collection on each selection
        /// change and after each query. CanEdit, delete, label printing, calibrator hand-off and
        /// database export read it, while single-row actions such as edit, copy and the temperature
        /// tool read LabDeviceSelectedItem.
        /// </summary>
        private ObservableCollection<LabDeviceView> _LabDeviceSelectedItems;

        #endregion

        #region 历史校准记录列表

        private ObservableCollection<LabDeviceCalibrationRecord> _LabDeviceCalibrationRecordList;

        private LabDeviceCalibrationRecord _LabDeviceCalibrationRecordSelectedItem;

        #endregion

        #region 查询抽屉

        private bool _OpenSearchFlyout;

        private List<DeviceType> _DeviceTypeList;

        private DeviceType _DeviceTypeSelectedItem;

        /// <summary>
        /// Enabled configured instruments, loaded once by InitializeSearchFlyout. If that load
        /// throws, the field holds an empty collection instead of null. It is kept only in the
        /// private field, so no property change is raised for it.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SystemConfigurableDeviceList;

        private ObservableCollection<ConfigurableDevice> _ConfigurableDeviceList = new ObservableCollection<ConfigurableDevice>();

        private ConfigurableDevice _ConfigurableDeviceSelectedItem;

        private ReferenceCategory _LabDeviceCategorySelectedItem;

        /// <summary>
        /// Starts empty and is replaced each time the search flyout opens. Search passes it to the
        /// category filter, and ResetSearch unchecks its entries without reloading them.
        /// </summary>
        private ObservableCollection<ReferenceCategory> _LabDeviceCategoryList = new ObservableCollection<ReferenceCategory>();

        private string _DeviceNoValue = string.Empty;

        private string _NameValue = string.Empty;

        private List<string> _NameValues;

        private string _ModelValue = string.Empty;

        private List<string> _ModelValues;

        private string _ManufacturerValue = string.Empty;

        private List<string> _ManufacturerValues;

        private string _FactoryNoValue = string.Empty;

        private string _CertNoValue = string.Empty;

        private string _OperatorValue = string.Empty;

        private List<string> _OperatorValues;

        /// <summary>
        /// Both date bounds start at the time the view model is built. Search passes only their
        /// date parts, so the time of day held by either picker never affects the query.
        /// </summary>
        private DateTime _DatePickerLow = DateTime.Now;

        private DateTime _DatePickerTop = DateTime.Now;

        /// <summary>
        /// Filled by InitializeSearchFlyout from the date helper. DateSelectedIndex indexes into
        /// it, and that index, not the text, is what Search sends to the query.
        /// </summary>
        private List<string> _DateSelectedList;

        private List<string> _OwnerValues;
        private string _OwnerValue;

        /// <summary>
        /// Index into DateSelectedList. Its setter also drives DatePickerEnable and IsDueDate, so
        /// those two flags are always derived from the last index written through the property.
        /// </summary>
        private int _DateSelectedIndex;

        private bool _DatePickerEnable;

        private bool _IsOverdue;

        private bool _IsNullDueDate;

        private bool _IsDueDate;

        /// <summary>
        /// Index 0 is an empty entry, and indexes 1 and 2 are the localized yes and no. Search
        /// passes CycleCalSelectedIndex as a raw number, so reordering this list changes what each
        /// index means to the query.
        /// </summary>
        private List<string> _CycleCalList = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };

        private int _CycleCalSelectedIndex;

        #endregion

        #region 导出Excel列名

        /// <summary>
        /// The Export column headers are localized once when the view model is constructed. A later
        /// language switch does not change them for this instance.
        /// </summary>
        private string ID_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID");

        private string Name_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENAME");

        private string Model_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MODEL");

        private string DeviceType_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICETYPE");

        private string DeviceCategory_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MANAGEMENTCATEGORY");

        private string DeviceNo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENO");

        private string FactoryNo_Excel = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_LABDEVICENO");

        private string IsCalibrationCycle_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ISCALIBRATIONCYCLE");

        private string CertNo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO");

        private string CalibrationCycle_Excel = LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE");

        private string Manufacture_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MANUFACTURER");

        private string CalDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_VER_CALDATE");

        private string DueDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE");

        private string CreateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE");

        private string UpdateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE");

        private string Operator_Excel = LanguageHelper.Instance.GetString("LANG_PERSON_OPERATOR");

        #endregion

        #region 设备型号

        /// <summary>
        /// Built once in the constructor from the classification helper. Its selected node is the
        /// only filter SearchByTreeviewNode applies, and NewLabDevice uses the same node to
        /// preselect a device type.
        /// </summary>
        private ObservableCollection<TreeViewNode> _LabDeviceClassificationNodeList;

        private TreeViewNode _SelectedLabDeviceClassificationNode;

        #endregion

        #region 按钮控制

        private bool _IsShowSearch;

        private bool _IsShowNew;

        private bool _IsShowCopy;

        private bool _IsShowEdit;

        private bool _IsShowDelete;

        private bool _IsShowExport;

        private bool _IsShowBarCode;

        private bool _IsPrintBarCodeVisible;

        private bool _IsShowBuildSchedule;

        private bool _IsShowOpenTemperatureSensorConversion;

        private bool _IsShowNewHistory;

        private bool _IsShowEditHistory;

        private bool _IsShowCopyHistory;

        private bool _IsShowDeleteHistory;

        private bool _IsShowPhotogravurePath;

        private bool _IsShowToolbarOfSchedulee;

        #endregion

        #region 校准仪

        private bool _IsOpenCalibratorMenu;

        /// <summary>
        /// Command the paging control runs to reload the device grid. Search and
        /// SearchByTreeviewNode each point it at their own command, so a page change repeats
        /// whichever query last filled the grid.
        /// </summary>
        private IDelegateCommand _PagingRefreshCommand;
        private object _PagingRefreshCommandParameter;

        /// <summary>
        /// Set to RefreshCalibrationCommand in the constructor. It reloads the records of the
        /// focused device using CalibrationRecordPagingInfo.
        /// </summary>
        private IDelegateCommand _CalibrationRecordPagingRefreshCommand;

        /// <summary>
        /// Both paging settings are loaded lazily in their getters below, so the device grid and
        /// the record grid keep separate page sizes and positions.
        /// </summary>
        private PagingConfig _PagingInfo;
        private PagingConfig _CalibrationRecordPagingInfo;
        #endregion
        #endregion

        #region 属性区

        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }

        public IDelegateCommand SearchCommand { get; private set; }

        public IDelegateCommand ResetSearchCommand { get; private set; }

        public IDelegateCommand NewCommand { get; private set; }

        public IDelegateCommand CopyCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand ExportCommand { get; private set; }

        public IDelegateCommand BarCodeCommand { get; private set; }

        public IDelegateCommand BuildScheduleCommand { get; private set; }

        public IDelegateCommand OpenTemperatureSensorConversionCommand { get; private set; }

        public IDelegateCommand LabDeviceSelectionChangedCommand { get; private set; }

        public IDelegateCommand RefreshCalibrationCommand { get; private set; }

        public IDelegateCommand NewCalibrationCommand { get; private set; }

        public IDelegateCommand EditCalibrationCommand { get; private set; }

        public IDelegateCommand DoubleEditCalibrationCommnad { get; private set; }

        public IDelegateCommand CopyCalibrationCommand { get; private set; }

        public IDelegateCommand DeleteCalibrationCommand { get; private set; }

        public IDelegateCommand OpenPhotogravurePathCommand { get; private set; }

        public IDelegateCommand AttachmentCommand { get; private set; }

        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        public IDelegateCommand HandleMessageCommand { get; private set; }

        public IDelegateCommand InitializeNameValuesCommand { get; private set; }

        public IDelegateCommand InitializeManufacturerValuesCommand { get; private set; }

        public IDelegateCommand InitializeModelValuesCommand { get; private set; }

        public IDelegateCommand InitializeOwnerValuesCommand { get; private set; }

        public IDelegateCommand InitializeOperatorValuesCommand { get; private set; }

        /// <summary>
        /// 是否允许“编辑”
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // Requires rows on the page and at least one selected device. Example: a page of
                // 20 rows with nothing selected gives false, so Copy, Edit, Delete, Export,
                // schedule building and record refresh stay disabled.
                return LabDeviceList != null && LabDeviceList.Count > 0 && HasSelectedLabDevice;
            }
        }

        /// <summary>
        /// 是否显示引用记录
        /// </summary>
        public bool CanEditCalRecord
        {
            get
            {
                // Depends only on the record grid having rows, not on a record being selected. The
                // record commands read LabDeviceCalibrationRecordSelectedItem, which
                // RefreshNewLabDeviceCalibrationList sets to the first row whenever rows exist.
                return LabDeviceCalibrationRecordList != null && LabDeviceCalibrationRecordList.Count > 0;
            }
        }

        /// <summary>
        /// 是否允许新建记录
        /// </summary>
        public bool CanNewCalRecord
        {
            get
            {
                // A new calibration record can be added only for a focused device whose IsCycleCal
                // compares equal to true.
                return LabDeviceSelectedItem != null && LabDeviceSelectedItem.IsCycleCal == true;
            }
        }

        private bool CanPrintQRCode()
        {
            // Printing needs a label maker instance that reports itself online, plus at least one
            // selected device. BarCode repeats the maker and online checks when it runs.
            return MakerProvider.MakerInstance != null && MakerProvider.MakerInstance.Online() && this.HasSelectedLabDevice;
        }

        /// <summary>
        /// 实验室设备列表
        /// </summary>
        public ObservableCollection<LabDeviceView> LabDeviceList
        {
            get
            {
                return this._LabDeviceList;
            }
            set
            {
                this.SetPropertyValue("LabDeviceList", ref this._LabDeviceList, value);
            }
        }

        /// <summary>
        /// 实验室设备列表选中项
        /// </summary>
        public LabDeviceView LabDeviceSelectedItem
        {
            get
            {
                return this._LabDeviceSelectedItem;
            }
            set
            {
                this.SetPropertyValue("LabDeviceSelectedItem", ref this._LabDeviceSelectedItem, value);
            }
        }

        /// <summary>
        /// 实验室设备列表选中项集合
        /// </summary>
        public ObservableCollection<LabDeviceView> LabDeviceSelectedItems
        {
            get
            {
                return this._LabDeviceSelectedItems;
            }
            set
            {
                this.SetPropertyValue(() => this.LabDeviceSelectedItems, ref this._LabDeviceSelectedItems, value);
            }
        }

        /// <summary>
        /// 判声是否实验室设备选择有选中项。
        /// </summary>
        public bool HasSelectedLabDevice
        {
            get
            {
                // A null collection and an empty collection both count as having no selection.
                return LabDeviceSelectedItems != null && LabDeviceSelectedItems.Count > 0;
            }
        }


        /// <summary>
        /// 历史校准记录列表
        /// </summary>
        public ObservableCollection<LabDeviceCalibrationRecord> LabDeviceCalibrationRecordList
        {
            get
            {
                return this._LabDeviceCalibrationRecordList;
            }
            set
            {
                this.SetPropertyValue("LabDeviceCalibrationRecordList", ref this._LabDeviceCalibrationRecordList, value);
            }
        }

        /// <summary>
        /// 历史校准记录列表选中项
        /// </summary>
        public LabDeviceCalibrationRecord LabDeviceCalibrationRecordSelectedItem
        {
            get
            {
                return this._LabDeviceCalibrationRecordSelectedItem;
            }
            set
            {
                this.SetPropertyValue("LabDeviceCalibrationRecordSelectedItem", ref this._LabDeviceCalibrationRecordSelectedItem, value);
            }
        }

        /// <summary>
        /// 查询抽屉是否打开
        /// </summary>
        public bool OpenSearchFlyout
        {
            get
            {
                return this._OpenSearchFlyout;
            }
            set
            {
                this.SetPropertyValue("OpenSearchFlyout", ref this._OpenSearchFlyout, value);
            }
        }

        /// <summary>
        /// 设备类型列表
        /// </summary>
        public List<DeviceType> DeviceTypeList
        {
            get
            {
                return this._DeviceTypeList;
            }
            set
            {
                this.SetPropertyValue("DeviceTypeList", ref this._DeviceTypeList, value);
            }
        }

        /// <summary>
        /// 设备类型选中项
        /// </summary>
        public DeviceType DeviceTypeSelectedItem
        {
            get
            {
                return this._DeviceTypeSelectedItem;
            }
            set
            {
                this.SetPropertyValue("DeviceTypeSelectedItem", ref this._DeviceTypeSelectedItem, value);
            }
        }

        /// <summary>
        /// 已配置设备列表
        /// </summary>
        public ObservableCollection<ConfigurableDevice> ConfigurableDeviceList
        {
            get
            {
                return this._ConfigurableDeviceList;
            }
            set
            {
                this.SetPropertyValue("ConfigurableDeviceList", ref this._ConfigurableDeviceList, value);
            }
        }

        /// <summary>
        /// 已配置设备列表选中项
        /// </summary>
        public ConfigurableDevice ConfigurableDeviceSelectedItem
        {
            get
            {
                return this._ConfigurableDeviceSelectedItem;
            }
            set
            {
                this.SetPropertyValue("ConfigurableDeviceSelectedItem", ref this._ConfigurableDeviceSelectedItem, value);
            }
        }

        /// <summary>
        /// 设备类别列表
        /// </summary>
        public ObservableCollection<ReferenceCategory> LabDeviceCategoryList
        {
            get
            {
                return this._LabDeviceCategoryList;
            }
            set
            {
                this.SetPropertyValue("LabDeviceCategoryList", ref this._LabDeviceCategoryList, value);
            }
        }

        /// <summary>
        /// 设备类别列表选中项
        /// </summary>
        public ReferenceCategory LabDeviceCategorySelectedItem
        {
            get
            {
                return this._LabDeviceCategorySelectedItem;
            }
            set
            {
                this.SetPropertyValue("LabDeviceCategorySelectedItem", ref this._LabDeviceCategorySelectedItem, value);
            }
        }

        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceNoValue
        {
            get
            {
                return this._DeviceNoValue;
            }
            set
            {
                this.SetPropertyValue("DeviceNoValue", ref this._DeviceNoValue, value);
            }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string NameValue
        {
            get
            {
                return this._NameValue;
            }
            set
            {
                this.SetPropertyValue("NameValue", ref this._NameValue, value);
            }
        }

        public List<string> NameValues
        {
            get
            {
                return this._NameValues;
            }
            set
            {
                this.SetPropertyValue("NameValues", ref this._NameValues, value);
            }
        }

        /// <summary>
        /// 型号
        /// </summary>
        public string ModelValue
        {
            get
            {
                return this._ModelValue;
            }
            set
            {
                this.SetPropertyValue("ModelValue", ref this._ModelValue, value);
            }
        }

        public List<string> ModelValues
        {
            get
            {
                return this._ModelValues;
            }
            set
            {
                this.SetPropertyValue("ModelValues", ref this._ModelValues, value);
            }
        }

        /// <summary>
        /// 制造厂
        /// </summary>
        public string ManufacturerValue
        {
            get
            {
                return this._ManufacturerValue;
            }
            set
            {
                this.SetPropertyValue("ManufacturerValue", ref this._ManufacturerValue, value);
            }
        }

        public List<string> ManufacturerValues
        {
            get
            {
                return this._ManufacturerValues;
            }
            set
            {
                this.SetPropertyValue("ManufacturerValues", ref this._ManufacturerValues, value);
            }
        }

        /// <summary>
        /// 产品序列号
        /// </summary>
        public string FactoryNoValue
        {
            get
            {
                return this._FactoryNoValue;
            }
            set
            {
                this.SetPropertyValue("FactoryNoValue", ref this._FactoryNoValue, value);
            }
        }

        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNoValue
        {
            get
            {
                return this._CertNoValue;
            }
            set
            {
                this.SetPropertyValue("CertNoValue", ref this._CertNoValue, value);
            }
        }

        /// <summary>
        /// 操作员
        /// </summary>
        public string OperatorValue
        {
            get
            {
                return this._OperatorValue;
            }
            set
            {
                this.SetPropertyValue("OperatorValue", ref this._OperatorValue, value);
            }
        }

        public List<string> OperatorValues
        {
            get
            {
                return this._OperatorValues;
            }
            set
            {
                this.SetPropertyValue("OperatorValues", ref this._OperatorValues, value);
            }
        }

        public List<string> DateSelectedList
        {
            get
            {
                return this._DateSelectedList;
            }
            set
            {
                this.SetPropertyValue("DateSelectedList", ref this._DateSelectedList, value);
            }
        }

        public List<string> OwnerValues
        {
            get
            {
                return this._OwnerValues;
            }
            set
            {
                this.SetPropertyValue("OwnerValues", ref this._OwnerValues, value);
            }
        }
        public string OwnerValue
        {
            get
            {
                return this._OwnerValue;
            }
            set
            {
                this.SetPropertyValue(() => this.OwnerValue, ref this._OwnerValue, value);
            }
        }

        public int DateSelectedIndex
        {
            get
            {
                return this._DateSelectedIndex;
            }
            set
            {
                // Index 0 turns the date pickers off and any other index turns them on. Only index
                // 4 sets IsDueDate. Example: choosing index 2 gives DatePickerEnable true and
                // IsDueDate false. Both flags are written before the index itself is stored and
                // announced.
                if (value == 0)
                    DatePickerEnable = false;
                else
                    DatePickerEnable = true;
                if (value == 4)
                    IsDueDate = true;
                else
                    IsDueDate = false;

                this.SetPropertyValue("DateSelectedIndex", ref this._DateSelectedIndex, value);
            }
        }

        public bool DatePickerEnable
        {
            get
            {
                return this._DatePickerEnable;
            }
            set
            {
                this.SetPropertyValue("DatePickerEnable", ref this._DatePickerEnable, value);
            }
        }

        public DateTime DatePickerLow
        {
            get
            {
                return this._DatePickerLow;
            }
            set
            {
                this.SetPropertyValue("DatePickerLow", ref this._DatePickerLow, value);
            }
        }
        
        public DateTime DatePickerTop
        {
            get
            {
                return this._DatePickerTop;
            }
            set
            {
                this.SetPropertyValue("DatePickerTop", ref this._DatePickerTop, value);
            }
        }

        public bool IsOverdue
        {
            get
            {
                return this._IsOverdue;
            }
            set
            {
                this.SetPropertyValue("IsOverdue", ref this._IsOverdue, value);
            }
        }

        public bool IsNullDueDate
        {
            get
            {
                return this._IsNullDueDate;
            }
            set
            {
                this.SetPropertyValue("IsNullDueDate", ref this._IsNullDueDate, value);
            }
        }

        public bool IsDueDate
        {
            get
            {
                return this._IsDueDate;
            }
            set
            {
                this.SetPropertyValue("IsDueDate", ref this._IsDueDate, value);
            }
        }
        
        public List<string> CycleCalList
        {
            get
            {
                return this._CycleCalList;
            }
            set
            {
                this.SetPropertyValue("CycleCalList", ref this._CycleCalList, value);
            }
        }

        public int CycleCalSelectedIndex
        {
            get
            {
                return this._CycleCalSelectedIndex;
            }
            set
            {
                this.SetPropertyValue("CycleCalSelectedIndex", ref this._CycleCalSelectedIndex, value);
            }
        }

        /// <summary>
        /// 实验室设备分类型号列表
        /// </summary>
        public ObservableCollection<TreeViewNode> LabDeviceClassificationNodeList
        {
            get
            {
                return this._LabDeviceClassificationNodeList;
            }
            set
            {
                this.SetPropertyValue("LabDeviceClassificationNodeList", ref this._LabDeviceClassificationNodeList, value);
            }
        }

        /// <summary>
        /// 实验室设备分类型号列表选中项
        /// </summary>
        public TreeViewNode SelectedLabDeviceClassificationNode
        {
            get
            {
                return this._SelectedLabDeviceClassificationNode;
            }
            set
            {
                // The tree query runs only when SetPropertyValue reports a change, so reselecting
                // the current node does not query again. The constructor relies on this setter for
                // the first load of the grid.
                if (this.SetPropertyValue("SelectedLabDeviceClassificationNode", ref this._SelectedLabDeviceClassificationNode, value))
                {                  
                    SearchByTreeviewNode("");
                }
            }
        }

        #region 按钮控制

        public bool IsShowSearch
        {
            get
            {
                return _IsShowSearch;
            }
            set
            {
                SetPropertyValue("IsShowSearch", ref _IsShowSearch, value);
            }
        }

        public bool IsShowNew
        {
            get
            {
                return _IsShowNew;
            }
            set
            {
                SetPropertyValue("IsShowNew", ref _IsShowNew, value);
            }
        }

        public bool IsShowCopy
        {
            get
            {
                return _IsShowCopy;
            }
            set
            {
                SetPropertyValue("IsShowCopy", ref _IsShowCopy, value);
            }
        }

        public bool IsShowEdit
        {
            get
            {
                return _IsShowEdit;
            }
            set
            {
                SetPropertyValue("IsShowEdit", ref _IsShowEdit, value);
            }
        }

        public bool IsShowDelete
        {
            get
            {
                return _IsShowDelete;
            }
            set
            {
                SetPropertyValue("IsShowDelete", ref _IsShowDelete, value);
            }
        }

        public bool IsShowExport
        {
            get
            {
                return _IsShowExport;
            }
            set
            {
                SetPropertyValue("IsShowExport", ref _IsShowExport, value);
            }
        }
        public bool IsShowBarCode
        {
            get
            {
                return _IsShowBarCode;
            }
            set
            {
                SetPropertyValue(() => IsShowBarCode, ref _IsShowBarCode, value);
            }
        }

        public bool IsPrintBarCodeVisible
        {
            get
            {
                return _IsPrintBarCodeVisible;
            }
            set
            {
                SetPropertyValue(() => IsPrintBarCodeVisible, ref _IsPrintBarCodeVisible, value);
            }
        }

        public bool IsShowBuildSchedule
        {
            get
            {
                return _IsShowBuildSchedule;
            }
            set
            {
                SetPropertyValue("IsShowBuildSchedule", ref _IsShowBuildSchedule, value);
            }
        }

        public bool IsShowOpenTemperatureSensorConversion
        {
            get
            {
                return _IsShowOpenTemperatureSensorConversion;
            }
            set
            {
                SetPropertyValue(() => IsShowOpenTemperatureSensorConversion, ref _IsShowOpenTemperatureSensorConversion, value);
            }
        }

        public bool IsShowNewHistory
        {
            get
            {
                return _IsShowNewHistory;
            }
            set
            {
                SetPropertyValue("IsShowNewHistory", ref _IsShowNewHistory, value);
            }
        }

        public bool IsShowEditHistory
        {
            get
            {
                return _IsShowEditHistory;
            }
            set
            {
                SetPropertyValue("IsShowEditHistory", ref _IsShowEditHistory, value);
            }
        }

        public bool IsShowCopyHistory
        {
            get
            {
                return _IsShowCopyHistory;
            }
            set
            {
                SetPropertyValue("IsShowCopyHistory", ref _IsShowCopyHistory, value);
            }
        }

        public bool IsShowDeleteHistory
        {
            get
            {
                return _IsShowDeleteHistory;
            }
            set
            {
                SetPropertyValue("IsShowDeleteHistory", ref _IsShowDeleteHistory, value);
            }
        }

        public bool IsShowPhotogravurePath
        {
            get
            {
                return _IsShowPhotogravurePath;
            }
            set
            {
                SetPropertyValue("IsShowPhotogravurePath", ref _IsShowPhotogravurePath, value);
            }
        }

        public bool IsShowToolbarOfSchedule
        {
            get
            {
                return _IsShowToolbarOfSchedulee;
            }
            set
            {
                SetPropertyValue("IsShowToolbarOfSchedule", ref _IsShowToolbarOfSchedulee, value);
            }
        }

        #endregion

        #region 校准仪

        public bool IsOpenCalibratorMenu
        {
            get
            {
                return _IsOpenCalibratorMenu;
            }
            set
            {
                SetPropertyValue(() => IsOpenCalibratorMenu, ref _IsOpenCalibratorMenu, value);
            }
        }

        /// <summary>
        /// Opens the calibrator drop-down. The four commands below each close it first and then act
        /// on the current selection or navigate away.
        /// </summary>
        public IDelegateCommand OpenCalibratorMenuCommand { get; private set; }

        public IDelegateCommand AddToCalibratorListCommand { get; private set; }
        public IDelegateCommand ManageDownloadListCommand { get; private set; }
        public IDelegateCommand QueryCalibratorDataCommand { get; private set; }
        public IDelegateCommand OpenSendToCalibratorCommand { get; private set; }

        #endregion

        /// <summary>
        /// Raises a change notification on assignment, so a paging control bound to this property
        /// picks up the swap between RefreshCommand and SearchCommand.
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get
            {
                return _PagingRefreshCommand;
            }
            set
            {
                SetPropertyValue(() => this.PagingRefreshCommand, ref _PagingRefreshCommand, value);
            }
        }
        public object PagingRefreshCommandParameter
        {
            get
            {
                return _PagingRefreshCommandParameter;
            }
            set
            {
                SetPropertyValue(() => this.PagingRefreshCommandParameter, ref _PagingRefreshCommandParameter, value);
            }
        }
        public IDelegateCommand CalibrationRecordPagingRefreshCommand
        {
            get
            {
                return _CalibrationRecordPagingRefreshCommand;
            }
            set
            {
                SetPropertyValue(() => this.CalibrationRecordPagingRefreshCommand, ref _CalibrationRecordPagingRefreshCommand, value);
            }
        }
        public PagingConfig PagingInfo
        {
            get
            {
                // The key is generated from this property's own expression. The stored paging
                // settings are looked up on the first read and then cached in the field, and
                // assigning null makes the next read load them again.
                if (this._PagingInfo == null)
                {
                    var key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _PagingInfo;
            }
            set
            {
                SetPropertyValue(() => PagingInfo, ref _PagingInfo, value);
            }
        }
        public PagingConfig CalibrationRecordPagingInfo
        {
            get
            {
                if (this._CalibrationRecordPagingInfo == null)
                {
                    // Same lazy pattern as PagingInfo but with its own key, so the record grid's
                    // paging is stored separately from the device grid's.
                    var key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => CalibrationRecordPagingInfo);
                    _CalibrationRecordPagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _CalibrationRecordPagingInfo;
            }
            set
            {
                SetPropertyValue(() => CalibrationRecordPagingInfo, ref _CalibrationRecordPagingInfo, value);
            }
        }

        #region 数据库管理

        private bool _IsOpenDatabaseMenu;
        private bool _IsShowCreateCalibratorTask;
        private bool _IsShowSynchronizeLabDeviceInfo;
        public bool IsOpenDatabaseMenu
        {
            get
            {
                return _IsOpenDatabaseMenu;
            }
            set
            {
                SetPropertyValue("IsOpenDatabaseMenu", ref _IsOpenDatabaseMenu, value);
            }
        }
        public bool IsShowCreateCalibratorTask
        {
            get
            {
                return _IsShowCreateCalibratorTask;
            }
            set
            {
                SetPropertyValue("IsShowCreateCalibratorTask", ref _IsShowCreateCalibratorTask, value);
            }
        }

        public bool IsXCal
        {
            get
            {
                // Read from the installer profile on every access. It selects the sync source,
                // hides schedule building, and on its own is enough to show the sync command.
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }

        public IDelegateCommand OpenDatabaseMenuCommand { get; private set; }

        public IDelegateCommand ExportSelectedItemsCommand { get; private set; }

        public IDelegateCommand ChooseMergeDBCommand { get; private set; }

        public IDelegateCommand ImportDBCommand { get; private set; }

        public bool IsShowSynchronizeLabDeviceInfo
        {
            get
            {
                return this._IsShowSynchronizeLabDeviceInfo;
            }
            set
            {
                SetPropertyValue(() => IsShowSynchronizeLabDeviceInfo, ref _IsShowSynchronizeLabDeviceInfo, value);
            }
        }
        public IDelegateCommand SynchronizeLabDeviceInfoFromUserPluginCommand { get; private set; }

        #endregion

        #region New Temp UI Prop

        private bool _IsOpenCreateSubMenu;

        public bool IsOpenCreateSubMenu
        {
            get
            {
                return this._IsOpenCreateSubMenu;
            }
            set
            {
                this.SetPropertyValue(() => IsOpenCreateSubMenu, ref this._IsOpenCreateSubMenu, value);
            }
        }

        public DelegateCommand OpenCreateSubMenuCommand
        {
            // Each read of this property creates a new command. The command only flips the
            // submenu's open state.
            get => new DelegateCommand(new Action(() =>
            {
                this.IsOpenCreateSubMenu = !this.IsOpenCreateSubMenu;
            }));
        }

        public DelegateCommand BatchCreateLabDevicesCommand
        {
            // Each read of this property creates a new command. The batch dialog is owned by
            // MyViewWindow.
            get => new DelegateCommand(new Action(() =>
            {
                BatchCreateLabDeviceViewModel viewModel = new BatchCreateLabDeviceViewModel();
                var result = this._uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_BatchCreateLabDevice", viewModel, MyViewWindow);
                // Only an explicit true from the batch dialog reloads the grid with the tree
                // filter. A cancelled or closed dialog leaves the grid as it was.
                if (result != null && result.Value)
                {
                    this.RefreshNewLabDeviceList();
                }
            }
            )
            );
        }

        #endregion
        #endregion

        #region 构造函数

        public LabDeviceViewModel()
        {
            // The imported field is assigned later by MEF, so this assignment only sets the value
            // seen while the constructor itself runs.
            _uiVisualizer = null;

            // 初始化命令
            this.RefreshCommand = new DelegateCommand(RefreshNewLabDeviceList);
            this.OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyoutMethod);
            this.SearchCommand = new DelegateCommand(Search);
            this.ResetSearchCommand = new DelegateCommand(ResetSearch);
            this.NewCommand = new DelegateCommand(NewLabDevice);
            // Copy and Edit need exactly one selected row. Delete, Export and BuildSchedule accept
            // any non-empty selection through CanEdit.
            this.CopyCommand = new DelegateCommand(CopyLabDevice, () => CanEdit && LabDeviceSelectedItems.Count == 1);
            this.EditCommand = new DelegateCommand(EditLabDevice, () => CanEdit && LabDeviceSelectedItems.Count == 1);
            // The double-click handlers take the raw mouse event so they can look at what the
            // pointer is directly over and ignore scroll bars and column headers.
            this.DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditLabDevice);
            this.DeleteCommand = new DelegateCommand(DeleteLabDevice, () => CanEdit);
            this.ExportCommand = new DelegateCommand(Export, () => CanEdit);
            // The can-execute check combines the maker's online state with the device selection.
            this.BarCodeCommand = new DelegateCommand(BarCode, CanPrintQRCode);
            this.BuildScheduleCommand = new DelegateCommand(BuildSchedule, () => CanEdit);
            this.LabDeviceSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(LabDeviceSelectionChanged);
            this.OpenTemperatureSensorConversionCommand = new DelegateCommand(OpenTemperatureSensorConversion);
            // Among the record commands, New checks the focused device's IsCycleCal, while Edit,
            // Copy, Delete, photogravure and attachment check only that the record grid has rows.
            this.RefreshCalibrationCommand = new DelegateCommand(RefreshNewLabDeviceCalibrationList, () => CanEdit);
            this.NewCalibrationCommand = new DelegateCommand(NewLabDeviceCalibrationRecord, () => CanNewCalRecord);
            this.EditCalibrationCommand = new DelegateCommand(EditLabDeviceCalibrationRecord, () => CanEditCalRecord);
            this.CopyCalibrationCommand = new DelegateCommand(CopyLabDeviceCalibrationRecord, () => CanEditCalRecord);
            this.DeleteCalibrationCommand = new DelegateCommand(DeleteLabDeviceCalibrationRecord, () => CanEditCalRecord);
            this.OpenPhotogravurePathCommand = new DelegateCommand(OpenPhotogravurePath, () => CanEditCalRecord);
            this.AttachmentCommand = new DelegateCommand(OpenAttachement, () => CanEditCalRecord);
            this.DoubleEditCalibrationCommnad = new DelegateCommand<MouseButtonEventArgs>(DoubleEditLabDeviceCalibrationRecord);
            this.OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<Object>>(OnSelectedItemChanged);
            OpenCalibratorMenuCommand = new DelegateCommand(OpenCalibratorMenu);
            ManageDownloadListCommand = new DelegateCommand(ManageDownloadList);
            AddToCalibratorListCommand = new DelegateCommand(AddToCalibratorList);
            QueryCalibratorDataCommand = new DelegateCommand(QueryCalibratorData);
            OpenSendToCalibratorCommand = new DelegateCommand(OpenSendToCalibrator);
            OpenDatabaseMenuCommand = new DelegateCommand(OpenDatabaseMenu);
            HandleMessageCommand = new DelegateCommand<MessageBase>(this.HandleMessage);
            ExportSelectedItemsCommand = new DelegateCommand(ExportSelectedItems);
            ChooseMergeDBCommand = new DelegateCommand(ChooseMergeDB);
            ImportDBCommand = new DelegateCommand(ImportDB);
            SynchronizeLabDeviceInfoFromUserPluginCommand = new DelegateCommand(SynchronizeLabDeviceInfoFromUserPlugin);

            InitializeNameValuesCommand = new DelegateCommand(InitializeNameValues);
            InitializeManufacturerValuesCommand = new DelegateCommand(InitializeManufacturerValues);
            InitializeModelValuesCommand = new DelegateCommand(InitializeModelValues);
            InitializeOwnerValuesCommand = new DelegateCommand(InitializeOwnerValues);
            InitializeOperatorValuesCommand = new DelegateCommand(InitializeOperatorValues);

            // The device paging control starts by repeating the tree query, and the record paging
            // control repeats the record refresh. Search later switches the device one to
            // SearchCommand.
            PagingRefreshCommand = RefreshCommand;
            CalibrationRecordPagingRefreshCommand = RefreshCalibrationCommand;
            //初始化
            this.InitializeSearchFlyout();
            LabDeviceClassificationNodeList = LabDeviceClassificationTreeviewNode.GetLabDeviceClassificationNodeList();
            // Selecting the first tree node triggers the first background load through the
            // property setter. The tree must therefore contain at least one node, or indexing at
            // zero throws inside the constructor.
            this.SelectedLabDeviceClassificationNode = this.LabDeviceClassificationNodeList[0];

            // The sync command is shown when the user plugin is enabled with lab device retrieval
            // switched on, or when IsXCal is true. SynchronizeLabDeviceInfoFromUserPlugin chooses
            // its data source from IsXCal in the same way.
            this.IsShowSynchronizeLabDeviceInfo = (Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.Enabled && Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetLabDevice) || IsXCal;
        }

        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<Object> e)
        {
            // A selected item that is not a TreeViewNode becomes null, which still counts as a
            // change and runs the tree query with a null device type list.
            SelectedLabDeviceClassificationNode = e.NewValue as TreeViewNode;
        }

        #endregion

        #region 实验室设备

        /// <summary>
        /// 刷新实验室设备列表
        /// </summary>
        public void RefreshNewLabDeviceList()
        {
            // Reloads through the tree filter with no row to reselect, so the first row is
            // selected. Afterwards the paging control repeats the tree query, even if the flyout
            // search had produced the grid before.
            this.SearchByTreeviewNode("");
        }

        /// <summary>
        /// 刷新实验室设备列表
        /// </summary>
        public void RefreshNewLabDeviceList(string selectedID)
        {
            // This overload runs the flyout search, not the tree query, and reselects the row
            // whose DeviceID equals selectedID when that row is on the returned page.
            Search(selectedID);
        }

        /// <summary>
        /// 初始化查询抽屉控件
        /// </summary>
        public void InitializeSearchFlyout()
        {
            // The outer try reports a failure loading device types or the date list through
            // HandleException, passing false as its second argument. The configured-device query
            // has its own catch, so its failure does not stop the two loads after it.
            try
            {
                //已配置仪器
                try
                {
                    this._SystemConfigurableDeviceList = DeviceDAO.GetEnableDevices();
                }
                catch (Exception)
                {
                    this._SystemConfigurableDeviceList = new ObservableCollection<ConfigurableDevice>();
                }
                //设备类型
                this.DeviceTypeList = DeviceType.GetAvailableTypes();
                //时间
                this.DateSelectedList = DateTypeHelper.GetDateTypeForLab();
            }
            catch (Exception exeption)
            {
                ExceptionHelper.HandleException(exeption, false);
            }
        }

        private void InitializeNameValues()
        {
            // Loaded at most once: after a non-null result, later runs of the command do nothing.
            // The query takes distinct device names of rows whose IsDelete is not true, so a null
            // IsDelete counts as not deleted, and sorts them.
            if (this.NameValues == null)
            {
                var parameters = new List<SelectParameterInfo<string>>();
                var nameValues = new SelectParameterInfo<string>((ctx) => ctx.LabDeviceViews
                    .Where(t => t.IsDelete != true)
                    .Select(t => t.DeviceName).Distinct().OrderBy(t => t));
                parameters.Add(nameValues);
                // The list is passed by ref to the DAO, which runs the queued query. Its rows are
                // then read back from the query object's Result.
                SearchParameterDAO.GetSearchParameters(ref parameters);
                this.NameValues = nameValues.Result;
            }
        }

        private void InitializeManufacturerValues()
        {
            // Same one-time load as the name suggestions, but over the Manufacturer column. A null
            // result leaves the property null, so the next run of the command tries again.
            if (this.ManufacturerValues == null)
            {
                var parameters = new List<SelectParameterInfo<string>>();
                var manufacturerValues = new SelectParameterInfo<string>((ctx) => ctx.LabDeviceViews
                    .Where(t => t.IsDelete != true)
                    .Select(t => t.Manufacturer).Distinct().OrderBy(t => t));
                parameters.Add(manufacturerValues);
                SearchParameterDAO.GetSearchParameters(ref parameters);
                this.ManufacturerValues = manufacturerValues.Result;
            }
        }

        private void InitializeModelValues()
        {
            // Same one-time load over the Model column, with the same IsDelete rule and
            // alphabetical order.
            if (this.ModelValues == null)
            {
                var parameters = new List<SelectParameterInfo<string>>();
                var modelValues = new SelectParameterInfo<string>((ctx) => ctx.LabDeviceViews
                    .Where(t => t.IsDelete != true)
                    .Select(t => t.Model).Distinct().OrderBy(t => t));
                parameters.Add(modelValues);
                SearchParameterDAO.GetSearchParameters(ref parameters);
                this.ModelValues = modelValues.Result;
            }
        }

        private void InitializeOwnerValues()
        {
            // Owner suggestions come from the Reserve2 column. Search passes OwnerValue as its
            // last argument, and label printing writes the same column into the Customer field.
            if (this.OwnerValues == null)
            {
                var parameters = new List<SelectParameterInfo<string>>();
                var ownerValues = new SelectParameterInfo<string>((ctx) => ctx.LabDeviceViews
                    .Where(t => t.IsDelete != true)
                    .Select(t => t.Reserve2).Distinct().OrderBy(t => t));
                parameters.Add(ownerValues);
                SearchParameterDAO.GetSearchParameters(ref parameters);
                this.OwnerValues = ownerValues.Result;
            }
        }

        private void InitializeOperatorValues()
        {
            // Same one-time load over the Operator column.
            if (this.OperatorValues == null)
            {
                var parameters = new List<SelectParameterInfo<string>>();
                var operatorValues = new SelectParameterInfo<string>((ctx) => ctx.LabDeviceViews
                    .Where(t => t.IsDelete != true)
                    .Select(t => t.Operator).Distinct().OrderBy(t => t));
                parameters.Add(operatorValues);
                SearchParameterDAO.GetSearchParameters(ref parameters);
                this.OperatorValues = operatorValues.Result;
            }
        }

        /// <summary>
        /// 开启抽屉查询控件
        /// </summary>
        public void OpenSearchFlyoutMethod()
        {
            // Toggles the flyout. The category list is reloaded only when this toggle opens the
            // flyout, never when it closes it.
            OpenSearchFlyout = !OpenSearchFlyout;

            //无论什么情况下，抽屉打开都进行种类过滤项的重新获取
            if (OpenSearchFlyout)
            {
                // The previous selection and list are captured first, because the reload below
                // replaces the collection and the old check states are needed to restore the
                // user's choices.
                ReferenceCategory labDeviceCategory = LabDeviceCategorySelectedItem;
                ObservableCollection<ReferenceCategory> labDeviceCategoryListTemp = LabDeviceCategoryList;
                try
                {
                    LabDeviceCategoryList = ReferenceCategoryDAO.GetData();
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e);
                    // When the reload fails, the list becomes empty, so the loop below does
                    // nothing and no selection or check state survives.
                    LabDeviceCategoryList = new ObservableCollection<ReferenceCategory>();
                }
                //设备类别列表重新刷新后，进行选中操作的保持
                for (int i = 0; i < LabDeviceCategoryList.Count; i++)
                {
                    // Matching is by NewCategoryID because the reloaded entries are new objects.
                    // Example: if the category with ID C2 was selected and checked before, its
                    // reloaded entry becomes the selection and is checked again. A category added
                    // since the last opening starts unchecked.
                    if (labDeviceCategory != null && LabDeviceCategoryList[i].NewCategoryID == labDeviceCategory.NewCategoryID)
                        LabDeviceCategorySelectedItem = LabDeviceCategoryList[i];
                    //选过的历史记录，从历史记录中进行查找，找到就进行复选
                    var temp = labDeviceCategoryListTemp.FirstOrDefault(t => t.NewCategoryID == LabDeviceCategoryList[i].NewCategoryID);
                    // Only a true check state is copied across. Entries that come back already
                    // checked stay checked, since this loop never unchecks anything.
                    if (temp != null && temp.IsCurrentCategoryChecked)
                        LabDeviceCategoryList[i].IsCurrentCategoryChecked = true;
                }
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void Search()
        {
            // Runs the flyout search with no row to reselect, so the first row of the result
            // becomes selected.
            Search("");
        }

        /// <summary>
        /// 根据树视图节点进行查询
        /// </summary>
        public void SearchByTreeviewNode(string selectedID)
        {
            // Each call starts its own background thread. The caller returns immediately, and the
            // grid is filled when the thread finishes.
            var thread = new Thread(() =>
            {
                try
                {
                    // Busy flag for the view. The finally block clears it even when the query
                    // throws.
                    IsWaittingStatus = true;

                    List<int> deviceTypeIDList = null;
                    // The tree filter is built as follows. A classification node gives the IDs of
                    // all its device types, a device type node gives that single ID, and a null or
                    // other node leaves the list null. Example: a classification holding types 3
                    // and 7 gives [3, 7].
                    if (SelectedLabDeviceClassificationNode != null)
                    {
                        if (SelectedLabDeviceClassificationNode is LabDeviceClassificationTreeviewNode)
                        {
                            deviceTypeIDList = new List<int>((SelectedLabDeviceClassificationNode.DataContext as LabDeviceClassification).DeviceTypes.Select(t => t.ID));
                        }
                        else if (SelectedLabDeviceClassificationNode is LabDeviceTypeTreeviewNode)
                        {
                            deviceTypeIDList = new List<int>() { (SelectedLabDeviceClassificationNode.DataContext as DeviceType).ID };
                        }
                    }
                    // Assigned on the worker thread. The selection below is set through the
                    // dispatcher instead.
                    LabDeviceList = LabDeviceViewDAO.GetDataByCondition(this.PagingInfo, deviceTypeIDList);
                    LabDeviceView selected = null;
                    if (!string.IsNullOrEmpty(selectedID))
                    {
                        // Stays null when selectedID is empty or the row is not on the returned
                        // page. In that case the first row is selected.
                        selected = LabDeviceList.FirstOrDefault(t => t.DeviceID == selectedID);
                    }
                    // An empty or null result clears the selection. Otherwise the matching row, or
                    // failing that the first row, becomes LabDeviceSelectedItem.
                    DispatcherInvoke(new Action(() =>
                {
                    if (LabDeviceList == null || LabDeviceList.Count == 0)
                        this.LabDeviceSelectedItem = null;
                    else
                        this.LabDeviceSelectedItem = selected == null ? LabDeviceList[0] : selected;
                }));
                    // After a query the multi-selection holds at most this one row. It reads
                    // LabDeviceSelectedItem as the dispatcher call above left it.
                    this.LabDeviceSelectedItems = LabDeviceSelectedItem == null ? new ObservableCollection<LabDeviceView>() : new ObservableCollection<LabDeviceView>() { LabDeviceSelectedItem };
                }
                catch (Exception ex)
                {
                    // Errors are passed to HandleException on the UI thread, not on the worker.
                    DispatcherInvoke(new Action(() =>
                    {
                        ExceptionHelper.HandleException(ex);
                    }));
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            // A background thread does not keep the process alive on exit. The language helper
            // applies its culture settings to the thread before it starts.
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
            // Set on the calling thread right after the worker starts, before the query has
            // finished, so a page change during loading repeats the tree query.
            this.PagingRefreshCommand = this.RefreshCommand;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="selectedID">查询成功后需要被选中的行代表的ID</param>
        public void Search(string selectedID)
        {
            var thread = new Thread(() =>
            {
                try
                {
                    IsWaittingStatus = true;

                    // Every flyout field goes to the paged query. The upper date bound is the
                    // start of the day after DatePickerTop. Example: Low at day D 10:15 and Top at
                    // day D+2 08:00 pass D 00:00 and D+3 00:00.
                    LabDeviceList = LabDeviceViewDAO.GetDataByCondition(this.PagingInfo,
                        DateSelectedIndex, DeviceTypeSelectedItem, ConfigurableDeviceSelectedItem,
                        DeviceNoValue, NameValue, FactoryNoValue,
                        ManufacturerValue, ModelValue, CertNoValue, OperatorValue,
                        DatePickerLow.Date, DatePickerTop.Date.AddDays(1).Date, IsOverdue, IsNullDueDate, CycleCalSelectedIndex,OwnerValue);

                    // Category filtering runs after the paged query, on the rows that query
                    // returned, using the checked entries of LabDeviceCategoryList.
                    LabDeviceList = LabDeviceViewDAO.FilterByLabDeviceCategory(LabDeviceList, LabDeviceCategoryList);

                    LabDeviceView labDevice = null;
                    if (!string.IsNullOrEmpty(selectedID))
                    {
                        // Reselects by DeviceID when one is given. An ID that is not on this page
                        // falls back to the first row.
                        labDevice = LabDeviceList.FirstOrDefault(t => t.DeviceID == selectedID);
                    }
                    DispatcherInvoke(new Action(() =>
                    {
                        if (LabDeviceList == null || LabDeviceList.Count == 0)
                            this.LabDeviceSelectedItem = null;
                        else
                            this.LabDeviceSelectedItem = labDevice == null ? LabDeviceList[0] : labDevice;
                    }));
                    // As in the tree query, the multi-selection is reset to the single focused row
                    // or to an empty collection.
                    this.LabDeviceSelectedItems = LabDeviceSelectedItem == null ? new ObservableCollection<LabDeviceView>() : new ObservableCollection<LabDeviceView>() { LabDeviceSelectedItem };
                }
                catch (Exception ex)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        ExceptionHelper.HandleException(ex);
                    }));
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
            // Switches paging to SearchCommand, so page changes repeat the flyout query.
            // SearchCommand calls Search() with no ID, so the first row of each page is selected.
            this.PagingRefreshCommand = this.SearchCommand;
        }

        /// <summary>
        /// 切换设备类别选中项的勾选状态
        /// </summary>
        public void SearchCategoryChange()
        {
            // Toggles the check mark of the highlighted category. It does nothing when no category
            // is highlighted.
            if (LabDeviceCategorySelectedItem != null)
                LabDeviceCategorySelectedItem.IsCurrentCategoryChecked = !LabDeviceCategorySelectedItem.IsCurrentCategoryChecked;
        }

        /// <summary>
        /// 重置查询
        /// </summary>
        public void ResetSearch()
        {
            // The chained assignment sets all eight text filters to empty. OwnerValue starts as
            // null but is empty after the first reset.
            OperatorValue = CertNoValue = ModelValue = ManufacturerValue = FactoryNoValue = NameValue = DeviceNoValue = OwnerValue = string.Empty;
            DeviceTypeSelectedItem = null;
            ConfigurableDeviceSelectedItem = null;
            // Index 0 is the blank entry of CycleCalList.
            CycleCalSelectedIndex = 0;
            for (int i = 0; i < LabDeviceCategoryList.Count; i++)
            {
                LabDeviceCategoryList[i].IsCurrentCategoryChecked = false;
            }
            // Through its setter, index 0 also disables the date pickers and clears IsDueDate.
            // Resetting does not run a search, so the grid keeps its last results.
            DateSelectedIndex = 0;
            DatePickerLow = DatePickerTop = System.DateTime.Now;
            IsOverdue = IsNullDueDate = false;
        }

        /// <summary>
        /// 新建实验室设备
        /// </summary>
        private void NewLabDevice()
        {
            try
            {
                // A fresh entity with IsDelete false is handed to the device dialog.
                LabDevice newLabDevice = new LabDevice()
                {
                    IsDelete = false,
                };
                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(newLabDevice);

                // Preselects the dialog's device type from the tree. A classification node gives
                // its first type, or null if it has none. A device type node gives that type. Any
                // other selection leaves the dialog's default.
                if (SelectedLabDeviceClassificationNode != null)
                {
                    if (SelectedLabDeviceClassificationNode is LabDeviceClassificationTreeviewNode)
                    {
                        viewModel.SelectedDeviceType = (SelectedLabDeviceClassificationNode.DataContext as LabDeviceClassification).DeviceTypes.FirstOrDefault();
                    }
                    else if (SelectedLabDeviceClassificationNode is LabDeviceTypeTreeviewNode)
                    {
                        viewModel.SelectedDeviceType = SelectedLabDeviceClassificationNode.DataContext as DeviceType;
                    }
                }

                // The dialog is modal and returns a nullable result. Only true counts as saved.
                var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel);

                if (result != null && result.Value)
                {
                    // Reloads with the tree filter and reselects the new device. The log entry is
                    // written as soon as the reload thread has started, not after it finishes.
                    SearchByTreeviewNode(viewModel.NewLabDevice.DeviceID);
                    //日志
                    LabDeviceSystemLogHelper.AddSystemLog(viewModel.NewLabDevice, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), "MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", "");
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 复制新建留着记录
        /// </summary>
        private void CopyLabDevice()
        {
            // Returns without any message when the copy permission flag is off, even if the
            // command itself is enabled.
            if (!IsShowCopy) return;
            try
            {
                //从数据库重新获取，因为列表中LabDeviceSelectedItem不包含关联对象。
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceID(LabDeviceSelectedItem.DeviceID);
                // The device may have been deleted since the grid loaded. In that case the user is
                // told and the grid is reloaded instead of opening the dialog.
                if (labDevice == null)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEDMESSAGE");
                    RefreshNewLabDeviceList();
                    return;
                }
                // DeviceID is cleared so the copy does not carry the source device's ID. Every
                // other value loaded from the database goes into the dialog unchanged.
                labDevice.DeviceID = string.Empty;

                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(labDevice);

                var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel);

                if (result != null && result.Value)
                {
                    // Reselects whatever DeviceID the dialog left on NewLabDevice after saving the
                    // copy.
                    SearchByTreeviewNode(viewModel.NewLabDevice.DeviceID);
                    //日志
                    LabDeviceSystemLogHelper.AddSystemLog(viewModel.NewLabDevice, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), "MODULE_SYSTEM_SYSTEMLOG_COPYRECORD", "");
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 编辑实验室设备
        /// </summary>
        private void EditLabDevice()
        {
            // Returns without a message when the edit permission flag is off. The double-click
            // path reaches this check as well.
            if (!IsShowEdit) return;
            try
            {
                //从数据库重新获取，因为列表中LabDeviceSelectedItem不包含关联对象。
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceID(LabDeviceSelectedItem.DeviceID);
                // Handles a device deleted elsewhere the same way as copy does: a message, then a
                // reload.
                if (labDevice == null)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEDMESSAGE");
                    RefreshNewLabDeviceList();
                    return;
                }
                // The dialog edits the entity reloaded from the database, not the grid row, so
                // related objects the grid view lacks are available to it.
                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(labDevice);

                var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel);

                if (result != null && result.Value)
                {
                    SearchByTreeviewNode(viewModel.NewLabDevice.DeviceID);
                    //日志
                    LabDeviceSystemLogHelper.AddSystemLog(viewModel.NewLabDevice, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), "MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", "");
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 双击编辑
        /// </summary>
        public void DoubleEditLabDevice(MouseButtonEventArgs e)
        {
            // Returns without marking the event handled when IsShowNew is false. EditLabDevice
            // applies its own IsShowEdit check afterwards.
            if (!IsShowNew) return;
            // A double click landing directly on a scroll viewer or a column header is marked
            // handled and ignored, so it does not open the edit dialog.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (CanEdit)
            {
                // Edits the focused row only, whatever else is selected.
                this.EditLabDevice();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 删除实验室设备
        /// </summary>
        private void DeleteLabDevice()
        {
            try
            {
                // Any answer other than Yes cancels the delete.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;
                string names = "";
                foreach (LabDeviceView labView in LabDeviceSelectedItems)
                {
                    names = names + "[" + labView.DeviceNo + "]  ";
                }
                // The grid is reloaded and the deletion logged only when the DAO reports success.
                // A false result shows nothing here.
                if (LabDeviceDAO.Delete(LabDeviceSelectedItems))
                {
                    RefreshNewLabDeviceList();
                    LabDeviceSystemLogHelper.AddSystemLog(LabDeviceSelectedItems, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), "MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", "");
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        public void Export()
        {
            try
            {
                // A WinForms dialog is used. Its result is ignored, but cancelling leaves FileName
                // empty, and that ends the export below.
                SaveFileDialog savefile = new SaveFileDialog();

                savefile.Filter = "Execl files (*.xls)|*.xls";
                savefile.ShowDialog();

                if (savefile.FileName == "") return;
                // The workbook starts from the Reference.xls template rather than an empty book.
                string templateFile = ModuleBase.Cal2FileSystem.Instance.CombineTemplateFilePath(false, "Reference", "Reference.xls");
                //新建Excel表
                ExcelBuilderAdapter excelBuilderAdapter = new ExcelBuilderAdapter();
                excelBuilderAdapter.InitializeWorkbook(templateFile);

                //将数据放入表中
                DataTable data = new DataTable("Reference");

                // The header order fixes the column order. GetData adds 16 values per row by
                // position in this same order, so the two lists must change together.
                string[] titles = new string[] { ID_Excel, DeviceType_Excel, DeviceCategory_Excel, DeviceNo_Excel, Name_Excel, FactoryNo_Excel, Manufacture_Excel, Model_Excel, IsCalibrationCycle_Excel, CalibrationCycle_Excel, CertNo_Excel, CalDate_Excel, DueDate_Excel, CreateDate_Excel, UpdateDate_Excel, Operator_Excel };
                foreach (var t in titles)
                {
                    // A title already present is not added again. Each row from GetData still has
                    // 16 values, so the localized titles need to stay distinct.
                    if (!data.Columns.Contains(t)) data.Columns.Add(new DataColumn(t, typeof(string)));
                }

                // Exports LabDeviceList, the current page, whichever rows are selected.
                GetData(data);

                // Headers go into row 0 of the ReferenceData sheet and data starts at row 1.
                excelBuilderAdapter.SetNoStyleTitleValue(0, titles, "ReferenceData");
                excelBuilderAdapter.SetCellValue(data, 1, titles, "ReferenceData");
                // 保存文件
                excelBuilderAdapter.WriteToFile(savefile.FileName);

                if (File.Exists(savefile.FileName))
                {
                    // Opens the written file with its shell association, and only when the file
                    // exists.
                    Process.Start(savefile.FileName);
                }
                // The log records the whole exported page.
                LabDeviceSystemLogHelper.AddSystemLog(LabDeviceList, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), "LANG_MODULE_CERTIFICATE_EXPORTRECORD", "");
            }
            catch (System.Exception exception)
            {
                // Export errors are logged and shown as a plain message with the exception text,
                // instead of going through HandleException.
                Cal2Logger.Instance.Exception(exception);
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), exception.Message);
            }
        }

        /// <summary>
        /// 获取数据表格数据
        /// </summary>
        private void GetData(DataTable data)
        {
            string deviceType = string.Empty;
            foreach (LabDeviceView labDeviceView in LabDeviceList)
            {
                // A device without a device type exports an empty type name.
                if (labDeviceView.DeviceType == null)
                    deviceType = "";
                else
                    deviceType = labDeviceView.DeviceType.Name;
                // Values are given in header order, with SequenceNumber filling the ID column.
                // Missing calibration or due dates become null cells, and present ones use the
                // current culture's short date format.
                data.Rows.Add(labDeviceView.SequenceNumber, deviceType, labDeviceView.ManageCategoryName,
                    labDeviceView.DeviceNo, labDeviceView.DeviceName, labDeviceView.FactoryNo,
                    labDeviceView.Manufacturer, labDeviceView.Model, labDeviceView.IsCycleCal, labDeviceView.CalIntervalDateStr, labDeviceView.CertNo,
                    labDeviceView.CalDate.HasValue ? labDeviceView.CalDate.Value.ToShortDateString() : null,
                    labDeviceView.DueDate.HasValue ? labDeviceView.DueDate.Value.ToShortDateString() : null,
                    labDeviceView.CreateDate, labDeviceView.UpdateDate, labDeviceView.Operator);
            }
        }

        /// <summary>
        /// 手动建立实验室设备检定/校准计划
        /// </summary>
        public void BuildSchedule()
        {
            try
            {
                // The dialog receives both the whole page and the selection. Its result is not
                // used and the grid is not reloaded afterwards.
                var vm = new LabDeviceBuildScheduleViewModel(LabDeviceList, LabDeviceSelectedItems) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_BUILDSCHEDULE") };

                var result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_LabDeviceBuildScheduleView", vm);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 打开微型环境温度转换工具
        /// </summary>
        private void OpenTemperatureSensorConversion()
        {
            try
            {
                // The focused device is reloaded to reach its technical indicators.
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceID(LabDeviceSelectedItem.DeviceID);
                if (labDevice == null)
                {
                    ACalMessageBox.ShowInfo("LANG_MODULE_UUT_DELETEDMESSAGE");
                    RefreshNewLabDeviceList();
                    return;
                }
                Cal2.MetrologyBase.Temperatures.TSensorTechnicalIndicator indicator = labDevice.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                // A device without a temperature sensor indicator ends the method silently.
                if (indicator == null)
                {
                    return;
                }
                ProcessStartInfo info = new ProcessStartInfo();
                // The tool is started from the embedded tools folder, minimised, with arguments
                // built by the indicator. This method does not wait for the tool to exit.
                info.FileName = ModuleBase.Cal2FileSystem.Instance.EmbedToolsPath + "TemperatureSensorConversion\\Program\\TemperatureSensorConversion.exe"; //执行的目标文件
                info.Arguments = indicator.CreateTemperatureSensorConversionArguments();    //参数
                info.WindowStyle = ProcessWindowStyle.Minimized;
                Process.Start(info);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion
        #region 保存选中的labDevice

        private void LabDeviceSelectionChanged(SelectionChangedEventArgs e)
        {
            // Copies the grid's SelectedItems into a new collection, so the view model owns its
            // list rather than the grid's live one. Example: ctrl-clicking three rows gives three
            // items, which enables Delete but disables Copy and Edit.
            ObservableCollection<LabDeviceView> selectedItems = new ObservableCollection<LabDeviceView>();
            for (int i = 0; i < (e.Source as System.Windows.Controls.DataGrid).SelectedItems.Count; i++)
            {
                selectedItems.Add((LabDeviceView)(e.Source as System.Windows.Controls.DataGrid).SelectedItems[i]);
            }
            LabDeviceSelectedItems = selectedItems;
            // The record grid follows LabDeviceSelectedItem, the bound focused row, not the
            // multi-selection. It is reloaded on every selection change.
            RefreshNewLabDeviceCalibrationList();

            // The temperature tool is offered only when the focused device's type equals
            // DeviceType.TemperatureSensor. The flag is not tied to any permission.
            IsShowOpenTemperatureSensorConversion = LabDeviceSelectedItem != null && LabDeviceSelectedItem.DeviceType == DeviceType.TemperatureSensor;
        }

        #endregion

        #region 实验室设备校准证书

        /// <summary>
        /// 刷新仪器记录表
        /// </summary>
        private void RefreshNewLabDeviceCalibrationList()
        {
            try
            {
                // Cleared first, so a null focus or a failed query leaves an empty grid instead of
                // the previous device's records.
                LabDeviceCalibrationRecordList = new ObservableCollection<LabDeviceCalibrationRecord>();
                if (LabDeviceSelectedItem != null)
                {
                    // Uses the record paging settings. The first record is selected so that edit,
                    // copy and delete have a target.
                    LabDeviceCalibrationRecordList = LabDeviceCalibrationRecordDAO.GetLabDeviceIDCalibrationRecord(CalibrationRecordPagingInfo, LabDeviceSelectedItem.DeviceID);
                    if (LabDeviceCalibrationRecordList != null && LabDeviceCalibrationRecordList.Count > 0) LabDeviceCalibrationRecordSelectedItem = LabDeviceCalibrationRecordList[0];
                }
            }
            catch (Exception e)
            {
                // Failures here are only logged. No message is shown and the grid stays empty.
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// 新建仪器记录表
        /// </summary>
        private void NewLabDeviceCalibrationRecord()
        {
            try
            {
                if (LabDeviceSelectedItem != null)
                {
                    // The new record is pre-linked to the focused device and marked not deleted
                    // before the dialog sees it.
                    LabDeviceCalibrationRecord newLabDeviceCalibrationRecord = new LabDeviceCalibrationRecord()
                    {
                        IsDelete = false,
                        LabDeviceID = LabDeviceSelectedItem.DeviceID,
                    };
                    NewLabCalibrationRecordViewModel viewModel = new NewLabCalibrationRecordViewModel(newLabDeviceCalibrationRecord);

                    var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewLabCalibrationRecordView", viewModel);

                    if (result != null && result.Value)
                    {
                        // The log entry brackets the CertNo that the dialog left on the record
                        // object.
                        RefreshNewLabDeviceCalibrationList();
                        //日志
                        LabDeviceSystemLogHelper.AddSystemLog(LabDeviceSelectedItem, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE") + "--" + LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_CALIBRATIONRECORDHISTORY"), "MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", "[" + newLabDeviceCalibrationRecord.CertNo + "]");
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 编辑仪器记录表
        /// </summary>
        private void EditLabDeviceCalibrationRecord()
        {
            try
            {
                //从数据库重新获取，因为列表中LabDeviceSelectedItem不包含关联对象。
                LabDeviceCalibrationRecord labDeviceCalibrationRecord = LabDeviceCalibrationRecordDAO.GetCalRecordIDCalibrationRecord(LabDeviceCalibrationRecordSelectedItem.CalibrationID);
                // The record is reloaded from the database by CalibrationID, and that copy, not
                // the grid row, is edited.
                NewLabCalibrationRecordViewModel viewModel = new NewLabCalibrationRecordViewModel(labDeviceCalibrationRecord);

                var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewLabCalibrationRecordView", viewModel);

                if (result != null && result.Value)
                {
                    // On save, the record grid is reloaded and the edit logged with the reloaded
                    // record's CertNo.
                    RefreshNewLabDeviceCalibrationList();
                    LabDeviceSystemLogHelper.AddSystemLog(LabDeviceSelectedItem, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE") + "--" + LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_CALIBRATIONRECORDHISTORY"), "MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", "[" + labDeviceCalibrationRecord.CertNo + "]");
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 双击编辑记录表
        /// </summary>
        public void DoubleEditLabDeviceCalibrationRecord(MouseButtonEventArgs e)
        {
            // Uses the same scroll bar and header filter as the device grid, then edits only when
            // the record grid has rows. No permission flag is checked on this path.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (LabDeviceCalibrationRecordList != null && LabDeviceCalibrationRecordList.Count > 0)
            {
                this.EditLabDeviceCalibrationRecord();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 复制记录表
        /// </summary>
        private void CopyLabDeviceCalibrationRecord()
        {
            try
            {
                if (LabDeviceSelectedItem != null)
                {
                    // The copy is a fresh record for the focused device. It carries over the
                    // traceability institution and standard, both uncertainty values, the STD
                    // traceability fields, the public standard certificate number and the remark.
                    // CertNo, dates and the record ID are left to the dialog.
                    LabDeviceCalibrationRecord newLabDeviceCalibrationRecord = new LabDeviceCalibrationRecord()
                    {
                        IsDelete = false,
                        LabDeviceID = LabDeviceSelectedItem.DeviceID,
                    };
                    newLabDeviceCalibrationRecord.TraceabilityInstitution = LabDeviceCalibrationRecordSelectedItem.TraceabilityInstitution;
                    newLabDeviceCalibrationRecord.TraceabilityStandard = LabDeviceCalibrationRecordSelectedItem.TraceabilityStandard;
                    newLabDeviceCalibrationRecord.Uncertainty = LabDeviceCalibrationRecordSelectedItem.Uncertainty;
                    newLabDeviceCalibrationRecord.ExtendUncertainty = LabDeviceCalibrationRecordSelectedItem.ExtendUncertainty;
                    newLabDeviceCalibrationRecord.STDTraceabilityInstitution = LabDeviceCalibrationRecordSelectedItem.STDTraceabilityInstitution;
                    newLabDeviceCalibrationRecord.STDTraceabilityStandard = LabDeviceCalibrationRecordSelectedItem.STDTraceabilityStandard;
                    newLabDeviceCalibrationRecord.SocialPubSTDCertNo = LabDeviceCalibrationRecordSelectedItem.SocialPubSTDCertNo;
                    newLabDeviceCalibrationRecord.Remark = LabDeviceCalibrationRecordSelectedItem.Remark;
                    NewLabCalibrationRecordViewModel viewModel = new NewLabCalibrationRecordViewModel(newLabDeviceCalibrationRecord);

                    var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewLabCalibrationRecordView", viewModel);

                    if (result != null && result.Value)
                    {
                        RefreshNewLabDeviceCalibrationList();
                        //日志
                        LabDeviceSystemLogHelper.AddSystemLog(LabDeviceSelectedItem, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE") + "--" + LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_CALIBRATIONRECORDHISTORY"), "MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", "[" + newLabDeviceCalibrationRecord.CertNo + "]");
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 删除记录表
        /// </summary>
        private void DeleteLabDeviceCalibrationRecord()
        {
            try
            {
                // Any answer other than Yes cancels the delete.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;
                // CertNo is captured before deleting so the log entry can still name the record.
                string name = LabDeviceCalibrationRecordSelectedItem.CertNo;
                // Deletes by CalibrationID. The grid reload and the log entry happen only on
                // success.
                if (LabDeviceCalibrationRecordDAO.Delete(LabDeviceCalibrationRecordSelectedItem.CalibrationID))
                {
                    RefreshNewLabDeviceCalibrationList();
                    LabDeviceSystemLogHelper.AddSystemLog(LabDeviceSelectedItem, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE") + "--" + LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_CALIBRATIONRECORDHISTORY"), "MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", "[" + name + "]");
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// 打开仪器记录表存储目录
        /// </summary>
        private void OpenPhotogravurePath()
        {
            try
            {
                
                // Opens the stored path through the shell. Any exception, including a null or
                // missing path, is swallowed without a message.
                System.Diagnostics.Process.Start(LabDeviceCalibrationRecordSelectedItem.PhotogravureDataPath);
            }
            catch { }
        }

        /// <summary>
        /// 打开附件窗体
        /// </summary>
        private void OpenAttachement()
        {
            // Sets the shared attachment type before the attachment view model is built. The value
            // stays on the global instance until something else changes it.
            Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.AttType = "Reference";
            var attatchvm = new AttachmentViewModel(LabDeviceCalibrationRecordSelectedItem.CalibrationID);
            var result = this._uiVisualizer.ShowDialog("Cal2UI_Modules_Attachment_AttachmentView", attatchvm);
            // Logged whatever the attachment dialog returns.
            LabDeviceSystemLogHelper.AddSystemLog(LabDeviceSelectedItem, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), "LANG_MODULE_ACCESSORYMANAGER", "");
        }

        #endregion
        #region 权限

        /// <summary>
        /// Maps each permission key to a visibility flag. The four history record buttons reuse the
        /// Edit permission, photogravure also needs the network version, barcode also needs the
        /// product's barcode switch, and schedule building is hidden under IsXCal.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowSearch = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Search");
            IsShowNew = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_New");
            IsShowCopy = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Copy");
            IsShowEdit = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Edit");
            IsShowDelete = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Delete");
            IsShowExport = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Export");
            IsShowBarCode = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_BarCode") && ACalProductInfo.EnableBarcodeFunction;
            // The print button needs a valid maker type as well as barcode visibility.
            // ScannerTypeSetting recomputes the same rule when maker settings change.
            IsPrintBarCodeVisible = MakerProvider.MakerInstance.MakerType.IsValid() ? IsShowBarCode : false;
            IsShowBuildSchedule = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_BuildSchedule") && !IsXCal;
            IsShowNewHistory = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Edit");
            IsShowEditHistory = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Edit");
            IsShowCopyHistory = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Edit");
            IsShowDeleteHistory = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Edit");
            IsShowPhotogravurePath = App.HasAuthority("Auth_MODULE_LABPROFILES_LABDEVICE_Edit") && ACalProductInfo.IsACalNetworkVersion;
            // The schedule toolbar follows the schedule button, so both share the permission and
            // the IsXCal exclusion.
            IsShowToolbarOfSchedule = IsShowBuildSchedule;
            // Calibrator tasks need their own permission and UUTTypeHelper reporting
            // classification 200.
            IsShowCreateCalibratorTask = App.HasAuthority("Auth_MODULE_MYTASKS_CALIBRATORTASK") && UUTTypeHelper.IsContainClassification(200);
        }

        #endregion
        #region 新增功能

        public void BarCode()
        {
            // Leaves without a message when there is no maker or the maker is offline.
            if (MakerProvider.MakerInstance.Maker == null)
                return;
            if (!MakerProvider.MakerInstance.Online())
                return;

            // DataType is written to the shared maker instance before anything else, because its
            // TypeID is used below in the barcode prefix.
            MakerProvider.MakerInstance.DataType = ScannerDataType.LaBDevice;
            BarCodePrintData printData = new BarCodePrintData();
            // For the ACalLabelPlus maker type, the job becomes a LabelPrintJob with one
            // CertificateExcelInfo per device loaded from the database. Other maker types use the
            // plain print data created above.
            if (MakerProvider.MakerInstance.MakerType==MakerType.ACalLabelPlus)
            {
                LabelPrintJob<CertificateExcelInfo> data = new LabelPrintJob<CertificateExcelInfo>();
                var objs = LabDeviceDAO.GetLabDeviceByLabDeviceViewCollection(LabDeviceSelectedItems);
                // Select is deferred, so the CertificateExcelInfo objects are built only when the
                // printer enumerates LabelDataSources.
                data.LabelDataSources = objs.Select(d =>
                {
                    CertificateExcelInfo s = new CertificateExcelInfo(d);
                    return s;
                });
                printData = data;
            }
            // The common fields are set on whichever object printData now refers to.
            printData.DataType = ScannerDataType.LaBDevice;
            printData.MakerType = MakerProvider.MakerInstance.MakerType;
            printData.BarcodeData = new List<Dictionary<string, string>>();

            foreach (var labinfo in LabDeviceSelectedItems)
            {
                var labInfoDic = new Dictionary<string, string>();

                // Barcode content depends on the maker's LabDeviceDataType. GUID gives DeviceID,
                // LabDeviceNo gives DeviceNo, and FactoryNo gives FactoryNo.
                var numberBarCode = GetNumberString(labinfo, MakerProvider.MakerInstance.LabDeviceDataType);
                // Unless simple content is enabled, the number is prefixed with two type IDs.
                // Example: type IDs A and B with DeviceNo LD-7 give A/B/LD-7.
                if (!MakerProvider.MakerInstance.IsSimpleQRContentLabDevice)
                {
                    numberBarCode = string.Format("{0}/{1}/{2}",
                        MakerProvider.MakerInstance.DataType.TypeID, MakerProvider.MakerInstance.LabDeviceDataType.TypeID,
                        numberBarCode);
                }
                labInfoDic.Add("BarcodeData", numberBarCode);
                // The readable text under the code is chosen separately through LabDeviceTextType,
                // so the barcode and the text can show different numbers.
                var numberText = GetNumberString(labinfo, MakerProvider.MakerInstance.LabDeviceTextType);
                labInfoDic.Add("TextData", numberText);
                

                #region MakerProvider 20200621 离线打印扫描枪打印二维码
                

                string s = string.Empty;
                // The remaining entries fill named label fields from the device row. Missing dates
                // become empty strings, and Dictionary.Add throws if two field names are equal.
                labInfoDic.Add(QrCodeLabelField.ID.FieldName, labinfo.DeviceID);
                labInfoDic.Add(QrCodeLabelField.CertNo.FieldName, labinfo.CertNo);
                labInfoDic.Add(QrCodeLabelField.FactoryNo.FieldName, labinfo.DeviceNo);
                labInfoDic.Add(QrCodeLabelField.SampleNo.FieldName, labinfo.FactoryNo);
                labInfoDic.Add(QrCodeLabelField.DUTName.FieldName, labinfo.DeviceName);

                labInfoDic.Add(QrCodeLabelField.Model.FieldName, labinfo.Model);
                labInfoDic.Add(QrCodeLabelField.Customer.FieldName, labinfo.Reserve2);

                labInfoDic.Add(QrCodeLabelField.Manufacturer.FieldName, labinfo.Manufacturer);
                s = (labinfo.CalDate != null) ? labinfo.CalDate.Value.ToShortDateString() : string.Empty;
                labInfoDic.Add(QrCodeLabelField.CalDate.FieldName, s);
                s = (labinfo.DueDate != null) ? labinfo.DueDate.Value.ToShortDateString() : string.Empty;
                labInfoDic.Add(QrCodeLabelField.DueDate.FieldName, s);
                labInfoDic.Add(QrCodeLabelField.Notes.FieldName, labinfo.Remark);

                #endregion

                printData.BarcodeData.Add(labInfoDic);
            }

            // A single print call carries one dictionary per selected device.
            MakerProvider.MakerInstance.Maker.Print(printData);
        }

        private string GetNumberString(LabDeviceView labDeviceView, LabDeviceQRType labDeviceQRType)
        {
            string numberString = string.Empty;
            // An unmatched type returns an empty string, which then becomes the barcode content or
            // the part after the prefix.
            if (labDeviceQRType == LabDeviceQRType.GUID)
                numberString = labDeviceView.DeviceID;
            else if
                (labDeviceQRType == LabDeviceQRType.LabDeviceNo)
                numberString = labDeviceView.DeviceNo;
            else if
                (labDeviceQRType == LabDeviceQRType.FactoryNo)
                numberString = labDeviceView.FactoryNo;
            return numberString;
        }

        /// <summary>
        /// Receives maker settings messages on this channel. The message argument is not read; the
        /// state comes from MakerProvider.
        /// </summary>
        [MessageMediatorTarget("MODULE_MAKERSETTINGS")]
        public void ScannerTypeSetting(MakerTypeMessage makerTypeMsg)
        {
            if (MakerProvider.MakerInstance.MakerType.IsValid())
            {
                IsPrintBarCodeVisible = IsShowBarCode;
            }
            else
            {
                IsPrintBarCodeVisible = false;
            }
        }
        #endregion
        #region 新增功能校准仪
        #region menu
        private void OpenCalibratorMenu()
        {
            // Only opens the menu. Each calibrator action closes it again.
            IsOpenCalibratorMenu = true;
        }
        #endregion

        #region 校准仪方法
        private void ManageDownloadList()
        {
            IsOpenCalibratorMenu = false;
            QuickModuleNavigator nav = new QuickModuleNavigator();
            // Navigates to the calibrator module with ScanCalibrator set and this module named as
            // the source. QueryCalibratorData sends the same message with IsUpload added.
            nav.NavigateToCalibrator(new CalibratorModuleMessage() { ScanCalibrator = true, SourceModuleID = "Module_Class_LabManagement" });
        }

        private void QueryCalibratorData()
        {
            IsOpenCalibratorMenu = false;
            QuickModuleNavigator nav = new QuickModuleNavigator();
            nav.NavigateToCalibrator(new CalibratorModuleMessage() { ScanCalibrator = true, IsUpload = true, SourceModuleID = "Module_Class_LabManagement" });
        }

        private void AddToCalibratorList()
        {
            IsOpenCalibratorMenu = false;
            try
            {
                // An empty or null selection does nothing. Only EntityException is caught, so
                // other exceptions propagate to the command.
                if (LabDeviceSelectedItems == null || LabDeviceSelectedItems.Count == 0) return;
                // The result of updating the queue is not acted on, and no message is shown either
                // way.
                if (MyCalibratorReferencesDAO.UpdateQueues(LabDeviceSelectedItems))
                {
                }
            }
            catch (System.Data.Entity.Core.EntityException ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void OpenSendToCalibrator()
        {
            // The selection is copied to a list before the send dialog opens, so later selection
            // changes do not reach it.
            List<LabDeviceView> labdevices=LabDeviceSelectedItems.ToList();
            SendLabDeviceToCalibratorViewModel ermodel = new SendLabDeviceToCalibratorViewModel(null, labdevices);
            // The callback lets the send dialog open the same device editor and learn whether the
            // device was saved. It returns true only when the editor returns true.
            ermodel.EditLabDeviceAction = (LabDevice labDevice) =>
            {
                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(labDevice);
                var result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel);
                return result != null && result.Value;
            };
            _uiVisualizer.ShowDialog("Cal2UI_Settings_TaskManagement_SendLabDeviceToCalibratorView", ermodel);
        }
        #endregion
        #endregion 新增功能校准仪

        #region 数据库管理
        private void OpenDatabaseMenu()
        {
            // Toggles the database drop-down.
            IsOpenDatabaseMenu = !IsOpenDatabaseMenu;
        }

        private void ExportSelectedItems()
        {
            // Exporting to a new file requires at least one selected device.
            if (LabDeviceSelectedItems == null || LabDeviceSelectedItems.Count == 0)
                return;

            SaveFileDialog savefile = new SaveFileDialog();
            savefile.Filter = "ACal Database File| *.aedf";
            

            // Only OK continues; any other dialog result ends the method.
            if (savefile.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            var targetPath = savefile.FileName;
            // The target starts as a copy of the factory database and overwrites any existing
            // file. Its read-only attribute is then removed so it can be written, and the file is
            // upgraded by scripts.
            File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, targetPath, true);
            FileSysHelper.RemoveFileReadOnly(targetPath);
            if (!ACalStandaloneDbService.UpdateDatabaseFile(targetPath))
            {
                // On upgrade failure the message is shown and the copied file stays on disk.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                return;
            }

            // The connection string for the new file is handed to ArchiveCalibrationData, which
            // writes the selected devices, their categories and their records into it.
            string connectStr = Cal2Context.GetStandaloneConnectionString(targetPath);
            if (this.ArchiveCalibrationData(connectStr, LabDeviceSelectedItems.ToList()))
            {
                LabDeviceSystemLogHelper.AddSystemLog(LabDeviceSelectedItems, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"),
                    "LANG_SQLITEDB_EXPORT_DATAFILE");
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
            }
            else
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
            }
        }

        private void ChooseMergeDB()
        {
            DBManagerViewModel dbManagerViewModel = new DBManagerViewModel(true, true);
            // The database manager dialog is owned by MyViewWindow. Only a true result continues.
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", dbManagerViewModel, MyViewWindow);

            if (result == null || !result.Value) return;
            DBModelInstance dbInstance = dbManagerViewModel.SelectedDB;
            // The path is the chosen database's folder plus the standalone database file name. A
            // missing file ends the method without a message.
            string path = Path.Combine(dbInstance.Path, ModuleBase.Cal2FileSystem.Instance.StandaloneDbFileName);

            if (!File.Exists(path))
            {
                return;
            }
            else if(!ACalStandaloneDbService.UpdateDatabaseFile(path))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                return;
            }

            string connectStr = Cal2Context.GetStandaloneConnectionString(path);
            // There is no selection check here. An empty selection makes ArchiveCalibrationData
            // return false, which is shown as an export error.
            if (this.ArchiveCalibrationData(connectStr, LabDeviceSelectedItems.ToList()))
            {
                LabDeviceSystemLogHelper.AddSystemLog(LabDeviceSelectedItems, LanguageHelper.Instance.GetString("MODULE_LABPROFILES_LABDEVICE"), 
                    "LANG_SQLITEDB_EXPORT_DATABASE");
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
            }
            else
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
            }
        }

        private void ImportDB()
        {
            // Import is handed entirely to the sync tool, with this module's ID, the owner window
            // and the file filter.
            ACalDataSyncTool.MigrateByACalModuleIDAndShowProgressView(ModuleInfo.ModuleID, MyViewWindow, "ACal Data File|*.aedf");
        }

        /// <summary>
        /// Copies the given devices, their categories and all their calibration records from the
        /// local database into the database at targetDbConnectString. Rows are inserted or updated
        /// by key, one page at a time, inside one transaction that is committed after the last
        /// page. Returns true only after that commit.
        /// </summary>
        public bool ArchiveCalibrationData(string targetDbConnectString, List<LabDeviceView> labDeviceViewList, ProgressValue value = null)
        {
            // An empty or null list returns false, which both callers show as an export error.
            if (labDeviceViewList == null || labDeviceViewList.Count == 0)
            {
                return false;
            }

            int pageSize = 1000;
            // Above 1000 devices with no progress object, the work is routed through a progress
            // dialog that is given this method as a delegate. Calls with a non-null value skip
            // this branch and do the work, so 1000 or fewer devices are processed directly on the
            // calling thread.
            if (labDeviceViewList.Count > pageSize && value == null)
            {
                bool? result = null;
                DispatcherInvoke(new Action(() =>
                {
                    ExportProgressShowViewModel<LabDeviceView> exportVM = new ExportProgressShowViewModel<LabDeviceView>(
                    targetDbConnectString, labDeviceViewList, ArchiveCalibrationData);
                    result = ServiceLocator.Instance.Resolve<IUIVisualizer>()
                        .ShowDialog("Cal2UI_SoftwareBusiness_ProgressShowView", exportVM, MyViewWindow);
                }));
                // The result is read after DispatcherInvoke returns. Null or false both give
                // false.
                return result != null && (bool)result;
            }
            try
            {
                // i is a one-based page number. Example: page 2 covers items 1001 to 2000 through
                // Skip(1000).Take(1000).
                int i = 1; int total = labDeviceViewList.Count;
                int pageCount = ACalDataSyncTool.GetPageCount(total, pageSize);
                // The target context is created with the standalone connection name, and its
                // connection string is replaced before BeginTransaction opens the connection.
                // Reversing those steps would run against the named database.
                using (Cal2Context targetContext = new Cal2Context("ACalStandalone"))
                {
                    using (Cal2Context localContext = Cal2Context.CreateInstance(false))
                    {
                        targetContext.Database.Connection.ConnectionString = targetDbConnectString;
                        using (var transaction = targetContext.Database.BeginTransaction())
                        {
                            try
                            {
                                do
                                {
                                    List<LabDevice> labDeviceList = new List<LabDevice>();
                                    List<ReferenceCategory> categoryList = new List<ReferenceCategory>();
                                    List<LabDeviceCalibrationRecord> recordList = new List<LabDeviceCalibrationRecord>();
                                    // Paging runs over the in-memory list, not the database.
                                    List<LabDeviceView> pageItems = labDeviceViewList.Skip((i - 1) * pageSize).Take(pageSize).ToList();
                                    for (int j = 0; j < pageItems.Count; j++)
                                    {
                                        string id = pageItems[j].DeviceID;
                                        // AsNoTracking keeps the loaded entities out of the local
                                        // context, so the target context can take them over.
                                        var labDevice = localContext.LabDevices.Where(t => t.DeviceID.Equals(id)).AsNoTracking().FirstOrDefault();
                                        if (labDevice == null)
                                        {
                                            // A device missing locally ends the whole export with
                                            // false. The transaction is disposed without Commit,
                                            // so pages saved earlier are not kept.
                                            return false;
                                        }
                                        else
                                        {
                                            labDeviceList.Add(labDevice);
                                        }

                                        string categoryId = pageItems[j].NewCategoryID;
                                        // A category missing locally is skipped rather than
                                        // treated as an error.
                                        var category = localContext.ReferenceCategories.Where(t => t.NewCategoryID.Equals(categoryId)).AsNoTracking().FirstOrDefault();
                                        if (category != null)
                                        {
                                            categoryList.Add(category);
                                        }

                                        // There is no IsDelete filter, so every stored record of
                                        // the device is copied, including deleted ones.
                                        var tmp = localContext.LabDeviceCalibrationRecord.Where(t => t.LabDeviceID.Equals(id)).AsNoTracking().ToList();
                                        if (tmp != null)
                                        {
                                            recordList.AddRange(tmp);
                                        }
                                        if (value != null)
                                        {
                                            value.TotalValue = total;
                                            // Example: item j = 4 on page 2 reports GoneValue 1005
                                            // out of the total.
                                            value.GoneValue = (i - 1) * pageSize + j + 1;
                                        }
                                    }

                                    for (int j = 0; j < labDeviceList.Count; j++)
                                    {
                                        // Existence is checked with a Count query against the
                                        // target database, so rows added to the context earlier in
                                        // this page but not yet saved are not seen.
                                        string id = labDeviceList[j].DeviceID;
                                        // Any row with the same DeviceID, deleted or not, counts as
                                        // existing and is updated in place. Any other case goes to
                                        // Add.
                                        if (targetContext.Set<LabDevice>().Count(t => t.DeviceID == id) > 0)
                                        {
                                            //存在相同的数据，则直接更新
                                            //当前记录已被标识为删除的，应该是在复制数据库的时候发生了改变，因为这张表现在还可能存在被删除的记录
                                            targetContext.Update(labDeviceList[j].DeviceID, labDeviceList[j]);
                                        }
                                        else
                                        {
                                            //不存在，则直接插入新纪录
                                            targetContext.Set<LabDevice>().Add(labDeviceList[j]);
                                        }
                                    }

                                    for (int j = 0; j < categoryList.Count; j++)
                                    {
                                        string id = categoryList[j].NewCategoryID;
                                        // Categories are upserted by NewCategoryID in the same way
                                        // as devices.
                                        if (targetContext.Set<ReferenceCategory>().Count(t => t.NewCategoryID == id) > 0)
                                        {
                                            //存在相同的数据，则直接更新
                                            //当前记录已被标识为删除的，应该是在复制数据库的时候发生了改变，因为这张表现在还可能存在被删除的记录
                                            targetContext.Update(categoryList[j].NewCategoryID, categoryList[j]);
                                        }
                                        else
                                        {
                                            //不存在，则直接插入新纪录
                                            targetContext.Set<ReferenceCategory>().Add(categoryList[j]);
                                        }
                                    }

                                    for (int j = 0; j < recordList.Count; j++)
                                    {
                                        string id = recordList[j].CalibrationID;
                                        // Calibration records are upserted by CalibrationID.
                                        if (targetContext.Set<LabDeviceCalibrationRecord>().Count(t => t.CalibrationID == id) > 0)
                                        {
                                            //存在相同的数据，则直接更新
                                            //当前记录已被标识为删除的，应该是在复制数据库的时候发生了改变，因为这张表现在还可能存在被删除的记录
                                            targetContext.Update(recordList[j].CalibrationID, recordList[j]);
                                        }
                                        else
                                        {
                                            //不存在，则直接插入新纪录
                                            targetContext.Set<LabDeviceCalibrationRecord>().Add(recordList[j]);
                                        }
                                    }

                                    // Each page is saved inside the open transaction, and the
                                    // count is not used. The do-while runs its body at least once,
                                    // then advances to the next page up to pageCount.
                                    var count = targetContext.SaveChanges();

                                } while (++i <= pageCount);
                                // Committed only after every page has been saved.
                                transaction.Commit();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                // Any failure while paging or saving rolls back every page, is
                                // logged, and returns false.
                                transaction.Rollback();
                                Cal2Logger.Instance.Exception(ex);
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers creating the contexts and setting up the connection. It
                // falls through to false.
                Cal2Logger.Instance.Exception(ex);
            }
            return false;
        }
        #endregion

        #region 同步计量器具至云端数据

        private void SynchronizeLabDeviceInfoFromUserPlugin()
        {
            // Runs on its own background thread with the busy flag set, like the searches.
            var thread = new Thread(() =>
            {
                try
                {
                    IsWaittingStatus = true;

                    bool success = false;
                    if (this.IsXCal)
                    {
                        // The IsXCal branch makes one request for page 1 with PageSize 1000 and
                        // requests no further pages. A status other than OK leaves success false.
                        var param = new MimeZo.Services.Param_Lims_GetMeteringStandardInstruments();
                        param.PageNum = 1;
                        param.PageSize = 1000; 
                        var api = MimeZo.Dto.Account.LimsPlatform.Default.LimsApiService;
                        var result = api.GetMeteringStandardInstruments(param);
                        if (result.Status == MimeZo.Services.LimsResultStatus.OK)
                        {
                            var standardInstrument = result.ACalLabDeviceInfos.Select(i => i.StandardInstrument).ToList();

                            // The StandardInstrument of each returned entry is converted to lab
                            // devices and written through UpdateFromPlatform, whose result becomes
                            // success.
                            var labdevice = ReferenceDtoConverter.GetLabDeviceList(standardInstrument);
                            success = LabDeviceDAO.UpdateFromPlatform(labdevice);
                        }
                    }
                    else
                    {
                        // Otherwise the plugin is queried with a default condition. A null
                        // response leaves success false.
                        BrasaVo.Common.Models.ACalLabDeviceQueryCondition condition =
                            new BrasaVo.Common.Models.ACalLabDeviceQueryCondition();
                        var responseMsg = UserPluginHelper.GetLabDevice(condition);
                        if (null != responseMsg) success = Cal2.UserPlugin.SearchLabDeviceResponseMsg.SaveLabDevice(responseMsg, false);
                    }
                    

                    if (success)
                    {
                        // On success the grid is reloaded with the tree filter before the message
                        // is shown, both on the UI thread.
                        DispatcherInvoke(new Action(() =>
                        {
                            //刷新列表
                            RefreshNewLabDeviceList();
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_LABDEVICE_SYNCHRONIZELABDEVICESUCCESS"));
                        }));
                    }
                    else
                    {
                        // Failure is reported on the UI thread with a generic error message,
                        // whichever branch ran.
                        DispatcherInvoke(new Action(() =>
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_LABDEVICE_SYNCHRONIZELABDEVICEFAILED"));
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are handled on the UI thread, and the finally block clears the
                    // busy flag either way.
                    DispatcherInvoke(new Action(() =>
                    {
                        ExceptionHelper.HandleException(ex);
                    }));
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            // The thread is set up like the search threads: background, with the language helper's
            // culture applied before it starts.
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }
        #endregion
    }
}
