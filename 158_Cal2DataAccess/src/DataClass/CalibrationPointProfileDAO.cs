/*
 * Stores and looks up calibration point profiles in the PointProfiles set of a Cal2Context. Every
 * method opens its own short-lived context, so nothing is shared between calls. Lookup methods
 * build the query by adding one Where filter per supplied condition (range bounds and unit, point
 * counts, type IDs), order by UpdateDate newest first, then either load the rows and return the
 * context's Local collection or return the first row. Save methods join the set points into a
 * PointList string separated by "丨" and reuse the most recently updated row that matches it, or
 * add a new row. They then overwrite the range, counts, IDs, serialized point data, timestamp and
 * operator, and return whether SaveChanges wrote anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.VolFlow;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Common;
using System.Data.Entity;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Holds only static methods and no fields, so each call reads or writes the database directly
    /// and callers need no set-up or call order.
    /// </summary>
    public class CalibrationPointProfileDAO
    {
        /// <summary>
        /// 获取量程下的校准点配置方案列表
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static ObservableCollection<CalibrationPointProfiles> GetCalibrationPointProfileList(PressureRange range)
        {
            // A fresh context per call means its Local collection ends up holding only the rows
            // this method's query loads.
            using (var mysql = Cal2Context.CreateInstance())
            {
                // Rows with a null PointList are never returned by this method.
                var query = mysql.PointProfiles.Where(t => t.PointList != null);

                // With a null range no range filter is added, so every profile that has a point
                // list is loaded, whatever its range.
                if (range != null)
                {
                    // The bounds are compared for exact double equality, so a stored bound of 0.1
                    // does not match a range bound computed as 0.1000000001. The range members are
                    // read from the captured object when the query runs.
                    query = query.Where(t => t.RangeLow == range.Down.P);
                    query = query.Where(t => t.RangeHigh == range.Up.P);
                    query = query.Where(t => t.RangeUnit == range.Unit.Name);
                }
                // Load runs the query and attaches the result rows to the context; nothing is
                // copied into a separate list here.
                query.Load();
                // The caller receives the tracked entities already loaded into Local; they stay in
                // the collection after the using block disposes the context.
                return mysql.PointProfiles.Local;
            }
        }

        /// <summary>
        /// Temperature lookup that mirrors NewSaveForTemperature. It compares the range unit by
        /// Display, always filters on the UUT type and returns the loaded rows newest first.
        /// </summary>
        public static ObservableCollection<CalibrationPointProfiles> GetTemperatureCalibrationPointProfileListByCondition(TemperatureRange range,int uutTypeID)
        {
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t=>t.PointList != null);
                // The save methods put "丨" only between two set points, so this filter leaves out
                // profiles that were saved with a single point.
                query = query.Where(t => t.PointList.Contains("丨"));
               

                if (range != null)
                {
                    query = query.Where(t => t.RangeLow == range.Lower.Value);
                    query = query.Where(t => t.RangeHigh == range.Upper.Value);
                    // The unit is compared through Display, which is the form
                    // NewSaveForTemperature writes into RangeUnit.
                    query = query.Where(t => t.RangeUnit == range.Unit.Display);
                }
                // Unlike the other lookups, the UUT type here is a required int and is always
                // applied, so rows whose UUTTypeID is null never match.
                query = query.Where(t => t.UUTTypeID == uutTypeID);
                // Newest first, so the most recently saved profile comes first in the query.
                query = query.OrderByDescending(t => t.UpdateDate);
                query.Load();
                return myctx.PointProfiles.Local;
            }
        }

        /// <summary>
        /// Upserts one temperature profile. The range comes from the profile's own
        /// AutoDivideSetPointRange, and the whole pointProBase is serialized as PointData. The
        /// method returns false without opening a context when there is no profile or it has no
        /// points.
        /// </summary>
        public static bool NewSaveForTemperature(CalibrationPointProfileBase pointProBase, int? uuttypeid)
        {
            // The range is taken from the profile itself rather than passed in, so the stored and
            // matched range always belongs to the saved profile.
            var range = pointProBase != null ? pointProBase.AutoDivideSetPointRange : null;

            // At least one point is required, because the list below starts from Points[0].
            if (pointProBase != null && pointProBase.Points != null && pointProBase.Points.Count >= 1)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    // The list starts with the first set point, and each later point is appended
                    // after the separator. If DoubleToICString renders three points as "0", "50"
                    // and "100", the result is "0丨50丨100".
                    pointList = DataConverter.DoubleToICString(pointProBase.Points[0].SetPoint);
                    for (int i = 1; i < pointProBase.Points.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(pointProBase.Points[i].SetPoint);
                    }
                    // StartsWith combined with the length check matches only rows whose PointList
                    // equals the new list exactly. A row must also agree on UUT type, range
                    // bounds, unit and point count before it is reused.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.UUTTypeID == uuttypeid && t.RangeLow == range.Lower.Value && t.RangeHigh == range.Upper.Value && t.RangeUnit == range.Unit.Display && t.PointCount == pointProBase.Points.Count);

                    // If several rows match, only the most recently updated one is reused and
                    // overwritten; older duplicates stay as they are.
                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        // CreateDate is set only for a new row, so a reused row keeps its original
                        // creation time.
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        // The new entity is added to the context now, and its fields are filled in
                        // below before SaveChanges inserts it.
                        myctx.PointProfiles.Add(point);
                    }
                    // For a reused row these values already match the query filter; for a new row
                    // they set the key fields that later lookups filter on.
                    point.RangeLow = range.Lower.Value;
                    point.RangeHigh = range.Upper.Value;
                    point.RangeUnit = range.Unit.Display;

                    
                    point.PointCount = pointProBase.Points.Count;
                    point.UUTTypeID = uuttypeid;
                    // The whole point-profile object is serialized, not just the list of set
                    // points as in Save.
                    var stream = SerializerFactory.BinarySerialize(pointProBase);
                    // A null or empty stream leaves PointData untouched. A reused row then keeps
                    // its earlier data, and a new row stays without data.
                    if (stream != null && stream.Length > 0)
                    {
                        point.PointData = stream.GetBuffer();
                    }
                    // Storing the joined list is what lets the next save with the same points find
                    // and reuse this row.
                    point.PointList = pointList;
                    
                    point.UpdateDate = DateTime.Now;
                    // The operator is the login user of the running WPF application, read through
                    // the IApp interface.
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    // SaveChanges returns the number of rows written, so true means the insert or
                    // update reached the database.
                    return (myctx.SaveChanges() > 0);
                }
            }
            // Reached when the profile is null or has no points; the database is not touched.
            return false;
        }

        /// <summary>
        /// 获取满足条件的最近一次保存的校准点配置方案列表
        /// </summary>
        /// <param name="range"></param>
        /// <param name="setPointCount"></param>
        /// <param name="positiveSetPointCount"></param>
        /// <param name="negativeSetPointCount"></param>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static ObservableCollection<CalibrationPointProfiles> GetCalibrationPointProfileListByCondition(
            PressureRange range, int? setPointCount, int? positiveSetPointCount,
            int? negativeSetPointCount, int? uutTypeID)
        {
            // Same per-call context as above, so Local holds only this query's rows.
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t => t.PointList != null);
                // Keeps only multi-point profiles, as the separator appears only between two set
                // points.
                query = query.Where(t => t.PointList.Contains("丨"));

                // The range filter is skipped both for a null range and for one that reports
                // itself empty, so either case matches profiles of any range.
                if (range != null && !range.IsEmpty())
                {
                    query = query.Where(t => t.RangeLow == range.Down.P);
                    query = query.Where(t => t.RangeHigh == range.Up.P);
                    // The unit is compared by Name, the form Save and NewSave write for pressure
                    // ranges.
                    query = query.Where(t => t.RangeUnit == range.Unit.Name);
                }
                // Each count filter applies only when a value is given. For example, setPointCount
                // 5 with the other counts null keeps rows with PointCount 5, whatever their
                // positive and negative counts.
                if (setPointCount.HasValue) query = query.Where(t => t.PointCount == setPointCount.Value);
                if (positiveSetPointCount.HasValue) query = query.Where(t => t.PositivePointCount == positiveSetPointCount.Value);
                if (negativeSetPointCount.HasValue) query = query.Where(t => t.NegativePointCount == negativeSetPointCount.Value);
                if (uutTypeID.HasValue) query = query.Where(t => t.UUTTypeID == uutTypeID.Value);
                // Callers looking for the most recent profile should take the first row returned.
                query = query.OrderByDescending(t => t.UpdateDate);
                query.Load();
                return myctx.PointProfiles.Local;
            }
        }

        /// <summary>
        /// Lookup for a Signal range. LRV, URV and Unit are compared directly, and the range filter
        /// is skipped only when the range is null (there is no emptiness check).
        /// </summary>
        public static ObservableCollection<CalibrationPointProfiles> GetCalibrationPointProfileListByCondition(
            Signal range, int? setPointCount, int? positiveSetPointCount,
            int? negativeSetPointCount, int? uutTypeID)
        {
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t => t.PointList != null);
                query = query.Where(t => t.PointList.Contains("丨"));

                if (range != null )
                {
                    query = query.Where(t => t.RangeLow == range.LRV);
                    query = query.Where(t => t.RangeHigh == range.URV);
                    // Unit is compared as the plain string NewSave(Signal) stores, with no Name or
                    // Display conversion.
                    query = query.Where(t => t.RangeUnit == range.Unit);
                }
                if (setPointCount.HasValue) query = query.Where(t => t.PointCount == setPointCount.Value);
                if (positiveSetPointCount.HasValue) query = query.Where(t => t.PositivePointCount == positiveSetPointCount.Value);
                if (negativeSetPointCount.HasValue) query = query.Where(t => t.NegativePointCount == negativeSetPointCount.Value);
                if (uutTypeID.HasValue) query = query.Where(t => t.UUTTypeID == uutTypeID.Value);
                query = query.OrderByDescending(t => t.UpdateDate);
                query.Load();
                return myctx.PointProfiles.Local;
            }
        }

        /// <summary>
        /// Lookup for volume-flow ranges. Bounds come from Lower.Value and Upper.Value, and the
        /// unit from Display, the same fields the flowmeter save methods write.
        /// </summary>
        public static ObservableCollection<CalibrationPointProfiles> GetCalibrationPointProfileListByCondition(VolFlowRange range, int? setPointCount, int? positiveSetPointCount, int? negativeSetPointCount, int? uutTypeID)
        {
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t => t.PointList != null);
                query = query.Where(t => t.PointList.Contains("丨"));

                // A null or empty flow range drops all three range filters together.
                if (range != null && !range.IsEmpty())
                {
                    query = query.Where(t => t.RangeLow == range.Lower.Value);
                    query = query.Where(t => t.RangeHigh == range.Upper.Value);
                    query = query.Where(t => t.RangeUnit == range.Unit.Display);
                }
                if (setPointCount.HasValue) query = query.Where(t => t.PointCount == setPointCount.Value);
                if (positiveSetPointCount.HasValue) query = query.Where(t => t.PositivePointCount == positiveSetPointCount.Value);
                if (negativeSetPointCount.HasValue) query = query.Where(t => t.NegativePointCount == negativeSetPointCount.Value);
                if (uutTypeID.HasValue) query = query.Where(t => t.UUTTypeID == uutTypeID.Value);
                query = query.OrderByDescending(t => t.UpdateDate);
                query.Load();
                return myctx.PointProfiles.Local;
            }
        }

        /// <summary>
        /// 根据行业标准类型ID、分点法ID获取第一个校准点配置方案 过程校或油标压力表校准时使用
        /// </summary>
        /// <param name="range"></param>
        /// <param name="positiveSetPointCount"></param>
        /// <param name="negativeSetPointCount"></param>
        /// <param name="industryStandardTypeID"></param>
        /// <param name="divisionMethodID"></param>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static ObservableCollection<CalibrationPointProfiles> GetCalibrationPointProfileListByCondition(
            PressureRange range, int? positiveSetPointCount, int? negativeSetPointCount, int industryStandardTypeID, int divisionMethodID, int? uutTypeID)
        {
            // Unlike the other count-based overloads, this one has no separator filter and no
            // total-count filter. It always requires the industry standard type and division
            // method, so single-point profiles can also be returned.
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t => t.PointList != null);

                if (range != null)
                {
                    query = query.Where(t => t.RangeLow == range.Down.P);
                    query = query.Where(t => t.RangeHigh == range.Up.P);
                    query = query.Where(t => t.RangeUnit == range.Unit.Name);
                }
                if (positiveSetPointCount.HasValue) query = query.Where(t => t.PositivePointCount == positiveSetPointCount.Value);
                if (negativeSetPointCount.HasValue) query = query.Where(t => t.NegativePointCount == negativeSetPointCount.Value);
                // Both IDs are plain ints and always filter, so rows with other standard types or
                // division methods are excluded even when everything else matches.
                query = query.Where(t => t.IndustryStandardTypeID == industryStandardTypeID);
                query = query.Where(t => t.DivisionMethodID == divisionMethodID);
                if (uutTypeID.HasValue) query = query.Where(t => t.UUTTypeID == uutTypeID.Value);
                query = query.OrderByDescending(t => t.UpdateDate);
                query.Load();
                return myctx.PointProfiles.Local;
            }
        }

        /// <summary>
        /// 转换传感器使用。根据输入信号量程、打数点数、打数方向查询。
        /// </summary>
        /// <param name="inputSignalLRV"></param>
        /// <param name="inputSignalURV"></param>
        /// <param name="unit"></param>
        /// <param name="setPointCount"></param>
        /// <param name="positiveSetPointCount"></param>
        /// <param name="negativeSetPointCount"></param>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static ObservableCollection<CalibrationPointProfiles> GetCalibrationPointProfileListByCondition(
            double inputSignalLRV, double inputSignalURV, string unit, int? setPointCount, int? positiveSetPointCount, int? negativeSetPointCount,
             int? uutTypeID)
        {
            // Range filter for converted sensor inputs given as raw numbers. It is applied only
            // when both bounds are numbers and the unit is non-empty; passing NaN for either bound
            // drops all three range conditions at once.
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t => t.PointList != null);
                if (!double.IsNaN(inputSignalLRV) && !double.IsNaN(inputSignalURV) && !string.IsNullOrEmpty(unit))
                {
                    // Exact double equality again, so the bounds must equal what NewSaveForProcess
                    // stored.
                    query = query.Where(t => t.RangeLow == inputSignalLRV);
                    query = query.Where(t => t.RangeHigh == inputSignalURV);
                    query = query.Where(t => t.RangeUnit == unit);
                }
                if (setPointCount.HasValue) query = query.Where(t => t.PointCount == setPointCount.Value);
                if (positiveSetPointCount.HasValue) query = query.Where(t => t.PositivePointCount == positiveSetPointCount.Value);
                if (negativeSetPointCount.HasValue) query = query.Where(t => t.NegativePointCount == negativeSetPointCount.Value);
                if (uutTypeID.HasValue) query = query.Where(t => t.UUTTypeID == uutTypeID.Value);

                query = query.OrderByDescending(t => t.UpdateDate);
                // Like the lookup at 212, this one has no separator filter, so profiles with a
                // single set point are included.
                query.Load();
                return myctx.PointProfiles.Local;
            }
        }

        /// <summary>
        /// 根据行业标准类型ID、量程获取第一个校准点配置方案 标准仪器简化校准
        /// </summary>
        /// <param name="range"></param>
        /// <param name="industryStandardTypeID"></param>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static CalibrationPointProfiles GetFirstOrDefaultCalibrationPointProfile(PressureRange range, int industryStandardTypeID, int? uutTypeID)
        {
            // Returns a single entity rather than a collection. The query runs directly through
            // FirstOrDefault, so the result is the newest match, or null when nothing matches.
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t => t.PointList != null);

                if (range != null)
                {
                    query = query.Where(t => t.RangeLow == range.Down.P);
                    query = query.Where(t => t.RangeHigh == range.Up.P);
                    query = query.Where(t => t.RangeUnit == range.Unit.Name);
                }
                query = query.Where(t => t.IndustryStandardTypeID == industryStandardTypeID);
                if (uutTypeID.HasValue) query = query.Where(t => t.UUTTypeID == uutTypeID.Value);
                query = query.OrderByDescending(t => t.UpdateDate);
                // A null range or a missing UUT type simply widens the match; only the industry
                // standard type is always required.
                return query.FirstOrDefault();
            }
        }

        /// <summary>
        /// 保存仪表校准点配方(全部校准点配方)，若数据库中已存在点列表一致的配方时，修改该配方的量程、分点方法、使用分点数、IndustryStandardState，否则新建配方。
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="range"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool Save(CalibrationProfileBase profile, PressureRange range, UUTConfiguration uutConfiguration)
        {
            // Upserts a pressure profile keyed by point list, division method and industry
            // standard type. Range and UUT type are not part of the match, so a matching row saved
            // for another range or UUT type is overwritten with this call's values.
            if (profile != null && profile.Points != null && profile.Points.Count >= 1)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    pointList = DataConverter.DoubleToICString(profile.Points[0].SetPoint);
                    for (int i = 1; i < profile.Points.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(profile.Points[i].SetPoint);
                    }
                    // An exact PointList match plus the same division method and standard type
                    // picks the row to reuse.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.DivisionMethodID == profile.DivisionMethod.ID && t.IndustryStandardTypeID == uutConfiguration.StandardType.TypeID);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    // range must be non-null here; its bounds and unit replace whatever the reused
                    // row held.
                    point.RangeLow = range.Down.P;
                    point.RangeHigh = range.Up.P;
                    point.RangeUnit = range.Unit.Name;
                    point.PointCount = profile.Points.Count;
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    // Only the Points list is serialized, not the profile object. GetBuffer hands
                    // over the stream's underlying array, which stays valid after the using block
                    // disposes the stream.
                    using (MemoryStream stream = SerializerFactory.BinarySerialize(profile.Points))
                    {
                        if (stream != null && stream.Length > 0)
                        {
                            point.PointData = stream.GetBuffer();
                        }
                    }
                    // The three checks are independent. A range type matching none of them leaves
                    // the counts at their previous values on a reused row, or at their defaults on
                    // a new one.
                    if (range.RangeType == PressureRangeType.Negative)
                    {
                        point.PositivePointCount = 0;
                        point.NegativePointCount = profile.SetPointNumber;
                    }
                    if (range.RangeType == PressureRangeType.Positive)
                    {
                        point.PositivePointCount = profile.SetPointNumber;
                        point.NegativePointCount = 0;
                    }
                    // For a range crossing zero the negative count is derived. With 9 points and
                    // SetPointNumber 5, the positive count is 5 and the negative count is 9 - 5 +
                    // 1 = 5, so the two counts add up to one more than the number of points.
                    if (range.RangeType == PressureRangeType.NegativeToPositive)
                    {
                        point.PositivePointCount = profile.SetPointNumber;
                        point.NegativePointCount = profile.Points.Count - profile.SetPointNumber + 1;
                    }
                    // Stored last, together with the timestamp, so the next save with the same
                    // list finds this row.
                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// 保存压力调节器低压测量单元校准方案
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool SavePressureRegulatorLowProfile(PressureRegulatorCalibrationProfile profile, UUTConfiguration uutConfiguration)
        {
            // Saves the second (low-pressure) point set of a regulator profile. It follows the
            // same steps as Save, but uses Points2, Range2 and SetPointNumber2 and returns false
            // when Points2 is null or empty.
            if (profile != null && profile.Points2 != null && profile.Points2.Count >= 1)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    pointList = DataConverter.DoubleToICString(profile.Points2[0].SetPoint);
                    for (int i = 1; i < profile.Points2.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(profile.Points2[i].SetPoint);
                    }
                    // The match uses the list built from Points2 together with the profile's
                    // division method and standard type; Range2 is not part of the match.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.DivisionMethodID == profile.DivisionMethod.ID && t.IndustryStandardTypeID == uutConfiguration.StandardType.TypeID);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    point.RangeLow = profile.Range2.Down.P;
                    point.RangeHigh = profile.Range2.Up.P;
                    point.RangeUnit = profile.Range2.Unit.Name;
                    point.PointCount = profile.Points2.Count;
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    // Only Points2 is serialized, so PointData holds just this point set.
                    using (MemoryStream stream = SerializerFactory.BinarySerialize(profile.Points2))
                    {
                        if (stream != null && stream.Length > 0)
                        {
                            point.PointData = stream.GetBuffer();
                        }
                    }
                    if (profile.Range2.RangeType == PressureRangeType.Negative)
                    {
                        point.PositivePointCount = 0;
                        point.NegativePointCount = profile.SetPointNumber2;
                    }
                    if (profile.Range2.RangeType == PressureRangeType.Positive)
                    {
                        point.PositivePointCount = profile.SetPointNumber2;
                        point.NegativePointCount = 0;
                    }
                    // With 7 points and SetPointNumber2 4, the counts are 4 positive and 7 - 4 + 1
                    // = 4 negative.
                    if (profile.Range2.RangeType == PressureRangeType.NegativeToPositive)
                    {
                        point.PositivePointCount = profile.SetPointNumber2;
                        point.NegativePointCount = profile.Points2.Count - profile.SetPointNumber2 + 1;
                    }
                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// 保存低差压计模式的方案
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool SaveLowPressureGaugeProfile(PressureRegulatorWithFlowmeterCalibrationProfile profile, UUTConfiguration uutConfiguration)
        {
            // Same steps as SavePressureRegulatorLowProfile, applied to the Points2 and Range2 of
            // a regulator-with-flowmeter profile.
            if (profile != null && profile.Points2 != null && profile.Points2.Count >= 1)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    pointList = DataConverter.DoubleToICString(profile.Points2[0].SetPoint);
                    for (int i = 1; i < profile.Points2.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(profile.Points2[i].SetPoint);
                    }
                    // Rows are keyed by the exact point list, division method and standard type,
                    // as in the other Save methods.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.DivisionMethodID == profile.DivisionMethod.ID && t.IndustryStandardTypeID == uutConfiguration.StandardType.TypeID);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    point.RangeLow = profile.Range2.Down.P;
                    point.RangeHigh = profile.Range2.Up.P;
                    point.RangeUnit = profile.Range2.Unit.Name;
                    point.PointCount = profile.Points2.Count;
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    using (MemoryStream stream = SerializerFactory.BinarySerialize(profile.Points2))
                    {
                        if (stream != null && stream.Length > 0)
                        {
                            point.PointData = stream.GetBuffer();
                        }
                    }
                    // The positive and negative counts are derived from Range2's type, using the
                    // same rules as Save.
                    if (profile.Range2.RangeType == PressureRangeType.Negative)
                    {
                        point.PositivePointCount = 0;
                        point.NegativePointCount = profile.SetPointNumber2;
                    }
                    if (profile.Range2.RangeType == PressureRangeType.Positive)
                    {
                        point.PositivePointCount = profile.SetPointNumber2;
                        point.NegativePointCount = 0;
                    }
                    if (profile.Range2.RangeType == PressureRangeType.NegativeToPositive)
                    {
                        point.PositivePointCount = profile.SetPointNumber2;
                        point.NegativePointCount = profile.Points2.Count - profile.SetPointNumber2 + 1;
                    }
                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// 保存第一流量计的方案
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool SaveFlowmeter1Profile(PressureRegulatorWithFlowmeterCalibrationProfile profile, UUTConfiguration uutConfiguration)
        {
            // Saves the first flowmeter's points. The range comes from FlowRange1 as Lower.Value,
            // Upper.Value and Unit.Display, matching what the volume-flow lookup filters on.
            if (profile != null && profile.FlowPoints1 != null && profile.FlowPoints1.Count >= 1)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    pointList = DataConverter.DoubleToICString(profile.FlowPoints1[0].SetPoint);
                    for (int i = 1; i < profile.FlowPoints1.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(profile.FlowPoints1[i].SetPoint);
                    }
                    // Flowmeter rows share the match keys of the pressure saves, so the same point
                    // list under the same division method and standard type reuses one row.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.DivisionMethodID == profile.DivisionMethod.ID && t.IndustryStandardTypeID == uutConfiguration.StandardType.TypeID);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    point.RangeLow = profile.FlowRange1.Lower.Value;
                    point.RangeHigh = profile.FlowRange1.Upper.Value;
                    point.RangeUnit = profile.FlowRange1.Unit.Display;
                    point.PointCount = profile.FlowPoints1.Count;
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    // Only FlowPoints1 is serialized into PointData.
                    using (MemoryStream stream = SerializerFactory.BinarySerialize(profile.FlowPoints1))
                    {
                        if (stream != null && stream.Length > 0)
                        {
                            point.PointData = stream.GetBuffer();
                        }
                    }

                    // Flow points are always recorded as positive-only, with
                    // SetPointNumberFlowmeter1 as the positive count and zero negative.
                    point.PositivePointCount = profile.SetPointNumberFlowmeter1;
                    point.NegativePointCount = 0;

                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// 保存第二流量计的方案
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool SaveFlowmeter2Profile(PressureRegulatorWithFlowmeterCalibrationProfile profile, UUTConfiguration uutConfiguration)
        {
            // Same as SaveFlowmeter1Profile, but works on FlowPoints2, FlowRange2 and
            // SetPointNumberFlowmeter2.
            if (profile != null && profile.FlowPoints2 != null && profile.FlowPoints2.Count >= 1)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    pointList = DataConverter.DoubleToICString(profile.FlowPoints2[0].SetPoint);
                    for (int i = 1; i < profile.FlowPoints2.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(profile.FlowPoints2[i].SetPoint);
                    }
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.DivisionMethodID == profile.DivisionMethod.ID && t.IndustryStandardTypeID == uutConfiguration.StandardType.TypeID);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    point.RangeLow = profile.FlowRange2.Lower.Value;
                    point.RangeHigh = profile.FlowRange2.Upper.Value;
                    point.RangeUnit = profile.FlowRange2.Unit.Display;
                    point.PointCount = profile.FlowPoints2.Count;
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    // Only FlowPoints2 is serialized.
                    using (MemoryStream stream = SerializerFactory.BinarySerialize(profile.FlowPoints2))
                    {
                        if (stream != null && stream.Length > 0)
                        {
                            point.PointData = stream.GetBuffer();
                        }
                    }

                    // As for the first flowmeter, the negative count is always zero.
                    point.PositivePointCount = profile.SetPointNumberFlowmeter2;
                    point.NegativePointCount = 0;

                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// 保存 压力控制器#1、压力控制器#2、温度控制器 的校准方案
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool SavePressureControllerProfile(PressureControllerCalibrationProfile profile, UUTConfiguration uutConfiguration)
        {
            // Saves a controller profile that has no point list of its own. Only a null profile
            // returns false; the whole profile object becomes PointData.
            if (profile != null)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    // A fixed literal is used as the point list, so every controller profile with
                    // the same division method and standard type matches, and overwrites, the same
                    // newest row.
                    var pointList = "...";
                    // Because the literal contains no "丨", these rows never appear in the lookups
                    // that require the separator.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.DivisionMethodID == profile.DivisionMethod.ID && t.IndustryStandardTypeID == uutConfiguration.StandardType.TypeID);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    point.RangeLow = profile.Range.Down.P;
                    point.RangeHigh = profile.Range.Up.P;
                    point.RangeUnit = profile.Range.Unit.Name;
                    // The point count is set to zero, and the positive and negative counts are not
                    // assigned at all.
                    point.PointCount = 0;
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    // The full profile object is serialized, unlike the point-only saves above.
                    using (MemoryStream stream = SerializerFactory.BinarySerialize(profile))
                    {
                        if (stream != null && stream.Length > 0)
                        {
                            point.PointData = stream.GetBuffer();
                        }
                    }
                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;
                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static bool Delete(CalibrationPointProfiles profile)
        {
            // Deletes by the ID taken from the given entity. The row is reloaded in this context
            // first, because the passed entity belongs to a context that has already been
            // disposed.
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t => t.ID == profile.ID);
                var result = query.FirstOrDefault();
                // When no row has that ID nothing is removed, SaveChanges writes nothing, and the
                // method returns false.
                if (result != null)
                    myctx.PointProfiles.Remove(result);
                return (myctx.SaveChanges() > 0);
            }
        }

        /// <summary>
        /// 根据ID删除记录
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static bool Delete(long ID)
        {
            // Same as the entity overload, but takes the key directly; a missing ID likewise
            // yields false.
            using (var myctx = Cal2Context.CreateInstance())
            {
                var query = myctx.PointProfiles.Where(t => t.ID == ID);
                var result = query.FirstOrDefault();
                if (result != null)
                    myctx.PointProfiles.Remove(result);

                return (myctx.SaveChanges() > 0);
            }
        }

        /// <summary>
        /// 过程仪表单个量程保存仪表校准点配方，若数据库中已存在点列表一致的配方时，修改该配方的量程、分点方法、使用分点数、IndustryStandardState，否则新建配方。
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="range"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool NewSave(CalibrationProfileBase profile, PressureRange range, CalibrationPointProfileBase pointProBase, UUTConfiguration uutConfiguration)
        {
            // Pressure upsert keyed by exact point list, UUT type, range bounds and unit, and
            // point count. The guard requires a configuration and a non-empty range in addition to
            // at least one point.
            if (profile != null && profile.Points != null && profile.Points.Count >= 1 && uutConfiguration != null && range != null && !range.IsEmpty())
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    pointList = DataConverter.DoubleToICString(profile.Points[0].SetPoint);
                    for (int i = 1; i < profile.Points.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(profile.Points[i].SetPoint);
                    }
                    // The division method is not part of this match, so a row from another
                    // division method with the same points and range is reused and its
                    // DivisionMethodID replaced.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.UUTTypeID == uutConfiguration.UUTTypeID && t.RangeLow == range.Down.P && t.RangeHigh == range.Up.P && t.RangeUnit == range.Unit.Name && t.PointCount == profile.Points.Count);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    point.RangeLow = range.Down.P;
                    point.RangeHigh = range.Up.P;
                    point.RangeUnit = range.Unit.Name;
                    point.PointCount = profile.Points.Count;
                    // The division method and standard type are written on every save, even though
                    // this overload does not match on them.
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    // PointData holds the separate pointProBase argument, not profile.Points.
                    var stream = SerializerFactory.BinarySerialize(pointProBase);
                    if (stream != null && stream.Length > 0)
                    {
                        point.PointData = stream.GetBuffer();
                    }
                    // Strict comparisons leave zero out of both counts. For set points -5, 0 and
                    // 5, the positive count is 1 and the negative count is 1.
                    point.PositivePointCount = profile.Points.Where(t => t.SetPoint > 0).Count();
                    point.NegativePointCount = profile.Points.Where(t => t.SetPoint < 0).Count();
                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }

        /// <summary>
        /// 过程仪表单个量程保存仪表校准点配方，若数据库中已存在点列表一致的配方时，修改该配方的量程、分点方法、使用分点数、IndustryStandardState，否则新建配方。
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="range"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool NewSave(CalibrationProfileBase profile, Signal range, PressureRange prange, CalibrationPointProfileBase pointProBase,UUTConfiguration uutConfiguration)
        {
            // Signal-range upsert. It matches and stores LRV, URV and Unit directly and requires a
            // non-null Signal range; the prange argument is not read in this method.
            if (profile != null && profile.Points != null && profile.Points.Count >= 1 && uutConfiguration != null && range!=null)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    pointList = DataConverter.DoubleToICString(profile.Points[0].SetPoint);
                    for (int i = 1; i < profile.Points.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(profile.Points[i].SetPoint);
                    }
                    // The match keys are the same as the pressure NewSave, with the Signal's
                    // values in place of the pressure range.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.UUTTypeID == uutConfiguration.UUTTypeID && t.RangeLow == range.LRV && t.RangeHigh == range.URV && t.RangeUnit == range.Unit && t.PointCount == profile.Points.Count);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    point.RangeLow = range.LRV;
                    point.RangeHigh = range.URV;
                    point.RangeUnit = range.Unit;
                    point.PointCount = profile.Points.Count;
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    var stream = SerializerFactory.BinarySerialize(pointProBase);
                    if (stream != null && stream.Length > 0)
                    {
                        point.PointData = stream.GetBuffer();
                    }
                    // These comparisons include zero on both sides. For set points -5, 0 and 5,
                    // the positive count is 2 and the negative count is 2, unlike the pressure
                    // overload, which gives 1 and 1.
                    point.PositivePointCount = profile.Points.Where(t => t.SetPoint >= 0).Count();
                    point.NegativePointCount = profile.Points.Where(t => t.SetPoint <= 0).Count();
                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }


        /// <summary>
        /// 处理传感器使用，过程仪表单个量程保存仪表校准点配方，若数据库中已存在点列表一致的配方时，修改该配方的量程、分点方法、使用分点数、IndustryStandardState，否则新建配方。
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="inputSignalLRV"></param>
        /// <param name="inputSignalURV"></param>
        /// <param name="unit"></param>
        /// <param name="pointProBase"></param>
        /// <param name="uutConfiguration"></param>
        /// <returns></returns>
        public static bool NewSaveForProcess(CalibrationProfileBase profile, double inputSignalLRV, double inputSignalURV, string unit, CalibrationPointProfileBase pointProBase, UUTConfiguration uutConfiguration)
        {
            // Upsert for converted sensor inputs given as raw numbers. A NaN bound, an empty unit,
            // a null configuration or an empty point list makes it return false without touching
            // the database.
            if (profile != null && profile.Points != null && profile.Points.Count >= 1 && !double.IsNaN(inputSignalLRV) && !double.IsNaN(inputSignalURV) && !string.IsNullOrEmpty(unit) && uutConfiguration != null)
            {
                using (var myctx = Cal2Context.CreateInstance())
                {
                    var pointList = string.Empty;
                    pointList = DataConverter.DoubleToICString(profile.Points[0].SetPoint);
                    for (int i = 1; i < profile.Points.Count; i++)
                    {
                        pointList = pointList + "丨" + DataConverter.DoubleToICString(profile.Points[i].SetPoint);
                    }
                    // The row is reused only when the exact list, UUT type, both input bounds,
                    // unit and point count all match; the bounds are compared for exact double
                    // equality.
                    var query = myctx.PointProfiles.Where(t => t.PointList.StartsWith(pointList) && t.PointList.Length == pointList.Length && t.UUTTypeID == uutConfiguration.UUTTypeID && t.RangeLow == inputSignalLRV && t.RangeHigh == inputSignalURV && t.RangeUnit == unit && t.PointCount == profile.Points.Count);

                    var point = query.OrderByDescending(t => t.UpdateDate).FirstOrDefault();

                    if (point == null)
                    {
                        point = new CalibrationPointProfiles();
                        point.CreateDate = DateTime.Now;
                        myctx.PointProfiles.Add(point);
                    }
                    point.RangeLow = inputSignalLRV;
                    point.RangeHigh = inputSignalURV;
                    point.RangeUnit = unit;
                    point.PointCount = profile.Points.Count;
                    point.DivisionMethodID = profile.DivisionMethod.ID;
                    point.IndustryStandardTypeID = uutConfiguration.StandardType.TypeID;
                    point.UUTTypeID = uutConfiguration.UUTTypeID;
                    // As in NewSave, the separate pointProBase object is serialized rather than
                    // profile.Points.
                    var stream = SerializerFactory.BinarySerialize(pointProBase);
                    if (stream != null && stream.Length > 0)
                    {
                        point.PointData = stream.GetBuffer();
                    }
                    // Zero counts as neither positive nor negative here, the same as the pressure
                    // NewSave: for -2, 0 and 2 the counts are 1 and 1.
                    point.PositivePointCount = profile.Points.Where(t => t.SetPoint > 0).Count();
                    point.NegativePointCount = profile.Points.Where(t => t.SetPoint < 0).Count();
                    point.PointList = pointList;
                    point.UpdateDate = DateTime.Now;
                    var app = Application.Current as IApp;
                    point.Operator = app.LoginUser;

                    return (myctx.SaveChanges() > 0);
                }
            }
            return false;
        }
    }
}
