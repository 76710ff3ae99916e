/*
 * Plain record pairing a NewUserID with a TaskID and an AddQueueTime, with no behavior.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration
{
    public class MyCalibratorCalTask
    {
        public string NewUserID { get; set; }

        public string TaskID { get; set; }

        public DateTime AddQueueTime { get; set; }
    }
}
