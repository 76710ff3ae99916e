using System;
using System.Globalization;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Reads the due date of the cloud (AMQ) service from the licence item "AMQ_CLOUD_DUEDATE".
    /// </summary>
    public static class AmqCloudDueDateHelper
    {
        /// <summary>
        /// The due date (date only) that the licence item's value gives. The callers compare it with
        /// today and end the cloud service after it; a value that is no date gives
        /// <see cref="DateTime.MinValue"/>, so the service counts as expired.
        /// </summary>
        public static DateTime GetCloudDueDate(string value)
        {
            DateTime dueDate;
            if (!string.IsNullOrWhiteSpace(value)
                && (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dueDate)
                    || DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out dueDate)))
            {
                return dueDate.Date;
            }
            return DateTime.MinValue;
        }
    }
}
