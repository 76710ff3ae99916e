/*
 * Edits the LIMS platform URL and data source number kept in the Settings section of the copilot
 * INI file. Both values are read once at construction. Test checks the current, unsaved values
 * through the LIMS API's TestConnection. Save writes both back and closes. DBManage opens the
 * database manager dialog and restarts the application if that dialog asks for it.
 */
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Business.ViewModels
{
    public class XCalConfigViewModel : ViewModel
    {
        private string _Title;
        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }
        public IDelegateCommand SaveCommand
        {
            get;
            private set;
        }

        public IDelegateCommand TestCommand
        {
            get;
            private set;
        }
        public IDelegateCommand DBManageCommand
        {
            get;
            private set;
        }
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value);
            }
        }

        private string _PlatformURL;
        public string PlatformURL
        {
            get
            {
                return _PlatformURL;
            }
            set
            {
                SetPropertyValue(ref _PlatformURL, value);
            }
        }
        private string _DataSourceNo;
        public string DataSourceNo
        {
            get
            {
                return _DataSourceNo;
            }
            set
            {
                SetPropertyValue(ref _DataSourceNo, value);
            }
        }

        private string _View;
        /// <summary>
        /// A fixed view key set in the constructor. It has no setter, so it never raises change
        /// notification.
        /// </summary>
        public string View
        {
            get { return _View; }
        }

        public XCalConfigViewModel()
        {
            Title = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_SERVERCONFIG");
            _View = "Cal2UI_SoftwareBusiness_XCalConfigView";
            CancelCommand = new DelegateCommand(Cancel);
            SaveCommand = new DelegateCommand(Save);
            DBManageCommand = new DelegateCommand(DBManage);
            TestCommand = new DelegateCommand(Test);
            Init();
        }

        private void Init()
        {
            // Read only here, so later edits to the INI file are not picked up while the dialog is
            // open.
            PlatformURL = INIFile.ReadINIValue(Cal2FileSystem.Instance.CopilotConfigFile, "Settings", "PlatformURL");
            DataSourceNo = INIFile.ReadINIValue(Cal2FileSystem.Instance.CopilotConfigFile, "Settings", "DataSourceNo");
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        private void DBManage()
        {
            // When DBManageHelper refuses configuration for this window, no dialog is opened.
            if (!DBManageHelper.CanConfigDB(MyViewWindow))
            {
                return;
            }
            DBManagerViewModel dbManageModel = new DBManagerViewModel(false, false);
            // The dialog is modal over MyViewWindow, so IsRestart is read only after it has
            // closed.
            Cal2.Core.Services.ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IUIVisualizer>().ShowDialog("Cal2UI_SoftwareBusiness_DBManagerView", dbManageModel, MyViewWindow);
            if (dbManageModel.IsRestart) ACalApplicationHelper.Restart(true);
        }

        private void Save()
        {
            try
            {

                // Both keys are written even if unchanged. Write errors are caught, and the dialog
                // closes with true either way.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CopilotConfigFile, "Settings", "PlatformURL", PlatformURL);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CopilotConfigFile, "Settings", "DataSourceNo", DataSourceNo);
            }
            catch (Exception)
            {
            }
            RaiseCloseRequest(true);
        }

        private void Test()
        {
            // Uses the fields as currently typed, so a connection can be checked before saving.
            var apiService = MimeZo.Dto.Account.LimsPlatform.Default.LimsApiService;
            var param = new MimeZo.Services.Param_Lims_Login()
            {
                Host = PlatformURL,
                AnalyticalModel = DataSourceNo
            };

            var result = apiService.TestConnection(param);
            // Only a non-null result with status OK counts as connected. A null result or any
            // other status shows the error message.
            if (result != null && result.Status == MimeZo.Services.LimsResultStatus.OK)
            {

                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
            }
            else
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION"));
            }
        }
    }
}
