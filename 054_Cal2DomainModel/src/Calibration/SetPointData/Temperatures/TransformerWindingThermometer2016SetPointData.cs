/*
 * Holds the readings and results for one set point of a transformer winding thermometer
 * calibration, and adds a teletransmission signal check to the base thermometer set-point data.
 * The constructor sizes every signal list to the profile's cycle count. When the UUT info enables
 * multi-channel mode, it also builds one per-channel entry for each multiplexed signal.
 * AssignmentData parses bound strings into values, and Calculate reads those values. Calculate
 * validates the data, averages the indication, compares it with the reference temperature and,
 * when the signal check is enabled, converts raw signal readings to temperatures and judges them
 * against tolerances. The numeric result setters also refresh a rounded string twin, so TestData
 * must be a TemperatureTestData before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Thermology;
using System.Collections.ObjectModel;
using Cal2.Core.Extensions;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 变压器绕组温度计2016校验点数据类型
    /// </summary>
    [Serializable]
    public class TransformerWindingThermometer2016SetPointData : ThermometerSetPointDataBase
    {

        #region Field

        /// <summary>
        /// Converted signal readings in temperature units, one per cycle. Calculate fills each
        /// Value by index from the raw list, so both lists must keep the same length.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _TeletransmissionSignalData;

        /// <summary>
        /// Raw electrical signal readings, one per cycle, exposed as TeletransmissionSignalRawData.
        /// AssignmentData parses their BindingString into Value.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _TeletransmissionSignalElectricData;

        /// <summary>
        /// Mean of the converted signal readings, rounded to UUTDecimalDigits. The string field
        /// holds the same value formatted for display.
        /// </summary>
        private double _TeletransmissionSignalAverage;
        private string _TeletransmissionSignalAverageString;

        /// <summary>
        /// Signal average minus the reference temperature. In multi-channel mode it is the channel
        /// error with the largest absolute value.
        /// </summary>
        private double _TeletransmissionSignalError;
        private string _TeletransmissionSignalErrorString;

        /// <summary>
        /// Signal tolerance built from the set point's tolerance range. The getter creates it on
        /// first access.
        /// </summary>
        private ToleranceValue _TeletransmissionSignalToleranceValue;

        /// <summary>
        /// Absolute difference between the rounded signal average and the rounded indication
        /// average. In multi-channel mode it is the largest channel value.
        /// </summary>
        private double _BetweenTwoResultsError;
        private string _BetweenTwoResultsErrorString;

        /// <summary>
        /// Tolerance for the difference between the two results, built from half the largest
        /// absolute signal tolerance bound.
        /// </summary>
        private ToleranceValue _BetweenTwoResultsToleranceValue;

        /// <summary>
        /// Null means not yet judged. ClearResultData resets this flag and the two flags below to
        /// null.
        /// </summary>
        private bool? _IsTeletransmissionSignalPassed;

        private bool? _IsTeletransmissionSignalIndicationPassed;

        private bool? _IsBetweenTwoResultsPassed;

        /// <summary>
        /// Copied from the IsCheck of the 2016 test item in the constructor. When false, ValidData,
        /// SetDataDecimalDigits and Calculate skip all signal work.
        /// </summary>
        private bool _IsTeletransmissionSignalEnable = false;

        /// <summary>
        /// When true, each channel's readings live in SignalSetPointDataList and the single-channel
        /// lists are ignored by Calculate.
        /// </summary>
        private bool _IsMultiChannelTeletransmissionSignal;
        private ObservableCollection<TeletransmissionSignalSetPointData> _SignalSetPointDataList;
        #endregion




        #region Property

        /// <summary>
        /// 变送信号值
        /// </summary>
        public ObservableCollection<SetPointDataValue> TeletransmissionSignalData
        {
            get
            {
                return this._TeletransmissionSignalData;
            }
            set
            {
                SetPropertyValue<ObservableCollection<SetPointDataValue>>(ref this._TeletransmissionSignalData, value, "TeletransmissionSignalData");
            }
        }

        /// <summary>
        /// 变送信号-原始值（电信号）
        /// </summary>
        public ObservableCollection<SetPointDataValue> TeletransmissionSignalRawData
        {
            get
            {
                return this._TeletransmissionSignalElectricData;
            }
            set
            {
                SetPropertyValue<ObservableCollection<SetPointDataValue>>(ref this._TeletransmissionSignalElectricData, value, "TeletransmissionSignalRawData");
            }
        }

        /// <summary>
        /// 变送信号测量平均值
        /// </summary>
        public double TeletransmissionSignalAverage
        {
            get
            {
                return _TeletransmissionSignalAverage;
            }
            set
            {
                // The string is refreshed before the backing field, rounded with UUTDecimalDigits.
                // The cast requires TestData to be a TemperatureTestData, because a null cast
                // result makes the member access throw.
                this.TeletransmissionSignalAverageString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits);
                SetPropertyValue<double>(ref this._TeletransmissionSignalAverage, value, "TeletransmissionSignalAverage");
            }
        }

        /// <summary>
        /// 变送信号平均值字符串
        /// </summary>
        public string TeletransmissionSignalAverageString
        {
            get
            {
                return this._TeletransmissionSignalAverageString;
            }
            set
            {
                SetPropertyValue<string>(ref this._TeletransmissionSignalAverageString, value, "TeletransmissionSignalAverageString");
            }
        }

        /// <summary>
        /// 变送信号误差值
        /// </summary>
        public double TeletransmissionSignalError
        {
            get
            {
                return this._TeletransmissionSignalError;
            }
            set
            {
                // The error string uses UUTDecimalDigits_T, unlike the average string, which uses
                // UUTDecimalDigits.
                this.TeletransmissionSignalErrorString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue<double>(ref this._TeletransmissionSignalError, value, "TeletransmissionSignalError");
            }
        }

        /// <summary>
        /// 变送信号误差值字符串
        /// </summary>
        public string TeletransmissionSignalErrorString
        {
            get
            {
                return this._TeletransmissionSignalErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref this._TeletransmissionSignalErrorString, value, "TeletransmissionSignalErrorString");
            }
        }

        /// <summary>
        /// 变送信号误差容差
        /// </summary>
        public ToleranceValue TeletransmissionSignalToleranceValue
        {
            get
            {
                // Lazy creation lets Calculate and ClearResultData call methods on the tolerance
                // without a null check.
                if (_TeletransmissionSignalToleranceValue == null)
                    _TeletransmissionSignalToleranceValue = new ToleranceValue();
                return this._TeletransmissionSignalToleranceValue;
            }
            set
            {
                SetPropertyValue<ToleranceValue>(ref this._TeletransmissionSignalToleranceValue, value, "TeletransmissionSignalToleranceValue");
            }
        }

        /// <summary>
        /// 两次结果差值
        /// </summary>
        public double BetweenTwoResultsError
        {
            get
            {
                return this._BetweenTwoResultsError;
            }
            set
            {
                // Formatted with UUTDecimalDigits_T, the same digits as the signal error string.
                this.BetweenTwoResultsErrorString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue<double>(ref this._BetweenTwoResultsError, value, "BetweenTwoResultsError");
            }
        }

        /// <summary>
        /// 两次结果差值字符串
        /// </summary>
        public string BetweenTwoResultsErrorString
        {
            get
            {
                return this._BetweenTwoResultsErrorString;
            }
            set
            {
                SetPropertyValue<string>(ref this._BetweenTwoResultsErrorString, value, "BetweenTwoResultsErrorString");
            }
        }

        /// <summary>
        /// 两次结果差值容差
        /// </summary>
        public ToleranceValue BetweenTwoResultsToleranceValue
        {
            get
            {
                if (_BetweenTwoResultsToleranceValue == null)
                    _BetweenTwoResultsToleranceValue = new ToleranceValue();
                return this._BetweenTwoResultsToleranceValue;
            }
            set
            {
                SetPropertyValue<ToleranceValue>(ref this._BetweenTwoResultsToleranceValue, value, "BetweenTwoResultsToleranceValue");
            }
        }

        /// <summary>
        /// 变送信号试验是否通过
        /// </summary>
        public bool? IsTeletransmissionSignalPassed
        {
            get
            {
                return _IsTeletransmissionSignalPassed;
            }
            set
            {
                SetPropertyValue<bool?>(ref this._IsTeletransmissionSignalPassed, value, "IsTeletransmissionSignalPassed");
            }
        }

        /// <summary>
        /// 变送信号误差试验是否通过
        /// </summary>
        public bool? IsTeletransmissionSignalIndicationPassed
        {
            get { return _IsTeletransmissionSignalIndicationPassed; }
            set
            {
                SetPropertyValue<bool?>(ref this._IsTeletransmissionSignalIndicationPassed, value, () => this.IsTeletransmissionSignalIndicationPassed);
            }
        }

        /// <summary>
        /// 两次结果差值试验是否通过
        /// </summary>
        public bool? IsBetweenTwoResultsPassed
        {
            get
            {
                return _IsBetweenTwoResultsPassed;
            }
            set
            {
                SetPropertyValue<bool?>(ref this._IsBetweenTwoResultsPassed, value, () => this.IsBetweenTwoResultsPassed);
            }
        }

        /// <summary>
        /// 是否包含 变送信号 
        /// </summary>
        public bool IsTeletransmissionSignalEnable
        {
            get
            {
                return _IsTeletransmissionSignalEnable;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsTeletransmissionSignalEnable, value, "IsTeletransmissionSignalEnable");
            }
        }

        /// <summary>
        /// 是否多通道
        /// </summary>
        public bool IsMultiChannelTeletransmissionSignal
        {
            get
            {
                return _IsMultiChannelTeletransmissionSignal;
            }
            set
            {
                SetPropertyValue<bool>(ref this._IsMultiChannelTeletransmissionSignal, value, () => this.IsMultiChannelTeletransmissionSignal);
            }
        }

        /// <summary>
        /// 信号设置点列表
        /// </summary>
        public ObservableCollection<TeletransmissionSignalSetPointData> SignalSetPointDataList
        {
            get { return _SignalSetPointDataList; }
            set
            {
                SetPropertyValue<ObservableCollection<TeletransmissionSignalSetPointData>>(ref this._SignalSetPointDataList, value, () => this.SignalSetPointDataList);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the per-cycle value lists, reads the signal-check flag from the test data, and
        /// optionally creates one channel entry for each multiplexed signal in the UUT info.
        /// </summary>
        public TransformerWindingThermometer2016SetPointData(Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            this.TeletransmissionSignalData = new ObservableCollection<SetPointDataValue>();

            this.TeletransmissionSignalRawData = new ObservableCollection<SetPointDataValue>();

            // One reading pair for each cycle of the calibration item profile. With zero cycles
            // the lists stay empty.
            for (int i = 0; i < this.CalibrationItemProfile.Cycles; i++)
            {
                // Readings start with UUTDecimalDigits_T. SetDataDecimalDigits later replaces this
                // with UUTDecimalDigits when the signal check is enabled.
                this.TeletransmissionSignalData.Add(new SetPointDataValue() { DecimalDigits = (TestData as TemperatureTestData).UUTDecimalDigits_T });
                this.TeletransmissionSignalRawData.Add(new SetPointDataValue() { DecimalDigits = (TestData as TemperatureTestData).UUTDecimalDigits_T });
            }

            // Only the two 2016 test data types carry a teletransmission test item. For any other
            // type, or a null item, the flag keeps its false default.
            if (testData is JBT8450_2016_TestData && (testData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal != null)
                IsTeletransmissionSignalEnable = (testData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck;
            else if (testData is JBT6302_2016_TestData && (testData as JBT6302_2016_TestData).TestItemOfTeletransmissionSignal != null)
                IsTeletransmissionSignalEnable = (testData as JBT6302_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck;

            // The UUT info is cast rather than required. When it is not a
            // TransformerWindingThermometerInfo, the data stays in single-channel mode.
            var testItem = testData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.TransformerWindingThermometerInfo;
            // SignalSetPointDataList is created only in multi-channel mode and stays null
            // otherwise. ClearTestData skips it when it is null.
            this.IsMultiChannelTeletransmissionSignal = false;
            if (testItem != null)
            {
                if (testItem.GetEnableMultichannel())
                {
                    this.IsMultiChannelTeletransmissionSignal = true;
                    this.SignalSetPointDataList = new ObservableCollection<TeletransmissionSignalSetPointData>();
                    TeletransmissionSignalSetPointData t;

                    foreach (var ts in testItem.SignalInfo.MultiplexedSignalInfoList)
                    {
                        // Each channel entry takes the signal's ID, and Calculate uses that ID to
                        // find the matching signal info again. The two digit counts come from the
                        // test data.
                        t = new TeletransmissionSignalSetPointData(ts.ID, (TestData as TemperatureTestData).UUTDecimalDigits, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                        t.UnitBinding = ts.UnitBinding;
                        // Each channel gets the same number of cycles as the single-channel lists,
                        // so channel averages use the same sample count.
                        for (int i = 0; i < this.CalibrationItemProfile.Cycles; i++)
                        {
                            t.TeletransmissionSignalData.Add(new SetPointDataValue() { DecimalDigits = (TestData as TemperatureTestData).UUTDecimalDigits_T });
                            t.TeletransmissionSignalRawData.Add(new SetPointDataValue() { DecimalDigits = (TestData as TemperatureTestData).UUTDecimalDigits_T });
                        }

                        SignalSetPointDataList.Add(t);
                    }
                }
            }
        }

        #endregion

        #region Business method

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // Base readings are cleared first, then the single-channel signal lists, then each
            // channel's lists. The null-conditional call covers single-channel mode, where the
            // channel list is null.
            base.ClearTestData();
            SetPointDataValue.ClearSetPointDataValue(TeletransmissionSignalData);
            SetPointDataValue.ClearSetPointDataValue(TeletransmissionSignalRawData);
            this.SignalSetPointDataList?.ForEach(
                t =>
                {
                    SetPointDataValue.ClearSetPointDataValue(t.TeletransmissionSignalData);
                    SetPointDataValue.ClearSetPointDataValue(t.TeletransmissionSignalRawData);
                });
        }

        /// <summary>
        /// 清空计算数据
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            // The values are assigned through the properties so the rounded strings refresh too.
            // NaN marks a value as not computed.
            this.TeletransmissionSignalAverage = this.TeletransmissionSignalError = double.NaN;
            // Only the signal tolerance is cleared here. The between-results tolerance is rebuilt
            // by Calculate on each run.
            this.TeletransmissionSignalToleranceValue.ClearValue();            
            // Null is the unjudged state for all three signal flags.
            this.IsTeletransmissionSignalPassed = this.IsTeletransmissionSignalIndicationPassed = this.IsBetweenTwoResultsPassed = null;
        }

        /// <summary>
        /// 数据赋值
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            // double.TryParse follows the current culture's number format, and every loop below
            // reuses this variable.
            double parseResult = double.NaN;

            if (UUTData != null)
            {
                foreach (var subData in UUTData)
                {
                    // Indication readings are snapped to the UUT's resolution as they are parsed.
                    // Empty or unparsable strings become NaN.
                    if (double.TryParse(subData.BindingString, out parseResult))
                        subData.Value = DecimalDigitsRound.RoundDoubleDataByResolution(parseResult, (this.TestData.UUTInfo as UUTInfo.TemperatureUUTInfo).Resolution, 0.1);
                    else
                        subData.Value = double.NaN;
                }
            }

            // Raw signal strings are stored without rounding, because conversion to temperature
            // happens later in Calculate.
            if (this.TeletransmissionSignalRawData != null)
            {
                foreach (var subData in TeletransmissionSignalRawData)
                {
                    if (double.TryParse(subData.BindingString, out parseResult))
                        subData.Value = parseResult;
                    else
                        subData.Value = double.NaN;
                }
            }

            // Per-channel raw lists are parsed only in multi-channel mode. The converted lists are
            // not parsed, because Calculate overwrites them from the raw values.
            if (this.IsMultiChannelTeletransmissionSignal)
            {
                if (this.SignalSetPointDataList != null)
                {
                    foreach (var spd in this.SignalSetPointDataList)
                    {
                        if (spd != null)
                        {
                            foreach (var subData in spd.TeletransmissionSignalRawData)
                            {
                                if (double.TryParse(subData.BindingString, out parseResult))
                                    subData.Value = parseResult;
                                else
                                    subData.Value = double.NaN;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算平均值
        /// </summary>
        public override void CalculateAverage()
        {
            base.CalculateAverage();
            if (UUTData != null && UUTData.Count > 0)
            {
                // Replaces the base average with the mean of the indication values snapped to the
                // UUT resolution. A single NaN reading makes the average NaN.
                this.UUTAverage = DecimalDigitsRound.RoundDoubleDataByResolution(this.UUTData.Average(t => t.Value), (this.TestData.UUTInfo as UUTInfo.TemperatureUUTInfo).Resolution, 0.1);
            }
        }

        /// <summary>
        /// 设置小数位数
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            base.SetDataDecimalDigits();
            if (this.TestData == null)
                return;
            // With the signal check disabled, the signal lists keep the UUTDecimalDigits_T they
            // got in the constructor.
            if (this.IsTeletransmissionSignalEnable == false)
                return;


            // In single-channel mode, both the converted and raw lists get exactly
            // UUTDecimalDigits.
            int decimalDigits = (TestData as TemperatureTestData).UUTDecimalDigits;
            if (TeletransmissionSignalData != null && TeletransmissionSignalData.Count > 0)
            {
                foreach (SetPointDataValue data in TeletransmissionSignalData)
                {
                    data.DecimalDigits = decimalDigits;
                }
            }

            if (TeletransmissionSignalRawData != null && TeletransmissionSignalRawData.Count > 0)
            {
                foreach (SetPointDataValue data in TeletransmissionSignalRawData)
                {
                    data.DecimalDigits = decimalDigits;
                }
            }

            if (this.IsMultiChannelTeletransmissionSignal)
            {
                if (this.SignalSetPointDataList != null)
                {
                    foreach (var spd in this.SignalSetPointDataList)
                    {
                        spd.TeletransmissionSignalData?.ForEach(t => t.DecimalDigits = decimalDigits);
                        // Per-channel raw readings get at least one decimal digit, so a
                        // UUTDecimalDigits of 0 gives 1 and a value of 2 stays 2. Converted
                        // readings take the value unchanged.
                        spd.TeletransmissionSignalRawData?.ForEach(t => t.DecimalDigits = decimalDigits >= 1 ? decimalDigits : 1);
                    }
                }
            }
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // On invalid data, only the reference temperature data are computed and false is
            // returned, so no average, error or pass flag is updated.
            if (!ValidData())
            {
                base.CalculateRefTemperatureData();
                return false;
            }

            // The signal type, measure range, output limits and tolerance all come from this UUT
            // info. Nothing below checks it for null.
            var testItem = this.TestData == null ? null : (this.TestData.UUTInfo) as UUTInfo.TransformerWindingThermometerInfo;

            // The set point is built in the calibration point's unit, so the tolerance range is
            // looked up for that temperature. The base ToleranceValue is set with
            // UUTDecimalDigits.
            Temperature setPointTemperature = new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            TemperatureRange tolerance = testItem.GetTolerance(setPointTemperature);
            ToleranceValue.SetToleranceValue(tolerance, this.TestData.UUTDecimalDigits);

            {
                // The average must be computed before the reference data, because Delta_t below
                // needs both UUTAverage and the RealTemperature produced by CalculateRefData.
                CalculateAverage();

                if (!base.CalculateRefData()) return false;

                // Example: UUTAverage 80.4 and RealTemperature 80.1 give Delta_t of about 0.3 and
                // Corrected_t of about -0.3. Passed depends on whether the tolerance range accepts
                // a span of 0.3 in the point's unit.
                Delta_t = UUTAverage - RealTemperature;
                Corrected_t = -Delta_t;

                Temperature ts = new Temperature(Delta_t, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
                this.Passed = tolerance.Contains_Span(ts);

                //计算变送信号：
                if (IsTeletransmissionSignalEnable)
                {
                    // The signal tolerance equals the indication tolerance. For example, if its
                    // largest absolute bound is 1.0, the between-results tolerance is built from
                    // the single value 0.5.
                    TeletransmissionSignalToleranceValue.SetToleranceValue(tolerance, this.TestData.UUTDecimalDigits);
                    BetweenTwoResultsToleranceValue.SetSingleToleranceValue(TeletransmissionSignalToleranceValue.GetABSMaxValue() / 2, this.TestData.UUTDecimalDigits);

                    //多通道
                    if (IsMultiChannelTeletransmissionSignal)
                    {
                        foreach (var signalSetPointData in this.SignalSetPointDataList)
                        {
                            // Each channel is matched to its signal info by ID. A channel with no
                            // match is skipped, and its previous results and flags stay as they
                            // were.
                            var t = testItem.SignalInfo.MultiplexedSignalInfoList.Where((s) => s.ID == signalSetPointData.ID).FirstOrDefault();
                            if (t != null)
                            {
                                // Thermometer signals already read in temperature, so the raw
                                // values are copied unchanged.
                                if (t.SignalType == TeletransmissionSignalType.Thermometer)
                                {
                                    for (int i = 0; i < signalSetPointData.TeletransmissionSignalRawData.Count; i++)
                                    {
                                        signalSetPointData.TeletransmissionSignalData[i].Value = signalSetPointData.TeletransmissionSignalRawData[i].Value;
                                    }
                                }
                                else if (t.SignalType == TeletransmissionSignalType.RTD)
                                {
                                    // RTD readings are converted with the converter for the
                                    // signal's RTD sensor type, using EtoT on each raw value.
                                    RTDConverterBase rtdConv = TSensorConverterHelper.GetRTDConversion(testItem.SignalInfo.RTDSubUUTTypeID);
                                    for (int i = 0; i < signalSetPointData.TeletransmissionSignalRawData.Count; i++)
                                    {
                                        signalSetPointData.TeletransmissionSignalData[i].Value = rtdConv.EtoT(signalSetPointData.TeletransmissionSignalRawData[i].Value);
                                    }
                                }
                                else if (t.SignalType == TeletransmissionSignalType.Transmitter)
                                {
                                    // Transmitter output is mapped linearly onto the measure
                                    // range. For a range of 0 to 150 and an output of 4 to 20,
                                    // uSpan is 150 and uRange is 16, so a raw 12 gives (12 - 4) *
                                    // 150 / 16 + 0 = 75. Equal output limits make uRange zero.
                                    double uSpan = testItem.MeasureRange.GetSpan();
                                    double uRange = Math.Abs(testItem.SignalInfo.OutputURV - testItem.SignalInfo.OutputLRV);

                                    for (int i = 0; i < signalSetPointData.TeletransmissionSignalRawData.Count; i++)
                                    {
                                        signalSetPointData.TeletransmissionSignalData[i].Value = (signalSetPointData.TeletransmissionSignalRawData[i].Value - testItem.SignalInfo.OutputLRV) * uSpan / uRange + testItem.MeasureRange.Lower.Value;
                                    }
                                }

                                // The channel's between-results error compares the two averages
                                // after each is rounded to UUTDecimalDigits. With one digit, a
                                // signal average of 80.46 and an indication of 80.3 give 80.5 -
                                // 80.3, about 0.2.
                                signalSetPointData.TeletransmissionSignalAverage = DecimalDigitsRound.RoundDouble(signalSetPointData.TeletransmissionSignalData.Average(td => td.Value), (TestData as TemperatureTestData).UUTDecimalDigits);
                                signalSetPointData.BetweenTwoResultsError = Math.Abs(DecimalDigitsRound.RoundDouble(signalSetPointData.TeletransmissionSignalAverage, (TestData as TemperatureTestData).UUTDecimalDigits) - DecimalDigitsRound.RoundDouble(this.UUTAverage, (TestData as TemperatureTestData).UUTDecimalDigits));
                                // The signal error is measured against the reference temperature,
                                // not against the indication. The channel passes only when both
                                // its error check and its between-results check pass.
                                signalSetPointData.TeletransmissionSignalError = signalSetPointData.TeletransmissionSignalAverage - this.RealTemperature;
                                signalSetPointData.IsTeletransmissionSignalIndicationPassed = TeletransmissionSignalToleranceValue.IsPassed(signalSetPointData.TeletransmissionSignalError);
                                signalSetPointData.IsBetweenTwoResultsPassed = BetweenTwoResultsToleranceValue.IsPassed(signalSetPointData.BetweenTwoResultsError);
                                signalSetPointData.IsTeletransmissionSignalPassed = signalSetPointData.IsTeletransmissionSignalIndicationPassed.Value && signalSetPointData.IsBetweenTwoResultsPassed.Value;

                            }
                        }

                        // The overall error values are the channel values with the largest
                        // magnitude. Each pass flag requires every channel to hold true, so a null
                        // flag on a skipped, never-judged channel counts as a failure.
                        TeletransmissionSignalError = PressureDataCalculator.GetAbsMaxValue(SignalSetPointDataList.Select(t => t.TeletransmissionSignalError).ToList());
                        BetweenTwoResultsError = PressureDataCalculator.GetAbsMaxValue(SignalSetPointDataList.Select(t => t.BetweenTwoResultsError).ToList());
                        // All returns true on an empty channel list, so a multi-channel set with
                        // no signals reports both flags as passed.
                        IsBetweenTwoResultsPassed = SignalSetPointDataList.All(t => t.IsBetweenTwoResultsPassed.HasValue && t.IsBetweenTwoResultsPassed.Value);
                        IsTeletransmissionSignalPassed = SignalSetPointDataList.All(t => t.IsTeletransmissionSignalPassed.HasValue && t.IsTeletransmissionSignalPassed.Value);
                    }
                    else
                    {
                        // Single-channel conversion follows the same three rules as the channels,
                        // chosen by SignalInfo.SignalType. Any other type leaves the converted
                        // values as they were.
                        if (testItem.SignalInfo.SignalType == TeletransmissionSignalType.Thermometer)
                        {
                            for (int i = 0; i < this.TeletransmissionSignalRawData.Count; i++)
                            {
                                this.TeletransmissionSignalData[i].Value = this.TeletransmissionSignalRawData[i].Value;
                            }
                        }
                        else if (testItem.SignalInfo.SignalType == TeletransmissionSignalType.RTD)
                        {
                            RTDConverterBase rtdConv = TSensorConverterHelper.GetRTDConversion(testItem.SignalInfo.RTDSubUUTTypeID);
                            for (int i = 0; i < this.TeletransmissionSignalRawData.Count; i++)
                            {
                                this.TeletransmissionSignalData[i].Value = rtdConv.EtoT(this.TeletransmissionSignalRawData[i].Value);
                            }
                        }
                        else if (testItem.SignalInfo.SignalType == TeletransmissionSignalType.Transmitter)
                        {
                            double uSpan = testItem.MeasureRange.GetSpan();
                            double uRange = Math.Abs(testItem.SignalInfo.OutputURV - testItem.SignalInfo.OutputLRV);

                            for (int i = 0; i < this.TeletransmissionSignalRawData.Count; i++)
                            {
                                this.TeletransmissionSignalData[i].Value = (this.TeletransmissionSignalRawData[i].Value - testItem.SignalInfo.OutputLRV) * uSpan / uRange + testItem.MeasureRange.Lower.Value;
                            }
                        }

                        // Same order as a channel: the average is rounded first, then the two
                        // errors are taken from it, and the overall flag is the AND of the two
                        // checks.
                        this.TeletransmissionSignalAverage = DecimalDigitsRound.RoundDouble(this.TeletransmissionSignalData.Average(t => t.Value), (TestData as TemperatureTestData).UUTDecimalDigits);
                        this.BetweenTwoResultsError = Math.Abs(DecimalDigitsRound.RoundDouble(this.TeletransmissionSignalAverage, (TestData as TemperatureTestData).UUTDecimalDigits) - DecimalDigitsRound.RoundDouble(this.UUTAverage, (TestData as TemperatureTestData).UUTDecimalDigits));
                        this.TeletransmissionSignalError = this.TeletransmissionSignalAverage - this.RealTemperature;
                        this.IsTeletransmissionSignalIndicationPassed = TeletransmissionSignalToleranceValue.IsPassed(this.TeletransmissionSignalError);
                        this.IsBetweenTwoResultsPassed = BetweenTwoResultsToleranceValue.IsPassed(this.BetweenTwoResultsError);
                        this.IsTeletransmissionSignalPassed = IsTeletransmissionSignalIndicationPassed.Value && IsBetweenTwoResultsPassed.Value;
                    }
                }


                // Returns true once the calculation has run, whether or not the point passed.
                // Passed and the signal flags carry the verdict.
                return true;
            }
        }

        /// <summary>
        /// Adds a signal check to the base validation. With the signal check disabled, only the
        /// base result counts.
        /// </summary>
        public override bool ValidData()
        {
            if (!base.ValidData())
                return false;
            if (!IsTeletransmissionSignalEnable)
                return true;

            //检查数据是否有效

            List<double> validList = new List<double>();
            // Only raw readings are checked, because the converted readings are derived from them
            // in Calculate. In multi-channel mode, the raw values of every channel are pooled.
            if (IsMultiChannelTeletransmissionSignal)
            {
                SignalSetPointDataList.ForEach(t =>
                    {
                        foreach (var subData in t.TeletransmissionSignalRawData)
                        {
                            validList.Add(subData.Value);
                        }
                    });
            }
            else
            {
                foreach (var subData in this.TeletransmissionSignalRawData)
                {
                    validList.Add(subData.Value);
                }
            }
            // A single NaN, such as a reading whose string failed to parse in AssignmentData,
            // makes the whole set point invalid.
            return !PressureDataCalculator.ContainNaN(validList);

        }

        #endregion
    }
}
