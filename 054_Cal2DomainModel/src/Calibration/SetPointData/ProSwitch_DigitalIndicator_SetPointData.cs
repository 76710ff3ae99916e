/*
 * Evaluates one set point of a digital temperature indicator's switch test. It first runs each
 * cycle's own calculation, then averages the rising (Ⅰ) and falling (Ⅱ) readings and takes their
 * mean as the set value C. From these it derives the set-point error and the switching difference,
 * either directly in temperature or, for other switch calibration types, as an EMF difference
 * divided by the slope DC. Both errors are rounded and then checked against the tolerances in
 * Pro_DigitalIndicator_TestData. Each double property also refreshes a matching string, rounded to
 * ReferenceDecimalDigits, so TestData must be set before any of them is assigned.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 数字温度指示器检定		
    /// 上行、下行过程 C*
    /// </summary>
    [Serializable]
    public class ProSwitch_DigitalIndicator_SetPointData : ProSwitch_SetPointData_Base
    {
        #region construct

        public ProSwitch_DigitalIndicator_SetPointData() { }
        public ProSwitch_DigitalIndicator_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint) :
            base(testData, calPoint)
        {
            // Starts with no cycles, so cycles must be added before Calculate runs. Average throws
            // on an empty sequence.
            this.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
        }

        #endregion

        #region Property
        private double _AscUUTAverageValue;
        private string _AscUUTAverageValueStr;
        //上升过程的设定的被检值平均值(Ⅰ) C*
        public double AscUUTAverageValue
        {
            get { return _AscUUTAverageValue; }
            set
            {
                // Raises the change first, then refreshes the display string: NaN gives an empty
                // string, and any other value is rounded to ReferenceDecimalDigits.
                SetPropertyValue<double>(ref _AscUUTAverageValue, value, () => AscUUTAverageValue);
                if (double.IsNaN(value))
                    AscUUTAverageValueStr = "";
                else
                    AscUUTAverageValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }
        public string AscUUTAverageValueStr
        {
            get { return _AscUUTAverageValueStr; }
            set { SetPropertyValue<string>(ref _AscUUTAverageValueStr, value, () => AscUUTAverageValueStr); }
        }
        private double _DescUUTAverageValue;
        private string _DescUUTAverageValueStr;
        //下降过程的设定的被检值平均值(Ⅱ) C*
        public double DescUUTAverageValue
        {
            get { return _DescUUTAverageValue; }
            set
            {
                SetPropertyValue<double>(ref _DescUUTAverageValue, value, () => DescUUTAverageValue);
                if (double.IsNaN(value))
                    DescUUTAverageValueStr = "";
                else
                    DescUUTAverageValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }
        public string DescUUTAverageValueStr
        {
            get { return _DescUUTAverageValueStr; }
            set { SetPropertyValue<string>(ref _DescUUTAverageValueStr, value, () => DescUUTAverageValueStr); }
        }
        private double _UUTAverageValue;
        private string _UUTAverageValueStr;
        //设定的被检值平均值(C)
        public double UUTAverageValue
        {
            get { return _UUTAverageValue; }
            set
            {
                SetPropertyValue<double>(ref _UUTAverageValue, value, () => UUTAverageValue);
                if (double.IsNaN(value))
                    UUTAverageValueStr = "";
                else
                    UUTAverageValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }
        public string UUTAverageValueStr
        {
            get { return _UUTAverageValueStr; }
            set { SetPropertyValue<string>(ref _UUTAverageValueStr, value, () => UUTAverageValueStr); }
        }
        #endregion

        #region Method
        /// <summary>
        /// Returns true on every path that completes; the pass or fail result is held in
        /// IsSetPointErrorPassed, IsSwitchErrorPassed and Passed.
        /// </summary>
        public override bool Calculate()
        {
            bool isFlag = true;
            //获取触点偏差算法
            double cw = 0;
            // The cast's result is used with no null check, so UUTInfo must be a
            // Pro_TemperatureIndicatorGaugeInfo.
            Pro_TemperatureIndicatorGaugeInfo uutInfo = this.TestData.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            
            // The compensation-wire offset is added only for thermocouple inputs under a
            // ProcessCalibrationProfile; in every other case cw stays 0.
            if(uutInfo.IsTCType && this.TestData.Profile != null && this.TestData.Profile is ProcessCalibrationProfile)
            {
                cw = ((this.TestData.Profile as ProcessCalibrationProfile).CompenstationWire);
            }

            // DC is the slope at the set point, expressed in the input signal unit, and is used to
            // turn EMF differences back into temperature.
            double DC = uutInfo.GetDC(new Temperature(this.SetPoint, uutInfo.InputSignalUnit));

            foreach (ProSwitch_SingleCyclePointData_Base singleData in this.SetPointDataList)
            {
                singleData.Calculate();
            }
            // Each cycle's Calculate must run first, because these averages read the values it
            // produces.
            this.AscUUTAverageValue = this.SetPointDataList.Average(t => t.AscUUTValue);
            this.DescUUTAverageValue = this.SetPointDataList.Average(t => t.DescUUTValue);

            // 设定的被检值平均值 = （Ⅰ值 + Ⅱ值）÷ 2
            this.UUTAverageValue = DecimalDigitsRound.RoundDouble((this.AscUUTAverageValue + this.DescUUTAverageValue) / 2, TestData.ReferenceDecimalDigits);

            //最大设定温度误差
            if (this.TestData.Profile != null && this.TestData.Profile is Pro_Digital_IndicatorCalibrationProfile)
            {
                // For type T, readings are already temperatures. Example: Ⅰ=100.4 and Ⅱ=99.6 give
                // C=100.0; with SetPoint 100 the error is 0 and the switching difference is 0.8.
                if ((this.TestData.Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchCalType == Pro_SwitchCalType.T)
                {
                    this.MaxSetPointError = this.UUTAverageValue - this.SetPoint;

                    //回差（Ⅰ值 ― Ⅱ值）
                    this.MaxSwitchError = Math.Abs(this.AscUUTAverageValue - this.DescUUTAverageValue);
                }
                else
                {
                    // Example: C=4.100, EMF(SetPoint)+cw rounded to 4.096, DC=0.041. The result is
                    // (4.100−4.096)/0.041 ≈ 0.098 in temperature.
                    this.MaxSetPointError = (this.UUTAverageValue - Math.Round(uutInfo.TemperatureToEMF(this.SetPoint) + cw, this.TestData.ReferenceDecimalDigits)) / DC;//换算成DC
                    this.MaxSwitchError = Math.Abs(this.AscUUTAverageValue - this.DescUUTAverageValue) / DC;
                }
            }

            // If the profile is not a Pro_Digital_IndicatorCalibrationProfile, the earlier error
            // values are left in place and only rounded here.
            MaxSetPointError = Math.Round(MaxSetPointError, TestData.UUTDecimalDigits);
            MaxSwitchError = Math.Round(MaxSwitchError, TestData.UUTDecimalDigits);
            //最大设定温度误差合格否
            this.IsSetPointErrorPassed = (Math.Abs(this.MaxSetPointError) <= (this.TestData as Pro_DigitalIndicator_TestData).ToleranceOfSetPoint);

            //回差合格否
            this.IsSwitchErrorPassed = (Math.Abs(this.MaxSwitchError) <= (this.TestData as Pro_DigitalIndicator_TestData).ToleranceOfSwitch);
            //合格否
            this.Passed = this.IsSetPointErrorPassed && this.IsSwitchErrorPassed;
            
            // isFlag is never changed, so the method returns true whenever it completes.
            return isFlag;
        }
        #endregion
    }
}
