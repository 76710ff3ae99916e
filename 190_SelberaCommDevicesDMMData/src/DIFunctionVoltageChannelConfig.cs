/*
 * Voltage channel settings that add a high-impedance input flag, off by default, to the base
 * fields. The constructor tags ClassName with this type's name.
 */
namespace Selbera.Comm.Devices.DMM.Data
{
    public class DIFunctionVoltageChannelConfig : DIFunctionChannelConfig
    {

        private bool highImpedance;

        public bool HighImpedance
        {
            get
            {
                return highImpedance;
            }
            set
            {
                highImpedance = value;
            }
        }

        public DIFunctionVoltageChannelConfig()
        {
            ClassName = "DIFunctionVoltageChannelConfig";
        }
    }
}
