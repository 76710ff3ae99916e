/*
 * Manages one INI configuration assembled from a Configs folder under the application base
 * directory and one under the per-user local application data path. Load reads the root
 * System.ini, merges one custom file over it, preferring the per-user Custom.ini to the root one,
 * and trims comment lines; Save writes the whole Ini to the per-user Custom.ini. BackupCustom and
 * RecoveryCustom copy that file to and from a backup beside it, and OpenDefault builds data from
 * the root files alone without touching Ini. A static constructor creates the shared Instance,
 * which derived classes may replace.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace MimeZo.Utils
{
    public class UserPluginConfigManagerBase
    {
        private const string SYSTEM_CONFIG_FILE_NAME = "System.ini";
        private const string CUSTOM_CONFIG_FILE_NAME = "Custom.ini";
        private const string CUSTOM_BACKUP_CONFIG_FILE_NAME = "Custom_backup.ini";
        protected static readonly Encoding CONFIG_FILE_ENCODING = Encoding.UTF8;
        private const string USER_PLUGIN_FOLDER_NAME = "XcalApiService";
        private const string CONFIG_FOLDER_NAME = "Configs";
        private const string LOG_FOLDER_NAME = "Logs";
        private const string DRAGGABLE_DATA_GRID_FOLDER_NAME = "UserModifiedDataGrid";
        private const string PAGING_CONFIG_FOLDER_NAME = "Paging";
        /// <summary>
        /// Static fields are initialised in textual order, so each path must come after the ones it
        /// combines; placed above its source, a field would read null and Path.Combine would throw
        /// during type initialisation.
        /// </summary>
        public static readonly string ROOT_PATH = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string APPDATA_PATH = Path.Combine(ClientDataBasePath, USER_PLUGIN_FOLDER_NAME);
        protected static readonly string ROOT_CONFIG_FOLDER = Path.Combine(ROOT_PATH, CONFIG_FOLDER_NAME);
        public static readonly string APPDATA_CONFIG_FOLDER = Path.Combine(APPDATA_PATH, CONFIG_FOLDER_NAME);
        public static readonly string APPDATA_DRAGGABLE_DATA_GRID_FOLDER = Path.Combine(APPDATA_CONFIG_FOLDER, DRAGGABLE_DATA_GRID_FOLDER_NAME);
        public static readonly string APPDATA_PAGING_CONFIG_FOLDER = Path.Combine(APPDATA_CONFIG_FOLDER, PAGING_CONFIG_FOLDER_NAME);
        public static readonly string APPDATA_LOG_FOLDER = Path.Combine(APPDATA_PATH, LOG_FOLDER_NAME);
        private static readonly string ROOT_SYSTEM_CONFIG_FILE = Path.Combine(ROOT_CONFIG_FOLDER, SYSTEM_CONFIG_FILE_NAME);
        private static readonly string ROOT_CUSTOM_CONFIG_FILE = Path.Combine(ROOT_CONFIG_FOLDER, CUSTOM_CONFIG_FILE_NAME);
        protected static readonly string APPDATA_CUSTOM_CONFIG_FILE = Path.Combine(APPDATA_CONFIG_FOLDER, CUSTOM_CONFIG_FILE_NAME);
        private static readonly string APPDATA_CUSTOM_BACKUP_CONFIG_FILE = Path.Combine(APPDATA_CONFIG_FOLDER, CUSTOM_BACKUP_CONFIG_FILE_NAME);
        public const string SECTION_CUSTOMER = "Customer";
        public const string SECTION_GENERAL = "General";
        public const string KEY_DUT_TYPE_ID = "DutTypeID";
        public const string KEY_DEFAULT_DUT_TYPE_ID = "DefaultDutTypeID";
        public const string KEY_LIB_FOLDER = "LibFolder";
        public const string KEY_LIB_FILE_NAME_PATTERN = "LibFileNamePattern";
        public const string KEY_IS_DEBUG_MODE = "IsDebugMode";
        public const string VALUE_TRUE = "1";
        public const string VALUE_FALSE = "0";
        public string DATE_FORMAT = "yyyy-MM-dd";

        public virtual IniParser.Model.IniData Ini { get; protected set; }

        public static UserPluginConfigManagerBase Instance { get; protected set; }

        static UserPluginConfigManagerBase()
        {
            Instance = new UserPluginConfigManagerBase();
        }

        public bool Load()
        {
            // Without System.ini nothing is read and Ini keeps its previous value.
            if (!File.Exists(ROOT_SYSTEM_CONFIG_FILE))
                return false;
            var parser = new IniParser.FileIniDataParser();
            this.Ini = parser.ReadFile(ROOT_SYSTEM_CONFIG_FILE, CONFIG_FILE_ENCODING);
            string targetConfigFile = null;
            if (File.Exists(APPDATA_CUSTOM_CONFIG_FILE))
            {
                targetConfigFile = APPDATA_CUSTOM_CONFIG_FILE;
            }
            else if (File.Exists(ROOT_CUSTOM_CONFIG_FILE))
            {
                targetConfigFile = ROOT_CUSTOM_CONFIG_FILE;
            }
            // Only one custom file is merged; its values replace those of matching keys from
            // System.ini, and new sections or keys are added.
            if (!string.IsNullOrEmpty(targetConfigFile))
            {
                var customIni = parser.ReadFile(targetConfigFile, CONFIG_FILE_ENCODING);
                Ini.Merge(customIni);
                Ini = RemoveOtherCommentsKeepLastOne(Ini);
            }
            return true;
        }

        public bool Save()
        {
            // Creates the per-user folder on first save; the method returns true whenever it does
            // not throw.
            if (!Directory.Exists(APPDATA_CONFIG_FOLDER))
                Directory.CreateDirectory(APPDATA_CONFIG_FOLDER);
            var parser = new IniParser.FileIniDataParser();
            parser.WriteFile(APPDATA_CUSTOM_CONFIG_FILE, Ini, CONFIG_FILE_ENCODING);
            return true;
        }

        public bool BackupCustom()
        {
            if (File.Exists(APPDATA_CUSTOM_CONFIG_FILE))
                File.Copy(APPDATA_CUSTOM_CONFIG_FILE, APPDATA_CUSTOM_BACKUP_CONFIG_FILE, true);
            return true;
        }

        public bool RecoveryCustom()
        {
            if (File.Exists(APPDATA_CUSTOM_BACKUP_CONFIG_FILE))
                File.Copy(APPDATA_CUSTOM_BACKUP_CONFIG_FILE, APPDATA_CUSTOM_CONFIG_FILE, true);
            return true;
        }

        public IniParser.Model.IniData OpenDefault()
        {
            var parser = new IniParser.FileIniDataParser();
            var defaultIni = parser.ReadFile(ROOT_SYSTEM_CONFIG_FILE, CONFIG_FILE_ENCODING);
            // Reads only the root files, so per-user changes are ignored, and the result is a new
            // object rather than Ini.
            if (File.Exists(ROOT_CUSTOM_CONFIG_FILE))
            {
                var customIni = parser.ReadFile(ROOT_CUSTOM_CONFIG_FILE, CONFIG_FILE_ENCODING);
                defaultIni.Merge(customIni);
                defaultIni = RemoveOtherCommentsKeepLastOne(defaultIni);
            }
            return defaultIni;
        }

        /// <summary>
        /// Edits a clone and returns it: any section or key with more than one comment line keeps
        /// only its last line, so a key with two comment lines ends up with just the second.
        /// </summary>
        private IniParser.Model.IniData RemoveOtherCommentsKeepLastOne(IniParser.Model.IniData source)
        {
            var targetIni = source.Clone() as IniParser.Model.IniData;
            foreach (var section in targetIni.Sections)
            {
                if (section.Comments.Count > 1)
                {
                    string lastComment = section.Comments.LastOrDefault();
                    section.Comments.Clear();
                    section.Comments.Add(lastComment);
                }
                foreach (var key in section.Keys)
                {
                    if (key.Comments.Count > 1)
                    {
                        string lastComment = key.Comments.LastOrDefault();
                        key.Comments.Clear();
                        key.Comments.Add(lastComment);
                    }
                }
            }
            return targetIni;
        }

        public static string CompanyDirName => "ExampleVendor";
        public static string ClientProductDirName => "ACalClient";

        /// <summary>
        /// Built from the local application data folder plus CompanyDirName and
        /// ClientProductDirName, joined with backslashes; APPDATA_PATH adds the plugin folder name
        /// below it.
        /// </summary>
        public static string ClientDataBasePath
        {
            get
            {
                var userCommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return $"{userCommonApplicationData}\\{CompanyDirName}\\{ClientProductDirName}";
            }
        }
    }
}
