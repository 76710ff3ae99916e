// Stand-in for Cal2.Metro.Controls.ToggleSwitch (a MahApps.Metro-style on/off switch): a toggle
// button, so IsChecked, Checked and Unchecked behave as a toggle button's do.
using System.Windows.Controls.Primitives;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// An on/off switch.
    /// </summary>
    public class ToggleSwitch : ToggleButton
    {
    }
}
