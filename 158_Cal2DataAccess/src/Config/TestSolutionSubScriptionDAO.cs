/*
 * Manages which test solutions each client subscribes to and which subscription is that client's
 * default, storing subscriptions in TestSolutionSubScriptions and default choices as SystemSet
 * rows of type "DefaultTestSolution". Every method opens its own Cal2Context, loads or edits rows,
 * and returns either the loaded data or whether SaveChanges wrote anything. New subscriptions get
 * an ID from Cal2Guid when their ID is null or empty; others go through context.Update. Delete and
 * the five-argument SetDefaultSolution keep the SystemSet rows in step with the subscriptions, and
 * nothing here is cached between calls.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core;
using Cal2.DomainModel;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// 类名 ： TestSolutionSubScriptionDAO<br/>
    /// 备注 ： 测试方案订阅 . <br/>
    /// </summary>
    public class TestSolutionSubScriptionDAO
    {
        static public ObservableCollection<TestSolutionSubScription> GetTestSolutionSubScriptions(string clientID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Because the context is new, Local holds only this client's subscriptions after
                // the load; an unknown client yields an empty collection.
                context.TestSolutionSubScriptions.Where(t => t.ClientID.Equals(clientID)).OrderBy(t => t.CreateDate).Load();

                return context.TestSolutionSubScriptions.Local;
            }
        }

        static public TestSolutionSubScription GetTestSolutionSubScription(string tsssID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.TestSolutionSubScriptions.Where(t => t.ID.Equals(tsssID)).Load();

                ObservableCollection<TestSolutionSubScription> coll = context.TestSolutionSubScriptions.Local;

                // Null when no subscription has that ID; if several matched, the first in Local is
                // returned.
                return (coll != null && coll.Count > 0) ? coll[0] : null;
            }
        }

        /// <summary>
        /// 保存测试方案
        /// </summary>
        /// <param name="tssUpdateList">追加的子方案</param>
        /// <param name="tssDeleteList">废除的子方案</param>
        /// <returns></returns>
        static public bool Save(ObservableCollection<TestSolutionSubScription> tssUpdateList, ObservableCollection<TestSolutionSubScription> tssDeleteList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                //追加新方案
                foreach (TestSolutionSubScription tss in tssUpdateList)
                {
                    // Items with a null or empty ID are inserted under a new ID written back onto
                    // the caller's object; the rest are updated by ID.
                    if (string.IsNullOrEmpty(tss.ID))
                    {
                        tss.ID = Cal2Guid.NewGuid();
                        context.TestSolutionSubScriptions.Add(tss);
                    }
                    else
                        context.Update(tss.ID, tss);
                }

                //删除
                foreach (TestSolutionSubScription tss in tssDeleteList)
                {
                    // Each item to delete is looked up again by ID in this context, and IDs no
                    // longer present are skipped; both lists go out in the single SaveChanges call
                    // below.
                    TestSolutionSubScription delTss = context.TestSolutionSubScriptions.FirstOrDefault((t => t.ID.Equals(tss.ID)));
                    if (delTss != null)
                        context.TestSolutionSubScriptions.Remove(delTss);
                }

                return context.SaveChanges() > 0;
            }
        }

        static public bool Save(TestSolutionSubScription tsss)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                if (string.IsNullOrEmpty(tsss.ID))
                {
                    // For a new subscription, existing rows for the same client and solution are
                    // removed first, so the new row replaces them instead of sitting beside them.
                    IQueryable<TestSolutionSubScription> query = context.TestSolutionSubScriptions.Where(t => (t.ClientID == tsss.ClientID) && (t.SolutionID == tsss.SolutionID));
                    if (query != null)
                    {
                        context.TestSolutionSubScriptions.RemoveRange(query);
                    }            

                    tsss.ID = Cal2Guid.NewGuid();
                    context.TestSolutionSubScriptions.Add(tsss);
                }
                else
                    context.Update(tsss.ID, tsss);

                return context.SaveChanges() > 0;
            }
        }

        static public bool Delete(string id)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The SystemSet cleanup below still runs when no subscription has this ID, so the
                // result is true if either removal was saved.
                var q = context.TestSolutionSubScriptions.FirstOrDefault(t => t.ID.Equals(id));
                if (q != null)
                    context.TestSolutionSubScriptions.Remove(q);

                // Matches the type string "DefaultTestSolution" used in SetDefaultSolution, and
                // removes only the first matching setting.
                var defaultSolutionSetting = context.SystemSets.FirstOrDefault(t => t.Type == "DefaultTestSolution" && t.Value.Contains(id));
                if (defaultSolutionSetting != null)
                    context.SystemSets.Remove(defaultSolutionSetting);

                return context.SaveChanges() > 0;
            }
        }

        static public bool ResetTestSolutionConfig(string testSolutionID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Covers every client subscribed to this solution, not just one; returns false
                // when there are none.
                context.TestSolutionSubScriptions.Where(t => t.SolutionID == testSolutionID).Load();

                ObservableCollection<TestSolutionSubScription> coll = context.TestSolutionSubScriptions.Local;

                foreach (TestSolutionSubScription tsss in coll)
                {
                    // Clears the stored device configuration and stamps the time of the change.
                    tsss.SolutionDeviceConfigXML = "";
                    tsss.UpdateDate = DateTime.Now;
                }

                return context.SaveChanges() > 0;
            }
        }

        static public bool SetDefaultSolution(string clientID, string subScriptionTestSolutionID, bool currStatus)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.TestSolutionSubScriptions.Where(t => t.ClientID.Equals(clientID)).Load();

                ObservableCollection<TestSolutionSubScription> coll = context.TestSolutionSubScriptions.Local;

                // currStatus is the target's current default flag and is inverted: with false the
                // target becomes default, with true it is cleared; every other subscription of the
                // client is cleared either way, so at most one of them stays default.
                foreach (TestSolutionSubScription tss in coll)
                {
                    if (tss.ID.Equals(subScriptionTestSolutionID))
                        tss.IsDefault = !currStatus;
                    else
                        tss.IsDefault = false;
                }

                return context.SaveChanges() > 0;
            }
        }

        static public bool SetDefaultSolution(string clientID, string subScriptionTestSolutionID, int? uutClassID, int? uutTypeID, bool currStatus)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.TestSolutionSubScriptions.Where(t => t.ClientID.Equals(clientID)).Load();

                ObservableCollection<TestSolutionSubScription> coll = context.TestSolutionSubScriptions.Local;

                foreach (TestSolutionSubScription tss in coll)
                {
                    // Same toggle as the three-argument overload, applied before the SystemSet
                    // record is adjusted in the same save.
                    if (tss.ID.Equals(subScriptionTestSolutionID))
                        tss.IsDefault = !currStatus;
                    else
                        tss.IsDefault = false;
                }

                // The setting is matched by client and type, narrowed by SubType and Tag only when
                // a class or type ID is given; for example uutClassID 3 with uutTypeID null
                // matches SubType "3" with any Tag.
                IQueryable<SystemSet> sysSetsQuery = context.SystemSets.Where(t => t.ClientID == clientID && t.Type == "DefaultTestSolution");
                if (uutClassID.HasValue)
                {
                    // Converted before the query so the filter compares the column against a plain
                    // string.
                    string strClassID = uutClassID.ToString();
                    sysSetsQuery = sysSetsQuery.Where(t => t.SubType == strClassID);
                }
                if (uutTypeID.HasValue)
                {
                    string strUUTType = uutTypeID.ToString();
                    sysSetsQuery = sysSetsQuery.Where(t => t.Tag == strUUTType);
                }

                SystemSet sysSet = sysSetsQuery.FirstOrDefault();

                //没有则新增
                if (!currStatus)
                {
                    // Turning the default on creates the setting when none matched, storing the
                    // class and type IDs as strings and the subscription ID as Value; otherwise
                    // the existing setting is pointed at this subscription.
                    if (sysSet == null)
                    {
                        sysSet = new SystemSet();
                        sysSet.Type = "DefaultTestSolution";
                        if (uutClassID.HasValue)
                            sysSet.SubType = uutClassID.ToString();

                        if (uutTypeID.HasValue)
                            sysSet.Tag = uutTypeID.ToString();

                        sysSet.Value = subScriptionTestSolutionID;
                        sysSet.NewID = Cal2Guid.NewGuid();
                        sysSet.ClientID = clientID;
                        context.SystemSets.Add(sysSet);
                    }
                    else
                    {
                        sysSet.Value = subScriptionTestSolutionID;
                    }
                }
                else
                {
                    // Turning the default off keeps the setting row but blanks its Value; when no
                    // row matched, nothing is written for it.
                    if (sysSet != null)
                    {
                        sysSet.Value = "";
                    }
                }

                return context.SaveChanges() > 0;
            }
        }
    }
}
