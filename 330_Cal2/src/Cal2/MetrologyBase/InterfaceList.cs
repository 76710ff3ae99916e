namespace Cal2.MetrologyBase
{
    /// <summary>
    /// The device interface IDs that technical indicators are stored under (their InterfaceID),
    /// one nested class per device interface.
    /// </summary>
    public static class InterfaceList
    {
        public static class IAneroidBarometerCalibrationBox
        {
            public const string Name = "IAneroidBarometerCalibrationBox";
        }

        public static class IInstrumentRecognizer
        {
            public const string Name = "IInstrumentRecognizer";
        }

        public static class IMultimeter
        {
            public const string Name = "IMultimeter";
        }

        public static class IPressureController
        {
            public const string Name = "IPressureController";
        }

        public static class IPressureGauge
        {
            public const string Name = "IPressureGauge";
        }

        public static class IPressureSource
        {
            public const string Name = "IPressureSource";
        }
    }
}
