/*
 * Drives a batch audit and approval window over a fixed set of calibration records chosen
 * elsewhere. The constructor wires the commands and picks the auditor and approver defaults from
 * the current user and a global permission. It then reloads the records by DataID and wraps each
 * one in a selectable row binding. The Pass, UnPass, Approval and AuditAndApproval commands each
 * start a background thread that runs BatchAudit over the checked rows, then refreshes the list
 * and reports skipped records through the dispatcher. The edit and preview commands open a dialog
 * for a single row, and editing always reloads the list afterwards. IsSelecting keeps the
 * select-all setter and the per-row handler from resetting each other.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using System;
using Cal2.Core.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cal2.Wpf.Business.ViewModels;
using User = Cal2.DomainModel.User;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// Holds both the raw record views and their row bindings. Every refresh rebuilds the bindings
    /// from a fresh database read while keeping the rows' checked state.
    /// </summary>
    public class BatchAuditRecordViewModel : ModuleViewModel
    {
        /// <summary>
        /// Filled by composition through the Import attribute, not by the constructor. It is only
        /// used by EditeRecord to show the data program dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region 命令

        /// <summary>
        /// Every command is created in the constructor; the property setters are private so the
        /// bindings cannot be swapped afterwards.
        /// </summary>
        public IDelegateCommand PassCommand { get; private set; }
        public IDelegateCommand UnPassCommand { get; private set; }
        public IDelegateCommand ApprovalCommand { get; private set; }
        public IDelegateCommand AuditAndApprovalCommand { get; private set; }
        /// <summary>
        /// The row commands receive the clicked row's CalibrationRecordViewBinding as their
        /// parameter.
        /// </summary>
        public IDelegateCommand CalRecordCheckedChangedCommand { get; private set; }
        public IDelegateCommand EditRecordCommand { get; private set; }
        public IDelegateCommand PreviewRecordCommand { get; private set; }
        public IDelegateCommand PreviewCertificateCommand { get; private set; }
        #endregion

        #region 审核属性

        /// <summary>
        /// Filled once in the constructor from UserHelper.Auditors.
        /// </summary>
        private ObservableCollection<string> _Auditers;
        /// <summary>
        /// 审核员列表
        /// </summary>
        public ObservableCollection<string> Auditors
        {
            get { return _Auditers; }
            set
            {
                SetPropertyValue(ref _Auditers, value, () => Auditors);
            }
        }


        /// <summary>
        /// Defaults to the current user's full name when that name is in Auditors, otherwise to the
        /// first auditor. An empty list leaves it null, and BatchAudit then returns false without
        /// doing anything.
        /// </summary>
        private string _SelectedAuditor;
        /// <summary>
        /// 选择的审核员
        /// </summary>
        public string SelectedAuditor
        {
            get { return _SelectedAuditor; }
            set
            {
                SetPropertyValue(ref _SelectedAuditor, value, () => SelectedAuditor);
            }
        }

        /// <summary>
        /// The constructor overwrites this default with GlobalParam.IsPermitChangeAuditor. When
        /// true, BatchAudit records SelectedAuditor, SelectedApprover and the chosen dates; when
        /// false, it records the current user's full name and the current time for both roles.
        /// </summary>
        private bool _IsEditableAuditor = true;
        /// <summary>
        /// 是否允许编辑审核员
        /// </summary>
        public bool IsEditableAuditor
        {
            get { return _IsEditableAuditor; }
            set
            {
                SetPropertyValue(ref _IsEditableAuditor, value, () => IsEditableAuditor);
            }
        }

        /// <summary>
        /// Captured when the view model is built. BatchAudit uses DateTime.Now instead when
        /// IsEditableAuditor is false or this is null.
        /// </summary>
        private DateTime? _AuditDate = DateTime.Now;
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime? AuditDate
        {
            get { return _AuditDate; }
            set
            {
                SetPropertyValue(ref _AuditDate, value, () => AuditDate);
            }
        }

        /// <summary>
        /// Computed on every read and never raises a change notification. It is separate from
        /// IsShowApproval, which the constructor sets.
        /// </summary>
        public bool IsShowApprove
        {
            get
            {
                // Approval is shown only when the product company is DRARONO.
                return ACalProductInfo.Company == CompanyName.DRARONO;
            }
        }


        private ObservableCollection<string> _Approvers;
        /// <summary>
        /// 批准人列表
        /// </summary>
        public ObservableCollection<string> Approvers
        {
            get { return _Approvers; }
            set
            {
                SetPropertyValue(ref _Approvers, value, () => Approvers);
            }
        }

        /// <summary>
        /// Defaulted in the constructor from Approvers, using the same current-user-or-first rule
        /// as SelectedAuditor.
        /// </summary>
        private string _SelectedApprover;
        /// <summary>
        /// 选择的批准员
        /// </summary>
        public string SelectedApprover
        {
            get { return _SelectedApprover; }
            set
            {
                SetPropertyValue(ref _SelectedApprover, value, () => SelectedApprover);
            }
        }


        private bool _IsEditableApprover = true;
        /// <summary>
        /// 是否允许编辑批准员
        /// </summary>
        public bool IsEditableApprover
        {
            get { return _IsEditableApprover; }
            set
            {
                SetPropertyValue(ref _IsEditableApprover, value, () => IsEditableApprover);
            }
        }

        /// <summary>
        /// Treated like AuditDate: BatchAudit uses this approval time only when IsEditableAuditor
        /// is true and a value is set.
        /// </summary>
        private DateTime? _ApprovDate = DateTime.Now;
        /// <summary>
        /// 批准日期
        /// </summary>
        public DateTime? ApprovDate
        {
            get { return _ApprovDate; }
            set
            {
                SetPropertyValue(ref _ApprovDate, value, () => ApprovDate);
            }
        }

        /// <summary>
        /// Source list of the records being audited. RefreshCalibrationRecordViewList replaces it
        /// with a fresh database read by DataID, and EditeRecord searches it for the other records
        /// in a temperature instrument group.
        /// </summary>
        private ObservableCollection<CalibrationDataView> _CalibrationRecordViewList;
        /// <summary>
        /// 校准记录列表
        /// </summary>
        public ObservableCollection<CalibrationDataView> CalibrationRecordViewList
        {
            get { return _CalibrationRecordViewList; }
            set
            {
                SetPropertyValue(ref _CalibrationRecordViewList, value, () => CalibrationRecordViewList);
            }
        }

        /// <summary>
        /// Rebuilt from CalibrationRecordViewList on every refresh. BatchAudit processes only the
        /// rows here whose IsSelected is true.
        /// </summary>
        private ObservableCollection<CalibrationRecordViewBinding> _CalibrationRecordViewBindingList;
        /// <summary>
        /// 界面绑定的校准记录列表
        /// </summary>
        public ObservableCollection<CalibrationRecordViewBinding> CalibrationRecordViewBindingList
        {
            get { return _CalibrationRecordViewBindingList; }
            set
            {
                SetPropertyValue(ref _CalibrationRecordViewBindingList, value, () => CalibrationRecordViewBindingList);
            }
        }

        /// <summary>
        /// Tri-state: true or false means every row was set that way through this property, and
        /// null means the selection is mixed. Setting it to null never touches the rows.
        /// </summary>
        private bool? _IsSelectAll;
        /// <summary>
        /// 是否全选
        /// </summary>
        public bool? IsSelectAll
        {
            get { return _IsSelectAll; }
            set
            {
                if (SetPropertyValue(ref _IsSelectAll, value, () => IsSelectAll))
                {
                    // IsSelecting is raised around the loop so that CalRecordCheckedChanged
                    // returns early for each row. Otherwise that handler would reset this property
                    // to null partway through the loop.
                    if (value.HasValue && CalibrationRecordViewBindingList != null && CalibrationRecordViewBindingList.Count > 0)
                    {
                        IsSelecting = true;
                        foreach (var r in CalibrationRecordViewBindingList)
                        {
                            r.IsSelected = value.Value;
                        }
                        IsSelecting = false;
                    }
                }
            }
        }

        /// <summary>
        /// Plain field with no change notification, because only code in this class reads it.
        /// </summary>
        private bool _IsSelecting = false;
        /// <summary>
        /// 是否正在记录删选中
        /// </summary>
        public bool IsSelecting
        {
            get { return _IsSelecting; }
            set
            {
                _IsSelecting = value;
            }
        }

        /// <summary>
        /// Set in the constructor to true only when the audit type is AuditType.Record.
        /// </summary>
        private bool _IsAuditRecord = false;
        /// <summary>
        /// 是否属于审核记录，用于控制管理员编辑权限
        /// </summary>
        public bool IsAuditRecord
        {
            get { return _IsAuditRecord; }
            set
            {
                SetPropertyValue(ref _IsAuditRecord, value, () => IsAuditRecord);
            }
        }


        /// <summary>
        /// 记录选中状态变更
        /// </summary>
        /// <param name="checkedCalRecordViewBinding"></param>
        protected virtual void CalRecordCheckedChanged(CalibrationRecordViewBinding checkedCalRecordViewBinding)
        {
            // Ignores changes made by the select-all loop. For a user click, it clears the header
            // to null and sets it back to true only if every row is checked. For example, with
            // three rows all checked the header becomes true, and unchecking one makes it null,
            // never false.
            if (IsSelecting) return;
            IsSelectAll = null;
            if (CalibrationRecordViewBindingList == null || CalibrationRecordViewBindingList.Count == 0)
                return;
            if (CalibrationRecordViewBindingList.All(t => t.IsSelected))
            {
                IsSelectAll = true;
            }
        }

        #endregion
        #region 记录操作
        /// <summary>
        /// 编辑记录
        /// </summary>
        protected void EditeRecord(CalibrationRecordViewBinding checkedCalRecordViewBinding)
        {
            try
            {
                // Loads the full calibration data and its UUT profile. The profile's DataProgram
                // names the module whose view model is located and shown. A missing record, an
                // empty module name or a failed lookup returns early, and the finally block still
                // refreshes.
                var cdv = checkedCalRecordViewBinding.CalReacordView;
                var calibrationData = CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(cdv);
                if (calibrationData == null) return;
                var uut = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile(calibrationData.UUTConfigurationID);
                string moduleName = uut.DataProcessorDefinition.DataProgram;
                if (string.IsNullOrEmpty(moduleName))
                {
                    return;
                }
                object viewModel = null;
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(moduleName, out viewModel))
                    return;
                // Temperature instruments are edited as a group. The group is every loaded record
                // sharing this record's CalTaskID and TestBatchNo, taken in reverse order; without
                // a CalTaskID only this record is used.
                if (calibrationData.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)//多通道
                {
                    var multiViewModel = viewModel as DataProgramViewModelBase;
                    ObservableCollection<CalibrationDataView> calibrationDataViewList = null;
                    if (string.IsNullOrEmpty(calibrationData.CalTaskID))
                        calibrationDataViewList = new ObservableCollection<CalibrationDataView>() { cdv };
                    else
                        calibrationDataViewList = new ObservableCollection<CalibrationDataView>(CalibrationRecordViewList.Where(t => t.CalTaskID == cdv.CalTaskID && t.TestBatchNo == cdv.TestBatchNo).Reverse());//是一组，反转显示，模拟输出的反转

                    var calibrationRecordList = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(calibrationDataViewList);
                    // When every record in the group already has a Pass or UnPass result, item
                    // selection is locked in the editor. Otherwise the editor leaves it as it was.
                    if (calibrationRecordList != null && calibrationRecordList.Count > 0)
                    {
                        //如果为编辑已经校准的记录
                        if (calibrationRecordList.All(t => t.CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.Pass || t.CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.UnPass))
                        {
                            multiViewModel.IsEnableEditSelectItem = false;
                        }
                    }
                    // The editor is filled from the loaded records before being shown. After the
                    // dialog closes it is disposed, so a fresh view model must be located for the
                    // next edit.
                    multiViewModel.CreateByCalibrationRecord(calibrationRecordList);
                    bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, multiViewModel.View, multiViewModel);
                    multiViewModel.Dispose();
                    multiViewModel = null;
                }
                else
                {
                    var singleViewModel = viewModel as DataProgramViewModelBase;
                    var calibrationRecord = CalibrationDataDAO.CreateCalibrationRecord(calibrationData);
                    // Same rule for a single record: once it has a Pass or UnPass result, its item
                    // selection cannot be edited.
                    if (calibrationRecord.CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.Pass
                        || calibrationRecord.CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                        singleViewModel.IsEnableEditSelectItem = false;

                    singleViewModel.CreateByCalibrationRecord(calibrationRecord);

                    bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, singleViewModel.View, singleViewModel);
                    singleViewModel.Dispose();
                    singleViewModel = null;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally {
                // Runs after every path, including early returns and exceptions, so that status
                // changes made in the editor show up in the counts and rows.
                RefreshCalibrationRecordViewList();
            }
           
        }
        /// <summary>
        /// 预览记录
        /// </summary>
        protected void PreviewRecord(CalibrationRecordViewBinding checkedCalRecordViewBinding)
        {
            try
            {
                // Loading and previewing run on a pool task so the window stays responsive. Errors
                // inside the task are handled in the task itself, because the outer catch only
                // sees failures in starting the task.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        var cdv = checkedCalRecordViewBinding.CalReacordView;
                        var calibrationRecordList = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(new ObservableCollection<CalibrationDataView>() { cdv });
                        RecordPreviewHelper.PreviewRecord(calibrationRecordList);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                });
                
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// 预览证书
        /// </summary>
        protected void PreviewCertificate(CalibrationRecordViewBinding checkedCalRecordViewBinding)
        {
            try
            {
                // Looks up the certificate linked to this record's DataID. A record with no
                // certificate silently shows nothing. This runs on the calling thread, unlike
                // PreviewRecord.
                var certView = CertificateDataViewDAO.GetCertificateDataViewByRecordDataID(checkedCalRecordViewBinding.CalReacordView.DataID);

                if (certView == null)
                    return;
                var certViewCol = new ObservableCollection<CertificateDataView>() { certView };
                var certificates = CertificateDAO.GetCertificateByCertificateDataViewList(certViewCol);

                CertificatePreviewHelper.BatchPreviewCert(certificates, true, false);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        #endregion

        #region 批量审核，核准

        /// <summary>
        /// Ranges from 0 to 100. The loop in BatchAudit raises it to at most 95, and the final
        /// dispatcher block sets it to 100.
        /// </summary>
        private double _AuditProgress = 0;
        /// <summary>
        /// 审核进度
        /// </summary>
        public double AuditProgress
        {
            get { return _AuditProgress; }
            set
            {
                SetPropertyValue(ref _AuditProgress, value, () => AuditProgress);
            }
        }

        /// <summary>
        /// Set true at the start and false at the end of BatchAudit on the dispatcher. The command
        /// handlers also clear it if starting the worker thread throws.
        /// </summary>
        private bool _IsAuditing = false;
        /// <summary>
        /// 指示是否正在审核
        /// </summary>
        public bool IsAuditing
        {
            get { return _IsAuditing; }
            set
            {
                SetPropertyValue(ref _IsAuditing, value, () => IsAuditing);
            }
        }

        /// <summary>
        /// Holds the localized template filled with total, unaudited and not-yet-approved counts by
        /// RefreshCalibrationRecordViewList.
        /// </summary>
        private string _RecordsCountTipString = string.Empty;
        /// <summary>
        /// 记录数量提示信息
        /// </summary>
        public string RecordsCountTipString
        {
            get { return _RecordsCountTipString; }
            set
            {
                SetPropertyValue(ref _RecordsCountTipString, value, () => RecordsCountTipString);
            }
        }

        /// <summary>
        /// These three visibility flags are set once in the constructor from the user's roles and
        /// IsEditableAuditor.
        /// </summary>
        private bool _IsShowAudit = false;
        public bool IsShowAudit
        {
            get { return _IsShowAudit; }
            set
            {
                SetPropertyValue(ref _IsShowAudit, value, () => IsShowAudit);
            }
        }

        private bool _IsShowApproval = false;
        public bool IsShowApproval
        {
            get { return _IsShowApproval; }
            set
            {
                SetPropertyValue(ref _IsShowApproval, value, () => IsShowApproval);
            }
        }

        private bool _IsShowAuditAndApproval = false;
        public bool IsShowAuditAndApproval
        {
            get { return _IsShowAuditAndApproval; }
            set
            {
                SetPropertyValue(ref _IsShowAuditAndApproval, value, () => IsShowAuditAndApproval);
            }
        }

        /// <summary>
        /// Supplies the full name used as auditor and approver when IsEditableAuditor is false, and
        /// the role flags read in the constructor.
        /// </summary>
        private User _CurrentUser;
        /// <summary>
        /// 当前用户
        /// </summary>
        public User CurrentUser
        {
            get { return _CurrentUser; }
            set
            {
                SetPropertyValue(ref _CurrentUser, value, () => CurrentUser);
            }
        }

        /// <summary>
        /// The order matters: the permission flag must be read before the visibility flags, and
        /// CalibrationRecordViewList must be set before the refresh that builds the row bindings.
        /// </summary>
        public BatchAuditRecordViewModel(ObservableCollection<CalibrationDataView> selectedCalibrationDataList, User user, AuditType auditType)
        {
            PassCommand = new DelegateCommand(Pass);
            UnPassCommand = new DelegateCommand(UnPass);
            ApprovalCommand = new DelegateCommand(Approval);
            AuditAndApprovalCommand = new DelegateCommand(AuditAndApproval);
            CalRecordCheckedChangedCommand = new DelegateCommand<CalibrationRecordViewBinding>(CalRecordCheckedChanged);
            EditRecordCommand = new DelegateCommand<CalibrationRecordViewBinding>(EditeRecord);
            PreviewRecordCommand = new DelegateCommand<CalibrationRecordViewBinding>(PreviewRecord);
            PreviewCertificateCommand = new DelegateCommand<CalibrationRecordViewBinding>(PreviewCertificate);
            string curUser = string.Empty;
            CurrentUser = user;
            if (CurrentUser != null)
                curUser = CurrentUser.FullName;
            IsEditableAuditor = GlobalParam.Instance.IsPermitChangeAuditor;
            // With the permission off, each button follows the user's role. An approver who is not
            // an auditor sees only Approval, and the combined button needs both roles. With the
            // permission on, all three buttons are shown.
            IsShowAudit = CurrentUser.IsLoginUserAuditor || IsEditableAuditor;
            IsShowApproval = CurrentUser.IsLoginUserApprover || IsEditableAuditor;
            IsShowAuditAndApproval = (IsShowAudit && IsShowApproval) || IsEditableAuditor;
            Auditors = new ObservableCollection<string>(Cal2.DataAccess.UserHelper.Auditors);
            // An empty name, from a null user, matches only if the list holds an empty entry, so a
            // null user normally falls through to the first auditor.
            SelectedAuditor = Auditors.Contains(curUser) ? curUser : Auditors.FirstOrDefault();
            Approvers = new ObservableCollection<string>(Cal2.DataAccess.UserHelper.Apporovers);
            SelectedApprover = Approvers.Contains(curUser) ? curUser : Approvers.FirstOrDefault();
            CalibrationRecordViewList = selectedCalibrationDataList;
            // Replaces the passed-in list with fresh database views and builds the first row
            // bindings. No row has a previous checked state to copy at this point.
            RefreshCalibrationRecordViewList();
            IsAuditRecord = auditType == AuditType.Record;
        }

        private void InitializeCalibrationRecordViewBindingList()
        {
            // Builds new row bindings, then copies IsSelected from each old row to the new row
            // with the same DataID. Old rows with no match are dropped, and new rows keep whatever
            // state the factory gave them.
            var newViewBindingCol = CalibrationRecordViewBinding.CreateCalibrationRecordBinding(CalibrationRecordViewList);
            //如果之前界面上已经显示了记录，则保留选中状态
            if (CalibrationRecordViewBindingList != null && CalibrationRecordViewBindingList.Count > 0)
            {
                foreach (var calView in CalibrationRecordViewBindingList)
                {
                    var current = newViewBindingCol.Where(t => t.CalReacordView.DataID == calView.CalReacordView.DataID).FirstOrDefault();
                    if (current == null)
                        continue;
                    current.IsSelected = calView.IsSelected;
                }
            }
            // Replacing the whole collection raises one property change, so the grid rebinds to
            // the new rows.
            CalibrationRecordViewBindingList = newViewBindingCol;

        }
        private void RefreshCalibrationRecordViewList()
        {
            // Re-reads every record by the DataIDs currently held, so status and verifier columns
            // reflect the database after an edit or audit.
            if (CalibrationRecordViewList == null)
                return;

            List<string> dataIdList = CalibrationRecordViewList.Select(t => t.DataID).ToList();
            CalibrationRecordViewList = CalibrationDataViewDAO.GetViewDataByDataID(dataIdList);

            int totalCount = CalibrationRecordViewList.Count;
            // The second count is records whose AuditStatus has no value. The third is records
            // whose ApprovalStatus is null or false. For example, 10 records with 4 lacking an
            // audit status and 6 not approved produce the template filled with 10, 4 and 6.
            int auditedCount = CalibrationRecordViewList.Count(t => !t.AuditStatus.HasValue);
            int approvedCount = CalibrationRecordViewList.Count(t => !t.ApprovalStatus.HasValue || !t.ApprovalStatus.Value);
            RecordsCountTipString = string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BATCHAUDIT_BATCHAUDITRECORDCOUNTTIP"), totalCount, auditedCount, approvedCount);
            InitializeCalibrationRecordViewBindingList();
        }

        /// <summary>
        /// Runs BatchAudit as an audit only, with a passing result, on a background thread so the
        /// window stays responsive. Being a background thread, it does not keep the process alive
        /// on exit. The catch only sees failures in creating or starting the thread.
        /// </summary>
        private void Pass()
        {
            try
            {
                
                Thread aduitThread = new Thread(() =>
                {
                    BatchAudit(true, false, true);
                });
                aduitThread.IsBackground = true;
                aduitThread.Start();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                IsAuditing = false;
            }
        }

        /// <summary>
        /// Same as Pass but records the audit as not passed.
        /// </summary>
        private void UnPass()
        {
            try
            {
                
                Thread aduitThread = new Thread(() =>
                {
                    BatchAudit(true, false, false);
                });
                aduitThread.IsBackground = true;
                aduitThread.Start();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                IsAuditing = false;
            }
        }

        /// <summary>
        /// Approval only. The isPass argument is not read on the approval-only path in BatchAudit.
        /// </summary>
        private void Approval()
        {
            try
            {
                Thread aduitThread = new Thread(() =>
                {
                    BatchAudit(false, true, true);
                });
                aduitThread.IsBackground = true;
                aduitThread.Start();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                IsAuditing = false;
            }
        }

        /// <summary>
        /// Audit and approval in one step. Each record goes through a single DAO call that sets
        /// both.
        /// </summary>
        private void AuditAndApproval()
        {
            try
            {
                Thread aduitThread = new Thread(() =>
                {
                    BatchAudit(true, true, true);
                });
                aduitThread.IsBackground = true;
                aduitThread.Start();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                IsAuditing = false;
            }
        }

        /// <summary>
        /// 批量审核
        /// </summary>
        /// <param name="isAudit">是否审核</param>
        /// <param name="isApprove">是否批准</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool BatchAudit(bool isAudit, bool isApprove, bool isPass = true)
        {
            // Requires at least one row and a selected auditor, even for approval only. Failing
            // either returns false before IsAuditing or the progress change.
            if (CalibrationRecordViewBindingList == null || CalibrationRecordViewBindingList.Count == 0)
                return false;
            if (string.IsNullOrEmpty(SelectedAuditor))
                return false;
            DispatcherInvoke(() =>
            {
                AuditProgress = 0;
                IsAuditing = true;
            });
            // The names and times are fixed once before the loop, so every record in the batch
            // gets the same values.
            string verifier = IsEditableAuditor ? SelectedAuditor : CurrentUser.FullName;
            DateTime auditTime = IsEditableAuditor && AuditDate.HasValue ? AuditDate.Value : DateTime.Now;
            string approver = IsEditableAuditor ? SelectedApprover : CurrentUser.FullName;
            DateTime approvTime = IsEditableAuditor && ApprovDate.HasValue ? ApprovDate.Value : DateTime.Now;
            // Becomes false only when a record is skipped by the same-auditor rule. Skipped
            // approvals and failed DAO calls leave it true.
            bool flag = true;

            var unAuditorRecordIDList = new List<string>();
            var unApprovedRecordIDList = new List<string>();

            for (int i = 0; i < CalibrationRecordViewBindingList.Count; i++)
            {
                DispatcherInvoke(() =>
                {
                    // Integer arithmetic, counted over all rows including unchecked ones. With 4
                    // rows the values are 0, 23, 47 and 71, then the final block sets 100.
                    AuditProgress = (i * 95 / CalibrationRecordViewBindingList.Count);
                });

                var calView = CalibrationRecordViewBindingList[i];
                if (!calView.IsSelected)
                    continue;
                // When GlobalParam.AllowAuditorSame is false, a record whose Verifier equals
                // SelectedAuditor is skipped, and its DataNumber is collected in brackets for the
                // final message. This applies to both audit paths but not to approval only.
                if (isAudit && SelectedAuditor.Equals(calView.CalReacordView.Verifier) && !GlobalParam.Instance.AllowAuditorSame)
                {
                    flag = false;
                    unAuditorRecordIDList.Add(string.Format("[{0}]", calView.CalReacordView.DataNumber));
                    continue;
                }
                if (isAudit && isApprove)
                {
                    // A DAO result of false only means the log entry is not written. The record is
                    // not added to any message list.
                    var result = CalibrationDataViewDAO.AuditAndApproveRecord(calView.CalReacordView.DataID, auditTime, verifier, approvTime, approver, isPass);
                    if (result)
                    {
                        CalibrationRecordHelper.AddCalRecordLog(calView.CalReacordView, "LANG_MODULESETTINGS_MYSETTING_AUDITANDAPPROVAL");
                    }
                    continue;
                }
                if (isAudit)
                {
                    // The log key depends on isPass, so the record log shows either a pass or a
                    // no-pass audit.
                    var result = CalibrationDataViewDAO.AuditRecord(calView.CalReacordView.DataID, auditTime, verifier, isPass);
                    if (result)
                    {
                        CalibrationRecordHelper.AddCalRecordLog(calView.CalReacordView, isPass ? "LANG_MODULE_CERTIFICATE_AUDITSTATUS_BUTTON_PASS" : "LANG_MODULE_CERTIFICATE_AUDITSTATUS_BUTTON_NOPASS");
                    }
                    continue;
                }
                if (isApprove)
                {
                    //未审核的记录不能进行批准操作
                    if (!calView.CalReacordView.AuditStatus.HasValue)
                    {
                        unApprovedRecordIDList.Add(string.Format(" [{0}] ", calView.CalReacordView.DataNumber));
                        continue;
                    }
                    else
                    {
                        var result = CalibrationDataViewDAO.ApproveCert(calView.CalReacordView.DataID, approvTime, approver);
                        if (result)
                        {
                            CalibrationRecordHelper.AddCalRecordLog(calView.CalReacordView, "LANG_MODULESETTINGS_MYSETTING_APPROVAL");
                        }
                    }
                }
            }
            // Reloads the records and row bindings, keeping the checked state, before the results
            // are reported.
            RefreshCalibrationRecordViewList();
            DispatcherInvoke(() =>
            {
                AuditProgress = 100;
                IsAuditing = false;
                string message = string.Empty;
                // Builds the message from localized headers, each followed by the collected
                // numbers joined with " , ". For example, "[A1] , [A2]" follows the same-auditor
                // header. A box appears only when something was skipped.
                if (unAuditorRecordIDList.Count > 0 && !GlobalParam.Instance.AllowAuditorSame)
                    message += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BATCHAUDIT_AUDIT_WRONGMSG") + System.Environment.NewLine + string.Join(" , ", unAuditorRecordIDList) + System.Environment.NewLine;
                if (unApprovedRecordIDList.Count > 0)
                    message += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BATCHAUDIT_APPROVE_WRONGMSG") + System.Environment.NewLine + string.Join(" , ", unApprovedRecordIDList);
                if (!string.IsNullOrEmpty(message))
                {
                    ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                }
            });
            // The command handlers ignore this value; the user sees the outcome only through the
            // message and the refreshed counts.
            return flag;

        }
        #endregion

    }
}
