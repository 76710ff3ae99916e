/*
 * Contract for asynchronously writing a WcfApiLog and resetting that write task.
 */
using System.Threading.Tasks;
namespace ACalAPIService.ApiLog
{
    public interface IApiLogService
    {
        Task StartWriteLogTaskAsync(WcfApiLog apiLog);
        void ResetWriteLogTask();
    }
}
