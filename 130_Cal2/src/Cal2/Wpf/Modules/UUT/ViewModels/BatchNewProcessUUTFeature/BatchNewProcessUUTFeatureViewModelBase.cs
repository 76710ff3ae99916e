/*
 * Backs a batch entry screen where several temperature process UUTs are prepared together,
 * checked, and written in one save. The constructor stores the UUT type and then calls Initialize,
 * which fills the lookup lists the screen's pickers bind to; many of those lists are filtered by
 * that type's ID. Add and Copy build new entries. Their serial numbers are advanced from the last
 * entry in UUTList, or loaded through the DAO when the list is empty, and each new entry gets a
 * property observer that calls an overridable hook. Save first runs DataProcessBeforeSave, which
 * validates every entry, checks uniqueness, stamps dates and the operator, creates missing
 * customers and builds missing calibration profiles; only then are the list and the highest serial
 * numbers persisted. Several virtual methods are empty here so that derived view models can supply
 * the behaviour.
 */
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Linq;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Text;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Proxies;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature
{
    using Environment = System.Environment;
    /// <summary>
    /// 批量新流程UUT录入ViewModel
    /// </summary>
    public class BatchNewProcessUUTFeatureViewModelBase : ViewModel
    {
        /// <summary>
        /// Supplied by MEF composition through the Import attribute and null until the part is
        /// composed. The calibration level, tolerance and dictionary dialogs all open through it.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Holds every PropertyObserver created by CreatNewUUT and Copy, so that each observer
        /// attached to a UUT in this batch stays referenced by the view model.
        /// </summary>
        protected List<PropertyObserver<DomainModel.UUT>> poList = new List<PropertyObserver<DomainModel.UUT>>();
        #region Commands

        /// <summary>
        /// Takes a UUT as its parameter. It builds a calibration profile for that UUT and stores
        /// the profile binary-serialized in CalProfileData; see EditUUTProfile.
        /// </summary>
        public IDelegateCommand EditUUTProfileCommand { get; private set; }

        /// <summary>
        /// Variant that first requires both ends of the input signal range and starts from any
        /// profile already stored on the UUT; see EditUUTProfileShowWindow.
        /// </summary>
        public IDelegateCommand EditUUTProfileShowWindowCommand { get; private set; }

 
        /// <summary>
        /// Opens the calibration level dialog for the UUT passed as parameter, then calls
        /// RefershUUTCalLevelsList whatever the dialog returns.
        /// </summary>
        public IDelegateCommand ManageCalLevelCommand { get; private set; }

        /// <summary>
        /// Edits the UUT's CustomTemperatureTolerance list and writes it back into
        /// ToleranceCustomData when the dialog returns true.
        /// </summary>
        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }

        /// <summary>
        /// Same dialog as the indicator tolerance, but it works on CustomTemperatureTolerance2 and
        /// ToleranceCustomData2.
        /// </summary>
        public IDelegateCommand CustomSwitchErrorToleranceCommand { get; private set; }

        /// <summary>
        /// The parameter is the DictionaryCategory to manage; afterwards the bound list that
        /// matches that category is rebuilt from the dialog's entries.
        /// </summary>
        public IDelegateCommand ManageDictionaryCommand { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// 错误提示header
        /// </summary>
        protected string ErrorHeader
        {
            get
            {
                // Composite format with one placeholder, {0}, which the validators fill with the
                // UUT's SequenceNumber. Callers append either a localized field label or a further
                // {1} that takes a configured setting name.
                return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ": [{0}] ," + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_VAILD");
            }
        }

        /// <summary>
        /// UUT类型子类型
        /// </summary>
        public UUTType UUTType
        {
            get
            {
                return this._UUTType;
            }
            set
            {
                // Set by the constructor before Initialize runs, because Initialize queries most
                // lookup lists by this type's UUTTypeID and GetDefaultUUT copies it into new UUTs.
                base.SetPropertyValue<UUTType>(ref this._UUTType, value, "UUTType");
            }
        }
        private UUTType _UUTType;

        /// <summary>
        /// UUT列表
        /// </summary>
        public ObservableCollection<DomainModel.UUT> UUTList
        {
            get
            {
                return this._UUTList;
            }
            set
            {
                // The batch being edited. Add, Copy and Delete change it in place, and validation
                // and Save walk it in list order.
                base.SetPropertyValue<ObservableCollection<DomainModel.UUT>>(ref this._UUTList, value, "UUTList");
            }
        }
        private ObservableCollection<DomainModel.UUT> _UUTList;

        /// <summary>
        /// 选中的批量新流程UUT录入索引值
        /// </summary>
        public int UUTSelectedIndex
        {
            get
            {
                return this._UUTSelectedIndex;
            }
            set
            {
                // Position in UUTList that Copy and Delete act on. Delete keeps it inside the list
                // after a removal, or sets it to -1 once the list is empty.
                base.SetPropertyValue<int>(ref this._UUTSelectedIndex, value, "UUTSelectedIndex");
            }
        }
        private int _UUTSelectedIndex;

 
 

        /// <summary>
        /// UUT种类列表
        /// </summary>
        public List<UUTCategory> UUTCategoryList
        {
            get
            {
                return this._UUTCategoryList;
            }
            set
            {
                base.SetPropertyValue<List<UUTCategory>>(ref this._UUTCategoryList, value, "UUTCategoryList");
            }
        }
        private List<UUTCategory> _UUTCategoryList;
       
        /// <summary>
        /// Uut名称列表
        /// </summary>
        public ObservableCollection<string> UUTNames
        {
            get
            {
                return this._UUTNames;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._UUTNames, value, "UUTNames");
            }
        }
        private ObservableCollection<string> _UUTNames;

        /// <summary>
        /// 客户列表
        /// </summary>
        public ObservableCollection<Customer> Customers
        {
            get
            {
                return this._Customers;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<Customer>>(ref this._Customers, value, "Customers");
            }
        }
        private ObservableCollection<Customer> _Customers;

        /// <summary>
        /// 厂商列表
        /// </summary>
        public ObservableCollection<string> UUTManufacturerNameList
        {
            get
            {
                return this._UUTManufacturerNameList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._UUTManufacturerNameList, value, "UUTManufacturerNameList");
            }
        }
        private ObservableCollection<string> _UUTManufacturerNameList;

        /// <summary>
        /// 型号列表
        /// </summary>
        public ObservableCollection<string> UUTModelList
        {
            get
            {
                return this._UUTModelList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._UUTModelList, value, () => this.UUTModelList);
            }
        }
        private ObservableCollection<string> _UUTModelList;

        /// <summary>
        /// 词条类型
        /// </summary>
        public List<DictionaryCategory> DictionaryCategories
        {
            get
            {
                return this._DictionaryCategories;
            }
            set
            {
                base.SetPropertyValue<List<DictionaryCategory>>(ref this._DictionaryCategories, value, "DictionaryCategories");
            }
        }
        /// <summary>
        /// Filled when the object is created from DictionaryCategory.GetDictionaryCategories,
        /// unlike the other lists, which Initialize loads.
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();

        /// <summary>
        /// 使用条件种类列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get
            {
                return this._ServiceConditionTypeList;
            }
            set
            {
                base.SetPropertyValue<List<ServiceConditionType>>(ref this._ServiceConditionTypeList, value, "ServiceConditionTypeList");
            }
        }
        private List<ServiceConditionType> _ServiceConditionTypeList;


        /// <summary>
        /// 校准间隔类型列表
        /// </summary>
        public List<CalibrationIntervalDateType> CalIntervalTypeList
        {
            get
            {
                return this._CalIntervalTypeList;
            }
            set
            {
                base.SetPropertyValue<List<CalibrationIntervalDateType>>(ref this._CalIntervalTypeList, value, "CalIntervalTypeList");
            }
        }
        private List<CalibrationIntervalDateType> _CalIntervalTypeList;

        /// <summary>
        /// 安装地点列表
        /// </summary>
        public ObservableCollection<string> UUTInstallLocationList
        {
            get
            {
                return this._UUTInstallLocationList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._UUTInstallLocationList, value, "UUTInstallLocationList");
            }
        }
        private ObservableCollection<string> _UUTInstallLocationList;

        /// <summary>
        /// 安装方式列表
        /// </summary>
        public ObservableCollection<string> UUTInstallModeList
        {
            get
            {
                return this._UUTInstallModeList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._UUTInstallModeList, value, "UUTInstallModeList");
            }
        }
        private ObservableCollection<string> _UUTInstallModeList;

        /// <summary>
        /// 接头类型列表
        /// </summary>
        public ObservableCollection<string> UUTConnectionTypeList
        {
            get
            {
                return this._UUTConnectionTypeList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._UUTConnectionTypeList, value, () => this.UUTConnectionTypeList);
            }
        }
        private ObservableCollection<string> _UUTConnectionTypeList;

        /// <summary>
        /// 其他信息列表
        /// </summary>
        public ObservableCollection<string> UUTOtherInformationList
        {
            get
            {
                return this._UUTOtherInformationList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<string>>(ref this._UUTOtherInformationList, value, () => this.UUTOtherInformationList);
            }
        }
        private ObservableCollection<string> _UUTOtherInformationList;

        /// <summary>
        /// 输入信号类型列表
        /// </summary>
        public List<UUTType> InputSignalTypesList 
        {
            get 
            {
                return this._InputSignalTypesList;
            }           
            set 
            {
                // Filled by GetInputSignalTypesList with the sub-types of three temperature UUT
                // types.
                base.SetPropertyValue<List<UUTType>>(ref this._InputSignalTypesList, value, () => this.InputSignalTypesList);
            }
        }
        private List<UUTType> _InputSignalTypesList;

        /// <summary>
        /// 输入信号单位列表
        /// </summary>
        public List<Unit> InputSignalUnitsList 
        {         
            get
            {
                return this._InputSignalUnitsList;
            }
            set
            {
                base.SetPropertyValue<List<Unit>>(ref this._InputSignalUnitsList, value, () => this.InputSignalUnitsList);
            }
        }
        private List<Unit> _InputSignalUnitsList;

        /// <summary>
        /// 分辨力列表
        /// </summary>
        public List<double> ResolutionList
        {
            get
            {
                return this._ResolutionList;
            }
            set
            {
                base.SetPropertyValue<List<double>>(ref this._ResolutionList, value, "ResolutionList");
            }
        }
        private List<double> _ResolutionList;

        /// <summary>
        /// AO导线制类型列表
        /// </summary>
        public List<RTDWireType> WireTypeList
        {
            get
            {
                return _WireTypeList;
            }
            set
            {
                base.SetPropertyValue<List<RTDWireType>>(ref this._WireTypeList, value, "WireTypeList");
            }
        }
        private List<RTDWireType> _WireTypeList;

        #endregion

        public BatchNewProcessUUTFeatureViewModelBase(UUTType uutType)
        {
            // Commands are created first. The tolerance commands take a UUT parameter, the
            // dictionary command a DictionaryCategory, and the others an object that is cast to
            // UUT inside the handler.
            this.EditUUTProfileCommand = new DelegateCommand<object>(this.EditUUTProfile);
            this.EditUUTProfileShowWindowCommand = new DelegateCommand<object>(this.EditUUTProfileShowWindow);
            this.ManageCalLevelCommand = new DelegateCommand<object>(this.ManageCalLevel);
            this.CustomIndicatorToleranceCommand = new DelegateCommand<DomainModel.UUT>(this.CustomIndicatorTolerance);
            this.CustomSwitchErrorToleranceCommand = new DelegateCommand<DomainModel.UUT>(this.CustomSwitchErrorTolerance);
            this.ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(this.ManageDictionary);

            // The order of these two calls matters: Initialize reads UUTTypeID from this property,
            // so the type must be stored before the lists are loaded.
            this.UUTType = uutType;
            this.Initialize();
        }

        #region Methods

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            // The batch starts empty, so the first Add gets its serial numbers from the DAO path
            // of GetSerialNumberNewMethod.
            this.UUTList = new ObservableCollection<DomainModel.UUT>();
            this.ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            this.CalIntervalTypeList = CalibrationIntervalDateType.GetData();
            // Names, models, connection types and other information are scoped to this UUT type's
            // ID. Manufacturers, install modes and install locations are fetched without a type
            // ID, matching ManageDictionary, which passes null for those three categories.
            this.UUTNames = UUTDAO.GetUUTNameList(this.UUTType.UUTTypeID);
            this.UUTModelList = UUTDAO.GetUUTModelList(this.UUTType.UUTTypeID);
            // Customers must be loaded before any UUT is created, because GetCustomerByUUT
            // searches this collection.
            this.Customers = CustomerDAO.GetData();
            
            //分辨率
            this.ResolutionList = new List<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            //输入信号
            this.InputSignalUnitsList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
             
            ObservableCollection<string> installMode = new ObservableCollection<string>();
            ObservableCollection<string> installLocation = new ObservableCollection<string>();
            ObservableCollection<string> manufacturer = new ObservableCollection<string>();
            // One DAO call returns install modes, install locations and manufacturers together
            // through its out arguments.
            UUTDAO.GetUUTInstallModeAndManufacturerNameList(out installMode, out installLocation, out manufacturer);

            this.UUTInstallModeList =installMode;
            this.UUTManufacturerNameList = manufacturer;
            this.UUTInstallLocationList =installLocation;
            this.UUTConnectionTypeList = UUTDAO.GetConnectionTypeList(this.UUTType.UUTTypeID);
            this.UUTOtherInformationList = UUTDAO.GetOtherInformationList(this.UUTType.UUTTypeID);

            // GetInputSignalTypesList is virtual, so an override in a derived view model runs
            // here, during base construction, before the derived constructor body has run.
            GetInputSignalTypesList();
            // CreatNewUUT matches each UUT's NewCategoryID against this list; while it is null,
            // new UUTs get no category assigned.
            this.UUTCategoryList = UUTCategoryDAO.GetData().ToList();
            this.WireTypeList = DomainModel.Temperatures.RTDWireType.GetAllRTDWireTypes();

        }

        /// <summary>
        /// add UUTData
        /// </summary>
        public virtual void Add()
        {
            // The new UUT is created before it is appended. GetSerialNumberNewMethod reads the
            // current last entry, so the new UUT's numbers follow the previous entry.
            DomainModel.UUT item = this.CreatNewUUT();
            this.UUTList.Add(item);
            // The sequence is reapplied after every Add, Copy and Delete. Validation messages
            // identify entries by their SequenceNumber.
            UUTList.SetCollectionSequence();
           
        }
        /// <summary>
        /// 创建新的UUT
        /// </summary>
        /// <returns></returns>
        public virtual DomainModel.UUT CreatNewUUT()
        {
            DomainModel.UUT uut;
            // The most recently updated UUT of this type is used as the template, so a new entry
            // starts with the values last entered. A default UUT is built only when no such UUT
            // exists.
            DomainModel.UUT latestUUT = UUTDAO.GetLastUpdateUUT(this.UUTType);
            if (latestUUT != null)
            {
                uut = latestUUT;
                // IsLatestUUT marks the template case. The sub-type choice below depends on it.
                uut.IsLatestUUT = true;
                uut.SetAddStatus();
                // The customer is resolved from the loaded Customers list and only its name is
                // copied into CustomerText. DataProcessBeforeSave later creates a customer from
                // that text when the UUT's Customer is still null.
                Customer customer = GetCustomerByUUT(uut);
                if (customer != null)
                    uut.CustomerText = customer.Name;
            }
            else
            {
                uut = this.GetDefaultUUT();
            }
            // Passing false advances the numbers of the last UUT already in the list. With an
            // empty list the method falls back to loading through the DAO.
            GetSerialNumberNewMethod(uut, false);
            // An empty NewCategoryID picks the first category. Otherwise the category with a
            // matching ID is used, or null if none matches. Default UUTs carry "1".
            if (this.UUTCategoryList != null)
            {
                if (string.IsNullOrEmpty(uut.NewCategoryID))
                    uut.UUTCategory = this.UUTCategoryList.FirstOrDefault();
                else
                    uut.UUTCategory = this.UUTCategoryList.Where(t => t.NewCategoryID == uut.NewCategoryID).FirstOrDefault();
            }

            // Watches UUTSubType so that choosing another graduation sub-type for this UUT runs
            // GraduationTypeChanged on it.
            PropertyObserver<DomainModel.UUT> po = new PropertyObserver<DomainModel.UUT>(uut);
            poList.Add(po);
            po.RegisterHandler(t => t.UUTSubType, (u => { GraduationTypeChanged(u); }));


            // A sub-type is only set when the UUT's current type lists sub-types.
            if (uut.CurrentUUTType.SubUUTTypeList != null && uut.CurrentUUTType.SubUUTTypeList.Count > 0)
            {
                // A new UUT that was not built from the latest one gets the first sub-type. A
                // template UUT gets the sub-type whose ID equals UUTSubTypeID, or null if none
                // does. GraduationTypeChanged is then called directly in both branches.
                if (uut.IsNew && !uut.IsLatestUUT)//新增
                {
                    uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList[0];
                    GraduationTypeChanged(uut);
                }
                else
                {
                    uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == uut.UUTSubTypeID);
                    GraduationTypeChanged(uut);
                }
 
            }
            return uut;
        }
        

        /// <summary>
        /// 复制DUT
        /// </summary>
        internal virtual void Copy()
        {
            // Copies the selected entry. UUTSelectedIndex must be a valid index; -1 or a stale
            // value makes the collection indexer throw ArgumentOutOfRangeException.
            DomainModel.UUT latestUUT = UUTList[this.UUTSelectedIndex];
            DomainModel.UUT newUUT = ObjectCloner.Clone(latestUUT);           

            // Serial numbers come from the last entry in the list, not from the copied one. For
            // example, copying the first of three UUTs, where the last has a factory DataBegin of
            // 12 and an increment of 1, gives the copy 13.
            GetSerialNumberNewMethod(newUUT, false);

            //复制时传感器也应重新取得
            this.SetUUTCalLevels(newUUT);

 
            PropertyObserver<DomainModel.UUT> po = new PropertyObserver<DomainModel.UUT>(newUUT);
            poList.Add(po);
            // Unlike CreatNewUUT, copies are observed on SelectedTemperatureSensorType, and
            // SetUUTCalLevels reruns whenever that sensor type changes.
            po.RegisterHandler(t => t.SelectedTemperatureSensorType, (u =>
            {
                this.SetUUTCalLevels(u);
            }));

            this.UUTList.Add(newUUT);
            this.UUTList.SetCollectionSequence();
        }
        protected virtual void GraduationTypeChanged(DomainModel.UUT uut) 
        {
           
        }

        public virtual void GetInputSignalTypesList()
        {
            // A new list is assigned, so each call replaces the previous contents rather than
            // appending to them.
            InputSignalTypesList = new List<UUTType>();           
            // The three temperature UUT type IDs whose sub-types are offered as input signal
            // types. The order of the IDs here sets the order of the resulting list.
            int[] uutTypeIds = { 200000, 200100, 200200 };

            // All is used as a loop: every lambda returns true, so every ID and every sub-type is
            // visited. A lambda returning false would end that walk early.
            uutTypeIds.All(uutTypeID=>{

                UUTTypeHelper.GetTemperatureUUTType(uutTypeID).SubUUTTypeList.All(graduationType =>
                {
                    InputSignalTypesList.Add(graduationType);

                    return true;
                });
                return true;
            });
        }

        /// <summary>
        /// 删除UUT
        /// </summary>
        internal void Delete()
        {
            // Example: with three entries and index 2 removed, two remain and temp 2 is not below
            // 2, so the selection moves to 1. Removing the only entry leaves the index at -1.
            int temp = this.UUTSelectedIndex;
            this.UUTList.RemoveAt(this.UUTSelectedIndex);
            if (temp < this.UUTList.Count)
            {
                this.UUTSelectedIndex = temp;
            }
            else
            {
                this.UUTSelectedIndex = this.UUTList.Count - 1;
            }
            this.UUTList.SetCollectionSequence();
        }

        /// <summary>
        /// 保存UUT 
        /// </summary>
        internal bool Save(bool isSave)
        {
            try
            {
                // Validation and preparation run in both modes. With isSave false, every UUT only
                // receives a new UUTID and the method returns true without calling the DAO save.
                if (DataProcessBeforeSave())
                {
                    if (isSave)
                    {
                        // Serial numbers and the system log are updated only when the batch save
                        // reports success.
                        if (UUTDAO.Save(this.UUTList.ToList()))
                        {
                            // For each of the six number kinds, the serial number object with the
                            // largest DataBegin in the batch is taken; factory numbers at 5, 6 and
                            // 7, for example, yield the one at 7. A kind that no UUT carries
                            // contributes null.
                            SerialNumber factoryNo = this.UUTList.Where(u => u.FactoryNoSerialNumber != null).OrderByDescending(u => u.FactoryNoSerialNumber.DataBegin).Select(u => u.FactoryNoSerialNumber).FirstOrDefault();
                            SerialNumber sampleNo = this.UUTList.Where(u => u.SampleNoSerialNumber != null).OrderByDescending(u => u.SampleNoSerialNumber.DataBegin).Select(u => u.SampleNoSerialNumber).FirstOrDefault();
                            SerialNumber consignationNo = this.UUTList.Where(u => u.ConsignationNoSerialNumber != null).OrderByDescending(u => u.ConsignationNoSerialNumber.DataBegin).Select(u => u.ConsignationNoSerialNumber).FirstOrDefault();
                            SerialNumber reserveNoOne = this.UUTList.Where(u => u.ReserveNoOneSerialNumber != null).OrderByDescending(u => u.ReserveNoOneSerialNumber.DataBegin).Select(u => u.ReserveNoOneSerialNumber).FirstOrDefault();
                            SerialNumber reserveNoTwo = this.UUTList.Where(u => u.ReserveNoTwoSerialNumber != null).OrderByDescending(u => u.ReserveNoTwoSerialNumber.DataBegin).Select(u => u.ReserveNoTwoSerialNumber).FirstOrDefault();
                            SerialNumber dutNo = this.UUTList.Where(u => u.DUTNoSerialNumber != null).OrderByDescending(u => u.DUTNoSerialNumber.DataBegin).Select(u => u.DUTNoSerialNumber).FirstOrDefault();

                            ObservableCollection<SerialNumber> serialNumberList =
                                new ObservableCollection<SerialNumber>()
                            {
                                factoryNo,sampleNo,consignationNo,reserveNoOne,reserveNoTwo,dutNo
                            };
                            // All six are passed to the DAO in one collection, including any null
                            // entries.
                            SerialNumberDAO.Update(serialNumberList);


                            // Adds one system log entry for the saved batch under the batch-add
                            // message key.
                            UUTSystemLogHelper.AddSystemLog(UUTList, "LANG_MODULE_UUT_BATCHNEWPROGRESSADDUUTS");
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        foreach (var item in this.UUTList)
                        {
                            // Each entry receives a fresh ID from Cal2Guid in place of its current
                            // one.
                            item.UUTID = Cal2Guid.NewGuid();
                        }
                        return true;
                    }
                }
                else
                    return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 存储之前数据处理
        /// </summary>
        /// <returns></returns>
        internal bool DataProcessBeforeSave()
        {
            // The three checks run in order and the method stops at the first one that fails, each
            // check showing its own message. For example, duplicates within the batch are not
            // reported while field validation still fails.
            if (!this.ValidUUTData())
            {
                return false;
            }
            if (!this.CurrentListIsUnique())
            {
                return false;
            }

            if (!this.ValidUUTUnique())
                return false;

            //如果DUT []大于添加时间，序号会倒序
            int i = -1;
            // factor sets the direction of the time offsets. With IsSameAsAddedDutList false,
            // three UUTs get now, now+1s and now+2s; with it true they get now, now-1s and now-2s.
            // The stored times therefore order the entries either as added or reversed.
            int factor = GlobalParam.Instance.IsSameAsAddedDutList == false ? 1 : -1;
            foreach (DomainModel.UUT uut in this.UUTList)
            {
                i++;
                uut.CreateDate = DateTime.Now.AddSeconds(i * factor);
                uut.UpdateDate = DateTime.Now.AddSeconds(i * factor);
                // The operator is taken from the logged-in user, so LoginUser must be set before
                // saving.
                uut.Operator = GlobalParam.Instance.LoginUser.UserName;
                
                //当保存没有客户的uut[比如复制得到的]，需保存customer，再返回id
                if (uut.Customer == null && !string.IsNullOrWhiteSpace(uut.CustomerText))
                {
                    // Only a UUT with typed CustomerText and no Customer object gets here. A
                    // customer with that name is saved and its NewCustomerID copied to the UUT.
                    // Any exception is passed to ExceptionHelper and the loop continues with the
                    // UUT left without that ID.
                    try
                    {
                        Customer customer = new Customer();
                        customer.Name = uut.CustomerText;
                        customer.CreateDate = DateTime.Now;
                        customer.UpdateDate = DateTime.Now;
                        customer.Operator = GlobalParam.Instance.LoginUser.UserName;
                        if (CustomerDAO.SaveByName(ref customer))
                        {
                            uut.NewCustomerID = customer.NewCustomerID;
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex, false);
                    }
                }

                // A UUT without a usable profile gets one generated here, before Save writes the
                // list.
                if (JudgeProfileNeedChange(uut))
                    this.EditUUTProfile(uut);
            }
            // Returns true whenever the three checks have passed. Customer and profile failures
            // inside the loop do not change the result.
            return true;
        }

        /// <summary>
        /// 改变校准级别
        /// </summary>
        /// <param name="sender"></param>
        private void ManageCalLevel(object sender)
        {
            try
            {
                // The command parameter is cast to a UUT. If it is not one, the null reference
                // raised on the next line ends up in the catch.
                DomainModel.UUT uut = sender as DomainModel.UUT;
                Business.Base.ViewModels.TemperatureUUTCalLevelManagementViewModel vm =
                    new Business.Base.ViewModels.TemperatureUUTCalLevelManagementViewModel(uut.CurrentUUTType, uut.UUTSubType);
                bool? rs = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Management_View", vm);
                // Refreshed whatever the dialog returned. The hook is empty in this class and does
                // something only in a derived type that overrides it.
                this.RefershUUTCalLevelsList();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 自定义指示表误差判定公差
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void CustomIndicatorTolerance(DomainModel.UUT uut)
        {
            try
            {
                // The dialog works on the current tolerance list. Only a true result writes the
                // edited list back and re-serializes it with WriteToBuffer into
                // ToleranceCustomData.
                NewCustomTemperatureToleranceViewModel vm = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance.Tolerances);
                bool? rs = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", vm);
                if (rs.HasValue && rs.Value)
                {
                    uut.CustomTemperatureTolerance.Tolerances = vm.Tolerances;
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 自定义切换误差判定公差
        /// </summary>
        /// <param name="uut"></param>
        private void CustomSwitchErrorTolerance(DomainModel.UUT uut)
        {
            try
            {
                // Same flow as CustomIndicatorTolerance, applied to the second tolerance object
                // and its ToleranceCustomData2 buffer.
                NewCustomTemperatureToleranceViewModel vm = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance2.Tolerances);
                bool? rs = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", vm);
                if (rs.HasValue && rs.Value)
                {
                    uut.CustomTemperatureTolerance2.Tolerances = vm.Tolerances;
                    uut.ToleranceCustomData2 = uut.CustomTemperatureTolerance2.WriteToBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 管理词条
        /// </summary>
        /// <param name="category"></param>
        private void ManageDictionary(DictionaryCategory category)
        {
            // Entries are scoped to this UUT type, except for manufacturer, install mode and
            // install location. Those three open with a null parameter, matching how Initialize
            // loads them without a type ID.
            int? paramID = this.UUTType.UUTTypeID;

            if (category == Cal2.DomainModel.DictionaryCategory.Manufacturer || category == Cal2.DomainModel.DictionaryCategory.InstallMode
                || category == Cal2.DomainModel.DictionaryCategory.InstallLocation)
            {
                paramID = null;
            }

            SystemDictionaryManagementViewModel vm = new SystemDictionaryManagementViewModel(category, paramID);
            // MyViewWindow is passed as the owner window of the dictionary dialog.
            bool? rs = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", vm, MyViewWindow);

            // The bound list is rebuilt from the dialog's entries whatever the dialog returns. A
            // category not handled below leaves every list unchanged.
            ObservableCollection<string> names = new ObservableCollection<string>(vm.SystemDics.Select(t => t.Value).ToList());
            if (category == DictionaryCategory.UUTName)
            {
                this.UUTNames = names;
            }
            else if (category == DictionaryCategory.Specification)
            {
                this.UUTModelList = names;
            }
            else if (category == DictionaryCategory.Manufacturer)
            {
                this.UUTManufacturerNameList = names;
            }
            else if (category == DictionaryCategory.InstallLocation)
            {
                this.UUTInstallLocationList = names;
            }
            else if (category == DictionaryCategory.InstallMode)
            {
                this.UUTInstallModeList = names;
            }
            else if (category == DictionaryCategory.ConnectionType)
            {
                this.UUTConnectionTypeList = names;
            }
            else if (category == DictionaryCategory.OtherInformation)
            {
                this.UUTOtherInformationList = names;
            }            
        }


        /// <summary>
        /// 获取默认的UUT
        /// </summary>
        /// <returns></returns>
        protected DomainModel.UUT GetDefaultUUT()
        {
            // Defaults: temperature process classification, this view model's UUT type, category
            // "1", received now, cyclic calibration every 6 months, and the global default service
            // condition and temperature unit display.
            DomainModel.UUT uut = new DomainModel.UUT();
            uut.UUTClassID = UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS;
            uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(uut.UUTClassID.Value);
            uut.CurrentUUTType = this.UUTType;
            uut.NewCategoryID = "1";
            uut.ReceiveDate = DateTime.Now;
            uut.IsCycleCal = true;
            uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            uut.CalInterval = 6;
            uut.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            uut.InputSignalUnit=GlobalParam.Instance.DefaultTemperatureUnit.Display;
            return uut;
        }

        /// <summary>
        /// 根据Uut获取相应的Cus对象
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        protected Customer GetCustomerByUUT(DomainModel.UUT uut)
        {
            Customer customer = null;
            if (uut != null)
            {
                // Lookup order is NewCustomerID first, then CustomerText by name, then the name of
                // the attached Customer. The result is null for a null UUT, for a UUT with none of
                // the three, or when no loaded customer matches.
                if (!string.IsNullOrEmpty(uut.NewCustomerID))
                {
                    customer = Customers.FirstOrDefault(t => t.NewCustomerID == uut.NewCustomerID);
                }
                else if (!string.IsNullOrEmpty(uut.CustomerText))
                {
                    customer = Customers.Where(t => t.Name == uut.CustomerText).FirstOrDefault();
                }
                else if (uut.Customer != null)
                {
                    customer = Customers.Where(t => t.Name == uut.Customer.Name).FirstOrDefault();

                }
            }
            return customer;

        }

        /// <summary>
        /// 设置Uut的UUT校准级别
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void SetUUTCalLevels(DomainModel.UUT uut)
        {

        }

        /********************以下为判定功能************************************/

        /// <summary>
        /// 判定DUT数据是否重复，包括[本次增加和DataCenter相比]
        /// </summary>
        /// <returns></returns>
        private bool CurrentListIsUnique()
        {
            bool isUnqiue = true;
            string info = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO")
               + Environment.NewLine;

            ObservableCollection<string> errrorList = new ObservableCollection<string>();
            // IsUniqueList checks the whole batch in one call and fills errrorList with the
            // conflicts found. Each conflict is added as an indented "  >" line under the
            // localized heading.
            bool isRepeated = !UUTDAO.IsUniqueList(UUTList, out errrorList);
            if (isRepeated)
            {
                if (errrorList.Count > 0)
                {

                    foreach (var error in errrorList)
                    {
                        info += "  >" + error + Environment.NewLine;
                    }
                }
                isUnqiue = false;
            }

            // Shown as an information box, whereas ValidUUTData and ValidUUTUnique use an error
            // box.
            if (!isUnqiue)
                ACalMessageBox.ShowInfo(info);
            return isUnqiue;
        }

        /// <summary>
        /// 判定是否存在于数据库，保存之前使用
        /// </summary>
        /// <returns></returns>
        private bool ValidUUTUnique()
        {
            bool isUnqiue = true;
            string info = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO")
                + Environment.NewLine;
            // Each UUT is checked on its own through IsUniqueCheck. All failures are collected
            // first, and one message is shown at the end.
            foreach (DomainModel.UUT uut in this.UUTList)
            {
                
                
                //新流程EN添加UUT的时候判断，临时DUT不进行查重
                if(uut.IsTemporaryUUT)
                {
                    // Temporary UUTs are skipped entirely and add nothing to the message.
                    continue;
                }

                ObservableCollection<string> errorList = new ObservableCollection<string>();
                bool isRepeated = !UUTDAO.IsUniqueCheck(uut, out errorList);
                if (isRepeated)
                {
                    if (errorList.Count > 0)
                    {
                        foreach (string error in errorList)
                        {
                            // Each conflict line names the UUT by its SequenceNumber, prefixed
                            // with the localized UUT ID label.
                            info += string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID")+":{0}.  " + error + Environment.NewLine,
                                uut.SequenceNumber);
                        }
                    }
                    isUnqiue = false;
                }                
            }
            if (!isUnqiue)
                ACalMessageBox.ShowError(info);
            return isUnqiue;
        }

        /// <summary>
        /// 验证UUT数据有效性，主要判定是否有空值
        /// </summary>
        /// <returns></returns>
        private bool ValidUUTData()
        {
            bool valid = true;
            string errorMsg = string.Empty;

            // Every UUT is validated, not just those up to the first failure, so the single
            // message lists the problems of all entries at once.
            foreach (DomainModel.UUT uut in this.UUTList)
            {
                if (!ValidSingleUUTData(uut, ref errorMsg))
                {
                    valid = false;
                }
            }

            if (!valid)
                ACalMessageBox.ShowError(errorMsg);
            return valid;
        }

        /// <summary>
        /// 验证分辨力
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public virtual bool IsValidResolution(DomainModel.UUT uut, ref StringBuilder errorMsg)
        {
            // Passes only when Resolution is set and positive: null, 0 or -0.1 fail, while 0.01
            // passes. A failure appends the localized message followed by "!" and a line break.
            bool result =  uut.Resolution.HasValue && uut.Resolution.Value > 0;
            if(!result)
            {            
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION"));
                errorMsg.AppendLine("!");
            }
            return result;
        }

        /// <summary>
        /// 验证单个的UUT信息
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        protected virtual bool ValidSingleUUTData(DomainModel.UUT uut, ref string errorMsg)
        {
            bool valid = true;
            // The name is required only while the DUT name field is visible.
            if (DUTFiledSetting.Instance.DUTNameVisibility
               && string.IsNullOrEmpty(uut.Name))
            {
                errorMsg += string.Format(this.ErrorHeader + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + Environment.NewLine, uut.SequenceNumber);
                valid = false;
            }

            // The factory number is required when its setting says so, except for pressure
            // regulator UUTs.
            if (GlobalParam.Instance.FactoryNoSetting.IsNecessary
                && string.IsNullOrEmpty(uut.FactoryNo)
                && ! (uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR))
            {
                errorMsg += string.Format(this.ErrorHeader + "{1}" + Environment.NewLine, uut.SequenceNumber,
                    GlobalParam.Instance.FactoryNoSetting.Name);
                valid = false;
            }
            if (GlobalParam.Instance.SampleNoSetting.IsNecessary
                && string.IsNullOrEmpty(uut.SampleNo))
            {
                errorMsg += string.Format(this.ErrorHeader + "{1}" + Environment.NewLine, uut.SequenceNumber,
                    GlobalParam.Instance.SampleNoSetting.Name);
                valid = false;
            }
            if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary
                && string.IsNullOrEmpty(uut.ConsignationNo))

            {
                errorMsg += string.Format(this.ErrorHeader + "{1}" + Environment.NewLine, uut.SequenceNumber,
                    GlobalParam.Instance.ConsignationNoSetting.Name);
                valid = false;
            }
            if (GlobalParam.Instance.ReserveNoOneSetting.IsNecessary
                && string.IsNullOrEmpty(uut.ReserveNoOne))
            {
                errorMsg += string.Format(this.ErrorHeader + "{1}" + Environment.NewLine, uut.SequenceNumber,
                    GlobalParam.Instance.ReserveNoOneSetting.Name);
                valid = false;
            }
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary
                && string.IsNullOrEmpty(uut.ReserveNoTwo))
            {
                errorMsg += string.Format(this.ErrorHeader + "{1}" + Environment.NewLine, uut.SequenceNumber,
                    GlobalParam.Instance.ReserveNoTwoSetting.Name);
                valid = false;
            }
            // The DUT number is required only when its setting is both in use and marked
            // necessary.
            if (GlobalParam.Instance.DUTNoSetting.IsUsing
                && GlobalParam.Instance.DUTNoSetting.IsNecessary
                && string.IsNullOrEmpty(uut.DUTNo))
            {
                errorMsg += string.Format(this.ErrorHeader + "{1}" + Environment.NewLine, uut.SequenceNumber,
                 GlobalParam.Instance.DUTNoSetting.Name);
                valid = false;
            }
          
            // A service condition left at Unknown counts as missing.
            if (uut.ServiceCondition == ServiceConditionType.Unknown)
            {
                errorMsg += string.Format(this.ErrorHeader + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + Environment.NewLine,
                    uut.SequenceNumber);
                valid = false;
            }
            // && binds tighter than ||, so this fails when IsCycleCal is null, or when it is true
            // and the interval is not positive, the date type is null, or the type is None. For
            // example, true with interval 0 fails, while false with interval 0 passes.
            if (!uut.IsCycleCal.HasValue || uut.IsCycleCal.Value && (!(uut.CalIntervalObject > 0 && uut.CalIntervalDateTypeObject != null)
                || uut.CalIntervalDateTypeObject == CalibrationIntervalDateType.None))
            {
                errorMsg += string.Format(this.ErrorHeader + LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE") + Environment.NewLine,
                    uut.SequenceNumber);
                valid = false;
            }

            // The message so far is moved into a StringBuilder so that the range check and the
            // overridable resolution check can append to it. These two messages carry no UUT
            // header, only their text and "!".
            StringBuilder strMsg = new StringBuilder(errorMsg);
            if (uut.TemperatureMeasureRange == null || uut.TemperatureMeasureRange.IsEmpty())
            {
                strMsg.Append(LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY"));
                strMsg.AppendLine("!");
                valid = false;
            }

            if (!IsValidResolution(uut, ref strMsg))
            {
                valid = false;
            }
 
            // Written back through ref, so ValidUUTData accumulates the messages of every UUT in
            // one string.
            errorMsg = strMsg.ToString();
            return valid;
        }

        /// <summary>
        /// 判定是否需要重新生成校准规程
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public bool JudgeProfileNeedChange(DomainModel.UUT uut)
        {
            bool isFine = false;
            // Returns true when there are no profile bytes, including an empty array, or when the
            // bytes do not deserialize into a ProcessCalibrationProfile.
            if (uut.CalProfileData == null || uut.CalProfileData.Length == 0)
                isFine = true;
            else
            {
                ProcessCalibrationProfile profile = SerializerFactory.BinaryDeserialize(typeof(ProcessCalibrationProfile), uut.CalProfileData) as ProcessCalibrationProfile;
                if (profile == null)
                    isFine = true;
            }
            return isFine;
        }

        /// <summary>
        /// 编辑UUT校准规程
        /// </summary>
        /// <param name="sender"></param>
        public void EditUUTProfile(object sender)
        {
            try
            {
                DomainModel.UUT uut = sender as DomainModel.UUT;
                if (uut != null)
                {
                    if (uut.CurrentUUTClassification.ClassID == 200) //输出描述模式
                    {
                    }

                    // The helper is built with no existing profile. Its Profile is then
                    // binary-serialized into CalProfileData, replacing any bytes stored before.
                    // Exceptions go to ExceptionHelper, so the caller continues; this includes the
                    // loop in DataProcessBeforeSave.
                    UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, null, false, true, true, MyViewWindow, "");
                    uut.CalProfileData = SerializerFactory.BinarySerialize(helper.Profile).GetBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 编辑UUT校准规程及显示窗口
        /// </summary>
        /// <param name="sender"></param>
        public void EditUUTProfileShowWindow(object sender)
        {
            try
            {
                DomainModel.UUT uut = sender as DomainModel.UUT;
                if (uut != null)
                {
                    if (uut.CurrentUUTClassification.ClassID == 100) //输入信号模式
                    {
                    }


                    // Both ends of the input signal range are needed. Without either one, an
                    // information message is shown and the UUT is left unchanged.
                    if (!uut.InputSignalLRV.HasValue || !uut.InputSignalURV.HasValue)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CONFIG_RANGE_BEFORE_STARTCAL");
                        return ;
                    }

                    ProcessCalibrationProfile profile = null;
                    // A profile is read only when bytes exist. A missing buffer, or bytes that are
                    // not a ProcessCalibrationProfile, leave profile null.
                    if (uut.CalProfileData != null && uut.CalProfileData.Length != 0)
                    {
                        profile = SerializerFactory.BinaryDeserialize(typeof(ProcessCalibrationProfile), uut.CalProfileData) as ProcessCalibrationProfile;
                    }

                    // A stored profile is brought in line with the UUT's current range and unit
                    // before editing. For example, a profile for 0 to 50 on a UUT now set to 0 to
                    // 100 gets URV 100.
                    if (profile != null && (profile.InputSignalLRV != (uut.InputSignalLRV.Value) || profile.InputSignalURV != (uut.InputSignalURV.Value) || profile.InputSignalUnit != uut.InputSignalUnit))
                    {
                        profile.InputSignalLRV = uut.InputSignalLRV.Value;
                        profile.InputSignalURV = uut.InputSignalURV.Value;
                        profile.InputSignalUnit = uut.InputSignalUnit;
                    }


                    // The existing profile, or null, is passed in. The fourth argument is true
                    // only when no stored profile could be read. The result replaces
                    // CalProfileData.
                    UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, profile == null, true, MyViewWindow, "");
                    uut.CalProfileData = SerializerFactory.BinarySerialize(helper.Profile).GetBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }
        /// <summary>
        /// 刷新UutCalLevel的列表
        /// </summary>
        protected virtual void RefershUUTCalLevelsList()
        {

        }

        /// <summary>
        /// 获取序列号[新流程是获取本地序号--就不从数据库中实际获取了]
        /// 如果列表中没有UUT，从数据库获取
        /// </summary>
        protected void GetSerialNumberNewMethod(DomainModel.UUT uut, bool getSerialNumberFromDB)
        {
            try
            {
                //如果从数据库获取
                if (getSerialNumberFromDB)
                {
                    ObservableCollection<SerialNumber> serialList = null;
                    // Six code types are requested in one call. The results are used by position,
                    // so this order must match the six assignments below.
                    ObservableCollection<int> codeTypes
                            = new ObservableCollection<int>() { 100, 200, 300, 700, 800, 1300 };

                    serialList = SerialNumberDAO.GetUUTSerialNumber(codeTypes,
                            uut.CurrentUUTClassification.ClassID, uut.CurrentUUTType.UUTTypeID, uut.Name, false);


                    // If the call returns null or fewer than six serial numbers, the UUT's serial
                    // numbers are left as they were.
                    if (serialList == null || serialList.Count < codeTypes.Count)
                        return;

                    // The text handler is set up with a TextFunctionAssist built from this UUT
                    // before the numbers are assigned.
                    SerialNumber.SetTextFunctionHandler(serialList, new TextFunctionAssist(uut));

                    uut.FactoryNoSerialNumber = serialList[0];
                    uut.SampleNoSerialNumber = serialList[1];
                    uut.ConsignationNoSerialNumber = serialList[2];
                    uut.ReserveNoOneSerialNumber = serialList[3];
                    uut.ReserveNoTwoSerialNumber = serialList[4];
                    uut.DUTNoSerialNumber = serialList[5];


                }
                else //从UUTList去最后一个，直接相加
                {
                    // The previous entry is the last one in UUTList. CreatNewUUT and Copy call
                    // this before appending their UUT, so the previous entry is never the UUT
                    // being numbered.
                    DomainModel.UUT preUUT = UUTList.LastOrDefault();
                    if (preUUT == null)
                    {
                        // For an empty list this recurses once with true and loads the numbers
                        // through the DAO.
                        GetSerialNumberNewMethod(uut, true);
                    }
                    else
                    {
                        uut.FactoryNoSerialNumber = GetIncreasedLocalSerialNumber(preUUT.FactoryNoSerialNumber);
                        uut.SampleNoSerialNumber = GetIncreasedLocalSerialNumber(preUUT.SampleNoSerialNumber);
                        uut.ConsignationNoSerialNumber = GetIncreasedLocalSerialNumber(preUUT.ConsignationNoSerialNumber);
                        uut.ReserveNoOneSerialNumber = GetIncreasedLocalSerialNumber(preUUT.ReserveNoOneSerialNumber);
                        uut.ReserveNoTwoSerialNumber = GetIncreasedLocalSerialNumber(preUUT.ReserveNoTwoSerialNumber);
                        uut.DUTNoSerialNumber = GetIncreasedLocalSerialNumber(preUUT.DUTNoSerialNumber);
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported and not rethrown, so the UUT keeps whatever serial
                // numbers it already had.
                ExceptionHelper.HandleException(ex, false);
            }
        }

        private SerialNumber GetIncreasedLocalSerialNumber(SerialNumber preIncreased)
        {
            // For a null input the result is null, so a number kind the previous UUT lacks stays
            // null on the new one.
            SerialNumber result = null;

            if (preIncreased != null)
            {
                // The object passed in is itself advanced and returned. For example, DataBegin 5
                // with an increment of 1 becomes 6 on that same object.
                result = preIncreased;
                result.DataBegin = preIncreased.DataBegin + preIncreased.DataIncrement;
            }

            return result;
        }

        #endregion
    }
}
