using System.Xml;

namespace Cal2.Util
{
    /// <summary>
    /// Attribute values of the XML nodes of the configuration files.
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// The attribute's text, or "" when the node has no such attribute.
        /// </summary>
        public static string GetAttributeStringValue(XmlNode node, string attributeName)
        {
            XmlAttribute attribute = node.Attributes?[attributeName];
            return attribute != null ? attribute.Value : string.Empty;
        }

        /// <summary>
        /// The attribute as a whole number, or 0 when it is missing or not a number.
        /// </summary>
        public static int GetAttributeIntValue(XmlNode node, string attributeName)
        {
            int value;
            return int.TryParse(GetAttributeStringValue(node, attributeName), out value) ? value : 0;
        }

        /// <summary>
        /// The attribute as a flag ("true"/"false", or a number other than 0 for true); false when
        /// it is missing.
        /// </summary>
        public static bool GetAttributeBooleanValue(XmlNode node, string attributeName)
        {
            string text = GetAttributeStringValue(node, attributeName);
            bool flag;
            if (bool.TryParse(text, out flag))
            {
                return flag;
            }
            int number;
            return int.TryParse(text, out number) && number != 0;
        }
    }
}
