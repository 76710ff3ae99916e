/*
 * Defines what a multimeter driver works with: measurement arguments, a closed set of measurement
 * types and a base class of overridable hooks. MeasurementType follows a typed-enum pattern.
 * Twelve fixed instances are built once in the static constructor and reached through static
 * properties. They are compared by numeric ID and looked up by ID or unit through a list that is
 * rebuilt on every call. MultimeterBase gives every switch hook a false result and every reading
 * hook an empty value, so a derived driver overrides only the functions its instrument has.
 */
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Cal2.Device.Base.Multimeters
{
    /// <summary>
    /// 测量参数
    /// </summary>
    public abstract class MeasurementArgument
    {
        /// <summary>
        /// The constructor is protected, so only derived argument classes such as
        /// RTDMeasurementArgument can be created.
        /// </summary>
        protected MeasurementArgument()
        { 
        }
    }

    /// <summary>
    /// Carries the RTD wire configuration and graduation for an RTD measurement; both are plain
    /// settable properties with no checks.
    /// </summary>
    public class RTDMeasurementArgument : MeasurementArgument
    {
        /// <summary>
        /// RTD线制
        /// </summary>
        public RTDWireType RTDType { get; set; }

        /// <summary>
        /// 分度号
        /// </summary>
        public Cal2.Wpf.ModuleBase.UUTType Graduation { get; set; }
    }

    /// <summary>
    /// 测量类型
    /// </summary>
    [Serializable]
    public class MeasurementType
    {
        #region fields

        /// <summary>
        /// Backing fields for the fixed instances, each assigned once in the static constructor.
        /// </summary>
        private static readonly MeasurementType _Unknown;
        private static MeasurementType _MilliAmpere;
        private static MeasurementType _Frequency;
        private static MeasurementType _Pluse;
        private static MeasurementType _Resistance;
        private static MeasurementType _RTD;
        private static MeasurementType _TC;
        private static MeasurementType _NTC;
        private static MeasurementType _Switch;
        private static MeasurementType _Voltage;
        private static MeasurementType _MillVolt;
        private static MeasurementType _HART;

        /// <summary>
        /// ID drives Equals and GetHashCode, TypeName drives ToString and IsEquals(string), and
        /// Units drives ParseByUnit.
        /// </summary>
        private int _ID;
        private string _TypeName;
        private string[] _Units;

        #endregion

        #region properties

        /// <summary>
        /// 未知类型
        /// </summary>
        public static MeasurementType Unknown
        {
            get { return _Unknown; }
        }

        /// <summary>
        /// 毫安信号
        /// </summary>
        public static MeasurementType MilliAmpere
        {
            get { return _MilliAmpere; }
        }

        /// <summary>
        /// 频率
        /// </summary>
        public static MeasurementType Frequency
        {
            get { return _Frequency; }
        }

        /// <summary>
        /// 脉冲
        /// </summary>
        public static MeasurementType Pluse
        {
            get { return _Pluse; }
        }

        /// <summary>
        /// 电阻
        /// </summary>
        public static MeasurementType Resistance
        {
            get { return _Resistance; }
        }

        /// <summary>
        /// RTD
        /// </summary>
        public static MeasurementType RTD
        {
            get { return _RTD; }
        }

        /// <summary>
        /// TC
        /// </summary>
        public static MeasurementType TC
        {
            get { return _TC; }
        }

        /// <summary>
        /// NTC
        /// </summary>
        public static MeasurementType NTC
        {
            get { return _NTC; }
        }   

        /// <summary>
        /// 开关信号
        /// </summary>
        public static MeasurementType Switch
        {
            get { return _Switch; }
        }

        /// <summary>
        /// 电压信号
        /// </summary>
        public static MeasurementType Voltage
        {
            get { return _Voltage; }
        }

        /// <summary>
        /// 毫伏信号
        /// </summary>
        public static MeasurementType MillVolt
        {
            get { return _MillVolt; }
        }

        /// <summary>
        /// HART
        /// </summary>
        public static MeasurementType HART
        {
            get { return _HART; }
        }

        /// <summary>
        /// 标识
        /// </summary>
        public int ID
        {
            get { return _ID; }
            // The setters are private, so an instance's ID, name and units are fixed after
            // construction, though the Units array itself is handed out as is.
            private set { _ID = value; }
        }

        /// <summary>
        /// 测量类型
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            private set { _TypeName = value; }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string[] Units
        {
            get { return _Units; }
            private set { _Units = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Runs before any static member is first read, so the static properties never return null.
        /// IDs step by 10 from 1010 to 1110, with Unknown at 0. Unknown gets an empty unit array,
        /// so ParseByUnit can never return it. Resistance is the only type with two units.
        /// </summary>
        static MeasurementType()
        {
            _Unknown = new MeasurementType(0, "Unknown", new string[0]);
            _MilliAmpere = new MeasurementType(1010, "MeasurementMilliAmpere", new []{ "mA" });
            _Frequency = new MeasurementType(1020, "MeasurementFrequency", new []{"Hz" });
            _Pluse = new MeasurementType(1030, "MeasurementPluse", new []{ "Pluse" });
            _Resistance = new MeasurementType(1040, "MeasurementResistance", new[] { "OHM", "KOHM" });
            _Switch = new MeasurementType(1050, "MeasurementSwitch", new[]{ "SW" });
            _Voltage = new MeasurementType(1060, "MeasurementVoltage", new []{ "V" });
            _MillVolt = new MeasurementType(1070, "MeasurementMillvolt", new []{ "mV" });
            _RTD = new MeasurementType(1080, "MeasurementRTD", new []{ "RTD" });
            _TC = new MeasurementType(1090, "MeasurementTC", new []{ "TC" });
            _NTC = new MeasurementType(1100, "MeasurementNTC", new []{ "NTC" });
            _HART = new MeasurementType(1110, "MeasurementHART", new[] { "HART" });
        }

        /// <summary>
        /// Private, so the twelve instances built above are the only ones made through a
        /// constructor.
        /// </summary>
        private MeasurementType(int id, string interfaceType, params string[] aliasName)
        {
            this.ID =  id;
            this.TypeName = interfaceType;
            this.Units = aliasName;
        }

        #endregion

        #region methods
        /// <summary>
        /// 查询支持的测量类型列表（全部）
        /// </summary>
        /// <returns></returns>
        public static List<MeasurementType> GetAllMeasurementTypes()
        {
            // Builds a new list on every call, so callers may change it freely. Its order decides
            // which type Parse and ParseByUnit return first.
            var types = new List<MeasurementType>()
            {
                Unknown, MilliAmpere, MillVolt, Resistance, TC, RTD, Switch, Voltage, Frequency, Pluse ,NTC, HART
            };
            return types;
        }

        /// <summary>
        /// 查询支持的测量类型列表（非Unknown类型的其他测量类型）
        /// </summary>
        /// <returns></returns>
        public static List<MeasurementType> GetAvailableMeasurementTypes()
        {
            // Same set and order as GetAllMeasurementTypes, without Unknown.
            var types = new List<MeasurementType>()
            {
                MilliAmpere, MillVolt, Resistance, TC, RTD, Switch ,Voltage, Frequency, Pluse, NTC, HART
            };
            return types;
        }

        /// <summary>
        /// 字符串形式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return TypeName;
        }

        /// <summary>
        /// 测量类型比较
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality goes by ID, not reference, so a copy made by deserializing this
            // [Serializable] type equals the static instance with the same ID. Null or any other
            // type gives false.
            MeasurementType mt = obj as MeasurementType;
            if (mt != null)
            {
                return mt.ID == this.ID;
            }
            return false;
        }

        /// <summary>
        /// 测量类型比较
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsEquals(string value)
        {
            // Matches against TypeName, not the units, ignoring case: "measurementrtd" matches RTD
            // but "RTD" does not. A null value throws.
            return value.ToUpper() == this.TypeName.ToUpper();
        }

        /// <summary>
        /// 测量类型比较
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsEquals(int value)
        {
            return value == this.ID;
        }

        public override int GetHashCode()
        {
            // Hashes the ID alone, in line with Equals, so instances with equal IDs land in the
            // same hash bucket.
            return ID.GetHashCode();
        }
        /// <summary>
        /// 根据标识解析测量类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static MeasurementType Parse(int id)
        {
            // Searches the full list in order. Parse(1040) returns Resistance, Parse(0) returns
            // Unknown, and an ID not in the table, such as 5, returns null.
            var query = GetAllMeasurementTypes().Where(x => x.ID == id);
            if (query == null) return null;
            var array = query.ToArray();
            return array.Length == 0 ? null : array[0];

        }

        /// <summary>
        /// 根据单位解析测量类型
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static MeasurementType ParseByUnit(string unit)
        {
            // Contains compares strings ordinally and case-sensitively: "KOHM" and "OHM" both
            // return Resistance, but "ohm" returns null.
            var query = GetAllMeasurementTypes().Where(x => x.Units!= null && x.Units.Contains(unit));
            if (query == null) return null;
            var array = query.ToArray();
            return array.Length == 0 ? null : array[0];
        }
        
        #endregion
    }


    /// <summary>
    /// 多用表抽象类
    /// </summary>
    public abstract class MultimeterBase
    {
        /// <summary>
        /// Only the resistance switch also receives the RTD wire type alongside the gear.
        /// </summary>
        protected virtual bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            return false;
        }
        protected virtual bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            return false;
        }
        protected virtual bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            return false;
        }
        protected virtual bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            return false;
        }
        protected virtual bool ChangeToMeasure_Frequency(MeasuringGearBase gear)
        {
            return false;
        }
        protected virtual bool ChangeToMeasure_Pluse(MeasuringGearBase gear)
        {
            return false;
        }
        protected virtual bool ChangeToMeasure_Hart(MeasuringGearBase gear)
        {
            return false;
        }
        protected virtual bool ChangeToMeasure_PA(MeasuringGearBase gear)
        {
            return false;
        }
        protected virtual bool ChangeToMeasure_FF(MeasuringGearBase gear)
        {
            return false;
        }

        /// <summary>
        /// Readings default to PhysicalQuantity.Empty, the value callers get from any function a
        /// derived driver does not override.
        /// </summary>
        protected virtual PhysicalQuantity GetMeasureValue_OHM()
        {
            return PhysicalQuantity.Empty;
        }
        protected virtual PhysicalQuantity GetMeasureValue_A()
        {
            return PhysicalQuantity.Empty;
        }
        protected virtual PhysicalQuantity GetMeasureValue_V()
        {
            return PhysicalQuantity.Empty;
        }
        protected virtual SwitchValue GetMeasureValue_Switch()
        {
            // The switch reading is a separate type and defaults to a newly constructed
            // SwitchValue rather than a shared empty instance.
            return new SwitchValue();
        }
        protected virtual PhysicalQuantity GetMeasureValue_Frequency()
        {
            return PhysicalQuantity.Empty;
        }
        protected virtual PhysicalQuantity GetMeasureValue_Pluse()
        {
            return PhysicalQuantity.Empty;
        }
    }
}
