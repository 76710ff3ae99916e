/*
 * Data carriers that HttpHelper fills for IHttpLogger: one for the outgoing request and one for
 * the response, which links back to its request. Each ToString renders a multi-line text block,
 * with dictionaries written as compact JSON.
 */
using System;
using System.Collections.Generic;

namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// 请求日志实体（完整封装请求参数）
    /// </summary>
    public class HttpRequestLogInfo
    {
        /// <summary>
        /// 请求完整URL（含查询参数）
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 请求方式（GET/POST/PUT/DELETE）
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 请求头字典
        /// </summary>
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// URL查询参数字典
        /// </summary>
        public Dictionary<string, string> QueryParameters { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 请求体（表单/JSON字符串，二进制会提示）
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime RequestTime { get; set; } = DateTime.Now;

        /// <summary>
        /// 字典转JSON字符串（处理空值）
        /// </summary>
        public static string DictionaryToJsonString(Dictionary<string, string> dict)
        {
            // Null gives "{}"; otherwise the keys and values are written as a JSON object such as
            // {"a":"1"}.
            if (dict == null) return "{}";
            return Newtonsoft.Json.JsonConvert.SerializeObject(dict);
        }

        public override string ToString()
        {
            // Produces four lines: time, method and URL, then headers, query parameters and body.
            // The last line has no trailing newline.
            return $"[Request] => [{RequestTime:yyyy-MM-dd HH:mm:ss}] [{Method}] [{Url}]{Environment.NewLine}" +
                   $"Headers = {DictionaryToJsonString(Headers)}{Environment.NewLine}" +
                   $"QueryParameters = {DictionaryToJsonString(QueryParameters)}{Environment.NewLine}" +
                   $"Body = {Body}";
        }
    }

    /// <summary>
    /// 响应日志实体（完整封装响应结果）
    /// </summary>
    public class HttpResponseLogInfo
    {
        /// <summary>
        /// 关联请求日志
        /// </summary>
        public HttpRequestLogInfo RequestInfo { get; set; }

        /// <summary>
        /// HTTP状态码
        /// </summary>
        public System.Net.HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// 响应头字典
        /// </summary>
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 响应体（文本/JSON字符串）
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 响应耗时（毫秒）
        /// </summary>
        public long ResponseMilliseconds { get; set; }

        /// <summary>
        /// 错误信息（失败时）
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 字典转JSON字符串（处理空值）
        /// </summary>
        public static string DictionaryToJsonString(Dictionary<string, string> dict)
        {
            // Same conversion as in the request class.
            if (dict == null) return "{}";
            return Newtonsoft.Json.JsonConvert.SerializeObject(dict);
        }

        public override string ToString()
        {
            // A missing RequestInfo leaves the first line's brackets empty. The status prints as
            // number and name, such as "404 NotFound", and the ErrorMessage line appears only when
            // a message is set. Unlike the request text, every line ends with a newline.
            return $"[Response] <= [{RequestInfo?.RequestTime:yyyy-MM-dd HH:mm:ss}] [{RequestInfo?.Method}] [{RequestInfo?.Url}]{Environment.NewLine}" +
                   $"StatusCode = {(int)StatusCode} {StatusCode}{Environment.NewLine}" +
                   $"ResponseMilliseconds = {ResponseMilliseconds} ms{Environment.NewLine}" +
                   $"Headers = {DictionaryToJsonString(Headers)}{Environment.NewLine}" +
                   $"Body = {Body}{Environment.NewLine}" +
                   (string.IsNullOrEmpty(ErrorMessage) ? string.Empty : $"ErrorMessage = {ErrorMessage}{Environment.NewLine}");
        }
    }
}
