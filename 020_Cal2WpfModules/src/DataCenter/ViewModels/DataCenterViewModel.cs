/*
 * Drives the data-center screen, which lists calibration records for the instrument type picked in
 * a tree and lets the user search, create, edit, copy, delete, calibrate, certify, print, export
 * and back up those records. Changing the tree selection resets the search fields and starts
 * RefreshCalibrationRecords, which reloads the profile list and the record grid through the DAO
 * classes and keeps the previously selected row where it can. Grid selection events fill
 * SelectedCalibrationDataes, and the record commands read that collection, or
 * SelectedCalibrationData for single-record actions. Edit-style actions open a data-program view
 * model found by key and refresh the grid when the dialog returns any result. SetAuthoritys sets
 * the IsShow flags from user permissions and product settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugin;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    /// <summary>
    /// Exported under this key so the module framework can find the view model by name; the class
    /// is the data-center module's main view model.
    /// </summary>
    [ExportViewModel("Cal2ModuleDataCenterViewModel")]
    public class DataCenterViewModel : ModuleViewModel
    {
        /// <summary>
        /// Becomes false after the first refresh, so GlobalDAO.Initialize runs only once per
        /// instance, on the first RefreshCalibrationRecords pass.
        /// </summary>
        private bool firstLoad = true;

        /// <summary>
        /// Filled in by the composition container and not by the constructor, so it is still null
        /// while the constructor runs; the dialog methods use it only later, from commands.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Builds every command, fills the lookup lists and search defaults, then selects the first
        /// tree node. That selection starts a refresh, so every list the refresh reads must already
        /// be set before that point.
        /// </summary>
        public DataCenterViewModel()
        {
            
            // The edit-type commands take CanEditSolution as their can-execute check, so they
            // report disabled while the grid list is null or empty.
            this.StartCalibrationCommand = new DelegateCommand(StartCalibration, () => this.CanEditSolution);
            this.RefreshCalibrationRecordCommand = new DelegateCommand(Refresh);
            this.OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyout);
            this.AddCommand = new DelegateCommand(AddTestData);
            this.EditCommand = new DelegateCommand(EditTestData, () => this.CanEditSolution);
            this.CopyCommand = new DelegateCommand(CopyTestData, () => this.CanEditSolution);
            this.DeleteCommand = new DelegateCommand(DeleteTestData, () => this.CanEditSolution);
            this.OpenCalProfileCommand = new DelegateCommand(OpenCalProfile);
            this.DoubleEditCalibrationRecordCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(DoubleEditCalibrationRecord);
            this.CalibrationRecordSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(CalRecordSelectionChanged);
            // Certificate build and preview can run only when the selected row has an industry
            // type and a Pass or UnPass result; see HasTestResult.
            this.BuildCertCommand = new DelegateCommand(BuildCert, () => HasTestResult);
            this.SearchCommand = new DelegateCommand(Search);
            this.ResetSearchCommand = new DelegateCommand(ResetSearch);
            this.ImportCommand = new DelegateCommand(Import);
            this.CertPreviewCommand = new DelegateCommand(CertPreview, () => HasTestResult);
            this.OnSelectedItemChangedCommand = new DelegateCommand<System.Windows.RoutedPropertyChangedEventArgs<Object>>(OnSelectedItemChanged);

            // The first entry is an empty string and the rest are localized audit states.
            // AuditStatusSelectedIndex indexes this list and is passed straight to the record
            // query, so the order of the entries matters.
            this.AuditStatusList = new List<string>()
            {
                "",
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOTAUDIT"),
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_PASS"),
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOPASS"),
            };


            // The record preview, print, export and backup-menu commands require a JJG record
            // (HasJJGRecord). The backup sub-commands after them have no can-execute check and
            // test their own input.
            this.PreviewRecordCommand = new DelegateCommand(PreviewRecord, () => HasJJGRecord);
            this.PrintRecordCommand = new DelegateCommand(PrintRecord, () => HasJJGRecord);
            this.ExportRecordCommand = new DelegateCommand(ExportRecord, () => HasJJGRecord);
            this.BackupCommand = new DelegateCommand(Backup, () => HasJJGRecord);
            this.BackupRecordCommand = new DelegateCommand(BackupRecord);
            this.BackupPreviewRecordCommand = new DelegateCommand(BackupPreviewRecord);
            this.BackupPrintRecordCommand = new DelegateCommand(BackupPrintRecord);
            this.BackupExportRecordCommand = new DelegateCommand(BackupExportRecord);


            // The date defaults here match those in ResetSearch. Setting DateSelectedIndex through
            // its setter also sets DatePickerEnable, because only index 0 disables the pickers.
            this.DateSelectedList = DateTypeHelper.GetDateTypeForDataCenter();
            DateSelectedIndex = 3;
            // The default search window runs from 30 days before now up to now. The query later
            // widens the end to the next midnight.
            this.SearchCalDateBegin = DateTime.Now.AddDays(-30);
            this.SearchCalDateEnd = DateTime.Now;
            this.SearchTagOfCertGenerated = "";
            // SearchTagOfCertGenerated is set before its list is loaded; an empty value makes the
            // setter clear SearchCertGenerated to null.
            this.SearchTagOfCertGeneratedList = TagOfCertGeneratedHelper.GetTagOfCertGeneratedHelper();
            // This must be set before the tree selection below, because that selection runs
            // Refresh, whose ResetSearch reads ResultStatusList[0].
            this.ResultStatusList = CalibrationRecordTestItemStatus.GetCalibrationDataStatus();

            this.NewVerificationRecordCommand = new DelegateCommand(NewVerificationRecord);
            this.NewCalibrationRecordCommand = new DelegateCommand(NewCalibrationRecord);

            // Loads the instrument-type tree at module permission level, then picks its first type
            // node. Assigning SelectedUUTTypeNode runs Refresh, which starts the first background
            // record load.
            UUTTypeNodeList = Cal2.Wpf.Business.Helper.UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.Module);
            SelectedUUTTypeNode = Cal2.Wpf.Business.Helper.UUTTypeTreeViewHelper.GetFirstUUTTypeNode(this.UUTTypeNodeList);
            // GetFirstUUTTypeNode may return null, for example when the tree is empty. In that
            // case nothing is expanded, and the refresh that already ran got a null node.
            if (SelectedUUTTypeNode != null)
            {
                SelectedUUTTypeNode.SelectAndExpand();
            }
            // The upload filter uses the same empty/Yes/No list as other yes-no conditions; index
            // 0, the empty entry, is the default.
            IsUploadRecordList = GetYesNoQueryCondition();

            IsUploadRecordSelectedIndex = 0;
        }

        #region //属性
        /// <summary>
        /// The root collection of the instrument-type tree. Initialize drills into it at three
        /// levels, so it expects nested Nodes.
        /// </summary>
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, "UUTTypeNodeList"); }
        }

        /// <summary>
        /// The tree node whose records are shown. Both the profile list and the record query are
        /// filtered by it.
        /// </summary>
        private TreeViewNode _SelectedUUTTypeNode;
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                // Reloads only when SetPropertyValue reports a change. Selecting the same node
                // again does not reset the search or requery.
                if (SetPropertyValue(ref _SelectedUUTTypeNode, value, "SelectedUUTTypeNode"))
                    Refresh();
            }
        }

        /// <summary>
        /// Replaced as a whole on each refresh, first by the DAO result and then by the sequenced
        /// copy; it is never edited item by item here.
        /// </summary>
        private ObservableCollection<CalibrationDataView> _CalibrationDataList;
        public ObservableCollection<CalibrationDataView> CalibrationDataList
        {
            get { return _CalibrationDataList; }
            set { SetPropertyValue(ref _CalibrationDataList, value, "CalibrationDataList"); }
        }

        /// <summary>
        /// The single current row. Edit, copy, preview and certificate actions read this, while
        /// batch actions read SelectedCalibrationDataes.
        /// </summary>
        private CalibrationDataView _SelectedCalibrationData;
        public CalibrationDataView SelectedCalibrationData
        {
            get { return _SelectedCalibrationData; }
            set { SetPropertyValue(ref _SelectedCalibrationData, value, "SelectedCalibrationData"); }
        }

        /// <summary>
        /// The multi-selection set. CalRecordSelectionChanged rebuilds it from the grid, and a
        /// refresh resets it to hold only the current row.
        /// </summary>
        private ObservableCollection<CalibrationDataView> _SelectedCalibrationDataes;
        public ObservableCollection<CalibrationDataView> SelectedCalibrationDataes
        {
            get { return _SelectedCalibrationDataes; }
            set { SetPropertyValue(ref _SelectedCalibrationDataes, value, "SelectedCalibrationDataes"); }
        }

        /// <summary>
        /// True only when exactly one row is selected; CalRecordSelectionChanged maintains it.
        /// </summary>
        private bool _IsEnableEdit = true;
        public bool IsEnableEdit
        {
            get { return _IsEnableEdit; }
            set { SetPropertyValue(ref _IsEnableEdit, value, "IsEnableEdit"); }
        }

        /// <summary>
        /// True when at least one row is selected and every selected row's instrument type exists
        /// and supports calibration.
        /// </summary>
        private bool _IsEnableStartCalibration;
        public bool IsEnableStartCalibration
        {
            get { return _IsEnableStartCalibration; }
            set { SetPropertyValue(ref _IsEnableStartCalibration, value, "IsEnableStartCalibration"); }
        }

        /// <summary>
        /// Computed, with no backing field, so no change notification is raised when the list
        /// changes; consumers must requery.
        /// </summary>
        public bool CanEditSolution
        {
            get { return (this.CalibrationDataList != null && this.CalibrationDataList.Count > 0); }
        }

        //选择校验方案Flyout状态
        private bool _OpenCalProfileVisibleFlyout;
        public bool OpenCalProfileVisibleFlyout
        {
            get { return _OpenCalProfileVisibleFlyout; }
            set { SetPropertyValue(ref _OpenCalProfileVisibleFlyout, value, "OpenCalProfileVisibleFlyout"); }
        }

        /// <summary>
        /// Set during each refresh from the user-enabled profiles for the selected tree node.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _AllUUTCalProfileList;
        private ObservableCollection<UUTConfiguration> _CurrentUUTTypeCalProfileList;
        public ObservableCollection<UUTConfiguration> CurrentUUTTypeCalProfileList
        {
            get { return _CurrentUUTTypeCalProfileList; }
            set { SetPropertyValue(ref _CurrentUUTTypeCalProfileList, value, "CurrentUUTTypeCalProfileList"); }
        }

        /// <summary>
        /// The profile that new records are created from. The refresh picks the first profile or
        /// the configured default, and the create methods reload it by ID before use.
        /// </summary>
        private UUTConfiguration _SelectedCalProfile;
        public UUTConfiguration SelectedCalProfile
        {
            get { return _SelectedCalProfile; }
            set { SetPropertyValue(ref _SelectedCalProfile, value, "SelectedCalProfile"); }
        }

        /// <summary>
        /// The create methods close the business-type menu before they do anything else.
        /// </summary>
        private bool _IsOpenSelectBizTypeMenu;
        public bool IsOpenSelectBizTypeMenu
        {
            get { return _IsOpenSelectBizTypeMenu; }
            set { SetPropertyValue(ref _IsOpenSelectBizTypeMenu, value, "IsOpenSelectBizTypeMenu"); }
        }


        /// <summary>
        /// True when a row is selected, has a non-null industry type ID and its result is Pass or
        /// UnPass. Rows still in calibration or without a result give false.
        /// </summary>
        public bool HasTestResult
        {
            get
            {
                if (SelectedCalibrationData != null && SelectedCalibrationData.UUTConfigurationIndustryTypeID != null)
                {
                    if (SelectedCalibrationData.TestResultStatus == CalibrationRecordTestItemStatus.Pass || SelectedCalibrationData.TestResultStatus == CalibrationRecordTestItemStatus.UnPass)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The same as HasTestResult, but also requires the row's industry type ID to equal the JJG
        /// type ID.
        /// </summary>
        public bool HasJJGTestResult
        {
            get
            {
                if (SelectedCalibrationData != null && SelectedCalibrationData.UUTConfigurationIndustryTypeID != null &&
                    SelectedCalibrationData.UUTConfigurationIndustryTypeID == IndustryStandardType.JJG.TypeID)
                {
                    if (SelectedCalibrationData.TestResultStatus == CalibrationRecordTestItemStatus.Pass || SelectedCalibrationData.TestResultStatus == CalibrationRecordTestItemStatus.UnPass)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True for any selected JJG row, whatever its test result; it gates the record preview,
        /// print, export and backup menu.
        /// </summary>
        public bool HasJJGRecord
        {
            get
            {
                if (SelectedCalibrationData != null && SelectedCalibrationData.UUTConfigurationIndustryTypeID != null &&
                    SelectedCalibrationData.UUTConfigurationIndustryTypeID == IndustryStandardType.JJG.TypeID)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Holds the empty/Yes/No options from GetYesNoQueryCondition.
        /// </summary>
        private ObservableCollection<string> _IsUploadRecordList;
        public ObservableCollection<string> IsUploadRecordList
        {
            get { return _IsUploadRecordList; }
            set { SetPropertyValue(ref _IsUploadRecordList, value, "IsUploadRecordList"); }
        }

        /// <summary>
        /// Passed as a raw index to the record query, so 0 is the empty entry, 1 is Yes and 2 is
        /// No.
        /// </summary>
        private int _IsUploadRecordSelectedIndex;
        public int IsUploadRecordSelectedIndex
        {
            get { return _IsUploadRecordSelectedIndex; }
            set { SetPropertyValue(ref _IsUploadRecordSelectedIndex, value, "IsUploadRecordSelectedIndex"); }
        }

        /// <summary>
        /// Backup only sets this to true to open the menu; no other shown code sets it.
        /// </summary>
        private bool _IsOpenBackupMenu;
        /// <summary>
        /// 是否打开备份菜单
        /// </summary>
        public bool IsOpenBackupMenu
        {
            get { return _IsOpenBackupMenu; }
            set { SetPropertyValue(ref _IsOpenBackupMenu, value, "IsOpenBackupMenu"); }
        }

        //选择查询条件Flyout状态
        private bool _OpenSearchVisibleFlyout;
        /// <summary>
        /// OpenSearchFlyout and OpenCalProfile each close the other flyout before toggling their
        /// own, so at most one of the two is open after either command.
        /// </summary>
        public bool OpenSearchVisibleFlyout
        {
            get { return _OpenSearchVisibleFlyout; }
            set { SetPropertyValue(ref _OpenSearchVisibleFlyout, value, "OpenSearchVisibleFlyout"); }
        }

        /// <summary>
        /// Each search text field is passed as is to GetCalibrationDataViewByCondition; ResetSearch
        /// sets them to empty strings, not null.
        /// </summary>
        private string _SearchOrderNo;
        public string SearchOrderNo
        {
            get { return _SearchOrderNo; }
            set { SetPropertyValue(ref _SearchOrderNo, value, "SearchOrderNo"); }
        }

        private string _SearchUUTName;
        public string SearchUUTName
        {
            get { return _SearchUUTName; }
            set { SetPropertyValue(ref _SearchUUTName, value, "SearchUUTName"); }
        }

        private List<CalibrationRecordTestItemStatus> _ResultStatusList;
        public List<CalibrationRecordTestItemStatus> ResultStatusList
        {
            get { return _ResultStatusList; }
            set { SetPropertyValue(ref _ResultStatusList, value, "ResultStatusList"); }
        }

        /// <summary>
        /// ResetSearch sets this to the first entry of ResultStatusList.
        /// </summary>
        private CalibrationRecordTestItemStatus _ResultStatusSelectedItem;
        public CalibrationRecordTestItemStatus ResultStatusSelectedItem
        {
            get { return _ResultStatusSelectedItem; }
            set { SetPropertyValue(ref _ResultStatusSelectedItem, value, "ResultStatusSelectedItem"); }
        }

        private string _SearchUUTFactoryNo;
        public string SearchUUTFactoryNo
        {
            get { return _SearchUUTFactoryNo; }
            set { SetPropertyValue(ref _SearchUUTFactoryNo, value, "SearchUUTFactoryNo"); }
        }

        private string _SearchUUTCustomN;
        public string SearchUUTCustomN
        {
            get { return _SearchUUTCustomN; }
            set { SetPropertyValue(ref _SearchUUTCustomN, value, "SearchUUTCustomN"); }
        }

        private string _SearchUUTSampleNo;
        public string SearchUUTSampleNo
        {
            get { return _SearchUUTSampleNo; }
            set { SetPropertyValue(ref _SearchUUTSampleNo, value, "SearchUUTSampleNo"); }
        }

        private string _SearchUUTReserveNoOne;
        public string SearchUUTReserveNoOne
        {
            get { return _SearchUUTReserveNoOne; }
            set { SetPropertyValue(ref _SearchUUTReserveNoOne, value, "SearchUUTReserveNoOne"); }
        }

        private string _SearchUUTReserveNoTwo;
        public string SearchUUTReserveNoTwo
        {
            get { return _SearchUUTReserveNoTwo; }
            set { SetPropertyValue(ref _SearchUUTReserveNoTwo, value, "SearchUUTReserveNoTwo"); }
        }

        private string _SearchCustomer;
        public string SearchCustomer
        {
            get { return _SearchCustomer; }
            set { SetPropertyValue(ref _SearchCustomer, value, "SearchCustomer"); }
        }

        /// <summary>
        /// A three-state filter: null means no filter, and true or false ask for generated or
        /// not-generated certificates. It is derived from SearchTagOfCertGenerated.
        /// </summary>
        private bool? _SearchCertGenerated;
        public bool? SearchCertGenerated
        {
            get { return _SearchCertGenerated; }
            set { SetPropertyValue(ref _SearchCertGenerated, value, "SearchCertGenerated"); }
        }

        private string _SearchTagOfCertGenerated;
        public string SearchTagOfCertGenerated
        {
            get { return _SearchTagOfCertGenerated; }
            set
            {
                // Converts the localized tag to the nullable flag by comparing it with the Yes and
                // No strings. For example, the Yes text gives true, the No text gives false, and
                // an empty or unmatched string gives null.
                if (SetPropertyValue(ref _SearchTagOfCertGenerated, value, "SearchTagOfCertGenerated"))
                {
                    if (string.IsNullOrEmpty(value))
                        SearchCertGenerated = null;
                    else
                    {
                        if (value == LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"))
                            SearchCertGenerated = true;
                        else if (value == LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"))
                            SearchCertGenerated = false;
                        else
                            SearchCertGenerated = null;
                    }
                }
            }
        }

        /// <summary>
        /// Supplied by TagOfCertGeneratedHelper. Its entries must match the LANG_UICOMMAND_YES and
        /// LANG_UICOMMAND_NO strings for the setter above to map them.
        /// </summary>
        private List<string> _SearchTagOfCertGeneratedList;
        public List<string> SearchTagOfCertGeneratedList
        {
            get { return _SearchTagOfCertGeneratedList; }
            set { SetPropertyValue(ref _SearchTagOfCertGeneratedList, value, "SearchTagOfCertGeneratedList"); }
        }

        private string _SearchUUTModel;
        public string SearchUUTModel
        {
            get { return _SearchUUTModel; }
            set { SetPropertyValue(ref _SearchUUTModel, value, "SearchUUTModel"); }
        }

        /// <summary>
        /// The date-type options from DateTypeHelper. DateSelectedIndex indexes them and is passed
        /// to the record query.
        /// </summary>
        private List<string> _DateSelectedList;
        public List<string> DateSelectedList
        {
            get { return _DateSelectedList; }
            set { SetPropertyValue(ref _DateSelectedList, value, "DateSelectedList"); }
        }

        private int _DateSelectedIndex;
        public int DateSelectedIndex
        {
            get { return _DateSelectedIndex; }
            set
            {
                // DatePickerEnable is updated before the index and on every assignment, even when
                // the index is unchanged. Index 0 disables the date pickers and any other index
                // enables them.
                if (value == 0)
                    DatePickerEnable = false;
                else
                    DatePickerEnable = true;

                SetPropertyValue(ref _DateSelectedIndex, value, "DateSelectedIndex");
            }
        }

        private bool _DatePickerEnable;
        public bool DatePickerEnable
        {
            get { return _DatePickerEnable; }
            set { SetPropertyValue(ref _DatePickerEnable, value, "DatePickerEnable"); }
        }


        /// <summary>
        /// The lower bound of the date filter, used as is in the query.
        /// </summary>
        private DateTime _SearchCalDateBegin;
        public DateTime SearchCalDateBegin
        {
            get { return _SearchCalDateBegin; }
            set { SetPropertyValue(ref _SearchCalDateBegin, value, "SearchCalDateBegin"); }
        }

        /// <summary>
        /// The upper bound of the date filter. The query receives the next day's midnight, so a
        /// value at 14:20 on day N becomes 00:00 on day N+1.
        /// </summary>
        private DateTime _SearchCalDateEnd;
        public DateTime SearchCalDateEnd
        {
            get { return _SearchCalDateEnd; }
            set { SetPropertyValue(ref _SearchCalDateEnd, value, "SearchCalDateEnd"); }
        }

        /// <summary>
        /// Copied from moduleInfo in Initialize. When it is true, Initialize does not select a
        /// default tree node.
        /// </summary>
        private bool _HandlingNavigationMessage;
        /// <summary>
        /// 标示是否是处理界面跳转消息的结果
        /// </summary>
        public bool HandlingNavigationMessage
        {
            get { return _HandlingNavigationMessage; }
            set { SetPropertyValue(ref _HandlingNavigationMessage, value, "HandlingNavigationMessage"); }
        }

        private List<string> _AuditStatusList;
        public List<string> AuditStatusList
        {
            get { return _AuditStatusList; }
            set { SetPropertyValue(ref _AuditStatusList, value, "AuditStatusList"); }
        }

        /// <summary>
        /// Indexes AuditStatusList and is passed to the record query as is.
        /// </summary>
        private int _AuditStatusSelectedIndex;
        public int AuditStatusSelectedIndex
        {
            get { return _AuditStatusSelectedIndex; }
            set
            {
                if (SetPropertyValue(ref _AuditStatusSelectedIndex, value, "AuditStatusSelectedIndex"))
                {
                    // Index 1 is the "not audited" entry of AuditStatusList. When it is chosen
                    // while DateSelectedIndex is 5, the date filter drops back to index 0, which
                    // also disables the date pickers.
                    if (value == 1 && DateSelectedIndex == 5)
                        DateSelectedIndex = 0;
                }
            }
        }
        #endregion

        #region//方法
        /// <summary>
        /// 搜索
        /// </summary>
        private void Search()
        {
            // Searches with the current field values and does not reset them, unlike Refresh. Only
            // exceptions thrown while starting the refresh are caught here.
            try
            {
                RefreshCalibrationRecords();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 重置搜索条件
        /// </summary>
        private void ResetSearch()
        {
            // Puts every search field back to the constructor defaults. It runs inside Refresh, so
            // any tree selection change discards the user's search criteria.
            this.SearchOrderNo = string.Empty;
            this.SearchUUTName = string.Empty;
            this.SearchUUTFactoryNo = string.Empty;
            this.SearchUUTCustomN = string.Empty;
            this.SearchUUTSampleNo = string.Empty;
            this.SearchUUTReserveNoOne = string.Empty;
            this.SearchUUTReserveNoTwo = string.Empty;
            this.SearchCustomer = string.Empty;
            this.SearchUUTModel = string.Empty;
            // Assumes ResultStatusList has at least one entry; an empty list throws here.
            this.ResultStatusSelectedItem = this.ResultStatusList[0];
            this.DateSelectedIndex = 3;
            this.SearchCalDateBegin = DateTime.Now.AddDays(-30);
            this.SearchCalDateEnd = DateTime.Now;
            // Going through the setter also clears SearchCertGenerated to null, because the value
            // is empty.
            this.SearchTagOfCertGenerated = "";
            this.AuditStatusSelectedIndex = 0;


            this.IsUploadRecordSelectedIndex = 0;
        }

        /// <summary>
        /// 刷新界面数据
        /// </summary>
        private void Refresh()
        {
            // Order matters: the filters are cleared first, so the query below runs with the
            // defaults.
            ResetSearch();
            RefreshCalibrationRecords();
        }

        /// <summary>
        /// 更新校验记录
        /// </summary>
        public void RefreshCalibrationRecords()
        {
            // A new background thread is created for every refresh. It only raises the wait flag
            // and passes the real work to the dispatcher, because the body sets bound collections
            // and properties.
            Thread refreshThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Set on the worker thread before the dispatched work. The finally block
                    // clears it once DispatcherInvoke returns or throws.
                    IsWaittingStatus = true;
                    DispatcherInvoke(new Action(() =>
                    {
                        // The first refresh initializes the global data access with false before
                        // any DAO query; later refreshes skip this.
                        if (firstLoad)
                        {
                            Cal2.DataAccess.GlobalDAO.Initialize(false);
                            firstLoad = false;
                        }

                        // The profile list is reloaded on every refresh, so SelectedCalProfile is
                        // picked again below each time.
                        CurrentUUTTypeCalProfileList = Cal2.DataAccess.Config.UUTProfileDAO.GetUserEnableProfiles(SelectedUUTTypeNode);
                        int uutTypeID = 0;

                        // A default profile is sought only when the node is a UUTTypeTreeviewNode
                        // whose DataContext is a UUTType. Other nodes, such as group nodes, just
                        // take the first profile.
                        if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
                        {
                            if (SelectedUUTTypeNode.DataContext is UUTType)
                            {
                                uutTypeID = (SelectedUUTTypeNode.DataContext as UUTType).UUTTypeID;
                                // Finds the industry-standard setting for this type ID. A match
                                // can override the first-profile choice with its
                                // DefaultIndustryStandardID.
                                var isSettings = DomainModel.TestConfiguration.GlobalParam.Instance.IndustryStandardSettings.FirstOrDefault(t => t.UUTTypeID == uutTypeID);

                                //默认选中第一个
                                SelectedCalProfile = CurrentUUTTypeCalProfileList.FirstOrDefault();

                                if (isSettings != null)
                                {
                                    // If the configured default ID is not among the user's enabled
                                    // profiles, the first profile stays selected.
                                    var defaultProfile = CurrentUUTTypeCalProfileList.FirstOrDefault(t => t.ID.Equals((isSettings.DefaultIndustryStandardID)));
                                    if (defaultProfile != null)
                                        SelectedCalProfile = defaultProfile;
                                }
                            }
                        }
                        else
                        {
                            // FirstOrDefault gives null for an empty profile list, and the create
                            // commands then return without acting.
                            SelectedCalProfile = CurrentUUTTypeCalProfileList.FirstOrDefault();
                        }

                        // The selected row's DataID is saved before the list is replaced, so the
                        // same record can be reselected in the new list.
                        string tempSelectedCalibrationDataID = SelectedCalibrationData != null ? SelectedCalibrationData.DataID : "";
                        // Every filter goes in one call with paging turned off. The end date is
                        // moved to the next midnight so the whole end day is included.
                        CalibrationDataList = Cal2.DataAccess.DataClass.CalibrationDataViewDAO.GetCalibrationDataViewByCondition(Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig.NoPaging, SelectedUUTTypeNode, SearchOrderNo, ResultStatusSelectedItem, SearchUUTName, SearchUUTFactoryNo, SearchUUTCustomN, SearchUUTSampleNo, SearchUUTReserveNoOne, SearchUUTReserveNoTwo, SearchCustomer, SearchCertGenerated, SearchUUTModel, DateSelectedIndex, SearchCalDateBegin, SearchCalDateEnd.AddDays(1).Date, AuditStatusSelectedIndex, IsUploadRecordSelectedIndex, false);

                        // SetCollectionSequence returns the collection that is displayed,
                        // replacing the raw query result.
                        CalibrationDataList = Cal2.Core.Services.SequencingService.SetCollectionSequence<CalibrationDataView>(CalibrationDataList);

                        // An empty or null result clears the single selection.
                        // SelectedCalibrationDataes and IsEnableStartCalibration then keep their
                        // earlier values.
                        if (CalibrationDataList == null || CalibrationDataList.Count == 0)
                            SelectedCalibrationData = null;
                        else
                        {
                            // The saved ID is reused if the record is still present; otherwise the
                            // first row is taken. For example, if the selected record was deleted,
                            // row 0 becomes current.
                            if (tempSelectedCalibrationDataID != string.Empty)
                            {
                                var temp = CalibrationDataList.Where(t => t.DataID == tempSelectedCalibrationDataID).FirstOrDefault();
                                SelectedCalibrationData = temp != null ? temp : CalibrationDataList[0];
                            }
                            else
                                SelectedCalibrationData = CalibrationDataList[0];

                            // The multi-selection shrinks to the current row, so batch commands
                            // act on one record until the grid reports a new selection.
                            SelectedCalibrationDataes = new ObservableCollection<CalibrationDataView>() { SelectedCalibrationData };

                            //检查被检类型是否允许校准
                            UUTType uutType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType((int)SelectedCalibrationData.UUTTypeID);
                            // Calibration can start only if the current row's instrument type
                            // exists and supports calibration. The cast expects UUTTypeID to have
                            // a value.
                            if (uutType == null || !uutType.SupportCalibration)
                            {
                                IsEnableStartCalibration = false;
                            }
                            else
                            {
                                IsEnableStartCalibration = true;
                            }
                        }
                    }));
                }
                catch (Exception exp)
                {
                    ExceptionHelper.HandleException(exp);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            }));
            // Marked as a background thread so it does not keep the process alive at shutdown. The
            // UI culture is copied onto it before it starts so localized strings resolve the same
            // way.
            refreshThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(refreshThread);
            refreshThread.Start();
        }

        private void OnSelectedItemChanged(System.Windows.RoutedPropertyChangedEventArgs<Object> e)
        {
            // Tree items that are not TreeViewNode become null through the as cast. A changed
            // value triggers Refresh through the setter.
            this.SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }
        #endregion


        /// <summary>
        /// A new collection is built on each call: an empty entry first, then the localized Yes and
        /// No strings.
        /// </summary>
        private ObservableCollection<string> GetYesNoQueryCondition()
        {
            return new ObservableCollection<string>()
            {
                "",
                LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),
                LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"),
            };
        }

        /// <summary>
        /// The base initialization runs first; then the flag for hiding instrument types comes from
        /// the installer profile.
        /// </summary>
        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            base.Initialize(app, moduleInfo);

            this.IsHideInstrumentTypes = Cal2.Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.IsHideDataCenterInstrumentTypes;

            // The navigation flag is read and then cleared on moduleInfo, so it applies to this
            // initialization only. When it is set, the tree keeps whatever selection the
            // navigation made.
            this.HandlingNavigationMessage = moduleInfo.IsHandlingNavigationMessage;
            moduleInfo.IsHandlingNavigationMessage = false;
            if (!this.HandlingNavigationMessage)
            {
                if (this.UUTTypeNodeList != null && this.UUTTypeNodeList.Count > 0)
                {
                    // Picks the first node two levels below the first root. This expects at least
                    // three levels of nesting and throws if one is missing.
                    this.SelectedUUTTypeNode = this.UUTTypeNodeList[0].Nodes[0].Nodes[0];
                    this.SelectedUUTTypeNode.SelectAndExpand();
                }
            }
        }



        private void OpenCalProfile()
        {
            // Closes the search flyout first so the profile flyout does not open on top of it.
            if (this.OpenSearchVisibleFlyout == true)
                this.OpenSearchVisibleFlyout = false;
            this.OpenCalProfileVisibleFlyout = !this.OpenCalProfileVisibleFlyout;
        }

        #region // 新建/编辑/复制/删除 
        private void AddTestData()
        {
            try
            {
                // Nothing happens without a selected profile, for example when the selected type
                // has no enabled profiles.
                if ((this.SelectedCalProfile == null))
                {
                    return;
                };

                // The profile is reloaded by ID so the full configuration, including
                // DataProcessorDefinition, is current. The selected item is then replaced by the
                // reloaded object.
                this.SelectedCalProfile = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile(SelectedCalProfile.ID);

                bool isCalibrationMode = false;
                // JJG profiles follow the global calibration-mode setting; every other standard is
                // always created in calibration mode.
                if (this.SelectedCalProfile.StandardType == IndustryStandardType.JJG)
                {
                    isCalibrationMode = DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode;
                }
                else
                {
                    isCalibrationMode = true;
                }

                // The data-program key names the editor view model. An empty key skips creation
                // silently, and so does a key the locator cannot resolve.
                string dataProgramKey = this.SelectedCalProfile.DataProcessorDefinition.DataProgram;
                object view = null;
                bool? result = null;
                 Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase viewModel = null;
                if (!string.IsNullOrEmpty(dataProgramKey))
                {
                    if (!Cal2.Core.Services.ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgramKey, out view))
                        return;
                    viewModel = view as Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase;

                    // The new record is tagged as coming from the data program and is then passed
                    // to the editor, which initializes it, before SmartAuditRecord runs on it.
                    Cal2.DomainModel.Calibration.CalibrationRecord calRecord = new Cal2.DomainModel.Calibration.CalibrationRecord();
                    calRecord.UUTConfiguration = this.SelectedCalProfile;
                    calRecord.JJGCalibrationMode = isCalibrationMode;
                    calRecord.DataSource = Cal2.DomainModel.Calibration.CalRecordDataSource.DataProgram;
                    viewModel.InitializeCalibrationRecord(calRecord);;

                    Cal2.DataAccess.DataClass.CalibrationDataDAO.SmartAuditRecord(calRecord);
                    // Any non-null dialog result, true or false, triggers a reload; a null result
                    // leaves the grid as it was.
                    result = ModuleManager.Instance.ShowView(_uiVisualizer, viewModel.View, viewModel);

                    if (result.HasValue)
                    {
                        RefreshCalibrationRecords();
                    }
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }

        /// <summary>
        /// Builds a new JJG record with calibration mode off. Unlike AddTestData it sets no
        /// DataSource, does not call SmartAuditRecord and has no try/catch.
        /// </summary>
        private void NewVerificationRecord()
        {
            this.IsOpenSelectBizTypeMenu = false;

            if (this.SelectedCalProfile == null)
            {
                return;
            }

            // Reloads the profile by ID, as AddTestData does, before its data-program key is read.
            this.SelectedCalProfile = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile(SelectedCalProfile.ID);

            string dataProgramKey = this.SelectedCalProfile.DataProcessorDefinition.DataProgram;
            object view = null;
            bool? result = null;
            Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase viewModel = null;
            if (!string.IsNullOrEmpty(dataProgramKey))
            {
                if (!Cal2.Core.Services.ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgramKey, out view))
                    return;
                viewModel = view as Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase;

                Cal2.DomainModel.Calibration.CalibrationRecord calRecord = new Cal2.DomainModel.Calibration.CalibrationRecord();
                calRecord.UUTConfiguration = this.SelectedCalProfile;
                calRecord.JJGCalibrationMode = false;
                viewModel.InitializeCalibrationRecord(calRecord);

                result = ModuleManager.Instance.ShowView(_uiVisualizer, viewModel.View, viewModel);

                if (result.HasValue)
                {
                    RefreshCalibrationRecords();
                }
            }
        }

        /// <summary>
        /// The same as NewVerificationRecord except that JJGCalibrationMode is true.
        /// </summary>
        private void NewCalibrationRecord()
        {
            this.IsOpenSelectBizTypeMenu = false;

            if (this.SelectedCalProfile == null)
            {
                return;
            }

            this.SelectedCalProfile = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile(SelectedCalProfile.ID);

            string dataProgramKey = this.SelectedCalProfile.DataProcessorDefinition.DataProgram;
            object view = null;
            bool? result = null;
            Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase viewModel = null;
            if (!string.IsNullOrEmpty(dataProgramKey))
            {
                if (!Cal2.Core.Services.ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgramKey, out view))
                    return;
                viewModel = view as Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase;

                Cal2.DomainModel.Calibration.CalibrationRecord calRecord = new Cal2.DomainModel.Calibration.CalibrationRecord();
                calRecord.UUTConfiguration = this.SelectedCalProfile;
                calRecord.JJGCalibrationMode = true;
                viewModel.InitializeCalibrationRecord(calRecord);

                result = ModuleManager.Instance.ShowView(_uiVisualizer, viewModel.View, viewModel);

                if (result.HasValue)
                {
                    RefreshCalibrationRecords();
                }
            }
        }

        /// <summary>
        /// Opens the selected record in its own profile's editor. The profile comes from the
        /// record's UUTConfigurationID, not from SelectedCalProfile.
        /// </summary>
        private void EditTestData()
        {
            try
            {
                Cal2.DomainModel.TestConfiguration.UUTConfiguration uutConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile(SelectedCalibrationData.UUTConfigurationID);

                string dataProgramKey = uutConfiguration.DataProcessorDefinition.DataProgram;

                object view = null;
                bool? result = null;
                Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase viewModel = null;
                if (!string.IsNullOrEmpty(dataProgramKey))
                {
                    if (!Cal2.Core.Services.ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgramKey, out view))
                        return;
                    viewModel = view as Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase;

                    // The grid row is turned into full calibration data and then into a
                    // CalibrationRecord that the editor can load.
                    Cal2.DomainModel.TestConfiguration.CalibrationData calibrationData = Cal2.DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                    Cal2.DomainModel.Calibration.CalibrationRecord calRecord = Cal2.DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(calibrationData);

                    // Records that already have a Pass or UnPass result are opened with item
                    // selection locked; other results leave IsEnableEditSelectItem as the view
                    // model set it.
                    if (calRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || calRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                        viewModel.IsEnableEditSelectItem = false;

                    viewModel.CreateByCalibrationRecord(calRecord);

                    result = ModuleManager.Instance.ShowView(_uiVisualizer, viewModel.View, viewModel);

                    if (result.HasValue)
                    {
                        RefreshCalibrationRecords();
                    }
                }

            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }

        /// <summary>
        /// Opens a copy of the selected record as a new record in the same editor, keeping its
        /// configuration and UUT data but clearing identity, review and output fields.
        /// </summary>
        private void CopyTestData()
        {
            try
            {
                Cal2.DomainModel.TestConfiguration.UUTConfiguration uutConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile(SelectedCalibrationData.UUTConfigurationID);

                string dataProgramKey = uutConfiguration.DataProcessorDefinition.DataProgram;
                object view = null;
                bool? result = null;
                Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase viewModel = null;
                if (!string.IsNullOrEmpty(dataProgramKey))
                {
                    if (!Cal2.Core.Services.ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgramKey, out view))
                        return;
                    viewModel = view as Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase;

                    Cal2.DomainModel.TestConfiguration.CalibrationData calibrationData = Cal2.DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                    Cal2.DomainModel.Calibration.CalibrationRecord calRecord = Cal2.DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(calibrationData);

                    //清空除了菜单选择的出厂编号和自编编号以外的UUT信息配置数据
                    calRecord.CreateDate = DateTime.Now;
                    // Ownership moves to the current login user. With RecordID set to null, the
                    // copy carries no link to the source record's ID.
                    calRecord.Operator = App.LoginUser;
                    calRecord.RecordID = null;

                    calRecord.UpdateDate = DateTime.Now;
                    calRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
                    calRecord.CalibrationInfo.Verifier = DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.FullName;

                    // The due date is recalculated from the new calibration date (now) and the
                    // source interval; the interval value is cast to int.
                    calRecord.CalibrationInfo.DueDate = DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calRecord.CalibrationInfo.CalibrationDate, (int)calRecord.CalibrationInfo.CalIntervalValue, calRecord.CalibrationInfo.CalIntervalDateTypeObject);
                    calRecord.CalibrationInfo.Approver = null;
                    calRecord.CalibrationInfo.VerificationDate = null;
                    calRecord.CalibrationInfo.Auditor = null;
                    calRecord.CalibrationInfo.AuditStatus = null;
                    calRecord.CalibrationInfo.UploadStatus = null;
                    calRecord.CalibrationInfo.UploadDate = null;

                    calRecord.RecordBackupPath = calRecord.RecordFilePath = "";
                    calRecord.UploadStatus = null;
                    calRecord.UploadDate = null;
                    // When the plugin profile does not supply record numbers, the serial-number
                    // DAO issues one, and the SerialNumber object is also handed to the view
                    // model. Otherwise the user plugin provides the number.
                    if (!Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
                    {
                        //记录编号
                        SerialNumber serialNumber = Cal2.DataAccess.DataClass.SerialNumberDAO.GetUUTRecordNo(calRecord.UUTConfiguration.CurrentUUTType.ClassID, calRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, calRecord.UUTInfo.UUTName, true);
                        // If no serial number is returned, RecordNo keeps the value copied from
                        // the source, and the view model gets a null SerialNumber.
                        if (serialNumber != null)
                        {
                            calRecord.CalibrationInfo.RecordNo = serialNumber.CurrentSerialNumberString;
                        }


                        viewModel.SerialNumber = serialNumber;
                    }
                    else
                    {
                        calRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calRecord.UUTConfiguration.CurrentUUTType);
                    }

                    // The certificate number is cleared, so certificate actions on the copy later
                    // take the path for records without a number.
                    calRecord.CalibrationInfo.CertificateNo = "";
                    calRecord.SourceCalData = null;

                    viewModel.CreateByCalibrationRecord(calRecord);
                    // Set after CreateByCalibrationRecord, so this is the value the view model
                    // holds when the dialog opens.
                    viewModel.IsNew = true;
                    Cal2.DataAccess.DataClass.CalibrationDataDAO.SmartAuditRecord(calRecord);
                    result = ModuleManager.Instance.ShowView(_uiVisualizer, viewModel.View, viewModel);

                    if (result.HasValue)
                    {
                        RefreshCalibrationRecords();
                    }
                }

            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }
        #endregion

        /// <summary>
        /// 打开/关闭搜索浮层
        /// </summary>
        private void OpenSearchFlyout()
        {
            if (this.OpenCalProfileVisibleFlyout == true)
                this.OpenCalProfileVisibleFlyout = false;
            this.OpenSearchVisibleFlyout = !this.OpenSearchVisibleFlyout;
        }

        /// <summary>
        /// 删除测试数据
        /// </summary>
        private void DeleteTestData()
        {
            try
            {
                string caption = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"); ;
                string message = LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE");
                // Anything but Yes on the confirmation cancels the delete before any data is
                // touched.
                bool r = ACalMessageBox.ShowQuestion(caption, message) == MessageBoxResult.Yes;
                if (!r)
                    return;

                // A non-empty multi-selection is deleted as a batch. Otherwise the single current
                // row is deleted by DataID, and SelectedCalibrationData must then be non-null.
                if (this.SelectedCalibrationDataes != null && SelectedCalibrationDataes.Count > 0)
                {
                    if (Cal2.DataAccess.DataClass.CalibrationDataDAO.DeleteCollection(SelectedCalibrationDataes))
                    {
                        // The reload runs only when the DAO reports success; the system-log block
                        // below runs either way.
                        RefreshCalibrationRecords();
                    }
                }
                else
                {
                    if (Cal2.DataAccess.DataClass.CalibrationDataDAO.Delete(this.SelectedCalibrationData.DataID))
                    {
                        RefreshCalibrationRecords();
                    }
                }

                //系统日志
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsRecordSystemLog)
                {
                    // A log entry is written only when system logging is on. It records the class,
                    // the tree node name, the operation and the DataNumber of each item in
                    // SelectedCalibrationDataes; the name list is passed empty.
                    DomainModel.SystemLog systemLog = new DomainModel.SystemLog();
                    string className = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                    string uutTypeName = SelectedUUTTypeNode.Name;
                    string operateName = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD");

                    List<string> uutNumbers = new List<string>();
                    List<string> uutNameList = new List<string>();
                    foreach (CalibrationDataView uutView in this.SelectedCalibrationDataes)
                    {
                        uutNumbers.Add(uutView.DataNumber);
                    }
                    systemLog = DomainModel.SystemLog.CreateLog(className, uutTypeName, operateName, uutNumbers, uutNameList);
                    DataAccess.DataClass.SystemLogDAO SystemLogDAO = new Cal2.DataAccess.DataClass.SystemLogDAO();
                    bool isSuccess = SystemLogDAO.AddLog(systemLog);
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }

        /// <summary>
        /// Double clicks on the scroll bar area or on a column header are marked handled and
        /// ignored, so they do not open the editor.
        /// </summary>
        private void DoubleEditCalibrationRecord(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }

            // Only opens the editor when the grid has rows, and marks the event handled so it does
            // not travel further.
            if (CalibrationDataList != null && CalibrationDataList.Count > 0)
            {
                EditTestData();
                e.Handled = true;
            }
        }

        //选择数据改变
        private void CalRecordSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Becomes true if any selected row's type is missing or does not support calibration.
            bool isNotEnable = false;

            // A new collection is built from the DataGrid's SelectedItems on every change. The
            // event source must be the DataGrid and every item a CalibrationDataView, or the casts
            // fail.
            SelectedCalibrationDataes = new ObservableCollection<CalibrationDataView>();
            for (int i = 0; i < (e.Source as System.Windows.Controls.DataGrid).SelectedItems.Count; i++)
            {
                CalibrationDataView data = (CalibrationDataView)(e.Source as System.Windows.Controls.DataGrid).SelectedItems[i];

                SelectedCalibrationDataes.Add(data);

                //检查被检类型是否允许校准
                UUTType uutType = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType((int)data.UUTTypeID);
                if (uutType == null || !uutType.SupportCalibration)
                {
                    isNotEnable = true;
                }
            }

            // Calibration is enabled only when all selected rows support it. For example, with 3
            // rows selected and one unsupported type, it is disabled.
            if (SelectedCalibrationDataes.Count > 0 && !isNotEnable)
            {
                IsEnableStartCalibration = true;
            }
            else
            {
                IsEnableStartCalibration = false;
            }

            // Editing needs exactly one selected row; zero or several rows disable it.
            if (SelectedCalibrationDataes.Count == 1)
            {
                IsEnableEdit = true;
            }
            else
            {
                IsEnableEdit = false;
            }
        }

        #region//启动校验 生成证书
        /// <summary>
        /// 启动校验
        /// </summary>
        private void StartCalibration()
        {
            try
            {
                // The helper receives the data-center view key before starting, then gets the full
                // calibration data for every selected row.
                Wpf.Modules.TestProgramBase.TestProgramHelper TestProgramHelper = new Wpf.Modules.TestProgramBase.TestProgramHelper();
                TestProgramHelper.ParentViewKey = "Module_Class_DataCenter";
                System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationData> list = Cal2.DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataViewCollection(SelectedCalibrationDataes);
                TestProgramHelper.StartCalibration(list);
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }

        /// <summary>
        /// 生成证书
        /// </summary>
        private void BuildCert()
        {
            try
            {
                // With several rows selected, rows still in calibration are shown once in a
                // message and then dropped from SelectedCalibrationDataes; if none remain, the
                // command stops.
                if (this.SelectedCalibrationDataes.Count > 1)
                {
                    if ((this.SelectedCalibrationDataes.Where(t => t.TestResultStatus == CalibrationRecordTestItemStatus.InCalibration)).ToList().Count != 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_DATACENTER_CANNOTOPERATEINCAOLIBRATIONDATA");
                    }

                    // This replaces the selection collection itself, so after a batch attempt the
                    // in-calibration rows are no longer selected for other commands.
                    this.SelectedCalibrationDataes = new ObservableCollection<CalibrationDataView>(this.SelectedCalibrationDataes.Where(t => t.TestResultStatus != CalibrationRecordTestItemStatus.InCalibration));

                    if (this.SelectedCalibrationDataes.Count == 0)
                        return;
                }

                //证书生成改为在证书预览界面生成
                if (this.SelectedCalibrationDataes.Count > 1)
                {
                    ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationData> list = Cal2.DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataViewCollection(this.SelectedCalibrationDataes);

                    List<Certificate> certList = new List<Certificate>();
                    foreach (CalibrationData data in list)
                    {
                        // Each data item is turned into a record and then a certificate. The batch
                        // is built in one call, and the success message appears only if that call
                        // returns true.
                        CalibrationRecord record = Cal2.DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(data);
                        Certificate certificate = Cal2.Wpf.Business.CertificateFileHelper.CreateCertificate(record);
                        certList.Add(certificate);
                    }




                    if (Cal2.Wpf.Business.CertificateFileHelper.BuildCertificate(certList, ModuleManager.Instance.MainWindow))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_GENERATESUCCESS");
                    }
                }
                else
                {
                    PreviewOrBuildCertificate(false);
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }

        private void CertPreview()
        {
            PreviewOrBuildCertificate(true);
        }

        /// <summary>
        /// Shared by preview and build. Records without a certificate number are first saved
        /// through SaveForDataCenter, and a failed save stops before any certificate is made.
        /// </summary>
        private void PreviewOrBuildCertificate(bool isPreview)
        {
            //把CalibrationDataView转换为CalibrationData
            Cal2.DomainModel.TestConfiguration.CalibrationData calibrationData = Cal2.DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
            Cal2.DomainModel.Calibration.CalibrationRecord calRecord = Cal2.DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(calibrationData);

            // When CreateCalibrationRecord gives null, the save check is skipped and the null
            // record is passed on to CreateCertificate.
            if (calRecord != null)
            {
                if (string.IsNullOrEmpty(calRecord.CalibrationInfo.CertificateNo))
                {
                    //保存记录保存编号
                    if (!Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(calRecord)) return;
                }
            }
            Certificate certificate = Cal2.Wpf.Business.CertificateFileHelper.CreateCertificate(calRecord);
            bool result = false;
            // Building happens only when not previewing. The preview window opens in preview mode,
            // or after a successful build with isPreview false.
            if (!isPreview)
                result = Cal2.Wpf.Business.CertificateFileHelper.BuildCertificate(certificate, ModuleManager.Instance.MainWindow);

            if ((isPreview || result))
                Cal2.Wpf.Business.CertificatePreviewHelper.PreviewCert(certificate, isPreview, true);
        }
        #endregion

        #region//备份相关方法
        /// <summary>
        /// 备份选择的证书
        /// </summary>
        public void Backup()
        {
            try
            {
                // Only opens the backup menu; the menu items run the Backup* record commands.
                this.IsOpenBackupMenu = true;
            }
            catch
            {
            }

        }

        /// <summary>
        /// 备份选择的记录
        /// </summary>
        public void BackupRecord()
        {
            // The first pass asks once, at the first row already backed up and uploaded. Yes skips
            // further checks and continues; No cancels the whole backup.
            for (int i = 0; i < this.SelectedCalibrationDataes.Count; i++)
            {
                if (!string.IsNullOrEmpty(this.SelectedCalibrationDataes[i].RecordBackupPath) && this.SelectedCalibrationDataes[i].UploadStatus == true)
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_FILESBACKUPALREADYEXISTS")) == MessageBoxResult.Yes)
                    {
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // Any row still in calibration stops the backup after the message; the answer to the
            // question is not used.
            for (int i = 0; i < this.SelectedCalibrationDataes.Count; i++)
            {
                if (this.SelectedCalibrationDataes[i].TestResultStatus == CalibrationRecordTestItemStatus.InCalibration)
                {
                    ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CONTAINSNORESULTDATA"));
                    return;
                }
            }

            Cal2.Wpf.Business.ViewModels.BackupFileProgressViewModel viewmodel = new Wpf.Business.ViewModels.BackupFileProgressViewModel(this.SelectedCalibrationDataes);
            // The progress dialog does the backup for every selected row and reports
            // BackupSuccessCount.
            var result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupFileProgressView", viewmodel);
            if (result.HasValue && result.Value)
            {
                int successCount = viewmodel.BackupSuccessCount;
                // A count of -1 or less is shown as 0. For example, 5 rows with 3 successes show 3
                // succeeded and 2 failed.
                if (successCount <= -1)
                    successCount = 0;

                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BACKUP_FINISH"), successCount, this.SelectedCalibrationDataes.Count - successCount));
                // Refresh also resets the search fields. It runs only when at least one backup
                // succeeded; the log is written for the whole selection either way.
                if (successCount > 0)
                    Refresh();

                CalibrationRecordHelper.AddCalRecordLog(this.SelectedCalibrationDataes.ToList(), "LANG_MODULE_CERTIFICATE_UPLOADRECORD");
            }
            else
            {
                // A count of exactly -1 suppresses the error on a false or null result; any other
                // count shows the upload error.
                if(viewmodel.BackupSuccessCount != -1)
                ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
            }
        }


        /// <summary>
        /// 预览备份的记录
        /// </summary>
        public void BackupPreviewRecord()
        {
            try
            {
                // Works on the current row only, and needs a stored backup path before
                // downloading.
                if (string.IsNullOrEmpty(this.SelectedCalibrationData.RecordBackupPath))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_ISNOTBACKUPRECORD");
                    return;
                }

                string savePath = "";
                // DownloadRecordFile fills savePath. A false return stops quietly, and an empty
                // path shows a message but still goes on to the preview call.
                if (!Cal2.Wpf.Business.CalibrationRecordHelper.DownloadRecordFile(SelectedCalibrationData, ref savePath))
                    return;

                if (string.IsNullOrEmpty(savePath))
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));

                Cal2.Wpf.Business.RecordPreviewHelper.PreviewRecordFile(savePath);
                Cal2.Wpf.Business.CalibrationRecordHelper.AddCalRecordLog(SelectedCalibrationData, "LANG_MODULE_CERTIFICATE_BACKUPPREVIEWRECORD");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 打印备份的记录
        /// </summary>
        public void BackupPrintRecord()
        {
            try
            {
                // An empty or null selection does nothing.
                if (this.SelectedCalibrationDataes == null || this.SelectedCalibrationDataes.Count == 0)
                   return;

                // Warns once, at the first row without a backup; such rows are skipped in the
                // dispatched work below rather than stopping the print.
                foreach (CalibrationDataView data in this.SelectedCalibrationDataes)
                {
                    if (string.IsNullOrEmpty(data.RecordBackupPath))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_AUTOREMOVENOTBACKUPDATA");
                        break;
                    }
                }

                List<string> backupFileList = new List<string>();
                // The downloads and printing are queued on the dispatcher, and the log call below
                // is not inside that action. Exceptions raised in the queued work are not caught
                // by this method's try block.
                this.DispatcherBeginInvoke(new Action(() =>
                {
                    foreach (CalibrationDataView calibrationData in this.SelectedCalibrationDataes)
                    {
                        string filePath = "";
                        if (string.IsNullOrEmpty(calibrationData.RecordBackupPath) || !Cal2.Wpf.Business.CalibrationRecordHelper.DownloadRecordFile(calibrationData, ref filePath))
                            continue;

                        backupFileList.Add(filePath);
                    }

                    foreach (string file in backupFileList)
                    {
                        // Files are sent to a printer by extension, compared case-insensitively:
                        // .PDF to the PDF printer, .XLS to Excel. Other extensions are skipped
                        // without notice.
                        if (System.IO.Path.GetExtension(file).ToUpper() == ".PDF")
                            Business.OfficeHelper.PrintPDF(file);
                        else if (System.IO.Path.GetExtension(file).ToUpper() == ".XLS")
                            Business.OfficeHelper.PrintExcel(file);
                    }
                }));
                Cal2.Wpf.Business.CalibrationRecordHelper.AddCalRecordLog(this.SelectedCalibrationDataes.ToList(), "LANG_MODULE_CERTIFICATE_BACKUPPRINTRECORD");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 导出备份的记录
        /// </summary>
        public void BackupExportRecord()
        {
            try
            {
                if (this.SelectedCalibrationDataes == null || this.SelectedCalibrationDataes.Count == 0)
                    return;

                // Same first-missing-backup warning as printing; rows without a backup path are
                // skipped during the copy.
                foreach (CalibrationDataView data in this.SelectedCalibrationDataes)
                {
                    if (string.IsNullOrEmpty(data.RecordBackupPath))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_AUTOREMOVENOTBACKUPDATA");
                        break;
                    }
                }

                List<string> backupFileList = new List<string>();
                // A Windows Forms folder dialog picks the target folder, and Cancel ends the
                // export before anything is downloaded.
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return;

                // The queued work has its own try/catch, because exceptions raised in it are
                // outside the outer try.
                this.DispatcherBeginInvoke(new Action(() =>
                {
                    try
                    {
                    foreach (CalibrationDataView calibrationData in this.SelectedCalibrationDataes)
                    {
                        string filePath = "";
                        if (string.IsNullOrEmpty(calibrationData.RecordBackupPath) || !Cal2.Wpf.Business.CalibrationRecordHelper.DownloadRecordFile(calibrationData, ref filePath))
                            continue;

                        backupFileList.Add(filePath);
                    }

                    foreach (string file in backupFileList)
                    {
                        // Each file keeps its name and is copied into the chosen folder,
                        // overwriting an existing file of the same name.
                        System.IO.File.Copy(file, System.IO.Path.Combine(fbd.SelectedPath, System.IO.Path.GetFileName(file)), true);                       
                    }
                    // The success message and log entry run only after the copy completes.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                    Cal2.Wpf.Business.CalibrationRecordHelper.AddCalRecordLog(this.SelectedCalibrationDataes.ToList(), "LANG_MODULE_CERTIFICATE_BACKUPEXPORTRECORD");
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                }));
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion



        #region//控制命令执行属性

        /// <summary>
        /// The IsShow and toolbar flags in this region are assigned by SetAuthoritys and read by
        /// the view for visibility.
        /// </summary>
        private bool _IsShowSearch;
        public bool IsShowSearch
        {
            get { return _IsShowSearch; }
            set { SetPropertyValue(ref _IsShowSearch, value, "IsShowSearch"); }
        }

        private bool _IsShowNew;
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value, "IsShowNew"); }
        }

        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit"); }
        }

        private bool _IsShowDelete;
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); }
        }

        private bool _IsShowCalProfile;
        public bool IsShowCalProfile
        {
            get { return _IsShowCalProfile; }
            set { SetPropertyValue(ref _IsShowCalProfile, value, "IsShowCalProfile"); }
        }

        private bool _IsShowStartCalibration;
        public bool IsShowStartCalibration
        {
            get { return _IsShowStartCalibration; }
            set { SetPropertyValue(ref _IsShowStartCalibration, value, "IsShowStartCalibration"); }
        }

        private bool _IsShowBuildCertificate;
        public bool IsShowBuildCertificate
        {
            get { return _IsShowBuildCertificate; }
            set { SetPropertyValue(ref _IsShowBuildCertificate, value, "IsShowBuildCertificate"); }
        }

        private bool _IsShowToolbarOfBuildCertificate;
        public bool IsShowToolbarOfBuildCertificate
        {
            get { return _IsShowToolbarOfBuildCertificate; }
            set { SetPropertyValue(ref _IsShowToolbarOfBuildCertificate, value, "IsShowToolbarOfBuildCertificate"); }
        }

        private bool _IsShowToolbarOfStartCalibration;
        public bool IsShowToolbarOfStartCalibration
        {
            get { return _IsShowToolbarOfStartCalibration; }
            set { SetPropertyValue(ref _IsShowToolbarOfStartCalibration, value, "IsShowToolbarOfStartCalibration"); }
        }

        private bool _IsShowCopy;
        public bool IsShowCopy
        {
            get { return _IsShowCopy; }
            set { SetPropertyValue(ref _IsShowCopy, value, "IsShowCopy"); }
        }

        private bool _IsShowPreviewRecord;

        public bool IsShowPreviewRecord
        {
            get { return _IsShowPreviewRecord; }
            set { SetPropertyValue(ref _IsShowPreviewRecord, value, "IsShowPreviewRecord"); }
        }

        private bool _IsShowPrintRecord;

        public bool IsShowPrintRecord
        {
            get { return _IsShowPrintRecord; }
            set { SetPropertyValue(ref _IsShowPrintRecord, value, "IsShowPrintRecord"); }
        }

        private bool _IsShowExportRecord;

        public bool IsShowExportRecord
        {
            get { return _IsShowExportRecord; }
            set { SetPropertyValue(ref _IsShowExportRecord, value, "IsShowExportRecord"); }
        }

        private bool _IsShowAudit;
        /// <summary>
        /// 显示校验记录审核
        /// </summary>
        public bool IsShowAudit
        {
            get { return _IsShowAudit; }
            // Assigned directly without SetPropertyValue, so setting it raises no change
            // notification. PreviewRecord passes its value to the record preview.
            set { _IsShowAudit = value; }
        }

        private bool _IsShowBackupButton;
        /// <summary>
        /// 校验证书备份
        /// </summary>
        public bool IsShowBackupButton
        {
            get { return _IsShowBackupButton; }
            set { SetPropertyValue(ref _IsShowBackupButton, value, "IsShowBackupButton"); }
        }

        private bool _IsShowBackupColumn;
        /// <summary>
        /// 校验证书备份 是否显示备份状态列
        /// </summary>
        public bool IsShowBackupColumn
        {
            get { return _IsShowBackupColumn; }
            set { SetPropertyValue(ref _IsShowBackupColumn, value, "IsShowBackupColumn"); }
        }

        /// <summary>
        /// The value comes from outside this class; nothing shown here sets it.
        /// </summary>
        private bool _IsSpecifyUUTDataCenter;
        /// <summary>
        /// The data center is restricted to one instrument type (SpecifyUUTDataCenterViewModel).
        /// </summary>
        public bool IsSpecifyUUTDataCenter
        {
            get { return _IsSpecifyUUTDataCenter; }
            set { SetPropertyValue(ref _IsSpecifyUUTDataCenter, value, "IsSpecifyUUTDataCenter"); }
        }

        private bool _IsShowClose;
        public bool IsShowClose
        {
            get { return _IsShowClose; }
            set { SetPropertyValue(ref _IsShowClose, value, "IsShowClose"); }
        }

        private bool _IsSupportCopy;
        public bool IsSupportCopy
        {
            get { return _IsSupportCopy; }
            set { SetPropertyValue(ref _IsSupportCopy, value, "IsSupportCopy"); }
        }

        private bool _IsShowUUTTypeSearchCondition;
        public bool IsShowUUTTypeSearchCondition
        {
            get { return _IsShowUUTTypeSearchCondition; }
            set { SetPropertyValue(ref _IsShowUUTTypeSearchCondition, value, "IsShowUUTTypeSearchCondition"); }
        }

        private bool _IsUploadMode;
        public bool IsUploadMode
        {
            get { return _IsUploadMode; }
            set { SetPropertyValue(ref _IsUploadMode, value, "IsUploadMode"); }
        }

        /// <summary>
        /// The page settings of the record list, kept by PagingConfigManager under this property's key.
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                // Loaded on first read from PagingConfigManager, using a key generated from this
                // property's expression; later reads return the cached object.
                if (_PagingInfo == null)
                {
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _PagingInfo;
            }
            set { SetPropertyValue(ref _PagingInfo, value, () => PagingInfo); }
        }
        /// <summary>
        /// Protected so subclasses can reach the cached paging config directly; a null value makes
        /// the next get reload it.
        /// </summary>
        protected PagingConfig _PagingInfo;

        /// <summary>
        /// Refreshes the tool bar; the views restricted to one instrument type hide buttons here.
        /// </summary>
        public virtual void RefreshToolBar()
        {
        }

        /// <summary>
        /// 设置所有功能按钮的控制属性
        /// </summary>
        public override void SetAuthoritys()
        {
            // Each flag is the result of one authority check. The toolbar flags simply copy the
            // build-certificate and start-calibration flags.
            this.IsShowSearch = this.App.HasAuthority("Auth_Module_Class_DataCenter_Search");
            this.IsShowNew = this.App.HasAuthority("Auth_Module_Class_DataCenter_New");
            this.IsShowEdit = this.App.HasAuthority("Auth_Module_Class_DataCenter_Edit");
            this.IsShowDelete = this.App.HasAuthority("Auth_Module_Class_DataCenter_Delete");
            // The profile picker also needs multi-industry-standard support, so it stays hidden
            // when IsNoSupportMultiIndustryStandard is set.
            this.IsShowCalProfile = this.App.HasAuthority("Auth_Module_Class_DataCenter_CalProfile")
                                    && !Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsNoSupportMultiIndustryStandard;
            this.IsShowStartCalibration = this.App.HasAuthority("Auth_Module_Class_DataCenter_StartCalibration");
            this.IsShowBuildCertificate = this.App.HasAuthority("Auth_Module_Class_DataCenter_BuildCert");
            this.IsShowCopy = this.App.HasAuthority("Auth_Module_Class_DataCenter_Copy");
            this.IsShowToolbarOfBuildCertificate = this.IsShowBuildCertificate;
            this.IsShowToolbarOfStartCalibration = this.IsShowStartCalibration;
            // The record preview, print, export and audit features need the right permission and
            // also that ACalProductInfo.Company equals the one enum value checked here.
            this.IsShowPreviewRecord = this.App.HasAuthority("Auth_Module_Class_DataCenter_PreviewRecord") && ACalProductInfo.Company == CompanyName.Routine;
            this.IsShowPrintRecord = this.App.HasAuthority("Auth_Module_Class_DataCenter_PrintRecord") && ACalProductInfo.Company == CompanyName.Routine;
            this.IsShowExportRecord = this.App.HasAuthority("Auth_Module_Class_DataCenter_ExportRecord") && ACalProductInfo.Company == CompanyName.Routine;
            this.IsShowAudit = this.App.HasAuthority("Auth_Module_Class_DataCenter_Audit") && ACalProductInfo.Company == CompanyName.Routine;
            // The backup button needs permission, the same company value and the network version.
            // The backup column depends only on the company value and the network version.
            this.IsShowBackupButton = this.App.HasAuthority("Auth_Module_Class_DataCenter_BackupRecord") && ACalProductInfo.Company == CompanyName.Routine && ACalProductInfo.IsACalNetworkVersion;
            this.IsShowBackupColumn = ACalProductInfo.Company == CompanyName.Routine && ACalProductInfo.IsACalNetworkVersion;
        }
        #endregion

        /// <summary>
        /// The command properties are set once in the constructor and are read-only for bindings.
        /// </summary>
        public IDelegateCommand RefreshCalibrationRecordCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand CopyCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleEditCalibrationRecordCommand { get; private set; }
        public IDelegateCommand CalibrationRecordSelectionChangedCommand { get; private set; }
        public IDelegateCommand StartCalibrationCommand { get; private set; }
        public IDelegateCommand BuildCertCommand { get; private set; }
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand ResetSearchCommand { get; private set; }
        public IDelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// 打开/关闭选择校验方案浮层
        /// </summary>
        public IDelegateCommand OpenCalProfileCommand { get; private set; }

        /// <summary>
        /// 新建计量证书
        /// </summary>
        public IDelegateCommand NewVerificationRecordCommand { get; private set; }

        /// <summary>
        /// 新建校验证书
        /// </summary>
        public IDelegateCommand NewCalibrationRecordCommand { get; private set; }

        /// <summary>
        /// 记录预览
        /// </summary>
        public IDelegateCommand PreviewRecordCommand { get; private set; }

        /// <summary>
        /// 导出记录
        /// </summary>
        public IDelegateCommand ExportRecordCommand { get; private set; }

        /// <summary>
        /// 打印记录
        /// </summary>
        public IDelegateCommand PrintRecordCommand { get; private set; }

        /// <summary>
        /// 打开备份菜单
        /// </summary>
        public IDelegateCommand BackupCommand { get; private set; }

        /// <summary>
        /// 备份记录
        /// </summary>
        public IDelegateCommand BackupRecordCommand { get; private set; }

        /// <summary>
        /// 预览备份的记录
        /// </summary>
        public IDelegateCommand BackupPreviewRecordCommand { get; private set; }

        /// <summary>
        /// 打印备份的记录
        /// </summary>
        public IDelegateCommand BackupPrintRecordCommand { get; private set; }

        /// <summary>
        /// 导出备份的记录
        /// </summary>
        public IDelegateCommand BackupExportRecordCommand { get; private set; }

        /// <summary>
        /// 计量证书预览
        /// </summary>
        public IDelegateCommand CertPreviewCommand { get; private set; }

        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        #region//证书/校验记录

        /// <summary>
        /// 记录预览
        /// </summary>
        private void PreviewRecord()
        {
            // The record is rebuilt from the current row inside the dispatched action. The
            // IsShowAudit value decides whether the preview shows audit features.
            try
            {
                this.DispatcherBeginInvoke(new Action(() =>
                {
                    DomainModel.TestConfiguration.CalibrationData calData =
                        DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(
                            SelectedCalibrationData);
                    DomainModel.Calibration.CalibrationRecord calRecord =
                        DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(calData);
                    Wpf.Business.RecordPreviewHelper.PreviewRecord(calRecord, IsShowAudit);
                    Wpf.Business.CalibrationRecordHelper.AddCalRecordLog(this.SelectedCalibrationData, "LANG_MODULE_CERTIFICATE_PREVIEWRECORD");
                }));

            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }


        /// <summary>
        /// 打印记录
        /// </summary>
        private void PrintRecord()
        {
            try
            {
                // Nothing happens without a selection. Two or more rows ask for batch
                // confirmation, and anything but Yes cancels.
                if (this.SelectedCalibrationDataes == null || this.SelectedCalibrationDataes.Count == 0)
                    return;

                if (this.SelectedCalibrationDataes.Count > 1)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_QUESTION",
                                                        "LANG_MODULE_DATACENTER_BATCHPRINT_PROMPT") !=
                        MessageBoxResult.Yes)
                        return;
                }


                // All selected rows are turned into records and printed in one call, and the print
                // log is then written for the whole selection.
                this.DispatcherBeginInvoke(new Action(() =>
                {
                    var list =
                        DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataViewCollection(SelectedCalibrationDataes);
                    ObservableCollection<DomainModel.Calibration.CalibrationRecord> calRecordList = new ObservableCollection<DomainModel.Calibration.CalibrationRecord>();
                    foreach (DomainModel.TestConfiguration.CalibrationData calData in list)
                    {
                        DomainModel.Calibration.CalibrationRecord calRecord = DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(calData);
                        calRecordList.Add(calRecord);
                    }

                    Cal2.Wpf.Business.CalibrationRecordHelper.PrintRecord(calRecordList.ToList());
                    Wpf.Business.CalibrationRecordHelper.AddCalRecordLog(this.SelectedCalibrationDataes.ToList(), "LANG_MODULE_CERTIFICATE_PRINTRECORD");
                }));
                
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }

        /// <summary>
        /// 导入批量测试数据
        /// </summary>
        private void Import()
        {

        }

        /// <summary>
        /// 导出记录
        /// </summary>
        private void ExportRecord()
        {
            try
            {
                // Nothing happens without a selection; the rows are turned into records inside the
                // dispatched action.
                if (this.SelectedCalibrationDataes == null || this.SelectedCalibrationDataes.Count == 0)
                    return;

                this.DispatcherBeginInvoke(new Action(() =>
                {
                    var list =
                        DataAccess.DataClass.CalibrationDataDAO.GetCalibrationDataByCalibrationDataViewCollection(
                            this.SelectedCalibrationDataes);
                    ObservableCollection<DomainModel.Calibration.CalibrationRecord> calRecordList = new ObservableCollection<DomainModel.Calibration.CalibrationRecord>();
                    foreach (DomainModel.TestConfiguration.CalibrationData calData in list)
                    {
                        DomainModel.Calibration.CalibrationRecord calRecord = DataAccess.DataClass.CalibrationDataDAO.CreateCalibrationRecord(calData);
                        calRecordList.Add(calRecord);
                    }

                    // One record goes to the single-record export overload and several go to the
                    // list overload; the log then covers the whole selection.
                    if (calRecordList.Count == 1)
                    {
                        CalibrationRecordHelper.ExportRecord(calRecordList[0]);
                    }
                    else
                    {
                        CalibrationRecordHelper.ExportRecord(calRecordList.ToList());
                    }
                    Wpf.Business.CalibrationRecordHelper.AddCalRecordLog(this.SelectedCalibrationDataes.ToList(), "LANG_MODULE_CERTIFICATE_EXPORTRECORD");
                }));
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }

        #endregion
    }
}
