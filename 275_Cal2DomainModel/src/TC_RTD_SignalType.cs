/*
 * Defines a fixed set of resistance-thermometer and thermocouple sensor types as static values of
 * one struct, with a list of temperature units. Resistance-thermometer entries carry a SubUUTType
 * and thermocouple entries carry a UUTTypeID; the field an entry doesn't set stays 0. Two list
 * methods return the full catalog and a shorter indicator catalog. Parse searches the full catalog
 * by ID. Equality compares ID only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Value type, so every property below returns a copy of the stored static value. Setting ID or
    /// TypeName on that copy changes nothing in the catalog.
    /// </summary>
    [Serializable()]
    public struct TC_RTD_SignalType
    {
        private long _ID;
        /// <summary>
        /// Hides the backing field in the debugger; the TypeName property still shows the same
        /// value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string  _TypeName;
        private long _UUTTypeID;
        private long _SubUUTType;
        private long _ADT31XItemAppNumber;

        #region Static Fields
        /// <summary>
        /// Copies UnitsArrayKCF into a new list, so callers can change the list without touching
        /// the shared array.
        /// </summary>
        public static List<Selbera.Domain.Unit> GetTemperatureList()
        {
            List<Selbera.Domain.Unit> list = new List<Selbera.Domain.Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
            return list;
        }
        #region Static Fileds

        /// <summary>
        /// Static field initializers run in declaration order before first use of the type.
        /// Resistance-thermometer entries set SubUUTType and leave UUTTypeID at 0. An
        /// ADT31XItemAppNumber of 0 is written explicitly for some entries.
        /// </summary>
        static TC_RTD_SignalType _Pt100_385                            =  new TC_RTD_SignalType() { ID = 10,   SubUUTType = 20020000, TypeName = "Pt100(385)",   ADT31XItemAppNumber = 0x1000000 };
        static TC_RTD_SignalType _Pt100_3910                        =  new TC_RTD_SignalType() { ID = 20,   SubUUTType = 20020020, TypeName = "Pt100(3910)", ADT31XItemAppNumber = 0 };
        static TC_RTD_SignalType _Pt100_3916                         =  new TC_RTD_SignalType() { ID = 30,   SubUUTType = 20020030, TypeName = "Pt100(3916)", ADT31XItemAppNumber = 0x1010000 };
        static TC_RTD_SignalType _Pt100_3926                         =  new TC_RTD_SignalType() { ID = 40,   SubUUTType = 20020040, TypeName = "Pt100(3926)", ADT31XItemAppNumber = 0x1020000 };
        static TC_RTD_SignalType _Pt2000_385                         =  new TC_RTD_SignalType() { ID = 50,   SubUUTType = 20021080, TypeName = "Pt2000(385)", ADT31XItemAppNumber = 0 };
        static TC_RTD_SignalType _Pt1000_385                         =  new TC_RTD_SignalType() { ID = 60,   SubUUTType = 20021070, TypeName = "Pt1000(385)", ADT31XItemAppNumber = 0x1060000 };
        static TC_RTD_SignalType _Pt500_385                            =  new TC_RTD_SignalType() { ID = 70,   SubUUTType = 20021060, TypeName = "Pt500(385)", ADT31XItemAppNumber = 0x1050000 };
        static TC_RTD_SignalType _Pt400_385                            =  new TC_RTD_SignalType() { ID = 80,   SubUUTType = 20021050,  TypeName = "Pt400(385)", ADT31XItemAppNumber = 0 };
        static TC_RTD_SignalType _Pt300_385                            =  new TC_RTD_SignalType() { ID = 90,   SubUUTType = 20021040,  TypeName = "Pt300(385)", ADT31XItemAppNumber = 0 };
        static TC_RTD_SignalType _Pt200_385                            =  new TC_RTD_SignalType() { ID = 100,  SubUUTType = 20021030,  TypeName = "Pt200(385)", ADT31XItemAppNumber = 0x1040000 };
        static TC_RTD_SignalType _Pt50_385                            =  new TC_RTD_SignalType() { ID = 110,  SubUUTType = 20021020,  TypeName = "Pt50(385)", ADT31XItemAppNumber = 0 };
        static TC_RTD_SignalType _Pt10_385                            =  new TC_RTD_SignalType() { ID = 120,  SubUUTType = 20021010,  TypeName = "Pt10(385)", ADT31XItemAppNumber = 0x1030000 };
        static TC_RTD_SignalType _Cu100_428                         =  new TC_RTD_SignalType() { ID = 130,  SubUUTType = 20022020,  TypeName = "Cu100(428)", ADT31XItemAppNumber = 0x1070000 };
        static TC_RTD_SignalType _Cu50_428                            =  new TC_RTD_SignalType() { ID = 140,  SubUUTType = 20022010,  TypeName = "Cu50(428)", ADT31XItemAppNumber = 0x1080000 };
        static TC_RTD_SignalType _Cu10_427                            =  new TC_RTD_SignalType() { ID = 150,  SubUUTType = 20022030,  TypeName = "Cu10(427)", ADT31XItemAppNumber = 0x1090000 };
        static TC_RTD_SignalType _Ni1000                            =  new TC_RTD_SignalType() { ID = 160,  SubUUTType = 20020040,  TypeName = "Ni1000", ADT31XItemAppNumber = 0x10C0000 };
        static TC_RTD_SignalType _Ni120_672                            =  new TC_RTD_SignalType() { ID = 170,  SubUUTType = 20023030,  TypeName = "Ni120(672)", ADT31XItemAppNumber = 0 };
        static TC_RTD_SignalType _Ni100_618                            =  new TC_RTD_SignalType() { ID = 180,  SubUUTType = 20023020,  TypeName = "Ni100(618)", ADT31XItemAppNumber = 0x10A0000 };
        static TC_RTD_SignalType _Ni100_617                            =  new TC_RTD_SignalType() { ID = 190,  SubUUTType = 20023010,  TypeName = "Ni100(617)", ADT31XItemAppNumber = 0 };

        /// <summary>
        /// Thermocouple entries set UUTTypeID and leave SubUUTType at 0. IDs are not in declaration
        /// order: C uses 200, below S at 210.
        /// </summary>
        static TC_RTD_SignalType _S                                    =  new TC_RTD_SignalType() { ID = 210,  TypeName = "S", UUTTypeID = 20000001, ADT31XItemAppNumber = 0x2000000 };
        static TC_RTD_SignalType _R                                    =  new TC_RTD_SignalType() { ID = 220,  TypeName = "R", UUTTypeID = 20000002, ADT31XItemAppNumber = 0x2010000 };
        static TC_RTD_SignalType _B                                    =  new TC_RTD_SignalType() { ID = 230,  TypeName = "B", UUTTypeID = 20000003, ADT31XItemAppNumber = 0x2020000 };
        static TC_RTD_SignalType _K                                    =  new TC_RTD_SignalType() { ID = 240,  TypeName = "K", UUTTypeID = 20010001, ADT31XItemAppNumber = 0x2030000 };
        static TC_RTD_SignalType _N                                    =  new TC_RTD_SignalType() { ID = 250,  TypeName = "N", UUTTypeID = 20010002, ADT31XItemAppNumber = 0x2040000 };
        static TC_RTD_SignalType _E                                    =  new TC_RTD_SignalType() { ID = 260,  TypeName = "E", UUTTypeID = 20010003, ADT31XItemAppNumber = 0x2050000 };
        static TC_RTD_SignalType _J                                    =  new TC_RTD_SignalType() { ID = 270,  TypeName = "J", UUTTypeID = 20010004, ADT31XItemAppNumber = 0x2060000 };
        static TC_RTD_SignalType _T                                    =  new TC_RTD_SignalType() { ID = 280,  TypeName = "T", UUTTypeID = 20010005, ADT31XItemAppNumber = 0x2070000 };
        static TC_RTD_SignalType _A                                    =  new TC_RTD_SignalType() { ID = 290,  TypeName = "A", UUTTypeID = 20011001, ADT31XItemAppNumber = 0 };
        static TC_RTD_SignalType _C                                    =  new TC_RTD_SignalType() { ID = 200,  TypeName = "C", UUTTypeID = 20011002, ADT31XItemAppNumber = 0x2080000 };
        static TC_RTD_SignalType _D                                    =  new TC_RTD_SignalType() { ID = 300, TypeName = "D", UUTTypeID = 20011003, ADT31XItemAppNumber = 0x2090000 };
        static TC_RTD_SignalType _G                                    =  new TC_RTD_SignalType() { ID = 310, TypeName = "G", UUTTypeID = 20011004, ADT31XItemAppNumber = 0x20A0000 };
        static TC_RTD_SignalType _L                                    =  new TC_RTD_SignalType() { ID = 320, TypeName = "L", UUTTypeID = 20011005, ADT31XItemAppNumber = 0x20B0000 };
        static TC_RTD_SignalType _LR                                =  new TC_RTD_SignalType() { ID = 330, TypeName = "LR", UUTTypeID = 20011006, ADT31XItemAppNumber = 0 };
        static TC_RTD_SignalType _U                                    =  new TC_RTD_SignalType() { ID = 340, TypeName = "U", UUTTypeID = 20011007, ADT31XItemAppNumber = 0x20C0000 };



        #endregion

        public static TC_RTD_SignalType Pt100_385 { get { return _Pt100_385; } }
        public static TC_RTD_SignalType Pt100_3910 { get { return _Pt100_3910; } }
        public static TC_RTD_SignalType Pt100_3916 { get { return _Pt100_3916; } }
        public static TC_RTD_SignalType Pt100_3926 { get { return _Pt100_3926; } }
        public static TC_RTD_SignalType Pt2000_385 { get { return _Pt2000_385; } }
        public static TC_RTD_SignalType Pt1000_385 { get { return _Pt1000_385; } }
        public static TC_RTD_SignalType Pt500_385 { get { return _Pt500_385; } }
        public static TC_RTD_SignalType Pt400_385 { get { return _Pt400_385; } }
        public static TC_RTD_SignalType Pt300_385 { get { return _Pt300_385; } }
        public static TC_RTD_SignalType Pt200_385 { get { return _Pt200_385; } }
        public static TC_RTD_SignalType Pt50_385 { get { return _Pt50_385; } }
        public static TC_RTD_SignalType Pt10_385 { get { return _Pt10_385; } }
        public static TC_RTD_SignalType Cu100_428 { get { return _Cu100_428; } }
        public static TC_RTD_SignalType Cu50_428 { get { return _Cu50_428; } }
        public static TC_RTD_SignalType Cu10_427 { get { return _Cu10_427; } }
        public static TC_RTD_SignalType Ni120_672 { get { return _Ni120_672; } }
        public static TC_RTD_SignalType Ni100_618 { get { return _Ni100_618; } }
        public static TC_RTD_SignalType Ni100_617 { get { return _Ni100_617; } }
        public static TC_RTD_SignalType Ni1000 { get { return _Ni1000; } }
        public static TC_RTD_SignalType S { get { return _S; } }
        public static TC_RTD_SignalType R { get { return _R; } }
        public static TC_RTD_SignalType B { get { return _B; } }
        public static TC_RTD_SignalType K { get { return _K; } }
        public static TC_RTD_SignalType N { get { return _N; } }
        public static TC_RTD_SignalType E { get { return _E; } }
        public static TC_RTD_SignalType J { get { return _J; } }
        public static TC_RTD_SignalType T { get { return _T; } }
        public static TC_RTD_SignalType A { get { return _A; } }
        public static TC_RTD_SignalType C { get { return _C; } }
        public static TC_RTD_SignalType D { get { return _D; } }
        public static TC_RTD_SignalType G { get { return _G; } }
        public static TC_RTD_SignalType L { get { return _L; } }
        public static TC_RTD_SignalType LR { get { return _LR; } }
        public static TC_RTD_SignalType U { get { return _U; } }

        /// <summary>
        /// Builds a new 32-entry list on each call. It holds every defined type except A (ID 290)
        /// and LR (ID 330). Because Parse searches only this list, those two IDs can't be parsed.
        /// </summary>
        public static List<TC_RTD_SignalType> GetTC_RTD_Signals()
        {
            List<TC_RTD_SignalType> list = new List<TC_RTD_SignalType>( )
            { 
                Pt100_385, Pt100_3910, Pt100_3916, Pt100_3926, 
                Pt10_385,  Pt50_385, Pt200_385, Pt300_385, Pt400_385, Pt500_385, Pt1000_385, Pt2000_385,
                Cu50_428, Cu100_428, Cu10_427, Ni100_617, Ni100_618, Ni120_672, Ni1000, S, R, B, K, N, E, J, T, C, D, G, L, U};
            return list;
        }
        public static List<TC_RTD_SignalType> GetTC_RTD_IndicatorSignals()
        {
            // Indicator subset of 25 types: it leaves out Pt100_3910, Pt2000_385, Pt400_385,
            // Pt300_385, Pt200_385, Pt50_385 and Ni100_617 from the full list, and A and LR as
            // well.
            List<TC_RTD_SignalType> list = new List<TC_RTD_SignalType>( )
            { 
                Pt100_385, Pt100_3916, Pt100_3926,   
                Pt1000_385, Pt500_385, Pt10_385,
                Cu100_428, Cu50_428, Cu10_427,Ni120_672, Ni100_618, Ni1000, S, R, B, K, N, E, J, T, C, D, G, L, U};
            return list;
        }
        #endregion
        public override string ToString()
        {
            // A default-constructed value has a null TypeName, so this returns null for it, for
            // example for a failed Parse.
            return TypeName;
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }
        public long UUTTypeID
        {
            get { return _UUTTypeID; }
            set { _UUTTypeID = value; }
        }
        public long SubUUTType
        {
            get { return _SubUUTType; }
            set { _SubUUTType = value; }
        }
        public long ADT31XItemAppNumber
        {
            get { return _ADT31XItemAppNumber; }
            set { _ADT31XItemAppNumber = value; }
        }

        #region operator
        public static bool operator == (TC_RTD_SignalType s1, TC_RTD_SignalType s2)
        {
            // Compares only ID; TypeName, the two type ids and ADT31XItemAppNumber are ignored.
            return s1.ID == s2.ID;
        }

        public static bool operator != (TC_RTD_SignalType s1, TC_RTD_SignalType s2)
        {
            return s1.ID != s2.ID;
        }
        #endregion
        /// <summary>
        /// The int argument is widened to long and compared with ID, so IsEquals(240) is true for
        /// K.
        /// </summary>
        public bool IsEquals(int value)
        {
            return value == ID;
        }
        #region 解析及判断
        public static TC_RTD_SignalType Parse(long id)
        {
            // FirstOrDefault on a struct never returns null. When no entry matches, the result is
            // the default value, with ID 0, a null TypeName and all other fields 0. For example,
            // Parse(290) gives that default, because A is not in the list.
            return GetTC_RTD_Signals( ).FirstOrDefault(t => t.ID == id);
        }
        #endregion

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing throws when obj is null or holds another type. The catch turns both
                // cases into false, and a boxed TC_RTD_SignalType is compared by ID through ==.
                TC_RTD_SignalType b = (TC_RTD_SignalType) obj;
                return this == b;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode( );
        }
    }
}
