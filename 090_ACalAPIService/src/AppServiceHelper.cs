/*
 * Hosts the process's WCF API services and holds their static configuration. Most static settings
 * re-read the assembly's own .config file on every access and fall back to a default when a key is
 * missing or reading fails; ApiServiceSettings is read once and cached. InitializeService must run
 * before StartService. It builds the application object and creates one ServiceHost per enabled
 * configured entry. It loads units, settings and users, registers an anonymous session and
 * optionally prepares a Swagger host. StartService and StopService open and close those hosts, and
 * ApiFunc wraps each API call with a session check and turns errors into a response object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using Cal2.Core;
using System.ServiceModel;
using System.Reflection;
using System.IO;
using Cal2.Wpf.Business.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using SwaggerWcf.Models;
using SwaggerWcf;
using Cal2.DataAccess;
using ACalAPIService.DataContracts;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using ACalAPIService.Services;
using System.ServiceModel.Channels;
using Cal2.Wpf.ModuleBase;
using Microsoft.Win32;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.CommonResx;

namespace ACalAPIService
{
    public class AppServiceHelper
    {
        /// <summary>
        /// Filled only by InitializeService, with one unopened host per enabled configuration
        /// entry.
        /// </summary>
        private List<ServiceHost> serviceList = new List<ServiceHost>();
        /// <summary>
        /// Stays null unless EnableSwagger is set, which is why start and stop check it before use.
        /// </summary>
        private WebServiceHost swaggerServiceHost;
        private ACalServiceWpfApplication wpfApp;

        public static string ServerNumber;
        /// <summary>
        /// When non-empty, takes precedence over the ServicePort setting for every host URI that
        /// InitializeService builds.
        /// </summary>
        public static string Port;
        public static string _ServiceName;

        /// <summary>
        /// A missing key throws inside the try and yields UnDefined, and so does an empty value. A
        /// value that Enum.TryParse rejects yields the enum's default value, because TryParse
        /// overwrites the out variable on failure.
        /// </summary>
        public static CompanyName CompanyName
        {
            get
            {
                CompanyName companyNameRet = CompanyName.UnDefined;
                try
                {
                    Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetAssembly(typeof(AppServiceHelper)).Location);
                    string companyName = config.AppSettings.Settings["CompanyName"].Value;
                    if (!string.IsNullOrEmpty(companyName)) Enum.TryParse(companyName, out companyNameRet);

                    return companyNameRet;
                }
                catch
                {
                    return CompanyName.UnDefined;
                }
            }
        }

        public static string ServiceName
        {
            get
            {
                return _ServiceName;
            }
            set
            {
                _ServiceName = value;
            }
        }

        /// <summary>
        /// Falls back to "ACalAPIService" when the ServiceName key is empty, missing or unreadable.
        /// </summary>
        public static void InitServiceName()
        {
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetAssembly(typeof(AppServiceHelper)).Location);
                string strSrvName = config.AppSettings.Settings["ServiceName"].Value;
                if (!string.IsNullOrEmpty(strSrvName)) ServiceName = strSrvName;
                else ServiceName = "ACalAPIService";
            }
            catch
            {
                ServiceName = "ACalAPIService";
            }
        }

        /// <summary>
        /// The value is returned as text and not checked to be numeric. It falls back to "8600"
        /// when the key is empty or missing.
        /// </summary>
        public static string ServicePort
        {
            get
            {
                try
                {
                    Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetAssembly(typeof(AppServiceHelper)).Location);
                    string strPort = config.AppSettings.Settings["ServicePort"].Value;
                    if (!string.IsNullOrEmpty(strPort)) return strPort;

                    return "8600";
                }
                catch
                {
                    return "8600";
                }
            }
        }

        /// <summary>
        /// Only the exact text "1" enables debug mode; "true" or " 1" reads as false, as does a
        /// missing key.
        /// </summary>
        public static bool DebugMode
        {
            get
            {
                try
                {
                    Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetAssembly(typeof(AppServiceHelper)).Location);
                    string debugMode = config.AppSettings.Settings["DebugMode"].Value;
                    return debugMode.Equals("1");
                }
                catch
                {
                    return false;
                }
            }
        }

        static ACalApiServiceSettings _ApiServiceSettings;
        /// <summary>
        /// The first read caches the configured section, or Default when the section is absent or
        /// reading it throws. Later reads never reopen the file.
        /// </summary>
        public static ACalApiServiceSettings ApiServiceSettings
        {
            get
            {
                try
                {
                    if (_ApiServiceSettings == null)
                    {
                        Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetAssembly(typeof(AppServiceHelper)).Location);
                        _ApiServiceSettings = config.GetSection("apiServiceSettings") as ACalApiServiceSettings;
                        if (_ApiServiceSettings == null)
                        {
                            _ApiServiceSettings = ACalApiServiceSettings.Default;
                        }
                    }
                    return _ApiServiceSettings;
                }
                catch
                {
                    _ApiServiceSettings = ACalApiServiceSettings.Default;
                    return _ApiServiceSettings;
                }
            }
        }

        public bool InitializeService()
        {
            try
            {
                //wpfApp 一定要先初始化 否則不能local化
                wpfApp = new ACalServiceWpfApplication();
                wpfApp.InitialAppResources();

                string strPort = string.IsNullOrEmpty(Port) ? ServicePort : Port;

                //Read service list in the configure file and create each service
                AppServiceConfigurationSection appServiceSection = ConfigurationManager.GetSection("AppServiceConfigs") as AppServiceConfigurationSection;
                // If the AppServiceConfigs section is absent, appServiceSection is null and the
                // loop throws. The catch then makes the whole initialization return false.
                foreach (AppServiceInfo item in appServiceSection.KeyValues)
                {
                    // Enabled reads as true unless the stored text parses as false, so only
                    // explicitly disabled entries are skipped.
                    if (!item.Enabled) continue;

                    // Type.GetType returns null for a name it cannot resolve. Types outside this
                    // assembly and mscorlib need an assembly-qualified TypeName.
                    Type serviceType = Type.GetType(item.TypeName);
                    Uri uri = new Uri(string.Format("http://localhost:{0}/ACal/{1}/", strPort, item.ServiceID));

                    // Hosts are only constructed here; StartService opens them.
                    ServiceHost host = new ServiceHost(serviceType, uri);
                    serviceList.Add(host);
                }

                string path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(AppServiceHelper)).Location);
                if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("ACalServicesRootPath is necessary.");

                //Inital log server
                Cal2Logger.Instance.Info("Log Initialization is completed.");

                //set ACalClient Bin path to file system object.
                Cal2FileSystem.Instance.AppBinPath = GetACalClientPath();

                //Load units info
                Cal2.DataAccess.DataClass.UnitDAO.LoadUnits();
                // Global settings load after the units, before any session or user data is set up.
                GlobalParamDAO.LoadSettings();
                SessionManager sessionMgr = SessionManager.Instance;
                var user = new Cal2.DomainModel.User { UserName = "anonymous", FullName = "anonymous" };
                // The anonymous user is registered both as a session and as the current user for
                // ServicesCommon before the user cache is filled.
                SessionManager.Instance.AddSession(user);
                ServicesCommon.SetCurrentUser(user);

                Cal2.DataAccess.UserHelper.Initialize(Cal2.DataAccess.DataClass.UserDAO.GetAllUserBaseInfo());

                FollowFunctionViewModel.Initialize();

                // Runs after FollowFunctionViewModel.Initialize, since the unfollowed-function
                // list is taken from it.
                ACalProductInfo.SetFollowFunction(FollowFunctionViewModel.GetUnFollowFunction());

                //A flag used to write WebAPI Log
                GlobalParam.Instance.SystemLogInfo.LogSource = "Web API";
                // Log records from this process carry the source "Web API" and empty computer, IP
                // and MAC fields.
                GlobalParam.Instance.SystemLogInfo.ComputerName = string.Empty;
                GlobalParam.Instance.SystemLogInfo.ClientIPAddress = string.Empty;
                GlobalParam.Instance.SystemLogInfo.MacAddress = string.Empty;

                if (ApiServiceSettings.EnableSwagger)
                {
                    //Add swagger to catch the test call api.
                    swaggerServiceHost = new WebServiceHost(typeof(SwaggerWcfEndpoint), new Uri(string.Format("http://localhost:{0}/ACal", strPort)));
                    swaggerServiceHost.AddServiceEndpoint(typeof(ISwaggerWcfEndpoint), new WebHttpBinding(), "docs");

                    var info = new Info
                    {
                        Description = global::Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_API_INTERFACE_DESC"),
                        Version = "1.0.0",
                        Title = global::Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_API_INTERFACE"),
                        Contact = new
                        InfoContact
                        {
                            Name = ACalProductInfo.Company.ToString()
                        }
                    };

                    SecurityDefinitions securityDefinitions = new SecurityDefinitions();
                    // Describes to the docs an API key sent in a request header named "ApiKey".
                    securityDefinitions.Add("apiKey", new SecurityAuthorization
                    {
                        Type = "apiKey",
                        Name = "ApiKey",
                        In = "header",
                        Description = global::Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_API_INTERFACE_AUTHORITY_DESC"),
                    });
                    SwaggerWcfEndpoint.Configure(info, securityDefinitions);

                    swaggerServiceHost.Opened += (a, e) =>
                    {
                        Cal2Logger.Instance.Info("Swagger Host Open");
                    };
                }

                Cal2Logger.Instance.Info("ACalCoreService initialization is completed.");

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as false. Hosts already added to serviceList
                // stay there.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        private ServerConfiguration GetServerConfiguration()
        {
            ServerConfiguration sc = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
            return sc;
        }

        public void StartService()
        {
            try
            {
                // Hosts open in configuration order. If one throws, the remaining hosts and the
                // Swagger host are not opened, and the exception is only logged.
                foreach (ServiceHost host in serviceList)
                {
                    host.Open();
                }

                Cal2Logger.Instance.Info("ACalAPIService start successful.");

                if (swaggerServiceHost != null) swaggerServiceHost.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        public void StopService()
        {
            try
            {
                // As with start, an exception from one Close stops the loop, and the Swagger host
                // is then not closed.
                foreach (ServiceHost host in serviceList)
                {
                    host.Close();
                }

                if (swaggerServiceHost != null) swaggerServiceHost.Close();

                Cal2Logger.Instance.Info("ACalCoreService stop successful.");
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Builds the key from CompanyName, for example
        /// SOFTWARE\Wow6432Node\&lt;CompanyName&gt;\ACalClient on a 64-bit OS, and reads its
        /// AppPath value. Any failure, such as a missing key or value, leaves the result as an
        /// empty string.
        /// </summary>
        public static string GetACalClientPath()
        {
            string regPath = string.Empty;
            if (Environment.Is64BitOperatingSystem)
            {
                regPath = string.Format(@"SOFTWARE\Wow6432Node\{0}\ACalClient", CompanyName);
            }
            else
            {
                regPath = string.Format(@"SOFTWARE\{0}\ACalClient", CompanyName);
            }
            string strPath = string.Empty;
            try
            {
                strPath = Registry.LocalMachine.OpenSubKey(regPath).GetValue("AppPath").ToString();
            }
            catch
            {
                // 可能为开发环境，读取的注册表项不存在。不做处理。
            }
            return strPath;
        }

        /// <summary>
        /// Pass request info into WpfBase for list query
        /// </summary>
        /// <param name="pagingInterface"></param>
        /// <returns></returns>
        public static PagingConfig GetRequestPagingConfig(IPaging pagingInterface)
        {
            PagingConfig pagingInfo = new PagingConfig();
            // A null request gets a PagingConfig with its default values.
            if (pagingInterface == null) return pagingInfo;

            pagingInfo.QueryPageNumber = pagingInterface.PageNumber;
            // Page numbers below 1 become 1, so a requested page 0 or -3 queries page 1.
            if (pagingInfo.QueryPageNumber < 1)
            {
                pagingInfo.QueryPageNumber = 1;
            }
            // Query is called with the page number before ItemsCountPerPage is assigned below.
            pagingInfo.Query(pagingInfo.QueryPageNumber);

            // PageSize 限制在 1~1000 之间。
            if (pagingInterface.PageSize > 1000) pagingInterface.PageSize = 1000;
            else if (pagingInterface.PageSize < 1) pagingInterface.PageSize = 1;

            // The clamp above writes back into the caller's request object, so a requested size of
            // 5000 is both used here and left on the request as 1000.
            pagingInfo.ItemsCountPerPage = pagingInterface.PageSize;

            return pagingInfo;
        }

        /// <summary>
        /// With AuthorizationMode None, the session is not checked and func runs directly.
        /// Otherwise ValidSession checks the session for permissionType. On failure it returns an
        /// anonymous object with the status code ValidSession produced and a localized
        /// invalid-session message.
        /// </summary>
        public static Func<Func<object>, PermissionType, object> ApiFunc = (func, permissionType) =>
        {
            ResponseStatusCode validSessionStatusCode;
            // 有验证模式，需验证Session和权限
            if (ApiServiceSettings.AuthorizationMode != AuthorizationMode.None
                && !SessionManager.Instance.ValidSession(permissionType, out validSessionStatusCode))
            {
                string errorMessage = LanguageHelper.Instance.GetString("LANG_USER_LOGIN_DBCONFIG_INVALIDSESSION");
                return new { ResponseStatus = validSessionStatusCode, ErrorMessage = errorMessage };
            }
            else
            {
                try
                {
                    return func();
                }
                catch(Exception ex)
                {
                    // Any exception from the wrapped call becomes an anonymous object with
                    // UndefinedError and the exception message, returned through the same object
                    // type as a normal result.
                    return new { ResponseStatus = ResponseStatusCode.UndefinedError, ErrorMessage = ex.Message };
                }
            }
        };
    }
}
