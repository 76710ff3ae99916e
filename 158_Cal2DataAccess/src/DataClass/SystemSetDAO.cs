 /*
  * Reads and writes SystemSet setting rows through an Entity Framework context. An instance
  * creates one context and loads a chosen slice of rows into its Local cache in the constructor.
  * Every instance lookup then filters that in-memory cache, so its results cover only the loaded
  * rows plus rows added since. Lookups by client try that client's rows first and fall back to
  * rows with no client. SetValue and Delete stage changes that reach the database only when Save
  * is called. The static methods each open and dispose their own context per call.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using System.Collections.ObjectModel;
using Cal2.Core;
using System.Data.Entity;

namespace Cal2.DataAccess.DataClass
{
    public class SystemSetDAO : IDisposable
    {
        /// <summary>
        /// Owned by this instance from construction until Dispose; every instance method reads or
        /// stages changes through it.
        /// </summary>
        private Cal2Context ctx = null;

        public SystemSetDAO()
        {
            // Loads every row with no filter, so lookups for any client or type can find data.
            ctx = Cal2Context.CreateInstance(false);
            ctx.SystemSets.Load();
        }

        public SystemSetDAO(String clientID)
        {
            ctx = Cal2Context.CreateInstance(false);
            // Loads this client's rows plus rows whose ClientID is null, which the lookup methods
            // use as the fallback when the client has none.
            ctx.SystemSets.Where(t => t.ClientID == null || t.ClientID == clientID).Load();
        }

        public SystemSetDAO(String clientID, String type)
        {
            ctx = Cal2Context.CreateInstance(false);
            // Narrows the loaded slice to one Type, so later lookups for other types find nothing
            // in the cache.
            ctx.SystemSets.Where(t => (t.ClientID == null || t.ClientID == clientID) && t.Type == type).OrderBy(t => t.SortID).Load();
        }

        public SystemSetDAO(String clientID, String type, String subtype)
        {
            ctx = Cal2Context.CreateInstance(false);
            // Narrows the cache to one Type and SubType; lookups outside that pair return empty
            // results or null.
            ctx.SystemSets.Where(t => (t.ClientID == null || t.ClientID == clientID) && t.Type == type && t.SubType == subtype).OrderBy(t => t.SortID).Load();

        }

        public static IEnumerable<SystemSet> GetValues(String clientID, String type, Cal2Context ctx)
        {
            // ToList runs the query now, so the caller gets a filled list. Null-client rows and
            // this client's rows come back mixed and ordered by SortID, unlike the instance
            // GetValue, which picks one group.
            return ctx.SystemSets.Where(t => (t.ClientID == null || t.ClientID == clientID) && t.Type == type).OrderBy(t => t.SortID).ToList();
        }

        public static IEnumerable<SystemSet> GetValues(String clientID, String type)
        {
            // The context is disposed on return, but the inner overload has already materialized
            // the list, so the returned entities stay readable.
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                return GetValues(clientID, type, ctx);
            }
        }


        /// <summary>
        /// Searches only the Local cache, so it makes no database call and sees unsaved added
        /// entities. For example, with client rows A and global rows B of the same type, a call
        /// with that client returns only A; an empty client, or a client with no rows, gets B.
        /// </summary>
        public ObservableCollection<SystemSet> GetValue(String clientID, String type)
        {
            IEnumerable<SystemSet> values = null;
            if (!string.IsNullOrEmpty(clientID))
            {
                // Matches the exact client first.
                values = ctx.SystemSets.Local.Where(t => t.ClientID == clientID && t.Type == type).OrderBy(t => t.SortID);
                // values is a deferred query and never null here. The fallback runs when the
                // client-specific match is empty.
                if (values == null || !values.Any())
                {
                    values = ctx.SystemSets.Local.Where(t => string.IsNullOrEmpty(t.ClientID) && t.Type == type).OrderBy(t => t.SortID);
                }
            }
            else
                values = ctx.SystemSets.Local.Where(t => string.IsNullOrEmpty(t.ClientID) && t.Type == type).OrderBy(t => t.SortID);

            // The new collection holds the same tracked entity objects, so edits to its items are
            // written by a later Save.
            return values != null ? new ObservableCollection<SystemSet>(values) : null;
        }

        /// <summary>
        /// Applies the same client-first-then-global rule as the two-argument overload, narrowed by
        /// SubType; Delete(clientID, type, subtype) uses it to pick the rows to remove.
        /// </summary>
        public ObservableCollection<SystemSet> GetValue(String clientID, String type, String subtype)
        {
            IEnumerable<SystemSet> values = null;
            if (!string.IsNullOrEmpty(clientID))
            {
                // Matches the exact client first. Global records are used when the client has no
                // matching records.
                values = ctx.SystemSets.Local.Where(t => t.ClientID == clientID && t.Type == type && t.SubType == subtype).OrderBy(t => t.SortID);
                // A client with no matching rows gets the global rows.
                if (values == null || !values.Any())
                {
                    values = ctx.SystemSets.Local.Where(t => string.IsNullOrEmpty(t.ClientID) && t.Type == type && t.SubType == subtype).OrderBy(t => t.SortID);
                }
            }
            else
                values = ctx.SystemSets.Local.Where(t => string.IsNullOrEmpty(t.ClientID) && t.Type == type && t.SubType == subtype).OrderBy(t => t.SortID);


            return values != null ? new ObservableCollection<SystemSet>(values) : null;
        }


        /// <summary>
        /// Uses the same client-then-global fallback as GetValue, but filters on Tag instead of
        /// SubType.
        /// </summary>
        public ObservableCollection<SystemSet> GetValueByTag(String clientID, String type, String tag)
        {
            IEnumerable<SystemSet> values = null;
            if (!string.IsNullOrEmpty(clientID))
            {
                values = ctx.SystemSets.Local.Where(t => t.ClientID == clientID && t.Type == type && t.Tag == tag).OrderBy(t => t.SortID);
                if (values == null || !values.Any())
                {
                    values = ctx.SystemSets.Local.Where(t => string.IsNullOrEmpty(t.ClientID) && t.Type == type && t.Tag == tag).OrderBy(t => t.SortID);
                }
            }
            else
                values = ctx.SystemSets.Local.Where(t => string.IsNullOrEmpty(t.ClientID) && t.Type == type && t.Tag == tag).OrderBy(t => t.SortID);

            return values != null ? new ObservableCollection<SystemSet>(values) : null;
        }

        /// <summary>
        /// Ignores ClientID and treats each null or empty filter as a wildcard. For example, type
        /// "A" with empty subtype and tag returns every cached row of type A for all clients,
        /// ordered by SortID; all three empty returns the whole cache.
        /// </summary>
        public ObservableCollection<SystemSet> GetValues(String type, String subtype, String tag)
        {

            IEnumerable<SystemSet> values = null;

            values = ctx.SystemSets.Local;

            if (!string.IsNullOrEmpty(type))
            {
                values = values.Where(t => t.Type == type);
            }

            if (!string.IsNullOrEmpty(subtype))
            {
                values = values.Where(t => t.SubType == subtype);
            }

            if (!string.IsNullOrEmpty(tag))
            {
                values = values.Where(t => t.Tag == tag);
            }

            values = values.OrderBy(t => t.SortID);

            return values != null ? new ObservableCollection<SystemSet>(values) : null;

        }

        /// <summary>
        /// 指定clientID、type、subtype、Tag搜寻 systemSet 并返回第一条记录
        /// </summary>
        public SystemSet GetValue(String clientID, String type, String subtype, String tag)
        {
            // Returns the lowest-SortID match or null; SetValue inserts a new row on null and
            // Delete does nothing on null.
            IEnumerable<SystemSet> values = null;
            if (!string.IsNullOrEmpty(clientID))
            {
                values = ctx.SystemSets.Local.Where(t => t.ClientID == clientID && t.Type == type && t.Tag == tag && t.SubType == subtype).OrderBy(t => t.SortID);
                if (values == null || ctx.SystemSets.Local.Count < 1)
                {
                    values = ctx.SystemSets.Local.Where(t => string.IsNullOrEmpty(t.ClientID) && t.Type == type && t.Tag == tag && t.SubType == subtype).OrderBy(t => t.SortID);
                }
            }
            else
                values = ctx.SystemSets.Local.Where(t => string.IsNullOrEmpty(t.ClientID) && t.Type == type && t.Tag == tag && t.SubType == subtype).OrderBy(t => t.SortID);

            // ToList forces the deferred query; an empty list yields null.
            List<SystemSet> valueSet = values.ToList<SystemSet>();
            return (valueSet != null && valueSet.Count > 0) ? valueSet[0] : null;
        }


        /// <summary>
        /// Note the argument order: tag comes before subtype here, and the lookup call passes them
        /// in GetValue's own order. An existing row gets only its Value changed; a new row gets an
        /// empty Remark and the default SortID. Nothing is written until Save.
        /// </summary>
        public void SetValue(String clientID, String type, String tag, String subtype, String value)
        {
            SystemSet systemSet = GetValue(clientID, type, subtype, tag);
             if (systemSet == null)
            {
                systemSet = new SystemSet()
                {
                    Type = type,
                    SubType = subtype,
                    Value = value,
                    ClientID = clientID,
                    Remark = "",
                    Tag = tag
                };
                // The other overloads treat an empty NewID as a row not yet stored, so assigning
                // one here marks the row as already handled.
                systemSet.NewID = Cal2Guid.NewGuid();
                ctx.SystemSets.Add(systemSet);
            }
            else
            {
                systemSet.Value = value;
            }
        }

        /// <summary>
        /// Performs the same upsert as the five-argument overload, but a new row also takes the
        /// given remark and sortID. An existing row still gets only Value changed and keeps its old
        /// Remark and SortID.
        /// </summary>
        public void SetValue(String clientID, String type, String subtype, String value, String tag, String remark, int sortID)
        {
            SystemSet systemSet = GetValue(clientID, type, subtype, tag);
            if (systemSet == null)
            {
                systemSet = new SystemSet()
                {
                    Type = type,
                    SubType = subtype,
                    Value = value,
                    Tag = tag,
                    Remark = remark,
                    SortID = sortID,
                    ClientID = clientID
                };
                systemSet.NewID = Cal2Guid.NewGuid();
                ctx.SystemSets.Add(systemSet);
            }
            else
            {
                systemSet.Value = value;
            }
        }

        /// <summary>
        /// An empty NewID means a new row, which gets an id and is added. Otherwise the row is
        /// passed to ctx.Update when a row with that id exists, or added when none does.
        /// </summary>
        public void SetValue(SystemSet systemSet)
        {
            if (string.IsNullOrEmpty(systemSet.NewID))
            {
                systemSet.NewID = Cal2Guid.NewGuid();
                ctx.SystemSets.Add(systemSet);
            }
            else
            {
                // This queries the DbSet, not Local, so it runs against the database and finds
                // rows the constructor did not load.
                SystemSet originSystemSet = ctx.SystemSets.Where(t => t.NewID == systemSet.NewID).FirstOrDefault();
                if (originSystemSet != null)
                    ctx.Update(systemSet.NewID, systemSet);
                else
                    ctx.SystemSets.Add(systemSet);
            }
        }


        /// <summary>
        /// 获得符合条件的设置的下一个SortId
        /// </summary>
        public int GetLastSortID(String type, String subtype, String tag, String clientid)
        {
            // Each null or empty argument drops that condition, and only cached rows are searched.
            var endPtSet = ctx.SystemSets.Local.Where(t => (t.Type == type || string.IsNullOrEmpty(type)) && (t.SubType == subtype || string.IsNullOrEmpty(subtype)) && (t.Tag == tag || string.IsNullOrEmpty(tag)) && (t.ClientID == clientid || string.IsNullOrEmpty(clientid))).OrderByDescending(t => t.SortID).FirstOrDefault();
            // Returns the highest SortID plus one: SortIDs 1, 3 and 7 give 8. No match, or a top
            // row whose SortID is null, gives 0. Null sorts below any value in descending order,
            // so the top is null only when every match is null.
            return (endPtSet == null || endPtSet.SortID == null) ? 0 : (endPtSet.SortID.Value + 1);
        }

        public void Delete(String clientID, String type, String subtype)
        {
            // Follows GetValue's fallback, so a client with no own rows deletes the global rows
            // for that type and subtype. Because the collection is a separate copy, removing
            // entities from the context does not disturb the loop.
            ObservableCollection<SystemSet> systemSet = GetValue(clientID, type, subtype);
            foreach (SystemSet set in systemSet)
            {
                ctx.SystemSets.Remove(set);
            }
        }

        public void Delete(String clientID, String type, String subtype, String tag)
        {
            // Removes at most one row, the lowest-SortID match, and the removal is staged until
            // Save.
            SystemSet systemSet = GetValue(clientID, type, subtype, tag);
            if (systemSet != null)
            {
                ctx.SystemSets.Remove(systemSet);
            }
        }


        /// <summary>
        /// Without a NewID the row is matched in the cache by ClientID, Type, Tag and SubType. With
        /// a NewID it is matched by NewID, and a missing match is ignored.
        /// </summary>
        public void Delete(SystemSet systemSet)
        {
            if (string.IsNullOrEmpty(systemSet.NewID))
            {
                var set = ctx.SystemSets.Local.Where(t => t.ClientID == systemSet.ClientID && t.Type == systemSet.Type && t.Tag == systemSet.Tag && t.SubType == systemSet.SubType).FirstOrDefault();
                ctx.SystemSets.Remove(set);
            }
            else
            {
                var set = ctx.SystemSets.Local.Where(t => t.NewID == systemSet.NewID).FirstOrDefault();
                if (set != null)
                {
                    ctx.SystemSets.Remove(set);
                }
            }
        }

        public bool Save()
        {
            // Writes every staged add, change and removal in one call. The result is true only
            // when at least one row was affected, so a call with nothing pending returns false.
            return ctx.SaveChanges() > 0;
        }


        /// <summary>
        /// 获取扫描器类型设置
        /// </summary>
        /// <param name="clientID">电脑的ID</param>
        public static SystemSet GetScannerType(string clientID)
        {
            // A fresh context means Local holds only the rows this query just loaded. No OrderBy
            // is applied, so this code does not fix which of several matches comes first. The
            // returned entity outlives its disposed context.
            using (var context = Cal2Context.CreateInstance(false))
            {
                // Matches the exact ClientID only; there is no fallback to rows without a client.
                context.SystemSets.Where(t => t.ClientID == clientID && t.Type == "BarCodeSetting" && t.SubType == "ScannerSetting" && t.Tag == "ScannerType").Load();
                if (context.SystemSets.Local != null && context.SystemSets.Local.Count > 0)
                    return context.SystemSets.Local[0];
                return null;
            }
        }


        /// <summary>
        /// 获取MakerType设置
        /// </summary>
        /// <param name="clientID">电脑的ID</param>
        public static SystemSet GetMakerType(string clientID)
        {
            // Follows the GetScannerType pattern for the MakerType entry and also requires an
            // exact ClientID.
            using (var context = Cal2Context.CreateInstance(false))
            {
                context.SystemSets.Where(t => t.ClientID == clientID && t.Type == "BarCodeSetting" && t.SubType == "MakerSetting" && t.Tag == "MakerType").Load();
                if (context.SystemSets.Local != null && context.SystemSets.Local.Count > 0)
                    return context.SystemSets.Local[0];
                return null;
            }
        }

        /// <summary>
        /// 获取UUT数据类型设置
        /// </summary>
        public static SystemSet GetUUTDataType()
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                // ClientID is not filtered, so a row belonging to any client can be returned.
                context.SystemSets.Where(t => t.Type == "BarCodeSetting" && t.SubType == "UUTDataSetting" && t.Tag == "UUTDataType").Load();
                if (context.SystemSets.Local != null && context.SystemSets.Local.Count > 0)
                    return context.SystemSets.Local[0];
                return null;
            }
        }

        /// <summary>
        /// 获取UUT文本数据类型设置
        /// </summary>
        public static SystemSet GetUUTDataTextType()
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                // Uses the same single-row load as GetUUTDataType for the UUT text entry, with no
                // ClientID filter.
                context.SystemSets.Where(t => t.Type == "BarCodeSetting" && t.SubType == "UUTDataTextSetting" && t.Tag == "UUTDataTextType").Load();
                if (context.SystemSets.Local != null && context.SystemSets.Local.Count > 0)
                    return context.SystemSets.Local[0];
                return null;
            }
        }


        /// <summary>
        /// 获取实验室设备数据类型设置
        /// </summary>
        public static SystemSet GetLabDeviceDataType()
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                // Uses the same single-row load for the lab device data entry, with no ClientID
                // filter.
                context.SystemSets.Where(t => t.Type == "BarCodeSetting" && t.SubType == "LabDeviceDataSetting" && t.Tag == "LabDeviceDataType").Load();
                if (context.SystemSets.Local != null && context.SystemSets.Local.Count > 0)
                    return context.SystemSets.Local[0];
                return null;
            }
        }


        public static SystemSet GetLabDevuceDataTextType()
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                // Uses the same single-row load for the lab device text entry, with no ClientID
                // filter.
                context.SystemSets.Where(t => t.Type == "BarCodeSetting" && t.SubType == "LabDeviceDataTextSetting" && t.Tag == "LabDeviceDataTextType").Load();
                if (context.SystemSets.Local != null && context.SystemSets.Local.Count > 0)
                    return context.SystemSets.Local[0];
                return null;
            }
        }


        /// <summary>
        /// 根据确定的Type，SubType 和 Tag查找数据库中是否存在设置参数记录
        /// </summary>
        /// <param name="barCodeSetting">提供Type，SubType 和 Tag的记录</param>
        public static SystemSet GetBarCodeSetting(SystemSet barCodeSetting)
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                // Only the argument's Type, SubType and Tag are used; its ClientID and NewID play
                // no part.
                context.SystemSets.Where(t => t.Type == barCodeSetting.Type && t.SubType == barCodeSetting.SubType && t.Tag == barCodeSetting.Tag).Load();
                if (context.SystemSets.Local != null && context.SystemSets.Local.Count > 0)
                    return context.SystemSets.Local.FirstOrDefault();
                return null;
            }
        }

        /// <summary>
        /// 更改/保存系统参数
        /// </summary>
        /// <param name="settings">需要更改/保存的记录</param>
        public static bool SetScannerSetting(List<SystemSet> settings)
        {
            // Applies the new-or-existing rule of SetValue(SystemSet) to each item in one context,
            // then writes them all with a single SaveChanges.
            using (var context = Cal2Context.CreateInstance(false))
            {
                foreach (var barCodeSetting in settings)
                {
                    if (string.IsNullOrEmpty(barCodeSetting.NewID))
                    {
                        barCodeSetting.NewID = Cal2Guid.NewGuid();
                        context.SystemSets.Add(barCodeSetting);
                    }
                    else
                    {
                        SystemSet originSystemSet = context.SystemSets.Where(t => t.NewID == barCodeSetting.NewID).FirstOrDefault();
                        if (originSystemSet != null)
                            context.Update(barCodeSetting.NewID, barCodeSetting);
                        else
                            context.SystemSets.Add(barCodeSetting);
                    }
                }
                context.SaveChanges();
                // Returns true whenever SaveChanges returns, even if no row changed; a failure
                // surfaces as an exception instead.
                return true;
            }
        }


        /// <summary>
        /// 获取指定类型的所有设置
        /// </summary>
        /// <param name="type">设置类型</param>
        public static ObservableCollection<SystemSet> GetCalItemResultSettingValue(string type)
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                IEnumerable<SystemSet> values = null;

                // Loads every row of that type for all clients.
                context.SystemSets.Where(t => t.Type == type).Load();
                if (context.SystemSets.Local != null && context.SystemSets.Local.Count > 0)
                {
                    values = context.SystemSets.Local;
                }

                // No matching rows gives null rather than an empty collection, so callers must
                // check for null.
                return values != null ? new ObservableCollection<SystemSet>(values) : null;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // After this the instance's lookups, staged changes and Save can no longer use the
            // context.
            if (ctx != null)
                ctx.Dispose();
        }

        #endregion
    }
}
