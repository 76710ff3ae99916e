/*
 * Base record for reference temperature sensors: identity, type, unit IDs, measuring range,
 * calibration date, validity period, serial number and note, all tagged for protobuf. The
 * ProtoInclude tags let a base-typed stream carry an RTDCVDSensor, SPRTSensor or RTDSensor and
 * come back as that subtype. SerializeTemperatureSensorInfo turns a sensor into bytes plus a
 * Base64 copy and a CRC16. DeserializeTemperatureSensorInfo rebuilds it from bytes given the class
 * name. NextCalDate is derived and not serialized.
 */
using System;
using System.Linq;
using ProtoBuf;
using Selbera.Comm.Commander;
using System.IO;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// 抽象的标准传感器类未实例化命令构造
    /// </summary>
    [ProtoContract]
    [ProtoInclude(205, typeof(RTDCVDSensor))]
    [ProtoInclude(206, typeof(SPRTSensor))]
    [ProtoInclude(208, typeof(RTDSensor))]
    public class TemperatureSensorInfo
    {
        private Guid _Id;

        private String _name = String.Empty;

        /// <summary>
        /// 唯一ID
        /// </summary>
        [ProtoMember(1)]
        public Guid Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// 型号
        /// </summary>
        [ProtoMember(2)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Type starts as Unkown and is marked IsRequired, so it is written even when it holds that
        /// default value.
        /// </summary>
        private SensorType _SensorType = SensorType.Unkown;

        /// <summary>
        /// 传感器类型
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public SensorType Type
        {
            get { return _SensorType; }
            set { _SensorType = value; }
        }

        private int _ElectricalUnitId;

        /// <summary>
        /// 电阻单位ID
        /// </summary>
        [ProtoMember(4)]
        public int ElectricalUnitId
        {
            get { return _ElectricalUnitId; }
            set { _ElectricalUnitId = value; }
        }

        private int _TemperatureUnitId = 1001;

        /// <summary>
        /// 温度单位ID
        /// </summary>
        [ProtoMember(5)]
        public int TemperatureUnitId
        {
            get { return _TemperatureUnitId; }
            set { _TemperatureUnitId = value; }
        }

        private double _TMin;

        /// <summary>
        /// 测量下限
        /// </summary>
        [ProtoMember(6)]
        public double TMin
        {
            get { return _TMin; }
            set { _TMin = value; }
        }

        private double _TMax;

        /// <summary>
        /// 测量上限
        /// </summary>
        [ProtoMember(7)]
        public double TMax
        {
            get { return _TMax; }
            set { _TMax = value; }
        }

        private DateTime _CalibrateDate;

        /// <summary>
        /// 校准日期
        /// </summary>
        [ProtoMember(10)]
        public DateTime CalibrateDate
        {
            get { return _CalibrateDate; }
            set { _CalibrateDate = value; }
        }

        private int _indateDays;

        /// <summary>
        /// 有效期限(单位:天)
        /// </summary>
        [ProtoMember(11)]
        public int IndateDays
        {
            get { return _indateDays; }
            set { _indateDays = value; }
        }

        private DateTime _nextCalDate;

        /// <summary>
        /// 下次校准日期
        /// </summary>
        public DateTime NextCalDate
        {
            // Recomputed on every read as CalibrateDate plus IndateDays days, for example 365 days
            // after the calibration date. A value given to the internal setter is replaced at the
            // next read, and a negative IndateDays moves the date backwards.
            get
            {
                _nextCalDate = _CalibrateDate.AddDays(IndateDays);
                return _nextCalDate;
            }
            internal set { _nextCalDate = value; }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [ProtoMember(20)]
        public string SN
        {
            get { return _sn; }
            set { _sn = value; }
        }

        private string _sn = string.Empty;

        /// <summary>
        /// 备注
        /// <para>针对某些特殊传感器的补充信息</para>
        /// </summary>
        [ProtoMember(21)]
        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        private string _note = string.Empty;

        private bool _isReadOnly = false;
        /// <summary>
        /// 是否为只读传感器(即:不能写入)
        /// <para>默认为false</para>
        /// </summary>
        [ProtoMember(30)]
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }

        /// <summary>
        /// Parameterless and internal; subclasses call it from their own parameterless constructors
        /// used for deserialization.
        /// </summary>
        internal TemperatureSensorInfo()
        {

        }

        /// <summary>
        /// Subclasses pass their own SensorType value here; the base never picks a type itself.
        /// </summary>
        internal TemperatureSensorInfo(Guid id, string name, SensorType type, int electricalUnitId,
            int temperatureUnitId, double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note)
            : this(id, name, type, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note, false)
        {

        }

        internal TemperatureSensorInfo(Guid id, string name, SensorType type, int electricalUnitId,
            int temperatureUnitId, double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note, bool isReadOnly)
        {
            Id = id;
            Name = name;
            Type = type;
            ElectricalUnitId = electricalUnitId;
            TemperatureUnitId = temperatureUnitId;
            TMin = tmin;
            TMax = tmax;
            CalibrateDate = calibrateDate;
            IndateDays = indateDays;
            SN = sn;
            Note = note;

            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// 反解析
        /// </summary>
        /// <param name="className">类名称</param>
        /// <param name="data">数据片段</param>
        /// <returns>结果集</returns>
        public static TemperatureSensorInfo DeserializeTemperatureSensorInfo(string className, byte[] data)
        {
            TemperatureSensorInfo Info = null;
            Stream stream = new MemoryStream(data);
            // The class name is joined to this namespace and looked up without an assembly name,
            // for example "SPRTSensor". A name that does not resolve skips deserialization and
            // yields null.
            System.Type type = System.Type.GetType("Selbera.Comm.Devices.TCB_P." + className, false, false);
            if (type != null)
            {
                try
                {
                    // Deserializing as the named type lets protobuf-net build that subclass. Any
                    // failure is swallowed and leaves Info null, and a result that is not a
                    // TemperatureSensorInfo also gives null.
                    Info = ProtoBuf.Serializer.Deserialize(type, stream) as TemperatureSensorInfo;
                }
                catch (Exception)
                {
                }
            }
            // The stream is closed whether or not deserialization succeeded. A null data array
            // would already have thrown at the MemoryStream constructor.
            stream.Close();
            stream.Dispose();

            return Info;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="sensorInfo">传感器对象</param>
        /// <param name="dataStr">序列化后的Base64字符串</param>
        /// <param name="crc">校验码</param>
        /// <returns>结果集</returns>
        public static byte[] SerializeTemperatureSensorInfo(TemperatureSensorInfo sensorInfo, out string dataStr, out UInt16 crc)
        {
            MemoryStream stream = new MemoryStream();
            // Serializing through the base type writes the ProtoInclude subtype data, so a
            // subclass instance keeps its own fields.
            ProtoBuf.Serializer.Serialize(stream, sensorInfo);
            // Rewinding to 0 is needed before copying the written bytes out; without it Read would
            // start at the end and return nothing.
            stream.Position = 0;
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            dataStr = Convert.ToBase64String(data);
            CRCEntity crcHelper = new CRCEntity(CRCCoding.CRC16);
            // The CRC16 is computed over the same bytes that are Base64-encoded and returned, and
            // is narrowed to ushort.
            crc = (ushort)crcHelper.Sum(data);

            stream.Close();
            stream.Dispose();
            return data;
        }
    }
}
