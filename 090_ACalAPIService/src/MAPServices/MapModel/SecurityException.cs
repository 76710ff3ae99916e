/*
 * Carries only a message; SecureDslQueryService throws it when a table, field, operator or
 * size-limit check fails.
 */
using System;

namespace ACalAPIService.MAPServices.MapModel
{
    /// <summary>
    /// 自定义安全异常类：由动态查询校验逻辑抛出，用于拦截非法表名及越权字段访问。
    /// </summary>
    public class SecurityException : Exception
    {
        public SecurityException(string message) : base(message) { }
    }
}
