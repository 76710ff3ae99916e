/*
 * Holds the search criteria that a UUT search panel binds to and applies them to in-memory lists
 * of UUTView or UUTScheduleDetailDataView rows. OpenSearchFlyoutMethod reloads the category,
 * customer and install-location choices from the data layer while keeping the current selection
 * and checked categories. The two SearchUUT overloads build one deferred LINQ query from every
 * non-empty criterion, add an optional date window, and sort the result. The two
 * FilterByUUTCategory overloads then narrow rows to the categories whose IsCurrentCategoryChecked
 * flag is set, and ResetSearchCondition clears every criterion. The properties themselves are the
 * shared state, so the filters read whatever the view last wrote into them.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// Every public property stores its value through the base class's SetPropertyValue, so the
    /// view and the search methods always read the same field.
    /// </summary>
    public class UUTSearchViewModel : Windows.Mvvm.ViewModel
    {
        #region LargeType
        private ObservableCollection<UUTType> _UUTTypeList;
        private UUTType _UUTTypeSelectedItem;
        #endregion
        
        #region SmallType
        /// <summary>
        /// Starts as an empty collection rather than null. OpenSearchFlyoutMethod,
        /// FilterByUUTCategory and ResetSearchCondition all walk this list, so they can run before
        /// the first database load without a null check.
        /// </summary>
        private ObservableCollection<UUTCategory> _UUTCategoryList = new ObservableCollection<UUTCategory>();
        private UUTCategory _UUTCategorySelectedItem;
        #endregion

        #region Client
        private List<string> _CustomerList;
        private List<string> _InstallLocationList;
        private string _CustomerText;
        #endregion

        #region CycleCal , ReceiveDate , ManufacturingDate
        private List<string> _CycleCalList;
        /// <summary>
        /// Index into CycleCalList: 0 means no filter, 1 keeps rows with IsCycleCal true, and 2
        /// keeps all the other rows.
        /// </summary>
        private int _CycleCalSelectedIndex;
        private List<string> _DateSelectedList;
        /// <summary>
        /// Index into DateSelectedList. SearchUUT reads 1 to 6 as the date field to filter on; 0 or
        /// any other value means no date filter.
        /// </summary>
        private int _DateSelectedIndex;
        private bool _DatePickerEnable;
        /// <summary>
        /// These two flags are only read when DateSelectedIndex is 4. They widen the due-date
        /// window to include overdue rows and rows with no due date.
        /// </summary>
        private bool _IsOverdue;
        private bool _IsNullDueDate;
        private bool _IsDueDate;
        #endregion

        #region Properties
        private string _Name = string.Empty;
        private string _ConsignationNo = string.Empty;
        private string _FactoryNo = string.Empty;
        private string _SampleNo = string.Empty;
        private string _ReserveNoOne = string.Empty;
        private string _ReserveNoTwo = string.Empty;
        private string _Model = string.Empty;
        private string _Operator = string.Empty;
        private string _InstallLocation = string.Empty;
        #endregion

        #region Date
        /// <summary>
        /// Both pickers start at the current time. SearchUUT uses only their date parts, so with no
        /// other change the window covers today.
        /// </summary>
        private DateTime _DatePickerLow = DateTime.Now;
        private DateTime _DatePickerTop = DateTime.Now;
        #endregion

        #region InputRange
        /// <summary>
        /// Kept as raw text. The values are pasted into the range string that SearchUUT compares
        /// against InputSignalString; they are never parsed as numbers.
        /// </summary>
        private string _RangeLow;
        private string _RangeUp;
        private List<Unit> _PressureUnitList;
        private string _UnitSelectedItem;
        #endregion

        #region UUTTypeVisibility
        private bool _UUTTypeVisibility;
        #endregion

        #region Constructor
        public UUTSearchViewModel()
        {
            UUTTypeList = UUTTypeHelper.GetUUTTypes(100);
            // The positions matter: SearchUUT treats index 1 as "yes" and index 2 as "no", and the
            // empty entry at index 0 turns the cycle filter off.
            CycleCalList = new List<string> { string.Empty, 
                                              LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), 
                                              LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };
            // SearchUUT gives indexes 1 to 6 of this list fixed meanings, so its order must match
            // the branches there.
            DateSelectedList = DomainModel.DateTypeHelper.GetDateType();
            PressureUnitList = Unit.GetPressureUnits();
        }
        #endregion

        #region Propertys

        //待測物類型
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList"); }
        }

        public UUTType UUTTypeSelectedItem
        {
            get { return _UUTTypeSelectedItem; }
            set { SetPropertyValue(ref _UUTTypeSelectedItem, value, "UUTTypeSelectedItem"); }
        }

        //待測物型號
        public ObservableCollection<UUTCategory> UUTCategoryList
        {
            get { return _UUTCategoryList; }
            set { SetPropertyValue(ref _UUTCategoryList, value, "UUTCategoryList"); }
        }

        public UUTCategory UUTCategorySelectedItem
        {
            get { return _UUTCategorySelectedItem; }
            set { SetPropertyValue(ref _UUTCategorySelectedItem, value, "UUTCategorySelectedItem"); }
        }

        #region 待測單位
        public List<string> CustomerList
        {
            get { return _CustomerList; }
            set { SetPropertyValue(ref _CustomerList, value, "CustomerList"); }
        }

        public List<string> InstallLocationList
        {
            get { return _InstallLocationList; }
            set { SetPropertyValue(ref _InstallLocationList, value, "InstallLocationList"); }
        }

        public string CustomerText
        {
            get { return _CustomerText; }
            set { SetPropertyValue(ref _CustomerText, value, "CustomerText"); }
        }
        #endregion

        //是否超過送校週期
        #region CycleCal

        public List<string> CycleCalList
        {
            get { return _CycleCalList; }
            set { SetPropertyValue(ref _CycleCalList, value, "CycleCalList"); }
        }
        public int CycleCalSelectedIndex
        {
            get { return _CycleCalSelectedIndex; }
            set { SetPropertyValue(ref _CycleCalSelectedIndex, value, "CycleCalSelectedIndex"); }
        }

        #endregion

        #region Properties
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }

        public string ConsignationNo
        {
            get { return _ConsignationNo; }
            set { SetPropertyValue(ref _ConsignationNo, value, "ConsignationNo"); }
        }

        public string FactoryNo
        {
            get { return _FactoryNo; }
            set { SetPropertyValue(ref _FactoryNo, value, "FactoryNo"); }
        }

        public string SampleNo
        {
            get { return _SampleNo; }
            set { SetPropertyValue(ref _SampleNo, value, "SampleNo"); }
        }

        public string ReserveNoOne
        {
            get { return _ReserveNoOne; }
            set { SetPropertyValue(ref _ReserveNoOne, value, "ReserveNoOne"); }
        }

        public string ReserveNoTwo
        {
            get { return _ReserveNoTwo; }
            set { SetPropertyValue(ref _ReserveNoTwo, value, "ReserveNoTwo"); }
        }

        public string Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, "Model"); }
        }

        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue(ref _Operator, value, "Operator"); }
        }

        public string InstallLocation
        {
            get { return _InstallLocation; }
            set { SetPropertyValue(ref _InstallLocation, value, "InstallLocation"); }
        }
        #endregion

        #region Date
        public List<string> DateSelectedList
        {
            get { return _DateSelectedList; }
            set { SetPropertyValue(ref _DateSelectedList, value, "DateSelectedList"); }
        }

        public int DateSelectedIndex
        {
            get { return _DateSelectedIndex; }
            set
            {
                // Index 0 means "no date filter", so the date pickers are disabled for it. Every
                // other index enables them.
                if (value == 0)
                    DatePickerEnable = false;
                else
                    DatePickerEnable = true;

                // IsDueDate is true only for index 4, the only branch in SearchUUT that reads
                // IsOverdue and IsNullDueDate.
                if (value == 4)
                    IsDueDate = true;
                else
                    IsDueDate = false;

                // The dependent flags are set before the index is stored. Listeners to
                // DatePickerEnable or IsDueDate can therefore still read the old
                // DateSelectedIndex.
                SetPropertyValue(ref _DateSelectedIndex, value, "DateSelectedIndex");
            }
        }

        public bool DatePickerEnable
        {
            get { return _DatePickerEnable; }
            set { SetPropertyValue(ref _DatePickerEnable, value, "DatePickerEnable"); }
        }

        public DateTime DatePickerLow
        {
            get { return _DatePickerLow; }
            set { SetPropertyValue(ref _DatePickerLow, value, "DatePickerLow"); }
        }

        public DateTime DatePickerTop
        {
            get { return _DatePickerTop; }
            set { SetPropertyValue(ref _DatePickerTop, value, "DatePickerTop"); }
        }

        public bool IsOverdue
        {
            get { return _IsOverdue; }
            set { SetPropertyValue(ref _IsOverdue, value, "IsOverdue"); }
        }

        public bool IsNullDueDate
        {
            get { return _IsNullDueDate; }
            set { SetPropertyValue(ref _IsNullDueDate, value, "IsNullDueDate"); }
        }

        public bool IsDueDate
        {
            get { return _IsDueDate; }
            set { SetPropertyValue(ref _IsDueDate, value, "IsDueDate"); }
        }
        #endregion

        #region UUTInputRange
        public string RangeLow
        {
            get { return _RangeLow; }
            set { SetPropertyValue(ref _RangeLow, value, "RangeLow"); }
        }

        public string RangeUp
        {
            get { return _RangeUp; }
            set { SetPropertyValue(ref _RangeUp, value, "RangeUp"); }
        }

        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
        }

        public string UnitSelectedItem
        {
            get { return _UnitSelectedItem; }
            set 
            {
                // Runs after the store, so _UnitSelectedItem already holds the new value when it
                // is tested below.
                SetPropertyValue(ref _UnitSelectedItem, value, "UnitSelectedItem");

                // Clearing the unit also empties both range bounds, and a missing unit already
                // turns the range filter off in SearchUUT. ResetSearchCondition relies on this to
                // clear the range by setting the unit to null.
                if (string.IsNullOrEmpty(_UnitSelectedItem))
                    RangeLow = RangeUp = string.Empty;
            }
        }
        #endregion

        #region UUTTypeVisibility
        public bool UUTTypeVisibility
        {
            get { return _UUTTypeVisibility; }
            set { SetPropertyValue(ref _UUTTypeVisibility, value, "UUTTypeVisibility"); }
        }
        #endregion
        #endregion

        #region Method

        #region OpenSearchFlyoutMethod
        public void OpenSearchFlyoutMethod()
        {
            // The old selection and the old list are captured first because the assignment below
            // replaces UUTCategoryList with new objects. The old instances would otherwise be
            // lost.
            var temp = UUTCategorySelectedItem;
            var tempUUTCategoryList = UUTCategoryList;
            try
            {
                // If the load throws, the exception is handed off and UUTCategoryList keeps its
                // old instance. The loop below then matches the old items against themselves and
                // changes nothing.
                UUTCategoryList = UUTCategoryDAO.GetData();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }

            // Matching is by NewCategoryID because the reloaded items are new objects. For
            // example, if category 7 was selected and checked before the reload, the new item with
            // ID 7 becomes UUTCategorySelectedItem and gets IsCurrentCategoryChecked set to true.
            for (int i = 0; i < UUTCategoryList.Count; i++)
            {
                if (temp != null && UUTCategoryList[i].NewCategoryID == temp.NewCategoryID)
                    UUTCategorySelectedItem = UUTCategoryList[i];

                UUTCategory tempCategory = tempUUTCategoryList.FirstOrDefault(t => t.NewCategoryID == UUTCategoryList[i].NewCategoryID);

                // Only true is copied across. A reloaded item whose ID is absent from the old list
                // keeps whatever flag the data layer gave it.
                if (tempCategory != null && tempCategory.IsCurrentCategoryChecked)
                    UUTCategoryList[i].IsCurrentCategoryChecked = true;
            }

            

            try
            {
                // Customer and install-location lists share one try block. If the customer load
                // throws, the install-location list is not refreshed either.
                CustomerList = CustomerDAO.GetDistinctCustomerNameList();

                // CustomerText is replaced by the exact match from the new list. If the text is
                // not an exact entry, for example a partial name, FirstOrDefault returns null and
                // the customer criterion is cleared.
                if (CustomerList != null && !string.IsNullOrEmpty(CustomerText))
                    CustomerText = CustomerList.FirstOrDefault(t=>t == CustomerText);

                InstallLocationList = UUTDAO.GetDistinctInstallLocationList();

                // Same exact-match rule as for the customer: an install location not found in the
                // refreshed list becomes null.
                if (InstallLocationList != null && !string.IsNullOrEmpty(this.InstallLocation))
                    InstallLocation = InstallLocationList.FirstOrDefault(t => t == InstallLocation);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }
        #endregion

        #region SearchCategoryChanged
        /// <summary>
        /// Flips the checked state of the current category, which FilterByUUTCategory uses later.
        /// With no selection it does nothing.
        /// </summary>
        public void SearchCategoryChanged()
        {
            if (UUTCategorySelectedItem != null)
                UUTCategorySelectedItem.IsCurrentCategoryChecked = !UUTCategorySelectedItem.IsCurrentCategoryChecked;
        }
        #endregion

        #region SearchUUT
        /// <summary>
        /// Each criterion adds a Where clause only when it is set, so unset criteria impose
        /// nothing. No query runs until the final collection is built, and a new collection is
        /// always returned.
        /// </summary>
        public ObservableCollection<UUTView> SearchUUT(ObservableCollection<UUTView> uutList)
        {
            // A null or empty input gives a new empty collection, never null. This also guarantees
            // that DefaultIfEmpty below adds no default element.
            if ((uutList == null || uutList.Count == 0))
                return new ObservableCollection<UUTView>();

            IEnumerable<UUTView> query = uutList.DefaultIfEmpty(); // Sequence could not be null or empty
            IEnumerable<UUTView> uutQuery;

            // The type filter compares IDs exactly. All the text criteria after it are substring
            // matches.
            if (this.UUTTypeSelectedItem != null)
                query = query.Where(t => t.UUTTypeID == UUTTypeSelectedItem.UUTTypeID);

            // Contains does an ordinal, case-sensitive substring test, so "Lab" matches "City Lab"
            // but not "city lab".
            if (!string.IsNullOrEmpty(CustomerText))
                query = query.Where(t => t.CustomerName.Contains(CustomerText));

            // The guard drops rows whose field is null or empty whenever this criterion is set.
            // The same pattern is repeated for each text field below.
            if (!string.IsNullOrEmpty(Name))
                query = query.Where(t => !string.IsNullOrEmpty(t.Name) && t.Name.Contains(Name));

            if (!string.IsNullOrEmpty(Model))
                query = query.Where(t => !string.IsNullOrEmpty(t.Model) && t.Model.Contains(Model));

            if (!string.IsNullOrEmpty(InstallLocation))
                query = query.Where(t => !string.IsNullOrEmpty(t.InstallLocation) && t.InstallLocation.Contains(InstallLocation));

            if (!string.IsNullOrEmpty(FactoryNo))
                query = query.Where(t => !string.IsNullOrEmpty(t.FactoryNo) && t.FactoryNo.Contains(FactoryNo));

            if (!string.IsNullOrEmpty(SampleNo))
                query = query.Where(t => !string.IsNullOrEmpty(t.SampleNo) && t.SampleNo.Contains(SampleNo));

            if (!string.IsNullOrEmpty(ConsignationNo))
                query = query.Where(t => !string.IsNullOrEmpty(t.ConsignationNo) && t.ConsignationNo.Contains(ConsignationNo));

            if (!string.IsNullOrEmpty(ReserveNoOne))
                query = query.Where(t => !string.IsNullOrEmpty(t.ReserveNoOne) && t.ReserveNoOne.Contains(ReserveNoOne));

            if (!string.IsNullOrEmpty(ReserveNoTwo))
                query = query.Where(t => !string.IsNullOrEmpty(t.ReserveNoTwo) && t.ReserveNoTwo.Contains(ReserveNoTwo));

            // range is the bounds in the given order and range1 has them swapped. A user who
            // enters the bounds the other way round still matches.
            string range = string.Empty;
            string range1 = string.Empty;           

            // Only null bounds are excluded, so empty bounds still produce a string. With low "0",
            // up "10" and unit "kPa", range is "(0~10)kPa" and range1 is "(10~0)kPa"; with both
            // bounds empty it is "(~)kPa".
            if (RangeLow != null && RangeUp != null && !string.IsNullOrEmpty(UnitSelectedItem))
            {
                range = string.Format("({0}~{1}){2}", RangeLow, RangeUp, UnitSelectedItem);
                range1 = string.Format("({0}~{1}){2}", RangeUp, RangeLow, UnitSelectedItem);
            }

            // The stored signal string must equal one of the two forms exactly. A value like
            // "(0~10) kPa" with an extra space does not match.
            if (!string.IsNullOrEmpty(range))
                query = query.Where(t => !string.IsNullOrEmpty(t.InputSignalString) && (t.InputSignalString.Equals(range) || t.InputSignalString.Equals(range1)));

            if (!string.IsNullOrEmpty(Operator))
                query = query.Where(t => !string.IsNullOrEmpty(t.Operator) && t.Operator.Contains(Operator));

            // Index 2 uses != true rather than == false, so any row whose IsCycleCal is not true
            // is kept. Index 0 adds no clause.
            if (CycleCalSelectedIndex == 1)
                query = query.Where(t => t.IsCycleCal == true);
            else if (CycleCalSelectedIndex == 2)
                query = query.Where(t => t.IsCycleCal != true);

            // The window is half-open, from the start of the low day up to the start of the day
            // after the top day, so the whole top day is included. If both pickers are on day D at
            // any time of day, rows from D 00:00 up to, but not including, D+1 00:00 match.
            DateTime dateLow = this.DatePickerLow.Date;
            DateTime dateUp = this.DatePickerTop.AddDays(1).Date;

            //填表日期(起~迄)
            if (DateSelectedIndex == 1)
            {
                // Each date branch filters on one field and sorts newest first by that field.
                uutQuery = query.Where(t => t.CreateDate >= dateLow && t.CreateDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.CreateDate);
            }
            //登錄日期(起~迄) 
            else if (DateSelectedIndex == 2)
            {
                uutQuery = query.Where(t => t.UpdateDate >= dateLow && t.UpdateDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.UpdateDate);
            }
            //測前日期(起~迄)
            else if (DateSelectedIndex == 3)
            {
                uutQuery = query.Where(t => t.CalDate >= dateLow && t.CalDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.CalDate);
            }
            //校驗日期(起~迄)
            else if (DateSelectedIndex == 4)
            {
                // dateNow is the start of today, so a due date anywhere before today counts as
                // overdue and a due date later today does not.
                DateTime dateNow = DateTime.Now.Date;
                //Normal
                if (IsOverdue == false && IsNullDueDate == false)
                {
                    // A null due date fails both lifted comparisons, so such rows appear only in
                    // the branches that test DueDate == null.
                    uutQuery = query.Where(t => t.DueDate >= dateLow && t.DueDate < dateUp);
                    uutQuery = uutQuery.OrderByDescending(t => t.DueDate);
                }
                //過期日期
                else if (IsOverdue == true && IsNullDueDate == false)
                {
                    // The overdue test is ORed with the window, so with IsOverdue set a row due
                    // last month is returned even if the window is next week.
                    uutQuery = query.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate < dateNow);
                    uutQuery = uutQuery.OrderByDescending(t => t.DueDate);
                }
                //Null
                else if (IsOverdue == false && IsNullDueDate == true)
                {
                    // Adds rows that have no due date to the rows inside the window. In the
                    // descending sort those null dates come after every real date.
                    uutQuery = query.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate == null);
                    uutQuery = uutQuery.OrderByDescending(t => t.DueDate);
                }
                //Null,過期
                else if (IsOverdue == true && IsNullDueDate == true)
                {
                    // Union of all three conditions: inside the window, due before today, or no
                    // due date.
                    uutQuery = query.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate < dateNow || t.DueDate == null);
                    uutQuery = uutQuery.OrderByDescending(t => t.DueDate);
                }
                else
                    uutQuery = query;
            }
            //收件日期(起~迄)
            else if (DateSelectedIndex == 5)
            {
                // The filter is on ReceiveDate, but the rows are sorted by ManufactureDate.
                uutQuery = query.Where(t => t.ReceiveDate >= dateLow && t.ReceiveDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.ManufactureDate);
            }
            //生產日期(起~迄)
            else if (DateSelectedIndex == 6)
            {
                uutQuery = query.Where(t => t.ManufactureDate >= dateLow && t.ManufactureDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.ManufactureDate);
            }
            else
            {
                // With no date filter chosen, all rows that passed the other criteria come back
                // sorted newest first by UpdateDate.
                uutQuery = query.OrderByDescending(t => t.UpdateDate);
            }

            // The deferred query runs here, so each criterion property is read while the
            // collection is built.
            return new ObservableCollection<UUTView>(uutQuery);
        }
        #endregion

        #region Filter By UUT Category
        /// <summary>
        /// 根據待測物類型過濾資料
        /// </summary>
        /// <param name="uutList">待測物List</param>
        /// <returns></returns>
        public ObservableCollection<UUTView> FilterByUUTCategory(ObservableCollection<UUTView> uutList)
        {
            // Set as soon as any category is checked. This lets "nothing checked" return the input
            // unchanged rather than an empty result.
            bool isTreeViewChecked = false;

            IEnumerable<UUTView> queryForCategory = null;

            // Each checked category adds its own rows through Union. Union also drops duplicates,
            // so a row is never listed twice.
            foreach (var category in UUTCategoryList)
            {
                if (category != null && category.IsCurrentCategoryChecked)
                {
                    isTreeViewChecked = true;
                    if (queryForCategory == null)
                        queryForCategory = uutList.Where(t => t.NewCategoryID == category.NewCategoryID);
                    else
                        queryForCategory = queryForCategory.Union(uutList.Where(t => t.NewCategoryID == category.NewCategoryID));
                }
            }
            // With no category checked, the same uutList instance is returned, not a copy. Callers
            // that change the result then change the input as well.
            if (!isTreeViewChecked) return uutList; 
            // The unions are deferred and run only here, when the new collection is filled. The
            // checked categories keep the order of UUTCategoryList.
            return queryForCategory != null ? new ObservableCollection<UUTView>(queryForCategory) : new ObservableCollection<UUTView>(); 
        }
        #endregion

        #region 手動編製
        /// <summary>
        /// Same criteria, date branches and ordering as the UUTView overload. The one difference is
        /// that the range must match in the given bound order only: "(10~0)kPa" does not match
        /// input low "0" and up "10".
        /// </summary>
        public ObservableCollection<UUTScheduleDetailDataView> SearchUUT(ObservableCollection<UUTScheduleDetailDataView> uutScheduleDetailDataViewList)
        {
            if ((uutScheduleDetailDataViewList == null || uutScheduleDetailDataViewList.Count == 0))
                return new ObservableCollection<UUTScheduleDetailDataView>();

            // The empty and null cases are handled just above, so DefaultIfEmpty cannot add a
            // default row here.
            IEnumerable<UUTScheduleDetailDataView> query = uutScheduleDetailDataViewList.DefaultIfEmpty(); // Sequence could not be null or empty
            IEnumerable<UUTScheduleDetailDataView> uutQuery;

            if (this.UUTTypeSelectedItem != null)
                query = query.Where(t => t.UUTTypeID == UUTTypeSelectedItem.UUTTypeID);

            if (!string.IsNullOrEmpty(CustomerText))
                query = query.Where(t => t.CustomerName.Contains(CustomerText));

            if (!string.IsNullOrEmpty(Name))
                query = query.Where(t => !string.IsNullOrEmpty(t.Name) && t.Name.Contains(Name));

            if (!string.IsNullOrEmpty(Model))
                query = query.Where(t => !string.IsNullOrEmpty(t.Model) && t.Model.Contains(Model));

            if (!string.IsNullOrEmpty(InstallLocation))
                query = query.Where(t => !string.IsNullOrEmpty(t.InstallLocation) && t.InstallLocation.Contains(InstallLocation));

            if (!string.IsNullOrEmpty(FactoryNo))
                query = query.Where(t => !string.IsNullOrEmpty(t.FactoryNo) && t.FactoryNo.Contains(FactoryNo));

            if (!string.IsNullOrEmpty(SampleNo))
                query = query.Where(t => !string.IsNullOrEmpty(t.SampleNo) && t.SampleNo.Contains(SampleNo));

            if (!string.IsNullOrEmpty(ConsignationNo))
                query = query.Where(t => !string.IsNullOrEmpty(t.ConsignationNo) && t.ConsignationNo.Contains(ConsignationNo));

            if (!string.IsNullOrEmpty(ReserveNoOne))
                query = query.Where(t => !string.IsNullOrEmpty(t.ReserveNoOne) && t.ReserveNoOne.Contains(ReserveNoOne));

            if (!string.IsNullOrEmpty(ReserveNoTwo))
                query = query.Where(t => !string.IsNullOrEmpty(t.ReserveNoTwo) && t.ReserveNoTwo.Contains(ReserveNoTwo));

            string range = string.Empty;

            if (RangeLow != null && RangeUp != null && !string.IsNullOrEmpty(UnitSelectedItem))
            {
                // No swapped form is built, so only RangeLow~RangeUp in that order can match.
                range = string.Format("({0}~{1}){2}", RangeLow, RangeUp, UnitSelectedItem);
            }

            if (!string.IsNullOrEmpty(range))
                query = query.Where(t => !string.IsNullOrEmpty(t.InputSignalString) && t.InputSignalString.Equals(range));

            if (!string.IsNullOrEmpty(Operator))
                query = query.Where(t => !string.IsNullOrEmpty(t.Operator) && t.Operator.Contains(Operator));

            if (CycleCalSelectedIndex == 1)
                query = query.Where(t => t.IsCycleCal == true);
            else if (CycleCalSelectedIndex == 2)
                query = query.Where(t => t.IsCycleCal != true);

            // Same half-open window as the other overload: the whole top day is included and the
            // day after it is not.
            DateTime dateLow = this.DatePickerLow.Date;
            DateTime dateUp = this.DatePickerTop.AddDays(1).Date;

            //填表日期(起~迄)
            if (DateSelectedIndex == 1)
            {
                uutQuery = query.Where(t => t.CreateDate >= dateLow && t.CreateDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.CreateDate);
            }
            //登錄日期(起~迄) 
            else if (DateSelectedIndex == 2)
            {
                uutQuery = query.Where(t => t.UpdateDate >= dateLow && t.UpdateDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.UpdateDate);
            }
            //測前日期(起~迄)
            else if (DateSelectedIndex == 3)
            {
                uutQuery = query.Where(t => t.CalDate >= dateLow && t.CalDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.CalDate);
            }
            //校驗日期(起~迄)
            else if (DateSelectedIndex == 4)
            {
                // Only dates strictly before the start of today count as overdue.
                DateTime dateNow = DateTime.Now.Date;
                //Normal
                if (IsOverdue == false && IsNullDueDate == false)
                {
                    uutQuery = query.Where(t => t.DueDate >= dateLow && t.DueDate < dateUp);
                    uutQuery = uutQuery.OrderByDescending(t => t.DueDate);
                }
                //過期日期
                else if (IsOverdue == true && IsNullDueDate == false)
                {
                    uutQuery = query.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate < dateNow);
                    uutQuery = uutQuery.OrderByDescending(t => t.DueDate);
                }
                //Null
                else if (IsOverdue == false && IsNullDueDate == true)
                {
                    uutQuery = query.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate == null);
                    uutQuery = uutQuery.OrderByDescending(t => t.DueDate);
                }
                //Null,過期
                else if (IsOverdue == true && IsNullDueDate == true)
                {
                    uutQuery = query.Where(t => (t.DueDate >= dateLow && t.DueDate < dateUp) || t.DueDate < dateNow || t.DueDate == null);
                    uutQuery = uutQuery.OrderByDescending(t => t.DueDate);
                }
                else
                    uutQuery = query;
            }
            //收件日期(起~迄)
            else if (DateSelectedIndex == 5)
            {
                // Filters on ReceiveDate and sorts by ManufactureDate.
                uutQuery = query.Where(t => t.ReceiveDate >= dateLow && t.ReceiveDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.ManufactureDate);
            }
            //生產日期(起~迄)
            else if (DateSelectedIndex == 6)
            {
                uutQuery = query.Where(t => t.ManufactureDate >= dateLow && t.ManufactureDate < dateUp);
                uutQuery = uutQuery.OrderByDescending(t => t.ManufactureDate);
            }
            else
            {
                // Index 0 or any index outside 1 to 6 skips the date filter and sorts by
                // UpdateDate alone.
                uutQuery = query.OrderByDescending(t => t.UpdateDate);
            }

            return new ObservableCollection<UUTScheduleDetailDataView>(uutQuery);
        }

        /// <summary>
        /// Same category rule for schedule rows: the union of each checked category's rows, or the
        /// unchanged input instance when nothing is checked.
        /// </summary>
        public ObservableCollection<UUTScheduleDetailDataView> FilterByUUTCategory(ObservableCollection<UUTScheduleDetailDataView> uutList)
        {
            bool isTreeViewChecked = false;

            IEnumerable<UUTScheduleDetailDataView> queryForCategory = null;

            foreach (var category in UUTCategoryList)
            {
                if (category != null && category.IsCurrentCategoryChecked)
                {
                    isTreeViewChecked = true;
                    if (queryForCategory == null)
                        queryForCategory = uutList.Where(t => t.NewCategoryID == category.NewCategoryID);
                    else
                        queryForCategory = queryForCategory.Union(uutList.Where(t => t.NewCategoryID == category.NewCategoryID));
                }
            }
            // This returns the caller's own collection, not a new one.
            if (!isTreeViewChecked) return uutList;
            return queryForCategory != null ? new ObservableCollection<UUTScheduleDetailDataView>(queryForCategory) : new ObservableCollection<UUTScheduleDetailDataView>();
        }
        #endregion

        #region ResetSearchCondition
        /// <summary>
        /// Restores every criterion SearchUUT reads. Several of the assignments also fire the side
        /// effects in their setters.
        /// </summary>
        public void ResetSearchCondition()
        {
            UUTTypeSelectedItem = null;
            UUTCategorySelectedItem = null;

            // Checked flags live on the category items, so they have to be cleared one by one.
            // Clearing only the selection would leave FilterByUUTCategory still filtering.
            for (int i = 0; i < UUTCategoryList.Count; i++)
            {
                UUTCategoryList[i].IsCurrentCategoryChecked = false;
            }

            CustomerText = string.Empty;
            InstallLocation = string.Empty;
            CycleCalSelectedIndex = 0;
            // Going through the setter also disables the date pickers and clears IsDueDate.
            DateSelectedIndex = 0;
            // Both pickers are set back to the current time, which gives the same one-day window
            // they start with.
            DatePickerLow = DatePickerTop = DateTime.Now;

            IsOverdue = false;
            IsNullDueDate = false;
            Name = ConsignationNo = FactoryNo = SampleNo = ReserveNoOne = ReserveNoTwo = Model = Operator = string.Empty;
            // Going through the setter also sets RangeLow and RangeUp to empty, so the range
            // criterion is cleared without setting those properties here.
            UnitSelectedItem = null;
        }
        #endregion

        #endregion
    }
}
