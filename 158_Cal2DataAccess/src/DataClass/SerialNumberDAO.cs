/*
 * Reads, advances and edits serial-number definitions kept in the context's SerialNumberCategories
 * set. For a device (UUT), each requested field ID is resolved to one enabled definition. The
 * search runs from the exact class and type, to the class alone, to a global definition, and
 * prefers a definition whose SubType list matches the device name. When asked to update, each
 * resolved definition refreshes its date-formatted prefix and suffix, may reset its counter, adds
 * its increment and is saved in one SaveChanges. Every lookup result is then stamped with the
 * logged-in user's job number, while the remaining members are list queries, save, delete and
 * plain counter increments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Proxies;
using System.Collections.ObjectModel;
using System.Data.Entity;
using Cal2.Core;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// All members are static, and each opens and disposes its own Cal2Context except the two
    /// overloads that take a context from the caller.
    /// </summary>
    public class SerialNumberDAO
    {
        /// <summary>
        /// 产生序列号(设备识别号,出厂日期,二维码)
        /// </summary>
        /// <param name="queryArgs">参数</param>
        /// <returns>序列号</returns>
        public static ObservableCollection<SerialNumber> GetSerialNumber(SerialNumberQueryArgs queryArgs)
        {
            // Stays null unless the arguments are a DutSerialNumberQueryArgs, so any other query
            // type yields null rather than an empty collection.
            ObservableCollection<SerialNumber> serialNumberList = null;
            ObservableCollection<int> finder = new ObservableCollection<int>(queryArgs.SerialFieldIDs);
            var handlers = queryArgs.Handlers;

            DutSerialNumberQueryArgs args = queryArgs as DutSerialNumberQueryArgs;
            switch (args != null)
            {
                case true:
                    serialNumberList = GetUUTSerialNumber(finder, args.ClassID, args.DutTypeID, args.DutName, args.IsUpdate);
                    break;
                default:
                    break;
            }
            // The text-function handler is attached only when there is a non-empty result; a null
            // handler set or an empty result returns the list untouched.
            if (handlers != null)
            {
                if (serialNumberList != null && serialNumberList.Count > 0)
                {
                    var textFunHandler = handlers.TextFunctionHandler;
                    if (textFunHandler != null)
                    {
                        SerialNumber.SetTextFunctionHandler(serialNumberList, textFunHandler);
                    }
                }
            }
            return serialNumberList;
        }

        /// <summary>
        /// 获得器件机台原始记录/检测人员/计量码/二维码
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<SerialNumber> GetUUTSerialNumber(ObservableCollection<int> serialFieldIDList, int classID, int typeID, string uutName, bool isUpdate)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // When serialFieldIDList is null or empty, this empty collection is returned
                // without running any query or update.
                ObservableCollection<SerialNumber> returnList = new ObservableCollection<SerialNumber>();
                if (serialFieldIDList != null && serialFieldIDList.Count > 0)
                {
                    for (int i = 0; i < serialFieldIDList.Count; i++)
                    {
                        // One null placeholder per requested field keeps the result in the
                        // caller's field order; a slot that is still null after all passes means
                        // no definition matched that field.
                        returnList.Add(null);
                    }
                    var query = from t in ctx.SerialNumberCategories
                                where t.IsEnable == true && t.SerialTypeID == SerialType.UUT
                                select t;
                    // All enabled UUT definitions are loaded once, so the scope and SubType
                    // filtering below runs in memory.
                    var serialNumberList = query.ToList();

                    // Scopes from most to least specific. Each pass fills only slots that are
                    // still null, so a more specific definition always wins. Example: for classID
                    // 5, typeID 12, a row with ClassID 5 and TypeID 12 is taken first; failing
                    // that, ClassID 5 with TypeID null; failing that, a row with both null.
                    List<Func<SerialNumber, bool>> classTypeWhere = new List<Func<SerialNumber, bool>>
                    {
                       t=>t.ClassID==classID&&t.TypeID==typeID,
                       t=>t.ClassID==classID&&t.TypeID==null,
                       t=>t.ClassID==null&&t.TypeID==null,
                    };
                    foreach (var v in classTypeWhere)
                    {
                        int index = 0;
                        foreach (var serialFieldID in serialFieldIDList)
                        {
                            if (returnList[index] == null)
                            {
                                var query1 = serialNumberList.Where(v).Where(t => t.SerialFieldID == serialFieldID).ToList();
                                //如果器件名称为空
                                if (string.IsNullOrEmpty(uutName))
                                {
                                    // With no device name, only definitions without a SubType are
                                    // eligible.
                                    returnList[index] = query1 != null ? query1.FirstOrDefault(t => string.IsNullOrEmpty(t.SubType)) : null;
                                }
                                else
                                {
                                    // SubType is split on both the ASCII comma and the full-width
                                    // comma, and it matches when the device name contains any
                                    // piece. Example: SubType "Meter，Gauge" and name "Digital
                                    // Meter" match on "Meter". An empty piece, as from a trailing
                                    // comma, is contained in every name.
                                    returnList[index] = query1 != null
                                            ? query1.FirstOrDefault(t => !string.IsNullOrEmpty(t.SubType) && t.SubType.Split(',', '，').Any(s => uutName.Contains(s)))
                                              : null;
                                    if (returnList[index] == null)
                                    {
                                        // If no SubType matched, a generic definition in the same
                                        // scope is taken before moving to a broader scope.
                                        returnList[index] = query1 != null ? query1.FirstOrDefault(t => string.IsNullOrEmpty(t.SubType)) : null;
                                    }
                                }
                            }
                            index++;
                        }
                    }

                    //更新需要关联的值
                    if (isUpdate)
                    {
                        foreach (var v in returnList)
                        {
                            if (v == null)
                            {
                                continue;
                            }
                            // The prefix holds the current time formatted with the style's Name.
                            // When today's text differs from the stored one, a new period has
                            // started, so the stored text is replaced and, with PreReset set, the
                            // counter restarts from DataBeginOrigin. Under a month-only format
                            // this happens on the first call of each month.
                            if (v.PreStyleID != null && !string.IsNullOrEmpty(v.PreIndentifierValue))
                            {
                                if (v.PreIndentifierValue != DateTime.Now.ToString(v.CurrentPreIdentifierStyle.Name))
                                {
                                    v.PreIndentifierValue = DateTime.Now.ToString(v.CurrentPreIdentifierStyle.Name);
                                    if (v.PreReset == true) v.DataBegin = v.DataBeginOrigin;
                                }
                            }
                            if (v.SuffStyleID != null && !string.IsNullOrEmpty(v.SuffIndentifierValue))
                            {
                                // Same period check for the suffix style; the counter reset here
                                // is also governed by PreReset.
                                if (v.SuffIndentifierValue != DateTime.Now.ToString(v.CurrentSuffIdentifierStyle.Name))
                                {
                                    v.SuffIndentifierValue = DateTime.Now.ToString(v.CurrentSuffIdentifierStyle.Name);
                                    if (v.PreReset == true) v.DataBegin = v.DataBeginOrigin;
                                }
                            }
                            // The increment is applied after any reset, so the value saved and
                            // returned is origin plus increment in a new period. Example:
                            // DataBegin 41 and increment 1 store 42.
                            v.DataBegin = v.DataBegin + v.DataIncrement;
                            ctx.Update(v.NewSerialNumberID, v);
                        }
                        // One SaveChanges commits every advanced definition together.
                        ctx.SaveChanges();
                    }
                    // Runs after saving, so the EmployeeID stamped here is set only on the
                    // returned objects and is not part of the save above.
                    UpdateSerialNumberFunc(returnList);
                }

                return returnList;
            }
        }

        /// <summary>
        /// 获得器件机台原始记录/检测顺序/计量码/二维码
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="typeID"></param>
        /// <param name="uutName"></param>
        /// <returns></returns>
        public static ObservableCollection<SerialNumber> GetUUTSerialNumber(Cal2Context ctx, ObservableCollection<int> serialFieldIDList, int classID, int typeID, string uutName, bool isUpdate)
        {
            // Same resolution and update logic as the overload above, but on the caller's context,
            // which is not disposed here. Its SaveChanges also commits any other changes the
            // caller has pending on that context.
            ObservableCollection<SerialNumber> returnList = new ObservableCollection<SerialNumber>();
            if (serialFieldIDList == null || serialFieldIDList.Count == 0) return returnList;

            for (int i = 0; i < serialFieldIDList.Count; i++)
            {
                returnList.Add(null);
            }
            var query = from t in ctx.SerialNumberCategories
                        where t.IsEnable == true && t.SerialTypeID == SerialType.UUT
                        select t;
            // Enabled UUT definitions are materialized once for the in-memory scope passes below.
            var serialNumberList = query.ToList();

            List<Func<SerialNumber, bool>> classTypeWhere = new List<Func<SerialNumber, bool>>
            {
               t=>t.ClassID==classID&&t.TypeID==typeID,
               t=>t.ClassID==classID&&t.TypeID==null,
               t=>t.ClassID==null&&t.TypeID==null,
            };
            // Each scope pass skips slots already filled by a more specific scope.
            foreach (var v in classTypeWhere)
            {
                int index = 0;
                foreach (var serialFieldID in serialFieldIDList)
                {
                    if (returnList[index] == null)
                    {
                        var query1 = serialNumberList.Where(v).Where(t => t.SerialFieldID == serialFieldID).ToList();
                        //如果器件名称为空
                        if (string.IsNullOrEmpty(uutName))
                        {
                            returnList[index] = query1 != null ? query1.FirstOrDefault(t => string.IsNullOrEmpty(t.SubType)) : null;
                        }
                        else
                        {
                            returnList[index] = query1 != null
                                    ? query1.FirstOrDefault(t => !string.IsNullOrEmpty(t.SubType) && t.SubType.Split(',', '，').Any(s => uutName.Contains(s)))
                                      : null;
                            if (returnList[index] == null)
                            {
                                returnList[index] = query1 != null ? query1.FirstOrDefault(t => string.IsNullOrEmpty(t.SubType)) : null;
                            }
                        }
                    }
                    index++;
                }
            }

            //更新需要关联的值
            if (isUpdate)
            {
                foreach (var v in returnList)
                {
                    if (v == null)
                    {
                        continue;
                    }
                    // A changed date text for the prefix starts a new period; the counter restarts
                    // from DataBeginOrigin only when PreReset is true.
                    if (v.PreStyleID != null && !string.IsNullOrEmpty(v.PreIndentifierValue))
                    {
                        if (v.PreIndentifierValue != DateTime.Now.ToString(v.CurrentPreIdentifierStyle.Name))
                        {
                            v.PreIndentifierValue = DateTime.Now.ToString(v.CurrentPreIdentifierStyle.Name);
                            if (v.PreReset == true) v.DataBegin = v.DataBeginOrigin;
                        }
                    }
                    if (v.SuffStyleID != null && !string.IsNullOrEmpty(v.SuffIndentifierValue))
                    {
                        if (v.SuffIndentifierValue != DateTime.Now.ToString(v.CurrentSuffIdentifierStyle.Name))
                        {
                            v.SuffIndentifierValue = DateTime.Now.ToString(v.CurrentSuffIdentifierStyle.Name);
                            if (v.PreReset == true) v.DataBegin = v.DataBeginOrigin;
                        }
                    }
                    // The counter advances after any reset and before the entity is handed to
                    // ctx.Update under its NewSerialNumberID.
                    v.DataBegin = v.DataBegin + v.DataIncrement;
                    ctx.Update(v.NewSerialNumberID, v);
                }
                ctx.SaveChanges();
            }
            // Stamping happens after SaveChanges, so it affects only the returned objects.
            UpdateSerialNumberFunc(returnList);

            return returnList;
        }

        /// <summary>
        /// 获得器件机台原始记录号
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static SerialNumber GetUUTRecordNo(int classID, int typeID, string uutName, bool isUpdate = false)
        {
            // Wraps a single field in a list and returns its slot, which is null when no
            // definition matched.
            return GetUUTSerialNumber(new ObservableCollection<int>() { SerialField.RecordNo }, classID, typeID, uutName, isUpdate).FirstOrDefault();
        }


        public static SerialNumber GetUUTRecordNo(Cal2Context ctx, int SerialField, int classID, int typeID, string uutName, bool isUpdate = false)
        {
            // Here SerialField is the int parameter, not the SerialField type used by the other
            // wrappers, so the caller chooses the field.
            return GetUUTSerialNumber(ctx, new ObservableCollection<int>() { SerialField }, classID, typeID, uutName, isUpdate).FirstOrDefault();
        }

        /// <summary>
        /// 获得器件证书编号
        /// </summary>
        /// 
        /// <param name="classID"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static SerialNumber GetUUTCertNo(int classID, int typeID, string uutName, bool isUpdate = false)
        {
            return GetUUTSerialNumber(new ObservableCollection<int>() { SerialField.CertNo }, classID, typeID, uutName, isUpdate).FirstOrDefault();
        }

        public static SerialNumber GetUUTCertNo(CalibrationData data, string uutName, bool isUpdate = false)
        {
            SerialNumber sn = null;
            if (data != null)
            {
                int classID = (int)data.UUTClassID;
                int typeID = (int)data.UUTTypeID;
                // The business type selects a type-specific certificate number. All three branches
                // pass true rather than the isUpdate argument, so the matched counter is always
                // advanced.
                switch (data.BusinessTypeID)
                {
                    case int id when id == BusinessType.Test.TypeID:
                        sn = GetUUTTestCertNo(classID, typeID, uutName, true);
                        break;
                    case int id when id == BusinessType.Verification.TypeID:
                        sn = GetUUTVerificationCertNo(classID, typeID, uutName, true);
                        break;
                    case int id when id == BusinessType.Calibration.TypeID:
                        sn = GetUUTCalibrationCertNo(classID, typeID, uutName, true);
                        break;
                }
                // Falls back to the general certificate number, also advanced, when no
                // type-specific definition matched or the business type is none of the three.
                if (sn == null)
                {
                    sn = GetUUTCertNo(classID, typeID, uutName, true);
                }
            }
            return sn;
        }

        /// <summary>
        /// 获得器件比对证书编号
        /// </summary>
        /// 
        /// <param name="classID"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static SerialNumber GetUUTVerificationCertNo(int classID, int typeID, string uutName, bool isUpdate = false)
        {
            // Wraps the VerificationNo field in a single-field UUT lookup and returns its slot, or
            // null.
            return GetUUTSerialNumber(new ObservableCollection<int>() { SerialField.VerificationNo }, classID, typeID, uutName, isUpdate).FirstOrDefault();
        }

        /// <summary>
        /// 获得器件校准证书编号
        /// </summary>
        /// 
        /// <param name="classID"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static SerialNumber GetUUTCalibrationCertNo(int classID, int typeID, string uutName, bool isUpdate = false)
        {
            // Wraps the CalibrationNo field in a single-field UUT lookup and returns its slot, or
            // null.
            return GetUUTSerialNumber(new ObservableCollection<int>() { SerialField.CalibrationNo }, classID, typeID, uutName, isUpdate).FirstOrDefault();
        }

        /// <summary>
        /// 获得器件检测证书编号
        /// </summary>
        /// 
        /// <param name="classID"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static SerialNumber GetUUTTestCertNo(int classID, int typeID, string uutName, bool isUpdate = false)
        {
            // Wraps the TestNo field in a single-field UUT lookup and returns its slot, or null.
            return GetUUTSerialNumber(new ObservableCollection<int>() { SerialField.TestNo }, classID, typeID, uutName, isUpdate).FirstOrDefault();
        }

        /// <summary>
        /// 获得标准装置原始记录/样品编号/二维码
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<SerialNumber> GetReferenceSerialNumber(ObservableCollection<int> serialFieldIDList)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<SerialNumber> returnList = new ObservableCollection<SerialNumber>();
                // Reference-device definitions have no class, type or SubType scoping; each field
                // takes the first enabled LABDEVICE row, with no counter advance here.
                var query = from t in ctx.SerialNumberCategories
                            where t.IsEnable == true && t.SerialTypeID == SerialType.LABDEVICE
                            select t;
                foreach (var serialFieldID in serialFieldIDList)
                {
                    // FirstOrDefault on the query runs a database query per field, and a field
                    // with no row adds a null, keeping the result aligned with the input order.
                    returnList.Add(query.FirstOrDefault(t => t.SerialFieldID == serialFieldID));
                }
                UpdateSerialNumberFunc(returnList);
                return returnList;
            }
        }

        /// <summary>
        /// 获得标准装置样品编号
        /// </summary>
        /// <returns></returns>
        public static SerialNumber GetReferenceSampleNo()
        {
            // Returns the reference sample-number definition, or null if none is enabled.
            return GetReferenceSerialNumber(new ObservableCollection<int>() { SerialField.SampleNo }).FirstOrDefault();
        }

        /// <summary>
        /// 获得器件日程序列号
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<SerialNumber> GetScheduleSerialNumber(ObservableCollection<int> serialFieldIDList)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ObservableCollection<SerialNumber> returnList = new ObservableCollection<SerialNumber>();
                // Schedule definitions are resolved like reference ones: the first enabled
                // SCHEDULE row per field, null when absent.
                var query = from t in ctx.SerialNumberCategories
                            where t.IsEnable == true && t.SerialTypeID == SerialType.SCHEDULE
                            select t;
                foreach (var serialFieldID in serialFieldIDList)
                {
                    returnList.Add(query.FirstOrDefault(t => t.SerialFieldID == serialFieldID));
                }
                UpdateSerialNumberFunc(returnList);
                return returnList;
            }
        }

        /// <summary>
        /// 获得器件日程号
        /// </summary>
        /// <returns></returns>
        public static SerialNumber GetUUTScheduleNo()
        {
            // Returns the UUT schedule-number definition, or null if none is enabled.
            return GetScheduleSerialNumber(new ObservableCollection<int>() { SerialField.UUTScheduleNo }).FirstOrDefault();
        }

        /// <summary>
        /// 获得标准装置日程号
        /// </summary>
        /// <returns></returns>
        public static SerialNumber GetReferenceScheduleNo()
        {
            // Returns the reference schedule-number definition, or null if none is enabled.
            return GetScheduleSerialNumber(new ObservableCollection<int>() { SerialField.ReferenceScheduleNo }).FirstOrDefault();
        }

        /// <summary>
        /// 获得日程任务号
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static ObservableCollection<SerialNumber> GetCalTaskSerialNumber(int uutTypeID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Keeps enabled CAL_TASK rows that are either global (ClassID null) or tied to the
                // given device type.
                var query = from t in ctx.SerialNumberCategories
                            where t.IsEnable == true && t.SerialTypeID == SerialType.CAL_TASK && (t.ClassID == null || (t.TypeID.HasValue && t.TypeID.Value == uutTypeID))
                            select t;

                ObservableCollection<SerialNumber> returnList = new ObservableCollection<SerialNumber>(query);
                UpdateSerialNumberFunc(returnList);
                return returnList;
            }
        }

        public static SerialNumber GetCalTaskName(int uutTypeID)
        {
            ObservableCollection<SerialNumber> collection = GetCalTaskSerialNumber(uutTypeID);
            // Prefers a row enabled for the current device type whose TypeID equals uutTypeID;
            // otherwise it takes the first row in query order, which has no explicit sort. The
            // result is null when the query returned nothing.
            SerialNumber sn = collection.FirstOrDefault(t => t.CurrentUUTTypeEnable && t.TypeID.Value == uutTypeID);
            if (sn == null)
                sn = collection.FirstOrDefault();
            return sn;
        }

        /// <summary>
        /// 更新序列号值
        /// </summary>
        /// <param name="serialnumber"></param>
        /// <returns></returns>
        public static bool Update(SerialNumber serialnumber)
        {
            // A null argument returns false without opening a context.
            if (serialnumber == null) return false;
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Advances the in-memory value by DataIncrement before saving, so the caller's
                // object also holds the new value; the result is true when at least one row was
                // written.
                serialnumber.DataBegin = serialnumber.DataBegin + serialnumber.DataIncrement;
                ctx.Update(serialnumber.NewSerialNumberID, serialnumber);
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 更新序列号值
        /// </summary>
        /// <param name="serialNumberList"></param>
        /// <returns></returns>
        public static bool Update(ObservableCollection<SerialNumber> serialNumberList)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Null entries, such as unresolved slots from the lookups, are skipped. A list
                // with only nulls saves nothing and returns false.
                foreach (var serialnumber in serialNumberList)
                {
                    if (serialnumber == null)
                    {
                        continue;
                    }
                    serialnumber.DataBegin = serialnumber.DataBegin + serialnumber.DataIncrement;
                    ctx.Update(serialnumber.NewSerialNumberID, serialnumber);
                }
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 条件查询
        /// </summary>
        /// <param name="serialtypeID"></param>
        /// <returns></returns>
        public static ObservableCollection<SerialNumber> GetDataBySerialType(int serialtypeID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Only rows with a NewSerialNumberID are loaded.
                var query = from t in ctx.SerialNumberCategories
                            where !string.IsNullOrEmpty(t.NewSerialNumberID) && t.SerialTypeID==serialtypeID
                            select t;
                // Load fills the context's tracked set, and Local, the collection of entities that
                // context tracks, is returned instead of the query result.
                query.OrderByDescending(t => t.UpdateDate).Load();               
                return ctx.SerialNumberCategories.Local;
            }
        }

        /// <summary>
        /// 条件查询
        /// </summary>
        /// <param name="serialtypeID"></param>
        /// <returns></returns>
        public static ObservableCollection<SerialNumber> GetDataBySerialTypeV2(string serialtypeID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                var query = from t in ctx.SerialNumberCategories
                            where !string.IsNullOrEmpty(t.NewSerialNumberID)
                            select t;
                if (!string.IsNullOrEmpty(serialtypeID))
                {
                    // An empty type string means no type filter; a non-numeric string makes
                    // int.Parse throw a FormatException.
                    int serialTypeValue = int.Parse(serialtypeID);
                    query = query.Where(t=>t.SerialTypeID==serialTypeValue);
                }
                query.OrderByDescending(t => t.UpdateDate).Load();
                return ctx.SerialNumberCategories.Local;
            }
        }

        public static ObservableCollection<SerialNumber> GetSerialNumberExactly(int serialtypeID, int? serialfieldID, int? classID, int? typeID, string subType)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                var query = from t in ctx.SerialNumberCategories
                            where !string.IsNullOrEmpty(t.NewSerialNumberID)
                            select t;
                // Each filter is an equality on the given value, so serial type, field, class,
                // type and SubType must all match.
                query = query.Where(t => t.SerialTypeID == serialtypeID);
                query = query.Where(t => t.SerialFieldID == serialfieldID);
                query = query.Where(t => t.ClassID == classID);
                query = query.Where(t => t.TypeID == typeID);
                query = query.Where(t => t.SubType == subType);
                query.OrderByDescending(t => t.UpdateDate).Load();
                return ctx.SerialNumberCategories.Local;
            }
        }

        /// <summary>
        /// 根据ID领取值
        /// </summary>
        /// <param name="serialNumberID"></param>
        /// <returns></returns>
        public static SerialNumber GetDataBySerialNumberID(string serialNumberID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                var query = from t in ctx.SerialNumberCategories
                            where t.NewSerialNumberID == serialNumberID
                            select t;
                query.OrderByDescending(t => t.UpdateDate).Load();
                // No row with that ID returns null; otherwise the first tracked entity is
                // returned, which the descending UpdateDate order makes the most recently updated.
                if (ctx.SerialNumberCategories.Local.Count == 0)
                {
                    return null;
                }
                return ctx.SerialNumberCategories.Local[0];
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="serialnumber"></param>
        /// <returns></returns>
        public static bool Save(SerialNumber serialnumber)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // An empty NewSerialNumberID marks a new definition, which gets a fresh ID from
                // Cal2Guid.NewGuid and is added. Otherwise the row is updated under its existing
                // ID.
                if (string.IsNullOrEmpty(serialnumber.NewSerialNumberID))
                {
                    serialnumber.NewSerialNumberID = Cal2Guid.NewGuid();
                    ctx.SerialNumberCategories.Add(serialnumber);
                }
                else
                    ctx.Update(serialnumber.NewSerialNumberID, serialnumber);
                // True when at least one row was written.
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="serialnumberID"></param>
        /// <returns></returns>
        public static bool Delete(string serialnumberID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // An unknown ID returns false without saving.
                var serialnumber = ctx.SerialNumberCategories.FirstOrDefault(t => t.NewSerialNumberID.Equals(serialnumberID));
                if (serialnumber == null)
                {
                    return false;
                }
                ctx.SerialNumberCategories.Remove(serialnumber);
                return ctx.SaveChanges() > 0;
            }
        }

        private static void UpdateSerialNumberFunc(ObservableCollection<SerialNumber> serialNumberList)
        {
            // All serves as a loop here, because the lambda always returns true and so every item
            // is visited. Null slots are skipped, and EmployeeID becomes null when no user is
            // logged in.
            if (serialNumberList != null)
                serialNumberList.All(sn =>
                {
                    if (sn == null) return true;
                    sn.EmployeeID = GlobalParam.Instance.LoginUser?.JobNumber;
                    return true;
                });
        }
    }
}
