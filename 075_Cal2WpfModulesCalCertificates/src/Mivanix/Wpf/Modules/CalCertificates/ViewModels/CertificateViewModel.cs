/*
 * Runs the certificate browsing module. A tree of instrument classifications and types sets the
 * scope, a search flyout narrows it, and a background thread loads a paged list of certificate
 * rows through CertificateDataViewDAO. Grid selection is copied into SelectedCertList, which most
 * list commands read (preview, print, export, delete, backup, batch audit, label printing and
 * database archiving). SelectedCertificateDataView, the focused row, drives the single-row
 * commands and the CanDelete guards. Setting SelectedUUTTypeNode calls Refresh, which starts a
 * search and recomputes whether brief-report export applies. SetAuthoritys turns permission keys
 * and product flags into the IsShow* visibility properties.
 */
using System;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Core;
using System.Windows.Input;
using Cal2.DomainModel;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.DataAccess;
using System.Windows.Controls;
using Cal2.Wpf.Business.DataSync;
using Cal2.Windows;
using Cal2.DomainModel.Calibration;
using System.Linq.Expressions;
using System.IO;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.MetrologyBase.BarcodeMaker;
using System.Data.Entity;
using FileSysHelper = Cal2.Util.FileSysHelper;
using MakerType = Cal2.MetrologyBase.BarcodeMaker.MakerType;

namespace Cal2.Wpf.Modules.CalCertificates.ViewModels
{
    /// <summary>
    /// The attribute exports this view model under the key Cal2ModuleCertificates. It derives from
    /// ModuleViewModel, which supplies App, ModuleInfo, MyViewWindow and the dispatcher helpers
    /// used throughout.
    /// </summary>
    [ExportViewModel("Cal2ModuleCertificates")]
    public class CertificateViewModel : ModuleViewModel
    {

        /// <summary>
        /// Filled by MEF composition. Field imports are set after the constructor has run, so the
        /// constructor's null assignment is replaced later. The dialog-based commands (backup,
        /// batch, remark editing, attachments, batch audit, database merge) all call through this
        /// field, so none of them may run before composition has finished.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer;
        /// <summary>
        /// Holds the instance helper for exporting and printing generated certificates. Downloading
        /// backup files and writing per-row system logs go through static members of
        /// CertificateFileHelper instead.
        /// </summary>
        private CertificateFileHelper certHelper;
        private CertificatePreviewHelper cpHelper;

        #region 命令
        /// <summary>
        /// Commands bound by the view. A command built with the parameterless CanDelete is enabled
        /// only while a row is focused, that is, while SelectedCertificateDataView is not null. A
        /// command built with the generic CanDelete overload checks only the row passed as its
        /// command parameter.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand DoubleClickCommand { get; private set; }
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand BatchCommand { get; private set; }
        public IDelegateCommand EditRemarkCommand { get; private set; }
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public IDelegateCommand BatchAuditCommand { get; private set; }
        public IDelegateCommand PrintLabelCommand { get; private set; }
        public IDelegateCommand OpenAttachmentWindowCommand { get; private set; }
        public IDelegateCommand BackupCommand { get; private set; }
        public IDelegateCommand BackupCertificateCommand { get; private set; }
        public IDelegateCommand BackupRecordCommand { get; private set; }
        public IDelegateCommand BackupPreviewCertificateCommand { get; private set; }
        public IDelegateCommand BackupPreviewRecordCommand { get; private set; }
        public IDelegateCommand BackupPrintCertificateCommand { get; private set; }
        public IDelegateCommand BackupPrintRecordCommand { get; private set; }
        public IDelegateCommand BackupExportCertificateCommand { get; private set; }
        public IDelegateCommand BackupExportRecordCommand { get; private set; }
        public IDelegateCommand AuditCommand { get; private set; }
        public DelegateCommand PassAuditCommand { get; private set; }
        public DelegateCommand NopassAuditCommand { get; private set; }
        public IDelegateCommand PreviewCommand { get; private set; }
        public IDelegateCommand PrintCommand { get; private set; }
        public IDelegateCommand ExportCommand { get; private set; }
        public IDelegateCommand ExportReportCommand { get; private set; }
        public IDelegateCommand ExportCertificateCommand { get; private set; }
        public IDelegateCommand PrintCertificateCommand { get; private set; }
        public IDelegateCommand PreviewCertificateCommand { get; private set; }
        public IDelegateCommand ExportRecordCommand { get; private set; }
        public IDelegateCommand PrintRecordCommand { get; private set; }
        public IDelegateCommand PreviewRecordCommand { get; private set; }
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }
        public IDelegateCommand HandleMessageCommand { get; private set; }
        public IDelegateCommand InitializeUUTNamesCommand { get; private set; }
        public IDelegateCommand InitializeCustomersCommand { get; private set; }
        public IDelegateCommand InitializeModelsCommand { get; private set; }
        public IDelegateCommand InitializeVerifiersCommand { get; private set; }
        public IDelegateCommand InitializeOperatorsCommand { get; private set; }
        public IDelegateCommand OpenSelectSearchUUTTypeCommand { get; private set; }
        public IDelegateCommand SelectSearchUUTTypeChangedCommand { get; private set; }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CertificateViewModel()
        {
            // The import is set to null here and filled by composition after construction, so no
            // code in this constructor may use it.
            _uiVisualizer = null;
            certHelper = new CertificateFileHelper();
            cpHelper = new CertificatePreviewHelper();
            // Created once and never replaced by this class. SelectionChanged clears and refills
            // this same instance, and the commands and the system log read it.
            _SelectedCertList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CertificateDataView>();

            // Placeholder values. Reset, called at the end of the constructor, overwrites them
            // with a window covering the last 30 days.
            _DatePickerLow = DateTime.Now;
            _DatePickerTop = DateTime.Now;
            _IsEnablePreview = true; // 初始化时预览按钮为启用状态
            _IsOpenDatabaseMenu = false;

            // 设置常规命令
            this.RefreshCommand = new DelegateCommand(Refresh);
            this.SearchCommand = new DelegateCommand(Search);
            this.ResetCommand = new DelegateCommand(Reset);
            // These row-level commands receive a CertificateDataView as their parameter. The
            // generic CanDelete overload enables them whenever that parameter is not null,
            // whatever the grid focus is.
            this.ExportCertificateCommand = new DelegateCommand<CertificateDataView>(ExportCertificate, CanDelete);
            this.ExportRecordCommand = new DelegateCommand<CertificateDataView>(ExportRecord, CanDelete);
            this.PrintCertificateCommand = new DelegateCommand<CertificateDataView>(PrintCertificate, CanDelete);
            this.PrintRecordCommand = new DelegateCommand<CertificateDataView>(PrintRecord, CanDelete);
            // The lambda is evaluated each time CanExecute is queried. Label printing therefore
            // needs a maker instance that exists, reports Online, and a focused row.
            this.PrintLabelCommand = new DelegateCommand(PrintLabel, () => CanPrintQRCode);
            this.PreviewCertificateCommand = new DelegateCommand<CertificateDataView>(PreviewCertificate, CanDelete);
            this.PreviewRecordCommand = new DelegateCommand<CertificateDataView>(PreviewRecord, CanDelete);
            this.DeleteCommand = new DelegateCommand(Delete, CanDelete);
            // Enabled whenever SelectedCertList is not null, which holds from construction onward.
            // Batch itself clones the whole CertificateList, not only the selection.
            this.BatchCommand = new DelegateCommand(Batch, () => SelectedCertList != null);
            this.EditRemarkCommand = new DelegateCommand(EditRemark, CanDelete);
            // Each execution flips the flyout between open and closed.
            this.OpenSearchFlyoutCommand = new DelegateCommand(() => { OpenSearchFlyout = !OpenSearchFlyout; });
            this.SelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(SelectionChanged);
            this.PreviewCommand = new DelegateCommand(Preview, CanDelete);
            this.PrintCommand = new DelegateCommand(Print, CanDelete);
            this.ExportCommand = new DelegateCommand(Export, CanDelete);
            // Enabled only while CanExportReport holds, that is, while every selected row is
            // outside the process-instrument classification.
            this.ExportReportCommand = new DelegateCommand(ExportReport, () => CanExportReport);
            this.BatchAuditCommand = new DelegateCommand(BatchAudit, CanDelete);
            this.BackupCommand = new DelegateCommand(Backup, CanDelete);
            this.BackupCertificateCommand = new DelegateCommand(BackupCertificate, CanDelete);
            this.BackupRecordCommand = new DelegateCommand(BackupRecord, CanDelete);
            this.BackupPreviewCertificateCommand = new DelegateCommand(BackupPreviewCertificate, CanDelete);
            this.BackupPreviewRecordCommand = new DelegateCommand(BackupPreviewRecord, CanDelete);
            this.BackupPrintCertificateCommand = new DelegateCommand(BackupPrintCertificate, CanDelete);
            this.BackupPrintRecordCommand = new DelegateCommand(BackupPrintRecord, CanDelete);
            this.BackupExportCertificateCommand = new DelegateCommand(BackupExportCertificate, CanDelete);
            this.BackupExportRecordCommand = new DelegateCommand(BackupExportRecord, CanDelete);
            this.OpenAttachmentWindowCommand = new DelegateCommand(OpenAttachmentWindow, CanDelete);
            // The tree view reports the newly selected node through this command. Assigning it to
            // SelectedUUTTypeNode starts a refresh.
            this.OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnSelectedItemChanged);
            this.DoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleClick);
            this.AuditCommand = new DelegateCommand(Audit, CanDelete);
            this.PassAuditCommand = new DelegateCommand(PassAudit);
            this.NopassAuditCommand = new DelegateCommand(NoPassAudit);

            HandleMessageCommand = new DelegateCommand<MessageBase>(HandleMessage);

            #region 搜索条件下拉列表框初始化命令
            // Each search dropdown fills its source lazily when its command fires. Customers,
            // verifiers and operators are loaded only while their list is still null. UUT names
            // and models are reloaded from the database on every call.
            this.InitializeUUTNamesCommand = new DelegateCommand(InitializeUUTNames);
            this.InitializeCustomersCommand = new DelegateCommand(InitializeCustomers);
            this.InitializeModelsCommand = new DelegateCommand(InitializeModels);
            this.InitializeVerifiersCommand = new DelegateCommand(InitializeVerifiers);
            this.InitializeOperatorsCommand = new DelegateCommand(InitializeOperators);
            #endregion
            // Opens the checkbox tree of UUT types used as a multi-select search filter. The
            // second command rebuilds the type condition after the checkboxes change.
            this.OpenSelectSearchUUTTypeCommand = new DelegateCommand(OpenSelectSearchUUTType);
            this.SelectSearchUUTTypeChangedCommand = new DelegateCommand(SelectSearchUUTTypeChanged);

            // The paging control reruns the search through this command. Changing the page
            // therefore reuses the current flyout fields together with the updated PagingInfo.
            PagingRefreshCommand = SearchCommand;

            // Two separate trees are built, both limited to types the user may read.
            // UUTTypeNodeList provides the browse scope, and SearchUUTTypeNodeList, which includes
            // sub-types, feeds the checkbox filter in the flyout.
            UUTTypeNodeList = Cal2.Wpf.Business.Helper.UUTTypeTreeViewHelper.GetUUTTypeNodeList(ModuleBase.Configuration.UUTTypePermissionLevel.ReadAllowed);
            SearchUUTTypeNodeList = Cal2.Wpf.Business.Helper.UUTTypeTreeViewHelper.GetUUTTypeNodeListWithSubUUTType(ModuleBase.Configuration.UUTTypePermissionLevel.ReadAllowed, false);

            this.OpenDatabaseMenuCommand = new DelegateCommand(OpenDatabaseMenu);
            this.ExportSelectedItemsCommand = new DelegateCommand(ExportSelectedItems, CanDelete);
            this.ChooseMergeDBCommand = new DelegateCommand(ChooseMergeDB, CanDelete);
            this.ImportDBCommand = new DelegateCommand(ImportDB);

            // Order matters. InitializeSearchFlyout must fill BusinessTypeList first, because
            // Reset selects its first entry (the blank business type with TypeID -1) as the
            // default.
            InitializeSearchFlyout();
            Reset();
        }

        /// <summary>
        /// Reads the profile flag that hides instrument types. The module's pending navigation flag
        /// is consumed here: it is copied into HandlingNavigationMessage and cleared on moduleInfo,
        /// so a later Initialize does not see it again.
        /// </summary>
        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            base.Initialize(app, moduleInfo);

            this.IsHideInstrumentTypes = ModuleBase.Installer.ACalInstallerProfile.Current.IsHideDataCenterInstrumentTypes;

            this.HandlingNavigationMessage = moduleInfo.IsHandlingNavigationMessage;
            moduleInfo.IsHandlingNavigationMessage = false;
            // With no navigation message pending, the tree root is selected and fully expanded.
            // Through the SelectedUUTTypeNode setter this runs the first Refresh and search. When
            // a navigation message is being handled, the selection is left for that message to
            // set.
            if (!this.HandlingNavigationMessage)
            {
                this.SelectedUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(this.UUTTypeNodeList);
            }
        }

        /// <summary>
        /// Only opens the dropdown. The condition is rebuilt later by SelectSearchUUTTypeChanged.
        /// </summary>
        private void OpenSelectSearchUUTType() { IsOpenSearchUUTTypeNodeList = true; }
        /// <summary>
        /// Rebuilds SearchConditionWithUUTType and the summary text from the checkbox tree. A
        /// checked classification adds its ClassID and its children are not examined. Otherwise
        /// each checked type adds its UUTTypeID, and an unchecked type with checked sub-types adds
        /// those sub-type IDs. For example, unchecked type T with sub-types S1 and S2 checked gives
        /// the text "[T,S1,S2] " and two entries in UUTSubTypeIDs.
        /// </summary>
        private void SelectSearchUUTTypeChanged()
        {
            #region 已选择的特定约束条件
            // The existing condition object is reused but cleared, so IDs from an earlier
            // selection do not pile up.
            if (SearchConditionWithUUTType == null) SearchConditionWithUUTType = new SearchConditionWithUUTType();
            else SearchConditionWithUUTType.Clear();//清空上一次的选择记录
            StringBuilder stringBuilderSearchUUTTypeText = new StringBuilder();
            StringBuilder stringBuilderSubUUTType = new StringBuilder();
            foreach (var item in SearchUUTTypeNodeList)
            {
                // Only top-level nodes bound to a UUTClassification are examined. Other top-level
                // nodes contribute nothing to the text or to the condition.
                if (item.DataContext != null && item.DataContext is UUTClassification)
                {
                    //如果根节点被选中，单元分类意味着着所有下一级被选中
                    if (item.IsChecked != null && item.IsChecked.Value == true)
                    {
                        // Each chosen name is wrapped in brackets followed by a space, and these
                        // pieces are concatenated into the summary shown in the flyout.
                        stringBuilderSearchUUTTypeText.Append(String.Format("[{0}] ", item.Name));
                        SearchConditionWithUUTType.UUTClassIDs.Add((item.DataContext as UUTClassification).ClassID);
                    }
                    else
                    {
                        // Reached only when the classification itself is not checked. A null
                        // (indeterminate) IsChecked also lands here, so partially checked
                        // classifications are resolved type by type.
                        foreach (var item2 in item.Nodes)
                        {
                            //单元分类下的单元类型被选中
                            if (item2.IsChecked != null && item2.IsChecked.Value == true)
                            {
                                // A fully checked type is recorded by its own ID. Its sub-types
                                // are then not listed separately.
                                stringBuilderSearchUUTTypeText.Append(String.Format("[{0}] ", item2.Name));
                                SearchConditionWithUUTType.UUTTypeIDs.Add((item2.DataContext as ModuleBase.UUTType).UUTTypeID);
                            }
                            else
                            {
                                // Reset for each type, so sub-type names from one type are not
                                // carried into the next type's label.
                                stringBuilderSubUUTType.Clear();
                                // Any treats a null IsChecked as unchecked, so indeterminate
                                // sub-type nodes do not start the sub-type loop.
                                if (item2.Nodes != null && item2.Nodes.Count > 0 && item2.Nodes.Any(t => t.IsChecked.HasValue && t.IsChecked.Value))
                                {
                                    foreach (var item3 in item2.Nodes)
                                    {
                                        if (item3.IsChecked != null && item3.IsChecked.Value == true)
                                        {
                                            stringBuilderSubUUTType.Append(String.Format(",{0}", item3.Name));
                                            SearchConditionWithUUTType.UUTSubTypeIDs.Add((item3.DataContext as ModuleBase.UUTType).UUTTypeID);
                                        }
                                    }
                                }
                                // A type appears in the text only when at least one of its
                                // sub-types was appended. The builder then starts with a comma,
                                // which joins the sub-type list onto the type name.
                                if (!String.IsNullOrEmpty(stringBuilderSubUUTType.ToString()))
                                    stringBuilderSearchUUTTypeText.Append(String.Format("[{0}] ", item2.Name + stringBuilderSubUUTType.ToString()));
                       
                            }
                        }
                    }
                }
            }
            // Setting the text to empty fires the setter's reset branch, which reloads
            // SearchUUTTypeNodeList and clears the condition. This happens only when nothing was
            // checked, so the condition was already empty.
            if (!String.IsNullOrEmpty(stringBuilderSearchUUTTypeText.ToString()))
            {
                SearchUUTTypeNodesText = stringBuilderSearchUUTTypeText.ToString();
            }
            else SearchUUTTypeNodesText = "";
            #endregion
        }

        #region 搜索条件
        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Needs a scope node. Without one the list is cleared instead of searched. SearchCerts
            // returns as soon as its thread starts, so RefreshToolBar runs before the new rows
            // arrive and depends only on the node.
            if (SelectedUUTTypeNode != null)
            {
                SearchCerts();
            }
            else
            {
                CertificateList = null;
            }
            RefreshToolBar();
        }

        /// <summary>
        /// 单元类型选择更改时调用
        /// </summary>
        /// <param name="e"></param>
        void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // The node may be null or of any TreeViewNode subtype. RefreshToolBar sorts out root,
            // classification and type nodes.
            SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void Search()
        {
            // SearchCerts only starts a thread, so this catch covers thread creation and start-up.
            // Query failures are handled inside the thread itself.
            try
            {
                SearchCerts();
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Runs the query on a background thread so the UI stays responsive. It raises
        /// IsWaittingStatus for the duration and, after loading, restores focus to the previously
        /// focused row when possible. It also reassigns PagingRefreshCommand so the paging control
        /// keeps rerunning this search.
        /// </summary>
        public void SearchCerts()
        {
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // Set from the worker thread at the start. The finally block clears it whether
                    // the query succeeds or throws.
                    IsWaittingStatus = true;
                    // The DataID of the focused row is captured before the list is replaced, so
                    // the same row can be focused again after the reload.
                    string tempSelectedCertificateDataID = this.SelectedCertificateDataView != null ? this.SelectedCertificateDataView.DataID : "";
                    // All flyout fields are passed as they are, together with PagingInfo, the
                    // scope node and the type-filter condition. The selected indexes are positions
                    // in the lists built by InitializeSearchFlyout, where position 0 is the blank
                    // entry chosen by Reset.
                    CertificateList = CertificateDataViewDAO.GetDataByCondition(SearchConditionWithUUTType, PagingInfo, SelectedUUTTypeNode, SelectedBusinessType, UUTName, RecordNo,
                        CertNo, Customer, FactoryNo, SampleNo, CustomNo, ReserveNoOne, ReserveNoTwo, Model, Verifier, Operator, DateSelectedIndex,
                        DatePickerLow, DatePickerTop, IsCertPrintSelectedIndex, IsLabelPrintSelectedIndex, IsBackUpSelectedIndex, AuditStatusSelectedIndex,
                        ApproveStatusSelectedIndex, DUTNo);
                    // The focused row is set on the UI thread. It becomes the row with the
                    // remembered DataID if that row is still in the new page, otherwise the first
                    // row. For example, if the previously focused row moved to another page, the
                    // first row of the current page gets focus.
                    DispatcherInvoke(() =>
                        {
                            SelectedCertificateDataView = CertificateList?.FirstOrDefault(t => t.DataID == tempSelectedCertificateDataID) ?? (CertificateList.Count > 0 ? CertificateList[0] : null);
                        });
                    IsEnablePreview = SelectedCertificateDataView != null;
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            // A background thread does not keep the process alive when the application exits
            // during a long query.
            thread.IsBackground = true;
            // Copies the UI language settings to the worker thread, so resource strings looked up
            // during the query match the UI.
            Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();

            // Set again after every search, so the paging control always points back at
            // SearchCommand.
            PagingRefreshCommand = SearchCommand;
        }
        /// <summary>
        /// 是否支持导出报告（省级省电/民爆器材）
        /// </summary>
        private void RefreshToolBar()
        {
            // A root node (no parent) supports the brief report when any child classification has
            // ClassID 100 or 200.
            if (SelectedUUTTypeNode != null && SelectedUUTTypeNode.ParentNode == null)
            {
                // Cleared first, so the loop below only has to switch it on. For example, a root
                // whose children have ClassIDs 100 and 300 ends up true.
                IsSupportExportReport = false;
                if (SelectedUUTTypeNode.Nodes != null && SelectedUUTTypeNode.Nodes.Count > 0)
                {
                    foreach (var node in SelectedUUTTypeNode.Nodes)
                    {
                        var item = node.DataContext as UUTClassification;
                        if (item != null)
                        {
                            if (item.ClassID == 100 || item.ClassID == 200)
                                IsSupportExportReport = true;
                        }
                    }
                }
            }
            else if (SelectedUUTTypeNode is UUTClassificationsTreeviewNode)
            {
                var classId = ((SelectedUUTTypeNode as UUTClassificationsTreeviewNode)?.DataContext as UUTClassification).ClassID;
                IsSupportExportReport = classId == 100 || classId == 200;
            }
            else if (SelectedUUTTypeNode is UUTTypeTreeviewNode)
            {
                // A type node uses the ClassID stored on its UUTType. For example, a type whose
                // ClassID is 200 turns the report on.
                var classId = ((SelectedUUTTypeNode as UUTTypeTreeviewNode)?.DataContext as UUTType).ClassID;
                IsSupportExportReport = classId == 100 || classId == 200;
            }
            else
            {
                // Covers null and any other node type, so the report export stays hidden without a
                // recognised scope.
                IsSupportExportReport = false;
            }
        }

        /// <summary>
        /// Index 0 is a blank entry, and 1 and 2 are the localised yes and no. Only the selected
        /// index is passed to the search.
        /// </summary>
        private List<string> GetPrintCondition()
        {
            return new List<string>() { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };
        }

        /// <summary>
        /// Same three-entry layout as the print conditions: a blank entry, then yes, then no.
        /// </summary>
        private List<string> GetBackupCondition()
        {
            return new List<string>() { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };
        }

        private List<string> AddDateSearchCondition()
        {
            // Five choices. Index 0 is blank, and indexes 1 to 4 select which date field the
            // picker range applies to.
            List<string> datesList= new List<string>()
            {
                 "",LanguageHelper.Instance.GetString("LANG_DATETIME_BUILDDATE"),LanguageHelper.Instance.GetString("LANG_MODULE_UUT_VER_CALDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE"),
                 LanguageHelper.Instance.GetString("LANG_DATETIME_AUDITINGDATE")
            };
            return datesList;
        }
        /// <summary>
        /// Enables the date pickers only when a date field other than the blank first entry is
        /// chosen.
        /// </summary>
        public void SelectedIndexChange()
        {
              if (DateSelectedIndex == 0) DatePickerEnable = false;
              else  DatePickerEnable = true; 
        }

        /// <summary>
        /// 搜索对话框初始化
        /// </summary>
        public void InitializeSearchFlyout()
        {
            // Fills every flyout list in one step. A failure is passed to ExceptionHelper and the
            // lists already assigned stay in place.
            try
            {
                BusinessTypeList = BusinessType.GetAllTypes().ToList();
                // A blank business type with TypeID -1 is put first, so Reset's default of index 0
                // is this blank entry.
                BusinessTypeList.Insert(0, new BusinessType { TypeName = "", TypeID = -1 });

                DateSelectedList = AddDateSearchCondition();
                IsCertPrintList = GetPrintCondition();
                IsLabelPrintList = GetPrintCondition();
                IsBackUpList = GetBackupCondition();
                // Audit status has four entries (blank, not audited, passed, not passed). Approve
                // status has three (blank, approved, unapproved). Their indexes go to the search
                // unchanged.
                AuditStatusList = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOTAUDIT"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_PASS"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOPASS") };
                ApproveStatusList = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_APPROVEDSTATUS"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UNAPPROVEDSTATUS") };
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }
        }

        void InitializeUUTNames()
        {
            // Reloaded on every call, so names added since the last open show up.
            UUTNames = Cal2.DataAccess.DataClass.UUTDAO.GetUUTNameList().ToList();
        }
        void InitializeCustomers()
        {
            // Loaded only once per view model. Later calls keep the first result.
            if (Customers == null)
            {
                var selects = new List<SelectParameterInfo<string>>();
                // The selector counts rows whose IsDelete is false or null as live, and returns
                // distinct names in alphabetical order. GetSearchParameters runs the selectors
                // passed by ref, and the result is read back from the selector object.
                var selectCustomers = new SelectParameterInfo<string>(ctx => ctx.Customers.Where(t => t.IsDelete != true).Select(t => t.Name).Distinct().OrderBy(t => t));
                selects.Add(selectCustomers);
                SearchParameterDAO.GetSearchParameters(ref selects);

                Customers = selectCustomers.Result;
            }
        }
        void InitializeModels()
        {
            Models = Cal2.DataAccess.DataClass.UUTDAO.GetUUTModelList().ToList();
        }
        void InitializeVerifiers()
        {
            if (Verifiers == null)
            {
                // Copies the operator names into a new sorted list, so later changes to
                // UserHelper.Operators do not change this list.
                Verifiers = new List<string>(UserHelper.Operators.OrderBy(t => t));
            }
        }

        void InitializeOperators()
        {
            if (Operators == null)
            {
                // Loaded once from the distinct values of the Operator field in calibration data.
                Operators = CalibrationDataQueryHelper.Instance.GetGroupByField("Operator");
            }
        }

        /// <summary>
        /// 重置搜索条件
        /// </summary>
        public void Reset()
        {

            // Before InitializeSearchFlyout has filled the list, BusinessType.Unknow is used
            // instead of the blank first entry.
            SelectedBusinessType = BusinessTypeList != null && BusinessTypeList.Count > 0 ? BusinessTypeList[0] : BusinessType.Unknow;
            // The chained assignment clears every text field. Because SearchUUTTypeNodesText is
            // among them, its setter also reloads the type checkbox tree and clears the type
            // condition.
            CertNo = RecordNo = UUTName = Customer = ReserveNoTwo = ReserveNoOne = FactoryNo = SampleNo = DUTNo = CustomNo = Model = Verifier = Operator = SearchUUTTypeNodesText = String.Empty;
            DateSelectedIndex = 0;
            DatePickerTop = DateTime.Now;
            // The default date window is the 30 days ending now. For example, at noon the lower
            // bound is noon 30 days earlier. The pickers stay disabled until a date field is
            // chosen.
            DatePickerLow = DateTime.Now.AddDays(-30);
            DatePickerEnable = false;
            IsCertPrintSelectedIndex = IsLabelPrintSelectedIndex = IsBackUpSelectedIndex = 0;
            AuditStatusSelectedIndex = 0;
            ApproveStatusSelectedIndex = 0;
        }
        /// <summary>
        /// 删除证书
        /// </summary>
        public void Delete()
        {
            try
            {
                // Nothing happens unless the user confirms. Everything in SelectedCertList is then
                // deleted, not only the focused row.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA")) !=
                    MessageBoxResult.Yes)
                    return;
                //删除证书数据视图
                if (CertificateDataViewDAO.Delete(SelectedCertList))
                {
                    // The list is reloaded only after a successful delete and only while a scope
                    // node exists. The log below is written once the user has confirmed, whatever
                    // Delete returned.
                    if (SelectedUUTTypeNode != null)
                        SearchCerts();
                }
                AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 预览证书
        /// </summary>
        void Preview()
        {
       
            // Loads full Certificate objects for every selected row and previews them as a batch.
            // OnPreviewWindowClose reruns the search when the preview window closes, so print
            // flags changed during the preview appear in the grid.
            ObservableCollection<Certificate> cs = CertificateDAO.GetCertificateByCertificateDataViewList(SelectedCertList);
            CertificatePreviewHelper.BatchPreviewCert(cs, true, false, OnPreviewWindowClose); //预览证书
            AddSystemLog("LANG_MODULE_CERTIFICATE_PREVIEWCERTIFICATE");
        }

        /// <summary>
        /// 预览证书
        /// </summary>
        /// <param name="certDataView"></param>
        public void PreviewCertificate(CertificateDataView certDataView)
        {
            // Previews the focused row. The parameter only gates the command through the generic
            // CanDelete.
            if (SelectedCertificateDataView == null) return;
            CertificatePreviewHelper.PreviewCert(SelectedCertificateDataView, true, false);
        }

        /// <summary>
        /// 预览原始记录
        /// </summary>
        /// <param name="certDataView"></param>
        public void PreviewRecord(CertificateDataView certDataView)
        {

        }

        /// <summary>
        /// 双击预览
        /// </summary>
        /// <param name="e"></param>
        public void DoubleClick(MouseButtonEventArgs e)
        {
            // A double click on the scroll viewer or on a column header is swallowed without
            // opening a preview, so header and scrollbar clicks do not preview the focused row.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else
            {
                if (SelectedCertificateDataView == null) return;
                PreviewCertificate(SelectedCertificateDataView);
                e.Handled = true;
            }

        }

        /// <summary>
        /// 预览关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void OnPreviewWindowClose(object sender, EventArgs eventArgs)
        {
            // refresh cert data information, since we close the preview window, all certificates are not printed yet.
            SearchCerts();
        }

        /// <summary>
        /// 导出
        /// </summary>
        void Export()
        {
            // Exports the whole selection. An empty selection returns early inside the list
            // overload.
            ExportCertificate(SelectedCertList);
        }

        /// <summary>
        /// 导出报告
        /// </summary>
        void ExportReport()
        {
            // Builds the brief Excel report from the selection under the name "Certificate".
            // CanExportReport has already ruled out process-instrument rows.
            var excelHeplerBase = new ExportCalRecordReportHelper();
            excelHeplerBase.ExportCertificateBriefReport(SelectedCertList, "Certificate");
            AddSystemLog("LANG_MODULE_DATACENTER_EXPORTBRIEFREPORT");
        }

        /// <summary>
        /// 导出证书
        /// </summary>
        /// <param name="certDataView"></param>
        public void ExportCertificate(CertificateDataView certDataView)
        {
            // The single-row and list overloads both use certHelper. The list overload passes
            // ExcelOperationType.Export and returns early on a null or empty list.
            if (certDataView == null) return;
            certHelper.ExportCertificate(certDataView);
        }

        /// <summary>
        /// 导出证书
        /// </summary>
        /// <param name="certDataViewList"></param>
        public void ExportCertificate(ObservableCollection<CertificateDataView> certDataViewList)
        {
            if (certDataViewList == null) return;
            if (certDataViewList.Count <= 0) return;
            certHelper.ExportCertificate(certDataViewList, ExcelOperationType.Export);
        }

        /// <summary>
        /// 导出原始记录
        /// </summary>
        /// <param name="certDataView"></param>
        public void ExportRecord(CertificateDataView certDataView)
        {

        }

        /// <summary>
        /// 打印证书
        /// </summary>
        void Print()
        {
            // Prints every selected row. A null or empty selection does nothing.
            if (SelectedCertList == null || SelectedCertList.Count == 0) return;
            certHelper.PrintCertificate(SelectedCertList);
        }

        /// <summary>
        /// 打印证书
        /// </summary>
        /// <param name="certDataView"></param>
        public void PrintCertificate(CertificateDataView certDataView)
        {
            if (certDataView == null) return;
            certHelper.PrintCertificate(certDataView);
        }


        /// <summary>
        /// 打印证书
        /// </summary>
        /// <param name="certDataViewList"></param>
        public void PrintCertificate(ObservableCollection<CertificateDataView> certDataViewList)
        {
            if (certDataViewList == null) return;
            if (certDataViewList.Count <= 0) return;
            certHelper.PrintCertificate(certDataViewList);
        }

        /// <summary>
        /// 打印原始记录
        /// </summary>
        /// <param name="certDataView"></param>
        public void PrintRecord(CertificateDataView certDataView)
        {

        }

        /// <summary>
        /// 备份证书
        /// </summary>
        public void Backup()
        {
            // Only opens the backup menu and hides its record entries. The actual work happens in
            // the Backup* item commands.
            try
            {
                IsOpenBackupMenu = true;
                IsShowBackupRecord = false;
              
            }
            catch
            {

            }
        }

        /// <summary>
        /// 备份证书
        /// </summary>
        public void BackupCertificate()
        {
            // Uploads the selection through a progress dialog. When the dialog returns true, the
            // success and failure counts are reported. For example, with 5 selected rows and
            // BackupSuccessCount 3, the message reports 3 succeeded and 2 failed.
            BackupFileProgressViewModel importProgressViewModel = new BackupFileProgressViewModel(SelectedCertList);
            var result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupFileProgressView", importProgressViewModel);
            if (result != null && result == true)
            {
                AddSystemLog("LANG_MODULE_CERTIFICATE_BACKUPCERT");
                var successCount = importProgressViewModel.BackupSuccessCount;
                // A negative count is clamped to 0 for the message only. The refresh test below
                // still reads the raw property.
                if (successCount < 0) successCount = 0;
                //提示备份成功或者失败的条数
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                       string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BACKUP_FINISH"), successCount, SelectedCertList.Count - successCount));
                if (importProgressViewModel.BackupSuccessCount > 0) Refresh();//当存在成功备份的时候刷新界面
            }
            else
            {
                // When the dialog does not return true, the upload error is shown unless
                // BackupSuccessCount is -1.
                if (importProgressViewModel.BackupSuccessCount != -1)
                    ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
            }
        }

        /// <summary>
        /// Works on the focused row. Rows without a stored backup path get a notice and nothing is
        /// downloaded. DownloadCertificateFile returns the local file path through the ref
        /// argument, and the file is previewed only when the download reports success.
        /// </summary>
        public void BackupPreviewCertificate()
        {
            try
            {
                if (string.IsNullOrEmpty(SelectedCertificateDataView.CertBackupPath))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_ISNOTBACKUPCERT");
                    return;
                }
                string backupFile = "";
                if(CertificateFileHelper.DownloadCertificateFile(SelectedCertificateDataView, ref backupFile))
                {
                    CertificatePreviewHelper.PreviewCertFile(backupFile);
                }
                AddSystemLog("LANG_MODULE_CERTIFICATE_BACKUPPREVIEWCERT");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 打印备份证书
        /// </summary>
        public void BackupPrintCertificate()
        {
            try
            {
                // If any selected row lacks a backup path, one notice is shown (the break stops
                // after the first). Such rows are then dropped later because their download fails.
                if (SelectedCertList == null || SelectedCertList.Count == 0) return;
                foreach (CertificateDataView item in SelectedCertList)
                {
                    if (string.IsNullOrEmpty(item.CertBackupPath))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_AUTOREMOVENOTBACKUPDATA");
                        break;
                    }
                }
                
                List<string> backupFileList = new List<string>();
               
                // Downloading and printing are queued on the dispatcher with BeginInvoke. The
                // system log below is therefore written before this work has run.
                DispatcherBeginInvoke(() =>
                {
                    foreach(var item in SelectedCertList)
                    {
                        string backupFile = "";
                        if (!CertificateFileHelper.DownloadCertificateFile(item, ref backupFile))
                        {
                            continue;
                        }
                        backupFileList.Add(backupFile);
                    }
                    // One print-settings dialog covers the whole batch. Without the OK flag
                    // nothing is printed, though the files have already been downloaded.
                    PdfPrintDialog printDialog = Business.Helper.PrintHelper.ShowCertificatePrintSettingsDialog();
                    if (!printDialog.PrintDialogResult.HasFlag(PrintDialogResult.OK)) return;
                    foreach(var backupFile in backupFileList)
                    {
                        Cal2.Wpf.Business.Helper.PrintHelper.PrintPDF(backupFile, printDialog);
                    }
                });
                CertificateFileHelper.AddSystemLog(SelectedCertList, "LANG_MODULE_CERTIFICATE_BACKUPPRINTCERT");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 导出备份证书
        /// </summary>
        public void BackupExportCertificate()
        {
            try
            {
                // Same notice rule as printing: one message for the first selected row without a
                // backup, and undownloadable rows are skipped.
                if (SelectedCertList == null || SelectedCertList.Count == 0) return;
                foreach (CertificateDataView item in SelectedCertList)
                {
                    if (string.IsNullOrEmpty(item.CertBackupPath))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_AUTOREMOVENOTBACKUPDATA");
                        break;
                    }
                }
                List<string> backupFileList = new List<string>();
                var fbd = new FolderBrowserDialog();
                // The target folder is chosen first. Cancelling ends the export before anything is
                // downloaded.
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.Cancel) return;
                
                // The copying is queued with BeginInvoke. The success message below is shown as
                // soon as the work is queued, and exceptions thrown while copying are raised
                // outside this try block.
                DispatcherBeginInvoke(() =>
                {
                    foreach (var item in SelectedCertList)
                    {
                        string backupFile = "";
                        if (!CertificateFileHelper.DownloadCertificateFile(item, ref backupFile))
                        {
                            continue;
                        }
                        backupFileList.Add(backupFile);
                    }
                    foreach (var backupFile in backupFileList)
                    {
                        // The downloaded file name, extension included, is reused in the chosen
                        // folder. An existing file of that name is overwritten.
                        File.Copy(backupFile, Path.Combine(fbd.SelectedPath,Path.GetFileName(backupFile)), true);//导出的证书需要显示后缀名
                    }
                });
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                            
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 备份原始记录
        /// </summary>
        public void BackupRecord()
        {
            try
            {
                // If the focused row already has a record backup, the user must confirm before
                // continuing.
                if (!string.IsNullOrEmpty(SelectedCertificateDataView.RecordBackupPath))
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BACKUPALREADYEXISTS")) != System.Windows.MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                AddSystemLog("LANG_MODULE_CERTIFICATE_UPLOADRECORD");
            }
            catch (Exception ex)
            {
                // Failures are logged and shown as the upload error message rather than being
                // passed to ExceptionHelper.
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
            }
        }

        /// <summary>
        /// 预览备份原始记录
        /// </summary>
        public void BackupPreviewRecord()
        {
            try
            {
                // Stops with a notice when the focused row has no record backup path. Only the log
                // entry is written otherwise.
                if (string.IsNullOrEmpty(SelectedCertificateDataView.RecordBackupPath))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_ISNOTBACKUPRECORD");
                    return;
                }
                AddSystemLog("LANG_MODULE_CERTIFICATE_BACKUPPREVIEWRECORD");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 打印备份原始记录
        /// </summary>
        public void BackupPrintRecord()
        {
            try
            {
                // Same check on the focused row's record backup path as the preview command.
                if (string.IsNullOrEmpty(SelectedCertificateDataView.RecordBackupPath))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_ISNOTBACKUPRECORD");
                    return;
                }
                AddSystemLog("LANG_MODULE_CERTIFICATE_BACKUPPRINTRECORD");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 导出备份原始记录
        /// </summary>
        public void BackupExportRecord()
        {
            try
            {
                if (string.IsNullOrEmpty(SelectedCertificateDataView.RecordBackupPath))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_ISNOTBACKUPRECORD");
                    return;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 批量
        /// </summary>
        void Batch()
        {
            //CertificateDataView 是引用类型，元素为引用类型，因此梳理数据时，克隆原有对象
            ObservableCollection<CertificateDataView> clonedList = new ObservableCollection<CertificateDataView>();
            // Every row of the loaded page is cloned, not only the selected ones. Edits made in
            // the batch view therefore touch copies, not the grid's rows.
            foreach (var item in CertificateList)
            {
                clonedList.Add(CloneHelper.CloneObject(item) as CertificateDataView);
            }
            // The batch view model receives this instance, so it can call back into this view
            // model.
            BatchOperationViewModel vmodel = new BatchOperationViewModel(clonedList, this);
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_CalCertificate_BatchOperationView", vmodel);
        }

        /// <summary>
        /// 编辑备注
        /// </summary>
        public void EditRemark()
        {
            // The dialog edits a copy of the focused row's remark. Only on a true result is the
            // new text written to the row, persisted with UpdateRemark and logged.
            try
            {
                AttachmentRemarkEditViewModel vmodel = new AttachmentRemarkEditViewModel(SelectedCertificateDataView.CertRemark);
                var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_Attachment_AttachmentRemarkEditView", vmodel);
                if (result != null && result == true)
                {
                    //获取并设置新备注
                    SelectedCertificateDataView.CertRemark = vmodel.Remark;
                    //修改备注
                    CertificateDataViewDAO.UpdateRemark(new List<CertificateDataView> { SelectedCertificateDataView });

                    //记录日志
                    CertificateFileHelper.AddSystemLog(SelectedCertificateDataView, "LANG_MODULE_CERTIFICATE_EDITREMARK");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        #region 预览时禁用的属性
        /// <summary>
        ///是否可以预览
        /// </summary>
        public bool IsEnablePreview
        {
            get { return _IsEnablePreview; }
            set { SetPropertyValue(ref _IsEnablePreview, value, () => IsEnablePreview); }
        }
        #endregion
        /// <summary>
        /// DataGrid选择更改时，设置预览后是否打印状态
        /// </summary>
        /// <param name="e"></param>
        void SelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Removed rows get IsSelected cleared. When rows were added, SelectedCertList is
            // rebuilt from the grid's full SelectedItems, so multi-select through Ctrl or Shift is
            // captured.
            try
            {
                if (e.RemovedItems != null)
                {
                    foreach (CertificateDataView item in e.RemovedItems)
                    {
                        item.IsSelected = false;
                    }
                }
                if (e.AddedItems != null)
                {
                    SelectedCertList.Clear();
                    foreach (CertificateDataView item in (e.Source as System.Windows.Controls.DataGrid).SelectedItems)
                    {
                        item.IsSelected = true;
                        // Each selected row's print status is reset to Pause, as stated in the
                        // summary above.
                        item.Status = Cal2.DomainModel.PrintWorkingStatus.Pause;
                        SelectedCertList.Add(item);
                    }
                }
                // Preview stays enabled while at least one row is in SelectedCertList.
                IsEnablePreview = SelectedCertList.Count > 0;
               
            }
            catch
            {

            }
        }

        #endregion

        #region 权限属性
        /// <summary>
        /// 搜索
        /// </summary>
        public bool IsShowSearch
        {
            get { return _IsShowSearch; }
            set { SetPropertyValue(ref _IsShowSearch, value, () => IsShowSearch); }
        }
        /// <summary>
        /// 删除
        /// </summary>
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, () => IsShowDelete); }
        }
        /// <summary>
        /// 预览证书
        /// </summary>
        public bool IsShowPreviewCer
        {
            get { return _IsShowPreviewCer; }
            set { SetPropertyValue(ref _IsShowPreviewCer, value, () => IsShowPreviewCer); }
        }
        /// <summary>
        /// 预览记录单
        /// </summary>
        public bool IsShowPreviewRecord
        {
            get { return _IsShowPreviewRecord; }
            set { SetPropertyValue(ref _IsShowPreviewRecord, value, () => IsShowPreviewRecord); }
        }
        /// <summary>
        /// 打印证书
        /// </summary>
        public bool IsShowPrintCer
        {
            get { return _IsShowPrintCer; }
            set { SetPropertyValue(ref _IsShowPrintCer, value, () => IsShowPrintCer); }
        }
        /// <summary>
        /// 打印记录单
        /// </summary>
        public bool IsShowPrintRecord
        {
            get { return _IsShowPrintRecord; }
            set { SetPropertyValue(ref _IsShowPrintRecord, value, () => IsShowPrintRecord); }
        }
        /// <summary>
        /// 条码打印
        /// </summary>
        public bool IsShowBarCode
        {
            get { return _IsShowBarCode; }
            set { SetPropertyValue(ref _IsShowBarCode, value, () => IsShowBarCode); }
        }

        /// <summary>
        /// 打印按钮是否出现
        /// </summary>
        public bool IsPrintBarCodeVisible
        {
            get { return _IsPrintBarCodeVisible; }
            set { SetPropertyValue(ref _IsPrintBarCodeVisible, value, () => IsPrintBarCodeVisible); }
        }
        /// <summary>
        /// 导出证书
        /// </summary>
        public bool IsShowExportCer
        {
            get { return _IsShowExportCer; }
            set { SetPropertyValue(ref _IsShowExportCer, value, () => IsShowExportCer); }
        }
        /// <summary>
        /// 导出报告
        /// </summary>
        public bool IsShowExportReport => HasAuthorityExportReport && IsSupportExportReport;
        /// <summary>
        /// 有导出报告权限
        /// </summary>
        public bool HasAuthorityExportReport
        {
            get { return _HasAuthorityExportReport; }
            set
            {
                // SetPropertyValue returns true only when the value actually changed. In that case
                // the dependent IsShowExportReport, which combines this permission with
                // IsSupportExportReport, is announced as well.
                if (SetPropertyValue(ref _HasAuthorityExportReport, value, () => HasAuthorityExportReport))
                {
                    this.RaisePropertyChanged(() => IsShowExportReport);
                }
            }
        }
        /// <summary>
        /// 是否支持导出报告（省级省电/民爆器材）
        /// </summary>
        public bool IsSupportExportReport
        {
            get { return _IsSupportExportReport; }
            set
            {
                // Same pattern: IsShowExportReport depends on this flag, so its change is
                // announced whenever this flag changes.
                if (SetPropertyValue(ref _IsSupportExportReport, value, () => IsSupportExportReport))
                {
                    this.RaisePropertyChanged(() => IsShowExportReport);
                }
            }
        }
        /// <summary>
        /// 导出原始记录
        /// </summary>
        public bool IsShowExportRecord
        {
            get { return _IsShowExportRecord; }
            set { SetPropertyValue(ref _IsShowExportRecord, value, () => IsShowExportRecord); }
        }
        /// <summary>
        /// 批量审核
        /// </summary>
        public bool IsShowBatchAudit
        {
            get { return _IsShowBatchAudit; }
            set { SetPropertyValue(ref _IsShowBatchAudit, value, () => IsShowBatchAudit); }
        }

        /// <summary>
        /// 批量
        /// </summary>
        public bool IsShowBatch
        {
            get { return _IsShowBatch; }
            set { SetPropertyValue(ref _IsShowBatch, value, () => IsShowBatch); }
        }
        /// <summary>
        /// 编辑备注
        /// </summary>
        public bool IsShowEditRemark
        {
            get { return _IsShowEditRemark; }
            set { SetPropertyValue(ref _IsShowEditRemark, value, () => IsShowEditRemark); }
        }
        /// <summary>
        /// 数据追溯
        /// </summary>
        public bool IsShowJournal
        {
            get { return _IsShowJournal; }
            set { SetPropertyValue(ref _IsShowJournal, value, () => IsShowJournal); }
        }
        /// <summary>
        /// 备份证书
        /// </summary>
        public bool IsShowBackCert
        {
            get { return _IsShowBackCert; }
            set { SetPropertyValue(ref _IsShowBackCert, value, () => IsShowBackCert); }
        }
        /// <summary>
        /// 附件
        /// </summary>
        public bool IsShowAttachment
        {
            get { return _IsShowAttachment; }
            set { SetPropertyValue(ref _IsShowAttachment, value, () => IsShowAttachment); }
        }
        /// <summary>
        /// 审核
        /// </summary>
        public bool IsShowAudit
        {
            get { return _IsShowAudit; }
            set { SetPropertyValue(ref _IsShowAudit, value, () => IsShowAudit); }
        }
        /// <summary>
        /// 业务类型
        /// </summary>
        public bool IsShowBizTypeColumn
        {
            get { return _IsShowBizTypeColumn; }
            set { SetPropertyValue(ref _IsShowBizTypeColumn, value, () => IsShowBizTypeColumn); }
        }
        /// <summary>
        /// 备份
        /// </summary>
        public bool IsShowBackupColumn
        {
            get { return _IsShowBackupColumn; }
            set { SetPropertyValue(ref _IsShowBackupColumn, value, () => IsShowBackupColumn); }
        }

        /// <summary>
        /// Maps permission keys to visibility flags. Some flags also need a product condition. The
        /// barcode button needs the barcode feature enabled. Certificate backup needs the network
        /// version or the upload plug-in setting. Attachments need the network version.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowSearch = App.HasAuthority("Auth_Module_Class_CalCertificates_Search");

            IsShowDelete = App.HasAuthority("Auth_Module_Class_CalCertificates_Delete");

            IsShowPreviewCer = App.HasAuthority("Auth_Module_Class_CalCertificates_PreviewCertificate");

            IsShowPreviewRecord = App.HasAuthority("Auth_Module_Class_CalCertificates_PreviewRecord");

            IsShowPrintCer = App.HasAuthority("Auth_Module_Class_CalCertificates_PrintCertificate");

            IsShowPrintRecord = App.HasAuthority("Auth_Module_Class_CalCertificates_PrintRecord");

            IsShowBarCode = App.HasAuthority("Auth_Module_Class_CalCertificates_BarCode") && ACalProductInfo.EnableBarcodeFunction;

            // The print-barcode button is shown only when the configured maker type is valid, and
            // then it follows IsShowBarCode. ScannerTypeSetting applies the same rule when maker
            // settings change.
            IsPrintBarCodeVisible = MakerProvider.MakerInstance.MakerType.IsValid() ? IsShowBarCode : false;
           
            // The export-certificate permission decides whether the brief-report export may be
            // shown. The scope check in RefreshToolBar supplies the other half.
            HasAuthorityExportReport = App.HasAuthority("Auth_Module_Class_CalCertificates_ExportCertificate");

            IsShowExportRecord = App.HasAuthority("Auth_Module_Class_CalCertificates_ExportRecord");

            IsShowEditRemark = App.HasAuthority("Auth_Module_Class_CalCertificates_EditRemark");

            IsShowBatch = App.HasAuthority("Auth_Module_Class_CalCertificates_BatchExport");

            IsShowJournal = App.HasAuthority("Auth_Module_Class_CalCertificates_Journal");

            IsShowBackCert = App.HasAuthority("Auth_Module_Class_CalCertificates_BackCert") && (ACalProductInfo.IsACalNetworkVersion || UserPluginProfile.EnabledUploadCertificate);

            IsShowAttachment = App.HasAuthority("Auth_Module_Class_CalCertificates_Attachment") && ACalProductInfo.IsACalNetworkVersion;

            IsShowAudit = App.HasAuthority("Auth_Module_Class_CalCertificates_Audit");

            // Batch audit needs the logged-in user to be a certificate auditor and the product's
            // CompanyName to match one specific value. The business-type column uses the same
            // company test.
            IsShowBatchAudit = UserHelper.IsLoginUserAuditCert && ACalProductInfo.Company == CompanyName.DALREREX;

            IsShowBizTypeColumn = ACalProductInfo.Company == CompanyName.DALREREX;

            IsShowBackupColumn = ACalProductInfo.IsACalNetworkVersion;
        }
        #endregion

        #region 可用性判断
        /// <summary>
        /// Despite its name, this only checks that a row is focused. It gates most commands, not
        /// just deletion.
        /// </summary>
        private bool CanDelete()
        {
            return SelectedCertificateDataView != null;
        }

        /// <summary>
        /// Parameter form for the row-level commands. It is true for any non-null row.
        /// </summary>
        private bool CanDelete(CertificateDataView certDataView)
        {
            return certDataView != null;
        }
        #endregion

        #region 条码打印

        /// <summary>
        /// Short-circuits, so Online is never called when there is no maker instance.
        /// </summary>
        bool CanPrintQRCode
        {
            get { return MakerProvider.MakerInstance != null && MakerProvider.MakerInstance.Online() && CanDelete(); }
        }
        bool CanPrintLabel() { return MakerProvider.MakerInstance.Online(); }

        //当页面条码设置发送修改，根据这个判断按钮是否可点击
        [MessageMediatorTarget("MODULE_MAKERSETTINGS")]
        public void ScannerTypeSetting(MakerTypeMessage makerTypeMsg)
        {
            // Runs when a MODULE_MAKERSETTINGS message arrives. It recomputes button visibility
            // with the same rule as SetAuthoritys.
            if (MakerProvider.MakerInstance.MakerType.IsValid())
            {
                IsPrintBarCodeVisible = this.IsShowBarCode;
            }
            else
            {
                IsPrintBarCodeVisible = false;
            }
        }

        /// <summary>
        /// 打印条码标签
        /// </summary>
        public void PrintLabel()
        {
            // Stops silently when no maker is configured or the maker is offline.
            if (MakerProvider.MakerInstance.Maker == null) return;
            if (!MakerProvider.MakerInstance.Online()) return;
            MakerProvider.MakerInstance.DataType = ScannerDataType.Certificate;
            BarCodePrintData printData = new BarCodePrintData();
            // The ACalLabelPlus maker type gets a LabelPrintJob carrying full certificate data for
            // its templates. Other maker types receive plain BarCodePrintData with only the
            // per-label dictionaries.
            if (MakerProvider.MakerInstance.MakerType == MakerType.ACalLabelPlus)
            {
                LabelPrintJob<CertificateExcelInfo> labelPrintJob = new LabelPrintJob<CertificateExcelInfo>();
                ObservableCollection<Certificate> certificates = CertificateDAO.GetCertificateByCertificateDataViewList(SelectedCertList);
                labelPrintJob.LabelDataSources = certificates.Select(c => new CertificateExcelInfo(c)).ToList();
                printData = labelPrintJob;
            }
            printData.DataType = ScannerDataType.Certificate;
            printData.MakerType = MakerProvider.MakerInstance.MakerType;
            printData.BarcodeData = new List<Dictionary<string, string>>();
            List<string> unqualifiedDataNumbers = new List<string>();
            // Builds one dictionary per selected row. Its keys are the QrCodeLabelField field
            // names plus BarcodeData, TextData and DUTNumber.
            foreach (CertificateDataView item in SelectedCertList)
            {
                //仅打印合格证书的标签
                if (GlobalParam.Instance.IsPrintQuailiedCertLabelOnly)
                {
                    // When printing is limited to qualified certificates, rows with no result or
                    // an UnPass status are skipped and their record numbers collected for the
                    // notice.
                    if (!item.TestResultStatus.HasResult || item.TestResultStatus.StatusID == CalibrationRecordTestItemStatus.UnPass.StatusID)
                    {
                        unqualifiedDataNumbers.Add(item.DataNumber);
                        continue;
                    }
                }
                Dictionary<string, string> labelData = new Dictionary<string, string>();
                // The barcode content comes from the field chosen by CertificateDataType.
                string barcodeData = GetScannerDataSubTypeNumberString(item, MakerProvider.MakerInstance.CertificateDataType);
                if (!MakerProvider.MakerInstance.IsSimpleQRContentCertificate)
                {
                    // Unless simple QR content is configured, the content gets a prefix of data
                    // type ID and sub-type ID. For example, type ID t, sub-type ID s and
                    // certificate number "A-1" give "t/s/A-1".
                    barcodeData = string.Format("{0}/{1}/{2}", MakerProvider.MakerInstance.DataType.TypeID, MakerProvider.MakerInstance.CertificateDataType.SubTypeID, barcodeData);
                }
                labelData.Add("BarcodeData", barcodeData);
                // The human-readable text can come from a different field than the barcode, chosen
                // by CertificateTextType.
                string textData = GetScannerDataSubTypeNumberString(item, MakerProvider.MakerInstance.CertificateTextType);
                labelData.Add("TextData", textData);
                labelData.Add(QrCodeLabelField.ID.FieldName, item.CertID);
                labelData.Add(QrCodeLabelField.RecordNo.FieldName, item.DataNumber);
                labelData.Add(QrCodeLabelField.CertNo.FieldName, item.CertNo);
                labelData.Add(QrCodeLabelField.FactoryNo.FieldName, item.UUTFactoryNo);
                labelData.Add(QrCodeLabelField.SampleNo.FieldName, item.UUTSampleNo);
                labelData.Add(QrCodeLabelField.OrderNo.FieldName, item.UUTCustomNo);
                labelData.Add(QrCodeLabelField.ReserveNoOne.FieldName, item.ReserveNoOne);
                labelData.Add(QrCodeLabelField.ReserveNoTwo.FieldName, item.ReserveNoTwo);
                labelData.Add(QrCodeLabelField.DUTNo.FieldName, item.DUTNo);
                labelData.Add(QrCodeLabelField.DUTName.FieldName, item.UUTName);
                labelData.Add(QrCodeLabelField.Model.FieldName, item.UUTModel);
                labelData.Add(QrCodeLabelField.Customer.FieldName, item.Customer);
                labelData.Add(QrCodeLabelField.Manufacturer.FieldName, item.UUTManufacturer);
                labelData.Add(QrCodeLabelField.CalStandard.FieldName, item.BindingUUTConfigurationName);
                labelData.Add(QrCodeLabelField.CalResult.FieldName, item.TestResultStatus.Description);
                labelData.Add(QrCodeLabelField.Operator.FieldName, item.Operator);
                labelData.Add(QrCodeLabelField.Verifier.FieldName, item.Verifier);
                labelData.Add(QrCodeLabelField.Auditor.FieldName, item.Auditor);
                labelData.Add(QrCodeLabelField.Approver.FieldName, item.Approver);
                // Dates are written in the current culture's short date format, or as an empty
                // string when missing.
                labelData.Add(QrCodeLabelField.CalDate.FieldName, item.CalDate.HasValue ? item.CalDate.Value.ToShortDateString() : string.Empty);
                labelData.Add(QrCodeLabelField.DueDate.FieldName, item.DueDate.HasValue ? item.DueDate.Value.ToShortDateString() : string.Empty);
                labelData.Add(QrCodeLabelField.Notes.FieldName, item.CertRemark);
                // DUTNumber repeats the factory number under a second key.
                labelData.Add("DUTNumber", item.UUTFactoryNo);
                // Signature image paths are looked up from the person's name and the row's
                // business type, one each for verifier, auditor and approver.
                labelData.Add(QrCodeLabelField.VerifierSignature.FieldName, CertificateExcelInfo.GetElectricSignaturePictureFilePath(item.Verifier, item.BusinessType));
                labelData.Add(QrCodeLabelField.AuditorSignature.FieldName, CertificateExcelInfo.GetElectricSignaturePictureFilePath(item.Auditor, item.BusinessType));
                labelData.Add(QrCodeLabelField.ApproverSignature.FieldName, CertificateExcelInfo.GetElectricSignaturePictureFilePath(item.Approver, item.BusinessType));
                printData.BarcodeData.Add(labelData);
            }
            if (GlobalParam.Instance.IsPrintQuailiedCertLabelOnly && unqualifiedDataNumbers.Count > 0)
            {
                // The skipped record numbers are listed comma-separated on a new line after the
                // localised message.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_ELABEL_PRINT_UNQUALIFIED_MSG") + "\r\n" + string.Join(",", unqualifiedDataNumbers));
            }
            if (printData.BarcodeData.Count > 0)
            {
                // Rows are marked as label-printed and saved only when the printer call reports
                // success; rows skipped by the qualified-only rule stay unmarked.
                if (MakerProvider.MakerInstance.Maker.Print(printData))
                {
                    try
                    {
                        foreach (CertificateDataView item in SelectedCertList)
                        {
                            if (unqualifiedDataNumbers.Contains(item.DataNumber)) continue;
                            item.LabelPrinted = true;
                        }
                        // The whole selection is saved, including skipped rows whose LabelPrinted
                        // flag was left unchanged.
                        CertificateDataViewDAO.Update(SelectedCertList);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 根据扫描数据子类型获取证书对应的编号
        /// </summary>
        private string GetScannerDataSubTypeNumberString(CertificateDataView certDataView, ScannerDataSubType dataSubType)
        {
            // Maps a scanner sub-type to the matching row field. A sub-type with no branch here
            // yields an empty string. ConsignationNo reads OrderNo, while the labels' OrderNo
            // field uses UUTCustomNo.
            string number = string.Empty;
            if (dataSubType == ScannerDataSubType.Guid) number = certDataView.CertID;
            else if (dataSubType == ScannerDataSubType.FactoryNo) number = certDataView.UUTFactoryNo;
            else if (dataSubType == ScannerDataSubType.SampleNo) number = certDataView.UUTSampleNo;
            else if (dataSubType == ScannerDataSubType.ConsignationNo) number = certDataView.OrderNo;
            else if (dataSubType == ScannerDataSubType.ReserveNoOne) number = certDataView.ReserveNoOne;
            else if (dataSubType == ScannerDataSubType.ReserveNoTwo) number = certDataView.ReserveNoTwo;
            else if (dataSubType == ScannerDataSubType.DUTNo) number = certDataView.DUTNo;
            else if (dataSubType == ScannerDataSubType.CalibrationRecordNo) number = certDataView.DataNumber;
            else if (dataSubType == ScannerDataSubType.CertificateNo) number = certDataView.CertNo;
            return number;
        }
        
        #endregion

        #region 附件
        /// <summary>
        /// 打开附件窗口
        /// </summary>
        public void OpenAttachmentWindow()
        {
            // The attachment type must be set globally before the attachment view model is created
            // for the focused certificate's CertID. A close request is raised before the dialog
            // opens.
            GlobalParam.Instance.AttType = "Certificate";
            AttachmentViewModel vmodel = new AttachmentViewModel(SelectedCertificateDataView.CertID);
            this.RaiseCloseRequest(true);
            _uiVisualizer.ShowDialog("Cal2UI_Modules_Attachment_AttachmentView", vmodel);
            AddSystemLog("LANG_MODULE_ACCESSORYMANAGER");
        }
        #endregion

        /// <summary>
        /// False for an empty or null selection. Otherwise every selected row must be outside the
        /// process-instrument classification.
        /// </summary>
        public bool CanExportReport { get { return SelectedCertList != null && SelectedCertList.Count > 0 && SelectedCertList.All(d => d.UUTClassID != UUTClassificationConstant.PROCESS_INSTRUMENTS); } }
        #region 展开菜单控制属性

        public bool IsOpenPreviewMenu
        {
            get { return _IsOpenPreviewMenu; }
            set { SetPropertyValue(ref _IsOpenPreviewMenu, value, () => IsOpenPreviewMenu); }
        }
        public bool IsOpenPrintMenu
        {
            get { return _IsOpenPrintMenu; }
            set { SetPropertyValue(ref _IsOpenPrintMenu, value, () => IsOpenPrintMenu); }
        }
        public bool IsOpenExportMenu
        {
            get { return _IsOpenExportMenu; }
            set { SetPropertyValue(ref _IsOpenExportMenu, value, () => IsOpenExportMenu); }
        }
        public bool IsOpenBackupMenu
        {
            get { return _IsOpenBackupMenu; }
            set { SetPropertyValue(ref _IsOpenBackupMenu, value, () => IsOpenBackupMenu); }
        }
        public bool IsShowBackupRecord
        {
            get { return _IsShowBackupRecord; }
            set { SetPropertyValue(ref _IsShowBackupRecord, value, () => IsShowBackupRecord); }
        }

        private string _BackupCacheDirectory;
        /// <summary>
        /// 备份证书的存储目录
        /// </summary>
       public string BackupCacheDirectory
        {
            get { return _BackupCacheDirectory; }
            set { _BackupCacheDirectory = value; }
        }
        #endregion

        #region 审核证书

        public bool IsOpenAuditMenu
        {
            get { return _IsOpenAuditMenu; }
            set { SetPropertyValue(ref _IsOpenAuditMenu, value, () => IsOpenAuditMenu); }
        }

        /// <summary>
        /// 批量审核
        /// </summary>
        public void BatchAudit()
        {
            // PermissionValidation returns the validated auditor through the ref argument. Nothing
            // happens if validation fails.
            User auditor = null;
            if (PermissionHelper.PermissionValidation(ref auditor))
            {
                List<string> dataIDs = SelectedCertList.Select(t => t.DataID).ToList();
                // The audit dialog works on calibration data views looked up by the selected rows'
                // DataIDs, with AuditType.Certificate.
                BatchAuditRecordViewModel vmodel = new BatchAuditRecordViewModel(CalibrationDataViewDAO.GetViewDataByDataID(dataIDs), auditor, AuditType.Certificate);
                _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BatchAuditRecordView", vmodel);
                // The list is reloaded after the dialog closes, whatever the dialog's result.
                SearchCerts();
            }
        }

        /// <summary>
        /// 打开审核菜单
        /// </summary>
        void Audit()
        {
            // Only opens the audit menu. The pass and no-pass items finish the audit.
            IsOpenAuditMenu = true;
        }

        /// <summary>
        /// 审核人审核通过
        /// </summary>
        void PassAudit()
        {
            // The menu is closed first. The focused certificate is then audited as passed, stamped
            // with the current time and the login user's full name. The list is refreshed only
            // when the DAO reports success.
            IsOpenAuditMenu = false;
            var result = CertificateDataViewDAO.AuditCertificate(SelectedCertificateDataView.CertID, DateTime.Now, GlobalParam.Instance.LoginUser.FullName, true);
            if (result)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_AUDITSUCCESSFULL");
                Refresh();
            }
            else
            {
                ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_AUDITFAILED");
            }
        }
        /// <summary>
        /// 审核人审核不通过
        /// </summary>
        void NoPassAudit()
        {
            // Same as PassAudit but records a failed audit (false).
            IsOpenAuditMenu = false;
            var result = CertificateDataViewDAO.AuditCertificate(SelectedCertificateDataView.CertID, DateTime.Now, GlobalParam.Instance.LoginUser.FullName, false);
            if (result)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_AUDITSUCCESSFULL");
                Refresh();
            }
            else
            {
                ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_AUDITFAILED");
            }
        }
        #endregion

        #region 系统日志
        /// <summary>
        /// Writes one log entry for the whole selection, and only when system logging is enabled.
        /// Record and certificate numbers are collected from every selected row.
        /// </summary>
        public void AddSystemLog(string operationTypeResxName)
        {
            //判断是否需要记录日志
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog log = new SystemLog();
                var moduleName = LanguageHelper.Instance.GetString("MODULE_CLASS_CALCERTIFICATES");
                var uutTypeName = "";
                var recordNo = new List<string>();
                var certNo = new List<string>();
                foreach (CertificateDataView selectedItem in SelectedCertList)
                {
                    recordNo.Add(selectedItem.DataNumber);
                    certNo.Add(selectedItem.CertNo);
                    // Overwritten on each pass, so the entry carries the UUT type of the last
                    // selected row. For example, rows of types A then B are logged under B. An
                    // empty selection gives an empty type name and empty number lists.
                    uutTypeName = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType((int)selectedItem.UUTTypeID).Name;
                }
                var operationTypeContent = LanguageHelper.Instance.GetString(operationTypeResxName);
                log = SystemLog.CreateLog(moduleName, uutTypeName, operationTypeContent, recordNo, certNo);

                SystemLogDAO systemDAO = new SystemLogDAO();
                systemDAO.AddLog(log);
            }

        }
        #endregion

        #region 分页
        public IDelegateCommand PagingRefreshCommand
        {
            get { return _PagingRefreshCommand; }
            set { SetPropertyValue(ref _PagingRefreshCommand, value, () => PagingRefreshCommand); }
        }

        public object PagingRefreshCommandParameter
        {
            get { return _PagingRefreshCommandParameter; }
            set { SetPropertyValue(ref _PagingRefreshCommandParameter, value, () => PagingRefreshCommandParameter); }
        }

        /// <summary>
        /// Loaded lazily on first read, from PagingConfigManager under a key generated from this
        /// property expression. A value assigned through the setter replaces the loaded one.
        /// </summary>
        public PagingConfig PagingInfo
        {
            get
            {
                if (null == _PagingInfo)
                {
                    var key = PagingConfigManager.Instance.GeneratePagingConfigKey(() => this.PagingInfo);
                    _PagingInfo = PagingConfigManager.Instance.GetPagingConfig(key);
                }
                return _PagingInfo;
            }
            set { SetPropertyValue(ref _PagingInfo, value, () => PagingInfo); }
        }
        #endregion

        #region 数据库菜单
        /// <summary>
        /// 证书查询功能数据库菜单窗口
        /// </summary>
        public bool IsOpenDatabaseMenu
        {
            // Notifies by string name rather than by expression. The toggle command flips it.
            get { return _IsOpenDatabaseMenu; }
            set { SetPropertyValue(ref _IsOpenDatabaseMenu, value, "IsOpenDatabaseMenu"); }
        }

        public IDelegateCommand OpenDatabaseMenuCommand { get; private set; }
        private void OpenDatabaseMenu()
        {
            IsOpenDatabaseMenu = !IsOpenDatabaseMenu;
        }

        public IDelegateCommand ExportSelectedItemsCommand { get; private set; }
        /// <summary>
        /// Creates a new standalone database file holding the selected rows. The factory database
        /// is copied to the chosen path, its read-only flag is removed, and it is upgraded to the
        /// current schema. The selected certificates and calibration data are then archived into
        /// it.
        /// </summary>
        private void ExportSelectedItems()
        {
            #region 输入校验
            if (SelectedCertList == null || SelectedCertList.Count == 0) return;
            #endregion

            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "DalreRex Database File| *.aedf";
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string exportFile = fileDialog.FileName;
                // The factory database acts as the template. An existing file at the chosen path
                // is overwritten.
                System.IO.File.Copy(Cal2FileSystem.Instance.FACTORY_DATABASE_PATH, exportFile, true);

                //移除复制新文件的只读属性
                FileSysHelper.RemoveFileReadOnly(exportFile);

                // A failed upgrade stops before archiving. The copied file stays at the chosen
                // path.
                var updateflag = ACalStandaloneDbService.UpdateDatabaseFile(exportFile);
                if (!updateflag)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }

                // The connection string targets the new file, so ArchiveCalibrationData writes
                // there and not into the main database.
                var connstr = Cal2Context.GetStandaloneConnectionString(exportFile);
                if (ArchiveCalibrationData(connstr, SelectedCertList.ToList()))
                {
                    CertificateFileHelper.AddSystemLog(SelectedCertList, "LANG_SQLITEDB_EXPORT_DATAFILE");
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                    return;
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                }
            }
        }

        /// <summary>
        /// 选择要合并的数据库
        /// </summary>
        public IDelegateCommand ChooseMergeDBCommand { get; private set; }
        /// <summary>
        /// Merges the selection into an existing standalone database chosen in a dialog. A missing
        /// database file ends silently. Otherwise the file is upgraded and the rows are archived
        /// into it, with existing records updated and new ones added.
        /// </summary>
        private void ChooseMergeDB()
        {
            bool isSingleDalreRexDbPath = true;
            bool isCheckModifyOperator = true;
             var vmodel = new DBManagerViewModel(isSingleDalreRexDbPath, isCheckModifyOperator);
            var result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", vmodel, MyViewWindow);
            if (result == null || result != true)
                return;

            var dbmodel = vmodel.SelectedDB;

            string backupPath = System.IO.Path.Combine(dbmodel.Path, Cal2FileSystem.Instance.StandaloneDbFileName);
            if (!System.IO.File.Exists(backupPath))
            {
                return;
            }
            else
            {
                var updateflag = ACalStandaloneDbService.UpdateDatabaseFile(backupPath);
                if (!updateflag)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_SQLITEDB_UPGRADE_SCRIPTS_FAIL"));
                    return;
                }

                //数据库文件过渡一下，用于数据库文件的数据转换
                var connstr = Cal2Context.GetStandaloneConnectionString(backupPath);
                if (ArchiveCalibrationData(connstr, SelectedCertList.ToList()))
                {
                    CertificateFileHelper.AddSystemLog(SelectedCertList, "LANG_SQLITEDB_EXPORT_DATABASE");
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                    return;
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                }
            }
        }

        public IDelegateCommand ImportDBCommand { get; private set; }
        private void ImportDB()
        {
            // The import runs through the data-sync tool with this module's ID and the data-file
            // filter. Progress is shown over this view's window.
            ACalDataSyncTool.MigrateByACalModuleIDAndShowProgressView(this.ModuleInfo.ModuleID, MyViewWindow, "DalreRex Data File|*.aedf");
            return;
        }

        /// <summary>
        /// 把需要归档的记录资料从主数据库复制到目标数据库中,绑定具体的UI模块.
        /// </summary>
        /// <param name="targetDbConnectString">目标数据库连接</param>
        /// <param name="certViewList">需要归档的数据资料</param>
        public bool ArchiveCalibrationData(string targetDbConnectString, List<CertificateDataView> certViewList, ProgressValue value = null)
        {
            // Copies certificate and calibration rows for each view row from the main database
            // into the target database. Anything over 100 rows with no progress object is handed
            // to a progress dialog, which calls this method back with a ProgressValue. With a
            // progress object, or at 100 rows or fewer, the copy runs directly in one transaction.
            // Returns true only after commit.
            if (certViewList == null || certViewList.Count == 0) return false;

            #region 分页保存后期归档的记录资料
            //采用分页插入，单次最多100行
            int pagesize = 100;
            if (certViewList.Count > pagesize && value == null)
            {
                bool? result = null;
                DispatcherInvoke(() =>
                {
                    // The dialog receives this method as its worker. Because it passes a progress
                    // object, the callback enters the direct branch instead of opening another
                    // dialog.
                    var vmodel = new ExportProgressShowViewModel<CertificateDataView>(targetDbConnectString, certViewList, ArchiveCalibrationData);
                    result = ServiceLocator.Instance.Resolve<IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_ProgressShowView", vmodel, MyViewWindow);
                });
                return result == true;

            }
            else
            {
                try
                {
                    // The context is created from a named connection. Its connection string is
                    // then replaced before the transaction opens the connection, so all writes go
                    // to the target file.
                    using (Cal2Context targetDbContext = new Cal2Context("DalreRexStandalone"))
                    {
                        using (Cal2Context certCtx = Cal2Context.CreateInstance(false))
                        {
                            targetDbContext.Database.Connection.ConnectionString = targetDbConnectString;
                            using (var transaction = targetDbContext.Database.BeginTransaction())
                            {
                                try
                                {
                                    int totalcount = certViewList.Count;
                                    // Page numbers start at 1. Page p covers rows (p-1)*100 to
                                    // p*100-1, so page 2 covers rows 100 to 199.
                                    int skip = 1;
                                    // The number of do-while passes comes from GetPageCount for
                                    // the total count. The loop body always runs at least once.
                                    int count = ACalDataSyncTool.GetPageCount(totalcount, pagesize);
                                    do
                                    {
                                        List<CertificateData> certList = new List<CertificateData>();
                                        List<CalibrationData> dataList = new List<CalibrationData>();

                                        var pagelist = (from r in certViewList.Skip((skip - 1) * pagesize).Take(pagesize) select r).ToList();
                                        for (int i = 0; i < pagelist.Count; i++)
                                        {
                                            // Rows are reloaded from the main database with
                                            // AsNoTracking, so the entities are not attached to
                                            // certCtx and can be added to or applied to the target
                                            // context.
                                            var certid = pagelist[i].CertID;
                                            //修改后的数据记录
                                            var newcertdata = certCtx.Certificates.Where(t => t.CertID.Equals(certid)).AsNoTracking().FirstOrDefault();
                                            if (newcertdata == null)
                                            {
                                                // A row missing in the main database ends the whole
                                                // archive with false. The transaction is disposed
                                                // without Commit, so earlier pages are not kept.
                                                return false;
                                            }

                                            var dataid = pagelist[i].DataID;
                                            var newrecorddata = certCtx.CalibrationDatas.Where(t => t.DataID.Equals(dataid)).AsNoTracking().FirstOrDefault();
                                            if (newrecorddata == null)
                                            {
                                                return false;
                                            }
                                            certList.Add(newcertdata);
                                            dataList.Add(newrecorddata);

                                            if (value != null)
                                            {
                                                value.TotalValue = totalcount;
                                                // Progress counts rows read so far. For example, the
                                                // fifth row of page 2 sets GoneValue to 100 + 4 + 1
                                                // = 105.
                                                value.GoneValue = (skip - 1) * pagesize + i + 1;
                                            }
                                        }

                                        //因为新添加的系统信息使用相同的关键词guid，所以需要判断是否存在，存在才修改，不存在才添加
                                        for (int i = 0; i < dataList.Count; i++)
                                        {
                                            // Calibration data is updated when a live (not
                                            // soft-deleted) row with the same DataID already
                                            // exists in the target, and added otherwise.
                                            string dataid = dataList[i].DataID;
                                            if (targetDbContext.Set<CalibrationData>().Where(t => t.IsDelete != true && t.DataID == dataid).Count() > 0)
                                            {
                                                DbContextExtensions.Update<CalibrationData>(targetDbContext, dataList[i].DataID, dataList[i]);
                                            }
                                            else
                                            {
                                                targetDbContext.Set<CalibrationData>().Add(dataList[i]);
                                            }
                                            // The certificate check matches CertID without an
                                            // IsDelete filter, so a soft-deleted certificate in
                                            // the target is updated rather than added again.
                                            var certid = certList[i].CertID;
                                            if (targetDbContext.Set<CertificateData>().Where(t => t.CertID == certid).Count() > 0)
                                            {
                                                DbContextExtensions.Update<CertificateData>(targetDbContext, certList[i].CertID, certList[i]);
                                            }
                                            else
                                            {
                                                targetDbContext.Set<CertificateData>().Add(certList[i]);
                                            }
                                        }
                                        // Each page is saved inside the shared transaction.
                                        // Nothing is visible to other connections until the commit
                                        // after the last page.
                                        var id = targetDbContext.SaveChanges();

                                        skip++;

                                    } while (skip <= count);

                                    transaction.Commit();
                                    return true;
                                }
                                catch (Exception ex)
                                {
                                    Cal2Logger.Instance.Exception(ex);
                                    // Any exception during the pages rolls back everything written
                                    // in this call, then returns false.
                                    transaction.Rollback();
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
            #endregion
        }
        #endregion

        #region 搜索条件字段定义
        /// <summary>
        /// Backing fields for the notifying properties below. Every setter except SelectedCertList
        /// and BackupCacheDirectory goes through SetPropertyValue.
        /// </summary>
        private ObservableCollection<CertificateDataView> _CertificateList;
        private CertificateDataView _SelectedCertificateDataView;
        private ObservableCollection<CertificateDataView> _SelectedCertList;
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        private TreeViewNode _SelectedUUTTypeNode;
        private bool _HandlingNavigationMessage;
        private bool _IsOpenPreviewMenu;
        private bool _IsOpenPrintMenu;
        private bool _IsOpenExportMenu;
        private bool _IsOpenBackupMenu;
        private bool _IsShowBackupRecord;
        private bool _IsOpenAuditMenu;
        private List<BusinessType> _BusinessTypeList;
        private BusinessType _SelectedBusinessType;
        private string _UUTName;
        private List<string> _UUTNames;
        private string _RecordNo;
        private string _CertNo;
        private string _Customer;
        private List<string> _Customers;
        private string _FactoryNo;
        private string _SampleNo;
        private string _CustomNo;
        private string _DUTNo;
        private string _ReserveNoOne;
        private string _ReserveNoTwo;
        private string _Model;
        private List<string> _Models;
        private string _Verifier;
        private List<string> _Verifiers;
        private string _Operator;
        private List<string> _Operators;
        private List<string> _DateSelectedList;
        private int _DateSelectedIndex;
        private bool _DatePickerEnable;
        private bool _OpenSearchFlyout;
        private DateTime _DatePickerLow;
        private DateTime _DatePickerTop;
        private bool _IsPrintCert;
        private bool _IsPrintLabel;
        private bool _IsBackup;
        private List<string> _IsCertPrintList;
        private int _IsCertPrintSelectedIndex;
        private List<string> _IsLabelPrintList;
        private int _IsLabelPrintSelectedIndex;
        private List<string> _IsBackUpList;
        private int _IsBackUpSelectedIndex;
        private List<string> _AuditStatusList;
        private int _AuditStatusSelectedIndex;
        private List<string> _ApproveStatusList;
        private int _ApproveStatusSelectedIndex;
        private ObservableCollection<TreeViewNode> _SearchUUTTypeNodeList;
        private bool _IsOpenSearchUUTTypeNodeList;
        private string _SearchUUTTypeNodesText;
        private bool _IsEnablePreview;
        private bool _IsShowSearch;
        private bool _IsShowDelete;
        private bool _IsShowPreviewCer;
        private bool _IsShowPreviewRecord;
        private bool _IsShowPrintCer;
        private bool _IsShowPrintRecord;
        private bool _IsShowBarCode;
        private bool _IsPrintBarCodeVisible;
        private bool _IsShowExportCer;
        private bool _HasAuthorityExportReport;
        private bool _IsSupportExportReport;
        private bool _IsShowExportRecord;
        private bool _IsShowBatchAudit;
        private bool _IsShowBatch;
        private bool _IsShowEditRemark;
        private bool _IsShowJournal;
        private bool _IsShowBackCert;
        private bool _IsShowAttachment;
        private bool _IsShowAudit;
        private bool _IsShowBizTypeColumn;
        private bool _IsShowBackupColumn;
        private IDelegateCommand _PagingRefreshCommand;
        private object _PagingRefreshCommandParameter;
        private PagingConfig _PagingInfo;
        private bool _IsOpenDatabaseMenu;
        #endregion
        #region 搜索条件属性
        /// <summary>
        /// 证书视图列表
        /// </summary>
        public ObservableCollection<CertificateDataView> CertificateList
        {
            get { return _CertificateList; }
            set { SetPropertyValue(ref _CertificateList, value, () => CertificateList); }
        }
        /// <summary>
        /// 选择的证书视图
        /// </summary>
        public CertificateDataView SelectedCertificateDataView
        {
            get { return _SelectedCertificateDataView; }
            set { SetPropertyValue(ref _SelectedCertificateDataView, value, () => SelectedCertificateDataView); }
        }
        /// <summary>
        ///选择的证书列表
        /// </summary>
        public ObservableCollection<CertificateDataView> SelectedCertList
        {
            // The setter raises no change notification. The class keeps a single instance and
            // changes its contents instead.
            get { return _SelectedCertList; }
            set { _SelectedCertList = value; }
        }
        /// <summary>
        /// 单元类型分类结点
        /// </summary>
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
        }
        /// <summary>
        /// 被选择的单元类型分类结点
        /// </summary>
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                // Refresh runs only when the value actually changes, so selecting the same node
                // again does not search again.
                if (SetPropertyValue(ref _SelectedUUTTypeNode, value, () => SelectedUUTTypeNode))
                    Refresh();
            }
        }

        /// <summary>
        /// Set once by Initialize from the module info. It tells whether a navigation message,
        /// rather than the default root selection, sets the initial scope.
        /// </summary>
        public bool HandlingNavigationMessage
        {
            get { return _HandlingNavigationMessage; }
            set { SetPropertyValue(ref _HandlingNavigationMessage, value, () => HandlingNavigationMessage); }
        }
        #endregion

        #region  搜索对话框绑定字段
        /// <summary>
        /// 业务类型列表
        /// </summary>
        public List<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { SetPropertyValue(ref _BusinessTypeList, value, () => BusinessTypeList); }
        }
        /// <summary>
        /// 选择的业务类型
        /// </summary>
        public BusinessType SelectedBusinessType
        {
            get { return _SelectedBusinessType; }
            set { SetPropertyValue(ref _SelectedBusinessType, value, () => SelectedBusinessType); }
        }
        /// <summary>
        /// 使用或校准记录编号
        /// </summary>
        public string RecordNo
        {
            get { return _RecordNo; }
            set { SetPropertyValue(ref _RecordNo, value, () => RecordNo); }
        }
        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertNo
        {
            get { return _CertNo; }
            set { SetPropertyValue(ref _CertNo, value, () => CertNo); }
        }

        /// <summary>
        /// 委托单位
        /// </summary>
        public string Customer
        {
            get { return _Customer; }
            set { SetPropertyValue(ref _Customer, value, () => Customer); }
        }
        /// <summary>
        /// 所有的委托单位
        /// </summary>
        public List<string> Customers
        {
            get { return _Customers; }
            set { SetPropertyValue(ref _Customers, value, () => Customers); }
        }

        /// <summary>
        /// 出厂编号
        /// </summary>
        public string FactoryNo
        {
            get { return _FactoryNo; }
            set { SetPropertyValue(ref _FactoryNo, value, () => FactoryNo); }
        }
        /// <summary>
        /// 样机编号
        /// </summary>
        public string SampleNo
        {
            get { return _SampleNo; }
            set { SetPropertyValue(ref _SampleNo, value, () => SampleNo); }
        }
        /// <summary>
        /// 客户自定义编号
        /// </summary>
        public string CustomNo
        {
            get { return _CustomNo; }
            set { SetPropertyValue(ref _CustomNo, value, () => CustomNo); }
        }
        /// <summary>
        /// DUT编号
        /// </summary>
        public string DUTNo
        {
            get { return _DUTNo; }
            set { SetPropertyValue(ref _DUTNo, value, () => DUTNo); }
        }
        /// <summary>
        /// 预留字段1
        /// </summary>
        public string ReserveNoOne
        {
            get { return _ReserveNoOne; }
            set { SetPropertyValue(ref _ReserveNoOne, value, () => ReserveNoOne); }
        }
        /// <summary>
        /// 预留字段2
        /// </summary>
        public string ReserveNoTwo
        {
            get { return _ReserveNoTwo; }
            set { SetPropertyValue(ref _ReserveNoTwo, value, () => ReserveNoTwo); }
        }
        /// <summary>
        /// 器具名称
        /// </summary>
        public string UUTName
        {
            get { return _UUTName; }
            set { SetPropertyValue(ref _UUTName, value, () => UUTName); }
        }
        /// <summary>
        /// 器具名称列表
        /// </summary>
        public List<string> UUTNames
        {
            get { return _UUTNames; }
            set { SetPropertyValue(ref _UUTNames, value, () => UUTNames); }
        }
        /// <summary>
        /// 器具型号
        /// </summary>
        public string Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, () => Model); }
        }
        /// <summary>
        /// 器具型号列表
        /// </summary>
        public List<string> Models
        {
            get { return _Models; }
            set { SetPropertyValue(ref _Models, value, () => Models); }
        }
        /// <summary>
        /// 审核人
        /// </summary>
        public string Verifier
        {
            get { return _Verifier; }
            set { SetPropertyValue(ref _Verifier, value, () => Verifier); }
        }
        /// <summary>
        /// 审核人列表
        /// </summary>
        public List<string> Verifiers
        {
            get { return _Verifiers; }
            set { SetPropertyValue(ref _Verifiers, value, () => Verifiers); }
        }
        /// <summary>
        /// 校准员
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue(ref _Operator, value, () => Operator); }
        }
        /// <summary>
        /// 校准员列表
        /// </summary>
        public List<string> Operators
        {
            get { return _Operators; }
            set { SetPropertyValue(ref _Operators, value, () => Operators); }
        }
        /// <summary>
        /// 时间条件列表
        /// </summary>
        public List<string> DateSelectedList
        {
            get { return _DateSelectedList; }
            set { SetPropertyValue(ref _DateSelectedList, value, () => DateSelectedList); }
        }
        /// <summary>
        /// 选择的时间条件
        /// </summary>
        public int DateSelectedIndex
        {
            get { return _DateSelectedIndex; }
            set { SetPropertyValue(ref _DateSelectedIndex, value, () => DateSelectedIndex); }
        }
        /// <summary>
        /// 时间范围是否可用
        /// </summary>
        public bool DatePickerEnable
        {
            get { return _DatePickerEnable; }
            set { SetPropertyValue(ref _DatePickerEnable, value, () => DatePickerEnable); }
        }
        /// <summary>
        /// 搜索对话框是否打开
        /// </summary>
        public bool OpenSearchFlyout
        {
            get { return _OpenSearchFlyout; }
            set { SetPropertyValue(ref _OpenSearchFlyout, value, () => OpenSearchFlyout); }
        }
        /// <summary>
        /// 时间范围开始时间
        /// </summary>
        public DateTime DatePickerLow
        {
            get { return _DatePickerLow; }
            set { SetPropertyValue(ref _DatePickerLow, value, () => DatePickerLow); }
        }
        /// <summary>
        /// 时间范围结束时间
        /// </summary>
        public DateTime DatePickerTop
        {
            get { return _DatePickerTop; }
            set { SetPropertyValue(ref _DatePickerTop, value, () => DatePickerTop); }
        }

        /// <summary>
        /// 证书打印选项
        /// </summary>
        public bool IsPrintCert
        {
            get { return _IsPrintCert; }
            set { SetPropertyValue(ref _IsPrintCert, value, () => IsPrintCert); }
        }
        /// <summary>
        /// 条码打印选项
        /// </summary>
        public bool IsPrintLabel
        {
            get { return _IsPrintLabel; }
            set { SetPropertyValue(ref _IsPrintLabel, value, () => IsPrintLabel); }
        }
        /// <summary>
        /// 备份选项
        /// </summary>
        public bool IsBackup
        {
            get { return _IsBackup; }
            set { SetPropertyValue(ref _IsBackup, value, () => IsBackup); }
        }
        /// <summary>
        /// 证书打印条件列表
        /// </summary>
        public List<string> IsCertPrintList
        {
            get { return _IsCertPrintList; }
            set { SetPropertyValue(ref _IsCertPrintList, value, () => IsCertPrintList); }
        }
        /// <summary>
        /// 选择的证书打印条件
        /// </summary>
        public int IsCertPrintSelectedIndex
        {
            get { return _IsCertPrintSelectedIndex; }
            set { SetPropertyValue(ref _IsCertPrintSelectedIndex, value, () => IsCertPrintSelectedIndex); }
        }
        /// <summary>
        /// 条码打印条件列表
        /// </summary>
        public List<string> IsLabelPrintList
        {
            get { return _IsLabelPrintList; }
            set { SetPropertyValue(ref _IsLabelPrintList, value, () => IsLabelPrintList); }
        }
        /// <summary>
        /// 选择的条码打印条件
        /// </summary>
        public int IsLabelPrintSelectedIndex
        {
            get { return _IsLabelPrintSelectedIndex; }
            set { SetPropertyValue(ref _IsLabelPrintSelectedIndex, value, () => IsLabelPrintSelectedIndex); }
        }
        /// <summary>
        /// 备份条件列表
        /// </summary>
        public List<string> IsBackUpList
        {
            get { return _IsBackUpList; }
            set { SetPropertyValue(ref _IsBackUpList, value, () => IsBackUpList); }
        }
        /// <summary>
        /// 选择的备份条件
        /// </summary>
        public int IsBackUpSelectedIndex
        {
            get { return _IsBackUpSelectedIndex; }
            set { SetPropertyValue(ref _IsBackUpSelectedIndex, value, () => IsBackUpSelectedIndex); }
        }

        /// <summary>
        /// 审核状态条件列表
        /// </summary>
        public List<string> AuditStatusList
        {
            get { return _AuditStatusList; }
            set { SetPropertyValue(ref _AuditStatusList, value, () => AuditStatusList); }
        }
        /// <summary>
        /// 选择的审核条件
        /// </summary>
        public int AuditStatusSelectedIndex
        {
            get { return _AuditStatusSelectedIndex; }
            set { SetPropertyValue(ref _AuditStatusSelectedIndex, value, () => AuditStatusSelectedIndex); }
        }
        /// <summary>
        /// 批准状态条件列表
        /// </summary>
        public List<string> ApproveStatusList
        {
            get { return _ApproveStatusList; }
            set { SetPropertyValue(ref _ApproveStatusList, value, () => ApproveStatusList); }
        }
        /// <summary>
        /// 选择的批准条件
        /// </summary>
        public int ApproveStatusSelectedIndex
        {
            get { return _ApproveStatusSelectedIndex; }
            set
            {
                if (SetPropertyValue(ref _ApproveStatusSelectedIndex, value, () => ApproveStatusSelectedIndex))
                {
                    // Choosing approve index 1 resets the date selection to the blank entry when
                    // it is at index 5.
                    if (value == 1 && this.DateSelectedIndex == 5)
                        this.DateSelectedIndex = 0;
                }
            }
        }
        #endregion


        #region 搜索单元类型属性
        /// <summary>
        /// 搜索UUT类型条件
        /// </summary>
        private SearchConditionWithUUTType SearchConditionWithUUTType { get; set; }
        /// <summary>
        /// 搜索的UUT类型清单
        /// </summary>
        public ObservableCollection<TreeViewNode> SearchUUTTypeNodeList
        {
            get
            {
                return _SearchUUTTypeNodeList;
            }
            set
            {
                SetPropertyValue(ref _SearchUUTTypeNodeList, value, () => SearchUUTTypeNodeList);
            }
        }
        /// <summary>
        /// 单元类型下拉列表状态
        /// </summary>
        public bool IsOpenSearchUUTTypeNodeList
        {
            get { return _IsOpenSearchUUTTypeNodeList; }
            set { SetPropertyValue(ref _IsOpenSearchUUTTypeNodeList, value, () => IsOpenSearchUUTTypeNodeList); }
        }

        /// <summary>
        /// 搜索UUT类型控件值
        /// </summary>
        public string SearchUUTTypeNodesText
        {
            get { return _SearchUUTTypeNodesText; }
            set
            {
                // The new text is stored and announced first, so the reset below does not undo it.
                SetPropertyValue(ref _SearchUUTTypeNodesText, value, () => SearchUUTTypeNodesText);
                if (string.IsNullOrEmpty(value))//当搜索UUT类型文本框值被清空时，重新加载搜索UUT类型清单
                {
                    // When the summary text becomes empty, the checkbox tree is rebuilt, which
                    // leaves every box unchecked. The type condition is cleared too, so the
                    // filter, the tree and the text stay consistent.
                    SearchUUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeListWithSubUUTType(UUTTypePermissionLevel.ReadAllowed, false);
                    if (SearchConditionWithUUTType != null)
                        SearchConditionWithUUTType.Clear();
                }
            }
        }
        #endregion
    }
}
