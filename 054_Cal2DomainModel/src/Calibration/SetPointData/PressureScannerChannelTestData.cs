/*
 * Holds one pressure channel's calibration data. It builds round-trip set-point records from the
 * test profile and groups them into one final result per set point. It then computes the channel's
 * largest reading and hysteresis errors and its pass/fail state. The constructor runs Initialize,
 * which clears the values and rebuilds both collections from TestData.Profile, so TestData must be
 * usable at that point. Calculate runs CalculateAllSetpoints, which validates the records,
 * calculates each final result, takes the channel-wide maxima, compares them with the tolerances
 * and adds a text line for each failed item; IsPass then combines the enabled items' flags.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Utils.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Util;
using System.Windows;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    #region PressureScannerChannelTestData

    /// <summary>
    /// 压力控制器测量通道测试数据
    /// </summary>
    [Serializable]
    public class PressureScannerChannelTestData : SimpleViewModel
    {
        /// <summary> 
        /// 初始化一个新的实例
        /// </summary> 
        public PressureScannerChannelTestData(int channelNumber, TestDataBase testData)
        {
            // TestData is assigned before Initialize because InitilizeProfile reads
            // TestData.Profile and hands TestData to every record it creates.
            ChannelNumber = channelNumber;
            TestData = testData;
            Initialize();
        }

        #region property
        /// <summary>
        /// The test data reference is left out of binary serialization, so after deserialization it
        /// is null until reassigned; DataMapping then copies this object's TestData down to the
        /// final results and their records.
        /// </summary>
        [NonSerialized]
        private TestDataBase _TestData;
        public TestDataBase TestData
        {
            get { return _TestData; }
            set { SetPropertyValue(ref _TestData, value, () => TestData); }
        }
        /// <summary>
        /// 测量通道
        /// </summary>
        private int _ChannelNumber;
        public int ChannelNumber
        {
            get { return _ChannelNumber; }
            set { SetPropertyValue(ref _ChannelNumber, value, () => ChannelNumber); }
        }
        /// <summary>
        /// 压力通道
        /// </summary>
        public string ChannelName
        {
            // Fills the localized channel-name template with ChannelNumber; the result prefixes
            // every failure line written by CalculateAllSetpoints.
            get { return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STRCHANNELNAME"), this.ChannelNumber); }
        }
        /// <summary>
        /// 压力数据
        /// </summary>
        private ObservableCollection<RoundTripPressureScannerChannelSetPointData> _PressureData;
        /// <summary>
        /// Flat list of records ordered by point and then by cycle: with 3 profile points and 2
        /// cycles it holds 6 records whose SequenceNumber runs 1,1,2,2,3,3 and whose CycleIndex
        /// runs 0,1,0,1,0,1.
        /// </summary>
        public ObservableCollection<RoundTripPressureScannerChannelSetPointData> PressureData
        {
            get { return _PressureData; }
            set { SetPropertyValue(ref _PressureData, value, () => PressureData); }
        }
        /// <summary>
        /// 所有设定点的统一性结果
        /// </summary>
        private ObservableCollection<PressureScannerChannelSetPointFinalResult> _PressureDataFinalResult;
        /// <summary>
        /// One entry per profile point; its SetPointDataList holds the same record objects that
        /// PressureData holds for that point.
        /// </summary>
        public ObservableCollection<PressureScannerChannelSetPointFinalResult> PressureDataFinalResult
        {
            get { return _PressureDataFinalResult; }
            set { SetPropertyValue(ref _PressureDataFinalResult, value, () => PressureDataFinalResult); }
        }
        /// <summary>
        /// 设定-UUT最大差,原始值，不做任何处理
        /// </summary>
        private double _MaxReadingError = double.NaN;
        /// <summary>
        /// Starts as NaN, meaning not calculated. The setter first resets the symbol handler, then
        /// builds the display strings: NaN gives "/" for both, and any other value gives a signed
        /// value with unit plus a percentage of the input span.
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                //确保设置了值之后，才能确定该属性有值
                MaxReadingErrorSymbolHandler.IsAvailable = false;

                if (double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    // The non-NaN branch relies on TestData being a JJF329_2022_Inner_TestData,
                    // because it reads ChannelGroupInfo from it.
                    var testData = TestData as JJF329_2022_Inner_TestData;
                    MaxReadingErrorStr = TestDataBase.GetBindingValueWithPlusSign(value, TestData.UUTDecimalDigits, testData.ChannelGroupInfo.InputSignalUnitObject.ToString());
                    // Percentage of span, worked example: error 0.05 with URV 10 and LRV 0 gives
                    // 0.05 / 10 × 100 = 0.5, which is then rounded according to the selected
                    // tolerance level.
                    MaxReadingErrorPercentStr = this.TestData.RoundDecimalByPressureAccuracy((value / Math.Abs(testData.ChannelGroupInfo.InputSignalURV.Value - testData.ChannelGroupInfo.InputSignalLRV.Value)) * 100,
                                                                                             new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = testData.ChannelGroupInfo.ToleranceLevelSelectedItem });
                }

                // The backing value is stored only after both display strings are updated.
                SetPropertyValue(ref _MaxReadingError, value);
            }
        }
        /// <summary>
        /// 最大值字符串
        /// </summary>
        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value); }
        }
        /// <summary>
        /// 报表符号处理器
        /// </summary>
        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;
        /// <summary>
        /// Created on first read. The Source check below binds the handler to this object once and
        /// registers both display strings, so later reads return the same configured handler.
        /// </summary>
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                if (_MaxReadingErrorSymbolHandler == null)
                {
                    _MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }

                //注意：这里非常关键，如果没有判断是否为null，
                //1. 在KeyBox设置是否使用符号描述之后，先点击的量程点校准，则会导致格式错误，因为这两个界面中该值都会初始化，如果速度慢，则有可能先被其他界面初始化，导致这里无效。
                //2. 在ToCustomStateThroughTagName中调用，而其界面又没有被创建，也会出现格式错误。
                if (_MaxReadingErrorSymbolHandler.Source == null)
                {
                    _MaxReadingErrorSymbolHandler.Source = this;

                    //绑定值的动画由界面的绑定自动决定
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStr);//描述
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorPercentStr);//描述
                }
                return _MaxReadingErrorSymbolHandler;
            }
            set { SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value, () => MaxReadingErrorSymbolHandler); }
        }

        /// <summary>
        /// 百分比
        /// </summary>
        private string _MaxReadingErrorPercentStr;
        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { SetPropertyValue(ref _MaxReadingErrorPercentStr, value); }
        }


        /// <summary>
        /// 最大迟滞误差
        /// </summary>
        private double _MaxHysteresisError = double.NaN;
        /// <summary>
        /// Works like MaxReadingError, but the value is formatted without a forced plus sign and
        /// the symbol handler is not touched.
        /// </summary>
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    var testData = TestData as JJF329_2022_Inner_TestData;
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, TestData.UUTDecimalDigits, testData.ChannelGroupInfo.InputSignalUnitObject.ToString());
                    MaxHysteresisErrorPercentStr = this.TestData.RoundDecimalByPressureAccuracy((value / Math.Abs(testData.ChannelGroupInfo.InputSignalURV.Value - testData.ChannelGroupInfo.InputSignalLRV.Value)) * 100,
                                                                                                new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = testData.ChannelGroupInfo.ToleranceLevelSelectedItem });
                }

                SetPropertyValue(ref _MaxHysteresisError, value);
            }
        }

        /// <summary>
        /// 最大值字符串
        /// </summary>
        private string _MaxHysteresisErrorStr;
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorStr, value); }
        }

        /// <summary>
        /// 百分比
        /// </summary>
        private string _MaxHysteresisErrorPercentStr;
        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value); }
        }


        /// <summary>
        /// 退出时提示内容
        /// </summary>
        private string _NoPassContent = "";
        /// <summary>
        /// Holds the failure lines built during Calculate, one per failed item; it becomes an empty
        /// string when nothing failed.
        /// </summary>
        public string NoPassContent
        {
            get { return _NoPassContent; }
            set { SetPropertyValue(ref _NoPassContent, value); }
        }
        #endregion

        #region 测试属性


        /// <summary>
        /// 设定点读数误差是否通过
        /// </summary>
        private bool _IsReadingErrorPass = true;
        /// <summary>
        /// Starts as true and is changed only by CalculateAllSetpoints, and only while the reading
        /// error item is enabled.
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set { SetPropertyValue(ref _IsReadingErrorPass, value, () => IsReadingErrorPass); }
        }

        /// <summary>
        /// 设定点迟滞误差是否通过
        /// </summary>
        private bool _IsHysteresisErrorPass = true;
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { SetPropertyValue(ref _IsHysteresisErrorPass, value, () => IsHysteresisErrorPass); }
        }


        /// <summary>
        /// 测试结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestResult = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 测试结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestResult
        {
            // Starts as InCalibration and is replaced by IsPass's result each time Calculate runs
            // past its type check.
            get { return _TestResult; }
            set { SetPropertyValue(ref _TestResult, value, () => TestResult); }
        }
        #endregion

        #region public方法
        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public void Initialize()
        {
            // Clear resets the error values and each existing record before InitilizeProfile
            // replaces the collections.
            Clear();
            InitilizeProfile();
        }
        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public void InitilizeProfile()
        {
            InitilizeProfile(false);
        }

        /// <summary>
        /// 初始化测试数据
        /// isInitilizeRefValue参数表示是否初始化参考值使用设定点值
        /// </summary>
        public void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Fresh collections are created on every call, so readings entered into the old
            // records are dropped.
            this.PressureData = new ObservableCollection<RoundTripPressureScannerChannelSetPointData>();
            this.PressureDataFinalResult = new ObservableCollection<PressureScannerChannelSetPointFinalResult>();

            // With no profile or no points, both collections stay empty, and
            // IsValidMeasurementData will then report false.
            if (this.TestData.Profile != null && this.TestData.Profile.Points != null)
            {
                for (int i = 0; i < this.TestData.Profile.Points.Count; i++)
                {
                    //最大/小差值结果
                    PressureScannerChannelSetPointFinalResult finalResult = new PressureScannerChannelSetPointFinalResult(TestData);

                    //循环操作，因为有可能循环多次
                    for (int j = 0; j < this.TestData.Profile.Cycles; j++)
                    {
                        RoundTripPressureScannerChannelSetPointData data = new RoundTripPressureScannerChannelSetPointData();
                        data.TestData = this.TestData;
                        data.CycleIndex = j;
                        data.SequenceNumber = i + 1;
                        data.SetPoint = this.TestData.Profile.Points[i].SetPoint;
                        // When requested, both the ascending and the descending reference values
                        // are seeded with the nominal set point.
                        if (isInitilizeRefValue)
                        {
                            data.AscRefValue = this.TestData.Profile.Points[i].SetPoint;
                            data.DescRefValue = this.TestData.Profile.Points[i].SetPoint;
                        }
                        data.CalibrationPoint = this.TestData.Profile.Points[i];
                        // The same record instance goes into both collections, so a reading
                        // entered through either view is seen by both.
                        finalResult.SetPointDataList.Add(data);
                        this.PressureData.Add(data);
                    }
                    finalResult.SetPoint = this.TestData.Profile.Points[i].SetPoint;
                    finalResult.CalibrationPoint = this.TestData.Profile.Points[i];
                    this.PressureDataFinalResult.Add(finalResult);
                }

                SequencingService.SetCollectionSequence(PressureDataFinalResult);

                // Each record's calibration point is passed, so every profile point appears once
                // per cycle in the sequence handed to RoundSetPoint.
                this.TestData.Profile.RoundSetPoint(this.PressureData.Select(t => t.CalibrationPoint), this.TestData);
            }
        }

        /// <summary>
        /// 清除测试数据
        /// </summary>
        /// 
        public void Clear()
        {
            // The chained assignment runs both setters with NaN, which puts "/" into all four
            // display strings.
            this.MaxReadingError = this.MaxHysteresisError = double.NaN;

            if (this.PressureData != null)
            {
                foreach (var item in this.PressureData)
                {
                    item.ClearTestData();
                }
            }

            if (this.PressureDataFinalResult != null)
            {
                foreach (var item in this.PressureDataFinalResult)
                {
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// 是否有效数据
        /// </summary>
        /// <returns></returns>
        /// 
        public bool IsValidData()
        {
            // Returns false for any other test data type.
            JJF329_2022_Inner_TestData testData = this.TestData as JJF329_2022_Inner_TestData;
            if (testData == null) return false;

            //如果所有项目都不测试，则返回false
            int notCalibrationCount = testData.TestItemStatusList.Where(status => status == CalibrationRecordTestItemStatus.NotCalibration).Count();
            // Also returns false when every status is NotCalibration, including the case of an
            // empty list, where the count of 0 equals the total of 0.
            if (testData.TestItemStatusList.Count == notCalibrationCount) return false;

            bool valid = true;

            #region 读数误差
            // Only the reading error item gates record validation; when it is NotCalibration,
            // valid stays true without any record being checked.
            if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (this.PressureData == null || this.PressureData.Count == 0)
                {
                    valid = false;
                }
                if (this.PressureData != null)
                {
                    foreach (var item in this.PressureData)
                    {
                        // Re-attaches this channel's test data before each check, since ValidData
                        // works against the record's own TestData.
                        item.TestData = this.TestData;

                        if (!item.ValidData())
                        {
                            valid = false;
                            // Stops at the first invalid record; the result is already false.
                            break;
                        }
                    }
                }
            }
            #endregion

            return valid;
        }

        /// <summary>
        /// 检查不同通道的有效性
        /// </summary>
        /// <returns></returns> 
        public bool ValidUniformityOfDifferentChannelsData()
        {
            // Returns true only when there is at least one final result and every final result has
            // both a minimum and a maximum UUT value that are not NaN.
            if (this.PressureDataFinalResult == null || this.PressureDataFinalResult.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (var item in this.PressureDataFinalResult)
                {
                    if (double.IsNaN(item.MaxUUTValue) || double.IsNaN(item.MinUUTValue))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// 计算压力通道测试数据
        /// </summary>
        public bool Calculate()
        {
            var testData = this.TestData as JJF329_2022_Inner_TestData;
            if (testData == null) return false;

            StringBuilder sb = new StringBuilder();

            #region 读数误差计算
            // Calculation runs when either item is anything other than NotCalibration; an item
            // marked Unknown still enters here but is filtered out inside CalculateAllSetpoints.
            if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration || testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateAllSetpoints(sb);
            }
            #endregion

            // The failure lines gathered by CalculateAllSetpoints become the exit message.
            NoPassContent = sb.ToString();
            var isPass = this.IsPass();
            TestResult = isPass;
            // Returns true only for Pass; TestResult keeps the full status.
            return isPass == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 计算测试项目
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        /// <returns></returns>
        public bool CalculateAllSetpoints(StringBuilder NoPassContentStringBuilder)
        {
            var testData = this.TestData as JJF329_2022_Inner_TestData;
            if (testData == null) return false;

            #region 读数误差计算

            // When neither item is enabled (each is NotCalibration or Unknown), the method returns
            // true without changing any values.
            if ((testData.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration || testData.TestItemOfReadingError == CalibrationRecordTestItemStatus.Unknown)
                && (testData.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration || testData.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Unknown)) return true;

            // Both values are reset first, so any early return below leaves them as NaN with "/"
            // shown.
            this.MaxReadingError = this.MaxHysteresisError = double.NaN;

            // Invalid readings leave the pass flags as they were and make the method return false.
            if (!IsValidMeasurementData())
            {
                MaxReadingErrorStr = MaxHysteresisErrorStr = "/";
                return false;
            }

            //先清除之前的值，因为可能会用到通道最大误差值计算来自动调整通道增益，所有这里不可以放在循环中计算
            foreach (var finalResult in this.PressureDataFinalResult)
            {
                finalResult.ClearResultData();
            }

            //先调通道
            foreach (var finalResult in this.PressureDataFinalResult)
            {
                //为什么这里用IsValidMeasurementData，而不是ValidData，主要是ValidData经常会往表格输入数据时进行计算，而IsValidMeasurementData则检查数据合法性，并没有反馈到界面，所以它们的区别很大。
                if (!finalResult.Calculate())
                {
                    // One final result that cannot be calculated aborts the whole channel: earlier
                    // results stay calculated while the channel maxima remain NaN.
                    return false;
                }

                // Reads Passed.Value, which relies on the final result's Calculate having set
                // Passed.
                finalResult.CalibrationState = finalResult.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");

                // Reference accuracy is computed for each set point in the channel's input unit
                // against the reading tolerance.
                testData.CalcReferenceAccuracy(finalResult, testData.ChannelGroupInfo.InputSignalUnitObject, finalResult.SetPoint, testData.ToleranceOfReading);
            }

            if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
            {
                // 获取各个设定点中的最大误差值
                var maxReadingErrors = this.PressureDataFinalResult.Select(t => t.MaxReadingError);

                #region 将落后（-）和超前（+）两种误差值最大值归一成只有一个误差值，也就是绝对值最大的数据列表
                var isAbsMaxValueBelongToElectricSignal = false;
                // The per-point maxima are reduced to a single signed value with the largest
                // magnitude. For example, +0.03, -0.05 and +0.02 give -0.05. The flag reports
                // whether that value came from the electric signal.
                this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(maxReadingErrors.ToList(), ref isAbsMaxValueBelongToElectricSignal);
                // This must come after the assignment above, because the MaxReadingError setter
                // has just turned the handler's IsAvailable off.
                if (isAbsMaxValueBelongToElectricSignal)
                {
                    MaxReadingErrorSymbolHandler.IsAvailable = true;
                    MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                }
                #endregion

                // 判断读数误差测试项目是否通过
                if (Math.Abs(this.MaxReadingError) <= testData.ToleranceOfReading)
                {
                    // The comparison includes the limit: -0.05 against a tolerance of 0.05 passes,
                    // because its absolute value is not greater than the tolerance.
                    IsReadingErrorPass = true;
                }
                else
                {
                    IsReadingErrorPass = false;
                    // The temporary item, marked UnPass, is used only to get the item's setting
                    // text from GetCalItemSettingTxt.
                    var item = new TestResultItemWithBool("ReadingError");
                    item.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    // The line reads as channel, item name, setting text, tolerance, and the
                    // formatted actual error.
                    NoPassContentStringBuilder.AppendLine(string.Format("{0} - {1} : {2}——{3} : {4}    ; {5} : {6}", this.ChannelName, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR"), testData.GetCalItemSettingTxt(item, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), testData.ToleranceOfReadingStr, LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"), MaxReadingErrorStr));
                }
            }

            #endregion


            #region 迟滞误差计算
            if (testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
            {
                #region 最大迟滞值
                // Takes the signed maximum of the per-point hysteresis errors, not the one with
                // the largest magnitude; the list cannot be empty here because
                // IsValidMeasurementData passed.
                this.MaxHysteresisError = this.PressureDataFinalResult.Max(t => t.MaxHysteresisError);
                #endregion

                #region 判断迟滞测试项目是否通过
                // Signed, inclusive comparison with the hysteresis tolerance.
                if (this.MaxHysteresisError <= testData.ToleranceOfHysteresisError)
                {
                    IsHysteresisErrorPass = true;
                }
                else
                {
                    IsHysteresisErrorPass = false;
                    var item = new TestResultItemWithBool("HysteresisError");
                    item.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format("{0} - {1} : {2}——{3} : {4}     ; {5} : {6}", this.ChannelName, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR"), testData.GetCalItemSettingTxt(item, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), testData.ToleranceOfHysteresisErrorStr, LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"), MaxHysteresisErrorStr));
                }
                #endregion
            }
            #endregion

            // True means the values were calculated, not that the channel passed; IsPass decides
            // that.
            return true;
        }



        /// <summary>
        /// 调用基本类型数据填充
        /// </summary>
        public void AssignmentData()
        {
            // Parses the entered strings into numbers for every record. Records are reached both
            // through PressureData and through the final results; when InitilizeProfile built the
            // collections these are the same objects, so the second pass parses them again.
            if (this.PressureData != null)
            {
                foreach (var item in this.PressureData)
                {
                    item.AssignmentData();
                }

                foreach (var item in this.PressureDataFinalResult)
                {
                    foreach (var item2 in item.SetPointDataList)
                    {
                        item2.AssignmentData();
                    }
                }
            }
        }

        /// <summary>
        /// Pushes this channel's TestData into every final result and record, for example after
        /// deserialization has left their references empty.
        /// </summary>
        public void DataMapping()
        {
            if (this.PressureDataFinalResult != null)
            {
                foreach (var group in this.PressureDataFinalResult)
                {
                    group.TestData = this.TestData;
                    foreach (var item in group.SetPointDataList) item.TestData = this.TestData;
                }
            }
        }

        /// <summary>
        /// 检查测量数据有效性，抛出异常
        /// </summary>
        /// <returns></returns>
        public bool IsValidMeasurementData()
        {
            // Unlike IsValidData, this checks every record regardless of which items are enabled,
            // does not stop at the first invalid one, and does not reassign TestData.
            var valid = true;

            if (this.PressureDataFinalResult == null || this.PressureDataFinalResult.Count == 0) return false;

            foreach (var item in this.PressureDataFinalResult)
            {
                // A final result with no records makes the whole channel invalid right away.
                if (item.SetPointDataList == null || item.SetPointDataList.Count == 0) return false;

                foreach (var item2 in item.SetPointDataList)
                {
                    if (!item2.ValidData())
                    {
                        valid = false;
                    }
                }
            }
            return valid;
        }

        #endregion
        /// <summary>
        /// 通道是否合格
        /// </summary>
        /// <returns></returns>
        public CalibrationRecordTestItemStatus IsPass()
        {
            // Only enabled items count, meaning those neither NotCalibration nor Unknown. For
            // example, reading error enabled and passed with hysteresis NotCalibration gives the
            // list {true}, which is Pass.
            var testData = this.TestData as JJF329_2022_Inner_TestData;
            //所有测试项目都必须大于当前项目数并且测试项目没有失败
            var list = new List<bool>();

            if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
                list.Add(IsReadingErrorPass);
            if (testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
                list.Add(IsHysteresisErrorPass);

            // With no enabled items, the channel is reported as UnPass rather than Pass.
            if (list.Count > 0)
            {
                return list.All(t => t) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            }
            else
                return CalibrationRecordTestItemStatus.UnPass;
        }
    }
    #endregion
}
