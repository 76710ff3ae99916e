/*
 * A WCF dispatch inspector that captures who called, from where and which contract, and hands that
 * record to the log service once the operation has finished. AfterReceiveRequest first clears the
 * per-flow deferred log action, then fills a WcfApiLog from the security, operation and web
 * contexts and returns it as correlation state. WCF passes that same object to BeforeSendReply,
 * which asks IApiLogService to run whatever log action the operation registered in ApiLogContext.
 * The private helpers buffer a message and write it out as XML text, pull a Base64 Binary element
 * out of it, mask password values and the Authorization header, and read a fault reply into text.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WebOperationContext = System.ServiceModel.Web.WebOperationContext;

namespace ACalAPIService.ApiLog
{
    public class ApiLogInterceptor : IDispatchMessageInspector
    {
        private readonly IApiLogService _ApiLogService;
        private DateTime _RequestStartTime;

        public ApiLogInterceptor(IApiLogService apiLogService)
        {
            _ApiLogService = apiLogService;
        }

        // 接收请求后（操作执行前）
        public object AfterReceiveRequest(
            ref System.ServiceModel.Channels.Message request,
            IClientChannel channel,
            InstanceContext instanceContext)
        {
            // Clearing comes first so that an action registered earlier on this async flow cannot
            // be run and tagged with this request's IP and contract.
            _ApiLogService.ResetWriteLogTask();


            _RequestStartTime = DateTime.UtcNow;
            WcfApiLog apiLog = new WcfApiLog();

            // 操作者身份
            var secContext = ServiceSecurityContext.Current;
            if (secContext?.PrimaryIdentity != null)
            {
                // The identity's Name fills both the ID and the display name; without an identity
                // both get the same fixed anonymous-user text.
                apiLog.OperatorId = secContext.PrimaryIdentity.Name;
                apiLog.OperatorName = secContext.PrimaryIdentity.Name;
            }
            else
            {
                apiLog.OperatorId = "匿名用户";
                apiLog.OperatorName = "匿名用户";
            }

            // 请求基础信息
            var operationContext = OperationContext.Current;
            apiLog.ClientIp = GetClientIpViaOperationContext(operationContext);
            // Type.Name already has no namespace, so Split('.').LastOrDefault normally returns it
            // unchanged; for DUTService the result is "DUTService". ApiLogService later copies
            // this value into the system log's LogType.
            apiLog.ServiceContract = operationContext.EndpointDispatcher.DispatchRuntime.Type.Name.Split('.')
                .LastOrDefault();


            var webContext = WebOperationContext.Current;
            apiLog.HttpMethod = webContext.IncomingRequest.Method;
            apiLog.RequestUrl = webContext.IncomingRequest.UriTemplateMatch.RequestUri.ToString();
            // Data is the object tied to the matched URI template, and its ToString becomes the
            // operation name that ApiLogService writes as the log's OperationType. The ?. leaves
            // it null when no Data is set.
            apiLog.OperationContract = webContext.IncomingRequest.UriTemplateMatch.Data?.ToString();

            // WCF keeps this return value as correlation state and hands the same instance to
            // BeforeSendReply for this request.
            return apiLog;
        }

        // 返回响应后（操作执行后）
        public void BeforeSendReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
            var apiLog = correlationState as WcfApiLog;
            // A null or non-WcfApiLog state means nothing was captured for this call, so no log is
            // written.
            if (apiLog == null) return;

            try
            {
                // StartWriteLogTaskAsync reads the AsyncLocal action synchronously, before its
                // first await, so it gets the action from this reply's flow. The returned task is
                // not awaited. Failures inside the write are logged inside the service, so only a
                // synchronous throw reaches this catch.
                _ApiLogService.StartWriteLogTaskAsync(apiLog);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"API日志写入失败：{ex.Message}");
            }
        }

        // 获取客户端IP（WCF方式）
        private string GetClientIpViaOperationContext(OperationContext operationContext)
        {
            // Each fallback returns descriptive text instead of null, so ClientIp always holds a
            // string.
            if (operationContext == null)
                return "未知IP（无OperationContext）";

            // 方式1：通过IncomingMessageProperties获取RemoteEndpointMessageProperty
            if (operationContext.IncomingMessageProperties.TryGetValue(
                    System.ServiceModel.Channels.RemoteEndpointMessageProperty.Name,
                    out var property))
            {
                // Address is the remote IP only; the port in the same property is not used. A
                // missing or wrongly typed property falls through to the fixed text below.
                var remoteProperty = property as System.ServiceModel.Channels.RemoteEndpointMessageProperty;
                if (remoteProperty != null)
                {
                    return remoteProperty.Address; // 客户端IP
                }
            }

            return "未知IP（未找到RemoteEndpoint）";
        }

        // 读取并脱敏请求体（假设为JSON格式）
        private string ReadAndMaskJsonRequestBody(ref System.ServiceModel.Channels.Message request)
        {
            // A null or empty message yields an empty string rather than a marker text.
            if (request == null || request.IsEmpty)
                return string.Empty;

            // 1. 克隆消息并缓冲
            var buffer = request.CreateBufferedCopy(int.MaxValue);
            // Buffering consumes the original message, which can be read only once. The ref
            // parameter is therefore replaced with a fresh copy so the dispatcher can still read
            // the request.
            request = buffer.CreateMessage(); // 恢复原消息
            var loggingMessage = buffer.CreateMessage(); // 用于日志的消息副本

            // 2. 将整个SOAP消息写入内存流
            string soapXml;
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = XmlDictionaryWriter.CreateTextWriter(memoryStream, Encoding.UTF8))
                {
                    loggingMessage.WriteMessage(writer);
                    writer.Flush();
                    // ToArray is taken after Flush, so the bytes hold the whole envelope. They are
                    // decoded with the same UTF-8 encoding the writer used.
                    soapXml = Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }


            // 3. 从SOAP中提取<Binary>元素的Base64内容
            var base64Content = ExtractBinaryContent(soapXml);
            // Failures return readable marker strings instead of null, so the caller always has
            // text to store.
            if (string.IsNullOrEmpty(base64Content))
            {
                return "无法提取Binary元素内容";
            }

            // 4. Base64解码为JSON字符串
            var jsonBody = DecodeBase64(base64Content);
            if (string.IsNullOrEmpty(jsonBody))
            {
                return "Binary内容Base64解码失败";
            }

            // 5. 脱敏处理
            return MaskSensitiveData(jsonBody);
        }

        // 从SOAP XML中提取Binary元素内容
        private string ExtractBinaryContent(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                // ReadToFollowing matches the first element whose qualified name is exactly
                // "Binary", so a prefixed name such as x:Binary is not found and the method
                // returns null.
                if (reader.ReadToFollowing("Binary"))
                {
                    return reader.ReadElementContentAsString();
                }
            }

            return null;
        }

        // Base64解码为字符串
        private string DecodeBase64(string base64)
        {
            try
            {
                // Text that is not valid Base64 throws a FormatException, which the catch turns
                // into null. Invalid UTF-8 bytes are replaced during decoding rather than thrown.
                var bytes = Convert.FromBase64String(base64);
                return Encoding.UTF8.GetString(bytes);
            }
            catch
            {
                return null; // 非Base64内容
            }
        }

        // 脱敏敏感参数（如密码）
        private string MaskSensitiveData(string content)
        {
            if (string.IsNullOrEmpty(content)) return content;

            // Example: {"password":"abc"} becomes {"Password":"***"}. IgnoreCase matches the key
            // in any case, but the replacement uses the spelling in this list. Values written with
            // spaces around the colon, non-string values and values containing escaped quotes do
            // not match the pattern.
            var sensitiveFields = new[] { "Password" }; // 敏感字段列表
            foreach (var field in sensitiveFields)
            {
                // JSON脱敏：匹配 "field":"value" 替换为 "field":"***"
                content = Regex.Replace(
                    content,
                    $"\"{field}\":\"[^\"]*\"",
                    $"\"{field}\":\"***\"",
                    RegexOptions.IgnoreCase
                );
            }

            return content;
        }

        // 序列化请求头（忽略敏感头）
        private string SerializeAndMaskHeaders(WebHeaderCollection headers)
        {
            var headerDict = new System.Collections.Generic.Dictionary<string, string>();
            // A header with several values comes back from the indexer as one joined string. The
            // Authorization check ignores case, so "authorization" is also masked.
            foreach (string key in headers.AllKeys)
            {
                // 敏感头脱敏（如Authorization）
                if (string.Equals(key, "Authorization", StringComparison.OrdinalIgnoreCase))
                    headerDict[key] = "***";
                else
                    headerDict[key] = headers[key];
            }

            return JsonConvert.SerializeObject(headerDict);
        }

        // 提取错误消息（不创建记录，仅用于上下文）
        private string ExtractFaultMessage(System.ServiceModel.Channels.Message reply)
        {
            // Any failure while buffering or writing returns a fixed message instead of throwing.
            try
            {
                // 1. 克隆消息并创建新的可读取的副本
                var buffer = reply.CreateBufferedCopy(int.MaxValue);
                var bufferedMessage = buffer.CreateMessage();

                // 2. 将消息内容写入内存流并转换为字符串
                using (var memoryStream = new MemoryStream())
                {
                    // CreateTextWriter without an encoding writes UTF-8, which matches the
                    // GetString call below.
                    using (var writer = XmlDictionaryWriter.CreateTextWriter(memoryStream))
                    {
                        bufferedMessage.WriteMessage(writer);
                        writer.Flush();

                        // 3. 将消息内容转换为字符串
                        return Encoding.UTF8.GetString(memoryStream.ToArray());
                    }
                }
            }
            catch
            {
                return "发生错误（无法解析错误消息）";
            }
        }
    }
}
