/*
 * Telegram item that reads one live sensor reading from a LiveSensors reply; since GetValueXml is
 * empty, its request carries no Value element. Resolve takes ConvertToTemperature,
 * NumberOfDecimals and the TemperatureValue val attribute from the first READData only, because
 * each XPath lookup returns the first match, and stores them in a new LiveSensorsValueReadData.
 */
using Selbera.Comm.Devices.Cyrivik.Xml;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    //<LiveSensors seq="13">
    //<ProtocolVersion>3</ProtocolVersion>
    //<TelegramType>get-response</TelegramType>
    //<Value>
    //<READData xsi:type="EASensorValueReadData" id="32769">
    //<ConvertToTemperature>true</ConvertToTemperature>
    //<NumberOfDecimals>2</NumberOfDecimals>
    //<ValueReadMethod>Default</ValueReadMethod>
    //<SensorLocation>Chamber</SensorLocation>
    //<Input val="334.93"
    //xsi:type="SensorInputTemperature">
    //<TemperatureValue val="334.93" />
    //</Input>
    //</READData>
    //<READData xsi:type="EASensorValueReadData" id="32769">
    //<ConvertToTemperature>true</ConvertToTemperature>
    //<NumberOfDecimals>2</NumberOfDecimals>
    //<ValueReadMethod>Default</ValueReadMethod>
    //<SensorLocation>Chamber</SensorLocation>
    //<Input val="334.21"
    //xsi:type="SensorInputTemperature">
    //<TemperatureValue val="334.21" />
    //</Input>
    //</READData>
    //</Value>
    //</LiveSensors>
    public class LiveSensors: XmlItemBase
    {
        public override string ItemName
        {
            get { return "LiveSensors"; }
        }

        public override string TypeName
        {
            get
            {
                return "Cyrivik.Jofra350.Communication.Telegrams.JCAPI.SensorManager.LiveSensors";
            }
        }
         
        private LiveSensorsValueReadData _value;
        public LiveSensorsValueReadData Value
        {
            get { return _value; }
            set { _value = value; }
        }
         
        public LiveSensors(TelegramType telegram) : base(telegram) { }


        public override string GetValueXml()
        {
             return string.Empty;
        }

        public override bool Resolve(string responseXmlPart)
        {
            if (string.IsNullOrEmpty(responseXmlPart))
                return false;

           
                // Value is replaced before any parsing, so after a failed call it holds a partly
                // filled object, not the earlier reading.
                Value = new LiveSensorsValueReadData();

                try
                {
                    // A missing element falls back to true and to 2; text that bool.Parse or
                    // int.Parse rejects throws into the catch and returns false.
                    Value.ConvertToTemperature = bool.Parse(XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value/READData/ConvertToTemperature", ItemName), "true"));
                    Value.NumberOfDecimals = int.Parse(XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value/READData/NumberOfDecimals", ItemName), "2"));

                    double value = double.NaN;

                    // A missing val attribute passes on the NaN text, and the result then depends
                    // on ICStringToDouble. With the sample reply, a successful conversion stores
                    // 334.93 and ignores the second READData's 334.21.
                    if(DataConverter.ICStringToDouble(XmlHelper.GetAttributesVal(responseXmlPart, string.Format("{0}/Value/READData/Input/TemperatureValue", ItemName), double.NaN.ToString()), out value))
                    {
                        Value.TemperatureValueKelvin = value;

                        return true;
                    }

                    return false;
                }
                catch 
                {
                    return false;
                } 
        }


        /// <summary>
        /// 当前传感器的值
        /// </summary>
        public class LiveSensorsValueReadData
        {
            public bool ConvertToTemperature { get; set; }

            /// <summary>
            /// 现场传感器的数值。可以为NaN（或者值为“NaN”）
            /// </summary>
            private double _temperatureValueKelvin = double.NaN;
            /// <summary>
            /// The backing field starts at NaN, so a reading that never received a temperature
            /// reports NaN rather than 0.
            /// </summary>
            public double TemperatureValueKelvin
            {
                get { return _temperatureValueKelvin; }
                set { _temperatureValueKelvin = value; }
            } 
            public int NumberOfDecimals { get; set; }
           
        }
    }
}
