/*
 * Lets the user look up calibration data by one serial-number field, gather the hits into a cached
 * list, pick rows in a grid and export the matching calibration records. A search starts from the
 * search command or from a barcode scan and runs on a background thread. It queries through
 * CalibrationDataViewDAO, then on the dispatcher merges rows into CacheCalibrationDataList,
 * skipping DataIDs already cached. The grid's selection fills SelectedCalibrationDataes, which
 * gates and drives the remove and export commands, while MaskOperation shows the busy overlay
 * during a search or export. The constructor reads the chosen serial field, IsLatestOne and
 * DatePickerEnable from the user settings INI, and Cancel writes them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.DataCenter.Enumeration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using System.Collections.ObjectModel;
using Cal2.Wpf.Business.Base;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    /// <summary>
    /// The bodies of SearchData and ExportData run off the UI thread; they change
    /// CacheCalibrationDataList, the selection and the mask flags only inside DispatcherInvoke.
    /// </summary>
    [ExportViewModel("Cal2ModuleExportDataViewModel")]
    public class ExportDataViewModel : ViewModel
    {
        #region Constants

        /// <summary>
        /// SaveConfig writes under the OBJECT_ keys, while LoadConfig looks up the same names with
        /// literal JSON paths, so both places must change together; the OBJECT_ values also equal
        /// the names of the properties whose setters pass them to SetPropertyValue.
        /// </summary>
        private const string SECTION_USERHABITS = "UserHabits";
        private const string KEY_EXPORTDATA_WIZARDSETTINGS = "ExportDataWizardSettings";
        private const string OBJECT_WIZARDSETTINGS = "WizardSettings";
        private const string OBJECT_SELECTEDSERIALFIELD = "SelectedSerialField";
        private const string OBJECT_ISLATESTONE = "IsLatestOne";
        private const string OBJECT_DATEPICKERENABLE = "DatePickerEnable";
        private const string OBJECT_SEARCHCALDATEBEGIN = "SearchCalDateBegin";
        private const string OBJECT_SEARCHCALDATEEND = "SearchCalDateEnd";

        /// <summary>
        /// Parsed settings document; LoadConfig makes sure it holds a WizardSettings child object,
        /// which SaveConfig casts and fills.
        /// </summary>
        private JObject _ExportDataWizardSettings;

        #endregion Constants

        #region Commands

        /// <summary>
        /// Gets the remove command.
        /// </summary>
        public IDelegateCommand RemoveCommand { get; private set; }

        /// <summary>
        /// Gets the clear command.
        /// </summary>
        public IDelegateCommand ClearCommand { get; private set; }

        /// <summary>
        /// Gets the search data command.
        /// </summary>
        public IDelegateCommand SearchDataCommand { get; private set; }

        /// <summary>
        /// Gets the export data command.
        /// </summary>
        public IDelegateCommand ExportDataCommand { get; private set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets the calibration record selection changed command.
        /// </summary>
        public IDelegateCommand CalibrationRecordSelectionChangedCommand { get; private set; }

        #endregion Commands

        #region Computed Properties

        /// <summary>
        /// 获取是否清除testdata
        /// </summary>
        public bool CanClearTestData
        {
            // True once at least one row is cached; this is the can-execute test of ClearCommand.
            get { return CacheCalibrationDataList != null && CacheCalibrationDataList.Count > 0; }
        }

        /// <summary>
        /// Gets a value indicating whether [can remove test data].
        /// </summary>
        public bool CanRemoveTestData
        {
            get
            {
                // Needs both a non-empty multi-selection and a current row; RemoveCommand and
                // ExportDataCommand both use this test.
                return SelectedCalibrationDataes != null &&
                       SelectedCalibrationDataes.Count > 0 &&
                       SelectedCalibrationData != null;
            }
        }


        /// <summary>
        /// Current grid row; SearchData tries to keep the same DataID selected after each search.
        /// </summary>
        public CalibrationDataView SelectedCalibrationData
        {
            get { return _SelectedCalibrationData; }
            set { SetPropertyValue(ref _SelectedCalibrationData, value); }
        }
        private CalibrationDataView _SelectedCalibrationData;

        /// <summary>
        /// 设置和获取SelectedCalibrationDataes 
        /// </summary>
        public ObservableCollection<CalibrationDataView> SelectedCalibrationDataes
        {
            get { return _SelectedCalibrationDataes; }
            set { SetPropertyValue(ref _SelectedCalibrationDataes, value); }
        }
        private ObservableCollection<CalibrationDataView> _SelectedCalibrationDataes;

       

        /// <summary>
        /// 设置和获取 SerialFieldList 
        /// </summary>
        public List<SerialField> SerialFieldList
        {
            get { return _SerialFieldList; }
            set { SetPropertyValue(ref _SerialFieldList, value); }
        }
        /// <summary>
        /// The constructor narrows this to the five serial fields that SearchText knows how to
        /// route.
        /// </summary>
        private List<SerialField> _SerialFieldList = new List<SerialField>();

        /// <summary>
        /// 设置和获取SelectedSerialField 
        /// </summary>
        public SerialField SelectedSerialField
        {
            get { return _SelectedSerialField; }
            set
            {
                SetPropertyValue(ref _SelectedSerialField, value, OBJECT_SELECTEDSERIALFIELD);
                // The new field is stored first, so clearing SearchText here resets every filter
                // through a switch on the newly chosen field.
                SearchText = string.Empty;
            }
        }
        private SerialField _SelectedSerialField = new SerialField();

        /// <summary>
        /// 设置和获取CacheCalibrationDataList 
        /// </summary>
        public ObservableCollection<CalibrationDataView> CacheCalibrationDataList
        {
            get { return _CacheCalibrationDataList; }
            set { SetPropertyValue(ref _CacheCalibrationDataList, value); }
        }
        /// <summary>
        /// Rows gathered over several searches; it changes only in the dispatcher part of
        /// SearchData, in RemoveTestData and in ClearTestData.
        /// </summary>
        private ObservableCollection<CalibrationDataView> _CacheCalibrationDataList = new ObservableCollection<CalibrationDataView>();

        /// <summary>
        /// 设置和获取CalibrationDataList 
        /// </summary>
        public ObservableCollection<CalibrationDataView> CalibrationDataList
        {
            get { return _CalibrationDataList; }
            set { SetPropertyValue(ref _CalibrationDataList, value); }
        }
        /// <summary>
        /// Raw result of the latest query, assigned from the search thread; SearchData copies rows
        /// from it into the cache.
        /// </summary>
        private ObservableCollection<CalibrationDataView> _CalibrationDataList;

        /// <summary>
        /// 设置和获取SearchRecordNo 
        /// </summary>
        public string SearchRecordNo
        {
            get { return _SearchRecordNo; }
            set { SetPropertyValue(ref _SearchRecordNo, value); }
        }
        /// <summary>
        /// The six Search* filters go to the query as they are; SearchText keeps at most one of
        /// them non-empty.
        /// </summary>
        private string _SearchRecordNo;

        /// <summary>
        /// 设置和获取SearchUUTFactoryNo 
        /// </summary>
        public string SearchUUTFactoryNo
        {
            get { return _SearchUUTFactoryNo; }
            set { SetPropertyValue(ref _SearchUUTFactoryNo, value); }
        }
        private string _SearchUUTFactoryNo;

        /// <summary>
        /// 设置和获取SearchUUTCustomN 
        /// </summary>
        public string SearchUUTCustomN
        {
            get { return _SearchUUTCustomN; }
            set { SetPropertyValue(ref _SearchUUTCustomN, value); }
        }
        private string _SearchUUTCustomN;

        /// <summary>
        /// 设置和获取SearchUUTSampleNo 
        /// </summary>
        public string SearchUUTSampleNo
        {
            get { return _SearchUUTSampleNo; }
            set { SetPropertyValue(ref _SearchUUTSampleNo, value); }
        }
        private string _SearchUUTSampleNo;

        /// <summary>
        /// 设置和获取SearchUUTReserveNoOne 
        /// </summary>
        public string SearchUUTReserveNoOne
        {
            get { return _SearchUUTReserveNoOne; }
            set { SetPropertyValue(ref _SearchUUTReserveNoOne, value); }
        }
        private string _SearchUUTReserveNoOne;

        /// <summary>
        /// 设置和获取SearchUUTReserveNoTwo 
        /// </summary>
        public string SearchUUTReserveNoTwo
        {
            get { return _SearchUUTReserveNoTwo; }
            set { SetPropertyValue(ref _SearchUUTReserveNoTwo, value); }
        }
        private string _SearchUUTReserveNoTwo;


        /// <summary>
        /// Routes typed or scanned text into the single filter picked by SelectedSerialField; any
        /// field ID not listed falls back to the factory number.
        /// </summary>
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                // Every filter is emptied first, so text entered under a previous field never
                // reaches the next query.
                SearchUUTReserveNoOne
                    = SearchUUTReserveNoTwo
                    = SearchRecordNo
                    = SearchUUTCustomN
                    = SearchUUTFactoryNo
                    = SearchUUTSampleNo
                    = string.Empty;
                switch (SelectedSerialField.SerialFieldID)
                {
                    case (int)SerialFields.RecordID:
                        SearchUUTSampleNo = value;
                        break;
                    case (int)SerialFields.FactoryID:
                        SearchUUTFactoryNo = value;
                        break;
                    case (int)SerialFields.CustomNo:
                        SearchRecordNo = value;
                        break;
                    case (int)SerialFields.ReserveNoOne:
                        SearchUUTReserveNoOne = value;
                        break;
                    case (int)SerialFields.ReserveNoTwo:
                        SearchUUTReserveNoTwo = value;
                        break;
                    default:
                        SearchUUTFactoryNo = value;
                        break;
                }
                // The backing field is set last, so the filters already match the new text when
                // SearchText changes.
                SetPropertyValue(ref _SearchText, value);
            }
        }
        private string _SearchText;

        /// <summary>
        /// 设置和获取IsLatestOne 
        /// </summary>
        public bool IsLatestOne
        {
            get { return _IsLatestOne; }
            set { SetPropertyValue(ref _IsLatestOne, value, OBJECT_ISLATESTONE); }
        }
        /// <summary>
        /// Defaults to true, so a search looks at only the first returned row unless the user or
        /// the saved settings turn this off.
        /// </summary>
        private bool _IsLatestOne = true;

        /// <summary>
        /// MaskOperation sets this together with the overlay; the search command's can-execute
        /// reads it, so no second search can start while the mask is up.
        /// </summary>
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set { SetPropertyValue(ref _IsWaittingStatus, value, () => IsWaittingStatus); }
        }
        private bool _IsWaittingStatus;

        /// <summary>
        /// 获取是否显示操作遮罩
        /// </summary>
        public bool IsShowOperationMask
        {
            get { return _IsShowOperateMask; }
            set { SetPropertyValue(ref _IsShowOperateMask, value, () => IsShowOperationMask); }
        }

        private bool _IsShowOperateMask;

        /// <summary>
        /// 设置或获取PagingInfo
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                if (_PagingInfo == null)
                {
                    // Loaded once from PagingConfigManager under a key built from this property.
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                    // Forced to 1000 rows per page, overriding whatever page size was stored.
                    _PagingInfo.ItemsCountPerPage = 1000;
                }
                return _PagingInfo;
            }
            set { SetPropertyValue(ref _PagingInfo, value, () => PagingInfo); }
        }
        protected PagingConfig _PagingInfo;

        /// <summary>
        /// 控制查询数据，时间段选择框使用
        /// </summary>
        public bool DatePickerEnable
        {
            get { return _DatePickerEnable; }
            // SearchData sends this to the query as 1 or 0 alongside the date range.
            set { SetPropertyValue(ref _DatePickerEnable, value, OBJECT_DATEPICKERENABLE); }
        }
        private bool _DatePickerEnable;

        /// <summary>
        /// 设置或获取SearchCalDateBegin
        /// </summary>
        public DateTime SearchCalDateBegin
        {
            get { return _SearchCalDateBegin; }
            set { SetPropertyValue(ref _SearchCalDateBegin, value, OBJECT_SEARCHCALDATEBEGIN); }
        }
        /// <summary>
        /// The constructor defaults the range to 365 days ago through now; the dates are not part
        /// of the saved settings.
        /// </summary>
        private DateTime _SearchCalDateBegin;

        /// <summary>
        /// 设置或获取SearchCalDateEnd
        /// </summary>
        public DateTime SearchCalDateEnd
        {
            get { return _SearchCalDateEnd; }
            set { SetPropertyValue(ref _SearchCalDateEnd, value, OBJECT_SEARCHCALDATEEND); }
        }
        private DateTime _SearchCalDateEnd;

        /// <summary>
        /// 获取或设置是否正在处理导航消息
        /// </summary>
        public bool HandlingNavigationMessage
        {
            get { return _HandlingNavigationMessage; }
            set { SetPropertyValue(ref _HandlingNavigationMessage, value); }
        }
        /// <summary>
        /// True only while BarCode runs; SearchData returns as soon as its thread starts, so the
        /// flag drops before the search finishes.
        /// </summary>
        private bool _HandlingNavigationMessage;
        #endregion Computed Properties

        #region Constructor
        public ExportDataViewModel()
        {
            #region Bind commands

            // RemoveCommand and ExportDataCommand share CanRemoveTestData, so both need a selected
            // row; CancelCommand can always run.
            RemoveCommand = new DelegateCommand(RemoveTestData, () => CanRemoveTestData);
            ClearCommand = new DelegateCommand(ClearTestData, () => CanClearTestData);
            SearchDataCommand = new DelegateCommand(SearchData, () => !IsWaittingStatus);
            ExportDataCommand = new DelegateCommand(ExportData, () => CanRemoveTestData);
            CancelCommand = new DelegateCommand(Cancel);
            CalibrationRecordSelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(CalRecordSelectionChanged);

            #endregion Bind commands     

            // Only these five serial fields are offered; SerialNumberHelper's list is filtered by
            // ID and keeps its own order.
            List<int> serialFieldIds = new List<int>() { (int)SerialFields.RecordID,
                (int)SerialFields.FactoryID, (int)SerialFields.CustomNo,(int)SerialFields.ReserveNoOne, (int)SerialFields.ReserveNoTwo };
            SerialFieldList = SerialNumberHelper.SerialFieldList.Where(t => serialFieldIds.Contains(t.SerialFieldID)).ToList();


            // Going through the setter also clears SearchText and all six filters.
            SelectedSerialField = SerialFieldList.FirstOrDefault();
            SearchCalDateBegin = DateTime.Now.AddDays(-365);
            SearchCalDateEnd = DateTime.Now;
            // LoadConfig runs last, so saved choices override the defaults set above, but not the
            // dates.
            LoadConfig();
        }
        private void LoadConfig()
        {
            // Any parse or conversion failure is swallowed, leaving the values that were in place
            // before the failing step.
            try
            {
                // The INI value holds one compact JSON document; a missing or empty value starts
                // from an empty object.
                string strSetting = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_USERHABITS, KEY_EXPORTDATA_WIZARDSETTINGS);
                if (string.IsNullOrEmpty(strSetting))
                {
                    _ExportDataWizardSettings = new JObject();
                }
                else
                {
                    _ExportDataWizardSettings = JObject.Parse(strSetting);
                }
                // SaveConfig writes into this child object, so it is created here when missing.
                if (_ExportDataWizardSettings[OBJECT_WIZARDSETTINGS] == null)
                {
                    _ExportDataWizardSettings[OBJECT_WIZARDSETTINGS] = new JObject();
                }
                // The $.. path finds the key at any depth; a name that matches none of the offered
                // fields keeps the current selection.
                string serialFieldName = _ExportDataWizardSettings.SelectToken("$..SelectedSerialField")?.Value<string>();
                if (!string.IsNullOrEmpty(serialFieldName))
                    SelectedSerialField = SerialFieldList.FirstOrDefault(t => t.Name == serialFieldName) ?? SelectedSerialField;

                // A stored JSON true reads back as the string "True", which bool.Parse turns into
                // true.
                string isLatestOne = _ExportDataWizardSettings.SelectToken("$..IsLatestOne")?.Value<string>();
                if (!string.IsNullOrEmpty(isLatestOne))
                    IsLatestOne = bool.Parse(isLatestOne);

                string datePickerEnable = _ExportDataWizardSettings.SelectToken("$..DatePickerEnable")?.Value<string>();
                if (!string.IsNullOrEmpty(datePickerEnable))
                    DatePickerEnable = bool.Parse(datePickerEnable);
            }
            catch { }
        }
        private void SaveConfig()
        {
            // On any failure nothing is written and the exception is swallowed.
            try
            {
                // Only the serial field name, IsLatestOne and DatePickerEnable are written; other
                // keys already in the loaded document are kept.
                JObject joSettings = _ExportDataWizardSettings[OBJECT_WIZARDSETTINGS] as JObject;
                joSettings[OBJECT_SELECTEDSERIALFIELD] = SelectedSerialField.Name;
                joSettings[OBJECT_ISLATESTONE] = IsLatestOne;
                joSettings[OBJECT_DATEPICKERENABLE] = DatePickerEnable;
                // Formatting.None keeps the JSON on one line, as an INI value needs.
                string strSetting = _ExportDataWizardSettings.ToString(Newtonsoft.Json.Formatting.None);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_USERHABITS, KEY_EXPORTDATA_WIZARDSETTINGS, strSetting);
            }
            catch { }
        }

        #endregion Constructor

        #region Commands handle

        /// <summary>
        /// Removes the test data.
        /// </summary>
        public void RemoveTestData()
        {
            if (SelectedCalibrationDataes != null &&
                 SelectedCalibrationDataes.Count > 0)
            {
                foreach (CalibrationDataView calibrationData in SelectedCalibrationDataes)
                {
                    // Removes by reference; a selected row that is not in the cache is ignored.
                    CacheCalibrationDataList.Remove(calibrationData);
                }
            }
            // Renumbers the remaining rows, and runs even when nothing was selected.
            SequencingService.SetCollectionSequence(CacheCalibrationDataList);
        }

        /// <summary>
        /// Clears the test data.
        /// </summary>
        public void ClearTestData()
        {
            CacheCalibrationDataList.Clear();
        }
        #endregion Commands handle

        #region Export data

        private void ExportData()
        {
            // Returns without starting any work when no row is selected.
            if (SelectedCalibrationDataes == null || SelectedCalibrationDataes.Count == 0) return;
            // Runs on a task so the UI stays responsive; the mask is raised through the dispatcher
            // once the task starts.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    MaskOperation(true);
                    
                    // Records are loaded for the selected rows; a single record uses the
                    // single-record export, and any other count, zero included, uses the list
                    // overload.
                    var recordList = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(SelectedCalibrationDataes);
                    if (recordList.Count == 1)
                    {
                        CalibrationRecordHelper.ExportRecord(recordList[0]);
                    }
                    else
                    {
                        CalibrationRecordHelper.ExportRecord(recordList.ToList());
                    }
                }
                catch (Exception ex)
                {
                    // Errors go to ExceptionHelper, and finally removes the mask on both paths.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    MaskOperation(false);
                }
            });
        }
        #endregion Export data

        private void Cancel()
        {
            // Cancel is the only caller of SaveConfig in this class, so settings are written just
            // before the close request.
            SaveConfig();
            RaiseCloseRequest(false);
        }
        /// <summary>
        /// Marshals both flags to the UI thread, so the search thread and the export task can call
        /// it; one value drives both the overlay and the disabled search.
        /// </summary>
        private void MaskOperation(bool isMaskOrCancel)
        {
            DispatcherInvoke(() =>
            {
                IsShowOperationMask = isMaskOrCancel;
                IsWaittingStatus = isMaskOrCancel;
            });
        }

        #region search
        /// <summary>
        /// Makes GlobalDAO.Initialize(false) run only on the first search from this instance.
        /// </summary>
        bool firstLoad = true;
        private void SearchData()
        {
            // Null, empty or whitespace-only text does nothing, so no query ever runs without a
            // filter.
            if (string.IsNullOrEmpty(SearchText?.Trim()))
            {
                return;
            }      
            Thread searchThread = new Thread(() =>
            {
                try
                {
                    MaskOperation(true);
                    if (firstLoad)
                    {
                        Cal2.DataAccess.GlobalDAO.Initialize(false);
                        firstLoad = false;
                    }
                    // The current selection's DataID is captured before the query, so it can be
                    // restored after the cache changes; it is empty when nothing is selected.
                    string tempSelectedCalibrationDataID = (SelectedCalibrationData != null) ? SelectedCalibrationData.DataID : "";
                    // The end date is moved to the midnight after it, so the whole end day counts:
                    // 15:30 on day D becomes 00:00 on day D+1.
                    CalibrationDataList =
                        CalibrationDataViewDAO.GetCalibrationDataViewByCondition(null, PagingInfo, null,
                                                                                SearchRecordNo, CalibrationRecordTestItemStatus.Unknown, string.Empty, SearchUUTFactoryNo, SearchUUTCustomN, SearchUUTSampleNo, SearchUUTReserveNoOne,
                                                                                SearchUUTReserveNoTwo, string.Empty, null, string.Empty, DatePickerEnable?1:0, SearchCalDateBegin, SearchCalDateEnd.AddDays(1).Date, 0, 0, false);
                    // Changes to the observable cache and the selection are made on the UI thread.
                    DispatcherInvoke(() =>
                    {
                        if(CalibrationDataList != null && CalibrationDataList.Count >0)
                        {
                            // DataIDs already cached are skipped, so running the same search twice
                            // adds nothing new.
                            List<string> tempDataIDList = CacheCalibrationDataList.Select(t => t.DataID).ToList();
                            foreach (CalibrationDataView calibrationDataView in CalibrationDataList)
                            {
                                if(!tempDataIDList.Contains(calibrationDataView.DataID))
                                {
                                    CacheCalibrationDataList.Add(calibrationDataView);
                                }
                                // With IsLatestOne the loop stops after the first result row,
                                // whether or not that row was new; for results A, B, C with A
                                // already cached, nothing is added.
                                if(IsLatestOne)
                                {
                                    break;
                                }
                            }
                            SequencingService.SetCollectionSequence(CacheCalibrationDataList);
                        }
                        // Restores the earlier selection by DataID, otherwise picks the first
                        // cached row, otherwise clears the selection.
                        if (CacheCalibrationDataList?.Count > 0)
                        {
                            CalibrationDataView tempCalibrationDataView = CacheCalibrationDataList.FirstOrDefault(t => t.DataID == tempSelectedCalibrationDataID);
                            if (tempCalibrationDataView != null)
                            {
                                SelectedCalibrationData = tempCalibrationDataView;
                            }
                            else
                            {
                                SelectedCalibrationData = CacheCalibrationDataList[0];
                            }
                        }
                        else
                        {
                            SelectedCalibrationData = null;
                        }
                    });
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    MaskOperation(false);
                }
            });
            // A background thread does not keep the process alive on exit.
            searchThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(searchThread);//为了Valdiation消息翻译
            searchThread.Start();
        }
        #endregion search

        #region event handle
        /// <summary>
        /// Rebuilds the multi-selection on every change from the DataGrid that raised the event;
        /// e.Source must be a DataGrid whose items are CalibrationDataView.
        /// </summary>
        private void CalRecordSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A new collection is assigned each time rather than the old one being changed, so the
            // property setter runs.
            SelectedCalibrationDataes = new ObservableCollection<CalibrationDataView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                CalibrationDataView calibrationDataView = (CalibrationDataView)((e.Source as DataGrid).SelectedItems[i]);
                SelectedCalibrationDataes.Add(calibrationDataView);
            }
        }
        #endregion event handle
        #region message

        /// <summary>
        /// 处理扫码枪消息
        /// </summary>
        /// <param name="barCodeMsg">扫码枪消息</param>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            try
            {
                HandlingNavigationMessage = true;

                BarCodeData barCodeData = barCodeMsg.Message as BarCodeData;
                // The scan goes through SearchText, so it lands in the filter of the currently
                // selected serial field, and the search starts right away.
                SearchText = barCodeData.Data;
                SearchData();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                HandlingNavigationMessage = false;
            }
        }
        #endregion message
    }
}
