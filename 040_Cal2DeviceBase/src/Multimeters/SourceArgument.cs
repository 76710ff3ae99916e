/*
 * Describes the output kinds a source can be set to, and the result of a temperature source
 * output. SourceType works like a closed enumeration: its static constructor builds one shared
 * instance per kind, each with an ID, a display name and unit strings. Lookups search a list that
 * is built afresh on each call. Equals compares references, while IsEquals compares IDs or names.
 * SourceArgument has no members and serves as the type of SourceType.Parameter.
 */
using Cal2.MetrologyBase;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Cal2.Device.Base.Multimeters
{
    public class SourceArgument
    {
    }


    /// <summary>
    /// The constructor is private, so the only kinds are those built in the static constructor and
    /// reached through the static properties. Because these instances are shared, setting Parameter
    /// on one of them changes it for every holder.
    /// </summary>
    [Serializable]
    public class SourceType
    {
        /// <summary>
        /// Built with no unit, so its Units array is empty and ParseByUnit can never return it.
        /// </summary>
        readonly static SourceType _Unknown;

        private static SourceType _Ampere;
        private static SourceType _MilliAmpere;
        private static SourceType _MicroAmpere;

        static SourceType _Frequency;
        static SourceType _Pluse;

        static SourceType _Resistance;
        static SourceType _Resistance_4Wire;

        static SourceType _Voltage24;
        static SourceType _Voltage;
        private static SourceType _MillVolt;


        private static SourceType _ACAmpere;
        private static SourceType _ACMilliAmpere;
        private static SourceType _ACMicroAmpere;
        private static SourceType _ACVoltage;
        private static SourceType _ACMillVolt;

        public static SourceType Unknown { get { return _Unknown; } }

        public static SourceType Ampere { get { return _Ampere; } }
        public static SourceType MilliAmpere { get { return _MilliAmpere; } }
        public static SourceType MicroAmpere { get { return _MicroAmpere; } }

        public static SourceType Frequency { get { return _Frequency; } }
        public static SourceType Pluse { get { return _Pluse; } }

        public static SourceType Resistance { get { return _Resistance; } }
        public static SourceType Resistance_4Wire { get { return _Resistance_4Wire; } }

        public static SourceType Voltage24 { get { return _Voltage24; } }
        public static SourceType Voltage { get { return _Voltage; } }
        public static SourceType MillVolt { get { return _MillVolt; } }

        public static SourceType ACAmpere { get { return _ACAmpere; } }
        public static SourceType ACMilliAmpere { get { return _ACMilliAmpere; } }
        public static SourceType ACMicroAmpere { get { return _ACMicroAmpere; } }
        public static SourceType ACVoltage { get { return _ACVoltage; } }
        public static SourceType ACMillVolt { get { return _ACMillVolt; } }

        /// <summary>
        /// Runs once, before SourceType is first used, and assigns every static field. Each AC kind
        /// gets its own ID next to its counterpart, for example Voltage 2060 and ACVoltage 2061.
        /// </summary>
        static SourceType()
        {
            _Unknown = new SourceType(0, "Unknown");

            _Ampere = new SourceType(2000, "SourceAmper", "A");
            _ACAmpere = new SourceType(2001, "SourceAmpere_AC", "A");

            _MilliAmpere = new SourceType(2010, "SourceMilliAmpere", "mA");
            _ACMilliAmpere = new SourceType(2011, "SourceMilliAmpere_AC", "mA");

            _MicroAmpere = new SourceType(2012, "SourceMicroAmpere", "µA");
            _ACMicroAmpere = new SourceType(2013, "SourceMicroAmpere_AC", "µA");

            _Frequency = new SourceType(2020, "SourceFrequency", "Hz");

            _Pluse = new SourceType(2030, "SourcePluse", "Pluse");

            _Resistance = new SourceType(2040, "SourceResistance", "OHM");
            _Resistance_4Wire = new SourceType(2041, "SourceResistance_4Wire", "OHM");

            _Voltage24 = new SourceType(2050, "Source24V", "24V");
            _Voltage = new SourceType(2060, "SourceVoltage", "V");
            _ACVoltage = new SourceType(2061, "SourceVoltage_AC", "V");

            _MillVolt = new SourceType(2070, "SourceMillvolt", "mV");
            _ACMillVolt = new SourceType(2071, "SourceMillvolt_AC", "mV");

        }


        /// <summary>
        /// params collects the trailing unit names into an array; with none, as for Unknown, the
        /// array is empty rather than null.
        /// </summary>
        private SourceType(int id, string name, params string[] units)
        {
            ID = id;
            TypeName = name;
            Units = units;
        }

        /// <summary>
        /// Order matters, because Parse and ParseByUnit take the first match. Non-AC kinds come
        /// before their AC twins, so the shared unit V resolves to Voltage and not to ACVoltage.
        /// </summary>
        public static List<SourceType> GetAllTypes()
        {
            return new List<SourceType>
            {
                Unknown
                ,Ampere
                ,ACAmpere
                ,MilliAmpere
                ,ACMilliAmpere
                ,MicroAmpere
                ,ACMicroAmpere

                ,Frequency

                , MillVolt
                , ACMillVolt
                ,Pluse
                ,Resistance
                ,Resistance_4Wire

                ,Voltage24
                ,Voltage
                , ACVoltage
            };
        }

        /// <summary>
        /// Matches by ID, so ACVoltage (2061) gives true and Voltage (2060) gives false; type must
        /// not be null, because its ID is read.
        /// </summary>
        public static bool IsACType(SourceType type)
        {
            var acList = new List<SourceType> { ACAmpere, ACMilliAmpere, ACMicroAmpere, ACVoltage, ACMillVolt };
            return acList.Any(t => t.IsEquals(type));
        }


        #region Properties

        /// <summary>
        /// 输出设置ID,具体定义见
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// 输出设置名称，用于显示
        /// </summary>
        public string TypeName { get; private set; }
        /// <summary>
        /// 输出设置参数，由每个类型自主定义
        /// </summary>
        public SourceArgument Parameter { get; set; }

        /// <summary>
        /// The array is set only by the constructor, but its elements can still be edited, and any
        /// edit is seen by every holder of that shared kind.
        /// </summary>
        public string[] Units { get; private set; }

        #endregion

        public override string ToString()
        {
            return TypeName;
        }

        /// <summary>
        /// SourceType does not overload ==, so this is a reference check: two values are equal only
        /// when they are the same instance. A null or non-SourceType argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SourceType)
            {
                var temp = (SourceType)obj;

                return (temp == this);
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive name check, so sourcevoltage_ac matches SourceVoltage_AC; a null value
        /// throws when it is upper-cased.
        /// </summary>
        public bool IsEquals(string value)
        {
            var v = value.ToUpper();

            return v == TypeName.ToUpper();
        }

        public bool IsEquals(int value)
        {
            return value == ID;
        }

        /// <summary>
        /// Compares IDs rather than references, so it also accepts a separate object that carries
        /// the same ID; type must not be null.
        /// </summary>
        public bool IsEquals(SourceType type)
        {
            return IsEquals(type.ID);
        }

        /// <summary>
        /// Uses the object's default hash, which stays consistent with the reference comparison in
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        /// <summary>
        /// Returns the first kind in GetAllTypes order whose ID equals id, or null: Parse(2061)
        /// gives ACVoltage and Parse(5) gives null.
        /// </summary>
        public static SourceType Parse(int id)
        {
            var types = GetAllTypes();

            var t = types.Where(c => c.ID == id);

            if (t == null)
                return null;

            var ta = t.ToArray();

            if (ta.Length == 0)
                return null;

            return ta[0];
        }

        /// <summary>
        /// Returns the first kind whose Units contain unit exactly, using case-sensitive
        /// comparison, or null. For example, mA gives MilliAmpere, OHM gives Resistance rather than
        /// Resistance_4Wire, and ohm or a null unit gives null.
        /// </summary>
        public static SourceType ParseByUnit(string unit)
        {
            var types = GetAllTypes();

            var t = types.Where(c => c.Units != null && c.Units.Contains(unit));

            if (t == null)
                return null;

            var ta = t.ToArray();

            if (ta.Length == 0)
                return null;

            return ta[0];
        }
    }

    public class TemperatureSourceOutputInfo
    {
        /// <summary>
        /// Returns the same static instance on every call, so a change made through it is seen by
        /// every later user of Empty.
        /// </summary>
        public static TemperatureSourceOutputInfo Empty { get { return _empty; } }


        #region Properties

        /// <summary>
        /// 转换前的温度值
        /// </summary>
        public MetrologyBase.Temperatures.Temperature Temperature
        {
            get { return _Temperature; }
            set { _Temperature = value; }
        }

        /// <summary>
        /// 转换后的电量值
        /// </summary>
        public PhysicalQuantity Electric
        {
            get { return _Electric; }
            set { _Electric = value; }
        }

        /// <summary>
        /// 此源配套的标准机的CJCMode值
        /// </summary>
        public string CJCMode
        {
            get { return _CJCMode; }
            set { _CJCMode = value; }
        }

        public double CJCTemperatureValue
        {
            get { return _CJCTemperatureValue; }
            set { _CJCTemperatureValue = value; }
        }

        public TemperatureSourceItem SourceItem
        {
            get { return _Item; }
            set { _Item = value; }
        }

        public string SourceItemSubType
        {
            get { return _SourceItemSubType; }
            set { _SourceItemSubType = value; }
        }

        #endregion

        public TemperatureSourceOutputInfo()
        {

        }
        #region Private Members

        private MetrologyBase.Temperatures.Temperature _Temperature;
        private PhysicalQuantity _Electric;
        private TemperatureSourceItem _Item = TemperatureSourceItem.Unknown;
        private string _CJCMode;
        private double _CJCTemperatureValue;

        private string _SourceItemSubType;

        /// <summary>
        /// Filled from the Empty values of Temperature and PhysicalQuantity; CJCMode,
        /// SourceItemSubType and the other fields keep their defaults.
        /// </summary>
        static TemperatureSourceOutputInfo _empty = new TemperatureSourceOutputInfo() { Temperature = MetrologyBase.Temperatures.Temperature.Empty, Electric = PhysicalQuantity.Empty };

        #endregion
    }
}
