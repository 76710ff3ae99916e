/*
 * Parses a calibrator's device-information reply into a CalibratorDeviceValue. Resolve replaces
 * Value with a fresh object and fills it field by field from lookup paths rooted at ItemName,
 * while GetValueXml adds no body to the outgoing request. RTCBase.GetDeviceInfo builds this item
 * as a get request and sends it. When Resolve succeeds, that method copies the serial, software
 * version, model and set-temperature limits out of Value. The four temperature limits are held in
 * kelvin.
 */
using System;
using Selbera.Comm.Devices.Cyrivik.RTC;

namespace Selbera.Comm.Devices.Cyrivik.Xml.RTC
{
    public class CalibratorDevice:XmlItemBase
    {
        /// <summary>
        /// ItemName is the first segment of every lookup path in Resolve, so changing it moves all
        /// of them at once.
        /// </summary>
        public override string ItemName
        {
            get
            {
                return "CalibratorDevice";
            }
        }
        public override string TypeName
        {
            get
            {
                return "Cyrivik.Jofra350.Communication.Telegrams.JCAPI.CalibratorManager.CalibratorDevice";
            }
        }
        /// <summary>
        /// Each Resolve call replaces this object rather than updating it, so a caller holding the
        /// old instance keeps the previous data.
        /// </summary>
        public CalibratorDeviceValue Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Holds an unresolved value with its field defaults until the first Resolve call.
        /// </summary>
        private CalibratorDeviceValue _value = new CalibratorDeviceValue();

        public CalibratorDevice(TelegramType telegram) : base(telegram) { }

        /*<?xml version="1.0" encoding="UTF-8"?>
         *<!-- Length: 781 -->
         *<Msg>
         *<ProtoVer Value="1"/>
         *<Telegram Type="GetResponse"/>
         *<Component Name="CalibratorDevice"/>
         *<MethodName MethodName="GetCalibratorDevice"/>
         *<Value 
         *Serial="TELBEZO-6488-61816-935" 
         *ProtocolVersion="1" 
         *ModelId="650532" 
         *CBSWVersion="33" 
         *CBHWVersion="1" 
         *InstrumentType="19" 
         *FactoryMinMaxSetTemperature_MinTemperatureKelvin="-2.7315E+02" 
         *FactoryMinMaxSetTemperature_MaxTemperatureKelvin="1.5E+02" 
         *MinMaxSetTemperature_MinTemperatureKelvin="-2.7315E+02" 
         *MinMaxSetTemperature_MaxTemperatureKelvin="1.5E+02" 
         * />
         *</Msg>
         */
        public override string GetValueXml()
        {
            // Returns an empty string, so this item puts no value content into the command it
            // builds.
            return string.Empty;
        }

        /// <summary>
        /// Returns false without touching Value when the text is null or empty. Otherwise Value is
        /// replaced before any parsing, so a failure part-way leaves a partly filled object in
        /// Value while the method returns false.
        /// </summary>
        public override bool Resolve(string responseXmlPart)
        {
            if (string.IsNullOrEmpty(responseXmlPart)) return false;
            this.Value = new CalibratorDeviceValue();
            try
            {
                // Serial, CBSWVersion and CBHWVersion are kept as text. The integer fields go
                // through uint.Parse or int.Parse, which throw on non-numeric text (and, for uint,
                // on negative text), and the catch below turns that into false.
                this.Value.Serial = XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value/Serial", ItemName), "");
                this.Value.ProtocolVersion = uint.Parse(XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value/ProtocolVersion", ItemName), "0"));
                this.Value.ModelId = uint.Parse(XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value/ModelId", ItemName), "0"));
                this.Value.CBSWVersion = XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value/CBSWVersion", ItemName), "0");
                this.Value.CBHWVersion = XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value/CBHWVersion", ItemName), "0");
                this.Value.InstrumentType = int.Parse(XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value/InstrumentType", ItemName), "0"));
                // The temperature limits are read with GetAttributesVal from a nested element. The
                // fallback text passed is the string form of an infinity, positive for maxima and
                // negative for minima, and double.Parse reads that form back.
                this.Value.FactoryMinMaxSetTemperature_MaxTemperatureKelvin = double.Parse(XmlHelper.GetAttributesVal(responseXmlPart, string.Format("{0}/Value/FactoryMinMaxSetTemperature/MaxTemperature", ItemName), double.PositiveInfinity.ToString()));
                this.Value.FactoryMinMaxSetTemperature_MinTemperatureKelvin = double.Parse(XmlHelper.GetAttributesVal(responseXmlPart, string.Format("{0}/Value/FactoryMinMaxSetTemperature/MinTemperature", ItemName), double.NegativeInfinity.ToString()));
                this.Value.MinMaxSetTemperature_MaxTemperatureKelvin = double.Parse(XmlHelper.GetAttributesVal(responseXmlPart, string.Format("{0}/Value/MinMaxSetTemperature/MaxTemperature", ItemName), double.PositiveInfinity.ToString()));
                this.Value.MinMaxSetTemperature_MinTemperatureKelvin = double.Parse(XmlHelper.GetAttributesVal(responseXmlPart, string.Format("{0}/Value/MinMaxSetTemperature/MinTemperature", ItemName), double.NegativeInfinity.ToString()));
                // This line is reached only if every parse above succeeded.
                return true;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Plain holder for one parsed reply. As the property names say, the temperatures are in
        /// kelvin.
        /// </summary>
        public class CalibratorDeviceValue
        {
            /// <summary>
            /// string Serial
            /// </summary>
            public string Serial
            {
                get;
                set;
            }

            /// <summary>
            /// uint ProtocolVersion
            /// </summary>
            public uint ProtocolVersion
            {
                get;
                set;
            }

            /// <summary>
            /// uint ModelId
            /// </summary>
            public uint ModelId
            {
                get;
                set;
            }

            /// <summary>
            /// string CBSWVersion
            /// </summary>
            public string CBSWVersion
            {
                get;
                set;
            }

            /// <summary>
            /// string CBHWVersion
            /// </summary>
            public string CBHWVersion
            {
                get;
                set;
            }

            /// <summary>
            /// int InstrumentType
            /// </summary>
            public int InstrumentType
            {
                get;
                set;
            }

            public double FactoryMinMaxSetTemperature_MaxTemperatureKelvin
            {
                get
                {
                    return _factoryMaxSetTemperatureKelvin;
                }
                set
                {
                    _factoryMaxSetTemperatureKelvin = value;
                }
            }
            public double FactoryMinMaxSetTemperature_MinTemperatureKelvin
            {
                get
                {
                    return _factoryMinSetTemperatureKelvin;
                }
                set
                {
                    _factoryMinSetTemperatureKelvin = value;
                }
            }
            public double MinMaxSetTemperature_MaxTemperatureKelvin
            {
                get
                {
                    return _maxSetTemperatureKelvin;
                }
                set
                {
                    _maxSetTemperatureKelvin = value;
                }
            }
            public double MinMaxSetTemperature_MinTemperatureKelvin
            {
                get
                {
                    return _minSetTemperatureKelvin;
                }
                set
                {
                    _minSetTemperatureKelvin = value;
                }
            }

            /// <summary>
            /// These defaults apply only to objects that were never resolved. Maxima start at
            /// positive infinity and minima at 0 K, which GetDeviceInfo would turn into -273.15 °C.
            /// </summary>
            private double _factoryMaxSetTemperatureKelvin = double.PositiveInfinity;
            private double _factoryMinSetTemperatureKelvin = 0;
            private double _maxSetTemperatureKelvin = double.PositiveInfinity;
            private double _minSetTemperatureKelvin = 0;
        }
    }
}
