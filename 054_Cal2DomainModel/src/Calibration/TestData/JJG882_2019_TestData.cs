/*
 * Holds one pressure transmitter verification record: the pass/fail states of the four manual
 * check items, the round-trip set-point readings, the static pressure zero test, and the derived
 * tolerances, maximum errors and their display strings. Initialize clears results, takes digit
 * counts and the calculation method from the UUT info and global settings, then builds one
 * set-point row per profile point and cycle and groups the rows by cycle. Calculate first derives
 * the reading and hysteresis tolerances, then judges each manual item, then the set points through
 * CalculateAllSetpoints and CalculateAllSetpointsError, then the static pressure item, and finally
 * folds every status into TestResult and NoPassContent. Most numeric setters also rewrite paired
 * string properties and use "/" for NaN, so bound views get text rather than a raw number. The
 * per-point summaries in PressureDataFinalResult also feed the uncertainty and historical error
 * overrides at the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Linq.Expressions;
using System;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Serialization;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Utils.TestData;
using Cal2.DomainModel.HistoricalError;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;

using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 静压变送器的数据存储
    /// </summary>
    [Serializable]
    public class JJG882_2019_TestData : TestDataBase
    {
        #region 成员变量
        /// <summary>
        /// 检定项目为外观检查时的结果
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;

        /// <summary>
        /// 检定项目为密封性检查时的结果
        /// </summary>
        private TestResultItemWithBool _TestItemOfTightnessWithCode;

        /// <summary>
        /// 检定项目为绝缘绝缘电阻时的结果
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistanceWithCode;

        /// <summary>
        /// 绝缘电阻的判定标准值
        /// </summary>
        private const int TOLERANCE_OF_INSULATION_RESISTANCE_VALUE = 20; // 判定标准

        /// <summary>
        /// 检定项目为绝缘强度时的结果
        /// </summary>
        private TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;

        /// <summary>
        /// 压力变送器检定点数据
        /// </summary>
        [SerializationCustomMethod("SerializedPressureData", "DeserializedPressureData")]
        private ObservableCollection<RoundTripPressureTransmitterSetPointData> _PressureData;

        /// <summary>
        /// 进行了分组的检定点数据列表
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// 测量读数误差的最大示值
        /// </summary>
        private string _MaxReadingErrorStr;

        /// <summary>
        /// Created lazily by the MaxReadingErrorSymbolHandler getter and wired there to
        /// MaxReadingErrorStr and MaxReadingErrorPercentStr; the MaxReadingError setter turns it
        /// off and CalculateAllSetpointsError turns it back on when the maximum overruns.
        /// </summary>
        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;

        /// <summary>
        /// 测量读数误差的最大示值
        /// </summary>
        private string _MaxReadingErrorPercentStr;

        /// <summary>
        /// 回程误差的最大示值
        /// </summary>
        private string _MaxHysteresisErrorStr;

        /// <summary>
        /// 回程误差的最大示值
        /// </summary>
        private string _MaxHysteresisErrorPercentStr;

        /// <summary>
        /// 测量读数误差的最大示值参考值
        /// </summary>
        private double _ToleranceOfReading;

        /// <summary>
        /// 测量读数误差的最大示值参考值
        /// </summary>
        private string _ToleranceOfReadingStr;

        /// <summary>
        /// 测量读数误差判定标准百分比
        /// </summary>
        private string _ToleranceOfReadingPercentStr;

        /// <summary>
        /// 回程误差的最大示值参考值
        /// </summary>
        private double _ToleranceOfHysteresisError;

        /// <summary>
        /// 回程误差的最大示值参考值
        /// </summary>
        private string _ToleranceOfHysteresisErrorStr;

        /// <summary>
        /// 回程误差判定标准百分比
        /// </summary>
        private string _ToleranceOfHysteresisPercentStr;

        /// <summary>
        /// 零点数据
        /// </summary>
        private StaticPressureSetPointData _StaticPressureValue;

        /// <summary>
        /// 静压误差试验压力标准器
        /// </summary>
        private Pressure _StaticPressure;

        /// <summary>
        /// 静压误差试验压力标准器 For Binding
        /// </summary>
        private string _StaticPressureStr;

        /// <summary>
        /// 静压误差（大气压下零点压力值与静压后零点压力值之差）
        /// </summary>
        private double _MaxStaticPressureError;

        /// <summary>
        /// 静压误差（大气压下零点压力值与静压后零点压力值之差） For Binding
        /// </summary>
        private string _MaxStaticPressureErrorStr;

        /// <summary>
        /// 静压误差允许最大值
        /// </summary>
        private double _ToleranceOfStaticPressure;

        /// <summary>
        /// 允许最大变动范围零点图样值，以压力变送器的输出信号表示
        /// </summary>
        private string _ToleranceOfStaticPressureZeroStr;

        /// <summary>
        /// 过载记录，用于显示给报告填写提供参考
        /// </summary>
        private List<OverPressureInfo> _OverPressureRecord;

        /// <summary>
        /// HART代码
        /// </summary>
        public HART SelectedHARTProcessItem
        {
            get { return _SelectedHARTProcessItem; }
            set { SetPropertyValue(ref _SelectedHARTProcessItem, value); }
        }
        /// <summary>
        /// Starts as PV, but Initialize overwrites it with the UUT info's HARTProcessItem; both
        /// tolerance methods read it to choose a branch when the transmitter type ID is 10030020.
        /// </summary>
        private HART _SelectedHARTProcessItem = HART.PV;

        #endregion

        #region Public属性


        /// <summary>
        /// 检定项目为外观检查时的结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 检定项目为密封性检查时的结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfTightness = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 检定项目为绝缘绝缘电阻时的结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Only its setter has an effect: a real change of value reruns
        /// DoIsPassInsulationResistance, which copies the insulation resistance item's status into
        /// TestItemOfInsulationResistance.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 绝缘电阻值
        /// </summary>
        private double _InsulationResistanceValue = 21; // 绝缘电阻的默认值是21MΩ

        /// <summary>
        /// 检定项目为绝缘强度时的结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        #endregion

        /// <summary>
        /// Runs Initialize with no UUT info, so Initialize stops after base.Initialize and Clear
        /// and leaves PressureData unbuilt until a later Initialize call.
        /// </summary>
        public JJG882_2019_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// The base constructor receives the UUT info, profile and accuracy grades first, so
        /// Initialize can then read UUTInfo and Profile to build the set-point rows.
        /// </summary>
        public JJG882_2019_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        #region Public属性

        /// <summary>
        /// 提供全部绝缘相关试验目判定结果
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // A new list is built on every read, so adding to or changing the returned list
                // has no effect on the record; Calculate, IsPass and IsValidData each judge the
                // record from these seven statuses.
                return new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfTightness,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationStrength,
                    TestItemOfReadingError,
                    TestItemOfHysteresisError,
                    TestItemOfStaticPressure
                };
            }
        }
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // Lists only the four manual check items, leaving out reading, hysteresis and
                // static pressure, which depend on measured data rather than a direct pass/fail
                // choice.
                return new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfTightness,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationStrength
                };
            }
        }


        /// <summary>
        /// Starts as None; Initialize replaces it from GlobalParam, and CalculateSingleSetPoint
        /// only distinguishes AscAverage (nominal set point used as the reference in both
        /// directions) from every other value (measured reference values used).
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.None;
        /// <summary>
        /// 计算方法，JJG单纯使用升程，JJF使用升程和降程的平均值
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value); }
        }


        /// <summary>
        /// 是否检定读数误差
        /// </summary>
        private bool _IsCheckReadingError = false;
        /// <summary>
        /// InitialCalibrationItems sets this to true unconditionally, whatever the calibration item
        /// settings say.
        /// </summary>
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set { SetPropertyValue(ref _IsCheckReadingError, value); }
        }
        /// <summary>
        /// 是否检定回程误差
        /// </summary>
        private bool _IsCheckHysteresisError = false;
        /// <summary>
        /// Set by InitialCalibrationItems from the "HysteresisError" setting: true when that
        /// setting selects InCalibration, false for any other selected status.
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { SetPropertyValue(ref _IsCheckHysteresisError, value); }
        }

        /// <summary>
        /// 检定项目为读数误差时的结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // The cascade only runs when SetPropertyValue reports a real change; switching
                // reading error to NotCalibration also switches hysteresis to NotCalibration,
                // because hysteresis is computed from the same set-point rows and validated only
                // alongside them.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, nameof(TestItemOfReadingError), true))
                {
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                // Built anew on each read as a snapshot of TestItemOfReadingError; nothing written
                // to the returned object flows back, and CalculateAllSetpointsError uses it only
                // to fetch the item setting text for failure messages.
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = TestItemOfReadingError
                };
            }
        }
        /// <summary>
        /// 检定项目为回程误差时的结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            // Written by InitialCalibrationItems, by the reading error cascade above and by
            // CalculateAllSetpoints/CalculateAllSetpointsError when the set points are judged.
            set { SetPropertyValue(ref _TestItemOfHysteresisError, value, nameof(TestItemOfHysteresisError), true); }
        }
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                // Same snapshot pattern as TestItemOfReadingErrorWithCode, used only for the
                // hysteresis failure message.
                return new TestResultItemWithBool("HysteresisError")
                {
                    TestItemStatus = TestItemOfHysteresisError
                };
            }
        }
        /// <summary>
        /// 读数误差、回程误差的判定说明
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }
        /// <summary>
        /// 回程误差的判定说明
        /// </summary>
        public string HysteresisErrorResultMessage { get; set; }

        /// <summary>
        /// 静压误差检定项目的结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 压力变送器的检定点数据
        /// </summary>		
        [DataAugmenting("PressureDatas", "检定点数据", TableVisualType.Array, AssignmentFlag = 1)]
        public ObservableCollection<RoundTripPressureTransmitterSetPointData> PressureData
        {
            // Holds one row per profile point and cycle, created by InitilizeProfile; rows sharing
            // a SequenceNumber belong to the same profile point, which is how
            // CalculateAllSetpointsError groups them.
            get { return _PressureData; }
            set { SetPropertyValue(ref _PressureData, value); }
        }

        /// <summary>
        /// 进行了分组的检定点数据列表
        /// </summary>
        [DataAugmenting("GroupedTestDataList", "进行了分组的检定点数据列表", TableVisualType.Array)]
        public ListCollectionView GroupedTestDataList
        {
            // A view over PressureData grouped by "CycleNumber"; the backing field is not
            // serialized, so InitilizeGroupedTestDataList must rebuild it whenever PressureData is
            // replaced.
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value); }
        }

        /// <summary>
        /// 压力变送器的检定点数据
        /// </summary>		
        [DataAugmenting("PressureDatas", "检定点数据", TableVisualType.Array)]
        public ObservableCollection<SetPointFinalResult> PressureDataFinalResult
        {
            // One summary per profile point; InitilizeProfile creates them in profile order and
            // CalculateAllSetpointsError reuses them by SequenceNumber, filling the maximum
            // errors, averages and pass flags.
            get { return _PressureDataFinalResult; }
            set { _PressureDataFinalResult = value; }
        }
        private ObservableCollection<SetPointFinalResult> _PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();

        /// <summary>
        /// 压力变送器的检定结果：测量读数误差的最大示值
        /// </summary>
        private double _MaxReadingError = double.NaN;
        [DataAugmenting("MaxReadingError", "测量读数误差的最大示值", TableVisualType.Property)]
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // Switched off before every new value so an earlier overrun state does not carry
                // over; CalculateAllSetpointsError enables it again after assigning the new
                // maximum, which is why that method sets the value first.
                MaxReadingErrorSymbolHandler.IsAvailable = false;
                if (double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    // The percentage divides by the absolute output span: with an output of 4 to
                    // 20 the span is 16, so a maximum error of 0.032 becomes 0.032 / 16 * 100 =
                    // 0.2 percent, rounded to two digits; a zero span gives an infinite or NaN
                    // result from double division rather than an exception.
                    var uutInfo = UUTInfo as PressureTransmitterInfo;
                    MaxReadingErrorStr = GetBindingValueWithPlusSign(value, UUTDecimalDigits, uutInfo.GetOutputSignalUnit());
                    double range = GetOutputRange();
                    MaxReadingErrorPercentStr = DecimalDigitsRound.Round(value / Math.Abs(range) * 100, 2);
                }
                // The string properties are written before the backing field, so anything reacting
                // to MaxReadingErrorStr still sees the old MaxReadingError at that moment.
                SetPropertyValue(ref _MaxReadingError, value);
            }
        }

        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value); }
        }

        [DataAugmenting("MaxReadingErrorSymbolHandler", "MaxReadingErrorSymbolHandler", TableVisualType.Property)]
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                // The Source check also covers a handler assigned through the setter or restored
                // without a source: the next read attaches this record and registers the two
                // string properties the handler works on.
                if (_MaxReadingErrorSymbolHandler == null)
                {
                    _MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }
                if (_MaxReadingErrorSymbolHandler.Source == null)
                {
                    _MaxReadingErrorSymbolHandler.Source = this;
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorStr);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => MaxReadingErrorPercentStr);
                }

                return _MaxReadingErrorSymbolHandler;
            }
            set { SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value); }
        }

        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { SetPropertyValue(ref _MaxReadingErrorPercentStr, value); }
        }

        /// <summary>
        /// 压力变送器的检定结果：回程误差的最大示值
        /// </summary>		
        private double _MaxHysteresisError = double.NaN;
        [DataAugmenting("MaxHysteresisError", "回程误差的最大示值", TableVisualType.Property)]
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
                    // Unlike MaxReadingError, the string is built with GetBindingValue instead of
                    // GetBindingValueWithPlusSign and no symbol handler is involved; the
                    // percentage uses the same span as the reading error, so 0.016 on a span of 16
                    // gives 0.1 percent.
                    var uutInfo = UUTInfo as PressureTransmitterInfo;
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, uutInfo.GetOutputSignalUnit());
                    double range = GetOutputRange();
                    MaxHysteresisErrorPercentStr = DecimalDigitsRound.Round(value / Math.Abs(range) * 100, 2);
                }
                SetPropertyValue(ref _MaxHysteresisError, value);
            }
        }

        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorStr, value); }
        }

        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value); }
        }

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
                    // The tolerance string carries a "±" prefix because a reading error passes
                    // when its magnitude is within it; the number is padded to UUTDecimalDigits
                    // and followed by the UUT output signal unit, and the percentage is taken
                    // against GetOutputRange exactly as for MaxReadingError.
                    var uutInfo = UUTInfo as PressureTransmitterInfo;
                    ToleranceOfReadingStr = string.Format("±{0}{1}",
                            DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), 
                            uutInfo.GetOutputSignalUnit());
                    double range = GetOutputRange();
                    ToleranceOfReadingPercentStr = DecimalDigitsRound.Round(value / Math.Abs(range) * 100, 2);
                }
                SetPropertyValue(ref _ToleranceOfReading, value);
            }
        }

        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set { SetPropertyValue(ref _ToleranceOfReadingStr, value); }
        }

        public string ToleranceOfReadingPercentStr
        {
            get { return _ToleranceOfReadingPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfReadingPercentStr, value); }
        }

        public double ToleranceOfHysteresisError        
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisErrorStr = "/";
                    ToleranceOfHysteresisPercentStr = "/";
                }
                else
                {
                    // No "±" is added here, unlike ToleranceOfReadingStr, because
                    // CalculateSingleSetPoint stores HysteresisError as an absolute value and
                    // compares it against this tolerance directly.
                    var uutInfo = UUTInfo as PressureTransmitterInfo;
                    ToleranceOfHysteresisErrorStr =
                        string.Format("{0}{1}",
                            DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), 
                            uutInfo.GetOutputSignalUnit());
                    double range = GetOutputRange();
                    ToleranceOfHysteresisPercentStr = DecimalDigitsRound.Round(value / Math.Abs(range) * 100, 2);
                }
                SetPropertyValue(ref _ToleranceOfHysteresisError, value);
            }
        }

        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value); }
        }

        public string ToleranceOfHysteresisPercentStr
        {
            get { return _ToleranceOfHysteresisPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisPercentStr, value); }
        }

        /// <summary>
        /// 计算读数误差和回程误差的判定公差
        /// </summary>
        public virtual void CalculateToleranceOfPressureData()
        {
            // Both tolerances apply to every set point, which is why GetSingleSetPointTolerance
            // gets null; the reading tolerance is computed first because the non-first-calibration
            // hysteresis branch reuses it, and Unknown or NotCalibration items get NaN so their
            // string properties show "/".
            var uutInfo = UUTInfo as PressureTransmitterInfo;
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown
                && TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ToleranceOfReading = GetSingleSetPointTolerance(null);
            }
            else
            {
                ToleranceOfReading = double.NaN;
            }

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown
                && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // For a first calibration the hysteresis limit comes from the accuracy grade's
                // hysteresis table; otherwise it equals the reading limit, so with a reading
                // tolerance of 0.08 the hysteresis tolerance is also 0.08, and a NaN reading
                // tolerance carries through as NaN.
                if (uutInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                {
                    ToleranceOfHysteresisError = GetHysteresisToleranceForFirstCalibration();
                }
                else
                {
                    ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
                }
            }
            else
            {
                ToleranceOfHysteresisError = double.NaN;
            }
        }

        /// <summary>
        /// 判断全部检定点数据是否都完整
        /// </summary>
        public bool IsValidPressureData()
        {
            // Enumerable.All returns true for an empty sequence, so an empty PressureData counts
            // as valid here, whereas CalculateAllSetpoints additionally requires at least one row.
            return PressureData.All((spData) =>
            {
                return ValidSingleSetPoint(spData);
            });
        }


        /// <summary>
        /// 检定项目是否是静压误差
        /// </summary>
        private bool _IsCheckStaticPressure = false;
        public bool IsCheckStaticPressure
        {
            get { return _IsCheckStaticPressure; }
            // Set by InitialCalibrationItems: false for sensors whose SensorType is not D,
            // otherwise taken from the "StaticPressure" calibration item setting.
            set { SetPropertyValue(ref _IsCheckStaticPressure, value); }
        }
        /// <summary>
        /// 检定项目为静压误差时的结果为是否为有效检定
        /// </summary>		
        [DataAugmenting("TestItemOfStaticPressure", "检定项目为静压误差时的结果", TableVisualType.Property)]
        public CalibrationRecordTestItemStatus TestItemOfStaticPressure
        {
            get { return _TestItemOfStaticPressure; }
            // Moves to Pass or UnPass in DoIsPassStaticPressure, back to InCalibration when the
            // tolerance is NaN, and to NotCalibration from InitialCalibrationItems or IsValidData
            // for sensors that are not type D.
            set { SetPropertyValue(ref _TestItemOfStaticPressure, value, nameof(TestItemOfStaticPressure), true); }
        }
        public TestResultItemWithBool TestItemOfStaticPressureWithCode
        {
            get
            {
                // A snapshot used only to look up the item setting text for the static pressure
                // failure message.
                return new TestResultItemWithBool("StaticPressure")
                {
                    TestItemStatus = TestItemOfStaticPressure
                };
            }
        }
        /// <summary>
        /// 静压误差试验结果的相关数据（上参考零位，校准点，静压后压力变送器的输出）
        /// </summary>
        [DataAugmenting("StaticPressureValue", "StaticPressureValue", TableVisualType.Property)]
        public StaticPressureSetPointData StaticPressureValue
        {
            // The zero readings inside this object are parsed from their string fields by
            // AssignmentStaticPressureData and reset to NaN by Clear; its LowerOrRangeChangeValue
            // is what DoIsPassStaticPressure judges.
            get { return _StaticPressureValue; }
            set { SetPropertyValue(ref _StaticPressureValue, value); }
        }

        /// <summary>
        /// 静压误差试验压力标准器
        /// </summary>
        [DataAugmenting("StaticPressure", "标准器", TableVisualType.Property)]
        public Pressure StaticPressure
        {
            get { return _StaticPressure; }
            set
            {
                // StaticPressureStr shows the raw P value without rounding, or "/" for a null
                // standard or NaN pressure.
                if (value == null)
                    StaticPressureStr = "/";
                else
                {
                    if (double.IsNaN(value.P))
                        StaticPressureStr = "/";
                    else
                        StaticPressureStr = value.P.ToString();
                }

                // The value must be stored before CalculateStaticPressureTolerance runs, because
                // that method reads the StaticPressure property; with showtip false it recomputes
                // ToleranceOfStaticPressure silently, and a null standard leaves the tolerance as
                // it was.
                SetPropertyValue(ref _StaticPressure, value);
                CalculateStaticPressureTolerance(false);
            }
        }

        public string StaticPressureStr
        {
            get { return _StaticPressureStr; }
            set { SetPropertyValue(ref _StaticPressureStr, value); }
        }

        /// <summary>
        /// 静压误差（与零点图形值之间的差别）
        /// </summary>		
        [DataAugmenting("MaxStaticPressureError", "静压误差", TableVisualType.Property)]
        public double MaxStaticPressureError
        {
            get { return _MaxStaticPressureError; }
            set
            {
                // The bound string has no unit; ExportMaxStaticPressureErrorStr builds the report
                // form with padded digits and the output signal unit.
                if (double.IsNaN(value))
                    MaxStaticPressureErrorStr = "/";
                else
                    MaxStaticPressureErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits);
                SetPropertyValue(ref _MaxStaticPressureError, value);
            }
        }

        public string MaxStaticPressureErrorStr
        {
            get { return _MaxStaticPressureErrorStr; }
            set { SetPropertyValue(ref _MaxStaticPressureErrorStr, value); }
        }

        /// <summary>
        /// 获取或设置 静压误差（零点标志），输出给报告
        /// </summary>
        public string ExportMaxStaticPressureErrorStr
        {
            get
            {
                // Pads the error to UUTDecimalDigits and appends the output unit, e.g. an error of
                // 0.02 with three digits is formatted by TailComplementZeroToCertainDigits and
                // followed by the unit; NaN yields "/".
                if (!double.IsNaN(MaxStaticPressureError))
                {
                    var uutInfo = UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                    return string.Format("{0}{1}",
                            DecimalDigitsRound.TailComplementZeroToCertainDigits(MaxStaticPressureError, UUTDecimalDigits), 
                            uutInfo.GetOutputSignalUnit());
                }
                else
                    return "/";
            }
        }

        /// <summary>
        /// 压力变送器的检定结果：静压误差允许最大值
        /// </summary>		
        [DataAugmenting("ToleranceOfStaticPressure", "静压误差允许最大值", TableVisualType.Property)]
        public double ToleranceOfStaticPressure
        {
            get { return _ToleranceOfStaticPressure; }
            set
            {
                // The zero string written here is also the input of AssignmentStaticPressureData,
                // which parses it back into this property, so an edited string replaces the
                // tolerance the next time data is assigned.
                if (double.IsNaN(value))
                    ToleranceOfStaticPressureZeroStr = "/";
                else
                    ToleranceOfStaticPressureZeroStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits));
                SetPropertyValue(ref _ToleranceOfStaticPressure, value);
            }
        }

        public string ToleranceOfStaticPressureZeroStr
        {
            get { return _ToleranceOfStaticPressureZeroStr; }
            set { SetPropertyValue(ref _ToleranceOfStaticPressureZeroStr, value); }
        }

        /// <summary>
        /// 获取 静压误差允许最大值（零点标志）
        /// </summary>
        public string ExportToleranceOfSatticPressureStr
        {
            get
            {
                // Unlike ExportMaxStaticPressureErrorStr, the number here comes from plain
                // ToString without padding to UUTDecimalDigits, followed by the output signal
                // unit.
                if (!double.IsNaN(ToleranceOfStaticPressure))
                {
                    var uutInfo = UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                    return string.Format("{0}{1}", ToleranceOfStaticPressure.ToString(), uutInfo.GetOutputSignalUnit());
                }
                else
                    return "/";
            }
        }




        /// <summary>
        /// 过载记录，用于显示给报告填写提供参考
        /// </summary>
        [SerializationCustomMethod("SerializeOverPressureRecord", "DeserializeOverPressureRecord")]
        public List<OverPressureInfo> OverPressureRecord
        {
            get { return _OverPressureRecord; }
            // Serialized through the custom methods named on the property; the setter raises
            // change notification through the expression-based SetPropertyValue overload.
            set { SetPropertyValue(ref _OverPressureRecord, value, () => OverPressureRecord); }
        }

      

        #endregion

        #region Public方法

        public override void Initialize()
        {
            // Order matters: the base is initialized first, then Clear resets every result to NaN
            // or its starting status, and only then are digits and rows derived from the UUT info.
            base.Initialize();

            Clear();

            // Without UUT info nothing below can be computed, so the record stays empty; this is
            // the path taken by the parameterless constructor.
            if (UUTInfo == null)
                return;

            // The rest of Initialize assumes UUTInfo is a PressureTransmitterInfo; any other type
            // makes the cast yield null and the next line fail.
            var tempUutInfo = UUTInfo as PressureTransmitterInfo;
          
            SelectedHARTProcessItem = tempUutInfo.HARTProcessItem;
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tempUutInfo.Resolution);
            // A pressure output reads the reference one digit finer than the UUT, e.g. UUT digits
            // 3 give reference digits 4; an electrical output takes the digits from the range
            // instead, and if the range is null or empty ReferenceDecimalDigits keeps whatever
            // value it already had.
            if (tempUutInfo.OutputSignal.Type == SignalType.Pressure)
            {
                ReferenceDecimalDigits = UUTDecimalDigits + 1;
            }
            else if (tempUutInfo.Range != null && !tempUutInfo.Range.IsEmpty())
            {
                ReferenceDecimalDigits = tempUutInfo.Range.GetRoundDigits(6);
            }

            // The general global method takes priority; only when it is None does the pressure
            // transmitter specific global setting decide.
            CalculationMethod = GlobalParam.Instance.CalculationMethod == DomainModel.CalculationMethod.None ?
                GlobalParam.Instance.PressureTransmitter.CalculationMethod : GlobalParam.Instance.CalculationMethod;

            // Rows must exist before grouping, because InitilizeGroupedTestDataList wraps the
            // current PressureData and does nothing while it is null.
            InitilizeProfile();

            //分组
            InitilizeGroupedTestDataList();
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Forwards with isNew false, so hysteresis and static pressure results that are
            // already Pass or UnPass are kept when settings are reapplied to an existing record.
            InitialCalibrationItems(false, calItemsSetting);
        }

        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem calItem = null;

            // Each manual check item applies the settings list to itself; these calls create the
            // items through their lazy getters if they do not exist yet.
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            TestItemOfTightnessWithCode.Initialize(calItemsSetting);
            TestItemOfInsulationResistanceWithCode.Initialize(calItemsSetting);
            TestItemOfInsulationStrengthWithCode.Initialize(calItemsSetting);

            #region 读数误差

            // Reading error is not looked up in the settings: it is always put back to
            // InCalibration and marked as checked.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckReadingError = true;

            #endregion

            #region 回程误差
            
            // If no setting with code "HysteresisError" exists, both IsCheckHysteresisError and
            // TestItemOfHysteresisError are left untouched.
            calItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (calItem != null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    // A new record, or one whose hysteresis has no final verdict yet, is reset to
                    // InCalibration; an existing Pass or UnPass is preserved so reopening a
                    // finished record does not discard its result.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass
                        && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;
                    // Any other selected status, such as NotCalibration, is copied straight into
                    // the item by parsing its status ID.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
            #endregion

            #region 静压误差

            // Only sensor type D is tested for static pressure; every other sensor type is forced
            // to NotCalibration regardless of the settings.
            if ((UUTInfo as PressureTransmitterInfo).SensorType != PressureSensorType.D)
            {
                IsCheckStaticPressure= false;
                TestItemOfStaticPressure = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                // Same pattern as hysteresis: the "StaticPressure" setting either re-opens the
                // item (keeping a final Pass/UnPass unless isNew) or dictates its status; a
                // missing setting leaves it unchanged.
                calItem = calItemsSetting.Where(t => t.Code == "StaticPressure").FirstOrDefault();
                if (calItem != null)
                {
                    if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        IsCheckStaticPressure = true;
                        if (isNew || (TestItemOfStaticPressure != CalibrationRecordTestItemStatus.Pass
                            && TestItemOfStaticPressure != CalibrationRecordTestItemStatus.UnPass))
                        {
                            TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        IsCheckStaticPressure= false;
                        TestItemOfStaticPressure = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 导入基本数据
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                // Only a previous record of this same class contributes; any other TestDataBase
                // subtype, or null, leaves this record unchanged.
                JJG882_2019_TestData prevData = testdata as JJG882_2019_TestData;
                if (prevData != null)
                {
                    // Each assignment goes through the WithCode setters, which reverse-bind the
                    // imported item to this record's status property, so the copied result also
                    // sets TestItemOfAppearanceCheck, TestItemOfTightness and the two insulation
                    // statuses.
                    TestItemOfAppearanceCheckWithCode = prevData.TestItemOfAppearanceCheckWithCode;
                    TestItemOfTightnessWithCode = prevData.TestItemOfTightnessWithCode;

                    TestItemOfInsulationResistanceWithCode = prevData.TestItemOfInsulationResistanceWithCode;
                    TestItemOfInsulationStrengthWithCode = prevData.TestItemOfInsulationStrengthWithCode;
                    // The numeric resistance is read from the imported item's Value and pushed
                    // back through the InsulationResistanceValue setter, keeping the field and the
                    // item in step.
                    InsulationResistanceValue = prevData.TestItemOfInsulationResistanceWithCode.Value;

                    // Static data is imported only when this record still tests static pressure;
                    // the StaticPressure setter recomputes the tolerance, but the imported zero
                    // string is assigned afterwards and AssignmentStaticPressureData parses it, so
                    // the previous record's tolerance string wins.
                    if (TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        StaticPressureValue = prevData.StaticPressureValue;
                        StaticPressure = prevData.StaticPressure;
                        ToleranceOfStaticPressureZeroStr = prevData.ToleranceOfStaticPressureZeroStr;
                        AssignmentStaticPressureData();
                    }
                }
            }
        }

        /// <summary>
        /// 检定项目为外观检查时的结果
        /// </summary>
        [DataAugmenting("TestItemOfAppearanceCheck", "检定项目为外观检查时的结果", TableVisualType.Property)]
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            // Kept in step with TestItemOfAppearanceCheckWithCode through the status binding set
            // up in that property's getter and setter.
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, nameof(TestItemOfAppearanceCheck), true); }
        }
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Created on first read with IsPass derived from the current status and bound to
                // TestItemOfAppearanceCheck, so later reads return the same object.
                return _TestItemOfAppearanceCheckWithCode ?? (_TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck")
                {
                    IsCheck = true,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfAppearanceCheck)
                }.TestItemStatusBinding(() => TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                // The reverse binding is only attached when the value really changes, letting an
                // assigned item drive TestItemOfAppearanceCheck.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }

        /// <summary>
        /// 进行外观检查是不是合格的
        /// </summary>
        public bool DoAppearanceCheck()
        {
            // A skipped check counts as passed; otherwise the item's status is copied into the
            // property first, so TestItemOfAppearanceCheck reflects the item, and only Pass
            // returns true, so an item still InCalibration reports a failure.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
                return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        /// <summary>
        /// 检定项目为密封性检查时的结果
        /// </summary>
        [DataAugmenting("TestItemOfTightness", "检定项目为密封性检查时的结果", TableVisualType.Property)]
        public CalibrationRecordTestItemStatus TestItemOfTightness
        {
            get { return _TestItemOfTightness; }
            set { SetPropertyValue(ref _TestItemOfTightness, value, nameof(TestItemOfTightness), true); }
        }
        public TestResultItemWithBool TestItemOfTightnessWithCode
        {
            get
            {
                // Same lazy creation and binding as the appearance item, tied to
                // TestItemOfTightness.
                return _TestItemOfTightnessWithCode ?? (_TestItemOfTightnessWithCode = new TestResultItemWithBool("Tightness")
                {
                    IsCheck = true,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfTightness)
                }.TestItemStatusBinding(() => TestItemOfTightness) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfTightnessWithCode, value))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfTightness);
                }
            }
        }

        /// <summary>
        /// 进行密封性检查是不是合格的
        /// </summary>
        public bool DoIsPassTightness()
        {
            // Same rule as DoAppearanceCheck: NotCalibration returns true without touching the
            // status, otherwise the item's status is copied and only Pass succeeds.
            if (TestItemOfTightness == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                TestItemOfTightness = TestItemOfTightnessWithCode.TestItemStatus;
                return TestItemOfTightnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        /// <summary>
        /// 检定项目为绝缘绝缘电阻时的结果
        /// </summary>
        [DataAugmenting("TestItemOfInsulationResistance", "检定项目为绝缘绝缘电阻时的结果", TableVisualType.Property)]
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, nameof(TestItemOfInsulationResistance), true); }
        }
        public TestResultItemWithValue TestItemOfInsulationResistanceWithCode
        {
            get
            {
                // Besides the code, the item gets the unit "MΩ", the value 21 and
                // JudgeInsulationResistance as its judging delegate, and its Value starts from
                // InsulationResistanceValue.
                return _TestItemOfInsulationResistanceWithCode ?? (_TestItemOfInsulationResistanceWithCode = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance)
                {
                    IsCheck = true,
                    Value = InsulationResistanceValue
                }.TestItemStatusBinding(() => TestItemOfInsulationResistance) as TestResultItemWithValue);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfInsulationResistanceWithCode, value))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfInsulationResistance);
                }
            }
        }

        /// <summary>
        /// 判断绝缘绝缘电阻时的结果是否Pass
        /// </summary>
        public bool DoIsPassInsulationResistance()
        {
            // Same rule as the other manual checks; the status comes from the item, whose
            // judgement uses JudgeInsulationResistance on the entered value.
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                TestItemOfInsulationResistance = TestItemOfInsulationResistanceWithCode.TestItemStatus;
                return TestItemOfInsulationResistanceWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                // The return value of DoIsPassInsulationResistance is discarded; the call is made
                // for its side effect of copying the item status into
                // TestItemOfInsulationResistance.
                if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value)) DoIsPassInsulationResistance();
            }
        }

        
        /// <summary>
        /// 绝缘电阻值
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // The field is stored before the item is read, so if this read is the one that
                // creates the item, it is seeded with the new value as well.
                SetPropertyValue(ref _InsulationResistanceValue, value);
                if (TestItemOfInsulationResistanceWithCode != null) TestItemOfInsulationResistanceWithCode.Value = value;
            }

        }

        /// <summary>
        /// 判断绝缘电阻是否合格
        /// </summary>		
        private bool JudgeInsulationResistance(double value)
        {
            // The limit is inclusive: 20 MΩ passes, 19.9 MΩ fails, and the default of 21 passes.
            return value >= TOLERANCE_OF_INSULATION_RESISTANCE_VALUE;
        }

        /// <summary>
        /// 检定项目为绝缘强度时的结果
        /// </summary>
        [DataAugmenting("TestItemOfInsulationStrength", "检定项目为绝缘强度时的结果", TableVisualType.Property)]
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrength, value, nameof(TestItemOfInsulationStrength), true); }
        }
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                // Same lazy creation and binding as the other boolean items, tied to
                // TestItemOfInsulationStrength.
                return _TestItemOfInsulationStrengthWithCode ?? (_TestItemOfInsulationStrengthWithCode = new TestResultItemWithBool("InsulationStrength")
                {
                    IsCheck = true,
                    IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfInsulationStrength)
                }.TestItemStatusBinding(() => TestItemOfInsulationStrength) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfInsulationStrengthWithCode, value))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfInsulationStrength);
                }
            }
        }

        /// <summary>
        /// 进行绝缘强度检查是不是合格的
        /// </summary>
        public bool DoIsPassInsulationStrength()
        {
            // Same rule as the other manual checks: skipped counts as passed, otherwise the item's
            // status decides and is copied into the property.
            if (TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                TestItemOfInsulationStrength = TestItemOfInsulationStrengthWithCode.TestItemStatus;
                return TestItemOfInsulationStrengthWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        /// <summary>
        /// 计算全部检定点
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Rebuilding the rows discards earlier readings, so the reading error item and the
            // overall result go back to InCalibration.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
                
            // Fresh collections replace the old ones; if Profile or its Points is null they stay
            // empty and no rows exist to calculate.
            PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
            PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();
            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    var finalResult = new SetPointFinalResult();
                    // Each point gets Profile.Cycles rows: for example 5 points and 2 cycles give
                    // 10 rows, SequenceNumber 1 to 5 each appearing with CycleIndex 0 and 1, plus
                    // 5 final results.
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        var data = new RoundTripPressureTransmitterSetPointData();
                        data.TestData = this;
                        data.CycleIndex = j;
                        data.SequenceNumber = i + 1;
                        data.SetPoint = Profile.Points[i].SetPoint;
                        // When requested, both reference readings are pre-filled with the set
                        // point itself, so a row starts with reference values equal to its nominal
                        // pressure.
                        if (isInitilizeRefValue)
                        {
                            data.AscRefValue = Profile.Points[i].SetPoint;
                            data.DescRefValue = Profile.Points[i].SetPoint;
                        }

                        // NominalValue is the set point converted to the output signal by
                        // PressureToEMF; CalculateSingleSetPoint recomputes it and the final
                        // result averages add it back to the reading errors.
                        data.NominalValue = (UUTInfo as PressureTransmitterInfo).PressureToEMF(Profile.Points[i].SetPoint);

                        data.CalibrationPoint = Profile.Points[i];
                        PressureData.Add(data);
                    }

                    finalResult.SetPoint = Profile.Points[i].SetPoint;
                    finalResult.CalibrationPoint = Profile.Points[i];
                    PressureDataFinalResult.Add(finalResult);
                }

                // The profile rounds the calibration points of every row, then the final results
                // are given their sequence through SequencingService.
                Profile.RoundSetPoint((from t in PressureData select t.CalibrationPoint).ToList(), this);

                SequencingService.SetCollectionSequence(PressureDataFinalResult);
            }
        }

        #region Helper methods for initialization.
        /// <summary>
        /// 实例化 分组后的检定数据列表
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (PressureData == null)
                return;
            // Groups by the "CycleNumber" property of the rows, so the view shows one group per
            // cycle.
            GroupedTestDataList = CreateGroupedTestDataList(PressureData, "CycleNumber");
        }
        #endregion

        /// <summary>
        /// 清除数据结果，要在取消检定、初始化的时候调用
        /// </summary>
        public override void Clear()
        {
            // Resets results only: PressureData rows, the static pressure standard and the manual
            // check results stay, so a cancelled or restarted calculation keeps its configuration.
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            // The chained assignment runs from right to left and each setter rewrites its string
            // property to "/" and, for MaxReadingError, disables the symbol handler.
            MaxHysteresisError = MaxReadingError = ToleranceOfHysteresisError = ToleranceOfReading = ToleranceOfStaticPressure = MaxStaticPressureError= double.NaN;

            if (PressureData != null)
            {
                foreach (RoundTripPressureTransmitterSetPointData data in PressureData)
                {
                    // Each row clears its own measured values; the row objects themselves are
                    // kept.
                    data.ClearTestData();
                }
            }
            if (StaticPressureValue != null)
            {
                // Only the two static zero readings are cleared; the static standard and the
                // tolerance string stay for the next test.
                StaticPressureValue.LowerUnderAtmosphereValue = double.NaN;
                StaticPressureValue.LowerUnderStaticPressure = double.NaN;
            }
        
        }

        /// <summary>
        /// 判断数据是不是有效
        /// </summary>
        public override bool IsValidData()
        {
            bool result = true;
            // If every item is NotCalibration the record has nothing to verify and is reported
            // invalid.
            int count = TestItemStatusList.Where((status) =>
            {
                return status == CalibrationRecordTestItemStatus.NotCalibration;
            }).Count();
            
            if (TestItemStatusList.Count == count) // 都不检定
                return false;

            // When a manual check has failed, the record is treated as complete even without
            // set-point or static readings.
            if (GetIsVisualTestItemPass() == false ) // 外观检查或绝缘项目 不合格
                return true;

            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (PressureData != null && PressureData.Count > 0)
                {
                    foreach (RoundTripPressureTransmitterSetPointData item in PressureData)
                    {
                        // Each row gets its back-reference to this record before ValidData, since
                        // rows created by deserialization or copying may not have it yet.
                        item.TestData = this;
                        if (item.ValidData() == false)
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else
                {
                    // Reading error is tested but no rows exist, so the data cannot be complete.
                    result = false;
                }
            }

            // 如果传感器类型是直通式的话就不会检定静压误差
            if ((UUTInfo as PressureTransmitterInfo).SensorType != PressureSensorType.D)
            {
                // This check has a side effect: validating a record for a sensor that is not type
                // D forces the static pressure status to NotCalibration.
                TestItemOfStaticPressure = CalibrationRecordTestItemStatus.NotCalibration;
            }

            if (TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (StaticPressureValue == null)
                    result = false;
                else
                {
                    // The static readings only matter when the item is tested; a missing
                    // StaticPressureValue then makes the data invalid.
                    result = result && StaticPressureValue.IsVaildData();
                }
            }

            return result;
        }

        /// <summary>
        /// 变送器的检定数据
        /// </summary>
        public override void AssignmentData()
        {
            // Each row parses its own entered strings; the static readings are parsed afterwards
            // even when no row exists.
            if (PressureData == null )
                return;

            foreach (RoundTripPressureTransmitterSetPointData item in PressureData)
            {
                item.AssignmentData();
            }

            AssignmentStaticPressureData();
        }

        public override void AssignmentData(SetPointDataBase spData)
        {
            if (spData is RoundTripPressureTransmitterSetPointData)
            {
                // Every field follows the same pattern: a string that double.TryParse accepts
                // under the current culture is rounded with RoundDouble45, references to
                // ReferenceDecimalDigits and EMF or UUT readings to UUTDecimalDigits, and an empty
                // or unparsable string becomes NaN, which ValidSingleSetPoint later rejects.
                var data = spData as RoundTripPressureTransmitterSetPointData;
                double temp = double.NaN;
                if (double.TryParse(data.AscRefValueString, out temp))
                    data.AscRefValue = DecimalDigitsRound.RoundDouble45(temp, ReferenceDecimalDigits);
                else
                    data.AscRefValue = double.NaN;
                if (double.TryParse(data.DescRefValueString, out temp))
                    data.DescRefValue = DecimalDigitsRound.RoundDouble45(temp, ReferenceDecimalDigits);
                else
                    data.DescRefValue = double.NaN;


                if (double.TryParse(data.AscRefEMFStr, out temp))
                    data.AscRefEMF = DecimalDigitsRound.RoundDouble45(temp, UUTDecimalDigits);
                else
                    data.AscRefEMF = double.NaN;
                if (double.TryParse(data.DescRefEMFStr, out temp))
                    data.DescRefEMF = DecimalDigitsRound.RoundDouble45(temp, UUTDecimalDigits);
                else
                    data.DescRefEMF = double.NaN;

                if (double.TryParse(data.AscUUTValueString, out temp))
                    data.AscUUTValue = DecimalDigitsRound.RoundDouble45(temp, UUTDecimalDigits);
                else
                    data.AscUUTValue = double.NaN;
                if (double.TryParse(data.DescUUTValueString, out temp))
                    data.DescUUTValue = DecimalDigitsRound.RoundDouble45(temp, UUTDecimalDigits);
                else
                    data.DescUUTValue = double.NaN;

                // Editing any single set point also re-parses the static zero readings and the
                // static tolerance string.
                AssignmentStaticPressureData();
            }
        }

        /// <summary>
        /// 变送器静压检定数据数据
        /// </summary>
        public void AssignmentStaticPressureData()
        {
            // Skipped when the item is not tested or StaticPressureValue is null; unlike the
            // set-point readings, the parsed static values are stored without rounding.
            if (TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration)
            {
                double temp = double.NaN;
                if (StaticPressureValue != null)
                {
                    if (double.TryParse(StaticPressureValue.LowerUnderAtmosphereValueStr, out temp))
                        StaticPressureValue.LowerUnderAtmosphereValue = temp;
                    else
                        StaticPressureValue.LowerUnderAtmosphereValue = double.NaN;

                    if (double.TryParse(StaticPressureValue.LowerUnderStaticPressureStr, out temp))
                        StaticPressureValue.LowerUnderStaticPressure = temp;
                    else
                        StaticPressureValue.LowerUnderStaticPressure = double.NaN;

                    // A tolerance string that does not parse gives NaN, which
                    // DoIsPassStaticPressure treats as not ready and answers with InCalibration.
                    if (double.TryParse(ToleranceOfStaticPressureZeroStr, out temp))
                        ToleranceOfStaticPressure = temp;
                    else
                        ToleranceOfStaticPressure = double.NaN;
                }
            }
        }

        #region NEW  计算检定数据

        /// <summary>
        /// 计算全部检定点的数据
        /// </summary>	
        /// <returns>所有检定点详细信息的字符串</returns>
        public string CalculateAllSetpoints()
        {
            StringBuilder sb = new StringBuilder();

            // Requires at least one row and every row complete; a single incomplete row skips all
            // calculation.
            bool isValidAllPoints = PressureData.Count > 0 && PressureData.All(spData => spData.ValidData());

            if (isValidAllPoints)
            {
                foreach (RoundTripPressureTransmitterSetPointData point in PressureData)
                {
                    // Every row is calculated first so the aggregation in
                    // CalculateAllSetpointsError works on fresh per-row errors.
                    point.Calculate();
                }

                sb = CalculateAllSetpointsError();
            }
            else
            {
                // Incomplete data puts both items back to InCalibration (hysteresis only if it is
                // tested) and clears the messages to "/", and the returned text is empty.
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                ReadingErrorResultMessage = HysteresisErrorResultMessage = "/";
            }

            return sb.ToString();
        }

        /// <summary>
        /// 计算全部检定点误差数据
        /// </summary>
        public StringBuilder CalculateAllSetpointsError()
        {
            #region 设定值单独的公差值

            // Tolerances must be current before the per-point loop, because each final result
            // compares its maxima against ToleranceOfReading and ToleranceOfHysteresisError.
            CalculateToleranceOfPressureData();

            #endregion 设定值单独的公差值结束

            StringBuilder sb = new StringBuilder();
            var trans = UUTInfo as PressureTransmitterInfo;

            for (int i = 0; i < Profile.Points.Count; i++)
            {

                // 如果本次检定已经试验过该设定点，不去创建新的SetpointFinalResult对象
                SetPointFinalResult finalData = PressureDataFinalResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == Profile.Points[i].SequenceNumber);
                if (finalData == null)
                {
                    finalData = new SetPointFinalResult();
                    finalData.SetPoint = Profile.Points[i].SetPoint;
                    PressureDataFinalResult.Add(finalData);
                }
                else
                {
                    finalData.ClearResultData();
                }
                finalData.CalibrationPoint = Profile.Points[i];
                finalData.SequenceNumber = finalData.CalibrationPoint.SequenceNumber;
                
                // 寻找这一次校验点的所有数据
                var spDataList = PressureData.Where((pData) =>
                {
                    return pData.SequenceNumber == i + 1;
                });
                if (spDataList != null && spDataList.Count() > 0)
                {
                    // 涉及绝对值
                    finalData.MaxReadingError =
                        
                        PressureDataCalculator.GetAbsMaxValue(
                            spDataList.Select((pData) =>
                            {
                                return pData.ReadingError;
                            }).ToList());
                    finalData.MaxReadingErrorString = GetBindingValueWithPlusSign(finalData.MaxReadingError, UUTDecimalDigits, "");

                    // 不涉及绝对值
                    var ascAvg =
                        spDataList.Average((pData) =>
                        {
                            return pData.AscReadingError + pData.NominalValue;
                        });
                    finalData.AscAverageValue = DecimalDigitsRound.RoundDouble(ascAvg, UUTDecimalDigits);
                    finalData.AscAverageValueString = DecimalDigitsRound.Round45(finalData.AscAverageValue, UUTDecimalDigits);

                    var descAvg =
                        spDataList.Average((pData) =>
                        {
                            return pData.DescReadingError + pData.NominalValue;
                        });
                    finalData.DescAverageValue = DecimalDigitsRound.RoundDouble(descAvg, UUTDecimalDigits);
                    finalData.DescAverageValueString = DecimalDigitsRound.Round45(finalData.DescAverageValue, UUTDecimalDigits);

                    // The mean of both directions uses the unrounded averages, so rounding happens
                    // once on the final value rather than twice.
                    finalData.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble((ascAvg + descAvg) / 2, UUTDecimalDigits);
                    finalData.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round45(finalData.AverageValueOfAscDescAverage, UUTDecimalDigits);

                    // The row with the largest absolute combined error supplies the UUT readings;
                    // OrderByDescending is stable, so on a tie the row earliest in PressureData
                    // wins, and the earlier Count check guarantees a non-null result.
                    var maxErrData = spDataList.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault();
                    finalData.AscUUTValueAtMaxError = maxErrData.AscUUTValue;
                    finalData.AscUUTValueAtMaxErrorString = DecimalDigitsRound.Round45(finalData.AscUUTValueAtMaxError, UUTDecimalDigits);
                    finalData.DescUUTValueAtMaxError = maxErrData.DescUUTValue;
                    finalData.DescUUTValueAtMaxErrorString = DecimalDigitsRound.Round45(finalData.DescUUTValueAtMaxError, UUTDecimalDigits);

                    var maxErrDataAsc = spDataList.OrderByDescending(t => Math.Abs(t.AscReadingError)).FirstOrDefault();
                    finalData.AscUUTMaxErrorValueString = maxErrDataAsc.AscReadingErrorString;

                    var maxErrDataDesc = spDataList.OrderByDescending(t => Math.Abs(t.DescReadingError)).FirstOrDefault();
                    finalData.DescUUTMaxErrorValueString = maxErrDataDesc.DescReadingErrorString;

                    // Within that row the direction with the larger absolute error supplies
                    // UUTValueAtMaxError; on equal magnitudes the descending reading is used.
                    finalData.UUTValueAtMaxError = Math.Abs(maxErrData.AscReadingError) > Math.Abs(maxErrData.DescReadingError) ? finalData.AscUUTValueAtMaxError : finalData.DescUUTValueAtMaxError;
                    finalData.UUTValueAtMaxErrorString = DecimalDigitsRound.Round45(finalData.UUTValueAtMaxError, UUTDecimalDigits);
                }

                // 示值误差部分
                if (!double.IsNaN(finalData.MaxReadingError))
                    finalData.IsReadingErrorPass = Math.Abs(finalData.MaxReadingError) <= ToleranceOfReading;

                // 回程误差部分
                {
                    // The hysteresis maximum is the largest HysteresisError among the same point's
                    // rows, compared against the hysteresis tolerance only when it is a number.
                    finalData.MaxHysteresisError = PressureData.Where((pData) =>
                    {
                        return pData.SequenceNumber == i + 1;
                    }).Max((pData) =>
                    {
                        return pData.HysteresisError;
                    });
                    finalData.MaxHysteresisErrorString = DecimalDigitsRound.Round45(finalData.MaxHysteresisError, UUTDecimalDigits);
                    if (!double.IsNaN(finalData.MaxHysteresisError))
                        finalData.IsHysteresisErrorPass = Math.Abs(finalData.MaxHysteresisError) <= ToleranceOfHysteresisError;

                    // Passed stays null while any row of the point lacks required readings;
                    // otherwise reading must pass and hysteresis only counts when it is tested.
                    if (spDataList.All(t => ValidSingleSetPoint(t)))
                        finalData.Passed = finalData.IsReadingErrorPass && (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration ||finalData.IsHysteresisErrorPass);
                    else
                        finalData.Passed = null;
                }
                
            }

            // The calibration points of the final results are rounded the same way
            // InitilizeProfile rounded the rows.
            Profile.RoundSetPoint((from f in PressureDataFinalResult select f.CalibrationPoint).ToList(), this);

            #region 最大值
           //判断数据是否超范围
            bool isOverrun = false;
            // The overall maximum is taken across all points and the overrun flag is filled by
            // GetAbsMaxValue; the handler is enabled only after the setter has reset it.
            MaxReadingError = PressureDataCalculator.GetAbsMaxValue((from d in PressureDataFinalResult
                                                                     select d.MaxReadingError).ToList(), ref isOverrun);

            if (isOverrun == true )
            {
                MaxReadingErrorSymbolHandler.IsAvailable = true;
                MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
            }
          

            // The item verdict comes from each row's IsReadingPass rather than from the per-point
            // IsReadingErrorPass flags computed above.
            bool isAllReadingPass = PressureData.All((spData) =>
            {
                return spData.IsReadingPass;
            });
            if (isAllReadingPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                // The on-screen message joins the tolerance and maximum strings; the line added to
                // the returned text additionally carries the calibration item setting text.
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;
                sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"),
                        ToleranceOfReadingStr,
                        MaxReadingErrorStr,
                        GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
            }

            // When hysteresis is not tested, MaxHysteresisError keeps whatever value it had, which
            // is NaN after Clear or Calculate.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue((from d in PressureDataFinalResult
                                                                            select d.MaxHysteresisError).ToList());
                bool isAllHysteresisPass = PressureData.All((spData) =>
                {
                    return spData.IsHysteresisPass;
                });
                if (isAllHysteresisPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxHysteresisErrorStr;
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT_WITHTEXT"), ToleranceOfHysteresisErrorStr,
                        MaxHysteresisErrorStr, "", 
                        GetCalItemSettingTxt(TestItemOfHysteresisErrorWithCode, true)));
                }
            }


            // These setters also run SetIsCalibrationDataPass, so the combined certificate status
            // is refreshed as soon as the overall maxima are judged.
            if (!double.IsNaN(MaxReadingError))
                IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            if (!double.IsNaN(MaxHysteresisError))
                IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;

            #endregion 最大值完成

            return sb;
        }

        /// <summary>
        /// 按需应用数值符号设置的自动计算规则
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            // Only processes when the handler reports it can, typically after
            // CalculateAllSetpointsError enabled it because the maximum overran.
            if (MaxReadingErrorSymbolHandler.CanProcess())
            {
                MaxReadingErrorSymbolHandler.Process();
            }
        }

        /// <summary>
        /// 自动计算无需人工参与的数据
        /// </summary>
        /// <returns>true 全部通过，false 存在不合格项目</returns>
        public override bool Calculate()
        {
            StringBuilder sb = new StringBuilder();
            // The static tolerance is not reset here because it comes from the standard or the
            // zero string rather than from the readings.
            MaxHysteresisError = MaxReadingError = ToleranceOfHysteresisError = ToleranceOfReading=MaxStaticPressureError = double.NaN;

            #region 设定值的公差值

            CalculateToleranceOfPressureData();

            #endregion 单独的设定值误差公差值结束


            // Each manual item is judged only when tested; a failure adds one localized line with
            // the item setting text and the item's AdditionalNote.
            if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoAppearanceCheck())
                {
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"),
                        GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }

            if (TestItemOfTightness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIsPassTightness())
                {
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIGHTNESSUNQUALIFIED_WITHTEXT"),
                      GetCalItemSettingTxt(TestItemOfTightnessWithCode, true)) + TestItemOfTightnessWithCode.AdditionalNote);
                }
            }

            if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIsPassInsulationResistance())
                {
                    // The insulation resistance message is given the limit of 20 and the measured
                    // value, e.g. a limit of 20 and a reading of 18.5.
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATEDRESUNQUALIFIED_WITHTEXT"),
                            TOLERANCE_OF_INSULATION_RESISTANCE_VALUE, InsulationResistanceValue, GetCalItemSettingTxt(TestItemOfInsulationResistanceWithCode, true)) + TestItemOfInsulationResistanceWithCode.AdditionalNote);
                }
            }

            if (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoIsPassInsulationStrength())
                {
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED_WITHTEXT"),
                      GetCalItemSettingTxt(TestItemOfInsulationStrengthWithCode, true)) + TestItemOfInsulationStrengthWithCode.AdditionalNote);
                }
            }

            // Set-point calculation runs only while reading error is tested; hysteresis is handled
            // inside it.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                sb.Append(CalculateAllSetpoints());
            }

            // Static pressure is judged after the set points; its message is appended with
            // AppendLine, so an empty result still adds a blank line.
            if (TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration)
            {
                sb.AppendLine(DoIsPassStaticPressure());
            }

            // NoPassContent keeps the collected failure text for GetNoPassItem.
            NoPassContent = sb.ToString();
            // Only Pass and NotCalibration count as success, so an item left InCalibration, for
            // instance static pressure with a NaN tolerance, makes the whole result UnPass.
            if (TestItemStatusList.All((b) => 
            {
                return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration;
            }))
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }

        /// <summary>
        /// 当计算时根据偏差检定结果和数据计算结果设定是否判定为合格
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            // Unlike Calculate and IsPass, InCalibration is accepted here, and only reading and
            // hysteresis are considered.
            var deltaErrorStatusList = new List<CalibrationRecordTestItemStatus>()
            {
                TestItemOfReadingError,
                TestItemOfHysteresisError
            };
            bool result = deltaErrorStatusList.All((b) =>
            {
                return ((b == CalibrationRecordTestItemStatus.Pass) || (b == CalibrationRecordTestItemStatus.NotCalibration)
                || (b == CalibrationRecordTestItemStatus.InCalibration));
            });

            return result;

        }

        /// <summary>
        /// 当计算时根据项目结果设定是否合格
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool result = false;
            // Any status other than NotCalibration or Pass, including InCalibration and Unknown,
            // marks the record UnPass; the list is rebuilt on every access inside the loop.
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    result = true;
                    break;
                }
            }
            TestResult = result ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// 不计算时记录不满足项
        /// </summary>
        public override string GetNoPassItem()
        {
            // Returns the text collected by the last Calculate, or the empty string Clear leaves.
            return NoPassContent;
        }

        /// <summary>
        /// 数据对象之间进行映射
        /// </summary>
        public override void DataMapping()
        {
            // Rows keep a back-reference to their record; this restores it on every row, for
            // instance after the collection has been replaced.
            if (PressureData != null)
                foreach (RoundTripPressureTransmitterSetPointData item in PressureData)
                {
                    item.TestData = this;
                }
        }

        #endregion NEW  计算检定数据 结束

        /// <summary>
        /// 获取压力传感器的示值范围
        /// </summary>
        private double GetOutputRange()
        {
            var uutInfo = UUTInfo as PressureTransmitterInfo;

            double temp = double.NaN;

            if (uutInfo != null)
            {
                // An electrical output uses URV - LRV, e.g. 20 - 4 = 16, and callers take its
                // absolute value; otherwise the pressure span is used, e.g. 0 to 1.6 gives 1.6. A
                // UUT info that is not a PressureTransmitterInfo gives NaN.
                if (uutInfo.IsElectricSignalData)
                {
                    temp = uutInfo.OutputSignal.URV - uutInfo.OutputSignal.LRV;
                }
                else
                {
                    temp = Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P);
                }
            }
            return temp;
        }

        /// <summary>
        /// 获取回程误差计算基准的压力传感器示值范围
        /// </summary>
        private double GetHysteresisToleranceForFirstCalibration()
        {
            var uutInfo = UUTInfo as PressureTransmitterInfo;
            double range = GetOutputRange();
            // The hysteresis percentage p comes from the accuracy grade setting's hysteresis table
            // for this FS accuracy, and the generic limit is span * p / 100, e.g. span 16 and p
            // 0.25 give 0.04.
            double accurancy = uutInfo.Accuracy.FSPercent;
            
            TransmitterAccuracyGradesSetting transmitterAccuracyGradeSetting = AccuracyGrades as TransmitterAccuracyGradesSetting;
            double p = transmitterAccuracyGradeSetting.GetAccuracyToleranceOfHysteresis2019(accurancy);
            double temp = (range * p) * 0.01;

            // For transmitter type ID 10030020 the chosen HART item overrides the generic limit:
            // PV uses the pressure span, AO and LOOP use a fixed span of 16 (p 0.25 gives 0.04),
            // and Percent uses p itself; any other HART item keeps the generic value.
            if (uutInfo.TransmitterType.UUTTypeID == 10030020)
            {
                if (SelectedHARTProcessItem  == HART.PV)
                {
                    temp = Math.Round(Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * p * 0.01, 8);
                }
                else if (SelectedHARTProcessItem == HART.AO || SelectedHARTProcessItem == HART.LOOP)
                {
                    temp = Math.Round(16 * p * 0.01, 8);
                }
                else if (SelectedHARTProcessItem == HART.Percent)
                {
                    temp = p;
                }
            }

            // The result is always non-negative and rounded to eight decimals, which removes
            // floating-point noise such as 0.040000000000000001.
            return Math.Round(Math.Abs(temp), 8);
        }

        #region ToleranceOfPressuredata

        /// <summary>
        /// 获取压力传感器的判定公差
        /// </summary>
        /// <param name="spData">检定点的计算数据</param>
        /// <returns>这个检定点的判定公差</returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            var uutInfo = UUTInfo as PressureTransmitterInfo;

            // The tolerance does not depend on spData: it is the FS accuracy percentage of the
            // output span, e.g. span 16 at 0.5 percent gives 0.08.
            double inputRange = GetOutputRange();
            double accurancy = uutInfo.Accuracy.FSPercent;

            double temp = (inputRange * accurancy) * 0.01;

            // Same HART overrides as the hysteresis limit but with the accuracy percentage: PV
            // uses the pressure span, AO and LOOP use 16 (0.5 percent gives 0.08), Percent returns
            // the accuracy value itself.
            if (uutInfo.TransmitterType.UUTTypeID == 10030020)
            {
                if (SelectedHARTProcessItem  == HART.PV)
                {
                    temp = Math.Round(Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * accurancy * 0.01, 8);
                }
                else if (SelectedHARTProcessItem == HART.AO || SelectedHARTProcessItem == HART.LOOP)
                {
                    temp = Math.Round(16 * accurancy * 0.01, 8);
                }
                else if (SelectedHARTProcessItem == HART.Percent)
                {
                    temp = accurancy;
                }
            }

            return Math.Round(Math.Abs(temp), 8);
        }

        private double GetPressureTolerance()
        {
            var uutInfo = UUTInfo as PressureTransmitterInfo;

            // Always based on the pressure span regardless of output type, e.g. a range of 0 to
            // 1.6 at 0.5 percent gives 0.008; CalculateSingleSetPoint stores it as the row's
            // pressure tolerance.
            double inputRange = Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P);
            double accurancy = uutInfo.Accuracy.FSPercent;

            double temp = (inputRange * accurancy) * 0.01;
            return Math.Round(temp,8);
        }

        /// <summary>
        /// 清除单个检定点的数据
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            var data = spData as RoundTripPressureTransmitterSetPointData;
            // Entered readings, tolerances and errors all become NaN so ValidSingleSetPoint
            // rejects the row until it is filled again; NominalValue, SetPoint and
            // AltitudeCorrection are not reset here.
            data.AscRefValue = data.DescRefValue 
                    = data.AscRefEMF = data.DescRefEMF 
                    = data.AscUUTValue= data.DescUUTValue 
                    = data.ToleranceOfReading = data.ToleranceOfHysteresisError 
                    = data.PressureToleranceOfReading = data.PressureToleranceOfHysteresisError
                    = data.ReadingError
                    = data.HysteresisError  = double.NaN;
            data.PressureReadingError = double.NaN;
            data.Passed = null;
            data.IsValidData = null;
            data.ToleranceOfReadingString = data.PressureToleranceOfReadingString = data.ToleranceOfHysteresisErrorString = data.PressureToleranceOfHysteresisErrorString = string.Empty;

        }

        /// <summary>
        /// 判断单个检定数据是否存在
        /// </summary>
        /// <param name="spData">要判断的点</param>
        /// <returns>存在，所有判定所需字段都有值返回true， 不存在，返回false</returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // With reading error not tested, any row counts as complete.
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;
            var data = spData as RoundTripPressureTransmitterSetPointData;

            // A row needs its set point and the ascending reference and UUT readings; the
            // descending pair is required only when hysteresis is tested, and one NaN among them
            // makes the row incomplete.
            List<double> doubleDataList = new List<double>();
            doubleDataList.Add(data.CalibrationPoint.SetPoint);
            doubleDataList.Add(data.AscRefValue);
            doubleDataList.Add(data.AscUUTValue);

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                doubleDataList.Add(data.DescRefValue);
                doubleDataList.Add(data.DescUUTValue);
            }

            return !(PressureDataCalculator.ContainNaN(doubleDataList));
        }

        /// <summary>
        /// 计算单个检定点的数据
        /// </summary>
        /// <param name="spData">要计算的点</param>
        /// <returns>计算完成之后该点能否判定为"合格"</returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Nothing is computed while reading error is not tested, and the point is reported as
            // passing.
            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            var data = spData as RoundTripPressureTransmitterSetPointData;

            // The row computes its own reading tolerance; the pressure tolerance is formatted with
            // UUTDecimalDigits2 rather than UUTDecimalDigits.
            data.ToleranceOfReading = spData.GetTolerance();
            data.ToleranceOfReadingString = "±" +DecimalDigitsRound.TailComplementZeroToCertainDigits(data.ToleranceOfReading, UUTDecimalDigits);
            data.PressureToleranceOfReading = GetPressureTolerance();
            data.PressureToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(data.PressureToleranceOfReading, UUTDecimalDigits2);

            var uutInfo = UUTInfo as PressureTransmitterInfo;
            // Same rule as CalculateToleranceOfPressureData, but applied to this row's tolerance.
            if (uutInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
            {
                data.ToleranceOfHysteresisError = GetHysteresisToleranceForFirstCalibration();
            }
            else
            {
                data.ToleranceOfHysteresisError = Math.Abs(data.ToleranceOfReading);
            }

            data.NominalValue = (UUTInfo as PressureTransmitterInfo).PressureToEMF(data.CalibrationPoint.SetPoint); //电子膜盒  从压力值转来 

            List<bool> passedList = new List<bool>();

            // With AscAverage both strokes are referenced to the nominal set point; otherwise the
            // measured reference pressures are used, and this choice feeds both the altitude
            // correction and the reference EMFs below.
            bool isAscAvg = (this.CalculationMethod == CalculationMethod.AscAverage);
            double altValue1 = isAscAvg ? data.CalibrationPoint.SetPoint : data.AscRefValue;
            double altValue2 = isAscAvg ? data.CalibrationPoint.SetPoint : data.DescRefValue;

            var pCalProfile = Profile as PressureCalibrationProfile;
            // Without altitude correction the correction is zero; otherwise the profile computes
            // it at the mean of the two references, in the UUT range's pressure unit.
            if (!pCalProfile.IsEnableAltitudeCorrection)
            {
                data.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, UUTDecimalDigits);
            }
            else
            {
                data.AltitudeCorrection = DecimalDigitsRound.RoundDouble(pCalProfile.CalAltitudeDiffCorrectionValue((altValue1 + altValue2) / 2, (UUTInfo as PressureGaugeInfo).Range.Unit.Name), UUTDecimalDigits);
            }

            // The correction in pressure units is kept, at UUTDecimalDigits2, for the
            // pressure-unit errors computed further down.
            double tempCor = DecimalDigitsRound.RoundDouble(data.AltitudeCorrection, UUTDecimalDigits2);

            // The pressure correction is converted to output units by applying PressureToEMF to
            // set point plus its magnitude and subtracting the nominal output, then restoring the
            // sign; e.g. if 0 to 1.6 maps linearly onto 4 to 20, set point 1.0 and correction
            // 0.002 give 14.02 - 14.00 = 0.02.
            var signalDigit = data.AltitudeCorrection >= 0 ? 1 : -1;
            data.AltitudeCorrection = signalDigit * (DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(Math.Abs(data.AltitudeCorrection) + data.CalibrationPoint.SetPoint), UUTDecimalDigits) - data.NominalValue);
            data.AltitudeCorrectionString = DecimalDigitsRound.Round(data.AltitudeCorrection, UUTDecimalDigits);


            // Reference outputs are derived from the reference pressures before the row parses its
            // own entries, then rounded to UUTDecimalDigits.
            double ascRefEMF = uutInfo.PressureToEMF(altValue1);
            double descRefEMF = uutInfo.PressureToEMF(altValue2);

            data.AssignmentData();

            ascRefEMF = DecimalDigitsRound.RoundDouble(ascRefEMF, UUTDecimalDigits);
            descRefEMF = DecimalDigitsRound.RoundDouble(descRefEMF, UUTDecimalDigits);

            // The stroke error is the rounded UUT reading minus the reference output plus the
            // altitude correction, e.g. UUT 14.03, reference 14.00 and correction 0.02 give 0.05.
            data.AscReadingError = DecimalDigitsRound.RoundDouble(data.AscUUTValue - ascRefEMF, UUTDecimalDigits) + data.AltitudeCorrection;
            data.AscUUTCorrectionValue = DecimalDigitsRound.RoundDouble(data.AscUUTValue - ascRefEMF + data.NominalValue, UUTDecimalDigits);

            data.DescReadingError = DecimalDigitsRound.RoundDouble(data.DescUUTValue - descRefEMF, UUTDecimalDigits) + data.AltitudeCorrection;
            data.DescUUTCorrectionValue = DecimalDigitsRound.RoundDouble(data.DescUUTValue - descRefEMF + data.NominalValue, UUTDecimalDigits);

            // The row's combined error is picked from the two stroke errors by GetAbsMaxValue.
            data.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { data.AscReadingError, data.DescReadingError });

            // For electrical outputs an additional pressure-unit error is computed from the UUT
            // pressure readings minus the reference pressures plus the pressure correction.
            if (uutInfo.IsElectricSignalData)
            {
                double ascUUTPressureValue = DecimalDigitsRound.RoundDouble(data.AscUUTPressureValue - altValue1, UUTDecimalDigits2) + tempCor;
                double descUUTPressureValue = DecimalDigitsRound.RoundDouble(data.DescUUTPressureValue - altValue2, UUTDecimalDigits2) + tempCor;
                data.PressureReadingError 
                    = PressureDataCalculator.GetAbsMaxValue(new List<double> { ascUUTPressureValue, descUUTPressureValue });
            }

            // A NaN error compares false, so an incomplete row fails this check.
            passedList.Add(Math.Abs(data.ReadingError) <= data.ToleranceOfReading);

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis subtracts the change in reference between strokes from the change in
                // UUT reading, e.g. UUT 14.03 and 14.00 with references 14.00 and 13.99 give |0.03
                // - 0.01| = 0.02.
                data.HysteresisError
                        = DecimalDigitsRound.RoundDouble(Math.Abs(data.AscUUTValue - data.DescUUTValue - (ascRefEMF - descRefEMF)), UUTDecimalDigits);
                passedList.Add(data.HysteresisError <= data.ToleranceOfHysteresisError);
            }
            // Passed stays null while the summaries are rebuilt, so the aggregation does not see a
            // stale verdict for this row.
            data.Passed = null;

            // Every single-point calculation re-aggregates all points, keeping the summary maxima
            // and item statuses current after each edit.
            CalculateAllSetpointsError();

            // An incomplete row returns false and keeps Passed null rather than reporting a
            // failure.
            if (!ValidSingleSetPoint(spData)) return false;

            data.Passed = passedList.All(b => b == true); //增加回程误差
            return data.Passed.Value;
        }
        #endregion

        #region NEW 选择弹出 IsReadingErrorPass IsHysteresisErrorPass

        /// <summary>
        /// 读数误差是否合格
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set
            {
                // Every assignment, even of an unchanged value, reruns SetIsCalibrationDataPass
                // and therefore IsValidData with its side effect on the static pressure status.
                SetPropertyValue(ref _IsReadingErrorPass, value);
                SetIsCalibrationDataPass();
            }
        }
        private bool _IsReadingErrorPass = true;

        /// <summary>
        /// 回程误差是否合格
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                // Same refresh as IsReadingErrorPass: any write recombines the three flags.
                SetPropertyValue(ref _IsHysteresisErrorPass, value);
                SetIsCalibrationDataPass();
            }
        }
        private bool _IsHysteresisErrorPass = true;

        /// <summary>
        /// 静压误差是否合格
        /// </summary>
        public bool IsStaticPressureErrorPass
        {
            get { return _IsStaticPressureErrorPass; }
            set
            {
                // DoIsPassStaticPressure writes this flag, which in turn refreshes the combined
                // certificate status.
                SetPropertyValue(ref _IsStaticPressureErrorPass, value);
                SetIsCalibrationDataPass();
            }
        }
        private bool _IsStaticPressureErrorPass = true;

        /// <summary>
        /// 合格证是否通过与否
        /// </summary>
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            // Written only by SetIsCalibrationDataPass while the data is valid; an invalid record
            // leaves its last value.
            set { SetPropertyValue(ref _isCalibrationDataPass, value); }
        }
        private bool _isCalibrationDataPass = true;

        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set
            {
                // Unknown after Clear, InCalibration while the data is incomplete, otherwise Pass
                // or UnPass from the three error flags.
                SetPropertyValue(ref _isCalibrationDataPassStatus, value, nameof(IsCalibrationDataPassStatus), true);
            }
        }
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        /// <summary>
        /// 把读数误差，回程误差，静压误差的结果合并在一起供合格证判定 提供一种方法以便于外部调用来判定
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            // The flags are combined only for complete data; incomplete data reports InCalibration
            // and leaves IsCalibrationDataPass untouched.
            if(IsValidData())
            {
                IsCalibrationDataPass = IsHysteresisErrorPass && IsStaticPressureErrorPass && IsReadingErrorPass;
                if (IsCalibrationDataPass)
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
            }
        }

        #endregion



        #region NEW  试验项目筛选

        #region NEW 静压误差

        public void CalculateStaticPressureTolerance(bool showtip)
        {
            // Only sensors of type D with a static standard get a tolerance; other cases leave
            // ToleranceOfStaticPressure unchanged.
            if (UUTInfo != null && StaticPressure != null)
            {
                var uutInfo = UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo;
                if (uutInfo.SensorType == PressureSensorType.D)
                {
                    double temp = PressureTransmitterStaticPressureHelper.GetStaticPressureTolerance(StaticPressure, uutInfo.Accuracy.FSPercent, uutInfo.Range, showtip);

                    // A helper result of -1 leaves the tolerance unchanged; otherwise the
                    // percentage is applied to the output span, e.g. 0.5 percent of 20 - 4 gives
                    // 0.08, rounded to eight decimals and made positive.
                    if (temp != -1)
                    {
                        double range = uutInfo.OutputSignal.URV - uutInfo.OutputSignal.LRV;
                        ToleranceOfStaticPressure = Math.Abs(Math.Round(temp * range * 0.01, 8));
                  
                    }
                }
            }
        }

        /// <summary>
        ///  静压误差试验
        /// </summary>
        /// <returns></returns>
        public string DoIsPassStaticPressure()
        {
            
            // An untested item counts as passing and contributes no message.
            if (TestItemOfStaticPressure == CalibrationRecordTestItemStatus.NotCalibration)
            {
                IsStaticPressureErrorPass = true;
                return string.Empty;
            }

            // Without a tolerance the item cannot be judged, so it returns to InCalibration with a
            // message, which makes Calculate report UnPass.
            if (double.IsNaN(ToleranceOfStaticPressure))
            {
                TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STSTICZEROUNQUALIFIED"));
            }
            // StaticPressureValue must be set at this point when the item is verified. The
            // comparison below uses the magnitude of the error, so shifts of either sign are judged.
            MaxStaticPressureError = DecimalDigitsRound.RoundDouble(StaticPressureValue.LowerOrRangeChangeValue, UUTDecimalDigits);

            // A NaN error, from missing zero readings, leaves the status and flag unchanged and
            // adds no message.
            if (!double.IsNaN(MaxStaticPressureError))
            {
                // The boundary is inclusive: an error of 0.08 against a tolerance of 0.08 passes.
                if (Math.Abs(MaxStaticPressureError) <= ToleranceOfStaticPressure)
                {
                    TestItemOfStaticPressure = CalibrationRecordTestItemStatus.Pass;
                    IsStaticPressureErrorPass = true;
                    return string.Empty;
                }
                else
                {
                    TestItemOfStaticPressure = CalibrationRecordTestItemStatus.UnPass;
                    IsStaticPressureErrorPass = false;
                    string pressureUnit = (UUTInfo as PressureTransmitterInfo).GetOutputSignalUnit();
                    // The message uses the zero string and the error string, each followed by the
                    // output unit, plus the item setting text.
                    return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STATICZEROUNQUALIFIED_WITHTEXT"),
                     ToleranceOfStaticPressureZeroStr + pressureUnit, MaxStaticPressureErrorStr + pressureUnit,
                            GetCalItemSettingTxt(TestItemOfStaticPressureWithCode, true));
                }
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        #endregion 试验项目筛选

        #region NEW  Uncertainty

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var datas = new ObservableCollection<SingleGroupRepeatabiletyData>();

            // Rows are matched by exact double equality with the requested set point, so the value
            // passed in must equal the stored set point exactly.
            var points = PressureData
                .Where(t => t.CalibrationPoint.SetPoint == setpoint)
                .ToList();
            // Each cycle contributes one ascending and one descending value, so 3 cycles give 6
            // expected values.
            int num = Profile.Cycles * 2;

            var d = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, num, UUTDecimalDigits);

            d.Datas = new ObservableCollection<SetPointDataValue>();
            var sourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // FromData collects UUT readings at UUTDecimalDigits, FromRefData collects reference
            // readings at ReferenceDecimalDigits; any other source type leaves Datas empty.
            foreach (var item in points)
            {
                if (sourceType == TypeAComponentDataSource.FromData)
                {
                    d.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits, 
                        Value = item.AscUUTValue
                    });
                    d.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits, 
                        Value = item.DescUUTValue
                    });
                }
                else if (sourceType == TypeAComponentDataSource.FromRefData)
                {
                    d.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = item.AscRefValue
                    });
                    d.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = item.DescRefValue
                    });
                }
            }

            datas.Add(d);
            return datas;
        }


        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // The model ID of the first final result is returned whatever set point or item type
            // is asked for; null when there is no result.
            return PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange parsedRange;
            // An unparsable UUT range string stops the method before any uncertainty is assigned.
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out parsedRange))
            {
                return;
            }
            
            var pointList = PressureDataFinalResult;

            if (uRecord != null)
            {
                foreach (var item in pointList)
                {
                    // Evaluation points are matched to final results by exact set point equality;
                    // unmatched results keep their current uncertainty.
                    var point = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (point != null)
                    {
                        // Pressure uncertainties are converted into the UUT range unit; a unit
                        // that is not a pressure unit is kept as a plain physical quantity.
                        if (PressureUnit.Parse(point.UncertaintyUnit) != Unit.Empty)
                        {
                            Pressure u = new Pressure(point.ExpandedUncertainty, point.UncertaintyUnit);
                            item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(u, parsedRange.Unit), point.InclusionFactor, "");
                        }
                        else
                        {
                            PhysicalQuantity u = new PhysicalQuantity(point.ExpandedUncertainty, point.UncertaintyUnit);
                            item.Uncertainty = new SetPointUncertainty(u, point.InclusionFactor, "");
                        }
                        item.UncertaintyModelID = point.EvaluationModel.ID;
                    }
                }

                // The largest expanded uncertainty among the results becomes the UUT info's
                // uncertainty strings; if none was assigned, the UUT info keeps its values.
                var maxSepointUncertainty = pointList
                    .Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                if (maxSepointUncertainty != null)
                {
                    this.UUTInfo.Uncertainty = maxSepointUncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = maxSepointUncertainty.EUncertaintyString;
                }
            }
        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // The final results are exposed as SetPointDataBase so the uncertainty services can
            // hand them back as dictionary keys.
            return PressureDataFinalResult?.Select(t => t as SetPointDataBase)?.ToList();
        }

        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                // Only keys that are SetPointFinalResult objects receive an uncertainty; other key
                // types are skipped.
                foreach (var item in udics.Keys)
                {
                    var spData = item as SetPointFinalResult;
                    if (spData != null)
                    {
                        spData.Uncertainty = udics[item];
                    }
                }

                // As in the other overload, the largest uncertainty among the final results is
                // copied into the UUT info.
                var maxSepointUncertainty = PressureDataFinalResult
                        ?.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                if (maxSepointUncertainty != null)
                {
                    this.UUTInfo.Uncertainty = maxSepointUncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = maxSepointUncertainty.EUncertaintyString;
                }
            }
        }

        #endregion

        #region NEW   历史误差

        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical errors are computed from the per-point summaries rather than from the
            // individual cycle rows.
            return GetHistoricalErrorDataInternal(record, PressureDataFinalResult);
        }

        protected override List<TestItemType> GetTestItemType()
        {
            var items = base.GetTestItemType();

            // Reading and hysteresis item types are added only when IsCalibration accepts their
            // current status.
            if (IsCalibration(TestItemOfReadingError))
                items.Add(TestItemType.ReadingError);
            if (IsCalibration(TestItemOfHysteresisError))
                items.Add(TestItemType.HysteresisError);

            return items;
        }

        #endregion

        #endregion

    }
}
