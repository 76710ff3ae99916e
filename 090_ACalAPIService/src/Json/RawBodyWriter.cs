/*
 * Writes a byte array as a message body, base64-encoded inside a Binary element.
 */
using System.Xml;
using System.ServiceModel.Channels;

namespace ACalAPIService.Json
{
    /// <summary>
    /// 模拟webHttpb
    /// </summary>
    class RawBodyWriter : BodyWriter
    {
        byte[] content;

        /// <summary>
        /// Passing true marks the body as buffered, so it can be written more than once.
        /// </summary>
        public RawBodyWriter(byte[] content) : base(true)
        {
            this.content = content;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            writer.WriteStartElement("Binary");
            writer.WriteBase64(content, 0, content.Length);
            writer.WriteEndElement();
        }
    }
}
