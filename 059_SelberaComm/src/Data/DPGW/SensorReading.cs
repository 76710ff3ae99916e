/*
 * Holds one sensor report as a plain value: a last-update time plus eleven text fields. Every
 * reading is kept as a string, so nothing here parses the values or checks units or ranges, and
 * callers convert them as needed.
 */
using System;

namespace Selbera.Comm.Data.DPGW
{
    /// <summary>
    /// As a struct it is copied on assignment, so setting a property on a copy taken from a list or
    /// array leaves the stored element unchanged.
    /// </summary>
    [Serializable]
    public struct SensorReading
    {
        /// <summary>
        /// A new or default instance holds DateTime.MinValue here rather than a real time.
        /// </summary>
        private DateTime _lastUpdateTime;

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime LastUpdateTime
        {
            get { return _lastUpdateTime; }
            set { _lastUpdateTime = value; }
        }

        /// <summary>
        /// Like every string field, this starts as null in default(SensorReading), because no
        /// constructor sets it.
        /// </summary>
        private string _uniqueCode;
        /// <summary>
        /// 终端唯一编码
        /// </summary>
        public string UniqueCode
        {
            get { return _uniqueCode; }
            set { _uniqueCode = value; }
        }

        private string _MAC;
        /// <summary>
        /// MAC 地址
        /// </summary>
        public string MAC
        {
            get { return _MAC; }
            set { _MAC = value; }
        }

        private string _address;

        /// <summary>
        /// 仪表通讯地址
        /// </summary>
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }
        private string _type;
        /// <summary>
        /// 仪表类型
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _SN;
        /// <summary>
        /// 表号
        /// </summary>
        public string SN
        {
            get { return _SN; }
            set { _SN = value; }
        }

        private string _range;
        /// <summary>
        /// 单位
        /// </summary>
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }

        private string _state;
        /// <summary>
        /// 状态
        /// </summary>
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Stored as raw text, so comparing two battery values as strings orders them by character,
        /// not by voltage: "9.5" sorts after "10.2".
        /// </summary>
        private string _battery;
        /// <summary>
        /// 电池电压
        /// </summary>
        public string Battery
        {
            get { return _battery; }
            set { _battery = value; }
        }

        private string _strength;
        /// <summary>
        /// 信号强度
        /// </summary>
        public string Strength
        {
            get { return _strength; }
            set { _strength = value; }
        }

        private string _temperature;

        /// <summary>
        /// 温度
        /// </summary>
        public string Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }
        /// <summary>
        /// Kept as text with no unit attached, so the value alone does not say which pressure unit
        /// it is in.
        /// </summary>
        private string _pressure;
        /// <summary>
        /// 压力
        /// </summary>
        public string Pressure
        {
            get { return _pressure; }
            set { _pressure = value; }
        }
    }
}
