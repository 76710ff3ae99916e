/*
 * Thermocouple channel settings, adding a fixed cold-junction value and an open-detect flag to the
 * sensor fields inherited from the temperature base.
 */
namespace Selbera.Comm.Devices.DMM.Data
{
    public class DIFunctionTCChannelConfig : DIFunctionTemperatureChannelConfig
    {
        #region Constructor
        public DIFunctionTCChannelConfig()
        {
            ClassName = "DIFunctionTCChannelConfig";
        }
        #endregion

        #region Properties

        /// <summary>
        /// Has no setter and returns 1 whatever CJCFixedValue holds.
        /// </summary>
        public byte CjcType
        {
            get
            {
                return 1;
            }
        }

        private float cjcValue;
        public float CJCFixedValue
        {
            get
            {
                return cjcValue;
            }
            set
            {
                cjcValue = value;
            }
        }

        private bool isOpenDetect;
        public bool IsOpenDetect
        {
            get
            {
                return (isOpenDetect);
            }
            set
            {
                isOpenDetect = value;
            }
        }
        #endregion
    }
}
