/*
 * Holds and evaluates a thermostatic bath calibration at one set point: bath stability from
 * reference readings, uniformity across bath positions, and optional heating and cooling rate
 * checks. The constructor builds one position record per ThermostaticBathUniformityTestPoint
 * value. DataMapping, SetDataDecimalDigits and AssignmentData then feed those records and this
 * object's own lists, parsing bound text into numeric values. Calculate runs the stability,
 * uniformity and two rate calculations and combines their results, while ClearTestData and
 * ClearResultData put inputs and results back to NaN. Most numeric results have a paired string
 * property whose text is rebuilt on every set, rounded to decimal digits taken from the two
 * reference devices.
 */
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.MetrologyBase.TechnicalIndicator;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.MetrologyBase.Temperatures.Conversions;
    using Cal2.Util;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.TestConfiguration;

    /// <summary>
    /// 恒温槽校准测试数据
    /// </summary>
    [Serializable]
    public class ThermostaicBathSetPointData : TemperatureFieldTestSetPointDataBase
    {
        /// <summary>
        /// Builds the fixed set of position records. With a null point or null test data it returns
        /// before anything is assigned. Both collections then stay null, and the reference extremes
        /// keep the double default of zero instead of NaN.
        /// </summary>
        public ThermostaicBathSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData) : base(point, testData)
        {
            if (point == null || testData == null)
                return;
            // NaN marks the stability inputs and the fluctuation as not yet measured.
            // ValidFluctuationData and StabilityCalculate test for NaN, and the
            // TemperatureFluctuation setter turns NaN into an empty string.
            MinRefData = MaxRefData = TemperatureFluctuation = double.NaN;

            // Only these two collections are created here. HeatingRateTestDatas and
            // CollingRateTestDatas stay null until assigned from outside, and the rate validation
            // treats that as missing data when a rate test is checked.
            PositionSetPointDatas = new ObservableCollection<ThermostaicBathPositionSetPointData>();
            FluctuationDatas = new ObservableCollection<SetPointDataValue>();
            // One record is added per enum value, in enum order, each using the cycle count from
            // CalibrationItemProfile. UniformityCalculate needs at least eight records and splits
            // them into planes by comparing against ThermostaticBathUniformityTestPoint.BBBM, so
            // the enum's values and their order decide the layout.
            var points = Enum.GetValues(typeof(ThermostaticBathUniformityTestPoint));
            foreach (ThermostaticBathUniformityTestPoint item in points)
            {
                ThermostaicBathPositionSetPointData setPointData = new ThermostaicBathPositionSetPointData(point, testData, CalibrationItemProfile.Cycles);
                setPointData.PositionPoint = item;
                PositionSetPointDatas.Add(setPointData);
            }
        }

        /// <summary>
        /// Tells the base class which temperature calibration item this data belongs to.
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.ThermostaticBath; }
        }

        /// <summary>
        /// Raw stability readings. When this list has entries, StabilityCalculate derives the max
        /// and min reference values from it. When it is null or empty, MaxRefData and MinRefData
        /// are parsed from their typed strings instead.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _FluctuationDatas;
        /// <summary>
        /// 波动测试数据
        /// </summary>
        public ObservableCollection<SetPointDataValue> FluctuationDatas
        {
            get { return _FluctuationDatas; }
            set { SetPropertyValue(ref _FluctuationDatas, value, () => FluctuationDatas); }
        }

        /// <summary>
        /// Highest reference reading for stability, either parsed from MaxRefDataString or taken
        /// from FluctuationDatas by StabilityCalculate.
        /// </summary>
        private double _MaxRefData;
        /// <summary>
        /// 最大参考温度
        /// </summary>
        public double MaxRefData
        {
            get { return _MaxRefData; }
            set
            {
                // The display string is rebuilt before the value is stored, using the stability
                // digit count current at this moment. Changing StabilityDecimalDigits_T later does
                // not reformat it until the value is set again.
                MaxRefDataString = DecimalDigitsRound.Round(value, this.StabilityDecimalDigits_T);
                SetPropertyValue(ref _MaxRefData, value, () => MaxRefData);
            }
        }

        private string _MaxRefDataString;
        /// <summary>
        /// 最大参考温度
        /// </summary>
        public string MaxRefDataString
        {
            get { return _MaxRefDataString; }
            set { SetPropertyValue(ref _MaxRefDataString, value, () => MaxRefDataString); }
        }

        private double _MinRefData;
        /// <summary>
        /// 最小参考温度
        /// </summary>
        public double MinRefData
        {
            get { return _MinRefData; }
            set
            {
                MinRefDataString = DecimalDigitsRound.Round(value, this.StabilityDecimalDigits_T);
                SetPropertyValue(ref _MinRefData, value, () => MinRefData);
            }
        }

        private string _MinRefDataString;
        /// <summary>
        /// 最小参考温度
        /// </summary>
        public string MinRefDataString
        {
            get { return _MinRefDataString; }
            set { SetPropertyValue(ref _MinRefDataString, value, () => MinRefDataString); }
        }

        /// <summary>
        /// Set by StabilityCalculate as MaxRefData minus MinRefData, and reset to NaN by
        /// ClearResultData.
        /// </summary>
        private double _StabilityDeviation;
        /// <summary>
        /// 稳定度偏差
        /// </summary>
        public double StabilityDeviation
        {
            get { return _StabilityDeviation; }
            set
            {
                StabilityDeviationString = DecimalDigitsRound.Round(value, StabilityDecimalDigits_T);
                SetPropertyValue(ref _StabilityDeviation, value, () => StabilityDeviation);
            }
        }

        private string _StabilityDeviationString;
        /// <summary>
        /// 稳定度偏差
        /// </summary>
        public string StabilityDeviationString
        {
            get { return _StabilityDeviationString; }
            set { SetPropertyValue(ref _StabilityDeviationString, value, () => StabilityDeviationString); }
        }

        private double _TemperatureFluctuation;
        /// <summary>
        /// 温度波动
        /// </summary>
        public double TemperatureFluctuation
        {
            get { return _TemperatureFluctuation; }
            set
            {
                SetPropertyValue(ref _TemperatureFluctuation, value, () => TemperatureFluctuation);
                // Unlike most numeric properties here, the value is stored before the text is
                // rebuilt, and NaN gives an empty string. Any other value is shown with a leading
                // ± because it is half of the stability range. Example: a range of 0.16 gives
                // 0.08, displayed as ±0.08 with two digits.
                if (double.IsNaN(value))
                    TemperatureFluctuationString = "";
                else
                    TemperatureFluctuationString = "±" + DecimalDigitsRound.Round(value, StabilityDecimalDigits_T);
            }
        }

        private string _TemperatureFluctuationString;
        /// <summary>
        /// 温度波动
        /// </summary>
        public string TemperatureFluctuationString
        {
            get { return _TemperatureFluctuationString; }
            set { SetPropertyValue(ref _TemperatureFluctuationString, value, () => TemperatureFluctuationString); }
        }

        /// <summary>
        /// Per-position uniformity data, one record per bath position, created by the constructor.
        /// Each record computes its own RefDeviation and RefDeviation_T, which UniformityCalculate
        /// reduces to plane and working-range spreads.
        /// </summary>
        private ObservableCollection<ThermostaicBathPositionSetPointData> _PositionSetPointDatas;
        /// <summary>
        /// 各位置偏差测试数据
        /// </summary>
        public ObservableCollection<ThermostaicBathPositionSetPointData> PositionSetPointDatas
        {
            get { return _PositionSetPointDatas; }
            set { SetPropertyValue(ref _PositionSetPointDatas, value, () => PositionSetPointDatas); }
        }

        /// <summary>
        /// The _E results are spreads of RefDeviation and are displayed with
        /// UniformityDecimalDigits. The matching _T results are displayed with
        /// UniformityDecimalDigits_T.
        /// </summary>
        private double _UpperPlaneMaxDeviation_E;
        /// <summary>
        /// 上平面最大偏差值
        /// </summary>
        public double UpperPlaneMaxDeviation_E
        {
            get { return _UpperPlaneMaxDeviation_E; }
            set
            {
                UpperPlaneMaxDeviation_EString = DecimalDigitsRound.Round(value, this.UniformityDecimalDigits);
                SetPropertyValue(ref _UpperPlaneMaxDeviation_E, value, () => UpperPlaneMaxDeviation_E);
            }
        }

        private string _UpperPlaneMaxDeviation_EString;
        /// <summary>
        /// 上平面最大偏差值
        /// </summary>
        public string UpperPlaneMaxDeviation_EString
        {
            get { return _UpperPlaneMaxDeviation_EString; }
            set { SetPropertyValue(ref _UpperPlaneMaxDeviation_EString, value, () => UpperPlaneMaxDeviation_EString); }
        }

        /// <summary>
        /// Holds either the _E spread divided by the converter value from Reference2, or, when
        /// every position carries temperature readings, the spread of the rounded RefDeviation_T
        /// values.
        /// </summary>
        private double _UpperPlaneMaxDeviation_T;
        /// <summary>
        /// 上平面最大偏差值（温度）
        /// </summary>
        public double UpperPlaneMaxDeviation_T
        {
            get { return _UpperPlaneMaxDeviation_T; }
            set
            {
                UpperPlaneMaxDeviation_TString = DecimalDigitsRound.Round(value, UniformityDecimalDigits_T);
                SetPropertyValue(ref _UpperPlaneMaxDeviation_T, value, () => UpperPlaneMaxDeviation_T);
            }
        }

        private string _UpperPlaneMaxDeviation_TString;
        /// <summary>
        /// 上平面最大偏差值（温度）
        /// </summary>
        public string UpperPlaneMaxDeviation_TString
        {
            get { return _UpperPlaneMaxDeviation_TString; }
            set { SetPropertyValue(ref _UpperPlaneMaxDeviation_TString, value, () => UpperPlaneMaxDeviation_TString); }
        }

        /// <summary>
        /// Lower plane counterpart, covering positions whose enum value is BBBM or later.
        /// </summary>
        private double _LowerPlaneMaxDeviation_E;
        /// <summary>
        /// 下平面最大偏差值
        /// </summary>
        public double LowerPlaneMaxDeviation_E
        {
            get { return _LowerPlaneMaxDeviation_E; }
            set
            {
                LowerPlaneMaxDeviation_EString = DecimalDigitsRound.Round(value, this.UniformityDecimalDigits);
                SetPropertyValue(ref _LowerPlaneMaxDeviation_E, value, () => LowerPlaneMaxDeviation_E);
            }
        }

        private string _LowerPlaneMaxDeviation_EString;
        /// <summary>
        /// 下平面最大偏差值
        /// </summary>
        public string LowerPlaneMaxDeviation_EString
        {
            get { return _LowerPlaneMaxDeviation_EString; }
            set { SetPropertyValue(ref _LowerPlaneMaxDeviation_EString, value, () => LowerPlaneMaxDeviation_EString); }
        }

        private double _LowerPlaneMaxDeviation_T;
        /// <summary>
        /// 下平面最大偏差值（温度）
        /// </summary>
        public double LowerPlaneMaxDeviation_T
        {
            get { return _LowerPlaneMaxDeviation_T; }
            set
            {
                LowerPlaneMaxDeviation_TString = DecimalDigitsRound.Round(value, this.UniformityDecimalDigits_T);
                SetPropertyValue(ref _LowerPlaneMaxDeviation_T, value, () => LowerPlaneMaxDeviation_T);
            }
        }

        private string _LowerPlaneMaxDeviation_TString;
        /// <summary>
        /// 下平面最大偏差值（温度）
        /// </summary>
        public string LowerPlaneMaxDeviation_TString
        {
            get { return _LowerPlaneMaxDeviation_TString; }
            set { SetPropertyValue(ref _LowerPlaneMaxDeviation_TString, value, () => LowerPlaneMaxDeviation_TString); }
        }

        /// <summary>
        /// Spread over all positions, with the upper and lower planes together.
        /// </summary>
        private double _WorkingRangefMaxDeviation_E;
        /// <summary>
        /// 工作区间最大偏差
        /// </summary>
        public double WorkingRangefMaxDeviation_E
        {
            get { return _WorkingRangefMaxDeviation_E; }
            set
            {
                WorkingRangefMaxDeviation_EString = DecimalDigitsRound.Round(value, this.UniformityDecimalDigits);
                SetPropertyValue(ref _WorkingRangefMaxDeviation_E, value, () => WorkingRangefMaxDeviation_E);
            }
        }

        private string _WorkingRangefMaxDeviation_EString;
        /// <summary>
        /// 工作区间最大偏差
        /// </summary>
        public string WorkingRangefMaxDeviation_EString
        {
            get { return _WorkingRangefMaxDeviation_EString; }
            set { SetPropertyValue(ref _WorkingRangefMaxDeviation_EString, value, () => WorkingRangefMaxDeviation_EString); }
        }

        private double _WorkingRangefMaxDeviation_T;
        /// <summary>
        /// 工作区间最大偏差（温度）
        /// </summary>
        public double WorkingRangefMaxDeviation_T
        {
            get { return _WorkingRangefMaxDeviation_T; }
            set
            {
                WorkingRangefMaxDeviation_TString = DecimalDigitsRound.Round(value, UniformityDecimalDigits_T);
                SetPropertyValue(ref _WorkingRangefMaxDeviation_T, value, () => WorkingRangefMaxDeviation_T);
            }
        }

        private string _WorkingRangefMaxDeviation_TString;
        /// <summary>
        /// 工作区间最大偏差（温度）
        /// </summary>
        public string WorkingRangefMaxDeviation_TString
        {
            get { return _WorkingRangefMaxDeviation_TString; }
            set { SetPropertyValue(ref _WorkingRangefMaxDeviation_TString, value, () => WorkingRangefMaxDeviation_TString); }
        }

        /// <summary>
        /// Rate checks are off by default. While a check is off, its validation and calculation
        /// methods return true without touching its rate results.
        /// </summary>
        private bool _IsCheckedHeatingRateTest = false;
        /// <summary>
        /// 是否校验升温速度
        /// </summary>
        public bool IsCheckedHeatingRateTest
        {
            get { return _IsCheckedHeatingRateTest; }
            set { SetPropertyValue(ref _IsCheckedHeatingRateTest, value, () => IsCheckedHeatingRateTest); }
        }

        private double _HeatingCollectionInterval = 1;
        /// <summary>
        /// 升温巡检间隔
        /// </summary>
        public double HeatingCollectionInterval
        {
            get { return _HeatingCollectionInterval; }
            set { SetPropertyValue(ref _HeatingCollectionInterval, value, () => HeatingCollectionInterval); }
        }

        /// <summary>
        /// Reference rate that TemperatureIncreasingRateCalculate subtracts from MaxHeatingRate;
        /// defaults to 1.
        /// </summary>
        private double _HeatingRateSetValue = 1;
        /// <summary>
        /// 升温速度设定值
        /// </summary>
        public double HeatingRateSetValue
        {
            get { return _HeatingRateSetValue; }
            set { SetPropertyValue(ref _HeatingRateSetValue, value, () => HeatingRateSetValue); }
        }

        /// <summary>
        /// Consecutive temperature readings taken during heating. The rate comes from differences
        /// between neighbours, so at least two readings are needed.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _HeatingRateTestDatas;
        /// <summary>
        /// 升温速率测试数据
        /// </summary>
        public ObservableCollection<SetPointDataValue> HeatingRateTestDatas
        {
            get { return _HeatingRateTestDatas; }
            set { SetPropertyValue(ref _HeatingRateTestDatas, value, () => HeatingRateTestDatas); }
        }

        /// <summary>
        /// Largest absolute step between neighbouring heating readings, displayed with the
        /// stability digit count.
        /// </summary>
        private double _MaxHeatingRate;
        /// <summary>
        /// 升温速率最大值
        /// </summary>
        public double MaxHeatingRate
        {
            get { return _MaxHeatingRate; }
            set
            {
                MaxHeatingRateString = DecimalDigitsRound.Round(value, this.StabilityDecimalDigits_T);
                SetPropertyValue(ref _MaxHeatingRate, value, () => MaxHeatingRate);
            }
        }

        private string _MaxHeatingRateString;
        /// <summary>
        /// 升温速率最大值
        /// </summary>
        public string MaxHeatingRateString
        {
            get { return _MaxHeatingRateString; }
            set { SetPropertyValue(ref _MaxHeatingRateString, value, () => MaxHeatingRateString); }
        }

        private double _HeatingRateDeviation;
        /// <summary>
        /// 升温速率最大偏差
        /// </summary>
        public double HeatingRateDeviation
        {
            get { return _HeatingRateDeviation; }
            set
            {
                HeatingRateDeviationString = DecimalDigitsRound.Round(value, this.StabilityDecimalDigits_T);
                SetPropertyValue(ref _HeatingRateDeviation, value, () => HeatingRateDeviation);
            }
        }

        private string _HeatingRateDeviationString;
        /// <summary>
        /// 升温速率最大偏差
        /// </summary>
        public string HeatingRateDeviationString
        {
            get { return _HeatingRateDeviationString; }
            set { SetPropertyValue(ref _HeatingRateDeviationString, value, () => HeatingRateDeviationString); }
        }

        /// <summary>
        /// Cooling counterpart of the heating rate fields. The same defaults and step calculation
        /// apply to CollingRateTestDatas, MaxCollingRate and CollingRateDeviation.
        /// </summary>
        private bool _IsCheckedCollingRateTest = false;
        /// <summary>
        /// 是否校验降温速率
        /// </summary>
        public bool IsCheckedCollingRateTest
        {
            get { return _IsCheckedCollingRateTest; }
            set { SetPropertyValue(ref _IsCheckedCollingRateTest, value, () => IsCheckedCollingRateTest); }
        }

        private double _CollingCollectionInterval = 1;
        /// <summary>
        /// 降温巡检间隔
        /// </summary>
        public double CollingCollectionInterval
        {
            get { return _CollingCollectionInterval; }
            set { SetPropertyValue(ref _CollingCollectionInterval, value, () => CollingCollectionInterval); }
        }

        private double _CollingRateSetValue = 1;
        /// <summary>
        /// 降温速度设定值
        /// </summary>
        public double CollingRateSetValue
        {
            get { return _CollingRateSetValue; }
            set { SetPropertyValue(ref _CollingRateSetValue, value, () => CollingRateSetValue); }
        }

        private ObservableCollection<SetPointDataValue> _CollingRateTestDatas;
        /// <summary>
        /// 降温速率测试数据
        /// </summary>
        public ObservableCollection<SetPointDataValue> CollingRateTestDatas
        {
            get { return _CollingRateTestDatas; }
            set { SetPropertyValue(ref _CollingRateTestDatas, value, () => CollingRateTestDatas); }
        }

        private double _MaxCollingRate;
        /// <summary>
        /// 降温速率最大值
        /// </summary>
        public double MaxCollingRate
        {
            get { return _MaxCollingRate; }
            set
            {
                MaxCollingRateString = DecimalDigitsRound.Round(value, StabilityDecimalDigits_T);
                SetPropertyValue(ref _MaxCollingRate, value, () => MaxCollingRate);
            }
        }

        private string _MaxCollingRateString;
        /// <summary>
        /// 降温速率最大值
        /// </summary>
        public string MaxCollingRateString
        {
            get { return _MaxCollingRateString; }
            set { SetPropertyValue(ref _MaxCollingRateString, value, () => MaxCollingRateString); }
        }

        private double _CollingRateDeviation;
        /// <summary>
        /// 降温速率最大偏差
        /// </summary>
        public double CollingRateDeviation
        {
            get { return _CollingRateDeviation; }
            set
            {
                CollingRateDeviationString = DecimalDigitsRound.Round(value, StabilityDecimalDigits_T);
                SetPropertyValue(ref _CollingRateDeviation, value, () => CollingRateDeviation);
            }
        }

        private string _CollingRateDeviationString;
        /// <summary>
        /// 降温速率最大偏差
        /// </summary>
        public string CollingRateDeviationString
        {
            get { return _CollingRateDeviationString; }
            set { SetPropertyValue(ref _CollingRateDeviationString, value, () => CollingRateDeviationString); }
        }

        /// <summary>
        /// The defaults of 2 and 4 digits hold until SetDataDecimalDigits runs.
        /// GetReferenceDecimalDigits supplies the same fallbacks when a reference or its sensor
        /// indicator is missing.
        /// </summary>
        private int _StabilityDecimalDigits_T = 2;
        /// <summary>
        /// 稳定度（与温度波动）数据显示小数位数
        /// </summary>
        public int StabilityDecimalDigits_T 
        {
            get { return _StabilityDecimalDigits_T; }
            set { SetPropertyValue(ref _StabilityDecimalDigits_T, value, () => StabilityDecimalDigits_T); }
        }

        private int _UniformityDecimalDigits = 4;
        /// <summary>
        /// 均匀性数据显示小数位数
        /// </summary>
        public int UniformityDecimalDigits
        {
            get { return _UniformityDecimalDigits; }
            set { SetPropertyValue(ref _UniformityDecimalDigits, value, () => UniformityDecimalDigits); }
        }

        private int _UniformityDecimalDigits_T = 2;

        /// <summary>
        /// 均匀性（仅温度）数据显示小数位数
        /// </summary>
        public int UniformityDecimalDigits_T
        {
            get { return _UniformityDecimalDigits_T; }
            set { SetPropertyValue(ref _UniformityDecimalDigits_T, value, () => UniformityDecimalDigits_T); }
        }

        /// <summary>
        /// The base mapping runs first. Each position is then mapped with the TestData property
        /// rather than the argument, so it receives whatever the base call left there.
        /// InitilizeReference runs last, after every position has been mapped.
        /// </summary>
        public override void DataMapping(TestDataBase testData)
        {
            base.DataMapping(testData);
            foreach (var item in PositionSetPointDatas)
            {
                item.DataMapping(TestData);
            }

            InitilizeReference();
        }

        /// <summary>
        /// Stability digits come from Reference alone, while each uniformity digit count takes the
        /// larger of Reference and Reference2. Example: Reference giving 3 and 2 and Reference2
        /// giving 5 and 3 yields StabilityDecimalDigits_T 2, UniformityDecimalDigits 5 and
        /// UniformityDecimalDigits_T 3.
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            // These starting values are overwritten by the out parameters below; the real
            // fallbacks come from GetReferenceDecimalDigits.
            int decimalDigits = 4;
            int decimalDigits_T = 2;
            int decimalDigits2 = 4;
            int decimalDigits2_T = 2;
            GetReferenceDecimalDigits(Reference, out decimalDigits, out decimalDigits_T);
            GetReferenceDecimalDigits(this.Reference2, out decimalDigits2, out decimalDigits2_T);

            StabilityDecimalDigits_T = decimalDigits_T;
            //均匀性显示小数位数，取较大值
            UniformityDecimalDigits = decimalDigits > decimalDigits2 ? decimalDigits : decimalDigits2;
            UniformityDecimalDigits_T = decimalDigits_T > decimalDigits2_T ? decimalDigits_T : decimalDigits2_T;
            // Each position receives the combined uniformity digits together with the separate
            // data digit counts of Reference and Reference2.
            foreach (var item in PositionSetPointDatas)
            {
                if(item != null)
                    item.SetDataDecimalDigits(this.UniformityDecimalDigits, UniformityDecimalDigits_T, decimalDigits, decimalDigits2);
            }
        }

        #region Calculate

        /// <summary>
        /// 获取标准设备小数点位数
        /// </summary>
        /// <param name="reference">温度标准设备</param>
        /// <param name="decimalDigits">数据小数位数</param>
        /// <param name="decimalDigits_T">温度值小数位数</param>
        private void GetReferenceDecimalDigits(LabDevice reference, out int decimalDigits, out int decimalDigits_T)
        {
            // Falls back to 4 data digits and 2 temperature digits when the device is null or has
            // no temperature sensor indicator. Otherwise both counts come from that indicator.
            decimalDigits = 4;
            decimalDigits_T = 2;
            if (reference != null)
            {
                TSensorTechnicalIndicator technicalIndicator = null;

                technicalIndicator = reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();

                if (technicalIndicator != null)
                {
                    decimalDigits = technicalIndicator.DecimalDigits;
                    decimalDigits_T = technicalIndicator.TDecimalDigits;
                }
            }
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        public override bool ValidData()
        {
            // Heating and cooling rate data are not part of this check; they are validated inside
            // their own calculations.
            return ValidFluctuationData() && ValidUniformityData();
        }

        /// <summary>
        /// 验证稳定性模块数据
        /// </summary>
        public bool ValidFluctuationData()
        {
            // A non-empty reading list takes precedence, and every reading in it must be a number.
            // Without readings, both typed extremes must be numbers.
            if (FluctuationDatas != null && FluctuationDatas.Count > 0)
                return FluctuationDatas.All(t => !double.IsNaN(t.Value));
            else
                return !double.IsNaN(MaxRefData) && !double.IsNaN(MinRefData);
        }

        /// <summary>
        /// 验证均匀性模块数据
        /// </summary>
        public bool ValidUniformityData()
        {
            // A null collection fails, but an empty one passes because All is true for no
            // elements. Each record applies its own ValidData.
            return PositionSetPointDatas != null && PositionSetPointDatas.All(t => t.ValidData());
        }

        /// <summary>
        /// 验证升温速率模块数据
        /// </summary>
        /// <returns></returns>
        public bool ValidTemperatureIncreasingData()
        {
            // An unchecked test always passes. A checked test with a null or empty list fails.
            if (IsCheckedHeatingRateTest)
            {
                if (HeatingRateTestDatas != null && HeatingRateTestDatas.Count > 0)
                    return HeatingRateTestDatas.All(t => !double.IsNaN(t.Value));
                return false;
            }
            return true;
        }

        /// <summary>
        ///  验证降温速率模块数据
        /// </summary>
        /// <returns></returns>
        public bool ValidTemperatureDecreasingData()
        {
            if (IsCheckedCollingRateTest)
            {
                if (CollingRateTestDatas != null && CollingRateTestDatas.Count > 0)
                    return CollingRateTestDatas.All(t => !double.IsNaN(t.Value));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 数据赋值
        /// </summary>
        public override void AssignmentData()
        {
            // Parses typed text into values. Text that does not parse as a double in the current
            // culture becomes NaN, which the validation methods then reject.
            double value = double.NaN;

            if (FluctuationDatas != null && FluctuationDatas.Count > 0)
            {
                foreach (var item in FluctuationDatas)
                {
                    if (item != null)
                    {
                        if (double.TryParse(item.BindingString, out value))
                            item.Value = value;
                        else
                            item.Value = double.NaN;
                    }
                }
            }
            else
            {
                // Assigning MaxRefData also rewrites MaxRefDataString with its rounded form, so
                // the typed text is replaced by DecimalDigitsRound.Round output after parsing. The
                // same happens for the minimum.
                if (double.TryParse(MaxRefDataString, out value))
                    MaxRefData = value;
                else
                    MaxRefData = double.NaN;

                if (double.TryParse(MinRefDataString, out value))
                    MinRefData = value;
                else
                    MinRefData = double.NaN;
            }

            // Each position parses its own bound text.
            foreach (var item in PositionSetPointDatas)
            {
                if (item != null)
                {
                    item.AssignmentData();
                }
            }
            // Rate readings are parsed whether or not their tests are checked; only the
            // calculation consults the check flags.
            if (HeatingRateTestDatas != null && HeatingRateTestDatas.Count > 0)
            {
                foreach (var item in HeatingRateTestDatas)
                {
                    if (item != null)
                    {
                        if (double.TryParse(item.BindingString, out value))
                            item.Value = value;
                        else
                            item.Value = double.NaN;
                    }
                }
            }
            if (CollingRateTestDatas != null && CollingRateTestDatas.Count > 0)
            {
                foreach (var item in CollingRateTestDatas)
                {
                    if (item != null)
                    {
                        if (double.TryParse(item.BindingString, out value))
                            item.Value = value;
                        else
                            item.Value = double.NaN;
                    }
                }
            }
        }

        public override void ClearTestData()
        {
            // Clears the pass and validity flags and the reference extremes, then resets every
            // position. ClearResultData then clears the computed results as well.
            Passed = IsValidData = null;
            MaxRefData = MinRefData = double.NaN;

            foreach (var item in PositionSetPointDatas)
            {
                if (item != null)
                {
                    item.ClearTestData();
                }
            }
            ClearResultData();
        }

        public override void ClearResultData()
        {
            // Positions clear their own results first. Then this object's fluctuation, uniformity
            // and rate deviation results go to NaN.
            foreach (var item in PositionSetPointDatas)
            {
                if (item != null)
                {
                    item.ClearResultData();
                }
            }
            //温度波动
            TemperatureFluctuation = StabilityDeviation = double.NaN;
            //均匀性
            WorkingRangefMaxDeviation_E = WorkingRangefMaxDeviation_T = LowerPlaneMaxDeviation_E = LowerPlaneMaxDeviation_T = UpperPlaneMaxDeviation_E = UpperPlaneMaxDeviation_T = double.NaN;

            //升降温速率
            CollingRateDeviation = HeatingRateDeviation = double.NaN;
        }

        /// <summary>
        /// 数据计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Every part runs even when an earlier one fails, so each section's results are
            // refreshed on their own. The overall result is true only when all four succeed.
            bool stabilityResult = StabilityCalculate();
            bool uniformityResult = UniformityCalculate();

            bool heatingRateResult = TemperatureIncreasingRateCalculate();
            bool collingRateResult = TemperatureDecreasingRateCalculate();
            return stabilityResult && uniformityResult && heatingRateResult && collingRateResult;
        }

        /// <summary>
        /// 稳定性数据计算
        /// </summary>
        public bool StabilityCalculate()
        {
            // When readings exist, they overwrite MaxRefData and MinRefData; otherwise the typed
            // extremes from AssignmentData are used. A NaN reading makes the LINQ Min return NaN,
            // so the NaN check below then fails.
            if (FluctuationDatas != null && FluctuationDatas.Count > 0)
            {
                MaxRefData = FluctuationDatas.ToList().Max(t => t.Value);
                MinRefData = FluctuationDatas.ToList().Min(t => t.Value);
            }
            // A missing Reference fails the calculation even with valid readings. The extremes set
            // above are kept either way.
            if (double.IsNaN(MaxRefData) || double.IsNaN(MinRefData) || Reference == null)
                return false;
            // Example: readings peaking at 50.12 and bottoming at 49.96 give a deviation of 0.16
            // and a fluctuation of 0.08.
            StabilityDeviation = MaxRefData - MinRefData;
            TemperatureFluctuation = StabilityDeviation / 2.0;               //温度波动

            return true;
        }

        /// <summary>
        /// 均匀性数据计算
        /// </summary>
        /// <returns></returns>
        public bool UniformityCalculate()
        {
            // At least eight positions and a second reference are required. Every position's
            // Calculate still runs after one fails, and a null entry fails the whole check.
            bool isValid = PositionSetPointDatas != null && PositionSetPointDatas.Count >= 8 && Reference2 != null;
            if (isValid)
            {
                foreach (var setPointData in PositionSetPointDatas)
                {
                    if (setPointData == null || !setPointData.Calculate())
                        isValid = false;
                }
            }
            if (!isValid)
                return false;
            // The converter chosen from Reference2's temperature sensor indicator is queried with
            // DC for TemperatureSetPoint. Each _E spread is divided by that value to give its _T
            // spread.
            TSensorTechnicalIndicator technicalIndicator = Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            if (technicalIndicator == null)
                return false;
            TSensorConverterBase converterBase = TSensorConverterHelper.GetReferenceSensorConversion(technicalIndicator);
            var dT = converterBase.DC(TemperatureSetPoint);       //查询出极限误差对应的允许位置偏差

            // Working range spread over all positions. Example: RefDeviation values from -0.003 to
            // 0.005 give 0.008, and with a divisor of 0.004 the _T result is 2.
            var WorkRangeE = PositionSetPointDatas.Max(t => t.RefDeviation);
            var WorkRangeE1 = PositionSetPointDatas.Min(t => t.RefDeviation);     //工作区间最大最小偏差
            WorkingRangefMaxDeviation_E = WorkRangeE - WorkRangeE1;
            WorkingRangefMaxDeviation_T = WorkingRangefMaxDeviation_E / dT;
            // Positions whose enum value is below BBBM form the upper plane and the rest form the
            // lower plane. If either group were empty, Max would throw because the sequence has no
            // elements.
            WorkRangeE = PositionSetPointDatas.Where(s => s.PositionPoint < ThermostaticBathUniformityTestPoint.BBBM).Max(t => t.RefDeviation);
            WorkRangeE1 = PositionSetPointDatas.Where(s => s.PositionPoint < ThermostaticBathUniformityTestPoint.BBBM).Min(t => t.RefDeviation);
            UpperPlaneMaxDeviation_E = WorkRangeE - WorkRangeE1;
            UpperPlaneMaxDeviation_T = UpperPlaneMaxDeviation_E / dT;
            WorkRangeE = PositionSetPointDatas.Where(s => s.PositionPoint >= ThermostaticBathUniformityTestPoint.BBBM).Max(t => t.RefDeviation);
            WorkRangeE1 = PositionSetPointDatas.Where(s => s.PositionPoint >= ThermostaticBathUniformityTestPoint.BBBM).Min(t => t.RefDeviation);
            LowerPlaneMaxDeviation_E = WorkRangeE - WorkRangeE1;
            LowerPlaneMaxDeviation_T = LowerPlaneMaxDeviation_E / dT;

            //只有在所有检定点都带了温度值的情况下才去求温度最大最小偏差
            if (PositionSetPointDatas.All(t => t.RefSetPointDatas.All(o => o.RefData_T != null)))
            {
                //求工作区最大偏差温度（工作区间最大最小偏差已是温度）
                WorkRangeE = PositionSetPointDatas.Max(t => t.RefDeviation_T);
                // Each end is rounded to UniformityDecimalDigits_T before subtracting, so the
                // spread matches the displayed extremes. Example with two digits: 0.1234 and
                // -0.0412 round to 0.12 and -0.04, giving 0.16.
                WorkRangeE = DecimalDigitsRound.RoundDouble45(WorkRangeE, UniformityDecimalDigits_T);
                var WorkRangeE2 = PositionSetPointDatas.Min(t => t.RefDeviation_T);
                WorkRangeE2 = DecimalDigitsRound.RoundDouble45(WorkRangeE2, UniformityDecimalDigits_T);
                // This replaces the divided value computed above. When any position lacks a
                // temperature reading, the divided values stay.
                WorkingRangefMaxDeviation_T = WorkRangeE - WorkRangeE2;

                //求上平面最大偏差温度
                WorkRangeE = PositionSetPointDatas.Where(s => s.PositionPoint < ThermostaticBathUniformityTestPoint.BBBM).Max(t => t.RefDeviation_T);
                WorkRangeE = DecimalDigitsRound.RoundDouble45(WorkRangeE, UniformityDecimalDigits_T);
                WorkRangeE2 = PositionSetPointDatas.Where(s => s.PositionPoint < ThermostaticBathUniformityTestPoint.BBBM).Min(t => t.RefDeviation_T);
                WorkRangeE2 = DecimalDigitsRound.RoundDouble45(WorkRangeE2, UniformityDecimalDigits_T);
                UpperPlaneMaxDeviation_T = WorkRangeE - WorkRangeE2;

                //求下平面最大偏差温度
                WorkRangeE = PositionSetPointDatas.Where(s => s.PositionPoint >= ThermostaticBathUniformityTestPoint.BBBM).Max(t => t.RefDeviation_T);
                WorkRangeE = DecimalDigitsRound.RoundDouble45(WorkRangeE, UniformityDecimalDigits_T);
                WorkRangeE2 = PositionSetPointDatas.Where(s => s.PositionPoint >= ThermostaticBathUniformityTestPoint.BBBM).Min(t => t.RefDeviation_T);
                WorkRangeE2 = DecimalDigitsRound.RoundDouble45(WorkRangeE2, UniformityDecimalDigits_T);
                LowerPlaneMaxDeviation_T = WorkRangeE - WorkRangeE2;
            }
            return true;
        }

        /// <summary>
        /// 升温速率计算
        /// </summary>
        /// <returns></returns>
        public bool TemperatureIncreasingRateCalculate()
        {
            // An unchecked heating test succeeds and leaves the previous rate results untouched.
            if (IsCheckedHeatingRateTest)
            {
                if (!ValidTemperatureIncreasingData())
                    return false;
                List<double> list = new List<double>();
                // Steps are absolute differences between neighbouring readings, so n readings give
                // n-1 steps. Example: 20.0, 20.8 and 21.9 give steps 0.8 and 1.1, so
                // MaxHeatingRate is 1.1 and, with a set value of 1, the deviation is about 0.1.
                for (int i = 1; i < HeatingRateTestDatas.Count; i++)
                {
                    var v = Math.Abs(HeatingRateTestDatas[i].Value - HeatingRateTestDatas[i - 1].Value);
                    list.Add(v);
                }
                // A single reading produces no steps, so the calculation fails.
                if (list.Count == 0)
                    return false;
                MaxHeatingRate = list.Max();
                // A positive result means the fastest step exceeded the set value; a negative one
                // means it stayed below.
                HeatingRateDeviation = MaxHeatingRate - HeatingRateSetValue;
            }
            return true;
        }

        /// <summary>
        /// 降温速率计算
        /// </summary>
        /// <returns></returns>
        public bool TemperatureDecreasingRateCalculate()
        {
            // Mirrors the heating calculation on the cooling readings. Because steps are absolute
            // values, falling temperatures still give positive rates.
            if (IsCheckedCollingRateTest)
            {
                if (!ValidTemperatureDecreasingData())
                    return false;
                List<double> list = new List<double>();
                for (int i = 1; i < CollingRateTestDatas.Count; i++)
                {
                    var v = Math.Abs(CollingRateTestDatas[i].Value - CollingRateTestDatas[i - 1].Value);
                    list.Add(v);
                }
                if (list.Count == 0)
                    return false;
                // Example: 30.0, 29.1 and 28.5 give steps 0.9 and 0.6, so MaxCollingRate is 0.9
                // and, with the default set value of 1, the deviation is about -0.1.
                MaxCollingRate = list.Max();
                CollingRateDeviation = MaxCollingRate - CollingRateSetValue;
            }
            return true;
        }

        #endregion
    }
}
