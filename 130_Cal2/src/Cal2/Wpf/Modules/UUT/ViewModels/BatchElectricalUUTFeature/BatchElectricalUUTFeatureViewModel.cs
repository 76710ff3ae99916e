/*
 * View model behind a batch-entry screen for electrical units under test (UUTs), where the
 * operator builds a list of new UUTs of one type and then persists them. On construction it loads
 * the lookup lists for the screen's drop-downs from the data-access classes and seeds the list
 * with one UUT. That UUT is either a copy of the most recently updated UUT of this type or a
 * default electrical UUT. Each further row gets serial numbers advanced from the last row, or from
 * the database when the list is empty. Save runs validation, stamps dates, operator, customers and
 * calibration profiles, then either writes the list and the advanced serial numbers or only
 * assigns fresh IDs for use in the current measurement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

//MyApplication
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Core;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Business;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.UUT.Views.BatchElectricalUUTFeature;
using Cal2.Wpf.Business.Base.Views;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Cal2.Dongles.Client.Interfaces;


namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchElectricalUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    /// <summary>
    /// Subclasses can override Initialize, Add, CreatNewUUT, Copy, BeforeAddUUT,
    /// CustomIndicatorTolerance and ValidSingleUUTData to change how rows are loaded, created and
    /// checked.
    /// </summary>
    public class BatchElectricalUUTFeatureViewModel : ViewModel
    {
        /// <summary>
        /// Produces a format string, not finished text: {0} is later filled with the UUT's
        /// SequenceNumber, and ValidSingleUUTData either appends a localized field caption or adds
        /// a {1} slot for the configured field name.
        /// </summary>
        protected string ErrorHeader
        {
            get { return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ": [{0}] ," + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_VAILD"); }
        }

        #region UIVisualizerService

        /// <summary>
        /// Filled by MEF composition through the Import attribute and null until then;
        /// ManageDictionary and CustomIndicatorTolerance open their dialogs through it.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Command for edit uut profile

        /// <summary>
        /// the command to edit uut profile
        /// </summary>
        public IDelegateCommand EditUUTProfileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// the command to edit uut profile with show window
        /// </summary>
        public IDelegateCommand EditUUTProfileShowWindowCommand
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Command of CustomIndicatorTolerance.
        /// </summary>
        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }

        /// <summary>
        /// Command of ManageDictionary.
        /// </summary>
        public IDelegateCommand ManageDictionaryCommand { get; private set; }

        #region Properties

        /// <summary>
        /// UUT type
        /// </summary>
        private UUTType _UUTType;
        public UUTType UUTType
        {
            get { return _UUTType; }
            set { SetPropertyValue<UUTType>(ref _UUTType, value, "UUTType"); }
        }

        /// <summary>
        /// UUT list
        /// </summary>
        private ObservableCollection<Cal2.DomainModel.UUT> _UUTList;
        public ObservableCollection<Cal2.DomainModel.UUT> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue<ObservableCollection<Cal2.DomainModel.UUT>>(ref _UUTList, value, "UUTList"); }
        }

        /// <summary>
        /// UUTSelectedIndex
        /// </summary>
        private int _UUTSelectedIndex;
        public int UUTSelectedIndex
        {
            get { return _UUTSelectedIndex; }
            set { SetPropertyValue<int>(ref _UUTSelectedIndex, value, "UUTSelectedIndex"); }
        }

        /// <summary>
        /// UUT Category List
        /// </summary>
        private List<UUTCategory> _UUTCategoryList;
        public List<UUTCategory> UUTCategoryList
        {
            get { return _UUTCategoryList; }
            set { SetPropertyValue<List<UUTCategory>>(ref _UUTCategoryList, value, "UUTCategoryList"); }
        }

        /// <summary>
        /// UUT name list
        /// </summary>
        private ObservableCollection<string> _UUTNames;
        public ObservableCollection<string> UUTNames
        {
            get { return _UUTNames; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _UUTNames, value, "UUTNames"); }
        }

        /// <summary>
        /// Customer name list
        /// </summary>
        private ObservableCollection<Customer> _Customers;
        public ObservableCollection<Customer> Customers
        {
            get { return _Customers; }
            set { SetPropertyValue<ObservableCollection<Customer>>(ref _Customers, value, "Customers"); }
        }

        /// <summary>
        /// UUT install location list
        /// </summary>
        private ObservableCollection<string> _UUTInstallLocationList;
        public ObservableCollection<string> UUTInstallLocationList
        {
            get { return _UUTInstallLocationList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _UUTInstallLocationList, value, "UUTInstallLocationList"); }
        }

        /// <summary>
        /// UUT iinstall mode list
        /// </summary>
        private ObservableCollection<string> _UUTInstallModeList;
        public ObservableCollection<string> UUTInstallModeList
        {
            get { return _UUTInstallModeList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _UUTInstallModeList, value, "UUTInstallModeList"); }
        }

        /// <summary>
        /// UUT manufacturer name list
        /// </summary>
        private ObservableCollection<string> _UUTManufacturerNameList;
        public ObservableCollection<string> UUTManufacturerNameList
        {
            get { return _UUTManufacturerNameList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _UUTManufacturerNameList, value, "UUTManufacturerNameList"); }
        }

        /// <summary>
        /// UUT model list
        /// </summary>
        private ObservableCollection<string> _UUTModelList;
        public ObservableCollection<string> UUTModelList
        {
            get { return _UUTModelList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _UUTModelList, value, () => UUTModelList); }
        }

        /// <summary>
        /// Dictionary Categories.
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();
        /// <summary>
        /// Filled by the field initializer, so the list exists before the constructor body runs and
        /// does not depend on UUTType.
        /// </summary>
        public List<DictionaryCategory> DictionaryCategories
        {
            get { return _DictionaryCategories; }
            set { SetPropertyValue<List<DictionaryCategory>>(ref _DictionaryCategories, value, "DictionaryCategories"); }
        }

        private List<ServiceConditionType> _ServiceConditionTypeList;
        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue<List<ServiceConditionType>>(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList"); }
        }

        private List<CalibrationIntervalDateType> _CalIntervalTypeList;
        public List<CalibrationIntervalDateType> CalIntervalTypeList
        {
            get { return _CalIntervalTypeList; }
            set { SetPropertyValue<List<CalibrationIntervalDateType>>(ref _CalIntervalTypeList, value, "CalIntervalTypeList"); }
        }

        private List<Unit> _TemperatureUnits;
        public List<Unit> TemperatureUnits
        {
            get { return _TemperatureUnits; }
            set { SetPropertyValue<List<Unit>>(ref _TemperatureUnits, value, "TemperatureUnits"); }
        }

        private ObservableCollection<TemperatureAccuracyType> _SupportAccuracyTypeList;
        /// <summary>
        /// Set in the constructor to exactly two entries, FixedValue and Custom.
        /// </summary>
        public ObservableCollection<TemperatureAccuracyType> SupportAccuracyTypeList
        {
            get { return _SupportAccuracyTypeList; }
            set { SetPropertyValue<ObservableCollection<TemperatureAccuracyType>>(ref _SupportAccuracyTypeList, value, () => SupportAccuracyTypeList); }
        }
        #endregion

        /// <summary>
        /// The order here matters: UUTType must be set before Initialize, because Initialize reads
        /// UUTType.UUTTypeID for the name and model lists. Initialize must run before Add, because
        /// Add needs UUTList, UUTCategoryList and Customers to exist.
        /// </summary>
        public BatchElectricalUUTFeatureViewModel(UUTType uutType)
        {
            //initialized data
            SupportAccuracyTypeList = new ObservableCollection<TemperatureAccuracyType>() { TemperatureAccuracyType.FixedValue, TemperatureAccuracyType.Custom };
            //command
            EditUUTProfileCommand = new DelegateCommand<object>(EditUUTProfile);
            // Both profile commands take an object parameter and ignore any value that is not a
            // UUT.
            EditUUTProfileShowWindowCommand = new DelegateCommand<object>(EditUUTProfileShowWindow);

            // Typed to a UUT and a DictionaryCategory, so the binding must pass those types as the
            // command parameter.
            CustomIndicatorToleranceCommand = new DelegateCommand<UUT>(CustomIndicatorTolerance);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);

            UUTType = uutType;

            this.Initialize();

            // Seeds the list with one row, so the screen never opens empty.
            this.Add();
        }

        /// <summary>
        /// Each list is replaced as a whole through its property setter, so bindings are notified
        /// even when a subclass calls this again.
        /// </summary>
        internal virtual void Initialize()
        {
            UUTList = new ObservableCollection<UUT>();
            ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            CalIntervalTypeList = CalibrationIntervalDateType.GetData();
            TemperatureUnits = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
            // The name and model lists are filtered by the current UUT type; the customer, install
            // and manufacturer lists are not.
            UUTNames = UUTDAO.GetUUTNameList(UUTType.UUTTypeID);
            UUTModelList = UUTDAO.GetUUTModelList(UUTType.UUTTypeID);
            Customers = CustomerDAO.GetData();
            ObservableCollection<string> modeList = new ObservableCollection<string>();
            ObservableCollection<string> locationList = new ObservableCollection<string>();
            // These three empty collections are replaced by the out arguments of the next call;
            // they only give the variables a starting value.
            ObservableCollection<string> manuList = new ObservableCollection<string>();
            //get the manufacturer and installation location data
            UUTDAO.GetUUTInstallModeAndManufacturerNameList(out modeList, out locationList, out manuList);
            //update the  install mode list
            UUTInstallModeList = modeList;
            //update the manufacturer list
            UUTManufacturerNameList = manuList;
            //update the install location list
            UUTInstallLocationList = locationList;

            // Materialized with ToList so CreatNewUUT can search it repeatedly without querying
            // the DAO again.
            UUTCategoryList = UUTCategoryDAO.GetData().ToList();
        }

        /// <summary>
        /// Save data by current options
        /// </summary>
        internal bool Save(bool isSave)
        {
            // Returns false both when validation in DataProcessBeforeSave fails and when the DAO
            // save returns false; in either case nothing below runs.
            bool res;

            if (this.DataProcessBeforeSave())
            {
                //Save the UUT.
                if (isSave)
                {
                    // The whole list is handed to the DAO in one call; serial numbers and the
                    // system log are only updated when that call reports success.
                    if (Cal2.DataAccess.DataClass.UUTDAO.Save(UUTList.ToList<UUT>()))
                    {
                        // For each of the six numbering kinds, picks the SerialNumber with the
                        // highest DataBegin among the saved UUTs, skipping UUTs that have none.
                        // Example: if two rows hold factory numbers starting at 1005 and 1006, the
                        // 1006 one is kept. A kind no row uses yields null.
                        SerialNumber factoryNoSerialNumber = this.UUTList.Where(u => u.FactoryNoSerialNumber != null).OrderByDescending(u => u.FactoryNoSerialNumber.DataBegin).Select(u => u.FactoryNoSerialNumber).FirstOrDefault();
                        SerialNumber sampleNoSerialNumber = this.UUTList.Where(u => u.SampleNoSerialNumber != null).OrderByDescending(u => u.SampleNoSerialNumber.DataBegin).Select(u => u.SampleNoSerialNumber).FirstOrDefault();
                        SerialNumber ConsignationNoSerialNumber = this.UUTList.Where(u => u.ConsignationNoSerialNumber != null).OrderByDescending(u => u.ConsignationNoSerialNumber.DataBegin).Select(u => u.ConsignationNoSerialNumber).FirstOrDefault();
                        SerialNumber ReserveNoOneSerialNumber = this.UUTList.Where(u => u.ReserveNoOneSerialNumber != null).OrderByDescending(u => u.ReserveNoOneSerialNumber.DataBegin).Select(u => u.ReserveNoOneSerialNumber).FirstOrDefault();
                        SerialNumber ReserveNoTwoSerialNumber = this.UUTList.Where(u => u.ReserveNoTwoSerialNumber != null).OrderByDescending(u => u.ReserveNoTwoSerialNumber.DataBegin).Select(u => u.ReserveNoTwoSerialNumber).FirstOrDefault();
                        SerialNumber DUTNoSerialNumber = this.UUTList.Where(u => u.DUTNoSerialNumber != null).OrderByDescending(u => u.DUTNoSerialNumber.DataBegin).Select(u => u.DUTNoSerialNumber).FirstOrDefault();
                        // Always six entries in a fixed order, factory, sample, consignation,
                        // reserve one, reserve two and DUT; an entry is null where no UUT carried
                        // that kind.
                        ObservableCollection<SerialNumber> updateSerialNumber = new ObservableCollection<SerialNumber>()
                        { 
                            factoryNoSerialNumber,
                            sampleNoSerialNumber,
                            ConsignationNoSerialNumber,
                            ReserveNoOneSerialNumber,
                            ReserveNoTwoSerialNumber,
                            DUTNoSerialNumber
                        };

                        Cal2.DataAccess.DataClass.SerialNumberDAO.Update(updateSerialNumber);

                        // Logged only after a successful save, under the batch-add message key.
                        UUTSystemLogHelper.AddSystemLog(this.UUTList, "LANG_MODULE_UUT_BATCHNEWTHERMOHYGROADDUUTS");

                        res = true;
                    }
                    else
                        res = false;
                }
                else//Not save, just use UUT in current measurement.
                {
                    // Nothing is written to the database on this branch; each UUT gets a new ID so
                    // it can be used in the current measurement.
                    foreach (UUT uut in UUTList)
                    {
                        uut.UUTID = Cal2Guid.NewGuid();
                    }

                    res = true;
                }
            }
            else
                res = false;
            return res;
        }

        /// <summary>
        /// validate the current uut list and prepare it for saving
        /// </summary>
        /// <returns>result of the current option</returns>
        internal bool DataProcessBeforeSave()
        {
            // The three checks run in this order and stop at the first failure. Per-field data is
            // checked first, then duplicates inside the list, then clashes with stored UUTs. Each
            // check shows its own message box, so the user sees at most one box per attempt.
            if (!this.ValidUUTData())
                return false;
            if (!this.CurrentListIsUnique())
                return false;
            if (!this.ValidUUTUnique())
                return false;

            int index = -1;

            // Sign of the per-row time offset; with IsSameAsAddedDutList set, later rows get
            // earlier timestamps.
            int factor = GlobalParam.Instance.IsSameAsAddedDutList ? -1 : 1;

            foreach (var uut in UUTList)
            {
                index++;

                // Spreads timestamps one second apart by list position. Example with three rows
                // and factor 1: now, now+1s, now+2s; with factor -1: now, now-1s, now-2s.
                // CreateDate and UpdateDate each read DateTime.Now separately.
                uut.CreateDate = DateTime.Now.AddSeconds(index * factor);
                uut.UpdateDate = DateTime.Now.AddSeconds(index * factor);
                // Every row is stamped with the logged-in user's name, overwriting any operator a
                // copied or reused UUT carried.
                uut.Operator = GlobalParam.Instance.LoginUser.UserName;                                
                //save new customer if it doesn't exist
                if (uut.Customer == null && !string.IsNullOrWhiteSpace(uut.CustomerText))
                {
                    // A free-text customer with no matching Customer object is saved by name
                    // first, so the UUT can refer to it by NewCustomerID. A failure is passed to
                    // ExceptionHelper without stopping the loop, and the UUT then keeps no
                    // customer ID.
                    try
                    {
                        Customer customer = new Customer();
                        customer.Name = uut.CustomerText;
                        customer.CreateDate = DateTime.Now;
                        customer.UpdateDate = DateTime.Now;
                        customer.Operator = GlobalParam.Instance.LoginUser.UserName;
                        //Save customer by name firstly.
                        if (CustomerDAO.SaveByName(ref customer))
                        {
                            // Set only when SaveByName reports success.
                            uut.NewCustomerID = customer.NewCustomerID;
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex, false);
                    }
                }

                //check this profile if need to prompt editing ui
                if (JudgeProfileNeedChange(uut))
                    EditUUTProfile(uut);
            }

            // Reaching here means all three checks passed; customer creation and profile editing
            // inside the loop cannot make this return false.
            return true;
        }

        /// <summary>
        /// Opens the dictionary management dialog for one category and then reloads the matching
        /// drop-down list from the dialog's entries.
        /// </summary>
        private void ManageDictionary(DictionaryCategory category)
        {
            //If the UUT type not be selected, GetDictionary the UutTypeId as null. Else GetDictionary the UutTypeId as current existing Value
            int? currentUutType = UUTType.UUTTypeID;
            // Manufacturer, install mode and install location entries are shared across UUT types,
            // so the dialog is opened with a null type ID; other categories are scoped to the
            // current UUTType.
            if (category == DictionaryCategory.Manufacturer ||
                category == DictionaryCategory.InstallMode ||
                category == DictionaryCategory.InstallLocation)
            {
                currentUutType = null;
            }
            var systemDictionaryManagementViewModel = new SystemDictionaryManagementViewModel(category, currentUutType);
            // The dialog result is not checked, so the list below is refreshed whether the user
            // confirmed or cancelled.
            var result = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", systemDictionaryManagementViewModel, this.MyViewWindow);
            // Only the Value of each dictionary entry is kept, as plain strings for the combo
            // boxes.
            ObservableCollection<string> strs = new ObservableCollection<string>(systemDictionaryManagementViewModel.SystemDics.Select(t => t.Value).ToList());
            // Only five categories refresh a list here; for any other category the dialog still
            // opens but no list on this view model changes.
            if (category == DictionaryCategory.UUTName)
            {
                //update the UUT type name list in Instrument Type Management UI and UUT Template View.
                UUTNames = strs;
            }
            else if (category == DictionaryCategory.Specification)
            {
                // The Specification category feeds the model list.
                UUTModelList = strs;
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                //update the manufacturer list
                UUTManufacturerNameList = strs;
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                //update the install location list
                UUTInstallLocationList = strs;
            }
            else if (category == DictionaryCategory.InstallMode)
            {
                //update the  install mode list
                UUTInstallModeList = strs;
            }
        }

        /// <summary>
        /// Order: build the UUT, let a subclass adjust it, append it, then reapply the collection's
        /// sequence. The serial numbers are derived inside CreatNewUUT while the new row is not yet
        /// in the list, so they follow from the current last row.
        /// </summary>
        public virtual void Add()
        {
            UUT uut = this.CreatNewUUT();

            this.BeforeAddUUT(uut);

            UUTList.Add(uut);

            SequencingService.SetCollectionSequence<UUT>(UUTList);
        }

        /// <summary>
        /// Reuses the most recently updated stored UUT of this type as a template when one exists;
        /// otherwise it starts from GetDefaultUUT. It then fills serial numbers, category and
        /// subtype.
        /// </summary>
        public virtual UUT CreatNewUUT()
        {
            UUT uut;

            // The returned object itself becomes the new row; SetAddStatus is what marks it as an
            // addition.
            UUT lastUUT = UUTDAO.GetLastUpdateUUT(UUTType);

            if (lastUUT != null)
            {
                uut = lastUUT;
                uut.SetAddStatus();
                Customer cus = this.GetCustomerByUUT(uut);
                if (cus != null)
                    uut.CustomerText = cus.Name;
                // Marks the row as coming from a stored UUT; the subtype choice below depends on
                // this flag.
                uut.IsLatestUUT = true;
            }
            else
            {
                // Reached when no UUT of this type has been stored yet.
                uut = this.GetDefaultUUT();
            }

            //try to generate the any continuous serial number
            GetSerialNumberNewMethod(uut, false);

            // An empty NewCategoryID takes the first category. Otherwise the matching category is
            // used, and the UUTCategory is left null if that ID no longer exists in the list.
            if (UUTCategoryList != null)
            {
                //add a mark for the situation when the UUTCategoryID of editing uut doesnt exist in UUT category ID(may be deleted)
                if (String.IsNullOrEmpty(uut.NewCategoryID))
                    uut.UUTCategory = UUTCategoryList.FirstOrDefault();
                else
                    uut.UUTCategory = UUTCategoryList.Where(t => t.NewCategoryID == uut.NewCategoryID).FirstOrDefault();
            }

            // Subtypes are only assigned when the current type defines at least one.
            if (uut.CurrentUUTType.SubUUTTypeList != null && uut.CurrentUUTType.SubUUTTypeList.Count > 0)
            {
                // A brand-new default UUT gets the first subtype; a UUT taken from storage keeps
                // its stored subtype, or null if that subtype is no longer in the list.
                if (uut.IsNew && !uut.IsLatestUUT)
                {
                    uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList[0];
                }
                else
                {
                    uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == uut.UUTSubTypeID);
                }
            }

            return uut;            
        }

        /// <summary>
        /// Clones the selected row, which requires UUTSelectedIndex to be a valid index into
        /// UUTList. The clone's serial numbers are then replaced by ones advanced from the last row
        /// in the list, not from the row that was copied.
        /// </summary>
        internal virtual void Copy()
        {
            UUT uut = ObjectCloner.Clone<UUT>(UUTList[this.UUTSelectedIndex]);
            //try to generate the any continuous serial number
            GetSerialNumberNewMethod(uut, false);
            // Same hook and order as Add, so subclasses treat copied and added rows alike.
            this.BeforeAddUUT(uut);

            UUTList.Add(uut);

            SequencingService.SetCollectionSequence<UUT>(UUTList);
        }

        /// <summary>
        /// Empty in this class; runs on every new or copied UUT before it joins the list.
        /// </summary>
        internal virtual void BeforeAddUUT(UUT uut)
        {
        }

        /// <summary>
        /// Keeps a valid selection after removal. Example: with three rows and the last (index 2)
        /// selected, removal leaves two rows and selects index 1. Removing the only row sets the
        /// index to -1.
        /// </summary>
        internal void Delete()
        {
            int index = this.UUTSelectedIndex;

            UUTList.RemoveAt(UUTSelectedIndex);
            if (!(index < UUTList.Count))
            {
                UUTSelectedIndex = UUTList.Count - 1;
            }
            else
            {
                this.UUTSelectedIndex = index;
            }

            SequencingService.SetCollectionSequence<UUT>(UUTList);
        }

        /// <summary>
        /// Opens the humidity segment tolerance dialog for one UUT; any exception is passed to
        /// ExceptionHelper with its default handling instead of reaching the command binding.
        /// </summary>
        protected virtual void CustomIndicatorTolerance(UUT uut)
        {
            try
            {
                var viewModel = new HumiditySegmentToleranceViewModel(uut);

                this._uiVisualizer.ShowDialog("Cal2UI_BaseData_HumiditySegmentToleranceView", viewModel);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Defaults for a UUT with no stored template: electrical classification, the screen's
        /// UUTType, category ID "1", receive date now, and cyclic calibration every 6 months. These
        /// pass the interval check in ValidSingleUUTData without editing.
        /// </summary>
        protected UUT GetDefaultUUT()
        {
            UUT uut = new UUT();
            uut.UUTClassID = UUTClassificationConstant.ELECTRICAL_INSTRUMENTS;
            uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.ELECTRICAL_INSTRUMENTS);
            uut.CurrentUUTType = this.UUTType;
            uut.NewCategoryID = "1";
            uut.ReceiveDate = DateTime.Now;
            uut.IsCycleCal = true;
            uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            uut.CalInterval = 6;
            uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            uut.InputSignalUnit = @"℃";

            return uut;
        }

        /// <summary>
        /// Returns null for a null UUT or when nothing matches in Customers. Customers must already
        /// be loaded by Initialize.
        /// </summary>
        protected Customer GetCustomerByUUT(UUT uut)
        {
            Customer customer = null;

            if (uut != null)
            {
                // Lookup precedence: customer ID first, then the free-text name, then the name of
                // the attached Customer object; only the first non-empty source is tried.
                if (!string.IsNullOrEmpty(uut.NewCustomerID))
                {
                    customer = this.Customers.FirstOrDefault<Customer>(t => t.NewCustomerID == uut.NewCustomerID);
                }
                else if (!string.IsNullOrEmpty(uut.CustomerText))
                {
                    customer = this.Customers.Where(t => t.Name == uut.CustomerText).FirstOrDefault();
                }
                else if (uut.Customer != null)
                {
                    customer = this.Customers.Where(t => t.Name == uut.Customer.Name).FirstOrDefault();
                }
            }

            return customer;
        }

        /// <summary>
        /// check the current UUTList isunique  ,if not return false else return true
        /// </summary>
        /// <returns></returns>
        private bool CurrentListIsUnique()
        {
            // The message starts with the localized heading; each duplicate reported by the DAO is
            // appended on its own line after "  >".
            bool res = true;
            string warnning = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";
            ObservableCollection<string> msgLst = new ObservableCollection<string>();
            // Checks for duplicates among the rows of this list only; stored UUTs are checked
            // later by ValidUUTUnique.
            bool isUnique = Cal2.DataAccess.DataClass.UUTDAO.IsUniqueList(UUTList, out msgLst);
            if (!isUnique)
            {
                if (msgLst.Count > 0)
                {
                    foreach (var msg in msgLst)
                    {
                        warnning += "  >" + msg + "\r\n";
                    }
                }
                res = false;
            }

            // Shown as information rather than an error, unlike the other two checks.
            if (!res)
                ACalMessageBox.ShowInfo(warnning);

            return res;
        }
        /// <summary>
        ///  check the current UUT is unique or not, if not return false else return true
        /// </summary>
        /// <returns></returns>
        private bool ValidUUTUnique()
        {
            // Every non-temporary row is checked, even after one fails, so all conflicts appear in
            // a single message.
            bool res = true;
            string warnning = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";

            foreach (var uut in this.UUTList)
            {
                // Temporary UUTs are left out of the stored-data uniqueness check.
                if (uut.IsTemporaryUUT)
                    continue;

                ObservableCollection<string> msgLst = new ObservableCollection<string>();
                bool isUnique = Cal2.DataAccess.DataClass.UUTDAO.IsUniqueCheck(uut, out msgLst);
                if (!isUnique)
                {
                    if (msgLst.Count > 0)
                    {
                        foreach (var msg in msgLst)
                        {
                            // Each message is prefixed with the UUT caption and the row's
                            // SequenceNumber so the user can find the conflicting row.
                            warnning += string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ":{0}.  " + msg + "\r\n", uut.SequenceNumber);
                        }
                    }
                    res = false;
                }
            }

            if (!res)
                ACalMessageBox.ShowError(warnning);

            return res;
        }

        /// <summary>
        /// Check the current UUT List
        /// </summary>
        /// <returns></returns>
        private bool ValidUUTData()
        {
            // Every row is validated and all errors are gathered into one string, so one message
            // box lists every missing field of every row.
            bool result = true;
            string errorMsg = String.Empty;

            foreach (var u in this.UUTList)
            {
                if (!this.ValidSingleUUTData(u, ref errorMsg))
                {         
                    result = false;
                }
            }

            // The error box is shown once, after the loop.
            if (!result)
                ACalMessageBox.ShowError(errorMsg);

            return result;
        }

        /// <summary>
        /// Appends one line per failed rule to errorMsg and returns false if any rule failed; a row
        /// can add several lines.
        /// </summary>
        protected virtual bool ValidSingleUUTData(UUT uut, ref string errorMsg)
        {
            bool result = true;

            if (String.IsNullOrEmpty(uut.Name))
            {
                errorMsg += string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + "\r\n", uut.SequenceNumber);
                result = false;
            }

            // Factory number is required only when the setting says so, and never for the pressure
            // regulator type.
            if (GlobalParam.Instance.FactoryNoSetting.IsNecessary && String.IsNullOrEmpty(uut.FactoryNo)
                && (uut.CurrentUUTType.UUTTypeID != UUTTypeConstant.P_PRESSURE_REGULATOR))
            {
                errorMsg += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.FactoryNoSetting.Name);
                result = false;
            }

            if (GlobalParam.Instance.SampleNoSetting.IsNecessary && String.IsNullOrEmpty(uut.SampleNo))
            {
                errorMsg += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.SampleNoSetting.Name);
                result = false;
            }

            if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary && String.IsNullOrEmpty(uut.ConsignationNo))
            {
                errorMsg += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ConsignationNoSetting.Name);
                result = false;
            }

            if (GlobalParam.Instance.ReserveNoOneSetting.IsNecessary && String.IsNullOrEmpty(uut.ReserveNoOne))
            {
                errorMsg += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ReserveNoOneSetting.Name);
                result = false;
            }

            if (GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary && String.IsNullOrEmpty(uut.ReserveNoTwo))
            {
                errorMsg += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ReserveNoTwoSetting.Name);
                result = false;
            }

            // The DUT number needs both IsUsing and IsNecessary, unlike the other numbers, which
            // check IsNecessary alone.
            if (GlobalParam.Instance.DUTNoSetting.IsUsing
                && GlobalParam.Instance.DUTNoSetting.IsNecessary
                && String.IsNullOrEmpty(uut.DUTNo))
            {
                errorMsg += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.DUTNoSetting.Name);
                result = false;
            }

            if(uut.ServiceCondition == ServiceConditionType.Unknown)
            {
                errorMsg += string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + "\r\n", uut.SequenceNumber);
                result = false;
            }

            // IsCycleCal must have a value. When it is true, the interval must be above zero and
            // the interval unit must be set and not None. Example: IsCycleCal true with
            // CalIntervalObject 0 fails; IsCycleCal false passes whatever the interval.
            if (!uut.IsCycleCal.HasValue ||
                (uut.IsCycleCal.Value && ((uut.CalIntervalObject <= 0 || uut.CalIntervalDateTypeObject == null) || uut.CalIntervalDateTypeObject == CalibrationIntervalDateType.None)))
            {
                errorMsg += string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE") + "\r\n", uut.SequenceNumber);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// judge whether profile in this uut melet the profile version now - edit if needed
        /// </summary>
        /// <returns></returns>
        public bool JudgeProfileNeedChange(UUT uut)
        {
            // True when there is no profile data at all or when the stored bytes do not
            // deserialize to a CalibrationProfileBase.
            bool res = false;

            if (uut.CalProfileData == null || uut.CalProfileData.Length == 0)
                res = true;
            else
            {
                // Deserialization exceptions are not caught here; the caller receives them.
                CalibrationProfileBase profile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
                if (profile == null)
                    res = true;
            }

            return res;
        }

        /// <summary>
        /// Edit uut profile
        /// </summary>
        /// <param name="sender"></param>
        public void EditUUTProfile(object sender)
        {
            try
            {
                // A non-UUT parameter, including null, makes this do nothing.
                UUT uut = sender as UUT;
                if (uut != null)
                {
                    // Called without an existing profile, so the helper builds the profile from
                    // the UUT alone; the result is written back as serialized bytes.
                    UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, null, false, true, true, this.MyViewWindow, "");
                    uut.CalProfileData = SerializerFactory.BinarySerialize(helper.Profile).GetBuffer();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through ExceptionHelper and leave CalProfileData unchanged
                // when they happen before the assignment.
                ExceptionHelper.HandleException(ex, false);
            }
        }
        /// <summary>
        /// Edit uut profile with show window 
        /// </summary>
        /// <param name="sender"></param>
        public void EditUUTProfileShowWindow(object sender)
        {
            try
            {
                UUT uut = sender as UUT;
                if (uut != null)
                {
                    CalibrationProfileBase profile = null;
                    // Existing profile bytes are deserialized and handed to the helper; empty or
                    // missing bytes leave the profile null.
                    if (uut.CalProfileData != null && uut.CalProfileData.Length != 0)
                    {
                        profile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
                    }

                    // The fourth argument is true only when no existing profile was found.
                    UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, profile == null, true, this.MyViewWindow, "");
                    uut.CalProfileData = SerializerFactory.BinarySerialize(helper.Profile).GetBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }


        /// <summary>
        /// Fills the six serial numbers of a UUT. With getSerialNumberFromDB false it advances
        /// those of the last row in UUTList; with an empty list it falls back to the database.
        /// Exceptions are passed to ExceptionHelper, leaving any numbers not yet assigned as they
        /// were.
        /// </summary>
        protected void GetSerialNumberNewMethod(UUT uut, bool getSerialNumberFromDB)
        {
            try
            {
                if (getSerialNumberFromDB)//Get SerialNumber form database.
                {
                    // The six class type IDs are requested in a fixed order; the indexes below
                    // depend on that order.
                    ObservableCollection<SerialNumber> serialNumberCollection = null;
                    //Get structed SerialNumberNo from Database
                    ObservableCollection<int> classTypeIds = new ObservableCollection<int>()
                { 
                    100/*FactoryNo*/,
                    200/*SampleNo*/,
                    300/*ConsignationNo*/,
                    700/*ReserveNo1*/,
                    800/*ReserveNo2*/,
                    1300/*DUTNo*/
                };
                    serialNumberCollection = Cal2.DataAccess.DataClass.SerialNumberDAO.GetUUTSerialNumber(classTypeIds, uut.CurrentUUTClassification.ClassID, uut.CurrentUUTType.UUTTypeID, uut.Name, false);
                    // Fewer than six results leaves all of the UUT's serial numbers untouched.
                    if (serialNumberCollection == null || serialNumberCollection.Count < classTypeIds.Count)//Can not read enough SerialNumber
                        return;
                    // Index 0 to 5 match the order of classTypeIds above.
                    uut.FactoryNoSerialNumber = serialNumberCollection[0];
                    uut.SampleNoSerialNumber = serialNumberCollection[1];
                    uut.ConsignationNoSerialNumber = serialNumberCollection[2];
                    uut.ReserveNoOneSerialNumber = serialNumberCollection[3];
                    uut.ReserveNoTwoSerialNumber = serialNumberCollection[4];
                    uut.DUTNoSerialNumber = serialNumberCollection[5];
                }
                else//Get SerialNumber on the current UUTLIst.
                {
                    UUT uutLastAdded = this.UUTList.LastOrDefault();
                    if (uutLastAdded == null)
                    {
                        // With no rows to continue from, the numbering is read from the database
                        // instead; the recursion always ends because the flag is then true.
                        GetSerialNumberNewMethod(uut, true);
                        return;
                    }
                    //Get SerialNumber on the current UUTLIst.
                    uut.FactoryNoSerialNumber = GetIncreasedLocalSerialNumber(uutLastAdded.FactoryNoSerialNumber);
                    // Each kind is advanced independently; a kind the last row lacks stays null on
                    // the new row.
                    uut.SampleNoSerialNumber = GetIncreasedLocalSerialNumber(uutLastAdded.SampleNoSerialNumber);
                    uut.ConsignationNoSerialNumber = GetIncreasedLocalSerialNumber(uutLastAdded.ConsignationNoSerialNumber);
                    uut.ReserveNoOneSerialNumber = GetIncreasedLocalSerialNumber(uutLastAdded.ReserveNoOneSerialNumber);
                    uut.ReserveNoTwoSerialNumber = GetIncreasedLocalSerialNumber(uutLastAdded.ReserveNoTwoSerialNumber);
                    uut.DUTNoSerialNumber = GetIncreasedLocalSerialNumber(uutLastAdded.DUTNoSerialNumber);
                }
            }
            catch (Exception ex)
            {
                // Reported without stopping the add or copy that called this.
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// increase the serial number by its increment
        /// </summary>
        /// <param name="preIncreased"></param>
        /// <returns></returns>
        private SerialNumber GetIncreasedLocalSerialNumber(SerialNumber preIncreased)
        {
            // A null input gives a null result, so a numbering kind that is unset stays unset.
            SerialNumber sn = null;
            if (preIncreased != null)
            {
                // The returned object is the same instance that was passed in, so the last row's
                // SerialNumber is advanced too and both rows then share it. Example: DataBegin
                // 1005 with DataIncrement 1 becomes 1006 on that shared object.
                sn = preIncreased;
                sn.DataBegin = preIncreased.DataBegin + preIncreased.DataIncrement;
            }
            return sn;
        }
    }
}
