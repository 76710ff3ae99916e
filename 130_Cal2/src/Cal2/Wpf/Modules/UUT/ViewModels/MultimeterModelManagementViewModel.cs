/*
 * Lists, searches and maintains multimeter model records inside a WPF module, and exports or
 * imports them as standalone database files. The constructor wires every command, reads
 * permissions, fills the category and display-bit lists, clears the search criteria and starts the
 * first load. Search runs on a background thread and puts its results into UUTList and the
 * selection on the dispatcher. Add, copy and edit open dialogs and then reload, selecting the
 * saved record. Delete works through UUTSelectedItems. Export copies the factory database as a
 * template and moves the chosen models into it in batches of 100 inside one transaction.
 */
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Multimeter;
using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Extensions;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.DataSync;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.BaseData;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Cal2.Wpf.CommonResx;
using System.Collections.Generic;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// Each instance is bound to one UUT type id, which every query, the Add dialog and the
    /// system-model picker receive.
    /// </summary>
    public class MultimeterModelManagementViewModel : ModuleViewModel
    {
        private TreeViewNode _SelectedUUTTypeNode;
        private ObservableCollection<UUTView> _UUTList;
        private UUTView _UUTSelectedItem;
        private ObservableCollection<UUTView> _UUTSelectedItems;
        private bool _IsEnableEdit;
        private ObservableCollection<UUTType> _DeviceCategories;
        private ObservableCollection<DisplayBitsType> _DisplayBitsTypes;

        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand CopyCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        public IDelegateCommand OpenAdvancedMenuCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand ResetSearchCommand { get; private set; }

        public IDelegateCommand UUTSelectionChangedCommand { get; private set; }


        public IDelegateCommand ExportSelectedItemsCommand { get; private set; }
        public IDelegateCommand ExportAllItemsCommand { get; private set; }
        public IDelegateCommand ImportModelCommand { get; private set; }
        public IDelegateCommand SystemModelCommand { get; private set; }
        public IDelegateCommand SettingCommand { get; private set; }

        /// <summary>
        /// When the setter reports a change, Refresh reloads the list without the search criteria
        /// and clears the selection.
        /// </summary>
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return this._SelectedUUTTypeNode; }
            set { if (this.SetPropertyValue(ref this._SelectedUUTTypeNode, value, () => SelectedUUTTypeNode)) { this.Refresh(); }; }

        }
        /// <summary>
        /// Search replaces the whole collection on the dispatcher rather than editing it in place,
        /// so bindings see a new instance after each load.
        /// </summary>
        public ObservableCollection<UUTView> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, "UUTList"); }
        }

        /// <summary>
        /// Copy and Edit use this item's UUTID to reload the full record. After a reload, Search
        /// sets it to the row matching the requested id, or to null.
        /// </summary>
        public UUTView UUTSelectedItem
        {
            get { return _UUTSelectedItem; }
            set
            {
                SetPropertyValue(ref _UUTSelectedItem, value, "UUTSelectedItem");
            }
        }

        /// <summary>
        /// UUTSelectionChanged rebuilds this from the DataGrid selection, and Search rebuilds it
        /// after each load. Delete and ExportSelectedItems act on every item in it.
        /// </summary>
        public ObservableCollection<UUTView> UUTSelectedItems
        {
            get { return _UUTSelectedItems; }
            set { SetPropertyValue(ref _UUTSelectedItems, value, "UUTSelectedItems"); }
        }

        /// <summary>
        /// The getter ignores the stored field and is true only when exactly one row is selected.
        /// For example, 0 or 2 selected rows give false. It is the CanExecute condition for Copy
        /// and Edit.
        /// </summary>
        public bool IsEnableEdit
        {
            get { return this.UUTSelectedItems != null && UUTSelectedItems.Count == 1; }
            set { SetPropertyValue(ref _IsEnableEdit, value, "IsEnableEdit"); }
        }

        /// <summary>
        /// This is the CanExecute condition for Delete. It is true for one or more selected rows
        /// and false for a null or empty selection.
        /// </summary>
        public bool HasSelectItem
        {
            get { return UUTSelectedItems != null && UUTSelectedItems.Count > 0; }
        }

        /// <summary>
        /// The constructor fills this with a blank UUTType first, followed by the handheld
        /// multimeter sub types.
        /// </summary>
        public ObservableCollection<UUTType> DeviceCategories
        {
            get { return _DeviceCategories; }
            set { SetPropertyValue(ref _DeviceCategories, value, () => DeviceCategories); }
        }

        /// <summary>
        /// Unkown comes first, which matches the value ResetSearch restores.
        /// </summary>
        public ObservableCollection<DisplayBitsType> DisplayBitsTypes
        {
            get { return _DisplayBitsTypes; }
            set { SetPropertyValue(ref _DisplayBitsTypes, value, () => DisplayBitsTypes); }
        }

        /// <summary>
        /// This is filled by MEF composition and stays null until then. Only the Add, Copy and Edit
        /// dialogs use it. The other dialogs resolve IUIVisualizer through ServiceLocator.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// This holds the name, manufacturer, model, type and display-bit criteria that
        /// Search(false, ...) passes to the query.
        /// </summary>
        private UUTSearchViewModel _UUTSearchViewModel = new UUTSearchViewModel();
        public UUTSearchViewModel UUTSearchViewModel
        {
            get { return _UUTSearchViewModel; }
            set { SetPropertyValue(ref _UUTSearchViewModel, value, "UUTSearchViewModel"); }
        }

        private bool _OpenSearchFlyout = false;
        /// <summary>
        /// The command toggles this flag. Only the change to open also prepares the search view
        /// model.
        /// </summary>
        public bool OpenSearchFlyout
        {
            get { return _OpenSearchFlyout; }
            set { SetPropertyValue(ref _OpenSearchFlyout, value, "OpenSearchFlyout"); }
        }

        private bool _OpenAdvancedMenu = false;
        public bool OpenAdvancedMenu
        {
            get { return _OpenAdvancedMenu; }
            set { SetPropertyValue(ref _OpenAdvancedMenu, value, "OpenAdvancedMenu"); }
        }

        /// <summary>
        /// The file name is appended to the base path with no separator, so
        /// UserCalCenterStationConfigPath has to end with one.
        /// </summary>
        public string StationConfigFilePath
        {
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalMultimeterStationConfig.ini"; }
        }

        private bool _IsShowSystemModel = true;
        /// <summary>
        /// The constructor sets this from the INI file. Only the value "0" gives false; a missing
        /// key or any other text gives true.
        /// </summary>
        public bool IsShowSystemModel
        {
            get { return _IsShowSystemModel; }
            set { this.SetPropertyValue(ref this._IsShowSystemModel, value, () => IsShowSystemModel); }
        }

        private int _UUTTypeId;
        public int UUTTypeId
        {
            get { return _UUTTypeId; }
            set { this.SetPropertyValue(ref this._UUTTypeId, value, () => UUTTypeId); }
        }

        /// <summary>
        /// Assignment order matters here. The commands must exist before PagingRefreshCommand
        /// aliases RefreshCommand, and ResetSearch must run before Search so the first load uses
        /// empty criteria.
        /// </summary>
        public MultimeterModelManagementViewModel(int uutTypeId)
        {
            UUTTypeId = uutTypeId;

            RefreshCommand = new DelegateCommand(Refresh);
            SearchCommand = new DelegateCommand(Search);
            ResetSearchCommand = new DelegateCommand(ResetSearch);
            AddCommand = new DelegateCommand(Add);
            // Copy and Edit need exactly one selected row, while Delete accepts any non-empty
            // selection.
            CopyCommand = new DelegateCommand(Copy, () => IsEnableEdit);
            EditCommand = new DelegateCommand(Edit, () => IsEnableEdit);
            DeleteCommand = new DelegateCommand(Delete, () => HasSelectItem);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            UUTSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UUTSelectionChanged);
            OpenSearchFlyoutCommand = new DelegateCommand(OpenSearchFlyoutMethod);
            OpenAdvancedMenuCommand = new DelegateCommand(OpenAdvancedMenuMethod);
            ExportSelectedItemsCommand = new DelegateCommand(ExportSelectedItems);
            ExportAllItemsCommand = new DelegateCommand(ExportAllItems);
            ImportModelCommand = new DelegateCommand(ImportModel);
            SystemModelCommand = new DelegateCommand(SystemModel);
            SettingCommand = new DelegateCommand(Setting);

            // A page change in the pager runs Refresh, which queries with isOnlyRefresh true, so
            // paging does not apply the search criteria.
            PagingRefreshCommand = RefreshCommand;

            SetAuthoritys();

            // A blank UUTType is placed ahead of the handheld sub types.
            DeviceCategories = new ObservableCollection<UUTType>() { new UUTType() };
            DeviceCategories.AddRange(UUTTypeHelper.GetUUTType(UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD).SubUUTTypeList);

            // A value of "0" hides system models, and anything else, including a missing entry,
            // shows them.
            IsShowSystemModel = INIFile.ReadINIValue(StationConfigFilePath, "Common", "IsShowSystemModel") == "0" ? false : true;

            DisplayBitsTypes = new ObservableCollection<DisplayBitsType>() { DisplayBitsType.Unkown, DisplayBitsType.ThreePointFiveBits, DisplayBitsType.FourPointFiveBits, DisplayBitsType.FivePointFiveBits, DisplayBitsType.SixPointFiveBits, DisplayBitsType.SevenPointFiveBits };

            ResetSearch();
            Search();
        }

        /// <summary>
        /// This copies the DataGrid's current SelectedItems into a new collection. OfType drops any
        /// row objects that are not UUTView. Marking the event handled stops the routed
        /// SelectionChanged from reaching handlers further up the visual tree.
        /// </summary>
        private void UUTSelectionChanged(SelectionChangedEventArgs e)
        {
            var curDataGrid = e.Source as System.Windows.Controls.DataGrid;
            var dataItemList = curDataGrid.SelectedItems;

            UUTSelectedItems = new ObservableCollection<UUTView>(dataItemList.OfType<UUTView>());

            e.Handled = true;
        }

        /// <summary>
        /// This reloads without criteria and with no row to reselect.
        /// </summary>
        public void Refresh()
        {
            this.Refresh("");
        }

        /// <summary>
        /// This reloads with the current search criteria and with no row to reselect.
        /// </summary>
        public void Search()
        {
            this.Search(false, "");
        }

        /// <summary>
        /// This reloads without criteria and reselects the row whose UUTID equals selectedID, if it
        /// is on the loaded page.
        /// </summary>
        public void Refresh(string selectedID)
        {
            Search(true, selectedID);
        }

        /// <summary>
        /// The dialog result is nullable. Only an explicit true reloads, selecting the newly saved
        /// UUT by its id. False or null leaves the list unchanged.
        /// </summary>
        private void Add()
        {
            try
            {
                var viewModel = new OperatorMultimeterModelViewModel(UUTTypeId);

                bool? result = _uiVisualizer.ShowDialog(viewModel.View, viewModel, this);
                if (result.HasValue && result.Value)
                {
                    Refresh(viewModel.UUT.UUTID);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// The full record is reread from the database rather than taken from the view row. If it
        /// is null (the record has been removed), the user is asked whether to refresh: No returns
        /// with the stale list, and Yes reloads.
        /// </summary>
        private void Copy()
        {
            try
            {
                DomainModel.UUT uut = UUTDAO.GetDataByUUTID(UUTSelectedItem.UUTID);
                if (uut == null)
                {
                    if ((ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) == MessageBoxResult.Yes) == false) return;

                    Refresh();
                    return;
                }

                // The dialog opens in Create mode seeded with the existing record, so saving
                // produces a separate record whose id is then reselected.
                var viewModel = new OperatorMultimeterModelViewModel(ItemOperationType.Create, uut);
                bool? result = _uiVisualizer.ShowDialog(viewModel.View, viewModel, this);
                if (result.HasValue && result.Value)
                {
                    Refresh(viewModel.UUT.UUTID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// A double-click on the scroll viewer or a column header is consumed without editing.
        /// Elsewhere, Edit runs only when exactly one row is selected. The event is marked handled
        /// in both branches.
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (IsEnableEdit)
                    Edit();
                e.Handled = true;
            }
        }

        /// <summary>
        /// This follows the same reread, missing-record prompt and dialog-result handling as Copy,
        /// but opens the dialog in Edit mode.
        /// </summary>
        public void Edit()
        {
            try
            {
                DomainModel.UUT uut = UUTDAO.GetDataByUUTID(UUTSelectedItem.UUTID);
                if (uut == null)
                {
                    if ((ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEDMESSAGE")) == MessageBoxResult.Yes) == false) return;

                    Refresh();
                    return;
                }
                OperatorMultimeterModelViewModel viewModel = new OperatorMultimeterModelViewModel(ItemOperationType.Edit, uut);
                bool? result = _uiVisualizer.ShowDialog(viewModel.View, viewModel, this);
                if (result.HasValue && result.Value)
                {
                    Refresh(viewModel.UUT.UUTID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Confirmation happens on the UI thread before the task starts. Inside the task, the list
        /// is refreshed only when UUTViewDAO.Delete returns true. The system log entry is written
        /// for every selected item after any Delete call that does not throw. The finally block
        /// removes the busy mask even after an exception.
        /// </summary>
        public void Delete()
        {
            if ((ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DELETEMESSAGE")) == MessageBoxResult.Yes) == false) return;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    MaskOperation(true);

                    if (UUTViewDAO.Delete(UUTSelectedItems)) Refresh();
                    UUTSystemLogHelper.AddSystemLog(UUTSelectedItems, "MODULE_SYSTEM_SYSTEMLOG_DELETEUUT");
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    MaskOperation(false);
                }
            });
        }

        /// <summary>
        /// Delete calls this from a task thread, so the flag is assigned through the dispatcher.
        /// </summary>
        private void MaskOperation(bool isMaskOrCancel)
        {
            DispatcherInvoke(delegate
            {
                IsWaittingStatus = isMaskOrCancel;
            });
        }

        /// <summary>
        /// The flag is flipped first, so the search view model is prepared only when the flyout is
        /// being opened.
        /// </summary>
        public void OpenSearchFlyoutMethod()
        {
            OpenSearchFlyout = !OpenSearchFlyout;

            if (OpenSearchFlyout)
            {
                UUTSearchViewModel.OpenSearchFlyoutMethod();
            }
        }

        public void OpenAdvancedMenuMethod()
        {
            OpenAdvancedMenu = !OpenAdvancedMenu;
        }

        /// <summary>
        /// With nothing selected, this returns before showing the save dialog. Cancelling the
        /// dialog also leaves the file system untouched.
        /// </summary>
        private void ExportSelectedItems()
        {
            if (UUTSelectedItems == null || UUTSelectedItems.Count == 0)
                return;

            var dlg = new SaveFileDialog
            {
                Filter = "ACal Database File| *.amdf",
            };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                var fileName = dlg.FileName;

                // The factory database is copied as a template; an existing file chosen in the
                // dialog is replaced.
                File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, fileName, true);

                // File.Copy carries over the template's attributes, so the read-only flag is
                // cleared before the database is opened for writing.
                FileSysHelper.RemoveFileReadOnly(fileName);

                // The copied template is upgraded to the current schema. If the upgrade fails,
                // this reports it and stops, leaving the copied file in place.
                if (!ACalStandaloneDbService.UpdateDatabaseFile(fileName))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }

                string connectionString = Cal2Context.GetStandaloneConnectionString(fileName);

                // A system log entry is recorded only when archiving succeeds.
                if (ArchiveCalibrationData(connectionString, UUTSelectedItems.ToList()))
                {
                    UUTSystemLogHelper.AddSystemLog(UUTSelectedItems, "LANG_SQLITEDB_EXPORT_DATAFILE");
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                }
            }
        }

        /// <summary>
        /// This exports every multimeter model returned by GetMultimeterModels, not only the
        /// current page or the filtered results. It returns silently when the result is null or
        /// empty. Unlike the selected-items export, it writes no system log entry.
        /// </summary>
        private void ExportAllItems()
        {
            ObservableCollection<UUTView> dtDataSource = UUTViewDAO.GetMultimeterModels();

            if (dtDataSource == null || dtDataSource.Count == 0) return;

            var dlg = new SaveFileDialog
            {
                Filter = "ACal Database File| *.amdf",
            };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                var fileName = dlg.FileName;

                File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, fileName, true);

                FileSysHelper.RemoveFileReadOnly(fileName);

                if (!ACalStandaloneDbService.UpdateDatabaseFile(fileName))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }

                string connectionString = Cal2Context.GetStandaloneConnectionString(fileName);

                if (ArchiveCalibrationData(connectionString, dtDataSource.ToList()))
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
        /// Returns false for a null or empty list. A list of more than 100 items with no
        /// ProgressValue is handed to a progress dialog on the UI thread, which receives this same
        /// method as its archive delegate. The dialog's result is returned. A call that supplies a
        /// ProgressValue, or a list of 100 items or fewer, archives directly. For example, 80 items
        /// run here at once, while 250 items with no ProgressValue go to the dialog.
        /// </summary>
        public bool ArchiveCalibrationData(string targetDbConnectString, List<UUTView> uutViewList, ProgressValue value = null)
        {
            if (uutViewList == null || uutViewList.Count == 0)
            {
                return false;
            }
            //Progress show view is Show
            int Batch_Size = 100;
            if (uutViewList.Count > Batch_Size && value == null)
            {
                bool? result = null;
                DispatcherInvoke(delegate
                {
                    ExportProgressShowViewModel<UUTView> viewModel = new ExportProgressShowViewModel<UUTView>(targetDbConnectString, uutViewList, new ExportProgressShowViewModel<UUTView>.DelegateArchive(ArchiveCalibrationData));
                    result = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_ProgressShowView", viewModel, MyViewWindow);

                });
                return result.HasValue && result.Value;
            }
            try
            {
                int totalCount = uutViewList.Count;
                int progressValue = 0;

                // The progress object is reset to 0 of the total before the first batch, so the
                // dialog starts from an empty bar.
                if (value != null)
                {
                    value.TotalValue = totalCount;
                    value.GoneValue = progressValue;
                }

                // For 250 items split into three pages, Skip/Take below yields batches of 100, 100
                // and 50.
                int pageCount = ACalDataSyncTool.GetPageCount(totalCount, Batch_Size);

                // The target context owns the connection and the transaction. Each batch context
                // is built on that same connection, so every batch's SaveChanges is part of the
                // single transaction, and each batch's tracked entities are released when its
                // context is disposed.
                using (var targetDbContext = Cal2Context.CreateInstance(targetDbConnectString, true))
                {
                    using (var fromDbContext = Cal2Context.CreateInstance(false))
                    {
                        using (var dbTransaction = targetDbContext.Database.BeginTransaction())
                        {
                            try
                            {
                                for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
                                {
                                    using (var toDbContext = Cal2Context.CreateInstance(targetDbContext.Database.Connection, false))
                                    {
                                        // Source rows are keyed by id. If a duplicate key arrives,
                                        // the later row overwrites the earlier one, so each id is
                                        // written once per batch.
                                        Dictionary<string, DomainModel.UUT> dutBuffers = new Dictionary<string, DomainModel.UUT>();
                                        Dictionary<string, UUTCategory> uutCategoris = new Dictionary<string, UUTCategory>();
                                        Dictionary<string, Customer> customers = new Dictionary<string, Customer>();

                                        List<UUTView> destList = uutViewList.Skip(pageIndex * Batch_Size).Take(Batch_Size).ToList();

                                        List<string> dutIDs = destList.Select(v => v.UUTID).Distinct().ToList();
                                        // The source rows are read without tracking, so they can
                                        // be attached to the target context as new entities.
                                        IEnumerable<DomainModel.UUT> dutList = from d in fromDbContext.UUTs.AsNoTracking()
                                                                               where dutIDs.Contains(d.UUTID)
                                                                               select d;

                                        foreach (DomainModel.UUT information in dutList)
                                        {
                                            if (dutBuffers.ContainsKey(information.UUTID))
                                            {
                                                dutBuffers[information.UUTID] = information;
                                            }
                                            else
                                            {
                                                dutBuffers.Add(information.UUTID, information);
                                            }
                                        }

                                        // Categories and customers referenced by the batch are
                                        // collected the same way, so the exported file contains
                                        // the rows the models point to.
                                        List<string> dutCategorieIDs = destList.Select(v => v.NewCategoryID).Distinct().ToList();
                                        var uutCategoryList = from c in fromDbContext.UUTCategories.AsNoTracking()
                                                              where dutCategorieIDs.Contains(c.NewCategoryID)
                                                              select c;
                                        foreach (UUTCategory uutCategory in uutCategoryList)
                                        {
                                            if (uutCategoris.ContainsKey(uutCategory.NewCategoryID))
                                            {
                                                uutCategoris[uutCategory.NewCategoryID] = uutCategory;
                                            }
                                            else
                                            {
                                                uutCategoris.Add(uutCategory.NewCategoryID, uutCategory);
                                            }
                                        }

                                        List<string> customerIDs = destList.Select(v => v.NewCustomerID).Distinct().ToList();
                                        var customerList = from c in fromDbContext.Customers.AsNoTracking()
                                                           where customerIDs.Contains(c.NewCustomerID)
                                                           select c;
                                        foreach (Customer customer in customerList)
                                        {
                                            if (customers.ContainsKey(customer.NewCustomerID))
                                            {
                                                customers[customer.NewCustomerID] = customer;
                                            }
                                            else
                                            {
                                                customers.Add(customer.NewCustomerID, customer);
                                            }
                                        }

                                        // Rows with matching ids already in the target are removed
                                        // before the source copies are added, so exporting over
                                        // existing data replaces those rows instead of duplicating
                                        // them.
                                        var dutQuery = from d in toDbContext.UUTs
                                                       where dutBuffers.Keys.Contains(d.UUTID)
                                                       select d;
                                        toDbContext.UUTs.RemoveRange(dutQuery);
                                        toDbContext.UUTs.AddRange(dutBuffers.Values);

                                        // Category "1" is excluded from both the removal and the
                                        // insertion, so the target keeps its own copy of that
                                        // category untouched.
                                        string DEFAULT_CATEGORY_DATABASE_ID = "1";

                                        var uutQuery = from d in toDbContext.UUTCategories
                                                       where uutCategoris.Keys.Contains(d.NewCategoryID)
                                                       && d.NewCategoryID != DEFAULT_CATEGORY_DATABASE_ID
                                                       select d;
                                        toDbContext.UUTCategories.RemoveRange(uutQuery);
                                        toDbContext.UUTCategories.AddRange(from d in uutCategoris.Values
                                                                           where d.NewCategoryID != DEFAULT_CATEGORY_DATABASE_ID
                                                                           select d);

                                        var customerQuery = from d in toDbContext.Customers
                                                            where customers.Keys.Contains(d.NewCustomerID)
                                                            select d;
                                        toDbContext.Customers.RemoveRange(customerQuery);
                                        toDbContext.Customers.AddRange(customers.Values);

                                        // SaveChanges writes each batch inside the open
                                        // transaction. Nothing is committed until all batches
                                        // finish. Any exception rolls back every batch and returns
                                        // false, so a failed export leaves no partial data in the
                                        // file.
                                        int affectCount = toDbContext.SaveChanges();


                                        // Progress advances by the real batch size. For 250 items,
                                        // GoneValue goes through 100, 200 and 250.
                                        progressValue += destList.Count;
                                        if (value != null)
                                        {
                                            value.TotalValue = totalCount;
                                            value.GoneValue = progressValue;
                                        }
                                    }
                                }

                                dbTransaction.Commit();
                                return true;
                            }
                            catch (Exception ex)
                            {
                                dbTransaction.Rollback();
                                Cal2Logger.Instance.Exception(ex);
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// The migration tool runs with the UUT-only module id and an .amdf filter. The list is
        /// refreshed afterwards whether or not anything was imported.
        /// </summary>
        private void ImportModel()
        {
            ACalDataSyncTool.MigrateByACalModuleIDAndShowProgressView("Module_ONLY_UUT", MyViewWindow, "ACal Data File|*.amdf");
            Refresh();
        }

        /// <summary>
        /// The system model picker is seeded with the current tree node. On a true result, each
        /// chosen UUT receives a freshly generated id before saving, so it is stored as a separate
        /// record from the system model it came from.
        /// </summary>
        private void SystemModel()
        {
            var viewModel = new SystemMultimeterModelManagementViewModel(UUTTypeId);
            viewModel.SelectedUUTTypeNode = SelectedUUTTypeNode;
            IUIVisualizer uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            bool? result = ModuleManager.Instance.ShowView(uiVisualizer, "Cal2UI_UUT_SystemMultimeterModelManagementView", viewModel);
            if (result.HasValue && result.Value)
            {
                foreach (DomainModel.UUT uut in viewModel.UUTSelectedItems)
                {
                    uut.UUTID = Cal2Guid.NewGuid();
                }
                UUTDAO.SaveImportedDuts(viewModel.UUTSelectedItems);
                Refresh();
            }
        }

        /// <summary>
        /// This opens the settings view. Its result is not used, and the list is not reloaded
        /// afterwards.
        /// </summary>
        private void Setting()
        {
            MultimeterModelSettingsViewModel viewModel = new MultimeterModelSettingsViewModel();
            IUIVisualizer uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            bool? result = ModuleManager.Instance.ShowView(uiVisualizer, "Cal2UI_UUT_MultimeterModelSettingsView", viewModel);
        }

        /// <summary>
        /// Queries run on a background thread so the UI stays responsive. LanguageHelper prepares
        /// the thread's culture before start, and IsBackground keeps the thread from holding the
        /// process open at exit. Results and the single selection are assigned on the dispatcher.
        /// UUTSelectedItems is rebuilt from that selection afterwards.
        /// </summary>
        public void Search(Boolean isOnlyRefresh, string selectedUUTID)
        {
            var search = new Thread(delegate()
            {
                try
                {
                    IsWaittingStatus = true;

                    ObservableCollection<UUTView> tempList = null;

                    // With isOnlyRefresh true, the query gets empty text, a null type and zero
                    // display bits, so only the UUT type id and paging limit the results.
                    if (isOnlyRefresh)
                        tempList = UUTViewDAO.GetMultimeterModelByCondition(this.PagingInfo, "", "", "", UUTTypeId, null, 0, "");
                    else
                        tempList = UUTViewDAO.GetMultimeterModelByCondition(this.PagingInfo, UUTSearchViewModel.Name, UUTSearchViewModel.Manufacturer, UUTSearchViewModel.Model, UUTTypeId, UUTSearchViewModel.UUTTypeSelectedItem, UUTSearchViewModel.DisplayBitsType, "");

                    DispatcherInvoke(delegate
                    {
                        UUTList = tempList;

                        // The selection is cleared first, so it stays null when selectedUUTID is
                        // empty or not present on the loaded page.
                        UUTSelectedItem = null;

                        if (UUTList != null && UUTList.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(selectedUUTID))
                                UUTSelectedItem = UUTList.FirstOrDefault(t => t.UUTID == selectedUUTID);
                        }
                    }
                    );

                    // A found row becomes a one-item selection, which enables Copy and Edit right
                    // after a save. For example, after Add of a record that is on the current
                    // page, the count is 1 and IsEnableEdit is true.
                    if (UUTSelectedItem != null)
                        UUTSelectedItems = new ObservableCollection<UUTView>() { UUTSelectedItem };
                    else
                        UUTSelectedItems = new ObservableCollection<UUTView>();
                }
                catch (Exception ex)
                {
                    // Errors are shown through the dispatcher because this code runs on the worker
                    // thread.
                    DispatcherInvoke(delegate
                    {
                        ExceptionHelper.HandleException(ex);
                    });
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            LanguageHelper.Instance.SetNonUIThreadCulture(search);
            search.IsBackground = true;
            search.Start();
        }

        /// <summary>
        /// This clears only the criteria and does not reload. The constructor calls Search right
        /// after it.
        /// </summary>
        private void ResetSearch()
        {
            UUTSearchViewModel.Manufacturer = UUTSearchViewModel.Model = UUTSearchViewModel.Name = string.Empty;
            UUTSearchViewModel.UUTTypeSelectedItem = null;
            UUTSearchViewModel.DisplayBitsType = DisplayBitsType.Unkown;
        }

        private bool _IsShowSearch;
        public bool IsShowSearch
        {
            get { return _IsShowSearch; }
            set { this.SetPropertyValue(ref this._IsShowSearch, value, "IsShowSearch"); }
        }

        private bool _IsShowNew;
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { this.SetPropertyValue(ref this._IsShowNew, value, "IsShowNew"); }
        }

        private bool _IsShowCopy;
        public bool IsShowCopy
        {
            get { return _IsShowCopy; }
            set { this.SetPropertyValue(ref this._IsShowCopy, value, "IsShowCopy"); }
        }

        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { this.SetPropertyValue(ref this._IsShowEdit, value, "IsShowEdit"); }
        }

        private bool _IsShowDelete;
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { this.SetPropertyValue(ref this._IsShowDelete, value, "IsShowDelete"); }
        }

        /// <summary>
        /// Visibility is driven by the Auth_Module_Customer_* permission keys, and Copy is shown
        /// exactly when New is shown.
        /// </summary>
        public override void SetAuthoritys()
        {
            IApp app = System.Windows.Application.Current as IApp;
            IsShowSearch = app.HasAuthority("Auth_Module_Customer_Search");
            IsShowNew = app.HasAuthority("Auth_Module_Customer_New");
            IsShowCopy = IsShowNew;
            IsShowEdit = app.HasAuthority("Auth_Module_Customer_Edit");
            IsShowDelete = app.HasAuthority("Auth_Module_Customer_Delete");
        }

        private IDelegateCommand _PagingRefreshCommand;
        /// <summary>
        /// The constructor points this at RefreshCommand, so a pager bound to it reloads through
        /// Refresh.
        /// </summary>
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { this.SetPropertyValue(ref this._PagingRefreshCommand, value, () => PagingRefreshCommand); }
        }

        private object _PagingRefreshCommandParameter;
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { this.SetPropertyValue(ref this._PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
        }

        private PagingConfig _PagingInfo;
        /// <summary>
        /// The paging configuration is loaded once, on first read, using a key generated from this
        /// property's expression, and the instance is cached. Every search query receives it to
        /// limit the page it returns.
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                if (this._PagingInfo == null)
                {
                    string key = PagingConfigManager.Instance.GeneratePagingConfigKey(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return this._PagingInfo;
            }
            set { this.SetPropertyValue(ref this._PagingInfo, value, () => PagingInfo); }
        }

    }
}
