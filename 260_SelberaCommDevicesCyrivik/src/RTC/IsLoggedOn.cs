/*
 * Telegram item for the IsLoggedOn query: it writes its boolean as a lowercase Value element and
 * reads the same element back from a reply.
 */
using System;
using System.Linq;
using System.Text;
using Selbera.Comm.Devices.Cyrivik.Xml;

namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    //<IsLoggedOn seq="3">
    //<ProtocolVersion>3</ProtocolVersion>
    //<TelegramType>get-response</TelegramType>
    //<Value>true</Value>
    //</IsLoggedOn>
    public class IsLoggedOn : XmlItemBase
    {
        public override string ItemName
        {
            get { return "IsLoggedOn"; }
        }

        public override string TypeName
        {
            get
            {
                return "Cyrivik.Jofra350.Communication.Telegrams.JCAPI.AccessManager.IsLoggedOn";
            }
        }

        private bool _value = false;
        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public IsLoggedOn(TelegramType telegram)
            : this(telegram, false)
        { }

        public IsLoggedOn(TelegramType telegram,bool value)
            :base(telegram)
        {
            Value = value;
        }

        public override string GetValueXml()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(INDENT);
            // bool.ToString yields True or False, so ToLower gives the true and false spelling the
            // XML uses.
            sb.Append(string.Format("<Value>{0}</Value>", Value.ToString().ToLower()));
            sb.Append(LINEFEED);

            return sb.ToString();
        }

        public override bool Resolve(string responseXmlPart)
        {
            if (string.IsNullOrEmpty(responseXmlPart))
                return false;

            try
            { 
                // GetValue falls back to false when the XML fails to load or has no
                // IsLoggedOn/Value, so Resolve still succeeds with Value false; text that
                // bool.Parse rejects throws and makes Resolve return false.
                Value = bool.Parse(XmlHelper.GetValue(responseXmlPart, string.Format("{0}/Value", ItemName), "false"));

                return true;
            }
            catch 
            {
                return false;
            }
        }
    }
}
