/*
 * Reads a DPC2 device's folder hierarchy into a tree of TreeViewNode items for a dialog, and lets
 * the user rename, add and delete folders before closing with a selected folder. The two-argument
 * constructor runs InitFields, which first gets the folder count, then lists the top-level folders
 * under the empty-GUID parent, and BuidlTreeView recursively asks the device for each folder's
 * children. Every command depends on SeletedNode. After a rename or delete succeeds on the device,
 * the tree is changed in place and Refresh notifies the view. After an add, the whole tree is
 * rebuilt from the device. OK and Cancel leave SeletedNode as the dialog's result and raise the
 * close request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;

// ReSharper disable once CheckNamespace
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so tree, selection and popup state
    /// are never shared between dialogs.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_DPC2DownloadTaskViewModel")]
    public class DownloadTaskViewModel : ViewModel
    {
        /// <summary>
        /// Every node, root included, gets these two pack URIs as its expanded and collapsed icons.
        /// </summary>
        public static string iconClosedUrl = @"pack://application:,,,/Cal2;component/Images/FolderClosed.png";
        public static string iconOpenUrl = @"pack://application:,,,/Cal2;component/Images/FolderOpen.png";

        /// <summary>
        /// Total folder count reported by the device, or 0 if the device test or the count request
        /// fails. Each GetFolderList call uses it as the page size, so one request can return every
        /// child of a folder.
        /// </summary>
        private int FoldersCount;

        private List<DITGroup> _FolderOfRoot;
        private ObservableCollection<TreeViewNode> _AllFolderNodeList;
        private TreeViewNode _SelectedNode;
        private string _FolderName;
        private ObservableCollection<DITTaskHeader> _DITTaskHeaderList;
        private bool _ShowReNamePopup;
        private bool _ShowAddPopup;

        /// <summary>
        /// Every device call dereferences this field, so InitFields and the commands require the
        /// two-argument constructor and a device that is actually a DPC2Device.
        /// </summary>
        private readonly DPC2Device DPC2Device = null;

        public DownloadTaskViewModel()
        {
            InitCommand();
        }

        public DownloadTaskViewModel(BaseDevice baseDevice, string name)
            : this()
        {
            // The as cast gives null for any other BaseDevice type instead of throwing.
            DPC2Device = baseDevice as DPC2Device;

            DeviceName = name;

            // InitFields runs synchronously here, so building the view model waits for every
            // folder request to finish.
            InitFields();
        }

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        /// <summary>
        /// 修改文件夹名称
        /// </summary>
        public IDelegateCommand ReNameCommand { get; private set; }

        /// <summary>
        /// 新增文件夹
        /// </summary>
        public IDelegateCommand AddChildFolderCommand { get; private set; }

        public IDelegateCommand ReNamePopupCommand { get; private set; }
        public IDelegateCommand AddChildFolderPopupCommand { get; private set; }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        public IDelegateCommand DeleteFolderCommand { get; private set; }

        public List<DITGroup> FolderOfRoot
        {
            get { return _FolderOfRoot; }
            set { SetPropertyValue(ref _FolderOfRoot, value, () => FolderOfRoot); }
        }

        public ObservableCollection<TreeViewNode> AllFolderNodeList
        {
            get { return _AllFolderNodeList; }
            set { SetPropertyValue(ref _AllFolderNodeList, value, () => AllFolderNodeList); }
        }

        /// <summary>
        /// Starts as the root after each tree build and follows the tree selection. OK and Cancel
        /// may set it to null, and that value is what the caller reads after close.
        /// </summary>
        public TreeViewNode SeletedNode
        {
            get { return _SelectedNode; }
            set { SetPropertyValue(ref _SelectedNode, value, () => SeletedNode); }
        }

        public bool CanAddNode
        {
            // Any selected node, root included, can get a child folder.
            get { return SeletedNode != null; }
        }

        public bool CanReNameAddDeleteNode
        {
            // Rename and delete are disabled when nothing is selected or the selected node reports
            // itself as a root node.
            get { return SeletedNode != null && !SeletedNode.IsRootNode; }
        }

        public string DeviceName { get; set; }

        public string FolderName
        {
            get { return _FolderName; }
            set { SetPropertyValue(ref _FolderName, value, () => FolderName); }
        }

        public ObservableCollection<DITTaskHeader> DITTaskHeaderList
        {
            get { return _DITTaskHeaderList; }
            set { SetPropertyValue(ref _DITTaskHeaderList, value, () => DITTaskHeaderList); }
        }

        /// <summary>
        /// Set to true by ReNamePopupCommand and back to false once ReName accepts a non-empty
        /// name.
        /// </summary>
        public bool ShowReNamePopup
        {
            get { return _ShowReNamePopup; }
            set { SetPropertyValue(ref _ShowReNamePopup, value, () => ShowReNamePopup); }
        }

        public bool ShowAddPopup
        {
            get { return _ShowAddPopup; }
            set { SetPropertyValue(ref _ShowAddPopup, value, () => ShowAddPopup); }
        }

        private void InitCommand()
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            // The predicates only read SeletedNode, so the enabled state of these four commands
            // follows the current selection.
            ReNameCommand = new DelegateCommand(ReName, () => CanReNameAddDeleteNode);
            AddChildFolderCommand = new DelegateCommand(AddChildFolder, () => CanAddNode);
            ReNamePopupCommand = new DelegateCommand(ReNamePopup, () => CanReNameAddDeleteNode);
            AddChildFolderPopupCommand = new DelegateCommand(AddChildFolderPopup, () => CanAddNode);
            DeleteFolderCommand = new DelegateCommand(DeleteFolder, () => CanReNameAddDeleteNode);
        }

        #region Method

        /// <summary>
        /// 初始化字段
        /// </summary>
        public void InitFields()
        {
            // The count must be read first because it sets the page size. A count of 0 skips the
            // device listing, and the tree shows only the root.
            GetFoldersCount();
            if (FoldersCount > 0)
            {
                // A failed response gives an empty list instead of null, so the foreach in
                // BuidlTreeView always has a list to iterate.
                iResponse<List<DITGroup>> iResponse = DPC2Device.GetFolderList(0, FoldersCount, Guid.Empty.ToString());
                if (iResponse.IsCorrect)
                {
                    FolderOfRoot = iResponse.Result;
                }
                else
                {
                    FolderOfRoot = new List<DITGroup>();
                }
            }
            else
            {
                FolderOfRoot = new List<DITGroup>();
            }

            BuidlTreeView();
        }

        /// <summary>
        /// 获得所有文件夹个数
        /// </summary>
        private void GetFoldersCount()
        {
            FoldersCount = 0;
            // If Test returns false, no count request is sent and FoldersCount stays 0.
            if (DPC2Device.Test())
            {
                iResponse<int> iResponse = DPC2Device.GetFoldersCount();
                if (iResponse.IsCorrect)
                {
                    FoldersCount = iResponse.Result;
                }
            }
        }

        /// <summary>
        /// BuidlTreeView
        /// </summary>
        private void BuidlTreeView()
        {
            // The existing collection is cleared rather than replaced, so a view bound to it keeps
            // the same instance when AddChildFolder rebuilds the tree.
            if (AllFolderNodeList == null)
            {
                AllFolderNodeList = new ObservableCollection<TreeViewNode>();
            }
            else
            {
                AllFolderNodeList.Clear();
            }

            // The root's ID is Guid.Empty in "N" format, upper-cased, which is the value
            // AddChildFolder compares against to detect an add at device level. Name is then
            // reassigned from DPC2Device.SN.
            TreeViewNode rootNode = new TreeViewNode(DPC2Device.Name, null, null)
                {
                    ExpandedIcon = iconOpenUrl,
                    NotExpandedIcon = iconClosedUrl,
                    Level = 0,
                    IsSelected = true,
                    IsExpanded = true,
                    ID = Guid.Empty.ToString("N").ToUpper(),
                    Name = DPC2Device.SN
                };
            // Selecting the root up front enables AddChildFolderCommand as soon as the dialog
            // opens.
            SeletedNode = rootNode;
            AllFolderNodeList.Add(rootNode);
            foreach (DITGroup group in FolderOfRoot)
            {
                GetGroupCurrentNodes(group, rootNode);
            }
        }

        /// <summary>
        /// GetGroupCurrentNodes
        /// </summary>
        /// <param name="group"></param>
        /// <param name="root"></param>
        private void GetGroupCurrentNodes(DITGroup group, TreeViewNode root)
        {
            if (root.Nodes == null)
            {
                root.Nodes = new ObservableCollection<TreeViewNode>();
            }

            // IDs use the "N" format in upper case, 32 hex digits with no hyphens, so they match
            // the strings later sent to the device and compared in AddNode and DeleteNode. Level
            // is copied from the group, not computed from tree depth.
            TreeViewNode node = new TreeViewNode(group.Name, null, root)
                {
                    ExpandedIcon = iconOpenUrl,
                    NotExpandedIcon = iconClosedUrl,
                    IsExpanded = false,
                    Level = group.Level,
                    ID = group.ID.ToString("N").ToUpper()
                };
            root.Nodes.Add(node);

            // The tree is built with one device request per folder, recursing depth-first. A
            // failed or empty response leaves the node as a leaf.
            iResponse<List<DITGroup>> iResponse = DPC2Device.GetFolderList(0, FoldersCount, group.ID.ToString());
            if (iResponse.IsCorrect)
            {
                List<DITGroup> groups = iResponse.Result;
                if (groups == null || groups.Count == 0)
                {
                    return;
                }

                foreach (DITGroup g in groups)
                {
                    GetGroupCurrentNodes(g, node);
                }
            }
        }

        /// <summary>
        /// OnSelectedItemChanged
        /// </summary>
        /// <param name="e"></param>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // If the new selection is not a TreeViewNode, SeletedNode becomes null, which disables
            // every command that checks it.
            SeletedNode = e.NewValue as TreeViewNode;
        }

        #region 修改文件夹名称

        /// <summary>
        /// ReName
        /// </summary>
        private void ReName()
        {
            // An empty name returns at once and leaves the popup open.
            if (string.IsNullOrEmpty(FolderName))
            {
                return;
            }

            ShowReNamePopup = false;
            string sId = SeletedNode.ID;
            // The folder's existence is checked on the device before the update. If it is missing
            // or the check fails, nothing changes and no message is shown.
            if (IsExistFolder(sId)) //判断资料库中是否存在此文件夹
            {
                iResponse iResponse = DPC2Device.UpDateFolder(sId, FolderName);
                if (iResponse.IsCorrect)
                {
                    // Only the local node's name changes, so no tree rebuild is needed after a
                    // rename.
                    SeletedNode.Name = FolderName;
                }
            }
        }

        /// <summary>
        /// ReNamePopup
        /// </summary>
        private void ReNamePopup()
        {
            ShowReNamePopup = true;
        }

        #endregion

        #region 添加下级文件夹

        /// <summary>
        /// AddChildFolder
        /// </summary>
        private void AddChildFolder()
        {
            if (string.IsNullOrEmpty(FolderName))
            {
                return;
            }

            ShowAddPopup = false;
            string sId = SeletedNode.ID;
            if (IsExistFolder(sId))
            {
                iResponse iResponse = DPC2Device.AddFolder(FolderName, sId);
                if (iResponse.IsCorrect)
                {
                    // The parent is looked up only among top-level groups, so this branch runs
                    // only when the selected folder is at the first level. For a parent with 3
                    // children, 4 entries are requested and the one with the latest UpdateTime is
                    // taken as the new folder.
                    DITGroup parentGroup =
                        (from t in FolderOfRoot where t.ID.ToString("N").ToUpper() == sId select t).FirstOrDefault();
                    if (parentGroup != null)
                    {
                        iResponse<List<DITGroup>> iResponseNew = DPC2Device.GetFolderList(0, parentGroup.ChildGroupCount + 1, sId);
                        if (iResponseNew.IsCorrect)
                        {
                            DITGroup groupNew = (from t in iResponseNew.Result orderby t.UpdateTime descending select t).FirstOrDefault();

                            // AddNode searches below each top-level node for the parent ID and
                            // attaches the new child there.
                            foreach (TreeViewNode node in AllFolderNodeList)
                            {
                                AddNode(node, sId, groupNew, FolderName);
                            }
                            Refresh();
                        }
                    }

                    if (sId == Guid.Empty.ToString("N").ToUpper())
                    {
                        TreeViewNode nd = new TreeViewNode(FolderName, null, AllFolderNodeList.FirstOrDefault())
                        {
                            ID = sId,
                            ExpandedIcon = iconOpenUrl,
                            NotExpandedIcon = iconClosedUrl,
                            IsExpanded = false,
                            Level = 1
                        };
                        // For an add at device level, the node is appended under the first
                        // top-level node, which is the device root, at Level 1.
                        AllFolderNodeList.FirstOrDefault().Nodes.Add(nd);
                    }

                    // Every successful add ends by re-reading the entire tree from the device.
                    // This clears the local inserts made above and selects the root again.
                    InitFields();
                }
            }
        }

        /// <summary>
        /// AddNode
        /// </summary>
        /// <param name="node"></param>
        /// <param name="sId"></param>
        /// <param name="dg"></param>
        /// <param name="folderName"></param>
        public void AddNode(TreeViewNode node, string sId, DITGroup dg, string folderName)
        {
            // The search is depth-first and stops at the first node at each level whose ID
            // matches. Nodes with no children end that branch.
            if (node.Nodes == null || node.Nodes.Count == 0)
            {
                return;
            }

            // The count is taken once before the loop. Adding under a child does not change
            // node.Nodes, so the loop bounds stay valid.
            int iCount = node.Nodes.Count;
            for (int i = 0; i < iCount; i++)
            {
                if (node.Nodes[i].ID == sId)
                {
                    if (node.Nodes[i].Nodes == null)
                    {
                        node.Nodes[i].Nodes = new ObservableCollection<TreeViewNode>();
                    }

                    TreeViewNode nd = new TreeViewNode(folderName, null, node.Nodes[i])
                    {
                        ID = dg.ID.ToString("N").ToUpper(),
                        ExpandedIcon = iconOpenUrl,
                        NotExpandedIcon = iconClosedUrl,
                        IsExpanded = false,
                        Level = dg.Level
                    };
                    node.Nodes[i].Nodes.Add(nd);
                    break;
                }
                AddNode(node.Nodes[i], sId, dg, folderName);
            }
        }

        /// <summary>
        /// AddChildFolderPopup
        /// </summary>
        private void AddChildFolderPopup()
        {
            // A node at Level 2 or deeper shows a localized tip instead of the popup, so folders
            // cannot be created below that depth.
            if (SeletedNode.Level >= 2)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                                        LanguageHelper.Instance.GetString(
                                            "TASKIMPORTASSISTANT_DEVICECANNOTCREATEFOLDERONCURRENTLEVEL"));
                return;
            }

            ShowAddPopup = true;
        }

        #endregion

        #region 删除当前文件夹

        /// <summary>
        /// DeleteFolder
        /// </summary>
        private void DeleteFolder()
        {
            string sId = SeletedNode.ID;
            if (IsExistFolder(sId))
            {
                // The question defaults to No, so the folder is deleted only on an explicit Yes.
                MessageBoxResult result = ACalMessageBox.ShowQuestion(
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                    LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE"), MessageBoxResult.No);
                if (result == MessageBoxResult.Yes)
                {
                    iResponse iResponse = DPC2Device.DeleteFolder(sId);
                    if (iResponse.IsCorrect)
                    {
                        // The folder is removed from the local tree only after the device reports
                        // that the delete succeeded.
                        foreach (TreeViewNode node in AllFolderNodeList)
                        {
                            DeleteNode(node, sId);
                        }
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// 从树中删除指定ID的节点,及子节点
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="id"></param>
        public static void DeleteNode(TreeViewNode rootNode, string id)
        {
            // A child removed here takes its whole subtree with it, because descendants live only
            // in that node's Nodes collection.
            if (rootNode.Nodes == null)
            {
                return;
            }

            int iCount = rootNode.Nodes.Count;
            for (int i = 0; i < iCount; i++)
            {
                if (rootNode.Nodes[i].ID == id)
                {
                    // The break right after RemoveAt is required: the loop bound iCount was
                    // captured before the removal, so continuing would index past the shortened
                    // list.
                    rootNode.Nodes.RemoveAt(i);
                    break;
                }

                // Non-matching children are searched recursively, so a match at any depth is
                // found.
                DeleteNode(rootNode.Nodes[i], id);
            }
        }

        #endregion

        /// <summary>
        /// 判断是否存在此文件夹
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool IsExistFolder(string id)
        {
            // A null or empty ID returns false without contacting the device. Any response that is
            // not IsCorrect also returns false, so a communication error looks the same as a
            // missing folder.
            if (!string.IsNullOrEmpty(id))
            {
                iResponse iResponse = DPC2Device.ExistFolder(id);
                if (iResponse.IsCorrect)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Refresh
        /// </summary>
        private void Refresh()
        {
            // The event fires for the same collection instance, so bindings re-read the tree after
            // nested Nodes changes.
            RaisePropertyChanged(() => AllFolderNodeList);
        }

        #endregion         

        /// <summary>
        /// OK
        /// </summary>
        private void OK()
        {
            // If the selected folder no longer exists on the device, or the check fails, the
            // dialog closes with a null selection instead of a stale one.
            if (SeletedNode != null && !IsExistFolder(SeletedNode.ID))
            {
                SeletedNode = null;
            }

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Cancel
        /// </summary>
        private void Cancel()
        {
            // Clearing the selection before closing with false means a cancelled dialog never
            // returns a folder.
            SeletedNode = null;
            RaiseCloseRequest(false);
        }
    }
}
