/*
 * Drives a dialog that adds a batch of temperature-instrument UUTs. Choosing a UUT type builds a
 * type-specific feature view model, and that view model owns the UUT list that every command works
 * on. Each path that saves, confirms or calibrates first calls DataProcessBeforeSave and only goes
 * on when it returns true. The paths then differ in where the list goes: UUTDAO with serial-number
 * updates, SearchUUTHelper, or temporary in-memory UUTs. A DUT model management tool is kept in
 * step with the selected type, and it can replace the feature's UUT list before its own save or
 * when it closes.
 */
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using UserPlugsBase;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Dongles.Client.Interfaces;
using Cal2.UserPlugin;
using Cal2.Wpf.Modules.UUT.Constants;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;

    public class AddTemperatureUUTViewModel : ViewModel
    {
        private string _Title;

        public IDelegateCommand AddCommand { get; private set; }

        public IDelegateCommand CopyCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand SaveCommand { get; private set; }

        public IDelegateCommand ConfirmCommand { get; private set; }

        public IDelegateCommand OpenDUTFiledSettingCommand { get; private set; }

        /// <summary>
        /// True only when a feature view model exists and holds more than one UUT. DeleteCommand
        /// uses this as its can-execute test, so the last remaining row cannot be deleted through
        /// the command.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return FeatureViewModel != null ? FeatureViewModel.UUTList.Count > 1 : false;
            }
        }

        private bool _IsUUTManagementEntry = false;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value); }
        }

        /// <summary>
        /// 是否为型号认定界面进入
        /// </summary>
        public bool IsUUTManagementEntry
        {
            get { return _IsUUTManagementEntry; }
            set
            {
                SetPropertyValue(ref _IsUUTManagementEntry, value);
                // The entry flag is also copied to the batch-create wizard so that both views
                // agree on how the dialog was opened; the null-conditional skips the copy while
                // the tool or wizard is not built yet.
                if (this.UcDutModelManagementToolViewModel?.UcBatchCreateDutWithModelWizardViewModel != null)
                {
                    this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.IsUUTManagementEntry = value;
                }
            }
        }

        private ObservableCollection<UUTType> _UUTTypeList;

        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set
            {
                SetPropertyValue(ref _UUTTypeList, value);
            }
        }

        public ObservableCollection<UUT> UUTList
        {
            get
            {
                // With no feature view model, a new empty collection is returned on every call, so
                // anything added to it is not kept.
                if (FeatureViewModel != null && FeatureViewModel.UUTList != null) return FeatureViewModel.UUTList;
                else return new ObservableCollection<UUT>();
            }
        }

        private UUTType _SelectedUUTType;

        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set
            {
                // Only a real change rebuilds the feature view model. The rebuild replaces the
                // previous feature object and the UUT list it held, then moves the management
                // tool's tree selection to the new type. The tool must already exist here, because
                // UpdateSelectedUUTTypeNode uses it without a null check.
                if (SetPropertyValue(ref _SelectedUUTType, value))
                {
                    FeatureViewModel = CreatevFeatureViewModelByUUTType(value);
                    UpdateSelectedUUTTypeNode(this.UcDutModelManagementToolViewModel, SelectedUUTType);
                }
            }
        }

        private BatchTemperatureUUTFeatureViewModelBase _FeatureViewModel;

        public BatchTemperatureUUTFeatureViewModelBase FeatureViewModel
        {
            get { return _FeatureViewModel; }
            set { SetPropertyValue(ref _FeatureViewModel, value); }
        }

        private UUTConfiguration configuration;

        private UcDutModelManagementToolViewModel _DutModelManagementToolViewModel = null;

        private bool _IsDUTInfoSupplement = false;
        public bool IsDUTInfoSupplement
        {
            get { return _IsDUTInfoSupplement; }
            set { this.SetPropertyValue(ref _IsDUTInfoSupplement, value, () => this.IsDUTInfoSupplement); }///DUT信息补充
        }
        /// <summary>
        /// Unique-number kinds for the batch. Only the list-based constructor fills this; the
        /// calibration commands pass it to SearchUUTHelper in UUTResponseMsg.UniqueNoList.
        /// </summary>
        private List<UUTUniqueNumberType> _UniqueNoList = new List<UUTUniqueNumberType>();

        /// <summary>
        /// 是否是访问型号认定段进入的
        /// </summary>
        /// <param name="selectedUUTType"></param>
        /// <param name="isUUTManagementEntry"></param>
        /// <param name="configuration">系统参数</param>
        public AddTemperatureUUTViewModel(UUTType selectedUUTType, bool isUUTManagementEntry, UUTConfiguration configuration = null)
        {
            // Commands are created before the type is selected, so they exist even if no feature
            // view model is ever built. Each handler checks for a null FeatureViewModel.
            AddCommand = new DelegateCommand(Add);
            CopyCommand = new DelegateCommand(Copy);
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            SaveCommand = new DelegateCommand(Save);
            ConfirmCommand = new DelegateCommand(Confirm);
            OpenDUTFiledSettingCommand = new DelegateCommand(OpenDUTFiledSetting);

            StartCalCommand = new DelegateCommand(StartCal);
            SaveAndCalCommand = new DelegateCommand(SaveAndCal);
            ///自动化校准插件
            AddToACalCommand = new DelegateCommand(AddToACal);
            AddInToCalListCommand = new DelegateCommand(AddInToCalList);

            // The management tool is built before SelectedUUTType is assigned below, because the
            // SelectedUUTType setter writes its selected-node properties.
            this.UcDutModelManagementToolViewModel = new UcDutModelManagementToolViewModel();
            this.UcDutModelManagementToolViewModel.CloseRequest += OnCloseDutModelManagementToolView;
            UcBatchCreateDutWithModelWizardViewModel dutPropertyBase = this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel;
            // BeforeSaving lets this view model load the wizard's DUTs into the feature view model
            // and validate them before the wizard saves; see
            // OnBeforeSavingDutModelManagementToolView.
            dutPropertyBase.BeforeSaving += this.OnBeforeSavingDutModelManagementToolView;//直接切换保存UUT前触发
            TabControlLoadedCommand = new DelegateCommand<RoutedEventArgs>(TabControlLoaded);
            TabControlUnloadedCommand = new DelegateCommand<RoutedEventArgs>(TabControlUnloaded);
            //系统参数
            this.configuration = configuration;
            // Only temperature types that are supported for model management are offered.
            UUTTypeList = UUTTypeHelper.GetSupportUUTManagementTemperatureUUTTypes();

            // A type passed in by the caller wins. Otherwise the first listed type is used. If the
            // list is empty or null, no type is selected, FeatureViewModel stays null, and the
            // add, save and calibration handlers do nothing.
            if (selectedUUTType != null)
            {
                SelectedUUTType = selectedUUTType;
            }
            else if (UUTTypeList != null && UUTTypeList.Count > 0)
            {
                SelectedUUTType = UUTTypeList[0];
            }

            // This is set after the type selection so the setter can forward the flag to the
            // wizard of the already-built management tool.
            IsUUTManagementEntry = isUUTManagementEntry;

            // The field-settings view model is created last; OpenDUTFiledSetting fills it from a
            // new template UUT each time it opens.
            DUTFSetting = new DUTFiledsSettingViewModel();
        }

        /// <summary>
        /// Reopens existing UUTs for supplementing their data. The chained constructor reads
        /// uutList[0] before this body runs, so the type comes from the first UUT and the list must
        /// hold at least one item.
        /// </summary>
        public AddTemperatureUUTViewModel(ObservableCollection<UUT> uutList, List<UUTUniqueNumberType> uniqueNoList, bool isUUTManagementEntry) : this(uutList[0].CurrentUUTType, isUUTManagementEntry)
        {
            if (FeatureViewModel != null)
            {
                if (uutList != null && uutList.Count > 0)
                {
                    foreach (UUT uut in uutList)
                    {
                        if (uut != null)
                        {
                            // Clearing UUTID makes the UUTs count as new records: Confirm gives
                            // each UUT with an empty ID a fresh GUID. Every UUT is also reset to
                            // category ID "1", and its UUTCategory becomes the matching entry of
                            // the feature's category list, or null if no entry has that ID.
                            uut.UUTID = string.Empty;
                            uut.NewCategoryID = "1";
                            uut.UUTCategory = FeatureViewModel.UUTCategoryList.Where(t => t.NewCategoryID == uut.NewCategoryID).FirstOrDefault();
                        }
                    }
                }
                // The supplied list replaces the feature's own list, and its order numbers are
                // then reset by SequencingService.
                FeatureViewModel.UUTList = uutList;
                SequencingService.SetCollectionSequence<UUT>(FeatureViewModel.UUTList);
                IsDUTInfoSupplement = true;
                _UniqueNoList = uniqueNoList;
            }
        }

        private void Add()
        {
            if (FeatureViewModel != null) FeatureViewModel.Add();
        }

        private void Copy()
        {
            if (FeatureViewModel != null) FeatureViewModel.Copy();
        }

        private void Delete()
        {
            if (FeatureViewModel != null) FeatureViewModel.Delete();
        }

        /// <summary>
        /// The UUTs are written only after validation passes. If UUTDAO.Save returns false, nothing
        /// else happens and the dialog stays open for another try.
        /// </summary>
        private void Save()
        {
            if (FeatureViewModel != null && FeatureViewModel.DataProcessBeforeSave())
            {
                if (UUTDAO.Save(UUTList.ToList()))
                {
                    // For each of the six number kinds, the SerialNumber with the highest
                    // DataBegin among UUTs that carry that kind is kept. Example: if two UUTs hold
                    // factory-number serials with DataBegin 5 and 8, the one at 8 is picked. A
                    // kind that no UUT carries yields null.
                    var uutWithFactoryNo = UUTList.Where(m => m.FactoryNoSerialNumber != null).OrderByDescending(m => m.FactoryNoSerialNumber?.DataBegin)?.Select(s => s.FactoryNoSerialNumber).FirstOrDefault();

                    var uutWithSampleNo = UUTList.Where(m => m.SampleNoSerialNumber != null).OrderByDescending(m => m.SampleNoSerialNumber?.DataBegin)?.Select(s => s.SampleNoSerialNumber).FirstOrDefault();

                    var uutWithConsignationNo = UUTList.Where(m => m.ConsignationNoSerialNumber != null).OrderByDescending(m => m.ConsignationNoSerialNumber?.DataBegin)?.Select(s => s.ConsignationNoSerialNumber).FirstOrDefault();

                    var uutWithReserveNoOne = UUTList.Where(m => m.ReserveNoOneSerialNumber != null).OrderByDescending(m => m.ReserveNoOneSerialNumber?.DataBegin)?.Select(s => s.ReserveNoOneSerialNumber).FirstOrDefault();

                    var uutWithReserveNoTwo = UUTList.Where(m => m.ReserveNoTwoSerialNumber != null).OrderByDescending(m => m.ReserveNoTwoSerialNumber?.DataBegin)?.Select(s => s.ReserveNoTwoSerialNumber).FirstOrDefault();

                    var uutWithCertificateNo = UUTList.Where(m => m.DUTNoSerialNumber != null).OrderByDescending(m => m.DUTNoSerialNumber?.DataBegin)?.Select(s => s.DUTNoSerialNumber).FirstOrDefault();

                    // The six picks, null entries included, go to SerialNumberDAO.Update in one
                    // collection, followed by a system log entry under the batch-add resource key.
                    // The dialog then closes with a true result.
                    var serialNumbers = new ObservableCollection<SerialNumber>()
                    {
                        uutWithFactoryNo,
                        uutWithSampleNo,
                        uutWithConsignationNo,
                        uutWithReserveNoOne,
                        uutWithReserveNoTwo,
                        uutWithCertificateNo
                    };
                    SerialNumberDAO.Update(serialNumbers);

                    UUTSystemLogHelper.AddSystemLog(UUTList, "LANG_MODULE_UUT_BATCHTEMPERATUREADDUUTS");
                    RaiseCloseRequest(true);
                }
            }
        }

        /// <summary>
        /// Nothing is written to storage. Every UUT is marked temporary, and only UUTs without an
        /// ID get a new GUID, so existing IDs are kept. The dialog then closes with a true result.
        /// </summary>
        private void Confirm()
        {
            if (FeatureViewModel != null && FeatureViewModel.DataProcessBeforeSave())
            {
                foreach (UUT uut in UUTList)
                {
                    uut.IsTemporaryUUT = true;
                    if (string.IsNullOrEmpty(uut.UUTID))
                        uut.UUTID = Cal2Guid.NewGuid();
                }
                RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// Maps the selected UUT type ID to its batch feature view model. Both thermocouple type
        /// IDs share BatchTCFeatureViewModel. Unknown IDs and a null type also fall back to
        /// BatchTCFeatureViewModel, so this never returns null.
        /// </summary>
        private BatchTemperatureUUTFeatureViewModelBase CreatevFeatureViewModelByUUTType(UUTType uutType)
        {
            if (uutType != null)
            {
                switch (uutType.UUTTypeID)
                {
                    //standard
                    case (int)PredefinedUUTType.TC_Standard_6in1n:
                        return new BatchTCFeatureViewModel(uutType, configuration);
                    //transmitter
                    case (int)PredefinedUUTType.TC_Transmitter_6in1n:
                        return new BatchTCFeatureViewModel(uutType, configuration);
                    //standard
                    case (int)PredefinedUUTType.RTD_Standard_6in1n:
                        return new BatchRTDFeatureViewModel(uutType, configuration);
                    case (int)PredefinedUUTType.SPRT_FreezingGasLiquidTripe:
                        return new BatchSPRTFeatureViewModel(uutType, configuration);
                    //标准铂铑 10–铂热电偶
                    case (int)PredefinedUUTType.STD_SPCN_Standard:
                        return new BatchSTDSTCFeatureViewModel(uutType, configuration);
                    //热敏电阻温度计
                    case (int)PredefinedUUTType.Thermistor_Thermometer_Standard:
                        return new BatchThermistorThermometerFeatureViewModel(uutType, configuration);
                    //温度指示控制仪 
                    case (int)PredefinedUUTType.TemperatureIndicationController:
                        return new BatchTemperatureIndicationControllerFeatureViewModel(uutType, configuration);
                    case (int)PredefinedUUTType.TemperatureTransmitter:

                        return new BatchTemperatureTransmitterFeatureViewModel(uutType, configuration);
                    //温度开关
                    case (int)PredefinedUUTType.TemperatureSwitch:
                        return new BatchTemperatureSwitchFeatureViewModel(uutType, configuration);
                    //玻璃液体温度计
                    case (int)PredefinedUUTType.GlassLiquidThermometer:
                        return new BatchGlassLiquidThermometerFeatureViewModel(uutType, configuration);
                    //压力式温度计
                    case (int)PredefinedUUTType.PressureFilledThermometer:
                        return new BatchPressureFilledThermometerFeatureViewModel(uutType, configuration);
                    //双金属温度计示温开关
                    case (int)PredefinedUUTType.BimetalThermometer:
                        return new BatchBimetalThermometerFeatureViewModel(uutType, configuration);
                    //表面温度计
                    case (int)PredefinedUUTType.SurfaceThermometer:
                        return new BatchSurfaceThermometerFeatureViewModel(uutType, configuration);
                    //数显温度计
                    case (int)PredefinedUUTType.DigitalThermometer:
                        return new BatchDigitalThermometerFeatureViewModel(uutType, configuration);
                    //体温计
                    case (int)PredefinedUUTType.ClinicalThermometer:
                        return new BatchClinicalThermometerFeatureViewModel(uutType, configuration);
                    //变压器温度计
                    case (int)PredefinedUUTType.TransformerWindingThermometer:
                        return new BatchTransformerWindingThermometerFeatureViewModel(uutType, configuration);
                    //红外温度计
                    case (int)PredefinedUUTType.InfraredThermometer:
                        return new BatchInfraredThermometerFeatureViewModel(uutType, configuration);
                    case (int)PredefinedUUTType.MedicalElectronicThermometer:
                        return new BatchMedicalElectronicThermometerFeatureViewModel(uutType, configuration);
                    default:
                        return new BatchTCFeatureViewModel(uutType, configuration);
                }
            }
            return new BatchTCFeatureViewModel(uutType, configuration);
        }

        public bool IsXCal
        {
            get
            {
                // True when the installer profile's software version equals XCal.
                return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }

        /// <summary>
        /// 开始校准
        /// </summary>
        public IDelegateCommand StartCalCommand { get; private set; }

        /// <summary>
        /// 保存并校准
        /// </summary>
        public IDelegateCommand SaveAndCalCommand { get; private set; }

        /// <summary>
        /// 加入自动化校准
        /// </summary>
        public IDelegateCommand AddToACalCommand { get; private set; }

        /// <summary>
        /// 加入自动化校准
        /// </summary>
        public IDelegateCommand AddInToCalListCommand { get; private set; }

        /// <summary>
        /// Filled by MEF only when this instance is composed by a container. OpenDUTFiledSetting
        /// calls it directly.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        private DUTFiledsSettingViewModel DUTFSetting = null;

        /// <summary>
        /// The UUTs are saved first only when the user-plugin profile enables auto-save, and the
        /// save result is not checked. Every UUT is flagged as a user-plugin UUT before the dialog
        /// closes.
        /// </summary>
        private void StartCal()
        {
            try
            {
                if (FeatureViewModel != null && FeatureViewModel.DataProcessBeforeSave())
                {
                    if (UserPluginProfile.EnabledAutoSaveUUT)
                    {
                        UUTResponseMsg uutSearchReturnMessage = new UUTResponseMsg() { UUTList = UUTList, UniqueNoList = _UniqueNoList };
                        SearchUUTHelper.SaveUUT(uutSearchReturnMessage, GlobalParam.Instance.LoginUser.NewUserID);
                    }

                    foreach (UUT uut in UUTList)
                        uut.IsUserPluinUUT = true;
                    RaiseCloseRequest(true);
                    // Calibration starts from here only when the dialog was opened from the
                    // model-management entry. It runs after the close request, with
                    // "Module_Class_Home" as the parent view key. Any exception in this method is
                    // logged and not rethrown.
                    if (IsUUTManagementEntry)
                    {
                        TestProgramHelper m = new TestProgramHelper() { ParentViewKey = "Module_Class_Home" };
                        m.StartCalibration(UUTList);
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Unlike StartCal, the save here always happens. The dialog closes and calibration may
        /// start only when SearchUUTHelper.SaveUUT returns true; a failed save leaves the dialog
        /// open.
        /// </summary>
        private void SaveAndCal()
        {
            try
            {
                if (FeatureViewModel != null && FeatureViewModel.DataProcessBeforeSave())
                {
                    UUTResponseMsg uutSearchReturnMessage = new UUTResponseMsg() { UUTList = UUTList, UniqueNoList = _UniqueNoList };
                    var result = SearchUUTHelper.SaveUUT(uutSearchReturnMessage, GlobalParam.Instance.LoginUser.NewUserID);
                    if (result)
                    {
                        RaiseCloseRequest(true);
                        if (IsUUTManagementEntry)
                        {
                            TestProgramHelper m = new TestProgramHelper() { ParentViewKey = "Module_Class_Home" };
                            m.StartCalibration(UUTList);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Saves through the same helper with the extra true argument and closes on success. No
        /// calibration is started from here.
        /// </summary>
        private void AddToACal()
        {
            try
            {
                if (FeatureViewModel != null && FeatureViewModel.DataProcessBeforeSave())
                {
                    UUTResponseMsg uutSearchReturnMessage = new UUTResponseMsg() { UUTList = UUTList, UniqueNoList = _UniqueNoList };
                    var result = SearchUUTHelper.SaveUUT(uutSearchReturnMessage, GlobalParam.Instance.LoginUser.NewUserID, true);
                    if (result)
                    {
                        RaiseCloseRequest(true);
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Hands the UUTs to SearchUUTHelper.AddToCalList instead of saving them, and closes only
        /// on success. Exceptions are logged and swallowed like the other calibration paths.
        /// </summary>
        private void AddInToCalList()
        {
            try
            {
                if (FeatureViewModel != null && FeatureViewModel.DataProcessBeforeSave())
                {
                    UUTResponseMsg uutSearchReturnMessage = new UUTResponseMsg() { UUTList = UUTList, UniqueNoList = _UniqueNoList };
                    var result = SearchUUTHelper.AddToCalList(uutSearchReturnMessage, GlobalParam.Instance.LoginUser.NewUserID, true);
                    if (result)
                    {
                        RaiseCloseRequest(true);
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// A fresh UUT from the current feature view model serves as the template for the
        /// field-settings dialog. It is shown by the view key "DUTFiledsSettingView".
        /// </summary>
        private void OpenDUTFiledSetting()
        {
            DUTFSetting.InitDUTFeatureData(FeatureViewModel.CreatNewUUT());
            _uiVisualizer.ShowDialog("DUTFiledsSettingView", DUTFSetting);
        }
        #region DUT型号管理工具

        /// <summary>
        /// DUT型号管理工具
        /// </summary>
        public UcDutModelManagementToolViewModel UcDutModelManagementToolViewModel
        {
            get { return _DutModelManagementToolViewModel; }
            set { this.SetPropertyValue(ref _DutModelManagementToolViewModel, value, () => this.UcDutModelManagementToolViewModel); }
        }

        /// <summary>
        /// When the management tool closes, its ResultDuts replace the feature's UUT list, and this
        /// dialog closes with a true result.
        /// </summary>
        private void OnCloseDutModelManagementToolView(object sender, CloseRequestEventArgs e)
        {
            FeatureViewModel.UUTList = this.UcDutModelManagementToolViewModel.ResultDuts;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// The wizard's ResultDuts are loaded into the feature view model before validation, so
        /// DataProcessBeforeSave checks exactly the DUTs the wizard is about to save. The
        /// validation result is returned to the wizard.
        /// </summary>
        private bool OnBeforeSavingDutModelManagementToolView(object sender)
        {

            UcBatchCreateDutWithModelWizardViewModel view = sender as UcBatchCreateDutWithModelWizardViewModel;
            FeatureViewModel.UUTList = view.ResultDuts;
            if (!FeatureViewModel.DataProcessBeforeSave())
            {
                return false;
            }

            return true;
        }




        /// <summary>
        /// Builds a two-level tree path: a classification node with no parent, found from the
        /// type's ClassID, and a type node under it. That type node becomes both the selected and
        /// the first node of the tool, and the selected DUT type is set to match.
        /// </summary>
        private void UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel ucDutModelManagementToolViewModel, UUTType dutType)
        {
            var classification = UUTTypeHelper.GetUUTClassification(dutType.ClassID);
            var uutClassificationNode = new UUTClassificationsTreeviewNode(classification, null);

            var uutTypeTreeviewNode = new UUTTypeTreeviewNode(dutType, uutClassificationNode);
            ucDutModelManagementToolViewModel.SelectedUUTTypeNode = uutTypeTreeviewNode;

            ucDutModelManagementToolViewModel.SelectedDutType = dutType;

            ucDutModelManagementToolViewModel.FirstUUTTypeNode = uutTypeTreeviewNode;
        }


        #endregion

        #region TabControl记忆设置
        /// <summary>
        /// TAB活动插入配置记忆
        /// </summary>
        public IDelegateCommand TabControlLoadedCommand { get; private set; }

        /// <summary>
        /// Applies the remembered tab settings to the TabControl that raised the Loaded event.
        /// </summary>
        private void TabControlLoaded(RoutedEventArgs e)
        {
            var tabControl = e.OriginalSource as TabControl;
            TabControlHelper.UpdateTabControlWithConfig(tabControl);

        }

        /// <summary>
        /// TAB活动插入配置记忆
        /// </summary>
        public IDelegateCommand TabControlUnloadedCommand { get; private set; }

        /// <summary>
        /// On unload, the TabControl's current state is written back to the configuration so the
        /// next Loaded can restore it.
        /// </summary>
        private void TabControlUnloaded(RoutedEventArgs e)
        {
            var tabControl = e.OriginalSource as TabControl;
            TabControlHelper.UpdateConfigWithTabControl(tabControl);

        }
        #endregion

    }
}
