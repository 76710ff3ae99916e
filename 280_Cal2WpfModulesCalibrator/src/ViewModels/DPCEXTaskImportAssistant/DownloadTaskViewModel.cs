/*
 * Backs a dialog that shows a folder tree for one device, starting from a single root node
 * captioned with the device name, and tracks which node is selected. The two-argument constructor
 * chains to the parameterless one, so the commands exist before the tree is built. The tree view's
 * selection event feeds SeletedNode, and the command guards read it. The popup commands set flags
 * that the view binds to, and OK or Cancel close the dialog through RaiseCloseRequest with true or
 * false.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPCEX;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so every dialog gets its own tree
    /// and selection.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_DPCEXDownloadTaskViewModel")]
    public class DownloadTaskViewModel : ViewModel
    {
        /// <summary>
        /// Pack URIs resolved against the Cal2 assembly's resources; they are assigned to the root
        /// node's expanded and collapsed icons.
        /// </summary>
        public static string iconClosedUrl = "pack://application:,,,/Cal2;component/Images/FolderClosed.png";
        public static string iconOpenUrl = "pack://application:,,,/Cal2;component/Images/FolderOpen.png";

        #region Command

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }
        public IDelegateCommand ReNameCommand { get; private set; }
        public IDelegateCommand AddChildFolderCommand { get; private set; }
        public IDelegateCommand ReNamePopupCommand { get; private set; }
        public IDelegateCommand AddChildFolderPopupCommand { get; private set; }
        public IDelegateCommand DeleteFolderCommand { get; private set; }
        #endregion

        #region Bind Property

        private ObservableCollection<TreeViewNode> _AllFolderNodeList;
        public ObservableCollection<TreeViewNode> AllFolderNodeList
        {
            get { return _AllFolderNodeList; }
            set { SetPropertyValue(ref _AllFolderNodeList, value, () => AllFolderNodeList); }
        }

        /// <summary>
        /// Backing field for SeletedNode; bindings must use that spelling of the property name.
        /// </summary>
        private TreeViewNode _SelectedNode;
        public TreeViewNode SeletedNode
        {
            get { return _SelectedNode; }
            set { SetPropertyValue(ref _SelectedNode, value, () => SeletedNode); }
        }

        /// <summary>
        /// 当前treenode是否可以添加节点(如添加文件夹 添加设备进树形图)
        /// </summary>
        public bool CanAddNode
        {
            get
            {
                // True for any selected node, the root included, so folders can be added directly
                // under the device.
                return SeletedNode != null;
            }
        }

        //重命名 添加文件夹 删除文件夹 所有会影响treenode的操作 都要在这里确认是否能操作
        public bool CanReNameAddDeleteNode
        {
            get
            {
                // Excludes the root, so the device node itself can never be renamed or deleted.
                return (SeletedNode != null) && (!SeletedNode.IsRootNode);
            }
        }

        public string DeviceName { get; set; }
        #endregion

        private readonly DPCEXDocumentorDevice DeviceInstance = null;

        #region New

        public DownloadTaskViewModel()
        {
            InitCommand();
        }
        #endregion

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="baseDevice"></param>
        /// <param name="name"></param>
        public DownloadTaskViewModel(BaseDevice baseDevice, string name) : this()
        {
            // DeviceName must be set before BuidlTreeView runs, because the root caption is read
            // from it.
            this.DeviceName = name;
            BuidlTreeView();
        }

        #region Init

        //初始化命令
        private void InitCommand()
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            // The second delegate is the CanExecute guard, read from the current SeletedNode each
            // time it is evaluated.
            ReNameCommand = new DelegateCommand(ReName, () => CanReNameAddDeleteNode);
            ReNamePopupCommand = new DelegateCommand(ReNamePopup, () => CanReNameAddDeleteNode);
            AddChildFolderPopupCommand = new DelegateCommand(AddChildFolderPopup, () => CanAddNode);
        }

        //构建树形图
        private void BuidlTreeView()
        {
            // Creates the collection only when it is absent, so a second call appends another root
            // instead of replacing the list.
            if (AllFolderNodeList == null)
            {
                AllFolderNodeList = new ObservableCollection<TreeViewNode>();
            }
            
            var stringName = this.DeviceName;

            var root = new TreeViewNode(stringName, null, null)
            {
                ExpandedIcon = iconOpenUrl,
                NotExpandedIcon = iconClosedUrl,
                Level = 0,
                IsSelected = true,
                IsExpanded = true,
                ID = Guid.Empty.ToString("N").ToUpper(),
            };

            // Selecting the root at once makes CanAddNode true from the start.
            SeletedNode = root;
            AllFolderNodeList.Add(root);
        }

        #endregion
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // The as-cast yields null when the new item is not a TreeViewNode, which turns every
            // guard false.
            SeletedNode = e.NewValue as TreeViewNode;
        }

        #region Gui Extion
        private void ReName()
        {
            // An empty name returns early and leaves the rename popup open.
            if (string.IsNullOrEmpty(FolderName))
                return;
            ShowReNamePopup = false;
            string nodeId = SeletedNode.ID;
        }

        private void ReNamePopup()
        {
            ShowReNamePopup = true;
        }

        private void AddChildFolderPopup()
        {
            // Root is level 0, so folders can be added under levels 0 and 1; selecting a level-2
            // node shows the message and keeps the popup closed.
            if (SeletedNode.Level >= 2)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DEVICECANNOTCREATEFOLDERONCURRENTLEVEL"));
                return;
            }

            ShowAddPopup = true;

        }
        #endregion
        /// <summary>
        /// Searches depth-first below rootNode for a node whose ID equals id; rootNode itself is
        /// never compared or removed.
        /// </summary>
        public static void DeleteNode(TreeViewNode rootNode, string id)
        {
            // A leaf or an empty child list ends the recursion.
            if (rootNode.Nodes == null || rootNode.Nodes.Count <= 0)
                return;

            int count = rootNode.Nodes.Count;
            for (int i = 0; i < count; i++)
            {
                if (rootNode.Nodes[i].ID == id)
                {
                    rootNode.Nodes.RemoveAt(i);
                    // Leaving the loop right after RemoveAt keeps the cached count from indexing
                    // past the shortened list; earlier siblings were already searched recursively.
                    break;
                }
                else
                {
                    DeleteNode(rootNode.Nodes[i], id);
                }
            }
        }

        private void Refresh()
        {
            // Raises a change for the collection property itself, which makes bindings re-read it
            // even when no item was added or removed.
            RaisePropertyChanged(() => AllFolderNodeList);
        }

        private void OK()
        {
            RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            // Clearing the selection first means anything reading SeletedNode after a cancel sees
            // null.
            SeletedNode = null;
            RaiseCloseRequest(false);
        }


        #region Bind Property
        private string _FolderName;
        public string FolderName
        {
            get { return _FolderName; }
            set
            {
                SetPropertyValue(ref _FolderName, value, () => FolderName);
            }
        }

        private ObservableCollection<TTask> _TaskHeaderList;
        public ObservableCollection<TTask> TaskHeaderList
        {
            get { return _TaskHeaderList; }
            set
            {
                SetPropertyValue(ref _TaskHeaderList, value, () => TaskHeaderList);
            }
        }

        private bool _ShowReNamePopup;
        public bool ShowReNamePopup
        {
            get { return _ShowReNamePopup; }
            set { SetPropertyValue(ref _ShowReNamePopup, value, () => ShowReNamePopup); }
        }

        private bool _ShowAddPopup;
        public bool ShowAddPopup
        {
            get { return _ShowAddPopup; }
            set { SetPropertyValue(ref _ShowAddPopup, value, () => ShowAddPopup); }
        }

        #endregion


    }

}
