/*
 * Stores the calibration constants of a standard platinum resistance thermometer: the triple-point
 * resistance, W(660.323), coefficients a to d, a4 and b4. It also keeps two byte codes for the
 * sensor type in the low and high ranges. The constructors take the range types as enums and store
 * them as bytes, so the protobuf contract holds plain numbers. The second constructor chains to
 * the first and only then sets IsReadOnly, replacing the false the base received.
 */
using System;
using ProtoBuf;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// SPRT
    /// </summary>
    [ProtoContract]
    public class SPRTSensor : TemperatureSensorInfo
    {
        private double _Rtp;

        /// <summary>
        /// Rtp
        /// </summary>
        [ProtoMember(1)]
        public double Rtp
        {
            get { return _Rtp; }
            set { _Rtp = value; }
        }

        /// <summary>
        /// Every coefficient field starts at 0, which is also what a parameterless construction
        /// followed by deserialization leaves for any member absent from the data.
        /// </summary>
        private double _W660_323 = 0.0;

        /// <summary>
        /// W(660.323)
        /// </summary>
        [ProtoMember(2)]
        public double W660_323
        {
            get { return _W660_323; }
            set { _W660_323 = value; }
        }

        private double _a = 0.0;

        /// <summary>
        /// a
        /// </summary>
        [ProtoMember(3)]
        public double a
        {
            get { return _a; }
            set { _a = value; }
        }

        private double _b = 0.0;

        /// <summary>
        /// b
        /// </summary>
        [ProtoMember(4)]
        public double b
        {
            get { return _b; }
            set { _b = value; }
        }

        private double _c = 0.0;

        /// <summary>
        /// c
        /// </summary>
        [ProtoMember(5)]
        public double c
        {
            get { return _c; }
            set { _c = value; }
        }

        private double _d = 0.0;
        /// <summary>
        /// d
        /// </summary>
        [ProtoMember(6)]
        public double d
        {
            get { return _d; }
            set { _d = value; }
        }

        private double _a4 = 0.0;
        /// <summary>
        /// a4
        /// </summary>
        [ProtoMember(7)]
        public double a4
        {
            get { return _a4; }
            set { _a4 = value; }
        }

        private double _b4 = 0.0;

        /// <summary>
        /// b4
        /// </summary>
        [ProtoMember(8)]
        public double b4
        {
            get { return _b4; }
            set { _b4 = value; }
        }

        /// <summary>
        /// No constructor sets the CRC, so it stays 0 until it is assigned.
        /// </summary>
        private ulong crcValue;

        /// <summary>
        /// CRC
        /// </summary>
        [ProtoMember(9)]
        public ulong CRCValue
        {
            get { return crcValue; }
            set { crcValue = value; }
        }

        /// <summary>
        /// 0~660窗口SPRT类型
        /// </summary>
        [ProtoMember(10)]
        public byte LRType { get { return _LRType; } set { _LRType = value; } }

        /// <summary>
        /// LRType and HRType are plain bytes, so a value set directly is not checked against the
        /// enum members.
        /// </summary>
        private byte _LRType;

        /// <summary>
        /// 630~1300窗口SPRT类型
        /// </summary>
        [ProtoMember(11)]
        public byte HRType
        {
            get { return _HRType; }
            set { _HRType = value; }
        }

        private byte _HRType;

        /// <summary>
        /// Used by the serializer; all fields keep their initial values until members are read.
        /// </summary>
        public SPRTSensor()
            : base()
        {
        }

        /// <summary>
        /// 英制铂电阻构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name">传感器型号</param>
        /// <param name="electricalUnitId">电阻单位ID</param>
        /// <param name="temperatureUnitId">温度单位ID</param>
        /// <param name="tmin">测量下限</param>
        /// <param name="tmax">测量上限</param>
        /// <param name="calibrateDate">校准日期</param>
        /// <param name="indateDays">有效期限(单位:天)</param>
        /// <param name="sn">S/N序列号</param>
        /// <param name="note">备注</param>
        /// <param name="rtp">水三相点电阻</param>
        /// <param name="w660_323">W(660.323)电阻</param>
        /// <param name="a">温度系数a</param>
        /// <param name="b">温度系数b</param>
        /// <param name="c">温度系数c</param>
        /// <param name="d">温度系数d</param>
        /// <param name="a4">b4温度段的温度系数a4</param>
        /// <param name="b4">b4温度段的温度系数b4</param>
        /// <param name="lrType">低温区SPRT类型</param>
        /// <param name="hrType">高温区SPRT类型</param>
        public SPRTSensor(Guid id, string name, int electricalUnitId,
            int temperatureUnitId,
            double tmin, double tmax,
            DateTime calibrateDate, int indateDays,
            string sn, string note, double rtp,
            double w660_323, double a, double b, double c, double d, double a4, double b4, SPRT_LR_Type lrType, SRPT_HR_Type hrType)
            : base(id, name, SensorType.SPRTSensor, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note)
        {
            // The base constructor has already stored type SPRTSensor and the shared fields before
            // these assignments.
            Rtp = rtp;
            W660_323 = w660_323;
            // this. is needed because the parameters a, b, c and d share their names with the
            // properties.
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
            this.a4 = a4;
            this.b4 = b4;

            // Convert.ToInt32 takes the enum's underlying number, and the cast keeps its low eight
            // bits. A member numbered 2 is stored as 2, while one numbered 256 would become 0.
            LRType = (byte)Convert.ToInt32(lrType);
            HRType = (byte)Convert.ToInt32(hrType);
        }

        /// <summary>
        /// Takes isReadonly before the range types, unlike the main constructor, so the argument
        /// order differs between the two overloads.
        /// </summary>
        public SPRTSensor(Guid id, string name, int electricalUnitId,
            int temperatureUnitId,
            double tmin, double tmax,
            DateTime calibrateDate, int indateDays,
            string sn, string note, double rtp,
            double w660_323, double a, double b, double c, double d, double a4, double b4,
            bool isReadonly, SPRT_LR_Type lrType, SRPT_HR_Type hrType)
            : this(id, name, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note, rtp, w660_323, a, b, c, d, a4, b4, lrType, hrType)
        {
            IsReadOnly = isReadonly;
        }

    }
}
