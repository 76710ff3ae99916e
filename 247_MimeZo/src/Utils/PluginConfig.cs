/*
 * Extends the INI configuration manager for this plugin. The static constructor installs a
 * PluginConfig as the shared base Instance and creates a second instance for start-up settings.
 * Ini loads lazily from the per-user custom file on first read and uses empty data when that file
 * is missing. Completed item IDs are stored as a JSON array under History/CompleteItemIDS, and
 * LoadCompletedItemIDs must run before SaveCompletedItemIDs, which reads the list's Count.
 */
using System.Linq;
using Cal2.UserPlugs.UserPlugsBase;

namespace MimeZo.Utils
{
    public class PluginConfig : UserPluginConfigManagerBase
    {
        public const string START_UP_CONFIG_FILE_NAME = "StartUpConfig.ini";
        public static readonly string ROOT_START_UP_CONFIG_FILE;
        public const string SECTION_ENVIRONMENT = "Environment";
        public const string SECTION_FIELD = "Field";
        public const string KEY_USER_NAME = "UserName";
        public const string KEY_PASSWORD = "Password";
        public const string KEY_SERVICE_URL = "ServiceUrl";
        public const string KEY_TARGET_PLATFORM = "TargetPlatform";
        public const string KEY_ANALYTICAL_MODEL = "AnalyticalModel";
        public const string KEY_VC_REDIST_X86_PATH = "VCRedistX86Path";
        public const string KEY_ITEM_INTERFACE_DEFINITION = "InterfaceDefinition";
        public const string KEY_SEARCH_TASK_TIMEOUT = "SearchTaskTimeout";
        public const string SECTION_HISTORY = "History";
        public const string KEY_REGISTRATION_NO = "RegistrationNo";
        public const string KEY_BEGIN_TIME = "BeginTime";
        public const string KEY_END_TIME = "EndTime";
        public const string KEY_QUERY_VAL = "QueryVal";
        public const string KEY_TASK_ID = "TaskId";
        public const string KEY_ORDER_SINGLE_NO = "orderSingleNo";
        public const string KEY_SN = "sn";
        public const string KEY_FACTORY_NO = "factoryNo";
        public const string KEY_MODEL_CODE = "ModelCode";
        public const string KEY_JISHI_ZS_COMPANY_NAME = "zsCompanyName";
        public const string KEY_JISHI_CHECK_TYPE = "checkType";
        public const string KEY_JISHI_APPLIANCE_ACTUAL_NAME = "applianceActualName";
        public const string KEY_ENABLE_FILTER = "EnableFilter";
        public const string KEY_COMPLETED_ITEM_IDS = "CompleteItemIDS";
        public const string KEY_DUT_LATEST = "DutLatest";
        public const string KEY_LOG_LEVEL = "LogLevel";
        public const string KEY_IS_SHOW_BALLOON_TIP = "IsShowBalloonTip";
        public const string KEY_IS_ENABLE_REALTIME_LOGS = "IsEnableRealtimeLogs";
        private IniParser.Model.IniData _ini;
        public static PluginConfig StartUpConfig { get; protected set; }
        public int SEARCH_TIME_RANGE_RADIUS_YEAR { get; set; } = 100;

        public static PluginConfig Instance => UserPluginConfigManagerBase.Instance as PluginConfig;
        static PluginConfig()
        {
            ROOT_START_UP_CONFIG_FILE = System.IO.Path.Combine(UserPluginConfigManagerBase.ROOT_CONFIG_FOLDER, START_UP_CONFIG_FILE_NAME);
            // Reading ROOT_CONFIG_FOLDER above has already run the base static constructor, which
            // stored a plain base instance; this line replaces it, but code that reads
            // UserPluginConfigManagerBase.Instance before any PluginConfig member is touched still
            // gets the base object.
            UserPluginConfigManagerBase.Instance = new PluginConfig();
            // StartUpConfig's Ini holds a different file only if Load is called on it with that
            // path before Ini is first read; otherwise its getter loads the same per-user custom
            // file.
            StartUpConfig = new PluginConfig();
        }

        public System.Collections.Generic.List<string> CompletedItemIDs { get; set; }

        public override IniParser.Model.IniData Ini
        {
            get
            {
                // The first read calls Load, whose setter call fills _ini; when the file is
                // missing, empty data is created and every later read returns that same object.
                if (_ini == null)
                {
                    if (!Load(UserPluginConfigManagerBase.APPDATA_CUSTOM_CONFIG_FILE))
                    {
                        _ini = new IniParser.Model.IniData();
                    }
                }
                return _ini;
            }
            protected set
            {
                _ini = value;
            }
        }

        /// <summary>
        /// Returns false and leaves Ini unchanged when the file does not exist; parser errors are
        /// not caught here.
        /// </summary>
        public bool Load(string configFilePath)
        {
            if (!System.IO.File.Exists(configFilePath))
                return false;
            var parser = new IniParser.FileIniDataParser();
            this.Ini = parser.ReadFile(configFilePath, UserPluginConfigManagerBase.CONFIG_FILE_ENCODING);
            return true;
        }

        public static void LoadCompletedItemIDs()
        {
            // The list is reset first, so a missing or empty stored value leaves an empty list
            // rather than null.
            Instance.CompletedItemIDs = new System.Collections.Generic.List<string>();
            string completedItemIds = Instance.Ini["History"]["CompleteItemIDS"];
            if (!string.IsNullOrEmpty(completedItemIds))
            {
                Instance.CompletedItemIDs = JsonHelper.JsonToObject<System.Collections.Generic.List<string>>(completedItemIds);
            }
        }

        public static void SaveCompletedItemIDs()
        {
            int count = Instance.CompletedItemIDs.Count;
            // An empty list writes nothing, so a value already stored in the file stays as it was.
            if (count > 0)
            {
                var targetList = Instance.CompletedItemIDs;
                int maxNumber = 500;
                if (count > maxNumber)
                {
                    // Keeps the tail: with 620 IDs, Skip(120).Take(500) keeps items 121 to 620.
                    // The in-memory list itself is not trimmed.
                    targetList = Instance.CompletedItemIDs.Skip(count - maxNumber).Take(maxNumber).ToList();
                }

                string completedItemIdsString = JsonHelper.ObjectToJson(targetList);
                Instance.Ini["History"]["CompleteItemIDS"] = completedItemIdsString;
                // Writes the whole Ini, not only this key, to the per-user custom file.
                Instance.Save();
            }
        }

    }
}
