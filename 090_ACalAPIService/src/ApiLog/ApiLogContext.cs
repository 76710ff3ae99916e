/*
 * Holds one deferred logging action per async flow, which a service operation sets and the log
 * service later runs. It also builds a system log entry and stores it through a new SystemLogDAO.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using System;
using System.Threading;

namespace ACalAPIService.ApiLog
{
    public static class ApiLogContext
    {
        /// <summary>
        /// AsyncLocal gives each async call chain its own value: a value set here flows into tasks
        /// started afterwards, but not back to the caller.
        /// </summary>
        private static readonly AsyncLocal<Action> _WriteLogAction =
            new AsyncLocal<Action>();

        public static Action WriteLogAction
        {
            get { return _WriteLogAction.Value; }
            set { _WriteLogAction.Value = value; }
        }

        public static void ClearWriteLogTask()
        {
            _WriteLogAction.Value = null;
        }

        public static void SaveSystemLog(ISystemLogBuilder systemLogBuilder)
        {
            SystemLog log = systemLogBuilder.Build();
            SystemLogDAO systemLogDAO = new SystemLogDAO();
            systemLogDAO.AddLog(log);
        }
    }
}
