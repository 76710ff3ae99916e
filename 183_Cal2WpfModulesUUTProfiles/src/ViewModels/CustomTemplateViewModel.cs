/*
 * Manages a template screen with a tree of template types and a grid of the templates filed under
 * the selected tree node. Selecting a node reloads the grid on a background thread. The results
 * are applied on the UI thread, and the previously selected template is found again by file ID.
 * Import commands open a modal dialog through the injected visualizer and reload the grid when the
 * dialog returns true. Export, delete, enable/disable and set-default act on the grid's current
 * selection. The constructor wires each command, builds the tree, selects a starting node and
 * publishes itself as the static instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using ACMB = Cal2.Wpf.ModuleBase.ACalMessageBox;
using IUIVisualizerService=Cal2.Windows.Interfaces.IUIVisualizer;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels.UserTemplateCenter;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.DataAccess;
using System.Diagnostics;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    using Environment = System.Environment;
    /// <summary>
    /// Exported under this contract name so the module can locate the view model by string.
    /// </summary>
    [ExportViewModel("Cal2ModuleCustomTemplateViewModel")]
    public class CustomTemplateViewModel : ModuleViewModel
    {
		#region Field

        /// <summary>
        /// MEF fills this field import after the constructor has run, so it is still null inside
        /// the constructor; only the dialog commands use it.
        /// </summary>
        [Import]
        internal IUIVisualizerService _uiVisualizer = null;
        /// <summary>
        /// Holds exactly one root node, wrapped in a collection by GetUserTemplateTypeNodeList so a
        /// tree control can bind to it.
        /// </summary>
        private ObservableCollection<TemplateTypeTreeviewNode> _UserTemplateTypeNodeList;
        private TemplateTypeTreeviewNode _SelectedUserTemplateTypeNode;
        private ObservableCollection<DocumentDataView> _UserTemplateList;
        /// <summary>
        /// Mirrors the grid's multi-selection and is rebuilt on every grid selection change; it is
        /// the target of export-selected, delete and enable, and it drives their can-execute
        /// checks.
        /// </summary>
        private ObservableCollection<DocumentDataView> _SelectedUserTemplates;
        /// <summary>
        /// The single focused template, used by SetAsDefault and matched again by FileID after each
        /// reload.
        /// </summary>
        private DocumentDataView _SelectedUserTemplate;
        /// <summary>
        /// True when at least one listed template has a non-empty FileTypeName; recomputed after
        /// every load.
        /// </summary>
        private bool _IsShowBusinessType;
        private bool _IsShowImportUserTemplateMenu;
        private bool _IsShowExportUserTemplateMenu;
        /// <summary>
        /// Recomputed from global settings each time the import menu flag is set, rather than bound
        /// directly to those settings.
        /// </summary>
        private bool _IsShowUncertainty;
        private bool _IsShowVideoButton;
        private bool _IsShowTemplateLibraryButton;
        #endregion

        #region Command

        public IDelegateCommand RefreshUserTemplateListCommand { get; private set; }
        public IDelegateCommand ShowImportMenuCommand { get; private set; }
        public IDelegateCommand ImportUserTemplateCommand { get; private set; }
        public IDelegateCommand ImportCertificateBodyTemplateCommand { get; private set; }
        public IDelegateCommand ImportCertificateCoverTemplateCommand { get; private set; }
        public IDelegateCommand ImportCertificateReportTemplateCommand { get; private set; }
        public IDelegateCommand ImportBarcodeTemplateCommand { get; private set; }
        public IDelegateCommand ImportUncertaintyTemplateCommand { get; private set; }
        public IDelegateCommand ShowExportMenuCommand { get; private set; }
        public IDelegateCommand ExportSelectedTemplateCommand { get; private set; }
        public IDelegateCommand ExportAllTemplateCommand { get; private set; }
        public IDelegateCommand ExportSystemTemplateCommand { get; private set; }
        public IDelegateCommand DeleteSelectedTemplateCommand { get; private set; }
        public IDelegateCommand ManageTagsCommand { get; set; }
        public IDelegateCommand OpenTemplatesModifyHelperFileCommand { get; set; }

        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }
        public IDelegateCommand CustomTemplateSelectionChangedCommand { get; private set; }

        public IDelegateCommand SelecteRootTreeNodeCommand { get; private set; }
        public IDelegateCommand SetAsDefaultCommand { get; private set; }

        public IDelegateCommand TemplateSettingsCommand { get; private set; }
        public IDelegateCommand DownloadVideoCommand { get; private set; }
        public IDelegateCommand DownloadTemplateCommand { get; private set; }
        public IDelegateCommand SetEnableCommand { get; private set; }
        #endregion

        #region Property

        /// <summary>
        /// Assigned at the end of the constructor, so it always refers to the most recently
        /// constructed instance, with its commands and tree already set.
        /// </summary>
        public static CustomTemplateViewModel Instance { get; private set; }

        public ObservableCollection<TemplateTypeTreeviewNode> UserTemplateTypeNodeList
        {
            get { return _UserTemplateTypeNodeList; }
            set { SetPropertyValue(ref _UserTemplateTypeNodeList, value, () => UserTemplateTypeNodeList); }
        }

        public TemplateTypeTreeviewNode SelectedUserTemplateTypeNode
        {
            get { return _SelectedUserTemplateTypeNode; }
            set
            {
                // A reload starts only when SetPropertyValue reports true and the new node is not
                // null, so clearing the selection leaves the current grid contents in place.
                if (SetPropertyValue(ref _SelectedUserTemplateTypeNode, value, () => SelectedUserTemplateTypeNode))
                {
                    if (SelectedUserTemplateTypeNode != null) RefreshUserTemplateList();
                }
            }
        }

        public ObservableCollection<DocumentDataView> UserTemplateList
        {
            get { return _UserTemplateList; }
            set { SetPropertyValue(ref _UserTemplateList, value, () => UserTemplateList); }
        }
        public ObservableCollection<DocumentDataView> SelectedUserTemplates
        {
            get { return _SelectedUserTemplates; }
            set { SetPropertyValue(ref _SelectedUserTemplates, value, () => SelectedUserTemplates); }
        }
        public DocumentDataView SelectedUserTemplate
        {
            get { return _SelectedUserTemplate; }
            set { SetPropertyValue(ref _SelectedUserTemplate, value, () => SelectedUserTemplate); }
        }
        public bool IsShowBusinessType
        {
            get { return _IsShowBusinessType; }
            set { SetPropertyValue(ref _IsShowBusinessType, value, () => IsShowBusinessType); }
        }
        public bool IsShowImportUserTemplateMenu
        {
            get { return _IsShowImportUserTemplateMenu; }
            set
            {
                SetPropertyValue(ref _IsShowImportUserTemplateMenu, value, () => IsShowImportUserTemplateMenu);
                // Runs on every set, true or false. It shows the uncertainty import item only when
                // the new uncertainty system is enabled and the trial level equals 1, which is the
                // same test GetUserTemplateTypeNodeList applies to the tree.
                IsShowUncertainty = GlobalParam.Instance.IsEnableNewUncertaintySystem && GlobalParam.GetTrialUncertaintyLevel() == 1;
            }
        }

        /// <summary>
        /// Constant true, so the cover-template import item is always visible.
        /// </summary>
        public bool IsShowImportCertificateCoverMenuItem
        {
            get { return true; }
        }

        public bool IsShowExportUserTemplateMenu
        {
            get { return _IsShowExportUserTemplateMenu; }
            set { SetPropertyValue(ref _IsShowExportUserTemplateMenu, value, () => IsShowExportUserTemplateMenu); }
        }

        /// <summary>
        /// Shared can-execute for export-selected, delete and enable/disable; false when the
        /// selection collection is null or empty.
        /// </summary>
        public bool CanExportSelectedTemplate
        {
            get { return SelectedUserTemplates != null && SelectedUserTemplates.Count > 0; }
        }

        public bool IsShowUncertainty
        {
            get { return _IsShowUncertainty; }
            set { SetPropertyValue(ref _IsShowUncertainty, value, () => IsShowUncertainty); }
        }

        public bool IsShowVideoButton
        {
            get { return _IsShowVideoButton; }
            set { SetPropertyValue(ref _IsShowVideoButton, value, () => IsShowVideoButton); }
        }

        public bool IsShowTemplateLibraryButton
        {
            get { return _IsShowTemplateLibraryButton; }
            set { SetPropertyValue(ref _IsShowTemplateLibraryButton, value, () => IsShowTemplateLibraryButton); }
        }
        #endregion

        public CustomTemplateViewModel()
        {
            RefreshUserTemplateListCommand = new DelegateCommand(RefreshUserTemplateList);
            ShowImportMenuCommand = new DelegateCommand(ShowImportMenu);
            ImportUserTemplateCommand = new DelegateCommand(ImportUserTemplate);
            ImportCertificateBodyTemplateCommand = new DelegateCommand(ImportCertificateBodyTemplate);
            ImportCertificateCoverTemplateCommand = new DelegateCommand(ImportCertificateCoverTemplate);
            ImportCertificateReportTemplateCommand = new DelegateCommand(ImportCertificateReportTemplate);
            ImportBarcodeTemplateCommand = new DelegateCommand(ImportBarcodeTemplate);
            ImportUncertaintyTemplateCommand = new DelegateCommand(ImportUncertaintyTemplate);
            ShowExportMenuCommand = new DelegateCommand(ShowExportMenu);
            // The predicate is re-evaluated by the command infrastructure, so these commands grey
            // out while nothing is selected in the grid.
            ExportSelectedTemplateCommand = new DelegateCommand(ExportSelectedTemplate, () => CanExportSelectedTemplate);
            ExportAllTemplateCommand = new DelegateCommand(ExportAllTemplate);
            ExportSystemTemplateCommand = new DelegateCommand(ExportSystemTemplate);
            DeleteSelectedTemplateCommand = new DelegateCommand(DeleteSelectedTemplate, () => CanExportSelectedTemplate);
            ManageTagsCommand = new DelegateCommand(ManageTags);
            OpenTemplatesModifyHelperFileCommand = new DelegateCommand(OpenTemplatesModifyHelperFile);

            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            CustomTemplateSelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(CustomTemplateSelectionChanged);

            SelecteRootTreeNodeCommand = new DelegateCommand(SelecteRootTreeNode);
            SetAsDefaultCommand = new DelegateCommand(SetAsDefault);

            TemplateSettingsCommand = new DelegateCommand(TemplateSettings);

            // The tree must exist before the next line, because setting the selected node starts a
            // search against it.
            UserTemplateTypeNodeList = GetUserTemplateTypeNodeList();

            // Goes through the property setter, so a non-null result starts the first background
            // load immediately.
            SelectedUserTemplateTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandTreeViewNode(UserTemplateTypeNodeList);

            DownloadVideoCommand = new DelegateCommand(DownloadVideo);
            DownloadTemplateCommand = new DelegateCommand(DownloadTemplate);

            SetEnableCommand = new DelegateCommand(SetEnableTemplates, () => CanExportSelectedTemplate);

            // The chained assignment gives both flags the result of one company comparison. The
            // next line additionally hides the video button for customized builds. For example, a
            // matching company on a customized build shows the library button but not the video
            // button.
            IsShowVideoButton = IsShowTemplateLibraryButton = ACalProductInfo.Company == CompanyName.ConST;
            IsShowVideoButton = IsShowVideoButton && !GlobalParam.IsCustomizedVersion;

            // Set last so that code reaching the instance sees all commands and the tree already
            // initialised.
            Instance = this;
        }

        /// <summary>
        /// Offers a save dialog that opens on the desktop with a localized default name plus
        /// ".zip". On OK it copies the bundled Samples.zip from the template files folder to the
        /// chosen path.
        /// </summary>
        private void DownloadTemplate()
        {
            var dlg = new SaveFileDialog();
            dlg.FileName = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_TEMPLATESETTING_TEMPLATELIBRARY") + ".zip";
            dlg.Filter = "*.zip|*.zip";
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The true argument lets the copy replace a file that already exists at the
                    // chosen path.
                    File.Copy(Path.Combine(Cal2FileSystem.Instance.TemplateFilesPath, "Samples.zip"), dlg.FileName, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Hands a fixed web address to the shell, which opens it in the default handler.
        /// </summary>
        private void DownloadVideo()
        {
            Process.Start("https://www.vendor.example/downloads/course/");
        }

        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // The "as" cast yields null when the new tree item is not a TemplateTypeTreeviewNode.
            // The setter then stores null and skips the reload.
            SelectedUserTemplateTypeNode = e.NewValue as TemplateTypeTreeviewNode;
        }

        private void SelecteRootTreeNode()
        {
            // Re-runs the same select-and-expand helper as the constructor, returning the view to
            // its starting node and reloading through the setter.
            SelectedUserTemplateTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandTreeViewNode(UserTemplateTypeNodeList);
        }

        /// <summary>
        /// Returns at once; the list is replaced later, when the background work in Search
        /// completes.
        /// </summary>
        public void RefreshUserTemplateList()
        {
            Search();
        }

        public void Search()
        {
            // The query runs off the UI thread. Every assignment to bound collections and flags is
            // pushed back to the UI thread through DispatcherInvoke.
            System.Threading.Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // The busy flag stays on for the whole load; the finally block clears it even
                    // when the query throws.
                    IsWaittingStatus = true;
                    TemplateTypeTreeviewNode selectedNode = null;
                    if (SelectedUserTemplateTypeNode != null) selectedNode = SelectedUserTemplateTypeNode;

                    // Reads the selected node at the moment the worker runs, so a node change made
                    // while the thread starts is picked up.
                    ObservableCollection<DocumentDataView> selectedTemplateFileList = TemplateTypeHelper.GetTemplateFilesUnderTreeviewNode(SelectedUserTemplateTypeNode);

                    // Applies the results on the UI thread because these properties are bound to
                    // controls.
                    DispatcherInvoke(delegate
                    {
                        if (selectedTemplateFileList != null && selectedTemplateFileList.Count > 0)
                        {
                            // The collection returned by the sequencing service replaces the
                            // queried one and becomes the displayed order.
                            selectedTemplateFileList = SequencingService.SetCollectionSequence(selectedTemplateFileList);

                            // Keeps the focused template across a reload by matching FileID. If
                            // that ID is absent from the new list, FirstOrDefault gives null. The
                            // multi-selection collapses to a single entry holding that result.
                            if (SelectedUserTemplate != null)
                            {
                                DocumentDataView selectedHeaderViewItem = selectedTemplateFileList.FirstOrDefault(t => t.FileID == SelectedUserTemplate.FileID);
                                SelectedUserTemplate = selectedHeaderViewItem;
                                SelectedUserTemplates = new ObservableCollection<DocumentDataView>() { SelectedUserTemplate };
                            }
                            UserTemplateList = selectedTemplateFileList;
                            // Example: three templates that all have empty FileTypeName hide the
                            // business-type column; if even one has a value, the column is shown.
                            if (UserTemplateList.All(t => string.IsNullOrEmpty(t.FileTypeName))) IsShowBusinessType = false;
                            else IsShowBusinessType = true;
                        }
                        else
                        {
                            // A null or empty result clears the grid, both selections and the
                            // business-type column together.
                            UserTemplateList = null;
                            SelectedUserTemplate = null;
                            SelectedUserTemplates = null;
                            IsShowBusinessType = false;
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Errors from the worker are reported on the UI thread, so the exception
                    // handler can show UI.
                    DispatcherInvoke(delegate
                    {
                        ExceptionHelper.HandleException(ex);
                    });
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            }));

            // Copies the UI culture to the worker so that any localized text it produces matches
            // the interface language.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            // A background thread does not keep the process alive if the application exits while a
            // load is running.
            thread.IsBackground = true;
            thread.Start();
        }

        public void ShowImportMenu()
        {
            // Setting the flag also recomputes uncertainty visibility through the property setter.
            IsShowImportUserTemplateMenu = true;
        }

        /// <summary>
        /// Reloads only on an explicit true result; a null result (dialog closed) or false leaves
        /// the list untouched.
        /// </summary>
        public void ImportUserTemplate()
        {
            EditUserTemplateInfoViewModel viewModel = new EditUserTemplateInfoViewModel();
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2ModuleEditUserTemplateInfoView", viewModel);
            if (!dialogResult.HasValue || !dialogResult.Value) return;
            RefreshUserTemplateList();
        }
        /// <summary>
        /// The dialog receives the tree so the user can pick target types. On OK the successful
        /// files are written to the system log under the action's resource key. The summary then
        /// shows the successes only, since no failure list is passed, and the grid is reloaded.
        /// </summary>
        public void ImportCertificateBodyTemplate()
        {
            ImportCertificateBodyTemplateViewModel viewModel = new ImportCertificateBodyTemplateViewModel();
            viewModel.Initialize(UserTemplateTypeNodeList);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2ModuleImportCertificateBodyTemplateView", viewModel);
            if (!dialogResult.HasValue || !dialogResult.Value) return;
            TemplateTypeHelper.AddSystemLog(viewModel.ImportSuccessfulFiles, "LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_IMPORTCERTIFICATEBODYTEMPLATE");
            ShowImportResultDialog(viewModel.ImportSuccessfulFiles, null);
            RefreshUserTemplateList();
        }
        /// <summary>
        /// Same flow as the body-template import, with the cover view and log key.
        /// </summary>
        public void ImportCertificateCoverTemplate()
        {
            ImportCertificateCoverTemplateViewModel viewModel = new ImportCertificateCoverTemplateViewModel();
            viewModel.Initialize(UserTemplateTypeNodeList);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2ModuleImportCertificateCoverTemplateView", viewModel);
            if (!dialogResult.HasValue || !dialogResult.Value) return;
            TemplateTypeHelper.AddSystemLog(viewModel.ImportSuccessfulFiles, "LANG_MODULE_USERTEMPLATECENTER_TOOLBAR_CERTIFICATECOVER");
            ShowImportResultDialog(viewModel.ImportSuccessfulFiles, null);
            RefreshUserTemplateList();
        }
        /// <summary>
        /// Same flow as the body-template import, with the report view and log key.
        /// </summary>
        public void ImportCertificateReportTemplate()
        {
            ImportCertificateReportTemplateViewModel viewModel = new ImportCertificateReportTemplateViewModel();
            viewModel.Initialize(UserTemplateTypeNodeList);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2ModuleImportCertificateReportTemplateView", viewModel);
            if (!dialogResult.HasValue || !dialogResult.Value) return;
            TemplateTypeHelper.AddSystemLog(viewModel.ImportSuccessfulFiles, "LANG_MODULE_USERTEMPLATECENTER_TOOLBAR_CERTIFICATEREPORT");
            ShowImportResultDialog(viewModel.ImportSuccessfulFiles, null);
            RefreshUserTemplateList();
        }
        /// <summary>
        /// Same flow as the body-template import, with the barcode view and log key.
        /// </summary>
        public void ImportBarcodeTemplate()
        {
            ImportBarcodeTemplateViewModel viewModel = new ImportBarcodeTemplateViewModel();
            viewModel.Initialize(UserTemplateTypeNodeList);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2ModuleImportBarcodeTemplateView", viewModel);
            if (!dialogResult.HasValue || !dialogResult.Value) return;
            TemplateTypeHelper.AddSystemLog(viewModel.ImportSuccessfulFiles, "LANG_MODULE_USERTEMPLATECENTER_TOOLBAR_BARCODE");
            ShowImportResultDialog(viewModel.ImportSuccessfulFiles, null);
            RefreshUserTemplateList();
        }

        /// <summary>
        /// Same flow as the body-template import, with the uncertainty view and log key.
        /// </summary>
        public void ImportUncertaintyTemplate()
        {
            ImportUncertaintyTemplateViewModel viewModel = new ImportUncertaintyTemplateViewModel();
            viewModel.Initialize(UserTemplateTypeNodeList);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2ModuleImportUncertaintyTemplateView", viewModel);
            if (!dialogResult.HasValue || !dialogResult.Value) return;
            TemplateTypeHelper.AddSystemLog(viewModel.ImportSuccessfulFiles, "LANG_UUT_UNCERTAINTY");
            ShowImportResultDialog(viewModel.ImportSuccessfulFiles, null);
            RefreshUserTemplateList();
        }
        public void ShowExportMenu()
        {
            IsShowExportUserTemplateMenu = true;
        }

        /// <summary>
        /// Exports only the rows currently selected in the grid.
        /// </summary>
        private void ExportSelectedTemplate()
        {
            WriteTemplateFileToSelectedPath(SelectedUserTemplates);
        }

        /// <summary>
        /// Exports every template currently loaded for the selected node, regardless of grid
        /// selection.
        /// </summary>
        private void ExportAllTemplate()
        {
            WriteTemplateFileToSelectedPath(UserTemplateList);
        }

        /// <summary>
        /// Exports the system templates for the selected tree node into a folder the user chooses,
        /// logs the action and then opens that folder in the shell.
        /// </summary>
        private void ExportSystemTemplate()
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.ShowNewFolderButton = true;
            folderDialog.Description = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_GUIDE_EXPORTSYSTEMTEMPLATE");

            DialogResult rs = folderDialog.ShowDialog();
            // Only Cancel aborts; any other dialog result continues with the selected path.
            if (rs == DialogResult.Cancel)
                return;
            TemplateTypeHelper.ExportSystemTemplateFiles(SelectedUserTemplateTypeNode, folderDialog.SelectedPath);
            // The log entry carries an empty list because this action involves no user-template
            // records.
            TemplateTypeHelper.AddSystemLog(new List<DocumentDataView>(), "LANG_MODULE_USERTEMPLATECENTER_GUIDE_EXPORTSYSTEMTEMPLATE");
            Process.Start(folderDialog.SelectedPath);
        }
        /// <summary>
        /// Asks for confirmation first; a "No" answer returns before anything is touched.
        /// </summary>
        private void DeleteSelectedTemplate()
        {
            try
            {
                bool IsDel = ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MOUDLE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes;
                if (!IsDel) return;
                if (SelectedUserTemplates != null && SelectedUserTemplates.Count > 0)
                {
                    // Logging, clearing and reloading happen only when the data layer reports
                    // success. The log call comes before Clear, because Clear empties the same
                    // collection the log reads.
                    if (DocumentDataDAO.DeleteDocumentData(SelectedUserTemplates))
                    {
                        TemplateTypeHelper.AddSystemLog(SelectedUserTemplates, "LANG_MODULE_CERTIFICATE_DELETETEMPLATE");
                        // Emptying the selection makes CanExportSelectedTemplate false, which
                        // disables export, delete and enable until the user selects again.
                        SelectedUserTemplates.Clear();
                        SelectedUserTemplate = null;
                        RefreshUserTemplateList();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Makes the focused template the default among its group, which is the loaded templates
        /// sharing its FileType, OwnerID, Encoding and all three tags. Example: with A, B and C in
        /// one group and B focused, B becomes default and A and C are cleared. Only templates in
        /// the current list are considered.
        /// </summary>
        private void SetAsDefault()
        {
            if (SelectedUserTemplate == null || UserTemplateList == null) return;
            List<DocumentDataView> sameDocDatas = UserTemplateList.Where(t => t.FileType == SelectedUserTemplate.FileType &&
                t.OwnerID == SelectedUserTemplate.OwnerID &&
                t.Encoding == SelectedUserTemplate.Encoding &&
                t.Tag == SelectedUserTemplate.Tag &&
                t.Tag2 == SelectedUserTemplate.Tag2 &&
                t.Tag3 == SelectedUserTemplate.Tag3).ToList();
            // A group can be empty when the focused template is no longer in the reloaded list; in
            // that case nothing is written.
            if (SelectedUserTemplate != null && sameDocDatas != null && sameDocDatas.Count() >= 1)
            {
                foreach (var item in sameDocDatas)
                {
                    // Relies on DocumentDataView's Equals to pick out the focused item within the
                    // group.
                    if (item.Equals(SelectedUserTemplate))
                    {
                        item.IsDefault = true;
                    }
                    else
                    {
                        item.IsDefault = false;
                    }
                }
                // Persists the whole group at once, so the cleared flags are stored alongside the
                // new default.
                TemplateTypeHelper.UpdateDefaultTemplate(sameDocDatas);
                TemplateTypeHelper.AddSystemLog(sameDocDatas, "LANG_USER_LOGIN_DBCONFIG_ISDFAULT");
            }
        }
        private void SetEnableTemplates()
        {
            // Three-button prompt: Enable maps to Yes, Disable to No, and Cancel to Cancel.
            MessageBoxResult result = ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TOOLBAR_TEMPLATESETTINGS"),
                LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TEMPLATESETTINGS_ENABLE_MSG"),
                new List<ACalMessageBoxButton>()
                {
                    new ACalMessageBoxButton() {Content = LanguageHelper.Instance.GetString("LANG_COMMON_ENABLE"), ClickResult = MessageBoxResult.Yes, IsDefault = true,Visibility = Visibility.Visible },
                    new ACalMessageBoxButton() {Content = LanguageHelper.Instance.GetString("LANG_COMMON_DISABLE"), ClickResult = MessageBoxResult.No, IsDefault = false,Visibility = Visibility.Visible },
                    new ACalMessageBoxButton() {Content = LanguageHelper.Instance.GetString("LANG_BUTTON_CANCEL"), ClickResult = MessageBoxResult.Cancel, IsDefault = false,Visibility = Visibility.Visible },
                }
                );
            // Cancel, or closing the prompt another way, changes nothing.
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.No)
            {
                // The change is stored first; the in-memory IsEnable flags change only after the
                // data layer reports success.
                if (DocumentDataDAO.UpdateEnableStatus(SelectedUserTemplates, result == MessageBoxResult.Yes))
                {
                    TemplateTypeHelper.AddSystemLog(SelectedUserTemplates, result == MessageBoxResult.Yes ? "LANG_COMMON_ENABLED" : "LANG_COMMON_DISABLE");
                    // All is used only to visit each item; the lambda always returns true, so no
                    // item is skipped.
                    SelectedUserTemplates.All(t =>
                    {
                        t.IsEnable = result == MessageBoxResult.Yes;
                        return true;
                    });
                    // Only disabling reloads the list; enabling just updates the flags on the rows
                    // already shown.
                    if (result == MessageBoxResult.No)
                    {
                        RefreshUserTemplateList();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the tag manager and reloads the list only when it returns true.
        /// </summary>
        private void ManageTags()
        {
            TemplateTagManagementViewModel viewModel = new TemplateTagManagementViewModel();
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2ModuleTemplateTagManagementView", viewModel);
            if (!dialogResult.HasValue || !dialogResult.Value) return;
            RefreshUserTemplateList();
        }

        /// <summary>
        /// Logs the settings change against the current selection on OK; the list is not reloaded.
        /// </summary>
        private void TemplateSettings()
        {
            TemplateSettingsViewModel viewModel = new TemplateSettingsViewModel();
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UserTemplateCenter_TemplateSettingsView", viewModel);
            if (dialogResult != null && dialogResult.Value)
            {
                TemplateTypeHelper.AddSystemLog(SelectedUserTemplates, "LANG_BUTTON_SETTINGS");
            }
        }

        private void OpenTemplatesModifyHelperFile()
        {
            OpenCustomTemplateHelpFileHelper.OpenCustomTemplateHelpFile();
        }

        /// <summary>
        /// The static uncertainty flag is set on the tree loader before loading, so the tree is
        /// built with the current setting. The single root is then wrapped in a collection for tree
        /// binding.
        /// </summary>
        public ObservableCollection<TemplateTypeTreeviewNode> GetUserTemplateTypeNodeList()
        {
            ObservableCollection<TemplateTypeTreeviewNode> rootNodeList = new ObservableCollection<TemplateTypeTreeviewNode>();
            TemplateTypeManager.IsShowUncertainty = GlobalParam.Instance.IsEnableNewUncertaintySystem && GlobalParam.GetTrialUncertaintyLevel() == 1;
            TemplateTypeTreeviewNode rootNode = TemplateTypeManager.LoadUserTemplateTypeTree(true);
            rootNodeList.Add(rootNode);
            return rootNodeList;
        }

        private void CustomTemplateSelectionChanged(SelectionChangedEventArgs e)
        {
            // A new collection is created each time, so the setter raises a change even when the
            // selected count is unchanged.
            SelectedUserTemplates = new ObservableCollection<DocumentDataView>();
            // Reads the selection from the event source, which is expected to be a DataGrid,
            // rather than from the event's added and removed items. The collection therefore
            // always matches the grid's full selection.
            for (int i = 0; i < (e.Source as System.Windows.Controls.DataGrid).SelectedItems.Count; i++)
            {
                DocumentDataView d = (DocumentDataView)(e.Source as System.Windows.Controls.DataGrid).SelectedItems[i];
                SelectedUserTemplates.Add(d);
            }
        }
        #region Helper Method

        /// <summary>
        /// Shared by export-selected and export-all. It asks for a folder, exports the given
        /// templates in the context of the selected tree node, logs the export and opens the
        /// folder. Any exception is routed to the common handler.
        /// </summary>
        private void WriteTemplateFileToSelectedPath(ObservableCollection<DocumentDataView> templateFiles)
        {
            try
            {
                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                folderDialog.ShowNewFolderButton = true;
                folderDialog.Description = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_GUIDE_EXPORTUSERTEMPLATE");

                DialogResult rs = folderDialog.ShowDialog();
                // Only Cancel aborts; any other result exports to the chosen folder.
                if (rs == DialogResult.Cancel)
                    return;
                TemplateTypeHelper.ExportUserTemplateFiles(SelectedUserTemplateTypeNode, templateFiles, folderDialog.SelectedPath);
                TemplateTypeHelper.AddSystemLog(templateFiles, "LANG_MODULE_CERTIFICATE_EXPORTTEMPLATE");
                Process.Start(folderDialog.SelectedPath);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Builds one message: a header line, then a localized count line followed by one file name
        /// per line for the successes. It does the same for the failures. A null or empty list adds
        /// nothing. Example: successes a and b with failures null give the header, a count line
        /// formatted with 2, then "a" and "b".
        /// </summary>
        private void ShowImportResultDialog(List<DocumentData> importSuccessfulFiles, List<DocumentData> importFaildFiles)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_IMPORTCOMPLETE"));

            if (importSuccessfulFiles != null && importSuccessfulFiles.Count > 0)
            {
                // The count is passed as the only argument to the localized format string.
                string message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_SUCCESSCOUNT"), importSuccessfulFiles.Count);
                sb.AppendLine(message);
                foreach (var item in importSuccessfulFiles)
                {
                    sb.AppendLine(item.FileName);
                }
            }

            if (importFaildFiles != null && importFaildFiles.Count > 0)
            {
                string message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_IMPORTUSERTEMPLATE_FAILCOUNT"), importFaildFiles.Count);
                sb.AppendLine(message);
                foreach (var item in importFaildFiles)
                {
                    sb.AppendLine(item.FileName);
                }
            }

            string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");

            // Shown as an information box under the generic information title.
            ACalMessageBox.ShowInfo(title, sb.ToString());
        }

        #endregion

    }
}
