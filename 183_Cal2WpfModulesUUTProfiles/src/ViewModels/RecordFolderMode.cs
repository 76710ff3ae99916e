using System.ComponentModel;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    /// <summary>
    /// How uploaded calibration records are sorted into folders; the folder list of the record
    /// upload settings shows None's description (empty, as the certificate settings show it)
    /// as its first entry, code 0.
    /// </summary>
    public enum RecordFolderMode
    {
        [Description("")]
        None = 0,
    }
}
