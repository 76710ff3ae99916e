/*
 * Backs the system log settings dialog. The constructor reloads calibration settings through
 * GlobalParamDAO into the GlobalParam singleton and copies the system log fields into bindable
 * properties. OKCommand runs Save, which checks the day span and writes a system log entry
 * describing which on/off switches changed. It then copies the edited values into GlobalParam,
 * persists them and closes the dialog with a true result. The change description is built from
 * GlobalParam before it is overwritten, so the order of steps in Save matters. CancelCommand
 * closes with false and leaves GlobalParam untouched.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.ComponentModel.Composition;
using System.Windows.Controls;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.Users.ViewModels.SystemLogSettingAndSearch
{
    /// <summary>
    /// Exported as a view model under this key. Its dialog ends only through RaiseCloseRequest:
    /// true after a successful save, false on cancel.
    /// </summary>
    [ExportViewModel("Cal2ModuleUserSystemLogSettingVM")]
    public class SystemLogSettingViewModel : Windows.Mvvm.ViewModel
    {
        #region Properties

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        #endregion

        #region Private members

        private string _title;
        /// <summary>
        /// The two IsShow flags only mirror GlobalParam switches read in the constructor; Save
        /// never writes them back.
        /// </summary>
        private bool _IsShowRecordSystemLog = false;
        private bool _IsShowAutoCleanEventLog = false;
        private bool _IsRecordSystemLog = false;
        private bool _IsAutoClean = false;
        /// <summary>
        /// The default of 30 stays only if loading fails before AutoCleanInternal is read;
        /// otherwise the stored value replaces it.
        /// </summary>
        private int _DateSpan = 30;
        private List<CalibrationIntervalDateType> _CleanDateTypeList;
        private CalibrationIntervalDateType _SelectedDateType;
        private bool _IsProtectExportExcel = false;
        /// <summary>
        /// Kept as the initial password unless the stored SystemLogProtectPassWord is non-empty.
        /// </summary>
        private String _ProtectPassword = "YOUR_DEFAULT_PROTECT_PASSWORD";

        #endregion

        #region Public members

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue<string>(ref _title, value, "Title");
            }
        }

        public bool IsShowRecordSystemLog
        {
            get
            {
                return _IsShowRecordSystemLog;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsShowRecordSystemLog, value, "IsShowRecordSystemLog");
            }
        }

        public bool IsShowAutoCleanEventLog
        {
            get
            {
                return _IsShowAutoCleanEventLog;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsShowAutoCleanEventLog, value, "IsShowAutoCleanEventLog");
            }
        }

        public bool IsRecordSystemLog
        {
            get
            {
                return _IsRecordSystemLog;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsRecordSystemLog, value, "IsRecordSystemLog");
            }
        }

        public bool IsAutoClean
        {
            get
            {
                return _IsAutoClean;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsAutoClean, value, "IsAutoClean");
            }
        }

        public List<CalibrationIntervalDateType> CleanDateTypeList
        {
            get
            {
                return _CleanDateTypeList;
            }
            set
            {
                SetPropertyValue<List<CalibrationIntervalDateType>>(ref _CleanDateTypeList, value, "CleanDateTypeList");
            }
        }

        public CalibrationIntervalDateType SelectedDateType
        {
            get
            {
                return _SelectedDateType;
            }
            set
            {
                SetPropertyValue<CalibrationIntervalDateType>(ref _SelectedDateType, value, "SelectedDateType");
            }
        }

        public int DateSpan
        {
            get
            {
                return _DateSpan;
            }
            set
            {
                SetPropertyValue<int>(ref _DateSpan, value, "DateSpan");
            }
        }

        public bool IsProtectExportExcel
        {
            get
            {
                return _IsProtectExportExcel;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsProtectExportExcel, value, "IsProtectExportExcel");
            }
        }

        public String ProtectPassword
        {
            get
            {
                return _ProtectPassword;
            }
            set
            {
                SetPropertyValue<String>(ref _ProtectPassword, value, "ProtectPassword");
            }
        }

        #endregion
        
        #region Constructor

        public SystemLogSettingViewModel()
        {
            try
            {
                Title = LanguageHelper.Instance.GetString("LANG_BUTTON_SETTINGS");

                OKCommand = new DelegateCommand(this.Save);
                CancelCommand = new DelegateCommand(this.Cancel);
                CleanDateTypeList = CalibrationIntervalDateType.GetData();
                // Drops the fourth entry of the list returned by GetData, so the clean choices
                // have one fewer option than the full interval list. A list shorter than four
                // throws here, and the catch below then skips loading every setting.
                CleanDateTypeList.RemoveAt(3);

                //Get settings
                GlobalParamDAO.LoadCalibrationSettings();
                // GlobalParam has just been refreshed from storage, so the values copied from here
                // on are the persisted ones.
                IsShowRecordSystemLog = GlobalParam.Instance.AllowCloseEventLog != false;
                IsShowAutoCleanEventLog = GlobalParam.Instance.IsShowAutoCleanEventLog != false;
                SelectedDateType = GlobalParam.Instance.AutoCleanDateType;
                IsAutoClean = GlobalParam.Instance.IsAutoCleanSystemLog;
                IsRecordSystemLog = GlobalParam.Instance.IsRecordSystemLog;
                DateSpan = GlobalParam.Instance.AutoCleanInternal;
                IsProtectExportExcel = GlobalParam.Instance.IsSystemLogProtectEnabled;
                // A null or empty stored password leaves the initial value in place.
                if (!String.IsNullOrEmpty(GlobalParam.Instance.SystemLogProtectPassWord))
                {
                    ProtectPassword = GlobalParam.Instance.SystemLogProtectPassWord;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and construction ends; properties not yet assigned keep
                // their field defaults.
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion

        #region Methods

        private void Save()
        {
            try
            {
                // Zero is accepted; only a negative span is rejected, with the save-failed message
                // and no change to GlobalParam.
                if (this.DateSpan < 0)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVEFAILED"));
                    return;
                }

                // The change text is built while GlobalParam still holds the old values. Example:
                // recording was on and is now off, and auto clean is unchanged. The text becomes
                // the record label plus " on=>off" followed by four spaces, which Trim removes.
                string strLogTemp = String.Empty;
                if (this.IsRecordSystemLog != GlobalParam.Instance.IsRecordSystemLog)
                {
                    strLogTemp = GenerateSettingLog(GlobalParam.Instance.IsRecordSystemLog, "LANG_SYSTEM_SYSTEMLOG_RECORDSYSTEMLOG") + "    ";
                }
                if (this.IsAutoClean != GlobalParam.Instance.IsAutoCleanSystemLog)
                {
                    strLogTemp += GenerateSettingLog(GlobalParam.Instance.IsAutoCleanSystemLog, "LANG_SYSTEM_SYSTEMLOG_AUTOCLEAN");
                }

                // AddSystemLog checks the old IsRecordSystemLog, because the new value is assigned
                // only afterward. Switching recording off is still logged, but switching it on is
                // not. When nothing changed, an entry with empty content is still written if
                // recording was on.
                AddSystemLog("LANG_BUTTON_SETTINGS", strLogTemp.Trim());

                GlobalParam.Instance.IsRecordSystemLog = this.IsRecordSystemLog;
                GlobalParam.Instance.IsAutoCleanSystemLog = this.IsAutoClean;
                GlobalParam.Instance.AutoCleanInternal = this.DateSpan;
                GlobalParam.Instance.AutoCleanDateType = this.SelectedDateType;

                GlobalParam.Instance.IsSystemLogProtectEnabled = this.IsProtectExportExcel;
                // With protection off, the stored password is left as it was, not cleared.
                if (this.IsProtectExportExcel)
                {
                    GlobalParam.Instance.SystemLogProtectPassWord = this.ProtectPassword;
                }

                // The GlobalParam fields are already overwritten in memory here; if this call
                // throws, the catch reports failure but those in-memory values remain.
                GlobalParamDAO.SaveCalibrationSettings();
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVESUCCESSFULLY"));
                // Closes only after a successful persist; on any exception the dialog stays open.
                RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVEFAILED"));
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Describes a boolean toggle as "label old=&gt;new" from the original value alone, taking
        /// the new value to be its opposite. Save calls it only when the two differ.
        /// </summary>
        private string GenerateSettingLog(bool originalValue, string settingItemResx)
        {
            if (originalValue)
            {
                return LanguageHelper.Instance.GetString(settingItemResx) + " " + LanguageHelper.Instance.GetString("LANG_SCHEDULE_ON") + "=>" + LanguageHelper.Instance.GetString("LANG_BUTTON_OFF");
            }
            else
            {
                return LanguageHelper.Instance.GetString(settingItemResx) + " " + LanguageHelper.Instance.GetString("LANG_BUTTON_OFF") + "=>" + LanguageHelper.Instance.GetString("LANG_SCHEDULE_ON");
            }
        }

        /// <summary>
        /// Writes nothing when system log recording is off in GlobalParam. Otherwise it creates one
        /// entry under the system class and system-log module, with an empty final field.
        /// </summary>
        private void AddSystemLog(string operationResx, string content)
        {
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                string classTemp = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                string moduleTemp = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG");
                string operationTemp = LanguageHelper.Instance.GetString(operationResx);

                SystemLog log = SystemLog.CreateLog(classTemp, moduleTemp, operationTemp, content, string.Empty);

                SystemLogDAO logDao = new SystemLogDAO();
                logDao.AddLog(log);
            }
        }
        #endregion
    }
}
