/*
 * Lets a user change their own password in a dialog. The constructor builds a password policy
 * helper from the global password security settings, and each change to NewPassword re-runs
 * VerifyPassword so IsPasswordVerifySuccess and PasswordStrength stay current for the view.
 * OKCommand runs SaveChange, which checks the old password against the stored hash and requires
 * the confirmation to match. It then applies the recent-password history and last-change time
 * rules, writes the user through UserDAO and closes the dialog on success. Any exception on that
 * path goes to ExceptionHelper.
 */
using Cal2.DataAccess;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.SecurityControl;
using Cal2.Windows.Mvvm;
using System;
using System.Security.Cryptography;
using System.Text;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    [ExportViewModel("Cal2Module_ChangeUserPassword")]
    public class ChangePasswordViewModel : ViewModel
    {
        private string _title;
        private User _User;
        private string _OldPassword;
        private string _NewPassword;
        private string _ConfirmNewPassword;
        /// <summary>
        /// Created once in the constructor; VerifyPassword still handles a null value by treating
        /// every password as valid with no strength.
        /// </summary>
        private PasswordPolicyHelper PasswordPolicy = null;
        private bool _IsPasswordVerifySuccess = true;
        private string _PasswordSecurityInfo = string.Empty;
        private PasswordStrength _PasswordStrength = PasswordStrength.None;
        public DelegateCommand OKCommand { get; private set; }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(ref _title, value);
            }
        }

        /// <summary>
        /// Looks only at whether an old password has been typed; the new password and its
        /// confirmation play no part.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return !string.IsNullOrEmpty(OldPassword);
            }
        }

        public User User
        {
            get
            {
                return _User;
            }
            set
            {
                // Plain assignment with no change notification; the constructor sets it once.
                _User = value;
            }
        }

        public string OldPassword
        {
            get
            {
                return _OldPassword;
            }
            set
            {
                SetPropertyValue(ref _OldPassword, value);
            }
        }

        public string NewPassword
        {
            get
            {
                return _NewPassword;
            }
            set
            {
                // Verification runs only when SetPropertyValue reports an actual change, so
                // setting the same text again does not re-verify.
                if (SetPropertyValue(ref _NewPassword, value))
                {
                    VerifyPassword();
                }
            }
        }

        public string ConfirmNewPassword
        {
            get
            {
                return _ConfirmNewPassword;
            }
            set
            {
                SetPropertyValue(ref _ConfirmNewPassword, value);
            }
        }

        public bool IsPasswordVerifySuccess
        {
            get
            {
                return _IsPasswordVerifySuccess;
            }
            set
            {
                SetPropertyValue(ref _IsPasswordVerifySuccess, value, () => IsPasswordVerifySuccess);
            }
        }

        public string PasswordSecurityInfo
        {
            get
            {
                return _PasswordSecurityInfo;
            }
            set
            {
                SetPropertyValue(ref _PasswordSecurityInfo, value, () => PasswordSecurityInfo);
            }
        }

        public PasswordStrength PasswordStrength
        {
            get
            {
                return _PasswordStrength;
            }
            set
            {
                SetPropertyValue(ref _PasswordStrength, value, () => PasswordStrength);
            }
        }

        public ChangePasswordViewModel(User User)
        {
            this.User = User;
            OKCommand = new DelegateCommand(SaveChange);
            PasswordPolicy = new PasswordPolicyHelper(GlobalParam.Instance.PasswordSecurity);
            // Passing null asks for the general policy description, before any password is typed.
            PasswordSecurityInfo = PasswordPolicy?.GetPasswordSecurityInfo(null);
            // Runs once with NewPassword still null, so the strength and verification flags start
            // from the policy's view of an empty password.
            VerifyPassword();
        }

        private void SaveChange()
        {
            try
            {
                // The order matters: old password first, then confirmation, then history, so
                // nothing on the user is touched until both checks pass.
                if (OldPasswordCheck())
                {
                    if (NewPassword == ConfirmNewPassword)
                    {
                        // Hashed once, so the history lookup and the stored password both use the
                        // same 16-character form.
                        string newPassword = MD5_16Encrypt(NewPassword);
                        if (User.Policy.ForbidUseRecentPassword)
                        {
                            // Reuse is detected by comparing hash strings; on a match the warning
                            // shows RecentlyPasswordCount and nothing is saved.
                            if (User.Policy.RecentlyPasswords.Contains(newPassword))
                            {
                                ACalMessageBox.ShowWarning(Title, string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_NEWPASSWORDNOTMATCHPREVIOUSINFO"), User.Policy.RecentlyPasswordCount));
                                return;
                            }

                            User.Policy.RecentlyPasswords.Add(newPassword);

                            // Keeps the history as a sliding window with the oldest entry first.
                            // With a count of 3 and [a,b,c], adding d gives four entries, so index
                            // 0 is dropped, leaving [b,c,d]. Only one entry is removed per save.
                            if (User.Policy.RecentlyPasswords.Count > User.Policy.RecentlyPasswordCount)
                            {
                                User.Policy.RecentlyPasswords.RemoveAt(0);
                            }
                        }

                        // The change time is only recorded when automatic password expiry is
                        // enabled.
                        if (User.Policy.PasswordAutoInvalid)
                        {
                            User.Policy.LastModifyPasswordTime = DateTime.Now;
                        }
                        // Called after the policy edits and before UpdateUser, so the saved user
                        // carries the new history and timestamp.
                        User.BuildPolicyData();
                        User.Password = newPassword;
                        bool? result = new UserDAO().UpdateUser(User);//更新用户密码
                        // Only an explicit true closes the dialog; false or null shows the failure
                        // message and leaves it open.
                        if (result == true)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_CHANGEPASSWORDSUCCEED"));
                            RaiseCloseRequest(result);
                        }
                        else
                        {
                            ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_CHANGEPASSWORDFAILED"));
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_NOTCONFIRMNEWPASSWORD"));
                    }
                }
                else
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_OLDPASSWORDERROR"));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private bool OldPasswordCheck()
        {
            // A null OldPassword is hashed as an empty string, so the comparison itself never
            // throws.
            if (MD5_16Encrypt(OldPassword) == User.Password) return true;
            return false;
        }

        /// <summary>
        /// Produces the stored password form. It hashes the bytes from Encoding.Default (the system
        /// ANSI code page) and keeps digest bytes 4 to 11. BitConverter then gives a string like
        /// "AB-CD-…", and removing the dashes leaves 16 uppercase hex characters. Changing the
        /// encoding or the byte range would stop every existing password from matching.
        /// </summary>
        private string MD5_16Encrypt(string str)
        {
            if (str == null) str = string.Empty;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            string t = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(str)), 4, 8);
            t = t.Replace("-", "");
            return t;
        }

        #region Password Security

        private void VerifyPassword()
        {
            if (PasswordPolicy != null)
            {
                IsPasswordVerifySuccess = PasswordPolicy.Verify(NewPassword);
                PasswordStrength = PasswordPolicy.GetPasswordStrength(NewPassword);
            }
            else
            {
                // Without a policy every password counts as valid and no strength is reported.
                IsPasswordVerifySuccess = true;
                PasswordStrength = PasswordStrength.None;
            }
        }

        #endregion Password Security
    }
}
