namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// How the chart fits its view on each redraw: not at all (the user's own zoom and origin),
    /// following the newest points, or fitted to the whole screen, the width or the height.
    /// </summary>
    public enum DrawingState
    {
        Normal,
        AutoTrace,
        FullScreen,
        FitWidth,
        FitHeight
    }
}
