/*
 * Turns a certificate QR-code link response, read from a file path or from an XML string, into a
 * CertQRCodeLinkResponseMsg. Both public loaders load an XmlDocument with external resolution
 * turned off. If loading fails they log the error and return null; otherwise they pass the
 * document to ParseResponseXmlCore. That method collects the text of every CertQRCodeLink element
 * in document order and marks the result successful. So callers get null for a missing file, empty
 * input, malformed XML or an exception during parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Cal2.UserPlugin
{
    // 响应 报文
    public class CertQRCodeLinkResponseMsg
    {
        /// <summary>
        /// 指示响应是否成功(主要是指服务端对请求处理成功）
        /// </summary>
        public Boolean IsSuccess { get; set; }

        /// <summary>
        /// 错误消息(主要是指服务端对请求进行处理时发生的服务端本地异常）
        /// </summary>
        public String ErrorMsg { get; set;}

        /// <summary>
        /// 检定证书QRCode Link列表(有序)
        /// </summary>
        public List<string> CertQRCodeLinkList
        {
            get;
            set;
        }

        /// <summary>
        /// 从响应XML文件对象序列化
        /// </summary>
        /// <returns>响应XML对象模型</returns>
        public static CertQRCodeLinkResponseMsg ParsingResponseXml(string reponseFile)
        {
            // A missing path returns null before any XML work, so nothing is logged in that case.
            if (!File.Exists(reponseFile)) return null;

            XmlDocument doc = new XmlDocument();
            // Clearing the resolver keeps Load from fetching external DTDs or entities referenced
            // by the response.
            doc.XmlResolver = null;
            try
            {
                doc.Load(reponseFile);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }

            return ParseResponseXmlCore(doc);
        }

        /// <summary>
        /// 从XML文档内容对象序列化
        /// </summary>
        /// <returns>响应XML对象模型</returns>
        public static CertQRCodeLinkResponseMsg ParsingResponseXmlFromContent(string content)
        {
            if (string.IsNullOrEmpty(content)) return null;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(content);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }

            return ParseResponseXmlCore(doc);
        }

        /// <summary>
        /// 解析XML文档
        /// </summary>
        private static CertQRCodeLinkResponseMsg ParseResponseXmlCore(XmlDocument xmlDocRequest)
        {
            CertQRCodeLinkResponseMsg response = new CertQRCodeLinkResponseMsg();
            response.CertQRCodeLinkList = new List<string>();
            try
            {
                // The leading // searches the whole document, so the message element need not be
                // the root; a response with no matching elements gives an empty list and still
                // counts as success.
                XmlNodeList nodles = xmlDocRequest.SelectNodes("//UserPlugin_CertQRCodeLinkResponse_Msg/CertQRCodeLinkList/CertQRCodeLink");

                if (nodles == null) return null;
                foreach (XmlNode node in nodles)
                {
                    response.CertQRCodeLinkList.Add(node.InnerText);
                }
                // IsSuccess is true on every non-null result from this class, because each failure
                // path returns null instead.
                response.IsSuccess = true;
                return response;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                response.ErrorMsg = ex.Message;
                return null;
            }
        }
    }
}
