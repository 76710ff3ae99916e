/*
 * Telegram item for the temperature setpoint: GetValueXml writes SetpointKelvin, formatted by
 * ValueText, as the val attribute of a Value element, and Resolve reads the same attribute back
 * into SetpointKelvin.
 */
using System;
using System.Linq;
using System.Text;
using Selbera.Comm.Devices.Cyrivik.Xml;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    //<SETTemperature seq="15">
    //<ProtocolVersion>3</ProtocolVersion>
    //<TelegramType>get-response</TelegramType>
    //<Value val ="2.7315E+02"/>
    //</SETTemperature>
    public class SETTemperature : XmlItemBase
    {
        public override string ItemName
        {
            get { return "SETTemperature"; }
        }

        public override string TypeName
        {
            get
            {
                return "Cyrivik.Jofra350.Communication.Telegrams.JCAPI.SensorManager.SETTemperature";
            }
        }

        private double _value=double.NaN;
        public double SetpointKelvin
        {
            get { return _value; }
            set { _value = value; }
        }
        
        public string ValueText
        {
            get
            {
                // NaN and both infinities are sent as the text NaN.
                if (double.IsNaN(SetpointKelvin) || double.IsInfinity(SetpointKelvin))
                    return "NaN";
                else
                {
                    // The 1e-5 offset moves the value away from zero before rounding to three
                    // decimals, so a value lying just below a rounding midpoint in magnitude
                    // rounds outward.
                    double fixedSetpoint = SetpointKelvin > 0 ? SetpointKelvin + Math.Pow(10, -5) : SetpointKelvin - Math.Pow(10, -5);
                     

                    //更改设置温度格式 必须保留3位小数点  我们在这里做的策略是如果小数点后尾部都是‘0’，那么去掉尾部的0 如果有小数点 那么去掉小数点

                    string valueStr = DataConverter.DoubleToICString(fixedSetpoint, 3);

                    // Assuming DoubleToICString gives three decimals with a point, 273.15 becomes
                    // 273.15001, then 273.150, then 273.15; 300 becomes 300.000 and then 300,
                    // because both the trailing zeros and the point are trimmed.
                    if (valueStr.Contains("."))
                        valueStr = DataConverter.DoubleToICString(fixedSetpoint, 3).TrimEnd('0').TrimEnd('.');

                    return valueStr;
                }
            }
        }

        public SETTemperature(TelegramType telgram)
            :base(telgram)
        { }

        public SETTemperature(TelegramType telegram,double valueKelvin)
            :base(telegram)
        {
            SetpointKelvin = valueKelvin;
        }

        public override string GetValueXml()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(INDENT);
            sb.Append(string.Format("<Value val=\"{0}\"/>", ValueText)); 
            sb.Append(LINEFEED);

            return sb.ToString();
        }


        public override bool Resolve(string responseXmlPart)
        {
            if (string.IsNullOrEmpty(responseXmlPart))
                return false;


            try
            {  
                double value = double.NaN;

                // SetpointKelvin changes only when conversion succeeds; a missing val passes on
                // the NaN text, and the outcome then depends on ICStringToDouble.
                if(DataConverter.ICStringToDouble(XmlHelper.GetAttributesVal(responseXmlPart, string.Format("{0}/Value", ItemName), double.NaN.ToString()), out value))
                {
                    SetpointKelvin = value;

                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
