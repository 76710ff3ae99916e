using System;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Kind of instrument the UUT import of the user plug-in stores in UUT.SensorType: a testing
    /// instrument, a standard instrument or a sensor. TypeID is the code the plug-in message gives
    /// for it (0, 1 and 2).
    /// </summary>
    [Serializable]
    public struct SensorType
    {
        private byte _TypeID;

        private static readonly SensorType _Equipment = new SensorType(0);
        private static readonly SensorType _Instrument = new SensorType(1);
        private static readonly SensorType _Sensor = new SensorType(2);

        private SensorType(byte typeID)
        {
            _TypeID = typeID;
        }

        public byte TypeID
        {
            get { return _TypeID; }
        }

        /// <summary>
        /// Testing instrument (检测仪器)
        /// </summary>
        public static SensorType Equipment
        {
            get { return _Equipment; }
        }

        /// <summary>
        /// Standard instrument (标准仪器)
        /// </summary>
        public static SensorType Instrument
        {
            get { return _Instrument; }
        }

        /// <summary>
        /// Sensor (传感器)
        /// </summary>
        public static SensorType Sensor
        {
            get { return _Sensor; }
        }
    }
}
