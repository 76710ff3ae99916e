using System;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// Raised by <see cref="ColorBox"/> when another colour is chosen.
    /// </summary>
    public delegate void SelectedColorChangedHandler(object sender, EventArgs e);
}
