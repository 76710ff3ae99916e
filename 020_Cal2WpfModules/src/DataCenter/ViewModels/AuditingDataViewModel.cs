/*
 * A view model for auditing calibration data. It shows a tree of UUT types, a set of filter fields
 * and a grid of the calibration records that match the selected tree node and the current filters.
 * RefreshCalibrationRecords reads every filter property and reloads the grid on a background
 * thread, which hands the query to the dispatcher. Choosing a tree node calls it unless
 * HandlingNavigationMessage is set. Commands open a record in its data program, delete records,
 * and preview, print or export a record or certificate. Their CanExecute checks depend on the
 * loaded list and the selected row. SetAuthoritys turns each permission into a visibility flag for
 * the view.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess.Config;
using Cal2.Windows;
using System.Windows.Input;
using System.Windows;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business;
using Cal2.UserPlugs.UserPlugsBase;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    /// <summary>
    /// Exported under this name so the view model can be found by name at runtime.
    /// </summary>
    [ExportViewModel("Cal2ModuleAuditingDataViewModel")]
    public class AuditingDataViewModel : ModuleViewModel
    {
        /// <summary>
        /// Built in the constructor at the Solution permission level, and replaced only through the
        /// UUTTypeNodeList setter.
        /// </summary>
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList = null;
        private TreeViewNode _SelectedUUTTypeNode = null;

        /// <summary>
        /// Replaced as a whole on each refresh rather than edited in place, so bindings see a new
        /// collection every time.
        /// </summary>
        private ObservableCollection<CalibrationDataView> _CalibrationDataList = null;
        private CalibrationDataView _SelectedCalibrationData = null;

        /// <summary>
        /// Holds every row selected in the grid, while SelectedCalibrationData holds only one.
        /// Delete prefers this collection when it is not empty. A refresh resets it to the single
        /// restored row.
        /// </summary>
        private ObservableCollection<CalibrationDataView> _SelectedCalibrationDataes = null;

        private bool _OpenCalProfileVisibleFlyout = false;
        private bool _OpenSearchVisibleFlyout = false;

        private string _SearchOrderNo = null;
        private string _SearchUUTName = null;
        private List<CalibrationRecordTestItemStatus> _ResultStatusList = null;
        private CalibrationRecordTestItemStatus _ResultStatusSelectedItem;

        private string _SearchUUTFactoryNo = null;
        private string _SearchUUTCustomN = null;
        private string _SearchUUTSampleNo = null;
        private string _SearchUUTReserveNoOne = null;
        private string _SearchUUTReserveNoTwo = null;

        private string _SearchCustomer = null;
        /// <summary>
        /// Tri-state certificate filter taken from the chosen tag text. Null means no filter, true
        /// means generated and false means not generated.
        /// </summary>
        private Nullable<bool> _SearchCertGenerated = null;
        private string _SearchTagOfCertGenerated = null;
        private List<string> _SearchTagOfCertGeneratedList = null;

        private string _SearchUUTModel = null;

        private List<string> _DateSelectedList;
        /// <summary>
        /// Index into DateSelectedList. It is passed straight to the query, and index 0 also turns
        /// the date pickers off.
        /// </summary>
        private int _DateSelectedIndex;

        private bool _DatePickerEnable = false;

        private DateTime _SearchCalDateBegin;
        private DateTime _SearchCalDateEnd;

        /// <summary>
        /// Copied from the module info in Initialize. While it is true, changing
        /// SelectedUUTTypeNode does not start a reload.
        /// </summary>
        private bool _HandlingNavigationMessage = false;

        /// <summary>
        /// Entry 0 is blank and the next three are localized audit states. Only the selected index
        /// is sent to the query.
        /// </summary>
        private List<string> _AuditStatusList = null;
        private int _AuditStatusSelectedIndex;

        /// <summary>
        /// Blank, yes and no entries from GetYesNoQueryCondition. The index is passed to the query
        /// as it is.
        /// </summary>
        private ObservableCollection<string> _IsUploadRecordList = null;
        private int _IsUploadRecordSelectedIndex;

        #region Public Properties

        public IDelegateCommand RefreshCalibrationRecordCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleEditCalibrationRecordCommand { get; private set; }
        public IDelegateCommand CalibrationRecordSelectionChangedCommand { get; private set; }

        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }

        public IDelegateCommand SearchCommand { get; private set; }

        public IDelegateCommand ResetSearchCommand { get; private set; }

        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        public IDelegateCommand PreviewRecordCommand { get; private set; }
        public IDelegateCommand ExportRecordCommand { get; private set; }
        public IDelegateCommand PrintRecordCommand { get; private set; }
        public IDelegateCommand UploadRecordCommand { get; private set; }
        public IDelegateCommand CertPreviewCommand { get; private set; }

        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get
            {
                return _UUTTypeNodeList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<TreeViewNode>>(ref _UUTTypeNodeList, value, "UUTTypeNodeList");
            }
        }

        public TreeViewNode SelectedUUTTypeNode
        {
            get
            {
                return _SelectedUUTTypeNode;
            }
            // The new node is always stored. Reloading depends only on the navigation flag, so
            // setting a node in the constructor also starts a load.
            set
            {
                SetPropertyValue<TreeViewNode>(ref _SelectedUUTTypeNode, value, "SelectedUUTTypeNode");
                if (!HandlingNavigationMessage)
                    RefreshCalibrationRecords();
            }
        }

        public ObservableCollection<CalibrationDataView> CalibrationDataList
        {
            get
            {
                return _CalibrationDataList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<CalibrationDataView>>(ref _CalibrationDataList, value, "CalibrationDataList");
            }
        }

        public CalibrationDataView SelectedCalibrationData
        {
            get
            {
                return _SelectedCalibrationData;
            }
            set
            {
                SetPropertyValue<CalibrationDataView>(ref _SelectedCalibrationData, value, "SelectedCalibrationData");
            }
        }

        public ObservableCollection<CalibrationDataView> SelectedCalibrationDataes
        {
            get
            {
                return _SelectedCalibrationDataes;
            }
            set
            {
                SetPropertyValue<ObservableCollection<CalibrationDataView>>(ref _SelectedCalibrationDataes, value, "SelectedCalibrationDataes");
            }
        }

        private bool _IsEnableEdit = true;

        public bool IsEnableEdit
        {
            get
            {
                return _IsEnableEdit;
            }
            set
            {
                SetPropertyValue(ref _IsEnableEdit, value, "IsEnableEdit");
            }
        }

        /// <summary>
        /// True when at least one row is loaded; the selection is not checked. Edit and Delete use
        /// it as their CanExecute.
        /// </summary>
        public bool CanEditSolution
        {
            get 
            {
                return CalibrationDataList != null && CalibrationDataList.Count > 0;
            }
        }

        public bool OpenCalProfileVisibleFlyout
        {
            get
            {
                return _OpenCalProfileVisibleFlyout;
            }
            set
            {
                SetPropertyValue<bool>(ref _OpenCalProfileVisibleFlyout, value, "OpenCalProfileVisibleFlyout");
            }
        }

        /// <summary>
        /// True only when a row is selected, its industry type ID equals the JJG type ID, and its
        /// result status is Pass or UnPass. Any other status, or a row of another industry type,
        /// gives false. Preview, print and export of the record depend on it.
        /// </summary>
        public bool HasJJGTestResult
        {
            get
            {
                if (this.SelectedCalibrationData!=null&& this.SelectedCalibrationData.UUTConfigurationIndustryTypeID != null && this.SelectedCalibrationData.UUTConfigurationIndustryTypeID ==IndustryStandardType.JJG.TypeID)
                {
                    if (this.SelectedCalibrationData.TestResultStatus == CalibrationRecordTestItemStatus.Pass
                        || this.SelectedCalibrationData.TestResultStatus == CalibrationRecordTestItemStatus.UnPass)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same status test as HasJJGTestResult but for any industry type. It gates the certificate
        /// preview.
        /// </summary>
        public bool HasTestResult
        {
            get
            {
                if (this.SelectedCalibrationData != null)
                {
                    if (this.SelectedCalibrationData.TestResultStatus == CalibrationRecordTestItemStatus.Pass
                        || this.SelectedCalibrationData.TestResultStatus == CalibrationRecordTestItemStatus.UnPass)
                        return true;
                }
                return false;
            }
        }

        public bool OpenSearchVisibleFlyout
        {
            get
            {
                return _OpenSearchVisibleFlyout;
            }
            set
            {
                SetPropertyValue<bool>(ref _OpenSearchVisibleFlyout, value, "OpenSearchVisibleFlyout");
            }
        }

        public string SearchOrderNo
        {
            get
            {
                return _SearchOrderNo;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchOrderNo, value, "SearchOrderNo");
            }
        }

        public string SearchUUTName
        {
            get
            {
                return _SearchUUTName;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchUUTName, value, "SearchUUTName");
            }
        }

        /// <summary>
        /// Filled in the constructor from GetHasResultStatus. ResetSearch selects entry 0, so the
        /// list must not be empty.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> ResultStatusList
        {
            get
            {
                return _ResultStatusList;
            }
            set
            {
                SetPropertyValue<List<CalibrationRecordTestItemStatus>>(ref _ResultStatusList, value, "ResultStatusList");
            }
        }

        public CalibrationRecordTestItemStatus ResultStatusSelectedItem
        {
            get
            {
                return _ResultStatusSelectedItem;
            }
            set
            {
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _ResultStatusSelectedItem, value, "ResultStatusSelectedItem");
            }
        }
        

        public string SearchUUTFactoryNo
        {
            get
            {
                return _SearchUUTFactoryNo;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchUUTFactoryNo, value, "SearchUUTFactoryNo");
            }
        }

        public string SearchUUTCustomN
        {
            get
            {
                return _SearchUUTCustomN;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchUUTCustomN, value, "SearchUUTCustomN");
            }
        }

        public string SearchUUTSampleNo
        {
            get
            {
                return _SearchUUTSampleNo;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchUUTSampleNo, value, "SearchUUTSampleNo");
            }
        }

        public string SearchUUTReserveNoOne
        {
            get
            {
                return _SearchUUTReserveNoOne;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchUUTReserveNoOne, value, "SearchUUTReserveNoOne");
            }
        }

        public string SearchUUTReserveNoTwo
        {
            get
            {
                return _SearchUUTReserveNoTwo;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchUUTReserveNoTwo, value, "SearchUUTReserveNoTwo");
            }
        }

        public string SearchCustomer
        {
            get
            {
                return _SearchCustomer;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchCustomer, value, "SearchCustomer");
            }
        }

        public Nullable<bool> SearchCertGenerated
        {
            get
            {
                return _SearchCertGenerated;
            }
            set
            {
                SetPropertyValue<Nullable<bool>>(ref _SearchCertGenerated, value, "SearchCertGenerated");
            }
        }

        public string SearchTagOfCertGenerated 
        {
            get
            {
                return _SearchTagOfCertGenerated;
            }
            // The mapping runs only when SetPropertyValue reports a change. The text is compared
            // with the current localized yes/no strings: the localized "yes" gives true, "no"
            // gives false, and empty or any other text gives null, meaning no filter.
            set
            {
                if (SetPropertyValue<string>(ref _SearchTagOfCertGenerated, value, "SearchTagOfCertGenerated")) 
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

        public List<string> SearchTagOfCertGeneratedList
        {
            get
            {
                return _SearchTagOfCertGeneratedList;
            }
            set
            {
                SetPropertyValue<List<string>>(ref _SearchTagOfCertGeneratedList, value, "SearchTagOfCertGeneratedList");
            }
        }

        public string SearchUUTModel
        {
            get
            {
                return _SearchUUTModel;
            }
            set
            {
                SetPropertyValue<string>(ref _SearchUUTModel, value, "SearchUUTModel");
            }
        }

        public  List<string> DateSelectedList 
        {
            get
            {
                return _DateSelectedList;
            }
            set
            {
                SetPropertyValue<List<string>>(ref _DateSelectedList, value, "DateSelectedList");
            }
        }

        public int DateSelectedIndex
        {
            get
            {
                return _DateSelectedIndex;
            }
            // DatePickerEnable is updated before the index is stored. Index 0 disables the pickers
            // and any other index enables them.
            set
            {
                if (value == 0)
                    DatePickerEnable = false;
                else
                    DatePickerEnable = true;
                SetPropertyValue<int>(ref _DateSelectedIndex, value, "DateSelectedIndex");
            }
        }

        public bool DatePickerEnable
        {
            get
            {
                return _DatePickerEnable;
            }
            set
            {
                SetPropertyValue<bool>(ref _DatePickerEnable, value, "DatePickerEnable");
            }
        }

        /// <summary>
        /// Start of the calibration date filter. ResetSearch sets it to the current time minus 30
        /// days.
        /// </summary>
        public DateTime SearchCalDateBegin
        {
            get
            {
                return _SearchCalDateBegin;
            }
            set
            {
                SetPropertyValue<DateTime>(ref _SearchCalDateBegin, value, "SearchCalDateBegin");
            }
        }

        /// <summary>
        /// End of the filter. The query gets this value plus one day, cut to midnight, so the whole
        /// end day is included.
        /// </summary>
        public DateTime SearchCalDateEnd
        {
            get
            {
                return _SearchCalDateEnd;
            }
            set
            {
                SetPropertyValue<DateTime>(ref _SearchCalDateEnd, value, "SearchCalDateEnd");
            }
        }

        public bool HandlingNavigationMessage
        {
            get
            {
                return _HandlingNavigationMessage;
            }
            set
            {
                SetPropertyValue<bool>(ref _HandlingNavigationMessage, value, "HandlingNavigationMessage");
            }
        }

        public List<string> AuditStatusList
        {
            get
            {
                return _AuditStatusList;
            }
            set
            {
                SetPropertyValue<List<string>>(ref _AuditStatusList, value, "AuditStatusList");
            }
        }

        public int AuditStatusSelectedIndex
        {
            get
            {
                return _AuditStatusSelectedIndex;
            }
            set
            {
                // Reacts only when the value actually changes. Moving the audit filter to index 1
                // while the date option is at index 5 sets the date option back to 0, which also
                // disables the date pickers.
                if (SetPropertyValue<int>(ref _AuditStatusSelectedIndex, value, "AuditStatusSelectedIndex"))
                {
                    if (value == 1 && DateSelectedIndex == 5)
                        DateSelectedIndex = 0;
                }
            }
        }

        public ObservableCollection<string> IsUploadRecordList
        {
            get
            {
                return _IsUploadRecordList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<string>>(ref _IsUploadRecordList, value, "IsUploadRecordList");
            }
        }

        public int IsUploadRecordSelectedIndex
        {
            get
            {
                return _IsUploadRecordSelectedIndex;
            }
            set
            {
                SetPropertyValue<int>(ref _IsUploadRecordSelectedIndex, value, "IsUploadRecordSelectedIndex");
            }
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Exceptions raised while starting the reload go to ExceptionHelper. Errors inside the
        /// reload thread are handled by RefreshCalibrationRecords itself.
        /// </summary>
        private void Search()
        {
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
        /// Sets every filter back to its default without reloading. Text filters become empty
        /// strings rather than null. The date range becomes the last 30 days up to now, and the
        /// audit filter becomes index 1.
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
            // Requires ResultStatusList to be loaded and non-empty, which is why the constructor
            // fills it before calling ResetSearch.
            ResultStatusSelectedItem = ResultStatusList[0];
            DateSelectedIndex = 0;
            SearchCalDateBegin = DateTime.Now.AddDays(-30);
            SearchCalDateEnd = DateTime.Now;
            // Setting an empty tag also sets SearchCertGenerated to null through the tag setter,
            // but only if the tag text changed.
            SearchTagOfCertGenerated = "";
            AuditStatusSelectedIndex = 1;
            IsUploadRecordSelectedIndex = 0;
        }

        /// <summary>
        /// Resets first so the reload that follows runs with the default filters, not the ones the
        /// user last entered.
        /// </summary>
        private void Refresh()
        {
            ResetSearch();
            RefreshCalibrationRecords();
        }

        #endregion

        /// <summary>
        /// Filled by composition through the Import attribute and left null until then.
        /// EditTestData passes it to ShowView to open the data program's view.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Order matters here: the lists the filters read must exist before ResetSearch runs, and
        /// setting the first tree node already starts a reload.
        /// </summary>
        public AuditingDataViewModel()
        {
            RefreshCalibrationRecordCommand = new DelegateCommand(Refresh);
            OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyout);
            // Edit and Delete are enabled whenever the grid has rows. Which row they act on comes
            // from the current selection.
            EditCommand = new DelegateCommand(EditTestData, () => CanEditSolution);
            DeleteCommand = new DelegateCommand(DeleteTestData, () => CanEditSolution);
            DoubleEditCalibrationRecordCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditCalibrationRecord);
            CalibrationRecordSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(CalRecordSelectionChanged);

            SearchCommand = new DelegateCommand(Search);
            ResetSearchCommand = new DelegateCommand(ResetSearch);
            // Index 0 is a blank entry. The three localized states follow at indices 1 to 3, and
            // ResetSearch picks index 1.
            AuditStatusList = new List<string> { "", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOTAUDIT"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_PASS"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOPASS") };
            // Preview, print and export of the record share the JJG-result check. Certificate
            // preview only needs any Pass/UnPass result.
            PreviewRecordCommand = new DelegateCommand(PreviewRecord,()=>this.HasJJGTestResult);
            PrintRecordCommand = new DelegateCommand(PrintRecord, () => this.HasJJGTestResult);
            ExportRecordCommand = new DelegateCommand(ExportRecord, () => this.HasJJGTestResult);
            CertPreviewCommand = new DelegateCommand(PreviewCertificate, () => {return this.HasTestResult;});
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);

            // These lists are read by ResetSearch and the filter setters, so they are filled
            // before ResetSearch at the end of the constructor.
            DateSelectedList = DateTypeHelper.GetDateTypeForDataCenter();
            SearchTagOfCertGenerated ="";
            SearchTagOfCertGeneratedList = Cal2.DomainModel.TagOfCertGeneratedHelper.GetTagOfCertGeneratedHelper();
            ResultStatusList = CalibrationRecordTestItemStatus.GetHasResultStatus();

            UUTTypeNodeList= UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.Solution);

            // HandlingNavigationMessage is still false here, so this assignment also calls
            // RefreshCalibrationRecords.
            SelectedUUTTypeNode = UUTTypeTreeViewHelper.GetFirstUUTTypeNode(UUTTypeNodeList);

            if (SelectedUUTTypeNode != null)
            {
                SelectedUUTTypeNode.SelectAndExpand();
            }            
            
            // Upload filter options: blank, yes and no. ResetSearch selects index 0, the blank
            // entry.
            IsUploadRecordList = GetYesNoQueryCondition();
            ResetSearch();
        }

        /// <summary>
        /// Builds a new collection on each call: index 0 is blank, 1 is the localized yes and 2 is
        /// the localized no.
        /// </summary>
        ObservableCollection<string> GetYesNoQueryCondition()
        {
            return new ObservableCollection<string> { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };
        }

        /// <summary>
        /// Reads the navigation flag from moduleInfo and then clears it there, so each navigation
        /// message is acted on once. Without a pending navigation message, it selects a default
        /// tree node, which starts a reload.
        /// </summary>
        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            base.Initialize(app, moduleInfo);

            // Taken from the installer profile each time the module is initialized.
            IsHideInstrumentTypes = ACalInstallerProfile.Current.IsHideDataCenterInstrumentTypes;

            HandlingNavigationMessage = moduleInfo.IsHandlingNavigationMessage;
            moduleInfo.IsHandlingNavigationMessage = false;

            if (HandlingNavigationMessage == false)
            {
                if (UUTTypeNodeList != null && UUTTypeNodeList.Count > 0)
                {
                    // Selects the first child of the first child of the first root node. This path
                    // needs at least three levels under the first root.
                    SelectedUUTTypeNode = UUTTypeNodeList[0].Nodes[0].Nodes[0];
                    SelectedUUTTypeNode.SelectAndExpand();
                }
            }
        }

        /// <summary>
        /// Loads the UUT profile of the selected row and reads the name of its data program view
        /// model. If the name is empty, or the locator cannot resolve it, the method returns
        /// without showing anything. Otherwise it builds a calibration record from the row, loads
        /// it into the data program and shows its view. Any non-null dialog result reloads the
        /// grid. Exceptions go to ExceptionHelper.
        /// </summary>
        private void EditTestData()
        {
            try
            {

                UUTConfiguration uutProfile = UUTProfileDAO.GetUUTProfile(SelectedCalibrationData.UUTConfigurationID);
                string viewModelName = uutProfile.DataProcessorDefinition.DataProgram;
                object obj = null;

                bool? result = null;
                DataProgramViewModelBase dataProgram = null;
                if (string.IsNullOrEmpty(viewModelName) == false)
                {
                    if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(viewModelName, out obj))
                        return;
                    dataProgram = (obj as DataProgramViewModelBase);
                    // The record is rebuilt from the data store, not taken from the grid row, so
                    // the data program works on the stored state.
                    CalibrationData calibrationData = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(this.SelectedCalibrationData);
                    CalibrationRecord calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);
                    //已经返回过结果的数据，在数据中心中只能查阅，不能进行修改；
                    if (calibrationRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                        || calibrationRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                        dataProgram.IsEnableEditSelectItem = false;
                    // IsEnableEditSelectItem must be set before the record is handed over, so the
                    // data program opens in read-only mode for Pass/UnPass results.
                    dataProgram.CreateByCalibrationRecord(calibrationRecord);
                    result = ModuleManager.Instance.ShowView(_uiVisualizer, dataProgram.View, dataProgram, null);
                    if (result != null)
                    {
                        RefreshCalibrationRecords();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        /// <summary>
        /// Closes the profile flyout first so the two flyouts never show together, then toggles the
        /// search flyout.
        /// </summary>
        private void OpenSearchFlyout()
        {
            if (OpenCalProfileVisibleFlyout)
                OpenCalProfileVisibleFlyout = false;
            OpenSearchVisibleFlyout = !OpenSearchVisibleFlyout;
        }

        /// <summary>
        /// Asks for confirmation first; any answer other than Yes cancels. A non-empty
        /// multi-selection is deleted as one collection; otherwise the single selected row is
        /// deleted by its DataID. The grid reloads only when the DAO returns true. Exceptions go to
        /// ExceptionHelper.
        /// </summary>
        private void DeleteTestData()
        {
            try
            {

                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE");
                
                bool isComfirm = (ACalMessageBox.ShowQuestion(title,message) == MessageBoxResult.Yes);
                if (isComfirm == false)
                    return;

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
                // Logging runs whenever system logging is enabled, after either delete branch. It
                // records the tree node name and the DataNumber of each row in the
                // multi-selection.
                if (GlobalParam.Instance.IsRecordSystemLog)
                {
                    SystemLog systemLog = new SystemLog();
                    string systemFunctionModule = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                    string systemModule = this.SelectedUUTTypeNode.Name;
                    string systemModuleFunction = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD");
                    List<string> instrumentNumbers = new List<string>();
                    List<string> systemLogParms = new List<string>();
                    foreach (CalibrationDataView v in SelectedCalibrationDataes)
                    {
                        instrumentNumbers.Add(v.DataNumber);
                    }
                    systemLog = SystemLog.CreateLog(systemFunctionModule, systemModule, systemModuleFunction, instrumentNumbers, systemLogParms);
                    SystemLogDAO systemLogDAO = new SystemLogDAO();
                    bool result = systemLogDAO.AddLog(systemLog);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Double-clicks on the grid's scroll viewer or column headers are marked handled and do
        /// nothing. Any other double-click with rows loaded opens the record preview, not the
        /// editor.
        /// </summary>
        private void DoubleEditCalibrationRecord(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }

            if (CalibrationDataList != null && CalibrationDataList.Count > 0)
            {
                PreviewRecord();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rebuilds the multi-selection from the DataGrid that raised the event, casting each item
        /// to CalibrationDataView. Editing stays enabled only for exactly one selected row; for
        /// example, three selected rows set IsEnableEdit to false.
        /// </summary>
        private void CalRecordSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SelectedCalibrationDataes = new ObservableCollection<CalibrationDataView>();
            System.Windows.Controls.DataGrid dataGrid = e.Source as System.Windows.Controls.DataGrid;
            foreach (object item in dataGrid.SelectedItems)
            {
                SelectedCalibrationDataes.Add((CalibrationDataView)item);
            }
            IsEnableEdit = SelectedCalibrationDataes.Count == 1;
        }

        /// <summary>
        /// A new value that is not a TreeViewNode becomes null. The SelectedUUTTypeNode setter then
        /// decides whether to reload.
        /// </summary>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedUUTTypeNode = (e.NewValue as TreeViewNode);
        }

        

        /// <summary>
        /// Starts a background thread with the UI culture applied. The thread sets the wait flag,
        /// hands the query and the selection update to the dispatcher, and clears the flag in
        /// finally. Exceptions are reported through ExceptionHelper. Every filter property is read
        /// when the dispatched delegate runs.
        /// </summary>
        public void RefreshCalibrationRecords()
        {
            var thread = new Thread(() =>
            {
                try
                {
                    IsWaittingStatus = true;
                    this.DispatcherInvoke(()=> 
                    {
                        // The first reload of this instance initializes GlobalDAO once. The
                        // firstLoad field stops later reloads from repeating it.
                        if (firstLoad)
                        {
                            GlobalDAO.Initialize(false);
                            firstLoad = false;
                        }
                        // Saves the selected row's ID before the list is replaced, so the same
                        // record can be selected again afterwards. It is empty when nothing was
                        // selected.
                        string tempSelectedCalibrationDataID = SelectedCalibrationData != null ? SelectedCalibrationData.DataID : "";

                        // Loads all matching rows without paging. The end date is moved to the
                        // following midnight: an end of 15:30 on one day becomes 00:00 of the next
                        // day, which includes the whole end day.
                        CalibrationDataList = CalibrationDataViewDAO.GetCalibrationDataViewByCondition(
                            Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig.NoPaging, SelectedUUTTypeNode,
                            SearchOrderNo,
                            ResultStatusSelectedItem,
                            SearchUUTName,
                            SearchUUTFactoryNo,
                            SearchUUTCustomN,
                            SearchUUTSampleNo,
                            SearchUUTReserveNoOne,
                            SearchUUTReserveNoTwo,
                            SearchCustomer,
                            SearchCertGenerated,
                            SearchUUTModel,
                            DateSelectedIndex,
                            SearchCalDateBegin,
                            SearchCalDateEnd.AddDays(1).Date,
                            AuditStatusSelectedIndex, 
                            IsUploadRecordSelectedIndex,
                            true);
                        CalibrationDataList = SequencingService.SetCollectionSequence<CalibrationDataView>(CalibrationDataList);
                        if (CalibrationDataList == null || CalibrationDataList.Count == 0)
                            SelectedCalibrationData = null;
                        else
                        {
                            // Selects the row with the saved ID. If that row is gone (for example
                            // deleted or filtered out), or nothing was selected before, the first
                            // row is selected instead.
                            if (tempSelectedCalibrationDataID != string.Empty)
                            {
                                CalibrationDataView calibrationDataView = CalibrationDataList.Where(t=>t.DataID== tempSelectedCalibrationDataID).FirstOrDefault();
                                SelectedCalibrationData = calibrationDataView ?? CalibrationDataList[0];
                            }
                            else
                                SelectedCalibrationData = CalibrationDataList[0];
                            //重新刷新后控件选择状态发生改变在赋下值
                            SelectedCalibrationDataes = new ObservableCollection<CalibrationDataView>() { SelectedCalibrationData };
                        }
                    });
                    
                    
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }

                finally
                {
                    IsWaittingStatus = false;
                }
            }) { IsBackground = true };
            // The thread gets the culture used for localized strings before it starts, since the
            // culture cannot be applied after Start.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// Each visibility flag comes from one authority key. Calibration profiles also need
        /// multi-industry standard support. Preview, print and export of records, and the backup
        /// column, also need the product's company to equal one specific value. Upload depends only
        /// on the user plugin profile, not on an authority.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowSearch = App.HasAuthority("Auth_Module_Class_DataCenter_Search");
            IsShowNew = App.HasAuthority("Auth_Module_Class_DataCenter_New");
            IsShowEdit = App.HasAuthority("Auth_Module_Class_DataCenter_Edit");
            IsShowDelete = App.HasAuthority("Auth_Module_Class_DataCenter_Delete");
            IsShowCalProfile = App.HasAuthority("Auth_Module_Class_DataCenter_CalProfile") && !Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsNoSupportMultiIndustryStandard;
            IsShowStartCalibration = App.HasAuthority("Auth_Module_Class_DataCenter_StartCalibration");
            IsShowBuildCertificate = App.HasAuthority("Auth_Module_Class_DataCenter_BuildCert");
            IsShowCopy = App.HasAuthority("Auth_Module_Class_DataCenter_Copy");

            // The toolbar flags copy the permission flags computed just above, so those lines must
            // run first.
            IsShowToolbarOfBuildCertificate = IsShowBuildCertificate;
            IsShowToolbarOfStartCalibration = IsShowStartCalibration;

            IsShowPreviewRecord = App.HasAuthority("Auth_Module_Class_DataCenter_PreviewRecord")&&ACalProductInfo.Company== CompanyName.galrobex;
            IsShowPrintRecord = App.HasAuthority("Auth_Module_Class_DataCenter_PrintRecord")&&ACalProductInfo.Company == CompanyName.galrobex;
            IsShowExportRecord = App.HasAuthority("Auth_Module_Class_DataCenter_ExportRecord")&&ACalProductInfo.Company == CompanyName.galrobex;
            IsShowAudit = App.HasAuthority("Auth_Module_Class_DataCenter_Audit");
            IsShowUploadRecord = UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord;

            IsShowBackupColumn = ACalProductInfo.Company == CompanyName.galrobex;
        }

        /// <summary>
        /// Set to false by the first dispatched reload, after it initializes GlobalDAO.
        /// </summary>
        private bool firstLoad = true;

        private bool _IsShowBackupColumn;

        private bool _IsShowSearch;

        public bool IsShowSearch
        {
            get { return _IsShowSearch; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowSearch, value, "IsShowSearch");
            }
        }

        private bool _IsShowNew;

        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set
            {
                SetPropertyValue(ref _IsShowNew, value, "IsShowNew");
            }
        }

        private bool _IsShowEdit;

        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set
            {
                SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit");
            }
        }

        private bool _IsShowDelete;

        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set
            {
                SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete");
            }
        }
        private bool _IsShowCalProfile;

        public bool IsShowCalProfile
        {
            get { return _IsShowCalProfile; }
            set
            {
                SetPropertyValue(ref _IsShowCalProfile, value, "IsShowCalProfile");
            }
        }

        private bool _IsShowStartCalibration;

        public bool IsShowStartCalibration
        {
            get { return _IsShowStartCalibration; }
            set
            {
                SetPropertyValue(ref _IsShowStartCalibration, value, "IsShowStartCalibration");
            }
        }

        private bool _IsShowBuildCertificate;

        public bool IsShowBuildCertificate
        {
            get { return _IsShowBuildCertificate; }
            set
            {
                SetPropertyValue(ref _IsShowBuildCertificate, value, "IsShowBuildCertificate");
            }
        }
        private bool _IsShowToolbarOfBuildCertificate;

        public bool IsShowToolbarOfBuildCertificate
        {
            get { return _IsShowToolbarOfBuildCertificate; }
            set
            {
                SetPropertyValue(ref _IsShowToolbarOfBuildCertificate, value, "IsShowToolbarOfBuildCertificate");
            }
        }

        private bool _IsShowToolbarOfStartCalibration;

        public bool IsShowToolbarOfStartCalibration
        {
            get { return _IsShowToolbarOfStartCalibration; }
            set
            {
                SetPropertyValue(ref _IsShowToolbarOfStartCalibration, value, "IsShowToolbarOfStartCalibration");
            }
        }
        private bool _IsShowCopy;

        public bool IsShowCopy
        {
            get { return _IsShowCopy; }
            set
            {
                SetPropertyValue(ref _IsShowCopy, value, "IsShowCopy");
            }
        }

        private bool _IsShowPreviewRecord;

        public bool IsShowPreviewRecord
        {
            get { return _IsShowPreviewRecord; }
            set
            {
                SetPropertyValue(ref _IsShowPreviewRecord, value, "IsShowPreviewRecord");
            }
        }

        private bool _IsShowPrintRecord;

        public bool IsShowPrintRecord
        {
            get { return _IsShowPrintRecord; }
            set
            {
                SetPropertyValue(ref _IsShowPrintRecord, value, "IsShowPrintRecord");
            }
        }

        private bool _IsShowExportRecord;

        public bool IsShowExportRecord
        {
            get { return _IsShowExportRecord; }
            set
            {
                SetPropertyValue(ref _IsShowExportRecord, value, "IsShowExportRecord");
            }
        }

        private bool _IsShowAudit;

        /// <summary>
        /// Its value is set in SetAuthoritys from the audit authority key.
        /// </summary>
        public bool IsShowAudit
        {
            get { return _IsShowAudit; }
            set
            {
                _IsShowAudit = value;
            }
        }

        private bool _IsShowUploadRecord;

        public bool IsShowUploadRecord
        {
            get { return _IsShowUploadRecord; }
            set
            {
                SetPropertyValue(ref _IsShowUploadRecord, value, "IsShowUploadRecord");
            }
        }

        public bool IsShowBackupColumn
        {
            get
            {
                return _IsShowBackupColumn;
            }
            set
            {
                SetPropertyValue(ref _IsShowBackupColumn, value, "IsShowBackupColumn");
            }
        }

        /// <summary>
        /// Rebuilds the record from the data store. If it has no certificate number yet,
        /// SaveForDataCenter runs first, and the preview is skipped when that save returns false.
        /// After the preview the grid reloads so saved changes appear.
        /// </summary>
        private void PreviewCertificate()
        {
            var cdv = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
            var cr = CalibrationDataDAO.CreateCalibrationRecord(cdv);
            if (cr != null)
            {
                if (string.IsNullOrEmpty(cr.CalibrationInfo.CertificateNo))
                {
                    if (!Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(cr))
                        return;
                }
            }
            Certificate c = CertificateFileHelper.CreateCertificate(cr);
            CertificatePreviewHelper.PreviewCert(c, true, false);
            RefreshCalibrationRecords();
        }

        /// <summary>
        /// Same save-before-preview rule as PreviewCertificate, but it shows the record instead of
        /// a certificate. Exceptions go to ExceptionHelper. The grid reloads after the preview so
        /// saved changes appear.
        /// </summary>
        private void PreviewRecord()
        {
            try
            {
                var cdv = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                var cr = CalibrationDataDAO.CreateCalibrationRecord(cdv);
                if (cr != null)
                {
                    if (string.IsNullOrEmpty(cr.CalibrationInfo.CertificateNo))
                    {
                        if (!Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(cr))
                            return;
                    }
                }

                RecordPreviewHelper.PreviewRecord(cr, true);
                RefreshCalibrationRecords();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// The queued delegate reads SelectedCalibrationData when it runs, not when the command is
        /// invoked. It prints a record freshly rebuilt from the data store and does not reload the
        /// grid.
        /// </summary>
        private void PrintRecord()
        {
            try
            {
                this.DispatcherBeginInvoke(() =>
                {
                    var cdv = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                    var cr = CalibrationDataDAO.CreateCalibrationRecord(cdv);
                    CalibrationRecordHelper.PrintRecord(cr);
                });
                
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Like PrintRecord: the record is rebuilt from the data store for the row selected when
        /// the queued delegate runs, exported, and the grid is not reloaded.
        /// </summary>
        private void ExportRecord()
        {
            try
            {
                this.DispatcherBeginInvoke(() =>
                {
                    var cdv = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(SelectedCalibrationData);
                    var cr = CalibrationDataDAO.CreateCalibrationRecord(cdv);
                    CalibrationRecordHelper.ExportRecord(cr);
                });
                
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
    }
}
