/*
 * View model for the dialog that adds process UUTs in batch. Choosing a UUT type creates a
 * type-specific feature view model, which holds the UUT list, and the add, copy, delete, save and
 * confirm commands forward to it. An embedded DUT model management tool offers a second path: its
 * wizard hands its result UUTs to the feature view model before saving, and its close request
 * copies its result list and closes this dialog. Tab controls apply stored config when loaded and
 * write it back when unloaded. A field settings dialog is shown through the injected UI
 * visualizer.
 */
using Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.UUT.Constants;
using Cal2.Wpf.Modules.UUT.Utils;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class AddNewProcessUUTViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region private
        /// <summary>
        /// Replaced whenever SelectedUUTType changes. It is null for a type with no matching case,
        /// and then Add, Copy, Delete, Save and Confirm do nothing.
        /// </summary>
        private BatchNewProcessUUTFeatureViewModelBase _FeatureViewModel;

        private string _Title;

        private ObservableCollection<UUTType> _UUTTypeList;
        private UUTType _SelectedUUTType;

        private UcDutModelManagementToolViewModel _DutModelManagementToolViewModel;
        #endregion

        #region Command
        /// <summary>
        /// 添加命令
        /// </summary>
        public IDelegateCommand AddCommand { get; private set; }
        /// <summary>
        /// 复制命令
        /// </summary>
        public IDelegateCommand CopyCommand { get; private set; }
        /// <summary>
        /// 删除命令
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }
        /// <summary>
        /// 保存命令
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }
        /// <summary>
        /// 确认命令
        /// </summary>
        public IDelegateCommand ConfirmCommand { get; private set; }
        /// <summary>
        /// 打开DUT字段设置界面
        /// </summary>
        public IDelegateCommand OpenDUTFiledSettingCommand { get; private set; }

        /// <summary>
        ///是否可以删除
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (this.FeatureViewModel != null)
                {
                    // Delete is enabled only while more than one UUT is in the list, so at least
                    // one is kept.
                    return this.FeatureViewModel.UUTList.Count > 1;
                }
                return false;
            }
        }
        #endregion

        #region property
        /// <summary>
        /// feature viewmodel
        /// </summary>
        public BatchNewProcessUUTFeatureViewModelBase FeatureViewModel
        {
            get { return _FeatureViewModel; }
            set { SetPropertyValue(ref _FeatureViewModel, value,"FeatureViewModel"); }
        }

        /// <summary>
        /// 标题，以Permission判断是哪种登录标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value,"Title"); }
        }

        /// <summary>
        /// 是否是受检表管理入口，ture是管理是通过菜单、工具栏，false是检定是通过检定菜单里的批量处理数据
        /// </summary>
        public bool IsUUTManagementEntry
        {
            get { return _IsUUTManagementEntry; }
            set
            {
                SetPropertyValue( ref _IsUUTManagementEntry, value ,"IsUUTManagementEntry");

                // Passes the flag on to the wizard so both agree on which entry opened the dialog.
                // The null-conditional check skips this while the tool or its wizard is not set.
                if (this.UcDutModelManagementToolViewModel?.UcBatchCreateDutWithModelWizardViewModel != null)
                {
                    this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.IsUUTManagementEntry = value;
                }
            }
        }
        bool _IsUUTManagementEntry = false;

        /// <summary>
        /// 受检表类型集
        /// </summary>
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value,"UUTTypeList"); }
        }

        /// <summary>
        /// 待添加的受检表集
        /// </summary>
        public ObservableCollection<Cal2.DomainModel.UUT> UUTList
        {
            get
            {
                if (this.FeatureViewModel != null && this.FeatureViewModel.UUTList != null)
                    return FeatureViewModel.UUTList;
                // With no feature list, a new empty collection is returned each time, so bindings
                // never get null, but items added to it are not kept.
                return new ObservableCollection<DomainModel.UUT>();
            }
        }

        /// <summary>
        /// 受检表类型
        /// </summary>
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set
            {
                // Only a real change rebuilds the feature view model. That replaces the list of
                // UUTs entered for the previous type, and then the model tool is pointed at the
                // new type.
                if (SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"))
                {
                    FeatureViewModel = CreatevFeatureViewModelByUUTType(value);

                    UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel, SelectedUUTType);
                }
            }
        }
        #endregion

        /// <summary>
        /// uiVisualizer：这个对象由视图自动注入，此处显式声明的原因是ViewModelBase要求必须显示的声明该对象
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        DUTFiledsSettingViewModel DUTFSetting = null;
        public AddNewProcessUUTViewModel(UUTType selectedUUTType, bool isUUTManagementEntry)
        {
            this.AddCommand = new DelegateCommand(Add);
            this.CopyCommand = new DelegateCommand(Copy);
            this.DeleteCommand = new DelegateCommand(Delete,()=>CanDelete);
            this.SaveCommand = new DelegateCommand(Save);
            this.ConfirmCommand = new DelegateCommand(Confirm);
            this.OpenDUTFiledSettingCommand = new DelegateCommand(OpenDUTFiledSetting);

            // The tool view model must exist before SelectedUUTType is set below, because that
            // setter updates the tool's selected type node.
            this.UcDutModelManagementToolViewModel = new UcDutModelManagementToolViewModel();
           
            UcDutModelManagementToolViewModel.CloseRequest += new EventHandler<CloseRequestEventArgs>(OnCloseDutModelManagementToolView);

            // This hook lets the feature view model take and process the wizard's UUTs before the
            // wizard saves them.
            var wizardViewModel = this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel;
            wizardViewModel.BeforeSaving += OnBeforeSavingDutModelManagementToolView;
            this.TabControlLoadedCommand = new DelegateCommand<RoutedEventArgs>(TabControlLoaded);
            this.TabControlUnloadedCommand = new DelegateCommand<RoutedEventArgs>(TabControlUnloaded);
            // Only types of the Manufacture general category are offered.
            this.UUTTypeList = UUTTypeHelper.GetUUTTypes((int)UUTGeneralCategory.Manufacture);

            // A type passed in takes priority; otherwise the first type in the list is used. With
            // a null or empty list nothing is selected and FeatureViewModel stays null.
            if (selectedUUTType != null)
            {
                this.SelectedUUTType = selectedUUTType;
            }
            else if (UUTTypeList != null && UUTTypeList.Count > 0)
            {
                this.SelectedUUTType = UUTTypeList[0];
            }

            // Set after the tool is created so the setter can forward the flag to its wizard.
            this.IsUUTManagementEntry = isUUTManagementEntry;
           
            DUTFSetting = new DUTFiledsSettingViewModel();
        }



        #region Command
        /// <summary>
        /// 添加
        /// </summary>
        private void Add()
        {
            if (FeatureViewModel != null)
                FeatureViewModel.Add();
        }

        /// <summary>
        /// 复制
        /// </summary>
        private void Copy()
        {
            if (FeatureViewModel != null)
                FeatureViewModel.Copy();
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void Delete()
        {
            if (FeatureViewModel != null)
                FeatureViewModel.Delete();
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            // Save passes true and Confirm passes false to the same Save method. In both cases the
            // dialog closes with true only when the save succeeds, and a failed save leaves it
            // open.
            if (this.FeatureViewModel != null && FeatureViewModel.Save(true))
            {
                //成功以后关闭窗体
                RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// 保存并确认
        /// </summary>
        private void Confirm()
        {
            // Same as Save, but passes false to the feature view model.
            if (this.FeatureViewModel != null && FeatureViewModel.Save(false))
            {
                RaiseCloseRequest(true);
            }
        }
        #endregion

        #region private sub method
        /// <summary>
        /// 根据受检类型，创建相应的功能viewmodel
        /// </summary>
        /// <param name="uutType"></param>
        /// <returns></returns>
        private BatchNewProcessUUTFeatureViewModelBase CreatevFeatureViewModelByUUTType(UUTType uutType)
        {
            // Maps each process UUT type to its feature view model. Any other type, or a null
            // type, gives null.
            if (uutType != null)
            {
                switch (uutType.UUTTypeID)
                {
                    case (int)UUTTypeEnum.Process_DigitalIndicator:
                        return new BatchProDigitalIndicatorFeatureViewModel(uutType);
                    case (int)UUTTypeEnum.Process_TemperatureTransmitter:
                        return new BatchProTemperatureTransmitterFeatureViewModel(uutType);
                    case (int)UUTTypeEnum.Process_Display:
                        return new BatchProDisplayFeatureViewModel(uutType);
                    case (int)UUTTypeEnum.Process_MovingCoil:
                        return new BatchProMovingCoilFeatureViewModel(uutType);
                    case (int)UUTTypeEnum.Process_CircuitDetector:
                        return new BatchProCircuitDetectorFeatureViewModel(uutType);
                    case (int)UUTTypeEnum.Process_AnalogIndicator:
                        return new BatchProAnalogIndicatorFeatureViewModel(uutType);
                    case (int)UUTTypeEnum.Process_TemperatureSwitch:
                        return new BatchProTemperatureSwitchFeatureViewModel(uutType);
                    case (int)UUTTypeEnum.Process_MeasurementRecorder:
                        return new BatchProMeasurementRecorderFeatureViewModel(uutType);

                }
            }
            return null;
        }

        private void OpenDUTFiledSetting()
        {
            // The field settings start from a fresh UUT made by the current feature view model, so
            // a type with a feature view model must be selected first.
            DUTFSetting.InitDUTFeatureData(FeatureViewModel.CreatNewUUT());
            _uiVisualizer.ShowDialog("DUTFiledsSettingView", DUTFSetting);
        }
        #endregion



        #region DutModelManagementToolView

        /// <summary>
        /// DutModelManagementToolViewModel
        /// </summary>
        public UcDutModelManagementToolViewModel UcDutModelManagementToolViewModel
        {
            get { return _DutModelManagementToolViewModel; }
            set
            {
                SetPropertyValue(ref _DutModelManagementToolViewModel, value, () => this.UcDutModelManagementToolViewModel);
            }
        }

        private void OnCloseDutModelManagementToolView(object sender, CloseRequestEventArgs e)
        {
            // When the tool closes, its result UUTs replace the feature list and this dialog also
            // closes with true.
            FeatureViewModel.UUTList = UcDutModelManagementToolViewModel.ResultDuts;
            RaiseCloseRequest(true);
        }

        private bool OnBeforeSavingDutModelManagementToolView(object sender)
        {
            // The sender is the wizard. Its result UUTs become the feature list, and
            // DataProcessBeforeSave decides whether the wizard may go on saving.
            var viewModel = sender as UcBatchCreateDutWithModelWizardViewModel;
            FeatureViewModel.UUTList = viewModel.ResultDuts;
            if (!FeatureViewModel.DataProcessBeforeSave())
            {
                return false;
            }
            return true;
        }

        private void UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel ucDutModelManagementToolViewModel, UUTType dutType)
        {
            // Builds a classification node with no parent and a type node under it, so the tool
            // shows the chosen type. The same node is stored as both the selected and the first
            // type node.
            UUTClassification classification = UUTTypeHelper.GetUUTClassification(dutType.ClassID);
            UUTClassificationsTreeviewNode classificationsNode = new UUTClassificationsTreeviewNode(classification, null);
            var node = new UUTTypeTreeviewNode(dutType, classificationsNode);
            ucDutModelManagementToolViewModel.SelectedUUTTypeNode = node;
            ucDutModelManagementToolViewModel.SelectedDutType = dutType;

            ucDutModelManagementToolViewModel.FirstUUTTypeNode = node;
        }

        public IDelegateCommand TabControlLoadedCommand { get; private set; }

        private void TabControlLoaded(RoutedEventArgs e)
        {
            // The event's original source is treated as the tab control, and the stored config is
            // applied to it.
            var tabControl = e.OriginalSource as TabControl;
            TabControlHelper.UpdateTabControlWithConfig(tabControl);
        }

        public IDelegateCommand TabControlUnloadedCommand { get; private set; }

        private void TabControlUnloaded(RoutedEventArgs e)
        {
            // Writes the tab control's current state back to config as it unloads, so the next
            // load can restore it.
            var tabControl = e.OriginalSource as TabControl;
            TabControlHelper.UpdateConfigWithTabControl(tabControl);
        }
        #endregion
    }
}
