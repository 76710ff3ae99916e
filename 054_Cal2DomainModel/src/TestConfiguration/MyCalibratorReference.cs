/*
 * Plain record pairing a NewUserID with a LabDeviceID and an AddQueueTime, with no behavior.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration
{
    public class MyCalibratorReference
    {
        public string NewUserID { get; set; }

        public string LabDeviceID { get; set; }

        public DateTime AddQueueTime { get; set; }
    }
}
