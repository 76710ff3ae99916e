/*
 * Supplies the same kind of per-model settings as the CF41-100 class, under the same
 * configurable-device attribute value, but with a higher-temperature pair of Celsius ranges.
 */
namespace Cal2.Device.CF41
{
    using Cal2.Device.Base.Attributes;
    using Cal2.MetrologyBase.Temperatures;

    [ConfigurableDeviceAttribute("6530")]
    public class CF41_300Oil : CF41Base
    {
        protected override string CurrentDeviceID { get { return "CF41-300"; } }
        protected override TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.Bath;
        }
        protected override bool GetIsFixedTemperatureRange()
        {
            return true;
        }
        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get
            {
                return new TemperatureRange(90, 300, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }
        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get
            {
                // The set point runs from 0 to 310 °C. That is 10 °C above the rated 300 °C
                // ceiling but 90 °C below the rated 90 °C floor, so the margin is not symmetric.
                return new TemperatureRange(0, 310, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }
    }
}
