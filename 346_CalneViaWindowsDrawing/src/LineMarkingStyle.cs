namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// The marker a <see cref="Line"/> draws on each of its points.
    /// </summary>
    public enum LineMarkingStyle
    {
        None,
        Circle,
        SolidCircle,
        Rectangle,
        SolidRectangle
    }
}
