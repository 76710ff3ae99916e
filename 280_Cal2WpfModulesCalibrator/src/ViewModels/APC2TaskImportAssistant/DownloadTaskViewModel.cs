/*
 * Shows a device's folder tree in a dialog and edits it through the device. Construction with a
 * device reads the folder count, fetches the top-level folders and builds a TreeViewNode tree
 * under one root node. Each folder costs one more device call to list its children. Rename, add
 * and delete first call the device, then patch the local tree in place and raise a change for
 * AllFolderNodeList. FoldersCount is shared state: every folder list request uses it as its limit,
 * and each successful add increases it. OK and Cancel leave SeletedNode as the dialog's result.
 * The second class groups scanned tasks of one UUT type behind a select-all checkbox.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.Wpf.Modules.UUT;
using System.Windows.Documents;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import, so each dialog gets its own tree
    /// and selection.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_DownloadTaskViewModel")]
    public class DownloadTaskViewModel : ViewModel
    {
        #region  ##### 常量声明区域 #####

        /// <summary>
        /// These pack URIs give the open and closed icons for the root and for every folder node.
        /// </summary>
        public static String iconClosedUrl = "pack://application:,,,/Cal2;component/Images/FolderClosed.png";
        public static String iconOpenUrl = "pack://application:,,,/Cal2;component/Images/FolderOpen.png";

        #endregion

        #region ##### 属性 #####

        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }

        public IDelegateCommand OnSelectedItemChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// ReNameCommand
        /// </summary>
        public IDelegateCommand ReNameCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 添加子文件夹
        /// </summary>
        public IDelegateCommand AddChildFolderCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// ReNamePopupCommand
        /// </summary>
        public IDelegateCommand ReNamePopupCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 添加子文件夹
        /// </summary>
        public IDelegateCommand AddChildFolderPopupCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        public IDelegateCommand DeleteFolderCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the folder total reported by the device, or 0 when the device test or the query
        /// fails. It is passed as the limit to every GetFolderList call.
        /// </summary>
        private int FoldersCount = 0;

        private List<DITGroup> _FolderOfRoot;
        public List<DITGroup> FolderOfRoot
        {
            get { return _FolderOfRoot; }
            set { SetPropertyValue(ref _FolderOfRoot, value, () => FolderOfRoot); }
        }

        /// <summary>
        /// Set only by the two-argument constructor through an "as" cast. Every method that talks
        /// to the device needs it to be non-null.
        /// </summary>
        private readonly APC2Device APC2Device = null;

        /// <summary>
        /// FolderTreeView节点
        /// </summary>
        private ObservableCollection<TreeViewNode> _AllFolderNodeList;
        public ObservableCollection<TreeViewNode> AllFolderNodeList
        {
            get { return _AllFolderNodeList; }
            set
            {
                this.SetPropertyValue(ref _AllFolderNodeList, value, () => AllFolderNodeList);
            }
        }

        /// <summary>
        /// 选中的节点
        /// </summary>
        private TreeViewNode _SelectedNode;
        /// <summary>
        /// Starts as the root node and then follows the tree's selection. Cancel sets it to null,
        /// and so does OK when the folder no longer exists on the device.
        /// </summary>
        public TreeViewNode SeletedNode
        {
            get
            {
                return _SelectedNode;
            }
            set
            {
                SetPropertyValue(ref _SelectedNode, value, () => SeletedNode);
            }
        }

        /// <summary>
        /// The root counts as a selection here, so a child folder can be added directly under the
        /// device root.
        /// </summary>
        public bool CanAddNode
        {
            get
            {
                return SeletedNode != null;
            }
        }

        /// <summary>
        /// Excludes the root node, so the root can never be renamed or deleted, and ReName and
        /// DeleteFolder can rely on a selection being present.
        /// </summary>
        public bool CanReNameAddDeleteNode
        {
            get
            {
                return SeletedNode != null && !SeletedNode.IsRootNode;
            }
        }

        public string DeviceName { get; set; }

        private string _FolderName;
        public string FolderName
        {
            get
            {
                return _FolderName;
            }
            set { SetPropertyValue(ref _FolderName, value, () => FolderName); }
        }

        private ObservableCollection<DITTaskHeader> _DITTaskHeaderList;
        public ObservableCollection<DITTaskHeader> DITTaskHeaderList
        {
            get { return _DITTaskHeaderList; }
            set { SetPropertyValue(ref _DITTaskHeaderList, value, () => DITTaskHeaderList); }
        }

        private bool _ShowReNamePopup;
        public bool ShowReNamePopup
        {
            get
            {
                return _ShowReNamePopup;
            }
            set { SetPropertyValue(ref _ShowReNamePopup, value, () => ShowReNamePopup); }
        }

        private bool _ShowAddPopup;
        public bool ShowAddPopup
        {
            get
            {
                return _ShowAddPopup;
            }
            set { SetPropertyValue(ref _ShowAddPopup, value, () => ShowAddPopup); }
        }

        #endregion

        /// <summary>
        /// Only creates the commands. No tree is built and no device is set.
        /// </summary>
        public DownloadTaskViewModel()
        {
            this.InitCommand();
        }

        /// <summary>
        /// Chaining to this() makes the commands exist before InitFields talks to the device and
        /// builds the tree.
        /// </summary>
        public DownloadTaskViewModel(BaseDevice baseDevice, string name)
            : this()
        {
            APC2Device = baseDevice as APC2Device;
            DeviceName = name;
            this.InitFields();
        }

        /// <summary>
        /// Each command except OK, Cancel and selection change gets a CanExecute check that reads
        /// SeletedNode, so the handlers run only with a valid selection.
        /// </summary>
        private void InitCommand()
        {
            this.OKCommand = new DelegateCommand(this.OK);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(this.OnSelectedItemChanged);
            this.ReNameCommand = new DelegateCommand(this.ReName, () => this.CanReNameAddDeleteNode);
            this.AddChildFolderCommand = new DelegateCommand(this.AddChildFolder, () => this.CanAddNode);
            this.ReNamePopupCommand = new DelegateCommand(this.ReNamePopup, () => this.CanReNameAddDeleteNode);
            this.AddChildFolderPopupCommand = new DelegateCommand(this.AddChildFolderPopup, () => this.CanAddNode);
            this.DeleteFolderCommand = new DelegateCommand(this.DeleteFolder, () => this.CanReNameAddDeleteNode);
        }

        private void InitFields()
        {
            // The count has to be read first, because it is the limit for the folder list requests
            // that follow. When it is 0, no list is requested and the tree shows only the root.
            GetFoldersCount();
            if (FoldersCount > 0)
            {
                // If this call fails, FolderOfRoot is set to an empty list so BuidlTreeView
                // still shows the root node.
                iResponse<List<DITGroup>> getFolderList = APC2Device.GetFolderList(0, FoldersCount, Guid.Empty.ToString());
                if (getFolderList.IsCorrect)
                {
                    FolderOfRoot = getFolderList.Result;
                }
                if (FolderOfRoot == null)
                {
                    FolderOfRoot = new List<DITGroup>();
                }
            }
            else
            {
                FolderOfRoot = new List<DITGroup>();
            }

            this.BuidlTreeView();
        }

        /// <summary>
        /// Node IDs are stored as the group GUID in "N" format in upper case. The root uses
        /// Guid.Empty in that same form, which lets AddChildFolder recognise it by comparing
        /// strings.
        /// </summary>
        private void BuidlTreeView()
        {
            // Built once from InitFields. The root is then appended, so the collection holds the
            // single device root.
            if (AllFolderNodeList == null)
            {
                AllFolderNodeList = new ObservableCollection<TreeViewNode>();
            }

            TreeViewNode rootNode = new TreeViewNode(DeviceName, null, null)
            {
                ExpandedIcon = iconOpenUrl,
                NotExpandedIcon = iconClosedUrl,
                Level = 0,
                IsSelected = true,
                IsExpanded = true,
                ID = Guid.Empty.ToString("N").ToUpper()
            };

            SeletedNode = rootNode;
            AllFolderNodeList.Add(rootNode);
            foreach (DITGroup group in FolderOfRoot)
            {
                this.GetGroupCurrentNodes(group, rootNode);
            }
        }

        /// <summary>
        /// Builds the tree depth-first. It adds a node for the group under root, then asks the
        /// device for that group's children, using the group ID as parent and FoldersCount as the
        /// limit, and recurses into each child. A failed or empty response leaves the node as a
        /// leaf. For example, two top-level folders with one child each lead to four child-list
        /// calls after the root list.
        /// </summary>
        private void GetGroupCurrentNodes(DITGroup group, TreeViewNode root)
        {
            if (root.Nodes == null)
            {
                root.Nodes = new ObservableCollection<TreeViewNode>();
            }

            TreeViewNode node = new TreeViewNode(group.Name, null, root)
            {
                ExpandedIcon = iconOpenUrl,
                NotExpandedIcon = iconClosedUrl,
                IsExpanded = false,
                Level = group.Level,
                ID = group.ID.ToString("N").ToUpper()
            };
            root.Nodes.Add(node);

            iResponse<List<DITGroup>> getFolderList = APC2Device.GetFolderList(0, FoldersCount, group.ID.ToString());
            if (getFolderList.IsCorrect)
            {
                List<DITGroup> ditGroups = getFolderList.Result;
                if (ditGroups != null && ditGroups.Count > 0)
                {
                    foreach (DITGroup item in ditGroups)
                    {
                        this.GetGroupCurrentNodes(item, node);
                    }
                }
            }
        }

        /// <summary>
        /// The count stays 0 unless the connection test passes and the count query succeeds, so an
        /// offline device gives a tree with only the root.
        /// </summary>
        private void GetFoldersCount()
        {
            FoldersCount = 0;
            bool isConnected = APC2Device.Test();
            if (isConnected)
            {
                iResponse<int> getFoldersCount = APC2Device.GetFoldersCount();
                if(getFoldersCount.IsCorrect)
                {
                    FoldersCount = getFoldersCount.Result;
                }
            }
        }

        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            SeletedNode = e.NewValue as TreeViewNode;
        }

        /// <summary>
        /// Needs a non-empty FolderName. It closes the popup, checks on the device that the folder
        /// still exists, and renames the local node only when the device update succeeds.
        /// </summary>
        private void ReName()
        {
            if (String.IsNullOrEmpty(FolderName)) return;
            ShowReNamePopup = false;
            string id = SeletedNode.ID;
            if (this.IsExistFolder(id))
            {
                iResponse<int> updateFolder = APC2Device.UpDateFolder(id, FolderName);
                if (updateFolder.IsCorrect)
                {
                    SeletedNode.Name = FolderName;
                }
                else
                {

                }
            }
        }

        private void ReNamePopup()
        {
            ShowReNamePopup = true;
        }

        /// <summary>
        /// Runs the same checks as ReName, then asks the device to create FolderName under the
        /// selected ID. After a successful add there are two ways to update the tree. A selected ID
        /// that belongs to a group in FolderOfRoot, the top-level list loaded at start, is handled
        /// through AddNode. The device root ID is handled by the branch further down.
        /// </summary>
        private void AddChildFolder()
        {
            if (String.IsNullOrEmpty(FolderName)) return;
            ShowAddPopup = false;
            string id = SeletedNode.ID;
            if (this.IsExistFolder(id))
            {
                iResponse<int> addFolder = APC2Device.AddFolder(FolderName, id);
                if (addFolder.IsCorrect)
                {
                    // Raising the count keeps later list requests large enough to include the
                    // folder just created.
                    FoldersCount++;
                    DITGroup currentGroup = FolderOfRoot.Where(t => t.ID.ToString("N").ToUpper() == id).FirstOrDefault();
                    if (currentGroup != null)
                    {
                        // Asks for up to the current total folder count so the new folder is
                        // included. The newest UpdateTime is then taken as the folder just
                        // created.
                        int limit = FoldersCount;
                        iResponse<List<DITGroup>> getFolderList = APC2Device.GetFolderList(0, limit, id);
                        if (getFolderList.IsCorrect)
                        {
                            DITGroup group = getFolderList.Result.OrderByDescending(t => t.UpdateTime).FirstOrDefault();
                            // AllFolderNodeList holds the device root, and AddNode searches the
                            // whole tree below it for the node with the selected ID.
                            foreach (TreeViewNode item in this.AllFolderNodeList)
                            {
                                this.AddNode(item, id, group, FolderName);
                            }
                            this.Refresh();
                        }
                    }

                    // For the device root, the new node is added directly under the root. It
                    // carries the ID of the newest top-level folder on the device.
                    if (id == Guid.Empty.ToString("N").ToUpper())
                    {
                        // The node's parent is the first entry of AllFolderNodeList, which is the
                        // device root.
                        TreeViewNode node = new TreeViewNode(FolderName, null, this.AllFolderNodeList.FirstOrDefault());
                        iResponse<List<DITGroup>> getRootList = APC2Device.GetFolderList(0, FoldersCount, Guid.Empty.ToString());
                        DITGroup newGroup = (getRootList.IsCorrect && getRootList.Result != null) ? getRootList.Result.OrderByDescending(t => t.UpdateTime).FirstOrDefault() : null;
                        // When the root list request fails or is empty, the node gets a null ID.
                        // IsExistFolder returns false for it, so renaming, adding under or
                        // deleting that node then does nothing.
                        node.ID = newGroup != null ? newGroup.ID.ToString("N").ToUpper() : null;
                        node.ExpandedIcon = iconOpenUrl;
                        node.NotExpandedIcon = iconClosedUrl;
                        node.IsExpanded = false;
                        // The device root is level 0, so a folder directly under it is level 1.
                        node.Level = 1;
                        this.AllFolderNodeList.FirstOrDefault().Nodes.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Searches the descendants of node depth-first, not node itself. It adds one child to the
        /// first node whose ID matches. The return ends the scan at that level only, and callers
        /// higher up keep scanning their remaining children. The count is read before the loop,
        /// which stays valid because the new child goes into a grandchild's list and not into
        /// node.Nodes.
        /// </summary>
        public void AddNode(TreeViewNode node, String id, DITGroup group, string folderName)
        {
            if (node.Nodes == null || node.Nodes.Count == 0) { return; }
            int count = node.Nodes.Count;
            for (int i = 0; i < count; i++)
            {
                if (node.Nodes[i].ID == id)
                {
                    if (node.Nodes[i].Nodes == null)
                    {
                        node.Nodes[i].Nodes = new ObservableCollection<TreeViewNode>();
                    }
                    TreeViewNode addNode = new TreeViewNode(folderName, null, node.Nodes[i])
                    {
                        ID = group.ID.ToString("N").ToUpper(),
                        ExpandedIcon = iconOpenUrl,
                        NotExpandedIcon = iconClosedUrl,
                        IsExpanded = false,
                        Level = group.Level
                    };
                    node.Nodes[i].Nodes.Add(addNode);
                    return;
                }
                AddNode(node.Nodes[i], id, group, folderName);
            }
        }

        /// <summary>
        /// With the root at level 0 and top-level folders at level 1, children can be created only
        /// under those two levels. Selecting a level 2 node shows the info message and no popup.
        /// </summary>
        private void AddChildFolderPopup()
        {
            if (SeletedNode.Level >= 2)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DEVICECANNOTCREATEFOLDERONCURRENTLEVEL"));
                return;
            }
            ShowAddPopup = true;
        }

        /// <summary>
        /// Asks for confirmation with No as the default answer. Local nodes are removed only after
        /// the device confirms the deletion.
        /// </summary>
        private void DeleteFolder()
        {
            string id = SeletedNode.ID;
            if (this.IsExistFolder(id))
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE"), MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    iResponse<int> removeFolder = APC2Device.DeleteFolder(id);
                    if (removeFolder.IsCorrect)
                    {
                        foreach (TreeViewNode node in this.AllFolderNodeList)
                        {
                            DownloadTaskViewModel.DeleteNode(node, id);
                        }
                        this.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that removes the first child with a matching ID. It returns right
        /// after RemoveAt, so the index is never used after the list shrinks. Callers higher up
        /// still go on scanning their own later children.
        /// </summary>
        public static void DeleteNode(TreeViewNode rootNode, String id)
        {
            if (rootNode.Nodes == null) { return; }
            int count = rootNode.Nodes.Count;
            for (int i = 0; i < count; i++)
            {
                if (rootNode.Nodes[i].ID == id)
                {
                    rootNode.Nodes.RemoveAt(i);
                    return;
                }
                DownloadTaskViewModel.DeleteNode(rootNode.Nodes[i], id);
            }
        }

        /// <summary>
        /// Refills DITTaskHeaderList with the selected folder's task headers, 20 per page, and
        /// copies the node name into FolderName. For example, with 45 headers the calls start at
        /// offsets 0, 20 and 40 and return 20, 20 and 5 headers. The call at 60 returns none, so
        /// the loop ends after four calls. A failed response also ends it.
        /// </summary>
        private void GetTaskHeaderOfFolder()
        {
            if (DITTaskHeaderList == null)
                DITTaskHeaderList = new ObservableCollection<DITTaskHeader>();
            else
                DITTaskHeaderList.Clear();

            if (SeletedNode != null)
            {
                FolderName = SeletedNode.Name;
                int start = 0;
                int limit = 20;
                bool blnRetry = true;
                do
                {
                    iResponse<List<DITTaskHeader>> getTaskHeaderOfFolder = APC2Device.GetTaskHeaderOfFolder(SeletedNode.ID, start * limit, limit);
                    if (getTaskHeaderOfFolder.IsCorrect && getTaskHeaderOfFolder.Result != null && getTaskHeaderOfFolder.Result.Count > 0)
                    {
                        foreach (DITTaskHeader item in getTaskHeaderOfFolder.Result)
                        {
                            DITTaskHeaderList.Add(item);
                        }
                    }
                    else
                    {
                        blnRetry = false;
                    }
                    start++;
                } while (blnRetry);
            }
        }

        /// <summary>
        /// A null or empty ID returns false without a device call. Otherwise it returns true only
        /// when the call succeeds and the result is exactly 1.
        /// </summary>
        private Boolean IsExistFolder(string id)
        {
            if (!String.IsNullOrEmpty(id))
            {
                iResponse<int> existFolder = APC2Device.ExistFolder(id);
                if (existFolder.IsCorrect && existFolder.Result == 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Raises PropertyChanged for AllFolderNodeList after its nodes were edited in place, so
        /// bindings read the collection again.
        /// </summary>
        private void Refresh()
        {
            this.RaisePropertyChanged(() => AllFolderNodeList);
        }

        /// <summary>
        /// Before closing with true, the selection is checked against the device. A folder that no
        /// longer exists leaves SeletedNode null for the caller.
        /// </summary>
        private void OK()
        {
            if (SeletedNode != null)
            {
                if (!IsExistFolder(SeletedNode.ID))
                {
                    SeletedNode = null;
                }
            }
            this.RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            SeletedNode = null;
            this.RaiseCloseRequest(false);
        }
    }

    /// <summary>
    /// Groups the scanned tasks of one UUTType with a count and a group selection flag.
    /// IsAllSelectedChanged pushes a checkbox state down to every task in the list.
    /// </summary>
    public class ScanedTaskType : SimpleViewModel
    {
        #region ##### Command #####

        public IDelegateCommand IsAllSelectedChangedCommand { get; private set; }

        #endregion

        public ScanedTaskType()
        {
            IsAllSelectedChangedCommand = new DelegateCommand<RoutedEventArgs>(IsAllSelectedChanged);
        }

        #region ##### 属性和方法 #####

        private UUTType _ScanedUUTType = new UUTType();
        public UUTType ScanedUUTType
        {
            get { return _ScanedUUTType; }
            set { SetPropertyValue(ref _ScanedUUTType, value, "ScanedUUTType"); }
        }

        private int _TaskCounts;
        public int TaskCounts
        {
            get { return _TaskCounts; }
            set { SetPropertyValue(ref _TaskCounts, value, "TaskCounts"); }
        }

        private ObservableCollection<ScanedTask> _ScanedTaskList = new ObservableCollection<ScanedTask>();
        public ObservableCollection<ScanedTask> ScanedTaskList
        {
            get { return _ScanedTaskList; }
            set { SetPropertyValue(ref _ScanedTaskList, value, "ScanedTaskList"); }
        }

        /// <summary>
        /// Starts as true, so a new group is selected by default.
        /// </summary>
        private bool _IsSelected = true;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, "IsSelected"); }
        }

        /// <summary>
        /// The event source must be a CheckBox with a non-null IsChecked value, because .Value is
        /// read directly.
        /// </summary>
        public void IsAllSelectedChanged(RoutedEventArgs e)
        {
            this.SetScanedTaskListCheckedState((e.Source as CheckBox).IsChecked.Value);
        }

        /// <summary>
        /// Does nothing for a null or empty list. Otherwise it gives every task the same IsSelected
        /// value.
        /// </summary>
        public void SetScanedTaskListCheckedState(bool isdo)
        {
            if (this.ScanedTaskList != null && this.ScanedTaskList.Count > 0)
            {
                for (int i = 0; i < ScanedTaskList.Count; i++)
                {
                    this.ScanedTaskList[i].IsSelected = isdo;
                }
            }
        }

        #endregion
    }
}
