/*
 * Runs a WPF screen that lists lab device reminders and, for the selected reminder, the lab
 * devices that match it. Toolbar commands create, edit, delete and export reminders and assign
 * schedules, and each is shown only when the user holds the matching authority. Refresh loads the
 * reminder list on a background thread and picks the selected reminder. Filter, which the reminder
 * selection-changed command invokes, then loads one page of matching devices through PagingInfo,
 * but only when that reminder is open. After a dialog or DAO call succeeds, Add, Edit and Delete
 * call Refresh with the ID to highlight and write a system log entry, and Export fills an .xls
 * template from the selected reminder and the loaded device page.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Cal2.Device.Base;
using FrameworkACalMessageBox = Cal2.Wpf.ModuleBase.ACalMessageBox;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Threading;
using CalroLix;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.CommonResx;
using System.Windows;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    using NPOIValue = Cal2.SpreadSheet.CertificateTemplate.NPOIValue;
    /// <summary>
    /// 实验室提醒管理界面的ViewModel
    /// </summary>
    [ExportViewModel("Cal2LabDeviceModuleReminderViewModel")]
    public class LabDeviceReminderViewModel : ModuleViewModel
    {
        #region 按钮控制
        /// <summary>
        /// Backing field for IsShowNew. Like the other IsShow flags in this region, it is assigned
        /// only in SetAuthoritys, from the user's authorities.
        /// </summary>
        private bool _IsShowNew;
        /// <summary>
        /// 控制‘新建’按钮是否显示
        /// </summary>
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value); }
        }

        /// <summary>
        /// Edit checks IsShowEdit before it does anything. DoubleEditCommand has no can-execute
        /// predicate, so this check is what keeps a double-click from opening the editor for a user
        /// without edit authority.
        /// </summary>
        private bool _IsShowEdit;
        /// <summary>
        /// 控制‘编辑’按钮是否显示
        /// </summary>
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value); }
        }

        /// <summary>
        /// Shows or hides the Delete button. DeleteCommand is still also gated by CanEdit.
        /// </summary>
        private bool _IsShowDelete;
        /// <summary>
        /// 控制‘删除’按钮是否显示
        /// </summary>
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value); }
        }

        /// <summary>
        /// Shows or hides the filter button, which toggles the filter flyout.
        /// </summary>
        private bool _IsShowFilter;
        /// <summary>
        /// 控制‘查询’按钮是否显示
        /// </summary>
        public bool IsShowFilter
        {
            get { return _IsShowFilter; }
            set { SetPropertyValue(ref _IsShowFilter, value); }
        }

        /// <summary>
        /// Read by SetAuthoritys to set IsShowToolbarOfSchedule as well, so the two flags always
        /// match after authorities are applied.
        /// </summary>
        private bool _IsShowBuildSchedule;
        /// <summary>
        /// 控制‘分配计划’按钮是否显示
        /// </summary>
        public bool IsShowBuildSchedule
        {
            get { return _IsShowBuildSchedule; }
            set { SetPropertyValue(ref _IsShowBuildSchedule, value); }
        }

        private bool _IsShowExport;
        /// <summary>
        /// 控制‘导出’按钮是否显示
        /// </summary>       
        public bool IsShowExport
        {
            get { return _IsShowExport; }
            set { SetPropertyValue(ref _IsShowExport, value); }
        }
        /// <summary>
        /// The field keeps its doubled-letter name. Its only writer here is SetAuthoritys, which
        /// copies IsShowBuildSchedule into it.
        /// </summary>
        private bool _IsShowToolbarOfSchedulee;
        /// <summary>
        /// 控制‘分配界面工具栏’是否显示
        /// </summary>
        public bool IsShowToolbarOfSchedule
        {
            get { return _IsShowToolbarOfSchedulee; }
            set { SetPropertyValue(ref _IsShowToolbarOfSchedulee, value); }
        }
        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        public LabDeviceReminderViewModel()
        {
            // Refresh has two overloads. The command uses the parameterless one, which keeps the
            // reminder that is currently selected.
            RefreshCommand = new DelegateCommand(Refresh);
            // Opening the flyout and editing, deleting and exporting are enabled only while
            // CanEdit holds, that is, while at least one reminder is loaded.
            OpenFilterFlyoutCommand = new DelegateCommand(OpenFilterFlyoutMethod, () => CanEdit);
            FilterCommand = new DelegateCommand(Filter);
            ResetFilterCommand = new DelegateCommand(ResetFilter);
            AddCommand = new DelegateCommand(Add);
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            // The command receives the mouse event args so DoubleEdit can look at which element
            // was under the pointer.
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanEdit);
            ExportCommand = new DelegateCommand(Export, () => CanEdit);
            // Building a schedule needs at least one loaded device, not just a reminder.
            BulidScheduleCommand = new DelegateCommand(BulidSchedule, () => CanEditInstrument);
            InstrumentSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(InstrumentSelectionChanged);
            // Changing the reminder selection re-runs Filter with no device ID, so the device list
            // always follows the selected reminder and highlights its first device.
            ReminderSelectionChangedCommand = new DelegateCommand(Filter);
            // The paging control's reload goes through FilterCommand, so changing page re-queries
            // devices for the same reminder with the new PagingInfo.
            PagingRefreshCommand = FilterCommand;

            // Both drop-down sources are loaded once, at construction, and are not reloaded by
            // Refresh.
            DeviceTypeList = DeviceType.GetAvailableTypes();
            DateSelectedList = DateTypeHelper.GetDateTypeForLab();
            // The first load passes an empty ID, so the first reminder in the list ends up
            // selected when there is one.
            Refresh("");
        }

        #region 按钮命令
        /// <summary>
        /// 刷新
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }
        /// <summary>
        /// 启用/关闭高级查询界面
        /// </summary>
        public IDelegateCommand OpenFilterFlyoutCommand { get; private set; }

        /// <summary>
        /// 查询
        /// </summary>
        public IDelegateCommand FilterCommand { get; private set; }
        /// <summary>
        /// 重置查询条件
        /// </summary>
        public IDelegateCommand ResetFilterCommand { get; private set; }

        /// <summary>
        /// 新添加提醒
        /// </summary>
        public IDelegateCommand AddCommand { get; private set; }
        /// <summary>
        /// 编辑
        /// </summary>
        public IDelegateCommand EditCommand { get; private set; }
        /// <summary>
        /// 双击编辑
        /// </summary>
        public IDelegateCommand DoubleEditCommand { get; private set; }
        /// <summary>
        /// 删除
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }
        /// <summary>
        /// 导出
        /// </summary>
        public IDelegateCommand ExportCommand { get; private set; }
        /// <summary>
        /// 分配计划
        /// </summary>
        public IDelegateCommand BulidScheduleCommand { get; private set; }

        /// <summary>
        /// 选中项变更
        /// </summary>
        public IDelegateCommand InstrumentSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 提醒选中项变更
        /// </summary>
        public IDelegateCommand ReminderSelectionChangedCommand { get; private set; }
        #endregion

        /// <summary>
        /// True only when the reminder list exists and holds at least one item. This is the
        /// can-execute test for four commands.
        /// </summary>
        public bool CanEdit { get { return LabDeviceReminderList != null && LabDeviceReminderList.Count > 0; } }
        /// <summary>
        /// True only when the device page for the selected reminder exists and is non-empty. It is
        /// null whenever the reminder is closed.
        /// </summary>
        public bool CanEditInstrument { get { return LabDeviceInstrumentList != null && LabDeviceInstrumentList.Count > 0; } }
        #region 属性

        #region 第一次加载页面，糯数据加载
        /// <summary>
        /// MEF composition fills this field after the constructor has run. The constructor
        /// therefore does not use it, and only Add, Edit and BulidSchedule open dialogs through it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Refresh replaces this whole collection, up to three times per load, rather than changing
        /// its items in place.
        /// </summary>
        private ObservableCollection<Reminder> _LabDeviceReminderList = new ObservableCollection<Reminder>();
        public ObservableCollection<Reminder> LabDeviceReminderList
        {
            get { return _LabDeviceReminderList; }
            set { SetPropertyValue(ref _LabDeviceReminderList, value); }
        }

        /// <summary>
        /// The central selection. Filter, Edit, Delete and Export all read it, and Refresh() uses
        /// its NewReminderID to reselect the same reminder after a reload.
        /// </summary>
        private Reminder _LabDeviceReminderSelectedItem;
        public Reminder LabDeviceReminderSelectedItem
        {
            get { return _LabDeviceReminderSelectedItem; }
            set { SetPropertyValue(ref _LabDeviceReminderSelectedItem, value); }
        }


        /// <summary>
        /// Holds one page of devices for the selected reminder. It is null when no reminder is
        /// selected or the selected one has IsOpen false or null.
        /// </summary>
        private ObservableCollection<LabDeviceView> _LabDeviceInstrumentList;
        public ObservableCollection<LabDeviceView> LabDeviceInstrumentList
        {
            get { return _LabDeviceInstrumentList; }
            set { SetPropertyValue(ref _LabDeviceInstrumentList, value); }
        }


        /// <summary>
        /// Set by Filter to the requested device, or else to the first one, or to null when the
        /// page is empty.
        /// </summary>
        private LabDeviceView _LabDeviceInstrumnetSelectedItem;
        public LabDeviceView LabDeviceInstrumentSelectedItem
        {
            get { return _LabDeviceInstrumnetSelectedItem; }
            set { SetPropertyValue(ref _LabDeviceInstrumnetSelectedItem, value); }
        }

        /// <summary>
        /// The multi-selection handed to the build-schedule dialog. InstrumentSelectionChanged
        /// rebuilds it from the grid, and Filter resets it to the single selected device.
        /// </summary>
        private ObservableCollection<LabDeviceView> _LabDeviceInstrumnetSelectedItems;

        /// <summary>
        /// Unlike the other properties, its setter assigns the field directly without going through
        /// SetPropertyValue.
        /// </summary>
        public ObservableCollection<LabDeviceView> LabDeviceInstrumentSelectedItems
        {
            get { return _LabDeviceInstrumnetSelectedItems; }
            set { _LabDeviceInstrumnetSelectedItems = value; }
        }

        /// <summary>
        /// OpenFilterFlyoutMethod toggles this flag, and HandleMessage forces it to false on
        /// navigation.
        /// </summary>
        private bool _OpenFilterFlyout;
        /// <summary>
        /// 是否打开高级查询界面
        /// </summary>
        public bool OpenFilterFlyout
        {
            get { return _OpenFilterFlyout; }
            set { SetPropertyValue(ref _OpenFilterFlyout, value); }
        }


        #region 筛选内容
        /// <summary>
        /// Filled once in the constructor from DeviceType.GetAvailableTypes.
        /// </summary>
        private List<DeviceType> _DeviceTypeList;
        public List<DeviceType> DeviceTypeList
        {
            get { return _DeviceTypeList; }
            set { SetPropertyValue(ref _DeviceTypeList, value); }
        }
        private DeviceType _DeviceTypeSelectedItem;
        public DeviceType DeviceTypeSelectedItem
        {
            get { return _DeviceTypeSelectedItem; }
            set
            {
                // Stores the new type first and then rebuilds ConfigurableDeviceList. It keeps
                // only the system devices whose DeviceType.ID equals the chosen type's ID and
                // preselects the first of them. For example, if the system devices have type IDs
                // 1, 2 and 1 and type 1 is chosen, the list holds the first and third devices, and
                // the first is selected.
                SetPropertyValue(ref _DeviceTypeSelectedItem, value);
                // Clearing the existing collection removes the old entries in place. The null
                // branch below replaces the collection with a new empty one.
                ConfigurableDeviceList.Clear();
                if (DeviceTypeSelectedItem != null)
                {
                    // Reads _SystemConfigurableDeviceList, which only Refresh fills, so it relies
                    // on a Refresh having completed.
                    for (int i = 0; i < _SystemConfigurableDeviceList.Count; i++)
                    {
                        if (_SystemConfigurableDeviceList[i].DeviceType.ID == DeviceTypeSelectedItem.ID)
                        {
                            ConfigurableDeviceList.Add(_SystemConfigurableDeviceList[i]);
                        }
                    }
                }
                else
                    ConfigurableDeviceList = new ObservableCollection<ConfigurableDevice>();

                // When no device matches, ConfigurableDeviceSelectedItem keeps its previous value.
                // ResetFilter clears it explicitly right after clearing the type.
                if (ConfigurableDeviceList.Count > 0)
                    ConfigurableDeviceSelectedItem = ConfigurableDeviceList[0];
            }
        }

        /// <summary>
        /// All enabled devices from DeviceDAO.GetEnableDevices, reloaded on every Refresh. The
        /// per-type list above is cut from it.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SystemConfigurableDeviceList;

        /// <summary>
        /// The devices of the chosen type only, rebuilt by the DeviceTypeSelectedItem setter.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _ConfigurableDeviceList = new ObservableCollection<ConfigurableDevice>();
        public ObservableCollection<ConfigurableDevice> ConfigurableDeviceList
        {
            get { return _ConfigurableDeviceList; }
            set { SetPropertyValue(ref _ConfigurableDeviceList, value); }
        }

        private ConfigurableDevice _ConfigurableDeviceSelectedItem;
        public ConfigurableDevice ConfigurableDeviceSelectedItem
        {
            get { return _ConfigurableDeviceSelectedItem; }
            set { SetPropertyValue(ref _ConfigurableDeviceSelectedItem, value); }
        }

        /// <summary>
        /// Reloaded from ReferenceCategoryDAO each time the flyout opens. The chosen categories are
        /// marked by each item's IsCurrentCategoryChecked flag rather than by a separate selection
        /// list.
        /// </summary>
        private ObservableCollection<ReferenceCategory> _LabDeviceCategoryList = new ObservableCollection<ReferenceCategory>();
        public ObservableCollection<ReferenceCategory> LabDeviceCategoryList
        {
            get { return _LabDeviceCategoryList; }
            set { SetPropertyValue(ref _LabDeviceCategoryList, value); }
        }

        /// <summary>
        /// The highlighted category in the flyout. SearchCategoryChange flips its checked flag, and
        /// the flyout reload restores it by NewCategoryID.
        /// </summary>
        private ReferenceCategory _LabDeviceCategorySelectedItem;
        public ReferenceCategory LabDeviceCategorySelectedItem
        {
            get { return _LabDeviceCategorySelectedItem; }
            set { SetPropertyValue(ref _LabDeviceCategorySelectedItem, value); }
        }

        #region 输入框的值
        /// <summary>
        /// All the text filters start empty, and ResetFilter sets them back to empty. In
        /// GetFilterDataFromReminder an empty value adds no condition.
        /// </summary>
        private string _DeviceNoValue = string.Empty;
        public string DeviceNoValue
        {
            get { return _DeviceNoValue; }
            set { SetPropertyValue(ref _DeviceNoValue, value); }
        }

        private string _NameValue = string.Empty;
        public string NameValue
        {
            get { return _NameValue; }
            set { SetPropertyValue(ref _NameValue, value); }
        }

        private string _ModelValue = string.Empty;
        public string ModelValue
        {
            get { return _ModelValue; }
            set { SetPropertyValue(ref _ModelValue, value); }
        }

        private string _ManufacturerValue = string.Empty;
        public string ManufacturerValue
        {
            get { return _ManufacturerValue; }
            set { SetPropertyValue(ref _ManufacturerValue, value); }
        }

        private string _FactoryNoValue = string.Empty;
        public string FactoryNoValue
        {
            get { return _FactoryNoValue; }
            set { SetPropertyValue(ref _FactoryNoValue, value); }
        }

        private string _CertNoValue = string.Empty;
        public string CertNoValue
        {
            get { return _CertNoValue; }
            set { SetPropertyValue(ref _CertNoValue, value); }
        }

        private string _OperatorValue = string.Empty;
        public string OperatorValue
        {
            get { return _OperatorValue; }
            set { SetPropertyValue(ref _OperatorValue, value); }
        }
        #endregion

        /// <summary>
        /// 日期选择下拉列表
        /// </summary>
        private List<string> _DateSelectedList;
        /// <summary>
        /// Loaded from DateTypeHelper.GetDateTypeForLab. DateSelectedIndex is compared with
        /// DateType values, so this list's order has to match those enum values.
        /// </summary>
        public List<string> DateSelectedList
        {
            get { return _DateSelectedList; }
            set { SetPropertyValue(ref _DateSelectedList, value); }
        }
        /// <summary>
        /// 日期选择的索引
        /// </summary>
        private int _DateSelectedIndex;
        public int DateSelectedIndex
        {
            get { return _DateSelectedIndex; }
            set
            {
                // Derives two flags before storing the index. Choosing All disables the date
                // pickers and clears IsDueDate. Choosing DueDate enables the pickers and sets
                // IsDueDate. Any other type enables the pickers and clears IsDueDate.
                if (value == (int)DateType.All)
                    DatePickerEnable = false;
                else
                    DatePickerEnable = true;

                if (value == (int)DateType.DueDate)
                    IsDueDate = true;
                else
                    IsDueDate = false;
                // Stored last, after DatePickerEnable and IsDueDate already reflect the new index.
                SetPropertyValue(ref _DateSelectedIndex, value);
            }
        }
        /// <summary>
        /// 使Look/Top日期选择控件可选
        /// </summary>
        private bool _DatePickerEnable;
        /// <summary>
        /// False only when the date type is All, which is also the state ResetFilter restores.
        /// </summary>
        public bool DatePickerEnable
        {
            get { return _DatePickerEnable; }
            set { SetPropertyValue(ref _DatePickerEnable, value); }
        }
        /// <summary>
        /// Starts at the current time, time of day included. ResetFilter sets both bounds back to
        /// DateTime.Now. In GetFilterDataFromReminder this bound is inclusive and DatePickerTop is
        /// exclusive.
        /// </summary>
        private DateTime _DatePickerLow = DateTime.Now;
        public DateTime DatePickerLow
        {
            get { return _DatePickerLow; }
            set { SetPropertyValue(ref _DatePickerLow, value); }
        }
        private DateTime _DatePickerTop = DateTime.Now;
        public DateTime DatePickerTop
        {
            get { return _DatePickerTop; }
            set { SetPropertyValue(ref _DatePickerTop, value); }
        }

        /// <summary>
        /// 指定日期范围内是否过期
        /// </summary>
        private bool _IsOverdue;
        /// <summary>
        /// With a due-date filter, adds every device whose DueDate is before today's midnight,
        /// whatever the chosen range.
        /// </summary>
        public bool IsOverdue
        {
            get { return _IsOverdue; }
            set { SetPropertyValue(ref _IsOverdue, value); }
        }
        /// <summary>
        /// 指定日期范围内的设备是否包含到期日为空的设备
        /// </summary>
        private bool _IsNullDueDate;
        /// <summary>
        /// With a due-date filter, adds devices whose DueDate is null. A plain range test never
        /// matches a null date.
        /// </summary>
        public bool IsNullDueDate
        {
            get { return _IsNullDueDate; }
            set { SetPropertyValue(ref _IsNullDueDate, value); }
        }
        /// <summary>
        /// 日期类型是否为到期日
        /// </summary>
        private bool _IsDueDate;
        /// <summary>
        /// Kept in step with DateSelectedIndex by its setter, never set independently except
        /// through that setter.
        /// </summary>
        public bool IsDueDate
        {
            get { return _IsDueDate; }
            set { SetPropertyValue(ref _IsDueDate, value); }
        }
        /// <summary>
        /// 夹具是否使用周期校准下拉列表
        /// </summary>
        private List<string> _CycleCalList = new List<string> { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };
        /// <summary>
        /// Three entries: blank, yes and no. Index 0 adds no constraint, 1 keeps only
        /// cycle-calibrated devices and 2 keeps only the others, which is how CycleCal is read in
        /// GetFilterDataFromReminder.
        /// </summary>
        public List<string> CycleCalList
        {
            get { return _CycleCalList; }
            set { SetPropertyValue(ref _CycleCalList, value); }
        }
        /// <summary>
        /// 夹具是否使用周期校准下拉列表的索引
        /// </summary>
        private int _CycleCalSelectedIndex;
        /// <summary>
        /// ResetFilter sets it to 0, the blank entry, which means no constraint.
        /// </summary>
        public int CycleCalSelectedIndex
        {
            get { return _CycleCalSelectedIndex; }
            set { SetPropertyValue(ref _CycleCalSelectedIndex, value); }
        }
        #endregion

        #region 导出EXCEL表头
        /// <summary>
        /// These header texts are resolved once, when the view model is created, so an export uses
        /// the language that was active at that moment.
        /// </summary>
        private string ReminderName_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMINDER_NAME");
        private string ReminderType_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMINDER_TYPE");
        private string ReminderParameterOne_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_DUEDATE_REMINDER");
        private string ReminderParameterTwo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_CYCLECAL_REMINDER");
        private string ReminderStatus_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMINDER_STATUS");
        private string ID_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID");
        private string Name_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENAME");
        private string Model_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MODEL");
        private string DeviceType_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICETYPE");
        private string DeviceCategory_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MANAGEMENTCATEGORY");
        private string DeviceNo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENO");
        private string FactoryNo_Excel = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_LABDEVICENO");
        private string IsCalibrationCycle_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ISCALIBRATIONCYCLE");//是否周期校准
        private string CertNo_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO");//证书编号
        private string CalibrationCycle_Excel = LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE");//校准周期
        private string Manufacture_Excel = LanguageHelper.Instance.GetString("LANG_UUT_MANUFACTURER");//厂商
        private string CalDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_VER_CALDATE");//校准日期
        private string DueDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE");//到期日期
        private string CreateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE");//创建日期
        private string UpdateDate_Excel = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE");//修改日期
        private string Operator_Excel = LanguageHelper.Instance.GetString("LANG_PERSON_OPERATOR"); // 操作员 

        #endregion

        #region  方法
        /// <summary>
        /// 高亮当前选中的数据，保留当前所选值
        /// </summary>
        public void Refresh()
        {
            // Reloads and keeps the current reminder highlighted by its NewReminderID. With
            // nothing selected it passes an empty ID, so the first reminder is chosen.
            if (LabDeviceReminderSelectedItem == null)
                Refresh("");
            else
                Refresh(LabDeviceReminderSelectedItem.NewReminderID);
        }

        /// <summary>
        /// 刷新页面数据
        /// </summary>
        /// <param name="selectedID">高亮显示的DeviceID</param>
        public void Refresh(string selectedID)
        {
            // The loading runs on a separate thread. Each step replaces LabDeviceReminderList with
            // the collection the previous call returned: raw data, then sequence numbers set, then
            // device counts attached.
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Set at the start and cleared in the finally block, so the waiting state ends
                    // even when a DAO call throws.
                    IsWaittingStatus = true;
                    Reminder selected = null;
                    // Refreshed here so the DeviceTypeSelectedItem setter filters against the
                    // current set of enabled devices.
                    _SystemConfigurableDeviceList = DeviceDAO.GetEnableDevices();
                    LabDeviceReminderList = ReminderDAO.GetLabDeviceReminderData();
                    // The returned collection is assigned back, so the list shown is whatever
                    // SetCollectionSequence returns.
                    LabDeviceReminderList = Core.Services.SequencingService.SetCollectionSequence<Reminder>(LabDeviceReminderList);
                    LabDeviceReminderList = ReminderDAO.GetReminderLabDevCount(LabDeviceReminderList);
                    if (!string.IsNullOrEmpty(selectedID))
                    {
                        // Matches on NewReminderID. When the ID is no longer present, for example
                        // after the reminder was deleted, selected stays null and the first
                        // reminder is used.
                        selected = LabDeviceReminderList.FirstOrDefault<Reminder>(t => t.NewReminderID == selectedID);

                    }
                    // The selection is made through DispatcherInvoke. For example, Refresh("R2")
                    // on a list [R1, R2] selects R2, an empty or unknown ID selects R1, and an
                    // empty list selects null.
                    DispatcherInvoke(() =>
                    {
                        if (LabDeviceReminderList == null || LabDeviceReminderList.Count == 0)
                            LabDeviceReminderSelectedItem = null;
                        else
                            LabDeviceReminderSelectedItem = selected == null ? LabDeviceReminderList[0] : selected;
                    });
                }
                catch (Exception ex)
                {
                    // Any failure while loading is passed to ExceptionHelper. The reminder list
                    // keeps whatever the last completed step assigned.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }

            });
            // Marked as background so an unfinished load does not keep the process alive on exit.
            thread.IsBackground = true;
            // The culture is applied to the thread before Start, so the loading code runs under
            // the culture LanguageHelper manages.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// 打开高级查询界面
        /// </summary>
        public void OpenFilterFlyoutMethod()
        {
            // The same command both opens and closes the flyout. Only opening reloads the
            // categories.
            OpenFilterFlyout = !OpenFilterFlyout;

            if (OpenFilterFlyout) //开启面板，同时检测分类选中项，初始化页面
            {
                #region 保留之前的分类数据，使之在重置筛选后仍保留
                // The old selection and list are kept because the list is about to be replaced by
                // a fresh query. Old and new items are then matched by NewCategoryID.
                ReferenceCategory oldSelectedCat = LabDeviceCategorySelectedItem;
                ObservableCollection<ReferenceCategory> temp = LabDeviceCategoryList;
                #endregion

                // If the query throws, the exception is handled and LabDeviceCategoryList keeps
                // the old list, which the loop then walks over.
                try
                {
                    LabDeviceCategoryList = ReferenceCategoryDAO.GetData();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                for (int i = 0; i < LabDeviceCategoryList.Count; i++)
                {
                    #region 使高级查询时的分类选择与之前一致
                    // Restores the highlighted category by ID, since the reloaded items are
                    // different objects from the old ones.
                    if (oldSelectedCat != null && LabDeviceCategoryList[i].NewCategoryID == oldSelectedCat.NewCategoryID)
                        LabDeviceCategorySelectedItem = LabDeviceCategoryList[i];
                    #region 使之前选中的分类在之后不被重置
                    // Copies the checked flag from the old item with the same ID. For example, if
                    // category C was checked before and the reload returns C again, the new C is
                    // marked checked. Categories that were unchecked keep the flag the query
                    // returned.
                    var s = temp.FirstOrDefault<ReferenceCategory>(t => t.NewCategoryID == LabDeviceCategoryList[i].NewCategoryID);
                    if (s != null && s.IsCurrentCategoryChecked)
                        LabDeviceCategoryList[i].IsCurrentCategoryChecked = true;
                    #endregion
                    #endregion
                }
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        public void Filter()
        {
            // Runs with no device ID, so the first device of the page is selected.
            Filter("");
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="deviceID">高亮显示的设备ID</param>
        public void Filter(string deviceID)
        {
            try
            {
                // A missing reminder, or one whose IsOpen is false or null, shows no devices at
                // all.
                if (LabDeviceReminderSelectedItem == null || !LabDeviceReminderSelectedItem.IsOpen.GetValueOrDefault())
                {
                    LabDeviceInstrumentList = null;

                }
                else
                {
                    LabDeviceInstrumentList
= new ObservableCollection<LabDeviceView>();

                    // Fetches only the page described by PagingInfo for the selected reminder.
                    // QueryDeviceCount is then taken from PagingInfo.ItemsCount as text after this
                    // call.
                    LabDeviceInstrumentList = LabDeviceViewDAO.GetReminderData(PagingInfo, LabDeviceReminderSelectedItem);
                    LabDeviceReminderSelectedItem.QueryDeviceCount = PagingInfo.ItemsCount.ToString();
                }


                LabDeviceView selected = null;
                // A device ID, when given, selects the matching DeviceID on the page. Otherwise
                // the first device is selected.
                if (!string.IsNullOrEmpty(deviceID))
                {
                    selected = LabDeviceInstrumentList.FirstOrDefault<LabDeviceView>(t => t.DeviceID == deviceID);

                }
                if (LabDeviceInstrumentList == null || LabDeviceInstrumentList.Count == 0)
                    LabDeviceInstrumentSelectedItem = null;
                else
                    LabDeviceInstrumentSelectedItem = selected == null ? LabDeviceInstrumentList[0] : selected;
                // The multi-selection is reset to just the selected device, so the build-schedule
                // dialog gets that one device until the user selects more rows.
                LabDeviceInstrumentSelectedItems = new ObservableCollection<LabDeviceView>() { LabDeviceInstrumentSelectedItem };

            }
            catch (Exception ex)
            {
                // Unlike the other commands, a failure here is only logged and no message is
                // shown.
                Cal2Logger.Instance.Exception(ex);
            }

            // Points the paging control at FilterCommand again, so page changes keep reloading
            // through Filter.
            PagingRefreshCommand = FilterCommand;
        }
        /// <summary>
        /// 高级检索界面，搜索分类选择更改
        /// </summary>
        public void SearchCategoryChange()
        {
            // Flips the check mark of the highlighted category. It does nothing when no category
            // is highlighted.
            if (LabDeviceCategorySelectedItem != null)
                LabDeviceCategorySelectedItem.IsCurrentCategoryChecked = !LabDeviceCategorySelectedItem.IsCurrentCategoryChecked;
        }

        /// <summary>
        /// 截取数据
        /// </summary>
        private ObservableCollection<LabDeviceView> GetFilterDataFromReminder(ObservableCollection<LabDeviceView> labDeviceList, int nType, DeviceType deviceType, ConfigurableDevice configurableDevice, string deviceNoValue, string nameValue, string factoryNoValue, string manufacturerValue, string modelValue, string certNoValue, string OperatorValue, DateTime DateLow, DateTime DateHigh, bool IsOverdue, bool IsNullDueDate, int CycleCal)
        {
            // Builds a LINQ chain in which each criterion that is set adds one Where. Text
            // criteria use string.Contains, which is case-sensitive and ordinal. The query only
            // runs when the ObservableCollection constructor at the end enumerates it.
            IEnumerable<LabDeviceView> result = labDeviceList.DefaultIfEmpty();
            if (deviceType != null)
                result = result.Where<LabDeviceView>(t => t.DeviceTypeID == deviceType.ID);
            if (configurableDevice != null)
                result = result.Where<LabDeviceView>(t => t.SystemDeviceID == configurableDevice.ID);
            if (!string.IsNullOrEmpty(deviceNoValue))
                result = result.Where<LabDeviceView>(t => t.DeviceNo.Contains(deviceNoValue));
            if (!string.IsNullOrEmpty(nameValue))
                result = result.Where<LabDeviceView>(t => t.DeviceName.Contains(nameValue));
            if (!string.IsNullOrEmpty(factoryNoValue))
                result = result.Where<LabDeviceView>(t => t.FactoryNo.Contains(factoryNoValue));
            if (!string.IsNullOrEmpty(manufacturerValue))
                result = result.Where<LabDeviceView>(t => t.Manufacturer.Contains(manufacturerValue));
            if (!string.IsNullOrEmpty(modelValue))
                result = result.Where<LabDeviceView>(t => t.Model.Contains(modelValue));
            if (!string.IsNullOrEmpty(certNoValue))
                result = result.Where<LabDeviceView>(t => t.CertNo.Contains(certNoValue));
            if (!string.IsNullOrEmpty(OperatorValue))
                result = result.Where<LabDeviceView>(t => t.Operator.Contains(OperatorValue));
            // A null IsCycleCal counts as false, so a device without the flag is kept by choice 2
            // (no) and dropped by choice 1 (yes).
            if (CycleCal == 1)
                result = result.Where<LabDeviceView>(t => t.IsCycleCal.GetValueOrDefault() == true);
            else if (CycleCal == 2)
                result = result.Where<LabDeviceView>(t => t.IsCycleCal.GetValueOrDefault() == false);


            // Each date type filters with an inclusive lower bound and an exclusive upper bound,
            // then sorts newest first. A record stamped exactly at DateLow is kept, and one
            // stamped exactly at DateHigh is dropped.
            if (nType == (int)DateType.CreateDate)
            {
                result = result.Where<LabDeviceView>(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh);
                result = result.OrderByDescending<LabDeviceView, DateTime>(t => t.CreateDate);
            }
            else if (nType == (int)DateType.UpdateDate)
            {
                result = result.Where<LabDeviceView>(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh);
                result = result.OrderByDescending<LabDeviceView, DateTime>(t => t.UpdateDate);
            }
            else if (nType == (int)DateType.CalDate)
            {
                result = result.Where<LabDeviceView>(t => t.CalDate >= DateLow && t.CalDate < DateHigh);
                result = result.OrderByDescending<LabDeviceView, DateTime?>(t => t.CalDate);
            }
            else if (nType == (int)DateType.DueDate)
            {
                // Today's midnight, so "overdue" means a due date strictly before today, whatever
                // the time of day.
                DateTime dateNow = DateTime.Now.Date;
                // The two flags give four cases, and each one widens the range test with further
                // OR terms. For example, IsOverdue true with IsNullDueDate false keeps the devices
                // due inside the range plus every device due before today.
                if (!IsOverdue && !IsNullDueDate)
                {
                    result = result.Where<LabDeviceView>(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    result = result.OrderByDescending<LabDeviceView, DateTime?>(t => t.DueDate);
                }
                else if (IsOverdue && !IsNullDueDate)
                {
                    result = result.Where<LabDeviceView>(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || (t.DueDate < dateNow));
                    result = result.OrderByDescending<LabDeviceView, DateTime?>(t => t.DueDate);
                }
                else if (!IsOverdue && IsNullDueDate)
                {
                    // Lifted comparisons on a null DateTime? are false, so devices without a due
                    // date only pass through the explicit == null term.
                    result = result.Where<LabDeviceView>(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || (t.DueDate == null));
                    result = result.OrderByDescending<LabDeviceView, DateTime?>(t => t.DueDate);
                }
                else if (IsOverdue && IsNullDueDate)
                {
                    result = result.Where<LabDeviceView>(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || ((t.DueDate < dateNow) || (t.DueDate == null)));
                    result = result.OrderByDescending<LabDeviceView, DateTime?>(t => t.DueDate);
                }
            }
            else
            {
                // With date type All there is no date filter, and results are simply ordered by
                // UpdateDate, newest first.
                result = result.OrderByDescending<LabDeviceView, DateTime>(t => t.UpdateDate);
            }
            // Materialises the deferred query into a new collection.
            return new ObservableCollection<LabDeviceView>(result);
        }

        /// <summary>
        /// 重置筛选条件、分类保留之前的选择项
        /// </summary>
        public void ResetFilter()
        {
            //将输入框的值全部置空
            CertNoValue = OperatorValue = ModelValue = ManufacturerValue = FactoryNoValue = NameValue = DeviceNoValue = string.Empty;
            // Assigning null runs the setter, which replaces ConfigurableDeviceList with an empty
            // collection. The device selection is then cleared on the next line, because the
            // setter leaves it as it was.
            DeviceTypeSelectedItem = null;
            ConfigurableDeviceSelectedItem = null;
            // Index 0 is the blank entry, meaning no cycle-calibration constraint.
            CycleCalSelectedIndex = 0;
            //将分类的选中项全部置空
            for (int i = 0; i < LabDeviceCategoryList.Count; i++)
            {
                // Clears the checks on the current items. When the flyout next opens, the reload
                // copies these now-false flags onto the new items.
                LabDeviceCategoryList[i].IsCurrentCategoryChecked = false;
            }
            //  将日期类型设置为默认全部
            DateSelectedIndex = (int)DateType.All;
            DatePickerLow = DatePickerTop = DateTime.Now;
            // Both due-date widening options are switched off, so a later due-date filter starts
            // with a plain range test.
            IsOverdue = IsNullDueDate = false;

        }
        #region 添加系统日志
        /// <summary>
        /// 增加系统日志
        /// </summary>
        /// <param name="operationTypeResxName">操作类型</param>
        private void AddSystemLog(string operationTypeResxName, string temp, string instrumentTypesTemp)
        {
            // Nothing is written unless system logging is enabled globally.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog systemLog = new SystemLog();
                string className = LanguageHelper.Instance.GetString("MODULE_CLASS_LABMANAGEMENT");
                string moduleName = LanguageHelper.Instance.GetString("MODULE_LABDEVICEREMINDER");
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                string tempStr = "";
                string instrumentTypesStr = "";
                // Two log shapes are possible. With no instrument types, the detail is the
                // reminder-name label followed by temp. Otherwise it is the factory-number label
                // with temp, plus a separate instrument-types string. Every caller in this view
                // model passes an empty third argument.
                if (string.IsNullOrEmpty(instrumentTypesTemp))
                {
                    tempStr = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMINDER_NAME") + ":  " + temp;
                }
                else
                {
                    tempStr = LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO") + ":" + temp + ",    ";
                    instrumentTypesStr = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_INSTRUMENTTYPE") + ":" + instrumentTypesTemp;
                }
                systemLog = SystemLog.CreateLog(className, moduleName, operationType, tempStr, instrumentTypesStr);
                // A new DAO is created for each entry written.
                SystemLogDAO sysDAO = new SystemLogDAO();
                sysDAO.AddLog(systemLog);
            }
        }

        #endregion


        /// <summary>
        /// 添加新提醒
        /// </summary>
        public void Add()
        {
            try
            {
                // Passing null makes the dialog view model start a new reminder rather than edit
                // an existing one.
                NewLabDeviceReminderViewModel vm = new NewLabDeviceReminderViewModel(null);
                vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_NEW_REMINDER");//"新建提醒";
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_NewLabDeviceReminderView", vm);
                // Only an explicit true result counts. Cancelling (false) or closing without a
                // result (null) changes nothing and writes no log.
                if (result != null && result.Value)
                {
                    // Reloads with the new reminder's ID so it is highlighted once the background
                    // load finishes. The log uses vm.Reminder.Name, which does not depend on that
                    // reload.
                    Refresh(vm.Reminder.NewReminderID);
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", vm.Reminder.Name, "");//添加系统日志
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑提醒
        /// </summary>
        public void Edit()
        {
            // Gated here as well as by the command, because DoubleEdit calls Edit directly.
            if (!IsShowEdit)
                return;
            try
            {
                // The reminder is re-read by ID before editing, so a reminder deleted elsewhere is
                // detected instead of being edited from a stale list item.
                Reminder Reminder = ReminderDAO.GetReminderByReminderID(LabDeviceReminderSelectedItem.NewReminderID);
                if (Reminder == null)
                {
                    FrameworkACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEDMESSAGE");//"提示","此条记录已被删除"
                    // After telling the user the record is gone, the list is reloaded with the
                    // first reminder selected.
                    Refresh("");
                }
                else
                {
                    // The dialog edits the freshly loaded object, not the item held in
                    // LabDeviceReminderList.
                    NewLabDeviceReminderViewModel vm = new NewLabDeviceReminderViewModel(Reminder);
                    vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_EDIT_REMINDER");//"编辑提醒"
                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_NewLabDeviceReminderView", vm);
                    if (result != null && result.Value)
                    {
                        Refresh(vm.Reminder.NewReminderID);
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", vm.Reminder.Name, "");//添加系统日志
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);

            }
        }

        /// <summary>
        /// 双击事件
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            //当双击的区域为scrollviewer或 DataGridColumnHeader控件时，表示鼠标虽 滚动条滑块时（上下或者左右滑动）或表头时，不弹出新界面
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                // Double-clicks on a scroll bar or a column header are consumed without opening
                // the editor.
                e.Handled = true;
            }
            else
            {
                // The editor opens only when a reminder is selected. The event is marked handled
                // either way.
                if (LabDeviceReminderSelectedItem != null) Edit();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        public void Delete()
        {
            try
            {
                // Anything other than Yes cancels the delete.
                if (FrameworkACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != System.Windows.MessageBoxResult.Yes)//"提示", "确定删除提醒？"
                    return;
                string tempName = LabDeviceReminderSelectedItem.Name;//因处于后续的异步线程中，若刷新LabDeviceReminderSelectedItem为null，在添加系统日志时报空指针异常
                // The list is reloaded and the log written only when the DAO reports success.
                if (ReminderDAO.Delete(LabDeviceReminderSelectedItem.NewReminderID))
                {
                    Refresh("");
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", tempName, "");//添加系统日志
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }
        /// <summary>
        /// 导出事件
        /// </summary>
        public void Export()
        {
            try
            {
                // The Windows Forms dialog is used here. When the user cancels, FileName stays
                // empty, which is what the next check tests.
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                saveFileDialog.Filter = "Execl files (*.xls)|*.xls";
                saveFileDialog.ShowDialog();
                if (saveFileDialog.FileName == "")
                    return;

                // The output is built from the ReferenceReminder.xls template, not from a blank
                // workbook.
                string excelPath = Cal2FileSystem.Instance.CombineTemplateFilePath(false, "Reference", "ReferenceReminder.xls");
                ExcelBuilderAdapter builder = new ExcelBuilderAdapter();
                builder.InitializeWorkbook(excelPath);

                List<NPOIValue> nPOIValues = new List<NPOIValue>();
                // Reminder header block: the reminder name first, then its open or closed status.
                nPOIValues.Add(new NPOIValue(0, 1, LabDeviceReminderSelectedItem.Name));

                //添加是否打开
                nPOIValues.Add(new NPOIValue(1, 1, ReminderStatus_Excel + "：" + (LabDeviceReminderSelectedItem.IsOpen.GetValueOrDefault() ? LanguageHelper.Instance.GetString("LANG_SCHEDULE_OPEN") : LanguageHelper.Instance.GetString("LANG_SCHEDULE_CLOSE"))));
                //设置提醒条件
                List<string> conditionList = new List<string>();
                string reminderParaOne = "";
                string reminderParaTwo = "";


                // The due-date condition combines DueDateSpan and DueDateTypeObject. For en-US the
                // parts are separated by spaces, and for other cultures they are joined directly.
                if (LabDeviceReminderSelectedItem.IsDueDateOpen.GetValueOrDefault())
                    if (LanguageHelper.Instance.CurrentCulture == "en-US")
                        conditionList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMAIN") + " " + LabDeviceReminderSelectedItem.DueDateSpan.ToString() + " " + LabDeviceReminderSelectedItem.DueDateTypeObject);
                    else
                        conditionList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_REMAIN") + LabDeviceReminderSelectedItem.DueDateSpan.ToString() + LabDeviceReminderSelectedItem.DueDateTypeObject);
                if (LabDeviceReminderSelectedItem.IsOverdueOpen.GetValueOrDefault())
                    conditionList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_OVERDUESEARCH"));
                if (LabDeviceReminderSelectedItem.IsNullDueDateOpen.GetValueOrDefault())
                    conditionList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NULLDUEDATE"));
                // With no condition switched on, the all-checked text is shown. Otherwise the
                // conditions are joined with a full-width semicolon and no separator after the
                // last one; overdue plus null due date, for example, gives "A；B".
                if (conditionList.Count == 0)
                {
                    reminderParaOne = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_ALLCHECKED");
                }
                else
                {
                    for (int i = 0; i < conditionList.Count; i++)
                    {
                        if (i == conditionList.Count - 1)
                        {
                            reminderParaOne = reminderParaOne + conditionList[i];
                        }
                        else
                        {
                            reminderParaOne = reminderParaOne + conditionList[i] + "；";
                        }
                    }
                }

                // The cycle-calibration line shows yes or no only when that condition is switched
                // on, and the all-checked text otherwise.
                if (LabDeviceReminderSelectedItem.IsCycleCalOpen.GetValueOrDefault())
                {
                    if (LabDeviceReminderSelectedItem.IsCycleCal.GetValueOrDefault())
                        reminderParaTwo = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_CYCLECAL");
                    else
                        reminderParaTwo = LanguageHelper.Instance.GetString("LANG_MODULE_REMINDER_ACYCLICCAL");
                }
                else
                    reminderParaTwo = reminderParaTwo = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_ALLCHECKED");
                nPOIValues.Add(new NPOIValue(1, 4, ReminderParameterOne_Excel + "：" + reminderParaOne));
                nPOIValues.Add(new NPOIValue(1, 10, ReminderParameterTwo_Excel + "：" + reminderParaTwo));

                // The header values are written into the ReferenceReminderData sheet of the
                // template.
                builder.SetData(nPOIValues, "ReferenceReminderData");



                var dataTable = new System.Data.DataTable("ReferenceReminder");

                // This column order must match the positional object array in GetData, because
                // rows are added by position and not by name.
                string[] columns = {ID_Excel,DeviceType_Excel, DeviceCategory_Excel,DeviceNo_Excel,Name_Excel,
                                    FactoryNo_Excel,Manufacture_Excel,Model_Excel,
                            IsCalibrationCycle_Excel,CalibrationCycle_Excel,CertNo_Excel,CalDate_Excel,
                                    DueDate_Excel,CreateDate_Excel,UpdateDate_Excel,Operator_Excel};

                for (int i = 0; i < columns.Length; i++)
                {
                    // A header text that repeats is skipped, because DataTable column names must
                    // be unique.
                    if (!dataTable.Columns.Contains(columns[i]))
                        dataTable.Columns.Add(new DataColumn(columns[i], typeof(string)));
                }
                // Fills rows only from the device page currently loaded, not from every device
                // that matches the reminder.
                GetData(dataTable);

                // The header texts are written first, then the data rows, both into the same
                // sheet.
                builder.SetNoStyleTitleValue(2, columns, "ReferenceReminderData");//标题
                builder.SetCellValue(dataTable, 3, columns, "ReferenceReminderData");//数据
                builder.WriteToFile(saveFileDialog.FileName);

                // When the file was written, it is opened with the program associated with its
                // file type.
                if (File.Exists(saveFileDialog.FileName))
                {
                    Process.Start(saveFileDialog.FileName);
                }
                // The log entry is written after the file has been opened.
                AddSystemLog("LANG_MODULE_CERTIFICATE_EXPORTRECORD", LabDeviceReminderSelectedItem.Name, "");//添加系统日志

            }
            catch (Exception ex)
            {
                // Export failures are both logged and shown to the user with the exception's
                // message.
                Cal2Logger.Instance.Exception(ex);
                FrameworkACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), ex.Message);
            }

        }
        /// <summary>
        /// 获取导出表格数据
        /// </summary>
        private void GetData(DataTable data)
        {
            string DeviceType = string.Empty;
            // Without a loaded page, the property is replaced with an empty collection, so the
            // export holds headers but no rows.
            if (LabDeviceInstrumentList == null)
            {
                LabDeviceInstrumentList = new ObservableCollection<LabDeviceView>();
            }
            foreach (LabDeviceView item in LabDeviceInstrumentList)
            {
                // A device without a DeviceType gets an empty type name.
                if (item.DeviceType == null)
                    DeviceType = "";
                else
                    DeviceType = item.DeviceType.Name;
                // The values follow the column order in Export. CalDate and DueDate are formatted
                // as short dates in the current culture, and null when absent.
                data.Rows.Add(new object[]{item.SequenceNumber,DeviceType,item.ManageCategoryName,item.DeviceNo,item.DeviceName,
                                    item.FactoryNo,item.Manufacturer,item.Model,
                            item.IsCycleCal,item.CalIntervalDateStr,item.CertNo,item.CalDate.HasValue?item.CalDate.Value.ToShortDateString():null,item.DueDate.HasValue?item.DueDate.Value.ToShortDateString():null,
                                    item.CreateDate,item.UpdateDate,item.Operator});
            }
        }

        /// <summary>
        /// 分配计划
        /// </summary>
        public void BulidSchedule()
        {
            try
            {
                // The dialog receives the full device page plus the current multi-selection. Its
                // result is not used, and this list is not reloaded afterwards.
                LabDeviceBuildScheduleViewModel vm = new LabDeviceBuildScheduleViewModel(LabDeviceInstrumentList, LabDeviceInstrumentSelectedItems);
                vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_BUILDSCHEDULE");//"批量计划分配器"
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Schedules_LabDeviceBuildScheduleView", vm);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 获取选中项的集合
        /// </summary>
        private void InstrumentSelectionChanged(SelectionChangedEventArgs e)
        {

            // Rebuilds the multi-selection from the grid's SelectedItems on every selection
            // change, replacing the collection rather than editing it.
            LabDeviceInstrumentSelectedItems = new ObservableCollection<LabDeviceView>();
            for (int i = 0; i < (e.Source as System.Windows.Controls.DataGrid).SelectedItems.Count; i++)
            {
                LabDeviceInstrumentSelectedItems.Add((e.Source as System.Windows.Controls.DataGrid).SelectedItems[i] as LabDeviceView);
            }
        }
        #endregion

        public override void SetAuthoritys()
        {
            // Each flag comes from its own authority key, so hiding a button does not depend on
            // any other permission.
            IsShowNew = this.App.HasAuthority("Auth_Module_LabDeviceReminder_New");
            IsShowEdit = this.App.HasAuthority("Auth_Module_LabDeviceReminder_Edit");
            IsShowDelete = this.App.HasAuthority("Auth_Module_LabDeviceReminder_Delete");
            IsShowFilter = this.App.HasAuthority("Auth_Module_LabDeviceReminder_Filter");
            IsShowBuildSchedule = this.App.HasAuthority("Auth_Module_LabDeviceReminder_BulidSchedule");
            IsShowExport = this.App.HasAuthority("Auth_Module_LabDeviceReminder_Export");
            // The schedule toolbar shares the build-schedule authority.
            IsShowToolbarOfSchedule = IsShowBuildSchedule;
        }

        public override void HandleMessage(Cal2.Wpf.ModuleBase.Messaging.MessageBase message)
        {
            try
            {
                // Only navigation messages are acted on. The filter is reset and the flyout closed
                // before the reload, and the reload keeps the currently selected reminder when
                // there is one.
                if (message is Cal2.Wpf.ModuleBase.Messaging.NavigationMessage)
                {
                    ResetFilter();
                    OpenFilterFlyout = false;
                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        /// <summary>
        /// 分页命令
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get
            {
                return this._PagingRefreshCommand;
            }
            set
            {
                // Uses the expression-based SetPropertyValue overload, so the property name comes
                // from the lambda rather than a string.
                this.SetPropertyValue<IDelegateCommand>(ref this._PagingRefreshCommand, value, () => this.PagingRefreshCommand);
            }
        }

        private IDelegateCommand _PagingRefreshCommand;

        /// <summary>
        /// 分页命令参数
        /// </summary>
        public object PagingRefreshCommandParameter
        {
            get
            {
                return this._PagingRefreshCommandParameter;
            }
            set
            {
                this.SetPropertyValue<object>(ref this._PagingRefreshCommandParameter, value, () => this.PagingRefreshCommandParameter);
            }
        }

        private object _PagingRefreshCommandParameter;

        /// <summary>
        /// 仪器类型的分页参数
        /// </summary>
        public Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig PagingInfo
        {
            get
            {
                // Created lazily on first read. The key is generated from this property's own
                // expression and the configuration is fetched once, then cached in the field until
                // the setter replaces it.
                if (this._PagingInfo == null)
                {
                    //第一次使用时生成PagingInfo，在以后直接返回
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey<Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig>(() => this.PagingInfo);
                    this._PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }

                return this._PagingInfo;
            }
            set
            {
                this.SetPropertyValue<Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig>(ref this._PagingInfo, value, () => this.PagingInfo);
            }
        }

        /// <summary>
        /// Backing field for PagingInfo. It stays null until the first read of the property.
        /// </summary>
        private Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig _PagingInfo;
        #endregion
        #endregion
    }
}
