/*
 * Builds a RecordNoResponseMsg from a record-number response supplied either as a file path or as
 * XML text. Each public loader returns null for a missing file or an empty string. It loads an
 * XmlDocument without external resolution, logs and returns null on a load error, and otherwise
 * hands off to ParseResponseXmlCore. That method copies the text of each RecordNo element under
 * RecordNoList, in document order, and marks the result successful.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Cal2.DomainModel;

namespace Cal2.UserPlugin
{
    // 响应 报文
    public class RecordNoResponseMsg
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
        /// 记录编号列表
        /// </summary>
        public List<String> RecordNoList
        {
            get;
            set;
        }

        /// <summary>
        /// 从响应XML文件对象序列化
        /// </summary>
        /// <returns>响应XML对象模型</returns>
        public static RecordNoResponseMsg ParsingResponseXml(string reponseFile)
        {
            if (!File.Exists(reponseFile)) return null;

            XmlDocument doc = new XmlDocument();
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
        public static RecordNoResponseMsg ParsingResponseXmlFromContent(string content)
        {
            // Both null and empty strings return null here without any log entry.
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
        private static RecordNoResponseMsg ParseResponseXmlCore(XmlDocument xmlDocRequest)
        {
            RecordNoResponseMsg response = new RecordNoResponseMsg();
            response.RecordNoList = new List<String>();
            try
            {
                // The // prefix finds the message element anywhere in the document; when no
                // RecordNo elements match, RecordNoList stays empty but the result is still
                // successful.
                XmlNodeList nodles = xmlDocRequest.SelectNodes("//UserPlugin_RecordNoResponse_Msg/RecordNoList/RecordNo");

                if (nodles == null) return null;
                foreach (XmlNode node in nodles)
                {
                    // InnerText joins all descendant text, so a RecordNo element that has child
                    // markup contributes its combined text as a single entry.
                    response.RecordNoList.Add(node.InnerText);
                }
                response.IsSuccess = true;
                return response;
            }
            catch (Exception ex)
            {
                // Any exception while selecting or reading nodes is logged, and the partly filled
                // response is dropped in favour of null.
                Cal2Logger.Instance.Exception(ex);
                response.ErrorMsg = ex.Message;
                return null;
            }
        }
    }
}
