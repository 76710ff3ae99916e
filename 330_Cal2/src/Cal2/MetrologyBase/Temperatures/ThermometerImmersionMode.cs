/*
 * A fixed set of thermometer immersion modes, each an ID byte plus a localized display name, with
 * lookup by ID and equality by ID alone. The static constructor builds the four shared instances
 * once. GetAllModes returns the three known ones, and Parse searches them, falling back to Unknow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// How a liquid-in-glass thermometer is immersed: fully (ID 10), partially (ID 20), or fully
    /// immersed but calibrated partially (ID 30). ID 0 is unknown.
    /// </summary>
    [Serializable]
    public struct ThermometerImmersionMode
    {
        /// <summary>
        /// Backing fields of the read-only static properties; since this is a struct, each property
        /// get hands out a copy, so changing a copy's ID or TypeName leaves these untouched.
        /// </summary>
        private static ThermometerImmersionMode _Unknow;
        private static ThermometerImmersionMode _FullThermometer;
        private static ThermometerImmersionMode _PartialThermometer;
        private static ThermometerImmersionMode _FullThermometerAndPartialCal;

        public static ThermometerImmersionMode Unknow
        {
            get { return _Unknow; }
        }

        public static ThermometerImmersionMode FullThermometer
        {
            get { return _FullThermometer; }
        }

        public static ThermometerImmersionMode PartialThermometer
        {
            get { return _PartialThermometer; }
        }

        public static ThermometerImmersionMode FullThermometerAndPartialCal
        {
            get { return _FullThermometerAndPartialCal; }
        }

        /// <summary>
        /// The display names are looked up once, at first use of the type.
        /// </summary>
        static ThermometerImmersionMode()
        {
            // The name is resolved once here, so a later language switch does not rename these
            // four modes.
            _Unknow = new ThermometerImmersionMode(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _FullThermometer = new ThermometerImmersionMode(10, LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMOMETERIMMERSIONMODE_FULL"));
            _PartialThermometer = new ThermometerImmersionMode(20, LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMOMETERIMMERSIONMODE_PARTIAL"));
            _FullThermometerAndPartialCal = new ThermometerImmersionMode(30, LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMOMETERIMMERSIONMODE_FULLANDPARTIALCAL"));
        }

        /// <summary>
        /// default(ThermometerImmersionMode) bypasses this constructor: it has ID 0, so it equals
        /// Unknow, but its TypeName is null.
        /// </summary>
        private ThermometerImmersionMode(byte id, string typeName)
        {
            this._ID = id;
            this._TypeName = typeName;
        }

        /// <summary>
        /// ID has a public setter, so a caller can change a copy's ID and with it what the copy
        /// equals and hashes to.
        /// </summary>
        private byte _ID;
        /// <summary>
        /// ID
        /// </summary>
        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;
        /// <summary>
        /// 浸没方式名称
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// 获取全部浸没方式 (Unknow not included)
        /// </summary>
        public static List<ThermometerImmersionMode> GetAllModes()
        {
            return new List<ThermometerImmersionMode>()
            {
                FullThermometer,
                PartialThermometer,
                FullThermometerAndPartialCal
            };
        }

        /// <summary>
        /// The mode with the ID; Unknow when none has it.
        /// </summary>
        public static ThermometerImmersionMode Parse(byte id)
        {
            // Builds a fresh list on every call. Parse(20) gives PartialThermometer; Parse(0) and
            // Parse(5) both match nothing and give Unknow.
            return GetAllModes().Where(t => t.ID == id).DefaultIfEmpty(Unknow).First();
        }

        public override string ToString()
        {
            // Returns the localized name, so list controls bound to modes show it.
            return this.TypeName;
        }

        /// <summary>
        /// Modes are compared by ID alone.
        /// </summary>
        public static bool operator ==(ThermometerImmersionMode p1, ThermometerImmersionMode p2)
        {
            // Names are ignored, so two modes with the same ID but different names compare equal.
            return p1.ID == p2.ID;
        }

        public static bool operator !=(ThermometerImmersionMode p1, ThermometerImmersionMode p2)
        {
            return p1.ID != p2.ID;
        }

        public override bool Equals(object obj)
        {
            // Only a boxed ThermometerImmersionMode can be equal; any other type, and null, is
            // unequal.
            return obj is ThermometerImmersionMode && ((ThermometerImmersionMode)obj).ID == this.ID;
        }

        public override int GetHashCode()
        {
            // The ID byte widens to int, so equal modes hash alike; FullThermometerAndPartialCal
            // hashes to 30.
            return this.ID;
        }
    }
}
