/*
 * Wraps a UcDutModelManagementToolViewModel for one DUT type. The constructor creates the inner
 * view model and subscribes to its close request. It marks the inner batch-create wizard as opened
 * from UUT management and preselects a tree node built for the given type. When the inner view
 * model asks to close, its ResultDuts are taken over and this dialog closes with a true result.
 */
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class DutModelManagementToolViewModel : ViewModel
    {

        /// <summary>
        /// The subscription is made before the node is preselected, so a close request raised by
        /// the inner view model at any later point reaches this dialog.
        /// </summary>
        public DutModelManagementToolViewModel(UUTType dutType)
        {
            DutType = dutType;
            this.UcDutModelManagementToolViewModel = new UcDutModelManagementToolViewModel();
            this.UcDutModelManagementToolViewModel.CloseRequest += OnCloseUcDutModelManagementToolView;
            this.UcDutModelManagementToolViewModel.UcBatchCreateDutWithModelWizardViewModel.IsUUTManagementEntry = true;
            // Must run after DutType is assigned; it builds the tree nodes from the type's
            // ClassID.
            UpdateSelectedUUTTypeNode(this.UcDutModelManagementToolViewModel, DutType);
        }

        UUTType _DutType;
        public UUTType DutType
        {
            get { return _DutType; }
            set { SetPropertyValue(ref _DutType, value, () => DutType); }
        }

        UcDutModelManagementToolViewModel _UcDutModelManagementToolViewModel;
        public UcDutModelManagementToolViewModel UcDutModelManagementToolViewModel
        {
            get { return _UcDutModelManagementToolViewModel; }
            set { SetPropertyValue(ref _UcDutModelManagementToolViewModel, value, () => UcDutModelManagementToolViewModel); }
        }

        /// <summary>
        /// Null until the inner view model closes; it is then the same collection object the inner
        /// view model exposes, not a copy.
        /// </summary>
        private ObservableCollection<DomainModel.UUT> _ResultDuts;
        public ObservableCollection<DomainModel.UUT> ResultDuts
        {
            get { return _ResultDuts; }
            set { SetPropertyValue(ref _ResultDuts, value, () => ResultDuts); }
        }
        /// <summary>
        /// Copies the inner results before raising this dialog's own close, so the caller can read
        /// ResultDuts once the close request arrives.
        /// </summary>
        private void OnCloseUcDutModelManagementToolView(object sender, CloseRequestEventArgs e)
        {
            ResultDuts = this.UcDutModelManagementToolViewModel.ResultDuts;

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 更新被选中负载型号属性
        /// </summary>
        /// <param name="ucDutModelManagementToolViewModel"></param>
        /// <param name="dutType"></param>
        private void UpdateSelectedUUTTypeNode(UcDutModelManagementToolViewModel ucDutModelManagementToolViewModel, UUTType dutType)
        {
            //更新被选中设备节点
            UUTClassification dutClassification = UUTTypeHelper.GetUUTClassification(dutType.ClassID);
            // The classification becomes a root node with a null parent, and the type node is
            // created under it, so the selected node has exactly this one ancestor.
            UUTClassificationsTreeviewNode parentNode = new UUTClassificationsTreeviewNode(dutClassification, null);
            UUTTypeTreeviewNode selectedUUTTypeNode = new UUTTypeTreeviewNode(dutType, parentNode);
            // The same node object serves as both the selected node and the first node, and the
            // matching UUTType is set as the selected DUT type.
            ucDutModelManagementToolViewModel.SelectedUUTTypeNode = selectedUUTTypeNode;
            ucDutModelManagementToolViewModel.SelectedDutType = dutType;
            ucDutModelManagementToolViewModel.FirstUUTTypeNode = selectedUUTTypeNode;
        }

    }
}
