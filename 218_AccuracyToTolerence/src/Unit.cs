/*
 * Pressure unit names exposed as static string properties. GetPressureUnitValues lists them by
 * reflection, returning the property names of every string-typed property.
 */
using System.Collections.Generic;
using System.Reflection;

namespace AccuracyToTolerence
{
    /// <summary>
    /// 压力单位
    /// </summary>
    class Unit
    {
        /// <summary>
        /// Each property returns a string equal to its own name, so the name reported by reflection
        /// matches the value.
        /// </summary>
        public static string Pa { get { return "Pa"; } }
        public static string HPa { get { return "HPa"; } }
        public static string kPa { get { return "kPa"; } }
        public static string MPa { get { return "MPa"; } }
        public static string psi { get { return "psi"; } }
        public static string bar { get { return "bar"; } }
        public static string mbar { get { return "mbar"; } }
        public static string inH2O { get { return "inH2O"; } }

        private static string _mmH2O;

        private static string _inHg;

        private static string _mmHg;

        private static string _kgf;

        private static string _Empty;

        private static List<Unit> _PressureUnitList= new List<Unit>();

        public static string mmH2O { get { return "mmH2O"; } }
        public static string inHg { get { return "inHg"; } }
        public static string mmHg { get { return "mmHg"; } }
        public static string kgf { get { return "kgf"; } }
        public static string Empty { get { return _Empty; } }


        /// <summary>
        /// 获取所有压力单位
        /// </summary>
        public static List<string> GetPressureUnitValues()
        {
            List<string> values = new List<string>();
            var unit = new Unit();
            var type = unit.GetType();

            //返回所有属性
            PropertyInfo[] propertyInfos = type.GetProperties();
            // GetProperties() without flags returns public instance and static properties, and
            // their order is not guaranteed.
            foreach (var p in propertyInfos)
            {
                var t = p.PropertyType;
                string name = p.Name;
                // Only string-typed properties are listed.
                if (t == typeof(string))
                {
                    // Adds the property name, not its value. For example, kPa adds "kPa", and
                    // Empty adds the literal "Empty" rather than its value.
                    values.Add(name);
                }
            }
            return values;
        }
    }
}
