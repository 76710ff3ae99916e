/*
 * Backs the user management screen, which shows users and user groups on two tabs and acts on
 * whichever tab is active. Refresh reloads both lists on a background thread and sets the
 * selections back on the dispatcher. Each command that changes data opens a dialog through the
 * imported IUIVisualizer; on a true result it calls Refresh and writes a system log entry.
 * TabUserSelected decides the branch each command takes and the list caption. Deleting needs
 * confirmation and refuses system users and groups, and SetAuthoritys decides which buttons are
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    [ExportViewModel("Cal2ModuleUserMgrVM")]
    public class UserManagementViewModel : ModuleViewModel
    {
        #region MEF Import

        /// <summary>
        /// Filled by MEF import. FaceRegistration falls back to the service locator if it is still
        /// null, while the other dialogs use it directly.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion // MEF Import

        #region Private member

        /// <summary>
        /// The tab flags start with the user tab active, matching the user-list caption in
        /// _InfoListName.
        /// </summary>
        private bool _TabUserSelected = true;
        private bool _TabUserGroupSelected = false;
        private User _UserSelectedItem = null;
        private ObservableCollection<User> _UserList = null;
        private int _UserSelectedIndex = 0;
        /// <summary>
        /// Initial caption for the default user tab; TabUserSelected swaps it on each tab change.
        /// </summary>
        private string _InfoListName = LanguageHelper.Instance.GetString("USER_MODULE_USER_USERLIST");

        private ObservableCollection<UserGroup> _UserGroupList = null;
        public int _UserGroupSelectedIndex = 0;
        private UserGroup _UserGroupSelectedItem = null;

        #endregion

        #region Properties

        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand AddCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }

        public IDelegateCommand EditCommand { get; private set; }

        public IDelegateCommand ResettingPasswordCommand { get; private set; }

        public IDelegateCommand FaceRegistrationCommand { get; private set; }

        public IDelegateCommand DeleteCommand { get; private set; }

        public bool TabUserSelected
        {
            get
            {
                return _TabUserSelected;
            }
            set
            {
                // Only when SetPropertyValue reports a change does this flip the group flag and
                // swap the caption. Setting TabUserGroupSelected directly updates neither
                // TabUserSelected nor the caption.
                if (SetPropertyValue<bool>(ref _TabUserSelected, value, "TabUserSelected"))
                {
                    TabUserGroupSelected = !_TabUserSelected;
                    InfoListName = TabUserGroupSelected ? LanguageHelper.Instance.GetString("USER_MODULE_USER_USERGROUPLIST") : LanguageHelper.Instance.GetString("USER_MODULE_USER_USERLIST");                 
                }
                
            }
        }

        public bool TabUserGroupSelected
        {
            get
            {
                return _TabUserGroupSelected;
            }
            set
            {
                if (SetPropertyValue<bool>(ref _TabUserGroupSelected, value, "TabUserGroupSelected"))
                {
                }
            }
        }

        /// <summary>
        /// Can-execute condition for ResettingPasswordCommand: true only on the user tab with a
        /// non-null, non-empty user list.
        /// </summary>
        public bool CanResetting
        {
            get
            {
                if (TabUserSelected)
                    return UserList != null && UserList.Count > 0;
                else
                    return false;
            }
        }

        public User UserSelectedItem
        {
            get
            {
                return _UserSelectedItem;
            }
            set
            {
                SetPropertyValue<User>(ref _UserSelectedItem, value, "UserSelectedItem");
                // A null selection leaves IsShowResettingPassword unchanged. Otherwise the button
                // shows for users whose IsPlatform is null or false and hides for platform users,
                // overriding the true set by SetAuthoritys.
                if(value != null)
                    IsShowResettingPassword = !value.IsPlatform.HasValue || value.IsPlatform == false;
            }
        }

        public ObservableCollection<User> UserList
        {
            get
            {
                return _UserList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<User>>(ref _UserList, value, "UserList");
            }
        }

        public int UserSelectedIndex
        {
            get
            {
                return _UserSelectedIndex;
            }
            set
            {
                SetPropertyValue<int>(ref _UserSelectedIndex, value, "UserSelectedIndex");
            }
        }

        public ObservableCollection<UserGroup> UserGroupList
        {
            get
            {
                return _UserGroupList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<UserGroup>>(ref _UserGroupList, value, "UserGroupList");
            }
        }

        public int UserGroupSelectedIndex
        {
            get
            {
                return _UserGroupSelectedIndex;
            }
            set
            {
                SetPropertyValue<int>(ref _UserGroupSelectedIndex, value, "UserGroupSelectedIndex");
            }
        }

        public UserGroup UserGroupSelectedItem
        {
            get
            {
                return _UserGroupSelectedItem;
            }
            set
            {
                SetPropertyValue<UserGroup>(ref _UserGroupSelectedItem, value, "UserGroupSelectedItem");
            }
        }

        public string InfoListName
        {
            get
            {
                return _InfoListName;
            }
            set
            {
                SetPropertyValue<string>(ref _InfoListName, value, "InfoListName");
            }
        }

        /// <summary>
        /// Read from the installer profile on every access. It filters the user list in Refresh and
        /// hides New in SetAuthoritys.
        /// </summary>
        public bool IsXCal
        {
            get
            {
                return ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.XCal;
            }
        }

        #endregion
       

        #region Constructor

        public UserManagementViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            AddCommand = new DelegateCommand(Add);
            EditCommand = new DelegateCommand(Edit);
            DeleteCommand = new DelegateCommand(Delete);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);

            // The only command here with a can-execute condition.
            ResettingPasswordCommand = new DelegateCommand(this.ResettingPassword, () => CanResetting);
            FaceRegistrationCommand = new DelegateCommand(FaceRegistration);
            // The first load starts here and runs in the background, so both lists are still null
            // right after construction.
            Refresh();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns at once; the reload finishes later on a worker thread.
        /// </summary>
        public void Refresh()
        {
            Refresh("");
        }

        public void Refresh(string selectedID)
        {
            // Both lists are fetched and prepared on this worker thread; only the selection
            // updates are sent to the UI through DispatcherInvoke.
            System.Threading.Thread thread = new System.Threading.Thread(delegate()
            {
                try
                {
                    IsWaittingStatus = true;

                    User userSelected = null;
                    UserGroup userGroupSelected = null;

                    UserList = UserDAO.GetData();
                    // On XCal only platform users and the account named admin stay in the list.
                    if (IsXCal)
                        UserList = new ObservableCollection<User>(UserList.Where(t => (t.IsPlatform.GetValueOrDefault() || t.UserName == "admin")));

                    UserList = Cal2.Core.Services.SequencingService.SetCollectionSequence<User>(UserList);

                    UserGroupList = UserGroupDAO.GetData();
                    UserGroupList = Cal2.Core.Services.SequencingService.SetCollectionSequence<UserGroup>(UserGroupList);
                    // IsEnableMsg turns a flag into a localized yes or no for display. Users take
                    // it from IsEnable and groups from IsSystemGroup; a null flag reads as no.
                    for (int i = 0; i < UserList.Count; i++)
                    {
                        UserList[i].IsEnableMsg = UserList[i].IsEnable.GetValueOrDefault() ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                    }
                    for (int i = 0; i < UserGroupList.Count; i++)
                    {
                        UserGroupList[i].IsEnableMsg = UserGroupList[i].IsSystemGroup.GetValueOrDefault() ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
                    }

                    // Each non-empty list gets its first item selected; a null or empty list
                    // clears its selection.
                    DispatcherInvoke(new Action(delegate()
                    {
                        if (UserList == null || UserList.Count == 0)
                            UserSelectedItem = null;
                        else
                            UserSelectedItem = userSelected == null ? UserList[0] : userSelected;

                        if (UserGroupList == null || UserGroupList.Count == 0)
                            UserGroupSelectedItem = null;
                        else
                            UserGroupSelectedItem = userGroupSelected == null ? UserGroupList[0] : userGroupSelected;
                    }
                    ));
                }
                catch (Exception ex)
                {
                    // Any loading failure is reported, and the finally clears the waiting status
                    // whether or not loading succeeded.
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });

            // A background thread does not keep the process alive on exit. The culture is applied
            // before Start, so the worker's GetString calls run under it from the first line.
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();

        }

        /// <summary>
        /// Logged only when recording is on. The content is "&lt;information type label&gt;:
        /// &lt;type&gt;", and the second part is ",     &lt;name label&gt;:   &lt;name&gt;". For a
        /// new user it reads the information-type label, the user label, then the user-name label
        /// and the raw name. The SystemLog created first is replaced by the result of CreateLog.
        /// </summary>
        public void AddSystemLog(string operationTypeResxName, string typeNameTempResxName, string nameTempResxName, string nameTemp)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                SystemLog log = new SystemLog();
                string classTemp = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                string moduleTemp = LanguageHelper.Instance.GetString("MODULE_SYSTEM_USERS");
                string operationTypeTemp = LanguageHelper.Instance.GetString(operationTypeResxName);
                string operationContentTemp1 = LanguageHelper.Instance.GetString("LANG_MODULE_USER_INFORMATIONTYPE") + ":   " + LanguageHelper.Instance.GetString(typeNameTempResxName);
                string operationContentTemp2 = ",     " + LanguageHelper.Instance.GetString(nameTempResxName) + ":   " + nameTemp;
                log = SystemLog.CreateLog(classTemp, moduleTemp, operationTypeTemp, operationContentTemp1, operationContentTemp2);

                SystemLogDAO logDao = new SystemLogDAO();
                logDao.AddLog(log);
            }
        }
        #endregion

        #region Add/Edit/Delete Command

        public void Add()
        {
            try
            {
                if (TabUserSelected)
                {
                    NewUserManagementViewModel viewModel = new NewUserManagementViewModel(null) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_USER_NEWUSER") };

                    // Only an explicit true result refreshes and logs; false or null does nothing.
                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_Users_NewUserManagementView", viewModel);
                    if (result.HasValue && result.Value)
                    {
                        Refresh();
                        // Refresh only starts the reload, so this entry is written without waiting
                        // for it; the name comes from the dialog's view model.
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", "LANG_MODULE_USER_USER", "LANG_SYSTEM_SYSTEMLOG_USERNAME", viewModel.User.UserName);
                    }
                }
                else
                {
                    NewUserGroupManagementViewModel viewModel = new NewUserGroupManagementViewModel(null) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_USER_NEWUSERGROUP") };

                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_Users_NewUserGroupManagementView", viewModel);
                    if (result.HasValue && result.Value)
                    {
                        Refresh();
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_NEWRECORD", "LANG_MODULE_USER_USERGROUP", "LANG_MODULE_USER_USERGROUPNAME", viewModel.UserGroup.GroupName);
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void Edit()
        {
            try
            {
                if (TabUserSelected)
                {
                    // Edit hands the current selection to the dialog, while Add hands it null.
                    NewUserManagementViewModel viewModel = new NewUserManagementViewModel(this.UserSelectedItem) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_USER_EDITUSER") };

                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_Users_NewUserManagementView", viewModel);
                    if (result.HasValue && result.Value)
                    {
                        Refresh(viewModel.User.NewUserID);
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", "LANG_MODULE_USER_USER", "LANG_SYSTEM_SYSTEMLOG_USERNAME", viewModel.User.UserName);
                    }
                }
                else
                {
                    NewUserGroupManagementViewModel viewModel = new NewUserGroupManagementViewModel(this.UserGroupSelectedItem) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_USER_EDITUSERGROUP") };

                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_Users_NewUserGroupManagementView", viewModel);
                    if (result.HasValue && result.Value)
                    {
                        Refresh(viewModel.UserGroup.NewGroupID);
                        AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD", "LANG_MODULE_USER_USERGROUP", "LANG_MODULE_USER_USERGROUPNAME", viewModel.UserGroup.GroupName);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Double-clicks landing directly on a ScrollViewer or a column header are swallowed
            // without editing.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if ((TabUserSelected && this.UserSelectedItem != null) || (!TabUserSelected) && this.UserGroupSelectedItem != null)
            {
                // Reached only when the active tab has a selected item. The event is marked
                // handled only in this branch and the one above; otherwise it passes on.
                this.Edit();
                e.Handled = true;
            }
        }

        private void ResettingPassword()
        {
            try
            {
                // Passwords are reset only from the user tab; on the group tab nothing happens,
                // matching CanResetting returning false there.
                if (TabUserSelected)
                {
                    ResettingPasswordViewModel viewModel = new ResettingPasswordViewModel(this.UserSelectedItem) { Title = LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORD_RESETTING") };

                    bool? result = _uiVisualizer.ShowDialog("Cal2Module_ResettingPasswordView", viewModel);
                    if (result.HasValue && result.Value)
                    {
                        Refresh();
                        // Refresh has only started the reload, so the name is read from the
                        // selection as it stands when this line runs.
                        AddSystemLog("LANG_MODULE_USER_PASSWORD_RESETTING", "LANG_MODULE_USER_USER", "LANG_SYSTEM_SYSTEMLOG_USERNAME", this.UserSelectedItem.UserName);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void FaceRegistration()
        {
            try
            {
                if (TabUserSelected)
                {
                    // When the import has not been filled, the visualizer is resolved from the
                    // service locator and kept in the field for later calls.
                    if (_uiVisualizer == null)
                    {
                        _uiVisualizer = Cal2.Core.Services.ServiceLocator.Instance.Resolve<IUIVisualizer>();
                    }

                    Cal2.Wpf.Business.ViewModels.FaceRegistrationViewModel viewModel = new Wpf.Business.ViewModels.FaceRegistrationViewModel(this.UserSelectedItem);
                    // Unlike the other dialogs, this one is given MyViewWindow as its owner.
                    bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_FaceRegistrationView", viewModel, this.MyViewWindow);
                    if (result.HasValue && result.Value)
                    {
                        Refresh();
                        AddSystemLog("LANG_MODULE_USER_FACE_REGISTRATION", "LANG_MODULE_USER_USER", "LANG_SYSTEM_SYSTEMLOG_USERNAME", this.UserSelectedItem.UserName);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void Delete()
        {
            try
            {
                string deleteUserName = "";
                if (TabUserSelected)
                {
                    // Confirmation comes before the system-user check, so the refusal message for
                    // a system user appears only after the user answers yes.
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_USER_DELETEMESSAGE") != MessageBoxResult.Yes)
                        return;
                    // A null IsSystemUser counts as deletable.
                    if (this.UserSelectedItem.IsSystemUser != null && this.UserSelectedItem.IsSystemUser.Value)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_USER_CANNOTDELETE");
                        return;
                    }
                    // The name is copied before deletion so the log entry still has it.
                    deleteUserName = this.UserSelectedItem.UserName;
                    UserDAO.Delete(this.UserSelectedItem.NewUserID);
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", "LANG_MODULE_USER_USER", "LANG_SYSTEM_SYSTEMLOG_USERNAME", deleteUserName);
                }
                else
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_USERGROUP_DELETEMESSAGE") != MessageBoxResult.Yes)
                        return;
                    if (this.UserGroupSelectedItem.IsSystemGroup != null && this.UserGroupSelectedItem.IsSystemGroup.Value)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_USER_CANNOTDELETE");
                        return;
                    }
                    deleteUserName = this.UserGroupSelectedItem.GroupName;
                    UserGroupDAO.Delete(this.UserGroupSelectedItem.NewGroupID);
                    AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD", "LANG_MODULE_USER_USERGROUP", "LANG_MODULE_USER_USERGROUPNAME", deleteUserName);
                }

                // Reached only after a deletion; every early return skips the reload.
                Refresh();

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion

        #region Authoritys

        private bool _IsShowNew;

        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue<bool>(ref _IsShowNew, value, "IsShowNew"); }
        }

        private bool _IsShowEdit;

        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue<bool>(ref _IsShowEdit, value, "IsShowEdit"); }
        }

        private bool _IsShowResettingPassword;

        public bool IsShowResettingPassword
        {
            get { return _IsShowResettingPassword; }
            set { SetPropertyValue<bool>(ref _IsShowResettingPassword, value, "IsShowResettingPassword"); }
        }


        private bool _IsShowDelete;

        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue<bool>(ref _IsShowDelete, value, "IsShowDelete"); }
        }

        /// <summary>
        /// Override of the base hook. New is hidden on XCal, while Edit, reset password and Delete
        /// are set to shown. IsShowResettingPassword set here can later be overridden per user by
        /// the UserSelectedItem setter.
        /// </summary>
        public override void SetAuthoritys()
        {
            this.IsShowNew = !IsXCal;
            this.IsShowEdit = true;
            this.IsShowResettingPassword = true;
            this.IsShowDelete = true;
        }

        #endregion //Authoritys
    }
}
