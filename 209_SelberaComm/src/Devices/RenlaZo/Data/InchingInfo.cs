namespace Selbera.Comm.Devices.RenlaZo.Data
{
    public enum InchingInfo
    {
        /// <summary>
        /// Numeric values equal the raw device codes 1014 and 1020 to 1023. The parse methods match
        /// those codes as strings, not by casting to this enum.
        /// </summary>
        CannotInching = 1014,
        /// <summary>
        /// 当前压力超最大压力
        /// </summary>
        OverrunMaxPressure =1020,
        /// <summary>
        /// 当前压力超最小压力
        /// </summary>
        OverrunMinPressure = 1021,
        /// <summary>
        /// 当前活塞在最大压力
        /// </summary>
        PistonAtMaxPressure = 1022,
        /// <summary>
        /// 当前活塞在最小压力
        /// </summary>
        PistonAtMinPressure = 1023,

        /// <summary>
        /// Err and None (1024, 1025) have no matching device code in either parser.
        /// </summary>
        Err = 1024,

        None=1025

        
    }
}
