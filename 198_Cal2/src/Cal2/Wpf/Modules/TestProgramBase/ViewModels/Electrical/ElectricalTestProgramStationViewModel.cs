/*
 * Manages one station of an electrical test program: it holds the station's own UUT object, builds
 * a calibration profile and a test panel from it, and keeps the parent test program's shared
 * collections in step with the station. Turning Enabled on or off adds or removes three things:
 * the station's panel (in sequence order), its UUT info in the test configuration, and its
 * optional auto reader. One of the InitializeUUT overloads must run before anything touches
 * UUTPanel. Later edits to the UUT go through UpdateUUTInfo, CopyUUTInfo or the plugin search, and
 * then UpdateUUTPanel or UpdateUUTPanelUUTInfo pushes them into the panel. Commands hand saving
 * and uploading to the panel, look up UUT or order data through user plugins, and open customer
 * and dictionary management. Tasks that are started and not awaited push list data and meter info
 * to the auto reader.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.UserPlugin;
using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
using Cal2.Util;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.UserPlugin;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using UUTInfo = Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// One instance stands for one station. When the station has an auto reader, it shares that
    /// reader with the parent's SolutionAutoReaders list.
    /// </summary>
    public class ElectricalTestProgramStationViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition and used only by NewOrEditCustomer to show the customer
        /// dialog. If composition has not run, that call fails inside the method's try block and
        /// the error goes to ExceptionHelper.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #region 命令

        /// <summary>
        /// 同步信息到专家系統
        /// </summary>
        public IDelegateCommand SynchronizationDataCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 生成数据文件并保存
        /// </summary>
        public IDelegateCommand SaveTestDataCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 生成数据文件并保存
        /// </summary>
        public IDelegateCommand UploadTestDataCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 复制UUT信息到其它站
        /// </summary>
        public IDelegateCommand CopyUUTInfoCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Built without a can-execute delegate, so it stays executable even while calibrating.
        /// </summary>
        public IDelegateCommand NewOrEditCustomerCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Executable only when CanSearchUUTWithUserPlugin is true, that is, when the station is
        /// enabled and the parent is not calibrating.
        /// </summary>
        public IDelegateCommand ViewUserUUTCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 送检单查询
        /// </summary>
        public IDelegateCommand SearchOrderInfoCommand
        {
            get;
            private set;
        }


        /// <summary>
        /// 管理字典
        /// </summary>
        public IDelegateCommand ManageDictionaryCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 客户名称改变时保存到自定义字典
        /// </summary>
        public IDelegateCommand CustomerTextChangedCommand
        {
            get;
            private set;
        }

        #endregion

        #region 屬性
        /// <summary>
        /// Set once in the constructor, which throws if it is null. Most members of this class
        /// dereference it without checking.
        /// </summary>
        private ElectricalTestProgramBaseViewModel _TestProgramViewModel;
        public ElectricalTestProgramBaseViewModel TestProgramViewModel
        {
            get { return _TestProgramViewModel; }
            set { SetPropertyValue(ref _TestProgramViewModel, value, () => this.TestProgramViewModel); }
        }
        /// <summary>
        /// Starts as true, and the setter's side effects run only when SetPropertyValue reports an
        /// actual change. The initial state therefore never inserts the panel; InitializeUUT adds
        /// it directly.
        /// </summary>
        private bool _Enabled = true;
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (SetPropertyValue(ref _Enabled, value, () => this.Enabled))
                {
                    // Re-enabling drops the panel's old CalRecord and rebuilds the profile without
                    // initializing the DUT profile, before the panel goes back into the shared
                    // list.
                    if (_Enabled)
                    {
                        if (!TestProgramViewModel.UUTTestPanels.Contains(UUTPanel))
                        {
                            UUTPanel.CalRecord = null;
                            UpdateUUTPanel(isInitDUTCalibrationProfile: false);
                            //插入的位置與配置中相應站的位置相同
                            var num = TestProgramViewModel.UUTTestPanels.IndexOf(t=>t.SequenceNumber > UUTPanel.SequenceNumber);
                            if (num == -1)
                            {
                                TestProgramViewModel.UUTTestPanels.Add(UUTPanel);
                            }
                            else
                            {
                                TestProgramViewModel.UUTTestPanels.Insert(num, UUTPanel);
                            }
                        }
                        // The Contains checks make enabling idempotent, so the same UUT info or
                        // reader is never added twice.
                        if (!TestProgramViewModel.TestConfiguration.UUTObjects.Contains(UUTPanel.UUTInfo))
                        {
                            TestProgramViewModel.TestConfiguration.UUTObjects.Add(UUTPanel.UUTInfo);
                        }
                        if (AutoReader != null)
                        {
                            if (!TestProgramViewModel.SolutionAutoReaders.Contains(AutoReader))
                            {
                                TestProgramViewModel.SolutionAutoReaders.Add(AutoReader);
                            }
                        }
                    }
                    else
                    {
                        // Disabling removes the panel, the UUT info and the reader. Each removal
                        // is guarded, so repeating it does nothing. UUTPanel must already exist,
                        // because UUTPanel.UUTInfo is read here.
                        if (TestProgramViewModel.UUTTestPanels.Contains(UUTPanel))
                        {
                            TestProgramViewModel.UUTTestPanels.Remove(UUTPanel);
                        }
                        if (TestProgramViewModel.TestConfiguration.UUTObjects.Contains(UUTPanel.UUTInfo))
                        {
                            TestProgramViewModel.TestConfiguration.UUTObjects.Remove(UUTPanel.UUTInfo);
                        }
                        if (AutoReader != null)
                        {
                            if (TestProgramViewModel.SolutionAutoReaders.Contains(AutoReader))
                            {
                                TestProgramViewModel.SolutionAutoReaders.Remove(AutoReader);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// False while the parent is calibrating or before a parent is attached, so stations cannot
        /// be switched on or off mid-run.
        /// </summary>
        public bool CanSetEnabled
        {
            get
            {
                if (TestProgramViewModel == null)
                    return false;
                return !TestProgramViewModel.IsCalibratingStatus;
            }
        }

        /// <summary>
        /// 該工作站的名字  如：A100 ,A200, A1,A2 etc...
        /// </summary>
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => this.Name); }
        }
        /// <summary>
        /// Assigned only by the constructor in this class. It stays null for stations created
        /// without a reader.
        /// </summary>
        private AutoReaderViewModel _AutoReader;
        public AutoReaderViewModel AutoReader
        {
            get { return _AutoReader; }
            set { SetPropertyValue(ref _AutoReader, value, () => this.AutoReader); }
        }

        private UUTTestPanelViewModelBase _UUTPanel;
        public UUTTestPanelViewModelBase UUTPanel
        {
            get { return _UUTPanel; }
            set { SetPropertyValue(ref _UUTPanel, value, () => this.UUTPanel); }
        }
        /// <summary>
        /// Set to true together with AutoReader in the constructor. When it is true, AutoReader can
        /// be treated as non-null.
        /// </summary>
        private bool _IsAutoReader = false;
        public bool IsAutoReader
        {
            get { return _IsAutoReader; }
            set { SetPropertyValue(ref _IsAutoReader, value, () => this.IsAutoReader); }
        }

        /// <summary>
        /// 记录当前DUT信息
        /// </summary>
        private UUT _UUT;
        /// <summary>
        /// Holds the station's own object, produced by Clone in InitializeUUT. CopyUUTInfo hands
        /// other stations a further Clone of it.
        /// </summary>
        public UUT UUT
        {
            get { return _UUT; }
            set
            {
                // The property name is passed as a string. RaiseUUTChanged raises the same
                // notification after edits made to fields of this instance, because those edits
                // never pass through this setter.
                SetPropertyValue(ref _UUT, value, "UUT");
            }
        }

        /// <summary>
        /// Filled once, when the object is constructed, from
        /// DictionaryCategory.GetDictionaryCategories().
        /// </summary>
        private List<DictionaryCategory> _DictionaryCategories = DictionaryCategory.GetDictionaryCategories();
        /// <summary>
        /// 字典类型List
        /// </summary>
        public List<DictionaryCategory> DictionaryCategories
        {
            get { return _DictionaryCategories; }
            set { SetPropertyValue(ref _DictionaryCategories, value, () => this.DictionaryCategories); }
        }

        /// <summary>
        /// This class never assigns this list or the other suggestion lists below. Only
        /// CustomerNameList is rebuilt here, by SetCustomerNameList.
        /// </summary>
        private ObservableCollection<string> _UUTNameList;
        /// <summary>
        /// 待校器具名称列表
        /// </summary>
        public ObservableCollection<string> UUTNameList
        {
            get { return _UUTNameList; }
            set { SetPropertyValue(ref _UUTNameList, value, () => this.UUTNameList); }
        }

        private List<ServiceConditionType> _ServiceConditionTypeList;
        public List<ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, () => this.ServiceConditionTypeList); }
        }

        private ObservableCollection<string> _UUTManufacturerNameList;
        /// <summary>
        /// 待校器具厂家列表
        /// </summary>
        public ObservableCollection<string> UUTManufacturerNameList
        {
            get { return _UUTManufacturerNameList; }
            set { SetPropertyValue(ref _UUTManufacturerNameList, value, () => this.UUTManufacturerNameList); }
        }
        private ObservableCollection<string> _UUTModelList;
        public ObservableCollection<string> UUTModelList
        {
            get { return _UUTModelList; }
            set { SetPropertyValue(ref _UUTModelList, value, () => this.UUTModelList); }
        }

        private ObservableCollection<string> _CustomerNameList;
        /// <summary>
        /// 客户名称列表
        /// </summary>
        public ObservableCollection<string> CustomerNameList
        {
            get { return _CustomerNameList; }
            set { SetPropertyValue(ref _CustomerNameList, value, () => this.CustomerNameList); }
        }


        private ObservableCollection<string> _UUTInstallLocationList;
        /// <summary>
        /// 安装地点列表
        /// </summary>
        public ObservableCollection<string> UUTInstallLocationList
        {
            get { return _UUTInstallLocationList; }
            set { SetPropertyValue(ref _UUTInstallLocationList, value, () => this.UUTInstallLocationList); }
        }

        private ObservableCollection<string> _UUTInstallModeList;
        /// <summary>
        /// 安装方式列表
        /// </summary>
        public ObservableCollection<string> UUTInstallModeList
        {
            get { return _UUTInstallModeList; }
            set { SetPropertyValue(ref _UUTInstallModeList, value, () => this.UUTInstallModeList); }
        }

        private ObservableCollection<string> _UUTConnectionTypeList;
        /// <summary>
        /// 接线方式列表
        /// </summary>
        public ObservableCollection<string> UUTConnectionTypeList
        {
            get { return _UUTConnectionTypeList; }
            set { SetPropertyValue(ref _UUTConnectionTypeList, value, () => this.UUTConnectionTypeList); }
        }

        private ObservableCollection<string> _UUTOtherInformationList;
        /// <summary>
        /// 其他信息列表
        /// </summary>
        public ObservableCollection<string> UUTOtherInformationList
        {
            get { return _UUTOtherInformationList; }
            set { SetPropertyValue(ref _UUTOtherInformationList, value, () => this.UUTOtherInformationList); }
        }

        private bool _IsScannerWorkingAtCurrentStation = false;
        public bool IsScannerWorkingAtCurrentStation
        {
            get { return _IsScannerWorkingAtCurrentStation; }
            set { SetPropertyValue(ref _IsScannerWorkingAtCurrentStation, value, () => IsScannerWorkingAtCurrentStation); }
        }
        private bool _IsShowTestResult = true;
        public bool IsShowTestResult
        {
            get { return _IsShowTestResult; }
            set { SetPropertyValue(ref _IsShowTestResult, value, () => IsShowTestResult); }
        }

        /// <summary>
        /// Needs a reader station that is enabled and whose camera is not in the middle of
        /// connecting. When IsAutoReader is true the constructor has set AutoReader, so the
        /// dereference below relies on that.
        /// </summary>
        public bool CanSynchronizationData
        {
            get
            {
                if (IsAutoReader && Enabled)
                {
                    return !AutoReader.IsConntectingCamera;
                }
                return false;
            }
        }

        /// <summary>
        /// Copying needs at least one other enabled station besides this one, and no calibration in
        /// progress.
        /// </summary>
        public bool CanCopyUUTInfo
        {
            get
            {
                if (!Enabled)
                {
                    return false;
                }
                else
                {
                    if (_TestProgramViewModel != null)
                    {
                        // Example: three stations with one disabled gives a count of 2, so copying
                        // is allowed. If this is the only enabled station the count is 1, and the
                        // command is disabled.
                        return !_TestProgramViewModel.IsCalibratingStatus && (_TestProgramViewModel.TestProgramStations.Where(t => t.Enabled)).Count() > 1;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Same gate as CanCopyUUTInfo, minus the station count.
        /// </summary>
        public bool CanSearchUUTWithUserPlugin
        {
            get
            {
                if (!Enabled)
                {
                    return false;
                }
                else
                {
                    if (_TestProgramViewModel != null)
                    {
                        return !_TestProgramViewModel.IsCalibratingStatus;
                    }
                    return false;
                }
            }
        }

        public bool CanSaveTestData
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    // The && chain short-circuits, so UUT members are read only when UUT is
                    // non-null. Example: a ToleranceLevelSelectedItem of NaN, or a reader still
                    // recognizing DUT info, disables both save and upload.
                    return UUT != null 
                        && UUT.CurrentUUTType != null
                        && !double.IsNaN(UUT.ToleranceLevelSelectedItem)
                        && UUT.IsValialRange()
                        && UUT.IsValialAccuracy()
                        && !_TestProgramViewModel.IsCalibratingStatus
                        && (!IsAutoReader || !AutoReader.IsRecognizingDutInfo);
                }
                // Without a parent view model nothing can be saved.
                return false;
            }
        }

        #endregion

        /// <summary>
        /// 颁给显示客户窗体使用的构造函数
        /// </summary>
        /// <param name="pressureTestProgram"></param>
        public ElectricalTestProgramStationViewModel(ElectricalTestProgramBaseViewModel pressureTestProgram)
            : this(pressureTestProgram, null)
        {
        }

        /// <summary>
        /// A null parent throws ArgumentNullException. Each command's can-execute delegate reads
        /// the matching Can* property on every query. A null autoReader leaves IsAutoReader false
        /// and AutoReader null.
        /// </summary>
        public ElectricalTestProgramStationViewModel(ElectricalTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
        {
            if (pressureTestProgram == null)
            {
                throw new ArgumentNullException("TestProgramViewModel");
            }
            TestProgramViewModel = pressureTestProgram;
            SynchronizationDataCommand = new DelegateCommand(SynchronizationData, () => this.CanSynchronizationData);
            SaveTestDataCommand = new DelegateCommand(SaveTestData, () => this.CanSaveTestData);
            UploadTestDataCommand = new DelegateCommand(UploadTestData, () => this.CanSaveTestData);
            CopyUUTInfoCommand = new DelegateCommand(CopyUUTInfo, () => this.CanCopyUUTInfo);
            NewOrEditCustomerCommand = new DelegateCommand(NewOrEditCustomer);
            ViewUserUUTCommand = new DelegateCommand(ViewUserUUT, () => this.CanSearchUUTWithUserPlugin);
            SearchOrderInfoCommand = new DelegateCommand(SearchOrderInfo);
            ManageDictionaryCommand = new DelegateCommand<DictionaryCategory>(ManageDictionary);
            CustomerTextChangedCommand = new DelegateCommand(CustomerTextChanged);

            // Loaded once per station from ServiceConditionType.GetServiceConditionType().
            ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            if (autoReader != null)
            {
                IsAutoReader = true;
                AutoReader = autoReader;
            }
        }

        /// <summary>
        /// Precondition: uut is non-null, because Clone is called on it right away. The sequence
        /// is: fill defaults on the clone, build the profile and panel without initializing the DUT
        /// profile, wire the reader to the new panel, then append the panel. Appending skips the
        /// ordered insert that the Enabled setter uses.
        /// </summary>
        public virtual void InitializeUUT(UUT uut)
        {
            // The station works on the object returned by Clone, so later assignments to UUT
            // fields do not go to the caller's instance.
            UUT = uut.Clone();
            InitializeUUTDefaultValue(UUT);
            UpdateUUTPanel(isInitDUTCalibrationProfile: false);
            if (AutoReader != null)
            {
                AutoReader.UUTPanel = UUTPanel;
                AutoReader.CropImageSideLength = 300;
            }
            TestProgramViewModel.UUTTestPanels.Add(UUTPanel);
        }


        /// <summary>
        /// Unlike the UUT overload, this one skips InitializeUUTDefaultValue and UpdateUUTPanel.
        /// The parent builds the panel straight from the record, and no profile bytes are written
        /// to UUT here.
        /// </summary>
        public virtual void InitializeUUT(CalibrationRecord record)
        {
            UUT = record.UUTInfo.ConvertToUUT().Clone();
            // The converted UUT gets a new identifier, separate from the one carried in the
            // record's UUTInfo.
            UUT.UUTID = Cal2Guid.NewGuid();
            this.UUTPanel = TestProgramViewModel.CreateUUTTestPanel(record);
            if (AutoReader != null)
            {
                AutoReader.UUTPanel = UUTPanel;
            }
            TestProgramViewModel.UUTTestPanels.Add(UUTPanel);
        }

        /// <summary>
        /// Guards on the argument but edits the UUT property. Both InitializeUUT paths that call it
        /// pass UUT itself, so the two refer to the same object.
        /// </summary>
        protected virtual void InitializeUUTDefaultValue(UUT uut)
        {
            if (uut == null)
                return;
            if (string.IsNullOrEmpty(UUT.Name))
            {
                UUT.Name = TestProgramViewModel.TestConfiguration.UUTType.Name;
            }

            // A customer is resolved only when no customer text is set. The lookup tries
            // NewCustomerID against the parent's cache first, then the name of an existing
            // Customer object. Otherwise it takes the first cached customer, or null if the cache
            // is empty. A lookup that finds nothing also leaves Customer null.
            if (string.IsNullOrEmpty(UUT.CustomerText))
            {
                if (!string.IsNullOrEmpty(UUT.NewCustomerID))
                {
                    UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault(t => t.NewCustomerID == UUT.NewCustomerID);
                }
                else if (!string.IsNullOrEmpty(UUT.CustomerText))
                {
                    UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault(t => t.Name == UUT.CustomerText);
                }
                else if (UUT.Customer != null)
                {
                    UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault(t => t.Name == UUT.Customer.Name);
                }
                else
                {
                    UUT.Customer = TestProgramViewModel.CustomerListCache.FirstOrDefault();
                }
            }
            // An Unknown service condition is replaced by the global default.
            if (UUT.ServiceCondition == ServiceConditionType.Unknown)
            {
                UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            }

            // If either the interval value or its date type is missing, both are reset together by
            // SetDefaultCalInterval.
            if (!UUT.CalInterval.HasValue || !UUT.CalIntervalDateType.HasValue)
            {
                SetDefaultCalInterval(uut);
            }

            // The parent's business type is applied only when it is not set globally, the UUT has
            // none yet, and the parent's type is known.
            if (!TestProgramViewModel.StationSetting.GlobalConfigBusinessType && !UUT.BusinessTypeID.HasValue && TestProgramViewModel.BusinessType != BusinessType.Unknow)
            {
                UUT.BusinessTypeID = TestProgramViewModel.BusinessType.TypeID;
            }
        }

        /// <summary>
        /// 设置默认校准项目使用年限
        /// </summary>
        /// <param name="uut"></param>
        protected virtual void SetDefaultCalInterval(UUT uut)
        {
            // Looks up a period definition for this UUT and writes it to the UUT property. If
            // nothing is found, the fallback is 12 months.
            var definition = CalibratingPeriodDAO.GetData(uut);
            if (definition != null)
            {
                UUT.CalIntervalObject = definition.Value;
                UUT.CalIntervalDateTypeObject = definition.DateType;
            }
            else
            {
                UUT.CalIntervalObject = 12;
                UUT.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            }
        }

        /// <summary>
        /// 把专家系统中的信息显示到此站上。新添加UUT时专家系统中的“待校器具厂家列表”“待校器具名称列表”自动更新 
        /// 与  “刷新信息”功能相同
        /// </summary>
        private void SynchronizationData()
        {
            // Does nothing for stations without a reader. Otherwise it sends the parent's cached
            // manufacturer and name lists to the reader.
            if (AutoReader != null)
            {
                AutoReader.SetGageArchive(TestProgramViewModel.UUTManufacturerNameListCache, TestProgramViewModel.UUTNameListCache);
            }
        }

        /// <summary>
        /// 生成数据文件并保存
        /// </summary>
        private void SaveTestData()
        {
            // All saving work happens in the panel. This command only routes to it.
            UUTPanel.SaveUUTPanelTestData();
        }

        /// <summary>
        /// 生成数据文件稍后上传
        /// </summary>
        private void UploadTestData()
        {
            UUTPanel.UploadUUTPanelTestData();
        }

        /// <summary>
        /// 复制UUT信息到其它站
        /// </summary>
        private void CopyUUTInfo()
        {
            // Each station in the list is cast to this type. Targets are the enabled stations
            // whose panel differs from this one, so this station is skipped by comparing panels.
            if (TestProgramViewModel.TestProgramStations.Count > 1)
            {
                foreach (ElectricalTestProgramStationViewModel t in TestProgramViewModel.TestProgramStations)
                {
                    if (t.Enabled && t.UUTPanel != UUTPanel)
                    {
                        var uut = UUT.Clone();
                        // The target's UpdateUUTInfo stores this empty UUTID as its ModelID, so
                        // copied stations end with an empty ModelID and a null UUTID. Passing
                        // checkDutInfo false overwrites every field, blanks included, and
                        // copyOtherInfo true also copies customer and number fields.
                        uut.UUTID = string.Empty;
                        t.UpdateUUTInfo(uut, false, true, false);
                        // UpdateUUTInfo changes only the target's UUT, so its panel has to be
                        // refreshed explicitly here.
                        t.UpdateUUTPanelUUTInfo();
                    }
                }
            }
        }

        /// <summary>
        /// The dialog is shown modally over the parent's window. After it closes, ManageCustomer on
        /// the parent refreshes customer data. Any exception goes to ExceptionHelper.
        /// </summary>
        private void NewOrEditCustomer()
        {
            try
            {
                CustomerManageViewModel viewmodel = new CustomerManageViewModel();
                _uiVisualizer.ShowDialog("CAL2UI_BASEDATA_CUSTOMER_MANAGE_VIEW", viewmodel, this.TestProgramViewModel.MyViewWindow);
                TestProgramViewModel.ManageCustomer();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Only runs when the plugin profile enables UUT search. FuncCode is compared in upper
        /// case. CALIBRATION and SAVEUUT_CALIBRATION load the first returned UUT into this station
        /// and rebuild the panel; they also save it first when auto-save is on or the code is
        /// SAVEUUT_CALIBRATION. TASK_DOWNLOAD loads without saving. ADDTOCALLIST and SAVEUUT only
        /// persist the data and leave the station unchanged. Any other code does nothing.
        /// </summary>
        private void ViewUserUUT()
        {
            try
            {
                if (UserPluginProfile.EnabledSerachUserUUT)
                {
                    UUTResponseMsg rsp = UserPluginHelper.SearchUUT(TestProgramViewModel.TestConfiguration.UUTType.UUTTypeID, false);
                    if (rsp != null)
                    {
                        if (rsp.FuncCode.ToUpper().Equals("CALIBRATION") || rsp.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                        {
                            if (UserPluginProfile.EnabledAutoSaveUUT || rsp.FuncCode.ToUpper().Equals("SAVEUUT_CALIBRATION"))
                            {
                                SearchUUTHelper.SaveUUT(rsp, GlobalParam.Instance.LoginUser.NewUserID, false);
                            }
                            // UUTList[0] requires at least one UUT in the response. An empty list
                            // ends up in the catch below. UpdateUUTPanel runs with its defaults,
                            // so the DUT profile is initialized as well.
                            UpdateUUTInfo(rsp.UUTList[0], true, true, true);
                            UpdateUUTPanel();
                        }
                        else if (rsp.FuncCode.ToUpper().Equals("TASK_DOWNLOAD"))
                        {
                            UpdateUUTInfo(rsp.UUTList[0], true, true, true);
                            UpdateUUTPanel();
                        }
                        else
                        {
                            if (rsp.FuncCode.ToUpper().Equals("ADDTOCALLIST"))
                                SearchUUTHelper.AddToCalList(rsp, GlobalParam.Instance.LoginUser.NewUserID, true);
                            else if (rsp.FuncCode.ToUpper().Equals("SAVEUUT"))
                                SearchUUTHelper.SaveUUT(rsp, GlobalParam.Instance.LoginUser.NewUserID, true);
                        }
                    }
                    else
                    {
                        // A null response means nothing was found. The message closes itself after
                        // a 3-second countdown.
                        ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MESSAGE_NO_UUT"), 3);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Looks up the order by the UUT's ConsignationNo. UUT must be non-null, and there is no
        /// try/catch here, unlike the other plugin calls.
        /// </summary>
        private void SearchOrderInfo()
        {
            if (UserPluginProfile.EnableSearchOrderInfo)
            {
                OrderInfoResponseMsg rsp = UserPluginHelper.SearchOrderInfo(TestProgramViewModel.TestConfiguration.UUTType, UUT.ConsignationNo);
                if (rsp != null && rsp.IsSuccess && rsp.OrderInfo != null)
                {
                    using (var context = Cal2.DataAccess.Cal2Context.CreateInstance(false))
                    {
                        // Reuses a stored customer with exactly the same name when there is one;
                        // otherwise a new Customer object is created below. Address and contacts
                        // are overwritten only when the order supplies them.
                        var selveno = context.Customers.FirstOrDefault(t => t.Name == rsp.OrderInfo.CustomerName);
                        UUT.CustomerText = rsp.OrderInfo.CustomerName;
                        if (!string.IsNullOrEmpty(rsp.OrderInfo.CustomerName))
                        {
                            if (selveno == null)
                            {
                                selveno = new Customer();
                            }
                            selveno.Name = rsp.OrderInfo.CustomerName;
                            if (!string.IsNullOrEmpty(rsp.OrderInfo.CustomerAddress))
                                selveno.Address = rsp.OrderInfo.CustomerAddress;
                            if (!string.IsNullOrEmpty(rsp.OrderInfo.CustomerContacts))
                                selveno.Contacts = rsp.OrderInfo.CustomerContacts;
                            UUT.Customer = selveno;
                        }
                    }
                }
                else
                {
                    // On any failure, both the customer text and the Customer object are cleared.
                    // The message is the plugin's ErrorMsg when there is a response, and a
                    // not-found text when there is none.
                    UUT.CustomerText = string.Empty;
                    UUT.Customer = null;
                    if (rsp != null)
                    {
                        ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), rsp.ErrorMsg, 3);
                    }
                    else
                    {
                        ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_CUSTOMER_NOT_FIND"), 3);
                    }
                }
            }
        }

        /// <summary>
        /// 把专家系统中的信息显示到此站上。新添加UUT时专家系统中的“待校器具厂家列表”“待校器具名称列表”自动更新 
        /// 与此界面的  “刷新信息”功能相同
        /// </summary>
        public void SynchronizationDataToAutoReader()
        {
            // Started with Task.Factory.StartNew and not awaited, so the method returns before the
            // reader is queried.
            Task.Factory.StartNew(() =>
            {
                // Runs only for reader stations where at least one of the parent's caches has
                // entries.
                if (IsAutoReader && AutoReader != null && ((TestProgramViewModel?.UUTManufacturerNameListCache?.Count > 0) || (TestProgramViewModel?.UUTNameListCache?.Count > 0)))
                {
                    var dutInfo = AutoReader.GetGageArchive();
                    // The reader's archive is replaced only when it is missing or one of its lists
                    // is empty. Example: 5 manufacturers but 0 names pushes both cached lists
                    // again; non-empty lists on both sides leave the reader untouched.
                    if (dutInfo == null || dutInfo.Manufacturers == null || dutInfo.Manufacturers.Count == 0 || dutInfo.Names == null || dutInfo.Names.Count == 0)
                    {
                        AutoReader.SetGageArchive(TestProgramViewModel.UUTManufacturerNameListCache, TestProgramViewModel.UUTNameListCache);
                    }
                }
            });
        }

        /// <summary>
        /// Does nothing when UUT is null. With no profile passed, it builds one. If the parent has
        /// a profile, date, verifier and environment are copied from it. If not, it builds a fresh
        /// profile, loads the parent's environment info, and stamps the current time and the
        /// logged-in user. The panel is created once and reused on later calls.
        /// </summary>
        public void UpdateUUTPanel(CalibrationProfileBase calibrationProfile = null, bool isInitDUTCalibrationProfile = true)
        {
            if (UUT == null)
                return;
            if (calibrationProfile == null)
            {
                if (TestProgramViewModel.CalibrationProfile != null)
                {
                    calibrationProfile = CreateCalibrationProfile(UUT, TestProgramViewModel.CalibrationProfile);
                    if (null != calibrationProfile)
                    {
                        SetInfoFromCalibrationProfile(calibrationProfile, TestProgramViewModel.CalibrationProfile);
                    }
                }
                else
                {
                    calibrationProfile = this.CreateCalibrationProfile(this.UUT, null);
                    // LoadEnvironmentInfo gets the profile before the null check below. The base
                    // CreateCalibrationProfile never returns null, but overrides might.
                    TestProgramViewModel.LoadEnvironmentInfo(calibrationProfile);
                    if (calibrationProfile != null)
                    {
                        calibrationProfile.CalibrationDate = DateTime.Now;
                        calibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                    }
                }
            }

            if (calibrationProfile != null)
            {
                // The serialized profile is written to UUT before the panel is created or
                // refreshed from UUT below.
                UUT.CalProfileData = SerializerFactory.BinarySerialize(calibrationProfile).GetBuffer();
            }

            if (UUTPanel == null)
            {
                UUTPanel = TestProgramViewModel.CreateUUTTestPanel(UUTInfo.UUTBaseInfo.CreateInstance(UUT));
            }

            // Refreshes the panel's UUT info from UUT; this also runs the ClearDataWhenFieldHidden
            // hook and wires the auto reader.
            UpdateUUTPanelUUTInfo();

            // Cleared after every rebuild, so the panel does not keep a calibration record from
            // the previous UUT data.
            UUTPanel.CalRecord = null;

            if (isInitDUTCalibrationProfile)
            {
                // The DUT profile initialization runs through DispatcherInvoke. Callers that pass
                // false, such as InitializeUUT and the Enabled setter, skip it.
                DispatcherInvoke(() => {
                    TestProgramViewModel.InitDUTCalibrationProfile(UUTPanel);
                });
            }
        }

        /// <summary>
        /// Only electrical panels support communication setup. For any other panel type this does
        /// nothing.
        /// </summary>
        public void InitialUUTPanelCommunication()
        {
            if (UUTPanel is ElectricalUUTTestPanelViewModelBase)
            {
                ((ElectricalUUTTestPanelViewModelBase)UUTPanel).InitialUUTPanelCommunication();
            }
        }

        /// <summary>
        /// Runs the hidden-field hook once after the configuration has been saved.
        /// </summary>
        public void UpdateStationInfoAfterSaveConfig()
        {
            ClearDataWhenFieldHidden();
        }

        /// <summary>
        /// Empty in this class. Besides the call after a configuration save, it runs at the start
        /// of every UpdateUUTPanelUUTInfo, so overrides can blank hidden fields before the panel
        /// parses UUT.
        /// </summary>
        public virtual void ClearDataWhenFieldHidden()
        {

        }

        /// <summary>
        /// Ignores both arguments and always returns a new ElectricalCalibrationProfile. Overrides
        /// can build a different profile from the UUT and the parent's profile.
        /// </summary>
        protected virtual CalibrationProfileBase CreateCalibrationProfile(UUT uut, CalibrationProfileBase profile)
        {
            return new ElectricalCalibrationProfile();
        }

        /// <summary>
        /// calibrationProfile must be non-null; a null original leaves it unchanged. In range mode,
        /// GlobalDAO fills the environment first, and then the place and the three ranges from the
        /// original overwrite what it set. Otherwise the single temperature, humidity and
        /// atmosphere values and their units are copied.
        /// </summary>
        public void SetInfoFromCalibrationProfile(CalibrationProfileBase calibrationProfile, CalibrationProfileBase originalCalibrationProfile)
        {
            if (null != originalCalibrationProfile)
            {
                calibrationProfile.CalibrationDate = originalCalibrationProfile.CalibrationDate;
                calibrationProfile.Verifier = originalCalibrationProfile.Verifier;
                if (originalCalibrationProfile.IsEnvironmentRange)
                {
                    GlobalDAO.GetEnvironmentInfo(calibrationProfile);
                    calibrationProfile.CalPlace = originalCalibrationProfile.CalPlace;
                    calibrationProfile.EnvitonmentTemperatureRange = originalCalibrationProfile.EnvitonmentTemperatureRange;
                    calibrationProfile.EnvitonmentHumidityRange = originalCalibrationProfile.EnvitonmentHumidityRange;
                    calibrationProfile.EnvitonmentAtmosphereRange = originalCalibrationProfile.EnvitonmentAtmosphereRange;
                }
                else
                {
                    calibrationProfile.Temperature = originalCalibrationProfile.Temperature;
                    calibrationProfile.TemperatureUnit = originalCalibrationProfile.TemperatureUnit;
                    calibrationProfile.Humidity = originalCalibrationProfile.Humidity;
                    calibrationProfile.AtmosphereValue = originalCalibrationProfile.AtmosphereValue;
                    calibrationProfile.AtmosphereUnit = originalCalibrationProfile.AtmosphereUnit;
                }
            }
        }

        /// <summary>
        /// UUTPanel and UUT must both be set. The order matters: the hidden-field hook runs first,
        /// so ParseUUT reads the already cleared data, and the data format is applied after
        /// parsing.
        /// </summary>
        public void UpdateUUTPanelUUTInfo()
        {
            ClearDataWhenFieldHidden();
            UUTPanel.UUTInfo.ParseUUT(UUT);
            UUTPanel.SetUUTDataFormat();
            if (AutoReader != null)
            {
                AutoReader.UUTPanel = UUTPanel;
                if (UUT.IsValidUUT())
                {
                    Task.Factory.StartNew(() =>
                    {
                        // Polls for up to 10 seconds until the camera is no longer connecting,
                        // then calls SetMeterInfo once. Example: if the connection finishes after
                        // 3 seconds, meter info is sent at about 3 seconds; if it is still
                        // connecting at 10 seconds, meter info is never sent.
                        var endTime = DateTime.Now.AddSeconds(10);
                        while (endTime >= DateTime.Now)
                        {
                            // The comparison is with false, so a reader that became null gives
                            // null here and keeps the loop running until the time limit.
                            if (AutoReader?.IsConntectingCamera == false)
                            {
                                AutoReader.SetMeterInfo();
                                break;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// A null source does nothing. With checkDutInfo true, only non-empty source fields are
        /// merged in, and a business type is taken only if it is present. With checkDutInfo false,
        /// the listed fields are overwritten as they are, nulls and empty strings included.
        /// copyOtherInfo adds consignation, DUT number, service condition, customer, sample and
        /// reserve numbers under the same rule for each branch.
        /// </summary>
        public virtual void UpdateUUTInfo(UUT uut, bool checkDutInfo = true, bool copyOtherInfo = false, bool isAutoGenerateModel = true)
        {
            if (uut == null)
            {
                return;
            }

            //将uut.UUTID赋值给ModelID，表示此对象已是专家库中的机具，此后获取/保存EntityID时，ID为uut.UUTID
            UUT.ModelID = uut.UUTID;
            // Clearing UUTID goes with the ModelID assignment above. Example: when called from
            // CopyUUTInfo the source's UUTID is empty, so the target ends with an empty ModelID
            // and a null UUTID.
            UUT.UUTID = null;
            UUT.IsTemplate = false;
            UUT.IsDutModel = false;
            UUT.UUTSubType = uut.UUTSubType;
            if (checkDutInfo)
            {
                if (uut.BusinessTypeID.HasValue)
                {
                    BusinessType type = BusinessType.Parse(uut.BusinessTypeID.Value);
                    if (type != BusinessType.Unknow)
                    {
                        UUT.BusinessTypeID = uut.BusinessTypeID.Value;
                    }
                }
                if (!string.IsNullOrEmpty(uut.Name))
                {
                    UUT.Name = uut.Name;
                }
                if (!string.IsNullOrEmpty(uut.FactoryNo))
                {
                    UUT.FactoryNo = uut.FactoryNo;
                }
                if (!string.IsNullOrEmpty(uut.ManufacturerName))
                {
                    UUT.ManufacturerName = uut.ManufacturerName;
                }
                if (!string.IsNullOrEmpty(uut.Model))
                {
                    UUT.Model = uut.Model;
                }
                if (uut.BusinessTypeID.HasValue)
                {
                    UUT.BusinessTypeID = uut.BusinessTypeID;
                }

                if (copyOtherInfo)
                {
                    if (!string.IsNullOrEmpty(uut.ConsignationNo))
                    {
                        UUT.ConsignationNo = uut.ConsignationNo;
                    }
                    if (!string.IsNullOrEmpty(uut.DUTNo))
                    {
                        UUT.DUTNo = uut.DUTNo;
                    }
                    if (uut.ServiceCondition != ServiceConditionType.Unknown)
                    {
                        UUT.ServiceCondition = uut.ServiceCondition;
                    }
                    if (uut.Customer != null)
                    {
                        UUT.Customer = uut.Customer;
                    }
                    if (!string.IsNullOrEmpty(uut.CustomerText))
                    {
                        UUT.CustomerText = uut.CustomerText;
                    }
                    if (!string.IsNullOrEmpty(uut.SampleNo))
                    {
                        UUT.SampleNo = uut.SampleNo;
                    }
                    if (!string.IsNullOrEmpty(uut.ReserveNoOne))
                    {
                        UUT.ReserveNoOne = uut.ReserveNoOne;
                    }
                    if (!string.IsNullOrEmpty(uut.ReserveNoTwo))
                    {
                        UUT.ReserveNoTwo = uut.ReserveNoTwo;
                    }
                }
            }
            else
            {
                UUT.Name = uut.Name;
                UUT.FactoryNo = uut.FactoryNo;
                UUT.ManufacturerName = uut.ManufacturerName;
                UUT.Model = uut.Model;
                UUT.BusinessTypeID = uut.BusinessTypeID;
                if (uut.BusinessTypeID.HasValue)
                {
                    BusinessType type = BusinessType.Parse(uut.BusinessTypeID.Value);
                    UUT.BusinessTypeID = uut.BusinessTypeID;
                }
                if (copyOtherInfo)
                {
                    UUT.ConsignationNo = uut.ConsignationNo;
                    // In overwrite mode the DUT number is copied only when the station's DUTNo
                    // field configuration allows it.
                    if (TestProgramViewModel.StationSetting.DUTNoFieldConfig.IsCopy)
                        UUT.DUTNo = uut.DUTNo;
                    UUT.ServiceCondition = uut.ServiceCondition;
                    UUT.Customer = uut.Customer;
                    UUT.CustomerText = uut.CustomerText;
                    UUT.SampleNo = uut.SampleNo;
                    UUT.ReserveNoOne = uut.ReserveNoOne;
                    UUT.ReserveNoTwo = uut.ReserveNoTwo;
                }
            }
            // Every edit above changed fields of the existing UUT instance, so the property change
            // has to be raised explicitly for bindings to refresh.
            RaiseUUTChanged();
        }

        /// <summary>
        /// 管理字典
        /// </summary>
        private void ManageDictionary(DictionaryCategory category)
        {
            // Dictionary management is handled entirely by the parent view model.
            TestProgramViewModel.ManageDictionary(category);
        }

        /// <summary>
        /// 客户名称改变时保存到自定义字典
        /// </summary>
        protected virtual void CustomerTextChanged()
        {
            try
            {
                if (UUT != null)
                    UUT.Customer = null;
            }
            catch
            { }
        }

        /// <summary>
        /// customers must not be null: the Select below uses it even when the guard above skipped
        /// the lookup. Example: with customers A and B and CustomerText "B", Customer becomes the B
        /// entry. With "C", a new unsaved Customer named C is created. With empty text, Customer is
        /// left as it was.
        /// </summary>
        public void SetCustomerNameList(ObservableCollection<Cal2.DomainModel.Customer> customers)
        {
            if (UUT != null && customers?.Count > 0)
            {
                var selveno = customers != null ? customers.FirstOrDefault(t => t.Name == UUT.CustomerText) : null;
                if (selveno != null)
                {
                    UUT.Customer = selveno;
                }
                else
                {
                    if (!string.IsNullOrEmpty(UUT.CustomerText))
                    {
                        UUT.Customer = new Customer() { Name = UUT.CustomerText };
                    }
                }
            }

            CustomerNameList = new ObservableCollection<string>(customers.Select(t => t.Name));
        }

        /// <summary>
        /// Used after fields of UUT are edited in place; replacing the whole object goes through
        /// the UUT setter instead.
        /// </summary>
        public void RaiseUUTChanged()
        {
            RaisePropertyChanged("UUT");
        }
    }
}
