/*
 * Reads an order-information response, given as a file path or an XML string, into an
 * OrderInfoResponseMsg. The two public loaders use the same guard, load and log pattern, then pass
 * the parsed XmlDocument to ParseResponseXmlCore. That method decodes the OrderInfo element from
 * Base64 into UTF-8 JSON and deserializes it with Json.NET. It then checks for a non-empty
 * ExceptionMessage element, which turns the result into a failure that carries the remote error
 * text. Load failures and exceptions while decoding return null rather than a response object.
 */
using System;
using System.IO;
using System.Xml;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.DomainModel;
using Newtonsoft.Json;

namespace Cal2.UserPlugin
{
    // 响应 报文
    public class OrderInfoResponseMsg
    {
       /// <summary>
       /// 订单信息
       /// </summary>
       public OrderInfo OrderInfo
       {
            get;
            set;
       }
              
        /// <summary>
        /// 指示响应是否成功(主要是指服务端对请求处理成功）
        /// </summary>
        public Boolean IsSuccess { get; set; }

        /// <summary>
        /// 错误消息(主要是指服务端对请求进行处理时发生的服务端本地异常）
        /// </summary>
        public String ErrorMsg { get; set;}

        /// <summary>
        /// 从响应XML文件对象序列化
        /// </summary>
        /// <returns>响应XML对象模型</returns>
        public static OrderInfoResponseMsg ParsingResponseXml(string reponseFile)
        {
            if (!File.Exists(reponseFile)) return null;

            XmlDocument doc = new XmlDocument();
            // With the resolver cleared, external DTDs and entities are not fetched while the
            // document loads.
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
        public static OrderInfoResponseMsg ParsingResponseXmlFromContent(string content)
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
        private static OrderInfoResponseMsg ParseResponseXmlCore(XmlDocument xmlDocRequest)
        {
            OrderInfoResponseMsg response = new OrderInfoResponseMsg();
            // The result starts as successful, so a message with neither OrderInfo nor
            // ExceptionMessage still returns IsSuccess true with OrderInfo left null.
            response.IsSuccess = true;
            try
            {
                XmlNode orderInfoNode = xmlDocRequest.SelectSingleNode("//UserPlugin_OrderInfoResponse_Msg/OrderInfo");
                if (orderInfoNode != null && !string.IsNullOrEmpty(orderInfoNode.InnerText))
                {
                    // Invalid Base64 throws a FormatException here, and the catch below turns it
                    // into a null return; an empty OrderInfo element is skipped by the check
                    // above, so it never reaches the decoder.
                    string jsonText = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(orderInfoNode.InnerText));
                    response.OrderInfo = JsonConvert.DeserializeObject<OrderInfo>(jsonText);
                }

            

                // 解析报文异常，发送端服务（云端服务）发生异常
                XmlNode exceptionNode = xmlDocRequest.SelectSingleNode("//UserPlugin_OrderInfoResponse_Msg/ExceptionMessage");
                // This check runs after OrderInfo is read, so a message that carries both gives a
                // populated OrderInfo together with IsSuccess false and ErrorMsg set.
                if (exceptionNode != null && !string.IsNullOrEmpty(exceptionNode.InnerText))
                {
                    response.ErrorMsg = exceptionNode.InnerText;
                    response.IsSuccess = false;
                }

             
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
