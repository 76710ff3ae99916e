/*
 * Channel settings for resistance measurement, adding a wire count byte and a positive/negative
 * current flag (off by default) to the base channel fields. The constructor retags ClassName after
 * the base constructor has set its own name.
 */
namespace Selbera.Comm.Devices.DMM.Data
{
    public class DIFunctionResistanceChannelConfig : DIFunctionChannelConfig
    {
        #region Constructor
        public DIFunctionResistanceChannelConfig()
        {
            ClassName = "DIFunctionResistanceChannelConfig";
        }
        #endregion

        #region Properties
        private byte wire;

        private bool _isPosNegCurrent = false;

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

        public bool IsPosNegCurrent
        {
            get
            {
                return _isPosNegCurrent;
            }
            set
            {
                _isPosNegCurrent = value;
            }
        }
        #endregion
    }
}
