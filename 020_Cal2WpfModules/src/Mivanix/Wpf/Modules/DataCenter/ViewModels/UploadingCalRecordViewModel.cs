/*
 * Lists calibration records for the chosen UUT type tree node and search filters, and lets the
 * user edit, delete, preview, print, export and back up those records. Most actions end in
 * RefreshCalibrationRecords. It queries CalibrationDataViewDAO with every current filter property,
 * then tries to reselect the record that was selected before. Selecting a tree node, searching,
 * closing the edit dialog with a result, deleting and a successful backup all start that refresh;
 * Refresh first calls ResetSearch, which restores the default filters. SelectedCalibrationData
 * drives single-record actions, while SelectedCalibrationDataes, rebuilt from the grid's
 * selection, drives deletion and the edit-enable flag. SetAuthoritys sets the visibility flags
 * from permissions and the product company.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.Device.Interfaces.Extends;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    /// <summary>
    /// Registered through ExportViewModel under the given name. The inherited ModuleViewModel
    /// members used below include the dispatcher helpers, IsWaittingStatus, App and the Initialize
    /// and SetAuthoritys hooks overridden here.
    /// </summary>
    [ExportViewModel("Cal2ModuleUploadingCalRecordViewModel")]
    public class UploadingCalRecordViewModel : ModuleViewModel
    {
        /// <summary>
        /// Guards the one-time GlobalDAO.Initialize(false) call made inside the first refresh; it
        /// is read and cleared only inside the dispatched refresh action.
        /// </summary>
        private bool firstLoad = true;
        #region Properties

        /// <summary>
        /// All commands are created in the constructor; Edit, Delete, Preview, Print, Export and
        /// Upload are given IsSelectedCalibrationData as their can-execute test, so they need a
        /// non-null SelectedCalibrationData.
        /// </summary>
        public IDelegateCommand RefreshCalibrationRecordCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleEditCalibrationRecordCommand { get; private set; }
        public IDelegateCommand CalibrationRecordSelectionChangedCommand { get; private set; }

        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand ResetSearchCommand { get; private set; }

        public IDelegateCommand PreviewRecordCommand { get; private set; }
        public IDelegateCommand ExportRecordCommand { get; private set; }
        public IDelegateCommand PrintRecordCommand { get; private set; }
        public IDelegateCommand UploadRecordCommand { get; private set; }


        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;

        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, "UUTTypeNodeList"); }
        }

        private TreeViewNode _SelectedUUTTypeNode;

        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                // Refreshes only when the value actually changed and no navigation message is
                // being handled; while HandlingNavigationMessage is true the node is set without
                // querying.
                if (SetPropertyValue(ref _SelectedUUTTypeNode, value, "SelectedUUTTypeNode"))
                    if (!HandlingNavigationMessage)
                        RefreshCalibrationRecords();
            }
        }

        private ObservableCollection<CalibrationDataView> _CalibrationDataList;

        /// <summary>
        /// Replaced as a whole on each refresh rather than edited in place; UploadRecord hands this
        /// entire list, not only the selection, to the backup dialog.
        /// </summary>
        public ObservableCollection<CalibrationDataView> CalibrationDataList
        {
            get { return _CalibrationDataList; }
            set
            {
                SetPropertyValue(ref _CalibrationDataList, value, "CalibrationDataList");
            }
        }

        private CalibrationDataView _SelectedCalibrationData;

        /// <summary>
        /// Primary selection used by edit, preview, print, export and single-row delete; each
        /// refresh tries to keep it on the same DataID.
        /// </summary>
        public CalibrationDataView SelectedCalibrationData
        {
            get { return _SelectedCalibrationData; }
            set
            {
                SetPropertyValue(ref _SelectedCalibrationData, value, "SelectedCalibrationData");
            }
        }

        private ObservableCollection<CalibrationDataView> _SelectedCalibrationDataes;

        /// <summary>
        /// Multi-selection mirrored from the grid by CalRecordSelectionChanged; a refresh that
        /// returns rows collapses it to just SelectedCalibrationData, while an empty result leaves
        /// it as it was.
        /// </summary>
        public ObservableCollection<CalibrationDataView> SelectedCalibrationDataes
        {
            get { return _SelectedCalibrationDataes; }
            set
            {
                SetPropertyValue(ref _SelectedCalibrationDataes, value, "SelectedCalibrationDataes");
            }
        }


        /// <summary>
        /// Set true only when exactly one grid row is selected; it starts as true before any
        /// selection event arrives.
        /// </summary>
        private bool _IsEnableEdit = true;

        public bool IsEnableEdit
        {
            get { return _IsEnableEdit; }
            set { SetPropertyValue(ref _IsEnableEdit, value, "IsEnableEdit"); }
        }


        /// <summary>
        /// Computed from SelectedCalibrationData on every read and used as the can-execute test of
        /// the record commands.
        /// </summary>
        public bool IsSelectedCalibrationData
        {
            get
            {
                return SelectedCalibrationData != null;
            }
        }

        /// <summary>
        /// Toggled by OpenSearchFlyout, so the same command both opens and closes the search panel.
        /// </summary>
        private bool _OpenSearchVisibleFlyout;

        public bool OpenSearchVisibleFlyout
        {
            get { return _OpenSearchVisibleFlyout; }
            set
            {
                SetPropertyValue(ref _OpenSearchVisibleFlyout, value, "OpenSearchVisibleFlyout");
            }
        }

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



        /// <summary>
        /// Filled from CalibrationRecordTestItemStatus.GetHasResultStatus; ResetSearch selects
        /// element 0, so the list must be non-empty before ResetSearch runs.
        /// </summary>
        private List<CalibrationRecordTestItemStatus> _ResultStatusList;

        public List<CalibrationRecordTestItemStatus> ResultStatusList
        {
            get { return _ResultStatusList; }
            set { SetPropertyValue(ref _ResultStatusList, value, "ResultStatusList"); }
        }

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
        /// Tri-state certificate filter passed straight to the query: null means no filter; it is
        /// normally set through SearchTagOfCertGenerated.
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
                // Translates the localized combo text into the tri-state filter: the Yes string
                // gives true, the No string false, and empty or any other text gives null. Because
                // it acts only on a change, assigning the same text again leaves
                // SearchCertGenerated as it is.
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
        /// Date types from DateTypeHelper; the chosen index itself is passed to the query along
        /// with the begin and end dates.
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
                // Runs before the change check, so DatePickerEnable follows every assignment:
                // index 0 disables the begin and end pickers, and any other index enables them.
                if (value == 0) DatePickerEnable = false;
                else DatePickerEnable = true;

                SetPropertyValue(ref _DateSelectedIndex, value, "DateSelectedIndex");
            }
        }

        private bool _DatePickerEnable;

        public bool DatePickerEnable
        {
            get { return _DatePickerEnable; }
            set { SetPropertyValue(ref _DatePickerEnable, value, "DatePickerEnable"); }
        }

        private DateTime _SearchCalDateBegin;

        public DateTime SearchCalDateBegin
        {
            get { return _SearchCalDateBegin; }
            set { SetPropertyValue(ref _SearchCalDateBegin, value, "SearchCalDateBegin"); }
        }

        private DateTime _SearchCalDateEnd;

        public DateTime SearchCalDateEnd
        {
            get { return _SearchCalDateEnd; }
            set { SetPropertyValue(ref _SearchCalDateEnd, value, "SearchCalDateEnd"); }
        }

        /// <summary>
        /// Copied from ModuleInfo in Initialize; while true, a change of SelectedUUTTypeNode does
        /// not query and Initialize skips its default node selection.
        /// </summary>
        private bool _HandlingNavigationMessage;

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


        private int _AuditStatusSelectedIndex;

        public int AuditStatusSelectedIndex
        {
            get { return _AuditStatusSelectedIndex; }
            set
            {
                // Choosing audit index 1, the not-audited entry (index 0 of AuditStatusList is
                // blank), resets a date choice of index 5 back to 0, so that date type is never
                // combined with it; other audit values leave the date choice alone.
                if (SetPropertyValue(ref _AuditStatusSelectedIndex, value, "AuditStatusSelectedIndex"))
                {
                    if (value == 1)
                    {
                        if (this.DateSelectedIndex == 5)
                            this.DateSelectedIndex = 0;
                    }
                }
            }
        }

        private ObservableCollection<string> _IsUploadRecordList;

        /// <summary>
        /// Built by GetYesNoQueryCondition as blank, Yes, No; index 2 is therefore No, the default
        /// set by the constructor and by ResetSearch.
        /// </summary>
        public ObservableCollection<string> IsUploadRecordList
        {
            get { return _IsUploadRecordList; }
            set { SetPropertyValue(ref _IsUploadRecordList, value, "IsUploadRecordList"); }
        }

        private int _IsUploadRecordSelectedIndex;

        public int IsUploadRecordSelectedIndex
        {
            get { return _IsUploadRecordSelectedIndex; }
            set { SetPropertyValue(ref _IsUploadRecordSelectedIndex, value, "IsUploadRecordSelectedIndex"); }
        }
        #endregion

        #region UI Operation Method

        /// <summary>
        /// Exceptions thrown while starting the refresh are reported here; errors inside the worker
        /// thread are handled by the worker itself.
        /// </summary>
        private void Search()
        {
            try
            {
                RefreshCalibrationRecords();
            }
            catch (Exception exc)
            {
                ExceptionHelper.HandleException(exc);
            }
        }

        /// <summary>
        /// Restores every filter to its default without querying, so the ResetSearch command leaves
        /// the list unchanged until Search or Refresh runs. Defaults are blank text fields, the
        /// first result status, date index 0 with pickers disabled, the last 30 days up to now, no
        /// certificate filter, audit index 0 and upload filter index 2.
        /// </summary>
        private void ResetSearch()
        {
            SearchOrderNo = string.Empty;
            SearchUUTName = string.Empty;
            SearchUUTFactoryNo = string.Empty;
            SearchUUTCustomN = string.Empty;
            SearchUUTSampleNo = string.Empty;
            SearchUUTReserveNoOne = string.Empty;
            SearchUUTReserveNoTwo = string.Empty;
            SearchCustomer = string.Empty;
            SearchUUTModel = string.Empty;
            ResultStatusSelectedItem = ResultStatusList[0];

            DateSelectedIndex = 0;
            // The 30-day window is prefilled so the pickers already show a range when a date type
            // other than index 0 is chosen.
            SearchCalDateBegin = DateTime.Now.AddDays(-30);
            SearchCalDateEnd = DateTime.Now;

            SearchTagOfCertGenerated = "";

            AuditStatusSelectedIndex = 0;

            IsUploadRecordSelectedIndex = 2;

        }

        /// <summary>
        /// Used by the refresh command and after a successful backup; because it resets first, any
        /// filters the user entered are cleared before the query.
        /// </summary>
        private void Refresh()
        {
            ResetSearch();
            RefreshCalibrationRecords();
        }

        /// <summary>
        /// Bound to the tree's selected-item event; a value that is not a TreeViewNode becomes null
        /// through the as cast, which still counts as a change and triggers a refresh.
        /// </summary>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }

        /// <summary>
        /// Starts a background thread that sets the busy flag and marshals the whole query and
        /// selection update to the dispatcher with DispatcherInvoke. The busy flag is cleared in
        /// the finally block after the dispatch call returns or throws.
        /// </summary>
        public void RefreshCalibrationRecords()
        {
            Thread refreshCalibrationRecordsThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    IsWaittingStatus = true;

                    DispatcherInvoke(new Action(() =>
                    {
                        if (firstLoad)
                        {
                            GlobalDAO.Initialize(false);
                            firstLoad = false;
                        }

                        // Remembers the current record's DataID so the same record can be
                        // reselected after the list is replaced; an empty string means nothing was
                        // selected.
                        string tempSelectedCalibrationDataID = SelectedCalibrationData != null ? SelectedCalibrationData.DataID : "";

                        // Every filter property is read here inside the dispatched action, with
                        // paging disabled. The end bound moves to midnight after the chosen end
                        // day, e.g. day D at 15:30 becomes day D+1 at 00:00, so the bound lies
                        // past every time on day D.
                        CalibrationDataList = CalibrationDataViewDAO.GetCalibrationDataViewByCondition(
                            Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig.NoPaging, SelectedUUTTypeNode, SearchOrderNo, ResultStatusSelectedItem
                            , SearchUUTName, SearchUUTFactoryNo, SearchUUTCustomN, SearchUUTSampleNo , SearchUUTReserveNoOne, SearchUUTReserveNoTwo, SearchCustomer, SearchCertGenerated, SearchUUTModel
                            , DateSelectedIndex, SearchCalDateBegin, SearchCalDateEnd.AddDays(1).Date, AuditStatusSelectedIndex
                            , IsUploadRecordSelectedIndex, true);
                        // The collection returned by SequencingService replaces the queried one,
                        // so the bound list is assigned twice on each refresh.
                        CalibrationDataList = SequencingService.SetCollectionSequence(CalibrationDataList);
                        // A null or empty result clears the primary selection but leaves
                        // SelectedCalibrationDataes unchanged.
                        if (CalibrationDataList == null || CalibrationDataList.Count == 0)
                            SelectedCalibrationData = null;
                        else
                        {
                            if (tempSelectedCalibrationDataID != string.Empty)
                            {
                                // Falls back to the first row when the old record is no longer in
                                // the filtered result, for example after it was deleted or
                                // filtered out.
                                CalibrationDataView findCalibrationDataView = CalibrationDataList.Where(t => t.DataID == tempSelectedCalibrationDataID).FirstOrDefault();
                                SelectedCalibrationData = findCalibrationDataView != null ? findCalibrationDataView : CalibrationDataList[0];
                            }
                            else
                                SelectedCalibrationData = CalibrationDataList[0];

                            // The multi-selection is reset to the one selected row, so Delete acts
                            // on that row until the grid reports a new selection.
                            SelectedCalibrationDataes = new ObservableCollection<CalibrationDataView>
                            {
                                SelectedCalibrationData
                            };
                        }
                    }));
                }
                catch (Exception exc)
                {
                    ExceptionHelper.HandleException(exc);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            }));
            // Marked as a background thread so an unfinished refresh does not keep the process
            // alive; LanguageHelper sets its culture before Start.
            refreshCalibrationRecordsThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(refreshCalibrationRecordsThread);
            refreshCalibrationRecordsThread.Start();
        }

        #endregion
        /// <summary>
        /// Filled by MEF import after construction, which is why the constructor never uses it and
        /// only command handlers do.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Order matters here: the lists must exist before ResetSearch reads ResultStatusList[0],
        /// and assigning SelectedUUTTypeNode already starts a refresh because
        /// HandlingNavigationMessage is still false.
        /// </summary>
        public UploadingCalRecordViewModel()
        {
            RefreshCalibrationRecordCommand =
               new DelegateCommand(Refresh);
            EditCommand = new DelegateCommand(EditTestData, () => IsSelectedCalibrationData);
            DeleteCommand = new DelegateCommand(DeleteTestData, () => IsSelectedCalibrationData);
            DoubleEditCalibrationRecordCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditCalibrationRecord);
            CalibrationRecordSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(CalRecordSelectionChanged);
            OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyout);
            SearchCommand = new DelegateCommand(Search);
            ResetSearchCommand = new DelegateCommand(ResetSearch);

            // Index 0 is a blank entry, followed by not audited, pass and not pass;
            // AuditStatusSelectedIndex, not the text, is what reaches the query.
            AuditStatusList = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOTAUDIT"),
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_PASS"),
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOPASS")};
            
            PreviewRecordCommand = new DelegateCommand(PreviewRecord, () => IsSelectedCalibrationData);
            PrintRecordCommand = new DelegateCommand(PrintRecord, () => IsSelectedCalibrationData);
            ExportRecordCommand = new DelegateCommand(ExportRecord, () => IsSelectedCalibrationData);
            UploadRecordCommand = new DelegateCommand(UploadRecord, () => IsSelectedCalibrationData);

            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
          

            DateSelectedList = DateTypeHelper.GetDateTypeForDataCenter();
            SearchTagOfCertGenerated = "";
            SearchTagOfCertGeneratedList = TagOfCertGeneratedHelper.GetTagOfCertGeneratedHelper();

            ResultStatusList = CalibrationRecordTestItemStatus.GetHasResultStatus();
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.Test);
            // May be null when the tree has no usable node; SelectAndExpand is called only on a
            // real node.
            SelectedUUTTypeNode = UUTTypeTreeViewHelper.GetFirstUUTTypeNode(UUTTypeNodeList);
            if (SelectedUUTTypeNode != null)
            {
                SelectedUUTTypeNode.SelectAndExpand();
            }

            IsUploadRecordList = GetYesNoQueryCondition();
            IsUploadRecordSelectedIndex = 2;

            ResetSearch();
        }

        /// <summary>
        /// Shared shape for yes/no filters: index 0 blank, 1 the localized Yes, 2 the localized No.
        /// </summary>
        private ObservableCollection<string> GetYesNoQueryCondition()
        {
            return new ObservableCollection<string>() { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"),LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO")};
        }

        #region Override

        /// <summary>
        /// Consumes the navigation flag: it is copied into this view model and cleared on
        /// ModuleInfo, so a later Initialize with the same ModuleInfo behaves like a normal open.
        /// </summary>
        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            base.Initialize(app, moduleInfo);
            // Whether instrument types are hidden in this module comes from the installer profile,
            // not from authority settings.
            IsHideInstrumentTypes = ACalInstallerProfile.Current.IsHideDataCenterInstrumentTypes;

            this.HandlingNavigationMessage = moduleInfo.IsHandlingNavigationMessage;
            moduleInfo.IsHandlingNavigationMessage = false;

            if (!HandlingNavigationMessage)
            {
                if (UUTTypeNodeList != null && UUTTypeNodeList.Count > 0)
                {
                    // Without a navigation message, the default node is the first grandchild of
                    // the first root, which needs that root to have a child with a child; an empty
                    // child list throws here. Setting the node also triggers a refresh.
                    SelectedUUTTypeNode = UUTTypeNodeList[0].Nodes[0].Nodes[0];
                    SelectedUUTTypeNode.SelectAndExpand();
                }
            }
        }

        #endregion

        #region UI Operation Method

        private void OpenSearchFlyout()
        {
            OpenSearchVisibleFlyout = !OpenSearchVisibleFlyout;
        }

        /// <summary>
        /// Opens the record in the editor named by its UUT profile's data program. The profile is
        /// loaded by UUTConfigurationID, the view model is located by that name, filled from a
        /// CalibrationRecord built from the stored data, and shown modally. A blank program name,
        /// or a name the locator cannot resolve, ends without any message.
        /// </summary>
        private void EditTestData()
        {

            UUTConfiguration profile;
            string dataProgramViewModelName;
            object viewModelInstance = default(object);

            try
            {
                profile = UUTProfileDAO.GetUUTProfile(SelectedCalibrationData.UUTConfigurationID);
                dataProgramViewModelName = profile.DataProcessorDefinition.DataProgram;

                bool? dialogResult = null;
                DataProgramViewModelBase dataProgramViewModel = null;
                if (!string.IsNullOrEmpty(dataProgramViewModelName))
                {
                    if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgramViewModelName, out viewModelInstance))
                        return;
                    dataProgramViewModel = viewModelInstance as DataProgramViewModelBase;

                    var calibrationData = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                    CalibrationRecord record = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);
                    // Records already judged Pass or UnPass open with item-selection editing
                    // turned off; other results keep the editor's default.
                    if (record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                        dataProgramViewModel.IsEnableEditSelectItem = false;

                    dataProgramViewModel.CreateByCalibrationRecord(record);
                    dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, dataProgramViewModel.View, dataProgramViewModel, null);
                    // Any dialog result, true or false, triggers a refresh; only a null result
                    // skips it.
                    if (dialogResult.HasValue)
                    {
                        RefreshCalibrationRecords();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Asks for confirmation first; any answer other than Yes leaves the data untouched.
        /// </summary>
        private void DeleteTestData()
        {
            try
            {

                string message = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string deleteQuestion = LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE");
                bool isSure = ACalMessageBox.ShowQuestion(message, deleteQuestion) == System.Windows.MessageBoxResult.Yes;
                if (!isSure)
                    return;
                // A non-empty multi-selection is deleted as a batch; otherwise the single primary
                // record is deleted by DataID. Each branch refreshes only when the DAO reports
                // success.
                if (SelectedCalibrationDataes != null && SelectedCalibrationDataes.Count > 0)
                {
                    if (CalibrationDataDAO.DeleteCollection(SelectedCalibrationDataes))
                    {
                        RefreshCalibrationRecords();
                    }
                }
                else
                {
                    if (CalibrationDataDAO.Delete(SelectedCalibrationData.DataID))
                    {
                        RefreshCalibrationRecords();
                    }
                }

                // When system logging is on, one log entry records the module, the selected tree
                // node's name and the DataNumber of every row in SelectedCalibrationDataes;
                // numberList is passed empty.
                if (GlobalParam.Instance.IsRecordSystemLog)
                {
                    //add  systemLog
                    SystemLog systemLog = new SystemLog();
                    string inputSystemModule = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");

                    string instrtrumentTypeName = SelectedUUTTypeNode.Name;
                    string operateRecord = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD");

                    List<string> inputOperateLogList = new List<string>();
                    List<string> numberList = new List<string>();

                    foreach (CalibrationDataView item in SelectedCalibrationDataes)
                    {
                        inputOperateLogList.Add(   item.DataNumber );
                    }
                    systemLog = SystemLog.CreateLog(inputSystemModule, instrtrumentTypeName, operateRecord, inputOperateLogList, numberList);
                    SystemLogDAO operateLogDao = new SystemLogDAO();
                    bool isOK = operateLogDao.AddLog(systemLog);
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Double-clicks that land directly on the scroll viewer or a column header are marked
        /// handled without editing. Otherwise editing happens only when the list has rows, and it
        /// acts on SelectedCalibrationData rather than on the clicked element.
        /// </summary>
        private void DoubleEditCalibrationRecord(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (CalibrationDataList != null && CalibrationDataList.Count > 0)
                {
                    EditTestData();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the multi-selection from the DataGrid that raised the event, in the grid's
        /// SelectedItems order, so e.Source must be that DataGrid. Edit stays enabled only for
        /// exactly one row; for example 0 or 3 selected rows disable it.
        /// </summary>
        private void CalRecordSelectionChanged(SelectionChangedEventArgs e)
        {
            SelectedCalibrationDataes = new ObservableCollection<CalibrationDataView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                SelectedCalibrationDataes.Add((CalibrationDataView)(e.Source as DataGrid).SelectedItems[i]);
            }

            if (SelectedCalibrationDataes.Count == 1)
            {
                IsEnableEdit = true;
            }
            else
            {
                IsEnableEdit = false;
            }
        }

        #endregion



        #region Authority

        /// <summary>
        /// Depends only on the product company check in SetAuthoritys, not on any authority key.
        /// </summary>
        private bool _IsShowBackupColumn;

        public bool IsShowBackupColumn
        {
            get { return _IsShowBackupColumn; }
            set { SetPropertyValue(ref _IsShowBackupColumn, value, "IsShowBackupColumn"); }
        }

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

        private bool _IsShowUploadRecord;
        public bool IsShowUploadRecord
        {
            get { return _IsShowUploadRecord; }
            set { SetPropertyValue(ref _IsShowUploadRecord, value, "IsShowUploadRecord"); }
        }

        /// <summary>
        /// Each toolbar flag mirrors one DataCenter authority key. The calibration-profile button
        /// also needs multi-industry-standard support. Preview, print and export also require
        /// ACalProductInfo.Company to equal one specific CompanyName value, and upload is always
        /// shown.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowSearch = App.HasAuthority("Auth_Module_Class_DataCenter_Search");
            IsShowNew = App.HasAuthority("Auth_Module_Class_DataCenter_New");
            IsShowEdit = App.HasAuthority("Auth_Module_Class_DataCenter_Edit");
            IsShowDelete = App.HasAuthority("Auth_Module_Class_DataCenter_Delete");
            IsShowCalProfile = App.HasAuthority("Auth_Module_Class_DataCenter_CalProfile") && !GlobalParam.Instance.IsNoSupportMultiIndustryStandard;
            IsShowStartCalibration = App.HasAuthority("Auth_Module_Class_DataCenter_StartCalibration");
            IsShowBuildCertificate = App.HasAuthority("Auth_Module_Class_DataCenter_BuildCert");
            IsShowCopy = App.HasAuthority("Auth_Module_Class_DataCenter_Copy");


            // These copy the flags computed just above, so they must be assigned after them.
            IsShowToolbarOfBuildCertificate = IsShowBuildCertificate;
            IsShowToolbarOfStartCalibration = IsShowStartCalibration;

            IsShowPreviewRecord = App.HasAuthority("Auth_Module_Class_DataCenter_PreviewRecord") && ACalProductInfo.Company == CompanyName.Mivanix;
            IsShowPrintRecord = App.HasAuthority("Auth_Module_Class_DataCenter_PrintRecord") && ACalProductInfo.Company == CompanyName.Mivanix;
            IsShowExportRecord = App.HasAuthority("Auth_Module_Class_DataCenter_ExportRecord") && ACalProductInfo.Company == CompanyName.Mivanix;
            IsShowUploadRecord = true;

            IsShowBackupColumn = ACalProductInfo.Company == CompanyName.Mivanix;
        }

        /// <summary>
        /// Work is queued with DispatcherBeginInvoke, so this method returns before the preview
        /// opens. A record without a certificate number is first saved through SaveForDataCenter,
        /// and a failed save cancels the preview.
        /// </summary>
        private void PreviewRecord()
        {
            try
            {
                DispatcherBeginInvoke(new Action(() =>
                {
                    var calibrationData = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                    CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);
                    if (calibrationRecord != null)
                    {
                        if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.CertificateNo))
                        {
                            if (!Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(calibrationRecord))
                                return;
                        }
                    }
                    RecordPreviewHelper.PreviewRecord(calibrationRecord, false);
                }));
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Builds a fresh CalibrationRecord from the stored data of the primary selection and hands
        /// it to the print helper on the dispatcher queue.
        /// </summary>
        private void PrintRecord()
        {
            try
            {
                DispatcherBeginInvoke(new Action(() =>
                {
                    var calibrationData = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                    CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);
                    CalibrationRecordHelper.PrintRecord(calibrationRecord);
                }));
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Same record-building steps as printing, but the result goes to the export helper; like
        /// the others it returns before the queued work runs.
        /// </summary>
        private void ExportRecord()
        {
            try
            {
                DispatcherBeginInvoke(new Action(() =>
                {
                    var calibrationData = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                    CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);
                    CalibrationRecordHelper.ExportRecord(calibrationRecord);
                }));
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Backs up every row in CalibrationDataList, not only the selected ones, through the
        /// BackupFileProgressView dialog.
        /// </summary>
        private void UploadRecord()
        {
            // Asks once if any row already has a backup path and UploadStatus true; an answer
            // other than Yes cancels the whole upload, and Yes continues with the loop stopping at
            // the first such row.
            for (int i = 0; i < CalibrationDataList.Count; i++)
            {
                if (!string.IsNullOrEmpty(CalibrationDataList[i].RecordBackupPath) && CalibrationDataList[i].UploadStatus == true)
                {
                    var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_FILESBACKUPALREADYEXISTS"));
                    if (result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                    break;
                }
            }

            // The progress view model receives the whole current list and reports
            // BackupSuccessCount back once the dialog closes.
            var viewModel = new BackupFileProgressViewModel(CalibrationDataList);
            var viewInfluenceFactor = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupFileProgressView", viewModel);
            if (viewInfluenceFactor.HasValue && viewInfluenceFactor.Value)
            {
                // A negative success count is shown as 0, and failures are the total minus the
                // successes; for example 10 rows with 7 successes report 7 and 3. Refresh, which
                // also clears the filters, runs only when at least one file succeeded.
                int successCount = viewModel.BackupSuccessCount;
                if (successCount < 0)
                    successCount = 0;
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BACKUP_FINISH"),
                    successCount, CalibrationDataList.Count - successCount));
                if (successCount > 0)
                    Refresh();
            }
            else
            {
                // When the dialog does not return true, the upload error is shown unless
                // BackupSuccessCount is exactly -1.
                if (viewModel.BackupSuccessCount != -1)
                    ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
            }
        }
        #endregion
    }
}
