using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// Instrument classes under their class IDs of UUTClassificationConstant.
    /// </summary>
    public enum UUTClassEnum
    {
        Temperature = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS
    }
}
