#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Traceability;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Reference;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Coverage;
using Cal2.DomainModel.Uncertainty.CurveFitting.SupportVariable;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

#endregion Using Directives

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1171_2007TestData : TemperatureTestData
    {
        public JJF1171_2007TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Calibration items must exist before Initialize runs, because InitializeDecimalDigits
            // calls into TestItemOfIndicator.
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }

        #region TestData相關

        /// <summary>
        /// A new collection is built on each get, so adding to or removing from the returned
        /// collection has no lasting effect.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck,
                    this.TestItemOfIndicator
                };
            }
        }

        //測試項目-目視檢驗
        private TestResultItemWithBool _TestItemOfAppearanceCheck;

        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue<TestResultItemWithBool>(ref _TestItemOfAppearanceCheck, value,
                () => TestItemOfAppearanceCheck);
            }
        }

        //測試項目-校正項目-顯示部
        private DigitalThermometerIndicatorTestDataItem _TestItemOfIndicator;

        public DigitalThermometerIndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue<DigitalThermometerIndicatorTestDataItem>(ref _TestItemOfIndicator, value,
                () => TestItemOfIndicator);
            }
        }
        #endregion TestData相關
        #region TestItem相關

        /// <summary>
        /// Only the appearance check counts as a visual item in GetIsVisualTestItemPass.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck,
                };
            }
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> currentCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);
            DigitalThermometerInfo info = UUTInfo as DigitalThermometerInfo;

            #region 測試項目-目視檢驗
            if (this.TestItemOfAppearanceCheck == null)
                this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            this.TestItemOfAppearanceCheck.Initialize(
                currentCalItemsSetting.Where(t => t.Code == this.TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault()
                );
            #endregion 測試項目-目視檢驗
            #region 測試項目-校正項目-顯示部
            if (this.TestItemOfIndicator == null)
                this.TestItemOfIndicator = new DigitalThermometerIndicatorTestDataItem(this);
            // The sub-items are only configured from the settings while the indicator test is
            // checked. Existing sub-items are kept, and only missing ones are created.
            if (this.TestItemOfIndicator.IsCheck)
            {
                if (this.TestItemOfIndicator.TestItemOfReadingError == null)
                    this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };

                // The analog output item is checked and set in calibration only when the device
                // has output enabled. Otherwise it is created in its default state.
                if (this.TestItemOfIndicator.TestItemOfError_AnalogOutput == null)
                {
                    if (info != null && info.IsDigitalThermometerOutputEnable)
                    {
                        this.TestItemOfIndicator.TestItemOfError_AnalogOutput = new TestResultItemWithError("ReadingError")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    }
                    else
                    {
                        this.TestItemOfIndicator.TestItemOfError_AnalogOutput = new TestResultItemWithError("ReadingError");
                    }
                }


                if (this.TestItemOfIndicator.TestItemOfHysteresisError == null)
                    this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // Hysteresis applies only to round-trip runs, so IsRoundTrip is passed as its
                // enable flag.
                this.TestItemOfIndicator.TestItemOfHysteresisError.Initialize(currentCalItemsSetting, this.IsRoundTrip);

                if (this.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput == null)
                    this.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput = new TestResultItemWithError("HysteresisError");
                // Analog output hysteresis and repeatability are configured only when output is
                // enabled. Otherwise they remain freshly constructed.
                if (info != null && info.IsDigitalThermometerOutputEnable)
                {
                    this.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput.Initialize(currentCalItemsSetting, this.IsRoundTrip);
                }


                if (this.TestItemOfIndicator.TestItemOfDataDifference == null)
                    this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // Repeatability needs more than one group of readings, so it is enabled only when
                // Groups > 1.
                this.TestItemOfIndicator.TestItemOfDataDifference.Initialize(currentCalItemsSetting, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);

                if (this.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput == null)
                    this.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput = new TestResultItemWithError("RepeatabilityError");
                if (info != null && info.IsDigitalThermometerOutputEnable)
                {
                    this.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput.Initialize(currentCalItemsSetting, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
                }
            }
            else
            {
                this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");

                this.TestItemOfIndicator.TestItemOfError_AnalogOutput = new TestResultItemWithError("ReadingError");
                this.TestItemOfIndicator.TestItemOfHysteresisError_AnalogOutput = new TestResultItemWithError("HysteresisError");
                this.TestItemOfIndicator.TestItemOfDataDifference_AnalogOutput = new TestResultItemWithError("RepeatabilityError");
            }
            #endregion 測試項目-校正項目-顯示部
        }

        //初始化
        public override void Initialize()
        {
            #region DUT輸出訊號單位
            DigitalThermometerInfo info = UUTInfo as DigitalThermometerInfo;
            // With analog output enabled, DUT values are in the output signal's unit. Otherwise
            // they are in the set point's temperature unit.
            if (info != null && info.IsDigitalThermometerOutputEnable)
                DUTOutputSingalUnit = Unit.Parse(info.OutputSignal.Unit);
            else
                DUTOutputSingalUnit = TemperatureUnit.Parse(TemperatureTestData.GetSetPointUnit(Profile));
            #endregion DUT輸出訊號單位

            InitializeDecimalDigits();
        }

        //初始化特定profile的試驗項目
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves the current profile and items untouched.
            if (profile == null) return;

            this.Profile = profile;
            if (this.TestItemOfIndicator != null)
                this.TestItemOfIndicator.Initialize(profile);
        }

        //更新特定profile的試驗項目
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            // A null profile leaves the current profile and items untouched.
            if (profile == null) return;

            this.Profile = profile;
            TestItemOfIndicator?.Update(profile);
        }

        //初始化校正小數位數
        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null) return;

            DigitalThermometerInfo info = UUTInfo as DigitalThermometerInfo;
            #region DUT的小數位數
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.ElectricalResolution);
            #endregion DUT的小數位數
            #region DUT溫度解析度
            UUTDecimalDigits_T = DecimalDigitsRound.GetDataDigits(info.Resolution);
            #endregion DUT溫度解析度

            TestItemOfIndicator.InitializeDecimalDigits();
        }

        //計算
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Results are cleared first so that failure text and status from an earlier run cannot
            // carry over.
            ClearResultData();

            #region 目視檢查
            if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // The localized failure text is followed by the operator's note on the visual
                // check.
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED")
                    + this.TestItemOfAppearanceCheck.AdditionalNote);
            }
            #endregion 目視檢查

            #region 顯示部
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            #endregion 顯示部

            #region 結果
            NoPassContent = noPassContentStringBuilder.ToString();
            // The record passes only when every test item is Pass or NotCalibration. An item still
            // InCalibration or UnPass fails the whole record.
            bool isPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            #endregion 結果
            return isPass;
        }

        /// <summary>
        /// 判斷誤差相不相合
        /// </summary>
        public bool AngularAdjustmentErrorJudgeMethod(double value)
        {
            TemperatureUUTInfo info = UUTInfo as TemperatureUUTInfo;
            if (info != null && info.Accuracy != null)
            {
                // The value passes when it does not exceed the stated accuracy. A missing
                // accuracy, or info that is not temperature info, always fails.
                return value <= info.Accuracy.Value;
            }
            return false;
        }

        /// <summary>
        /// 判斷絕緣電阻是否不小於20MΩ
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            // The threshold is 20, in the MΩ unit named in the summary. A value of exactly 20
            // passes.
            return value >= 20;
        }
        /// <summary>
        /// 判斷零件是否合格
        /// </summary>
        /// <param name="noPassContentStringBuilder"></param>
        /// <returns></returns>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Only the indicator is evaluated here. The appearance check does not affect this
            // result.
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            return this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Indicator data is cleared only while it is checked. An unchecked indicator's data is
            // left as it is.
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// 依照測試項目狀態判斷此試驗數據是否有效
        /// </summary>
        /// <returns>
        /// 有效則回傳<c>true</c>，否則則回傳<c>false</c>。
        /// </returns>
        public override bool IsValidData()
        {
            // A record where nothing was calibrated is not valid data.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            //可見的TestItems未通過，回true
            if (!GetIsVisualTestItemPass())
                return true;

            if (!this.TestItemOfIndicator.IsValidData())
                return false;

            return true;
        }
        #endregion TestItem相關
        #region 資料相關

        public override void AssignmentData()
        {
            TestItemOfIndicator.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Null set point data and null round-trip lists are skipped. Unchecked indicators
            // contribute no references.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
                foreach (TemperatureDUTSetPointDataFinalResultBase data in TestItemOfIndicator.SetPointDatas)
                {
                    if (data != null && data.RoundTripSetPointData != null)
                        foreach (TemperatureDUTRoundTripSetPointDataBase target in data.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(target);
                        }
                }
        }
        #endregion 資料相關
        #region Calculate

        #region 獲取重複性
        /// <summary>
        /// 獲取指針式儀表指示示值重複性的所需數據容器
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfIndicator);
        }
        /// <summary>
        /// Collects the Type A repeatability samples for one set point. Each sample is converted
        /// from the set point's unit to targetUnit.
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource senderDataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (senderDataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as DigitalThermometerSetPointData).UUTData.All(t =>
                {
                    try
                    {
                        SetPointDataValue dataValue = new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits
                        };
                        Selbera.Domain.PhysicalQuantity quantity = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit);
                        quantity = quantity.ToUnit(targetUnit);
                        dataValue.Value = quantity.Value;
                        Datas.Add(dataValue);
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
            else if (senderDataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as DigitalThermometerSetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        SetPointDataValue dataValue = new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits
                        };
                        Selbera.Domain.PhysicalQuantity quantity = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit);
                        quantity = quantity.ToUnit(targetUnit);
                        dataValue.Value = quantity.Value;
                        Datas.Add(dataValue);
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
        #endregion 獲取重複性
        internal void GetTolerance(ref TemperatureRange toleranceRange)
        {
            DigitalThermometerInfo info = UUTInfo as DigitalThermometerInfo;
            if (info == null)
                return;
            double resolution = info.Resolution;
            // Widens the tolerance band by one display resolution on each side. For example, 10.0
            // to 20.0 with a resolution of 0.1 becomes 9.9 to 20.1, in the same unit. If the
            // device info is not a DigitalThermometerInfo, the range is returned unchanged.
            toleranceRange = new TemperatureRange(toleranceRange.Lower.Value - resolution, toleranceRange.Upper.Value + resolution, toleranceRange.Unit);
        }
        #endregion Calculate
    }
}
