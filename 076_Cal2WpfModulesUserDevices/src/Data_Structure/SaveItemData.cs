using System.Collections.Generic;

namespace Cal2.Wpf.Modules.UserDevices.Data_Structure
{
    /// <summary>
    /// What the code editor saves for a custom device: the class name, the using block, the
    /// referenced assemblies and the method bodies in template order.
    /// </summary>
    public class SaveItemData
    {
        public SaveItemData()
        {
            DllNamesInfo = new List<string>();
            MethodCodeList = new List<CompileMethodInfo>();
        }

        public string ClassName { get; set; }

        public string UsingInfo { get; set; }

        public List<string> DllNamesInfo { get; private set; }

        public List<CompileMethodInfo> MethodCodeList { get; private set; }
    }
}
