/*
 * Backs the dialog that creates a new user account or edits an existing one, and saves it with its
 * group memberships. The constructor chooses the mode: a null argument means a new user, and
 * defaults are copied from the most recently created user. A non-null argument means the stored
 * record is fetched again by NewUserID. Group checkboxes, the gender radio pair and the
 * password-interval fields write straight into the bound User. Save then validates the User,
 * stamps it and stores it together with the checked groups. Signature, face and account-binding
 * commands also edit the same User before Save runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Windows;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using Cal2.Util;
using Microsoft.Win32;
using System.IO;
using Cal2.Wpf.Business.FaceRecognition;
using Cal2.Wpf.Business.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using System.Windows;
using Cal2.DataAccess;
using Cal2.Wpf.Business.Base.UserPlugin;
using System.Windows.Markup;
using Cal2.SpreadSheet.Utils;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    [ExportViewModel("Cal2Module_NewUserManagement")]
    public class NewUserManagementViewModel : ViewModel
    {
        #region Parameter

        private string _title;
        private bool _IsNew;
        private UserDAO userDAO = null;
        private UserGroupDAO userGroupDAO = null;
        private bool _IsFemaleChecked;
        private bool _IsMaleChecked;
        private string _Password;
        private string _ConfirmPassword;
        private User _User;
        private ObservableCollection<UserGroup> _UserGroupList;
        /// <summary>
        /// Rebuilt by GetCheckedDataCount from every checked entry in UserGroupList. CanSave
        /// requires it to be non-empty, and Save passes it to AddUserGroup.
        /// </summary>
        public List<UserGroup> SelectedUserGroupList = new List<UserGroup>();
        private UserGroup _UserGroupSelectedItem;
        private Visibility _GetElectricSignatureButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Whole days, defaulting to 1. The constructor overwrites both intervals from the user's
        /// policy.
        /// </summary>
        private int _PasswordInvalidInterval = 1;
        private int _PasswordInvalidRemindInterval = 1;
        private bool _IsShowClear = false;
        private bool _IsAdministrator = false;
        private bool _IsShowAccountBinding;
        #endregion

        #region Constructor

        public NewUserManagementViewModel(User user)
        {
            // Mode is fixed by whether a user was passed, not by User.IsNew, and decides the
            // password check and stamping in Save.
            IsNew = user == null;
            if (user == null)
            {
                user = new User();
                // Picks the user with the greatest CreateDate, after CloneHelper.CloneObject. With
                // no users, lastUser is null and the new user keeps its own defaults.
                User lastUser = (User)CloneHelper.CloneObject(UserDAO.GetData().OrderBy(t => t.CreateDate).LastOrDefault());
                if (lastUser != null)
                {
                    user.Department = lastUser.Department;
                    user.Position = lastUser.Position;
                    user.JobNumber = lastUser.JobNumber;
                    user.Telephone = lastUser.Telephone;
                    user.Policy = lastUser.Policy;
                }
            }
            if (userDAO == null)
                userDAO = new UserDAO();
            if(userGroupDAO == null)
                userGroupDAO = new UserGroupDAO();
            
            SelectionChangedCommand = new DelegateCommand(() => { SelectionChanged(); });
            MouseDownCommand = new DelegateCommand<MouseButtonEventArgs>((args) => { MouseDown(args); });
            // CanSave is only read when the command asks, so it does not matter that User is still
            // unset at this point.
            OKCommand = new DelegateCommand(Save, () => CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            BrowseCommand = new DelegateCommand(Browse);
            ModifyFaceCommand = new DelegateCommand(ModifyFace);
            DeleteFaceCommand = new DelegateCommand(DeleteFace);
            GetElectricSignatureCommand = new DelegateCommand(GetElectricSignature);
            ClearElectricSignatureCommand = new DelegateCommand(ClearElectricSignature);
            AccountBindingCommand = new DelegateCommand(AccountBinding);

            // Branches on the User object's own IsNew flag; a user created above takes the first
            // branch.
            if (user.IsNew)
            {
                User = user;
                User.IsEnable = true;
                IsMaleChecked = true;
            }
            else
            {
                // Edits the record returned by GetUserByID, not the instance passed in.
                User = userDAO.GetUserByID(user.NewUserID);

                // Any value other than "Female", including null, selects Male. Setting
                // IsMaleChecked then writes "Male" into User.Gender.
                if (User.Gender == "Female")
                    IsFemaleChecked = true;
                else
                    IsMaleChecked = true;
            }

            // Needs User assigned first, because it reads User.IsNew and User.UserGroups.
            InitialUserGroup();

            // Only whole days survive. A 90.5-day span gives 90, and because the setter writes
            // back when the value changes, the policy becomes exactly 90 days. A value of 1 equals
            // the field default, so nothing is written back.
            this.PasswordInvalidInterval = this.User.Policy.PasswordInvalidTimeSpan.Days;
            this.PasswordInvalidRemindInterval = this.User.Policy.PasswordInvalidRemindTimeSpan.Days;
            this.IsAdministrator = UserHelper.IsSystemAdmin(User);
            this.IsShowClear = this.User.ESignature != null;
            this.GetElectricSignatureButtonVisibility = Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetElectricSignaturePicture ? Visibility.Visible : Visibility.Collapsed;
            this.IsShowAccountBinding = Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledBindingAccount;
        }

        /// <summary>
        /// Loads every group and checks those the existing user already belongs to.
        /// UserGroupSelectedItem ends on the last matched group.
        /// </summary>
        private void InitialUserGroup()
        {
            UserGroupList = userDAO.GetUserGroupData();
            if (!User.IsNew)
            {
                foreach (UserGroup userGroup in User.UserGroups)
                {
                    // Groups are matched by NewGroupID, because the user's group objects and the
                    // listed ones are separate instances.
                    IEnumerable<UserGroup> matches = UserGroupList.Where(t => t.NewGroupID == userGroup.NewGroupID);
                    if (matches != null && matches.Count() > 0)
                    {
                        matches.ElementAt(0).IsChecked = true;
                        UserGroupSelectedItem = userGroup;
                        // Adds the user's own group object rather than the list entry.
                        // GetCheckedDataCount later replaces this list with list entries.
                        SelectedUserGroupList.Add(userGroup);
                    }
                }
            }
        }

        #endregion

        #region Properties

        [Import]
        public IDelegateCommand SelectionChangedCommand { get; private set; }
        public IDelegateCommand MouseDownCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand BrowseCommand { get; private set; }
        public IDelegateCommand ModifyFaceCommand { get; private set; }
        public IDelegateCommand DeleteFaceCommand { get; private set; }
        public IDelegateCommand GetElectricSignatureCommand { get; private set; }
        public IDelegateCommand ClearElectricSignatureCommand { get; private set; }
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }

        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, "IsNew"); }
        }
      
        /// <summary>
        /// Requires a user name, a full name, at least one group and no account binding in
        /// progress.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return !String.IsNullOrEmpty(User.UserName) && !string.IsNullOrEmpty(User.FullName) &&
                    (SelectedUserGroupList.Count) > 0 && !IsUpdatingUser;
            }           
        }

        public bool IsFemaleChecked
        {
            get { return _IsFemaleChecked; }
            set
            {
                SetPropertyValue(ref _IsFemaleChecked, value, "IsFemaleChecked");
                if (_IsFemaleChecked) User.Gender = "Female";
            }
        }

        public bool IsMaleChecked
        {
            get { return _IsMaleChecked; }
            set
            {
                SetPropertyValue(ref _IsMaleChecked, value, "IsMaleChecked");
                if (_IsMaleChecked) User.Gender = "Male";
            }
        }

        [Required(ErrorMessage = "This field can not be empty!!!!!!!!!!")]
        public string Password
        {
            get { return _Password; }
            set { SetPropertyValue(ref _Password, value, "Password"); }
        }

        public string ConfirmPassword
        {
            get { return _ConfirmPassword; }
            set
            {
                SetPropertyValue(ref _ConfirmPassword, value, "ConfirmPassword");
                // The mismatched value is already stored when the exception is thrown. A null
                // Password skips the comparison.
                if (Password != null && _ConfirmPassword != Password)
                {
                    throw new ArgumentException("The two passwords is not identical!");
                }
            }
        }

        public User User
        {
            get { return _User; }
            set { SetPropertyValue(ref _User, value, "User"); }
        }

        public ObservableCollection<UserGroup> UserGroupList
        {
            get { return _UserGroupList; }
            set { SetPropertyValue(ref _UserGroupList, value, "UserGroupList"); }
        }

        public UserGroup UserGroupSelectedItem
        {
            get { return _UserGroupSelectedItem; }
            set { SetPropertyValue(ref _UserGroupSelectedItem, value, "UserGroupSelectedItem"); }
        }

        public Visibility GetElectricSignatureButtonVisibility
        {
            get { return _GetElectricSignatureButtonVisibility; }
            set { SetPropertyValue(ref _GetElectricSignatureButtonVisibility, value, "GetElectricSignatureButtonVisibility"); }
        }

        public int PasswordInvalidInterval
        {
            get { return _PasswordInvalidInterval; }
            set
            {
                // The policy is updated only when the value actually changes, and only if User and
                // its Policy exist. For example, 30 sets PasswordInvalidTimeSpan to 30 days.
                if (SetPropertyValue(ref _PasswordInvalidInterval, value, () => this.PasswordInvalidInterval))
                {
                    if (this.User?.Policy != null)
                    {
                        this.User.Policy.PasswordInvalidTimeSpan = TimeSpan.FromDays(value);
                    }
                }
            }
        }

        public int PasswordInvalidRemindInterval
        {
            get { return _PasswordInvalidRemindInterval; }
            set
            {
                if(SetPropertyValue(ref _PasswordInvalidRemindInterval, value, () => this.PasswordInvalidRemindInterval))
                {
                    if (this.User?.Policy != null)
                    {
                        this.User.Policy.PasswordInvalidRemindTimeSpan = TimeSpan.FromDays(value);
                    }
                }
            }
        }

        public bool IsShowClear
        {
            get { return this._IsShowClear; }
            set
            {
                SetPropertyValue(ref this._IsShowClear, value, () => this.IsShowClear);
            }
        }

        public bool IsAdministrator
        {
            get { return this._IsAdministrator; }
            set
            {
                SetPropertyValue(ref this._IsAdministrator, value, () => this.IsAdministrator);
            }
        }

        public bool HasFacePicture
        {
            get
            {
                return User?.FaceFeatureEncoding != null;
            }
        }

        /// <summary>
        /// Toggles the checkbox of the row just selected and then rebuilds SelectedUserGroupList
        /// from every checked row.
        /// </summary>
        public void SelectionChanged()
        {
            if (UserGroupSelectedItem == null)
                return;

            UserGroupSelectedItem.IsChecked = !UserGroupSelectedItem.IsChecked;
            GetCheckedDataCount();
        }

        /// <summary>
        /// Same toggle as SelectionChanged, for clicks on a row that is already selected.
        /// </summary>
        public void MouseDown(MouseButtonEventArgs e)
        {
            if (UserGroupSelectedItem != null)
            {
                UserGroupSelectedItem.IsChecked = !UserGroupSelectedItem.IsChecked;
                GetCheckedDataCount();
            }
            // Marked handled even when no row is selected, so the click goes no further.
            e.Handled = true;
        }

        /// <summary>
        /// Keeps the list unchanged when no groups are loaded.
        /// </summary>
        private void GetCheckedDataCount()
        {
            if (UserGroupList == null)
                return;
            IEnumerable<UserGroup> enumerable = UserGroupList.Where(t => t.IsChecked != false);
            if (enumerable == null)
                return;
            SelectedUserGroupList = enumerable.ToList();
        }

        #endregion

        #region Method

        /// <summary>
        /// Runs the checks in order and stops at the first failure with a message, leaving the
        /// dialog open. It closes only after AddUserGroup returns.
        /// </summary>
        public void Save()
        {
            try
            {
                // The name is rejected only if it belongs to a different record, so saving an
                // existing user under its own name passes.
                if (UserDAO.IsExist(User.UserName) && User.NewUserID != userDAO.GetUser(User.UserName).NewUserID)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_USER_USERNAMEEXISTS"));
                    return;
                }
                User.IsDelete = false;
                if (IsNew)
                {
                    // Accepts a confirmation equal to User.Password either as typed or after
                    // MD5_16Encrypt.
                    if (User.Password != ConfirmPassword && User.Password != MD5Hash.MD5_16Encrypt(ConfirmPassword))
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDNOTSAME"));
                        return;
                    }
                    // New administrators have every policy rule switched off through DisabledAll.
                    if (this.IsAdministrator)
                    {
                        this.User.Policy.DisabledAll();
                    }
                    // Hashed only for new users. An edited user's stored Password is saved as it
                    // is.
                    User.Password = MD5Hash.MD5_16Encrypt(User.Password);
                    // Creation and first-login times share one timestamp.
                    User.CreateDate =
                    User.LatestLoginTime = DateTime.Now;
                    IApp app = Application.Current as IApp;
                    User.CreateUser = app.LoginUser;
                    User.IsSystemUser = false;
                    if (User.Policy.PasswordAutoInvalid)
                    {
                        User.Policy.LastModifyPasswordTime = DateTime.Now;
                    }
                }
                User.UpdateDate = DateTime.Now;
                // When reuse of recent passwords is allowed, the stored history is emptied.
                if (!User.Policy.ForbidUseRecentPassword)
                {
                    User.Policy.RecentlyPasswords.Clear();
                }
                if (GlobalParam.Instance.IsFaceRecognitionEnabled)
                {
                    FaceFeatureExtractionService.UpdateFeature(User);
                }
                // Rebuilt just before storing so the saved groups match the checkboxes exactly.
                GetCheckedDataCount();
                // Called after all policy changes above, so it sees the final policy before the
                // user is stored.
                User.BuildPolicyData();
                bool? flag = userDAO.AddUserGroup(User, SelectedUserGroupList);
                // The result of AddUserGroup, which may be null, becomes the dialog result.
                RaiseCloseRequest(flag);
            }
            catch (Exception ex)
            {
                // Any failure is handed to ExceptionHelper, and the dialog stays open.
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        private void ModifyFace()
        {
            IUIVisualizer visualizer = Cal2.Core.Services.ServiceLocator.Instance.Resolve<IUIVisualizer>();
            FaceRegistrationViewModel model = new FaceRegistrationViewModel(this.User);
            // The dialog result is ignored. HasFacePicture is refreshed afterward because the
            // registration model works on this same User.
            bool? retval = visualizer.ShowDialog("Cal2UI_SoftwareBusiness_FaceRegistrationView", model, MyViewWindow);
            this.RaisePropertyChanged(() => this.HasFacePicture);
        }

        private void DeleteFace()
        {
            this.User.FaceFeatureEncoding = null;
            this.RaisePropertyChanged(() => this.HasFacePicture);
        }

        private void Browse()
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "Image Formats (*.jpg;*.png;*.gif;*.bmp)|*.jpg;*.png;*.gif;*.bmp";
            var result = openDialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                FileInfo fi = new FileInfo(openDialog.FileName);
                // Integer division rounds down to whole MiB, so only files of 2 MiB or more are
                // rejected. For example, 1,572,864 bytes gives 1 and is accepted; 2,097,152 gives
                // 2 and is rejected.
                if (fi.Length / 1024 / 1024 > 1)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                         LanguageHelper.Instance.GetString("LANG_MODULE_USER_ESIGNATURETOOBIG"));
                    return;
                }

                // Reads the whole file into memory before converting it with GetESignatureImage.
                FileStream fs = File.OpenRead(openDialog.FileName);
                byte[] content = new byte[fs.Length];
                fs.Read(content, 0, content.Length);
                fs.Close();
                fs.Dispose();
                User.ESignaturePicture = User.GetESignatureImage(content);
                User.ESignFileFormat = System.IO.Path.GetExtension(openDialog.FileName);
            }
            // Runs even when the file dialog is cancelled, so the Clear button always follows the
            // current signature.
            this.IsShowClear = this.User.ESignature != null;
        }

        private void GetElectricSignature()
        {
            // If the plugin returns a path that does not exist, the current signature is left
            // unchanged.
            var file = UserPluginHelper.GetElectricSignatureFile(this.User);
            if (File.Exists(file))
            {
                byte[] content = File.ReadAllBytes(file);
                User.ESignaturePicture = User.GetESignatureImage(content);
                User.ESignFileFormat = System.IO.Path.GetExtension(file);
            }
            this.IsShowClear = this.User.ESignature != null;
        }

        private void ClearElectricSignature()
        {
            User.ESignaturePicture = null;
            User.ESignFileFormat = null;
            this.IsShowClear = this.User.ESignature != null;
        }

        public bool IsShowAccountBinding
        {
            get { return this._IsShowAccountBinding; }
            set
            {
                SetPropertyValue(ref this._IsShowAccountBinding, value, () => this.IsShowAccountBinding);
            }
        }

        /// <summary>
        /// Plain property with no change notification. CanSave reads it, so Save is blocked while
        /// binding runs.
        /// </summary>
        public bool IsUpdatingUser
        {
            get;set;
        }

        public IDelegateCommand AccountBindingCommand { get; private set; }

        /// <summary>
        /// Starts binding on a background task and returns at once; the task is not awaited.
        /// </summary>
        public void AccountBinding()
        {
            System.Threading.Tasks.Task task = System.Threading.Tasks.Task.Factory.StartNew(BindAccount);
        }
        private void BindAccount()
        {
            // Set before the plugin call and reset in finally, so Save is unblocked even when
            // binding fails.
            this.IsUpdatingUser = true;
            try
            {
                var user = this.User;
                // The plugin may replace the user through ref, and the result is assigned back to
                // User.
                UserPluginHelper.BindingAccount(ref user);
                this.User = user;
            }
            catch (Exception err)
            {
                // Errors are only logged, so a failed binding leaves User unchanged and shows no
                // message.
                Cal2Logger.Instance.Exception(err);
            }
            finally
            {
                this.IsUpdatingUser = false;
            }
        }
        #endregion
    }
}
