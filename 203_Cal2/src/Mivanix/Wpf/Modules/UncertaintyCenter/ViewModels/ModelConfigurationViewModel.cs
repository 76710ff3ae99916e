/*
 * Lists uncertainty models for the UUT classification or type picked in a tree and for the tab
 * chosen (tab 0 for system models, any other for user models), and opens dialogs to add, edit,
 * copy, delete or apply an Auto uncertainty configuration to them. Refresh is the hub: changing
 * the tree node or the tab, and closing most dialogs, re-queries the list and restores the
 * selection by ID. The export commands write the grid's selected models into a standalone
 * database, either a fresh copy of the factory database or one picked from a database manager.
 * ArchiveCalibrationData does that writing page by page inside one transaction. Import runs a data
 * migration and then refreshes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using System.IO;

using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.DataSync;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Forms;
using Cal2.Util;
using System.Data.Entity;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    [ExportViewModelAttribute("Cal2ModuleModelConfiguration")]
    public class ModelConfigurationViewModel : ModuleViewModel
    {
        #region Binding Properties

        
        #region Commands
        /// <summary>
        /// Bound commands, all created in InitializeCommands. Edit, Copy, Delete, Apply and both
        /// export commands can only execute while IsAlreadySelectedModel holds.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand CopyCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand ApplyCommand { get; private set; }
        public IDelegateCommand DoubleEditComponentCommand { get; private set; }
        public IDelegateCommand ComponentSelectionChangedCommand { get; private set; }
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }
        public IDelegateCommand OpenDatabaseMenuCommand { get; private set; }
        public IDelegateCommand ExportDataFilesCommand{get;private set;}
        public IDelegateCommand ExportToOtherDatabaseCommand{get;private set;}
        public IDelegateCommand ImportDataFilesCommand{get;private set;}
        #endregion

        /// <summary>
        /// Current page of models for the chosen node and tab, replaced as a whole by each Refresh
        /// rather than edited in place.
        /// </summary>
        private ObservableCollection<UncertaintyModel> _ModelList;
        public ObservableCollection<UncertaintyModel> ModelList
        {
            get { return _ModelList; }
            set
            {
                SetPropertyValue(ref _ModelList, value, "ModelList");
            }
        }
        /// <summary>
        /// Model that Edit, Copy, Apply and single Delete act on. Refresh re-selects it by ID, or
        /// falls back to the first row.
        /// </summary>
        private UncertaintyModel _SelectedModel;
        public UncertaintyModel SelectedModel
        {
            get
            {
                return _SelectedModel;
            }
            set
            {
                SetPropertyValue(ref _SelectedModel, value, "SelectedModel");
            }
        }
        /// <summary>
        /// Rows selected in the grid, rebuilt from the DataGrid by ComponentSelectionChanged and
        /// reset by Refresh to the single SelectedModel. Multi-row Delete and both exports use this
        /// list.
        /// </summary>
        private ObservableCollection<UncertaintyModel> _SelectedModels;
        public ObservableCollection<UncertaintyModel> SelectedModels
        {
            get { return _SelectedModels; }
            set
            {
                SetPropertyValue(ref _SelectedModels, value, "SelectedModels");
            }
        }
        /// <summary>
        /// Gate for the selection-dependent commands: a non-empty list and a non-null selection are
        /// both required.
        /// </summary>
        public bool IsAlreadySelectedModel
        {
            get
            {
                return ModelList != null && ModelList.Count > 0 && SelectedModel != null;
            }
        }
        /// <summary>
        /// Tree of UUT classifications and types built once in the constructor, used to filter the
        /// model list.
        /// </summary>
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set
            {
                SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList);
            }
        }
        private TreeViewNode _SelectedUUTTypeNode;
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            // Refresh runs on every assignment, even when the node is unchanged, so re-selecting
            // the same tree node still re-queries the list.
            set
            {
                SetPropertyValue(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode);
                Refresh();
            }
        }
        private bool _IsOpenDatabaseMenu;
        public bool IsOpenDatabaseMenu
        {
            get { return _IsOpenDatabaseMenu; }
            set
            {
                SetPropertyValue(ref _IsOpenDatabaseMenu, value, () => IsOpenDatabaseMenu);
            }
        }

        private int _SelectedTabItemIndex = 0;
        public int SelectedTabItemIndex
        {
            get
            {
                return _SelectedTabItemIndex;
            }
            // Refresh runs only when SetPropertyValue reports a change, so re-clicking the active
            // tab does not reload.
            set
            {
                if (SetPropertyValue(ref _SelectedTabItemIndex, value, () => SelectedTabItemIndex))
                {
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Tab index 0 means system models. Every other index means user models, and the DAO calls
        /// switch store on this flag.
        /// </summary>
        private bool IsSystemModel
        {
            get
            {
                return SelectedTabItemIndex == 0;
            }
        }

        #region Paging Properties
        private IDelegateCommand _PagingRefreshCommand;
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand); }
        }

        private object _PagingRefreshCommandParameter;
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
        }

        /// <summary>
        /// Loaded lazily from PagingConfigManager under a key built from this property, so the
        /// paging settings are fetched only on first read.
        /// </summary>
        private PagingConfig _PagingInfo;
        public PagingConfig PagingInfo
        {
            get
            {
                if (_PagingInfo == null)
                {
                    string configKey = PagingConfigManager.Instance.GeneratePagingConfigKey<PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(configKey);
                }
                return _PagingInfo;
            }
            set
            {
                SetPropertyValue(ref _PagingInfo, value, () => PagingInfo);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Supplied by MEF through [Import]. It is null during the constructor, so dialogs can only
        /// be shown after composition.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        #region Constructor
        /// <summary>
        /// Assigning SelectedUUTTypeNode already triggers a Refresh before InitializeCommands runs,
        /// so that first pass sets PagingRefreshCommand from a still-null RefreshCommand. The
        /// explicit Refresh afterwards then assigns the real command.
        /// </summary>
        public ModelConfigurationViewModel()
        {
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetUncertaintyUUTTypeNodeList();
            SelectedUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(UUTTypeNodeList);
            InitializeCommands();
            Refresh();
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Commands built without a predicate (Refresh, Add, import, tree and grid events) can
        /// always execute. The rest depend on IsAlreadySelectedModel.
        /// </summary>
        public void InitializeCommands()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            AddCommand = new DelegateCommand(Add);
            OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyout);
            EditCommand = new DelegateCommand(Edit, () => IsAlreadySelectedModel);
            CopyCommand = new DelegateCommand(Copy, () => IsAlreadySelectedModel);
            DeleteCommand = new DelegateCommand(Delete, () => IsAlreadySelectedModel);
            ApplyCommand = new DelegateCommand(Apply, () => IsAlreadySelectedModel);
            DoubleEditComponentCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditComponent);
            ComponentSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(ComponentSelectionChanged);
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            OpenDatabaseMenuCommand=new DelegateCommand(OpenDatabaseMenu);
            ExportDataFilesCommand = new DelegateCommand(ExportDataFiles, () => IsAlreadySelectedModel);
            ExportToOtherDatabaseCommand = new DelegateCommand(ExportToOtherDatabase, () => IsAlreadySelectedModel);
            ImportDataFilesCommand = new DelegateCommand(ImportDataFiles);
        }


        /// <summary>
        /// Reloads ModelList on a background thread that wraps the work in the busy flag. The query
        /// and all property updates run through DispatcherInvoke, so bound collections change on
        /// the UI thread.
        /// </summary>
        public void Refresh()
        {
            var thread = new Thread(() =>
             {
                 try
                 {
                     IsWaittingStatus = true;

                     DispatcherInvoke(() =>
                     {
                         // Capture the selected ID before ModelList is replaced, so the same model
                         // can be found again in the new list.
                         var selectedID = SelectedModel != null ? SelectedModel.ID : "";
                         ModelList = UncertaintyModelDAO.GetDataByCondition(PagingInfo, SelectedUUTTypeNode, IsSystemModel);
                         if (ModelList != null && ModelList.Count > 0)
                         {
                             SequencingService.SetCollectionSequence(ModelList);

                             // Example: if the selected model was deleted or is filtered out by a
                             // new node, it is no longer in the list, so the first row is chosen
                             // instead.
                             if (string.IsNullOrEmpty(selectedID) || !ModelList.Any(t => t.ID == selectedID))
                                 SelectedModel = ModelList[0];
                             else
                                 SelectedModel = ModelList.FirstOrDefault(t => t.ID == selectedID);

                             SelectedModels = new ObservableCollection<UncertaintyModel>() { SelectedModel };
                         }
                         else
                         {
                             // When the query returns no rows, only SelectedModel is cleared,
                             // which disables the selection-dependent commands.
                             SelectedModel = null;
                         }
                     });
                 }
                 catch (Exception e)
                 {
                     ExceptionHelper.HandleException(e);
                 }
                 finally
                 {
                     IsWaittingStatus = false;
                 }
             });
            thread.IsBackground = true;
            // The language helper's culture setting is applied to the thread before Start, so the
            // worker thread runs with the application's language culture.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
            // Runs at once on the calling thread, without waiting for the worker, and hands the
            // paging control the same RefreshCommand.
            PagingRefreshCommand = RefreshCommand;
        }

        /// <summary>
        /// Opens the new-model dialog preset from the tree: a UUT type node presets both its
        /// classification and, when the dialog has a Model, the type. A classification node presets
        /// only the classification. The list is refreshed whatever the dialog result.
        /// </summary>
        public void Add()
        {
            NewModelViewModel viewModel = new NewModelViewModel();
            if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
            {
                viewModel.SelectedUUTClassificationType = viewModel.UUTClassificationList.FirstOrDefault(t => t.ClassID == (SelectedUUTTypeNode.DataContext as UUTType).ClassID);
                if (viewModel.Model != null)
                {
                    viewModel.Model.UUTType = viewModel.UUTTypeList.FirstOrDefault(t => t.UUTTypeID == (SelectedUUTTypeNode.DataContext as UUTType).UUTTypeID);
                }
            }
            else if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode)
            {
                viewModel.SelectedUUTClassificationType = viewModel.UUTClassificationList.FirstOrDefault(t => t.ClassID == (SelectedUUTTypeNode.DataContext as UUTClassification).ClassID);

            }
            // Called after the presets so the dialog can update its dependent state from the
            // chosen classification and type.
            viewModel.UUTTypeSelectionChanged();
            var result = _uiVisualizer.ShowDialog("CalUI_NewModelView", viewModel);

            if (result.HasValue && result.Value)
            {

            }
            Refresh();
        }

        public void OpenSearchFlyout()
        {

        }

        /// <summary>
        /// Reloads the model by ID from the store that matches the current tab, so the dialog edits
        /// stored data rather than the grid row object, then refreshes.
        /// </summary>
        public void Edit()
        {
            if (SelectedModel == null) return;

            UncertaintyModel model = UncertaintyModelDAO.GetDataByID(SelectedModel.ID, IsSystemModel);

            NewModelViewModel viewModel = new NewModelViewModel(model, IsSystemModel);
            var result = _uiVisualizer.ShowDialog("CalUI_NewModelView", viewModel);

            if (result.HasValue && result.Value)
            {

            }
            Refresh();
        }

        public void Copy()
        {
            if (SelectedModel == null) return;
            // Read from the store matching the current tab and opened as a user model, so a copy
            // of a system model becomes a user model. System models are shared cached objects, so
            // the dialog gets a clone.
            UncertaintyModel model = Cal2.Core.Extensions.ObjectCloner.Clone(UncertaintyModelDAO.GetDataByID(SelectedModel.ID, IsSystemModel));
            // The dialog is built with the system flag false. CopySet then puts it into copy mode
            // before it is shown.
            NewModelViewModel viewModel = new NewModelViewModel(model, false);
            viewModel.CopySet();
            var result = _uiVisualizer.ShowDialog("CalUI_NewModelView", viewModel);

            if (result.HasValue && result.Value)
            {

            }
            Refresh();
        }

        /// <summary>
        /// After a Yes confirmation, deletes every grid-selected model when SelectedModels is
        /// non-empty, otherwise only SelectedModel. The list is refreshed only when the DAO reports
        /// success. Exceptions go to ExceptionHelper.
        /// </summary>
        public void Delete()
        {
            try
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                {
                    if (SelectedModel != null && SelectedModels != null && SelectedModels.Count > 0)
                    {
                        if (UncertaintyModelDAO.DeleteCollection(SelectedModels.Select(t => t.ID).ToList()))
                        {
                            Refresh();
                        }
                    }
                    else
                    {
                        if (UncertaintyModelDAO.Delete(SelectedModel.ID))
                        {
                            Refresh();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the configuration dialog in Auto mode for the selected model. If the model already
        /// has an Auto configuration, that configuration is edited. Otherwise a new one is
        /// prefilled from the model. The list is refreshed only when the dialog returns true.
        /// </summary>
        public void Apply()
        {
            if (SelectedModel == null) return;

            // Note!!
            // 在ErrorModel為Auto的時候，使用此介面提供Apply一個快速的動作
            UncertaintyConfiguration uOld = UncertaintyConfigurationDAO.GetAutoDataByModelID(SelectedModel.ID);

            if (uOld == null)
            {
                // New-configuration path: the UUT classification, type and configuration are all
                // resolved from the model's IDs. IsEnable is set false and the model is picked
                // from the dialog's own list by ID.
                var viewModel = new NewConfigurationViewModel();

                viewModel.IsEnable = false;
                viewModel.UncertaintySettingType = UncertaintySettingType.Auto;
                UUTType uType = UUTTypeHelper.GetUUTType(SelectedModel.UUTTypeID);
                viewModel.SelectedUUTClassType = UUTTypeHelper.GetUUTClassification(uType.ClassID);
                viewModel.SelectedUUTType = uType;
                UUTConfiguration uc;
                UUTProfileDAO.TryGetUUTConfigurationFromCache(SelectedModel.UUTConfigurationID, out uc);
                viewModel.SelectedUUTConfiguration = uc;
                viewModel.SelectedUncertaintyModel = viewModel.UncertaintyModelList.FirstOrDefault(p => p.ID == SelectedModel.ID);

                var result = _uiVisualizer.ShowDialog("CalUI_NewConfigurationView", viewModel);
                if (result.HasValue && result.Value)
                {
                    Refresh();
                }
            }
            else
            {
                // Existing configuration path: the setting type is forced to Auto even if the
                // stored configuration says otherwise.
                var viewModel = new NewConfigurationViewModel(uOld);
                viewModel.UncertaintySettingType = UncertaintySettingType.Auto;
                var result = _uiVisualizer.ShowDialog("CalUI_NewConfigurationView", viewModel);
                if (result.HasValue && result.Value)
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Double-clicks over the grid's ScrollViewer or a column header are swallowed without
        /// editing. Any other double-click opens Edit when the list has rows.
        /// </summary>
        private void DoubleEditComponent(MouseButtonEventArgs e)
        {

            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (ModelList != null && ModelList.Count > 0)
            {
                Edit();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Assumes the event source is a DataGrid and copies its SelectedItems, in order, into a
        /// new SelectedModels collection.
        /// </summary>
        private void ComponentSelectionChanged(SelectionChangedEventArgs e)
        {
            SelectedModels = new ObservableCollection<UncertaintyModel>();
            for (int i = 0; i < (e.Source as System.Windows.Controls.DataGrid).SelectedItems.Count; i++)
            {
                UncertaintyModel m = (UncertaintyModel)(e.Source as System.Windows.Controls.DataGrid).SelectedItems[i];
                SelectedModels.Add(m);
            }
        }

        /// <summary>
        /// Routes tree selection into SelectedUUTTypeNode, whose setter refreshes the list.
        /// </summary>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }

        public void OpenDatabaseMenu()
        {
            IsOpenDatabaseMenu = !IsOpenDatabaseMenu;
        }
        /// <summary>
        /// Copies the factory database to the chosen .aedf path, overwriting any existing file, and
        /// clears its read-only flag. It then upgrades the copy's schema and writes the selected
        /// models into it. Nothing is written if the upgrade fails.
        /// </summary>
        public void ExportDataFiles()
        {
            if (SelectedModel == null || SelectedModels.Count == 0) return;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "ACal Database File| *.aedf";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = dialog.FileName;
                File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, fileName, true);
                FileSysHelper.RemoveFileReadOnly(fileName);
                if (!ACalStandaloneDbService.UpdateDatabaseFile(fileName))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }
                string connectionString = Cal2Context.GetStandaloneConnectionString(fileName);
                if(ArchiveCalibrationData(connectionString,SelectedModels.ToList()))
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
        /// Lets the user pick a database instance. The export stops quietly if the dialog is
        /// cancelled or the standalone database file is missing in that folder. Otherwise the file
        /// is upgraded first, then the models are archived into it.
        /// </summary>
        public void ExportToOtherDatabase()
        {
            DBManagerViewModel viewModel = new DBManagerViewModel(true, true);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", viewModel, MyViewWindow);
            if (!result.HasValue || !result.Value) return;

            DBModelInstance selectDB = viewModel.SelectedDB;
            string path = Path.Combine(selectDB.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
            if (!File.Exists(path)) return;

            if (!ACalStandaloneDbService.UpdateDatabaseFile(path))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                return;
            }
            string connectionString = Cal2Context.GetStandaloneConnectionString(path);
            if (ArchiveCalibrationData(connectionString, SelectedModels.ToList()))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
            }
            else
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
            }
        }
        /// <summary>
        /// Runs the migration tool for this module's ID with an .aedf file filter, then reloads so
        /// imported models appear.
        /// </summary>
        public void ImportDataFiles()
        {
            ACalDataSyncTool.MigrateByACalModuleIDAndShowProgressView(this.ModuleInfo.ModuleID, MyViewWindow, "ACal Data File|*.aedf");
            Refresh();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the given models into the database at targetDbConnectString, updating rows whose
        /// ID already exists and adding the others. Returns false for a null or empty list or on
        /// any failure. The value argument, when given, receives progress counts.
        /// </summary>
        public bool ArchiveCalibrationData(string targetDbConnectString, List<UncertaintyModel> dataViewList, ProgressValue value = null)
        {
            if (dataViewList == null || dataViewList.Count == 0) return false;

            var pageSize = 100;
            // Over 100 models with no progress object: the work is handed to a progress dialog on
            // the UI thread, which receives this same method as its worker delegate. The dialog's
            // result becomes the return value.
            if (dataViewList.Count > pageSize && value == null)
            {
                bool? result = null;
                DispatcherInvoke(() =>
                {
                    ExportProgressShowViewModel<UncertaintyModel> viewModel = new ExportProgressShowViewModel<UncertaintyModel>(targetDbConnectString, dataViewList, ArchiveCalibrationData);
                    result = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_ProgressShowView", viewModel, MyViewWindow);
                });
                return result != null && result.Value;
            }

            try
            {
                // Pages are 1-based. For example, page 2 takes items 100 to 199 through
                // Skip(100).Take(100).
                int currentPage = 1;
                int totalCount = dataViewList.Count;

                //生成总页数
                int pageCount = ACalDataSyncTool.GetPageCount(totalCount, pageSize);

                //分页显示结果
                using (Cal2Context db = new Cal2Context("ACalStandalone"))
                {
                    // The context is created from the named connection and then pointed at the
                    // target database by replacing its connection string before any query runs.
                    db.Database.Connection.ConnectionString=targetDbConnectString;

                    // One transaction spans every page, so a failure on any page rolls back the
                    // earlier pages as well.
                    using (DbContextTransaction transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // Do-while, so the first page is always processed before pageCount is
                            // checked.
                            do
                            {
                                var tempList = dataViewList.Skip((currentPage - 1) * pageSize).Take(pageSize).ToList();

                                // Models are re-read from the source store by ID, so the export
                                // writes stored data rather than the objects held by the grid.
                                List<UncertaintyModel> currentList = UncertaintyModelDAO.GetDataByIDList(tempList.Select(t => t.ID).ToList()).ToList();

                                for (int i = 0; i < currentList.Count; i++)
                                {
                                    string callBeforeID = currentList[i].ID;
                                    if (db.Set<UncertaintyModel>().Count(t => t.ID == callBeforeID) > 0)
                                    {
                                        DbContextExtensions.Update(db, currentList[i].ID, currentList[i]);
                                    }
                                    else
                                    {
                                        db.Set<UncertaintyModel>().Add(currentList[i]);
                                    }
                                    // Progress is absolute across pages. For example, page 2 at i
                                    // = 4 gives GoneValue = 100 + 4 + 1 = 105 out of TotalValue.
                                    if (value != null)
                                    {
                                        value.TotalValue = totalCount;
                                        value.GoneValue = (currentPage - 1) * pageSize + i + 1;
                                    }
                                }
                                // Saved once per page, within the shared transaction. The commit
                                // follows only after the last page.
                                var r = db.SaveChanges();
                                currentPage++;

                            } while (currentPage <= pageCount);
                            transaction.Commit();
                            return true;
                        }
                        catch (Exception exx)
                        {
                            Cal2Logger.Instance.Exception(exx);
                            transaction.Rollback();
                            return false;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            return false;
        }
        #endregion
    }
}
