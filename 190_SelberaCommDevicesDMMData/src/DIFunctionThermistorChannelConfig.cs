/*
 * Thermistor channel settings: the temperature base fields plus a wire count byte. The constructor
 * retags ClassName so that it names this type instead of the base.
 */
namespace Selbera.Comm.Devices.DMM.Data
{
    public class DIFunctionThermistorChannelConfig : DIFunctionTemperatureChannelConfig
    {
        #region Constructor

        public DIFunctionThermistorChannelConfig()
        {

            ClassName = "DIFunctionThermistorChannelConfig";
        }
        #endregion

        #region Properties

        private byte wire;

        public byte Wire
        {
            get
            {
                return wire;
            }
            set
            {
                wire = value;
            }
        }
        #endregion
    }
}
