/*
 * Telegram item for the LogOff call; its request has no Value element, and Resolve only updates
 * Telegram from the reply.
 */
using Selbera.Comm.Devices.Cyrivik.Xml;

namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    //<LogOff seq="4">	
    //<ProtocolVersion>3</ProtocolVersion>
    //<TelegramType>call-response</TelegramType>
    //</LogOff>
    public class LogOff : XmlItemBase
    {
        public override string ItemName
        {
            get { return "LogOff"; }
        }

        public override string TypeName
        {
            get
            {
                return "Cyrivik.Jofra350.Communication.Telegrams.JCAPI.AccessManager.LogOff";
            }
        }

        public LogOff(TelegramType telegram)
            : base(telegram)
        { 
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
                // A missing or unrecognised TelegramType falls back to Call_response, and
                // GetTelegramValue returns Unknown only for empty input, already rejected above.
                // So any well-formed XML succeeds, and malformed XML throws into the catch.
                Telegram = XmlHelper.GetTelegramValue(responseXmlPart, string.Format("{0}/TelegramType", ItemName), TelegramType.Call_response);
                 
                return Telegram != TelegramType.Unknown;
            }
            catch
            {
                return false;
            }
        }
    }
}
