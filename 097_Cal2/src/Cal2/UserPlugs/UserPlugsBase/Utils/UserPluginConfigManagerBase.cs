/*
 * Builds the plugin configuration from INI files: a system file in the program's Configs folder,
 * overlaid by a custom file from the per-user local application data folder when present, else
 * from the program's Configs folder. Load produces the merged Ini, and Save writes the whole
 * merged Ini to the per-user custom file. BackupCustom and RecoveryCustom copy that file to and
 * from a backup so a failed save can be rolled back. OpenDefault rebuilds the data without the
 * per-user file. One shared Instance, created in the static constructor, holds the state.
 */
#region

using System;
using System.IO;
using System.Linq;
using System.Text;

using IniParser;
using IniParser.Model;

#endregion

namespace Cal2.UserPlugs.UserPlugsBase.Utils
{
    public class UserPluginConfigManagerBase
    {
        #region Fields

        #region Ini Files
        private const string SYSTEM_CONFIG_FILE_NAME = @"System.ini";
        private const string CUSTOM_CONFIG_FILE_NAME = @"Custom.ini";
        private const string CUSTOM_BACKUP_CONFIG_FILE_NAME = @"Custom_backup.ini";
        #endregion Ini Files

        #region Encoding
        protected static readonly Encoding CONFIG_FILE_ENCODING = Encoding.UTF8;
        #endregion Encoding

        #region Folders

        #region Constat Name
        private const string USER_PLUGIN_FOLDER_NAME = @"UserPlugin";

        private const string CONFIG_FOLDER_NAME = @"Configs";

        private const string LOG_FOLDER_NAME = @"Logs";

        private const string DRAGGABLE_DATA_GRID_FOLDER_NAME = @"UserModifiedDataGrid";

        private const string PAGING_CONFIG_FOLDER_NAME = @"Paging";
        #endregion Constat Name

        /// <summary>
        /// Static readonly fields initialise in textual order, so each path below must come after
        /// the ones it combines. Moving ROOT_CONFIG_FOLDER above ROOT_PATH would pass null to
        /// Path.Combine and throw during type initialisation.
        /// </summary>
        public static readonly string ROOT_PATH = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// ClientDataBasePath is a property computed on access, so it is ready here. This resolves
        /// to LocalApplicationData, then the company and product folders, then UserPlugin.
        /// </summary>
        public static readonly string APPDATA_PATH = Path.Combine(ClientDataBasePath, USER_PLUGIN_FOLDER_NAME);

        protected static readonly string ROOT_CONFIG_FOLDER = Path.Combine(ROOT_PATH, CONFIG_FOLDER_NAME);

        public static readonly string APPDATA_CONFIG_FOLDER = Path.Combine(APPDATA_PATH, CONFIG_FOLDER_NAME);

        public static readonly string APPDATA_DRAGGABLE_DATA_GRID_FOLDER =
            Path.Combine(APPDATA_CONFIG_FOLDER, DRAGGABLE_DATA_GRID_FOLDER_NAME);

        public static readonly string APPDATA_PAGING_CONFIG_FOLDER =
            Path.Combine(APPDATA_CONFIG_FOLDER, PAGING_CONFIG_FOLDER_NAME);

        public static readonly string APPDATA_LOG_FOLDER = Path.Combine(APPDATA_PATH, LOG_FOLDER_NAME);

        #endregion Folers

        #region File Paths

        private static readonly string ROOT_SYSTEM_CONFIG_FILE = Path.Combine(ROOT_CONFIG_FOLDER,
            SYSTEM_CONFIG_FILE_NAME);

        private static readonly string ROOT_CUSTOM_CONFIG_FILE = Path.Combine(ROOT_CONFIG_FOLDER,
            CUSTOM_CONFIG_FILE_NAME);

        private static readonly string APPDATA_CUSTOM_CONFIG_FILE
            = Path.Combine(APPDATA_CONFIG_FOLDER, CUSTOM_CONFIG_FILE_NAME);

        private static readonly string APPDATA_CUSTOM_BACKUP_CONFIG_FILE
            = Path.Combine(APPDATA_CONFIG_FOLDER, CUSTOM_BACKUP_CONFIG_FILE_NAME);

        #endregion File Paths

        #region Section

        public const string SECTION_CUSTOMER = @"Customer";

        public const string SECTION_GENERAL = @"General";

        #endregion Section

        #region Key

        public const string KEY_DUT_TYPE_ID = @"DutTypeID"; 
        public const string KEY_DEFAULT_DUT_TYPE_ID = @"DefaultDutTypeID";
        public const string KEY_LIB_FOLDER = @"LibFolder";

        public const string KEY_LIB_FILE_NAME_PATTERN = @"LibFileNamePattern";

        public const string KEY_IS_DEBUG_MODE = @"IsDebugMode";

        #endregion Key

        #region Value

        /// <summary>
        /// INI flag values: "1" stands for true and "0" for false.
        /// </summary>
        public const string VALUE_TRUE = @"1";

        public const string VALUE_FALSE = @"0";

        #endregion Value

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Runs after all static field initialisers, so Instance is created with every path already
        /// set.
        /// </summary>
        static UserPluginConfigManagerBase()
        {
            Instance = new UserPluginConfigManagerBase();
        }

        #endregion Constructor

        #region Singlethon

        /// <summary>
        /// The protected setter lets a derived class replace the shared instance.
        /// </summary>
        public static UserPluginConfigManagerBase Instance { get; protected set; }

        #endregion Singlethon

        #region Properties

        /// <summary>
        /// Null until Load first succeeds; Load replaces the object rather than editing it in
        /// place.
        /// </summary>
        public virtual IniData Ini { get; protected set; }

        public string DATE_FORMAT = @"yyyy-MM-dd";

        #endregion Properties

        #region Method

        /// <summary>
        /// Returns false, leaving Ini as it was, only when the system file is missing. The per-user
        /// custom file wins over the program-folder one, and its merged values replace the system
        /// ones.
        /// </summary>
        public bool Load()
        {
            if (!File.Exists(ROOT_SYSTEM_CONFIG_FILE)) return false;

            var parser = new FileIniDataParser();
            Ini = parser.ReadFile(ROOT_SYSTEM_CONFIG_FILE, CONFIG_FILE_ENCODING);

            string customFile = null;
            if (File.Exists(APPDATA_CUSTOM_CONFIG_FILE)) customFile = APPDATA_CUSTOM_CONFIG_FILE;
            else if (File.Exists(ROOT_CUSTOM_CONFIG_FILE)) customFile = ROOT_CUSTOM_CONFIG_FILE;

            if (!string.IsNullOrEmpty(customFile))
            {
                var customIni = parser.ReadFile(customFile, CONFIG_FILE_ENCODING);
                Ini.Merge(customIni);
                // Trims each section and key to its last comment, so the data carries at most one
                // comment per entry.
                Ini = RemoveOtherCommentsKeepLastOne(Ini);
            }

            return true;
        }

        /// <summary>
        /// Writes the full merged data, system values included, into the per-user custom file,
        /// creating its folder first. Returns true whenever no exception is thrown.
        /// </summary>
        public bool Save()
        {
            if (!Directory.Exists(APPDATA_CONFIG_FOLDER)) Directory.CreateDirectory(APPDATA_CONFIG_FOLDER);

            var parser = new FileIniDataParser();
            parser.WriteFile(APPDATA_CUSTOM_CONFIG_FILE, Ini, CONFIG_FILE_ENCODING);
            return true;
        }

        /// <summary>
        /// Overwrites any earlier backup. With no per-user custom file, nothing is copied and true
        /// is still returned.
        /// </summary>
        public bool BackupCustom()
        {
            if (File.Exists(APPDATA_CUSTOM_CONFIG_FILE))
                File.Copy(APPDATA_CUSTOM_CONFIG_FILE, APPDATA_CUSTOM_BACKUP_CONFIG_FILE, true);

            return true;
        }

        /// <summary>
        /// Mirror of BackupCustom: copies the backup over the per-user file and returns true even
        /// when there is no backup.
        /// </summary>
        public bool RecoveryCustom()
        {
            if (File.Exists(APPDATA_CUSTOM_BACKUP_CONFIG_FILE))
                File.Copy(APPDATA_CUSTOM_BACKUP_CONFIG_FILE, APPDATA_CUSTOM_CONFIG_FILE, true);

            return true;
        }

        /// <summary>
        /// Gives the shipped defaults: the system file plus the program-folder custom file,
        /// skipping the per-user file. Ini is left untouched.
        /// </summary>
        public IniData OpenDefault()
        {
            var parser = new FileIniDataParser();
            var ini = parser.ReadFile(ROOT_SYSTEM_CONFIG_FILE, CONFIG_FILE_ENCODING);
            if (File.Exists(ROOT_CUSTOM_CONFIG_FILE))
            {
                var customIni = parser.ReadFile(ROOT_CUSTOM_CONFIG_FILE, CONFIG_FILE_ENCODING);
                ini.Merge(customIni);
                ini = RemoveOtherCommentsKeepLastOne(ini);
            }
            return ini;
        }

        /// <summary>
        /// Works on a clone, so the source stays unchanged. A section with comments ["a", "b"]
        /// comes out with ["b"], while zero or one comment is left as is.
        /// </summary>
        private IniData RemoveOtherCommentsKeepLastOne(IniData source)
        {
            var data = source.Clone() as IniData;
            foreach (var section in data.Sections)
            {
                if (section.Comments.Count > 1)
                {
                    var comment = section.Comments.LastOrDefault();
                    section.Comments.Clear();
                    section.Comments.Add(comment);
                }

                foreach (var key in section.Keys)
                {
                    if (key.Comments.Count > 1)
                    {
                        var comment = key.Comments.LastOrDefault();
                        key.Comments.Clear();
                        key.Comments.Add(comment);
                    }
                }
            }

            return data;
        }
        #endregion Method

        #region User Original Data Path
        /// <summary>
        /// Gets the name of the company direct.
        /// </summary>
        /// <value>
        /// The name of the company direct.
        /// </value>
        public static string CompanyDirName
        {
            get { return "ExampleCorp"; }
        }

        /// <summary>
        /// Gets the name of the client product direct.
        /// </summary>
        /// <value>
        /// The name of the client product direct.
        /// </value>
        public static string ClientProductDirName
        {
            get { return "ACalClient"; }
        }

        /// <summary>
        /// Gets the client data base path.
        /// </summary>
        /// <value>
        /// The client data base path.
        /// </value>
        public static string ClientDataBasePath
        {
            // Built on each access by joining LocalApplicationData and the two folder names with
            // backslashes.
            get
            {
                string appDatePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return string.Format(@"{0}\{1}\{2}", appDatePath, CompanyDirName, ClientProductDirName);
            }
        }
        #endregion
    }
}
