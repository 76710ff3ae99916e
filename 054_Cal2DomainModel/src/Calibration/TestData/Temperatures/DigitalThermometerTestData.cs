/*
 * Holds the calibration record for a digital thermometer and works out its pass or fail result.
 * The constructor first builds the sub-items from the calibration-item settings, then picks the
 * output unit and the decimal digits. The indication-error and switch-point items receive this
 * object and do the numeric work. The appearance, function, insulation-resistance and
 * insulation-strength checks are simple result items that only add a localized message when marked
 * UnPass. Calculate clears the old results, gathers the failure text and derives TestResult from
 * every entry in TestItems. Helpers convert stored readings into uncertainty repeatability values
 * and pass repeatability queries on to the matching sub-item.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Test data for a digital thermometer, made of an indication-error item, a switch-point item
    /// and four simple check items; the constructor fully sets them up.
    /// </summary>
    [Serializable]
    public class DigitalThermometerTestData : TemperatureTestData
    {
        #region Construction
        public DigitalThermometerTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting) : base(uutInfo, profile)
        {
            // InitialCalibrationItems must run before Initialize, because Initialize ends in
            // InitializeDecimalDigits, which calls the indicator and switch items directly and
            // needs them to exist.
            InitialCalibrationItems(calItemsSetting);
            // 初始化
            Initialize();
        }
        #endregion

        #region 校准内容
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // After InitialCalibrationItems all four optional checks are set, so the six-item
                // list is the normal result; the two-item list covers an object whose optional
                // checks were never created. A new collection is built on each read, so adding to
                // the returned collection does not change this object.
                if (TestItemOfAppearanceCheck == null && TestItemOfFunctionCheck == null && TestItemOfInsulationResistance == null && TestItemOfInsulationStrength == null)
                {
                    return new ObservableCollection<TestItemBase>()
                    {
                        TestItemOfIndicator,
                        TestItemOfSwitch
                    };
                }
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfIndicator,
                    TestItemOfSwitch,
                    TestItemOfAppearanceCheck,
                    TestItemOfFunctionCheck,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationStrength
                };
            }
        }

        /// <summary>
        /// Appearance check result, stored as a bool-style result item; Calculate and
        /// VisualTestItems both read it.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        private DigitalThermometerIndicatorTestDataItem _TestItemOfIndicator;
        public DigitalThermometerIndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        private DigitalThermometerSwitchTestDataItem _TestItemOfSwitch;
        public DigitalThermometerSwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set { SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch); }
        }

        private TestResultItemWithBool _TestItemOfFunctionCheck;
        public TestResultItemWithBool TestItemOfFunctionCheck
        {
            get { return _TestItemOfFunctionCheck; }
            set { SetPropertyValue(ref _TestItemOfFunctionCheck, value, () => TestItemOfFunctionCheck); }
        }

        private TestResultItemWithValue _TestItemOfInsulationResistance;
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }

        private TestResultItemWithBool _TestItemOfInsulationStrength;
        public TestResultItemWithBool TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength); }
        }


        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // Lists only the four non-numeric checks, and returns an empty collection when
                // none of them has been created yet.
                if (TestItemOfAppearanceCheck == null && TestItemOfFunctionCheck == null && TestItemOfInsulationResistance == null && TestItemOfInsulationStrength == null)
                {
                    return new ObservableCollection<TestItemBase>()
                    {
                    };
                }
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfFunctionCheck,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationStrength
                };
            }
        }

        #endregion 进行的校准目录

        #region 初始化校准目录
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Every Initialize call below reads this filtered setting list, not the raw
            // calcItemsSetting argument.
            ObservableCollection<CalibrationItem> _currentCalibrationItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);

            // 根据被检数字显示表校准信息设置校准内容
            var _uutInfo = this.UUTInfo as DigitalThermometerInfo;

            //记录目检校准项目
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // FirstOrDefault gives null when no setting has this item's code, and that null is
            // passed straight to Initialize.
            TestItemOfAppearanceCheck.Initialize(_currentCalibrationItemsSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            //记录示值误差项目
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new DigitalThermometerIndicatorTestDataItem(this);

            // When the indication item is checked, existing sub-items are kept and only missing
            // ones are created; when it is not checked, the else branch replaces all six with
            // fresh, unconfigured items and discards any earlier data.
            if (TestItemOfIndicator.IsCheck)
            {
                // A newly created reading-error item starts as checked and InCalibration, so it
                // always takes part when the indication item is checked.
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfError_AnalogOutput == null)
                {
                    // The analog-output reading error starts active only when the thermometer has
                    // an enabled output signal; otherwise it is left at the item's default state.
                    if (_uutInfo != null && _uutInfo.IsDigitalThermometerOutputEnable)
                        TestItemOfIndicator.TestItemOfError_AnalogOutput = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfError_AnalogOutput = new TestResultItemWithError("ReadingError");
                }


                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // The round-trip flag controls hysteresis; the analog-output copy below is only
                // initialized when the output signal is enabled.
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(_currentCalibrationItemsSetting, IsRoundTrip);
                if (TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput == null)
                    TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput = new TestResultItemWithError("HysteresisError");
                if (_uutInfo != null && _uutInfo.IsDigitalThermometerOutputEnable)
                    TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Initialize(_currentCalibrationItemsSetting, IsRoundTrip);

                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                    TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // Repeatability is flagged from the profile's group count: with Groups = 3 the
                // flag is true, with Groups = 1 it is false.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(_currentCalibrationItemsSetting, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);

                if (TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput == null)
                    TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput = new TestResultItemWithError("RepeatabilityError");
                if (_uutInfo != null && _uutInfo.IsDigitalThermometerOutputEnable)
                    TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Initialize(_currentCalibrationItemsSetting, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                TestItemOfIndicator.TestItemOfError_AnalogOutput = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput = new TestResultItemWithError("RepeatabilityError");
            }
            //记录切换点特性项目
            if (TestItemOfSwitch == null)
                TestItemOfSwitch = new DigitalThermometerSwitchTestDataItem(this);

            // Follows the same pattern as the indication item: keep and re-initialize the existing
            // sub-items when checked, or replace them with blank ones when not.
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null)
                    TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                // Set-point deviation and differential gap are always initialized with a true
                // flag, whatever the profile says.
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(_currentCalibrationItemsSetting, true);

                if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
                    TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(_currentCalibrationItemsSetting, true);

                if (TestItemOfSwitch.TestItemOfSwitchRepeatabilityError == null)
                    TestItemOfSwitch.TestItemOfSwitchRepeatabilityError = new TestResultItemWithError("SwitchRepeatabilityError");
                // Switch repeatability depends on the number of cycles: Cycles = 2 gives true,
                // Cycles = 1 gives false.
                TestItemOfSwitch.TestItemOfSwitchRepeatabilityError.Initialize(_currentCalibrationItemsSetting, TestItemOfSwitch.CalibrationItemProfile.Cycles > 1);
                
            }
            else
            {
                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfSwitchRepeatabilityError = new TestResultItemWithError("SwitchRepeatabilityError");
 
            }
            //记录功能性试验项目
            if (TestItemOfFunctionCheck == null)
                TestItemOfFunctionCheck = new TestResultItemWithBool("FunctionCheck");
            TestItemOfFunctionCheck.Initialize(_currentCalibrationItemsSetting.Where(t => t.Code == TestItemOfFunctionCheck.CalibrationItemCode).FirstOrDefault());
            //记录绝缘电阻项目
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);
            TestItemOfInsulationResistance.Initialize(_currentCalibrationItemsSetting.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            //记录绝缘强度项目
            if (TestItemOfInsulationStrength == null)
                TestItemOfInsulationStrength = new TestResultItemWithBool("InsulationStrength");
            TestItemOfInsulationStrength.Initialize(_currentCalibrationItemsSetting.Where(t => t.Code == TestItemOfInsulationStrength.CalibrationItemCode).FirstOrDefault());
        }
        #endregion

        #region 初始化设置
        /// <summary>
        /// Chooses the unit for the device output: the analog output unit when an output signal is
        /// enabled, otherwise the temperature unit of the profile's set points. It then refreshes
        /// the decimal digits.
        /// </summary>
        public override void Initialize()
        {
            //根据配置项，初始化单位
            DigitalThermometerInfo _uutInfo = this.UUTInfo as DigitalThermometerInfo;

            //只有数字显示温度计设置了输出信号时，才使用模拟输出单位
            if (_uutInfo != null && _uutInfo.IsDigitalThermometerOutputEnable)
                DUTOutputSingalUnit = Unit.Parse(_uutInfo.OutputSignal.Unit);
            else
                DUTOutputSingalUnit = TemperatureUnit.Parse(GetSetPointUnit(this.Profile));
            //示值误差和切换点特性的小数位数，根据被检数字显示温度计的分辨力
            
            InitializeDecimalDigits();
        }

        /// <summary>
        /// 初始化校准规程
        /// </summary>
        /// <param name="profile">校准规程</param>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored, which leaves the current Profile and the sub-items
            // unchanged.
            if (profile == null)
                return;

            // Profile is assigned before the sub-items are initialized, so any sub-item that reads
            // it back through this object sees the new profile.
            this.Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Initialize(profile);
        }

        /// <summary>
        /// 根据当前选择的规程，刷新试验数据
        /// </summary>
        /// <param name="profile">校准规程</param>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            // Same null guard as InitilizeProfile, but calls Update on the sub-items instead of
            // Initialize, so they refresh their data for a new temperature profile.
            if (profile == null)
                return;
            this.Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Update(profile);
            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null)
                return;

            var _uutInfo = UUTInfo as DigitalThermometerInfo;
            // Two digit counts are kept: one from the electrical resolution, for the output
            // signal, and one from the temperature resolution. The sub-items then recompute their
            // own digits, so they must run after these are set.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(_uutInfo.ElectricalResolution);
            UUTDecimalDigits_T = DecimalDigitsRound.GetDataDigits(_uutInfo.Resolution);

            
            TestItemOfIndicator.InitializeDecimalDigits();
            TestItemOfSwitch.InitializeDecimalDigits();
        }
        #endregion

        #region 数据计算处理
        /// <summary>
        /// Results are rebuilt from scratch on each call: ClearResultData resets the status and
        /// text, then each failing check adds one line to the message text.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder _strBuilder = new StringBuilder();
            //清除所有结果值、结果状态值、不合格内容
            ClearResultData();

            //计算目视检查
            if (TestItemOfAppearanceCheck?.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // The localized failure heading is followed by the item's own note, and the line
                // is added only when the status is exactly UnPass.
                _strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            //计算示值误差
            TestItemOfIndicator.Calculate(_strBuilder);

            //计算切换点特性
            TestItemOfSwitch.Calculate(_strBuilder);

            //计算功能性试验
            if (TestItemOfFunctionCheck?.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                _strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_FUNCTIONUNQUALIFIED") + TestItemOfFunctionCheck.AdditionalNote);
            }

            //是否判定绝缘电阻
            if (TestItemOfInsulationResistance?.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                _strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
            }

            //绝缘强度
            if (TestItemOfInsulationStrength?.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                _strBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED") + TestItemOfInsulationStrength.AdditionalNote);
            }

            // NoPassContent is empty when nothing failed.
            NoPassContent = _strBuilder.ToString();
            // Items that were not calibrated count as passing. For example, indicator Pass, switch
            // NotCalibration and all four checks Pass gives Pass, while a single InCalibration or
            // UnPass item gives UnPass.
            bool _isPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (_isPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return _isPass;
        }
        #endregion

        #region 判定方法
        /// <summary>
        /// Passes when the value is at most the stated accuracy: with Accuracy 0.5, the value 0.5
        /// passes and 0.6 fails. It returns false when the device info is not temperature info or
        /// has no accuracy.
        /// </summary>
        public bool AngularAdjustmentErrorJudgeMethod(double value)
        {
            TemperatureUUTInfo _uutInfo = this.UUTInfo as TemperatureUUTInfo;
            if (_uutInfo != null && _uutInfo.Accuracy != null)
            {
                return value <= _uutInfo.Accuracy.Value;
            }
            return false;
        }

        /// <summary>
        /// 绝缘电阻的判定方法
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool JudgeInsulationResistance(double value)
        {
            // The limit is inclusive: 20 passes and 19.9 fails, in the MΩ unit the item was built
            // with.
            return value >= 20;
        }
        #endregion

        #region 计算所有设定值
        /// <summary>
        /// Unlike Calculate, this does not clear earlier results and ignores the four simple
        /// checks. It returns true only when both the indication and switch statuses are Pass or
        /// NotCalibration.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            //计算示值误差
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            //计算切换点特性
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            return (TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)
                    && (TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
        }
        #endregion

        #region 回退
        //回退校准
        public override void Clear()
        {
            // Clear and ClearResultData both reset the overall result. Clear erases the measured
            // data of each checked item, while ClearResultData erases only the computed results
            // and leaves the readings in place.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {//清除校准项目数据
                TestItemOfSwitch.ClearData();
            }
        }

        /// <summary>
        /// 清除所有测试项目的结果数据，仅用于试验记录数据的计算方法
        /// </summary>
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Items whose IsCheck is false are left as they are.
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {//清除校准项目数据
                TestItemOfSwitch.ClearResultData();
            }
        }
        #endregion

        #region 校准数据确认
        //校验校准数据的有效性
        public override bool IsValidData()
        {
            //所有校准项目的状态都是“不校准”时，提示需进行校准的提示信息
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;
            //目视检查未通过时，需要重新记录校准数据
            else if (!GetIsVisualTestItemPass())
                return true;

            #region 判断示值误差
            // Indication data is checked before switch data, and the first failure stops the
            // check.
            if (!TestItemOfIndicator.IsValidData())
            {
                return false;
            }
            #endregion

            #region 判断切换点特性
            if (!TestItemOfSwitch.IsValidData())
            {
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 分配假试验数据并更新包含失效点在内的相关全过程数据
        /// </summary>
        public override void AssignmentData()
        {
            // The indicator is filled before the switch item.
            TestItemOfIndicator.AssignmentData();
            TestItemOfSwitch.AssignmentData();
        }

        /// <summary>
        /// 将当测试点Index变化时，自动更改外检和试验试验记录绑定的DataTable的映射
        /// </summary>
        public override void DataMapping()
        {
            // The base mapping runs first, then each item maps its own tables against this object.
            base.DataMapping();

            TestItemOfIndicator.DataMapping(this);
            TestItemOfSwitch.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // Indicator set points may be null and are skipped. Their readings sit in the nested
            // round-trip entries, and each entry is linked separately. Switch set points are
            // linked directly.
            base.UpdateAllSetPointDataReferenceToTestData();
            //赋值示值误差的引用数据
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var _temperatureSetPointData in TestItemOfIndicator.SetPointDatas.Where(t => t != null))
                {
                    if (_temperatureSetPointData.RoundTripSetPointData != null)
                    {
                        foreach (var _roundSetPointData in _temperatureSetPointData.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(_roundSetPointData);
                        }
                    }
                }
            }
            //赋值切换点特性的引用数据
            if (TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null)
            {
                foreach (var _temperatureSetPointData in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(_temperatureSetPointData);
                }
            }
        }
        #endregion

        /// <summary>
        /// Only the FromData and FromRefData sources add values; any other source leaves Datas
        /// unchanged.
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource _dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (_dataSource == TypeAComponentDataSource.FromData)
            {

                // The device's own readings are used here, while the FromRefData branch uses the
                // reference temperature readings.
                var _repeatabiletyDatas = (setPointData as DigitalThermometerSetPointData).UUTData;

                // All is used only as a loop: the lambda always returns true, so every reading is
                // visited.
                _repeatabiletyDatas.All(t =>
                {
                    try
                    {
                        // Each reading is parsed in the set point's unit and converted to the
                        // target unit; for example, 25 °C converted to kelvin becomes 298.15.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // When parsing or conversion throws, the raw value is added unconverted
                        // with its decimal digits, so the number of values still matches the
                        // number of readings.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
            //被检数字显示温度计的参考输入数据
            else if (_dataSource == TypeAComponentDataSource.FromRefData)
            {
                var _repeatabiletyDatas = (setPointData as DigitalThermometerSetPointData).RefTemperatureData;

                _repeatabiletyDatas.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Passes the request to the base overload together with the indication item, which
            // holds the indication readings.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Set-point deviation repeatability comes from the switch item.
            return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Differential-gap repeatability also comes from the switch item.
            return GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }
    }
}
