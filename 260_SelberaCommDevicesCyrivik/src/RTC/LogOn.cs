/*
 * Telegram item for the LogOn call; its request has no Value element, and Resolve treats any reply
 * text as success.
 */
using Selbera.Comm.Devices.Cyrivik.Xml;

namespace Selbera.Comm.Devices.Cyrivik.RTC
{
    //<LogOn seq="0">
    //<ProtocolVersion>3</ProtocolVersion>
    //<TelegramType>call-response</TelegramType>
    //</LogOn>
    public class LogOn : XmlItemBase
    { 
        public override string ItemName
        {
            get { return "LogOn"; }
        }

        public override string TypeName
        {
            get
            {
                return "Cyrivik.Jofra350.Communication.Telegrams.JCAPI.AccessManager.LogOn";
            }
        }

        public LogOn(TelegramType telegram)
            : base(telegram) { }

        public override string GetValueXml()
        {
            return string.Empty;
        }


        /// <summary>  
        ///  返回内容不为空即视为已经登录
        /// </summary>
        /// <param name="responseXmlPart"></param>
        /// <returns></returns>
        public override bool Resolve(string responseXmlPart)
        {
            if (string.IsNullOrEmpty(responseXmlPart))
                return false; 

                // The reply is never parsed, so malformed text also counts as success, and
                // Telegram keeps the value given to the constructor.
                return true;
          
        }
         
    }
}
