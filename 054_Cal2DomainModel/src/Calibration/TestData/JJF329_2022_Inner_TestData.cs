/*
 * Holds and evaluates the in-meter calibration record for one pressure-scanner channel group,
 * where ChannelGroupInfo supplies the span (URV and LRV), unit, tolerance level, resolution and
 * channel list. InitilizeProfile turns the profile into a grid of rows: for each cycle, an up
 * stroke and then a down stroke over the set points, with one reading slot per checked channel. It
 * also creates one per-channel record and one per-set-point summary. TestDataConverter copies the
 * row readings into the per-channel records. Calculate then derives the tolerances and evaluates
 * three items: reading error and hysteresis per channel, and uniformity across channels per set
 * point. It folds the three item statuses into TestResult and the overall pass flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Utils.TestData;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using System.Windows.Data;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 压力扫描阀（JJG 329-2022）表内校准数据
    /// </summary>
    [Serializable]
    public class JJF329_2022_Inner_TestData : TestDataBase
    {
        /// <summary>
        /// 压力扫描阀校准点组设置信息
        /// </summary>
        [NonSerialized]
        private SetPointDataBase _SelectedPressureSetPointData = null;

        /// <summary>
        /// 压力扫描阀校准点组设置信息
        /// </summary>
        public SetPointDataBase SelectedPressureSetPointData
        {
            get { return _SelectedPressureSetPointData; }
            set
            {
                // The backing field is marked NonSerialized, so binary serialization drops this
                // value and it comes back as null after deserialization.
                SetPropertyValue<SetPointDataBase>(ref _SelectedPressureSetPointData, value, "SelectedPressureSetPointData");
            }
        }

        /// <summary>
        /// 压力扫描阀校准点组设置信息
        /// </summary>
        private PressureScannerChannelGroup _ChannelGroupInfo = null;

        /// <summary>
        /// 压力扫描阀校准点组设置信息
        /// </summary>
        public PressureScannerChannelGroup ChannelGroupInfo
        {
            get { return _ChannelGroupInfo; }
            set
            {
                // Almost every computation below reads this group: span, unit, tolerance level,
                // resolution and checked channels. Any setter that formats a non-NaN value
                // dereferences it, so it must be assigned before such values are set.
                SetPropertyValue<PressureScannerChannelGroup>(ref _ChannelGroupInfo, value, () => ChannelGroupInfo);
            }
        }

        /// <summary>
        /// 计算方式
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.Default;

        /// <summary>
        /// 检查示值误差
        /// </summary>
        private bool _IsCheckReadingError = false;

        /// <summary>
        /// Status of the reading-error item. Its setter cascades NotCalibration to the other two
        /// items, and CalculateAllChannelsData overwrites it with Pass, UnPass or InCalibration.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 实测最大示值误差
        /// </summary>
        private double _MaxReadingError = double.NaN;

        /// <summary>
        /// 实测最大示值误差字符串
        /// </summary>
        private string _MaxReadingErrorStr;

        /// <summary>
        /// 带数量符号的实测最大示值误差字符串
        /// </summary>
        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;

        /// <summary>
        /// 实测最大示值误差字符串百分比格式
        /// </summary>
        private string _MaxReadingErrorPercentStr;

        /// <summary>
        /// 发生最大示值误差的通道名
        /// </summary>
        private string _ChannelNameOfMaxReadingError;

        /// <summary>
        /// 是否往返程
        /// </summary>
        private bool _IsRoundTrip = true;

        /// <summary>
        /// 往返程示值误差容差值
        /// </summary>
        private double _ToleranceOfReading;

        /// <summary>
        /// Display form of ToleranceOfReading, rewritten by that setter: "±", the value and the
        /// unit, or "/" when the value is NaN.
        /// </summary>
        private string _ToleranceOfReadingStr;

        /// <summary>
        /// Tolerance expressed as a percentage of the span, rewritten by the ToleranceOfReading
        /// setter; "/" when NaN.
        /// </summary>
        private string _ToleranceOfReadingPercentStr;

        /// <summary>
        /// 检查回程误差
        /// </summary>
        private bool _IsCheckHysteresisError = false;

        /// <summary>
        /// Status of the hysteresis item. InitialCalibrationItems sets it from the item settings,
        /// the reading-error cascade can force it to NotCalibration, and CalculateAllChannelsData
        /// sets the verdict.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 实测最大回程误差
        /// </summary>
        private double _MaxHysteresisError = double.NaN;

        /// <summary>
        /// Display string of MaxHysteresisError without a plus sign, or "/" when the value is NaN.
        /// </summary>
        private string _MaxHysteresisErrorStr;

        /// <summary>
        /// MaxHysteresisError as a percentage of the span, or "/" when the value is NaN.
        /// </summary>
        private string _MaxHysteresisErrorPercentStr;

        /// <summary>
        /// 最大回程误差的通道名
        /// </summary>
        private string _ChannelNameOfMaxHysteresisError;

        /// <summary>
        /// 本设定点的回程误差不确定度容差值
        /// </summary>
        private double _ToleranceOfHysteresisError;

        /// <summary>
        /// Display form of ToleranceOfHysteresisError: value and unit with no "±", or "/" when NaN.
        /// </summary>
        private string _ToleranceOfHysteresisErrorStr;

        /// <summary>
        /// ToleranceOfHysteresisError as a percentage of the span, or "/" when NaN.
        /// </summary>
        private string _ToleranceOfHysteresisErrorPercentStr;

        /// <summary>
        /// 检查不同通道间侧出值的偏差
        /// </summary>
        private bool _IsCheckUniformityOfDifferentChannels = false;

        /// <summary>
        /// Status of the cross-channel uniformity item. InitialCalibrationItems sets it from the
        /// item settings, and CalculateUniformityOfDifferentChannels sets the verdict.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfUniformityOfDifferentChannels = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 不同通道间侧出值的偏差
        /// </summary>
        private double _MaxUniformityOfDifferentChannels = double.NaN;

        /// <summary>
        /// Display string of MaxUniformityOfDifferentChannels with no unit, or "/" when NaN.
        /// </summary>
        private string _MaxUniformityOfDifferentChannelsStr;

        /// <summary>
        /// MaxUniformityOfDifferentChannels as a percentage of the span, or "/" when NaN.
        /// </summary>
        private string _MaxUniformityOfDifferentChannelsPercentStr;

        /// <summary>
        /// 发生最大偏差的设定点
        /// </summary>
        private string _SetPointOfMaxUniformityOfDifferentChannels;

        /// <summary>
        /// 不同通道间侧出值的偏差容差值
        /// </summary>
        private double _ToleranceOfUniformityOfDifferentChannels;

        private string _ToleranceOfUniformityOfDifferentChannelsStr;

        private string _ToleranceOfUniformityOfDifferentChannelsPercentStr;

        /// <summary>
        /// 超压记录
        /// </summary>
        private List<OverPressureInfo> _OverPressureRecord = null;

        /// <summary>
        /// 示值误差是否合格
        /// </summary>
        private bool _IsReadingErrorPass = true;

        /// <summary>
        /// 回程误差是否合格
        /// </summary>
        private bool _IsHysteresisErrorPass = true;

        /// <summary>
        /// 不同通道间侧出值的偏差是否合格
        /// </summary>
        private bool _IsUniformityOfDifferentChannelsPass = true;

        /// <summary>
        /// 判定该校准数据是否合格
        /// </summary>
        private bool _isCalibrationDataPass = true;

        /// <summary>
        /// 判定该校准数据是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        /// <summary>
        /// 返回JJF329_2022_Inner_TestData的新实例
        /// </summary>
        public JJF329_2022_Inner_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// 使用相关信息初始化JJF329_2022_Inner_TestData的实例
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="profile"></param>
        /// <param name="accuracy"></param>
        /// <param name="group"></param>
        public JJF329_2022_Inner_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy, PressureScannerChannelGroup group)
            : base(uutInfo, profile, accuracy)
        {
            // Assigned before Initialize, because Initialize derives the decimal digits, the units
            // and the per-channel rows from this group.
            ChannelGroupInfo = group;
            Initialize();
        }

        #region 基本数据接口实现

        /// <summary>
        /// Always lists the statuses in the order reading error, hysteresis, uniformity, in a new
        /// list on every read, so changing the list leaves the object unchanged. IsValidData,
        /// Calculate and IsPass all evaluate over these three entries.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get { return new List<CalibrationRecordTestItemStatus> { TestItemOfReadingError, TestItemOfHysteresisError, TestItemOfUniformityOfDifferentChannels }; }
        }

        /// <summary>
        /// Always empty: this record has no visual-inspection items.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get { return new List<CalibrationRecordTestItemStatus>(); }
        }

        /// <summary>
        /// Set by CalculateAllChannelsData to a localized pass text, to "tolerance : … max error :
        /// …" on failure, or to "/" when the data is invalid.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        /// <summary>
        /// Set alongside ReadingErrorResultMessage in CalculateAllChannelsData and follows the same
        /// three forms.
        /// </summary>
        public string HysteresisErrorResultMessage { get; set; }

        /// <summary>
        /// Set by CalculateUniformityOfDifferentChannels: a pass text, the allowable and actual
        /// values on failure, or "/" when the data is invalid.
        /// </summary>
        public string UniformityOfDifferentChannelsResultMessage { get; set; }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passes isNew = false, so an item already judged Pass or UnPass keeps that verdict
            // when the settings mark it as in calibration.
            InitialCalibrationItems(false, calItemsSetting);
        }
        #endregion

        #region 基本方法接口实现
        /// <summary>
        /// 校准项目初始化
        /// </summary>
        /// <param name="isNew">是否新建记录</param>
        /// <param name="calItemsSetting">校准项目设置列表</param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem item = null;
            CalibrationRecordTestItemStatus status = CalibrationRecordTestItemStatus.Unknown;

            // 示值误差
            {
                // The item settings do not control reading error: it is always checked and reset
                // to InCalibration. That value is not NotCalibration, so the setter's cascade does
                // not fire.
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                IsCheckReadingError = true;
            }

            // 回程误差
            item = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // When the settings list has no entry with this code, the hysteresis check flag and
            // status are left as they are.
            if (item != null)
            {
                // Statuses are compared by StatusID, so the test works on the ID and not on which
                // status instance is held.
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    // A stored Pass or UnPass survives the reload unless the record is new. Any
                    // other prior status is reset to InCalibration.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // 如果有之前的测试结果，按原来的记录
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;
                    // For any other selected status, such as not calibrated, the check is switched
                    // off and the status is taken directly from the selected ID.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            // 不同通道间侧出值的偏差
            item = calItemsSetting.Where(t => t.Code == "UniformityOfDifferentChannels").FirstOrDefault();
            // Same rules as hysteresis: no matching entry leaves the uniformity flags untouched.
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckUniformityOfDifferentChannels = true;
                    // A stored Pass or UnPass is kept for an existing record. New records, or any
                    // other prior status, start at InCalibration.
                    if (isNew || (TestItemOfUniformityOfDifferentChannels != CalibrationRecordTestItemStatus.Pass && TestItemOfUniformityOfDifferentChannels != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // 如果有之前的测试结果，按原来的记录
                        TestItemOfUniformityOfDifferentChannels = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckUniformityOfDifferentChannels = false;
                    // A non-calibrating selection disables the check and copies the chosen status
                    // by its ID.
                    TestItemOfUniformityOfDifferentChannels = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }
        }

        /// <summary>
        /// 导入其他项数据
        /// </summary>
        /// <param name="testdata"></param>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                JJF329_2022_TestData data = testdata as JJF329_2022_TestData;
                if (data != null)
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// 计算方式
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set
            {
                SetPropertyValue<CalculationMethod>(ref _CalculationMethod, value, "CalculationMethod");
            }
        }

        /// <summary>
        /// 是否检查示值误差
        /// </summary>
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckReadingError, value, "IsCheckReadingError");
            }
        }

        /// <summary>
        /// 示值误差校准项目状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // The cascade below runs only when SetPropertyValue returns true, so assigning the
                // same status again triggers nothing.
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    // 示值误差不校准后，则回程误差、一致性项目状态也设置为不校准
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // Hysteresis is only computed inside CalculateAllChannelsData, which
                        // Calculate skips when reading error is NotCalibration. Both dependent
                        // items are therefore marked NotCalibration as well.
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                        TestItemOfUniformityOfDifferentChannels = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                // Builds a new result object on every read. The code "ReadingError" identifies the
                // item, like the Code strings matched in InitialCalibrationItems.
                return new TestResultItemWithBool("ReadingError") { TestItemStatus = this.TestItemOfReadingError };
            }
        }

        /// <summary>
        /// 最大示值误差
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // Reading the handler here creates it if needed. Availability is cleared on every
                // assignment, and CalculateAllChannelsData turns it back on only after a real
                // maximum is found.
                MaxReadingErrorSymbolHandler.IsAvailable = false;
                if (double.IsNaN(value))
                {
                    // The NaN path writes "/" without touching ChannelGroupInfo, so clearing
                    // values works even while the group is unset.
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    // Formatted with an explicit sign to UUTDecimalDigits, followed by the
                    // input-signal unit.
                    MaxReadingErrorStr = TestDataBase.GetBindingValueWithPlusSign(value, this.UUTDecimalDigits, ChannelGroupInfo.InputSignalUnitObject.ToString());
                    // Percent of span: a value of 0.05 with URV 100 and LRV 0 gives 0.05 / 100 ×
                    // 100 = 0.05. It is then rounded by RoundDecimalByPressureAccuracy using the
                    // group's tolerance level as FSPercent. Math.Abs keeps the span positive when
                    // LRV is above URV.
                    MaxReadingErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(ChannelGroupInfo.InputSignalURV.Value - ChannelGroupInfo.InputSignalLRV.Value) * 100, new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = this.ChannelGroupInfo.ToleranceLevelSelectedItem });
                }
                // Both display strings are updated before the numeric field, so their change
                // notifications fire first.
                SetPropertyValue<double>(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        /// <summary>
        /// 最大示值误差字符串
        /// </summary>
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// 带数量符号的实测最大示值误差字符串
        /// </summary>
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                // Lazy creation: the handler exists from the first read, including reads made from
                // setters such as MaxReadingError.
                if (_MaxReadingErrorSymbolHandler == null)
                {
                    _MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }
                // Wiring happens whenever Source is null, so a handler supplied through the setter
                // without a Source is also bound to this object and to its two display strings.
                if (_MaxReadingErrorSymbolHandler.Source == null)
                {
                    _MaxReadingErrorSymbolHandler.Source = this;
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStr);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorPercentStr);
                }
                return _MaxReadingErrorSymbolHandler;
            }
            set
            {
                SetPropertyValue<NumericWithSymbolHandler>(ref _MaxReadingErrorSymbolHandler, value, () => MaxReadingErrorSymbolHandler);
            }
        }

        /// <summary>
        /// 最大示值误差字符串百分比格式
        /// </summary>
        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");
            }
        }

        /// <summary>
        /// 发生最大示值误差的通道名
        /// </summary>
        public string ChannelNameOfMaxReadingError
        {
            get { return _ChannelNameOfMaxReadingError; }
            set
            {
                SetPropertyValue<string>(ref _ChannelNameOfMaxReadingError, value, () => ChannelNameOfMaxReadingError);
            }
        }

        /// <summary>
        /// 往返程示值误差容差值
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfReadingStr = "/";
                    ToleranceOfReadingPercentStr = "/";
                }
                else
                {
                    // Always prefixed with "±", formatted to UUTDecimalDigits by
                    // TailComplementZeroToCertainDigits, and followed by the input-signal unit.
                    ToleranceOfReadingStr = string.Format("±{0}{1}", Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), ChannelGroupInfo.InputSignalUnitObject.ToString());
                    // Same percent-of-span conversion and rounding as MaxReadingErrorPercentStr.
                    ToleranceOfReadingPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(ChannelGroupInfo.InputSignalURV.Value - ChannelGroupInfo.InputSignalLRV.Value) * 100, new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = this.ChannelGroupInfo.ToleranceLevelSelectedItem });
                }
                // The display strings are set before the numeric value, as in the other numeric
                // setters here.
                SetPropertyValue<double>(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        /// <summary>
        /// 往返程示值误差容差值
        /// </summary>
        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        /// <summary>
        /// 往返程示值误差容差值
        /// </summary>
        public string ToleranceOfReadingPercentStr
        {
            get { return _ToleranceOfReadingPercentStr; }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr");
            }
        }

        /// <summary>
        /// 是否往返程
        /// </summary>
        public bool IsRoundTrip
        {
            get { return _IsRoundTrip; }
            set
            {
                SetPropertyValue<bool>(ref _IsRoundTrip, value, () => IsRoundTrip);
            }
        }

        /// <summary>
        /// 是否检查回程误差
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError");
            }
        }

        /// <summary>
        /// 回程误差校准项目状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                // Unlike TestItemOfReadingError, changing this status does not cascade to other
                // items.
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("HysteresisError") { TestItemStatus = this.TestItemOfHysteresisError };
            }
        }

        /// <summary>
        /// 实测最大回程误差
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
                    // Uses GetBindingValue without a plus sign, unlike MaxReadingErrorStr, and
                    // appends the input-signal unit.
                    MaxHysteresisErrorStr = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, ChannelGroupInfo.InputSignalUnitObject.ToString());
                    // Percent of span, rounded with the group's tolerance level as FSPercent.
                    MaxHysteresisErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(ChannelGroupInfo.InputSignalURV.Value - ChannelGroupInfo.InputSignalLRV.Value) * 100, new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = this.ChannelGroupInfo.ToleranceLevelSelectedItem });
                }
                SetPropertyValue<double>(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        /// <summary>
        /// 实测最大回程误差
        /// </summary>
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }

        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");
            }
        }

        /// <summary>
        /// 最大回程误差的通道名
        /// </summary>
        public string ChannelNameOfMaxHysteresisError
        {
            get { return _ChannelNameOfMaxHysteresisError; }
            set
            {
                SetPropertyValue<string>(ref _ChannelNameOfMaxHysteresisError, value, () => ChannelNameOfMaxHysteresisError);
            }
        }

        /// <summary>
        /// 本设定点的回程误差不确定度容差值
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisErrorStr = "/";
                    ToleranceOfHysteresisErrorPercentStr = "/";
                }
                else
                {
                    // No "±" prefix here, unlike ToleranceOfReadingStr. The value is padded to
                    // UUTDecimalDigits and followed by the unit.
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits), ChannelGroupInfo.InputSignalUnitObject.ToString());
                    ToleranceOfHysteresisErrorPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(ChannelGroupInfo.InputSignalURV.Value - ChannelGroupInfo.InputSignalLRV.Value) * 100, new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = this.ChannelGroupInfo.ToleranceLevelSelectedItem });
                }
                SetPropertyValue<double>(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        /// <summary>
        /// 本设定点的回程误差不确定度容差值
        /// </summary>
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr");
            }
        }

        /// <summary>
        /// 本设定点的回程误差不确定度容差值
        /// </summary>
        public string ToleranceOfHysteresisErrorPercentStr
        {
            get { return _ToleranceOfHysteresisErrorPercentStr; }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfHysteresisErrorPercentStr, value, "ToleranceOfHysteresisErrorPercentStr");
            }
        }

        /// <summary>
        /// 是否检查不同通道间侧出值的偏差
        /// </summary>
        public bool IsCheckUniformityOfDifferentChannels
        {
            get { return _IsCheckUniformityOfDifferentChannels; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckUniformityOfDifferentChannels, value, "IsCheckUniformityOfDifferentChannels");
            }
        }

        /// <summary>
        /// 不同通道间侧出值的偏差校准项目状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfUniformityOfDifferentChannels
        {
            get { return _TestItemOfUniformityOfDifferentChannels; }
            set
            {
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfUniformityOfDifferentChannels, value, "TestItemOfUniformityOfDifferentChannels", true);
            }
        }

        public TestResultItemWithBool TestItemOfUniformityOfDifferentChannelsWithCode
        {
            get
            {
                return new TestResultItemWithBool("UniformityOfDifferentChannels") { TestItemStatus = this.TestItemOfUniformityOfDifferentChannels };
            }
        }

        /// <summary>
        /// 不同通道间侧出值的偏差
        /// </summary>
        public double MaxUniformityOfDifferentChannels
        {
            get { return _MaxUniformityOfDifferentChannels; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxUniformityOfDifferentChannelsStr = "/";
                    MaxUniformityOfDifferentChannelsPercentStr = "/";
                }
                else
                {
                    // No unit is passed, so this string shows only the number at UUT precision.
                    MaxUniformityOfDifferentChannelsStr = Cal2.Util.DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits);
                    // Percent of span, rounded with the group's tolerance level as FSPercent.
                    MaxUniformityOfDifferentChannelsPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(ChannelGroupInfo.InputSignalURV.Value - ChannelGroupInfo.InputSignalLRV.Value) * 100, new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = this.ChannelGroupInfo.ToleranceLevelSelectedItem });
                }
                SetPropertyValue<double>(ref _MaxUniformityOfDifferentChannels, value, "MaxUniformityOfDifferentChannels");
            }
        }

        /// <summary>
        /// 不同通道间侧出值的偏差
        /// </summary>
        public string MaxUniformityOfDifferentChannelsStr
        {
            get { return _MaxUniformityOfDifferentChannelsStr; }
            set
            {
                SetPropertyValue<string>(ref _MaxUniformityOfDifferentChannelsStr, value, "MaxUniformityOfDifferentChannelsStr");
            }
        }

        public string MaxUniformityOfDifferentChannelsPercentStr
        {
            get { return _MaxUniformityOfDifferentChannelsPercentStr; }
            set
            {
                SetPropertyValue<string>(ref _MaxUniformityOfDifferentChannelsPercentStr, value, "MaxUniformityOfDifferentChannelsPercentStr");
            }
        }

        /// <summary>
        /// 发生最大偏差的设定点
        /// </summary>
        public string SetPointOfMaxUniformityOfDifferentChannels
        {
            get { return _SetPointOfMaxUniformityOfDifferentChannels; }
            set
            {
                SetPropertyValue<string>(ref _SetPointOfMaxUniformityOfDifferentChannels, value, () => SetPointOfMaxUniformityOfDifferentChannels);
            }
        }

        /// <summary>
        /// 不同通道间侧出值的偏差容差值
        /// </summary>
        public double ToleranceOfUniformityOfDifferentChannels
        {
            get { return _ToleranceOfUniformityOfDifferentChannels; }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfUniformityOfDifferentChannelsStr = "/";
                    ToleranceOfUniformityOfDifferentChannelsPercentStr = "/";
                }
                else
                {
                    // Number only, padded to UUTDecimalDigits, with neither sign nor unit.
                    ToleranceOfUniformityOfDifferentChannelsStr = Cal2.Util.DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits);
                    // Percent of span, rounded with the group's tolerance level as FSPercent.
                    ToleranceOfUniformityOfDifferentChannelsPercentStr = RoundDecimalByPressureAccuracy(value / Math.Abs(ChannelGroupInfo.InputSignalURV.Value - ChannelGroupInfo.InputSignalLRV.Value) * 100, new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = this.ChannelGroupInfo.ToleranceLevelSelectedItem });
                }
                SetPropertyValue<double>(ref _ToleranceOfUniformityOfDifferentChannels, value, "ToleranceOfUniformityOfDifferentChannels");
            }
        }

        /// <summary>
        /// 不同通道间侧出值的偏差容差值
        /// </summary>
        public string ToleranceOfUniformityOfDifferentChannelsStr
        {
            get { return _ToleranceOfUniformityOfDifferentChannelsStr; }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfUniformityOfDifferentChannelsStr, value, "ToleranceOfUniformityOfDifferentChannelsStr");
            }
        }

        /// <summary>
        /// 不同通道间侧出值的偏差容差值
        /// </summary>
        public string ToleranceOfUniformityOfDifferentChannelsPercentStr
        {
            get { return _ToleranceOfUniformityOfDifferentChannelsPercentStr; }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfUniformityOfDifferentChannelsPercentStr, value, "ToleranceOfUniformityOfDifferentChannelsPercentStr");
            }
        }

        /// <summary>
        /// 超压记录
        /// </summary>
        public List<OverPressureInfo> OverPressureRecord
        {
            get { return _OverPressureRecord; }
            set
            {
                SetPropertyValue<List<OverPressureInfo>>(ref _OverPressureRecord, value, () => OverPressureRecord);
            }
        }

        /// <summary>
        /// 示值误差是否合格
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set
            {
                // Starts true. CalculateAllChannelsData sets it, and SetIsCalibrationDataPass
                // reads it.
                SetPropertyValue<bool>(ref _IsReadingErrorPass, value, "IsReadingErrorPass");
            }
        }

        /// <summary>
        /// 回程误差是否合格
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                // Starts true. CalculateAllChannelsData sets it; an item marked NotCalibration is
                // ignored in the overall verdict.
                SetPropertyValue<bool>(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
            }
        }

        /// <summary>
        /// 不同通道间侧出值的偏差是否合格
        /// </summary>
        public bool IsUniformityOfDifferentChannelsPass
        {
            get { return _IsUniformityOfDifferentChannelsPass; }
            set
            {
                // Starts true. CalculateUniformityOfDifferentChannels sets it.
                SetPropertyValue<bool>(ref _IsUniformityOfDifferentChannelsPass, value, "IsUniformityOfDifferentChannelsPass");
            }
        }

        /// <summary>
        /// 判定该校准数据是否合格
        /// </summary>
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set
            {
                // Written only by SetIsCalibrationDataPass when the data is valid. Otherwise it
                // keeps its previous value.
                SetPropertyValue<bool>(ref _isCalibrationDataPass, value, "IsCalibrationDataPass");
            }
        }

        /// <summary>
        /// 判定该校准数据是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set
            {
                // Mirrors IsCalibrationDataPass as a status. Clear resets it to Unknown, and
                // invalid data sets it to InCalibration.
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true);
            }
        }

        public void SetIsCalibrationDataPass()
        {
            // The verdict is only formed when IsValidData passes, meaning at least one item is
            // calibrated and, if reading error is calibrated, every channel holds valid data.
            if (IsValidData())
            {
                // The overall verdict requires all three item flags to be true. An item set to
                // NotCalibration is not counted, whatever its flag holds.
                this.IsCalibrationDataPass = (IsHysteresisErrorPass || TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration) && (IsReadingErrorPass || TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) && (IsUniformityOfDifferentChannelsPass || TestItemOfUniformityOfDifferentChannels == CalibrationRecordTestItemStatus.NotCalibration);
                // Example: hysteresis flag false but its status NotCalibration, reading error flag
                // true, uniformity flag true: the result is true, giving Pass.
                if (this.IsCalibrationDataPass)
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                // Invalid data leaves IsCalibrationDataPass untouched and reports only that the
                // record is still in calibration.
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        /// <summary>
        /// 压力扫描阀当前通道打表测试数据
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PressureScannerSetPointData> _PressureData;

        /// <summary>
        /// 压力扫描阀当前通道打表测试数据
        /// </summary>
        public ObservableCollection<PressureScannerSetPointData> PressureData
        {
            // Rows per cycle, stroke and point, each holding a reference value and one reading
            // slot per checked channel. They are NonSerialized, so InitilizeProfile must rebuild
            // them.
            get { return _PressureData; }
            set
            {
                SetPropertyValue<ObservableCollection<PressureScannerSetPointData>>(ref _PressureData, value, () => PressureData);
            }
        }

        /// <summary>
        /// 分组打表测试数据集合
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// 分组打表测试数据集合
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            // A grouped view over PressureData keyed on "CycleNumber", rebuilt by
            // InitilizeGroupedTestDataList. It is NonSerialized.
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue<ListCollectionView>(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        /// <summary>
        /// 所有选中通道的扫描测量值与最终计算结果
        /// </summary>
        private ObservableCollection<PressureScannerChannelTestData> _ChannelsTestData;

        /// <summary>
        /// 所有选中通道的扫描测量值与最终计算结果
        /// </summary>
        public ObservableCollection<PressureScannerChannelTestData> ChannelsTestData
        {
            // One record per checked channel, in channel-list order. Unlike PressureData, this
            // collection is not marked NonSerialized.
            get { return _ChannelsTestData; }
            set
            {
                SetPropertyValue<ObservableCollection<PressureScannerChannelTestData>>(ref _ChannelsTestData, value, () => ChannelsTestData);
            }
        }

        /// <summary>
        /// One summary per profile set point holding the cross-channel max, min and spread.
        /// InitilizeProfile creates empty placeholders, CalculateUniformityOfDifferentChannels
        /// rebuilds the list with values, and Clear sets it to null.
        /// </summary>
        private ObservableCollection<PressureScannerSetPointFinalResult> _SetPointFinalResult = null;

        public ObservableCollection<PressureScannerSetPointFinalResult> SetPointFinalResult
        {
            get { return _SetPointFinalResult; }
            set
            {
                SetPropertyValue<ObservableCollection<PressureScannerSetPointFinalResult>>(ref _SetPointFinalResult, value, () => SetPointFinalResult);
            }
        }

        #region Public Method

        /// <summary>
        /// 计算各设定点的容差值
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            // Tolerances are computed only while reading error is actually being calibrated.
            // Neither NotCalibration nor Unknown qualifies.
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration && this.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Tolerance is the span times the tolerance level percent. Example: URV 100, LRV
                // 0, level 0.25 gives 100 × 0.25 × 0.01 = 0.25.
                ToleranceOfReading = Math.Abs(ChannelGroupInfo.InputSignalURV.Value - ChannelGroupInfo.InputSignalLRV.Value) * ChannelGroupInfo.ToleranceLevelSelectedItem * 0.01;

                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
                {
                    // Hysteresis uses the same magnitude as the reading tolerance. When hysteresis
                    // is not calibrated it becomes NaN, so its strings show "/".
                    ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
                }
                else
                {
                    ToleranceOfHysteresisError = double.NaN;
                }

                // Uniformity shares the reading tolerance regardless of its own status.
                // CalculateUniformityOfDifferentChannels compares each set point's spread against
                // it.
                ToleranceOfUniformityOfDifferentChannels = Math.Abs(ToleranceOfReading);
            }
            else
            {
                // The chained assignment runs right to left, so ToleranceOfReading is set first.
                // All three end up NaN, which writes "/" into their display strings.
                ToleranceOfHysteresisError = ToleranceOfUniformityOfDifferentChannels = ToleranceOfReading = double.NaN;
            }
        }

        /// <summary>
        /// 初始化打表数据
        /// </summary>
        public override void Initialize()
        {
            // Resets all results and statuses before the grid is rebuilt.
            Clear();

            // Reads ChannelGroupInfo.UUTResolution, so the channel group must already be assigned.
            this.InitializeDecimalDigits();

            // A global method of Default defers to the pressure-scanner specific setting. Any
            // other global value overrides it.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Default ? GlobalParam.Instance.PressureScanner.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            // Recreates PressureData, ChannelsTestData and SetPointFinalResult from the profile.
            // The grouped view below needs PressureData to exist first.
            this.InitilizeProfile();
            this.InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// 初始化校准曲线信息
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue = true)
        {
            // Starts each rebuilt profile with reading error and the overall result both in
            // calibration.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            // The collections are replaced, not cleared, so any readings already entered are
            // discarded.
            PressureData = new ObservableCollection<PressureScannerSetPointData>();
            ChannelsTestData = new ObservableCollection<PressureScannerChannelTestData>();
            SetPointFinalResult = new ObservableCollection<PressureScannerSetPointFinalResult>();

            if (Profile != null && Profile.Points != null)
            {
                TestStroke[] strokes = new TestStroke[] { TestStroke.Up, TestStroke.Down };

                int pCount = Profile.Points.Count;

                // Loop order is cycle, then up and down stroke, then point, so PressureData holds
                // Cycles × 2 × Points rows. Example: 3 points and 2 cycles give 12 rows.
                for (int cyclIndex = 0; cyclIndex < Profile.Cycles; cyclIndex++)
                {
                    for (int i = 0; i < strokes.Length; i++)
                    {
                        TestStroke s = strokes[i];

                        for (int pointIndex = 0; pointIndex < pCount; pointIndex++)
                        {
                            double p = Profile.Points[pointIndex].SetPoint;
                            int seqNumber = pointIndex + 1;
                            // Up rows use profile order with sequence numbers 1…n. Down rows walk
                            // the points backwards with n+1…2n. Example with n = 3: down
                            // pointIndex 0 takes Points[2] and gets sequence 4.
                            if (s == TestStroke.Down)
                            {
                                p = Profile.Points[pCount - pointIndex - 1].SetPoint;
                                seqNumber = pointIndex + pCount + 1;
                            }

                            CalibrationPointInfo cpInfo = new CalibrationPointInfo
                            {
                                SequenceNumber = seqNumber,
                                Unit = ChannelGroupInfo.InputSignalUnitObject.Name,
                                SetPoint = p
                            };

                            // Each row records its cycle, stroke and sequence number.
                            // TestDataConverter finds rows again by these three fields.
                            PressureScannerSetPointData pData = new PressureScannerSetPointData(this, cpInfo);
                            pData.CycleIndex = cyclIndex;
                            pData.SequenceNumber = seqNumber;
                            pData.Stroke = s;
                            pData.UUTData = new ObservableCollection<PressureScannerChannelData>();

                            // Adds one reading slot per checked channel, in channel-list order.
                            // TestDataConverter relies on slot j belonging to ChannelsTestData[j].
                            foreach (PressureScannerChannelInfo channel in ChannelGroupInfo.Channels)
                            {
                                if (!channel.IsChecked)
                                    continue;
                                pData.UUTData.Add(
                                    new PressureScannerChannelData
                                    {
                                        ChannelNumber = channel.ChannelNumber
                                    }
                                );
                            }
                            PressureData.Add(pData);
                        }
                    }
                }

                // 对当前校准曲线的设定点进行四舍五入处理
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);

                // 创建每个通道测试数据集合
                foreach (PressureScannerChannelInfo channel in ChannelGroupInfo.Channels)
                {
                    // Uses the same IsChecked filter and order as the row slots above, which keeps
                    // the channel indexes aligned.
                    if (!channel.IsChecked)
                        continue;

                    PressureScannerChannelTestData channelPsData = new PressureScannerChannelTestData(channel.ChannelNumber, this);
                    ChannelsTestData.Add(channelPsData);
                }

                // One placeholder summary per profile point, numbered from 1, with no values until
                // CalculateUniformityOfDifferentChannels replaces the list.
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    PressureScannerSetPointFinalResult finalResult = new PressureScannerSetPointFinalResult { TestData = this, SetPoint = Profile.Points[i].SetPoint, CalibrationPoint = Profile.Points[i], SequenceNumber = i + 1 };

                    SetPointFinalResult.Add(finalResult);
                }
            }
        }

        /// <summary>
        /// 初始化小数点保留位数
        /// </summary>
        public void InitializeDecimalDigits()
        {
            // Display precision follows the UUT resolution, and reference values keep one more
            // digit than the UUT.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(ChannelGroupInfo.UUTResolution.Value);
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
        }

        /// <summary>
        /// 初始化打表数据列表信息
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            // Does nothing until InitilizeProfile has created PressureData.
            if (this.PressureData == null)
                return;
            // Groups the rows by "CycleNumber" for display.
            GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(this.PressureData, "CycleNumber");
        }

        /// <summary>
        /// 清除相关数据
        /// </summary>
        public override void Clear()
        {
            // Resets the overall status and result and empties the no-pass text before the item
            // values are cleared.
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            // Assigning NaN sends every numeric setter down its "/" path, which needs no channel
            // group.
            MaxReadingError = MaxHysteresisError = MaxUniformityOfDifferentChannels = double.NaN;
            ToleranceOfReading = ToleranceOfHysteresisError = ToleranceOfUniformityOfDifferentChannels = double.NaN;
            ChannelNameOfMaxReadingError = ChannelNameOfMaxHysteresisError = SetPointOfMaxUniformityOfDifferentChannels = "/";

            // 打表数据清空
            if (this.PressureData != null)
            {
                // Existing rows and channel records are emptied in place, so the grid size and the
                // channel list are kept.
                foreach (PressureScannerSetPointData p in this.PressureData)
                {
                    p.ClearTestData();
                }
            }

            if (this.ChannelsTestData != null)
            {
                foreach (PressureScannerChannelTestData channelData in this.ChannelsTestData)
                {
                    channelData.Clear();
                }
            }
            // Leaves the summary list null. Calculate recreates it when uniformity is evaluated,
            // and GetUncertaintyModelID copes with null through null-conditional access.
            SetPointFinalResult = null;
        }
        #endregion

        #region 基本方法实现
        /// <summary>
        /// 判断测试数据是否有效
        /// </summary>
        /// <returns>true:测试数据有效,false:测试数据无效</returns>
        public override bool IsValidData()
        {
            // If all three items are NotCalibration, there is nothing to evaluate and the data
            // counts as invalid.
            int notCalCount = this.TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (this.TestItemStatusList.Count == notCalCount)
                return false;

            bool isValid = true;
            // Only a calibrated reading-error item requires channel data. With it off, any other
            // combination counts as valid here.
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // An empty or missing channel list is invalid. The loop below then has nothing to
                // check.
                if (this.ChannelsTestData == null || this.ChannelsTestData.Count == 0)
                {
                    isValid = false;
                }

                if (this.ChannelsTestData != null)
                {
                    foreach (PressureScannerChannelTestData spData in this.ChannelsTestData)
                    {
                        // Re-attaches the back-reference before each channel validates itself,
                        // then stops at the first invalid channel.
                        spData.TestData = this;
                        if (!spData.IsValidData())
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// 测试数据判断
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            StringBuilder noPassContent = new System.Text.StringBuilder();

            // Clears previous maxima, tolerances and channel names so nothing stale survives when
            // an item is skipped below.
            this.MaxReadingError = this.MaxHysteresisError = this.MaxUniformityOfDifferentChannels = double.NaN;
            this.ToleranceOfReading = this.ToleranceOfHysteresisError = this.ToleranceOfUniformityOfDifferentChannels = double.NaN;
            this.ChannelNameOfMaxReadingError = this.ChannelNameOfMaxHysteresisError = this.SetPointOfMaxUniformityOfDifferentChannels = "/";

            // Tolerances must exist before the item calculations, because the pass tests and
            // failure messages read them.
            this.CalculateToleranceOfPressureData();

            #region 示值误差测试数据计算
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Evaluates per-channel reading error and hysteresis, and collects their no-pass
                // text.
                noPassContent.AppendLine(CalculateAllChannelsData());
            }
            #endregion

            #region [ 不同通道间侧出值的偏差测试数据计算
            if (this.TestItemOfUniformityOfDifferentChannels != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Evaluates the cross-channel spread per set point, and appends its no-pass text.
                noPassContent.AppendLine(CalculateUniformityOfDifferentChannels());
            }
            #endregion

            // Runs after both item calculations, so the per-item pass flags are current.
            this.SetIsCalibrationDataPass();
            this.NoPassContent = noPassContent.ToString();

            // 判断测试项目中是否有设定为校准中的设定点或未校准的设定点
            // （返回false的情况2：仅当所有测试项目中都没有设定为“校准中”的设定点，这条测试记录的测试结果才有效，设置测试项目的结果并返回true表示该条测试结果有效）
            var inCalibrationCount = TestItemStatusList.Count(b => b == CalibrationRecordTestItemStatus.InCalibration);
            // Example: invalid channel data leaves reading error InCalibration, so Calculate
            // returns false with TestResult InCalibration.
            if (inCalibrationCount > 0)
            {
                TestResult = CalibrationRecordTestItemStatus.InCalibration;
                return false;
            }

            // 判断测试项目中是否全部合格
            bool allPass = TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);

            // Example: statuses Pass, NotCalibration, Pass give Pass. Any UnPass gives UnPass.
            if (allPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            // True only when every item is Pass or NotCalibration.
            return allPass;
        }

        /// <summary>
        /// 将设定点的打表数据赋值到相应的变量中
        /// </summary>
        public override void AssignmentData()
        {
            // Each channel moves its own stored data into its variables. Nothing is done when the
            // list is null.
            if (ChannelsTestData != null)
            {
                foreach (PressureScannerChannelTestData channelData in this.ChannelsTestData)
                {
                    channelData.AssignmentData();
                }
            }
        }

        /// <summary>
        /// 应用带数量符号处理的实测最大示值误差
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            // Applies the numeric-symbol processing only when the handler reports it can process.
            if (this.MaxReadingErrorSymbolHandler.CanProcess(null))
            {
                this.MaxReadingErrorSymbolHandler.Process(null);
            }
        }

        /// <summary>
        /// 判断自身合格性，并返回判定结果
        /// </summary>
        /// <returns>自身是否合格</returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // 判断测试项目中是否有不合格项目
            bool hasFail = false;
            // Unlike Calculate, any status other than NotCalibration or Pass counts as a failure
            // here, including InCalibration and Unknown.
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    hasFail = true;
                    break;
                }
            }

            // Example: statuses Pass, InCalibration, NotCalibration give UnPass.
            TestResult = hasFail ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

            return TestResult;
        }

        /// <summary>
        /// 获取不合格数据内容
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Returns the text built by the last Calculate run, or the empty text left by Clear.
            return NoPassContent;
        }

        /// <summary>
        /// 数据映射
        /// </summary>
        public override void DataMapping()
        {
            if (ChannelsTestData != null)
            {
                foreach (PressureScannerChannelTestData channelData in this.ChannelsTestData)
                {
                    // Re-attaches the back-reference before each channel maps its data.
                    channelData.TestData = this;
                    channelData.DataMapping();
                }
            }
        }
        #endregion

        #region 每通道数据处理方法
        /// <summary>
        /// 计算各通道的示值误差和回程误差
        /// </summary>
        /// <returns>示值误差测量数据汇总信息</returns>
        public string CalculateAllChannelsData()
        {
            StringBuilder noPassContent = new StringBuilder();

            // Every channel must pass its own IsValidData. A null or empty list makes the whole
            // evaluation invalid.
            bool isValid = ChannelsTestData != null && ChannelsTestData.Count > 0 && ChannelsTestData.All(spData => spData.IsValidData());

            if (isValid)
            {
                foreach (PressureScannerChannelTestData channelData in this.ChannelsTestData)
                {
                    // Each channel computes its own maxima and pass flags first. The group results
                    // below only combine them.
                    channelData.TestData = this;
                    channelData.Calculate();
                }

                // 判断示值误差是否合格
                if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
                {
                    // Per-channel flags decide the verdict, and per-channel maxima are reduced to
                    // one group value by GetAbsMaxValue.
                    List<bool> channelReadingErrorResults = this.ChannelsTestData.Select(channel => channel.IsReadingErrorPass).ToList();
                    List<double> channelReadingErrors = this.ChannelsTestData.Select(channel => channel.MaxReadingError).ToList();
                    bool hasMaxValue = false;
                    MaxReadingError = PressureDataCalculator.GetAbsMaxValue(channelReadingErrors, ref hasMaxValue);
                    // The symbol handler is enabled and applied only when GetAbsMaxValue reports
                    // through hasMaxValue that it found a maximum.
                    if (hasMaxValue)
                    {
                        MaxReadingErrorSymbolHandler.IsAvailable = true;
                        MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                    }

                    // Passes only if every channel passes. On a pass the channel name shows "/".
                    if (channelReadingErrorResults.All(res => res))
                    {
                        TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                        IsReadingErrorPass = true;
                        ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                        ChannelNameOfMaxReadingError = "/";
                    }
                    else
                    {
                        TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                        IsReadingErrorPass = false;
                        ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;

                        // Finds the channels whose maximum equals the group value exactly. Several
                        // matches are joined with ", ".
                        var maxReadingErrorChannels = this.ChannelsTestData.Where(channel => channel.MaxReadingError == MaxReadingError).Select(channel => channel.ChannelName).ToList();
                        if (maxReadingErrorChannels != null && maxReadingErrorChannels.Count > 0)
                        {
                            this.ChannelNameOfMaxReadingError = string.Join(", ", maxReadingErrorChannels);
                        }
                    }
                }

                // 判断回程误差是否合格
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
                {
                    // The list named channelReadingErrorResults here holds each channel's
                    // IsHysteresisErrorPass.
                    List<bool> channelReadingErrorResults = this.ChannelsTestData.Select(channel => channel.IsHysteresisErrorPass).ToList();
                    List<double> channelHysteresisErrors = this.ChannelsTestData.Select(channel => channel.MaxHysteresisError).ToList();
                    // No hasMaxValue flag is used, so the symbol handler is not involved for
                    // hysteresis.
                    MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(channelHysteresisErrors);

                    if (channelReadingErrorResults.All(res => res))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                        IsHysteresisErrorPass = true;
                        HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                        ChannelNameOfMaxHysteresisError = "/";
                    }
                    else
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                        IsHysteresisErrorPass = false;
                        HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxHysteresisErrorStr;

                        // Channels whose hysteresis maximum equals the group value exactly;
                        // several names are joined with ", ".
                        var maxHysteresisErrorChannels = this.ChannelsTestData.Where(channel => channel.MaxHysteresisError == MaxHysteresisError).Select(channel => channel.ChannelName).ToList();
                        if (maxHysteresisErrorChannels != null && maxHysteresisErrorChannels.Count > 0)
                        {
                            this.ChannelNameOfMaxHysteresisError = string.Join(", ", maxHysteresisErrorChannels);
                        }
                    }
                }

                // Concatenates each channel's own no-pass text, in channel order.
                foreach (PressureScannerChannelTestData channelData in this.ChannelsTestData)
                {
                    noPassContent.Append(channelData.NoPassContent);
                }
            }
            else
            {
                // Invalid data puts reading error back in calibration, and hysteresis too unless
                // it is NotCalibration. The uniformity status is not touched here.
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                // The numeric results stay NaN from Calculate's reset, so only the messages need
                // the "/" marker.
                ReadingErrorResultMessage = HysteresisErrorResultMessage = "/";
            }

            return noPassContent.ToString();
        }

        /// <summary>
        /// 计算不同通道间侧出值的偏差
        /// </summary>
        /// <returns>返回不同通道间侧出值的偏差评定结论</returns>
        public string CalculateUniformityOfDifferentChannels()
        {
            StringBuilder noPassContent = new StringBuilder();

            bool isValid = false;

            if (this.ChannelsTestData != null)
            {
                // Needs every channel valid both in general and for uniformity data.
                isValid = this.IsValidUniformityOfDifferentChannelsData();
            }

            if (isValid)
            {
                // Replaces the placeholders from InitilizeProfile with freshly computed summaries.
                SetPointFinalResult = new ObservableCollection<PressureScannerSetPointFinalResult>();

                if (Profile != null && Profile.Points != null)
                {

                    for (int i = 0; i < Profile.Points.Count; i++)
                    {
                        double sp = Profile.Points[i].SetPoint;
                        var mucData = new List<double>();
                        var lucData = new List<double>();

                        foreach (var channelTestData in this.ChannelsTestData)
                        {
                            // A channel's result for this set point is matched by exact equality
                            // of the set-point value.
                            var finalResult = channelTestData.PressureDataFinalResult.FirstOrDefault(p => p.SetPoint == sp);
                            if (finalResult != null)
                            {
                                // NaN readings are skipped, so a channel missing data at this
                                // point does not distort the max or min.
                                if (!double.IsNaN(finalResult.MaxUUTValue))
                                    mucData.Add(finalResult.MaxUUTValue);
                                if (!double.IsNaN(finalResult.MinUUTValue))
                                    lucData.Add(finalResult.MinUUTValue);
                            }
                        }

                        // Enumerable.Max and Min throw InvalidOperationException on an empty list.
                        // At least one channel therefore needs a non-NaN reading at every profile
                        // point.
                        var max = mucData.Max();
                        var min = lucData.Min();

                        // Uniformity is the spread between the highest and lowest channel reading
                        // at this set point, in input-signal units. Example: max 10.02, min 9.98
                        // gives 10.02-9.98 = 0.04.
                        double uoc = max - min;
                        // Strict less-than: with a tolerance of 0.1, a spread of 0.04 passes but
                        // exactly 0.1 fails.
                        bool isPass = uoc < ToleranceOfUniformityOfDifferentChannels;

                        // The summary keeps the point's position (i + 1), its extremes, the spread
                        // and the verdict.
                        PressureScannerSetPointFinalResult finalResult1 = new PressureScannerSetPointFinalResult
                        {
                            TestData = this,
                            SetPoint = sp,
                            CalibrationPoint = Profile.Points[i],
                            SequenceNumber = i + 1,
                            MaxUUTValue = max,
                            MinUUTValue = min,
                            UniformityOfDifferentChannels = uoc,
                            IsUniformityOfDifferentChannelsPass = isPass
                        };

                        if (!isPass)
                        {
                            // A throwaway UnPass item, used only to get its localized status text
                            // through GetCalItemSettingTxt.
                            TestResultItemWithBool uofDcWithCode = new TestResultItemWithBool("UniformityOfDifferentChannels")
                            {
                                TestItemStatus = CalibrationRecordTestItemStatus.UnPass
                            };
                            // The allowed value is printed as the raw double, while the actual
                            // value uses the summary's formatted string.
                            noPassContent.AppendLine(
                                string.Format(
                                    "{0} - {1} : {2}——{3} : {4}    ; {5} : {6}",
                                LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT") + (i + 1).ToString(),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_UNIFORMITYOFDIFFERENTCHANNELS"),
                                GetCalItemSettingTxt(uofDcWithCode, true),
                                LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"),
                                ToleranceOfUniformityOfDifferentChannels,
                                LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALVALUE"),
                                finalResult1.UniformityOfDifferentChannelsString));
                        }

                        SetPointFinalResult.Add(finalResult1);
                    }

                    // SequencingService renumbers the summaries once the whole list is built.
                    SequencingService.SetCollectionSequence(SetPointFinalResult);
                }

                #region 判断不同通道间侧出值的偏差是否合格

                // The item verdict is set only when uniformity is actually being calibrated.
                if (TestItemOfUniformityOfDifferentChannels != CalibrationRecordTestItemStatus.NotCalibration && TestItemOfUniformityOfDifferentChannels != CalibrationRecordTestItemStatus.Unknown)
                {
                    List<bool> ucs = SetPointFinalResult.Select(s => s.IsUniformityOfDifferentChannelsPass).ToList<bool>();
                    List<double> resultValues = SetPointFinalResult.Select(s => s.UniformityOfDifferentChannels).ToList<double>();

                    // The largest spread over all set points becomes the reported maximum.
                    MaxUniformityOfDifferentChannels = PressureDataCalculator.GetAbsMaxValue(resultValues);

                    // Passes only if every set point passes. On a pass the set-point field shows
                    // "/".
                    if (ucs.All(res => res))
                    {
                        TestItemOfUniformityOfDifferentChannels = CalibrationRecordTestItemStatus.Pass;
                        IsUniformityOfDifferentChannelsPass = true;
                        UniformityOfDifferentChannelsResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                        SetPointOfMaxUniformityOfDifferentChannels = "/";
                    }
                    else
                    {
                        TestItemOfUniformityOfDifferentChannels = CalibrationRecordTestItemStatus.UnPass;
                        IsUniformityOfDifferentChannelsPass = false;
                        UniformityOfDifferentChannelsResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE") + ":" + ToleranceOfUniformityOfDifferentChannelsStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALVALUE") + ":" + MaxUniformityOfDifferentChannelsStr;

                        // 获取所有最大值的Index
                        var maxValueSetpPoints = SetPointFinalResult.Where(s => s.UniformityOfDifferentChannels == MaxUniformityOfDifferentChannels).Select(s => s.SetPoint).ToList();
                        if (maxValueSetpPoints != null && maxValueSetpPoints.Count > 0)
                        {
                            // Each matching set point is written with its input-signal unit, and
                            // the entries are joined with "," without a space.
                            var domains = maxValueSetpPoints.Select(s => string.Format("{0}{1}", s, this.ChannelGroupInfo.InputSignalUnitObject)).ToList();
                            this.SetPointOfMaxUniformityOfDifferentChannels = string.Join(",", domains);
                        }
                    }
                }

                #endregion
            }
            else
            {
                // Invalid data only resets the message. The uniformity status and maximum keep
                // whatever Calculate left.
                UniformityOfDifferentChannelsResultMessage = "/";
            }

            return noPassContent.ToString();
        }

        /// <summary>
        /// 判断不同通道间侧出值的偏差数据是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsValidUniformityOfDifferentChannelsData()
        {
            // Null or empty channel data is invalid. Otherwise the first channel failing either
            // check makes the whole set invalid.
            if (this.ChannelsTestData == null || this.ChannelsTestData.Count == 0)
                return false;
            else
            {
                foreach (var channelData in this.ChannelsTestData)
                {
                    if (!channelData.IsValidData() || !channelData.ValidUniformityOfDifferentChannelsData())
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 将打表数据转换为每通道的打表数据
        /// </summary>
        /// <returns>转换是否成功</returns>
        public bool TestDataConverter()
        {
            // Copies the row readings into the per-channel records. Nothing happens unless both
            // collections exist.
            if (this.PressureData != null && this.ChannelsTestData != null)
            {
                TestStroke[] strokes = new TestStroke[] { TestStroke.Up, TestStroke.Down };

                // Profile is dereferenced directly, so it must be set whenever both collections
                // exist.
                int pCount = this.Profile.Points.Count;

                for (int cyclIndex = 0; cyclIndex < this.Profile.Cycles; cyclIndex++)
                {
                    foreach (TestStroke currentStroke in strokes)
                    {
                        for (int pointIndex = 0; pointIndex < pCount; pointIndex++)
                        {
                            int pointSequenceNumber = pointIndex + 1;

                            if (currentStroke == TestStroke.Down)
                            {
                                // Down rows are numbered backwards. With pCount 3, pointIndex 0
                                // maps to 6, 1 to 5 and 2 to 4, the rows that InitilizeProfile
                                // filled with the same profile point.
                                pointSequenceNumber = 2 * pCount - pointIndex;
                            }

                            // A row is identified by sequence number, stroke and cycle together.
                            // Rows not found are skipped.
                            var pData = this.PressureData.FirstOrDefault(p => p.SequenceNumber == pointSequenceNumber && p.Stroke == currentStroke && p.CycleIndex == cyclIndex);
                            if (pData != null && pData.UUTData != null)
                            {
                                for (int j = 0; j < this.ChannelsTestData.Count; j++)
                                {
                                    // Each channel record is keyed on the up-stroke numbering
                                    // (pointIndex + 1), so both strokes of one point land in the
                                    // same record.
                                    var rs = this.ChannelsTestData[j].PressureData.FirstOrDefault(p => p.CycleIndex == cyclIndex && p.SequenceNumber == pointIndex + 1);
                                    if (rs != null)
                                    {
                                        if (currentStroke == TestStroke.Up)
                                        {
                                            rs.AscRefValue = pData.RefValue;
                                            // UUTData[j] is positional and relies on row slots and
                                            // ChannelsTestData following the same checked-channel
                                            // order.
                                            rs.AscUUTValue = pData.UUTData[j].UUTValue;
                                        }
                                        else if (currentStroke == TestStroke.Down)
                                        {
                                            rs.DescRefValue = pData.RefValue;
                                            rs.DescUUTValue = pData.UUTData[j].UUTValue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Always reports success, whether or not any row or channel matched.
            return true;
        }

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // Uses the same span × level × 0.01 as CalculateToleranceOfPressureData and ignores
            // spData, so every set point gets one tolerance.
            return Math.Abs(ChannelGroupInfo.InputSignalURV.Value - ChannelGroupInfo.InputSignalLRV.Value) * ChannelGroupInfo.ToleranceLevelSelectedItem * 0.01;
        }

        /// <summary>
        /// Per-set-point hooks are empty here. Evaluation runs over the whole channel group in
        /// Calculate.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // Every set point is accepted individually; validity is judged by IsValidData instead.
            return true;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Reports success without computing anything. Results come from Calculate.
            return true;
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> dataCollection = new ObservableCollection<SingleGroupRepeatabiletyData>();

            // 获取第一个符合条件的设定点
            List<PressureScannerSetPointData> sds2 = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (sds2 == null)
            {
                var firstPressure = this.PressureData.FirstOrDefault().SetPoint;
                sds2 = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == firstPressure).ToList();
            }

            // 重复次数等于Cycles * Strokes = Cycles * 2
            int times = this.Profile.Cycles * 2;
            // The group takes Cycles × 2 as the repeat count and UUTDecimalDigits as precision.
            SingleGroupRepeatabiletyData srd = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, times, UUTDecimalDigits);
            srd.Datas = new ObservableCollection<SetPointDataValue>();

            // The data source chooses between UUT readings and reference values.
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // 重复性计算数据
            foreach (PressureScannerSetPointData item in sds2)
            {
                // FromData adds every channel's reading from each matching row. Example: 2 cycles,
                // 4 channels and the point once per stroke give 4 rows, so 16 values while times
                // is 4.
                if (dataSource == TypeAComponentDataSource.FromData)
                {
                    foreach (PressureScannerChannelData spDataValue in item.UUTData)
                    {
                        srd.Datas.Add(new SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = spDataValue.UUTValue });
                    }
                }
                else if (dataSource == TypeAComponentDataSource.FromRefData)
                {
                    // FromRefData adds one reference value per matching row at
                    // ReferenceDecimalDigits, giving 4 values in the same example.
                    srd.Datas.Add(new SetPointDataValue() { DecimalDigits = ReferenceDecimalDigits, Value = item.RefValue });
                }
            }

            dataCollection.Add(srd);

            return dataCollection;
        }
        #endregion

        #region 不确定度相关
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Takes the first summary's model ID whatever the item type or set point. The result
            // is null when the list is null or empty.
            return this.SetPointFinalResult?.FirstOrDefault()?.UncertaintyModelID;
        }
        #endregion
    }
}
