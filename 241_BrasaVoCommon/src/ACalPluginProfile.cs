/*
 * Holds the plugin's process-wide settings as static fields, filled from the command-line
 * arguments and from UserPluginConfig.ini beside the assembly. Load must run first: it takes the
 * function code and session ID from args, reads the [General] flags, then calls CreateDataExchange
 * to build the per-session exchange folder. Every request and response file-name property is
 * combined onto that folder. After the common settings, Load branches on the function code to pick
 * up the type ID and the one function-specific argument. CheckDataExchangePath stops use before
 * initialization, and GetTaskType maps the numeric type ID onto the TaskType enum.
 */
using System;
using System.IO;


namespace BrasaVo.Common
{
    /// <summary>
    /// 解析配置文件
    /// </summary>
    public class ACalPluginProfile
    {
        /// <summary>
        /// Holds the full path of the entry program when the ini names one; otherwise Load leaves
        /// the bare file name UserPlugin.exe, with no directory.
        /// </summary>
        public static string EntryProgram = "";

        /// <summary>
        /// 配置文件全路径，ini格式
        /// 通用
        /// 任务查询
        /// 任务导出
        /// </summary>
        public static string ProfileFile = "";


        /// <summary>
        /// 导出的XML,Word等文件存放路径
        /// </summary>
        public static string DataExchangePath = "";

        /// <summary>
        /// ACAL唯一会话标记编号
        /// </summary>
        public static string ACalSessionID = "";

        /// <summary>
        /// 日志事件
        /// 如果没有设置，则默认为Info
        /// </summary>
        public static string LogLevel;

        /// <summary>
        /// ACAL传入的功能代码
        /// </summary>
        public static string FuncCode = "";

        /// <summary>
        /// 条码字符串
        /// </summary>
        public static string UUTBarCodeData = "";

        /// <summary>
        /// 是否启用条码查询任务书
        /// </summary>
        public static bool EnabledBarcodeQuery = false;

        /// <summary>
        /// 任务查询条件。ACAL仅仅传入第一组查询条件与下一组查询条件的分割符
        /// 调用任务的时候
        /// </summary>
        public static string FuncParams = null;

        /// <summary>
        /// 检索任务界面标题
        /// </summary>
        public static string SearchUUT_Interface_Caption = "";

        /// <summary>
        /// 用户插件类型。
        /// 模块执行时传入。系统默认的任务类型将所定义的器具类型+10000
        /// 即压力。压力计的BusinessID是10012
        /// 业务类型ID:
        /// 1上的压力值为：压力10000
        /// 2上的压力值为: 压力20000
        /// </summary>
        public static int UUTTypeID = 0;

        /// <summary>
        /// 业务类型。在ConfigParser中解析到。
        /// </summary>
        public static int BusinessType = 200;

        /// <summary>
        /// 是否预置任务的查询窗口
        /// </summary>
        public static bool Enabled_Preset_SearchUUT_Window = false;

        /// <summary>
        /// 自动保存任务（向FTMA）
        /// </summary>
        public static bool EnabledAutoSaveUUT = false;

        /// <summary>
        /// 用户调用申请记录号接口时传入的记录号数量。
        /// </summary>
        public static double GetRecordNo_Interface_RecordNoCount = 1;

        /// <summary>
        /// 是否启用记录和证书号申请。
        /// </summary>
        public static bool EnabledGetRecordNo = false;


        /// <summary>
        /// 启用上传证书
        /// </summary>
        public static bool EnabledUploadCertificate = false;

        /// <summary>
        /// 上传证书的模式
        /// </summary>
        public static ExcelFileUploadMode CertificateFileUploadModel = ExcelFileUploadMode.ACalServer;

        /// <summary>
        /// 启用上传excel证书文件
        /// </summary>
        public static bool EnabledUploadExcelCertFile = false;
        /// <summary>
        /// 启用上传记录
        /// </summary>
        public static bool EnabledUploadRecord = false;

        /// <summary>
        /// 启用上传excel记录文件
        /// </summary>
        public static bool EnabledUploadExcelRecordFile = false;

        /// <summary>
        /// 上传记录的模式
        /// </summary>
        public static ExcelFileUploadMode RecordFileUploadModel = ExcelFileUploadMode.ACalServer;

        /// <summary>
        /// 上传记录并保存完成后，是否弹出成功的消息
        /// </summary>
        public static bool PopupAfterFinishUploadRecord = true;
        /// <summary>
        /// 启用任务书的独立的查询条件传入（区别于之前的通用流传入的传统模式）
        /// </summary>
        public static bool EnabledSearchUUTByCondition = false;

        /// <summary>
        /// 启用订单信息查询
        /// </summary>
        public static bool EnableSearchOrderInfo = false;

        /// <summary>
        /// 订单编号
        /// </summary>
        public static string SearchOrderInfo_Interface_OrderNumber = "";

        /// <summary>
        /// 启用证书验证链接申请
        /// </summary>
        public static bool EnabledGetCertQRCodeLink = false;


        /// <summary>
        /// 是否启用检定装置获取
        /// </summary>
        public static bool EnabledGetLabDevice = false;

        /// <summary>
        /// Service name for the lab device request; Load has no branch for this code, so only the
        /// common settings and the first four arguments apply to it.
        /// </summary>
        public const string SERVICE_NAME_GET_LAB_DEVICE = "GetLabDevice";

        /// <summary>
        /// 检定装置返回报文文件的根节点名称
        /// </summary>
        public const string GETLABDEVICE_INTERFACE_RESPONSEXMLFILE_ROOTNODENAME = "UserPlugin_LabDevicesResponse_Msg";


        /// <summary>
        /// 是否启用标准器具技术信息获取
        /// </summary>
        public static bool EnabledGetMeasurementStandard = false;

        /// <summary>
        /// Like GetLabDevice, this function code has no branch in Load, so any arguments after the
        /// fourth are ignored.
        /// </summary>
        public const string SERVICE_NAME_GET_MEASUREMENT_STANDARD = "GetMeasurementStandard";
        /// <summary>
        /// 标准器具技术信息返回报文文件的根节点名称
        /// </summary>
        public const string GETMEASUREMENTSTANDARD_INTERFACE_RESPONSEXMLFILE_ROOTNODENAME =
            "UserPlugin_MeasurementStandardsResponse_Msg";

        /// <summary>
        /// UUT条码查询返回的文件名
        /// </summary>
        public static string GetUUTByBarcode_Interface_NewResponseFileName
        {
            // Every file-name property here is recomputed on each read from DataExchangePath, so
            // it points into the session folder only after CreateDataExchange has run.
            get { return Path.Combine(DataExchangePath, @"GetUUTByBarcodeJsonResponse.xml"); }
        }


        ////主接口的名称
        public const string SERVICE_NAME_BARCODE = "GetUUTByBarcode";


        //任务查询的名称
        public const string SERVICE_NAME_TASK_QUERY = "SearchUUT";
        /// <summary>
        /// Load's SearchUUT branch stores the sixth argument verbatim in FuncParams, and the
        /// comment there describes that argument as carrying this string.
        /// </summary>
        public const string FUNC_PARAMS_SEARCH_ONLY_WITHOUT_SUPPLEMENT = "SearchOnlyWithoutSupplement";

        /// <summary>
        /// 指定ACAL的返回任务信息的XML文件名称。
        /// 新的通信方式这里需要废除掉，因为接收文件名称发生了变化。
        /// </summary>
        public static string TaskDownload_NewResponseFileName
        {
            get { return Path.Combine(DataExchangePath, "SearchUUTJsonResponse.xml"); }
        }

        //生成记录号的名称
        public const string SERVICE_NAME_REPORT_NUMBER = "GetRecordNo";

        public static string RecordNo_Interface_ResponseFileName
        {
            get { return Path.Combine(DataExchangePath, "GetRecordNoResponse.xml"); }
        }

        //生成证书的名称
        public const string SERVICE_NAME_CERTIFICATE_UPLOAD = "BuildCertificate";

        /// <summary>
        /// 心流上报的JSON串内容
        /// </summary>
        public static string Cert_Interface_JsonRequestFileName
        {
            get { return Path.Combine(DataExchangePath, "BuildCertificateRequest.json"); }
        }

        /// <summary>
        /// 指定ACAL的心流上报的HTTP请求的响应返回的XML字符串的名称。
        /// </summary>
        public static string Cert_Interface_ResponseFileName
        {
            get { return Path.Combine(DataExchangePath, "BuildCertificateResponse.xml"); }
        }

        //记录上报
        public const string SERVICE_NAME_RECORD_UPLOAD = "UploadRecord";

        /// <summary>
        /// 心流上报的JSON串内容
        /// </summary>
        public static string Record_Interface_JsonRequestFileName
        {
            get { return Path.Combine(DataExchangePath, @"BuildCalReocrdRequest.json"); }
        }

        /// <summary>
        /// 心流上报的HTTP请求的响应返回的XML字符串的名称。
        /// 新的通信方式这里需要废除掉，因为接收文件名称发生了变化。
        /// </summary>
        public static string Record_Interface_ResponseFileName
        {
            get { return Path.Combine(DataExchangePath, @"UploadRecordResponse.xml"); }
        }

        /// <summary>
        /// For this function code Load takes only the type ID from the arguments; no search
        /// condition is read from args.
        /// </summary>
        public const string SERVICE_NAME_TASK_QUERY_BY_CONDITION = "SearchUUTByCondition";


        public static string SearchUUTByCondition_Interface_JsonRequestFileName
        {
            get { return Path.Combine(DataExchangePath, @"SearchUUTByConditionRequest.json"); }
        }

        /// <summary>
        /// 指定ACAL的返回任务信息的XML文件名称。
        /// 新的通信方式这里需要废除掉，因为接收文件名称发生了变化。
        /// </summary>
        public static string SearchUUTByCondition_Interface_ResponseFileName
        {
            get { return Path.Combine(DataExchangePath, "SearchUUTByConditionResponse.xml"); }
        }


        /// <summary>
        /// Load's SearchOrderInfo branch puts the sixth argument into
        /// SearchOrderInfo_Interface_OrderNumber.
        /// </summary>
        public const string SERVICE_NAME_SEARCH_ORDER_INFO = "SearchOrderInfo";

        public static string SearchOrderInfo_Interface_ResponseFileName { get { return Path.Combine(DataExchangePath, "SearchOrderInfoResponse.xml"); } }


        public const string SERVICE_NAME_GET_CERT_QR_CODE_LINK = "GetCertQRCodeLink";

        /// <summary>
        /// 心流上报的JSON串内容
        /// </summary>
        public static string GetCertQRCodeLink_Interface_JsonRequestFileName
        {
            get { return Path.Combine(DataExchangePath, "GetCertQRCodeLinkRequest.json"); }
        }

        /// <summary>
        /// 指定ACAL的心流上报的HTTP请求的响应返回的XML字符串的名称。
        /// </summary>
        public static string GetCertQRCodeLink_Interface_ResponseFileName
        {
            get { return Path.Combine(DataExchangePath, "GetCertQRCodeLinkResponse.xml"); }
        }

        /// <summary>
        /// 心流上报的JSON串内容
        /// </summary>
        public static string GetLabDevice_Interface_JsonRequestFileName
        {
            get { return Path.Combine(DataExchangePath, "GetLabDeviceRequest.json"); }
        }

        /// <summary>
        /// 指定ACAL的心流上报的HTTP请求的响应返回的XML字符串的名称。
        /// </summary>
        public static string GetLabDevice_Interface_ResponseFileName
        {
            get { return Path.Combine(DataExchangePath, "GetLabDeviceResponse.xml"); }
        }

        /// <summary>
        /// 心流上报的JSON串内容
        /// </summary>
        public static string GetMeasurementStandard_Interface_JsonRequestFileName
        {
            get { return Path.Combine(DataExchangePath, "GetMeasurementStandardRequest.json"); }
        }

        /// <summary>
        /// 指定ACAL的心流上报的HTTP请求的响应返回的XML字符串的名称。
        /// </summary>
        public static string GetMeasurementStandard_Interface_ResponseFileName
        {
            get { return Path.Combine(DataExchangePath, "GetMeasurementStandardResponse.xml"); }
        }


        /// <summary>
        /// 从静态数据中解析
        /// </summary>
        public static bool Load(string[] args)
        {
            // The first four positions are fixed: function code, session ID, then the user name
            // and user ID that ACalLoginUserProfile.Load reads. Fewer than four returns false with
            // nothing set.
            if (args.Length < 4)
                return false;

            // These two are set before the config file check, so they keep their values even when
            // Load later returns false.
            FuncCode = args[0];
            ACalSessionID = args[1];

            // Location is the file of the assembly containing this class, so the Configs folder is
            // looked for beside that assembly; for example, an assembly in C:\App gives
            // C:\App\Configs\UserPluginConfig.ini.
            string sExeFileName = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string sExePath = Path.GetDirectoryName(sExeFileName);
            ProfileFile = sExePath + @"\Configs\" + @"UserPluginConfig.ini";

            // Without the config file Load stops here: no flags are read and no exchange folder is
            // created, so CheckDataExchangePath will still throw.
            if (!File.Exists(ProfileFile)) return false;

            LogLevel = INIFile.ReadINIValue(ProfileFile, "General", "LogLevel");

            #region 通用参数

            if (string.IsNullOrEmpty(LogLevel))
                LogLevel = "Info";

            string sEntryProgramName = INIFile.ReadINIValue(ProfileFile, "General", "EntryProgramName");
            // When a name is given, the entry program is the assembly folder plus that name, so
            // Tool.exe gives C:\App\Tool.exe; without a name, the default carries no folder.
            if (string.IsNullOrEmpty(sEntryProgramName))
                EntryProgram = "UserPlugin.exe";
            else
                EntryProgram = sExePath + @"\" + sEntryProgramName;

            SearchUUT_Interface_Caption = INIFile.ReadINIValue(ProfileFile, "General", "SearchUUT_Interface_Caption");
            // Each Enabled flag is on only when its ini value is exactly the string 1; true, yes
            // or any other text leaves it off.
            Enabled_Preset_SearchUUT_Window = INIFile.ReadINIValue(ProfileFile, "General", "EnabledPresetSearchUUTWindow").Equals("1");

            EnabledAutoSaveUUT = INIFile.ReadINIValue(ProfileFile, "General", "EnabledAutoSaveUUT").Equals("1");
            EnabledUploadRecord = INIFile.ReadINIValue(ProfileFile, "General", "EnabledUploadRecord").Equals("1");

            EnabledUploadExcelRecordFile = INIFile.ReadINIValue(ProfileFile, "General", "EnabledUploadExcelRecordFile").Equals("1");
            string sRecordFileUploadModel = INIFile.ReadINIValue(ProfileFile, "General", "RecordFileUploadModel");
            // Only the value 1 switches to UserPlugin; any other value keeps the ACalServer
            // default from the field initializer.
            if (sRecordFileUploadModel.Equals("1"))
                RecordFileUploadModel = ExcelFileUploadMode.UserPlugin;

            EnabledUploadCertificate = INIFile.ReadINIValue(ProfileFile, "General", "EnabledUploadCertificate").Equals("1");
            EnabledUploadExcelCertFile = INIFile.ReadINIValue(ProfileFile, "General", "EnabledUploadExcelCertFile").Equals("1");

            string sCertFileUploadModel = INIFile.ReadINIValue(ProfileFile, "General", "CertificateFileUploadModel");
            // The same rule applies as for the record mode: 1 selects UserPlugin, and anything
            // else keeps ACalServer.
            if (sCertFileUploadModel.Equals("1"))
                CertificateFileUploadModel = ExcelFileUploadMode.UserPlugin;

            EnabledGetRecordNo = INIFile.ReadINIValue(ProfileFile, "General", "EnabledGetRecordNo").Equals("1");

            EnabledBarcodeQuery = INIFile.ReadINIValue(ProfileFile, "General", "EnabledBarcodeQuery").Equals("1");

            EnabledSearchUUTByCondition = INIFile.ReadINIValue(ProfileFile, "General", "EnabledSearchUUTByCondition").Equals("1");

            EnableSearchOrderInfo = INIFile.ReadINIValue(ProfileFile, "General", "EnableSearchOrderInfo").Equals("1");

            string sPopupAfterFinishUploadRecrod = INIFile.ReadINIValue(ProfileFile, "General", "PopupAfterFinishUploadRecord");
            // Unlike the other flags, this one defaults to on: an empty value gives true, 1 gives
            // true and any other value gives false.
            if (!string.IsNullOrEmpty(sPopupAfterFinishUploadRecrod))
                PopupAfterFinishUploadRecord = sPopupAfterFinishUploadRecrod.Equals("1");
            else
                PopupAfterFinishUploadRecord = true;//默认支持兼容，否则很难发现记录上传成功没有。v8.8.4.0.20210121

            EnabledGetCertQRCodeLink = INIFile.ReadINIValue(ProfileFile, "General", "EnabledGetCertQRCodeLink").Equals("1");

            EnabledGetLabDevice = INIFile.ReadINIValue(ProfileFile, "General", "EnabledGetLabDevice").Equals("1");
            EnabledGetMeasurementStandard = INIFile.ReadINIValue(ProfileFile, "General", "EnabledGetMeasurementStandard").Equals("1");

            // Runs only after all common flags are read. ProfileFile must already be set because
            // CreateDataExchange reads its base path from it, and the session ID from args[1]
            // becomes the last folder level.
            CreateDataExchange(ACalSessionID);

            #endregion

            #region 分功能代码解析

            // Function codes are matched with string.Equals, which is ordinal and case-sensitive;
            // a code that matches none of the branches gets only the common settings.
            if (FuncCode.Equals(SERVICE_NAME_TASK_QUERY))
            {
                if (args.Length > 4)
                {
                    // In every branch a non-integer fifth argument leaves UUTTypeID unchanged,
                    // which is 0 unless it was set earlier, and GetTaskType maps 0 to Unknown.
                    if (int.TryParse(args[4], out int nT))
                        UUTTypeID = nT;
                }

                //第个参数正好就是 SearchOnlyWithoutSupplement 字符串
                if (args.Length > 5)
                {
                    // Stored as given, without checking it against
                    // FUNC_PARAMS_SEARCH_ONLY_WITHOUT_SUPPLEMENT; FuncParams stays null when there
                    // is no sixth argument.
                    FuncParams = args[5];
                }

            }
            else if (FuncCode.Equals(SERVICE_NAME_BARCODE))
            {
                if (args.Length > 4)
                {
                    if (int.TryParse(args[4], out int nT))
                        UUTTypeID = nT;
                }

                if (args.Length > 5)
                {
                    // The raw barcode text is kept as is, without parsing.
                    UUTBarCodeData = args[5];
                }
            }
            else if (FuncCode.Equals(SERVICE_NAME_REPORT_NUMBER))
            {
                if (args.Length > 4)
                {
                    if (int.TryParse(args[4], out int nT))
                        UUTTypeID = nT;
                }

                if (args.Length > 5)
                {
                    // double.TryParse writes 0 into the field when the text is not a number, so a
                    // non-numeric sixth argument gives a count of 0 rather than the initial 1;
                    // with no sixth argument the 1 stays.
                    double.TryParse(args[5], out GetRecordNo_Interface_RecordNoCount);
                }

            }
            else if (FuncCode.Equals(SERVICE_NAME_RECORD_UPLOAD))
            {
                // For record upload only the type ID is taken; no further argument is read.
                if (args.Length > 4)
                {
                    if (int.TryParse(args[4], out int nT))
                        UUTTypeID = nT;
                }

                //这里有个很大的问题。就是客户端研发无法定义指定的究竟是什么类型的设备的类型。
                //所以这里目前没有解析的必要。而是用STR来定义是什么记录。
                //但是实际过程中，用户插件客户端一定知道自己的任务书是什么类型的。
            }
            else if (FuncCode.Equals(SERVICE_NAME_TASK_QUERY_BY_CONDITION))
            {
                if (args.Length > 4)
                {
                    if (int.TryParse(args[4], out int nT))
                        UUTTypeID = nT;
                }
            }
            else if (FuncCode.Equals(SERVICE_NAME_SEARCH_ORDER_INFO))
            {
                if (args.Length > 4)
                {
                    if (int.TryParse(args[4], out int nT))
                        UUTTypeID = nT;
                }

                if (args.Length > 5)
                {
                    SearchOrderInfo_Interface_OrderNumber = args[5];
                }
            }
            else if (FuncCode.Equals(SERVICE_NAME_GET_CERT_QR_CODE_LINK))
            {
                if (args.Length > 4)
                {
                    if (int.TryParse(args[4], out int nT))
                        UUTTypeID = nT;
                }
            }

            #endregion

            // True means the config file was found and the common settings and exchange folder are
            // ready; it does not report whether the function-specific arguments parsed.
            return true;
        }

        /// <summary>
        /// Sets DataExchangePath from the ini, makes it end in a backslash, appends the session ID
        /// as a subfolder and creates the folder. For example, a configured D:\Exchange with
        /// session S1 becomes D:\Exchange\S1\, and an empty setting with session S1 becomes the
        /// Documents folder plus BrasaVo\S1\.
        /// </summary>
        public static void CreateDataExchange(string acalSessionID)
        {
            DataExchangePath = INIFile.ReadINIValue(ProfileFile, "General", "DataExchangePath");

            if (DataExchangePath.Equals(""))
            {
                DataExchangePath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\BrasaVo\";
            }

            // The trailing backslash matters because the session ID is appended by plain string
            // concatenation, not by Path.Combine.
            if (!DataExchangePath.EndsWith("\\"))
            {
                DataExchangePath += "\\";
            }

            // With an empty session ID the base folder itself is used, with no session level.
            if (!string.IsNullOrEmpty(acalSessionID))
                DataExchangePath = DataExchangePath + acalSessionID + "\\";

            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(DataExchangePath))
                Directory.CreateDirectory(DataExchangePath);
        }


        /// <summary>
        /// Guards callers that work with exchange files: it throws FileNotFoundException unless
        /// both the folder path and the session ID are set, and it recreates the folder if it was
        /// removed after Load.
        /// </summary>
        public static void CheckDataExchangePath()
        {

            // An empty value here means Load has not reached CreateDataExchange, or args[1] was
            // empty.
            if (string.IsNullOrEmpty(DataExchangePath) || string.IsNullOrEmpty(ACalSessionID))
            {
                throw new FileNotFoundException("No  call Initialize method.");
            }

            try
            {
                if (!Directory.Exists(DataExchangePath))
                    Directory.CreateDirectory(DataExchangePath);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the UUTTypeID that Load parsed from the fifth argument.
        /// </summary>
        public static TaskType GetCurrentTaskType()
        {
            return GetTaskType(UUTTypeID);
        }

        /// <summary>
        /// Converts a numeric type ID to TaskType: 0 returns Unknown directly, other numbers are
        /// parsed through their decimal text, and any value that is not a defined member also
        /// becomes Unknown.
        /// </summary>
        public static TaskType GetTaskType(int acalUUTTypeID)
        {
            //注意解析业务类型ID。
            if (acalUUTTypeID == 0)
                return TaskType.Unknown;

            // Enum.TryParse accepts any integer string, even one with no matching member, so 12345
            // parses successfully; the IsDefined check below is what turns such a value into
            // Unknown.
            if (!Enum.TryParse(acalUUTTypeID + "", out TaskType z))
                z = TaskType.Unknown;

            if (!Enum.IsDefined(typeof(TaskType), z))
                z = TaskType.Unknown;

            return z;
        }

    }
}
