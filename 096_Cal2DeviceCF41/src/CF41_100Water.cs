/*
 * Supplies the per-model settings that a CF41Base device reads through its overrides: a device ID,
 * a bath temperature field, a fixed-range flag, and two temperature ranges in degrees Celsius.
 */
namespace Cal2.Device.CF41
{
    using Cal2.Device.Base.Attributes;
    using Cal2.MetrologyBase.Temperatures;

    [ConfigurableDeviceAttribute("6530")]
    public class CF41_100Water : CF41Base
    {
        protected override string CurrentDeviceID { get { return "CF41-100"; } }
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
                return new TemperatureRange(-30, 100, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }
        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get
            {
                // The set-point range spans -40 to 110 °C, which reaches 10 °C past the rated -30
                // to 100 °C range at each end.
                return new TemperatureRange(-40, 110, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }
    }
}
