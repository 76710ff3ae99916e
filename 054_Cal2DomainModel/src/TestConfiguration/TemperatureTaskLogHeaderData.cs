/*
 * Plain data holder for a temperature task log header: task identity, UUT class, type and
 * configuration, dates, UUT count and set-point text. It raises no change notifications, and its
 * class and type IDs are long, not int.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.TestConfiguration
{
    public class TemperatureTaskLogHeaderData
    {
        #region Properts

        public string ID { get; set; }
        public string TaskID { get; set; }
        public string TaskName { get; set; }
        public long UUTClassID { get; set; }
        public long UUTTypeID { get; set; }
        public string UUTConfigurationID { get; set; }

        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public int UUTCount { get; set; }
        public string SetPointInfo { get; set; }

        #endregion Properts
    }
}
