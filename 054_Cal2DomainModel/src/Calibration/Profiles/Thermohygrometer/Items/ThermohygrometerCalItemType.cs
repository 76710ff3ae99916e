/*
 * Thermohygrometer calibration items: indicator, hysteresis and repeatability, with None as zero.
 */
namespace Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items
{
    public enum ThermohygrometerCalItemType
    {
        None = 0,
        Indicator = 1,
        Hysterisis = 2,
        Repeatability = 3
    }
}
