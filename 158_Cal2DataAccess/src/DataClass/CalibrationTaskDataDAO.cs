/*
 * Stores and loads three kinds of calibration task: temperature-field, thermohygrometer and
 * temperature. Each task is a row whose TaskData column holds the binary-serialized task object,
 * next to summary columns such as name, status, UUT type, UUT count and a set-point text. Each
 * Save method checks the demo/trial task limit, calls the matching Build method to fill a new or
 * existing row from the task, and commits with one SaveChanges. The Get methods deserialize the
 * blob, then reattach data kept outside it: the cached UUT configuration, test solutions and
 * subscriptions, reference devices and the non-simulated calibration records keyed by UUT ID. The
 * Refresh methods chain a Get, a status recalculation from the record views and a Save. Every
 * method opens and disposes its own Cal2Context, except the Build methods, which use the caller's
 * context and leave committing to it.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Objects;
using System.Data.Entity;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Core;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.MetrologyBase;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Stateless static data-access class; nothing is cached between calls, so each call sees the
    /// current database contents.
    /// </summary>
    public class CalibrationTaskDataDAO
    {
        /// <summary>
        /// Returns null when no row has this ID or when the stored blob does not deserialize as a
        /// TempFieldCalTask.
        /// </summary>
        public static TempFieldCalTask GetTempFieldCalTaskByID(string taskID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                CalibrationTaskData td = ctx.CalTaskDatas.FirstOrDefault(t => t.TaskID == taskID);
                if (td == null)
                    return null;

                // The blob is the only source of the task's own fields, so anything not serialized
                // by the Build method is lost here.
                var task = SerializerFactory.BinaryDeserialize(typeof(TempFieldCalTask), td.TaskData) as TempFieldCalTask;
                if (task != null)
                {
                    UUTConfiguration config;
                    // The configuration comes from the UUTProfileDAO cache, not from the database;
                    // on a cache miss CalConfiguration keeps whatever the blob held.
                    if (UUTProfileDAO.TryGetUUTConfigurationFromCache(task.CalConfigurationID, out config))
                    {
                        task.CalConfiguration = config;
                    }
                    // DUTRecords is always replaced, so records are never taken from the blob;
                    // they are always rebuilt from the CalibrationDatas table.
                    task.DUTRecords = new Dictionary<string, CalibrationRecord>();
                    // Records whose DataSource is Simulation are excluded, so simulated runs never
                    // appear in the loaded task.
                    var records = ctx.CalibrationDatas.Where(t => t.CalTaskID == task.TaskID && t.DataSource != (int)CalRecordDataSource.Simulation).ToArray();
                    foreach (var rec in records)
                    {
                        var record = CalibrationDataDAO.CreateCalibrationRecord(rec);
                        if (record != null)
                        {
                            // A record is kept only when the task has DUTInfo, and only the first
                            // record per UUTID is kept; for two rows with the same UUTID, the one
                            // the database returns first wins.
                            if (task.DUTInfo != null && !task.DUTRecords.ContainsKey(record.UUTInfo.UUTID))
                            {
                                task.DUTRecords.Add(record.UUTInfo.UUTID, record);
                            }
                        }
                    }
                    ctx.SaveChanges();


                    var profile = task.CalProfile;
                    if (profile != null && profile.Points != null && profile.Points.Count > 0)
                    {

                        foreach (var pts in profile.Points)
                        {
                            // Every profile point is cast to TempFieldCalibrationPointInfo, so a
                            // point of any other type throws InvalidCastException here.
                            var tPoint = (TempFieldCalibrationPointInfo)pts;
                            if (String.IsNullOrEmpty(tPoint.TestSolutionID))
                                continue;

                            // The subscription view is filtered by both solution ID and the
                            // current TestConfigurationGlobal.ClientID, so another client's
                            // subscription of the same solution is never attached.
                            tPoint.SubscribedTestSolution = ctx.SubscribedTestSolutionDataViews.FirstOrDefault(t => t.SolutionID == tPoint.TestSolutionID && t.ClientID == TestConfigurationGlobal.ClientID);
                        }

                        #region 搜索数据库获取测试方案

                        // Task-level solution: both the client's subscribed view and the full
                        // NewTestSolution are looked up; if either is absent, that property is set
                        // to null.
                        if (!string.IsNullOrWhiteSpace(task.CalProfile.TestSolutionID))
                        {
                            task.CalProfile.SubscribedTestSolution = ctx.SubscribedTestSolutionDataViews.FirstOrDefault(t => t.SolutionID == task.CalProfile.TestSolutionID && t.ClientID == TestConfigurationGlobal.ClientID);
                            task.CalProfile.TestSolution = ctx.NewTestSolutions.FirstOrDefault(t => t.ID == task.CalProfile.TestSolutionID);
                        }
                        #endregion
                    }
                }
                return task;
            }
        }

        /// <summary>
        /// Returns false when the demo/trial limit blocks the save or when SaveChanges writes
        /// nothing.
        /// </summary>
        public static bool SaveTempFieldTask(TempFieldCalTask task)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                #region 检查 Sales Demo 方式运行限制数量

                // The count covers all task rows of every kind, not only temperature-field tasks.
                // For example, with a limit of 10 and 10 rows already stored, the save is refused
                // even if this call would only update an existing task.
                if (ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
                {
                    int count = ctx.CalTaskDatas.Count();
                    if (count >= ACalProductInfo.CALTASK_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoCalTaskLimitNmubers();
                        return false;
                    }
                }
                #endregion

                // Building happens only after the limit check, so a refused save leaves the task
                // object unchanged (no new ID or dates assigned).
                BuildTempFieldCalTaskData(ctx, task);
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Fills a CalibrationTaskData from the task and registers new rows with ctx, but does not
        /// commit; the caller must call SaveChanges. Precondition: for an existing TaskID, a
        /// matching row must already be in the database, otherwise td is null and the property
        /// assignments below throw.
        /// </summary>
        public static CalibrationTaskData BuildTempFieldCalTaskData(Cal2Context ctx, TempFieldCalTask task)
        {
            CalibrationTaskData td = null;
            // A copied task is always given a fresh GUID, so saving a copy inserts a new row
            // instead of overwriting the source task.
            if (String.IsNullOrEmpty(task.TaskID) || task.IsCopy)
            {
                td = new CalibrationTaskData();
                // The new ID, creator and dates are written back into the task object too, so the
                // caller's instance and the blob serialized below carry the same values as the
                // row.
                td.TaskID = task.TaskID = Cal2Guid.NewGuid();
                td.CreateDate = task.UpdateDate = DateTime.Now;
                td.CreateUser = task.Creator = GlobalParam.Instance.LoginUserName;
                ctx.CalTaskDatas.Add(td);
            }
            else
            {
                td = ctx.CalTaskDatas.FirstOrDefault(t => t.TaskID == task.TaskID);
            }
            td.TaskName = task.TaskName;
            // task.UUTType must be non-null here.
            td.UUTClassID = task.UUTType.ClassID;
            td.UUTTypeID = task.UUTType.UUTTypeID;
            td.UUTConfigurationID = task.CalConfigurationID;
            td.CalDate = task.CalDate;
            td.Verifier = task.Verifier;
            td.UpdateDate = task.UpdateDate = DateTime.Now;
            td.TaskStatus = task.Status.ID;
            // A temperature-field task always records one UUT, unlike the other task kinds, which
            // use UUTList.Count.
            td.UUTCount = 1;
            var tProfile = task.CalProfile;
            if (tProfile != null)
            {
                if (tProfile.Points != null)
                {
                    foreach (var item in tProfile.Points)
                    {
                        var it = (TempFieldCalibrationPointInfo)item;

                    }
                }
                var list = new List<string>();
                foreach (var p in tProfile.Points)
                {
                    var cp = (TempFieldCalibrationPointInfo)p;
                    // Points that show humidity are wrapped in parentheses; a point whose ToString
                    // is "x" becomes "(x)" in the summary.
                    if (cp.IsShowHumidity)
                        list.Add(String.Format("({0})", cp.ToString()));
                    else
                        list.Add(cp.ToString());
                }

                if (list.Count > 0)
                {
                    // The join separator is the current culture's number-group separator. Under
                    // en-US, points "a" and "b" give "a,b". With no points, the summary is "/".
                    td.SetPointInfo = String.Join(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, list);
                }
                else
                {
                    td.SetPointInfo = "/";
                }
            }

            #region 初始化 CalTaskData.TaskData

            // Serialization runs last, so the blob includes the TaskID, dates, creator and status
            // assigned above.
            using (var ms = SerializerFactory.BinarySerialize(task))
            {
                // TaskData is replaced only when serialization produced data; otherwise an
                // existing row keeps its previous blob.
                if (ms != null && ms.Length > 0)
                    td.TaskData = ms.GetBuffer();
            }
            #endregion
            return td;
        }

        /// <summary>
        /// 重新设置任务状态
        /// </summary>
        /// <param name="taskID"></param>
        public static void RefreshTempfieldTaskStatus(string taskID)
        {
            // This load also rebuilds DUTRecords as a side effect; only the status is changed
            // before saving back.
            var task = GetTempFieldCalTaskByID(taskID);
            if (task == null)
                return;

            #region 任务状态变更

            // The status is derived from the record views, not from task.DUTRecords.
            ObservableCollection<CalibrationDataView> collection = CalibrationDataViewDAO.GetViewDataByTaskID(taskID);

            // Returning on an empty collection matters: All() on an empty set is true, which would
            // otherwise mark a task with no records as Finished.
            if (collection == null || collection.Count == 0)
                return;

            // Finished only when every record is Pass or UnPass; any other status on even one
            // record keeps the task Calibrating.
            var status = collection.All(t =>
                t.TestResultStatus == CalibrationRecordTestItemStatus.Pass ||
                t.TestResultStatus == CalibrationRecordTestItemStatus.UnPass) ?
                TemperatureCalTaskStatus.Finished :
                TemperatureCalTaskStatus.Calibrating;

            // The task is saved only when the status actually changes. The save goes through the
            // demo/trial limit check, so in those editions the update is refused once the table is
            // at the limit.
            if (task.Status != status)
            {
                task.Status = status;
                SaveTempFieldTask(task);
            }
            #endregion

        }

        #region  湿度计任务处理相关

        /// <summary>
        /// Returns null when the row is missing or the blob is not a ThermohygrometerCalTask;
        /// task.CalProfile must be non-null for a deserialized task.
        /// </summary>
        public static ThermohygrometerCalTask GetThermohygrometerCalTaskByID(string taskID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                CalibrationTaskData td = ctx.CalTaskDatas.FirstOrDefault(t => t.TaskID == taskID);
                if (td == null)
                    return null;

                var task = SerializerFactory.BinaryDeserialize(typeof(ThermohygrometerCalTask), td.TaskData) as ThermohygrometerCalTask;
                if (task != null)
                {
                    UUTConfiguration config;
                    if (UUTProfileDAO.TryGetUUTConfigurationFromCache(task.CalConfigurationID, out config))
                    {
                        task.CalConfiguration = config;
                    }
                    task.DUTRecords = new Dictionary<string, CalibrationRecord>();

                    ctx.SaveChanges();


                    #region 搜索数据库获取测试方案

                    // Only the client-filtered subscribed view is attached at the task level;
                    // unlike the temperature-field loader, no NewTestSolution is loaded.
                    if (!string.IsNullOrWhiteSpace(task.CalProfile.TestSolutionID))
                    {
                        task.CalProfile.SubscribedTestSolution = ctx.SubscribedTestSolutionDataViews.FirstOrDefault(t => t.SolutionID == task.CalProfile.TestSolutionID && t.ClientID == TestConfigurationGlobal.ClientID);
                    }
                    #endregion
                }
                #region 加载 DUTRecords

                if (task == null)
                    return null;
                task.DUTRecords = new Dictionary<string, CalibrationRecord>();
                var records = new ObservableCollection<CalibrationRecord>();
                // Records are loaded in two steps: the view gives the IDs of non-simulated records
                // for this task, then each full CalibrationData row is fetched with a separate
                // query per ID.
                var dataIDs = ctx.CalibrationDataViews.Where(t => t.CalTaskID == taskID && t.DataSource != (int)CalRecordDataSource.Simulation).Select(t => t.DataID).ToArray();
                if (dataIDs != null)
                {
                    foreach (var dataID in dataIDs)
                    {
                        var data = ctx.CalibrationDatas.FirstOrDefault(t => t.DataID == dataID);
                        if (data != null)
                        {
                            var record = CalibrationDataDAO.CreateCalibrationRecord(data);
                            if (record != null)
                            {

                                // A record is kept only if its UUTID belongs to the task's
                                // UUTList, and only the first one per UUTID; the query has no
                                // ordering, so which duplicate wins depends on database return
                                // order.
                                if (task.UUTList.Count(t => t.UUTID == record.UUTInfo.UUTID) > 0 && !task.DUTRecords.ContainsKey(record.UUTInfo.UUTID))
                                {
                                    task.DUTRecords.Add(record.UUTInfo.UUTID, record);
                                }
                            }
                        }
                    }
                }

                #endregion
                return task;
            }
        }

        /// <summary>
        /// Same flow as SaveTempFieldTask: demo/trial limit check, build, then a single commit.
        /// </summary>
        public static bool SaveThermohygrometerTask(ThermohygrometerCalTask task)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                #region 检查 Sales Demo 方式运行限制数量

                if (ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
                {
                    int count = ctx.CalTaskDatas.Count();
                    if (count >= ACalProductInfo.CALTASK_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoCalTaskLimitNmubers();
                        return false;
                    }
                }
                #endregion
                // A missing subscribed solution is filled before building, so the serialized blob
                // carries it. This lookup matches the solution ID only, not the client ID.
                if (task.CalProfile.SubscribedTestSolution == null)
                    task.CalProfile.SubscribedTestSolution = ctx.SubscribedTestSolutionDataViews.FirstOrDefault(t => t.SolutionID == task.CalProfile.TestSolutionID);

                BuildThermohygrometerCalTaskData(ctx, task);
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Same contract as BuildTempFieldCalTaskData. Here UUTCount comes from UUTList, and the
        /// summary is built from the profile's TestItems.
        /// </summary>
        public static CalibrationTaskData BuildThermohygrometerCalTaskData(Cal2Context ctx, ThermohygrometerCalTask task)
        {
            CalibrationTaskData td = null;
            if (String.IsNullOrEmpty(task.TaskID) || task.IsCopy)
            {
                td = new CalibrationTaskData();
                td.TaskID = task.TaskID = Cal2Guid.NewGuid();
                td.CreateDate = task.UpdateDate = DateTime.Now;
                td.CreateUser = task.Creator = GlobalParam.Instance.LoginUserName;
                ctx.CalTaskDatas.Add(td);
            }
            else
            {
                td = ctx.CalTaskDatas.FirstOrDefault(t => t.TaskID == task.TaskID);
            }
            td.TaskName = task.TaskName;
            td.UUTClassID = task.UUTType.ClassID;
            td.UUTTypeID = task.UUTType.UUTTypeID;
            td.UUTConfigurationID = task.CalConfigurationID;
            td.CalDate = task.CalDate;
            td.Verifier = task.Verifier;
            td.UpdateDate = task.UpdateDate = DateTime.Now;
            td.TaskStatus = task.Status.ID;
            // UUTList must be non-null; the stored count is the number of UUTs in the task.
            td.UUTCount = task.UUTList.Count;
            var tProfile = task.CalProfile;
            if (tProfile != null)
            {
                #region 设定点被改变从 TestItems,Point中读取。(2017/8/11)

                var list = new List<string>();
                foreach (var testItem in tProfile.TestItems)
                {

                    foreach (var pt in testItem.Points)
                    {
                        // The point's numeric set points are refreshed from their bound
                        // calibration points before the blob is serialized, so the stored task
                        // reflects the current bindings.
                        pt.SetPoint = pt.BindingCalPointTemperature.Value;
                        pt.HumiditySetPoint = pt.BindingCalPointHumidity.Value;

                        // Set points are refreshed for every test item, but only Indicator items
                        // contribute text to the SetPointInfo summary.
                        if (testItem.Type == ThermohygrometerCalItemType.Indicator)
                        {
                            // Single-humidity points list only the humidity. Other points list the
                            // temperature alone when the humidity binding is empty, otherwise a
                            // pair such as "(T ,H)".
                            if (pt.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)// 单湿度点
                            {
                                list.Add(pt.BindingCalPointHumidity.ToString());
                            }
                            else
                            {
                                if (pt.BindingCalPointHumidity.IsEmpty())
                                {
                                    list.Add(pt.BindingCalPointTemperature.ToString());
                                }
                                else
                                {
                                    list.Add(String.Format("({0} ,{1})", pt.BindingCalPointTemperature.ToString(), pt.BindingCalPointHumidity.ToString()));
                                }
                            }
                        }
                    }
                }
                if (list.Count > 0)
                {
                    // Unlike the other two Build methods, this one joins with a literal comma,
                    // whatever the current culture.
                    td.SetPointInfo = String.Join(",", list.ToArray());
                }
                else
                {
                    td.SetPointInfo = "/";
                }
                #endregion
            }

            #region 初始化 CalTaskData.TaskData

            using (var ms = SerializerFactory.BinarySerialize(task))
            {
                if (ms != null && ms.Length > 0)
                    td.TaskData = ms.GetBuffer();
            }
            #endregion
            return td;
        }

        /// <summary>
        /// Loads tasks for a list of IDs without any reattachment: no configuration, solutions or
        /// records, only what the blob itself holds.
        /// </summary>
        public static ObservableCollection<ThermohygrometerCalTask> GetThermohygrometerCalTasks(List<string> taskIds)
        {
            var list = new ObservableCollection<ThermohygrometerCalTask>();
            List<CalibrationTaskData> td = null;
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // Contains on the ID list becomes a single set-membership query. IDs with no row
                // are silently absent, and the result follows database order, not the order of
                // taskIds.
                td = ctx.CalTaskDatas.Where(t => taskIds.Contains(t.TaskID)).ToList();
            }
            if (td == null)
                return null;
            // Deserialization happens after the context is disposed, since only the raw blobs are
            // needed; blobs that do not yield a ThermohygrometerCalTask are dropped.
            foreach (var calbrationTask in td)
            {
                var task = SerializerFactory.BinaryDeserialize(typeof(ThermohygrometerCalTask), calbrationTask.TaskData) as ThermohygrometerCalTask;
                if (task != null)
                {
                    list.Add(task);
                }
            }


            return list;
        }
        #endregion

        /// <summary>
        /// When loadTestSolutionConfig is true, this loader may insert subscription rows and commit
        /// them, so reading a task can write to the database. loadDUTRecords only controls whether
        /// records are rebuilt.
        /// </summary>
        public static TemperatureCalTask GetTaskByID(string taskID, bool loadTestSolutionConfig, bool loadDUTRecords = true)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                CalibrationTaskData td = ctx.CalTaskDatas.FirstOrDefault(t => t.TaskID == taskID);
                if (td == null)
                    return null;

                var task = SerializerFactory.BinaryDeserialize(typeof(TemperatureCalTask), td.TaskData) as TemperatureCalTask;
                if (task != null)
                {
                    // All is used as a visit-every-item loop; the lambda always returns true, so
                    // every UUT is visited and lab-device UUTs get SetLabDeviceDUTInfo called.
                    task.UUTList.All(t =>
                    {
                        if (t is TemperatureLabDeviceDUTInfo)
                            (t as TemperatureLabDeviceDUTInfo).SetLabDeviceDUTInfo();
                        return true;
                    });

                    UUTConfiguration config;
                    if (UUTProfileDAO.TryGetUUTConfigurationFromCache(task.CalConfigurationID, out config))
                    {
                        task.CalConfiguration = config;
                    }

                    // Calibration item settings are loaded only when a configuration was obtained,
                    // either from the cache or from the blob.
                    if (task.CalConfiguration != null)
                        GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { task.CalConfiguration }, null);

                    var profile = task.CalProfile;

                    #region 搜索数据库获取测试方案

                    // Disabled test items are skipped throughout, so their points keep only the
                    // data stored in the blob.
                    if (profile != null && profile.TestItems != null && profile.TestItems.Count > 0)
                    {
                        foreach (var testItem in profile.TestItems)
                        {
                            if (!testItem.IsEnable)
                                continue;

                            foreach (var tPoint in testItem.Points)
                            {
                                // References are resolved only when the profile has a
                                // ReferenceSensors list. Each ID is matched against that list
                                // first and falls back to a LabDeviceDAO lookup, which may also
                                // return null.
                                if (profile.ReferenceSensors != null)
                                {
                                    if (!String.IsNullOrEmpty(tPoint.ReferenceID))
                                    {
                                        var item = profile.ReferenceSensors.FirstOrDefault(t => t.DeviceID == tPoint.ReferenceID)
                                            ?? LabDeviceDAO.GetLabDeviceByDeviceID(tPoint.ReferenceID);
                                        tPoint.Reference = item;
                                    }

                                    if (!String.IsNullOrEmpty(tPoint.ReferenceID2))
                                    {
                                        var item = profile.ReferenceSensors.FirstOrDefault(t => t.DeviceID == tPoint.ReferenceID2)
                                            ?? LabDeviceDAO.GetLabDeviceByDeviceID(tPoint.ReferenceID2);
                                        tPoint.Reference2 = item;
                                    }

                                    if (!String.IsNullOrEmpty(tPoint.EReferenceID))
                                    {
                                        var item = profile.ReferenceSensors.FirstOrDefault(t => t.DeviceID == tPoint.EReferenceID)
                                            ?? LabDeviceDAO.GetLabDeviceByDeviceID(tPoint.EReferenceID);
                                        tPoint.EReference = item;
                                    }
                                }

                                #region 建立量值溯源链接

                                // The point's standards list is rebuilt from its ID list in ID
                                // order. IDs not present in the profile's list are skipped, so a
                                // point referring to removed standards ends up with fewer entries.
                                if (profile.MeasurementStandardList != null && profile.MeasurementStandardList.Count > 0)
                                {
                                    List<MeasurementStandardInfo> tSelectedMeasurementStandardList = new List<MeasurementStandardInfo>();
                                    foreach (string msiID in tPoint.MeasurementStandardIDList)
                                    {
                                        MeasurementStandardInfo tmp = profile.MeasurementStandardList.FirstOrDefault(t => t.ID == msiID);
                                        if (tmp != null)
                                        {
                                            tSelectedMeasurementStandardList.Add(tmp);
                                        }
                                    }
                                    tPoint.MeasurementStandardList = tSelectedMeasurementStandardList;
                                }
                                #endregion

                                if (!String.IsNullOrEmpty(tPoint.TestSolutionID))
                                {
                                    tPoint.SelectedTestSolution = ctx.NewTestSolutions.FirstOrDefault(t => t.ID == tPoint.TestSolutionID);
                                    // When the solution no longer exists, only the rest of this
                                    // point's processing is skipped; SelectedTestSolution stays
                                    // null, which the later subscription pass also skips.
                                    if (tPoint.SelectedTestSolution == null)
                                        continue;

                                    #region 设置方案资源

                                    NewTestSolutionDAO.SetResources(new ObservableCollection<NewTestSolution>() { tPoint.SelectedTestSolution });
                                    #endregion

                                    #region 检查此计量点是否订阅这个方案的订阅方案，没有订阅则创建默认订阅方案

                                    // A subscription for the current client is created only when
                                    // missing. Its device configuration XML is copied from any
                                    // other client's subscription of the same solution, or left as
                                    // an empty string when none exists.
                                    if (loadTestSolutionConfig)
                                    {
                                        TestSolutionSubScription subScription = ctx.TestSolutionSubScriptions.FirstOrDefault(t => t.ClientID == TestConfigurationGlobal.ClientID
                                                                                                                               && t.SolutionID == tPoint.TestSolutionID);
                                        if (subScription == null)
                                        {
                                            TestSolutionSubScription existedSubScription = ctx.TestSolutionSubScriptions.FirstOrDefault(t => t.SolutionID == tPoint.TestSolutionID);
                                            subScription = new TestSolutionSubScription()
                                            {
                                                ID = Cal2Guid.NewGuid(),
                                                ClientID = TestConfigurationGlobal.ClientID,
                                                SolutionID = tPoint.SelectedTestSolution.ID,
                                                SolutionDeviceConfigXML = existedSubScription != null ? existedSubScription.SolutionDeviceConfigXML : "",
                                                CreateDate = DateTime.Now,
                                                UpdateDate = DateTime.Now,
                                                Operator = GlobalParam.Instance.LoginUserName,
                                                IsDefault = false,
                                                UUTClassID = tPoint.SelectedTestSolution.SolutionType
                                            };
                                            // The new subscription is only added to the context
                                            // here; it is committed by the SaveChanges further
                                            // down.
                                            ctx.TestSolutionSubScriptions.Add(subScription);
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }

                        #region 搜索数据库获取测试方案

                        // The task-level solution is used only outside advanced config mode; in
                        // advanced mode only per-point solutions apply.
                        if (!profile.IsAdvancedConfigMode && !String.IsNullOrWhiteSpace(profile.TestSolutionID))
                        {
                            profile.TestSolution = ctx.NewTestSolutions.FirstOrDefault(t => t.ID == profile.TestSolutionID);

                            #region 设置方案资源

                            NewTestSolutionDAO.SetResources(new ObservableCollection<NewTestSolution>() { profile.TestSolution });
                            #endregion

                            #region 检查此任务是否订阅这个方案的订阅方案，没有订阅则创建默认订阅方案

                            if (loadTestSolutionConfig)
                            {
                                TestSolutionSubScription subScription = ctx.TestSolutionSubScriptions.FirstOrDefault(t => t.ClientID == TestConfigurationGlobal.ClientID
                                                                                                                       && t.SolutionID == profile.TestSolutionID);
                                if (subScription == null)
                                {
                                    TestSolutionSubScription existedSubScription = ctx.TestSolutionSubScriptions.FirstOrDefault(t => t.SolutionID == profile.TestSolutionID);
                                    subScription = new TestSolutionSubScription()
                                    {
                                        ID = Cal2Guid.NewGuid(),
                                        ClientID = TestConfigurationGlobal.ClientID,
                                        SolutionID = profile.TestSolutionID,
                                        SolutionDeviceConfigXML = existedSubScription != null ? existedSubScription.SolutionDeviceConfigXML : "",
                                        CreateDate = DateTime.Now,
                                        UpdateDate = DateTime.Now,
                                        Operator = GlobalParam.Instance.LoginUserName,
                                        IsDefault = false,
                                        UUTClassID = task.UUTType.ClassID
                                    };
                                    ctx.TestSolutionSubScriptions.Add(subScription);
                                }
                            }
                            #endregion
                        }

                        #endregion
                    }
                    #endregion


                    // The commit must come before the view queries below, so that subscriptions
                    // created above are visible in SubscribedTestSolutionDataViews.
                    if (loadTestSolutionConfig)
                    {
                        ctx.SaveChanges();

                        if (profile != null && profile.TestItems != null && profile.TestItems.Count > 0)
                        {
                            foreach (var testItem in profile.TestItems)
                            {
                                if (!testItem.IsEnable)
                                    continue;

                                foreach (var tPoint in testItem.Points)
                                {
                                    if (tPoint.SelectedTestSolution == null)
                                        continue;

                                    // Per-point subscribed views are matched on the selected
                                    // solution's ID and the current client.
                                    tPoint.SubscribedTestSolution = ctx.SubscribedTestSolutionDataViews.FirstOrDefault(t => t.SolutionID == tPoint.SelectedTestSolution.ID && t.ClientID == TestConfigurationGlobal.ClientID);
                                }
                            }

                            if (!profile.IsAdvancedConfigMode && !string.IsNullOrWhiteSpace(profile.TestSolutionID))
                            {
                                profile.SubscribedTestSolution = ctx.SubscribedTestSolutionDataViews.FirstOrDefault(t => t.SolutionID == profile.TestSolutionID && t.ClientID == TestConfigurationGlobal.ClientID);
                            }
                        }
                    }

                    #region 加载 DUTRecords

                    // Same two-step record load and UUT filter as the thermohygrometer loader; the
                    // first record per UUTID wins.
                    if (loadDUTRecords)
                    {
                        task.DUTRecords = new Dictionary<string, CalibrationRecord>();
                        var records = new ObservableCollection<CalibrationRecord>();
                        var dataIDs = ctx.CalibrationDataViews.Where(t => t.CalTaskID == taskID && t.DataSource != (int)CalRecordDataSource.Simulation).Select(t => t.DataID).ToArray();
                        if (dataIDs != null)
                        {
                            foreach (var dataID in dataIDs)
                            {
                                var data = ctx.CalibrationDatas.FirstOrDefault(t => t.DataID == dataID);
                                if (data != null)
                                {
                                    var record = CalibrationDataDAO.CreateCalibrationRecord(data);
                                    if (record != null)
                                    {
                                        if (task.UUTList.Count(t => t.UUTID == record.UUTInfo.UUTID) > 0 && !task.DUTRecords.ContainsKey(record.UUTInfo.UUTID))
                                        {
                                            task.DUTRecords.Add(record.UUTInfo.UUTID, record);
                                        }
                                    }
                                }
                            }
                        }

                    }
                    #endregion
                }
                return task;
            }
        }

        /// <summary>
        /// Same flow as the other Save methods; also used by RefreshTaskStatus.
        /// </summary>
        public static bool Save(TemperatureCalTask task)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                #region 检查 Sales Demo 方式运行限制数量

                if (ACalProductInfo.IsSalesDemoVersion || ACalProductInfo.IsTrialVersion)
                {
                    int count = ctx.CalTaskDatas.Count();
                    if (count >= ACalProductInfo.CALTASK_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoCalTaskLimitNmubers();
                        return false;
                    }
                }
                #endregion

                BuildTemperatureCalTaskData(ctx, task);
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Same row-filling contract as the other Build methods. It also updates subscription rows
        /// through the same context, so the caller's SaveChanges commits those changes together
        /// with the task row.
        /// </summary>
        public static CalibrationTaskData BuildTemperatureCalTaskData(Cal2Context ctx, TemperatureCalTask task)
        {
            CalibrationTaskData td = null;
            if (String.IsNullOrEmpty(task.TaskID) || task.IsCopy)
            {
                td = new CalibrationTaskData();
                td.TaskID = task.TaskID = Cal2Guid.NewGuid();
                td.CreateDate = task.UpdateDate = DateTime.Now;
                td.CreateUser = task.Creator = GlobalParam.Instance.LoginUserName;
                ctx.CalTaskDatas.Add(td);
            }
            else
            {
                td = ctx.CalTaskDatas.FirstOrDefault(t => t.TaskID == task.TaskID);
            }
            td.TaskName = task.TaskName;
            td.UUTClassID = task.UUTType.ClassID;
            td.UUTTypeID = task.UUTType.UUTTypeID;
            td.UUTConfigurationID = task.CalConfigurationID;
            td.CalDate = task.CalDate;
            td.Verifier = task.Verifier;
            td.UpdateDate = task.UpdateDate = DateTime.Now;
            td.TaskStatus = task.Status.ID;
            td.UUTCount = task.UUTList.Count;
            var tProfile = task.CalProfile;
            if (tProfile != null)
            {
                #region 更新参考组件

                // The reference and measurement-standard updates run before serialization, so
                // whatever they change in the profile is captured in the blob.
                tProfile.UpdateReferenceToTaskProfile();
                #endregion

                #region 更新量值溯源链接

                tProfile.UpdateMeasurementStandardToTaskProfile();
                #endregion

                #region 保存所有的测试项目转化为订阅方案集合

                if (tProfile.TestItems != null)
                {
                    foreach (var testItem in tProfile.TestItems)
                    {
                        if (!testItem.IsEnable)
                            continue;

                        foreach (var cpInfo in testItem.Points)
                        {
                            // The numeric set point is refreshed from the bound calibration point
                            // for enabled items only.
                            cpInfo.SetPoint = cpInfo.BindingCalPointTemperature.Value;
                            if (cpInfo.SelectedTestSolution != null)
                            {
                                // Looks up this client's subscribed view for the point's chosen
                                // solution; points with no chosen solution or no subscription keep
                                // their blackbody settings unchanged.
                                var ts = ctx.SubscribedTestSolutionDataViews.Where(t => t.SolutionID == cpInfo.SelectedTestSolution.ID && t.ClientID.Equals(TestConfigurationGlobal.ClientID)).FirstOrDefault();
                                if (ts != null)
                                {
                                    // The reference configuration must be loaded before
                                    // DefaultReferenceTemperatureSensorID is read.
                                    ts.LoadReferenceConfig();
                                    // A default reference sensor is only filled in, never
                                    // overwritten: if the subscription already has one, the
                                    // point's reference is ignored. Otherwise the subscription row
                                    // gets rebuilt reference XML and a new UpdateDate.
                                    if (cpInfo.Reference != null && string.IsNullOrEmpty(ts.DefaultReferenceTemperatureSensorID))
                                    {
                                        ts.DefaultReferenceTemperatureSensorID = cpInfo.Reference.DeviceID;
                                        var test = ctx.TestSolutionSubScriptions.FirstOrDefault(t => t.ID == ts.SubScriptionID);
                                        if (test != null)
                                        {
                                            test.ReferenceConfigXML = ts.BuildReferenceConfigXML();
                                            test.UpdateDate = DateTime.Now;
                                        }
                                    }

                                    if (ts.TemperatureSolutionOtherProfile != null)
                                    {
                                        // Blackbody is enabled only when the solution both
                                        // supports it and has it switched on. Emissivity comes
                                        // from the solution when enabled, and is reset to 1.0
                                        // otherwise.
                                        cpInfo.EnableBlackbody = ts.TemperatureSolutionOtherProfile.IsSupportBalcbody && ts.TemperatureSolutionOtherProfile.EnableBlackbody;
                                        if (cpInfo.EnableBlackbody)
                                            cpInfo.BlackbodyEmissivity = ts.TemperatureSolutionOtherProfile.BlackbodyEmissivity;
                                        else
                                            cpInfo.BlackbodyEmissivity = 1.0;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                #region 组合所有的集合点信息

                var list = new List<string>();
                string unit = "";
                foreach (var testItem in tProfile.TestItems)
                {
                    if (!testItem.IsEnable)
                        continue;

                    foreach (var tSetPoint in testItem.Points)
                    {
                        // The unit shown is the first non-empty unit among enabled points; later
                        // points with other units do not change it.
                        if (String.IsNullOrEmpty(unit))
                            unit = tSetPoint.Unit;
                        list.Add(tSetPoint.BindingSetPoint);
                    }
                }

                if (list.Count > 0)
                {
                    // With set points "100" and "200", unit "℃" and a culture whose group
                    // separator is ",", the summary is "100,200  (℃)". With no enabled points it
                    // is "/".
                    td.SetPointInfo = String.Join(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, list) + "  (" + unit + ")";
                }
                else
                {
                    td.SetPointInfo = "/";
                }
                #endregion
            }

            #region 初始化 CalTaskData.TaskData

            // Serialized after all profile updates above, so the blob matches the row and the
            // refreshed set points.
            using (var ms = SerializerFactory.BinarySerialize(task))
            {
                if (ms != null && ms.Length > 0)
                    td.TaskData = ms.GetBuffer();
            }
            #endregion
            return td;
        }

        /// <summary>
        /// 重新设置任务状态
        /// </summary>
        /// <param name="taskID"></param>
        public static void RefreshTaskStatus(string taskID)
        {
            // Loading with loadTestSolutionConfig true can create and commit missing subscriptions
            // before the status is evaluated.
            var task = GetTaskByID(taskID, true);
            if (task == null)
                return;

            #region 任务状态变更

            ObservableCollection<CalibrationDataView> collection = CalibrationDataViewDAO.GetViewDataByTaskID(taskID);

            if (collection == null || collection.Count == 0)
                return;

            // Same rule as the temperature-field refresh: Finished only if every record is Pass or
            // UnPass, and an empty record set has already returned above.
            var status = collection.All(t =>
                t.TestResultStatus == CalibrationRecordTestItemStatus.Pass ||
                t.TestResultStatus == CalibrationRecordTestItemStatus.UnPass) ?
                TemperatureCalTaskStatus.Finished :
                TemperatureCalTaskStatus.Calibrating;

            // The save happens only on a status change and is subject to the demo/trial limit
            // check in Save.
            if (task.Status != status)
            {
                task.Status = status;
                Save(task);
            }
            #endregion

        }

        /// <summary>
        /// Load materializes every task row, newest first, into the context; the context's Local
        /// collection of tracked rows is returned.
        /// </summary>
        public static ObservableCollection<CalibrationTaskData> GetData()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                ctx.CalTaskDatas.OrderByDescending(t => t.CreateDate).Load();
                return ctx.CalTaskDatas.Local;
            }
        }

        /// <summary>
        /// Filters on both the UUT class and the UUT type, so tasks of the same type ID under
        /// another class are not returned.
        /// </summary>
        public static ObservableCollection<CalibrationTaskData> GetData(UUTType uutType)
        {

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                var td = ctx.CalTaskDatas.Where(t => t.UUTClassID == uutType.ClassID &&
                                                     t.UUTTypeID == uutType.UUTTypeID);
                td = td.OrderByDescending(t => t.CreateDate);
                td.Load();
                return ctx.CalTaskDatas.Local;
            }
        }

        /// <summary>
        /// Returns false when no row has this ID; otherwise it removes only the task row and
        /// reports whether the commit wrote anything.
        /// </summary>
        public static bool Delete(string taskID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                var task = ctx.CalTaskDatas.FirstOrDefault(t => t.TaskID.Equals(taskID));
                if (task == null)
                    return false;
                ctx.CalTaskDatas.Remove(task);
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// IDs with no matching row are ignored, and all removals are committed in one SaveChanges.
        /// An empty list, or one where nothing matched, returns false.
        /// </summary>
        public static bool Delete(ObservableCollection<CalibrationTaskDataView> taskList)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                foreach (var taskDataView in taskList)
                {
                    var task = ctx.CalTaskDatas.FirstOrDefault(t => t.TaskID.Equals(taskDataView.TaskID));
                    if (task != null)
                        ctx.CalTaskDatas.Remove(task);
                }
                return ctx.SaveChanges() > 0;
            }
        }
    }
}
