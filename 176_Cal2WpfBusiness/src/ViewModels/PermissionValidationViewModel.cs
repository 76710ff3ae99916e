/*
 * Asks a user to re-enter credentials, or pass face recognition, to confirm they hold the auditor
 * and/or approver role a guarded function needs. The constructor fixes the category, the function
 * and the log label, then loads recent users and preselects the current login user. LogIn first
 * checks lockout, then loads the user and compares the 16-character MD5 form of the password, then
 * checks roles. On success it records the user in GlobalParam.Instance.PermissionDicts under the
 * function and closes the dialog; on failure it sets WrongMsg and keeps the dialog open. When the
 * password policy enables lockout, failed attempts are counted per user in the database, and every
 * outcome goes to the system log when logging is on.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.ServiceRef;
using Cal2.Util;

using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Mvvm;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// Cancel also closes with true, so the dialog result alone does not show success. A successful
    /// check is recorded in GlobalParam.Instance.PermissionDicts.
    /// </summary>
    public class PermissionValidationViewModel : ViewModel
    {
        private string _UserName;
        private string _Password;
        private User _User;
        private string _WrongMsg;
        private Visibility _IsShowWrongMsg = Visibility.Collapsed;
        private bool _IsAutoVerification;
        private ObservableCollection<LoginUserInfo> _LatestUsers;
        private PermissionCategory _PermissionCategory;
        /// <summary>
        /// Matters only when both Auditor and Approver flags are requested: true requires both
        /// roles, false accepts either.
        /// </summary>
        private bool isFull;
        private PermissionFunction _PermissionFunction;
        private string _PromptText;

        #region private field
        private bool _IsShowRememberPassword = true;
        private bool _IsUserNameComBoxEnabled = true;
        /// <summary>
        /// Local copy of the stored failure count for the current UserName. It is reloaded when the
        /// name changes and incremented before each counted failure is persisted.
        /// </summary>
        private int LoginfailureCount = 0;
        /// <summary>
        /// Used as the sub-operation label in system log entries.
        /// </summary>
        private string SubOperationType = "";
        /// <summary>
        /// True only for the duration of the LogIn call made by FaceRecognition, letting that call
        /// skip the password comparison.
        /// </summary>
        private bool UseFaceLogin = false;
        #endregion private field
        
        public PermissionValidationViewModel(PermissionCategory permissionCategory, PermissionFunction permissionFunction, bool isFull, 
            string subOperationType="") :base(false,false)
        {
            LogInCommand = new DelegateCommand(LogIn);
            LogIningCancelCommand = new DelegateCommand(LogIningCancel);
            FaceRecognitionCommand = new DelegateCommand(FaceRecognition);
            
            _PermissionCategory = permissionCategory;
            this.isFull = isFull;
            _PermissionFunction = permissionFunction;
            PromptText = LanguageHelper.Instance.GetString(_PermissionFunction.GetDescription());

            // For PermissionFunction.NONE the user name is fixed and remember-password is hidden;
            // otherwise both follow the global settings.
            if (PermissionFunction == PermissionFunction.NONE)
            {
                IsUserNameComBoxEnabled = false;
                IsShowRememberPassword = false;
            }
            else
            {
                IsUserNameComBoxEnabled = GlobalParam.Instance.IsAllowSelectAuditUser;
                IsShowRememberPassword = GlobalParam.Instance.ShowRememberPassword.GetValueOrDefault();
            }

            SubOperationType = subOperationType;
            // With no explicit label, the flags choose one: both flags give the audit-and-approval
            // text, one flag gives its own text, and neither gives the window title.
            if (string.IsNullOrEmpty(SubOperationType))
            {
                if (permissionCategory.HasFlag(PermissionCategory.Auditor) && permissionCategory.HasFlag(PermissionCategory.Approver))
                {
                    SubOperationType = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MYSETTING_AUDITANDAPPROVAL"); //审核/批准
                }
                else if (permissionCategory.HasFlag(PermissionCategory.Auditor))
                {
                    SubOperationType = LanguageHelper.Instance.GetString("LANG_BUTTON_AUDIT");
                }
                else if (permissionCategory.HasFlag(PermissionCategory.Approver))
                {
                    SubOperationType = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_MYSETTING_APPROVAL");
                }
                else
                {
                    SubOperationType = MyViewWindow.Title;
                }
            }
            // Runs last because it may set UserName, whose setter loads the failure count.
            LoadLatestUsers();
            
        }
        public IDelegateCommand LogInCommand { get; private set; }
        public IDelegateCommand LogIningCancelCommand { get; private set; }
        public IDelegateCommand FaceRecognitionCommand { get; private set; }
        public string UserName
        {
            get { return _UserName; }
            set
            {
                // Acts only on a real change. An empty name also clears the password; any other
                // name loads its stored failure count, so lockout applies before the first
                // attempt.
                if (SetPropertyValue(ref _UserName, value))
                {
                    if (string.IsNullOrEmpty(_UserName)) Password = null;
                    else LoginfailureCount = GetLoginfailureCount(_UserName);
                    WrongMsg = "";
                }
            }
        }
        public string Password
        {
            get { return _Password; }
            set
            { 
                // Any edit of the password clears the current error text.
                SetPropertyValue(ref _Password, value); 
                WrongMsg = ""; 
            }
        }

        public User User
        {
            get { return _User; }
            private set { _User = value; }
        }

        public string WrongMsg
        {
            get
            {
                return _WrongMsg;
            }
            set
            {
                // The error panel's visibility follows the text: empty hides it, anything else
                // shows it.
                SetPropertyValue(ref this._WrongMsg, value, () => this.WrongMsg);
                if (string.IsNullOrEmpty(_WrongMsg)) IsShowWrongMsg = Visibility.Collapsed;
                else IsShowWrongMsg = Visibility.Visible;
            }
        }

        public Visibility IsShowWrongMsg
        {
            get
            {
                return this._IsShowWrongMsg;
            }
            set
            {
                SetPropertyValue(ref this._IsShowWrongMsg, value, () => this.IsShowWrongMsg);
            }
        }

        public bool IsAutoVerification
        {
            get
            {
                return _IsAutoVerification;
            }
            set
            {
                SetPropertyValue(ref _IsAutoVerification, value, () => IsAutoVerification);
            }
        }

        public ObservableCollection<LoginUserInfo> LatestUsers
        {
            get
            {
                return _LatestUsers;
            }
        }
        /// <summary>
        /// 权限分类
        /// </summary>
        public PermissionCategory PermissionCategory
        {
            get { return _PermissionCategory; }
        }
        public PermissionFunction PermissionFunction
        {
            get { return _PermissionFunction; }
        }
        public string PromptText
        {
            get { return _PromptText; }
            set
            {
                SetPropertyValue(ref _PromptText, value, () => PromptText);
            }
        }
        public bool IsShowRememberPassword
        {
            get { return _IsShowRememberPassword; }
            set
            {
                SetPropertyValue(ref _IsShowRememberPassword, value, () => IsShowRememberPassword);
            }
        }
        public bool IsUserNameComBoxEnabled
        {
            get { return _IsUserNameComBoxEnabled; }
            set
            {
                SetPropertyValue(ref _IsUserNameComBoxEnabled, value, () => IsUserNameComBoxEnabled);
            }
        }

        #region private methods
        /// <summary>
        /// Load latest user records to show the start of
        /// </summary>
        private void LoadLatestUsers()
        {
            try
            {
                if (System.IO.File.Exists(Cal2FileSystem.Instance.LatestUsersFile))
                {
                    List<LoginUserInfo> users = UserLoginXmlHelper.ReadUsersFromXmlFile(Cal2FileSystem.Instance.LatestUsersFile);
                    if (users != null && users.Count > 0)
                    {
                        // Newest login first.
                        _LatestUsers = new ObservableCollection<LoginUserInfo>(users.OrderByDescending(u => u.LatestLoginTime).ToList());
                        // Preselects the session's login user, but only when the recent-users file
                        // has entries.
                        UserName = GlobalParam.Instance.LoginUser.UserName;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Save the latest user list to show
        /// </summary>
        private void SaveLatestUsers()
        {
            if (_LatestUsers == null) _LatestUsers = new ObservableCollection<LoginUserInfo>();
            // Adds the verified user only if no entry has the same name, then rewrites the whole
            // list to the file.
            if (!LatestUsers.Any(t => t.UserName == User.UserName))
            {
                LoginUserInfo uInfo = new LoginUserInfo(User);
                _LatestUsers.Add(uInfo);
            }
            UserLoginXmlHelper.WriteUsersToXmlFile(Cal2FileSystem.Instance.LatestUsersFile, LatestUsers);
        }

        private void LogIn()//登录
        {
            // Lockout is checked before the database lookup, so a locked user is refused even with
            // the correct password.
            if (IsLoginfailureCountUpper())
            {
                WrongMsg = LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDWRONGCOUNTUPPER");
                WriteLog(WrongMsg, UserName);
                return;
            }
            

            UserDAO dao = new UserDAO();
            User = dao.GetUser(UserName);
            bool canConnect = false;//是否可以审核/批准
            // The stored password is compared with MD5_16Encrypt(Password), and a null password is
            // hashed as empty text. Face login skips the comparison but still requires the user to
            // exist.
            if (User != null && (User.Password == MD5_16Encrypt(Password) || UseFaceLogin))
            {
                #region verification operation
                // Example: with both flags requested and isFull false, an auditor-only user
                // passes; with isFull true, the same user is refused.
                if (PermissionCategory.HasFlag(PermissionCategory.Auditor) && PermissionCategory.HasFlag(PermissionCategory.Approver))//审核/批准
                {
                    if (isFull) { canConnect = User.IsLoginUserAuditor && User.IsLoginUserApprover; }
                    else { canConnect = User.IsLoginUserAuditor || User.IsLoginUserApprover; }
                }
                else if (PermissionCategory.HasFlag(PermissionCategory.Auditor))
                {
                    canConnect = User.IsLoginUserAuditor;
                }
                else if (PermissionCategory.HasFlag(PermissionCategory.Approver))
                {
                    canConnect = User.IsLoginUserApprover;
                }
                else
                {
                    canConnect = true;
                }
                #endregion verification operation

                if (canConnect)//可以审核/批准
                {
                    // 存放最近有效验证的 当前账户信息
                    if (GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction))
                        GlobalParam.Instance.PermissionDicts[PermissionFunction] = User;
                    else
                        GlobalParam.Instance.PermissionDicts.Add(PermissionFunction, User);

                    // A successful check is logged and the user's stored failure count is cleared.
                    WriteLog(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SUCCESSFUL"), User.UserName);

                    DeleteLoginfailureCount(User.UserName);
                }
                else
                {
                    WrongMsg = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_REPEATPRINTCERT_NOTPERMISSION");
                    WriteLog(WrongMsg, User.UserName);
                    return;
                }
            }
            else//用户名密码不正确
            {
                // The message names both user name and password when the name is selectable, and
                // only the password when it is fixed.
                WrongMsg = LanguageHelper.Instance.GetString(IsUserNameComBoxEnabled ? "LANG_MODULE_USER_USERNAMEORPASSWORDERROR" : "LANG_MODULE_USER_PASSWORDERROR"); //用户名密码错误;

                // Counting applies only to an existing user other than "admin", and only when
                // lockout is enabled.
                if (User != null && IsProcessLoginfailureCount(User.UserName))
                {
                    UpdateLoginfailureCount(User.UserName);
                    // Example: with PasswordWrongCount 5 and LoginfailureCount 3 after the
                    // increment, two remaining attempts are shown. At 5 or more, the remainder
                    // clamps to 0 and the lockout text is shown instead.
                    int remainCount = GlobalParam.Instance.PasswordSecurity.PasswordWrongCount - LoginfailureCount;
                    remainCount = remainCount < 0 ? 0 : remainCount;
                    if (remainCount > 0)
                    {
                        WrongMsg += Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDREMAININGATTEMPTSCOUNT") + remainCount.ToString();
                    }
                    else
                    {
                        WrongMsg += Environment.NewLine + LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDWRONGCOUNTUPPER");

                        // The application restarts only when the locked account is the session's
                        // login user; any other user is just refused.
                        if (IsLoginfailureCountUpper() && User.UserName == GlobalParam.Instance.LoginUser.UserName)
                        {
                            Restart();
                        }
                    }
                }

                WriteLog(WrongMsg, User != null ? User.UserName : UserName);
                return;
            }            

            // Reached only after a successful check, since every failure path returns earlier.
            SaveLatestUsers();
            RaiseCloseRequest(true);
        }

        private void LogIningCancel()
        {
            // Cancelling closes with true as well.
            RaiseCloseRequest(true);
        }

        public void FaceRecognition() //人脸识别登录
        {
            var _uiVisualizer = Cal2.Core.Services.ServiceLocator.Instance.Resolve<IUIVisualizer>();
            var vm = new FaceRecognitionFullViewModel();
           
            // Any non-null dialog result, true or false, proceeds as long as the dialog produced a
            // user.
            var flag = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_FaceRecognitionFullView", vm, MyViewWindow);
            if (flag.HasValue && vm.LogInUser != null)
            {
                // The backing fields are set directly, bypassing the UserName setter, so the
                // failure count is not reloaded and the error text is not cleared. LogIn then
                // fetches the user again by this name, and UseFaceLogin is reset once it returns.
                _User = vm.LogInUser;
                _UserName = vm.LogInUser.UserName;                
                UseFaceLogin = true;
                LogIn();
                UseFaceLogin = false;
            }
            return;

        }

        /// <summary>
        /// 密码MD5加密wp
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string MD5_16Encrypt(string str)
        {
            if (str == null) str = string.Empty;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Hashes the text's bytes in Encoding.Default, formats bytes 4 through 11 as
            // dash-separated uppercase hex, and strips the dashes, giving 16 hex characters that
            // must match the stored password format.
            string t2 = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(str)), 4, 8);
            t2 = t2.Replace("-", "");
            return t2;
        }

        /// <summary>
        /// Determine whether the number of failures up to a fixed number
        /// </summary>
        /// <returns></returns>
        private bool IsLoginfailureCountUpper()
        {
            // Locked only when a password policy exists, lockout is enabled, and the count has
            // reached PasswordWrongCount.
            return (GlobalParam.Instance.PasswordSecurity?.IsPasswordWrongNoLoginEnabled ?? false) && LoginfailureCount >= GlobalParam.Instance.PasswordSecurity.PasswordWrongCount;
        }

        /// <summary>
        /// restart application
        /// </summary>
        private void Restart()
        {
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDWRONGNOLOGININFO"));
            ACalApplicationHelper.Restart(true);
        }

        /// <summary>
        /// About Login Check logic
        /// </summary>
        /// <param name="userName">User Number</param>
        /// <returns>Need to Check for True</returns>
        private bool IsProcessLoginfailureCount(string userName)
        {
            // "admin" and empty names are never counted or locked out.
            return (GlobalParam.Instance.PasswordSecurity?.IsPasswordWrongNoLoginEnabled ?? false) && !string.IsNullOrEmpty(userName) && userName != "admin";
        }

        /// <summary>
        /// Obtaining the number of login failures
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private int GetLoginfailureCount(string userName)
        {
            if (IsProcessLoginfailureCount(userName))
            {
                // The count is read from the database, so it persists across dialogs and sessions.
                return GlobalParamDAO.GetLoginfailureCount(userName);
            }
            else return 0;
        }

        /// <summary>
        /// Login fails + one update
        /// </summary>
        /// <param name="userName"></param>
        private void UpdateLoginfailureCount(string userName)
        {
            if (IsProcessLoginfailureCount(userName))
            {
                // The local count is incremented first and then stored, so the database holds the
                // absolute count, not a delta.
                LoginfailureCount++;
                GlobalParamDAO.UpdateLoginfailureCount(userName, LoginfailureCount);
            }
        }

        /// <summary>
        /// Remove Cause login fails
        /// </summary>
        /// <param name="userName"></param>
        private void DeleteLoginfailureCount(string userName)
        {
            if (IsProcessLoginfailureCount(userName))
            {
                GlobalParamDAO.DeleteLoginfailureCount(userName);
            }
        }

        /// <summary>
        /// Log Record System
        /// </summary>
        /// <param name="content"></param>
        /// <param name="userName"></param>
        private void WriteLog(string content, string userName)
        {
            // Logging runs only when the global flag is on, and any failure while building or
            // saving the entry is swallowed so the login result is unaffected.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                try
                {//添加登陆成功日志
                    //模块名称
                    string moduleName = LanguageHelper.Instance.GetString(ModuleBase.ModuleManager.Instance.CurrentModuleID);
                    //子操作名称
                    string subOperationName = SubOperationType;
                    //操作（"身份验证"）
                    string operation = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_REPEATPRINTCERT_VERIFYPERMISSION");
                    //内容
                    content = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_USERID") + ":" + userName + "    " + content;

                    //添加登陆成功日志
                    SystemLog log = SystemLog.CreateLog(moduleName, subOperationName, operation, content, false);
                    // The entry content is the user-id label, ":", the user name, four spaces,
                    // then the message.
                    SystemLogDAO sysLogDao = new SystemLogDAO();
                    bool flag = sysLogDao.AddLog(log);
                }
                catch
                {
                }
            }
        }

        #endregion private methods
    }
}
