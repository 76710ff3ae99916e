using System;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;
using Selbera.ACal.Dto;

namespace ACalAPIService.Json
{
    /// <summary>
    /// The webHttp behavior with JSON bodies read and written by Newtonsoft (JsonSerializerHelper)
    /// instead of the data contract serializer, so operations can take the DTOs and return any
    /// object, anonymous ones included. The endpoint's binding maps every content type to Raw
    /// (JsonRawMapper), so a request body arrives as the bytes the client sent.
    /// </summary>
    public class NewtonsoftJsonBehavior : WebHttpBehavior
    {
        protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new NewtonsoftJsonDispatchFormatter(operationDescription);
        }

        protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new NewtonsoftJsonDispatchFormatter(operationDescription);
        }

        /// <summary>
        /// Reads the single body parameter of an operation from the raw request and writes the
        /// result as raw JSON.
        /// </summary>
        private class NewtonsoftJsonDispatchFormatter : IDispatchMessageFormatter
        {
            private readonly OperationDescription _operation;

            public NewtonsoftJsonDispatchFormatter(OperationDescription operation)
            {
                _operation = operation;
            }

            public void DeserializeRequest(Message message, object[] parameters)
            {
                if (parameters.Length == 0 || message.IsEmpty)
                {
                    return;
                }
                byte[] body;
                using (XmlDictionaryReader reader = message.GetReaderAtBodyContents())
                {
                    reader.ReadStartElement("Binary");
                    body = reader.ReadContentAsBase64();
                }
                string json = Encoding.UTF8.GetString(body);
                Type parameterType = _operation.Messages[0].Body.Parts[0].Type;
                parameters[0] = JsonSerializerHelper.Deserialize(json, parameterType);
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                byte[] body = Encoding.UTF8.GetBytes(JsonSerializerHelper.Serialize(result));
                Message reply = Message.CreateMessage(messageVersion, _operation.Messages[1].Action, new RawBodyWriter(body));
                reply.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Raw));
                HttpResponseMessageProperty response = new HttpResponseMessageProperty();
                response.Headers[HttpResponseHeader.ContentType] = "application/json; charset=utf-8";
                reply.Properties.Add(HttpResponseMessageProperty.Name, response);
                return reply;
            }
        }
    }
}
