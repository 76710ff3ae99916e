/*
 * Defines a bath type on BELTETIABathBase. It loads serial port settings saved under its own type
 * name, reports that name as its device type, and supplies a rated field range of 60–305 °C and a
 * set-point range of 0–315 °C; everything else is inherited from the base.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Core;

namespace Cal2.Device.BELTETIA
{
    [ConfigurableDevice("6530")]
    public class BELTETIA4 : BELTETIABathBase, ITemperatureController, ITemperatureField,ISolutionDevice
    {
        public BELTETIA4()
        {
            this._SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("BELTETIA4");
        }

        #region IDevice 成员
        public override string CurrentDeviceType
        {
            get { return "BELTETIA4"; }
        }
        #endregion


        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get {
                return new TemperatureRange(60, 305, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
           
        }

        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get
            {
                // The set-point range starts 60 °C below the rated range and ends 10 °C above it
                // (0 against 60, 315 against 305).
                return new TemperatureRange(0, 315, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }

    }
}
