using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// Instrument classes by use; Manufacture is the class of the temperature process instruments
    /// that the new-process-instrument editor lists.
    /// </summary>
    public enum UUTGeneralCategory
    {
        Manufacture = UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS
    }
}
