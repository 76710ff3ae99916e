/*
 * Builds lookup lists for UUT entry and enforces the configurable uniqueness of six UUT
 * identifiers: factory, sample, consignation, two reserve numbers and DUT number. The manufacturer
 * list is read from the system dictionary first; otherwise it is rebuilt from UUT rows plus
 * grouped calibration data, and the rebuilt list is written back to the dictionary. The group
 * lists (categories, customers, input signals, tolerances) come straight from non-deleted UUTs
 * through a fresh context. IsUniqueCheck compares one UUT against stored, non-deleted,
 * non-template UUTs, and IsUniqueList looks for clashes inside a batch. Both skip all work unless
 * IsUniqueValid finds at least one identifier setting in GlobalParam that is both in use and
 * marked unique. Both report clashes through a boolean and a list of field labels.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Text;

namespace Cal2.DataAccess.DataClass
{
    public partial class UUTDAO
    {
        /// <summary> 
        /// 获取不重复的厂商
        /// </summary>
        /// <param name="uutManufacturerNameList"></param>
        /// <returns></returns>
        public static bool GetUUTManufacturerNameList(out ObservableCollection<string> uutManufacturerNameList)
        {
            // Dictionary values for the manufacturer category act as a cache; the database scan
            // below only runs when this cache is empty and dictionary synchronisation is on.
            var managerList = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.Manufacturer.TypeName);
            // The && binds tighter than the ||, so this reads (cache non-empty) OR (sync off).
            // With _SynchronizeDicData false, the dictionary result is returned as-is even when it
            // is null or empty, and no scan happens.
            if (managerList != null && managerList.Count > 0 || _SynchronizeDicData == false)
            {
                // The caller receives the dictionary collection itself, and the method reports
                // success.
                uutManufacturerNameList = managerList;
                return true;
            }
            // A fresh context is opened and disposed within this call. The flag passed to
            // CreateInstance is the same false used by every method here.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Starts as an empty collection so the out parameter is still assigned when the
                // rebuilt list ends up empty.
                uutManufacturerNameList = new ObservableCollection<string>();
                // Distinct manufacturer names of UUTs not flagged as deleted. IsDelete != true
                // also keeps rows whose flag is null or false.
                var uutManufacturerList = context.UUTs
                                          .Where(t => t.IsDelete != true)
                                          .Select(t => t.ManufacturerName)
                                          .Distinct().OrderBy(n => n).ToList();

                // bl records whether the raw distinct list from the UUT table alone exceeded 5000
                // names, measured before the merge and cleanup below.
                bool bl = false;
                if (uutManufacturerList != null && uutManufacturerList.Count > 5000)
                {
                    bl = true;
                }
                // Merges in the values that CalibrationDataQueryHelper groups under the
                // "UUTManufacturer" field, so the list covers names seen in calibration data as
                // well as UUT rows.
                uutManufacturerList.AddRange(CalibrationDataQueryHelper.Instance.GetGroupByField("UUTManufacturer"));

                // Cleanup after the merge: empty or null entries are dropped, the rest are
                // trimmed, then de-duplicated and sorted. For example, {"X ", "X", null, "B"}
                // becomes {"B", "X"}, because trimming runs before Distinct.
                uutManufacturerList = uutManufacturerList.Where(t => !string.IsNullOrEmpty(t)).Select(t => t?.Trim()).Distinct().OrderBy(n => n).ToList();

                // Only a non-empty cleaned list replaces the empty collection and is written to
                // the dictionary. Later calls then take the early return above.
                if (uutManufacturerList != null && uutManufacturerList.Count > 0)
                {
                    uutManufacturerNameList = new ObservableCollection<string>(uutManufacturerList);
                    // BatchAdd stores the cleaned names under the manufacturer category, which is
                    // the same key read at the start of the method.
                    SystemDictionaryDAO.BatchAdd(uutManufacturerList, DictionaryCategory.Manufacturer.TypeName);
                }
                else
                {
                    // With an empty cleaned list, the out collection stays empty. A single
                    // localized default entry is added to the dictionary only when the raw UUT
                    // list had been over 5000 names.
                    if (bl)
                    {
                        SystemDictionaryDAO.BatchAdd(new List<string>() { LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEFAULT") }, DictionaryCategory.Manufacturer.TypeName);
                    }
                }
                // Both branches report success; an empty result still returns true.
                return true;
            }
        }

        /// <summary>
        /// 获取UUT对应的各种组合 
        /// </summary>
        /// <param name="uutCategoryList"></param>
        /// <param name="uutCustomerList"></param>
        /// <param name="uutInputSignalList"></param>
        /// <param name="uutToleranceList"></param>
        /// <returns></returns>
        public static bool GetUUTGroupList(out ObservableCollection<UUTCategory> uutCategoryList, out ObservableCollection<Customer> uutCustomerList,
            out ObservableCollection<string> uutInputSignalList, out ObservableCollection<string> uutToleranceList)
        {
            // Every collection is replaced or filled from one context that is disposed when the
            // method ends.
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The four out parameters are assigned up front, so each one has a value if a
                // later step does not replace it.
                uutCategoryList = new ObservableCollection<UUTCategory>();
                uutCustomerList = new ObservableCollection<Customer>();
                uutInputSignalList = new ObservableCollection<string>();
                uutToleranceList = new ObservableCollection<string>();

                // Load() fills the context's local cache with non-deleted categories ordered by
                // NewCategoryID, without returning a list.
                context.UUTCategories.Where(t => t.IsDelete != true).OrderBy(t => t.NewCategoryID).Load();
                // UUTCategoryDAO.SetResources works on the tracked entities in Local before they
                // are handed out, so its changes are visible through the returned collection.
                UUTCategoryDAO.SetResources(context.UUTCategories.Local);
                // The returned collection is the context's Local view itself, not a copy, and it
                // is still used after the context is disposed at the end of the using block.
                uutCategoryList = context.UUTCategories.Local;

                // Customers linked to non-deleted UUTs, de-duplicated by Distinct over Customer
                // entities.
                var uutCustomerLists = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true).OrderByDescending(t => t.UpdateDate)
                                     .Select(t => t.Customer).Distinct().ToList();
                if (uutCustomerLists != null) uutCustomerList = new ObservableCollection<Customer>(uutCustomerLists);

                // Distinct input-signal strings from non-deleted UUTs. It uses the same filter as
                // the customer query above and the tolerance query below.
                var inputSignals = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true).OrderByDescending(t => t.UpdateDate)
                                   .Select(t => t.InputSignalString).Distinct().ToList();
                if (inputSignals != null) uutInputSignalList = new ObservableCollection<string>(inputSignals);

                // Distinct tolerance strings, built the same way as the input signals. Each of the
                // three queries is a separate database round trip.
                var tolerances = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true).OrderByDescending(t => t.UpdateDate)
                                  .Select(t => t.ToleranceString).Distinct().ToList();
                if (tolerances != null) uutToleranceList = new ObservableCollection<string>(tolerances);

                // Always true; nothing in this method reports failure through the return value.
                return true;
            }
        }

        /// <summary>
        /// UUT的唯一性检查
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="unValidString"></param>
        /// <returns></returns>
        public static bool IsUniqueCheck(UUT uut, out ObservableCollection<string> unValidString)
        {
            // result starts true and is only ever lowered to false by a clash. unValidString
            // collects the label of each clashing field, at most once per field, because each loop
            // breaks on its first match.
            bool result = true;
            unValidString = new ObservableCollection<string>();
            //临时uut
            if (uut.IsTemporaryUUT)
            {
                // Temporary UUTs skip every uniqueness rule and pass at once with an empty clash
                // list.
                return true;
            }

            // When no identifier is both in use and unique, there is nothing to check, so the
            // method returns true without opening a database context.
            if (!IsUniqueValid())
            {
                return result;
            }
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The candidate set excludes deleted rows and templates. It is a deferred query,
                // so each foreach below runs it again and enumerates the matching UUTs from the
                // database.
                var uutList = context.UUTs.Where(t => t.IsDelete != true && t.IsTemplate != true);
                // New UUTs are compared against every stored UUT. Existing ones take the else
                // branch, which compares against their stored version so that an unchanged value
                // does not clash with itself.
                if (uut.IsNew)
                {
                    // A field is checked only when its setting is both in use and unique. The
                    // other five blocks follow the same pattern for their own field and setting.
                    if (GlobalParam.Instance.FactoryNoSetting.IsUsing && GlobalParam.Instance.FactoryNoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            // An empty value on the UUT never clashes. A match is exact,
                            // case-sensitive string equality.
                            if (!string.IsNullOrEmpty(uut.FactoryNo))
                                if (uutTemp.FactoryNo == uut.FactoryNo)
                                {
                                    result = false;
                                    // The label reported is the setting's configured Name.
                                    // IsUniqueList uses localized strings for most fields instead.
                                    unValidString.Add(GlobalParam.Instance.FactoryNoSetting.Name);
                                    break;
                                }
                        }

                    // Same rule for SampleNo: the first equal stored value adds the sample-number
                    // label and stops scanning.
                    if (GlobalParam.Instance.SampleNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(uut.SampleNo))
                                if (uutTemp.SampleNo == uut.SampleNo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.SampleNoSetting.Name);
                                    break;
                                }
                        }

                    // Same rule for ConsignationNo.
                    if (GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(uut.ConsignationNo))
                                if (uutTemp.ConsignationNo == uut.ConsignationNo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.ConsignationNoSetting.Name);
                                    break;
                                }
                        }

                    // Same rule for ReserveNoOne.
                    if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(uut.ReserveNoOne))
                                if (uutTemp.ReserveNoOne == uut.ReserveNoOne)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.ReserveNoOneSetting.Name);
                                    break;
                                }
                        }

                    // Same rule for ReserveNoTwo.
                    if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(uut.ReserveNoTwo))
                                if (uutTemp.ReserveNoTwo == uut.ReserveNoTwo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.ReserveNoTwoSetting.Name);
                                    break;
                                }
                        }

                    // Same rule for DUTNo. After all six blocks, unValidString can hold up to six
                    // labels, in this fixed order.
                    if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(uut.DUTNo))
                                if (uutTemp.DUTNo == uut.DUTNo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.DUTNoSetting.Name);
                                    break;
                                }
                        }
                }

                else
                {
                    // Loads the stored row with this UUTID into the context's local cache. This
                    // must run before any foreach enumerates uutList; that enumeration would also
                    // track every UUT and fill Local.
                    context.UUTs.Where(t => t.IsDelete != true && t.IsTemplate != true && t.UUTID == uut.UUTID).OrderByDescending(t => t.UpdateDate).Load();
                    // No stored, non-deleted, non-template row with this ID means there is nothing
                    // to compare against, and the UUT passes.
                    if (context.UUTs.Local.Count == 0)
                    {
                        return true;
                    }

                    // The first entity in the local cache is taken as the stored version of the
                    // UUT being edited.
                    UUT oldUUT = context.UUTs.Local[0];
                    // For an edit, the stored value decides the rule. If the stored value was set,
                    // a clash needs the new value to differ from it and to equal some stored UUT's
                    // value. If the stored value was empty, any non-empty new value that matches a
                    // stored UUT clashes.
                    if (GlobalParam.Instance.FactoryNoSetting.IsUsing && GlobalParam.Instance.FactoryNoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(oldUUT.FactoryNo))
                            {
                                // Example: stored "F1", edited to "F2", and another UUT holds
                                // "F2", so this is a clash. Left as "F1", the first condition is
                                // false, so the UUT never clashes with its own row.
                                if (oldUUT.FactoryNo != uut.FactoryNo && uutTemp.FactoryNo == uut.FactoryNo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.FactoryNoSetting.Name);
                                    break;
                                }
                            }
                            else
                            {
                                // With no stored value, this matches the new-UUT rule, because a
                                // newly entered value cannot equal anything the same UUT held.
                                if (!string.IsNullOrEmpty(uut.FactoryNo))
                                    if (uutTemp.FactoryNo == uut.FactoryNo)
                                    {
                                        result = false;
                                        unValidString.Add(GlobalParam.Instance.FactoryNoSetting.Name);
                                        break;
                                    }
                            }
                        }

                    // Same edit rule applied to SampleNo.
                    if (GlobalParam.Instance.SampleNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(oldUUT.SampleNo))
                            {
                                if (oldUUT.SampleNo != uut.SampleNo && uutTemp.SampleNo == uut.SampleNo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.SampleNoSetting.Name);
                                    break;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(uut.SampleNo))
                                    if (uutTemp.SampleNo == uut.SampleNo)
                                    {
                                        result = false;
                                        unValidString.Add(GlobalParam.Instance.SampleNoSetting.Name);
                                        break;
                                    }
                            }
                        }

                    // Same edit rule applied to ConsignationNo.
                    if (GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(oldUUT.ConsignationNo))
                            {
                                if (oldUUT.ConsignationNo != uut.ConsignationNo && uutTemp.ConsignationNo == uut.ConsignationNo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.ConsignationNoSetting.Name);
                                    break;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(uut.ConsignationNo))
                                    if (uutTemp.ConsignationNo == uut.ConsignationNo)
                                    {
                                        result = false;
                                        unValidString.Add(GlobalParam.Instance.ConsignationNoSetting.Name);
                                        break;
                                    }
                            }
                        }

                    // Same edit rule applied to ReserveNoOne.
                    if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(oldUUT.ReserveNoOne))
                            {
                                if (oldUUT.ReserveNoOne != uut.ReserveNoOne && uutTemp.ReserveNoOne == uut.ReserveNoOne)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.ReserveNoOneSetting.Name);
                                    break;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(uut.ReserveNoOne))
                                    if (uutTemp.ReserveNoOne == uut.ReserveNoOne)
                                    {
                                        result = false;
                                        unValidString.Add(GlobalParam.Instance.ReserveNoOneSetting.Name);
                                        break;
                                    }
                            }
                        }
                    // Same edit rule applied to ReserveNoTwo.
                    if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(oldUUT.ReserveNoTwo))
                            {
                                if (oldUUT.ReserveNoTwo != uut.ReserveNoTwo && uutTemp.ReserveNoTwo == uut.ReserveNoTwo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.ReserveNoTwoSetting.Name);
                                    break;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(uut.ReserveNoTwo))
                                    if (uutTemp.ReserveNoTwo == uut.ReserveNoTwo)
                                    {
                                        result = false;
                                        unValidString.Add(GlobalParam.Instance.ReserveNoTwoSetting.Name);
                                        break;
                                    }
                            }
                        }

                    // Same edit rule applied to DUTNo. Each field block breaks after its first
                    // clash, so each label appears at most once.
                    if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsUnique)
                        foreach (Cal2.DomainModel.UUT uutTemp in uutList)
                        {
                            if (!string.IsNullOrEmpty(oldUUT.DUTNo))
                            {
                                if (oldUUT.DUTNo != uut.DUTNo && uutTemp.DUTNo == uut.DUTNo)
                                {
                                    result = false;
                                    unValidString.Add(GlobalParam.Instance.DUTNoSetting.Name);
                                    break;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(uut.DUTNo))
                                    if (uutTemp.DUTNo == uut.DUTNo)
                                    {
                                        result = false;
                                        unValidString.Add(GlobalParam.Instance.DUTNoSetting.Name);
                                        break;
                                    }
                            }
                        }
                }
            }

            // False if any enabled field clashed. unValidString then names every clashing field.
            return result;
        }

        /// <summary>
        /// UUT列表的唯一性检查
        /// </summary>
        /// <param name="uutList"></param>
        /// <param name="unValidItem"></param> 
        /// <returns></returns>
        public static bool IsUniqueList(ObservableCollection<UUT> uutList, out ObservableCollection<string> unValidItem)
        {
            // Checks the batch only against itself; no database is read. result goes false on the
            // first repeated value, but scanning continues so that every clashing field gets
            // reported.
            bool result = true;
            unValidItem = new ObservableCollection<string>();

            // Same early exit as IsUniqueCheck: with no field both in use and unique, every batch
            // passes.
            if (!IsUniqueValid()) return result;

            // One list per identifier holds the values already seen in earlier items of the batch.
            // Lookups with Contains are linear scans, so cost grows with the square of the batch
            // size.
            List<string> factoryNoStrs = new List<string>();
            List<string> sampleNoStrs = new List<string>();
            List<string> consignationNoStrs = new List<string>();
            List<string> reserveNoOneStrs = new List<string>();
            List<string> reserveNoTwoStrs = new List<string>();
            List<string> dutNoStrs = new List<string>();

            // Items are visited in collection order. The first occurrence of a value is recorded,
            // and any later equal value is a duplicate.
            foreach (UUT uut in uutList)
            {
                // Only an in-use, unique field is tracked, and only non-empty values count.
                // Several UUTs with an empty factory number never clash.
                if (GlobalParam.Instance.FactoryNoSetting.IsUsing && GlobalParam.Instance.FactoryNoSetting.IsUnique)
                {
                    if (!string.IsNullOrEmpty(uut.FactoryNo))
                    {
                        // Example: factory numbers "A", "B", "A". The first two are recorded, and
                        // the third hits the else branch, which sets result false.
                        if (!factoryNoStrs.Contains(uut.FactoryNo))
                        {
                            factoryNoStrs.Add(uut.FactoryNo);
                        }
                        else
                        {
                            result = false;
                            // The localized label is added only once, however many repeats are
                            // found, so unValidItem lists fields, not items.
                            if (!unValidItem.Contains(LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO")))
                            {
                                unValidItem.Add(LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"));
                            }
                        }
                    }

                }
                // Same tracking for SampleNo, reported under the localized sample-number label.
                if (GlobalParam.Instance.SampleNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsUnique)
                {
                    if (!string.IsNullOrEmpty(uut.SampleNo))
                    {
                        if (!sampleNoStrs.Contains(uut.SampleNo))
                        {
                            sampleNoStrs.Add(uut.SampleNo);
                        }
                        else
                        {
                            result = false;
                            if (!unValidItem.Contains(LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO")))
                                unValidItem.Add(LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO"));
                        }
                    }
                }
                // Same tracking for ConsignationNo. Its reported label is the "LANG_UUT_CUSTOMNO"
                // resource string.
                if (GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsUnique)
                {
                    if (!string.IsNullOrEmpty(uut.ConsignationNo))
                    {
                        if (!consignationNoStrs.Contains(uut.ConsignationNo))
                        {
                            consignationNoStrs.Add(uut.ConsignationNo);
                        }
                        else
                        {
                            result = false;
                            if (!unValidItem.Contains(LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO")))
                                unValidItem.Add(LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO"));
                        }
                    }
                }
                // Same tracking for ReserveNoOne, reported under its localized resource label.
                if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsUnique)
                {
                    if (!string.IsNullOrEmpty(uut.ReserveNoOne))
                    {
                        if (!reserveNoOneStrs.Contains(uut.ReserveNoOne))
                        {
                            reserveNoOneStrs.Add(uut.ReserveNoOne);
                        }
                        else
                        {
                            result = false;
                            if (!unValidItem.Contains(LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOONE")))
                                unValidItem.Add(LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOONE"));
                        }
                    }
                }
                // Same tracking for ReserveNoTwo, reported under its localized resource label.
                if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsUnique)
                {
                    if (!string.IsNullOrEmpty(uut.ReserveNoTwo))
                    {
                        if (!reserveNoTwoStrs.Contains(uut.ReserveNoTwo))
                        {
                            reserveNoTwoStrs.Add(uut.ReserveNoTwo);
                        }
                        else
                        {
                            result = false;
                            if (!unValidItem.Contains(LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOTWO")))
                                unValidItem.Add(LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOTWO"));
                        }
                    }
                }
                // Same tracking for DUTNo, except that it is reported under the setting's
                // configured Name, not a localized resource key.
                if (GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsUnique)
                {
                    if (!string.IsNullOrEmpty(uut.DUTNo))
                    {
                        if (!dutNoStrs.Contains(uut.DUTNo))
                        {
                            dutNoStrs.Add(uut.DUTNo);
                        }
                        else
                        {
                            result = false;
                            if (!unValidItem.Contains(GlobalParam.Instance.DUTNoSetting.Name))
                                unValidItem.Add(GlobalParam.Instance.DUTNoSetting.Name);
                        }
                    }
                }
            }
            // True only when no enabled, non-empty identifier repeats within the batch.
            return result;
        }

        /// <summary>
        /// Shared gate for both uniqueness checks. It reads the six settings from the GlobalParam
        /// singleton on every call, so configuration changes take effect on the next check.
        /// </summary>
        private static bool IsUniqueValid()
        {
            // Each && pair binds before the ||, so one setting with both IsUsing and IsUnique set
            // is enough to return true. A field that is unique but not in use does not count.
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing && GlobalParam.Instance.FactoryNoSetting.IsUnique
                || GlobalParam.Instance.SampleNoSetting.IsUsing && GlobalParam.Instance.SampleNoSetting.IsUnique
                || GlobalParam.Instance.ConsignationNoSetting.IsUsing && GlobalParam.Instance.ConsignationNoSetting.IsUnique
                || GlobalParam.Instance.ReserveNoOneSetting.IsUsing && GlobalParam.Instance.ReserveNoOneSetting.IsUnique
                || GlobalParam.Instance.ReserveNoTwoSetting.IsUsing && GlobalParam.Instance.ReserveNoTwoSetting.IsUnique
                || GlobalParam.Instance.DUTNoSetting.IsUsing && GlobalParam.Instance.DUTNoSetting.IsUnique)
            {
                return true;
            }
            return false;
        }
    }
}
