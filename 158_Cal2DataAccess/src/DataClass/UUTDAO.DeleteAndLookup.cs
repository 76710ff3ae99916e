/*
 * Looks up, lists, deletes and copies UUT records through a fresh Cal2Context per call. Every
 * method opens its own context and disposes it before returning, so entities handed back are no
 * longer tracked by any open context. Lookups build a LINQ query step by step, adding one Where
 * per supplied criterion, and several return the context's Local collection after Load. The
 * deletes queue every removal first and save once at the end. Copy clones an existing UUT a number
 * of times, giving each copy a new ID and fresh serial numbers from SerialNumberDAO.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using UserPlugsBase;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;
using UserPlugsBase.IPC;
using Cal2.ServiceRef;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Core;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase.Scanner;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Interfaces;

namespace Cal2.DataAccess.DataClass
{
    public partial class UUTDAO
    {

        /// <summary>
        /// 查询自动校准网络所用的被测件。
        /// </summary>
        public static List<ACalUUTQueryResponse> QueryACalUUT(List<ACalUUTQueryRequest> requestList)
        {
            // One context serves every request, so entities loaded for an earlier request stay
            // tracked while later ones run.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Only requests whose UUT is found and whose info builds get a response, so this
                // list can be shorter than requestList.
                List<ACalUUTQueryResponse> responses = new List<ACalUUTQueryResponse>();

                foreach (var request in requestList)
                {
                    // Each request starts again from all UUTs not flagged as deleted.
                    var where = context.UUTs.Where(t => t.IsDelete != true);

                    if (request.UUTTypeID > 0)
                    {
                        where = where.Where(t => t.UUTTypeID == request.UUTTypeID);
                    }
                                        

                    // Every pair adds its own Where, so the conditions are ANDed: a FactoryNo pair
                    // plus a SampleNo pair matches only a UUT holding both values. A pair whose
                    // type has no branch below adds no condition.
                    foreach (var kv in request.IdWheres)
                    {
                        if (kv.Item1 == UUTUniqueNumberType.FactoryNo)
                        {
                            where = where.Where(t => t.FactoryNo.Equals(kv.Item2));
                        }
                        else if (kv.Item1 == UUTUniqueNumberType.SampleNo)
                        {
                            where = where.Where(t => t.SampleNo.Equals(kv.Item2));
                        }
                        else if (kv.Item1 == UUTUniqueNumberType.ConsignationNo)
                        {
                            where = where.Where(t => t.ConsignationNo.Equals(kv.Item2));
                        }
                        else if (kv.Item1 == UUTUniqueNumberType.ReserveNoOne)
                        {
                            where = where.Where(t => t.ReserveNoOne.Equals(kv.Item2));
                        }
                        else if (kv.Item1 == UUTUniqueNumberType.ReserveNoTwo)
                        {
                            where = where.Where(t => t.ReserveNoTwo.Equals(kv.Item2));
                        }
                        else if (kv.Item1 == UUTUniqueNumberType.UUTID)
                        {
                            where = where.Where(t => t.UUTID.Equals(kv.Item2));
                        }
                        
                    }

                    // With several matches only the first is answered.
                    UUT uut = where.FirstOrDefault();

                    if (uut != null)
                    {
                        ACalUUTQueryResponse response = new ACalUUTQueryResponse();
                        response.Request = request;

                        // A failure building the info is logged and drops only this request, so
                        // the remaining requests are still answered.
                        try
                        {
                            var uutBaseInfo = UUTBaseInfo.CreateInstance(uut);
                            response.UUTInfoData = uutBaseInfo.BuildInfo();
                            responses.Add(response);
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }

                return responses;
            }
        }

        public static bool Delete(string uutID)
        {
            // Wraps the single ID in a list so the list overload's rules apply, including a false
            // result when the ID is not found.
            return Delete(new List<string>() { uutID });
        }


        public static bool Delete(List<string> uutIDList)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Removals are only queued here; nothing reaches the database until SaveChanges
                // below.
                foreach (string uutID in uutIDList)
                {

                    UUT uut = context.UUTs.FirstOrDefault(t => t.UUTID.Equals(uutID));

                    // Returning here disposes the context before SaveChanges, so nothing queued
                    // for earlier IDs in the list is written.
                    if (uut == null)
                        return false;

                    // FirstOrDefault removes at most one schedule detail, one calibrator task and
                    // one queue item per UUT; the child rows go before the UUT itself.
                    UUTScheduleDetail scheduleDetail = context.UUTScheduleDetails.FirstOrDefault(t => t.UUTID.Equals(uutID));

                    if (scheduleDetail != null)
                        context.UUTScheduleDetails.Remove(scheduleDetail);

                    MyCalibratorTask calibratorTask = context.MyCalibratorTasks.FirstOrDefault(t => t.UUTID.Equals(uutID));

                    if (calibratorTask != null)
                        context.MyCalibratorTasks.Remove(calibratorTask);

                    MyUUTTestQueueItem testQueueItem = context.MyUUTTestQueues.FirstOrDefault(t => t.UUTID.Equals(uutID));

                    if (testQueueItem != null)
                        context.MyUUTTestQueues.Remove(testQueueItem);

                    context.UUTs.Remove(uut);
                }

                // True only if at least one row was written; an empty list saves nothing and
                // returns false.
                return context.SaveChanges() > 0;
            }
        }




        public static bool Delete(ObservableCollection<UUT> uutList)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Unlike the string overload, an ID that is not found is skipped and the remaining
                // items are still deleted.
                foreach (UUT uut in uutList)
                {
                    // Each UUT is reloaded by its UUTID so that the entity removed is the one this
                    // context tracks.
                    UUT localUUT = context.UUTs.FirstOrDefault(t => t.UUTID.Equals(uut.UUTID));

                    if (localUUT == null)
                    {
                        continue;
                    }

                    UUTScheduleDetail scheduleDetail = context.UUTScheduleDetails.FirstOrDefault(t => t.UUTID.Equals(uut.UUTID));

                    if (scheduleDetail != null)
                        context.UUTScheduleDetails.Remove(scheduleDetail);

                    MyCalibratorTask calibratorTask = context.MyCalibratorTasks.FirstOrDefault(t => t.UUTID.Equals(uut.UUTID));

                    if (calibratorTask != null)
                        context.MyCalibratorTasks.Remove(calibratorTask);

                    MyUUTTestQueueItem testQueueItem = context.MyUUTTestQueues.FirstOrDefault(t => t.UUTID.Equals(uut.UUTID));

                    if (testQueueItem != null)
                        context.MyUUTTestQueues.Remove(testQueueItem);

                    context.UUTs.Remove(localUUT);
                }

                return context.SaveChanges() > 0;
            }
        }

        public static bool Delete(UUTUniqueNumberType uniqueNoType, List<string> uutIDList, out List<UUT> deletedItems)
        {
            deletedItems = new List<UUT>();

            using (var context = Cal2Context.CreateInstance())
            {
                foreach (string uutID in uutIDList)
                {
                    // Matches by the chosen number column with no IsDelete filter, so rows already
                    // flagged as deleted are removed too. Only UUT rows are removed; schedule
                    // details, tasks and queue items are left as they are.
                    var q = context.UUTs as IQueryable<UUT>;

                    if (uniqueNoType == UUTUniqueNumberType.FactoryNo)
                    {
                        q = q.Where(t => t.FactoryNo.Equals(uutID));
                    }
                    else if (uniqueNoType == UUTUniqueNumberType.SampleNo)
                    {
                        q = q.Where(t => t.SampleNo.Equals(uutID));
                    }
                    else if (uniqueNoType == UUTUniqueNumberType.ConsignationNo)
                    {
                        q = q.Where(t => t.ConsignationNo.Equals(uutID));
                    }
                    else if (uniqueNoType == UUTUniqueNumberType.ReserveNoOne)
                    {
                        q = q.Where(t => t.ReserveNoOne.Equals(uutID));
                    }
                    else if (uniqueNoType == UUTUniqueNumberType.ReserveNoTwo)
                    {
                        q = q.Where(t => t.ReserveNoTwo.Equals(uutID));
                    }
                    else if (uniqueNoType == UUTUniqueNumberType.UUTID)
                    {
                        q = q.Where(t => t.UUTID.Equals(uutID));
                    }
                    else
                    {
                        // An uniqueNoType with no branch here matches nothing, so the ID is
                        // skipped.
                        continue;
                    }

                    if (q == null)
                    {
                        continue;
                    }

                    List<UUT> uutList = q.ToList();
                    // deletedItems gets every match, so one value shared by two UUTs adds both.
                    // The same UUT matched by two values appears twice.
                    deletedItems.AddRange(uutList);

                    if (uutList != null && uutList.Count > 0)
                    {
                        // The query runs a second time here; its rows are already tracked, so
                        // these are the same entities just added to deletedItems.
                        context.UUTs.RemoveRange(q.ToArray());
                    }                   
                }

                context.SaveChanges();
                // Returns true whatever SaveChanges wrote, even when nothing matched.
                return true;
            }
        }

        public static ObservableCollection<UUTBaseInfo> GetUUTInfoList(ObservableCollection<UUTScheduleDetailDataView> scheduleDetailDataViewList)
        {
            using (var context = Cal2Context.CreateInstance())
            {

                ObservableCollection<UUTBaseInfo> list = new ObservableCollection<UUTBaseInfo>();

                // The two lists are index-aligned: position i holds the UUTID and ScheduleID of
                // the same view.
                List<string> uutIDList = new List<string>();
                List<string> scheduleIDList = new List<string>();

                foreach (var dataView in scheduleDetailDataViewList)
                {
                    uutIDList.Add(dataView.UUTID);
                    scheduleIDList.Add(dataView.ScheduleID);
                }

                // A single query loads every listed UUT, with no IsDelete filter, into the fresh
                // context's Local collection.
                context.UUTs.Where(uutObj => uutIDList.Contains(uutObj.UUTID)).Load();

                // The result follows the order of Local, not the order of the input views.
                foreach (UUT uut in context.UUTs.Local)
                {
                    if (!string.IsNullOrEmpty(uut.TMPLevelID))
                    {
                        // Parse is tried first; only when it gives null is the level read from the
                        // database and its resources set.
                        uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.Parse(uut.TMPLevelID);

                        if (uut.TemperatureCalibrationLevel == null)
                        {
                            uut.TemperatureCalibrationLevel = context.TemperatureUUTCalibrationLevels.FirstOrDefault(t => t.LevelID == uut.TMPLevelID);
                            TemperatureUUTCalibrationLevelDAO.SetResources(uut.TemperatureCalibrationLevel);
                        }
                    }

                    var uutBaseInfo = UUTBaseInfo.CreateInstance(uut);

                    // FindIndex gives the first occurrence, so a UUT listed under two schedules
                    // yields one entry carrying the first ScheduleID. For IDs [A, B, A] with
                    // schedules [s1, s2, s3], A gets s1.
                    int index = uutIDList.FindIndex(id => id.Equals(uut.UUTID));

                    if (index >= 0)
                    {
                        uutBaseInfo.ScheduleID = scheduleIDList[index];
                        list.Add(uutBaseInfo);
                    }
                }

                return list;
            }
        }

        public static ObservableCollection<UUTBaseInfo> GetUUTInfoList(ObservableCollection<MyUUTTestQueueView> testQueues)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                ObservableCollection<UUTBaseInfo> list = new ObservableCollection<UUTBaseInfo>();

                List<string> uutIDList = new List<string>();
                List<string> scheduleIDList = new List<string>();

                // Unlike the schedule-detail overload, each view gets its own query, so the result
                // keeps the input order. A UUT listed twice produces two entries.
                foreach (var dataView in testQueues)
                {
                    uutIDList.Add(dataView.UUTID);
                    scheduleIDList.Add(string.IsNullOrEmpty(dataView.ScheduleID) ? "" : dataView.ScheduleID);

                    // Deleted rows are excluded here, and Customer and UUTCategory are loaded
                    // together with the UUT.
                    UUT uut = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).FirstOrDefault(t => t.IsDelete != true && t.UUTID == dataView.UUTID);

                    if (uut != null)
                    {
                        if (!string.IsNullOrEmpty(uut.TMPLevelID))
                        {
                            uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.Parse(uut.TMPLevelID);

                            if (uut.TemperatureCalibrationLevel == null)
                            {
                                uut.TemperatureCalibrationLevel = context.TemperatureUUTCalibrationLevels.FirstOrDefault(t => t.LevelID == uut.TMPLevelID);
                                TemperatureUUTCalibrationLevelDAO.SetResources(uut.TemperatureCalibrationLevel);
                            }
                        }

                        var uutBaseInfo = UUTBaseInfo.CreateInstance(uut);

                        if (uutBaseInfo != null)
                        {
                            // ScheduleID is copied straight from the view, so a null or empty
                            // value stays as it is on the result.
                            uutBaseInfo.ScheduleID = dataView.ScheduleID;
                            list.Add(uutBaseInfo);
                        }
                    }

                }

                return list;
            }
        }


        public static ObservableCollection<UUT> GetUUTListByScheduleDetail(ObservableCollection<UUTScheduleDetailDataView> scheduleDetailDataViewList)
        {
            using (var context = Cal2Context.CreateInstance())
            {

                ObservableCollection<UUTBaseInfo> list = new ObservableCollection<UUTBaseInfo>();

                List<string> uutIDList = new List<string>();
                List<string> scheduleIDList = new List<string>();

                foreach (var dataView in scheduleDetailDataViewList)
                {
                    uutIDList.Add(dataView.UUTID);
                    scheduleIDList.Add(dataView.ScheduleID);
                }

                // The context is new, so Local holds just the UUTs loaded by this query.
                context.UUTs.Where(uutObj => uutIDList.Contains(uutObj.UUTID)).Load();

                // Returns the UUT entities themselves, not UUTBaseInfo objects.
                return context.UUTs.Local;
            }
        }

        public static ObservableCollection<UUT> GetDataByUUTType(UUTType uutType)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Customer and UUTCategory are loaded alongside so they can be read after the
                // context is disposed.
                var q = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true);

                // A null uutType leaves every non-deleted UUT in the query; otherwise both the
                // class ID and the type ID must match.
                if (uutType != null)
                    q = q.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);

                q = q.OrderByDescending(t => t.UpdateDate);

                q.Load();

                // Local is returned rather than the query, so the caller gets the entities loaded
                // by the Load above.
                return context.UUTs.Local;
            }
        }

        public static ObservableCollection<UUT> GetData(ScannerDataSubType NoItem, string NoValue, UUTType uutType)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                var q = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true);

                if (uutType != null)
                    q = q.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);

                // A null NoItem returns null, not an empty collection, so callers must check for
                // it.
                if (NoItem == null)
                {
                    return null;
                }

                // An empty NoValue adds no number filter, and the query keeps every UUT allowed by
                // the type filter.
                if (!string.IsNullOrEmpty(NoValue))
                {
                    // Each recognised SubTypeID selects one number column for a substring match
                    // through Contains. Any other SubTypeID, DUTNo aside, adds no number filter.
                    if (NoItem.SubTypeID == 400)
                        q = q.Where(t => t.ConsignationNo.Contains(NoValue));
                    else if (NoItem.SubTypeID == 200)
                        q = q.Where(t => t.FactoryNo.Contains(NoValue));
                    else if (NoItem.SubTypeID == 300)
                        q = q.Where(t => t.SampleNo.Contains(NoValue));
                    else if (NoItem.SubTypeID == 500)
                        q = q.Where(t => t.ReserveNoOne.Contains(NoValue));
                    else if (NoItem.SubTypeID == 600)
                        q = q.Where(t => t.ReserveNoTwo.Contains(NoValue));
                    else if (NoItem == ScannerDataSubType.DUTNo)
                        q = q.Where(t => t.DUTNo != null && t.DUTNo.Contains(NoValue));
                }

                // Sorted by type ID, with the newest records first inside each type.
                q = q.OrderBy(t => t.UUTTypeID)
                      .ThenByDescending(t => t.CreateDate);
                               
                q.Load();

                return context.UUTs.Local;
            }
        }

        public static bool Copy(UUT sourceUUT, int number)
        {
            // The order of these IDs is positional: the serials returned for them are read as
            // indexes 0 to 5 and assigned to FactoryNo, SampleNo, ConsignationNo, ReserveNoOne,
            // ReserveNoTwo and DUTNo, in that order.
            var UUTSerialIDList = new ObservableCollection<int>() {
                    100,
                    200,
                    300,
                    700,
                    800,
                    1300
            };
            
            // The login user read from the app becomes the Operator of every copy.
            IApp app = Application.Current as IApp;

            using (var context = Cal2Context.CreateInstance())
            {
                if (ACalProductInfo.IsSalesDemoVersion)
                {
                    int num = context.UUTs.Count(t => t.IsDelete != true);

                    // The check refuses whenever num + number would go over the limit. With a
                    // limit of 10 and 7 existing UUTs, copying 3 gives 7+3-1=9, which is allowed
                    // and reaches 10; copying 4 gives 10 and is refused.
                    if ((num + number - 1) >= ACalProductInfo.UUT_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoUUTLimitNmubers();
                        return false;
                    }
                }

                for (int i = 0; i < number; i++)
                {
                    // The source is read again on each pass by its original UUTID.
                    UUT uut = context.UUTs.FirstOrDefault(t => t.UUTID.Equals(sourceUUT.UUTID));
                    // Marking the loaded entity Added before its key changes makes SaveChanges
                    // insert it as a new row with the new UUTID, rather than update the source.
                    context.Entry(uut).State = EntityState.Added;

                    uut.UUTID = Cal2Guid.NewGuid();
                    uut.CreateDate = uut.UpdateDate = DateTime.Now;
                    uut.Operator = app.LoginUser;

                    DutSerialNumberQueryArgs args = new DutSerialNumberQueryArgs()
                    {
                        SerialFieldIDs = UUTSerialIDList,
                        Handlers = new SerialNumberHandlers() { TextFunctionDataSource = uut },
                        Dut = uut,
                        IsUpdate = true
                    };

                    var serials = SerialNumberDAO.GetSerialNumber(args);

                    // Fewer serials than requested IDs skips only the number assignment. The
                    // entity was already marked Added above, so it is still saved with the numbers
                    // copied from the source.
                    if (serials == null || serials.Count < UUTSerialIDList.Count)
                    {
                        continue;
                    }

                    // A null entry keeps the number copied from the source for that column.
                    if (serials[0] != null)
                    {
                        uut.FactoryNo = serials[0].CurrentSerialNumberString;
                    }

                    if (serials[1] != null)
                    {
                        uut.SampleNo = serials[1].CurrentSerialNumberString;
                    }

                    if (serials[2] != null)
                    {
                        uut.ConsignationNo = serials[2].CurrentSerialNumberString;
                    }

                    if (serials[3] != null)
                    {
                        uut.ReserveNoOne = serials[3].CurrentSerialNumberString;
                    }

                    if (serials[4] != null)
                    {
                        uut.ReserveNoTwo = serials[4].CurrentSerialNumberString;
                    }

                    if (serials[5] != null)
                    {
                        uut.DUTNo = serials[5].CurrentSerialNumberString;
                    }

                    context.UUTs.Add(uut);
                }

                // A single SaveChanges inserts every copy; the result is true if at least one row
                // was written.
                var n = context.SaveChanges();
                return n > 0;

            }
        }
    }
}
