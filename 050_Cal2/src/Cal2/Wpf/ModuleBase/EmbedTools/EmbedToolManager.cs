/*
 * Scans each top-level folder under the embedded tools path for a Tool.ini. It keeps the tools
 * that pass the XCal, enabled, product and customized-version filters and builds EmbedToolInfo
 * objects from them, with names localized through LanguageHelper. The result of the first scan
 * that finds any tool is cached in toolList and reused by later LoadConfigs and GetToolInfo calls.
 * Callers get a freshly sorted copy each time, but the EmbedToolInfo objects in it are the cached
 * ones. Names and filters reflect the culture and installer profile current at that first scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Installer;

namespace Cal2.Wpf.ModuleBase.EmbedTools
{
    public class EmbedToolManager
    {
        #region Singleton Members
        private static EmbedToolManager _Instance;
        public static EmbedToolManager Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new EmbedToolManager();
                return _Instance;
            }
        }
        #endregion Singleton Members

        public bool IsXCal
        {
            get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.QCal_X; }
        }

        /// <summary>
        /// Holds the tools in folder scan order. Once it has at least one entry it is never
        /// rebuilt, so later changes to Tool.ini files or the culture are not picked up.
        /// </summary>
        private List<EmbedToolInfo> toolList;
        public List<EmbedToolInfo> LoadConfigs()
        {
            // A cached list that is empty does not count as loaded. When a scan finds no tools,
            // every later call scans the folders again.
            if (toolList != null && toolList.Count > 0)
                return toolList.OrderBy(t => t.CatagoryIndex).ThenBy(t => t.ToolIndex).ToList();

            toolList = new List<EmbedToolInfo>();
            // Only the immediate subfolders are examined; each one is a candidate tool with its
            // own Tool.ini. If the tools path is missing, Directory.GetDirectories throws
            // DirectoryNotFoundException.
            var directories = Directory.GetDirectories(Cal2FileSystem.Instance.EmbedToolsPath, "*", SearchOption.TopDirectoryOnly);

            // Read once per scan. When this flag is "1", the IDs listed in IgnoreTools below are
            // skipped as well.
            var isEnable = INIFile.ReadINIValue(Cal2FileSystem.Instance.CustomizedVersionProfileFile, "Config", "IsEnable");
            var IsCustomized = isEnable.Equals("1");

            var IgnoreTools = new string[] { 
                "EMBEDTOOL_TOOL_SELVENO4001PIDTOOL",
                "EMBEDTOOL_TOOL_TOOLKIT",
                "EMBEDTOOL_TOOL_SELVENO700SDATAMIGRATION",
                "EMBEDTOOL_TOOL_SELVENO4000DATAMIGRATION",
                "EMBEDTOOL_TOOL_ADTCAL_DATAMIGRATION",
                "EMBEDTOOL_TOOL_PROCESS_DATAMIGRATION"
            };

            // A folder is dropped at the first filter it fails, in this order: no Tool.ini; XCal
            // mode without a non-blank, non-"0" IsXCal value; a blank or "0" Enabled value; an ID
            // the product forbids; or an ID on the ignore list in a customized version. Any other
            // Enabled value, such as "yes", counts as enabled.
            foreach (var dir in directories)
            {
                var iniFile = Path.Combine(dir, "Tool.ini");
                if (!File.Exists(iniFile))
                {
                    continue;
                }

                if (IsXCal)
                {
                    var isUsedInXCal = INIFile.ReadINIValue(iniFile, "Tool", "IsXCal");
                    if (string.IsNullOrWhiteSpace(isUsedInXCal) || isUsedInXCal.Equals("0"))
                    {
                        continue;
                    }
                }

                var enableStr = INIFile.ReadINIValue(iniFile, "Tool", "Enabled");
                if (string.IsNullOrWhiteSpace(enableStr) || enableStr.Equals("0"))
                {
                    continue;
                }

                var toolID = INIFile.ReadINIValue(iniFile, "Tool", "ID");
                if (ACalProductInfo.IsForbidLoadingEmbedTool(toolID))
                {
                    continue;
                }
                if (IgnoreTools.Any(t => t.Equals(toolID)) & IsCustomized)
                {
                    continue;
                }

                EmbedToolInfo config = new EmbedToolInfo();
                config.Dir = dir;
                config.ToolID = toolID;

                config.ToolName = INIFile.ReadINIValue(iniFile, "Tool", "Name");
                // The tool ID doubles as a resource key. A non-empty localized string replaces the
                // Name from Tool.ini, so the INI name is shown only when no resource exists for
                // the current culture.
                string toolName = LanguageHelper.Instance.GetString(config.ToolID);
                if (!string.IsNullOrEmpty(toolName))
                    config.ToolName = toolName;

                // A missing or non-numeric Index leaves ToolIndex at 0, which places that tool
                // first within its category.
                var index = INIFile.ReadINIValue(iniFile, "Tool", "Index");
                int i;
                if (int.TryParse(index, out i))
                    config.ToolIndex = i;

                config.ToolImageKey = INIFile.ReadINIValue(iniFile, "Tool", "ImageKey");

                config.CatagoryID = INIFile.ReadINIValue(iniFile, "Catagory", "ID");

                config.CatagoryName = INIFile.ReadINIValue(iniFile, "Catagory", "Name");
                string catagoryName = LanguageHelper.Instance.GetString(config.CatagoryID);
                if (!string.IsNullOrEmpty(catagoryName))
                    config.CatagoryName = catagoryName;

                // The same fallback applies here: an unparsable category index leaves
                // CatagoryIndex at 0, which sorts the whole category first.
                var catagoryIndex = INIFile.ReadINIValue(iniFile, "Catagory", "Index");
                i = 0;
                if (int.TryParse(catagoryIndex, out i))
                    config.CatagoryIndex = i;

                config.ExeFile = INIFile.ReadINIValue(iniFile, "Program", "ExeFile");

                config.ExeParameter = INIFile.ReadINIValue(iniFile, "Program", "ExeParameter");

                config.InnerProgramID = INIFile.ReadINIValue(iniFile, "Program", "InnerProgramID");

                // Only the exact text "1" enables Runas. Values such as "true" leave it false.
                var runasStr = INIFile.ReadINIValue(iniFile, "Program", "Runas");
                if (!string.IsNullOrEmpty(runasStr) && runasStr.Equals("1"))
                    config.Runas = true;

                // Every listed tool has Enable set to true, because disabled ones were filtered
                // out above.
                config.Enable = true;

                toolList.Add(config);
            }

            // Sorts by CatagoryIndex and then by ToolIndex. Tools given as (category 2, tool 1),
            // (category 1, tool 5) and (category 1, tool 3) come out as (1,3), (1,5), (2,1).
            return toolList.OrderBy(t => t.CatagoryIndex).ThenBy(t => t.ToolIndex).ToList();
        }

        /// <summary>
        /// Calls LoadConfigs only so that toolList is filled, and ignores its sorted copy. It then
        /// searches the cache in scan order. It returns the first tool whose ID matches exactly,
        /// with case counted, or null when none matches.
        /// </summary>
        public EmbedToolInfo GetToolInfo(string toolID)
        {
            LoadConfigs();
            foreach (var item in toolList)
            {
                if (item.ToolID == toolID)
                    return item;
            }
            return null;
        }
    }
}
