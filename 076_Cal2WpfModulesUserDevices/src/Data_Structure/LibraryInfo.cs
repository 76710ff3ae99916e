namespace Cal2.Wpf.Modules.UserDevices.Data_Structure
{
    /// <summary>
    /// One assembly referenced by a custom device's code; TypeName groups the list (system or
    /// user library).
    /// </summary>
    public class LibraryInfo
    {
        public string LibraryName { get; set; }

        public string TypeName { get; set; }
    }
}
