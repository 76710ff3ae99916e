/*
 * Reads and writes lab device records through Cal2Context, with each method creating its own
 * context and disposing it before returning, so calls share no state and every returned entity
 * outlives the context that loaded it. Reads return either the context's Local collection or a
 * materialized list. Several reads pair each lab device with a clone of its matching system
 * device, whose resources are set through DeviceDAO.SetResources. Writes match incoming devices by
 * DeviceID, DeviceNo or LabDeviceNo, chosen by an integer code or an enum, then insert or update
 * and commit once with SaveChanges. Deletion mostly sets IsDelete, but one overload removes rows
 * physically; a count query and a paged query share one filter set for list screens.
 */
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel;
using System.Data;
using Cal2.Device.Base;
using Cal2.Core;
using UserPlugsBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// Has no fields and only static methods.
    /// </summary>
    public class LabDeviceDAO
    {
        #region Query

        /// <summary>
        /// 获取所有通用设备。不加载外键对象，如有需要请显式使用查询。
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<LabDevice> GetAllConfigurableDevices()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Load pulls every row into the context, soft-deleted ones included. Local is the
                // collection of tracked entities and is handed back after the context is disposed.
                context.LabDevices.Load();
                return context.LabDevices.Local;
            }
        }

        /// <summary>
        /// 获取所有启用的实验室设备。不加载外键对象，如有需要请显式使用查询。
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<LabDevice> GetAllEnabledLabDevice()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Only rows whose IsDelete is false are loaded, in CreateDate order. Local then
                // holds just these rows because nothing else was tracked in this context.
                context.LabDevices.Where(t => t.IsDelete == false).OrderBy(t => t.CreateDate).Load();
                return context.LabDevices.Local;
            }
        }

        /// <summary>
        /// 获取所有启用的配置设备。
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<ConfigurableDevice> GetEnabledConfigurableDevices()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // All system devices are loaded and their resources set first, so the per-device
                // lookup below searches Local in memory instead of querying once per lab device.
                context.SystemDevices.Load();
                DeviceDAO.SetResources(context.SystemDevices.Local);

                // Soft-deleted lab devices are skipped. A lab device whose SystemDeviceID matches
                // no system device is left out of the result.
                context.LabDevices.Where(t => t.IsDelete == false).Load();
                ObservableCollection<ConfigurableDevice> devices = new ObservableCollection<ConfigurableDevice>();
                foreach (LabDevice labDevice in context.LabDevices.Local)
                {
                    // Runs in memory against Local and yields null when the SystemDeviceID is
                    // unknown.
                    ConfigurableDevice device = context.SystemDevices.Local.FirstOrDefault(
                        (dev) =>
                        {
                            return dev.ID.Equals(labDevice.SystemDeviceID);
                        });

                    DeviceDAO.SetResources(new List<ConfigurableDevice>() { device });

                    if (device != null)
                    {
                        // Cloning gives each lab device its own ConfigurableDevice, so two lab
                        // devices that share one system device don't set LabDeviceInfo on the same
                        // object.
                        ConfigurableDevice deviceClone = device.Clone() as ConfigurableDevice;

                        deviceClone.LabDeviceInfo = labDevice;
                        devices.Add(deviceClone);
                    }

                }
                return devices;
            }
        }

        #endregion

        #region save

        /// <summary>
        /// <para>保存实验室设备。</para>
        /// </summary>
        /// <param name="device">待保存的实体</param>
        public static bool Save(LabDevice device)
        {
            // A null or empty DeviceID marks the entity as new. The overload below then assigns a
            // fresh GUID before adding it.
            bool isNew = string.IsNullOrEmpty(device.DeviceID);
            return Save(device, isNew);
        }

        public static bool SaveOrUpdate(LabDevice device)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Three cases are handled. With no ID yet, the device gets a new GUID and is
                // inserted. With an ID already in the table, it is updated with UpdateDate
                // stamped. With an ID not yet stored, it is inserted under the caller's ID with
                // CreateDate and UpdateDate both set to now.
                if (string.IsNullOrEmpty(device.DeviceID))
                {
                    device.DeviceID = Cal2Guid.NewGuid();
                    context.LabDevices.Add(device);
                }
                else
                {
                    // Existence is checked in the database without an IsDelete filter, so a
                    // soft-deleted row with the same ID is updated rather than inserted again.
                    bool isUpdate = context.LabDevices.Where(t => t.DeviceID.Equals(device.DeviceID)).Count() > 0;
                    if (isUpdate)
                    {
                        device.UpdateDate = DateTime.Now;
                        context.Update(device.DeviceID, device);
                    }
                    else
                    {
                        device.CreateDate = device.UpdateDate = DateTime.Now;
                        context.LabDevices.Add(device);
                    }
                }
                // True only when SaveChanges reports one or more written rows.
                int refAffect = context.SaveChanges();
                return refAffect > 0;
            }
        }

        /// <summary>
        /// <para>保存实验室设备。</para>
        /// </summary>
        /// <param name="device">待保存的实体</param>
        /// <param name="isNew">待保存的实体是否新增</param>
        public static bool Save(LabDevice device, bool isNew)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // isNew is taken as given. A new entity that already carries a DeviceID is
                // inserted under that ID. An existing one is updated by its DeviceID without first
                // checking the table.
                if (isNew)
                {
                    if (string.IsNullOrEmpty(device.DeviceID))
                        device.DeviceID = Cal2Guid.NewGuid();
                    context.LabDevices.Add(device);
                }
                else
                {
                    context.Update(device.DeviceID, device);
                }
                int refAffect = context.SaveChanges();
                return refAffect > 0;
            }
        }

        /// <summary>
        /// 保存实验室设备。
        /// </summary>
        /// <param name="deviceList">待保存的实体</param>
        public static bool Save(IEnumerable<LabDevice> deviceList, int idType)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // idType selects the matching key: 0 is DeviceID, 1 is DeviceNo and 2 is
                // LabDeviceNo, and only rows that are not soft-deleted count. Any other value
                // leaves num at 0, so every device in the list is inserted.
                foreach (LabDevice device in deviceList)
                {
                    int num = 0;

                    if (idType == 0)
                    {
                        num = context.LabDevices.Count(t => t.IsDelete == false && t.DeviceID == device.DeviceID);
                    }
                    else if (idType == 1)
                    {
                        num = context.LabDevices.Count(t => t.IsDelete == false && t.DeviceNo == device.DeviceNo);
                    }
                    else if (idType == 2)
                    {
                        num = context.LabDevices.Count(t => t.IsDelete == false && t.LabDeviceNo == device.LabDeviceNo);
                    }

                    // With no match, the device is inserted under a new GUID, which replaces any
                    // DeviceID it carried, even with idType 0. The Count queries go to the
                    // database and don't see devices added earlier in this loop. So two list
                    // entries with the same DeviceNo that is not yet stored are both inserted.
                    if (num == 0)
                    {
                        device.DeviceID = Cal2Guid.NewGuid();
                        context.LabDevices.Add(device);
                    }
                    else
                    {
                        device.UpdateDate = DateTime.Now;
                        // When the match was found by DeviceNo or LabDeviceNo, the update targets
                        // the DeviceID of the matched row.
                        if (idType == 1)
                            device.DeviceID = context.LabDevices.Where(t => t.IsDelete == false && t.DeviceNo == device.DeviceNo).Select(t => t.DeviceID).FirstOrDefault();
                        else if (idType == 2)
                            device.DeviceID = context.LabDevices.Where(t => t.IsDelete == false && t.LabDeviceNo == device.LabDeviceNo).Select(t => t.DeviceID).FirstOrDefault();
                        // For example, take idType 2 and a LabDeviceNo that matches a stored row
                        // with ID X. The incoming device takes ID X and Update writes it over that
                        // row. With idType 0 the ID already matches.
                        context.Update(device.DeviceID, device);
                    }
                }
                // All inserts and updates in the batch reach the database in one SaveChanges. The
                // result is true when one or more rows were written.
                int refAffect = context.SaveChanges();
                return refAffect > 0;
            }
        }

        #endregion

        #region delete

        /// <summary>
        /// <para>删除实验室设备。</para>
        /// </summary>
        /// <param name="deviceID">待删除实体的ID</param>
        public static bool Delete(string deviceID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // The match ignores IsDelete, so an already soft-deleted row is found again. Only
                // the first tracked match is flagged, and the row stays in the table.
                context.LabDevices.Where(t => t.DeviceID.Equals(deviceID)).Load();
                var LabDeviceList = context.LabDevices.Local;
                if (LabDeviceList != null && LabDeviceList.Count > 0)
                {
                    LabDeviceList[0].IsDelete = true;
                    return context.SaveChanges() > 0;
                }
                // Reached when no row carries this ID.
                return false;
            }
        }

        /// <summary>
        ///  按序列号类型 序列号 删除设备
        /// </summary>
        /// <param name="uniqueNoType"></param>
        /// <param name="idList"></param>
        /// <param name="deletedItems"></param>
        /// <returns></returns>
        public static bool Delete(int uniqueNoType, List<string> idList, out List<LabDevice> deletedItems)
        {
            // Assigned before any query, so callers get an empty list when nothing matches.
            deletedItems = new List<LabDevice>();
            using (var context = Cal2Context.CreateInstance())
            {
                // The cast to IQueryable lets the Where calls below replace the variable while
                // filtering still runs in the database. The codes match
                // Save(IEnumerable<LabDevice>, int): 0 is DeviceID, 1 is DeviceNo and 2 is
                // LabDeviceNo.
                var labDevices = context.LabDevices as IQueryable<LabDevice>;
                if (uniqueNoType == 0) // 系统编号
                {
                    labDevices = labDevices.Where(t => idList.Contains(t.DeviceID));
                }
                else if (uniqueNoType == 1)// 设备编号
                {
                    labDevices = labDevices.Where(t => idList.Contains(t.DeviceNo));
                }
                else if (uniqueNoType == 2)// 出厂编号
                {
                    labDevices = labDevices.Where(t => idList.Contains(t.LabDeviceNo));
                }

                // No IsDelete filter is applied, so matching soft-deleted rows are removed as
                // well.
                var deviceList = labDevices.ToList();
                if (deviceList != null && deviceList.Count > 0)
                {

                    // 物理删除通用设备
                    deletedItems.AddRange(deviceList);
                    // RemoveRange deletes the rows physically, unlike the other Delete overloads.
                    // deletedItems keeps the entities, so callers still hold their data after
                    // removal.
                    context.LabDevices.RemoveRange(deviceList);
                }

                // Returns true whenever SaveChanges doesn't throw, including when nothing matched.
                context.SaveChanges();
                return true;
            }
        }


        /// <summary>
        ///  删除设备及其关联的检定记录（标记为删除）
        /// </summary>
        /// <param name="labDeviceList"></param>
        /// <returns></returns>
        public static bool Delete(ObservableCollection<LabDeviceView> labDeviceList)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // 删除与设备关联的检定记录
                foreach (var labDevice in labDeviceList)
                {
                    // Local accumulates records across iterations. The inner loop therefore also
                    // revisits records already flagged for earlier devices in the list, and they
                    // simply stay flagged.
                    context.LabDeviceCalibrationRecord.Where(t => t.LabDeviceID.Equals(labDevice.DeviceID)).Load();

                    var labDeviceCalibrationRecordList = context.LabDeviceCalibrationRecord.Local;
                    foreach (LabDeviceCalibrationRecord labDeviceCalibrationRecord in labDeviceCalibrationRecordList)
                    {
                        if (labDeviceCalibrationRecord == null)
                        {
                            continue;
                        }
                        //变更为非激活，标记为删除
                        labDeviceCalibrationRecord.IsDelete = true;
                        context.Update(labDeviceCalibrationRecord.CalibrationID, labDeviceCalibrationRecord);
                    }

                    // Queries the database without an IsDelete filter. A view whose DeviceID has
                    // no LabDevice row is skipped after its calibration records are flagged.
                    LabDevice device = context.LabDevices.FirstOrDefault(t => t.DeviceID.Equals(labDevice.DeviceID));
                    if (device == null)
                    {
                        continue;
                    }

                    //变更为非激活，标记为删除
                    device.IsDelete = true;
                    context.Update(device.DeviceID, device);

                }
                // One SaveChanges covers every record and device in the list. The result is false
                // when nothing was written.
                return context.SaveChanges() > 0;
            }
        }


        #endregion

        #region ensure exist

        /// <summary>
        /// 根据系统编号获取通用设备。
        /// </summary>
        /// <param name="deviceID">系统编号</param>
        /// <returns>满足条件的实体，不存在时返回null</returns>
        public static LabDevice GetLabDeviceByDeviceID(string deviceID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Soft-deleted rows are included here, unlike in the DeviceNo lookups below.
                context.LabDevices.Where(t => t.DeviceID.Equals(deviceID)).Load();
                var labDeviceList = context.LabDevices.Local;
                if (labDeviceList != null && labDeviceList.Count > 0)
                {
                    return labDeviceList[0];
                }
            }
            return null;
        }

        public static ObservableCollection<LabDevice> GetLabDeviceByDeviceIDS(List<string> deviceIDS)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Contains becomes one database query over the whole list. IDs with no row are
                // ignored and soft-deleted rows are included. When nothing matches, an empty
                // collection comes back, not null.
                context.LabDevices.Where(t => deviceIDS.Contains(t.DeviceID)).Load();
                return context.LabDevices.Local;
            }
        }

        /// <summary>
        /// 根据设备编号获取通用设备。
        /// </summary>
        /// <param name="deviceNo">设备编号</param>
        /// <returns>满足条件的实体，不存在时返回null</returns>
        public static LabDevice GetLabDeviceByDeviceNo(string deviceNo)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Only live rows match. When several share the DeviceNo, the first one tracked is
                // returned, since no ordering is applied.
                context.LabDevices.Where(t => t.DeviceNo.Equals(deviceNo) && t.IsDelete == false).Load();
                var labDeviceList = context.LabDevices.Local;
                if (labDeviceList != null && labDeviceList.Count > 0)
                {
                    return labDeviceList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// FindResult根据设备编号查询唯一的LabDevice
        /// </summary>
        /// <param name="systemDeviceID"></param>
        /// <param name="deviceNo"></param>
        /// <returns></returns>
        public static LabDevice GetLabDeviceByDeviceNo(string systemDeviceID, string deviceNo)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Several live rows may share DeviceNo and SystemDeviceID. Ordering by CreateDate
                // descending returns the newest one, or null when none exists.
                return context.LabDevices.Where(t => t.DeviceNo.Equals(deviceNo) && t.SystemDeviceID.Equals(systemDeviceID) && t.IsDelete == false).OrderByDescending(t => t.CreateDate).FirstOrDefault();
            }
        }

        /// <summary>
        /// FindResult根据设备编号查设备对象
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="deviceNo"></param>
        /// <returns></returns>
        public static LabDevice GetLabDeviceByDeviceNo(DeviceType deviceType, string deviceNo)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // The device type is matched on the view, and the view's DeviceID then loads the
                // LabDevice entity. The result is null when no live view row matches or when the
                // LabDevice row itself is soft-deleted.
                var ldv = context.LabDeviceViews.FirstOrDefault(t => t.DeviceTypeID == deviceType.ID && t.DeviceNo == deviceNo && t.IsDelete == false);
                if (ldv == null)
                    return null;
                context.LabDevices.Where(t => t.DeviceID.Equals(ldv.DeviceID) && t.IsDelete == false).Load();
                var labDeviceList = context.LabDevices.Local;
                if (labDeviceList != null && labDeviceList.Count > 0)
                {
                    return labDeviceList[0];
                }
            }
            return null;
        }



        /// <summary>
        /// 根据视图集合获取对应的实验室设备
        /// </summary>
        /// <param name="views"></param>
        /// <returns></returns>
        public static ObservableCollection<LabDevice> GetLabDeviceByLabDeviceViewCollection(IEnumerable<LabDeviceView> views)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // The IDs are gathered in memory first so Contains can be translated into a single
                // database query. Soft-deleted rows are included.
                var labDeviceIDs = (from v in views
                                    select v.DeviceID).ToList();

                var labDeviceEntities = from l in context.LabDevices
                                        where labDeviceIDs.Contains(l.DeviceID)
                                        select l;

                // The query is enumerated here, inside the using block, while the context is still
                // open.
                return new ObservableCollection<LabDevice>(labDeviceEntities);
            }
        }

        /// <summary>
        /// 根据实验室设备ID列表获取对应的配置设备
        /// </summary>
        /// <param name="labDeviceIDList"></param>
        /// <returns></returns>
        public static ObservableCollection<ConfigurableDevice> GetConfigurableDevices(List<string> labDeviceIDList)
        {
            ObservableCollection<ConfigurableDevice> labDevices = new ObservableCollection<ConfigurableDevice>();

            using (var context = Cal2Context.CreateInstance())
            {
                // Runs two database queries per ID. Result order follows labDeviceIDList, and a
                // duplicate ID yields a second clone. An ID with no lab device, or whose
                // SystemDeviceID has no system device, is skipped. Soft-deleted lab devices are
                // not filtered out.
                foreach (var labDeviceID in labDeviceIDList)
                {
                    //查找能匹配DeviceID的设备
                    var device = context.LabDevices.FirstOrDefault(t => t.DeviceID.Equals(labDeviceID));
                    if (device != null)
                    {
                        var systemDevice = context.SystemDevices.FirstOrDefault(t => t.ID.Equals(device.SystemDeviceID));
                        // The clone, not the tracked system device, receives LabDeviceInfo, so
                        // each result is a separate object.
                        var deviceClone = systemDevice == null ? null : (ConfigurableDevice)systemDevice.Clone();
                        DeviceDAO.SetResources(new List<ConfigurableDevice> { deviceClone }); 
                        if (deviceClone != null)
                        {
                            deviceClone.LabDeviceInfo = device;
                            labDevices.Add(deviceClone);
                        }
                    }
                }
                return labDevices;
            }
        }

        /// <summary>
        /// 根据实验室设备集合获取对应的配置设备
        /// </summary>
        /// <param name="labDeviceList"></param>
        /// <returns></returns>
        public static ObservableCollection<ConfigurableDevice> GetConfigurableDevices(ObservableCollection<LabDevice> labDeviceList)
        {
            ObservableCollection<ConfigurableDevice> labDevices = new ObservableCollection<ConfigurableDevice>();

            using (var context = Cal2Context.CreateInstance())
            {
                // Works like the ID-list overload, but the given LabDevice objects become
                // LabDeviceInfo, so the results point at the caller's instances.
                foreach (var labDevice in labDeviceList)
                {
                    var systemDevice = context.SystemDevices.FirstOrDefault(t => t.ID.Equals(labDevice.SystemDeviceID));
                    var device = systemDevice == null ? null : (ConfigurableDevice)systemDevice.Clone();
                    DeviceDAO.SetResources(new List<ConfigurableDevice> { device });
                    if (device != null)
                    {
                        device.LabDeviceInfo = labDevice;
                        labDevices.Add(device);
                    }
                }
                return labDevices;
            }
        }

        /// <summary>
        /// LabDevice根据条码数据 取得EF对象
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ObservableCollection<LabDevice> GetLabDeviceByBarCodeData(BarCodeData data)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Only lab-device scans run a query, and any other ScannerDataType returns an
                // empty Local. Subtype to column: GUID maps to DeviceID, LabDeviceNo maps to the
                // DeviceNo column, and FactoryNo maps to the LabDeviceNo column.
                if (data.ScannerDataType == ScannerDataType.LaBDevice)
                {
                    if (data.ScannerLabDeviceSubType == LabDeviceQRType.GUID)
                    {
                        context.LabDevices.Where(t => (t.DeviceID == data.Data && t.IsDelete != true)).Load();
                    }
                    else if (data.ScannerLabDeviceSubType == LabDeviceQRType.LabDeviceNo)
                    {
                        context.LabDevices.Where(t => (t.DeviceNo == data.Data && t.IsDelete != true)).Load();
                    }
                    else if (data.ScannerLabDeviceSubType == LabDeviceQRType.FactoryNo)
                    {
                        context.LabDevices.Where(t => (t.LabDeviceNo == data.Data && t.IsDelete != true)).Load();
                    }
                }
                return context.LabDevices.Local;
            }
        }
        #endregion

        #region getReferenceDataByCondition
        /// <summary>
        /// 获取所有启用实验室设备的厂家名称（去重）
        /// </summary>
        /// <param name="RefDevManufacturerNameList"></param>
        /// <returns></returns>
        public static bool GetLabDevManufacturerNameList(out ObservableCollection<string> RefDevManufacturerNameList)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                RefDevManufacturerNameList = new ObservableCollection<string>();
                // Duplicates are removed in memory with Contains, which keeps the order of first
                // appearance by CreateDate. For example, manufacturers A, B, A give [A, B]. A null
                // Manufacturer is added once, like any other value.
                var result = context.LabDevices.Where(t => t.IsDelete == false).OrderBy(t => t.CreateDate);
                foreach (var labDevice in result)
                {
                    if (!RefDevManufacturerNameList.Contains(labDevice.Manufacturer))
                        RefDevManufacturerNameList.Add(labDevice.Manufacturer);
                }
            }
            // Always returns true, and the names come back through the out parameter.
            return true;
        }

        /// <summary>
        /// 获取所有设备经理（去重）
        /// </summary>
        /// <returns></returns>
        public static List<string> GetOwners()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Distinct and OrderBy run in the database over Reserve2. The owner filter in the
                // paging queries below matches the same column.
                var result = context.LabDevices.Where(t => t.IsDelete == false)
                                               .Select(t => t.Reserve2)
                                               .Distinct()
                                               .OrderBy(t => t);

                // result is a query object and never null here, so the caller always gets a list,
                // possibly empty.
                return result != null ? result.ToList() : null;
            }
        }

        /// <summary>
        /// Counts live rows of LabDeviceViews under the filters GetDataByCondition applies to
        /// LabDevices, so a list screen can size its pager. Text filters are substring matches and
        /// are skipped when null or empty. The factory-number filter checks the view's FactoryNo
        /// column, while GetDataByCondition checks LabDevice.LabDeviceNo.
        /// </summary>
        public static int GetDataCount(int nType, string systemDeviceID, string factoryNoValue, string nameValue, string deviceNoValue,
                                       string manufacturerValue, string modelValue, string certNoValue, string OperatorValue,
                                       DateTime DateLow, DateTime DateHigh, bool IsOverdue, bool IsNullDueDate, int CycleCal, string owner)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                var tempResult = context.LabDeviceViews.Where(t => t.IsDelete != true);
                if (!string.IsNullOrEmpty(systemDeviceID))
                {
                    tempResult = tempResult.Where(t => t.SystemDeviceID == systemDeviceID);
                }
                if (!string.IsNullOrEmpty(deviceNoValue))
                {
                    tempResult = tempResult.Where(t => t.DeviceNo.Contains(deviceNoValue));
                }
                if (!string.IsNullOrEmpty(nameValue))
                {
                    tempResult = tempResult.Where(t => t.DeviceName.Contains(nameValue));
                }
                if (!string.IsNullOrEmpty(factoryNoValue))
                {
                    tempResult = tempResult.Where(t => t.FactoryNo.Contains(factoryNoValue));
                }
                if (!string.IsNullOrEmpty(manufacturerValue))
                {
                    tempResult = tempResult.Where(t => t.Manufacturer.Contains(manufacturerValue));
                }
                if (!string.IsNullOrEmpty(modelValue))
                {
                    tempResult = tempResult.Where(t => t.Model.Contains(modelValue));
                }
                if (!string.IsNullOrEmpty(certNoValue))
                {
                    tempResult = tempResult.Where(t => t.CertNo.Contains(certNoValue));
                }
                if (!string.IsNullOrEmpty(OperatorValue))
                {
                    tempResult = tempResult.Where(t => t.Operator.Contains(OperatorValue));
                }

                if (!string.IsNullOrEmpty(owner))
                {
                    tempResult = tempResult.Where(t => t.Reserve2.Contains(owner));
                }

                // CycleCal 1 keeps rows where IsCycleCal is true, 2 keeps rows where it is not
                // true, and any other value applies no filter.
                if (CycleCal == 1)
                    tempResult = tempResult.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2)
                    tempResult = tempResult.Where(t => t.IsCycleCal != true);

                // nType picks the date field: 1 is CreateDate, 2 is UpdateDate, 3 is CalDate and 4
                // is DueDate. Ranges are half-open. For example, DateLow of 1 March and DateHigh
                // of 1 April include 31 March 23:59 but not 1 April 00:00. The OrderBy calls don't
                // change a count.
                if (nType == 1)
                {
                    tempResult = tempResult.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh);
                    tempResult = tempResult.OrderByDescending(t => t.CreateDate);
                }

                else if (nType == 2)
                {
                    tempResult = tempResult.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh);
                    tempResult = tempResult.OrderByDescending(t => t.UpdateDate);
                }
                else if (nType == 3)
                {
                    tempResult = tempResult.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh);
                    tempResult = tempResult.OrderByDescending(t => t.CalDate);
                }
                else if (nType == 4)
                {
                    // Today at midnight; a DueDate before it counts as overdue. Because && binds
                    // tighter than ||, each flag widens the range. IsOverdue adds rows whose
                    // DueDate has passed, and IsNullDueDate adds rows with no DueDate, whatever
                    // DateLow and DateHigh are.
                    DateTime dateNow = DateTime.Now.Date;

                    if (!IsOverdue && !IsNullDueDate)
                        tempResult = tempResult.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    else if (IsOverdue && !IsNullDueDate)
                        tempResult = tempResult.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow);
                    else if (!IsOverdue && IsNullDueDate)
                        tempResult = tempResult.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate == null);
                    else if (IsOverdue && IsNullDueDate)
                        tempResult = tempResult.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow || t.DueDate == null);
                }
                else
                {
                    // Any other nType applies no date filter.
                    tempResult = tempResult.OrderByDescending(t => t.CreateDate);
                }
                return tempResult.Count();
            }
        }

        /// <summary>
        /// Returns one page of live LabDevice rows, filtered as in GetDataCount except that the
        /// factory number is matched on LabDeviceNo. nType 4 applies no ordering of its own, and
        /// any other nType outside 1 to 4 orders by UpdateDate descending before paging.
        /// </summary>
        public static IEnumerable<LabDevice> GetDataByCondition(PagingConfig pagingConfig, int nType, string systemDeviceID, string factoryNoValue, string nameValue, string deviceNoValue,
                                       string manufacturerValue, string modelValue, string certNoValue, string OperatorValue,
                                       DateTime DateLow, DateTime DateHigh, bool IsOverdue, bool IsNullDueDate, int CycleCal, string owner)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                var tempResult = context.LabDevices.Where(t => t.IsDelete != true);
                if (!string.IsNullOrEmpty(systemDeviceID))
                {
                    tempResult = tempResult.Where(t => t.SystemDeviceID == systemDeviceID);
                }
                if (!string.IsNullOrEmpty(deviceNoValue))
                {
                    tempResult = tempResult.Where(t => t.DeviceNo.Contains(deviceNoValue));
                }
                if (!string.IsNullOrEmpty(nameValue))
                {
                    tempResult = tempResult.Where(t => t.DeviceName.Contains(nameValue));
                }
                if (!string.IsNullOrEmpty(factoryNoValue))
                {
                    tempResult = tempResult.Where(t => t.LabDeviceNo.Contains(factoryNoValue));
                }
                if (!string.IsNullOrEmpty(manufacturerValue))
                {
                    tempResult = tempResult.Where(t => t.Manufacturer.Contains(manufacturerValue));
                }
                if (!string.IsNullOrEmpty(modelValue))
                {
                    tempResult = tempResult.Where(t => t.Model.Contains(modelValue));
                }
                if (!string.IsNullOrEmpty(certNoValue))
                {
                    tempResult = tempResult.Where(t => t.CertNo.Contains(certNoValue));
                }
                if (!string.IsNullOrEmpty(OperatorValue))
                {
                    tempResult = tempResult.Where(t => t.Operator.Contains(OperatorValue));
                }
                if (!string.IsNullOrEmpty(owner))
                {
                    tempResult = tempResult.Where(t => t.Reserve2.Contains(owner));
                }
                if (CycleCal == 1)
                    tempResult = tempResult.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2)
                    tempResult = tempResult.Where(t => t.IsCycleCal != true);
                if (nType == 1)
                {
                    tempResult = tempResult.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh);
                    tempResult = tempResult.OrderByDescending(t => t.CreateDate);
                }

                else if (nType == 2)
                {
                    tempResult = tempResult.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh);
                    tempResult = tempResult.OrderByDescending(t => t.UpdateDate);
                }
                else if (nType == 3)
                {
                    tempResult = tempResult.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh);
                    tempResult = tempResult.OrderByDescending(t => t.CalDate);
                }
                else if (nType == 4)
                {
                    DateTime dateNow = DateTime.Now.Date;

                    if (!IsOverdue && !IsNullDueDate)
                        tempResult = tempResult.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    else if (IsOverdue && !IsNullDueDate)
                        tempResult = tempResult.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow);
                    else if (!IsOverdue && IsNullDueDate)
                        tempResult = tempResult.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate == null);
                    else if (IsOverdue && IsNullDueDate)
                        tempResult = tempResult.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow || t.DueDate == null);
                }
                else
                {

                    tempResult = tempResult.OrderByDescending(t => t.UpdateDate);
                }
                // TurnToPage receives the ordered query and a CreateDate key selector. ToList runs
                // the page query, and that run is what puts the page's rows into Local.
                var data = tempResult.TurnToPage(pagingConfig, t => t.CreateDate).ToList();
                // SetSequence gets the position of the first row on the page, so SkipCount 20
                // gives 21. It gets null when no pagingConfig is given.
                data.SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);

                // The page is returned through Local, which holds only the rows ToList
                // materialized, since nothing else was tracked in this context. An empty page
                // gives null rather than an empty collection.
                return context.LabDevices.Local != null && context.LabDevices.Local.Count > 0 ? context.LabDevices.Local : null;
            }
        }

        #endregion

        #region query by ID.

        /// <summary>
        /// 按序列号类型 序列号 查询设备
        /// </summary>
        /// <param name="idType"></param>
        /// <param name="idList"></param>
        /// <returns></returns>
        public static IEnumerable<LabDevice> QueryByID(int idType, List<string> idList)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // idType uses the same codes as Save(IEnumerable<LabDevice>, int). Only live rows
                // are returned, newest CreateDate first.
                var tempResult = context.LabDevices.Where(t => t.IsDelete != true);
                if (idType == 0) // 系统编号
                {
                    tempResult = tempResult.Where(t => idList.Contains(t.DeviceID)).OrderByDescending(t => t.CreateDate);
                }
                else if (idType == 1)//设备编号
                {
                    tempResult = tempResult.Where(t => idList.Contains(t.DeviceNo)).OrderByDescending(t => t.CreateDate);
                }
                else if (idType == 2)//厂家编号
                {
                    tempResult = tempResult.Where(t => idList.Contains(t.LabDeviceNo)).OrderByDescending(t => t.CreateDate);
                }
                else
                {
                    // An unknown idType returns an empty list, whereas a known type with no match
                    // returns null below.
                    return new List<LabDevice>();
                }
                // Load runs the query so the matched rows land in Local, which the method then
                // returns.
                tempResult.Load();

                return context.LabDevices.Local != null && context.LabDevices.Local.Count > 0 ?
                        context.LabDevices.Local : null;
            }
        }

        #endregion

        #region 从应用服务器取数据更新到本地
        /// <summary>
        /// 用应用服务器返回的检定数据更新本地实验室设备
        /// </summary>
        /// <param name="labDevices"></param>
        /// <returns></returns>
        public static bool UpdateFromPlatform(List<LabDevice> labDevices)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                foreach (LabDevice labDevice in labDevices)
                {
                    LabDevice tempLabDevice = null;
                    // Matched by DeviceID among live rows only. Devices in the list without such a
                    // row are skipped and never inserted.
                    var tempDevices = context.LabDevices.Where(t => t.IsDelete != true && t.DeviceID == labDevice.DeviceID);
                    tempLabDevice = tempDevices.FirstOrDefault();
                    if (tempLabDevice != null)
                    {
                        // Only the certificate number and the calibration and due dates come from
                        // the platform data, and every other stored field keeps its value.
                        tempLabDevice.CertNo = labDevice.CertNo;
                        tempLabDevice.CalDate = labDevice.CalDate;
                        tempLabDevice.DueDate = labDevice.DueDate;
                        tempLabDevice.UpdateDate = DateTime.Now;

                        context.Update(tempLabDevice.DeviceID, tempLabDevice);
                    }
                }
                // True when one or more rows were written.
                return context.SaveChanges() > 0;
            }
        }
        #endregion

        #region 供安全限制
        /// <summary>
        /// 供安全限制保存用户自定义数据
        /// </summary>
        /// <param name="labDevices"></param>
        /// <param name="uniqueNoList"></param>
        /// <param name="isNewNotExistDevice"></param>
        /// <returns></returns>
        public static bool SaveUserPluginLabDevices(ObservableCollection<LabDevice> labDevices, 
            List<LabDeviceUniqueNumberType> uniqueNoList, bool isNewNotExistDevice = false)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                foreach (LabDevice labDevice in labDevices)
                {
                    LabDevice tempLabDevice = null;
                    // Each entry of uniqueNoList adds an AND condition. With DeviceNo and
                    // LabDeviceNo both listed, a stored row must match on both numbers. With a
                    // null or empty list no lookup runs, and the device is not saved.
                    var tempDevices = context.LabDevices.Where(t => t.IsDelete != true);
                    if (uniqueNoList != null && uniqueNoList.Count > 0)
                    {
                        foreach (var uniqueNo in uniqueNoList)
                        {
                            if (uniqueNo==LabDeviceUniqueNumberType.DeviceNo)
                                tempDevices = tempDevices.Where(t => t.DeviceNo.Equals(labDevice.DeviceNo));
                            else if (uniqueNo == LabDeviceUniqueNumberType.LabDeviceNo)
                                tempDevices = tempDevices.Where(t => t.LabDeviceNo.Equals(labDevice.LabDeviceNo));
                        }
                        // Takes the first live row that qualifies; no ordering is applied when
                        // several do.
                        tempLabDevice = tempDevices.FirstOrDefault();
                    }

                    // Unmatched devices are not inserted. The copy covers descriptive, certificate
                    // and traceability fields, while the stored row keeps its DeviceID,
                    // SystemDeviceID, CreateDate and IsDelete.
                    if (tempLabDevice != null)
                    {
                        tempLabDevice.DeviceNo = labDevice.DeviceNo;
                        tempLabDevice.DeviceName = labDevice.DeviceName;
                        tempLabDevice.LabDeviceNo = labDevice.LabDeviceNo;
                        tempLabDevice.Manufacturer = labDevice.Manufacturer;
                        tempLabDevice.Model = labDevice.Model;
                        tempLabDevice.ManufactureDate = labDevice.ManufactureDate;
                        tempLabDevice.Remark = labDevice.Remark;
                        tempLabDevice.CertNo = labDevice.CertNo;
                        tempLabDevice.CalDate = labDevice.CalDate;
                        tempLabDevice.DueDate = labDevice.DueDate;
                        tempLabDevice.ExtendUncertainty = labDevice.ExtendUncertainty;
                        tempLabDevice.TraceabilityInstitution = labDevice.TraceabilityInstitution;
                        tempLabDevice.TraceabilityStandard = labDevice.TraceabilityStandard;     
                        tempLabDevice.STDTraceabilityInstitution = labDevice.STDTraceabilityInstitution;
                        tempLabDevice.STDTraceabilityStandard = labDevice.STDTraceabilityStandard;
                        tempLabDevice.SocialPubSTDCertNo = labDevice.SocialPubSTDCertNo;
                        tempLabDevice.UpdateDate = DateTime.Now;
                        context.Update(tempLabDevice.DeviceID, tempLabDevice);
                    }
                }
                // One SaveChanges covers the whole collection. The result is true when one or more
                // rows were written.
                return context.SaveChanges() > 0;
            }
        }
        #endregion

    }
}
