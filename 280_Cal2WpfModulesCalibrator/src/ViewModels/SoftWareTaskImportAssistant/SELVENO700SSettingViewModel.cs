/*
 * Holds the filter settings for importing software tasks and keeps them in an INI file between
 * sessions. The constructor loads saved values from the "Config" section when the file exists, and
 * OK writes them all back before it checks that at least one instrument type is chosen. The dialog
 * closes with true only after that check passes; Exit closes with false.
 */
using System;
using System.IO;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
 {
   /// <summary>
    /// Implement the Data Migration Settings 
    /// </summary>  
    public class SELVENO700SSettingViewModel : ViewModel
    {
        /// <summary>
        /// Defaults apply when there is no settings file, or when reading it stops before a value
        /// is reached.
        /// </summary>
        private bool _IsOnlyExecutedTask = true;

        private bool _IsEnableDatePicker = true;

        /// <summary>
        /// The default range runs from one month before construction time up to construction time.
        /// </summary>
        private DateTime _BeginDate = DateTime.Now.AddMonths(-1);

        private DateTime _EndDate = DateTime.Now;

        /// <summary>
        /// Stays null until it is loaded from the file or entered by the user.
        /// </summary>
        private string _RecordNoPrefix;

        /// <summary>
        /// Whether common dial gauges are selected.
        /// </summary>
        private bool _IsSelectedCommonDial;

        /// <summary>
        /// Whether precision dial gauges are selected.
        /// </summary>
        private bool _IsSelectedPrecisionDial;

        /// <summary>
        /// Whether digital gauges are selected.
        /// </summary>
        private bool _IsSelectedDigital;

        /// <summary>
        /// Whether transmitters are selected.
        /// </summary>
        private bool _IsSelectedTransmitter;

        /// <summary>
        /// Whether switches are selected.
        /// </summary>
        private bool _IsSelectedSwitch;

        /// <summary>
        /// Exit command.
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// Bound to OK, which saves settings and closes only if at least one type is selected.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        #region Property
        /// <summary>
        /// Prefix text for record numbers, saved and restored through the "RecordNoPrefix" key.
        /// </summary>
        public string RecordNoPrefix
        {
            get
            {
                return _RecordNoPrefix;
            }
            set
            {
                SetPropertyValue(ref _RecordNoPrefix, value, () => RecordNoPrefix);
            }
        }

        /// <summary>
        /// Whether common dial gauges are selected.
        /// </summary>
        public bool IsSelectedCommonDial
        {
            get
            {
                return _IsSelectedCommonDial;
            }
            set
            {
                SetPropertyValue(ref _IsSelectedCommonDial, value, () => IsSelectedCommonDial);
            }
        }

        /// <summary>
        /// Whether precision dial gauges are selected.
        /// </summary>
        public bool IsSelectedPrecisionDial
        {
            get
            {
                return _IsSelectedPrecisionDial;
            }
            set
            {
                SetPropertyValue(ref _IsSelectedPrecisionDial, value, () => IsSelectedPrecisionDial);
            }
        }

        /// <summary>
        /// Whether digital gauges are selected.
        /// </summary>
        public bool IsSelectedDigital
        {
            get
            {
                return _IsSelectedDigital;
            }
            set
            {
                SetPropertyValue(ref _IsSelectedDigital, value, () => IsSelectedDigital);
            }
        }

        /// <summary>
        /// Whether transmitters are selected.
        /// </summary>
        public bool IsSelectedTransmitter
        {
            get
            {
                return _IsSelectedTransmitter;
            }
            set
            {
                SetPropertyValue(ref _IsSelectedTransmitter, value, () => IsSelectedTransmitter);
            }
        }

        /// <summary>
        /// Whether switches are selected.
        /// </summary>
        public bool IsSelectedSwitch
        {
            get
            {
                return _IsSelectedSwitch;
            }
            set
            {
                SetPropertyValue( ref _IsSelectedSwitch, value, () => IsSelectedSwitch );
            }
        }

        /// <summary>
        /// This setter and the three below raise PropertyChanged on every assignment, even when the
        /// value is the same, and name the property by a string literal.
        /// </summary>
        public bool IsOnlyExecutedTask
        {
            get
            {
                return _IsOnlyExecutedTask;
            }
            set
            {
                _IsOnlyExecutedTask = value;
                RaisePropertyChanged("IsOnlyExecutedTask");
            }
        }

        /// <summary>
        /// Appears to gate the date range controls in the view; it is saved and restored like the
        /// other flags.
        /// </summary>
        public bool IsEnableDatePicker
        {
            get
            {
                return _IsEnableDatePicker;
            }
            set
            {
                _IsEnableDatePicker = value;
                RaisePropertyChanged("IsEnableDatePicker");
            }
        }

        public DateTime BeginDate
        {
            // Neither date setter checks that BeginDate is not after EndDate.
            set
            {
                _BeginDate = value;
                RaisePropertyChanged("BeginDate");
            }
            get
            {
                return _BeginDate;
            }
        }

        /// <summary>
        /// EndDate is written by OK but never read back by the constructor, so it always starts at
        /// construction time.
        /// </summary>
        public DateTime EndDate
        {
            set
            {
                _EndDate = value;
                RaisePropertyChanged("EndDate");
            }
            get
            {
                return _EndDate;
            }
        }
        #endregion //Property

        /// <summary>
        /// Constructor method.
        /// </summary>
        public SELVENO700SSettingViewModel()
        {
            ExitCommand = new DelegateCommand(Exit);
            OKCommand = new DelegateCommand( OK );

            // The reads run in order, and the first missing or unparsable value stops the rest.
            // For example, a bad IsSelectedDigital keeps the two dial flags already loaded, and
            // everything after it keeps its default.
            try
            {
                if (File.Exists(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile))
                {
                    // bool.Parse accepts the "True" and "False" text that bool.ToString writes in
                    // OK, in any letter case.
                    IsSelectedCommonDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedCommonDial"));
                    IsSelectedPrecisionDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedPrecisionDial"));
                    IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedDigital"));
                    IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedSwitch"));
                    IsOnlyExecutedTask = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsOnlyExecutedTask"));
                    IsEnableDatePicker = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsEnableDatePicker"));
                    // The value was saved with ToShortDateString, so it reloads at midnight in the
                    // current culture's date format; a culture change between save and load can
                    // make parsing fail.
                    BeginDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "BeginDate"));
                    // Read last, so the prefix is restored only if every earlier read succeeded. A
                    // missing key is passed through as INIFile returns it.
                    RecordNoPrefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "RecordNoPrefix");
                }
            }
            catch
            {
                // ignore read setting file error.
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        public void OK()
        {
            // Every value is written before validation, so settings are saved even when the dialog
            // stays open because no type was picked.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedCommonDial", IsSelectedCommonDial.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedPrecisionDial", IsSelectedPrecisionDial.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedDigital", IsSelectedDigital.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedTransmitter", IsSelectedTransmitter.ToString());
            INIFile.WriteINIValue( Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedSwitch", IsSelectedSwitch.ToString() );
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsOnlyExecutedTask", IsOnlyExecutedTask.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsEnableDatePicker", IsEnableDatePicker.ToString());
            // Only the date part is stored, so the time of day is lost on the round trip.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "BeginDate", BeginDate.ToShortDateString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "EndDate", EndDate.ToShortDateString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "RecordNoPrefix", RecordNoPrefix);
           // All five type flags false means nothing to import: a message is shown and the dialog
           // stays open.
           if( !IsSelectedCommonDial && !IsSelectedPrecisionDial && !IsSelectedDigital && !IsSelectedTransmitter && !IsSelectedSwitch )
            {
                ACalMessageBox.ShowInfo( LanguageHelper.Instance.GetString( "LANG_MESSAGE_INFORMATION" ),
                    LanguageHelper.Instance.GetString( "TASKIMPORTASSISTANT_ATLEASTONETYPE" ) );
            }
            else
            {
                RaiseCloseRequest(true);
            }
            
            
        }

        /// <summary>
        /// Exit the dialog.
        /// </summary>
        public void Exit()
        {
            // Closes with a false result and writes nothing to the settings file.
            RaiseCloseRequest(false);
        }
    }
}
