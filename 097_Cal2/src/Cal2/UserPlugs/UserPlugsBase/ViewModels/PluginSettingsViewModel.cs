/*
 * Lets the user edit the plugin INI settings as a copy of the shared config's sections; commands
 * save them, revert to defaults or open the log folder. The constructor loads the config and
 * clones its sections into IniSections. Save clones them back, writes and reloads, and on failure
 * rolls back from the backup.
 */
#region

using System;
using System.IO;
using System.Windows;
using Cal2.Windows.Mvvm;
using IniParser.Model;
using Cal2.UserPlugs.UserPlugsBase.Utils;

#endregion

namespace Cal2.UserPlugs.UserPlugsBase.ViewModels
{
    public class PluginSettingsViewModel : SimpleViewModel
    {
        #region Fields

        private SectionDataCollection _IniSections;

        #endregion

        /// <summary>
        /// Raised with true after a successful save and reload, or with false after a rollback.
        /// </summary>
        public event Action<object, bool> SaveResultEvent;

        #region  Constructors

        public PluginSettingsViewModel()
        {
            SaveCommand = new DelegateCommand(Save);
            DefaultCommand = new DelegateCommand(Default);
            SystemLogCommand = new DelegateCommand(SystemLog);

            UserPluginConfigManagerBase.Instance.Load();
            ProfileToPage(UserPluginConfigManagerBase.Instance.Ini);
        }

        #endregion

        #region Proeprties

        public DelegateCommand SaveCommand { get; private set; }

        public DelegateCommand DefaultCommand { get; private set; }

        public DelegateCommand SystemLogCommand { get; private set; }

        public SectionDataCollection IniSections
        {
            get { return _IniSections; }
            set { SetPropertyValue(ref _IniSections, value, () => IniSections); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Backs up first so the earlier per-user file can be restored. isOk turns false when Load
        /// reports the system file missing; the backup is then restored, the config reloaded and
        /// the event raised with false. On success, the window closes once the message box is
        /// dismissed with OK.
        /// </summary>
        private void Save()
        {
            UserPluginConfigManagerBase.Instance.BackupCustom();
            PageToProfile(UserPluginConfigManagerBase.Instance.Ini);

            var isOk = UserPluginConfigManagerBase.Instance.Save();
            isOk &= UserPluginConfigManagerBase.Instance.Load();

            if (isOk)
            {
                SaveResultEvent?.Invoke(this, true);

                var message = "保存成功！";
                var results = MessageBox.Show(message, "保存", MessageBoxButton.OK);
                if (results == MessageBoxResult.OK)
                {
                    MyViewWindow?.Close();
                }
            }
            else
            {
                UserPluginConfigManagerBase.Instance.RecoveryCustom();
                UserPluginConfigManagerBase.Instance.Load();
                SaveResultEvent?.Invoke(this, false);
            }
        }

        /// <summary>
        /// Shows the defaults on the page only; nothing is written until Save runs.
        /// </summary>
        private void Default()
        {
            var defaultIni = UserPluginConfigManagerBase.Instance.OpenDefault();
            ProfileToPage(defaultIni);
        }

        /// <summary>
        /// Creates the folder first so the shell has a directory to open.
        /// </summary>
        private void SystemLog()
        {
            var path = UserPluginConfigManagerBase.APPDATA_LOG_FOLDER;

            if (!Directory.Exists(path))  Directory.CreateDirectory(path);

            System.Diagnostics.Process.Start(path);
        }

        /// <summary>
        /// Cloning keeps page edits off the shared Ini until PageToProfile runs in Save.
        /// </summary>
        private void ProfileToPage(IniData iniProfile)
        {
            IniSections = iniProfile.Sections.Clone() as SectionDataCollection;
        }

        private void PageToProfile(IniData iniProfile)
        {
            iniProfile.Sections = IniSections.Clone() as SectionDataCollection;
        }

        #endregion
    }
}
