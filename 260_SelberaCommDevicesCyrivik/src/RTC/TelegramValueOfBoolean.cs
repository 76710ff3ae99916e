/*
 * Telegram item for a generic boolean reply: Resolve reads its TelegramType and Value. With no
 * constructor of its own, it starts as Get_request with Value false.
 */
using System;
using Selbera.Comm.Devices.Cyrivik.Xml; 

namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    ////<TelegramValueOfBoolean seq="8">
    ////<ProtocolVersion>3</ProtocolVersion>
    ////<TelegramType>call-response</TelegramType>
    ////<Value>false</Value>
    ////</TelegramValueOfBoolean>

    public class TelegramValueOfBoolean : XmlItemBase
    {
        public override string ItemName
        {
            get {  return "TelegramValueOfBoolean"; }
        }

        public override string  TypeName
        {
	        get 
	        { 
		        return "Cyrivik.Jofra350.Communication.Telegrams.TelegramValue`1[[System.Boolean, mscorlib, Version=3.5.0.0, Culture=neutral, PublicKeyToken=969DB8053D3322AC]]";
	        }
        }

        private bool _value = false;
        public bool Value
        {
	        get { return _value; }
	        private set { _value = value; }
        }

        public override string GetValueXml()
        {
            return string.Empty;
        }


        public override bool Resolve(string responseXmlPart)
        {
            if (string.IsNullOrEmpty(responseXmlPart))
                return false;

          

            try
            {
                // Telegram is assigned before Value is parsed, so when bool.Parse throws, Telegram
                // already holds the new type while Resolve returns false. Malformed XML throws
                // here first, so GetValue's false fallback only covers a missing Value.
                Telegram = XmlHelper.GetTelegramValue(responseXmlPart, string.Format("{0}/TelegramType", ItemName), TelegramType.Call_response);
                Value = bool.Parse(XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value", ItemName), "false"));

                 
                return Telegram != TelegramType.Unknown;
            }
            catch
            {
                return false;
            }
        }
    }
}
