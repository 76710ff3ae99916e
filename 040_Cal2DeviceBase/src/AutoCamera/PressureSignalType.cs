namespace Cal2.Device.Base.AutoCamera
{
    /// <summary>
    /// The reader's signal codes of <see cref="AutoReaderDutInfo.SignalType"/> (a bare int): the
    /// test program sends a sensor type A as 1, D as 2 and any other type as 0, and reads them back
    /// the same way.
    /// </summary>
    public static class PressureSignalType
    {
        /// <summary>Gauge pressure (sensor type G).</summary>
        public const int Gauge = 0;

        /// <summary>Absolute pressure (sensor type A).</summary>
        public const int Absolute = 1;

        /// <summary>Differential pressure (sensor type D).</summary>
        public const int Degree = 2;
    }
}
