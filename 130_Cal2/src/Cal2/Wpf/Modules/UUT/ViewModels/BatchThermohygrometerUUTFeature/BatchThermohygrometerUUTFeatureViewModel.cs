/*
 * Backs a batch-entry screen where several thermohygrometer instruments of one type are created,
 * edited and saved together. The constructor loads the lookup lists and adds one starting row.
 * Add, Copy and Delete then change UUTList. Every new row takes its serial numbers either from the
 * last row in the list or from SerialNumberDAO. Save runs validation, composes the signal strings,
 * fills in blank calibration profiles and writes customers. It then persists the list and stores
 * back the highest serial number of each kind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Microsoft.Win32;


namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchThermohygrometerUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    /// <summary>
    /// Holds one working list of UUT rows plus the option lists the grid binds to. All rows share
    /// the single UUTType passed to the constructor.
    /// </summary>
    public class BatchThermohygrometerUUTFeatureViewModel : ViewModel
    {
        private UUTType _UUTType;
        private ObservableCollection<Cal2.DomainModel.UUT> _UUTList;
        private int _UUTSelectedIndex;

        private List<UUTCategory> _UUTCategoryList;
        private ObservableCollection<string> _UUTNames;
        private ObservableCollection<Customer> _Customers;

        private ObservableCollection<string> _UUTInstallLocationList;
        private ObservableCollection<string> _UUTInstallModeList;
        private ObservableCollection<string> _UUTManufacturerNameList;
        private ObservableCollection<string> _UUTModelList;
        private ObservableCollection<string> _UUTConnectionTypeList;
        private ObservableCollection<string> _UUTOtherInformationList;
        /// <summary>
        /// Filled when the object is created, before the constructor body runs, so it is ready
        /// before Initialize loads the other lists.
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

        private List<ServiceConditionType> _ServiceConditionTypeList;
        private List<CalibrationIntervalDateType> _CalIntervalTypeList;

        private List<Selbera.Domain.Unit> _TemperatureUnits;
        
        /// <summary>
        /// Limited in the constructor to FixedValue and Custom, so the view offers only those two
        /// accuracy choices.
        /// </summary>
        private ObservableCollection<TemperatureAccuracyType> _SupportAccuracyTypeList;

        #region command
        public IDelegateCommand EditUUTProfileCommand { get; private set; }
        public IDelegateCommand EditUUTProfileShowWindowCommand { get; private set; }
        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }
        public IDelegateCommand ManageDictionaryCommand { get; private set; }
        #endregion 

        #region properties
        /// <summary>
        /// A format string whose {0} placeholder takes a row's SequenceNumber. ValidSingleUUTData
        /// appends the field label to it, and some checks add a {1} placeholder for a configurable
        /// field name.
        /// </summary>
        protected string ErrorHeader { get { return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ": [{0}] ," + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_VAILD"); } }
      
        public UUTType UUTType
        {
            get { return this._UUTType; }
            set { SetPropertyValue(ref this._UUTType, value, "UUTType"); }
        }
        public ObservableCollection<UUT> UUTList
        {
            get { return this._UUTList; }
            set { SetPropertyValue(ref this._UUTList, value, "UUTList"); }
        }
         
        public int UUTSelectedIndex
        {
            get { return this._UUTSelectedIndex; }
            set { SetPropertyValue(ref this._UUTSelectedIndex, value, "UUTSelectedIndex"); }
        }

        public List<UUTCategory> UUTCategoryList
        {
            get { return this._UUTCategoryList; }
            set { SetPropertyValue(ref this._UUTCategoryList, value, "UUTCategoryList"); }
        }

        public ObservableCollection<string> UUTNames
        {
            get { return this._UUTNames; }
            set { SetPropertyValue(ref this._UUTNames, value, "UUTNames"); }
        }
        public ObservableCollection<Customer> Customers
        {
            get { return this._Customers; }
            set { SetPropertyValue(ref this._Customers, value, "Customers"); }
        }

        public ObservableCollection<string> UUTInstallLocationList
        {
            get { return this._UUTInstallLocationList; }
            set { SetPropertyValue(ref this._UUTInstallLocationList, value, "UUTInstallLocationList"); }
        }
        public ObservableCollection<string> UUTInstallModeList
        {
            get { return this._UUTInstallModeList; }
            set { SetPropertyValue(ref this._UUTInstallModeList, value, "UUTInstallModeList"); }
        }
        public ObservableCollection<string> UUTManufacturerNameList
        {
            get { return this._UUTManufacturerNameList; }
            set { SetPropertyValue(ref this._UUTManufacturerNameList, value, "UUTManufacturerNameList"); }
        }

        public ObservableCollection<string> UUTModelList
        {
            get { return this._UUTModelList; }
            set { SetPropertyValue(ref this._UUTModelList, value, () => this.UUTModelList); }
        }
        public ObservableCollection<string> UUTConnectionTypeList
        {
            get { return this._UUTConnectionTypeList; }
            set { SetPropertyValue(ref this._UUTConnectionTypeList, value, () => this.UUTConnectionTypeList); }
        }
        public ObservableCollection<string> UUTOtherInformationList
        {
            get { return this._UUTOtherInformationList; }
            set { SetPropertyValue(ref this._UUTOtherInformationList, value, () => this.UUTOtherInformationList); }
        }

        public List<DictionaryCategory> DictionaryCategories
        {
            get { return this._DictionaryCategories; }
            set { SetPropertyValue(ref this._DictionaryCategories, value, "DictionaryCategories"); }
        }

        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return this._ServiceConditionTypeList; }
            set { SetPropertyValue(ref this._ServiceConditionTypeList, value, "ServiceConditionTypeList"); }
        }

        public List<CalibrationIntervalDateType> CalIntervalTypeList
        {
            get { return this._CalIntervalTypeList; }
            set { SetPropertyValue(ref this._CalIntervalTypeList, value, "CalIntervalTypeList"); }
        }

        public List<Selbera.Domain.Unit> TemperatureUnits
        {
            get { return this._TemperatureUnits; }
            set { SetPropertyValue(ref this._TemperatureUnits, value, "TemperatureUnits"); }
        }
        
        public ObservableCollection<TemperatureAccuracyType> SupportAccuracyTypeList
        {
            get { return this._SupportAccuracyTypeList; }
            set { SetPropertyValue(ref this._SupportAccuracyTypeList, value, () => this.SupportAccuracyTypeList); }
        }
       
        
        #endregion
        /// <summary>
        /// Filled by MEF composition rather than by the constructor. ManageDictionary and
        /// CustomIndicatorTolerance open their dialogs through it, so both need the object to have
        /// been composed first.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
     
        /// <summary>
        /// Order matters here. UUTType must be set before Initialize, because the DAO queries use
        /// its UUTTypeID. Initialize must run before Add, because CreatNewUUT reads UUTList,
        /// Customers and UUTCategoryList.
        /// </summary>
        public BatchThermohygrometerUUTFeatureViewModel(UUTType uutType)
        {
            SupportAccuracyTypeList=new ObservableCollection<TemperatureAccuracyType>(){TemperatureAccuracyType.FixedValue,TemperatureAccuracyType.Custom};
            
            this.EditUUTProfileCommand = new DelegateCommand<object>(EditUUTProfile);
            this.EditUUTProfileShowWindowCommand = new DelegateCommand<object>(EditUUTProfileShowWindow);
            this.CustomIndicatorToleranceCommand = new DelegateCommand<UUT>(CustomIndicatorTolerance);
            this.ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
            this.UUTType = uutType;
            Initialize();
            Add();
        }

       

        /// <summary>
        /// UUTList is replaced with an empty collection first, so Add and the serial-number logic
        /// always see a non-null list. The remaining lookups come from the DAOs, several of them
        /// filtered by the current type.
        /// </summary>
        private void Initialize()
        {
            UUTList = new ObservableCollection<UUT>();

            ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            CalIntervalTypeList = CalibrationIntervalDateType.GetData();

            // Takes a copy of the predefined temperature unit array, so this list can change
            // without touching the shared one.
            TemperatureUnits = new List<Selbera.Domain.Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);               

            UUTNames = Cal2.DataAccess.DataClass.UUTDAO.GetUUTNameList(this.UUTType.UUTTypeID);
            UUTModelList = Cal2.DataAccess.DataClass.UUTDAO.GetUUTModelList(this.UUTType.UUTTypeID);
            Customers = Cal2.DataAccess.DataClass.CustomerDAO.GetData();
            var installModeList = new ObservableCollection<string>();
            var installLocationList = new ObservableCollection<string>();
            var manufactureNameList = new ObservableCollection<string>();

            // A single DAO call returns three lists through out parameters. The empty collections
            // created just above are replaced by whatever the call returns.
            Cal2.DataAccess.DataClass.UUTDAO.GetUUTInstallModeAndManufacturerNameList(out installModeList, out installLocationList, out manufactureNameList);
            UUTInstallModeList = installModeList;
            UUTManufacturerNameList = manufactureNameList;
            UUTInstallLocationList = installLocationList;

            UUTCategoryList = Cal2.DataAccess.DataClass.UUTCategoryDAO.GetData().ToList();
            UUTConnectionTypeList = Cal2.DataAccess.DataClass.UUTDAO.GetConnectionTypeList(this.UUTType.UUTTypeID);
            UUTOtherInformationList = Cal2.DataAccess.DataClass.UUTDAO.GetOtherInformationList(this.UUTType.UUTTypeID);            
        }

        #region   
        /// <summary>
        /// save parent uuts and temporary uuts;
        /// </summary>
        internal bool Save(bool isSave)
        {
            if (DataProcessBeforeSave())
            {
                if (isSave)
                {
                    if (Cal2.DataAccess.DataClass.UUTDAO.Save(this.UUTList.ToList()))
                    {
                        // For each serial kind, picks the SerialNumber with the largest DataBegin
                        // among all rows. For example, rows with factory DataBegin 3, 7 and 5
                        // yield the one at 7. If no row has that kind, the result is null.
                        SerialNumber factoryNoSerialNumber = UUTList.Where(u => u.FactoryNoSerialNumber != null).OrderByDescending(u => u.FactoryNoSerialNumber.DataBegin).Select(u => u.FactoryNoSerialNumber).FirstOrDefault();
                        SerialNumber sampleNoSerialNumber = UUTList.Where(u => u.SampleNoSerialNumber != null).OrderByDescending(u => u.SampleNoSerialNumber.DataBegin).Select(u => u.SampleNoSerialNumber).FirstOrDefault();
                        SerialNumber consignationNoSerialNumber = UUTList.Where(u => u.ConsignationNoSerialNumber != null).OrderByDescending(u => u.ConsignationNoSerialNumber.DataBegin).Select(u => u.ConsignationNoSerialNumber).FirstOrDefault();
                        SerialNumber reserveNoOneSerialNumber = UUTList.Where(u => u.ReserveNoOneSerialNumber != null).OrderByDescending(u => u.ReserveNoOneSerialNumber.DataBegin).Select(u => u.ReserveNoOneSerialNumber).FirstOrDefault();
                        SerialNumber reserveNoTwoSerialNumber = UUTList.Where(u => u.ReserveNoTwoSerialNumber != null).OrderByDescending(u => u.ReserveNoTwoSerialNumber.DataBegin).Select(u => u.ReserveNoTwoSerialNumber).FirstOrDefault();
                        SerialNumber dUTNoSerialNumber = UUTList.Where(u => u.DUTNoSerialNumber != null).OrderByDescending(u => u.DUTNoSerialNumber.DataBegin).Select(u => u.DUTNoSerialNumber).FirstOrDefault();

                        // The six entries keep a fixed order: factory, sample, consignation,
                        // reserve one, reserve two, DUT. Any of them may be null when no row
                        // carried that serial kind.
                        var serialNumberList = new ObservableCollection<SerialNumber>() { factoryNoSerialNumber, sampleNoSerialNumber, consignationNoSerialNumber, reserveNoOneSerialNumber, reserveNoTwoSerialNumber, dUTNoSerialNumber };

                        Cal2.DataAccess.DataClass.SerialNumberDAO.Update(serialNumberList);
                        // Runs only after both the UUT save and the serial update, so a failed UUT
                        // save writes no log entry.
                        UUTSystemLogHelper.AddSystemLog(UUTList, "LANG_MODULE_UUT_BATCHNEWTHERMOHYGROADDUUTS");
                        return true;
                    }
                    else return false;
                }
                else
                {
                    foreach (var t in this.UUTList)
                    {
                        // The draft path gives every row a new identity, so repeated calls replace
                        // earlier IDs.
                        t.UUTID = Cal2Guid.NewGuid();
                    }
                    return true;
                }

            }
            else
                return false;
        }
        /// <summary>
        /// The three checks run in order, and each shows its own message box. The first failure
        /// stops the others, so the uniqueness checks only ever see rows that passed field
        /// validation.
        /// </summary>
        internal bool DataProcessBeforeSave()
        {
            if (!ValidUUTData()) return false;
            if (!CurrentListIsUnique()) return false;
            if (!ValidUUTUnique()) return false;

            int i = -1;
          
            // Spreads timestamps so the rows keep a distinct order. With three rows and sign 1,
            // the offsets are 0, +1 and +2 seconds. With IsSameAsAddedDutList set, they are 0, -1
            // and -2, which reverses the order by time.
            int sign = GlobalParam.Instance.IsSameAsAddedDutList ? -1 : 1;

            foreach (var u in this.UUTList)
            {
                i++;
                u.CreateDate = DateTime.Now.AddSeconds(i * sign);
                u.UpdateDate = DateTime.Now.AddSeconds(i * sign);
                u.Operator = GlobalParam.Instance.LoginUser.UserName;

                #region compose strings
                // TH_SENSOR rows describe only the humidity range, taken from the second input and
                // output pairs. For example, LRV2 0, URV2 100 and unit "%RH" compose "(0~100)%RH".
                if (u.UUTTypeID == UUTTypeConstant.TH_SENSOR)//humidity
                {
                    u.InputSignalString = string.Format("({0}~{1}){2}", u.InputSignalLRV2.Value, u.InputSignalURV2.Value, u.HumidityUnitObject.Display);
                    u.OutputSignalString = string.Format("({0}~{1}){2}", u.OutputSignalLRV2.Value, u.OutputSignalURV2.Value, u.OutputSignalUnitString2); 
                }
                else if (u.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                {
                    // Dew point meters describe only the temperature range. This branch sets no
                    // OutputSignalString.
                    u.InputSignalString = string.Format("({0}~{1}){2}", u.InputSignalLRV.Value, u.InputSignalURV.Value, u.TemperatureUnitObject.Display);
                    
                }
                else
                {
                   
                    // Every other type lists the temperature range, then a comma, then the
                    // humidity range. An example is "(-20~60)℃,(0~100)%RH".
                    u.InputSignalString = string.Format("({0}~{1}){2},({3}~{4}){5}", u.InputSignalLRV.Value, u.InputSignalURV.Value, u.TemperatureUnitObject.Display, u.InputSignalLRV2.Value, u.InputSignalURV2.Value, u.HumidityUnitObject.Display);  
                }

                if (u.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER)
                {
                    // When both output ranges and units match, one range is written instead of the
                    // same text twice.
                    if (u.OutputSignalLRV == u.OutputSignalLRV2 && u.OutputSignalURV == u.OutputSignalURV2 && u.OutputSignalUnitString == u.OutputSignalUnitString2)
                    {
                        u.OutputSignalString = string.Format("({0}~{1}){2}", u.OutputSignalLRV.Value, u.OutputSignalURV.Value, u.OutputSignalUnitString); 
                    }
                    else
                    {
                        u.OutputSignalString = string.Format("({0}~{1}){2},({3}~{4}){5}", u.OutputSignalLRV.Value, u.OutputSignalURV.Value, u.OutputSignalUnitString, u.OutputSignalLRV2.Value, u.OutputSignalURV2.Value, u.OutputSignalUnitString2); 
                    }

                }

                #endregion
                // A customer typed as free text with no matching Customer object is created by
                // name here. Only its NewCustomerID is copied back onto the row. A failure is
                // reported, and the loop goes on to the remaining rows.
                if (u.Customer == null && !string.IsNullOrWhiteSpace(u.CustomerText))
                {
                    try
                    {
                        var customer = new Customer();
                        customer.Name = u.CustomerText;
                        customer.CreateDate = DateTime.Now;
                        customer.UpdateDate = DateTime.Now;
                        customer.Operator = GlobalParam.Instance.LoginUser.UserName;
                        if (Cal2.DataAccess.DataClass.CustomerDAO.SaveByName(ref customer))
                        {
                            u.NewCustomerID = customer.NewCustomerID;
                        }
                    }
                    catch (Exception ex)
                    {

                        ExceptionHelper.HandleException(ex, false);
                    }
                }
                // A row whose profile bytes are missing or do not deserialize to a
                // CalibrationProfileBase gets one generated through EditUUTProfile before saving.
                if (JudgeProfileNeedChange(u))
                    this.EditUUTProfile(u);
            }

            return true;
        }

        /// <summary>
        /// Manufacturer, install mode and install location entries are stored with no parent ID, so
        /// they are shared across UUT types. Every other category is scoped to the current
        /// UUTTypeID.
        /// </summary>
        private void ManageDictionary(DictionaryCategory category)
        {
            int? fatherDictionaryID = UUTType.UUTTypeID;
            if (category == DictionaryCategory.Manufacturer || category == DictionaryCategory.InstallMode || category == DictionaryCategory.InstallLocation)
            {
                fatherDictionaryID = null;
            }
            var dicManagerViewModel = new Cal2.Wpf.Business.Base.ViewModels.SystemDictionaryManagementViewModel(category, fatherDictionaryID);
            var uiResult = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", dicManagerViewModel, MyViewWindow);

            // The list is rebuilt from the dialog's view model whatever the dialog result, so
            // cancelling still reloads the current entries. For a category not matched below, the
            // rebuilt list is discarded.
            var list = new ObservableCollection<string>(dicManagerViewModel.SystemDics.Select(t => t.Value).ToList());
            if (category == DictionaryCategory.UUTName)
            {
                UUTNames = list;
            }
            else if (category == DictionaryCategory.Specification)
            {
                UUTModelList = list;
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                UUTManufacturerNameList = list;
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                UUTInstallLocationList = list;
            }
            else if (category == DictionaryCategory.InstallMode)
            {
                UUTInstallModeList = list;
            }
            else if (category == DictionaryCategory.ConnectionType)
            {
                UUTConnectionTypeList = list;
            }
            else if (category == DictionaryCategory.OtherInformation)
            {
                UUTOtherInformationList = list;
            }
        }

        #endregion
        #region   Add Copy Delete
        /// <summary>
        /// Each of Add, Copy and Delete ends by passing the changed UUTList to
        /// SetCollectionSequence.
        /// </summary>
        public virtual void Add()
        {
            UUT uut = CreatNewUUT();
            UUTList.Add(uut);
            SequencingService.SetCollectionSequence<UUT>(UUTList);
        }

        /// <summary>
        /// When a UUT of this type was updated before, that UUT becomes the template: it is marked
        /// as an add, its customer name is resolved and IsLatestUUT is set. Otherwise, the defaults
        /// from GetDefaultUUT are used. In both cases, serial numbers then continue from the list's
        /// last row.
        /// </summary>
        public virtual UUT CreatNewUUT()
        {
            UUT uut;
            UUT latestUUT = UUTDAO.GetLastUpdateUUT(UUTType);
            if (latestUUT != null)
            {
                uut = latestUUT;
                uut.SetAddStatus();

                Customer customer = GetCustomerByUUT(uut);
                if (customer != null)
                    uut.CustomerText = customer.Name;

                uut.IsLatestUUT = true;
            }
            else
            {
                uut = GetDefaultUUT();
            }
            GetSerialNumberNewMethod(uut, false);
            // An empty NewCategoryID selects the first category. A NewCategoryID with no match
            // leaves UUTCategory null.
            if (this.UUTCategoryList != null)
            {
                if (string.IsNullOrEmpty(uut.NewCategoryID))
                    uut.UUTCategory = this.UUTCategoryList.FirstOrDefault();
                else
                    uut.UUTCategory = this.UUTCategoryList.Where(t => t.NewCategoryID == uut.NewCategoryID).FirstOrDefault();
            }
            // A fresh default row takes the first subtype. A row copied from the latest UUT keeps
            // its stored UUTSubTypeID, and gets null if that ID is not in the subtype list.
            if (uut.CurrentUUTType.SubUUTTypeList != null && uut.CurrentUUTType.SubUUTTypeList.Count > 0)
            {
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
        /// The selected row is cloned, and its serial numbers are then advanced from the current
        /// last row. The copy continues the sequence rather than repeating the source's numbers.
        /// </summary>
        internal virtual void Copy()
        {
            UUT u = this.UUTList[this.UUTSelectedIndex].Clone();
            GetSerialNumberNewMethod(u, false);
            UUTList.Add(u);
            SequencingService.SetCollectionSequence<UUT>(UUTList);
        }

        internal void Delete()
        {
            // The index is saved before removal. Deleting the last row selects the new last row,
            // so with three rows and index 2 the selection becomes 1. Any other position keeps the
            // same index, which now points at the following row.
            int _SelectedIndex = this.UUTSelectedIndex;
            UUTList.RemoveAt(this.UUTSelectedIndex);
            if (_SelectedIndex >= UUTList.Count) UUTSelectedIndex = UUTList.Count - 1;
            else UUTSelectedIndex = _SelectedIndex;
            SequencingService.SetCollectionSequence<UUT>(UUTList);            
        }

        /// <summary>
        /// Opens the humidity segment tolerance dialog for one row. Errors are passed to
        /// ExceptionHelper instead of propagating to the command.
        /// </summary>
        protected virtual void CustomIndicatorTolerance(UUT uut)
        {
            try
            {
                var viewModel = new Cal2.Wpf.Business.Base.ViewModels.HumiditySegmentToleranceViewModel(uut);
                var uiResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_HumiditySegmentToleranceView", viewModel);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Used when no earlier UUT of this type exists. It sets category "1", a periodic
        /// calibration of 6 months, the global default service condition and a ℃ input unit.
        /// </summary>
        protected UUT GetDefaultUUT()
        {
            UUT uut = new UUT();
            uut.UUTClassID = UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS;
            uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
            uut.CurrentUUTType = this.UUTType;
            uut.NewCategoryID = "1";
            uut.ReceiveDate = DateTime.Now;
            uut.IsCycleCal = true;
            uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            uut.CalInterval = 6;
            uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            uut.InputSignalUnit = "℃";
            
            return uut;
        }

        /// <summary>
        /// The lookup order is NewCustomerID first, then CustomerText, then the name of the
        /// attached Customer. The first non-empty source decides, and the result is null for a null
        /// uut or when nothing in Customers matches.
        /// </summary>
        protected Customer GetCustomerByUUT(UUT uut)
        {
            Customer oriCustomer = null;
            if (uut != null)
            {
                if (!string.IsNullOrEmpty(uut.NewCustomerID))
                {
                    oriCustomer = this.Customers.FirstOrDefault(t => t.NewCustomerID == uut.NewCustomerID);
                }
                else if (!string.IsNullOrEmpty(uut.CustomerText))
                {
                    oriCustomer = this.Customers.Where(t => t.Name == uut.CustomerText).FirstOrDefault();
                }
                else if (uut.Customer != null)
                {
                    oriCustomer = this.Customers.Where(t => t.Name == uut.Customer.Name).FirstOrDefault();
                }
            }
            return oriCustomer;
        }

        #region ValidUUTData/CheckDuplicate
        /// <summary>
        /// judge uuts of current List is unique
        /// </summary>
        private bool CurrentListIsUnique()
        {
            bool isvalid = true;
            string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";

            var sbFieldError = new ObservableCollection<string>();
            bool isUnique = UUTDAO.IsUniqueList(this.UUTList, out sbFieldError);
            if (!isUnique)
            {
                if (sbFieldError.Count > 0)
                {
                    foreach (var s in sbFieldError)
                    {
                        errorMessage += string.Format("  >{0}\r\n", s);
                    }
                }
                isvalid = false;
            }
            if (!isvalid)
                ACalMessageBox.ShowInfo(errorMessage);
            return isvalid;
        }
        /// <summary>
        /// Checks each row on its own through UUTDAO.IsUniqueCheck, skipping temporary UUTs. Every
        /// reported field adds a line prefixed with the localized UUT ID label and the row's
        /// SequenceNumber. All rows are checked before one error box is shown.
        /// </summary>
        private bool ValidUUTUnique()
        {
            bool isvalid = true;
            string errorMessage = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";
            foreach (UUT u in this.UUTList)
            {
                if (u.IsTemporaryUUT) continue;
                var sbFieldError = new ObservableCollection<string>();
                bool isUnique = UUTDAO.IsUniqueCheck(u, out sbFieldError);
                if (!isUnique)
                {
                    if (sbFieldError.Count > 0)
                    {
                        foreach (var s in sbFieldError)
                        {
                            errorMessage += String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ":{0}.  " + s + "\r\n", u.SequenceNumber);
                        }
                    }
                    isvalid = false;
                }
            }
            if (!isvalid)
                ACalMessageBox.ShowError(errorMessage);

            return isvalid;
        }
        /// <summary>
        /// valid  base uut data(if a field with [is nececessary].this field must has value)
        /// </summary>
        private bool ValidUUTData()
        {
            bool isvalid = true;
            string errorMessage = string.Empty;
            foreach (UUT u in this.UUTList)
            {
                if (!ValidSingleUUTData(u, ref errorMessage))
                {
                    isvalid = false;
                }
            }
            if (!isvalid)
                ACalMessageBox.ShowError(errorMessage);
            return isvalid;
        }

        /// <summary>
        /// Appends one line per missing field to errorMsg and returns false if any check failed.
        /// The numbering fields are required only when their global setting marks them necessary.
        /// </summary>
        protected virtual bool ValidSingleUUTData(UUT uut, ref string errorMsg)
        {
            bool isValid = true;
            if (string.IsNullOrEmpty(uut.Name))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + "\r\n", uut.SequenceNumber);
                isValid = false;
            }
            // Pressure regulator types are exempt from the factory number requirement even when it
            // is marked necessary.
            if (GlobalParam.Instance.FactoryNoSetting.IsNecessary && string.IsNullOrEmpty(uut.FactoryNo) && !(uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.FactoryNoSetting.Name);
                isValid = false;
            }
            if (GlobalParam.Instance.SampleNoSetting.IsNecessary && string.IsNullOrEmpty(uut.SampleNo))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.SampleNoSetting.Name);
                isValid = false;
            }
            if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary && string.IsNullOrEmpty(uut.ConsignationNo))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ConsignationNoSetting.Name);
                isValid = false;
            }
            if (GlobalParam.Instance.ReserveNoOneSetting.IsNecessary && string.IsNullOrEmpty(uut.ReserveNoOne))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ReserveNoOneSetting.Name);
                isValid = false;
            }
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary && string.IsNullOrEmpty(uut.ReserveNoTwo))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ReserveNoTwoSetting.Name);
                isValid = false;
            }
            // The DUT number is checked only when that setting is both in use and necessary.
            if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsNecessary && string.IsNullOrEmpty(uut.DUTNo))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.DUTNoSetting.Name);
                isValid = false;
            }
            if (uut.ServiceCondition == ServiceConditionType.Unknown)
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + "\r\n", uut.SequenceNumber);
                isValid = false;
            }
            // Fails when IsCycleCal is unset. It also fails when periodic calibration is on and
            // the interval is not above zero, the date type is null, or the date type is None. For
            // example, IsCycleCal true with CalIntervalObject 0 fails, while IsCycleCal false
            // passes with any interval.
            if (!uut.IsCycleCal.HasValue || (uut.IsCycleCal.Value && (!(uut.CalIntervalObject > 0 && uut.CalIntervalDateTypeObject != null) || uut.CalIntervalDateTypeObject == CalibrationIntervalDateType.None)))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE") + "\r\n", uut.SequenceNumber);
                isValid = false;
            }
            return isValid;
        }
        #endregion

        #region EditProfile
        /// <summary>
        /// Returns true when CalProfileData is null, empty, or does not deserialize to a
        /// CalibrationProfileBase.
        /// </summary>
        public bool JudgeProfileNeedChange(UUT uut)
        {
            bool isBlank = false;

            if (uut.CalProfileData == null || uut.CalProfileData.Length == 0) isBlank = true;
            else
            {
                var profile =  Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;

                if (profile == null) isBlank = true;
            }
            return isBlank;
        }

        /// <summary>
        /// Builds a profile for the row through UUTCalProfileHelper without passing an existing
        /// one. It then stores the helper's profile back as binary bytes. DataProcessBeforeSave
        /// calls this for rows with a blank profile.
        /// </summary>
        public void EditUUTProfile(object sender)
        {
            try
            {
                var u = sender as UUT;
                if (u != null)
                {
                    var profileHelper = new UUTCalProfileHelper(u, null, false, true, true, MyViewWindow, "");
                    u.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(profileHelper.Profile).GetBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Unlike EditUUTProfile, the current profile is deserialized first and handed to the
        /// helper. The fourth argument is true only when there was no usable profile. The result
        /// overwrites CalProfileData.
        /// </summary>
        public void EditUUTProfileShowWindow(object sender)
        {
            try
            {
                var u = sender as UUT;
                if (u != null)
                {
                    CalibrationProfileBase profile = null;
                    if (u.CalProfileData != null && u.CalProfileData.Length > 0)
                    {
                        profile = Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), u.CalProfileData) as CalibrationProfileBase;
                    }

                    var profileHelper = new UUTCalProfileHelper(u, profile, true, profile == null, true, MyViewWindow, "");
                    u.CalProfileData = Cal2.Util.SerializerFactory.BinarySerialize(profileHelper.Profile).GetBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        #endregion

        #region SerialNumber
        /// <summary>
        /// if batch add and paste parent uut,will get serialNumber from added uut's last one which got from DB, or from DB
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="getSerialNumberFromDB"></param>
        protected void GetSerialNumberNewMethod(UUT uut, bool getSerialNumberFromDB)
        {
            try
            {
                if (getSerialNumberFromDB)
                {
                    ObservableCollection<SerialNumber> serialNumberList = null;
                    // Six codes are requested, and the returned list is read by position in the
                    // same order. An answer with fewer than six entries leaves the row's serial
                    // numbers untouched.
                    ObservableCollection<int> serialNumberValueIntList = new ObservableCollection<int>() { 100, 200, 300, 700, 800, 1300 };

                    serialNumberList = SerialNumberDAO.GetUUTSerialNumber(serialNumberValueIntList, uut.CurrentUUTClassification.ClassID, uut.CurrentUUTType.UUTTypeID, uut.Name, false);
                    if (serialNumberList == null || serialNumberList.Count < serialNumberValueIntList.Count)
                        return;

                    uut.FactoryNoSerialNumber = serialNumberList[0];
                    uut.SampleNoSerialNumber = serialNumberList[1];
                    uut.ConsignationNoSerialNumber = serialNumberList[2];
                    uut.ReserveNoOneSerialNumber = serialNumberList[3];
                    uut.ReserveNoTwoSerialNumber = serialNumberList[4];
                    uut.DUTNoSerialNumber = serialNumberList[5];

                }
                else
                {
                    // With an empty list, the numbers come from the database instead. For the
                    // first row, this is the only source.
                    UUT lastUUT = UUTList.LastOrDefault();
                    if (lastUUT == null)
                    {
                        GetSerialNumberNewMethod(uut, true);
                        return;
                    }
                    uut.FactoryNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.FactoryNoSerialNumber);
                    uut.SampleNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.SampleNoSerialNumber);
                    uut.ConsignationNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ConsignationNoSerialNumber);
                    uut.ReserveNoOneSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ReserveNoOneSerialNumber);
                    uut.ReserveNoTwoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ReserveNoTwoSerialNumber);
                    uut.DUTNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.DUTNoSerialNumber);

                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Returns the same object that was passed in, with DataBegin advanced by DataIncrement.
        /// For example, 41 with an increment of 1 becomes 42. A null input gives null, so a kind
        /// missing on the last row stays missing on the new one.
        /// </summary>
        private SerialNumber GetIncreasedLocalSerialNumber(SerialNumber preIncreased)
        {
            SerialNumber nextIncreased = null;
            if (preIncreased != null)
            {
                nextIncreased = preIncreased;
                nextIncreased.DataBegin = preIncreased.DataBegin + preIncreased.DataIncrement;
            }
            return nextIncreased;
        }
        #endregion
    }
}
