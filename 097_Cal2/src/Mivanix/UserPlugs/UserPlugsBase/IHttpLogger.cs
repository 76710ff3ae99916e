/*
 * Logging contract for HTTP traffic, with one method for requests and one for responses.
 */
namespace Cal2.UserPlugs.UserPlugsBase
{
    public interface IHttpLogger
    {
        void LogRequest(HttpRequestLogInfo requestInfo);
        void LogResponse(HttpResponseLogInfo responseInfo);
    }
}
