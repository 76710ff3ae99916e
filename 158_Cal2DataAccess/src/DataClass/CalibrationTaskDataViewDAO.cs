/*
 * Reads calibration task rows from a database view through a freshly created Cal2Context and
 * returns them as tracked entities. The main query method builds one query from optional filters
 * on unit class, unit type, task status, task name, calibration date, creator and verifier, then
 * sorts it, pages it and materializes it. Each returned row then gets a display name for its
 * configuration: the localized resource text when one exists, otherwise the stored name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.DomainModel.Calibration;
using System.Data.Entity;

namespace Cal2.DataAccess.DataClass
{
    public class CalibrationTaskDataViewDAO
    {
        /// <summary>
        /// 当前应用系统中存在的任务负责人列表
        /// </summary>
        public static List<string> GetAllVerifiers()
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Each distinct Verifier value appears once in the list.
                return context.CalTaskDataViews.Select(t => t.Verifier).Distinct().ToList();
            }
        }

        public static ObservableCollection<CalibrationTaskDataView> GetAllViewData(PagingConfig pagingConfig, int uutClassID, UUTType uutType, TemperatureCalTaskStatus status, string owner)
        {
            // Empty verifier and task name and a false date flag switch those filters off, so the
            // two DateTime.Now values are never used.
            return GetAllViewData(pagingConfig, uutClassID, uutType, status, owner, "", "", false, DateTime.Now, DateTime.Now);
        }

        public static ObservableCollection<CalibrationTaskDataView> GetAllViewData(int uutClassID, UUTType uutType, TemperatureCalTaskStatus status, string owner, string verifier, string taskName, bool enableCalDate, DateTime calDateLow, DateTime calDateUp)
        {
            // A null paging config is passed on to TurnToPage and makes the sequence start null.
            return GetAllViewData(null, uutClassID, uutType, status, owner, verifier, taskName, enableCalDate, calDateLow, calDateUp);
        }        

        public static ObservableCollection<CalibrationTaskDataView> GetAllViewData(PagingConfig pagingConfig, int uutClassID, UUTType uutType, TemperatureCalTaskStatus status, string owner, string verifier, string taskName, bool enableCalDate, DateTime calDateLow, DateTime calDateUp)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Only rows for the given unit class that have at least one unit are considered.
                var mid = from u in context.CalTaskDataViews
                          where u.UUTClassID == uutClassID && u.UUTCount > 0
                          select u;

                if (uutType != null)
                {
                    mid = mid.Where(t => t.UUTTypeID == uutType.UUTTypeID);
                }
                else
                {
                    // With no type given, rows are limited to the IDs the helper returns rather
                    // than left unfiltered.
                    var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                    mid = mid.Where(t => uutTypeIDList.Contains((int)t.UUTTypeID));
                }

                // UnFinished matches both Pending and Calibrating. All, and any status not listed
                // here, adds no status filter.
                if (status == TemperatureCalTaskStatus.UnFinished)
                {
                    mid = mid.Where(t => t.TaskStatus == TemperatureCalTaskStatus.Pending.ID || t.TaskStatus == TemperatureCalTaskStatus.Calibrating.ID);
                }
                else if (status == TemperatureCalTaskStatus.Pending)
                {
                    mid = mid.Where(t => t.TaskStatus == TemperatureCalTaskStatus.Pending.ID);
                }
                else if (status == TemperatureCalTaskStatus.Calibrating)
                {
                    mid = mid.Where(t => t.TaskStatus == TemperatureCalTaskStatus.Calibrating.ID);
                }
                else if (status == TemperatureCalTaskStatus.Finished)
                {
                    mid = mid.Where(t => t.TaskStatus == TemperatureCalTaskStatus.Finished.ID);
                }
                else if (status == TemperatureCalTaskStatus.All)
                {
                }

                if (!string.IsNullOrEmpty(taskName))
                {
                    // Task name is matched as a substring, while owner below must equal CreateUser
                    // exactly.
                    mid = mid.Where(t => t.TaskName.Contains(taskName));
                }
                if (enableCalDate)
                {
                    // The upper bound is midnight after calDateUp, used exclusively, so all of
                    // that day is included: any time on day D becomes D+1 at 00:00.
                    var queryCalDateUp = calDateUp.AddDays(1).Date;
                    mid = mid.Where(t => t.CalDate >= calDateLow.Date && t.CalDate < queryCalDateUp);
                }
                if (!string.IsNullOrEmpty(owner))
                {
                    mid = mid.Where(t => t.CreateUser == owner);
                }
                if (!string.IsNullOrEmpty(verifier))
                {
                    // Verifier is also a substring match.
                    mid = mid.Where(t => t.Verifier.Contains(verifier));
                }

                mid = mid.OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.TaskName);

                // ToList runs the query, which puts the loaded rows into the context's Local
                // collection that is returned below.
                List<CalibrationTaskDataView> lst = mid.TurnToPage<CalibrationTaskDataView>(pagingConfig).ToList<CalibrationTaskDataView>();
                // The starting value is SkipCount + 1 when paging, otherwise null.
                lst.SetSequence<CalibrationTaskDataView>(pagingConfig == null ? null : pagingConfig.SkipCount + 1);

                SetResources(context.CalTaskDataViews.Local);

                // Local holds the entities the context tracked from the query above, so it is
                // returned in place of lst.
                return context.CalTaskDataViews.Local;
            }
        }

        public static CalibrationTaskDataView GetViewDataByDataID(string taskID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Load runs the query so the matching rows appear in Local. FirstOrDefault returns
                // null when no task has this ID.
                context.CalTaskDataViews.Where(t => t.TaskID == taskID).OrderByDescending(t => t.CreateDate).ThenByDescending(t => t.TaskName).Load();

                SetResources(context.CalTaskDataViews.Local);

                return context.CalTaskDataViews.Local.FirstOrDefault();
            }
        }

        /// <summary>
        /// Called on the loaded rows before they are returned; a null list is ignored.
        /// </summary>
        public static void SetResources(ICollection<CalibrationTaskDataView> cdvList)
        {
            if (cdvList == null)
                return;
            foreach (CalibrationTaskDataView cdv in cdvList)
            {
                // The stored name is the fallback when the resource lookup gives null or empty
                // text.
                cdv.BindingUUTConfigurationName = cdv.UUTConfigurationName;
                string uutConfigurationName = LanguageHelper.Instance.GetString(cdv.UUTConfigurationResxName);
                if (!string.IsNullOrEmpty(uutConfigurationName))
                    cdv.BindingUUTConfigurationName = uutConfigurationName;
            }
        }
    }
}
