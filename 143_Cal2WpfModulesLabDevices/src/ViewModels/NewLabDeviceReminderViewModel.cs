/*
 * Edits a reminder: four due-date filters, plus optional advanced filters on device type,
 * reference category and manufacturer, saved through ReminderDAO. The constructor fills defaults
 * for a new reminder and loads lookup lists. Initial then builds selectable wrapper lists and,
 * when the reminder already has an advanced condition, restores its choices. While editing,
 * JudgeOneSelected turns a filter back on when unchecking it would leave none active, and
 * OKCommand is enabled by IsValid. Save stamps dates and the login user, turns the advanced
 * selections into a ReminderRefDevAdvQueryCondition via SaveAdvCondition, and closes the dialog
 * with the DAO result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    public class NewLabDeviceReminderViewModel : ViewModel
    {
        private string EditName = string.Empty;
        private string _title;
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand JudgeOneSelectedCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand SelectedDevTypeCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SelectedDevCategoryCommand { get; private set; }

        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, () => Title); }
        }

        /// <summary>
        /// Evaluated whenever OKCommand's can-execute is queried. Because IsValid also sets
        /// IsNecessary, each query can update that flag.
        /// </summary>
        private bool CanSave
        {
            get
            {
                return IsValid();
            }
        }
        /// <summary>
        /// Set by IsValid to true when the due-date filter is on but DueDateSpan is missing or not
        /// positive.
        /// </summary>
        private bool _IsNecessary;
        public bool IsNecessary
        {
            get { return _IsNecessary; }
            set { SetPropertyValue(ref _IsNecessary, value, () => IsNecessary); }
        }

        public NewLabDeviceReminderViewModel(Cal2.DomainModel.Reminder reminder)
        {
            // A null argument is replaced with a fresh Reminder, so every later step can
            // dereference it.
            if (reminder == null) reminder = new DomainModel.Reminder();
            OKCommand = new DelegateCommand(Save, () => CanSave);
            // One handler serves every filter checkbox; the string parameter names which one
            // changed.
            JudgeOneSelectedCommand = new DelegateCommand<string>(JudgeOneSelected);     
            SelectedDevTypeCommand = new Cal2.Windows.Mvvm.DelegateCommand(SelectRefDevType);
            SelectedDevCategoryCommand = new Cal2.Windows.Mvvm.DelegateCommand(SelectRefCategory);
            Reminder = reminder;
            EditName = Reminder.Name;
            ReminderDateTypeList = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetReminderData();
            LabDeviceCategoryList = Cal2.DataAccess.DataClass.ReferenceCategoryDAO.GetData();
            // New reminders start with only the due-date filter on, open and cyclic, with a span
            // of 30 in the first listed date type.
            if (Reminder.IsNew)
            {
                Reminder.IsDueDateOpen = true;
                Reminder.IsOverdueOpen
                    = Reminder.IsNullDueDateOpen
                    = Reminder.IsCycleCalOpen
                    = false;
                Reminder.IsOpen = true;          
                Reminder.IsCycleCal = true;
                Reminder.DueDateSpan = 30;
                if (ReminderDateTypeList != null && ReminderDateTypeList.Count > 0)
                    Reminder.DueDateTypeObject = ReminderDateTypeList[0];
            }
            // Must run after Reminder is assigned, since it restores selections from
            // Reminder.AdvancedQueryConditionObj.
            Initial();
        }
        /// <summary>
        /// Called when a filter checkbox changes; if the change would leave no filter active, the
        /// named one is set back on. Example: only due-date is on and no advanced group is valid.
        /// Unchecking it sends "1"; the other three basic flags are false and the advanced check
        /// fails, so IsDueDateOpenUI returns to true.
        /// </summary>
        private void JudgeOneSelected(string commandParameter)
        {
            try
            {
                // "1" to "4" are the basic filters. Each one counts the other three basic UI flags
                // and any valid advanced group as keeping the reminder non-empty.
                if (commandParameter == "1")
                {
                    if(!Reminder.IsOverdueOpenUI && !Reminder.IsNullDueDateOpenUI && !Reminder.IsCycleCalOpenUI &&!IsAdvQueryConditionValid())
                    {
                        Reminder.IsDueDateOpenUI = true;
                    }
                }
                if (commandParameter == "2")
                {
                    if (!Reminder.IsDueDateOpenUI && !Reminder.IsNullDueDateOpenUI && !Reminder.IsCycleCalOpenUI && !IsAdvQueryConditionValid())
                    {
                        Reminder.IsOverdueOpenUI = true;
                    }
                }
                if (commandParameter == "3")
                {
                    if (!Reminder.IsOverdueOpenUI && !Reminder.IsDueDateOpenUI && !Reminder.IsCycleCalOpenUI && !IsAdvQueryConditionValid())
                    {
                        Reminder.IsNullDueDateOpenUI = true;
                    }
                }
                if (commandParameter == "4")
                {
                    if (!Reminder.IsOverdueOpenUI && !Reminder.IsDueDateOpenUI && !Reminder.IsNullDueDateOpenUI && !IsAdvQueryConditionValid())
                    {
                        Reminder.IsCycleCalOpenUI = true;
                    }
                }

                // For the advanced groups, any basic filter counts, and so do the open flags of
                // the other two groups, whether or not they have items selected.
                if (commandParameter == "chkDevtype" && !IsCommonQueryConditionValid() && !IsOpenRefDevCategories && !IsOpenManufacture)
                {
                    IsOpenRefDevType = true;
                }
                if (commandParameter == "chkDevcategory" && !IsCommonQueryConditionValid() && !IsOpenRefDevType && !IsOpenManufacture)
                {
                    IsOpenRefDevCategories = true;
                }
                if (commandParameter == "chkManufacture" && !IsCommonQueryConditionValid() && !IsOpenRefDevType && !IsOpenRefDevCategories)
                {
                    IsOpenManufacture = true;
                }
                Application.DoEvents();
                
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// True when any of the four basic UI filter flags is on.
        /// </summary>
        private bool IsCommonQueryConditionValid()
        { 
            if(Reminder.IsDueDateOpenUI||Reminder.IsOverdueOpenUI||Reminder.IsNullDueDateOpenUI||Reminder.IsCycleCalOpenUI)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// New reminders get a creation time and IsUUT false. The advanced condition is rebuilt
        /// before the DAO call, so the stored reminder carries the current selections.
        /// </summary>
        private void Save()
        {
            try
            {
                if (Reminder.IsNew)
                {
                    Reminder.CreateDate = DateTime.Now;
                    Reminder.IsUUT = false;
                }

                SaveAdvCondition();

                Reminder.UpdateDate = DateTime.Now;
                // The operator is the login user of the running application, which must implement
                // IApp.
                Cal2.Wpf.ModuleBase.IApp iApp = System.Windows.Application.Current as Wpf.ModuleBase.IApp;
                Reminder.Operator = iApp.LoginUser;

                bool b = Cal2.DataAccess.DataClass.ReminderDAO.Save(Reminder);
                // The DAO result becomes the dialog result. An exception skips closing and is
                // handed to ExceptionHelper.
                RaiseCloseRequest(b);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public Reminder Reminder
        {
            get { return _Reminder; }
            set { SetPropertyValue(ref _Reminder, value, () => Reminder); }
        }
        private Reminder _Reminder;
        #region Advance Query
        /// <summary>
        /// Wraps each available device type and reference category in a selectable item and builds
        /// the manufacturer list. It then either preselects first entries (no saved condition) or
        /// restores the saved ones. Preselected type and category are marked selected while their
        /// groups stay closed, so they count toward IsAdvQueryConditionValid only once a group is
        /// opened.
        /// </summary>
        private void Initial()
        {
        
            NowRefDevTypeList = new System.Collections.ObjectModel.ObservableCollection<AdvRefQueryDevType>();
            var list = DeviceType.GetAvailableTypes();
            if (list != null && list.Count > 0)
            {
                foreach (DeviceType devtype in list)
                {
                    AdvRefQueryDevType advrefdevtype = new AdvRefQueryDevType();
                    advrefdevtype.NowRefDevType = devtype;
                    NowRefDevTypeList.Add(advrefdevtype);
                }
            }
            NowRefDevCategoryList = new System.Collections.ObjectModel.ObservableCollection<AdvRefQueryCategory>();   
            ReferenceCategoryDAO.GetData();
            List<ReferenceCategory> listCategories = new List<ReferenceCategory>();
            listCategories = ReferenceCategoryDAO.GetData().ToList<ReferenceCategory>();
            if (listCategories != null && listCategories.Count > 0)
            {
                foreach (ReferenceCategory category in listCategories)
                {
                    AdvRefQueryCategory advrefcategory = new AdvRefQueryCategory();
                    advrefcategory.NowRefCategory = category;
                    NowRefDevCategoryList.Add(advrefcategory);
                }
            }
  
            System.Collections.ObjectModel.ObservableCollection<string> listManufacturers;
            listManufacturers = new System.Collections.ObjectModel.ObservableCollection<string>();
            // The DAO fills the list through the out parameter. GetmyDesignedList then adds a
            // leading empty entry and drops duplicates and nulls.
            LabDeviceDAO.GetLabDevManufacturerNameList(out listManufacturers);
            NowRefDevManufactureList = GetmyDesignedList(listManufacturers);


            // With no saved condition, defaults apply; the default manufacturer is the leading
            // empty string.
            if (Reminder.AdvancedQueryConditionObj == null)
            {
                if (NowRefDevTypeList.Count > 0)
                {
                    NowSelectRefDevType = NowRefDevTypeList[0];
                    NowRefDevTypeList[0].IsSelected = true;
                }
                if (NowRefDevCategoryList.Count > 0)
                {
                    NowSelecRefDevCategory = NowRefDevCategoryList[0];
                    NowRefDevCategoryList[0].IsSelected = true;
                }
                if (NowRefDevManufactureList.Count > 0)
                {
                    NowSelectManufacture = NowRefDevManufactureList[0];
                }
                return;
            }

            // Read as ReminderRefDevAdvQueryCondition, the type SaveAdvCondition writes.
            ReminderRefDevAdvQueryCondition condition = Reminder.AdvancedQueryConditionObj as ReminderRefDevAdvQueryCondition;

            if (condition.IsRefDevTypeOpen)
            {
                IsOpenRefDevType = true;
                int devtypeid;
                // Type IDs are stored as strings. Each is parsed and matched to the first wrapper
                // with that ID; strings that fail to parse or match nothing are skipped. Saved
                // ["3","x"] selects the type with ID 3 and ignores "x".
                foreach (string id in condition.SelectedRefDevTypes)
                {
                    if (int.TryParse(id, out devtypeid))
                    {
                        foreach (AdvRefQueryDevType reftype in NowRefDevTypeList)
                        {
                            if (reftype.NowRefDevType.ID == devtypeid)
                            {
                                reftype.IsSelected = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (condition.IsCategoriesOpen)
            {
                IsOpenRefDevCategories = true;
                // Categories match on the NewCategoryID string, the same value SaveAdvCondition
                // stores.
                foreach (string category in condition.SelectedCategories)
                {
                    foreach (AdvRefQueryCategory refcategory in NowRefDevCategoryList)
                    {
                        if (refcategory.NowRefCategory.NewCategoryID == category)
                        {
                            refcategory.IsSelected = true;
                            break;
                        }
                    }
                }
            }
            if (condition.IsManufactureOpen)
            {
                IsOpenManufacture = true;

                // Assigned as saved, without checking that the name is in
                // NowRefDevManufactureList.
                NowSelectManufacture = condition.SelectedManufacture;
            }
            
        }
        /// <summary>
        /// Bound to SelectedDevTypeCommand: flips the selection of the currently highlighted type.
        /// </summary>
        private void SelectRefDevType()
        {
            if (NowSelectRefDevType != null)
            {
                NowSelectRefDevType.IsSelected = !NowSelectRefDevType.IsSelected;
            }

        }
        /// <summary>
        /// Same toggle for the highlighted category.
        /// </summary>
        private void SelectRefCategory()
        {
            if (NowSelecRefDevCategory != null)
            {
                NowSelecRefDevCategory.IsSelected = !NowSelecRefDevCategory.IsSelected;
            }
        }
        /// <summary>
        /// Returns a new list that starts with an empty entry, followed by each non-null input
        /// value once, in input order. ["A", null, "A", "", "B"] gives ["", "A", "B"], since the
        /// input empty string duplicates the leading one. A null or empty input yields just [""].
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> GetmyDesignedList(System.Collections.ObjectModel.ObservableCollection<string> list)
        {
            System.Collections.ObjectModel.ObservableCollection<string> collections = new System.Collections.ObjectModel.ObservableCollection<string>();
            collections.Add(string.Empty);
            if (list != null && list.Count > 0)
            {
                foreach (string item in list)
                {
                    if (!collections.Contains(item) && item != null)
                    {
                        collections.Add(item);
                    }
                }
               
            }

            return collections;
        }

        public List<CalibrationIntervalDateType> ReminderDateTypeList
        {
            get { return _ReminderDateTypeList; }
            set { SetPropertyValue(ref _ReminderDateTypeList, value, () => ReminderDateTypeList); }
        }
        public System.Collections.ObjectModel.ObservableCollection<ReferenceCategory> LabDeviceCategoryList
        {
            get { return _LabDeviceCategoryList; }
            set { SetPropertyValue(ref _LabDeviceCategoryList, value, () => LabDeviceCategoryList); }
        }
        public ReferenceCategory LabDeviceCategorySelectedItem
        {
            get { return _LabDeviceCategorySelectedItem; }
            set { SetPropertyValue(ref _LabDeviceCategorySelectedItem, value, () => LabDeviceCategorySelectedItem); }
        }
        public bool IsOpenRefDevType
        {
            get { return _IsOpenRefDevType; }
            set { SetPropertyValue(ref _IsOpenRefDevType, value, () => IsOpenRefDevType); }
        }
        public System.Collections.ObjectModel.ObservableCollection<AdvRefQueryDevType> NowRefDevTypeList
        {
            get { return _NowRefDevTypeList; }
            set { SetPropertyValue(ref _NowRefDevTypeList, value, () => NowRefDevTypeList); }
        }
        public AdvRefQueryDevType NowSelectRefDevType
        {
            get { return _NowSelectRefDevType; }
            set { SetPropertyValue(ref _NowSelectRefDevType, value, () => NowSelectRefDevType); }
        }
        public bool IsOpenRefDevCategories
        {
            get { return _IsOpenRefDevCategories; }
            set { SetPropertyValue(ref _IsOpenRefDevCategories, value, () => IsOpenRefDevCategories); }
        }
        public System.Collections.ObjectModel.ObservableCollection<AdvRefQueryCategory> NowRefDevCategoryList
        {
            get { return _NowRefDevCategoryList; }
            set { SetPropertyValue(ref _NowRefDevCategoryList, value, () => NowRefDevCategoryList); }
        }
        public AdvRefQueryCategory NowSelecRefDevCategory
        {
            get { return _NowSelectRefDevCategory; }
            set { SetPropertyValue(ref _NowSelectRefDevCategory, value, () => NowSelecRefDevCategory); }
        }
        public bool IsOpenManufacture
        {
            get { return _IsOpenManufacture; }
            set { SetPropertyValue(ref _IsOpenManufacture, value, () => IsOpenManufacture); }
        }
        public System.Collections.ObjectModel.ObservableCollection<string> NowRefDevManufactureList
        {
            get { return _NowRefDevManufactureList; }
            set { SetPropertyValue(ref _NowRefDevManufactureList, value, () => NowRefDevManufactureList); }
        }
        public string NowSelectManufacture
        {
            get { return _NowSelectManufacture; }
            set { SetPropertyValue(ref _NowSelectManufacture, value, () => NowSelectManufacture); }
        }
        #endregion

        #region private field
        private List<CalibrationIntervalDateType> _ReminderDateTypeList;
        private System.Collections.ObjectModel.ObservableCollection<ReferenceCategory> _LabDeviceCategoryList = new System.Collections.ObjectModel.ObservableCollection<ReferenceCategory>();
        private ReferenceCategory _LabDeviceCategorySelectedItem;
        private bool _IsOpenRefDevType;
        private System.Collections.ObjectModel.ObservableCollection<AdvRefQueryDevType> _NowRefDevTypeList;
        private AdvRefQueryDevType _NowSelectRefDevType;
        private bool _IsOpenRefDevCategories;
        private System.Collections.ObjectModel.ObservableCollection<AdvRefQueryCategory> _NowRefDevCategoryList;
        private AdvRefQueryCategory _NowSelectRefDevCategory;
        private bool _IsOpenManufacture;
        private System.Collections.ObjectModel.ObservableCollection<string> _NowRefDevManufactureList;
        private string _NowSelectManufacture;
        #endregion
        /// <summary>
        /// True when at least one device type is selected, whether or not the type group is open.
        /// </summary>
        private bool IsOpenRefDevTypeValid()
        {
            bool isvalid = false;
            if (NowRefDevTypeList != null && NowRefDevTypeList.Count > 0)
            {
                for (int i = 0; i < NowRefDevTypeList.Count; i++)
                {
                    if (!NowRefDevTypeList[i].IsSelected)
                    {
                        continue;
                    }
                    else
                    {
                        isvalid = true;
                        break;
                    }
                }
            }
            return isvalid ;
        }
        /// <summary>
        /// Same test as IsOpenRefDevTypeValid, applied to categories.
        /// </summary>
        private bool IsOpenRefCategoriesValid()
        {
            bool isvalid = false;
            if (NowRefDevCategoryList != null && NowRefDevCategoryList.Count > 0)
            {
                for (int i = 0; i < NowRefDevCategoryList.Count; i++)
                {
                    if (!NowRefDevCategoryList[i].IsSelected)
                    {
                        continue;
                    }
                    else
                    {
                        isvalid = true;
                        break;
                    }
                }
            }
            return isvalid;
        }
        /// <summary>
        /// Builds a fresh condition from the open groups, or stores null when none is valid. A type
        /// or category group is included only when it is open with at least one item selected. The
        /// manufacturer group is included whenever it is open, even with the empty entry chosen.
        /// Example: types open with IDs 2 and 5 selected, categories open with none selected,
        /// manufacturer closed gives IsRefDevTypeOpen with ["2","5"], and categories stay off.
        /// </summary>
        private void SaveAdvCondition()
        {
            if (IsAdvQueryConditionValid())
            {
                ReminderRefDevAdvQueryCondition condition = new ReminderRefDevAdvQueryCondition();
                if (IsOpenRefDevType && IsOpenRefDevTypeValid())
                {
                    condition.IsRefDevTypeOpen = true;
                    if (NowRefDevTypeList != null && NowRefDevTypeList.Count > 0)
                    {
                        condition.SelectedRefDevTypes = new List<string>();
                        foreach (AdvRefQueryDevType type in NowRefDevTypeList)
                        {
                            if (type.IsSelected)
                            {
                                condition.SelectedRefDevTypes.Add(type.NowRefDevType.ID.ToString());
                            }
                        }
                    }
                }
                if (IsOpenRefDevCategories && IsOpenRefCategoriesValid())
                {
                    condition.IsCategoriesOpen = true;
                    if (NowRefDevCategoryList != null && NowRefDevCategoryList.Count > 0)
                    {
                        condition.SelectedCategories = new List<string>();
                        foreach (AdvRefQueryCategory category in NowRefDevCategoryList)
                        {
                            if (category.IsSelected)
                            {
                                condition.SelectedCategories.Add(category.NowRefCategory.NewCategoryID);
                            }
                        }

                    }
                }
                if (IsOpenManufacture)
                {
                    condition.IsManufactureOpen = true;
                    if (NowSelectManufacture != null)
                    {
                        condition.SelectedManufacture = NowSelectManufacture;
                    }
                }
                Reminder.AdvancedQueryConditionObj = condition;
            }
            else Reminder.AdvancedQueryConditionObj = null;
        }
        /// <summary>
        /// An advanced filter counts when the type or category group is open with a selection, or
        /// when the manufacturer group is open.
        /// </summary>
        private bool IsAdvQueryConditionValid()
        {
            if ((IsOpenRefDevType && IsOpenRefDevTypeValid()) || (IsOpenRefDevCategories && IsOpenRefCategoriesValid()) || IsOpenManufacture)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// A name is required, and at least one basic or advanced filter must be on. An active
        /// due-date filter also needs DueDateSpan above zero. It reads the stored nullable flags,
        /// with null as off, not the UI flags that JudgeOneSelected checks. Example: name set,
        /// due-date on, span 0 sets IsNecessary to true and returns false. When the due-date filter
        /// is off, IsNecessary is cleared.
        /// </summary>
        internal bool IsValid()
        {
            if (string.IsNullOrEmpty(Reminder.Name))
                return false;
            else
                if (!(Reminder.IsDueDateOpen??false) && !(Reminder.IsOverdueOpen??false) && !(Reminder.IsNullDueDateOpen??false) && (!(Reminder.IsCycleCalOpen??false))&&!IsAdvQueryConditionValid()) 
                {
                    return false;
                }
                else if ((Reminder.IsDueDateOpen ?? false))
                {
                    if (Reminder.DueDateSpan == null || !(Reminder.DueDateSpan.Value > 0))
                    {
                        IsNecessary = true;
                        return false;
                    }
                }
                else IsNecessary = false;
                return true;
        }
    }
}
