/*
 * Persists devices under test (UUT entities) through Entity Framework, either one at a time, as an
 * imported batch, or as an import that updates devices matched by a chosen unique number. Every
 * write path sends each device through the private core Save, which sets its pending status,
 * resolves its category and customer, and marks it as added or updated. SaveDictionary then queues
 * lookup entries for any new text values. The public method that opened the context calls
 * SaveChanges once at the end, so a batch is committed whole or not at all. UpdateCalStatus and
 * Reject change only the calibration status of devices that already exist.
 */
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess.DataClass;
using UserPlugsBase;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;
using Selbera.Domain;

namespace Cal2.DataAccess.DataClass
{
    public partial class UUTDAO
    {
        #region 变量字段
        #endregion

        /// <summary>
        /// 保存UUT字典，如果字典表中不存在则添加项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="uUTs"></param>
        /// <returns></returns>
        private static bool SaveDictionary(ref Cal2Context ctx, List<UUT> uUTs)
        {
            if (uUTs != null && uUTs.Count>0)
            {
                // All dictionary rows with a value are loaded into memory once, and each category
                // list below is filtered from them, so the loop does no further queries.
                List<SystemDictionary> dictionaries = ctx.SystemDictionaries.Where(t => t.Value != null).OrderBy(t => t.Value).ToList();

                // Name, model, connection type and other-information lists are limited to the
                // first device's UUTTypeID. Manufacturer, install location and install mode lists
                // are shared across all types.
                List<string> names = dictionaries.Where(t => t.Category == DictionaryCategory.UUTName.TypeName
                    && t.UUTTypeID == uUTs.First().UUTTypeID).Select(t => t.Value).ToList();

                List<string> models = dictionaries.Where(t => t.Category == DictionaryCategory.Specification.TypeName 
                    && t.UUTTypeID == uUTs.First().UUTTypeID).Select(t => t.Value).ToList();

                List<string> Manufacturers = dictionaries.Where(t => t.Category == DictionaryCategory.Manufacturer.TypeName).Select(t => t.Value).ToList();

                List<string> install_locations = dictionaries.Where(t => t.Category == DictionaryCategory.InstallLocation.TypeName).Select(t => t.Value).ToList();

                List<string> install_modes = dictionaries.Where(t => t.Category == DictionaryCategory.InstallMode.TypeName).Select(t => t.Value).ToList();

                List<string> connection_types = dictionaries.Where(t => t.Category == DictionaryCategory.ConnectionType.TypeName 
                    && t.UUTTypeID == uUTs.First().UUTTypeID).Select(t => t.Value).ToList();

                List<string> otherInformations = dictionaries.Where(t => t.Category == DictionaryCategory.OtherInformation.TypeName 
                    && t.UUTTypeID == uUTs.First().UUTTypeID).Select(t => t.Value).ToList();

                // Each new value is also appended to its local list, so a value repeated within
                // the batch is queued once. For example, " Meter " and "Meter" both trim to
                // "Meter" and give one entry.
                List<SystemDictionary> newDictionaries = new List<SystemDictionary>();

                foreach (var uut in uUTs)
                {
                    //固定设备名称
                    if (!String.IsNullOrEmpty(uut.Name?.Trim()))
                    {
                        // Contains is an exact, case-sensitive string match on the trimmed value,
                        // so "meter" and "Meter" become separate entries.
                        if (!names.Contains(uut.Name?.Trim()))
                        {
                            SystemDictionary tmp = new SystemDictionary();
                            tmp.Value = uut.Name?.Trim();
                            tmp.UUTTypeID = uut.UUTTypeID;
                            tmp.Category = DictionaryCategory.UUTName.TypeName;
                            tmp.Operator = _App.LoginUser;
                            DateTime tmpnow = DateTime.Now;
                            tmp.ID = Cal2Guid.NewGuid();
                            tmp.CreateDate = tmpnow;
                            tmp.UpdateDate = tmpnow;
                            names.Add(uut.Name?.Trim());
                            newDictionaries.Add(tmp);
                        }
							
                    }
                    if (!String.IsNullOrEmpty(uut.Model?.Trim()))
                    {
                        if (!models.Contains(uut.Model?.Trim()))
                        {
                            SystemDictionary tmp = new SystemDictionary();
                            tmp.Value = uut.Model?.Trim();
                            tmp.UUTTypeID = uut.UUTTypeID;
                            tmp.Category = DictionaryCategory.Specification.TypeName;
                            tmp.Operator = _App.LoginUser;
                            DateTime tmpnow = DateTime.Now;
                            tmp.ID = Cal2Guid.NewGuid();
                            tmp.CreateDate = tmpnow;
                            tmp.UpdateDate = tmpnow;
                            models.Add(uut.Model?.Trim());
                            newDictionaries.Add(tmp);
                        }
                    }
                    // Manufacturer, install location and install mode entries get no UUTTypeID,
                    // which matches how their lists above are loaded without a type filter.
                    if (!String.IsNullOrEmpty(uut.ManufacturerName?.Trim()))
                    {
                        if (!Manufacturers.Contains(uut.ManufacturerName?.Trim()))
                        {
                            SystemDictionary tmp = new SystemDictionary();
                            tmp.Value = uut.ManufacturerName?.Trim();
                            tmp.Category = DictionaryCategory.Manufacturer.TypeName;
                            tmp.Operator = _App.LoginUser;
                            DateTime tmpnow = DateTime.Now;
                            tmp.ID = Cal2Guid.NewGuid();
                            tmp.CreateDate = tmpnow;
                            tmp.UpdateDate = tmpnow;
                            Manufacturers.Add(uut.ManufacturerName?.Trim());
                            newDictionaries.Add(tmp);
                        }
                    }
                    if (!String.IsNullOrEmpty(uut.InstallLocation?.Trim()))
                    {
                        if (!install_locations.Contains(uut.InstallLocation?.Trim()))
                        {
                            SystemDictionary tmp = new SystemDictionary();
                            tmp.Value = uut.InstallLocation?.Trim();
                            tmp.Category = DictionaryCategory.InstallLocation.TypeName;
                            tmp.Operator = _App.LoginUser;
                            DateTime tmpnow = DateTime.Now;
                            tmp.ID = Cal2Guid.NewGuid();
                            tmp.CreateDate = tmpnow;
                            tmp.UpdateDate = tmpnow;
                            install_locations.Add(uut.InstallLocation?.Trim());
                            newDictionaries.Add(tmp);
                        }
                    }
                    if (!String.IsNullOrEmpty(uut.InstallMode?.Trim()))
                    {
                        if (!install_modes.Contains(uut.InstallMode?.Trim()))
                        {
                            SystemDictionary tmp = new SystemDictionary();
                            tmp.Value = uut.InstallMode?.Trim();
                            tmp.Category = DictionaryCategory.InstallMode.TypeName;
                            tmp.Operator = _App.LoginUser;
                            DateTime tmpnow = DateTime.Now;
                            tmp.ID = Cal2Guid.NewGuid();
                            tmp.CreateDate = tmpnow;
                            tmp.UpdateDate = tmpnow;
                            install_modes.Add(uut.InstallMode?.Trim());
                            newDictionaries.Add(tmp);
                        }
                    }
                    if (!String.IsNullOrEmpty(uut.ConnectionType?.Trim()))
                    {
                        if (!connection_types.Contains(uut.ConnectionType?.Trim()))
                        {
                            SystemDictionary tmp = new SystemDictionary();
                            tmp.Value = uut.ConnectionType?.Trim();
                            tmp.UUTTypeID = uut.UUTTypeID;
                            tmp.Category = DictionaryCategory.ConnectionType.TypeName;
                            tmp.Operator = _App.LoginUser;
                            DateTime tmpnow = DateTime.Now;
                            tmp.ID = Cal2Guid.NewGuid();
                            tmp.CreateDate = tmpnow;
                            tmp.UpdateDate = tmpnow;
                            connection_types.Add(uut.ConnectionType?.Trim());
                            newDictionaries.Add(tmp);
                        }
                    }
                    if (!String.IsNullOrEmpty(uut.OtherInformation?.Trim()))
                    {
                        if (!otherInformations.Contains(uut.OtherInformation?.Trim()))
                        {
                            SystemDictionary tmp = new SystemDictionary();
                            tmp.Value = uut.OtherInformation?.Trim();
                            tmp.UUTTypeID = uut.UUTTypeID;
                            tmp.Category = DictionaryCategory.OtherInformation.TypeName;
                            tmp.Operator = _App.LoginUser;
                            DateTime tmpnow = DateTime.Now;
                            tmp.ID = Cal2Guid.NewGuid();
                            tmp.CreateDate = tmpnow;
                            tmp.UpdateDate = tmpnow;	
                            otherInformations.Add(uut.OtherInformation?.Trim());
                            newDictionaries.Add(tmp);
                        }
                    }
                }

                //添加字典项
                if (newDictionaries.Count > 0)
                {
                    // Entries are only added to the context here. They reach the database when the
                    // caller calls SaveChanges, and are lost if the caller does not commit.
                    ctx.SystemDictionaries.AddRange(newDictionaries);
                }

            }
            // Returns true whether or not anything was added, including for a null or empty list.
            return true;
        }

        /// <summary>
        /// A device counts as complete when it has a non-blank Name and a UUTTypeID greater than
        /// zero. For example, Name "X" with type 3 is complete, while type 0 or a missing type is
        /// not.
        /// </summary>
        private static bool IsDutInfoComplete(UUT uut)
        {
            return uut != null
                && !string.IsNullOrWhiteSpace(uut.Name)
                && uut.UUTTypeID.HasValue
                && uut.UUTTypeID.Value > 0;
        }

        /// <summary>
        /// Only devices with no status, or with the Unknow status, get a status when they are new.
        /// Devices already Pending or PendingCompletion can be recomputed. Any other status, such
        /// as Rejected, is never overwritten.
        /// </summary>
        private static bool CanAutoSetPendingStatus(UUT uut)
        {
            if (uut == null) return false;
            if (!uut.CalStatusID.HasValue) return uut.IsNew;

            int statusID = uut.CalStatusID.Value;
            if (statusID == UUTCalStatus.Unknow.ID) return uut.IsNew;

            return statusID == UUTCalStatus.PendingCompletion.ID
                || statusID == UUTCalStatus.Pending.ID;
        }

        private static void ApplyPendingStatus(UUT uut)
        {
            if (!CanAutoSetPendingStatus(uut)) return;

            // The status chosen tracks completeness each time the device is saved. A pending
            // device whose name is cleared drops back to PendingCompletion, and it becomes Pending
            // again once the data is complete. PendingStatusSetTime is not touched here.
            uut.CalStatusID = IsDutInfoComplete(uut)
                ? UUTCalStatus.Pending.ID
                : UUTCalStatus.PendingCompletion.ID;
        }

        public static bool UpdateCalStatus(IEnumerable<string> uutIDs, UUTCalStatus status)
        {
            if (uutIDs == null) return false;

            // Null and empty IDs are dropped and duplicates are removed. If nothing is left, the
            // method returns false without opening a context.
            var targetIDs = uutIDs.Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
            if (targetIDs.Count == 0) return false;

            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Soft-deleted devices are excluded, so their status never changes, and IDs with
                // no matching row are ignored.
                var uuts = ctx.UUTs
                    .Where(t => t.IsDelete != true && targetIDs.Contains(t.UUTID))
                    .ToList();
                var now = DateTime.Now;

                foreach (var uut in uuts)
                {
                    uut.CalStatusID = status.ID;
                    // Only a change to Pending stamps PendingStatusSetTime. Every other status
                    // leaves the previous stamp in place.
                    if(status == UUTCalStatus.Pending)
                        uut.PendingStatusSetTime = now;
                    uut.UpdateDate = now;
                }

                ctx.SaveChanges();
                // The result reports whether any device matched. It does not report the row count
                // from SaveChanges.
                return uuts.Count > 0;
            }
        }

        public static bool UpdateCalStatus(string uutID, UUTCalStatus status)
        {
            // A null or empty ID is filtered out by the list overload, which then returns false.
            return UpdateCalStatus(new List<string> { uutID }, status);
        }

        public static bool Reject(string uutID)
        {
            return UpdateCalStatus(uutID, UUTCalStatus.Rejected);
        }

        /// <summary>
        /// 判断如是否存在UUT表，存在则修改，否则添加
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public static bool Save(UUT uut)
        {
            // Whether to insert or update is taken only from the entity's IsNew flag. The database
            // is not checked.
            return Save(uut, uut.IsNew);

        }

        /// <summary>
        /// 判断如是否存在UUT表，存在则修改，否则添加
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="isNew"></param>
        /// <returns></returns>
        public static bool Save(UUT uut, bool isNew)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                Cal2Context ctx = context;
                // The core Save only queues changes in the context, so the dictionary entries are
                // added to the same context before the single SaveChanges call.
                bool updateSuccess = Save(ref ctx, uut, isNew);
                if (updateSuccess)
                {
                    //uut 字典列表保存
                    SaveDictionary(ref ctx, new List<UUT>() { uut });
                    // Returns false when SaveChanges writes no rows. It also returns false when
                    // the demo limit stops the save before anything is queued.
                    return ctx.SaveChanges() > 0;
                }
                else return false;
            }
        }

        /// <summary>
        /// 判断如是否存在UUT表，存在则修改，否则添加
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="uut"></param>
        /// <returns></returns>
        private static bool Save(ref Cal2Context ctx, UUT uut)
        {
            // A device is treated as new when it is flagged new, or when the database has no row
            // with its UUTID. This check does not filter on IsDelete, so a soft-deleted row with
            // the same ID leads to an update.
            bool isNew = uut.IsNew || !ctx.UUTs.Any(t => t.UUTID == uut.UUTID);
            return Save(ref ctx, uut, isNew);
        }

        /// <summary>
        /// 保存UUT
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="uut"></param>
        /// <param name="isNew">新对象</param>
        /// <returns></returns>
        private static bool Save(ref Cal2Context ctx, UUT uut, bool isNew)
        {
            // The status is set before the device is attached, so both the insert and the update
            // write the recomputed value.
            ApplyPendingStatus(uut);
            //新对象
            if (isNew)
            {
                // In the sales demo build, a new device is refused once the count of non-deleted
                // devices in the database reaches UUT_LIMIT_NUMBERS. The user sees the limit
                // message, and false stops the caller's batch.
                if (ACalProductInfo.IsSalesDemoVersion)
                {
                    int uut_count = ctx.UUTs.Count(t => t.IsDelete != true);
                    if (uut_count >= ACalProductInfo.UUT_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoUUTLimitNmubers();
                        return false;
                    }

                }
            }
            #region UUTCategory
            // Empty-string foreign keys become null, so an unset key is not stored as an empty ID.
            if (uut.NewCategoryID == String.Empty) uut.NewCategoryID = null;
            if (uut.NewCustomerID == String.Empty) uut.NewCustomerID = null;

            // Category resolution has three cases. A named category is reused by name or created.
            // Otherwise a category given only by ID is looked up. Otherwise the category with ID
            // "1" is used.
            if (uut.UUTCategory!=null && !String.IsNullOrEmpty(uut.UUTCategory.Name))
            {
                var tempNow = DateTime.Now;
                //查看Category表中是否已经存在名称为Name的型号，如果存在直接引用，如果不存在则新建并插入到Category表
                UUTCategory ctg = ctx.UUTCategories.FirstOrDefaultInLocalOrDb(t => t.Name == uut.UUTCategory.Name && t.IsDelete != true);
                if (ctg!=null)
                {
                    uut.UUTCategory = ctg;
                }
                else
                {
                    // A category with no match gets a fresh ID and timestamps and is queued for
                    // insert together with the device.
                    uut.UUTCategory.NewCategoryID = Cal2Guid.NewGuid();
                    uut.UUTCategory.CreateDate = uut.UUTCategory.UpdateDate = tempNow;
                    ctx.UUTCategories.Add(uut.UUTCategory);
                }
            }
            else if (uut.UUTCategory != null && !String.IsNullOrEmpty(uut.UUTCategory.NewCategoryID))
            {
                // The result is null if no category has that ID; the device is then saved
                // without a category.
                uut.UUTCategory = ctx.UUTCategories.FirstOrDefault(t => t.NewCategoryID == uut.UUTCategory.NewCategoryID);

            }
            else
            {
                uut.UUTCategory = ctx.UUTCategories.FirstOrDefault(t => t.NewCategoryID == "1");

            }
            // The foreign key is copied from the resolved navigation property, so it is null if
            // none of the lookups found a category.
            uut.NewCategoryID = uut.UUTCategory?.NewCategoryID;
            #endregion
            #region Customer
            //CustomerID
            if (uut.Customer != null && !String.IsNullOrEmpty(uut.Customer.Name))
            {
                var tempNow = DateTime.Now;
                //查看Customer表中是否已经存在名称为Name的型号，如果存在直接引用，如果不存在则新建并插入到Customer表
                Customer cus = ctx.Customers.FirstOrDefaultInLocalOrDb(t => t.Name == uut.Customer.Name && t.IsDelete != true);
                if (cus != null)
                {
                    bool isUpdate = false;
                    if (cus.Address != uut.Customer.Address)
                    {
                        cus.Address = uut.Customer.Address;
                        isUpdate = true;
                    }
                    if (isUpdate)
                    {
                        cus.UpdateDate = tempNow;
                        ctx.Update(uut.Customer.NewCustomerID, cus);
                    }
                    uut.Customer = cus;
                }
                else
                {
                    uut.Customer.NewCustomerID = Cal2Guid.NewGuid();
                    uut.Customer.CreateDate = uut.Customer.UpdateDate = tempNow;
                    ctx.Customers.Add(uut.Customer);
                }
                // Set in both branches, so the key points either to the reused customer or to the
                // newly created one.
                uut.NewCustomerID = uut.Customer.NewCustomerID;
            }
            else if (!string.IsNullOrEmpty(uut.CustomerText))
            {
                // When only free text is given, a matching non-deleted customer is attached to the
                // device. If none matches, no customer is created, and NewCustomerID is not
                // changed in this branch.
                Customer cuu = ctx.Customers.FirstOrDefaultInLocalOrDb(t => t.Name == uut.CustomerText && t.IsDelete != true);
                if (cuu != null) uut.Customer = cuu;
            }
            #endregion

            if (isNew)
            {
                // An ID supplied by the caller, such as one copied from an existing record during
                // import, is kept. A new ID is generated only when it is empty.
                if (String.IsNullOrEmpty(uut.UUTID))
                {
                    uut.UUTID = Cal2Guid.NewGuid();
                }

                ctx.Entry(uut).State = EntityState.Added;
                // For a new device, any incoming template flag of true is cleared. The flag ends
                // up true only when IsDutModel is set, and otherwise stays null.
                if (uut.IsTemplate == true)
                {
                    uut.IsTemplate = null;
                }
                if (uut.IsDutModel)
                {
                    uut.IsTemplate = true;
                }
                ctx.UUTs.Add(uut);
            }
            else
            {
                // Existing devices are written through the context's Update helper, keyed by
                // UUTID.
                ctx.Update(uut.UUTID, uut);
            }
            // The only false result from this method is the demo-limit case above.
            return true;
        }
        /// <summary>
        /// 批量保存
        /// </summary>
        /// <param name="duts"></param>
        /// <returns></returns>
        public static bool SaveImportedDuts(IEnumerable<UUT> duts)
        {
            // The whole batch shares one context, so all devices and dictionary entries are
            // committed together by one SaveChanges call, or none of them are.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                Cal2Context ctx = context;
                bool updateSuccess = true;
                try
                {
                    foreach (var uut in duts)
                    {
                        // Save(ref ctx, uut) decides insert or update for each device by its flag
                        // or by whether its ID exists.
                        updateSuccess = Save(ref ctx, uut);
                        //如果有任何一条保存失败则中断
                        if (!updateSuccess) break;
                    }
                    //uut 字典列表保存
                    SaveDictionary(ref ctx, duts != null ? duts.ToList() : null);
                }
                catch (Exception)
                {
                    // Any exception, including one from a null duts, makes the batch fail without
                    // committing.
                    updateSuccess = false;
                }


                bool saveSuccess = false;
                //只要有一条数据保存失败则不提交
                if (updateSuccess)
                    saveSuccess = ctx.SaveChanges() > 0;
                // Returns true only when every device was queued successfully and SaveChanges
                // wrote at least one row.
                return saveSuccess;
            }

        }

        public static bool PagingSaveImportedDuts(IEnumerable<UUT> duts)
        {
            int eachPageCount = ITEMS_COUNT_PER_PAGE;
            int total = duts.Count();
            // The page count is rounded up. For example, 250 devices with 100 per page gives 2.5,
            // so 3 pages: 0–99, 100–199 and 200–249.
            double pageCountTemp = total / (eachPageCount * 1.0);
            int pageCount = (int)Math.Ceiling(pageCountTemp);
            bool updateSuccess = true;
            // Each page is committed on its own by SaveImportedDuts. If a later page fails, the
            // earlier pages stay saved and the loop stops. With zero devices there are no pages,
            // and the method returns true.
            for (int pageIndex = 0; pageIndex < pageCount; pageIndex++)
            {
                // duts is enumerated again for Count and for each page, so the sequence must give
                // the same items in the same order each time it is enumerated.
                IEnumerable<UUT> currentDuts = duts.Skip((eachPageCount * pageIndex)).Take(eachPageCount);
                updateSuccess = UUTDAO.SaveImportedDuts(currentDuts);
                //只要有一条数据保存失败则不提交
                if (!updateSuccess) break;

            }
            return updateSuccess;
        }

        /// <summary>
        /// 保存数据，如果存在则更新，否则添加
        /// </summary>
        /// <param name="duts"></param>
        /// <param name="uniqueNoType"></param>
        /// <returns></returns>
        public static bool SaveOrUpdateImportedDuts(IEnumerable<UUT> duts, UUTUniqueNumberType uniqueNoType)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // ctx is only used to look up existing devices. All writes are queued on
                // unitOfWork, which is committed once at the end.
                Cal2Context unitOfWork = Cal2Context.CreateInstance(false);
                 bool updateSuccess = true;
                foreach (var uut in duts)
                {
                    // Null entries are skipped rather than failing the batch.
                    if (uut == null) continue;
                    UUT existUUT = null;
                    // The match runs against non-deleted devices on the field picked by
                    // uniqueNoType. For any value not listed below, only the deletion filter
                    // applies, and the most recently updated device is matched.
                    var target = ctx.UUTs.Where(t => t.IsDelete != true);

                    if (uniqueNoType == UUTUniqueNumberType.FactoryNo) target = target.Where(t => t.FactoryNo.Equals(uut.FactoryNo));
                    else if (uniqueNoType == UUTUniqueNumberType.SampleNo) target = target.Where(t => t.SampleNo.Equals(uut.SampleNo));
                    else if (uniqueNoType == UUTUniqueNumberType.ConsignationNo) target = target.Where(t => t.ConsignationNo.Equals(uut.ConsignationNo));
                    else if (uniqueNoType == UUTUniqueNumberType.ReserveNoOne) target = target.Where(t => t.ReserveNoOne.Equals(uut.ReserveNoOne));
                    else if (uniqueNoType == UUTUniqueNumberType.ReserveNoTwo) target = target.Where(t => t.ReserveNoTwo.Equals(uut.ReserveNoTwo));
                    else if (uniqueNoType == UUTUniqueNumberType.UUTID) target = target.Where(t => t.UUTID.Equals(uut.UUTID));

                    // When several devices share the unique number, the one updated most recently
                    // is chosen.
                    existUUT = target.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (existUUT != null)
                    {
                        //使用档案中原有的唯一标识
                        uut.UUTID = existUUT.UUTID;
                        // Reusing the existing device's ID and CreateDate makes the core Save find
                        // the ID and update that record instead of inserting a new one.
                        uut.CreateDate = existUUT.CreateDate;
                        if (uut.CalProfileData == null)
                        {
                            // Calibration profile data already on file is kept when the imported
                            // device has none.
                            uut.CalProfileData = existUUT.CalProfileData;
                        }
                    }
                    else //如果不存在则创建为当前系统时间创建
                    {
                        // A device with no match gets the current time as its creation time and
                        // keeps whatever UUTID it already has.
                        uut.CreateDate = DateTime.Now;
                    }

                    uut.UpdateDate = DateTime.Now;
                    // UpdateDate is refreshed for every imported device before it is queued on the
                    // shared unit of work.
                    updateSuccess = UUTDAO.Save(ref unitOfWork, uut);

                    //只要有一条数据保存失败则不提交
                    if (!updateSuccess) break;
                }

                //uut 字典列表保存
                SaveDictionary(ref unitOfWork, duts != null ? duts.ToList() : null);

                bool saveSuccess = false;

                // Nothing is committed if any device failed. The result is also false when
                // SaveChanges writes no rows.
                if (updateSuccess) saveSuccess = unitOfWork.SaveChanges() > 0;
                return saveSuccess;
            }
        }


    }
}
