/*
 * Provides fixed catalogues of signal kinds: the ElectricSignalType class and the RTDSignalType
 * and TCSignalType structs. Each type builds its predefined values once in a static constructor,
 * keeps them in private static fields and exposes them through read-only static properties.
 * ElectricSignalType values are shared objects derived from AbstractSignalType, and because no
 * equality operator is declared for them, == compares references. The two structs define == and
 * Equals by ID alone, hand out copies, and offer group lists built fresh on every call. Their
 * Parse searches those lists by ID and returns the struct default when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Fixed set of electric signal kinds, each with an ID in steps of 10, a display name, a unit
    /// text and a parameter count. No constructor is declared, so the implicit parameterless one
    /// stays public and other code can create more instances. The nine predefined ones are the
    /// shared objects reached through the static properties. Because neither this class nor
    /// AbstractSignalType declares an equality operator, a newly built instance with the same ID as
    /// a predefined one is not == to it.
    /// </summary>
    [Serializable]
    public class ElectricSignalType : AbstractSignalType
    {
        #region Predefined ElectricSignalType

        /// <summary>
        /// Runs once, before the first access to any static member of the class, and is the only
        /// place the nine private fields are assigned. The assignments are independent of one
        /// another, so their order has no effect.
        /// </summary>
        static ElectricSignalType()
        {
            // ParameterCount 2 marks a kind that takes a pair of range values. Here SignalUnit
            // holds the same text as TypeName, which is not the case for every entry below.
            _mA = new ElectricSignalType()
            {
                ID = 10,
                TypeName = "mA",
                SignalUnit = "mA",
                ParameterCount = 2
            };

            _A = new ElectricSignalType()
            {
                ID = 20,
                TypeName = "A",
                SignalUnit = "A",
                ParameterCount = 2
            };

            // TypeName "Millvolts" and SignalUnit "mV" differ, so code that shows a unit must read
            // SignalUnit rather than TypeName.
            _Millvolts = new ElectricSignalType()
            {
                ID = 30,
                TypeName = "Millvolts",
                SignalUnit = "mV",
                ParameterCount = 2
            };

            _Volts = new ElectricSignalType()
            {
                ID = 40,
                TypeName = "Volts",
                SignalUnit = "V",
                ParameterCount = 2
            };

            // Shares SignalUnit "mA" with the plain mA kind, so the unit text alone cannot tell
            // the two apart; only ID 50 and TypeName "mA&24V" distinguish it.
            _mA24V = new ElectricSignalType()
            {
                ID = 50,
                TypeName = "mA&24V",
                SignalUnit = "mA",
                ParameterCount = 2
            };

            // HART, FF and ProfibusPA are the three kinds with ParameterCount 0, so no range
            // values go with them; the other six all use 2.
            _HART = new ElectricSignalType()
            {
                ID = 60,
                TypeName = "HART",
                SignalUnit = "",
                ParameterCount = 0
            };

            _Hz = new ElectricSignalType()
            {
                ID = 70,
                TypeName = "Hz",
                SignalUnit = "Hz",
                ParameterCount = 2
            };

            _FF = new ElectricSignalType()
            {
                ID = 80,
                TypeName = "FF",
                SignalUnit = "",
                ParameterCount = 0
            };

            _ProfibusPA = new ElectricSignalType()
            {
                ID = 90,
                TypeName = "ProfibusPA",
                SignalUnit = "",
                ParameterCount = 0
            };
        }

        /// <summary>
        /// Backing storage for the predefined kinds. No code here replaces these references after
        /// the static constructor. The objects themselves are still mutable through the public
        /// setters inherited from AbstractSignalType, and any change is seen by every caller
        /// holding the same shared instance.
        /// </summary>
        private static ElectricSignalType _A;
        private static ElectricSignalType _mA;

        private static ElectricSignalType _Millvolts;
        private static ElectricSignalType _Volts;
        private static ElectricSignalType _mA24V;

        private static ElectricSignalType _HART;
        private static ElectricSignalType _Hz;
        private static ElectricSignalType _FF;
        private static ElectricSignalType _ProfibusPA;

        /// <summary>
        /// Each property returns the same shared instance on every call, not a copy.
        /// </summary>
        public static ElectricSignalType A
        {
            get { return _A; }
        }
        public static ElectricSignalType mA
        {
            get { return _mA; }
        }
        public static ElectricSignalType Millvolts
        {
            get { return _Millvolts; }
        }
        public static ElectricSignalType Volts
        {
            get { return _Volts; }
        }
        public static ElectricSignalType mA24V
        {
            get { return _mA24V; }
        }
        public static ElectricSignalType HART
        {
            get { return _HART; }
        }
        public static ElectricSignalType Hz
        {
            get { return _Hz; }
        }
        public static ElectricSignalType FF
        {
            get { return _FF; }
        }
        public static ElectricSignalType ProfibusPA
        {
            get { return _ProfibusPA; }
        }

        #endregion
    }
    /// <summary>
    /// Value type for one RTDSignalType entry: an ID in steps of 10, a display name, a SubUUTType
    /// code and an ADT31XItemAppNumber. Because it is a struct, every read of a predefined
    /// property, every list element and every Parse result is a copy. Setting ID or TypeName on
    /// such a copy never alters the predefined entry. Equality covers the ID only; TypeName and the
    /// two numeric codes take no part in it.
    /// </summary>
    [Serializable]
    public struct RTDSignalType
    {
        #region Property

        /// <summary>
        /// Explicit backing field for ID. The ID is the only member read by ==, !=, IsEquals,
        /// Equals and Parse.
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string TypeName { get; set; }
        /// <summary>
        /// No member of this struct reads SubUUTType besides its own property; each predefined
        /// entry gets a fixed code in the static constructor.
        /// </summary>
        private long _SubUUTType;

        public long SubUUTType
        {
          get { return _SubUUTType; }
          set { _SubUUTType = value; }
        }
        /// <summary>
        /// As with SubUUTType, nothing in this struct reads ADT31XItemAppNumber other than its
        /// property.
        /// </summary>
        private long _ADT31XItemAppNumber;

        public long ADT31XItemAppNumber
        {
          get { return _ADT31XItemAppNumber; }
          set { _ADT31XItemAppNumber = value; }
        }

        #endregion
        #region retrieval for changeable resource method
        /// <summary>
        /// Copies TemperatureUnitCollection.Units.UnitsArrayKCF into a new List on each call, so a
        /// caller may add or remove items without changing the source array. It is static and uses
        /// no instance data.
        /// </summary>
        public static List<Unit> GetTemperatureList()
        {
            List<Unit> temperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            return temperatureUnitList;
        }
        #endregion
        #region Predefined RTDSingnalType

        /// <summary>
        /// Runs once before the first static member access and assigns all nineteen predefined
        /// entries. Each assignment stores a struct value, so every field holds its own copy of the
        /// initialised data.
        /// </summary>
        static RTDSignalType()
        {
            // IDs run 10, 20, … 190 in the order the entries are assigned here, and Parse maps an
            // ID back to its entry; for example, Parse(10) yields this Pt100(385) entry.
            _Pt100_385 =
                new RTDSignalType()
                    {
                        ID = 10, 
                        SubUUTType = 20020000, 
                        TypeName = "Pt100(385)", 
                        ADT31XItemAppNumber = 16777216
                    };

            _Pt100_3910 =
                new RTDSignalType()
                    {
                        ID = 20, 
                        SubUUTType = 20020020, 
                        TypeName = "Pt100(3910)", 
                        ADT31XItemAppNumber = 0
                    };

            _Pt100_3916 =
                new RTDSignalType()
                    {
                        ID = 30, 
                        SubUUTType = 20020030, 
                        TypeName = "Pt100(3916)",
                        ADT31XItemAppNumber = 16842752
                    };

            _Pt100_3926 =
                new RTDSignalType()
                    {
                        ID = 40, 
                        SubUUTType = 20020040, 
                        TypeName = "Pt100(3926)", 
                        ADT31XItemAppNumber = 16908288
                    };

            _Pt2000_385 =
                new RTDSignalType()
                    {
                        ID = 50, 
                        SubUUTType = 20021080, 
                        TypeName = "Pt2000(385)", 
                        ADT31XItemAppNumber = 0
                    };

            _Pt1000_385 =
                new RTDSignalType()
                    {
                        ID = 60, 
                        SubUUTType = 20021070, 
                        TypeName = "Pt1000(385)", 
                        ADT31XItemAppNumber = 17170432
                    };

            _Pt500_385 =
                new RTDSignalType()
                    {
                        ID = 70, 
                        SubUUTType = 20021060, 
                        TypeName = "Pt500(385)", 
                        ADT31XItemAppNumber = 17104896
                    };

            _Pt400_385 =
                new RTDSignalType()
                    {
                        ID = 80, 
                        SubUUTType = 20021050, 
                        TypeName = "Pt400(385)", 
                        ADT31XItemAppNumber = 0
                    };

            _Pt300_385 =
                new RTDSignalType()
                    {
                        ID = 90, 
                        SubUUTType = 20021040, 
                        TypeName = "Pt300(385)", 
                        ADT31XItemAppNumber = 0
                    };

            _Pt200_385 =
                new RTDSignalType()
                    {
                        ID = 100, 
                        SubUUTType = 20021030, 
                        TypeName = "Pt200(385)", 
                        ADT31XItemAppNumber = 17039360
                    };

            _Pt50_385 =
                new RTDSignalType()
                    {
                        ID = 110, 
                        SubUUTType = 20021020, 
                        TypeName = "Pt50(385)", 
                        ADT31XItemAppNumber = 0
                    };

            _Pt10_385 =
                new RTDSignalType()
                    {
                        ID = 120, 
                        SubUUTType = 20021010, 
                        TypeName = "Pt10(385)", 
                        ADT31XItemAppNumber = 16973824
                    };

            _Cu100_428 =
                new RTDSignalType()
                    {
                        ID = 130, 
                        SubUUTType = 20022020, 
                        TypeName = "Cu100(428)", 
                        ADT31XItemAppNumber = 17235968
                    };

            _Cu50_428 =
                new RTDSignalType()
                    {
                        ID = 140, 
                        SubUUTType = 20022010, 
                        TypeName = "Cu50(428)", 
                        ADT31XItemAppNumber = 17301504
                    };

            _Cu10_427 =
                new RTDSignalType()
                    {
                        ID = 150, 
                        SubUUTType = 20022030, 
                        TypeName = "Cu10(427)", 
                        ADT31XItemAppNumber = 17367040
                    };

            // Ni1000 takes ID 160 here, so Parse(160) returns it even though it appears last in
            // GetRTDSignals.
            _Ni1000 =
                new RTDSignalType()
                    {
                        ID = 160, 
                        SubUUTType = 20020040, 
                        TypeName = "Ni1000",
                        ADT31XItemAppNumber = 17563648
                    };

            _Ni120_672 =
                new RTDSignalType()
                    {
                        ID = 170, 
                        SubUUTType = 20023030, 
                        TypeName = "Ni120(672)", 
                        ADT31XItemAppNumber = 0
                    };

            _Ni100_618 =
                new RTDSignalType()
                    {
                        ID = 180, 
                        SubUUTType = 20023020, 
                        TypeName = "Ni100(618)", 
                        ADT31XItemAppNumber = 17432576
                    };

            _Ni100_617 =
                new RTDSignalType()
                    {
                        ID = 190, 
                        SubUUTType = 20023010, 
                        TypeName = "Ni100(617)", 
                        ADT31XItemAppNumber = 0
                    };
        }

        /// <summary>
        /// Backing fields for the predefined entries, set only by the static constructor. Since the
        /// properties return copies, callers cannot change these stored values through them.
        /// </summary>
        private static RTDSignalType _Pt100_385;
        private static RTDSignalType _Pt100_3910;
        private static RTDSignalType _Pt100_3916;
        private static RTDSignalType _Pt100_3926;

        private static RTDSignalType _Pt2000_385;

        private static RTDSignalType _Pt1000_385;

        private static RTDSignalType _Pt500_385;

        private static RTDSignalType _Pt400_385;

        private static RTDSignalType _Pt300_385;

        private static RTDSignalType _Pt200_385;

        private static RTDSignalType _Pt50_385;

        private static RTDSignalType _Pt10_385;

        private static RTDSignalType _Cu100_428;

        private static RTDSignalType _Cu50_428;

        private static RTDSignalType _Cu10_427;

        private static RTDSignalType _Ni120_672;

        private static RTDSignalType _Ni100_618;

        private static RTDSignalType _Ni100_617;

        private static RTDSignalType _Ni1000;


        /// <summary>
        /// Each getter returns a copy of its stored entry. Assigning to a member of a local copy,
        /// such as setting TypeName on a variable filled from Pt100_385, leaves the predefined
        /// entry as it was.
        /// </summary>
        public static RTDSignalType Pt100_385
        {
            get { return _Pt100_385; }
        }
        public static RTDSignalType Pt100_3910
        {
            get { return _Pt100_3910; }
        }
        public static RTDSignalType Pt100_3916
        {
            get { return _Pt100_3916; }
        }
        public static RTDSignalType Pt100_3926
        {
            get { return _Pt100_3926; }
        }
        public static RTDSignalType Pt2000_385
        {
            get { return _Pt2000_385; }
        }
        public static RTDSignalType Pt1000_385
        {
            get { return _Pt1000_385; }
        }
        public static RTDSignalType Pt500_385
        {
            get { return _Pt500_385; }
        }
        public static RTDSignalType Pt400_385
        {
            get { return _Pt400_385; }
        }
        public static RTDSignalType Pt300_385
        {
            get { return _Pt300_385; }
        }
        public static RTDSignalType Pt200_385
        {
            get { return _Pt200_385; }
        }
        public static RTDSignalType Pt50_385
        {
            get { return _Pt50_385; }
        }
        public static RTDSignalType Pt10_385
        {
            get { return _Pt10_385; }
        }
        public static RTDSignalType Cu100_428
        {
            get { return _Cu100_428; }
        }
        public static RTDSignalType Cu50_428
        {
            get { return _Cu50_428; }
        }
        public static RTDSignalType Cu10_427
        {
            get { return _Cu10_427; }
        }
        public static RTDSignalType Ni120_672
        {
            get { return _Ni120_672; }
        }
        public static RTDSignalType Ni100_618
        {
            get { return _Ni100_618; }
        }
        public static RTDSignalType Ni100_617
        {
            get { return _Ni100_617; }
        }
        public static RTDSignalType Ni1000 {get { return _Ni1000; }}

        #endregion

        #region Groups

        /// <summary>
        /// Builds a new 19-element list on every call. The four Pt100 variants come first, then the
        /// other Pt entries by rising number (Pt10 up to Pt2000), then the Cu and Ni entries, so
        /// the order differs from ID order. Parse searches this list, so an entry left out here
        /// could not be parsed.
        /// </summary>
        public static List<RTDSignalType> GetRTDSignals()
        {
            return new List<RTDSignalType>()
                   {
                       Pt100_385,
                       Pt100_3910,
                       Pt100_3916,
                       Pt100_3926,
                       Pt10_385,
                       Pt50_385,
                       Pt200_385,
                       Pt300_385,
                       Pt400_385,
                       Pt500_385,
                       Pt1000_385,
                       Pt2000_385,
                       Cu50_428,
                       Cu100_428,
                       Cu10_427,
                       Ni100_617,
                       Ni100_618,
                       Ni120_672,
                       Ni1000
                   };
        }


        /// <summary>
        /// A twelve-entry subset of GetRTDSignals, again built fresh on each call. It leaves out
        /// Pt100(3910), Pt2000, Pt400, Pt300, Pt200, Pt50 and Ni100(617). Parse does not consult
        /// this list, so it has no effect on which IDs can be parsed.
        /// </summary>
        public static List<RTDSignalType> GetRTDIndicatorSignals()
        {
            return new List<RTDSignalType>()
                   {
                       Pt100_385,
                       Pt100_3916,
                       Pt100_3926,
                       Pt1000_385,
                       Pt500_385,
                       Pt10_385,
                       Cu100_428,
                       Cu50_428,
                       Cu10_427,
                       Ni120_672,
                       Ni100_618,
                       Ni1000
                   };
        }
        #endregion

        /// <summary>
        /// Returns TypeName, for example "Pt100(385)". For a default value, such as an unmatched
        /// Parse result, TypeName is null, and so is the result.
        /// </summary>
        public override string ToString()
        {
            return TypeName;
        }

        /// <summary>
        /// Compares IDs only, so two entries with the same ID but a different TypeName or different
        /// codes count as equal. Struct operands can never be null, so no null check is needed.
        /// </summary>
        public static bool operator ==(RTDSignalType s1, RTDSignalType s2)
        {
            return s1.ID == s2.ID;
        }

        /// <summary>
        /// Exact negation of ==, again on the ID alone.
        /// </summary>
        public static bool operator !=(RTDSignalType s1, RTDSignalType s2)
        {
            return !(s1.ID == s2.ID);
        }

        /// <summary>
        /// The int argument is widened to long before the comparison, so IsEquals(60) is true for
        /// Pt1000(385).
        /// </summary>
        public bool IsEquals(int value)
        {
            return value == ID;
        }

        /// <summary>
        /// Linear search of a fresh GetRTDSignals list for the first entry with the given ID. When
        /// nothing matches, FirstOrDefault returns default(RTDSignalType), with ID 0, a null
        /// TypeName and zero codes. For example, Parse(5) gives that default value, while
        /// Parse(160) gives Ni1000.
        /// </summary>
        public static RTDSignalType Parse(long id)
        {
            return GetRTDSignals().FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// Unboxes obj to RTDSignalType and defers to ==. A null obj, or a boxed value of another
        /// type, makes the unboxing throw; the catch turns that into false, so Equals does not
        /// throw.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                RTDSignalType temp = (RTDSignalType)obj;
                return this == temp;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    /// <summary>
    /// Struct for one TCSignalType entry, built the same way as RTDSignalType. Each entry has a
    /// letter TypeName, an ID, a UUTTypeID code and an ADT31XItemAppNumber. Equality and lookup use
    /// the ID only, and every read yields a copy.
    /// </summary>
    [Serializable]
    public struct TCSignalType
    {
        #region Property

        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string TypeName { get; set; }
        /// <summary>
        /// UUTTypeID is read by nothing in this struct except its own property.
        /// </summary>
        private long _UUTTypeID;

        public long UUTTypeID
        {
          get { return _UUTTypeID; }
          set { _UUTTypeID = value; }
        }

        /// <summary>
        /// Auto-property, unlike ID and UUTTypeID, which use explicit backing fields; no other
        /// member of this struct reads it.
        /// </summary>
        public long ADT31XItemAppNumber { get; set; }
        #endregion
        #region retrieval for changeable resource method
        /// <summary>
        /// Makes the same copy of UnitsArrayKCF as RTDSignalType.GetTemperatureList, as a fresh
        /// list on each call.
        /// </summary>
        public static List<Unit> GetTemperatureList()
        {
            List<Unit> temperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            return temperatureUnitList;
        }
        #endregion
        #region Predefined TCSignalType

        /// <summary>
        /// Runs once before the first static access and assigns all fifteen entries, which the
        /// fields below then hold as their own copies.
        /// </summary>
        static TCSignalType()
        {
            _S =
                new TCSignalType()
                    {
                        ID = 10,
                        TypeName = "S",
                        UUTTypeID = 20000001,
                        ADT31XItemAppNumber = 33554432
                    };

            _R =
                new TCSignalType()
                    {
                        ID = 20,
                        TypeName = "R",
                        UUTTypeID = 20000002,
                        ADT31XItemAppNumber = 33619968
                    };

            _B =
                new TCSignalType()
                    {
                        ID = 30,
                        TypeName = "B",
                        UUTTypeID = 20000003,
                        ADT31XItemAppNumber = 33685504
                    };

            _K =
                new TCSignalType()
                    {
                        ID = 40,
                        TypeName = "K",
                        UUTTypeID = 20010001,
                        ADT31XItemAppNumber = 33751040
                    };

            _N =
                new TCSignalType()
                    {
                        ID = 50,
                        TypeName = "N",
                        UUTTypeID = 20010002,
                        ADT31XItemAppNumber = 33816576
                    };

            _E =
                new TCSignalType()
                    {
                        ID = 60,
                        TypeName = "E",
                        UUTTypeID = 20010003,
                        ADT31XItemAppNumber = 33882112
                    };

            _J =
                new TCSignalType()
                    {
                        ID = 70,
                        TypeName = "J",
                        UUTTypeID = 20010004,
                        ADT31XItemAppNumber = 33947648
                    };

            _T =
                new TCSignalType()
                    {
                        ID = 80,
                        TypeName = "T",
                        UUTTypeID = 20010005,
                        ADT31XItemAppNumber = 34013184
                    };

            // A is defined and reachable through its property but is not in GetTCSignals, so Parse
            // never returns it. LR below is handled the same way.
            _A =
                new TCSignalType()
                    {
                        ID = 90,
                        TypeName = "A",
                        UUTTypeID = 20011001,
                        ADT31XItemAppNumber = 0
                    };

            _C =
                new TCSignalType()
                    {
                        ID = 90,
                        TypeName = "C",
                        UUTTypeID = 20011002,
                        ADT31XItemAppNumber = 34078720
                    };

            _D =
                new TCSignalType()
                    {
                        ID = 100,
                        TypeName = "D",
                        UUTTypeID = 20011003,
                        ADT31XItemAppNumber = 34144256
                    };

            _G =
                new TCSignalType()
                    {
                        ID = 110,
                        TypeName = "G",
                        UUTTypeID = 20011004,
                        ADT31XItemAppNumber = 34209792
                    };

            _L =
                new TCSignalType()
                    {
                        ID = 120,
                        TypeName = "L",
                        UUTTypeID = 20011005,
                        ADT31XItemAppNumber = 34275328
                    };

            _LR =
                new TCSignalType()
                    {
                        ID = 130,
                        TypeName = "LR",
                        UUTTypeID = 20011006,
                        ADT31XItemAppNumber = 0
                    };

            _U =
                new TCSignalType()
                    {
                        ID = 140,
                        TypeName = "U",
                        UUTTypeID = 20011007,
                        ADT31XItemAppNumber = 34340864
                    };
        }

        /// <summary>
        /// Backing fields, assigned only in the static constructor.
        /// </summary>
        private static TCSignalType _S;
        private static TCSignalType _R;
        private static TCSignalType _B;

        private static TCSignalType _K;
        private static TCSignalType _N;
        private static TCSignalType _E;
        private static TCSignalType _J;
        private static TCSignalType _T;

        private static TCSignalType _A;
        private static TCSignalType _C;
        private static TCSignalType _D;
        private static TCSignalType _G;
        private static TCSignalType _L;
        private static TCSignalType _LR;
        private static TCSignalType _U;


        /// <summary>
        /// Every getter returns a copy of the stored entry, so changing a member of the returned
        /// value leaves the predefined entry untouched.
        /// </summary>
        public static TCSignalType S
        {
            get { return _S; }
        }
        public static TCSignalType R
        {
            get { return _R; }
        }
        public static TCSignalType B
        {
            get { return _B; }
        }
        public static TCSignalType K
        {
            get { return _K; }
        }
        public static TCSignalType N
        {
            get { return _N; }
        }
        public static TCSignalType E
        {
            get { return _E; }
        }
        public static TCSignalType J
        {
            get { return _J; }
        }
        public static TCSignalType T
        {
            get { return _T; }
        }
        public static TCSignalType A
        {
            get { return _A; }
        }
        public static TCSignalType C
        {
            get { return _C; }
        }
        public static TCSignalType D
        {
            get { return _D; }
        }
        public static TCSignalType G
        {
            get { return _G; }
        }
        public static TCSignalType L
        {
            get { return _L; }
        }
        public static TCSignalType LR
        {
            get { return _LR; }
        }
        public static TCSignalType U
        {
            get { return _U; }
        }

        #endregion

        #region Groups

        /// <summary>
        /// Builds a fresh 13-entry list on each call, in the same order as the static constructor
        /// but without A and LR. Parse searches this list.
        /// </summary>
        public static List<TCSignalType> GetTCSignals()
        {
            return new List<TCSignalType>()
                   {
                       S,
                       R,
                       B,
                       K,
                       N,
                       E,
                       J,
                       T,
                       C,
                       D,
                       G,
                       L,
                       U
                   };
        }

        #endregion

        /// <summary>
        /// Returns the letter TypeName, for example "K"; for a default value the result is null.
        /// </summary>
        public override string ToString()
        {
            return TypeName;
        }

        /// <summary>
        /// Compares IDs only, as RTDSignalType does.
        /// </summary>
        public static bool operator ==(TCSignalType s1, TCSignalType s2)
        {
            return s1.ID == s2.ID;
        }

        public static bool operator !=(TCSignalType s1, TCSignalType s2)
        {
            return !(s1.ID == s2.ID);
        }

        /// <summary>
        /// Widens the int and compares it with ID; for example, IsEquals(40) is true for K.
        /// </summary>
        public bool IsEquals(int value)
        {
            return value == ID;
        }

        /// <summary>
        /// Returns the first entry in GetTCSignals with the given ID. For example, Parse(70) gives
        /// J, while an ID with no match, such as 15, gives default(TCSignalType) with ID 0 and a
        /// null TypeName.
        /// </summary>
        public static TCSignalType Parse(long id)
        {
            return GetTCSignals().FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// If obj is null or a boxed value of another type, the unboxing fails; the catch reports
        /// that as false. Otherwise the result is that of ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                TCSignalType temp = (TCSignalType)obj;
                return this == temp;
            }
            catch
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
