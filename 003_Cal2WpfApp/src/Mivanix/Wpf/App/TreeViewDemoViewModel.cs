/*
 * View model for a tree of UUT types. The constructor loads the nodes allowed for the standalone
 * and online permission level, then preselects and expands the digital pressure gauge node when it
 * exists. One command keeps SelectedUUTTypeNode in step with the tree's selection-changed event,
 * and the other jumps the selection to the pressure instruments classification node.
 */
using System.Windows;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.App
{
    public class TreeViewDemoViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region Model

        #region UUTTypeNodeList

        private ObservableCollection<TreeViewNode> _UUTTypeNodeList = null;

        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
        }

        #endregion UUTTypeNodeList

        #region SelectedUUTTypeNode

        private TreeViewNode _SelectedUUTTypeNode = null;

        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set { SetPropertyValue(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode); }
        }

        #endregion SelectedUUTTypeNode

        #region OnSelectedItemChangedCommand

        /// <summary>
        /// OnSelectedItemChanged command
        /// </summary>
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        #endregion OnSelectedItemChangedCommand

        #region SelectTransmitterCommand

        /// <summary>
        /// SelectTransmitter command
        /// </summary>
        public IDelegateCommand SelectTransmitterCommand { get; private set; }

        #endregion SelectTransmitterCommand

        #endregion Model

        public TreeViewDemoViewModel()
        {
            #region Creat command

            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);

            SelectTransmitterCommand = new DelegateCommand(SelectTransmitter);

            #endregion Creat command

            // The node list must be filled before the lookup below, which searches it.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.ACalStandaloneAndOnlineNotOnlySinTranCal);

            SelectedUUTTypeNode = TreeViewHelper.FindTreeViewNode(UUTTypeNodeList, UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE));

            // The lookup can return null when the type is absent from the tree, so nothing is
            // selected then.
            if (SelectedUUTTypeNode != null)
                SelectedUUTTypeNode.SelectAndExpand();
        }

        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // A new value that is not a TreeViewNode sets the selection to null.
            SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }

        private void SelectTransmitter()
        {
            SelectedUUTTypeNode = TreeViewHelper.FindTreeViewNode(UUTTypeNodeList, UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS));

            // Selection and expansion happen only if the classification node was found.
            if (SelectedUUTTypeNode != null)
                SelectedUUTTypeNode.SelectAndExpand();
        }
    }
}
