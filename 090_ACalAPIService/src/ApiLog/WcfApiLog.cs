/*
 * A plain data record describing one API call. The interceptor fills it, and ApiLogService reads
 * ServiceContract, OperationContract and ClientIp from it. ToString writes every property on its
 * own "Name: value" line.
 */
using System;
using System.Net;
using System.Text;

namespace ACalAPIService.ApiLog
{
    public class WcfApiLog
    {
        public Int64 Id { get; set; }
        
        // 操作者ID（账户标识）
        public string OperatorId { get; set; }
        // 操作者名称（账户昵称/姓名）
        public string OperatorName { get; set; }
        // 操作时间
        public DateTime LogTime { get; set; } = DateTime.UtcNow;

        // 请求相关
        public string ClientIp { get; set; }               // 客户端IP
        /// <summary>
        /// Holds the short type name of the service implementation; ApiLogService writes it as the
        /// system log type.
        /// </summary>
        public string ServiceContract { get; set; }        // WCF接口/服务名称
        /// <summary>
        /// Holds the ToString of the matched URI template's Data, which may be null; it becomes the
        /// log's operation type.
        /// </summary>
        public string OperationContract { get; set; }      // WCF操作/方法名
        public string HttpMethod { get; set; }             // HTTP方式（GET/POST等）
        public string RequestUrl { get; set; }             // 请求接口URL
        public string RequestHeaders { get; set; }         // 请求头（可选脱敏）
        public string RequestBody { get; set; }            // 请求参数（敏感内容脱敏）

        // 响应与错误
        public HttpStatusCode? ResponseStatusCode { get; set; } // 响应码
        public long ElapsedMilliseconds { get; set; }       // 请求耗时
        public string Exception { get; set; }              // 异常信息

        public bool Success { get; set; }                  // 是否成功（无异常为true）

        /// <summary>
        /// Null strings and a null status code print as nothing after the colon, for example
        /// "ResponseStatusCode: ". LogTime is formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Id: {Id}");
            sb.AppendLine($"OperatorId: {OperatorId}");
            sb.AppendLine($"OperatorName: {OperatorName}");
            sb.AppendLine($"LogTime: {LogTime}");
            sb.AppendLine($"ClientIp: {ClientIp}");
            sb.AppendLine($"ServiceContract: {ServiceContract}");
            sb.AppendLine($"OperationContract: {OperationContract}");
            sb.AppendLine($"HttpMethod: {HttpMethod}");
            sb.AppendLine($"RequestUrl: {RequestUrl}");
            sb.AppendLine($"RequestHeaders: {RequestHeaders}");
            sb.AppendLine($"RequestBody: {RequestBody}");
            sb.AppendLine($"ResponseStatusCode: {ResponseStatusCode}");
            sb.AppendLine($"ElapsedMilliseconds: {ElapsedMilliseconds}");
            sb.AppendLine($"Exception: {Exception}");
            sb.AppendLine($"Success: {Success}");
            return sb.ToString();
        }
    }
}
