/*
 * Edits three integer collection settings kept in an INI-format configuration file under the
 * CollectSetting section. The path constructor first chains to the parameterless one, so the Save
 * and Cancel commands exist. It then loads the defaults and replaces each one with the stored
 * value when the file exists and that value parses as an integer. Save writes all three back and
 * closes the dialog with true. Cancel closes with false and writes nothing.
 */
using System.IO;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class TDAPDUTSettingViewModel : ViewModel
    {
        /// <summary>
        /// These defaults are used when the file is missing or a key is empty or not an integer;
        /// for example, "abc" for UploadTimeout leaves it at 3.
        /// </summary>
        private const int DEFAULT_DELAY_BEFORE_COLLECT = 2;
        private const int DEFAULT_UPLOAD_TIMEOUT = 3;
        private const int DEFAULT_COLLECT_RETRY_TIMES = 3;
 
        private int _DelayBeforeCollect;
        private int _UploadTimeout;
        private int _CollectRetryTimes;

        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public int DelayBeforeCollect
        {
            get { return _DelayBeforeCollect; }
            set { base.SetPropertyValue(ref _DelayBeforeCollect, value, () => this.DelayBeforeCollect); }
        }

        public int UploadTimeout
        {
            get { return _UploadTimeout; }
            set { base.SetPropertyValue(ref _UploadTimeout, value, () => this.UploadTimeout); }
        }

        public int CollectRetryTimes
        {
            get { return _CollectRetryTimes; }
            set { base.SetPropertyValue(ref _CollectRetryTimes, value, () => this.CollectRetryTimes); }
        }

        public String ConfigPath { get; private set; }

        /// <summary>
        /// Used alone, this constructor leaves ConfigPath null and all three settings at 0. Save
        /// then writes nothing but still closes with true.
        /// </summary>
        public TDAPDUTSettingViewModel()
        {
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
        }

        public TDAPDUTSettingViewModel(String configPath) : this()
        {
            this.Initialization(configPath);
        }

        private void Initialization(String path)
        {
            // The defaults are set before reading, so every setting has a value even when only
            // some keys are present.
            this.ConfigPath = path;
            this.DelayBeforeCollect = DEFAULT_DELAY_BEFORE_COLLECT;
            this.UploadTimeout = DEFAULT_UPLOAD_TIMEOUT;
            this.CollectRetryTimes = DEFAULT_COLLECT_RETRY_TIMES;

            if (File.Exists(path))
            {
                int intValue;
                // The same intValue is reused for each key, and it is only assigned to a property
                // when TryParse succeeds.
                string collectValue = INIFile.ReadINIValue(path, "CollectSetting", "DelayBeforeCollect");
                if (!String.IsNullOrEmpty(collectValue) && int.TryParse(collectValue, out intValue))
                {
                    this.DelayBeforeCollect = intValue;
                }

                collectValue = INIFile.ReadINIValue(path, "CollectSetting", "UploadTimeout");
                if (!String.IsNullOrEmpty(collectValue) && int.TryParse(collectValue, out intValue))
                {
                    this.UploadTimeout = intValue;
                }

                collectValue = INIFile.ReadINIValue(path, "CollectSetting", "CollectRetryTimes");
                if (!String.IsNullOrEmpty(collectValue) && int.TryParse(collectValue, out intValue))
                {
                    this.CollectRetryTimes = intValue;
                }
            }
        }

        public void Save()
        {
            try
            {
                if (!String.IsNullOrEmpty(this.ConfigPath))
                {
                    INIFile.WriteINIValue(this.ConfigPath, "CollectSetting", "DelayBeforeCollect", this.DelayBeforeCollect.ToString());
                    INIFile.WriteINIValue(this.ConfigPath, "CollectSetting", "UploadTimeout", this.UploadTimeout.ToString());
                    INIFile.WriteINIValue(this.ConfigPath, "CollectSetting", "CollectRetryTimes", this.CollectRetryTimes.ToString());
                }

                // If a write throws, control goes to the handler and the close request is never
                // raised, so the dialog stays open.
                this.RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
    }
}
