/*
 * Imports calibration records from another calibration application installed on the same machine
 * into this system. The import command finds the source application's install folder in the
 * registry, checks that its data file exists, shows a settings dialog, and then runs ReadTask on a
 * background STA thread. ReadTask loads saved options from an INI file and runs an external
 * converter with those options, waiting for it to finish. It then reads the converter's output:
 * one folder per gauge type under a temp directory in local application data, each file holding
 * one serialized Hashtable row. From each row it builds a CalibrationRecord, reusing or creating
 * the lab and standard-device entries it needs. The per-type folders are cleared before and after
 * every run, and ImportRecordNos collects the record numbers shown in the closing summary.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Win32;
using Cal2.Wpf.ModuleBase;

using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Cal2.DomainModel.Calibration;
using Cal2.Util;
using Localization = Cal2.Wpf.ModuleBase.Localization;
using Configuration = Cal2.Wpf.ModuleBase.Configuration;
using EmbedTools = Cal2.Wpf.ModuleBase.EmbedTools;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// 首页
    /// </summary>
    [ExportViewModel("Cal2_EmbedToolViewModel_SELVENO700SDataMigration")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SWHomePageViewModel : EmbedTools.EmbedToolViewModel
    {
        /// <summary>
        /// 界面控制器
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 默认退出命令
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// 开始导入命令
        /// </summary>
        public IDelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// 视图名称
        /// </summary>
        public override string View
        {
            get
            {
                // Fully qualified name of the paired view class; it is a plain string, so moving
                // or renaming the view needs a matching change here, because the compiler cannot
                // check it.
                return "Cal2.Wpf.Modules.DataProgramBase.Views.SoftWareTaskImportAssistant.SWHomePageView";
            }
        }

        /// <summary>
        /// 软件图片
        /// </summary>
        private string _SoftwarePicture;

        /// <summary>
        /// 软件图片
        /// </summary>
        public string SoftwarePicture
        {
            get { return _SoftwarePicture; }
            set
            {
                // SetPropertyValue takes the property name as a string; it must match the property
                // name exactly or bound controls will not refresh.
                SetPropertyValue("SoftwarePicture", ref this._SoftwarePicture, value);
            }
        }

        /// <summary>
        /// 是否正在读取原系统记录
        /// </summary>
        private bool _IsReadTask = false;

        /// <summary>
        /// 是否正在读取原系统记录
        /// </summary>
        public bool IsReadTask
        {
            get { return _IsReadTask; }
            set
            {
                // Set to true on the UI thread just before the worker starts, and set back to
                // false on the worker thread once ReadTask returns.
                SetPropertyValue("IsReadTask", ref this._IsReadTask, value);
            }
        }

        /// <summary>
        /// 记录编号前缀
        /// </summary>
        private string _RecordNoPrefix;

        /// <summary>
        /// 记录编号前缀
        /// </summary>
        public string RecordNoPrefix
        {
            get { return _RecordNoPrefix; }
            set
            {
                SetPropertyValue("RecordNoPrefix", ref this._RecordNoPrefix, value);
            }
        }

        /// <summary>
        /// 是否导入一般压力表
        /// </summary>
        private bool _IsSelectedCommonDial;

        /// <summary>
        /// 是否导入一般压力表
        /// </summary>
        public bool IsSelectedCommonDial
        {
            get { return _IsSelectedCommonDial; }
            set
            {
                // Each of the five type flags is passed to the converter in a fixed position, and
                // each one gates one reader in ReadTask.
                SetPropertyValue("IsSelectedCommonDial", ref this._IsSelectedCommonDial, value);
            }
        }

        /// <summary>
        /// 是否导入精密压力表
        /// </summary>
        private bool _IsSelectedPrecisionDial;

        /// <summary>
        /// 是否导入精密压力表
        /// </summary>
        public bool IsSelectedPrecisionDial
        {
            get { return _IsSelectedPrecisionDial; }
            set
            {
                SetPropertyValue("IsSelectedPrecisionDial", ref this._IsSelectedPrecisionDial, value);
            }
        }

        /// <summary>
        /// 是否导入数字压力表
        /// </summary>
        private bool _IsSelectedDigital;

        /// <summary>
        /// 是否导入数字压力表
        /// </summary>
        public bool IsSelectedDigital
        {
            get { return _IsSelectedDigital; }
            set
            {
                SetPropertyValue("IsSelectedDigital", ref this._IsSelectedDigital, value);
            }
        }

        /// <summary>
        /// 是否导入压力变送器
        /// </summary>
        private bool _IsSelectedTransmitter;

        /// <summary>
        /// 是否导入压力变送器
        /// </summary>
        public bool IsSelectedTransmitter
        {
            get { return _IsSelectedTransmitter; }
            set
            {
                SetPropertyValue("IsSelectedTransmitter", ref this._IsSelectedTransmitter, value);
            }
        }

        /// <summary>
        /// 是否导入压力开关
        /// </summary>
        private bool _IsSelectedSwitch;

        /// <summary>
        /// 是否导入压力开关
        /// </summary>
        public bool IsSelectedSwitch
        {
            get { return _IsSelectedSwitch; }
            set
            {
                SetPropertyValue("IsSelectedSwitch", ref this._IsSelectedSwitch, value);
            }
        }

        /// <summary>
        /// 是否仅导入已执行完的记录
        /// </summary>
        private bool _IsOnlyExecutedTask;

        /// <summary>
        /// 是否仅导入已执行完的记录
        /// </summary>
        public bool IsOnlyExecutedTask
        {
            get { return _IsOnlyExecutedTask; }
            set
            {
                // Defaults to true in the constructor and is passed to the converter as the
                // seventh value.
                SetPropertyValue("IsOnlyExecutedTask", ref this._IsOnlyExecutedTask, value);
            }
        }

        /// <summary>
        /// 是否启用检测日期
        /// </summary>
        private bool _IsEnableDatePicker;

        /// <summary>
        /// 是否启用检测日期
        /// </summary>
        public bool IsEnableDatePicker
        {
            get { return _IsEnableDatePicker; }
            set
            {
                // Passed to the converter just before the two dates, so the converter gets the
                // date range together with whether the range is enabled.
                SetPropertyValue("IsEnableDatePicker", ref this._IsEnableDatePicker, value);
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime _BeginDate;

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set
            {
                // Sent to the converter through ToShortDateString, which drops the time of day and
                // formats the date in the current culture.
                SetPropertyValue("BeginDate", ref this._BeginDate, value);
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime _EndDate;

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                SetPropertyValue("EndDate", ref this._EndDate, value);
            }
        }

        /// <summary>
        /// 支持检定的被检类型列表
        /// </summary>
        private ObservableCollection<UUTType> uutTypeList = new ObservableCollection<UUTType>();

        /// <summary>
        /// 成功导入的RecordNo集合
        /// </summary>
        private string ImportRecordNos = string.Empty;

        /// <summary>
        /// 数据保存目录
        /// </summary>
        private string DataDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Fabrikam\\ACalClient\\ImportSELVENO700STempFile";

        public SWHomePageViewModel()
            :base()
        {
            // Builds a pack URI to an image resource named after the company name property, so a
            // matching .jpg must exist under skin/Loading in that assembly.
            SoftwarePicture = string.Format("pack://application:,,,/ACal;component/skin/Loading/{0}.jpg", ACalProductInfo.Company); 
            
            // These defaults only hold until ReadTask runs; if the options INI file exists,
            // ReadTask overwrites them from it.
            this.IsReadTask = false;     
            this.IsOnlyExecutedTask = true;
            this.IsEnableDatePicker = true;

            // The default date window runs from one month before the moment the view model is
            // created up to that same moment.
            this.BeginDate = DateTime.Now.AddMonths(-1);           
            this.EndDate = DateTime.Now;

            // Exit receives the CancelEventArgs that the command passes in as its parameter.
            this.ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            // The import button runs SelecteGauge, which is the only way into ReadTask in this
            // class.
            this.ImportCommand = new DelegateCommand(SelecteGauge);          
        }

        #region Methods

        #region SelecteGauge 选择原系统记录数据文件

        /// <summary>
        /// 选择原系统记录数据文件
        /// </summary>
        public void SelecteGauge()
        {
            try
            {
                // HKLM\SOFTWARE keys written by 32-bit programs are redirected under Wow6432Node
                // on 64-bit Windows, so each bitness needs its own key path.
                string SoftWareKey = @"SOFTWARE\Wow6432Node\SELVENO\SELVENO2000S2";
                string SoftWareKey32 = @"SOFTWARE\SELVENO\SELVENO2000S2";
                string key = string.Empty;
                string dataPath = string.Empty;
                // The choice depends on the operating system's bitness, not on whether this
                // process runs as 32-bit or 64-bit.
                if (Environment.Is64BitOperatingSystem)
                {
                    key = SoftWareKey;
                }
                else
                {
                    key = SoftWareKey32;
                }

                string folder = string.Empty;
                // Opened read-only (the false argument); the using block closes the key once
                // AppPath has been read.
                using (RegistryKey keyResult = Registry.LocalMachine.OpenSubKey(key, false))
                {
                    if (keyResult == null)
                    {
                        // A missing key means the source application is not installed; the busy
                        // flag is reset and the method stops before any dialog or thread starts.
                        IsReadTask = false;
                        ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            string.Format("{0}\r\n{1}",Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTEXIXTCST700S"),
                           Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CHECKINSTALLER")));
                        return;
                    }
                    // AppPath holds the source application's install folder; the data file is
                    // looked for under it.
                    folder = keyResult.GetValue("AppPath").ToString();                    
                }

                if (!string.IsNullOrEmpty(folder))
                {
                    // For example, a folder of D:\App gives D:\App\data\Work.wkg.
                    dataPath = Path.Combine(folder, @"data\Work.wkg");
                }

                //数据库文件是否存在
                if (string.IsNullOrEmpty(dataPath) || File.Exists(dataPath) == false)
                {
                    // Because dataPath stays empty when AppPath is empty, this one check covers
                    // both an empty install path and a missing data file.
                    IsReadTask = false;
                    ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTEXIXTDATABASE"));
                    return;
                }

                // A new settings view model is created for each import. ShowView returns the
                // dialog result, and only a true result continues.
                SWSettingViewModel swSettingView = new SWSettingViewModel();
                bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.SoftWareTaskImportAssistant.SWSettingView", swSettingView);


                if (result.Value)
                {
                    // Set before the worker starts so the UI shows the busy state at once.
                    IsReadTask = true;

                    // The converter run and record reading happen off the UI thread so the window
                    // stays responsive; the lambda captures dataPath from this call.
                    Thread readTask = new Thread(() =>
                    {
                        Thread.Sleep(100);
                        this.ReadTask(dataPath);
                        // ReadTask catches exceptions from its import steps itself, so the busy
                        // flag is normally cleared when the import ends.
                        IsReadTask = false;
                    });
                    // A background thread does not keep the process alive if the application
                    // closes during an import.
                    readTask.IsBackground = true;
                    // The apartment state must be set before Start; ReadTask shows message boxes
                    // from this thread.
                    readTask.SetApartmentState(ApartmentState.STA);
                    readTask.Start();
                }
                
            }
            catch (Exception e)
            {
                // Handles errors from the registry, the file check, the dialog and the thread
                // start; exceptions raised inside the worker occur on the other thread and never
                // reach this catch.
                ExceptionHelper.HandleException(e);
            }
        }
        #endregion

        #region ReadTask 读取原系统记录
        /// <summary>
        /// 读取原系统记录
        /// </summary>
        public void ReadTask(string dataPath)
        {
            // The outer try/finally clears the converter output folders when ReadTask ends,
            // including when the inner catch has handled an error.
            try
            {
                try
                {
                    try
                    {
                        //每次启动导入功能前先清空对应数据缓存文件
                        DeleteDataFile();
                        // When the options file exists, its Config section replaces the current
                        // property values; without the file, the constructor defaults or the
                        // values from an earlier run are used.
                        if (File.Exists(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile))
                        {
                            // Boolean.Parse throws on a missing or non-boolean value, and the
                            // empty catch then skips every later assignment. For example, if
                            // IsSelectedDigital cannot be read, the transmitter, switch,
                            // executed-only and date-flag options, both dates and the prefix keep
                            // their previous values.
                            IsSelectedCommonDial = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedCommonDial"));
                            IsSelectedPrecisionDial = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedPrecisionDial"));
                            IsSelectedDigital = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedDigital"));
                            IsSelectedTransmitter = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedTransmitter"));
                            IsSelectedSwitch = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsSelectedSwitch"));
                            IsOnlyExecutedTask = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsOnlyExecutedTask"));
                            IsEnableDatePicker = Boolean.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "IsEnableDatePicker"));
                            // DateTime.Parse reads the stored text in the current culture.
                            BeginDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "BeginDate"));
                            EndDate = DateTime.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "EndDate"));
                            RecordNoPrefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportSoftWareTaskAssistFile, "Config", "RecordNoPrefix");
                        }
                    }
                    catch
                    {
                    }

                    // The values are positional: data path, five type flags, executed-only flag,
                    // date flag, begin date, end date. Reordering or inserting a value shifts what
                    // each position carries.
                    string[] args = { dataPath,
                                IsSelectedCommonDial.ToString(),
                                IsSelectedPrecisionDial.ToString(),
                                IsSelectedDigital.ToString(),
                                IsSelectedTransmitter.ToString(),
                                IsSelectedSwitch.ToString(),
                                IsOnlyExecutedTask.ToString(),
                                IsEnableDatePicker.ToString(),
                                BeginDate.ToShortDateString(),
                                EndDate.ToShortDateString()};
                    // bool.ToString gives "True" or "False", so the joined text looks like
                    // path┋True┋False┋… The surrounding quotes make the whole string one
                    // command-line argument even when the path contains spaces.
                    string arguments = string.Join("┋", args);
                    arguments = "\"" + arguments + "\"";
                    System.Diagnostics.Process SELVENO700SDataMigrationProcess = new System.Diagnostics.Process();
                    // The converter executable is found under the embedded tools folder, in
                    // SELVENO700SDataMigration\Program.
                    SELVENO700SDataMigrationProcess.StartInfo = new System.Diagnostics.ProcessStartInfo(Cal2FileSystem.Instance.EmbedToolsPath + "\\SELVENO700SDataMigration\\Program\\SELVENO700SDataMigration.exe", arguments);
                    SELVENO700SDataMigrationProcess.Start();//启动程序   
                    // Blocks this worker thread until the converter exits, so its output files are
                    // in place before the readers below look for them.
                    SELVENO700SDataMigrationProcess.WaitForExit();

                    //压力类被检类型
                    UUTClassification pressureUUTClass = Configuration.UUTTypeHelper.GetUUTClassification(100);
                    // Walks the UUT types of classification 100 from last to first and keeps those
                    // with SupportCalibration set, so uutTypeList ends up in reverse source order.
                    for (int i = pressureUUTClass.UUTTypeList.Count - 1; i >= 0; i--)
                    {
                        if (pressureUUTClass.UUTTypeList[i].SupportCalibration)
                        {   
                            // A C# for loop shares one i across all iterations, so each iteration
                            // copies it; the dispatched lambda then reads a fixed index even if it
                            // runs after the loop has moved on.
                            int index = i;
                            // The Add goes through the dispatcher because this code runs on the
                            // worker thread and uutTypeList is an ObservableCollection.
                            base.DispatcherInvoke(() =>
                            {         
                                uutTypeList.Add(pressureUUTClass.UUTTypeList[index]);
                            });
                        }
                    }

                    // The readers run in a fixed order, each only when its flag is set, and each
                    // reads its own output subfolder.
                    if (IsSelectedCommonDial == true)
                    {
                        ReadCommonDialTask();
                    }
                    if (IsSelectedPrecisionDial == true)
                    {
                        ReadPrecisionDialTask();
                    }
                    if (IsSelectedDigital == true)
                    {
                        ReadDigitalTask();
                    }
                    if (IsSelectedTransmitter == true)
                    {
                        ReadTransmitterTask();
                    }
                    if (IsSelectedSwitch == true)
                    {
                        ReadSwitchTask();
                    }

                    // Shows the collected record numbers once, then clears them so the next run
                    // starts with an empty summary.
                    if (!string.IsNullOrEmpty(ImportRecordNos))
                    {
                        ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            string.Format("{0}\r\n{1}", Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTSUCCEEDRECORDNUMBERS"), ImportRecordNos));
                        ImportRecordNos = string.Empty;
                    }
                    
                }
                catch (Exception e)
                {
                    // Reports the error on this worker thread; the finally block still clears the
                    // output folders afterwards.
                    ExceptionHelper.HandleException(e);
                }
            }
            finally
            {
                //每次导入功能运行结束后,不按正常模式退出,需要清空对应数据缓存文件
                DeleteDataFile();
            } 
        }
        #endregion

        #region ReadDataBaseFile 读取转换文件数据
        /// <summary>
        /// 读取转换文件数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<Hashtable> ReadDataBaseFile(string tableName)
        {
            // Each file in the table's folder is taken to hold one serialized Hashtable, and rows
            // come back in Directory.GetFiles order. The method returns null when the folder is
            // missing or empty, or when any single file fails, so one bad file drops the whole
            // table. Callers check for null before reading rows.
            try
            {
                List<Hashtable> datas = new List<Hashtable>();
                // tableName is used as a subfolder name under DataDirectoryPath, matching the
                // folder names that DeleteDataFile removes.
                string directoryPath = DataDirectoryPath + "\\" + tableName;
                if (!Directory.Exists(directoryPath))
                    return null;
                string[] files = Directory.GetFiles(directoryPath);
                if (files != null && files.Length > 0)
                {
                    foreach (string item in files)
                    {
                        using (FileStream fs = new FileStream(item, FileMode.Open))
                        {
                            //实例化一个BinaryFormatter，并反序列化
                            BinaryFormatter deformatter = new BinaryFormatter();
                            // The binder limits which types the stream may name; a type it rejects
                            // throws SerializationException, which the catch below turns into a
                            // null result for the whole table.
                            deformatter.Binder = new HashtableDataBinder();
                            // The root object must be a Hashtable; any other root type throws
                            // InvalidCastException, with the same null result.
                            Hashtable fileTable = (Hashtable)deformatter.Deserialize(fs);
                            datas.Add(fileTable);
                            fs.Close();
                        }
                    }
                    return datas;
                }
                return null;
            }
            catch (Exception e)
            {
                // Any I/O, binder or cast error ends up here and returns null without reporting
                // it.
                return null;
            }
        }

        /// <summary>
        /// 仅允许反序列化基础数据类型
        /// </summary>
        private sealed class HashtableDataBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type from the assembly and type names in the stream, with throwOnError
            /// false, so an unknown type gives null and is rejected. To pass, a type must come from
            /// the core library assembly, be in the System or System.Collections namespace, and not
            /// be a delegate or DelegateSerializationHolder. For example, System.String and
            /// System.Collections.Hashtable pass, but List`1 fails because its namespace is
            /// System.Collections.Generic.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null
                    && type.Assembly == typeof(object).Assembly
                    && (type.Namespace == "System" || type.Namespace == "System.Collections")
                    && !typeof(Delegate).IsAssignableFrom(type)
                    && type.FullName != "System.DelegateSerializationHolder")
                {
                    return type;
                }
                // Throwing here stops the current Deserialize call.
                throw new SerializationException("Type not allowed: " + typeName);
            }
        }
        #endregion

        #region DeleteDataFile 删除转换数据文件
        /// <summary>
        /// 删除转换数据文件
        /// </summary>
        public void DeleteDataFile()
        {
            // Removes each of the five per-type output folders and their contents if they exist,
            // leaving DataDirectoryPath itself in place. ReadTask calls this before and after each
            // run so files from one conversion are never read in another.
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoPTB"))
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoPTB", true);
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoJMB"))
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoJMB", true);
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoYLJ"))
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoYLJ", true);
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoYLB"))
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoYLB", true);
            if (Directory.Exists(DataDirectoryPath + "\\" + "selvenoYLK"))
                Directory.Delete(DataDirectoryPath + "\\" + "selvenoYLK", true);
        }
        #endregion

        #region ReadCommonDialTask 读取普通压力表记录
        /// <summary>
        /// 读取普通压力表记录
        /// </summary>
        public void ReadCommonDialTask()
        {
            // The new list is replaced right away by the read result; a null or empty result means
            // this type imports nothing.
            List<Hashtable> datas = new List<Hashtable>();
            datas = ReadDataBaseFile("selvenoPTB");
            if (datas != null && datas.Count > 0)
            {
                foreach (Hashtable data in datas)
                {
                    // The wrapper gives access to row columns by number; the trailing comments
                    // name the fields each number holds.
                    SELVENO2000HashTable selvenoData = new SELVENO2000HashTable(data);
                    CalibrationRecord record = new CalibrationRecord();
                    record.DataSource = CalRecordDataSource.SELVENO700SDataMigration;
                    record.CalibrationInfo = new CalibrationInfo();
                    //CalibrationInfo
                    DateTime calibrationDate;
                    // A row whose calibration date cannot be parsed is skipped completely: no
                    // record, lab or device is created for it.
                    if (!DateTime.TryParse(selvenoData[46].ToString(), out calibrationDate))
                        continue;
                    record.CalibrationInfo.CalibrationDate = calibrationDate; //检定日期
                    record.CalibrationInfo.Temperature = selvenoData[204]; //温度
                    record.CalibrationInfo.Humidity = selvenoData[203]; //湿度
                    //大气压需要转换单位
                    if (selvenoData[66].ToString().Contains("标准大气压"))
                        record.CalibrationInfo.Atmosphere = (double.Parse(selvenoData[205]) * 101).ToString(); //大气压
                    else
                        record.CalibrationInfo.Atmosphere = selvenoData[205]; //大气压
                    // When column 66 contains the marker text, column 205 is parsed and multiplied
                    // by 101 (for example "1.02" becomes "103.02"); otherwise it is copied
                    // unchanged. Either way the unit comes from the global setting.
                    record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                    record.CalibrationInfo.Verifier = selvenoData[43]; //检定员
                    record.CalibrationInfo.Auditor = selvenoData[44]; //核验员
                    DateTime verificationDate;
                    // Optional dates use TryParse, so unparsable text leaves the property unset
                    // instead of skipping the row.
                    if (DateTime.TryParse(selvenoData[208], out verificationDate))
                        record.CalibrationInfo.VerificationDate = verificationDate;//核验日期
                    record.CalibrationInfo.WordsOfCertificate = selvenoData[201]; //证书原文
                    DateTime installDate;
                    if (DateTime.TryParse(selvenoData[149], out installDate))
                        record.CalibrationInfo.InstallDate = installDate;//安装日期
                    record.CalibrationInfo.InstallPerson = selvenoData[147]; //安装员                    
                    //LabInfo
                    CalibrationLabInfo labInfo = null;
                    // The lab is looked up by the name in column 5. A matching lab is reused
                    // unchanged; otherwise a new non-default lab is built from the row and stored.
                    // Any exception here leaves the record with no lab and is not reported.
                    try
                    {
                        labInfo = LaboratoryDAO.GetLabInfoByName(selvenoData[5]); //检定装置名
                        if (labInfo == null)
                        {
                            labInfo = new CalibrationLabInfo();
                            labInfo.Name = selvenoData[5]; //检定装置名
                            labInfo.Address = selvenoData[258]; //地址
                            labInfo.CalPlace = selvenoData[259]; //检定地点
                            labInfo.Telephone = selvenoData[49]; //联系电话
                            labInfo.Contacts = selvenoData[50]; //联系人
                            labInfo.Fax = selvenoData[250]; //传真
                            labInfo.Email = selvenoData[252]; //电子邮件                   
                            labInfo.Website = selvenoData[253]; //工作网址
                            labInfo.ISOCertNo = selvenoData[255]; //ISO证书号
                            labInfo.IsDefault = false;
                            LaboratoryDAO.Update(labInfo);
                        }
                        record.CalibrationInfo.LabInfo = labInfo;
                    }
                    catch
                    {
                    }
                    //装置                
                    LabDevice device = null;
                    // A device that already has this number is reused as it is, and none of the
                    // row's device fields are written to it.
                    device = LabDeviceDAO.GetLabDeviceByDeviceNo(selvenoData[59]); //器具编号
                    try
                    {
                        if (device == null)
                        {      
                            // Interval text such as "12月" or "1年" has its unit characters blanked
                            // out before parsing, so "1年" gives 1 with type Year. Text that does
                            // not parse falls back to 12.
                            int calValue = 12;
                            if (!int.TryParse(selvenoData[307].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out calValue))
                                calValue = 12;
                            CalibrationIntervalDateType calType = CalibrationIntervalDateType.Months;
                            // The "日" check runs first, so text with both characters gives Days.
                            // Text with neither stays Months, so "6" gives 6 months.
                            if (selvenoData[307].ToString().Contains("日"))
                                calType = CalibrationIntervalDateType.Days;
                            else if (selvenoData[307].ToString().Contains("年"))
                                calType = CalibrationIntervalDateType.Year;
                            IApp app = Application.Current as IApp;
                            device = new LabDevice()
                            {
                                IsDelete = false,
                                SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A", //压力表的子类型
                                CalIntervalDateTypeObject = calType,
                                CalIntervalValue = calValue,
                                Manufacturer = selvenoData[300], //制造厂名称
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                DeviceName = selvenoData[54],//器具名
                                IsCycleCal = true,
                                DeviceNo = selvenoData[59], //器具编号
                                Model = selvenoData[55], //型号
                                TechnicalSpecification = "",
                                NewCategoryID = "1", //计量标准器具(可选状态下默认为计量标准器具)                          
                                Remark = "",
                                Operator = app.LoginUser
                            };
                            device.CertNo = selvenoData[58]; //证书编号
                            device.ManufactureDate = DateTime.Parse(selvenoData[301]); //出厂日期
                            device.CalDate = DateTime.Parse(selvenoData[308]); //检定日期
                            device.TraceabilityInstitution = selvenoData[312]; //社会公用计量标准证书主持机构
                            device.STDTraceabilityInstitution = selvenoData[313]; //计量标准器具封后的溯源机构可用:校准
                            device.STDTraceabilityStandard = selvenoData[314]; //计量标准器具封后的溯源标准
                            device.SocialPubSTDCertNo = selvenoData[310]; //所依据社会公用计量标准证书号码
                            // The range text is built as (min~max)unit; for example, 0, 1.6 and
                            // MPa give "(0~1.6)MPa".
                            device.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", selvenoData[303], selvenoData[304], selvenoData[305])); //测量范围
                            device.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", selvenoData[315]); //准确度等级
                            device.DueDate = DateTime.Parse(selvenoData[309]); //有效期至
                            // If any field before the save throws, the catch reports the error and
                            // drops the unsaved device, so it is not attached to the record below.
                            LabDeviceDAO.Save(device);
                        }

                    }
                    catch (Exception e)
                    {
                        ExceptionHelper.HandleException(e);
                        device = null;
                    }
                    // The device list is created only when a device was found or saved; otherwise
                    // it stays null for now.
                    if (device != null)
                    {
                        record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                        record.CalibrationInfo.CalibrationDeviceList.Add(device);
                    }
                    // A second standard device is added only when its name column, 330, is not
                    // empty; it follows the same lookup-or-create steps using columns 330 to 352.
                    if (!string.IsNullOrEmpty(selvenoData[330]))
                    {
                        LabDevice device1 = LabDeviceDAO.GetLabDeviceByDeviceNo(selvenoData[335]);
                        try
                        {
                            if (device1 == null)
                            {
                                int calValue = 12;
                                // The interval text is parsed the same way as for the first
                                // device: unit characters are blanked out, and 12 is used when
                                // parsing fails.
                                if (!int.TryParse(selvenoData[344].ToString().Replace('年', ' ').Replace('月', ' ').Replace('日', ' ').Trim(), out calValue))
                                    calValue = 12;
                                CalibrationIntervalDateType calType = CalibrationIntervalDateType.Months;
                                if (selvenoData[344].ToString().Contains("日"))
                                    calType = CalibrationIntervalDateType.Days;
                                else if (selvenoData[344].ToString().Contains("年"))
                                    calType = CalibrationIntervalDateType.Year;
                                IApp app = Application.Current as IApp;
                                device1 = new LabDevice()
                                {
                                    IsDelete = false,
                                    SystemDeviceID = "2049A7ECD98D4E3D9705EAF3109CCA6A", //压力表的子类型
                                    CalIntervalDateTypeObject = calType,
                                    CalIntervalValue = calValue,
                                    Manufacturer = selvenoData[337], //制造厂名称
                                    CreateDate = DateTime.Now,
                                    UpdateDate = DateTime.Now,
                                    DeviceName = selvenoData[330],//器具名
                                    IsCycleCal = true,
                                    DeviceNo = selvenoData[335], //器具编号
                                    Model = selvenoData[331], //型号
                                    TechnicalSpecification = "",
                                    NewCategoryID = "1", //计量标准器具(可选状态下默认为计量标准器具)
                                    Remark = "",
                                    Operator = app.LoginUser
                                };
                                device1.CertNo = selvenoData[334]; //证书编号
                                device1.ManufactureDate = DateTime.Parse(selvenoData[338]); //出厂日期
                                device1.CalDate = DateTime.Parse(selvenoData[345]); //检定日期
                                device1.TraceabilityInstitution = selvenoData[349]; //社会公用计量标准证书主持机构
                                device1.STDTraceabilityInstitution = selvenoData[350]; //计量标准器具封后的溯源机构可用:校准
                                device1.STDTraceabilityStandard = selvenoData[351]; //计量标准器具封后的溯源标准
                                device1.SocialPubSTDCertNo = selvenoData[347]; //所依据社会公用计量标准证书号码
                                device1.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE", string.Format("({0}~{1}){2}", selvenoData[340], selvenoData[341], selvenoData[342])); //测量范围
                                device1.SetTechnicalSpecification("IPressureGauge", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", selvenoData[352]); //准确度等级
                                device1.DueDate = DateTime.Parse(selvenoData[346]); //有效期至
                                LabDeviceDAO.Save(device1);
                            }

                        }
                        catch (Exception e)
                        {
                            ExceptionHelper.HandleException(e);
                            device1 = null;
                        }
                        if (device1 != null)
                        {
                            // The list can still be null here if the first device was dropped, so
                            // it is created on demand. The primary device, when present, stays
                            // first.
                            if (record.CalibrationInfo.CalibrationDeviceList == null)
                                record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                            record.CalibrationInfo.CalibrationDeviceList.Add(device1);
                        }
                    }
                    // Column 36 chooses the import path: text containing the marker goes to
                    // ImportCommonDialTask and all other rows to ImportElectConncetionDialTask.
                    // Both receive the record with its calibration info, lab and devices already
                    // filled in.
                    if (selvenoData[36].ToString().Contains("一般普通压力表"))
                        ImportCommonDialTask(selvenoData, record);
                    else
                        ImportElectConncetionDialTask(selvenoData, record);


                }
            }
        }
        #endregion

        #endregion
    }
}
