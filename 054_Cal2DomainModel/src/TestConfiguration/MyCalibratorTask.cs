/*
 * Plain record pairing a NewUserID with a UUTID, a ScheduleID and an AddQueueTime, with no
 * behavior.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration
{
    public class MyCalibratorTask
    {
        public string NewUserID { get; set; }

        public string UUTID { get; set; }

        public string ScheduleID { get; set; }

        public DateTime AddQueueTime { get; set; }
    }
}
