/*
 * Builds and drives the set-point data for a calibration furnace's axial and radial
 * temperature-field test. The constructor reads the furnace calibration item profile and creates
 * one child set point per enabled axial position and per fixed radial position. Mapping,
 * validation, assignment, clearing and precision calls are each passed on to every child.
 * Calculate first has each child compute its own values. It then expresses every position relative
 * to a center point and reports the largest spread of those zero differences. The spread's display
 * string uses DecimalDigits_T as it stands when the spread is assigned, so SetDataDecimalDigits
 * should run before Calculate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

using TINDICATOR = Cal2.MetrologyBase.TechnicalIndicator;
using MBASE = Cal2.MetrologyBase;
using UTIL = Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// [JJF 1184 2007]炉内热源不均匀度的测量 炉内热源稳定性的测量 红外标准源实验一点不均匀度的检定
    /// </summary>
    [Serializable]
    public class JJF1184_CalibrationFurnaceSetPointData : TemperatureFieldTestSetPointDataBase
    {
        #region 成员变量
        /// <summary>
        /// Defaults to true. The constructor overwrites it with the profile's flag once the profile
        /// is a furnace calibration item.
        /// </summary>
        private bool _IsRoundTripAxialTemperatureFieldTest = true; // 往返法轴向温场测试标志
        private bool _IsRoundTripRadialTemperatureFieldTest = true; // 往返法径向温场测试标志

        /// <summary>
        /// Max minus min of the axial zero differences, or the largest such spread over seven-point
        /// windows when there are more than seven positions.
        /// </summary>
        private double _MaxAxialZeroDeviation; // 最大轴向零差 温度
        /// <summary>
        /// Only written by the MaxAxialZeroDeviation setter, so it always matches the last numeric
        /// value at the precision current at that time.
        /// </summary>
        private string _MaxAxialZeroDeviationString;
        private double _MaxRadialZeroDeviation; // 最大径向零差 温度
        private string _MaxRadialZeroDeviationString;

        /// <summary>
        /// One child per enabled axial test point, in profile order, each placed at the radial
        /// center.
        /// </summary>
        private ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData> _AxialSetPointDatas;
        /// <summary>
        /// Five children at axial position 0, one per radial direction.
        /// </summary>
        private ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData> _RadialSetPointDatas;

        /// <summary>
        /// These defaults equal the fallbacks in GetReferenceDecimalDigits; SetDataDecimalDigits
        /// replaces both.
        /// </summary>
        private int _DecimalDigits = 4; // 显示精度
        private int _DecimalDigits_T = 2; // 显示精度
        #endregion

        #region 构造函数
        /// <summary>
        /// [JJF 1184 2007]炉内热源不均匀度的测量 炉内热源稳定性的测量 红外标准源实验一点不均匀度的检定 设定值
        /// </summary>
        /// <param name="point">校准点信息</param>
        /// <param name="testData">检测结果数据</param>
        public JJF1184_CalibrationFurnaceSetPointData(Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo point, Calibration.TestData.TestDataBase testData)
            : base(point, testData)
        {
            // Returning here, or on the next check, leaves both collections null, which is why the
            // other methods test for null.
            if (point == null || testData == null) return;

            Profiles.Temperature.CalibrationFurnaceCalibrationItem cfit = this.CalibrationItemProfile as Profiles.Temperature.CalibrationFurnaceCalibrationItem;
            if (cfit == null) return;

            // Copied for display; the children take their round-trip mode straight from the
            // profile below.
            IsRoundTripAxialTemperatureFieldTest = cfit.IsRoundTripAxialTemperatureFieldTest;
            IsRoundTripRadialTemperatureFieldTest = cfit.IsRoundTripRadialTemperatureFieldTest;

            // Created even when the axial test is disabled, so it is empty rather than null;
            // ValidAxialData then fails if the axial item is checked.
            AxialSetPointDatas = new ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData>();
            if (cfit.IsEnableAxialTemperatureFieldTest)
            {
                foreach (var axial in cfit.AxialTemperatureFieldTestPoints)
                {
                    // Disabled points are skipped, so positions in the collection need not match
                    // the profile's indexes.
                    if (!axial.IsEnable) continue;

                    // The last constructor argument is false for axial children and true for
                    // radial ones; all children share the profile's cycle count.
                    JJF1184_CalibrationFurnacePositionRoundSetPointData d = new JJF1184_CalibrationFurnacePositionRoundSetPointData(point, testData, CalibrationItemProfile.Cycles, cfit.IsRoundTripAxialTemperatureFieldTest, false);
                    d.AxialTestPoint = axial.Position;
                    d.RadialTestPoint = RadialTestPoint.Center;
                    AxialSetPointDatas.Add(d);
                }
            }

            RadialSetPointDatas = new ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData>();
            if (cfit.IsEnableRadialTemperatureFieldTest)
            {
                // Center is last, but RadialDataCalculate finds it by value, so reordering this
                // list does not change which point is the reference.
                List<RadialTestPoint> list = new List<RadialTestPoint>() { RadialTestPoint.Upper, RadialTestPoint.Right, RadialTestPoint.Lower, RadialTestPoint.Left, RadialTestPoint.Center }; // 固定顺序
                foreach (RadialTestPoint radial in list)
                {
                    // Every radial child sits at axial position 0; only its direction differs.
                    RadialSetPointDatas.Add(new JJF1184_CalibrationFurnacePositionRoundSetPointData(point, testData, CalibrationItemProfile.Cycles, cfit.IsRoundTripRadialTemperatureFieldTest, true)
                    {
                        AxialTestPoint = 0,
                        RadialTestPoint = radial
                    });
                }
            }
        }
        #endregion

        #region 检定类型标识
        /// <summary>
        /// 温度检定类型
        /// </summary>
        protected override Profiles.Temperature.TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get
            {
                // Tells the base class which kind of temperature calibration item this data
                // belongs to.
                return Profiles.Temperature.TemperatureCalibrationItemType.CalibrationFurnace;
            }
        }
        #endregion

        #region 相关属性
        /// <summary>
        /// 往返法轴向温场测试标志
        /// </summary>
        public bool IsRoundTripAxialTemperatureFieldTest
        {
            get { return _IsRoundTripAxialTemperatureFieldTest; }
            set { SetPropertyValue(ref _IsRoundTripAxialTemperatureFieldTest, value, () => IsRoundTripAxialTemperatureFieldTest); }
        }

        /// <summary>
        /// 往返法径向温场测试标志
        /// </summary>
        public bool IsRoundTripRadialTemperatureFieldTest
        {
            get { return _IsRoundTripRadialTemperatureFieldTest; }
            set { SetPropertyValue(ref _IsRoundTripRadialTemperatureFieldTest, value, () => IsRoundTripRadialTemperatureFieldTest); }
        }

        /// <summary>
        /// 最大轴向零差
        /// </summary>
        public double MaxAxialZeroDeviation
        {
            get { return _MaxAxialZeroDeviation; }
            set
            {
                // The string is built before the number is stored, using DecimalDigits_T as it is
                // now; a later precision change does not refresh it.
                this.MaxAxialZeroDeviationString = UTIL.DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _MaxAxialZeroDeviation, value, () => MaxAxialZeroDeviation);
            }
        }

        /// <summary>
        /// 最大轴向零差
        /// </summary>
        public string MaxAxialZeroDeviationString
        {
            get { return _MaxAxialZeroDeviationString; }
            set { SetPropertyValue(ref _MaxAxialZeroDeviationString, value, () => MaxAxialZeroDeviationString); }
        }

        /// <summary>
        /// 最大径向零差
        /// </summary>
        public double MaxRadialZeroDeviation
        {
            get { return _MaxRadialZeroDeviation; }
            set
            {
                this.MaxRadialZeroDeviationString = UTIL.DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _MaxRadialZeroDeviation, value, () => MaxRadialZeroDeviation);
            }
        }

        /// <summary>
        /// 最大径向零差
        /// </summary>
        public string MaxRadialZeroDeviationString
        {
            get { return _MaxRadialZeroDeviationString; }
            set { SetPropertyValue(ref _MaxRadialZeroDeviationString, value, () => MaxRadialZeroDeviationString); }
        }

        /// <summary>
        /// 轴向温场点集
        /// </summary>
        public ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData> AxialSetPointDatas
        {
            get { return _AxialSetPointDatas; }
            set { SetPropertyValue(ref _AxialSetPointDatas, value, () => AxialSetPointDatas); }
        }

        /// <summary>
        /// 径向温场点集
        /// </summary>
        public ObservableCollection<JJF1184_CalibrationFurnacePositionRoundSetPointData> RadialSetPointDatas
        {
            get { return _RadialSetPointDatas; }
            set { SetPropertyValue(ref _RadialSetPointDatas, value, () => RadialSetPointDatas); }
        }

        /// <summary>
        /// 显示精度
        /// </summary>
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits); }
        }

        /// <summary>
        /// 显示精度
        /// </summary>
        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set { SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T); }
        }
        #endregion

        #region 接口函数

        /// <summary>
        /// 数据映射
        /// </summary>
        /// <param name="testData">检测结果数据</param>
        public override void DataMapping(Calibration.TestData.TestDataBase testData)
        {
            // The base call runs first. The children are then mapped against this.TestData, not
            // against the argument.
            base.DataMapping(testData);

            if (AxialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData apd in AxialSetPointDatas)
                {
                    apd.DataMapping(this.TestData);
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData apd in RadialSetPointDatas)
                {
                    apd.DataMapping(this.TestData);
                }
            }
            // Runs only after every child has been mapped.
            InitilizeReference();
        }

        /// <summary>
        /// 验证数据有效性
        /// </summary>
        /// <returns>有效与否</returns>
        public override bool ValidData()
        {
            // ValidRadialData is called before the && tests valid, so both directions are always
            // validated and neither is skipped.
            bool valid = ValidAxialData();
            valid = ValidRadialData() && valid;

            return valid;
        }

        /// <summary>
        /// 验证轴向数据有效性
        /// </summary>
        /// <returns>有效与否</returns>
        public bool ValidAxialData()
        {
            // Requires TestData to be a JJF1184_2007_TestData; any other type makes the as cast
            // null, and the member access throws.
            TestItem.TestResultItem.TestResultItemWithError tri = (this.TestData as TestData.Temperatures.JJF1184_2007_TestData).TestItemOfCalibrationFurnace.TestItemOfAxialUniformity;
            // A missing or unchecked axial item counts as valid, so a disabled direction never
            // blocks the overall result.
            if (tri == null || !tri.IsCheck) return true;

            // When the item is checked, a null or empty collection is invalid; this also
            // guarantees the Max/Min calls in AxialDataCalculate have data.
            bool valid = AxialSetPointDatas != null && AxialSetPointDatas.Count > 0;
            if (valid)
            {
                // There is no early exit, so ValidData runs on every child even after one has
                // failed.
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData cfdsp in AxialSetPointDatas)
                {
                    if (!cfdsp.ValidData()) valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// 验证径向数据有效性
        /// </summary>
        /// <returns>有效与否</returns>
        public bool ValidRadialData()
        {
            TestItem.TestResultItem.TestResultItemWithError tri = (this.TestData as TestData.Temperatures.JJF1184_2007_TestData).TestItemOfCalibrationFurnace.TestItemOfRadialUniformity;
            if (tri == null || !tri.IsCheck) return true;

            bool valid = RadialSetPointDatas != null && RadialSetPointDatas.Count > 0;
            if (valid)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData rpd in RadialSetPointDatas)
                {
                    if (!rpd.ValidData()) valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// 采取数据赋给属性
        /// </summary>
        public override void AssignmentData()
        {
            // Null children are skipped; each remaining child copies its own captured data into
            // its properties.
            if (AxialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData rpd in AxialSetPointDatas)
                {
                    if (rpd != null)
                    {
                        rpd.AssignmentData();
                    }
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData rpd in RadialSetPointDatas)
                {
                    if (rpd != null)
                    {
                        rpd.AssignmentData();
                    }
                }
            }
        }

        /// <summary>
        /// 清除输入的原始测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // Both flags go back to null, meaning not yet judged, rather than false.
            Passed = IsValidData = null;

            if (AxialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData rpd in AxialSetPointDatas)
                {
                    if (rpd != null)
                    {
                        rpd.ClearTestData();
                    }
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData rpd in RadialSetPointDatas)
                {
                    if (rpd != null)
                    {
                        rpd.ClearTestData();
                    }
                }
            }

            // Results are cleared after the raw data, so no result remains from data that is gone.
            ClearResultData();
        }

        /// <summary>
        /// 清除计算结果
        /// </summary>
        public override void ClearResultData()
        {
            if (AxialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData rpd in AxialSetPointDatas)
                {
                    if (rpd != null)
                    {
                        rpd.ClearResultData();
                    }
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData rpd in RadialSetPointDatas)
                {
                    if (rpd != null)
                    {
                        rpd.ClearResultData();
                    }
                }
            }
        }

        /// <summary>
        /// 设置数据的实际精度
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            // These initial values are only placeholders; GetReferenceDecimalDigits assigns both
            // out parameters on every path.
            int decimalDigits = 4;
            int decimalDigits_T = 2;
            int decimalDigits2 = 4;
            int decimalDigits_T2 = 2;

            GetReferenceDecimalDigits(this.Reference, out decimalDigits, out decimalDigits_T);
            GetReferenceDecimalDigits(this.Reference2, out decimalDigits2, out decimalDigits_T2);

            // Takes the larger precision of the two references, e.g. digits 4 and 6 give 6, and
            // T-digits 2 and 3 give 3.
            this.DecimalDigits = decimalDigits > decimalDigits2 ? decimalDigits : decimalDigits2;
            this.DecimalDigits_T = decimalDigits_T > decimalDigits_T2 ? decimalDigits_T : decimalDigits_T2;

            if (AxialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData a in AxialSetPointDatas)
                {
                    if (a != null)
                    {
                        // Each child gets the combined precision plus each reference's own digit
                        // count, so it can format values from either reference separately.
                        a.SetDataDecimalDigits(this.DecimalDigits, this.DecimalDigits_T, decimalDigits, decimalDigits2);
                    }
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData r in RadialSetPointDatas)
                {
                    if (r != null)
                    {
                        r.SetDataDecimalDigits(this.DecimalDigits, this.DecimalDigits_T, decimalDigits, decimalDigits2);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the reference's temperature sensor indicator for its EMF and temperature digit
        /// counts.
        /// </summary>
        private void GetReferenceDecimalDigits(TestConfiguration.LabDevice reference, out int decimalDigits, out int decimalDigits_T)
        {
            // Fallbacks used when the reference is null or has no temperature sensor indicator.
            decimalDigits = 4;
            decimalDigits_T = 2;

            if (reference != null)
            {
                MBASE.Temperatures.TSensorTechnicalIndicator trd = reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                if (trd != null)
                {
                    decimalDigits = trd.DecimalDigits;
                    decimalDigits_T = trd.TDecimalDigits;
                }
            }
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns>计算是否成功</returns>
        public override bool Calculate()
        {
            // Like ValidAxialData, this needs TestData to be a JJF1184_2007_TestData.
            TestItem.TestDataItem.Temperatures.JJF1184_2007_CalibrationFurnaceTestDataItem cfti = (this.TestData as TestData.Temperatures.JJF1184_2007_TestData).TestItemOfCalibrationFurnace;

            // An unchecked direction counts as success, and the short-circuit || keeps its
            // calculation from running at all.
            bool axial = !cfti.TestItemOfAxialUniformity.IsCheck || AxialDataCalculate();
            bool radial = !cfti.TestItemOfRadialUniformity.IsCheck || RadialDataCalculate();
            
            return axial && radial;
        }

        /// <summary>
        /// 轴向温场计算
        /// </summary>
        /// <returns>计算是否成功</returns>
        public bool AxialDataCalculate()
        {
            // Guarantees a non-empty collection for the Max/Min and window steps below.
            if (!ValidAxialData()) return false;

            bool result = true;

            // Every child is calculated even after one fails; the failure is only recorded in
            // result.
            foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData pd in AxialSetPointDatas)
            {
                if (pd == null || !pd.Calculate()) result = false;
            }
            
            // Unlike SetDataDecimalDigits, this dereferences Reference and Reference2 directly, so
            // both must be set. Each supplies a conversion from measured EMF to temperature.
            MBASE.Temperatures.TSensorTechnicalIndicator trd = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            var convert = MBASE.Temperatures.Conversions.TSensorConverterHelper.GetReferenceSensorConversion(trd);
            MBASE.Temperatures.TSensorTechnicalIndicator trd2 = Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            var convert2 = MBASE.Temperatures.Conversions.TSensorConverterHelper.GetReferenceSensorConversion(trd2);

            // The first child at axial position 0 is the zero reference: its zero difference is 0,
            // and its real temperature comes from averaging the references.
            JJF1184_CalibrationFurnacePositionRoundSetPointData centerPoint = AxialSetPointDatas.FirstOrDefault(t => t.AxialTestPoint == 0);
            if (centerPoint != null)
            {
                centerPoint.ZeroDifferenceValue = 0;

                // Round trip: mean of four converted readings, ascending and descending for both
                // references, e.g. 500.2, 500.4, 500.1, 500.3 give 500.25. One way: mean of the
                // two ascending readings only.
                if (centerPoint.IsRoundTrip)
                {
                    //  Ref1标准和被检同向 Ref2标准和被检反向
                    centerPoint.RealTemperatureValue = (convert.EtoT(centerPoint.AscSetPointData.Ref1.RefAverage)
                                                      + convert.EtoT(centerPoint.DescSetPointData.Ref1.RefAverage)
                                                      + convert2.EtoT(centerPoint.AscSetPointData.Ref2.RefAverage)
                                                      + convert2.EtoT(centerPoint.DescSetPointData.Ref2.RefAverage)) / 4;
                }
                else
                {
                    //  Ref1标准和被检反向 Ref2标准和被检同向
                    centerPoint.RealTemperatureValue = (convert.EtoT(centerPoint.AscSetPointData.Ref1.RefAverage)
                                                      + convert2.EtoT(centerPoint.AscSetPointData.Ref2.RefAverage)
                                                        ) / 2;
                }

                // A NaN center EMF difference is treated as 0, so the other positions' EMF deltas
                // stay defined.
                double refValue_EMF = double.IsNaN(centerPoint.RefDifferenceValue_EMF) ? 0 : centerPoint.RefDifferenceValue_EMF;

                foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData pd in AxialSetPointDatas)
                {
                    if (pd.AxialTestPoint == 0) continue;

                    // Example: center RefDifferenceValue 0.10 and real temperature 500.25; a point
                    // with 0.35 gets zero difference 0.25 and real temperature 500.50.
                    pd.ZeroDifferenceValue = pd.RefDifferenceValue - centerPoint.RefDifferenceValue;
                    pd.RealTemperatureValue = pd.ZeroDifferenceValue + centerPoint.RealTemperatureValue;
                    pd.DeltaEmfValueRelativeZero = pd.RefDifferenceValue_EMF - refValue_EMF;
                }
            }

            // With seven or fewer positions, the spread is max minus min over all of them,
            // including the center's 0 when a center exists.
            if (AxialSetPointDatas.Count <= 7)
            {
                double max = AxialSetPointDatas.Max(t => t.ZeroDifferenceValue);
                double min = AxialSetPointDatas.Min(t => t.ZeroDifferenceValue);
                MaxAxialZeroDeviation = max - min;
            }
            else
            {
                // With more than seven positions, each run of seven consecutive positions in
                // collection order gives a spread, and the largest is kept. For example, nine
                // positions give windows starting at 0, 1 and 2.
                List<double> lst = new List<double>();

                for (int i = 0; i + 6 < AxialSetPointDatas.Count; i++)
                {
                    List<JJF1184_CalibrationFurnacePositionRoundSetPointData> datas = AxialSetPointDatas.Skip(i).Take(7).ToList();

                    double max = datas.Max(t => t.ZeroDifferenceValue);
                    double min = datas.Min(t => t.ZeroDifferenceValue);
                    lst.Add(max - min);
                }
                MaxAxialZeroDeviation = lst.Max();
            }

            return result;
        }

        /// <summary>
        /// 径向温场计算
        /// </summary>
        /// <returns>计算是否成功</returns>
        public bool RadialDataCalculate()
        {
            // A checked radial item with an empty or invalid collection fails here before any
            // conversion is touched.
            if (!ValidRadialData()) return false;

            bool result = true;

            foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData pd in RadialSetPointDatas)
            {
                if (pd == null || !pd.Calculate()) result = false;
            }

            // Both references must be set; here the converters come from the sensor indicator
            // itself.
            var convert = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();
            var convert2 = Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();
            // The center is found by direction, not position. When it is missing, refValue and
            // refValue_EMF stay 0, and the raw differences are used as zero differences.
            JJF1184_CalibrationFurnacePositionRoundSetPointData centerPoint = RadialSetPointDatas.FirstOrDefault(t => t.RadialTestPoint == RadialTestPoint.Center);
            double refValue = 0;
            double refValue_EMF = 0;
            if (centerPoint != null)
            {
                centerPoint.ZeroDifferenceValue = 0;
                // NaN center differences are treated as 0, so the other positions are not all
                // turned into NaN.
                refValue = double.IsNaN(centerPoint.RefDifferenceValue) ? 0 : centerPoint.RefDifferenceValue;
                refValue_EMF = double.IsNaN(centerPoint.RefDifferenceValue_EMF) ? 0 : centerPoint.RefDifferenceValue_EMF;
            }

            foreach (JJF1184_CalibrationFurnacePositionRoundSetPointData pd in RadialSetPointDatas)
            {
                // Unlike the axial case, every radial position gets its own base temperature from
                // its own readings, not the center's.
                double real = double.NaN;

                // Round trip: mean of Ref2 ascending and Ref1 descending, both converted to
                // temperature. One way: Ref2 ascending alone.
                if (pd.IsRoundTrip)
                {
                    // 往返法
                    real = (convert2.EtoT(pd.AscSetPointData.Ref2.RefAverage) + convert.EtoT(pd.DescSetPointData.Ref1.RefAverage)) / 2;
                }
                else
                {
                    // 非往返法 
                    real = convert2.EtoT(pd.AscSetPointData.Ref2.RefAverage);
                }

                // The center is included, so its zero difference is recomputed here and comes out
                // 0 when its difference is not NaN.
                pd.ZeroDifferenceValue = pd.RefDifferenceValue - refValue;
                pd.RealTemperatureValue = pd.ZeroDifferenceValue + real;
                pd.DeltaEmfValueRelativeZero = pd.RefDifferenceValue_EMF - refValue_EMF;
            }

            // The spread is taken over all radial positions at once; there is no windowing as in
            // the axial case.
            double max = RadialSetPointDatas.Max(t => t.ZeroDifferenceValue);
            double min = RadialSetPointDatas.Min(t => t.ZeroDifferenceValue);
            MaxRadialZeroDeviation = max - min;

            return result;
        }
        #endregion
    }
}
