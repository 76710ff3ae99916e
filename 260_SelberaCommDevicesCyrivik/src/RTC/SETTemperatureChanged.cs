/*
 * Telegram item for the SETTemperatureChanged event, which carries no value; Resolve only updates
 * Telegram from the reply.
 */
using Selbera.Comm.Devices.Cyrivik.Xml;

namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    //<SETTemperatureChanged>
    //<ProtocolVersion>3</ProtocolVersion>
    //<TelegramType>event</TelegramType>
    //</SETTemperatureChanged>
    public class SETTemperatureChanged : XmlItemBase
    {
        public override string ItemName
        {
            get { return "SETTemperatureChanged"; }
        }

        public override string TypeName
        {
            get
            {
                return "Cyrivik.Jofra350.Communication.Telegrams.JCAPI.SensorManager.SETTemperatureChanged";
            }
        }


        public SETTemperatureChanged(TelegramType telegram)
            : base(telegram) { }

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
                // A missing or unrecognised TelegramType falls back to Event_response, while the
                // event-typed sample maps to Event. Since Unknown never comes back for non-empty
                // input, well-formed XML succeeds and malformed XML throws into the catch.
                Telegram = XmlHelper.GetTelegramValue(responseXmlPart, string.Format("{0}/TelegramType", ItemName), TelegramType.Event_response);

                return Telegram != TelegramType.Unknown;
            }
            catch
            {
                return false;
            }
        }
    }
}
