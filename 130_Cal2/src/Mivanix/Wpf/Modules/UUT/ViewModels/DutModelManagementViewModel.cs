/*
 * Hosts a tree of UUT types beside a DUT-model tool view model, and keeps the tool's selected
 * node, DUT type and first type node in step with the tree selection. The constructor builds the
 * tree for every permission level, selects and fully expands the root node, and pushes that
 * selection into the tool view model. Later selections come in through
 * OnSelectedItemChangedCommand and go through the same update method. The tool's batch-create
 * wizard calls back here before saving. The DUTs it generated are checked for required fields, and
 * the handler returns false when any field is missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.Entities;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    [ExportViewModel("Cal2VMDutModelManagement")]
    public class DutModelManagementViewModel : ModuleViewModel
    {
        #region Fileds
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        private UcDutModelManagementToolViewModel _UcDutModelManagementToolViewModel;
        private DUTFiledsSettingViewModel DUTFSetting = null;
        #endregion

        public DutModelManagementViewModel()
        {
            // The tool view model must exist before anything else here, because the flags, the
            // event subscription and the initial selection update below all go through it.
            this.UcDutModelManagementToolViewModel = new UcDutModelManagementToolViewModel();
            this.UcDutModelManagementToolViewModel.IsShowNavigateToUUTManagement = true;
            this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.IsUUTManagementEntry = true;

            // Subscribing here makes the wizard run ValidUUTData on its ResultDuts every time it
            // is about to save, for as long as this view model lives.
            this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.BeforeSaving += OnBeforeSavingDutModelManagementToolView;
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            // The tree is built once with UUTTypePermissionLevel.All, and the helper then picks
            // the root as the default selection, so the tool view model starts with a selected
            // type instead of none.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.All);
            var defaultSelectedUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(UUTTypeNodeList);
            UpdateSelectedUUTTypeNode(this.UcDutModelManagementToolViewModel, UUTTypeNodeList, defaultSelectedUUTTypeNode);
        }

        #region Properties
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; } set { SetPropertyValue(ref _UUTTypeNodeList, value, "UUTTypeNodeList"); }
        }

        public UcDutModelManagementToolViewModel UcDutModelManagementToolViewModel
        {
            get { return _UcDutModelManagementToolViewModel; }
            set { SetPropertyValue(ref _UcDutModelManagementToolViewModel, value, () => this.UcDutModelManagementToolViewModel); }
        }
        #endregion

        #region OnSelectedItemChangedCommand

        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // NewValue is cast with as, so a value that is not a TreeViewNode reaches the update
            // as null rather than throwing here.
            var newSelectedNode = e.NewValue as TreeViewNode;
            UpdateSelectedUUTTypeNode(this.UcDutModelManagementToolViewModel, UUTTypeNodeList, newSelectedNode);
        }
        #endregion

        /// <summary>
        /// 當使用者選了一個節點，此函式會負責修改所有於該type有關的變數
        /// </summary>
        void UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel ucDutModelManagementToolViewModel, 
                                                                            ObservableCollection<TreeViewNode> uutTypeNodeList,
                                                                            TreeViewNode newSelectedUUTTypeNode)
        {
            // The order is required: SelectedDutType is looked up from the node set on this line,
            // and FirstUUTTypeNode is then found from that type's UUTTypeID.
            ucDutModelManagementToolViewModel.SelectedUUTTypeNode = newSelectedUUTTypeNode;
            ucDutModelManagementToolViewModel.SelectedDutType = UUTTypeTreeViewHelper.GetUUTTypeBySelectedNode(uutTypeNodeList, ucDutModelManagementToolViewModel.SelectedUUTTypeNode);
            ucDutModelManagementToolViewModel.FirstUUTTypeNode = UUTTypeTreeViewHelper.GetFirstUUTTypeNode(uutTypeNodeList, ucDutModelManagementToolViewModel.SelectedDutType.UUTTypeID);
        }

        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            // The base initialization runs first, and only after it is the DUT field settings view
            // model created.
            base.Initialize(app, moduleInfo);
            DUTFSetting = new DUTFiledsSettingViewModel();
        }
        
        #region DutModelManagementToolView 中產生 Duts物件而已並沒有 Save到DB之前

     private bool OnBeforeSavingDutModelManagementToolView(object sender)
        {
            // The sender is the wizard that raised BeforeSaving, and its ResultDuts are the
            // generated DUTs that have not been saved yet.
            var ucBatchCreateDutWithModelWizardViewModel = sender as UcBatchCreateDutWithModelWizardViewModel;

            var sourceDuts = ucBatchCreateDutWithModelWizardViewModel.ResultDuts;

            if (!ValidUUTData(sourceDuts)) return false;

            return true;
        }
        private bool ValidUUTData(IEnumerable<Cal2.DomainModel.UUT> sourceDuts)
        {
            bool ResultFlag = true;
            string ErrType = string.Empty;
            // This is the per-error template, where {0} takes the DUT's SequenceNumber and each
            // check appends its field label and a CRLF. For example, if DUT 3 lacks a required
            // FactoryNo, the line reads "<UUT ID label>: [3] ,<valid label><factory no name>".
            string ErrInfo = LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ID") + ": [{0}] ," + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_VAILD");
            foreach (Cal2.DomainModel.UUT uut in sourceDuts)
            {
                 // The name is checked against DUTFiledSetting visibility, whereas the other
                 // fields are checked against the IsNecessary flags in GlobalParam.
                 if (DUTFiledSetting.Instance.DUTNameVisibility == true && string.IsNullOrEmpty(uut.Name))
                 {
                     // The localized name label is joined into the format string itself, so only
                     // {0} is filled here. The other checks pass the setting's Name as {1}.
                     ErrType += string.Format(ErrInfo +  LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + "\r\n", uut.SequenceNumber);
                     ResultFlag = false;
                 }
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.FactoryNoSetting.IsNecessary == true && string.IsNullOrEmpty(uut.FactoryNo))
                {
                    ErrType += string.Format(ErrInfo + "{1}\r\n", uut.SequenceNumber, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.FactoryNoSetting.Name);
                    ResultFlag = false;
                }
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.SampleNoSetting.IsNecessary == true && string.IsNullOrEmpty(uut.SampleNo))
                {
                    ErrType += string.Format(ErrInfo + "{1}\r\n", uut.SequenceNumber, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.SampleNoSetting.Name);
                    ResultFlag = false;
                }
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ConsignationNoSetting.IsNecessary == true && string.IsNullOrEmpty(uut.ConsignationNo))
                {
                    ErrType += string.Format(ErrInfo + "{1}\r\n", uut.SequenceNumber, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ConsignationNoSetting.Name);
                    ResultFlag = false;
                }
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ReserveNoOneSetting.IsNecessary == true && string.IsNullOrEmpty(uut.ReserveNoOne))
                {
                    ErrType += string.Format(ErrInfo + "{1}\r\n", uut.SequenceNumber, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ReserveNoOneSetting.Name);
                    ResultFlag = false;
                }
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary == true && string.IsNullOrEmpty(uut.ReserveNoTwo))
                {
                    ErrType += string.Format(ErrInfo + "{1}\r\n", uut.SequenceNumber, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.ReserveNoTwoSetting.Name);
                    ResultFlag = false;
                }
                // DUTNo counts as required only when its setting is both in use and marked
                // necessary.
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DUTNoSetting.IsUsing == true && Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DUTNoSetting.IsNecessary == true && string.IsNullOrEmpty(uut.DUTNo))
                {
                    ErrType += string.Format(ErrInfo + "{1}\r\n", uut.SequenceNumber, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DUTNoSetting.Name);
                    ResultFlag = false;

                }
              

            }
            // Errors from every DUT and every field are gathered into one message and shown in a
            // single error box. An empty sequence produces no box and returns true.
            if (!ResultFlag) ACalMessageBox.ShowError(ErrType);

            return ResultFlag;
        }
        #endregion
    }
}
