using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// Instrument classes under their class IDs of UUTClassificationConstant.
    /// </summary>
    public enum UUTClassEnum
    {
        Temperature = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS,
        /// <summary>
        /// Classes the test solutions (095) name, for which the code base knows no ID
        /// (UUTClassificationConstant and UUTType.xml have none): values no configured class has.
        /// </summary>
        TemperatureCalibrator = int.MinValue + 63,
        Meter = int.MinValue + 64
    }
}
