/*
 * Provides the base data for signal kinds and the SignalType catalogue that Signal uses.
 * AbstractSignalType carries ID, TypeName, SignalUnit and ParameterCount. SignalType adds a
 * localized description and six shared predefined instances built by static field initializers. It
 * also provides group lists for instrument categories, ID-based == and Parse, and a lookup that
 * picks a type from a unit. Description texts are fetched from LanguageHelper once, when the type
 * initializes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Plain mutable base with public setters; a ParameterCount left unset is 0.
    /// </summary>
    [Serializable]
    public class AbstractSignalType
    {
        #region Property

        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string TypeName { get; set; }

        public string SignalUnit { get; set; }

        public int ParameterCount { get; set; }

        #endregion
    }
    [Serializable]
    public class SignalType : AbstractSignalType
    {
        #region Property

        private string _Desc;
        public string Description
        {
            // A null description falls back to Unknow's description, which is then cached in this
            // instance.
            get { if (_Desc == null) _Desc = Unknow.Description; return _Desc; }
            set { _Desc = value; }
        }

        #endregion

        #region Predefined SignalType

        /// <summary>
        /// Static initializers run in textual order, so Unknow exists before the others. Its
        /// ParameterCount is left at 0.
        /// </summary>
        private static SignalType _Unknow =
            new SignalType()
            {
                ID = 0,
                TypeName = "Unknown",
                Description = LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN")
            };

        /// <summary>
        /// ElectricSignal and VoltageSignal are the only predefined types with ParameterCount 2.
        /// Pressure, Temperature, Humidity and Unknow keep 0, so Signal.ToString prints only the
        /// description for them.
        /// </summary>
        private static SignalType _ElectricSignal =
            new SignalType()
            {
                ID = 10,
                TypeName = "Electric Signal",
                ParameterCount = 2,
                Description = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_ELECTRICSIGNAL")
            };

        private static SignalType _Pressure =
            new SignalType()
            {
                ID = 20,
                TypeName = "Pressure",
                Description = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_PRESSURE")
            };

        private static SignalType _Temperature =
            new SignalType()
            {
                ID = 30,
                TypeName = "Temperature",
                Description = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_TEMPERATURE")
            };

        private static SignalType _Humidity =
            new SignalType()
            {
                ID = 40,
                TypeName = "Humidity",
                Description = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_HUMIDITY")
            };

        /// <summary>
        /// A voltage input (the APC2 task import names it for I/P converters driven by voltage); the
        /// next free ID in the steps of 10, with a range like <see cref="ElectricSignal"/>.
        /// </summary>
        private static SignalType _VoltageSignal =
            new SignalType()
            {
                ID = 50,
                TypeName = "Voltage Signal",
                ParameterCount = 2,
                Description = LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_VOLTAGESIGNAL")
            };



        /// <summary>
        /// The getters return the same shared instances on every call. Their setters are public, so
        /// a change made through one reference is seen everywhere.
        /// </summary>
        public static SignalType Unknow
        {
            get { return _Unknow; }
        }

        public static SignalType ElectricSignal
        {
            get { return _ElectricSignal; }
        }

        public static SignalType Pressure
        {
            get { return _Pressure; }
        }

        public static SignalType Temperature
        {
            get { return _Temperature; }
        }

        public static SignalType Humidity
        {
            get { return _Humidity; }
        }

        public static SignalType VoltageSignal
        {
            get { return _VoltageSignal; }
        }



        #endregion

        /// <summary>
        /// Returns Description, which is the localized text fetched at initialization.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        #region Groups

        /// <summary>
        /// Each group method builds a new list of shared instances on every call. None of the group
        /// lists includes Unknow or VoltageSignal.
        /// </summary>
        public static List<SignalType> GetGeneralPressureTransmitterSignalTypes()
        {
            return new List<SignalType>() { _ElectricSignal, _Pressure };
        }

        public static List<SignalType> GetAtmosphericPressureSensorSignalTypes()
        {
            return new List<SignalType>() { _ElectricSignal };
        }

        public static List<SignalType> GetGeneralTemperatureTransmitterSignalTypes()
        {
            return new List<SignalType>() { _ElectricSignal, _Temperature };
        }

        public static List<SignalType> GetGeneralDeltaFlowMeterSignalTypes()
        {
            return new List<SignalType>() { _ElectricSignal, _Pressure };
        }

        public static List<SignalType> GetGeneralSensorSignalTypes()
        {
            return new List<SignalType>() { _ElectricSignal };
        }

        public static List<SignalType> GetHumidityTransmitterSignalTypes()
        {
            return new List<SignalType>() { _ElectricSignal, _Humidity };
        }

        public static List<SignalType> GetLoopIndicatorSignalTypes()
        {
            return new List<SignalType>() { _ElectricSignal, _Temperature, _Pressure };
        }

        #endregion

        /// <summary>
        /// Two values are equal when both are null or when both IDs match; if exactly one is null,
        /// the result is false.
        /// </summary>
        public static bool operator ==(SignalType s1, SignalType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return s1.ID == s2.ID;
            }

            else if ((object)s1 == null && (object)s2 == null) return true;
            else return false;
        }

        /// <summary>
        /// Mirrors ==, so two nulls give false and exactly one null gives true.
        /// </summary>
        public static bool operator !=(SignalType s1, SignalType s2)
        {
            if ((object)s1 != null && (object)s2 != null) return !(s1.ID == s2.ID);
            else if ((object)s1 == null && (object)s2 == null) return false;
            else return true;
        }

        /// <summary>
        /// Only IDs 10, 20, 30 and 40 are matched. Any other id yields Unknow, never null.
        /// </summary>
        public static SignalType Parse(long id)
        {
                 if (_ElectricSignal.ID == id) return _ElectricSignal;
            else if (_Pressure.ID == id) return _Pressure;
            else if (_Temperature.ID == id) return _Temperature;
            else if (_Humidity.ID == id) return _Humidity;
            else return _Unknow;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks unit.Value first against the temperature system units and then against the
        /// pressure ones; if neither matches, it returns ElectricSignal. For example, a unit whose
        /// Value matches no entry in either list comes back as ElectricSignal, never Unknow. Only
        /// Value is compared, and unit is dereferenced inside the predicates.
        /// </summary>
        public static SignalType GetSignalTypeByUnit(Unit unit)
        {
            List<Unit> temp = new List<Unit>(TemperatureUnitCollection.Units.SystemUnitsArray);
            if (temp.Any(t=>t.Value == unit.Value))
            {
                return Temperature;
            }
            else
            {
                temp = new List<Unit>(PressureUnitCollection.Units.SystemUnitsArray);
                if (temp.Any(t => t.Value == unit.Value))
                {
                    return Pressure;
                }
                else return ElectricSignal;
            }
        }
    }
}
