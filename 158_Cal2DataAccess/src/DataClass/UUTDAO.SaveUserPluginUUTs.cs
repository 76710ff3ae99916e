/*
 * Stores batches of device records (UUT entities) through Cal2Context, matching each incoming item
 * against stored non-deleted rows by a configurable set of unique number fields so a match updates
 * that row instead of adding another. The save methods each open their own context, stage every
 * item, call SaveDictionary and commit with a single SaveChanges, reporting success as at least
 * one row written. The import path (SaveOrUpdateImportedDuts, optionally split into pages) hands
 * per-item staging to the single-item Save. The plug-in path (SaveUserPluginUUTs) stages items
 * itself: it resolves customer and category references, inherits stored calibration profiles and
 * can queue items for a user, with GetUUTID ensuring that only the first incoming item matched to
 * a stored row takes that row's ID. The remaining methods store a serialised calibration profile
 * and look up a single record by unique numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;
using Cal2.DomainModel;

using Cal2.DataAccess;
using Cal2.Core;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using UserPlugsBase;
using UUTUniqueNumberType = UserPlugsBase.UUTUniqueNumberType;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using System.IO;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DataAccess.DataClass
{
    public partial class UUTDAO
    {

        /// <summary>
        /// Stages all given items in one context and commits them with one SaveChanges, so a
        /// failure in any item leaves the whole batch uncommitted; returns true only when the
        /// commit writes at least one row.
        /// </summary>
        public static bool SaveOrUpdateImportedDuts(IEnumerable<UUT> duts, IEnumerable<NumberSetting> uniqueNoList)
        {
            using (Cal2Context instance = Cal2Context.CreateInstance())
            {
                // context aliases the using variable because a using variable is read-only and
                // cannot be passed by ref to Save and SaveDictionary.
                Cal2Context context = instance;
                bool isSave = true;
                try
                {
                    foreach (UUT uut in duts)
                    {
                        bool flag = false;
                        // The lookup query is rebuilt for each item and narrowed by one equality
                        // filter per unique-number setting; a setting whose ID matches none of the
                        // six global settings adds no filter.
                        var query = context.UUTs.Where(t => t.IsDelete != true);
                        foreach (NumberSetting uniqueNumber in uniqueNoList)
                        {
                            string numberValue = uniqueNumber.GetDutPropertyValue<string>(uut);
                            // An empty value for any unique number skips the lookup entirely, so
                            // the item is staged with its own UUTID and CreateDate unchanged.
                            if (string.IsNullOrEmpty(numberValue))
                            {
                                flag = true;
                                break;
                            }
                            else if (uniqueNumber.ID == GlobalParam.Instance.FactoryNoSetting.ID)
                                query = query.Where(t => t.FactoryNo.Equals(numberValue));
                            else if (uniqueNumber.ID == GlobalParam.Instance.SampleNoSetting.ID)
                                query = query.Where(t => t.SampleNo.Equals(numberValue));
                            else if (uniqueNumber.ID == GlobalParam.Instance.ConsignationNoSetting.ID)
                                query = query.Where(t => t.ConsignationNo.Equals(numberValue));
                            else if (uniqueNumber.ID == GlobalParam.Instance.ReserveNoOneSetting.ID)
                                query = query.Where(t => t.ReserveNoOne.Equals(numberValue));
                            else if (uniqueNumber.ID == GlobalParam.Instance.ReserveNoTwoSetting.ID)
                                query = query.Where(t => t.ReserveNoTwo.Equals(numberValue));
                            else if (uniqueNumber.ID == GlobalParam.Instance.DUTNoSetting.ID)
                                query = query.Where(t => t.DUTNo.Equals(numberValue));
                        }
                        if (!flag)
                        {
                            // On a match the stored row's ID and creation date are copied onto the
                            // incoming item, so Save stages it against that row and the original
                            // creation date is kept.
                            UUT tmpUUT = query.FirstOrDefault();
                            if (tmpUUT != null)
                            {
                                uut.UUTID = tmpUUT.UUTID;
                                uut.CreateDate = tmpUUT.CreateDate;
                            }
                        }
                        // A false result stops the loop and, through isSave, blocks the commit;
                        // SaveDictionary below still runs, but what it stages is dropped with the
                        // context.
                        isSave = UUTDAO.Save(ref context, uut);
                        if (!isSave)
                        {
                            break;
                        }
                    }
                    // An exception while staging sets isSave to false, so nothing staged is
                    // committed.
                    UUTDAO.SaveDictionary(ref context, duts != null ? duts.ToList() : null);
                }
                catch (Exception)
                {
                    isSave = false;
                }

                bool result = false;
                if (isSave)
                    result = context.SaveChanges() > 0;
                return result;
            }
        }

        /// <summary>
        /// Splits the items into pages of ITEMS_COUNT_PER_PAGE and saves each page through
        /// SaveOrUpdateImportedDuts in its own context and commit, so pages before a failing one
        /// stay saved. Stops at the first page that returns false, including a page whose commit
        /// writes no rows; an empty input runs no page and returns true.
        /// </summary>
        public static bool PagingSaveOrUpdateImportedDuts(IEnumerable<UUT> duts, IEnumerable<NumberSetting> uniqueNoList)
        {
            int pageSize = ITEMS_COUNT_PER_PAGE;
            int totalCount = duts.Count();
            double pageCount = (double)totalCount / pageSize;
            // Rounds the page count up so a partial last page is included: with a page size of
            // 100, 250 items give 2.5 and so 3 pages, the last holding 50 items.
            int totalPage = (int)Math.Ceiling(pageCount);
            bool result = true;
            for (int i = 0; i < totalPage; i++)
            {
                // Skip and Take enumerate duts again for every page, so the sequence must yield
                // the same items in the same order each time.
                IEnumerable<UUT> tempDuts = duts.Skip(pageSize * i).Take(pageSize);
                result = UUTDAO.SaveOrUpdateImportedDuts(tempDuts, uniqueNoList);
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Saves all items in one context; the per-item results are ignored and the return
        /// reports whether SaveChanges wrote any rows, or false without saving when staging throws.
        /// </summary>
        public static bool Save(List<UUT> uuts)
        {
            using (Cal2Context instance = Cal2Context.CreateInstance())
            {
                Cal2Context context = instance;
                try
                {
                    // A null list throws at this foreach inside the try, which is caught and
                    // reported as false.
                    foreach(UUT uut in uuts)
                    {
                        UUTDAO.Save(ref context, uut);
                    }
                    UUTDAO.SaveDictionary(ref context, uuts != null ? uuts.ToList() : null);
                }
                catch (Exception)
                {
                    return false;
                }

                int flag = instance.SaveChanges();
                return flag > 0;
            }
        }

#region UserPlugin Save UUT

    /// <summary>
    /// 根据唯一值检查UUT是否已经存储在数据库中
    /// </summary>
        public static bool SaveUserPluginUUTs(ObservableCollection<UUT> uutList, List<UUTUniqueNumberType> uniqueNoList, bool isAddToCalList, string userID)
        {
            // Stages every plug-in item in one context and commits once at the end; there is no
            // try/catch here, so any exception from staging or from SaveChanges reaches the
            // caller.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // dbContext aliases the using variable only so it can be passed by ref to
                // SaveDictionary.
                Cal2Context dbContext = context;
                // Shared across all items of this call and filled by GetUUTID with the unique
                // values of stored rows already matched.
                Dictionary<UUTUniqueNumberType, List<string>> uniqueNoDic = new Dictionary<UUTUniqueNumberType, List<string>>();
                foreach (UUT uut in uutList)
                {
                    UUT tmpUUT = null;
                    var query = context.UUTs.Where(t => t.IsDelete != true);
                    // With a null or empty type list no lookup runs and tmpUUT stays null, so the
                    // item is never matched to a stored row.
                    if (uniqueNoList != null && uniqueNoList.Count > 0)
                    {
                        foreach (UserPlugsBase.UUTUniqueNumberType numberType in uniqueNoList)
                        {
                            if (numberType == UUTUniqueNumberType.FactoryNo) query = query.Where(t => t.FactoryNo.Equals(uut.FactoryNo));
                            else if (numberType == UUTUniqueNumberType.SampleNo) query = query.Where(t => t.SampleNo.Equals(uut.SampleNo));
                            else if (numberType == UUTUniqueNumberType.ConsignationNo) query = query.Where(t => t.ConsignationNo.Equals(uut.ConsignationNo));
                            else if (numberType == UUTUniqueNumberType.ReserveNoOne) query = query.Where(t => t.ReserveNoOne.Equals(uut.ReserveNoOne));
                            else if (numberType == UUTUniqueNumberType.ReserveNoTwo) query = query.Where(t => t.ReserveNoTwo.Equals(uut.ReserveNoTwo));
                            else if (numberType == UUTUniqueNumberType.UUTID) query = query.Where(t => t.UUTID.Equals(uut.UUTID));
                        }

                        tmpUUT = query.FirstOrDefault();
                    }

                    if (tmpUUT != null)
                    {
                        // Example: two incoming items both match the stored row with FactoryNo
                        // "A"; the first gets that row's UUTID and records "A", the second finds
                        // "A" already recorded and gets an empty ID. CreateDate is copied only
                        // when the row's ID was taken.
                        uut.UUTID = GetUUTID(tmpUUT, uniqueNoList, uniqueNoDic);
                        if (uut.UUTID == tmpUUT.UUTID) uut.CreateDate = tmpUUT.CreateDate;
                        // A stored calibration profile is inherited only when the item brings
                        // none; for pressure instruments both pressure ranges must also be
                        // non-null, non-empty and equal, otherwise the item keeps a null profile.
                        if (uut.CalProfileData == null)
                        {
                            if (uut.UUTClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                            {
                                if (uut.PressureRange != null && tmpUUT.PressureRange != null
                                    && !uut.PressureRange.IsEmpty() && !tmpUUT.PressureRange.IsEmpty() && uut.PressureRange.Equals(tmpUUT.PressureRange))
                                {
                                    uut.CalProfileData = tmpUUT.CalProfileData;
                                }
                            }
                            else
                            {
                                uut.CalProfileData = tmpUUT.CalProfileData;
                            }
                        }
                    }

                    if (uut.Customer != null)
                    {
                        string tmpCustomerName = uut.Customer.Name;
                        // Reuses the most recently updated non-deleted customer with the same
                        // name; otherwise the item's own customer is added, keyed by the item's
                        // NewCustomerID or a fresh one, with current timestamps.
                        Customer tmpCustomer = context.Customers
                            .WhereInLocalOrDb(t => t.Name == uut.Customer.Name && t.IsDelete != true)
                                .OrderByDescending(c=>c.UpdateDate)
                                    .FirstOrDefault();
                        if (tmpCustomer != null)
                        {
                            uut.Customer = tmpCustomer;
                            uut.NewCustomerID = tmpCustomer.NewCustomerID;
                            uut.IsDelete = false;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(uut.NewCustomerID))
                            {
                                uut.NewCustomerID = Cal2Guid.NewGuid();
                            }
                            uut.Customer.CreateDate = uut.Customer.UpdateDate = DateTime.Now;
                            uut.Customer.NewCustomerID = uut.NewCustomerID;
                            context.Customers.Add(uut.Customer);
                        }
                    }

                    if (uut.NewCategoryID == string.Empty) uut.NewCategoryID = null;
                    // Category resolution order: by name, reusing a non-deleted match or adding
                    // the item's category with a new ID; else by the ID on the item's category;
                    // else the fallback below.
                    if (uut.UUTCategory != null && !string.IsNullOrEmpty(uut.UUTCategory.Name))
                    {
                        DateTime createDate = DateTime.Now;
                        UUTCategory category = context.UUTCategories.FirstOrDefaultInLocalOrDb(
                            t => t.Name == uut.UUTCategory.Name && t.IsDelete != true);
                        if (category != null)
                        {
                            uut.UUTCategory = category;
                        }
                        else
                        {
                            uut.UUTCategory.NewCategoryID = Cal2Guid.NewGuid();
                            uut.UUTCategory.CreateDate = uut.UUTCategory.UpdateDate = createDate;

                            context.UUTCategories.Add(uut.UUTCategory);
                        }
                    }
                    else if (uut.UUTCategory != null && !string.IsNullOrEmpty(uut.UUTCategory.NewCategoryID))
                    {
                        // If no stored category has that ID, the item ends up with no category.
                        uut.UUTCategory = context.UUTCategories.FirstOrDefault(
                                t => t.NewCategoryID == uut.UUTCategory.NewCategoryID);
                    }
                    else
                    {
                        // With neither a name nor an ID, the item falls back to the category whose
                        // ID is "1"; if that row is absent, the item is saved without a category.
                        uut.UUTCategory = context.UUTCategories.FirstOrDefault(t => t.NewCategoryID == "1");
                    }
                    // Keeps the foreign-key property in step with whichever category was resolved,
                    // or null when none was.
                    uut.NewCategoryID = uut.UUTCategory?.NewCategoryID;
                    UUTDAO.ApplyPendingStatus(uut);
                    if (uut.IsNew)
                    {
                        // New items always get a fresh UUTID here, replacing any ID assigned
                        // earlier in this loop.
                        uut.UUTID = Cal2Guid.NewGuid();
                        DbEntityEntry<UUT> entry = context.Entry<UUT>(uut);
                        entry.State = System.Data.Entity.EntityState.Added;
                        context.UUTs.Add(uut);
                    }
                    else
                    {
                        context.Update(uut.UUTID, uut);
                    }

                    if (isAddToCalList)
                    {
                        // Adds the item to the user's queue at most once: when the database
                        // already holds a queue row for this user and UUTID, nothing new is
                        // staged.
                        MyUUTTestQueueItem isAdd = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == userID && t.UUTID == uut.UUTID);
                        if (isAdd == null)
                        {
                            isAdd = new MyUUTTestQueueItem() { NewUserID = userID, UUTID = uut.UUTID, AddQueuTime = DateTime.Now };
                            context.MyUUTTestQueues.Add(isAdd);
                        }
                    }

                }

                // SaveDictionary runs after all items are staged, then one SaveChanges commits
                // items, customers, categories and queue rows together; the result is true when
                // any row was written.
                UUTDAO.SaveDictionary(ref dbContext, uutList != null ? uutList.ToList() : null);
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Decides whether the matched row may give its ID to the current item. Each listed type
        /// whose value on that row is not yet recorded gets recorded and marks the match usable;
        /// the row's UUTID is returned if at least one value was new, and an empty string only when
        /// every value was already recorded by an earlier item in the same call.
        /// </summary>
        private static string GetUUTID(UUT tmpUUT, List<UUTUniqueNumberType> uniqueNoList,
            Dictionary<UUTUniqueNumberType, List<string>> uniqueNoDic)
        {
            bool isNew = true;
            foreach (UUTUniqueNumberType numberType in uniqueNoList)
            {
                if (numberType == UUTUniqueNumberType.FactoryNo)
                {
                    // Creates the value list for a type on first use; every branch below repeats
                    // this pattern for its own field.
                    if (!uniqueNoDic.Keys.Contains(UUTUniqueNumberType.FactoryNo)) uniqueNoDic.Add(UUTUniqueNumberType.FactoryNo, new List<string>());
                    if (!uniqueNoDic[UUTUniqueNumberType.FactoryNo].Contains(tmpUUT.FactoryNo))
                    {
                        uniqueNoDic[UUTUniqueNumberType.FactoryNo].Add(tmpUUT.FactoryNo);
                        isNew = false;
                    }
                }
                else if (numberType == UUTUniqueNumberType.SampleNo)
                {
                    if (!uniqueNoDic.Keys.Contains(UUTUniqueNumberType.SampleNo)) uniqueNoDic.Add(UUTUniqueNumberType.SampleNo, new List<string>());
                    if (!uniqueNoDic[UUTUniqueNumberType.SampleNo].Contains(tmpUUT.SampleNo))
                    {
                        uniqueNoDic[UUTUniqueNumberType.SampleNo].Add(tmpUUT.SampleNo);
                        isNew = false;
                    }
                }
                else if (numberType == UUTUniqueNumberType.ConsignationNo)
                {
                    if (!uniqueNoDic.Keys.Contains(UUTUniqueNumberType.ConsignationNo)) uniqueNoDic.Add(UUTUniqueNumberType.ConsignationNo, new List<string>());
                    if (!uniqueNoDic[UUTUniqueNumberType.ConsignationNo].Contains(tmpUUT.ConsignationNo))
                    {
                        uniqueNoDic[UUTUniqueNumberType.ConsignationNo].Add(tmpUUT.ConsignationNo);
                        isNew = false;
                    }
                }
                else if (numberType == UUTUniqueNumberType.ReserveNoOne)
                {
                    if (!uniqueNoDic.Keys.Contains(UUTUniqueNumberType.ReserveNoOne)) uniqueNoDic.Add(UUTUniqueNumberType.ReserveNoOne, new List<string>());
                    if (!uniqueNoDic[UUTUniqueNumberType.ReserveNoOne].Contains(tmpUUT.ReserveNoOne))
                    {
                        uniqueNoDic[UUTUniqueNumberType.ReserveNoOne].Add(tmpUUT.ReserveNoOne);
                        isNew = false;
                    }
                }
                else if (numberType == UUTUniqueNumberType.ReserveNoTwo)
                {
                    if (!uniqueNoDic.Keys.Contains(UUTUniqueNumberType.ReserveNoTwo)) uniqueNoDic.Add(UUTUniqueNumberType.ReserveNoTwo, new List<string>());
                    if (!uniqueNoDic[UUTUniqueNumberType.ReserveNoTwo].Contains(tmpUUT.ReserveNoTwo))
                    {
                        uniqueNoDic[UUTUniqueNumberType.ReserveNoTwo].Add(tmpUUT.ReserveNoTwo);
                        isNew = false;
                    }
                }
                else if (numberType == UUTUniqueNumberType.UUTID)
                {
                    if (!uniqueNoDic.Keys.Contains(UUTUniqueNumberType.UUTID)) uniqueNoDic.Add(UUTUniqueNumberType.UUTID, new List<string>());
                    if (!uniqueNoDic[UUTUniqueNumberType.UUTID].Contains(tmpUUT.UUTID))
                    {
                        uniqueNoDic[UUTUniqueNumberType.UUTID].Add(tmpUUT.UUTID);
                        isNew = false;
                    }
                }
            }
            return !isNew ? tmpUUT?.UUTID : string.Empty;
        }
        #endregion

        /// <summary>
        /// Serialises the profile and stores the bytes on the UUT with the given ID, with no
        /// IsDelete filter on the lookup. Returns false when no row has that ID, the profile is
        /// null, serialisation yields no stream, or the save writes no rows.
        /// </summary>
        public static bool UpdateCalProfile(string uutID, CalibrationProfileBase profile)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                UUT uut = context.UUTs.FirstOrDefault(t => t.UUTID.Equals(uutID));
                if (uut == null) return false;

                if (profile != null)
                {
                    using (MemoryStream stream = SerializerFactory.BinarySerialize(profile))
                    {
                        if (stream != null)
                        {
                            uut.CalProfileData = stream.GetBuffer();
                            return context.SaveChanges() > 0;
                        }
                    }
                }

                return false;
            }
        }


        /// <summary>
        /// Finds a non-deleted record of the same UUT type as the given item whose listed unique
        /// numbers equal the item's; an empty type list matches any non-deleted record of that
        /// type.
        /// </summary>
        public static UUT GetUserUUTByUniqueNumberType(List<UUTUniqueNumberType> uniqueNoTypeList, UUT uut)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                UUT result = null;
                var query = context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == uut.UUTTypeID);
                foreach (UserPlugsBase.UUTUniqueNumberType numberType in uniqueNoTypeList)
                {
                    if (numberType == UUTUniqueNumberType.FactoryNo) query = query.Where(t => t.FactoryNo.Equals(uut.FactoryNo));
                    else if (numberType == UUTUniqueNumberType.SampleNo) query = query.Where(t => t.SampleNo.Equals(uut.SampleNo));
                    else if (numberType == UUTUniqueNumberType.ConsignationNo) query = query.Where(t => t.ConsignationNo.Equals(uut.ConsignationNo));
                    else if (numberType == UUTUniqueNumberType.ReserveNoOne) query = query.Where(t => t.ReserveNoOne.Equals(uut.ReserveNoOne));
                    else if (numberType == UUTUniqueNumberType.ReserveNoTwo) query = query.Where(t => t.ReserveNoTwo.Equals(uut.ReserveNoTwo));
                    else if (numberType == UUTUniqueNumberType.UUTID) query = query.Where(t => t.UUTID.Equals(uut.UUTID));
                }

                // Load pulls every matching row into this new context, and since nothing else is
                // tracked, Local holds only those rows; the first one is returned, or null when
                // none match.
                query.Load();
                result = context.UUTs.Local.FirstOrDefault();
                return result;
            }
        }

        /// <summary>
        /// Looks up by one unique number without the IsDelete or type filters used above, so
        /// deleted records can be returned; a type not handled by these branches leaves the result
        /// null, and with several matches the query fixes no order.
        /// </summary>
        public static UUT GetUserUUTByUniqueNumberType(UUTUniqueNumberType uniqueNoType, string uniqueNoValue)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                UUT result = null;
                if (uniqueNoType == UUTUniqueNumberType.FactoryNo) result = context.UUTs.FirstOrDefault(t => t.FactoryNo.Equals(uniqueNoValue));
                else if (uniqueNoType == UUTUniqueNumberType.SampleNo) result = context.UUTs.FirstOrDefault(t => t.SampleNo.Equals(uniqueNoValue));
                else if (uniqueNoType == UUTUniqueNumberType.ConsignationNo) result = context.UUTs.FirstOrDefault(t => t.ConsignationNo.Equals(uniqueNoValue));
                else if (uniqueNoType == UUTUniqueNumberType.ReserveNoOne) result = context.UUTs.FirstOrDefault(t => t.ReserveNoOne.Equals(uniqueNoValue));
                else if (uniqueNoType == UUTUniqueNumberType.ReserveNoTwo) result = context.UUTs.FirstOrDefault(t => t.ReserveNoTwo.Equals(uniqueNoValue));
                else if (uniqueNoType == UUTUniqueNumberType.UUTID) result = context.UUTs.FirstOrDefault(t => t.UUTID.Equals(uniqueNoValue));
                return result;
            }
        }

    }
}
