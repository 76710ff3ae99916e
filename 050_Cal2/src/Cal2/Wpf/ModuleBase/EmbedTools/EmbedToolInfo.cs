/*
 * Describes one embedded tool as read from its Tool.ini: identity, display names, category, the
 * program to start and its folder. EmbedToolManager fills these objects, and EmbedToolViewModel
 * receives one through Initialize.
 */
using System;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Installer;

namespace Cal2.Wpf.ModuleBase.EmbedTools
{
    public class EmbedToolInfo : IComparable
    {
        /// <summary>
        /// e.g. CAL_ADAPTER_TOOL_ADT
        /// </summary>
        public string ToolID { get; set; }

        /// <summary>
        /// e.g. ADTCal适配器工装
        /// </summary>
        public string ToolName { get; set; }

        public int ToolIndex { get; set; }

        public string ToolImageKey { get; set; }

        public bool Enable { get; set; }

        public string InnerProgramID { get; set; }

        public string ExeFile { get; set; }

        public string ExeParameter { get; set; }

        public string CatagoryID { get; set; }

        public string CatagoryName { get; set; }

        public int CatagoryIndex { get; set; }

        public bool Runas { get; set; }

        public string Dir { get; set; }


        /// <summary>
        /// Compares only ToolIndex and ignores the category. A plain List.Sort therefore orders
        /// tools differently from LoadConfigs, which orders by CatagoryIndex first. For example,
        /// tools with (category 2, index 1) and (category 1, index 5) sort as index 1 then index 5,
        /// across categories.
        /// </summary>
        public int CompareTo(object obj)
        {
            EmbedToolInfo toolInfo = obj as EmbedToolInfo;
            return ToolIndex.CompareTo(toolInfo.ToolIndex);
        }
    }
}
