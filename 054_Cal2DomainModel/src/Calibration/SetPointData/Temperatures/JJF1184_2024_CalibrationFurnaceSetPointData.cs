/*
 * Builds and evaluates the calibration furnace temperature field data for one set point, using one
 * child position record for each enabled axial test position and each enabled radial test position
 * taken from the calibration item profile. Mapping, assignment, clearing, decimal digit setup and
 * validation are each passed on to both child collections. Calculate first runs each child's own
 * calculation. It then derives zero-corrected differences, real temperatures and EMF deltas
 * relative to a zero position, which is axial position 0 or the radial Center, and then the
 * summary spreads. Rounding uses whatever DecimalDigits_T holds at the time, which is 2 until
 * SetDataDecimalDigits replaces it.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures.Conversions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 校温炉计量检具JJF1184-2024
    /// </summary>
    [Serializable]
    public class JJF1184_2024_CalibrationFurnaceSetPointData : TemperatureFieldTestSetPointDataBase
    {

        /// <summary>
        /// Creates the child position records from the profile. If the profile is missing, both
        /// collections stay null, which is why every method below null-checks them.
        /// </summary>
        public JJF1184_2024_CalibrationFurnaceSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {
            // An early return here leaves both collections null and the round-trip flags at their
            // default of true.
            if (point == null || testData == null)
                return;

            //是否往返轴向温场
            CalibrationFurnaceCalibrationItem temperatureItem = this.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;
            // A profile of any other item type also leaves both collections null.
            if (temperatureItem == null)
                return;
            this.IsRoundTripAxialTemperatureFieldTest = temperatureItem.IsRoundTripAxialTemperatureFieldTest;
            this.IsRoundTripRadialTemperatureFieldTest = temperatureItem.IsRoundTripRadialTemperatureFieldTest;


            //创建位置对应AscSetPoint、DescSetPoint的子数据
            this.AxialSetPointDatas = new ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData>();
            // Adds one child per enabled axial point, in profile order. The trailing constructor
            // flag is false for axial children and true for radial ones.
            if (temperatureItem.IsEnableAxialTemperatureFieldTest)
            {
                foreach (CalibrationFurnaceTestPoint setPoint in temperatureItem.AxialTemperatureFieldTestPoints)
                {
                    if (!setPoint.IsEnable) continue;
                    JJF1184_2024_CalibrationFurnacePositionRoundSetPointData spData = new JJF1184_2024_CalibrationFurnacePositionRoundSetPointData(point, testData
                        , CalibrationItemProfile.Cycles, temperatureItem.IsRoundTripAxialTemperatureFieldTest, false);
                    // The axial calculation later looks up position 0 as the zero reference and
                    // position + 1 as each child's neighbour, so positions are expected to be
                    // consecutive integers.
                    spData.AxialTestPoint = setPoint.Position;
                    //相位打开
                    spData.RadialTestPoint = RadialTestPoint.Center;

                    this.AxialSetPointDatas.Add(spData);

                }
            }

            //创建位置对应AscSetPoint、DescSetPoint的子数据
            this.RadialSetPointDatas = new ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData>();
            if (temperatureItem.IsEnableRadialTemperatureFieldTest)
            {
                // Radial children also get AxialTestPoint 0, but they live in a separate
                // collection, so they never take part in the axial position lookups.
                foreach (CalibrationFurnaceTestPoint setPoint in temperatureItem.RadialTemperatureFieldTestPoints)
                {
                    if (!setPoint.IsEnable) continue;
                    JJF1184_2024_CalibrationFurnacePositionRoundSetPointData spData = new JJF1184_2024_CalibrationFurnacePositionRoundSetPointData(point, testData
                        , CalibrationItemProfile.Cycles, temperatureItem.IsRoundTripRadialTemperatureFieldTest, true);
                    spData.AxialTestPoint = 0;
                    //相位打开
                    spData.RadialTestPoint = (RadialTestPoint)Enum.Parse(typeof(RadialTestPoint), setPoint.Name);

                    this.RadialSetPointDatas.Add(spData);
                }
            }
        }


        #region 自身属性或方法

        /// <summary>
        /// Tells the base class that this set point belongs to a calibration furnace item.
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.CalibrationFurnace; }
        }

        /// <summary>
        /// Defaults to true and is overwritten from the profile in the constructor when a furnace
        /// item is present.
        /// </summary>
        private bool _IsRoundTripAxialTemperatureFieldTest = true;
        public bool IsRoundTripAxialTemperatureFieldTest
        {
            get { return _IsRoundTripAxialTemperatureFieldTest; }
            set { SetPropertyValue(ref _IsRoundTripAxialTemperatureFieldTest, value, () => IsRoundTripAxialTemperatureFieldTest); }
        }

        private bool _IsRoundTripRadialTemperatureFieldTest = true;
        public bool IsRoundTripRadialTemperatureFieldTest
        {
            get { return _IsRoundTripRadialTemperatureFieldTest; }
            set { SetPropertyValue(ref _IsRoundTripRadialTemperatureFieldTest, value, () => IsRoundTripRadialTemperatureFieldTest); }
        }

        /// <summary>
        /// Set by AxialDataCalculate as the largest spread of zero-corrected differences.
        /// </summary>
        private double _MaxAxialZeroDeviation;
        public double MaxAxialZeroDeviation
        {
            get { return _MaxAxialZeroDeviation; }
            set
            {
                // The display string is refreshed only when the value is set, using
                // DecimalDigits_T at that moment, so a later digit change does not reformat it.
                MaxAxialZeroDeviationString = Util.DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _MaxAxialZeroDeviation, value, () => MaxAxialZeroDeviation);
            }
        }

        private string _MaxAxialZeroDeviationString;
        public string MaxAxialZeroDeviationString
        {
            get { return _MaxAxialZeroDeviationString; }
            set { SetPropertyValue(ref _MaxAxialZeroDeviationString, value, () => MaxAxialZeroDeviationString); }
        }

        /// <summary>
        /// Set by AxialDataCalculate as the spread between the largest and smallest neighbour step.
        /// </summary>
        private double _MaxAxialTemperatureGradient;

        public double MaxAxialTemperatureGradient
        {
            get { return _MaxAxialTemperatureGradient; }
            set
            {
                MaxAxialTemperatureGradientString = Util.DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _MaxAxialTemperatureGradient, value, () => MaxAxialTemperatureGradient);
            }
        }

        private string _MaxAxialTemperatureGradientString;
        public string MaxAxialTemperatureGradientString
        {
            get { return _MaxAxialTemperatureGradientString; }
            set { SetPropertyValue(ref _MaxAxialTemperatureGradientString, value, () => MaxAxialTemperatureGradientString); }
        }

        /// <summary>
        /// Set by RadialDataCalculate as the spread of zero-corrected radial differences.
        /// </summary>
        private double _MaxRadialZeroDeviation;
        public double MaxRadialZeroDeviation
        {
            get { return _MaxRadialZeroDeviation; }
            set
            {
                MaxRadialZeroDeviationString = Util.DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _MaxRadialZeroDeviation, value, () => MaxRadialZeroDeviation);
            }
        }

        private string _MaxRadialZeroDeviationString;
        public string MaxRadialZeroDeviationString
        {
            get { return _MaxRadialZeroDeviationString; }
            set { SetPropertyValue(ref _MaxRadialZeroDeviationString, value, () => MaxRadialZeroDeviationString); }
        }


        /// <summary>
        /// Holds the axial child records. It is null when the constructor returned early.
        /// </summary>
        private ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData> _AxialSetPointDatas;

        public ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData> AxialSetPointDatas
        {
            get { return _AxialSetPointDatas; }
            set { SetPropertyValue(ref _AxialSetPointDatas, value, () => AxialSetPointDatas); }
        }

        private ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData> _RadialSetPointDatas;

        public ObservableCollection<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData> RadialSetPointDatas
        {
            get { return _RadialSetPointDatas; }
            set { SetPropertyValue(ref _RadialSetPointDatas, value, () => RadialSetPointDatas); }
        }

        /// <summary>
        /// Starts at 4 (EMF) and 2 (temperature) places. SetDataDecimalDigits replaces both with
        /// the larger of the two references' values.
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


        #endregion

        #region 重写基类方法

        /// <summary>
        /// The base mapping runs first. The children then receive this.TestData, the property
        /// rather than the parameter, and the references are initialised last.
        /// </summary>
        public override void DataMapping(TestDataBase testData)
        {
            base.DataMapping(testData);

            if (this.AxialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData aspData in this.AxialSetPointDatas)
                {
                    aspData.DataMapping(this.TestData);
                }
            }
            if (this.RadialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData rspData in this.RadialSetPointDatas)
                {
                    rspData.DataMapping(this.TestData);
                }
            }

            //初始化系数参数
            InitilizeReference();


        }

        /// <summary>
        /// Both checks are evaluated before combining, so every child's ValidData runs even when
        /// the axial side already fails.
        /// </summary>
        public override bool ValidData()
        {
            bool axialV = this.ValidAxialData();
            bool radialV = this.ValidRadialData();

            return axialV && radialV;
        }

        /// <summary>
        /// Requires TestData to be a JJF1184_2024_TestData, because the 'as' cast otherwise yields
        /// null and the member access throws. An unchecked item counts as valid. A checked item
        /// needs at least one child, and all children must pass.
        /// </summary>
        public bool ValidAxialData()
        {
            Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError axialTestResult = (this.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1184_2024_TestData).TestItemOfCalibrationFurnace.TestItemOfAxialUniformity;
            //如果是不检测的, 直接返回为真
            if (axialTestResult == null || !axialTestResult.IsCheck)
                return true;

            bool isPass = this.AxialSetPointDatas != null && this.AxialSetPointDatas.Count > 0;
            if (isPass)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData aspointData in this.AxialSetPointDatas)
                {
                    // The loop does not stop at the first failure, so every child is validated.
                    if (!aspointData.ValidData())
                        isPass = false;
                }
            }
            return isPass;
        }

        /// <summary>
        /// Follows the same rules as ValidAxialData, applied to the radial uniformity item and the
        /// radial children.
        /// </summary>
        public bool ValidRadialData()
        {
            Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError raidalTestResult = (this.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1184_2024_TestData).TestItemOfCalibrationFurnace.TestItemOfRadialUniformity;
            //如果是不检测的, 直接返回为真
            if (raidalTestResult == null || !raidalTestResult.IsCheck)
                return true;

            bool isPass = this.RadialSetPointDatas != null && this.RadialSetPointDatas.Count > 0;
            if (isPass)
            {
                if (this.RadialSetPointDatas.Count == 0)
                    return false;

                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData rpointData in this.RadialSetPointDatas)
                {
                    if (!rpointData.ValidData())
                        isPass = false;
                }
            }
            return isPass;
        }

        /// <summary>
        /// Passes assignment to every non-null child, axial first, then radial.
        /// </summary>
        public override void AssignmentData()
        {
            //配置赋值
            if (this.AxialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData spData in this.AxialSetPointDatas)
                {
                    if (spData != null)
                    {
                        spData.AssignmentData();
                    }
                }
            }
            if (this.RadialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData spData in this.RadialSetPointDatas)
                {
                    if (spData != null)
                    {
                        spData.AssignmentData();
                    }
                }
            }
        }

        /// <summary>
        /// Resets Passed and IsValidData to null (undetermined), clears each child's recorded test
        /// data, and then clears the results as well.
        /// </summary>
        public override void ClearTestData()
        {
            Passed = null;
            IsValidData = null;
            //子数据清理校准过程记录的临时数据
            if (this.AxialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData aspData in this.AxialSetPointDatas)
                {
                    if (aspData != null)
                    {
                        aspData.ClearTestData();
                    }
                }
            }

            if (this.RadialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData ropData in this.RadialSetPointDatas)
                {
                    if (ropData != null)
                    {
                        ropData.ClearTestData();
                    }
                }
            }
            this.ClearResultData();
        }

        /// <summary>
        /// Clears only the children's results. Test data and this object's summary values are left
        /// as they are.
        /// </summary>
        public override void ClearResultData()
        {
            //子数据清理校准过程记录的临时数据
            if (this.AxialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData aspData in this.AxialSetPointDatas)
                {
                    if (aspData != null)
                    {
                        aspData.ClearResultData();
                    }
                }
            }

            if (this.RadialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData ropData in this.RadialSetPointDatas)
                {
                    if (ropData != null)
                    {
                        ropData.ClearResultData();
                    }
                }
            }
        }

        /// <summary>
        /// Takes the larger digit count from the two references. For example, Reference 4/2 and
        /// Reference2 5/3 give DecimalDigits 5 and DecimalDigits_T 3. Children get the merged
        /// values plus each reference's own EMF digits.
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            //记录小数位数
            int intDigits = 4;
            int intDigits_T = 2;
            int intDigits_S = 4;
            int intDigits_S_T = 2;

            // The out parameters overwrite the initial values above, so those initial values are
            // never read.
            GetReferenceDecimalDigits(Reference, out intDigits, out intDigits_T);
            GetReferenceDecimalDigits(Reference2, out intDigits_S, out intDigits_S_T);

            DecimalDigits = (intDigits > intDigits_S) ? intDigits : intDigits_S;
            DecimalDigits_T = (intDigits_T > intDigits_S_T) ? intDigits_T : intDigits_S_T;

            if (this.AxialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData ropData in this.AxialSetPointDatas)
                {
                    if (ropData != null)
                    {
                        ropData.SetDataDecimalDigits(DecimalDigits, DecimalDigits_T, intDigits, intDigits_S);
                    }
                }
            }
            if (this.RadialSetPointDatas != null)
            {
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData ropData in this.RadialSetPointDatas)
                {
                    if (ropData != null)
                    {
                        ropData.SetDataDecimalDigits(DecimalDigits, DecimalDigits_T, intDigits, intDigits_S);
                    }
                }
            }
        }

        /// <summary>
        /// 获取系数对象的小数位参数
        /// </summary>
        /// <param name="reference"></param>
        private void GetReferenceDecimalDigits(LabDevice reference, out int decimalDigits, out int decimalDigits_T)
        {
            // These defaults apply when the reference or its temperature sensor indicator is null.
            decimalDigits = 4;
            decimalDigits_T = 2;
            if (reference != null)
            {
                MetrologyBase.Temperatures.TSensorTechnicalIndicator technicalIndicator = reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                if (technicalIndicator != null)
                {
                    decimalDigits = technicalIndicator.DecimalDigits;
                    decimalDigits_T = technicalIndicator.TDecimalDigits;
                }
            }
        }

        /// <summary>
        /// Each uniformity item is calculated only when it is checked. An unchecked item counts as
        /// a success, so the result is false only if a checked side fails.
        /// </summary>
        public override bool Calculate()
        {
            Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.JJF1184_2024_CalibrationFurnaceTestDataItem tdi = (this.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1184_2024_TestData).TestItemOfCalibrationFurnace;
            //轴向温场 处理
            bool axialResult = true;
            if (tdi.TestItemOfAxialUniformity.IsCheck)
                axialResult = this.AxialDataCalculate();

            //径向温场 处理
            bool radialResult = true;
            if (tdi.TestItemOfRadialUniformity.IsCheck)
                radialResult = this.RadialDataCalculate();
            return axialResult && radialResult;
        }

        /// <summary>
        /// Returns false without calculating when validation fails, which also guarantees at least
        /// one child for the Max and Min calls below. A failing child makes the result false, but
        /// the calculation continues.
        /// </summary>
        public bool AxialDataCalculate()
        {
            if (!this.ValidAxialData()) return false;
            bool result = true;

            CalibrationFurnaceCalibrationItem temperatureItem = this.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;
            //计算
            foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData asp in this.AxialSetPointDatas)
            {
                if (asp == null || !asp.Calculate())
                    result = false;
            }

            // Ref1 readings are converted with the first reference's converter and Ref2 readings
            // with the second's. Both Reference and Reference2 must be set.
            var tsManager = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            var refConv = MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetReferenceSensorConversion(tsManager);
            var tsManager2 = Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            var refConv2 = MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetReferenceSensorConversion(tsManager2);
            //01页面计算----轴向温场偏差计算 
            JJF1184_2024_CalibrationFurnacePositionRoundSetPointData zeroData = this.AxialSetPointDatas.FirstOrDefault(t => t.AxialTestPoint == 0);
            if (zeroData != null)
            {
                zeroData.ZeroDifferenceValue = 0;
                #region 实际温度值计算
                //实际温度值：RealTemperatureValue = [T°C(E1) + T°C(E2) + T°C(E1) + T°C(E2)] / 4
                if (zeroData.IsRoundTrip)
                {
                    // A round trip averages four conversions. For example, 100.02, 100.04, 99.98
                    // and 100.00 give 100.01. A one-way test averages only the two ascending
                    // readings.
                    zeroData.RealTemperatureValue =
                        (refConv.EtoT(zeroData.AscSetPointData.Ref1.RefAverage)
                        + refConv.EtoT(zeroData.DescSetPointData.Ref1.RefAverage)
                        + refConv2.EtoT(zeroData.AscSetPointData.Ref2.RefAverage)
                        + refConv2.EtoT(zeroData.DescSetPointData.Ref2.RefAverage)) / 4;
                }
                else
                {
                    zeroData.RealTemperatureValue =
                        (refConv.EtoT(zeroData.AscSetPointData.Ref1.RefAverage)
                        + refConv2.EtoT(zeroData.AscSetPointData.Ref2.RefAverage)) / 2;
                }
                #endregion

                // A NaN EMF difference at the zero position counts as 0, so each delta then equals
                // the position's own EMF difference.
                double zeroDiffEMF = double.IsNaN(zeroData.RefDifferenceValue_EMF) ? 0 : zeroData.RefDifferenceValue_EMF;
                //计算零点修正温度差
                //计算温度梯度
                foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData spData in this.AxialSetPointDatas)
                {
                    // The neighbour is the child at position + 1. Both operands are rounded to
                    // DecimalDigits_T before subtracting. For example, next 0.13 minus this 0.03
                    // gives a step of 0.10.
                    JJF1184_2024_CalibrationFurnacePositionRoundSetPointData nextSd = this.AxialSetPointDatas.Where(t => t.AxialTestPoint == (spData.AxialTestPoint + 1)).FirstOrDefault();
                    spData.IsNextValid = nextSd != null;
                    if (spData.IsNextValid)
                        spData.NextDifferenceValue = Util.DecimalDigitsRound.RoundDouble(nextSd.RefDifferenceValue, DecimalDigits_T) - Util.DecimalDigitsRound.RoundDouble(spData.RefDifferenceValue, DecimalDigits_T);

                    // Position 0 still gets its neighbour step above, but it keeps
                    // ZeroDifferenceValue 0 and the averaged real temperature.
                    if (spData.AxialTestPoint == 0)
                        continue;

                    //06页面计算----零点修正温度差
                    spData.ZeroDifferenceValue = Util.DecimalDigitsRound.RoundDouble(spData.RefDifferenceValue, DecimalDigits_T) - Util.DecimalDigitsRound.RoundDouble(zeroData.RefDifferenceValue, DecimalDigits_T);
                    //06页面计算----实际温度值
                    spData.RealTemperatureValue =
                        Util.DecimalDigitsRound.RoundDouble(spData.ZeroDifferenceValue, DecimalDigits_T)
                        + Util.DecimalDigitsRound.RoundDouble(zeroData.RealTemperatureValue, DecimalDigits_T);

                    //07页面计算
                    spData.DeltaEmfValueRelativeZero = spData.RefDifferenceValue_EMF - zeroDiffEMF;
                }
            }
            //计算----均匀区温度梯度
            List<JJF1184_2024_CalibrationFurnacePositionRoundSetPointData> canAxialList = this.AxialSetPointDatas.Where(t => t.IsNextValid).ToList();
            // ToList never returns null. An empty list skips the block, so the previous gradient
            // value is kept.
            if (canAxialList?.Count != 0)
            {
                double axialMax = canAxialList.Max(t => t.NextDifferenceValue);
                double axialMin = canAxialList.Min(t => t.NextDifferenceValue);
                this.MaxAxialTemperatureGradient = Util.DecimalDigitsRound.RoundDouble(axialMax, DecimalDigits_T) - Util.DecimalDigitsRound.RoundDouble(axialMin, DecimalDigits_T);
            }
            //01页面计算----均匀区温度(零点修正后的温度差最大值与最小值之差)
            if (this.AxialSetPointDatas.Count <= 7)
            {
                double axialMax = this.AxialSetPointDatas.Max(t => t.ZeroDifferenceValue);
                double axialMin = this.AxialSetPointDatas.Min(t => t.ZeroDifferenceValue);
                this.MaxAxialZeroDeviation = Util.DecimalDigitsRound.RoundDouble(axialMax, DecimalDigits_T) - Util.DecimalDigitsRound.RoundDouble(axialMin, DecimalDigits_T);
            }
            else
            {
                // With more than seven children, each run of seven consecutive children in
                // collection order is a window, and the largest window spread is reported. Nine
                // children give windows starting at 0, 1 and 2.
                List<double> axialUniformityList = new List<double>(); //均匀区偏差集
                //每7个位置为一个
                for (int i = 0; (i + 6) < this.AxialSetPointDatas.Count; i++)
                {
                    var t = this.AxialSetPointDatas.Skip(i).Take(7).ToList();
                    double axialMax = Util.DecimalDigitsRound.RoundDouble(t.Max(a => a.ZeroDifferenceValue), DecimalDigits_T);
                    double axialMin = Util.DecimalDigitsRound.RoundDouble(t.Min(a => a.ZeroDifferenceValue), DecimalDigits_T);
                    axialUniformityList.Add(axialMax - axialMin);
                }
                this.MaxAxialZeroDeviation = axialUniformityList.Max();
            }
            return result;
        }

        /// <summary>
        /// Follows the same gating as the axial path, applied to the radial children and using the
        /// Center child as the zero reference.
        /// </summary>
        public bool RadialDataCalculate()
        {
            if (!this.ValidRadialData()) return false;
            bool result = true;

            CalibrationFurnaceCalibrationItem temperatureItem = this.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;
            //计算
            foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData rsp in this.RadialSetPointDatas)
            {
                if (rsp == null || !rsp.Calculate())
                    result = false;
            }

            //01页面计算----径向温场偏差计算 
            MetrologyBase.Temperatures.Conversions.TSensorConverterBase refConv = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();
            MetrologyBase.Temperatures.Conversions.TSensorConverterBase refConv2 = Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();
            // Without a Center child, both base values stay 0, so the zero-corrected values equal
            // the raw differences.
            JJF1184_2024_CalibrationFurnacePositionRoundSetPointData zeroData = this.RadialSetPointDatas.FirstOrDefault(t => t.RadialTestPoint == RadialTestPoint.Center);
            double baseDiffValue = 0;
            double baseDiffEMF = 0;
            if (zeroData != null)
            {
                zeroData.ZeroDifferenceValue = 0;
                // NaN base values count as 0, so one missing Center reading does not turn every
                // radial result into NaN.
                baseDiffValue = double.IsNaN(zeroData.RefDifferenceValue) ? 0 : zeroData.RefDifferenceValue;
                baseDiffEMF = double.IsNaN(zeroData.RefDifferenceValue_EMF) ? 0 : zeroData.RefDifferenceValue_EMF;
            }
            //计算零点修正温度差
            foreach (JJF1184_2024_CalibrationFurnacePositionRoundSetPointData spData in this.RadialSetPointDatas)
            {
                //06页面计算----实际温度值
                double spRealTemperatureValue = double.NaN;
                // A round trip averages the ascending Ref2 conversion with the descending Ref1
                // conversion. A one-way test uses the ascending Ref2 conversion alone.
                if (spData.IsRoundTrip)
                {
                    spRealTemperatureValue =
                        (refConv2.EtoT(spData.AscSetPointData.Ref2.RefAverage)
                        + refConv.EtoT(spData.DescSetPointData.Ref1.RefAverage)
                        ) / 2;
                }
                else
                {
                    spRealTemperatureValue = refConv2.EtoT(spData.AscSetPointData.Ref2.RefAverage);
                }
                // No rounding is applied here, unlike the axial path. The Center child is also in
                // this loop, so its earlier 0 is overwritten by its own difference minus base,
                // which is 0 unless that difference is NaN. For example, 0.20 - 0.05 gives 0.15,
                // and adding 100.00 gives 100.15.
                spData.ZeroDifferenceValue = spData.RefDifferenceValue - baseDiffValue;
                spData.RealTemperatureValue = spData.ZeroDifferenceValue + spRealTemperatureValue;
                //07页面计算
                spData.DeltaEmfValueRelativeZero = spData.RefDifferenceValue_EMF - baseDiffEMF;
            }
            //计算径向温场偏差
            {
                //01页面计算----a.径向均匀区重复性的最大偏差 径向温度偏差(零点偏差后的平均温差的最大值与最小值之差)
                double radialMax = this.RadialSetPointDatas.Max(t => t.ZeroDifferenceValue);
                double radialMin = this.RadialSetPointDatas.Min(t => t.ZeroDifferenceValue);
                this.MaxRadialZeroDeviation = Util.DecimalDigitsRound.RoundDouble(radialMax, DecimalDigits_T) - Util.DecimalDigitsRound.RoundDouble(radialMin, DecimalDigits_T);
            }
            return result;
        }
        #endregion
    }
}
