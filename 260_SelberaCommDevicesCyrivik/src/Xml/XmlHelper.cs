/*
 * Extracts pieces of a reply by loading the whole string into a new XmlDocument on each call and
 * running an XPath relative to the document, so the path's first step must name the root element.
 * GetValue returns element text, GetAttributesVal returns the val attribute, and GetTelegramValue
 * maps TelegramType text onto the enum.
 */
using System.Xml;

namespace Selbera.Comm.Devices.Cyrivik.Xml
{
    public static class XmlHelper
    {
        /// <summary>
        /// 获取返回的xml里的值
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <param name="xpath"></param>
        /// <param name="defaultStr"></param>
        /// <returns></returns>
        public static string GetValue(string xmlStr, string xpath, string defaultStr)
        {
            // Empty input returns string.Empty rather than defaultStr; any later failure, whether
            // a load error, a missing node or, in the next method, a missing attribute, returns
            // defaultStr.
            if (string.IsNullOrEmpty(xmlStr))
                return string.Empty;

            try
            { 
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the reply are not
                // fetched.
                doc.XmlResolver = null;
                doc.LoadXml(xmlStr);
                XmlNode node = doc.SelectSingleNode(xpath);
                return node.InnerText;
            }
            catch
            {
                return defaultStr;
            }
             
        }

        public static string GetAttributesVal(string xmlStr, string xpath, string defaultStr)
        {
            if (string.IsNullOrEmpty(xmlStr))
                return string.Empty;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xmlStr);
                XmlNode node = doc.SelectSingleNode(xpath);

                // Example: SETTemperature/Value on <SETTemperature><Value
                // val="273.15"/></SETTemperature> returns 273.15; without a val attribute the
                // indexer gives null, the access throws, and defaultStr comes back.
                return node.Attributes["val"].Value;
            }
            catch
            {
                return defaultStr;
            }
        }

        /// <summary>
        /// 解析TelegramType返回的结果
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <param name="xpath"></param>
        /// <param name="defaultTelegram"></param>
        /// <returns></returns>
        public static TelegramType GetTelegramValue(string xmlStr, string xpath, TelegramType defaultTelegram)
        {
            if (string.IsNullOrEmpty(xmlStr))
                return TelegramType.Unknown;

            TelegramType telegram = defaultTelegram;

            // Unlike the other two methods there is no catch, so malformed XML throws to the
            // caller.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlStr);
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node != null)
            {
                // Matching is exact and case-sensitive after trimming; unmatched text or a missing
                // node keeps defaultTelegram, so Unknown comes back only for empty input or when
                // it is passed as the default.
                switch (node.InnerText.Trim())
                {
                    case "get-request":
                        telegram = TelegramType.Get_request;
                        break;
                    case "get-response":
                        telegram = TelegramType.Get_response;
                        break;
                    case "call-request":
                        telegram = TelegramType.Call_request;
                        break;
                    case "event":
                        telegram = TelegramType.Event;
                        break;
                    case "event-response":
                        telegram = TelegramType.Event_response;
                        break;
                    case "call-response":
                        telegram = TelegramType.Call_response;
                        break;
                    case "set-request":
                        telegram = TelegramType.Set_request;
                        break;
                    case "set-response":
                        telegram = TelegramType.Set_response;
                        break;
                }
            }

            return telegram;
        } 
    }
}
