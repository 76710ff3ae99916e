/*
 * Lists the uncertainty components for the selected UUT-type tree node and tab (system or lab),
 * one page at a time, and lets the user add, edit, copy, delete, import and export them. Choosing
 * a tree node or switching tabs calls Refresh, which reloads ComponentList through
 * UncertaintyComponentDAO and reselects the previously selected component by ID. Grid selection
 * changes fill SelectedComponents, which Delete and both exports act on. Both exports write
 * through ArchiveCalibrationData, which upserts components by ID into a target database in pages
 * of 100 inside one transaction. For more than 100 items with no progress object, it instead shows
 * a progress dialog built around itself.
 */
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.DataSync;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.IO;
using System.Data;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    /// <summary>
    /// Description:不确定度管理视图数据模型
    /// </summary>
    [ExportViewModel("Cal2ModuleComponentManagement")]
    public class ComponentManagementViewModel : ModuleViewModel
    {
        /// <summary>
        /// Filled by MEF composition, not by the constructor, and used only to show the editor,
        /// database-picker and progress dialogs. None of the code that runs from the constructor
        /// reads it.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #region property

        /// <summary>
        /// InitializeCommands also assigns this command to PagingRefreshCommand, so the paging
        /// control reloads through the same Refresh method.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand AddCommand { get; private set; }

        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand CopyCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleEditComponentCommand { get; private set; }

        /// <summary>
        /// Bound to the grid's selection change and rebuilds SelectedComponents from the grid's
        /// SelectedItems.
        /// </summary>
        public IDelegateCommand ComponentSelectionChangedCommand { get; private set; }

        public IDelegateCommand OpenDatabaseMenuCommand { get; private set; }

        public IDelegateCommand ExportDataFilesCommand { get; private set; }

        public IDelegateCommand ExportToOtherDatabaseCommand { get; private set; }

        public IDelegateCommand ImportDataFilesCommand { get; private set; }

        /// <summary>
        /// Bound to the UUT-type tree and feeds the new node into SelectedUUTTypeNode, whose setter
        /// reloads the list.
        /// </summary>
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        private ObservableCollection<UncertaintyComponent> _ComponentList;
        public ObservableCollection<UncertaintyComponent> ComponentList
        {
            get { return _ComponentList; }
            set { SetPropertyValue<ObservableCollection<UncertaintyComponent>>(ref _ComponentList, value, () => ComponentList); }
        }

        /// <summary>
        /// The single current row. Refresh restores it by ID, and Edit, Copy and the single-item
        /// branch of Delete read its ID.
        /// </summary>
        private UncertaintyComponent _SelectedComponent;
        public UncertaintyComponent SelectedComponent
        {
            get { return _SelectedComponent; }
            set { SetPropertyValue<UncertaintyComponent>(ref _SelectedComponent, value, () => SelectedComponent); }
        }

        /// <summary>
        /// All rows selected in the grid. Delete uses it for multi-row deletion and both exports
        /// pass a copy of it to ArchiveCalibrationData. Refresh resets it to a one-item collection
        /// holding SelectedComponent.
        /// </summary>
        private ObservableCollection<UncertaintyComponent> _SelectedComponents;
        public ObservableCollection<UncertaintyComponent> SelectedComponents
        {
            get { return _SelectedComponents; }
            set { SetPropertyValue<ObservableCollection<UncertaintyComponent>>(ref _SelectedComponents, value, () => SelectedComponents); }
        }


        /// <summary>
        /// 打开数据库管理菜单
        /// </summary>
        private bool _IsOpenDatabaseMenu = false;
        /// <summary>
        /// Flipped by OpenDatabaseMenu each time that command runs.
        /// </summary>
        public bool IsOpenDatabaseMenu
        {
            get { return _IsOpenDatabaseMenu; }
            set { SetPropertyValue<bool>(ref _IsOpenDatabaseMenu, value, () => IsOpenDatabaseMenu); }
        }
        #endregion
        /// <summary>
        /// 是否已选中不确定度分量
        /// </summary>
        public bool IsAlreadySelectedComponent
        {
            // Acts as the CanExecute condition for Edit, Copy, Delete and both export commands. It
            // is computed on every read and raises no change notification of its own.
            get
            {
                return ComponentList != null && ComponentList.Count > 0 && SelectedComponent != null;
            }
        }

        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue<ObservableCollection<TreeViewNode>>(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
        }


        private TreeViewNode _SelectedUUTTypeNode;
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                // The return value of SetPropertyValue is ignored here, so every assignment
                // reloads the list, even one that sets the same node again.
                SetPropertyValue<TreeViewNode>(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode);
                this.Refresh();
            }
        }
        private int _SelectedTabItemIndex = 0;
        /// <summary>
        /// 被选中的TabItem索引
        /// 当第一个Tab被选中时 ，也就是，该值为0时表示被选中的筛选就是系统不确定度分量
        /// 当第二个Tab被选中时，也就是，该值为1时表示被选中的筛选是实验室不确定度分量
        /// </summary>
        public int SelectedTabItemIndex
        {
            get { return _SelectedTabItemIndex; }
            set
            {
                // Reloads only when SetPropertyValue reports the index actually changed, so
                // reassigning the current tab does nothing.
                if (SetPropertyValue<int>(ref _SelectedTabItemIndex, value, () => SelectedTabItemIndex))
                {
                    Refresh();
                }
            }
        }
        /// <summary>
        /// 是否是系统不确定度分量和实验室不确定度分量的切换标志位，当值为真时表示为系统不确定度分量，当值为假时表示为实验室不确定度分量
        /// </summary>
        private bool IsSystemComponent
        {
            get
            {
                // Only index 0 counts as system. For example, index 1, or any other value, gives
                // false and selects the lab set in every DAO call that takes this flag.
                return 0 == this.SelectedTabItemIndex;
            }
        }

        private IDelegateCommand _PagingRefreshCommand;
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _PagingRefreshCommand, value, () => PagingRefreshCommand);
            }
        }

        private object _PagingRefreshCommandParameter;
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set
            {
                SetPropertyValue<object>(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter);
            }
        }
        private PagingConfig _PagingInfo;

        public PagingConfig PagingInfo
        {
            get
            {
                // Loaded lazily on first read from PagingConfigManager, under a key generated from
                // this property's expression. The result is cached after that, and the setter is
                // the only other way to replace it.
                if (_PagingInfo == null)
                {
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _PagingInfo;
            }
            set
            {
                SetPropertyValue<PagingConfig>(ref _PagingInfo, value, () => PagingInfo);
            }
        }

        #region constructor

        /// <summary>
        /// 默认无参构造函数
        /// </summary>
        public ComponentManagementViewModel()
        {
            // Commands must exist before any Refresh, because Refresh copies RefreshCommand into
            // PagingRefreshCommand. Selecting the root node on the next lines already triggers one
            // Refresh through the setter, and the explicit call adds a second.
            this.InitializeCommands();            
            this.UUTTypeNodeList = UUTTypeTreeViewHelper.GetUncertaintyUUTTypeNodeList();
            this.SelectedUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(this.UUTTypeNodeList);
            this.Refresh();
        }
        #endregion

        #region Method
        public void InitializeCommands()
        {
            this.RefreshCommand = new DelegateCommand(Refresh);
            this.AddCommand = new DelegateCommand(Add);
            this.OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyout);
            this.EditCommand = new DelegateCommand(Edit, () => this.IsAlreadySelectedComponent);
            this.CopyCommand = new DelegateCommand(Copy, () => IsAlreadySelectedComponent);
            this.DeleteCommand = new DelegateCommand(Delete, () => this.IsAlreadySelectedComponent);
            this.PagingRefreshCommand = RefreshCommand;
            this.DoubleEditComponentCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditComponent);
            ComponentSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(ComponentSelectionChanged);
            this.OpenDatabaseMenuCommand = new DelegateCommand(OpenDatabaseMenu);
            this.ExportDataFilesCommand = new DelegateCommand(this.ExportDataFiles, () => this.IsAlreadySelectedComponent);
            this.ExportToOtherDatabaseCommand = new DelegateCommand(this.ExportToOtherDatabase, () => this.IsAlreadySelectedComponent);
            this.ImportDataFilesCommand = new DelegateCommand(this.ImportDataFiles);
            this.OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
        }

        /// <summary>
        ///刷新ViewModel的方法
        /// </summary>
        public void Refresh()
        {
            // The worker thread only raises and clears the waiting flag. The DAO query and every
            // collection or selection update run inside DispatcherInvoke, because they replace
            // properties bound to the UI.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    this.IsWaittingStatus = true;
                    this.DispatcherInvoke(() =>
                    {

                        // The ID is captured before ComponentList is replaced so the same record
                        // can be found in the new list. An empty ID, meaning nothing was selected,
                        // falls back to the first row.
                        string selectedID = SelectedComponent != null ? SelectedComponent.ID : "";
                        ComponentList = UncertaintyComponentDAO.GetDataByCondition(PagingInfo, SelectedUUTTypeNode, IsSystemComponent);
                        if (ComponentList != null && ComponentList.Count > 0)
                        {
                            // SequencingService is applied to the freshly loaded list before any
                            // row is selected from it.
                            SequencingService.SetCollectionSequence<UncertaintyComponent>(ComponentList);
                            if (string.IsNullOrEmpty(selectedID))
                                SelectedComponent = ComponentList[0];
                            else
                                SelectedComponent = ComponentList.FirstOrDefault(t => t.ID == selectedID);
                            // SelectedComponents is reset to hold just the current row. For
                            // example, if the previous ID "A" is absent from the reloaded page,
                            // FirstOrDefault yields null and the collection holds that single null
                            // entry.
                            SelectedComponents = new ObservableCollection<UncertaintyComponent>() { SelectedComponent };
                        }
                        else
                        {
                            // With an empty result only the single selection is cleared, and
                            // SelectedComponents keeps whatever it held before.
                            SelectedComponent = null;
                        }
                    });
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    // Runs after the dispatched work returns or throws, so the waiting indicator
                    // is cleared in both cases. Exceptions go to ExceptionHelper instead of ending
                    // the thread.
                    this.IsWaittingStatus = false;
                }
            }));
            thread.IsBackground = true;
            // A background thread sets this culture so localized text produced on it matches the
            // UI thread.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);//设置线程的界面相关性为当前UI线程
            thread.Start();
            // Reassigned on every refresh, which keeps the paging control bound to RefreshCommand.
            PagingRefreshCommand = RefreshCommand;
        }

        /// <summary>
        /// 添加方法
        /// </summary>
        public void Add()
        {
            NewComponentViewModel viewModel = new NewComponentViewModel();
            // The dialog's result leads to no separate action. The list is reloaded whatever the
            // user chose.
            bool? r = _uiVisualizer.ShowDialog("CalUI_NewComponentView", viewModel);
            if (r.HasValue && r.Value)
            {
            }
            Refresh();
        }

        /// <summary>
        /// 打开搜索面板
        /// </summary>
        public void OpenSearchFlyout()
        {
        }

        /// <summary>
        /// 编辑方法
        /// </summary>
        public void Edit()
        {
            if (this.SelectedComponent == null) return;
            // The full record is fetched again by ID from the set that matches the current tab.
            // The same IsSystemComponent flag is passed to the editor so it works against that
            // set.
            UncertaintyComponent component = UncertaintyComponentDAO.GetDataByID(this.SelectedComponent.ID, IsSystemComponent);
            NewComponentViewModel viewModel = new NewComponentViewModel(component, this.IsSystemComponent);

            bool? r = _uiVisualizer.ShowDialog("CalUI_NewComponentView", viewModel);
            if (r.HasValue && r.Value)
            {

            }
            Refresh();
        }

        /// <summary>
        /// 复制方法
        /// </summary>
        public void Copy()
        {
            // A copy is read from the selected tab's set and always opened as a lab component.
            UncertaintyComponent component = UncertaintyComponentDAO.GetDataByID(this.SelectedComponent.ID, IsSystemComponent);
            NewComponentViewModel viewModel = new NewComponentViewModel(component, false);
            // CopySet is called on the view model before the dialog is shown, so the dialog opens
            // already in copy form.
            viewModel.CopySet();
            bool? r = _uiVisualizer.ShowDialog("CalUI_NewComponentView", viewModel);
            if (r.HasValue && r.Value)
            {

            }
            Refresh();
        }

        /// <summary>
        /// 删除一个或者多个用户不确定度。
        /// </summary>
        public void Delete()
        {
            try
            {
                // Any answer other than Yes, including closing the box, aborts without deleting.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != System.Windows.MessageBoxResult.Yes)
                    return;
                // With grid selections, all their IDs go to one DeleteCollection call. Otherwise
                // the single SelectedComponent is deleted. The list reloads only when the DAO call
                // returns true, and any exception goes to ExceptionHelper.
                if (this.SelectedComponents != null && this.SelectedComponents.Count > 0)
                {
                    if (UncertaintyComponentDAO.DeleteCollection(this.SelectedComponents.Select(t => t.ID).ToList()))
                    {
                        this.Refresh();
                    }
                }
                else
                {
                    if (UncertaintyComponentDAO.Delete(this.SelectedComponent.ID))
                    {
                        this.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 双击不确定度分量项响应函数
        /// </summary>
        /// <param name="e"></param>
        private void DoubleEditComponent(MouseButtonEventArgs e)
        {
                // A double-click whose target is the scroll viewer or a column header is marked
                // handled without opening the editor, so only clicks on rows reach Edit.
                if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
                {
                    e.Handled = true;
                }
                else
                {
                    // Edit runs only when rows exist. Edit itself also returns early when nothing
                    // is selected.
                    if (ComponentList != null && ComponentList.Count > 0)
                    {
                        Edit();
                        e.Handled = true;
                    }
                }
        }
        /// <summary>
        /// DataGrid选中项变更事件响应函数
        /// </summary>
        /// <param name="e"></param>
        private void ComponentSelectionChanged(SelectionChangedEventArgs e)
        {

            this.SelectedComponents = new ObservableCollection<UncertaintyComponent>();
            // The collection is rebuilt from the DataGrid that raised the event, in its
            // SelectedItems order. For example, three highlighted rows give three entries, and
            // deselecting everything gives an empty collection.
            for (int i = 0; i < (e.Source as System.Windows.Controls.DataGrid).SelectedItems.Count; i++)
            {
                UncertaintyComponent component = (UncertaintyComponent)(e.Source as System.Windows.Controls.DataGrid).SelectedItems[i];
                this.SelectedComponents.Add(component);
            }

        }

        /// <summary>
        /// 打开数据库管理菜单
        /// </summary>
        public void OpenDatabaseMenu()
        {
            // Toggles the menu: a closed menu opens and an open one closes.
            IsOpenDatabaseMenu = !IsOpenDatabaseMenu;
        }



        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // A new value that is not a TreeViewNode becomes null, and the setter still reloads
            // the list with that null node.
            SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }

        /// <summary>
        /// 导出为文件
        /// </summary>
        public void ExportDataFiles()
        {
            // Export needs a current row and at least one selected row. Returning here skips the
            // file dialog entirely.
            if (this.SelectedComponent == null || this.SelectedComponents.Count == 0)
                return;

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "ACal Database File| *.aedf";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string destinationFilePath = dlg.FileName;
                // The factory database file is copied over any existing file at the chosen path.
                // The copy is then made writable and upgraded. If the upgrade fails, nothing is
                // written and the method stops after the message.
                File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, destinationFilePath, true);
                FileSysHelper.RemoveFileReadOnly(destinationFilePath);
                if (!ACalStandaloneDbService.UpdateDatabaseFile(destinationFilePath))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }
                // ArchiveCalibrationData is called with no progress object, so a selection of more
                // than 100 rows goes through the progress dialog.
                var targetDbConnectString = Cal2Context.GetStandaloneConnectionString(destinationFilePath);  
                if (this.ArchiveCalibrationData(targetDbConnectString, new List<UncertaintyComponent>(SelectedComponents)))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                }
            }
        }

        /// <summary>
        /// 导出至其他数据库
        /// </summary>
        public void ExportToOtherDatabase()
        {
            var vm = new DBManagerViewModel(true, true);
            // r == true treats both a cancelled and a null dialog result as no export.
            bool? r = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", vm, MyViewWindow);
            if (r == true)
            {
                DBModelInstance instance = vm.SelectedDB;
                // The target is the standalone database file inside the chosen instance's folder.
                // If that file does not exist, the method returns without any message.
                string path = Path.Combine(instance.Path, ModuleBase.Cal2FileSystem.Instance.StandaloneDbFileName);
                if (!File.Exists(path))
                {
                    return;
                }
                if (!ACalStandaloneDbService.UpdateDatabaseFile(path))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }
                var targetDbConnectString = Cal2Context.GetStandaloneConnectionString(path);
                // The explicit null has the same effect as the default, so large selections also
                // go through the progress dialog.
                if (this.ArchiveCalibrationData(targetDbConnectString, new List<UncertaintyComponent>(SelectedComponents), null))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                }
            }
        }

        /// <summary>
        /// 从其它文件或数据库导入数据
        /// </summary>
        public void ImportDataFiles()
        {
            // Migration is chosen by this module's ID and shown with a progress view for files
            // matching the given filter. The list is reloaded afterwards so imported components
            // appear.
            ACalDataSyncTool.MigrateByACalModuleIDAndShowProgressView(base.ModuleInfo.ModuleID, MyViewWindow, "ACal Data File|*.aedf");
            this.Refresh();
        }

        /// <summary>
        /// 存档不确定度分量
        /// </summary>
        public bool ArchiveCalibrationData(string targetDbConnectString, List<UncertaintyComponent> dataViewList, ProgressValue value = null)
        {
            // The value 100 sets both the threshold above which the progress dialog is used and
            // the batch size written per SaveChanges call.
            int pageSize = 100;
            if (dataViewList == null || dataViewList.Count == 0)
                return false;
            // Example: 250 items and no progress object take the dialog path. This same method is
            // handed to ExportProgressShowViewModel with the list and connection string, and the
            // result is true only when the dialog returns true.
            if (dataViewList.Count > pageSize
               && value == null)
            {
                bool? result = null;
                this.DispatcherInvoke(() =>
                {
                    var vm = new ExportProgressShowViewModel<UncertaintyComponent>(targetDbConnectString, dataViewList, ArchiveCalibrationData);

                    result = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_ProgressShowView", vm, MyViewWindow);
                });
                return result.HasValue && result.Value;
            }
            else
            {
                try
                {
                    // Example: 250 items with a page count of 3 from GetPageCount read items 0–99,
                    // 100–199 and 200–249. The do-while always processes at least one page.
                    int pageIndex = 1;
                    int total = dataViewList.Count;
                    int totalPages = ACalDataSyncTool.GetPageCount(total, pageSize);
                    // The context is created with a named connection, then its connection string
                    // is replaced with the target before any query, so all reads and writes here
                    // hit the target database.
                    using (Cal2Context dbEntities1 = new Cal2Context("ACalStandalone"))
                    {
                        //1. Configure the target connection
                        dbEntities1.Database.Connection.ConnectionString = targetDbConnectString;

                        //2. Begin Transaction transaction
                        using (var trans = dbEntities1.Database.BeginTransaction())
                        {
                            // One transaction spans all pages. A failure on any page rolls back
                            // every earlier page too, even those already saved with SaveChanges.
                            try
                            {
                                do
                                {

                                    //3. Get one page of up to 100 items.
                                    List<UncertaintyComponent> calData = dataViewList.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
                                    //Gets the current version of the data
                                    List<UncertaintyComponent> latestData = UncertaintyComponentDAO.GetDataByIDList(calData.Select(t => t.ID).ToList());

                                    //4. Synchronize new data to the target database
                                    for (int i = 0; i < latestData.Count; i++)
                                    {
                                        // The loop walks latestData, which is re-read from the
                                        // source database by ID, so current stored values are
                                        // exported rather than the grid's objects. IDs no longer
                                        // found are simply absent from it.
                                        UncertaintyComponent item = latestData[i];
                                        // The ID is copied into a local variable, which the query
                                        // lambda below compares against.
                                        var id = item.ID;
                                        // Upsert by ID: an ID already in the target is updated in
                                        // place, and any other is added as a new row.
                                        if (dbEntities1.Set<UncertaintyComponent>().Count(t => t.ID == id) > 0)
                                        {
                                            dbEntities1.Update<UncertaintyComponent>(latestData[i].ID, latestData[i]);
                                        }
                                        else
                                            dbEntities1.Set<UncertaintyComponent>().Add(latestData[i]);
                                        if (value != null)
                                        {
                                            value.TotalValue = total;
                                            // GoneValue is the running item number across pages.
                                            // Example: page 2, i = 4 gives (2 − 1) × 100 + 4 + 1 =
                                            // 105 of 250.
                                            value.GoneValue = (pageIndex - 1) * pageSize + i + 1;
                                        }
                                    }

                                    // Each page is flushed inside the open transaction, so nothing
                                    // becomes permanent until Commit.
                                    int count = dbEntities1.SaveChanges();
                                } while (++pageIndex <= totalPages);
                                // Commit runs only after the last page is saved, so the target
                                // gets either all items or, on error, none.
                                trans.Commit();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                                // After logging, the rollback discards every page saved so far and
                                // the method reports false.
                                trans.Rollback();
                                return false;
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // This outer catch covers failures outside the inner block, such as creating
                    // the context or starting the transaction, and then falls through to return
                    // false.
                    Cal2Logger.Instance.Exception(ex);
                }
                return false;
            }
        }
        #endregion
    }
}
