/*
 * Lists past calibration records for one device type and charts their errors against set point or
 * test time. Both Initialization overloads set up the classification lists, the device identity
 * and the search mode, then call GetHistoricalCalibrationDataView. That method queries the
 * records, numbers them newest first, marks one record per calibration-cycle window as selected,
 * builds per-test-item historical data from the selected records into HistoricalErrorDatas, and
 * calls LoadData to build the chart series. The SelectedChartMode, SelectedTestItemType and
 * IsPercentageMode setters rebuild the series from HistoricalErrorDatas without a new query. Chart
 * mode, percentage mode and the first search field are stored in UserPreferences.ini under the
 * HistoricalErrorAnalysis section.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using Microsoft.Research.DynamicDataDisplay;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.HistoricalError;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.CommonResx.Treeview;
    using Cal2.Wpf.Modules.DataProgramBase;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Configuration.Paging;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO; // Path
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;

    public class HistoricalErrorAnalysisViewModel : ModuleViewModel
    {
        #region Constructor
        /// <summary>
        /// Sets defaults before the stored preferences are read: an open date range, percentage
        /// mode on, and both groups of mode buttons visible. Every assignment here goes to a
        /// backing field, so no setter side effects run. In particular SelectedChartMode and
        /// IsPercentageMode neither call LoadData nor write back to the INI file while the object
        /// is being built.
        /// </summary>
        public HistoricalErrorAnalysisViewModel()
        {
            this._DatePickerLow = DateTime.MinValue;
            // Keeping the top bound two years below DateTime.MaxValue leaves room for the
            // end.AddDays(1) in GetCalibrationDataViews, which would throw at MaxValue.
            this._DatePickerTop = DateTime.MaxValue.AddYears(-2);
            this._IsPercentageMode = true;
            this._IsPercentageModeVisible = true;
            this._IsClassicAndSetPointModeVisible = true;

            // Initialize search fields list
            List<int> serialFieldIds = new List<int> { 100, 200, 300, 700, 800 };
            // Keeps only the serial fields whose IDs are in serialFieldIds, ordered by their
            // position in that list, so 100 comes first even if SerialFieldList holds it later.
            // Going by GetSearchFieldValue, 100 is the factory number, 200 the sample number, 300
            // the order number, and 700 and 800 the two reserve numbers. An ID that
            // SerialFieldList lacks is simply missing from the result.
            this.SearchFields = SerialNumberHelper.SerialFieldList.Where(t => serialFieldIds.Contains(t.SerialFieldID)).OrderBy(t => serialFieldIds.IndexOf(t.SerialFieldID)).ToList();
            this.AvailableTestItemTypes = new ObservableCollection<HeaderTestItemType>();

            // The commands that take an object cast their argument in the handler and do nothing
            // when the cast fails.
            this.EditRecordCommand = new DelegateCommand<object>(this.EditRecord);
            this.DeleteRecordCommand = new DelegateCommand<object>(this.DeleteRecord);
            this.SearchCommand = new DelegateCommand(this.Search);
            this.UpdateChartCommand = new DelegateCommand<object>(this.UpdateChart);
            this.SaveChartToPictureCommand = new DelegateCommand<object>(this.SaveChartToPicture);

            // These titles only apply until LoadData runs with data, because LoadData rebuilds
            // both titles with units and the current percentage mode.
            this.XAxisTitle = LanguageHelper.Instance.GetString("LANG_COMMON_CHART_SETPOINT");
            this.YAxisTitle = LanguageHelper.Instance.GetString("LANG_COMMON_CHART_ERROR_PERCENT");

            // Load user preference for chart mode
            string chartModeStr = INIFile.ReadINIValue(
                    Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"),
                    "HistoricalErrorAnalysis",
                    "SelectedChartMode",
                    ChartMode.Classic.ToString());
            // If the stored text is not a ChartMode name, _SelectedChartMode keeps
            // default(ChartMode).
            if (Enum.TryParse(chartModeStr, out ChartMode savedMode))
            {
                this._SelectedChartMode = savedMode;
            }

            // Load user preference for percentage mode
            string isPercentStr = INIFile.ReadINIValue(
                    Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"),
                    "HistoricalErrorAnalysis",
                    "IsPercentageMode",
                    "true");
            // If bool.TryParse rejects the stored text, percentage mode stays on, as set above.
            if (bool.TryParse(isPercentStr, out bool savedIsPercentage))
            {
                this._IsPercentageMode = savedIsPercentage;
            }

            // The stored value is the SerialFieldID of the first search field; "100" is used when
            // nothing is stored.
            string searchField1IDStr = INIFile.ReadINIValue(
                    Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"),
                    "HistoricalErrorAnalysis",
                    "SearchField1",
                    100.ToString());
            if (int.TryParse(searchField1IDStr, out int searchField1ID))
            {
                // If the stored ID is not in SearchFields, the first entry is used instead; the
                // field stays null if SearchFields is empty or the text is not a number. Writing
                // the field bypasses the setter, so nothing is written back here.
                this._SearchField1 = this.SearchFields.FirstOrDefault(f => f.SerialFieldID == searchField1ID) ?? this.SearchFields.FirstOrDefault();
            }
        }

        /// <summary>
        /// Sets up the view for a device given by type and ID, with search mode off. In that mode
        /// the query goes by UUTID when it is not empty, and otherwise by the cleared FactoryNo
        /// across the whole type. The classification and device-type selections are written to
        /// backing fields because their setters would pick the first device type, clear UUTID and
        /// start their own query.
        /// </summary>
        public void Initialization(int uutTypeID, string uutID, bool analysisEnable)
        {
            // Load CalibrationTypes if not already loaded
            if (this.CalibrationTypes == null)
            {
                // CalibrationTypes is loaded once per instance and reused by later calls. Only
                // classifications that have at least one type supporting historical analysis are
                // kept.
                List<UUTClassification> allClassifications = UUTTypeHelper.LoadUUTClassifications();
                this.CalibrationTypes = new ObservableCollection<UUTClassification>(
                    allClassifications.Where(c => c.UUTTypeList.Any(t => t.SupportHistoricalDataAnalysis)));
            }

            // Find the parent UUTClassification from selected uutTypeID
            var selectedClassification = this.CalibrationTypes.FirstOrDefault(c => c.UUTTypeList.Any(t => t.UUTTypeID == uutTypeID));

            // If uutTypeID is in no listed classification, the previous selections stay as they
            // were, but UUTTypeID below is still set and used by the query.
            if (selectedClassification != null)
            {
                // Set SelectedCalibrationType (this will populate DUTTypes)
                this._SelectedCalibrationType = selectedClassification;
                // A change notification is raised by hand because the setter, and with it its
                // cascade, was bypassed.
                this.RaisePropertyChanged(() => this.SelectedCalibrationType);

                // Update DUTTypes
                this._DUTTypes = new ObservableCollection<UUTType>(
                    selectedClassification.UUTTypeList.Where(t => t.SupportHistoricalDataAnalysis));
                // DUTTypes is rebuilt with the same filter the SelectedCalibrationType setter
                // uses, so both paths offer the same list.
                this.RaisePropertyChanged(() => this.DUTTypes);

                // Set SelectedDUTType
                this._SelectedDUTType = this._DUTTypes.FirstOrDefault(t => t.UUTTypeID == uutTypeID);
                // The classification was found through any of its types, but DUTTypes only holds
                // the types that support analysis, so SelectedDUTType can be null here.
                this.RaisePropertyChanged(() => this.SelectedDUTType);
            }

            // These setters only raise notifications and start no query, so the order in which
            // they are set does not matter.
            this.UUTTypeID = uutTypeID;
            this.UUTID = uutID;
            this.FactoryNo = string.Empty;
            // The AnalysisEnable getter returns false on the standard product version whatever is
            // stored here.
            this.AnalysisEnable = analysisEnable;

            // Set up default search conditions
            this.IsSearchMode = false;

            // Use Factory No as default search field
            string searchField1IDStr = INIFile.ReadINIValue(
                    Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"),
                    "HistoricalErrorAnalysis",
                    "SearchField1",
                    100.ToString());
            // Search mode was just turned off, and its setter reset the dates to the full range.
            // The stored search field is still restored so the search panel shows it.
            if (int.TryParse(searchField1IDStr, out int searchField1ID))
            {
                // This goes through the setter, so a changed selection is written back to the INI
                // file.
                this.SearchField1 = this.SearchFields.FirstOrDefault(f => f.SerialFieldID == searchField1ID) ?? this.SearchFields.FirstOrDefault();
            }
            // SearchValue1 is not used by the query while search mode is off.
            this.SearchValue1 = string.Empty;
            
            // The query runs once, after every input above is set.
            this.GetHistoricalCalibrationDataView();
        }

        /// <summary>
        /// Sets up the view from one existing record. The classification setup matches the other
        /// overload, then search mode is turned on. Its setter sets the date range to the last ten
        /// years up to now, and the query then ignores UUTID and FactoryNo and matches on
        /// SearchValue1, which is read from the record's field chosen as SearchField1. A null
        /// record returns before anything changes.
        /// </summary>
        public void Initialization(CalibrationDataView selectedData)
        {
            if (selectedData == null) return;

            // Load CalibrationTypes if not already loaded
            if (this.CalibrationTypes == null)
            {
                List<UUTClassification> allClassifications = UUTTypeHelper.LoadUUTClassifications();
                this.CalibrationTypes = new ObservableCollection<UUTClassification>(
                    allClassifications.Where(c => c.UUTTypeList.Any(t => t.SupportHistoricalDataAnalysis)));
            }

            // Find the parent classification
            int initUUTTypeID = (int)selectedData.UUTTypeID;
            // The classification is found through any of its types, not only those that support
            // analysis.
            var selectedClassification = this.CalibrationTypes.FirstOrDefault(c => c.UUTTypeList.Any(t => t.UUTTypeID == initUUTTypeID));

            if (selectedClassification != null)
            {
                this._SelectedCalibrationType = selectedClassification;
                this.RaisePropertyChanged(() => this.SelectedCalibrationType);

                this._DUTTypes = new ObservableCollection<UUTType>(
                    selectedClassification.UUTTypeList.Where(t => t.SupportHistoricalDataAnalysis));
                this.RaisePropertyChanged(() => this.DUTTypes);
                // Can be null when the record's type does not support analysis, even though its
                // classification was found.
                this._SelectedDUTType = this._DUTTypes.FirstOrDefault(t => t.UUTTypeID == initUUTTypeID);
                this.RaisePropertyChanged(() => this.SelectedDUTType);
            }

            this.UUTTypeID = initUUTTypeID;
            this.UUTID = selectedData.UUTID;
            this.FactoryNo = selectedData.UUTFactoryNo;
            // A record without CurrentUUTType counts as analysis-enabled.
            this.AnalysisEnable = selectedData.CurrentUUTType?.SupportHistoricalDataAnalysis ?? true;

            // Set up search conditions (skip SelectedDUTType to avoid resetting UUTID)
            this.IsSearchMode = true;

            // Set SearchField1
            string searchField1IDStr = INIFile.ReadINIValue(
                    Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"),
                    "HistoricalErrorAnalysis",
                    "SearchField1",
                    100.ToString());
            // If the stored value is not a number, SearchField1 keeps its value, and the value
            // read for it below follows that field.
            if (int.TryParse(searchField1IDStr, out int searchField1ID))
            {
                this.SearchField1 = this.SearchFields.FirstOrDefault(f => f.SerialFieldID == searchField1ID) ?? this.SearchFields.FirstOrDefault();
            }

            // Set SearchValue1 to use one serial number field to locate historical data
            this.SearchValue1 = this.GetSearchFieldValue(this.SearchField1, selectedData);

            // Example: with SearchField1 ID 200, SearchValue1 is the record's UUTSampleNo. If
            // SearchField1 is null, SearchValue1 is empty, and UpdateSearchCondition then adds no
            // serial filter, so only the type and the date range apply.
            this.GetHistoricalCalibrationDataView();
        }
        #endregion

        #region Event
        /// <summary>
        /// Opens the record through DataProgramHelper. The list is not reloaded afterwards, so
        /// edits show only after the next search.
        /// </summary>
        private void EditRecord(object obj)
        {
            CalibrationDataView data = obj as CalibrationDataView;
            if (data != null)
            {
                DataProgramHelper helper = new DataProgramHelper();
                helper.OpenCalibrationRecord(data);
            }
        }

        /// <summary>
        /// Deletes by DataID after a Yes answer. The list is reloaded only when the DAO returns
        /// true. A false result leaves the list as it is with no message, and an exception is
        /// logged and shown.
        /// </summary>
        private void DeleteRecord(object obj)
        {
            CalibrationDataView data = obj as CalibrationDataView;
            if (data != null)
            {
                MessageBoxResult result = ACalMessageBox.ShowQuestion(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE"));
                if (result == MessageBoxResult.Yes)
                {
                    try
                    {
                        bool deleteResult = CalibrationDataDAO.Delete(data.DataID);
                        if (deleteResult)
                        {
                            this.GetHistoricalCalibrationDataView();
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        ACalMessageBox.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs the query with the current search fields and dates.
        /// </summary>
        private void Search()
        {
            this.GetHistoricalCalibrationDataView();
        }

        /// <summary>
        /// The argument only has to be a CalibrationDataView and is otherwise unused. The chart is
        /// rebuilt from the IsSelected flags of the whole current list, so a selection toggled in
        /// the view takes effect without a new database query.
        /// </summary>
        private void UpdateChart(object obj)
        {
            CalibrationDataView data = obj as CalibrationDataView;
            if (data != null)
            {
                this.GetHistorycalErrorData(this.CalibrationDataViewList);
                this.LoadData();
            }
        }

        /// <summary>
        /// Passes the plotter to its own keyboard-navigation screenshot command; any other argument
        /// is ignored.
        /// </summary>
        private void SaveChartToPicture(object obj)
        {
            ChartPlotter chartPlotter = obj as ChartPlotter;
            if (chartPlotter != null)
                chartPlotter.KeyboardNavigation.SaveScreenshotExecute(chartPlotter, null);
        }
        #endregion

        #region Properties
        public IDelegateCommand EditRecordCommand { get; private set; }
        public IDelegateCommand DeleteRecordCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand UpdateChartCommand { get; private set; }
        public IDelegateCommand SaveChartToPictureCommand { get; private set; }

        public bool IsShowDelete
        {
            // Without an App the delete action is hidden.
            get { return this.App!=null ? this.App.HasAuthority("Auth_Module_UUT_Delete") : false; }
        }

        private bool _AnalysisEnable;
        /// <summary>
        /// 是否屏蔽校验后生成的历史数据分析点
        /// </summary>
        public bool AnalysisEnable
        {
            // On the standard product version analysis reads as disabled, whatever value was
            // stored.
            get { if (ACalProductInfo.IsACalStandardVersion)return false; else return _AnalysisEnable; }
            set
            {
                this.SetPropertyValue(ref _AnalysisEnable, value, () => this.AnalysisEnable);
            }
        }

        private ObservableCollection<UUTClassification> _CalibrationTypes;
        public ObservableCollection<UUTClassification> CalibrationTypes
        {
            get { return this._CalibrationTypes; }
            set
            {
                SetPropertyValue(ref this._CalibrationTypes, value, () => this.CalibrationTypes);
            }
        }

        private UUTClassification _SelectedCalibrationType;
        public UUTClassification SelectedCalibrationType
        {
            get { return this._SelectedCalibrationType; }
            set
            {
                // A changed classification rebuilds DUTTypes before choosing its first entry, so
                // the selection is always taken from the new list. Setting SelectedDUTType then
                // runs that setter, which clears UUTID and starts a query. A null classification
                // clears both, and no query follows.
                if (SetPropertyValue(ref this._SelectedCalibrationType, value, () => this.SelectedCalibrationType))
                {
                    if (this.SelectedCalibrationType == null)
                    {
                        this.DUTTypes = null;
                        this.SelectedDUTType = null;
                    }
                    else
                    {
                        this.DUTTypes = new ObservableCollection<UUTType>(this.SelectedCalibrationType.UUTTypeList.Where(t => t.SupportHistoricalDataAnalysis));
                        this.SelectedDUTType = this.DUTTypes.FirstOrDefault();
                    }
                }
            }
        }

        private ObservableCollection<UUTType> _DUTTypes;
        public ObservableCollection<UUTType> DUTTypes
        {
            get { return this._DUTTypes; }
            set
            {
                SetPropertyValue(ref this._DUTTypes, value, () => this.DUTTypes);
            }
        }

        private UUTType _SelectedDUTType;
        public UUTType SelectedDUTType
        {
            get { return this._SelectedDUTType; }
            set
            {
                // Only a non-null change moves UUTTypeID, clears UUTID and starts a query. Setting
                // null leaves UUTTypeID and the current records in place.
                if (SetPropertyValue(ref this._SelectedDUTType, value, () => this.SelectedDUTType))
                {
                    if (this.SelectedDUTType != null)
                    {
                        this.UUTTypeID = this.SelectedDUTType.UUTTypeID;
                        this.UUTID = string.Empty;
                        this.GetHistoricalCalibrationDataView();
                    }
                }
            }
        }

        private string _UUTID;
        public string UUTID
        {
            get { return _UUTID; }
            set { this.SetPropertyValue(ref _UUTID, value, () => this.UUTID); }
        }

        private int _UUTTypeID;
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { this.SetPropertyValue(ref _UUTTypeID, value, () => this.UUTTypeID); }
        }

        private string _FactoryNo;
        public string FactoryNo
        {
            get { return this._FactoryNo; }
            set { this.SetPropertyValue(ref this._FactoryNo, value, () => this.FactoryNo); }
        }

        private DateTime _DatePickerLow;
        public DateTime DatePickerLow
        {
            get { return _DatePickerLow; }
            set { this.SetPropertyValue(ref _DatePickerLow, value, () => this.DatePickerLow); }
        }

        private DateTime _DatePickerTop;
        public DateTime DatePickerTop
        {
            get { return _DatePickerTop; }
            set { this.SetPropertyValue(ref _DatePickerTop, value, () => this.DatePickerTop); }
        }

        private SerialField _SearchField1;
        public SerialField SearchField1
        {
            get { return _SearchField1; }
            set
            {
                // Each change to a non-null field is saved, so the next construction or
                // Initialization restores it.
                if (SetPropertyValue(ref _SearchField1, value, () => this.SearchField1))
                {
                    if (value != null)
                    {
                        // Stores the numeric SerialFieldID, which the constructor and both
                        // Initialization overloads parse back.
                        INIFile.WriteINIValue(Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"), "HistoricalErrorAnalysis", "SearchField1", value.SerialFieldID.ToString());
                    }
                }
            }
        }

        private string _SearchValue1;
        public string SearchValue1
        {
            get { return _SearchValue1; }
            set { this.SetPropertyValue(ref _SearchValue1, value, () => this.SearchValue1); }
        }

        private SerialField _SearchField2;
        public SerialField SearchField2
        {
            get { return _SearchField2; }
            // Unlike SearchField1 this field is not saved; it stays null until set, and
            // UpdateSearchCondition skips it while null.
            set { this.SetPropertyValue(ref _SearchField2, value, () => this.SearchField2); }
        }

        private string _SearchValue2;
        public string SearchValue2
        {
            get { return _SearchValue2; }
            set { this.SetPropertyValue(ref _SearchValue2, value, () => this.SearchValue2); }
        }

        public List<SerialField> SearchFields { get; private set; }

        private bool _IsSearchMode;
        public bool IsSearchMode
        {
            get { return _IsSearchMode; }
            set
            {
                // The dates are reset on every assignment, outside the change check, so assigning
                // the same value still moves the range.
                this.SetPropertyValue(ref _IsSearchMode, value, () => this.IsSearchMode);
                if (value)
                {
                    // DatePickerTop includes the time of day, but the query uses
                    // end.AddDays(1).Date, so the whole current day is inside the bound.
                    this.DatePickerTop = System.DateTime.Now;
                    this.DatePickerLow = System.DateTime.Now.AddYears(-10);
                }
                else
                {
                    this.DatePickerTop = System.DateTime.MaxValue.AddYears(-2);
                    this.DatePickerLow = System.DateTime.MinValue;
                }
            }
        }

        private ChartMode _SelectedChartMode;
        public ChartMode SelectedChartMode
        {
            get { return _SelectedChartMode; }
            set
            {
                // The mode is saved before the series are rebuilt. LoadData can also assign this
                // property itself when it forces Statistics for one device type.
                if (SetPropertyValue(ref _SelectedChartMode, value, () => this.SelectedChartMode))
                {
                    // Save user preference
                    INIFile.WriteINIValue(
                        Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"),
                        "HistoricalErrorAnalysis", "SelectedChartMode", value.ToString());

                    // Always refresh chart to reflect new axis TYPE (DateAxis/NumericAxis)
                    this.RaisePropertyChanged(() => this.IsDateAxis);

                    {
                        this.LoadData();
                    }
                }
            }
        }

        private ObservableCollection<HeaderTestItemType> _AvailableTestItemTypes;
        /// <summary>
        /// Available test item types from actual test data (headers dictionary)
        /// </summary>
        public ObservableCollection<HeaderTestItemType> AvailableTestItemTypes
        {
            get { return _AvailableTestItemTypes; }
            set { this.SetPropertyValue(ref _AvailableTestItemTypes, value, () => this.AvailableTestItemTypes); }
        }

        /// <summary>
        /// Whether to show the test item type selector (only when multiple types available)
        /// </summary>
        public bool IsTestItemTypeSelectorVisible => this.AvailableTestItemTypes != null && this.AvailableTestItemTypes.Count > 1;

        private HeaderTestItemType _SelectedTestItemType;
        /// <summary>
        /// Currently selected test item type to display in chart
        /// </summary>
        public HeaderTestItemType SelectedTestItemType
        {
            get { return _SelectedTestItemType; }
            set
            {
                // Besides the header, LoadData rebuilds the series, because it picks each record's
                // list by the selected Type.
                if (SetPropertyValue(ref _SelectedTestItemType, value, () => this.SelectedTestItemType))
                {
                    this.RaisePropertyChanged(() => this.ChartHeader);
                    this.LoadData();
                }
            }
        }

        /// <summary>
        /// Chart header title based on selected test item type
        /// </summary>
        public string ChartHeader => this.SelectedTestItemType?.Name ?? LanguageHelper.Instance.GetString("LANG_COMMON_CHART_INDICATION_ERROR");

        private bool _IsPercentageMode;
        /// <summary>
        /// Whether to show percentage mode (default) or absolute value mode
        /// </summary>
        public bool IsPercentageMode
        {
            get { return _IsPercentageMode; }
            set
            {
                // The preference is written to the INI file before LoadData runs because LoadData
                // reads the stored value back to decide the mode. Writing it afterwards would make
                // the rebuild use the old setting.
                if (SetPropertyValue(ref _IsPercentageMode, value, () => this.IsPercentageMode))
                {
                    // Save user preference
                    INIFile.WriteINIValue(
                        Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"),
                        "HistoricalErrorAnalysis", "IsPercentageMode", value.ToString());
                    this.RaisePropertyChanged(() => this.ErrorTitle);
                    this.LoadData();
                }
            }
        }

        /// <summary>
        /// True when chart uses DateAxis (every mode except Classic). False for NumericAxis (Classic mode).
        /// </summary>
        public bool IsDateAxis => this.SelectedChartMode != ChartMode.Classic;

        private bool _IsPercentageModeVisible;
        /// <summary>
        /// Whether the Percentage toggle button should be visible (false if data lacks percentage info)
        /// </summary>
        public bool IsPercentageModeVisible
        {
            get { return _IsPercentageModeVisible; }
            set { this.SetPropertyValue(ref _IsPercentageModeVisible, value, () => this.IsPercentageModeVisible); }
        }

        /// <summary>
        /// Title for error axis, dynamic based on IsPercentageMode
        /// </summary>
        public string ErrorTitle => this.IsPercentageMode 
            ? LanguageHelper.Instance.GetString("LANG_COMMON_CHART_ERROR_PERCENT") 
            : LanguageHelper.Instance.GetString("LANG_COMMON_CHART_ERROR_VALUE");

        private bool _IsClassicAndSetPointModeVisible;
        /// <summary>
        /// Whether the Classic and SetPoint mode buttons should be visible
        /// </summary>
        public bool IsClassicAndSetPointModeVisible
        {
            get { return _IsClassicAndSetPointModeVisible; }
            set { this.SetPropertyValue(ref _IsClassicAndSetPointModeVisible, value, () => this.IsClassicAndSetPointModeVisible); }
        }

        private string _XAxisTitle;
        public string XAxisTitle
        {
            get { return _XAxisTitle; }
            set { this.SetPropertyValue(ref _XAxisTitle, value, () => this.XAxisTitle); }
        }

        private string _YAxisTitle;
        public string YAxisTitle
        {
            get { return _YAxisTitle; }
            set { this.SetPropertyValue(ref _YAxisTitle, value, () => this.YAxisTitle); }
        }

        private ObservableCollection<CalibrationDataView> _CalibrationDataViewList;
        public ObservableCollection<CalibrationDataView> CalibrationDataViewList
        {
            get { return _CalibrationDataViewList; }
            set { this.SetPropertyValue(ref _CalibrationDataViewList, value, () => this.CalibrationDataViewList); }
        }

        private bool _IsWaittingStatus;
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set { this.SetPropertyValue(ref _IsWaittingStatus, value, () => this.IsWaittingStatus); }
        }

        /// <summary>
        /// Holds one dictionary per selected record that has test data, newest calibration first.
        /// GetHistorycalErrorData clears and refills the same list.
        /// </summary>
        public List<Dictionary<TestItemType, List<HistoricalData>>> HistoricalErrorDatas { get; set; }
        /// <summary>
        /// Replaced on each rebuild with the records behind the currently selected data views.
        /// </summary>
        public ObservableCollection<CalibrationRecord> CalibrationRecords { get; private set; }

        /// <summary>
        /// Classic mode fills AllSeries and empties TimeSeries; SetPoint and Statistics fill
        /// TimeSeries and empty AllSeries.
        /// </summary>
        private ObservableCollection<LineSeriesViewModel> _AllSeries;
        public ObservableCollection<LineSeriesViewModel> AllSeries
        {
            get { return this._AllSeries; }
            set { this.SetPropertyValue(ref this._AllSeries, value, () => this.AllSeries); }
        }

        private ObservableCollection<LineSeriesViewModel> _TimeSeries;
        public ObservableCollection<LineSeriesViewModel> TimeSeries
        {
            get { return this._TimeSeries; }
            set { this.SetPropertyValue(ref this._TimeSeries, value, () => this.TimeSeries); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the query and the chart rebuild. The work starts on a new background thread, but
        /// the query, the list replacement and LoadData are passed to DispatcherInvoke as one
        /// delegate rather than run on that thread. An exception that reaches the catch is handed
        /// to ExceptionHelper through DispatcherInvoke, and the waiting flag is cleared in every
        /// case.
        /// </summary>
        private void GetHistoricalCalibrationDataView()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    this.IsWaittingStatus = true;
                    this.DispatcherInvoke(new Action(() =>
                    {
                        // The records are sorted newest first, and SequenceNumber counts from 1 in
                        // that order. Example: records dated January, March and February get March
                        // 1, February 2 and January 3.
                        List<CalibrationDataView> dataViews = this.GetCalibrationDataViews(this.UUTTypeID, this.UUTID, this.FactoryNo, this.DatePickerLow, this.DatePickerTop)
                            .OrderByDescending(c => c.CalDate)
                            .ToList();
                        for (int i = 0; i < dataViews.Count; i++)
                        {
                            dataViews[i].SequenceNumber = i + 1;
                        }
                        this.CalibrationDataViewList = new ObservableCollection<CalibrationDataView>(dataViews);
                        // The IsSelected flags used here were set by DataFilterByCyclePeriod
                        // inside GetCalibrationDataViews.
                        this.GetHistorycalErrorData(this.CalibrationDataViewList);
                        this.LoadData();
                    }));
                }
                catch (Exception ex)
                {
                    this.DispatcherInvoke(new Action(() =>
                    {
                        ExceptionHelper.HandleException(ex);
                    }));
                }
                finally
                {
                    this.IsWaittingStatus = false;
                }
            });
            // Sets the thread culture the same way as for the UI. IsBackground keeps the thread
            // from holding the process open at exit.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Reads the record field that matches a SerialFieldID, using the same ID mapping as
        /// UpdateSearchCondition. A null field, a null record or an unknown ID gives an empty
        /// string.
        /// </summary>
        private string GetSearchFieldValue(SerialField field, CalibrationDataView data)
        {
            if (field == null || data == null) return string.Empty;

            switch (field.SerialFieldID)
            {
                case 300: return data.OrderNo;           // Order No
                case 100: return data.UUTFactoryNo;       // Factory No
                case 200: return data.UUTSampleNo;        // Sample No
                case 700: return data.ReserveNoOne;       // Reserve 1
                case 800: return data.ReserveNoTwo;       // Reserve 2
                default: return string.Empty;
            }
        }
        /// <summary>
        /// Picks one of three queries. In search mode the query ignores uutID and defaultFactoryNo
        /// and filters by the serial fields and the dates. With search mode off and a UUTID, it
        /// fetches every record of that device with no date filter; otherwise it filters by
        /// defaultFactoryNo and the dates. Every path then marks one record per cycle window as
        /// selected and drops records that have neither an as-found nor an as-left result.
        /// </summary>
        private ObservableCollection<CalibrationDataView> GetCalibrationDataViews(int uutTypeID, string uutID, string defaultFactoryNo, DateTime start, DateTime end)
        {
            SearchConditionWithUUTType condition = new SearchConditionWithUUTType();
            condition.UUTTypeIDs = new List<long> { uutTypeID };

            string orderNo = string.Empty;
            string factoryNo = defaultFactoryNo;
            string sampleNo = string.Empty;
            string reserveNoOne = string.Empty;
            string reserveNoTwo = string.Empty;

            ObservableCollection<CalibrationDataView> dataViews = null;

            // The serial values start empty, so only the fields given a non-empty value in a
            // search pair narrow the query.
            if (this.IsSearchMode)
            {
                factoryNo = string.Empty;
                uutID = String.Empty;
                this.UpdateSearchCondition(SearchField1, SearchValue1, ref orderNo, ref factoryNo, ref sampleNo, ref reserveNoOne, ref reserveNoTwo);
                // If both pairs name the same field, the second value overwrites the first.
                this.UpdateSearchCondition(SearchField2, SearchValue2, ref orderNo, ref factoryNo, ref sampleNo, ref reserveNoOne, ref reserveNoTwo);
                // The end bound passed is midnight at the start of the day after end, so end at
                // any time of day covers its whole date.
                dataViews = CalibrationDataViewDAO.GetCalibrationDataViewByCondition(
                    condition,
                    PagingConfig.NoPaging,
                    null,
                    string.Empty,
                    CalibrationRecordTestItemStatus.Unknown,
                    string.Empty,
                    factoryNo,
                    orderNo,
                    sampleNo,
                    reserveNoOne,
                    reserveNoTwo,
                    string.Empty,
                    null,
                    string.Empty, // AppCode
                    3,
                    start,
                    end.AddDays(1).Date,
                    0, 0, true, 0, string.Empty, "");
            }
            else
            {
                // A non-empty UUTID takes priority, and this path passes no dates, so
                // DatePickerLow and DatePickerTop are not applied.
                if (!string.IsNullOrEmpty(uutID))
                {
                    dataViews = CalibrationDataViewDAO.GetAllCalibrationDataViewByUUTID(
                        condition,
                        true,
                        null,
                        uutID);
                }
                else
                {
                    // 当没有指定UUTID时，使用FactoryNo搜索所有匹配的数据
                    dataViews = CalibrationDataViewDAO.GetCalibrationDataViewByCondition(
                        condition,
                        PagingConfig.NoPaging,
                        null,
                        string.Empty,
                        CalibrationRecordTestItemStatus.Unknown,
                        string.Empty,
                        factoryNo, // Use FactoryNo for search
                        orderNo,
                        sampleNo,
                        reserveNoOne,
                        reserveNoTwo,
                        string.Empty,
                        null,
                        string.Empty, // AppCode
                        3,
                        start,
                        end.AddDays(1).Date,
                        0, 0, true, 0, string.Empty, "");
                }
            }

            // Data filter by calibration cycle
            CalibratingPeriodDefinition cycle = CalibratingPeriodDAO.GetData(uutTypeID);
            // The calibration period of the type sets the window length for the selection marks.
            // The method changes only IsSelected and hands back the same collection.
            dataViews = DataFilterByCyclePeriod(dataViews, cycle.Value);

            if (dataViews != null)
            {
                // Stepping i back after RemoveAt keeps the next record from being skipped. This
                // removal runs after the cycle marks were set, so those marks were assigned with
                // these records counted.
                for (int i = 0; i < dataViews.Count; i++)
                {
                    if (!dataViews[i].AsFoundResult.HasValue && !dataViews[i].AsLeftResult.HasValue)
                    {
                        dataViews.RemoveAt(i);
                        i--;
                    }
                }
            }
            return dataViews;
        }

        private void UpdateSearchCondition(SerialField field, string value, ref string orderNo, ref string factoryNo, ref string sampleNo, ref string reserveNoOne, ref string reserveNoTwo)
        {
            // Null fields, an ID of -1 and empty values are ignored; an ID outside the five
            // handled ones changes nothing.
            if (field != null && field.SerialFieldID != -1 && !string.IsNullOrEmpty(value))
            {
                switch (field.SerialFieldID)
                {
                    case 300: orderNo = value; break;
                    case 100: factoryNo = value; break;
                    case 200: sampleNo = value; break;
                    case 700: reserveNoOne = value; break;
                    case 800: reserveNoTwo = value; break;
                }
            }
        }

        /// <summary>
        /// Groups the records into windows in date order. A new window starts when the gap from the
        /// last record of the current window reaches 0.3 × cycleValue, with the gap measured in
        /// days divided by 30.44. Only the latest record in each window stays selected. Example:
        /// cycleValue 12 gives 3.6. Records on day 0, day 30 and day 200 give gaps of about 0.99
        /// (same window) and 5.58 (new window), so day 30 and day 200 are selected and day 0 is
        /// not. Every record needs a CalDate, because .Value is read.
        /// </summary>
        private ObservableCollection<CalibrationDataView> DataFilterByCyclePeriod(ObservableCollection<CalibrationDataView> dataViews, int cycleValue)
        {
            // Sorting a separate list leaves the order of dataViews, and so the display order,
            // unchanged.
            List<CalibrationDataView> dataViewList = dataViews.OrderBy(item => item.CalDate).ToList();
            if (dataViewList.Count == 0)
                return dataViews;

            double calCycle = cycleValue*0.3;
            List<CalibrationDataView> cycleDataViews = new List<CalibrationDataView>();

            foreach (var c in dataViewList)
            {
                if (cycleDataViews.Any())
                {
                    var lastItem = cycleDataViews.Last();
                    // The gap is measured from the last record added, not the first, so a chain of
                    // closely spaced records stays in one window however long it runs.
                    double diffMonth = (c.CalDate.Value - lastItem.CalDate.Value).TotalDays / 30.44;
                    if (diffMonth >= calCycle)
                    {
                        ProcessCycleItems(cycleDataViews);
                        cycleDataViews.Clear();
                    }
                }
                cycleDataViews.Add(c);
            }

            // The final window is closed here, since the loop only closes a window when a later
            // record opens a new one.
            if (cycleDataViews.Any())
                ProcessCycleItems(cycleDataViews);
            return dataViews;
        }

        /// <summary>
        /// 处理当前周期内的项目
        /// 将除最后一个外的所有项目 IsSelected 设置为 false
        /// </summary>
        private static void ProcessCycleItems(List<CalibrationDataView> cycleItems)
        {
            if (!cycleItems.Any())
                return;

            // 将当前周期内除最后一个外的所有项目设置为未选中
            foreach (var item in cycleItems)
            {
                // The list is in ascending CalDate order, so the record marked last below is the
                // latest in the window.
                item.IsSelected = false;
            }

            // 将最后一个项目设置为选中
            cycleItems.Last().IsSelected = true;
        }

        /// <summary>
        /// Rebuilds HistoricalErrorDatas and the test-item choices from the selected records. A
        /// record without TestData adds nothing. The previous choice is kept by Type when it is
        /// still available, and otherwise the first type is used. Assigning SelectedTestItemType at
        /// the end can trigger LoadData through its setter, before the caller's own LoadData call.
        /// </summary>
        private void GetHistorycalErrorData(ObservableCollection<CalibrationDataView> calibrationDataViewList)
        {
            if (this.HistoricalErrorDatas == null)
                this.HistoricalErrorDatas = new List<Dictionary<TestItemType, List<HistoricalData>>>();
            else
                this.HistoricalErrorDatas.Clear();

            // Only data views still marked IsSelected after the cycle filter are loaded as full
            // records.
            this.CalibrationRecords = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(calibrationDataViewList.Where(c => c.IsSelected));

            // Collect all test item types that have data across all calibration records
            HashSet<TestItemType> availableTypes = new HashSet<TestItemType>();

            // Sorting by calibration date, newest first, decides the order of HistoricalErrorDatas
            // and so the order in which LoadData and the Classic tolerance search meet the
            // records.
            foreach (var record in this.CalibrationRecords.OrderByDescending(c => c.CalibrationInfo.CalibrationDate))
            {
                if (record.TestData != null)
                {
                    var histDict = record.TestData.GetHistoricalErrorData(record);
                    this.HistoricalErrorDatas.Add(histDict);

                    foreach (var type in histDict.Keys)
                    {
                        // A type whose list is empty in every record is not offered.
                        if (histDict[type].Any())
                            availableTypes.Add(type);
                    }
                }
            }

            // Build HeaderTestItemType list from available types
            var types = availableTypes.Select(t => new HeaderTestItemType
            {
                Type = t,
                Name = GetTestItemTypeName(t)
            }).ToList();

            // Save the currently selected type before clearing
            TestItemType currentSelectedType = this.SelectedTestItemType?.Type ?? TestItemType.IndicationError;

            // The existing collection is cleared and refilled rather than replaced, so the view
            // keeps the same collection instance.
            this.AvailableTestItemTypes.Clear();
            // Types are listed in the numeric order of the enum, not in the order they were found.
            foreach (var item in types.OrderBy(t => (int)t.Type))
            {
                this.AvailableTestItemTypes.Add(item);
            }

            this.RaisePropertyChanged(() => this.IsTestItemTypeSelectorVisible);

            // Try to restore the previous selection; fallback to IndicationError, then first available
            this.SelectedTestItemType = this.AvailableTestItemTypes.FirstOrDefault(t => t.Type == currentSelectedType)
                ?? this.AvailableTestItemTypes.FirstOrDefault();
        }
        
        /// <summary>
        /// Maps a test-item type to its localized label; a type without a mapping shows its enum
        /// name.
        /// </summary>
        private string GetTestItemTypeName(TestItemType type)
        {
            switch (type)
            {
                case TestItemType.IndicationError:
                    return LanguageHelper.Instance.GetString("LANG_COMMON_CHART_INDICATION_ERROR");
                case TestItemType.HysteresisError:
                    return LanguageHelper.Instance.GetString("LANG_MODULE_HISTORICAL_ERROR_ANALYSIS_HYSTERESIS_ERROR");
                case TestItemType.ResetError:
                    return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTERROR");
                case TestItemType.DeadBand:
                    return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEADBAND");
                case TestItemType.RepeatError:
                    return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_REPEATERROR");
                case TestItemType.IndicationErrorHigh:
                    return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATIONERROR_HIGH");
                case TestItemType.HysteresisErrorHigh:
                    return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_HYSTERESIS_ERROR_HIGH");
                case TestItemType.IndicationErrorLow:
                    return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATIONERROR_LOW");
                case TestItemType.HysteresisErrorLow:
                    return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_HYSTERESIS_ERROR_LOW");
                case TestItemType.BasicError:
                    return LanguageHelper.Instance.GetString("LANG_COMMON_CHART_BASIC_ERROR");
                case TestItemType.LagError:
                    return LanguageHelper.Instance.GetString("LANG_COMMON_CHART_LAG_ERROR");
                case TestItemType.LinearityError:
                    return LanguageHelper.Instance.GetString("LANG_COMMON_CHART_LINEARITY_ERROR");
                default:
                    return type.ToString();
            }
        }

        private SetPointMeasurement CreateMeasurement(HistoricalData data)
        {
            // In percentage mode a missing percentage becomes NaN instead of falling back to the
            // absolute error.
            double errorVal = this.IsPercentageMode ? (data.ErrorPercentage ?? double.NaN) : data.ErrorValue;
            return new SetPointMeasurement(data, errorVal);
        }

        /// <summary>
        /// Builds the chart series from HistoricalErrorDatas for the selected test item. It first
        /// applies the forced mode for one device type, then decides percentage mode from the data
        /// and the stored preference, sets the axis titles, and fills AllSeries or TimeSeries
        /// according to the chart mode. With no data both series collections are emptied.
        /// </summary>
        private void LoadData()
        {
            if (this.HistoricalErrorDatas == null || !this.HistoricalErrorDatas.Any())
            {
                this.AllSeries = new ObservableCollection<LineSeriesViewModel>();
                this.TimeSeries = new ObservableCollection<LineSeriesViewModel>();
                return;
            }

            // NPR002 Classic: force Statistics mode, hide Classic/SetPoint buttons
            if (this.UUTTypeID == UUTTypeConstant.P_SENSOR && ACalProductInfo.Company == CompanyName.Mivanix)
            {
                // For the P_SENSOR type under the CompanyName value checked above, the chart is
                // held in Statistics mode and the Classic and SetPoint buttons are hidden.
                // Assigning SelectedChartMode runs its setter, which saves the mode and calls
                // LoadData again.
                if (this.SelectedChartMode != ChartMode.Statistics)
                {
                    this.SelectedChartMode = ChartMode.Statistics;
                }
                this.IsClassicAndSetPointModeVisible = false;
            }
            else
            {
                this.IsClassicAndSetPointModeVisible = true;
            }

            // With no selection, IndicationError is used.
            TestItemType selectedType = this.SelectedTestItemType?.Type ?? TestItemType.IndicationError;

            // Records without the selected type, or with an empty list for it, drop out, so
            // allData can be shorter than HistoricalErrorDatas.
            var allData = this.HistoricalErrorDatas
                .Where(d => d.ContainsKey(selectedType))
                .Select(c => c[selectedType])
                .Where(d => d.Any())
                .ToList();

            // Level 2: Detect if any data has valid percentage values
            bool hasValidPercentage = allData.Any(list => list.Any(d => d.ErrorPercentage.HasValue && !double.IsNaN(d.ErrorPercentage.Value)));
            // The percentage toggle shows only when at least one value in allData is a real
            // number.
            this.IsPercentageModeVisible = hasValidPercentage;

            // Read user-saved preference (aligned with Classic/SetPoint pattern)
            string isPercentStr = INIFile.ReadINIValue(
                Path.Combine(Cal2FileSystem.Instance.UserFastConfigPath, "UserPreferences.ini"),
                "HistoricalErrorAnalysis", "IsPercentageMode", "true");
            bool savedIsPercentage = true;
            // bool.TryParse sets the out value to false when parsing fails, so an unreadable
            // stored value turns percentage mode off here, unlike in the constructor.
            bool.TryParse(isPercentStr, out savedIsPercentage);
            
            // Example: stored "true" but no valid percentages gives absolute mode; valid
            // percentages and stored "false" also give absolute mode.
            bool shouldUsePercentage = hasValidPercentage && savedIsPercentage;

            if (this.UUTTypeID == UUTTypeConstant.P_SENSOR && ACalProductInfo.Company == CompanyName.Mivanix)
            {
                this.IsPercentageModeVisible = false;
                // For this device type, percentage mode is used and the toggle hidden whatever the
                // data and the preference say.
                shouldUsePercentage = true;
            }
            
            // Sync IsPercentageMode state and update UI titles if changed
            if (this._IsPercentageMode != shouldUsePercentage)
            {
                // The backing field is written so the setter neither saves the decision to the INI
                // file nor calls LoadData again; the notifications are raised by hand.
                this._IsPercentageMode = shouldUsePercentage;
                this.RaisePropertyChanged(() => this.IsPercentageMode);
                this.RaisePropertyChanged(() => this.ErrorTitle);
            }

            string pointDisplay = string.Empty;
            string errorDisplay = string.Empty;
            // Only the first item of the first record supplies the units for both axis titles.
            var firstData = allData.FirstOrDefault()?.FirstOrDefault();
            if (firstData != null)
            {
                pointDisplay = firstData.Point?.Unit.Display ?? string.Empty;
                if (!string.IsNullOrEmpty(pointDisplay))
                {
                    pointDisplay = $"({pointDisplay})";
                }
                if (!string.IsNullOrWhiteSpace(firstData.ErrorUnit))
                    errorDisplay = $"({firstData.ErrorUnit})";
            }

            // Example: a set-point unit that displays as "V" makes the title the set-point label
            // followed by "(V)"; with no unit the label stands alone.
            this.XAxisTitle = $"{LanguageHelper.Instance.GetString("LANG_COMMON_CHART_SETPOINT")}{pointDisplay}";
            // In percentage mode the error unit is left out of the title.
            this.YAxisTitle = this.IsPercentageMode 
                ? LanguageHelper.Instance.GetString("LANG_COMMON_CHART_ERROR_PERCENT") 
                : $"{LanguageHelper.Instance.GetString("LANG_COMMON_CHART_ERROR_VALUE")}{errorDisplay}";

            var seriesList = new List<LineSeriesViewModel>();
            // Classic draws one line per record across the set points on a numeric axis, with the
            // tolerance series added first.
            if (this.SelectedChartMode == ChartMode.Classic)
            {
                this.AddToleranceSeries(seriesList, allData, false);

                foreach (var records in allData)
                {
                    var firstItem = records.FirstOrDefault();
                    string timeStr = firstItem?.TestingTime.ToString("yyyy/MM/dd") ?? LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN");
                    // The series ID falls back from RecordID to RecordNo, then to a new Guid, so
                    // two records without IDs do not share one.
                    string seriesId = firstItem?.RecordID ?? firstItem?.RecordNo ?? Guid.NewGuid().ToString();
                    var measurements = records.Select(d => this.CreateMeasurement(d)).ToList();
                    seriesList.Add(new LineSeriesViewModel(seriesId, measurements, false, timeStr));
                }
                this.AllSeries = new ObservableCollection<LineSeriesViewModel>(seriesList);
                this.TimeSeries = new ObservableCollection<LineSeriesViewModel>();
            }
            else if (this.SelectedChartMode == ChartMode.SetPoint)
            {
                // SetPoint draws one line per distinct set point over test time, merging set
                // points that differ by less than 1e-7.
                this.AddToleranceSeries(seriesList, allData, true);
                var all = allData.SelectMany(d => d).ToList();
                var distinctSetPoints = all.Select(d => d.Point.Value).OrderBy(v => v).ToList();
                List<double> distinctPoints = new List<double>();
                foreach (double v in distinctSetPoints)
                {
                    // The values are sorted, so comparing with the last kept value removes
                    // near-duplicates. Example: 1.0, 1.00000005 and 2.0 keep 1.0 and 2.0.
                    if (!distinctPoints.Any() || Math.Abs(v - distinctPoints.Last()) > 0.0000001)
                    {
                        distinctPoints.Add(v);
                    }
                }

                var pointGroups = all.GroupBy(d =>
                {
                    foreach (double p in distinctPoints)
                    {
                        // Each point is grouped under the first kept value within 1e-7 of it, so
                        // near-equal set points from different records land on one line.
                        if (Math.Abs(d.Point.Value - p) < 0.0000001) return p;
                    }
                    return d.Point.Value;
                }).OrderBy(g => g.Key);

                foreach (var pointGroup in pointGroups)
                {
                    var measForPoint = pointGroup.Select(d => this.CreateMeasurement(d)).OrderBy(m => m.Time).ToList();
                    // The series name is the group value followed by the unit of the group's first
                    // item.
                    seriesList.Add(new LineSeriesViewModel($"{pointGroup.Key} {pointGroup.First().Point.Unit}", measForPoint, true));
                }
                // SetPoint mode: TimeSeries holds the data, AllSeries is empty (factory pattern like Classic mode)
                this.TimeSeries = new ObservableCollection<LineSeriesViewModel>(seriesList);
                this.AllSeries = new ObservableCollection<LineSeriesViewModel>();
            }
            else if (this.SelectedChartMode == ChartMode.Statistics)
            {
                // Statistics plots one point per record: the item with the largest absolute
                // ErrorValue. The choice is made by the absolute error even in percentage mode,
                // and the point is then plotted with the percentage. Example: errors -0.3 and 0.2
                // pick the -0.3 item.
                List<SetPointMeasurement> maxPoints = new List<SetPointMeasurement>();
                foreach (var records in allData)
                {
                    if (!records.Any()) continue;
                    var validRecords = records;
                    if (validRecords.Any())
                    {
                        var maxRecord = validRecords.OrderByDescending(d => Math.Abs(d.ErrorValue)).FirstOrDefault();
                        if (maxRecord != null)
                        {
                            maxPoints.Add(this.CreateMeasurement(maxRecord));
                        }
                    }
                }
                this.AddToleranceSeries(seriesList, allData, true);
                // The points are sorted by time so the line runs in date order, whatever order the
                // records arrived in.
                maxPoints = maxPoints.OrderBy(m => m.Time).ToList();
                seriesList.Add(new LineSeriesViewModel(LanguageHelper.Instance.GetString("LANG_COMMON_CHART_MAX_ERROR"), maxPoints, true));
                // Statistics mode: TimeSeries holds the data, AllSeries is empty (factory pattern like Classic mode)
                this.TimeSeries = new ObservableCollection<LineSeriesViewModel>(seriesList);
                this.AllSeries = new ObservableCollection<LineSeriesViewModel>();
            }
        }

        /// <summary>
        /// Builds the four tolerance series. In Classic mode each distinct set point takes its band
        /// from the first record in allData order that has a valid tolerance at that point, and
        /// points with none are skipped. In the date-axis modes each record gives one band at its
        /// first item's test time. A lone point is widened to two, and no series is added when no
        /// band was found.
        /// </summary>
        private void AddToleranceSeries(List<LineSeriesViewModel> seriesList, List<List<HistoricalData>> allData, bool isDateAxis)
        {
            List<SetPointMeasurement> posPoints = new List<SetPointMeasurement>();
            List<SetPointMeasurement> negPoints = new List<SetPointMeasurement>();
            List<SetPointMeasurement> posRangePoints = new List<SetPointMeasurement>();
            List<SetPointMeasurement> negRangePoints = new List<SetPointMeasurement>();

            if (this.SelectedChartMode == ChartMode.Classic)
            {
                var setPoints = allData.SelectMany(list => list).Select(d => d.Point.Value).OrderBy(v => v).ToList();
                List<double> distinctPoints = new List<double>();
                foreach (double v in setPoints)
                {
                    if (!distinctPoints.Any() || Math.Abs(v - distinctPoints.Last()) > 0.0000001)
                    {
                        distinctPoints.Add(v);
                    }
                }

                if (!distinctPoints.Any()) return;

                foreach (double sp in distinctPoints)
                {
                    HistoricalData tolDataPoint = null;
                    // allData follows HistoricalErrorDatas, newest calibration first, so the
                    // newest record with a valid tolerance supplies the band.
                    foreach (var records in allData)
                    {
                        var matched = records.FirstOrDefault(x => Math.Abs(x.Point.Value - sp) < 0.0000001);
                        if (matched != null && this.IsToleranceValid(matched))
                        {
                            tolDataPoint = matched;
                            break;
                        }
                    }

                    if (tolDataPoint == null) continue;

                    GetToleranceValues(tolDataPoint, out double upper, out double lower);
                    // The time is unused on the numeric axis, so DateTime.MinValue is passed.
                    this.AddPoints(posPoints, negPoints, posRangePoints, negRangePoints, sp, upper, lower, DateTime.MinValue);
                }
                this.ExtendSinglePoint(posPoints, negPoints, posRangePoints, negRangePoints, false);
            }
            else // SetPoint or Statistics mode (DateAxis)
            {
                // Each record is placed by the TestingTime of its first item, in ascending order.
                var records = allData.Where(r => r.Any()).OrderBy(r => r.First().TestingTime);
                foreach (var record in records)
                {
                    double upper, lower;
                    if (this.IsPercentageMode)
                    {
                        // The first item with a non-empty percentage tolerance gives the band for
                        // the whole record.
                        var tol = record.FirstOrDefault(r => r.TolerancePercentage != null && !r.TolerancePercentage.IsEmpty());
                        if (tol == null) continue; // Skip records without valid percentage tolerance
                        upper = tol.TolerancePercentage.Upper;
                        lower = tol.TolerancePercentage.Lower;
                    }
                    else
                    {
                        var nonEmptyTol = record.Where(d => d.Tolerance != null && !d.Tolerance.IsEmpty()).ToList();
                        // In absolute mode the narrowest band over the record is used. Example:
                        // uppers 0.5 and 0.4 with lowers -0.5 and -0.3 give 0.4 and -0.3. No valid
                        // tolerance gives 0 for both.
                        upper = nonEmptyTol.Any() ? nonEmptyTol.Min(d => d.Tolerance.Upper) : 0;
                        lower = nonEmptyTol.Any() ? nonEmptyTol.Max(d => d.Tolerance.Lower) : 0;
                    }

                    // A record with a zero band adds no point.
                    if (upper == 0 && lower == 0) continue;
                    DateTime recordTime = record.First().TestingTime;
                    
                    // The set point is 0 because only the time places the point on a date axis.
                    this.AddPoints(posPoints, negPoints, posRangePoints, negRangePoints, 
                        0, upper, lower, recordTime);
                }
                // The mode check above and isDateAxis are passed the same way here, so Classic
                // always widens along set points and the other modes along time.
                ExtendSinglePoint(posPoints, negPoints, posRangePoints, negRangePoints, true);
            }

            if (!posPoints.Any()) return;

            AddSeriesToCollection(seriesList, posPoints, negPoints, posRangePoints, negRangePoints, isDateAxis);
        }

        private bool IsToleranceValid(HistoricalData d)
        {
            if (this.IsPercentageMode)
            {
                // Percentage mode checks only the percentage tolerance, and absolute mode only the
                // absolute one.
                return d.TolerancePercentage != null && !d.TolerancePercentage.IsEmpty();
            }
            else
            {
                return d.Tolerance != null && !d.Tolerance.IsEmpty();
            }
        }

        private void GetToleranceValues(HistoricalData d, out double upper, out double lower)
        {
            // The percentage branch reads TolerancePercentage without a null check; the only
            // caller runs it after IsToleranceValid has passed.
            if (this.IsPercentageMode)
            {
                upper = d.TolerancePercentage.Upper;
                lower = d.TolerancePercentage.Lower;
            }
            else
            {
                upper = d.Tolerance?.Upper ?? 0;
                lower = d.Tolerance?.Lower ?? 0;
            }
        }

        /// <summary>
        /// A line needs two distinct positions, so a single band is widened to two points. On a
        /// date axis they go one day either side, on a numeric axis one set-point unit either side.
        /// Example: one band at set point 5 becomes points at 4 and 6 with the same limits.
        /// </summary>
        private void ExtendSinglePoint(List<SetPointMeasurement> pos, List<SetPointMeasurement> neg, List<SetPointMeasurement> posR, List<SetPointMeasurement> negR, bool isDateAxis)
        {
            if (pos.Count == 0) return;

            bool isSinglePoint = false;

            // Only the first and last times are compared, so points are treated as one when those
            // two share a time.
            if (isDateAxis)
            {
                // DateAxis requires at least 2 points
                if (pos.Count == 1 || pos.First().Time == pos.Last().Time)
                    isSinglePoint = true;
            }
            else
            {
                // NumericAxis needs min differentiation
                double minVal = pos.Min(p => p.Setpoint);
                double maxVal = pos.Max(p => p.Setpoint);
                // Set points within 1e-7 of each other count as a single position.
                if (Math.Abs(maxVal - minVal) < 0.0000001)
                    isSinglePoint = true;
            }

            if (isSinglePoint)
            {
                SetPointMeasurement firstPos = pos[0];
                SetPointMeasurement firstNeg = neg[0];
                // The limits come from the first positive and first negative points; any others
                // are discarded with the clear below.
                double upperVal = firstPos.Error;
                double lowerVal = firstNeg.Error;

                // All four lists are cleared and refilled through AddPoints, which recomputes the
                // range helpers from the kept limits.
                pos.Clear();
                neg.Clear();
                posR.Clear();
                negR.Clear();

                if (isDateAxis)
                {
                    DateTime t = firstPos.Time; // Same as firstNeg.Time
                    DateTime t1 = t.AddDays(-1);
                    DateTime t2 = t.AddDays(1);
                    this.AddPoints(pos, neg, posR, negR, 0, upperVal, lowerVal, t1);
                    this.AddPoints(pos, neg, posR, negR, 0, upperVal, lowerVal, t2);
                }
                else
                {
                    double sp = firstPos.Setpoint; // Setpoint is same
                    double sp1 = sp - 1;
                    double sp2 = sp + 1;
                    // We use MinValue for DateTime since it doesn't matter
                    this.AddPoints(pos, neg, posR, negR, sp1, upperVal, lowerVal, DateTime.MinValue);
                    this.AddPoints(pos, neg, posR, negR, sp2, upperVal, lowerVal, DateTime.MinValue);
                }
            }
        }

        /// <summary>
        /// Adds one point to each tolerance line and one to each range-helper line. A helper is
        /// twice its limit, or, when that limit is 0, the opposite limit's magnitude with this
        /// side's sign. Example: upper 0.5 and lower 0 give helpers 1.0 and -0.5; upper 0 and lower
        /// -0.2 give 0.2 and -0.4. When both limits are 0 the helpers become ±100 in percentage
        /// mode or ±1 otherwise.
        /// </summary>
        private void AddPoints(List<SetPointMeasurement> pos, List<SetPointMeasurement> neg, List<SetPointMeasurement> posR, List<SetPointMeasurement> negR, double setpoint, double upper, double lower, DateTime time)
        {
            pos.Add(new SetPointMeasurement(setpoint, upper, time));
            neg.Add(new SetPointMeasurement(setpoint, lower, time));

            double posRangeErr = upper != 0 ? (upper * 2) : Math.Abs(lower);
            double negRangeErr = lower != 0 ? (lower * 2) : -Math.Abs(upper);

            if (posRangeErr == 0 && negRangeErr == 0)
            {
                posRangeErr = this.IsPercentageMode ? 100.0 : 1.0;
                negRangeErr = this.IsPercentageMode ? -100.0 : -1.0;
            }

            posR.Add(new SetPointMeasurement(setpoint, posRangeErr, time));
            negR.Add(new SetPointMeasurement(setpoint, negRangeErr, time));
        }

        /// <summary>
        /// Appends the four series in a fixed order, all with the same axis flag as the data series
        /// built by the caller.
        /// </summary>
        private void AddSeriesToCollection(List<LineSeriesViewModel> seriesList, List<SetPointMeasurement> posPoints, List<SetPointMeasurement> negPoints, List<SetPointMeasurement> posRangePoints, List<SetPointMeasurement> negRangePoints, bool isDateAxis)
        {
            seriesList.Add(new LineSeriesViewModel("Tolerance+", posPoints, isDateAxis));
            seriesList.Add(new LineSeriesViewModel("Tolerance-", negPoints, isDateAxis));
            seriesList.Add(new LineSeriesViewModel("RangeHelper+", posRangePoints, isDateAxis));
            seriesList.Add(new LineSeriesViewModel("RangeHelper-", negRangePoints, isDateAxis));
        }
        #endregion

    }

}
