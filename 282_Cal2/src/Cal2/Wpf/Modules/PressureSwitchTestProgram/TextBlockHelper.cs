namespace Cal2.Wpf.Modules.PressureSwitchTestProgram
{
    /// <summary>
    /// The message line the pressure switch test shows while it runs.
    /// </summary>
    public static class TextBlockHelper
    {
        /// <summary>
        /// The message text now shown.
        /// </summary>
        public static string MessageText { get; private set; }

        /// <summary>
        /// Whether the message line is shown.
        /// </summary>
        public static bool IsMessageVisible { get; private set; }

        /// <summary>
        /// Sets the message text and whether it is shown; ("", false) clears and hides it.
        /// </summary>
        public static void SetMessageText(string text, bool isVisible)
        {
            MessageText = text;
            IsMessageVisible = isVisible;
        }
    }
}
