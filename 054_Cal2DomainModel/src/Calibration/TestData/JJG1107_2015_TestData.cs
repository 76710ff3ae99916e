/*
 * Holds one pressure-controller verification record: a pass/fail status for each of twelve test
 * items, the readings entered for each item, and the computed maxima, tolerances and display
 * strings. The items split into a measuring-function group and a control-function group. The usual
 * call order is Initialize, then InitialCalibrationItems, then AssignmentData, then Calculate.
 * Initialize sets the digit counts and the calculation method, and InitilizeProfile builds the
 * per-point data collections from the profile. InitialCalibrationItems turns the item settings
 * into starting statuses, and AssignmentData parses the entered strings into numbers. Calculate
 * sets the tolerances first, then runs each item's calculator and gathers all failure text into
 * one builder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJG1107-2015压力控制器检定数据
    /// </summary>
    [Serializable]
    public class JJG1107_2015_TestData : TestDataBase
    {
        #region 执行器初始化
        /// <summary>
        /// 初始化
        /// </summary>
        public JJG1107_2015_TestData()
        {
            // Initialize returns at once when UUTInfo is null, so a record made this way gets no
            // digits, collections or calculation method until Initialize is called again with an
            // instrument set.
            Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="uutInfo">被检器具信息</param>
        /// <param name="profile">原始记录编辑器</param>
        /// <param name="accuracy">准确度</param>
        public JJG1107_2015_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile,AccuracyGradesSetting accuracy)
            : base(uutInfo, profile,accuracy)
        {
            // Runs after the base constructor has taken the instrument, profile and accuracy.
            // Initialize relies on UUTInfo and Profile to build the collections and does nothing
            // when UUTInfo is null.
            Initialize();
        }
        #endregion

        #region 计量项目
        /// <summary>
        /// 全部计量项目状态
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // Used by IsPass and IsValidData. It is rebuilt on each read, so it always holds
                // the current values of all twelve statuses and never a stale snapshot.
                return new List<CalibrationRecordTestItemStatus>() { TestItemOfAppearanceCheck, TestItemOfInsulationResistance, TestItemOfInsulationStrength, TestItemOfTightness,
                    TestItemOfZeroShift, TestItemOfStability, TestItemOfReadingError, TestItemOfHysteresisError,
                    TestItemOfControlStability, TestItemOfOverUnderShoot, TestItemOfStableDurationTime, TestItemOfControlResponseTime };
            }
        }

        /// <summary>
        /// 测量功能计量项目状态
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestFuncTestItemStatusList
        {
            get
            {
                // Measuring-function group: the four visual items plus zero shift, stability,
                // reading error and hysteresis, eight in all. IsTestFuncPass reads it.
                return new List<CalibrationRecordTestItemStatus>() { TestItemOfAppearanceCheck, TestItemOfInsulationResistance, TestItemOfInsulationStrength, TestItemOfTightness,
                    TestItemOfZeroShift, TestItemOfStability, TestItemOfReadingError, TestItemOfHysteresisError };
            }
        }

        /// <summary>
        /// 控制功能计量项目状态
        /// </summary>
        public List<CalibrationRecordTestItemStatus> ControlFuncTestItemStatusList
        {
            get
            {
                // Control-function group of four items, read by IsControlFuncPass. No item appears
                // in both this list and the measuring-function list.
                return new List<CalibrationRecordTestItemStatus>() { TestItemOfControlStability, TestItemOfOverUnderShoot, TestItemOfStableDurationTime, TestItemOfControlResponseTime };
            }
        }

        /// <summary>
        /// 目视计量项目状态
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // The four items judged by eye or by a single value rather than by per-point data.
                // Each has a WithCode companion object that carries its status.
                return new List<CalibrationRecordTestItemStatus>() { TestItemOfAppearanceCheck, TestItemOfInsulationResistance, TestItemOfInsulationStrength, TestItemOfTightness };
            }
        }

        /// <summary>
        /// 示值误差结果信息
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        /// <summary>
        /// 回程误差结果信息
        /// </summary>
        public string HysteresisErrorResultMessage { get; set; }

        /// <summary>
        /// 稳定性结果信息
        /// </summary>
        public string StabilityErrorResultMessage { get; set; }

        /// <summary>
        /// 初始化计量项目
        /// </summary>
        /// <param name="calItemsSetting">计量项目设置</param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // The override always passes isNew as false, so any Pass or UnPass result already in
            // the record is kept for items still selected for calibration.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化计量项目
        /// </summary>
        /// <param name="isNew">是否新建</param>
        /// <param name="calItemsSetting">计量项目设置</param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Reused for each setting lookup below. Each block reads it only right after its own
            // FirstOrDefault, so no block sees a value left over from an earlier one.
            CalibrationItem item = null;
            // The zero-shift and stability rules below read SensorType and Accuracy from this cast
            // without a null check, so a pressure-controller description is expected here.
            PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
            // The four visual items set themselves up from the same settings collection through
            // their own Initialize; the remaining items are handled one by one below.
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            TestItemOfInsulationResistanceWithCode.Initialize(calItemsSetting);
            TestItemOfInsulationStrengthWithCode.Initialize(calItemsSetting);
            TestItemOfTightnessWithCode.Initialize(calItemsSetting);

            // 零位误差
            if (pcInfo.SensorType == PressureSensorType.A)
            {
                // A sensor of type A never gets a zero-shift check, whatever the settings say. The
                // check flag and the status are both switched off so the UI and Calculate skip the
                // item.
                IsCheckZeroShift = false;
                TestItemOfZeroShift = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                // When no setting carries this code, both the check flag and the status keep the
                // values they already had.
                item = calItemsSetting.FirstOrDefault(t => t.Code == "ZeroShift");
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        IsCheckZeroShift = true;
                        // && binds tighter than ||, so this reads isNew || (not Pass and not
                        // UnPass). A new record always restarts the item. An existing record
                        // restarts it only when no final result is stored, so a finished Pass or
                        // UnPass survives re-initialization.
                        if (isNew || TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass && TestItemOfZeroShift != CalibrationRecordTestItemStatus.UnPass)
                        {
                            TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        IsCheckZeroShift = false;
                        // Any selected status other than InCalibration is copied over as is, for
                        // example NotCalibration. The item is then left out of Calculate.
                        TestItemOfZeroShift = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }

            // 稳定性
            item = calItemsSetting.FirstOrDefault(t => t.Code == "Stability");
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || TestItemOfStability != CalibrationRecordTestItemStatus.Pass && TestItemOfStability != CalibrationRecordTestItemStatus.UnPass)
                    {
                        // Stability is only verified for instruments of 0.05 %FS or better. For
                        // example, 0.05 gives InCalibration, while 0.1 turns the item into
                        // NotCalibration even though the setting asked for it.
                        if (pcInfo.Accuracy.FSPercent <= 0.05) TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                        else TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
                else
                {
                    TestItemOfStability = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    // When the item is not calibrated, the final stability text shows a
                    // first-calibration note for instruments on first calibration and the
                    // not-calibrated text otherwise. Calculate and CalculateStabilityData repeat
                    // this same rule.
                    if (UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                    {
                        StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                    }
                    else
                    {
                        StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                    }
                    // The result message mirrors the parsed status text so reports show why no
                    // stability value exists.
                    StabilityErrorResultMessage = TestItemOfStability.ToString();
                }
            }

            // 示值误差
            if (isNew) TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            // When isNew is true the status has just been reset to InCalibration, so a missing
            // ReadingError setting still leaves reading error in calibration for a new record.
            item = calItemsSetting.FirstOrDefault(t => t.Code == "ReadingError");
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass && TestItemOfReadingError != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    // The maximum-error display takes the status text in place of a number, so a
                    // skipped item prints its status instead of an empty cell.
                    MaxReadingErrorStr = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID).ToString();
                }
            }

            // 回程误差
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis is derived from the same readings as reading error, so it cannot be
                // calibrated alone. The TestItemOfReadingError setter applies the same rule
                // whenever reading error becomes NotCalibration.
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                // Parsing the NotCalibration StatusID yields the NotCalibration status itself, so
                // the text matches what the other skipped items show.
                MaxHysteresisErrorStr = CalibrationRecordTestItemStatus.Parse(CalibrationRecordTestItemStatus.NotCalibration.StatusID).ToString();
            }
            else
            {
                // Only reached while reading error is selected; hysteresis then follows its own
                // setting with the same keep-final-result rule.
                item = calItemsSetting.FirstOrDefault(t => t.Code == "HysteresisError");
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        if (isNew || TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)
                        {
                            TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                        MaxHysteresisErrorStr = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID).ToString();
                    }
                }
            }

            // 控制稳定度
            item = calItemsSetting.FirstOrDefault(t => t.Code == "ControlStability");
            // The four control-function items below repeat the same pattern: restart to
            // InCalibration unless a final result exists, or copy a non-calibration status into
            // both the status and its result string.
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || TestItemOfControlStability != CalibrationRecordTestItemStatus.Pass && TestItemOfControlStability != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfControlStability = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfControlStability = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    // The result string gets the status text, so a skipped control-stability item
                    // displays that text in the maximum column.
                    MaxControlStabilityString = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID).ToString();
                }
            }

            // 过冲量/下冲量
            item = calItemsSetting.FirstOrDefault(t => t.Code == "OverUnderShoot");
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || TestItemOfOverUnderShoot != CalibrationRecordTestItemStatus.Pass && TestItemOfOverUnderShoot != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfOverUnderShoot = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfOverUnderShoot = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    // For over/undershoot the status text goes into the percent string, because
                    // that string, not the absolute maximum, is what the failure message and
                    // report show.
                    MaxOverUnderShootPercentString = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID).ToString();
                }
            }

            // 稳定时间
            item = calItemsSetting.FirstOrDefault(t => t.Code == "StableDurationTime");
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || TestItemOfStableDurationTime != CalibrationRecordTestItemStatus.Pass && TestItemOfStableDurationTime != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfStableDurationTime = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfStableDurationTime = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    // StableDurationTimeResultString is the value later set to ">2min" or "<2min";
                    // a skipped item shows its status text there instead.
                    StableDurationTimeResultString = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID).ToString();
                }
            }

            // 控制响应时间
            item = calItemsSetting.FirstOrDefault(t => t.Code == "ControlResponseTime");
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || TestItemOfControlResponseTime != CalibrationRecordTestItemStatus.Pass && TestItemOfControlResponseTime != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfControlResponseTime = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfControlResponseTime = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    // The maximum response-time string doubles as the result cell when the item is
                    // skipped.
                    MaxControlResponseTimeString = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID).ToString();
                }
            }
        }

        /// <summary>
        /// 导入其它项目检定数据
        /// </summary>
        /// <param name="testdata">检定数据</param>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // A null or differently typed source record is ignored silently, leaving this record
            // unchanged.
            if (testdata == null) return;
            JJG1107_2015_TestData otherData = testdata as JJG1107_2015_TestData;
            if (otherData == null) return;
            // The four visual item objects are assigned by reference, so after import both records
            // hold the same objects. The setters also reverse-bind each object to this record's
            // status properties.
            TestItemOfAppearanceCheckWithCode = otherData.TestItemOfAppearanceCheckWithCode;
            TestItemOfTightnessWithCode = otherData.TestItemOfTightnessWithCode;
            TestItemOfInsulationResistanceWithCode = otherData.TestItemOfInsulationResistanceWithCode;
            TestItemOfInsulationStrengthWithCode = otherData.TestItemOfInsulationStrengthWithCode;
            // Only the raw text of the five zero-shift readings is copied; the numeric fields are
            // rebuilt from that text by the two calls below.
            FirstZeroShiftValueString = otherData.FirstZeroShiftValueString;
            SecondZeroShiftValueString = otherData.SecondZeroShiftValueString;
            ThirdZeroShiftValueString = otherData.ThirdZeroShiftValueString;
            FourthZeroShiftValueString = otherData.FourthZeroShiftValueString;
            FifthZeroShiftValueString = otherData.FifthZeroShiftValueString;
            // Parsing on the source first normalises its strings, then parsing here rounds the
            // copied text to this record's own UUTDecimalDigits and fills the numeric values.
            otherData.AssignmentZeroShiftData();
            AssignmentZeroShiftData();
        }

        /// <summary>
        /// 计算各项目允许误差
        /// </summary>
        /// <returns></returns>
        public bool CalculateTolerance()
        {
            // Returns false when the instrument is not a pressure controller, which makes
            // Calculate stop before any item is judged.
            PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
            if (pcInfo == null) return false;
            // The default tolerance is the FS percentage of the range. When
            // ACalProductInfo.IsPressureMet is true, the percentage is instead read as tenths of
            // hPa and converted into the range unit.
            if (!ACalProductInfo.IsPressureMet)
            {
                double down = pcInfo.Range.Down.P;
                double up = pcInfo.Range.Up.P;
                // A positive product means both range ends are nonzero and have the same sign, so
                // the range does not cross zero and the tolerance is based on the larger end.
                // Otherwise the full span is used.
                if (down * up > 1e-07)
                {
                    double maxAbsValue = up;
                    if (Math.Abs(down) > Math.Abs(up))
                    {
                        // Example: range -100 to -10 gives a positive product, Math.Abs(down) of
                        // 100 is larger, and at 0.05 %FS the tolerance is 100 * 0.05 * 0.01 =
                        // 0.05.
                        maxAbsValue = Math.Abs(down);
                    }
                    else if (Math.Abs(down) < Math.Abs(up))
                    {
                        maxAbsValue = Math.Abs(up);
                    }
                    // Example: range 10 to 100 at 0.05 %FS gives 100 * 0.05 * 0.01 = 0.05 in the
                    // range unit.
                    ToleranceOfReading = maxAbsValue * pcInfo.Accuracy.FSPercent * 0.01;
                }
                else
                {
                    // Example: range -100 to 100 (negative product) or 0 to 100 (zero product) at
                    // 0.05 %FS gives 200 * 0.0005 = 0.1 or 100 * 0.0005 = 0.05.
                    ToleranceOfReading = (up - down) * pcInfo.Accuracy.FSPercent * 0.01;
                }
            }
            else
            {
                // Example: FSPercent 0.02 becomes a 0.2 hPa pressure, which converts to 0.02 when
                // the range unit is kPa.
                Pressure tolerance = new Pressure(pcInfo.Accuracy.FSPercent * 10d, PressureUnit.HPa.ToString());
                // Rounding to 8 decimals removes the tiny residues that unit conversion can leave,
                // before the value is formatted and compared.
                ToleranceOfReading = Math.Round(Pressure.ConvertTo(tolerance, pcInfo.Range.Unit).P, 8);
            }
            // Hysteresis and stability allow the full absolute reading tolerance. Chained
            // assignment runs right to left, so ToleranceOfStability is set first and its string
            // is built first.
            ToleranceOfHysteresisError = ToleranceOfStability = Math.Abs(ToleranceOfReading);
            // Control stability and zero shift each allow half of the reading tolerance. For
            // example, a reading tolerance of 0.05 gives 0.025 for both.
            ToleranceOfControlStability = Math.Abs(ToleranceOfReading) / 2d;
            ToleranceOfZeroShiftValue = Math.Abs(ToleranceOfReading) / 2d;
            // The response-time limit in seconds depends on the work medium: 120 when the medium
            // text equals the localized liquid string, else 60. This overwrites any earlier value
            // each time Calculate runs.
            if (pcInfo.WorkMeidum == LanguageHelper.Instance.GetString("LANG_WORKMEDIUMS_LIQUID")) ToleranceOfControlResponseTime = 120d;
            else ToleranceOfControlResponseTime = 60d;
            return true;
        }

        /// <summary>
        /// The four visual items start as Pass, so a record where no one changed them counts them
        /// as passed.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观检查
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true);
            }
        }
        /// <summary>
        /// Filled lazily by the getter below. Once created, the same object is returned on every
        /// later read until the setter replaces it.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        /// <summary>
        /// 外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                TestResultItemWithBool _TempAppearanceCheck = _TestItemOfAppearanceCheckWithCode;
                if (_TempAppearanceCheck == null){
                    // The new item takes its pass flag from the current status, and
                    // TestItemStatusBinding ties it to TestItemOfAppearanceCheck. The result is
                    // cast with as, so it must really be a TestResultItemWithBool.
                    _TempAppearanceCheck = (new TestResultItemWithBool("AppearanceCheck")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfAppearanceCheck)
                    }.TestItemStatusBinding(() => TestItemOfAppearanceCheck))
                    as TestResultItemWithBool;
                }
                TestResultItemWithBool returnValue = _TempAppearanceCheck;
                // The created object is stored before returning, so later calls and bindings all
                // work on one instance rather than on fresh copies.
                _TestItemOfAppearanceCheckWithCode = _TempAppearanceCheck;
                return returnValue;
            }
            set
            {
                // Reverse binding is set up only when SetPropertyValue reports a change, so
                // assigning the same object twice does not bind it twice. A null value would reach
                // this call.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }
        /// <summary>
        /// 外观检查
        /// </summary>
        /// <returns></returns>
        public bool DoAppearanceCheck()
        {
            // A skipped item counts as passed, so callers can combine the results without checking
            // the status themselves.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            // The bound item's status is copied back into the item status before judging, so the
            // record reflects what was entered in the item object.
            TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
            return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;       
        }

        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true);
            }
        }
        /// <summary>
        /// Same lazy single-instance pattern as the bool items, but the item also carries a
        /// measured value in MΩ and a judge delegate.
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistanceWithCode;
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistanceWithCode
        {
            get
            {
                TestResultItemWithValue _TempInsulationResistance = _TestItemOfInsulationResistanceWithCode;
                if (_TempInsulationResistance == null){
                    // JudgeInsulationResistance is passed as the judge, so the item applies the
                    // same 20 MΩ threshold as InsulationResistanceValue. Its starting Value is the
                    // current InsulationResistanceValue, which defaults to 21.
                    _TempInsulationResistance = (new TestResultItemWithValue("InsulationResistance", "MΩ", 21d, JudgeInsulationResistance)
                    {
                        IsCheck = true,
                        Value = InsulationResistanceValue
                    }.TestItemStatusBinding(() => TestItemOfInsulationResistance))
                    as TestResultItemWithValue;
                }
                TestResultItemWithValue returnValue = _TempInsulationResistance;
                _TestItemOfInsulationResistanceWithCode = _TempInsulationResistance;
                return returnValue;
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
        /// 绝缘电阻项目
        /// </summary>
        /// <returns></returns>
        public bool DoInsulationResistance()
        {
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The final display string switches to the NotCalibration description, so reports
                // show the status instead of the default ">21MΩ".
                InsulationResistanceValueFinalString = CalibrationRecordTestItemStatus.NotCalibration.Description;
                return true;
            }
            TestItemOfInsulationResistance = TestItemOfInsulationResistanceWithCode.TestItemStatus;
            return TestItemOfInsulationResistanceWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;   
        }
        /// <summary>
        /// 绝缘电阻绝缘电阻最低阈值：20MΩ
        /// </summary>
        private const int TOLERANCE_OF_INSULATION_RESISTANCE_VALUE = 20;

        /// <summary>
        /// Setting this property re-runs DoInsulationResistance only when the value actually
        /// changes. InsulationResistanceValue sets it on each valid entry.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                // DoInsulationResistance then syncs TestItemOfInsulationResistance from the
                // WithCode item's status; the status set here is not read by that method.
                if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem")) DoInsulationResistance();
            }
        }

        /// <summary>
        /// The default of 21 lies just above the 20 MΩ threshold, so a record where no value was
        /// entered judges as passing.
        /// </summary>
        private double _InsulationResistanceValue = 21;
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // NaN leaves the pass status and the string untouched, but the stored value still
                // becomes NaN in the assignment below.
                if (!double.IsNaN(value))
                {
                    // Example: 21 gives Pass, 20 gives Pass because the limit is inclusive, and
                    // 19.5 gives UnPass.
                    IsPassInsulationResistanceItem = value >= TOLERANCE_OF_INSULATION_RESISTANCE_VALUE ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                    InsulationResistanceValueString = value.ToString();
                }
                // The backing field is written last, after the status and the text have already
                // been updated for the new value.
                SetPropertyValue(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
            }
        }

        /// <summary>
        /// Kept in step with InsulationResistanceValue by its setter, which writes value.ToString()
        /// here for every non-NaN value.
        /// </summary>
        private string _InsulationResistanceValueString = "21";
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public string InsulationResistanceValueString
        {
            get { return _InsulationResistanceValueString; }
            set
            {
                SetPropertyValue(ref _InsulationResistanceValueString, value, "InsulationResistanceValueString");

            }
        }

        /// <summary>
        /// Default display text. DoInsulationResistance overwrites it with the NotCalibration
        /// description when the item is skipped.
        /// </summary>
        private string _InsulationResistanceValueFinalString = ">21MΩ";
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public string InsulationResistanceValueFinalString
        {
            get { return _InsulationResistanceValueFinalString; }
            set
            {
                SetPropertyValue(ref _InsulationResistanceValueFinalString, value, "InsulationResistanceValueFinalString");
            }
        }

        /// <summary>
        /// 绝缘电阻项目
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool JudgeInsulationResistance(double value)
        {
            // The limit is inclusive: exactly 20 MΩ passes.
            return value >= TOLERANCE_OF_INSULATION_RESISTANCE_VALUE;
        }

        /// <summary>
        /// Insulation strength is a yes/no item and uses the same lazy bound-item pattern as the
        /// appearance check.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘强度
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrength, value, "TestItemOfInsulationStrength", true);
            }
        }
        private TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;
        /// <summary>
        /// 绝缘强度
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                TestResultItemWithBool _TempInsulationStrength = _TestItemOfInsulationStrengthWithCode;
                if (_TempInsulationStrength == null){
                    // The created item's pass flag starts from the current status, so a record
                    // loaded with UnPass shows as failed in the bound item.
                    _TempInsulationStrength = (new TestResultItemWithBool("InsulationStrength")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfInsulationStrength)
                    }.TestItemStatusBinding(() => TestItemOfInsulationStrength))
                    as TestResultItemWithBool;
                }
                TestResultItemWithBool returnValue = _TempInsulationStrength;
                _TestItemOfInsulationStrengthWithCode = _TempInsulationStrength;
                return returnValue;
            }
            set
            {
                
                // Binding back to TestItemOfInsulationStrength happens only when a different
                // object is assigned.
                if (SetPropertyValue(ref _TestItemOfInsulationStrengthWithCode, value, () => TestItemOfInsulationStrengthWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfInsulationStrength);
                }
            }
        }

        /// <summary>
        /// 绝缘强度项目
        /// </summary>
        /// <returns></returns>
        public bool DoIsPassInsulationStrength()
        {
            // Skipped items return true so Calculate adds no failure line for them.
            if (TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            TestItemOfInsulationStrength = TestItemOfInsulationStrengthWithCode.TestItemStatus;
            return TestItemOfInsulationStrengthWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;    
        }

        private CalibrationRecordTestItemStatus _TestItemOfTightness = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 密封性
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTightness
        {
            get { return _TestItemOfTightness; }
            set
            {
                SetPropertyValue(ref _TestItemOfTightness, value, "TestItemOfTightness", true);
            }
        }
        private TestResultItemWithBool _TestItemOfTightnessWithCode;
        /// <summary>
        /// 密封性
        /// </summary>
        public TestResultItemWithBool TestItemOfTightnessWithCode
        {
            get
            {
                TestResultItemWithBool _TempLeakproofness = _TestItemOfTightnessWithCode;
                if (_TempLeakproofness == null)
                {
                    // The tightness item is built the same way as the appearance check, with the
                    // item code "Tightness".
                    _TempLeakproofness = (new TestResultItemWithBool("Tightness")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfTightness)
                    }.TestItemStatusBinding(() => TestItemOfTightness))
                        as TestResultItemWithBool;
                }
                TestResultItemWithBool returnValue = _TempLeakproofness;
                _TestItemOfTightnessWithCode = _TempLeakproofness;
                return returnValue;
            }
            set
            {
                
                if (SetPropertyValue(ref _TestItemOfTightnessWithCode, value, () => TestItemOfTightnessWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfTightness);
                }
            }
        }

        /// <summary>
        /// 密封性项目
        /// </summary>
        /// <returns></returns>
        public bool DoLeakproofness()
        {
            // Skipped tightness counts as passed; otherwise the bound item's status becomes the
            // record status.
            if (TestItemOfTightness == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            TestItemOfTightness = TestItemOfTightnessWithCode.TestItemStatus;
            return TestItemOfTightnessWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;      
        }

        /// <summary>
        /// Set by InitialCalibrationItems, true only when zero shift is selected for calibration
        /// and the sensor type is not A.
        /// </summary>
        private bool _IsCheckZeroShift = false;
        /// <summary>
        /// 是否检查零位误差项目
        /// </summary>
        public bool IsCheckZeroShift
        {
            get { return _IsCheckZeroShift; }
            set
            {
                SetPropertyValue(ref _IsCheckZeroShift, value, "IsCheckZeroShift");
            }
        }
        /// <summary>
        /// Zero shift starts as InCalibration. IsPass treats that as failing until
        /// CalculateZeroShift gives Pass or UnPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 零位误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfZeroShift
        {
            get { return _TestItemOfZeroShift; }
            set
            {
                SetPropertyValue(ref _TestItemOfZeroShift, value, "TestItemOfZeroShift", true);
            }
        }
        /// <summary>
        /// 零位误差
        /// </summary>
        public TestResultItemWithBool TestItemOfZeroShiftWithCode
        {
            get
            {
                // Each read builds a new snapshot carrying the current status. Changes made to it
                // are not written back, unlike the cached visual item objects.
                return new TestResultItemWithBool("ZeroShift")
                {
                    TestItemStatus = TestItemOfZeroShift
                };
            }
        }
        /// <summary>
        /// 零位复测值列表
        /// </summary>
        public List<double> ZeroShiftValueList
        {
            get
            {
                // Order matters: CalculateZeroShift passes element 0, the first reading,
                // separately as its reference value.
                return new List<double>() { FirstZeroShiftValue, SecondZeroShiftValue, 
                    ThirdZeroShiftValue, FourthZeroShiftValue, FifthZeroShiftValue };
            }
        }

        /// <summary>
        /// All five readings start at 0; InitilizeProfile also resets them to 0 and ClearZeroShift
        /// sets them to NaN.
        /// </summary>
        private double _FirstZeroShiftValue = 0;
        /// <summary>
        /// 第1次
        /// </summary>
        public double FirstZeroShiftValue
        {
            get { return _FirstZeroShiftValue; }
            set
            {
                SetPropertyValue(ref _FirstZeroShiftValue, value, "FirstZeroShiftValue");
            }
        }

        private double _SecondZeroShiftValue = 0;
        /// <summary>
        /// 第2次
        /// </summary>
        public double SecondZeroShiftValue
        {
            get { return _SecondZeroShiftValue; }
            set
            {
                SetPropertyValue(ref _SecondZeroShiftValue, value, "SecondZeroShiftValue");
            }
        }

        private double _ThirdZeroShiftValue = 0;
        /// <summary>
        /// 第3次
        /// </summary>
        public double ThirdZeroShiftValue
        {
            get { return _ThirdZeroShiftValue; }
            set
            {
                SetPropertyValue(ref _ThirdZeroShiftValue, value, "ThirdZeroShiftValue");
            }
        }

        private double _FourthZeroShiftValue = 0;
        /// <summary>
        /// 第4次
        /// </summary>
        public double FourthZeroShiftValue
        {
            get { return _FourthZeroShiftValue; }
            set
            {
                SetPropertyValue(ref _FourthZeroShiftValue, value, "FourthZeroShiftValue");
            }
        }

        private double _FifthZeroShiftValue = 0;
        /// <summary>
        /// 第5次
        /// </summary>
        public double FifthZeroShiftValue
        {
            get { return _FifthZeroShiftValue; }
            set
            {
                SetPropertyValue(ref _FifthZeroShiftValue, value, "FifthZeroShiftValue");
            }
        }

        /// <summary>
        /// The five string readings hold the text as entered. AssignmentZeroShiftData parses them
        /// into the double fields and rounds the text to UUTDecimalDigits.
        /// </summary>
        private string _FirstZeroShiftValueString;
        /// <summary>
        /// 第1次
        /// </summary>
        public string FirstZeroShiftValueString
        {
            get { return _FirstZeroShiftValueString; }
            set
            {
                SetPropertyValue(ref _FirstZeroShiftValueString, value, "FirstZeroShiftValueString");
            }
        }

        private string _SecondZeroShiftValueString;
        /// <summary>
        /// 第2次
        /// </summary>
        public string SecondZeroShiftValueString
        {
            get { return _SecondZeroShiftValueString; }
            set
            {
                SetPropertyValue(ref _SecondZeroShiftValueString, value, "SecondZeroShiftValueString");
            }
        }

        private string _ThirdZeroShiftValueString;
        /// <summary>
        /// 第3次
        /// </summary>
        public string ThirdZeroShiftValueString
        {
            get { return _ThirdZeroShiftValueString; }
            set
            {
                SetPropertyValue(ref _ThirdZeroShiftValueString, value, "ThirdZeroShiftValueString");
            }
        }

        private string _FourthZeroShiftValueString;
        /// <summary>
        /// 第4次
        /// </summary>
        public string FourthZeroShiftValueString
        {
            get { return _FourthZeroShiftValueString; }
            set
            {
                SetPropertyValue(ref _FourthZeroShiftValueString, value, "FourthZeroShiftValueString");
            }
        }

        private string _FifthZeroShiftValueString;
        /// <summary>
        /// 第5次
        /// </summary>
        public string FifthZeroShiftValueString
        {
            get { return _FifthZeroShiftValueString; }
            set
            {
                SetPropertyValue(ref _FifthZeroShiftValueString, value, "FifthZeroShiftValueString");
            }
        }

        private double _MaxZeroShiftValueError;
        /// <summary>
        /// 最大零位误差(差值)
        /// </summary>
        public double MaxZeroShiftValueError
        {
            get { return _MaxZeroShiftValueError; }
            set
            {
                // Formatting casts UUTInfo to PressureGaugeInfo for the range unit, while the rest
                // of the record reads it as PressureControllerInfo.
                PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;

                // The text is formatted with UUTDecimalDigits and the range unit, and is built
                // before the numeric field is stored.
                MaxZeroShiftValueErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, pgInfo.Range.Unit.ToString(), true);
                SetPropertyValue(ref _MaxZeroShiftValueError, value, "MaxZeroShiftValueError");
            }
        }

        private string _MaxZeroShiftValueErrorStr;
        /// <summary>
        /// 最大零位误差(差值)
        /// </summary>
        public string MaxZeroShiftValueErrorStr
        {
            get { return _MaxZeroShiftValueErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxZeroShiftValueErrorStr, value, "MaxZeroShiftValueErrorStr");
            }
        }

        private double _ToleranceOfZeroShiftValue = 0;
        /// <summary>
        /// 允许误差
        /// </summary>
        public double ToleranceOfZeroShiftValue
        {
            get { return _ToleranceOfZeroShiftValue; }
            set
            {
                PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;
                // The tolerance text uses one more decimal than the instrument readings, so a half
                // tolerance such as 0.025 is not cut down to the reading resolution.
                ToleranceOfZeroShiftValueStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits + 1, pgInfo.Range.Unit.ToString());
                SetPropertyValue(ref _ToleranceOfZeroShiftValue, value, "ToleranceOfZeroShiftValue");
            }
        }

        private string _ToleranceOfZeroShiftValueStr;
        /// <summary>
        /// 允许误差
        /// </summary>
        public string ToleranceOfZeroShiftValueStr
        {
            get { return _ToleranceOfZeroShiftValueStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfZeroShiftValueStr, value, "ToleranceOfZeroShiftValueStr");
            }
        }

        /// <summary>
        /// 计算零位误差
        /// </summary>
        /// <returns></returns>
        public string CalculateZeroShift()
        {
            // Skipped zero shift yields no failure text and changes no status.
            if (TestItemOfZeroShift == CalibrationRecordTestItemStatus.NotCalibration) return string.Empty;
            // Computed from the first reading as reference together with all five readings. The
            // setter also refreshes MaxZeroShiftValueErrorStr, which the failure message below
            // uses.
            MaxZeroShiftValueError = PressureDataCalculator.GetMaxIndicatedError(ZeroShiftValueList[0], ZeroShiftValueList.ToList());
            // 取绝对值 比较
            if (Math.Abs(Math.Round(MaxZeroShiftValueError, 7)) <= Math.Abs(Math.Round(ToleranceOfZeroShiftValue, 7)))
            {
                // Both sides are rounded to 7 decimals and compared by absolute value, so floating
                // residues beyond the 7th decimal cannot change the outcome. For example,
                // 0.0250000000001 against 0.025 passes.
                TestItemOfZeroShift = CalibrationRecordTestItemStatus.Pass;
                return string.Empty;
            }
            // On failure the returned text, ending in a newline, is appended by Calculate to the
            // failure summary.
            TestItemOfZeroShift = CalibrationRecordTestItemStatus.UnPass;
            // The format gets the tolerance rounded to 7 decimals, the formatted maximum and the
            // item setting text from the snapshot item.
            return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROSHIFTUNQUALIFIED_WITHTEXT"),
                Math.Round(ToleranceOfZeroShiftValue, 7),
                    MaxZeroShiftValueErrorStr, GetCalItemSettingTxt(TestItemOfZeroShiftWithCode, true)) + Environment.NewLine;
        }

        /// <summary>
        /// 清空零位误差
        /// </summary>
        public void ClearZeroShift()
        {
            // NaN marks each reading as missing. IsValidData then rejects the record while zero
            // shift is selected, because List.Contains finds NaN through double.Equals.
            FourthZeroShiftValue = FifthZeroShiftValue = ThirdZeroShiftValue = SecondZeroShiftValue = FirstZeroShiftValue = double.NaN;
            FourthZeroShiftValueString = FifthZeroShiftValueString = ThirdZeroShiftValueString = SecondZeroShiftValueString = FirstZeroShiftValueString = "";
        }

        /// <summary>
        /// Stability starts as NotCalibration, unlike most items. InitialCalibrationItems switches
        /// it on only when it is selected and accuracy is 0.05 %FS or better.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// 稳定性
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set
            {
                SetPropertyValue(ref _TestItemOfStability, value, "TestItemOfStability", true);
            }
        }
        /// <summary>
        /// 稳定性
        /// </summary>
        public TestResultItemWithBool TestItemOfStabilityWithCode
        {
            get
            {
                // A fresh snapshot on each read, used only to build the setting text for failure
                // messages.
                return new TestResultItemWithBool("Stability")
                {
                    TestItemStatus = TestItemOfStability
                };
            }
        }
        /// <summary>
        /// One entry per reading-error calibration point, all with cycle 1, built by
        /// InitilizeProfile.
        /// </summary>
        private ObservableCollection<RoundTripPressureControllerStabilitySetPointData> _StabilitySetPointDataList;
        /// <summary>
        /// 稳定性 注意该属性有特殊用途 千万别在此作用域外更改
        /// </summary>
        public ObservableCollection<RoundTripPressureControllerStabilitySetPointData> StabilitySetPointDataList
        {
            get { return _StabilitySetPointDataList; }
            set
            {
                SetPropertyValue(ref _StabilitySetPointDataList, value, "StabilitySetPointDataList");
            }
        }

        /// <summary>
        /// NaN stands for "not computed". The setter below never stores NaN in this field.
        /// </summary>
        private double _MaxStabilityValueError = double.NaN;
        /// <summary>
        /// 最大稳定性误差(差值)
        /// </summary>
        public double MaxStabilityValueError
        {
            get { return _MaxStabilityValueError; }
            set
            {
                // NaN only switches the text to "/"; the backing field keeps its old number. That
                // is why CalculateStabilityData resets the field directly.
                if (double.IsNaN(value)) MaxStabilityValueErrorStr = "/";
                else
                {
                    PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;
                    MaxStabilityValueErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, pgInfo.Range.Unit.ToString());
                    // The field is written without raising a change notification; only the string
                    // property notifies.
                    _MaxStabilityValueError = value;
                }
            }
        }

        private string _MaxStabilityValueErrorStr;
        /// <summary>
        /// 最大稳定性误差(差值)
        /// </summary>
        public string MaxStabilityValueErrorStr
        {
            get { return _MaxStabilityValueErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxStabilityValueErrorStr, value, "MaxStabilityValueErrorStr");
            }
        }

        private string _StabilityFinalValueErrorStr;
        /// <summary>
        /// 最大稳定性误差最终显示值(差值)
        /// </summary>
        public string StabilityFinalValueErrorStr
        {
            get { return _StabilityFinalValueErrorStr; }
            set
            {
                SetPropertyValue(ref _StabilityFinalValueErrorStr, value, "StabilityFinalValueErrorStr");
            }
        }

        private double _ToleranceOfStability;
        /// <summary>
        /// 允许误差
        /// </summary>
        public double ToleranceOfStability
        {
            get { return _ToleranceOfStability; }
            set
            {
                PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;
                // The tolerance string uses UUTDecimalDigits, one digit fewer than the zero-shift
                // tolerance string.
                ToleranceOfStabilityStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, pgInfo.Range.Unit.ToString());
                SetPropertyValue(ref _ToleranceOfStability, value, "ToleranceOfStability");
            }
        }

        private string _ToleranceOfStabilityStr;
        /// <summary>
        /// 允许误差
        /// </summary>
        public string ToleranceOfStabilityStr
        {
            get { return _ToleranceOfStabilityStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfStabilityStr, value, "ToleranceOfStabilityStr");
            }
        }

        /// <summary>
        /// 清空稳定性数据
        /// </summary>
        public void ClearStabilityData()
        {
            // Clears the entered data of each stability point, if the list exists, before
            // resetting the totals.
            if (StabilitySetPointDataList != null)
            {
                foreach (RoundTripPressureControllerStabilitySetPointData item in StabilitySetPointDataList)
                {
                    item.ClearTestData();
                }
            }
            // NaN makes the maximum's text "/" and its field keeps its old value. The tolerance
            // setter formats NaN. Both strings are then blanked on the next line.
            MaxStabilityValueError = ToleranceOfStability = double.NaN;
            // Runs after the numeric resets so the strings end up empty rather than "/" or a
            // formatted NaN.
            MaxStabilityValueErrorStr = ToleranceOfStabilityStr = StabilityFinalValueErrorStr = "";
        }

        /// <summary>
        /// 是否为合法稳定性数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidStabilityData()
        {
            // A missing or empty list is invalid, so a profile without reading-error points can
            // never pass stability.
            if (StabilitySetPointDataList == null || StabilitySetPointDataList.Count == 0) return false;
            foreach (RoundTripPressureControllerStabilitySetPointData item in StabilitySetPointDataList)
            {
                // Stops at the first invalid point.
                if (!item.ValidData()) return false;
            }
            return true;
        }
        /// <summary>
        /// 计算稳定性
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        /// <returns></returns>
        public bool CalculateStabilityData(StringBuilder NoPassContentStringBuilder)
        {
            // Invalid data shows "/" and returns false. Calculate ignores that result, so the
            // status stays as it was, usually InCalibration, which IsPass counts as a failure.
            if (!IsValidStabilityData())
            {
                StabilityFinalValueErrorStr = "/";
                return false;
            }
            // 判断备用计算项目状态
            if (TestItemOfStability == CalibrationRecordTestItemStatus.NotCalibration
                || TestItemOfStability == CalibrationRecordTestItemStatus.Unknown)
            {
                // Same display rule as in InitialCalibrationItems: a first-calibration note or the
                // not-calibrated text. The method then returns true without computing anything.
                if (UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                {
                    StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                }
                else
                {
                    StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                }
                return true;
            }

            PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
            // Above 0.05 %FS the stability calculation is skipped with success, matching the
            // selection rule in InitialCalibrationItems.
            if (pcInfo.Accuracy.FSPercent > 0.05)
            {
                return true;
            }

            // The field is cleared directly because the setter ignores NaN for the field.
            // Otherwise the IsNaN test in the loop would see the previous run's maximum.
            _MaxStabilityValueError = MaxStabilityValueError = double.NaN;
            foreach (RoundTripPressureControllerStabilitySetPointData item in StabilitySetPointDataList)
            {
                if (!item.Calculate()) return false;
                // Takes the largest signed DeltaW, not the largest absolute value. For example,
                // DeltaW values of -0.03 and 0.01 give 0.01 as the maximum. Any point whose
                // Calculate fails ends the method with false.
                if (double.IsNaN(MaxStabilityValueError) || MaxStabilityValueError < item.DeltaW) MaxStabilityValueError = item.DeltaW;
            }

            // 最大稳定性误差取绝对值 比较
            if (Math.Abs(Math.Round(MaxStabilityValueError, 7)) <= ToleranceOfStability)
            {
                // The rounded maximum's absolute value is compared with the unrounded tolerance,
                // inclusive. For example, 0.05 passes against a tolerance of 0.05.
                TestItemOfStability = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemOfStability = CalibrationRecordTestItemStatus.UnPass;
                // The failure line holds the item name, setting text, tolerance text and actual
                // maximum text, ending in CRLF.
                NoPassContentStringBuilder.Append(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}\r\n",
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABILITY"),
                   GetCalItemSettingTxt(TestItemOfStabilityWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), ToleranceOfStabilityStr,
                   LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"), MaxStabilityValueErrorStr));
            }
            // The final display takes the formatted maximum only when one exists; otherwise it
            // keeps its earlier text.
            if (!string.IsNullOrEmpty(MaxStabilityValueErrorStr))
                StabilityFinalValueErrorStr = MaxStabilityValueErrorStr;
            return true;
        }

        /// <summary>
        /// Initialize sets this from the global calculation method, or from the pressure-controller
        /// setting when the global method is None.
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.None;
        /// <summary>
        /// 计算方法
        /// </summary>
        public CalculationMethod CalculationMethod
        {
            get { return _CalculationMethod; }
            set
            {
                SetPropertyValue(ref _CalculationMethod, value, "CalculationMethod");
            }
        }

        /// <summary>
        /// Starts as InCalibration. CalculateMeasurementError sets Pass or UnPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 示值误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                // The cascade to hysteresis runs only when the value actually changes to
                // NotCalibration.
                if (SetPropertyValue(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // Keeps the rule that hysteresis is never calibrated without reading
                        // error, whoever sets the status.
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }
        /// <summary>
        /// 示值误差
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = TestItemOfReadingError
                };
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 回程误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }
        /// <summary>
        /// 回程误差
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                // A snapshot under the HysteresisError code, rebuilt on each read for message
                // text.
                return new TestResultItemWithBool("HysteresisError")
                {
                    TestItemStatus = TestItemOfHysteresisError
                };
            }
        }

        /// <summary>
        /// One final-result entry per reading-error point, each holding one round-trip entry per
        /// cycle. Uncertainty and historical-error code read this list.
        /// </summary>
        private ObservableCollection<PressureControllerSetPointFinalResult> _SetPointResult;
        /// <summary>
        /// 示值误差最终数据集 注意该属性有特殊用途 千万别在此作用域外更改
        /// </summary>
        public ObservableCollection<PressureControllerSetPointFinalResult> SetPointResult
        {
            get { return _SetPointResult; }
            set
            {
                SetPropertyValue(ref _SetPointResult, value, "SetPointResult");
            }
        }

        /// <summary>
        /// Marked NonSerialized, so the current selection is not saved with the record.
        /// </summary>
        [NonSerialized]
        private PressureControllerSetPointFinalResult _SelectedPressureSetPointData;
        /// <summary>
        /// 选中的数据 指示当前输入数据选中的标准设定值
        /// </summary>
        public PressureControllerSetPointFinalResult SelectedPressureSetPointData
        {
            get { return _SelectedPressureSetPointData; }
            set
            {
                SetPropertyValue(ref _SelectedPressureSetPointData, value, "SelectedPressureSetPointData");
            }
        }

        /// <summary>
        /// The grouped view is NonSerialized too. InitilizeProfile rebuilds it from the round-trip
        /// entries, grouped by CycleIndex.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// 分组数据集合
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        private double _MaxReadingError = double.NaN;
        /// <summary>
        /// 最大示值误差(差值)
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                // NaN shows "/" but, unlike stability, the field is still written below, so the
                // value reads back as NaN.
                if (double.IsNaN(value)) MaxReadingErrorStr = "/";
                else
                {
                    PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;
                    // Formatted with an explicit plus sign for positive values, because reading
                    // error is signed while hysteresis is shown unsigned.
                    MaxReadingErrorStr =
                        GetBindingValueWithPlusSign(value, UUTDecimalDigits, pgInfo.Range.Unit.ToString());
                }
                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }
        private string _MaxReadingErrorStr;
        /// <summary>
        /// 最大示值误差(差值)
        /// </summary>
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        private double _MaxHysteresisError = double.NaN;
        /// <summary>
        /// 最大回程误差(差值)
        /// </summary>
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                // NaN shows "/" and the field is stored as NaN as well.
                if (double.IsNaN(value)) MaxHysteresisErrorStr = "/";
                else
                {
                    PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, pgInfo.Range.Unit.ToString());
                }
                SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }
        private string _MaxHysteresisErrorStr;
        /// <summary>
        /// 最大回程误差(差值)
        /// </summary>
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }

        private double _ToleranceOfReading;
        /// <summary>
        /// 允许误差
        /// </summary>
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                // An unset tolerance shows as empty text rather than "/".
                if (double.IsNaN(value)) ToleranceOfReadingStr = "";
                else
                {
                    PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;
                    // Shown as ± with one decimal more than the instrument readings, because the
                    // reading tolerance applies in both directions.
                    ToleranceOfReadingStr = string.Format("±{0}{1}", DecimalDigitsRound.Round(value, UUTDecimalDigits + 1), pgInfo.Range.Unit);
                }
                SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        private string _ToleranceOfReadingStr;
        /// <summary>
        /// 允许误差
        /// </summary>
        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }
        private double _ToleranceOfHysteresisError;
        /// <summary>
        /// 允许误差
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                if (double.IsNaN(value)) ToleranceOfHysteresisErrorStr = "";
                else
                {
                    PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;
                    // The hysteresis tolerance text has no ± sign, since hysteresis is compared
                    // only as an upper bound.
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", DecimalDigitsRound.Round(value, UUTDecimalDigits + 1),
                                                              pgInfo.Range.Unit);
                }
                SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        private string _ToleranceOfHysteresisErrorStr;
        /// <summary>
        /// 允许误差
        /// </summary>
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr");
            }
        }

        /// <summary>
        /// 计算测量误差：包括示值误差和回程误差
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        public bool CalculateMeasurementError(StringBuilder NoPassContentStringBuilder)
        {
            // 判断示值误差项目
            if (TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration
                || TestItemOfReadingError == CalibrationRecordTestItemStatus.Unknown) return true;

            // Both maxima become NaN, so their texts read "/" until a successful calculation
            // replaces them.
            MaxReadingError = MaxHysteresisError = double.NaN;
            // Any invalid round-trip entry fails the whole measurement calculation. Neither status
            // changes, so IsPass still counts them as not passed.
            if (!IsValidMeasurementData())
            {

                MaxReadingErrorStr = MaxHysteresisErrorStr = "/";
                return false;
            }
            // All points are cleared first, in a separate loop, so that a failure in the next loop
            // cannot leave some points with stale results next to fresh ones.
            foreach (PressureControllerSetPointFinalResult item in SetPointResult)
            {
                item.ClearResultData();
            }
            // Stops at the first point that fails to calculate and returns false with statuses
            // unchanged.
            foreach (PressureControllerSetPointFinalResult item in SetPointResult)
            {
                if (!item.Calculate())
                {
                    return false;
                }
            }

            // 计算示值误差
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration
                && TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Takes every point's signed reading error. GetAbsMaxValue picks one of them and
                // the absolute comparison below judges it.
                IEnumerable<double> absReadingErrors = SetPointResult.Select(t => t.ReadingError);
                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(absReadingErrors.ToList());
                // 绝对值比较
                if (Math.Abs(MaxReadingError) <= ToleranceOfReading)
                {
                    // Pass when the absolute maximum is within the reading tolerance, inclusive,
                    // with no 7-decimal rounding here. For example, -0.04 against 0.05 passes.
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}",
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR"),
                   GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), ToleranceOfReadingStr,
                   LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"), MaxReadingErrorStr));
                }
            }
            // 计算回程误差
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration
                && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
            {
                // Plain maximum of the per-point hysteresis values, compared one-sided against the
                // hysteresis tolerance.
                MaxHysteresisError = SetPointResult.Max(t => t.HysteresisError);
                if (MaxHysteresisError <= ToleranceOfHysteresisError)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}",
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR"),
                   GetCalItemSettingTxt(TestItemOfHysteresisErrorWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), ToleranceOfHysteresisErrorStr,
                   LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"), MaxHysteresisErrorStr));
                }
            }
            else if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A skipped hysteresis item shows the NotCalibration description instead of the
                // "/" set above.
                MaxHysteresisErrorStr = CalibrationRecordTestItemStatus.NotCalibration.Description;
            }
            return true;
        }
        /// <summary>
        /// 是否为合法整体测量数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidMeasurementData()
        {
            // Empty collections return false at once. Invalid entries only clear the flag, so
            // every entry is still checked before returning.
            bool isValid = true;
            if (SetPointResult == null || SetPointResult.Count == 0) return false;
            foreach (var item in SetPointResult)
            {
                // A point with no round-trip entries is invalid, so every point needs at least one
                // cycle of data.
                if (item.SetPointDataList == null || item.SetPointDataList.Count == 0) return false;
                foreach (RoundTripPressureControllerSetPointData data in item.SetPointDataList)
                    if (!data.ValidData())
                        isValid = false;
            }
            return isValid;
        }
        private CalibrationRecordTestItemStatus _TestItemOfControlStability = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 控制稳定度
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfControlStability
        {
            get { return _TestItemOfControlStability; }
            set
            {
                SetPropertyValue(ref _TestItemOfControlStability, value, "TestItemOfControlStability", true);
            }
        }
        /// <summary>
        /// 控制稳定度
        /// </summary>
        public TestResultItemWithBool TestItemOfControlStabilityWithCode
        {
            get
            {
                return new TestResultItemWithBool("ControlStability")
                {
                    TestItemStatus = TestItemOfControlStability
                };
            }
        }

        /// <summary>
        /// One final-result entry per control-stability point, each holding one round-trip entry
        /// per cycle, built by InitilizeProfile.
        /// </summary>
        private ObservableCollection<PCControlStabilitySetPointFinalResult> _ControlStabilitySetPointResult;
        /// <summary>
        /// 控制稳定度数据集 注意该属性有特殊用途 千万别在此作用域外更改
        /// </summary>
        public ObservableCollection<PCControlStabilitySetPointFinalResult> ControlStabilitySetPointResult
        {
            get { return _ControlStabilitySetPointResult; }
            set
            {
                SetPropertyValue(ref _ControlStabilitySetPointResult, value, "ControlStabilitySetPointResult");
            }
        }

        /// <summary>
        /// NonSerialized grouped view of the control-stability entries, grouped by CycleIndex.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _ControlStabilityGroupedTestDataList;
        /// <summary>
        /// 分组数据集合
        /// </summary>
        public ListCollectionView ControlStabilityGroupedTestDataList
        {
            get { return _ControlStabilityGroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _ControlStabilityGroupedTestDataList, value, "ControlStabilityGroupedTestDataList");
            }
        }

        private double _MaxControlStability;
        /// <summary>
        /// 最大控制稳定度(差值)
        /// </summary>
        public double MaxControlStability
        {
            get { return _MaxControlStability; }
            set
            {
                // NaN shows "/" and is still stored in the field below.
                if (double.IsNaN(value)) MaxControlStabilityString = "/";
                else
                {
                    PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
                    // Control-stability values are shown with ReferenceDecimalDigits, one more
                    // than the instrument readings.
                    MaxControlStabilityString = DecimalDigitsRound.GetBindingValue(value, ReferenceDecimalDigits, pcInfo.Range.Unit.Name);
                }
                SetPropertyValue(ref _MaxControlStability, value, "MaxControlStability");
            }
        }
        private string _MaxControlStabilityString;
        /// <summary>
        /// 最大控制稳定度(差值)
        /// </summary>
        public string MaxControlStabilityString
        {
            get { return _MaxControlStabilityString; }
            set
            {
                SetPropertyValue(ref _MaxControlStabilityString, value, "MaxControlStabilityString");
            }
        }

        private double _ToleranceOfControlStability;
        /// <summary>
        /// 允许误差
        /// </summary>
        public double ToleranceOfControlStability
        {
            get { return _ToleranceOfControlStability; }
            set
            {
                if (double.IsNaN(value)) ToleranceOfControlStabilityStr = "";
                else
                {
                    PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
                    // The decimal cast prints at most 15 significant digits, which keeps binary
                    // residues from halving the reading tolerance out of the text. For example,
                    // 0.05 / 2 shows as 0.025.
                    ToleranceOfControlStabilityStr = string.Format("{0}{1}", ((decimal)value).ToString(), pcInfo.Range.Unit.Name);
                }
                SetPropertyValue(ref _ToleranceOfControlStability, value, "ToleranceOfControlStability");
            }
        }

        private string _ToleranceOfControlStabilityStr;
        /// <summary>
        /// 允许误差
        /// </summary>
        public string ToleranceOfControlStabilityStr
        {
            get { return _ToleranceOfControlStabilityStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfControlStabilityStr, value, "ToleranceOfControlStabilityStr");
            }
        }

        /// <summary>
        /// 计算控制稳定度
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        public bool CalculateControlStability(StringBuilder NoPassContentStringBuilder)
        {
            // 判断当前测试项目状态
            if (TestItemOfControlStability == CalibrationRecordTestItemStatus.NotCalibration
                || TestItemOfControlStability == CalibrationRecordTestItemStatus.Unknown) return true;
            // Invalid data shows "/" and returns false; the status keeps its previous value.
            if (!IsValidControlStabilityData())
            {
                MaxControlStabilityString = "/";
                return false;
            }
            // Resetting to NaN makes the text "/" until the new maximum is set below.
            MaxControlStability = double.NaN;
            foreach (PCControlStabilitySetPointFinalResult item in ControlStabilitySetPointResult)
                item.ClearResultData();
            // Every point's results are cleared before any is recomputed; the first point that
            // fails to calculate aborts the method with false.
            foreach (PCControlStabilitySetPointFinalResult item in ControlStabilitySetPointResult)
            {
                if (!item.Calculate())
                {
                    return false;
                }
            }
            IEnumerable<double> controlStabilities = ControlStabilitySetPointResult.Select(t => t.ControlStability);
            // The chosen signed value is then judged by absolute value.
            MaxControlStability = PressureDataCalculator.GetAbsMaxValue(controlStabilities.ToList());
            // 绝对值比较
            if (Math.Abs(Math.Round(MaxControlStability, 7)) <= Math.Round(ToleranceOfControlStability, 7))
            {
                // Both sides are rounded to 7 decimals and the limit is inclusive. For example,
                // 0.025 against a tolerance of 0.025 passes.
                TestItemOfControlStability = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemOfControlStability = CalibrationRecordTestItemStatus.UnPass;
                NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}",
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLSTABILITY"),
                    GetCalItemSettingTxt(TestItemOfControlStabilityWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE"), ToleranceOfControlStabilityStr,
                    LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR"), MaxControlStabilityString));
            }
            return true;
        }

        /// <summary>
        /// 是否为合法控制稳定度数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidControlStabilityData()
        {
            // Same rules as IsValidMeasurementData: no points, or a point without entries, is
            // invalid; otherwise every entry is checked.
            bool isValid = true;
            if (ControlStabilitySetPointResult == null || ControlStabilitySetPointResult.Count == 0) return false;
            foreach (PCControlStabilitySetPointFinalResult item in ControlStabilitySetPointResult)
            {
                if (item.SetPointDataList == null || item.SetPointDataList.Count == 0) return false;
                foreach (RoundTripPCControlStabilitySetPointData data in item.SetPointDataList)
                    if (!data.ValidData())
                        isValid = false;
            }
            return isValid;
        }

        private CalibrationRecordTestItemStatus _TestItemOfOverUnderShoot = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 过冲量/下冲量
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfOverUnderShoot
        {
            get { return _TestItemOfOverUnderShoot; }
            set
            {
                SetPropertyValue(ref _TestItemOfOverUnderShoot, value, "TestItemOfOverUnderShoot", true);
            }
        }
        /// <summary>
        /// 过冲量/下冲量
        /// </summary>
        public TestResultItemWithBool TestItemOfOverUnderShootWithCode
        {
            get
            {
                return new TestResultItemWithBool("OverUnderShoot")
                {
                    TestItemStatus = TestItemOfOverUnderShoot
                };
            }
        }
        /// <summary>
        /// One entry per point, with cycle 1, built by InitilizeProfile from the same calibration
        /// points as control stability.
        /// </summary>
        private ObservableCollection<RoundTripPCOverUnderShootSetPointData> _OverUnderShootSetPointDataList;
        /// <summary>
        /// 过冲量/下冲量 注意该属性有特殊用途 千万别在此作用域外更改
        /// </summary>
        public ObservableCollection<RoundTripPCOverUnderShootSetPointData> OverUnderShootSetPointDataList
        {
            get { return _OverUnderShootSetPointDataList; }
            set
            {
                SetPropertyValue(ref _OverUnderShootSetPointDataList, value, "OverUnderShootSetPointDataList");
            }
        }
        private double _MaxOverUnderShoot;
        /// <summary>
        /// 最大过冲量/下冲量(差值)
        /// </summary>
        public double MaxOverUnderShoot
        {
            get { return _MaxOverUnderShoot; }
            set
            {
                // NaN shows "/" and leaves the field unchanged, so an earlier maximum stays
                // readable in the number.
                if (double.IsNaN(value)) MaxOverUnderShootString = "/";
                else
                {
                    PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
                    // Without a pressure-controller description nothing is formatted or stored.
                    if (pcInfo == null) return;
                    MaxOverUnderShootString = DecimalDigitsRound.GetBindingValue(value, ReferenceDecimalDigits, pcInfo.Range.Unit.ToString());
                    SetPropertyValue(ref _MaxOverUnderShoot, value, "MaxOverUnderShoot");
                }
            }
        }
        private string _MaxOverUnderShootString;
        /// <summary>
        /// 最大过冲量/下冲量(差值)
        /// </summary>
        public string MaxOverUnderShootString
        {
            get { return _MaxOverUnderShootString; }
            set
            {
                SetPropertyValue(ref _MaxOverUnderShootString, value, "MaxOverUnderShootString");
            }
        }
        private double _MaxOverUnderShootPercent;
        /// <summary>
        /// 最大过冲/下冲量百分比
        /// </summary>
        public double MaxOverUnderShootPercent
        {
            get { return _MaxOverUnderShootPercent; }
            set
            {
                if (double.IsNaN(value)) MaxOverUnderShootPercentString = "/";
                else
                {
                    // The percentage is shown with two decimals and a % sign; NaN leaves the field
                    // unchanged.
                    MaxOverUnderShootPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%");
                    SetPropertyValue(ref _MaxOverUnderShootPercent, value, "MaxOverUnderShootPercent");
                }
            }
        }
        private string _MaxOverUnderShootPercentString;
        /// <summary>
        /// 最大过冲量/下冲量百分比显示值
        /// </summary>
        public string MaxOverUnderShootPercentString
        {
            get { return _MaxOverUnderShootPercentString; }
            set
            {
                SetPropertyValue(ref _MaxOverUnderShootPercentString, value, "MaxOverUnderShootPercentString");
            }
        }
        /// <summary>
        /// The allowed-value text comes from a localized resource rather than from a number;
        /// CalculateOverUnderShoot reloads it on each run.
        /// </summary>
        private string _ToleranceOfOverUnderShootStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_OVERSHOOTUNDERSHOOTTOLERANCE");
        /// <summary>
        /// 允许误差
        /// </summary>
        public string ToleranceOfOverUnderShootStr
        {
            get { return _ToleranceOfOverUnderShootStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfOverUnderShootStr, value, "ToleranceOfOverUnderShootStr");
            }
        }

        /// <summary>
        /// 计算过冲量/下冲量
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        public bool CalculateOverUnderShoot(StringBuilder NoPassContentStringBuilder)
        {
            // The text is reloaded first so the failure line uses the current language.
            ToleranceOfOverUnderShootStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_OVERSHOOTUNDERSHOOTTOLERANCE");
            // 判断当前测试项目状态
            if (TestItemOfOverUnderShoot == CalibrationRecordTestItemStatus.NotCalibration
                || TestItemOfOverUnderShoot == CalibrationRecordTestItemStatus.Unknown) return true;
            // Only the percent text is set to "/"; the absolute maximum text keeps whatever it
            // held.
            if (!IsValidOverUnderShootData())
            {
                MaxOverUnderShootPercentString = "/";
                return false;
            }
            // Both maxima become NaN so their texts read "/" if the method stops early.
            MaxOverUnderShoot = MaxOverUnderShootPercent = double.NaN;
            bool isAllPassed = true;
            foreach (RoundTripPCOverUnderShootSetPointData item in OverUnderShootSetPointDataList)
            {
                // Each point's overshoot and undershoot are cleared just before it is calculated;
                // the first failure returns false.
                item.OverShoot = item.UnderShoot = double.NaN;
                if (!item.Calculate())
                {
                    return false;
                }
                // The verdict comes from each point's own Passed flag, not from comparing the
                // maxima below. A single failing point fails the item.
                if (item.Passed == false) isAllPassed = false;
            }
            // The absolute and percent maxima are recorded for display only, each taken
            // independently over all points.
            MaxOverUnderShoot = OverUnderShootSetPointDataList.Max(t => t.MaxErrorValue);
            MaxOverUnderShootPercent = OverUnderShootSetPointDataList.Max(t => t.MaxPercent);
            if (isAllPassed)
            {
                TestItemOfOverUnderShoot = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemOfOverUnderShoot = CalibrationRecordTestItemStatus.UnPass;
                NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}",
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_OVERUNDERSHOOT"),
                    GetCalItemSettingTxt(TestItemOfOverUnderShootWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), ToleranceOfOverUnderShootStr,
                    LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALVALUE"), MaxOverUnderShootPercentString));
            }
            return true;
        }

        /// <summary>
        /// 是否为合法过冲量/下冲量数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidOverUnderShootData()
        {
            // A missing or empty list is invalid; otherwise every point is checked before
            // returning.
            bool isValid = true;
            if (OverUnderShootSetPointDataList == null || OverUnderShootSetPointDataList.Count == 0) return false;
            foreach (RoundTripPCOverUnderShootSetPointData item in OverUnderShootSetPointDataList)
            {
                if (!item.ValidData())
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        private CalibrationRecordTestItemStatus _TestItemOfStableDurationTime = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 稳定时间
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfStableDurationTime
        {
            get { return _TestItemOfStableDurationTime; }
            set
            {
                SetPropertyValue(ref _TestItemOfStableDurationTime, value, "TestItemOfStableDurationTime", true);
            }
        }
        /// <summary>
        /// 稳定时间
        /// </summary>
        public TestResultItemWithBool TestItemOfStableDurationTimeWithCode
        {
            get
            {
                return new TestResultItemWithBool("StableDurationTime")
                {
                    TestItemStatus = TestItemOfStableDurationTime
                };
            }
        }

        /// <summary>
        /// One entry per stable-duration point, with cycle 1, each holding an ascending and a
        /// descending time.
        /// </summary>
        private ObservableCollection<PCStableDurationTimeSetPointData> _StableDurationTimeSetPointDataList;
        /// <summary>
        /// 稳定时间数据集合
        /// </summary>
        public ObservableCollection<PCStableDurationTimeSetPointData> StableDurationTimeSetPointDataList
        {
            get { return _StableDurationTimeSetPointDataList; }
            set
            {
                SetPropertyValue(ref _StableDurationTimeSetPointDataList, value, "StableDurationTimeSetPointDataList");
            }
        }

        private double _MinStableDurationTime;
        /// <summary>
        /// 最小稳定时间(差值)
        /// </summary>
        public double MinStableDurationTime
        {
            get { return _MinStableDurationTime; }
            set
            {
                // NaN sets both texts to "/" and is still stored in the field below.
                if (double.IsNaN(value)) 
                {
                    StableDurationTimeResultString = "/";
                    MinStableDurationTimeString = "/";
                }
                else
                {
                    // Shown in minutes with one decimal.
                    MinStableDurationTimeString = DecimalDigitsRound.GetBindingValue(value, 1, "min");
                    // The verdict text compares against 2 minutes after rounding to 3 decimals.
                    // For example, 2.5 gives ">2min" and 1.5 gives "<2min".
                    StableDurationTimeResultString = Math.Round(value, 3) >= 2 ? ">2min" : "<2min";
                }
                SetPropertyValue(ref _MinStableDurationTime, value, "MinStableDurationTime");
            }
        }
        private string _MinStableDurationTimeString;
        /// <summary>
        /// 最小稳定时间(差值)
        /// </summary>
        public string MinStableDurationTimeString
        {
            get { return _MinStableDurationTimeString; }
            set
            {
                SetPropertyValue(ref _MinStableDurationTimeString, value, "MinStableDurationTimeString");
            }
        }
        private string _StableDurationTimeResultString;
        /// <summary>
        /// 最小稳定时间最终显示值
        /// </summary>
        public string StableDurationTimeResultString
        {
            get { return _StableDurationTimeResultString; }
            set
            {
                SetPropertyValue(ref _StableDurationTimeResultString, value, "StableDurationTimeResultString");
            }
        }

        /// <summary>
        /// 计算稳定时间
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        public bool CalculateStableDurationTime(StringBuilder NoPassContentStringBuilder)
        {
            // 判断当前测试项目状态
            if (TestItemOfStableDurationTime == CalibrationRecordTestItemStatus.NotCalibration
                || TestItemOfStableDurationTime == CalibrationRecordTestItemStatus.Unknown)
            {
                return true;
            }
            // The NaN makes both texts "/"; the next line then blanks the result text, so a
            // failure below reads "/" again.
            MinStableDurationTime = double.NaN;
            StableDurationTimeResultString = "";
            // Invalid data leaves the status unchanged and returns false.
            if (!IsValidStableDurationTime())
            {
                StableDurationTimeResultString = "/";
                return false;
            }
            foreach (PCStableDurationTimeSetPointData item in StableDurationTimeSetPointDataList)
            {
                if (!item.Calculate())
                {
                    return false;
                }
            }
            // The shortest time over every point's ascending and descending values decides. For
            // example, minima of 3.2 ascending and 1.8 descending give 1.8.
            MinStableDurationTime = Math.Min(StableDurationTimeSetPointDataList.Min(t => t.AscStableDurationTime), StableDurationTimeSetPointDataList.Min(t => t.DescStableDurationTime));
            // At least 2 minutes passes, inclusive. Example: 1.8 gives UnPass.
            if (MinStableDurationTime >= 2)
            {
                TestItemOfStableDurationTime = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemOfStableDurationTime = CalibrationRecordTestItemStatus.UnPass;
                // The allowed value is the fixed text "≥2min", matching the threshold of 2 in the
                // comparison above.
                NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}",
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABLEDURATIONTIME"),
                GetCalItemSettingTxt(TestItemOfStableDurationTimeWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"), "≥2min",
                LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALVALUE"), MinStableDurationTimeString));
            }
            return true;
        }

        /// <summary>
        /// Set only by Calculate from IsTestFuncPass; Clear resets it to Unknown.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestFuncTestResult;
        /// <summary>
        /// 测量功能检定结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestFuncTestResult
        {
            get { return _TestFuncTestResult; }
            set
            {
                SetPropertyValue(ref _TestFuncTestResult, value, "TestFuncTestResult");
            }
        }
        /// <summary>
        /// 测量功能检定结果
        /// </summary>
        public TestResultItemWithBool TestFuncTestResultWithCode
        {
            get
            {
                // This snapshot is built under the ReadingError code while carrying the whole
                // measuring-function result.
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = TestFuncTestResult
                };
            }
        }
        private CalibrationRecordTestItemStatus _ControlFuncTestResult;
        /// <summary>
        /// 控制功能检定结果
        /// </summary>
        public CalibrationRecordTestItemStatus ControlFuncTestResult
        {
            get { return _ControlFuncTestResult; }
            set
            {
                SetPropertyValue(ref _ControlFuncTestResult, value, "ControlFuncTestResult");
            }
        }
        /// <summary>
        /// 控制功能检定结果
        /// </summary>
        public TestResultItemWithBool ControlFuncTestResultWithCode
        {
            get
            {
                // Built under the ControlStability code while carrying the whole control-function
                // result.
                return new TestResultItemWithBool("ControlStability")
                {
                    TestItemStatus = ControlFuncTestResult
                };
            }
        }

        /// <summary>
        /// 是否为合法稳定时间测量数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidStableDurationTime()
        {
            // A missing or empty list is invalid; otherwise every point is checked before
            // returning.
            bool isValid = true;
            if (StableDurationTimeSetPointDataList == null || StableDurationTimeSetPointDataList.Count == 0) return false;
            foreach (PCStableDurationTimeSetPointData item in StableDurationTimeSetPointDataList)
            {
                if (!item.ValidData())
                {
                    isValid = false;
                }
            }
            return isValid;
        }
        private CalibrationRecordTestItemStatus _TestItemOfControlResponseTime = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 控制响应时间
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfControlResponseTime
        {
            get { return _TestItemOfControlResponseTime; }
            set
            {
                SetPropertyValue(ref _TestItemOfControlResponseTime, value, "TestItemOfControlResponseTime", true);
            }
        }
        /// <summary>
        /// 控制响应时间
        /// </summary>
        public TestResultItemWithBool TestItemOfControlResponseTimeWithCode
        {
            get
            {
                return new TestResultItemWithBool("ControlResponseTime")
                {
                    TestItemStatus = TestItemOfControlResponseTime
                };
            }
        }

        /// <summary>
        /// One entry per step-range point; InitilizeProfile skips points of any other type.
        /// </summary>
        private ObservableCollection<PCControlResponseTimeSetPointData> _ControlResponseTimeSetPointDataList;
        /// <summary>
        /// 响应时间集合
        /// </summary>
        public ObservableCollection<PCControlResponseTimeSetPointData> ControlResponseTimeSetPointDataList
        {
            get { return _ControlResponseTimeSetPointDataList; }
            set
            {
                SetPropertyValue(ref _ControlResponseTimeSetPointDataList, value, "ControlResponseTimeSetPointDataList");
            }
        }

        /// <summary>
        /// NonSerialized grouped view of the response-time data.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _ControlResponseTimeGroupedTestDataList;
        /// <summary>
        /// 响应时间分组数据集合
        /// </summary>
        public ListCollectionView ControlResponseTimeGroupedTestDataList
        {
            get { return _ControlResponseTimeGroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _ControlResponseTimeGroupedTestDataList, value, "ControlResponseTimeGroupedTestDataList");
            }
        }

        private double _MaxControlResponseTime;
        /// <summary>
        /// 最大控制响应时间
        /// </summary>
        public double MaxControlResponseTime
        {
            get { return _MaxControlResponseTime; }
            set
            {
                // NaN shows "/" and leaves the field unchanged.
                if (double.IsNaN(value))
                {
                    MaxControlResponseTimeString = "/";
                }
                else
                {
                    // Shown in whole seconds.
                    MaxControlResponseTimeString = DecimalDigitsRound.GetBindingValue(value, 0, "s");
                    SetPropertyValue(ref _MaxControlResponseTime, value, "MaxControlResponseTime");
                }
            }
        }
        private string _MaxControlResponseTimeString;
        /// <summary>
        /// 最大控制响应时间
        /// </summary>
        public string MaxControlResponseTimeString
        {
            get { return _MaxControlResponseTimeString; }
            set
            {
                SetPropertyValue(ref _MaxControlResponseTimeString, value, "MaxControlResponseTimeString");
            }
        }

        /// <summary>
        /// Stored and raises a change notification; CalculateTolerance in this class sets the
        /// response-time tolerance without reading it.
        /// </summary>
        private bool _IsCustomToleranceOfControlResponseTime = false;
        /// <summary>
        /// 是否自定义容差
        /// </summary>
        public bool IsCustomToleranceOfControlResponseTime
        {
            get { return _IsCustomToleranceOfControlResponseTime; }
            set
            {
                SetPropertyValue(ref _IsCustomToleranceOfControlResponseTime, value, "IsCustomToleranceOfControlResponseTime");
            }
        }

        /// <summary>
        /// Defaults to 60 seconds, the non-liquid value CalculateTolerance assigns.
        /// </summary>
        private double _ToleranceOfControlResponseTime = 60;
        /// <summary>
        /// 器具最大允许误差
        /// </summary>
        public double ToleranceOfControlResponseTime
        {
            get { return _ToleranceOfControlResponseTime; }
            set
            {
                // The display text is refreshed for every assignment, including NaN, before the
                // field is stored.
                ToleranceOfControlResponseTimeShowStr = DecimalDigitsRound.GetBindingValue(value, 0, "s");
                SetPropertyValue(ref _ToleranceOfControlResponseTime, value, "ToleranceOfControlResponseTime");
            }
        }
        private string _ToleranceOfControlResponseTimeShowStr;
        /// <summary>
        /// 器具最大允许误差显示值
        /// </summary>
        public string ToleranceOfControlResponseTimeShowStr
        {
            get { return _ToleranceOfControlResponseTimeShowStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfControlResponseTimeShowStr, value, "ToleranceOfControlResponseTimeShowStr");
            }
        }

        /// <summary>
        /// 计算控制响应时间
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        public bool CalculateControlResponseTime(StringBuilder NoPassContentStringBuilder)
        {
            // 判断当前测试项目状态
            if (TestItemOfControlResponseTime == CalibrationRecordTestItemStatus.NotCalibration
                || TestItemOfControlResponseTime == CalibrationRecordTestItemStatus.Unknown)
            {
                // A skipped item shows the NotCalibration text in the maximum column and counts as
                // success.
                MaxControlResponseTimeString = CalibrationRecordTestItemStatus.NotCalibration.ToString();
                return true;
            }
            // NaN gives "/" until a successful run sets the real maximum.
            MaxControlResponseTime = double.NaN;
            if (!IsValidControlResponseTime())
            {
                MaxControlResponseTimeString = "/";
                return false;
            }
            foreach (PCControlResponseTimeSetPointData item in ControlResponseTimeSetPointDataList)
                if (!item.Calculate()) return false;
            // The slowest of every point's ascending and descending times is judged. For example,
            // 45 s ascending and 70 s descending give 70.
            MaxControlResponseTime = Math.Max(ControlResponseTimeSetPointDataList.Max(t => t.AscControlResponseTime), ControlResponseTimeSetPointDataList.Max(t => t.DescControlResponseTime));
            PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
            // Within the limit, inclusive, passes. For example, 70 s fails against 60 s for gas
            // but passes against 120 s for liquid.
            if (MaxControlResponseTime <= ToleranceOfControlResponseTime)
            {
                TestItemOfControlResponseTime = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemOfControlResponseTime = CalibrationRecordTestItemStatus.UnPass;
                NoPassContentStringBuilder.AppendLine(string.Format("{0} : {1}——{2} : {3}    ; {4} : {5}",
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLRESPONSETIME"),
                GetCalItemSettingTxt(TestItemOfControlResponseTimeWithCode, true), LanguageHelper.Instance.GetString("LANG_UUT_ALLOWABLEVALUE"),
                ToleranceOfControlResponseTimeShowStr, LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALVALUE"), MaxControlResponseTimeString));
            }
            return true;
        }

        /// <summary>
        /// 是否为合法响应时间测量数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidControlResponseTime()
        {
            // Stops at the first invalid point; an empty list is invalid.
            if (ControlResponseTimeSetPointDataList == null || ControlResponseTimeSetPointDataList.Count == 0) return false;
            foreach (PCControlResponseTimeSetPointData item in ControlResponseTimeSetPointDataList)
            {
                if (!item.ValidData()) return false;
            }
            return true;
        }
        /// <summary>
        /// 过载压力记录
        /// </summary>
        private List<OverPressureInfo> _OverPressureRecord;
        /// <summary>
        /// 过载压力记录
        /// </summary>
        public List<OverPressureInfo> OverPressureRecord
        {
            // The setter goes through SetPropertyValue, so assigning a new list raises a change
            // notification; the list's own contents are not tracked.
            get { return _OverPressureRecord; }
            set { SetPropertyValue(ref _OverPressureRecord, value, () => OverPressureRecord); }
        }
        #endregion

        #region 功能实现
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // Without an instrument description nothing is reset or built.
            if (UUTInfo == null) return;
            // Clear runs first, resetting statuses and child data before the collections are
            // rebuilt.
            Clear();
            PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
            // UUTDecimalDigits comes from the instrument resolution and drives every UUT reading
            // rounding and display in this record.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pcInfo.Resolution);
            // Reference values always carry one more decimal than UUT readings; for example, 3
            // when UUTDecimalDigits is 2.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            // A global setting other than None takes priority over the pressure-controller
            // setting.
            CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.None ?
                GlobalParam.Instance.PressureController.CalculationMethod : GlobalParam.Instance.CalculationMethod;

            // Builds every per-item collection from the profile now that the digit counts are
            // known.
            InitilizeProfile();
        }
        /// <summary>
        /// 初始化检定数据记录
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue = false)
        {
            // Called by Initialize, which has already checked that UUTInfo is set.
            PressureControllerInfo pcInfo = UUTInfo as PressureControllerInfo;
            // The reading-error results are replaced before the profile checks, so a missing or
            // wrong-typed profile leaves an empty list, not the old one.
            SetPointResult = new ObservableCollection<PressureControllerSetPointFinalResult>();
            ObservableCollection<RoundTripPressureControllerSetPointData> datas = new ObservableCollection<RoundTripPressureControllerSetPointData>();
            // The early returns also skip the zero-shift resets at the end of this method.
            if (Profile == null) return;

            var profile = Profile as PressureControllerCalibrationProfile;
            if (profile == null) return;
            // The reading-error point settings drive three things: SetPointResult, its grouped
            // view and the stability list.
            TestItemCalibrationPointSettings testItem = profile.TestItemOfIndicatorError;
            if (testItem != null && testItem.Points != null)
            {
                // Example: 3 points and 2 cycles give 3 final results, each with 2 round-trip
                // entries, and 6 entries in the grouped list.
                for (int i = 0; i < testItem.Points.Count; i++)
                {
                    PressureControllerSetPointFinalResult final = new PressureControllerSetPointFinalResult(this);
                    // Each round-trip entry records its cycle number and, as SequenceNumber, the
                    // point number, both counted from 1.
                    for (int j = 0; j < testItem.Cycles; j++)
                    {
                        RoundTripPressureControllerSetPointData data = new RoundTripPressureControllerSetPointData();
                        // Each entry gets a back reference to this record; DataMapping restores
                        // these references.
                        data.TestData = this;
                        data.CycleIndex = j + 1;
                        data.SequenceNumber = i + 1;
                        data.SetPoint = testItem.Points[i].SetPoint;                        
                        final.SetPointDataList.Add(data);
                        datas.Add(data);
                    }
                    final.TestData = this;
                    final.CalibrationPoint = testItem.Points[i];
                    SetPointResult.Add(final);
                }
                // SequencingService numbers the final results in the order they were added.
                SequencingService.SetCollectionSequence(SetPointResult);
                // The grouping uses CycleIndex, so the view shows one group per cycle: 2 groups in
                // the example above.
                GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(datas, "CycleIndex");

                // Stability gets one entry per reading-error point, always with cycle 1, with no
                // cycle repetition.
                StabilitySetPointDataList = new ObservableCollection<RoundTripPressureControllerStabilitySetPointData>();
                for (int i = 0; i < testItem.Points.Count; i++)
                {
                    RoundTripPressureControllerStabilitySetPointData data = new RoundTripPressureControllerStabilitySetPointData();
                    data.TestData = this;
                    data.CycleIndex = 1;
                    data.SequenceNumber = i + 1;
                    data.SetPoint = testItem.Points[i].SetPoint;
                    data.CalibrationPoint = testItem.Points[i];
                    StabilitySetPointDataList.Add(data);
                }
                // The profile rounds the set points of all reading-error points against this
                // record.
                profile.RoundSetPoint(SetPointResult.Select(t => t.CalibrationPoint), this);
                SequencingService.SetCollectionSequence(StabilitySetPointDataList);
            }

            // Replaced unconditionally, so it is empty when the profile has no control-stability
            // item.
            ControlStabilitySetPointResult = new ObservableCollection<PCControlStabilitySetPointFinalResult>();
            testItem = profile.TestItemOfControlStability;
            ObservableCollection<RoundTripPCControlStabilitySetPointData> controlstabilitydatas = new ObservableCollection<RoundTripPCControlStabilitySetPointData>();
            if (testItem != null)
            {
                for (int i = 0; i < testItem.Points.Count; i++)
                {
                    PCControlStabilitySetPointFinalResult final = new PCControlStabilitySetPointFinalResult(this);
                    for (int j = 0; j < testItem.Cycles; j++)
                    {
                        RoundTripPCControlStabilitySetPointData data = new RoundTripPCControlStabilitySetPointData();
                        data.TestData = this;
                        data.CycleIndex = j + 1;
                        data.SequenceNumber = i + 1;
                        data.SetPoint = testItem.Points[i].SetPoint;
                        final.SetPointDataList.Add(data);
                        controlstabilitydatas.Add(data);
                    }
                    final.TestData = this;
                    final.CalibrationPoint = testItem.Points[i];
                    // The bound set point is rounded to UUTDecimalDigits. That rounding changes
                    // the shared calibration point object taken from the profile.
                    final.CalibrationPoint.BindingSetPoint = DecimalDigitsRound.Round(testItem.Points[i].SetPoint, UUTDecimalDigits);
                    ControlStabilitySetPointResult.Add(final);
                }
                // Numbers the control-stability results in the order they were added.
                SequencingService.SetCollectionSequence(ControlStabilitySetPointResult);
                // This builds the grouped list of control-stability data, kept apart from the
                // grouped list of reading-error data built above.
                ControlStabilityGroupedTestDataList = TestDataBase.CreateGroupedTestDataList(controlstabilitydatas, "CycleIndex");
            }

            // Over/undershoot uses one entry per control-stability point, with cycle 1.
            OverUnderShootSetPointDataList = new ObservableCollection<RoundTripPCOverUnderShootSetPointData>();
            // Reads the control-stability point settings again, so this list has the same points
            // as ControlStabilitySetPointResult.
            testItem = profile.TestItemOfControlStability;
            if (testItem != null)
            {
                for (int i = 0; i < testItem.Points.Count; i++)
                {
                    RoundTripPCOverUnderShootSetPointData data = new RoundTripPCOverUnderShootSetPointData();
                    data.TestData = this;
                    data.CycleIndex = 1;
                    data.SequenceNumber = i + 1;
                    data.SetPoint = testItem.Points[i].SetPoint;
                    data.CalibrationPoint = testItem.Points[i];
                    data.CalibrationPoint.BindingSetPoint = DecimalDigitsRound.Round(testItem.Points[i].SetPoint, UUTDecimalDigits);
                    OverUnderShootSetPointDataList.Add(data);
                }
            }

            // One entry per stable-duration point, with cycle 1 and a rounded bound set point.
            StableDurationTimeSetPointDataList = new ObservableCollection<PCStableDurationTimeSetPointData>();
            testItem = profile.TestItemOfStableDurationTime;
            if (testItem != null)
            {
                for (int i = 0; i < testItem.Points.Count; i++)
                {
                    PCStableDurationTimeSetPointData data = new PCStableDurationTimeSetPointData();
                    data.TestData = this;
                    data.CycleIndex = 1;
                    data.SequenceNumber = i + 1;
                    data.SetPoint = testItem.Points[i].SetPoint;
                    data.CalibrationPoint = testItem.Points[i];
                    data.CalibrationPoint.BindingSetPoint = DecimalDigitsRound.Round(testItem.Points[i].SetPoint, UUTDecimalDigits);
                    StableDurationTimeSetPointDataList.Add(data);
                }
            }

            // Built from the response-time item; each point must be a step-range point.
            ControlResponseTimeSetPointDataList = new ObservableCollection<PCControlResponseTimeSetPointData>();
            testItem = profile.TestItemOfControlResponseTime;
            if (testItem != null)
            {
                for (int i = 0; i < testItem.Points.Count; i++)
                {
                    PCControlResponseTimeSetPointData data = new PCControlResponseTimeSetPointData();
                    // Points of any other type are skipped without an entry, so SequenceNumber
                    // values can have gaps, for example 1 and 3.
                    StepRangeCalbrationPointInfo srpi = testItem.Points[i] as StepRangeCalbrationPointInfo;
                    if (srpi == null) continue;
                    data.TestData = this;
                    data.CycleIndex = 1;
                    data.SequenceNumber = i + 1;
                    data.SetPoint = testItem.Points[i].SetPoint;
                    data.CalibrationPoint = testItem.Points[i];
                    // Example: a step range from 0 to 100 gives "0->100" ascending and "100->0"
                    // descending.
                    data.AscStepRange = string.Format("{0}->{1}", srpi.BindingStepRangeDown, srpi.BindingStepRangeUp);
                    data.DescStepRange = string.Format("{0}->{1}", srpi.BindingStepRangeUp, srpi.BindingStepRangeDown);
                    ControlResponseTimeSetPointDataList.Add(data);
                }
            }

            // The zero-shift texts and values both restart at 0, so a freshly built record holds
            // no NaN readings.
            FourthZeroShiftValueString = FifthZeroShiftValueString = ThirdZeroShiftValueString = SecondZeroShiftValueString = FirstZeroShiftValueString = "0";
            FourthZeroShiftValue = FifthZeroShiftValue = ThirdZeroShiftValue = SecondZeroShiftValue = FirstZeroShiftValue = 0;
        }

        /// <summary>
        /// 初始化检定计时器
        /// </summary>
        public override void InitializeTestTimer()
        {
            // Records the start of the test now and clears the finish time.
            StartTestDate = DateTime.Now;
            FinishTestDate = null;
            var testProfile = Profile as PressureControllerCalibrationProfile;
            // Per-point timers are reset only when the indicator-error item is shown; otherwise
            // they keep their values.
            if (testProfile.TestItemOfIndicatorError.IsShowTestItem)
                SetPointResult.All(spData =>
                {
                    // All is used as a loop: every lambda returns true, so each point and each
                    // round-trip entry is visited and its start and finish times are cleared.
                    spData.StartTestDate = spData.FinishTestDate = null;
                    spData.TestElapsedTime = "";
                    if (spData.SetPointDataList != null) spData.SetPointDataList.All(rspData =>
                    {
                        rspData.StartTestDate = rspData.FinishTestDate = null;
                        return true;
                    });
                    return true;
                });
        }

        /// <summary>
        /// 新建/重新检定时清空数据
        /// </summary>
        public override void Clear()
        {
            // The overall result restarts at InCalibration, which IsPass-based checks treat as not
            // passed.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // Both function results become Unknown until Calculate sets them.
            TestFuncTestResult = ControlFuncTestResult = CalibrationRecordTestItemStatus.Unknown;
            NoPassContent = string.Empty;
            // Each collection is cleared only when it exists, because Clear runs from Initialize
            // before InitilizeProfile has built any of them.
            if (SetPointResult != null)
            {
                foreach (PressureControllerSetPointFinalResult item in SetPointResult)
                    item.ClearTestData();
            }
            if (StabilitySetPointDataList != null)
            {
                foreach (RoundTripPressureControllerStabilitySetPointData item in StabilitySetPointDataList)
                    item.ClearTestData();
            }
            if (ControlStabilitySetPointResult != null)
            {
                foreach (PCControlStabilitySetPointFinalResult item in ControlStabilitySetPointResult)
                    item.ClearTestData();
            }
            if (OverUnderShootSetPointDataList != null)
            {
                foreach (RoundTripPCOverUnderShootSetPointData item in OverUnderShootSetPointDataList)
                    item.ClearTestData();
            }
            if (StableDurationTimeSetPointDataList != null)
            {
                foreach (PCStableDurationTimeSetPointData item in StableDurationTimeSetPointDataList)
                    item.ClearTestData();
            }
            if (ControlResponseTimeSetPointDataList != null)
            {
                foreach (PCControlResponseTimeSetPointData item in ControlResponseTimeSetPointDataList)
                    item.ClearTestData();
            }
        }
        /// <summary>
        /// 是否为合法数据：当计量项目不为空且内容不合法时才提示存在无效数据
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Counts the skipped items among all twelve.
            int count = TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            // A record where all twelve items are skipped is treated as invalid.
            if (TestItemStatusList.Count == count) return false;
            // When GetIsVisualTestItemPass returns false, the record counts as valid without
            // checking any measured data.
            if (!GetIsVisualTestItemPass()) return true;

            // Each selected item below must have complete data; the first incomplete one makes the
            // record invalid.
            if (TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidStabilityData()) return false;
            }
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidMeasurementData()) return false;
            }
            if (TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Any zero-shift reading still NaN, for example after ClearZeroShift, makes the
                // record invalid.
                if (ZeroShiftValueList.Contains(double.NaN))
                {
                    return false;
                }
            }
            if (TestItemOfControlStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidControlStabilityData())
                {
                    return false;
                }
            }
            if (TestItemOfOverUnderShoot != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidOverUnderShootData())
                {
                    return false;
                }
            }
            if (TestItemOfStableDurationTime != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidStableDurationTime())
                {
                    return false;
                }
            }
            if (TestItemOfControlResponseTime != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidControlResponseTime())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 计算检定结果
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // One builder collects every failure line from all items; it becomes NoPassContent at
            // the end.
            StringBuilder stringBuilder = new StringBuilder();
            // Tolerances must be computed before any item is judged. Without a pressure-controller
            // description the method stops and returns false, leaving all statuses as they were.
            if (!CalculateTolerance()) return false;
            // Each visual item adds a localized failure line with its setting text and the item's
            // AdditionalNote when it fails.
            if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //外观检查
                if (!DoAppearanceCheck())
                {
                    stringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }
            //密封性
            if (_TestItemOfTightness != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The tightness check reads the backing field directly; it holds the same value
                // the property returns.
                if (!DoLeakproofness())
                {
                    stringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIGHTNESSUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfTightnessWithCode, true)) + TestItemOfTightnessWithCode.AdditionalNote);
                }
            }

            if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //绝缘电阻
                if (!DoInsulationResistance())
                {
                    // The insulation message also receives the 20 MΩ threshold and the measured
                    // value.
                    stringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATEDRESUNQUALIFIED_WITHTEXT"), TOLERANCE_OF_INSULATION_RESISTANCE_VALUE, InsulationResistanceValue, GetCalItemSettingTxt(TestItemOfInsulationResistanceWithCode, true)) + TestItemOfInsulationResistanceWithCode.AdditionalNote);
                }
            }
            if (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //绝缘强度
                if (!DoIsPassInsulationStrength())
                {
                    stringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfInsulationStrengthWithCode, true)) + TestItemOfInsulationStrengthWithCode.AdditionalNote);
                }
            }
            // Zero shift contributes text only on failure; that text already ends with a newline.
            if (TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //零位误差
                string result = CalculateZeroShift();
                if (!string.IsNullOrEmpty(result)) stringBuilder.Append(result);
            }
            // The boolean results of the item calculators are not checked. A calculator that stops
            // early leaves its item's status unchanged, usually InCalibration, which IsPass counts
            // as a failure.
            if (TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //稳定性
                CalculateStabilityData(stringBuilder);
            }
            else
            {
                // A skipped stability item still gets its display text, using the
                // first-calibration rule.
                if (UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration) StabilityFinalValueErrorStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_SERVICECONDITIONTYPE_FIRSTCALIBRATION");
                else StabilityFinalValueErrorStr = CalibrationRecordTestItemStatus.NotCalibration.ToString();
            }

            // Covers both reading error and hysteresis in one pass over SetPointResult.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //示值误差
                CalculateMeasurementError(stringBuilder);
            }
            if (TestItemOfControlStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //控制稳定度
                CalculateControlStability(stringBuilder);
            }
            else
            {
                // Each skipped control item writes the NotCalibration text into its result column.
                MaxControlStabilityString = CalibrationRecordTestItemStatus.NotCalibration.ToString();
            }

            if (TestItemOfOverUnderShoot != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //过冲量/下冲量
                CalculateOverUnderShoot(stringBuilder);
            }
            else
            {
                MaxOverUnderShootPercentString = CalibrationRecordTestItemStatus.NotCalibration.ToString();
            }

            if (TestItemOfStableDurationTime != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //稳定时间
                CalculateStableDurationTime(stringBuilder);
            }
            else
            {
                StableDurationTimeResultString = CalibrationRecordTestItemStatus.NotCalibration.ToString();
            }

            if (TestItemOfControlResponseTime != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //响应时间
                CalculateControlResponseTime(stringBuilder);
            }
            else
            {
                MaxControlResponseTimeString = CalibrationRecordTestItemStatus.NotCalibration.ToString();
            }
            // The failure summary is empty when every computed item passed.
            NoPassContent = stringBuilder.ToString();
            // The function results are read from the statuses just computed, so they must follow
            // the item calculations.
            TestFuncTestResult = IsTestFuncPass();
            ControlFuncTestResult = IsControlFuncPass();
            // The overall result passes only when every one of the twelve items is Pass or
            // NotCalibration.
            TestResult = IsPass();

            // Returns true only for an overall Pass.
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 获取计算是否通过
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {
            // Checks only reading error and hysteresis. Unlike IsPass, InCalibration counts as
            // acceptable here, so uncalculated items do not block it.
            bool flag = new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfHysteresisError }.All(
                (CalibrationRecordTestItemStatus b) =>
                {
                    return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration;
                });
            return flag;
        }

        /// <summary>
        /// 判断是否合格
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Any status other than Pass or NotCalibration, including InCalibration and Unknown,
            // makes the whole record UnPass.
            return TestItemStatusList.All((CalibrationRecordTestItemStatus b) => { return (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration); }) ?
                CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 判断测量功能检定是否成功
        /// </summary>
        /// <returns></returns>
        public CalibrationRecordTestItemStatus IsTestFuncPass()
        {
            // Same rule applied to the eight measuring-function items.
            return TestFuncTestItemStatusList.All((CalibrationRecordTestItemStatus b) => { return (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration); }) ?
                CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 判断控制功能检定是否成功
        /// </summary>
        /// <returns></returns>
        public CalibrationRecordTestItemStatus IsControlFuncPass()
        {
            // Same rule applied to the four control-function items.
            return ControlFuncTestItemStatusList.All((CalibrationRecordTestItemStatus b) => { return (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration); }) ?
                CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 赋值
        /// </summary>
        public override void AssignmentData()
        {
            // Returns before touching anything when the reading-error results do not exist. The
            // stability list is iterated below without its own null check.
            if (SetPointResult == null) return;
            
            // The zero-shift readings are parsed first, with the same rules as
            // AssignmentZeroShiftData.
            AssignmentZeroShiftData();

            //稳定性 示值误差
            foreach (RoundTripPressureControllerStabilitySetPointData item in StabilitySetPointDataList)
            {
                // Each number is reset to NaN first, so text that fails to parse, or is empty or
                // null, leaves the value missing rather than stale.
                item.AscRefValue = item.DescRefValue = item.AscUUTValue = item.DescUUTValue = item.LatestCycleAscUUTValue = item.LatestCycleDescUUTValue = double.NaN;

                double result = double.NaN;
                // Parsing uses the current culture. On success the text is replaced by its rounded
                // form, while the number keeps the full parsed value.
                if (double.TryParse(item.AscRefValueString, out result))
                {
                    // Reference readings are rounded to ReferenceDecimalDigits, one more than UUT
                    // readings.
                    item.AscRefValueString = DecimalDigitsRound.Round(item.AscRefValueString, ReferenceDecimalDigits);
                    item.AscRefValue = result;
                }
                if (double.TryParse(item.DescRefValueString, out result))
                {
                    item.DescRefValueString = DecimalDigitsRound.Round(item.DescRefValueString, ReferenceDecimalDigits);
                    item.DescRefValue = result;
                }
                if (double.TryParse(item.AscUUTValueString, out result))
                {
                    item.AscUUTValueString = DecimalDigitsRound.Round(item.AscUUTValueString, UUTDecimalDigits);
                    item.AscUUTValue = result;
                }
                if (double.TryParse(item.DescUUTValueString, out result))
                {
                    item.DescUUTValueString = DecimalDigitsRound.Round(item.DescUUTValueString, UUTDecimalDigits);
                    item.DescUUTValue = result;
                }
                if (double.TryParse(item.LatestCycleAscUUTValueString, out result))
                {
                    item.LatestCycleAscUUTValueString = DecimalDigitsRound.Round(item.LatestCycleAscUUTValueString, UUTDecimalDigits);
                    item.LatestCycleAscUUTValue = result;
                }
                if (double.TryParse(item.LatestCycleDescUUTValueString, out result))
                {
                    item.LatestCycleDescUUTValueString = DecimalDigitsRound.Round(item.LatestCycleDescUUTValueString, UUTDecimalDigits);
                    item.LatestCycleDescUUTValue = result;
                }
            }
            // Same parse-and-round rule for every round-trip entry of every reading-error point:
            // reference values at reference digits, UUT values at UUT digits.
            foreach (PressureControllerSetPointFinalResult final in SetPointResult)
            {
                foreach (RoundTripPressureControllerSetPointData data in final.SetPointDataList)
                {
                    // All four numbers are reset before parsing, so any cell left blank stays NaN
                    // and fails ValidData later.
                    data.AscRefValue = data.DescRefValue = data.AscUUTValue = data.DescUUTValue = double.NaN;
                    double result = double.NaN;
                    if (double.TryParse(data.AscRefValueString, out result))
                    {
                        data.AscRefValueString = DecimalDigitsRound.Round(data.AscRefValueString, ReferenceDecimalDigits);
                        data.AscRefValue = result;
                    }
                    if (double.TryParse(data.DescRefValueString, out result))
                    {
                        data.DescRefValueString = DecimalDigitsRound.Round(data.DescRefValueString, ReferenceDecimalDigits);
                        data.DescRefValue = result;
                    }
                    if (double.TryParse(data.AscUUTValueString, out result))
                    {
                        data.AscUUTValueString = DecimalDigitsRound.Round(data.AscUUTValueString, UUTDecimalDigits);
                        data.AscUUTValue = result;
                    }
                    if (double.TryParse(data.DescUUTValueString, out result))
                    {
                        data.DescUUTValueString = DecimalDigitsRound.Round(data.DescUUTValueString, UUTDecimalDigits);
                        data.DescUUTValue = result;
                    }
                }
            }
            //控制稳定度 
            if (ControlStabilitySetPointResult != null)
            {
                // Control-stability readings are skipped when the list was never built.
                foreach (PCControlStabilitySetPointFinalResult final in ControlStabilitySetPointResult)
                {
                    foreach (RoundTripPCControlStabilitySetPointData data in final.SetPointDataList)
                    {
                        // The computed stabilities are reset together with the readings, so old
                        // results cannot survive new input.
                        data.AscMaxUUTValue = data.AscMinUUTValue = data.DescMaxUUTValue = data.DescMinUUTValue = data.ControlStability = data.AscControlStability = data.DescControlStability = double.NaN;
                        double result = double.NaN;
                        if (double.TryParse(data.AscMaxUUTValueString, out result))
                        {
                            // Control-stability maxima and minima are UUT readings but are rounded
                            // to ReferenceDecimalDigits.
                            data.AscMaxUUTValueString = DecimalDigitsRound.Round(data.AscMaxUUTValueString, ReferenceDecimalDigits);
                            data.AscMaxUUTValue = result;
                        }
                        if (double.TryParse(data.AscMinUUTValueString, out result))
                        {
                            data.AscMinUUTValueString = DecimalDigitsRound.Round(data.AscMinUUTValueString, ReferenceDecimalDigits);
                            data.AscMinUUTValue = result;
                        }
                        if (double.TryParse(data.DescMaxUUTValueString, out result))
                        {
                            data.DescMaxUUTValueString = DecimalDigitsRound.Round(data.DescMaxUUTValueString, ReferenceDecimalDigits);
                            data.DescMaxUUTValue = result;
                        }
                        if (double.TryParse(data.DescMinUUTValueString, out result))
                        {
                            data.DescMinUUTValueString = DecimalDigitsRound.Round(data.DescMinUUTValueString, ReferenceDecimalDigits);
                            data.DescMinUUTValue = result;
                        }
                    }
                }

            }
            //超调量/下冲量 
            if (OverUnderShootSetPointDataList != null)
            {
                // Over/undershoot readings are also rounded to ReferenceDecimalDigits.
                foreach (RoundTripPCOverUnderShootSetPointData data in OverUnderShootSetPointDataList)
                {
                    // Overshoot and undershoot results are cleared along with the input values.
                    data.AscOutputMaxValue = data.AscAverageUUTValue = data.DescOutputMinValue = data.DescAverageUUTValue = data.UnderShoot = data.OverShoot = double.NaN;
                    double result = double.NaN;
                    if (double.TryParse(data.AscOutputMaxValueString, out result))
                    {
                        data.AscOutputMaxValueString = DecimalDigitsRound.Round(data.AscOutputMaxValueString, ReferenceDecimalDigits);
                        data.AscOutputMaxValue = result;
                    }
                    if (double.TryParse(data.AscAverageUUTValueString, out result))
                    {
                        data.AscAverageUUTValueString = DecimalDigitsRound.Round(data.AscAverageUUTValueString, ReferenceDecimalDigits);
                        data.AscAverageUUTValue = result;
                    }
                    if (double.TryParse(data.DescOutputMinValueString, out result))
                    {
                        data.DescOutputMinValueString = DecimalDigitsRound.Round(data.DescOutputMinValueString, ReferenceDecimalDigits);
                        data.DescOutputMinValue = result;
                    }
                    if (double.TryParse(data.DescAverageUUTValueString, out result))
                    {
                        data.DescAverageUUTValueString = DecimalDigitsRound.Round(data.DescAverageUUTValueString, ReferenceDecimalDigits);
                        data.DescAverageUUTValue = result;
                    }
                }
            }

            //稳定时间
            if (StableDurationTimeSetPointDataList != null)
            {
                // Stable-duration times are parsed as numbers, with texts rounded to one decimal.
                foreach (PCStableDurationTimeSetPointData data in StableDurationTimeSetPointDataList)
                {
                    data.DescStableDurationTime = data.AscStableDurationTime = double.NaN;
                    double result = double.NaN;
                    if (double.TryParse(data.AscStableDurationTimeString, out result))
                    {
                        // One decimal matches the one-decimal minute display of
                        // MinStableDurationTime.
                        data.AscStableDurationTimeString = DecimalDigitsRound.Round(data.AscStableDurationTimeString, 1);
                        data.AscStableDurationTime = result;
                    }
                    if (double.TryParse(data.DescStableDurationTimeString, out result))
                    {
                        data.DescStableDurationTimeString = DecimalDigitsRound.Round(data.DescStableDurationTimeString, 1);
                        data.DescStableDurationTime = result;
                    }
                }

            }

            //响应时间
            if (ControlResponseTimeSetPointDataList != null)
            {
                // Response times are parsed with their texts rounded to two decimals.
                foreach (PCControlResponseTimeSetPointData data in ControlResponseTimeSetPointDataList)
                {
                    data.DescControlResponseTime = data.AscControlResponseTime = double.NaN;
                    double result = double.NaN;
                    if (double.TryParse(data.AscControlResponseTimeString, out result))
                    {
                        // The texts are kept at two decimals even though the maximum is later
                        // displayed in whole seconds.
                        data.AscControlResponseTimeString = DecimalDigitsRound.Round(data.AscControlResponseTimeString, 2);
                        data.AscControlResponseTime = result;
                    }
                    if (double.TryParse(data.DescControlResponseTimeString, out result))
                    {
                        data.DescControlResponseTimeString = DecimalDigitsRound.Round(data.DescControlResponseTimeString, 2);
                        data.DescControlResponseTime = result;
                    }
                }

            }
        }

        /// <summary>
        /// 赋值零位误差（测量后可用于新零位误差类复测）
        /// </summary>
        public void AssignmentZeroShiftData()
        {
            // All five values are reset to NaN, so any unparsable text leaves that reading
            // missing.
            FourthZeroShiftValue = FifthZeroShiftValue = ThirdZeroShiftValue = SecondZeroShiftValue = FirstZeroShiftValue = double.NaN;
            double result = double.NaN;
            // A successful parse rounds the text to UUTDecimalDigits; the number keeps the
            // unrounded parsed value.
            if (double.TryParse(FirstZeroShiftValueString, out result))
            {
                FirstZeroShiftValueString = DecimalDigitsRound.Round(FirstZeroShiftValueString, UUTDecimalDigits);
                FirstZeroShiftValue = result;
            }
            if (double.TryParse(SecondZeroShiftValueString, out result))
            {
                SecondZeroShiftValueString = DecimalDigitsRound.Round(SecondZeroShiftValueString, UUTDecimalDigits);
                SecondZeroShiftValue = result;
            }
            if (double.TryParse(ThirdZeroShiftValueString, out result))
            {
                ThirdZeroShiftValueString = DecimalDigitsRound.Round(ThirdZeroShiftValueString, UUTDecimalDigits);
                ThirdZeroShiftValue = result;
            }

            if (double.TryParse(FourthZeroShiftValueString, out result))
            {
                FourthZeroShiftValueString = DecimalDigitsRound.Round(FourthZeroShiftValueString, UUTDecimalDigits);
                FourthZeroShiftValue = result;
            }
            if (double.TryParse(FifthZeroShiftValueString, out result))
            {
                FifthZeroShiftValueString = DecimalDigitsRound.Round(FifthZeroShiftValueString, UUTDecimalDigits);
                FifthZeroShiftValue = result;
            }
        }

        /// <summary>
        /// 赋值稳定性最后循环数据（测量后可用于新稳定性类复测）
        /// 正确：返回 true
        /// 不正确：返回false
        /// </summary>
        public bool AssignmentStabilityLatestCycleData()
        {
            // Unlike AssignmentData, failures are counted: any unparsable latest-cycle text makes
            // the result false, but every point is still processed.
            bool flag = true;
            foreach (RoundTripPressureControllerStabilitySetPointData item in StabilitySetPointDataList)
            {
                // Only the latest-cycle values are reset; the other stability readings stay as
                // they are.
                item.LatestCycleAscUUTValue = item.LatestCycleDescUUTValue = double.NaN;

                double result = double.NaN;
                if (double.TryParse(item.LatestCycleAscUUTValueString, out result))
                {
                    item.LatestCycleAscUUTValueString = DecimalDigitsRound.Round(item.LatestCycleAscUUTValueString, UUTDecimalDigits);
                    item.LatestCycleAscUUTValue = result;
                }
                else
                {
                    // The loop goes on after a failure, so each parsable value is still assigned.
                    flag = false;
                }
                if (double.TryParse(item.LatestCycleDescUUTValueString, out result))
                {
                    item.LatestCycleDescUUTValueString = DecimalDigitsRound.Round(item.LatestCycleDescUUTValueString, UUTDecimalDigits);
                    item.LatestCycleDescUUTValue = result;
                }
                else
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// 获取不合格内容
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Returns the text gathered by the last Calculate, or empty after Clear.
            return NoPassContent;
        }

        /// <summary>
        /// 数据映射
        /// </summary>
        public override void DataMapping()
        {
            // Points every child object back to this record, covering every per-item collection
            // that exists.
            if (SetPointResult != null)
            {
                foreach (PressureControllerSetPointFinalResult final in SetPointResult)
                {
                    final.TestData = this;
                    foreach (RoundTripPressureControllerSetPointData data in final.SetPointDataList)
                        data.TestData = this;
                }
            }

            if (StabilitySetPointDataList != null)
            {
                foreach (RoundTripPressureControllerStabilitySetPointData item in StabilitySetPointDataList)
                    item.TestData = this;
            }
            if (ControlStabilitySetPointResult != null)
            {
                foreach (PCControlStabilitySetPointFinalResult item in ControlStabilitySetPointResult)
                {
                    item.TestData = this;
                    foreach (RoundTripPCControlStabilitySetPointData data in item.SetPointDataList)
                        data.TestData = this;
                }
            }
            if (OverUnderShootSetPointDataList != null)
            {
                foreach (RoundTripPCOverUnderShootSetPointData item in OverUnderShootSetPointDataList)
                    item.TestData = this;
            }
            if (StableDurationTimeSetPointDataList != null)
            {
                foreach (PCStableDurationTimeSetPointData item in StableDurationTimeSetPointDataList)
                    item.TestData = this;
            }
            if (ControlResponseTimeSetPointDataList != null)
            {
                foreach (PCControlResponseTimeSetPointData item in ControlResponseTimeSetPointDataList)
                    item.TestData = this;
            }
        }
        #region 计算接口
        #region 最终值计算接口
        /// <summary>
        /// 获取每个检定点允许误差
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // Per-point tolerance is not used by this record; the tolerances live in record-level
            // properties set by CalculateTolerance.
            return double.NaN;
        }
        /// <summary>
        /// 赋值：为数据项赋初始值
        /// </summary>
        /// <param name="spData"></param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        /// <summary>
        /// 验证每个数据项数值，热量值、示值、标准器示值、当量值
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // Per-point validation always succeeds here; validation happens through the per-item
            // IsValid methods instead.
            return true;
        }
        /// <summary>
        /// 计算每个数据项
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Per-point calculation is a no-op returning success; the item calculators call each
            // point's Calculate themselves.
            return true;
        }
        #endregion

        #region 不确定度接口

        /// <summary>
        /// 获取重复性分量的数据
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID"></param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Always returns a collection with exactly one data group.
            ObservableCollection<SingleGroupRepeatabiletyData> datas = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // The point is found by exact double equality of the set point.
            PressureControllerSetPointFinalResult finalResult = SetPointResult.Where(t => t.CalibrationPoint.SetPoint == setpoint).FirstOrDefault();
            if (finalResult == null)
            {
                // When no point matches exactly, the first point is used. An empty SetPointResult
                // leaves finalResult null.
                finalResult = SetPointResult.FirstOrDefault();
            }
            // Readings are converted from the instrument range unit into the requested uncertainty
            // unit.
            Unit targetUnit = Unit.GetUnit(uncertaintyUnit);
            PressureGaugeInfo pgInfo = UUTInfo as PressureGaugeInfo;
            var sourceUnit = pgInfo.Range.Unit.ToString();
            // Each cycle gives an ascending and a descending reading, so 3 cycles give 6 values.
            int repeatCount = Profile.Cycles * 2;

            SingleGroupRepeatabiletyData data
                = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit,
                    repeatCount,
                    UUTDecimalDigits);
            data.Datas = new ObservableCollection<SetPointDataValue>();
            // The data source decides whether UUT readings or reference readings feed the
            // repeatability group.
            var datasource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // From UUT data: each cycle adds its ascending, then its descending reading, shown at
            // UUT digits.
            if (datasource == TypeAComponentDataSource.FromData)
            {
                foreach (RoundTripPressureControllerSetPointData tempdata in finalResult.SetPointDataList)
                {
                    data.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(tempdata.AscUUTValue, sourceUnit), targetUnit).P
                    });
                    data.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(tempdata.DescUUTValue, sourceUnit), targetUnit).P
                    });
                }
            }
            else if (datasource == TypeAComponentDataSource.FromRefData)
            {
                // From reference data: the same order, shown at reference digits. Any other source
                // leaves the value list empty.
                foreach (RoundTripPressureControllerSetPointData tempdata in finalResult.SetPointDataList)
                {
                    data.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(tempdata.AscRefValue, sourceUnit), targetUnit).P
                    });
                    data.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(tempdata.DescRefValue, sourceUnit), targetUnit).P
                    });
                }
            }
            // The group is added even when no values were collected.
            datas.Add(data);

            return datas;
        }
        #endregion

        #endregion

        /// <summary>
        /// 根据设定点获取不确定度评定记录的模型编号
        /// </summary>
        /// <param name="calibrationItemType"></param>
        /// <param name="setpoint"></param>
        /// <returns></returns>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Ignores both arguments and returns the model ID stored on the first reading-error
            // point, or null when there is none.
            return SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }
        /// <summary>
        /// 设置不确定度
        /// </summary>
        /// <param name="uRecord"></param>
        /// <param name="calibrationItemType"></param>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange pr;
            // The range text must parse; otherwise no uncertainty is set at all.
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out pr))
                return;
            var mdfinalResults = SetPointResult;
            if (uRecord != null)
            {
                foreach (var item in mdfinalResults)
                {
                    // Evaluation data is matched to each point by exact set-point equality; points
                    // without a match keep their old uncertainty.
                    SetPointEvaluationData tempData = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);

                    if (tempData != null)
                    {
                        // The expanded uncertainty is converted into the range unit before it is
                        // stored with its inclusion factor.
                        Pressure pStandardAccuracy = new Pressure(tempData.ExpandedUncertainty, tempData.UncertaintyUnit);
                        item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(pStandardAccuracy, pr.Unit), tempData.InclusionFactor, "");
                        item.UncertaintyModelID = tempData.EvaluationModel.ID;
                    }
                }
                // 取最大的不确定度
                var cmfinal = mdfinalResults.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                // The largest uncertainty value among the points that have one is copied into the
                // instrument's uncertainty texts.
                if (cmfinal != null)
                {
                    this.UUTInfo.Uncertainty = cmfinal.UncertaintyString;
                    this.UUTInfo.EUncertainty = cmfinal.EUncertaintyString;
                }
            }
        }
        /// <summary>
        /// 获取设定点集合
        /// </summary>
        /// <param name="calibrationItemType"></param>
        /// <returns></returns>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return this.SetPointResult?.Select(t => t as SetPointDataBase)?.ToList();
        }
        /// <summary>
        /// 设置不确定度(不通过DB而是直接赋值)
        /// </summary>
        /// <param name="udics"></param>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Only keys that are reading-error points of this record type receive an uncertainty;
            // any other key type is ignored.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var item in udics.Keys)
                {
                    // Entries are matched by object identity through the dictionary key, not by
                    // set point.
                    var temppoint = item as PressureControllerSetPointFinalResult;
                    if (temppoint != null)
                    {
                        temppoint.Uncertainty = udics[item];
                    }
                }
                // 取最大的不确定度
                var ucs = SetPointResult?.Where(p => p.Uncertainty != null)?.Select(p => p?.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                // The largest uncertainty among all points that have one is copied to the
                // instrument, as in the record-based overload.
                if (ucs != null)
                {
                    this.UUTInfo.Uncertainty = ucs.UncertaintyString;
                    this.UUTInfo.EUncertainty = ucs.EUncertaintyString;
                }
            }
        }
        /// <summary>
        /// 获取史数据
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical error data comes from the reading-error points only.
            return this.GetHistoricalErrorDataInternal(record, this.SetPointResult);
        }
        /// <summary>
        /// 获取所有计量项类型
        /// </summary>
        /// <returns></returns>
        protected override List<TestItemType> GetTestItemType()
        {
            // Reading error and hysteresis are added to the base types only when IsCalibration
            // accepts their current status.
            var res = base.GetTestItemType();

            if (this.IsCalibration(TestItemOfReadingError))
                res.Add(TestItemType.ReadingError);

            if (this.IsCalibration(TestItemOfHysteresisError))
                res.Add(TestItemType.HysteresisError);

            return res;
        }
        /// <summary>
        /// 获取示值误差数据
        /// </summary>
        /// <param name="dataBase"></param>
        /// <returns></returns>
        protected override TestDataBase.ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            var errordb = dataBase as PressureControllerSetPointFinalResult;
            // Points that are not reading-error results give NaN, through the conversion from
            // double to ErrorResult.
            return errordb != null ? new TestDataBase.ErrorResult(errordb.ReadingError) : double.NaN;
        }
        /// <summary>
        /// 获取回程误差数据
        /// </summary>
        /// <param name="dataBase"></param>
        /// <returns></returns>
        protected override TestDataBase.ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            var errordb = dataBase as PressureControllerSetPointFinalResult;
            // Same for hysteresis: NaN for any other point type.
            return errordb != null ? new TestDataBase.ErrorResult(errordb.HysteresisError) : double.NaN;
        }
        /// <summary>
        /// 获取指定测试项的误差允许值
        /// </summary>
        /// <param name="dataBase"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            var res = new ToleranceValue();
            switch (type)
            {
                //数值型数据:controller 测量功能
                case TestItemType.ReadingError:
                    // Reading error gets a symmetric band, for example -0.05 to 0.05 for a
                    // tolerance of 0.05.
                    res.SetSingleToleranceValue(-this.ToleranceOfReading, this.ToleranceOfReading, 15);
                    break;
                case TestItemType.HysteresisError:
                    // Hysteresis gets a one-sided band from 0 up to its tolerance. Any other type
                    // returns an empty ToleranceValue.
                    res.SetSingleToleranceValue(0, this.ToleranceOfHysteresisError, 15);
                    break;

                //无其它类型
            }

            return res;
        }
        #endregion
    }
}
