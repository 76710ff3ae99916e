/*
 * A serializable value type naming a software function by numeric ID and display name, with three
 * fixed instances built in the static constructor from localized strings. Equality and Parse go by
 * ID alone: Parse maps an int to the matching fixed instance and falls back to Unknown.
 */
using Cal2.Dongles.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.Text;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Provides information about the software functions.
    /// </summary>
    [Serializable]
    public struct WelteNixwareFunction
    {
        int _ID;
        string _Name;

        /// <summary>
        /// Filled by the static constructor, which runs before any static member is first used.
        /// </summary>
        static WelteNixwareFunction _Unknown;
        static WelteNixwareFunction _PressureCalibration;
        static WelteNixwareFunction _TemperatureCalibration;

        /// <summary>
        /// Because this is a struct, the static properties hand out copies; setting ID or Name on
        /// such a copy leaves the shared instance unchanged.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public static WelteNixwareFunction Unknown
        {
            get { return _Unknown; }
        }

        /// <summary>
        /// PR
        /// </summary>
        public static WelteNixwareFunction PressureCalibration
        {
            get { return _PressureCalibration; }
        }

        /// <summary>
        /// TC
        /// </summary>
        public static WelteNixwareFunction TemperatureCalibration
        {
            get { return _TemperatureCalibration; }
        }

        static WelteNixwareFunction()
        {
            // Names use the language active when the type is first touched and are not refreshed
            // later.
            _Unknown = new WelteNixwareFunction(0, "Unknown", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _PressureCalibration = new WelteNixwareFunction(231, "Pressure Calibration", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIALFUNCTION_PRESSURE"));
            _TemperatureCalibration = new WelteNixwareFunction(233, "Temperature Calibration", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIALFUNCTION_TEMPERATURE"));

        }

        private WelteNixwareFunction(int typeID, string type, string desc)
        {
            // A non-empty description replaces the English name; if the lookup returns empty, Name
            // stays as given, e.g. "Pressure Calibration".
            _ID = typeID;
            _Name = type;
            if (!String.IsNullOrEmpty(desc))
                _Name = desc;
        }

        public bool IsUnknown()
        {
            // Goes by ID, so default(WelteNixwareFunction), whose ID is 0, also counts as Unknown.
            return this.Equals(Unknown);
        }

        public static List<WelteNixwareFunction> GetAllFunctions()
        {
            // Holds PressureCalibration alone; TemperatureCalibration and Unknown are not listed.
            List<WelteNixwareFunction> functionLst = new List<WelteNixwareFunction>() { PressureCalibration };
            return functionLst;
        }
        #region Operator ==, !=, object overrides for comparison.

        public override string ToString()
        {
            return Name;
        }

        public static bool operator ==(WelteNixwareFunction r1, WelteNixwareFunction r2)
        {
            // Name plays no part: two values with ID 231 are equal even if their names differ.
            return (r1.ID == r2.ID);
        }

        public static bool operator !=(WelteNixwareFunction r1, WelteNixwareFunction r2)
        {
            return !(r1.ID == r2.ID);
        }

        public override bool Equals(object obj)
        {
            if (obj is WelteNixwareFunction)
            {
                WelteNixwareFunction returnType = (WelteNixwareFunction)obj;
                return (returnType == this);
            }
            return false;
        }

        public bool IsEquals(int value)
        {
            return (value == ID);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Parse(233) gives TemperatureCalibration and Parse(5) gives Unknown; an ID of 0 also
        /// gives Unknown through the final branch.
        /// </summary>
        public static WelteNixwareFunction Parse(int value)
        {
            if (PressureCalibration.IsEquals(value))
                return PressureCalibration;
            else if (TemperatureCalibration.IsEquals(value))
                return TemperatureCalibration;
            else
                return Unknown;
        }

        #endregion
    }
}
