/*
 * Backs a dialog that creates or edits a UUT reminder. The constructor takes a Reminder, or a new
 * one when null, and gives a new reminder default date settings. Initial then loads the category,
 * customer, manufacturer and location choices and restores any advanced query condition saved
 * earlier. While the user edits, JudgeOneSelectedCommand re-checks a condition box when it would
 * otherwise leave no condition on, and the two selection commands toggle list items. OKCommand is
 * enabled through IsValid; Save turns the open filters into a ReminderUUTAdvQueryCondition, stamps
 * dates and the operator, stores the reminder through ReminderDAO and closes the dialog with the
 * result.
 */
namespace Cal2.Wpf.Modules.Schedules.ViewModels
{
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Common;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.CommonResx.Treeview;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Forms;

    /// <summary>
    /// View model for the UUT reminder dialog; the Reminder instance it holds is edited in place
    /// and saved as it stands.
    /// </summary>
    public class NewUUTReminderViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand JudgeOneSelectedCommand { get; private set; }
        public IDelegateCommand SelectedCategoriesCommand { get; private set; }
        public IDelegateCommand SelectedCustomersCommand { get; private set; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }

        private string EditName = string.Empty;
        /// <summary>
        /// Evaluated each time the command manager asks OKCommand whether it can execute, so
        /// IsValid, and its update of IsNecessary, runs repeatedly while the dialog is open.
        /// </summary>
        private bool CanSave
        {
            get
            {
                return IsValid();
            }
        }

        /// <summary>
        /// Set by IsValid to true when the due date condition is on but DueDateSpan is null or not
        /// positive, and set to false when the due date condition is off.
        /// </summary>
        private bool _IsNecessary;
        public bool IsNecessary
        {
            get { return _IsNecessary; }
            set { SetPropertyValue(ref _IsNecessary, value, "IsNecessary"); }
        }

        private Reminder _Reminder;
        public Reminder Reminder
        {
            get { return _Reminder; }
            set { SetPropertyValue(ref _Reminder, value, "Reminder"); }
        }

        /// <summary>
        /// Date unit choices; for a new reminder the first entry becomes the default
        /// DueDateTypeObject.
        /// </summary>
        private List<CalibrationIntervalDateType> _ReminderDateTypeList;
        public List<CalibrationIntervalDateType> ReminderDateTypeList
        {
            get { return _ReminderDateTypeList; }
            set { SetPropertyValue(ref _ReminderDateTypeList, value, "ReminderDateTypeList"); }
        }

        /// <summary>
        /// Whether the UUT type filter is turned on; the checked nodes of UUTTypeNodeList only
        /// count when this is true and at least one node is checked.
        /// </summary>
        private bool _IsOpenUUTType;
        public bool IsOpenUUTType
        {
            get { return _IsOpenUUTType; }
            set { SetPropertyValue(ref _IsOpenUUTType, value, "IsOpenUUTType"); }
        }

        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, "UUTTypeNodeList"); }
        }

        /// <summary>
        /// Whether the category filter is turned on; it counts only when at least one entry of
        /// NowCategoryList has IsSelected set.
        /// </summary>
        private bool _IsOpenCategories;
        public bool IsOpenCategories
        {
            get { return _IsOpenCategories; }
            set { SetPropertyValue(ref _IsOpenCategories,value,"IsOpenCategories"); }
        }

        /// <summary>
        /// One wrapper per category returned by UUTCategoryDAO, each carrying its own IsSelected
        /// flag that SelectedCategoriesCommand toggles.
        /// </summary>
        private ObservableCollection<AdvQueryUUTCategory> _NowCategoryList;
        public ObservableCollection<AdvQueryUUTCategory> NowCategoryList
        {
            get { return _NowCategoryList; }
            set { SetPropertyValue(ref _NowCategoryList, value, "NowCategoryList"); }
        }

        private AdvQueryUUTCategory _NowSelectCategory;
        public AdvQueryUUTCategory NowSelectCategory
        {
            get { return _NowSelectCategory; }
            set { SetPropertyValue(ref _NowSelectCategory, value, "NowSelectCategory"); }
        }

        /// <summary>
        /// Whether the customer filter is turned on; like categories, it counts only when at least
        /// one customer is selected.
        /// </summary>
        private bool _IsOpenCustomer;
        public bool IsOpenCustomer
        {
            get { return _IsOpenCustomer; }
            set { SetPropertyValue(ref _IsOpenCustomer,value,"IsOpenCustomer"); }
        }

        private ObservableCollection<AdvQueryUUTCustomer> _NowCustomerList;
        public ObservableCollection<AdvQueryUUTCustomer> NowCustomerList
        {
            get { return _NowCustomerList; }
            set { SetPropertyValue(ref _NowCustomerList, value, "NowCustomerList"); }
        }

        private AdvQueryUUTCustomer _NowSelectCustomer;
        public AdvQueryUUTCustomer NowSelectCustomer
        {
            get { return _NowSelectCustomer; }
            set { SetPropertyValue(ref _NowSelectCustomer, value, "NowSelectCustomer"); }
        }

        /// <summary>
        /// Whether the manufacturer filter is turned on; unlike categories and customers, being on
        /// is enough for IsAdvQueryConditionValid.
        /// </summary>
        private bool _IsOpenManufacture;
        public bool IsOpenManufacture
        {
            get { return _IsOpenManufacture; }
            set { SetPropertyValue(ref _IsOpenManufacture, value, "IsOpenManufacture"); }
        }

        /// <summary>
        /// Manufacturer names built by GetmyDesignedList, so the first entry is always the empty
        /// string.
        /// </summary>
        private ObservableCollection<string> _NowUUTManufactureList;
        public ObservableCollection<string> NowUUTManufactureList
        {
            get { return _NowUUTManufactureList; }
            set { SetPropertyValue(ref _NowUUTManufactureList, value, "NowUUTManufactureList"); }
        }

        private string _NowSelectManufacture;
        public string NowSelectManufacture
        {
            get { return _NowSelectManufacture; }
            set { SetPropertyValue(ref _NowSelectManufacture, value, "NowSelectManufacture"); }
        }

        /// <summary>
        /// Whether the location filter is turned on; being on is enough for it to count as a valid
        /// condition.
        /// </summary>
        private bool _IsOpenLocation;
        public bool IsOpenLocation
        {
            get { return _IsOpenLocation; }
            set { SetPropertyValue(ref _IsOpenLocation, value, "IsOpenLocation"); }
        }

        /// <summary>
        /// Location names built by GetmyDesignedList, so the first entry is always the empty
        /// string.
        /// </summary>
        private ObservableCollection<string> _NowUUTLocationList;
        public ObservableCollection<string> NowUUTLocationList
        {
            get { return _NowUUTLocationList; }
            set { SetPropertyValue(ref _NowUUTLocationList,value,"NowUUTLocationList"); }
        }

        private string _NowSelectLocation;
        public string NowSelectLocation
        {
            get { return _NowSelectLocation; }
            set { SetPropertyValue(ref _NowSelectLocation,value,"NowSelectLocation"); }
        }

        /// <summary>
        /// 構造函數
        /// </summary>
        public NewUUTReminderViewModel(Reminder reminder)
        {
            // A null argument is treated as creating a new reminder, so everything below can use
            // Reminder without null checks.
            if (reminder == null) reminder = new Reminder();
            // The can-execute delegate reads CanSave on each query, so the OK button follows the
            // current state of the reminder and the filters.
            OKCommand = new DelegateCommand(Save, () => CanSave);
            JudgeOneSelectedCommand = new DelegateCommand<string>(JudgeOneSelected);
            SelectedCategoriesCommand = new DelegateCommand(SelectedCategory);
            SelectedCustomersCommand = new DelegateCommand(SelectedCustomer);
            Reminder = reminder;
            EditName = Reminder.Name;

            // The tree holds the UUT types available at edit permission level; it must exist
            // before Initial runs, because Initial checks nodes in it from a saved condition.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.Edit);
            
            //新建節點的時候默認把所有節點都展開
            UUTTypeTreeViewHelper.ExpandAllNodes(UUTTypeNodeList);

            ReminderDateTypeList = CalibrationIntervalDateType.GetReminderData();
            // Defaults for a new reminder: only the due date condition is on, the reminder is
            // open, cycle calibration is set, and the span is 30 of the first date unit in
            // ReminderDateTypeList.
            if (Reminder.IsNew)
            {
                //Reminder 的屬性IsDueDateOpen，IsOverdueOpen，IsNullDueDateOpen，IsCycleCalOpen哪個為True 那麼 IsOpen 也為True
                Reminder.IsDueDateOpen = true;
                 // Chained assignment that sets all three of these flags to false.
                 Reminder.IsOverdueOpen = Reminder.IsNullDueDateOpen =  Reminder.IsCycleCalOpen = false;
                Reminder.IsOpen = true;                
                Reminder.IsCycleCal = true;
                Reminder.DueDateSpan = 30;
                if (ReminderDateTypeList != null && ReminderDateTypeList.Count > 0)
                    Reminder.DueDateTypeObject = ReminderDateTypeList[0];
            }
            // Runs last so the lookup lists and any saved condition are applied on top of the
            // defaults set above.
            Initial();
        }

        /// <summary>
        /// Keeps at least one condition active. The parameter names the box just clicked: "1" to
        /// "4" are the due date, overdue, empty due date and cycle calibration boxes, and the other
        /// strings are the advanced filters. If that box was just cleared and nothing else is
        /// active, it is set back to true. For example, with only the overdue box on and no
        /// advanced filter valid, unchecking it sends "2", every test on that line passes, and
        /// IsOverdueOpenUI is restored.
        /// </summary>
        private void JudgeOneSelected(string commandParameter)
        {
            try
            {
                // A date condition may be turned off only if another date condition is on or an
                // advanced filter is valid, which means open and, for type, category and customer,
                // with something selected.
                if (commandParameter == "1" && !Reminder.IsOverdueOpenUI && !Reminder.IsNullDueDateOpenUI && !Reminder.IsCycleCalOpenUI && !IsAdvQueryConditionValid())
                {
                    Reminder.IsDueDateOpenUI = true;
                }
                if (commandParameter == "2" && !Reminder.IsDueDateOpenUI && !Reminder.IsNullDueDateOpenUI && !Reminder.IsCycleCalOpenUI && !IsAdvQueryConditionValid())
                {
                    Reminder.IsOverdueOpenUI = true;
                }
                if (commandParameter == "3" && !Reminder.IsOverdueOpenUI && !Reminder.IsDueDateOpenUI && !Reminder.IsCycleCalOpenUI && !IsAdvQueryConditionValid())
                {
                    Reminder.IsNullDueDateOpenUI = true;
                }
                if (commandParameter == "4" && !Reminder.IsOverdueOpenUI && !Reminder.IsDueDateOpenUI && !Reminder.IsNullDueDateOpenUI && !IsAdvQueryConditionValid())
                {
                    Reminder.IsCycleCalOpenUI = true;
                }
                // An advanced filter may be turned off only if a date condition is on or another
                // advanced filter is open; here only the open flags are compared, not whether
                // anything is selected.
                if (commandParameter == "chkuuttype" && !IsCommonQueryConditionValid() && !IsOpenCategories && !IsOpenCustomer && !IsOpenManufacture && !IsOpenLocation)
                {
                    IsOpenUUTType = true;
                }
                if (commandParameter == "chkcategory" && !IsCommonQueryConditionValid() && !IsOpenUUTType && !IsOpenCustomer && !IsOpenManufacture && !IsOpenLocation)
                {
                    IsOpenCategories = true;
                }

                if (commandParameter == "chkcustomer" && !IsCommonQueryConditionValid() && !IsOpenUUTType && !IsOpenCategories && !IsOpenManufacture && !IsOpenLocation)
                {
                    IsOpenCustomer = true;
                }
                if (commandParameter == "chkManufacture" && !IsCommonQueryConditionValid() && !IsOpenUUTType && !IsOpenCategories && !IsOpenCustomer && !IsOpenLocation)
                {
                    IsOpenManufacture = true;
                }
                if (commandParameter == "chkLocation" && !IsCommonQueryConditionValid() && !IsOpenUUTType && !IsOpenCategories && !IsOpenCustomer && !IsOpenManufacture)
                {
                    IsOpenLocation = true;
                }
                // Processes pending window messages so the bindings can show the restored checkbox
                // state before the handler returns.
                System.Windows.Forms.Application.DoEvents();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// True when at least one of the four date conditions is on in its UI flag.
        /// </summary>
        private bool IsCommonQueryConditionValid()
        {
            if (!Reminder.IsDueDateOpenUI && !Reminder.IsOverdueOpenUI && !Reminder.IsNullDueDateOpenUI && !Reminder.IsCycleCalOpenUI)
                return false;
            return true;
        }

        /// <summary>
        /// Builds the advanced condition first, then stamps UpdateDate and Operator, so the stored
        /// reminder always carries the user who saved it. CreateDate and IsUUT are set only for a
        /// new reminder. On an exception the error is handled and RaiseCloseRequest is not reached,
        /// so the dialog stays open.
        /// </summary>
        private void Save()
        {
            try
            {
                if (Reminder.IsNew)
                {
                    Reminder.CreateDate = DateTime.Now;
                    Reminder.IsUUT = true;
                }
                SaveAdvCondition();
                Reminder.UpdateDate = DateTime.Now;
                IApp app = System.Windows.Application.Current as IApp;
                // Assumes the running application implements IApp; the logged-in user becomes the
                // reminder's operator.
                Reminder.Operator = app.LoginUser;
                // The DAO result is passed on unchanged as the dialog result of the close request.
                bool? dialogResult = ReminderDAO.Save(Reminder);
                RaiseCloseRequest(dialogResult);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Fills the lookup lists and then either sets default selections or restores the saved
        /// condition. Category and customer lists become empty collections, not null, when the DAO
        /// returns nothing.
        /// </summary>
        private void Initial()
        {
            NowCategoryList = new ObservableCollection<AdvQueryUUTCategory>();
            ObservableCollection<UUTCategory> categories = UUTCategoryDAO.GetData();
            if (categories != null && categories.Count > 0)
            {
                foreach (UUTCategory NowCategory in categories)
                {
                    AdvQueryUUTCategory category = new AdvQueryUUTCategory();
                    category.NowUUTCategory = NowCategory;
                    NowCategoryList.Add(category);
                }
            }

            NowCustomerList = new ObservableCollection<AdvQueryUUTCustomer>();
            ObservableCollection<Customer> customers = CustomerDAO.GetData();
            if (customers != null && customers.Count > 0)
            {
                foreach (Customer NowCustomer in customers)
                {
                    AdvQueryUUTCustomer customer = new AdvQueryUUTCustomer();
                    customer.NowCustomer = NowCustomer;
                    NowCustomerList.Add(customer);
                }
            }

            ObservableCollection<string> categoriesList = new ObservableCollection<string>();
            ObservableCollection<string> LocationList = new ObservableCollection<string>();
            ObservableCollection<string> ManufactureNameList = new ObservableCollection<string>();
            // The out arguments replace the three empty collections created above; only the
            // location and manufacturer lists are used, and both go through GetmyDesignedList.
            UUTDAO.GetUUTInstallModeAndManufacturerNameList(out categoriesList, out LocationList, out ManufactureNameList);
            NowUUTLocationList = GetmyDesignedList(LocationList);
            NowUUTManufactureList = GetmyDesignedList(ManufactureNameList);

            // With no saved condition, the first category and first customer are preselected and
            // marked selected. The first manufacturer and location are the empty entries added by
            // GetmyDesignedList, so those selections start blank.
            if (Reminder.AdvancedQueryConditionObj == null)
            {
                if (NowCategoryList.Count > 0)
                {
                    NowSelectCategory = NowCategoryList[0];
                    NowCategoryList[0].IsSelected = true;
                }
                if (NowCustomerList.Count > 0)
                {
                    NowSelectCustomer = NowCustomerList[0];
                    NowCustomerList[0].IsSelected = true;
                }
                if (NowUUTManufactureList != null && NowUUTManufactureList.Count > 0)
                {
                    NowSelectManufacture = NowUUTManufactureList[0];
                }
                if (NowUUTLocationList != null && NowUUTLocationList.Count > 0)
                {
                    NowSelectLocation = NowUUTLocationList[0];
                }
            }
            else
            {
                //如果保存數據過，則直接顯示之前保存的數據，並繼續添加保存數據-----------
                ReminderUUTAdvQueryCondition advQuery = Reminder.AdvancedQueryConditionObj as ReminderUUTAdvQueryCondition;

                // UUTType
                if (advQuery.IsUUTTypeOpen)
                {
                    IsOpenUUTType = true;
                    // Checks the tree nodes whose IDs were saved in SelectedUUTTypes.
                    UUTTypeTreeViewHelper.SetIsCheckedUUTTypeIDList(UUTTypeNodeList, advQuery.SelectedUUTTypes);
                }

                // Category
                if (advQuery.IsCategoriesOpen)
                {
                    IsOpenCategories = true;
                    // Each saved ID selects the first category with a matching NewCategoryID; IDs
                    // with no match in the current list are ignored.
                    foreach (string category in advQuery.SelectedCategories)
                    {
                        foreach (AdvQueryUUTCategory foundCategory in NowCategoryList)
                        {
                            if (foundCategory.NowUUTCategory.NewCategoryID == category)
                            {
                                foundCategory.IsSelected = true;
                                break;
                            }
                        }
                    }
                }
                // Customer
                if (advQuery.IsUUTCustomerOpen)
                {
                    IsOpenCustomer = true;
                    // Same matching for customers, by NewCustomerID.
                    foreach (string customer in advQuery.SelectedCustomers)
                    {
                        foreach (AdvQueryUUTCustomer foundCustomer in NowCustomerList)
                        {
                            if (foundCustomer.NowCustomer.NewCustomerID == customer)
                            {
                                foundCustomer.IsSelected = true;
                                break;
                            }
                        }
                    }
                }
                // Manufactrue
                if (advQuery.IsManufactureOpen)
                {
                    IsOpenManufacture = true;
                    // The saved string is selected directly without looking it up in
                    // NowUUTManufactureList.
                    NowSelectManufacture = advQuery.SelectedManufacture;
                }
                // Location
                if (advQuery.IsUUTLocationOpen)
                {
                    IsOpenLocation = true;
                    NowSelectLocation = advQuery.SelectedLocation;
                }
            }
        }

        /// <summary>
        /// 以前有一個bug，去除空的字段添加一個空白字段
        /// </summary>
        private ObservableCollection<string> GetmyDesignedList(ObservableCollection<string> list)
        {
            ObservableCollection<string> newList = new ObservableCollection<string>();
            newList.Add(string.Empty);
            if (list != null && list.Count > 0)
            {
                foreach (string str in list)
                {
                    if (!newList.Contains(str) && str != null)
                    {
                        newList.Add(str);
                    }
                }
            }
            return newList;
        }
        /// <summary>
        /// Replaces Reminder.AdvancedQueryConditionObj with a new condition built from the current
        /// filters, or with null when no filter is valid. Type, category and customer filters are
        /// written only when something is selected, while manufacturer and location are written
        /// whenever they are open, leaving the selected value unset if it is null.
        /// </summary>
        private void SaveAdvCondition()
        {
            ///判斷條件的正確性

            if (IsAdvQueryConditionValid())
            {
                ReminderUUTAdvQueryCondition AdvCondition = new ReminderUUTAdvQueryCondition();
                if (IsOpenUUTType && IsOpenUUTTypeValid())
                {
                    AdvCondition.IsUUTTypeOpen = true;
                    AdvCondition.SelectedUUTTypes = new List<string>();
                    // The helper fills SelectedUUTTypes with the IDs of the checked tree nodes.
                    UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(UUTTypeNodeList, AdvCondition.SelectedUUTTypes);
                }
                if (IsOpenCategories && IsOpenCategoriesValid())
                {
                    AdvCondition.IsCategoriesOpen = true;
                    // IsOpenCategoriesValid has already required a non-empty list with a selected
                    // item, so SelectedCategories is always created here.
                    if (NowCategoryList!=null&&NowCategoryList.Count>0)
                    {
                        AdvCondition.SelectedCategories = new List<string>();
                        foreach (AdvQueryUUTCategory categories in NowCategoryList)
                        {
                            if (categories.IsSelected)
                            {
                                AdvCondition.SelectedCategories.Add(categories.NowUUTCategory.NewCategoryID);
                            }
                        }
                    }
                }
                if (IsOpenCustomer && IsOpenCustomerValid())
                {
                    AdvCondition.IsUUTCustomerOpen = true;
                    if (NowCustomerList != null && NowCustomerList.Count > 0)
                    {
                        AdvCondition.SelectedCustomers = new List<string>();
                        foreach (AdvQueryUUTCustomer Customers in NowCustomerList)
                        {
                            if (Customers.IsSelected)
                            {
                                AdvCondition.SelectedCustomers.Add(Customers.NowCustomer.NewCustomerID);
                            }
                        }

                    }
                }
                if (IsOpenManufacture)
                {
                    AdvCondition.IsManufactureOpen = true;
                    if (NowSelectManufacture != null)
                    {
                        AdvCondition.SelectedManufacture = NowSelectManufacture;
                    }
                }
                if (IsOpenLocation)
                {
                    AdvCondition.IsUUTLocationOpen = true;
                    if (NowSelectLocation != null)
                    {
                        AdvCondition.SelectedLocation = NowSelectLocation;
                    }
                }
                Reminder.AdvancedQueryConditionObj = AdvCondition;
            }
            else Reminder.AdvancedQueryConditionObj = null;
        }

        /// <summary>
        /// Collects the checked node IDs into a scratch list only to find out whether any node is
        /// checked.
        /// </summary>
        private bool IsOpenUUTTypeValid()
        {
            List<string> list = new List<string>();
            UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(UUTTypeNodeList, list);
            return list.Count > 0;
        }

        /// <summary>
        /// True as soon as one category is selected; false for a null or empty list or one with
        /// nothing selected.
        /// </summary>
        private bool IsOpenCategoriesValid()
        {
            bool flag = false;
            if (NowCategoryList != null && NowCategoryList.Count > 0)
            {
                for (int i = 0; i < NowCategoryList.Count; ++i)
                {
                    if (NowCategoryList[i].IsSelected == false)
                        continue;
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Same test as IsOpenCategoriesValid, applied to the customer list.
        /// </summary>
        private bool IsOpenCustomerValid()
        {
            bool flag = false;
            if (NowCustomerList != null && NowCustomerList.Count > 0)
            {
                for (int i = 0; i < NowCustomerList.Count; ++i)
                {
                    if (NowCustomerList[i].IsSelected == false)
                        continue;
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Toggles the highlighted category, so running the command twice leaves it as it was; does
        /// nothing when no category is highlighted.
        /// </summary>
        private void SelectedCategory()
        {
            if (NowSelectCategory != null)
            {
                NowSelectCategory.IsSelected = !NowSelectCategory.IsSelected;
            }
        }

        /// <summary>
        /// Toggles the highlighted customer in the same way; does nothing when none is highlighted.
        /// </summary>
        private void SelectedCustomer()
        {
            if (NowSelectCustomer != null)
            {
                NowSelectCustomer.IsSelected = !NowSelectCustomer.IsSelected;
            }
        }

        /// <summary>
        /// True when any advanced filter would be saved by SaveAdvCondition: type, category or
        /// customer open with something selected, or manufacturer or location open whatever their
        /// value.
        /// </summary>
        private bool IsAdvQueryConditionValid()
        {
            if ((IsOpenUUTType && IsOpenUUTTypeValid()) || (IsOpenCategories && IsOpenCategoriesValid()) || (IsOpenCustomer && IsOpenCustomerValid()) || IsOpenManufacture || IsOpenLocation)
                return true;
            return false;
        }

        /// <summary>
        /// Save is allowed only when the name is non-empty, at least one date condition or advanced
        /// filter is active, and, when the due date condition is on, DueDateSpan is a positive
        /// number. For example, the due date condition on with span 0 returns false and sets
        /// IsNecessary. These checks read the reminder's non-UI flags, while JudgeOneSelected works
        /// with the UI flags.
        /// </summary>
        internal bool IsValid()
        {
            if (string.IsNullOrEmpty(Reminder.Name)) return false;
            if (Reminder.IsDueDateOpen != true && Reminder.IsOverdueOpen != true && Reminder.IsNullDueDateOpen != true && Reminder.IsCycleCalOpen != true && !IsAdvQueryConditionValid())
            {
                return false;
            }
            if (Reminder.IsDueDateOpen == true)
            {
                if (Reminder.DueDateSpan == null || Reminder.DueDateSpan <= 0)
                {
                    IsNecessary = true;
                    return false;
                }
            }
            else
            {
                IsNecessary = false;
            }
            return true;
        }
    }

    /// <summary>
    /// Pairs a UUTType with a selection flag for list binding.
    /// </summary>
    public class AdvQueryUUTType : SimpleViewModel
    {
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected,value,"IsSelected"); }
        }

        private UUTType _NowUUTType;
        public UUTType NowUUTType
        {
            get { return _NowUUTType; }
            set { SetPropertyValue(ref _NowUUTType,value,"NowUUTType"); }
        }
    }

    /// <summary>
    /// Pairs a UUTCategory with the selection flag that SaveAdvCondition reads and Initial restores
    /// by NewCategoryID.
    /// </summary>
    public class AdvQueryUUTCategory : SimpleViewModel
    {
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected,value,"IsSelected"); }
        }

        private UUTCategory _NowUUTCategory;

        public UUTCategory NowUUTCategory
        {
            get { return _NowUUTCategory; }
            set { SetPropertyValue(ref _NowUUTCategory, value, "NowUUTCategory"); }
        }
    }

    /// <summary>
    /// Pairs a Customer with the selection flag that SaveAdvCondition reads and Initial restores by
    /// NewCustomerID.
    /// </summary>
    public class AdvQueryUUTCustomer : SimpleViewModel
    {
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, "IsSelected"); }
        }

        private Customer _NowCustomer;

        public Customer NowCustomer
        {
            get { return _NowCustomer; }
            set { SetPropertyValue(ref _NowCustomer, value, "NowCustomer"); }
        }
    }
}
