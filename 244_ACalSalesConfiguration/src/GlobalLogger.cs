/*
 * Gives the program one shared NLog logger, created on the first read of Logger and reused by
 * every later call.
 */
using NLog;

namespace ACalSalesConfiguration
{
    public class GlobalLogger
    {
        private static ILogger logger;
        public static ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = NLog.LogManager.GetCurrentClassLogger();
                }
                return logger;
            }
        }
    }
}
