/*
 * Telegram item for the RemoteStatusChanged event; it sends no Value element and reads only the
 * telegram type back.
 */
using Selbera.Comm.Devices.Cyrivik.Xml;

namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    //<RemoteStatusChanged>
    //<ProtocolVersion>3</ProtocolVersion>
    //<TelegramType>event</TelegramType>
    //<Value>LocalOperational</Value>
    //</RemoteStatusChanged>
    public class RemoteStatusChanged : XmlItemBase
    {
        public override string ItemName
        {
            get { return "RemoteStatusChanged"; }
        }

        public override string TypeName
        {
            get
            {
                return "Cyrivik.Jofra350.Communication.Telegrams.JCAPI.AccessManager.RemoteStatusChanged";
            }
        }

        public RemoteStatusChanged(TelegramType telegram)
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
                // The event's Value element, such as LocalOperational, is not read. A missing or
                // unrecognised TelegramType falls back to Event, so Unknown cannot come back here
                // and any well-formed XML succeeds; malformed XML throws into the catch.
                Telegram = XmlHelper.GetTelegramValue(responseXmlPart, string.Format("{0}/TelegramType", ItemName), TelegramType.Event);
                 
                return Telegram != TelegramType.Unknown;
            }
            catch
            {
                return false;
            }
        }
    }
}
