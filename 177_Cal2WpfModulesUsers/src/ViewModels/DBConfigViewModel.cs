/*
 * Edits the database server configuration used at login. The constructor loads the settings from
 * the database config file if it exists. When that file cannot be read, the constructor deletes it
 * and starts from an empty configuration. Test pushes the current settings into Cal2Context and
 * reports whether a connection succeeds. Save writes them back to the file and closes with the
 * write result, while Cancel closes with false.
 */
using System;
using System.Data.SqlClient;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.Localization;
using System.IO;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    public class DBConfigViewModel : ViewModel
    {
        private string _View;
        private ServerConfiguration _ConnectionString;
        public string View
        {
            get
            {
                return _View;
            }
        }
        public ServerConfiguration ConnectionString
        {
            get
            {
                return _ConnectionString;
            }

            set
            {
                SetPropertyValue(ref _ConnectionString, value);
            }
        }
        public IDelegateCommand TestCommand { get; private set; }
        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        public DBConfigViewModel()
            : base()
        {
            // Fixed view name for this dialog; there is no setter.
            _View = "Cal2UI_Users_UserLoginDBConfigView";
            TestCommand = new DelegateCommand(Test);
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);

            if (File.Exists(Cal2FileSystem.Instance.DBConfigFile))
            {
                try
                {
                    ConnectionString = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
                    // An empty stored password is normalized to null.
                    if (string.IsNullOrEmpty(ConnectionString.Password)) ConnectionString.Password = null;
                }
                catch (Exception ex)
                {
                    // An unreadable config file is removed so the next start does not fail on it
                    // again. Errors while deleting or logging are swallowed, and an empty
                    // configuration is still set below.
                    try
                    {
                        File.Delete(Cal2FileSystem.Instance.DBConfigFile);
                        Cal2Logger.Instance.Exception(ex);
                    }
                    catch { }
                    // All six settings are null, giving the user blank fields to fill in.
                    ConnectionString = new ServerConfiguration(null, null, null, null, null, null);
                }
            }
            else
            {
                ConnectionString = new ServerConfiguration(null, null, null, null, null, null);
            }
        }

        private void Test()
        {
            try
            {
                // Assigns the shared context configuration before testing, so the tested settings
                // stay in effect for the process even if the dialog is later cancelled.
                Cal2Context.ServerConfiguration = ConnectionString;
                string msg = "";
                // msg receives the failure details, which are appended on a new line in the
                // failure message.
                bool flag = Cal2Context.Test(ref msg);
                if (flag)
                {
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_CONNECTION"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_NOTCONNECTION") + "\r\n" + msg);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Save()
        {
            // The write result goes straight to the close request, so a failed write closes with
            // false or null rather than keeping the dialog open.
            bool? result = ServerConfigurationManager.SetServerConfigurationToDBConfigFile(ConnectionString);
            RaiseCloseRequest(result);
        }
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
