/*
 * Holds the readings, per-item verdicts and derived error figures for calibrating a pressure
 * sensor, and computes the verdicts from them. InitialCalibrationItems reads a calibration-item
 * configuration and decides, per item, whether it is calibrated, given the sensor type and
 * linearity type. AssignmentData parses the entered strings into numbers. Calculate then derives
 * the tolerances from the UUT's full-scale percentage, judges the visual items, runs
 * CalculateSensorError over the set-point results, then runs the zero-shift and static-pressure
 * checks, and collects one localized line per failed item into NoPassContent. CalculateSensorError
 * fits an end-point translation line and a least-squares line, and the yFS span it sets is the
 * divisor for the percentage checks that follow it. Paired double and string properties keep each
 * figure in numeric and display form, and the last members feed uncertainty evaluation and
 * historical error tracking from the set-point results.
 */
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJG860_2015_TestDataSettings
    /// </summary>
    [Serializable]
    public class JJG860_2015_TestData : TestDataBase
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public JJG860_2015_TestData()
        {
            // Initialize returns at once when UUTInfo is null, and then no set-point results are
            // built here.
            Initialize();
        }

        #region 二、2.参数初始化.

        /// <summary>
        /// The base constructor runs before the body, so Initialize can already read UUTInfo and
        /// Profile when it is called below.
        /// </summary>
        public JJG860_2015_TestData(UUTBaseInfo uutInfo, Profiles.CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();

            // The cast expects a PressureSensorInfo; the Range read below goes through it.
            PressureSensorInfo uut = uutInfo as PressureSensorInfo;
            if (uut.Range.IsValidRange())
            {
                // This must follow Initialize, which sets ReferenceDecimalDigits to
                // UUTDecimalDigits + 1. Here that value is replaced by the digit count
                // GetRoundDigits(6) yields for a valid range; if the order were swapped,
                // Initialize would overwrite it.
                ReferenceDecimalDigits = uut.Range.GetRoundDigits(6);
            }
        }

        #endregion 二、2.参数初始化.

        #region 检校项目

        /// <summary>
        /// 检校项目列表
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // Builds a new list on every read, holding the eleven item statuses in a fixed order.
            // IsPass and IsValidData both work from this list, so an item added to the class only
            // takes part in the overall verdict and the validity check once it is listed here.
            get
            {
                return new List<CalibrationRecordTestItemStatus>() 
                { TestItemOfAppearanceCheck,
                    TestItemOfLeakproofness,
                    TestItemOfInsulationResistance,
                    TestItemOfZeroShift,
                    TestItemOfCycleStability,
                    TestItemOfStaticPressureInfluence,
                    TestItemOfBaseError,
                    TestItemOfHysteresisError,
                    TestItemOfRepeatabilityError,
                    TestItemOfLinearityError,
                    TestItemOfCurveConformity
                };
            }
        }

        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            // Lists only the appearance, leakproofness and insulation-resistance statuses. These
            // three are judged from inspection entries or a single reading, not from the set-point
            // data.
            get
            {
                return new List<CalibrationRecordTestItemStatus>() 
                { 
                    TestItemOfAppearanceCheck, TestItemOfLeakproofness, TestItemOfInsulationResistance
                };
            }
        }
        /// <summary>
        /// 初始化检校项目;
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Delegates with isNew set to false, so any item that already holds Pass or UnPass
            // keeps that verdict and is not reset to InCalibration.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化检校项目;
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="calItemsSetting"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // The method finds each configured item by its Code string and sets that item's
            // status. A selected InCalibration marks the item for testing, and resets it to
            // InCalibration when isNew is true or the item has no Pass/UnPass verdict yet. Any
            // other selected status is parsed straight into the item's status. An item missing
            // from calItemsSetting keeps its current status and flag.
            CalibrationItem item = null;
            PressureSensorInfo uut = this.UUTInfo as PressureSensorInfo;

            // The three visual items read their own settings from the same collection, through
            // Initialize on their lazily created WithCode objects.
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            TestItemOfLeakproofnessWithCode.Initialize(calItemsSetting);
            TestItemOfInsulationResistanceWithCode.Initialize(calItemsSetting);
            //初始化零点漂移检测项目;
            if ((UUTInfo as PressureSensorInfo).SensorType == PressureSensorType.A)
            {
                // Sensor type A has no zero-shift test, whatever the configuration says. Calculate
                // also fills the zero-shift strings with "/" for this type.
                this.IsCheckZeroShift = false;
                this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                // FirstOrDefault yields null when no item carries this code, and then the flag and
                // the status both stay as they are.
                item = calItemsSetting.Where(t => t.Code == "ZeroShift").FirstOrDefault();
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        this.IsCheckZeroShift = true;
                        // Example: a stored record reloaded with isNew false, whose ZeroShift is
                        // already Pass, keeps Pass. With isNew true the same item goes back to
                        // InCalibration and has to be calculated again.
                        if (isNew || (TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass && TestItemOfZeroShift != CalibrationRecordTestItemStatus.UnPass))
                        {
                            this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.IsCheckZeroShift = false;
                        // Any other selection, such as NotCalibration, is copied over by its
                        // StatusID, and the check flag is cleared.
                        this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }
            //初始化静压零点影响检测项目;
            if (uut.SensorType != PressureSensorType.D)
            {
                // Static-pressure influence applies only to sensor type D. Every other type is
                // forced to NotCalibration with its flag off.
                this.IsCheckStaticPressureInfluence = false;
                this.TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                item = calItemsSetting.Where(t => t.Code == "StaticPressure").FirstOrDefault();
                if (item != null)
                {
                    // Unlike the other items, this compares the selected status object with
                    // CalibrationItemConfig.JoinCalibration instead of comparing StatusIDs.
                    if (item.SelectedStatus == CalibrationItemConfig.JoinCalibration)
                    {
                        this.IsCheckStaticPressureInfluence = true;
                        if (isNew || (TestItemOfStaticPressureInfluence != CalibrationRecordTestItemStatus.Pass && TestItemOfStaticPressureInfluence != CalibrationRecordTestItemStatus.UnPass))
                        {
                            this.TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.IsCheckStaticPressureInfluence = false;
                        this.TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }
            //基本误差为必检项目;
            this.TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
            // Base error is set to InCalibration here regardless of the configuration and of
            // isNew, so any earlier base-error verdict is discarded. The status setter's cascade
            // does not fire, because the new value is not NotCalibration.
            this.IsCheckBaseError = true;
            //初始化回程误差检测项目;
            item = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // Hysteresis follows the common pattern and also sets IsCheckHysteresisError. The
            // repeatability and linearity blocks below change only the status, not an IsCheck
            // flag.
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckHysteresisError = true;
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    this.IsCheckHysteresisError = false;
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }
            //初始化重复性误差检测项目;
            item = calItemsSetting.Where(t => t.Code == "RepeatabilityError").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || (TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass && TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }
            //初始化线性度检测项目;
            if (uut.SensorLinearType == SensorLinearType.NonFixedPointNonlinear)
            {
                // Linearity is not judged for non-fixed-point nonlinear sensors. That type is
                // judged by curve conformity instead, in the mirror-image branch further down.
                this.TestItemOfLinearityError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                item = calItemsSetting.Where(t => t.Code == "Linearity").FirstOrDefault();
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        if (isNew || (TestItemOfLinearityError != CalibrationRecordTestItemStatus.Pass && TestItemOfLinearityError != CalibrationRecordTestItemStatus.UnPass))
                        {
                            this.TestItemOfLinearityError = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.TestItemOfLinearityError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }
            //初始化稳定性(极限误差)项目;
            item = calItemsSetting.Where(t => t.Code == "Stability").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // Stability sets IsCheckCycleStability alongside its status, in the same way
                    // as zero shift and hysteresis.
                    this.IsCheckCycleStability = true;
                    if (isNew || (TestItemOfCycleStability != CalibrationRecordTestItemStatus.Pass && TestItemOfCycleStability != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfCycleStability = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    this.IsCheckCycleStability = false;
                    this.TestItemOfCycleStability = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }
            //初始化曲线符合度检测项目;
            if (uut.SensorLinearType == SensorLinearType.NonFixedPointNonlinear)
            {
                item = calItemsSetting.Where(t => t.Code == "CurveConformity").FirstOrDefault();
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        // This check does not consult isNew, so an existing Pass or UnPass
                        // curve-conformity verdict survives even for a new record.
                        if (TestItemOfCurveConformity != CalibrationRecordTestItemStatus.Pass && TestItemOfCurveConformity != CalibrationRecordTestItemStatus.UnPass)
                        {
                            this.TestItemOfCurveConformity = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.TestItemOfCurveConformity = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }
            else
            {
                // Every other linearity type gets NotCalibration. Since the linearity branch above
                // forces NotCalibration for the opposite case, linearity and curve conformity are
                // never both in calibration after this method.
                this.TestItemOfCurveConformity = CalibrationRecordTestItemStatus.NotCalibration;
            }
        }

        /// <summary>
        /// 导入其他检校项目的历史数据;
        /// </summary>
        /// <param name="testdata"></param>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // Copies only from another JJG860_2015_TestData; null or any other type leaves this
            // object unchanged. Set-point data is not copied, only the visual-item objects, the
            // zero-shift and static-pressure entry strings and the b0 string.
            if (testdata != null)
            {
                JJG860_2015_TestData jjg860TestData = testdata as JJG860_2015_TestData;
                if (jjg860TestData != null)
                {
                    // The WithCode objects are taken over by reference from the source. Each
                    // setter reverse-binds the assigned object to this instance's status when
                    // SetPropertyValue reports a change.
                    TestItemOfAppearanceCheckWithCode = jjg860TestData.TestItemOfAppearanceCheckWithCode;
                    TestItemOfLeakproofnessWithCode = jjg860TestData.TestItemOfLeakproofnessWithCode;
                    TestItemOfInsulationResistanceWithCode = jjg860TestData.TestItemOfInsulationResistanceWithCode;

                    //零点漂移;
                    FirstZeroShiftValueString = jjg860TestData.FirstZeroShiftValueString;
                    SecondZeroShiftValueString = jjg860TestData.SecondZeroShiftValueString;
                    ThirdZeroShiftValueString = jjg860TestData.ThirdZeroShiftValueString;
                    FourthZeroShiftValueString = jjg860TestData.FourthZeroShiftValueString;
                    FifthZeroShiftValueString = jjg860TestData.FifthZeroShiftValueString;

                    // Parsing on the source mutates it: its strings are rewritten rounded and its
                    // numeric readings are refilled from them.
                    jjg860TestData.AssignmentZeroShiftData();

                    // Parses the copied strings into this object's readings. A string that does
                    // not parse leaves its reading NaN.
                    AssignmentZeroShiftData();

                    //静压影响;
                    StaticPressureString = jjg860TestData.StaticPressureString;
                    StaticPressureZeroValueString = jjg860TestData.StaticPressureZeroValueString;
                    FirstStaticPressureZeroValueString = jjg860TestData.FirstStaticPressureZeroValueString;
                    SecondStaticPressureZeroValueString = jjg860TestData.SecondStaticPressureZeroValueString;
                    ThirdStaticPressureZeroValueString = jjg860TestData.ThirdStaticPressureZeroValueString;

                    jjg860TestData.AssignmentStaticPressureData();

                    AssignmentStaticPressureData();

                    //(稳定性)周变化性;
                    b0Str = jjg860TestData.b0Str;

                    // b0 is nulled and refilled from b0Str on both objects. An unparsable string
                    // leaves b0 null, which IsValidCycleStability reports as invalid.
                    jjg860TestData.AssignmentCycleStabilityData();

                    AssignmentCycleStabilityData();
                }
            }
        }

        #endregion

        #region 2. 数据初始化.

        #region 1. 参数.

        /// <summary>
        /// 计算各项允许误差
        /// </summary>
        public bool CalculateTolerance()
        {
            PressureSensorInfo uut = this.UUTInfo as PressureSensorInfo;
            // Returns false only when the UUT is not a PressureSensorInfo; Calculate then stops
            // before judging anything.
            if (uut == null) return false;

            // Example: FSPercent 0.5 gives ToleranceOfBase 0.5, displayed with a ± prefix and a %
            // suffix after rounding to three places.
            ToleranceOfBase = uut.Accuracy.FSPercent;
            ToleranceOfBaseStr = string.Format("±{0}%", DecimalDigitsRound.Round(ToleranceOfBase, 3));
            // Zero shift is allowed half the full-scale percentage, so 0.5 gives 0.25.
            // CalculateZeroShift recomputes the same half from the accuracy and does not read this
            // property.
            ToleranceOfZeroShift = uut.Accuracy.FSPercent / 2;
            ToleranceOfZeroShiftStr = string.Format("{0}%", DecimalDigitsRound.Round(ToleranceOfZeroShift, 3));
            // Every data item shares the full-scale percentage as its limit. CalculateSensorError
            // compares each of them against ToleranceOfBase, which holds the same number after
            // this line.
            ToleranceOfHysteresis = ToleranceOfLinearity = ToleranceOfCycleStability = ToleranceOfRepeatability = ToleranceOfCurveConformity = ToleranceOfStaticPressureInfluence = uut.Accuracy.FSPercent;
            // All six display strings get the same text, built from ToleranceOfLinearity, which
            // the chained assignment above has just set. Unlike the base string, these carry no ±
            // sign.
            ToleranceOfHysteresisStr = ToleranceOfLinearityStr = ToleranceOfCycleStabilityStr = ToleranceOfRepeatabilityStr = ToleranceOfCurveConformityStr = ToleranceOfStaticPressureInfluenceStr = string.Format("{0}%", DecimalDigitsRound.Round(ToleranceOfLinearity, 3));
            return true;
        }

        /// <summary>
        /// 基本误差值
        /// </summary>
        public double ToleranceOfBase { get; set; }

        /// <summary>
        /// Display form of ToleranceOfBase. The tolerance doubles are plain auto-properties, so
        /// only these string forms raise change notification through SetPropertyValue.
        /// </summary>
        private string _ToleranceOfBaseStr;
        /// <summary>
        /// 基本误差值显示
        /// </summary>
        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set { SetPropertyValue(ref _ToleranceOfBaseStr, value, () => ToleranceOfBaseStr); }
        }

        /// <summary>
        /// 零点漂移
        /// </summary>
        public double ToleranceOfZeroShift { get; set; }

        private string _ToleranceOfZeroShiftStr;
        /// <summary>
        /// 零点漂移显示
        /// </summary>
        public string ToleranceOfZeroShiftStr
        {
            get { return _ToleranceOfZeroShiftStr; }
            set { SetPropertyValue(ref _ToleranceOfZeroShiftStr, value, () => ToleranceOfZeroShiftStr); }
        }

        /// <summary>
        /// 线性度
        /// </summary>
        public double ToleranceOfLinearity { get; set; }

        private string _ToleranceOfLinearityStr;
        /// <summary>
        /// 线性度显示
        /// </summary>
        public string ToleranceOfLinearityStr
        {
            get { return _ToleranceOfLinearityStr; }
            set { SetPropertyValue(ref _ToleranceOfLinearityStr, value, () => ToleranceOfLinearityStr); }
        }

        /// <summary>
        /// 迟滞误差
        /// </summary>
        public double ToleranceOfHysteresis { get; set; }

        private string _ToleranceOfHysteresisStr;
        /// <summary>
        /// 迟滞误差显示
        /// </summary>
        public string ToleranceOfHysteresisStr
        {
            get { return _ToleranceOfHysteresisStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisStr, value, () => ToleranceOfHysteresisStr); }
        }

        /// <summary>
        /// 静压影响
        /// </summary>
        public double ToleranceOfStaticPressureInfluence { get; set; }

        private string _ToleranceOfStaticPressureInfluenceStr;
        /// <summary>
        /// 静压影响显示
        /// </summary>
        public string ToleranceOfStaticPressureInfluenceStr
        {
            get { return _ToleranceOfStaticPressureInfluenceStr; }
            set { SetPropertyValue(ref _ToleranceOfStaticPressureInfluenceStr, value, () => ToleranceOfStaticPressureInfluenceStr); }
        }

        /// <summary>
        /// 极限误差
        /// </summary>
        public double ToleranceOfCycleStability { get; set; }

        private string _ToleranceOfCycleStabilityStr;
        /// <summary>
        /// 极限误差显示
        /// </summary>
        public string ToleranceOfCycleStabilityStr
        {
            get { return _ToleranceOfCycleStabilityStr; }
            set { SetPropertyValue(ref _ToleranceOfCycleStabilityStr, value, () => ToleranceOfCycleStabilityStr); }
        }

        /// <summary>
        /// 重复性误差
        /// </summary>
        public double ToleranceOfRepeatability { get; set; }

        private string _ToleranceOfRepeatabilityStr;
        /// <summary>
        /// 重复性误差显示
        /// </summary>
        public string ToleranceOfRepeatabilityStr
        {
            get { return _ToleranceOfRepeatabilityStr; }
            set { SetPropertyValue(ref _ToleranceOfRepeatabilityStr, value, () => ToleranceOfRepeatabilityStr); }
        }

        /// <summary>
        /// 曲线符合度
        /// </summary>
        public double ToleranceOfCurveConformity { get; set; }

        private string _ToleranceOfCurveConformityStr;
        /// <summary>
        /// 曲线符合度显示
        /// </summary>
        public string ToleranceOfCurveConformityStr
        {
            get { return _ToleranceOfCurveConformityStr; }
            set { SetPropertyValue(ref _ToleranceOfCurveConformityStr, value, () => ToleranceOfCurveConformityStr); }
        }

        #endregion 1. 参数.

        #region 2.外观检测

        /// <summary>
        /// Visual items start as Pass, while the data items start as InCalibration. A record with
        /// no visual entries therefore passes those three checks by default.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 外观检测
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck, true); }
        }

        /// <summary>
        /// 外观检测
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Created lazily on first read and seeded from the current status.
                // TestItemStatusBinding is then applied with TestItemOfAppearanceCheck as the
                // target. The code string given to the constructor identifies the item.
                return _TestItemOfAppearanceCheckWithCode ?? (_TestItemOfAppearanceCheckWithCode =
                    new TestResultItemWithBool("AppearanceCheck") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAppearanceCheck) }
                        .TestItemStatusBinding(() => TestItemOfAppearanceCheck) as TestResultItemWithBool);
            }
            set
            {
                // The reverse binding to TestItemOfAppearanceCheck is made only when
                // SetPropertyValue reports that a different object was stored.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;

        /// <summary>
        /// DoAppearanceCheck
        /// </summary>
        public bool DoAppearanceCheck()
        {
            // NotCalibration counts as passing and leaves the status alone. Otherwise the verdict
            // is copied from the bound item into TestItemOfAppearanceCheck, and any status other
            // than Pass returns false.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                this.TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
                return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }
        #endregion

        #region 3.气密检测

        private CalibrationRecordTestItemStatus _TestItemOfLeakproofness = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 气密检测
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfLeakproofness
        {
            get { return _TestItemOfLeakproofness; }
            set { SetPropertyValue(ref _TestItemOfLeakproofness, value, () => TestItemOfLeakproofness, true); }
        }

        /// <summary>
        /// 气密检测
        /// </summary>
        public TestResultItemWithBool TestItemOfLeakproofnessWithCode
        {
            get
            {
                // Same lazy creation and binding as the appearance item, with "Tightness" as the
                // item code.
                return _TestItemOfLeakproofnessWithCode ?? (_TestItemOfLeakproofnessWithCode =
                    new TestResultItemWithBool("Tightness") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfLeakproofness) }
                        .TestItemStatusBinding(() => TestItemOfLeakproofness) as TestResultItemWithBool);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfLeakproofnessWithCode, value, () => TestItemOfLeakproofnessWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfLeakproofness);
                }
            }
        }

        private TestResultItemWithBool _TestItemOfLeakproofnessWithCode;

        /// <summary>
        /// 气密检测
        /// </summary>
        public bool DoLeakproofness()
        {
            // Same contract as DoAppearanceCheck: NotCalibration returns true, and otherwise the
            // item's status is copied and only Pass returns true.
            if (TestItemOfLeakproofness == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                this.TestItemOfLeakproofness = TestItemOfLeakproofnessWithCode.TestItemStatus;
                return TestItemOfLeakproofnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }
        #endregion

        #region 4.绝缘电阻
        /// <summary>
        /// Insulation resistance also starts Pass. Its measured value defaults to 11, above the
        /// limit of 10, so the default reading agrees with the default verdict.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;

        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance, true); }
        }

        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistanceWithCode
        {
            get
            {
                // The item is built with the "MΩ" unit and JudgeInsulationResistance as a
                // constructor argument, and is seeded with the current measured value before it is
                // bound to TestItemOfInsulationResistance.
                return _TestItemOfInsulationResistanceWithCode ?? (_TestItemOfInsulationResistanceWithCode =
                    new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance) { IsCheck = true, Value = this.InsulationResistanceValue }
                        .TestItemStatusBinding(() => TestItemOfInsulationResistance) as TestResultItemWithValue);
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfInsulationResistanceWithCode, value, () => TestItemOfInsulationResistanceWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfInsulationResistance);
                }
            }
        }
        /// <summary>
        /// This constant appears only in the failure message in Calculate. The limit is also
        /// written as a literal 10 in InsulationResistanceValue's setter and in
        /// JudgeInsulationResistance, so changing the limit means changing all three places.
        /// </summary>
        const int TOLERANCE_OF_INSULATION_RESISTANCE_VALUE = 10;
        private TestResultItemWithValue _TestItemOfInsulationResistanceWithCode;

        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public bool DoInsulationResistance()
        {
            // Same contract as DoAppearanceCheck. It also runs whenever
            // IsPassInsulationResistanceItem is set to a different value.
            if (this.TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                this.TestItemOfInsulationResistance = this.TestItemOfInsulationResistanceWithCode.TestItemStatus;
                return TestItemOfInsulationResistanceWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 绝缘电阻是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                // When SetPropertyValue reports a change of the derived verdict, the item is
                // re-judged, which copies the bound item's status into
                // TestItemOfInsulationResistance.
                if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value, () => IsPassInsulationResistanceItem))
                    DoInsulationResistance();
            }
        }

        private double _InsulationResistanceValue = 11;

        /// <summary>
        /// 绝缘电阻测试结果
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // A NaN value is stored but leaves the verdict and the display string untouched.
                // Example: 9.5 gives UnPass; exactly 10 passes, because the comparison is >=.
                if (!double.IsNaN(value))
                {
                    IsPassInsulationResistanceItem = value >= 10 ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                    InsulationResistanceValueString = value.ToString();
                }
                SetPropertyValue(ref _InsulationResistanceValue, value, () => InsulationResistanceValue);
            }
        }

        private string _InsulationResistanceValueString = "11";

        /// <summary>
        /// 绝缘电阻测试结果
        /// </summary>
        public string InsulationResistanceValueString
        {
            get { return _InsulationResistanceValueString; }
            set { SetPropertyValue(ref _InsulationResistanceValueString, value, () => InsulationResistanceValueString); }
        }

        /// <summary>
        /// 绝缘电阻测试结果
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            // Same inclusive limit of 10 as the value setter.
            return value >= 10;
        }

        #endregion

        #region 5.零点漂移

        /// <summary>
        /// InitialCalibrationItems sets this flag together with TestItemOfZeroShift. Calculate
        /// decides from the status, not from this flag.
        /// </summary>
        private bool _IsCheckZeroShift = false;

        /// <summary>
        /// 是否检测零点漂移
        /// </summary>
        public bool IsCheckZeroShift
        {
            get { return _IsCheckZeroShift; }
            set { SetPropertyValue(ref _IsCheckZeroShift, value, () => IsCheckZeroShift); }
        }

        /// <summary>
        /// Data items start InCalibration, so a fresh record has them pending until
        /// InitialCalibrationItems or Calculate changes them.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 零点漂移
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfZeroShift
        {
            get { return _TestItemOfZeroShift; }
            set { SetPropertyValue(ref _TestItemOfZeroShift, value, () => TestItemOfZeroShift, true); }
        }

        /// <summary>
        /// 零点漂移
        /// </summary>
        public TestResultItemWithBool TestItemOfZeroShiftWithCode
        {
            get
            {
                // Builds a fresh, unbound item on every read, carrying the current status. It is
                // what hands the item code and status to GetCalItemSettingTxt for the failure
                // message; the other data items follow the same pattern.
                return new TestResultItemWithBool("ZeroShift") { TestItemStatus = TestItemOfZeroShift };
            }
        }

        /// <summary>
        /// 零点漂移列表
        /// </summary>
        public List<double> ZeroShiftValueList
        {
            get
            {
                // The order matters, because CalculateZeroShift measures every reading against
                // element 0, the first reading.
                return new List<double>() { FirstZeroShiftValue, SecondZeroShiftValue, ThirdZeroShiftValue, FourthZeroShiftValue, FifthZeroShiftValue };
            }
        }

        /// <summary>
        /// Readings default to 0. AssignmentZeroShiftData and ClearZeroShift replace them with NaN
        /// when no parsable entry exists.
        /// </summary>
        private double _FirstZeroShiftValue = 0;

        /// <summary>
        /// 第一次零点漂移
        /// </summary>
        public double FirstZeroShiftValue
        {
            get { return _FirstZeroShiftValue; }
            set { SetPropertyValue(ref _FirstZeroShiftValue, value, () => FirstZeroShiftValue); }
        }

        private double _SecondZeroShiftValue = 0;

        /// <summary>
        /// 第二次零点漂移
        /// </summary>
        public double SecondZeroShiftValue
        {
            get { return _SecondZeroShiftValue; }
            set { SetPropertyValue(ref _SecondZeroShiftValue, value, () => SecondZeroShiftValue); }
        }

        private double _ThirdZeroShiftValue = 0;

        /// <summary>
        /// 第三次零点漂移
        /// </summary>
        public double ThirdZeroShiftValue
        {
            get { return _ThirdZeroShiftValue; }
            set { SetPropertyValue(ref _ThirdZeroShiftValue, value, () => ThirdZeroShiftValue); }
        }

        private double _FourthZeroShiftValue = 0;

        /// <summary>
        /// 第四次零点漂移
        /// </summary>
        public double FourthZeroShiftValue
        {
            get { return _FourthZeroShiftValue; }
            set { SetPropertyValue(ref _FourthZeroShiftValue, value, () => FourthZeroShiftValue); }
        }

        private double _FifthZeroShiftValue = 0;

        /// <summary>
        /// 第五次零点漂移
        /// </summary>
        public double FifthZeroShiftValue
        {
            get { return _FifthZeroShiftValue; }
            set { SetPropertyValue(ref _FifthZeroShiftValue, value, () => FifthZeroShiftValue); }
        }

        /// <summary>
        /// Entry text for the first reading. AssignmentZeroShiftData parses it into
        /// FirstZeroShiftValue and rewrites it rounded. Calculate overwrites it with "/" when zero
        /// shift is not tested or the sensor is type A.
        /// </summary>
        private string _FirstZeroShiftValueString;

        /// <summary>
        /// 第一次零点漂移数据;
        /// </summary>
        public string FirstZeroShiftValueString
        {
            get { return _FirstZeroShiftValueString; }
            set { SetPropertyValue(ref _FirstZeroShiftValueString, value, () => FirstZeroShiftValueString); }
        }

        private string _SecondZeroShiftValueString;

        /// <summary>
        /// 第二次零点漂移数据;
        /// </summary>
        public string SecondZeroShiftValueString
        {
            get { return _SecondZeroShiftValueString; }
            set { SetPropertyValue(ref _SecondZeroShiftValueString, value, () => SecondZeroShiftValueString); }
        }

        private string _ThirdZeroShiftValueString;

        /// <summary>
        /// 第三次零点漂移数据;
        /// </summary>
        public string ThirdZeroShiftValueString
        {
            get { return _ThirdZeroShiftValueString; }
            set { SetPropertyValue(ref _ThirdZeroShiftValueString, value, () => ThirdZeroShiftValueString); }
        }

        private string _FourthZeroShiftValueString;

        /// <summary>
        /// 第四次零点漂移数据;
        /// </summary>
        public string FourthZeroShiftValueString
        {
            get { return _FourthZeroShiftValueString; }
            set { SetPropertyValue(ref _FourthZeroShiftValueString, value, () => FourthZeroShiftValueString); }
        }

        private string _FifthZeroShiftValueString;

        /// <summary>
        /// 第五次零点漂移数据;
        /// </summary>
        public string FifthZeroShiftValueString
        {
            get { return _FifthZeroShiftValueString; }
            set { SetPropertyValue(ref _FifthZeroShiftValueString, value, () => FifthZeroShiftValueString); }
        }

        private string _MaxZeroShiftValueErrorStr;

        /// <summary>
        /// 零点漂移（%）
        /// </summary>
        public string MaxZeroShiftValueErrorStr
        {
            get { return _MaxZeroShiftValueErrorStr; }
            set { SetPropertyValue(ref _MaxZeroShiftValueErrorStr, value, () => MaxZeroShiftValueErrorStr); }
        }

        private double _MaxZeroShiftValueError;

        /// <summary>
        /// 零点漂移（%）
        /// </summary>
        public double MaxZeroShiftValueError
        {
            get { return _MaxZeroShiftValueError; }
            set
            {
                // NaN shows the NotCalibration status text instead of a number. Any other value is
                // rounded to one digit more than the UUT's digits and given a % suffix; for
                // example, with UUTDecimalDigits 3 it is shown to four places.
                if (double.IsNaN(value)) MaxZeroShiftValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                else
                {
                    string strValue = DecimalDigitsRound.Round(value, UUTDecimalDigits + 1);
                    MaxZeroShiftValueErrorStr = string.Format("{0}%", strValue);
                }
                SetPropertyValue(ref _MaxZeroShiftValueError, value, () => MaxZeroShiftValueError);
            }
        }

        /// <summary>
        /// 计算零点漂移
        /// </summary>
        public string CalculateZeroShift()
        {
            // A NotCalibration item sets the maximum to NaN and reports no failure text.
            if (this.TestItemOfZeroShift == CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxZeroShiftValueError = double.NaN;
                return string.Empty;
            }
            PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
            // Takes the largest absolute difference of any reading from the first as a percentage
            // of yFS. Example: readings 0, 0.002, −0.003, 0.001 and 0 with yFS 16 give a maximum
            // of 0.003, and 0.003 / 16 × 100 = 0.01875%. A yFS of 0 makes the result infinite or
            // NaN, and the check then fails.
            MaxZeroShiftValueError = (ZeroShiftValueList.Max(t => Math.Abs(t - ZeroShiftValueList[0])) / yFS) * 100;

            // The limit is half of |FSPercent|, the same figure CalculateTolerance stores in
            // ToleranceOfZeroShift. The comparison uses the unrounded percentage, whereas the
            // sensor-error checks round to three decimals first.
            double tolerance = Math.Abs(uut.Accuracy.FSPercent) / 2;
            if (Math.Abs(MaxZeroShiftValueError) <= Math.Abs(tolerance))
            {
                this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.Pass;
                this.IsZeroShiftErrorPass = true;
                return string.Empty;
            }
            else
            {
                this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.UnPass;
                this.IsZeroShiftErrorPass = false;
                // The localized template receives the limit rounded to 7 places, the display
                // string of the maximum and the item's setting text. Calculate appends the
                // returned text to NoPassContent.
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROSHIFTUNQUALIFIED_WITHTEXT"), Math.Round(tolerance, 7), this.MaxZeroShiftValueErrorStr, this.GetCalItemSettingTxt(this.TestItemOfZeroShiftWithCode, true));
            }
        }

        public void ClearZeroShift()
        {
            // Readings become NaN and entry strings become empty. IsValidData treats that as
            // missing zero-shift data while the item is still in calibration.
            FirstZeroShiftValue = SecondZeroShiftValue = ThirdZeroShiftValue = FourthZeroShiftValue = FifthZeroShiftValue = double.NaN;
            FirstZeroShiftValueString = SecondZeroShiftValueString = ThirdZeroShiftValueString = FourthZeroShiftValueString = FifthZeroShiftValueString = "";
        }

        #endregion 传感器零点漂移

        #region 10.传感器基本误差

        private bool _IsCheckBaseError = false;

        /// <summary>
        /// 是否检测基本误差
        /// </summary>
        public bool IsCheckBaseError
        {
            get { return _IsCheckBaseError; }
            set { SetPropertyValue(ref _IsCheckBaseError, value, () => IsCheckBaseError); }
        }

        /// <summary>
        /// 是否检测回程误差
        /// </summary>
        private bool _IsCheckHysteresisError = false;
        /// <summary>
        /// InitialCalibrationItems sets this flag. CalculateSensorError decides from
        /// TestItemOfHysteresisError, not from the flag.
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set { SetPropertyValue(ref _IsCheckHysteresisError, value, () => IsCheckHysteresisError); }
        }

        /// <summary>
        /// 是否检测重复性误差
        /// </summary>
        private bool _IsCheckRepeatabilityError = false;
        public bool IsCheckRepeatabilityError
        {
            get { return _IsCheckRepeatabilityError; }
            set { SetPropertyValue(ref _IsCheckRepeatabilityError, value, () => IsCheckRepeatabilityError); }
        }

        /// <summary>
        /// 是否检测(稳定性) 周变化
        /// </summary>
        private bool _IsCheckCycleStability = false;

        public bool IsCheckCycleStability
        {
            get { return _IsCheckCycleStability; }
            set { SetPropertyValue(ref _IsCheckCycleStability, value, () => IsCheckCycleStability); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 基本误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set
            {
                // When base error becomes NotCalibration, the hysteresis, repeatability and
                // linearity statuses are forced to NotCalibration as well. Those figures are
                // computed inside CalculateSensorError, which Calculate runs only for a calibrated
                // base error. The cascade does not run the other way: setting base error back to
                // InCalibration leaves the three statuses as they are.
                if (SetPropertyValue(ref _TestItemOfBaseError, value, () => TestItemOfBaseError, true))
                {
                    if (_TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfHysteresisError = TestItemOfRepeatabilityError = TestItemOfLinearityError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// 基本误差
        /// </summary>
        public TestResultItemWithBool TestItemOfBaseErrorWithCode
        {
            get
            {
                // The item code for base error is "ReadingError". Like the other WithCode getters
                // below, it is rebuilt on every read.
                return new TestResultItemWithBool("ReadingError") { TestItemStatus = TestItemOfBaseError };
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 回程误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { SetPropertyValue(ref _TestItemOfHysteresisError, value, () => TestItemOfHysteresisError, true); }
        }

        /// <summary>
        /// 回程误差
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("HysteresisError") { TestItemStatus = TestItemOfHysteresisError };
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 重复性误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfRepeatabilityError
        {
            get { return _TestItemOfRepeatabilityError; }
            set { SetPropertyValue(ref _TestItemOfRepeatabilityError, value, () => TestItemOfRepeatabilityError, true); }
        }

        /// <summary>
        /// 重复性误差
        /// </summary>
        public TestResultItemWithBool TestItemOfRepeatabilityErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("RepeatabilityError") { TestItemStatus = TestItemOfRepeatabilityError };
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfLinearityError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 线性度
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfLinearityError
        {
            get { return _TestItemOfLinearityError; }
            set { SetPropertyValue(ref _TestItemOfLinearityError, value, () => TestItemOfLinearityError, true); }
        }

        /// <summary>
        /// 线性度
        /// </summary>
        public TestResultItemWithBool TestItemOfLinearityErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("Linearity") { TestItemStatus = TestItemOfLinearityError };
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfCycleStability = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 稳定性(极限误差)
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfCycleStability
        {
            get { return _TestItemOfCycleStability; }
            set { SetPropertyValue(ref _TestItemOfCycleStability, value, () => TestItemOfCycleStability, true); }
        }

        /// <summary>
        /// 稳定性(极限误差)
        /// </summary>
        public TestResultItemWithBool TestItemOfCycleStabilityWithCode
        {
            get
            {
                return new TestResultItemWithBool("Stability") { TestItemStatus = TestItemOfCycleStability };
            }
        }

        /// <summary>
        /// Unlike the other data items, curve conformity starts NotCalibration.
        /// InitialCalibrationItems turns it on only for non-fixed-point nonlinear sensors.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfCurveConformity = CalibrationRecordTestItemStatus.NotCalibration;

        /// <summary>
        /// 曲线符合度
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfCurveConformity
        {
            get { return _TestItemOfCurveConformity; }
            set { SetPropertyValue(ref _TestItemOfCurveConformity, value, () => TestItemOfCurveConformity, true); }
        }

        /// <summary>
        /// 曲线符合度
        /// </summary>
        public TestResultItemWithBool TestItemOfCurveConformityWithCode
        {
            get
            {
                return new TestResultItemWithBool("CurveConformity") { TestItemStatus = TestItemOfCurveConformity };
            }
        }


        /// <summary>
        /// 最高设定值
        /// </summary>
        public double MaxSetPoint
        {
            get
            {
                // NaN when there is no profile or no point list. An empty point list is not caught
                // here, and Enumerable.Max throws InvalidOperationException on it.
                if (this.Profile == null || this.Profile.Points == null) return double.NaN;
                else return this.Profile.Points.Max(t => t.SetPoint);
            }
        }

        /// <summary>
        /// 最低设定值
        /// </summary>
        public double MinSetPoint
        {
            get
            {
                if (this.Profile == null || this.Profile.Points == null) return double.NaN;
                else return this.Profile.Points.Min(t => t.SetPoint);
            }
        }

        /// <summary>
        /// 最高设定值(Asc+Desc/2)
        /// </summary>
        public double MaxSetPointAverageValue
        {
            get
            {
                // Looked up through CalibrationPoint.SetPoint, as the minimum is.
                var spf = SetPointResult.FirstOrDefault(t => t.CalibrationPoint.SetPoint == MaxSetPoint);
                // NaN when no result sits exactly at MaxSetPoint; the match uses exact double
                // equality. A NaN here carries through every end-point figure in
                // CalculateSensorError.
                if (spf == null) return double.NaN;
                // The mean of the ascending and descending averages at the top point.
                // CalculateSensorError uses it as the upper end of the end-point line.
                return spf.AverageValueOfAscDescAverage;
            }
        }

        /// <summary>
        /// 最低设定值(Asc+Desc/2)
        /// </summary>
        public double MinSetPointAverageValue
        {
            get
            {
                // The bottom point's counterpart, which serves as the lower end of the end-point
                // line and its anchor value.
                var spf = SetPointResult.FirstOrDefault(t => t.CalibrationPoint.SetPoint == MinSetPoint);
                if (spf == null) return double.NaN;
                return spf.AverageValueOfAscDescAverage;
            }
        }

        /// <summary>
        /// One entry per profile point, built by InitilizeProfile. Each entry holds one round-trip
        /// data record per cycle.
        /// </summary>
        private ObservableCollection<PressureSensorSetPointFinalResult> _SetPointResult;

        /// <summary>
        /// 检校数据
        /// </summary>
        public ObservableCollection<PressureSensorSetPointFinalResult> SetPointResult
        {
            get { return _SetPointResult; }
            set { SetPropertyValue(ref _SetPointResult, value, () => SetPointResult); }
        }

        /// <summary>
        /// [NonSerialized] keeps the WPF collection view out of binary serialization.
        /// InitilizeProfile rebuilds it.
        /// </summary>
        [NonSerialized]
        private System.Windows.Data.ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// 校准数据
        /// </summary>
        public System.Windows.Data.ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList); }
        }

        /// <summary>
        /// Intercept of the end-point translation line, that is, the line's value at the lowest set
        /// point.
        /// </summary>
        private double _aEndPointTransationLine;

        /// <summary>
        /// 回归线方程a值
        /// </summary>
        public double aEndPointTransationLine
        {
            get { return _aEndPointTransationLine; }
            set
            {
                // The display string is computed from the incoming value, rounded to
                // UUTDecimalDigits, before the value is stored. The slope, least-squares and span
                // setters follow the same order.
                this.aEndPointTransationLineString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits);
                SetPropertyValue(ref _aEndPointTransationLine, value, () => aEndPointTransationLine);
            }
        }

        private string _aEndPointTransationLineString;

        public string aEndPointTransationLineString
        {
            get { return _aEndPointTransationLineString; }
            set { SetPropertyValue(ref _aEndPointTransationLineString, value, () => aEndPointTransationLineString); }
        }

        /// <summary>
        /// Slope of the end-point line: (mean at the top point − mean at the bottom point) / (top
        /// set point − bottom set point).
        /// </summary>
        private double _bEndPointTransationLine;

        /// <summary>
        /// 回归线方程b值
        /// </summary>
        public double bEndPointTransationLine
        {
            get { return _bEndPointTransationLine; }
            set
            {
                this.bEndPointTransationLineString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits);
                SetPropertyValue(ref _bEndPointTransationLine, value, () => bEndPointTransationLine);
            }
        }

        private string _bEndPointTransationLineString;

        public string bEndPointTransationLineString
        {
            get { return _bEndPointTransationLineString; }
            set { SetPropertyValue(ref _bEndPointTransationLineString, value, () => bEndPointTransationLineString); }
        }

        /// <summary>
        /// Intercept of the least-squares line at p = 0.
        /// </summary>
        private double _aLeastSquareLine;

        /// <summary>
        /// 最小二乘法计算直线方程a值
        /// </summary>
        public double aLeastSquareLine
        {
            get { return _aLeastSquareLine; }
            set
            {
                this.aLeastSquareLineString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits);
                SetPropertyValue(ref _aLeastSquareLine, value, () => aLeastSquareLine);
            }
        }

        private string _aLeastSquareLineString;

        public string aLeastSquareLineString
        {
            get { return _aLeastSquareLineString; }
            set { SetPropertyValue(ref _aLeastSquareLineString, value, () => aLeastSquareLineString); }
        }

        private double _bLeastSquareLine;

        /// <summary>
        /// 最小二乘法计算直线b方程值
        /// </summary>
        public double bLeastSquareLine
        {
            get { return _bLeastSquareLine; }
            set
            {
                this.bLeastSquareLineString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits);
                SetPropertyValue(ref _bLeastSquareLine, value, () => bLeastSquareLine);
            }
        }

        private string _bLeastSquareLineString;

        public string bLeastSquareLineString
        {
            get { return _bLeastSquareLineString; }
            set { SetPropertyValue(ref _bLeastSquareLineString, value, () => bLeastSquareLineString); }
        }

        private string _b;

        /// <summary>
        /// b
        /// </summary>
        public string b
        {
            // Holds the display string of the slope of whichever line the UUT's work-line setting
            // selects, or "/" when there is no valid sensor data.
            get { return _b; }
            set { SetPropertyValue(ref _b, value, () => b); }
        }

        public string p1
        {
            // The lowest set point rounded to UUTDecimalDigits; it is the p offset in the
            // end-point equation.
            get { return DecimalDigitsRound.Round(MinSetPoint, this.UUTDecimalDigits); }
        }

        private string _LinearEquation;

        /// <summary>
        /// b
        /// </summary>
        public string LinearEquation
        {
            // Display text of the chosen work line, built by CalculateSensorError and starting
            // with "=".
            get { return _LinearEquation; }
            set { SetPropertyValue(ref _LinearEquation, value, () => LinearEquation); }
        }

        /// <summary>
        /// Full-scale output span, |slope × (top − bottom set point)| of the chosen work line. It
        /// is the divisor of every percentage in CalculateSensorError, CalculateZeroShift and
        /// CalculateStaticPressureInfluence, so those checks need CalculateSensorError to have run
        /// first.
        /// </summary>
        private double _yFS;

        /// <summary>
        /// 满量程范围值
        /// </summary>
        public double yFS
        {
            get { return _yFS; }
            set
            {
                // The unit is the sensor's output signal unit when UUTInfo is a
                // PressureSensorInfo, and empty otherwise; the error setters below use the same
                // lookup.
                string unit = "";
                PressureSensorInfo uut = this.UUTInfo as PressureSensorInfo;
                if (uut != null)
                    unit = uut.OutputSignalUnit;
                this.yFSString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, unit);
                SetPropertyValue(ref _yFS, value, () => yFS);
            }
        }

        private string _yFSString;

        /// <summary>
        /// 满量程范围值
        /// </summary>
        public string yFSString
        {
            get { return _yFSString; }
            set { SetPropertyValue(ref _yFSString, value, () => yFSString); }
        }

        /// <summary>
        /// Pooled standard deviation over all set points and both directions. The display string is
        /// updated only for non-NaN values, so a NaN leaves the previous text in place.
        /// </summary>
        private double _StandardDeviation;

        /// <summary>
        /// 标准偏差
        /// </summary>
        public double StandardDeviation
        {
            get { return _StandardDeviation; }
            set
            {
                SetPropertyValue(ref _StandardDeviation, value, () => StandardDeviation);
                if (!double.IsNaN(value))
                    this.StandardDeviationString = DecimalDigitsRound.Round(value, this.UUTDecimalDigits);
            }
        }

        private string _StandardDeviationString;

        /// <summary>
        /// 标准偏差
        /// </summary>
        public string StandardDeviationString
        {
            get { return _StandardDeviationString; }
            set { SetPropertyValue(ref _StandardDeviationString, value, () => StandardDeviationString); }
        }

        /// <summary>
        /// Absolute repeatability, three times StandardDeviation, in output units.
        /// </summary>
        private double _RepeatabilityError;

        /// <summary>
        /// 重复性误差
        /// </summary>
        public double RepeatabilityError
        {
            get { return _RepeatabilityError; }
            set { SetPropertyValue(ref _RepeatabilityError, value, () => RepeatabilityError); }
        }

        private double _RepeatabilityErrorPercent;

        /// <summary>
        /// 重复性误差%(绝对值与FS之比)
        /// </summary>
        public double RepeatabilityErrorPercent
        {
            get { return _RepeatabilityErrorPercent; }
            set
            {
                // The setter writes a string rounded to UUTDecimalDigits, but CalculateSensorError
                // replaces it at once with a three-decimal form carrying a % suffix.
                SetPropertyValue(ref _RepeatabilityErrorPercent, value, () => RepeatabilityErrorPercent);
                if (!double.IsNaN(value))
                    this.RepeatabilityErrorPercentString = DecimalDigitsRound.Round(value, this.UUTDecimalDigits);
            }
        }

        private string _RepeatabilityErrorPercentString;

        /// <summary>
        /// 重复性误差%(绝对值与FS之比)
        /// </summary>
        public string RepeatabilityErrorPercentString
        {
            get { return _RepeatabilityErrorPercentString; }
            set { SetPropertyValue(ref _RepeatabilityErrorPercentString, value, () => RepeatabilityErrorPercentString); }
        }

        /// <summary>
        /// The largest AscDescAverageDiffValue over all set points, in output units.
        /// </summary>
        private double _HysteresisError;

        /// <summary>
        /// 回程误差
        /// </summary>
        public double HysteresisError
        {
            get { return _HysteresisError; }
            set
            {
                string unit = "";
                PressureSensorInfo uut = this.UUTInfo as PressureSensorInfo;
                if (uut != null)
                    unit = uut.OutputSignalUnit;
                this.HysteresisErrorString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, unit);
                SetPropertyValue(ref _HysteresisError, value, () => HysteresisError);
            }
        }

        private string _HysteresisErrorString;

        /// <summary>
        /// 回程误差
        /// </summary>
        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue(ref _HysteresisErrorString, value, () => HysteresisErrorString); }
        }

        private double _HysteresisErrorPercent;

        /// <summary>
        /// 回程误差%
        /// </summary>
        public double HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set
            {
                // A plain setter; CalculateSensorError writes the percentage string separately.
                SetPropertyValue(ref _HysteresisErrorPercent, value, () => HysteresisErrorPercent);
            }
        }

        private string _HysteresisErrorPercentString;

        /// <summary>
        /// 回程误差%
        /// </summary>
        public string HysteresisErrorPercentString
        {
            get { return _HysteresisErrorPercentString; }
            set { SetPropertyValue(ref _HysteresisErrorPercentString, value, () => HysteresisErrorPercentString); }
        }

        /// <summary>
        /// Taken from the per-point AverageWorkLineDiffValue list through
        /// PressureDataCalculator.GetAbsMaxValue, and set only for Linear sensors.
        /// </summary>
        private double _LinearityError;

        /// <summary>
        /// 线性度
        /// </summary>
        public double LinearityError
        {
            get { return _LinearityError; }
            set
            {
                string unit = "";
                PressureSensorInfo uut = this.UUTInfo as PressureSensorInfo;
                if (uut != null)
                    unit = uut.OutputSignalUnit;
                this.LinearityErrorString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, unit);
                SetPropertyValue(ref _LinearityError, value, () => LinearityError);
            }
        }

        private string _LinearityErrorString;

        /// <summary>
        /// 线性度
        /// </summary>
        public string LinearityErrorString
        {
            get { return _LinearityErrorString; }
            set { SetPropertyValue(ref _LinearityErrorString, value, () => LinearityErrorString); }
        }

        private double _LinearityErrorPercent;

        /// <summary>
        /// 线性度%
        /// </summary>
        public double LinearityErrorPercent
        {
            get { return _LinearityErrorPercent; }
            set
            {
                SetPropertyValue(ref _LinearityErrorPercent, value, () => LinearityErrorPercent);
            }
        }

        private string _LinearityErrorPercentString;

        /// <summary>
        /// 线性度%
        /// </summary>
        public string LinearityErrorPercentString
        {
            get { return _LinearityErrorPercentString; }
            set { SetPropertyValue(ref _LinearityErrorPercentString, value, () => LinearityErrorPercentString); }
        }

        /// <summary>
        /// Set only for Linear sensors, in the base-error step, in output units. SystemErrorPercent
        /// is this value divided by yFS.
        /// </summary>
        private double _SystemError;

        /// <summary>
        /// 系统误差
        /// </summary>
        public double SystemError
        {
            get { return _SystemError; }
            set
            {
                this.SystemErrorString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, "%");
                SetPropertyValue(ref _SystemError, value, () => SystemError);
            }
        }

        private string _SystemErrorString;

        /// <summary>
        /// 系统误差
        /// </summary>
        public string SystemErrorString
        {
            get { return _SystemErrorString; }
            set { SetPropertyValue(ref _SystemErrorString, value, () => SystemErrorString); }
        }

        private double _SystemErrorPercent;

        /// <summary>
        /// 系统误差%
        /// </summary>
        public double SystemErrorPercent
        {
            get { return _SystemErrorPercent; }
            set { SetPropertyValue(ref _SystemErrorPercent, value, () => SystemErrorPercent); }
        }

        private string _SystemErrorPercentString;

        /// <summary>
        /// 系统误差%
        /// </summary>
        public string SystemErrorPercentString
        {
            get { return _SystemErrorPercentString; }
            set { SetPropertyValue(ref _SystemErrorPercentString, value, () => SystemErrorPercentString); }
        }

        private double _BaseError;

        /// <summary>
        /// 基本误差
        /// </summary>
        public double BaseError
        {
            get { return _BaseError; }
            set { SetPropertyValue(ref _BaseError, value, () => BaseError); }
        }

        /// <summary>
        /// The repeatability percentage plus a systematic part that depends on the sensor type; see
        /// the base-error step of CalculateSensorError. It is compared against ToleranceOfBase.
        /// </summary>
        private double _BaseErrorPercent;

        /// <summary>
        /// 基本误差%
        /// </summary>
        public double BaseErrorPercent
        {
            get { return _BaseErrorPercent; }
            set { SetPropertyValue(ref _BaseErrorPercent, value, () => BaseErrorPercent); }
        }

        private string _BaseErrorPercentString;

        /// <summary>
        /// 基本误差%
        /// </summary>
        public string BaseErrorPercentString
        {
            get { return _BaseErrorPercentString; }
            set { SetPropertyValue(ref _BaseErrorPercentString, value, () => BaseErrorPercentString); }
        }

        /// <summary>
        /// Computed in CalculateSensorError as |b − b0| / |b| × 100, the relative change of the
        /// chosen work-line slope against b0. The result is compared with ToleranceOfBase for the
        /// cycle-stability item.
        /// </summary>
        private double _SbPercent;

        /// <summary>
        /// 零点漂移 % FS
        /// </summary>
        public double SbPercent
        {
            get { return _SbPercent; }
            set { SetPropertyValue(ref _SbPercent, value, () => SbPercent); }
        }

        private string _SbPercentString;

        /// <summary>
        /// 零点漂移 % FS
        /// </summary>
        public string SbPercentString
        {
            get { return _SbPercentString; }
            set { SetPropertyValue(ref _SbPercentString, value, () => SbPercentString); }
        }

        /// <summary>
        /// What the record shows for stability: the percentage when one was computed, the localized
        /// first-calibration text, or "/".
        /// </summary>
        private string _SbPercentResultString;

        /// <summary>
        /// 零点漂移 % FS
        /// </summary>
        public string SbPercentResultString
        {
            get { return _SbPercentResultString; }
            set { SetPropertyValue(ref _SbPercentResultString, value, () => SbPercentResultString); }
        }

        /// <summary>
        /// Reference slope entered as b0Str. Null means nothing was entered or the entry failed to
        /// parse, and the stability judgement is then skipped.
        /// </summary>
        private double? _b0;

        /// <summary>
        /// b0
        /// </summary>
        public double? b0
        {
            get { return _b0; }
            set
            {
                SetPropertyValue(ref _b0, value, () => b0);
            }
        }

        private string _b0Str;

        /// <summary>
        /// b0
        /// </summary>
        public string b0Str
        {
            get { return _b0Str; }
            set { SetPropertyValue(ref _b0Str, value, () => b0Str); }
        }

        /// <summary>
        /// The absolute largest DeltaYc over all set points, used only for curve conformity.
        /// </summary>
        private double _MaxDeltaYc;

        /// <summary>
        /// 最大误差值
        /// </summary>
        public double MaxDeltaYc
        {
            get { return _MaxDeltaYc; }
            set
            {
                string unit = "";
                PressureSensorInfo uut = this.UUTInfo as PressureSensorInfo;
                if (uut != null)
                    unit = uut.OutputSignalUnit;
                this.MaxDeltaYcString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, unit);
                SetPropertyValue(ref _MaxDeltaYc, value, () => MaxDeltaYc);
            }
        }

        private string _MaxDeltaYcString;

        /// <summary>
        /// 最大误差值
        /// </summary>
        public string MaxDeltaYcString
        {
            get { return _MaxDeltaYcString; }
            set { SetPropertyValue(ref _MaxDeltaYcString, value, () => MaxDeltaYcString); }
        }

        /// <summary>
        /// MaxDeltaYc / yFS × 100. It feeds the curve-conformity verdict and, for non-fixed-point
        /// nonlinear sensors, the base error.
        /// </summary>
        private double _NoFixNoLinearitySystemError;

        /// <summary>
        /// 最大误差值%
        /// </summary>
        public double NoFixNoLinearitySystemError
        {
            get { return _NoFixNoLinearitySystemError; }
            set
            {
                this.NoFixNoLinearitySystemErrorString = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, "%");
                SetPropertyValue(ref _NoFixNoLinearitySystemError, value, () => NoFixNoLinearitySystemError);
            }
        }

        private string _NoFixNoLinearitySystemErrorString;

        /// <summary>
        /// 最大误差值%
        /// </summary>
        public string NoFixNoLinearitySystemErrorString
        {
            get { return _NoFixNoLinearitySystemErrorString; }
            set { SetPropertyValue(ref _NoFixNoLinearitySystemErrorString, value, () => NoFixNoLinearitySystemErrorString); }
        }

        /// <summary>
        /// 计算传感器误差
        /// </summary>
        public void CalculateSensorError(StringBuilder NoPassContentStringBuilder)
        {
            // Without complete, valid set-point data every result string becomes "/" and nothing
            // is judged, so all statuses keep their current values.
            if (!this.IsValidSensorData())
            {
                this.b = this.SbPercentResultString = this.RepeatabilityErrorPercentString = this.HysteresisErrorPercentString = this.LinearityErrorPercentString = this.BaseErrorPercentString = "/";
            }
            else
            {
                var uut = this.UUTInfo as PressureSensorInfo;

                double summation = 0;
                foreach (PressureSensorSetPointFinalResult result in SetPointResult)
                {
                    // Each result computes its own means and sample standard deviations first;
                    // everything below depends on those values.
                    result.Calculate();
                    // Adds the squared deviations of both directions. Example: three points whose
                    // ascending and descending deviations are all 0.002 give 3 × 2 × 0.000004 =
                    // 0.000024.
                    summation += Math.Pow(result.AscSampleStandardDiff, 2) + Math.Pow(result.DescSampleStandardDiff, 2);
                }

                foreach (PressureSensorSetPointFinalResult result in this.SetPointResult)
                {
                    // End-point line value at this set point, interpolated between the bottom and
                    // top mean outputs. Example: set points 0, 50 and 100 with means 4, 12.02 and
                    // 20 give 4 + 16 × 50 / 100 = 12 at 50, so an ascending mean of 12.03 yields a
                    // deviation of 0.03. Equal top and bottom set points divide by zero.
                    result.yEP = this.MinSetPointAverageValue + (this.MaxSetPointAverageValue - this.MinSetPointAverageValue) * (result.SetPoint - this.MinSetPoint) / (this.MaxSetPoint - this.MinSetPoint);
                    result.Delta_EPLy_LHI = result.AscAverageValue - result.yEP;
                    result.Delta_EPLy_LHD = result.DescAverageValue - result.yEP;
                }

                // The pooled value for the example above is sqrt(0.000024 / (2 × 3)) = 0.002. The
                // divisor uses Profile.Points.Count, which equals the number of results because
                // InitilizeProfile builds one result per point.
                this.StandardDeviation = Math.Sqrt(summation / (2 * this.Profile.Points.Count));

                var Delta_EPLy_LHIs = from t in this.SetPointResult select t.Delta_EPLy_LHI;
                var Delta_EPLy_LHDs = from t in this.SetPointResult select t.Delta_EPLy_LHD;

                var newList = new List<double>();
                newList.AddRange(Delta_EPLy_LHIs);
                newList.AddRange(Delta_EPLy_LHDs);

                // Clamping against 0 keeps maxValue ≥ 0 and minValue ≤ 0, so deviations that lie
                // all on one side still measure from the line. Example: deviations from −0.01 to
                // 0.03 give 0.03 and −0.01.
                var maxValue = Math.Max(newList.Max(), 0);
                var minValue = Math.Min(newList.Min(), 0);

                // Shifts the end-point line by half the imbalance of the extremes so that they
                // straddle it: 4 + 0.5 × (0.03 − 0.01) = 4.01. The slope stays the end-point
                // slope, (20 − 4) / (100 − 0) = 0.16.
                this.aEndPointTransationLine = this.MinSetPointAverageValue + 0.5 * (Math.Abs(maxValue) - Math.Abs(minValue));
                this.bEndPointTransationLine = (this.MaxSetPointAverageValue - this.MinSetPointAverageValue) / (this.MaxSetPoint - this.MinSetPoint);

                foreach (var item in this.SetPointResult)
                {
                    // End-point translation line value at this set point: a + b × (p − lowest set
                    // point).
                    item.yES = this.aEndPointTransationLine + this.bEndPointTransationLine * (item.SetPoint - this.MinSetPoint);
                }

                double sumP = 0;
                double sumPQuadratic = 0;//P平方
                double sumY = 0;
                double sumPY = 0;
                foreach (PressureSensorSetPointFinalResult result in this.SetPointResult)
                {
                    sumP += result.SetPoint;
                    sumPQuadratic += Math.Pow(result.SetPoint, 2);
                    sumY += result.AverageValueOfAscDescAverage;
                    sumPY += result.SetPoint * result.AverageValueOfAscDescAverage;
                }

                // Normal equations of the least-squares line y = a + b·p. Example with p = 0, 50,
                // 100 and y = 4, 12, 20: Σp = 150, Σp² = 12500, Σy = 36, Σpy = 2600, so D = 3 ×
                // 12500 − 150² = 15000, a = (12500 × 36 − 150 × 2600) / 15000 = 4 and b = (3 ×
                // 2600 − 150 × 36) / 15000 = 0.16. D is 0 when all set points are equal.
                double D = this.Profile.Points.Count * sumPQuadratic - Math.Pow(sumP, 2);
                this.aLeastSquareLine = (sumPQuadratic * sumY - sumP * sumPY) / D;
                this.bLeastSquareLine = (this.Profile.Points.Count * sumPY - sumP * sumY) / D;

                foreach (PressureSensorSetPointFinalResult result in this.SetPointResult)
                {
                    result.yLS = this.aLeastSquareLine + this.bLeastSquareLine * result.SetPoint;
                    result.Delta_LQLy_LHI = result.AscAverageValue - result.yLS;
                    result.Delta_LQLy_LHD = result.DescAverageValue - result.yLS;
                }

                // The UUT's work-line setting decides which line is shown, and which slope,
                // residuals and yFS are used from here on. Any setting other than
                // EndpointTranslationLine takes the least-squares line.
                if (uut.SensorWorkLine == SensorWorkLine.EndpointTranslationLine)
                {
                    this.b = this.bEndPointTransationLineString;
                    string plus = "+";
                    // A negative slope string already carries its minus sign, so the "+" is
                    // dropped. The text has the form "=a+b*(p-p0)", where p0 is the lowest set
                    // point, taken unrounded.
                    if (bEndPointTransationLine < 0)
                        plus = "";
                    LinearEquation = string.Format("={0}{1}{2}*(p-{3})", this.aEndPointTransationLineString, plus, this.bEndPointTransationLineString, this.MinSetPoint.ToString());
                }
                else
                {
                    this.b = this.bLeastSquareLineString;
                    string plus = "+";
                    // Same sign handling for the least-squares form "=a+b*p".
                    if (bLeastSquareLine < 0)
                        plus = "";
                    LinearEquation = string.Format("={0}{1}{2}*p", this.aLeastSquareLineString, plus, this.bLeastSquareLineString);
                }

                foreach (var item in this.SetPointResult)
                {
                    if (uut.SensorWorkLine == SensorWorkLine.EndpointTranslationLine)
                    {
                        item.WorkLineValue = item.yES;
                        item.AscAverageWorkLineDiffValue = item.AscAverageValue - item.yES;
                        item.DescAverageWorkLineDiffValue = item.DescAverageValue - item.yES;
                        item.AverageWorkLineDiffValue = item.AverageValueOfAscDescAverage - item.yES;
                        // yFS is the chosen line's span across the set points, for the example
                        // |0.16 × (100 − 0)| = 16. It is reassigned with the same value on each
                        // pass of the loop.
                        this.yFS = Math.Abs(this.bEndPointTransationLine * (this.MaxSetPoint - this.MinSetPoint));
                    }
                    else
                    {
                        item.WorkLineValue = item.yLS;
                        item.AscAverageWorkLineDiffValue = item.AscAverageValue - item.yLS;
                        item.DescAverageWorkLineDiffValue = item.DescAverageValue - item.yLS;
                        item.AverageWorkLineDiffValue = item.AverageValueOfAscDescAverage - item.yLS;
                        this.yFS = Math.Abs(this.bLeastSquareLine * (this.MaxSetPoint - this.MinSetPoint));
                    }

                    item.WorkLineValueString = DecimalDigitsRound.Round(item.WorkLineValue, this.UUTDecimalDigits);
                    item.AscAverageWorkLineDiffValueString = DecimalDigitsRound.Round(item.AscAverageWorkLineDiffValue, this.UUTDecimalDigits);
                    item.DescAverageWorkLineDiffValueString = DecimalDigitsRound.Round(item.DescAverageWorkLineDiffValue, this.UUTDecimalDigits);
                }

                // The absolute figure is set on every run. The percentage and the verdict are
                // produced only when repeatability is calibrated.
                this.RepeatabilityError = 3 * this.StandardDeviation;
                if (this.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (this.yFS != 0)
                    {
                        // Example: 3 × 0.002 / 16 × 100 = 0.0375%. When yFS is 0 the percentage is
                        // not updated and the string shows "∞".
                        this.RepeatabilityErrorPercent = (3 * this.StandardDeviation / this.yFS) * 100;
                        this.RepeatabilityErrorPercentString = DecimalDigitsRound.GetBindingValue(this.RepeatabilityErrorPercent, 3, "%");
                    }
                    else RepeatabilityErrorPercentString = "∞";

                    // The verdict uses the percentage rounded to three decimals, the same
                    // precision as the display string, against |ToleranceOfBase|; 0.0375% against
                    // a limit of 0.5 passes.
                    double repeatabilityErrorPercent = DecimalDigitsRound.RoundDouble(this.RepeatabilityErrorPercent, 3);
                    if (repeatabilityErrorPercent <= Math.Abs(this.ToleranceOfBase))
                    {
                        this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Pass;
                        this.IsRepeatabilityErrorPas = true;
                    }
                    else
                    {
                        this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.UnPass;
                        this.IsRepeatabilityErrorPas = false;
                        // The failure line holds the item name, the item's setting text, the
                        // tolerance label with ToleranceOfBaseStr, and the actual-error label with
                        // the percentage string.
                        NoPassContentStringBuilder.AppendLine(string.Format("{0} ：{1}——{2}:  {3}    ; {4}: {5}"
                            , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITYERROR"),
                            this.GetCalItemSettingTxt(this.TestItemOfRepeatabilityErrorWithCode, true),
                            LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                            this.ToleranceOfBaseStr,
                            LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                            this.RepeatabilityErrorPercentString));
                    }
                }
                else
                {
                    this.RepeatabilityErrorPercentString = "/";
                }

                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // The largest ascending-versus-descending mean difference over all points. For
                    // example, 0.02 against a yFS of 16 is 0.125%.
                    this.HysteresisError = this.SetPointResult.Max(t => t.AscDescAverageDiffValue);
                    if (this.yFS != 0)
                    {
                        this.HysteresisErrorPercent = this.HysteresisError / this.yFS * 100;
                        this.HysteresisErrorPercentString = DecimalDigitsRound.GetBindingValue(this.HysteresisErrorPercent, 3, "%");
                    }
                    else HysteresisErrorPercentString = "∞";
                    double hysteresisErrorPercent = DecimalDigitsRound.RoundDouble(this.HysteresisErrorPercent, 3);
                    if (hysteresisErrorPercent <= Math.Abs(this.ToleranceOfBase))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                        this.IsHysteresisErrorPass = true;
                    }
                    else
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                        this.IsHysteresisErrorPass = false;
                        NoPassContentStringBuilder.AppendLine(string.Format("{0} ：{1}——{2}:  {3}    ; {4}: {5}"
                            , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SENSORHYSTERESIS"),
                            this.GetCalItemSettingTxt(this.TestItemOfHysteresisErrorWithCode, true),
                            LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                            this.ToleranceOfBaseStr,
                            LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                            this.HysteresisErrorPercentString));
                    }
                }
                else
                {
                    this.HysteresisErrorPercentString = "/";
                }

                if (this.TestItemOfLinearityError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // Linearity is evaluated only for Linear sensors. For any other type the
                    // status and strings stay as they are even when the item is calibrated.
                    if (uut.SensorLinearType == SensorLinearType.Linear)
                    {
                        var endData = from t in this.SetPointResult select t.AverageWorkLineDiffValue;

                        // Residuals of the ascending/descending average from the chosen work line.
                        // The one GetAbsMaxValue picks becomes the linearity error, and the
                        // absolute value of its rounded percentage is judged.
                        this.LinearityError = PressureDataCalculator.GetAbsMaxValue(endData.ToList());
                        if (this.yFS != 0)
                        {
                            this.LinearityErrorPercent = this.LinearityError / this.yFS * 100;
                            this.LinearityErrorPercentString = DecimalDigitsRound.GetBindingValue(this.LinearityErrorPercent, 3, "%");
                        }
                        else LinearityErrorPercentString = "∞";
                        double linearityErrorPercent = DecimalDigitsRound.RoundDouble(LinearityErrorPercent, 3);
                        if (Math.Abs(linearityErrorPercent) <= Math.Abs(this.ToleranceOfBase))
                        {
                            this.TestItemOfLinearityError = CalibrationRecordTestItemStatus.Pass;
                            this.IsLinearityErrorPass = true;
                        }
                        else
                        {
                            this.TestItemOfLinearityError = CalibrationRecordTestItemStatus.UnPass;
                            this.IsLinearityErrorPass = false;
                            NoPassContentStringBuilder.AppendLine(string.Format("{0} ：{1}——{2}:  {3}    ; {4}: {5}"
                                , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_LINEARITY"),
                                this.GetCalItemSettingTxt(this.TestItemOfLinearityErrorWithCode, true),
                                LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                                this.ToleranceOfBaseStr,
                                LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                                this.LinearityErrorPercentString));
                        }
                    }
                }
                else
                {
                    this.LinearityErrorPercentString = "/";
                }

                if (this.TestItemOfCurveConformity != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    var endData = from t in this.SetPointResult select t.DeltaYc;

                    // The absolute value of the DeltaYc that GetAbsMaxValue picks from the
                    // per-result values.
                    this.MaxDeltaYc = Math.Abs(PressureDataCalculator.GetAbsMaxValue(endData.ToList()));
                    // When yFS is 0 the percentage keeps its previous value and only the text
                    // becomes "∞".
                    if (this.yFS != 0) this.NoFixNoLinearitySystemError = this.MaxDeltaYc / this.yFS * 100;
                    else this.NoFixNoLinearitySystemErrorString = "∞";

                    // The verdict reads NoFixNoLinearitySystemError, the curve error computed
                    // above.
                    double notLinearProductLinearityError = DecimalDigitsRound.RoundDouble(this.NoFixNoLinearitySystemError, 3);

                    if (Math.Abs(notLinearProductLinearityError) <= Math.Abs(this.ToleranceOfBase))
                    {
                        // No Is…Pass flag is set for curve conformity, so SetIsCalibrationDataPass
                        // does not see this verdict; it reaches the overall result only through
                        // IsPass.
                        this.TestItemOfCurveConformity = CalibrationRecordTestItemStatus.Pass;
                    }
                    else
                    {
                        this.TestItemOfCurveConformity = CalibrationRecordTestItemStatus.UnPass;
                        NoPassContentStringBuilder.AppendLine(string.Format("{0} ：{1}——{2}:  {3}    ; {4}: {5}"
                            , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CURVECONFORMITY"),
                            this.GetCalItemSettingTxt(this.TestItemOfCurveConformityWithCode, true),
                            LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                            this.ToleranceOfBaseStr,
                            LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                            this.NoFixNoLinearitySystemErrorString));
                    }

                }

                if (this.TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // There are three routes to the base error, chosen by linearity type, each
                    // being the repeatability percentage plus a systematic part. Linear uses the
                    // work line's systematic error, FixedPointNonlinear uses half the hysteresis
                    // percentage, and NonFixedPointNonlinear uses the curve error. A type outside
                    // these three leaves BaseErrorPercent as it was.
                    if (uut.SensorLinearType == SensorLinearType.Linear)
                    {
                        if (uut.SensorWorkLine == SensorWorkLine.EndpointTranslationLine)
                        {
                            // Half the spread of the clamped end-point deviations: 0.5 × (0.03 +
                            // 0.01) = 0.02, and 0.02 / 16 × 100 = 0.125%. Adding the repeatability
                            // of 0.0375% gives a base error of 0.1625%.
                            this.SystemError = 0.5 * (Math.Abs(maxValue) + Math.Abs(minValue));
                            if (this.yFS != 0)
                            {
                                this.SystemErrorPercent = this.SystemError / this.yFS * 100;
                                this.SystemErrorPercentString = DecimalDigitsRound.GetBindingValue(this.SystemErrorPercent, 3, "%");

                                this.BaseErrorPercent = this.SystemErrorPercent + this.RepeatabilityErrorPercent;
                                this.BaseErrorPercentString = DecimalDigitsRound.GetBindingValue(this.BaseErrorPercent, 3, "%");
                            }
                            else
                            {
                                this.SystemErrorPercentString = "∞";
                                this.BaseErrorPercentString = "∞";
                            }
                        }
                        else
                        {
                            // Least-squares case: the largest absolute residual in either
                            // direction from the least-squares line. Example: ascending residuals
                            // from −0.012 to 0.018 and descending ones from −0.02 to 0.01 give
                            // 0.02.
                            double value1 = Math.Max(Math.Abs(this.SetPointResult.Max(t => t.Delta_LQLy_LHI)), Math.Abs(this.SetPointResult.Min(t => t.Delta_LQLy_LHI)));
                            double value2 = Math.Max(Math.Abs(this.SetPointResult.Max(t => t.Delta_LQLy_LHD)), Math.Abs(this.SetPointResult.Min(t => t.Delta_LQLy_LHD)));

                            this.SystemError = Math.Max(value1, value2);
                            if (this.yFS != 0)
                            {
                                this.SystemErrorPercent = this.SystemError / this.yFS * 100;
                                this.SystemErrorPercentString = DecimalDigitsRound.GetBindingValue(this.SystemErrorPercent, 3, "%");

                                this.BaseErrorPercent = this.SystemErrorPercent + this.RepeatabilityErrorPercent;
                                this.BaseErrorPercentString = DecimalDigitsRound.GetBindingValue(this.BaseErrorPercent, 3, "%");
                            }
                            else
                            {
                                this.SystemErrorPercentString = "∞";
                                this.BaseErrorPercentString = "∞";
                            }
                        }
                    }
                    else if (uut.SensorLinearType == SensorLinearType.FixedPointNonlinear)
                    {
                        if (this.yFS != 0)
                        {
                            // Repeatability plus half the hysteresis percentage, e.g. 0.0375 +
                            // 0.125 / 2 = 0.1. Both percentages are refreshed earlier in this
                            // method only when their items are calibrated.
                            this.BaseErrorPercent = this.RepeatabilityErrorPercent + (this.HysteresisErrorPercent / 2);
                            this.BaseErrorPercentString = DecimalDigitsRound.GetBindingValue(this.BaseErrorPercent, 3, "%");
                        }
                        else
                            this.BaseErrorPercentString = "∞";
                    }
                    else if (uut.SensorLinearType == SensorLinearType.NonFixedPointNonlinear)
                    {
                        if (this.yFS != 0)
                        {
                            // Repeatability plus the curve error computed in the curve-conformity
                            // step above, which runs only when that item is calibrated.
                            this.BaseErrorPercent = this.RepeatabilityErrorPercent + this.NoFixNoLinearitySystemError;
                            this.BaseErrorPercentString = DecimalDigitsRound.GetBindingValue(this.BaseErrorPercent, 3, "%");
                        }
                        else
                            this.BaseErrorPercentString = "∞";
                    }

                    // Rounded to three decimals before the comparison, as in the other sensor
                    // checks; 0.1625 against a limit of 0.5 passes.
                    var baseErrorPercent2 = DecimalDigitsRound.RoundDouble(this.BaseErrorPercent, 3);
                    if (baseErrorPercent2 <= Math.Abs(this.ToleranceOfBase))
                    {
                        this.TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                        this.IsBaseErrorPass = true;
                    }
                    else
                    {
                        this.TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                        this.IsBaseErrorPass = false;
                        NoPassContentStringBuilder.AppendLine(string.Format("{0} ：{1}——{2}:  {3}    ; {4}: {5}"
                            , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BASICERROR"),
                            this.GetCalItemSettingTxt(this.TestItemOfBaseErrorWithCode, true),
                            LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                            this.ToleranceOfBaseStr,
                            LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                            this.BaseErrorPercentString));
                    }
                }

                if (this.TestItemOfCycleStability != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // Without b0 the stability status stays as it is and no stability text is
                    // written.
                    if (this.b0.HasValue)
                    {
                        if (uut.SensorWorkLine == SensorWorkLine.EndpointTranslationLine)
                        {
                            // Guards against a NaN or zero slope; in that case SbPercent keeps its
                            // previous value. Example: slope 0.16 and b0 0.1598 give |0.0002| /
                            // 0.16 × 100 = 0.125%.
                            if (!double.IsNaN(this.bEndPointTransationLine) && bEndPointTransationLine != 0)
                                this.SbPercent = Math.Abs(this.bEndPointTransationLine - this.b0.Value) / Math.Abs(this.bEndPointTransationLine) * 100;
                        }
                        else
                        {
                            if (!double.IsNaN(this.bLeastSquareLine) && bLeastSquareLine != 0)
                                this.SbPercent = Math.Abs(this.bLeastSquareLine - this.b0.Value) / Math.Abs(this.bLeastSquareLine) * 100;
                        }

                        // Rounded to three places for display only; the verdict below compares the
                        // unrounded SbPercent.
                        this.SbPercentString = Math.Round(this.SbPercent, 3).ToString() + "%";

                        if (!string.IsNullOrEmpty(this.SbPercentString))
                        {
                            if (this.SbPercent <= Math.Abs(this.ToleranceOfBase))
                            {
                                this.TestItemOfCycleStability = CalibrationRecordTestItemStatus.Pass;
                                this.IsStabilityErrorPas = true;
                            }
                            else
                            {
                                this.TestItemOfCycleStability = CalibrationRecordTestItemStatus.UnPass;
                                this.IsStabilityErrorPas = false;
                                NoPassContentStringBuilder.AppendLine(string.Format("{0} ：{1}——{2}:  {3}    ; {4}: {5}"
                                    , LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABILITY"),
                                    this.GetCalItemSettingTxt(this.TestItemOfCycleStabilityWithCode, true),
                                    LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"),
                                    this.ToleranceOfBaseStr,
                                    LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"),
                                    this.SbPercentString));
                            }
                        }

                        if (!string.IsNullOrEmpty(this.SbPercentString))
                            this.SbPercentResultString = this.SbPercentString;
                    }
                }
                else
                {
                    // Stability is not calibrated: a first calibration shows the localized
                    // first-calibration text, and any other service condition shows "/".
                    if (this.UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                    {
                        SbPercentResultString = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                    }
                    else
                    {
                        this.SbPercentResultString = "/";
                    }
                }
            }
        }

        /// <summary>
        /// 清空传感器测试结果
        /// </summary>
        private void ClearSensorTestResult()
        {
            // Resets the line coefficients, the span and the deviation to NaN. Through their
            // setters the coefficient and span strings are rebuilt from NaN, while the deviation
            // text is kept, because its setter skips NaN.
            this.aEndPointTransationLine = this.bEndPointTransationLine = this.aLeastSquareLine = this.bLeastSquareLine = this.yFS = this.StandardDeviation = double.NaN;

            // The percentage setters write no strings, so their display texts stay unchanged.
            this.BaseErrorPercent = this.LinearityErrorPercent = this.HysteresisErrorPercent = this.RepeatabilityErrorPercent = double.NaN;

            this.SbPercent = double.NaN;
        }

        /// <summary>
        /// 是否存在有效传感器测试数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidSensorData()
        {
            bool status = true;
            // False at once when there are no results or when a result has no data records.
            if (this.SetPointResult == null || this.SetPointResult.Count == 0) return false;

            foreach (PressureSensorSetPointFinalResult item in this.SetPointResult)
            {
                if (item.SetPointDataList == null || item.SetPointDataList.Count == 0) return false;

                // An invalid record marks the data invalid, but the loop carries on, so ValidData
                // is still called on every record.
                foreach (RoundTripPressureSensorSetPointData point in item.SetPointDataList)
                    if (!point.ValidData())
                    {
                        status = false;
                    }
            }

            return status;
        }

        /// <summary>
        /// 是否存在有效的周变化性数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidCycleStability()
        {
            // b0 must be present and must be a number. AssignmentCycleStabilityData leaves it null
            // for an empty or unparsable b0Str.
            if (!b0.HasValue || double.IsNaN(b0.Value)) return false;
            else return true;
        }

        #endregion 传感器误差

        #region 11.静压零点影响

        private bool _IsCheckStaticPressureInfluence = false;

        /// <summary>
        /// 是否检测静压零点影响
        /// </summary>
        public bool IsCheckStaticPressureInfluence
        {
            get { return _IsCheckStaticPressureInfluence; }
            set { SetPropertyValue(ref _IsCheckStaticPressureInfluence, value, () => IsCheckStaticPressureInfluence); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 静压零点影响
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfStaticPressureInfluence
        {
            get { return _TestItemOfStaticPressureInfluence; }
            set { SetPropertyValue(ref _TestItemOfStaticPressureInfluence, value, () => TestItemOfStaticPressureInfluence); }
        }

        /// <summary>
        /// 静压零点影响
        /// </summary>
        public TestResultItemWithBool TestItemOfStaticPressureInfluenceWithCode
        {
            get
            {
                return new TestResultItemWithBool("StaticPressure") { TestItemStatus = TestItemOfStaticPressureInfluence };
            }
        }

        private double _StaticPressure;

        /// <summary>
        /// 静压零点影响--静压预加压
        /// </summary>
        public double StaticPressure
        {
            get { return _StaticPressure; }
            // Parsed from StaticPressureString by AssignmentStaticPressureData, and kept with the
            // record next to the zero readings.
            set { SetPropertyValue(ref _StaticPressure, value, () => StaticPressure); }
        }

        private string _StaticPressureString;

        /// <summary>
        /// 静压零点影响--静压预加压
        /// </summary>
        public string StaticPressureString
        {
            get { return _StaticPressureString; }
            set { SetPropertyValue(ref _StaticPressureString, value, () => StaticPressureString); }
        }

        /// <summary>
        /// The baseline zero reading; each of the three readings below is compared against it.
        /// </summary>
        private double _StaticPressureZeroValue;

        /// <summary>
        /// 静压零点影响--零点漂移基准
        /// </summary>
        public double StaticPressureZeroValue
        {
            get { return _StaticPressureZeroValue; }
            set { SetPropertyValue(ref _StaticPressureZeroValue, value, () => StaticPressureZeroValue); }
        }

        private string _StaticPressureZeroValueString;

        /// <summary>
        /// 静压零点影响--零点漂移基准
        /// </summary>
        public string StaticPressureZeroValueString
        {
            get { return _StaticPressureZeroValueString; }
            set { SetPropertyValue(ref _StaticPressureZeroValueString, value, () => StaticPressureZeroValueString); }
        }

        /// <summary>
        /// 零点漂移列表
        /// </summary>
        public List<double> StaticPressureZeroValueList
        {
            get
            {
                // Always three elements in this order, built as a new list on each read.
                return new List<double>() { FirstStaticPressureZeroValue, SecondStaticPressureZeroValue, ThirdStaticPressureZeroValue };
            }
        }

        /// <summary>
        /// Defaults to 0. AssignmentStaticPressureData and ClearStaticPressureData set NaN when no
        /// value is available.
        /// </summary>
        private double _FirstStaticPressureZeroValue = 0;

        /// <summary>
        /// 第一次零点漂移
        /// </summary>
        public double FirstStaticPressureZeroValue
        {
            get { return _FirstStaticPressureZeroValue; }
            set { SetPropertyValue(ref _FirstStaticPressureZeroValue, value, () => FirstStaticPressureZeroValue); }
        }

        private string _FirstStaticPressureZeroValueString;

        /// <summary>
        /// 第一次零点漂移数据;
        /// </summary>
        public string FirstStaticPressureZeroValueString
        {
            get { return _FirstStaticPressureZeroValueString; }
            set { SetPropertyValue(ref _FirstStaticPressureZeroValueString, value, () => FirstStaticPressureZeroValueString); }
        }

        private double _SecondStaticPressureZeroValue = 0;

        /// <summary>
        /// 第二次零点漂移
        /// </summary>
        public double SecondStaticPressureZeroValue
        {
            get { return _SecondStaticPressureZeroValue; }
            set { SetPropertyValue(ref _SecondStaticPressureZeroValue, value, () => SecondStaticPressureZeroValue); }
        }

        private string _SecondStaticPressureZeroValueString;

        /// <summary>
        /// 第二次零点漂移数据;
        /// </summary>
        public string SecondStaticPressureZeroValueString
        {
            get { return _SecondStaticPressureZeroValueString; }
            set { SetPropertyValue(ref _SecondStaticPressureZeroValueString, value, () => SecondStaticPressureZeroValueString); }
        }

        private double _ThirdStaticPressureZeroValue = 0;

        /// <summary>
        /// 第三次零点漂移
        /// </summary>
        public double ThirdStaticPressureZeroValue
        {
            get { return _ThirdStaticPressureZeroValue; }
            set { SetPropertyValue(ref _ThirdStaticPressureZeroValue, value, () => ThirdStaticPressureZeroValue); }
        }

        private string _ThirdStaticPressureZeroValueString;

        /// <summary>
        /// 第三次零点漂移数据;
        /// </summary>
        public string ThirdStaticPressureZeroValueString
        {
            get { return _ThirdStaticPressureZeroValueString; }
            set { SetPropertyValue(ref _ThirdStaticPressureZeroValueString, value, () => ThirdStaticPressureZeroValueString); }
        }

        /// <summary>
        /// The percentage of yFS picked by GetAbsMaxValue from the three differences, kept with its
        /// sign; the verdict compares its rounded absolute value.
        /// </summary>
        private double _MaxStaticPressureZeroError;

        /// <summary>
        /// 静压零点影响0.1MPa时最大误差
        /// </summary>
        public double MaxStaticPressureZeroError
        {
            get { return _MaxStaticPressureZeroError; }
            set { SetPropertyValue(ref _MaxStaticPressureZeroError, value, () => MaxStaticPressureZeroError); }
        }

        private string _MaxStaticPressureZeroErrorStr;

        /// <summary>
        /// 静压零点影响0.1MPa时最大误差
        /// </summary>
        public string MaxStaticPressureZeroErrorStr
        {
            get { return _MaxStaticPressureZeroErrorStr; }
            set { SetPropertyValue(ref _MaxStaticPressureZeroErrorStr, value, () => MaxStaticPressureZeroErrorStr); }
        }

        /// <summary>
        /// 清空静压零点影响数据
        /// </summary>
        public void ClearStaticPressureData()
        {
            // Only the baseline and zero readings are reset here; StaticPressure and its string
            // are left untouched.
            StaticPressureZeroValue = FirstStaticPressureZeroValue = SecondStaticPressureZeroValue = ThirdStaticPressureZeroValue = double.NaN;
            StaticPressureZeroValueString = FirstStaticPressureZeroValueString = SecondStaticPressureZeroValueString = ThirdStaticPressureZeroValueString = "";
        }

        /// <summary>
        /// 计算静压零点影响
        /// </summary>
        public string CalculateStaticPressureInfluence()
        {
            // A NotCalibration item shows the status text and reports nothing.
            if (this.TestItemOfStaticPressureInfluence == CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxStaticPressureZeroErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                return string.Empty;
            }

            PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
            // Only sensor type D is judged. For other types the item is switched to NotCalibration
            // and all entry strings show "/". Calculate already filters on type D before calling,
            // so this branch matters for other callers.
            if (uut.SensorType != PressureSensorType.D)
            {
                TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.NotCalibration;
                FirstStaticPressureZeroValueString = SecondStaticPressureZeroValueString = ThirdStaticPressureZeroValueString = StaticPressureZeroValueString = MaxStaticPressureZeroErrorStr = "/";
                return string.Empty;
            }

            // Differences of each reading from the baseline. Example: a baseline of 4.000 and
            // readings 4.002, 3.997 and 4.001 give 0.002, −0.003 and 0.001.
            var results = from t in StaticPressureZeroValueList select t - StaticPressureZeroValue;

            // Divided by yFS from CalculateSensorError: with −0.003 picked and a yFS of 16 this is
            // −0.01875%. Its rounded absolute value is then compared with
            // ToleranceOfStaticPressureInfluence.
            MaxStaticPressureZeroError = PressureDataCalculator.GetAbsMaxValue(results.ToList()) / this.yFS * 100;
            MaxStaticPressureZeroErrorStr = DecimalDigitsRound.GetBindingValue(MaxStaticPressureZeroError, 3, "%");

            double maxStaticPressureZeroError = DecimalDigitsRound.RoundDouble(MaxStaticPressureZeroError, 3);
            if (Math.Abs(maxStaticPressureZeroError) <= ToleranceOfStaticPressureInfluence)
            {
                this.TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.Pass;
                this.IsStaticPressureErrorPass = true;
                return string.Empty;
            }
            else
            {
                this.TestItemOfStaticPressureInfluence = CalibrationRecordTestItemStatus.UnPass;
                this.IsStaticPressureErrorPass = false;
                // The template receives ToleranceOfBaseStr as the limit, which shows the same
                // number as the static-pressure tolerance after CalculateTolerance, together with
                // the unformatted error value and the item's setting text.
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STATICZEROUNQUALIFIED_WITHTEXT"),
                    this.ToleranceOfBaseStr, this.MaxStaticPressureZeroError,
                    this.GetCalItemSettingTxt(this.TestItemOfStaticPressureInfluenceWithCode, true));
            }
        }

        /// <summary>
        /// 静压零点影响项目是否合格;
        /// </summary>
        /// <returns></returns>
        public bool IsValidStaticPressureInfluenceData()
        {
            // False when the baseline or any of the three readings is NaN, which is how
            // AssignmentStaticPressureData marks missing or unparsable entries.
            if (double.IsNaN(this.StaticPressureZeroValue) || this.StaticPressureZeroValueList == null || this.StaticPressureZeroValueList.Count != 3 || this.StaticPressureZeroValueList.Contains(double.NaN))
            {
                return false;
            }
            else return true;
        }

        private List<OverPressureInfo> _OverPressureRecord;
        /// <summary>
        /// 传感器超压记录
        /// </summary>
        public List<OverPressureInfo> OverPressureRecord
        {
            get { return this._OverPressureRecord; }
            set { SetPropertyValue(ref this._OverPressureRecord, value,()=>OverPressureRecord); }
        }


        #endregion

        #endregion

        public override void Initialize()
        {
            // Does nothing without UUT info; this is the path the parameterless constructor takes.
            if (this.UUTInfo == null)
                return;

            // Resets the overall pass state and failure text and clears the data of the existing
            // results before the profile is rebuilt.
            this.Clear();

            var uut = this.UUTInfo as PressureSensorInfo;

            // The UUT's digits follow its resolution, and reference values get one digit more.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            InitilizeProfile();
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Resets the overall result and replaces SetPointResult with a fresh collection, so
            // any previously entered set-point data is discarded.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            this.SetPointResult = new ObservableCollection<PressureSensorSetPointFinalResult>();

            ObservableCollection<RoundTripPressureSensorSetPointData> mdList = new ObservableCollection<RoundTripPressureSensorSetPointData>();

            if (this.Profile != null && this.Profile.Points != null)
            {
                // Builds one result per profile point and one round-trip record per cycle, with
                // 1-based CycleIndex and SequenceNumber. Example: 3 points and 2 cycles give 3
                // results of 2 records each, and 6 records in mdList in point-major order.
                for (int index = 0; index < this.Profile.Points.Count; index++)
                {
                    PressureSensorSetPointFinalResult result = new PressureSensorSetPointFinalResult(this);
                    for (int cyno = 0; cyno < this.Profile.Cycles; cyno++)
                    {
                        var roundTripMeasurementData = new RoundTripPressureSensorSetPointData();

                        // Back-reference to this test data, which DataMapping restores.
                        roundTripMeasurementData.TestData = this; 
                        roundTripMeasurementData.CycleIndex = cyno + 1;
                        roundTripMeasurementData.SequenceNumber = index + 1;
                        roundTripMeasurementData.SetPoint = this.Profile.Points[index].SetPoint;
                        roundTripMeasurementData.CalibrationPoint = this.Profile.Points[index];

                        result.SetPointDataList.Add(roundTripMeasurementData);
                        mdList.Add(roundTripMeasurementData);
                    }
                    // The result carries the same CalibrationPoint object as its records, which is
                    // what the set-point lookups by CalibrationPoint.SetPoint compare against.
                    result.SetPoint = this.Profile.Points[index].SetPoint;
                    result.CalibrationPoint = this.Profile.Points[index];
                    this.SetPointResult.Add(result);
                }

                this.Profile.RoundSetPoint((from t in this.SetPointResult select t.CalibrationPoint).ToList(), this);

                SequencingService.SetCollectionSequence(SetPointResult);
            }

            // The view is built from the flat record list with "CycleIndex" as the grouping
            // property name.
            this.GroupedTestDataList = CreateGroupedTestDataList(mdList, "CycleIndex");
        }

        public override void Clear()
        {
            // Resets only the overall state and each result's measured data. The zero-shift,
            // static-pressure, visual-item and b0 entries are kept.
            this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            if (this.SetPointResult != null)
            {
                foreach (var item in this.SetPointResult) item.ClearTestData();
            }
        }

        public override bool IsValidData()
        {
            // If all eleven items are NotCalibration there is nothing to calculate, so the data
            // counts as invalid.
            int line = TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (TestItemStatusList.Count == line) return false;
            else if (!this.GetIsVisualTestItemPass()) return true;
            else
            {
                // This point is reached only when the visual items pass; when one of them fails,
                // the data counts as valid without the measurements being checked. Here, each item
                // still in use must have complete data.
                if (this.TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.IsValidSensorData()) return false;
                }

                if (this.TestItemOfCycleStability != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.IsValidCycleStability()) return false;
                }

                if (this.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (this.ZeroShiftValueList.Contains(double.NaN))
                    {
                        return false;
                    }
                }

                if (this.TestItemOfStaticPressureInfluence != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.IsValidStaticPressureInfluenceData()) return false;
                }
                return true;
            }
        }

        public override bool Calculate()
        {
            // Collects one localized line per failed item; the whole text becomes NoPassContent at
            // the end.
            StringBuilder NoPassContentStringBuilder = new StringBuilder();

            // Returns early only when the UUT is not a PressureSensorInfo.
            if (!this.CalculateTolerance()) return false;

            if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoAppearanceCheck())
                {
                    // The failure line is the localized template filled with the item's setting
                    // text, with the item's AdditionalNote appended.
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(this.TestItemOfAppearanceCheckWithCode, true)) + this.TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }

            if (this.TestItemOfLeakproofness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoLeakproofness())
                {
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIGHTNESSUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(this.TestItemOfLeakproofnessWithCode, true)) + this.TestItemOfLeakproofnessWithCode.AdditionalNote);
                }
            }

            if (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoInsulationResistance())
                {
                    // The insulation message also receives the constant limit of 10 and the
                    // measured value.
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATEDRESUNQUALIFIED_WITHTEXT"), TOLERANCE_OF_INSULATION_RESISTANCE_VALUE, this.InsulationResistanceValue, this.GetCalItemSettingTxt(this.TestItemOfInsulationResistanceWithCode, true)) + this.TestItemOfInsulationResistanceWithCode.AdditionalNote);
                }
            }

            if (this.TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Sensor error runs before zero shift and static pressure because it sets yFS, the
                // divisor of both later checks. When base error is off, those checks use whatever
                // yFS is already held.
                CalculateSensorError(NoPassContentStringBuilder);
            }

            if (this.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration)
            {
                var uut1 = UUTInfo as PressureGaugeInfo;
                // Type A sensors are not judged for zero shift; their zero-shift strings show "/",
                // just as when the item is off.
                if (uut1.SensorType == PressureSensorType.A)
                {
                    this.FirstZeroShiftValueString = this.SecondZeroShiftValueString = this.ThirdZeroShiftValueString = this.FourthZeroShiftValueString = this.FifthZeroShiftValueString = this.MaxZeroShiftValueErrorStr = "/";
                }
                else
                {
                    var result = this.CalculateZeroShift();
                    if (!string.IsNullOrEmpty(result))
                        NoPassContentStringBuilder.AppendLine(result);
                }
            }
            else
            {
                this.FirstZeroShiftValueString = this.SecondZeroShiftValueString = this.ThirdZeroShiftValueString = this.FourthZeroShiftValueString = this.FifthZeroShiftValueString = this.MaxZeroShiftValueErrorStr = "/";
            }

            if (this.TestItemOfStaticPressureInfluence != CalibrationRecordTestItemStatus.NotCalibration)
            {
                PressureGaugeInfo uut = this.UUTInfo as PressureGaugeInfo;
                // Static pressure is judged only for type D; other types show "/" without the
                // status being changed here.
                if (uut.SensorType == PressureSensorType.D)
                {
                    var result = this.CalculateStaticPressureInfluence();
                    if (!string.IsNullOrEmpty(result))
                        NoPassContentStringBuilder.AppendLine(result);
                }
                else
                {
                    FirstStaticPressureZeroValueString = SecondStaticPressureZeroValueString = ThirdStaticPressureZeroValueString = StaticPressureZeroValueString = MaxStaticPressureZeroErrorStr = "/";
                }
            }
            else
            {
                FirstStaticPressureZeroValueString = SecondStaticPressureZeroValueString = ThirdStaticPressureZeroValueString = StaticPressureZeroValueString = MaxStaticPressureZeroErrorStr = "/";
            }

            this.NoPassContent = NoPassContentStringBuilder.ToString();

            // The overall verdict comes from all eleven statuses through IsPass, and the return is
            // true only for Pass.
            this.TestResult = this.IsPass();
            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        public override bool GetIsDataCalcPass()
        {
            // True while none of the six data-derived items has failed. Pass, NotCalibration and
            // InCalibration are all accepted, so untested items do not count as failures. Visual
            // items, zero shift and static pressure are not part of this check.
            var isCalc = new List<CalibrationRecordTestItemStatus>() {
                this.TestItemOfBaseError,this.TestItemOfHysteresisError,this.TestItemOfRepeatabilityError,
                this.TestItemOfLinearityError,this.TestItemOfCycleStability,this.TestItemOfCurveConformity
            }.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
            return isCalc;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Pass only when each of the eleven items is Pass or NotCalibration; an item still
            // InCalibration makes the whole result UnPass.
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override void AssignmentData()
        {
            // Nothing is parsed without set-point results, not even the zero-shift and
            // static-pressure entries.
            if (this.SetPointResult == null) return;

            AssignmentZeroShiftData();

            AssignmentStaticPressureData();

            foreach (var item in this.SetPointResult)
            {
                foreach (var p in item.SetPointDataList)
                {
                    // Each record's own AssignmentData runs before the result-level value below.
                    p.AssignmentData();
                }

                double cbtzzValue = double.NaN;
                // If the CBTZZ string parses, it is rewritten rounded to UUTDecimalDigits and the
                // numeric field takes the parsed value. An unparsable string leaves both as they
                // are.
                if (double.TryParse(item.CBTZZValueString, out cbtzzValue))
                {
                    item.CBTZZValueString = DecimalDigitsRound.Round(item.CBTZZValueString, this.UUTDecimalDigits);
                    item.CBTZZValue = cbtzzValue;
                }
            }

            // The stability slope is parsed last, after the set-point data.
            AssignmentCycleStabilityData();
        }

        /// <summary>
        /// 校准数据赋值 - 零点漂移
        /// </summary>
        public void AssignmentZeroShiftData()
        {
            // All five readings start as NaN, so an empty or unparsable entry ends as NaN, which
            // IsValidData rejects while zero shift is in calibration.
            this.FirstZeroShiftValue = this.SecondZeroShiftValue = this.ThirdZeroShiftValue = this.FourthZeroShiftValue = this.FifthZeroShiftValue = double.NaN;
            double tmp = double.NaN;
            // double.TryParse uses the current culture. On success the string is rewritten rounded
            // to UUTDecimalDigits, while the reading keeps the unrounded parsed value.
            if (double.TryParse(this.FirstZeroShiftValueString, out tmp))
            {
                this.FirstZeroShiftValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.FirstZeroShiftValue = tmp;
            }
            if (double.TryParse(this.SecondZeroShiftValueString, out tmp))
            {
                this.SecondZeroShiftValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.SecondZeroShiftValue = tmp;
            }
            if (double.TryParse(this.ThirdZeroShiftValueString, out tmp))
            {
                this.ThirdZeroShiftValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.ThirdZeroShiftValue = tmp;
            }
            if (double.TryParse(this.FourthZeroShiftValueString, out tmp))
            {
                this.FourthZeroShiftValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.FourthZeroShiftValue = tmp;
            }
            if (double.TryParse(this.FifthZeroShiftValueString, out tmp))
            {
                this.FifthZeroShiftValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.FifthZeroShiftValue = tmp;
            }
        }

        /// <summary>
        /// 设置零点漂移数据进度格式string
        /// </summary>
        public void SetZeroShiftValueString()
        {
            // The reverse of AssignmentZeroShiftData: the five strings are rebuilt from the
            // numeric readings at UUTDecimalDigits.
            this.FirstZeroShiftValueString = DecimalDigitsRound.Round(this.FirstZeroShiftValue, this.UUTDecimalDigits);
            this.SecondZeroShiftValueString = DecimalDigitsRound.Round(this.SecondZeroShiftValue, this.UUTDecimalDigits);
            this.ThirdZeroShiftValueString = DecimalDigitsRound.Round(this.ThirdZeroShiftValue, this.UUTDecimalDigits);
            this.FourthZeroShiftValueString = DecimalDigitsRound.Round(this.FourthZeroShiftValue, this.UUTDecimalDigits);
            this.FifthZeroShiftValueString = DecimalDigitsRound.Round(this.FifthZeroShiftValue, this.UUTDecimalDigits);
        }

        /// <summary>
        /// 校准数据赋值 - 静压影响
        /// </summary>
        public void AssignmentStaticPressureData()
        {
            double tmp = double.NaN;
            // Same pattern as the zero-shift parse, applied to the static pressure and its four
            // zero readings, each of which starts as NaN.
            this.StaticPressure = this.StaticPressureZeroValue = this.FirstStaticPressureZeroValue = this.SecondStaticPressureZeroValue = this.ThirdStaticPressureZeroValue = double.NaN;
            if (double.TryParse(this.StaticPressureString, out tmp))
            {
                this.StaticPressureString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.StaticPressure = tmp;
            }
            if (double.TryParse(this.StaticPressureZeroValueString, out tmp))
            {
                this.StaticPressureZeroValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.StaticPressureZeroValue = tmp;
            }
            if (double.TryParse(this.FirstStaticPressureZeroValueString, out tmp))
            {
                this.FirstStaticPressureZeroValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.FirstStaticPressureZeroValue = tmp;
            }
            if (double.TryParse(this.SecondStaticPressureZeroValueString, out tmp))
            {
                this.SecondStaticPressureZeroValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.SecondStaticPressureZeroValue = tmp;
            }
            if (double.TryParse(this.ThirdStaticPressureZeroValueString, out tmp))
            {
                this.ThirdStaticPressureZeroValueString = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
                this.ThirdStaticPressureZeroValue = tmp;
            }
        }

        /// <summary>
        /// 校准数据赋值 - (稳定性) 周变化性
        /// </summary>
        public void AssignmentCycleStabilityData()
        {
            // b0 stays null unless b0Str parses; the string is then rewritten rounded to
            // UUTDecimalDigits.
            this.b0 = null;
            double tmp;
            if (double.TryParse(this.b0Str, out tmp))
            {
                this.b0 = tmp;
                this.b0Str = DecimalDigitsRound.Round(tmp, this.UUTDecimalDigits);
            }
        }

        public override string GetNoPassItem()
        {
            // Returns the text gathered by the last Calculate; Clear empties it.
            return this.NoPassContent;
        }

        public override void DataMapping()
        {
            // Points every result and every round-trip record back at this instance, matching the
            // TestData links that InitilizeProfile sets.
            if (this.SetPointResult != null)
            {
                foreach (var item in this.SetPointResult)
                {
                    item.TestData = this;
                    foreach (var point in item.SetPointDataList) point.TestData = this;
                }
            }
        }

        #region version 2

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // This test does not judge single set points. The tolerance is NaN, and the three
            // hooks below do nothing, with validation and calculation always returning true.
            return double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {

        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        #endregion

        #region IsPass属性

        private bool _IsBaseErrorPass = true;
        /// <summary>
        /// 基本误差是否合格
        /// </summary>
        public bool IsBaseErrorPass
        {
            get { return _IsBaseErrorPass; }
            set
            {
                // Each pass flag recomputes the combined verdict on every assignment, even when
                // the value is unchanged.
                SetPropertyValue(ref _IsBaseErrorPass, value, () => IsBaseErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsLinearityErrorPass = true;
        /// <summary>
        /// 线性误差是否合格
        /// </summary>
        public bool IsLinearityErrorPass
        {
            get { return _IsLinearityErrorPass; }
            set
            {
                SetPropertyValue(ref _IsLinearityErrorPass, value, () => IsLinearityErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsHysteresisErrorPass = true;
        /// <summary>
        /// 迟滞误差是否合格
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPass, value, () => IsHysteresisErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsRepeatabilityErrorPass = true;
        /// <summary>
        /// 重复性误差是否合格
        /// </summary>
        public bool IsRepeatabilityErrorPas
        {
            get { return _IsRepeatabilityErrorPass; }
            set
            {
                SetPropertyValue(ref _IsRepeatabilityErrorPass, value, () => IsRepeatabilityErrorPas);
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsStabilityErrorPass = true;
        /// <summary>
        /// 稳定性误差是否合格
        /// </summary>
        public bool IsStabilityErrorPas
        {
            get { return _IsStabilityErrorPass; }
            set
            {
                SetPropertyValue(ref _IsStabilityErrorPass, value, () => IsStabilityErrorPas);
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsZeroShiftErrorPass = true;
        /// <summary>
        /// 零点漂移是否合格
        /// </summary>
        public bool IsZeroShiftErrorPass
        {
            get { return _IsZeroShiftErrorPass; }
            set
            {
                SetPropertyValue(ref _IsZeroShiftErrorPass, value, () => IsZeroShiftErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        private bool _IsStaticPressureErrorPass = true;
        /// <summary>
        /// 静压影响是否合格
        /// </summary>
        public bool IsStaticPressureErrorPass
        {
            get { return _IsStaticPressureErrorPass; }
            set
            {
                SetPropertyValue(ref _IsStaticPressureErrorPass, value, () => IsStaticPressureErrorPass);
                SetIsCalibrationDataPass();
            }
        }


        private bool _isCalibrationDataPass = true;
        /// <summary>
        /// 检校数据是否合格
        /// </summary>
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set { SetPropertyValue(ref _isCalibrationDataPass, value, () => IsCalibrationDataPass); }
        }

        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
        /// <summary>
        /// 检校数据是否合格-状态值
        /// </summary>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set { SetPropertyValue(ref _isCalibrationDataPassStatus, value, () => IsCalibrationDataPassStatus, true); }
        }

        /// <summary>
        /// 检校数据是否合格
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            // All seven flags must be true; curve conformity has no flag and takes no part. The
            // status form is then set to Pass or UnPass, replacing the Unknown that Clear sets.
            this.IsCalibrationDataPass = this.IsHysteresisErrorPass && this.IsBaseErrorPass && this.IsLinearityErrorPass
                && this.IsRepeatabilityErrorPas && this.IsStabilityErrorPas && this.IsZeroShiftErrorPass && this.IsStaticPressureErrorPass;
            if (this.IsCalibrationDataPass)
            {
                this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }

        #endregion
        #region 不确定度评定数据列表

        public override ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData> result = new ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData>();


            // The requested set point is matched exactly. When nothing matches, the first result
            // is used instead, so the values may come from a different point than the setpoint
            // passed on to the result object.
            PressureSensorSetPointFinalResult stepData = this.SetPointResult.Where(t => t.CalibrationPoint.SetPoint == setpoint).FirstOrDefault();

            //若设定点为空，则取第一个点为设定点；
            if (stepData == null)
            {
                stepData = this.SetPointResult.FirstOrDefault();
            }


            // Each cycle supplies one ascending and one descending value, so 3 cycles give 6
            // values.
            int repeatisci = this.Profile.Cycles * 2;

            Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData detailInfo = new Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, repeatisci, this.UUTDecimalDigits);

            detailInfo.Datas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();
            Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource dataSourceType = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);

            foreach (RoundTripPressureSensorSetPointData item in stepData.SetPointDataList)
            {
                // FromData takes the UUT readings at the UUT's digits, and FromRefData takes the
                // reference readings at the reference digits. Any other source adds no values.
                if (dataSourceType == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromData)
                {
                    detailInfo.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue()
                    {
                        DecimalDigits = this.UUTDecimalDigits,
                        Value = item.AscUUTValue
                    });
                    detailInfo.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue()
                    {
                        DecimalDigits = this.UUTDecimalDigits,
                        Value = item.DescUUTValue
                    });
                }
                else if (dataSourceType == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromRefData)
                {
                    detailInfo.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue()
                    {
                        DecimalDigits = this.ReferenceDecimalDigits,
                        Value = item.AscRefValue
                    });
                    detailInfo.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue()
                    {
                        DecimalDigits = this.ReferenceDecimalDigits,
                        Value = item.DescRefValue
                    });
                }
            }
            result.Add(detailInfo);
            return result;
        }

        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {

            // The first result's model serves for every set point and item type; the result is
            // null when there are no results.
            return this.SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        public override void SetUncertainty(Cal2.DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            Cal2.MetrologyBase.PressureRange refRange;

            // Nothing is applied when the UUT range string does not parse.
            if (!Cal2.MetrologyBase.PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out refRange))
                return;

            var UncertaintyResult = this.SetPointResult;

            if (uRecord != null)
            {
                //给每个点赋上不确定度值;
                foreach (var item in UncertaintyResult)
                {
                    // Evaluation data is matched by exact set-point equality; results without a
                    // match keep their current uncertainty.
                    var data = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (data != null)
                    {
                        // An uncertainty in a pressure unit is converted into the UUT range unit;
                        // any other unit is kept as a general physical quantity without
                        // conversion.
                        if (Cal2.MetrologyBase.PressureUnit.Parse(data.UncertaintyUnit) != Cal2.MetrologyBase.Unit.Empty)
                        {
                            var p = new Cal2.MetrologyBase.Pressure(data.ExpandedUncertainty, data.UncertaintyUnit);

                            item.Uncertainty = new Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty(Cal2.MetrologyBase.Pressure.ConvertTo(p, refRange.Unit), data.InclusionFactor);
                        }
                        else
                        {
                            var p = new Cal2.MetrologyBase.PhysicalQuantity(data.ExpandedUncertainty, data.UncertaintyUnit);
                            item.Uncertainty = new Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty(p, data.InclusionFactor);
                        }
                        item.UncertaintyModelID = data.EvaluationModel.ID;
                    }
                }
                //取不确定度最大的为该器具的综合不确定度;
                var singleMaxResult = UncertaintyResult.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                // The largest by Uncertainty.Value among all results, including results set
                // earlier, becomes the UUT's overall uncertainty texts.
                if (singleMaxResult != null)
                {
                    this.UUTInfo.Uncertainty = singleMaxResult.UncertaintyString;
                    this.UUTInfo.EUncertainty = singleMaxResult.EUncertaintyString;
                }
            }
        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Each result is returned as a SetPointDataBase; the return is null when
            // SetPointResult is null.
            return this.SetPointResult?.Select<PressureSensorSetPointFinalResult, SetPointDataBase>(t => t).ToList();
        }

        public override void SetUncertainty(Dictionary<SetPointDataBase, Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Only entries whose key is a PressureSensorSetPointFinalResult are applied. A null or
            // empty dictionary changes nothing, including the UUT texts.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (SetPointDataBase item in udics.Keys)
                {
                    PressureSensorSetPointFinalResult psItem = item as PressureSensorSetPointFinalResult;
                    if (psItem != null)
                    {
                        psItem.Uncertainty = udics[item];
                    }
                }

                var singleMaxResult = this.SetPointResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (singleMaxResult != null)
                {
                    this.UUTInfo.Uncertainty = singleMaxResult.UncertaintyString;
                    this.UUTInfo.EUncertainty = singleMaxResult.EUncertaintyString;
                }

            }

        }
        #endregion


        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Only the first result is passed on. The error getters below ignore their set-point
            // argument and return whole-sensor figures, so one point carries them.
            var point = SetPointResult.FirstOrDefault();
            return GetHistoricalErrorDataInternal(record, new ObservableCollection<PressureSensorSetPointFinalResult>(){point});
        }
        protected override List<TestItemType> GetTestItemType()
        {
            var list = base.GetTestItemType();

            // Adds the four sensor-error types for which IsCalibration accepts the item's status.
            // GetErrorToleranceByType maps them back to the base, hysteresis, linearity and
            // repeatability tolerances.
            if (IsCalibration(TestItemOfBaseError)) list.Add(TestItemType.ErrorIs051);
            if (IsCalibration(TestItemOfLinearityError)) list.Add(TestItemType.ErrorIs053);
            if (IsCalibration(TestItemOfHysteresisError)) list.Add(TestItemType.ErrorIs052);
            if (IsCalibration(TestItemOfRepeatabilityError)) list.Add(TestItemType.ErrorIs005);

            return list;
        }

        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            var tol = new ToleranceValue();
            switch (type)
            {
                // Base error gets the symmetric band ±ToleranceOfBase, while the other three run
                // from 0 up to their tolerance. Any other type returns the ToleranceValue unset.
                case TestItemType.ErrorIs051: tol.SetSingleToleranceValue(-ToleranceOfBase, ToleranceOfBase); break;
                case TestItemType.ErrorIs052: tol.SetSingleToleranceValue(0, ToleranceOfHysteresis); break;
                case TestItemType.ErrorIs053: tol.SetSingleToleranceValue(0, ToleranceOfLinearity); break;
                case TestItemType.ErrorIs005: tol.SetSingleToleranceValue(0, ToleranceOfRepeatability); break;
            }
            return tol;
        }

        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            // Turns the base percentage back into output units: 0.1625% of a yFS of 16 gives
            // 0.026.
            return new ErrorResult(this.BaseErrorPercent * this.yFS / 100, this.BaseErrorPercent);
        }

        protected override ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            // Whole-sensor figures from the last CalculateSensorError, identical for every set
            // point; the linearity and repeatability getters below work the same way.
            return new ErrorResult(this.HysteresisError, this.HysteresisErrorPercent);
        }

        protected override ErrorResult GetLinearityError(SetPointDataBase dataBase)
        {
            return new ErrorResult(this.LinearityError, this.LinearityErrorPercent);
        }

        protected override ErrorResult GetRepeatabilityError(SetPointDataBase dataBase)
        {
            return new ErrorResult(this.RepeatabilityError, this.RepeatabilityErrorPercent);
        }

        #region verdicts of the data program's items

        /// <summary>
        /// These five verdicts default to Pass and raise change notification by property-name
        /// string rather than by expression.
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
        private CalibrationRecordTestItemStatus _IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the fourth appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFourthItem
        {
            get { return _IsPassFourthItem; }
            set { SetPropertyValue(ref _IsPassFourthItem, value, "IsPassFourthItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassLeakproofnessItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the leakproofness item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassLeakproofnessItem
        {
            get { return _IsPassLeakproofnessItem; }
            set { SetPropertyValue(ref _IsPassLeakproofnessItem, value, "IsPassLeakproofnessItem"); }
        }
        #endregion
    }
}
