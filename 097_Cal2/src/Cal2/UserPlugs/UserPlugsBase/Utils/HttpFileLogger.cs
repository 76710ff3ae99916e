/*
 * Writes each HTTP request and response log entry to Cal2Logger at debug level as its ToString
 * text; a null entry is passed on as null.
 */
#region


#endregion

namespace Cal2.UserPlugs.UserPlugsBase.Utils
{
    public class HttpFileLogger : IHttpLogger
    {
        #region IHttpLogger Members

        public void LogRequest(HttpRequestLogInfo requestInfo)
        {
            Cal2Logger.Instance.Debug(requestInfo?.ToString());
        }

        public void LogResponse(HttpResponseLogInfo responseInfo)
        {
            Cal2Logger.Instance.Debug(responseInfo?.ToString());
        }

        #endregion
    }
}
