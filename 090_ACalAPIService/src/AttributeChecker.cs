/*
 * For the current WCF web request, tells whether MyAllowAnonymousAttribute applies. It returns
 * true when the service class carries the attribute, including one inherited from a base class.
 * Otherwise it looks for the service method whose WebGet/WebInvoke template and HTTP verb match
 * the request, and returns whether that method carries the attribute. It returns false when there
 * is no operation context, no service type, no matched template or no matching method.
 */
using System;
using System.Linq;
using System.ServiceModel.Web;
using System.ServiceModel;

namespace ACalAPIService
{
    public static class AttributeChecker
    {
        public static bool HasMyAllowAnonymousAttribute()
        {
            var context = OperationContext.Current;
            if (context == null) return false;

            var serviceType = context.Host?.Description?.ServiceType;
            if (serviceType == null) return false;

            // 类级别
            if (Attribute.IsDefined(serviceType, typeof(MyAllowAnonymousAttribute), true))
                return true;

            // 获取当前请求路径（可按需调整）
            var uri = WebOperationContext.Current?.IncomingRequest?.UriTemplateMatch?.Template;
            // The verb comes from the incoming request, for example "GET" or "PUT".
            var verb = WebOperationContext.Current?.IncomingRequest?.Method;
            // The first method whose template (ignoring case) and HTTP verb match decides the result;
            // later methods with the same template and verb are never checked.
            if (uri == null)
                return false;

            // 遍历所有方法
            foreach (var method in serviceType.GetMethods())
            {
                // 获取 WebGet 或 WebInvoke Attribute
                var opAttr = method.GetCustomAttributes(true).OfType<Attribute>()
                    .FirstOrDefault(attr => attr is WebGetAttribute || attr is WebInvokeAttribute);

                // Methods with neither attribute keep a null template; string.Equals(null,
                // template) is false, so they never match.
                string opTemplate = null;
                string opVerb = null;
                // WebGet always means GET; a WebInvoke with no Method counts as POST, and "*"
                // matches any request verb.
                if (opAttr is WebGetAttribute wg)
                {
                    opTemplate = wg.UriTemplate;
                    opVerb = "GET";
                }
                else if (opAttr is WebInvokeAttribute wi)
                {
                    opTemplate = wi.UriTemplate;
                    opVerb = wi.Method ?? "POST";
                }

                // 匹配路由
                if (string.Equals(opTemplate, uri.ToString(), StringComparison.OrdinalIgnoreCase)
                    && (opVerb == "*" || string.Equals(opVerb, verb, StringComparison.OrdinalIgnoreCase)))
                {
                    return Attribute.IsDefined(method, typeof(MyAllowAnonymousAttribute), true);
                }
            }

            return false;
        }
    }


    /// <summary>
    /// Marker attribute with no data; AttributeChecker looks for it with inheritance on both the
    /// service class and its methods.
    /// </summary>
    public class MyAllowAnonymousAttribute : Attribute
    {
        public MyAllowAnonymousAttribute() { }
    }
}
