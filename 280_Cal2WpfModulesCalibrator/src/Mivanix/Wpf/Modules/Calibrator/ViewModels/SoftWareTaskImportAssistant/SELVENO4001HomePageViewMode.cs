/*
 * Imports calibration records from an installed SELVENO4000S data file into this application's
 * calibration database. SelecteGauge finds the install folder through the registry, checks that
 * data\Work.wkg exists and shows a settings dialog. After the dialog is confirmed it runs ReadTask
 * on a background thread while IsReadTask is true. ReadTask loads filter options from an INI file
 * and passes them as one quoted argument to an external migration program, waiting for it to exit.
 * It then deserializes per-table Hashtable files from the temp folders under DataDirectoryPath and
 * converts each enabled instrument category through a standard-specific migration class, saving
 * the records in batches of 50 through SaveRecords. DeleteDataFile clears those temp folders
 * before the external run and again in finally; ImportCommonDialTask builds one dial pressure
 * gauge record from a row and adds its number to the summary ReadTask shows at the end.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Services;
using Newtonsoft.Json.Linq;
using Selbera.Comm.Devices.APC2;

#endregion

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    using Environment = System.Environment;
    /// <summary>
    /// NonShared creation policy makes MEF build a new instance for every import, so the option
    /// properties, uutTypeList and ImportRecordNos belong to a single view instance and are not
    /// shared between open views.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Mivanix_EmbedToolViewModel_SELVENO4001DataMigration")]
    public class SELVENO4001HomePageViewMode : EmbedToolViewModel
    {
        #region Public command

        /// <summary>
        /// Set by MEF composition after the constructor has run, so it is still null inside the
        /// constructor; SelecteGauge passes it to ModuleManager.ShowView to open the settings
        /// dialog.
        /// </summary>
        [Import] private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// ExitCommand takes a CancelEventArgs parameter, which Exit ignores; ImportCommand starts
        /// the whole import chain in SelecteGauge.
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// Returned as a plain string, so renaming or moving the view class does not update it; it
        /// must stay equal to the view's full type name.
        /// </summary>
        public override string View
        {
            get { return "Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant.SELVENO4001HomePageView"; }
        }

        private string _SoftwarePicture;

        /// <summary>
        /// Pack URI of the image, built once in the constructor with ACalProductInfo.Company as the
        /// file name under skin/Loading; SetPropertyValue raises change notification so a bound
        /// image follows any later assignment.
        /// </summary>
        public string SoftwarePicture
        {
            get { return _SoftwarePicture; }
            set { SetPropertyValue(ref _SoftwarePicture, value, "SoftwarePicture"); }
        }

        private bool _IsReadTask;

        /// <summary>
        /// True from the moment the settings dialog is confirmed until the background ReadTask
        /// returns. It is cleared on the worker thread after ReadTask, and also set false on each
        /// early exit in SelecteGauge.
        /// </summary>
        public bool IsReadTask
        {
            get { return _IsReadTask; }
            set { SetPropertyValue(ref _IsReadTask, value, "IsReadTask"); }
        }

        private string _RecordNoPrefix;

        /// <summary>
        /// Put in front of every imported record number, e.g. prefix "A-" and source number "123"
        /// give "A-123". When no settings file exists it keeps its current value; if that is null,
        /// C# string concatenation treats null as empty and numbers stay unchanged.
        /// </summary>
        public string RecordNoPrefix
        {
            get { return _RecordNoPrefix; }
            set { SetPropertyValue(ref _RecordNoPrefix, value, "RecordNoPrefix"); }
        }

        private bool _IsSelectedNobleMetalTC;

        /// <summary>
        /// The six IsSelected flags each gate one Read*Task call in ReadTask and are also sent to
        /// the external migration program; their position in dataArr fixes where each appears in
        /// the argument string.
        /// </summary>
        public bool IsSelectedNobleMetalTC
        {
            get { return _IsSelectedNobleMetalTC; }
            set { SetPropertyValue(ref _IsSelectedNobleMetalTC, value, "IsSelectedNobleMetalTC"); }
        }

        private bool _IsSelectedCheapMetalTC;

        public bool IsSelectedCheapMetalTC
        {
            get { return _IsSelectedCheapMetalTC; }
            set { SetPropertyValue(ref _IsSelectedCheapMetalTC, value, "IsSelectedCheapMetalTC"); }
        }

        private bool _IsSelectedRTD;

        public bool IsSelectedRTD
        {
            get { return _IsSelectedRTD; }
            set { SetPropertyValue(ref _IsSelectedRTD, value, "IsSelectedRTD"); }
        }

        private bool _IsSelectedBimetalThermometer;

        public bool IsSelectedBimetalThermometer
        {
            get { return _IsSelectedBimetalThermometer; }
            set { SetPropertyValue(ref _IsSelectedBimetalThermometer, value, "IsSelectedBimetalThermometer"); }
        }

        private bool _IsSelectedPressureFilledThermometer;

        public bool IsSelectedPressureFilledThermometer
        {
            get { return _IsSelectedPressureFilledThermometer; }
            set { SetPropertyValue(ref _IsSelectedPressureFilledThermometer, value, "IsSelectedPressureFilledThermometer"); }
        }

        private bool _IsSelectedGlassLiquidThermometer;

        public bool IsSelectedGlassLiquidThermometer
        {
            get { return _IsSelectedGlassLiquidThermometer; }
            set { SetPropertyValue(ref _IsSelectedGlassLiquidThermometer, value, "IsSelectedGlassLiquidThermometer"); }
        }

        private bool _IsOnlyExecutedTask;

        /// <summary>
        /// Defaults to true; this class only forwards it to the external migration program as a
        /// "True"/"False" argument and does no filtering on it itself.
        /// </summary>
        public bool IsOnlyExecutedTask
        {
            get { return _IsOnlyExecutedTask; }
            set { SetPropertyValue(ref _IsOnlyExecutedTask, value, "IsOnlyExecutedTask"); }
        }

        private bool _IsEnableDatePicker;

        /// <summary>
        /// Forwarded as its own argument; the date values are sent either way, whatever this flag
        /// holds.
        /// </summary>
        public bool IsEnableDatePicker
        {
            get { return _IsEnableDatePicker; }
            set { SetPropertyValue(ref _IsEnableDatePicker, value, "IsEnableDatePicker"); }
        }

        private DateTime _BeginDate;

        /// <summary>
        /// Defaults to one month before construction. It reaches the migration program through
        /// ToShortDateString, which formats with the current culture, so the text depends on the
        /// machine's regional settings.
        /// </summary>
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { SetPropertyValue(ref _BeginDate, value, "BeginDate"); }
        }

        private DateTime _EndDate;

        /// <summary>
        /// Defaults to the moment of construction and is forwarded the same way as BeginDate.
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { SetPropertyValue(ref _EndDate, value, "EndDate"); }
        }


        #endregion

        #region constructor

        /// <summary>
        /// Backing fields are assigned directly rather than through the properties, so no change
        /// notifications are raised while the object is being built; ReadTask later replaces these
        /// defaults with the values from the settings file when it exists.
        /// </summary>
        public SELVENO4001HomePageViewMode()
        {
            _SoftwarePicture = string.Format("pack://application:,,,/ ACal;component/skin/Loading/{0}.jpg", ACalProductInfo.Company);
            _IsReadTask = false;
            _IsOnlyExecutedTask = true;
            _IsEnableDatePicker = true;
            _BeginDate = DateTime.Now.AddMonths(-1);
            _EndDate = DateTime.Now;
            ExitCommand = new DelegateCommand<global::System.ComponentModel.CancelEventArgs>(Exit);
            ImportCommand = new DelegateCommand(SelecteGauge);
        }


        #endregion

        #region function

        /// <summary>
        /// Entry point of ImportCommand. It checks that the source software and its data file
        /// exist, lets the user confirm settings, then moves the work to a background thread so the
        /// external program and the database saves do not block the UI thread. Exceptions raised
        /// before the thread starts go to ExceptionHelper; exceptions on the thread are handled
        /// inside ReadTask.
        /// </summary>
        public void SelecteGauge()
        {
            try
            {
                // On a 64-bit OS the path under Wow6432Node is opened, which is where
                // HKLM\SOFTWARE entries of 32-bit programs are kept; on a 32-bit OS the plain path
                // is used.
                var x86Key = @"SOFTWARE\Wow6432Node\SELVENO\SELVENO4000S";
                var x64Key = @"SOFTWARE\SELVENO\SELVENO4000S";
                var sKey = String.Empty;

                //判断是32bit 还是 64bit
                if (Environment.Is64BitOperatingSystem)
                {
                    sKey = x86Key;
                }
                else
                {
                    sKey = x64Key;
                }

                string AppPath = string.Empty;
                string dataPath = string.Empty;
                // Opened read-only. A missing key is taken to mean the source software is not
                // installed, so the user is told to check the installation and the import stops
                // before anything else runs.
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sKey, false))
                {
                    if (key == null)
                    {
                        IsReadTask = false;
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}",
                            LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTEXIXTCST4001"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CHECKINSTALLER")));
                        return;
                    }

                    // A key without an AppPath value makes GetValue return null and ToString
                    // throw, which lands in the catch below rather than in the not-installed
                    // message.
                    AppPath = key.GetValue("AppPath").ToString();
                }

                if (!string.IsNullOrEmpty(AppPath))
                {
                    // The source database is expected at data\Work.wkg under the install folder;
                    // Path.Combine adds the separator only when AppPath does not already end with
                    // one.
                    dataPath = Path.Combine(AppPath, "data\\Work.wkg");
                }

                // An empty AppPath and a missing Work.wkg file both end here with the same
                // message, and IsReadTask is left false.
                if (string.IsNullOrEmpty(dataPath) || !File.Exists(dataPath))
                {
                    IsReadTask = false;
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTEXIXTDATABASE"));
                    return;
                }

                // ReadTask does not read options from this model; it reads them from the INI file
                // at Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile.
                var model = new SELVENO4001SettingViewModel();

                var result = ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant.SELVENO4001SettingView", model, null);

                // Only a confirmed dialog starts the import. IsReadTask is raised here, before the
                // thread exists, so the busy state is visible at once.
                if (result.Value)
                {
                    IsReadTask = true;

                    // The worker sleeps 100 ms, runs the whole import synchronously, then clears
                    // IsReadTask; ReadTask catches its own exceptions, so the reset is reached
                    // after failures too. IsBackground lets the process end without waiting for
                    // the thread, and STA is the apartment WPF needs on a thread that creates
                    // windows, which ReadTask does when it shows message boxes.
                    var thread = new Thread(() =>
                    {
                        Thread.Sleep(100);
                        ReadTask(dataPath);
                        IsReadTask = false;
                    });
                    thread.IsBackground = true;
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Runs on the worker thread started by SelecteGauge. The order is: clear temp folders,
        /// load options, run the external migration program to completion, build the pressure type
        /// list, import each selected category, report record numbers, and in finally clear the
        /// temp folders again. An exception from any category stops the remaining ones and goes to
        /// ExceptionHelper.
        /// </summary>
        public void ReadTask(string dataPath)
        {
            try
            {
                // This inner try covers both the first DeleteDataFile and the INI reads and
                // swallows every error: a locked temp folder, a missing key or an unparsable value
                // ends the block early, so options read so far keep their new values and the rest
                // keep their previous or default values.
                try
                {
                    DeleteDataFile();
                    //读取设置信息
                    if (File.Exists(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile))
                    {
                        // Each option is parsed with bool.Parse or DateTime.Parse, so a key
                        // holding anything but "True"/"False" or a parsable date ends the reading
                        // at that key; RecordNoPrefix is read last and is taken as raw text.
                        IsSelectedNobleMetalTC = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedNobleMetalTC"));
                        IsSelectedCheapMetalTC = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedCheapMetalTC"));
                        IsSelectedRTD = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedRTD"));
                        IsSelectedBimetalThermometer = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedBimetalThermometer"));
                        IsSelectedPressureFilledThermometer = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedPressureFilledThermometer"));
                        IsSelectedGlassLiquidThermometer = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsSelectedGlassLiquidThermometer"));
                        IsOnlyExecutedTask = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsOnlyExecutedTask"));
                        IsEnableDatePicker = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "IsEnableDatePicker"));
                        BeginDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "BeginDate"));
                        EndDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "EndDate"));
                        RecordNoPrefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSELVENO4001TaskAssistFile, "Config", "RecordNoPrefix");
                    }
                }
                catch
                {
                }

                // Eleven positional values: the source database path, the six category flags, the
                // executed-only flag, the date-picker flag, then both dates as short date strings;
                // booleans become "True" or "False" through bool.ToString.
                var dataArr = new string[] { dataPath, IsSelectedNobleMetalTC.ToString(), IsSelectedCheapMetalTC.ToString(), IsSelectedRTD.ToString(), IsSelectedBimetalThermometer.ToString(),
                    IsSelectedPressureFilledThermometer.ToString(),IsSelectedGlassLiquidThermometer.ToString(), IsOnlyExecutedTask.ToString(),IsEnableDatePicker.ToString(),
                    BeginDate.ToShortDateString(), EndDate.ToShortDateString() };

                // The values are joined with the ┋ character and wrapped in double quotes so the
                // whole list reaches the program as one command-line argument even when the path
                // contains spaces; e.g. path C:\App\data\Work.wkg with every flag false starts
                // "C:\App\data\Work.wkg┋False┋False.
                var dataInfo = string.Join("┋", dataArr);
                dataInfo = "\"" + dataInfo + "\"";

                // Starts the migration executable from the embedded tools folder and blocks this
                // worker thread until it exits. Its exit code is not read; what follows depends
                // only on which files exist in the temp folders afterwards.
                var sr = new Process();
                sr.StartInfo =
                    new ProcessStartInfo(Cal2FileSystem.Instance.EmbedToolsPath + "\\SELVENO4001DataMigration\\Program\\SELVENO4001DataMigration.exe", dataInfo);
                sr.Start();
                sr.WaitForExit();

                // Classification 200 supplies the types put into uutTypeList, which
                // ImportCommonDialTask searches by UUTTypeID. The loop walks from the end and adds
                // only types with SupportCalibration, so they are stored in reverse order; each
                // Add goes through DispatcherInvoke instead of running on this worker thread.
                var pressureUUTClass = UUTTypeHelper.GetUUTClassification(200);
                for (var index = pressureUUTClass.UUTTypeList.Count - 1; index >= 0; index--)
                {
                    if (pressureUUTClass.UUTTypeList[index].SupportCalibration)
                    {
                        DispatcherInvoke((Action)(() => { uutTypeList.Add(pressureUUTClass.UUTTypeList[index]); }));
                    }
                }

                var uutTypeAll = this.uutTypeList.OrderBy(t => t.UUTTypeID);

                // Categories run one after another in this fixed order, each reading its own temp
                // folder and saving its own batches; an exception in one leaves this method for
                // the catch below, so the categories after it are not imported.
                if (IsSelectedNobleMetalTC)
                {
                    ReadNobleMetalTCTask();
                }

                if (IsSelectedCheapMetalTC)
                {
                    ReadCheapMetalTCTask();
                }

                if (IsSelectedRTD)
                {
                    ReadRTDTask();
                }

                if (IsSelectedBimetalThermometer)
                {
                    ReadBimetalThermometerTask();
                }

                if (IsSelectedPressureFilledThermometer)
                {
                    ReadPressureFilledThermometerTask();
                }

                if (IsSelectedGlassLiquidThermometer)
                {
                    ReadGlassLiquidThermometerTask();
                }

                // ImportRecordNos is filled only by ImportCommonDialTask; the summary is shown
                // when it is non-empty and then reset so the next run starts empty.
                if (!string.IsNullOrEmpty(ImportRecordNos))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}",
                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTSUCCEEDRECORDNUMBERS"), ImportRecordNos));
                    ImportRecordNos = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                // The second cleanup has its own try, so a failure to delete is reported through
                // ExceptionHelper without escaping the thread, and SelecteGauge's worker still
                // goes on to reset IsReadTask.
                try
                {
                    DeleteDataFile();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Imports the selvenoNoblePyod table with the JJG141_2013 migration. Rows are processed in
        /// batches of count: with 120 rows i takes 0, 50 and 100 and subcount is 50, 50 and 20, so
        /// each SaveRecords call gets at most 50 records. A null or empty result from
        /// ReadDataBaseFile skips the table.
        /// </summary>
        public void ReadNobleMetalTCTask()
        {
            var dataList = new List<Hashtable>();
            dataList = ReadDataBaseFile("selvenoNoblePyod");
            // One collection is reused for every batch and cleared at the top of each one;
            // SaveRecords finishes with it before the next Clear.
            var list = new ObservableCollection<CalibrationRecord>();
            int count = 50; //设置每次存储的最大条数

            if (dataList != null && dataList.Count > 0)
            {
                // Created once per table and kept across all batches, so whatever SetTaskID keeps
                // from earlier rows is also seen by rows in later batches.
                MultipleDUT oldTaskID = new MultipleDUT();
                for (int i = 0; i < dataList.Count; i += count)
                {
                    list.Clear();
                    int subcount = Math.Min(count, (dataList.Count - i));
                    var range = dataList.GetRange(i, subcount);
                    foreach (Hashtable hashtable in range)
                    {
                        SELVENO2000HashTable defaultData = new SELVENO2000HashTable(hashtable);
                        JJG141_2013_SELVENO4001DataMigration dataMigration = new JJG141_2013_SELVENO4001DataMigration();
                        // The as-cast to the standard's test-data type yields null when
                        // AsFoundData is of another type; reading TestItemOfIndicator then throws
                        // and the exception leaves ReadTask's category sequence.
                        var migrationData = dataMigration.SetMigrationDatas(defaultData);
                        migrationData.DataIntegration();
                        oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJG141_2013_TestData).TestItemOfIndicator);
                        // The prefix is added after migration, so the migrated number is kept with
                        // RecordNoPrefix in front; every imported record is marked as a
                        // verification.
                        migrationData.calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + migrationData.calibrationRecord.CalibrationInfo.RecordNo;
                        migrationData.calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        list.Add(migrationData.calibrationRecord);
                    }
                    SaveRecords(list);
                }
            }
        }

        /// <summary>
        /// Imports two tables in turn, selvenoCheapPyod and then selvenoPyodT, with the same batch
        /// size and the same reused collection; each table gets its own MultipleDUT.
        /// </summary>
        public void ReadCheapMetalTCTask()
        {
            var dataList = new List<Hashtable>();
            dataList = ReadDataBaseFile("selvenoCheapPyod");
            var list = new ObservableCollection<CalibrationRecord>();
            int count = 50; //设置每次存储的最大条数

            if (dataList != null && dataList.Count > 0)
            {
                MultipleDUT oldTaskID = new MultipleDUT();
                for (int i = 0; i < dataList.Count; i += count)
                {
                    list.Clear();
                    int subcount = Math.Min(count, (dataList.Count - i));
                    var range = dataList.GetRange(i, subcount);
                    foreach (Hashtable hashtable in range)
                    {
                        SELVENO2000HashTable defaultData = new SELVENO2000HashTable(hashtable);
                        SELVENO4001DataMigrationBase dataMigration;
                        // Field 350 of the row chooses the standard: "1" selects JJF1262_2010, "2"
                        // selects JJF1637_2017, and any other value, including empty, falls back
                        // to JJG351_1996. The is-checks below must cover these same three classes,
                        // since each picks the test-data type used for the SetTaskID cast.
                        if (defaultData[350] == "1")
                        {
                            dataMigration = new JJF1262_2010_SELVENO4001DataMigration();
                        }
                        else if (defaultData[350] == "2")
                        {
                            dataMigration = new JJF1637_2017_SELVENO4001DataMigration();
                        }
                        else
                        {
                            dataMigration = new JJG351_1996_SELVENO4001DataMigration();
                        }
                        var migrationData = dataMigration.SetMigrationDatas(defaultData);
                        migrationData.DataIntegration();
                        if (dataMigration is JJG351_1996_SELVENO4001DataMigration)
                            oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJG351_1996_TestData).TestItemOfIndicator);
                        if (dataMigration is JJF1637_2017_SELVENO4001DataMigration)
                            oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator);
                        if (dataMigration is JJF1262_2010_SELVENO4001DataMigration)
                            oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator);
                        migrationData.calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + migrationData.calibrationRecord.CalibrationInfo.RecordNo;
                        migrationData.calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        list.Add(migrationData.calibrationRecord);
                    }
                    SaveRecords(list);
                }
            }

            // dataList is reassigned to the second table; list is cleared again at the start of
            // each of its batches, so no record from the first table is saved twice.
            dataList = ReadDataBaseFile("selvenoPyodT");
            if (dataList != null && dataList.Count > 0)
            {
                MultipleDUT oldTaskID = new MultipleDUT();
                for (int i = 0; i < dataList.Count; i += count)
                {
                    list.Clear();
                    int subcount = Math.Min(count, (dataList.Count - i));
                    var range = dataList.GetRange(i, subcount);
                    foreach (Hashtable hashtable in range)
                    {
                        SELVENO2000HashTable defaultData = new SELVENO2000HashTable(hashtable);
                        SELVENO4001DataMigrationBase dataMigration;
                        // Field 491 chooses between two standards: "1" gives
                        // JJF1262_2010_TCST4001, every other value JJG368_2000, and the is-checks
                        // below match those two classes.
                        if (defaultData[491] == "1")
                            dataMigration = new JJF1262_2010_TCST4001DataMigration();
                        else
                            dataMigration = new JJG368_2000_SELVENO4001DataMigration();
                        var migrationData = dataMigration.SetMigrationDatas(defaultData);
                        migrationData.DataIntegration();
                        if (dataMigration is JJG368_2000_SELVENO4001DataMigration)
                            oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJG368_2000_TestData).TestItemOfIndicator);
                        if (dataMigration is JJF1262_2010_TCST4001DataMigration)
                            oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator);
                        migrationData.calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + migrationData.calibrationRecord.CalibrationInfo.RecordNo;
                        migrationData.calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        list.Add(migrationData.calibrationRecord);
                    }
                    SaveRecords(list);
                }
            }
        }

        /// <summary>
        /// Imports the selvenoRDZ table with the JJG229_2010 migration, in batches of 50 like the
        /// other category readers.
        /// </summary>
        public void ReadRTDTask()
        {
            var dataList = new List<Hashtable>();
            dataList = ReadDataBaseFile("selvenoRDZ");
            var list = new ObservableCollection<CalibrationRecord>();
            int count = 50; //设置每次存储的最大条数

            if (dataList != null && dataList.Count > 0)
            {
                MultipleDUT oldTaskID = new MultipleDUT();
                for (int i = 0; i < dataList.Count; i += count)
                {
                    list.Clear();
                    int subcount = Math.Min(count, (dataList.Count - i));
                    var range = dataList.GetRange(i, subcount);
                    foreach (Hashtable hashtable in range)
                    {
                        SELVENO2000HashTable defaultData = new SELVENO2000HashTable(hashtable);
                        JJG229_2010_SELVENO4001DataMigration dataMigration = new JJG229_2010_SELVENO4001DataMigration();
                        var migrationData = dataMigration.SetMigrationDatas(defaultData);
                        migrationData.DataIntegration();
                        oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfIndicator);
                        migrationData.calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + migrationData.calibrationRecord.CalibrationInfo.RecordNo;
                        migrationData.calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        CalibrationDataBAO.SaveForDataCenterByRecordNo(migrationData.calibrationRecord);
                        list.Add(migrationData.calibrationRecord);
                    }
                    SaveRecords(list);
                }
            }
        }

        /// <summary>
        /// Imports selvenoBT with JJG226_2001; unlike the single-argument calls, SetTaskID here
        /// receives both the indicator and the switch test items of the migrated test data.
        /// </summary>
        public void ReadBimetalThermometerTask()
        {
            var dataList = new List<Hashtable>();
            dataList = ReadDataBaseFile("selvenoBT");
            var list = new ObservableCollection<CalibrationRecord>();
            int count = 50; //设置每次存储的最大条数

            if (dataList != null && dataList.Count > 0)
            {
                MultipleDUT oldTaskID = new MultipleDUT();
                for (int i = 0; i < dataList.Count; i += count)
                {
                    list.Clear();
                    int subcount = Math.Min(count, (dataList.Count - i));
                    var range = dataList.GetRange(i, subcount);
                    foreach (Hashtable hashtable in range)
                    {
                        SELVENO2000HashTable defaultData = new SELVENO2000HashTable(hashtable);
                        JJG226_2001_SELVENO4001DataMigration dataMigration = new JJG226_2001_SELVENO4001DataMigration();
                        var migrationData = dataMigration.SetMigrationDatas(defaultData);
                        migrationData.DataIntegration();
                        oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfIndicator,
                            (migrationData.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfSwitch);
                        migrationData.calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + migrationData.calibrationRecord.CalibrationInfo.RecordNo;
                        migrationData.calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        list.Add(migrationData.calibrationRecord);
                    }
                    SaveRecords(list);
                }
            }
        }

        /// <summary>
        /// Imports selvenoFST with JJG310_2002, passing both the indicator and the switch test
        /// items to SetTaskID as in the bimetal reader.
        /// </summary>
        public void ReadPressureFilledThermometerTask()
        {
            var dataList = new List<Hashtable>();
            dataList = ReadDataBaseFile("selvenoFST");
            var list = new ObservableCollection<CalibrationRecord>();
            int count = 50; //设置每次存储的最大条数

            if (dataList != null && dataList.Count > 0)
            {
                MultipleDUT oldTaskID = new MultipleDUT();
                for (int i = 0; i < dataList.Count; i += count)
                {
                    list.Clear();
                    int subcount = Math.Min(count, (dataList.Count - i));
                    var range = dataList.GetRange(i, subcount);
                    foreach (Hashtable hashtable in range)
                    {
                        SELVENO2000HashTable defaultData = new SELVENO2000HashTable(hashtable);
                        JJG310_2002_SELVENO4001DataMigration dataMigration = new JJG310_2002_SELVENO4001DataMigration();
                        var migrationData = dataMigration.SetMigrationDatas(defaultData);
                        migrationData.DataIntegration();
                        oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJG310_2002_TestData).TestItemOfIndicator,
                            (migrationData.calibrationRecord.AsFoundData as JJG310_2002_TestData).TestItemOfSwitch);
                        migrationData.calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + migrationData.calibrationRecord.CalibrationInfo.RecordNo;
                        migrationData.calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        list.Add(migrationData.calibrationRecord);
                    }
                    SaveRecords(list);
                }
            }
        }

        /// <summary>
        /// Imports selvenoLTW with JJG130_2011, in the same batch pattern with only the indicator
        /// test item passed to SetTaskID.
        /// </summary>
        public void ReadGlassLiquidThermometerTask()
        {
            var dataList = new List<Hashtable>();
            dataList = ReadDataBaseFile("selvenoLTW");
            var list = new ObservableCollection<CalibrationRecord>();
            int count = 50; //设置每次存储的最大条数

            if (dataList != null && dataList.Count > 0)
            {
                MultipleDUT oldTaskID = new MultipleDUT();
                for (int i = 0; i < dataList.Count; i += count)
                {
                    list.Clear();
                    int subcount = Math.Min(count, (dataList.Count - i));
                    var range = dataList.GetRange(i, subcount);
                    foreach (Hashtable hashtable in range)
                    {
                        SELVENO2000HashTable defaultData = new SELVENO2000HashTable(hashtable);
                        JJG130_2011_SELVENO4001DataMigration dataMigration = new JJG130_2011_SELVENO4001DataMigration();
                        var migrationData = dataMigration.SetMigrationDatas(defaultData);
                        migrationData.DataIntegration();
                        oldTaskID.SetTaskID(migrationData, (migrationData.calibrationRecord.AsFoundData as JJG130_2011_TestData).TestItemOfIndicator);
                        migrationData.calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + migrationData.calibrationRecord.CalibrationInfo.RecordNo;
                        migrationData.calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        list.Add(migrationData.calibrationRecord);
                    }
                    SaveRecords(list);
                }
            }
        }

        /// <summary>
        /// Writes one batch through CalibrationDataBAO.SaveForDataCenterByRecordNo, then forces a
        /// full garbage collection and waits for pending finalizers before the next batch is built.
        /// A failure shows a message and is logged but not rethrown, so the caller continues with
        /// the next batch and that batch's records are not retried.
        /// </summary>
        public void SaveRecords(ObservableCollection<CalibrationRecord> records)
        {
            try
            {
                CalibrationDataBAO.SaveForDataCenterByRecordNo(records);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Builds and saves one dial pressure gauge record from a row whose values are addressed by
        /// numeric field index, e.g. 7 factory number, 9 model, 20 and 21 range limits with the
        /// unit in 22, 31 cycle count, 410 onward set points and readings. It relies on uutTypeList
        /// already holding type 100100, which ReadTask fills. Any exception outside the inner try
        /// blocks shows a message naming field 1 of the row, is logged, and the record is not
        /// saved.
        /// </summary>
        public void ImportCommonDialTask(SELVENO2000HashTable defaultData, CalibrationRecord calibrationRecord)
        {
            try
            {
                calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                // FirstOrDefault gives null when 100100 is not in uutTypeList; reading its Name on
                // the next line then throws and the outer catch reports the row.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100100).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(200);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                calibrationRecord.UUTInfo.FactoryNo = defaultData[7];
                calibrationRecord.UUTInfo.SampleNo = defaultData[12];
                calibrationRecord.UUTInfo.Model = defaultData[9];
                calibrationRecord.UUTInfo.Manufacturer = defaultData[18];
                // DateTime.Parse uses the current culture, so the dates in fields 19 and 45 must
                // be in a format this machine parses, otherwise the whole row fails.
                calibrationRecord.UUTInfo.ManufactureDate = DateTime.Parse(defaultData[19]);
                calibrationRecord.UUTInfo.Customer = defaultData[4];
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(DataConverter.ICStringToDouble(defaultData[20]),
                    DataConverter.ICStringToDouble(defaultData[21]), defaultData[22]);
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution = DataConverter.ICStringToDouble(defaultData[23]);
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).WorkMeidum = defaultData[90];
                // Field 25 is trimmed and compared with two fixed status texts for the first and
                // in-service cases; any other text, including empty, maps to FollowUpCalibration.
                switch (defaultData[25].ToString().Trim())
                {
                    case "首次检定":
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.FirstCalibration;
                        break;
                    case "使用中检定":
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.InServiceCalibration;
                        break;
                    default:
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = ServiceConditionType.FollowUpCalibration;
                        break;
                }
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.G;
                // The configuration comes from a fixed UUT profile id; its calibration items are
                // initialised and loaded from the global settings before CalibrationItemConfig is
                // taken from it, so the list already holds its stored selections when the lines
                // below change them.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile("FA99E73604174A6496F8B9C0CCCCAA0C");
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                // All is used only to visit every matching item: the lambda sets SelectedStatus
                // and returns true, so enumeration never stops early. These three items are joined
                // here and may be switched to NeverCalibration again below, depending on field
                // 360.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });

                // All isCheck flags start false and stay false when field 360 is empty or has the
                // wrong number of parts, which also skips every pass/fail assignment further down.
                string[] checkStatus = null;
                bool isCheckAppearance = false;
                bool isCheckOther = false;
                bool isCheckZeroErr = false;
                bool isCheckMovingEr = false;
                bool isCheckSlow = false;
                bool isCheckTapEr = false;
                bool isCheckIndicatorSmoothness = false;

                #region 配置CheckItem信息

                // Field 360 is a '|'-separated list. Eight parts are used as they are; seven parts
                // get one more segment appended to field 360 itself, so the row is changed, and
                // are split again; any other count discards the list. Only parts 0 to 4 are read.
                if (defaultData[360].Trim() != string.Empty)
                {
                    checkStatus = defaultData[360].Trim().Split(new char[] { '|' });
                    if (checkStatus.Length == 8)
                    {
                    }
                    else if (checkStatus.Length == 7)
                    {
                        defaultData[360] = defaultData[360] + "|合格";
                        checkStatus = defaultData[360].Trim().Split(new char[] { '|' });
                    }
                    else
                    {
                        checkStatus = null;
                    }
                }

                // Each of parts 0 to 4 counts as present when it equals one of three fixed status
                // texts; present joins the mapped items, anything else sets them to
                // NeverCalibration. Part 0 alone controls three items: AppearanceCheck,
                // IndicatorSmothness and ZeroError.
                if (checkStatus != null)
                {
                    if (checkStatus[0].Equals("合格") || checkStatus[0].Equals("不合格") || checkStatus[0].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true;
                        });
                        isCheckAppearance = true;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "IndicatorSmothness").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true;
                        });
                        isCheckIndicatorSmoothness = true;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true;
                        });
                        isCheckZeroErr = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "AppearanceCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true;
                        });
                        isCheckAppearance = false;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "IndicatorSmothness").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true;
                        });
                        isCheckIndicatorSmoothness = false;
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ZeroError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true;
                        });
                        isCheckZeroErr = false;
                    }

                    // Part 1 controls OtherCheck; its flag later gates the three results read from
                    // fields 107 to 109.
                    if (checkStatus[1].Equals("合格") || checkStatus[1].Equals("不合格") || checkStatus[1].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "OtherCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true;
                        });
                        isCheckOther = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "OtherCheck").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true;
                        });
                        isCheckOther = false;
                    }

                    // Parts 2, 3 and 4 map to ReadingError, HysteresisError and TappedChanges, and
                    // their outcome overrides the JoinCalibration set for those three items
                    // earlier.
                    if (checkStatus[2].Equals("合格") || checkStatus[2].Equals("不合格") || checkStatus[2].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true;
                        });
                        isCheckMovingEr = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "ReadingError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true;
                        });
                        isCheckMovingEr = false;
                    }

                    if (checkStatus[3].Equals("合格") || checkStatus[3].Equals("不合格") || checkStatus[3].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true;
                        });
                        isCheckSlow = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "HysteresisError").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true;
                        });
                        isCheckSlow = false;
                    }

                    if (checkStatus[4].Equals("合格") || checkStatus[4].Equals("不合格") || checkStatus[4].Equals("检定中"))
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true;
                        });
                        isCheckTapEr = true;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t =>
                        {
                            t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true;
                        });
                        isCheckTapEr = false;
                    }
                }

                #endregion 配置CheckItem信息

                #region 校验必须信息完整性

                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).StopPin = Boolean.Parse(defaultData[30]);
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Uncertainty = defaultData[11];
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent =
                    DecimalDigitsRound.RoundDouble45(defaultData[10], 7);
                (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo)).Accuracy.ToString();
                // First throws when no entry of the standard accuracy list lies within 0.00001 of
                // the row's accuracy, field 10 rounded to 7 digits; the catch then adds the value
                // to the custom list and writes the whole custom list, joined with ':', to the
                // CalSettings store.
                try
                {
                    var tempData = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add(((DialPressureGaugeInfo)(calibrationRecord.UUTInfo)).Accuracy.FSPercent);
                    SystemSetDAO dao = new SystemSetDAO("", "CalSettings");
                    dao.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    dao.Save();
                }

                // Here the record number is built from field 1 plus RecordNoPrefix rather than by
                // a migration class; field 2 supplies the certificate number.
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + defaultData[1];
                calibrationRecord.CalibrationInfo.CertificateNo = defaultData[2];

                // int.Parse on field 26 throws for an empty or non-numeric interval, failing the
                // whole row. CalIntervalDateType is set to 30 as is, and the due date is derived
                // from CalibrationDate, the interval value and the interval type object.
                calibrationRecord.CalibrationInfo.CalIntervalValue = int.Parse(defaultData[26]);
                calibrationRecord.CalibrationInfo.CalIntervalDateType = 30;
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calibrationRecord.CalibrationInfo.CalibrationDate,
                    (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                #region 委托日期

                // The same received date from field 45 is set on both the calibration info and the
                // UUT info.
                calibrationRecord.CalibrationInfo.ReceivedDate = DateTime.Parse(defaultData[45]);
                calibrationRecord.UUTInfo.ReceivedDate = DateTime.Parse(defaultData[45]);

                #endregion

                #region 行业准则

                // The first industry norm of the profile becomes the record's code and name, and
                // every norm is copied into a serializable list; without norms these fields keep
                // their defaults.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var temp in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        var industryNorm = new SerializableIndustryNorm(temp);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                    }
                }

                #endregion

                #region 是否计量检定
                // Only JJG profiles are marked as verification here, and JJGCalibrationMode
                // mirrors the global calibration-mode switch for them.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    else
                    {
                        calibrationRecord.JJGCalibrationMode = false;
                    }
                }
                #endregion 是否计量检定

                #endregion 校验必须信息完整性

                #region 标准设置

                #region 量程设置

                // The profile reuses the gauge range built from fields 20 to 22 above.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                profile.IsTapping = true;

                #endregion 量程设置

                #region 检定点配置信息

                // Set points come from fields 410 to 425, at most 16, and reading stops at the
                // first field that does not parse, so a gap ends the list; e.g. fields 410 to 413
                // holding -0.1, 0, 0.5 and 1 with 414 empty give four points, one of them
                // negative.
                var setPointValues = new List<double>();
                double parseValue = double.NaN;

                //获得设置点
                for (int j = 410; j < 426; j++)
                {
                    if (double.TryParse(defaultData[j], out parseValue))
                        setPointValues.Add(parseValue);
                    else
                    {
                        break;
                    }
                }

                #region 设置设置点个数

                // Zero counts as a positive point: with the values above SetPointNumber is 3 and
                // NegativeSetPointNumber is 1.
                profile.SetPointNumber = setPointValues.Where(t => t >= 0).Count();
                profile.NegativeSetPointNumber = setPointValues.Where(t => t < 0).Count();
                #endregion 设置设置点个数

                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Points keep the order read from the fields, with 1-based sequence numbers and
                // values rounded to 7 decimal digits.
                for (var j = 0; j < setPointValues.Count; j++)
                {
                    var calPoint = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(setPointValues[j], 7));
                    calPoint.SequenceNumber = j + 1;
                    profile.Points.Add(calPoint);
                }

                // Field 31 gives the cycle count and is parsed again as the bound of the reading
                // loop, so an invalid value throws here before any reading is built.
                profile.Cycles = int.Parse(defaultData[31]);

                #endregion 检定点配置信息

                #region 设置单元
                calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile,
                       GlobalParam.Instance.DialPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);

                #endregion 设置单元

                #endregion 标准设置

                #region 公式计算
                ObservableCollection<DialPressureGaugeSetPointData> thisSetPointData;
                ObservableCollection<DialPressureGaugeSetPointData> thisSetPointDataRight;
                // Readings start at field 430. For a point with offset k its set point is at
                // 410+k, the tapped reading at 430+k+20*stroke+40*cycle, the untapped reading 40
                // fields after that, and the fallback addend 120 fields after the tapped reading;
                // e.g. cycle 0, stroke 1, k=2 uses 412, 452, 492 and 572.
                int index = 430;
                for (int cyclesIndex = 0; cyclesIndex < int.Parse(defaultData[31]); cyclesIndex++)
                {
                    // Stroke 0 and stroke 1 are two passes over the same points; stroke 1 numbers
                    // them backwards, e.g. with 5 points pointIndex 0 gets 10 and pointIndex 4
                    // gets 6, while stroke 0 gives 1 to 5.
                    for (int tappedIndex = 0; tappedIndex < 2; tappedIndex++)
                    {
                        thisSetPointData = new ObservableCollection<DialPressureGaugeSetPointData>();
                        thisSetPointDataRight = new ObservableCollection<DialPressureGaugeSetPointData>();
                        for (int pointIndex = 0; pointIndex < setPointValues.Count; pointIndex++)
                        {
                            int offsetFlag = 0;
                            int count = profile.NegativeSetPointNumber;
                            // Negative points are read from their fields in reverse: with two
                            // negative points, pointIndex 0 uses offset 1 and pointIndex 1 uses
                            // offset 0, while positive points use an offset equal to pointIndex.
                            if (pointIndex < profile.NegativeSetPointNumber)
                            {
                                offsetFlag = count - pointIndex - 1;
                                CalibrationPointInfo availablePoint = new CalibrationPointInfo();
                                availablePoint.SequenceNumber = pointIndex + 1;
                                availablePoint.Unit = defaultData[22];
                                availablePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[index - 20 + offsetFlag]);
                                availablePoint.SetPoint = DecimalDigitsRound.RoundDouble45(availablePoint.SetPoint, 7);
                                // The same CalibrationPointInfo is shared by the as-found and
                                // as-left set point, and every reading is written to both, so the
                                // two copies start identical.
                                var setPoint = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, availablePoint);
                                var setPointRight = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, availablePoint);
                                if (tappedIndex == 0)
                                {
                                    setPoint.SequenceNumber = pointIndex + 1;
                                    setPointRight.SequenceNumber = pointIndex + 1;
                                }
                                else
                                {
                                    setPoint.SequenceNumber = 2 * setPointValues.Count - pointIndex;
                                    setPointRight.SequenceNumber = 2 * setPointValues.Count - pointIndex;
                                }

                                setPoint.CycleIndex = cyclesIndex + 1;
                                setPoint.CalibrationPoint = availablePoint;
                                setPointRight.CycleIndex = cyclesIndex + 1;
                                setPointRight.CalibrationPoint = availablePoint;
                                double value = Double.NaN;
                                // An unparsable field gives NaN instead of an exception for the
                                // reference and tapped values.
                                if (Double.TryParse(defaultData[index - 20 + offsetFlag], out value))
                                {
                                    setPoint.RefValue = value;
                                    setPointRight.RefValue = value;
                                }
                                else
                                {
                                    setPoint.RefValue = double.NaN;
                                    setPointRight.RefValue = double.NaN;
                                }
                                if (Double.TryParse(defaultData[index + offsetFlag + tappedIndex * 20 + cyclesIndex * 40], out value))
                                {
                                    setPoint.TappedUUTValue = value;
                                    setPointRight.TappedUUTValue = value;
                                }
                                else
                                {
                                    setPoint.TappedUUTValue = double.NaN;
                                    setPointRight.TappedUUTValue = double.NaN;
                                }
                                // When the untapped field does not parse, the value becomes the
                                // tapped reading plus the field 120 after it, both converted with
                                // ICStringToDouble; any exception from that conversion is
                                // swallowed and NotTappedUUTValue is then not set by this code.
                                try
                                {
                                    if (Double.TryParse(defaultData[index + 40 + offsetFlag + tappedIndex * 20 + cyclesIndex * 40], out value))
                                    {
                                        setPoint.NotTappedUUTValue = value;
                                        setPointRight.NotTappedUUTValue = value;
                                    }
                                    else
                                    {
                                        setPoint.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[index + offsetFlag + tappedIndex * 20 + cyclesIndex * 40])
                                        + DataConverter.ICStringToDouble(defaultData[index + 120 + offsetFlag + tappedIndex * 20 + cyclesIndex * 40]);
                                        setPointRight.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[index + offsetFlag + tappedIndex * 20 + cyclesIndex * 40])
                                        + DataConverter.ICStringToDouble(defaultData[index + 120 + offsetFlag + tappedIndex * 20 + cyclesIndex * 40]);
                                    }
                                }
                                catch
                                {
                                }
                                thisSetPointData.Add(setPoint);
                                thisSetPointDataRight.Add(setPointRight);
                            }
                            else
                            {
                                // Same steps as the negative branch; only offsetFlag differs,
                                // taking pointIndex directly.
                                offsetFlag = pointIndex;
                                CalibrationPointInfo availablePoint = new CalibrationPointInfo();
                                availablePoint.SequenceNumber = pointIndex + 1;
                                availablePoint.Unit = defaultData[22];
                                availablePoint.SetPoint = DataConverter.ICStringToDouble(defaultData[index - 20 + offsetFlag]);
                                availablePoint.SetPoint = DecimalDigitsRound.RoundDouble45(availablePoint.SetPoint, 7);
                                var setPoint = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, availablePoint);
                                var setPointRight = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, availablePoint);
                                if (tappedIndex == 0)
                                {
                                    setPoint.SequenceNumber = pointIndex + 1;
                                    setPointRight.SequenceNumber = pointIndex + 1;
                                }
                                else
                                {
                                    setPoint.SequenceNumber = 2 * setPointValues.Count - pointIndex;
                                    setPointRight.SequenceNumber = 2 * setPointValues.Count - pointIndex;
                                }

                                setPoint.CycleIndex = cyclesIndex + 1;
                                setPoint.CalibrationPoint = availablePoint;
                                setPointRight.CycleIndex = cyclesIndex + 1;
                                setPointRight.CalibrationPoint = availablePoint;
                                double value = Double.NaN;
                                if (Double.TryParse(defaultData[index - 20 + offsetFlag], out value))
                                {
                                    setPoint.RefValue = value;
                                    setPointRight.RefValue = value;
                                }
                                else
                                {
                                    setPoint.RefValue = double.NaN;
                                    setPointRight.RefValue = double.NaN;
                                }
                                if (Double.TryParse(defaultData[index + offsetFlag + tappedIndex * 20 + cyclesIndex * 40], out value))
                                {
                                    setPoint.TappedUUTValue = value;
                                    setPointRight.TappedUUTValue = value;
                                }
                                else
                                {
                                    setPoint.TappedUUTValue = double.NaN;
                                    setPointRight.TappedUUTValue = double.NaN;
                                }
                                try
                                {
                                    if (Double.TryParse(defaultData[index + 40 + offsetFlag + tappedIndex * 20 + cyclesIndex * 40], out value))
                                    {
                                        setPoint.NotTappedUUTValue = value;
                                        setPointRight.NotTappedUUTValue = value;
                                    }
                                    else
                                    {
                                        setPoint.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[index + offsetFlag + tappedIndex * 20 + cyclesIndex * 40])
                                        + DataConverter.ICStringToDouble(defaultData[index + 120 + offsetFlag + tappedIndex * 20 + cyclesIndex * 40]);
                                        setPointRight.NotTappedUUTValue = DataConverter.ICStringToDouble(defaultData[index + offsetFlag + tappedIndex * 20 + cyclesIndex * 40])
                                        + DataConverter.ICStringToDouble(defaultData[index + 120 + offsetFlag + tappedIndex * 20 + cyclesIndex * 40]);
                                    }
                                }
                                catch
                                {
                                }
                                thisSetPointData.Add(setPoint);
                                thisSetPointDataRight.Add(setPointRight);
                            }
                        }
                        // Symmetric division is set on each pass. Stroke 0 is appended in order
                        // and stroke 1 in reverse, so SourcePressureData runs by sequence number,
                        // 1..n then n+1..2n for each cycle; as-left data only receives points in
                        // calibration mode.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        if (tappedIndex == 0)
                        {
                            for (int i = 0; i < thisSetPointData.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(thisSetPointData[i]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(thisSetPointDataRight[i]);
                                }
                            }
                        }
                        else
                        {
                            for (int i = thisSetPointData.Count - 1; i > -1; i--)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(thisSetPointData[i]);
                                if (GlobalParam.Instance.IsCalibrationMode)
                                {
                                    (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(thisSetPointDataRight[i]);
                                }
                            }
                        }
                    }
                }

                #endregion 公式计算

                #region 配置左表

                // Outside calibration mode the as-left data is dropped entirely, which also skips
                // its result block below.
                if (!GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.AsLeftData = null;
                }

                #endregion 配置左表
                #region 检查项是否通过

                // Any failure in conversion or calculation is only logged; the record is still
                // saved below, possibly without a computed result.
                try
                {
                    bool isPassAppearance = false;
                    bool isPassOther = false;
                    bool isPassZeroErr = false;
                    bool isPassMovingEr = false;
                    bool isPassSlow = false;
                    bool isPassQuick = false;
                    bool isPassTapEr = false;
                    bool isPassHysteresis = false;
                    bool isPassIndicatorSmoothness = false;
                    // Any text other than the fail marker, including an empty field, counts as a
                    // pass. The appearance flag gates fields 68 and 363 to 365, the other-check
                    // flag gates 107 to 109, smoothness reads 104 and zero error reads 105.
                    if (isCheckAppearance)
                    {
                        if (defaultData[68].Equals("不合格")) isPassAppearance = false; else isPassAppearance = true;
                        if (defaultData[363].Equals("不合格")) isPassMovingEr = false; else isPassMovingEr = true;
                        if (defaultData[364].Equals("不合格")) isPassTapEr = false; else isPassTapEr = true;
                        if (defaultData[365].Equals("不合格")) isPassHysteresis = false; else isPassHysteresis = true;
                    }
                    if (isCheckOther)
                    {
                        if (defaultData[107].Equals("不合格")) isPassOther = false; else isPassOther = true;
                        if (defaultData[108].Equals("不合格")) isPassQuick = false; else isPassQuick = true;
                        if (defaultData[109].Equals("不合格")) isPassSlow = false; else isPassSlow = true;
                    }
                    if (isCheckIndicatorSmoothness)
                    {
                        if (defaultData[104].Equals("不合格")) isPassIndicatorSmoothness = false; else isPassIndicatorSmoothness = true;
                    }
                    if (isCheckZeroErr)
                    {
                        if (defaultData[105].Equals("不合格")) isPassZeroErr = false; else isPassZeroErr = true;
                    }


                    // GetTransformTestData replaces AsFoundData with converted test data; the pass
                    // flags are then written through an as-cast to JJG52_2013_TestIemData, which
                    // is null for any other converted type, and the resulting exception goes to
                    // the catch below. Calculate runs after the flags are set, and its TestResult
                    // becomes the record's CalibrationResult.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        string info = string.Empty;
                        calibrationRecord.AsFoundData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, out info);

                        if (isCheckAppearance)
                        {
                            if (isPassAppearance) (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }

                        if (isCheckZeroErr) (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.IsPass = isPassZeroErr;
                        if (isCheckIndicatorSmoothness) (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.IsPass = isPassIndicatorSmoothness;
                        if (isCheckOther)
                        {
                            if(isPassOther) (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassQuick) (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassSlow) (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsFoundData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        calibrationRecord.AsFoundData.Calculate();

                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }

                    // When as-left data is present, its result replaces the as-found result in
                    // CalibrationResult.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;

                        string info = string.Empty;
                        calibrationRecord.AsLeftData = TestDataToJJGDataTransferHelper.GetTransformTestData(calibrationRecord.AsFoundData, calibrationRecord.UUTConfiguration, out info);

                        if (isCheckAppearance)
                        {
                            if (isPassAppearance) (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                        }
                        if (isCheckZeroErr) (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfIsPassZeroErrorWithCode.IsPass = isPassZeroErr;
                        if (isCheckIndicatorSmoothness) (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).TestItemOfIndicatorSmothnessWithCode.IsPass = isPassIndicatorSmoothness;
                        if (isCheckOther)
                        {
                            if (isPassOther) (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassOxygenPressureGaugeItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassQuick) (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassTestIndicatorGaugeItem = CalibrationRecordTestItemStatus.UnPass;
                            if (isPassSlow) (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.Pass;
                            else (calibrationRecord.AsLeftData as JJG52_2013_TestIemData).IsPassDoubleIndicatorItem = CalibrationRecordTestItemStatus.UnPass;
                        }

                        calibrationRecord.AsLeftData.Calculate();

                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                #endregion

                // This path saves one record at a time rather than in batches; the record number
                // is then added as "[number]  " to the summary ReadTask shows.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                ImportRecordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", defaultData[1],
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 读取默认数据库文件中指定的表数据到List<Hashtable>中
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<Hashtable> ReadDataBaseFile(string tableName)
        {
            // Each file in the table's folder holds one binary-serialized Hashtable, which is one
            // row. A missing folder, an empty folder or any exception, including a single bad
            // file, returns null and discards the rows already read; every caller treats null the
            // same as an empty list.
            try
            {
                List<Hashtable> allTestData = new List<Hashtable>();
                // The table names used here must match the folder names in DeleteDataFile so that
                // each read folder is also cleared.
                var pathDirectory = DataDirectoryPath + "\\" + tableName;
                if (!Directory.Exists(pathDirectory)) return null;
                var files = Directory.GetFiles(pathDirectory);
                if (files != null && files.Length > 0)
                {
                    foreach (var file in files)
                    {
                        using (FileStream fs = new FileStream(file, FileMode.Open))
                        {
                            BinaryFormatter bf = new BinaryFormatter();
                            // The binder limits which types the formatter may create; a type it
                            // rejects raises SerializationException, which the catch turns into a
                            // null result.
                            bf.Binder = new HashtableSerializationBinder();
                            Hashtable ht = (Hashtable)bf.Deserialize(fs);
                            allTestData.Add(ht);
                            fs.Close();
                        }
                    }
                    return allTestData;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 删除转换的临时数据文件
        /// </summary>
        public void DeleteDataFile()
        {
            // Removes the seven per-table temp folders recursively; each is checked first because
            // Directory.Delete throws for a missing path. A locked file still makes it throw, and
            // both call sites in ReadTask catch that.
            if (Directory.Exists(DataDirectoryPath + "\\selvenoNoblePyod")) Directory.Delete(DataDirectoryPath + "\\selvenoNoblePyod", true);
            if (Directory.Exists(DataDirectoryPath + "\\selvenoCheapPyod")) Directory.Delete(DataDirectoryPath + "\\selvenoCheapPyod", true);
            if (Directory.Exists(DataDirectoryPath + "\\selvenoPyodT")) Directory.Delete(DataDirectoryPath + "\\selvenoPyodT", true);
            if (Directory.Exists(DataDirectoryPath + "\\selvenoRDZ")) Directory.Delete(DataDirectoryPath + "\\selvenoRDZ", true);
            if (Directory.Exists(DataDirectoryPath + "\\selvenoBT")) Directory.Delete(DataDirectoryPath + "\\selvenoBT", true);
            if (Directory.Exists(DataDirectoryPath + "\\selvenoFST")) Directory.Delete(DataDirectoryPath + "\\selvenoFST", true);
            if (Directory.Exists(DataDirectoryPath + "\\selvenoLTW")) Directory.Delete(DataDirectoryPath + "\\selvenoLTW", true);
        }

        /// <summary>
        /// Requests closing with false as the argument and ignores e; any exception from the close
        /// request is swallowed.
        /// </summary>
        public void Exit(CancelEventArgs e)
        {
            try
            {
                this.RaiseCloseRequest(false);
            }
            catch
            {
            }
        }
        #endregion

        #region private field

        private ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();
        /// <summary>
        /// Summary of saved record numbers, added to by ImportCommonDialTask and reset by ReadTask
        /// after it is shown.
        /// </summary>
        private String ImportRecordNos = String.Empty;
        /// <summary>
        /// Per-user temp root under LocalApplicationData; the table folders read by
        /// ReadDataBaseFile and deleted by DeleteDataFile sit directly beneath it.
        /// </summary>
        private String DataDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\ConST\\ACalClient\\ImportSELVENO4001TempFile";

        #endregion

        #region private class

        /// <summary>
        /// 只允许反序列化Hashtable及其基本类型的键值
        /// </summary>
        private sealed class HashtableSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type without throwing and accepts it only when it comes from the core
            /// library, the assembly of object. Array types are unwrapped to their element type,
            /// e.g. string[][] checks string and int[] checks int, and the element must be
            /// Hashtable, a primitive, string, object, DateTime or decimal. Anything else,
            /// including an unresolved name, throws SerializationException with the type name.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName), false);
                if (type != null && type.Assembly == typeof(object).Assembly)
                {
                    var elementType = type;
                    while (elementType.IsArray)
                    {
                        elementType = elementType.GetElementType();
                    }

                    if (elementType == typeof(Hashtable) || elementType.IsPrimitive || elementType == typeof(string)
                        || elementType == typeof(object) || elementType == typeof(DateTime) || elementType == typeof(decimal))
                    {
                        return type;
                    }
                }

                throw new SerializationException(string.Format("Type not allowed: {0}", typeName));
            }
        }

        #endregion
    }

}
