namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// The class IDs of the UUT classifications (UUTClassification.ClassID) that
    /// <see cref="UUTTypeHelper.GetUUTClassification"/> takes: the values the main window and the
    /// program start read the pressure, temperature, temperature field and thermohygrometer centers by.
    /// </summary>
    public static class MajorType
    {
        public const int PressureGroup = 100;
        public const int TemperatureGroup = 200;
        public const int TemperatureFieldTest = 500;
        public const int HumitureGroup = 600;
    }
}
