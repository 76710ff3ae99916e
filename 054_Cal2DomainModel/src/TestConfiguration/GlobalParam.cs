/*
 * Holds the application's global settings in one shared, lazily created view model that is reached
 * through Instance. Most settings are fields behind properties whose setters go through the base
 * class's SetPropertyValue. A few setters assign their fields directly, and many settings are
 * plain auto-properties. Values taken from INI files are parsed on first access and cached in
 * null-checked or nullable fields, so only IsShowCalFee and ACalVersion see later edits to those
 * files. Host name, IP and MAC are cached the same way and copied once into a shared SystemLog
 * template. The print-settings Lazy factories must be assigned before their properties are first
 * read, and the six numbering settings are created on demand.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.IntelligentRecognizer;
using Cal2.DomainModel.SecurityControl;
using Cal2.LabelComponent.PrintSettings;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using Selbera.Domain.Thermology;
using System.ComponentModel.Composition;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// Every setting is an instance member of one object. Several getters (NumberSettingList,
    /// IsPermitChangeAuditor, GetMajorNumberTitle, the SystemLogInfo factory) read through Instance
    /// rather than this, so on any other instance they still return the singleton's data.
    /// </summary>
    public class GlobalParam : Cal2.Windows.Mvvm.SimpleViewModel
    {
        #region Instance
        /// <summary>
        /// Holds the one shared object; it stays null until Instance is first read.
        /// </summary>
        private static GlobalParam _Instance;
        /// <summary>
        /// Created on first access with the parameterless constructor, so every setting starts from
        /// its field initializer, or from the type default, until loading code assigns it.
        /// </summary>
        public static GlobalParam Instance
        {
            get
            {
                // Lazy creation: the first caller builds the object and later callers get the same
                // reference back.
                if (_Instance == null) { _Instance = new GlobalParam(); }
                return _Instance;
            }
        }
        #endregion Instance

        #region 获取客户端软件版本
        /// <summary>
        /// Parsed client version, cached after the first read of ClientVersion; null means it has
        /// not been read yet.
        /// </summary>
        private System.Version clientVersion;

        /// <summary>
        /// Reads the ClientVersion key under the Version section of the client INI file once and
        /// caches the parsed value for the rest of the process, so later edits to the file are not
        /// picked up here. ACalVersion returns the raw string instead.
        /// </summary>
        public System.Version ClientVersion
        {
            get
            {
                // Only the first read goes to the file, because a successful parse and the
                // fallback both leave the field non-null.
                if (clientVersion == null)
                {
                    string versionStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
                    // TryParse writes null to the field on failure, so the fallback below must run
                    // to keep the cache non-null. For example "9.9.3300" parses to 9.9.3300, while
                    // an empty value or "abc" falls through to 1.0.
                    if (!Version.TryParse(versionStr, out clientVersion))
                    {
                        // A missing or unparsable entry becomes 1.0. Compared with the standalone
                        // minimum, that makes SupportStandaloneVersion false.
                        clientVersion = new Version(1, 0);
                    }
                }
                return clientVersion;
            }
        }

        /// <summary>
        /// Threshold that ClientVersion must reach for standalone mode. It is read from the same
        /// INI section as ClientVersion and cached the same way.
        /// </summary>
        public Version StandaloneMinimumRequiredVersion
        {
            get
            {
                // A successful parse and the default both leave the field set, so the file is read
                // at most once.
                if (standaloneMinimumRequiredVersion == null)
                {
                    string versionStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "StandaloneMinimumRequiredVersion");
                    // On a failed parse TryParse sets the field to null, so the assignment below
                    // is required before returning.
                    if (!Version.TryParse(versionStr, out standaloneMinimumRequiredVersion))
                    {
                        // 当配置文件没有指定版本号时，默认为9.9.3200
                        standaloneMinimumRequiredVersion = new Version(9, 9, 3200);
                    }
                }
                // Never null here: either the parsed value or the fallback built in the branch
                // above.
                return standaloneMinimumRequiredVersion;
            }
        }

        /// <summary>
        /// Cache for StandaloneMinimumRequiredVersion; it is null until the first read.
        /// </summary>
        private Version standaloneMinimumRequiredVersion;

        /// <summary>
        /// Compares with System.Version ordering, where an unspecified build number ranks below any
        /// defined one. For example a client of 9.9.3300 passes against 9.9.3200, but "9.9" alone
        /// does not, because 9.9 sorts below 9.9.3200.
        /// </summary>
        public bool SupportStandaloneVersion
        {
            // Both operands are cached after their first read, so this result does not change
            // within a run once evaluated.
            get { return ClientVersion >= StandaloneMinimumRequiredVersion; }
        }

        #endregion 获取客户端软件版本

        #region 独立计算机模式支持

        /// <summary>
        /// 系统启动后的会话码
        /// </summary>
        public string SessionID
        {
            get
            {
                // An identifier is generated the first time the property is read. There is no
                // setter, so it stays fixed for the life of the process.
                if (string.IsNullOrEmpty(_SessionID))
                {
                    // A fresh GUID string in the default hyphenated format, so every run of the
                    // process gets a different session code.
                    _SessionID = Guid.NewGuid().ToString();
                }

                return _SessionID;
            }
        }

        /// <summary>
        /// Empty until SessionID is first read; only that getter writes it.
        /// </summary>
        private string _SessionID;

        #endregion 独立计算机模式支持

        #region 系统日志追踪

        /// <summary>
        /// 是否记录系统日志
        /// </summary>
        public bool IsRecordSystemLog { get; set; }

        /// <summary>
        /// 系统日志是否自动清理
        /// </summary>
        public bool IsAutoCleanSystemLog { get; set; }

        /// <summary>
        /// 系统日志自动清理间隔
        /// </summary>
        public int AutoCleanInternal { get; set; }

        /// <summary>
        /// 系统日志自动清理间隔类型
        /// </summary>
        public CalibrationIntervalDateType AutoCleanDateType { get; set; }

        /// <summary>
        /// Plain flag with no change notification; the password property below sits next to it.
        /// </summary>
        public bool IsSystemLogProtectEnabled { get; set; }

        /// <summary>
        /// Stored as given, as a plain string with no change notification.
        /// </summary>
        public string SystemLogProtectPassWord { get; set; }

        /// <summary>
        /// 登录用户
        /// </summary>
        public User LoginUser { get; set; }

        /// <summary>
        /// 签署设置类型
        /// </summary>
        public string AttType { get; set; }

        /// <summary>
        /// 登录用户名
        /// </summary>
        public string LoginUserName { get; set; }

        public bool IsPlatformUser { get; set; }//是否平台用户

        /// <summary>
        /// 计算机网络名称
        /// </summary>
        public string ComputerName
        {
            get
            {
                // An empty or null cache triggers a lookup, so an empty host name would be queried
                // again on every read.
                if (string.IsNullOrEmpty(_ComputerName))
                {
                    // Dns.GetHostName returns the local machine's host name, which is then kept
                    // for later reads.
                    _ComputerName = Dns.GetHostName();
                }

                return _ComputerName;
            }
        }

        private string _ComputerName;

        /// <summary>
        /// 客户端IP地址
        /// </summary>
        public string ClientIPAddress
        {
            get
            {
                // While the cache is empty every read retries the lookup, so a failed attempt is
                // not remembered.
                if (string.IsNullOrEmpty(_ClientIPAddress))
                {
                    // Any exception from the lookup is swallowed, and the property then returns
                    // null instead of throwing.
                    try
                    {
                        var address = SystemInfo.GetLocalDefaultIPAddress();
                        // Only a non-null address is stored. Otherwise the field stays null and
                        // the next read tries again.
                        if (address != null) _ClientIPAddress = address.ToString();
                    }
                    catch { }
                }

                // Can be null when no default address was found or the lookup threw.
                return _ClientIPAddress;
            }
        }

        private string _ClientIPAddress;

        /// <summary>
        /// 网卡物理地址
        /// </summary>
        public string MacAddress
        {
            get
            {
                // Cached after the first non-empty result. Unlike ClientIPAddress this lookup has
                // no try/catch, so its exceptions reach the caller.
                if (string.IsNullOrEmpty(_MacAddress))
                {
                    _MacAddress = SystemInfo.GetMacAddress();
                }

                return _MacAddress;
            }
        }

        private string _MacAddress;

        /// <summary>
        /// Log source label that the SystemLogInfo template uses for entries from this application.
        /// </summary>
        public const string SYSTEM_LOG_SOURCE_ACAL = "ACal";

        /// <summary>
        /// Alternative log source label for entries from the web API side; it is not used anywhere
        /// in this class.
        /// </summary>
        public const string SYSTEM_LOG_SOURCE_WEBAPI = "Web API";

        /// <summary>
        /// The template is built on first access of SystemLogInfo from the singleton's identity
        /// values at that moment. If ClientIPAddress is still null then, the template keeps null
        /// even if a later lookup succeeds. The Lazy uses the default thread-safe mode, so the
        /// factory runs once.
        /// </summary>
        private Lazy<SystemLog> _SystemLogInfo =
            new Lazy<SystemLog>(() =>
                new SystemLog
                {
                    LogSource = GlobalParam.SYSTEM_LOG_SOURCE_ACAL,
                    ComputerName = Instance.ComputerName,
                    ClientIPAddress = Instance.ClientIPAddress,
                    MacAddress = Instance.MacAddress,
                }
            );

        /// <summary>
        /// Returns the same SystemLog object on every read, so a caller that changes its fields
        /// changes them for everyone else too.
        /// </summary>
        public SystemLog SystemLogInfo { get { return _SystemLogInfo.Value; } }

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginDateTime { get; set; }

        #endregion 系统日志追踪

        #region 系统设置相关

        /// <summary>
        /// 稳定之后稳定计时的时间，默认10秒钟
        /// </summary>
        public int DelayAfterStablity
        {
            get { return _DelayAfterStablity; }
            // Notifies through the expression overload of SetPropertyValue. DelayAfterStablity and
            // ExerciseDelayAfterStablity are two independent timers: one is the normal wait and
            // one is the exercise-mode wait.
            set { SetPropertyValue(ref _DelayAfterStablity, value, () => DelayAfterStablity); }
        }

        /// <summary>
        /// 考核模式人员操作考核值的稳定计时时常
        /// </summary>
        public int ExerciseDelayAfterStablity
        {
            get { return _ExerciseDelayAfterStablity; }
            // Uses the overload without a property expression. The base class is expected to find
            // the property name itself.
            set { SetPropertyValue(ref _ExerciseDelayAfterStablity, value); }
        }

        /// <summary>
        /// Initial values are 10 for the normal delay and 5 for the exercise-mode delay; both hold
        /// until settings loading replaces them.
        /// </summary>
        private int _DelayAfterStablity = 10;
        private int _ExerciseDelayAfterStablity = 5;

        /// <summary>
        /// Plain integer mode selector. Only its default of 0 is defined here; its other values are
        /// interpreted elsewhere.
        /// </summary>
        public int WorkMode
        {
            get { return _WorkMode; }
            set { SetPropertyValue(ref _WorkMode, value); }
        }

        private int _WorkMode = 0;

        /// <summary>
        /// 在测量仪序列(包括多单元)进行批量操作时，是否需要添加校准仪器控制压力差
        /// </summary>
        public bool IsAddManualControlPressureDiff
        {
            // Read by batch operations on gauge sequences, including multi-unit ones. Defaults to
            // true through the field below.
            get { return _IsAddManualControlPressureDiff; }
            set { SetPropertyValue(ref _IsAddManualControlPressureDiff, value); }
        }

        /// <summary>
        /// On by default, so batch operations add the controller pressure difference unless a
        /// setting turns it off.
        /// </summary>
        private bool _IsAddManualControlPressureDiff = true;

        /// <summary>
        /// 进行产品批量标记操作后成功后，是否自动返回到控压面板
        /// </summary>
        public bool IsAutoBackToPressureControlValuePanel
        {
            get { return _IsAutoBackToPressureControlValuePanel; }
            set { SetPropertyValue(ref _IsAutoBackToPressureControlValuePanel, value); }
        }

        /// <summary>
        /// On by default, so a successful batch marking returns to the pressure control panel.
        /// </summary>
        private bool _IsAutoBackToPressureControlValuePanel = true;

        /// <summary>
        /// 压力输出设定命令方式下，按单位的Control键步增还是步减的幅度
        /// </summary>
        public double StepControllerStepValue
        {
            // Amount added or subtracted per key step when the pressure output is set by command.
            get { return _StepControllerStepValue; }
            set { SetPropertyValue(ref _StepControllerStepValue, value); }
        }

        /// <summary>
        /// Default step is 200, in whatever unit the controller uses at that moment.
        /// </summary>
        private double _StepControllerStepValue = 200;

        #endregion

        #region ExcelBuilder

        /// <summary>
        /// 导出校准证书后，是否弹出Excel在线预览。
        /// </summary>
        public bool EnabledExcelPreview { get { return _EnabledExcelPreview; } set { _EnabledExcelPreview = value; } }

        /// <summary>
        /// Off by default, and its setter assigns directly, so changing it raises no
        /// property-change notification.
        /// </summary>
        private bool _EnabledExcelPreview = false;

        /// <summary>
        /// 导出校准证书后，是否弹出PDF预览。
        /// </summary>
        public bool EnabledAsposePreview { get { return _EnabledAsposePreview; } set { _EnabledAsposePreview = value; } }

        /// <summary>
        /// PDF preview after export is on by default. Like EnabledExcelPreview, its setter does not
        /// go through SetPropertyValue.
        /// </summary>
        private bool _EnabledAsposePreview = true;

        /// <summary>
        /// 是否应用Aspose的打印引擎（弃用）
        /// </summary>
        public bool EnabledAsposePrinting { get; set; } = false;

        /// <summary>
        /// 读取Excel模板时的解析引擎区分。
        /// </summary>
        public ExcelComponentType ExcelFileReadComponentType
        {
            // Assigning this property also sets the static engine type of
            // CalroLix.ExcelBuilderAdapter. The field initializer below does not, so the adapter
            // is only switched once the setter runs.
            get { return _ExcelFileReadComponentType; }
            // The field is stored first, so the getter already reports the new value by the time
            // the adapter switches.
            set
            {
                _ExcelFileReadComponentType = value;

                // The engine type is a static on the adapter, so this one assignment changes the
                // engine for every caller in the process.
                CalroLix.ExcelBuilderAdapter.EngineType = ExcelComponentTypeToExcelBuilderEngineType(value);
            }
        }

        /// <summary>
        /// Maps the settings enum to the adapter's engine enum. For example NPOI gives Npoi and
        /// Aspose gives Aspose, while MicrosoftOffice and any unlisted value give Default.
        /// </summary>
        CalroLix.Adapter.ExcelBuilderEngineType ExcelComponentTypeToExcelBuilderEngineType(ExcelComponentType excelComponentType)
        {
            // Starts at Default so that every case without an explicit assignment, MicrosoftOffice
            // included, returns it.
            var expectedFileType = CalroLix.Adapter.ExcelBuilderEngineType.Default;
            switch (excelComponentType)
            {
                case ExcelComponentType.NPOI:
                    expectedFileType = CalroLix.Adapter.ExcelBuilderEngineType.Npoi; break;
                case ExcelComponentType.Aspose:
                    expectedFileType = CalroLix.Adapter.ExcelBuilderEngineType.Aspose; break;
                case ExcelComponentType.MicrosoftOffice:
                    break;
                default:
                    break;
            }
            // Always returns a defined engine value; no input makes this method throw.
            return expectedFileType;
        }

        /// <summary>
        /// Startup code that loads this setting must assign it through the property, because only
        /// the setter forwards the choice to the adapter.
        /// </summary>
        private ExcelComponentType _ExcelFileReadComponentType = ExcelComponentType.Aspose;

        /// <summary>
        /// 是否保护Excel工作表
        /// </summary>
        public bool IsProtectExcelWorksheet
        {
            get { return _IsProtectExcelWorksheet; }
            // Assigns directly without SetPropertyValue, so bound views are not told when it
            // changes.
            set { _IsProtectExcelWorksheet = value; }
        }

        /// <summary>
        /// Off by default, so exported worksheets are not protected unless enabled.
        /// </summary>
        private bool _IsProtectExcelWorksheet = false;

        /// <summary>
        /// 保护Excel工作表的密码
        /// </summary>
        public string PasswordOfProtectingExcelWorksheet
        {
            get { return _PasswordOfProtectingExcelWorksheet; }
            set { _PasswordOfProtectingExcelWorksheet = value; }
        }

        /// <summary>
        /// Initialized with a literal so that the value is non-null before settings are loaded;
        /// loading may overwrite it.
        /// </summary>
        private string _PasswordOfProtectingExcelWorksheet = "selveno";

        /// <summary>
        /// 是否加载校准设置
        /// </summary>
        public bool IsLoadCalibrationSettings { get; set; }

        /// <summary>
        /// Factories for the two print-settings objects. They must be assigned before
        /// CertificatePrintSettings or LabelPrintSettings is first read, because those getters call
        /// .Value on them.
        /// </summary>
        public Lazy<PrintSettingsBase> LazyCertificatePrintSettings { get; set; }
        /// <summary>
        /// Same contract as the certificate factory, used by LabelPrintSettings.
        /// </summary>
        public Lazy<PrintSettingsBase> LazyLabelPrintSettings { get; set; }

        /// <summary>
        /// Holds either an explicitly assigned object or the Lazy's value once the getter has
        /// pulled it in.
        /// </summary>
        private PrintSettingsBase _CertificatePrintSettings;

        public PrintSettingsBase CertificatePrintSettings
        {
            get
            {
                // When the field is null, the getter adopts the Lazy's value. Because a Lazy
                // caches its result, setting the property to null later brings back the same
                // object the factory built before.
                if (_CertificatePrintSettings == null) { _CertificatePrintSettings = LazyCertificatePrintSettings.Value; }
                return _CertificatePrintSettings;
            }
            set
            {
                // No notification is raised, and a non-null assignment makes the Lazy unused from
                // then on.
                _CertificatePrintSettings = value;
            }
        }

        private PrintSettingsBase _LabelPrintSettings;

        public PrintSettingsBase LabelPrintSettings
        {
            get
            {
                // Same fallback as the certificate settings: a null field pulls
                // LazyLabelPrintSettings.Value, which throws if that factory was never assigned.
                if (_LabelPrintSettings == null) { _LabelPrintSettings = LazyLabelPrintSettings.Value; }
                return _LabelPrintSettings;
            }
            set
            {
                // Assigning a value replaces what the Lazy would supply; assigning null restores
                // the Lazy's cached object on the next read.
                _LabelPrintSettings = value;
            }
        }

        /// <summary>
        /// Plain flags with no notification. Their values come from whatever code loads settings at
        /// startup.
        /// </summary>
        public bool IsChainPrintLabel { get; set; }

        public bool IsHideManualCutTip { get; set; }

        public bool IsOpenCertificateAfterExport { get; set; }

        /// <summary>
        /// 是否自动上传校准数据
        /// </summary>
        public bool AutoUploadCalData { get; set; }

        /// <summary>
        /// 是否只自动上传合格的校准数据
        /// </summary>
        public bool OnlyAutoUploadCalPassData { get; set; }

        /// <summary>
        /// 是否保存工位被检件
        /// </summary>
        public bool IsSaveStationUUT { get; set; }

        /// <summary>
        /// 工位扫描数据类型
        /// </summary>
        public StationScannerDataType StationScannerDataType { get; set; }

        /// <summary>
        /// 工位扫描结果来源
        /// </summary>
        public ScannerSoftModuleType StationScannerResultSource { get; set; }

        /// <summary>
        /// 扫描后是否提示音
        /// </summary>
        public bool EnabledScannedPromptSound { get; set; }

        /// <summary>
        /// 工位校准完成且合格时是否提示音
        /// </summary>
        public bool EnableStationCalFinishPassPromptSound { get; set; }

        /// <summary>
        /// 工位校准完成且不合格时是否提示音
        /// </summary>
        public bool EnableStationCalFinishUnPassPromptSound { get; set; }

        /// <summary>
        /// 是否启用开始校准快捷键
        /// </summary>
        public bool IsEnableStartCalibrationShortcutKey { get; set; }

        /// <summary>
        /// 是否启用停止校准快捷键
        /// </summary>
        public bool IsEnableStopCalibrationShortcutKey { get; set; }

        /// <summary>
        /// 是否启用暂停校准快捷键
        /// </summary>
        public bool IsEnablePauseCalibrationShortcutKey { get; set; }

        /// <summary>
        /// 是否启用工位右移快捷键
        /// </summary>
        public bool IsEnableStationMoveRightShortcutKey { get; set; }

        /// <summary>
        /// 是否启用工位左移快捷键
        /// </summary>
        public bool IsEnableStationMoveLeftShortcutKey { get; set; }

        /// <summary>
        /// 是否启用工位下移快捷键
        /// </summary>
        public bool IsEnableStationMoveDownShortcutKey { get; set; }

        /// <summary>
        /// 是否启用工位上移快捷键
        /// </summary>
        public bool IsEnableStationMoveUpShortcutKey { get; set; }

        /// <summary>
        /// 磁盘空间不足时是否提示
        /// </summary>
        public bool IsPromptDiskSpaceNotEnough { get; set; }

        /// <summary>
        /// 温度日志自动清理间隔
        /// </summary>
        public int TemperatureLogAutoCleanInterval { get; set; }

        #endregion // ExcelBuilder

        #region // 站位报表

        /// <summary>
        /// 是否允许错误行显示数据标签
        /// </summary>
        public bool IsShowErrorLineDataLable
        {
            // Simple pass-through with no notification, unlike AutoSaveTextCalData just below.
            get { return _IsShowErrorLineDataLable; }
            set { _IsShowErrorLineDataLable = value; }
        }

        /// <summary>
        /// No initializer, so it starts false until settings loading sets it.
        /// </summary>
        private bool _IsShowErrorLineDataLable;

        /// <summary>
        /// 生成报表后是否自动保存文本校准数据文件
        /// </summary>
        public bool AutoSaveTextCalData
        {
            get { return _AutoSaveTextCalData; }
            // Raises a change notification through SetPropertyValue, so bound controls update when
            // it is toggled.
            set { SetPropertyValue(ref _AutoSaveTextCalData, value, () => AutoSaveTextCalData); }
        }

        private bool _AutoSaveTextCalData;

        /// <summary>
        /// 证书溯源信息中的通用信息格式
        /// CertficateMessage类
        /// </summary>
        public CertficateMessageFormat SelectedCertificateMsgFormat
        {
            get { return _SelectedCertificateMsgFormat; }
            // Format for the common part of certificate traceability messages; it defaults to Json
            // through the field below.
            set { SetPropertyValue(ref _SelectedCertificateMsgFormat, value, () => SelectedCertificateMsgFormat); }
        }

        /// <summary>
        /// Json is the initial format until a saved setting replaces it.
        /// </summary>
        private CertficateMessageFormat _SelectedCertificateMsgFormat = CertficateMessageFormat.Json;

        /// <summary>
        /// 校准数据的计算方式
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            // This calculation-method enum and the two below start at the enum's default (zero)
            // member because they have no initializers.
            set { SetPropertyValue(ref _CalculationMethod, value); }
        }

        private CalculationMethod _CalculationMethod;

        /// <summary>
        /// 对未量值所对应的数据进行结果计算的计算方式
        /// </summary>
        public CalculationMethodAboutNotTappedReadingError CalculationMethodAboutNotTappedValue
        {
            get { return _CalculationMethodAboutNotTappedValue; }
            // Chooses how results are calculated for points that have no tapped reading; it is set
            // alongside CalculationMethod.
            set { SetPropertyValue(ref _CalculationMethodAboutNotTappedValue, value); }
        }

        private CalculationMethodAboutNotTappedReadingError _CalculationMethodAboutNotTappedValue;

        /// <summary>
        /// 当校准点的可选量程下，存在不同的评定准则时，采用的计算方式
        /// </summary>
        public CalculationMethodOfDifferentRanges CalculationMethodOfDiffRange
        {
            get { return _CalculationMethodOfDiffRange; }
            // Used when a calibration point's selectable ranges carry different evaluation rules.
            set { SetPropertyValue(ref _CalculationMethodOfDiffRange, value); }
        }

        CalculationMethodOfDifferentRanges _CalculationMethodOfDiffRange;

        /// <summary>
        /// 校准时间需不早于当天
        /// </summary>
        public bool CalDateOnlyToadyOrLater
        {
            get { return _CalDateOnlyToadyOrLater; }
            // Restricts calibration dates to today or later when true; the field below leaves it
            // off by default.
            set { SetPropertyValue(ref _CalDateOnlyToadyOrLater, value, () => CalDateOnlyToadyOrLater); }
        }

        private bool _CalDateOnlyToadyOrLater;

        /// <summary>
        /// 满量程90%及以上的检实质上是大于等于90%、小于等于100%的检实运算
        /// </summary>
        public bool RangeOf90To100PercentNotDownGradeCalculate
        {
            get { return _RangeOf90To100PercentNotDownGradeCalculate; }
            // Off by default. It decides whether points between 90% and 100% of full scale are
            // kept out of the downgraded calculation.
            set { SetPropertyValue(ref _RangeOf90To100PercentNotDownGradeCalculate, value, () => RangeOf90To100PercentNotDownGradeCalculate); }
        }

        private bool _RangeOf90To100PercentNotDownGradeCalculate = false;

        /// <summary>
        /// 指定点在90%到100%之间，默认为【允误误差值】除以【仪器标尺总量程】方式计算视在分辨力【新2013规程才在关相引用】
        /// </summary>
        public bool PointAt90PercentWithinRangeOf90To100Percent
        {
            get { return _PointAt90PercentWithinRangeOf90To100Percent; }
            // Off by default; see the property's own summary for the resolution rule it switches.
            set { SetPropertyValue(ref _PointAt90PercentWithinRangeOf90To100Percent, value, () => PointAt90PercentWithinRangeOf90To100Percent); }
        }

        private bool _PointAt90PercentWithinRangeOf90To100Percent;

        /// <summary>
        /// 获取或设置可选小数输入模式下小数位的修约方式。
        /// </summary>
        public DecimalDigitsRoundingOffMode SetPointDecimalDigitsRoundingOffMode
        {
            get { return _SetPointDecimalDigitsRoundingOffMode; }
            // Rounding mode for set-point decimals. The enum starts at its zero member because the
            // field has no initializer.
            set { SetPropertyValue(ref _SetPointDecimalDigitsRoundingOffMode, value, () => SetPointDecimalDigitsRoundingOffMode); }
        }

        private DecimalDigitsRoundingOffMode _SetPointDecimalDigitsRoundingOffMode;

        /// <summary>
        /// 指示值误差的取值显示类型。
        /// </summary>
        public NumericalSymbolType SetIndicationErrorNumericalSymbolType
        {
            // The public name differs from the field name, _SelectedNumericalSymbolType. Both
            // refer to the same display type for indication errors.
            get { return _SelectedNumericalSymbolType; }
            set { SetPropertyValue(ref _SelectedNumericalSymbolType, value, () => SetIndicationErrorNumericalSymbolType); }
        }

        private NumericalSymbolType _SelectedNumericalSymbolType;

        /// <summary>
        /// 允许就变化量的绝对值进行计算的设定。
        /// </summary>
        public bool EnableAbsoluteValueOfTappedChang
        {
            get { return _EnableAbsoluteValueOfTappedChang; }
            // When true, the change in a tapped reading is taken as an absolute value; it is off
            // by default.
            set { SetPropertyValue(ref _EnableAbsoluteValueOfTappedChang, value, () => EnableAbsoluteValueOfTappedChang); }
        }

        private bool _EnableAbsoluteValueOfTappedChang;

        /// <summary>
        /// 启动带正负号误差计算显示功能
        /// </summary>
        public bool EnablePositiveErrorWithPlusSign
        {
            get { return _EnablePositiveErrorWithPlusSign; }
            // Controls whether positive errors are shown with a leading plus sign; off by default.
            set { SetPropertyValue(ref _EnablePositiveErrorWithPlusSign, value, () => EnablePositiveErrorWithPlusSign); }
        }

        private bool _EnablePositiveErrorWithPlusSign;

        /// <summary>
        /// 是否自动启动测试程序
        /// </summary>
        public bool IsAutoStartTestProgram
        {
            get { return _IsAutoStartTestProgram; }
            // Off by default, so test programs wait for a manual start.
            set { SetPropertyValue(ref _IsAutoStartTestProgram, value, () => IsAutoStartTestProgram); }
        }

        private bool _IsAutoStartTestProgram;

        /// <summary>
        /// 根据考核结果要求自动切换考核状态
        /// </summary>
        public bool AutoSetPressureCalProfile
        {
            get { return _AutoSetPressureCalProfile; }
            // Off by default, so the profile is not switched automatically from assessment
            // results.
            set { SetPropertyValue(ref _AutoSetPressureCalProfile, value, () => AutoSetPressureCalProfile); }
        }

        private bool _AutoSetPressureCalProfile;
        #region
        /// <summary>
        /// 是否是检定模式（通过检定模式操作对象的执行及关系绑定操作）
        /// </summary>
        public bool IsCalibrationMode
        {
            get { return _IsCalibrationMode; }
            // Notified through the overload without an expression, like the other flags in this
            // inner region.
            set { SetPropertyValue(ref _IsCalibrationMode, value); }
        }
        private bool _IsCalibrationMode;
        /// <summary>
        /// 稳定是否由压力控制器来提供判断标准，如果是 则采用 压力控制器的 指示稳定标志读数判断 为依据/否 则自己监控压力值来判断稳定状态
        /// </summary>
        public bool IsStableByPressureController
        {
            get { return _IsStableByPressureController; }
            // True by default, meaning stability is taken from the controller's own stable
            // indication; when false the code monitors pressure values itself.
            set { SetPropertyValue(ref _IsStableByPressureController, value); }
        }
        private bool _IsStableByPressureController = true;

        /// <summary>
        /// 设备可以  被 压力控制器 所提示的稳定状态进行判断
        /// </summary>
        public bool CanPressureControllerGetStable
        {
            get { return _CanPressureControllerGetStable; }
            // On by default. It marks the device as able to use the controller's stable indication
            // at all.
            set { SetPropertyValue(ref _CanPressureControllerGetStable, value); }
        }
        private bool _CanPressureControllerGetStable = true;

        /// <summary>
        /// 接收日期允许设定为当天
        /// </summary>
        public bool IsCurrentDateAsReciveDate
        {
            get { return _IsCurrentDateAsReciveDate; }
            // Off by default, so the receive date is not allowed to be set to the current day.
            set { SetPropertyValue(ref _IsCurrentDateAsReciveDate, value); }
        }
        private bool _IsCurrentDateAsReciveDate;

        /// <summary>
        /// 审核人是否允许与签署人相同
        /// </summary>
        public bool IsSameAsAddedDutList
        {
            get { return _IsSameAsAddedDutList; }
            // Off by default, so the auditor and the signer must be different people.
            set { SetPropertyValue(ref _IsSameAsAddedDutList, value); }
        }
        private bool _IsSameAsAddedDutList = false;

        /// <summary>
        /// 优先切换到数据预览界面
        /// </summary>
        public bool IsPreviewCalibrationDataFirst
        {
            get { return _IsPreviewCalibrationDataFirst; }
            // Off by default, so the data preview page is not shown first.
            set { SetPropertyValue(ref _IsPreviewCalibrationDataFirst, value); }
        }
        private bool _IsPreviewCalibrationDataFirst;

        /// <summary>
        /// 只允许新增温湿度产品
        /// </summary>
        public bool IsOnlyNewTempUUTInTestCenter
        {
            get { return _IsOnlyNewTempUUTInTestCenter; }
            // Off by default, so product types other than temperature and humidity can still be
            // added.
            set { SetPropertyValue(ref _IsOnlyNewTempUUTInTestCenter, value); }
        }
        private bool _IsOnlyNewTempUUTInTestCenter;

        /// <summary>
        /// 启动证书电子签名
        /// </summary>
        public bool IsEnableCertCenterESignature
        {
            get { return _IsEnableCertCenterESignature; }
            // Certificate electronic signature is on by default; the data-center signature below
            // is on as well.
            set { SetPropertyValue(ref _IsEnableCertCenterESignature, value); }
        }
        private bool _IsEnableCertCenterESignature = true;

        /// <summary>
        /// 启动数据电子签名
        /// </summary>
        public bool IsEnableDataCenterESignature
        {
            get { return _IsEnableDataCenterESignature; }
            // On by default, together with the certificate-center signature above.
            set { SetPropertyValue(ref _IsEnableDataCenterESignature, value); }
        }
        private bool _IsEnableDataCenterESignature = true;

        /// <summary>
        /// 是否允许编辑校准数据
        /// </summary>
        public bool IsEnableEditCalDataInDataCenter
        {
            get { return _IsEnableEditCalDataInDataCenter; }
            // Off by default, so calibration data in the data center is read-only unless enabled.
            set { SetPropertyValue(ref _IsEnableEditCalDataInDataCenter, value); }
        }
        private bool _IsEnableEditCalDataInDataCenter = false;

        /// <summary>
        /// 启动不带标准器的检定规范参照
        /// </summary>
        public bool IsEnableReferenceUnnecessary
        {
            get { return _IsEnableReferenceUnnecessary; }
            // Off by default, so verification references without a standard instrument stay
            // disabled.
            set { SetPropertyValue(ref _IsEnableReferenceUnnecessary, value); }
        }
        private bool _IsEnableReferenceUnnecessary;

        /// <summary>
        /// 精简二维码
        /// </summary>
        public bool IsSimpleQRContent
        {
            get { return _IsSimpleQRContent; }
            // Off by default, so QR codes carry full content unless simplified content is chosen.
            set { SetPropertyValue(ref _IsSimpleQRContent, value); }
        }
        private bool _IsSimpleQRContent;

        /// <summary>
        ///始终将偏好设置Enabled设为TRUE
        /// </summary>
        public bool SetCalibrationModeInProfile
        {
            // Read-only and always true; nothing can switch it off through this property.
            get { return true; }
        }

        /// <summary>
        /// 是否使用检定编号作为证书编号.
        /// </summary>
        public bool IsUseRecordNoAsCertNo
        {
            // Off by default, so certificate numbers are not taken from record numbers.
            get { return _IsUseRecordNoAsCertNo; }
            set { SetPropertyValue(ref _IsUseRecordNoAsCertNo, value); }
        }

        private bool _IsUseRecordNoAsCertNo;

        /// <summary>
        /// 数字字段设置
        /// </summary>
        public List<NumberSetting> NumberSettingList
        {
            // Builds a new list on every read, in the order factory, sample, consignation, reserve
            // one, reserve two, DUT. Items added to the returned list are lost. Reading it also
            // forces the lazy creation of all six settings on the singleton.
            get
            {
                return new List<NumberSetting>() {
                     Instance.FactoryNoSetting,
                     Instance.SampleNoSetting,
                     Instance.ConsignationNoSetting,
                     Instance.ReserveNoOneSetting,
                     Instance.ReserveNoTwoSetting,
                     Instance.DUTNoSetting
            };
            }
        }

        /// <summary>
        /// 是否使特定的信息字段作为检定编号
        /// </summary>
        public bool IsUseSpecificFieldAsRecordNo
        {
            // When true, the field chosen through SelectedRecordNoFieldID supplies the record
            // number; it is off by default.
            get { return _IsUseSpecificFieldAsRecordNo; }
            set { SetPropertyValue(ref _IsUseSpecificFieldAsRecordNo, value, () => IsUseSpecificFieldAsRecordNo); }
        }

        private bool _IsUseSpecificFieldAsRecordNo;

        /// <summary>
        /// 选中的字段开关
        /// </summary>
        public int SelectedRecordNoFieldID
        {
            get { return _SelectedRecordNoFieldID; }
            // The ID is stored first and the matching setting is then looked up from that stored
            // value. Reordering these two lines would resolve the old ID instead.
            set
            {
                SetPropertyValue(ref _SelectedRecordNoFieldID, value, () => SelectedRecordNoFieldID);
                // FirstOrDefault returns the first of the six settings whose ID matches, or null
                // when none does. For example an ID that matches none of them clears
                // SelectedRecordNoField.
                SelectedRecordNoField = NumberSettingList.FirstOrDefault(n => n.ID == _SelectedRecordNoFieldID);
            }
        }

        private int _SelectedRecordNoFieldID;

        /// <summary>
        /// 选中的字段配置
        /// </summary>
        public NumberSetting SelectedRecordNoField
        {
            get { return _SelectedRecordNoField; }
            // The setter is private, so this only changes as a side effect of assigning
            // SelectedRecordNoFieldID.
            private set { SetPropertyValue(ref _SelectedRecordNoField, value, () => SelectedRecordNoField); }
        }

        private NumberSetting _SelectedRecordNoField;

        /// <summary>
        /// 标准器单向校准是否为往返两次的平均值
        /// </summary>
        public bool IsOneWayCalRoundTrip
        {
            get { return _IsOneWayCalRoundTrip; }
            // Off by default; when on, a one-way standard calibration is taken as the mean of two
            // passes, up and back.
            set { SetPropertyValue(ref _IsOneWayCalRoundTrip, value, () => IsOneWayCalRoundTrip); }
        }

        private bool _IsOneWayCalRoundTrip;
        /// <summary>
        /// 启动用户数据隔离
        /// </summary>
        public bool UserDataIsolation
        {
            get { return _UserDataIsolation; }
            // Off by default, so users' data is not isolated from one another.
            set { SetPropertyValue(ref _UserDataIsolation, value); }
        }
        private bool _UserDataIsolation;

        /// <summary>
        /// 是否允许管理员撤回审核
        /// </summary>
        public bool IsPermitRevokeAudit
        {
            get { return _IsPermitRevokeAudit; }
            // Audit revocation and the approval revocation below are separate switches, both off
            // by default.
            set { SetPropertyValue(ref _IsPermitRevokeAudit, value); }
        }
        private bool _IsPermitRevokeAudit;

        /// <summary>
        /// 是否允许管理员撤回审批
        /// </summary>
        public bool IsPermitRevokeApprove
        {
            get { return _IsPermitRevokeApprove; }
            // Off by default, independent of IsPermitRevokeAudit.
            set { SetPropertyValue(ref _IsPermitRevokeApprove, value, () => IsPermitRevokeApprove); }
        }

        private bool _IsPermitRevokeApprove;
        /// <summary>
        /// 允许选择审阅人
        /// </summary>
        public bool IsAllowSelectAuditUser
        {
            get { return _IsAllowSelectAuditUser; }
            // Off by default, so users cannot pick the auditor unless this is enabled.
            set { SetPropertyValue(ref _IsAllowSelectAuditUser, value, () => IsAllowSelectAuditUser); }
        }

        private bool _IsAllowSelectAuditUser;

        /// <summary>
        /// 是否只输出Pdf文件
        /// </summary>
        public bool IsOnlyExporPDF
        {
            get { return _IsOnlyExporPDF; }
            // Off by default, so export is not limited to PDF files.
            set { SetPropertyValue(ref _IsOnlyExporPDF, value, () => IsOnlyExporPDF); }
        }

        private bool _IsOnlyExporPDF;
        /// <summary>
        /// 启用环境设备管理配置
        /// </summary>
        public bool EnableEnvironmentDevice
        {
            get { return _EnableEnvironmentDevice; }
            // Off by default, so environment device management settings stay hidden.
            set { SetPropertyValue(ref _EnableEnvironmentDevice, value); }
        }

        private bool _EnableEnvironmentDevice;
        
        /// <summary>
        /// 签核配置
        /// </summary>
        public ApprovalModel ApprovalModel { 
            get { return _ApprovalModel; } 
            // Notified with an expression that references this.ApprovalModel. Note that dependent
            // readers elsewhere in this class go through Instance instead.
            set { SetPropertyValue(ref _ApprovalModel, value, () => this.ApprovalModel); } }
        /// <summary>
        /// The derived IsPermitChangeAuditor below reads this through Instance. It is true only for
        /// None or OnlyAudit, so every other approval model prevents changing the auditor, and it
        /// raises no change notification of its own.
        /// </summary>
        private ApprovalModel _ApprovalModel;

        /// <summary>
        /// 是否允许更改审核人
        /// </summary>
        public bool IsPermitChangeAuditor { get { return Instance.ApprovalModel == ApprovalModel.None || Instance.ApprovalModel == ApprovalModel.OnlyAudit;}  } 

        /// <summary>
        /// 是否显示供回气驱水配置
        /// </summary>
        public bool IsShowSupplyBlowdownConfig
        {
            get { return _IsShowSupplyBlowdownConfig; }
            // Off by default, so the supply and blowdown configuration is not shown.
            set { SetPropertyValue(ref _IsShowSupplyBlowdownConfig, value, () => IsShowSupplyBlowdownConfig); }
        }

        private bool _IsShowSupplyBlowdownConfig = false;
        /// <summary>
        /// 数据库恢复时间显示年月日
        /// </summary>
        public bool IsBackupTimeOnlyDisplayDate
        {
            get { return _IsBackupTimeOnlyDisplayDate; }
            // Off by default, so backup times show their full value rather than the date only.
            set { SetPropertyValue(ref _IsBackupTimeOnlyDisplayDate, value, () => IsBackupTimeOnlyDisplayDate); }
        }

        private bool _IsBackupTimeOnlyDisplayDate;
        /// <summary>
        /// 证书独立审核员审核
        /// </summary>
        public bool IsCertIndependentAudit
        {
            get { return _IsCertIndependentAudit; }
            // Off by default, so certificates are not audited by an independent auditor.
            set { SetPropertyValue(ref _IsCertIndependentAudit, value, () => IsCertIndependentAudit); }
        }
        private bool _IsCertIndependentAudit = false;

        /// <summary>
        /// 预览模式时允许审核员重复
        /// </summary>
        public bool AllowAuditorSame
        {
            get { return _AllowAuditorSame; }
            // Off by default, so the same auditor is not allowed twice in preview mode.
            set { SetPropertyValue(ref _AllowAuditorSame, value, () => AllowAuditorSame); }
        }

        private bool _AllowAuditorSame = false;

        /// <summary>
        /// Whether the data center, on saving a calculated record that has an auditor and an audit
        /// date, marks it audited when its result is Pass.
        /// </summary>
        public bool IsAutoVerifyWhileVerifierAndDateAreNouNull
        {
            get { return _IsAutoVerifyWhileVerifierAndDateAreNouNull; }
            // Off until enabled by settings; see the summary above for the conditions under which
            // records are marked audited.
            set { SetPropertyValue(ref _IsAutoVerifyWhileVerifierAndDateAreNouNull, value, () => IsAutoVerifyWhileVerifierAndDateAreNouNull); }
        }

        private bool _IsAutoVerifyWhileVerifierAndDateAreNouNull;
        #endregion
        #endregion

        /// <summary>
        /// 默认的压力单位
        /// </summary>
        public Unit DefaultPressureUnit
        {
            get { return _DefaultPressureUnit; }
            // Pressure unit used by default. It has no initializer, so it is null until settings
            // are loaded.
            set { SetPropertyValue(ref _DefaultPressureUnit, value); }
        }

        private Unit _DefaultPressureUnit;

        /// <summary>
        /// 校准证书中标注的环境温度单位。
        /// </summary>
        public Unit AmbientTemperatureUnit
        {
            get { return _AmbientTemperatureUnit; }
            // Unit printed for ambient temperature on certificates. It is null until loaded and is
            // separate from DefaultTemperatureUnit below.
            set { SetPropertyValue(ref _AmbientTemperatureUnit, value, () => AmbientTemperatureUnit); }
        }

        private Unit _AmbientTemperatureUnit;

        /// <summary>
        /// 默认的温度单位
        /// </summary>
        public Selbera.Domain.Unit DefaultTemperatureUnit
        {
            get { return _DefaultTemperatureUnit; }
            // Uses the Unit type from the thermology library rather than the pressure-side Unit
            // type used just above.
            set { SetPropertyValue(ref _DefaultTemperatureUnit, value); }
        }

        /// <summary>
        /// Starts as Celsius, so the default temperature unit is set even before settings are
        /// loaded.
        /// </summary>
        private Selbera.Domain.Unit _DefaultTemperatureUnit = TemperatureUnit.C;

        /// <summary>
        /// 当不存在量程/精度选件设定时的量程/精度选件设定
        /// </summary>
        public ServiceConditionType DefaultServiceCondition
        {
            get { return _DefaultServiceCondition; }
            // Fallback used when no range or accuracy option is set; it starts at the enum's zero
            // member.
            set { SetPropertyValue(ref _DefaultServiceCondition, value); }
        }

        private ServiceConditionType _DefaultServiceCondition;

        public NumberSetting ConsignationNoSetting
        {
            // Created on first read with the value 10 when null. Setting it to null makes the next
            // read create a fresh default, which drops any configured name or major flag.
            get { if (_ConsignationNoSetting == null) _ConsignationNoSetting = new NumberSetting(10); return _ConsignationNoSetting; }
            set { SetPropertyValue(ref _ConsignationNoSetting, value); }
        }

        private NumberSetting _ConsignationNoSetting;

        public NumberSetting FactoryNoSetting
        {
            // Same lazy pattern with 20. This is also the object SelectedTaskNameNoSetting falls
            // back to.
            get { if (_FactoryNoSetting == null) _FactoryNoSetting = new NumberSetting(20); return _FactoryNoSetting; }
            set { SetPropertyValue(ref _FactoryNoSetting, value); }
        }

        private NumberSetting _FactoryNoSetting;

        public NumberSetting SampleNoSetting
        {
            // Same lazy pattern with 30.
            get { if (_SampleNoSetting == null) _SampleNoSetting = new NumberSetting(30); return _SampleNoSetting; }
            set { SetPropertyValue(ref _SampleNoSetting, value); }
        }

        private NumberSetting _SampleNoSetting;

        public NumberSetting ReserveNoOneSetting
        {
            // Same lazy pattern with 40.
            get { if (_ReserveNoOneSetting == null) _ReserveNoOneSetting = new NumberSetting(40); return _ReserveNoOneSetting; }
            set { SetPropertyValue(ref _ReserveNoOneSetting, value); }
        }

        private NumberSetting _ReserveNoOneSetting;

        public NumberSetting ReserveNoTwoSetting
        {
            // Same lazy pattern with 50.
            get { if (_ReserveNoTwoSetting == null) _ReserveNoTwoSetting = new NumberSetting(50); return _ReserveNoTwoSetting; }
            set { SetPropertyValue(ref _ReserveNoTwoSetting, value); }
        }

        private NumberSetting _ReserveNoTwoSetting;

        public NumberSetting DUTNoSetting
        {
            // Same lazy pattern with 60. DUT comes last in both NumberSettingList and
            // GetMajorNumberTitle.
            get { if (_DUTNoSetting == null) _DUTNoSetting = new NumberSetting(60); return _DUTNoSetting; }
            set { SetPropertyValue(ref _DUTNoSetting, value); }
        }

        private NumberSetting _DUTNoSetting;

        #region IndustryStandardCalFeeSetting Area

        /// <summary>
        /// Per-instrument-type settings follow. None has an initializer, so each is null until
        /// loading code assigns it, and callers must expect null before that.
        /// </summary>
        public DialPressureGaugeCalibrationSetting DialPressureGauge { get { return _DialPressureGauge; } set { SetPropertyValue(ref _DialPressureGauge, value); } }

        private DialPressureGaugeCalibrationSetting _DialPressureGauge;

        public SphygmomanometerCalibrationSetting Sphygmomanometer { get { return _Sphygmomanometer; } set { SetPropertyValue(ref _Sphygmomanometer, value); } }

        private SphygmomanometerCalibrationSetting _Sphygmomanometer;

        public LocomotivePressureGaugeCalibrationSetting LocomotivePressureGauge { get { return _LocomotivePressureGauge; } set { SetPropertyValue(ref _LocomotivePressureGauge, value); } }

        private LocomotivePressureGaugeCalibrationSetting _LocomotivePressureGauge;

        public PrecisionDialPressureGaugeCalibrationSetting PrecisionPressureGauge { get { return _PrecisionPressureGauge; } set { SetPropertyValue(ref _PrecisionPressureGauge, value); } }

        private PrecisionDialPressureGaugeCalibrationSetting _PrecisionPressureGauge;

        public PressureTransmitterCalibrationSetting PressureTransmitter { get { return _PressureTransmitter; } set { SetPropertyValue(ref _PressureTransmitter, value); } }

        private PressureTransmitterCalibrationSetting _PressureTransmitter;

        public DigitalPressureGaugeCalibrationSetting DigitalPressureGauge { get { return _DigitalPressureGauge; } set { SetPropertyValue(ref _DigitalPressureGauge, value); } }

        private DigitalPressureGaugeCalibrationSetting _DigitalPressureGauge;

        public PressureSwitchCalibrationSetting PressureSwitch { get { return _PressureSwitch; } set { SetPropertyValue(ref _PressureSwitch, value); } }

        private PressureSwitchCalibrationSetting _PressureSwitch;

        public PressureSensorCalibrationSetting PressureSensor { get { return _PressureSensor; } set { SetPropertyValue(ref _PressureSensor, value); } }

        private PressureSensorCalibrationSetting _PressureSensor;

        public PressureControllerCalibrationSetting PressureController { get { return _PressureController; } set { SetPropertyValue(ref _PressureController, value); } }

        private PressureControllerCalibrationSetting _PressureController;

        public PressureRegulatorCalibrationSetting PressureRegulator { get { return _PressureRegulator; } set { SetPropertyValue(ref _PressureRegulator, value); } }

        private PressureRegulatorCalibrationSetting _PressureRegulator;

        public PressureRegulatorWithFlowmeterCalibrationSetting PressureRegulatorWithFlowmeter { get { return _PressureRegulatorWithFlowmeter; } set { SetPropertyValue(ref _PressureRegulatorWithFlowmeter, value); } }

        private PressureRegulatorWithFlowmeterCalibrationSetting _PressureRegulatorWithFlowmeter;

        public IPConvertersCalibrationSetting IPConverters { get { return _IPConverters; } set { SetPropertyValue(ref _IPConverters, value); } }

        private IPConvertersCalibrationSetting _IPConverters;

        public AneroidBarometerCalibrationSetting AneroidBarometer { get { return _AneroidBarometer; } set { SetPropertyValue(ref _AneroidBarometer, value); } }

        private AneroidBarometerCalibrationSetting _AneroidBarometer;

        public DigitalBarometerCalibrationSetting DigitalBarometer { get { return _DigitalBarometer; } set { SetPropertyValue(ref _DigitalBarometer, value); } }

        private DigitalBarometerCalibrationSetting _DigitalBarometer;

        public AtmosphericPressureSensorCalibrationSetting AtmosphericPressureSensor { get { return _AtmosphericPressureSensor; } set { SetPropertyValue(ref _AtmosphericPressureSensor, value); } }

        private AtmosphericPressureSensorCalibrationSetting _AtmosphericPressureSensor;

        public PressureScannerCalibrationSetting PressureScanner { get { return _PressureScanner; } set { SetPropertyValue(ref _PressureScanner, value); } }

        private PressureScannerCalibrationSetting _PressureScanner;

        public BloodPressureSimulatorCalibrationSetting BloodPressureSimulator { get { return _BloodPressureSimulator; } set { SetPropertyValue(ref _BloodPressureSimulator, value); } }

        private BloodPressureSimulatorCalibrationSetting _BloodPressureSimulator;

        /// <summary>
        /// The two indicator settings use their own setting types but follow the same
        /// null-until-assigned pattern as the calibration settings above.
        /// </summary>
        public Pro_RTDIndicatorSetting Pro_RTDIndicator { get { return _Pro_RTDIndicator; } set { SetPropertyValue(ref _Pro_RTDIndicator, value); } }

        private Pro_RTDIndicatorSetting _Pro_RTDIndicator;

        public Pro_TCIndicatorSetting Pro_TCIndicator { get { return _Pro_TCIndicator; } set { SetPropertyValue(ref _Pro_TCIndicator, value); } }

        private Pro_TCIndicatorSetting _Pro_TCIndicator;

        #endregion IndustryStandardCalFeeSetting Area

        #region MaterialRecognizer

        /// <summary>
        /// 截图保存文件夹
        /// </summary>
        public string ScreenshotFolder
        {
            get { return _ScreenshotFolder; }
            // Starts as an empty string rather than null, so string calls on it work before a
            // folder is configured.
            set { SetPropertyValue(ref _ScreenshotFolder, value, () => ScreenshotFolder); }
        }

        private string _ScreenshotFolder = string.Empty;

        /// <summary>
        /// 是否保存识别到的图像
        /// </summary>
        public bool IsSaveRecognizeImage
        {
            get { return _IsSaveRecognizeImage; }
            // Saving recognized images is on by default.
            set { SetPropertyValue(ref _IsSaveRecognizeImage, value); }
        }

        private bool _IsSaveRecognizeImage = true;

        /// <summary>
        /// 是否在工具栏显示识别到的截图
        /// </summary>
        public bool IsShowRecognizeImage
        {
            get { return _IsShowRecognizeImage; }
            // Showing the recognized screenshot on the toolbar is on by default.
            set { SetPropertyValue(ref _IsShowRecognizeImage, value); }
        }

        private bool _IsShowRecognizeImage = true;

        /// <summary>
        /// 是否启动自适应架式表
        /// </summary>
        public bool IsAutoRecognizeDutInfoEnabled
        {
            get { return _IsAutoRecognizeDutInfoEnabled; }
            // Automatic recognition of DUT information is on by default.
            set { SetPropertyValue(ref _IsAutoRecognizeDutInfoEnabled, value); }
        }

        private bool _IsAutoRecognizeDutInfoEnabled = true;

        /// <summary>
        /// 识别后是否弹出Prompt窗口的设定
        /// </summary>
        public bool IsPromptAfterAutoRecognize
        {
            get { return _IsPromptAfterAutoRecognize; }
            // Off by default, so no prompt window appears after automatic recognition.
            set { SetPropertyValue(ref _IsPromptAfterAutoRecognize, value, () => IsPromptAfterAutoRecognize); }
        }

        private bool _IsPromptAfterAutoRecognize;

        /// <summary>
        /// 智能识别字段配置，包括员工自定义配置
        /// </summary>
        public ObservableCollection<RecognizerDutInfoFieldSetting> RecognizerDutInfoFieldConfigs
        {
            get
            {
                // Each read passes the current collection through the helper and stores whatever
                // it returns. Any normalization happens on read, and a value assigned through the
                // setter is only checked on the next read. This write bypasses SetPropertyValue,
                // so replacing the collection here raises no notification.
                _RecognizerDutInfoFieldConfigs = RecognizerDutInfoFieldConfigHelper.EnsureRecognizerDutInfoFieldConfigs(_RecognizerDutInfoFieldConfigs);
                return _RecognizerDutInfoFieldConfigs;
            }
            // Assignment notifies, but the value is not checked until the getter next runs it
            // through the helper.
            set { SetPropertyValue(ref _RecognizerDutInfoFieldConfigs, value, () => RecognizerDutInfoFieldConfigs); }
        }
        private ObservableCollection<RecognizerDutInfoFieldSetting> _RecognizerDutInfoFieldConfigs;

        /// <summary>
        /// 仪表变动时（新增）允许启动自动识别
        /// </summary>
        public bool AutoIdentifyDialInfoOnDeviceChange
        {
            get { return _AutoIdentifyDialInfoOnDeviceChange; }
            // Off by default, so adding a gauge does not start recognition on its own.
            set { SetPropertyValue(ref _AutoIdentifyDialInfoOnDeviceChange, value, () => AutoIdentifyDialInfoOnDeviceChange); }
        }

        private bool _AutoIdentifyDialInfoOnDeviceChange;

        /// <summary>
        /// 控制切换UUT后延期间再允许扫描，避免出现识别到上一支表的扫描出现异常。【如报表页当仅一个表时，且两次识别速度【除去系统耗时】｜
        /// </summary>
        public int GaugeChangeRecognizeCooldownSeconds
        {
            get { return _GaugeChangeRecognizeCooldownSeconds; }
            // Wait in seconds after switching UUT before recognition may run again, so that
            // results from the previous gauge are not taken for the new one.
            set { SetPropertyValue(ref _GaugeChangeRecognizeCooldownSeconds, value, () => GaugeChangeRecognizeCooldownSeconds); }
        }

        /// <summary>
        /// Defaults to 3 seconds.
        /// </summary>
        private int _GaugeChangeRecognizeCooldownSeconds = 3;

        /// <summary>
        /// 精度解析为空时使用0.0001的精度，PDF导出读表时的最大允差由设置带入真彩打
        /// </summary>
        public bool IsUseDefaultWhenAccuracyMissing
        {
            get { return _IsUseDefaultWhenAccuracyMissing; }
            // Off by default. See the summary above for the default accuracy applied when parsing
            // leaves accuracy empty.
            set { SetPropertyValue(ref _IsUseDefaultWhenAccuracyMissing, value, () => IsUseDefaultWhenAccuracyMissing); }
        }

        private bool _IsUseDefaultWhenAccuracyMissing = false;

        /// <summary>
        /// 自动消息同步
        /// </summary>
        public bool AutomaticSynchronizationEnabled
        {
            get { return _AutomaticSynchronizationEnabled; }
            set { SetPropertyValue(ref _AutomaticSynchronizationEnabled, value, () => AutomaticSynchronizationEnabled); }
        }
        /// <summary>
        /// Automatic synchronization is on by default.
        /// </summary>
        private bool _AutomaticSynchronizationEnabled = true;

        /// <summary>
        /// 自动简易型号样式
        /// </summary>
        public bool IsAutoGenerateModel
        {
            get { return _IsAutoGenerateModel; }
            set { SetPropertyValue(ref _IsAutoGenerateModel, value); }
        }
        /// <summary>
        /// Generating simple model names automatically is on by default.
        /// </summary>
        private bool _IsAutoGenerateModel = true;


        /// <summary>
        /// 结果上后面对改界面展示手动同步功能按钮，开启后版将大大拉长会造成假死状态。
        /// </summary>
        public bool IsShowManualSynchronization
        {
            get { return _IsShowManualSynchronization; }
            set { SetPropertyValue(ref _IsShowManualSynchronization, value, () => IsShowManualSynchronization); }
        }
        /// <summary>
        /// The manual synchronization button is hidden by default; the summary warns that showing
        /// it can make the UI appear hung.
        /// </summary>
        private bool _IsShowManualSynchronization = false;

        /// <summary>
        /// 设备控压自主稳定站位启动自动回档功能
        /// </summary>
        public bool AutoStandbyEnabled
        {
            // Automatic standby is on by default; AutoStandbyWaitingTime below sets its wait.
            get { return _AutoStandbyEnabled; }
            set { SetPropertyValue(ref _AutoStandbyEnabled, value); }
        }
        private bool _AutoStandbyEnabled = true;

        /// <summary>
        /// 自动判定标量准确检测中稳定后不检实自动存盘时长(需要同时设置IsNeedSaveDataAtTime=TRUE生效)；
        /// </summary>
        public int AutoStandbyWaitingTime
        {
            get { return _AutoStandbyWaitingTime; }
            set { SetPropertyValue(ref _AutoStandbyWaitingTime, value); }
        }
        /// <summary>
        /// Defaults to 15. The summary says it only applies together with another flag outside this
        /// class.
        /// </summary>
        private int _AutoStandbyWaitingTime = 15;
        #endregion

        /// <summary>
        /// 是否显示校准费用
        /// </summary>
        public bool IsShowCalFee
        {
            get
            {
                // The INI file is read on every access with no caching, so edits take effect right
                // away.
                string str = INIFile.ReadINIValue(Cal2FileSystem.Instance.DUTFiledSettingsConfigFile, "Settings", "CalFeeVisibility");
                // Only the exact value "0" hides the fee. An empty or missing value, or any other
                // text, shows it; for example "1", "" and "no" all give true.
                return str != "0";
            }
        }

        /// <summary>
        /// 压力仪表校准证书模板自定义目录
        /// </summary>
        public string PressureTemplatesCustomPath { get; set; }

        /// <summary>
        /// 模板存储类型
        /// 0默认 1SMB 2NFS
        /// </summary>
        public int TemplateStorageMode { get; set; }

        /// <summary>
        /// Samba 共享文件访问网络NetWare【Win 独有】共享帐户名称
        /// </summary>
        public string TemplateNetWareUserName { get; set; }

        /// <summary>
        /// Samba 共享文件访问网络NetWare【Win 独有】共享帐户密码
        /// </summary>
        public string TemplateNetWarePassword { get; set; }

        /// <summary>
        /// 默认是否显示正式版模版
        /// </summary>
        public bool IsInitialExcel { get; set; }

        /// <summary>
        /// 初始化字符串
        /// </summary>
        public string InitialStr { get; set; }

        /// <summary>
        /// 默认证书模板选择方式
        /// </summary>
        public SelectTemplateMode SelectCertificateTemplateMode { get; set; }

        /// <summary>
        /// 默认使用的电子印章
        /// </summary>
        public ESealPolicy SealPolicy { get; set; }

        /// <summary>
        /// 只有合格产品时才允许打印证书 - 【二维码时使用视图组件前合格时/使用证书标签绘制组件判断时使用函数】
        /// </summary>
        public bool IsPrintQuailiedCertLabelOnly
        {
            // Off by default, so certificates and labels can be printed whatever the result.
            get { return _IsPrintQuailiedCertLabelOnly; }
            set { SetPropertyValue(ref _IsPrintQuailiedCertLabelOnly, value, () => IsPrintQuailiedCertLabelOnly); }
        }

        private bool _IsPrintQuailiedCertLabelOnly;

        /// <summary>
        /// 证书模板生成路径下挂载证书目录【下载文件路径取文件名称映射】【上传文件至最新保存文件下数据库中文件】
        /// 华厂模板容许下载数据文件下的模板名称目录【可注入到其他压力上挂载从指定位置获取到下载到本地缓存】
        /// 校准完成后强制绘制出证书模板、数据报表、真彩对象表的实际视图【框架调读文件选择功能时生成实证文件存储无法使用】；
        /// </summary>
        public bool IsEnableBlankTemplate
        {
            // Off by default; the summary above describes the blank-template behavior it switches.
            get { return _IsEnableBlankTemplate; }
            set { SetPropertyValue(ref _IsEnableBlankTemplate, value, () => IsEnableBlankTemplate); }
        }

        private bool _IsEnableBlankTemplate;

        /// <summary>
        /// 允许查看系统日志的用户为自己
        /// </summary>
        public bool IsEnableSelfLogs
        {
            // Off by default; it limits system-log viewing to the user's own entries when enabled.
            get { return _IsEnableSelfLogs; }
            set { SetPropertyValue(ref _IsEnableSelfLogs, value, () => IsEnableSelfLogs); }
        }

        private bool _IsEnableSelfLogs;

        /// <summary>
        /// 启动登出已选用户自定义功能
        /// </summary>
        public bool IsEnableLockWindows
        {
            get { return _IsEnableLockWindows; }
            // Locking is off by default; AutoLockTimer below holds its time value.
            set { SetPropertyValue(ref _IsEnableLockWindows, value, () => IsEnableLockWindows); }
        }

        private bool _IsEnableLockWindows;

        /// <summary>
        /// 启动登出功能的时间返值
        /// </summary>
        public int AutoLockTimer
        {
            get { return _AutoLockTimer; }
            // Time value for automatic locking. It starts at 0 because the field has no
            // initializer.
            set { SetPropertyValue(ref _AutoLockTimer, value, () => AutoLockTimer); }
        }

        private int _AutoLockTimer;

        /// <summary>
        /// 是否允许补打检定记录
        /// </summary>
        public bool IsEnableRePrintingRecord
        {
            // Reprinting records is off by default; reprinting certificates below has its own
            // switch.
            get { return _IsEnableRePrintingRecord; }
            set { SetPropertyValue(ref _IsEnableRePrintingRecord, value, () => IsEnableRePrintingRecord); }
        }

        private bool _IsEnableRePrintingRecord;

        /// <summary>
        /// 是否允许补打证书
        /// </summary>
        public bool IsEnableRePrintingCert
        {
            // Off by default, independent of IsEnableRePrintingRecord.
            get { return _IsEnableRePrintingCert; }
            set { SetPropertyValue(ref _IsEnableRePrintingCert, value, () => IsEnableRePrintingCert); }
        }

        private bool _IsEnableRePrintingCert;

        /// <summary>
        /// 模式动态两处打印与证书行管电子服务的功能分配查询2021.11.17;
        /// </summary>
        public Dictionary<PermissionFunction, User> PermissionDicts
        {
            // Maps each permission function to a user. Replacing the dictionary notifies, but
            // adding or removing entries in place does not.
            get { return _PermissionDicts; }
            set { SetPropertyValue(ref _PermissionDicts, value, () => PermissionDicts); }
        }

        /// <summary>
        /// Starts empty rather than null, so lookups work before anything is assigned.
        /// </summary>
        private Dictionary<PermissionFunction, User> _PermissionDicts = new Dictionary<PermissionFunction, User>();

        /// <summary>
        /// Public field with no property wrapper, so changes to it raise no notification.
        /// </summary>
        public bool isHomePage = false;

        /// <summary>
        /// 打印状态,利用INI文件保存上次的状态
        /// </summary>
        public bool CurrentPrintStateFlag
        {
            // The summary says the last print state is kept in an INI file; that saving is done by
            // other code, since this setter only notifies.
            get { return _CurrentPrintStateFlag; }
            set { SetPropertyValue(ref _CurrentPrintStateFlag, value, () => CurrentPrintStateFlag); }
        }

        private bool _CurrentPrintStateFlag;


        #region 证书后台导出配置

        /// <summary>
        /// 证书目录自动更新
        /// </summary>
        public bool CertificateIsAutoUpdate { get; set; }

        /// <summary>
        /// 生成证书后自动上传备份服务器
        /// </summary>
        public bool IsAutoUploadCertificateAfterGenerate { get; set; }

        /// <summary>
        /// 文件名称前缀
        /// </summary>
        public string CertificateFileNamePrefix { get; set; }

        /// <summary>
        /// 第一分割名称字段
        /// </summary>
        public string CertificateFileNameSerialNumberOne { get; set; }

        /// <summary>
        /// 第二分割名称字段
        /// </summary>
        public string CertificateFileNameSerialNumberTwo { get; set; }

        /// <summary>
        /// 第三分割名称字段
        /// </summary>
        public string CertificateFileNameSerialNumberThree { get; set; }

        /// <summary>
        /// 文件名称后缀
        /// </summary>
        public string CertificateFileNameSuffix { get; set; }

        /// <summary>
        /// 连接符
        /// </summary>
        public string CertificateFileNameFieldSeparator { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public string CertificateFileNameDateTimeFormatString { get; set; }

        /// <summary>
        /// 自动生成目录一
        /// </summary>
        public int CertificateFolderModeOne { get; set; }

        /// <summary>
        /// 自动生成目录二
        /// </summary>
        public int CertificateFolderModeTwo { get; set; }
        /// <summary>
        /// 证书格式
        /// </summary>
        public int CertificateBackupFormatIndex { get; set; }

        /// <summary>
        /// 是否自定义服务器
        /// </summary>
        public bool IsCustomCertificateServer { get; set; }

        /// <summary>
        /// 服务器信息
        /// </summary>
        public string CustomCertificateServerAddress { get; set; }

        /// <summary>
        /// 网络类型
        /// </summary>
        public int CertificateBackupServerType { get; set; }

        /// <summary>
        /// 网络地址
        /// </summary>
        public string CertificateBackupSMBAddress { get; set; }

        /// <summary>
        /// 用户
        /// </summary>
        public string CertificateBackupSMBUserID { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string CertificateBackupSMBPassword { get; set; }

        #endregion

        #region 拍照数据后台导出配置

        /// <summary>
        /// 是否自动更新
        /// </summary>
        public bool PhotographyDataIsAutoUpdate { get; set; }

        /// <summary>
        /// 文件名称前缀
        /// </summary>
        public string PhotographyDataFileNamePrefix { get; set; }

        /// <summary>
        /// 第一名称字段
        /// </summary>
        public int PhotographyDataFileNameOne { get; set; }

        /// <summary>
        /// 第二名称字段
        /// </summary>
        public int PhotographyDataFileNameTwo { get; set; }

        /// <summary>
        /// 文件名称后缀
        /// </summary>
        public string PhotographyDataFileNameSuffix { get; set; }

        /// <summary>
        /// 自动生成目录一
        /// </summary>
        public int PhotographyDataFolderModeOne { get; set; }

        /// <summary>
        /// 自动生成目录二
        /// </summary>
        public int PhotographyDataFolderModeTwo { get; set; }

        #endregion

        #region 原始记录后台导出配置

        /// <summary>
        /// 是否自动更新
        /// </summary>
        public bool RecordIsAutoUpdate { get; set; }

        /// <summary>
        /// 生成证书后自动上传备份服务器
        /// </summary>
        public bool IsAutoUploadRecordAfterCalibration { get; set; }

        /// <summary>
        /// 文件名称前缀
        /// </summary>
        public string RecordFileNamePrefix { get; set; }

        /// <summary>
        /// 第一分割名称字段
        /// </summary>
        public string RecordFileNameSerialNumberOne { get; set; }

        /// <summary>
        /// 第二分割名称字段
        /// </summary>
        public string RecordFileNameSerialNumberTwo { get; set; }

        /// <summary>
        /// 第三分割名称字段
        /// </summary>
        public string RecordFileNameSerialNumberThree { get; set; }

        /// <summary>
        /// 文件名称后缀
        /// </summary>
        public string RecordFileNameSuffix { get; set; }

        /// <summary>
        /// 连接符
        /// </summary>
        public string RecordFileNameFieldSeparator { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public string RecordFileNameDateTimeFormatString { get; set; }

        /// <summary>
        /// 自动生成目录一
        /// </summary>
        public int RecordFolderModeOne { get; set; }

        /// <summary>
        /// 自动生成目录二
        /// </summary>
        public int RecordFolderModeTwo { get; set; }

        /// <summary>
        /// 原始记录格式
        /// </summary>
        public int RecordBackupFormatIndex { get; set; }

        /// <summary>
        /// 是否自定义服务器
        /// </summary>
        public bool IsCustomRecordServer { get; set; }

        /// <summary>
        /// 服务器信息
        /// </summary>
        public string CustomRecordServerAddress { get; set; }

        /// <summary>
        /// 网络类型
        /// </summary>
        public int RecordBackupServerType { get; set; }

        /// <summary>
        /// 网络地址
        /// </summary>
        public string RecordBackupSMBAddress { get; set; }

        /// <summary>
        /// 用户
        /// </summary>
        public string RecordBackupSMBUserID { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string RecordBackupSMBPassword { get; set; }

        #endregion

        public ObservableCollection<IndustryStandardSettings> IndustryStandardSettings
        {
            // A Dictionary-free collection of standard settings; replacing the collection
            // notifies, and in-place changes are reported by ObservableCollection itself.
            get { return _IndustryStandardSettings; }
            set { SetPropertyValue(ref _IndustryStandardSettings, value); }
        }

        /// <summary>
        /// Starts as an empty collection, unlike the per-standard item collections below, which
        /// start null.
        /// </summary>
        private ObservableCollection<IndustryStandardSettings> _IndustryStandardSettings = new ObservableCollection<IndustryStandardSettings>();

        /// <summary>
        /// 不支持PF/PMA、MF、PMF
        /// </summary>
        public bool IsNoSupportMultiIndustryStandard
        {
            get { return _IsNoSupportMultiIndustryStandard; }
            // On by default, meaning the multi-standard combinations named in the summary are not
            // supported.
            set { SetPropertyValue(ref _IsNoSupportMultiIndustryStandard, value); }
        }

        private bool _IsNoSupportMultiIndustryStandard = true;

        public ObservableCollection<CalibrationItem> JJG52_2013ForDialPressureGaugeCalibrationItems
        {
            // Calibration-item collections for individual standards. None has an initializer, so
            // each is null until loaded.
            get { return _JJG52_2013ForDialPressureGaugeCalibrationItems; }
            set { SetPropertyValue(ref _JJG52_2013ForDialPressureGaugeCalibrationItems, value); }
        }

        private ObservableCollection<CalibrationItem> _JJG52_2013ForDialPressureGaugeCalibrationItems;

        public ObservableCollection<CalibrationItem> JJG52_2013ForElectricPressureGaugeCalibrationItems
        {
            get { return _JJG52_2013ForElectricPressureGaugeCalibrationItems; }
            set { SetPropertyValue(ref _JJG52_2013ForElectricPressureGaugeCalibrationItems, value); }
        }

        private ObservableCollection<CalibrationItem> _JJG52_2013ForElectricPressureGaugeCalibrationItems;

        public ObservableCollection<CalibrationItem> JJG49_2013ForPreciseDialPressureGaugeCalibrationItems
        {
            get { return _JJG49_2013ForPreciseDialPressureGaugeCalibrationItems; }
            set { SetPropertyValue(ref _JJG49_2013ForPreciseDialPressureGaugeCalibrationItems, value); }
        }

        private ObservableCollection<CalibrationItem> _JJG49_2013ForPreciseDialPressureGaugeCalibrationItems;

        public ObservableCollection<CalibrationItem> JJG875_2005ForDigitalPressureGaugeCalibrationItems
        {
            get { return _JJG875_2005ForDigitalPressureGaugeCalibrationItems; }
            set { SetPropertyValue(ref _JJG875_2005ForDigitalPressureGaugeCalibrationItems, value); }
        }

        private ObservableCollection<CalibrationItem> _JJG875_2005ForDigitalPressureGaugeCalibrationItems;

        public ObservableCollection<CalibrationItem> JJG882_2004ForPressureTransmitterCalibrationItems
        {
            get { return _JJG882_2004ForPressureTransmitterCalibrationItems; }
            set { SetPropertyValue(ref _JJG882_2004ForPressureTransmitterCalibrationItems, value); }
        }

        private ObservableCollection<CalibrationItem> _JJG882_2004ForPressureTransmitterCalibrationItems;

        public ObservableCollection<CalibrationItem> JJG544_2011ForPressureSwitchCalibrationItems
        {
            get { return _JJG544_2011ForPressureSwitchCalibrationItems; }
            set { SetPropertyValue(ref _JJG544_2011ForPressureSwitchCalibrationItems, value); }
        }

        private ObservableCollection<CalibrationItem> _JJG544_2011ForPressureSwitchCalibrationItems;

        #region 电子文件管理相关（已与标准物质管理器共享字典）

        /// <summary>
        /// 获取证书模板的用途类型。
        /// </summary>
        public string DocumentTypeOfCertificateTemplate
        {
            // Fixed document-type key for certificate templates. The getter always returns this
            // same literal, and callers compare against it.
            get { return "CertificateTemplates"; }
        }

        /// <summary>
        /// 获取证书封页模板的用途类型。
        /// </summary>
        public string DocumentTypeOfCertificateCoverTemplate
        {
            // Fixed key for certificate cover templates.
            get { return "CertificateCoverTemplates"; }
        }

        /// <summary>
        /// 获取简明报告模板的用途类型。
        /// </summary>
        public string DocumentTypeOfBriefReportTemplates
        {
            // Fixed key for brief report templates.
            get { return "BriefReportTemplates"; }
        }

        /// <summary>
        /// 是否允许用户查看报告类型的电子文件
        /// </summary>
        public bool IsShowCalDataCalibratorButton
        {
            get { return _IsShowCalDataCalibratorButton; }
            // Off by default, so the calibrator button for report-type files is hidden.
            set { SetPropertyValue(ref _IsShowCalDataCalibratorButton, value, () => IsShowCalDataCalibratorButton); }
        }

        private bool _IsShowCalDataCalibratorButton;

        #endregion 电子文件管理相关

        #region 串口设置相关
        /// <summary>
        /// 串口作为声卡串口名称
        /// </summary>
        public string SerialPortName { get; set; }

        /// <summary>
        /// 声卡同步波特率
        /// </summary>
        public int Baudrate { get; set; }

        /// <summary>
        /// 奇偶校验
        /// </summary>
        public Parity Parity { get; set; }

        /// <summary>
        /// 声卡同步字符数据位
        /// </summary>
        public int DataByte { get; set; }

        /// <summary>
        /// 声卡停止位
        /// </summary>
        public StopBits StopByte { get; set; }
        #endregion

        #region Enterprise configuration 企业配置接口

        #region 标准器系统相关设置接口定义
        /// <summary>
        /// 校准仪表证书机器设置的编号前缀，防止多厂区中多个标价的设定 > 客资组合 > 递值自动生成时自动新增厂编码为标证编码 
        /// </summary>
        public string Prefix
        {
            // Number prefix; it defaults to the literal in the field below until settings replace
            // it.
            get { return _Prefix; }
            set { SetPropertyValue(ref _Prefix, value); }
        }
        string _Prefix = "811_";

        /// <summary>
        /// 选择其中一个设置为SelectedTaskNameNoSetting的值仅取编号作为证书编号，未设定选中任何任务编号作为证书编号；除PF/MF规范为使用标准器化学规范时的执行规范标识外的记录日期一律算算标证体系排序修约；
        /// FactoryNo
        /// SampleNo
        /// ConsignationNo
        /// </summary>
        public NumberSetting SelectedTaskNameNoSetting
        {
            // When null it falls back to the FactoryNoSetting object itself, not a copy, so edits
            // through either property reach the same object until a different setting is assigned.
            get { if (_SelectedTaskNameNoSetting == null) _SelectedTaskNameNoSetting = FactoryNoSetting; return _SelectedTaskNameNoSetting; }
            set { SetPropertyValue(ref _SelectedTaskNameNoSetting, value); }
        }

        private NumberSetting _SelectedTaskNameNoSetting;

        /// <summary>
        /// 是否允许自动更新任务关联到标签打印设置
        /// </summary>
        public bool IsUpdateTaskNotMap
        {
            get { return _IsUpdateTaskNotMap; }
            // Off by default.
            set { SetPropertyValue(ref _IsUpdateTaskNotMap, value); }
        }

        private bool _IsUpdateTaskNotMap;

        /// <summary>
        /// Plain auto-property; null until assigned.
        /// </summary>
        public MyEnvironmentMonitorParameter MyEnvironmentMonitorParameter { get; set; }

        /// <summary>
        /// 构建供送环境设备在系统配置中是否显示
        /// </summary>
        public bool IsShowNetworkEnvironmentDevice
        {
            get
            {
                // The INI file is read once; both branches below set a value, so later reads use
                // the cache.
                if (!_IsShowNetworkEnvironmentDevice.HasValue)
                {
                    // Read from the MySettings file, not the system preset file used by the
                    // login-related flags further down.
                    var str2 = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "EnvironmentDevice", "ShowNetworkEnvironmentDevice");
                    if (string.IsNullOrEmpty(str2))
                    {
                        // An empty or missing entry hides the device, which is the opposite of the
                        // login presets that default to true.
                        _IsShowNetworkEnvironmentDevice = false;
                    }
                    else
                    {
                        // Exact, case-sensitive comparison: only "1" shows it, so values such as
                        // "true" or " 1" hide it.
                        _IsShowNetworkEnvironmentDevice = str2.Equals("1");
                    }
                }

                return _IsShowNetworkEnvironmentDevice.Value;
            }
        }

       /// <summary>
       /// Null means not yet read; once set it is never cleared, so the INI value is fixed for the
       /// run.
       /// </summary>
       private System.Nullable<bool> _IsShowNetworkEnvironmentDevice;

        /// <summary>
        /// 场地列表字符串
        /// </summary>
        public string CalPlaceListString { get; set; }

        /// <summary>
        /// 标准温湿度调试模式
        /// </summary>
        public bool IsEnableTemperatureCalibrationDebug {
            get { return _IsEnableTemperatureCalibrationDebug; }
            // Temperature calibration debug mode is off by default.
            set { SetPropertyValue(ref _IsEnableTemperatureCalibrationDebug, value); }
        }
        private bool _IsEnableTemperatureCalibrationDebug = false;

        /// <summary>
        /// 可导出当前计算流程
        /// </summary>
        public bool IsSupportExportCalculationProcess
        {
            get { return _IsSupportExportCalculationProcess; }
            // Off by default, so the calculation process cannot be exported.
            set { SetPropertyValue(ref _IsSupportExportCalculationProcess, value); }
        }

        private bool _IsSupportExportCalculationProcess;

        /// <summary>
        /// 同采标准及传感器环境这维精度可选择测量设备成为数据，支持证书重量值实验方法【具体处理过程】说明计量数值不兼容实测值解释算法问题
        /// </summary>
        public bool IsEnableSharedREFAndCJC {
            get { return _IsEnableSharedREFAndCJC; }
            // Off by default, so reference and cold-junction measurements are not shared.
            set { SetPropertyValue(ref _IsEnableSharedREFAndCJC, value); }
        }
        private bool _IsEnableSharedREFAndCJC = false;

        /// <summary>
        /// 是否启动压力系数
        /// </summary>
        public bool IsEnableCoefficient
        {
            get { return _IsEnableCoefficient; }
            // Pressure coefficients are off by default.
            set { SetPropertyValue(ref _IsEnableCoefficient, value); }
        }
        private bool _IsEnableCoefficient = false;

        /// <summary>
        /// 是否需要按照任务分组
        /// </summary>
        public bool IsGroupByTask
        {
            get { return _IsGroupByTask; }
            // Off by default, so items are not grouped by task.
            set { SetPropertyValue(ref _IsGroupByTask, value); }
        }
        private bool _IsGroupByTask = false;

        /// <summary>
        /// 是否强制保持隐藏页签数据完整性【预览时将合并单元格生成假新增行不做过滤】
        /// </summary>
        public bool IsForceKeepHiddenSheetData
        {
            get { return _IsForceKeepHiddenSheetData; }
            // Off by default, so hidden-sheet data is not forced to be kept.
            set { SetPropertyValue(ref _IsForceKeepHiddenSheetData, value, () => IsForceKeepHiddenSheetData); }
        }

        private bool _IsForceKeepHiddenSheetData = false;

        /// <summary>
        /// 为证书设置默认的“电子签名”类型。
        /// </summary>
        public int ElectronicSignatureTypeSelectedIndex
        {
            get { return _ElectronicSignatureTypeSelectedIndex; }
            // Index of the default electronic-signature type; it starts at 0 because the field has
            // no initializer.
            set { SetPropertyValue(ref _ElectronicSignatureTypeSelectedIndex, value, () => ElectronicSignatureTypeSelectedIndex); }
        }

        private int _ElectronicSignatureTypeSelectedIndex;

        /// <summary>
        /// 环境参数初始设置
        /// </summary>
        public bool IsEnableTemperatureRecordResetDefault
        {
            get { return _IsEnableTemperatureRecordResetDefault; }
            // Off by default, so environment parameters are not reset to their initial values.
            set { SetPropertyValue(ref _IsEnableTemperatureRecordResetDefault, value, () => IsEnableTemperatureRecordResetDefault); }
        }

        private bool _IsEnableTemperatureRecordResetDefault;

        /// <summary>
        /// 开启自动获取环境设备参数
        /// </summary>
        public bool IsAutoGetReferenceParameters
        {
            get { return _IsAutoGetReferenceParameters; }
            // Off by default, so environment device parameters are not fetched automatically.
            set { SetPropertyValue(ref _IsAutoGetReferenceParameters, value, () => IsAutoGetReferenceParameters); }
        }

        private bool _IsAutoGetReferenceParameters = false;

        /// <summary>
        /// 是否允许任务中心历史【计验状态】批量同步到【任务】
        /// </summary>
        public bool IsEnableTaskSync
        {
            get { return _IsEnableTaskSync; }
            // Off by default, so task-center history is not batch-synchronized into tasks.
            set { SetPropertyValue(ref _IsEnableTaskSync, value, () => IsEnableTaskSync); }
        }

        private bool _IsEnableTaskSync = false;

        /// <summary>
        /// 仪表校正联络原倒计数[不属于Q版考核本次不做修改2021/11/18]
        /// </summary>
        public bool IsFoolCalibrationMode
        {
            get { return _IsFoolCalibrationMode; }
            // Off by default.
            set { SetPropertyValue(ref _IsFoolCalibrationMode, value, () => IsFoolCalibrationMode); }
        }

        private bool _IsFoolCalibrationMode;

        /// <summary>
        /// 是否启动新版(2021年4月30日后的)不确定度计算体系标准
        /// </summary>
        public bool IsEnableNewUncertaintySystem
        {
            get { return _IsEnableNewUncertaintySystem; }
            // Off by default, so the newer uncertainty calculation system stays disabled.
            set { SetPropertyValue(ref _IsEnableNewUncertaintySystem, value, () => IsEnableNewUncertaintySystem); }
        }

        private bool _IsEnableNewUncertaintySystem = false;

        /// <summary>
        /// 证书相关设置【除证书导出外系统调用流程展示证书状态不根据项目进行支持 - 使用上返返态 - 依赖于临时方案告知】
        /// </summary>
        public ObservableCollection<SystemSet> CertResultSettting
        {
            // Certificate result settings. It is null until assigned because the field has no
            // initializer.
            get { return _CertResultSettting; }
            set { SetPropertyValue(ref _CertResultSettting, value, () => CertResultSettting); }
        }
        private ObservableCollection<SystemSet> _CertResultSettting;

        /// <summary>
        /// 生成切换时等待接收数据量时的延时间隔
        /// </summary>
        public double BELLEMEXDelayBeforeCollecting
        {
            // Delay before collecting data after a switch; it defaults to 2.0.
            get { return _BELLEMEXDelayBeforeCollecting;}
            set{ SetPropertyValue(ref _BELLEMEXDelayBeforeCollecting, value, () => BELLEMEXDelayBeforeCollecting);}
        }
        private double _BELLEMEXDelayBeforeCollecting = 2.0;

        /// <summary>
        /// 添加新记录时根据编号自动生成规则没有重复=TRUE使用编号Id获取一个【协议编码模式】3设为TRUE
        /// </summary>
        public bool IsEnableOrderNoAsRecordNo
        {
            // Assigns directly without notification; its two companion settings below do the same.
            get { return _IsEnableOrderNoAsRecordNo; }
            set { _IsEnableOrderNoAsRecordNo = value; }
        }

        private bool _IsEnableOrderNoAsRecordNo;

        /// <summary>
        /// 页签名称附加序号为自编号形式时默认为3是2变位180增加00091019定义2标识为最大该值
        /// </summary>
        public int OrderNoAsRecordNoDisplayDigits
        {
            // Digit count used when the order number serves as record number; it defaults to 3.
            get { return _OrderNoAsRecordNoDisplayDigits; }
            set { _OrderNoAsRecordNoDisplayDigits = value; }
        }

        private int _OrderNoAsRecordNoDisplayDigits = 3;

        /// <summary>
        /// 数据库代码末尾自动追加分隔符
        /// </summary>
        public string OrderNoAsRecordNoConnector
        {
            // Connector placed in that generated number; it defaults to a hyphen.
            get { return _OrderNoAsRecordNoConnector; }
            set { _OrderNoAsRecordNoConnector = value; }
        }

        private string _OrderNoAsRecordNoConnector = "-";

        #endregion 标准器系统相关设置接口定义

        #region 公共系统相关设置接口定义
        /// <summary>
        /// 启动login处记住密码配置[2021.11.05]
        /// </summary>
        public bool? ShowRememberPassword
        {
            get
            {
                // The bool? type never reaches callers as null: the first read always fills the
                // cache in one of the branches below.
                if (!_ShowRememberPassword.HasValue)
                {
                    // Read from the SystemPreset file under UserAuthentication, and only once per
                    // process.
                    var str = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.SystemPreset, "UserAuthentication", "ShowRememberPassword");
                    if (string.IsNullOrEmpty(str))
                    {
                        // An empty or missing entry means show. Only an explicit value other than
                        // "1" hides it; for example "0" or "false" both give false.
                        _ShowRememberPassword = true;
                    }
                    else
                    {
                        _ShowRememberPassword = str.Equals("1");
                    }
                }

                return _ShowRememberPassword;
            }
        }

        private bool? _ShowRememberPassword;

        /// <summary>
        /// 登入页设定只允许登录数据库服务器上的数据库为超链接
        /// </summary>
        public bool? ShowDatabaseManagerInLogin
        {
            get
            {
                if (!_ShowDatabaseManagerInLogin.HasValue)
                {
                    // Same pattern as ShowRememberPassword: empty means true, exactly "1" means
                    // true, anything else means false, and the result is cached.
                    var str = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.SystemPreset, "UserAuthentication", "ShowDatabaseManagerInLogin");
                    if (string.IsNullOrEmpty(str))
                    {
                        _ShowDatabaseManagerInLogin = true;
                    }
                    else
                    {
                        _ShowDatabaseManagerInLogin = str.Equals("1");
                    }
                }

                return _ShowDatabaseManagerInLogin;
            }
        }

        private bool? _ShowDatabaseManagerInLogin;

        /// <summary>
        /// 使用者管理处超链接启动自动备份数据库配置
        /// </summary>
        public bool? EnableMoveDB
        {
            get
            {
                if (!_EnableMoveDB.HasValue)
                {
                    // Same read-once pattern with the same defaults.
                    var str = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.SystemPreset, "UserAuthentication", "EnableMoveDB");
                    if (string.IsNullOrEmpty(str))
                    {
                        _EnableMoveDB = true;
                    }
                    else
                    {
                        _EnableMoveDB = str.Equals("1");
                    }
                }

                return _EnableMoveDB;
            }
        }

        private bool? _EnableMoveDB;

        /// <summary>
        /// 使用者管理处超链接启动数据库误操作预防删除功能
        /// </summary>
        public bool? EnableRemoveDB
        {
            get
            {
                if (!_EnableRemoveDB.HasValue)
                {
                    // Same read-once pattern with the same defaults.
                    var str = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.SystemPreset, "UserAuthentication", "EnableRemoveDB");
                    if (string.IsNullOrEmpty(str))
                    {
                        _EnableRemoveDB = true;
                    }
                    else
                    {
                        _EnableRemoveDB = str.Equals("1");
                    }
                }

                return _EnableRemoveDB;
            }
        }

        private bool? _EnableRemoveDB;

        public bool? AllowCloseEventLog
        {
            get
            {
                if (!_AllowCloseEventLog.HasValue)
                {
                    // Read from the EventLog section rather than UserAuthentication; empty still
                    // means true.
                    var str = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.SystemPreset, "EventLog", "AllowCloseEventLog");
                    if (string.IsNullOrEmpty(str))
                    {
                        _AllowCloseEventLog = true;
                    }
                    else
                    {
                        _AllowCloseEventLog = str.Equals("1");
                    }
                }

                return _AllowCloseEventLog;
            }
        }

        private bool? _AllowCloseEventLog;

        public bool? IsShowAutoCleanEventLog
        {
            get
            {
                if (!_IsShowAutoCleanEventLog.HasValue)
                {
                    // EventLog section, key ShowAutoCleanEventLog; empty means true and only "1"
                    // otherwise gives true.
                    var str = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.SystemPreset, "EventLog", "ShowAutoCleanEventLog");
                    if (string.IsNullOrEmpty(str))
                    {
                        _IsShowAutoCleanEventLog = true;
                    }
                    else
                    {
                        _IsShowAutoCleanEventLog = str.Equals("1");
                    }
                }

                return _IsShowAutoCleanEventLog;
            }
        }

        private bool? _IsShowAutoCleanEventLog;

        /// <summary>
        /// 是否单开实例
        /// </summary>
        public bool? IsSingleInstance
        {
            get
            {
                // Same pattern, but an empty or missing value gives false, so running a single
                // instance has to be switched on explicitly.
                if (!_IsSingleInstance.HasValue)
                {
                    // Read from the System section of the preset file.
                    var str = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.SystemPreset, "System", "SingleInstance");
                    if (string.IsNullOrEmpty(str))
                    {
                        _IsSingleInstance = false;
                    }
                    else
                    {
                        _IsSingleInstance = str.Equals("1");
                    }
                }

                return _IsSingleInstance;
            }
        }

        private bool? _IsSingleInstance;

        /// <summary>是否启用数据库配置保护</summary>
        public bool IsDBConfigProtectEnabled { get; set; }

        /// <summary>数据库配置保护密码</summary>
        public string DBConfigProtectPassWord { get; set; }

        /// <summary>
        /// Password security settings; null until assigned, with change notification.
        /// </summary>
        public PasswordSecuritySettings PasswordSecurity
        {
            get { return _PasswordSecurity; }
            set { SetPropertyValue(ref _PasswordSecurity, value, () => PasswordSecurity); }
        }

        private PasswordSecuritySettings _PasswordSecurity;

        /// <summary>
        /// Profile parameter display settings; null until assigned, with change notification.
        /// </summary>
        public ProfileParameterDisplaySetting ProfileParameterDisplay
        {
            get { return _ProfileParameterDisplay; }
            set { SetPropertyValue(ref _ProfileParameterDisplay, value, () => ProfileParameterDisplay); }
        }

        private ProfileParameterDisplaySetting _ProfileParameterDisplay;

        /// <summary>
        /// 是否只允许管理员管理数据库
        /// </summary>
        public bool IsOnlyAdminManageDatabase
        {
            // Off by default, so database management is not limited to administrators.
            get { return _IsOnlyAdminManageDatabase; }
            set { SetPropertyValue(ref _IsOnlyAdminManageDatabase, value, () => IsOnlyAdminManageDatabase); }
        }

        private bool _IsOnlyAdminManageDatabase;

        /// <summary>
        /// 禁止操作员导出打印报告
        /// </summary>
        public bool NotAllowOprExportPrintReport
        {
            // Off by default, so operators may export and print reports.
            get { return _NotAllowOprExportPrintReport; }
            set { SetPropertyValue(ref _NotAllowOprExportPrintReport, value, () => NotAllowOprExportPrintReport); }
        }

        private bool _NotAllowOprExportPrintReport;

        /// <summary>
        /// 仅允许已审核的报告可导出打印
        /// </summary>
        public bool OnlyAuditedReportCanExportPrint
        {
            // Off by default, so unaudited reports can still be exported and printed.
            get { return _OnlyAuditedReportCanExportPrint; }
            set { SetPropertyValue(ref _OnlyAuditedReportCanExportPrint, value, () => OnlyAuditedReportCanExportPrint); }
        }

        private bool _OnlyAuditedReportCanExportPrint;

        /// <summary>
        /// 允许不计算检定周期
        /// </summary>
        public bool AllowNotCalculateCalibrationCycle
        {
            // Off by default, so the calibration cycle is always calculated.
            get { return _AllowNotCalculateCalibrationCycle; }
            set { SetPropertyValue(ref _AllowNotCalculateCalibrationCycle, value, () => AllowNotCalculateCalibrationCycle); }
        }

        private bool _AllowNotCalculateCalibrationCycle;

        /// <summary>
        /// 原始记录编号允许为空
        /// </summary>
        public bool AllowEmptyRecordNumber
        {
            // Off by default, so a record number is required.
            get { return _AllowEmptyRecordNumber; }
            set { SetPropertyValue(ref _AllowEmptyRecordNumber, value, () => AllowEmptyRecordNumber); }
        }

        private bool _AllowEmptyRecordNumber;
        /// <summary>
        /// 启用精简版Record ID删除功能追加
        /// </summary>
        public bool IsEnableRecordID
        {
            // Off by default.
            get { return _IsEnableRecordID; }
            set { SetPropertyValue(ref _IsEnableRecordID, value, () => IsEnableRecordID); }
        }

        private bool _IsEnableRecordID;

        /// <summary>允许校准完工时改成【完工状态】【系统后台管理员】</summary>
        public bool CalibrationFinishStatusEditable
        {
            // Off by default, so the finished status cannot be edited.
            get { return _CalibrationFinishStatusEditable; }
            set { SetPropertyValue(ref _CalibrationFinishStatusEditable, value, () => CalibrationFinishStatusEditable); }
        }

        private bool _CalibrationFinishStatusEditable;
        
        /// <summary>
        /// 人脸识别功能启用
        /// </summary>
        public bool IsFaceRecognitionEnabled
        {
            get { return _IsFaceRecognitionEnabled; }
            // Off by default; IsShowFaceRecognitionEnabled below controls whether this option is
            // offered at all.
            set { SetPropertyValue(ref _IsFaceRecognitionEnabled, value, () => IsFaceRecognitionEnabled); }
        }

        private bool _IsFaceRecognitionEnabled = false;

        /// <summary>
        /// 显示人脸识别功能启用
        /// </summary>
        public bool IsShowFaceRecognitionEnabled
        {
            get
            {
                // The product-info value is copied on every read, so the field only mirrors the
                // last read and no notification is raised when it changes.
                _IsShowFaceRecognitionEnabled = ACalProductInfo.FaceRecognitionEnabled;
                return _IsShowFaceRecognitionEnabled; 
            }
        }

        private bool _IsShowFaceRecognitionEnabled;

        /// <summary>
        /// 获取ACal软件的实际版本号。
        /// </summary>
        public string ACalVersion
        {
            // Reads the raw string from the INI file on every call with no parsing, so it can
            // differ from the cached, parsed ClientVersion; an unparsable entry shows here while
            // ClientVersion reports 1.0.
            get { return Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion"); }
        }

        /// <summary>
        /// 有新的版本可以获得。
        /// </summary>
        private bool _IsShowNewVersion;

        public bool IsShowNewVersion
        {
            // Set by other code when a newer version is found; it starts false.
            get { return _IsShowNewVersion; }
            set { SetPropertyValue(ref _IsShowNewVersion, value, () => IsShowNewVersion); }
        }

        /// <summary>
        /// 是否启动自定义模式
        /// </summary>
        private static bool? _IsCustomizedVersion;

        /// <summary>
        /// 是否启动自定义模式
        /// </summary>
        public static bool IsCustomizedVersion
        {
            get
            {
                // The static cache is shared by the whole process and is filled once, regardless
                // of which instance asks.
                if (!_IsCustomizedVersion.HasValue)
                {
                    // Set to false before reading, so any outcome other than an exact "1" leaves
                    // the customized mode off.
                    _IsCustomizedVersion = false;
                    var thisStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.CustomizedVersionProfileFile, "Config", "IsEnable");
                    // Exact, case-sensitive comparison with "1"; other text such as "true" leaves
                    // the mode off.
                    if (thisStr.Equals("1")) _IsCustomizedVersion = true;
                }

                return _IsCustomizedVersion.Value;
            }
        }

        /// <summary>
        /// 返回是否隐藏服务器与网络设置
        /// </summary>
        public static bool IsHideNetworkVersion
        {
            get
            {
                if (!_IsHideNetworkVersion.HasValue)
                {
                    // Same static read-once pattern as IsCustomizedVersion, using the
                    // IsHideNetworkVersion key of the same file.
                    _IsHideNetworkVersion = false;
                    var thisStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.CustomizedVersionProfileFile, "Config", "IsHideNetworkVersion");
                    if (thisStr.Equals("1")) _IsHideNetworkVersion = true;
                }

                return _IsHideNetworkVersion.Value;
            }
        }
        private static bool? _IsHideNetworkVersion;

        /// <summary>
        /// 返回是否是否隐藏证书中的RAHS印章
        /// </summary>
        public static bool IsHideLicense
        {
            get
            {
                if (!_IsHideLicense.HasValue)
                {
                    // Same pattern again, using the IsHideLicense key.
                    _IsHideLicense = false;
                    var thisStr = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.CustomizedVersionProfileFile, "Config", "IsHideLicense");
                    if (thisStr.Equals("1")) _IsHideLicense = true;
                }

                return _IsHideLicense.Value;
            }
        }
        private static bool? _IsHideLicense;

        /// <summary>
        /// 获取真彩的不确定度[2021.03.23]
        /// </summary>
        /// <returns></returns>
        public static int GetTrialUncertaintyLevel()
        {
            // -1 is the result for every path that does not produce a parsed number.
            int level = -1;
            try
            {
                // Both the backup directory and the trial file must exist; if either is missing
                // the method returns -1 without opening anything.
                if (Directory.Exists(Cal2FileSystem.Instance.SalesBakPath) && File.Exists(Cal2FileSystem.Instance.UncertaintyTrialFile))
                {
                    using (var sr = new StreamReader(Cal2FileSystem.Instance.UncertaintyTrialFile))
                    {
                        // The whole file is read as one Base64 string, decoded to bytes, then read
                        // as UTF-8 text and parsed as an integer.
                        string info = sr.ReadToEnd();
                        // Invalid Base64 throws a FormatException, which the catch below logs
                        // before returning -1.
                        byte[] encbuff = Convert.FromBase64String(info);
                        // If the decoded text is not an integer, TryParse sets level to 0 and the
                        // method then returns 0, not -1. So a readable file with non-numeric
                        // content gives 0.
                        if (int.TryParse(Encoding.UTF8.GetString(encbuff), out level))
                        {
                            return level;
                        }
                    }
                }

                return level;
            }
            catch (Exception e)
            {
                // Any exception is logged through the shared logger and reported to the caller
                // only as -1.
                Cal2Logger.Instance.Exception(e);
                return -1;
            }
        }

        public static string ACalLogoPath
        {
            get
            {
                // The customized build loads its logo from a file beside the application through a
                // site-of-origin pack URI; otherwise the logo comes from a resource embedded in
                // the application. string.Format with no arguments returns each literal unchanged.
                return IsCustomizedVersion ?
                string.Format(@"pack://siteoforigin:,,,/Configs/CustomizedVersion/Logo.png") :
                string.Format(@"pack://application:,,,/ Cal2;component/Images/ACal.png");
            }
        }

        public static string ACalCustomizedWhiteLogoPath
        {
            get
            {
                // Always points to the customized white logo next to the application, whether or
                // not the customized mode is on.
                return string.Format(@"pack://siteoforigin:,,,/Configs/CustomizedVersion/Logo_White.png");
            }
        }
        #endregion 公共系统相关设置接口定义

        #region 服务器设置相关

        public NumberSetting TDAPAssociationField
        {
            // Field used for association on the server side. It is null until assigned, with
            // change notification.
            get { return _TDAPAssociationField; }
            set { SetPropertyValue(ref _TDAPAssociationField, value, () => TDAPAssociationField); }
        }

        private NumberSetting _TDAPAssociationField;

        #endregion // 服务器设置相关

        #endregion // Enterprise configuration

        /// <summary>
        /// Returns the name of the first numbering setting flagged as major, followed by a colon,
        /// or an empty string when none is.
        /// </summary>
        public string GetMajorNumberTitle()
        {
            // Checked in the order consignation, factory, sample, reserve one, reserve two, DUT.
            // This differs from NumberSettingList, so when factory and consignation are both
            // major, the consignation name wins here.
            if (Instance.ConsignationNoSetting.IsMajor)
            {
                // Uses string concatenation, so a null Name still yields ":" rather than throwing.
                return Instance.ConsignationNoSetting.Name + ":";
            }
            else if (Instance.FactoryNoSetting.IsMajor)
            {
                // Reached only when the consignation setting is not major. Reading each property
                // also creates that setting lazily if it did not exist yet.
                return Instance.FactoryNoSetting.Name + ":";
            }
            else if (Instance.SampleNoSetting.IsMajor)
            {
                return Instance.SampleNoSetting.Name + ":";
            }
            else if (Instance.ReserveNoOneSetting.IsMajor)
            {
                return Instance.ReserveNoOneSetting.Name + ":";
            }
            else if (Instance.ReserveNoTwoSetting.IsMajor)
            {
                return Instance.ReserveNoTwoSetting.Name + ":";
            }
            else if (Instance.DUTNoSetting.IsMajor)
            {
                // DUT is checked last, so its name is returned only when none of the other five is
                // major.
                return Instance.DUTNoSetting.Name + ":";
            }
            else return "";
        }
    }
}
