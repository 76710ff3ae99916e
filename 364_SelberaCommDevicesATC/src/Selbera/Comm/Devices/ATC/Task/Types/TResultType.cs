namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// Which test a stored result belongs to. AsFound is 0: the import screens read a result type of
    /// 0 as as-found and any other as as-left.
    /// </summary>
    public enum TResultType
    {
        /// <summary>
        /// The as-found test.
        /// </summary>
        AsFound,

        /// <summary>
        /// The as-left test.
        /// </summary>
        AsLeft
    }
}
