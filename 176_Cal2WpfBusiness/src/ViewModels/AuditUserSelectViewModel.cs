/*
 * Dialog for choosing an auditor and an approver by name. The constructor takes a permission flag
 * set that decides which pickers are shown, and fills both lists from UserHelper. In each list it
 * preselects the current user's full name when present, otherwise the first entry. OK only closes
 * with true; the caller reads SelectedAuditor and SelectedApprover afterwards. IsShowApprove
 * depends only on the product's company, not on the permission flags.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Cal2.Wpf.Business.ViewModels
{
    public class AuditUserSelectViewModel : ViewModel
    {
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        private ObservableCollection<string> _Auditers;
        public ObservableCollection<string> Auditors
        {
            get { return _Auditers; }
            // The expression argument gives SetPropertyValue the property name for change
            // notification.
            set { SetPropertyValue(ref _Auditers, value, () => this.Auditors); }
        }

        private string _SelectedAuditor;
        public string SelectedAuditor
        {
            get { return _SelectedAuditor; }
            set { SetPropertyValue(ref _SelectedAuditor, value, () => this.SelectedAuditor); }
        }

        private bool _IsEditableAuditor = true;
        public bool IsEditableAuditor
        {
            get { return _IsEditableAuditor; }
            set { SetPropertyValue(ref _IsEditableAuditor, value, () => this.IsEditableAuditor); }
        }

        /// <summary>
        /// 是否显示审批
        /// </summary>
        public bool IsShowApprove
        {
            get
            {
                // Evaluated on every read, with no change notification.
                return ACalProductInfo.Company == CompanyName.ConST;
            }
        }

        private ObservableCollection<string> _Approvers;
        public ObservableCollection<string> Approvers
        {
            get { return _Approvers; }
            set { SetPropertyValue(ref _Approvers, value, () => this.Approvers); }
        }

        private string _SelectedApprover;
        public string SelectedApprover
        {
            get { return _SelectedApprover; }
            set { SetPropertyValue(ref _SelectedApprover, value, () => this.SelectedApprover); }
        }

        private bool _IsEditableApprover = true;
        public bool IsEditableApprover
        {
            get { return _IsEditableApprover; }
            set { SetPropertyValue(ref _IsEditableApprover, value, () => this.IsEditableApprover); }
        }

        private bool _IsShowAudit = false;
        /// <summary>
        /// 是否显示审核控件
        /// </summary>
        public bool IsShowAudit
        {
            get { return _IsShowAudit; }
            set { SetPropertyValue(ref _IsShowAudit, value, () => this.IsShowAudit); }
        }
        private bool _IsShowApproval = false;
        /// <summary>
        /// 是否显示审批控件
        /// </summary>
        public bool IsShowApproval
        {
            get { return _IsShowApproval; }
            set { SetPropertyValue(ref _IsShowApproval, value, () => this.IsShowApproval); }
        }

        [Import]
        private IUIVisualizer _uiVisualizer = null;
        private User _CurrentUser;
        public User CurrentUser
        {
            get { return _CurrentUser; }
            set { SetPropertyValue(ref _CurrentUser, value, () => this.CurrentUser); }
        }
        /// <summary>
        /// A null user falls back to the logged-in user. CurrentUser must be non-null afterwards,
        /// because its FullName is read next.
        /// </summary>
        public AuditUserSelectViewModel(PermissionCategory permissionCategory, User user = null)
        {
            CurrentUser = user;
            if (CurrentUser == null)
            {
                CurrentUser = GlobalParam.Instance.LoginUser;
            }

            OKCommand = new DelegateCommand(OK);
            string name = CurrentUser.FullName;
            // Example: Auditor | Approver shows both pickers; Auditor alone shows only the auditor
            // picker.
            IsShowAudit = permissionCategory.HasFlag(PermissionCategory.Auditor);
            IsShowApproval = permissionCategory.HasFlag(PermissionCategory.Approver);
            Auditors = new ObservableCollection<string>(UserHelper.Auditors);
            // A name missing from the list selects the first entry. An empty list leaves the
            // selection null. The approver line below follows the same rule.
            SelectedAuditor = Auditors.Contains(name) ? name : Auditors.FirstOrDefault();
            Approvers = new ObservableCollection<string>(UserHelper.Apporovers);
            SelectedApprover = Approvers.Contains(name) ? name : Approvers.FirstOrDefault();
        }

        private void OK(object obj)
        {
            this.RaiseCloseRequest(true);
        }
    }
}
