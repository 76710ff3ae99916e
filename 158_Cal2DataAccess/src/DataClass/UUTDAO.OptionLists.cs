/*
 * Loads UUT records for a scanned barcode, groups UUT lists by a chosen key column, and supplies
 * the option lists the UUT forms offer: names, models, install locations, install modes,
 * connection types and other information. Option lists are read from the system dictionary first.
 * For names, models, locations and modes, an empty dictionary result can fall back to distinct
 * values taken from non-deleted UUT rows, and those values are written back with BatchAdd so later
 * calls hit the dictionary. The static _SynchronizeDicData flag links these methods:
 * GetUUTNameList resets it and sets it only when it fell back to the database. The model, location
 * and mode lookups query the UUT table only while the flag is true, so GetUUTNameList must run
 * before them.
 */
using Cal2.MetrologyBase.Scanner;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.DataAccess.DataClass
{
    public partial class UUTDAO
    {

        /// <summary>
        /// 取UUT数据表
        /// </summary>
        public static ObservableCollection<UUT> GetUUTByBarcodeData(BarCodeData value)
        {
            // Each call creates and disposes its own context; the returned collection is this
            // context's Local view, which holds the entities that the Load below brought into it.
            using (var context = Cal2Context.CreateInstance())
            {
                // For any other scanner data type no query runs.
                if (value.ScannerDataType == ScannerDataType.UUT)
                {
                    IQueryable<UUT> result = null;
                    // Each recognised sub-type compares one UUT column with the scanned text; a
                    // sub-type not listed here leaves result null, so nothing is loaded.
                    if (value.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        // The IsDelete != true test keeps every row not flagged as deleted; the
                        // same filter is used throughout this file.
                        result = context.UUTs.Where(t => (t.UUTID == value.Data) && (t.IsDelete != true));
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        result = context.UUTs.Where(t => (t.FactoryNo == value.Data) && (t.IsDelete != true));
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        result = context.UUTs.Where(t => (t.SampleNo == value.Data) && (t.IsDelete != true));
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        result = context.UUTs.Where(t => (t.ConsignationNo == value.Data) && (t.IsDelete != true));
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        result = context.UUTs.Where(t => (t.ReserveNoOne == value.Data) && (t.IsDelete != true));
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        result = context.UUTs.Where(t => (t.ReserveNoTwo == value.Data) && (t.IsDelete != true));
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        result = context.UUTs.Where(t => (t.DUTNo == value.Data) && (t.IsDelete != true));
                    }
                    if (result != null)
                    {
                        // Customer and UUTCategory are eager-loaded because the entities are used
                        // after the context is disposed.
                        result = result.Include(t => t.Customer).Include(t => t.UUTCategory);
                        // A UUT type carried with the scan narrows the match further, e.g. a
                        // factory number shared by two instrument types yields only the scanned
                        // type's record.
                        if (value.ScannerUUTType != null)
                        {
                            result = result.Where(t => t.UUTTypeID == value.ScannerUUTType.UUTTypeID);
                        }
                    }
                    // Load materialises the query into the context's tracked set rather than
                    // returning a list, which is why the loop and the return read
                    // context.UUTs.Local.
                    if (result != null)
                        result.Load();
                }
                // Per-call cache from TMPLevelID to level object, so each distinct level id is
                // queried once; three UUTs with the same id cost one query and two cache hits.
                var dictionary = new Dictionary<string, Cal2.DomainModel.Temperatures.TemperatureUUTCalibrationLevel>();
                foreach (UUT item in context.UUTs.Local)
                {
                    if (!string.IsNullOrEmpty(item.TMPLevelID))
                    {
                        // The UnKnown level is matched by id and assigned directly without
                        // touching the database or the cache.
                        if (item.TMPLevelID == Cal2.DomainModel.Temperatures.TemperatureUUTCalibrationLevel.UnKnown.LevelID)
                        {
                            item.TemperatureCalibrationLevel = Cal2.DomainModel.Temperatures.TemperatureUUTCalibrationLevel.UnKnown;
                            continue;
                        }
                        if (dictionary.ContainsKey(item.TMPLevelID))
                        {
                            item.TemperatureCalibrationLevel = dictionary[item.TMPLevelID];
                            continue;
                        }
                        // If no level row has this id, FirstOrDefault gives null, and that null is
                        // cached too, so later UUTs with the same id also get null.
                        item.TemperatureCalibrationLevel = context.TemperatureUUTCalibrationLevels.FirstOrDefault(t => t.LevelID == item.TMPLevelID);
                        // Resources are set before the level is cached, so UUTs served from the
                        // cache share an already prepared object.
                        Cal2.DataAccess.DataClass.TemperatureUUTCalibrationLevelDAO.SetResources(item.TemperatureCalibrationLevel);
                        dictionary.Add(item.TMPLevelID, item.TemperatureCalibrationLevel);
                    }
                }
                // Entities with an empty TMPLevelID keep whatever TemperatureCalibrationLevel they
                // already had.
                return context.UUTs.Local;
            }
        }

        /// <summary>
        /// 取得未封存的UUT
        /// </summary>
        public static Dictionary<string, ObservableCollection<UUT>> GetUUTToService(string[] source, int path)
        {
            // path selects the key column: 0 UUTID, 1 factory number, 2 sample number, 3
            // consignation number, 4 reserve number one, 5 reserve number two; any other value
            // returns an empty dictionary.
            using (var context = Cal2Context.CreateInstance())
            {
                var dictionary = new Dictionary<string, ObservableCollection<UUT>>();
                // This initial collection is never stored; each loop pass replaces it with a fresh
                // list for one key.
                var value = new ObservableCollection<UUT>();
                //按照GUID搜索UUT列表
                if (path == 0)
                {
                    // One query per key, so the cost grows with source length; a key repeated in
                    // source makes Dictionary.Add throw ArgumentException.
                    foreach (string uutid in source)
                    {
                        // Keys with no matching UUT still get an entry holding an empty
                        // collection; matches are ordered newest UpdateDate first.
                        value = new ObservableCollection<UUT>(context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => ((t.IsDelete != true) && (t.UUTID.Equals(uutid)))).OrderByDescending(t => t.UpdateDate));
                        dictionary.Add(uutid, value);
                    }
                }

                //按照UUT出厂编号搜索UUT列表
                else if (path == 1)
                {
                    foreach (string factoryNo in source)
                    {
                        value = new ObservableCollection<UUT>(context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => ((t.IsDelete != true) && (t.FactoryNo.Equals(factoryNo)))).OrderByDescending(t => t.UpdateDate));
                        dictionary.Add(factoryNo, value);
                    }
                }

                //按照UUT样品编号搜索UUT列表
                else if (path == 2)
                {
                    foreach (string sampleNo in source)
                    {
                        value = new ObservableCollection<UUT>(context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => ((t.IsDelete != true) && (t.SampleNo.Equals(sampleNo)))).OrderByDescending(t => t.UpdateDate));
                        dictionary.Add(sampleNo, value);
                    }
                }
                //按照UUT寄存编号搜索UUT列表
                else if (path == 3)
                {
                    foreach (string consignationNo in source)
                    {
                        value = new ObservableCollection<UUT>(context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => ((t.IsDelete != true) && (t.ConsignationNo.Equals(consignationNo)))).OrderByDescending(t => t.UpdateDate));
                        dictionary.Add(consignationNo, value);
                    }
                }
                //按照UUT 预留编号1 搜索UUT列表
                else if (path == 4)
                {
                    foreach (string reserve1 in source)
                    {
                        value = new ObservableCollection<UUT>(context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => ((t.IsDelete != true) && (t.ReserveNoOne.Equals(reserve1)))).OrderByDescending(t => t.UpdateDate));
                        dictionary.Add(reserve1, value);
                    }
                }
                //按照UUT 预留编号 2 搜索UUT列表
                else if (path == 5)
                {
                    foreach (string reserve2 in source)
                    {
                        value = new ObservableCollection<UUT>(context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => ((t.IsDelete != true) && (t.ReserveNoTwo.Equals(reserve2)))).OrderByDescending(t => t.UpdateDate));
                        dictionary.Add(reserve2, value);
                    }
                }
                return dictionary;
            }
        }

        #region GetNameModelList

        /// <summary>
        /// 根据UUT类型取得存储在数据字典里的UUT名称列表
        /// </summary>
        public static ObservableCollection<string> GetUUTNameList(int? uutTypeID = null)
        {
            // The flag is cleared on every call and set again only when this call falls back to
            // the UUT table, so it reflects the most recent name lookup.
            _SynchronizeDicData = false;
            if (!uutTypeID.HasValue)
            {
                // Without a type, values from the whole UUT-name category are de-duplicated, since
                // several types may store the same name.
                var data = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.UUTName.TypeName);
                return new ObservableCollection<string>(data.Distinct());
            }
            else
            {
                // With a type, a non-empty dictionary result is returned as stored, without
                // de-duplication.
                ObservableCollection<string> data = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.UUTName.TypeName, uutTypeID);
                if (data != null && data.Count > 0)
                {
                    return data;
                }
                else
                {
                    //默认从数据库读取
                    _SynchronizeDicData = true;
                    using (var context = Cal2Context.CreateInstance())
                    {
                        ObservableCollection<string> value = new ObservableCollection<string>();
                        // The database supplies distinct names for the type; trimming below can
                        // merge more, e.g. "Meter " and "Meter" become one entry, hence the second
                        // Distinct.
                        List<string> list = context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == uutTypeID).OrderByDescending(t => t.UpdateDate).Select(t => t.Name).Distinct().ToList();
                        list = list.Where(t => !string.IsNullOrEmpty(t)).Select(t => t?.Trim()).Distinct().ToList();
                        if (list != null)
                        {
                            value = new ObservableCollection<string>(list);
                            // Writing the names back under this type means the next call for it is
                            // answered at the dictionary check above.
                            SystemDictionaryDAO.BatchAdd(list, DictionaryCategory.UUTName.TypeName, uutTypeID);
                        }
                        return value;
                    }
                }
            }
        }

        /// <summary>
        /// 根据UUT类型取得存储在数据字典里的UUT模式列表
        /// </summary>
        public static ObservableCollection<string> GetUUTModelList(int? uutTypeID = null)
        {
            if (!uutTypeID.HasValue)
            {
                var data = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.Specification.TypeName);
                return new ObservableCollection<string>(data.Distinct());
            }
            else
            {
                // The same lookup scoped to this UUT type as for names.
                ObservableCollection<string> data = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.Specification.TypeName, uutTypeID);
                //优先从数据字典读取数据
                if (data != null && data.Count > 0 || !_SynchronizeDicData)
                {
                    return data;
                }
                else
                {
                    using (var context = Cal2Context.CreateInstance())
                    {
                        ObservableCollection<string> value = new ObservableCollection<string>();
                        // Models are fetched raw and sorted in memory; blank and untrimmed values
                        // are removed only afterwards.
                        List<string> list = context.UUTs.Where(t => t.IsDelete != true && t.UUTTypeID == uutTypeID).Select(t => t.Model).ToList().OrderBy(m => m).ToList();
                        bool hasSuperData = false;
                        // The 5000 threshold counts raw rows, including blanks and duplicates,
                        // before any filtering.
                        if (list != null && list.Count > 5000)
                        {
                            hasSuperData = true;
                        }
                        list = list.Where(t => !string.IsNullOrEmpty(t)).Select(t => t?.Trim()).Distinct().ToList();
                        if (list != null && list.Count > 0)
                        {
                            value = new ObservableCollection<string>(list);
                            SystemDictionaryDAO.BatchAdd(list, DictionaryCategory.Specification.TypeName, uutTypeID);
                        }
                        else
                        {
                            // Reached only when more than 5000 rows gave no usable model; one
                            // localized default entry is stored so the dictionary is no longer
                            // empty, while this call still returns an empty list.
                            if (hasSuperData)
                            {
                                //如果数量太大，则写入默认值为_Default_
                                SystemDictionaryDAO.BatchAdd(new List<string>() { LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEFAULT") }, DictionaryCategory.Specification.TypeName, uutTypeID);
                            }
                        }
                        return value;
                    }
                }
            }
        }

        /// <summary>
        /// 获取 UUT 安装方式和制作商字典列表
        /// </summary>
        public static bool GetUUTInstallModeAndManufacturerNameList(out ObservableCollection<string> uutInstallModeList, out ObservableCollection<string> uutInstallLocationList, out ObservableCollection<string> uutManufacturerNameList)
        {
            // The three lookups are independent apart from reading _SynchronizeDicData, and their
            // return values are ignored; this method returns true in every case.
            GetUUTManufacturerNameList(out uutManufacturerNameList);
            GetInstallModeList(out uutInstallModeList);
            GetInstallLocationList(out uutInstallLocationList);

            return true;
        }
        /// <summary>
        /// Unlike names and models, install locations are not scoped by UUT type: the dictionary
        /// read, the fallback query and the write-back all cover every UUT.
        /// </summary>
        public static bool GetInstallLocationList(out ObservableCollection<string> uutInstallLocationList)
        {
            ObservableCollection<string> data = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.InstallLocation.TypeName);
            //优先从数据字典读取数据
            if (data != null && data.Count > 0 || !_SynchronizeDicData)
            {
                uutInstallLocationList = data;
                return true;
            }
            else
            {
                using (var context = Cal2Context.CreateInstance())
                {
                    uutInstallLocationList = new ObservableCollection<string>();
                    List<string> list = context.UUTs.Where(t => t.IsDelete != true).Select(t => t.InstallLocation).ToList();
                    bool hasSuperData = false;
                    if (list != null && list.Count > 5000)
                    {
                        hasSuperData = true;
                    }
                    // Here de-duplication runs before sorting, so the list written back is ordered
                    // after trimming.
                    list = list.Where(t => !string.IsNullOrEmpty(t)).Select(t => t?.Trim()).Distinct().OrderBy(n => n).ToList();
                    if (list != null && list.Count > 0)
                    {
                        uutInstallLocationList = new ObservableCollection<string>(list);
                        SystemDictionaryDAO.BatchAdd(list, DictionaryCategory.InstallLocation.TypeName);
                    }
                    else
                    {
                        // With more than 5000 raw rows and no usable location, one localized
                        // default entry is stored, and the returned list stays empty.
                        if (hasSuperData)
                        {
                            //如果数量太大，则写入默认值为_Default_
                            SystemDictionaryDAO.BatchAdd(new List<string>() { LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEFAULT") }, DictionaryCategory.InstallLocation.TypeName);
                        }
                    }
                    // Every path returns true; callers learn about an empty result only from the
                    // list itself.
                    return true;
                }
            }
        }
        /// <summary>
        /// Same dictionary-first pattern as install locations, for install modes, again across all
        /// UUT types.
        /// </summary>
        public static bool GetInstallModeList(out ObservableCollection<string> uutInstallModeList)
        {
            ObservableCollection<string> data = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.InstallMode.TypeName);
            //优先从数据字典读取数据
            if (data != null && data.Count > 0 || !_SynchronizeDicData)
            {
                uutInstallModeList = data;
                return true;
            }
            else
            {
                using (var context = Cal2Context.CreateInstance())
                {
                    uutInstallModeList = new ObservableCollection<string>();
                    List<string> list = context.UUTs.Where(t => t.IsDelete != true).Select(t => t.InstallMode).ToList();
                    bool hasSuperData = false;
                    if (list != null && list.Count > 5000)
                    {
                        hasSuperData = true;
                    }
                    // Blank values are dropped, the rest trimmed, de-duplicated and sorted before
                    // being offered and stored.
                    list = list.Where(t => !string.IsNullOrEmpty(t)).Select(t => t?.Trim()).Distinct().OrderBy(n => n).ToList();
                    if (list != null && list.Count > 0)
                    {
                        uutInstallModeList = new ObservableCollection<string>(list);
                        SystemDictionaryDAO.BatchAdd(list, DictionaryCategory.InstallMode.TypeName);
                    }
                    else
                    {
                        // The large-table default is written only when filtering left nothing to
                        // store.
                        if (hasSuperData)
                        {
                            //如果数量太大，则写入默认值为_Default_
                            SystemDictionaryDAO.BatchAdd(new List<string>() { LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEFAULT") }, DictionaryCategory.InstallMode.TypeName);
                        }
                    }
                    return true;
                }
            }

        }

        #endregion

        #region get GetOtherList

        /// <summary>
        /// 取得UUT连接类型列表
        /// </summary>
        public static ObservableCollection<string> GetConnectionTypeList(int? uutTypeID = null)
        {
            // Connection types are read only from the dictionary; there is no fallback to the UUT
            // table.
            if (!uutTypeID.HasValue)
            {
                // Without a type, values from all types are merged and de-duplicated; with a type,
                // the dictionary result is returned unchanged.
                var data = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.ConnectionType.TypeName).Distinct();
                return new ObservableCollection<string>(data);
            }
            else
            {
                return SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.ConnectionType.TypeName, uutTypeID);
            }
        }

        /// <summary>
        /// 取得UUT其它信息列表
        /// </summary>
        public static ObservableCollection<string> GetOtherInformationList(int? uutTypeID = null)
        {
            // Other information follows the same dictionary-only rule as connection types.
            if (!uutTypeID.HasValue)
            {
                // Distinct merges entries that several UUT types share when no type is given.
                var data = SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.OtherInformation.TypeName).Distinct();
                return new ObservableCollection<string>(data);
            }
            else
            {
                return SystemDictionaryDAO.GetSystemDictionaryValues(DictionaryCategory.OtherInformation.TypeName, uutTypeID);
            }
        }
        #endregion
    }
}
