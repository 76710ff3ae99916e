/*
 * Reads the per-device rows of one schedule from the LabDeviceScheduleDetailDataViews set for
 * display.
 */
using System.Data.Entity;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DataAccess.Config
{
    public class LabDeviceScheduleDetailDataViewDAO
    {
        public static ObservableCollection<LabDeviceScheduleDetailDataView> GetScheduleInstrumentByScheduleID(string scheduleID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The filter matches ScheduleID only, with no ordering. The result is the
                // context's Local collection filled by this load.
                context.LabDeviceScheduleDetailDataViews.Where(t => t.ScheduleID.Equals(scheduleID)).Load();
                return context.LabDeviceScheduleDetailDataViews.Local;
            }
        }
    }
}
