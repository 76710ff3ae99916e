/*
 * Aggregates calibration results for one set point of a transformer winding thermometer across its
 * round trips, and adds an optional teletransmission signal block. The constructor enables the
 * block from the signal test item's IsCheck flag and may switch to multichannel mode, which builds
 * one child result per multiplexed signal ID. Each calculation override calls its base version
 * first and returns early while the block is disabled. Otherwise it copies the worst round-trip
 * value and its tolerance into the single-channel fields, and in multichannel mode it repeats the
 * gathering per signal ID into the matching child.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public  class TransformerWindingThermometer2016SetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {

        /// <summary>
        /// Returns the round-trip set point data type rather than this class's own type, so
        /// reflection through this property gets
        /// TransformerWindingThermometer2016RoundTripSetPointData.
        /// </summary>
        public override Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(TransformerWindingThermometer2016RoundTripSetPointData); }
        }

        #region 隔离模块 相关属性

        /// <summary>
        /// Stays false unless the constructor finds a checked signal test item; ClearResult and
        /// every calculation override skip all signal work while it is false.
        /// </summary>
        bool _IsTeletransmissionSignalEnable = false;
        /// <summary>
        /// UcTransformerWindingThermometer2016BatchFeedbackInput同步过来结果
        /// </summary>
        public bool IsTeletransmissionSignalEnable
        {
            get { return _IsTeletransmissionSignalEnable; }
            set { SetPropertyValue(ref _IsTeletransmissionSignalEnable, value, "IsTeletransmissionSignalEnable"); }
        }


        /// <summary>
        /// Written only in the constructor; when true, SignalSetPointDataFinalResults holds one
        /// child per multiplexed signal and the calculations fill those children as well.
        /// </summary>
        bool _IsMultiChannelTeletransmissionSignal = false;
        /// <summary>
        /// 多通道测试
        /// </summary>
        public bool IsMultiChannelTeletransmissionSignal
        {
            get { return _IsMultiChannelTeletransmissionSignal; }
            set { SetPropertyValue(ref _IsMultiChannelTeletransmissionSignal, value); }
        }



        /// <summary>
        /// 变送信号平均值 二维空间数据
        /// </summary>
        double _Average_TeletransmissionSignal = double.NaN;
        public double Average_TeletransmissionSignal
        {
            get { return _Average_TeletransmissionSignal; }
            set
            {
                // NaN maps to an empty display string instead of going through rounding, so a
                // cleared average shows blank.
                if (double.IsNaN(value))
                    this.AverageString_TeletransmissionSignal = "";
                else
                    this.AverageString_TeletransmissionSignal = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                // A non-NaN value is rounded with UUTDecimalDigits_T read through a cast to
                // TemperatureTestData, so TestData must be that type when real values are set
                // here.
                SetPropertyValue(ref _Average_TeletransmissionSignal, value); 
            }
        }

        string _AverageString_TeletransmissionSignal = "";
        public string AverageString_TeletransmissionSignal
        {
            get { return _AverageString_TeletransmissionSignal; }
            set { SetPropertyValue(ref _AverageString_TeletransmissionSignal, value, "AverageString_TeletransmissionSignal"); }
        }


         /// <summary>
         /// Null means not yet evaluated; it becomes true or false only at the end of
         /// CalculateReadingError.
         /// </summary>
         bool? _IsReadingErrorPassed_TeletransmissionSignal = null;
        public bool? IsReadingErrorPassed_TeletransmissionSignal
        {
            get { return _IsReadingErrorPassed_TeletransmissionSignal; }
            set { SetPropertyValue(ref _IsReadingErrorPassed_TeletransmissionSignal, value); }
        }


        double _MaxReadingError_TeletransmissionSignal = double.NaN;
        public double MaxReadingError_TeletransmissionSignal
        {
            get { return _MaxReadingError_TeletransmissionSignal; }
            set
            {
                // Unlike the average setter, NaN also goes through DecimalDigitsRound.Round, so
                // the display text for a cleared value is whatever that helper produces.
                this.MaxReadingErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _MaxReadingError_TeletransmissionSignal, value);
            }
        }

        string _MaxReadingErrorStr_TeletransmissionSignal = "";
        public string MaxReadingErrorStr_TeletransmissionSignal
        {
            get { return _MaxReadingErrorStr_TeletransmissionSignal; }
            set { SetPropertyValue(ref _MaxReadingErrorStr_TeletransmissionSignal, value, "MaxReadingErrorStr_TeletransmissionSignal"); }
        }



        ToleranceValue _ToleranceOfMaxReadingError_TeletransmissionSignal = new ToleranceValue();
        public ToleranceValue ToleranceOfMaxReadingError_TeletransmissionSignal
        {
            // Recreates an empty tolerance when null was assigned, so ClearResult and the
            // difference calculations can call methods on it without a null check.
            get { if (_ToleranceOfMaxReadingError_TeletransmissionSignal == null) _ToleranceOfMaxReadingError_TeletransmissionSignal = new ToleranceValue(); return _ToleranceOfMaxReadingError_TeletransmissionSignal; }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingError_TeletransmissionSignal, value); }
        }

        /// <summary>
        /// Read live from TestData.UUTInfo cast to TransformerWindingThermometerInfo, so the unit
        /// follows whatever the UUT info currently holds.
        /// </summary>
        public string MaxReadingErrorUnitStr_TeletransmissionSignal
        {
            get { return (TestData.UUTInfo as TransformerWindingThermometerInfo).TeletransmissionSignalUnit; }
        }

        /// <summary>
        /// 两两测试中最差的数值
        /// </summary>
        double _MaxReadingErrorBetweenTwoResult = double.NaN;
        public double MaxReadingErrorBetweenTwoResult
        {
            get { return _MaxReadingErrorBetweenTwoResult; }
            set
            {
                // Rounds with UUTDecimalDigits, not the UUTDecimalDigits_T used by the signal
                // fields, so this value is shown at the main reading precision.
                this.MaxReadingErrorBetweenTwoResultString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits);
                SetPropertyValue(ref _MaxReadingErrorBetweenTwoResult, value); 
            }
        }

        /// <summary>
        /// Starts as DecimalDigitsRound._NULLString rather than an empty string, like
        /// DifferenceString_TeletransmissionSignal below.
        /// </summary>
        string _MaxReadingErrorBetweenTwoResultString = DecimalDigitsRound._NULLString;
        public string MaxReadingErrorBetweenTwoResultString
        {
            get { return _MaxReadingErrorBetweenTwoResultString; }
            set { SetPropertyValue(ref _MaxReadingErrorBetweenTwoResultString, value,"MaxReadingErrorBetweenTwoResultString"); }
        }

        ToleranceValue _ToleranceOfMaxReadingErrorBetweenTwoResult=new ToleranceValue();
        public ToleranceValue ToleranceOfMaxReadingErrorBetweenTwoResult
        {
            get { if (_ToleranceOfMaxReadingErrorBetweenTwoResult == null) _ToleranceOfMaxReadingErrorBetweenTwoResult = new ToleranceValue(); return _ToleranceOfMaxReadingErrorBetweenTwoResult; }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingErrorBetweenTwoResult, value); }
        }


        /// <summary>
        /// Left null when CalculateHysteresisError returns early, e.g. for a test that is not round
        /// trip or a set point that excludes its down-trip point.
        /// </summary>
        bool? _IsHysteresisErrorPassed_TeletransmissionSignal = null;
        public bool? IsHysteresisErrorPassed_TeletransmissionSignal
        {
            get { return _IsHysteresisErrorPassed_TeletransmissionSignal; }
            set { SetPropertyValue(ref _IsHysteresisErrorPassed_TeletransmissionSignal, value, "IsHysteresisErrorPassed_TeletransmissionSignal"); }
        }


        double _HysteresisError_TeletransmissionSignal = double.NaN;
        public double HysteresisError_TeletransmissionSignal
        {
            get { return _HysteresisError_TeletransmissionSignal; }
            set
            {
                this.HysteresisErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _HysteresisError_TeletransmissionSignal, value);
            }
        }

        string _HysteresisErrorStr_TeletransmissionSignal = "";
        public string HysteresisErrorStr_TeletransmissionSignal
        {
            get { return _HysteresisErrorStr_TeletransmissionSignal; }
            set { SetPropertyValue(ref _HysteresisErrorStr_TeletransmissionSignal, value, "HysteresisErrorStr_TeletransmissionSignal"); }
        }

        ToleranceValue _ToleranceOfHysteresisError_TeletransmissionSignal = new ToleranceValue();
        public ToleranceValue ToleranceOfHysteresisError_TeletransmissionSignal
        {
            get { return _ToleranceOfHysteresisError_TeletransmissionSignal; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError_TeletransmissionSignal, value); }
        }


        bool? _IsDifferencePassed_TeletransmissionSignal = null;
        public bool? IsDifferencePassed_TeletransmissionSignal
        {
            get { return _IsDifferencePassed_TeletransmissionSignal; }
            set { SetPropertyValue(ref _IsDifferencePassed_TeletransmissionSignal, value); }
        }

        double _Difference_TeletransmissionSignal = double.NaN;
        public double Difference_TeletransmissionSignal
        {
            get { return _Difference_TeletransmissionSignal; }
            set
            {
                this.DifferenceString_TeletransmissionSignal = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _Difference_TeletransmissionSignal, value, "Difference_TeletransmissionSignal");
            }
        }

        string _DifferenceString_TeletransmissionSignal = DecimalDigitsRound._NULLString;
        public string DifferenceString_TeletransmissionSignal
        {
            get { return _DifferenceString_TeletransmissionSignal; }
            set { SetPropertyValue(ref _DifferenceString_TeletransmissionSignal, value, "DifferenceString_TeletransmissionSignal"); }
        }



        ToleranceValue _ToleranceOfDifference_TeletransmissionSignal = new ToleranceValue();
        public ToleranceValue ToleranceOfDifference_TeletransmissionSignal
        {
            get { return _ToleranceOfDifference_TeletransmissionSignal; }
            set { SetPropertyValue(ref _ToleranceOfDifference_TeletransmissionSignal, value, "ToleranceOfDifference_TeletransmissionSignal"); }
        }


        /// <summary>
        /// Null unless the constructor enters multichannel mode; the calculations touch it only
        /// while IsMultiChannelTeletransmissionSignal is true.
        /// </summary>
        ObservableCollection<TeletransmissionSignalSetPointDataFinalResult> _SignalSetPointDataFinalResults = null;
        public ObservableCollection<TeletransmissionSignalSetPointDataFinalResult> SignalSetPointDataFinalResults
        {
            get { return _SignalSetPointDataFinalResults; }
            set { SetPropertyValue(ref _SignalSetPointDataFinalResults, value, () => SignalSetPointDataFinalResults); }
        }


        #endregion

        /// <summary>
        /// Decides, once, whether the signal block is enabled and whether it runs per channel; the
        /// base constructor runs first, so TestData is already available to the child results built
        /// here.
        /// </summary>
        public TransformerWindingThermometer2016SetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {
            // JBT8450 test data is checked before JBT6302; if neither type matches or its signal
            // test item is null, the block stays disabled.
            if (testData is JBT8450_2016_TestData && (testData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal != null)//归档隔离
                IsTeletransmissionSignalEnable = (testData as JBT8450_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck;
            else if (testData is JBT6302_2016_TestData && (testData as JBT6302_2016_TestData).TestItemOfTeletransmissionSignal != null)//变送隔离
                IsTeletransmissionSignalEnable = (testData as JBT6302_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck;


            //多通道归档隔离结果列表
            IsMultiChannelTeletransmissionSignal = false;
            var uutInfo = testData.UUTInfo as TransformerWindingThermometerInfo;
            // Multichannel mode needs both a TransformerWindingThermometerInfo and
            // GetEnableMultichannel() returning true; otherwise the child list stays null.
            if (uutInfo != null &&  uutInfo.GetEnableMultichannel())//归档隔离（多通道）
            {
                IsMultiChannelTeletransmissionSignal = true;
                this.SignalSetPointDataFinalResults = new ObservableCollection<TeletransmissionSignalSetPointDataFinalResult>();
                TeletransmissionSignalSetPointDataFinalResult temp;
                foreach (var item in uutInfo.SignalInfo.MultiplexedSignalInfoList)
                {
                    // Each child carries its signal's ID, the key later used to find that signal's
                    // data in every round trip, plus the signal decimal digits for its own
                    // rounding.
                    temp = new TeletransmissionSignalSetPointDataFinalResult(item.ID, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                    this.SignalSetPointDataFinalResults.Add(temp);
                }
            }
        }


        /// <summary>
        /// Half of the largest absolute bound of the main reading-error tolerance; e.g. if
        /// GetABSMaxValue() returns 0.8 the difference tolerance is 0.4, and an empty tolerance
        /// yields NaN.
        /// </summary>
        protected override double GetToleranceOfDifference()
        {
            double value = this.ToleranceOfMaxReadingError.IsEmpty() ? double.NaN : this.ToleranceOfMaxReadingError.GetABSMaxValue() * 0.5;
            return value;
        }

        protected override void ClearResult()
        {
            base.ClearResult();
            // Base results are always cleared, but the signal fields are reset only while the
            // block is enabled, so a disabled block keeps whatever it last held.
            if (!IsTeletransmissionSignalEnable)
                return;
            // The chained assignment runs each setter, so every matching display string is
            // refreshed along with its number.
            Average_TeletransmissionSignal = Difference_TeletransmissionSignal =  HysteresisError_TeletransmissionSignal = MaxReadingError_TeletransmissionSignal = double.NaN;

            this.ToleranceOfMaxReadingError_TeletransmissionSignal.ClearValue();

          
            this.ToleranceOfHysteresisError_TeletransmissionSignal.ClearValue();
         
            this.ToleranceOfDifference_TeletransmissionSignal.ClearValue();
        
            // Pass flags return to null, meaning not evaluated, rather than to false.
            this.IsHysteresisErrorPassed_TeletransmissionSignal = IsReadingErrorPassed_TeletransmissionSignal = IsDifferencePassed_TeletransmissionSignal = null;
        }


        protected override void CalculateAverage()
        {
            base.CalculateAverage();     
            if (!IsTeletransmissionSignalEnable)
                return;
            // Without round-trip data there is nothing to average, and the signal averages are
            // left as they were.
            if (this.RoundTripSetPointData == null)
                return;
            if (IsMultiChannelTeletransmissionSignal)//归档隔离（多通道）
            {
                var uutInfo = this.TestData.UUTInfo as TransformerWindingThermometerInfo;
                foreach (var signalInfo in uutInfo.SignalInfo.MultiplexedSignalInfoList)
                {
                    // Children are matched to signals by ID; a signal with no child is skipped.
                    var calResult = SignalSetPointDataFinalResults.Where(t => t.ID == signalInfo.ID).FirstOrDefault();
                    if (calResult == null)
                        continue;
                    // Pools that signal's averages from both the ascending and descending pass of
                    // every round trip; e.g. ascending 4.0 and 4.2 with descending 4.1 and 4.3
                    // average to 4.15.
                    List<double> temp = new List<double>();
                    foreach (TransformerWindingThermometer2016RoundTripSetPointData roundTrip in RoundTripSetPointData)
                    {
                        if (roundTrip.AscSetPointData != null)
                            temp.AddRange((roundTrip.AscSetPointData as TransformerWindingThermometer2016SetPointData).SignalSetPointDataList.Where(t => t.ID == signalInfo.ID).Select(x => x.TeletransmissionSignalAverage).ToList());
                        if (roundTrip.DescSetPointData != null)
                            temp.AddRange((roundTrip.DescSetPointData as TransformerWindingThermometer2016SetPointData).SignalSetPointDataList.Where(t => t.ID == signalInfo.ID).Select(x => x.TeletransmissionSignalAverage).ToList());
                    }
                    // NaN marks a channel for which no round trip supplied a reading.
                    calResult.Average_TeletransmissionSignal = temp.Count > 0 ? temp.Average() : double.NaN;
                }

            }
            else
            {
                // Single channel: the base Select helper maps each set point to its
                // TeletransmissionSignalAverage; when it yields nothing, the previous average is
                // kept instead of becoming NaN.
                List<double> temp2 = this.Select<TransformerWindingThermometer2016SetPointData, double>(spData => spData.TeletransmissionSignalAverage);
                if (temp2.Count > 0)
                    Average_TeletransmissionSignal = temp2.Average();
            }
        }


        protected override void CalculateReadingError()
        {

            base.CalculateReadingError();
            if (!IsTeletransmissionSignalEnable)
                return;
            // Picks the round trip whose signal reading error has the largest magnitude; double
            // ordering puts NaN below every number, so a real value wins over NaN. Errors -0.3,
            // 0.2 and NaN select -0.3, keeping its sign, and the tolerance is copied from that
            // same round trip.
            var roundTrip = RoundTripSetPointData.OrderByDescending(t => Math.Abs((t as TransformerWindingThermometer2016RoundTripSetPointData).MaxReadingError_TeletransmissionSignal)).FirstOrDefault() as TransformerWindingThermometer2016RoundTripSetPointData;
            if (roundTrip != null)
            {
                MaxReadingError_TeletransmissionSignal = roundTrip.MaxReadingError_TeletransmissionSignal;
                ToleranceOfMaxReadingError_TeletransmissionSignal = roundTrip.ToleranceOfMaxReadingError_TeletransmissionSignal;
            }
            // The error between two results is selected on its own, so it can come from a
            // different round trip than the signal reading error.
            var roundTripTwo = RoundTripSetPointData.OrderByDescending(t => Math.Abs((t as TransformerWindingThermometer2016RoundTripSetPointData).MaxReadingErrorBetweenTwoResult)).FirstOrDefault() as TransformerWindingThermometer2016RoundTripSetPointData;
            if (roundTripTwo != null)
            {
                MaxReadingErrorBetweenTwoResult = roundTripTwo.MaxReadingErrorBetweenTwoResult;
                ToleranceOfMaxReadingErrorBetweenTwoResult = roundTripTwo.ToleranceOfMaxReadingErrorBetweenTwoResult;
            }
            if (IsMultiChannelTeletransmissionSignal)
            {
                var uutInfo = this.TestData.UUTInfo as TransformerWindingThermometerInfo;
                foreach (var signalInfo in uutInfo.SignalInfo.MultiplexedSignalInfoList)
                {
                    var calResult = SignalSetPointDataFinalResults.Where(t => t.ID == signalInfo.ID).FirstOrDefault();
                    if (calResult == null)
                        continue;
                    List<TeletransmissionSignalSetPointData> temp = new List<TeletransmissionSignalSetPointData>();
                    foreach (TransformerWindingThermometer2016RoundTripSetPointData rt in RoundTripSetPointData)
                    {
                        if (rt.AscSetPointData != null)
                            temp.AddRange((rt.AscSetPointData as TransformerWindingThermometer2016SetPointData).SignalSetPointDataList.Where(t => t.ID == signalInfo.ID).ToList());
                        if (rt.DescSetPointData != null)
                            temp.AddRange((rt.DescSetPointData as TransformerWindingThermometer2016SetPointData).SignalSetPointDataList.Where(t => t.ID == signalInfo.ID).ToList());
                    }
                    // Children take the largest-magnitude error over all ascending and descending
                    // entries with their ID, via PressureDataCalculator.GetAbsMaxValue; no
                    // tolerance or pass flag is set for them here.
                    calResult.MaxReadingError_TeletransmissionSignal = PressureDataCalculator.GetAbsMaxValue(temp.Select(t => t.TeletransmissionSignalError).ToList());
                    calResult.MaxReadingErrorBetweenTwoResult = PressureDataCalculator.GetAbsMaxValue(temp.Select(t => t.BetweenTwoResultsError).ToList());
                }
            }
            // True only if every round trip has a non-null true flag; a null flag counts as
            // failure, and an empty collection gives true because All holds vacuously.
            IsReadingErrorPassed_TeletransmissionSignal = RoundTripSetPointData.All(t => (t as TransformerWindingThermometer2016RoundTripSetPointData).IsReadingErrorPassed_TeletransmissionSignal.HasValue && (t as TransformerWindingThermometer2016RoundTripSetPointData).IsReadingErrorPassed_TeletransmissionSignal.Value);

            
        }


        protected override void CalculateHysteresisError()
        {
            base.CalculateHysteresisError();
            
            if (!IsTeletransmissionSignalEnable)
                return;
            var temperatureTestData = this.TestData as TemperatureTestData;
            // Hysteresis compares both directions, so it is skipped when TestData is not
            // temperature data or the test is not round trip, leaving the signal fields and pass
            // flag untouched.
            if (temperatureTestData == null || temperatureTestData.IsRoundTrip == false)
                return;
            // A set point that excludes its down-trip point skips the whole signal hysteresis
            // step.
            if (IsExcludeDownTripPoint)
                return;
            // Same largest-magnitude selection as for the reading error, with value and tolerance
            // taken from the same round trip.
            var roundTrip = RoundTripSetPointData.OrderByDescending(t => Math.Abs((t as TransformerWindingThermometer2016RoundTripSetPointData).HysteresisError_TeletransmissionSignal)).FirstOrDefault() as TransformerWindingThermometer2016RoundTripSetPointData;
            if (roundTrip != null)
            {
                HysteresisError_TeletransmissionSignal = roundTrip.HysteresisError_TeletransmissionSignal;
                ToleranceOfHysteresisError_TeletransmissionSignal = roundTrip.ToleranceOfHysteresisError_TeletransmissionSignal;
            }
            if (IsMultiChannelTeletransmissionSignal)
            {
                var uutInfo = this.TestData.UUTInfo as TransformerWindingThermometerInfo;
                foreach (var signalInfo in uutInfo.SignalInfo.MultiplexedSignalInfoList)
                {
                    var calResult = SignalSetPointDataFinalResults.Where(t => t.ID == signalInfo.ID).FirstOrDefault();
                    if (calResult == null)
                        continue;
                    List<double> temp = new List<double>();
                    foreach (TransformerWindingThermometer2016RoundTripSetPointData rt in RoundTripSetPointData)
                    {
                        // Per-channel hysteresis comes from each round trip's
                        // SignalRoundTripSetPointDataList, not from its ascending and descending
                        // set point data.
                        temp.AddRange(rt.SignalRoundTripSetPointDataList.Where(x => x.ID == signalInfo.ID).Select(t => t.HysteresisError_TeletransmissionSignal).ToList());
                    }
                    calResult.HysteresisError_TeletransmissionSignal = PressureDataCalculator.GetAbsMaxValue(temp);
                }
            }
            // Round trips that exclude their down-trip point count as passed; each other one needs
            // a non-null true flag.
            IsHysteresisErrorPassed_TeletransmissionSignal = RoundTripSetPointData.All(t => t.IsExcludeDownTripPoint || ((t as TransformerWindingThermometer2016RoundTripSetPointData).IsHysteresisErrorPassed_TeletransmissionSignal.HasValue && (t as TransformerWindingThermometer2016RoundTripSetPointData).IsHysteresisErrorPassed_TeletransmissionSignal.Value));
        }


        protected override void CalculateDataDifference()
        {
            base.CalculateDataDifference();
            if (!this.IsTeletransmissionSignalEnable)
                return;

            // Fills the single-channel difference, tolerance and pass flag first; the per-channel
            // loop then reuses ToleranceOfMaxReadingError_TeletransmissionSignal, which
            // CalculateReadingError fills.
            CalculateOutputDataDifference<TransformerWindingThermometer2016SetPointData>(spData => spData.TeletransmissionSignalAverage);
            if (IsMultiChannelTeletransmissionSignal)
            {
                var uutInfo = this.TestData.UUTInfo as TransformerWindingThermometerInfo;
                foreach (var signalInfo in uutInfo.SignalInfo.MultiplexedSignalInfoList)
                {
                    var calResult = SignalSetPointDataFinalResults.Where(t => t.ID == signalInfo.ID).FirstOrDefault();
                    if (calResult == null)
                        continue;
                    List<double> tempAsc = new List<double>();
                    List<double> tempDesc = new List<double>();
                    // Starting at zero means a direction with fewer than two readings, or with a
                    // NaN extreme, contributes 0 instead of NaN.
                    double asc = 0, desc = 0;
                    foreach (TransformerWindingThermometer2016RoundTripSetPointData rt in RoundTripSetPointData)
                    {
                        if (rt.AscSetPointData != null)
                            tempAsc.AddRange((rt.AscSetPointData as TransformerWindingThermometer2016SetPointData).SignalSetPointDataList.Where(t => t.ID == signalInfo.ID).Select(x => x.TeletransmissionSignalAverage).ToList());
                        if (rt.DescSetPointData != null)
                            tempDesc.AddRange((rt.DescSetPointData as TransformerWindingThermometer2016SetPointData).SignalSetPointDataList.Where(t => t.ID == signalInfo.ID).Select(x => x.TeletransmissionSignalAverage).ToList());
                    }
                    // Spread within one direction is max minus min; e.g. ascending 4.1, 4.4 and
                    // 4.2 give 0.3.
                    if (tempAsc.Count > 1)
                    {
                        double maxValue = tempAsc.Max();
                        double minValue = tempAsc.Min();
                        if (!double.IsNaN(maxValue) && !double.IsNaN(minValue))
                            asc = Math.Abs(maxValue - minValue);
                    }
                    if (tempDesc.Count > 1)
                    {
                        double maxValue = tempDesc.Max();
                        double minValue = tempDesc.Min();
                        if (!double.IsNaN(maxValue) && !double.IsNaN(minValue))
                            desc = Math.Abs(maxValue - minValue);
                    }
                    // The larger directional spread wins; e.g. ascending 0.3 and descending 0.5
                    // give 0.5. No per-channel pass flag is computed.
                    calResult.Difference_TeletransmissionSignal = Math.Max(asc, desc);
                    // Child tolerance is a third of the parent's signal reading-error bound, the
                    // same rule as the single-channel path, rounded to the signal digits.
                    calResult.ToleranceOfDifference_TeletransmissionSignal.SetSingleToleranceValue(this.ToleranceOfMaxReadingError_TeletransmissionSignal.GetABSMaxValue() / 3, (this.TestData as TemperatureTestData).UUTDecimalDigits_T);
                }
            }

        }

        /// <summary>
        /// Measures repeatability of one output value: the spread of func's values among ascending
        /// points across round trips, and separately among descending points, keeps the larger,
        /// then derives the tolerance and the pass flag for the single-channel signal fields.
        /// </summary>
        protected void CalculateOutputDataDifference<SetPointDataType>(Func<SetPointDataType, double> func) where SetPointDataType : SetPointDataBase
        {
            // Fewer than two round trips gives nothing to compare, so difference, tolerance and
            // pass flag keep their previous values.
            if(RoundTripSetPointData == null || RoundTripSetPointData.Count < 2 )
                return;
            double asc = 0, desc = 0;
            // The base selection helpers apply func to the ascending, then descending, set point
            // data of every round trip.
            var ascDataList = SelectASCData<SetPointDataType, double>(func);
            if (ascDataList.Count > 1)
            {
                double maxValue = ascDataList.Max();
                double minValue = ascDataList.Min();
                if (!double.IsNaN(maxValue) && !double.IsNaN(minValue))
                {
                    asc = Math.Abs(maxValue - minValue);
                }
            }
            var descDataList = SelectDESCData<SetPointDataType, double>(func);
            if (descDataList.Count > 1)
            {
                double maxValue = descDataList.Max();
                double minValue = descDataList.Min();
                if (!double.IsNaN(maxValue) && !double.IsNaN(minValue))
                {
                    desc = Math.Abs(maxValue - minValue);
                }
            }

            // When both directions had fewer than two usable values this is 0, not NaN, and is
            // still judged against the tolerance below.
            this.Difference_TeletransmissionSignal = Math.Max(asc, desc);
            //大概求变差度最大允许变差的1/3
            this.ToleranceOfDifference_TeletransmissionSignal.SetSingleToleranceValue(this.ToleranceOfMaxReadingError_TeletransmissionSignal.GetABSMaxValue() / 3, (this.TestData as TemperatureTestData).UUTDecimalDigits_T);

            // Judged against a third of the signal reading-error bound; e.g. a bound of 0.6 gives
            // 0.2, and a difference of 0.5 is checked against it by IsPassed.
            this.IsDifferencePassed_TeletransmissionSignal = this.ToleranceOfDifference_TeletransmissionSignal.IsPassed(this.Difference_TeletransmissionSignal);
            
        }
    }
}
