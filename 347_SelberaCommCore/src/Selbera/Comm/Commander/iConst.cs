namespace Selbera.Comm.Commander
{
    /// <summary>
    /// Fixed characters of the instruments' replies.
    /// </summary>
    public static class iConst
    {
        /// <summary>
        /// Separates the parts of a compound answer, e.g. the reading and its unit or flag in
        /// the MPC's "12.5|kPa".
        /// </summary>
        public const char ComplexSplitChar = '|';
    }
}
