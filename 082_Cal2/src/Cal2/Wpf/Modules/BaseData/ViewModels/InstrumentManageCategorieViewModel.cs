/*
 * Backs a screen that manages two kinds of instrument category, UUT and Reference, and shows one
 * kind at a time in a shared grid. A combo box picks the kind by its localized label, and
 * RefreshGridView reloads that kind synchronously. Refresh reloads both kinds on a background
 * thread and sets the selection on the dispatcher. GridViewItem and GridViewSelectedItem feed the
 * grid, and UUTSelectedItem or ReferenceSelectedItem keep each kind's own selection. New, Edit and
 * Delete branch on bUUTSelected, which only RefreshGridView sets. After each of them the lists are
 * reloaded and, if system logging is on, a log entry is written.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData.Views;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Threading;
using Cal2.Core.Services;
using System.Linq;
namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    /// <summary>
    /// Grid view model for the category screen. The commands are built before the closing Refresh()
    /// call so that they exist before the first reload starts.
    /// </summary>
    [ExportViewModel("Cal2ModuleInsMgrCategories")]
    public class InstrumentManageCategorieViewModel : ModuleViewModel
    {
        public InstrumentManageCategorieViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            // CanEdit is the can-execute predicate for Edit and Delete, so both depend on the grid
            // having a selected item.
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanEdit);

            // DoubleEdit and SelectionChanged take the raw WPF event args, so they read the
            // clicked element and the grid's multi-selection directly.
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            Refresh();
        }
        #region command
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        /// <summary>
        /// This field is filled by MEF after construction, so the constructor and the first Refresh
        /// do not use it; New and Edit use it later.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        #endregion

        #region Object List For Display
        /// <summary>
        /// Holds the two localized labels from CategorisStruct. Every kind check in this class
        /// compares against these same strings.
        /// </summary>
        private ObservableCollection<string> _CategoryList = new ObservableCollection<string>() { CategorisStruct.UUT, CategorisStruct.Reference };
        public ObservableCollection<string> CategoryList
        {
            get { return _CategoryList; }
            set { SetPropertyValue(ref _CategoryList, value, "CategoryList"); }
        }

        private string _CategorySelectedItem = CategorisStruct.UUT;

    /// <summary>
    /// The combo box's current label. Changing it reloads the grid for the newly chosen kind.
    /// </summary>
    public string CategorySelectedItem
    {
      get { return _CategorySelectedItem; }
      // Before comparing, any stored value other than the Reference label is reset to the UUT
      // label. RefreshGridView then runs only when SetPropertyValue reports that the value
      // changed.
      set { if (_CategorySelectedItem != CategorisStruct.Reference) _CategorySelectedItem = CategorisStruct.UUT;//兼容本地化 
         if (SetPropertyValue(ref _CategorySelectedItem, value, "CategorySelectedItem"))
         {
           RefreshGridView();
         }
      }
    }

        private int _CategorySelectIndex;
        public int CategorySelectIndex
        {
            get { return _CategorySelectIndex; }
            set { SetPropertyValue(ref _CategorySelectIndex, value, "CategorySelectIndex"); }
        }


        /// <summary>
        /// ItemsSource of the grid. It holds either UUTCategoryList or ReferenceCategoryList,
        /// depending on the kind shown.
        /// </summary>
        private object _GridViewItem;
        public object GridViewItem
        {
            get { return _GridViewItem; }
            set { SetPropertyValue(ref _GridViewItem, value, "GridViewItem"); }
        }

        private object _GridViewSelectedItem;
        public object GridViewSelectedItem
        {
            get { return _GridViewSelectedItem; }
            set
            {
                SetPropertyValue(ref _GridViewSelectedItem, value, "GridViewSelectedItem");
                // Copies the grid selection into the selected item for the current kind. A null
                // selection leaves the previous per-kind item in place, so Edit still reads the
                // last real row.
                if (CategorySelectedItem == CategorisStruct.Reference)	//兼容本地化
                {
                    ReferenceSelectedItem= ((ReferenceCategory)_GridViewSelectedItem == null)?ReferenceSelectedItem:(ReferenceCategory)_GridViewSelectedItem;
                }
                else
                {
                    UUTSelectedItem = ((UUTCategory)_GridViewSelectedItem == null)?UUTSelectedItem:(UUTCategory)_GridViewSelectedItem;
                }
            }
        }

        #region UUT & Reference Category

        private ObservableCollection<UUTCategory> _UUTCategoryList;

        public ObservableCollection<UUTCategory> UUTCategoryList
        {
          get { return _UUTCategoryList; }
          set { SetPropertyValue(ref _UUTCategoryList, value, "UUTCategoryList"); }
        }

        private UUTCategory _UUTSelectedItem;
        public UUTCategory UUTSelectedItem
        {
            get { return _UUTSelectedItem; }
            set { SetPropertyValue(ref _UUTSelectedItem, value, "UUTSelectedItem"); }
        }

        /// <summary>
        /// Filled by SelectionChanged from the grid's multi-selection. Delete removes every row in
        /// it.
        /// </summary>
        private ObservableCollection<UUTCategory> _UUTSelectedItemList = new ObservableCollection<UUTCategory>();
        public ObservableCollection<UUTCategory> UUTSelectedItemList
        {
            get { return _UUTSelectedItemList; }
            set { SetPropertyValue(ref _UUTSelectedItemList, value, "UUTSelectedItemList"); }
        }

        /// <summary>
        /// Set to 0 when the reloaded list has rows and to -1 when it is empty.
        /// </summary>
        private int _UUTSelectedIndex;
        public int UUTSelectedIndex
        {
            get { return _UUTSelectedIndex; }
            set { SetPropertyValue(ref _UUTSelectedIndex, value, "UUTSelectedIndex"); }
        }


        private ObservableCollection<ReferenceCategory> _ReferenceCategoryList;
        public ObservableCollection<ReferenceCategory> ReferenceCategoryList
        {
            get { return _ReferenceCategoryList; }
            set { SetPropertyValue(ref _ReferenceCategoryList, value, "ReferenceCategoryList"); }
        }

        private ReferenceCategory _ReferenceSelectedItem;
        public ReferenceCategory ReferenceSelectedItem
        {
            get { return _ReferenceSelectedItem; }
            set { SetPropertyValue(ref _ReferenceSelectedItem, value, "ReferenceSelectedItem"); }
        }

        /// <summary>
        /// The Reference counterpart of UUTSelectedItemList, used the same way by SelectionChanged
        /// and Delete.
        /// </summary>
        private ObservableCollection<ReferenceCategory> _ReferenceSelectedItemList = new ObservableCollection<ReferenceCategory>();
        public ObservableCollection<ReferenceCategory> ReferenceSelectedItemList
        {
            get { return _ReferenceSelectedItemList; }
            set { SetPropertyValue(ref _ReferenceSelectedItemList, value, "ReferenceSelectedItemList"); }
        }

        private int _ReferenceSelectedIndex;
        public int ReferenceSelectedIndex
        {
            get { return _ReferenceSelectedIndex; }
            set { SetPropertyValue(ref _ReferenceSelectedIndex, value, "ReferenceSelectedIndex"); }
        }
        #endregion
        
        /// <summary>
        /// 是否能编辑记录
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // True whenever the grid has a selected row. This also holds when that row belongs
                // to the kind that is not currently shown.
                return GridViewSelectedItem != null;
            }
        }
        /// <summary>
        /// Chooses the branch in New, Edit and Delete. It starts true and only changes in
        /// RefreshGridView, whereas Refresh and SelectionChanged branch on CategorySelectedItem
        /// instead.
        /// </summary>
        public bool bUUTSelected = true;

        #endregion
        /// <summary>
        /// Reloads without asking for a particular row, so the first row of the shown kind becomes
        /// selected.
        /// </summary>
        public void Refresh()
        {
            Refresh("");
        }

        /// <summary>
        /// Reloads both kinds off the UI thread. Afterwards it selects the row whose NewCategoryID
        /// equals selectedID, falling back to the first row when selectedID is empty.
        /// </summary>
        public void Refresh(string selectedID)
        {
            Thread thread = new Thread(delegate()
            {
                try
                {
                    // The waiting flag is cleared in finally, so it resets even when loading
                    // throws.
                    IsWaittingStatus = true;

                    UUTCategory uutSelected = null;
                    ReferenceCategory referenceSelected = null;

                    UUTCategoryList = UUTCategoryDAO.GetManagementUIData();
                    // The result of SetCollectionSequence replaces the loaded list, and the
                    // following index and loops work on that returned collection.
                    UUTCategoryList = Cal2.Core.Services.SequencingService.SetCollectionSequence<UUTCategory>(UUTCategoryList);
                    UUTSelectedIndex = UUTCategoryList.Count > 0? 0 :-1;

                    ReferenceCategoryList = ReferenceCategoryDAO.GetManagementUIData();

                    ReferenceCategoryList = Cal2.Core.Services.SequencingService.SetCollectionSequence<ReferenceCategory>(ReferenceCategoryList);
                    ReferenceSelectedIndex = ReferenceCategoryList.Count > 0 ? 0 : -1;

                    for (int i = 0; i < UUTCategoryList.Count; i++)
                    {
                        // UUT IntoSchedule is a nullable bool, and GetValueOrDefault turns null
                        // into false. For example, null or false shows the NO string and true
                        // shows the YES string.
                        UUTCategoryList[i].IntoScheduleMsg  = UUTCategoryList[i].IntoSchedule.GetValueOrDefault()?
                                                  LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"): LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                    }
                    for (int i = 0; i < ReferenceCategoryList.Count; i++)
                    {
                        // Reference IntoSchedule is compared with 1. Only the value 1 shows YES; 0
                        // or any other value shows NO.
                        ReferenceCategoryList[i].IntoScheduleMsg = 
                            ReferenceCategoryList[i].IntoSchedule==1 ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"): LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"); 
                    }

                    // Selection and grid binding are assigned on the dispatcher, after the lists
                    // have been replaced on this thread.
                    DispatcherInvoke(() =>
                    {
                        if (CategorySelectedItem == CategorisStruct.UUT)
                        {
                            if (!string.IsNullOrEmpty(selectedID))
                            {
                                // First throws when no UUT row has the ID, and that exception
                                // reaches the outer catch. The Reference branch uses
                                // FirstOrDefault instead and falls back to the first row.
                                uutSelected = UUTCategoryList.First(t => t.NewCategoryID == selectedID);
                            }
                            if(UUTCategoryList==null || UUTCategoryList.Count==0)
                                UUTSelectedItem=null;
                            else
                                UUTSelectedItem = uutSelected == null ? UUTCategoryList[0] : uutSelected;
                            GridViewItem = UUTCategoryList;
                            // Assigning the grid selection also runs the GridViewSelectedItem
                            // setter, which copies it back into UUTSelectedItem.
                            GridViewSelectedItem = UUTSelectedItem;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(selectedID))
                            {
                                referenceSelected = ReferenceCategoryList.FirstOrDefault(t => t.NewCategoryID == selectedID);
                            }
                            if (ReferenceCategoryList == null || ReferenceCategoryList.Count == 0)
                                ReferenceSelectedItem = null;
                            else
                                ReferenceSelectedItem = referenceSelected == null ? ReferenceCategoryList[0] : referenceSelected;
                            GridViewItem = ReferenceCategoryList;
                            GridViewSelectedItem = ReferenceSelectedItem;
                        }
                    });

                }
                catch (Exception ex)
                {
                    // Any failure, from loading or from the dispatcher block, is passed to
                    // ExceptionHelper, and the thread then ends.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }

            });
            // The thread's culture is set before Start because the loops above look up the YES and
            // NO strings through LanguageHelper on this thread.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            // As a background thread it does not keep the process alive if the application closes
            // while loading.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and reloads only the kind chosen in the combo
        /// box. It also sets bUUTSelected, which New, Edit and Delete depend on.
        /// </summary>
        public void RefreshGridView()
        {
            try
            {
                if (_CategorySelectedItem == CategorisStruct.Reference) //兼容本地化
                {
                    ReferenceCategoryList = ReferenceCategoryDAO.GetManagementUIData();
                    ReferenceCategoryList = Cal2.Core.Services.SequencingService.SetCollectionSequence<ReferenceCategory>(ReferenceCategoryList);
                    for (int i = 0; i < ReferenceCategoryList.Count; i++)
                    {
                        ReferenceCategoryList[i].IntoScheduleMsg =
                            ReferenceCategoryList[i].IntoSchedule == 1 ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"): LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"); 
                    }

                    GridViewItem = ReferenceCategoryList;
                    // From here on New, Edit and Delete work on Reference categories.
                    bUUTSelected = false;

                    // Restores the previous selection by matching NewCategoryID against the
                    // reloaded rows, so the selected object is one held in the new ItemsSource. If
                    // no row matches, GridViewSelectedItem keeps its earlier value.
                    if (GridViewItem != null && ReferenceSelectedItem != null)
                    {
                        foreach (ReferenceCategory rc in ((ObservableCollection<ReferenceCategory>)GridViewItem))
                        {
                            if (rc.NewCategoryID == ReferenceSelectedItem.NewCategoryID)
                            {
                                //刷新后，使显示数据保持
                                ReferenceSelectedItem = rc;
                                GridViewSelectedItem = ReferenceSelectedItem;
                                break;
                            }
                        }
                    }
                    else 
                        GridViewSelectedItem = ((ObservableCollection<ReferenceCategory>)GridViewItem).Count < 1 ? null : ((ObservableCollection<ReferenceCategory>)GridViewItem)[0];
                }
                else
                {
                    UUTCategoryList = UUTCategoryDAO.GetManagementUIData();
                    UUTCategoryList = Cal2.Core.Services.SequencingService.SetCollectionSequence<UUTCategory>(UUTCategoryList);
                    for (int i = 0; i < UUTCategoryList.Count; i++)
                    {
                        UUTCategoryList[i].IntoScheduleMsg = UUTCategoryList[i].IntoSchedule.GetValueOrDefault() ?
                                                  LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                    }

                    GridViewItem = UUTCategoryList;
                    // From here on New, Edit and Delete work on UUT categories.
                    bUUTSelected = true;

                    // Same NewCategoryID matching as the Reference branch. With no earlier UUT
                    // selection, the first row is chosen, or null for an empty list.
                    if (GridViewItem != null && UUTSelectedItem != null)
                    {
                        foreach (UUTCategory rc in ((ObservableCollection<UUTCategory>)GridViewItem))
                        {
                            if (rc.NewCategoryID == UUTSelectedItem.NewCategoryID)
                            {
                                //刷新后，使显示数据保持
                                UUTSelectedItem = rc;
                                GridViewSelectedItem = UUTSelectedItem;
                                break;
                            }
                        }
                    }
                    else
                        GridViewSelectedItem = ((ObservableCollection<UUTCategory>)GridViewItem).Count < 1 ? null : ((ObservableCollection<UUTCategory>)GridViewItem)[0];
                }
            }
            catch (Exception ex)
            {
                // On failure both lists become empty collections and the grid is cleared, so no
                // stale rows remain bound.
                ExceptionHelper.HandleException(ex, false, true);
                ReferenceCategoryList = new ObservableCollection<ReferenceCategory>();
                UUTCategoryList = new ObservableCollection<UUTCategory>();
                GridViewItem = null;
                GridViewSelectedItem = null;
            }
        }

        #region New Function

        /// <summary>
        /// Passes null to the dialog view model to open it for a new record. The list reloads only
        /// when the dialog returns true.
        /// </summary>
        public void New()
        {
            try
            {
                if (bUUTSelected)
                {
                    NewUUTCategorieViewModel viewModel = new NewUUTCategorieViewModel(null);
                    viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CATEGORIES_NEWUUTCATEGORIE");

                    bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewUUTCategorieView", viewModel);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        // Reloads with the new record's ID so the added row ends up selected.
                        Refresh(viewModel.UUTCategory.NewCategoryID);
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS"), viewModel.UUTCategory.Name);
                    }
                }
                else
                {
                    NewReferenceCategorieViewModel viewModel = new NewReferenceCategorieViewModel(null);
                    viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CATEGORIES_NEWREFERENCECATEGORIE");

                    bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewReferenceCategorieView", viewModel);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        Refresh(viewModel.ReferenceCategory.NewCategoryID);
                        // The Reference log takes its name from viewModel.Name, whereas the UUT
                        // branch reads viewModel.UUTCategory.Name.
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", LanguageHelper.Instance.GetString("MODULE_REFERENCE"), viewModel.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }
        #endregion

        #region Edit Function

        /// <summary>
        /// Re-reads the selected category from the DAO by NewCategoryID and opens the same dialog
        /// as New, using the edit title.
        /// </summary>
        public void Edit()
        {
            try
            {
                if (bUUTSelected)
                {
                    // UUTSelectedItem comes from the grid selection or from the latest reload. The
                    // Edit command is only enabled while GridViewSelectedItem is not null.
                    UUTCategory uutSelect = UUTCategoryDAO.GetUUTCategory(UUTSelectedItem.NewCategoryID);
                    NewUUTCategorieViewModel viewModel = new NewUUTCategorieViewModel(uutSelect);
                    viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CATEGORIES_EDITUUTCATEGORIE");

                    bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewUUTCategorieView", viewModel);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        Refresh(viewModel.UUTCategory.NewCategoryID);
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS"), viewModel.UUTCategory.Name);
                    }
                }
                else
                {
                    ReferenceCategory refSelect = ReferenceCategoryDAO.GetReferenceCategory(ReferenceSelectedItem.NewCategoryID);
                    NewReferenceCategorieViewModel viewModel = new NewReferenceCategorieViewModel(refSelect);
                    viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CATEGORIES_EDITREFERENCECATEGORIE");

                    bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewReferenceCategorieView", viewModel);
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        // Reloads selecting the edited record's ID, so the edited row stays
                        // selected.
                        Refresh(viewModel.ReferenceCategory.NewCategoryID);
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", LanguageHelper.Instance.GetString("MODULE_REFERENCE"), viewModel.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Double-clicks on the scroll area or a column header are marked handled and open nothing.
        /// Other double-clicks open Edit when a row is selected.
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }

            if (GridViewSelectedItem != null)
            {
                Edit();
                e.Handled = true;
            }
        }

        #endregion

        #region Delete Funciton

        /// <summary>
        /// Asks for confirmation first; any answer other than Yes returns without deleting.
        /// </summary>
        public void Delete()
        {
            try
            {
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_DELETEMESSAGE")) != MessageBoxResult.Yes)
                    return;

                if (bUUTSelected)
                {
                    // Deletes every row in the multi-selection list and writes one log entry per
                    // row. An empty list deletes nothing but still reloads.
                    foreach (UUTCategory item in UUTSelectedItemList)
                    {
                        UUTCategoryDAO.Delete(item.NewCategoryID);
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", LanguageHelper.Instance.GetString("MODULE_CLASS_INSTRUMENTS"), item.Name);
                    }
                }
                else
                {
                    foreach (ReferenceCategory item in ReferenceSelectedItemList)
                    {
                        ReferenceCategoryDAO.Delete(item.NewCategoryID);
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", LanguageHelper.Instance.GetString("MODULE_REFERENCE"), item.Name);
                    }
                }
                // The empty ID makes the reload select the first row, since the deleted row no
                // longer exists.
                Refresh("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the per-kind multi-selection list from the DataGrid's SelectedItems each time
        /// the selection changes. The UUT or Reference list is picked from the combo box label.
        /// </summary>
        public void SelectionChanged(SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems != null)
                {
                    if (CategorySelectedItem == CategorisStruct.UUT)//兼容本地化
                    {
                        if (UUTSelectedItemList != null)
                            UUTSelectedItemList.Clear();

                        // The event source is cast to DataGrid and each item to the kind's class.
                        // Any exception from these casts falls into the empty catch and is not
                        // reported.
                        foreach (var instOutfit in (e.Source as DataGrid).SelectedItems)
                        {
                            UUTSelectedItemList.Add((UUTCategory)instOutfit);
                        }
                    }
                    else
                    {
                        if (ReferenceSelectedItemList != null)
                            ReferenceSelectedItemList.Clear();

                        foreach (var instOutfit in (e.Source as DataGrid).SelectedItems)
                        {
                            ReferenceSelectedItemList.Add((ReferenceCategory)instOutfit);
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Writes a settings log entry only when system logging is enabled. The entry is built from
        /// the localized operation name, a "Type:  X" part and a ",    Name:  Y" part, where X and
        /// Y are the two arguments.
        /// </summary>
        public void AddSystemLog(string operationTypeResxName, string instrumentTypeTemp, string typeNameTemp)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)//如果系统日志开启
            {
                SystemLog sLog = new SystemLog();

                string typeSettings = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");
                string typeInstrumentManageCategories = LanguageHelper.Instance.GetString("MODULE_INSTRUMENTMANAGECATEGORIES");
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                string description1 = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SERIALNUMBER_TYPE") + ":  " + instrumentTypeTemp;
                string description2 = ",    " + LanguageHelper.Instance.GetString("LANG_MODULE_CATEGORIES_NAME") + ":  " + typeNameTemp;
                // CreateLog returns the entry that is stored, so the instance created above is
                // replaced.
                sLog = SystemLog.CreateLog(typeSettings, typeInstrumentManageCategories, operationType, description1, description2);
                SystemLogDAO sDao = new SystemLogDAO();
                sDao.AddLog(sLog);
            }

          }

        private bool _IsShowNew;
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value, "IsShowNew"); }
        }

        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit"); }
        }

        private bool _IsShowDelete;
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); }
        }

        /// <summary>
        /// Shows New, Edit and Delete unconditionally; no permission is checked here.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowNew = true;
            IsShowEdit = true;
            IsShowDelete = true;
        }

    }
    #endregion
    /// <summary>
    /// The static fields read their labels from LanguageHelper when the type is first used, so
    /// later comparisons use the labels in the language active at that time.
    /// </summary>
    public struct CategorisStruct
    {
      public static string UUT = LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_UUT");
      public static string Reference = LanguageHelper.Instance.GetString("MODULE_REFERENCE");
    }





}
