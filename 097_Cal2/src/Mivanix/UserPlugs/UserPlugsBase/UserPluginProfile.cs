/*
 * Holds the user plugin's settings and per-call parameters as static state, and works out the file
 * paths used to exchange requests and responses with the host through a shared folder. Initialize
 * parses the command line and calls LoadProfile, which reads the feature flags, command names and
 * the exchange folder from an INI profile. Most path getters run CheckDataExchangePath, so they
 * work only after that folder and the session ID are set. RequestID and DataExchangePath are per
 * thread, so UpdateDataExchangePath can send concurrent requests to separate subfolders. The other
 * helpers read and write JSON text, build XML result files for record, certificate and
 * record-number uploads, and read the version and icon of the plugin executable.
 */
using System;
using Cal2.Util;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Media;


namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// Every member is static, so all of these settings are shared across the process except the
    /// two thread-local values, RequestID and DataExchangePath.
    /// </summary>
    public class UserPluginProfile
    {
        /// <summary>
        /// 新的用户ID或登录账户,组态传过来的是登录账户，使用INI登录返回的是LoginName，使用安全登录传过来的是UserID
        /// </summary>
        public static string NewUserID = "";// 添加新的登录界面后，传参不一定是UPN了

        /// <summary>
        /// 当前用户姓名，
        /// </summary>
        public static string CurrentUser = "";
        /// <summary>
        /// Filled by Initialize from the LoginUser section of the current-login info file when that
        /// file exists. UserNameOfCurrentUser is replaced only by a non-empty UserName entry, while
        /// the department, job number, telephone and position fields below take whatever the read
        /// returns, with no emptiness check.
        /// </summary>
        public static string UserNameOfCurrentUser = "";
        public static string DepartmentOfCurrentUser = "";
        public static string JobNumberOfCurrentUser = "";
        public static string TelephoneOfCurrentUser = "";
        public static string PositionOfCurrentUser = "";
        /// <summary>
        /// Read as raw text from the same LoginUser section and overwritten on each Initialize that
        /// finds the file; this class does not parse it.
        /// </summary>
        public static string ThirdPartyPlatformAccountInfo = string.Empty;
        /// <summary>
        /// ACal会话ID
        /// </summary>
        public static string ACalSessionID = "";
        /// <summary>
        /// Each thread sees its own value, starting as an empty string, so a request ID set while
        /// handling one request does not carry over to another thread. Initialize sets it from the
        /// JSON in args[6] or clears it.
        /// </summary>
        private static readonly System.Threading.ThreadLocal<string> _RequestID = new System.Threading.ThreadLocal<string>(() => "");
        public static string RequestID
        {
            get { return _RequestID.Value; }
            set { _RequestID.Value = value; }
        }
        /// <summary>
        /// Clears only the calling thread's value; other threads keep theirs.
        /// </summary>
        public static void ResetRequestID()
        {
            RequestID = "";
        }

        /// <summary>
        /// 指令,为与组态交互时的指令
        /// </summary>
        public static string FuncCode = "";
        /// <summary>
        /// 送检单类型ID,送检单类型传到本程序用户插件进行查询,由组态选择的送检单类型,如果返回的UUT的类型与选择的不吻合,需要弹出对话框提取警告
        /// </summary>
        public static int UUTTypeID = 0;

        /// <summary>
        /// 条码数据,与不同的条码数据,返回不同的送检单
        /// </summary>
        public static string UUTBarCodeData = "";

        /// <summary>
        /// 配置文件
        /// </summary>
        public static string ProfileFile = "";

        /// <summary>
        /// 业务类型.来自于组态
        /// </summary>
        public static int BusinessType = 200;

        /// <summary>
        /// 本插件是否启用
        /// </summary>
        public static bool Enabled = false;

        /// <summary>
        /// 是否使用Python引擎
        /// </summary>
        public static bool PythonEngine = false;

        /// <summary>
        /// 是否启用送检单检索
        /// </summary>
        public static bool EnabledSerachUserUUT = false;

        /// <summary>
        /// 是否启用内置浏览器
        /// </summary>
        public static bool EnabledBrowser = false;

        /// <summary>
        /// 是否启用预置查询界面(预置查询界面,弹出输出框,或者通过消息传过来的条码可以直接查询)
        /// </summary>
        public static bool Enabled_Preset_SearchUUT_Window = false;

        /// <summary>
        /// 是否启用自动保存送检单
        /// </summary>
        public static bool EnabledAutoSaveUUT = false;

        /// <summary>
        /// 是否启用证书上载
        /// </summary>
        public static bool EnabledUploadCertificate = false;

        /// <summary>
        /// 是否启用记录上载
        /// </summary>
        public static bool EnabledUploadRecord = false;

        /// <summary>
        /// 上传记录文件，完成后是否要弹出提示
        /// </summary>
        public static bool PopupAfterFinishUploadRecord = true;

        /// <summary>
        /// 是否启用条码查询
        /// </summary>
        public static bool EnabledBarcodeQuery = false;

        /// <summary>
        /// 是否启用记录编号
        /// </summary>
        public static bool EnabledGetRecordNo = false;

        /// <summary>
        /// 是否启用上传Excel记录文件
        /// </summary>
        public static bool EnabledUploadExcelRecordFile = false;

        /// <summary>
        /// 上传Excel记录文件的模式
        /// </summary>
        public static ExcelFileUploadMode RecordFileUploadModel = ExcelFileUploadMode.ACalServer;

        /// <summary>
        /// 上传Excel证书文件的模式
        /// </summary>
        public static ExcelFileUploadMode CertificateFileUploadModel = ExcelFileUploadMode.ACalServer;

        /// <summary>
        /// 是否启用上传Excel证书文件
        /// </summary>
        public static bool EnabledUploadExcelCertFile = false;

        /// <summary>
        /// 是否启用电子签名
        /// </summary>
        public static bool EnabledGetElectricSignaturePicture = false;

        /// <summary>
        /// 电子签名时是否按照业务类型过滤
        /// </summary>
        public static bool EnabledGetElectricSignaturePictureByBusinessType = false;

        /// <summary>
        /// 是否启用获取证书电子链接
        /// </summary>
        public static bool EnabledGetCertQRCodeLink = false;

        /// <summary>
        /// 启用扩展字段，检测器扩展字段有统一的描述信息，可由组态进行检测器页面的显示配置。
        /// </summary>
        public static bool EnabledDutExtendFields = false;

        /// <summary>
        /// 获取实验室设备台账
        /// </summary>
        public static bool EnabledGetLabDevice = false;

        /// <summary>
        /// 是否启用获取计量标准台账列表
        /// </summary>
        public static bool EnabledGetMeasurementStandard = false;

        /// <summary>
        /// 用户插件的可执行文件完整路径
        /// </summary>
        public static string EntryProgram = "";

        /// <summary>
        /// 内置浏览器程序入口路径，相对于用户插件安装目录的相对路径
        /// </summary>
        public static string BrowserAppEntry = "BrowserUserPlugin\\BrowserUserPluginApp.exe";

        /// <summary>
        /// 用户插件的版本号
        /// </summary>
        public static string UserPluginVersion = string.Empty;

        /// <summary>
        /// 用户插件可执行文件所提取的图标
        /// </summary>
        public static System.Windows.Media.ImageSource UserPluginIcon = null;

        /// <summary>
        /// 数据交换文件路径(含ACalSessionID)
        /// </summary>
        public static string DataExchangePathACalSessionID = "";

        /// <summary>
        /// The factory runs the first time a thread reads the value without having set it. A thread
        /// that first reads after LoadProfile therefore starts in the session folder, while one
        /// that read earlier keeps the empty string it got then.
        /// </summary>
        private static readonly System.Threading.ThreadLocal<string> _DataExchangePath = new System.Threading.ThreadLocal<string>(() => DataExchangePathACalSessionID);
        public static string DataExchangePath
        {
            get { return _DataExchangePath.Value; }
            set { _DataExchangePath.Value = value; }
        }
        /// <summary>
        /// Puts the calling thread back in the session folder that LoadProfile computed, dropping
        /// any request subfolder.
        /// </summary>
        public static void ResetDataExchangePath()
        {
            // 初始化用户当前配置路径，使其与设置路径一致
            DataExchangePath = DataExchangePathACalSessionID;
        }
        /// <summary>
        /// Points the calling thread's exchange folder at a per-request subfolder and returns it.
        /// Example: session folder D:\Exchange\S1\ with RequestID r1 gives D:\Exchange\S1\r1, and
        /// an empty RequestID leaves D:\Exchange\S1\. It does not create the folder; getters that
        /// call CheckDataExchangePath create it when they are first used.
        /// </summary>
        public static string UpdateDataExchangePath()
        {
            // Resetting first stops repeated calls from nesting one request folder inside another.
            ResetDataExchangePath();
            if (!string.IsNullOrEmpty(RequestID))
            {
                // 更新并添加请求ID子目录
                DataExchangePath = Path.Combine(DataExchangePathACalSessionID, RequestID);
            }
            return DataExchangePath;
        }


        #region 与组态交互的文件路径

        /// <summary>
        /// Initialize compares FuncCode with this name to decide which extra arguments to parse.
        /// LoadProfile fills it from the profile, or uses a default when the entry is empty.
        /// </summary>
        public static string GetUUTByBarcode_Interface_Name = "";   //依据条码查询送检单的命令定义

        /// <summary>
        /// Cache for the getter below. It is a plain static shared by all threads, and once filled
        /// it is not worked out again when the thread's DataExchangePath changes.
        /// </summary>
        private static string _GetUUTByBarcode_Interface_ResponseFileName = "";

        public static string GetUUTByBarcode_Interface_ResponseFileName
        {
            get
            {
                //这个接口已经被GetUUTByBarcode_Interface_NewResponseFileName
                CheckDataExchangePath();
                // On first use the profile entry is appended to DataExchangePath with no
                // separator, which relies on the trailing backslash LoadProfile adds. If no file
                // exists at that path yet, the default name in the same folder is used instead.
                // Example: folder D:\Exchange\S1\ and an empty entry give the folder itself, which
                // File.Exists rejects, so the result is
                // D:\Exchange\S1\GetUUTByBarcodeResponse.xml.
                if (string.IsNullOrEmpty(_GetUUTByBarcode_Interface_ResponseFileName))
                {
                    _GetUUTByBarcode_Interface_ResponseFileName = DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "GetUUTByBarcode_Interface_ResponseFileName");
                    if (!File.Exists(_GetUUTByBarcode_Interface_ResponseFileName))
                    {
                        _GetUUTByBarcode_Interface_ResponseFileName = Path.Combine(DataExchangePath, "GetUUTByBarcodeResponse.xml");
                    }
                }
                return _GetUUTByBarcode_Interface_ResponseFileName;
            }
        }

        /// <summary>
        /// Cache for the getter below, shared by all threads and filled on first read.
        /// </summary>
        private static string _GetUUTByBarcode_Interface_NewResponseFileName = "";//GetUUTByBarcodeJsonResponse.xml

        /// <summary>
        ///应答送检单文件名，扩展报文函数GetUUTByBarcode返回的数据文件,xml存放是json,(触发用户插件接口应答文件之一)
        /// </summary>
        public static string GetUUTByBarcode_Interface_NewResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                if (string.IsNullOrEmpty(_GetUUTByBarcode_Interface_NewResponseFileName))
                {
                    // The same first-read rule applies: the configured name is kept only if that
                    // file already exists when the getter is first read. After that the value
                    // stays fixed for the process, even for requests that use other RequestID
                    // folders.
                    _GetUUTByBarcode_Interface_NewResponseFileName = DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "GetUUTByBarcode_Interface_NewResponseFileName");
                    if (!File.Exists(_GetUUTByBarcode_Interface_NewResponseFileName))
                    {
                        _GetUUTByBarcode_Interface_NewResponseFileName = Path.Combine(DataExchangePath, "GetUUTByBarcodeJsonResponse.xml");
                    }
                }
                return _GetUUTByBarcode_Interface_NewResponseFileName;
            }
        }

        /// <summary>
        /// 接收检索送检单的命令定义
        /// </summary>
        public static string SearchUUT_Interface_Name = "";

        /// <summary>
        /// 接口的描述信息
        /// </summary>
        public static string SearchUUT_Interface_Caption = "";

        public const string FUNC_PARAMS_SEARCH_ONLY_WITHOUT_SUPPLEMENT = "SearchOnlyWithoutSupplement";

        /// <summary>
        /// 应答送检单文件名，扩展报文函数SearchUUT返回的数据文件(触发用户插件接口应答文件之一)
        /// </summary>
        private static string _SearchUUT_Interface_ResponseFileName = "";//应答送检单文件名
        public static string SearchUUT_Interface_ResponseFileName
        {
            get
            {
                //这个接口已经被SearchUUT_Interface_NewResponseFileName接口覆盖
                CheckDataExchangePath();
                // The configured name survives only if the file exists at first read; otherwise
                // the default SearchUUTResponse.xml in the current folder is cached.
                if (string.IsNullOrEmpty(_SearchUUT_Interface_ResponseFileName))
                {
                    _SearchUUT_Interface_ResponseFileName = (DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "SearchUUT_Interface_ResponseFileName"));
                    if (!File.Exists(_SearchUUT_Interface_ResponseFileName))
                    {
                        _SearchUUT_Interface_ResponseFileName = Path.Combine(DataExchangePath, "SearchUUTResponse.xml");
                    }
                }
                return _SearchUUT_Interface_ResponseFileName;
            }
        }

        private static string _SearchUUT_Interface_NewResponseFileName = "";

        /// <summary>
        /// 应答送检单文件名，扩展报文函数SearchUUT返回的数据文件(触发用户插件接口应答文件之一)
        /// </summary>
        public static string SearchUUT_Interface_NewResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                if (string.IsNullOrEmpty(_SearchUUT_Interface_NewResponseFileName))
                {
                    // Same as the legacy name above, with its own default file name when nothing
                    // exists at the configured path.
                    _SearchUUT_Interface_NewResponseFileName = (DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "SearchUUT_Interface_NewResponseFileName"));
                    if (!File.Exists(_SearchUUT_Interface_NewResponseFileName))
                    {
                        _SearchUUT_Interface_NewResponseFileName = Path.Combine(DataExchangePath, "SearchUUTJsonResponse.xml");
                    }
                }
                return _SearchUUT_Interface_NewResponseFileName;
            }
        }

        #region 以条件检索送检单
        /// <summary>
        /// 接收以条件检索送检单的命令定义
        /// </summary>
        public const string SearchUUTByCondition_Interface_Name = "SearchUUTByCondition";

        /// <summary>
        /// 是否启用以条件检索送检单
        /// </summary>
        public static bool EnabledSearchUUTByCondition = false;

        /// <summary>
        /// 以条件检索送检单
        /// </summary>
        /// <remarks>
        /// 通常组态内用户插件编辑窗口会输入条件，通过第三方系统的接口返回一个条件列表列出满足条件的送检单，然后组态内用户插件编辑窗口再通过询问接口获取这个列表、由组态选择一个送检单写入ACal的原始记录表和原始记录表附表
        /// </remarks>
        public static string SearchUUTByCondition_Interface_JsonRequestFileName
        {
            get
            {
                CheckDataExchangePath();
                // Worked out on every read from the current thread's DataExchangePath, with no
                // cache, so after UpdateDataExchangePath it lands in the request subfolder.
                return Path.Combine(DataExchangePath, "SearchUUTByConditionRequest.json");
            }
        }

        /// <summary>
        /// 应答送检单列表
        /// </summary>
        public static string SearchUUTByCondition_Interface_ResponseFileName
        {
            get
            {
                // This getter does not call CheckDataExchangePath, so it neither creates the
                // folder nor throws before Initialize. With an empty folder, Path.Combine returns
                // just the file name, which is relative to the working directory.
                return Path.Combine(DataExchangePath, "SearchUUTByConditionResponse.xml");
            }
        }
        #endregion

        #region 检索订单信息
        /// <summary>
        /// 接收检索订单信息的命令定义
        /// </summary>
        public const string SearchOrderInfo_Interface_Name = "SearchOrderInfo";

        /// <summary>
        /// 是否启用检索订单信息
        /// </summary>
        public static bool EnableSearchOrderInfo = false;

        /// <summary>
        /// 订单编号,为组态传过来的订单编号,将订单编号传到本程序用户插件进行查询,返回订单送检单列表
        /// </summary>
        public static string SearchOrderInfo_Interface_OrderNumber = "";

        /// <summary>
        /// 应答送检单列表,过滤订单号，以订单号进行送检单过滤
        /// </summary>
        public static string SearchOrderInfo_Interface_ResponseFileName
        {
            get
            {
                // Like the condition-search response name, this is built without
                // CheckDataExchangePath and without a cache.
                return Path.Combine(DataExchangePath, "SearchOrderInfoResponse.xml");
            }
        }
        #endregion

        #region 证书上载
        /// <summary>
        /// 接收证书上载的命令定义
        /// </summary>
        public static string BuildCertificate_Interface_Name = "";

        /// <summary>
        /// Root element names for response XML documents; this class does not read them itself.
        /// </summary>
        public const string SEARCHUUT_INTERFACE_RESPONSEXMLFILE_ROOTNODENAME = "UserPlugin_UUTResponse_Msg";
        public const string SEARCHORDERINFO_INTERFACE_RESPONSEXMLFILE_ROOTNODENAME = "UserPlugin_OrderInfoResponse_Msg";

        /// <summary>
        /// 存放送检单生成证书的请求数据文件
        /// </summary>
        private static string _BuildCertificate_Interface_RequestFileName = "";
        public static string BuildCertificate_Interface_RequestFileName
        {
            get
            {
                CheckDataExchangePath();
                if (string.IsNullOrEmpty(_BuildCertificate_Interface_RequestFileName))
                {
                    // If the request file does not exist yet on first read, the default
                    // BuildCertificateRequest.xml is cached and the profile entry is ignored from
                    // then on.
                    _BuildCertificate_Interface_RequestFileName = DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "BuildCertificate_Interface_RequestFileName");
                    if (!File.Exists(_BuildCertificate_Interface_RequestFileName))
                    {
                        _BuildCertificate_Interface_RequestFileName = Path.Combine(DataExchangePath, "BuildCertificateRequest.xml");
                    }
                }
                return _BuildCertificate_Interface_RequestFileName;
            }
        }

        /// <summary>
        /// 存放送检单生成证书的请求数据json文件
        /// </summary>
        public static string BuildCertificate_Interface_JsonRequestFileName
        {
            get
            {
                CheckDataExchangePath();
                // Not cached, unlike the XML request name above, so it follows the current
                // thread's folder, including any request subfolder.
                return Path.Combine(DataExchangePath, "BuildCertificateRequest.json");
            }
        }

        private static string _BuildCertificate_Interface_ResponseFileName = "";//应答送检单文件名
        /// <summary>
        /// 返回证书发布结果文件名,包含内容：[证书编号，送检单编号、记录编号]，
        /// </summary>
        public static string BuildCertificate_Interface_ResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                // BuildCertificateResponseXmlFile deletes and then rewrites this path, so once
                // cached the same file is reused for later responses in the process.
                if (string.IsNullOrEmpty(_BuildCertificate_Interface_ResponseFileName))
                {
                    _BuildCertificate_Interface_ResponseFileName = DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "BuildCertificate_Interface_ResponseFileName");
                    if (!File.Exists(_BuildCertificate_Interface_ResponseFileName))
                    {
                        _BuildCertificate_Interface_ResponseFileName = Path.Combine(DataExchangePath, "BuildCertificateResponse.xml");
                    }
                }
                return _BuildCertificate_Interface_ResponseFileName;
            }
        }

        /// <summary>
        /// 返回证书发布结果文件名(JSON格式),包含内容：[证书编号，送检单编号、记录编号]，
        /// </summary>
        public static string BuildCertificate_Interface_JsonResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "BuildCertificateResponse.json");
            }
        }
        #endregion

        #region 记录上载
        /// <summary>
        /// 接收记录上载的命令定义
        /// </summary>
        public static string UploadRecord_Interface_Name = "";

        /// <summary>
        /// 存放送检单生成记录的请求数据文件
        /// </summary>
        private static string _UploadRecord_Interface_RequestFileName = "";
        public static string UploadRecord_Interface_RequestFileName
        {
            get
            {
                CheckDataExchangePath();
                if (string.IsNullOrEmpty(_UploadRecord_Interface_RequestFileName))
                {
                    _UploadRecord_Interface_RequestFileName = (DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "UploadRecord_Interface_RequestFileName"));
                    if (!File.Exists(_UploadRecord_Interface_RequestFileName))
                    {
                        _UploadRecord_Interface_RequestFileName = Path.Combine(DataExchangePath, "BuildCertificateRequest.xml");
                    }
                }
                return _UploadRecord_Interface_RequestFileName;
            }
        }

        /// <summary>
        /// 存放送检单生成记录的请求数据json文件
        /// </summary>
        public static string UploadRecord_Interface_JsonRequestFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "BuildCalReocrdRequest.json");
            }
        }

        private static string _UploadRecord_Interface_ResponseFileName = "";//应答送检单文件名
        /// <summary>
        /// 返回记录发布结果文件名,包含内容：["记录ID", "记录编号", "发布原因说明"]array
        /// </summary>
        public static string UploadRecord_Interface_ResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                // BuildRecordResponseXmlFile deletes and rewrites this path; the cached name stays
                // in use for later uploads.
                if (string.IsNullOrEmpty(_UploadRecord_Interface_ResponseFileName))
                {
                    _UploadRecord_Interface_ResponseFileName = DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "UploadRecord_Interface_ResponseFileName");
                    if (!File.Exists(_UploadRecord_Interface_ResponseFileName))
                    {
                        _UploadRecord_Interface_ResponseFileName = Path.Combine(DataExchangePath, "UploadRecordResponse.xml");
                    }
                }
                return _UploadRecord_Interface_ResponseFileName;
            }
        }

        /// <summary>
        /// 返回记录发布结果文件名(JSON格式),包含内容：["记录ID", "记录编号", "发布原因说明"]array
        /// </summary>
        public static string UploadRecord_Interface_JsonResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                // Not cached, so each read follows the current thread's folder.
                return Path.Combine(DataExchangePath, "UploadRecordResponse.json");
            }
        }
        #endregion

        #region 电子签章
        /// <summary>
        /// 接收电子签章的命令定义
        /// </summary>
        public static string GetElectricSignature_Interface_Name = "";

        /// <summary>
        /// 返回的签名图片路径
        /// </summary>
        private static string _ElectricSignaturePicturePath = "";
        public static string ElectricSignaturePicturePath
        {
            get
            {
                CheckDataExchangePath();
                // The default file name used when nothing exists at the configured path has no
                // extension.
                if (string.IsNullOrEmpty(_ElectricSignaturePicturePath))
                {
                    _ElectricSignaturePicturePath = DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "ElectricSignaturePicturePath");
                    if (!File.Exists(_ElectricSignaturePicturePath))
                    {
                        _ElectricSignaturePicturePath = Path.Combine(DataExchangePath, "ElectricSignaturePicturePath");
                    }
                }
                return _ElectricSignaturePicturePath;
            }
        }
        #endregion

        #region 获取记录编号
        /// <summary>
        /// 接收获取记录编号的命令定义
        /// </summary>
        public static string GetRecordNo_Interface_Name = "";

        /// <summary>
        /// 送检单ID附带的编号数量
        /// </summary>
        public static double GetRecordNo_Interface_RecordNoCount = 1;

        private static string _GetRecordNo_Interface_ResponseFileName = "";
        public static string GetRecordNo_Interface_ResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                // BuildRecordNoResponseXmlFile writes its result to the name cached here.
                if (string.IsNullOrEmpty(_GetRecordNo_Interface_ResponseFileName))
                {
                    _GetRecordNo_Interface_ResponseFileName = DataExchangePath + INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "GetRecordNo_Interface_ResponseFileName");
                    if (!File.Exists(_GetRecordNo_Interface_ResponseFileName))
                    {
                        _GetRecordNo_Interface_ResponseFileName = Path.Combine(DataExchangePath, "GetRecordNoResponse.xml");
                    }
                }
                return _GetRecordNo_Interface_ResponseFileName;
            }
        }
        #endregion

        #region 获取证书二维码链接
        /// <summary>
        /// 接收获取证书二维码链接的命令定义
        /// </summary>
        public static string GetCertQRCodeLink_Interface_Name = "";

        /// <summary>
        /// 获取证书二维码链接
        /// </summary>
        /// <remarks>
        /// 通常此功能用于证书电子发布的二维码链接数据生成、比如第三方系统数据库保存了电子证书的分享链接，也就是一个可以在浏览器(手机浏览器或者电脑浏览器)中打开、显示证书对应的送检单对应的UUT出厂编号下某个检定规程获得证书网页、并由该网页在线打开对应的PDF证书的链接
        /// </remarks>
        public static string GetCertQRCodeLink_Interface_JsonRequestFileName
        {
            get
            {
                CheckDataExchangePath();
                // Not cached; the request file sits in whatever folder the current thread points
                // at, so a request subfolder set earlier is used.
                return Path.Combine(DataExchangePath, "GetCertQRCodeLinkRequest.json");
            }
        }

        /// <summary>
        /// 应答证书二维码链接
        /// </summary>
        public static string GetCertQRCodeLink_Interface_ResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "GetCertQRCodeLinkResponse.xml");
            }
        }
        #endregion

        /// <summary>
        /// 获取实验室设备台账
        /// </summary>
        public static string GetLabDevice_Interface_Name = "";

        /// <summary>
        /// 获取实验室设备台账存储Json文件名
        /// </summary>
        public static string GetLabDevice_Interface_JsonRequestFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "GetLabDeviceRequest.json");
            }
        }

        /// <summary>
        /// 获取实验室设备台账存储Xml文件名
        /// </summary>
        public static string GetLabDevice_Interface_ResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "GetLabDeviceResponse.xml");
            }
        }

        /// <summary>
        /// 获取计量标准台账
        /// </summary>
        public static string GetMeasurementStandard_Interface_Name = "";

        /// <summary>
        /// 获取计量标准台账存储Json文件名
        /// </summary>
        public static string GetMeasurementStandard_Interface_JsonRequestFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "GetMeasurementStandardRequest.json");
            }
        }

        /// <summary>
        /// 获取计量标准台账存储Xml文件名
        /// </summary>
        public static string GetMeasurementStandard_Interface_ResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "GetMeasurementStandardResponse.xml");
            }
        }

        /// <summary>
        /// 日志等级
        /// </summary>
        public static string LogLevel;

        /// <summary>
        /// 用户插件消息数据内容格式
        /// </summary>
        public static UserPluginMessageFormat MessageFormat = UserPluginMessageFormat.None;

        /// <summary>
        /// 当前用户信息文件名
        /// </summary>
        public static string CurrentLoginUserInfoFileName
        {
            get
            {
                CheckDataExchangePath();
                // Initialize reads this INI file to override the user fields. Reading the name
                // runs CheckDataExchangePath, which also creates the exchange folder if it is
                // missing.
                return Path.Combine(DataExchangePath, "CurrentLoginUserInfoFileName.ini");
            }
        }
        #endregion
        #region 以文件交换方式搜索ACal送检单、计量记录
        /// <summary>
        /// The two getters below hard-code these same names with a .json extension.
        /// </summary>
        public const string SEARCHACALUUTMSGKEYFROMFILE = "SearchACalUUTMsg";
        public const string SEARCHACALRECORDMSGKEYFROMFILE = "SearchACalRecordMsg";

        /// <summary>
        /// Caches for the two getters below, shared across threads and filled on first read.
        /// </summary>
        private static string _Search_ACal_UUT_Interface_FileName="";
        private static string _Search_ACal_Record_Interface_FileName="";

        public static string Search_ACal_UUT_Interface_FileName
        {
            get
            {
                CheckDataExchangePath();
                // Unlike the INI-backed names, this has no File.Exists fallback; the name is fixed
                // apart from the folder it was first built in.
                if (string.IsNullOrEmpty(_Search_ACal_UUT_Interface_FileName)) _Search_ACal_UUT_Interface_FileName = Path.Combine(DataExchangePath, "SearchACalUUTMsg.json");
                return _Search_ACal_UUT_Interface_FileName;
            }
        }
        public static string Search_ACal_Record_Interface_FileName
        {
            get
            {
                CheckDataExchangePath();
                if (string.IsNullOrEmpty(_Search_ACal_Record_Interface_FileName)) _Search_ACal_Record_Interface_FileName = Path.Combine(DataExchangePath, "SearchACalRecordMsg.json");
                return _Search_ACal_Record_Interface_FileName;
            }
        }
        #endregion

        #region  用户插件常驻进程查询

        /// <summary>
        /// 本插件是否启用
        /// </summary>
        public static bool EnabledResidentProcess = false;

        /// <summary>
        /// 本插件是够启用退出ACal软件模块
        /// </summary>
        public static bool EnabledExitApplication = false;
        /// <summary>
        /// Service names as string constants; nothing in this class compares values against them.
        /// </summary>
        public const string SERVICE_NAME_EXIT_APPLICATION = "ExitApplication";       //   退出ACal软件

        public const string SERVICE_NAME_USERPLUGIN_STARTED = "UserPluginStarted";    //用户插件已启用
        public const string SERVICE_NAME_USERPLUGIN_EXITED = "UserPluginExited";      //用户插件已退出




        #endregion


        /// <summary>
        /// 本插件是否启用登录界面
        /// </summary>
        public static bool EnabledLogin = false;
        public const string SERVICE_NAME_LOGIN = "Login";                                        // 登陆
        /// <summary>
        /// 本插件是否启用账户绑定
        /// </summary>
        public static bool EnabledBindingAccount = false;
        public const string SERVICE_NAME_BINDING_ACCOUNT = "BindingAccount";         // 账户绑定

        /// <summary>
        /// 账户绑定请求Json文件名
        /// </summary>
        public static string BindingAccountRequestFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "BindingAccountRequest.json");
            }
        }

        /// <summary>
        /// 账户绑定应答Json文件名
        /// </summary>
        public static string BindingAccountResponseFileName
        {
            get
            {
                CheckDataExchangePath();
                return Path.Combine(DataExchangePath, "BindingAccountResponse.json");
            }
        }

        /// <summary>
        /// Needs at least four arguments: command code, session ID, user name and user ID. With
        /// fewer it returns false and changes nothing. Optional args[4] and args[5] are read
        /// according to the command, and args[6] may hold JSON with a RequestID. Exceptions from
        /// the path getters, for example when no exchange folder was ever set, reach the caller.
        /// </summary>
        public static bool Initialize(string[] args)
        {
            // This guard runs before any field is touched.
            if (args.Length < 4) return false;
            FuncCode = args[0];
            ACalSessionID = args[1];
            CurrentUser = args[2];
            //送检单搜索窗口有一个单选按钮，是按送检单类型搜索本UUTTypeCode，每次都需要根据具体情况设置。
            UUTTypeID = 0;
            // Per-call values are cleared before parsing, so nothing from an earlier call survives
            // when the optional arguments are absent. BusinessType is not cleared, so it keeps its
            // earlier value unless the electronic-signature branch sets it.
            UUTBarCodeData = null;
            GetRecordNo_Interface_RecordNoCount = 0;
            SearchOrderInfo_Interface_OrderNumber = null;

            // Must come before the path getters below, because it sets the session folder and this
            // thread's DataExchangePath.
            LoadProfile(ACalSessionID);
            // The command-line user ID is only a default; a non-empty NewUserID entry in the login
            // info file replaces it.
            NewUserID = args[3];

            //用户无关下面需要考虑. Begin
            if (!Enum.TryParse(INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "MessageFormat"), out MessageFormat)) MessageFormat = UserPluginMessageFormat.None;
            // When the file is missing, the user fields keep their earlier values and CurrentUser
            // stays at args[2]. If LoadProfile found no profile and nothing set this thread's
            // folder before, reading the name here throws FileNotFoundException.
            if (File.Exists(UserPluginProfile.CurrentLoginUserInfoFileName))
            {
                string title_newuserid = INIFile.ReadINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "NewUserID");
                if (!String.IsNullOrEmpty(title_newuserid)) NewUserID = title_newuserid;
                string title_username = INIFile.ReadINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "UserName");
                if (!String.IsNullOrEmpty(title_username)) UserNameOfCurrentUser = title_username;
                string title_currentUser = INIFile.ReadINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "FullName");
                if (!String.IsNullOrEmpty(title_currentUser)) CurrentUser = title_currentUser;
                DepartmentOfCurrentUser = INIFile.ReadINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "Department");
                JobNumberOfCurrentUser = INIFile.ReadINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "JobNumber");
                TelephoneOfCurrentUser = INIFile.ReadINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "Telephone");
                PositionOfCurrentUser = INIFile.ReadINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "Position");
                ThirdPartyPlatformAccountInfo = INIFile.ReadINIValue(UserPluginProfile.CurrentLoginUserInfoFileName, "LoginUser", "ThirdPartyPlatformAccountInfo");

                var title_MessageFormat = INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "MessageFormat");
                // Parsed from the same profile key as before; text that does not parse as the enum
                // falls back to None.
                if (!Enum.TryParse(title_MessageFormat, out MessageFormat)) MessageFormat = UserPluginMessageFormat.None;
            }
            //用户无关下面需要考虑. End

            // 按不同的FuncCode取不同的参数(除UserID以外的参数,而UserID作为函数参数传递,或者访问注册表的时候才获取)
            if (FuncCode.Equals(UserPluginProfile.SearchUUT_Interface_Name))
            {
                //送检单搜索窗口有一个单选按钮，是按送检单类型搜索本UUTTypeCode，每次都需要根据具体情况设置。
                if (args.Length > 4)
                {
                    // The branches compare FuncCode with the configured command names in a fixed
                    // order, so if two names are configured the same, only the first matching
                    // branch runs. A non-numeric args[4] leaves UUTTypeID at the 0 set above.
                    int t_UUTTypeID;
                    if (int.TryParse(args[4], out t_UUTTypeID)) UserPluginProfile.UUTTypeID = t_UUTTypeID;
                }
            }
            else if (FuncCode.Equals(GetUUTByBarcode_Interface_Name))
            {
                //如果启用扫描枪依据条码达找送检单时，条码并不总是由设定UUT配置文件的条码数据开始到指定起始位置结束，所以调用者需要做分析条码数据提及有用信息，设定正确的UUTType传进来来。
                if (args.Length > 4)
                {
                    int t_UUTTypeID;
                    if (int.TryParse(args[4], out t_UUTTypeID)) UserPluginProfile.UUTTypeID = t_UUTTypeID;
                }
                // args[5] is taken as the raw barcode text, with no checks.
                if (args.Length > 5)
                {
                    UserPluginProfile.UUTBarCodeData = args[5];
                }
            }
            else if (FuncCode.Equals(GetRecordNo_Interface_Name))
            {
                if (args.Length > 4)
                {
                    int t_UUTTypeID;
                    if (int.TryParse(args[4], out t_UUTTypeID)) UserPluginProfile.UUTTypeID = t_UUTTypeID;
                }
                if (args.Length > 5)
                {
                    // double.TryParse writes the field directly and sets it to 0 on failure, so
                    // "3" gives 3.0 and "abc" gives 0.
                    double.TryParse(args[5], out UserPluginProfile.GetRecordNo_Interface_RecordNoCount);
                }
            }
            else if (FuncCode.Equals(UploadRecord_Interface_Name))
            {
                //送检单搜索窗口有一个单选按钮，是按送检单类型搜索本UUTTypeCode，每次都需要根据具体情况设置。
                if (args.Length > 4)
                {
                    int t_UUTTypeID;
                    if (int.TryParse(args[4], out t_UUTTypeID)) UserPluginProfile.UUTTypeID = t_UUTTypeID;
                }
            }
            else if (FuncCode.Equals(GetElectricSignature_Interface_Name))
            {
                if (args.Length > 4)
                {
                    int t_BusinessType;
                    // Unlike the other branches, a parse failure here sets 200 instead of leaving
                    // the earlier value.
                    if (int.TryParse(args[4], out t_BusinessType)) UserPluginProfile.BusinessType = t_BusinessType; else UserPluginProfile.BusinessType = 200;//默认是送检单

                }
            }
            else if (FuncCode.Equals(SearchUUTByCondition_Interface_Name))
            {
                // The condition-search and order-info names are constants, so these two branches
                // match fixed command codes and not names from the profile.
                if (args.Length > 4)
                {
                    int t_UUTTypeID;
                    if (int.TryParse(args[4], out t_UUTTypeID)) UserPluginProfile.UUTTypeID = t_UUTTypeID;
                }
            }
            else if (FuncCode.Equals(SearchOrderInfo_Interface_Name))
            {
                if (args.Length > 4)
                {
                    int t_UUTTypeID;
                    if (int.TryParse(args[4], out t_UUTTypeID)) UserPluginProfile.UUTTypeID = t_UUTTypeID;
                }
                if (args.Length > 5)
                {
                    // The order number is kept exactly as given. It stays null, from the reset
                    // above, when args[5] is missing.
                    UserPluginProfile.SearchOrderInfo_Interface_OrderNumber = args[5];
                }
            }

            // Becomes true only when args[6] parses as JSON and has a RequestID token at its root.
            bool fordwardCODI = false;
            if (args.Length > 6)
            {
                string json = args[6];
                try
                {
                    // Any parse error is swallowed by the empty catch, so malformed JSON is
                    // treated the same as JSON without a RequestID.
                    Newtonsoft.Json.Linq.JToken jt = Newtonsoft.Json.Linq.JToken.Parse(json);
                    Newtonsoft.Json.Linq.JToken jt2 = jt.SelectToken("RequestID");
                    if (jt2 != null)
                    {
                        // For a string value, JToken.ToString gives its text. The thread's
                        // DataExchangePath is not changed here; that happens only when
                        // UpdateDataExchangePath is called.
                        RequestID = jt2.ToString();
                        fordwardCODI = true;
                    }
                }
                catch (Exception)
                {
                }
            }

            if (!fordwardCODI)
            {
                //如果是用户插件进行在线数据交换或者自定义报文接收发送数据，需要在请求里加上 RequestID ，RequestID=Guid.NewGuid().ToString()，经由ACalServer转发送给用户插件，用户插件通过以上4个条件判断送来的请求文件是否是自己要处理的请求，处理请求后应答时需要在应答文件里面加上原始请求的RequestID,ACalServer转发第三方应答消息的时候同样会判断。
                //因为ACalServer数据交换是单线程文件交换，如果不加入RequestID，则可能会造成与其他正在运行的记录、证书过程指定交换结果不正确。
                ResetRequestID();//所以如果是ACal传统报文，或者根据文件是否存在判断的消息，RequestID一定要为空，如果RequestID与DataExchangePath相同，则目录文件会意外丢失。
            }
            return true;
        }

        /// <summary>
        /// Precondition check used by most path getters. It throws FileNotFoundException when
        /// either this thread's DataExchangePath or ACalSessionID is empty, and otherwise creates
        /// the folder if needed. An empty session ID fails here even though LoadProfile still
        /// builds a folder without the session part.
        /// </summary>
        private static void CheckDataExchangePath()
        {
            if (string.IsNullOrEmpty(DataExchangePath) ||
                string.IsNullOrEmpty(ACalSessionID))
            {
                throw new FileNotFoundException("No  call Initialize method.");
            }

            try
            {
                // Directory.CreateDirectory also creates missing parent folders; whatever it
                // throws is passed on to the getter's caller.
                if (!Directory.Exists(DataExchangePath)) Directory.CreateDirectory(DataExchangePath);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        public static void LoadProfile(string sessionID)
        {
            // The profile is looked up next to this assembly, not in the working directory.
            string assemblyFullPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string assemblyFolder = System.IO.Path.GetDirectoryName(assemblyFullPath);
            ProfileFile = assemblyFolder + "\\Configs\\UserPluginConfig.ini";
            // The copy under UserPlugin\Configs, when present, takes precedence over the Configs
            // folder directly under the assembly folder.
            string userPluginProfileFile = Path.Combine(assemblyFolder, "UserPlugin", "Configs", "UserPluginConfig.ini");
            if (File.Exists(userPluginProfileFile))
            {
                ProfileFile = userPluginProfileFile;
            }
            if (!System.IO.File.Exists(ProfileFile))
            {
                // Without a profile the method returns before reading any setting or setting
                // ACalSessionID and DataExchangePath, so the flags keep their earlier values and
                // this thread's path getters may still be unusable.
                return;
            }

            // 通过ini配置确定ACalServer数据交换目录:data
            // 进程启动数据调用通过main入口参数，数据反馈使用目录下的约定文件名

            //表示是否初始化成功
            Enabled = INIFile.ReadINIValue(ProfileFile, "General", "Enabled").Equals("1");
            // Each flag is true only for the exact text 1; 0, true, yes or an empty entry all give
            // false.
            PythonEngine = INIFile.ReadINIValue(ProfileFile, "General", "PythonEngine").Equals("1");            // 表示是用户插件启用Python引擎


            //表示是否可以搜索送检单(0提供界面搜索|1载入预置界面搜索)
            EnabledSerachUserUUT = INIFile.ReadINIValue(ProfileFile, "General", "EnabledSearchUserUUT").Equals("1");

            EnabledBrowser = INIFile.ReadINIValue(ProfileFile, "General", "EnabledBrowser").Equals("1");
            Enabled_Preset_SearchUUT_Window = INIFile.ReadINIValue(ProfileFile, "General", "EnabledPresetSearchUUTWindow").Equals("1");
            EnabledAutoSaveUUT = INIFile.ReadINIValue(ProfileFile, "General", "EnabledAutoSaveUUT").Equals("1");

            //返回用户插件整个模块的可执行文件，用处取决于I模块设计的界面
            string title_userpluginEntryProgramName = INIFile.ReadINIValue(ProfileFile, "General", "EntryProgramName");
            // Example: assembly folder C:\App and the entry Plugins\Plugin.exe give
            // C:\App\Plugins\Plugin.exe.
            EntryProgram = assemblyFolder + "\\" + title_userpluginEntryProgramName;
            string assemblyEntryProgrameFileNamePart = Path.GetFileName(title_userpluginEntryProgramName);
            string currentProcessEntryFile = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            string currentProcessEntryFileNamePart = Path.GetFileName(currentProcessEntryFile);
            // Only the file-name parts are compared, with case-sensitive string equality. When the
            // running process is the configured executable, its real path replaces the joined one.
            if (currentProcessEntryFileNamePart == assemblyEntryProgrameFileNamePart)
            {
                //有些时候，比如很多汽车检测站喜欢将ACal所有程序都放到一起，则UserPlugins文件夹在UserPluginProfile.EntryProgram、UserPluginProfile.BrowserAppEntry间共享，但是程序组态里定义的方式可能不一致，这样做就可以无需用户再次设定文件名称配置(配置经常会被无意的更改)，特一下修正代码。
                EntryProgram = currentProcessEntryFile;
            }
            if (string.IsNullOrEmpty(EntryProgram))
            {
                EntryProgram = "UserPlugin.exe";
            }

            //返回浏览器可执行程序入口
            BrowserAppEntry = INIFile.ReadINIValue(ProfileFile, "General", "BrowserAppEntry");
            // An empty entry restores the same default as the field initializer.
            if (string.IsNullOrEmpty(BrowserAppEntry))
            {
                BrowserAppEntry = "BrowserUserPlugin\\BrowserUserPluginApp.exe";
            }

            //取得用户插件版本号
            if (File.Exists(EntryProgram))
            {
                // Version and icon are read only if the entry executable exists; otherwise they
                // keep their earlier values.
                UserPluginVersion = GetAssemblyFileVersion(EntryProgram);
                UserPluginIcon = GetAssemblyIcon(EntryProgram);
            }

            // 日志等级 
            LogLevel = INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "LogLevel");
            // An empty entry makes the log level Info.
            if (string.IsNullOrEmpty(LogLevel)) LogLevel = "Info";
            
            // 返回送检单到ACal系统的接口的命令定义
            SearchUUT_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "SearchUUT_Interface_Name");
            // Command names fall back to fixed defaults when the entry is empty; Initialize
            // matches FuncCode against these names.
            if (SearchUUT_Interface_Name.Equals(""))
            {
                SearchUUT_Interface_Name = "SearchUUT";
            }
            //接口的描述信息
            SearchUUT_Interface_Caption = INIFile.ReadINIValue(ProfileFile, "General", "SearchUUT_Interface_Caption");
            // Condition search and order info have only on/off switches in the profile, because
            // their command names are constants.
            EnabledSearchUUTByCondition = INIFile.ReadINIValue(ProfileFile, "General", "EnabledSearchUUTByCondition").Equals("1");
            EnableSearchOrderInfo = INIFile.ReadINIValue(ProfileFile, "General", "EnableSearchOrderInfo").Equals("1");

            EnabledBarcodeQuery = INIFile.ReadINIValue(ProfileFile, "General", "EnabledBarcodeQuery").Equals("1");
            GetUUTByBarcode_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "GetUUTByBarcode_Interface_Name");
            if (GetUUTByBarcode_Interface_Name.Equals(""))
            {
                GetUUTByBarcode_Interface_Name = "GetUUTByBarcode";
            }

            EnabledUploadCertificate = INIFile.ReadINIValue(ProfileFile, "General", "EnabledUploadCertificate").Equals("1");
            BuildCertificate_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "BuildCertificate_Interface_Name");
            if (BuildCertificate_Interface_Name.Equals(""))
            {
                BuildCertificate_Interface_Name = "BuildCertificate";
            }
            EnabledUploadExcelCertFile = INIFile.ReadINIValue(ProfileFile, "General", "EnabledUploadExcelCertFile").Equals("1");
            string CertificateFileUploadModelString = INIFile.ReadINIValue(ProfileFile, "General", "CertificateFileUploadModel");
            // Only 1 selects the UserPlugin mode. Any other value leaves the field unchanged,
            // which is ACalServer unless an earlier load set it.
            if (CertificateFileUploadModelString.Equals("1")) CertificateFileUploadModel = ExcelFileUploadMode.UserPlugin;

            EnabledUploadRecord = INIFile.ReadINIValue(ProfileFile, "General", "EnabledUploadRecord").Equals("1");
            UploadRecord_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "UploadRecord_Interface_Name");
            if (UploadRecord_Interface_Name.Equals(""))
            {
                UploadRecord_Interface_Name = "UploadRecord";
            }
            string title_PopupAfterFinishUploadRecord = INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "PopupAfterFinishUploadRecord");
            // An empty or missing entry keeps the popup on; otherwise only 1 turns it on.
            if (!String.IsNullOrEmpty(title_PopupAfterFinishUploadRecord))
            {
                UserPluginProfile.PopupAfterFinishUploadRecord = title_PopupAfterFinishUploadRecord.Equals("1");
            }
            else UserPluginProfile.PopupAfterFinishUploadRecord = true;
            EnabledUploadExcelRecordFile = INIFile.ReadINIValue(ProfileFile, "General", "EnabledUploadExcelRecordFile").Equals("1");
            string RecordFileUploadModelString = INIFile.ReadINIValue(ProfileFile, "General", "RecordFileUploadModel");
            // Same rule as the certificate mode: only 1 switches to UserPlugin, and other values
            // leave the current mode.
            if (RecordFileUploadModelString.Equals("1")) RecordFileUploadModel = ExcelFileUploadMode.UserPlugin;

            EnabledGetRecordNo = INIFile.ReadINIValue(ProfileFile, "General", "EnabledGetRecordNo").Equals("1");
            GetRecordNo_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "GetRecordNo_Interface_Name");
            if (GetRecordNo_Interface_Name.Equals(""))
            {
                GetRecordNo_Interface_Name = "GetRecordNo";
            }

            // The profile keys here are shorter than the field names: EnabledESign and
            // EnabledESignByBizType.
            EnabledGetElectricSignaturePicture = INIFile.ReadINIValue(ProfileFile, "General", "EnabledESign").Equals("1");
            EnabledGetElectricSignaturePictureByBusinessType = INIFile.ReadINIValue(ProfileFile, "General", "EnabledESignByBizType").Equals("1");
            GetElectricSignature_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "GetElectricSignaturePicture_Interface_Name");
            if (GetElectricSignature_Interface_Name.Equals(""))
            {
                GetElectricSignature_Interface_Name = "GetElectricSignaturePicture";
            }

            GetCertQRCodeLink_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "GetCertQRCodeLink_Interface_Name");
            if (GetCertQRCodeLink_Interface_Name.Equals(""))
            {
                GetCertQRCodeLink_Interface_Name = "GetCertQRCodeLink";
            }
            EnabledGetCertQRCodeLink = INIFile.ReadINIValue(ProfileFile, "General", "EnabledGetCertQRCodeLink").Equals("1");

            EnabledDutExtendFields = INIFile.ReadINIValue(ProfileFile, "General", "EnabledDutExtendFields").Equals("1");

            // Resident process, exit, login and account binding have flags only; their service
            // names are the constants declared above.
            EnabledResidentProcess = INIFile.ReadINIValue(ProfileFile, "General", "EnabledResidentProcess").Equals("1");
            EnabledExitApplication = INIFile.ReadINIValue(ProfileFile, "General", "EnabledExitApplication").Equals("1");
            EnabledLogin = INIFile.ReadINIValue(ProfileFile, "General", "EnabledLogin").Equals("1");
            EnabledBindingAccount = INIFile.ReadINIValue(ProfileFile, "General", "EnabledBindingAccount").Equals("1");

            GetLabDevice_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "GetLabDevice_Interface_Name");
            if (GetLabDevice_Interface_Name.Equals(""))
            {
                GetLabDevice_Interface_Name = "GetLabDevice";
            }
            EnabledGetLabDevice = INIFile.ReadINIValue(ProfileFile, "General", "EnabledGetLabDevice").Equals("1");
            GetMeasurementStandard_Interface_Name = INIFile.ReadINIValue(ProfileFile, "General", "GetMeasurementStandard_Interface_Name");
            if (GetMeasurementStandard_Interface_Name.Equals(""))
            {
                GetMeasurementStandard_Interface_Name = "GetMeasurementStandard";
            }
            EnabledGetMeasurementStandard = INIFile.ReadINIValue(ProfileFile, "General", "EnabledGetMeasurementStandard").Equals("1");

            //数据交换目录结构
            //1、数据交换目录: MyDocuments\BrasaVo\ (用户插件数据交换决定用户插件是否被调用的文件夹)
            //2、各Session数据交换目录:MyDocuments\BrasaVo\(ACalSessionID)\
            ACalSessionID = sessionID;
            string title_DataExchangePath = INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "DataExchangePath");
            // Writes only the calling thread's copy, since DataExchangePath is thread-local. Other
            // threads get the result through DataExchangePathACalSessionID below.
            UserPluginProfile.DataExchangePath = title_DataExchangePath;
            if (title_DataExchangePath.Equals(""))
            {
                // Falls back to a fixed folder under the user's Personal special folder.
                UserPluginProfile.DataExchangePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + "BrasaVo" + "\\";
            }
            // The trailing backslash matters because the INI-backed file-name getters append names
            // to this path by plain concatenation.
            if (!DataExchangePath.EndsWith("\\")) { UserPluginProfile.DataExchangePath += "\\"; }
            // Example: the entry D:\Exchange and session S1 give D:\Exchange\S1\; an empty session
            // leaves D:\Exchange\.
            if (!string.IsNullOrEmpty(sessionID)) UserPluginProfile.DataExchangePath += sessionID + "\\";

            // ResetDataExchangePath and the thread-local factory both return to this snapshot.
            DataExchangePathACalSessionID = DataExchangePath;
            // Created here, so the session folder exists before any getter runs.
            if (!Directory.Exists(UserPluginProfile.DataExchangePath)) Directory.CreateDirectory(UserPluginProfile.DataExchangePath);

            var title_MessageFormat = INIFile.ReadINIValue(UserPluginProfile.ProfileFile, "General", "MessageFormat");
            if (!Enum.TryParse(title_MessageFormat, out MessageFormat)) MessageFormat = UserPluginMessageFormat.None;
        }

        /// <summary>
        /// 保存Json文本内容到指定文件路径
        /// </summary>
        /// <param name="jsonFilePath"></param>
        /// <param name="jsonString"></param>
        public static void SaveJsonStringToFile(string jsonFilePath, string jsonString)
        {
            // Creates the parent folder first, so writing into a new request subfolder does not
            // fail.
            string parent = Path.GetDirectoryName(jsonFilePath);
            if (!Directory.Exists(parent))
            {
                Directory.CreateDirectory(parent);
            }
            // Encoding.UTF8 writes a byte order mark at the start of the file, and any existing
            // file is overwritten.
            File.WriteAllText(jsonFilePath, jsonString, Encoding.UTF8);
        }

        /// <summary>
        /// 加载保存json文本内容的指定文件，如果文件不存在则返回null
        /// </summary>
        /// <param name="jsonFilePath"></param>
        /// <returns>如果文件不存在则返回 null</returns>
        public static string LoadJsonStringFromFile(string jsonFilePath)
        {
            // Creates the parent folder even for a read, so a lookup can leave an empty folder
            // behind.
            string parent = Path.GetDirectoryName(jsonFilePath);
            if (!Directory.Exists(parent))
            {
                Directory.CreateDirectory(parent);
            }
            // A missing file gives null instead of an exception, so callers can test for an answer
            // that has not been written yet.
            if (!File.Exists(jsonFilePath))
            {
                return null;
            }
            return File.ReadAllText(jsonFilePath, Encoding.UTF8);
        }


        /// <summary>
        /// 构造送检单记录上载结果XML文件
        /// </summary>
        /// <param name="exceptionMessage"></param>
        /// <param name="responseArray">["记录ID", "记录编号", "错误消息"]</param>
        /// <returns></returns>
        /// <remarks>ExceptionMessage不为空时，返回responseArray参数Array长度为0.</remarks>
        public static string BuildRecordResponseXmlFile(string exceptionMessage, List<string[]> responseArray)
        {
            // Returns an empty string on success and error text on failure, so callers check for
            // non-empty text instead of catching exceptions.
            try
            {
                // The old response is deleted first, so a run with nothing to report leaves no
                // file instead of a stale one.
                if (File.Exists(UserPluginProfile.UploadRecord_Interface_ResponseFileName)) File.Delete(UserPluginProfile.UploadRecord_Interface_ResponseFileName);
                // With no exception message and an empty list, nothing is written. A null list
                // fails on Count inside the try and comes back as error text, while
                // BuildRecordResponseXmlContent accepts null.
                if (string.IsNullOrEmpty(exceptionMessage) && responseArray.Count == 0) return "";
                var xmlDocument = BuildRecordResponseXmlDocument(exceptionMessage, responseArray);

                xmlDocument.Save(UploadRecord_Interface_ResponseFileName);
                return "";
            }
            catch (Exception e)
            {
                // The returned text is a fixed prefix and a line break followed by the exception
                // message.
                return "返回报文时发生了异常：\r\n" + e.Message;
            }
        }
        /// <summary>
        /// 构造送检单记录上载结果XML文本
        /// </summary>
        /// <param name="exceptionMessage"></param>
        /// <param name="responseArray"></param>
        /// <remarks>ExceptionMessage不为空时，返回responseArray参数Array长度为0.</remarks>
        /// <returns></returns>
        public static string BuildRecordResponseXmlContent(string exceptionMessage, List<string[]> responseArray)
        {
            try
            {
                // Returns the XML as a string instead of writing a file; an empty message with a
                // null or empty list gives an empty string.
                if (string.IsNullOrEmpty(exceptionMessage) && (responseArray == null || responseArray.Count == 0)) return "";
                var xmlDocument = BuildRecordResponseXmlDocument(exceptionMessage, responseArray);
                // OuterXml includes the XML declaration and has no indentation.
                return xmlDocument.OuterXml;
            }
            catch (Exception e)
            {
                return "返回报文时发生了异常：\r\n" + e.Message;
            }
        }

        /// <summary>
        /// 构造送检单记录上载结果XML文档
        /// </summary>
        /// <param name="exceptionMessage"></param>
        /// <param name="responseArray"></param>
        /// <remarks>ExceptionMessage不为空时，返回responseArray参数Array长度为0.</remarks>
        /// <returns></returns>
        private static System.Xml.XmlDocument BuildRecordResponseXmlDocument(string exceptionMessage, List<string[]> responseArray)
        {
            // Shape produced: the root UserPlugin_UploadCalibrationRecord_Response_Msg holds
            // ExceptionMessage and then CalibrationRecordList, with one Record per row. Example:
            // ["12","R-001",""] becomes a Record with RecordID 12, RecordNo R-001 and an empty
            // ErrorMessage.
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            //创建声明，并插入文档中
            System.Xml.XmlNode xmlDec = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDocument.AppendChild(xmlDec);
            //创建文档根节点
            System.Xml.XmlElement xmlRoot = xmlDocument.CreateElement("UserPlugin_UploadCalibrationRecord_Response_Msg");//是否需要增加命名空间属性描述。
            xmlDocument.AppendChild(xmlRoot);//将创建节点创建到文档中

            //文档中增加一个节点ExceptionMessage
            System.Xml.XmlElement xmlExceptionMessage = xmlDocument.CreateElement("ExceptionMessage");
            // The ExceptionMessage element is added whatever the message holds, so readers can
            // rely on it being there.
            System.Xml.XmlText xmlExceptionMessageValue = xmlDocument.CreateTextNode(exceptionMessage);
            xmlExceptionMessage.AppendChild(xmlExceptionMessageValue);//将文本节点添加到指定节点下
            xmlRoot.AppendChild(xmlExceptionMessage);//将节点插入到父节点下

            //文档中增加批量上载结果节点CalibrationRecordList
            System.Xml.XmlElement xmlCalibrationRecordList = xmlDocument.CreateElement("CalibrationRecordList");

            // A null list still produces an empty CalibrationRecordList element.
            if (responseArray != null)
            {
                foreach (string[] s in responseArray)
                {
                    // Rows with fewer than three entries are dropped without notice, and entries
                    // after the third are ignored.
                    if (s.Length < 3) continue;
                    System.Xml.XmlElement xmlRecord = xmlDocument.CreateElement("Record");
                    //文档中增加CalibrationRecord-Record节点
                    System.Xml.XmlElement xmlRecordID = xmlDocument.CreateElement("RecordID");
                    // Text nodes are escaped when the document is saved, so values containing
                    // markup characters need no encoding beforehand.
                    System.Xml.XmlText xmlRecordIDValue = xmlDocument.CreateTextNode(s[0]);
                    xmlRecordID.AppendChild(xmlRecordIDValue);
                    xmlRecord.AppendChild(xmlRecordID);

                    System.Xml.XmlElement xmlRecordNo = xmlDocument.CreateElement("RecordNo");
                    System.Xml.XmlText xmlRecordNoValue = xmlDocument.CreateTextNode(s[1]);
                    xmlRecordNo.AppendChild(xmlRecordNoValue);
                    xmlRecord.AppendChild(xmlRecordNo);

                    System.Xml.XmlElement xmlErrorMessage = xmlDocument.CreateElement("ErrorMessage");
                    System.Xml.XmlText xmlErrorMessageValue = xmlDocument.CreateTextNode(s[2]);
                    xmlErrorMessage.AppendChild(xmlErrorMessageValue);
                    xmlRecord.AppendChild(xmlErrorMessage);

                    xmlCalibrationRecordList.AppendChild(xmlRecord);
                }
            }
            // The list is attached after it is filled, so it follows ExceptionMessage in the
            // output.
            xmlRoot.AppendChild(xmlCalibrationRecordList);
            return xmlDocument;
        }

        /// <summary>
        /// 构造送检单证书上载结果XML文件
        /// </summary>
        /// <param name="exceptionMessage"></param>
        /// <param name="responseArray">["送检单ID", "送检单编号", "错误消息"]</param>
        /// <returns></returns>
        public static string BuildCertificateResponseXmlFile(string exceptionMessage, List<string[]> responseArray)
        {
            // Same contract as the record version: empty string on success and error text on
            // failure, the old file is deleted first, and nothing is written when there is nothing
            // to report.
            try
            {
                if (File.Exists(BuildCertificate_Interface_ResponseFileName)) File.Delete(BuildCertificate_Interface_ResponseFileName);
                if (string.IsNullOrEmpty(exceptionMessage) && responseArray.Count == 0) return "";
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                //创建声明，并插入文档中
                System.Xml.XmlNode xmlDec = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDocument.AppendChild(xmlDec);
                //创建文档根节点
                System.Xml.XmlElement xmlRoot = xmlDocument.CreateElement("UserPlugin_UploadCertificate_Response_Msg");//是否需要增加命名空间属性描述。
                xmlDocument.AppendChild(xmlRoot);//将创建节点创建到文档中

                //文档中增加一个节点ExceptionMessage
                System.Xml.XmlElement xmlExceptionMessage = xmlDocument.CreateElement("ExceptionMessage");
                System.Xml.XmlText xmlExceptionMessageValue = xmlDocument.CreateTextNode(exceptionMessage);
                xmlExceptionMessage.AppendChild(xmlExceptionMessageValue);//将文本节点添加到指定节点下
                xmlRoot.AppendChild(xmlExceptionMessage);//将节点插入到父节点下

                //文档中增加一个节点Certificate
                System.Xml.XmlElement xmlCertificateList = xmlDocument.CreateElement("CertificateList");

                // responseArray中的Array长度为0.
                foreach (string[] s in responseArray)
                {
                    // Rows shorter than three entries are skipped, as in the record version.
                    if (s.Length < 3) continue;
                    System.Xml.XmlElement xmlCertificate = xmlDocument.CreateElement("Certificate");
                    //文档中增加CalibrationRecord-Record节点
                    System.Xml.XmlElement xmlCertID = xmlDocument.CreateElement("CertID");
                    System.Xml.XmlText xmlCertIDValue = xmlDocument.CreateTextNode(s[0]);
                    xmlCertID.AppendChild(xmlCertIDValue);
                    xmlCertificate.AppendChild(xmlCertID);

                    System.Xml.XmlElement xmlCertNo = xmlDocument.CreateElement("CertNo");
                    System.Xml.XmlText xmlCertNoValue = xmlDocument.CreateTextNode(s[1]);
                    xmlCertNo.AppendChild(xmlCertNoValue);
                    xmlCertificate.AppendChild(xmlCertNo);

                    System.Xml.XmlElement xmlErrorMessage = xmlDocument.CreateElement("ErrorMessage");
                    System.Xml.XmlText xmlErrorMessageValue = xmlDocument.CreateTextNode(s[2]);
                    xmlErrorMessage.AppendChild(xmlErrorMessageValue);
                    xmlCertificate.AppendChild(xmlErrorMessage);

                    xmlCertificateList.AppendChild(xmlCertificate);
                }
                xmlRoot.AppendChild(xmlCertificateList);
                //存储到文件:
                xmlDocument.Save(BuildCertificate_Interface_ResponseFileName);
                return "";
            }
            catch (Exception eb)
            {
                return "返回报文时发生了异常：\r\n" + eb.Message;
            }
        }

        /// <summary>
        /// 构造返回编号结果XML文件
        /// </summary>
        /// <param name="exceptionMessage">处理编号作过程发生异常时返回的异常消息</param>
        /// <param name="response">返回编号列表</param>
        /// <returns></returns>
        public static string BuildRecordNoResponseXmlFile(string exceptionMessage, List<string> response)
        {
            // Unlike the two upload versions, this writes a file even when the message is empty
            // and the list has no items, giving an empty RecordNoList.
            try
            {
                if (File.Exists(GetRecordNo_Interface_ResponseFileName)) File.Delete(GetRecordNo_Interface_ResponseFileName);
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();

                //创建声明，并插入文档中
                System.Xml.XmlNode xmlDec = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xmlDocument.AppendChild(xmlDec);
                //创建文档根节点
                System.Xml.XmlElement xmlRoot = xmlDocument.CreateElement("UserPlugin_RecordNoResponse_Msg");//是否需要增加命名空间属性描述。
                xmlDocument.AppendChild(xmlRoot);//将创建节点创建到文档中

                //文档中增加一个节点ExceptionMessage
                System.Xml.XmlElement xmlExceptionMessage = xmlDocument.CreateElement("ExceptionMessage");
                System.Xml.XmlText xmlExceptionMessageValue = xmlDocument.CreateTextNode(exceptionMessage);
                xmlExceptionMessage.AppendChild(xmlExceptionMessageValue);//将文本节点添加到指定节点下
                xmlRoot.AppendChild(xmlExceptionMessage);//将节点插入到父节点下

                //文档中增加一个节点RecordNoList
                System.Xml.XmlElement xmlRecordNoList = xmlDocument.CreateElement("RecordNoList");

                foreach (string s in response)
                {
                    // Numbers shorter than three characters are skipped, so "R01" is kept and "12"
                    // is not. A null list or a null item throws and comes back as error text.
                    if (s.Length < 3) continue;
                    System.Xml.XmlElement xmlRecordNo = xmlDocument.CreateElement("RecordNo");
                    System.Xml.XmlText xmlRecordNoValue = xmlDocument.CreateTextNode(s);
                    xmlRecordNo.AppendChild(xmlRecordNoValue);
                    xmlRecordNoList.AppendChild(xmlRecordNo);
                }
                xmlRoot.AppendChild(xmlRecordNoList);
                //存储到文件:
                xmlDocument.Save(GetRecordNo_Interface_ResponseFileName);
                return "";
            }
            catch (Exception eb)
            {
                return "返回报文时发生了异常：\r\n" + eb.Message;
            }
        }

        /// <summary>
        /// 获取可执行程序文件的版本号
        /// </summary>
        /// <param name="fullAssemblyPath">可执行程序文件完整路径</param>
        /// <returns></returns>
        private static string GetAssemblyFileVersion(string fullAssemblyPath)
        {
            // FileVersionInfo reads the file's version resource; an executable without a file
            // version gives an empty string here.
            var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(fullAssemblyPath);
            if (versionInfo.FileVersion == null) return string.Empty;
            return versionInfo.FileVersion;
        }

        /// <summary>
        /// 获取可执行程序文件的图标
        /// </summary>
        /// <param name="fullAssemblyPath">可执行程序文件完整路径</param>
        /// <returns></returns>
        private static ImageSource GetAssemblyIcon(string fullAssemblyPath)
        {
            System.Windows.Media.ImageSource result = null;
            // WPF image objects need an Application and its Dispatcher. When none exists, as in a
            // console host, creating one sets Application.Current.
            if (System.Windows.Application.Current == null) new System.Windows.Application();//仅处理控制台程序加载的时候执行。
            // Dispatcher.Invoke is synchronous, so result is set before the return below; called
            // on the dispatcher's own thread, it runs the delegate at once.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // ExtractAssociatedIcon gives the icon associated with the file; if it returns
                // null, the method returns null.
                System.Drawing.Icon ico = System.Drawing.Icon.ExtractAssociatedIcon(fullAssemblyPath);
                if (ico != null)
                {
                    System.Drawing.Bitmap bitmap = ico.ToBitmap();

                    IntPtr hBitmap = bitmap.GetHbitmap();

                    // Turns the GDI bitmap handle into a WPF BitmapSource at the bitmap's full
                    // size, with no cropping or resizing.
                    result =
                      System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                          hBitmap,
                          IntPtr.Zero,
                          System.Windows.Int32Rect.Empty,
                          System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
            }));
            return result;
        }
    }
}
