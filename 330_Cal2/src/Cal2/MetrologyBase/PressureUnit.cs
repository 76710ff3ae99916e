/*
 * Gives name-based access to the pressure units loaded into Unit's registry. Initialize, called
 * from Unit.Initialize, copies the filtered and sorted pressure list into a static cache. Until
 * then the cache is empty and every lookup returns Unit.Empty. Each named property runs Parse
 * afresh, a linear scan that matches names and comma-separated aliases through Unit.IsEquals, so
 * the properties reflect the latest Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase;
namespace Cal2.MetrologyBase
{
    [Serializable]
    public class PressureUnit
    {
        static List<Unit> _PressureUnitList=new List<Unit>();
        public static Unit Pa
        {
            get
            {
                return Parse("Pa");
            }
        }
        public static Unit HPa
        {
            get
            {
                return Parse("HPa");
            }
        }
        public static Unit kPa
        {
            get
            {
                return Parse("kPa");
            }
        }

        public static Unit MPa
        {
            get
            {
                return Parse("MPa");
            }
        }

        public static Unit psi
        {
            get
            {
                return Parse("psi");
            }
        }

        public static Unit bar
        {
            get
            {
                return Parse("bar");
            }
        }

        public static Unit mbar
        {
            get
            {
                return Parse("mbar");
            }
        }


        public static Unit inH2O
        {
            get
            {
                return Parse("inH2O");
            }
        }

        public static Unit mmH2O
        {
            get
            {
                return Parse("mmH2O");
            }
        }


        public static Unit inHg
        {
            get
            {
                return Parse("inHg");
            }
        }

        public static Unit mmHg
        {
            get
            {
                return Parse("mmHg");
            }
        }

        public static Unit kgf
        {
            get
            {
                return Parse("kgf");
            }
        }

        public static void Initialize()
        {
            _PressureUnitList = Unit.GetPressureUnits();
        }

        /// <summary>
        /// Null or empty names, and names that match nothing in the cache, both give Unit.Empty
        /// rather than null.
        /// </summary>
        public static Unit Parse(string name)
        {
            if(String.IsNullOrEmpty(name))
                return Unit.Empty;

            foreach(var unit in _PressureUnitList)
            {
                if(unit.IsEquals(name))
                {
                    return unit;
                }
            }
            return Unit.Empty;
        }

        /// <summary>
        /// Tries to parse a pressure unit by name.
        /// If the unit does not exist, returns false and the empty unit.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool TryParse(string name, out Unit result)
        {
            result = Parse(name); 
            // Unit's != compares Type, Name and SubType, so the result depends on whether the
            // parsed unit differs from the empty unit in those three fields.
            return result != Unit.Empty;
        }

        public static string[] GetPressureUnitValues()
        {
            List<string> result = new List<string>();

            // Sorting moves two preferred units to the front, chosen by the configured product
            // company. The remaining units keep their cached order.
            var sortUnits = Unit.SortPressureUnits(_PressureUnitList);

            for (int i = 0; i < sortUnits.Count; i++)
                result.Add(sortUnits[i].Name);

            return result.ToArray();
        }

        public static string GetPressureUnitFromString(String value)
        {
            string result = string.Empty;
            List<string> list = new List<string>(GetPressureUnitValues());
            // Longer names sort first, so a longer name that contains a shorter one wins. For "100
            // KPA", kPa is tested before Pa and "KPA" is returned. Equal lengths compare as 0, so
            // their relative order after the sort is not fixed.
            Comparison<string> comparison = delegate(string unit1, string unit2)
            {
                if (unit1.Length == unit2.Length) return 0;
                else if (unit1.Length > unit2.Length) return -1;
                return 1;
            };
            list.Sort(comparison);

            // value must not be null. Matching is a case-insensitive substring search, and the
            // returned name is upper-cased, or empty when nothing matches.
            value = value.ToUpper();
            for(int i=0;i<list.Count;i++)
            {
                if (value.IndexOf(list[i].ToUpper())>-1)
                {
                    result = list[i].ToUpper();

                    return result;
                }
            }
            return result;
        }
    }
}
