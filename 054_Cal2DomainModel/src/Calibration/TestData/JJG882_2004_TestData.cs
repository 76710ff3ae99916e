/*
 * Keeps the verification record of a pressure transmitter: pass/fail statuses of four visual
 * items, round-trip readings for every profile point and cycle, per-point final results, reading
 * and hysteresis tolerances, static-pressure data and uncertainty results. Initialize clears
 * everything, takes digit counts and the calculation method from the UUT info and global settings,
 * and then builds the readings from the profile. AssignmentData turns entered strings into rounded
 * numbers. CalculateSingleSetPoint works out one row's errors and then refreshes every aggregate
 * through CalculateAllSetpointsError, while Calculate judges all enabled items and sets TestResult
 * and NoPassContent. Across these methods a NotCalibration status means the item is skipped, and
 * the four visual statuses are tied to result-item wrappers through TestItemStatusBinding and
 * TestItemStatusReverseBinding.
 */
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.Calibration.TestItem;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 核检数据--压力变送器
    /// </summary>
    [Serializable]
    public class JJG882_2004_TestData : TestDataBase
    {
        #region 目视检查
        /// <summary>
        /// Appearance result wrapper, built on the first read of TestItemOfAppearanceCheckWithCode.
        /// ImportOtherItemTestData replaces it wholesale, so it can hold the object of another
        /// record.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        #endregion

        #region 密封性检查
        private TestResultItemWithBool _TestItemOfTightnessWithCode;
        #endregion

        #region 绝缘电阻
        /// <summary>
        /// Unlike the Boolean wrappers, this one holds the measured reading as well as the verdict,
        /// and JudgeInsulationResistance judges it.
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistanceWithCode;
        /// <summary>
        /// Lower limit for the insulation resistance reading: a value passes when it is at least
        /// this, so 20 passes and 19.9 fails. Calculate also puts it into the failure message next
        /// to the measured value.
        /// </summary>
        private const int TOLERANCE_OF_INSULATION_RESISTANCE_VALUE = 20;//绝缘电阻的允许误差值
        #endregion

        #region 绝缘强度
        private TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;
        #endregion

        #region 核检数据
        /// <summary>
        /// 压力检测数据。
        /// </summary>
        private ObservableCollection<RoundTripPressureTransmitterSetPointData> _PressureData;

        /// <summary>
        /// 测试数据(循环分组)
        /// </summary>
        [NonSerialized]
        private System.Windows.Data.ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// 获取或设置HART进程变量。
        /// </summary>
        public HART SelectedHARTProcessItem
        {
            get { return _SelectedHARTProcessItem; }
            set { SetPropertyValue(ref _SelectedHARTProcessItem, value, "SelectedHARTProcessItem"); }
        }
        /// <summary>
        /// Default HART item until Initialize copies the UUT's HARTProcessItem.
        /// GetSingleSetPointTolerance reads it to choose the tolerance formula for one transmitter
        /// type.
        /// </summary>
        private HART _SelectedHARTProcessItem = HART.PV;
        #endregion

        #region 状态
        /// <summary>
        /// Visual items start as Pass, so a fresh record fails them only after something sets
        /// another status.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _TestItemOfTightness = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Set through IsPassInsulationResistanceItem, whose setter re-runs
        /// DoIsPassInsulationResistance; the judgement itself never reads this value.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Starting reading, copied into the insulation wrapper when that wrapper is created. At 21
        /// it is above the limit of 20, so an untouched record passes this item.
        /// </summary>
        private double _InsulationResistanceValue = 21;
        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        // 采用导气孔的计算类型
        private CalculationMethod _CalculationMethod = CalculationMethod.Empty;
        // 使用导气孔的计算方式时，是否需要检查“示值误差”。
        private bool _IsCheckReadingError = false;
        // 使用导气孔的计算方式时，是否需要检查“变差”
        private bool _IsCheckHysteresisError = false;
        /// <summary>
        /// Reading and hysteresis start InCalibration, meaning not yet judged. Calculate counts
        /// that as a failure, while GetIsDataCalcPass does not.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        #endregion

        #region 最终结果
        /// <summary>
        /// One entry per profile point, filled by InitilizeProfile and reused by
        /// CalculateAllSetpointsError, which looks entries up by CalibrationPoint.SequenceNumber.
        /// </summary>
        private ObservableCollection<SetPointFinalResult> _PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();
        #endregion

        #region 允差
        /// <summary>
        /// NaN marks a value not yet calculated; each numeric setter below renders NaN as "/" in
        /// its companion strings.
        /// </summary>
        private double _MaxReadingError = double.NaN;
        private string _MaxReadingErrorStr;
        private string _MaxReadingErrorPercentStr;
        private double _MaxHysteresisError = double.NaN;
        private string _MaxHysteresisErrorStr;
        private string _MaxHysteresisErrorPercentStr;
        private double _ToleranceOfReading;
        private string _ToleranceOfReadingStr;
        private string _ToleranceOfReadingPercentStr;
        private double _ToleranceOfHysteresisError;
        private string _ToleranceOfHysteresisErrorStr;
        private string _ToleranceOfHysteresisPercentStr;
        #endregion

        #region 静压影响

        /// <summary>
        /// Static-pressure item starts off and InCalibration. InitialCalibrationItems turns it on
        /// only for sensor type D with the item enabled in the settings.
        /// </summary>
        private bool _IsCheckStaticPressure = false;
        private CalibrationRecordTestItemStatus _TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Raw readings at atmosphere and under static pressure, held both as strings and as
        /// numbers. AssignmentStaticPressureData parses the strings, and Clear resets only the
        /// numbers.
        /// </summary>
        private StaticPressureSetPointData _StaticPressureValue;
        private Pressure _StaticPressure;
        private string _StaticPressureStr;
        private double _MaxStaticPressureError;
        private string _MaxStaticPressureErrorStr;
        private double _ToleranceOfStaticPressure;
        /// <summary>
        /// Tolerance text as typed. AssignmentStaticPressureData parses it into
        /// ToleranceOfStaticPressure, whose setter writes it back padded to UUTDecimalDigits.
        /// </summary>
        private string _ToleranceOfStaticPressureZeroStr;
        #endregion

        #region 超量程记录
        /// <summary>
        /// Over-range events, only stored and exposed by this class.
        /// </summary>
        private List<OverPressureInfo> _OverPressureRecord;
        #endregion

        #region 构造函数。
        /// <summary>
        /// If UUTInfo is still null when Initialize runs, Initialize only clears and builds no
        /// readings.
        /// </summary>
        public JJG882_2004_TestData()
            : base()
        {
            Initialize();
        }
        /// <summary>
        /// 初始化一个新的压力变送器核检数据实例。
        /// </summary>
        /// <param name="uutInfo">压力变送器的基本信息</param>
        /// <param name="profile">规程</param>
        /// <param name="accuracy">精度等级,JJG882-2004规程的精度等级的具体值计算在此取最大值，而向导界面输入的精度是FS%</param>
        public JJG882_2004_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            // Initialize runs after the base constructor, so it reads UUTInfo and Profile as the
            // base constructor leaves them and builds the readings from them.
            Initialize();
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// 获取检定结果状态列表。
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // Builds a new list on each read, with the seven statuses in a fixed order.
                // IsValidData, Calculate and IsPass judge the record from it; changing the list
                // changes no property.
                return new List<CalibrationRecordTestItemStatus>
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
                // Only the four visual statuses, without reading error, hysteresis or static
                // pressure.
                return new List<CalibrationRecordTestItemStatus>
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfTightness,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationStrength,
                };
            }
        }
        /// <summary>
        /// Summary text from CalculateAllSetpoints and CalculateAllSetpointsError: "/" when
        /// readings are incomplete, the localized pass text, or the tolerance and maximum error
        /// when the item fails.
        /// </summary>
        public string ReadingErrorResultMessage
        {
            get;
            set;
        }
        public string HysteresisErrorResultMessage
        {
            get;
            set;
        }
        #endregion

        #region 方法
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passes isNew as false, so a loaded Pass or UnPass for hysteresis and static pressure
            // survives re-initialization.
            this.InitialCalibrationItems(false, calItemsSetting);
        }
        /// <summary>
        /// 初始化检定项目。
        /// </summary>
        /// <param name="isNew">是否是新的数据(如果是新的事件，则要初始化是否需要检定静压影响)。</param>
        /// <param name="calItemsSetting">检定项目的配置信息。</param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem ci = null;

            // Each visual wrapper receives the whole settings list.
            this.TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            this.TestItemOfTightnessWithCode.Initialize(calItemsSetting);
            this.TestItemOfInsulationResistanceWithCode.Initialize(calItemsSetting);
            this.TestItemOfInsulationStrengthWithCode.Initialize(calItemsSetting);
            // Reading error is always reset to InCalibration and marked as checked, whatever the
            // settings say; no setting code is looked up for it.
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.IsCheckReadingError = true;
            // A missing HysteresisError setting leaves both IsCheckHysteresisError and the
            // hysteresis status as they were.
            ci = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (ci != null)
            {
                // Statuses are compared by StatusID. Any selected status other than InCalibration,
                // such as NotCalibration, is copied as it is and turns the check off.
                if (ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    //表示需要变差
                    this.IsCheckHysteresisError = true;
                    //如果是新的数据，则需要重新初始化。Unknown属性，如果是加载的历史数据则不初始化。
                    if (isNew || (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass &&
                        this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // Only a new record, or one without a final verdict, is reset; a loaded
                        // Pass or UnPass is kept.
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    this.IsCheckHysteresisError = false;
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID);
                }
            }

            // Static pressure applies only to sensor type D, and all other types are forced to
            // NotCalibration, which IsValidData and Calculate then skip. UUTInfo must be a
            // PressureTransmitterInfo here; otherwise the cast yields null and reading SensorType
            // throws.
            if (((UUTInfo as PressureTransmitterInfo).SensorType != PressureSensorType.D))
            {
                this.IsCheckStaticPressure = false;
                this.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                // For type D the StaticPressure setting decides, following the same rules as
                // hysteresis. Without that setting the item keeps its current state.
                ci = calItemsSetting.Where(t => t.Code == "StaticPressure").FirstOrDefault();
                if (ci != null)
                {
                    if (ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        this.IsCheckStaticPressure = true;
                        //如果是新的数据，则需要重新初始化。Unknown属性，如果是加载的历史数据则不初始化。
                        if (isNew || (this.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.Pass &&
                            this.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.UnPass))
                        {
                            this.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.IsCheckStaticPressure = false;
                        this.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID);
                    }
                }
            }
        }

        /// <summary>
        /// 导入非核检项目的数据。
        /// </summary>
        /// <param name="testdata">核检数据</param>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // Copies only the non-reading items from another record of the same type; null or a
            // record of another type is ignored.
            if (testdata != null)
            {
                JJG882_2004_TestData jjg882_2004_data = testdata as JJG882_2004_TestData;
                if (jjg882_2004_data != null)
                {
                    // When an incoming wrapper differs, its setter calls
                    // TestItemStatusReverseBinding toward this record's matching status property.
                    this.TestItemOfAppearanceCheckWithCode = jjg882_2004_data.TestItemOfAppearanceCheckWithCode;
                    this.TestItemOfTightnessWithCode = jjg882_2004_data.TestItemOfTightnessWithCode;
                    this.TestItemOfInsulationResistanceWithCode = jjg882_2004_data.TestItemOfInsulationResistanceWithCode;
                    this.TestItemOfInsulationStrengthWithCode = jjg882_2004_data.TestItemOfInsulationStrengthWithCode;
                    // Static-pressure data comes across only while this record still checks that
                    // item. The re-parse that follows refreshes the numbers and the tolerance from
                    // the copied strings.
                    if (this.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        this.StaticPressureValue = jjg882_2004_data.StaticPressureValue;
                        this.StaticPressure = jjg882_2004_data.StaticPressure;
                        this.ToleranceOfStaticPressureZeroStr = jjg882_2004_data.ToleranceOfStaticPressureZeroStr;
                        AssignmentStaticPressureData();
                    }
                }
            }
        }

        /// <summary>
        /// 外观状态（是否通过外观检查）
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true); }
        }
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Created on the first read with code "AppearanceCheck", IsPass taken from the
                // current status, and TestItemStatusBinding to TestItemOfAppearanceCheck. Later
                // reads return the same instance.
                return _TestItemOfAppearanceCheckWithCode
                    ?? (_TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAppearanceCheck)
                    }.TestItemStatusBinding(() => this.TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                // TestItemStatusReverseBinding runs only when SetPropertyValue reports a change,
                // so assigning the same wrapper again does nothing.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => this.TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfAppearanceCheck);
                }
            }
        }
        /// <summary>
        /// 判断仪表是否通过外观检查。
        /// </summary>
        /// <returns>true-外观检查通过；false-外观检查未通过。</returns>
        public bool DoAppearanceCheck()
        {
            // NotCalibration returns true without reading the wrapper. Otherwise the wrapper's
            // status becomes the item's status and only Pass returns true, so InCalibration and
            // UnPass both return false.
            if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration) return true;
            this.TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
            if (TestItemOfAppearanceCheckWithCode.TestItemStatus != CalibrationRecordTestItemStatus.Pass) return false;
            return true;
        }

        /// <summary>
        /// 密封性状态（是否通过密封性检查）
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTightness
        {
            get { return _TestItemOfTightness; }
            set { SetPropertyValue(ref _TestItemOfTightness, value, "TestItemOfTightness", true); }
        }
        public TestResultItemWithBool TestItemOfTightnessWithCode
        {
            get
            {
                // Same lazy creation as the appearance wrapper, with code "Tightness".
                return _TestItemOfTightnessWithCode
                    ?? (_TestItemOfTightnessWithCode = new TestResultItemWithBool("Tightness")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfTightness)
                    }.TestItemStatusBinding(() => this.TestItemOfTightness) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfTightnessWithCode, value, () => this.TestItemOfTightnessWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfTightness);
                }
            }
        }
        /// <summary>
        /// 判断仪表是否通过密封性检查。
        /// </summary>
        /// <returns>true-密封性检查通过；false-密封性检查未通过。</returns>
        public bool DoIsPassTightness()
        {
            // Same rule as DoAppearanceCheck, applied to tightness.
            if (this.TestItemOfTightness == CalibrationRecordTestItemStatus.NotCalibration) return true;
            this.TestItemOfTightness = TestItemOfTightnessWithCode.TestItemStatus;
            if (TestItemOfTightnessWithCode.TestItemStatus != CalibrationRecordTestItemStatus.Pass) return false;
            return true;
        }

        /// <summary>
        /// 绝缘电阻状态（绝缘电阻是否满足要求）
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true); }
        }
        public TestResultItemWithValue TestItemOfInsulationResistanceWithCode
        {
            get
            {
                // Carries the reading in MΩ, starts from InsulationResistanceValue and is judged
                // by JudgeInsulationResistance instead of an IsPass flag.
                return _TestItemOfInsulationResistanceWithCode
                    ?? (_TestItemOfInsulationResistanceWithCode = new TestResultItemWithValue("InsulationResistance", "MΩ", 21d, JudgeInsulationResistance)
                    {
                        IsCheck = true,
                        Value = this.InsulationResistanceValue
                    }.TestItemStatusBinding(() => this.TestItemOfInsulationResistance) as TestResultItemWithValue);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfInsulationResistanceWithCode, value, () => this.TestItemOfInsulationResistanceWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfInsulationResistance);
                }
            }
        }
        /// <summary>
        /// 判断绝缘电阻的值是否通过。
        /// </summary>
        /// <returns>true-绝缘电阻检查通过；false-绝缘电阻检查未通过。</returns>
        public bool DoIsPassInsulationResistance()
        {
            // Same rule as DoAppearanceCheck, using the status held by the insulation resistance
            // wrapper.
            if (this.TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration) return true;
            this.TestItemOfInsulationResistance = TestItemOfInsulationResistanceWithCode.TestItemStatus;
            if (TestItemOfInsulationResistanceWithCode.TestItemStatus != CalibrationRecordTestItemStatus.Pass) return false;
            return true;
        }
        /// <summary>
        /// 绝缘电阻是否通过标记
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                // Re-runs the insulation resistance judgement only when the flag actually changes;
                // that judgement does not use the flag's value.
                if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"))
                    DoIsPassInsulationResistance();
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
                SetPropertyValue(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
                // Mirrors the new reading into the wrapper. Reading the property creates the
                // wrapper first if needed, so the wrapper and this property hold the same number
                // afterwards.
                if (TestItemOfInsulationResistanceWithCode != null)
                    TestItemOfInsulationResistanceWithCode.Value = value;
            }
        }
        private bool JudgeInsulationResistance(double value)
        {
            // True when the reading reaches the limit: 20 gives true and 19.99 gives false. NaN
            // gives false, because every comparison with NaN is false.
            return value >= TOLERANCE_OF_INSULATION_RESISTANCE_VALUE;
        }

        /// <summary>
        /// 绝缘强度状态（绝缘强度是否满足要求）
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrength, value, "TestItemOfInsulationStrength", true); }
        }
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                // Same lazy creation as the appearance wrapper, with code "InsulationStrength".
                return _TestItemOfInsulationStrengthWithCode
                    ?? (_TestItemOfInsulationStrengthWithCode = new TestResultItemWithBool("InsulationStrength")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfInsulationStrength)
                    }.TestItemStatusBinding(() => this.TestItemOfInsulationStrength) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfInsulationStrengthWithCode, value, () => this.TestItemOfInsulationStrengthWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfInsulationStrength);
                }
            }
        }
        /// <summary>
        /// 判断仪表是否通过绝缘强度检查。
        /// </summary>
        /// <returns>true-绝缘强度检查通过；false-绝缘强度检查未通过。</returns>
        public bool DoIsPassInsulationStrength()
        {
            // Same rule as DoAppearanceCheck, applied to insulation strength.
            if (this.TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration) return true;
            this.TestItemOfInsulationStrength = TestItemOfInsulationStrengthWithCode.TestItemStatus;
            if (TestItemOfInsulationStrengthWithCode.TestItemStatus != CalibrationRecordTestItemStatus.Pass) return false;
            return true;
        }
        /// <summary>
        /// 计算方式
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set { SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod"); }
        }
        /// <summary>
        /// 是否检查示值误差
        /// </summary>
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set { SetPropertyValue(ref _IsCheckReadingError, value, "IsCheckReadingError"); }
        }
        /// <summary>
        /// 是否检查变差
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError"); }
        }
        /// <summary>
        /// 是否通过示值误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // When reading error changes to NotCalibration, hysteresis is forced to
                // NotCalibration too. Setting reading error back does not restore hysteresis.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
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
                // Built anew on each read from the current status and not bound like the visual
                // wrappers, so edits to it do not reach TestItemOfReadingError. It feeds
                // GetCalItemSettingTxt for failure text.
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = this.TestItemOfReadingError
                };
            }
        }
        /// <summary>
        /// 是否通过变差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true); }
        }
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                // Same unbound, per-read wrapper as for reading error, built for hysteresis.
                return new TestResultItemWithBool("HysteresisError")
                {
                    TestItemStatus = this.TestItemOfHysteresisError
                };
            }
        }
        /// <summary>
        /// 检测数据
        /// </summary>
        public ObservableCollection<RoundTripPressureTransmitterSetPointData> PressureData
        {
            // One row per profile point per cycle, ordered point by point. Rows carry a 1-based
            // SequenceNumber that CalculateAllSetpointsError uses to group them.
            get { return _PressureData; }
            set { SetPropertyValue(ref _PressureData, value, "PressureData"); }
        }
        /// <summary>
        /// 分组后的检测数据
        /// </summary>
        public System.Windows.Data.ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            // Not serialized; InitilizeGroupedTestDataList rebuilds it from PressureData.
            set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }
        /// <summary>
        /// 最终结果
        /// </summary>
        public ObservableCollection<SetPointFinalResult> PressureDataFinalResult
        {
            get { return _PressureDataFinalResult; }
            // Plain assignment without SetPropertyValue, so replacing the collection raises no
            // change notification through this setter.
            set { _PressureDataFinalResult = value; }
        }
        /// <summary>
        /// 示值误差最大值
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // Both strings are written before the field. NaN yields "/". Otherwise the value
                // gets a sign and the output unit, and the percent is value / |span| × 100 to 2
                // decimals, so -0.012 over a span of 4 gives -0.3. UUTInfo must be a
                // PressureTransmitterInfo.
                if (double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
                    MaxReadingErrorStr = TestDataBase.GetBindingValueWithPlusSign(value, UUTDecimalDigits, puut.GetOutputSignalUnit());
                    double range = GetOutputRange();
                    MaxReadingErrorPercentStr = DecimalDigitsRound.Round(((value / Math.Abs(range)) * 100), 2);
                }
                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }
        /// <summary>
        /// 示值误差最大值(字符串)
        /// </summary>
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr"); }
        }
        /// <summary>
        /// 示值误差最大值的百分比(字符串)
        /// </summary>
        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr"); }
        }

        /// <summary>
        /// 变差最大值
        /// </summary>
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                // Same as MaxReadingError, but the value is shown without a forced plus sign;
                // 0.006 over a span of 4 gives 0.15 percent.
                if (double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, puut.GetOutputSignalUnit());
                    double range = GetOutputRange();
                    MaxHysteresisErrorPercentStr = DecimalDigitsRound.Round((value / Math.Abs(range)) * 100, 2);
                }
                SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        /// <summary>
        /// 变差最大值(字符串)
        /// </summary>
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr"); }
        }

        /// <summary>
        /// 变差最大值的百分比(字符串)
        /// </summary>
        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr"); }
        }

        /// <summary>
        /// 示值误差的允差
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                // Tolerance text gets "±", zeros padded to UUTDecimalDigits, and the output unit,
                // so 0.02 with 3 digits shows as ±0.020 followed by the unit. The percent for a
                // span of 4 is 0.02 / 4 × 100 = 0.5.
                if (double.IsNaN(value))
                {
                    ToleranceOfReadingStr = "/";
                    ToleranceOfReadingPercentStr = "/";
                }
                else
                {
                    PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
                    ToleranceOfReadingStr = string.Format("±{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), puut.GetOutputSignalUnit());
                    double range = GetOutputRange();
                    ToleranceOfReadingPercentStr = DecimalDigitsRound.Round((value / Math.Abs(range)) * 100, 2);
                }
                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        /// <summary>
        /// 允许的示值误差(字符串)
        /// </summary>
        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set { SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr"); }
        }

        /// <summary>
        /// 允许的示值误差百分比(字符串)
        /// </summary>
        public string ToleranceOfReadingPercentStr
        {
            get { return _ToleranceOfReadingPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr"); }
        }

        /// <summary>
        /// 变差的允差
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                // Same as ToleranceOfReading but without the ± prefix, matching hysteresis values
                // that are computed with Math.Abs.
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisErrorStr = "/";
                    ToleranceOfHysteresisPercentStr = "/";
                }
                else
                {
                    PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits), puut.GetOutputSignalUnit());
                    double range = GetOutputRange();
                    ToleranceOfHysteresisPercentStr = DecimalDigitsRound.Round((value / Math.Abs(range)) * 100, 2);
                }
                SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        /// <summary>
        /// 允许的变差误差(字符串)
        /// </summary>
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr"); }
        }

        /// <summary>
        /// 变差允许的误差百分比(字符串)
        /// </summary>
        public string ToleranceOfHysteresisPercentStr
        {
            get { return _ToleranceOfHysteresisPercentStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisPercentStr, value, "ToleranceOfHysteresisPercentStr"); }
        }
        /// <summary>
        /// 计算压力数据的允差
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            // Reading tolerance is computed only while reading error is judged, and
            // GetSingleSetPointTolerance ignores its argument, so passing null is fine. Unknown or
            // NotCalibration gives NaN, which shows as "/".
            PressureTransmitterInfo puutInfo = (this.UUTInfo as PressureTransmitterInfo);
            if ((this.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown) && (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration))
            {
                this.ToleranceOfReading = GetSingleSetPointTolerance(null);
            }
            else
            {
                this.ToleranceOfReading = double.NaN;
            }

            // The hysteresis tolerance must come after the reading tolerance, because the fallback
            // branch copies |ToleranceOfReading|. With reading error skipped but hysteresis
            // judged, that copy is NaN.
            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // For electric output on first calibration, the accuracy grade supplies a
                // hysteresis percentage of the output span: 0.25 percent of a span of 4 gives
                // 0.01, rounded to 8 decimals. AccuracyGrades must then be a
                // TransmitterAccuracyGradesSetting.
                if (puutInfo.IsElectricSignalData && puutInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                {
                    double outputSignalrange = puutInfo.OutputSignal.URV - puutInfo.OutputSignal.LRV;
                    double accuracyFS = puutInfo.Accuracy.FSPercent;
                    TransmitterAccuracyGradesSetting transmitter = this.AccuracyGrades as TransmitterAccuracyGradesSetting;
                    this.ToleranceOfHysteresisError = Math.Abs(Math.Round(transmitter.GetAccuracyToleranceOfHysteresis(accuracyFS) * outputSignalrange * 0.01, 8));
                }
                else
                {
                    this.ToleranceOfHysteresisError = Math.Abs(this.ToleranceOfReading);
                }
            }
            else
            {
                this.ToleranceOfHysteresisError = double.NaN;
            }
        }

        /// <summary>
        /// 判断压力数据是合法的
        /// </summary>
        /// <returns></returns>
        public bool IsValidPressureData()
        {
            // True for an empty list, because All over no items is true. PressureData must not be
            // null. Rows count as valid automatically while reading error is NotCalibration.
            return (from spData in this.PressureData
                    select ValidSingleSetPoint(spData)).All(b => b);
        }

        #region 静压影响
        /// <summary>
        /// 是否检查静压影响
        /// </summary>
        public bool IsCheckStaticPressure
        {
            get { return _IsCheckStaticPressure; }
            set { SetPropertyValue(ref _IsCheckStaticPressure, value, "IsCheckStaticPressure"); }
        }
        /// <summary>
        /// 是否通过静压影响
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfStaticPressure
        {
            get { return _TestItemOfStaticPressure; }
            set { SetPropertyValue(ref _TestItemOfStaticPressure, value, "TestItemOfStaticPressure", true); }
        }
        public TestResultItemWithBool TestItemOfStaticPressureWithCode
        {
            get
            {
                return new TestResultItemWithBool("StaticPressure")
                {
                    TestItemStatus = this.TestItemOfStaticPressure
                };
            }
        }
        /// <summary>
        /// 静压影响的数据
        /// </summary>
        public StaticPressureSetPointData StaticPressureValue
        {
            get { return _StaticPressureValue; }
            set { SetPropertyValue(ref _StaticPressureValue, value, "StaticPressureValue"); }
        }
        /// <summary>
        /// 产生静压影响的静压值
        /// </summary>
        public Pressure StaticPressure
        {
            get { return _StaticPressure; }
            set
            {
                // Null or a NaN pressure shows "/"; otherwise only the number appears, through
                // ToString and without a unit.
                if (value == null) this.StaticPressureStr = "/";
                else
                {
                    if (double.IsNaN(value.P)) this.StaticPressureStr = "/";
                    else this.StaticPressureStr = value.P.ToString();
                }
                SetPropertyValue(ref _StaticPressure, value, "StaticPressure");
            }
        }
        /// <summary>
        /// 产生静压影响的静压值（字符串）
        /// </summary>
        public string StaticPressureStr
        {
            get { return _StaticPressureStr; }
            set { SetPropertyValue(ref _StaticPressureStr, value, "StaticPressureStr"); }
        }
        /// <summary>
        /// 静压影响误差的最大值
        /// </summary>
        public double MaxStaticPressureError
        {
            get { return _MaxStaticPressureError; }
            set
            {
                // Display string uses GetBindingValue without a unit;
                // ExportMaxStaticPressureErrorStr adds the unit for export.
                if (double.IsNaN(value)) MaxStaticPressureErrorStr = "/";
                else MaxStaticPressureErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits);
                SetPropertyValue(ref _MaxStaticPressureError, value, "MaxStaticPressureError");
            }
        }
        /// <summary>
        /// 静压影响误差的最大值（字符串）
        /// </summary>
        public string MaxStaticPressureErrorStr
        {
            get { return _MaxStaticPressureErrorStr; }
            set { SetPropertyValue(ref _MaxStaticPressureErrorStr, value, "MaxStaticPressureErrorStr"); }
        }
        /// <summary>
        /// 导出“影响误差的最大值”文本。
        /// </summary>
        public string ExportMaxStaticPressureErrorStr
        {
            get
            {
                // Exports the raw double through ToString, not the rounded display string,
                // followed by the output signal unit. NaN exports "/".
                if (!double.IsNaN(this.MaxStaticPressureError))
                {
                    PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
                    return string.Format("{0}{1}", this.MaxStaticPressureError.ToString(), puut.GetOutputSignalUnit());
                }
                else return "/";
            }
        }
        /// <summary>
        /// 允许的静压影响误差
        /// </summary>
        public double ToleranceOfStaticPressure
        {
            get { return _ToleranceOfStaticPressure; }
            set
            {
                // Writes the tolerance text back padded to UUTDecimalDigits, so a typed "0.1" with
                // 3 digits is parsed to 0.1 and shown again as "0.100". NaN shows "/", so Clear
                // wipes the typed tolerance text too.
                if (double.IsNaN(value)) ToleranceOfStaticPressureZeroStr = "/";
                else ToleranceOfStaticPressureZeroStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits));
                SetPropertyValue(ref _ToleranceOfStaticPressure, value, "ToleranceOfStaticPressure");
            }
        }
        /// <summary>
        /// 允许的静压影响误差（字符串）
        /// </summary>
        public string ToleranceOfStaticPressureZeroStr
        {
            get { return _ToleranceOfStaticPressureZeroStr; }
            set { SetPropertyValue(ref _ToleranceOfStaticPressureZeroStr, value, "ToleranceOfStaticPressureZeroStr"); }
        }
        /// <summary>
        /// 导出“允许的静压影响”文本。
        /// </summary>
        public string ExportToleranceOfSatticPressureStr
        {
            get
            {
                if (!double.IsNaN(this.ToleranceOfStaticPressure))
                {
                    PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
                    return string.Format("{0}{1}", this.ToleranceOfStaticPressure.ToString(), puut.GetOutputSignalUnit());
                }
                else return "/";
            }
        }
        /// <summary>
        /// 判断静压影响是否通过。
        /// </summary>
        /// <returns></returns>
        public string DoIsPassStaticPressure()
        {
            // Returns failure text or an empty string. A skipped item passes with no text. A NaN
            // tolerance sends the item back to InCalibration and returns a prompt, leaving
            // IsStaticPressureErrorPass untouched.
            if (this.TestItemOfStaticPressure == CalibrationRecordTestItemStatus.NotCalibration)
            {
                IsStaticPressureErrorPass = true;
                return string.Empty;
            }
            if (double.IsNaN(ToleranceOfStaticPressure))
            {
                this.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.InCalibration;
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STSTICZEROUNQUALIFIED"));
            }

            // The error is StaticPressureValue.LowerOrRangeChangeValue rounded to UUTDecimalDigits
            // and compared as it is with the tolerance: 0.012 against 0.016 passes and 0.020
            // fails. StaticPressureValue must be set at this point.
            MaxStaticPressureError = DecimalDigitsRound.RoundDouble(StaticPressureValue.LowerOrRangeChangeValue, UUTDecimalDigits);
            if (MaxStaticPressureError <= ToleranceOfStaticPressure)
            {
                this.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.Pass;
                IsStaticPressureErrorPass = true;
                return string.Empty;
            }
            else
            {
                this.TestItemOfStaticPressure = CalibrationRecordTestItemStatus.UnPass;
                IsStaticPressureErrorPass = false;
                string unit = (this.UUTInfo as PressureTransmitterInfo).GetOutputSignalUnit();
                // The failure text joins the tolerance and error strings, each with the output
                // unit, and the setting text of a fresh static-pressure wrapper.
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STATICZEROUNQUALIFIED_WITHTEXT"), string.Format("{0}{1}", this.ToleranceOfStaticPressureZeroStr, unit), string.Format("{0}{1}", this.MaxStaticPressureErrorStr, unit), GetCalItemSettingTxt(TestItemOfStaticPressureWithCode, true));
            }
        }
        #endregion

        #region 超量程压力记录
        /// <summary>
        /// 超量程压力记录
        /// </summary>
        public List<OverPressureInfo> OverPressureRecord
        {
            get { return _OverPressureRecord; }
            set { SetPropertyValue(ref _OverPressureRecord, value, () => this.OverPressureRecord); }
        }
        #endregion
        #endregion

        #region 方法
        /// <summary>
        /// 初始化。
        /// </summary>
        public override void Initialize()
        {
            // Clear runs before the null check, so even a record without UUT info is reset. With
            // no UUT info, PressureData and the grouping stay as they were.
            Clear();

            if (UUTInfo == null) return;
            PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
            SelectedHARTProcessItem = puut.HARTProcessItem;
            // UUT digits come from the resolution. Reference digits are one more when the output
            // itself is pressure (3 becomes 4); otherwise they come from the pressure range
            // through GetRoundDigits(6). They stay unchanged when that range is missing or empty.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(puut.Resolution);
            if (puut.OutputSignal.Type == SignalType.Pressure)
            {
                ReferenceDecimalDigits = UUTDecimalDigits + 1;
            }
            else if (puut.Range != null && !puut.Range.IsEmpty())
            {
                ReferenceDecimalDigits = puut.Range.GetRoundDigits(6);
            }
            // A global calculation method wins unless it is Empty, in which case the
            // pressure-transmitter default applies. CalculateSingleSetPoint checks this value for
            // Pressure2.
            CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Empty ? GlobalParam.Instance.PressureTransmitter.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            // The profile must be built before the grouping, because grouping reads PressureData.
            InitilizeProfile();
            this.InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// 初始化规程数据。
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Rebuilds all readings and final results from scratch, discarding entered data, and
            // sets reading error and TestResult back to InCalibration. Without a profile or its
            // points, both collections are left empty.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
            PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();
            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    SetPointFinalResult PressureDataFinalResultItem = new SetPointFinalResult();
                    // Each point gets Profile.Cycles rows with a 0-based CycleIndex and a 1-based
                    // SequenceNumber. For example, 3 points × 2 cycles give rows P1C0, P1C1, P2C0
                    // and so on, six in all, plus three final results. With zero cycles only the
                    // final results are made.
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        RoundTripPressureTransmitterSetPointData pointdata = new RoundTripPressureTransmitterSetPointData();
                        pointdata.TestData = this;
                        pointdata.CycleIndex = j;
                        pointdata.SequenceNumber = i + 1;
                        pointdata.SetPoint = Profile.Points[i].SetPoint;
                        // When requested, both reference readings are pre-filled with the set
                        // point itself.
                        if (isInitilizeRefValue)
                        {
                            pointdata.AscRefValue = Profile.Points[i].SetPoint;
                            pointdata.DescRefValue = Profile.Points[i].SetPoint;
                        }
                        // Nominal output is the set point converted by PressureToEMF; the
                        // per-point averages later add it back to the errors.
                        pointdata.NominalValue = (this.UUTInfo as PressureTransmitterInfo).PressureToEMF(Profile.Points[i].SetPoint);
                        pointdata.CalibrationPoint = Profile.Points[i];
                        PressureData.Add(pointdata);
                    }
                    PressureDataFinalResultItem.SetPoint = Profile.Points[i].SetPoint;
                    PressureDataFinalResultItem.CalibrationPoint = Profile.Points[i];
                    PressureDataFinalResult.Add(PressureDataFinalResultItem);
                }
                // Set points are rounded through the profile once all rows exist, and the final
                // results are then numbered by SequencingService.
                Profile.RoundSetPoint(from t in PressureData select t.CalibrationPoint, this);
                SequencingService.SetCollectionSequence(PressureDataFinalResult);
            }
        }

        /// <summary>
        /// 初始化测试数据分组
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (PressureData == null)
                return;
            // Groups by the rows' CycleNumber property. Without PressureData nothing changes.
            this.GroupedTestDataList = CreateGroupedTestDataList(PressureData, "CycleNumber");
        }

        /// <summary>
        /// 清除核检数据。
        /// </summary>
        public override void Clear()
        {
            // Resets verdicts and results for a new calculation while keeping the rows themselves.
            // The chained assignment runs every setter from right to left, so each display string
            // becomes "/", including the typed static-pressure tolerance.
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            this.MaxHysteresisError = this.MaxReadingError = this.ToleranceOfHysteresisError = this.ToleranceOfReading = this.ToleranceOfStaticPressure = this.MaxStaticPressureError = double.NaN;
            if (this.PressureData != null)
            {
                foreach (var item in PressureData)
                {
                    // Each row's ClearTestData runs; the rows stay in the collection with their
                    // set points.
                    item.ClearTestData();
                }
            }
            // Only the static-pressure numbers are reset. Their strings remain and are parsed
            // again by AssignmentStaticPressureData.
            if (StaticPressureValue != null)
            {
                StaticPressureValue.LowerUnderAtmosphereValue = double.NaN;
                StaticPressureValue.LowerUnderStaticPressure = double.NaN;
                StaticPressureValue.UpperUnderAtmosphereValue = double.NaN;
                StaticPressureValue.UpperUnderStaticPressure = double.NaN;
            }
        }

        /// <summary>
        ///判断是否是合法的数据
        /// </summary>
        /// <returns>合法的数据返回true,否则返回false。</returns>
        public override bool IsValidData()
        {
            // Validation with side effects: it restores each row's TestData link and may force
            // static pressure to NotCalibration. SetIsCalibrationDataPass calls it on every change
            // of a pass flag.
            bool isValid = true;
            int count = this.TestItemStatusList.Where(status => status == CalibrationRecordTestItemStatus.NotCalibration).Count();
            // All seven items skipped means there is nothing to record, so the data is invalid.
            if (this.TestItemStatusList.Count == count) return false;
            // When GetIsVisualTestItemPass returns false, the record is valid without any
            // readings.
            if (!this.GetIsVisualTestItemPass()) return true;
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // While reading error is judged, a null or empty list is invalid, and the first
                // row whose ValidData fails ends the scan.
                if (this.PressureData != null && this.PressureData.Count > 0)
                {
                    foreach (RoundTripPressureTransmitterSetPointData item in this.PressureData)
                    {
                        item.TestData = this;
                        if (!item.ValidData())
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                else
                    isValid = false;
            }
            // Same sensor-type rule as InitialCalibrationItems, repeated so that static pressure
            // does not block a transmitter of another type here.
            if ((UUTInfo as PressureTransmitterInfo).SensorType != PressureSensorType.D)
            {
                TestItemOfStaticPressure = CalibrationRecordTestItemStatus.NotCalibration;
            }

            if (this.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A checked static-pressure item needs its data object and a passing IsVaildData
                // on it; the && keeps any earlier failure.
                if (this.StaticPressureValue == null) isValid = false;
                else
                {
                    isValid = isValid && this.StaticPressureValue.IsVaildData();
                }
            }
            return isValid;
        }

        /// <summary>
        /// 数据赋值。
        /// </summary>
        public override void AssignmentData()
        {
            // Null PressureData returns before anything else, so the static-pressure strings are
            // not parsed either.
            if (PressureData == null)
            {
                return;
            }
            foreach (RoundTripPressureTransmitterSetPointData item in PressureData)
            {
                item.AssignmentData();
            }
            AssignmentStaticPressureData();
        }

        /// <summary>
        /// 数据赋值。
        /// </summary>
        /// <param name="spData"></param>
        public override void AssignmentData(SetPointDataBase spData)
        {
            // Other row types are ignored. Each entered string is parsed with double.TryParse, and
            // a blank or unreadable entry becomes NaN instead of the 0 that TryParse writes.
            if (spData is RoundTripPressureTransmitterSetPointData)
            {
                RoundTripPressureTransmitterSetPointData pspData = spData as RoundTripPressureTransmitterSetPointData;
                //标准器值（变送器上行）
                double num = double.NaN;
                // Reference pressures round to ReferenceDecimalDigits while electric values round
                // to UUTDecimalDigits; "12.34567" with 4 reference digits becomes 12.3457.
                if (double.TryParse(pspData.AscRefValueString, out num))
                    pspData.AscRefValue = DecimalDigitsRound.RoundDouble45(num, ReferenceDecimalDigits);
                else
                    pspData.AscRefValue = double.NaN;
                //标准器值（变送器下行）
                if (double.TryParse(pspData.DescRefValueString, out num))
                    pspData.DescRefValue = DecimalDigitsRound.RoundDouble45(num, ReferenceDecimalDigits);
                else
                    pspData.DescRefValue = double.NaN;
                //标准器值（变送器上行）
                if (double.TryParse(pspData.AscRefEMFStr, out num))
                    pspData.AscRefEMF = DecimalDigitsRound.RoundDouble45(num, UUTDecimalDigits);
                else
                    pspData.AscRefEMF = double.NaN;
                //标准器值（变送器下行）
                if (double.TryParse(pspData.DescRefEMFStr, out num))
                    pspData.DescRefEMF = DecimalDigitsRound.RoundDouble45(num, UUTDecimalDigits);
                else
                    pspData.DescRefEMF = double.NaN;
                //被检电信号（变送器上行）
                if (double.TryParse(pspData.AscUUTValueString, out num))
                    pspData.AscUUTValue = DecimalDigitsRound.RoundDouble45(num, UUTDecimalDigits);
                else
                    pspData.AscUUTValue = double.NaN;
                //被检电信号（变送器下行）
                if (double.TryParse(pspData.DescUUTValueString, out num))
                    pspData.DescUUTValue = DecimalDigitsRound.RoundDouble45(num, UUTDecimalDigits);
                else
                    pspData.DescUUTValue = double.NaN;

                // Static-pressure strings are parsed again for every row assigned, so editing one
                // row also refreshes that data.
                AssignmentStaticPressureData();
            }
        }

        /// <summary>
        /// 数据赋值。
        /// </summary>
        public void AssignmentStaticPressureData()
        {
            //静压影响
            if (this.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Runs only while static pressure is checked and its data exists. The four
                // readings are taken as typed, without rounding, and each unreadable string
                // becomes NaN. The tolerance is parsed last from its text field, whose setter then
                // reformats that same text.
                double num = double.NaN;
                if (this.StaticPressureValue != null)
                {
                    if (double.TryParse(StaticPressureValue.LowerUnderAtmosphereValueStr, out num))
                        StaticPressureValue.LowerUnderAtmosphereValue = num;
                    else
                        StaticPressureValue.LowerUnderAtmosphereValue = double.NaN;

                    if (double.TryParse(StaticPressureValue.LowerUnderStaticPressureStr, out num))
                        StaticPressureValue.LowerUnderStaticPressure = num;
                    else
                        StaticPressureValue.LowerUnderStaticPressure = double.NaN;

                    if (double.TryParse(StaticPressureValue.UpperUnderAtmosphereValueStr, out num))
                        StaticPressureValue.UpperUnderAtmosphereValue = num;
                    else
                        StaticPressureValue.UpperUnderAtmosphereValue = double.NaN;

                    if (double.TryParse(StaticPressureValue.UpperUnderStaticPressureStr, out num))
                        StaticPressureValue.UpperUnderStaticPressure = num;
                    else
                        StaticPressureValue.UpperUnderStaticPressure = double.NaN;
                    //允差
                    if (double.TryParse(this.ToleranceOfStaticPressureZeroStr, out num))
                        this.ToleranceOfStaticPressure = num;
                    else
                        this.ToleranceOfStaticPressure = double.NaN;
                }
            }
        }

        /// <summary>
        /// 计算所有检测点并取每点的最大、最小误差范围。
        /// </summary>
        /// <returns>返回计算过程中的提示信息。</returns>
        public string CalculateAllSetpoints()
        {
            // Calculates only when there is at least one row and every row passes ValidData.
            // PressureData must not be null.
            StringBuilder sb = new StringBuilder();
            bool canCaulate = this.PressureData.Count > 0 && this.PressureData.All(spData => (spData.ValidData()));
            if (canCaulate)
            {
                foreach (var item in this.PressureData)
                {
                    // Each row's Calculate runs before the aggregation, so the per-point maxima
                    // read fresh row errors.
                    item.Calculate();
                }
                sb = this.CalculateAllSetpointsError();
            }
            else
            {
                // Incomplete data resets reading error to InCalibration, and hysteresis too unless
                // it is skipped. It also shows "/" as the result text and returns an empty
                // message.
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                this.ReadingErrorResultMessage = this.HysteresisErrorResultMessage = "/";
            }
            return sb.ToString();
        }
        /// <summary>
        /// 计算所有检测点的误差。
        /// </summary>
        /// <returns></returns>
        public StringBuilder CalculateAllSetpointsError()
        {
            // Tolerances are refreshed first so that per-point and overall comparisons use current
            // values. Profile must be set, and PressureData and PressureDataFinalResult must not
            // be null.
            this.CalculateToleranceOfPressureData();

            StringBuilder sb = new StringBuilder();
            PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
            for (int i = 0; i < Profile.Points.Count; i++)
            {
                // Final results are matched by the point's SequenceNumber. A match is reused after
                // ClearResultData; a missing entry is added.
                SetPointFinalResult PressureDataFinalResultItem = PressureDataFinalResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == Profile.Points[i].SequenceNumber);
                if (PressureDataFinalResultItem == null)
                {
                    PressureDataFinalResultItem = new SetPointFinalResult();
                    PressureDataFinalResultItem.SetPoint = Profile.Points[i].SetPoint;
                    PressureDataFinalResult.Add(PressureDataFinalResultItem);
                }
                else
                {
                    PressureDataFinalResultItem.ClearResultData();
                }
                PressureDataFinalResultItem.CalibrationPoint = Profile.Points[i];
                PressureDataFinalResultItem.SequenceNumber = PressureDataFinalResultItem.CalibrationPoint.SequenceNumber;

                // Rows belong to point i when their SequenceNumber is i + 1, which holds for rows
                // built by InitilizeProfile in profile order.
                var result = PressureData.Where(pData => pData.SequenceNumber == (i + 1));
                if (result != null && result.Count() > 0)
                {
                    // The point maximum is whatever GetAbsMaxValue picks from the cycles'
                    // ReadingError values, shown with a sign.
                    PressureDataFinalResultItem.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(result.Select(pData => pData.ReadingError).ToList());
                    PressureDataFinalResultItem.MaxReadingErrorString = GetBindingValueWithPlusSign(PressureDataFinalResultItem.MaxReadingError, UUTDecimalDigits, "");

                    // Average ascending output is the error plus the nominal value over the
                    // cycles: nominal 2.000 with errors 0.004 and 0.006 averages 2.005.
                    double AscAverage = result.Average(pData => pData.AscReadingError + pData.NominalValue);
                    PressureDataFinalResultItem.AscAverageValue = DecimalDigitsRound.RoundDouble(AscAverage, UUTDecimalDigits);
                    PressureDataFinalResultItem.AscAverageValueString = DecimalDigitsRound.Round45(PressureDataFinalResultItem.AscAverageValue, UUTDecimalDigits);

                    double DescAverage = result.Average(pData => pData.DescReadingError + pData.NominalValue);
                    PressureDataFinalResultItem.DescAverageValue = DecimalDigitsRound.RoundDouble(DescAverage, UUTDecimalDigits);
                    PressureDataFinalResultItem.DescAverageValueString = DecimalDigitsRound.Round45(PressureDataFinalResultItem.DescAverageValue, UUTDecimalDigits);

                    // Mean of the two unrounded averages, rounded once: ascending 2.005 and
                    // descending 1.995 give 2.000.
                    PressureDataFinalResultItem.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble(((AscAverage + DescAverage) / 2), UUTDecimalDigits);
                    PressureDataFinalResultItem.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round45(PressureDataFinalResultItem.AverageValueOfAscDescAverage, UUTDecimalDigits);

                    // Row with the largest |ReadingError|. OrderByDescending is stable, so on a
                    // tie the earlier cycle wins. Its ascending and descending outputs are
                    // recorded.
                    RoundTripPressureTransmitterSetPointData item = result.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault();
                    PressureDataFinalResultItem.AscUUTValueAtMaxError = item.AscUUTValue;
                    PressureDataFinalResultItem.AscUUTValueAtMaxErrorString = DecimalDigitsRound.Round45(PressureDataFinalResultItem.AscUUTValueAtMaxError, UUTDecimalDigits);
                    PressureDataFinalResultItem.DescUUTValueAtMaxError = item.DescUUTValue;
                    PressureDataFinalResultItem.DescUUTValueAtMaxErrorString = DecimalDigitsRound.Round45(PressureDataFinalResultItem.DescUUTValueAtMaxError, UUTDecimalDigits);

                    // The largest ascending and largest descending errors are looked up separately
                    // and may come from cycles other than the row above.
                    RoundTripPressureTransmitterSetPointData AscUUTMaxErrorValue = result.OrderByDescending(t => Math.Abs(t.AscReadingError)).FirstOrDefault();
                    PressureDataFinalResultItem.AscUUTMaxErrorValueString = AscUUTMaxErrorValue.AscReadingErrorString;
                    RoundTripPressureTransmitterSetPointData DescUUTMaxErrorValue = result.OrderByDescending(t => Math.Abs(t.DescReadingError)).FirstOrDefault();
                    PressureDataFinalResultItem.DescUUTMaxErrorValueString = DescUUTMaxErrorValue.DescReadingErrorString;

                    // The output at maximum error is the ascending one only when its error is
                    // strictly larger; a tie picks the descending one.
                    PressureDataFinalResultItem.UUTValueAtMaxError = Math.Abs(item.AscReadingError) > Math.Abs(item.DescReadingError) ? PressureDataFinalResultItem.AscUUTValueAtMaxError : PressureDataFinalResultItem.DescUUTValueAtMaxError;
                    PressureDataFinalResultItem.UUTValueAtMaxErrorString = DecimalDigitsRound.Round45(PressureDataFinalResultItem.UUTValueAtMaxError, UUTDecimalDigits);
                }
                // Point pass flags are written only for numeric maxima; a NaN maximum leaves the
                // flag as it was.
                if (!double.IsNaN(PressureDataFinalResultItem.MaxReadingError))
                    PressureDataFinalResultItem.IsReadingErrorPass = Math.Abs(PressureDataFinalResultItem.MaxReadingError) <= this.ToleranceOfReading;
                // Hysteresis maximum uses Max directly, which throws on an empty sequence, so each
                // profile point needs at least one row here.
                PressureDataFinalResultItem.MaxHysteresisError = PressureData.Where(pData => pData.SequenceNumber == (i + 1)).Max(pData => pData.HysteresisError);
                PressureDataFinalResultItem.MaxHysteresisErrorString = DecimalDigitsRound.Round45(PressureDataFinalResultItem.MaxHysteresisError, UUTDecimalDigits);
                if (!double.IsNaN(PressureDataFinalResultItem.MaxHysteresisError))
                    PressureDataFinalResultItem.IsHysteresisErrorPass = Math.Abs(PressureDataFinalResultItem.MaxHysteresisError) <= this.ToleranceOfHysteresisError;
            }

            Profile.RoundSetPoint(from t in PressureDataFinalResult select t.CalibrationPoint, this);
            bool markSuffix = false;
            // If GetAbsMaxValue sets markSuffix, the sign in the already formatted
            // MaxReadingErrorStr is replaced with ±. This must follow the assignment, because that
            // setter rewrites the string.
            this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue((from spData in PressureDataFinalResult select spData.MaxReadingError).ToList(), ref markSuffix);
            if (markSuffix) this.MaxReadingErrorStr = ReplaceLeftSymbolWithPlusMinus(this.MaxReadingErrorStr);
            // The verdict comes from every row's IsReadingPass, not from the per-point flags set
            // above.
            if (PressureData.All(spData => (spData.IsReadingPass)))
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxReadingErrorStr;
                sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"), this.ToleranceOfReadingStr, this.MaxReadingErrorStr, GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
            }
            // When hysteresis is skipped, MaxHysteresisError keeps its previous value.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue((from spData in PressureDataFinalResult select spData.MaxHysteresisError).ToList());
                if (PressureData.All(spData => (spData.IsHysteresisPass)))
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    this.HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    this.HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxHysteresisErrorStr;
                    // Unlike the reading message, this one receives the raw tolerance and maximum
                    // plus the name of the output unit.
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT_WITHTEXT"), this.ToleranceOfHysteresisError, this.MaxHysteresisError, puut.OutputSignal.Unit.ToString(), GetCalItemSettingTxt(TestItemOfHysteresisErrorWithCode, true)));
                }
            }

            // Overall flags compare the |maximum| with the tolerance, and each setter also re-runs
            // SetIsCalibrationDataPass.
            if (!double.IsNaN(this.MaxReadingError))
                this.IsReadingErrorPass = Math.Abs(MaxReadingError) <= ToleranceOfReading;
            if (!double.IsNaN(this.MaxHysteresisError))
                this.IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresisError;
            return sb;
        }
        /// <summary>
        /// 计算核检数据。
        /// </summary>
        public override bool Calculate()
        {
            // Full judgement. It resets the computed maxima and tolerances but not the
            // static-pressure tolerance, so that typed value survives. It then recomputes the
            // tolerances, checks each item in order and collects the failure text.
            StringBuilder sb = new StringBuilder();
            MaxHysteresisError = MaxReadingError = ToleranceOfHysteresisError = ToleranceOfReading = MaxStaticPressureError = double.NaN;
            CalculateToleranceOfPressureData();
            if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Failure text for a visual item is its localized message with the wrapper's
                // setting text, followed by its AdditionalNote.
                bool DoAppearanceCheckResult = this.DoAppearanceCheck();
                if (!DoAppearanceCheckResult)
                {
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }

            if (this.TestItemOfTightness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                bool DoIsPassTightnessResult = this.DoIsPassTightness();
                if (!DoIsPassTightnessResult)
                {
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIGHTNESSUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfTightnessWithCode, true)) + this.TestItemOfTightnessWithCode.AdditionalNote);
                }
            }

            if (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                bool DoIsPassInsulationResistanceResult = this.DoIsPassInsulationResistance();
                if (!DoIsPassInsulationResistanceResult)
                {
                    // Insulation failure text includes the limit and the measured reading.
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATEDRESUNQUALIFIED_WITHTEXT"), TOLERANCE_OF_INSULATION_RESISTANCE_VALUE, InsulationResistanceValue, GetCalItemSettingTxt(TestItemOfInsulationResistanceWithCode, true)) + TestItemOfInsulationResistanceWithCode.AdditionalNote);
                }
            }

            if (this.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
            {
                bool DoIsPassInsulationStrengthResult = this.DoIsPassInsulationStrength();
                if (!DoIsPassInsulationStrengthResult)
                {
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED"), GetCalItemSettingTxt(TestItemOfInsulationStrengthWithCode, true)) + this.TestItemOfInsulationStrengthWithCode.AdditionalNote);
                }
            }
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {

                // CalculateAllSetpoints returns failure lines for reading error and hysteresis, or
                // nothing when the data is incomplete.
                sb.Append(this.CalculateAllSetpoints());
            }
            if (this.TestItemOfStaticPressure != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // AppendLine adds a line break even when the static-pressure check returns an
                // empty string.
                sb.AppendLine(DoIsPassStaticPressure());
            }
            NoPassContent = sb.ToString();
            // Only Pass and NotCalibration count as success. InCalibration fails the record, for
            // example static pressure without a tolerance.
            bool isPass = this.TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);
            if (isPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isPass;
        }
        /// <summary>
        /// 每次换算后都会判断校准值是否合格
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {
            // Looks only at reading error and hysteresis and also accepts InCalibration, so only
            // an explicit UnPass returns false.
            bool result = new List<CalibrationRecordTestItemStatus>() { this.TestItemOfReadingError, this.TestItemOfHysteresisError }.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
            return result;
        }

        /// <summary>
        /// Same pass rule as Calculate, but it judges the current statuses without recalculating;
        /// the result is read back through base.TestResult.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool isUnPass = false;
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    isUnPass = true;
                    break;
                }
            }
            TestResult = isUnPass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return base.TestResult;
        }
        public override string GetNoPassItem()
        {
            // Failure text from the last Calculate; Clear empties it.
            return NoPassContent;
        }
        public override void DataMapping()
        {
            // Restores the owner link on each row, as IsValidData also does, so row calculations
            // that use TestData reach this record.
            if (PressureData != null)
            {
                foreach (RoundTripPressureTransmitterSetPointData item in PressureData)
                {
                    item.TestData = this;
                }
            }
        }

        /// <summary>
        /// 获取当前规程的输出量程
        /// </summary>
        /// <returns>返回当前规程输出量程</returns>
        private double GetOutputRange()
        {
            // Span used for tolerances and percentages: URV − LRV of the output signal for
            // electric data, otherwise |upper − lower| of the pressure range. An output of 1 to 5
            // gives 4. It is NaN when UUTInfo is not a PressureTransmitterInfo.
            PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
            double range = double.NaN;
            if (puut != null)
            {
                if (puut.IsElectricSignalData)
                {
                    range = puut.OutputSignal.URV - puut.OutputSignal.LRV;
                }
                else
                {
                    range = Math.Abs(puut.Range.Up.P - puut.Range.Down.P);
                }
            }
            return range;
        }

        /// <summary>
        /// Gives every row the same tolerance, so spData is ignored: span × FS% / 100, for example
        /// span 4 at 0.5 gives 0.02. One transmitter type overrides this by HART item: PV uses the
        /// pressure range span, AO and LOOP use 16 × FS% / 100, Percent uses the FS percent itself,
        /// and any other item keeps the default. The result is always made absolute and rounded to
        /// 8 decimals.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
            double range = GetOutputRange();
            double accuracyFS = puut.Accuracy.FSPercent;
            double tolerance = range * accuracyFS * 0.01;

            if (puut.TransmitterType.UUTTypeID == 10030020)
            {
                if (this.SelectedHARTProcessItem == HART.PV)
                {
                    tolerance = Math.Round(Math.Abs(puut.Range.Up.P - puut.Range.Down.P) * accuracyFS * 0.01, 8);
                }
                else if (this.SelectedHARTProcessItem == HART.AO || this.SelectedHARTProcessItem == HART.LOOP)
                {
                    tolerance = Math.Round(16 * accuracyFS * 0.01, 8);
                }
                else if (this.SelectedHARTProcessItem == HART.Percent)
                {
                    tolerance = accuracyFS;
                }
            }
            return Math.Round(Math.Abs(tolerance), 8);
        }

        private double GetPressureTolerance()
        {
            // Tolerance in pressure units, independent of the output signal: a range of 0 to 1 at
            // 0.25 FS% gives 0.0025, rounded to 8 decimals.
            PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
            double pressurerange = Math.Abs(puut.Range.Up.P - puut.Range.Down.P);
            double FSPercent = puut.Accuracy.FSPercent;
            double tolerance = pressurerange * FSPercent * 0.01;
            return Math.Round(tolerance, 8);
        }

        /// <summary>
        /// 初始化检测点数据。
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Resets one row to unmeasured: verdicts null, numbers NaN, tolerance texts empty.
            // spData must be a round-trip row; otherwise the cast gives null and the first
            // assignment throws.
            RoundTripPressureTransmitterSetPointData pSPData = spData as RoundTripPressureTransmitterSetPointData;
            pSPData.IsValidData = pSPData.Passed = null;
            pSPData.AscRefValue = pSPData.DescRefValue = pSPData.AscUUTValue = pSPData.DescUUTValue = pSPData.AscRefEMF = pSPData.DescRefEMF = double.NaN;
            pSPData.ToleranceOfReading = pSPData.ToleranceOfHysteresisError = pSPData.PressureToleranceOfHysteresisError = pSPData.PressureToleranceOfReading = double.NaN;
            pSPData.ReadingError = pSPData.HysteresisError = pSPData.PressureReadingError = double.NaN;
            pSPData.ToleranceOfReadingString = pSPData.ToleranceOfHysteresisErrorString = pSPData.PressureToleranceOfReadingString = pSPData.PressureToleranceOfHysteresisErrorString = string.Empty;
        }

        /// <summary>
        /// 判断并添加无效数据的标记
        /// </summary>
        /// <returns>返回true表示为有效数据</returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // A skipped reading error accepts any row. Otherwise the set point, ascending
            // reference and ascending output must be numbers, and the descending pair too while
            // hysteresis is judged, so with hysteresis skipped the ascending readings are enough.
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            RoundTripPressureTransmitterSetPointData pSPData = spData as RoundTripPressureTransmitterSetPointData;
            List<double> values = new List<double>();
            values.Add(pSPData.CalibrationPoint.SetPoint);
            values.Add(pSPData.AscRefValue);
            values.Add(pSPData.AscUUTValue);
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                values.Add(pSPData.DescRefValue);
                values.Add(pSPData.DescUUTValue);
            }
            return !PressureDataCalculator.ContainNaN(values);
        }

        /// <summary>
        /// Works out one row: tolerances, altitude correction, ascending and descending errors in
        /// output and pressure units, and hysteresis. It then refreshes all aggregates and sets the
        /// row's verdict.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            RoundTripPressureTransmitterSetPointData pSPData = spData as RoundTripPressureTransmitterSetPointData;
            // Row reading tolerance comes from the row's GetTolerance; the pressure tolerance uses
            // UUTDecimalDigits2 for its text.
            pSPData.ToleranceOfReading = spData.GetTolerance();//允许误差值
            pSPData.ToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(pSPData.ToleranceOfReading, UUTDecimalDigits);
            pSPData.PressureToleranceOfReading = GetPressureTolerance();//压力允许误差值
            pSPData.PressureToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(pSPData.PressureToleranceOfReading, UUTDecimalDigits2);
            PressureTransmitterInfo puut = (this.UUTInfo as PressureTransmitterInfo);
            // Output span is URV − LRV here even for non-electric data. It is used only in the
            // first-calibration hysteresis branch, which requires electric data.
            double range = puut.OutputSignal.URV - puut.OutputSignal.LRV;
            double accuracyFS = puut.Accuracy.FSPercent;
            // Same hysteresis tolerance rule as CalculateToleranceOfPressureData, but based on
            // this row's reading tolerance.
            if (puut.IsElectricSignalData && puut.ServiceCondition == ServiceConditionType.FirstCalibration)
            {
                TransmitterAccuracyGradesSetting transmitter = this.AccuracyGrades as TransmitterAccuracyGradesSetting;
                pSPData.ToleranceOfHysteresisError = Math.Abs(Math.Round(transmitter.GetAccuracyToleranceOfHysteresis(accuracyFS) * range * 0.01, 8));
            }
            else
            {
                pSPData.ToleranceOfHysteresisError = Math.Abs(pSPData.ToleranceOfReading);
            }
            pSPData.NominalValue = puut.PressureToEMF(pSPData.CalibrationPoint.SetPoint);
            List<bool> result = new List<bool>();
            //标准器值（输入压力换算标准电信号的数据）
            bool isUsePressureInput = this.CalculationMethod == CalculationMethod.Pressure2;
            // With the Pressure2 method the set point replaces the measured reference in both
            // directions, so entered references are ignored.
            double realAscRefValue = isUsePressureInput ? pSPData.CalibrationPoint.SetPoint : pSPData.AscRefValue;
            double realDescRefValue = isUsePressureInput ? pSPData.CalibrationPoint.SetPoint : pSPData.DescRefValue;
            PressureCalibrationProfile pressureProfile = this.Profile as PressureCalibrationProfile;
            // Without altitude correction the offset is 0. Otherwise the profile computes it from
            // the mean reference pressure and the range unit, rounded to UUTDecimalDigits.
            if (!pressureProfile.IsEnableAltitudeCorrection)
            {
                pSPData.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, UUTDecimalDigits);
            }
            else
            {
                double AltitudeCorrectionValue = pressureProfile.CalAltitudeDiffCorrectionValue((realAscRefValue + realDescRefValue) / 2, (this.UUTInfo as PressureGaugeInfo).Range.Unit.Name);
                pSPData.AltitudeCorrection = DecimalDigitsRound.RoundDouble(AltitudeCorrectionValue, UUTDecimalDigits);//高度差修正值
            }
            // Pressure-domain copy of the correction, rounded to UUTDecimalDigits2, for the
            // pressure errors below.
            double AltitudeCorrection = DecimalDigitsRound.RoundDouble(pSPData.AltitudeCorrection, UUTDecimalDigits2);

            // The correction is turned into output units by converting set point + |correction|,
            // subtracting the nominal output and restoring the sign. If PressureToEMF gave 0.1 ×
            // p, set point 50 and correction −0.2 would give −(5.02 − 5.00) = −0.02.
            int dir = pSPData.AltitudeCorrection >= 0 ? 1 : -1;
            pSPData.AltitudeCorrection = dir * (puut.PressureToEMF(DecimalDigitsRound.RoundDouble(Math.Abs(pSPData.AltitudeCorrection) + pSPData.CalibrationPoint.SetPoint, UUTDecimalDigits)) - pSPData.NominalValue);
            pSPData.AltitudeCorrectionString = DecimalDigitsRound.Round(pSPData.AltitudeCorrection, UUTDecimalDigits);

            // Reference outputs follow the method chosen above. They are rounded to
            // UUTDecimalDigits after the row's AssignmentData has refreshed its own values.
            double ascRefEMFValue = puut.PressureToEMF(realAscRefValue);//使用规程中的计算方式
            double descRefEMFValue = puut.PressureToEMF(realDescRefValue);

            pSPData.AssignmentData();
            ascRefEMFValue = DecimalDigitsRound.RoundDouble(ascRefEMFValue, UUTDecimalDigits);//堵塞原有的数字连续计算精度差的问题。
            descRefEMFValue = DecimalDigitsRound.RoundDouble(descRefEMFValue, UUTDecimalDigits);
            // The error is the rounded output minus the reference, plus the correction: output
            // 5.012, reference 5.000 and correction −0.02 give −0.008. The corrected output adds
            // the nominal value back.
            pSPData.AscReadingError = DecimalDigitsRound.RoundDouble(pSPData.AscUUTValue - ascRefEMFValue, UUTDecimalDigits) + pSPData.AltitudeCorrection;//实际值-标准值。 + 高度差修正值）
            pSPData.AscUUTCorrectionValue = DecimalDigitsRound.RoundDouble(pSPData.AscUUTValue - ascRefEMFValue + pSPData.NominalValue, UUTDecimalDigits);
            pSPData.DescReadingError = DecimalDigitsRound.RoundDouble(pSPData.DescUUTValue - descRefEMFValue, UUTDecimalDigits) + pSPData.AltitudeCorrection;
            pSPData.DescUUTCorrectionValue = DecimalDigitsRound.RoundDouble(pSPData.DescUUTValue - descRefEMFValue + pSPData.NominalValue, UUTDecimalDigits);
            // The row's reading error is what GetAbsMaxValue picks from the two directions.
            pSPData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { pSPData.AscReadingError, pSPData.DescReadingError });

            // Pressure-unit errors are computed only for electric output, from the row's
            // AscUUTPressureValue and DescUUTPressureValue, with the pressure-domain correction.
            if (puut.IsElectricSignalData)
            {
                double pressureAscError = DecimalDigitsRound.RoundDouble(pSPData.AscUUTPressureValue - realAscRefValue, UUTDecimalDigits2) + AltitudeCorrection;
                double pressureDescError = DecimalDigitsRound.RoundDouble(pSPData.DescUUTPressureValue - realDescRefValue, UUTDecimalDigits2) + AltitudeCorrection;

                pSPData.PressureReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double> { pressureAscError, pressureDescError });
            }

            // Passes when |error| ≤ tolerance; a NaN error fails this comparison.
            result.Add((Math.Abs(pSPData.ReadingError) <= pSPData.ToleranceOfReading));//示值误差
            // Hysteresis is the absolute value of the output difference between directions minus
            // the reference difference: outputs 5.012 and 5.004 with references 5.000 and 4.998
            // give |0.008 − 0.002| = 0.006.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //变差计算
                pSPData.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs((pSPData.AscUUTValue - pSPData.DescUUTValue) - (ascRefEMFValue - descRefEMFValue)), UUTDecimalDigits);
                result.Add((pSPData.HysteresisError <= pSPData.ToleranceOfHysteresisError));
            }
            // Every row calculation refreshes all per-point and overall results, so the aggregates
            // stay current after a single edit.
            this.CalculateAllSetpointsError();
            // The verdict stays null for a row with missing values, even though its errors were
            // computed above, and such a row returns false.
            pSPData.Passed = null;
            if (!ValidSingleSetPoint(spData))
                return false;
            pSPData.Passed = result.All((b) => { return b; });
            return pSPData.Passed.Value;
        }

        #region 是否通过
        /// <summary>
        /// Overall reading verdict from CalculateAllSetpointsError. The setter re-evaluates
        /// IsCalibrationDataPass even when the value is unchanged.
        /// </summary>
        private bool _IsReadingErrorPass = true;
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set
            {
                SetPropertyValue(ref _IsReadingErrorPass, value, "IsReadingErrorPass");
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsHysteresisErrorPass = true;
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
                SetIsCalibrationDataPass();
            }
        }

        /// <summary>
        /// Set to true by DoIsPassStaticPressure when the item is skipped or passes, and to false
        /// when it fails.
        /// </summary>
        private bool _IsStaticPressureErrorPass = true;
        public bool IsStaticPressureErrorPass
        {
            get { return _IsStaticPressureErrorPass; }
            set
            {
                SetPropertyValue(ref _IsStaticPressureErrorPass, value, "IsStaticPressureErrorPass");
                SetIsCalibrationDataPass();
            }
        }

        private bool _isCalibrationDataPass = true;
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set { SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass"); }
        }

        /// <summary>
        /// Unknown until SetIsCalibrationDataPass sees valid data; Clear sets it back to Unknown.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set { SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true); }
        }
        #endregion

        /// <summary>
        /// Combines the three verdicts only when IsValidData holds; invalid data leaves both
        /// results as they were. IsValidData may itself change TestItemOfStaticPressure.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            if (this.IsValidData())
            {
                IsCalibrationDataPass = (IsHysteresisErrorPass && IsStaticPressureErrorPass && IsReadingErrorPass);
                if (IsCalibrationDataPass)
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }

        /// <summary>
        /// 获取单个点的扩展不确定度模型ID
        /// </summary>
        /// <param name="calibrationItemType"></param>
        /// <param name="setpoint"></param>
        /// <returns></returns>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Both arguments are ignored: it returns the model of the first final result, or null
            // when the collection is null or empty.
            return this.PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        /// <summary>
        /// 在检定的时候使用的重复性数据
        /// </summary>
        /// <param name="setpoint">压力点</param>
        /// <param name="setpointUnit">压力点的单位</param>
        /// <param name="uncertaintyUnit">扩展不确定度的单位</param>
        /// <param name="setpointIndex">压力点的索引</param>
        /// <param name="dataSourceTypeID">测量数据来源的类型ID，参见TypeAComponentDataSource</param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Collects one group of readings for a set point, matched by exact double equality; a
            // point without rows borrows the first row's set point. Each cycle adds two values,
            // ascending then descending, so 3 cycles give 6 values and a repeatTimes of 6.
            var result = new ObservableCollection<SingleGroupRepeatabiletyData>();
            //取出对应设定点的测量数据
            var pDatas = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            //指定的压力点没有测量数据，则提取第一个点的数据作为替代。
            if (pDatas.Count == 0 && this.PressureData.Count > 0)
            {
                var referenceSetpoint = this.PressureData.FirstOrDefault().SetPoint;
                pDatas = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == referenceSetpoint).ToList();
            }
            int repeatTimes = Profile.Cycles * 2;
            var tData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, repeatTimes, UUTDecimalDigits)
            {
                Datas = new ObservableCollection<SetPointDataValue>()
            };
            var source = TypeAComponentDataSource.Parse(dataSourceTypeID);
            //从被检数据赋值到仪表重复性页面
            foreach (var item in pDatas)
            {
                // FromData takes the UUT outputs with UUT digits and FromRefData the references
                // with reference digits; any other source yields an empty group.
                if (source == TypeAComponentDataSource.FromData)
                {
                    tData.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits,
                        Value = item.AscUUTValue
                    });
                    tData.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits,
                        Value = item.DescUUTValue
                    });
                }
                else if (source == TypeAComponentDataSource.FromRefData)
                {
                    tData.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = item.AscRefValue
                    });
                    tData.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = item.DescRefValue
                    });
                }
            }
            result.Add(tData);
            return result;
        }
        /// <summary>
        /// 设定扩展不确定度的评定结果数据
        /// </summary>
        /// <param name="uRecord">含有不确定度评定结果的记录</param>
        /// <param name="calibrationItemType">校准项目的类型</param>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange range;
            // Nothing is set when the UUT range string does not parse, because pressure
            // uncertainties are converted to its unit.
            if (!PressureRange.TryParse(UUTInfo.UUTRangeStr, out range)) return;
            var spData = this.PressureDataFinalResult;
            if (uRecord != null)
            {
                foreach (SetPointFinalResult item in spData)
                {
                    // Evaluations are matched by exact set point; unmatched final results keep
                    // their previous uncertainty.
                    SetPointEvaluationData data = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (data != null)
                    {
                        // Pressure units are converted to the UUT range unit; other units are kept
                        // as a plain physical quantity.
                        if (PressureUnit.Parse(data.UncertaintyUnit) != Unit.Empty)
                        {
                            Pressure uncertainty = new Pressure(data.ExpandedUncertainty, data.UncertaintyUnit);
                            item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(uncertainty, range.Unit), data.InclusionFactor);
                        }
                        else
                        {
                            PhysicalQuantity uncertainty = new PhysicalQuantity(data.ExpandedUncertainty, data.UncertaintyUnit);
                            item.Uncertainty = new SetPointUncertainty(uncertainty, data.InclusionFactor);
                        }
                        item.UncertaintyModelID = data.EvaluationModel.ID;
                    }
                }
                // The largest uncertainty value among the final results becomes the UUT's summary
                // strings.
                var udata = spData.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (udata != null)
                {
                    this.UUTInfo.Uncertainty = udata.UncertaintyString;
                    this.UUTInfo.EUncertainty = udata.EUncertaintyString;
                }
            }
        }
        /// <summary>
        /// 根据校准类型获取不确定度设定点
        /// </summary>
        /// <param name="calibrationItemType">校准类型</param>
        /// <returns>返回不确定度设定点集合</returns>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Final results serve as the uncertainty points; the result is null when the
            // collection is null.
            return this.PressureDataFinalResult?.Select(t => t as SetPointDataBase).ToList();
        }
        /// <summary>
        /// 设定扩展不确定度的评定结果数据
        /// </summary>
        /// <param name="udics">含有不确定度评定结果的设定点字典</param>
        /// <param name="calibrationItemType">校准项目的类型</param>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Only keys that are SetPointFinalResult instances receive their value; a null or
            // empty dictionary changes nothing.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (SetPointDataBase sp in udics.Keys)
                {
                    var setPoint = sp as SetPointFinalResult;
                    if (setPoint != null)
                    {
                        setPoint.Uncertainty = udics[sp];
                    }
                }
                var udata = this.PressureDataFinalResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (udata != null)
                {
                    this.UUTInfo.Uncertainty = udata.UncertaintyString;
                    this.UUTInfo.EUncertainty = udata.EUncertaintyString;
                }
            }
        }
        /// <summary>
        /// 出具检定结果报告用的方法，以校验历史记录查询。
        /// 获取用于生成“历史检定数据”的集合。
        /// </summary>
        /// <param name="record">校准记录数据。</param>
        /// <returns>返回计算后的数据集合。</returns>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // History is built from the per-point final results.
            return this.GetHistoricalErrorDataInternal(record, this.PressureDataFinalResult);
        }

        /// <summary>
        /// 获取当前检定结果实际检定的项目类型。
        /// </summary>
        /// <returns>返回当前检定结果实际检定的项目类型。</returns>
        protected override List<TestItemType> GetTestItemType()
        {
            // Adds reading error and hysteresis to the base item types when IsCalibration holds
            // for their status.
            List<TestItemType> typeList = base.GetTestItemType();
            if (this.IsCalibration(this.TestItemOfReadingError)) typeList.Add(TestItemType.ReadingError);
            if (this.IsCalibration(this.TestItemOfHysteresisError)) typeList.Add(TestItemType.HysteresisError);
            return typeList;
        }
        #endregion

        #region verdicts of the data program's items

        /// <summary>
        /// These guidance verdicts default to Pass and are not in TestItemStatusList, so Calculate,
        /// IsPass and IsValidData do not consider them.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the first appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set { SetPropertyValue(ref _IsPassFirstItem, value, "IsPassFirstItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the second appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassSecondItem
        {
            get { return _IsPassSecondItem; }
            set { SetPropertyValue(ref _IsPassSecondItem, value, "IsPassSecondItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the third appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassThirdItem
        {
            get { return _IsPassThirdItem; }
            set { SetPropertyValue(ref _IsPassThirdItem, value, "IsPassThirdItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassTightness = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the tightness item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassTightness
        {
            get { return _IsPassTightness; }
            set { SetPropertyValue(ref _IsPassTightness, value, "IsPassTightness"); }
        }
        private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the insulation strength item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set { SetPropertyValue(ref _IsPassInsulationStrengthItem, value, "IsPassInsulationStrengthItem"); }
        }
        #endregion
    }
}
