/*
 * Defines a fixed catalogue of device categories, each a shared static instance with a numeric ID,
 * a fallback English name and a localization key. Names are looked up through LanguageHelper once,
 * when the class is first initialized, while ToString looks the key up again on each call. Static
 * list methods group the instances in several ways: the whole catalogue, fixed subsets per
 * solution kind, and a list built from the classifications that UUTTypeHelper reports. Parse
 * searches GetAllTypes by ID or by AssemblyInfo. Equals treats two values as equal only when they
 * are the same instance, and the private constructor means only this class can create instances.
 */
using Cal2.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Device.Base
{
    [Serializable]
    public class DeviceType : ICheckedObject
    {
        #region just for DB data,please don't edit ID
        /// <summary>
        /// Each of these static instances is built once, in declaration order, during type
        /// initialization. Because the constructor consults LanguageHelper, every Name here holds
        /// the text for whatever language is active at that moment. The IDs in this block are all
        /// distinct, so Parse(int) can match at most one entry.
        /// </summary>
        private static readonly DeviceType _Unknown = new DeviceType(0, "Unknown", "LANG_COMMONTYPE_UNKNOWN");
        private static DeviceType _PistonGauge = new DeviceType(2000, "Piston Gauge", "LANG_DEVICEGROUPTYPE_PISTONGAUGES");
        private static DeviceType _PressurePumpSource = new DeviceType(1000, "Pressure Source", "LANG_DEVICEGROUPTYPE_PRESSUREPUMPS");
        private static DeviceType _PressureJunctionBoard = new DeviceType(1500, "Pressure Junction Board", "LANG_DEVICEGROUPTYPE_BELLEMEX");
        private static DeviceType _PressureController = new DeviceType(3000, "Pressure Controller", "LANG_DEVICEGROUPTYPE_PRESSURECONTROLLERS");
        private static DeviceType _PressureCalibrator = new DeviceType(5000, "Pressure Calibrator", "LANG_DEVICEGROUPTYPE_PRESSURECALIBRATORS");
        private static DeviceType _DigitalPressureGauge = new DeviceType(4000, "Pressure Gauge", "LANG_DEVICEGROUPTYPE_DIGITALPRESSUREGAUGES");
        private static DeviceType _Multimeter = new DeviceType(6000, "Multimeter", "LANG_DEVICEGROUPTYPE_ELECTRICMULTIMETERS");
        private static DeviceType _ParallelCollecter = new DeviceType(6500, "ParallelCollector", "LANG_DEVICEGROUPTYPE_ELECTRICPARALLELCOLLECTORS");
        private static DeviceType _InstrumentRecognizer = new DeviceType(6750, "InstrumentRecognizer", "LANG_DEVICEGROUPTYPE_INSTRUMENTRECOGNIZER");
        /// <summary>
        /// InstrumentRecognizer, TemperatureInstrumentRecognizer and MobileIntelligentReader share
        /// one localization key. When that key resolves, all three show the same text, and only ID
        /// and the fallback name tell them apart.
        /// </summary>
        private static DeviceType _TemperatureInstrumentRecognizer = new DeviceType(6700, "TemperatureInstrumentRecognizer", "LANG_DEVICEGROUPTYPE_INSTRUMENTRECOGNIZER");
        private static DeviceType _MobileIntelligentReader = new DeviceType(6710, "MobileIntelligentReader", "LANG_DEVICEGROUPTYPE_INSTRUMENTRECOGNIZER");
        private static DeviceType _OtherDevices = new DeviceType(7000, "Other Device", "LANG_DEVICEGROUPTYPE_UNCLASSIFIED");
        private static DeviceType _Flowmeter = new DeviceType(8010, "Flowmeter", "LANG_DEVICEGROUPTYPE_FLOWMETER");

        private static DeviceType _MultiplexChannelSwitch = new DeviceType(6520, "Multiplex Channel Switch", "LANG_DEVICEGROUPTYPE_MULTIPLEXCHANNELSWITCHS");
        private static DeviceType _ThermostaticBath = new DeviceType(6530, "Thermostatic bath", "LANG_DEVICEGROUPTYPE_THERMOSTATIC_BATH");
        private static DeviceType _CalibrationFurnace = new DeviceType(6531, "Calibration Furnace", "LANG_DEVICEGROUPTYPE_CALIBRATION_FURNACE");
        private static DeviceType _TemperatureChamber = new DeviceType(6532, "Temperature Chamber", "LANG_DEVICEGROUPTYPE_TEMPERATURE_CHAMBER");
        /// <summary>
        /// The fallback name here is "TemperatureCalibrator", while the TemperatureCalibrator
        /// property below falls back to "Dry Well Calibrator". So when the key does not resolve,
        /// IsEquals("TemperatureCalibrator") matches this collector and not TemperatureCalibrator.
        /// </summary>
        private static DeviceType _MultiChannelTemperatureCollector = new DeviceType(6535, "TemperatureCalibrator", "LANG_DEVICEGROUPTYPE_MULTICHANNELTEMPERATURECOLLECTOR");
        private static DeviceType _TemperatureController = new DeviceType(6540, "TemperatureController", "LANG_DEVICEGROUPTYPE_TEMPERATURECONTROLLERS");
        private static DeviceType _TemperatureCalibrator = new DeviceType(6550, "Dry Well Calibrator", "LANG_DEVICEGROUPTYPE_DRY_WELL_CALIBRATORS");
        private static DeviceType _TemperatureSensor = new DeviceType(6580, "TemperatureSensor", "LANG_DEVICEGROUPTYPE_TEMPERATURESENSORS");
        private static DeviceType _TemperatureGauge = new DeviceType(6600, "TemperatureGauge", "LANG_DEVICEGROUPTYPE_TEMPERATUREGAUGES");
        private static DeviceType _ProcessCalibrator = new DeviceType(6560, "ProcessCalibrator", "LANG_DEVICEGROUPTYPE_PROCESSCALIBRATORS");
        private static DeviceType _MultifunctionCalibrationSource = new DeviceType(6570, "MultifunctionCalibrationSource", "LANG_DEVICEGROUPTYPE_MULTIFUNCTION_CALIBRATION_SOURCE");

        private static DeviceType _BarometerCalBox = new DeviceType(6755, "Barometer Cal Box", "LANG_DEVICEGROUPTYPE_BAROMETER_CALBOX");

        #region Temperture and Humidity Devices
        private static DeviceType _WiredTemperatureProbe = new DeviceType(6800, "Temperature Probe", "LANG_DEVICEGROUPTYPE_WIRED_TEMPERATURE_PROBE");
        private static DeviceType _WiredHumidityProbe = new DeviceType(6810, "Humidity Probe", "LANG_DEVICEGROUPTYPE_WIRED_HUMIDITY_PROBE");
        private static DeviceType _WiredTemperatureHumidityProbe = new DeviceType(6820, "Temperature Humidity Probe", "LANG_DEVICEGROUPTYPE_WIRED_TEMP_HUMIDITY_PROBE");
        private static DeviceType _Thermometer = new DeviceType(6940, "Thermometer", "LANG_MODULE_RDEVICE_THERMOANDHYGROMETER");
        private static DeviceType _ThermohygroBox = new DeviceType(6910, "Thermohygro Box", "LANG_DEVICEGROUPTYPE_THROMEHYGROBOX");
        private static DeviceType _DewpointMeter = new DeviceType(6920, "Dew-point Meter", "LANG_DEVICEGROUPTYPE_DEWPOINTMETER");
        private static DeviceType _HumidityGenerator = new DeviceType(6950, "Humidity Generator", "LANG_DEVICEGROUPTYPE_HUMIDITYGENERATOR");
        private static DeviceType _DewpointGenerator = new DeviceType(6960, "Dew-point Generator", "LANG_DEVICEGROUPTYPE_DEWPOINTGENERATOR");
        private static DeviceType _VideoDevice = new DeviceType(6930, "Video Device", "LANG_DEVICEGROUPTYPE_VIDEODEVICE");
        #endregion

        #endregion
        #region RD/CAL Static Device Type

        /// <summary>
        /// Every call returns the same object, which is what lets Equals and List.Contains
        /// recognise an entry by identity.
        /// </summary>
        public static DeviceType Unknown { get { return _Unknown; } }
        // Pressure RD device type
        public static DeviceType PressureJunctionBoard { get { return _PressureJunctionBoard; } }
        public static DeviceType PressureController { get { return _PressureController; } }
        public static DeviceType PressureCalibrator { get { return _PressureCalibrator; } }
        public static DeviceType PistonGauge { get { return _PistonGauge; } }
        public static DeviceType PressurePumpSource { get { return _PressurePumpSource; } }
        public static DeviceType DigitalPressureGauge { get { return _DigitalPressureGauge; } }
        public static DeviceType Multimeter { get { return _Multimeter; } }
        public static DeviceType ParallelCollecter { get { return _ParallelCollecter; } }
        public static DeviceType InstrumentRecognizer { get { return _InstrumentRecognizer; } }
        public static DeviceType TemperatureInstrumentRecognizer { get { return _TemperatureInstrumentRecognizer; } }
        public static DeviceType MobileIntelligentReader { get { return _MobileIntelligentReader; } }
        public static DeviceType OtherDevices { get { return _OtherDevices; } }
        public static DeviceType Flowmeter { get { return _Flowmeter; } }

        // Temperature RD device type
        public static DeviceType MultiplexChannelSwitch { get { return _MultiplexChannelSwitch; } }
        public static DeviceType ThermostaticBath { get { return _ThermostaticBath; } }
        public static DeviceType CalibrationFurnace { get { return _CalibrationFurnace; } }
        public static DeviceType TemperatureChamber { get { return _TemperatureChamber; } }
        public static DeviceType TemperatureController { get { return _TemperatureController; } }
        public static DeviceType TemperatureCalibrator { get { return _TemperatureCalibrator; } }
        public static DeviceType TemperatureSensor { get { return _TemperatureSensor; } }
        public static DeviceType TemperatureGauge { get { return _TemperatureGauge; } }
        public static DeviceType ProcessCalibrator { get { return _ProcessCalibrator; } }
        public static DeviceType MultifunctionCalibrationSource { get { return _MultifunctionCalibrationSource; } }
        public static DeviceType MultiChannelTemperatureCollector { get { return _MultiChannelTemperatureCollector; } }
        public static DeviceType BarometerCalBox { get { return _BarometerCalBox; } }

        // Field Test Dervice Types
        public static DeviceType WiredTemperatureProbe { get { return _WiredTemperatureProbe; } }
        public static DeviceType WiredHumidityProbe { get { return _WiredHumidityProbe; } }
        public static DeviceType WiredTemperatureHumidityProbe { get { return _WiredTemperatureHumidityProbe; } }

        // Thermohygrometer Device
        public static DeviceType Thermometer { get { return _Thermometer; } }
        public static DeviceType ThermohygroBox { get { return _ThermohygroBox; } }
        public static DeviceType DewpointMeter { get { return _DewpointMeter; } }
        public static DeviceType HumidityGenerator { get { return _HumidityGenerator; } }
        public static DeviceType DewpointGenerator { get { return _DewpointGenerator; } }

        public static DeviceType VideoDevice { get { return _VideoDevice; } }

        #endregion
        #region normal properties
        /// <summary>
        /// These setters change the shared static instance itself. Assigning ID or Name through,
        /// say, DeviceType.Multimeter affects every holder of that instance, and what Parse and
        /// IsEquals find afterwards.
        /// </summary>
        public int ID { get { return _ID; } set { _ID = value; } }
        /// <summary>
        /// Holds the localization key that ToString resolves on each call; the constructor sets it
        /// once.
        /// </summary>
        public string xKey { get { return _ResxKey; } set { _ResxKey = value; } }
        public string Name { get { return _Name; } set { _Name = value; } }
        /// <summary>
        /// No catalogue entry in this class assigns AssemblyInfo; Parse(string) matches against it
        /// with an exact, case-sensitive comparison.
        /// </summary>
        public string AssemblyInfo { get { return _AssemblyInfo; } set { _AssemblyInfo = value; } }
        /// <summary>
        /// Selection flag for ICheckedObject that starts false. Since instances are shared, setting
        /// it on one entry marks that type checked in every list that holds it.
        /// </summary>
        public bool IsChecked { get { return _IsChecked; } set { _IsChecked = value; } }
        #endregion
        #region private data members

        private int _ID;
        private string _ResxKey = "";
        private string _Name = "";
        private string _AssemblyInfo = "";
        private bool _IsChecked = false;
        #endregion
        #region private constructors

        /// <summary>
        /// The given name is kept as the fallback and is replaced only when LanguageHelper returns
        /// non-empty text for the key.
        /// </summary>
        private DeviceType(int id, string name, string key)
        {
            _ID = id;
            _Name = name;
            _ResxKey = key;
            string s = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(_ResxKey);
            if (!string.IsNullOrEmpty(s))
            {
                _Name = s;
            }
            _IsChecked = false;
        }
        #endregion
        #region public methods

        /// <summary>
        /// Add the type and new device here
        /// </summary>
        /// <returns></returns>
        public static List<DeviceType> GetAllTypes()
        {
            // Builds a new list on each call, so callers may reorder or edit it without touching
            // the catalogue; the elements are still the shared instances. Parse searches only this
            // list, so a type must appear here to be found. VideoDevice is not listed, so
            // Parse(6930) returns null.
            List<DeviceType> list = new List<DeviceType>()
            {
             PressurePumpSource,PistonGauge,DigitalPressureGauge,
             PressureController,PressureCalibrator,PressureJunctionBoard,InstrumentRecognizer,BarometerCalBox,
             TemperatureSensor,ThermostaticBath,CalibrationFurnace,TemperatureChamber,TemperatureController,TemperatureCalibrator,
             Multimeter,MultiplexChannelSwitch,MultiChannelTemperatureCollector,ParallelCollecter,ProcessCalibrator,MultifunctionCalibrationSource,TemperatureGauge,TemperatureInstrumentRecognizer,MobileIntelligentReader,
             WiredTemperatureProbe,WiredHumidityProbe,WiredTemperatureHumidityProbe,
             ThermohygroBox,DewpointMeter,Thermometer,DewpointGenerator,HumidityGenerator,
             OtherDevices,Flowmeter,Unknown
            };
            return list;
        }

        /// <summary>
        /// Assembles the types offered for the classifications that UUTTypeHelper reports as
        /// present. Multimeter, ProcessCalibrator, Flowmeter and OtherDevices are added whatever
        /// the configuration. The groups for classifications 100, 200, 500, 600 and 700 are
        /// interleaved with them in a fixed order.
        /// </summary>
        public static List<DeviceType> GetAvailableTypes()
        {
            List<DeviceType> list = new List<DeviceType>();
            list.Add(DeviceType.OtherDevices);


            if (Wpf.ModuleBase.Configuration.UUTTypeHelper.IsContainClassification(100))
            {
                list.Add(DeviceType.DigitalPressureGauge);
                list.Add(DeviceType.PistonGauge);
                list.Add(DeviceType.PressureCalibrator);
                list.Add(DeviceType.PressureController);
                list.Add(DeviceType.PressurePumpSource);
                list.Add(DeviceType.PressureJunctionBoard);
                list.Add(DeviceType.InstrumentRecognizer);
                list.Add(DeviceType.BarometerCalBox);
                list.Add(DeviceType.MultiChannelTemperatureCollector);
            }
            if (Wpf.ModuleBase.Configuration.UUTTypeHelper.IsContainClassification(200))
            {
                list.Add(DeviceType.TemperatureSensor);
                list.Add(DeviceType.TemperatureGauge);
                list.Add(DeviceType.TemperatureCalibrator);
                list.Add(DeviceType.TemperatureController);
                list.Add(DeviceType.ThermostaticBath);
                list.Add(DeviceType.CalibrationFurnace);
                list.Add(DeviceType.TemperatureChamber);
                list.Add(DeviceType.TemperatureInstrumentRecognizer);
            }
            list.Add(DeviceType.Multimeter);
            if (Wpf.ModuleBase.Configuration.UUTTypeHelper.IsContainClassification(200))
            {
                // MultiChannelTemperatureCollector belongs to several classifications, so every
                // block after the first adds it only when it is absent. Contains uses Equals,
                // meaning instance identity, which holds because all entries are the shared
                // statics. With 100 enabled it is already present; with only 200 and 500 it is
                // added here, and the 500 block then skips it.
                if (!list.Contains(DeviceType.MultiChannelTemperatureCollector))
                    list.Add(DeviceType.MultiChannelTemperatureCollector);
                list.Add(DeviceType.MultiplexChannelSwitch);
            }
            // ParallelCollecter depends on classification 100 but is placed after the Multimeter
            // and the 200 additions, which fixes its position in the returned order.
            if (Wpf.ModuleBase.Configuration.UUTTypeHelper.IsContainClassification(100))
                list.Add(DeviceType.ParallelCollecter);

            if (Wpf.ModuleBase.Configuration.UUTTypeHelper.IsContainClassification(500))//Temprature / Humidity       
            {
                list.Add(DeviceType.WiredTemperatureProbe);
                list.Add(DeviceType.WiredHumidityProbe);
                list.Add(DeviceType.WiredTemperatureHumidityProbe);
                if (!list.Contains(DeviceType.MultiChannelTemperatureCollector))
                    list.Add(DeviceType.MultiChannelTemperatureCollector);
            }

            if (Wpf.ModuleBase.Configuration.UUTTypeHelper.IsContainClassification(600))//Thermohygrometer
            {
                list.Add(DeviceType.ThermohygroBox);
                list.Add(DeviceType.DewpointMeter);
                list.Add(DeviceType.Thermometer);
                list.Add(DeviceType.HumidityGenerator);
                list.Add(DeviceType.DewpointGenerator);
                if (!list.Contains(DeviceType.MultiChannelTemperatureCollector))
                    list.Add(DeviceType.MultiChannelTemperatureCollector);
            }
            list.Add(DeviceType.ProcessCalibrator);
            if (Wpf.ModuleBase.Configuration.UUTTypeHelper.IsContainClassification(700))
            {
                list.Add(DeviceType.MultifunctionCalibrationSource);
            }
            list.Add(DeviceType.OtherDevices);
            list.Add(DeviceType.Flowmeter);


            return list;
        }

        /// <summary>
        /// Like the other solution lists below, this is a fixed subset that does not depend on
        /// UUTTypeHelper, and each call returns a new list. Multimeter, ProcessCalibrator and
        /// MultiChannelTemperatureCollector appear in both the pressure and the temperature lists.
        /// </summary>
        public static List<DeviceType> GetPressureSolutionDeviceTypes()
        {
            List<DeviceType> list = new List<DeviceType>()
            {
             PressurePumpSource,PistonGauge,DigitalPressureGauge,
             PressureController,PressureCalibrator,Multimeter,PressureJunctionBoard,ParallelCollecter,
             InstrumentRecognizer, BarometerCalBox,
             ProcessCalibrator,
             MultiChannelTemperatureCollector,Flowmeter
            };
            return list;
        }

        public static List<DeviceType> GetTemperatureSolutionDeviceTypes()
        {
            List<DeviceType> list = new List<DeviceType>()
            {
                Multimeter,ProcessCalibrator,
                TemperatureSensor,ThermostaticBath,CalibrationFurnace,TemperatureChamber,
                TemperatureController,TemperatureCalibrator,
                MultiplexChannelSwitch,
                MultiChannelTemperatureCollector,
                TemperatureGauge,
                TemperatureInstrumentRecognizer
             };
            return list;
        }
        /// <summary>
        /// The process list uses InstrumentRecognizer, not TemperatureInstrumentRecognizer, even
        /// though the two share a localization key.
        /// </summary>
        public static List<DeviceType> GetProcessSolutionDeviceTypes()
        {
            List<DeviceType> list = new List<DeviceType>()
            {
                ProcessCalibrator,
                MultifunctionCalibrationSource,
                Multimeter,
                MultiplexChannelSwitch,
                InstrumentRecognizer

             };
            return list;
        }

        public static List<DeviceType> GetTempFieldSolutionDeviceTypes()
        {
            List<DeviceType> list = new List<DeviceType>()
            {
              WiredTemperatureProbe,WiredHumidityProbe,
                WiredTemperatureHumidityProbe,
                MultiChannelTemperatureCollector,
             };
            return list;
        }

        /// <summary>
        /// Reuses TemperatureSensor and TemperatureGauge from the temperature list alongside the
        /// humidity and dew-point types.
        /// </summary>
        public static List<DeviceType> GetThermohygrometerSolutionDeviceTypes()
        {
            List<DeviceType> list = new List<DeviceType>()
            {
                MultiChannelTemperatureCollector,ThermohygroBox,DewpointMeter,DewpointGenerator,
                HumidityGenerator,TemperatureSensor, TemperatureGauge, Thermometer

             };
            return list;
        }



        /// <summary>
        /// MobileIntelligentReader is reachable from this list and from GetAllTypes, but
        /// GetAvailableTypes never adds it.
        /// </summary>
        public static List<DeviceType> GetElectricalSolutionDeviceTypes()
        {
            List<DeviceType> list = new List<DeviceType>() { ProcessCalibrator, MobileIntelligentReader,
                MultifunctionCalibrationSource };

            return list;
        }
        /// <summary>
        /// Unlike Name, which was localized once at initialization, this looks up xKey on every
        /// call, so the text follows a later language change. If the key yields nothing, it falls
        /// back to Name.
        /// </summary>
        public override string ToString()
        {
            string s = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(s))
                return Name;
            else return s;
        }
        /// <summary>
        /// DeviceType defines no == operator, so cor == this compares references. Two objects are
        /// equal only when they are the same instance, even if their ID and Name match;
        /// IsEquals(int) is the comparison by ID.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DeviceType)
            {
                DeviceType cor = (DeviceType)obj;
                return cor == this;
            }
            else
                return false;
        }
        /// <summary>
        /// Compares against Name ignoring case via ToUpper, so the result depends on the language
        /// that was active when Name was localized. A null value throws NullReferenceException.
        /// </summary>
        public bool IsEquals(string value)
        {
            string s = value.ToUpper();
            return s == Name.ToUpper();
        }
        public bool IsEquals(int value)
        {
            return value == ID;
        }
        /// <summary>
        /// Matches Equals: both rely on object identity, so instances used as dictionary keys are
        /// found by reference.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Scans a new GetAllTypes list and returns the first instance with the current value of
        /// that ID, or null when none matches. For example, Parse(6000) gives Multimeter and
        /// Parse(1) gives null.
        /// </summary>
        public static DeviceType Parse(int id)
        {
            var q = from c in DeviceType.GetAllTypes() where c.ID == id select c;
            if (q == null) return null;
            DeviceType[] c1 = q.ToArray<DeviceType>();
            return c1.Length == 0 ? null : c1[0];
        }
        /// <summary>
        /// Performs the same search on AssemblyInfo using string ==, so the earliest match in
        /// GetAllTypes order wins, and a null argument matches only entries whose AssemblyInfo is
        /// null.
        /// </summary>
        public static DeviceType Parse(string assembly)
        {
            var q = from c in DeviceType.GetAllTypes() where c.AssemblyInfo == assembly select c;
            if (q == null) return null;
            DeviceType[] c1 = q.ToArray<DeviceType>();
            return c1.Length == 0 ? null : c1[0];
        }
        #endregion
    }
}
