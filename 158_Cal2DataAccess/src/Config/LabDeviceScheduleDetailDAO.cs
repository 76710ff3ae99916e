/*
 * Reads and changes the per-device detail rows of a schedule, each keyed by ScheduleID plus
 * DeviceID. Every method opens its own Cal2Context. Deletes and updates are staged and then
 * written in one SaveChanges call, whose result is true only when at least one row changed.
 */
using System.Collections.ObjectModel;
using System.Data.Entity;
using Cal2.DomainModel.TestConfiguration;
using System.Linq;


namespace Cal2.DataAccess.Config
{
    public class LabDeviceScheduleDetailDAO
    {
        public static LabDeviceScheduleDetail GetLabDevice(string scheduleID, string deviceID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.LabDeviceScheduleDetails.Where(t => t.ScheduleID.Equals(scheduleID) && t.DeviceID.Equals(deviceID)).OrderByDescending(t => t.DueDateSnap).Load();
                // Returns the first loaded row for this schedule and device, or null when there is
                // none.
                return context.LabDeviceScheduleDetails.Local.Count > 0 ? context.LabDeviceScheduleDetails.Local[0] : null;
            }
        }

        public static ObservableCollection<LabDeviceScheduleDetail> GetLabDeviceListByScheduleID(string scheduleID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.LabDeviceScheduleDetails.Where(t => t.ScheduleID.Equals(scheduleID)).OrderByDescending(t => t.DueDateSnap).Load();
                return context.LabDeviceScheduleDetails.Local;
            }
        }

        public static bool DeleteLabDevice(string scheduleID, ObservableCollection<LabDeviceScheduleDetailDataView> labDeviceScheduleDetailDataViewList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                foreach (LabDeviceScheduleDetailDataView labDevicescheduleDetaildataView in labDeviceScheduleDetailDataViewList)
                {
                    // Each listed device is looked up separately. Devices with no row under this
                    // schedule are skipped, so false comes back only when none of them matched.
                    var scheduleLabDevice = context.LabDeviceScheduleDetails.FirstOrDefault(t => t.ScheduleID.Equals(scheduleID) && t.DeviceID.Equals(labDevicescheduleDetaildataView.DeviceID));
                    if (scheduleLabDevice != null)
                        context.LabDeviceScheduleDetails.Remove(scheduleLabDevice);
                }
                return context.SaveChanges() > 0;
            }
        }

        public static bool DeleteAllLabDevice(string scheduleID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // All of the schedule's detail rows are loaded and then removed, so an empty
                // schedule saves nothing and returns false.
                context.LabDeviceScheduleDetails.Where(t => t.ScheduleID.Equals(scheduleID)).OrderByDescending(t => t.DueDateSnap).Load();
                var scheduleLabDeviceList = context.LabDeviceScheduleDetails.Local;
                context.LabDeviceScheduleDetails.RemoveRange(scheduleLabDeviceList);
                return context.SaveChanges() > 0;
            }
        }

        public static bool SetCalibrationFinishStatus(LabDeviceScheduleDetailDataView labDevieScheduleDetailDataView)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var labDeviceScheduleDetail = context.LabDeviceScheduleDetails.FirstOrDefault(t => t.ScheduleID.Equals(labDevieScheduleDetailDataView.ScheduleID) && t.DeviceID.Equals(labDevieScheduleDetailDataView.DeviceID));
                // An unchanged status returns true without writing, so CalFinishDate is then left
                // as stored even if the view carries a different date.
                if (labDeviceScheduleDetail.CalFinishStatus == labDevieScheduleDetailDataView.CalFinishStatus)
                    return true;
                // The status and the finish date are copied together, keeping the stored date tied
                // to the status it belongs to.
                labDeviceScheduleDetail.CalFinishStatus = labDevieScheduleDetailDataView.CalFinishStatus;
                labDeviceScheduleDetail.CalFinishDate = labDevieScheduleDetailDataView.CalFinishDate;
                context.Update(labDeviceScheduleDetail.ScheduleID, labDeviceScheduleDetail);
                return context.SaveChanges() > 0;                
            }


        }
    }
}
