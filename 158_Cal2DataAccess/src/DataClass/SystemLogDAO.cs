/*
 * Writes, queries and deletes system log entries, always through the separate log database
 * context. AddLog stores single entries or batches. GetSelectedData builds one query that drops
 * every value the user left unselected in each filter list, limits it to a day range, and returns
 * one page, newest first. Delete, Deletelist and AutoDelete remove entries by ID or by age, saving
 * after each removal.
 */
using Cal2.DomainModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Data.Entity;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Core.Services;
using Cal2.DomainModel.Views;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    public class SystemLogDAO
    {

        /// <summary>
        /// Any exception while adding or saving is swallowed and reported as false.
        /// </summary>
        public bool AddLog(SystemLog log)
        {
            using (Cal2Context ctx = Cal2Context.CreateSystemLogDbInstance(false))
            {
                try
                {
                    ctx.SystemLogs.Add(log);
                    return ctx.SaveChanges() > 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool AddLog(List<SystemLog> logList)
        {
            using (Cal2Context ctx = Cal2Context.CreateSystemLogDbInstance(false))
            {
                foreach (var log in logList)
                {
                    ctx.SystemLogs.Add(log);
                }
                // True only when the affected row count equals the list length; an empty list
                // gives 0 == 0 and returns true.
                return ctx.SaveChanges() == logList.Count ? true : false;
            }
        }

        /// <summary>
        /// Loads every entry with a non-null ID, newest first, and returns the context's Local
        /// collection of those entries.
        /// </summary>
        public static ObservableCollection<SystemLog> GetAllData()
        {
            using (Cal2Context ctx = Cal2Context.CreateSystemLogDbInstance(false))
            {
                ctx.SystemLogs.Where(t => t.ID != null).OrderByDescending(t => t.CreateDate).Load();
                return ctx.SystemLogs.Local;
            }
        }

        /// <summary>
        /// A null or empty filter list leaves its field unfiltered. In a non-empty list, each entry
        /// not marked selected excludes rows whose field equals that entry's Name, so only selected
        /// values and values absent from the list pass.
        /// </summary>
        public static ObservableCollection<SystemLog> GetSelectedData(PagingConfig pagingConfig,
            DateTime beginDate, DateTime endDate,
            ObservableCollection<SystemLogBase> IPAddressList,
            ObservableCollection<SystemLogBase> computerList,
            ObservableCollection<SystemLogBase> userList,
            ObservableCollection<SystemLogBase> logTypeList,
            ObservableCollection<SystemLogBase> subLogTypeList,
            ObservableCollection<SystemLogBase> operationList)
        {
            using (Cal2Context ctx = Cal2Context.CreateSystemLogDbInstance(false))
            {
                var myQuery = ctx.SystemLogs.Where(t => t.ID != null);

                if (null != IPAddressList && IPAddressList.Count > 0)
                {
                    for (int i = 0; i < IPAddressList.Count; i++)
                    {
                        if (IPAddressList[i].IsSelected != true)
                        {
                            // The name is copied to a local first, because the lambda would
                            // otherwise capture the shared loop index and read the list only when
                            // the query runs.
                            string IPName = IPAddressList[i].Name;
                            myQuery = myQuery.Where(t => t.ClientIPAddress != IPName);
                        }

                    }
                }

                if (null != computerList && computerList.Count > 0)
                {
                    for (int i = 0; i < computerList.Count; i++)
                    {
                        if (computerList[i].IsSelected != true)
                        {
                            string PCName = computerList[i].Name;
                            myQuery = myQuery.Where(t => t.ComputerName != PCName);
                        }
                    }
                }

                if (null != userList && userList.Count > 0)
                {
                    for (int i = 0; i < userList.Count; i++)
                    {
                        if (userList[i].IsSelected != true)
                        {
                            string userName = userList[i].Name;
                            myQuery = myQuery.Where(t => t.LoginUserName != userName);
                        }
                    }
                }

                if (null != logTypeList && logTypeList.Count > 0)
                {
                    for (int i = 0; i < logTypeList.Count; i++)
                    {
                        if (logTypeList[i].IsSelected != true)
                        {
                            string logTypeName = logTypeList[i].Name;
                            myQuery = myQuery.Where(t => t.LogType != logTypeName);
                        }
                    }
                }

                if (null != subLogTypeList && subLogTypeList.Count > 0)
                {
                    for (int i = 0; i < subLogTypeList.Count; i++)
                    {
                        if (subLogTypeList[i].IsSelected != true)
                        {
                            string subLogTypeName = subLogTypeList[i].Name;
                            myQuery = myQuery.Where(t => t.LogSubType != subLogTypeName);
                        }
                    }
                }

                if (null != operationList && operationList.Count > 0)
                {
                    for (int i = 0; i < operationList.Count; i++)
                    {
                        if (operationList[i].IsSelected != true)
                        {
                            string operationName = operationList[i].Name;
                            myQuery = myQuery.Where(t => t.OperationType != operationName);
                        }
                    }
                }

                // The range runs from midnight at the start of beginDate to midnight after
                // endDate. An end of 15:30 on some day becomes the next midnight, so the whole end
                // day is included.
                beginDate = beginDate.Date;
                endDate= endDate.AddDays(1).Date;
                myQuery = myQuery.Where(t => t.CreateDate >= beginDate && t.CreateDate <= endDate);

                myQuery = myQuery.OrderByDescending(t =>t.CreateDate);
                // ToList runs the paged query, so the entries of this page become tracked by the
                // context.
                var results = myQuery.TurnToPage(pagingConfig).ToList();

                // SetSequence receives the number of the first row on the page, for example 21
                // when SkipCount is 20, or null without a paging config.
                results.SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);
                // The Local collection holds the entries the paged query loaded, not the list
                // built above.
                return ctx.SystemLogs.Local;
            }
        }

        public static bool Delete(string selectedID)
        {
            using (Cal2Context ctx = Cal2Context.CreateSystemLogDbInstance(false))
            {
                // Returns false when no entry has the given ID; otherwise the result reflects
                // whether the removal was saved.
                var results = ctx.SystemLogs.FirstOrDefault(t => t.ID.Equals(selectedID));
                if (null == results)
                {
                    return false;
                }
                ctx.SystemLogs.Remove(results);
                bool isSuccess = ctx.SaveChanges() > 0 ? true : false;
                return isSuccess;
            }
        }

        public static bool Deletelist(ObservableCollection<SystemLog> selectedList)
        {
            using (Cal2Context ctx = Cal2Context.CreateSystemLogDbInstance(false))
            {
                // Each entry is looked up and removed with its own SaveChanges. The first ID that
                // is not found returns false, and entries removed before it stay deleted. An empty
                // list returns true.
                foreach (var systemLogTemp in selectedList)
                {
                    var results = ctx.SystemLogs.FirstOrDefault(t => t.ID.Equals(systemLogTemp.ID));
                    if (null == results)
                    {
                        return false;
                    }
                    ctx.SystemLogs.Remove(results);
                    var isSuccess = ctx.SaveChanges() > 0 ? true : false;
                }
                return true;
            }
        }
        /// <summary>
        /// Removes entries created before deleteEndDate one at a time, saving after each removal.
        /// The count of all entries loaded by GetAllData, in a separate context, bounds the number
        /// of passes.
        /// </summary>
        public static bool AutoDelete(DateTime deleteEndDate)
        {
            using (Cal2Context ctx = Cal2Context.CreateSystemLogDbInstance(false))
            {
                var logList = GetAllData();
                foreach (var onelog in logList)
                {
                    try
                    {
                        // When no old log remains the work is done, and the loop ends with a
                        // true return.
                        var results = ctx.SystemLogs.FirstOrDefault(t => t.ID != null && t.CreateDate < deleteEndDate);
                        if (null == results)
                        {
                            return true;
                        }
                        ctx.SystemLogs.Remove(results);
                        bool isSuccess = ctx.SaveChanges() > 0 ? true : false;
                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
