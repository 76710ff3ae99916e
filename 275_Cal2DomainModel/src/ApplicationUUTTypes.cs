namespace Cal2.DomainModel
{
    /// <summary>
    /// Instrument type IDs the instrument reader of the test programs tells apart, for which the code
    /// base knows no ID (UUTTypeConstant and UUTType.xml have none): values no configured type has
    /// (numbered on from UUTTypes'), so those branches wait for the real IDs.
    /// </summary>
    public static class ApplicationUUTTypes
    {
        public const int CommonGauge = int.MinValue + 25;
        public const int PressureProcess = int.MinValue + 26;
        public const int TemperatureProcess = int.MinValue + 27;
        public const int ProNew = int.MinValue + 28;
    }
}
