/*
 * Backs a task-import settings dialog with six instrument-type choices, a task filter flag, a
 * date-picker flag, a date range and a record-number prefix. The constructor restores these from
 * the "Config" section of an INI file when that file exists, and the defaults stand otherwise. OK
 * writes every value back to the same file and keys, then closes the dialog with true only when at
 * least one of the six types is selected; if none is, it shows a message and the dialog stays
 * open. Exit closes with false and writes nothing.
 */
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.IO;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    public class SELVENO4001SettingViewModel : ViewModel
    {
        #region Attribute

        private string _RecordNoPrefix;

        private bool _IsSelectedNobleMetalTC;

        private bool _IsSelectedCheapMetalTC;

        private bool _IsSelectedRTD;

        private bool _IsSelectedBimetalThermometer;

        private bool _IsSelectedPressureFilledThermometer;

        private bool _IsSelectedGlassLiquidThermometer;

        /// <summary>
        /// Starts true, so with no INI file the dialog opens with this option and the date picker
        /// enabled.
        /// </summary>
        private bool _IsOnlyExecutedTask = true;

        private bool _IsEnableDatePicker = true;

        /// <summary>
        /// Default range is the month up to creation time: a dialog created on 15 March gets 15
        /// February to 15 March, both with the current time of day.
        /// </summary>
        private DateTime _BeginDate = DateTime.Now.AddMonths(-1);

        private DateTime _EndDate = DateTime.Now;
        #endregion

        #region Constructor

        public SELVENO4001SettingViewModel()
        {
            ExitCommand = new DelegateCommand(Exit);
            OKCommand = new DelegateCommand(OK);
            // If bool.Parse or DateTime.Parse rejects a value, the empty catch swallows it.
            // Properties assigned before the failing line keep their loaded values, and later ones
            // keep their defaults.
            try
            {
                if (File.Exists(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile))
                {
                    // Keys are read in the same order and under the same names that OK writes
                    // them, so the two methods must be changed together.
                    IsSelectedNobleMetalTC = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedNobleMetalTC"));
                    IsSelectedCheapMetalTC = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedCheapMetalTC"));
                    IsSelectedRTD = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedRTD"));
                    IsSelectedBimetalThermometer = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedBimetalThermometer"));
                    IsSelectedPressureFilledThermometer = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedPressureFilledThermometer"));
                    IsSelectedGlassLiquidThermometer = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedGlassLiquidThermometer"));
                    IsOnlyExecutedTask = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsOnlyExecutedTask"));
                    IsEnableDatePicker = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsEnableDatePicker"));
                    // Dates round-trip through ToShortDateString in OK and DateTime.Parse here,
                    // both using the current culture. The time of day is therefore dropped: a
                    // saved 15 February 14:30 reloads as 15 February 00:00.
                    BeginDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "BeginDate"));
                    EndDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "EndDate"));
                    // Read last and used as returned, with no parsing, so it can only be skipped
                    // by a failure on an earlier line.
                    RecordNoPrefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "RecordNoPrefix");
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Command
        public IDelegateCommand ExitCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        #endregion

        #region Properties

        public string RecordNoPrefix
        {
            get { return _RecordNoPrefix; }
            // Each setter passes its backing field and its own name as a string to
            // SetPropertyValue, so renaming a property means updating that string too.
            set { SetPropertyValue(ref _RecordNoPrefix, value, "RecordNoPrefix"); }
        }

        public bool IsSelectedNobleMetalTC
        {
            get { return _IsSelectedNobleMetalTC; }
            set { SetPropertyValue(ref _IsSelectedNobleMetalTC, value, "IsSelectedNobleMetalTC"); }
        }

        public bool IsSelectedCheapMetalTC
        {
            get { return _IsSelectedCheapMetalTC; }
            set { SetPropertyValue(ref _IsSelectedCheapMetalTC, value, "IsSelectedCheapMetalTC"); }
        }

        public bool IsSelectedRTD
        {
            get { return _IsSelectedRTD; }
            set { SetPropertyValue(ref _IsSelectedRTD, value, "IsSelectedRTD"); }
        }

        public bool IsSelectedBimetalThermometer
        {
            get { return _IsSelectedBimetalThermometer; }
            set { SetPropertyValue(ref _IsSelectedBimetalThermometer, value, "IsSelectedBimetalThermometer"); }
        }

        public bool IsSelectedPressureFilledThermometer
        {
            get { return _IsSelectedPressureFilledThermometer; }
            set { SetPropertyValue(ref _IsSelectedPressureFilledThermometer, value, "IsSelectedPressureFilledThermometer"); }
        }

        public bool IsSelectedGlassLiquidThermometer
        {
            get { return _IsSelectedGlassLiquidThermometer; }
            set { SetPropertyValue(ref _IsSelectedGlassLiquidThermometer, value, "IsSelectedGlassLiquidThermometer"); }
        }

        public bool IsOnlyExecutedTask
        {
            get { return _IsOnlyExecutedTask; }
            set { SetPropertyValue(ref _IsOnlyExecutedTask, value, "IsOnlyExecutedTask"); }
        }

        public bool IsEnableDatePicker
        {
            get { return _IsEnableDatePicker; }
            set { SetPropertyValue(ref _IsEnableDatePicker, value, "IsEnableDatePicker"); }
        }

        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { SetPropertyValue(ref _BeginDate, value, "BeginDate"); }
        }

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { SetPropertyValue(ref _EndDate, value, "EndDate"); }
        }
        #endregion

        #region Method

        public void OK()
        {
            // Every value is saved before the selection check, so the INI file is updated even
            // when the dialog refuses to close.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedNobleMetalTC", IsSelectedNobleMetalTC.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedCheapMetalTC", IsSelectedCheapMetalTC.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedRTD", IsSelectedRTD.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedBimetalThermometer", IsSelectedBimetalThermometer.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedPressureFilledThermometer", IsSelectedPressureFilledThermometer.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedGlassLiquidThermometer", IsSelectedGlassLiquidThermometer.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsOnlyExecutedTask", IsOnlyExecutedTask.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsEnableDatePicker", IsEnableDatePicker.ToString());
            // Only the date part is stored, which is why reloaded dates lose their time.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "BeginDate", BeginDate.ToShortDateString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "EndDate", EndDate.ToShortDateString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "RecordNoPrefix", RecordNoPrefix);
            // Only the six type flags count toward closing; the task filter, date-picker flag,
            // dates and prefix never decide it.
            if (IsSelectedNobleMetalTC || IsSelectedCheapMetalTC || IsSelectedRTD || IsSelectedBimetalThermometer || IsSelectedPressureFilledThermometer || IsSelectedGlassLiquidThermometer)
                RaiseCloseRequest(true);
            else
            {
                // Both the title and the text come from LanguageHelper by key, and the dialog
                // remains open for another attempt.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));
            }
        }

        public void Exit()
        {
            // Closing with false skips every INI write, so changes made since opening are not
            // stored.
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
