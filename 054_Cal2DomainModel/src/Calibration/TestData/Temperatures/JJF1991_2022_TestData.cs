using System;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using DeleteConfirmPage.Converters;
using Selbera.Domain;
using Selbera.Utils;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles.Pressure;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Pressures;
using Cal2.DomainModel.Temperatures;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData.Pressures;
using Selbera.Global;
using PhysicalQuantity = Selbera.Domain.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// 满足规程<c>JJF1991-2022</c>规定的热电偶类型的温度校验数据。
    /// </summary>
    [Serializable]
    public class JJF1991_2022_TestData : TemperatureTestData
    {
        /// <summary>
        /// 初始化 <see cref="JJF1991_2022_TestData"/> 的新实例。
        /// </summary>
        /// <param name="uutInfo">
        /// 被校器具信息。
        /// </param>
        /// <param name="profile">
        /// 校准规范。
        /// </param>
        /// <param name="calItemsSetting">
        /// 校准项目配置。
        /// </param>
        public JJF1991_2022_TestData(
            UUTBaseInfo uutInfo,
            CalibrationProfileBase profile,
            ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // The sub-items must exist before Initialize runs, because InitializeDecimalDigits
            // calls into TestItemOfIndicator without a null check.
            this.InitialCalibrationItems(calItemsSetting);
            this.Initialize();
        }

        #region IProductTestData

        /// <summary>
        /// 取得特定产品类型校准项目的校准数据项集合。
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            // A new collection is built on every get, so adding to or removing from the result
            // does not change the record. The order sets the order of the items in the verdict.
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck,
                    this.TestItemOfInsulationResistance,
                    this.TestItemOfIndicator,
                };
            }
        }

        /// <summary>
        /// 取得目测项校准数据项集合。
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            // Only the visual checks are listed here, without the indicator item;
            // GetIsVisualTestItemPass in IsValidData draws on them.
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck,
                    this.TestItemOfInsulationResistance,
                };
            }
        }

        /// <summary>
        /// 被校器具外观检查的数据项。
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }

            set
            {
                this.SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => this.TestItemOfAppearanceCheck);
            }
        }

        /// <summary>
        /// 被校器具绝缘电阻的数据项。
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get
            {
                return _TestItemOfInsulationResistance;
            }

            set
            {
                this.SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => this.TestItemOfInsulationResistance);
            }
        }

        /// <summary>
        /// 取得示值的校准数据项。
        /// </summary>
        public JJF1991_2022_IndicatorTestDataItem TestItemOfIndicator
        {
            get
            {
                return _TestItemOfIndicator;
            }

            set
            {
                this.SetPropertyValue(ref _TestItemOfIndicator, value, () => this.TestItemOfIndicator);
            }
        }

        /// <summary>
        /// 由校准项目的配置初始化校准数据项。
        /// </summary>
        /// <param name="calItemsSetting">
        /// 校准项目的配置。
        /// </param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var allCalItemsSetting = this.GetCurrentCalItemsSetting(calItemsSetting);
            if (this.TestItemOfAppearanceCheck == null)
                this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            this.TestItemOfAppearanceCheck.Initialize(allCalItemsSetting.Where(t => t.Code == this.TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            if (this.TestItemOfInsulationResistance == null)
            {
                // The item is created only once, so an existing item keeps its data when this
                // method runs again. JudgeInsulationResistance passes a reading of at least 100
                // MΩ: 100 passes and 99.9 fails.
                this.TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE, JudgeInsulationResistance);

            }
            // Insulation resistance is checked only for sheathed thermocouples. Any other type, or
            // a missing UUTInfo, marks it NotCalibration, so Calculate and IsValidData treat it as
            // neutral rather than failed.
            if (this.UUTInfo != null && (this.UUTInfo as CheapMetalTCInfo).CheapMetalType == CheapMetalTCType.Sheathed)
            {
                // Settings are applied only in the sheathed branch. The item is still created for
                // other types so that TestItems never holds a null entry.
                this.TestItemOfInsulationResistance.Initialize(allCalItemsSetting.Where(t => t.Code == this.TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
                this.TestItemOfInsulationResistance.IsCheck = true;
            }
            else
            {
                this.TestItemOfInsulationResistance.TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
                this.TestItemOfInsulationResistance.IsCheck = false;
            }

            if (this.TestItemOfIndicator == null)
                this.TestItemOfIndicator = new JJF1991_2022_IndicatorTestDataItem(this);
            // Reading, hysteresis and data-difference sub-items are created only when the
            // indicator item is checked. Each is created only if it is missing, which keeps data
            // that was already entered.
            if (this.TestItemOfIndicator.IsCheck)
            {
                if (this.TestItemOfIndicator.TestItemOfReadingError == null)
                    this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };

                if (this.TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis error is only meaningful for round-trip runs. Without a round
                    // trip, the item is still created but keeps its constructor defaults, so it is
                    // not switched on here.
                    if (this.IsRoundTrip)
                        this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    else
                        this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                if (this.TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference compares groups, so it is switched on only when the profile
                    // has two or more groups. With one group the item exists but stays at its
                    // defaults.
                    if (this.TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    else
                        this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
        }

        /// <summary>
        /// 初始化小数位数设置。
        /// </summary>
        public override void Initialize()
        {
            this.InitializeDecimalDigits();
        }

        /// <summary>
        /// 根据校准规范初始化<see cref="TestData"/>对象。
        /// </summary>
        /// <param name="profile">
        /// 校准规范。
        /// </param>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored and the current profile is kept.
            if (profile == null) return;
            this.Profile = profile;

            if (this.TestItemOfIndicator != null)
                this.TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// 根据校准规范更新<see cref="TestData"/>对象。
        /// </summary>
        /// <param name="profile">
        /// 校准规范。
        /// </param>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;
            this.Profile = profile;

            // The indicator may still be null at this point, so the update is skipped in that
            // case.
            this.TestItemOfIndicator?.Update(profile);
        }

        /// <summary>
        /// 设置所有校准设定点及误差数值保留小数点后的位数。
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            // Without UUT information the decimal digits keep their current values.
            if (this.UUTInfo == null) return;
            var uut = this.UUTInfo as CheapMetalTCInfo;
            // The resolutions are cast to int, which truncates any fractional part. For example,
            // 2.9 becomes 2 digits.
            this.UUTDecimalDigits = (int)uut.ElectricalResolution;
            this.UUTDecimalDigits_T = (int)uut.Resolution;
            this.TestItemOfIndicator.InitializeDecimalDigits();
        }

        /// <summary>
        /// 计算所有测试项的评定结论。
        /// </summary>
        /// <returns>是否全部合格。</returns>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();

            // Results from earlier runs are cleared first, so failure text and verdicts from a
            // previous calculation are not carried into this one.
            ClearResultData();
            // Each failed item adds one line to the failure list, made of the localized label
            // followed by that item's note.
            if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + this.TestItemOfAppearanceCheck.AdditionalNote);
            }

            if (this.TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + this.TestItemOfInsulationResistance.AdditionalNote);
            }

            // The indicator item appends its own failure lines to the same builder, so they follow
            // the visual-check lines.
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            this.NoPassContent = noPassContentStringBuilder.ToString();
            // An item counts toward a pass only if it is Pass or NotCalibration. An item still
            // InCalibration or UnPass makes the whole record UnPass. For example, an appearance
            // check that is Pass, a non-sheathed insulation item (NotCalibration) and an indicator
            // that is Pass give an overall Pass.
            bool isValid = this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isValid)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isValid;
        }

        /// <summary>
        /// Only the indicator item is recalculated here. The visual items and the overall
        /// TestResult are left as they are.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            // Here, as in Calculate, NotCalibration counts as acceptable.
            return ((this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration));
        }

        /// <summary>
        /// The threshold is in MΩ, the unit given to the item when it is created.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return value >= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE;
        }

        /// <summary>
        /// 清除所有实测值。
        /// </summary>
        public override void Clear()
        {
            // Only the indicator's measured data is cleared. The visual items keep their status
            // and notes.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            if (this.TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// 清除所有结论和实测值。
        /// </summary>
        public override void ClearResultData()
        {
            // This clears the indicator's conclusions along with its data. The visual item
            // statuses are left in place, because they are entered by hand and are read again in
            // Calculate.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            if (this.TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// 取得数据是否有效。
        /// </summary>
        /// <returns>数据是否有效。</returns>
        public override bool IsValidData()
        {
            // A record in which every item is NotCalibration holds nothing to report, so it is
            // invalid.
            if (this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            else if (!this.GetIsVisualTestItemPass())
                return true;

            if (!this.TestItemOfIndicator.IsValidData())
                return false;

            return true;
        }

        /// <summary>
        /// 分配测试数据。
        /// </summary>
        public override void AssignmentData()
        {
            this.TestItemOfIndicator.AssignmentData();
        }

        /// <summary>
        /// 数据映射
        /// </summary>
        public override void DataMapping()
        {
            base.DataMapping();

            this.TestItemOfIndicator.DataMapping(this);
        }

        /// <summary>
        /// 引用所有测试数据项的数据参考。
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // The setpoint data of each round trip is linked back to this record only when the
            // indicator is checked. Null setpoints and null round-trip lists are skipped.
            if (this.TestItemOfIndicator.IsCheck)
            {
                if (this.TestItemOfIndicator.SetPointDatas != null)
                    foreach (var item in this.TestItemOfIndicator.SetPointDatas)
                    {
                        if (item != null)
                        {
                            if (item.RoundTripSetPointData != null)
                                foreach (var roundTrip in item.RoundTripSetPointData)
                                {
                                    this.UpdateSetPointDataReferenceToTestData(roundTrip);
                                }
                        }
                    }
            }
        }

        /// <summary>
        /// 取得单台信息不确定度报告【2.7.2】Part3内[3.1]数据来源A分量回复器具产生的不确定度的重复性数据表。
        /// </summary>
        /// <param name="setpoint">
        /// 标准器或被校表的“设定点”或“校准点”数值。
        /// </param>
        /// <param name="setpointUnit">
        /// “设定点”或“校准点”数值的单位。
        /// </param>
        /// <param name="uncertaintyUnit">
        /// 不确定度的单位。
        /// </param>
        /// <param name="setpointIndex">
        /// 传入的设定点所在的设定点列表index。
        /// <remarks>
        /// 某些情况要区分设定点列表(如压力校准模块压力被校表的上行、下行列表，压力标准器具有上行列表、中间列表、下行列表、反向表)，设定点为0时，在列表中无法区分。
        /// </remarks>
        /// </param>
        /// <param name="dataSourceTypeID">
        /// 数据来源[A2]。
        /// </param>
        /// <returns>
        /// [2.7.2] Part3 内[3.1] 数据来源A分量回 复器具产生的不确定度的重复性数据表。
        /// </returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return this.GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfIndicator);
        }

        /// <summary> 
        /// 温度的重复性T数据。
        /// </summary>
        /// <param name="dataSourceTypeID">区分A分量的数据来源类型。</param>
        /// <param name="setPointData">设定点数据。</param>
        /// <param name="Datas">测试数据。</param>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // Only FromData and FromRefData add values. Any other source leaves Datas unchanged.
            var sourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (sourceType == TypeAComponentDataSource.FromData)
            {
                ((setPointData as TCSetPointDataBase).UUTTemperatureData).All(t =>
                {
                    try
                    {
                        // UUT temperatures are read in the unit of the setpoint and converted to
                        // targetUnit. For example, a reading of 100 with a °C setpoint and a K
                        // target gives 373.15.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = (PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit)).ToUnit(targetUnit).Value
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
                    // Returning false here would stop All at the first reading.
                    return true;
                });
            }
            else if (sourceType == TypeAComponentDataSource.FromRefData)
            {
                ((setPointData as TCSetPointDataBase).RefTemperatureData).All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = (PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit)).ToUnit(targetUnit).Value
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

        /// <summary> 
        /// EMF的重复性E数据。
        /// </summary>
        /// <param name="dataSourceTypeID">区分A分量的数据来源类型。</param>
        /// <param name="setPointData">设定点数据。</param>
        /// <param name="Datas">测试数据。</param>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            var sourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (sourceType == TypeAComponentDataSource.FromData)
            {
                ((setPointData as TCSetPointDataBase).UUTData).All(t =>
                {
                    try
                    {
                        // EMF readings of the UUT are parsed in the UUT output signal unit and
                        // then converted to targetUnit.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = (PhysicalQuantity.Parse(t.Value, this.DUTOutputSingalUnitString)).ToUnit(targetUnit).Value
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
            else if (sourceType == TypeAComponentDataSource.FromRefData)
            {
                ((setPointData as TCSetPointDataBase).RefData).All(t =>
                {
                    try
                    {
                        // Reference EMF readings are parsed in the setpoint's nominal reference
                        // unit, not in the UUT output unit.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = (PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString)).ToUnit(targetUnit).Value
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

        #endregion IProductTestData

        #region Fields

        /// <summary>
        /// The minimum insulation resistance, in MΩ, that JudgeInsulationResistance accepts.
        /// </summary>
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE = 100;

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private TestResultItemWithValue _TestItemOfInsulationResistance;

        private JJF1991_2022_IndicatorTestDataItem _TestItemOfIndicator;

        #endregion Fields
    }
}
