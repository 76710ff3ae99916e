/*
 * Defines a bath type on BELTETIABathBase. It loads serial port settings saved under its own type
 * name, reports that name as its device type, and supplies a rated field range of −10–105 °C and a
 * set-point range of −20–115 °C; everything else is inherited from the base.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;

namespace Cal2.Device.BELTETIA
{
    /// <summary>
    /// This shares configuration code 6530 with BELTETIA4.
    /// </summary>
    [ConfigurableDevice("6530")]
    public class BELTETIA5 : BELTETIABathBase, ITemperatureController, ITemperatureField, ISolutionDevice
    {
        public BELTETIA5()
        {
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("BELTETIA5");
        }

        #region IDevice 成员
        public override string CurrentDeviceType
        {
            get { return "BELTETIA5"; }
        }
        #endregion

        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get
            {
                return new TemperatureRange(-10, 105, Selbera.Domain.Thermology.TemperatureUnit.C);
            }

        }
        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get
            {
                // The set-point range extends 10 °C past the rated range at both ends: −20 against
                // −10 and 115 against 105.
                return new TemperatureRange(-20, 115, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }

    }
}
