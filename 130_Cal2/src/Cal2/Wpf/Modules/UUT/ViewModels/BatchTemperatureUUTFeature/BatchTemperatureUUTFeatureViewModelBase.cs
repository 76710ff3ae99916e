/*
 * Backs a screen where a batch of temperature units under test (UUTs) of one UUT type is entered,
 * edited and prepared for saving. The constructor wires the commands, stores the type and
 * configuration, then fills the lookup lists (names, models, customers, units, resolutions,
 * dictionaries) from the data access objects. Add, Copy and Delete edit UUTList, renumber it
 * through SequencingService, and carry serial numbers forward from the last row. Before a save,
 * DataProcessBeforeSave runs the data checks, the in-list and database uniqueness checks, then
 * stamps times, operator, customer and calibration profile. Many steps are empty virtual hooks
 * that subclasses fill in for their own instrument kind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using DomainTemperatures = Cal2.DomainModel.Temperatures;
using System.Collections.ObjectModel;
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.Core.Extensions;
using Selbera.Domain.Thermology;
using Selbera.Domain;

using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.ViewModels;
using System.Text;
using Cal2.Core.Services;
using Cal2.Util;
using Cal2.DomainModel.Common;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    public class BatchTemperatureUUTFeatureViewModelBase : ViewModel
    {
        /// <summary>
        /// Filled in by MEF composition, not by the constructor, so it is still null during
        /// construction; every dialog here (cal levels, tolerances, dictionaries) is opened through
        /// it.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        #region 成员变量

        /// <summary>
        /// The UUT type the whole batch belongs to; its UUTTypeID selects which names, models,
        /// connection types and other information are loaded.
        /// </summary>
        private UUTType _UUTType;
        /// <summary>
        /// The batch being edited; the selected-index field below indexes into it for Copy and
        /// Delete.
        /// </summary>
        private ObservableCollection<UUT> _UUTList;
        private int _UUTSelectedIndex;
        private List<UUTCategory> _UUTCategoryList;
        private ObservableCollection<string> _UUTNames;
        private ObservableCollection<Customer> _Customers;
        private ObservableCollection<string> _UUTManufacturerNameList;
        private ObservableCollection<string> _UUTModelList;
        List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();//显示在UUT配置界面，右击属性，点击 修改数据维护 弹出的字典分类
        private List<ServiceConditionType> _ServiceConditionTypeList;
        private List<CalibrationIntervalDateType> _CalIntervalTypeList;
        private ObservableCollection<string> _UUTInstallLocationList;
        private ObservableCollection<string> _UUTInstallModeList;
        private ObservableCollection<string> _UUTConnectionTypeList;
        private ObservableCollection<string> _UUTOtherInformationList;
        List<Unit> _TemperatureUnits;
        private ObservableCollection<DomainTemperatures.TemperatureAccuracyType> _SupportAccuracyTypeList;
        private ObservableCollection<DomainTemperatures.TemperatureAccuracyType> _SupportSwitchErrorAccuracyTypeList;
        private ObservableCollection<DomainTemperatures.TemperatureUUTCalibrationLevel> _CalLevelList;
        private ObservableCollection<double> _SupportFullSpanAccuracyList;
        private ObservableCollection<double> _SupportRegularAccuracyList;
        List<double> _ResolutionList;
        /// <summary>
        /// Holds one PropertyObserver per UUT created by CreatNewUUT or Copy, so the handlers
        /// registered on those UUTs keep working while the batch is open.
        /// </summary>
        protected List<PropertyObserver<UUT>> poList = new List<PropertyObserver<UUT>>();
        private bool _IsShowServiceCondition;

        /// <summary>
        /// True only while the UUTSubType handler in CreatNewUUT is calling GraduationTypeChanged;
        /// the direct calls further down CreatNewUUT run with it false, so an override can tell
        /// which path called it.
        /// </summary>
        protected bool _IsGraduationTypeChanged = false;
        #endregion

        #region 属性

        #region 命令

        /// <summary>
        /// 编辑自定义UUT校准点Command
        /// </summary>
        public IDelegateCommand EditUUTProfileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 编辑自定义UUT校准点  带界面
        /// </summary>
        public IDelegateCommand EditUUTProfileShowWindowCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 管理校准点命令
        /// </summary>
        public IDelegateCommand ManageCalLevelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 自定义指示误差容差
        /// </summary>
        public IDelegateCommand CustomIndicatorToleranceCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 自定义切换误差容差
        /// </summary>
        public IDelegateCommand CustomSwitchErrorToleranceCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 子Uut类型改变
        /// </summary>
        public IDelegateCommand SubUUTTypeChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 管理字典命令
        /// </summary>
        public IDelegateCommand ManageDictionaryCommand
        {
            get;
            private set;
        }

        #endregion

        #region 用于显示的属性集合

        /// <summary>
        /// 用于显示的错误头
        /// </summary>
        protected string ErrorHeader
        {
            // Builds a format string whose {0} placeholder takes the UUT sequence number;
            // ValidSingleUUTData appends a field name or a {1} placeholder to it for each failed
            // check.
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ": [{0}] ," + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_VAILD");
            }
        }

        /// <summary>
        /// UUT类型 
        /// </summary>
        public UUTType UUTType
        {
            get { return _UUTType; }
            set { SetPropertyValue(ref _UUTType, value, "UUTType"); }
        }

        /// <summary>
        /// UUT列表
        /// </summary>
        public virtual ObservableCollection<UUT> UUTList
        {
            get { return _UUTList; }
            set
            {
                // The hook runs only when SetPropertyValue reports a change, which Initialize
                // triggers once with the first empty collection.
                if (SetPropertyValue(ref _UUTList, value, "UUTList"))
                {
                    UUTListChangeMethod();
                }
            }
        }

        /// <summary>
        /// UUT列表中选中项下标
        /// </summary>
        public int UUTSelectedIndex
        {
            get { return _UUTSelectedIndex; }
            set { SetPropertyValue(ref _UUTSelectedIndex, value, "UUTSelectedIndex"); }
        }

        /// <summary>
        /// UUT种类列表
        /// </summary>
        public List<UUTCategory> UUTCategoryList
        {
            get { return _UUTCategoryList; }
            set { SetPropertyValue(ref _UUTCategoryList, value, "UUTCategoryList"); }
        }

        /// <summary>
        /// UUT名称列表
        /// </summary>
        public ObservableCollection<string> UUTNames
        {
            get { return _UUTNames; }
            set { SetPropertyValue(ref _UUTNames, value, "UUTNames"); }
        }

        /// <summary>
        /// 客户列表
        /// </summary>
        public ObservableCollection<Customer> Customers
        {
            get { return _Customers; }
            set { SetPropertyValue(ref _Customers, value, "Customers"); }
        }

        /// <summary>
        /// 制造商名称列表
        /// </summary>
        public ObservableCollection<string> UUTManufacturerNameList
        {
            get { return _UUTManufacturerNameList; }
            set { SetPropertyValue(ref _UUTManufacturerNameList, value, "UUTManufacturerNameList"); }
        }

        /// <summary>
        /// 型号列表
        /// </summary>
        public ObservableCollection<string> UUTModelList
        {
            get { return _UUTModelList; }
            set { SetPropertyValue(ref _UUTModelList, value, () => UUTModelList); }
        }

        /// <summary>
        /// 字典分类表
        /// </summary>
        public List<DictionaryCategory> DictionaryCategories
        {
            get { return _DictionaryCategories; }
            set { SetPropertyValue(ref _DictionaryCategories, value, "DictionaryCategories"); }
        }

        /// <summary>
        /// 服务状况类型列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList"); }
        }

        /// <summary>
        /// 校准周期类型列表
        /// </summary>
        public List<CalibrationIntervalDateType> CalIntervalTypeList
        {
            get { return _CalIntervalTypeList; }
            set { SetPropertyValue(ref _CalIntervalTypeList, value, "CalIntervalTypeList"); }
        }

        /// <summary>
        /// 安装位置列表
        /// </summary>
        public ObservableCollection<string> UUTInstallLocationList
        {
            get { return _UUTInstallLocationList; }
            set { SetPropertyValue(ref _UUTInstallLocationList, value, "UUTInstallLocationList"); }
        }

        /// <summary>
        /// 安装方式列表
        /// </summary>
        public ObservableCollection<string> UUTInstallModeList
        {
            get { return _UUTInstallModeList; }
            set { SetPropertyValue(ref _UUTInstallModeList, value, "UUTInstallModeList"); }
        }

        /// <summary>
        /// 连接类型列表
        /// </summary>
        public ObservableCollection<string> UUTConnectionTypeList
        {
            get { return _UUTConnectionTypeList; }
            set { SetPropertyValue(ref _UUTConnectionTypeList, value, () => UUTConnectionTypeList); }
        }

        /// <summary>
        /// 其他信息列表
        /// </summary>
        public ObservableCollection<string> UUTOtherInformationList
        {
            get { return _UUTOtherInformationList; }
            set { SetPropertyValue(ref _UUTOtherInformationList, value, () => UUTOtherInformationList); }
        }

        /// <summary>
        /// 温度单位列表
        /// </summary>
        public List<Unit> TemperatureUnits
        {
            get { return _TemperatureUnits; }
            set { SetPropertyValue(ref _TemperatureUnits, value, "TemperatureUnits"); }
        }

        /// <summary>
        /// 可使用的准确度Type列表
        /// </summary>
        public ObservableCollection<DomainTemperatures.TemperatureAccuracyType> SupportAccuracyTypeList
        {
            get { return _SupportAccuracyTypeList; }
            set { SetPropertyValue(ref _SupportAccuracyTypeList, value, () => SupportAccuracyTypeList); }
        }

        /// <summary>
        /// 可使用的准确度Type列表
        /// </summary>
        public ObservableCollection<DomainTemperatures.TemperatureAccuracyType> SupportSwitchErrorAccuracyTypeList
        {
            get { return _SupportSwitchErrorAccuracyTypeList; }
            set { SetPropertyValue(ref _SupportSwitchErrorAccuracyTypeList, value, () => SupportSwitchErrorAccuracyTypeList); }
        }

        /// <summary>
        /// 是否显示温度准确度Type
        /// </summary>
        public bool IsShowTemperatureAccuracyType
        {
            // Reads the list count directly, so it depends on Initialize having created the list;
            // it is true once at least one accuracy type has been added.
            get { return SupportAccuracyTypeList.Count > 0; }
        }

        /// <summary>
        /// 是否显示温度切换误差准确度Type
        /// </summary>
        public bool IsShowTemperatureSwitchErrorAccuracyType
        {
            // Same rule as IsShowTemperatureAccuracyType, applied to the switch-error accuracy
            // list.
            get { return SupportSwitchErrorAccuracyTypeList.Count > 0; }
        }

        /// <summary>
        /// 校准等级列表
        /// </summary>
        public ObservableCollection<DomainTemperatures.TemperatureUUTCalibrationLevel> CalLevelList
        {
            get { return _CalLevelList; }
            set { SetPropertyValue(ref _CalLevelList, value, "CalLevelList"); }
        }

        public ObservableCollection<double> SupportFullSpanAccuracyList
        {
            get { return _SupportFullSpanAccuracyList; }
            set { SetPropertyValue(ref _SupportFullSpanAccuracyList, value, () => SupportFullSpanAccuracyList); }
        }

        public ObservableCollection<double> SupportRegularAccuracyList
        {
            get { return _SupportRegularAccuracyList; }
            set { SetPropertyValue(ref _SupportRegularAccuracyList, value, () => SupportRegularAccuracyList); }
        }

        /// <summary>
        /// 分度值列表
        /// </summary>
        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// 温度UUT配置
        /// </summary>
        protected UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// 是否显示服务状态
        /// </summary>
        public bool IsShowServiceCondition
        {
            get { return _IsShowServiceCondition; }
            set { SetPropertyValue(ref _IsShowServiceCondition, value, () => IsShowServiceCondition); }
        }
        #endregion

        #endregion

        /// <summary>
        /// Commands are created first, then UUTType is stored before Initialize, because Initialize
        /// reads UUTType.UUTTypeID to load the type-specific name, model, connection and
        /// information lists.
        /// </summary>
        public BatchTemperatureUUTFeatureViewModelBase(UUTType uutType, UUTConfiguration configuration)
        {
            EditUUTProfileCommand = new DelegateCommand<object>(EditUUTProfile);
            EditUUTProfileShowWindowCommand = new DelegateCommand<object>(EditUUTProfileShowWindow);
            ManageCalLevelCommand = new DelegateCommand<object>(ManageCalLevel);
            CustomIndicatorToleranceCommand = new DelegateCommand<UUT>(CustomIndicatorTolerance);
            CustomSwitchErrorToleranceCommand = new DelegateCommand<UUT>(CustomSwitchErrorTolerance);
            SubUUTTypeChangedCommand = new DelegateCommand<UUT>(SubUUTTypeChanged);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);

            UUTType = uutType;
            Configuration = configuration;
            Initialize();
        }

        #region 初始化

        /// <summary>
        /// Fills every lookup list and creates an empty UUTList and empty accuracy lists, so the
        /// properties that read those lists have non-null collections from construction on.
        /// </summary>
        private void Initialize()
        {
            // Assigning through the property fires UUTListChangeMethod for subclasses.
            UUTList = new ObservableCollection<UUT>();
            ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            CalIntervalTypeList = CalibrationIntervalDateType.GetData();
            // The unit list is copied into a new List so later edits to it do not touch the shared
            // unit array.
            TemperatureUnits = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            //从数据库中获取UUT名称列表
            UUTNames = UUTDAO.GetUUTNameList(UUTType.UUTTypeID);
            //从数据库中获取规格型号列表
            UUTModelList = UUTDAO.GetUUTModelList(UUTType.UUTTypeID);

            // Customers loaded here are what GetCustomerByUUT searches when a UUT's customer is
            // resolved.
            Customers = CustomerDAO.GetData();

            SupportAccuracyTypeList = new ObservableCollection<DomainTemperatures.TemperatureAccuracyType>();
            SupportSwitchErrorAccuracyTypeList = new ObservableCollection<DomainTemperatures.TemperatureAccuracyType>();
            SupportFullSpanAccuracyList = new ObservableCollection<double>();
            // The four accuracy lists start empty; filling them is left to subclasses.
            SupportRegularAccuracyList = new ObservableCollection<double>();

            //分度值列表
            ResolutionList = new List<double>()
                    { 
                        1,2,5,
                        0.1,0.2,0.5,
                        0.01,0.02,0.05,
                        0.001,0.002,0.005,
                    };

            //UUT安装方式列表
            ObservableCollection<string> uutInstallMode = new ObservableCollection<string>();
            // The local names match the properties, which is why the assignments below use this.
            // to reach the properties.
            ObservableCollection<string> UUTInstallLocation = new ObservableCollection<string>();
            ObservableCollection<string> UUTManufacturerNameList = new ObservableCollection<string>();
            // One DAO call returns the install mode, install location and manufacturer lists
            // through out parameters; unlike the lists below, no UUT type id is passed, so these
            // three are not filtered by type.
            UUTDAO.GetUUTInstallModeAndManufacturerNameList(out uutInstallMode, out UUTInstallLocation, out UUTManufacturerNameList);
            UUTInstallModeList = uutInstallMode;
            this.UUTManufacturerNameList = UUTManufacturerNameList;
            this.UUTInstallLocationList = UUTInstallLocation;

            // Connection types and other information are loaded per UUT type, the same way
            // ManageDictionary refreshes them.
            UUTConnectionTypeList = UUTDAO.GetConnectionTypeList(this.UUTType.UUTTypeID);
            UUTOtherInformationList = UUTDAO.GetOtherInformationList(this.UUTType.UUTTypeID);

            //获取种类列表
            UUTCategoryList = UUTCategoryDAO.GetData().ToList();

            // The service condition field is shown only when the product's company constant equals
            // that one value; for any other value it stays hidden.
            if (ACalProductInfo.Company == CompanyName.GALBERA)
                IsShowServiceCondition = true;
            else
                IsShowServiceCondition = false;

        }

        #endregion

        #region 内部方法

        #region UUT列表操作



        /// <summary>
        /// 在UUT列表中新增Uut对象
        /// </summary>
        public virtual void Add()
        {
            // CreatNewUUT runs before the UUT is added, so the serial number step inside it sees
            // the previous last row as the UUT to count on from.
            UUT newUUT = CreatNewUUT();
            UUTList.Add(newUUT);
            //重新设置序列号
            SequencingService.SetCollectionSequence(UUTList);
        }

        /// <summary>
        /// 创建一个新的UUT
        /// </summary>
        /// <returns></returns>
        public virtual UUT CreatNewUUT()
        {
            // Builds the next UUT for the batch, starting from the most recently updated UUT of
            // this type in the database or, when there is none, from GetDefaultUUT, then sets
            // serial numbers, category, observers and sub type.
            UUT uut;
            //设置所有属性的默认值
            UUT lastUUT = UUTDAO.GetLastUpdateUUT(this.UUTType);
            if (lastUUT != null)
            {
                // The stored UUT is reused as the template and switched to add status, so saving
                // it inserts a new record with the same field values.
                uut = lastUUT;
                uut.SetAddStatus();

                // Resolves the stored customer against the loaded Customers list and shows its
                // name; when no customer matches, CustomerText keeps what the stored UUT had.
                Customer cus = GetCustomerByUUT(uut);
                if (cus != null)
                    uut.CustomerText = cus.Name;
            }
            else
            {
                //获取默认的UUT
                uut = GetDefaultUUT();
            }
            uut.IsLatestUUT = true;
            // False means the serials are counted on from the last row in the list, or read from
            // the database when the list is empty.
            GetSerialNumberNewMethod(uut, false);

            // An empty NewCategoryID takes the first category; otherwise the matching category is
            // used, and UUTCategory becomes null when no category has that id.
            if (UUTCategoryList != null)
            {
                if (string.IsNullOrEmpty(uut.NewCategoryID))
                {
                    uut.UUTCategory = UUTCategoryList.FirstOrDefault();
                }
                else
                {
                    uut.UUTCategory = UUTCategoryList.Where(t => t.NewCategoryID == uut.NewCategoryID).FirstOrDefault();
                }
            }

            PropertyObserver<UUT> poUUT = new PropertyObserver<UUT>(uut);
            poList.Add(poUUT);
            // Re-runs the sub-type dependent settings whenever the user changes UUTSubType, with
            // the flag raised for the duration of that call.
            poUUT.RegisterHandler(t => t.UUTSubType, u =>
            {
                _IsGraduationTypeChanged = true;
                GraduationTypeChanged(u);
                _IsGraduationTypeChanged = false;
            });

            //切换种类
            if (uut.CurrentUUTType.SubUUTTypeList != null && uut.CurrentUUTType.SubUUTTypeList.Count > 0)
            {
                if (uut.IsNew && !uut.IsLatestUUT)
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
        /// Duplicates the selected UUT as a new row; UUTSelectedIndex must point into UUTList,
        /// otherwise the indexer throws.
        /// </summary>
        internal virtual void Copy()
        {
            UUT uut = UUTList[UUTSelectedIndex];
            UUT uutClone = ObjectCloner.Clone(uut);
            // The clone gets fresh serial numbers counted on from the current last row instead of
            // the source UUT's numbers.
            GetSerialNumberNewMethod(uutClone, false);
            SetUUTCalLevels(uutClone);
            // Each clone gets its own observer so a later sensor type change recomputes that
            // clone's calibration levels.
            PropertyObserver<UUT> poUUT = new PropertyObserver<UUT>(uutClone);
            poList.Add(poUUT);
            //传感器类型改变
            poUUT.RegisterHandler(t => t.SelectedTemperatureSensorType, u =>
            {
                SetUUTCalLevels(u);
            });
            UUTList.Add(uutClone);
            //重新设置序列号
            SequencingService.SetCollectionSequence(UUTList);
        }

        /// <summary>
        /// 温度计种类改变
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void GraduationTypeChanged(UUT uut)
        {
        }

        /// <summary>
        /// UUT列表变化方法
        /// </summary>
        public virtual void UUTListChangeMethod()
        {
        }
        /// <summary>
        /// 删除所选Uut
        /// </summary>
        internal void Delete()
        {
            // The index is saved before removal so the selection can stay at the same position.
            // Example: with 3 rows and row 2 deleted, 2 is no longer below the count of 2, so the
            // selection moves to 1; deleting row 0 of 3 keeps index 0, which now shows the former
            // row 1. Emptying the list sets the index to -1.
            int index = UUTSelectedIndex;
            UUTList.RemoveAt(UUTSelectedIndex);
            if (index >= UUTList.Count)
            {
                UUTSelectedIndex = UUTList.Count - 1;
            }
            else
            {
                UUTSelectedIndex = index;
            }
            // Sequence numbers are reassigned so the remaining rows stay numbered without gaps.
            SequencingService.SetCollectionSequence(UUTList);
        }

        #endregion

        /// <summary>
        /// UUT保存前的防错检验和数据处理
        /// </summary>
        internal bool DataProcessBeforeSave()
        {
            //数据检测
            if (!ValidUUTData()) return false;
            //续写的数据与数据库不会重复
            if (!CurrentListIsUnique()) return false;
            // The three checks run in order and stop at the first failure, each showing its own
            // message box; only when all pass are the UUTs changed.
            if (!ValidUUTUnique()) return false;

            // Gives each UUT a distinct time one second apart. Example with three UUTs: when the
            // global flag is set the offsets are 0, -1 and -2 seconds, so the first row gets the
            // latest time; otherwise they are 0, +1 and +2 seconds.
            int ascending = GlobalParam.Instance.IsSameAsAddedDutList ? -1 : 1;
            double counter = 0;

            //设置状态
            foreach (UUT uut in UUTList)
            {
                uut.CreateDate = DateTime.Now.AddSeconds(counter * ascending);
                uut.UpdateDate = DateTime.Now.AddSeconds(counter * ascending);
                counter = counter + 1; //温度的UUT每个也都要加上时间
                // Every UUT in the batch is stamped with the logged-in user's name as operator.
                uut.Operator = GlobalParam.Instance.LoginUser.UserName;
                // A typed customer name that is not yet linked to a customer is saved by name, and
                // the returned id is linked to the UUT only if SaveByName returns true.
                if (uut.Customer == null && !string.IsNullOrWhiteSpace(uut.CustomerText))
                {
                    try
                    {
                        Customer c = new Customer();
                        c.Name = uut.CustomerText;
                        c.CreateDate = DateTime.Now;
                        c.UpdateDate = DateTime.Now;
                        c.Operator = GlobalParam.Instance.LoginUser.UserName;
                        if (CustomerDAO.SaveByName(ref c))
                        {
                            uut.NewCustomerID = c.NewCustomerID;
                        }
                    }
                    catch (Exception ex)
                    {
                        //并不影响保存，只显示错误的消息
                        ExceptionHelper.HandleException(ex, false);
                    }
                }

                // Runs the profile editor without a window for UUTs whose stored calibration
                // profile is empty or cannot be read back, so each saved UUT carries a profile.
                if (JudgeProfileNeedChange(uut)) EditUUTProfile(uut);
            }
            return true;
        }


        /// <summary>
        /// 管理校准等级
        /// </summary>
        /// <param name="sender">触发的UUT</param>
        private void ManageCalLevel(object sender)
        {
            try
            {
                // The sender is the UUT bound to the command; its type and sub type select the
                // calibration levels shown in the dialog.
                UUT uut = sender as UUT;
                TemperatureUUTCalLevelManagementViewModel viewModel = new TemperatureUUTCalLevelManagementViewModel(uut.CurrentUUTType, uut.UUTSubType);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Management_View", viewModel);
                // The list is refreshed whatever the dialog returned, since levels may have been
                // changed before the dialog closed.
                RefershUUTCalLevelsList();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        /// <summary>
        /// 自定义指示误差容差
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void CustomIndicatorTolerance(UUT uut)
        {
            try
            {
                // The dialog edits the UUT's current indicator tolerances, and this UUT is also
                // passed to it.
                NewCustomTemperatureToleranceViewModel viewModel = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance.Tolerances, uut);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", viewModel);
                // Changes are kept only when the dialog returns true; cancel or close (false or
                // null) leaves the UUT as it was.
                if (ret != null && ret.Value)
                {
                    uut.CustomTemperatureTolerance.Tolerances = viewModel.Tolerances;
                    // The tolerances are written back into ToleranceCustomData as a buffer, so the
                    // stored data matches the edited list.
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 自定义切换误差容差
        /// </summary>
        /// <param name="uut"></param>
        private void CustomSwitchErrorTolerance(UUT uut)
        {
            try
            {
                // Same flow as CustomIndicatorTolerance but for the second tolerance set, which is
                // written to ToleranceCustomData2; here the UUT itself is not passed to the
                // dialog.
                NewCustomTemperatureToleranceViewModel viewModel = new NewCustomTemperatureToleranceViewModel(uut.CustomTemperatureTolerance2.Tolerances);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_Temperature_NewCustomTemperatureToleranceView", viewModel);
                if (ret != null && ret.Value)
                {
                    uut.CustomTemperatureTolerance2.Tolerances = viewModel.Tolerances;
                    uut.ToleranceCustomData2 = uut.CustomTemperatureTolerance2.WriteToBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 获取默认的uut
        /// </summary>
        /// <returns></returns>
        protected UUT GetDefaultUUT()
        {
            // Defaults used when the database has no earlier UUT of this type: temperature
            // classification, the batch's UUT type, category id "1", received today, periodic
            // calibration every 6 months, the global default service condition and a ℃ input unit.
            UUT uut = new UUT();
            uut.UUTClassID = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS;
            uut.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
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
        /// 根据UUT种类查询客户
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        protected Customer GetCustomerByUUT(UUT uut)
        {
            // Looks the customer up in a fixed order: by NewCustomerID, then by CustomerText, then
            // by the name of the attached Customer; the first non-empty source decides and the
            // first match wins. Returns null for a null UUT or when nothing matches.
            Customer cus = null;
            if (uut != null)
            {
                if (!string.IsNullOrEmpty(uut.NewCustomerID))
                {
                    cus = Customers.FirstOrDefault(t => t.NewCustomerID == uut.NewCustomerID);
                }
                else if (!string.IsNullOrEmpty(uut.CustomerText))
                {
                    cus = Customers.Where(t => t.Name == uut.CustomerText).FirstOrDefault();
                }
                else if (uut.Customer != null)//借用历史老数据中的客户
                {
                    cus = Customers.Where(t => t.Name == uut.Customer.Name).FirstOrDefault();
                }
            }
            return cus;
        }

        /// <summary>
        /// 设置UUT校准等级
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void SetUUTCalLevels(UUT uut)
        {
        }

        /// <summary>
        /// 子Uut类型改变
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void SubUUTTypeChanged(UUT uut)
        {
        }


        /// <summary>
        /// 管理字典（自定义配置需要）
        /// </summary>
        private void ManageDictionary(DictionaryCategory category)
        {
            // Manufacturer, install mode and install location are managed with no type id,
            // matching how Initialize loads those three lists without one; every other category is
            // managed for this UUT type.
            int? typeID = UUTType.UUTTypeID;
            if (category == DictionaryCategory.Manufacturer || category == DictionaryCategory.InstallMode || category == DictionaryCategory.InstallLocation)
                typeID = null;
            SystemDictionaryManagementViewModel viewModel = new SystemDictionaryManagementViewModel(category, typeID);
            bool? ret = _uiVisualizer.ShowDialog("Cal2UI_System_DictionaryManagementView", viewModel, MyViewWindow);

            //设置数据
            ObservableCollection<string> results = new ObservableCollection<string>(viewModel.SystemDics.Select(t => t.Value).ToList());

            if (category == DictionaryCategory.UUTName) { UUTNames = results; }
            else if (category == DictionaryCategory.Specification) { this.UUTModelList = results; }
            else if (category == DictionaryCategory.Manufacturer) { UUTManufacturerNameList = results; }
            else if (category == DictionaryCategory.InstallLocation) { UUTInstallLocationList = results; }
            else if (category == DictionaryCategory.InstallMode) { UUTInstallModeList = results; }
            else if (category == DictionaryCategory.ConnectionType) { UUTConnectionTypeList = results; }
            else if (category == DictionaryCategory.OtherInformation) { UUTOtherInformationList = results; }
        }



        #endregion

        #region 数据防错验证

        /// <summary>
        /// 判断验证UUT列表数据
        /// </summary>
        private bool CurrentListIsUnique()
        {
            // Checks the batch against itself through UUTDAO.IsUniqueList and lists each reported
            // conflict under a common header in an information box.
            bool ret = true;
            string message = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";
            ObservableCollection<string> invalidMessages = new ObservableCollection<string>();
            bool isUnique = UUTDAO.IsUniqueList(UUTList, out invalidMessages);
            if (!isUnique)
            {
                if (invalidMessages.Count > 0)
                {
                    foreach (string invalidMsg in invalidMessages)
                    {
                        message += "  >" + invalidMsg + "\r\n";
                    }
                }
                ret = false;
            }
            if (!ret) ACalMessageBox.ShowInfo(message);
            return ret;
        }

        /// <summary>
        /// Checks each UUT against the database; temporary UUTs are skipped. Each reported conflict
        /// is prefixed with the UUT label and its sequence number, and all conflicts are shown
        /// together in one error box.
        /// </summary>
        private bool ValidUUTUnique()
        {
            bool ret = true;
            string message = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAUNIQUEINVALIDINFO") + "\r\n";
            foreach (UUT uut in UUTList)
            {
                if (uut.IsTemporaryUUT) continue;

                ObservableCollection<string> invalidMessage = new ObservableCollection<string>();
                bool isUnique = UUTDAO.IsUniqueCheck(uut, out invalidMessage);
                if (!isUnique)
                {
                    if (invalidMessage.Count > 0)
                    {
                        foreach (string msg in invalidMessage)
                        {
                            message += string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ":{0}.  " + msg + "\r\n", uut.SequenceNumber);
                        }
                    }
                    ret = false;
                }
            }
            if (!ret) ACalMessageBox.ShowError(message);
            return ret;
        }

        /// <summary>
        /// UUT数据完整性检查
        /// </summary>
        private bool ValidUUTData()
        {
            // Every UUT is checked even after one fails, so a single error box lists all problems
            // in the batch.
            bool ret = true;
            string errorMsg = string.Empty;
            foreach (UUT uut in UUTList)
            {
                if (!ValidSingleUUTData(uut, ref errorMsg))
                {
                    ret = false;
                }
            }
            if (!ret) ACalMessageBox.ShowError(errorMsg);
            return ret;
        }

        /// <summary>
        /// 检查单个UUT的数据完整性
        /// </summary>
        protected virtual bool ValidSingleUUTData(UUT uut, ref string errorMsg)
        {
            // Appends one line to errorMsg per failed check and returns false if any check failed;
            // numbered fields are required only when their global setting marks them as necessary.
            bool ret = true;

            //UUT名称  因为提供自定义UUT名称，需要限制判断一下 
            if (DUTFiledSetting.Instance.DUTNameVisibility && string.IsNullOrEmpty(uut.Name))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + "\r\n", uut.SequenceNumber);
                ret = false;
            }

            // The factory number is never required for the pressure regulator type, even when the
            // setting marks it as necessary.
            if (GlobalParam.Instance.FactoryNoSetting.IsNecessary && string.IsNullOrEmpty(uut.FactoryNo) && !(uut.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.FactoryNoSetting.Name);
                ret = false;
            }

            if (GlobalParam.Instance.SampleNoSetting.IsNecessary && string.IsNullOrEmpty(uut.SampleNo))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.SampleNoSetting.Name);
                ret = false;
            }

            if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary && string.IsNullOrEmpty(uut.ConsignationNo))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ConsignationNoSetting.Name);
                ret = false;
            }

            if (GlobalParam.Instance.ReserveNoOneSetting.IsNecessary && string.IsNullOrEmpty(uut.ReserveNoOne))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ReserveNoOneSetting.Name);
                ret = false;
            }

            if (GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary && string.IsNullOrEmpty(uut.ReserveNoTwo))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.ReserveNoTwoSetting.Name);
                ret = false;
            }

            // The DUT number is required only when its setting is both in use and necessary.
            if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsNecessary && string.IsNullOrEmpty(uut.DUTNo))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, GlobalParam.Instance.DUTNoSetting.Name);
                ret = false;
            }

            if (uut.ServiceCondition == ServiceConditionType.Unknown)
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + "\r\n", uut.SequenceNumber);
                ret = false;
            }

            // Fails when the periodic flag is unset, or when it is set and the interval is not
            // positive, the interval type is missing, or the type is None. Example: IsCycleCal
            // true with CalInterval 0 fails; IsCycleCal false passes regardless of the interval.
            if (!uut.IsCycleCal.HasValue || uut.IsCycleCal.Value && (!(uut.CalIntervalObject > 0 && uut.CalIntervalDateTypeObject != null) || uut.CalIntervalDateTypeObject == CalibrationIntervalDateType.None))
            {
                errorMsg = errorMsg + string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE") + "\r\n", uut.SequenceNumber);
                ret = false;
            }

            //B值不能为空
            if (uut.UUTTypeID == UUTTypeConstant.T_THERMISTOR && uut.IsTestBValue)
            {
                if (!uut.OutputSignalLRV.HasValue || !uut.OutputSignalURV.HasValue)
                {
                    errorMsg = errorMsg + string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY") + "\r\n", uut.SequenceNumber);
                    ret = false;
                }
            }

            // The remaining messages go through a StringBuilder so the overridable accuracy and
            // resolution checks can append to the same text; unlike the lines above, these carry
            // no UUT number.
            StringBuilder sb = new StringBuilder(errorMsg);
            //测量下限和上限不能为空并且不能相等
            if (uut.TemperatureMeasureRange == null || uut.TemperatureMeasureRange.IsEmpty())
            {
                sb.Append(LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY"));
                sb.AppendLine("!");
                ret = false;
            }

            //验证准确度
            if (!IsValidAccuracy(uut, ref sb))
            {
                ret = false;
            }
            //验证分度值
            if (!IsValidResolution(uut, ref sb))
            {
                ret = false;
            }
            errorMsg = sb.ToString();

            return ret;
        }

        /// <summary>
        /// 验证精确度是否正确
        /// </summary>
        public virtual bool IsValidAccuracy(UUT uut, ref StringBuilder errorMsg)
        {
            // Defers to the UUT's own temperature accuracy check and adds the empty-accuracy
            // message when it fails.
            if (uut.IsValidTemperatureAccuracy())
                return true;

            errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"));
            errorMsg.AppendLine("!");
            return false;
        }

        /// <summary>
        /// 验证分度值是否正确
        /// </summary>
        public virtual bool IsValidResolution(UUT uut, ref StringBuilder errorMsg)
        {
            // A resolution passes only when it is set and greater than zero; 0.1 passes, 0 or a
            // missing value fails.
            bool ret = uut.Resolution.HasValue && uut.Resolution.Value > 0;
            if (!ret)
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION"));
                errorMsg.AppendLine("!");
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// 判断数据库中的数据格式和当前格式是否有统一性
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public bool JudgeProfileNeedChange(UUT uut)
        {
            // Returns true when no profile bytes are stored, or when the stored bytes do not
            // deserialize to a CalibrationProfileBase; DataProcessBeforeSave then rebuilds the
            // profile.
            bool ret = false;
            if (uut.CalProfileData == null || uut.CalProfileData.Length == 0) ret = true;
            else
            {
                CalibrationProfileBase calProfile = SerializerFactory.BinaryDeserialize(typeof(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
                if (calProfile == null) ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 编辑自定义UUT校准点
        /// </summary>
        /// <param name="sender"></param>
        public void EditUUTProfile(object sender)
        {
            try
            {
                UUT uut = sender as UUT;
                if (uut != null)
                {
                    // The helper is given no existing profile and no window flag, so it builds a
                    // profile for the UUT; the result is serialized into CalProfileData, replacing
                    // what was there.
                    UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, null, false, true, true, MyViewWindow, "");
                    uut.CalProfileData = SerializerFactory.BinarySerialize(helper.Profile).GetBuffer();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported through the handler with false as the second argument, as
                // elsewhere where an operation should not stop the caller.
                ExceptionHelper.HandleException(ex, false);
            }
        }

        public void EditUUTProfileShowWindow(object sender)//带界面 编辑校准点数据
        {
            try
            {
                UUT uut = sender as UUT;
                if (uut != null)
                {
                    // An existing profile is read back when bytes are stored; the helper then
                    // opens its window on it, and is told to create a new profile only when none
                    // could be read.
                    CalibrationProfileBase calProfile = null;
                    if (uut.CalProfileData != null && uut.CalProfileData.Length != 0)
                    {
                        calProfile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData) as CalibrationProfileBase;
                    }
                    UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, calProfile, true, calProfile == null, true, MyViewWindow, "");
                    uut.CalProfileData = SerializerFactory.BinarySerialize(helper.Profile).GetBuffer();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 刷新UUT校准等级列表,用于校准等级管理后的刷新
        /// </summary>
        protected virtual void RefershUUTCalLevelsList()
        {
        }

        /// <summary>
        /// 获取序列号(新方式)
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="getSerialNumberFromDB">为真则从数据库读序列号数据否则根据队列读取</param>
        protected void GetSerialNumberNewMethod(UUT uut, bool getSerialNumberFromDB)
        {
            try
            {
                if (getSerialNumberFromDB)
                {
                    ObservableCollection<SerialNumber> result = null;
                    // The six types are requested in a fixed order, and the result indexes below
                    // rely on that order: factory, sample, consignation, reserve one, reserve two,
                    // then DUT number.
                    ObservableCollection<int> serialNumberTypes = new ObservableCollection<int>() { 100, 200, 300, 700, 800, 1300 };
                    result = SerialNumberDAO.GetUUTSerialNumber(serialNumberTypes, uut.CurrentUUTClassification.ClassID, uut.CurrentUUTType.UUTTypeID, uut.Name, false);

                    // When fewer results than requested come back, the UUT is left unchanged
                    // rather than given a partial set.
                    if (result == null || result.Count < serialNumberTypes.Count) return;
                    // Each returned serial number gets a text helper built from this UUT before it
                    // is assigned.
                    SerialNumber.SetTextFunctionHandler(result, new TextFunctionAssist(uut));

                    uut.FactoryNoSerialNumber = result[0];
                    uut.SampleNoSerialNumber = result[1];
                    uut.ConsignationNoSerialNumber = result[2];
                    uut.ReserveNoOneSerialNumber = result[3];
                    uut.ReserveNoTwoSerialNumber = result[4];
                    uut.DUTNoSerialNumber = result[5];
                }
                else
                {
                    // An empty list has no row to count from, so the method calls itself in
                    // database mode; otherwise each of the six serials is advanced from the last
                    // row.
                    UUT lastUUT = UUTList.LastOrDefault();
                    if (lastUUT == null)
                    {
                        //重新从数据库读取最新的序列号
                        GetSerialNumberNewMethod(uut, true);
                    }
                    else
                    {
                        uut.FactoryNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.FactoryNoSerialNumber);
                        uut.SampleNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.SampleNoSerialNumber);
                        uut.ConsignationNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ConsignationNoSerialNumber);
                        uut.ReserveNoOneSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ReserveNoOneSerialNumber);
                        uut.ReserveNoTwoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.ReserveNoTwoSerialNumber);
                        uut.DUTNoSerialNumber = GetIncreasedLocalSerialNumber(lastUUT.DUTNoSerialNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Advances a serial number by one step: DataBegin becomes DataBegin plus DataIncrement, so
        /// a start of 15 with increment 1 gives 16. A null input gives null, leaving that serial
        /// unset on the new UUT.
        /// </summary>
        private SerialNumber GetIncreasedLocalSerialNumber(SerialNumber preIncreased)
        {
            SerialNumber serialNumber = null;
            if (preIncreased != null)
            {
                serialNumber = preIncreased;
                serialNumber.DataBegin = preIncreased.DataBegin + preIncreased.DataIncrement;
            }
            return serialNumber;
        }
    }
}
