/*
 * Stores lab device schedules and their per-device detail rows through a fresh Cal2Context per
 * call, so no tracked state is shared between methods. Write methods stage every change first and
 * make one SaveChanges call, reporting success as "at least one row written". Reads load a
 * filtered, ordered query and return the set's Local collection, which then holds only what that
 * query brought in. BuildSchedule and Save share the same insert-or-update choice: an empty
 * ScheduleID means a new row with a fresh ID, otherwise the existing row is updated.
 */
using System.Collections.ObjectModel;
using System.Data.Entity;
using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using System.Linq;
using System;

namespace Cal2.DataAccess.Config
{
    public class LabDeviceScheduleDAO
    {
        public static bool BuildSchedule(LabDeviceSchedule schedule, ObservableCollection<LabDeviceView> labDeviceViews)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // isNew records which branch ran so that the details step below can choose between
                // a plain insert and a merge with the stored rows.
                var isNew = true;
                if (string.IsNullOrEmpty(schedule.ScheduleID))
                {
                    // The ID is assigned before the detail rows are built, so each detail created
                    // below carries the new schedule's key.
                    schedule.ScheduleID = Cal2Guid.NewGuid();
                    context.LabDeviceSchedules.Add(schedule);
                }
                else
                {
                    isNew = false;
                    context.Update(schedule.ScheduleID, schedule);
                }
                var scheduleDetailList = new ObservableCollection<LabDeviceScheduleDetail>();
                foreach (var labDeviceView in labDeviceViews)
                {
                    scheduleDetailList.Add(LabDeviceScheduleDetail.CreateInstance(schedule.ScheduleID, labDeviceView));
                }
                if (isNew)
                {
                    context.LabDeviceScheduleDetails.AddRange(scheduleDetailList);
                }
                else
                {
                    // Update path: the schedule's existing detail rows are loaded so they can be
                    // merged with the rows built from labDeviceViews.
                    context.LabDeviceScheduleDetails.Where(t => t.ScheduleID.Equals(schedule.ScheduleID)).Load();
                    var detailList = new ObservableCollection<LabDeviceScheduleDetail>();
                    foreach (var detail in context.LabDeviceScheduleDetails.Local)
                    {
                        // The merge works on clones of the tracked rows, so the Local collection
                        // can be cleared below without losing the data that gets added back.
                        detailList.Add(detail.Clone() as LabDeviceScheduleDetail);
                    }
                    // Union keeps each existing clone first and adds a new detail only if the
                    // comparer counts it different from all earlier items. For example, stored
                    // devices A and B merged with views for B and C give A, the stored B, and C.
                    detailList = new ObservableCollection<LabDeviceScheduleDetail>(detailList.Union(scheduleDetailList, new LabDeviceScheduleDetailComparer()));
                    // Clearing Local takes the loaded rows out of the set before the merged list
                    // is added back, so matching rows are staged as a replacement and not added a
                    // second time.
                    context.LabDeviceScheduleDetails.Local.Clear();
                    context.LabDeviceScheduleDetails.AddRange(detailList);
                }
                // The schedule row and all detail changes go through this single SaveChanges call.
                return context.SaveChanges() > 0;
            }
        }

        public static ObservableCollection<LabDeviceSchedule> GetAllSchedules()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The ordered query only fills the context; the caller receives the Local
                // collection of what it loaded.
                context.LabDeviceSchedules.OrderByDescending(t => t.UpdateDate).Load();
                return context.LabDeviceSchedules.Local;
            }
        }

        /// <summary>
        /// 是否已经存在相同名称的Schedules
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool NameIsExisted(string name)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Match is on the exact name. The ordering has no effect, since only the count of
                // loaded rows is used.
                context.LabDeviceSchedules.Where(t => t.Name.Equals(name)).OrderByDescending(t => t.UpdateDate).Load();
                return context.LabDeviceSchedules.Local.Count > 0;
            }
        }

        public static LabDeviceSchedule GetScheduleByScheduleID(string scheduleID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.LabDeviceSchedules.Where(t => t.ScheduleID == scheduleID).OrderByDescending(t => t.UpdateDate).Load();
                // Returns null when no schedule has this ID.
                return context.LabDeviceSchedules.Local.Count > 0 ? context.LabDeviceSchedules.Local[0] : null;
            }
        }       

        public static ObservableCollection<LabDeviceSchedule> GetDataByCondition(string ScheduleNoValue, string NameValue, bool isDraft, bool isOpen, bool isClose, int nType, DateTime BeginDate, DateTime EndDate)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The query starts from every schedule, and each non-empty text or cleared flag
                // below narrows it further.
                var result = context.LabDeviceSchedules.DefaultIfEmpty();
                if (!string.IsNullOrEmpty(ScheduleNoValue))
                    result = result.Where(t => t.ScheduleNo.Contains(ScheduleNoValue));
                if (!string.IsNullOrEmpty(NameValue))
                    result = result.Where(t => t.Name.Contains(NameValue));
                // A flag set to false removes that status. For example, isDraft=false, isOpen=true
                // and isClose=false leave rows with Status 1 and any status other than 0 and 2.
                if (isDraft == false)
                    result = result.Where(t => t.Status != 0);
                if (isOpen == false)
                    result = result.Where(t => t.Status != 1);
                if (isClose == false)
                    result = result.Where(t => t.Status != 2);
                // nType 1 filters on the begin date and nType 2 on the end date, both over the
                // half-open range [BeginDate, EndDate), so a date equal to EndDate is left out.
                // Any other nType applies no date filter and orders by UpdateDate.
                if (nType == 1)
                    result = result.Where(t => t.ScheduleBeginDate >= BeginDate && t.ScheduleBeginDate < EndDate).OrderByDescending(t => t.ScheduleBeginDate);
                else if (nType == 2)
                    result = result.Where(t => t.ScheduleEndDate >= BeginDate && t.ScheduleEndDate < EndDate).OrderByDescending(t => t.ScheduleEndDate);
                else
                    result = result.OrderByDescending(t => t.UpdateDate);

                result.Load();
                return context.LabDeviceSchedules.Local;
            }
        }

        public static bool Save(LabDeviceSchedule labDeviceSchedule)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Same insert-or-update rule as BuildSchedule, without touching any detail rows.
                if (string.IsNullOrEmpty(labDeviceSchedule.ScheduleID))
                {
                    labDeviceSchedule.ScheduleID = Cal2Guid.NewGuid();
                    context.LabDeviceSchedules.Add(labDeviceSchedule);
                }
                else
                {
                    context.Update(labDeviceSchedule.ScheduleID, labDeviceSchedule);
                }

                return context.SaveChanges() > 0;
            }

        }

        public static bool Delete(ObservableCollection<LabDeviceSchedule> scheduleList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                foreach (LabDeviceSchedule schedule in scheduleList)
                {
                    // Detail rows are removed along with each schedule, and all removals are
                    // committed together by the single SaveChanges below.
                    context.LabDeviceScheduleDetails.Where(t => t.ScheduleID.Equals(schedule.ScheduleID)).OrderByDescending(t => t.DueDateSnap).Load();
                    var scheduleDetailList = context.LabDeviceScheduleDetails.Local;
                    context.LabDeviceScheduleDetails.RemoveRange(scheduleDetailList);
                    LabDeviceSchedule scheduleLabDevice = context.LabDeviceSchedules.FirstOrDefault(t => t.ScheduleID.Equals(schedule.ScheduleID));
                    // A schedule that is no longer in the store is skipped without error.
                    if (scheduleLabDevice != null)
                        context.LabDeviceSchedules.Remove(scheduleLabDevice);
                }
                return context.SaveChanges() > 0;
            }
        }

    }
}
