/*
 * Holds the search filter state for a list of UUT items and applies it in memory to collections
 * the caller has already loaded. The constructor creates commands that fill the value lists on
 * demand. It then loads the type list and the type tree, and calls InitializeSearchFlyout to fill
 * categories, cycle and date choices, and units. Each SearchUUT overload runs one chain of text,
 * range, cycle and date filters over UUTView or UUTScheduleDetailDataView items, and the matching
 * FilterByUUTCategory overload narrows the result by checked categories. Check marks in the type
 * tree become ID lists in SearchConditionWithUUTType plus a display string, and
 * ResetSearchCondition clears most filter inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Multimeter;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    /// <summary>
    /// Every property set goes through SetPropertyValue from the ViewModel base. Some setters also
    /// assign other properties, so setting one property can change several.
    /// </summary>
    public class UUTSearchViewModel : ViewModel
    {
        private ObservableCollection<UUTType> _UUTTypeList;
        private UUTType _UUTTypeSelectedItem;
        /// <summary>
        /// Starts as an empty collection rather than null because InitializeSearchFlyout reads it
        /// as the previous list and searches it with FirstOrDefault before the first category load
        /// replaces it.
        /// </summary>
        private ObservableCollection<UUTCategory> _UUTCategoryList = new ObservableCollection<UUTCategory>();
        private UUTCategory _UUTCategorySelectedItem;
        private List<string> _CustomerList;
        private List<string> _InstallLocationList;
        private List<string> _UUTConnectionTypeList;
        private List<string> _UUTOtherInformationList;
        private string _CustomerText;
        /// <summary>
        /// Text filters start empty, and SearchUUT skips any filter whose text is null or empty, so
        /// a fresh instance filters on none of them.
        /// </summary>
        private string _Name = string.Empty;
        private string _Model = string.Empty;
        private string _Operator = string.Empty;
        private string _ConsignationNo = string.Empty;
        private string _FactoryNo = string.Empty;
        private string _SampleNo = string.Empty;
        private string _ReserveNoOne = string.Empty;
        private string _ReserveNoTwo = string.Empty;
        private List<string> _CycleCalList;
        /// <summary>
        /// Index into CycleCalList: 0 is the blank entry and applies no filter, 1 keeps items whose
        /// IsCycleCal is true, and 2 keeps all others.
        /// </summary>
        private int _CycleCalSelectedIndex;
        private string _DUTNo = string.Empty;
        private string _InstallLocation = string.Empty;
        private List<string> _Names;
        private List<string> _Models;
        private string _Manufacturer;
        private List<string> _Manufacturers;
        private string _ConnectionType = string.Empty;
        private string _OtherInformation = string.Empty;
        private List<string> _Operators;
        private DisplayBitsType _DisplayBitsType;
        private List<string> _DateSelectedList;
        /// <summary>
        /// Index into DateSelectedList. SearchUUT maps 1 to CreateDate, 2 to UpdateDate, 3 to
        /// CalDate, 4 to DueDate, 5 to ReceiveDate and 6 to ManufactureDate; any other value
        /// applies no date filter.
        /// </summary>
        private int _DateSelectedIndex;
        private bool _DatePickerEnable;
        /// <summary>
        /// Both pickers start at the current time, but SearchUUT only uses their date parts.
        /// </summary>
        private DateTime _DatePickerLow = DateTime.Now;
        private DateTime _DatePickerTop = DateTime.Now;
        private bool _IsOverdue;
        private bool _IsNullDueDate;
        private bool _IsDueDate;
        private bool _IsTemplate;
        /// <summary>
        /// Range bounds are kept as raw text and are only ever compared as part of a formatted
        /// string, never parsed as numbers.
        /// </summary>
        private string _RangeLow;
        private string _RangeUp;
        private List<Unit> _PressureUnitList;
        private List<Unit> _TemperatureUnitList;
        private List<Unit> _AllUnitList;
        /// <summary>
        /// Unit text appended to the range pattern; while it is null or empty the range filter is
        /// off.
        /// </summary>
        private string _UnitSelectedItem;
        private ObservableCollection<TreeViewNode> _SearchUUTTypeNodeList;
        private bool _IsOpenSearchUUTTypeNodeList;
        private string _SearchUUTTypeNodesText;
        private bool _UUTTypeVisibility;
        private bool _ShowUUTType = true;
        /// <summary>
        /// Null until SelectSearchUUTTypeChanged first runs. After that the same object is cleared
        /// and refilled rather than replaced, so anything holding a reference sees the new ID
        /// lists.
        /// </summary>
        public SearchConditionWithUUTType SearchConditionWithUUTType { get; set; }

        public UUTSearchViewModel()
        {
            InitializeCustomerListCommand = new DelegateCommand(InitializeCustomerList);
            InitializeInstallLocationListCommand = new DelegateCommand(InitializeInstallLocationList);
            InitializeNamesCommand = new DelegateCommand(InitializeNames);
            InitializeModelsCommand = new DelegateCommand(InitializeModels);
            InitializeManufacturersCommand = new DelegateCommand(InitializeManufacturers);
            InitializeOperatorsCommand = new DelegateCommand(InitializeOperators);
            // These two targets take an object parameter that they ignore, so they are wrapped as
            // Action<object> to pick that DelegateCommand overload.
            InitializeConnectionTypeListCommand = new DelegateCommand(new Action<object>(InitializeConnectionTypeList));
            InitializeOtherInformationListCommand = new DelegateCommand(new Action<object>(InitializeOtherInformationList));
            OpenSelectSearchUUTTypeCommand = new DelegateCommand(OpenSelectSearchUUTType);
            SelectSearchUUTTypeChangedCommand = new DelegateCommand(SelectSearchUUTTypeChanged);
            // Loaded only here; nothing else in this class reloads UUTTypeList.
            UUTTypeList = UUTTypeHelper.GetUUTTypes(100);
            // The SearchUUTTypeNodesText setter repeats this exact call to replace the tree
            // whenever the selection text becomes empty.
            SearchUUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeListWithSubUUTType(UUTTypePermissionLevel.UUTTypeViewAccessConditional, false);
            // Called last; it needs UUTCategoryList to be non-null, which the field initializer
            // ensures.
            InitializeSearchFlyout();
        }

        /// <summary>
        /// The Initialize...Command properties each fill one value list when invoked. The customer
        /// and operator commands load only once, and the others reload on every run.
        /// </summary>
        public IDelegateCommand InitializeCustomerListCommand { get; private set; }

        public IDelegateCommand InitializeInstallLocationListCommand { get; private set; }

        public IDelegateCommand InitializeNamesCommand { get; private set; }

        public IDelegateCommand InitializeModelsCommand { get; private set; }

        public IDelegateCommand InitializeManufacturersCommand { get; private set; }

        public IDelegateCommand InitializeOperatorsCommand { get; private set; }

        /// <summary>
        /// Only sets IsOpenSearchUUTTypeNodeList to true. SelectSearchUUTTypeChangedCommand then
        /// rebuilds the condition from the tree's check states.
        /// </summary>
        public IDelegateCommand OpenSelectSearchUUTTypeCommand { get; private set; }

        public IDelegateCommand SelectSearchUUTTypeChangedCommand { get; private set; }

        public IDelegateCommand InitializeConnectionTypeListCommand { get; private set; }

        public IDelegateCommand InitializeOtherInformationListCommand { get; private set; }

        public ObservableCollection<UUTType> UUTTypeList
        {
            get
            {
                return _UUTTypeList;
            }
            set
            {
                SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList");
            }
        }

        /// <summary>
        /// When not null, SearchUUT keeps only items with the same UUTTypeID. This filter is
        /// separate from the tree-based SearchConditionWithUUTType.
        /// </summary>
        public UUTType UUTTypeSelectedItem
        {
            get
            {
                return _UUTTypeSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _UUTTypeSelectedItem, value, "UUTTypeSelectedItem");
            }
        }

        public ObservableCollection<UUTCategory> UUTCategoryList
        {
            get
            {
                return _UUTCategoryList;
            }
            set
            {
                SetPropertyValue(ref _UUTCategoryList, value, "UUTCategoryList");
            }
        }

        /// <summary>
        /// Selecting a category does not filter by itself. SearchCategoryChanged toggles the check
        /// flag of whichever category is selected here, and FilterByUUTCategory reads those flags.
        /// </summary>
        public UUTCategory UUTCategorySelectedItem
        {
            get
            {
                return _UUTCategorySelectedItem;
            }
            set
            {
                SetPropertyValue(ref _UUTCategorySelectedItem, value, "UUTCategorySelectedItem");
            }
        }

        /// <summary>
        /// Stays null until InitializeCustomerListCommand runs, and that null state is what lets
        /// the command load it only once.
        /// </summary>
        public List<string> CustomerList
        {
            get
            {
                return _CustomerList;
            }
            set
            {
                SetPropertyValue(ref _CustomerList, value, "CustomerList");
            }
        }

        public List<string> InstallLocationList
        {
            get
            {
                return _InstallLocationList;
            }
            set
            {
                SetPropertyValue(ref _InstallLocationList, value, "InstallLocationList");
            }
        }

        public List<string> UUTConnectionTypeList
        {
            get
            {
                return _UUTConnectionTypeList;
            }
            set
            {
                SetPropertyValue(ref _UUTConnectionTypeList, value, () => UUTConnectionTypeList);
            }
        }

        public List<string> UUTOtherInformationList
        {
            get
            {
                return _UUTOtherInformationList;
            }
            set
            {
                SetPropertyValue(ref _UUTOtherInformationList, value, () => UUTOtherInformationList);
            }
        }

        /// <summary>
        /// Matched as a substring of CustomerName, so items with a null customer name are dropped
        /// whenever this text is set.
        /// </summary>
        public string CustomerText
        {
            get
            {
                return _CustomerText;
            }
            set
            {
                SetPropertyValue(ref _CustomerText, value, "CustomerText");
            }
        }

        public List<string> CycleCalList
        {
            get
            {
                return _CycleCalList;
            }
            set
            {
                SetPropertyValue(ref _CycleCalList, value, "CycleCalList");
            }
        }

        public int CycleCalSelectedIndex
        {
            get
            {
                return _CycleCalSelectedIndex;
            }
            set
            {
                SetPropertyValue(ref _CycleCalSelectedIndex, value, "CycleCalSelectedIndex");
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetPropertyValue(ref _Name, value, "Name");
            }
        }

        public List<string> Names
        {
            get
            {
                return _Names;
            }
            set
            {
                SetPropertyValue(ref _Names, value, "Names");
            }
        }

        public string Model
        {
            get
            {
                return _Model;
            }
            set
            {
                SetPropertyValue(ref _Model, value, "Model");
            }
        }

        public List<string> Models
        {
            get
            {
                return _Models;
            }
            set
            {
                SetPropertyValue(ref _Models, value, "Models");
            }
        }

        public string Manufacturer
        {
            get
            {
                return _Manufacturer;
            }
            set
            {
                SetPropertyValue(ref _Manufacturer, value, () => Manufacturer);
            }
        }

        public List<string> Manufacturers
        {
            get
            {
                return _Manufacturers;
            }
            set
            {
                SetPropertyValue(ref _Manufacturers, value, () => Manufacturers);
            }
        }

        public string Operator
        {
            get
            {
                return _Operator;
            }
            set
            {
                SetPropertyValue(ref _Operator, value, "Operator");
            }
        }

        public List<string> Operators
        {
            get
            {
                return _Operators;
            }
            set
            {
                SetPropertyValue(ref _Operators, value, "Operators");
            }
        }

        public DisplayBitsType DisplayBitsType
        {
            get
            {
                return _DisplayBitsType;
            }
            set
            {
                SetPropertyValue(ref _DisplayBitsType, value, () => DisplayBitsType);
            }
        }

        public string ConsignationNo
        {
            get
            {
                return _ConsignationNo;
            }
            set
            {
                SetPropertyValue(ref _ConsignationNo, value, "ConsignationNo");
            }
        }

        public string FactoryNo
        {
            get
            {
                return _FactoryNo;
            }
            set
            {
                SetPropertyValue(ref _FactoryNo, value, "FactoryNo");
            }
        }

        public string SampleNo
        {
            get
            {
                return _SampleNo;
            }
            set
            {
                SetPropertyValue(ref _SampleNo, value, "SampleNo");
            }
        }

        public string ReserveNoOne
        {
            get
            {
                return _ReserveNoOne;
            }
            set
            {
                SetPropertyValue(ref _ReserveNoOne, value, "ReserveNoOne");
            }
        }

        public string ReserveNoTwo
        {
            get
            {
                return _ReserveNoTwo;
            }
            set
            {
                SetPropertyValue(ref _ReserveNoTwo, value, "ReserveNoTwo");
            }
        }

        public string DUTNo
        {
            get
            {
                return _DUTNo;
            }
            set
            {
                SetPropertyValue(ref _DUTNo, value, () => DUTNo);
            }
        }

        public string InstallLocation
        {
            get
            {
                return _InstallLocation;
            }
            set
            {
                SetPropertyValue(ref _InstallLocation, value, "InstallLocation");
            }
        }

        public string ConnectionType
        {
            get
            {
                return _ConnectionType;
            }
            set
            {
                SetPropertyValue(ref _ConnectionType, value, "ConnectionType");
            }
        }

        public string OtherInformation
        {
            get
            {
                return _OtherInformation;
            }
            set
            {
                SetPropertyValue(ref _OtherInformation, value, "OtherInformation");
            }
        }

        public List<string> DateSelectedList
        {
            get
            {
                return _DateSelectedList;
            }
            set
            {
                SetPropertyValue(ref _DateSelectedList, value, "DateSelectedList");
            }
        }

        /// <summary>
        /// The side effects run before the value is stored. Index 0 (no date filter) disables the
        /// date pickers and every other index enables them. Only index 4, the DueDate choice in
        /// SearchUUT, sets IsDueDate, and SearchUUT reads IsOverdue and IsNullDueDate only in that
        /// case.
        /// </summary>
        public int DateSelectedIndex
        {
            get
            {
                return _DateSelectedIndex;
            }
            set
            {
                if (value == 0)
                    DatePickerEnable = false;
                else DatePickerEnable = true;

                if (value == 4)
                    IsDueDate = true;
                else IsDueDate = false;

                SetPropertyValue(ref _DateSelectedIndex, value, "DateSelectedIndex");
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
                SetPropertyValue(ref _DatePickerEnable, value, "DatePickerEnable");
            }
        }

        public DateTime DatePickerLow
        {
            get
            {
                return _DatePickerLow;
            }
            set
            {
                SetPropertyValue(ref _DatePickerLow, value, "DatePickerLow");
            }
        }

        public DateTime DatePickerTop
        {
            get
            {
                return _DatePickerTop;
            }
            set
            {
                SetPropertyValue(ref _DatePickerTop, value, "DatePickerTop");
            }
        }

        /// <summary>
        /// Widens the DueDate filter so it also keeps items whose due date is before today. It has
        /// an effect only when DateSelectedIndex is 4.
        /// </summary>
        public bool IsOverdue
        {
            get
            {
                return _IsOverdue;
            }
            set
            {
                SetPropertyValue(ref _IsOverdue, value, "IsOverdue");
            }
        }

        /// <summary>
        /// Widens the DueDate filter so it also keeps items with no due date. It has an effect only
        /// when DateSelectedIndex is 4.
        /// </summary>
        public bool IsNullDueDate
        {
            get
            {
                return _IsNullDueDate;
            }
            set
            {
                SetPropertyValue(ref _IsNullDueDate, value, "IsNullDueDate");
            }
        }

        public bool IsDueDate
        {
            get
            {
                return _IsDueDate;
            }
            set
            {
                SetPropertyValue(ref _IsDueDate, value, "IsDueDate");
            }
        }

        public bool IsTemplate
        {
            get
            {
                return _IsTemplate;
            }
            set
            {
                SetPropertyValue(ref _IsTemplate, value, "IsTemplate");
            }
        }

        public string RangeLow
        {
            get
            {
                return _RangeLow;
            }
            set
            {
                SetPropertyValue(ref _RangeLow, value, "RangeLow");
            }
        }

        public string RangeUp
        {
            get
            {
                return _RangeUp;
            }
            set
            {
                SetPropertyValue(ref _RangeUp, value, "RangeUp");
            }
        }

        /// <summary>
        /// Filled by InitializeSearchFlyout, and AllUnitList holds these pressure units followed by
        /// the temperature units.
        /// </summary>
        public List<Unit> PressureUnitList
        {
            get
            {
                return _PressureUnitList;
            }
            set
            {
                SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList");
            }
        }

        public List<Unit> TemperatureUnitList
        {
            get
            {
                return _TemperatureUnitList;
            }
            set
            {
                SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        public List<Unit> AllUnitList
        {
            get
            {
                return _AllUnitList;
            }
            set
            {
                SetPropertyValue(ref _AllUnitList, value, "AllUnitList");
            }
        }

        public string UnitSelectedItem
        {
            get
            {
                return _UnitSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _UnitSelectedItem, value, "UnitSelectedItem");
                // Clearing the unit also blanks both range bounds, so no stale bound text is left
                // once the range filter is switched off. The check reads the field after it has
                // been assigned.
                if (string.IsNullOrEmpty(_UnitSelectedItem))
                    RangeLow = RangeUp = string.Empty;
            }
        }

        /// <summary>
        /// Tree of classifications, types and subtypes that SelectSearchUUTTypeChanged reads. The
        /// whole tree is replaced whenever SearchUUTTypeNodesText becomes empty.
        /// </summary>
        public ObservableCollection<TreeViewNode> SearchUUTTypeNodeList
        {
            get
            {
                return _SearchUUTTypeNodeList;
            }
            set
            {
                SetPropertyValue(ref _SearchUUTTypeNodeList, value, () => SearchUUTTypeNodeList);
            }
        }

        public bool IsOpenSearchUUTTypeNodeList
        {
            get
            {
                return _IsOpenSearchUUTTypeNodeList;
            }
            set
            {
                SetPropertyValue(ref _IsOpenSearchUUTTypeNodeList, value, () => IsOpenSearchUUTTypeNodeList);
            }
        }

        /// <summary>
        /// Display text that SelectSearchUUTTypeChanged builds as bracketed segments, each followed
        /// by a space.
        /// </summary>
        public string SearchUUTTypeNodesText
        {
            get
            {
                return _SearchUUTTypeNodesText;
            }
            set
            {
                SetPropertyValue(ref _SearchUUTTypeNodesText, value, () => SearchUUTTypeNodesText);
                // An empty text replaces the tree with a newly built one and clears the ID lists.
                // Clearing the text box or calling ResetSearchCondition therefore discards the
                // previous tree and condition. SelectSearchUUTTypeChanged also ends up here when
                // nothing is checked.
                if (string.IsNullOrEmpty(value))
                {
                    SearchUUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeListWithSubUUTType(UUTTypePermissionLevel.UUTTypeViewAccessConditional, false);
                    // Guarded because SelectSearchUUTTypeChanged creates the condition object
                    // lazily.
                    if (SearchConditionWithUUTType != null)
                        SearchConditionWithUUTType.Clear();
                }
            }
        }

        public bool UUTTypeVisibility
        {
            get
            {
                return _UUTTypeVisibility;
            }
            set
            {
                SetPropertyValue(ref _UUTTypeVisibility, value, "UUTTypeVisibility");
            }
        }

        public bool ShowUUTType
        {
            get
            {
                return _ShowUUTType;
            }
            set
            {
                SetPropertyValue(ref _ShowUUTType, value, "ShowUUTType");
            }
        }

        /// <summary>
        /// Can be called again after construction to refresh the lists. It keeps the previous
        /// category selection and check marks by matching NewCategoryID across the old and new
        /// lists. An exception outside the inner try goes to ExceptionHelper and skips the
        /// remaining steps.
        /// </summary>
        public void InitializeSearchFlyout()
        {
            try
            {
                //UUTCategory
                UUTCategory currentCategory = UUTCategorySelectedItem;
                // The old list must be captured before the reload replaces UUTCategoryList.
                // Otherwise the loop below would compare the new list with itself and lose the
                // check marks.
                ObservableCollection<UUTCategory> originUUTCategoryList = UUTCategoryList;
                // A failed category load is handled on its own so the cycle, date and unit lists
                // below still get filled. In that case UUTCategoryList keeps its old contents.
                try
                {
                    UUTCategoryList = UUTCategoryDAO.GetData();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex, false);
                }
                // If the reload failed, this compares the old list with itself, which leaves the
                // selection and the check marks as they were.
                for (int i = 0; i < UUTCategoryList.Count; i++)
                {
                    // The selection is moved to the new object with the same ID. If that ID no
                    // longer exists, UUTCategorySelectedItem keeps pointing at the old object.
                    if (currentCategory != null && UUTCategoryList[i].NewCategoryID == currentCategory.NewCategoryID)
                        UUTCategorySelectedItem = UUTCategoryList[i];
                    // Example: if category 3 was checked in the old list, the new object with
                    // NewCategoryID 3 is checked too. Flags are only set in this loop, never
                    // cleared.
                    UUTCategory matchUUTCategory = originUUTCategoryList.FirstOrDefault(t => t.NewCategoryID == UUTCategoryList[i].NewCategoryID);
                    if (matchUUTCategory != null && matchUUTCategory.IsCurrentCategoryChecked)
                        UUTCategoryList[i].IsCurrentCategoryChecked = true;
                }

                // The blank first entry is index 0, which SearchUUT treats as no cycle filter. The
                // order of yes and no must match the index checks there.
                CycleCalList = new List<string> { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };
                DateSelectedList = DateTypeHelper.GetDateType();

                PressureUnitList = Unit.GetPressureUnits();
                TemperatureUnitList = Unit.GetTemperatureUnits();
                // A new list is built instead of reusing either source, so PressureUnitList is not
                // extended with the temperature units.
                AllUnitList = new List<Unit>();
                AllUnitList.AddRange(PressureUnitList);
                AllUnitList.AddRange(TemperatureUnitList);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Loads only while CustomerList is null, so later calls keep the first result. The query
        /// keeps customers whose IsDelete is anything but true, removes duplicate names and sorts
        /// them.
        /// </summary>
        private void InitializeCustomerList()
        {
            if (CustomerList == null)
            {
                List<SelectParameterInfo<string>> selectList = new List<SelectParameterInfo<string>>();
                SelectParameterInfo<string> customerSelect = new SelectParameterInfo<string>(ctx => ctx.Customers.Where(t => t.IsDelete != true).Select(t => t.Name).Distinct().OrderBy(t => t));
                selectList.Add(customerSelect);
                // The list is passed by reference to the DAO, and customerSelect.Result is read
                // only after this call has processed it.
                SearchParameterDAO.GetSearchParameters(ref selectList);
                CustomerList = customerSelect.Result;
            }
        }

        /// <summary>
        /// Reloads on every call. The DAO returns an ObservableCollection through an out parameter,
        /// and it is copied into a List for the property.
        /// </summary>
        private void InitializeInstallLocationList()
        {
            ObservableCollection<string> installLocationList;
            UUTDAO.GetInstallLocationList(out installLocationList);
            InstallLocationList = installLocationList.ToList();
        }

        /// <summary>
        /// Reloads on every call, unlike the customer and operator lists.
        /// </summary>
        private void InitializeNames()
        {
            Names = UUTDAO.GetUUTNameList(null).ToList();
        }

        private void InitializeModels()
        {
            Models = UUTDAO.GetUUTModelList(null).ToList();
        }

        /// <summary>
        /// The object argument from the command is ignored.
        /// </summary>
        private void InitializeConnectionTypeList(object obj)
        {
            UUTConnectionTypeList = UUTDAO.GetConnectionTypeList(null).ToList();
        }

        private void InitializeOtherInformationList(object obj)
        {
            UUTOtherInformationList = UUTDAO.GetOtherInformationList(null).ToList();
        }

        private void InitializeManufacturers()
        {
            ObservableCollection<string> appendManufacturerList;
            UUTDAO.GetUUTManufacturerNameList(out appendManufacturerList);
            Manufacturers = appendManufacturerList.ToList();
        }

        /// <summary>
        /// Same one-time pattern as InitializeCustomerList, here reading distinct, sorted Operator
        /// values from UUTViews entries whose IsDelete is not true.
        /// </summary>
        private void InitializeOperators()
        {
            if (Operators == null)
            {
                List<SelectParameterInfo<string>> selectList = new List<SelectParameterInfo<string>>();
                SelectParameterInfo<string> operatorSelect = new SelectParameterInfo<string>(ctx => ctx.UUTViews.Where(t => t.IsDelete != true).Select(t => t.Operator).Distinct().OrderBy(t => t));
                selectList.Add(operatorSelect);
                SearchParameterDAO.GetSearchParameters(ref selectList);
                Operators = operatorSelect.Result;
            }
        }

        private void OpenSelectSearchUUTType()
        {
            IsOpenSearchUUTTypeNodeList = true;
        }

        /// <summary>
        /// Walks the type tree three levels deep and records the highest checked level of each
        /// branch. A checked classification adds its ClassID and skips its children. A checked
        /// child adds its UUTTypeID. For an unchecked child, its checked grandchildren go to
        /// UUTSubTypeIDs. A node whose IsChecked is null counts as unchecked and is descended into.
        /// </summary>
        private void SelectSearchUUTTypeChanged()
        {
            // Cleared and refilled rather than replaced when it already exists.
            if (SearchConditionWithUUTType == null)
                SearchConditionWithUUTType = new SearchConditionWithUUTType();
            else SearchConditionWithUUTType.Clear();
            string nodesText = "";
            string includeText = "";
            foreach (TreeViewNode node in SearchUUTTypeNodeList)
            {
                // Top-level nodes whose DataContext is not a UUTClassification, including null,
                // are skipped together with all their children.
                if (node.DataContext != null && node.DataContext is UUTClassification)
                {
                    if (node.IsChecked.HasValue && node.IsChecked.Value)
                    {
                        // Example: a checked classification named A appends "[A] " to the display
                        // text.
                        nodesText += string.Format("[{0}] ", node.Name);
                        SearchConditionWithUUTType.UUTClassIDs.Add((node.DataContext as UUTClassification).ClassID);
                    }
                    else
                    {
                        foreach (TreeViewNode subNode in node.Nodes)
                        {
                            if (subNode.IsChecked.HasValue && subNode.IsChecked.Value)
                            {
                                nodesText += string.Format("[{0}] ", subNode.Name);
                                SearchConditionWithUUTType.UUTTypeIDs.Add((subNode.DataContext as UUTType).UUTTypeID);
                            }
                            else
                            {
                                // An unchecked child with no grandchildren adds nothing.
                                if (subNode.Nodes == null || subNode.Nodes.Count == 0)
                                    continue;
                                // Reset for each child so grandchild names from one child never
                                // carry over into the next child's segment.
                                includeText = "";
                                if (subNode.Nodes.Any(t => t.IsChecked.HasValue && t.IsChecked.Value))
                                {
                                    foreach (TreeViewNode includeNode in subNode.Nodes)
                                    {
                                        if (includeNode.IsChecked.HasValue && includeNode.IsChecked.Value)
                                        {
                                            // Each checked grandchild adds a comma and its name.
                                            // Example: child B with checked grandchildren C and D
                                            // gives includeText ",C,D" and the segment "[B,C,D] ".
                                            includeText += (string.Format(",{0}", includeNode.Name));
                                            SearchConditionWithUUTType.UUTSubTypeIDs.Add((includeNode.DataContext as UUTType).UUTTypeID);
                                        }
                                    }
                                }
                                // Only a child with at least one checked grandchild gets a
                                // segment.
                                if (!string.IsNullOrEmpty(includeText))
                                    nodesText += string.Format("[{0}] ", (subNode.Name + includeText));
                            }
                        }
                    }
                }
            }
            // Every ID added above also adds text, so an empty string means nothing was checked.
            // Assigning empty text goes through the setter, which then replaces the tree and
            // clears the condition.
            if (!string.IsNullOrEmpty(nodesText))
            {
                SearchUUTTypeNodesText = nodesText;
            }
            else SearchUUTTypeNodesText = "";
        }

        public void OpenSearchFlyoutMethod()
        {
        }

        /// <summary>
        /// Flips the check flag of the selected category, so calling it twice for the same
        /// selection undoes the change. Nothing happens when no category is selected.
        /// </summary>
        public void SearchCategoryChanged()
        {
            if (UUTCategorySelectedItem != null)
                UUTCategorySelectedItem.IsCurrentCategoryChecked = !UUTCategorySelectedItem.IsCurrentCategoryChecked;
        }

        /// <summary>
        /// Builds one lazy LINQ chain in which each active filter adds a Where. Nothing runs until
        /// the ObservableCollection at the end enumerates the chain, so property values are read at
        /// that point. Text filters are case-sensitive ordinal substring matches that drop items
        /// whose field is null or empty. Null or empty input returns a new empty collection.
        /// </summary>
        public ObservableCollection<UUTView> SearchUUT(ObservableCollection<UUTView> uutList)
        {
            if (uutList == null || uutList.Count == 0)
                return new ObservableCollection<UUTView>();
            IEnumerable<UUTView> uutSearchList = uutList.DefaultIfEmpty();

            // SearchConditionWithUUTType is not read here; only the single UUTTypeSelectedItem
            // restricts by type.
            if (UUTTypeSelectedItem != null)
                uutSearchList = uutSearchList.Where(t => t.UUTTypeID == UUTTypeSelectedItem.UUTTypeID);
            // CustomerName is only checked for null, but an empty name cannot contain a non-empty
            // CustomerText, so the effect matches the other text filters.
            if (!string.IsNullOrEmpty(CustomerText))
                uutSearchList = uutSearchList.Where(t => t.CustomerName != null && t.CustomerName.Contains(CustomerText));
            if (!string.IsNullOrEmpty(Name))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.Name) && t.Name.Contains(Name));
            if (!string.IsNullOrEmpty(Model))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.Model) && t.Model.Contains(Model));
            if (!string.IsNullOrEmpty(InstallLocation))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.InstallLocation) && t.InstallLocation.Contains(InstallLocation));
            if (!string.IsNullOrEmpty(FactoryNo))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.FactoryNo) && t.FactoryNo.Contains(FactoryNo));
            if (!string.IsNullOrEmpty(SampleNo))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.SampleNo) && t.SampleNo.Contains(SampleNo));
            if (!string.IsNullOrEmpty(ConsignationNo))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.ConsignationNo) && t.ConsignationNo.Contains(ConsignationNo));
            if (!string.IsNullOrEmpty(ReserveNoOne))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.ReserveNoOne) && t.ReserveNoOne.Contains(ReserveNoOne));
            if (!string.IsNullOrEmpty(ReserveNoTwo))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.ReserveNoTwo) && t.ReserveNoTwo.Contains(ReserveNoTwo));
            if (!string.IsNullOrEmpty(DUTNo))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.DUTNo) && t.DUTNo.Contains(DUTNo));
            // The range filter is an exact string match against InputSignalString, so the bounds
            // must be entered in exactly the form that is stored.
            string rangeUpLow = string.Empty;
            string rangeLowUp = string.Empty;
            if (RangeLow != null && RangeUp != null && !string.IsNullOrEmpty(UnitSelectedItem))
            {
                // Example: RangeLow "0", RangeUp "10" and unit "V" give "(0~10)V" and "(10~0)V".
                // Empty bounds with a unit still give a non-empty pattern such as "(~)V", so the
                // filter stays on.
                rangeUpLow = string.Format("({0}~{1}){2}", RangeLow, RangeUp, UnitSelectedItem);
                rangeLowUp = string.Format("({0}~{1}){2}", RangeUp, RangeLow, UnitSelectedItem);//增加反向范围
            }

            // An item passes if its InputSignalString equals either pattern exactly.
            if (!string.IsNullOrEmpty(rangeUpLow))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.InputSignalString) && (t.InputSignalString.Equals(rangeUpLow) || t.InputSignalString.Equals(rangeLowUp)));

            if (!string.IsNullOrEmpty(Operator))
                uutSearchList = uutSearchList.Where(t => !string.IsNullOrEmpty(t.Operator) && t.Operator.Contains(Operator));
            // Index 2 uses != true, so any IsCycleCal value other than true passes.
            if (CycleCalSelectedIndex == 1)
                uutSearchList = uutSearchList.Where(t => t.IsCycleCal == true);
            else if (CycleCalSelectedIndex == 2)
                uutSearchList = uutSearchList.Where(t => t.IsCycleCal != true);

            // The range is half-open over whole days. dateLow is midnight of the low day and
            // dateUp is midnight after the top day, so choosing the same day for both bounds keeps
            // everything on that day.
            DateTime dateLow = DatePickerLow.Date;
            DateTime dateUp = DatePickerTop.AddDays(1).Date;
            // Each date branch sorts newest first by the date it filters on. With no date filter,
            // the result is sorted by UpdateDate instead, so the returned list is always sorted.
            if (DateSelectedIndex == 1)
            {
                uutSearchList = uutSearchList.Where(t => t.CreateDate >= dateLow && t.CreateDate < dateUp).OrderByDescending(t => t.CreateDate);
            }
            else if (DateSelectedIndex == 2)
            {
                uutSearchList = uutSearchList.Where(t => t.UpdateDate >= dateLow && t.UpdateDate < dateUp).OrderByDescending(t => t.UpdateDate);
            }
            else if (DateSelectedIndex == 3)
            {
                uutSearchList = uutSearchList.Where(t => t.CalDate >= dateLow && t.CalDate < dateUp).OrderByDescending(t => t.CalDate);
            }
            else if (DateSelectedIndex == 4)//DueDate
            {
                // Today at midnight. An item counts as overdue when its due date is before this,
                // whatever range was picked.
                DateTime dateNow = DateTime.Now.Date;
                // The two flags choose one of four predicates, and each one widens the picked
                // range with an OR. Example: with both flags on, an item due yesterday and an item
                // with no due date both pass, even if the picked range lies in the future.
                if (IsOverdue == false && IsNullDueDate == false)
                    uutSearchList = uutSearchList.Where(t => t.DueDate >= dateLow && t.DueDate < dateUp).OrderByDescending(t => t.DueDate);
                else if (IsOverdue == true && IsNullDueDate == false)
                    uutSearchList = uutSearchList.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate < dateNow).OrderByDescending(t => t.DueDate);
                else if (IsOverdue == false && IsNullDueDate == true)
                    uutSearchList = uutSearchList.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate == null).OrderByDescending(t => t.DueDate);
                else if (IsOverdue == true && IsNullDueDate == true)
                    uutSearchList = uutSearchList.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate < dateNow || t.DueDate == null).OrderByDescending(t => t.DueDate);
            }
            else if (DateSelectedIndex == 5)
            {
                uutSearchList = uutSearchList.Where(t => t.ReceiveDate >= dateLow && t.ReceiveDate < dateUp).OrderByDescending(t => t.ReceiveDate);
            }
            else if (DateSelectedIndex == 6)
            {
                uutSearchList = uutSearchList.Where(t => t.ManufactureDate >= dateLow && t.ManufactureDate < dateUp).OrderByDescending(t => t.ManufactureDate);
            }
            else
            {
                uutSearchList = uutSearchList.OrderByDescending(t => t.UpdateDate);
            }
            // Enumerates the chain once into a new collection that does not depend on the input
            // collection.
            return new ObservableCollection<UUTView>(uutSearchList);
        }
        /// <summary>
        /// Keeps items whose NewCategoryID matches any checked category, joining the per-category
        /// queries with Union, which also drops repeated items. With nothing checked, the same
        /// collection instance is returned, not a copy. Results are grouped in UUTCategoryList
        /// order, so a date sort from SearchUUT holds only within each category.
        /// </summary>
        public ObservableCollection<UUTView> FilterByUUTCategory(ObservableCollection<UUTView> uutList)
        {
            bool isSelectCategory = false;
            IEnumerable<UUTView> categorysList = null;
            // The categories are read as they stand; their flags are set through
            // SearchCategoryChanged or carried over by InitializeSearchFlyout.
            foreach (UUTCategory category in UUTCategoryList)
            {
                if (category != null && category.IsCurrentCategoryChecked)
                {
                    isSelectCategory = true;
                    if (categorysList == null)
                        categorysList = uutList.Where(t => t.NewCategoryID == category.NewCategoryID);
                    else categorysList = categorysList.Union(uutList.Where(t => t.NewCategoryID == category.NewCategoryID));
                }
            }
            ObservableCollection<UUTView> result;
            if (isSelectCategory)
            {
                if (categorysList != null)
                    result = new ObservableCollection<UUTView>(categorysList);
                else result = new ObservableCollection<UUTView>();
            }
            else result = uutList;
            return result;
        }

        /// <summary>
        /// Runs the same filter chain as the UUTView overload over schedule detail rows, with the
        /// same text, cycle, date and ordering rules.
        /// </summary>
        public ObservableCollection<UUTScheduleDetailDataView> SearchUUT(ObservableCollection<UUTScheduleDetailDataView> uutScheduleDetailDataViewList)
        {
            // Null or empty input returns a new empty collection rather than the argument.
            if (uutScheduleDetailDataViewList == null || uutScheduleDetailDataViewList.Count == 0)
                return new ObservableCollection<UUTScheduleDetailDataView>();

            IEnumerable<UUTScheduleDetailDataView> uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewList.DefaultIfEmpty();

            if (UUTTypeSelectedItem != null)
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.UUTTypeID == UUTTypeSelectedItem.UUTTypeID);
            if (!string.IsNullOrEmpty(CustomerText))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.CustomerName != null && t.CustomerName.Contains(CustomerText));
            if (!string.IsNullOrEmpty(Name))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.Name) && t.Name.Contains(Name));
            if (!string.IsNullOrEmpty(Model))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.Model) && t.Model.Contains(Model));
            if (!string.IsNullOrEmpty(InstallLocation))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.InstallLocation) && t.InstallLocation.Contains(InstallLocation));
            if (!string.IsNullOrEmpty(FactoryNo))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.FactoryNo) && t.FactoryNo.Contains(FactoryNo));
            if (!string.IsNullOrEmpty(SampleNo))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.SampleNo) && t.SampleNo.Contains(SampleNo));
            if (!string.IsNullOrEmpty(ConsignationNo))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.ConsignationNo) && t.ConsignationNo.Contains(ConsignationNo));
            if (!string.IsNullOrEmpty(ReserveNoOne))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.ReserveNoOne) && t.ReserveNoOne.Contains(ReserveNoOne));
            if (!string.IsNullOrEmpty(ReserveNoTwo))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.ReserveNoTwo) && t.ReserveNoTwo.Contains(ReserveNoTwo));
            string range = string.Empty;
            if (RangeLow != null && RangeUp != null && !string.IsNullOrEmpty(UnitSelectedItem))
            {
                // Only the low-to-high pattern is built here. With bounds "0" and "10" and unit
                // "V", "(0~10)V" matches and "(10~0)V" does not.
                range = string.Format("({0}~{1}){2}", RangeLow, RangeUp, UnitSelectedItem);
            }

            if (!string.IsNullOrEmpty(range))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.InputSignalString) && t.InputSignalString.Equals(range));

            if (!string.IsNullOrEmpty(Operator))
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => !string.IsNullOrEmpty(t.Operator) && t.Operator.Contains(Operator));
            if (CycleCalSelectedIndex == 1)
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.IsCycleCal == true);
            else if (CycleCalSelectedIndex == 2)
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.IsCycleCal != true);

            // Same whole-day, half-open range and the same mapping of date indexes as in the
            // UUTView overload.
            DateTime dateLow = DatePickerLow.Date;
            DateTime dateUp = DatePickerTop.AddDays(1).Date;
            if (DateSelectedIndex == 1)
            {
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.CreateDate >= dateLow && t.CreateDate < dateUp).OrderByDescending(t => t.CreateDate);
            }
            else if (DateSelectedIndex == 2)
            {
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.UpdateDate >= dateLow && t.UpdateDate < dateUp).OrderByDescending(t => t.UpdateDate);
            }
            else if (DateSelectedIndex == 3)
            {
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.CalDate >= dateLow && t.CalDate < dateUp).OrderByDescending(t => t.CalDate);
            }
            else if (DateSelectedIndex == 4)//DueDate
            {
                // The overdue and null-due-date flags widen the picked range exactly as they do
                // for UUTView items.
                DateTime dateNow = DateTime.Now.Date;
                if (IsOverdue == false && IsNullDueDate == false)
                    uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.DueDate >= dateLow && t.DueDate < dateUp).OrderByDescending(t => t.DueDate);
                else if (IsOverdue == true && IsNullDueDate == false)
                    uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate < dateNow).OrderByDescending(t => t.DueDate);
                else if (IsOverdue == false && IsNullDueDate == true)
                    uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate == null).OrderByDescending(t => t.DueDate);
                else if (IsOverdue == true && IsNullDueDate == true)
                    uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate < dateNow || t.DueDate == null).OrderByDescending(t => t.DueDate);
            }
            else if (DateSelectedIndex == 5)
            {
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.ReceiveDate >= dateLow && t.ReceiveDate < dateUp).OrderByDescending(t => t.ReceiveDate);
            }
            else if (DateSelectedIndex == 6)
            {
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.Where(t => t.ManufactureDate >= dateLow && t.ManufactureDate < dateUp).OrderByDescending(t => t.ManufactureDate);
            }
            else
            {
                uutScheduleDetailDataViewSearchList = uutScheduleDetailDataViewSearchList.OrderByDescending(t => t.UpdateDate);
            }
            return new ObservableCollection<UUTScheduleDetailDataView>(uutScheduleDetailDataViewSearchList);
        }

        /// <summary>
        /// Schedule-row counterpart of FilterByUUTCategory, with the same union, pass-through and
        /// per-category ordering behaviour.
        /// </summary>
        public ObservableCollection<UUTScheduleDetailDataView> FilterByUUTCategory(ObservableCollection<UUTScheduleDetailDataView> uutList)
        {
            bool isSelectCategory = false;
            IEnumerable<UUTScheduleDetailDataView> UUTScheduleDetailDataViewList = null;
            foreach (UUTCategory category in UUTCategoryList)
            {
                if (category != null && category.IsCurrentCategoryChecked)
                {
                    isSelectCategory = true;
                    if (UUTScheduleDetailDataViewList == null)
                        UUTScheduleDetailDataViewList = uutList.Where(t => t.NewCategoryID == category.NewCategoryID);
                    else UUTScheduleDetailDataViewList = UUTScheduleDetailDataViewList.Union(uutList.Where(t => t.NewCategoryID == category.NewCategoryID));
                }
            }
            ObservableCollection<UUTScheduleDetailDataView> result;
            if (isSelectCategory)
            {
                if (UUTScheduleDetailDataViewList != null)
                    result = new ObservableCollection<UUTScheduleDetailDataView>(UUTScheduleDetailDataViewList);
                else result = new ObservableCollection<UUTScheduleDetailDataView>();
            }
            else
            {
                result = uutList;
            }
            return result;
        }

        /// <summary>
        /// Several of these assignments have side effects through their setters. DateSelectedIndex
        /// 0 disables the pickers and clears IsDueDate. Empty SearchUUTTypeNodesText replaces the
        /// type tree and clears SearchConditionWithUUTType. A null UnitSelectedItem blanks both
        /// range bounds. UUTTypeList, the loaded value lists, IsTemplate and DisplayBitsType are
        /// left unchanged.
        /// </summary>
        public void ResetSearchCondition()
        {
            UUTTypeSelectedItem = null;
            UUTCategorySelectedItem = null;
            // Check flags are cleared on the existing objects, and the list itself is kept.
            for (int i = 0; i < UUTCategoryList.Count; i++)
            {
                UUTCategoryList[i].IsCurrentCategoryChecked = false;
            }
            CustomerText = string.Empty;
            InstallLocation = string.Empty;
            CycleCalSelectedIndex = 0;
            DateSelectedIndex = 0;
            // Both pickers receive the same current time.
            DatePickerLow = DatePickerTop = DateTime.Now;
            IsOverdue = IsNullDueDate = false;
            // Chained assignment: every property in the chain receives string.Empty, each through
            // its own setter.
            Name =
            ConsignationNo =
            FactoryNo =
            SampleNo =
            ReserveNoOne =
            ReserveNoTwo =
            DUTNo =
            Model =
            Manufacturer =
            Operator =
            SearchUUTTypeNodesText = string.Empty;
            UnitSelectedItem = null;
            ConnectionType = string.Empty;
            OtherInformation = string.Empty;
        }
    }
}
