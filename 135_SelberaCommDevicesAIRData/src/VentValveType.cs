namespace Selbera.Comm.Devices.AIR.Data
{
    public enum VentValveType
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change their numbers.
        /// </summary>
        None = 0,
        /// <summary>
        /// 气控
        /// </summary>
        Gas = 1,
        /// <summary>
        /// 液控
        /// </summary>
        Liquid = 2,
    }
}
