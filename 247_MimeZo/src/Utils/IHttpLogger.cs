/*
 * Takes request and response log records through two separate calls.
 */
using Cal2.UserPlugs.UserPlugsBase;

namespace MimeZo.Utils
{
    public interface IHttpLogger
    {
        void LogRequest(HttpRequestLogInfo requestInfo);
        void LogResponse(HttpResponseLogInfo responseInfo);
    }
}
