/*
 * Keeps a per-user queue of calibration tasks in the database. Tasks are added from a task view
 * list, read back filtered by a tree node, and removed one by one or cleared by filter. Each
 * method opens its own context, matches queue rows on the current application user's NewUserID and
 * TaskID, and saves before that context is disposed. Reads return the context's Local collection
 * of loaded view rows after SetResources fills a display name for each row. Adding also reports
 * unsupported UUT types and the outcome through message boxes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using System.Data.Entity;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DataAccess.DataClass
{
    public class MyCalibratorCalTasksDAO
    {
        public static bool UpdateQueues(ObservableCollection<CalibrationTaskDataView> taskViewList)
        {

            // Collects the distinct UUT type names of tasks whose type does not support task
            // management. These tasks are only listed to the user and are never queued.
            var unsupportList = taskViewList.Where(t => !UUTTypeHelper.IsSupportTaskManagement((int)t.UUTTypeID)).Select(t => t.UUTType.Name).Distinct();

            if (unsupportList != null && unsupportList.Count() > 0)
            {
                var uutTypeNames = string.Join(Environment.NewLine, unsupportList.ToList());
                var message = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_TASKMANAGEMENT_NOSUPPORTCREATETASK")
                                    + Environment.NewLine +
                                    uutTypeNames;
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
            }

            bool success = false;

            // Only supported tasks go on from here. If none are supported, no context is opened,
            // success stays false and the save-failed error is shown.
            var supportList = new ObservableCollection<CalibrationTaskDataView>(taskViewList.Where(task => UUTTypeHelper.IsSupportTaskManagement((int)task.UUTTypeID)));

            if (supportList != null && supportList.Count() > 0)
            {
                var app = Application.Current as IApp;
                using (var ctx = DataAccess.Cal2Context.CreateInstance(false))
                {
                    foreach (var task in supportList)
                    {
                        // Looks up an existing queue row for this user and task, so a task that is
                        // already queued is skipped and no second row is added.
                        var queueTask = ctx.MyCalibratorCalTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.TaskID == task.TaskID);
                        if (queueTask == null)
                        {
                            queueTask = new MyCalibratorCalTask()
                            {
                                NewUserID = app.NewUserID,
                                TaskID = task.TaskID,
                                AddQueueTime = DateTime.Now
                            };
                            ctx.MyCalibratorCalTasks.Add(queueTask);
                        }
                    }
                    // All new rows are written in one call. Success is set only when SaveChanges
                    // returns without throwing.
                    ctx.SaveChanges();
                    success = true;
                }
            }

            if (success)
            {
                // The count shown is every supported task, including ones that were already
                // queued. For example, with 3 supported tasks of which 1 was already queued, the
                // message shows 3 although only 2 rows were added.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_TASKMANAGEMENT_ADDTASKQUEUESUCCESS"), supportList.Count()));
            }
            else
            {
                ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
            }
            return success;
        }


        /// <summary>
        /// Starts from the current user's rows and keeps only UUT type IDs returned by
        /// GetAllUUTTypeIDList. It then narrows by node kind: a type node filters by its type ID, a
        /// classification node by its class ID, and a group node by the type IDs gathered from the
        /// group. A null node, or any other node kind, adds no further filter.
        /// </summary>
        public static ObservableCollection<MyCalibratorCalTaskView> GetMyTestQueues(TreeViewNode uutTypeNode)
        {
            var app = Application.Current as IApp;
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                var query = ctx.MyCalibratorCalTaskViews.Where(t => t.NewUserID == app.NewUserID);

                var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                query = query.Where(t => uutTypeIDList.Contains((int)t.UUTTypeID));

                if (uutTypeNode != null)
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        long? uutTypeID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTType).UUTTypeID;
                        query = query.Where(t => t.UUTTypeID == uutTypeID);
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        long? uutClassID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTClassification).ClassID;
                        query = query.Where(t => t.UUTClassID == uutClassID);
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        var uutTypeIDList2 = new List<long>();
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList2);
                        query = query.Where(t => uutTypeIDList2.Contains((int)t.UUTTypeID));
                    }                    
                }

                // Load fills the context's Local collection with the query results, newest
                // AddQueueTime first.
                query.OrderByDescending(t => t.AddQueueTime).Load();

                SetResources(ctx.MyCalibratorCalTaskViews.Local);
                // The returned Local collection is handed out after the context is disposed.
                // Callers get the loaded rows but no live context behind them.
                return ctx.MyCalibratorCalTaskViews.Local;
            }
        }

        /// <summary>
        /// Removes the current user's queue row for each selected task and skips tasks with no row.
        /// Returns true only when SaveChanges wrote at least one change, so an empty selection, or
        /// rows that no longer exist, gives false.
        /// </summary>
        public static bool RemoveItem(ObservableCollection<MyCalibratorCalTaskView> UUTSelectedItems)
        {
            var app = Application.Current as IApp;
            using (var ctx = DataAccess.Cal2Context.CreateInstance(false))
            {
                foreach (var task in UUTSelectedItems)
                {
                    var queueTask = ctx.MyCalibratorCalTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.TaskID == task.TaskID);
                    if (queueTask != null)
                        ctx.MyCalibratorCalTasks.Remove(queueTask);
                }
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Applies the same node filter as GetMyTestQueues but without the GetAllUUTTypeIDList
        /// restriction, so every queued task of the user in scope is removed. Returns true after
        /// saving, however many rows were deleted.
        /// </summary>
        public static bool ClearAll(TreeViewNode uutTypeNode)
        {
            var app = Application.Current as IApp;
            using (var ctx = DataAccess.Cal2Context.CreateInstance(false))
            {
                var query = ctx.MyCalibratorCalTaskViews.Where(t => t.NewUserID == app.NewUserID);
                if (uutTypeNode != null)
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        long? uutTypeID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTType).UUTTypeID;
                        query = query.Where(t => t.UUTTypeID == uutTypeID);
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        long? uutClassID = (uutTypeNode.DataContext as Cal2.Wpf.ModuleBase.UUTClassification).ClassID;
                        query = query.Where(t => t.UUTClassID == uutClassID);
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        var uutTypeIDList = new List<long>();
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                        query = query.Where(t => uutTypeIDList.Contains((int)t.UUTTypeID));
                    }
                }                
                query.Load();

                // Each loaded view row needs a separate query to find the matching queue entity
                // that can be removed.
                foreach (var task in ctx.MyCalibratorCalTaskViews.Local)
                {
                    var queueTask = ctx.MyCalibratorCalTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.TaskID == task.TaskID);
                    if (queueTask != null)
                        ctx.MyCalibratorCalTasks.Remove(queueTask);
                }
                ctx.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// BindingUUTConfigurationName defaults to UUTConfigurationName. It is replaced by the
        /// localized text for UUTConfigurationResxName when that lookup returns a non-empty string.
        /// A null list is ignored.
        /// </summary>
        public static void SetResources(ICollection<MyCalibratorCalTaskView> cdvList)
        {
            if (cdvList == null) return;
            foreach (var cdv in cdvList)
            {
                cdv.BindingUUTConfigurationName = cdv.UUTConfigurationName;
                var uutConfigurationName = LanguageHelper.Instance.GetString(cdv.UUTConfigurationResxName);
                if (!string.IsNullOrEmpty(uutConfigurationName))
                    cdv.BindingUUTConfigurationName = uutConfigurationName;
            }
        }
    }
}
