using Cal2.DomainModel.Calibration.Profiles.Temperature;

namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    /// <summary>
    /// Tells whether a temperature calibration item runs a correction step that needs the measuring mode re-sent.
    /// </summary>
    public static class CorrectProcessHelper
    {
        /// <summary>
        /// No calibration item type, setting or strategy stage of the domain model names a correction step,
        /// so no item asks for the measuring mode to be re-sent: always false.
        /// </summary>
        public static bool IsNeedCorrect(TemperatureCalibrationItem item)
        {
            return false;
        }
    }
}
