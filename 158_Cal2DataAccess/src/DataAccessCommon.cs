namespace Cal2.DataAccess
{
    /// <summary>
    /// The file, section and key names of the environment entries in the calibration config file
    /// (under Cal2FileSystem.CalibrationConfigPath), as GlobalDAO writes them.
    /// </summary>
    public static class DataAccessCommon
    {
        public const string CalibrationConfigFile = "CalibrationConfig.ini";
        public const string Environment = "Environment";
        public const string CalPlace = "CalPlace";
        public const string Temperature = "Temperature";
        public const string TemperatureUnit = "TemperatureUnit";
        public const string Humidity = "Humidity";
        public const string AtmosphereValue = "AtmosphereValue";
        public const string AtmosphereUnit = "AtmosphereUnit";
        public const string EnvitonmentTemperatureRange = "EnvitonmentTemperatureRange";
        public const string EnvitonmentHumidityRange = "EnvitonmentHumidityRange";
        public const string EnvitonmentAtmosphereRange = "EnvitonmentAtmosphereRange";
    }
}
