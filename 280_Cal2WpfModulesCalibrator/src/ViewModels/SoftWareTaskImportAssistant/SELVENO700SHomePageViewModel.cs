/*
 * Imports calibration tasks from an external pressure-gauge program into the calibration database,
 * hosted as an embedded tool view model. The import command finds the program's install path in
 * the registry, checks that its data\Work.wkg file exists, shows a settings dialog, and on
 * confirmation runs ReadTask on a background STA thread while IsReadTask is true. ReadTask clears
 * the temporary folder under DataDirectoryPath and loads the saved settings from an INI file. It
 * then runs a migration executable and waits for it to exit, and reads each selected category's
 * subfolder of binary-serialized Hashtables through ReadDataBaseFile. Each record becomes a
 * CalibrationRecord, and the temporary folder is deleted again in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using Cal2;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.DomainModel.Common;
using Microsoft.Win32;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    using Environment = System.Environment;
    /// <summary>
    /// SELVENO700S首页
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EmbedToolViewModel_SELVENO700SDataMigration")]
    public partial class SELVENO700SHomePageViewModel : EmbedToolViewModel
    {
        #region Private
        /// <summary>
        /// MEF fills field imports after the constructor has run, so the null assignment in the
        /// constructor does not clear this; SelecteGauge passes it to ModuleManager.ShowView to
        /// open the settings dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        #endregion

        #region 主定义
        /// <summary>
        /// Bound in the constructor to Exit with a CancelEventArgs parameter.
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }
        /// <summary>
        /// Bound in the constructor to SelecteGauge, which starts the whole import flow.
        /// </summary>
        public IDelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// The host resolves the view by this type name and shows this view model in it.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant.SWHomePageView";
            }
        }

        private string _SoftwarePicture;
        /// <summary>
        /// Pack URI of the splash image, built in the constructor from ACalProductInfo.Company.
        /// </summary>
        public string SoftwarePicture
        {
            set
            {
                SetPropertyValue(ref _SoftwarePicture, value, "SoftwarePicture");
            }
            get
            {
                return _SoftwarePicture;
            }
        }

        private bool _IsReadTask;
        /// <summary>
        /// True only while a background ReadTask run is in progress; SelecteGauge sets it false on
        /// each early exit, and the worker thread resets it when ReadTask returns.
        /// </summary>
        public bool IsReadTask
        {
            set
            {
                SetPropertyValue(ref _IsReadTask, value, "IsReadTask");
            }
            get
            {
                return _IsReadTask;
            }
        }

        private string _RecordNoPrefix;
        /// <summary>
        /// Loaded from the INI key of the same name in ReadTask; it is not among the arguments
        /// passed to the migration executable.
        /// </summary>
        public string RecordNoPrefix
        {
            set
            {
                SetPropertyValue(ref _RecordNoPrefix, value, "RecordNoPrefix");
            }
            get
            {
                return _RecordNoPrefix;
            }
        }

        private bool _IsSelectedCommonDial;
        /// <summary>
        /// The five IsSelected flags decide which Read…Task methods ReadTask calls, and are passed
        /// to the migration executable as arguments 1 to 5 in the order common, precision, digital,
        /// transmitter, switch.
        /// </summary>
        public bool IsSelectedCommonDial
        {
            set
            {
                SetPropertyValue(ref _IsSelectedCommonDial, value, "IsSelectedCommonDial");
            }
            get
            {
                return _IsSelectedCommonDial;
            }
        }

        private bool _IsSelectedPrecisionDial;
        public bool IsSelectedPrecisionDial
        {
            set
            {
                SetPropertyValue(ref _IsSelectedPrecisionDial, value, "IsSelectedPrecisionDial");
            }
            get
            {
                return _IsSelectedPrecisionDial;
            }
        }

        private bool _IsSelectedDigital;
        public bool IsSelectedDigital
        {
            set
            {
                SetPropertyValue(ref _IsSelectedDigital, value, "IsSelectedDigital");
            }
            get
            {
                return _IsSelectedDigital;
            }
        }

        private bool _IsSelectedTransmitter;
        public bool IsSelectedTransmitter
        {
            set
            {
                SetPropertyValue(ref _IsSelectedTransmitter, value, "IsSelectedTransmitter");
            }
            get
            {
                return _IsSelectedTransmitter;
            }
        }

        private bool _IsSelectedSwitch;
        public bool IsSelectedSwitch
        {
            set
            {
                SetPropertyValue(ref _IsSelectedSwitch, value, "IsSelectedSwitch");
            }
            get
            {
                return _IsSelectedSwitch;
            }
        }

        private bool _IsOnlyExecutedTask;
        /// <summary>
        /// Passed to the migration executable as argument 6; the constructor defaults it to true.
        /// </summary>
        public bool IsOnlyExecutedTask
        {
            set
            {
                SetPropertyValue(ref _IsOnlyExecutedTask, value, "IsOnlyExecutedTask");
            }
            get
            {
                return _IsOnlyExecutedTask;
            }
        }

        private bool _IsEnableDatePicker;
        /// <summary>
        /// Passed to the migration executable as argument 7; the constructor defaults it to true.
        /// </summary>
        public bool IsEnableDatePicker
        {
            set
            {
                SetPropertyValue(ref _IsEnableDatePicker, value, "IsEnableDatePicker");
            }
            get
            {
                return _IsEnableDatePicker;
            }
        }

        private DateTime _BeginDate;
        /// <summary>
        /// Passed as argument 8 in short-date form; defaults to one month before the moment of
        /// construction.
        /// </summary>
        public DateTime BeginDate
        {
            set
            {
                SetPropertyValue(ref _BeginDate, value, "BeginDate");
            }
            get
            {
                return _BeginDate;
            }
        }

        private DateTime _EndDate;
        /// <summary>
        /// Passed as argument 9 in short-date form; defaults to the moment of construction.
        /// </summary>
        public DateTime EndDate
        {
            set
            {
                SetPropertyValue(ref _EndDate, value, "EndDate");
            }
            get
            {
                return _EndDate;
            }
        }

        /// <summary>
        /// Filled by ReadTask with the pressure UUT types that support calibration, added on the UI
        /// thread.
        /// </summary>
        private ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();
        /// <summary>
        /// Shown to the user at the end of ReadTask when not empty, then reset so the next run
        /// starts from an empty string.
        /// </summary>
        private string ImportRecordNos = string.Empty;
        /// <summary>
        /// Root folder whose subfolders selvenoPTB, selvenoJMB, selvenoYLJ, selvenoYLB and
        /// selvenoYLK hold one file per record; ReadDataBaseFile reads them and DeleteDataFile
        /// removes them.
        /// </summary>
        private string DataDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Fabrikam\\ACalClient\\ImportSELVENO700STempFile";

        #endregion
        #region 构造

        /// <summary>
        /// Sets the defaults that ReadTask uses when the settings INI file is missing or cannot be
        /// parsed.
        /// </summary>
        public SELVENO700SHomePageViewModel()
        {
            _uiVisualizer = null;
            SoftwarePicture = string.Format("pack://application:,,,/ ACal;component/skin/Loading/{0}.jpg", ACalProductInfo.Company.ToString());

            IsReadTask = false;
            IsOnlyExecutedTask = true;
            IsEnableDatePicker = true;
            // AddMonths keeps the day of month, or clamps it to the last day of the previous month
            // when that month is shorter.
            BeginDate = DateTime.Now.AddMonths(-1);
            EndDate = DateTime.Now;

            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            ImportCommand = new DelegateCommand(SelecteGauge);
        }

        #endregion

        #region 方法

        //判断是否导入数据
        public void SelecteGauge()
        {
            // Any exception in the checks or in the dialog goes to ExceptionHelper; exceptions on
            // the worker thread are handled inside ReadTask.
            try
            {
                //1.判断软件安装
                string p86SoftWareReg = "SOFTWARE\\Wow6432Node\\SELVENO\\SELVENO2000S2";
                string p32SoftWareReg = "SOFTWARE\\SELVENO\\SELVENO2000S2";
                string softtWareReg = string.Empty;
                string dataPath = string.Empty;
                // On a 64-bit OS the registry view of a 32-bit program lies under Wow6432Node, so
                // that path is chosen there and the plain SOFTWARE path otherwise.
                if (Environment.Is64BitOperatingSystem)
                {
                    softtWareReg = p86SoftWareReg;
                }
                else
                {
                    softtWareReg = p32SoftWareReg;
                }

                string appPath = string.Empty;
                // Opened read-only; a null key means the program is not installed, so the user is
                // told and the import stops before any dialog opens.
                using (RegistryKey subkey = Registry.LocalMachine.OpenSubKey(softtWareReg, false))
                {
                    if (subkey == null)
                    {
                        IsReadTask = false;
                        // DispatcherInvoke shows the message box through the UI dispatcher.
                        DispatcherInvoke(() => { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTEXIXTCST700S"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CHECKINSTALLER"))); });
                        return;
                    }
                    // The AppPath value is the program's install folder, from which the path of
                    // its Work.wkg data file is built.
                    appPath = subkey.GetValue("AppPath").ToString();
                }
                if (!string.IsNullOrEmpty(appPath))
                {
                    dataPath = Path.Combine(appPath, "data\\Work.wkg");
                }

                // Covers both an empty AppPath and an install folder that lacks data\Work.wkg.
                if (string.IsNullOrEmpty(dataPath) || !File.Exists(dataPath))
                {
                    IsReadTask = false;
                    DispatcherInvoke(() => { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTEXIXTDATABASE")); });
                    return;
                }

                //2.设置数据导入配置
                var selveno700sSettingViewModel = new SELVENO700SSettingViewModel();
                // The settings dialog is shown modally; ShowView returns a nullable bool, and only
                // a true result starts the import.
                var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant.SWSettingView", selveno700sSettingViewModel);
                if (dialogResult.Value)
                {
                    // Set before the thread starts so the busy state is already true when control
                    // returns to the UI.
                    IsReadTask = true;
                    // The worker waits 100 ms, runs the whole import, and then clears IsReadTask,
                    // also after ReadTask has handled its own exceptions.
                    Thread thread = new Thread(() =>
                    {
                        Thread.Sleep(100);
                        ReadTask(dataPath);
                        IsReadTask = false;
                    });
                    // A background thread does not keep the process alive if the application
                    // closes during an import.
                    thread.IsBackground = true;
                    // The apartment state has to be set before Start; calling SetApartmentState on
                    // a running thread throws.
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        //开始读取数据 
        public void ReadTask(string dataPath)
        {
            // Three layers: the innermost try ignores any error in reading settings, the middle
            // catch reports errors from the migration and reading steps, and the finally block
            // always removes the temporary folders.
            try
            {
                try
                {
                    try
                    {
                        // Removes folders left by an earlier run, so a category the executable
                        // does not write this time cannot be read from stale files.
                        DeleteDataFile();

                        #region 读取导入配置
                        // If the INI file is missing, the current property values (constructor
                        // defaults or the last run's values) are used. If one key fails to parse,
                        // the catch below stops further loading, so the keys read before it keep
                        // their new values and the later ones keep their old values.
                        if (File.Exists(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile))
                        {
                            IsSelectedCommonDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedCommonDial"));
                            IsSelectedPrecisionDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedPrecisionDial"));
                            IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedDigital"));
                            IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedTransmitter"));
                            IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedSwitch"));
                            IsOnlyExecutedTask = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsOnlyExecutedTask"));
                            IsEnableDatePicker = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsEnableDatePicker"));
                            BeginDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "BeginDate"));
                            EndDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "EndDate"));
                            RecordNoPrefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "RecordNoPrefix");
                        }
                        #endregion
                    }
                    catch
                    {
                    }


                    #region 转移CST700S数据到ACAL临时目录
                    // The ten values are joined with "┋" and wrapped in double quotes, so the
                    // executable gets one argument even when the path contains spaces, e.g.
                    // "dataPath┋True┋False┋True┋False┋False┋True┋True┋begin┋end".
                    string[] str = new string[10];
                    str[0] = dataPath;
                    str[1] = IsSelectedCommonDial.ToString();
                    str[2] = IsSelectedPrecisionDial.ToString();
                    str[3] = IsSelectedDigital.ToString();
                    str[4] = IsSelectedTransmitter.ToString();
                    str[5] = IsSelectedSwitch.ToString();
                    str[6] = IsOnlyExecutedTask.ToString();
                    str[7] = IsEnableDatePicker.ToString();
                    // ToShortDateString formats the dates in the current culture.
                    str[8] = BeginDate.ToShortDateString();
                    str[9] = EndDate.ToShortDateString();
                    string data = string.Join("┋", str);
                    data = "\"" + data + "\"";
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    // The executable sits under EmbedToolsPath\SELVENO700SDataMigration\Program.
                    // WaitForExit blocks this worker thread until the executable ends, so the
                    // folders are read only after it has exited.
                    process.StartInfo = new System.Diagnostics.ProcessStartInfo(Cal2FileSystem.Instance.EmbedToolsPath + "\\SELVENO700SDataMigration\\Program\\SELVENO700SDataMigration.exe", data);
                    process.Start();
                    process.WaitForExit();
                    #endregion

                    #region 读取数据
                    //1.预先加载压力表类型
                    UUTClassification pressureUUTClass = UUTTypeHelper.GetUUTClassification(100);
                    // Walks the classification's type list from last to first and adds each type
                    // that supports calibration, so uutTypeList ends up in reverse list order.
                    for (int i = pressureUUTClass.UUTTypeList.Count - 1; i >= 0; i--)
                    {
                        if (pressureUUTClass.UUTTypeList[i].SupportCalibration)
                        {
                            // uutTypeList is an ObservableCollection, so its changes are made on
                            // the UI thread through DispatcherInvoke.
                            DispatcherInvoke(() =>
                            {
                                uutTypeList.Add(pressureUUTClass.UUTTypeList[i]);
                            });
                        }
                    }

                    //2.读取普通压力表数据
                    if (IsSelectedCommonDial)
                    {
                        // Categories are read in the fixed order common, precision, digital,
                        // transmitter, switch, and only those whose flag is set after the INI
                        // load.
                        ReadCommonDialTask();
                    }

                    //3.读取精密压力表数据
                    if (IsSelectedPrecisionDial)
                    {
                        ReadPrecisionDialTask();
                    }

                    //4.读取数字压力计数据
                    if (IsSelectedDigital)
                    {
                        ReadDigitalTask();
                    }

                    //5.读取压力变送器数据
                    if (IsSelectedTransmitter)
                    {
                        ReadTransmitterTask();
                    }

                    //6.读取开关压力表数据
                    if (IsSelectedSwitch)
                    {
                        ReadSwitchTask();
                    }

                    //导入任务单号提示
                    if (!string.IsNullOrEmpty(ImportRecordNos))
                    {
                        // Lists the imported record numbers collected in ImportRecordNos during
                        // this run.
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTSUCCEEDRECORDNUMBERS"), ImportRecordNos));
                        });
                        ImportRecordNos = string.Empty;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // A failure here ends the import; the categories not yet read are skipped, and
                    // the finally block still runs.
                    ExceptionHelper.HandleException(ex);
                }
            }
            finally
            {
                try
                {
                    // Deletion errors get their own handler, so they are reported and do not
                    // escape the worker thread.
                    DeleteDataFile();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            }
        }

        /// <summary>读取本地数据库文件
        /// </summary>
        public List<Hashtable> ReadDataBaseFile(string tableName)
        {
            // Returns one Hashtable per file in tableName's subfolder, in the order
            // Directory.GetFiles returns them. Returns null when the folder is missing, when it
            // has no files, or when any file fails, so one bad file discards the whole category;
            // callers treat null and an empty list alike.
            try
            {
                List<Hashtable> list = new List<Hashtable>();
                string tableDir = DataDirectoryPath + "\\" + tableName;
                if (!Directory.Exists(tableDir)) return null;
                string[] fullFileNames = Directory.GetFiles(tableDir);
                if (fullFileNames != null && fullFileNames.Length > 0)
                {
                    foreach (string filefullname in fullFileNames)
                    {
                        // FileMode.Open throws if the file has vanished, which the outer catch
                        // turns into a null result.
                        using (FileStream fs = new FileStream(filefullname, FileMode.Open))
                        {
                            BinaryFormatter binFormat = new BinaryFormatter();//创建二进制序列化器
                            // With this binder, deserialization rejects any type outside the list
                            // in HashtableSerializationBinder, and the SerializationException
                            // leads to a null result.
                            binFormat.Binder = new HashtableSerializationBinder();
                            // A file whose root object is not a Hashtable throws
                            // InvalidCastException, which also leads to a null result.
                            Hashtable record = (Hashtable)binFormat.Deserialize(fs);//反序列化对象
                            list.Add(record);
                            fs.Close();
                        }
                    }
                    return list;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public void DeleteDataFile()
        {
            // Removes each of the five category folders recursively when it exists; exceptions are
            // not caught here, so they reach the caller (ReadTask).
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoPTB"))
            {
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoPTB", true);
            }
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoJMB"))
            {
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoJMB", true);
            }
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoYLJ"))
            {
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoYLJ", true);
            }
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoYLB"))
            {
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoYLB", true);
            }
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoYLK"))
            {
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoYLK", true);
            }
        }

        /// <summary>
        /// 读取一般压力表数据
        /// </summary>
        public void ReadCommonDialTask()
        {
            //读取本地任务文件
            List<Hashtable> PTBList = new List<Hashtable>();

            // The common dial category is the selvenoPTB folder; a null result means nothing is
            // imported.
            PTBList = ReadDataBaseFile("selvenoPTB");

            if (PTBList != null && PTBList.Count > 0)
            {
                foreach (Hashtable table in PTBList)
                {
                    // Wraps the raw Hashtable; its indexer takes SELVENO2000Property keys, and the
                    // code below uses the values both as strings and through ToString.
                    SELVENO2000HashTable ht = new SELVENO2000HashTable(table);
                    CalibrationRecord record = new CalibrationRecord();
                    // Each Hashtable becomes a new CalibrationRecord whose CalibrationInfo is
                    // filled here and handed, along with the wrapper, to one of the two import
                    // methods at the end of the loop.
                    record.DataSource = CalRecordDataSource.Calibrator;
                    var info = new CalibrationInfo();
                    record.CalibrationInfo = info;

                    #region 校准信息

                    // A record with a blank or malformed calibration date is skipped, so the
                    // records after it are still imported.
                    DateTime calibrationDate;
                    if (!DateTime.TryParse(ht[SELVENO2000Property.riqi].ToString(), out calibrationDate))
                        continue;
                    info.CalibrationDate = calibrationDate;
                    info.Temperature = ht[SELVENO2000Property.wendu1];
                    // The temperature value is copied as it is, with the default ambient
                    // temperature unit.
                    info.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                    info.Humidity = ht[SELVENO2000Property.shidu];
                    // When the unit text contains "标准大气压" (standard atmosphere), the pressure is
                    // multiplied by 101.0, e.g. "1.0" gives 101.0 and is stored as "101".
                    // Otherwise the text is copied unchanged.
                    if (ht[SELVENO2000Property.dw1].ToString().Contains("标准大气压"))
                    {
                        info.Atmosphere = ((DataConverter.ICStringToDouble(ht[SELVENO2000Property.qiya]) * 101.0)).ToString();
                    }
                    else
                    {
                        info.Atmosphere = ht[SELVENO2000Property.qiya];
                    }
                    // The unit is taken from GlobalDAO in both branches above.
                    info.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                    info.Verifier = ht[SELVENO2000Property.jaccess];
                    info.Auditor = ht[SELVENO2000Property.hedui];
                    DateTime verificationDate;
                    // A blank or unparsable verification or install date leaves that field at its
                    // default value.
                    if (DateTime.TryParse(ht[SELVENO2000Property.hedate], out verificationDate))
                    {
                        info.VerificationDate = verificationDate;
                    }
                    info.WordsOfCertificate = ht[SELVENO2000Property.zhengshu];
                    DateTime installDate;
                    if (DateTime.TryParse(ht[SELVENO2000Property.anzhuangrq], out installDate))
                    {
                        info.InstallDate = installDate;
                    }
                    info.InstallPerson = ht[SELVENO2000Property.anzhuangry];

                    try
                    {
                        // The lab is looked up by name and created if absent. Any exception here
                        // is ignored and leaves LabInfo unset, without stopping the record.
                        CalibrationLabInfo labInfo = LaboratoryDAO.GetLabInfoByName(ht[SELVENO2000Property.changming]);
                        if (labInfo == null)
                        {
                            labInfo = new CalibrationLabInfo();
                            labInfo.Name = ht[SELVENO2000Property.changming];
                            labInfo.Address = ht[SELVENO2000Property.dizhi];
                            labInfo.CalPlace = ht[SELVENO2000Property.didian];
                            labInfo.Telephone = ht[SELVENO2000Property.dianhua1];
                            labInfo.Contacts = ht[SELVENO2000Property.lianxiren];
                            labInfo.Fax = ht[SELVENO2000Property.chuanzhen];
                            labInfo.Email = ht[SELVENO2000Property.email];
                            labInfo.Website = ht[SELVENO2000Property.wangzhi];
                            labInfo.ISOCertNo = ht[SELVENO2000Property.isoshuji];
                            labInfo.IsDefault = false;
                            LaboratoryDAO.Update(labInfo);
                        }

                        info.LabInfo = labInfo;
                    }
                    catch
                    {
                    }

                    // 核查标准器
                    LabDevice ptbLabDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(ht[SELVENO2000Property.heyanbaojianqi]);
                    try
                    {
                        if (ptbLabDevice == null)
                        {
                            int year = 12;
                            // The interval text is stripped of 年, 月 and 日 and parsed; "6月" gives 6
                            // and "90日" gives 90, and text that does not parse gives 12.
                            if (!int.TryParse(ht[SELVENO2000Property.heyanjiangefu].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out year))
                                year = 12;
                            CalibrationIntervalDateType calTypeDate = CalibrationIntervalDateType.Months;
                            // The unit defaults to months; text containing 日 gives days, otherwise
                            // text containing 年 gives years, so "1年" means one year.
                            if (ht[SELVENO2000Property.heyanjiangefu].ToString().Contains("日"))
                            {
                                calTypeDate = CalibrationIntervalDateType.Days;
                            }
                            else if (ht[SELVENO2000Property.heyanjiangefu].ToString().Contains("年"))
                            {
                                calTypeDate = CalibrationIntervalDateType.Year;
                            }

                            IApp app = Application.Current as IApp;
                            // A device not yet in the database is built from the record's first
                            // check-device fields, with fixed SystemDeviceID and NewCategoryID
                            // values and the logged-in user as Operator.
                            ptbLabDevice = new LabDevice()
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                CalIntervalDateTypeObject = calTypeDate,
                                CalIntervalValue = year,
                                Manufacturer = ht[SELVENO2000Property.hezhizaoshang],
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = ht[SELVENO2000Property.heyanqi],
                                IsCycleCal = true,
                                DeviceNo = ht[SELVENO2000Property.heyanbaojianqi],
                                Model = ht[SELVENO2000Property.hexinghao],
                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                                Operator = app.LoginUser
                            };
                            ptbLabDevice.CertNo = ht[SELVENO2000Property.hezhengshu];
                            // DateTime.Parse throws on a blank or malformed date. The catch below
                            // then sets the device to null, so it is neither saved nor attached,
                            // but the record is still imported.
                            ptbLabDevice.ManufactureDate = DateTime.Parse(ht[SELVENO2000Property.hedate1]);
                            ptbLabDevice.CalDate = DateTime.Parse(ht[SELVENO2000Property.hedate3]);
                            ptbLabDevice.TraceabilityInstitution = ht[SELVENO2000Property.hedate5];
                            ptbLabDevice.STDTraceabilityInstitution = ht[SELVENO2000Property.heyanjiao];
                            ptbLabDevice.STDTraceabilityStandard = ht[SELVENO2000Property.hejiaojizun];
                            ptbLabDevice.SocialPubSTDCertNo = ht[SELVENO2000Property.heyanzhengh];

                            // The range text has the form "(low~high)unit", e.g. "(0~1.6)MPa".
                            ptbLabDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", ht[SELVENO2000Property.hezhihefanwei1], ht[SELVENO2000Property.hezhihefanwei2], ht[SELVENO2000Property.hepicijfdw]));
                            ptbLabDevice.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", ht[SELVENO2000Property.hejaccess]);
                            // BuildXml is called after both specifications are set, and its result
                            // replaces the empty TechnicalSpecification.
                            ptbLabDevice.TechnicalSpecification = ptbLabDevice.TechnicalIndicatorManager.BuildXml();
                            ptbLabDevice.DueDate = DateTime.Parse(ht[SELVENO2000Property.hedate4]);

                            //实验设备保存
                            LabDeviceDAO.Save(ptbLabDevice);
                        }
                    }
                    catch
                    {
                        ptbLabDevice = null;
                    }

                    // The device list is created here when the first check device was found or saved.
                    if (ptbLabDevice != null)
                    {
                        info.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                        info.CalibrationDeviceList.Add(ptbLabDevice);
                    }

                    // A second check device is handled only when its name field is not empty; it
                    // is looked up by its own device number.
                    if (!string.IsNullOrEmpty(ht[SELVENO2000Property.heyanqi1]))
                    {
                        LabDevice ptbLabDevice1 = LabDeviceDAO.GetLabDeviceByDeviceNo(ht[SELVENO2000Property.heyanbaojianqi1]);
                        try
                        {
                            if (ptbLabDevice1 == null)
                            {
                                // Same interval rules as for the first device, applied to the
                                // second device's interval field.
                                int year = 12;
                                if (!int.TryParse(ht[SELVENO2000Property.heyanjiangefu1].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out year))
                                    year = 12;
                                CalibrationIntervalDateType calTypeDate = CalibrationIntervalDateType.Months;
                                if (ht[SELVENO2000Property.heyanjiangefu1].ToString().Contains("日"))
                                {
                                    calTypeDate = CalibrationIntervalDateType.Days;
                                }
                                else if (ht[SELVENO2000Property.heyanjiangefu1].ToString().Contains("年"))
                                {
                                    calTypeDate = CalibrationIntervalDateType.Year;
                                }

                                IApp app = Application.Current as IApp;
                                ptbLabDevice1 = new LabDevice()
                                {
                                    IsDelete = false,
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A",
                                    CalIntervalDateTypeObject = calTypeDate,
                                    CalIntervalValue = year,
                                    Manufacturer = ht[SELVENO2000Property.hezhizaoshang1],
                                    CreateDate = DateTime.Now,
                                    UpdateDate = DateTime.Now,
                                    DeviceName = ht[SELVENO2000Property.heyanqi1],
                                    IsCycleCal = true,
                                    DeviceNo = ht[SELVENO2000Property.heyanbaojianqi1],
                                    Model = ht[SELVENO2000Property.hexinghao1],
                                    TechnicalSpecification = "",
                                    NewCategoryID = "1",
                                    Remark = "",
                                    Operator = app.LoginUser
                                };
                                ptbLabDevice1.CertNo = ht[SELVENO2000Property.hezhengshu1];
                                ptbLabDevice1.ManufactureDate = DateTime.Parse(ht[SELVENO2000Property.hedate6]);
                                ptbLabDevice1.CalDate = DateTime.Parse(ht[SELVENO2000Property.hedate7]);
                                ptbLabDevice1.TraceabilityInstitution = ht[SELVENO2000Property.hedate8];
                                ptbLabDevice1.STDTraceabilityInstitution = ht[SELVENO2000Property.heyanjiao1];
                                ptbLabDevice1.STDTraceabilityStandard = ht[SELVENO2000Property.hejiaojizun1];
                                ptbLabDevice1.SocialPubSTDCertNo = ht[SELVENO2000Property.heyanzhengh1];

                                ptbLabDevice1.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", ht[SELVENO2000Property.hezhihefanwei3], ht[SELVENO2000Property.hezhihefanwei4], ht[SELVENO2000Property.hepicijfdw1]));
                                ptbLabDevice1.TechnicalIndicatorManager.SetTextTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", ht[SELVENO2000Property.hejaccess1]);
                                ptbLabDevice1.TechnicalSpecification = ptbLabDevice1.TechnicalIndicatorManager.BuildXml();
                                // The due date comes from hedate2, and as above a parse failure
                                // drops this device through the catch.
                                ptbLabDevice1.DueDate = DateTime.Parse(ht[SELVENO2000Property.hedate2]);

                                //实验设备保存
                                LabDeviceDAO.Save(ptbLabDevice1);
                            }
                        }
                        catch
                        {
                            ptbLabDevice1 = null;
                        }

                        if (ptbLabDevice1 != null)
                        {
                            // When the first device was dropped, the list is created here so the
                            // second device can still be attached.
                            if (info.CalibrationDeviceList == null)
                                info.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            info.CalibrationDeviceList.Add(ptbLabDevice1);
                        }
                    }
                    #endregion

                    // Names containing "一般普通压力表" (ordinary pressure gauge) go to
                    // ImportCommonDialTask and all others to ImportElectConncetionDialTask; both
                    // receive the wrapper and the prepared record.
                    if (ht[SELVENO2000Property.mingcheng].ToString().Contains("一般普通压力表"))
                    {
                        ImportCommonDialTask(ht, record);
                    }
                    else
                    {
                        ImportElectConncetionDialTask(ht, record);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 仅允许反序列化哈希表及基本数据类型
        /// </summary>
        private sealed class HashtableSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the assembly-qualified name and accepts it only when the type is in the
            /// core library assembly (that of object) and passes IsAllowedType. Otherwise it throws
            /// a SerializationException carrying the type name, and the deserialization of that
            /// file fails.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName), false);
                if (type != null && type.Assembly == typeof(object).Assembly && IsAllowedType(type))
                {
                    return type;
                }
                throw new SerializationException(typeName);
            }

            private static bool IsAllowedType(Type type)
            {
                // Array types are reduced to their element type, so string[] and string[][] are
                // checked as string.
                while (type.IsArray)
                {
                    type = type.GetElementType();
                }
                // Allows Hashtable, object, string, DateTime, decimal and the primitive types.
                // UnitySerializationHolder is matched by full name because that type is not
                // public.
                return type == typeof(Hashtable)
                    || type == typeof(object)
                    || type == typeof(string)
                    || type == typeof(DateTime)
                    || type == typeof(decimal)
                    || type.IsPrimitive
                    || type.FullName == "System.UnitySerializationHolder";
            }
        }
    }
}
