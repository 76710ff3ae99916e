using System;
using System.Collections.Generic;
using System.Net;

namespace Cal2.UserPlugs.UserPlugsBase
{
    /// <summary>
    /// HTTP响应结果扩展类
    /// </summary>
    public class HttpResult<T>
    {
        /// <summary>
        /// HTTP状态码
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// 是否成功响应（200状态码）
        /// </summary>
        public bool IsSuccessStatusCode { get; set; }

        /// <summary>
        /// 响应文本（原始字符串）
        /// </summary>
        public string ResponseText { get; set; }

        /// <summary>
        /// 反序列化后的响应数据
        /// </summary>
        public T ResponseData { get; set; }

        /// <summary>
        /// 响应头字典
        /// </summary>
        public Dictionary<string, string> Headers { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 异常对象
        /// </summary>
        public Exception Exception { get; set; }
    }
}
