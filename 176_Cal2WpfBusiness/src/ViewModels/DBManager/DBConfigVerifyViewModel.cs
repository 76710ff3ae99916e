/*
 * Prompts for the password that protects the database configuration and compares it with the value
 * held in GlobalParam.Instance. OKCommand can run only while the entered text is not blank. A
 * match sets IsVerifyPass to true and raises a close request with true; a mismatch shows an error
 * and keeps the dialog open. Cancel clears IsVerifyPass and closes with false, so IsVerifyPass
 * read after closing reflects the outcome.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Text;

namespace Cal2.Wpf.Business.ViewModels.DBManager
{
    public class DBConfigVerifyViewModel : ViewModel
    {
        #region Command
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region Property
        
        private string _View;
        public string View
        {
            get { return this._View; }
        }

        private string _Title;
        public string Title
        {
            get { return this._Title; }
            set { this.SetPropertyValue<string>(ref this._Title, value, "Title"); }
        }

        #endregion

        #region ViewModel

        public DBConfigVerifyViewModel()
        {
            // View has no setter, so this key is fixed for the life of the instance.
            this._View = "Cal2UI_Business_DBConfigVerifyView";
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_DB_CONFIG_PROTECT_ENTER_PASSWORD");
            // The OK command's can-execute check reads CanVerifyPassword, tying the OK button to
            // the password text.
            this.OKCommand = new DelegateCommand(this.VerifyPassword, () => this.CanVerifyPassword);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.IsVerifyPass = false;
        }

        #endregion

        #region Method

        private string _DBConfigProtectPassWord;
        public string DBConfigProtectPassWord
        {
            get { return this._DBConfigProtectPassWord; }
            set { this.SetPropertyValue<string>(ref this._DBConfigProtectPassWord, value, "DBConfigProtectPassWord"); }
        }

        public bool CanVerifyPassword
        {
            get
            {
                // Null, "" and "   " all give false; "abc" gives true.
                return !string.IsNullOrWhiteSpace(this.DBConfigProtectPassWord);
            }
        }

        private bool _IsVerifyPass = false;
        public bool IsVerifyPass
        {
            get { return this._IsVerifyPass; }
            set { this.SetPropertyValue<bool>(ref this._IsVerifyPass, value, "IsVerifyPass"); }
        }

        private void VerifyPassword()
        {
            // The == operator compares strings exactly and case-sensitively, so "Abc" or " abc"
            // does not match "abc".
            if (this.DBConfigProtectPassWord == GlobalParam.Instance.DBConfigProtectPassWord)
            {
                this.IsVerifyPass = true;
                this.RaiseCloseRequest(true);
            }
            else
            {
                // A failed attempt leaves IsVerifyPass false even after several tries. Only a
                // later exact match sets it to true.
                this.IsVerifyPass = false;
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDERROR"));
            }
                    
        }

        private void Cancel()
        {
            this.IsVerifyPass = false;
            this.RaiseCloseRequest(false);
        }

        #endregion
    }
}
