/*
 * Holds one flowmeter's part of a pressure-regulator calibration: the readings for each point and
 * cycle, the results for each set point, and the overall reading-error and hysteresis-error
 * verdicts with their display strings. Is1 picks whether the first or second flowmeter
 * description, point list and cycle count are used throughout. Initialize clears old data, builds
 * FlowData and SetPointResult from the profile with the same point objects in both, and groups
 * FlowData for display. AssignmentData parses the typed strings, CalculateSingleSetPoint works out
 * one point, and Calculate or CalculateAllSetpoints rolls maxima, tolerances and pass statuses up
 * into TestResult and NoPassContent.
 */
namespace Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter
{
    using Cal2.Core.Services;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
    using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Utils.TestData;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.VolFlow.Flowmeter;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;

    /// <summary>
    /// Pressure Regulator with Flowmeter 单个测试数据类.
    /// </summary>
    [Serializable]
    public class InnerDevice_Flowmeter_TestData : TestDataBase
    {
        #region Constructors

        /// <summary>
        /// Is1 keeps its default of false here, so every branch on it below uses the second
        /// flowmeter's info, points and cycle count.
        /// </summary>
        public InnerDevice_Flowmeter_TestData()
        {
            this.Initialize();
        }

        /// <summary>
        /// Is1 must be assigned before Initialize runs, because profile building and digit
        /// calculation branch on it. If the order were swapped, the data would be built for the
        /// second flowmeter even when the first was requested.
        /// </summary>
        public InnerDevice_Flowmeter_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy, bool is1)
            : base(uutInfo, profile, accuracy)
        {
            this.Is1 = is1;
            this.Initialize();
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Only the constructors set this. When true, FlowPoints1, CyclesFlowmeter1 and
        /// Flowmeter1Info are used; otherwise FlowPoints2, CyclesFlowmeter2 and Flowmeter2Info are
        /// used.
        /// </summary>
        public bool Is1 { get; private set; }

        /// <summary>
        /// Flat list with one entry per set point per cycle, in point-major order. InitilizeProfile
        /// adds each entry to this list and to its set point's SetPointDataList, so the two
        /// collections share the same objects and edits made through either are seen by both.
        /// </summary>
        private ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData> _FlowData;

        /// <summary>
        /// 标定步骤数据集合
        /// </summary>
        public ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData> FlowData
        {
            get
            {
                return this._FlowData;
            }
            set
            {
                this.SetPropertyValue(ref this._FlowData, value, "FlowData");
            }
        }

        /// <summary>
        /// Returns the UUTInfo DecimalDigits
        /// </summary>
        public int UUTDataDigits
        {
            get
            {
                // Returns 0 whenever UUTInfo is not the pressure-regulator-with-flowmeter info
                // type. Unlike the flowmeter-based digits elsewhere, this reads the info's own
                // Resolution or Resolution2 and EstimatedAccuracy.
                var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                if (null == uutInfo)
                {
                    return 0;
                }
                var currentResolution = this.Is1 ? uutInfo.Resolution : uutInfo.Resolution2;
                // Rounding the product to 7 decimals removes floating-point noise before the digit
                // count is taken. For example, 0.1 × 0.3 would otherwise be 0.030000000000000006
                // and not 0.03.
                return DecimalDigitsRound.GetDataDigits(Math.Round(currentResolution * uutInfo.EstimatedAccuracy, 7));
            }
        }

        /// <summary>
        /// Binary serialization skips this field, so after deserialization it stays null until
        /// InitilizeGroupedTestDataList builds it again from FlowData.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return this._GroupedTestDataList;
            }
            set
            {
                this.SetPropertyValue(ref this._GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        private ObservableCollection<PressureRegulatorWithFlowmeterSetPointFinalResult> _SetPointResult;
        /// <summary>
        /// 流量计多点数据结果集合，其中存储的二级集合为去除奇异值后的结果，一级集合包含了所有设定点
        /// </summary>
        public ObservableCollection<PressureRegulatorWithFlowmeterSetPointFinalResult> SetPointResult
        {
            get
            {
                return this._SetPointResult;
            }
            set
            {
                this.SetPropertyValue(ref this._SetPointResult, value, "SetPointResult");
            }
        }

        /// <summary>
        /// NaN means no maximum has been computed yet. The setter turns NaN into "/" for both
        /// display strings.
        /// </summary>
        private double _MaxReadingError = double.NaN;

        /// <summary>
        /// Gets or sets the max reading error.
        /// </summary>
        /// <value>The max reading error.</value>

        public double MaxReadingError
        {
            get
            {
                return this._MaxReadingError;
            }
            set
            {
                // The symbol handler is switched off on every assignment.
                // CalculateAllSetpointsError switches it back on only after it assigns a maximum
                // and the helper reports that a value was found, so an older symbol state is never
                // applied to a new number.
                this.MaxReadingErrorSymbolHandler.IsAvailable = false;
                if (double.IsNaN(value))
                {
                    this.MaxReadingErrorStr = "/";
                    this.MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    // The absolute error is formatted with the selected flowmeter's resolution and
                    // unit. The relative form below uses the span between that flowmeter's
                    // InputSignalU and InputSignalL.
                    var flowmeterDevice = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info : uutInfo.ExtendInfo.Flowmeter2Info;
                    var maxErrorStr = DecimalDigitsRound.RoundDataByResolution(value, flowmeterDevice.Resolution, uutInfo.FlowmeterEstimatedAccuracy);
                    this.MaxReadingErrorStr = String.Format("{0}{1}", maxErrorStr, flowmeterDevice.InputSignalUnitObject.Display);

                    // A missing upper or lower bound is read as 0, so a flowmeter with only an
                    // upper bound of 10 gets a span of 10.
                    double u = flowmeterDevice.InputSignalU.GetValueOrDefault();
                    double l = flowmeterDevice.InputSignalL.GetValueOrDefault();
                    // The error is shown as a percentage of the span, using the absolute
                    // difference so the order of the bounds does not matter. For example, a value
                    // of 0.2 with U = 10 and L = 0 gives 0.2 / 10 × 100 = 2, then rounded to
                    // UUTDecimalDigits.
                    this.MaxReadingErrorPercentStr = DecimalDigitsRound.Round(value / Math.Abs(u - l) * 100, this.UUTDecimalDigits);
                }
                // Both strings are updated before the value is stored, so they are already current
                // when the change notification for MaxReadingError is raised.
                this.SetPropertyValue(ref this._MaxReadingError, value, "MaxReadingError");
            }
        }

        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get
            {
                return this._MaxReadingErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref this._MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                // The handler is created on first access instead of in the constructor. It is
                // still created when this property is first read after deserialization, and the
                // setter below can replace it.
                if (null == _MaxReadingErrorSymbolHandler)
                {
                    _MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }
                // Registration happens only while Source is unset, so the two string properties
                // are added once per handler. A handler assigned through the setter without a
                // Source is registered on its next read.
                if (null == _MaxReadingErrorSymbolHandler.Source)
                {
                    _MaxReadingErrorSymbolHandler.Source = this;
                    _MaxReadingErrorSymbolHandler.AddProperty(() => this.MaxReadingErrorStr);
                    _MaxReadingErrorSymbolHandler.AddProperty(() => this.MaxReadingErrorPercentStr);
                }
                return _MaxReadingErrorSymbolHandler;
            }
            set
            {
                this.SetPropertyValue(ref this._MaxReadingErrorSymbolHandler, value, () => this.MaxReadingErrorSymbolHandler);
            }
        }

        private string _MaxReadingErrorPercentStr;

        /// <summary>
        /// for 次级页面显示数据
        /// </summary>
        public string MaxReadingErrorPercentStr
        {
            get
            {
                return this._MaxReadingErrorPercentStr;
            }
            set
            {
                this.SetPropertyValue(ref this._MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");
            }
        }

        private double _MaxHysteresisError = double.NaN;

        /// <summary>
        /// Gets or sets the max hysteresis error.
        /// </summary>
        /// <value>The max hysteresis error.</value>

        public double MaxHysteresisError
        {
            get
            {
                return this._MaxHysteresisError;
            }
            set
            {
                // Formatting follows the same rules as MaxReadingError, including the "/"
                // placeholder for NaN and the percentage of the input-signal span. No symbol
                // handler is involved for this value.
                if (double.IsNaN(value))
                {
                    this.MaxHysteresisErrorStr = "/";
                    this.MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    var flowmeterDevice = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info : uutInfo.ExtendInfo.Flowmeter2Info;
                    var maxErrorStr = DecimalDigitsRound.RoundDataByResolution(value, flowmeterDevice.Resolution, uutInfo.FlowmeterEstimatedAccuracy);
                    this.MaxHysteresisErrorStr = String.Format("{0}{1}", maxErrorStr, flowmeterDevice.InputSignalUnitObject.Display);

                    double u = flowmeterDevice.InputSignalU.GetValueOrDefault();
                    double l = flowmeterDevice.InputSignalL.GetValueOrDefault();
                    this.MaxHysteresisErrorPercentStr = DecimalDigitsRound.Round(value / Math.Abs(u - l) * 100, this.UUTDecimalDigits);
                }
                this.SetPropertyValue(ref this._MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        private string _MaxHysteresisErrorStr;

        public string MaxHysteresisErrorStr
        {
            get
            {
                return this._MaxHysteresisErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref this._MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }

        private string _MaxHysteresisErrorPercentStr;

        /// <summary>
        /// for 次级页面显示数据
        /// </summary>
        public string MaxHysteresisErrorPercentStr
        {
            get
            {
                return this._MaxHysteresisErrorPercentStr;
            }
            set
            {
                this.SetPropertyValue(ref this._MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");
            }
        }

        /// <summary>
        /// 相对于参考流量计而言的下，最大点的流量误差允许范围
        /// </summary>
        private double _ToleranceOfReading;
        /// <summary>
        /// Gets or sets the tolerance of flow reading.
        /// </summary>
        /// <value>The tolerance of flow reading.</value>
        public double ToleranceOfReading
        {
            get
            {
                return this._ToleranceOfReading;
            }
            set
            {
                // NaN shows as "/". Any other value is rounded by the selected flowmeter's
                // resolution and the shared FlowmeterEstimatedAccuracy, then followed by that
                // flowmeter's signal unit. The backing field starts at 0, so the display string
                // stays null until the first assignment.
                if (double.IsNaN(value))
                    this.ToleranceOfReadingStr = "/";
                else
                {
                    var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    var signalUnit = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info.InputSignalUnitObject : uutInfo.ExtendInfo.Flowmeter2Info.InputSignalUnitObject;
                    var currentResolution = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info.Resolution : uutInfo.ExtendInfo.Flowmeter2Info.Resolution;

                    string toleranceStr = DecimalDigitsRound.RoundDataByResolution(value, currentResolution, uutInfo.FlowmeterEstimatedAccuracy);
                    ToleranceOfReadingStr = String.Format("{0}{1}", toleranceStr, signalUnit.Display);
                }
                this.SetPropertyValue(ref this._ToleranceOfReading, value, "ToleranceOfReading");
            }
        }
        /// <summary>
        /// 误差允差（显示）
        /// </summary>
        private string _ToleranceOfReadingStr;
        /// <summary>
        /// Gets or sets the tolerance of flow reading string.
        /// </summary>
        /// <value>The tolerance of flow reading string.</value>
        public string ToleranceOfReadingStr
        {
            get { return this._ToleranceOfReadingStr; }
            set
            {
                this.SetPropertyValue(ref this._ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        /// <summary>
        /// 迟滞误差允差
        /// </summary>
        private double _ToleranceOfHysteresisError;
        public double ToleranceOfHysteresisError
        {
            get
            {
                return this._ToleranceOfHysteresisError;
            }
            set
            {
                // Formatted like ToleranceOfReading. CalculateToleranceOfFlowData sets this to the
                // absolute value of the reading tolerance, so the two display strings normally
                // match.
                if (double.IsNaN(value))
                    this.ToleranceOfHysteresisErrorStr = "/";
                else
                {
                    var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
                    var signalUnit = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info.InputSignalUnitObject : uutInfo.ExtendInfo.Flowmeter2Info.InputSignalUnitObject;
                    var currentResolution = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info.Resolution : uutInfo.ExtendInfo.Flowmeter2Info.Resolution;

                    string toleranceStr = DecimalDigitsRound.RoundDataByResolution(value, currentResolution, uutInfo.FlowmeterEstimatedAccuracy);
                    ToleranceOfHysteresisErrorStr = String.Format("{0}{1}", toleranceStr, signalUnit.Display);
                }
                this.SetPropertyValue(ref this._ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        /// <summary>
        /// 迟滞误差允差（显示）
        /// </summary>
        private string _ToleranceOfHysteresisErrorStr;
        public string ToleranceOfHysteresisErrorStr
        {
            get { return this._ToleranceOfHysteresisErrorStr; }
            set
            {
                this.SetPropertyValue(ref this._ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr");
            }
        }

        /// <summary>
        /// 示值误差测试结果备注
        /// </summary>
        public string ReadingErrorResultMessage
        {
            // Set to "/" when the data is incomplete, and to the localized pass text or a
            // tolerance-versus-maximum summary by CalculateAllSetpointsError.
            get;
            set;
        }

        /// <summary>
        /// 迟滞误差测试结果备注
        /// </summary>
        public string HysteresisErrorResultMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 压力调整步骤变化测试结果备注
        /// </summary>
        public string TappedChangesResultMessage
        {
            get;
            set;
        }

        /// <summary>
        /// A new list is built on every read. Calculate, GetIsDataCalcPass and IsPass judge the
        /// overall outcome from exactly these two item statuses.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() 
                {
                    this.TestItemOfReadingError,
                    this.TestItemOfHysteresisError,
                };
            }
        }

        /// <summary>
        /// No visual-inspection items exist for an inner flowmeter, so this list is always empty.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() 
                {
                    
                };
            }
        }

        #region 计算数据分类，压力调整步骤变化法

        /// <summary>
        /// Starts as None and is replaced in Initialize from the global or device-specific setting.
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.None;
        /// <summary>
        /// Gets or sets the calculation method.
        /// </summary>
        /// <value>The calculation method.</value>
        public CalculationMethod CalculationMethod
        {
            get
            {
                return this._CalculationMethod;
            }
            set
            {
                this.SetPropertyValue(ref this._CalculationMethod, value, "CalculationMethod");
            }
        }

        #endregion //计算数据分类，压力调整步骤变化法

        #region 数据检查类

        /// <summary>
        /// IsCheck flags record whether the test item was selected for calibration in the settings.
        /// InitialCalibrationItems sets them.
        /// </summary>
        private bool _IsCheckReadingError = false;
        /// <summary>
        /// Gets or sets a value indicating whether the reading error is checked.
        /// </summary>
        /// <value><c>true</c> if the reading error is checked; otherwise, <c>false</c>.</value>
        public bool IsCheckReadingError
        {
            get
            {
                return this._IsCheckReadingError;
            }
            set
            {
                this.SetPropertyValue(ref this._IsCheckReadingError, value, "IsCheckReadingError");
            }
        }

        private bool _IsCheckHysteresisError = false;
        /// <summary>
        /// Gets or sets a value indicating whether the hysteresis error is checked.
        /// </summary>
        /// <value><c>true</c> if the hysteresis error is checked; otherwise, <c>false</c>.</value>
        public bool IsCheckHysteresisError
        {
            get
            {
                return this._IsCheckHysteresisError;
            }
            set
            {
                this.SetPropertyValue(ref this._IsCheckHysteresisError, value, "IsCheckHysteresisError");
            }
        }

        /// <summary>
        /// Both pass flags start true, so the combined flag reads as passing until
        /// CalculateAllSetpointsError compares an actual maximum with its tolerance.
        /// </summary>
        private bool _IsReadingErrorPass = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is reading error pass.
        /// </summary>
        /// <value><c>true</c> if this instance is reading error pass; otherwise, <c>false</c>.</value>
        public bool IsReadingErrorPass
        {
            get
            {
                return this._IsReadingErrorPass;
            }
            set
            {
                // The combined pass flag and its status are recomputed on every assignment, even
                // one that leaves the value unchanged.
                this.SetPropertyValue(ref this._IsReadingErrorPass, value, "IsReadingErrorPass");
                this.SetIsCalibrationDataPass();
            }
        }

        private bool _IsHysteresisErrorPass = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is hysteresis error pass.
        /// </summary>
        /// <value><c>true</c> if this instance is hysteresis error pass; otherwise, <c>false</c>.</value>
        public bool IsHysteresisErrorPass
        {
            get
            {
                return this._IsHysteresisErrorPass;
            }
            set
            {
                this.SetPropertyValue(ref this._IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
                this.SetIsCalibrationDataPass();
            }
        }

        #endregion //数据检查类


        #region IsCalibrationDataPass

        private bool _isCalibrationDataPass = true;

        public bool IsCalibrationDataPass
        {
            get
            {
                return this._isCalibrationDataPass;
            }
            set
            {
                this.SetPropertyValue(ref this._isCalibrationDataPass, value, "IsCalibrationDataPass");
            }
        }

        /// <summary>
        /// Starts as Unknown, and Clear sets it back to Unknown. Only SetIsCalibrationDataPass
        /// moves it to Pass or UnPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        /// <summary>
        /// Gets or sets the is calibration data pass status.
        /// </summary>
        /// <value>The is calibration data pass status.</value>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get
            {
                return this._isCalibrationDataPassStatus;
            }
            set
            {
                this.SetPropertyValue(ref this._isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true);
            }
        }

        /// <summary>
        /// Combines the two flags with AND. For example, reading passes and hysteresis fails gives
        /// false and UnPass, while both true gives Pass.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            this.IsCalibrationDataPass = this.IsHysteresisErrorPass && this.IsReadingErrorPass;
            if (this.IsCalibrationDataPass)
                this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
            else
                this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
        }


        #endregion //IsCalibrationDataPass

        #region TestItemOfReadingError

        /// <summary>
        /// Items start as InCalibration, which Calculate and IsPass count as not passed, while
        /// GetIsDataCalcPass accepts it.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// Gets or sets the ReadingError test item.
        /// </summary>
        /// <value>ReadingError test item.</value>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get
            {
                return _TestItemOfReadingError;
            }
            set
            {
                // Acts only when SetPropertyValue reports a change. Marking the reading error as
                // NotCalibration also marks hysteresis as NotCalibration, because hysteresis is
                // judged from the same points. The reverse change does not restore hysteresis.
                if (this.SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    if (this._TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// A new object is built on each read, carrying the code "ReadingError" and the current
        /// status. The failure messages pass it to GetCalItemSettingTxt.
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = this.TestItemOfReadingError
                };
            }
        }

        #endregion //TestItemOfReadingError

        #region TestItemOfHysteresisError

        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// Gets or sets the HysteresisError test item.
        /// </summary>
        /// <value>HysteresisError test item.</value>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return this._TestItemOfHysteresisError;
            }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("HysteresisError")
                {
                    TestItemStatus = this.TestItemOfHysteresisError
                };
            }
        }

        #endregion //TestItemOfHysteresisError

        #endregion //Properties

        #region Methods

        #region ITestData

        /// <summary>
        /// The interface entry point always treats the data as existing, so a hysteresis item
        /// already Pass or UnPass keeps its status.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Only the "HysteresisError" entry of the settings is read. When it is absent, hysteresis
        /// status and its check flag are left as they are. The reading error is always forced back
        /// into calibration, whatever the settings say.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            var tempStatus = CalibrationRecordTestItemStatus.Unknown;
            Cal2.DomainModel.TestConfiguration.CalibrationItem item = null;

            item = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckHysteresisError = true;
                    //如果是新的测试数据，则为默认状态；如果不是新的，而且不是合格或者不合格状态，（上次是不校准被选中），
                    //那么也设置为默认状态
                    if (isNew || (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass &&
                       this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // A setting other than InCalibration is copied as it stands, by parsing its
                    // status id. For example, NotCalibration in the settings switches the
                    // hysteresis item off and excludes it from pass checks.
                    this.IsCheckHysteresisError = false;
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            // This runs after the hysteresis branch, and assigning InCalibration never triggers
            // the NotCalibration cascade in the setter, so the hysteresis status chosen above is
            // kept.
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.IsCheckReadingError = true;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Clear resets statuses and any existing point data first. The profile step that
            // follows then replaces the collections entirely, and the grouping step needs the new
            // FlowData, so this order must be kept.
            this.Clear();
            // The global calculation method wins unless it is None. In that case the
            // device-specific default for pressure regulators with flowmeters is used.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.None ? GlobalParam.Instance.PressureRegulatorWithFlowmeter.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            this.InitilizeProfile();
            this.InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// Initilizes the profile.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Without UUT info nothing is built, and FlowData and SetPointResult keep their
            // previous values.
            if (this.UUTInfo == null)
                return;

            var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            //浮子流量计，需要根据量程重新确定数据小数位数
            if (this.Is1)
            {
                var resolution = uutInfo.ExtendInfo.Flowmeter1Info.Resolution;
                // The estimated accuracy is always reset to the global default here, discarding
                // any value on the info object. It is then multiplied by the flowmeter's
                // resolution to decide how many decimals readings use.
                uutInfo.FlowmeterEstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy;
                UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(resolution * uutInfo.FlowmeterEstimatedAccuracy, 7));
            }
            else
            {
                var resolution2 = uutInfo.ExtendInfo.Flowmeter2Info.Resolution;
                uutInfo.FlowmeterEstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy;
                UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(resolution2 * uutInfo.FlowmeterEstimatedAccuracy, 7));
            }
            // Reference readings carry one decimal more than the unit under test. For example, if
            // GetDataDigits gives 2 for the UUT, reference values are rounded to 3.
            this.ReferenceDecimalDigits = UUTDecimalDigits + 1;

            // Building a new profile resets the reading error item, but hysteresis status is left
            // for InitialCalibrationItems to decide.
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            // New collections are assigned instead of clearing the old ones, so bindings see a
            // property change and no old point objects are carried over.
            this.SetPointResult = new ObservableCollection<PressureRegulatorWithFlowmeterSetPointFinalResult>();

            this.FlowData = new ObservableCollection<RoundTripPressureRegulatorWithFlowmeterSetPointData>();

            var currentProfile = this.Profile as PressureRegulatorWithFlowmeterCalibrationProfile;
            if (null != currentProfile)
            {
                ObservableCollection<CalibrationPointInfo> currentSetPointCollection;
                int pointCyclesCount = 0;
                if (this.Is1)
                {
                    // An empty point list is created and stored back on the profile, so a profile
                    // without points for this flowmeter is changed and yields no set points.
                    if (currentProfile.FlowPoints1 == null)
                        currentProfile.FlowPoints1 = new ObservableCollection<CalibrationPointInfo>();
                    currentSetPointCollection = currentProfile.FlowPoints1;
                    pointCyclesCount = currentProfile.CyclesFlowmeter1;
                }
                else
                {
                    if (currentProfile.FlowPoints2 == null)
                        currentProfile.FlowPoints2 = new ObservableCollection<CalibrationPointInfo>();
                    currentSetPointCollection = currentProfile.FlowPoints2;
                    pointCyclesCount = currentProfile.CyclesFlowmeter2;
                }

                // Builds points × cycles entries. For example, 3 set points and 2 cycles give 3
                // results of 2 entries each and 6 FlowData entries, ordered point 1 cycle 0, point
                // 1 cycle 1, point 2 cycle 0, and so on.
                for (int i = 0; i < currentSetPointCollection.Count; i++)
                {
                    var spResult = new PressureRegulatorWithFlowmeterSetPointFinalResult(this);
                    for (int j = 0; j < pointCyclesCount; j++)
                    {
                        var spData = new RoundTripPressureRegulatorWithFlowmeterSetPointData(false);

                        spData.TestData = this;
                        // CycleIndex counts from 0, while SequenceNumber counts set points from 1.
                        spData.CycleIndex = j;
                        spData.SequenceNumber = i + 1;
                        spData.SetPoint = currentSetPointCollection[i].SetPoint;
                        // When asked, the UUT readings in both directions start equal to the
                        // nominal set point, giving a zero reading error until they are
                        // overwritten.
                        if (isInitilizeRefValue)
                        {
                            spData.AscTappedValue = currentSetPointCollection[i].SetPoint;
                            spData.DescTappedValue = currentSetPointCollection[i].SetPoint;
                        }
                        spData.CalibrationPoint = currentSetPointCollection[i];
                        spResult.SetPointDataList.Add(spData);
                        this.FlowData.Add(spData);
                    }
                    spResult.SetPoint = currentSetPointCollection[i].SetPoint;
                    spResult.CalibrationPoint = currentSetPointCollection[i];
                    this.SetPointResult.Add(spResult);
                }
                // Every entry's calibration point is passed to the profile's rounding with this
                // instance as context. This covers each point once per cycle.
                this.Profile.RoundSetPoint(this.FlowData.Select(t => t.CalibrationPoint), this);
                // Assigns display order to the per-set-point results after all of them are added.
                SequencingService.SetCollectionSequence(this.SetPointResult);
            }
        }

        public void InitilizeGroupedTestDataList()
        {
            if (this.FlowData == null)
                return;
            // FlowData is grouped by each entry's CycleNumber, so the view shows one group per
            // cycle.
            this.GroupedTestDataList = CreateGroupedTestDataList(this.FlowData, "CycleNumber");
        }

        /// <summary>
        /// Resets the overall status and message and clears each result's and entry's test data.
        /// The collections and their set points stay in place.
        /// </summary>
        public override void Clear()
        {
            this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (this.SetPointResult != null)
            {
                foreach (var spResult in this.SetPointResult)
                    spResult.ClearTestData();
            }

            if (this.FlowData != null)
            {
                foreach (var spData in this.FlowData)
                {
                    spData.ClearTestData();
                }
            }
        }

        /// <summary>
        /// Determines whether [is valid setpoint data].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is valid data]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsValidData()
        {
            if (this.SetPointResult == null || this.SetPointResult.Count == 0)
                return false;
            else
            {
                // When the visual items do not all pass, the data counts as valid without checking
                // any point.
                if (!this.GetIsVisualTestItemPass())
                    return true;
                foreach (var spResult in this.SetPointResult)
                {
                    // A result with no entries makes the whole data set invalid, as does any
                    // single entry whose ValidData check fails.
                    if (spResult.SetPointDataList == null || spResult.SetPointDataList.Count == 0)
                        return false;
                    foreach (var item in spResult.SetPointDataList)
                    {
                        if (!item.ValidData())
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        ///  计算数据，通知数据有变化
        /// </summary>
        /// <returns>Returns calculate result</returns>
        public override bool Calculate()
        {
            StringBuilder strBuilder = new StringBuilder();
            // Set-point calculation is skipped when the reading error is NotCalibration. In that
            // case hysteresis is NotCalibration too, and NoPassContent ends up holding just a line
            // break.
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                strBuilder.AppendLine(this.CalculateAllSetpoints());
            }

            this.NoPassContent = strBuilder.ToString();

            // Only Pass and NotCalibration count as success, so an item still InCalibration, for
            // example because data is incomplete, makes TestResult UnPass.
            var returnValue = TestItemStatusList.All(b =>
                {
                    return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration;
                });
            if (returnValue)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return returnValue;
        }

        public override bool GetIsDataCalcPass()
        {
            // More lenient than Calculate: InCalibration is accepted as well, so this reports true
            // as long as no item has actually failed.
            var pass = TestItemStatusList.All(b =>
                {
                    return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration;
                });
            return pass;
        }

        public override void AssignmentData()
        {
            var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            double resolution = this.Is1 ? uutInfo.Resolution : uutInfo.Resolution2;

            // A zero estimated accuracy is replaced by the global default before any item is
            // processed, so the item-level rounding never multiplies the resolution by 0.
            if (uutInfo.FlowmeterEstimatedAccuracy == 0)
                uutInfo.FlowmeterEstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy;

            if (this.SetPointResult == null)
                return;
            foreach (var spResult in this.SetPointResult)
            {
                foreach (var item in spResult.SetPointDataList)
                {
                    item.AssignmentData();
                }
            }
        }

        /// <summary>
        /// Parses the eight typed strings of one entry. Reference values are rounded half-up to
        /// ReferenceDecimalDigits, and UUT readings are rounded by the selected flowmeter's
        /// resolution and the estimated accuracy.
        /// </summary>
        public override void AssignmentData(SetPointDataBase setPointData)
        {
            var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            var resolution = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info.Resolution : uutInfo.ExtendInfo.Flowmeter2Info.Resolution;

            if (uutInfo.FlowmeterEstimatedAccuracy == 0)
                uutInfo.FlowmeterEstimatedAccuracy = GlobalParam.Instance.PressureRegulatorWithFlowmeter.DefaultFlowmeterEstimatedAccuracy;

            if (setPointData is RoundTripPressureRegulatorWithFlowmeterSetPointData)
            {
                var currentSetPointData = setPointData as RoundTripPressureRegulatorWithFlowmeterSetPointData;
                double result;
                // Each successful parse clears IsInvalidData, so one readable field is enough to
                // mark the entry as valid. Each failed parse stores NaN in just that value.
                if (double.TryParse(currentSetPointData.AscNotCorrectRefValueString, out result))
                {
                    currentSetPointData.IsInvalidData = false;
                    currentSetPointData.AscNotCorrectRefValue = DecimalDigitsRound.RoundDouble45(result, this.ReferenceDecimalDigits);
                }
                else
                {
                    currentSetPointData.AscNotCorrectRefValue = double.NaN;
                }
                if (double.TryParse(currentSetPointData.DescNotCorrectRefValueString, out result))
                {
                    currentSetPointData.IsInvalidData = false;
                    currentSetPointData.DescNotCorrectRefValue = DecimalDigitsRound.RoundDouble45(result, this.ReferenceDecimalDigits);
                }
                else
                {
                    currentSetPointData.DescNotCorrectRefValue = double.NaN;
                }
                // The directly typed reference values parsed here are replaced in
                // CalculateSingleSetPoint by density-corrected values whenever the profile is of
                // the pressure-regulator-with-flowmeter type.
                if (double.TryParse(currentSetPointData.AscRefValueString, out result))
                {
                    currentSetPointData.IsInvalidData = false;
                    currentSetPointData.AscRefValue = DecimalDigitsRound.RoundDouble45(result, this.ReferenceDecimalDigits);
                }
                else
                {
                    currentSetPointData.AscRefValue = double.NaN;
                }
                if (double.TryParse(currentSetPointData.DescRefValueString, out result))
                {
                    currentSetPointData.IsInvalidData = false;
                    currentSetPointData.DescRefValue = DecimalDigitsRound.RoundDouble45(result, this.ReferenceDecimalDigits);
                }
                else
                {
                    currentSetPointData.DescRefValue = double.NaN;
                }
                if (double.TryParse(currentSetPointData.AscNotTappedValueString, out result))
                {
                    currentSetPointData.IsInvalidData = false;
                    currentSetPointData.AscNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(result, resolution, uutInfo.FlowmeterEstimatedAccuracy);
                }
                else
                {
                    currentSetPointData.AscNotTappedValue = double.NaN;
                }
                if (double.TryParse(currentSetPointData.DescNotTappedValueString, out result))
                {
                    currentSetPointData.IsInvalidData = false;
                    currentSetPointData.DescNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(result, resolution, uutInfo.FlowmeterEstimatedAccuracy);
                }
                else
                {
                    currentSetPointData.DescNotTappedValue = double.NaN;
                }
                if (double.TryParse(currentSetPointData.AscTappedValueString, out result))
                {
                    currentSetPointData.IsInvalidData = false;
                    currentSetPointData.AscTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(result, resolution, uutInfo.FlowmeterEstimatedAccuracy);
                }
                else
                {
                    currentSetPointData.AscTappedValue = double.NaN;
                }
                if (double.TryParse(currentSetPointData.DescTappedValueString, out result))
                {
                    currentSetPointData.IsInvalidData = false;
                    currentSetPointData.DescTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(result, resolution, uutInfo.FlowmeterEstimatedAccuracy);
                }
                else
                {
                    currentSetPointData.DescTappedValue = double.NaN;
                }

                // Reached only when the flag was already set and none of the eight strings parsed.
                // The six shown inputs are then replaced with "---". The two uncorrected reference
                // strings are left as they are.
                if (currentSetPointData.IsInvalidData)
                {
                    currentSetPointData.AscNotTappedValueString = currentSetPointData.AscRefValueString = currentSetPointData.AscTappedValueString = currentSetPointData.DescNotTappedValueString = currentSetPointData.DescRefValueString = currentSetPointData.DescTappedValueString = "---";
                }
            }
        }

        public string CalculateAllSetpoints()
        {
            string strResult = string.Empty;
            var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // Tolerances are refreshed first, so that even the incomplete-data branch leaves
            // ToleranceOfReading and its string in step with the current item statuses.
            this.CalculateToleranceOfFlowData();

            // The flag is true only when FlowData has at least one entry and every entry passes
            // ValidData. An empty list is treated as incomplete.
            var any = this.FlowData.Count > 0 && this.FlowData.All(spData =>
            {
                return spData.ValidData();
            });

            if (any)
            {
                foreach (var item in this.SetPointResult)
                {
                    item.Calculate();
                }
                // After each result is calculated, the results' calibration points are rounded
                // again before the maxima and pass statuses are derived from them.
                this.Profile.RoundSetPoint(this.SetPointResult.Select(t => t.CalibrationPoint), this);
                strResult = this.CalculateAllSetpointsError();
            }
            else
            {
                // With incomplete data both items go back to InCalibration. Hysteresis is left
                // alone if it was excluded, so a user's NotCalibration choice survives.
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                this.ReadingErrorResultMessage = this.HysteresisErrorResultMessage = this.TappedChangesResultMessage = "/";
            }

            return strResult;
        }

        /// <summary>
        /// 计算标定到主流量计之上的数据误差
        /// </summary>
        /// <returns></returns>
        private string CalculateAllSetpointsError()
        {
            var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // Tolerances are refreshed again because CalculateSingleSetPoint calls this method
            // directly, without CalculateAllSetpoints running first.
            this.CalculateToleranceOfFlowData();
            var errorBuilder = new StringBuilder();
            bool hasValue = false;
            // The largest absolute error among the per-set-point maxima becomes MaxReadingError.
            // Its setter also rebuilds the display strings and switches the symbol handler off.
            this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(this.SetPointResult.Select(spdData =>
            {
                return spdData.MaxReadingError;
            }).ToList(), ref hasValue);
            // The handler is re-enabled and applied only when the helper reports that it found a
            // value. Otherwise the "/" or formatted strings stay as the setter produced them.
            if (hasValue)
            {
                this.MaxReadingErrorSymbolHandler.IsAvailable = true;
                this.MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
            }

            // The item status comes from every set point's own pass flag, not from comparing the
            // overall maximum with ToleranceOfReading. The overall comparison is stored separately
            // in IsReadingErrorPass at the end.
            var tempPass1 = this.SetPointResult.All(spData =>
            {
                return spData.IsReadingErrorPass;
            });

            if (tempPass1)
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                //示值误差
                this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                //示值误差
                var readingError = this.MaxReadingError;
                var readingErrorTolerance = this.ToleranceOfReading;
                var readingErrorPercent = this.MaxReadingErrorStr;
                var readingErrorToleranceStr = this.ToleranceOfReadingStr;
                // The message pairs the tolerance string with MaxReadingErrorStr, the absolute
                // error with its unit, not the percentage string.
                this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + readingErrorToleranceStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + readingErrorPercent;
                errorBuilder.AppendLine(
                    string.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"),
                        readingErrorToleranceStr,
                        readingErrorPercent,
                        this.GetCalItemSettingTxt(this.TestItemOfReadingErrorWithCode, true)));
            }

            // An excluded hysteresis item keeps its status, and neither its maximum nor its
            // message is recomputed.
            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(
                this.SetPointResult.Select(spdData => spdData.MaxHysteresisError).ToList());
                var tempPass2 = this.SetPointResult.All(spData =>
                {
                    return spData.IsHysteresisErrorPass;
                });

                if (tempPass2)
                {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    //最大迟滞误差
                    this.HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    //最大迟滞误差
                    var maximumHysteresisError = this.MaxHysteresisError;
                    var maximumHysteresisErrorOfTolerance = this.ToleranceOfHysteresisError;
                    var maximumHysteresisErrorPercent = this.MaxHysteresisErrorStr;
                    var maximumHysteresisErrorOfToleranceStr = this.ToleranceOfHysteresisErrorStr;
                    if (!string.IsNullOrEmpty(this.HysteresisErrorResultMessage))
                        this.HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + maximumHysteresisErrorOfToleranceStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + maximumHysteresisErrorPercent;
                    errorBuilder.AppendLine(
                        string.Format(
                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORINFO_WITHTEXT"),
                            maximumHysteresisErrorOfToleranceStr,
                            maximumHysteresisErrorPercent,
                            this.GetCalItemSettingTxt(this.TestItemOfHysteresisErrorWithCode, true)));
                }
            }

            // The overall pass flags are updated only when a maximum exists. With a NaN tolerance
            // the comparison is false. For example, a maximum of -0.3 against a tolerance of 0.5
            // passes because |-0.3| ≤ 0.5.
            if (!double.IsNaN(this.MaxReadingError))
                this.IsReadingErrorPass = Math.Abs(this.MaxReadingError) <= ToleranceOfReading;
            if (!double.IsNaN(this.MaxHysteresisError))
                this.IsHysteresisErrorPass = Math.Abs(this.MaxHysteresisError) <= ToleranceOfHysteresisError;

            return errorBuilder.ToString();
        }

        public void CalculateToleranceOfFlowData()
        {
            var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // The tolerance is computed only while the reading error is being or has been
            // calibrated. Unknown and NotCalibration give NaN, which shows as "/".
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown &&
                this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The device tolerance for this flowmeter is rounded to 8 decimals so that later
                // comparisons are not affected by floating-point noise.
                this.ToleranceOfReading = Math.Round(uutInfo.GetInnerDeviceTolerance(false, this.Is1), 8);
            }
            else
            {
                this.ToleranceOfReading = double.NaN;
            }

            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown &&
                this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Must run after the reading tolerance is set, because the hysteresis tolerance is
                // the absolute value of it. If the reading tolerance is NaN, this is NaN as well.
                this.ToleranceOfHysteresisError = Math.Abs(this.ToleranceOfReading);
            }
            else
            {
                this.ToleranceOfHysteresisError = double.NaN;
            }
        }

        /// <summary>
        /// 应用数值符号
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            // Only the reading-error handler is applied; the hysteresis values have no symbol
            // handler.
            if (this.MaxReadingErrorSymbolHandler.CanProcess(null))
            {
                this.MaxReadingErrorSymbolHandler.Process(null);
            }
        }

        /// <summary>
        /// Determines whether this instance is pass.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is pass; otherwise, <c>false</c>.
        /// </returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            var tempUnPass = false;
            // Reads the current statuses without recalculating. Any item that is neither
            // NotCalibration nor Pass, including InCalibration or Unknown, makes the result
            // UnPass.
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration
                    && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    tempUnPass = true;
                    break;
                }
            }
            this.TestResult = tempUnPass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        public override string GetNoPassItem()
        {
            // Returns the text stored by the last Calculate, or the empty string set by Clear.
            return this.NoPassContent;
        }

        #endregion End ITestData

        /// <summary>
        /// Datas the mapping.
        /// </summary>
        public override void DataMapping()
        {
            // Points every result and its entries back at this instance. FlowData needs no
            // separate pass, because InitilizeProfile put the same entry objects in both
            // collections.
            if (this.SetPointResult != null)
            {
                foreach (var spResult in this.SetPointResult)
                {
                    spResult.TestData = this;
                    foreach (var item in spResult.SetPointDataList)
                        item.TestData = this;
                }
            }
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            var dataList = new List<double>();
            if (spData.GetType() == typeof(RoundTripPressureRegulatorWithFlowmeterSetPointData))
            {
                var currentSp = spData as RoundTripPressureRegulatorWithFlowmeterSetPointData;
                // Entries flagged as invalid count as valid here, so an unfilled point does not
                // block the check.
                if (currentSp.IsInvalidData)
                    return true;
                // The set point and the ascending reference and reading must all be numbers. The
                // descending pair is required only when hysteresis is calibrated, so a one-way run
                // can be valid.
                dataList.Add(currentSp.CalibrationPoint.SetPoint);
                dataList.Add(currentSp.AscRefValue);
                dataList.Add(currentSp.AscTappedValue);
                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    dataList.Add(currentSp.DescRefValue);
                    dataList.Add(currentSp.DescTappedValue);
                }
            }
            return !PressureDataCalculator.ContainNaN(dataList);
        }

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            // Every point gets the same tolerance, the flowmeter's device tolerance. The entry
            // argument is not used.
            return uutInfo.GetInnerDeviceTolerance(false, this.Is1);
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            if (spData.GetType() == typeof(RoundTripPressureRegulatorWithFlowmeterSetPointData))
            {
                var currentSpData = spData as RoundTripPressureRegulatorWithFlowmeterSetPointData;
                // Resets the computed and entered numbers to NaN and the verdicts to null. The
                // uncorrected reference values and the typed strings are left untouched.
                currentSpData.IsValidData = currentSpData.Passed = null;
                currentSpData.AscRefValue = currentSpData.DescRefValue =
                    currentSpData.AscNotTappedValue = currentSpData.AscTappedValue =
                    currentSpData.DescNotTappedValue = currentSpData.DescTappedValue =
                    currentSpData.AscTappedChangeValue = currentSpData.DescTappedChangeValue = double.NaN;
                currentSpData.ToleranceOfReading = currentSpData.ToleranceOfTappedChanges = currentSpData.ToleranceOfHysteresisError = double.NaN;
                currentSpData.ReadingError = currentSpData.TappedChanges = currentSpData.HysteresisError = double.NaN;
                currentSpData.ReadingErrorString = "";
            }
        }

        /// <summary>
        /// Returns false for any other entry type, and true without computing when the reading
        /// error is excluded.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            var tempPass = new List<bool>();
            if (spData.GetType() != typeof(RoundTripPressureRegulatorWithFlowmeterSetPointData))
            {
                return false;
            }
            else if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            var uutInfo = this.UUTInfo as PressureRegulatorWithFlowmeterInfo;
            var currentResolution = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info.Resolution : uutInfo.ExtendInfo.Flowmeter2Info.Resolution;
            var currentSpData = spData as RoundTripPressureRegulatorWithFlowmeterSetPointData;
            // The tolerance is rounded to 8 decimals and shown with a "±" prefix. The same
            // absolute value serves as this point's hysteresis tolerance.
            currentSpData.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
            currentSpData.ToleranceOfReadingString = "±" + DecimalDigitsRound.RoundDataByResolution(currentSpData.ToleranceOfReading, currentResolution, uutInfo.FlowmeterEstimatedAccuracy);
            currentSpData.ToleranceOfHysteresisError = Math.Abs(currentSpData.ToleranceOfReading);

            var uutCalDensity = this.Is1 ? uutInfo.ExtendInfo.Flowmeter1Info.Density.Density : uutInfo.ExtendInfo.Flowmeter2Info.Density.Density;
            var currentProfile = this.Profile as PressureRegulatorWithFlowmeterCalibrationProfile;
            if (null != currentProfile)
            {
                // The reference readings are corrected by the square root of the standard medium's
                // density over the flowmeter's calibration density. For example, 1.2 over 1.0
                // gives about 1.0954, turning an uncorrected 10.0 into 10.954 at 3 reference
                // decimals.
                currentSpData.FlowmeterCorrectionFactor = Math.Sqrt(currentProfile.SMDensity.Density / uutCalDensity);
                var ascRefV = currentSpData.AscNotCorrectRefValue * currentSpData.FlowmeterCorrectionFactor;
                currentSpData.AscRefValue = DecimalDigitsRound.RoundDouble45(ascRefV, this.ReferenceDecimalDigits);
                var descRefV = currentSpData.DescNotCorrectRefValue * currentSpData.FlowmeterCorrectionFactor;
                currentSpData.DescRefValue = DecimalDigitsRound.RoundDouble45(descRefV, this.ReferenceDecimalDigits);
            }
            // Without a matching profile, the reference values parsed in AssignmentData are used
            // uncorrected.
            double ascRef = currentSpData.AscRefValue;
            double descRef = currentSpData.DescRefValue;

            // The reading error is the UUT reading minus the rounded reference. For example, 10.2
            // − 10.954 = −0.754 before rounding by resolution. The same number is stored as both
            // the tapped and the plain reading error.
            currentSpData.AscTappedReadingError = currentSpData.AscReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(currentSpData.AscTappedValue - DecimalDigitsRound.RoundDouble(ascRef, this.ReferenceDecimalDigits), currentResolution, uutInfo.FlowmeterEstimatedAccuracy);
            currentSpData.DescTappedReadingError = currentSpData.DescReadingError = DecimalDigitsRound.RoundDoubleDataByResolution(currentSpData.DescTappedValue - DecimalDigitsRound.RoundDouble(descRef, this.ReferenceDecimalDigits), currentResolution, uutInfo.FlowmeterEstimatedAccuracy);
            // The correction value is the set point plus the reading error, rounded to the UUT's
            // decimals.
            currentSpData.AscTappedCorrectionValue = DecimalDigitsRound.RoundDouble(currentSpData.AscTappedReadingError + currentSpData.SetPoint, this.UUTDecimalDigits);
            currentSpData.DescTappedCorrectionValue = DecimalDigitsRound.RoundDouble(currentSpData.DescTappedReadingError + currentSpData.SetPoint, this.UUTDecimalDigits);
            // The point's reading error is the larger in magnitude of the ascending and descending
            // errors, and it passes when that magnitude is within the tolerance.
            currentSpData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { currentSpData.AscReadingError, currentSpData.DescReadingError });
            tempPass.Add(Math.Abs(currentSpData.ReadingError) <= currentSpData.ToleranceOfReading);

            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis here is the gap between the ascending and descending reference
                // values, not between the UUT readings, rounded by resolution.
                currentSpData.HysteresisError = DecimalDigitsRound.RoundDoubleDataByResolution(Math.Abs(currentSpData.AscRefValue - currentSpData.DescRefValue), currentResolution, uutInfo.FlowmeterEstimatedAccuracy);
                tempPass.Add(currentSpData.HysteresisError <= currentSpData.ToleranceOfHysteresisError);
            }
            // The verdict is cleared before the overall maxima are refreshed, and it stays null
            // when the point then fails ValidSingleSetPoint.
            currentSpData.Passed = null;
            this.CalculateAllSetpointsError();
            if (!this.ValidSingleSetPoint(spData))
                return false;
            // The point passes only if every recorded check passed: the reading error, plus
            // hysteresis when it is calibrated.
            currentSpData.Passed = tempPass.All(b => b);
            return currentSpData.Passed ?? false;
        }
        #endregion
    }
}
