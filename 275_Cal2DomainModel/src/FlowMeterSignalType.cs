/*
 * Supplies fixed catalogs of units and electrical signal types for flow and pressure instruments,
 * and maps an id or a unit text back to an entry. FlowMeterSignalType takes pressure units from
 * Cal2.MetrologyBase.Unit, picks flow output units from the Selbera.Domain unit collection by
 * their Value, and hands electrical signal choices on to ElectricSignalUnit. ElectricSignalUnit
 * builds one shared instance per signal type in its static constructor and returns new lists of
 * subsets of those instances for each use. Two ElectricSignalUnit values count as equal when their
 * UnitID matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Stateless helpers that build unit lists for flow meters; every method is static and builds
    /// its result on each call.
    /// </summary>
    [Serializable( )]
    public class FlowMeterSignalType
    {
        /// <summary>
        /// 取得流量仪表压力输入参数
        /// </summary>
        /// <returns></returns>
        public static List<Cal2.MetrologyBase.Unit> GetFlowPressureSignalList()
        {
            return Cal2.MetrologyBase.Unit.GetPressureUnits();
        }
        /// <summary>
        /// 取得流量仪表差压压力输入参数
        /// </summary>
        /// <returns></returns>
        public static List<Cal2.MetrologyBase.Unit> GetFlowDeltaPressureInputSignalList()
        {
            // The differential-pressure input list is the same list as the pressure input list,
            // built by the same call.
            List<Cal2.MetrologyBase.Unit> list = GetFlowPressureSignalList();
            return list;
        }
        /// <summary>
        /// 取得流量仪表瞬时流量输出参数
        /// </summary>
        /// <returns></returns>
        public static List<Selbera.Domain.Unit> GetFlowInstantaneousOutputSignalList()
        {
            // The result keeps the order of the Find calls below, not the order of the source
            // collection; callers that show this list see units in this order.
            List<Selbera.Domain.Unit> list = new List<Selbera.Domain.Unit>();
            // Copies the shared UnitsArray into a list so that List.Find can be used; the source
            // array is left as it is.
            List<Selbera.Domain.Unit> new1 = Selbera.Domain.UnitCollection.Units.UnitsArray.ToList<Selbera.Domain.Unit>();

            // Find returns the default value of Selbera.Domain.Unit when no entry has the given
            // Value, and that value is still added, so the list always has nine entries.
            list.Add(new1.Find(t => t.Value == 1352));
            list.Add(new1.Find(t => t.Value == 1349));
            list.Add(new1.Find(t => t.Value == 1357));
            list.Add(new1.Find(t => t.Value == 1362));
            list.Add(new1.Find(t => t.Value == 1367));
            list.Add(new1.Find(t => t.Value == 1371));
            list.Add(new1.Find(t => t.Value == 1324));
            list.Add(new1.Find(t => t.Value == 1328));
            list.Add(new1.Find(t => t.Value == 1332));

            return list;
        }

        /// <summary>
        /// Turns a unit text into the numeric Value of one of the nine flow output units, for
        /// example "m3/h" or any of its Names. The match ignores case on both Display and every
        /// entry of Names. unitstr must not be null and must name one of those nine units, because
        /// the code reads .Value straight from the first match.
        /// </summary>
        public static long FlowUnitConvert(string unitstr)
        {
            // The candidate list is rebuilt on every call, so the cost is one copy of UnitsArray
            // plus nine linear searches, then one more scan.
            long id = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList().Where(t => t.Display.ToLower() == unitstr.ToLower()
                || t.Names.Any(o=>o.ToLower()==unitstr.ToLower())).FirstOrDefault().Value;
            return id;
        }
        /// <summary>
        /// 获得流量电信号类型
        /// </summary>
        /// <returns>List<ElectricSignalUnit></returns>
        public static List<ElectricSignalUnit> GetFlowElectricSignalList()
        {
           // Flow meters get the differential-pressure set, which is mA, Volts and HART.
           return ElectricSignalUnit.GetDeltaPressureFlowmetersSignalType();
        }
    }

    /// <summary>
    /// An electrical signal type with its ids. All instances come from the static constructor and
    /// are shared process-wide, so a change made through a public setter is seen by every caller.
    /// Equality is by UnitID only.
    /// </summary>
    [Serializable( )]
    public class ElectricSignalUnit
    {
        /// <summary>
        /// Backing fields for the shared instances. They are filled once by the static constructor
        /// before any property can be read, so the getters below never return an unset field.
        /// </summary>
        private static ElectricSignalUnit _μA;
        private static ElectricSignalUnit _mA;
        private static ElectricSignalUnit _A;
        private static ElectricSignalUnit _HART;
        private static ElectricSignalUnit _mA24V;
        private static ElectricSignalUnit _Millvolts;
        private static ElectricSignalUnit _Volts;
        private static ElectricSignalUnit _μV;

        private static ElectricSignalUnit _Ohm;
        private static ElectricSignalUnit _kOhm;
        private static ElectricSignalUnit _MOhm;
        private static ElectricSignalUnit _Hz;
        private static ElectricSignalUnit _Disable;
        private static ElectricSignalUnit _MHz;
        private static ElectricSignalUnit _kHz;
        private static ElectricSignalUnit _cpm;
        private static ElectricSignalUnit _cph;
        private static ElectricSignalUnit _perhz;
        private static ElectricSignalUnit _perkhz;
        private static ElectricSignalUnit _permhz;
        /// <summary>
        /// 命令ID
        /// </summary>
        public int ADT31XItemAppNumber { get; set; }
        //流量用
        public int ADT31XItemAppNumber_Flow { get; set; }
        //示值环节用
        public int ADT31XItemAppNumber_Loop { get; set; }
        /// <summary>
        /// 单位ID
        /// </summary>
        public int UnitID { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Builds every instance once. Units without ADT31X numbers in their initializer keep the
        /// int default of 0 for all three of them. mA and mA24V share Name "mA" and differ only in
        /// UnitID and DisplayName. Disable uses UnitID -999 so it cannot collide with the positive
        /// ids.
        /// </summary>
        static ElectricSignalUnit( )
        {

            _mA = new ElectricSignalUnit( ) { UnitID = 10, Name = "mA", DisplayName = "mA", ADT31XItemAppNumber = 0x40000, ADT31XItemAppNumber_Flow = 0x50000, ADT31XItemAppNumber_Loop = 0x50000 };
            _Millvolts = new ElectricSignalUnit( ) { UnitID = 20, Name = "mV", DisplayName = "mV", ADT31XItemAppNumber = 0x50000, ADT31XItemAppNumber_Flow = 0, ADT31XItemAppNumber_Loop = 0x30000 };
            _Volts = new ElectricSignalUnit( ) { UnitID = 30, Name = "V", DisplayName = "V", ADT31XItemAppNumber = 0x60000, ADT31XItemAppNumber_Flow = 0x20000, ADT31XItemAppNumber_Loop = 0x20000 };
            _Ohm = new ElectricSignalUnit( ) { UnitID = 35, Name = "Ohm", DisplayName = "Ω" };
            _Hz = new ElectricSignalUnit( ) { UnitID = 40, Name = "Hz", DisplayName = "Hz", ADT31XItemAppNumber = 0x20000, ADT31XItemAppNumber_Flow = 0x10000, ADT31XItemAppNumber_Loop = 0x10000 };
            _mA24V = new ElectricSignalUnit( ) { UnitID = 50, Name = "mA", DisplayName = "mA&24V", ADT31XItemAppNumber = 0x40000, ADT31XItemAppNumber_Flow = 0x40000, ADT31XItemAppNumber_Loop = 0x40000 };
            _HART = new ElectricSignalUnit( ) { UnitID = 60, Name = "HART", DisplayName = "HART", ADT31XItemAppNumber = 0x4630000, ADT31XItemAppNumber_Flow = 0, ADT31XItemAppNumber_Loop = 0 };

            _Disable = new ElectricSignalUnit( ) { UnitID = -999, Name = "Disable", DisplayName = "Disable" };

            _kHz = new ElectricSignalUnit( ) { UnitID = 70, Name = "kHz", DisplayName = "kHz" };
            _MHz = new ElectricSignalUnit( ) { UnitID = 80, Name = "MHz", DisplayName = "MHz" };
            _cpm = new ElectricSignalUnit( )  { UnitID = 90, Name = "cpm", DisplayName = "cpm" };
            _cph = new ElectricSignalUnit( ) { UnitID = 100, Name = "cph", DisplayName = "cph" };
            _perhz = new ElectricSignalUnit( ) { UnitID = 110, Name = "1/Hz(s)", DisplayName = "1/Hz(s)" };
            _perkhz = new ElectricSignalUnit( ) { UnitID = 120, Name = "1/kHz(ms)", DisplayName = "1/kHz(ms)" };
            _permhz = new ElectricSignalUnit( ) { UnitID = 130, Name = "1/MHz(us)", DisplayName = "1/MHz(us)" };
            _A = new ElectricSignalUnit( ) { UnitID = 11, Name = "A", DisplayName = "A" };
            _μA = new ElectricSignalUnit( ) { UnitID = 12, Name = "μA", DisplayName = "μA" };
            _μV = new ElectricSignalUnit( ) { UnitID = 31, Name = "μV", DisplayName = "μV" };
            _kOhm = new ElectricSignalUnit( ) { UnitID = 36, Name = "kOhm", DisplayName = "kΩ" };
            _MOhm = new ElectricSignalUnit( ) { UnitID = 37, Name = "MOhm", DisplayName = "MΩ" };
        }

        #region 实现单例

        /// <summary>
        /// Read-only access to the shared instances. Each getter returns the same object every
        /// time, so callers can rely on reference identity as well as on the UnitID equality.
        /// </summary>
        public static ElectricSignalUnit μA
        {
            get { return _μA; }
        }
        public static ElectricSignalUnit mA
        {
            get { return _mA; }
        }

        public static ElectricSignalUnit A
        {
            get { return _A; }
        }


        public static ElectricSignalUnit HART
        {
            get { return _HART; }
        }


        public static ElectricSignalUnit mA24V
        {
            get { return _mA24V; }
        }


        public static ElectricSignalUnit Millvolts
        {
            get { return _Millvolts; }
        }


        public static ElectricSignalUnit Volts
        {
            get { return _Volts; }
        }

        public static ElectricSignalUnit μV
        {
            get { return _μV; }
        }



        public static ElectricSignalUnit Ohm
        {
            get { return _Ohm; }
        }

        public static ElectricSignalUnit kOhm
        {
            get { return _kOhm; }
        }

        public static ElectricSignalUnit MOhm
        {
            get { return _MOhm; }
        }

        public static ElectricSignalUnit Hz
        {
            get { return _Hz; }
        }


        public static ElectricSignalUnit Disable
        {
            get { return _Disable; }
        }


        public static ElectricSignalUnit MHz
        {
            get { return _MHz; }
        }


        public static ElectricSignalUnit kHz
        {
            get { return _kHz; }
        }


        public static ElectricSignalUnit Cpm
        {
            get { return _cpm; }
        }


        public static ElectricSignalUnit Cph
        {
            get { return _cph; }
        }


        public static ElectricSignalUnit PerHz
        {
            get { return _perhz; }
        }


        public static ElectricSignalUnit PerkHz
        {
            get { return _perkhz; }
        }


        public static ElectricSignalUnit PerMHz
        {
            get { return _permhz; }
        }
        #endregion

        #region 返获取电信号类型

        public static List<ElectricSignalUnit> GetUnits()
        {
            // Returns a new list on each call, so callers may add or remove items without
            // affecting other callers. The units in it are still shared.
            return new List<ElectricSignalUnit>( ) { mA, Volts, Millvolts };
        }

        public static List<ElectricSignalUnit> GetProUnits()
        {
            return new List<ElectricSignalUnit>( )  { mA, Volts, Millvolts };
        }

        public static List<ElectricSignalUnit> GetAllUnits()
        {
            // This is the search space for both Parse overloads and for UnitConvert. It holds 15
            // units; A, μA, μV, kOhm and MOhm are left out, so those five can't be found by id or
            // by text. mA comes before mA24V, which decides which one a name lookup of "mA"
            // returns.
            return new List<ElectricSignalUnit>( ) { mA, Millvolts, Volts, Hz, Ohm, mA24V, _HART, _Disable, kHz, MHz, Cpm, Cph, PerHz, PerkHz, PerMHz };
        }
//压力用
        public static List<ElectricSignalUnit> GetPressureSensorUnits()
        {
            return new List<ElectricSignalUnit>( ) { Millvolts,Volts, mA, Hz, Ohm };
        }
//流量用
        public static List<ElectricSignalUnit> GetFlowUnits()
        {
            return new List<ElectricSignalUnit>( ) {Volts,Hz, mA,Millvolts};
        }
        public static ElectricSignalUnit GetUnit(string unitstr)
        {
            // Case-insensitive Name lookup limited to mA, Volts and Millvolts. "MV" finds
            // Millvolts, while "Hz" returns null because Hz is not in GetUnits. unitstr must not
            // be null.
            return GetUnits().Where(t => t.Name.ToUpper() == unitstr.ToUpper()).FirstOrDefault();
        }
        #endregion
        #region 压力使用到的FLUKE组件
        //示值环节
        public static List<ElectricSignalUnit> GetLoopSignalTypeWithoutConvertor()
        {
            // Loop indicator choices without a converter add mA24V to the three converter types.
            return new List<ElectricSignalUnit>( ) { mA, Volts, Millvolts, mA24V };
        }
        //示值环节转换器
        public static List<ElectricSignalUnit> GetLoopConvertorSignalType()
        {
            return new List<ElectricSignalUnit>( ) { mA, Volts, Millvolts };
        }
        #endregion

        #region 流量使用到的FLUKE组件
        //差压流量计
        public static List<ElectricSignalUnit> GetDeltaPressureFlowmetersSignalType()
        {
            // Same set that FlowMeterSignalType.GetFlowElectricSignalList returns.
            return new List<ElectricSignalUnit>() { mA, Volts, HART };
        }
        //瞬时流量计
        public static List<ElectricSignalUnit> GetInstantaneousPressureFlowmetersSignalType()
        {
            // Instantaneous flow meters allow current, voltage, frequency, count-rate and period
            // signals.
            return new List<ElectricSignalUnit>( ) { mA, Hz, Volts, mA24V,kHz, MHz, Cpm, Cph, PerHz, PerkHz, PerMHz };
       }
        //葉輪气体流量表(Tachometers of gas flowmeters)
        public static List<ElectricSignalUnit> GetTachometersFlowmetersSignalType()
        {
            return new List<ElectricSignalUnit>( ) {mA, Volts, Hz,kHz, MHz, Cpm, Cph, PerHz, PerkHz, PerMHz };
        }
        #endregion


        #region 解析及判断

        public static ElectricSignalUnit Parse(long id)
        {
            // Linear search by UnitID over GetAllUnits. Returns null when nothing matches, for
            // example for id 11 (A), which is not in that list. The long id is compared with the
            // int UnitID after widening.
            return GetAllUnits().FirstOrDefault(t => t.UnitID == id);
        }

        public static ElectricSignalUnit Parse(string unitstr)
        {
            // Exact, case-sensitive match on Name. Because mA is listed before mA24V and both are
            // named "mA", Parse("mA") always yields the UnitID 10 instance.
            return GetAllUnits().FirstOrDefault(t => t.Name == unitstr);
        }

        /// <summary>
        /// Maps text to a UnitID and returns 999 when nothing matches. The match ignores case and
        /// accepts either Name or DisplayName. For example, "ohm" matches Name "Ohm" and "Ω"
        /// matches DisplayName "Ω", so both give 35. "mA&amp;24V" gives 50, while "mA" gives 10
        /// because mA comes first. unitstr must not be null.
        /// </summary>
        public static long UnitConvert(string unitstr)
        {
            long id =999;
         ElectricSignalUnit type=GetAllUnits().Where(t => t.Name.ToLower() == unitstr.ToLower() || t.DisplayName.ToLower() == unitstr.ToLower()).FirstOrDefault();
         if (type != null) id = type.UnitID;
         return id;
        }

        public static bool IsUnitOfHZ(ElectricSignalUnit unit)
        {
          // Contains goes through the overridden Equals, so any instance with a matching UnitID
          // counts, not only the shared one. Frequency, count-rate and period units return true.
          // mA, V, mV, Ohm, HART and Disable return false.
          return new List<ElectricSignalUnit>( ) { Hz, kHz, MHz, Cpm, Cph, PerHz, PerkHz,PerMHz }.Contains(unit);      
        }
        #endregion

        #region operator
        public static bool operator ==(ElectricSignalUnit e1, ElectricSignalUnit e2)
        {
            // The casts to object make these null checks compare references instead of calling
            // this operator again, which would recurse without end. Both null gives true and
            // exactly one null gives false.
            if ((object)e1 !=null && (object)e2 !=null) return e1.UnitID == e2.UnitID;
            else if ((object)e1 ==null && (object)e2 ==null) return true;
            else return false;
        }

        public static bool operator !=(ElectricSignalUnit e1, ElectricSignalUnit e2)
        {
            return !(e1 == e2);
        }
        #endregion
        /// <summary>
        /// Delegates to the == operator, so Equals agrees with it on UnitID. A null or any
        /// non-ElectricSignalUnit object gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ElectricSignalUnit)
            {
                ElectricSignalUnit b =(ElectricSignalUnit) obj;
                return b == this;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }
}
