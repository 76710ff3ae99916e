/*
 * Drives a WPF dialog that queries device-under-test (DUT) tasks from the platform's LIMS API
 * service, narrows them with local column filters, and turns the chosen rows into UUT records that
 * are either saved or marked temporary before the dialog closes. Changing the UUT type, changing
 * the calibration method or paging calls Find, which starts FindThreadRun on a background thread;
 * a lock with a processing flag and a pending flag collapses overlapping requests into one
 * follow-up search. FindThreadRun stores the search fields to an INI file, builds the request,
 * sorts and marks the returned DUTs, updates PagingInfo and calls RefreshFilteredDuts, which
 * rebuilds FilteredDuts from TaskSummaryList. Grid selection feeds SelectedTaskSummary, and
 * StartTaskRun or AddConfirmDut converts it through GetUUTs. Messages raised off the UI thread go
 * through ModalDialog and a polling wait.
 */
using ACalAPIService.DtoConverters.Instruments;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using MimeZo.Dto;
using MimeZo.Dto.Account;
using MimeZo.Models;
using MimeZo.Services;
using MimeZo.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UserPlugsBase;

namespace PlatformUUTSearch.ViewModels
{
    /// <summary>
    /// View model for the search dialog. The constructor receives the UUT type to preselect, and
    /// both success paths end with a positive close request after the UUTs have been saved or
    /// collected in StartTaskUUTs.
    /// </summary>
    public class PlatformSearchUUTViewModel : ModuleViewModel
    {
        private List<UUTClassification> _UUTClassificationList;
        /// <summary>
        /// 被测设备类型分类列表
        /// </summary>
        public List<UUTClassification> UUTClassificationList
        {
            get { return _UUTClassificationList; }
            set { SetPropertyValue(ref _UUTClassificationList, value); }
        }

        private UUTClassification _SelectedUUTClassification;
        /// <summary>
        /// 选中被测设备类型分类
        /// </summary>
        public UUTClassification SelectedUUTClassification
        {
            get { return _SelectedUUTClassification; }
            set
            {
                // Selecting a non-null classification replaces UUTTypeList with a copy of that
                // classification's types, which in turn selects the first type and can start a
                // search. Setting null leaves the current type list in place.
                SetPropertyValue(ref _SelectedUUTClassification, value);
                if (value != null)
                {
                    DispatcherInvoke(() =>
                    {
                        UUTTypeList = new ObservableCollection<UUTType>(value.UUTTypeList);
                    });
                }
            }
        }

        private ObservableCollection<UUTType> _UUTTypeList;
        /// <summary>
        /// 被测设备类型列表
        /// </summary>
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set
            {
                // Assigning a new type list selects its first entry, or null when the list is
                // empty, so the selected type follows the classification.
                SetPropertyValue(ref _UUTTypeList, value);
                if (value != null)
                {
                    DispatcherInvoke(() =>
                    {
                        SelectedUUTType = value.FirstOrDefault();
                    });
                }
            }
        }

        private UUTType _SelectedUUTType;
        /// <summary>
        /// 选中的被测设备类型
        /// </summary>
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set
            {
                // SetPropertyValue returns true only when the value changed, so reselecting the
                // same type does not start a new search. The null-conditional call covers a setter
                // run before FindCommand exists.
                if (SetPropertyValue(ref _SelectedUUTType, value))
                {
                    DispatcherInvoke(() =>
                    {
                        FindCommand?.Execute(null);
                    });
                }
            }
        }

        /// <summary>
        /// 正在查询操作（表明当前正在查询时，不允许再查询一次）
        /// </summary>
        private bool _IsProcessingSearch { get; set; }

        /// <summary>
        /// A search was asked for while another was running; it runs once the current one ends.
        /// </summary>
        private bool _IsSearchPending;

        /// <summary>
        /// Guards both _IsProcessingSearch and _IsSearchPending. Find and the finally block of
        /// FindThreadRun read and write those two flags only inside this lock.
        /// </summary>
        private readonly object _SearchLock = new object();

        private bool _IsLoading = false;

        /// <summary>
        /// 获取或设置一个值， 该值指示当前是否正在查询数据
        /// </summary>
        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged. It
                // is set from the background search and start threads as well as from the UI
                // thread.
                _IsLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        private bool _IsEnabledSearch;
        /// <summary>
        /// 是否允许查询
        /// </summary>
        public bool IsEnabledSearch
        {
            get { return _IsEnabledSearch; }
            set
            {
                // Cleared while FindThreadRun runs and set back to true in its finally block.
                SetPropertyValue(ref _IsEnabledSearch, value, () => IsEnabledSearch);
            }
        }

        private string _Title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }

        private bool _IsShowUUTType;
        /// <summary>
        /// 是否显示被测设备类型
        /// </summary>
        public bool IsShowUUTType
        {
            get { return _IsShowUUTType; }
            set
            {
                SetPropertyValue(ref _IsShowUUTType, value, () => IsShowUUTType);
            }
        }

        /// <summary>
        /// 获取一个值指示是否允许开始检定
        /// </summary>
        public bool IsEnabledStartCal
        {
            // Computed on each read from the current selection. StartTaskCommand and
            // SaveAndStartTaskCommand use it as their CanExecute test, so they need at least one
            // selected DUT.
            get { return SelectedTaskSummary != null && SelectedTaskSummary.Count > 0; }
        }

        private ObservableCollection<DUT> _TaskSummaryList;
        /// <summary>
        /// 检定作业列表
        /// </summary>
        public ObservableCollection<DUT> TaskSummaryList
        {
            get { return _TaskSummaryList; }
            // Holds the current page of search results, newest received date first. FilteredDuts
            // is derived from it.
            set { _TaskSummaryList = value; RaisePropertyChanged("TaskSummaryList"); }
        }

        private ObservableCollection<DUT> _SelectedTaskSummary;
        /// <summary>
        /// 选中的检定作业
        /// </summary>
        public ObservableCollection<DUT> SelectedTaskSummary
        {
            get { return _SelectedTaskSummary; }
            // Replaced as a whole by SelectedFilteredDutsChanged on every grid selection change.
            // Items added after the assignment raise collection events, not this property's change
            // notice.
            set { _SelectedTaskSummary = value; RaisePropertyChanged("SelectedTaskSummary"); }
        }

        private DelegateCommand _StartTaskCommand;
        /// <summary>
        /// 开始任务命令
        /// </summary>
        public DelegateCommand StartTaskCommand
        {
            get { return _StartTaskCommand; }
            private set { _StartTaskCommand = value; }
        }

        private ObservableCollection<UUT> _StartTaskUUTs;
        /// <summary>
        /// 开始任务被测设备
        /// </summary>
        public ObservableCollection<UUT> StartTaskUUTs
        {
            get { return _StartTaskUUTs; }
            // Filled by StartTaskRun with the converted UUTs. Each run first resets it to an empty
            // collection.
            set { _StartTaskUUTs = value; RaisePropertyChanged("StartTaskUUTs"); }
        }

        /// <summary>
        /// 根据条件名称映射的条件字典
        /// </summary>
        private Dictionary<string, SearchDutConditionConfig> _SearchDutConditionConfigs;

        /// <summary>
        /// Maps each condition name to its config. It is built with ToDictionary in the constructor
        /// and replaced after the settings dialog closes.
        /// </summary>
        public Dictionary<string, SearchDutConditionConfig> SearchDutConditionConfigs
        {
            get
            {
                return _SearchDutConditionConfigs;
            }

            set
            {
                SetPropertyValue(ref _SearchDutConditionConfigs, value, () => SearchDutConditionConfigs);
            }
        }

        private string _RegistrationNoString;
        /// <summary>
        /// 原始记录编号
        /// </summary>
        public string RegistrationNoString
        {
            get
            {
                return _RegistrationNoString;
            }
            set
            {
                SetPropertyValue(ref _RegistrationNoString, value, () => RegistrationNoString);
            }
        }

        private string _SampleNoString;
        /// <summary>
        /// 样品编号
        /// </summary>
        public string SampleNoString
        {
            get
            {
                return _SampleNoString;
            }
            set
            {
                SetPropertyValue(ref _SampleNoString, value, () => SampleNoString);
            }
        }

        private string _OrderNoString;
        /// <summary>
        /// 委托书编号
        /// </summary>
        public string OrderNoString
        {
            get
            {
                return _OrderNoString;
            }
            set
            {
                SetPropertyValue(ref _OrderNoString, value, () => OrderNoString);
            }
        }

        private string _FactoryNoString;
        /// <summary>
        /// 出厂编号
        /// </summary>
        public string FactoryNoString
        {
            get
            {
                return _FactoryNoString;
            }
            set
            {
                SetPropertyValue(ref _FactoryNoString, value, () => FactoryNoString);
            }
        }

        private string _OrderSingleNoString;
        /// <summary>
        /// 合同编号
        /// </summary>
        public string OrderSingleNoString
        {
            get
            {
                return _OrderSingleNoString;
            }
            set
            {
                SetPropertyValue(ref _OrderSingleNoString, value, () => OrderSingleNoString);
            }
        }

        private string _SNString;
        /// <summary>
        /// 序列号
        /// </summary>
        public string SNString
        {
            get
            {
                return _SNString;
            }
            set
            {
                SetPropertyValue(ref _SNString, value, () => SNString);
            }
        }

        private string _JishiZSCompanyNameString;
        /// <summary>
        /// 企业名称
        /// </summary>
        public string JishiZSCompanyNameString
        {
            get
            {
                return _JishiZSCompanyNameString;
            }
            set
            {
                SetPropertyValue(ref _JishiZSCompanyNameString, value, () => JishiZSCompanyNameString);
            }
        }

        private string _JishiCheckTypeString;
        /// <summary>
        /// 检定类型
        /// </summary>
        public string JishiCheckTypeString
        {
            get
            {
                return _JishiCheckTypeString;
            }
            set
            {
                SetPropertyValue(ref _JishiCheckTypeString, value, () => JishiCheckTypeString);
            }
        }

        private string _JishiApplianceActualNameString;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string JishiApplianceActualNameString
        {
            get
            {
                return _JishiApplianceActualNameString;
            }
            set
            {
                SetPropertyValue(ref _JishiApplianceActualNameString, value, () => JishiApplianceActualNameString);
            }
        }

        private string _PlanNoString;
        /// <summary>
        /// 计划编号
        /// </summary>
        public string PlanNoString
        {
            get
            {
                return _PlanNoString;
            }
            set
            {
                SetPropertyValue(ref _PlanNoString, value, () => PlanNoString);
            }
        }

        /// <summary>
        /// 检定方案
        /// </summary>
        public List<ApiProxyProfile> CalibrationMethods { get; set; } = new List<ApiProxyProfile>(ApiProxyProfile.Profiles);

        /// <summary>
        /// Starts at ApiProxyProfile.Default and may be replaced by a saved profile in
        /// LoadSearchParam.
        /// </summary>
        private ApiProxyProfile _SelectedCalibrationMethod = ApiProxyProfile.Default;
        /// <summary>
        /// 选中的检定方案
        /// </summary>
        public ApiProxyProfile SelectedCalibrationMethod
        {
            get
            {
                return _SelectedCalibrationMethod;
            }
            set
            {
                // Changing the profile starts a new search. This also happens during construction
                // when LoadSearchParam restores a profile other than the current one, because
                // FindCommand already exists by then.
                if (SetPropertyValue(ref _SelectedCalibrationMethod, value, () => SelectedCalibrationMethod))
                {
                    DispatcherInvoke(() =>
                    {
                        FindCommand?.Execute(null);
                    });
                }
            }
        }

        private DateTime? _BeginTime;
        /// <summary>
        /// 委托书开始时间
        /// </summary>
        public DateTime? BeginTime
        {
            get
            {
                return _BeginTime;
            }
            set
            {
                // Passed as StartDate in the search request. ClearBeginTimeCommand resets it to
                // null.
                SetPropertyValue(ref _BeginTime, value, () => BeginTime);
            }
        }

        private DateTime? _EndTime;
        /// <summary>
        /// 委托书结束时间
        /// </summary>
        public DateTime? EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                SetPropertyValue(ref _EndTime, value, () => EndTime);
            }
        }

        private bool _EnableFilter;

        /// <summary>
        /// 是否启用DUT过滤器
        /// </summary>
        public bool EnableFilter
        {
            get
            {
                return _EnableFilter;
            }
            set
            {
                // Only a real change is pushed into the Enabled flag of every FieldFilter in
                // DutFieldFilters.
                if (SetPropertyValue(ref _EnableFilter, value, () => EnableFilter))
                {
                    DutFieldFilters.ForEach(f => f.Enabled = value);
                }
            }
        }


        private ObservableCollection<DUT> _FilteredDuts;

        /// <summary>
        /// 过滤后的Duts
        /// </summary>
        public ObservableCollection<DUT> FilteredDuts
        {
            get
            {
                return _FilteredDuts;
            }

            set
            {
                SetPropertyValue(ref _FilteredDuts, value, () => FilteredDuts);
            }
        }

        #region Field Filters

        /// <summary>
        /// Holds one FieldFilter per filtered DUT column, built by CreateDutFilters.
        /// RefreshFilteredDuts keeps a DUT only when every filter in this list accepts it.
        /// </summary>
        public List<FieldFilter<DUT>> DutFieldFilters { get; set; }

        /// <summary>
        /// 原始记录编号过滤器
        /// </summary>
        public string RegistrationNoFilter
        {
            get
            {
                return _RegistrationNoFilter;
            }

            set
            {
                // Each column filter setter rebuilds FilteredDuts when its text actually changes.
                // Every filter property below follows the same pattern.
                if (SetPropertyValue(ref _RegistrationNoFilter, value, () => RegistrationNoFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _RegistrationNoFilter;

        /// <summary>
        /// 样品编号过滤器
        /// </summary>
        public string SampleNoFilter
        {
            get
            {
                return _SampleNoFilter;
            }

            set
            {
                if (SetPropertyValue(ref _SampleNoFilter, value, () => SampleNoFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _SampleNoFilter;

        /// <summary>
        /// 器具名称过滤器
        /// </summary>
        public string DutNameFilter
        {
            get
            {
                return _DutNameFilter;
            }

            set
            {
                if (SetPropertyValue(ref _DutNameFilter, value, () => DutNameFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _DutNameFilter;

        /// <summary>
        /// 检定类型过滤器（检测/检定）
        /// </summary>
        public string JishiCheckTypeFilter
        {
            get
            {
                return _JishiCheckTypeFilter;
            }

            set
            {
                if (SetPropertyValue(ref _JishiCheckTypeFilter, value, () => JishiCheckTypeFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _JishiCheckTypeFilter;

        /// <summary>
        /// 型号过滤器
        /// </summary>
        public string ModelFilter
        {
            get
            {
                return _ModelFilter;
            }

            set
            {
                if (SetPropertyValue(ref _ModelFilter, value, () => ModelFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _ModelFilter;

        /// <summary>
        /// 测量范围过滤器
        /// </summary>
        public string InputRangeFilter
        {
            get
            {
                return _InputRangeFilter;
            }

            set
            {
                if (SetPropertyValue(ref _InputRangeFilter, value, () => InputRangeFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _InputRangeFilter;

        /// <summary>
        ///准确度等级过滤器
        /// </summary>
        public string AccuracyFilter
        {
            get
            {
                return _AccuracyFilter;
            }

            set
            {
                if (SetPropertyValue(ref _AccuracyFilter, value, () => AccuracyFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _AccuracyFilter;

        /// <summary>
        ///制造厂过滤器
        /// </summary>
        public string ManufacturerFilter
        {
            get
            {
                return _ManufacturerFilter;
            }

            set
            {
                if (SetPropertyValue(ref _ManufacturerFilter, value, () => ManufacturerFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _ManufacturerFilter;

        /// <summary>
        /// 委托书编号过滤器
        /// </summary>
        public string JishiOrderNoFilter
        {
            get
            {
                return _JishiOrderNoFilter;
            }

            set
            {
                if (SetPropertyValue(ref _JishiOrderNoFilter, value, () => JishiOrderNoFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _JishiOrderNoFilter;

        /// <summary>
        /// 编号过滤器
        /// </summary>
        public string FactoryNoFilter
        {
            get
            {
                return _FactoryNoFilter;
            }

            set
            {
                if (SetPropertyValue(ref _FactoryNoFilter, value, () => FactoryNoFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _FactoryNoFilter;

        /// <summary>
        /// 合同编号过滤器
        /// </summary>
        public string JishiOrderSingleNoFilter
        {
            get
            {
                return _JishiOrderSingleNoFilter;
            }

            set
            {
                if (SetPropertyValue(ref _JishiOrderSingleNoFilter, value, () => JishiOrderSingleNoFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _JishiOrderSingleNoFilter;

        /// <summary>
        /// 备用字段1过滤器
        /// </summary>
        public string JishiSNFilter
        {
            get
            {
                return _JishiSNFilter;
            }

            set
            {
                // CreateDutFilters pairs this filter with the ReserveNoTwo property of DUT.
                if (SetPropertyValue(ref _JishiSNFilter, value, () => JishiSNFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _JishiSNFilter;

        /// <summary>
        /// 收样日期过滤器
        /// </summary>
        public string ReceivedDateFilter
        {
            get
            {
                return _ReceivedDateFilter;
            }

            set
            {
                if (SetPropertyValue(ref _ReceivedDateFilter, value, () => ReceivedDateFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _ReceivedDateFilter;

        /// <summary>
        /// 企业名称过滤器
        /// </summary>
        public string JishiZSCompanyNameFilter
        {
            get
            {
                return _JishiZSCompanyNameFilter;
            }

            set
            {
                if (SetPropertyValue(ref _JishiZSCompanyNameFilter, value, () => JishiZSCompanyNameFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _JishiZSCompanyNameFilter;

        /// <summary>
        /// 送检地址过滤器
        /// </summary>
        public string JishiZSAddressFilter
        {
            get
            {
                return _JishiZSAddressFilter;
            }

            set
            {
                if (SetPropertyValue(ref _JishiZSAddressFilter, value, () => JishiZSAddressFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _JishiZSAddressFilter;

        /// <summary>
        /// 备注过滤器
        /// </summary>
        public string RemarkFilter
        {
            get
            {
                return _RemarkFilter;
            }

            set
            {
                if (SetPropertyValue(ref _RemarkFilter, value, () => RemarkFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _RemarkFilter;

        /// <summary>
        /// 检定费过滤器
        /// </summary>
        public string JishiCalibrationFeeFilter
        {
            get
            {
                return _JishiCalibrationFeeFilter;
            }

            set
            {
                if (SetPropertyValue(ref _JishiCalibrationFeeFilter, value, () => JishiCalibrationFeeFilter))
                {
                    RefreshFilteredDuts();
                }
            }
        }

        private string _JishiCalibrationFeeFilter;
        #endregion

        #region Paging

        private IDelegateCommand _PagingRefreshCommand;
        /// <summary>
        /// 分页刷新命令
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get
            {
                return _PagingRefreshCommand;
            }
            set
            {
                SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand);
            }
        }

        private object _PagingRefreshCommandParameter;
        /// <summary>
        /// 分页刷新命令参数
        /// </summary>
        public object PagingRefreshCommandParameter
        {
            get
            {
                return _PagingRefreshCommandParameter;
            }
            set
            {
                SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter);
            }
        }

        private PagingConfig _PagingInfo;
        /// <summary>
        /// 分页信息
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                // Fetched once from PagingConfigManager under a key generated from this property,
                // then cached in the field. FindThreadRun reads the page size and the page number
                // from it.
                if (_PagingInfo == null)
                {
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _PagingInfo;
            }
            set
            {
                SetPropertyValue(ref _PagingInfo, value, () => PagingInfo);
            }
        }
        #endregion

        /// <summary>
        /// Filled by MEF composition when the view model is composed. SearchConfig falls back to
        /// the ServiceLocator when it is still null.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// True only while ClearFilters runs. RefreshFilteredDuts returns at once while it is set.
        /// </summary>
        bool _IsClearingFilters = false;

        public DelegateCommand FindCommand { get; private set; }

        public DelegateCommand ClearBeginTimeCommand { get; private set; }

        public DelegateCommand ClearEndTimeCommand { get; private set; }

        public DelegateCommand SearchConfigCommand { get; private set; }

        public DelegateCommand ClearFiltersCommand { get; private set; }

        /// <summary>
        /// 选中的过滤后的Dut发生改变
        /// </summary>
        public IDelegateCommand SelectedFilteredDutsChangedCommand { get; private set; }

        public DelegateCommand SaveAndStartTaskCommand { get; private set; }

        public IDelegateCommand AddConfirmDutCommand { get; private set; }

        public IDelegateCommand MouseDoubleClickFilteredDutsCommand { get; private set; }

        /// <summary>
        /// 双击搜索到的DUT->添加确认设备
        /// </summary>
        void MouseDoubleClickFilteredDuts(MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element. A cell or row above it adds the
            // selection, while a TextBox reached first cancels the action, for example a text box
            // inside the grid. Reaching the root with neither does nothing.
            DependencyObject source = e.OriginalSource as DependencyObject;
            while (source != null)
            {
                if (source is DataGridCell || source is DataGridRow)
                {
                    AddConfirmDut();
                    return;
                }

                if (source is TextBox)
                {
                    return;
                }

                source = VisualTreeHelper.GetParent(source);
            }
        }

        /// <summary>
        /// Written by StartTask or SaveAndStartTask just before the worker thread starts.
        /// StartTaskRun reads it to choose between saving the UUTs and marking them temporary.
        /// </summary>
        bool isSaveUUTs =false;

        /// <summary>
        /// 获取一个值指示是否允许添加确认设备
        /// </summary>
        public bool IsEnabledAddConfirmDut
        {
            get
            {
                return SelectedTaskSummary != null && SelectedTaskSummary.Count > 0;
            }
        }

        public PlatformSearchUUTViewModel(UUTType uutType, bool isShowUUTType = false)
        {
            // IsShowUUTType chooses the title. With the type picker shown, the bare module title
            // is used; otherwise the localized name of the passed type is appended after a dash.
            IsShowUUTType = isShowUUTType;
            if (IsShowUUTType)
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERUUTSEARCH");
            else
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_USERUUTSEARCH") + " - " + LanguageHelper.Instance.GetString(uutType.ResxName);

            IsEnabledSearch = true;
            // The commands are created before any selection is set, because the selection setters
            // execute FindCommand.
            StartTaskCommand = new DelegateCommand(StartTask, () => IsEnabledStartCal);
            SaveAndStartTaskCommand = new DelegateCommand(SaveAndStartTask, () => IsEnabledStartCal);
            FindCommand = new DelegateCommand(Find);
            ClearFiltersCommand = new DelegateCommand(ClearFilters);
            SearchConfigCommand = new DelegateCommand(SearchConfig);
            ClearBeginTimeCommand = new DelegateCommand(ClearBeginTime);
            ClearEndTimeCommand = new DelegateCommand(ClearEndTime);
            SelectedFilteredDutsChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectedFilteredDutsChanged);
            MouseDoubleClickFilteredDutsCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(MouseDoubleClickFilteredDuts);
            AddConfirmDutCommand = new DelegateCommand(AddConfirmDut, () => IsEnabledAddConfirmDut);
            // Paging actions reuse FindCommand, so moving to another page runs a full search with
            // PagingInfo.QueryPageNumber.
            PagingRefreshCommand = FindCommand;
            // The list is created before LoadSearchParam, so a saved EnableFilter reaches every
            // filter through its setter.
            DutFieldFilters = CreateDutFilters();
            //加载搜索参数
            LoadSearchParam();

            // Setting the classification fills UUTTypeList and selects its first type, which
            // already starts a search. The next statement then selects the requested type. If that
            // type differs, a second Find call arrives and is folded into the pending flag while
            // the first search runs.
            UUTClassificationList = new List<UUTClassification>(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.LoadUUTClassifications());
            SelectedUUTClassification = UUTClassificationList.FirstOrDefault(t => t.ClassID == uutType.ClassID);
            // Requires a classification whose ClassID matches uutType. If none matches,
            // SelectedUUTClassification is null and this dereference throws.
            SelectedUUTType = SelectedUUTClassification.UUTTypeList.FirstOrDefault(t => t.UUTTypeID == uutType.UUTTypeID);

            SearchDutConditionConfigManager.Instance.Load();
            // Condition configs are indexed by Name. ToDictionary throws on a duplicate key, so
            // names must be unique.
            SearchDutConditionConfigs = SearchDutConditionConfigManager.Instance.SearchDutConditionConfigs.ToDictionary(c => c.Name, c => c);
        }

        /// <summary>
        /// 创建DUT过滤器
        /// </summary>
        /// <returns></returns>
        List<FieldFilter<DUT>> CreateDutFilters()
        {
            // Builds fifteen filters, one per DUT column. Each filter reads its text through
            // GetFilterString and writes it back through SetFilterString. Both go through the
            // matching view model property, so a write also triggers that property's refresh.
            var ret = new List<FieldFilter<DUT>>();

            var t = typeof(DUT);
            // Property names are resolved by reflection. A name that is not a public property of
            // DUT makes GetProperty return null for that filter.
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("DUTNo"), GetFilterString = () =>
                {
                    return RegistrationNoFilter;
                }, SetFilterString = (s) =>
                {
                    RegistrationNoFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("SampleNo"), GetFilterString = () =>
                {
                    return SampleNoFilter;
                }, SetFilterString = (s) =>
                {
                    SampleNoFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("Name"), GetFilterString = () =>
                {
                    return DutNameFilter;
                }, SetFilterString = (s) =>
                {
                    DutNameFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("ExtendedBusinessType"), GetFilterString = () =>
                {
                    return JishiCheckTypeFilter;
                }, SetFilterString = (s) =>
                {
                    JishiCheckTypeFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("Model"), GetFilterString = () =>
                {
                    return ModelFilter;
                }, SetFilterString = (s) =>
                {
                    ModelFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("InputRange"), GetFilterString = () =>
                {
                    return InputRangeFilter;
                }, SetFilterString = (s) =>
                {
                    InputRangeFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("AccurateValue"), GetFilterString = () =>
                {
                    return AccuracyFilter;
                }, SetFilterString = (s) =>
                {
                    AccuracyFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("Manufacturer"), GetFilterString = () =>
                {
                    return ManufacturerFilter;
                }, SetFilterString = (s) =>
                {
                    ManufacturerFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("JishiOrderNo"), GetFilterString = () =>
                {
                    return JishiOrderNoFilter;
                }, SetFilterString = (s) =>
                {
                    JishiOrderNoFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("FactoryNo"), GetFilterString = () =>
                {
                    return FactoryNoFilter;
                }, SetFilterString = (s) =>
                {
                    FactoryNoFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("JishiOrderSingleNo"), GetFilterString = () =>
                {
                    return JishiOrderSingleNoFilter;
                }, SetFilterString = (s) =>
                {
                    JishiOrderSingleNoFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("ReserveNoTwo"), GetFilterString = () =>
                {
                    return JishiSNFilter;
                }, SetFilterString = (s) =>
                {
                    JishiSNFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("ReceivedDate"), GetFilterString = () =>
                {
                    return ReceivedDateFilter;
                }, SetFilterString = (s) =>
                {
                    ReceivedDateFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("Remark"), GetFilterString = () =>
                {
                    return RemarkFilter;
                }, SetFilterString = (s) =>
                {
                    RemarkFilter = s;
                } });
            ret.Add(new FieldFilter<DUT>() { FieldProperty = t.GetProperty("CalFee"), GetFilterString = () =>
                {
                    return JishiCalibrationFeeFilter;
                }, SetFilterString = (s) =>
                {
                    JishiCalibrationFeeFilter = s;
                } });
            return ret;
        }

        /// <summary>
        /// 清除过滤器
        /// </summary>
        public void ClearFilters()
        {
            // The flag stops each filter property setter from rebuilding FilteredDuts during the
            // loop. With fifteen filters that would mean up to fifteen rebuilds, so the list is
            // rebuilt only once afterwards.
            _IsClearingFilters = true;
            DutFieldFilters.ForEach(f => f.ClearFilter());
            _IsClearingFilters = false;
            RefreshFilteredDuts();
        }

        /// <summary>
        /// 刷新过滤后的Duts
        /// </summary>
        void RefreshFilteredDuts()
        {
            if (_IsClearingFilters) return;

            // Before the first search returns there is nothing to filter, so FilteredDuts stays as
            // it is.
            if (TaskSummaryList == null) return;

            // With filtering switched off, FilteredDuts becomes an unfiltered copy of
            // TaskSummaryList.
            if (!EnableFilter || DutFieldFilters.Count == 0)
            {
                FilteredDuts = new ObservableCollection<DUT>(TaskSummaryList);
                return;
            }

            //过滤
            var fDuts = new List<DUT>();
            // A DUT is kept only if all filters accept it. For example, 20 DUTs of which 4 pass
            // every filter give a FilteredDuts of 4. All stops at the first filter that rejects a
            // DUT.
            foreach (var dut in TaskSummaryList)
            {
                if (DutFieldFilters.All(f => f.CanAccept(dut)))
                {
                    fDuts.Add(dut);
                }
            }
            // A new collection is assigned each time, so the grid picks up the result through the
            // FilteredDuts change notice rather than through collection events.
            FilteredDuts = new ObservableCollection<DUT>(fDuts);
        }

        /// <summary>
        /// 选中的过滤后的DUTs发生改变
        /// </summary>
        /// <param name="e"></param>
        void SelectedFilteredDutsChanged(SelectionChangedEventArgs e)
        {
            // The selection is rebuilt from the grid's full SelectedItems, not from the added and
            // removed items in the event args. e.Source must be the DataGrid; otherwise the cast
            // yields null and the loop throws.
            SelectedTaskSummary = new ObservableCollection<DUT>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                DUT dut = (DUT)(e.Source as DataGrid).SelectedItems[i];
                SelectedTaskSummary.Add(dut);
            }
        }

        /// <summary>
        /// 开始任务（查询单台或多台设备进行检定）
        /// </summary>
        public void StartTask()
        {
            isSaveUUTs = false;
            Thread thread = new Thread(StartTaskRun);
            // A background thread does not keep the process alive if the application exits while
            // the conversion or save is still running.
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// 保存并开始任务（查询单台或多台设备并保存信息到库中，开始检定）
        /// </summary>
        public void SaveAndStartTask()
        {
            isSaveUUTs = true;
            Thread thread = new Thread(StartTaskRun);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 查询
        /// </summary>
        public void Find()
        {
            // The flag is only reset in the finally block of FindThreadRun. Calls made while a
            // search runs are folded into one search that starts when the current one ends.
            // Selection changes and the paging control all reach this method.
            lock (_SearchLock)
            {
                if (!_IsProcessingSearch)
                {
                    _IsProcessingSearch = true;
                    Thread thread = new Thread(FindThreadRun);
                    thread.IsBackground = true;
                    thread.Start();
                }
                else
                {
                    // Several calls during one search set the flag only once. At most one
                    // follow-up search runs, and it uses the field values current when it starts.
                    _IsSearchPending = true;
                }
            }
        }

        /// <summary>
        /// 清理开始日期
        /// </summary>
        private void ClearBeginTime()
        {
            this.BeginTime = null;
        }

        /// <summary>
        /// 清理结束日期
        /// </summary>
        private void ClearEndTime()
        {
            this.EndTime = null;
        }

        /// <summary>
        /// 搜索配置
        /// </summary>
        public void SearchConfig()
        {
            try
            {
                // The MEF import may not have been satisfied, so the visualizer is resolved from
                // the service locator on first use.
                if (_uiVisualizer == null)
                    _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();

                // The settings view model receives the current dictionary and exposes both the
                // edited set and the original set.
                SearchDutSettingsViewModel searchDutSettingsViewModel = new SearchDutSettingsViewModel(SearchDutConditionConfigs);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_SearchDutSettingsView", searchDutSettingsViewModel, this.MyViewWindow);
                // On OK the edited configs are adopted. On cancel or close the original set is put
                // back, so edits made in the dialog are discarded. An exception leaves the configs
                // as they were and is swallowed.
                if (dialogResult != null && dialogResult == true)
                {
                    SearchDutConditionConfigs = searchDutSettingsViewModel.SearchDutConditionConfigs;
                }
                else
                {
                    SearchDutConditionConfigs = searchDutSettingsViewModel.OriginSearchDutConditionConfigs;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 添加确认设备
        /// </summary>
        private void AddConfirmDut()
        {
            try
            {
                // Runs on the calling thread. With no selection nothing is saved and the dialog
                // stays open.
                if (SelectedTaskSummary == null || SelectedTaskSummary.Count() == 0)
                {
                    return;
                }
                // Saves the converted UUTs for the logged-in user, then closes the dialog with a
                // positive result. A failure is logged and shown, and the dialog does not close.
                UUTDAO.SaveUserPluginUUTs(GetUUTs(), null, true, GlobalParam.Instance.LoginUser.NewUserID);
                this.RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                MessageBox.Show(MyViewWindow, ex.Message);
            }
        }
        private ObservableCollection<UUT> GetUUTs()
        {
            ObservableCollection<UUT> uuts = new ObservableCollection<UUT>();
            // Each selected DUT contributes at most one UUT. DUTs without an Instrument are
            // skipped, and a failed conversion is logged and skipped. For example, three selected
            // DUTs with one missing Instrument give two UUTs.
            foreach (var item in SelectedTaskSummary)
            {
                try
                {
                    var inst = item.Instrument;
                    if(inst != null)
                    {
                        UUT uut = UUTDtoConverter.GetUUT(inst);
                        // Every UUT produced here has IsUserPluinUUT set.
                        uut.IsUserPluinUUT = true;
                        uuts.Add(uut);
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            return uuts;
        }
        public void StartTaskRun()
        {
            //在第二个查询之前保存第一个查询的参数，不知道为什么不保存的话会为null
            SaveSearchParam();
            // Reset first, so a run that ends early leaves an empty collection rather than the
            // previous run's UUTs.
            StartTaskUUTs = new ObservableCollection<UUT>();

            IsLoading = true;
            try
            {
                if (SelectedTaskSummary == null || SelectedTaskSummary.Count() == 0)
                {
                    return;
                }

                StartTaskUUTs = GetUUTs();
                // In save mode the UUTs are written to the database for the logged-in user.
                // Otherwise each one is only flagged IsTemporaryUUT and nothing is stored here.
                if (isSaveUUTs)
                    UUTDAO.SaveUserPluginUUTs(StartTaskUUTs, null, true, GlobalParam.Instance.LoginUser.NewUserID);
                else
                {
                    foreach (var item in StartTaskUUTs)
                    {
                        item.IsTemporaryUUT = true;
                    }
                }

                // Raised from the worker thread only after StartTaskUUTs holds the final list.
                this.RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                // The message box must be shown on the UI thread, so it is marshalled through the
                // window's dispatcher.
                MyViewWindow.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show(MyViewWindow, ex.Message);
                });
            }

            IsLoading = false;

        }

        /// <summary>
        /// 查询
        /// </summary>
        public void FindThreadRun()
        {
            try
            {
                // The fields just used for this search are written to the INI file before the
                // request is built.
                SaveSearchParam();

                // Both flags are restored in the finally block on every path, including the early
                // returns below.
                IsEnabledSearch = false;
                IsLoading = true;

                // The task type is derived from the selected UUT type. If SelectedUUTType is null,
                // the outer catch swallows the resulting exception and only the finally block
                // runs.
                TaskType taskType = ACalReportDataItemProcesser.GetTaskType(this.SelectedUUTType.UUTTypeID);
                // Page size and page number come from PagingInfo, so the platform returns only one
                // page. All later sorting, marking and filtering act on that page.
                var filterParams = new Param_Lims_GetTaskList()
                {
                    ApiProxyProfile = SelectedCalibrationMethod,
                    TaskTypes = new List<TaskType> { taskType },

                    TaskId = RegistrationNoString,

                    OrderNo = OrderNoString,                                   //委托书编号
                    OrderSingleNo = OrderSingleNoString,                       //合同编号
                    ManagementNum = SampleNoString,                            //样品编号
                    SerialNum = FactoryNoString,                               //出厂编号
                    Customer = JishiZSCompanyNameString,                       //企业名称
                    CertificateType = JishiCheckTypeString,                    //业务类型


                    EquipmentActualName = JishiApplianceActualNameString,      //设备名称

                    StartDate = BeginTime,
                    EndDate = EndTime,

                    PageSize = PagingInfo.ItemsCountPerPage,
                    PageNum = PagingInfo.QueryPageNumber
                };

                Result_Lims_GetTaskList response = null;

                List<DUT> result=new List<DUT>();
                try
                {
                    // GetTaskList is called synchronously on this worker thread through the
                    // default platform account's service.
                    ILimsApiService limsApiSerivce = MimeZo.Dto.Account.LimsPlatform.Default.LimsApiService;
                    response = limsApiSerivce.GetTaskList(filterParams);

                    // A non-OK status with a message ends the search without notice; the finally
                    // block still resets the flags, and TaskSummaryList keeps the previous
                    // results. A non-OK status without a message continues as if the call had
                    // succeeded.
                    if (response.Status != LimsResultStatus.OK && !string.IsNullOrEmpty(response.Message))
                    {
                        return;
                    }
                    // With no DUTs, the user sees an info message with a three-second countdown.
                    // From this worker thread, ShowModalInfo goes through ModalDialog and blocks
                    // until it closes. The earlier results stay in TaskSummaryList.
                    if (response.Duts == null || response.Duts.Count == 0)
                    {
                        IsLoading = false;
                        IsEnabledSearch = true;
                        ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NOQUERYRESULTS"), 3);
                        return;
                    }
                    result = response.Duts;
                }
                catch (Exception ex)
                {
                    // This runs on a worker thread, so the exception is shown through the window's
                    // dispatcher.
                    MyViewWindow.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show(MyViewWindow, ex.Message);
                    });
                }

                // When the platform call throws, result is still the empty list, so the grid is
                // cleared; response may be null here, so the paging step below counts result.
                TaskSummaryList = new ObservableCollection<DUT>(result.OrderByDescending(d => d.ReceivedDate));

                //已完成设定
                if (MimeZo.Utils.PluginConfig.Instance.CompletedItemIDs == null)
                {
                    // The completed IDs are loaded once, when the shared config has none yet, and
                    // reused by later searches.
                    MimeZo.Utils.PluginConfig.LoadCompletedItemIDs();
                }
                // DUTs whose DUTNo is in the list get IsCompleted set. All others are left as
                // returned.
                MarkCompleted(TaskSummaryList, MimeZo.Utils.PluginConfig.Instance.CompletedItemIDs);

                // Paging totals. If the response reports ItemsCount, that total is used with the
                // configured page size, for example 57 items at 20 per page. If a response has no
                // total, the returned rows count as the only page, so 12 rows give 12 per page and
                // 12 items. With no response, the configured page size stays and the count is
                // zero.
                int itemsCountPerPage = PagingInfo.ItemsCountPerPage;
                int itemsCount = result.Count;
                if (response?.PagingInfo != null && response.PagingInfo.ItemsCount.HasValue)
                {
                    itemsCount = (int)response.PagingInfo.ItemsCount.Value;
                }
                else if (response != null)
                {
                    itemsCountPerPage = result.Count;
                    itemsCount = result.Count;
                }

                // PagingInfo is updated through DispatcherInvoke, like the other UI-bound changes
                // this class makes from worker threads.
                DispatcherInvoke(() =>
                {
                    PagingInfo.ItemsCountPerPage = itemsCountPerPage;
                    PagingInfo.ItemsCount = itemsCount;
                    PagingInfo.SetPageNumber(PagingInfo.QueryPageNumber);
                });

                // Row numbers continue across pages. With a SkipCount of 40, the first row on this
                // page is numbered 41.
                TaskSummaryList.SetSequence(PagingInfo?.SkipCount + 1);

                RefreshFilteredDuts();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every path, including the early returns and the swallowed exceptions, so
                // IsLoading and IsEnabledSearch are always restored.
                IsLoading = false;
                IsEnabledSearch = true;
                lock (_SearchLock)
                {
                    _IsProcessingSearch = false;
                    if (_IsSearchPending)
                    {
                        _IsSearchPending = false;
                        // Find is called while the lock is still held. The monitor is reentrant
                        // and the processing flag was just cleared, so Find starts a fresh thread
                        // that picks up the current field values.
                        Find();
                    }
                }
            }

        }

        /// <summary>
        /// 查询参数
        /// </summary>
        public void LoadSearchParam()
        {
            // Keys are read with a leading space and must match the keys written by
            // SaveSearchParam exactly. Each property receives whatever ReadINIValue returns for
            // its key.
            RegistrationNoString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " RegistrationNoString");
            SampleNoString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " SampleNoString");
            OrderNoString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " OrderNoString");
            OrderSingleNoString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " OrderSingleNoString");
            SNString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " SNString");
            FactoryNoString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " FactoryNoString");
            PlanNoString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " PlanNoString");
            JishiZSCompanyNameString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " JishiZSCompanyNameString");
            JishiCheckTypeString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " JishiCheckTypeString");
            JishiApplianceActualNameString = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " JishiApplianceActualNameString");
            string tmpSelectedCalibrationMethod = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " SelectedCalibrationMethod");
            // A profile that fails to parse leaves the current one in place. A parsed profile goes
            // through the setter and may start a search.
            if (ApiProxyProfile.TryParse(tmpSelectedCalibrationMethod, out ApiProxyProfile selectedCalibrationMethod))
            {
                SelectedCalibrationMethod = selectedCalibrationMethod;
            }

            // EnableFilter is applied only when the stored text parses as a boolean. Applying it
            // also pushes the value into every column filter.
            if (bool.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " EnableFilter"), out bool isEnableFilter))
            {
                EnableFilter = isEnableFilter;
            }
        }

        /// <summary>
        /// 保存查询参数
        /// </summary>
        public void SaveSearchParam()
        {
            // Writes the text fields, the profile name and the filter switch under the SearchParam
            // section; BeginTime, EndTime and the column filter texts are not stored. It is called
            // at the start of each search and of each start run.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " RegistrationNoString", RegistrationNoString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " SampleNoString", SampleNoString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " OrderNoString", OrderNoString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " OrderSingleNoString", OrderSingleNoString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " SNString", SNString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " FactoryNoString", FactoryNoString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " PlanNoString", PlanNoString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " JishiZSCompanyNameString", JishiZSCompanyNameString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " JishiCheckTypeString", JishiCheckTypeString);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " JishiApplianceActualNameString", JishiApplianceActualNameString);
            // The profile is stored by Name and read back through ApiProxyProfile.TryParse.
            // SelectedCalibrationMethod must not be null here.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " SelectedCalibrationMethod",SelectedCalibrationMethod.Name);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchParam", " EnableFilter", EnableFilter.ToString());
        }

        /// <summary>
        /// 标记为已完成
        /// </summary>
        /// <param name="duts"></param>
        /// <param name="completedIDs"></param>
        public void MarkCompleted(ObservableCollection<DUT> duts, List<string> completedIDs)
        {
            // Only ever sets IsCompleted to true. A DUT that is not in completedIDs keeps whatever
            // value it already had. Both arguments must be non-null.
            foreach (var uc in duts)
            {
                if (completedIDs.Contains(uc.DUTNo))
                {
                    uc.IsCompleted = true;
                }
            }
        }



        /// <summary>
        /// The in-window dialog used when a message comes from a worker thread. ShowModalInfo
        /// replaces it for each message.
        /// </summary>
        private ModalDialogViewModel _ModalDialog = new ModalDialogViewModel();
        public ModalDialogViewModel ModalDialog
        {
            get { return _ModalDialog; }
            set
            {
                SetPropertyValue(ref _ModalDialog, value, () => ModalDialog);
            }
        }
        public MessageBoxResult ShowModalInfo(string content)
        {
            // A countdown of zero means the dialog never closes by itself; the wait lasts until it
            // is closed.
            return ShowModalInfo(content, 0);
        }

        public MessageBoxResult ShowModalInfo(string content, int countdownSeconds)
        {
            // On the UI thread, a blocking countdown message box is used and OK is returned. On
            // any other thread, the in-window dialog is shown and this thread waits for it.
            if (Application.Current.Dispatcher.Thread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), content, countdownSeconds);
                return MessageBoxResult.OK;
            }
            else
            {
                ModalDialog = ModalDialogViewModel.GetInfoDialog(content);
                return WaitDialogResult(countdownSeconds);
            }
        }
        MessageBoxResult WaitDialogResult(int countdown)
        {
            // Polls once a second while the dialog is open. With a countdown of 3, CountdownValue
            // shows 3, 2 and 1, and on the pass after three seconds have gone the default result
            // is taken and the loop stops. With a countdown of 0, only closing the dialog ends the
            // wait.
            var start = DateTime.Now;
            ModalDialog.CountdownValue = "";
            BeforeWaitDialog();
            while (ModalDialog.IsOpen)
            {
                var timeSpan = DateTime.Now - start;
                if (countdown > 0)
                {
                    if (timeSpan.TotalSeconds > countdown)
                    {
                        ModalDialog.Result = ModalDialog.DefaultResult;
                        break;
                    }

                    ModalDialog.CountdownValue = (countdown - (int)timeSpan.TotalSeconds).ToString();
                }

                // Sleeping blocks only the calling worker thread. ShowModalInfo routes UI-thread
                // calls elsewhere, so this wait never runs on the UI thread through that path.
                Thread.Sleep(1000);
            }
            // The dialog is marked closed on both ways out of the loop, and the result set by the
            // user or by the timeout is returned.
            ModalDialog.IsOpen = false;

            return ModalDialog.Result;
        }
        /// <summary>
        /// Hook called after the countdown text is reset and before polling starts. It is empty
        /// here, and derived classes can override it.
        /// </summary>
        protected virtual void BeforeWaitDialog()
        {
        }


    }
}
