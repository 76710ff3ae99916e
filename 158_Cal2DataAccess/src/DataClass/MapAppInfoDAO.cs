namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Cal2.Core;
    using Cal2.DomainModel;
    using Cal2.Wpf.ModuleBase.Configuration.Paging;

    /// <summary>
    /// Map app client info.
    /// </summary>
    public class MapAppInfoDAO
    {
        #region  public static method
        
        /// <summary>
        /// List all map app info with page.
        /// </summary>
        /// <param name="pagingConfig">
        /// The pagining config.
        /// </param>
        /// <returns>
        /// the list of value.
        /// </returns>
        public static ObservableCollection<MapAppClientInfo> ListAll(PagingConfig pagingConfig)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Paging is applied after sorting by CreateDate descending, so page 1 holds the
                // newest clients.
                List<MapAppClientInfo> returnValue = context.MapAppClientInfos.Where(t => t.ID != null)
                                       .OrderByDescending(t => t.CreateDate)
                                       .TurnToPage(pagingConfig)
                                       .ToList();
                // Sequence numbers start at SkipCount + 1, so the third page of 20 numbers its
                // rows from 41. With no paging config a null start is passed.
                returnValue.SetSequence(pagingConfig == null ? null : (pagingConfig.SkipCount + 1), 1, 0, int.MaxValue);
                
                // Local holds the same entities loaded by the query above, so the sequence numbers
                // set on them are visible in the returned collection.
                return context.MapAppClientInfos.Local;
            }
        }

        /// <summary>
        /// List all the data defined in the MapAppClientInfos
        /// </summary>
        /// <returns>
        /// The print job info list.
        /// </returns>
        public static List<MapAppClientInfo> ListAll()
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Loads every stored client with no filter or ordering.
                var returnValue = context.MapAppClientInfos.Where(x => true).ToList();

                return returnValue;
            }
        }

        /// <summary>
        /// Get map app info by id.
        /// </summary>
        /// <param name="id">
        /// the id of map app info to get.
        /// </param>
        /// <returns>
        /// the map app info.
        /// </returns>
        public static MapAppClientInfo GetById(string id)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Returns null when no client has this ID.
                return context.MapAppClientInfos.FirstOrDefault(t => t.ID == id);
            }
        }

        /// <summary>
        /// Save or update a map app info.
        /// </summary>
        /// <param name="mapAppInfo">
        /// the map app info.
        /// </param>
        /// <param name="isAdd">
        /// set to true when the map app info was added.
        /// </param>
        /// <param name="isACal">
        /// The is A Cal.
        /// </param>
        /// <param name="state">
        /// The state.
        /// </param>
        /// <returns>
        /// the map app after saved.
        /// </returns>
        public static MapAppClientInfo SaveOrUpdate(MapAppClientInfo mapAppInfo, ref bool isAdd, bool isACal = false, MapAppClientInfoState state = MapAppClientInfoState.Enable)
        {
            // Lock, because several devices may be inserted at the same time.
            lock (locker)
            {
                // The lookup and the insert happen under the same lock, so two concurrent calls
                // for one DeviceId within this process cannot both insert.
                using (Cal2Context context = Cal2Context.CreateInstance())
                {
                    // A client is identified by DeviceId, not by ID; the ID of the incoming object
                    // is ignored when matching.
                    MapAppClientInfo savedInfo = context.MapAppClientInfos.FirstOrDefault(x => x.DeviceId == mapAppInfo.DeviceId);

                    // 1. Insert info.
                    if (savedInfo == null)
                    {
                        // A new client always receives a fresh ID, both dates set to now and the
                        // state passed in, overriding any values on the incoming object.
                        mapAppInfo.ID = Cal2Guid.NewGuid();
                        mapAppInfo.CreateDate = DateTime.Now;
                        mapAppInfo.UpdateDate = DateTime.Now;
                        mapAppInfo.State = state;
                        context.MapAppClientInfos.Add(mapAppInfo);
                        context.SaveChanges();
                        // isAdd tells the caller whether a row was inserted (true) or an existing
                        // one updated (false).
                        isAdd = true;
                        return mapAppInfo;
                    }

                    // 2. Update info.
                    savedInfo.Manufacturer = mapAppInfo.Manufacturer;
                    // Device details are always overwritten from the incoming object, even with
                    // null or empty values.
                    savedInfo.Model = mapAppInfo.Model;
                    savedInfo.ProductKey = mapAppInfo.ProductKey;
                    savedInfo.AppVersion = mapAppInfo.AppVersion;
                    savedInfo.SystemVersion = mapAppInfo.SystemVersion;
                    savedInfo.DeviceSN = mapAppInfo.DeviceSN;
                    savedInfo.Platform = mapAppInfo.Platform;

                    // Name, Remark and State are user-managed fields; they change only when the
                    // call comes from the desktop side (isACal true), so a device report cannot
                    // overwrite them.
                    if (isACal)
                    {
                        savedInfo.Name = mapAppInfo.Name;
                        savedInfo.Remark = mapAppInfo.Remark;
                        savedInfo.State = mapAppInfo.State;
                    }

                    savedInfo.UpdateDate = DateTime.Now;
                    // A missing online time keeps the last one recorded.
                    if (mapAppInfo.LastOnlineDate != null)
                        savedInfo.LastOnlineDate = mapAppInfo.LastOnlineDate;
                    isAdd = false;
                    context.SaveChanges();
                    return savedInfo;
                }
            }
        }

        /// <summary>
        /// Delete the device
        /// </summary>
        /// <param name="id">
        /// delete the map app info by id.
        /// </param>
        /// <returns>
        /// indicate that the object is removed successfully or not.
        /// </returns>
        public static bool Delete(string id)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                MapAppClientInfo item = context.MapAppClientInfos.FirstOrDefault(t => t.ID == id);
                // An unknown ID is not an error here.
                if (item != null)
                {
                    context.MapAppClientInfos.Remove(item);
                    context.SaveChanges();
                }

                // Returns true both when a row was removed and when none matched.
                return true;
            }
        }
        #endregion

        #region private static member

        /// <summary>
        /// Shared by all callers in the process to serialize SaveOrUpdate.
        /// </summary>
        private static object locker = new object();
        #endregion
    }
}
