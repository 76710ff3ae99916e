/*
 * Backs a dialog for adding thermohygrometer units under test in a batch. It combines a
 * type-specific BatchThermohygrometerUUTFeatureViewModel with a DUT model management tool. The
 * constructor creates the tool before selecting a type, because the SelectedUUTType setter both
 * rebuilds the feature view model and pushes the type into the tool's tree nodes. Every save path
 * first validates through the feature view model, then saves through it or through SearchUUTHelper
 * together with the stored unique-number list; all paths but StartCal close only after a
 * successful save. When the tool closes or its wizard is about to save, the tool's result units
 * replace the feature view model's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.ViewModels.BatchThermohygrometerUUTFeature;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Core.Services;
using UserPlugsBase;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.CommonResx.Treeview;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class AddThermohygrometerUUTViewModel : ViewModel
    {
        private bool _IsUUTManagementEntry = false;
        /// <summary>
        /// Stays empty unless the report-supplement constructor supplies a list; it is sent along
        /// with every SearchUUTHelper save below.
        /// </summary>
        private List<UUTUniqueNumberType> _UniqueNoList = new List<UUTUniqueNumberType>();
        private bool _IsDUTInfoSupplement = false;
        #region Command

        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand CopyCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand OpenDUTFiledSettingCommand { get; private set; }
        /// <summary>
        /// True only with a feature view model holding more than one unit, so DeleteCommand can
        /// never remove the last unit; with Count 1 it is false.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (this.FeatureViewModel != null)
                {
                    return this.FeatureViewModel.UUTList.Count > 1;
                }
                return false;
            }
        }

        #endregion

        #region Property

        private string _Title;
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._Title, value, () => this.Title);
            }
        }

        /// <summary>
        /// 是否来源于Setup界面中UUT管理入口（区分两个入口的打开图片对话框的初始路径）
        /// </summary>
        public bool IsUUTManagementEntry
        {
            get
            {
                return _IsUUTManagementEntry;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsUUTManagementEntry, value, () => this.IsUUTManagementEntry);

                // Keeps the model wizard's flag in step with this one. The constructor creates the
                // tool before this setter first runs, so the forward reaches the wizard from the
                // start.
                if (this.UcDutModelManagementToolViewModel?.UcBatchCreateDutWithModelWizardViewModel != null)
                {
                    this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.IsUUTManagementEntry = value;
                }
            }
        }

        private ObservableCollection<UUTType> _UUTTypeList;
        public ObservableCollection<UUTType> UUTTypeList
        {
            get
            {
                return this._UUTTypeList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<UUTType>>(ref this._UUTTypeList, value, () => this.UUTTypeList);
            }
        }

        /// <summary>
        /// Every save path below reads its units through this property. Without a feature view
        /// model it returns a new, unattached empty collection.
        /// </summary>
        public ObservableCollection<DomainModel.UUT> UUTList
        {
            get
            {
                if (this.FeatureViewModel != null && this.FeatureViewModel.UUTList != null)
                    return this.FeatureViewModel.UUTList;
                return new ObservableCollection<DomainModel.UUT>();
            }
        }

        private UUTType _SelectedUUTType;
        public UUTType SelectedUUTType
        {
            get
            {
                return this._SelectedUUTType;
            }
            set
            {
                // Only a real change rebuilds the feature view model and resyncs the tool's type
                // nodes, so reselecting the same type keeps the units already entered.
                if (this.SetPropertyValue<UUTType>(ref this._SelectedUUTType, value, () => this.SelectedUUTType))
                {
                    this.FeatureViewModel = CreatevFeatureViewModelByUUTType(value);
                    UpdateSelectedUUTTypeNode(this.UcDutModelManagementToolViewModel, SelectedUUTType);
                }
            }
        }

        private BatchThermohygrometerUUTFeatureViewModel _FeatureViewModel;
        public BatchThermohygrometerUUTFeatureViewModel FeatureViewModel
        {
            get
            {
                return this._FeatureViewModel;
            }
            set
            {
                this.SetPropertyValue<BatchThermohygrometerUUTFeatureViewModel>(ref this._FeatureViewModel, value, () => this.FeatureViewModel);
            }
        }

        /// <summary>
        /// 是否为新版本的aCal
        /// 用于判断是否显示【开始校准】按钮。老版本不显示【开始校准】按钮，新版本显示【开始校准】按钮
        /// 同时将【保存】按钮改名为【保存数据】，将【确定】按钮改名为【保存修改】
        /// </summary>
        public bool IsXCal
        {
            get
            {                 
                // Read from the installer profile on every get rather than cached.
                return Wpf.ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal;
            }
        }

        /// <summary>
        /// 是否为报告补录页面过来的
        /// </summary>
        public bool IsDUTInfoSupplement
        {
            get
            {
                return _IsDUTInfoSupplement;
            }
            set
            {
                this.SetPropertyValue(ref _IsDUTInfoSupplement, value, () => this.IsDUTInfoSupplement);
                
            }
        }

        #endregion

        #region 开始校准和BITS命令
        public IDelegateCommand StartCalCommand { get; private set; }


        public IDelegateCommand SaveAndCalCommand { get; private set; }

        public IDelegateCommand AddToACalCommand { get; private set; }//保存并加入校准计划

        public IDelegateCommand AddInToCalListCommand { get; private set; }//保存并加入，（临时表，不需要上传，等以后上传结果后再上传）

        #endregion

        /// <summary>
        /// 依赖注入
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        private DUTFiledsSettingViewModel DUTFSetting = null;

        #region Constructor
        public AddThermohygrometerUUTViewModel(UUTType selectedUUTType, bool isUUTManagementEntry)
        {
            // Commands
            this.SaveCommand = new DelegateCommand(Save);
            this.ConfirmCommand = new DelegateCommand(Confirm);
            AddCommand = new DelegateCommand(Add);
            CopyCommand = new DelegateCommand(Copy);
            DeleteCommand = new DelegateCommand(Delete, () => this.CanDelete);
            OpenDUTFiledSettingCommand = new DelegateCommand(OpenDUTFiledSetting);
            StartCalCommand = new DelegateCommand(StartCal);
            SaveAndCalCommand = new DelegateCommand(SaveAndCal);
            AddToACalCommand = new DelegateCommand(AddToACal);
            AddInToCalListCommand = new DelegateCommand(AddInToCalList);
            // This must come before the type selection below, because the SelectedUUTType setter
            // hands this tool to UpdateSelectedUUTTypeNode. It must also come before
            // IsUUTManagementEntry is set, because that setter forwards the flag to the tool's
            // wizard.
            this.UcDutModelManagementToolViewModel = new UcDutModelManagementToolViewModel();
            this.UcDutModelManagementToolViewModel.CloseRequest += OnCloseDutModelManagementToolView;
            // The wizard's BeforeSaving result comes from
            // OnBeforeSavingDutModelManagementToolView, so the wizard gets the same validation as
            // the other save paths here.
            this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.BeforeSaving += OnBeforeSavingDutModelManagementToolView;
            TabControlLoadedCommand = new DelegateCommand<RoutedEventArgs>(TabControlLoaded);
            TabControlUnloadedCommand = new DelegateCommand<RoutedEventArgs>(TabControlUnloaded);

            // With a null caller type, the first supported type is selected. With a null or empty
            // list nothing is selected and FeatureViewModel stays null.
            UUTTypeList = UUTTypeHelper.GetSupportUUTManagementThermohygrometerUUTTypes();
            if (selectedUUTType != null)
            {
                this.SelectedUUTType = selectedUUTType;
            }
            else if (this.UUTTypeList != null && this.UUTTypeList.Count > 0)
            {
                this.SelectedUUTType = this.UUTTypeList[0];
            }
            IsUUTManagementEntry = isUUTManagementEntry;//default is false

            DUTFSetting = new DUTFiledsSettingViewModel();

        }

        /// <summary>
        /// 用于自动补录报告时，初始化350系列数据
        /// </summary>
        /// <param name="uutList"></param>
        /// <param name="uniqueNoList"></param>
        public AddThermohygrometerUUTViewModel(ObservableCollection<DomainModel.UUT> uutList, List<UUTUniqueNumberType> uniqueNoList, bool isUUTManagementEntry)
            : this(uutList[0].CurrentUUTType, isUUTManagementEntry)
        {

            // The chained constructor selected the first unit's CurrentUUTType, so the feature
            // view model matches that type. If no feature view model was created, the passed units
            // and unique numbers are not stored.
            if (this.FeatureViewModel != null)
            {
                if (uutList != null && uutList.Count > 0)
                {
                    foreach (var item in uutList)
                    {
                        if (item != null)
                        {
                            // Each non-null unit's UUTID is cleared and its NewCategoryID set to
                            // "1". UUTCategory becomes the first category in the feature view
                            // model's list with that ID, or null when none matches.
                            item.UUTID = string.Empty;

                            item.NewCategoryID = "1";
                            item.UUTCategory = this.FeatureViewModel.UUTCategoryList.Where(t => t.NewCategoryID == item.NewCategoryID).FirstOrDefault();
                        }
                    }
                }
               
                // The passed units become the feature list and are then sequenced. The dialog is
                // marked as a report supplement, and the unique numbers are kept for the
                // SearchUUTHelper saves.
                this.FeatureViewModel.UUTList = uutList;
                SequencingService.SetCollectionSequence<DomainModel.UUT>(this.FeatureViewModel.UUTList);
                IsDUTInfoSupplement = true;
                this._UniqueNoList = uniqueNoList;
            }

        }

        #endregion

        #region Function

        /// <summary>
        /// Save and close screen
        /// </summary>
        private void Save()
        {
            if (this.FeatureViewModel != null)
            {
                // Save and Confirm differ only in the flag passed to the feature view model's
                // Save; a false return keeps the dialog open.
                if (this.FeatureViewModel.Save(true))
                {
                    RaiseCloseRequest(true);
                }
            }
        }

        private void Confirm()
        {
            if (this.FeatureViewModel != null)
            {
                if (this.FeatureViewModel.Save(false))
                {
                    RaiseCloseRequest(true);
                }
            }
        }

        private void Add()
        {
            if (this.FeatureViewModel != null)
                this.FeatureViewModel.Add();
        }

        private void Copy()
        {
            if (this.FeatureViewModel != null)
                this.FeatureViewModel.Copy();
        }

        private void Delete()
        {
            if (this.FeatureViewModel != null)
                this.FeatureViewModel.Delete();
        }

        /// <summary>
        /// 根据uut类型创建uut特性视图模型
        /// </summary>
        /// <param name="uutType"></param>
        /// <returns></returns>
        private BatchThermohygrometerUUTFeatureViewModel CreatevFeatureViewModelByUUTType(UUTType uutType)
        {
            if (uutType != null)
            {
                // Digital, transmitter, sensor and dew-point IDs each map to their own feature
                // view model. Any other ID, and a null type, get the mechanical one built with the
                // same argument.
                switch (uutType.UUTTypeID)
                {
                    case UUTTypeConstant.TH_DIGITAL:
                        return new BatchDigitalFeatureViewModel(uutType);
                    case UUTTypeConstant.TH_TRANSMITTER:
                        return new BatchTransmitterFeatureViewModel(uutType);
                    case UUTTypeConstant.TH_SENSOR:
                        return new BatchSensorFeatureViewModel(uutType);
                    case UUTTypeConstant.TH_DEWPOINTMETER:
                        return new BatchDewPointFeatureViewModel(uutType);

                    default:
                        return new BatchMechanicalFeatureViewModel(uutType);
                }
            }
            return new BatchMechanicalFeatureViewModel(uutType);
        }

        /// <summary>
        /// 打开DUT的信息设置界面
        /// </summary>
        private void OpenDUTFiledSetting()
        {
            // Each opening seeds the reused settings view model with a new unit from the current
            // feature view model.
            DUTFSetting.InitDUTFeatureData(FeatureViewModel.CreatNewUUT());
            _uiVisualizer.ShowDialog("DUTFiledsSettingView", DUTFSetting);
        }


        #endregion

        #region 开始校准和BITS命令实现

        private void StartCal()
        {
            try
            {
                // Validation comes first. A null feature view model or a false
                // DataProcessBeforeSave ends the command with nothing saved and the dialog still
                // open.
                if (FeatureViewModel == null || !FeatureViewModel.DataProcessBeforeSave())
                    return; //数据验证有问题，则不管往后的

                //1、自动保存UUT
                if (UserPluginProfile.EnabledAutoSaveUUT)
                {
                    UUTResponseMsg reponseMsg = new UUTResponseMsg()
                    {
                        UUTList = this.UUTList,
                        UniqueNoList = this._UniqueNoList
                    };

                    SearchUUTHelper.SaveUUT(reponseMsg, GlobalParam.Instance.LoginUser.NewUserID, false);
                }

                //2、开始校准处理
                foreach (var uut in UUTList)
                    uut.IsUserPluinUUT = true;

                // The close request is raised before calibration starts. Outside the UUT
                // management entry, the dialog simply closes with the units flagged.
                RaiseCloseRequest(true);

                if (IsUUTManagementEntry)
                {
                    // Only the UUT management entry starts calibration from here, using
                    // Module_Class_Home as the parent view key.
                    TestProgramHelper testProgramHelper = new TestProgramHelper() { ParentViewKey = "Module_Class_Home" };
                    testProgramHelper.StartCalibration(UUTList);
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. If one occurs before the close request,
                // the dialog stays open.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void SaveAndCal()
        {
            try
            {
                if (FeatureViewModel == null || !FeatureViewModel.DataProcessBeforeSave())
                    return; //数据验证有问题，则不管往后的

                //1、保存UUT
                UUTResponseMsg reponseMsg = new UUTResponseMsg()
                {
                    UUTList = this.UUTList,
                    UniqueNoList = this._UniqueNoList
                };

                // Unlike StartCal, this save always runs and its result decides everything after
                // it. The units are not flagged IsUserPluinUUT here.
                bool success = SearchUUTHelper.SaveUUT(reponseMsg, GlobalParam.Instance.LoginUser.NewUserID, false);
                if (success)
                {
                    RaiseCloseRequest(true);
                    //2、如果是开始校准，直接进入校准流程
                    if (IsUUTManagementEntry)
                    {
                        TestProgramHelper testProgramHelper = new TestProgramHelper() { ParentViewKey = "Module_Class_Home" };
                        testProgramHelper.StartCalibration(UUTList);
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        //保存并加入校准计划
        private void AddToACal()
        {
            try
            {
                if (FeatureViewModel == null || !FeatureViewModel.DataProcessBeforeSave())
                    return; //数据验证有问题，则不管往后的

                //1、保存UUT
                UUTResponseMsg reponseMsg = new UUTResponseMsg()
                {
                    UUTList = this.UUTList,
                    UniqueNoList = this._UniqueNoList
                };

                // Same flow as SaveAndCal, except that true is passed as the last SaveUUT argument
                // and calibration is never started.
                bool success = SearchUUTHelper.SaveUUT(reponseMsg, GlobalParam.Instance.LoginUser.NewUserID, true);
                if (success)
                {
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        //保存并加入校准列表
        private void AddInToCalList()
        {
            try
            {
                if (FeatureViewModel == null || !FeatureViewModel.DataProcessBeforeSave())
                    return; //数据验证有问题，则不管往后的

                //1、保存UUT
                UUTResponseMsg reponseMsg = new UUTResponseMsg()
                {
                    UUTList = this.UUTList,
                    UniqueNoList = this._UniqueNoList
                };

                // Calls SearchUUTHelper.AddToCalList instead of SaveUUT; success only closes the
                // dialog.
                bool success = SearchUUTHelper.AddToCalList(reponseMsg, GlobalParam.Instance.LoginUser.NewUserID, true);
                if (success)
                {
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);

            }
        }

        #endregion

        private UcDutModelManagementToolViewModel _DutModelManagementToolViewModel;

        public UcDutModelManagementToolViewModel UcDutModelManagementToolViewModel
        {
            get { return _DutModelManagementToolViewModel; }
            set { SetPropertyValue(ref _DutModelManagementToolViewModel, value, () => this.UcDutModelManagementToolViewModel); }
        }

        #region UcDutModelManagementToolViewModel

        private void OnCloseDutModelManagementToolView(object sender, CloseRequestEventArgs e)
        {
            // The tool's ResultDuts become the feature list before this dialog closes, so UUTList
            // reflects the tool's units afterwards.
            this.FeatureViewModel.UUTList = this.UcDutModelManagementToolViewModel.ResultDuts;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 【确定】或【关闭】按钮事件的触发
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private bool OnBeforeSavingDutModelManagementToolView(object sender)
        {
            // The sender is expected to be the wizard view model. Its ResultDuts replace the
            // feature list before validation, and the returned bool is the result of
            // DataProcessBeforeSave, so the wizard receives false on invalid data.
            var ucVm = sender as UcBatchCreateDutWithModelWizardViewModel;

            this.FeatureViewModel.UUTList = ucVm.ResultDuts;

            if (!FeatureViewModel.DataProcessBeforeSave())
            {
                return false;////数据验证有问题，则不管往后的
            }
            return true;
        }

        #region UcDutModelManagementToolViewModel Methods
        /// <summary>
        /// 更新UcDutModelManagementToolViewModel的UUT类型
        /// </summary>
        /// <param name="ucDutModelManagementToolViewModel"></param>
        /// <param name="dutType"></param>
        private void UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel ucDutModelManagementToolViewModel, UUTType dutType)
        {
            // dutType must be non-null, since its ClassID is read. Builds a two-level path: a
            // classification node with no parent and the type node under it. That same type node
            // becomes both the selected node and the first node, alongside SelectedDutType.
            UUTClassification classification = UUTTypeHelper.GetUUTClassification(dutType.ClassID);
            UUTClassificationsTreeviewNode firstNode = new UUTClassificationsTreeviewNode(classification, null);
            UUTTypeTreeviewNode selectedTypeNode = new UUTTypeTreeviewNode(dutType, firstNode);
            ucDutModelManagementToolViewModel.SelectedUUTTypeNode = selectedTypeNode;//保证界面加载前判断不会再弹出提示框
            ucDutModelManagementToolViewModel.SelectedDutType = dutType;

            ucDutModelManagementToolViewModel.FirstUUTTypeNode = selectedTypeNode;
        }

        #endregion UcDutModelManagementToolViewModel Methods

        #endregion UcDutModelManagementToolViewModel

        #region TabControl处理

        public IDelegateCommand TabControlLoadedCommand { get; private set; }
        /// <summary>
        /// 加载TabControl
        /// </summary>
        /// <param name="e"></param>
        private void TabControlLoaded(RoutedEventArgs e)
        {
            // If OriginalSource is not a TabControl, the cast yields null and that null is passed
            // on to the helper.
            TabControl tabctrl = e.OriginalSource as TabControl;
            // Applies the stored configuration to the tab control; TabControlUnloaded does the
            // reverse.
            TabControlHelper.UpdateTabControlWithConfig(tabctrl);
        }


        public IDelegateCommand TabControlUnloadedCommand { get; private set; }
        /// <summary>
        /// 卸载TabControl
        /// </summary>
        /// <param name="e"></param>
        private void TabControlUnloaded(RoutedEventArgs e)
        {
            TabControl tabctrl = e.OriginalSource as TabControl;
            // Writes the tab control's current state back into the configuration that
            // TabControlLoaded reads on the next load.
            TabControlHelper.UpdateConfigWithTabControl(tabctrl);
        }


        #endregion
    }
}
