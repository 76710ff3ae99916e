/*
 * Backs a dialog that sets a new password for an existing user. A non-empty NewPassword is hashed
 * with MD5_16Encrypt, stored through UserDAO.UpdateUser, and the dialog closes with the update
 * result. If the update succeeds and the wrong-password lockout setting is on, the user's stored
 * login failure count is deleted.
 */
using System;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    public class ResettingPasswordViewModel : ViewModel
    {
        #region Parameter

        private string _title;
        private User _User;
        private string _NewPassword;
        #endregion

        #region Constructor
        public ResettingPasswordViewModel(User User)
        {
            this.User = User;

            OKCommand = new DelegateCommand(Svae);
        }

        #endregion

        #region Properties

        public DelegateCommand OKCommand { get; private set; }

        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }

        /// <summary>
        /// Setting User raises no change notification.
        /// </summary>
        public User User
        {
            get { return _User; }
            set { _User = value; }
        }

        public string NewPassword
        {
            get { return _NewPassword; }
            set { SetPropertyValue(ref _NewPassword, value, "NewPassword"); }
        }
        #endregion

        #region Method

        private void Svae()
        {
            try
            {
                // An empty password does nothing, and the dialog stays open.
                if (!string.IsNullOrEmpty(NewPassword))
                {
                    User.Password = MD5_16Encrypt(NewPassword);
                    UserDAO userDAO = new UserDAO();
                    bool? flag = userDAO.UpdateUser(User);
                    // A null or false result skips clearing the failure count, but the dialog
                    // still closes with that result.
                    if (flag != null && (bool)flag)
                    {
                        if(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.PasswordSecurity.IsPasswordWrongNoLoginEnabled)
                        {
                            Cal2.DataAccess.GlobalParamDAO.DeleteLoginfailureCount(User.UserName);
                        }
                    }
                    RaiseCloseRequest(flag);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Returns 16 hex characters taken from bytes 4 to 11 of the MD5 digest of the
        /// Encoding.Default bytes. The 8 bytes become 23 characters with dashes, and 16 once the
        /// dashes are removed. A null input is hashed as an empty string.
        /// </summary>
        private string MD5_16Encrypt(string str)
        {
            if (str == null) str = string.Empty;

            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            string md5Str = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(str)), 4, 8);
            md5Str = md5Str.Replace("-", "");
            return md5Str;
        }

        #endregion
    }
}
