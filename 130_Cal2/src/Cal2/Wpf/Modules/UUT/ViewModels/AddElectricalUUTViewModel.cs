/*
 * Backs a dialog for adding electrical units under test in a batch. The selected unit type decides
 * which BatchElectricalUUTFeatureViewModel is built, and the list and save commands are forwarded
 * to that view model. The constructor wires the commands, loads the supported electrical types and
 * selects one. Setting the selection goes through the SelectedUUTType setter, which creates the
 * feature view model. Save and Confirm ask the feature view model to save and raise a close
 * request only when it reports success. The field-settings dialog reuses one
 * DUTFiledsSettingViewModel, seeded each time with a new unit from the feature view model.
 */
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.ViewModels.BatchElectricalUUTFeature;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class AddElectricalUUTViewModel : ViewModel
    {
        private bool _IsUUTManagementEntry = false;
        #region Command

        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand ConfirmCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand CopyCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand OpenDUTFiledSettingCommand { get; private set; }
        /// <summary>
        /// Gates DeleteCommand: it is true only when a feature view model exists and holds more
        /// than one unit, so deleting can't empty the list. For example, with Count 1 the test 1
        /// &gt; 1 is false and Delete is disabled.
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
        /// Read-only pass-through to the feature view model's list. With no feature view model or a
        /// null list, it returns a fresh empty collection on every call, so items added to that
        /// collection are not kept anywhere.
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
                // SetPropertyValue returns true only when the value actually changed. Reselecting
                // the same type keeps the current feature view model and the units entered in it,
                // while a different type discards them by building a new one.
                if (this.SetPropertyValue<UUTType>(ref this._SelectedUUTType, value, () => this.SelectedUUTType))
                {
                    this.FeatureViewModel = CreatevFeatureViewModelByUUTType(value);
                }
            }
        }

        private BatchElectricalUUTFeatureViewModel _FeatureViewModel;
        public BatchElectricalUUTFeatureViewModel FeatureViewModel
        {
            get
            {
                return this._FeatureViewModel;
            }
            set 
            {
                this.SetPropertyValue<BatchElectricalUUTFeatureViewModel>(ref this._FeatureViewModel, value, () => this.FeatureViewModel);
            }
        }



        #endregion

        /// <summary>
        /// 依赖注入
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Created once in the constructor and reused every time the field-settings dialog opens.
        /// </summary>
        private DUTFiledsSettingViewModel DUTFSetting = null;

        #region Constructor
        public AddElectricalUUTViewModel(UUTType selectedUUTType,bool isUUTManagementEntry)
        {
            // Commands
            this.SaveCommand = new DelegateCommand(Save);
            this.ConfirmCommand = new DelegateCommand(Confirm);
            AddCommand = new DelegateCommand(Add);
            CopyCommand = new DelegateCommand(Copy);
            DeleteCommand = new DelegateCommand(Delete, () => this.CanDelete);
            OpenDUTFiledSettingCommand = new DelegateCommand(OpenDUTFiledSetting);

            // The types must be loaded before the selection below, which falls back to the first
            // entry when the caller passes no type. With a null or empty list nothing is selected
            // and FeatureViewModel stays null, so Save, Confirm, Add, Copy and Delete do nothing.
            UUTTypeList = UUTTypeHelper.GetSupportUUTManagementElectricalUUTTypes();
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
                // Save. A false return leaves the dialog open.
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
        private BatchElectricalUUTFeatureViewModel CreatevFeatureViewModelByUUTType(UUTType uutType)
        {
            // Maps the type ID to a feature view model: handheld and benchtop multimeters each get
            // their own class. Any other ID, or a null type, falls back to the handheld multimeter
            // view model, built with that same type argument.
            if (uutType != null)
            {
                switch (uutType.UUTTypeID)
                {
                    case UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD:
                        return new BatchDigitalMultimeterFeatureViewModel(uutType);
                    case UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP:
                        return new BatchBenchtopDigitalMultimeterFeatureViewModel(uutType);
                }
            }
            return new BatchDigitalMultimeterFeatureViewModel(uutType);
        }

        /// <summary>
        /// 打开DUT的信息设置界面
        /// </summary>
        private void OpenDUTFiledSetting()
        {
            // Each opening seeds the shared settings view model with a new unit produced by the
            // current feature view model, instead of keeping the unit from the previous opening.
            DUTFSetting.InitDUTFeatureData(FeatureViewModel.CreatNewUUT());
            _uiVisualizer.ShowDialog("DUTFiledsSettingView", DUTFSetting);
        }


        #endregion
 
    }
}
