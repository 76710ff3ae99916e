// Stand-in for IWshRuntimeLibrary.IWshShortcut (Windows Script Host COM interface).
namespace IWshRuntimeLibrary
{
    /// <summary>
    /// A shell link (.lnk) file.
    /// </summary>
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string WorkingDirectory { get; set; }
        int WindowStyle { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }
}
