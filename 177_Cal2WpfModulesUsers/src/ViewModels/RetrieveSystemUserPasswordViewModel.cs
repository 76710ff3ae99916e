/*
 * Resets a locked-out user's password through an apply code and reset code exchange. An apply ID
 * is read from the settings INI file, or generated and saved there, and shown to the user. The
 * user then enters a reset code, which ExecuteOKCommand accepts only when it equals the apply ID
 * combined by XOR with two fixed constants. On a match the password is hashed and saved through
 * UserDAO, the new password is shown with a copy button, and the stored apply ID is cleared so a
 * new one is made next time. A policy loaded from GlobalParamDAO checks NewPassword as it changes.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.SecurityControl;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Cal2.SpreadSheet.Utils;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    class RetrieveSystemUserPasswordViewModel : ViewModel
    {
        #region Properties
        private const string INI_SECTION = "ResetAccount";
        private const string INI_KEY = "ApplyID";
        /// <summary>
        /// The apply ID is stored in this settings file under the ResetAccount section and ApplyID
        /// key.
        /// </summary>
        private readonly string APPLYID_SAVE_PATH = Cal2FileSystem.Instance.MySettingsFile;
        public string TextInfo { get;} = LanguageHelper.Instance.GetString("LANG_MODULE_USER_PROMPTINFO");

        private PasswordPolicyHelper PasswordPolicy = null;
        private bool _IsPasswordVerifySuccess = true;
        private string _PasswordSecurityInfo = string.Empty;
        private PasswordStrength _PasswordStrength = PasswordStrength.None;
        private string _NewPassword;
        /// <summary>
        /// 用户新密码
        /// </summary>
        public string NewPassword
        {
            get
            {
                return _NewPassword;
            }
            set
            {
                SetPropertyValue(ref _NewPassword, value);
                // Re-verifies on every set, even when the value is unchanged, and only once a
                // policy exists.
                if (PasswordPolicy != null)
                {
                    IsPasswordVerifySuccess = PasswordPolicy.Verify(value);
                    PasswordStrength = PasswordPolicy.GetPasswordStrength(value);
                }
            }
        }
        /// <summary>
        /// 申请码
        /// </summary>
        public string ApplyID { get; private set; }
        /// <summary>
        /// 授权码(由技术部门提供给用户)
        /// </summary>
        public string ResetID { get; set; }
        public User User { get; set; }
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
        #endregion Properties

        public RetrieveSystemUserPasswordViewModel(User user)
        {
            User = user;
            // Defaults the new password to the user name. This happens before the policy is
            // created, so this first value gets no verification or strength.
            NewPassword = user.UserName;
            ApplyID = GetApplyID();
            // Enables the account on the in-memory user; it is only saved if ResetAccount later
            // updates the user.
            User.IsEnable = true;

            PasswordSecuritySettings passwordSecuritySettings = GlobalParamDAO.LoadPasswordSecurity();
            // Without stored settings PasswordPolicy stays null and every policy check below is
            // skipped.
            if (passwordSecuritySettings != null)
            {
                PasswordPolicy = new PasswordPolicyHelper(passwordSecuritySettings);
                PasswordSecurityInfo = PasswordPolicy.GetPasswordSecurityInfo(null);
            }
        }

        #region Commands
        private string GetApplyID()
        {
            string applyID = string.Empty;
            // Reusing the saved ID keeps the code the user sent stable across reopenings until a
            // reset succeeds.
            if (File.Exists(APPLYID_SAVE_PATH))
            {
                applyID = INIFile.ReadINIValue(APPLYID_SAVE_PATH, INI_SECTION, INI_KEY);
            }
            if (string.IsNullOrEmpty(applyID))
            {
                applyID = CreateApplyID();
                // The settings folder may not exist yet, so it is created before the INI write.
                if (!Directory.Exists(Path.GetDirectoryName(APPLYID_SAVE_PATH)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(APPLYID_SAVE_PATH));
                }
                INIFile.WriteINIValue(APPLYID_SAVE_PATH, INI_SECTION, INI_KEY, applyID);
            }
            return applyID;
        }

        /// <summary>
        /// 生成申请码
        /// </summary>
        /// <returns></returns>
        private string CreateApplyID()
        {
            // Next(1000, 9999) gives 1000 to 9998, shifted by 10^8. The suffix is 0 to 999999998
            // and can carry into the prefix digits. For example, 1234 × 10^8 = 123400000000, plus
            // 56789, gives 123400056789. Results have 12 or 13 digits.
            long randPrefix = new Random().Next(1000, 9999) * 100000000L;
            long randSuffix = new Random(unchecked((int)DateTime.Now.Ticks)).Next(0, 999999999);
            long applyID = randPrefix + randSuffix;
            return applyID.ToString();
        }

        private DelegateCommand _okCommand;
        public DelegateCommand OKCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return _okCommand ?? (_okCommand = new DelegateCommand(() => ExecuteOKCommand()));
            }
        }
        private void ExecuteOKCommand()
        {
            if (PasswordPolicy != null)
            {
                IsPasswordVerifySuccess = PasswordPolicy.Verify(NewPassword);
                // A failed policy check returns silently; the view sees the updated
                // IsPasswordVerifySuccess.
                if (!IsPasswordVerifySuccess)
                {
                    return;
                }
            }
            // The user name fallback applies only after the policy check, so it is reached with an
            // empty password only when no policy exists or the policy accepts an empty password.
            if (string.IsNullOrEmpty(NewPassword))
            {
                NewPassword = User.UserName;
            }
            long resetId;
            // 用户输入正确的授权码则重置
            if (long.TryParse(ResetID, out resetId) && resetId == (long.Parse(ApplyID) ^ 56975367L ^ 1234567809L))
            {
                bool? result = ResetAccount();
                if (result ?? false)
                {
                    MessageBoxResult res = MessageBoxResult.Cancel;
                    var yesButton = new ACalMessageBoxButton() { Content = LanguageHelper.Instance.GetString("LANG_MODULE_USER_COPYPASSWORD"), ClickResult = MessageBoxResult.Yes };
                    // Only the copy button is shown; the No and Cancel buttons are collapsed.
                    var noButton = new ACalMessageBoxButton() { Content = "充数", ClickResult = MessageBoxResult.No, Visibility = Visibility.Collapsed };
                    var cancelButton = new ACalMessageBoxButton() { Content = "充数", ClickResult = MessageBoxResult.Cancel, Visibility = Visibility.Collapsed };
                    var buttons = new List<ACalMessageBoxButton>() { yesButton, noButton, cancelButton };

                    DispatcherInvoke(
                    () =>
                    {
                        res = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_CHANGEPASSWORDSUCCESS") + " " + this.NewPassword, buttons);
                        if (res == MessageBoxResult.Yes)
                        {
                            // By this point the password is already saved. Copying to the
                            // clipboard, closing and clearing the stored apply ID happen only when
                            // Yes is returned.
                            System.Windows.Clipboard.SetText(this.NewPassword);
                            this.RaiseCloseRequest(result);
                            INIFile.WriteINIValue(APPLYID_SAVE_PATH, INI_SECTION, INI_KEY, string.Empty);//将之前保存在于本地的ApplyID置为空，以便申请新密码
                        }
                    });
                }
                else
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_CHANGEPASSWORDFAILED"));
                }
            }
            else
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_VERIFICATIONCODEERROR"));
            }
        }
        #endregion Commands


        private bool ResetAccount()
        {
            // The stored password uses MD5Hash.MD5_16Encrypt. UpdateDate is set alongside, and the
            // IsEnable flag set in the constructor is saved in the same update.
            User.Password = MD5Hash.MD5_16Encrypt(NewPassword);
            User.UpdateDate = DateTime.Now;
            bool success = new UserDAO().UpdateUser(User);
            return success;
        }
    }
}
