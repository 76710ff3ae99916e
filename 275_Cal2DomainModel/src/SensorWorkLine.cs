/*
 * Models the two sensor work-line kinds as fixed values, each with a byte ID, an internal type
 * name and a localized description. The static constructor builds both values once. GetItems, the
 * static properties and Parse all return copies of those same values. Equality, both operators and
 * Equals compare only ID, so copies with a different type name or description still count as
 * equal.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct SensorWorkLine
    {
        private byte _ID;
        private string _TypeName;
        private string _Desc;

        private static SensorWorkLine _EndpointTranslationLine;
        private static SensorWorkLine _LeastSquareLine;

        /// <summary>
        /// Runs once, before the type is first used, so the stored descriptions reflect the
        /// language that was active at that moment and do not follow later language changes.
        /// </summary>
        static SensorWorkLine()
        {
            _EndpointTranslationLine = new SensorWorkLine(10, "Linear Sensor", LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORWORKLINE_ENDPOINTTRANSLATIONLINE"));
            _LeastSquareLine = new SensorWorkLine(20, "Nonlinear Sensor", LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORWORKLINE_LEASTSQUARELINE"));
        }

        /// <summary>
        /// Builds a new list on each call, ordered ID 10 then ID 20, so a caller can change the
        /// list without affecting the shared values.
        /// </summary>
        public static List<SensorWorkLine> GetItems()
        {
            return new List<SensorWorkLine>() { _EndpointTranslationLine, _LeastSquareLine };
        }

        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }
        public string Description
        {
            get { return _Desc; }
            set { _Desc = value; }
        }
        

        public static SensorWorkLine EndpointTranslationLine
        {
            get { return _EndpointTranslationLine; }
        }
        public static SensorWorkLine LeastSquareLine
        {
            get { return _LeastSquareLine; }
        }
        /// <summary>
        /// No work line chosen: the default value, ID 0, which equals neither line.
        /// </summary>
        public static SensorWorkLine Unknow
        {
            get { return default(SensorWorkLine); }
        }

        private SensorWorkLine(byte id, string typeName,string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Compares IDs only. Example: Unknow (ID 0) and EndpointTranslationLine (ID 10) are
        /// unequal, while two copies with ID 20 are equal.
        /// </summary>
        public static bool operator ==(SensorWorkLine t1, SensorWorkLine t2)
        {
            if ((object)t1 != null && (object)t2 != null)
            {
                return t1.ID == t2.ID;
            }
            else if ((object)t1 == null && (object)t2 == null) return true;

            return false;
        }

        public static bool operator !=(SensorWorkLine t1, SensorWorkLine t2)
        {
            if ((object)t1 != null && (object)t2 != null)
                return !(t1.ID == t2.ID);
            else if ((object)t1 == null && (object)t2 == null) return false;

            return true;
        }

        /// <summary>
        /// Only ID 20 maps to LeastSquareLine. Every other byte, including the 0 of Unknow, falls
        /// back to EndpointTranslationLine.
        /// </summary>
        public static SensorWorkLine Parse(byte id)
        {
            if (id == LeastSquareLine.ID) return LeastSquareLine;
            return EndpointTranslationLine;
        }

        public override bool Equals(object obj)
        {
            // A null argument or an argument of another type makes the unboxing cast throw, and
            // the catch turns that into false.
            try
            {
                SensorWorkLine args = (SensorWorkLine)obj;
                return args.ID == this.ID;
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
