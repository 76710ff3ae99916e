/*
 * Extends thermometer round-trip set-point data with teletransmission signal results for
 * transformer winding thermometers. The constructor works out from the test data whether the
 * signal test is on. If the UUT info enables multichannel, it also builds one
 * TeletransmissionSignalRoundTripSetPointData per multiplexed signal. Calculate_OneWay copies a
 * single direction's signal error, tolerances and pass flag. Calculate_RoundTrip merges ascending
 * and descending TransformerWindingThermometer2016SetPointData into the largest reading error, the
 * error between two results and the hysteresis, with their tolerances and pass flags; in
 * multichannel mode it first works channel by channel. Numeric setters write text copies rounded
 * to the test data's UUTDecimalDigits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using TestData = Cal2.DomainModel.Calibration.TestData;
using UUTInfo = Cal2.DomainModel.Calibration.UUTInfo;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 变压器绕组温度计2016型标准的滚动检查数据对象
    /// </summary>
    [Serializable]
    public class TransformerWindingThermometer2016RoundTripSetPointData :ThermometerRoundTripSetPointDataBase
    {
        #region 读取线数据结构
        /// <summary>
        /// 是否启动通讯测试
        /// </summary>
        private bool _IsTeletransmissionSignalEnable = false;
        /// <summary>
        ///  是否启用一路多巡检
        /// </summary>
        private bool _IsMultiChannelTeletransmissionSignal;

		#region 远传信号测试项
		/// <summary>
		/// ① 读数基本误差：远传信号整定值允许误差是否合格
		/// 假：不合格；真：合格；不填表示 N.A，没进行读数相关的检定项目或检定结果无效
		/// </summary>
		private bool? _IsReadingErrorPassed_TeletransmissionSignal ;
		/// <summary>
		/// ① 整定允许误差（最大值）
		/// </summary>
		private double _MaxReadingError_TeletransmissionSignal = double.NaN;
        /// <summary>
        /// Text copy of the maximum reading error, rounded by the numeric setter.
        /// </summary>
        private string _MaxReadingErrorStr_TeletransmissionSignal;
        /// <summary>
        /// The property getter creates this object when the field is null, so reads never return
        /// null.
        /// </summary>
        private ToleranceValue _ToleranceOfMaxReadingError_TeletransmissionSignal;

        /// <summary>
        /// ④ 两种方式重复性误差
        /// </summary>
        private double _MaxReadingErrorBetweenTwoResult = double.NaN;
        /// <summary>
        /// Text copy of the error between two results.
        /// </summary>
        private string _MaxReadingErrorBetweenTwoResultString;
        /// <summary>
        /// Copied from direction data one way; on a round trip it is recomputed as half the reading
        /// tolerance.
        /// </summary>
        private ToleranceValue _ToleranceOfMaxReadingErrorBetweenTwoResult;

        /// <summary>
        /// ② 回程误差：远传信号整定值允许误差是否合格
        /// 假：不合格；真：合格；不填表示 N.A，没进行读数相关的检定项目或检定结果无效
        /// </summary>
        private bool?_IsHysteresisErrorPassed_TeletransmissionSignal ;
		/// <summary>
		/// ② 整定允许误差（最大值）
		/// </summary>
		private double _HysteresisError_TeletransmissionSignal = double.NaN;
        /// <summary>
        /// Text copy of the hysteresis error.
        /// </summary>
        private string _HysteresisErrorStr_TeletransmissionSignal;
        /// <summary>
        /// Created lazily by its getter. Calculate_RoundTrip sets it to half the reading tolerance
        /// and calls IsPassed on it.
        /// </summary>
        private ToleranceValue _ToleranceOfHysteresisError_TeletransmissionSignal;

        /// <summary>
        /// Per-channel results. This is created only when the UUT info enables multichannel;
        /// otherwise it stays null, and only the multichannel branch of Calculate_RoundTrip reads
        /// it.
        /// </summary>
        private ObservableCollection<TeletransmissionSignalRoundTripSetPointData> _SignalRoundTripSetPointDataList;

		#region 文本结果属性

        //① 读数基本误差：远传信号是否合格
        public bool? IsReadingErrorPassed_TeletransmissionSignal
        {
            // Null means not evaluated. Both calculation paths write true or false, and both clear
            // methods reset it to null.
            get { return _IsReadingErrorPassed_TeletransmissionSignal; }
            set { SetPropertyValue(ref _IsReadingErrorPassed_TeletransmissionSignal, value, () => IsReadingErrorPassed_TeletransmissionSignal); }
        }
        /// <summary>
        /// Set from one direction in Calculate_OneWay, or as the round-trip maximum in
        /// Calculate_RoundTrip. It is NaN after either clear method.
        /// </summary>
        public double MaxReadingError_TeletransmissionSignal
        {
            get { return _MaxReadingError_TeletransmissionSignal; }
            set
            {
                {//小数位数限制
                    // The cast needs TestData to be a TemperatureTestData or it throws. The parent
                    // formats with UUTDecimalDigits, while the per-channel objects use
                    // UUTDecimalDigits_T.
                    MaxReadingErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, ((TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits);
                }

                SetPropertyValue(ref _MaxReadingError_TeletransmissionSignal, value, () => MaxReadingError_TeletransmissionSignal);
            }
        }

        //① 读数基本误差：远传信号字符值
        public string MaxReadingErrorStr_TeletransmissionSignal
        {
            get { return _MaxReadingErrorStr_TeletransmissionSignal; }
            set { SetPropertyValue(ref _MaxReadingErrorStr_TeletransmissionSignal, value, () => MaxReadingErrorStr_TeletransmissionSignal); }
        }
        public ToleranceValue ToleranceOfMaxReadingError_TeletransmissionSignal
        {
            get
            {
                // Lazy creation keeps the getter non-null even after a null was assigned, for
                // example a null tolerance copied from direction data.
                if (_ToleranceOfMaxReadingError_TeletransmissionSignal == null)
                    _ToleranceOfMaxReadingError_TeletransmissionSignal = new ToleranceValue();
                return _ToleranceOfMaxReadingError_TeletransmissionSignal;
            }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingError_TeletransmissionSignal, value, () => ToleranceOfMaxReadingError_TeletransmissionSignal); }
        }

        //④ 两种方式重复性误差：远传信号
        public double MaxReadingErrorBetweenTwoResult
        {
            get { return _MaxReadingErrorBetweenTwoResult; }
            set
            {
                {//小数位数限制
                    MaxReadingErrorBetweenTwoResultString = DecimalDigitsRound.Round(value, ((TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits);
                }
                SetPropertyValue(ref _MaxReadingErrorBetweenTwoResult, value, () => MaxReadingErrorBetweenTwoResult);
            }
        }
        public string MaxReadingErrorBetweenTwoResultString
        {
            get { return _MaxReadingErrorBetweenTwoResultString; }
            set { SetPropertyValue(ref _MaxReadingErrorBetweenTwoResultString, value, () => MaxReadingErrorBetweenTwoResultString); }
        }
        public ToleranceValue ToleranceOfMaxReadingErrorBetweenTwoResult
        {
            get
            {
                // Same lazy creation; Calculate_RoundTrip relies on it when it calls
                // SetSingleToleranceValue on this value.
                if (_ToleranceOfMaxReadingErrorBetweenTwoResult == null)
                    _ToleranceOfMaxReadingErrorBetweenTwoResult = new ToleranceValue();
                return _ToleranceOfMaxReadingErrorBetweenTwoResult;
            }
            set { SetPropertyValue(ref _ToleranceOfMaxReadingErrorBetweenTwoResult, value, () => ToleranceOfMaxReadingErrorBetweenTwoResult); }
        }

        //② 回程误差：远传信号
        public bool? IsHysteresisErrorPassed_TeletransmissionSignal
        {
            // Stays null until Calculate_RoundTrip evaluates it, because Calculate_OneWay never
            // sets it.
            get { return _IsHysteresisErrorPassed_TeletransmissionSignal; }
            set { SetPropertyValue(ref _IsHysteresisErrorPassed_TeletransmissionSignal, value, () => IsHysteresisErrorPassed_TeletransmissionSignal); }
        }
        /// <summary>
        /// Written only by Calculate_RoundTrip and the clear methods; Calculate_OneWay leaves it
        /// alone.
        /// </summary>
        public double HysteresisError_TeletransmissionSignal
        {
            get { return _HysteresisError_TeletransmissionSignal; }
            set
            {
                {//小数位数限制
                    HysteresisErrorStr_TeletransmissionSignal = DecimalDigitsRound.Round(value, ((TestData.Temperatures.TemperatureTestData)TestData).UUTDecimalDigits);
                }
                SetPropertyValue(ref _HysteresisError_TeletransmissionSignal, value, () => HysteresisError_TeletransmissionSignal);
            }
        }
        public string HysteresisErrorStr_TeletransmissionSignal
        {
            get { return _HysteresisErrorStr_TeletransmissionSignal; }
            set { SetPropertyValue(ref _HysteresisErrorStr_TeletransmissionSignal, value, () => HysteresisErrorStr_TeletransmissionSignal); }
        }
        public ToleranceValue ToleranceOfHysteresisError_TeletransmissionSignal
        {
            get
            {
                // Same lazy creation, so SetSingleToleranceValue and IsPassed can be called
                // without a null check.
                if (_ToleranceOfHysteresisError_TeletransmissionSignal == null)
                    _ToleranceOfHysteresisError_TeletransmissionSignal = new ToleranceValue();
                return _ToleranceOfHysteresisError_TeletransmissionSignal;
            }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError_TeletransmissionSignal, value, () => ToleranceOfHysteresisError_TeletransmissionSignal); }
        }

		#endregion

		public ObservableCollection<TeletransmissionSignalRoundTripSetPointData> SignalRoundTripSetPointDataList
        {
            get { return _SignalRoundTripSetPointDataList; }
            set { SetPropertyValue(ref _SignalRoundTripSetPointDataList, value, () => SignalRoundTripSetPointDataList); }
        }

		#endregion

		/// <summary>
		/// Names TransformerWindingThermometer2016SetPointData as the per-direction type, matching
		/// the casts in both calculation methods.
		/// </summary>
		public override Type SetPointDataReflectionType
        {
            get { return typeof(TransformerWindingThermometer2016SetPointData); }
        }

        #region//通讯测试参数

        /// <summary>
        /// 是否启动通讯测试
        /// </summary>
        public bool IsTeletransmissionSignalEnable
        {
            get { return _IsTeletransmissionSignalEnable; }
            // The property name is passed as a literal string here, so renaming the property means
            // updating this text as well.
            set { SetPropertyValue(ref _IsTeletransmissionSignalEnable, value, "IsTeletransmissionSignalEnable"); }
        }
        public bool IsMultiChannelTeletransmissionSignal
        {
            get { return _IsMultiChannelTeletransmissionSignal; }
            set { SetPropertyValue(ref _IsMultiChannelTeletransmissionSignal, value, () => IsMultiChannelTeletransmissionSignal); }
        }
        #endregion
        #endregion

        /// <summary>
        /// The base constructor runs first with the point, test data and trip list. The signal and
        /// multichannel flags are then derived from testData.
        /// </summary>
        public TransformerWindingThermometer2016RoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
            TestData.TestDataBase testData, System.Collections.Generic.List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
            //是否启动通讯测试
            if (testData is TestData.Temperatures.JBT8450_2016_TestData && (testData as TestData.Temperatures.JBT8450_2016_TestData).TestItemOfTeletransmissionSignal != null)
            {
                // Reached only for JBT8450_2016_TestData with a non-null
                // TestItemOfTeletransmissionSignal. The test item's IsCheck decides whether the
                // signal results are calculated at all.
                IsTeletransmissionSignalEnable = (testData as TestData.Temperatures.JBT8450_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck;
            }
            
            else if (testData is TestData.Temperatures.JBT6302_2016_TestData && (testData as TestData.Temperatures.JBT6302_2016_TestData).TestItemOfTeletransmissionSignal != null)
            {
                // Same rule for JBT6302_2016_TestData. Any other test data type leaves the flag at
                // its false default.
                IsTeletransmissionSignalEnable = (testData as TestData.Temperatures.JBT6302_2016_TestData).TestItemOfTeletransmissionSignal.IsCheck;
            }
            // Stays false unless the multichannel check below succeeds.
            IsMultiChannelTeletransmissionSignal = false;

            //多路
            UUTInfo.TransformerWindingThermometerInfo UUTInfo = testData.UUTInfo as UUTInfo.TransformerWindingThermometerInfo;
            // The as-cast gives null for any other UUT info type, which keeps this object
            // single-channel with no channel list.
            if (UUTInfo != null && UUTInfo.GetEnableMultichannel() == true)
            {
                IsMultiChannelTeletransmissionSignal = true;
                // A new collection gets one entry per multiplexed signal, so an empty
                // MultiplexedSignalInfoList gives an empty list rather than null.
                SignalRoundTripSetPointDataList = new ObservableCollection<TeletransmissionSignalRoundTripSetPointData>();
                TeletransmissionSignalRoundTripSetPointData TempSP;
                foreach (TeletransmissionSignalInfo ResultInfo in UUTInfo.SignalInfo.MultiplexedSignalInfoList)
                {
                        // Each child gets the signal ID, which Calculate_RoundTrip later uses to
                        // match it, and UUTDecimalDigits_T for its text copies.
                        TempSP = new TeletransmissionSignalRoundTripSetPointData(ResultInfo.ID,
                            ((TestData.Temperatures.TemperatureTestData) TestData).UUTDecimalDigits_T);
                        SignalRoundTripSetPointDataList.Add(TempSP);
                    }
                }
        }

		/// <summary>
		/// Clears base results first. It then resets the signal maxima to NaN through their
		/// setters, which refreshes their text copies, and sets both pass flags back to null,
		/// meaning not evaluated.
		/// </summary>
		public override void ClearResultData()
		{
			base.ClearResultData();

			// Chained assignment: HysteresisError is set to NaN first, then the same value flows
			// into MaxReadingError, and both setters run.
			MaxReadingError_TeletransmissionSignal = HysteresisError_TeletransmissionSignal = Double.NaN;
			bool? nullBool = null;
			IsHysteresisErrorPassed_TeletransmissionSignal = nullBool;
			IsReadingErrorPassed_TeletransmissionSignal = nullBool;
		}

		/// <summary>
		/// Resets the same signal fields as ClearResultData, after the base clears its test data.
		/// Neither method touches MaxReadingErrorBetweenTwoResult, the tolerance objects or the
		/// channel list.
		/// </summary>
		public override void ClearTestData()
		{
			base.ClearTestData();
			MaxReadingError_TeletransmissionSignal = HysteresisError_TeletransmissionSignal = Double.NaN;

			bool? nullBool = null;
			IsHysteresisErrorPassed_TeletransmissionSignal = nullBool;
			IsReadingErrorPassed_TeletransmissionSignal = nullBool;
		}

		#region 计算
        /// <summary>
        /// Runs the base one-way calculation first and returns false if it fails. With the signal
        /// test off, it returns true and leaves the signal fields unchanged.
        /// </summary>
        protected override bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            if (!base.Calculate_OneWay(spData))
                return false;
            if (IsTeletransmissionSignalEnable)
            {
                // The as-cast gives null for any other set-point type, so spData must be a
                // TransformerWindingThermometer2016SetPointData for the reads below.
                TransformerWindingThermometer2016SetPointData SP = spData as TransformerWindingThermometer2016SetPointData;
                MaxReadingError_TeletransmissionSignal = SP.TeletransmissionSignalError;//整定误差
                ToleranceOfMaxReadingError_TeletransmissionSignal = SP.TeletransmissionSignalToleranceValue;//整定误差允许值
                MaxReadingErrorBetweenTwoResult = SP.BetweenTwoResultsError;
                // Copies the direction's own tolerance for the error between two results; the
                // round trip replaces it with half the reading tolerance.
                ToleranceOfMaxReadingErrorBetweenTwoResult = SP.BetweenTwoResultsToleranceValue;

                // A null pass flag on the direction data counts as failed, so this result is true
                // or false, never null.
                IsReadingErrorPassed_TeletransmissionSignal = SP.IsTeletransmissionSignalPassed.HasValue && SP.IsTeletransmissionSignalPassed.Value;//合格性
            }
            return true;
        }

        /// <summary>
        /// Runs the base round trip first. Signal results are merged only when the UUT info is a
        /// TransformerWindingThermometerInfo. Returns false if the base fails or the UUT info is
        /// another type, and true otherwise, including when the signal test is off.
        /// </summary>
        protected override bool Calculate_RoundTrip()
        {
            if (!base.Calculate_RoundTrip())
                return false;
            {//滚动比较
                UUTInfo.TransformerWindingThermometerInfo UUTInfo = this.TestData.UUTInfo as UUTInfo.TransformerWindingThermometerInfo;
                if (UUTInfo == null)
                {
                    return false;
                }
                if (IsTeletransmissionSignalEnable)
                {
                    // Ascending and descending data must both be
                    // TransformerWindingThermometer2016SetPointData, because their members are
                    // read directly below.
                    TransformerWindingThermometer2016SetPointData AscSP =this.AscSetPointData as TransformerWindingThermometer2016SetPointData;
                    TransformerWindingThermometer2016SetPointData DescSP = this.DescSetPointData as TransformerWindingThermometer2016SetPointData;
                    {//远传信号多路
                        // Both branches fill the reading error, its tolerance, the error between
                        // two results and the hysteresis. Afterwards, the tolerances for the error
                        // between two results and for hysteresis are both set to half of the
                        // reading tolerance's GetABSMaxValue(), keeping its DecimalDigits; for
                        // example, a returned 0.5 gives 0.25. Reading pass needs both direction
                        // flags to be true, with null counting as a failure. Hysteresis pass comes
                        // from IsPassed on its tolerance.
                        if (IsMultiChannelTeletransmissionSignal)
                        {
                            //重新拆分数据到多路数据
                            foreach (TeletransmissionSignalInfo ResultInfo in UUTInfo.SignalInfo.MultiplexedSignalInfoList)
                            {
                                // Channels are matched by ID. A multiplexed signal without a child
                                // is skipped, and with duplicate IDs the first child is updated
                                // once for each duplicate.
                                TeletransmissionSignalRoundTripSetPointData TempSP =
                                    SignalRoundTripSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault();
                                // Each value is looked up again by ID in each direction's
                                // SignalSetPointDataList. Averages, reading errors and
                                // between-two-results errors are copied per direction. Hysteresis
                                // is the absolute value of the ascending average minus the
                                // descending average; for example, 4.02 and 3.98 give about 0.04.
                                if (TempSP != null)
                                {
                                    //读数误差
                                    TempSP.Asc_Average_TeletransmissionSignal =
                                        AscSP.SignalSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault().
                                            TeletransmissionSignalAverage;
                                    TempSP.Desc_Average_TeletransmissionSignal =
                                        DescSP.SignalSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault().
                                            TeletransmissionSignalAverage;
                                    TempSP.AscReadingError_TeletransmissionSignal =
                                        AscSP.SignalSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault().
                                            TeletransmissionSignalError;
                                    TempSP.DescReadingError_TeletransmissionSignal =
                                        DescSP.SignalSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault().
                                            TeletransmissionSignalError;
                                    //读数两种方式误差
                                    TempSP.AscReadingErrorBetweenTwoResult =
                                        AscSP.SignalSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault().
                                            BetweenTwoResultsError;
                                    TempSP.DescReadingErrorBetweenTwoResult =
                                        DescSP.SignalSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault().
                                            BetweenTwoResultsError;

                                    //回差
                                    TempSP.HysteresisError_TeletransmissionSignal = Math.Abs(
                                        AscSP.SignalSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault().
                                            TeletransmissionSignalAverage -
                                        DescSP.SignalSetPointDataList.Where(t => t.ID == ResultInfo.ID).FirstOrDefault().
                                            TeletransmissionSignalAverage);

                                }
                            }
                            //1、读数基本误差
                            MaxReadingError_TeletransmissionSignal = PressureDataCalculator.GetAbsMaxValue(SignalRoundTripSetPointDataList.SelectMany(t => new
                            System.Collections.Generic.List<double>
                            { t.AscReadingError_TeletransmissionSignal, t.DescReadingError_TeletransmissionSignal }).ToList());


                            // The reading-error maximum above is taken over a flat list of every
                            // child's ascending and descending errors; two channels give asc1,
                            // desc1, asc2, desc2. The error between two results below is flattened
                            // the same way, and hysteresis uses one value per child. The tolerance
                            // here is the ascending one unless it is null, in which case the
                            // descending one is used.
                            if (AscSP.TeletransmissionSignalToleranceValue != null)
                                ToleranceOfMaxReadingError_TeletransmissionSignal = AscSP.TeletransmissionSignalToleranceValue;
                            else
                            ToleranceOfMaxReadingError_TeletransmissionSignal = DescSP.TeletransmissionSignalToleranceValue;//读数误差允许值

                            //4、两种方式重复性误差
                            MaxReadingErrorBetweenTwoResult = PressureDataCalculator.GetMaxAbsValue(SignalRoundTripSetPointDataList.SelectMany(t => new
                            System.Collections.Generic.List<double>
                            { t.AscReadingErrorBetweenTwoResult, t.DescReadingErrorBetweenTwoResult }).ToList());
                            //2、回差
                            HysteresisError_TeletransmissionSignal = PressureDataCalculator.GetMaxAbsValue(SignalRoundTripSetPointDataList.Select(t => t.HysteresisError_TeletransmissionSignal).ToList());
                        }
                        else
                        {
                            //读数基本误差
                            if (Math.Abs(AscSP.TeletransmissionSignalError) >
                                Math.Abs(DescSP.TeletransmissionSignalError))
                            {
                                // Single channel: the direction with the strictly larger absolute
                                // error wins and keeps its sign and tolerance. For example, -0.4
                                // against 0.3 gives -0.4.
                                MaxReadingError_TeletransmissionSignal = AscSP.TeletransmissionSignalError;//读数误差
                                ToleranceOfMaxReadingError_TeletransmissionSignal = AscSP.TeletransmissionSignalToleranceValue;
                                //读数误差允许值
                            }
                            else
                            {
                                // Also reached on a tie in absolute size; for example, -0.3
                                // against 0.3 gives 0.3.
                                MaxReadingError_TeletransmissionSignal = DescSP.TeletransmissionSignalError;//读数误差
                                ToleranceOfMaxReadingError_TeletransmissionSignal = DescSP.TeletransmissionSignalToleranceValue;
                                //读数误差允许值
                            }
                            //两种方式重复性误差
                            MaxReadingErrorBetweenTwoResult = Math.Max(AscSP.BetweenTwoResultsError, DescSP.BetweenTwoResultsError);
                            //回差
                            HysteresisError_TeletransmissionSignal =
                        Math.Abs(AscSP.TeletransmissionSignalAverage - DescSP.TeletransmissionSignalAverage);
                        }
                        //两种方式重复性误差允许值默认取读数误差允许值的最大的绝对值的一半
                        ToleranceOfMaxReadingErrorBetweenTwoResult.SetSingleToleranceValue(ToleranceOfMaxReadingError_TeletransmissionSignal.GetABSMaxValue() / 2,
                            ToleranceOfMaxReadingError_TeletransmissionSignal.DecimalDigits);

                        //读数误差合格性
                        IsReadingErrorPassed_TeletransmissionSignal = AscSP.IsTeletransmissionSignalPassed.HasValue && AscSP.IsTeletransmissionSignalPassed.Value  && DescSP.IsTeletransmissionSignalPassed.HasValue && DescSP.IsTeletransmissionSignalPassed.Value;

                        //回差；回差允许误差取读数误差允许值的最大的绝对值的一半
                        ToleranceOfHysteresisError_TeletransmissionSignal.SetSingleToleranceValue(ToleranceOfMaxReadingError_TeletransmissionSignal.GetABSMaxValue() / 2,
                                                                        ToleranceOfMaxReadingError_TeletransmissionSignal.DecimalDigits);
                        //回差合格性
                        IsHysteresisErrorPassed_TeletransmissionSignal =ToleranceOfHysteresisError_TeletransmissionSignal.IsPassed(HysteresisError_TeletransmissionSignal);
                    }
                }
            }
            // Also reached when the signal test is disabled, in which case the signal results keep
            // their previous values.
            return true;
        }
        #endregion
    }
}
