/*
 * Maps every incoming request content type to the raw WCF message format, so the body reaches the
 * service unparsed whatever content type it declares.
 */
using System.ServiceModel.Channels;

namespace ACalAPIService.Json
{
    public class JsonRawMapper : WebContentTypeMapper
    {
        //这个方法用来：决定接收到的请求用什么格式解析
        public override WebContentFormat GetMessageFormatForContentType(string contentType)
        {
            //永远返回 Raw 格式
            // 表示：完全不干预请求解析
            return WebContentFormat.Raw;
        }
    }
}
