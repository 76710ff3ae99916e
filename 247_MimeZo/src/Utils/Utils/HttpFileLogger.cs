/*
 * Implements IHttpLogger by writing the text of each request and response at debug level through
 * Cal2Logger.Instance; a null info passes null.
 */
using Cal2.UserPlugs.UserPlugsBase;

namespace MimeZo.Utils.Utils
{
    public class HttpFileLogger : IHttpLogger
    {
        public void LogRequest(HttpRequestLogInfo requestInfo)
        {
            Cal2Logger.Instance.Debug(requestInfo?.ToString());
        }

        public void LogResponse(HttpResponseLogInfo responseInfo)
        {
            Cal2Logger.Instance.Debug(responseInfo?.ToString());
        }
    }
}
