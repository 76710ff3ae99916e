/*
 * Records a high-order platinum resistance sensor with its 0-degree resistance, an applicable
 * temperature window and the name of its base sensor, tagged for protobuf.
 */
using System;
using ProtoBuf;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// 高阶铂电阻
    /// </summary>
    [ProtoContract]
    public class RTDSensor : TemperatureSensorInfo
    {
        private double _r0;

        /// <summary>
        /// 0°C时铂的电阻
        /// </summary>
        [ProtoMember(1)]
        public double R0 { get { return _r0; } set { _r0 = value; } }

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

        private string _baseSensorName;
        /// <summary>
        /// 底座铂电阻名称
        /// </summary>
        [ProtoMember(4)]
        public string BaseSensorName { get { return _baseSensorName; } set { _baseSensorName = value; } }

        public RTDSensor() : base() { }

        /// <summary>
        /// Callers do not choose units or measuring range here: the base always gets unit IDs 1281
        /// and 1001 and the range -200 to 850. emin and emax go to this class's own fields instead.
        /// </summary>
        public RTDSensor(Guid id, string name, DateTime calibrateDate, int indateDays, string sn, string note, double r0, string rtdBaseName, double emin, double emax)
            : base(id, name, SensorType.RTDSensor, 1281, 1001, -200, 850, calibrateDate, indateDays,sn,note)
        {
            R0 = r0;
            eMin = emin;
            eMax = emax;

            BaseSensorName = rtdBaseName;
        }
    }
}
