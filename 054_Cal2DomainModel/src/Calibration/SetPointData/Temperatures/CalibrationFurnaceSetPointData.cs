/*
 * Models one furnace calibration set point measured by the uniform-zone method. It holds an axial
 * series of positions and a radial series of position groups, and each position carries two
 * reference readings. The outer class builds this tree from the calibration item profile at
 * construction. It then passes each lifecycle call (DataMapping, ValidData, AssignmentData,
 * ClearTestData, ClearResultData, SetDataDecimalDigits) down to its groups and positions.
 * Calculate derives a corrected temperature per position from the two references and reports
 * spreads (max minus min) along the axis, over the seven points -3 to 3, and per radial group,
 * keeping the largest group spread.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 热工装置-均匀温区法
    /// </summary>
    [Serializable]
    public class CalibrationFurnaceSetPointData : TemperatureFieldTestSetPointDataBase
    {
        /// <summary>
        /// Builds the axial and radial trees from the item profile, and only enabled profile points
        /// produce entries, in profile order. When point or testData is null, or the profile is not
        /// a CalibrationFurnaceCalibrationItem, the constructor returns early and both collections
        /// stay null, so ValidData and Calculate later return false.
        /// </summary>
        public CalibrationFurnaceSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {
            if (point == null || testData == null)
                return;

            var temperatureItemProfile = CalibrationItemProfile as CalibrationFurnaceCalibrationItem;
            if (temperatureItemProfile == null)
                return;

            // The collection is created even when axial testing is disabled, so a disabled axis
            // gives an empty list rather than null. ValidAxialData and AxialDataCalculate both
            // return true for that empty list.
            AxialSetPointDatas = new ObservableCollection<CalibrationFurnacePositionSetPointData>();
            if (temperatureItemProfile.IsEnableAxialTemperatureFieldTest)
            {
                foreach (var point2 in temperatureItemProfile.AxialTemperatureFieldTestPoints)
                {
                    if (!point2.IsEnable)
                        continue;
                    // Each axial position shares the parent's calibration point and test data and
                    // uses the profile's Cycles as the collection count for both of its
                    // references. Axial entries are always tagged RadialTestPoint.Center.
                    var setPointData = new CalibrationFurnacePositionSetPointData(point, testData, this.CalibrationItemProfile.Cycles);
                    setPointData.AxialTestPoint = point2.Position;
                    setPointData.RadialTestPoint = RadialTestPoint.Center;
                    AxialSetPointDatas.Add(setPointData);
                }
            }

            RadialSetPointDatas = new ObservableCollection<CalibrationFurnaceRadialSetPointData>();
            if (temperatureItemProfile.IsEnableRadialTemperatureFieldTest)
            {
                foreach (var point2 in temperatureItemProfile.RadialTemperatureFieldTestPoints)
                {
                    if (!point2.IsEnable)
                        continue;
                    // The profile point's Position is passed in as the axial test point. Each
                    // radial group therefore stands for one axial level and builds its own set of
                    // radial positions at that level.
                    var setPointData = new CalibrationFurnaceRadialSetPointData(point, testData, this.CalibrationItemProfile.Cycles, point2.Position);
                    RadialSetPointDatas.Add(setPointData);
                }
            }
        }

        /// <summary>
        /// 温度校准项目类型
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType { get { return TemperatureCalibrationItemType.CalibrationFurnace; } }

        private ObservableCollection<CalibrationFurnacePositionSetPointData> _AxialSetPointDatas;
        /// <summary>
        /// 轴向的校准数据
        /// </summary>
        public ObservableCollection<CalibrationFurnacePositionSetPointData> AxialSetPointDatas
        {
            get { return _AxialSetPointDatas; }
            set
            {
                SetPropertyValue(ref _AxialSetPointDatas, value, () => AxialSetPointDatas);
            }
        }

        private double _MaxAxialDeviation;
        /// <summary>
        /// 轴向温度场最大偏差
        /// </summary>
        public double MaxAxialDeviation
        {
            get { return _MaxAxialDeviation; }
            set
            {
                // The display string is rounded with the current DecimalDigits_T and is set before
                // the value. If DecimalDigits_T changes later, the string is not recomputed until
                // this property is assigned again.
                MaxAxialDeviationString = DecimalDigitsRound.Round(value, DecimalDigits_T); 
                SetPropertyValue(ref _MaxAxialDeviation, value, () => MaxAxialDeviation);
            }
        }

        private string _MaxAxialDeviationString;
        public string MaxAxialDeviationString
        {
            get { return _MaxAxialDeviationString; }
            set
            {
                SetPropertyValue(ref _MaxAxialDeviationString, value, () => MaxAxialDeviationString);
            }
        }

        private double _MaxAxialDeviationWith7Point;
        /// <summary>
        /// 取7点温度场最大偏差
        /// </summary>
        public double MaxAxialDeviationWith7Point
        {
            get { return _MaxAxialDeviationWith7Point; }
            set 
            {
                // Rounded the same way as MaxAxialDeviation. This value is assigned only when all
                // seven axial points from -3 to 3 are present; otherwise it keeps its previous
                // value, which is 0 before the first assignment.
                MaxAxialDeviationWith7PointString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _MaxAxialDeviationWith7Point, value, () => MaxAxialDeviationWith7Point); 
            }
        }

        private string _MaxAxialDeviationWith7PointString;
        public string MaxAxialDeviationWith7PointString 
        {
            get { return _MaxAxialDeviationWith7PointString; }
            set
            {
                SetPropertyValue(ref _MaxAxialDeviationWith7PointString, value, () => MaxAxialDeviationWith7PointString);
            }
        }

        private ObservableCollection<CalibrationFurnaceRadialSetPointData> _RadialSetPointDatas;
        /// <summary>
        /// 径向数据
        /// </summary>
        public ObservableCollection<CalibrationFurnaceRadialSetPointData> RadialSetPointDatas
        {
            get { return _RadialSetPointDatas; }
            set
            {
                SetPropertyValue(ref _RadialSetPointDatas, value, () => RadialSetPointDatas);
            }
        }

        private double _MaxRadialDeviation;
        /// <summary>
        /// 径向最大偏差
        /// </summary>
        public double MaxRadialDeviation
        {
            get { return _MaxRadialDeviation; }
            set 
            {
                // The radial maximum is taken over group spreads, and each group spread is already
                // a max-minus-min within one axial level.
                MaxRadialDeviationString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _MaxRadialDeviation, value, () => MaxRadialDeviation); 
            }
        }

        private string _MaxRadialDeviationString;
        public string MaxRadialDeviationString
        {
            get { return _MaxRadialDeviationString; }
            set
            {
                SetPropertyValue(ref _MaxRadialDeviationString, value, () => MaxRadialDeviationString);
            }
        }

        /// <summary>
        /// The defaults 4 and 2 apply until SetDataDecimalDigits replaces them with the larger of
        /// the two references' values.
        /// </summary>
        private int _DecimalDigits = 4;
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits); }
        }

        private int _DecimalDigits_T = 2;
        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set { SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T); }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        public override void DataMapping(TestDataBase testData)
        {
            // The base call runs first. Children then receive this.TestData as it stands after
            // that call, not the argument directly.
            base.DataMapping(testData);

            if (AxialSetPointDatas != null)
            {
                foreach (var item in AxialSetPointDatas)
                {
                    item.DataMapping(this.TestData);
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (var item in RadialSetPointDatas)
                {
                    item.DataMapping(this.TestData);
                }
            }

            // InitilizeReference is invoked only after every axial and radial child has been
            // rebound.
            InitilizeReference();
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        public override bool ValidData()
        {
            // Both axes must be valid. The && short-circuits, so radial validation is skipped once
            // the axial check fails.
            return ValidAxialData() && ValidRadialData();
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        public bool ValidAxialData()
        {
            // A null list fails validation, while an empty list passes because All over no
            // elements returns true.
            return (AxialSetPointDatas != null && AxialSetPointDatas.All(t => t.ValidData()));
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        public bool ValidRadialData()
        {
            // Follows the same rule as the axial check: a null list fails and an empty list
            // passes.
            return (RadialSetPointDatas != null && RadialSetPointDatas.All(t => t.ValidData()));
        }

        /// <summary>
        /// 整理数据
        /// </summary>
        public override void AssignmentData()
        {
            // Only cascades to the children and skips null entries. Unlike ClearTestData, it
            // changes no state on this object.
            if (AxialSetPointDatas != null)
            {
                foreach (var item in AxialSetPointDatas)
                {
                    if (item != null)
                    {
                        item.AssignmentData();
                    }
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (var item in RadialSetPointDatas)
                {
                    if (item != null)
                    {
                        item.AssignmentData();
                    }
                }
            }
        }

        /// <summary>
        /// 清除测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // The outcome flags are reset to null before the children clear their data.
            // ClearResultData runs last so that derived results are wiped too.
            Passed = null;
            IsValidData = null;

            if (AxialSetPointDatas != null)
            {
                foreach (var item in AxialSetPointDatas)
                {
                    if (item != null)
                    {
                        item.ClearTestData();
                    }
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (var item in RadialSetPointDatas)
                {
                    if (item != null)
                    {
                        item.ClearTestData();
                    }
                }
            }

            ClearResultData();
        }

        /// <summary>
        /// 清除测试结果数据
        /// </summary>
        public override void ClearResultData()
        {
            // Only the children are cleared. This object's MaxAxialDeviation,
            // MaxAxialDeviationWith7Point and MaxRadialDeviation keep their last values.
            if (AxialSetPointDatas != null)
            {
                foreach (var item in AxialSetPointDatas)
                {
                    if (item != null)
                    {
                        item.ClearResultData();
                    }
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (var item in RadialSetPointDatas)
                {
                    if (item != null)
                    {
                        item.ClearResultData();
                    }
                }
            }
        }

        /// <summary>
        /// Combines the digit settings of both reference devices and pushes them down the tree,
        /// where they decide how each level rounds its display strings.
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            var ref1_decimalDigits = 4;
            var ref1_decimalDigits_T = 2;

            var ref2_decimalDigits = 4;
            var ref2_decimalDigits_T = 2;

            GetReferenceDecimalDigits(Reference, out ref1_decimalDigits, out ref1_decimalDigits_T);
            GetReferenceDecimalDigits(Reference2, out ref2_decimalDigits, out ref2_decimalDigits_T);

            // Each combined value is the larger of the two references. Example: reference 1
            // reports 4 and 3, and reference 2 reports 5 and 2. DecimalDigits becomes 5 and
            // DecimalDigits_T becomes 3, while Ref1 and Ref2 in every position still receive 4 and
            // 5 for their own readings.
            DecimalDigits = ref1_decimalDigits > ref2_decimalDigits ? ref1_decimalDigits : ref2_decimalDigits;
            DecimalDigits_T = ref1_decimalDigits_T > ref2_decimalDigits_T ? ref1_decimalDigits_T : ref2_decimalDigits_T;

            if (AxialSetPointDatas != null)
            {
                foreach (var item in AxialSetPointDatas)
                {
                    if (item != null)
                    {
                        item.SetDataDecimalDigits(DecimalDigits, DecimalDigits_T, ref1_decimalDigits, ref2_decimalDigits);
                    }
                }
            }

            if (RadialSetPointDatas != null)
            {
                foreach (var item in RadialSetPointDatas)
                {
                    if (item != null)
                    {
                        item.SetDataDecimalDigits(DecimalDigits, DecimalDigits_T, ref1_decimalDigits, ref2_decimalDigits);
                    }
                }
            }
        }

        /// <summary>
        /// Falls back to 4 and 2 when the device is null or reports no temperature sensor
        /// indicator. Otherwise it copies the sensor's DecimalDigits and TDecimalDigits.
        /// </summary>
        private void GetReferenceDecimalDigits(LabDevice reference, out int decimalDigits, out int decimalDigits_T)
        {
            decimalDigits = 4;
            decimalDigits_T = 2;
            if (reference != null)
            {
                var test_tSensor = reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                if (test_tSensor != null)
                {
                    decimalDigits = test_tSensor.DecimalDigits;
                    decimalDigits_T = test_tSensor.TDecimalDigits;
                }
            }
        }

        /// <summary>
        /// 校准数据运算
        /// </summary>
        public override bool Calculate()
        {
            // Both results are stored before they are combined, so the radial pass runs even when
            // the axial pass fails. A single && expression would skip it.
            var isHaveValue = AxialDataCalculate();
            var isHaveValue_corss = RadialDataCalculate();
            return isHaveValue && isHaveValue_corss;
        }

        /// <summary>
        /// 运算轴向
        /// </summary>
        public bool AxialDataCalculate()
        {
            // isHaveValue starts as "list exists" and any failing position clears it. The loop
            // keeps going after a failure, so every position still gets its calculation attempted.
            var isHaveValue = (AxialSetPointDatas != null);
            if (isHaveValue)
            {
                foreach (var item in AxialSetPointDatas)
                {
                    // The position's own Calculate runs before CalculateRealTemperature reads the
                    // Ref1 and Ref2 averages. If Calculate fails, that position's real temperature
                    // is not computed.
                    if (item == null || !item.Calculate() || !CalculateRealTemperature(item))
                        isHaveValue = false;
                }
            }

            // The deviations are updated only when every axial position succeeded; after a
            // failure, or with an empty list, the previous values remain. Example: real
            // temperatures of 500.12, 500.31 and 499.95 give a MaxAxialDeviation of 0.36.
            if (isHaveValue && AxialSetPointDatas.Count > 0)
            {
                var max = AxialSetPointDatas.Max(t => t.RealTemperature);
                var min = AxialSetPointDatas.Min(t => t.RealTemperature);
                MaxAxialDeviation = max - min;

                var axialSetPointDatas = new ObservableCollection<CalibrationFurnacePositionSetPointData>();
                // Looks up points -3 through 3 in order, and FirstOrDefault takes the first match
                // if a position repeats. A missing position ends the search. For example, with -3
                // to 2 enabled but not 3, only six items are collected and the seven-point
                // deviation is left unchanged.
                for (var i = -3; i < 4; i++)
                {
                    var item = AxialSetPointDatas.FirstOrDefault(t => t.AxialTestPoint == i);
                    if (item == null)
                    {
                        isHaveValue = true;
                        break;
                    }
                    axialSetPointDatas.Add(item);
                }

                // Positions outside -3..3 count toward MaxAxialDeviation but never toward the
                // seven-point value.
                if (axialSetPointDatas.Count == 7)
                {
                    var _max = axialSetPointDatas.Max(t => t.RealTemperature);
                    var _min = axialSetPointDatas.Min(t => t.RealTemperature);
                    MaxAxialDeviationWith7Point = _max - _min;
                }
            }

            return isHaveValue;
        }

        /// <summary>
        /// 运算径向
        /// </summary>
        public bool RadialDataCalculate()
        {
            // Each radial group needs at least four positions. A group with fewer makes the whole
            // result false, and its positions are not calculated.
            var isHaveValue = RadialSetPointDatas != null;
            if (isHaveValue)
            {
                foreach (var item in RadialSetPointDatas)
                {
                    if (item.RadialSetPointDatas != null && item.RadialSetPointDatas.Count >= 4)
                    {
                        foreach (var item_ in item.RadialSetPointDatas)
                        {
                            if (item_ == null || !item_.Calculate() || !CalculateRealTemperature(item_))
                                isHaveValue = false;
                        }
                        // isHaveValue is shared across groups. Once an earlier group fails, later
                        // groups still compute their positions' real temperatures but no longer
                        // get TempertureDeviation assigned. Example: positions at 600.40, 600.10,
                        // 600.25 and 600.55 give a spread of 0.45.
                        if (isHaveValue)
                        {
                            var max = item.RadialSetPointDatas.Max(t => t.RealTemperature);
                            var min = item.RadialSetPointDatas.Min(t => t.RealTemperature);
                            item.TempertureDeviation = max - min;
                        }
                    }
                    else
                    {
                        isHaveValue = false;
                    }
                }
            }

            // The largest group spread becomes MaxRadialDeviation only if every group succeeded;
            // otherwise the previous value is kept. Example: group spreads of 0.45 and 0.30 give
            // 0.45.
            if (isHaveValue && RadialSetPointDatas.Count > 0)
            {
                MaxRadialDeviation = RadialSetPointDatas.Max(t => t.TempertureDeviation);
            }

            return isHaveValue;
        }

        /// <summary>
        /// Corrects the second reference's reading by the first reference's offset. The set point
        /// is converted to an E value with reference 1's sensor conversion, and the gap between
        /// reference 1's average and that value is subtracted from reference 2's average. The
        /// result is converted back to a temperature, in the set point's unit, with reference 2's
        /// conversion. Example: e 10.000, Ref1 average 10.050 and Ref2 average 10.020 give e2 =
        /// 10.020 - 0.050 = 9.970 before conversion.
        /// </summary>
        private bool CalculateRealTemperature(CalibrationFurnacePositionSetPointData spData)
        {
            // Both devices must be configured, and both reference records must exist with non-NaN
            // averages. Otherwise the method returns false before any conversion, and
            // RealTemperature keeps its earlier value, which is NaN after ClearResultData.
            if (Reference == null || Reference2 == null)
                return false;

            if (spData.Ref1 == null || double.IsNaN(spData.Ref1.RefAverage) || spData.Ref2 == null || double.IsNaN(spData.Ref2.RefAverage))
                return false;

            var tSensor = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            var _conversion = TSensorConverterHelper.GetReferenceSensorConversion(tSensor);
            var e = _conversion.TtoE(TemperatureSetPoint);

            var e2 = spData.Ref2.RefAverage - (spData.Ref1.RefAverage - e);
            var tSensor2 = Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            var _conversion2 = TSensorConverterHelper.GetReferenceSensorConversion(tSensor2);
            // The result is stored on the position, and that property's setter also refreshes
            // RealTemperatureString.
            spData.RealTemperature = _conversion2.EtoT(e2, TemperatureSetPoint.Unit).Value;

            return true;
        }
    }

    /// <summary>
    /// 均匀温区法 径向数据类
    /// </summary>
    [Serializable]
    public class CalibrationFurnaceRadialSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Builds one group of positions at a single axial level. The given axial test point
        /// becomes AxialTestPoint for the group and for every position in it. When point or
        /// testData is null, the constructor returns early and RadialSetPointDatas stays null.
        /// </summary>
        public CalibrationFurnaceRadialSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes, int axialTestPoint)
        {
            if (point == null || testData == null)
                return;

            CalibrationPoint = point;
            TestData = testData;


            AxialTestPoint = axialTestPoint;
            RadialSetPointDatas = new ObservableCollection<CalibrationFurnacePositionSetPointData>();
            // Enum.GetValues returns members sorted by the unsigned magnitude of their underlying
            // values. The loop therefore takes RadialTestPoint members in that order, skips
            // Center, and stops at the first member at or above Back_1. The number of positions
            // per group depends on the enum's layout, and RadialDataCalculate needs at least four.
            var radialTestPoints = Enum.GetValues(typeof(RadialTestPoint));
            foreach (RadialTestPoint item in radialTestPoints)
            {
                if (item == RadialTestPoint.Center)
                    continue;
                if (item >= RadialTestPoint.Back_1)
                    break;
                // Each position gets its own pair of reference records with the same collection
                // count.
                var _setPointData = new CalibrationFurnacePositionSetPointData(point, testData, collectionTimes);
                _setPointData.AxialTestPoint = axialTestPoint;
                _setPointData.RadialTestPoint = item;
                RadialSetPointDatas.Add(_setPointData);
            }
        }

        /// <summary>
        /// The parent's SetDataDecimalDigits overwrites both values. Within this class, only
        /// DecimalDigits_T is read, to round TempertureDeviationString.
        /// </summary>
        private int _DecimalDigits = 4;
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits); }
        }

        private int _DecimalDigits_T = 2;
        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set { SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T); }
        }

        private int _AxialTestPoint;
        /// <summary>
        /// 轴向测试点(-3，-2，-1，0，1，2，3)
        /// 上-，中0，下+
        /// </summary>
        public int AxialTestPoint
        {
            get { return _AxialTestPoint; }
            set
            {
                AxialTestPointDisplay = value.ToString();
                SetPropertyValue(ref _AxialTestPoint, value, () => AxialTestPoint);
            }
        }

        private string _AxialTestPointDisplay;
        public string AxialTestPointDisplay
        {
            get { return _AxialTestPointDisplay; }
            set { SetPropertyValue(ref _AxialTestPointDisplay, value, () => AxialTestPointDisplay); }
        }

        private ObservableCollection<CalibrationFurnacePositionSetPointData> _RadialSetPointDatas;
        /// <summary>
        /// 径向测试点
        /// </summary>
        public ObservableCollection<CalibrationFurnacePositionSetPointData> RadialSetPointDatas
        {
            get { return _RadialSetPointDatas; }
            set
            {
                SetPropertyValue(ref _RadialSetPointDatas, value, () => RadialSetPointDatas);
            }
        }

        private double _TempertureDeviation;
        /// <summary>
        /// 温差
        /// </summary>
        public double TempertureDeviation
        {
            get { return _TempertureDeviation; }
            set
            {
                // TempertureDeviation is assigned by the parent's RadialDataCalculate, not by this
                // class's Calculate.
                TempertureDeviationString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _TempertureDeviation, value, () => TempertureDeviation);
            }
        }

        private string _TempertureDeviationString;
        public string TempertureDeviationString 
        {
            get { return _TempertureDeviationString; }
            set { SetPropertyValue(ref _TempertureDeviationString, value, () => TempertureDeviationString); }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        public void DataMapping(TestDataBase testData)
        {
            // RadialSetPointDatas is iterated without a null check, so it must already exist, as
            // the full constructor path ensures.
            this.TestData = testData;
            foreach (var item in RadialSetPointDatas)
            {
                item.DataMapping(this.TestData);
            }
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        public override bool ValidData()
        {
            // Passes when every position passes. An empty group passes.
            return RadialSetPointDatas.All(t => t.ValidData());
        }

        /// <summary>
        /// 整理数据
        /// </summary>
        public override void AssignmentData()
        {
            foreach (var item in RadialSetPointDatas)
            {
                if (item != null)
                {
                    item.AssignmentData();
                }
            }
        }

        /// <summary>
        /// 清除测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // Clears the outcome flags, then each position's test data, and finally the results
            // through ClearResultData.
            Passed = null;
            IsValidData = null;

            foreach (var item in RadialSetPointDatas)
            {
                if (item != null)
                {
                    item.ClearTestData();
                }
            }

            ClearResultData();
        }

        /// <summary>
        /// 清除测试结果数据
        /// </summary>
        public void ClearResultData()
        {
            foreach (var item in RadialSetPointDatas)
            {
                if (item != null)
                {
                    item.ClearResultData();
                }
            }
        }

        /// <summary>
        /// Passes the combined digits and both per-reference digit counts straight through to every
        /// non-null position.
        /// </summary>
        public void SetDataDecimalDigits(int decimalDigits, int decimalDigits_T, int decimalDigits_ref1, int decimalDigits_ref2)
        {
            DecimalDigits = decimalDigits;
            DecimalDigits_T = decimalDigits_T;
            foreach (var item in RadialSetPointDatas)
            {
                if (item != null)
                {
                    item.SetDataDecimalDigits(decimalDigits, decimalDigits_T, decimalDigits_ref1, decimalDigits_ref2);
                }
            }
        }

        /// <summary>
        /// 校准数据运算
        /// </summary>
        public override bool Calculate()
        {
            // Always reports success. The group's positions are calculated, and its
            // TempertureDeviation set, by the parent's RadialDataCalculate.
            return true;
        }
    }

    /// <summary>
    /// 热工装置-均匀温区法均匀性检测台 数据类
    /// </summary>
    [Serializable]
    public class CalibrationFurnacePositionSetPointData : SetPointDataBase
    {
        /// <summary>
        /// When point and testData are given, a position holds exactly two reference records. Index
        /// 0 is read as Ref1 and index 1 as Ref2.
        /// </summary>
        public CalibrationFurnacePositionSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes)
        {
            if (point == null || testData == null)
                return;

            CalibrationPoint = point;
            TestData = testData;

            RefSetPointDatas = new ObservableCollection<CalibrationFurnaceSetPointRefData>()
            {
                new CalibrationFurnaceSetPointRefData(point, testData, collectionTimes),
                new CalibrationFurnaceSetPointRefData(point, testData, collectionTimes),
            };
        }

        private int _DecimalDigits = 4;
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits); }
        }

        /// <summary>
        /// The temperature digit default here is 4, unlike 2 in the other classes. It applies until
        /// SetDataDecimalDigits assigns the parent's combined value.
        /// </summary>
        private int _DecimalDigits_T = 4;
        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set { SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T); }
        }

        private int _AxialTestPoint;
        /// <summary>
        /// 轴向测试点(-3，-2，-1，0，1，2，3)
        /// 上-，中0，下+
        /// </summary>
        public int AxialTestPoint
        {
            get { return _AxialTestPoint; }
            set 
            {
                AxialTestPointDisplay = value.ToString();
                SetPropertyValue(ref _AxialTestPoint, value, () => AxialTestPoint);
            }
        }

        private string _AxialTestPointDisplay;
        public string AxialTestPointDisplay 
        {
            get { return _AxialTestPointDisplay; }
            set { SetPropertyValue(ref _AxialTestPointDisplay, value, () => AxialTestPointDisplay); }
        }
        
        private RadialTestPoint _RadialTestPoint;
        /// <summary>
        /// 径向测试点
        /// </summary>
        public RadialTestPoint RadialTestPoint
        {
            get { return _RadialTestPoint; }
            set 
            { 
                RadialTestPointDisplay = value.ToString();
                SetPropertyValue(ref _RadialTestPoint, value, () => RadialTestPoint);
            }
        }

        private string _RadialTestPointDisplay;
        public string RadialTestPointDisplay 
        {
            get { return _RadialTestPointDisplay; }
            set { SetPropertyValue(ref _RadialTestPointDisplay, value, () => RadialTestPointDisplay); }
        }

        private ObservableCollection<CalibrationFurnaceSetPointRefData> _RefSetPointDatas;
        public ObservableCollection<CalibrationFurnaceSetPointRefData> RefSetPointDatas
        {
            get { return _RefSetPointDatas; }
            set
            {
                SetPropertyValue(ref _RefSetPointDatas, value, () => RefSetPointDatas);
            }
        }

        /// <summary>
        /// Ref1 and Ref2 are read by index and return null when the list is null or too short.
        /// CalculateRealTemperature treats that null as a failure.
        /// </summary>
        public CalibrationFurnaceSetPointRefData Ref1
        {
            get
            {
                if (RefSetPointDatas != null && RefSetPointDatas.Count > 0)
                    return RefSetPointDatas[0];
                return null;
            }
        }

        public CalibrationFurnaceSetPointRefData Ref2
        {
            get
            {
                if (RefSetPointDatas != null && RefSetPointDatas.Count > 1)
                    return RefSetPointDatas[1];
                return null;
            }
        }

        private double _RealTemperature;
        /// <summary>
        /// 标准铂电阻温度换算
        /// </summary>
        public double RealTemperature
        {
            get { return _RealTemperature; }
            set 
            {
                // NaN, as set by ClearResultData, is shown as an empty string instead of a rounded
                // number.
                if (double.IsNaN(value)) RealTemperatureString = "";
                else
                    RealTemperatureString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _RealTemperature, value, () => RealTemperature); 
            }
        }

        private string _RealTemperatureString;
        public string RealTemperatureString 
        {
            get { return _RealTemperatureString; }
            set
            {
                SetPropertyValue(ref _RealTemperatureString, value, () => RealTemperatureString);
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        public void DataMapping(TestDataBase testData)
        {
            // RefSetPointDatas is iterated without a null check, so it must have been created by
            // the constructor.
            this.TestData = testData;
            foreach (var item in RefSetPointDatas)
            {
                item.DataMapping(this.TestData);
            }
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        public override bool ValidData()
        {
            // Passes only if both reference records pass. An empty list would pass here, although
            // Calculate would reject it.
            return RefSetPointDatas.All(t => t.ValidData());
        }

        /// <summary>
        /// 整理数据
        /// </summary>
        public override void AssignmentData()
        {
            foreach (var item in RefSetPointDatas)
            {
                if (item != null)
                {
                    item.AssignmentData();
                }
            }
        }

        /// <summary>
        /// 清除测试数据
        /// </summary>
        public override void ClearTestData()
        {
            Passed = null;
            IsValidData = null;

            foreach (var item in RefSetPointDatas)
            {
                if (item != null)
                {
                    item.ClearTestData();
                }
            }

            ClearResultData();
        }

        /// <summary>
        /// 清除测试结果数据
        /// </summary>
        public void ClearResultData()
        {
            foreach (var item in RefSetPointDatas)
            {
                if (item != null)
                {
                    item.ClearResultData();
                }
            }

            // Resetting to NaN blanks RealTemperatureString and marks the position as uncomputed
            // until the parent calculates it again.
            RealTemperature = double.NaN;
        }

        /// <summary>
        /// Each reference receives its own device's value digits, but both share the combined
        /// temperature digits.
        /// </summary>
        public void SetDataDecimalDigits(int decimalDigits, int decimalDigits_T, int decimalDigits_ref1, int decimalDigits_ref2)
        {
            DecimalDigits = decimalDigits;
            DecimalDigits_T = decimalDigits_T;
            if (Ref1 != null)
                Ref1.SetDataDecimalDigits(decimalDigits_ref1, decimalDigits_T);
            if (Ref2 != null)
                Ref2.SetDataDecimalDigits(decimalDigits_ref2, decimalDigits_T);
        }

        /// <summary>
        /// 校准数据运算
        /// </summary>
        public override bool Calculate()
        {
            // Requires at least two reference records, and every one of them must calculate. A
            // null entry counts as a failure, and the loop continues after a failure so that each
            // record's Calculate still runs.
            var isHaveValue = (RefSetPointDatas != null && RefSetPointDatas.Count >= 2);
            if (isHaveValue)
            {
                foreach (var item in RefSetPointDatas)
                {
                    if (item == null || !item.Calculate())
                        isHaveValue = false;
                }
            }

            return isHaveValue;
        }
    }
}
