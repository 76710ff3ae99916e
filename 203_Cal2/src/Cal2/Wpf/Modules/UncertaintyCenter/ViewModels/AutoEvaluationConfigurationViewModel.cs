/*
 * Lists the uncertainty configurations for the unit-type node picked in a tree and fills in
 * display names for each entry's model and data record. Add and Edit go through a modal dialog and
 * Delete removes selected rows, each followed by a reload. Picking a tree node assigns
 * SelectedUUTTypeNode, whose setter calls Refresh. Refresh loads one page of configurations,
 * resolves names from three unpaged lookups, sequences the list and restores the previous
 * selection. The grid's multi-selection is mirrored into SelectedUncertaintyConfigurations, which
 * Delete uses to remove several rows at once.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

#endregion

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    /// <summary>
    /// Exported under this name for the module framework's view model lookup.
    /// </summary>
    [ExportViewModel("Cal2ModuleAutoEvaluationConfiguration")]
    public class AutoEvaluationConfigurationViewModel : ModuleViewModel
    {
        #region Contructors

        /// <summary>
        /// Commands are built before the tree is set up, so RefreshCommand already exists when
        /// Refresh copies it into PagingRefreshCommand; otherwise the pager would be bound to null.
        /// </summary>
        public AutoEvaluationConfigurationViewModel()
        {
            //Initliaze DelegateCommands
            RefreshCommand                  = new DelegateCommand(Refresh);
            AddCommand                      = new DelegateCommand(Add);
            OpenSearchFlyoutCommand         = new DelegateCommand(OpenSearchFlyout);
            // Edit, Delete and both export commands share the IsAlreadySelectedConfiguration
            // predicate as their can-execute check, so they are enabled only with a non-empty list
            // and a selected row.
            EditCommand                     = new DelegateCommand(Edit, () => IsAlreadySelectedConfiguration);
            DeleteCommand                   = new DelegateCommand(Delete, () => IsAlreadySelectedConfiguration);
            DoubleEditComponentCommand      = new DelegateCommand<MouseButtonEventArgs>(DoubleEditComponent);
            ConfigurationSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(ConfigurationSelectionChanged);
            OpenDatabaseMenuCommand         = new DelegateCommand(OpenDatabaseMenu);
            ExportDataFilesCommand          = new DelegateCommand(ExportDataFiles, () => IsAlreadySelectedConfiguration);
            ExportToOtherDatabaseCommand    = new DelegateCommand(ExportToOtherDatabase, () => IsAlreadySelectedConfiguration);
            ImportDataFilesCommand          = new DelegateCommand(ImportDataFiles);
            OnSelectedItemChangedCommand    = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);

            // Read once at construction; later profile changes are not picked up by this instance.
            IsHideInstrumentTypes           = ACalInstallerProfile.Current.IsHideDataCenterInstrumentTypes;
            UUTTypeNodeList                 = Cal2.Wpf.Business.Helper.UUTTypeTreeViewHelper.GetUncertaintyUUTTypeNodeList();
            // This assignment goes through the SelectedUUTTypeNode setter, which already runs
            // Refresh once before the explicit call below.
            SelectedUUTTypeNode             = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(UUTTypeNodeList);

            Refresh();
        }

        #endregion Contructors

        #region Methods

        public void Refresh()
        {
            // The worker thread sets the waiting flag, while the actual loading and list
            // assignment are handed to the dispatcher through DispatcherInvoke.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate()
            {
                try
                {
                    // Cleared in the finally block, so the waiting state is reset even when
                    // loading throws.
                    IsWaittingStatus   = true;

                    DispatcherInvoke(new Action(delegate()
                    {
                        // The selected ID is captured before the list is replaced; an empty string
                        // means nothing was selected and leads to picking the first row further
                        // down.
                        string selectedID = (SelectedUncertaintyConfiguration != null) ? SelectedUncertaintyConfiguration.ID : "";
                        // This query is paged by PagingInfo and filtered by the chosen tree node,
                        // so only the current page is decorated below.
                        UncertaintyConfigurationList    = UncertaintyConfigurationDAO.GetDataByCondition(PagingInfo, SelectedUUTTypeNode);

                        if (UncertaintyConfigurationList != null && UncertaintyConfigurationList.Count > 0)
                        {   //Get Modle Data
                            // Model, preview and manual lookups are unpaged so a configuration on
                            // this page can reference a record from any page; ToDictionary throws
                            // if a lookup returns the same ID twice.
                            var modelList = UncertaintyModelDAO.GetDataByCondition(Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig.NoPaging, SelectedUUTTypeNode, false);
                            Dictionary<string, string> dirModel = modelList.ToDictionary((p) => p.ID, (p) => p.Name);

                            //Get Preview Data
                            var dataList    = UncertaintyAccessDataDAO.GetDataByCondition(Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig.NoPaging, SelectedUUTTypeNode, true);
                            // Like the model and manual lookups, this one is fetched without
                            // paging so a preview record on any page can be found.
                            Dictionary<string, string> dirPreview = dataList.ToDictionary((p) => p.ID, (p) => p.DataNo);

                            //Get Manual Data
                            Dictionary<string, string> dirManual = MeasuringUncertaintyViewDAO.GetDataByCondition(Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig.NoPaging, SelectedUUTTypeNode).ToDictionary((p) => p.ID, (p) => p.Name);

                            // Names are filled in per setting type; an entry whose ID is empty or
                            // missing from its lookup keeps whatever ModelName or DataName it
                            // already had, and setting types other than these three are left
                            // untouched.
                            foreach (UncertaintyConfiguration uncertaintyConfiguration in UncertaintyConfigurationList)
                            {   //Uncertainty Model Setting
                                // SettingType is parsed again in each else-if branch rather than
                                // once per entry.
                                if (UncertaintySettingType.Parse(uncertaintyConfiguration.SettingType) == UncertaintySettingType.Auto)
                                {   //Auto Settings
                                    if (!String.IsNullOrEmpty(uncertaintyConfiguration.ModelID) && dirModel.ContainsKey(uncertaintyConfiguration.ModelID))
                                    {   //Find Model Name
                                        uncertaintyConfiguration.ModelName = dirModel[uncertaintyConfiguration.ModelID];  
                                    }
                                }
                                else if (UncertaintySettingType.Parse(uncertaintyConfiguration.SettingType) == UncertaintySettingType.ModelPreview)
                                {   //Model Preview Settings
                                    if (!String.IsNullOrEmpty(uncertaintyConfiguration.ModelID) && dirModel.ContainsKey(uncertaintyConfiguration.ModelID))
                                    {   //Find Model Name
                                        uncertaintyConfiguration.ModelName = dirModel[uncertaintyConfiguration.ModelID];
                                    }

                                    // Preview records are keyed by ID and yield their DataNo, so a
                                    // RecordID matching a preview entry's ID gets that entry's
                                    // data number as DataName.
                                    if (!String.IsNullOrEmpty(uncertaintyConfiguration.RecordID) && dirPreview.ContainsKey(uncertaintyConfiguration.RecordID))
                                    {   //Find Data No.
                                        uncertaintyConfiguration.DataName = dirPreview[uncertaintyConfiguration.RecordID];
                                    }
                                }
                                else if (UncertaintySettingType.Parse(uncertaintyConfiguration.SettingType) == UncertaintySettingType.ManualPreview)
                                {   //Manual Preview Settings
                                    // Manual preview records come from a separate lookup and
                                    // supply their Name as DataName.
                                    if (!String.IsNullOrEmpty(uncertaintyConfiguration.RecordID) && dirManual.ContainsKey(uncertaintyConfiguration.RecordID))
                                    {   //Find Data Name
                                        uncertaintyConfiguration.DataName = dirManual[uncertaintyConfiguration.RecordID];
                                    }
                                }
                            }

                            //1. Do Self Sequence
                            SequencingService.SetCollectionSequence<UncertaintyConfiguration>(UncertaintyConfigurationList);

                            //2. Select First Item or the previously selected one
                            if (String.IsNullOrEmpty(selectedID)) SelectedUncertaintyConfiguration = UncertaintyConfigurationList[0];
                            else SelectedUncertaintyConfiguration = UncertaintyConfigurationList.FirstOrDefault((t) => t.ID == selectedID);
                            // The restored single row is wrapped in a one-item collection so
                            // Delete's multi-row path sees it; FirstOrDefault returns null when
                            // the previously selected ID is no longer on this page.
                            SelectedUncertaintyConfigurations = new ObservableCollection<UncertaintyConfiguration>() { SelectedUncertaintyConfiguration };
                        }
                        else
                        {
                            // With an empty result the selection is cleared, which makes
                            // IsAlreadySelectedConfiguration false.
                            SelectedUncertaintyConfiguration    = null;
                        }
                    }));
                }
                catch (Exception ex)
                {
                    // Errors are routed to ExceptionHelper instead of escaping the worker thread.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus   = false;
                }
            }));

            thread.IsBackground = true;
            // The worker thread is given the application's language culture before it starts, so
            // culture-dependent work on it matches the UI.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();

            //設置分頁
            PagingRefreshCommand            = RefreshCommand;
        }

        /// <summary>
        /// A new dialog view model with no argument is used for creation; Refresh runs after the
        /// dialog call returns so a saved entry appears.
        /// </summary>
        public void Add()
        {
            NewConfigurationViewModel viewModel = new NewConfigurationViewModel();
            _uiVisualizer.ShowDialog("CalUI_NewConfigurationView", viewModel);
            Refresh();
        }

        public void OpenSearchFlyout() 
        {

        }

        /// <summary>
        /// Passes the selected entity into the dialog view model for editing; without a selection
        /// nothing happens.
        /// </summary>
        public void Edit()
        {
            if (SelectedUncertaintyConfiguration == null) return;
            NewConfigurationViewModel viewModel = new NewConfigurationViewModel(SelectedUncertaintyConfiguration);
            _uiVisualizer.ShowDialog("CalUI_NewConfigurationView", viewModel);
            Refresh(); 
        }

        public void Delete() 
        {
            try
            {
                // Any answer other than Yes leaves the data unchanged.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;

                // The multi-row path is taken when a row is selected and the mirrored selection
                // collection is non-empty; all of its IDs are deleted in one call.
                if (SelectedUncertaintyConfiguration != null && SelectedUncertaintyConfigurations != null && SelectedUncertaintyConfigurations.Count > 0)
                {   //Delete Mul
                    if (UncertaintyConfigurationDAO.DeleteCollection(SelectedUncertaintyConfigurations.Select((t) => t.ID).ToList()))
                    {
                        // The list is reloaded only when the data access layer reports success.
                        Refresh();
                    }
                }
                else
                {   //Delete Single
                    // Reached when no multi-selection collection exists; this path reads
                    // SelectedUncertaintyConfiguration.ID directly.
                    if (UncertaintyConfigurationDAO.Delete(SelectedUncertaintyConfiguration.ID))
                    {
                        Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Double-clicks on the scroll area or a column header are swallowed without editing; a
        /// double-click anywhere else opens Edit when the list has rows.
        /// </summary>
        public void DoubleEditComponent(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (UncertaintyConfigurationList != null && UncertaintyConfigurationList.Count > 0)
            {
                Edit();
                e.Handled = true;
            }
        }

        /// <summary>
        /// The collection is rebuilt from the DataGrid's SelectedItems on every selection change,
        /// skipping null items; the event source is cast to DataGrid.
        /// </summary>
        public void ConfigurationSelectionChanged(SelectionChangedEventArgs e)
        {
            SelectedUncertaintyConfigurations = new ObservableCollection<UncertaintyConfiguration>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                UncertaintyConfiguration item = (UncertaintyConfiguration)(e.Source as DataGrid).SelectedItems[i];
                if (item != null) SelectedUncertaintyConfigurations.Add(item);
            }
        }

        public void OpenDatabaseMenu()
        {
            // Toggles the popup state, so each call flips it between open and closed.
            IsOpenDatabaseMenu = !IsOpenDatabaseMenu;
        }

        public void ExportDataFiles()
        {

        }  

        public void ExportToOtherDatabase()
        {

        }

        public void ImportDataFiles()
        {

        }

        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // A new value that is not a TreeViewNode becomes null, and the setter still reloads
            // with that null node.
            SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }

        #endregion //Methods

        #region Properties

        #region Opeartion

        public IDelegateCommand RefreshCommand                  { get; private set; }
        public IDelegateCommand AddCommand                      { get; private set; }
        public IDelegateCommand OpenSearchFlyoutCommand         { get; private set; }
        public IDelegateCommand EditCommand                     { get; private set; }
        public IDelegateCommand DeleteCommand                   { get; private set; }
        public IDelegateCommand DoubleEditComponentCommand      { get; private set; }
        public IDelegateCommand ConfigurationSelectionChangedCommand  { get; private set; }
        public IDelegateCommand OpenDatabaseMenuCommand         { get; private set; }
        public IDelegateCommand ExportDataFilesCommand          { get; private set; }
        public IDelegateCommand ExportToOtherDatabaseCommand    { get; private set; }
        public IDelegateCommand ImportDataFilesCommand          { get; private set; }
        public IDelegateCommand OnSelectedItemChangedCommand    { get; private set; }

        #endregion //Opeartion

        #region Data

        private ObservableCollection<UncertaintyConfiguration> _UncertaintyConfigurationList;
        public  ObservableCollection<UncertaintyConfiguration> UncertaintyConfigurationList
        {
            get { return _UncertaintyConfigurationList; }
            set { SetPropertyValue<ObservableCollection<UncertaintyConfiguration>>(ref _UncertaintyConfigurationList, value, () => UncertaintyConfigurationList); }
        }

        private UncertaintyConfiguration _SelectedUncertaintyConfiguration;
        public  UncertaintyConfiguration SelectedUncertaintyConfiguration
        {
            get { return _SelectedUncertaintyConfiguration; }
            set { SetPropertyValue<UncertaintyConfiguration>(ref _SelectedUncertaintyConfiguration, value, () => SelectedUncertaintyConfiguration); }
        }

        private ObservableCollection<UncertaintyConfiguration> _SelectedUncertaintyConfigurations;
        public  ObservableCollection<UncertaintyConfiguration> SelectedUncertaintyConfigurations
        {
            get { return _SelectedUncertaintyConfigurations; }
            set { SetPropertyValue<ObservableCollection<UncertaintyConfiguration>>(ref _SelectedUncertaintyConfigurations, value, () => SelectedUncertaintyConfigurations); }
        }

        private bool _IsOpenDatabaseMenu = false;
        public  bool IsOpenDatabaseMenu
        {
            get { return _IsOpenDatabaseMenu; }
            set { SetPropertyValue<bool>(ref _IsOpenDatabaseMenu, value, () => IsOpenDatabaseMenu); }
        }

        /// <summary>
        /// Computed on read with no change notification of its own; it feeds the can-execute checks
        /// of Edit, Delete and the export commands.
        /// </summary>
        public bool IsAlreadySelectedConfiguration
        {
            get { return UncertaintyConfigurationList != null && UncertaintyConfigurationList.Count > 0 && SelectedUncertaintyConfiguration != null; }
        }

        #endregion //Data

        #region UUT Type Tree

        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        public  ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue<ObservableCollection<TreeViewNode>>(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
        }

        private TreeViewNode _SelectedUUTTypeNode;
        public  TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            // Refresh runs on every assignment, independent of whether SetPropertyValue saw a
            // changed value.
            set
            {
                SetPropertyValue<TreeViewNode>(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode);
                Refresh();
            }
        }

        #endregion //UUT Type Tree

        #region Paging

        private IDelegateCommand _PagingRefreshCommand;
        public  IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { SetPropertyValue<IDelegateCommand>(ref _PagingRefreshCommand, value, () => PagingRefreshCommand); }
        }

        private object _PagingRefreshCommandParameter;
        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { SetPropertyValue<object>(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
        }

        private Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig _PagingInfo;
        public  Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig PagingInfo 
        {
            // The paging configuration is loaded lazily from PagingConfigManager on first read,
            // using a key generated from this property's expression, and cached in the field
            // afterwards.
            get
            {
                if (_PagingInfo == null)
                {
                    string key  = PagingConfigManager.Instance.GeneratePagingConfigKey<Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig>(() => PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }

                return _PagingInfo;
            }
            set { SetPropertyValue<Cal2.Wpf.ModuleBase.Configuration.Paging.PagingConfig>(ref _PagingInfo, value, () => PagingInfo); }
        }

        #endregion //Paging

        #endregion //Properties

        #region Interfaces

        /// <summary>
        /// Filled by MEF composition; Add and Edit use it to show the configuration dialog.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #endregion Interfaces
    }
}
