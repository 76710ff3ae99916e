// Stand-in for MahApps.Metro.Controls.MetroWindow: the window that MahApps.Metro's dialogs
// (Controls/Dialogs/DialogManager.cs) are shown over.
using System.Windows;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A window that can show Metro message dialogs.
    /// </summary>
    public class MetroWindow : Window
    {
    }
}
