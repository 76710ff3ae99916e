/*
 * Reads and writes schedules and their detail lines: it creates or updates them, merges details,
 * queries them by several filters and deletes them. Each method opens its own Cal2Context in a
 * using block, so nothing stays tracked between calls. Queries run through Load() and then return
 * the context's Local collection, which holds the entities loaded by that call. Save and
 * BuildSchedule both treat an empty ScheduleID as a new record and write a fresh ID into the
 * caller's object before adding it.
 */
using Cal2.Core;
using Cal2.DomainModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;

namespace Cal2.DataAccess.DataClass
{
    public class UUTScheduleDAO
    {

        #region 计划模块

        /// <summary>
        /// 生成计划
        /// </summary>
        /// <param name="schedule">计划单</param>
        /// <param name="uuts">计划明细</param>
        /// <returns></returns>
        public static bool BuildSchedule(UUTSchedule schedule, ObservableCollection<UUTView> uuts)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                bool isNew = true;
                // An empty ID marks a new schedule, and the generated ID is written back into the
                // passed object so the detail rows built below can reference it.
                if (string.IsNullOrEmpty(schedule.ScheduleID))
                {
                    schedule.ScheduleID = Cal2Guid.NewGuid();
                    db.UUTSchedules.Add(schedule);
                }
                else
                {
                    isNew = false;
                    db.Update(schedule.ScheduleID, schedule);
                }
                // One detail is built for each view row, and each points at the schedule's ID. For
                // a new schedule they are simply inserted.
                ObservableCollection<UUTScheduleDetail> scheduleDetailCollection = new ObservableCollection<UUTScheduleDetail>();
                foreach (UUTView uutView in uuts)
                {
                    scheduleDetailCollection.Add(UUTScheduleDetail.CreateInstance(schedule.ScheduleID, uutView));
                }

                if (isNew)
                {
                    db.UUTScheduleDetails.AddRange(scheduleDetailCollection);
                }
                else
                {
                    // For an existing schedule, its stored details are loaded so they can be
                    // merged with the incoming ones.
                    db.UUTScheduleDetails.Where(t => t.ScheduleID.Equals(schedule.ScheduleID)).Load();
                    ObservableCollection<UUTScheduleDetail> newScheduleDetailCollection = new ObservableCollection<UUTScheduleDetail>();
                    foreach (UUTScheduleDetail detail in db.UUTScheduleDetails.Local)
                    {
                        newScheduleDetailCollection.Add(detail.Clone() as UUTScheduleDetail);
                    }
                    // Union keeps the cloned stored details first and then adds only those
                    // incoming details the comparer does not treat as equal to one already
                    // present. With 3 stored and 4 incoming, of which 2 match, 5 remain.
                    newScheduleDetailCollection = new ObservableCollection<UUTScheduleDetail>(newScheduleDetailCollection.Union(scheduleDetailCollection, new UUTScheduleDetailComparer()));
                    //Differential Updating!
                    db.UUTScheduleDetails.Local.Clear();
                    db.UUTScheduleDetails.AddRange(newScheduleDetailCollection);
                }
                return db.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 取得所有计划
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UUTSchedule> GetAllSchedules()
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                // The returned Local collection outlives the disposed context, so later edits to
                // it are not saved through this context.
                db.UUTSchedules.OrderByDescending(t => t.UpdateDate).Load();
                return db.UUTSchedules.Local;
            }
        }

        /// <summary>
        /// 取得已有效的计划（除草稿和已关闭以外的）
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UUTSchedule> GetOpenedSchedules()
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                // Draft and closed schedules are left out by comparing Status with those two
                // status IDs.
                db.UUTSchedules.Where(t => t.Status != ScheduleStatus.Draft.ID && t.Status != ScheduleStatus.Close.ID)
                    .OrderByDescending(t => t.UpdateDate).Load();
                return db.UUTSchedules.Local;
            }
        }

        /// <summary>
        /// 判断同名的计划是否已经存在
        /// </summary>
        /// <param name="name">计划名称</param>
        /// <returns></returns>
        public static bool NameIsExisted(string name)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                // Name must match exactly. The ordering has no effect on the yes/no result.
                db.UUTSchedules.Where(t => t.Name.Equals(name)).OrderByDescending(t => t.UpdateDate).Load();
                return db.UUTSchedules.Local.Count > 0;
            }
        }

        /// <summary>
        /// 通过计划单编号查询单条计划
        /// </summary>
        /// <param name="scheduleID">计划编号</param>
        /// <returns></returns>
        public static UUTSchedule GetScheduleByScheduleID(string scheduleID)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                db.UUTSchedules.Where(t => t.ScheduleID == scheduleID).OrderByDescending(t => t.UpdateDate).Load();
                // Null when no schedule has this ID, otherwise the first one loaded.
                return db.UUTSchedules.Local.Count == 0 ? null : db.UUTSchedules.Local[0];
            }
        }

        /// <summary>
        /// 根据条件查询，条件包含左右，时间范围
        /// </summary>
        /// <param name="ScheduleNoValue"></param>
        /// <param name="NameValue"></param>
        /// <param name="isDraft"></param>
        /// <param name="isOpen"></param>
        /// <param name="isClose"></param>
        /// <param name="nType"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTSchedule> GetDataByCondition(
            string ScheduleNoValue,
            string NameValue,
            bool isDraft,
            bool isOpen,
            bool isClose,
            int nType,
            DateTime BeginDate,
            DateTime EndDate)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                var query = db.UUTSchedules.DefaultIfEmpty();

                if (!string.IsNullOrEmpty(ScheduleNoValue))
                    query = query.Where(t => t.ScheduleNo.Contains(ScheduleNoValue));

                if (!string.IsNullOrEmpty(NameValue))
                    query = query.Where(t => t.Name.Contains(NameValue));

                // When false, isDraft drops Status 0, isOpen drops 1 and isClose drops 2. With all
                // three false, only rows with other status values are kept.
                if (!isDraft)
                    query = query.Where(t => t.Status != 0);
                if (!isOpen)
                    query = query.Where(t => t.Status != 1);
                if (!isClose)
                    query = query.Where(t => t.Status != 2);

                // nType 1 filters on the begin date and 2 on the end date, each within the
                // half-open range from BeginDate up to but excluding EndDate. Any other value
                // applies no date filter and orders by UpdateDate.
                if (nType == 1)
                {
                    query = query.Where(t => t.ScheduleBeginDate >= BeginDate && t.ScheduleBeginDate < EndDate).OrderByDescending(t => t.ScheduleBeginDate);
                }
                else if (nType == 2)
                {
                    query = query.Where(t => t.ScheduleEndDate >= BeginDate && t.ScheduleEndDate < EndDate).OrderByDescending(t => t.ScheduleEndDate);
                }
                else
                {
                    query = query.OrderByDescending(t => t.UpdateDate);
                }

                query.Load();

                return db.UUTSchedules.Local;
            }
        }

        /// <summary>
        /// Inserts a schedule with a new ID when ScheduleID is empty, otherwise updates the stored
        /// one by ID. Returns true if any row changed.
        /// </summary>
        public static bool Save(UUTSchedule uutSchedule)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(uutSchedule.ScheduleID))
                {
                    uutSchedule.ScheduleID = Cal2Guid.NewGuid();
                    db.UUTSchedules.Add(uutSchedule);
                }
                else
                {
                    db.Update(uutSchedule.ScheduleID, uutSchedule);
                }

                return db.SaveChanges() > 0;
            }
        }

        #endregion 计划模块

        #region 计划模块中的功能

        /// <summary>
        /// Deletes each listed schedule together with its detail rows in a single SaveChanges call
        /// at the end, so nothing is removed before every schedule has been processed.
        /// </summary>
        public static bool Delete(ObservableCollection<UUTSchedule> scheduleList)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                foreach (UUTSchedule schedule in scheduleList)
                {
                    // Details are queued for removal by ScheduleID before the schedule itself is
                    // looked up, so they are deleted even when no stored schedule matches.
                    db.UUTScheduleDetails.Where(t => t.ScheduleID.Equals(schedule.ScheduleID)).OrderByDescending(t => t.DueDateSnap).Load();
                    ObservableCollection<UUTScheduleDetail> scheduleDetailList = db.UUTScheduleDetails.Local;
                    db.UUTScheduleDetails.RemoveRange(scheduleDetailList);
                    UUTSchedule storedSchedule = db.UUTSchedules.FirstOrDefault(t => t.ScheduleID.Equals(schedule.ScheduleID));
                    // A schedule missing from the store is skipped instead of raising an error.
                    if (storedSchedule == null) continue;
                    db.UUTSchedules.Remove(storedSchedule);
                }
                return db.SaveChanges() > 0;
            }
        }
        #endregion 计划模块中的功能
    }
}
