/*
 * Reads and updates the links between calibration schedules and UUTs, plus a filtered UUT lookup,
 * through Entity Framework. Each method opens its own Cal2Context, runs one query or one batch of
 * changes, and disposes the context before returning, so nothing is shared between calls. Read
 * methods call Load() and hand back the context's Local collection of tracked entities, not a
 * fresh list. Write methods modify tracked entities and report success from the SaveChanges row
 * count, except where a method returns early.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DataAccess.DataClass
{
    public class UUTScheduleDetailDAO
    {
        public static UUTScheduleDetail GetUUT(string scheduleID, string uutID)
        {
            // Stays null when no detail row links this schedule and UUT.
            UUTScheduleDetail uut = null;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Load() pulls the matching rows into the context, so Local afterwards holds only
                // these rows, because the context is new.
                context.UUTScheduleDetails.Where(t => t.ScheduleID.Equals(scheduleID) && t.UUTID.Equals(uutID))
                    .OrderByDescending(t => t.DueDateSnap)
                    .Load();

                // Local[0] is the first tracked row from this load. When there are several rows,
                // which one this is depends on the tracking order of the descending DueDateSnap
                // query.
                if (context.UUTScheduleDetails.Local.Count == 0)
                    return uut;
                else
                    uut = context.UUTScheduleDetails.Local[0];
            }
            return uut;
        }
        /// <summary>
        /// 根据计划ID查询与计划相关的UUT数据
        /// </summary>
        public static ObservableCollection<UUTScheduleDetail> GetUUTListByScheduleID(string scheduleID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Returns the Local collection, so the caller gets an ObservableCollection with an
                // empty result rather than null.
                context.UUTScheduleDetails.Where(t => t.ScheduleID.Equals(scheduleID)).OrderByDescending(t => t.DueDateSnap)
                    .Load();
                return context.UUTScheduleDetails.Local;
            }
        }
		
        /// <summary>
        /// 根据总共5个条件查询符合结果的UUT数据（除去排除已经删除的以外）
        /// </summary>
        public static ObservableCollection<UUT> GetUUTByCondition(UUTClassification uutClassification, UUTType uutType, UUTCategory uutCategory, Customer customer, int nIndex, DateTime DateLow, DateTime DateHigh)
        {
            
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // IsDelete != true keeps rows where the flag is false or null. Customer and
                // UUTCategory are included because the filters below compare their IDs, and the
                // returned entities carry them already loaded.
                var itemTemp = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true);
                // Each null argument drops its filter, so passing all nulls with nIndex 0 returns
                // every non-deleted UUT.
                if (uutClassification != null)
                    itemTemp = itemTemp.Where(t => t.UUTClassID == uutClassification.ClassID);
                if (uutType != null)
                    itemTemp = itemTemp.Where(t => t.UUTTypeID == uutType.UUTTypeID);
                if (uutCategory != null)
                    itemTemp = itemTemp.Where(t => t.UUTCategory.NewCategoryID == uutCategory.NewCategoryID);
                if (customer != null)
                    itemTemp = itemTemp.Where(t => t.Customer.NewCustomerID == customer.NewCustomerID);

                // Any nonzero nIndex switches on the date filter. The range is half-open: with
                // DateLow Jan 1 and DateHigh Feb 1, a DueDate of Feb 1 is excluded. With nIndex 0,
                // the dates are ignored and no ordering is applied.
                if (nIndex != 0)
                {
                    itemTemp = itemTemp.Where(t=>t.DueDate >= DateLow && t.DueDate < DateHigh).OrderByDescending(t => t.DueDate);
                }
                itemTemp.Load();
                
                return context.UUTs.Local;
            }
        }
        /// <summary>
        /// 根据计划UUT删除计划中相关的UUT数据，而不是方法UUT的IsDelete字段
        /// </summary>
        public static bool DeleteUUT(string scheduleID, ObservableCollection<UUTScheduleDetailDataView> uutScheduleDetailDataViewList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                foreach (var uutscheduleDetaildataView in uutScheduleDetailDataViewList)
                {
                    // 删除和AddProcedure方法相反，删除方法是UUTScheduleDetails.Remove，而不是更新UUT表中的IsDelete字段
                    UUTScheduleDetail tempUUT = context.UUTScheduleDetails.FirstOrDefault(t => t.ScheduleID.Equals(scheduleID) && t.UUTID.Equals(uutscheduleDetaildataView.UUTID));
                    // A UUT not in this schedule is skipped without error.
                    if (tempUUT != null) //防止出现2次删除同样的数据记录
                        context.UUTScheduleDetails.Remove(tempUUT);
                }

                // All removals are committed in one SaveChanges. The result is false when no
                // listed UUT belonged to the schedule.
                int number = context.SaveChanges();
                return number > 0;
            }
        }

        /// <summary>
        /// delete all UUt in special schedule details.
        /// </summary>
        public static bool DeleteAllUUT(string scheduleID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The rows are loaded first so RemoveRange can mark each tracked entity as
                // deleted. The ordering has no effect on which rows are removed.
                context.UUTScheduleDetails.Where(t => t.ScheduleID.Equals(scheduleID)).OrderByDescending(t => t.DueDateSnap).Load();
                ObservableCollection<UUTScheduleDetail> uutScheduleDetailList = context.UUTScheduleDetails.Local;
                context.UUTScheduleDetails.RemoveRange(uutScheduleDetailList);

                int number = context.SaveChanges();
                // Returns false when the schedule had no detail rows.
                return number > 0;
            }
        }
		

        /// <summary>
        /// 根据计划和UUT列表设置相关UUT的PendingStatus
        /// </summary>
        public static bool SetPendingAndClearFinishStatus(IEnumerable<UUTScheduleDetailDataView> uutScheduleDetailDataViewList)
        {
            if (uutScheduleDetailDataViewList == null)
                return false;
            // Items that are null or missing either ID are dropped before any database work. If
            // nothing remains, the method returns false without opening a context.
            var filterList = uutScheduleDetailDataViewList.Where(t => t != null && !string.IsNullOrEmpty(t.ScheduleID) && !string.IsNullOrEmpty(t.UUTID)).ToList();
            if (filterList.Count == 0)
                return false;

            var targetUUTIDs = filterList.Select(t => t.UUTID).Distinct().ToList();
            var targetScheduleIDs = filterList.Select(t => t.ScheduleID).Distinct().ToList();

            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // toList是即时加载,应该保证不会出现二次进入时lazy load
                // 设置UUT表里的PendingStatus=Pending
                var targetUUTs = context.UUTs.Where(t => t.IsDelete != true && targetUUTIDs.Contains(t.UUTID)).ToList();
                // One timestamp is captured so every updated UUT gets the same
                // PendingStatusSetTime and UpdateDate.
                var currentDate = DateTime.Now;
                foreach (UUT uut in targetUUTs)
                {
                    uut.CalStatusID = UUTCalStatus.Pending.ID;
                    uut.PendingStatusSetTime = currentDate;
                    uut.UpdateDate = currentDate;
                }

                // 设置 Cal_UUTSchedule_Details 里的 CalFinishStatus=Unfinished
                var targetDetails = context.UUTScheduleDetails.Where(t => targetScheduleIDs.Contains(t.ScheduleID) && targetUUTIDs.Contains(t.UUTID)).ToList();
                foreach (UUTScheduleDetail uutScheduleDetail in targetDetails)
                {
                    // This skips those cross-matched rows, so only pairs actually present in the
                    // input are reset.
                    if (!filterList.Any(t => t.ScheduleID == uutScheduleDetail.ScheduleID && t.UUTID == uutScheduleDetail.UUTID))
                        continue;
                    uutScheduleDetail.CalFinishStatus = CalibrationFinishStatus.Unfinished.ID;
                    uutScheduleDetail.CalFinishDate = null;
                }

                context.SaveChanges();
                // Success reflects only whether any UUT was found, not whether any schedule detail
                // row changed.
                return targetUUTs.Count > 0;
            }
        }

        /// <summary>
        /// 设置计划中UUT的校准完成状态,并且把CalFinishDate设置为数据视图中的完成时间
        /// </summary>
        public static bool SetCalibrationFinishStatus(UUTScheduleDetailDataView uutScheduleDetailDataView)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var uutScheduleDetail = context.UUTScheduleDetails.FirstOrDefault(t => t.ScheduleID.Equals(uutScheduleDetailDataView.ScheduleID) && t.UUTID.Equals(uutScheduleDetailDataView.UUTID));
                if (uutScheduleDetail == null)
                    return false;
                // When the status is already equal, the method returns true without saving, and
                // CalFinishDate keeps its stored value.
                if (uutScheduleDetail.CalFinishStatus == uutScheduleDetailDataView.CalFinishStatus)
                    return true;
                uutScheduleDetail.CalFinishStatus = uutScheduleDetailDataView.CalFinishStatus;
                uutScheduleDetail.CalFinishDate = uutScheduleDetailDataView.CalFinishDate;
                // Update is called with the schedule ID and the modified entity before the save.
                context.Update(uutScheduleDetail.ScheduleID, uutScheduleDetail);
                int number = context.SaveChanges();
                return number > 0;
            }
        }

        public static bool SetCalibrationFinishStatus(string scheduleID, string uutID, CalibrationFinishStatus status)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var uutScheduleDetail = context.UUTScheduleDetails.FirstOrDefault(t => t.ScheduleID.Equals(scheduleID) && t.UUTID.Equals(uutID));
                // A missing detail row is reported as true here, whereas the other overload
                // returns false in that case.
                if (uutScheduleDetail == null )
                    return true;
                uutScheduleDetail.CalFinishStatus = status.ID;
                // The finish date is the current local time, not a value supplied by the caller.
                uutScheduleDetail.CalFinishDate = DateTime.Now;

                int number = context.SaveChanges();
                return number > 0;
            }
        }
    }
}
