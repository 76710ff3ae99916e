/*
 * Links one device to one schedule and records the device's calibration and due dates as they
 * stood when the detail was created, plus its completion state. Clone copies every property into a
 * new instance.
 */
using System;
using Cal2.Core.Extensions;

namespace Cal2.DomainModel.TestConfiguration
{
    public class LabDeviceScheduleDetail : ICloneable
    {
        public string ScheduleID { get; set; }

        public string DeviceID { get; set; }
        public Nullable<DateTime> CalDateSnap { get; set; }
        public Nullable<DateTime> DueDateSnap { get; set; }
        public Nullable<Int32> CalFinishStatus { get; set; }
        public Nullable<DateTime> CalFinishDate { get; set; }


        /// <summary>
        /// Starts the detail at status 0 with no CalFinishDate, taking the CalDate and DueDate
        /// snapshots from the given view. scheduleID is stored as given, even if null. A null
        /// labDevice throws NullReferenceException.
        /// </summary>
        public static LabDeviceScheduleDetail CreateInstance(string scheduleID, LabDeviceView labDevice)
        {
            LabDeviceScheduleDetail result = new LabDeviceScheduleDetail();
            result.DeviceID = labDevice.DeviceID;
            result.ScheduleID = scheduleID;
            result.CalFinishStatus = 0;
            result.CalDateSnap = labDevice.CalDate;
            result.DueDateSnap = labDevice.DueDate;
            return result;
        }

        public object Clone()
        {
            // CalFinishDate is copied along with CalFinishStatus.
            LabDeviceScheduleDetail result = new LabDeviceScheduleDetail();
            result.DeviceID = this.DeviceID;
            result.ScheduleID = this.ScheduleID;
            result.CalFinishStatus = this.CalFinishStatus;
            result.CalFinishDate = this.CalFinishDate;
            result.CalDateSnap = this.CalDateSnap;
            result.DueDateSnap = this.DueDateSnap;
            return result;
        }
    }
}
