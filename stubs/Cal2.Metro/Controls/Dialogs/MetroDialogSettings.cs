// Stand-in for Cal2.Metro.Controls.Dialogs (MahApps.Metro-style message dialogs): the settings,
// styles and results of a message dialog.
namespace Cal2.Metro.Controls.Dialogs
{
    /// <summary>
    /// Which button closed a message dialog.
    /// </summary>
    public enum MessageDialogResult
    {
        Negative = 0,
        Affirmative = 1
    }

    /// <summary>
    /// Which buttons a message dialog shows.
    /// </summary>
    public enum MessageDialogStyle
    {
        Affirmative = 0,
        AffirmativeAndNegative = 1
    }

    /// <summary>
    /// The colours a dialog takes: the theme's or the accent's.
    /// </summary>
    public enum MetroDialogColorScheme
    {
        Theme = 0,
        Accented = 1
    }

    /// <summary>
    /// Captions, colours and animation of a message dialog.
    /// </summary>
    public class MetroDialogSettings
    {
        public MetroDialogSettings()
        {
            AffirmativeButtonText = "OK";
            NegativeButtonText = "Cancel";
            ColorScheme = MetroDialogColorScheme.Theme;
            AnimateShow = true;
            AnimateHide = true;
        }

        public string AffirmativeButtonText { get; set; }

        public string NegativeButtonText { get; set; }

        public MetroDialogColorScheme ColorScheme { get; set; }

        public bool AnimateShow { get; set; }

        public bool AnimateHide { get; set; }
    }
}
