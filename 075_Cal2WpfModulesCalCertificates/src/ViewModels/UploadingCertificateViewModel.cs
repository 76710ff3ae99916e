/*
 * Runs a WPF screen that lists certificate data rows for the node picked in a type tree, filters
 * them with many search fields, and sends preview, print, export, backup, remark, attachment and
 * audit actions to the current row or to the multi-selection. Choosing a tree node, from the view,
 * the constructor or Initialize, goes through the SelectedUUTTypeNode setter into Refresh. Refresh
 * runs SearchCerts on a background thread, which replaces CertificateList and then selects its
 * first row on the dispatcher. Two selection states are kept side by side:
 * SelectedCertificateDataView feeds the single-row commands, while SelectedCertList, rebuilt by
 * SelectionChanged from the grid, feeds delete, print, batch backup and the system log. Menu flags
 * such as IsOpenBackupMenu and IsOpenAuditMenu open popups whose sub-commands do the work, and
 * SetAuthoritys turns permission keys into the IsShow flags the view binds to.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx.Treeview;
using System.Windows.Controls;
using Cal2.Wpf.Business.Helper;
using Cal2.Core.Services;
using Cal2.Wpf.Business;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Util;

namespace Cal2.Wpf.Modules.CalCertificates.ViewModels
{
    /// <summary>
    /// The string key is the name this view model is exported under, so anything that resolves it
    /// by name must use exactly this text.
    /// </summary>
    [ExportViewModel("Cal2ModuleUploadingCertificateViewModel")]
    public class UploadingCertificateViewModel : ModuleViewModel
    {
        #region 字段
        // 证书批量输出帮助类字段
        CertificateFileHelper certHelper = new CertificateFileHelper();

        CertificatePreviewHelper cpHelper = new CertificatePreviewHelper();

        // 属性对应字段
        private bool _IsOpenAuditMenu;
        /// <summary>
        /// Each search replaces this collection as a whole instead of editing it in place, and
        /// Refresh sets it to null when no tree node is selected, so bindings and code reading it
        /// must allow null.
        /// </summary>
        private ObservableCollection<CertificateDataView> _CertificateList;
        /// <summary>
        /// The current row, read by every single-row command and by CanDelete(). Each completed
        /// search resets it to the first row, or to null when the result is empty.
        /// </summary>
        private CertificateDataView _SelectedCertificateDataView;
        /// <summary>
        /// Starts as an empty collection so that SelectionChanged and the Batch CanExecute can use
        /// it before any grid selection has happened. SelectionChanged clears and refills it in
        /// place instead of replacing it.
        /// </summary>
        private ObservableCollection<CertificateDataView> _SelectedCertList = new ObservableCollection<CertificateDataView>();
        /// <summary>
        /// Filled once in the constructor from UUTTypeTreeViewHelper at the Hard permission level.
        /// Its first root must have at least two levels of children, because the constructor
        /// indexes down to the first grandchild.
        /// </summary>
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        private TreeViewNode _SelectedUUTTypeNode;
        /// <summary>
        /// While true, choosing a tree node updates the selection but does not start a search.
        /// Initialize sets it from the module info.
        /// </summary>
        private bool _HandlingNavigationMessage;
        private bool _IsOpenPreviewMenu;
        private bool _IsOpenPrintMenu;
        private bool _IsOpenExportMenu;
        private bool _IsOpenBackupMenu;
        /// <summary>
        /// Backup() sets this to false every time it opens the backup menu.
        /// </summary>
        private bool _IsShowBackupRecord;
        private string _BackupCacheDirectory;
        //==========搜索参数============
        List<BusinessType> _BusinessTypeList;
        /// <summary>
        /// After Reset this holds the blank placeholder entry with TypeID -1 that the constructor
        /// inserts at the head of BusinessTypeList.
        /// </summary>
        private BusinessType _SelectedBusinessType;
        // 器具名称
        private string _UUTName;
        // 记录编号
        private string _RecordNo;
        private string _CertNo;
        private string _Customer;
        private string _FactoryNo;
        private string _SampleNo;
        private string _CustomNo;
        // 备用编号1
        private string _ReserveNoOne;
        // 备用编号2
        private string _ReserveNoTwo;
        // 型号
        private string _Model;
        // 核验员
        private string _Verifier;
        // 操作者
        private string _Operator;
        // 下拉时间查询
        private List<string> _DateSelectedList;
        /// <summary>
        /// Index into DateSelectedList. Entry 0 is blank, and SelectedIndexChange disables the date
        /// pickers for it. The index goes to the DAO as a plain int, so its meaning depends on the
        /// order of that list.
        /// </summary>
        private int _DateSelectedIndex;
        private bool _DatePickerEnable;
        private bool _OpenSearchFlyout;
        /// <summary>
        /// Field initializers give both bounds the construction time, but the constructor calls
        /// Reset, which moves the lower bound back 30 days before the first search.
        /// </summary>
        private DateTime _DatePickerLow = DateTime.Now;
        private DateTime _DatePickerTop = DateTime.Now;
        private bool _IsPrintCert;
        private bool _IsPrintLabel;
        private bool _IsBackup;
        /// <summary>
        /// Options for the certificate-printed filter, built by GetPrintCondition: index 0 blank, 1
        /// localized yes, 2 localized no.
        /// </summary>
        private List<string> _IsCertPrintList;
        private int _IsCertPrintSelectedIndex;
        private List<string> _IsLabelPrintList;
        private int _IsLabelPrintSelectedIndex;
        /// <summary>
        /// Options for the backed-up filter, with the same blank/yes/no layout, built by
        /// GetBackupCondition.
        /// </summary>
        private List<string> _IsBackUpList;
        /// <summary>
        /// Reset sets this to 2, the localized "no" entry, so the default search passes that choice
        /// rather than the blank one.
        /// </summary>
        private int _IsBackUpSelectedIndex;
        /// <summary>
        /// Blank, then not-audited, passed and not-passed texts. The selected index goes to the DAO
        /// as a plain int.
        /// </summary>
        private List<string> _AuditStatusList;
        private int _AuditStatusSelectedIndex;
        // UI权限控制
        private bool _IsShowSearch;
        private bool _IsShowDelete;
        private bool _IsShowPreviewCer;
        private bool _IsShowPreviewRecord;
        private bool _IsShowPrintCer;
        private bool _IsShowPrintRecord;
        private bool _IsShowBarCode;
        private bool _IsShowExportCer;
        private bool _IsShowExportRecord;
        private bool _IsShowBatch;
        private bool _IsShowEditRemark;
        private bool _IsShowJournal;
        private bool _IsShowBackCert;
        private bool _IsShowAttachment;
        private bool _IsShowAudit;
        private bool _IsShowBizTypeColumn;
        #endregion

        #region 属性

        /// <summary>
        /// Every command below is created in the constructor. Most single-row commands use
        /// CanDelete as CanExecute, which tests only for a current row or a non-null parameter, not
        /// for any permission.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand ResetCommand { get; private set; }
        public IDelegateCommand ExportCertificateCommand { get; private set; }
        public IDelegateCommand ExportRecordCommand { get; private set; }
        public IDelegateCommand PrintCertificateCommand { get; private set; }
        public IDelegateCommand PrintRecordCommand { get; private set; }
        public IDelegateCommand OpenSearchFlyoutCommand { get; private set; }
        public IDelegateCommand PreviewCertificateCommand { get; private set; }
        public IDelegateCommand PreviewRecordCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand BatchCommand { get; private set; }
        public IDelegateCommand EditRemarkCommand { get; private set; }
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public IDelegateCommand PreviewCommand { get; private set; }
        public IDelegateCommand PrintCommand { get; private set; }
        public IDelegateCommand ExportCommand { get; private set; }
        public IDelegateCommand BackupCommand { get; private set; }
        public IDelegateCommand BackupCertificateCommand { get; private set; }
        public IDelegateCommand BackupRecordCommand { get; private set; }
        public IDelegateCommand BackupPreviewCertificateCommand { get; private set; }
        public IDelegateCommand BackupPreviewRecordCommand { get; private set; }
        public IDelegateCommand BackupPrintCertificateCommand { get; private set; }
        public IDelegateCommand BackupPrintRecordCommand { get; private set; }
        public IDelegateCommand BackupExportCertificateCommand { get; private set; }
        public IDelegateCommand BackupExportRecordCommand { get; private set; }
        public IDelegateCommand OpenAttachmentWindowCommand { get; private set; }
        public IDelegateCommand DoubleClickCommand { get; private set; }
        public IDelegateCommand AuditCommand { get; private set; }
        /// <summary>
        /// These two have no CanExecute and are typed as concrete DelegateCommand. They are reached
        /// from the audit menu, which AuditCommand opens only when a current row exists.
        /// </summary>
        public DelegateCommand PassAuditCommand { get; private set; }
        public DelegateCommand NopassAuditCommand { get; private set; }
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }

        public bool IsOpenAuditMenu
        {
            get { return _IsOpenAuditMenu; }
            set { SetPropertyValue(ref _IsOpenAuditMenu, value, "IsOpenAuditMenu"); }
        }
        public ObservableCollection<CertificateDataView> CertificateList
        {
            get { return _CertificateList; }
            set { SetPropertyValue(ref _CertificateList, value, "CertificateList"); }
        }
        public CertificateDataView SelectedCertificateDataView
        {
            get { return _SelectedCertificateDataView; }
            set { SetPropertyValue(ref _SelectedCertificateDataView, value, "SelectedCertificateDataView"); }
        }
        /// <summary>
        /// The setter raises no change notification, so assigning a new collection here does not
        /// update bindings. SelectionChanged therefore edits the existing instance through Clear
        /// and Add.
        /// </summary>
        public ObservableCollection<CertificateDataView> SelectedCertList
        {
            get { return _SelectedCertList; }
            set { _SelectedCertList = value; }
        }
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, "UUTTypeNodeList"); }
        }
        public TreeViewNode SelectedUUTTypeNode
        {
            get { return _SelectedUUTTypeNode; }
            set
            {
                // A search starts only when SetPropertyValue reports a change and no navigation
                // message is being handled, so choosing the node that is already selected does not
                // search again.
                if (SetPropertyValue(ref _SelectedUUTTypeNode, value, "SelectedUUTTypeNode"))
                    if (!this.HandlingNavigationMessage)
                        Refresh();
            }
        }
        public bool HandlingNavigationMessage
        {
            get { return this._HandlingNavigationMessage; }
            set { this.SetPropertyValue<bool>(ref _HandlingNavigationMessage, value, "HandlingNavigationMessage"); }
        }

        /// <summary>
        /// CanExecute for the parameterless row commands. It looks only at the current row, so
        /// these commands stay enabled while SelectedCertList is empty, as long as a current row
        /// exists.
        /// </summary>
        private bool CanDelete()
        {
            if (SelectedCertificateDataView != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// CanExecute for the generic commands. It checks the command parameter the view passes,
        /// not SelectedCertificateDataView.
        /// </summary>
        private bool CanDelete(CertificateDataView certDataView)
        {
            if (certDataView != null)
            {
                return true;
            }
            return false;
        }

        private bool CanPrintLabel(CertificateDataView certDataView)
        {
            if (certDataView != null)
            {
                return MakerProvider.MakerInstance.Online();
            }
            return false;
        }

        public bool IsOpenPreviewMenu
        {
            get { return _IsOpenPreviewMenu; }
            set { SetPropertyValue(ref _IsOpenPreviewMenu, value, "IsOpenPreviewMenu"); }
        }

        public bool IsOpenPrintMenu
        {
            get { return _IsOpenPrintMenu; }
            set { SetPropertyValue(ref _IsOpenPrintMenu, value, "IsOpenPrintMenu"); }
        }

        public bool IsOpenExportMenu
        {
            get { return _IsOpenExportMenu; }
            set { SetPropertyValue(ref _IsOpenExportMenu, value, "IsOpenExportMenu"); }
        }

        public bool IsOpenBackupMenu
        {
            get { return _IsOpenBackupMenu; }
            set { SetPropertyValue(ref _IsOpenBackupMenu, value, "IsOpenBackupMenu"); }
        }

        public bool IsShowBackupRecord
        {
            get { return _IsShowBackupRecord; }
            set { SetPropertyValue(ref _IsShowBackupRecord, value, "IsShowBackupRecord"); }
        }

        public string BackupCacheDirectory
        {
            get { return _BackupCacheDirectory; }
            set { _BackupCacheDirectory = value; }
        }

        //==========搜索参数============

        // 下拉业务类型查询
        public List<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { SetPropertyValue(ref _BusinessTypeList, value, "BusinessTypeList"); }
        }

        public BusinessType SelectedBusinessType
        {
            get { return _SelectedBusinessType; }
            set { SetPropertyValue(ref _SelectedBusinessType, value, "SelectedBusinessType"); }
        }

        public string UUTName
        {
            get { return _UUTName; }
            set { SetPropertyValue(ref _UUTName, value, "UUTName"); }
        }
        public string RecordNo
        {
            get { return _RecordNo; }
            set { SetPropertyValue(ref _RecordNo, value, "RecordNo"); }
        }
        public string CertNo
        {
            get { return _CertNo; }
            set { SetPropertyValue(ref _CertNo, value, "CertNo"); }
        }
        public string Customer
        {
            get { return _Customer; }
            set { SetPropertyValue(ref _Customer, value, "Customer"); }
        }
        public string FactoryNo
        {
            get { return _FactoryNo; }
            set { SetPropertyValue(ref _FactoryNo, value, "FactoryNo"); }
        }
        public string SampleNo
        {
            get { return _SampleNo; }
            set { SetPropertyValue(ref _SampleNo, value, "SampleNo"); }
        }
        public string CustomNo
        {
            get { return _CustomNo; }
            set { SetPropertyValue(ref _CustomNo, value, "CustomNo"); }
        }
        public string ReserveNoOne
        {
            get { return _ReserveNoOne; }
            set { SetPropertyValue(ref _ReserveNoOne, value, "ReserveNoOne"); }
        }
        public string ReserveNoTwo
        {
            get { return _ReserveNoTwo; }
            set { SetPropertyValue(ref _ReserveNoTwo, value, "ReserveNoTwo"); }
        }
        public string Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, "Model"); }
        }
        public string Verifier
        {
            get { return _Verifier; }
            set { SetPropertyValue(ref _Verifier, value, "Verifier"); }
        }
        public string Operator
        {
            get { return _Operator; }
            set { SetPropertyValue(ref _Operator, value, "Operator"); }
        }
        // 下拉时间查询
        public List<string> DateSelectedList
        {
            get { return _DateSelectedList; }
            set { SetPropertyValue(ref _DateSelectedList, value, "DateSelectedList"); }
        }
        public int DateSelectedIndex
        {
            get { return _DateSelectedIndex; }
            set { SetPropertyValue(ref _DateSelectedIndex, value, "DateSelectedIndex"); }
        }
        public bool DatePickerEnable
        {
            get { return _DatePickerEnable; }
            set { SetPropertyValue(ref _DatePickerEnable, value, "DatePickerEnable"); }
        }
        public bool OpenSearchFlyout
        {
            get { return _OpenSearchFlyout; }
            set { SetPropertyValue(ref _OpenSearchFlyout, value, "OpenSearchFlyout"); }
        }
        public DateTime DatePickerLow
        {
            get { return _DatePickerLow; }
            set { SetPropertyValue(ref _DatePickerLow, value, "DatePickerLow"); }
        }
        public DateTime DatePickerTop
        {
            get { return _DatePickerTop; }
            set { SetPropertyValue(ref _DatePickerTop, value, "DatePickerTop"); }
        }
        public bool IsPrintCert
        {
            get { return _IsPrintCert; }
            set { SetPropertyValue(ref _IsPrintCert, value, "IsPrintCert"); }
        }
        public bool IsPrintLabel
        {
            get { return _IsPrintLabel; }
            set { SetPropertyValue(ref _IsPrintLabel, value, "IsPrintLabel"); }
        }

        public bool IsBackup
        {
            get { return _IsBackup; }
            set { SetPropertyValue(ref _IsBackup, value, "IsBackup"); }
        }

        public List<string> IsCertPrintList
        {
            get { return _IsCertPrintList; }
            set { SetPropertyValue(ref _IsCertPrintList, value, "IsCertPrintList"); }
        }
        public int IsCertPrintSelectedIndex
        {
            get { return _IsCertPrintSelectedIndex; }
            set { SetPropertyValue(ref _IsCertPrintSelectedIndex, value, "IsCertPrintSelectedIndex"); }
        }
        public List<string> IsLabelPrintList
        {
            get { return _IsLabelPrintList; }
            set { SetPropertyValue(ref _IsLabelPrintList, value, "IsLabelPrintList"); }
        }
        public int IsLabelPrintSelectedIndex
        {
            get { return _IsLabelPrintSelectedIndex; }
            set { SetPropertyValue(ref _IsLabelPrintSelectedIndex, value, "IsLabelPrintSelectedIndex"); }
        }

        //是否备份证书 (打印证书) (打印标签) (上传证书) (上传记录) 证书预览 记录预览
        public List<string> IsBackUpList
        {
            get { return _IsBackUpList; }
            set { SetPropertyValue(ref _IsBackUpList, value, "IsBackUpList"); }
        }
        public int IsBackUpSelectedIndex
        {
            get { return _IsBackUpSelectedIndex; }
            set { SetPropertyValue(ref _IsBackUpSelectedIndex, value, "IsBackUpSelectedIndex"); }
        }
        public List<string> AuditStatusList
        {
            get { return _AuditStatusList; }
            set { SetPropertyValue(ref _AuditStatusList, value, "AuditStatusList"); }
        }
        public int AuditStatusSelectedIndex
        {
            get { return _AuditStatusSelectedIndex; }
            set { SetPropertyValue(ref _AuditStatusSelectedIndex, value, "AuditStatusSelectedIndex"); }
        }

        /// <summary>
        /// Filled by MEF composition after construction and null before it. Used for the remark
        /// editor, through ModuleManager, and for the backup progress dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;


        /// <summary>
        /// A second import of the same contract, used only to show the attachment dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizerBackup = null;

        public bool IsShowSearch
        {
            get { return _IsShowSearch; }
            set { SetPropertyValue(ref _IsShowSearch, value, "IsShowSearch"); }
        }

        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); }
        }

        public bool IsShowPreviewCer
        {
            get { return _IsShowPreviewCer; }
            set { SetPropertyValue(ref _IsShowPreviewCer, value, "IsShowPreviewCer");; }
        }

        public bool IsShowPreviewRecord
        {
            get { return _IsShowPreviewRecord; }
            set { SetPropertyValue(ref _IsShowPreviewRecord, value, "IsShowPreviewRecord"); }
        }

        public bool IsShowPrintCer
        {
            get { return _IsShowPrintCer; }
            set { SetPropertyValue(ref _IsShowPrintCer, value, "IsShowPrintCer"); }
        }

        public bool IsShowPrintRecord
        {
            get { return _IsShowPrintRecord; }
            set { SetPropertyValue(ref _IsShowPrintRecord, value, "IsShowPrintRecord"); }
        }

        public bool IsShowBarCode
        {
            get { return _IsShowBarCode; }
            set { SetPropertyValue(ref _IsShowBarCode, value, "IsShowBarCode"); }
        }

        public bool IsShowExportCer
        {
            get { return _IsShowExportCer; }
            set { SetPropertyValue(ref _IsShowExportCer, value, "IsShowExportCer"); }
        }

        public bool IsShowExportRecord
        {
            get { return _IsShowExportRecord; }
            set { SetPropertyValue(ref _IsShowExportRecord, value, "IsShowExportRecord"); }
        }

        public bool IsShowBatch
        {
            get { return _IsShowBatch; }
            set { SetPropertyValue(ref _IsShowBatch, value, "IsShowBatch"); }
        }

        public bool IsShowEditRemark
        {
            get { return _IsShowEditRemark; }
            set { SetPropertyValue(ref _IsShowEditRemark, value, "IsShowEditRemark"); }
        }

        public bool IsShowJournal
        {
            get { return _IsShowJournal; }
            set { SetPropertyValue(ref _IsShowJournal, value, "IsShowJournal"); }
        }

        public bool IsShowBackCert
        {
            get { return _IsShowBackCert; }
            set { SetPropertyValue(ref _IsShowBackCert, value, "IsShowBackCert"); }
        }

        public bool IsShowAttachment
        {
            get { return _IsShowAttachment; }
            set { SetPropertyValue(ref _IsShowAttachment, value, "IsShowAttachment"); }
        }

        public bool IsShowAudit
        {
            get { return _IsShowAudit; }
            set { SetPropertyValue(ref _IsShowAudit, value, "IsShowAudit"); }
        }

        public bool IsShowBizTypeColumn
        {
            get { return _IsShowBizTypeColumn; }
            set { SetPropertyValue(ref _IsShowBizTypeColumn, value, "IsShowBizTypeColumn"); }
        }
        #endregion
        
        #region 构造函数

        // =============================
        // ***** 构造方式 *****
        // =============================
        public UploadingCertificateViewModel()
        {
            // Commands are wired first. The option lists and the business type list are built
            // next, before Reset, so that Reset's index and first-entry assignments point at
            // entries that already exist.
            RefreshCommand = new DelegateCommand(Refresh);
            SearchCommand = new DelegateCommand(Search);
            ResetCommand = new DelegateCommand(Reset);
            // The generic commands take the row as the command parameter and act on that row, not
            // on the current row.
            ExportCertificateCommand = new DelegateCommand<CertificateDataView>(ExportCertificate, CanDelete);
            ExportRecordCommand = new DelegateCommand<CertificateDataView>(ExportRecord, CanDelete);
            PrintCertificateCommand = new DelegateCommand<CertificateDataView>(PrintCertificate, CanDelete);
            PrintRecordCommand = new DelegateCommand<CertificateDataView>(PrintRecord, CanDelete);
            PreviewCertificateCommand = new DelegateCommand<CertificateDataView>(PreviewCertificate, CanDelete);
            PreviewRecordCommand = new DelegateCommand<CertificateDataView>(PreviewRecord, CanDelete);
            DeleteCommand = new DelegateCommand(Delete, CanDelete);
            // Enabled for as long as SelectedCertList has not been replaced with null. The field
            // initializer makes it non-null from the start.
            BatchCommand = new DelegateCommand(Batch, () => SelectedCertList != null);
            EditRemarkCommand = new DelegateCommand(EditRemark, CanDelete);
            // Each invocation flips the flyout flag, so the same command both opens and closes the
            // search flyout.
            OpenSearchFlyoutCommand = new DelegateCommand(() => { OpenSearchFlyout = !OpenSearchFlyout; });
            // The view passes the grid's SelectionChangedEventArgs, from which SelectedCertList is
            // rebuilt.
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            PreviewCommand = new DelegateCommand(Preview, CanDelete);
            PrintCommand = new DelegateCommand(Print, CanDelete);
            ExportCommand = new DelegateCommand(Export, CanDelete);
            BackupCommand = new DelegateCommand(Backup, CanDelete);
            BackupCertificateCommand = new DelegateCommand(BackupCertificate, CanDelete);
            BackupRecordCommand = new DelegateCommand(BackupRecord, CanDelete);
            BackupPreviewCertificateCommand = new DelegateCommand(BackupPreviewCertificate, CanDelete);
            BackupPreviewRecordCommand = new DelegateCommand(BackupPreviewRecord, CanDelete);
            BackupPrintCertificateCommand = new DelegateCommand(BackupPrintCertificate, CanDelete);
            BackupPrintRecordCommand = new DelegateCommand(BackupPrintRecord, CanDelete);
            BackupExportCertificateCommand = new DelegateCommand(BackupExportCertificate, CanDelete);
            BackupExportRecordCommand = new DelegateCommand(BackupExportRecord, CanDelete);

            OpenAttachmentWindowCommand = new DelegateCommand(OpenAttachmentWindow, CanDelete);
            // The mouse event args are needed so DoubleClick can tell which element was under the
            // pointer and mark the event handled.
            DoubleClickCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(DoubleClick);
            AuditCommand = new DelegateCommand(Audit, CanDelete);

            PassAuditCommand = new DelegateCommand(PassAudit);
            NopassAuditCommand = new DelegateCommand(NoPassAudit);

            // The tree's selection event routes the new node into SelectedUUTTypeNode, which
            // starts a search through its setter.
            OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<Object>>(OnSelectedItemChanged);

            DateSelectedList = AddDateSearchCondition();

            IsCertPrintList = GetPrintCondition();
            IsLabelPrintList = GetPrintCondition();
            IsBackUpList = GetBackupCondition();
            // Index 0 is an empty string, so the blank choice sits first and matches the 0 that
            // Reset assigns.
            AuditStatusList = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOTAUDIT"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_PASS"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_AUDITSTATUS_NOPASS") };
            BusinessTypeList = BusinessType.GetAllTypes().ToList();
            // A blank placeholder with TypeID -1 is inserted at index 0, and Reset selects it as
            // the default business type.
            BusinessTypeList.Insert(0, new BusinessType() { TypeName = "", TypeID = -1 });

            this.UUTTypeNodeList = UUTTypeTreeViewHelper.GetUUTTypeNodeList(UUTTypePermissionLevel.Hard);
            // Reset runs before any node is selected, so the first search below uses the default
            // criteria: a 30-day window and backup index 2.
            Reset();

            // The guard checks only that a root exists. The indexing below also needs the first
            // root to have a child that itself has a child, or it throws.
            if (UUTTypeNodeList != null && UUTTypeNodeList.Count > 0)
            {
                // HandlingNavigationMessage is still false at construction, so this assignment
                // starts the first background search through the property setter.
                this.SelectedUUTTypeNode = UUTTypeNodeList[0].Nodes[0].Nodes[0];
                this.SelectedUUTTypeNode.SelectAndExpand();
            }
        }

        #endregion
        #region 构造方法

        /// <summary>
        /// 初始化模块。
        /// </summary>
        /// <param name="app">application instance</param>
        /// <param name="moduleInfo">module info</param>
        public override void Initialize(IApp app, ModuleInfo moduleInfo)
        {
            // The base call runs first so that module state, such as App used in SetAuthoritys, is
            // set up before the flags below.
            base.Initialize(app, moduleInfo);
            this.IsHideInstrumentTypes = ACalInstallerProfile.Current.IsHideDataCenterInstrumentTypes;

            // The navigation flag is copied from the module info and then cleared there, so it
            // applies to this one initialization only.
            this.HandlingNavigationMessage = moduleInfo.IsHandlingNavigationMessage;
            moduleInfo.IsHandlingNavigationMessage = false;

            // Without a pending navigation message the tree is reset to its root node, fully
            // expanded. If that node differs from the current one, the setter starts a new search.
            // With a pending message the selection is left as it is and no search runs here.
            if (!this.HandlingNavigationMessage)
            {
                this.SelectedUUTTypeNode = UUTTypeTreeViewHelper.SelectAndFullyRecursiveExpandUUTTypeRootNode(UUTTypeNodeList);
            }
        }

        #endregion

        #region 方法


        /// <summary>
        /// Searches only when a tree node is selected. Otherwise CertificateList becomes null and
        /// the grid empties.
        /// </summary>
        public void Refresh()
        {
            if (SelectedUUTTypeNode != null)
            {
                SearchCerts();
            }
            else
            {
                CertificateList = null;
            }
        }
        /// <summary>
        /// A new value that is not a TreeViewNode becomes null through the as cast, which makes
        /// Refresh clear the list.
        /// </summary>
        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            this.SelectedUUTTypeNode = e.NewValue as TreeViewNode;
        }

        /// <summary>
        /// 查询
        /// </summary>
        public void Search()
        {
            try
            {
                // SearchCerts catches errors inside its own thread, so this catch sees only
                // failures in creating or starting that thread.
                SearchCerts();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 查询数据，并利用线程隔离异常
        /// </summary>
        public void SearchCerts()
        {
            // The lambda reads the search properties when the thread runs, not when SearchCerts is
            // called. A field changed in that short gap is therefore used by this search.
            Thread thread = new Thread(() =>
                {
                    try
                    {
                        // The wait flag is raised on the worker thread, and the finally block
                        // lowers it again even when the query or sequencing throws.
                        this.IsWaittingStatus = true;
                        // Every filter is passed by position, so the argument order must match the
                        // DAO's parameter list exactly. The final empty string is passed as is.
                        this.CertificateList = CertificateDataViewDAO.GetDataByCondition(SelectedUUTTypeNode, SelectedBusinessType,
                            UUTName, RecordNo, CertNo, Customer, FactoryNo, SampleNo, CustomNo, ReserveNoOne,
                            ReserveNoTwo, Model, Verifier, Operator, DateSelectedIndex, DatePickerLow,
                            DatePickerTop, IsCertPrintSelectedIndex, IsLabelPrintSelectedIndex, IsBackUpSelectedIndex,
                            AuditStatusSelectedIndex, "");
                        // The sequenced collection replaces the query result, so the grid binds to
                        // the list SequencingService returns.
                        CertificateList = SequencingService.SetCollectionSequence(CertificateList);
                        // Selection is marshalled to the UI thread. An empty result leaves no
                        // current row, which disables the CanDelete-gated commands.
                        DispatcherInvoke(() =>
                        {
                            SelectedCertificateDataView = CertificateList.Count > 0 ? CertificateList[0] : null;
                        });
                    }
                    catch (Exception ex)
                    {
                        Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
                    }
                    finally
                    {
                        this.IsWaittingStatus = false;
                    }
                });

            // A background thread does not keep the process alive at shutdown. Setting its culture
            // makes localized strings produced on it match the UI language.
            thread.IsBackground = true;
            ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Takes the first business type, which is the blank placeholder inserted in the
            // constructor, or the default value when the list is null or empty.
            SelectedBusinessType = (BusinessTypeList == null || BusinessTypeList.Count <= 0) ? default(BusinessType) : BusinessTypeList[0];
            // All twelve text filters are cleared to empty strings in one chained assignment.
            Verifier = Model = CustomNo = SampleNo = FactoryNo = Customer = CertNo = RecordNo = UUTName = Operator = ReserveNoOne = ReserveNoTwo = string.Empty;
            DatePickerTop = DateTime.Now;
            // The default window runs from now minus 30 days up to now, and it is recomputed on
            // every Reset.
            DatePickerLow = DateTime.Now.AddDays(-30);
            // The pickers are disabled together with date index 0, the same pairing
            // SelectedIndexChange keeps.
            DatePickerEnable = false;
            DateSelectedIndex = 0;
            IsCertPrintSelectedIndex = IsLabelPrintSelectedIndex = 0;
            AuditStatusSelectedIndex = 0;
            // 2 is the third entry, the localized "no" in IsBackUpList, not the blank entry at 0.
            IsBackUpSelectedIndex = 2;
        }

        /// <summary>
        /// 删除选中证书
        /// </summary>
        public void Delete()
        {
            try
            {
                // Only a Yes answer goes on. Any other result leaves the data untouched and writes
                // no log.
                if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DELECTDATA")) == MessageBoxResult.Yes)
                {
                    // Deletes the whole multi-selection, not just the current row. A new search
                    // runs only when the DAO reports success and a tree node is selected.
                    if (CertificateDataViewDAO.Delete(SelectedCertList))
                    {
                        if (SelectedUUTTypeNode != null)
                            SearchCerts();
                    }
                    // The log entry is built from SelectedCertList, the same rows passed to the
                    // delete.
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        private void Preview()
        {
            // Previews the current row only, while Print works on the whole multi-selection.
            PreviewCertificate(SelectedCertificateDataView);
        }

        /// <summary>
        /// 证书预览
        /// </summary>
        /// <param name="certDataView"></param>
        public void PreviewCertificate(CertificateDataView certDataView)
        {
            CertificatePreviewHelper.PreviewCert(certDataView, false, false);
        }

        /// <summary>
        /// 记录预览
        /// </summary>
        /// <param name="certDataView"></param>
        public void PreviewRecord(CertificateDataView certDataView)
        {
        }

        /// <summary>
        /// 双击预览
        /// </summary>
        public void DoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {

            //解决双击分页滚动预览的问题
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                // Double-clicks on a scroll viewer or a column header are marked handled without a
                // preview, so fast clicks on the scrollbar or on a header do not open a
                // certificate.
                e.Handled = true;
                return;
            }

            // With no current row the method returns without marking the event handled.
            if (SelectedCertificateDataView == null)
                return;

            // Uses the current row, not the item under the pointer, so the preview shows whatever
            // the grid most recently made current.
            PreviewCertificate(SelectedCertificateDataView);
            e.Handled = true;
        }
        private void Export()
        {

            // Exports only the current row, using the shared certHelper instance.
            certHelper.ExportCertificate(SelectedCertificateDataView);

        }

        /// <summary>
        /// 判断是否记录相应日志
        /// </summary>
        public void AddSystemLog(string operationTypeResxName)
        {
            // Nothing is written unless global system logging is on. In that case the log holds
            // each selected row's DataNumber and CertNo in selection order.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog syslog = new SystemLog();
                string moduleClassName = LanguageHelper.Instance.GetString("MODULE_CLASS_CALCERTIFICATES");
                // With an empty selection the type name stays an empty string and both number
                // lists are empty.
                string uutTypeName = "";
                List<string> strNoList = new List<string>();
                List<string> CertNoList = new List<string>();
                foreach (CertificateDataView certData in SelectedCertList)
                {
                    strNoList.Add(certData.DataNumber);
                    CertNoList.Add(certData.CertNo);
                    // Overwritten on each pass, so the log records the type of the last selected
                    // row. For example, rows of type 3 and then type 5 log the name of type 5.
                    uutTypeName = UUTTypeHelper.GetUUTType((int)certData.UUTTypeID).Name;

                }
                // The argument is a resource key, not display text, and callers pass keys with
                // several different prefixes.
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                syslog = SystemLog.CreateLog(moduleClassName, uutTypeName, operationType, strNoList, CertNoList, null);
                SystemLogDAO systemLogDAO = new SystemLogDAO();
                systemLogDAO.AddLog(syslog);
            }
        }

        /// <summary>
        /// 证书导出
        /// </summary>
        /// <param name="certDataView"></param>
        public void ExportCertificate(CertificateDataView certDataView)
        {
            certHelper.ExportCertificate(certDataView);
        }

        /// <summary>
        /// 记录导出
        /// </summary>
        /// <param name="certDataView"></param>
        public void ExportRecord(CertificateDataView certDataView)
        { }

        /// <summary>
        /// 打印证书 20130821
        /// </summary>
        private void Print()
        {
            // Prints the multi-selection. The single-row PrintCertificate overload is used only by
            // PrintCertificateCommand.
            PrintCertificate(SelectedCertList);
        }

        /// <summary>
        /// 证书打印
        /// </summary>
        /// <param name="certDataView"></param>
        public void PrintCertificate(CertificateDataView certDataView)
        {
            certHelper.PrintCertificate(certDataView);
        }

        /// <summary>
        /// 证书打印
        /// </summary>
        /// <param name="certDataViewList"></param>
        public void PrintCertificate(ObservableCollection<CertificateDataView> certDataViewList)
        {
            // A null or empty collection returns silently, without a message.
            if (certDataViewList == null)
                return;
            if (certDataViewList.Count <= 0)
                return;
            certHelper.PrintCertificate(certDataViewList);
        }

        /// <summary>
        /// 记录打印
        /// </summary>
        /// <param name="certDataView"></param>
        public void PrintRecord(CertificateDataView certDataView)
        { }

        /// <summary>
        /// 批量操作
        /// </summary>
        private void Batch()
        {
            ObservableCollection<CertificateDataView> batchList = new ObservableCollection<CertificateDataView>();

            foreach (CertificateDataView item in CertificateList)
            {
                batchList.Add(CloneHelper.CloneObject(item) as CertificateDataView);
            }

        }
        public void EditRemark()
        {
            try
            {
                // The editor opens with the current remark. A null current row throws here, and
                // the catch below handles it.
                AttachmentRemarkEditViewModel remarkViewModel = new AttachmentRemarkEditViewModel(SelectedCertificateDataView.CertRemark);
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Modules_Attachment_AttachmentRemarkEditView",
                                                            remarkViewModel);
                // Only an explicit true result counts. A false or null result from a cancelled or
                // closed dialog leaves the row unchanged.
                if (result != null && result == true)
                {
                    // The row is changed in memory before Update is called, so if Update throws,
                    // the grid still shows the new remark.
                    SelectedCertificateDataView.CertRemark = remarkViewModel.Remark;
                    CertificateDataViewDAO.Update(SelectedCertificateDataView);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        /// <summary>
        /// 备份操作
        /// </summary>
        public void Backup()
        {
            try
            {
                // Opens the backup popup with the record options hidden. The popup's sub-commands
                // do the actual backup.
                IsOpenBackupMenu = true;
                IsShowBackupRecord = false;
            }
            catch
            {
            }
        }
        /// <summary>
        /// 备份选中的证书
        /// </summary>
        public void BackupCertificate()
        {
            // The user is asked once, at the first certificate in the list that already has a
            // backup path. Declining cancels the whole backup, and accepting stops the scan. Only
            // the rows in SelectedCertList are then passed on.
            for (int i = 0; i < SelectedCertList.Count; i++)
            {
                if (!String.IsNullOrEmpty(SelectedCertList[i].CertBackupPath))
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_FILESBACKUPALREADYEXISTS")) !=
                    MessageBoxResult.Yes)
                        return;
                    break;
                }
            }
            // The progress dialog receives the live SelectedCertList, and the summary below counts
            // failures against that same list.
            Cal2.Wpf.Business.ViewModels.BackupFileProgressViewModel viewModel = new Business.ViewModels.BackupFileProgressViewModel(SelectedCertList);
            var result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_BackupFileProgressView", viewModel);
            // After a true result, the success count is clamped at 0 and failures are the rest of
            // the selection. With 5 rows and 3 successes the message shows 3 and 2, and with a
            // count of -1 it shows 0 and 5.
            if (result != null && result.Value)
            {
                int count = viewModel.BackupSuccessCount;
                if (count < 0)
                    count = 0;
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                        string.Format( LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BACKUP_FINISH"),
                                                       count,SelectedCertList.Count-count));
                // Reloads only when at least one file was backed up, so the rows show their new
                // backup paths.
                if(count>0)
                    Refresh();
            }
            else
            {
                // A success count of -1 suppresses the error box. Any other count with a false or
                // null dialog result shows the upload error.
                if (viewModel.BackupSuccessCount != -1)
                    ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
            }
        }
        /// <summary>
        /// 备份选中的记录
        /// </summary>
        public void BackupRecord()
        {
            try
            {
                // Looks only at the current row's record backup path, not at the multi-selection.
                // A declined prompt returns before any log is written.
                if (!String.IsNullOrEmpty(SelectedCertificateDataView.RecordBackupPath))
                {
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BACKUPALREADYEXISTS")) !=
                    MessageBoxResult.Yes)
                        return;
                }
                AddSystemLog("LANG_MODULE_CERTIFICATE_UPLOADRECORD");
            }
            catch (Exception ex)
            {
                // Unlike the other backup actions, errors here are written to Cal2Logger and shown
                // as the upload error, instead of going to ExceptionHelper.
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowResxError("LANG_MODULE_CERTIFICATE_UPLOADERROR");
            }
        }
        /// <summary>
        /// 预览备份证书
        /// </summary>
        public void BackupPreviewCertificate()
        {
            try
            {
                // A row that has never been backed up gets an info message and returns before any
                // download or log.
                if (String.IsNullOrEmpty(SelectedCertificateDataView.CertBackupPath))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_ISNOTBACKUPCERT");
                    return;
                }
                string path = "";
                // The download writes the local file path into path. The preview runs only when
                // the download reports success, but the log entry below is written either way.
                if (CertificateFileHelper.DownloadCertificateFile(SelectedCertificateDataView, ref path))
                {
                    CertificatePreviewHelper.PreviewCertFile(path);
                }
                AddSystemLog("LANG_MODULE_CERTIFICATE_BACKUPPREVIEWCERT");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 预览备份记录
        /// </summary>
        public void BackupPreviewRecord()
        {
            try
            {
                // A row without a record backup path shows an info message and returns before the
                // log entry.
                if (String.IsNullOrEmpty(SelectedCertificateDataView.RecordBackupPath))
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
        /// 打印备份证书
        /// </summary>
        public void BackupPrintCertificate()
        {
            try
            {
                if (String.IsNullOrEmpty(SelectedCertificateDataView.CertBackupPath))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_ISNOTBACKUPCERT");
                    return;
                }
                string path = "";
                // Same download pattern as the preview: the file goes to PrintHelper.PrintPDF only
                // when the download succeeds, and the log entry is written either way.
                if (CertificateFileHelper.DownloadCertificateFile(SelectedCertificateDataView, ref path))
                {
                    Cal2.Wpf.Business.Helper.PrintHelper.PrintPDF(path);
                }
                AddSystemLog("LANG_MODULE_CERTIFICATE_BACKUPPRINTCERT");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 打印备份记录
        /// </summary>
        public void BackupPrintRecord()
        {
            try
            {
                // A row without a record backup path shows an info message and returns before the
                // log entry.
                if (String.IsNullOrEmpty(SelectedCertificateDataView.RecordBackupPath))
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
        /// 导出备份证书
        /// </summary>
        public void BackupExportCertificate()
        {
            try
            {
                if (String.IsNullOrEmpty(SelectedCertificateDataView.CertBackupPath))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_ISNOTBACKUPCERT");
                    return;
                }
                string path = "";
                // A failed download skips the save dialog and shows the export-error message
                // instead.
                if (CertificateFileHelper.DownloadCertificateFile(SelectedCertificateDataView, ref path))
                {
                    System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                    // The extension is compared in upper case, so "report.Pdf" gets the pdf
                    // filter. Any other extension, or none, gets the xls filter.
                    if (System.IO.Path.GetExtension(path).ToUpper() == ".PDF")
                    {
                        dialog.Filter = ".pdf|*.pdf";
                    }
                    else
                    {
                        dialog.Filter = ".xls|*.xls";
                    }
                    // The save dialog suggests the downloaded file's own name.
                    dialog.FileName = System.IO.Path.GetFileName(path);
                    // Any result other than Cancel counts as confirmation. The copy overwrites an
                    // existing target, and the log entry follows only a completed copy.
                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                    {
                        System.IO.File.Copy(path, dialog.FileName, true);
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));

                        AddSystemLog("LANG_MODULE_CERTIFICATE_BACKUPEXPORTCERT");
                    }
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILEERROR"));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }
        /// <summary>
        /// 导出备份记录
        /// </summary>
        public void BackupExportRecord()
        {
            try
            {
                // A row without a record backup path shows an info message and returns.
                if (String.IsNullOrEmpty(SelectedCertificateDataView.RecordBackupPath))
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

        private void SelectionChanged(SelectionChangedEventArgs e)
        {
            try
            {
                // Rows leaving the selection have their IsSelected flag cleared first, before the
                // list is rebuilt below.
                if (e.RemovedItems != null)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        ((CertificateDataView)item).IsSelected = false;
                    }
                }
                // The list is rebuilt from the grid's full SelectedItems, not only from
                // AddedItems, so after each event it matches everything currently selected. This
                // requires e.Source to be the DataGrid whose items are CertificateDataView rows.
                if (e.AddedItems != null)
                {
                    SelectedCertList.Clear();
                    foreach (object item in ((DataGrid)e.Source).SelectedItems)
                    {
                        ((CertificateDataView)item).IsSelected = true;
                        ((CertificateDataView)item).Status = PrintWorkingStatus.Pause;
                        SelectedCertList.Add((CertificateDataView)item);
                    }
                }
            }
            catch
            {

            }
        }
        //获取打印条件
        private List<string> GetPrintCondition()
        {
            // Index 0 is blank, 1 is yes and 2 is no. The same layout serves both the certificate
            // and the label print filters, and the DAO receives the chosen index as an int.
            List<string> isPrintList = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };

            return isPrintList;
        }
        //获取备份条件
        private List<string> GetBackupCondition()
        {
            // Same blank/yes/no layout as the print filters. Reset selects index 2 from this list.
            List<string> isBackup = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES"), LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO") };

            return isBackup;
        }
        //添加时间查询条件
        private List<string> AddDateSearchCondition()
        {
            // Index 0 is blank, and 1 to 4 pick which date field the picker range applies to.
            // DateSelectedIndex goes to the DAO by position, so reordering this list changes which
            // date is searched.
            List<string> DateSelectedList = new List<string>() { "", LanguageHelper.Instance.GetString("LANG_DATETIME_BUILDDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_VER_CALDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE"), LanguageHelper.Instance.GetString("LANG_DATETIME_AUDITINGDATE") };
            return DateSelectedList;
        }

        /// <summary>
        /// 选择时间下拉框
        /// </summary>
        public void SelectedIndexChange()
        {
            // Any non-zero index enables the pickers, and the blank entry at 0 disables them
            // again.
            if (DateSelectedIndex == 0)
                DatePickerEnable = false;
            else
                DatePickerEnable = true;
        }

        /// <summary>
        /// 根据权限表设置权限
        /// </summary>
        public override void SetAuthoritys()
        {
            // Each IsShow flag comes straight from one permission key. Bindings update because
            // every setter raises its change notification.
            IsShowSearch = App.HasAuthority("Auth_Module_Class_CalCertificates_Search");
            IsShowDelete = App.HasAuthority("Auth_Module_Class_CalCertificates_Delete");
            IsShowPreviewCer = App.HasAuthority("Auth_Module_Class_CalCertificates_PreviewCertificate");
            IsShowPreviewRecord = App.HasAuthority("Auth_Module_Class_CalCertificates_PreviewRecord");
            IsShowPrintCer = App.HasAuthority("Auth_Module_Class_CalCertificates_PrintCertificate");
            IsShowPrintRecord = App.HasAuthority("Auth_Module_Class_CalCertificates_PrintRecord");
            IsShowBarCode = App.HasAuthority("Auth_Module_Class_CalCertificates_BarCode");
            IsShowExportCer = App.HasAuthority("Auth_Module_Class_CalCertificates_ExportCertificate");
            IsShowExportRecord = App.HasAuthority("Auth_Module_Class_CalCertificates_ExportRecord");
            IsShowEditRemark = App.HasAuthority("Auth_Module_Class_CalCertificates_EditRemark");
            // The batch flag is read from the BatchExport permission key.
            IsShowBatch = App.HasAuthority("Auth_Module_Class_CalCertificates_BatchExport");
            IsShowJournal = App.HasAuthority("Auth_Module_Class_CalCertificates_Journal");
            IsShowBackCert = App.HasAuthority("Auth_Module_Class_CalCertificates_BackCert");
            IsShowAttachment = App.HasAuthority("Auth_Module_Class_CalCertificates_Attachment");
            IsShowAudit = App.HasAuthority("Auth_Module_Class_CalCertificates_Audit");

            // The business type column is shown only when the product's company equals this one
            // enum value, whatever the user's permissions.
            IsShowBizTypeColumn = ACalProductInfo.Company == CompanyName.AlbeRa;
        }

        public void OpenAttachmentWindow()
        {
            // The attachment type is set in a global before the attachment view model is built, so
            // that view model reads it from shared state rather than from a parameter.
            GlobalParam.Instance.AttType = "Certificate";
            AttachmentViewModel resultViewModel = new AttachmentViewModel(SelectedCertificateDataView.CertID);
            // A close request is raised on this view model before the attachment dialog opens. The
            // dialog then runs through the second imported visualizer.
            this.RaiseCloseRequest(true);
            bool? result = _uiVisualizerBackup.ShowDialog("Cal2UI_Modules_Attachment_AttachmentView", resultViewModel);
            // The log entry is written after the dialog closes, whatever it returned.
            AddSystemLog("LANG_MODULE_ACCESSORYMANAGER");
        }

        private void Audit()
        {
            // Only opens the audit popup. PassAudit and NoPassAudit do the work and close it
            // again.
            this.IsOpenAuditMenu = true;
        }

        private void PassAudit()
        {
            this.IsOpenAuditMenu = false;
            // Audits the current row with the current time and the logged-in user's full name,
            // where true means passed. On success the list reloads so the new audit status shows.
            bool result = CertificateDataViewDAO.AuditCertificate(SelectedCertificateDataView.CertID, DateTime.Now, GlobalParam.Instance.LoginUser.FullName, true);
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
        private void NoPassAudit()
        {
            this.IsOpenAuditMenu = false;
            // Same call with false for not passed. It shows the same success message as PassAudit
            // when the DAO accepts it.
            bool result = CertificateDataViewDAO.AuditCertificate(SelectedCertificateDataView.CertID, DateTime.Now, GlobalParam.Instance.LoginUser.FullName, false);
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
    }
}
