namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Named serial line values for <see cref="DefaultDeviceCommSettings"/>.
    /// </summary>
    public static class DeviceCommSettingsValue
    {
        /// <summary>Baud rates.</summary>
        public static class BaudRate
        {
            public const int BaudRate_4800 = 4800;
        }

        /// <summary>Data bits per character.</summary>
        public static class DataBits
        {
            public const int EIGHT = 8;
        }
    }
}
