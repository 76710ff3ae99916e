// Stand-in for Cal2.Metro.Controls.GlowWindow: in the Metro library, the borderless windows a
// MetroWindow owns to draw its glowing edge. This stand-in's MetroWindow draws no glow and so owns
// none; the type is here for the code that tells such windows apart from its own owned windows.
using System.Windows;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// A window that draws the glowing edge of its owner.
    /// </summary>
    public class GlowWindow : Window
    {
    }
}
