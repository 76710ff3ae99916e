namespace CalneVia.WPF.Media.Animation
{
    /// <summary>
    /// A control that draws its own animation frame by frame (the fan, the heater strip's flames):
    /// the owner calls <see cref="RenderUI"/> on each animation tick while <see cref="IsRun"/> is on.
    /// </summary>
    public interface IAnimation
    {
        /// <summary>
        /// Whether the animation runs.
        /// </summary>
        bool IsRun { get; set; }

        /// <summary>
        /// Draws the next frame; called on each animation tick.
        /// </summary>
        void RenderUI();
    }
}
