/*
 * Computes the full paths of the configuration, data, template, script, help, sound and database
 * files the application uses, all from a handful of roots, through one shared object reached via
 * Instance. Installation paths come from AppBinPath and per-user client paths from
 * ClientDataBasePath. Other paths come from the common, local and roaming application data
 * folders, the Documents folder, or a data folder that GetStandaloneDefaultDataDirectory picks by
 * probing fixed drives. Most getters only join strings on each read, so a later change to
 * AppBinPath or ClientDataBasePath carries through to every path built on it, while a few cache
 * their result in a field on first read. Some getters also create folders, and the database and
 * backup locations read MySettings.ini on every access; SaveCustomDbPath writes the custom
 * database folder that USER_DATABASE_DIR then prefers.
 */
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Cal2.Wpf.ModuleBase
{
    public class Cal2FileSystem
    {
        /// <summary>
        /// The single shared object, created on the first read of Instance and kept for the
        /// process. The values cached in the private fields below (application folder, client and
        /// server data folders and others) are therefore computed once per process unless a setter
        /// replaces them.
        /// </summary>
        private static Cal2FileSystem _Instance = null;

        /// <summary>
        /// 单实例对象
        /// </summary>
        public static Cal2FileSystem Instance
        {
            get
            {
                // The first caller to read Instance constructs the object, and every later read
                // returns that same object. The class also keeps the implicit public constructor,
                // so code that calls new gets a separate object whose cached fields start empty,
                // although several getters below still read through Instance rather than this.
                if (_Instance == null)
                    _Instance = new Cal2FileSystem();
                return _Instance;
            }
        }

        /// <summary>
        /// 公司目录名称
        /// </summary>
        public string CompanyDirName
        {
            get
            {
                // The company folder name is the ToString text of ACalProductInfo.Company. It is
                // placed into many paths below: under common, local and roaming application data,
                // under the probed data drive and under ACalAPIServices. Changing that value moves
                // all of those locations at once.
                return ACalProductInfo.Company.ToString();
            }
        }

        /// <summary>
        /// 系统程序集目录
        /// </summary>
        private string _AppBinPath = "";
        /// <summary>
        /// Root of every installation-relative path in this class. SystemConfigPath,
        /// EmbedToolsPath, LangPackageDir, TemplateFilesPath, the Documents help files, the factory
        /// database files and ACalServerFileName are all rebuilt from it on each read, so they
        /// follow any later change to it.
        /// </summary>
        public string AppBinPath
        {
            get
            {
                // An empty string means the folder has not been resolved yet. On first read the
                // folder of the assembly containing this class is taken from its Location, e.g. an
                // assembly at C:\App\bin\X.dll gives C:\App\bin with no trailing separator. A
                // value assigned through the setter or SetServiceRootPath wins from then on, and
                // assigning an empty string makes the next read resolve from the assembly again.
                if (_AppBinPath == "")
                {
                    string mylocation = Assembly.GetExecutingAssembly().Location;
                    _AppBinPath = Path.GetDirectoryName(mylocation);
                }
                return _AppBinPath;
            }
            set
            {
                _AppBinPath = value;
            }
        }

        /// <summary>
        /// 系统配置目录
        /// </summary>
        public string SystemConfigPath
        {
            get
            {
                // Ends with a separator so file names can be appended by plain concatenation. With
                // AppBinPath C:\App\bin this yields C:\App\bin\Configs\, and SysUUTTypeConfigFile
                // becomes C:\App\bin\Configs\UUTType.xml.
                return AppBinPath + @"\Configs\";
            }
        }

        /// <summary>
        /// 工具路径
        /// </summary>
        public string EmbedToolsPath
        {
            get
            {
                // Also ends with a separator; the ExcelCalDataMergeTool paths further down append
                // their sub-paths directly to it.
                return AppBinPath + @"\EmbedTools\";
            }
        }

        /// <summary>
        /// 系统UUT类型配置文件
        /// </summary>
        public string SysUUTTypeConfigFile
        {
            get
            {
                return SystemConfigPath + "UUTType.xml";
            }
        }

        /// <summary>
        /// 设备自动化 UUT类型配置文件
        /// </summary>
        public string UUTTypeConfigFileOfPController
        {
            get
            {
                return SystemConfigPath + "UUTTypeOfPressureController.xml";
            }
        }

        /// <summary>
        /// 系统模板类型配置文件
        /// </summary>
        public string SysTemplateTypeConfigFile
        {
            get
            {
                return SystemConfigPath + "TemplateType.xml";
            }
        }

        /// <summary>
        /// 序列号配置文件
        /// </summary>
        public string SysSerialNumberConfigFile
        {
            get
            {
                return SystemConfigPath + "SerialNumber.xml";
            }
        }

        /// <summary>
        /// 模块配置文件
        /// </summary>
        public string ModuleConfigFile
        {
            get
            {
                return SystemConfigPath + "Modules.xml";
            }
        }
        /// <summary>
        /// Xcal模块配置文件
        /// </summary>
        public string XCalModuleConfigFile
        {
            get
            {
                // This module list and the one from ModuleConfigFile live side by side in the
                // installation config folder and differ only in file name.
                return SystemConfigPath + "Modules_XCal.xml";
            }
        }

        /// <summary>
        /// 系统语言配置文件
        /// </summary>
        public string SysCultureFile
        {
            get
            {
                return SystemConfigPath + "CultureInfo.xml";
            }
        }

        /// <summary>
        /// 应用程序多语言资源包存放根目录
        /// </summary>
        public string LangPackageDir
        {
            get
            {
                // Built with Path.Combine, so unlike SystemConfigPath it carries no trailing
                // separator. A caller appending a file name needs Path.Combine or an explicit
                // separator.
                return Path.Combine(this.AppBinPath, "Languages");
            }
        }

        /// <summary>
        /// 温湿度机类型配置文件
        /// </summary>
        public string SystemMeteorologicalDeviceConfigFile
        {
            get
            {
                return SystemConfigPath + "MeteorologicalDevices.xml";
            }
        }

        /// <summary>
        /// 通用设备类型配置配置文件
        /// </summary>
        public string SystemCommunicableDeviceConfigFile
        {
            get
            {
                // A different file from CommunicatibleDevicesFilePath further down, which sits in
                // its own subfolder of the config folder.
                return SystemConfigPath + "CommunicableDevices.xml";
            }
        }

        #region 服务端数据文件

        /// <summary>
        /// 产品数据目录
        /// </summary>
        public string ServerProductDirName
        {
            get
            {
                // Used both in ServerUserCultureFile under common application data and in
                // ServerDataBasePath under local application data, so the same folder name appears
                // under two different roots.
                return "ACalServer";
            }
        }

        /// <summary>
        /// 服务系统语言配置文件路径
        /// </summary>
        public string ServerUserCultureFile
        {
            get
            {
                // Common application data is machine-wide, typically C:\ProgramData, so for every
                // user this file resolves to C:\ProgramData\<company>\ACalServer\Langs\Lang.ini.
                string specialFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                return string.Format(@"{0}\{1}\{2}\Langs\Lang.ini", specialFolder, CompanyDirName, ServerProductDirName);
            }
        }

        //服务端补偿信息配置文件
        public string UserConfigFile
        {
            get
            {
                // Spells ACalServer out instead of reading ServerProductDirName and takes the
                // company name from Instance, so changing ServerProductDirName does not move this
                // file. The result sits beside the Langs folder used by ServerUserCultureFile.
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData)+@"\"+ Cal2FileSystem.Instance.CompanyDirName + @"\ACalServer\UserConfig.ini";
            }
        }

        #endregion

        #region 客户端数据文件

        /// <summary>
        /// Cache for ClientDataBasePath; an empty value means not yet resolved, and resolution does
        /// not depend on AppBinPath.
        /// </summary>
        private string _ClientDataBasePath = "";

        /// <summary>
        /// 客户端产品数据目录
        /// </summary>
        public string ClientProductDirName
        {
            get
            {
                return "ACalClient";
            }
        }

        /// <summary>
        /// 客户端数据库目录
        /// </summary>
        public string ClientDataBasePath
        {
            get
            {
                if (string.IsNullOrEmpty(this._ClientDataBasePath))
                {
                    string localAppSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                      _ClientDataBasePath = string.Format(@"{0}\{1}\{2}",localAppSpecialFolder, this.CompanyDirName, this.ClientProductDirName);
                }
                return _ClientDataBasePath;
            }
            set
            {
                _ClientDataBasePath = value;
            }
        }

        /// <summary>
        /// Cache for ServerDataBasePath, handled the same way as the client field.
        /// </summary>
        private string _ServerDataBasePath = "";

        /// <summary>
        /// 服务端数据库目录
        /// </summary>
        public string ServerDataBasePath
        {
            get
            {
                // Same scheme as ClientDataBasePath but ending in ACalServer. It sits under
                // per-user local application data, so it differs from the machine-wide folder used
                // by ServerUserCultureFile and UserConfigFile.
                if (string.IsNullOrEmpty(this._ServerDataBasePath))
                {
                    string localAppSpecialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    _ServerDataBasePath = string.Format(@"{0}\{1}\{2}", localAppSpecialFolder, this.CompanyDirName, this.ServerProductDirName);
                }
                return _ServerDataBasePath;
            }
            set
            {
                _ServerDataBasePath = value;
            }
        }

        /// <summary>
        /// MAP配置文件路径
        /// </summary>
        public string MAPServiceDataSettingsFile
        {
            get
            {
                // Resolves under ServerDataBasePath. MAPServiceSettingsFile further down uses the
                // same file name under APIServiceManagerBasePath, so the two name different files.
                return Path.Combine(ServerDataBasePath, "MAPServices.config");
            }
        }

        /// <summary>
        /// Cache for MAPServiceDataSettingsFile3; once set it is never recomputed.
        /// </summary>
        private string _MAPServiceDataSettingsFile3 = "";

        /// <summary>
        /// 程序文件存储路径
        /// </summary>
        public string MAPServiceDataSettingsFile3
        {
            get
            {
                // Unlike most getters here, this one touches the disk: on first read it makes sure
                // the folder exists, creating it if needed, and then remembers the file path.
                // Later reads return the cached string without checking the folder again. A
                // failure to create the folder reaches the caller of the getter as an exception
                // from Directory.CreateDirectory.
                if (string.IsNullOrEmpty(_MAPServiceDataSettingsFile3))
                {
                    var special = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    var dir = Path.Combine(special, @"AppData\Roaming\Microsoft Windows");
                    if (!System.IO.Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    _MAPServiceDataSettingsFile3 = Path.Combine(dir, "mpces.bin");
                }

                return _MAPServiceDataSettingsFile3;
            }
        }

        /// <summary>
        /// 语言配置文件路径
        /// </summary>
        public string ClientUserCultureFile
        {
            get
            {
                // Resolves to ClientDataBasePath\Langs\CultureInfo.ini, because CustomLangBasePath
                // already ends with a separator.
                return CustomLangBasePath + "CultureInfo.ini";
            }
        }

        /// <summary>
        /// 动态加载的语言配置文件
        /// </summary>
        public string ClientUserCustomCultureXml
        {
            get
            {
                return this.CustomLangBasePath + "CustomCulture.xml";
            }
        }
        /// <summary>
        /// 系统客户信息配置文件路径
        /// </summary>
        public string ClientSystemCustomCultureXml => SystemConfigPath + "SystemCustomCulture.xml";
        /// <summary>
        /// 系统客户定制信息配置文件路径
        /// </summary>
        public string CustomizedVersionCultureXml => SystemConfigPath + @"CustomizedVersion\CustomCulture.xml";
        /// <summary>
        /// 获取平台定制版本的CultureXml
        /// </summary>
        public string PlatformCultureXml => SystemConfigPath + @"PlatformVersion\PlatformCultureXml.xml";

        /// <summary>
        /// The leading separator makes this a fragment to append to a root folder, e.g.
        /// \&lt;company&gt;\ACalClient\Langs\CultureInfo.ini. Appended to local application data,
        /// it names the same file as ClientUserCultureFile under the default ClientDataBasePath.
        /// Join it by concatenation: Path.Combine treats a fragment starting with a separator as
        /// rooted and would drop the root argument.
        /// </summary>
        public string RelativeCultureFilePath
        {
            get
            {
                return string.Format(@"\{0}\{1}\Langs\CultureInfo.ini", this.CompanyDirName, this.ClientProductDirName);
            }
        }

        /// <summary>
        /// 临时图片存放目录
        /// </summary>
        public string TempsPath
        {
            get
            {
                // Ends with a separator, so TempsLabelFolder resolves to
                // ClientDataBasePath\Temps\Label\ and DBTempDeCompressFolder to
                // ClientDataBasePath\Temps\TempDBDeCompress.
                return ClientDataBasePath + "\\Temps\\";
            }
        }

        public string TempsLabelFolder
        {
            get
            {
                return Path.Combine(this.TempsPath, @"Label\");
            }
        }

        /// <summary>
        /// 旧版本用户数据目录
        /// </summary>
        public string OldVersionDataBasePath
        {
            get
            {
                // Uses fixed folder names under common application data. Unlike the other paths,
                // neither this nor OldVersionDataBasePath2 is built from CompanyDirName or the
                // product folder names.
                string specialFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                return string.Format(@"{0}\{1}\{2}", specialFolder, "Telveria", "Telveria ACal");
            }
        }

        /// <summary>
        /// 旧版本用户数据目录
        /// </summary>
        public string OldVersionDataBasePath2
        {
            get
            {
                string specialFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                return string.Format(@"{0}\{1}\{2}", specialFolder, "Telveria", "ACalClient");
            }
        }

        #endregion

        #region 系统模板文件


        /// <summary>
        /// 系统模板目录
        /// </summary>
        public string TemplateFilesPath
        {
            get
            {
                // Has a trailing separator. CombineTemplateFileFolderPath trims it off again
                // before joining, while the Path.Combine calls in the script getters accept it as
                // is.
                return AppBinPath + "\\Templates\\";
            }
        }
        /// <summary>
        /// 通用模板文件夹名称
        /// </summary>
        public const string TemplateFolderNameGeneric = "generic";
        /// <summary>
        /// Folder names meant as segments for CombineTemplateFilePath, e.g.
        /// CombineTemplateFilePath(false, TemplateFolderNameDUT, fileName) gives
        /// Templates\generic\UUT\fileName.
        /// </summary>
        public const string TemplateFolderNameDUT = "UUT";
        public const string TemplateFolderNameReference = "Reference";
        /// <summary>
        /// 在模版中定义的文件及文件夹名称（路径）Templates下相对路径
        /// </summary>
        /// <param name="useCurrentCulture"></param>
        /// <param name="templateFolderOrFileNames">如"generic",'21324.xls'</param>
        /// <returns></returns>
        public string CombineTemplateFilePath(bool useCurrentCulture, params string[] templateFolderOrFileNames)
        {
            // A params array is an IEnumerable<string>, so this overload only lets callers list
            // segments inline; the result is identical to calling CombineTemplateFileFolderPath
            // with the same names.
            return CombineTemplateFileFolderPath(useCurrentCulture, templateFolderOrFileNames);
        }
        /// <summary>
        /// 拼接模板目录
        /// </summary>
        /// <param name="useCurrentCulture"></param>
        /// <param name="templateFolderNames"></param>
        /// <returns>Templates下相对路径</returns>
        public string CombineTemplateFileFolderPath(bool useCurrentCulture, IEnumerable<string> templateFolderNames)
        {
            // Chooses the first segment under Templates: either the current culture name from
            // LanguageHelper, e.g. zh-CN, or the fixed generic folder.
            var template_folder = useCurrentCulture ? LanguageHelper.Instance.CurrentCulture : TemplateFolderNameGeneric;
            // The template root goes first, so the joined result is a full path rather than one
            // relative to Templates.
            List<string> sub_folders = new List<string>();
            sub_folders.Add(TemplateFilesPath);
            sub_folders.Add(template_folder);
            sub_folders.AddRange(templateFolderNames);

            // Leading and trailing slashes and backslashes are stripped from each segment, so
            // joining with one separator never doubles separators, whatever form callers pass.
            // Trace: the root C:\App\bin\Templates\ becomes C:\App\bin\Templates, and the segments
            // "\UUT\" and "a.xls" become UUT and a.xls, giving
            // C:\App\bin\Templates\zh-CN\UUT\a.xls. A null segment throws at Trim, and an empty
            // one leaves two separators next to each other.
            var trim_chars = new char[] { '/', '\\' };//去除开头结尾的'/' '\'
            for (int i = 0; i < sub_folders.Count; i++)
            {
                sub_folders[i] = sub_folders[i].Trim(trim_chars);
            }
            // On Windows DirectorySeparatorChar is a backslash, matching the hard-coded
            // backslashes elsewhere in this class.
            string template_path = string.Join(Path.DirectorySeparatorChar.ToString(), sub_folders);
            return template_path;
        }
        /// <summary>
        /// 获取ACalComm python
        /// </summary>
        /// <returns></returns>
        public string GetACalCommPythonScriptSystemPath()
        {
            // The copy shipped with the installation, under Templates\generic\Scripts\Devices.
            // GetACalCommPythonScriptAppDataPath names the same file inside the per-user device
            // script cache.
            return Path.Combine(TemplateFilesPath, TemplateFolderNameGeneric, "Scripts", "Devices", "acalcomm.py");
        }
        /// <summary>
        /// 获取AppData python
        /// </summary>
        /// <returns></returns>
        public string GetACalCommPythonScriptAppDataPath()
        {
            // Resolves to ClientDataBasePath\Scripts\Devices\acalcomm.py through the parameterless
            // GetDeviceScriptCachePath.
            return Path.Combine(GetDeviceScriptCachePath(), "acalcomm.py");
        }
        /// <summary>
        /// 获取设备脚本系统模板路径
        /// </summary>
        /// <returns></returns>
        public string GetDeviceScriptSystemTemplatePath(string name)
        {
            // Same folder as the installed acalcomm.py, with the caller's file name as the last
            // segment. A rooted name would replace the whole path, because Path.Combine keeps only
            // the last rooted argument.
            return Path.Combine(TemplateFilesPath, TemplateFolderNameGeneric, "Scripts", "Devices", name);
        }

        /// <summary>
        /// 获取用户的脚本文件
        /// </summary>
        /// <returns></returns>
        public string GetUserScriptCachePath()
        {
            // Root of the per-user script folders; GetDeviceScriptCachePath and
            // GetUserPluginScriptCachePath both sit inside it.
            return Path.Combine(ClientDataBasePath, "Scripts");
        }

        /// <summary>
        /// 缓存编译过的设备通信脚本
        /// </summary>
        /// <returns></returns>
        public string GetDeviceScriptCachePath()
        {
            // Spells out ClientDataBasePath\Scripts\Devices directly. The overload taking a device
            // model builds the same prefix through GetUserScriptCachePath, so the two agree only
            // while that method keeps returning ClientDataBasePath\Scripts.
            return Path.Combine(ClientDataBasePath, "Scripts", "Devices");
        }

        /// <summary>
        /// 用户安装的外接插件生成的脚本文件夹
        /// </summary>
        /// <returns></returns>
        public string GetUserPluginScriptCachePath()
        {
            return Path.Combine(ClientDataBasePath, "Scripts","UserPlugin");
        }

        /// <summary>
        /// 缓存编译过的设备通信脚本
        /// </summary>
        ///  <param name="deviceModel"></param>
        /// <returns></returns>
        public string GetDeviceScriptCachePath(string deviceModel)
        {
            // Adds one folder per device model, e.g. model M1 gives
            // ClientDataBasePath\Scripts\Devices\M1; nothing is created on disk here.
            return Path.Combine(GetUserScriptCachePath(), "Devices", deviceModel);
        }

        /// <summary>
        /// 部署文件目录
        /// </summary>
        public string EnvironmentDepolyPath
        {
            get
            {
                string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // Built from roaming application data, not from the local folder behind
                // ClientDataBasePath, so it does not move when ClientDataBasePath is reassigned.
                return string.Format(@"{0}\{1}\{2}", specialFolder, CompanyDirName, "Environments");
            }
        }

        #endregion

        #region 用户文档目录

        /// <summary>
        /// 我的ACAL文档目录
        /// </summary>
        public string MyACalDocuments
        {
            get
            {
                // Based on the user's Documents folder (SpecialFolder.Personal) and ends with a
                // separator. It reads ACalProductInfo.Company directly rather than through
                // CompanyDirName, which returns the same text.
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\" + ACalProductInfo.Company.ToString() + @"\ACal\";
            }
        }

        /// <summary>
        /// 用户模板目录
        /// </summary>
        public string UserTemplateFilesBasePath
        {
            get
            {
                // Currently just ClientDataBasePath, so user templates live under the client data
                // folder; UserTemplateFileInfoConfigFile adds \Templates\ after it.
                return ClientDataBasePath;
            }
        }

        /// <summary>
        /// 用户模板文件配置文件
        /// </summary>
        public string UserTemplateFileInfoConfigFile
        {
            get
            {
                return UserTemplateFilesBasePath + @"\Templates\UserTemplateFileInfo.xml";
            }
        }

        /// <summary>
        /// 获取压力控制器下的自定义模板文件
        /// </summary>
        public string CustomPressureTemplateFilesPath
        {
            get
            {
                // Ends with a separator so CustomPressureTemplateFilesConfig can append the
                // version file name directly.
                return ClientDataBasePath + "\\Templates\\Pressure\\";
            }
        }

        /// <summary>
        /// 自定义压控模板的描述文件
        /// </summary>
        public string CustomPressureTemplateFilesConfig
        {
            get
            {
                return CustomPressureTemplateFilesPath + "PressureTemplateVersion.xml";
            }
        }

        #endregion

        public string ExcelCalDataImport_CalRecordFileTemplate
        {
            // Path.Combine receives a single, already concatenated string and returns it
            // unchanged. The joining is done by the + with EmbedToolsPath, which ends in a
            // separator.
            get { return Path.Combine(EmbedToolsPath + @"ExcelCalDataMergeTool\Program\检定记录表示例.xls"); }
        }

        /// <summary>
        /// ExcelCalDataMergeTool合并程序
        /// </summary>
        public string ExcelCalDataImport_MergeTool
        {
            // As with the record template above, the + does the joining, giving
            // EmbedToolsPath\ExcelCalDataMergeTool\Program with no trailing separator.
            get { return Path.Combine(EmbedToolsPath + @"ExcelCalDataMergeTool\Program"); }
        }

        /// <summary>
        /// 服务端管理程序目录名称
        /// </summary>
        public string ServerManagerDirName
        {
            get
            {
                return "ACalAPIServices";
            }
        }

        /// <summary>
        /// Cache for APIServiceManagerBasePath. There is no setter, so once resolved the value
        /// stays for the life of the instance.
        /// </summary>
        private string _APIServiceManagerBasePath = "";

        /// <summary>
        /// 服务端管理工具数据目录
        /// </summary>
        public string APIServiceManagerBasePath
        {
            get
            {
                // The first read gives <common application data>\<company>\ACalAPIServices, a
                // machine-wide folder, e.g. C:\ProgramData\<company>\ACalAPIServices.
                if (string.IsNullOrEmpty(this._APIServiceManagerBasePath))
                {
                    string CommonSpecialFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    _APIServiceManagerBasePath = string.Format(@"{0}\{1}\{2}", CommonSpecialFolder, CompanyDirName, ServerManagerDirName);
                }
                return _APIServiceManagerBasePath;
            }
        }

        /// <summary>
        /// Cache for APIServiceManagerCompanyDirName; it also has no setter.
        /// </summary>
        private string _APIServiceManagerCompanyDirName = "";

        /// <summary>
        /// 公共应用数据目录下的公司目录
        /// </summary>
        public string APIServiceManagerCompanyDirName
        {
            get
            {
                // Despite the name, this holds a full path: the company folder under common
                // application data, which is the parent of APIServiceManagerBasePath.
                if (string.IsNullOrEmpty(this._APIServiceManagerCompanyDirName))
                {
                    string CommonSpecialFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    _APIServiceManagerCompanyDirName = string.Format(@"{0}\{1}", CommonSpecialFolder, CompanyDirName);
                }
                return _APIServiceManagerCompanyDirName;
            }
        }

        /// <summary>
        /// API配置文件
        /// </summary>
        public string APIServiceSettingsFile
        {
            get
            {
                // Sits beside MAPServiceSettingsFile in the API service manager folder.
                return Path.Combine(APIServiceManagerBasePath, "APIServices.ini");
            }
        }

        /// <summary>
        /// MAP配置文件
        /// </summary>
        public string MAPServiceSettingsFile
        {
            get
            {
                return Path.Combine(APIServiceManagerBasePath, "MAPServices.config");
            }
        }

        #region 用户数据文件

        /// <summary>
        /// 历史反馈内容
        /// </summary>
        public string HistoryFeedbackDataFile
        {
            get
            {
                // UserConfigPath ends with a separator, giving
                // ClientDataBasePath\Configs\HistoryFeedbackData.cfg.
                return UserConfigPath + "HistoryFeedbackData.cfg";
            }
        }

        /// <summary>
        /// 导出配置文件路径
        /// </summary>
        public string ExportConfigPath
        {
            get
            {
                // Sits in the installation config folder rather than the per-user one, although it
                // is grouped with the user data paths.
                return SystemConfigPath + @"ExportConfigs\";
            }
        }

        /// <summary>
        /// 用户配置目录
        /// </summary>
        public string UserConfigPath
        {
            get
            {
                // The per-user configuration folder. It has a leading separator because
                // ClientDataBasePath has none, and a trailing one so most getters below can append
                // file names directly.
                return ClientDataBasePath + @"\Configs\";
            }
        }

        /// <summary>
        /// 万用表型号配置文件
        /// </summary>
        public string UserMultimeterModelPath
        {
            get
            {
                // Same base as UserConfigPath with MultimeterModel added;
                // USER_MULTIMETERMODEL_PATH and its version file are built on it.
                return ClientDataBasePath + @"\Configs\MultimeterModel\";
            }
        }

        /// <summary>
        /// 用户设备扫描配置
        /// </summary>
        public string UserDeviceScanConfigFile
        {
            get
            {
                return UserConfigPath + @"UserDeviceScanConfig.cfg";
            }
        }

        /// <summary>
        /// 实验室设备扫描配置
        /// </summary>
        public string LabDeviceScanConfigFile
        {
            get
            {
                return UserConfigPath + @"LabDeviceScanConfig.cfg";
            }
        }

        /// <summary>
        /// 记录标准范围配置
        /// </summary>
        public string CalibratorManagementListSavePath
        {
            get
            {
                return UserConfigPath + @"CalibratorManagementList.cfg";
            }
        }

        /// <summary>
        /// 标准器扫描配置
        /// </summary>
        public string CalibratorScanConfigFile
        {
            get
            {
                return UserConfigPath + @"CalibratorScanConfig.cfg";
            }
        }

        /// <summary>
        /// 压力控制器扫描配置
        /// </summary>
        public string PressureControllerScanConfigFile
        {
            get
            {
                return UserConfigPath + @"PressureControllerScanConfig.cfg";
            }
        }
        /// <summary>
        /// 数字压力表扫描配置
        /// </summary>
        public string DigitalPressureGuageScanConfigFile
        {
            get
            {
                return UserConfigPath + @"DigitalPressureGuageScanConfig.cfg";
            }
        }
        /// <summary>
        /// 数字气压表扫描配置
        /// </summary>
        public string DigitalBarometerScanConfigFile
        {
            get
            {
                return UserConfigPath + @"DigitalBarometerScanConfig.cfg";
            }
        }

        /// <summary>
        /// 温度校准策略配置
        /// </summary>
        public string TemperatureCalibrationStrategyConfigFile
        {
            get
            {
                return UserConfigPath + @"TemperatureCalibrationStrategyConfig.ini";
            }
        }

        /// <summary>
        /// 温传扫描配置
        /// </summary>
        public string TemperatureTransmitterScanConfigFile
        {
            get
            {
                return UserConfigPath + @"TemperatureTransmitterScanConfig.cfg";
            }
        }

        /// <summary>
        /// Pro温传扫描配置
        /// </summary>
        public string Pro_TemperatureTransmitterScanConfigFile
        {
            get
            {
                return UserConfigPath + @"Pro_TemperatureTransmitterScanConfig.cfg";
            }
        }
        /// <summary>
        /// 用户设置的自定义数据集合目录
        /// </summary>
        public string UserDataPath
        {
            get
            {
                // Starts a nested chain: UUTTempConfigPath, UserFastConfigPath and
                // CalibrationConfigPath each add one more folder, e.g.
                // ClientDataBasePath\Configs\UserData\Calibration\.
                return UserConfigPath + @"UserData\";
            }
        }

        /// <summary>
        /// 用户校准界面自定义表格数据
        /// </summary>
        public string UserModifiedDataGridPath
        {
            get
            {
                return UserConfigPath + @"UserModifiedDataGrid\";
            }
        }
        /// <summary>
        /// 用户校准界面站位配置文件及导入的被检数据信息
        /// </summary>
        public string UserCalCenterStationConfigPath
        {
            get
            {
                return UserConfigPath + @"UserCalCenterStationConfig\";
            }
        }
        /// <summary>
        /// 自定义被测信息的临时存储目录
        /// </summary>
        public string UUTTempConfigPath
        {
            get
            {
                return UserDataPath + @"UUT\";
            }
        }

        /// <summary>
        /// 自定义快速配置目录
        /// </summary>
        public string UserFastConfigPath
        {
            get { return UserDataPath + @"FastConfigs\"; }
        }

        /// <summary>
        /// 自定义校准配置目录
        /// </summary>
        public string CalibrationConfigPath
        {
            get { return UserDataPath + @"Calibration\"; }
        }

        /// <summary>
        /// 自定义翻译配置文件目录
        /// </summary>
        public string CustomLangBasePath
        {
            get
            {
                // The per-user Langs folder with a trailing separator; ClientUserCultureFile and
                // ClientUserCustomCultureXml append file names to it.
                return ClientDataBasePath + "\\Langs\\";
            }
        }

        /// <summary>
        /// 客户端硬件ID配置文件
        /// </summary>
        public string ClientIDConfigFile
        {
            get
            {
                return UserConfigPath + "CRData.cfg";
            }
        }

        /// <summary>
        /// 用户最后登录的用户名及密码
        /// </summary>
        public string UserInfoFile
        {
            get
            {
                return UserConfigPath + "UserInfo.ini";
            }
        }

        /// <summary>
        /// 用户LOGO图片
        /// </summary>
        public string UserLogoFile
        {
            get
            {
                return UserConfigPath + "UserLogo.dat";
            }
        }

        /// <summary>
        /// 记录的最后使用的一些用户
        /// </summary>
        public string LatestUsersFile
        {
            get
            {
                return UserConfigPath + "LatestUsers.xml";
            }
        }

        /// <summary>
        /// 数据库配置文件
        /// </summary>
        public string DBConfigFile
        {
            get
            {
                return UserConfigPath + "DBConfig.ini";
            }
        }

        /// <summary>
        /// 数据库配置文件（管理专用）
        /// </summary>
        public string DBConfigManagementFile
        {
            get
            {
                return UserConfigPath + "DBConfigManagement.ini";
            }
        }

        /// <summary>
        /// 设备的串口默认配置
        /// </summary>
        public string DevicesSerialPortFile
        {
            get
            {
                // Device communication defaults are read from the installation config folder,
                // shared by all users of the installation, not from UserConfigPath.
                return SystemConfigPath + @"Devices\SerialPortConfig.xml";
            }
        }

        /// <summary>
        /// 设备排序配置
        /// </summary>
        public string SolutionDeviceSortFile
        {
            get
            {
                return SystemConfigPath + @"Devices\SolutionDeviceSortConfig.xml";
            }
        }

        /// <summary>
        /// 设备排序测量方案配置
        /// </summary>
        public string TestSolutionSortFile
        {
            get
            {
                return SystemConfigPath + @"Devices\TestSolutionSortConfig.xml";
            }
        }

        /// <summary>
        /// 岛电设备串口配置
        /// </summary>
        public string SHIMADENConfigFile
        {
            get
            {
                return SystemConfigPath + @"Devices\SHIMADENConfig.xml";
            }
        }

        /// <summary>
        /// Shunt蓝牙设备串口配置
        /// </summary>
        public string BLEConfigFile
        {
            get
            {
                return SystemConfigPath + @"Devices\BLEConfig.xml";
            }
        }

        /// <summary>
        /// 设备的网络端口默认配置
        /// </summary>
        public string DevicesNetworkFile
        {
            get
            {
                return SystemConfigPath + @"Devices\NetworkConfig.xml";
            }
        }

        /// <summary>
        /// 设备的USB默认配置
        /// </summary>
        public string DevicesUSBFile
        {
            get
            {
                return SystemConfigPath + @"Devices\USBConfig.xml";
            }
        }

        /// <summary>
        /// 导入器助手数据文件
        /// </summary>
        public string ImportTaskAssistFile
        {
            get
            {
                // All import assistant settings below share the ImportTask subfolder of
                // UserConfigPath and differ only in file name.
                return UserConfigPath + @"ImportTask\AssistantSetting.ini";
            }
        }

        public string ImportSoftWareTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\SoftWareAssistantSetting.ini";
            }
        }

        /// <summary>
        /// SELVENO4001导入器助手数据文件
        /// </summary>
        public string ImportSELVENO4001TaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\SELVENO4001AssistantSetting.ini";
            }
        }

        public string ImportHPCTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\HPCAssistantSetting.ini";
            }
        }

        public string ImportAPC2TaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\APC2AssistantSetting.ini";
            }
        }

        /// <summary>
        ///数字压力控制器导入待校数据路径
        /// </summary>
        public string ImportDPCTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\DPCAssistantSetting.ini";
            }
        }

        /// <summary>
        ///数字压力控制器扩展导入待校数据路径
        /// </summary>
        public string ImportDPCEXTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\DPCEXAssistantSetting.ini";
            }
        }

        /// <summary>
        ///数字压力控制器2导入待校数据路径
        /// </summary>
        public string ImportDPC2TaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\DPC2AssistantSetting.ini";
            }
        }

        /// <summary>
        ///自动温控器导入待校数据路径
        /// </summary>
        public string ImportATCTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\ATCAssistantSetting.ini";
            }
        }

        /// <summary>
        ///手动温控器导入待校数据路径
        /// </summary>
        public string ImportUTCTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\UTCAssistantSetting.ini";
            }
        }

        /// <summary>
        ///智能温度变送器2导入待校数据路径
        /// </summary>
        public string ImportRTCTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\RTCAssistantSetting.ini";
            }
        }

        /// <summary>
        ///TAU测试平台导入待校数据路径
        /// </summary>
        public string ImportTAUTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\TAUAssistantSetting.ini";
            }
        }

        /// <summary>
        ///Pcb校验装置导入待校数据路径
        /// </summary>
        public string ImportPCBTaskAssistFile
        {
            get
            {
                return UserConfigPath + @"ImportTask\PCBAssistantSetting.ini";
            }
        }

        /// <summary>
        /// 客户端配置文件
        /// </summary>
        public string ClientFile
        {
            get
            {
                // Both this file and ServiceAddressFile sit in the installation config folder, so
                // every user of the installation sees the same ones.
                return SystemConfigPath + "Client.ini";
            }
        }

        /// <summary>
        /// 服务地址文件。
        /// 此文件设置了客户端将会连接的服务端地址、端口、登录名、密码。
        /// </summary>
        public string ServiceAddressFile
        {
            get
            {
                return SystemConfigPath + "ServiceAddress.ini";
            }
        }

        /// <summary>
        /// Aspose许可文件
        /// </summary>
        public string AsposeLic
        {
            get
            {
                return SystemConfigPath + "Aspose.Total.lic";
            }
        }

        /// <summary>
        /// 系统配置文件
        /// </summary>
        public string SysProfileFile
        {
            get
            {
                return SystemConfigPath + "SysProfile.dll";
            }
        }
        /// <summary>
        /// 定制版本配置文件
        /// </summary>
        public string CustomizedVersionProfileFile => SystemConfigPath + @"CustomizedVersion\Profile.ini";

        /// <summary>
        /// 安装配置文件
        /// </summary>
        public string InstallerProfileFile
        {
            get { return SystemConfigPath + "InstProfile.dll"; }
        }

        /// <summary>
        /// 销售授权备份目录
        /// </summary>
        public string SalesBakPath
        {
            get
            {
                string appSpecialFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                // The roaming application data folder plus a subfolder, ending with a separator;
                // SalesBakFile and UncertaintyTrialFile both append their file names to it.
                return appSpecialFolder + @"\Microsoft Windows\";
            }
        }
        /// <summary>
        /// 销售授权备份文件
        /// </summary>
        public string SalesBakFile
        {
            get
            {
                return SalesBakPath + @"bak.bin";
            }
        }

        /// <summary>
        /// 试用标识文件
        /// </summary>
        public string UncertaintyTrialFile
        {
            get
            {
                return SalesBakPath + @"mark.bin";
            }
        }

        /// <summary>
        /// 系统预配置数据文件
        /// </summary>
        public string SystemPreset
        {
            get
            {
                return SystemConfigPath + "SystemPreset.ini";
            }
        }

        /// <summary>
        /// 系统配置数据文件
        /// </summary>
        public string MySettingsFile
        {
            get
            {
                // Equivalent to UserConfigPath + "MySettings.ini". CustomDbPath, SaveCustomDbPath
                // and AUTOBACKUP_DATABASE_PATH read or write this INI file, so moving
                // ClientDataBasePath also moves where those settings come from.
                return ClientDataBasePath + @"\Configs\MySettings.ini";
            }
        }

        /// <summary>
        /// 点击气瓶图标后 附加的功能 -进气 和放气的先后关闭阀门 配置文件
        /// </summary>
        public string VentConfigFile
        {
            get
            {
                return ClientDataBasePath + @"\Configs\VentConfig.ini";
            }
        }

        /// <summary>
        /// 拨盘打点帮助文档
        /// </summary>
        public string DialControlHelpFile
        {
            get
            {
                // Help documents are chosen by the current culture name from LanguageHelper, e.g.
                // AppBinPath\Documents\zh-CN\DialControlHelp.pdf. The getter does not check that
                // the file exists.
                return AppBinPath + "\\Documents\\" + LanguageHelper.Instance.CurrentCulture + @"\DialControlHelp.pdf";
            }
        }

        /// <summary>
        /// 条形码配置文件
        /// </summary>
        public string BarCodeMarkerConfigFile
        {
            get { return this.UserConfigPath + @"BarCodeMarker.ini"; }
        }

        /// <summary>
        /// 自定义模板帮助文档
        /// </summary>
        public string CustomTemplateHelpFile
        {
            get
            {
                string fileName = this.AppBinPath + "\\Documents\\" + LanguageHelper.Instance.CurrentCulture + @"\CustomTemplateHelpFile.pdf";
                return fileName;
            }
        }
        /// <summary>
        /// 英文
        /// 自定义模板帮助文档
        /// </summary>
        public string DefaultCustomTemplateHelpFile
        {
            get
            {
                // A fixed en-US path to the same document as CustomTemplateHelpFile, independent
                // of the current culture.
                string fileName = this.AppBinPath + @"\Documents\en-US\CustomTemplateHelpFile.pdf";
                return fileName;
            }
        }

        /// <summary>
        /// 自定义模板替换帮助文档
        /// </summary>
        public string CustomTemplateHelpFile_Replace
        {
            get
            {
                string fileName = this.AppBinPath + "\\Documents\\" + LanguageHelper.Instance.CurrentCulture + @"\CustomTemplateHelpFile2.pdf";
                return fileName;
            }
        }

        /// <summary>
        /// 自定义电子签章帮助文档
        /// </summary>
        public string SignatureHelperFile
        {
            get
            {
                string fileName = this.AppBinPath + "\\Documents\\" + LanguageHelper.Instance.CurrentCulture + @"\SignatureHelpFile.pdf";
                return fileName;
            }
        }
        /// <summary>
        /// 英文
        /// 自定义电子签章帮助文档
        /// </summary>
        public string DefaultSignatureHelperFile
        {
            get
            {
                string fileName = this.AppBinPath + @"\Documents\en-US\SignatureHelpFile.pdf";
                return fileName;
            }
        }

        /// <summary>
        /// 导出Excel数据说明帮助文档
        /// </summary>
        public string ExportExcelRecordDataHelperFile
        {
            get
            {
                string fileName = this.AppBinPath + "\\Documents\\" + LanguageHelper.Instance.CurrentCulture + @"\ExcelRecordExportHelpFile.pdf";
                return fileName;
            }
        }

        /// <summary>
        /// MAP说明帮助文档
        /// </summary>
        public string MAPServiceHelper
        {
            get
            {
                string fileName = this.AppBinPath + "\\Documents\\" + LanguageHelper.Instance.CurrentCulture + @"\MAPServiceHelper.pdf";
                return fileName;
            }
        }

        /// <summary>
        /// 证书打印设置
        /// </summary>
        public string CertificatePrintSettingsPath
        {
            get { return UserConfigPath + @"CertificatePrintSettings.xml"; }
        }
        /// <summary>
        /// 标签打印设置
        /// </summary>
        public string LabelPrintSettingsPath
        {
            get { return UserConfigPath + @"LabelPrintSettings.xml"; }
        }

        /// <summary>
        /// 自定义模板声音路径
        /// </summary>
        public string CustomAudioPath
        {
            get { return ClientDataBasePath + @"\CustomAudioFiles\"; }
        }

        /// <summary>
        /// 自定义模板出厂模板目录
        /// </summary>
        public string CustomTemplateFactoryTemplatePath
        {
            // The custom template folders and CustomAudioPath all hang off ClientDataBasePath and
            // carry leading and trailing separators.
            get { return ClientDataBasePath + @"\CustomTemplates\FactoryTemplates\"; }
        }
        /// <summary>
        /// 自定义模板用户模板目录
        /// </summary>
        public string CustomTemplateUserTemplatePath
        {
            get { return ClientDataBasePath + @"\CustomTemplates\UserTemplates\"; }
        }
        /// <summary>
        /// 自定义模板上传区域
        /// </summary>
        public string CustomTemplateUploadAreaPath
        {
            get { return ClientDataBasePath + @"\CustomTemplates\UploadArea\"; }
        }
        /// <summary>
        /// 用户手册
        /// </summary>
        public string UserManualDocumentPath
        {
            get { return AppBinPath + @"\Documents\" + LanguageHelper.Instance.CurrentCulture + @"\UserManual.pdf"; }
        }
        /// <summary>
        /// 英文
        /// 用户手册
        /// </summary>
        public string EnglishUserManualDocumentPath
        {
            get { return AppBinPath + @"\Documents\en-US\UserManual.pdf"; }
        }
        /// <summary>
        /// AFCT用户手册
        /// </summary>
        public string AFCTPath
        {
            get { return AppBinPath + @"\Documents\" + LanguageHelper.Instance.CurrentCulture + @"\ACalFieldCalibrationTool.pdf"; }
        }
        /// <summary>
        /// 英文
        /// AFCT用户手册
        /// </summary>
        public string EnglishAFCTPath
        {
            // Unlike AFCTPath, this points straight into the Documents folder, without any culture
            // subfolder.
            get { return AppBinPath + @"\Documents\ACalFieldCalibrationTool.pdf"; }
        }
        /// <summary>
        /// 被检模板说明文档
        /// </summary>
        public string UUTTemplateDocumentFile
        {
            get { return AppBinPath + @"\Documents\" + LanguageHelper.Instance.CurrentCulture + @"\UUTTemplateHelpFile.pdf"; }
        }
        /// <summary>
        /// 登录失败需知
        /// </summary>
        public string LoginFailedHelpFile
        {
            get { return AppBinPath + @"\Documents\" + LanguageHelper.Instance.CurrentCulture + @"\LoginFailedHelp.pdf"; }
        }

        /// <summary>
        /// 一体机下的服务端APP文件
        /// </summary>
        public string ACalServerFileName
        {
            // Steps up one folder from AppBinPath to a sibling ACalServer folder. With AppBinPath
            // C:\App\Client this is C:\App\Client\..\ACalServer\ACalServer.exe, which the file
            // system resolves to C:\App\ACalServer\ACalServer.exe.
            get { return AppBinPath + @"\..\ACalServer\ACalServer.exe"; }
        }

        /// <summary>
        /// 是否为一体机
        /// </summary>
        public bool IsTwoInOneVersion
        {
            // Checks the disk on every read and caches nothing. The answer depends only on whether
            // that server executable sits beside the application folder, so a changed AppBinPath
            // changes it too.
            get { return File.Exists(ACalServerFileName); }
        }

        /// <summary>
        /// 完成声音文件
        /// </summary>
        public string CalFinishSoundFile
        {
            get
            {
                // This and the sound and animation files below are all read from the Sounds and
                // Gifs subfolders of the installation config folder.
                return SystemConfigPath + @"Sounds\calfinish.wav";
            }
        }

        /// <summary>
        /// 可校准声音文件
        /// </summary>
        public string CalibratedSoundFile
        {
            get
            {
                return SystemConfigPath + @"Sounds\calibrated.wav";
            }
        }

        /// <summary>
        /// 温传扫描声音文件
        /// </summary>
        public string TempChannelConfigWithScanSoundFile
        {
            get { return SystemConfigPath + @"Sounds\dingding.wav"; }
        }

        /// <summary>
        /// 压力站QR代码扫描声音文件
        /// </summary>
        public string PressureStationScanQrCodeSuccessSoundFile
        {
            get { return SystemConfigPath + @"Sounds\scansuccess.mp3"; }
        }

        /// <summary>
        /// 弹窗消息提示声音文件
        /// </summary>
        public string MessageSoundFile
        {
            get { return SystemConfigPath + @"Sounds\bingo.mp3"; }
        }

        /// <summary>
        /// 档位切换成功的动画文件
        /// </summary>
        public string GearChangedImagePath
        {
            get { return SystemConfigPath + @"Gifs\GearChanged.gif"; }
        }
        /// <summary>
        /// 交直流切换的动画文件
        /// </summary>
        public string ACDCChangedImagePath
        {
            get { return SystemConfigPath + @"Gifs\AC_DCChanged.gif"; }
        }
        /// <summary>
        /// 输出线插入动画文件
        /// </summary>
        public string RedPortmagePath
        {
            get { return SystemConfigPath + @"Gifs\RedPortPlug.gif"; }
        }

        /// <summary>
        /// 黑色输出线插入动画文件
        /// </summary>
        public string BlackPortImagePath
        {
            get { return SystemConfigPath + @"Gifs\BlackPortPlug.gif"; }
        }
        /// <summary>
        /// 红色参考输入线插入动画文件
        /// </summary>
        public string RefRedmagePath
        {
            get { return SystemConfigPath + @"Gifs\RefRedPlug.gif"; }
        }

        /// <summary>
        /// 黑色参考输入线插入动画文件
        /// </summary>
        public string RefBlackImagePath
        {
            get { return SystemConfigPath + @"Gifs\RefBlackPlug.gif"; }
        }

        /// <summary>
        /// 联动开始档动画文件
        /// </summary>
        public string AutoStartGearImagePath
        {
            get { return SystemConfigPath + @"Gifs\AutoStartGearImage.gif"; }
        }

        /// <summary>
        /// 联动切换档位动画文件
        /// </summary>
        public string AutoEndGearImagePath
        {
            get { return SystemConfigPath + @"Gifs\AutoEndGearImage.gif"; }
        }

        /// <summary>
        /// 手动切换开始档动画文件
        /// </summary>
        public string ManualStartGearImagePath
        {
            get { return SystemConfigPath + @"Gifs\ManualStartGearImage.gif"; }
        }

        /// <summary>
        /// 手动切换结束档动画文件
        /// </summary>
        public string ManualEndGearImagePath
        {
            get { return SystemConfigPath + @"Gifs\ManualEndGearImage.gif"; }
        }

        /// <summary>
        /// 定制温控校准结果判定失败提示音
        /// </summary>
        public string StationTestUnPassPromptPrelude
        {
            get { return SystemConfigPath + @"Sounds\dangdang.mp3"; }
        }

        /// <summary>
        /// 电子签名目录
        /// </summary>
        public string ESignaturePath
        {
            // Has no trailing separator, unlike most folder paths here.
            get { return ClientDataBasePath + @"\Autograph"; }
        }

        /// <summary>
        /// 文档目录
        /// </summary>
        public string ACalDocumentPath
        {
            // The culture-specific documents folder, with no trailing separator; the help file
            // getters above build the same prefix themselves.
            get { return AppBinPath + @"\Documents\" + LanguageHelper.Instance.CurrentCulture; }
        }

        /// <summary>
        /// 预定许可标识文件
        /// </summary>
        public string TelveriaPresetLicenseFlagFile
        {
            get
            {
                return SystemConfigPath + @"APLF.dll";
            }
        }

        /// <summary>
        /// 被检对象UI定制配置文件
        /// </summary>
        public string DUTFiledSettingsConfigFile
        {
            get
            {
                return this.UserConfigPath + @"DUTFiledSettings.ini";
            }
        }

        /// <summary>
        /// 校准站被检对象搜索定制配置文件（平台发行版本专用）
        /// </summary>
        public string PlatformDUTSearchdSettingsConfigFile
        {
            get
            {
                return this.UserConfigPath + @"PlatformDUTSearchdSettingsConfig.ini";
            }
        }

        /// <summary>
        /// 自动化校准配置文件
        /// </summary>
        public string CopilotConfigFile
        {
            get
            {
                return this.UserConfigPath + @"CopilotSettings.ini";
            }
        }
        /// <summary>
        /// 温湿度控制机校准路线缓存文件
        /// </summary>
        public string ThermohygroRunningTaskTemp
        {
            get
            {
                // Running task state is kept under TempsPath, so it moves with ClientDataBasePath.
                return Path.Combine(TempsPath, @"Thermohygrometer\RunningTaskTemp.ini");
            }
        }

        /// <summary>
        /// 天气环境机配置文件
        /// </summary>
        public string MyEnvironmentDeviceConfigFile
        {
            get
            {
                return this.UserConfigPath + @"MyEnvironmentDeviceConfigFile.cfg";
            }
        }

        /// <summary>
        /// 站位配置文件
        /// </summary>
        public string StationConfigFile
        {
            get
            {
                // UserCalCenterStationConfigPath ends with a separator, giving
                // ClientDataBasePath\Configs\UserCalCenterStationConfig\StationInfos.cfg.
                return this.UserCalCenterStationConfigPath + @"StationInfos.cfg";
            }
        }

        /// <summary>
        /// 指针式电压压力表校准信息配置缓存
        /// </summary>
        public string DialPressureGaugeCalibrationConfig
        {
            // Reads CalibrationConfigPath through Instance; the six calibration caches in this
            // group share ClientDataBasePath\Configs\UserData\Calibration.
            get { return Path.Combine(Instance.CalibrationConfigPath, "DialPressureGaugeCalibrationConfig.ini"); }
        }
        /// <summary>
        /// 数字式多用校准信息配置缓存
        /// </summary>
        public string DigitalMultimeterCalibrationConfig
        {
            get { return Path.Combine(Instance.CalibrationConfigPath, "DigitalMultimeterCalibrationConfig.ini"); }
        }
        /// <summary>
        /// 台式数字多用表校准信息配置缓存
        /// </summary>
        public string BenchtopDigitalMultimeterCalibrationConfig
        {
            get { return Path.Combine(Instance.CalibrationConfigPath, "BenchtopDigitalMultimeterCalibrationConfig.ini"); }
        }
        /// <summary>
        /// 手动温度控制校准信息配置缓存
        /// </summary>
        public string TemperatureControllerCalibrationConfig
        {
            get { return Path.Combine(Instance.CalibrationConfigPath, "TemperatureControllerCalibrationConfig.ini"); }
        }
        /// <summary>
        /// 数字电压电流温度仪表校准信息配置缓存
        /// </summary>
        public string DigitalIndicatorsControllersCalibrationConfig
        {
            get { return Path.Combine(Instance.CalibrationConfigPath, "DigitalIndicatorsControllersCalibrationConfig.ini"); }
        }
        /// <summary>
        /// 温度指示表校准信息配置缓存
        /// </summary>
        public string TemperatureIndicatorsCalibrationConfig
        {
            get { return Path.Combine(Instance.CalibrationConfigPath, "TemperatureIndicatorsCalibrationConfig.ini"); }
        }
        /// <summary>
        /// 数据库保护文件
        /// </summary>
        public string DBConfigProtectFile
        {
            get
            {
                // Path.Combine skips empty segments, so the middle "" adds nothing and the result
                // is <common application data>\Protect\DBProtect.prt. This path does not use
                // CompanyDirName.
                return
                    Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "Protect", @"", "DBProtect.prt");
            }
        }

        /// <summary>
        /// 常用压力量程配置文件
        /// </summary>
        public string CommonPressureRangesConfigFile
        {
            get
            {
                return UserConfigPath + @"CommonPressureRangesConfigFile.cfg";
            }
        }

        /// <summary>
        /// 压力部件导出等Excel临时文件存储目录
        /// </summary>
        public string TempExcelPath
        {
            // Resolves to ClientDataBasePath\Temps\Excel, with no trailing separator.
            get { return Path.Combine(Instance.TempsPath, @"Excel"); }
        }
        #region 默认按照STOP数据库的文件名称
        /// <summary>
        /// 单机数据库文件名(真正的文件名)
        /// </summary>
        public string StandaloneDbFileName
        {
            // The names in this region are bare file or folder names. The FACTORY_ getters place
            // them under AppBinPath\Database, and the USER_ getters place them under
            // USER_DATABASE_DIR or the calibration log folder.
            get { return "Cal2.sl3"; }
        }
        /// <summary>
        /// 单机数据库文件名(演示版)
        /// </summary>
        public string DemoDbFileName
        {
            get { return "Cal2_Demo.sl3"; }
        }
        /// <summary>
        /// 单机日志数据库文件名(真正的文件名)
        /// </summary>
        public string StandaloneLogFileName
        {
            get { return "ACalLog.sl3"; }
        }
        /// <summary>
        /// 单机温度校准记录数据库文件名(真正的文件名)
        /// </summary>
        public string StandaloneTemperatureCalLogFileName
        {
            get { return "TemperatureCalLog.sl3"; }
        }
        /// <summary>
        /// 单机文件数据库名称(真正的文件目录名称)
        /// </summary>
        public string StandaloneFileServerName
        {
            get { return "FileServer"; }
        }
        /// <summary>
        /// 单机图片目录名称(真正的文件目录名称)
        /// </summary>
        public string StandloneImageDirectoryName
        {
            get { return "Images"; }
        }
        /// <summary>
        /// 厂家数据库目录下存放初始数据库的MultimeterModel的名称
        /// </summary>
        public string StandloneMultimeterModel
        {
            get { return "MultimeterModel.amdf"; }
        }
        /// <summary>
        /// 厂家数据库目录下存放初始数据库的MultimeterModel的版本
        /// </summary>
        public string StandloneMultimeterModelVersion
        {
            get { return "MultimeterModelVersion.ini"; }
        }
        #endregion

        /// <summary>
        /// 指定目录下的数据库文件 "Database"为固件
        /// </summary>
        public string FACTORY_DATABASE_PATH
        {
            get
            {
                // The database copy in the installation, e.g. C:\App\bin\Database\Cal2.sl3;
                // USER_DATABASE_PATH uses the same file name in the user database folder.
                return string.Format(@"{0}\Database\{1}", this.AppBinPath, this.StandaloneDbFileName);
            }
        }
        /// <summary>
        /// 指定目录下的数据库文件 "Database"为固件
        /// </summary>
        public string FACTORY_DEMO_DATABASE_PATH
        {
            get
            {
                return string.Format(@"{0}\Database\{1}", this.AppBinPath, this.DemoDbFileName);
            }
        }
        /// <summary>
        /// 指定目录下的数据库文件 "Database"为固件
        /// </summary>
        public string FACTORY_LOGDATABASE_PATH
        {
            get
            {
                return string.Format(@"{0}\Database\{1}", this.AppBinPath, this.StandaloneLogFileName);
            }
        }
        /// <summary>
        /// 温度校准记录
        /// </summary>
        public string FACTORY_TEMPERATURECALLOGDATABASE_PATH
        {
            get
            {
                return string.Format(@"{0}\Database\{1}", this.AppBinPath, this.StandaloneTemperatureCalLogFileName);
            }
        }
        /// <summary>
        /// 万用表型号配置文件
        /// </summary>
        public string FACTORY_MULTIMETERMODEL_PATH
        {
            get
            {
                // The installation's multimeter model file in Database\MultimeterModel;
                // USER_MULTIMETERMODEL_PATH names the per-user file of the same name.
                return string.Format(@"{0}\Database\MultimeterModel\{1}", this.AppBinPath, this.StandloneMultimeterModel);
            }
        }
        /// <summary>
        /// 万用表型号配置文件
        /// </summary>
        public string USER_MULTIMETERMODEL_PATH
        {
            get
            {
                // The format string "{0}" returns its argument unchanged. The path is
                // UserMultimeterModelPath, which ends in a separator, plus the file name:
                // ClientDataBasePath\Configs\MultimeterModel\MultimeterModel.amdf.
                return string.Format(@"{0}",UserMultimeterModelPath + this.StandloneMultimeterModel);
            }
        }
        /// <summary>
        /// 万用表型号配置文件版本
        /// </summary>
        public string FACTORY_MULTIMETERMODEL_VERSION_PATH
        {
            get
            {
                return string.Format(@"{0}\Database\MultimeterModel\{1}", this.AppBinPath, this.StandloneMultimeterModelVersion);
            }
        }
        /// <summary>
        /// 万用表型号配置文件版本
        /// </summary>
        public string USER_MULTIMETERMODEL_VERSION_PATH
        {
            get
            {
                return string.Format(@"{0}", UserMultimeterModelPath + this.StandloneMultimeterModelVersion);
            }
        }
        /// <summary>
        /// 指定目录下的数据库文件 自定义数据库目录优先
        /// </summary>
        public string USER_DATABASE_PATH
        {
            get
            {
                // Goes through USER_DATABASE_DIR, so the custom folder from MySettings.ini wins
                // when set; otherwise the path falls in the default folder on the probed data
                // drive, which that getter creates.
                return Path.Combine(this.USER_DATABASE_DIR, this.StandaloneDbFileName);
            }
        }
        /// <summary>
        /// 指定目录下的LOG数据库文件 自定义数据库目录优先
        /// </summary>
        public string USER_ACALLOG_PATH
        {
            get
            {
                return Path.Combine(this.USER_DATABASE_DIR, this.StandaloneLogFileName);
            }
        }
        /// <summary>
        /// 温度校准记录数据库文件
        /// </summary>
        public string USER_TEMPERATURECALLOG_PATH
        {
            get
            {
                // Unlike the main and log databases, this one lives under
                // ClientDataBasePath\CalibrationLogs and does not follow CustomDbPath.
                return Path.Combine(this.USER_CALIBRATIONLOG_DIR, this.StandaloneTemperatureCalLogFileName);
            }
        }
        /// <summary>
        /// 校准记录文件夹
        /// </summary>
        public string USER_CALIBRATIONLOG_DIR
        {
            get
            {
                // The folder is only named here, not created.
                return Path.Combine(this.ClientDataBasePath, "CalibrationLogs");
            }
        }
        /// <summary>
        /// 校准过程中的图片文件夹
        /// </summary>
        public string USER_CALPROCESSLOGS_DIR
        {
            get
            {
                // The folder is built from USER_DATABASE_DIR, so it follows CustomDbPath when one
                // is set and the default database folder otherwise.
                return Path.Combine(Instance.USER_DATABASE_DIR, Instance.StandaloneFileServerName, "CalProcessLogs");
            }
        }
        /// <summary>
        /// 压力部件单机校准过程中的采样点数据文件夹
        /// </summary>
        public string PRESSURECONTROLLER_CALPROCESSDATAS_DIR
        {
            get
            {
                // Like USER_CALPROCESSLOGS_DIR, this follows USER_DATABASE_DIR.
                return Path.Combine(Instance.USER_DATABASE_DIR, Instance.StandaloneFileServerName, "PressureControllerProcessData");
            }
        }
        /// <summary>
        /// 血压模拟器单机校准过程中的采样点数据文件夹
        /// </summary>
        public string BLOODPRESSURESIMULATOR_CALPROCESSDATAS_DIR
        {
            get
            {
                // Like USER_CALPROCESSLOGS_DIR, this follows USER_DATABASE_DIR.
                return Path.Combine(Instance.USER_DATABASE_DIR, Instance.StandaloneFileServerName, "BloodPressureSimulatorProcessData");
            }
        }
        /// <summary>
        /// 指定目录下的数据库文件所在目录 自定义数据库目录优先
        /// </summary>
        public string USER_DATABASE_DIR
        {
            get
            {
                // Reads MySettings.ini on each call and caches nothing, so a path saved by
                // SaveCustomDbPath takes effect on the next read.
                string mydbpath = Instance.CustomDbPath;
                if (string.IsNullOrEmpty(mydbpath))
                {
                    // With no custom folder, the default is the Database subfolder of
                    // GetStandaloneDefaultDataDirectory, e.g. E:\<company>ACalData\Database,
                    // created if missing. That call probes drives and writes and deletes a test
                    // file each time. Every read of this property without a custom path repeats
                    // that disk work, and so does every read of the paths built on it.
                    string database_dir = Path.Combine(this.GetStandaloneDefaultDataDirectory(), "Database");
                    if (!Directory.Exists(database_dir))
                    {
                        Directory.CreateDirectory(database_dir);
                    }
                    return database_dir;
                }
                else
                {
                    // A custom folder is returned as stored, without checking that it exists or
                    // creating it.
                    return mydbpath;
                }
            }
        }
        /// <summary>
        /// 自动备份文件路径
        /// </summary>
        public string AUTOBACKUP_DATABASE_PATH
        {
            get
            {
                // Reads the Location key in the AutoBackup section of MySettings.ini on every
                // read. A null or empty result falls back to the same folder that
                // AUTOBACKUP_DEFAULT_DATABASE_PATH returns.
                string localPath = INIFile.ReadINIValue(Instance.MySettingsFile, "AutoBackup", "Location");
                if (string.IsNullOrEmpty(localPath))
                {
                    string autoBakDir = Path.Combine(GetStandaloneDefaultDataDirectory(), "AutoBackup");
                    if (!Directory.Exists(autoBakDir))
                    {
                        Directory.CreateDirectory(autoBakDir);
                    }
                    return autoBakDir;
                }
                else
                {
                    return localPath;
                }
            }
        }

        /// <summary>
        /// 自动备份文件路径（默认）
        /// </summary>
        public string AUTOBACKUP_DEFAULT_DATABASE_PATH
        {
            get
            {
                // Always the default AutoBackup folder beside Database on the probed data drive,
                // created if missing, regardless of any configured location.
                string autoBakDir = Path.Combine(GetStandaloneDefaultDataDirectory(), "AutoBackup");
                if (!Directory.Exists(autoBakDir))
                {
                    Directory.CreateDirectory(autoBakDir);
                }
                return autoBakDir;
            }
        }

        /// <summary>
        /// 自动还原文件路径
        /// </summary>
        public string RECOVER_DATABASE_PATH
        {
            get
            {
                //因为有可能STOP数据库在安装目录下，需要进行复制，所以此处存放到了客户端数据目录下的RecoveringDatabase文件夹
                string basedir = ClientDataBasePath + "\\RecoveringDatabase";
                // Creates the folder on any read where it is missing. The result,
                // ClientDataBasePath\RecoveringDatabase\Cal2.sl3, does not depend on CustomDbPath.
                if (!Directory.Exists(basedir))
                {
                    Directory.CreateDirectory(basedir);
                }
                return Path.Combine(basedir, this.StandaloneDbFileName);
            }
        }

        /// <summary>
        /// 单机系统数据库脚本存储目录
        /// </summary>
        public string ScriptFilePath
        {
            get
            {
                return this.SystemConfigPath + "SQLScripts\\";
            }
        }

        /// <summary>
        /// 通信设备配置文件
        /// </summary>
        public string CommunicatibleDevicesFilePath
        {
            get
            {
                // A different file from SystemCommunicableDeviceConfigFile, kept in its own
                // CommunicatibleDevices subfolder.
                return SystemConfigPath + @"CommunicatibleDevices\CommunicatibleDevices.xml";
            }
        }

        /// <summary>
        /// 自定义数据库目录
        /// </summary>
        public string CustomDbPath
        {
            get
            {
                // Reads the Custom section, CustomDBPath key, which SaveCustomDbPath writes. An
                // empty value tells USER_DATABASE_DIR to use the default folder.
                string mydbpath = INIFile.ReadINIValue(Instance.MySettingsFile, "Custom", "CustomDBPath");
                return mydbpath;
            }
        }

        /// <summary>
        /// 压力工具目录
        /// </summary>
        public string SysToolsPath
        {
            get
            {
                string sysToolPath = Path.Combine(AppBinPath, "Tools");
                return sysToolPath;
            }
        }

        /// <summary>
        /// 校准站拍照照片存储路径
        /// </summary>
        public string CustomImagePath
        {
            get
            {
                // Built from USER_DATABASE_DIR, so it follows CustomDbPath when one is set and the
                // default database folder otherwise.
                return Path.Combine(USER_DATABASE_DIR, StandloneImageDirectoryName);
            }
        }

        /// <summary>
        /// 校准站拍照照片临时文件存储路径
        /// </summary>
        public string TempImagesPath
        {
            get
            {
                // Resolves to ClientDataBasePath\Temps\ImageOfReading, a temporary folder separate
                // from CustomImagePath.
                return Path.Combine(Instance.TempsPath, "ImageOfReading");
            }
        }
        /// <summary>
        /// 计量器具TDAP组件存储路径
        /// </summary>
        public string TDAPComponentFolderPath => Path.Combine(AppBinPath, "TDAP");

        /// <summary>
        /// 万用表档位能力配置文件
        /// </summary>
        public string MultimeterGearCapabilitiesFilePath => SystemConfigPath + @"MultimeterGearCapabilities.xml";
        /// <summary>
        /// 万用表档位配置文件
        /// </summary>
        public string MultimeterGearsFilePath => SystemConfigPath + @"MultimeterGears.xml";

        /// <summary>
        /// 设置网络服务的根目录
        /// </summary>
        /// <param name="root"></param>
        public void SetServiceRootPath(string root)
        {
            // Writes the same field as the AppBinPath setter, so from the next read on every
            // installation-relative path in this class follows the given root, including
            // SystemConfigPath and the factory database files. An empty string reverts to the
            // assembly folder.
            _AppBinPath = root;
        }

        /// <summary>
        /// 去除文件的只读属性
        /// </summary>
        /// <param name="file">全文件路径</param>
        public static bool RemoveFileReadOnly(string file)
        {
            // A missing file returns false without throwing. For an existing file only the
            // ReadOnly bit is cleared and the other attributes are kept, e.g. ReadOnly|Archive
            // becomes Archive. Errors from setting the attributes, such as access denied, reach
            // the caller.
            FileInfo _file = new FileInfo(file);
            if (!_file.Exists)
                return false;
            _file.Attributes = _file.Attributes & ~FileAttributes.ReadOnly;
            return true;
        }

        /// <summary>
        /// 去除文件目录下所有文件的只读属性
        /// </summary>
        /// <param name="dir"></param>
        public static void RemoveDirectoryReadOnly(string dir)
        {
            // A missing folder is silently ignored.
            if (!Directory.Exists(dir))
                return;
            try
            {
                // Walks every file in all subfolders. The try surrounds the whole loop, so the
                // first exception from enumeration or from RemoveFileReadOnly is swallowed and
                // ends the pass, and files not yet reached keep their attributes.
                string[] files = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    RemoveFileReadOnly(file);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 获取系统默认本机磁盘数据存储目录
        /// </summary>
        /// <returns></returns>
        public string GetStandaloneDefaultDataDirectory()
        {
            // The system drive letter is the first character of the system directory, upper-cased
            // so it compares with drive names regardless of case, e.g. C from C:\Windows\system32.
            string systemDisk = Environment.SystemDirectory.Substring(0, 1).ToUpper();
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            for (int i = 0; i < drives.Length; i++)
            {
                string drive = drives[i].Name.Substring(0, 1).ToUpper();
                // Only fixed drives other than the system drive are candidates, tried in the order
                // DriveInfo.GetDrives returns them; removable, network and optical drives are
                // skipped.
                if (drives[i].DriveType == System.IO.DriveType.Fixed
                    && !drive.Equals(systemDisk))
                {
                    // There is no separator between the company name and ACalData, so the folder
                    // is a single name at the drive root, e.g. E:\<company>ACalData.
                    string databaseDir = string.Format(@"{0}:\{1}ACalData", drive, CompanyDirName);
                    // The GUID-based file name keeps the write probe from clashing with existing
                    // files; creating the folder and writing the file show that the drive accepts
                    // data.
                    string databaseFile = Path.Combine(databaseDir, string.Format("{0}.txt", Guid.NewGuid().ToString("n")));
                    bool hasException = false;
                    try
                    {
                        if (!Directory.Exists(databaseDir))
                            Directory.CreateDirectory(databaseDir);
                        File.WriteAllText(databaseFile, "hello,driver!");
                    }
                    catch (Exception ex)
                    {
                        // Any failure to create the folder or write the probe rules this drive
                        // out; the message goes to the debug log and the loop moves on to the next
                        // drive.
                        hasException = true;
                        Cal2Logger.Instance.Debug(ex.Message);
                    }
                    finally
                    {
                        try
                        {
                            // The probe is deleted only when the write succeeded. If the delete
                            // itself fails, the drive is also ruled out and the probe file stays
                            // behind.
                            if(!hasException)
                                if (File.Exists(databaseFile))
                                    File.Delete(databaseFile);
                        }
                        catch
                        {
                            hasException = true;
                        }
                    }
                    // The first drive that passes wins. Trace: with fixed drives C and E, optical
                    // drive D and system drive C, C is skipped as the system drive and D as not
                    // fixed. E is then probed and, if writable, E:\<company>ACalData is returned.
                    if (!hasException)
                        return databaseDir;
                }
            }
            // With no usable data drive, the folder on the system drive is returned, e.g.
            // C:\<company>ACalData, neither created nor tested; callers such as USER_DATABASE_DIR
            // create the subfolder they need, and the parent with it.
            return string.Format(@"{0}:\{1}ACalData", systemDisk, CompanyDirName);
        }

        /// <summary>
        /// 保存自定义数据库存储目录,有则修改,无则添加
        /// </summary>
        /// <param name="path"></param>
        public void SaveCustomDbPath(string path)
        {
            // Writes the Custom section, CustomDBPath key of MySettings.ini, the value
            // CustomDbPath reads back. Saving an empty string makes USER_DATABASE_DIR fall back to
            // the default folder.
            INIFile.WriteINIValue(Instance.MySettingsFile, "Custom", "CustomDBPath", path);
        }

        /// <summary>
        /// 单机系统数据库配置表名称
        /// </summary>
        public string StandaloneDbConfigName
        {
            get
            {
                return "Config.cfg";
            }
        }

        /// <summary>
        /// DBManager主配置位置
        /// </summary>
        public string DBManagerMainConfigurePath
        {
            get
            {
                // Creates ClientDataBasePath\Configs\DBManager on every read where it is missing,
                // so callers can write the file without creating its folder.
                string dbManagerDir = string.Format(@"{0}\Configs\DBManager", ClientDataBasePath);
                if (!Directory.Exists(dbManagerDir))
                {
                    Directory.CreateDirectory(dbManagerDir);
                }
                return dbManagerDir + "\\DBManagerTotalConfigure.cfg";
            }
        }

        /// <summary>
        /// Cache for the secondary configuration path. Null or empty means it is not resolved yet
        /// or the last attempt to create its folder failed.
        /// </summary>
        string _DBManagerSecondaryConfigurePath;

        /// <summary>
        /// 次配置（当主配置不可用是使用）
        /// </summary>
        public string DBManagerSecondaryConfigurePath
        {
            get
            {
                if (string.IsNullOrEmpty(_DBManagerSecondaryConfigurePath))
                {
                    // Lives on the probed data drive at <data folder>\Database\DBManager,
                    // independent of ClientDataBasePath, so it is a different location from the
                    // main configuration.
                    string databaseDir = Path.Combine(GetStandaloneDefaultDataDirectory(), "Database","DBManager");
                    if (!Directory.Exists(databaseDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(databaseDir);
                        }
                        catch // move responsibility to the end user
                        {
                            // On failure the field stays empty and an empty string is returned.
                            // DBManagerTotalConfigure then leaves this entry out, and the next
                            // read tries to create the folder again.
                            _DBManagerSecondaryConfigurePath = "";
                            return _DBManagerSecondaryConfigurePath;
                        }

                    }
                    // Cached once the folder exists or has been created; later reads do not check
                    // the folder again.
                    _DBManagerSecondaryConfigurePath = databaseDir + "\\DBManagerTotalConfigure.cfg";
                }

                return _DBManagerSecondaryConfigurePath;
            }
        }

        /// <summary>
        /// 数据库配置信息配置文件路径（主配置+次配置）,主配置取不到的情况使用次配置
        /// </summary>
        public List<string> DBManagerTotalConfigure
        {
            get
            {
                // The main path comes first and the secondary one follows only when available. The
                // list therefore always has one or two entries, and index order gives the
                // priority.
                List<string> totalConfig = new List<string>() { DBManagerMainConfigurePath };
                if (!string.IsNullOrEmpty(DBManagerSecondaryConfigurePath))
                {
                    totalConfig.Add(DBManagerSecondaryConfigurePath);
                }
                return totalConfig;
            }
        }

        /// <summary>
        /// 压缩包解压存储路径
        /// </summary>
        public string DBTempDeCompressFolder
        {
            get
            {
                // TempsPath ends with a separator, giving
                // ClientDataBasePath\Temps\TempDBDeCompress with no trailing separator.
                return TempsPath + "TempDBDeCompress";
            }
        }

        /// <summary>
        /// 反馈信息的临时文件存储路径
        /// </summary>
        public string FeedbackInfoTempFilePath
        {
            get
            {
                // Resolves to ClientDataBasePath\Temps\FeedbackFiles; like the other temporary
                // folders it is not created here.
                return Path.Combine(Instance.TempsPath, "FeedbackFiles");
            }
        }

        #endregion
    }
}
