namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// Which scales <see cref="Fit.FitSize"/> fits to the visible lines.
    /// </summary>
    public enum FitType
    {
        /// <summary>
        /// Both the X and the Y scale.
        /// </summary>
        Both,

        /// <summary>
        /// The X scale only.
        /// </summary>
        Width,

        /// <summary>
        /// The Y scale only.
        /// </summary>
        Height,

        /// <summary>
        /// The whole screen (the chart's fit-screen menu): both scales, the same as <see cref="Both"/>.
        /// </summary>
        Full = Both
    }
}
