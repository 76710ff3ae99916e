/*
 * Abstract layer between the generic channel settings and the thermocouple, RTD and thermistor
 * configs, adding sensor name, sensor serial and an Id string. It has no constructor of its own,
 * so ClassName is set only by the base and then by each concrete subclass.
 */
namespace Selbera.Comm.Devices.DMM.Data
{
    public abstract class DIFunctionTemperatureChannelConfig : DIFunctionChannelConfig
    {
        #region Properties
        private string sensorName;

        private string sensorSn;

        private string _id;

        public string SensorName
        {
            get
            {
                return sensorName;
            }
            set
            {
                sensorName = value;
            }
        }

        public string SensorSN
        {
            get
            {
                return sensorSn;
            }
            set
            {
                sensorSn = value;
            }
        }
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        #endregion
    }
}
