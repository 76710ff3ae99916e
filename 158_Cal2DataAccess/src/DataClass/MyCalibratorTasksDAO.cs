/*
 * Keeps each user's calibrator task queue, stored as MyCalibratorTask rows keyed by user ID and
 * UUT ID, in step with the database. Every method opens its own Cal2Context, queries, stages adds
 * or removals, calls SaveChanges once and disposes the context, so no state is shared between
 * calls. The user is read from the running IApp's NewUserID, except in AddTasks, RemoveTasks and
 * Clear(string), which take it as an argument. The UpdateQueues overloads also report to the user
 * through message boxes. ClearAll and GetMyTestQueues(TreeViewNode) narrow their queries by tree
 * node in the same way.
 */
namespace Cal2.DataAccess.DataClass
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Util;
    using Cal2.Wpf.CommonResx.Treeview;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// All members are static and hold no fields, so callers need no instance and no call order is
    /// required.
    /// </summary>
    public class MyCalibratorTasksDAO
    {
        //上传设备（从UUT表中加入设备）
        public static bool UpdateQueues(ObservableCollection<UUTScheduleDetailDataView> UUTInstrumentSelectedItems)
        {
            //检查是否有不支持功能的设备
            var unsupportList = UUTInstrumentSelectedItems.Where(t => !UUTTypeHelper.IsSupportTaskManagement((int)t.UUTTypeID))
                                                 .Select(t => t.CurrentUUTType.Name).Distinct();
            // Unsupported devices only produce an information notice listing their distinct type
            // names; the method then goes on with the supported ones rather than stopping.
            if (unsupportList != null && unsupportList.Count() > 0)
            {
                var unsupportString = string.Join(Environment.NewLine, unsupportList.ToList());
                var message = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_TASKMANAGEMENT_NOSUPPORTCREATETASK") + Environment.NewLine + unsupportString;
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
            }

            var isSucess = false;
            //检查不符合的设备
            var UUTInstrumentList = new ObservableCollection<UUTScheduleDetailDataView>(UUTInstrumentSelectedItems.Where((uut) =>
            {
                return UUTTypeHelper.IsSupportTaskManagement((int)uut.UUTTypeID);
            }));
            // With no supported device selected, isSucess stays false, so the save-failed error is
            // shown and false is returned even though nothing was written.
            if (UUTInstrumentList != null && UUTInstrumentList.Count > 0)
            {
                var app = Application.Current as IApp;
                using (var context = Cal2Context.CreateInstance(false))
                {
                    foreach (var uut in UUTInstrumentList)
                    {
                        // A device already queued for this user is left as it is, so adding it
                        // again creates no second row for the same user and UUT.
                        var existItem = context.MyCalibratorTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                        if (existItem == null)
                        {
                            existItem = new MyCalibratorTask()
                            {
                                NewUserID = app.NewUserID,
                                UUTID = uut.UUTID,
                                AddQueueTime = DateTime.Now,
                                ScheduleID = uut.ScheduleID,
                            };
                            context.MyCalibratorTasks.Add(existItem);
                        }
                    }
                    // All new rows are committed in one SaveChanges; if it throws, the exception
                    // leaves the method before any message box is shown.
                    context.SaveChanges();
                    isSucess = true;
                }
            }

            if (isSucess)
            {
                // The count shown is every supported device in the selection, including those
                // already queued: with 3 supported and 1 already queued, the message still reports
                // 3.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_TASKMANAGEMENT_ADDTASKQUEUESUCCESS"), UUTInstrumentList.Count));
            }
            else
            {
                ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
            }
            return isSucess;
        }

        //上传设备（从UUTView表中加入设备）
        public static bool UpdateQueues(ObservableCollection<UUTView> UUTSelectedItems)
        {
            //检查是否有不支持功能的设备
            var unsupportList = UUTSelectedItems.Where(t => !UUTTypeHelper.IsSupportTaskManagement((int)t.UUTTypeID))
                                                 .Select(t => t.CurrentUUTType.Name).Distinct();
            if (unsupportList != null && unsupportList.Count() > 0)
            {
                var unsupportString = string.Join(Environment.NewLine, unsupportList.ToList());
                var message = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_TASKMANAGEMENT_NOSUPPORTCREATETASK") + Environment.NewLine + unsupportString;
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
            }

            var isSucess = false;
            //检查不符合的设备
            var UUTInstrumentList = new ObservableCollection<UUTView>(UUTSelectedItems.Where((uut) =>
            {
                return UUTTypeHelper.IsSupportTaskManagement((int)uut.UUTTypeID);
            }));
            if (UUTInstrumentList != null && UUTInstrumentList.Count > 0)
            {
                var app = Application.Current as IApp;
                using (var context = Cal2Context.CreateInstance(false))
                {
                    foreach (var uut in UUTInstrumentList)
                    {
                        var existItem = context.MyCalibratorTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                        if (existItem == null)
                        {
                            // Unlike the UUTScheduleDetailDataView overload, no ScheduleID is set
                            // here, so RemoveItem later finds these rows by user and UUT alone.
                            existItem = new MyCalibratorTask()
                            {
                                NewUserID = app.NewUserID,
                                UUTID = uut.UUTID,
                                AddQueueTime = DateTime.Now,
                            };
                            context.MyCalibratorTasks.Add(existItem);
                        }
                    }
                    context.SaveChanges();
                    isSucess = true;
                }
            }

            if (isSucess)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_TASKMANAGEMENT_ADDTASKQUEUESUCCESS"), UUTInstrumentList.Count));
            }
            else
            {
                ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
            }
            return isSucess;
        }

        /// <summary>
        /// Unknown IDs are appended to addErrorIdStr with a trailing comma after whatever the
        /// caller passed in, e.g. "" becomes "A,B,". addedItems holds only the rows created in this
        /// call. The result is true only if at least one row was saved, so it is false when every
        /// ID was unknown or already queued.
        /// </summary>
        public static bool AddTasks(string userID, List<string> idList, ref string addErrorIdStr, out List<MyCalibratorTask> addedItems)
        {
            addedItems = new List<MyCalibratorTask>();
            using (var context = Cal2Context.CreateInstance(false))
            {
                foreach (var uutID in idList)
                {
                    // An ID counts as known only if it appears in UUTViews; otherwise no queue row
                    // is created for it.
                    var uutCount = context.UUTViews.Count(t => t.UUTID == uutID);
                    if (uutCount == 0)
                    {
                        addErrorIdStr += uutID + ",";
                        continue;
                    }
                    var item = context.MyCalibratorTasks.FirstOrDefault(t => t.NewUserID == userID && t.UUTID == uutID);
                    if (item == null)
                    {
                        item = new MyCalibratorTask()
                        {
                            NewUserID = userID,
                            UUTID = uutID,
                            AddQueueTime = DateTime.Now,
                        };
                        addedItems.Add(item);
                        context.MyCalibratorTasks.Add(item);
                    }
                }
                // SaveChanges returns the number of entries written, so this is false when nothing
                // was added.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// IDs not queued for the user are skipped silently. The result is true whenever
        /// SaveChanges does not throw, even when nothing was removed.
        /// </summary>
        public static bool RemoveTasks(string userID, List<string> idList, out List<MyCalibratorTask> deletedItems)
        {
            deletedItems = new List<MyCalibratorTask>();
            using (var context = Cal2Context.CreateInstance(false))
            {
                foreach (var uutID in idList)
                {
                    var item = context.MyCalibratorTasks.FirstOrDefault(t => t.NewUserID == userID && t.UUTID == uutID);
                    if (item != null)
                    {
                        deletedItems.Add(item);
                        context.MyCalibratorTasks.Remove(item);
                    }
                }
                context.SaveChanges();
                return true;
            }
        }

        public static bool Clear(string userID, out List<MyCalibratorTask> deletedItems)
        {
            deletedItems = new List<MyCalibratorTask>();
            using (var context = Cal2Context.CreateInstance(false))
            {
                // items is a deferred query: AddRange runs it and tracks the rows, and RemoveRange
                // runs it again, getting back the same tracked instances. An empty queue still
                // returns true.
                var items = context.MyCalibratorTasks.Where(t => t.NewUserID == userID);
                deletedItems.AddRange(items);
                context.MyCalibratorTasks.RemoveRange(items);
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Takes the rows to delete from MyUUTTestQueueViews filtered by the current user and the
        /// given type, then removes the matching MyCalibratorTask row for each UUT.
        /// </summary>
        public static bool Clear(int uutTypeID)
        {
            var app = Application.Current as IApp;
            using (var context = Cal2Context.CreateInstance(false))
            {
                // The context is new, so after Load its Local set holds exactly the views loaded
                // here; ToList takes a copy before the loop.
                context.MyUUTTestQueueViews.Where(t => t.LoginUserID == app.NewUserID && t.UUTTypeID == uutTypeID).Load();
                foreach (var uut in context.MyUUTTestQueueViews.Local.ToList())
                {
                    var item = context.MyCalibratorTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    if (item != null)
                        context.MyCalibratorTasks.Remove(item);
                }
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// A null node clears every queue row the user has in MyCalibratorTaskViews. A type node
        /// narrows by type ID, a classification node by class ID and a group node by the type IDs
        /// collected under it; any other node kind keeps only the user filter.
        /// </summary>
        public static bool ClearAll(TreeViewNode uutTypeNode)
        {
            var app = Application.Current as IApp;
            using (var context = Cal2Context.CreateInstance(false))
            {
                var query = context.MyCalibratorTaskViews.Where(t => t.LoginUserID == app.NewUserID);
                if (uutTypeNode != null)
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        var uutTypeID = ((UUTType)uutTypeNode.DataContext).UUTTypeID;
                        query = query.Where(t => t.UUTTypeID == uutTypeID);
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        var uutClassID = ((UUTClassification)uutTypeNode.DataContext).ClassID;
                        query = query.Where(t => t.UUTClassID == uutClassID);
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        List<long> uutTypeIDList = new List<long> { };
                        // GetUUTTypeIDList fills the list passed to it; the Contains call then
                        // turns that list into a set test in the query.
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                        query = query.Where(t => uutTypeIDList.Contains((long)t.UUTTypeID));
                    }
                }
                query.Load();
                foreach (var uut in context.MyCalibratorTaskViews.Local)
                {
                    // Each view is mapped back to its table row by user and UUT, since rows are
                    // removed from MyCalibratorTasks and not from the view.
                    var item = context.MyCalibratorTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    if (item != null)
                        context.MyCalibratorTasks.Remove(item);
                }
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Unlike ClearAll, results are also limited to the type IDs returned by
        /// GetAllUUTTypeIDList, and then filtered by node in the same way.
        /// </summary>
        public static ObservableCollection<MyCalibratorTaskView> GetMyTestQueues(TreeViewNode uutTypeNode)
        {
            var app = Application.Current as IApp;
            using (var context = Cal2Context.CreateInstance(false))
            {
                var query = context.MyCalibratorTaskViews.Where(t => t.LoginUserID == app.NewUserID);
                var uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                query = query.Where(t => uutTypeIDList2.Contains((int)t.UUTTypeID));
                if (uutTypeNode != null)
                {
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        var uutTypeID = ((UUTType)uutTypeNode.DataContext).UUTTypeID;
                        query = query.Where(t => t.UUTTypeID == uutTypeID);
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        var uutClassID = ((UUTClassification)uutTypeNode.DataContext).ClassID;
                        query = query.Where(t => t.UUTClassID == uutClassID);
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        List<long> uutTypeIDList = new List<long> { };
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                        query = query.Where(t => uutTypeIDList.Contains((long)t.UUTTypeID));
                    }
                }
                // Load runs the query newest first by AddQueueTime and puts the results into
                // Local, which is what gets returned.
                query.OrderByDescending(t => t.AddQueueTime).Load();

                // The context is disposed once this returns, so changes made to the returned
                // collection are never saved through it.
                return context.MyCalibratorTaskViews.Local;
            }
        }

        /// <summary>
        /// Filters only by current user and the given type ID, without the GetAllUUTTypeIDList
        /// restriction used by the tree-node overload.
        /// </summary>
        public static ObservableCollection<MyCalibratorTaskView> GetMyTestQueues(int uutTypeID)
        {
            var app = Application.Current as IApp;
            using (var context = Cal2Context.CreateInstance(false))
            {
                context.MyCalibratorTaskViews.Where(t => t.LoginUserID == app.NewUserID && t.UUTTypeID == uutTypeID)
                    .OrderByDescending(t => t.AddQueueTime).Load();

                return context.MyCalibratorTaskViews.Local;
            }
        }

        public static bool RemoveItem(ObservableCollection<MyCalibratorTaskView> UUTSelectedItems)
        {
            var app = Application.Current as IApp;
            using (var context = Cal2Context.CreateInstance(false))
            {
                foreach (var uut in UUTSelectedItems)
                {
                    MyCalibratorTask item = null;
                    // With no ScheduleID the match uses user and UUT only, so it can also pick a
                    // row that has a schedule; with a ScheduleID the row must match it exactly.
                    if (string.IsNullOrEmpty(uut.ScheduleID))
                    {
                        item = context.MyCalibratorTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    }
                    else
                    {
                        item = context.MyCalibratorTasks.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID && t.ScheduleID == uut.ScheduleID);
                    }
                    if (item != null)
                        context.MyCalibratorTasks.Remove(item);
                }
                // True only if at least one row was deleted, so an empty selection or one with no
                // matching rows returns false.
                return context.SaveChanges() > 0;
            }
        }
    }
}
