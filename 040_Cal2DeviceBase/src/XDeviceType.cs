/*
 * Defines a fixed set of device types, each with a numeric ID, a display name, a resource key, an
 * assembly-qualified type string and a template directory name. The private constructor means only
 * the static instances exist, and the lists and Parse methods hand out those same shared objects.
 * Names are localised once when the instances are built, and again in ToString. Lookup works by ID
 * or by the assembly string, and equality is by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Interfaces;

namespace Cal2.Device.Base
{
    [Serializable]
    public class XDeviceType : ICheckedObject
    {
        /// <summary>
        /// These static initialisers call LanguageHelper.Instance, so it must be usable when
        /// XDeviceType is first touched.
        /// </summary>
        private static readonly XDeviceType _Unknown = new XDeviceType(0, "Unknown", "LANG_DEVICE_USERDEVICETYPE_UNKNOWN", "", "");
        private static XDeviceType _DigitalPressureGauge = new XDeviceType(4000, "Digital Pressure Gauge", "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE", "Cal2.Device.XPressureGauge.XPressureGauge,Cal2.Device.XPressureGauge", "PressureGauge");
        private static XDeviceType _PressureController = new XDeviceType(3000, "Pressure Controller", "LANG_DEVICEGROUPTYPE_PRESSURECONTROLLERS", "Cal2.Device.XPressureController.XPressureController,Cal2.Device.XPressureController", "PressureController");
        private static XDeviceType _ThermostaticBath = new XDeviceType(6530, "Thermostatic bath", "LANG_DEVICEGROUPTYPE_THERMOSTATIC_BATH", "Cal2.Device.XTemperatureSource.XTemperatureBath,Cal2.Device.XTemperatureSource", "TemperatureBath");
        private static XDeviceType _CalibrationFurnace = new XDeviceType(6531, "Calibration Furnace", "LANG_DEVICEGROUPTYPE_CALIBRATION_FURNACE", "Cal2.Device.XTemperatureSource.XTemperatureFurnace, Cal2.Device.XTemperatureSource", "TemperatureFurnace");
        private static XDeviceType _TemperatureCalibrator = new XDeviceType(6550, "Dry Well Calibrator", "LANG_DEVICEGROUPTYPE_DRY_WELL_CALIBRATORS", "Cal2.Device.XTemperatureSource.XTemperatureDryWell,Cal2.Device.XTemperatureSource", "TemperatureDryWell");

        private int _ID;
        private string _ResxKey = "";
        private string _Name = "";
        private string _TemplateDirName = "";
        private string _AssemblyInfo = "";
        /// <summary>
        /// The instances are shared, so setting IsChecked, or any setter below, changes the value
        /// for every user of that device type.
        /// </summary>
        bool _IsChecked = false;

        public static XDeviceType Unknown { get { return _Unknown; } }
        public static XDeviceType DigitalPressureGauge { get { return _DigitalPressureGauge; } }
        public static XDeviceType PressureController { get { return _PressureController; } }
        public static XDeviceType ThermostaticBath { get { return _ThermostaticBath; } }
        public static XDeviceType CalibrationFurnace { get { return _CalibrationFurnace; } }
        public static XDeviceType TemperatureCalibrator { get { return _TemperatureCalibrator; } }

        public int ID { get { return _ID; } set { _ID = value; } }
        public string xKey { get { return _ResxKey; } set { _ResxKey = value; } }
        public string Name { get { return _Name; } set { _Name = value; } }
        public string TemplateDirName { get { return _TemplateDirName; } set { _TemplateDirName = value; } }
        public string AssemblyInfo { get { return _AssemblyInfo; } set { _AssemblyInfo = value; } }

        public bool IsChecked { get { return _IsChecked; } set { _IsChecked = value; } }

        private XDeviceType(int id, string name, string key, string assembly, string templateDirName)
        {
            _ID = id;
            _Name = name;
            _ResxKey = key;
            _AssemblyInfo = assembly;
            _TemplateDirName = templateDirName;
            // If the resource key has a translation, it replaces the English name. Otherwise the
            // given name is kept.
            string o = LanguageHelper.Instance.GetString(_ResxKey);
            if (!string.IsNullOrEmpty(o))
            {
                _Name = o;
            }

            _IsChecked = false;
        }

        /// <summary>
        /// Builds a new list on each call, so callers may change the list, but its items are the
        /// shared instances.
        /// </summary>
        public static List<XDeviceType> GetAllModes()
        {
            List<XDeviceType> l = new List<XDeviceType> {
                  Unknown, DigitalPressureGauge, PressureController, ThermostaticBath, CalibrationFurnace, TemperatureCalibrator
            };

            return l;
        }
        /// <summary>
        /// Same as GetAllModes without Unknown, for places where only real device types are
        /// offered.
        /// </summary>
        public static List<XDeviceType> GetAvailableModes()
        {
            List<XDeviceType> l = new List<XDeviceType> {
                DigitalPressureGauge, PressureController, ThermostaticBath, CalibrationFurnace, TemperatureCalibrator
            };
            return l;
        }

        public override string ToString()
        {
            string name = LanguageHelper.Instance.GetString(this.xKey);
            if (string.IsNullOrEmpty(name)) return Name;
            return name;
        }

        /// <summary>
        /// The == operator is not overloaded here, so this compares references. Because only the
        /// static instances exist, that matches comparing device types.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is XDeviceType)
            {
                XDeviceType other = (XDeviceType)obj;
                return other == this;
            }
            return false;
        }
        /// <summary>
        /// Compares against Name without regard to case. Name may hold localised text, so the match
        /// depends on the current language. A null value throws.
        /// </summary>
        public bool IsEquals(string value)
        {
            string v = value.ToUpper();
            return v == this.Name.ToUpper();
        }
        public bool IsEquals(int value)
        {
            return value == this.ID;
        }
        /// <summary>
        /// Uses the reference hash, which agrees with the reference comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the first instance with a matching ID, or null. For example, Parse(3000) gives
        /// PressureController, and Parse(42) gives null.
        /// </summary>
        public static XDeviceType Parse(int id)
        {
            var querey = from c in XDeviceType.GetAllModes()
                         where c.ID == id
                         select c;
            if (querey == null) return null;

            XDeviceType[] modes = querey.ToArray<XDeviceType>();
            if (modes.Length == 0) return null;
            return modes[0];
        }

        /// <summary>
        /// Matches the assembly string, not the display name, after removing every space on both
        /// sides; the match is case-sensitive. For example,
        /// "Cal2.Device.XTemperatureSource.XTemperatureFurnace,Cal2.Device.XTemperatureSource"
        /// finds CalibrationFurnace, even though that instance stores a space after the comma. A
        /// null name throws.
        /// </summary>
        public static XDeviceType Parse(string name)
        {
            name = name.Replace(" ", "");
            foreach (XDeviceType mode in XDeviceType.GetAllModes())
            {
                string modename = mode.AssemblyInfo.Replace(" ", "");
                if (modename.Equals(name))
                    return mode;
            }

            return null;
        }

    }
}
