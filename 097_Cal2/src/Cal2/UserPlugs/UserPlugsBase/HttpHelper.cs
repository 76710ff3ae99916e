/*
 * Sends HTTP requests through HttpWebRequest and reports the outcome in an HttpResult<T> holding
 * the status, raw text, JSON-deserialized data and response headers. Get, Delete, PostForm,
 * PostJson and PutJson turn their arguments into body bytes and a content type, then hand
 * everything to SendRequest. SendRequest appends query parameters, logs the request, sends it,
 * reads the reply as UTF-8, deserializes it with Json.NET and logs the response in its finally
 * block. Exceptions raised while building, sending or reading the request are caught and stored in
 * the result instead of being thrown. Logger, Timeout and UserAgent are instance settings read on
 * every call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// HTTP请求工具类，支持完整日志记录（请求URL/参数/请求头/请求体 + 响应全部信息）
    /// </summary>
    public class HttpHelper
    {
        #region 核心属性

        /// <summary>
        /// 通用HTTP日志记录器（可选）
        /// </summary>
        public IHttpLogger Logger { get; set; }

        /// <summary>
        /// 超时时间（毫秒）
        /// </summary>
        public int Timeout { get; set; } = 30000;

        /// <summary>
        /// User-Agent标识
        /// </summary>
        public string UserAgent { get; set; } = "HttpHelper/.NET 4.0";

        #endregion

        #region 常用请求方法（完整参数版本）

        /// <summary>
        /// 发送GET请求并获取响应数据
        /// </summary>
        /// <typeparam name="T">响应数据类型</typeparam>
        /// <param name="url">请求URL（不含查询参数也可）</param>
        /// <param name="queryParameters">URL查询参数（会自动拼接到URL后）</param>
        /// <param name="headers">请求头字典</param>
        /// <returns>包含完整响应信息的结果对象</returns>
        public HttpResult<T> Get<T>(string url,
            Dictionary<string, string> queryParameters = null,
            Dictionary<string, string> headers = null)
        {
            // GET sends no body, so the query dictionary is the only way to pass data.
            return SendRequest<T>(url, HttpMethod.Get, queryParameters, headers);
        }

        /// <summary>
        /// 发送POST请求（表单格式）并获取响应数据
        /// </summary>
        /// <typeparam name="T">响应数据类型</typeparam>
        /// <param name="url">请求URL</param>
        /// <param name="formData">表单数据字典</param>
        /// <param name="queryParameters">URL查询参数（会自动拼接到URL后）</param>
        /// <param name="headers">请求头字典</param>
        /// <returns>包含完整响应信息的结果对象</returns>
        public HttpResult<T> PostForm<T>(string url,
            Dictionary<string, string> formData,
            Dictionary<string, string> queryParameters = null,
            Dictionary<string, string> headers = null)
        {
            // A null or empty dictionary gives an empty body. SendRequest does not write an empty
            // body, but it still sets the form content type.
            string body = ConvertFormData(formData);
            byte[] bodyBytes = Encoding.UTF8.GetBytes(body);

            return SendRequest<T>(url, HttpMethod.Post, queryParameters, headers, bodyBytes, "application/x-www-form-urlencoded");
        }

        /// <summary>
        /// 发送POST请求（JSON格式）并获取响应数据
        /// </summary>
        /// <typeparam name="T">响应数据类型</typeparam>
        /// <param name="url">请求URL</param>
        /// <param name="jsonData">JSON对象或字符串</param>
        /// <param name="queryParameters">URL查询参数（会自动拼接到URL后）</param>
        /// <param name="headers">请求头字典</param>
        /// <returns>包含完整响应信息的结果对象</returns>
        public HttpResult<T> PostJson<T>(string url,
            object jsonData,
            Dictionary<string, string> queryParameters = null,
            Dictionary<string, string> headers = null)
        {
            string jsonStr = null;
            // A string is sent unchanged, so it must already be JSON text. Any other value,
            // including null (which becomes "null"), is serialized by Json.NET with default
            // settings, not with JsonHelper.SerializerSettings.
            if (jsonData is string)
            {
                jsonStr = jsonData as string;
            }
            else
            {
                jsonStr = JsonConvert.SerializeObject(jsonData);
            }

            byte[] bodyBytes = Encoding.UTF8.GetBytes(jsonStr);
            return SendRequest<T>(url, HttpMethod.Post, queryParameters, headers, bodyBytes, "application/json");
        }

        /// <summary>
        /// 发送PUT请求（JSON格式）并获取响应数据
        /// </summary>
        public HttpResult<T> PutJson<T>(string url,
            object jsonData,
            Dictionary<string, string> queryParameters = null,
            Dictionary<string, string> headers = null)
        {
            // Unlike PostJson, this also serializes a string argument, so a string goes out as a
            // quoted JSON string literal rather than as raw JSON.
            string jsonStr = JsonConvert.SerializeObject(jsonData);
            byte[] bodyBytes = Encoding.UTF8.GetBytes(jsonStr);

            return SendRequest<T>(url, HttpMethod.Put, queryParameters, headers, bodyBytes, "application/json");
        }

        /// <summary>
        /// 发送DELETE请求并获取响应数据
        /// </summary>
        public HttpResult<T> Delete<T>(string url,
            Dictionary<string, string> queryParameters = null,
            Dictionary<string, string> headers = null)
        {
            // DELETE, like GET, carries no body.
            return SendRequest<T>(url, HttpMethod.Delete, queryParameters, headers);
        }

        #endregion

        #region 核心请求方法

        /// <summary>
        /// 发送HTTP请求（完整参数版本）
        /// </summary>
        /// <typeparam name="T">响应数据类型</typeparam>
        /// <param name="url">请求URL</param>
        /// <param name="method">请求方式</param>
        /// <param name="queryParameters">URL查询参数</param>
        /// <param name="headers">请求头字典</param>
        /// <param name="bodyData">请求体二进制数据</param>
        /// <param name="contentType">Content-Type头</param>
        /// <returns>完整响应结果</returns>
        public HttpResult<T> SendRequest<T>(string url,
            HttpMethod method,
            Dictionary<string, string> queryParameters = null,
            Dictionary<string, string> headers = null,
            byte[] bodyData = null,
            string contentType = null)
        {
            // The result is filled step by step. On failure it keeps whatever was set before the
            // exception, and unset fields keep their defaults.
            HttpResult<T> result = new HttpResult<T>();
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            System.IO.Stream requestStream = null;
            // Taken before URL building and request logging, so ResponseMilliseconds also counts
            // that work, including the time spent in Logger.LogRequest.
            DateTime requestTime = DateTime.Now;
            HttpRequestLogInfo requestLogInfo = null;

            try
            {
                // 1. 处理URL和查询参数
                string requestUrl = BuildUrlWithQueryParameters(url, queryParameters);
                // The verb is the method value's text in upper case, so a value that prints as
                // Post is sent as POST.
                string httpMethod = method.ToString().ToUpper();

                // 2. 记录请求日志（如果配置了Logger）
                if (Logger != null)
                {
                    // Built only when a Logger is set. If building the URL throws first, this
                    // stays null and the response log below carries a null RequestInfo.
                    requestLogInfo = new HttpRequestLogInfo
                    {
                        Url = requestUrl,
                        Method = httpMethod,
                        QueryParameters = queryParameters ?? new Dictionary<string, string>(),
                        Headers = headers ?? new Dictionary<string, string>(),
                        Body = GetBodyForLog(bodyData, contentType),
                        RequestTime = requestTime
                    };
                    // Logged before the connection is created, so a request that fails later still
                    // has its request entry, followed by a response entry with the error.
                    Logger.LogRequest(requestLogInfo);
                }

                // 3. 创建HttpWebRequest
                request = (HttpWebRequest)WebRequest.Create(requestUrl);
                request.Method = httpMethod;
                // Timeout is in milliseconds and bounds GetRequestStream and GetResponse. When it
                // expires, a WebException is raised and handled below.
                request.Timeout = Timeout;
                request.UserAgent = UserAgent;
                // Redirects are followed, so the status, text and headers recorded come from the
                // final response.
                request.AllowAutoRedirect = true;
                request.KeepAlive = true;

                // 4. 设置Content-Type
                if (!string.IsNullOrEmpty(contentType))
                    request.ContentType = contentType;

                // 5. 添加自定义请求头
                AddHeadersToRequest(request, headers);

                // 6. 写入请求体
                if (bodyData != null && bodyData.Length > 0)
                {
                    // ContentLength must be set before GetRequestStream. Empty bodies skip this
                    // block, so no Content-Length is sent for them.
                    request.ContentLength = bodyData.Length;
                    // The stream is closed before GetResponse, so the whole body has been written
                    // when the reply is requested.
                    using (requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(bodyData, 0, bodyData.Length);
                        requestStream.Flush();
                    }
                }

                // 7. 发送请求并获取响应
                response = (HttpWebResponse)request.GetResponse();

                // 8. 处理响应
                result.StatusCode = response.StatusCode;
                // Any 2xx status counts as success.
                result.IsSuccessStatusCode = (int)response.StatusCode >= 200 && (int)response.StatusCode < 300;

                // The body is always decoded as UTF-8, whatever charset the server declares.
                using (System.IO.Stream responseStream = response.GetResponseStream())
                {
                    if (responseStream != null)
                    {
                        using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            result.ResponseText = reader.ReadToEnd();
                        }
                    }
                }

                // 9. 反序列化响应数据
                if (!string.IsNullOrEmpty(result.ResponseText))
                    result.ResponseData = JsonConvert.DeserializeObject<T>(result.ResponseText);
                // 10. 记录响应头
                result.Headers = new Dictionary<string, string>();
                // Runs after deserialization. If the text is not valid JSON for T, the generic
                // catch records that error: IsSuccessStatusCode becomes false, StatusCode and
                // ResponseText keep their 2xx values, and Headers stays null. Null header keys are
                // skipped.
                foreach (string key in response.Headers.AllKeys)
                    if (key != null)
                        result.Headers[key] = response.Headers[key];
            }
            catch (WebException webEx)
            {
                // HttpWebRequest throws WebException for non-2xx replies as well as for timeouts
                // and connection failures. A connection failure has no Response, so StatusCode
                // keeps its default of 0.
                result.IsSuccessStatusCode = false;
                result.ErrorMessage = webEx.Message;
                result.Exception = webEx;

                // 捕获HTTP错误响应（如404、500）
                HttpWebResponse errorResponse = webEx.Response as HttpWebResponse;
                // For an HTTP error reply such as 404, the status and body text are kept.
                // ResponseData stays at its default and response headers are not copied.
                if (errorResponse != null)
                {
                    result.StatusCode = errorResponse.StatusCode;
                    using (System.IO.Stream errorStream = errorResponse.GetResponseStream())
                    {
                        if (errorStream != null)
                        {
                            using (StreamReader reader = new StreamReader(errorStream, Encoding.UTF8))
                            {
                                result.ResponseText = reader.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Other failures land here without changing the status, for example an invalid URL
                // from WebRequest.Create or a JSON error from deserialization.
                result.IsSuccessStatusCode = false;
                result.ErrorMessage = ex.Message;
                result.Exception = ex;
            }
            finally
            {
                // 记录响应日志
                if (Logger != null)
                {
                    // Runs on every path. A null Headers is logged as an empty dictionary, and the
                    // duration is the time elapsed since requestTime, so 1.5 seconds is logged as
                    // 1500.
                    HttpResponseLogInfo responseLogInfo = new HttpResponseLogInfo
                    {
                        RequestInfo = requestLogInfo,
                        StatusCode = result.StatusCode,
                        Headers = result.Headers ?? new Dictionary<string, string>(),
                        Body = result.ResponseText,
                        ResponseMilliseconds = (long)(DateTime.Now - requestTime).TotalMilliseconds,
                        ErrorMessage = result.ErrorMessage
                    };
                    Logger.LogResponse(responseLogInfo);
                }

                // 释放资源
                requestStream?.Dispose();
                // Any of these handles may still be null when the failure came earlier, hence the
                // null-conditional calls.
                response?.Close();
                request?.Abort();
            }

            return result;
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 获取请求体用于日志记录（处理二进制/敏感数据）
        /// </summary>
        /// <param name="bodyData">请求体字节数组</param>
        /// <param name="contentType">Content-Type头</param>
        /// <returns>适合日志记录的请求体字符串</returns>
        private string GetBodyForLog(byte[] bodyData, string contentType)
        {
            // An empty body logs as an empty string. Only JSON and form bodies are decoded,
            // recognized by substring so "application/json; charset=utf-8" counts. Any other type
            // logs a placeholder with the byte count, such as 1024 for a 1 KB upload.
            if (bodyData == null || bodyData.Length == 0)
                return string.Empty;

            try
            {
                // 文本类数据（JSON/表单）可以直接记录，需脱敏
                if (contentType?.Contains("application/json") == true ||
                    contentType?.Contains("application/x-www-form-urlencoded") == true)
                {
                    string bodyStr = Encoding.UTF8.GetString(bodyData);
                    // 脱敏处理：隐藏密码、token等敏感字段
                    return DesensitizeSensitiveData(bodyStr, contentType);
                }

                // 二进制数据只记录大小
                return $"[二进制数据，长度：{bodyData.Length}字节]";
            }
            catch
            {
                // A decoding or masking error yields a fixed placeholder, so a bad body does not
                // stop the request from being sent.
                return "[无法解析的请求体]";
            }
        }

        /// <summary>
        /// 敏感数据脱敏（可根据需求扩展）
        /// </summary>
        /// <param name="body">原始请求体字符串</param>
        /// <param name="contentType">Content-Type头</param>
        /// <returns>脱敏后的请求体</returns>
        private string DesensitizeSensitiveData(string body, string contentType)
        {
            // 隐藏JSON/表单中的password、token字段
            if (contentType?.Contains("application/json") == true)
            {
                try
                {
                    // Only the top-level "password" and "token" properties are masked, matched
                    // case-sensitively. {"user":"a","password":"x"} logs password as "***", while
                    // "Password" or nested keys stay as sent. json.ToString() re-indents, so the
                    // logged text is formatted differently from the bytes sent.
                    JObject json = JsonConvert.DeserializeObject<JObject>(body);
                    if (json.ContainsKey("password"))
                        json["password"] = "***";
                    if (json.ContainsKey("token"))
                        json["token"] = "***";
                    return json.ToString();
                }
                catch
                {
                    // A body that is not a JSON object, such as an array, fails the JObject
                    // conversion and is logged unmasked.
                    return body;
                }
            }
            else if (contentType?.Contains("application/x-www-form-urlencoded") == true)
            {
                // Keys are compared case-insensitively in their encoded form, so
                // "Password=abc&x=1" becomes "Password=***&x=1". A pair must split into exactly
                // two parts on '='; ConvertFormData output meets this because it escapes '=' as
                // %3D.
                string[] parts = body.Split('&');
                for (int i = 0; i < parts.Length; i++)
                {
                    string[] kv = parts[i].Split('=');
                    if (kv.Length == 2 && (kv[0].Equals("password", StringComparison.OrdinalIgnoreCase) || kv[0].Equals("token", StringComparison.OrdinalIgnoreCase)))
                    {
                        parts[i] = kv[0] + "=***";
                    }
                }
                return string.Join("&", parts);
            }

            return body;
        }

        /// <summary>
        /// 构建带GET查询参数的URL
        /// </summary>
        /// <returns>完整URL</returns>
        private string BuildUrlWithQueryParameters(string url, Dictionary<string, string> queryParameters)
        {
            // Key and value are both percent-encoded in dictionary enumeration order, and a null
            // value becomes empty. For example, "api/items" with q="a b" and n="1" gives
            // "api/items?q=a%20b&n=1". A URL that already holds '?' gets '&' instead.
            if (queryParameters == null || queryParameters.Count == 0)
            {
                return url;
            }

            StringBuilder urlBuilder = new StringBuilder();
            foreach (var param in queryParameters)
            {
                if (urlBuilder.Length == 0)
                {
                    urlBuilder.Append(url.Contains("?") ? "&" : "?");
                }
                else
                {
                    urlBuilder.Append("&");
                }
                urlBuilder.Append(Uri.EscapeDataString(param.Key) + "=" + Uri.EscapeDataString(param.Value ?? string.Empty));
            }

            return url + urlBuilder.ToString();
        }

        /// <summary>
        /// 将请求头添加到HttpWebRequest对象
        /// </summary>
        private void AddHeadersToRequest(HttpWebRequest request, Dictionary<string, string> headers)
        {
            // Called after the content type is set and before the body is written. A
            // "Content-Type" entry therefore overrides the contentType argument, and "User-Agent"
            // overrides the UserAgent property. Keys are matched case-insensitively. Headers that
            // HttpWebRequest exposes as properties are routed to those properties, because it
            // rejects them through Headers. Content-Length is ignored, since it comes from the
            // body.
            if (headers == null || headers.Count == 0)
                return;

            foreach (var header in headers)
            {
                switch (header.Key.ToLower())
                {
                    case "accept":
                        request.Accept = header.Value;
                        break;
                    case "connection":
                        request.Connection = header.Value;
                        break;
                    case "content-length":
                        // 由框架自动设置
                        break;
                    case "content-type":
                        request.ContentType = header.Value;
                        break;
                    case "expect":
                        request.Expect = header.Value;
                        break;
                    case "host":
                        request.Host = header.Value;
                        break;
                    case "referer":
                        request.Referer = header.Value;
                        break;
                    case "user-agent":
                        request.UserAgent = header.Value;
                        break;
                    default:
                        // 其他自定义请求头
                        request.Headers[header.Key] = header.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// 将字典转换为表单格式字符串（key1=value1&amp;key2=value2）
        /// </summary>
        private string ConvertFormData(Dictionary<string, string> formData)
        {
            // Uses the same encoding as query parameters: {"user":"a&b","pwd":null} gives
            // "user=a%26b&pwd=", with pairs in enumeration order.
            if (formData == null || formData.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            foreach (var item in formData)
            {
                if (sb.Length > 0)
                {
                    sb.Append("&");
                }
                sb.Append(Uri.EscapeDataString(item.Key) + "=" + Uri.EscapeDataString(item.Value ?? string.Empty));
            }

            return sb.ToString();
        }

        #endregion
    }
}
