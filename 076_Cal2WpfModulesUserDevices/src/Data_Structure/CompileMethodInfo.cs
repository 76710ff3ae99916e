namespace Cal2.Wpf.Modules.UserDevices.Data_Structure
{
    /// <summary>
    /// One edited method body of the device template, with the markers that delimit its slot.
    /// </summary>
    public class CompileMethodInfo
    {
        public CompileMethodInfo(string methodStartKeyWord, string methodEndKeyWord, string methodCode)
        {
            MethodStartKeyWord = methodStartKeyWord;
            MethodEndKeyWord = methodEndKeyWord;
            MethodCode = methodCode;
        }

        public string MethodStartKeyWord { get; private set; }

        public string MethodEndKeyWord { get; private set; }

        public string MethodCode { get; private set; }
    }
}
