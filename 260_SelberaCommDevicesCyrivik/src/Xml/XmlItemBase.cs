/*
 * Base for telegram items: subclasses supply ItemName, TypeName, the body from GetValueXml and a
 * Resolve parser. GetXmlStr wraps the body in the XML header and a root element named ItemName
 * with the schema namespaces and ItemSeq, plus ProtocolVersion and TelegramType lines.
 * GetCommandStr prefixes that XML with Length, Version, Type and Seq header lines and a blank
 * line.
 */
using System.Text;

namespace Selbera.Comm.Devices.Cyrivik.Xml
{
    /// <summary>
    /// 对应的UCI的telegram中的各种类型
    /// </summary>
    public abstract class XmlItemBase
    {
        /// <summary>
        /// 初始化头部
        /// </summary>
        protected const string XML_HEADER = "<?xml version=\"1.0\"?>";
        /// <summary>
        /// 初始化命名空间
        /// </summary>
        protected const string XMLNS = "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"";
        /// <summary>
        /// 换行符
        /// </summary>
        protected const string LINEFEED = "\r\n";
        /// <summary>
        /// 缩进符
        /// </summary>
        protected const string INDENT = "  ";
        /// <summary>
        /// 协议版本标号
        /// </summary>
        protected const int VERSION = 1;
        /// <summary>
        /// Application版本标号
        /// </summary>
        protected string Version = "1.0.1691.0";

        /// <summary>
        /// 类型名称
        /// </summary>
        public abstract string TypeName { get; }

        /// <summary>
        /// 名称
        /// </summary>
        public abstract string ItemName { get; }

        public int ProtocolVersion
        {
            // Returns the constant VERSION; there is no setter.
            get { return VERSION; }
        }
         
        /// <summary>
        /// Starts as Get_request under the parameterless constructor; only subclasses can change
        /// it, such as the Resolve methods that read TelegramType.
        /// </summary>
        protected TelegramType _telegram = TelegramType.Get_request;
        public TelegramType Telegram
        {
            get { return _telegram; }
            protected set { _telegram = value; }
        }
         
        public int ItemSeq { get; set; }

        public abstract string GetValueXml();

        /// <summary>
        /// 转化解析对应的节点的内容
        /// 节点一般都是(ItemName +RES/Value/SET/READ等结构
        /// </summary>
        /// <param name="responseXmlPart"></param>
        /// <returns></returns>
        public abstract bool Resolve(string responseXmlPart);
         
        public XmlItemBase()
        {
        }

        protected XmlItemBase(TelegramType telegram)
        {
            Telegram = telegram;
        }
         
        public string GetCommandStr(int seq)
        {
            StringBuilder sb = new StringBuilder();

            // The seq argument goes only into the Seq header line, while the root's Seq attribute
            // comes from ItemSeq, so callers set the two independently.
            string xmlStr = GetXmlStr();

            // Length counts the XML only, not the header lines; ASCII gives one byte per
            // character, so it equals xmlStr.Length, CRLF pairs included.
            sb.Append(string.Format("Length:{0}\r\n", System.Text.Encoding.ASCII.GetBytes(xmlStr).Length));
            sb.Append(string.Format("Version:{0}\r\n", Version));
            sb.Append(string.Format("Type:{0}\r\n", TypeName));
            sb.Append(string.Format("Seq:{0}\r\n", seq));
            sb.Append(LINEFEED);           
            sb.Append(xmlStr);

            return sb.ToString();
        }

        public string GetXmlStr()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(XML_HEADER);
            sb.Append(LINEFEED);
            sb.Append(string.Format("<{0} {1} Seq=\"{2}\">", ItemName, XMLNS, ItemSeq));
            sb.Append(LINEFEED);
            sb.Append(INDENT);
            sb.Append(string.Format("<ProtocolVersion>{0}</ProtocolVersion>", ProtocolVersion));
            sb.Append(LINEFEED);
            sb.Append(INDENT);
            // The TelegramType text is the enum member's EnumDescription text, or its name when
            // none is attached.
            sb.Append(string.Format("<TelegramType>{0}</TelegramType>", EnumDescription.GetEnumDescription(Telegram)));
            sb.Append(LINEFEED);

            sb.Append(GetValueXml());

            // No line break is added here, so the closing tag sits on its own line after a body
            // ending in LINEFEED, or right after the TelegramType line when the body is empty.
            sb.Append(string.Format("</{0}>", ItemName));

            return sb.ToString();
        }
    }
}
