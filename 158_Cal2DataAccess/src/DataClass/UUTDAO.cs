/*
 * Static query helpers that read UUT records from Cal2Context. Apart from the overload that takes
 * a caller's context, the query methods open a context per call and dispose it before returning.
 * Most of them exclude rows whose IsDelete is true and eager-load Customer and UUTCategory, so
 * those links are already filled when the context is gone. They then call Load and return the
 * context's Local collection as an ObservableCollection for binding. Lookups by UUTID share one
 * overload that also attaches the temperature calibration level, and FilterByUUTCategory narrows
 * an already loaded list in memory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data.Entity;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DataAccess.DataClass
{
    public partial class UUTDAO
    {
        private const int ITEMS_COUNT_PER_PAGE = 500;

        /// <summary>
        /// UUTDAO(被校器) 获取 UUT表信息
        /// </summary>
        public static ObservableCollection<UUT> GetData()
        {
            // A fresh context tracks nothing yet, so after Load its Local collection holds exactly
            // the rows this query brought in, which is why Local can be returned as the result.
            using (var ctx = Cal2Context.CreateInstance())
            {
                // Include eager-loads Customer and UUTCategory in the same query so both are
                // present on the returned entities after the context is disposed.
                ctx.UUTs
                    .Include(t => t.Customer)
                    .Include(t => t.UUTCategory)
                    .Where(t => t.IsDelete != true)
                    .OrderByDescending(t => t.UpdateDate)
                    .Load();
                return ctx.UUTs.Local;
            }
        }

        /// <summary>
        /// UUTDAO(被校器) 获取 UUT表DistinctInstallLocationList
        /// </summary>
        public static List<string> GetDistinctInstallLocationList()
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // Reads InstallLocation from every UUT row, including rows flagged IsDelete, since
                // no IsDelete filter is applied here.
                var locationList = from t in ctx.UUTs select t.InstallLocation;

                if (locationList == null)
                {
                    return null;
                }
                else
                {
                    List<string> ResultList = new List<string>();

                    // ToList runs the query against the database; everything after this works in
                    // memory.
                    List<string> mm = locationList.ToList();

                    if (mm != null)
                    {
                        // Removes duplicates and keeps the order of first appearance, with a
                        // linear Contains per item. For example, locations ["A","B","A",null]
                        // become ["A","B",null], and a null location is kept once like any other
                        // value.
                        for (int i = 0; i < mm.Count; i++)
                        {
                            if (!ResultList.Contains(mm[i]))
                                ResultList.Add(mm[i]);
                        }
                    
                    }
                    return ResultList;

                }


            }
        }
        

        /// <summary>
        /// UUTDAO(被校器) 获取 UUT表信息通过factoryNo
        /// </summary>
        public static UUT GetUUTByFactoryNo(string factoryNo)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // Matches on exact FactoryNo among rows not flagged IsDelete; several rows may
                // share the number, and all of them are loaded into Local.
                ctx.UUTs
                    .Include(t => t.Customer)
                    .Include(t => t.UUTCategory)
                    .Where(t => t.IsDelete != true && t.FactoryNo.Equals(factoryNo))
                    .OrderByDescending(t => t.UpdateDate)
                    .Load();
                // Returns null when nothing matched; otherwise it returns the first tracked entity
                // rather than the whole set.
                if (ctx.UUTs.Local.Count == 0)
                {
                    return null;
                }
                else
                {
                    return ctx.UUTs.Local[0];
                }
            }
        }

        /// <summary>
        /// UUTDAO(被校器) 获取 UUT表信息通过uutTypeID和factoryNo
        /// </summary>
        public static UUT GetUUTByFactoryNo(int uutTypeID, string factoryNo)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // Same lookup as the single-argument overload, but the match is also narrowed to
                // one UUTTypeID, so equal factory numbers under different types don't collide.
                ctx.UUTs
                    .Include(t => t.Customer)
                    .Include(t => t.UUTCategory)
                    .Where(t => t.IsDelete != true  && t.UUTTypeID == uutTypeID && t.FactoryNo.Equals(factoryNo))
                    .OrderByDescending(t => t.UpdateDate)
                    .Load();
                if (ctx.UUTs.Local.Count == 0)
                {
                    return null;
                }
                else
                {
                    return ctx.UUTs.Local[0];
                }
            }
        }

        /// <summary>
        /// UUTDAO(被校器) 获取 UUT表信息通过uutId
        /// </summary>
        public static UUT GetDataByUUTID(string UUTID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // Delegates to the context-taking overload so the lookup and the calibration-level
                // resolution are written once.
                return GetDataByUUTID(UUTID, ctx);
            }
        }

        /// <summary>
        /// UUTDAO(被校器) 获取 UUT表信息通过uutId
        /// </summary>
        public static UUT GetSysDataByUUTID(string UUTID)
        {
            // Builds a connection string to a separate standalone database found at the
            // USER_MULTIMETERMODEL_PATH file, so the same UUTID lookup runs against that store
            // instead of the default one.
            string connectionString = Cal2Context.GetStandaloneConnectionString(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_PATH);

            using (var ctx = Cal2Context.CreateInstance(connectionString, true))
            {
                return GetDataByUUTID(UUTID, ctx);
            }
        }

        /// <summary>
        /// UUTDAO(被校器) 获取 UUT表信息通过uutId
        /// </summary>
        public static UUT GetDataByUUTID(string UUTID, Cal2Context ctx)
        {
            // The caller owns ctx and its disposal. If several rows share the UUTID, ordering by
            // UpdateDate descending before FirstOrDefault returns the most recently updated one.
            UUT uut = ctx.UUTs.Include(t => t.Customer)
                    .Include(t => t.UUTCategory)
                    .Where(t => t.IsDelete != true && t.UUTID == UUTID)
                    .OrderByDescending(t => t.UpdateDate).FirstOrDefault();
            if (uut == null)
                return null;
            // When TMPLevelID is null or empty, TemperatureCalibrationLevel is left as it came
            // from the entity.
            if(!String.IsNullOrEmpty(uut.TMPLevelID))
            {
                // The UnKnown level is matched by LevelID and the shared static instance is
                // assigned, so no table lookup is done for it.
                if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.UnKnown.LevelID)
                {
                    uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.UnKnown;
                }
                else
                {
                    // Looks the level up in the same context; FirstOrDefault yields null if no row
                    // has that LevelID. The result is then passed to SetResources.
                    uut.TemperatureCalibrationLevel = ctx.TemperatureUUTCalibrationLevels.FirstOrDefault(t => t.LevelID == uut.TMPLevelID);
                    TemperatureUUTCalibrationLevelDAO.SetResources(uut.TemperatureCalibrationLevel);
                }
            }
            return uut;
        }

        /// <summary>
        /// UUTDAO (被校器)获取 UUT表信息
        /// </summary>
        public static ObservableCollection<UUT> GetDataByCondition(int nType, UUTType type, string customerText, string NameValue, string ModelValue, string FactoryNoValue, string SampleNoValue,
                                    string ConsignationNoValue, string ReserveNoOneValue, string ReserveNoTwoValue, string PressureRangeValue,string PressureRangeValue1,
            string OperatorValue, DateTime? DateLow, DateTime? DateHigh, bool IsOverdue, bool IsNullDueDate, int CycleCal, string installLocation, string DUTNoValue = "")
        {
            using (var ctx = Cal2Context.CreateInstance())
            {

                // Every filter below is composed onto this IQueryable. Nothing runs until Load, so
                // all chosen conditions go to the database as one query.
                IQueryable<UUT> uutList = ctx.UUTs.Include(t => t.Customer)
                    .Include(t => t.UUTCategory)
                    .Where(t => t.IsDelete != true);

                if (type != null)
                {
                    uutList = from t in uutList
                              where t.UUTTypeID == type.UUTTypeID
                              select t;
                }
                // Each text filter is skipped when its value is null or empty. When applied it is
                // a substring match via Contains; the customer filter also drops UUTs with no
                // customer.
                if (!String.IsNullOrEmpty(customerText))
                {
                    uutList = from t in uutList
                              where t.Customer != null && t.Customer.Name.Contains(customerText)
                              select t;
                }
                if (!String.IsNullOrEmpty(NameValue))
                {
                    uutList = from t in uutList
                              where t.Name.Contains(NameValue)
                              select t;
                }
                if (!String.IsNullOrEmpty(ModelValue))
                {
                    uutList = from t in uutList
                              where t.Model.Contains(ModelValue)
                              select t;
                }
                if (!String.IsNullOrEmpty(installLocation))
                {
                    uutList = from t in uutList
                              where t.InstallLocation.Contains(installLocation)
                              select t;
                }
                if (!String.IsNullOrEmpty(FactoryNoValue))
                {
                    uutList = from t in uutList
                              where t.FactoryNo.Contains(FactoryNoValue)
                              select t;
                }
                if (!String.IsNullOrEmpty(SampleNoValue))
                {
                    uutList = from t in uutList
                              where t.SampleNo.Contains(SampleNoValue)
                              select t;
                }
                if (!String.IsNullOrEmpty(DUTNoValue))
                {
                    uutList = from t in uutList
                              where t.DUTNo!=null && t.DUTNo.Contains(DUTNoValue)
                              select t;
                }
                if (!String.IsNullOrEmpty(ConsignationNoValue))
                {
                    uutList = from t in uutList
                              where t.ConsignationNo.Contains(ConsignationNoValue)
                              select t;
                }
                if (!String.IsNullOrEmpty(ReserveNoOneValue))
                {
                    uutList = from t in uutList
                              where t.ReserveNoOne.Contains(ReserveNoOneValue)
                              select t;
                }
                if (!String.IsNullOrEmpty(ReserveNoTwoValue))
                {
                    uutList = from t in uutList
                              where t.ReserveNoTwo.Contains(ReserveNoTwoValue)
                              select t;
                }
                // This is an exact match on InputSignalString against either of two values. It is
                // switched on only by the first value; the second is just the alternative match.
                if (!String.IsNullOrEmpty(PressureRangeValue))
                {
                    uutList = from t in uutList
                              where t.InputSignalString.Equals(PressureRangeValue) || t.InputSignalString.Equals(PressureRangeValue1)
                              select t;
                }
                if (!String.IsNullOrEmpty(OperatorValue))
                {
                    uutList = from t in uutList
                              where t.Operator.Contains(OperatorValue)
                              select t;
                }
                // CycleCal 1 keeps only cyclic UUTs, 2 keeps the rest (false or no value), and any
                // other number adds no filter.
                if (CycleCal == 1)
                {
                    //循环被校器
                    uutList = from t in uutList
                              where t.IsCycleCal == true
                              select t;
                }
                else if (CycleCal == 2)
                {
                    //非循环被校器
                    uutList = from t in uutList
                              where t.IsCycleCal != true
                              select t;
                }
                // nType chooses which date field is filtered and sorted on. Ranges are half-open,
                // from DateLow up to but not including DateHigh, so DateHigh should be the day
                // after the last day wanted.
                if (nType == 1)
                {
                    uutList = from t in uutList
                              where t.CreateDate >= DateLow && t.CreateDate < DateHigh
                              orderby t.CreateDate descending
                              select t;
                }
                else if (nType == 2)
                {
                    uutList = from t in uutList
                              where t.UpdateDate >= DateLow && t.UpdateDate < DateHigh
                              orderby t.UpdateDate descending
                              select t;
                }
                else if (nType == 3)
                {
                    uutList = from t in uutList
                              where t.CalDate >= DateLow && t.CalDate < DateHigh
                              orderby t.CalDate descending
                              select t;
                }
                else if (nType == 4)
                {
                    // Midnight today, so "overdue" means DueDate is before today. An item due
                    // earlier today is not overdue.
                    var dateNow = DateTime.Now.Date;
                    // The two flags widen the DueDate range with OR clauses. IsOverdue adds every
                    // UUT already past due, IsNullDueDate adds every UUT with no DueDate, and with
                    // both set a UUT is kept if any of the three holds.
                    if (!IsOverdue && !IsNullDueDate)
                    {
                        //只按DueDate查询
                        uutList = from t in uutList
                                  where t.DueDate >= DateLow && t.DueDate < DateHigh
                                  orderby t.DueDate descending
                                  select t;
                    }
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        //按DueDate或者已过期的UUT
                        uutList = from t in uutList
                                  where (t.DueDate >= DateLow && t.DueDate < DateHigh) || (t.DueDate < dateNow)
                                  orderby t.DueDate descending
                                  select t;
                    }
                    else if (!IsOverdue & IsNullDueDate)
                    {
                        //按DueDate或者没有DueDate的UUT
                        uutList = from t in uutList
                                  where (t.DueDate >= DateLow && t.DueDate < DateHigh) || (t.DueDate.HasValue == false)
                                  orderby t.DueDate descending
                                  select t;
                    }
                    else if (IsOverdue & IsNullDueDate)
                    {
                        //按DueDate或者已过期或者没有DueDate的UUT
                        uutList = from t in uutList
                                  where (t.DueDate >= DateLow && t.DueDate < DateHigh) || (t.DueDate < dateNow) || (t.DueDate.HasValue == false)
                                  orderby t.DueDate descending
                                  select t;
                    }
                       
                }
                else if (nType == 5)
                {
                    // Filters on ReceiveDate but sorts by ManufactureDate.
                    uutList = from t in uutList
                              where t.ReceiveDate >= DateLow && t.ReceiveDate < DateHigh
                              orderby t.ManufactureDate descending
                              select t;
                }
                else if (nType == 6)
                {
                    uutList = from t in uutList
                              where t.ManufactureDate >= DateLow && t.ManufactureDate < DateHigh
                              orderby t.ManufactureDate descending
                              select t;
                }
                else
                {
                    // Any nType other than 1 to 6 (for example 0) applies no date filter and sorts
                    // newest CreateDate first.
                    uutList = from t in uutList
                              orderby t.CreateDate descending
                              select t;
                }
                // Load runs the composed query and attaches the results to the context, which
                // fills ctx.UUTs.Local.
                uutList.Load();

                return ctx.UUTs.Local;
            }
        }

        /// <summary>
        /// UUTDAO(被校器) 查询 UUT表信息
        /// </summary>
        public static ObservableCollection<UUT> GetDataByConditionByIds(List<string> ids)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                IQueryable<UUT> uutList = ctx.UUTs.Include(t => t.Customer)
                    .Include(t => t.UUTCategory)
                    .Where(t => t.IsDelete != true);

                // ids.Contains matches any listed UUTID. An empty list matches no rows, and
                // repeated ids do not repeat results.
                uutList = from t in uutList
                          where ids.Contains(t.UUTID)
                          select t;
                uutList = uutList.OrderByDescending(t => t.CreateDate);

                uutList.Load();

                return ctx.UUTs.Local;
            }
        }

        /// <summary>
        /// UUTDAO (被校器)获取 UUT表信息
        /// </summary>
        public static ObservableCollection<UUT> GetDataByCondition(UUTType type)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                IQueryable<UUT> uutList = ctx.UUTs.Include(t => t.Customer)
                    .Include(t => t.UUTCategory)
                    .Where(t => t.IsDelete != true);
                // A null type skips the type filter, so every UUT not flagged IsDelete is loaded.
                if (type != null)
                {
                    uutList = from t in uutList
                              where t.UUTTypeID == type.UUTTypeID
                              select t;
                }
                uutList = uutList.OrderByDescending(t => t.UpdateDate);
                uutList.Load();

                return ctx.UUTs.Local;
            }
        }

        /// <summary>
        /// UUTDAO(被校器) 查询 UUT表信息,根据不同的被校准器类型批量查询
        /// </summary>
        public static ObservableCollection<UUT> GetDataByUUTTypeID(List<long> uutTypes)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                IQueryable<UUT> uutList = ctx.UUTs.Include(t => t.Customer)
                    .Include(t => t.UUTCategory)
                    .Where(t => t.IsDelete != true);
                // Keeps UUTs whose UUTTypeID equals any value in uutTypes.
                uutList = from t in uutList
                          where uutTypes.Any(o => o == t.UUTTypeID)
                          select t;
                uutList = uutList.OrderByDescending(t => t.UpdateDate);
                uutList.Load();

                return ctx.UUTs.Local;
            }
        }

      
        /// <summary>
        /// Works in memory on an already loaded list and leaves the database alone. The result is
        /// the union of UUTs from every checked category; for example, with A and C checked and B
        /// unchecked it keeps UUTs whose NewCategoryID is A or C.
        /// </summary>
        public static ObservableCollection<UUT> FilterByUUTCategory(ObservableCollection<UUT> uutList, ObservableCollection<UUTCategory> uutCategoryList)
        {
            // Records whether any category was checked, which decides between returning a filtered
            // copy and the input list itself.
            bool isChecked = false; //标识checkbox
            IEnumerable<UUT> tmpList = null;
            // Null categories and unchecked ones are skipped.
            foreach (UUTCategory category in uutCategoryList)
            {
                if (category != null && category.IsCurrentCategoryChecked)
                {
                    isChecked = true;
                    // The first checked category starts the sequence, and each later one is merged
                    // with Union, which drops UUTs already present under UUT's equality. The
                    // sequence stays deferred until it is copied into the new collection.
                    if (tmpList == null)
                        tmpList = uutList.Where(t => t.NewCategoryID == category.NewCategoryID);
                    else
                        tmpList = tmpList.Union(uutList.Where(t => t.NewCategoryID == category.NewCategoryID));//uuttest checkbox取并集
                }
            }
            // With no checked category the same uutList instance is returned, not a copy, so later
            // changes to the result also change the caller's list.
            if (isChecked)
                if (tmpList != null)
                    return new ObservableCollection<UUT>(tmpList);
                else
                    return new ObservableCollection<UUT>();
            else
                return uutList;
        }
    }
}
