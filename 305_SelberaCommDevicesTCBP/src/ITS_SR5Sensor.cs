/*
 * Extends the base sensor record with a triple-point resistance and two coefficients, tagged for
 * protobuf serialization. The full constructor fixes the base type to ITS_SR5Sensor and passes
 * every other argument through.
 */
using System;
using ProtoBuf;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// ITS_SR5传感器
    /// </summary>
    [ProtoContract]
    public class ITS_SR5Sensor : TemperatureSensorInfo
    {
        private double _Rtp;

        /// <summary>
        /// 水三相点电阻
        /// </summary>
        [ProtoMember(1)]
        public double Rtp
        {
            get { return _Rtp; }
            set { _Rtp = value; }
        }

        /// <summary>
        /// A值
        /// </summary>
        [ProtoMember(2)]
        public double a5 { get { return _a5; } set { _a5 = value; } }

        /// <summary>
        /// B值
        /// </summary>
        [ProtoMember(3)]
        public double b5 { get { return _b5; } set { _b5 = value; } }

        /// <summary>
        /// Member numbers 2 and 3 on a5 and b5 count within this class's own protobuf field space,
        /// apart from the base class numbers.
        /// </summary>
        double _a5 = 0.0;
        double _b5 = 0.0;

        /// <summary>
        /// Parameterless constructor for the serializer; Rtp, a5 and b5 stay 0 until set.
        /// </summary>
        public ITS_SR5Sensor() : base() { }

        public ITS_SR5Sensor(Guid id, string name, int electricalUnitId, int temperatureUnitId, double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note, double rtp,
            double a,double b)
            : base(id, name, SensorType.ITS_SR5Sensor, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays,sn,note)
        {
            Rtp = rtp;
            a5 = a;
            b5 = b;
        }
    }
}
