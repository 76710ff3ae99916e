/*
 * Describes a platinum resistance sensor by its resistance at 0 degrees, its applicable
 * temperature window and three coefficients A, B and C, on top of the shared base record. The two
 * full constructors store the same values and differ only in whether the base IsReadOnly flag
 * comes from a caller argument or is left false. The protobuf member numbers here are separate
 * from those of the base class, which lists this type as an included subtype.
 */
using System;
using ProtoBuf;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// CVD类型
    /// </summary>
    [ProtoContract]
    public class RTDCVDSensor : TemperatureSensorInfo
    {
        private double _r0;

        /// <summary>
        /// 0°C时铂的电阻
        /// </summary>
        [ProtoMember(1)]
        public double R0 { get { return _r0; } set { _r0 = value; } }

        /// <summary>
        /// eMin and eMax are stored apart from the base TMin and TMax; no code here keeps the two
        /// ranges consistent with each other.
        /// </summary>
        private double _eMin;
        /// <summary>
        /// 传感器接入设备的最小温度
        /// </summary>
        [ProtoMember(2)]
        public double eMin { get { return _eMin; } set { _eMin = value; } }

        private double _eMax;
        /// <summary>
        /// 传感器接入设备的最大温度
        /// </summary>
        [ProtoMember(3)]
        public double eMax { get { return _eMax; } set { _eMax = value; } }

        private double _A;
        /// <summary>
        /// A
        /// </summary>
        [ProtoMember(4)]
        public double A { get { return _A; } set { _A = value; } }

        private double _B;

        /// <summary>
        /// B
        /// </summary>
        [ProtoMember(5)]
        public double B { get { return _B; } set { _B = value; } }

        private double _C;

        /// <summary>
        /// C
        /// </summary>
        [ProtoMember(6)]
        public double C { get { return _C; } set { _C = value; } }

        /// <summary>
        /// Neither constructor sets the CRC, so it stays 0 until it is assigned after construction
        /// or restored by deserialization.
        /// </summary>
        private ulong crcValue;

        /// <summary>
        /// CRC
        /// </summary>
        [ProtoMember(7)]
        public ulong CRCValue
        {
            get { return crcValue; }
            set { crcValue = value; }
        }

        /// <summary>
        /// Needed by the serializer, which creates an empty object and then fills its properties.
        /// </summary>
        public RTDCVDSensor() : base() { }

        /// <summary>
        /// 标准铂电阻构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name">传感器型号</param>
        /// <param name="electricalUnitId">电阻单位ID</param>
        /// <param name="temperatureUnitId">温度单位ID</param>
        /// <param name="tmin">测量下限</param>
        /// <param name="tmax">测量上限</param>
        /// <param name="calibrateDate">校准日期</param>
        /// <param name="indateDays">有效期限(单位:天)</param>
        /// <param name="r0">0摄氏度时的电阻</param>
        /// <param name="emin">标准适用温度范围(下限)</param>
        /// <param name="emax">标准适用温度范围(上限)</param>
        /// <param name="a">A</param>
        /// <param name="b">B</param>
        /// <param name="c">C</param>
        public RTDCVDSensor(Guid id, string name, int electricalUnitId, int temperatureUnitId, double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note,
            double r0, double emin, double emax,
            double a, double b, double c)
            : base(id, name, SensorType.RTDCVDSensor, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note)
        {
            // The base constructor has already stored the shared fields before these assignments
            // run.
            R0 = r0;
            eMin = emin;
            eMax = emax;

            A = a;
            B = b;
            C = c;
        }
        /// <summary>
        /// Same as the constructor above, but it forwards isReadOnly to the base so a sensor can be
        /// created already marked read-only.
        /// </summary>
        public RTDCVDSensor(Guid id, string name, int electricalUnitId, int temperatureUnitId, double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note,
            double r0, double emin, double emax,
            double a, double b, double c,bool isReadOnly)
            : base(id, name, SensorType.RTDCVDSensor, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note,isReadOnly)
        {
            R0 = r0;
            eMin = emin;
            eMax = emax;

            A = a;
            B = b;
            C = c;
        }
    }
}
