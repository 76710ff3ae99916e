/*
 * Holds the settings of one module, with a list of child modules of the same type, and makes
 * modules sortable by their ModuleIndex value.
 */
using System.Collections.Generic;
namespace Cal2.Wpf.ModuleBase
{
    public class ModuleInfo : System.IComparable
    {
        public string ModuleID { get; set; }
        public string ModuleName { get; set; }
        public int ModuleIndex { get; set; }
        public string ModuleImageKey { get; set; }
        public bool Enable { get; set; }
        public string TypeName { get; set; }
        public object ModuleTag { get; set; }
        public bool IsHandleMessage { get; set; }

        public object ExtendTag { get; set; }
        public bool IsScanDeviceNavigationMessage { get; set; }
        public bool IsHandlingNavigationMessage { get; set; }
        public string ViewHeight { get; set; }
        public List<ModuleInfo> SubModuleList { get; set; }
        /// <summary>
        /// Compares only ModuleIndex: a module with index 2 against one with index 5 returns a
        /// negative number, so sorting puts index 2 first.
        /// </summary>
        public int CompareTo(object obj)
        {
            ModuleInfo c = obj as ModuleInfo;
            return ModuleIndex.CompareTo(c.ModuleIndex);
        }
    }

}
