/*
 * Reads and writes environment-control device records and their temperature/humidity and
 * barometric-pressure readings. It uses contexts from Cal2Context.CreateEnvironmentDbInstance,
 * with a new context per method that is disposed on return. Query methods call Load and then
 * return the DbSet's Local collection, so the caller receives the entities that context loaded.
 * GetEnvironmentData loads enabled devices and then fills each one's THDataList and BPDataList
 * with its readings inside an optional time window.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// 環境設備 (EnvironmentDeviceInfo) 資料存取物件
    /// </summary>
    public class EnvironmentDeviceDAO
    {
        /// <summary>
        /// 取出所有征服儀器
        /// </summary>
        /// <returns>所有征服儀器</returns>
        public static ObservableCollection<EnvironmentDeviceInfo> GetAllDevice()
        {
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false))
            {
                // Load fills the context's local cache with every device row, enabled or not;
                // Local then exposes them as an ObservableCollection.
                dbCtx.EnvironmentDevices.Load();
                return dbCtx.EnvironmentDevices.Local;
            }//end using
        }
        /// <summary>
        /// 取出是否有開啟中之環控設備
        /// </summary>
        /// <returns>true-有開啟中設備, false-無開啟中設備</returns>
        public static bool HasEnableDevice()
        {
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false))
            {
                // The count runs as a query, so no devices are loaded into memory; any enabled row
                // makes the result true.
                return dbCtx.EnvironmentDevices.Count(t => t.IsEnable) > 0;
            }//end using
        }
        /// <summary>
        /// 取出所有開啟中之環控設備
        /// </summary>
        /// <returns>所有開啟中之環控設備</returns>
        public static ObservableCollection<EnvironmentDeviceInfo> GetAllEnabledDevice()
        {
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false))
            {
                // Only enabled rows are loaded, and the context is new, so Local holds just those.
                dbCtx.EnvironmentDevices.Where(t => t.IsEnable)
                    .Load();
                return dbCtx.EnvironmentDevices.Local;
            }//end using
        }
        /// <summary>
        /// 取出所有開啟中之環控設備
        /// </summary>
        /// <returns>所有開啟中之環控設備</returns>
        public static ObservableCollection<EnvironmentDeviceInfo> GetAllEnabledDevice(string connString)
        {
            // Same as the overload above, but the context is opened with the given connection
            // string.
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false, connString))
            {
                dbCtx.EnvironmentDevices.Where(t => t.IsEnable)
                    .Load();
                return dbCtx.EnvironmentDevices.Local;
            }//end using
        }
        /// <summary>
        /// 取出指定 DeviceID的儀器設定檔資料
        /// </summary>
        /// <param name="deviceID">征服儀器代碼</param>
        /// <returns>征服儀器</returns>
        public static EnvironmentDeviceInfo GetDataByDeviceID(string deviceID)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false))
            {
                // Rows are requested newest UpdateDate first and the first entry of Local is
                // returned; no matching row returns null.
                dbCtx.EnvironmentDevices.Where(t => t.DeviceID == deviceID).OrderByDescending(t => t.UpdateDate)
                    .Load();
                if (dbCtx.EnvironmentDevices.Local.Count == 0)
                    return null;
                return dbCtx.EnvironmentDevices.Local[0];
            }//end using
        }

        /// <summary>
        /// 儲存征服儀器
        /// </summary>
        /// <param name="device">征服儀器</param>
        /// <returns>true 成功 false 失敗</returns>
        public static bool Save(EnvironmentDeviceInfo device)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false))
            {
                // IsNew, not an empty ID, chooses insert: a new device gets a fresh DeviceID,
                // replacing any value it held, before Add.
                if (device.IsNew)
                {
                    device.DeviceID = Cal2Guid.NewGuid();
                    dbCtx.EnvironmentDevices.Add(device);
                }
                else
                    dbCtx.Update(device.DeviceID,device);

                // True when SaveChanges reports at least one affected row.
                return dbCtx.SaveChanges() > 0;
            }//end using
        }


        /// <summary>
        /// 刪除征服儀器
        /// </summary>
        /// <param name="deviceList">征服儀器清單</param>
        /// <returns>true 成功 false 失敗</returns>
        public static bool Delete(ObservableCollection<EnvironmentDeviceInfo> deviceList)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false))
            {
                foreach (EnvironmentDeviceInfo device in deviceList)
                {
                    // Each device is looked up again by DeviceID in this context, because Remove
                    // needs an entity this context tracks; IDs with no row are skipped.
                    EnvironmentDeviceInfo c = dbCtx.EnvironmentDevices.FirstOrDefault(t => t.DeviceID.Equals(device.DeviceID));

                    if (c == null)
                        continue;

                    dbCtx.EnvironmentDevices.Remove(c);
                }

                // Returns false when no device matched, including for an empty list.
                return dbCtx.SaveChanges() > 0;
            }//end using
        }

        #region 環控資料

        /// <summary>
        /// 儲存環控設備數據
        /// </summary>
        /// <param name="connString">資料庫連線字串</param>
        /// <param name="thDataList">溫溼度數據</param>
        /// <param name="bpDataList">大氣壓力數據</param>
        /// <returns>true 成功 false 失敗</returns>
        public static bool SaveEnvironmentData(string connString, List<Environment_TemperatureAndHumidity> thDataList, List<Environment_BarometricPressure> bpDataList)
        {
            // Readings are written to the database named by connString.
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false, connString))
            {
                // Null or empty lists are skipped; if both are skipped, SaveChanges has nothing to
                // write and the method returns false.
                if (thDataList != null && thDataList.Count > 0)
                    dbCtx.Environment_TemperatureAndHumiditys.AddRange(thDataList);
                if (bpDataList != null && bpDataList.Count > 0)
                    dbCtx.Environment_BarometricPressures.AddRange(bpDataList);

                return dbCtx.SaveChanges() > 0;
            }//end using
        }

        /// <summary>
        /// 取得環控設備數據
        /// </summary>
        /// <param name="startTime">開始時間</param>
        /// <param name="endTime">結束時間</param>
        /// <param name="deviceID">環控設備代碼</param>
        /// <returns>環控設備數據</returns>
        public static ObservableCollection<EnvironmentDeviceInfo> GetEnvironmentData(DateTime? startTime, DateTime? endTime, string deviceID)
        {
            using (Cal2Context dbCtx = Cal2Context.CreateEnvironmentDbInstance(false))
            {
                // An empty deviceID selects every enabled device; otherwise only that device, and
                // only if it is enabled, so a disabled ID yields an empty collection.
                if (string.IsNullOrEmpty(deviceID))
                    dbCtx.EnvironmentDevices.Where(t => t.IsEnable)
                        .Load();
                else
                    dbCtx.EnvironmentDevices.Where(t => t.IsEnable && t.DeviceID.Equals(deviceID))
                        .Load();
                var deviceList = dbCtx.EnvironmentDevices.Local;

                foreach (EnvironmentDeviceInfo device in deviceList)
                {
                    var thData = dbCtx.Environment_TemperatureAndHumiditys.Where(t => t.DeviceID == device.DeviceID);
                    // Each time bound is optional and inclusive: with startTime null and endTime
                    // 10:00, every reading of the device up to and including 10:00 is returned.
                    if (startTime != null)
                        thData = thData.Where(t => t.Time >= startTime);
                    if (endTime != null)
                        thData = thData.Where(t => t.Time <= endTime);
                    // Readings are sorted oldest first before they are attached to the device.
                    thData = thData.OrderBy(t => t.Time);
                    thData.Load();
                    device.THDataList = thData.ToList();

                    // Pressure readings use the same device filter, inclusive bounds and ascending
                    // order as the temperature and humidity readings.
                    var bpData = dbCtx.Environment_BarometricPressures.Where(t => t.DeviceID == device.DeviceID);
                    if (startTime != null)
                        bpData = bpData.Where(t => t.Time >= startTime);
                    if (endTime != null)
                        bpData = bpData.Where(t => t.Time <= endTime);
                    bpData = bpData.OrderBy(t => t.Time);
                    device.BPDataList = bpData.ToList();
                }

                // The returned collection is the context's Local list of devices, each now
                // carrying its THDataList and BPDataList.
                return deviceList;
            }//end using
        }

        #endregion


    }//end public class EnvironmentDeviceDAO
}
