/*
 * Edits two settings: whether database-configuration protection is on, and its password. The
 * constructor loads the stored setting through GlobalParamDAO, then copies both values from
 * GlobalParam.Instance into this view model. SaveSetting writes the edited values back to
 * GlobalParam.Instance, persists them and closes with true. Cancel closes with false and leaves
 * GlobalParam untouched, because edits live only in this view model's fields until saved.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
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
    public class DBConfigViewModel : ViewModel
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

        private bool _IsDBConfigProtectEnabled;
        public bool IsDBConfigProtectEnabled
        {
            get { return this._IsDBConfigProtectEnabled; }
            set { this.SetPropertyValue<bool>(ref this._IsDBConfigProtectEnabled, value, "IsDBConfigProtectEnabled"); }
        }

        private string _DBConfigProtectPassWord;
        public string DBConfigProtectPassWord
        {
            get { return this._DBConfigProtectPassWord; }
          set { this.SetPropertyValue<string>(ref this._DBConfigProtectPassWord, value, "DBConfigProtectPassWord"); }
        }

        #endregion

        #region ViewModel

        public DBConfigViewModel()
        {
            this._View = "Cal2UI_Business_DBConfigView";
            this.Title = LanguageHelper.Instance.GetString("LANG_BUTTON_SETTINGS");
            this.OKCommand = new DelegateCommand(this.SaveSetting);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            // The load must run before the two copies below, or the form would show whatever
            // GlobalParam.Instance held before the load.
            GlobalParamDAO.LoadDBConfigProtectedSetting();

            this.IsDBConfigProtectEnabled = GlobalParam.Instance.IsDBConfigProtectEnabled;
            this.DBConfigProtectPassWord = GlobalParam.Instance.DBConfigProtectPassWord;
        }

        #endregion

        #region Method

        private void SaveSetting()
        {
            // SaveDBConfigProtectedSetting takes no arguments. The edited values are therefore
            // placed on GlobalParam.Instance first, the same place the constructor read them from
            // after loading.
            GlobalParam.Instance.IsDBConfigProtectEnabled = this.IsDBConfigProtectEnabled;
            GlobalParam.Instance.DBConfigProtectPassWord = this.DBConfigProtectPassWord;
            GlobalParamDAO.SaveDBConfigProtectedSetting();
            // The close request is raised after saving, so the dialog closes with true once the
            // save call returns.
            this.RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
        #endregion
    }
}
