/*
 * Backs the basic-information page of the UUT wizard. The constructor loads classifications and
 * categories and picks the category to select; for a new UUT it also settles the classification
 * and type, fetches serial-number rules and sets the receive date. GetSerialNumberNewMethod fills
 * the UUT's six serial-number slots and the checkbox visibilities bound to them.
 * SelectedIndexChange reruns it after a type change, clearing typed numbers first. IsValid flags
 * missing input and copies the chosen category onto the UUT only when every check passes.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Proxies;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;

    /// <summary>
    /// The UUT being edited comes from the base class through base(uut), and every setter here goes
    /// through SetPropertyValue with a lambda naming the property.
    /// </summary>
    public class BaseUUTInfoPageViewModel : UUTInfoViewModelBase
    {
        #region Properties

        private bool _IsEnable;
        /// <summary>
        /// Starts false and becomes true in the constructor only for a new UUT that lacks a class
        /// or type ID and was not opened from a test program.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                SetPropertyValue(ref _IsEnable, value, () => IsEnable);
            }
        }

        /// <summary>
        /// Gets the UUT classification list.
        /// </summary>
        /// <value>The UUT classification list.</value>
        private List<UUTClassification> _UUTClassificationList = new List<UUTClassification>();
        public List<UUTClassification> UUTClassificationList
        {
            get
            {
                return _UUTClassificationList;
            }
            set
            {
                SetPropertyValue(ref _UUTClassificationList, value, () => UUTClassificationList);
            }
        }

        /// <summary>
        /// Gets the category list.
        /// </summary>
        /// <value>The category list.</value>
        private ObservableCollection<UUTCategory> _UUTCategoryList = new ObservableCollection<UUTCategory>();
        public ObservableCollection<UUTCategory> UUTCategoryList
        {
            get
            {
                return _UUTCategoryList;
            }
            set
            {
                SetPropertyValue(ref _UUTCategoryList, value, () => UUTCategoryList);
            }
        }

        /// <summary>
        /// Visible when the current classification and type yield a factory-number rule, otherwise
        /// Hidden, which keeps the checkbox's layout space; set by GetSerialNumberNewMethod, as are
        /// the four visibilities below.
        /// </summary>
        private Visibility _IsFactoryNoCheckBoxVisibility;
        public Visibility IsFactoryNoCheckBoxVisibility
        {
            get
            {
                return _IsFactoryNoCheckBoxVisibility;
            }
            set
            {
                SetPropertyValue(ref _IsFactoryNoCheckBoxVisibility, value, () => IsFactoryNoCheckBoxVisibility);
            }
        }

        private Visibility _IsSampleNoCheckBoxVisibility;
        public Visibility IsSampleNoCheckBoxVisibility
        {
            get
            {
                return _IsSampleNoCheckBoxVisibility;
            }
            set
            {
                SetPropertyValue(ref _IsSampleNoCheckBoxVisibility, value, () => IsSampleNoCheckBoxVisibility);
            }
        }

        private Visibility _IsConsignationNoCheckBoxVisibility;
        public Visibility IsConsignationNoCheckBoxVisibility
        {
            get
            {
                return _IsConsignationNoCheckBoxVisibility;
            }
            set
            {
                SetPropertyValue(ref _IsConsignationNoCheckBoxVisibility, value, () => IsConsignationNoCheckBoxVisibility);
            }
        }

        private Visibility _IsReserveNoOneCheckBoxVisibility;
        public Visibility IsReserveNoOneCheckBoxVisibility
        {
            get
            {
                return _IsReserveNoOneCheckBoxVisibility;
            }
            set
            {
                SetPropertyValue(ref _IsReserveNoOneCheckBoxVisibility, value, () => IsReserveNoOneCheckBoxVisibility);
            }
        }

        private Visibility _IsReserveNoTwoCheckBoxVisibility;
        public Visibility IsReserveNoTwoCheckBoxVisibility
        {
            get
            {
                return _IsReserveNoTwoCheckBoxVisibility;
            }
            set
            {
                SetPropertyValue(ref _IsReserveNoTwoCheckBoxVisibility, value, () => IsReserveNoTwoCheckBoxVisibility);
            }
        }

        private Visibility _IsFactoryNoUse;
        public Visibility IsFactoryNoUse
        {
            get
            {
                return _IsFactoryNoUse;
            }
            set
            {
                SetPropertyValue(ref _IsFactoryNoUse, value, () => IsFactoryNoUse);
            }
        }

        private Visibility _IsSampleNoUse;
        public Visibility IsSampleNoUse
        {
            get
            {
                return _IsSampleNoUse;
            }
            set
            {
                SetPropertyValue(ref _IsSampleNoUse, value, () => IsSampleNoUse);
            }
        }

        private Visibility _IsConsignationNoUse;
        public Visibility IsConsignationNoUse
        {
            get
            {
                return _IsConsignationNoUse;
            }
            set
            {
                SetPropertyValue(ref _IsConsignationNoUse, value, () => IsConsignationNoUse);
            }
        }

        private Visibility _IsReserveNoOneUse;
        public Visibility IsReserveNoOneUse
        {
            get
            {
                return _IsReserveNoOneUse;
            }
            set
            {
                SetPropertyValue(ref _IsReserveNoOneUse, value, () => IsReserveNoOneUse);
            }
        }

        private Visibility _IsReserveNoTwoUse;
        public Visibility IsReserveNoTwoUse
        {
            get
            {
                return _IsReserveNoTwoUse;
            }
            set
            {
                SetPropertyValue(ref _IsReserveNoTwoUse, value, () => IsReserveNoTwoUse);
            }
        }

        private bool _IsWaitingForData;
        /// <summary>
        /// Set true for every new UUT in the constructor, then by IsValid: true while Name is
        /// empty, false once it is filled.
        /// </summary>
        public bool IsWaitingForData
        {
            get
            {
                return _IsWaitingForData;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForData, value, () => IsWaitingForData);
            }
        }

        private bool _IsFactoryNoWaitingForData;
        /// <summary>
        /// Set true for a new UUT and cleared only when IsValid passes all checks.
        /// </summary>
        public bool IsFactoryNoWaitingForData
        {
            get
            {
                return _IsFactoryNoWaitingForData;
            }
            set
            {
                SetPropertyValue(ref _IsFactoryNoWaitingForData, value, () => IsFactoryNoWaitingForData);
            }
        }

        private UUTCategory _UUTCategorySelectedItem;
        /// <summary>
        /// IsValid copies this into UUT.NewCategoryID and UUT.UUTCategory; a null selection clears
        /// both.
        /// </summary>
        public UUTCategory UUTCategorySelectedItem
        {
            get
            {
                return _UUTCategorySelectedItem;
            }
            set
            {
                SetPropertyValue(ref _UUTCategorySelectedItem, value, () => UUTCategorySelectedItem);
            }
        }

        private ObservableCollection<string> _UUTNameList;
        /// <summary>
        /// Names known for the UUT's current type ID, reloaded at construction and on each type
        /// change.
        /// </summary>
        public ObservableCollection<string> UUTNameList
        {
            get
            {
                return _UUTNameList;
            }
            set
            {
                SetPropertyValue(ref _UUTNameList, value, () => UUTNameList);
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// isTestProgramEntry keeps IsEnable false even when a new UUT still needs a classification
        /// and type.
        /// </summary>
        public BaseUUTInfoPageViewModel(UUT uut, bool isTestProgramEntry)
            : base(uut)
        {
            // 初始化 
            IsEnable = false;
            IsTestProgramEntry = isTestProgramEntry;

            UUTClassificationList = UUTTypeHelper.LoadUUTClassifications();

            #region 產品資料類別

            UUTCategoryList = UUTCategoryDAO.GetData();
            // With no categories, no item is selected and IsValid later clears the UUT's category.
            if (UUTCategoryList.Count > 0)
            {
                // 選擇類別
                if (!string.IsNullOrEmpty(this.UUT.NewCategoryID))
                {
                    // Selects the first entry whose NewCategoryID equals the UUT's by string
                    // equality; if none matches, nothing is selected. Without a category ID, the
                    // first category becomes the default.
                    for (int i = 0; i < UUTCategoryList.Count; i++)
                    {
                        if (this.UUT.NewCategoryID.Equals(UUTCategoryList[i].NewCategoryID))
                        {
                            UUTCategorySelectedItem = UUTCategoryList[i];
                            break;
                        }
                    }
                }
                else
                {
                    UUTCategorySelectedItem = UUTCategoryList[0];
                }
            }
            #endregion

            if (this.UUT.IsNew)
            {
                // Both wait flags start true for a new UUT, so the page reads as incomplete until
                // IsValid succeeds.
                IsWaitingForData = IsFactoryNoWaitingForData = true;
                // 初始化 
                if (!this.UUT.UUTClassID.HasValue || !this.UUT.UUTTypeID.HasValue)
                {
                    // A missing class or type ID means the classification is chosen here, with the
                    // first entry of the list as the default.
                    if (!IsTestProgramEntry)
                        IsEnable = true;

                    // The type ID is read before the classification is assigned and written back
                    // afterwards when nonzero. Example: ClassID null and UUTTypeID 5 gives type 5;
                    // the first classification is set, then UUTTypeID is set to 5 again.
                    int type = 0;
                    if (uut.UUTTypeID.HasValue)
                        type = uut.UUTTypeID.Value;

                    this.UUT.CurrentUUTClassification = UUTClassificationList[0]; // 預設「產品類別」

                    if (type != 0)
                        this.UUT.UUTTypeID = type;
                }
                else
                {
                    // With both IDs present, the UUT's classification and type are replaced by the
                    // instances with the same IDs from the freshly loaded list, so the type is
                    // then looked up in that instance's UUTTypeList. Neither loop breaks, so a
                    // later duplicate ID wins.
                    for (int i = 0; i < UUTClassificationList.Count; i++)
                    {
                        if (UUTClassificationList[i].ClassID == uut.CurrentUUTClassification.ClassID)
                            this.UUT.CurrentUUTClassification = UUTClassificationList[i];
                    }
                    for (int i = 0; i < this.UUT.CurrentUUTClassification.UUTTypeList.Count; i++)
                    {
                        if (this.UUT.CurrentUUTClassification.UUTTypeList[i].UUTTypeID == uut.CurrentUUTType.UUTTypeID)
                            this.UUT.CurrentUUTType = this.UUT.CurrentUUTClassification.UUTTypeList[i];
                    }
                }

                // 取得序號
                GetSerialNumberNewMethod();

                // The receive date is stamped with the local clock only when the global option is
                // set; otherwise it is cleared to null.
                if (GlobalParam.Instance.IsCurrentDateAsReciveDate)
                    this.UUT.ReceiveDate = DateTime.Now;
                else
                    this.UUT.ReceiveDate = null;
            }

            // Runs for new and existing UUTs alike and needs UUTTypeID to hold a value by now,
            // since Nullable.Value throws InvalidOperationException when it is empty.
            UUTNameList = UUTDAO.GetUUTNameList(this.UUT.UUTTypeID.Value);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// 類別點選的方法
        /// </summary>
        public void SelectedIndexChange()
        {
            // Called after the type selection changes. It reloads names for the new type, empties
            // the five typed number fields and fetches the serial-number rules again, which resets
            // the checkboxes to match.
            UUTNameList = UUTDAO.GetUUTNameList(this.UUT.UUTTypeID.Value);
            this.UUT.FactoryNo = this.UUT.SampleNo = this.UUT.ConsignationNo = this.UUT.ReserveNoOne = this.UUT.ReserveNoTwo = string.Empty;
            GetSerialNumberNewMethod();
        }

        private void GetSerialNumberNewMethod()
        {
            ObservableCollection<SerialNumber> serialNumberCol = null;

            try
            {
                // The six type IDs are sent in this order and the results are read back by
                // position: 0 factory number, 1 sample, 2 consignation, 3 reserve one, 4 reserve
                // two, 5 DUT.
                ObservableCollection<int> serialTypeIDCol = new ObservableCollection<int> { 100, 200, 300, 700, 800, 1300 };
                // The lookup is keyed by the current classification ID, type ID and UUT name, so
                // both current objects must be set before this call.
                serialNumberCol = SerialNumberDAO.GetUUTSerialNumber(serialTypeIDCol, this.UUT.CurrentUUTClassification.ClassID, this.UUT.CurrentUUTType.UUTTypeID, this.UUT.Name, false);

                // A null or short result changes nothing, leaving slots, checked flags and
                // visibilities as they were; with more than six entries, only the first six are
                // used.
                if (serialNumberCol != null && serialNumberCol.Count >= serialTypeIDCol.Count)
                {
                    // The text-function handler is attached to the whole collection, with a
                    // TextFunctionAssist built over this UUT, before any slot is assigned.
                    SerialNumber.SetTextFunctionHandler(serialNumberCol, new TextFunctionAssist(UUT));
                    // 工廠製號
                    this.UUT.FactoryNoSerialNumber = serialNumberCol[0];
                    // A null slot hides and unchecks that number's checkbox; a present slot shows
                    // it and checks it by default. The same pattern repeats for the next four
                    // numbers.
                    if (this.UUT.FactoryNoSerialNumber != null)
                    {
                        IsFactoryNoCheckBoxVisibility = Visibility.Visible;
                        this.UUT.IsFactoryNoChecked = true;
                    }
                    else
                    {
                        IsFactoryNoCheckBoxVisibility = Visibility.Hidden;
                        this.UUT.IsFactoryNoChecked = false;
                    }

                    // 樣品序號
                    this.UUT.SampleNoSerialNumber = serialNumberCol[1];
                    if (this.UUT.SampleNoSerialNumber != null)
                    {
                        IsSampleNoCheckBoxVisibility = Visibility.Visible;
                        this.UUT.IsSampleNoChecked = true;
                    }
                    else
                    {
                        IsSampleNoCheckBoxVisibility = Visibility.Hidden;
                        this.UUT.IsSampleNoChecked = false;
                    }

                    // 託工序號
                    this.UUT.ConsignationNoSerialNumber = serialNumberCol[2];
                    if (this.UUT.ConsignationNoSerialNumber != null)
                    {
                        IsConsignationNoCheckBoxVisibility = Visibility.Visible;
                        this.UUT.IsConsignationNoChecked = true;
                    }
                    else
                    {
                        IsConsignationNoCheckBoxVisibility = Visibility.Hidden;
                        this.UUT.IsConsignationNoChecked = false;
                    }

                    // 預留序號一
                    this.UUT.ReserveNoOneSerialNumber = serialNumberCol[3];
                    if (this.UUT.ReserveNoOneSerialNumber != null)
                    {
                        IsReserveNoOneCheckBoxVisibility = Visibility.Visible;
                        this.UUT.IsReserveNoOneChecked = true;
                    }
                    else
                    {
                        IsReserveNoOneCheckBoxVisibility = Visibility.Hidden;
                        this.UUT.IsReserveNoOneChecked = false;
                    }

                    // 預留序號二
                    this.UUT.ReserveNoTwoSerialNumber = serialNumberCol[4];
                    if (this.UUT.ReserveNoTwoSerialNumber != null)
                    {
                        IsReserveNoTwoCheckBoxVisibility = Visibility.Visible;
                        this.UUT.IsReserveNoTwoChecked = true;
                    }
                    else
                    {
                        IsReserveNoTwoCheckBoxVisibility = Visibility.Hidden;
                        this.UUT.IsReserveNoTwoChecked = false;
                    }

                    // DUT序號
                    this.UUT.DUTNoSerialNumber = serialNumberCol[5];
                    // The DUT number has no checkbox visibility property on this page; only its
                    // checked flag follows the slot.
                    if (this.UUT.DUTNoSerialNumber != null)
                    {
                        this.UUT.IsDUTNoChecked = true;
                    }
                    else
                    {
                        this.UUT.IsDUTNoChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are passed to ExceptionHelper and not rethrown, so construction and
                // type changes continue; slots assigned before the failure keep their new values.
                ExceptionHelper.HandleException(ex, false);
            }

            return;
        }

        /// <summary>
        /// Checks run in a fixed order: the name first, then six configurable numbers, each
        /// required only when its global setting is both in use and necessary.
        /// </summary>
        internal override bool IsValid()
        {
            if (string.IsNullOrEmpty(this.UUT.Name))
            {
                IsWaitingForData = true;
                return false;
            }
            IsWaitingForData = false;

            // Example: with ConsignationNoSetting in use and necessary and ConsignationNo empty,
            // this returns false while IsWaitingForData stays false, because the name was present.
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsNecessary && string.IsNullOrEmpty(this.UUT.ConsignationNo)) return false;
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing && GlobalParam.Instance.FactoryNoSetting.IsNecessary && string.IsNullOrEmpty(this.UUT.FactoryNo)) return false;
            if (GlobalParam.Instance.SampleNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsNecessary && string.IsNullOrEmpty(this.UUT.SampleNo)) return false;
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsNecessary && string.IsNullOrEmpty(this.UUT.ReserveNoOne)) return false;
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary && string.IsNullOrEmpty(this.UUT.ReserveNoTwo)) return false;

            if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsNecessary && string.IsNullOrEmpty(this.UUT.DUTNo)) return false;
            // Reached only when every check passes, so the category is written to the UUT just on
            // success.
            if (UUTCategorySelectedItem == null)
            {
                this.UUT.NewCategoryID = null;
                this.UUT.UUTCategory = null;
            }
            else
            {
                this.UUT.NewCategoryID = UUTCategorySelectedItem.NewCategoryID;
                this.UUT.UUTCategory = UUTCategorySelectedItem;
            }

            // Cleared only on full success, so a failed check leaves the flag as it was.
            IsFactoryNoWaitingForData = false;
            return true;
        }

        public override string DisplayName
        {
            get
            {
                // The page title is looked up through the localization key on every read.
                return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_BASIC");
            }
        }

        #endregion Methods
    }
}
