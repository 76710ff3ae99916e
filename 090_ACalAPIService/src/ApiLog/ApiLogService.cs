/*
 * Runs the deferred log action that an operation registered in ApiLogContext.
 * StartWriteLogTaskAsync takes the action from the caller's flow and runs it on a pool thread.
 * Under a static lock it first copies the request's contract, operation and client IP into the
 * process-wide GlobalParam log settings, then invokes the action. ResetWriteLogTask empties the
 * slot before each request.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Threading.Tasks;

namespace ACalAPIService.ApiLog
{
    public class ApiLogService : IApiLogService
    {
        private readonly SystemLogDAO _SystemLogger;

        /// <summary>
        /// Static, so writes are serialized across all ApiLogService instances, not only within
        /// one.
        /// </summary>
        private static readonly object _LogWriteLock = new object();

        public ApiLogService(SystemLogDAO systemLogDAO)
        {
            _SystemLogger = systemLogDAO;
        }


        public async Task StartWriteLogTaskAsync(WcfApiLog apiLog)
        {
            // The action is read before Task.Run, from the caller's async flow. A null value means
            // the operation registered nothing, for example because it failed or only read data,
            // and no task is started.
            var writeLogAction = ApiLogContext.WriteLogAction;

            if (writeLogAction != null)
            {
                await Task.Run(
                    () =>
                    {
                        try
                        {
                            // These are process-wide settings on a singleton, so log writes are
                            // serialized to keep each entry's type, operation and IP together
                            // until writeLogAction reads them.
                            lock (_LogWriteLock)
                            {
                                GlobalParam.Instance.SystemLogInfo.LogType = apiLog.ServiceContract;
                                GlobalParam.Instance.SystemLogInfo.OperationType = apiLog.OperationContract;
                                GlobalParam.Instance.SystemLogInfo.ClientIPAddress = apiLog.ClientIp;

                                writeLogAction();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from the action are logged here and not rethrown, so the
                            // returned task always completes successfully.
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                ).ConfigureAwait(false);
            }
        }

        public void ResetWriteLogTask()
        {
            ApiLogContext.ClearWriteLogTask();
        }
    }
}
