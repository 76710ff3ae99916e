/*
 * Builds and evaluates the calibration record for a dial pressure gauge. It lays out per-point,
 * per-cycle readings from the measurement profile, adds a list of electric contact switch points
 * when the instrument type id is 100105, checks that the entered data is complete, and turns the
 * results into pass or fail statuses. Initialize clears old state, derives decimal digits from the
 * gauge resolution, then calls InitilizeProfile and InitilizeGroupedTestDataList in that order, so
 * the collections exist before they are grouped. Calculate gets its pass status through
 * SetIsCalibrationDataPass, which depends on IsValidData. The electric contact result properties
 * build their own display strings with the range unit whenever they are assigned.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Core.Services;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// ISO17025 表盘压力表检定数据
    /// </summary>
    public partial class ISO17025_DialPressureGauge_TestData : TestDataBase
    {
        /// <summary>
        /// 电接点压力表的被检仪器类型编号
        /// </summary>
        private const int ElectricContactPressureGaugeTypeId = 100105;
        /// <summary>
        /// 是否区分上下限
        /// </summary>
        public bool IsDifferentiatedUpperOrLowerLimit
        {
            get
            {
                return _IsDifferentiatedUpperOrLowerLimit;
            }
            set
            {
                SetPropertyValue(ref _IsDifferentiatedUpperOrLowerLimit, value, () => IsDifferentiatedUpperOrLowerLimit);
            }
        }
        /// <summary>
        /// 电接点压力表检定数据
        /// </summary>
        public ObservableCollection<ElectricContactPressureGaugeSetPointData> ElectricContactPressureData
        {
            get { return _ElectricContactPressureData; }
            set { SetPropertyValue(ref _ElectricContactPressureData, value, "ElectricContactPressureData"); }
        }
        /// <summary>
        /// 选择的电接点压力表检定数据
        /// </summary>
        public ElectricContactPressureGaugeSetPointData SelectedElectricContactData
        {
            get { return _SelectedElectricContactData; }
            set { SetPropertyValue(ref _SelectedElectricContactData, value, "SelectedElectricContactData"); }
        }
        /// <summary>
        /// 最大切换动作值偏差
        /// [JJF1707 5.6.2 3.3.2]
        /// </summary>
        public double MaxElectricContactSetPointDeviation
        {
            get { return _MaxElectricContactSetPointDeviation; }
            set
            {
                // NaN means no result yet: both display strings become a slash instead of a
                // number. Clear relies on this when it resets the property.
                if (Double.IsNaN(value))
                {
                    this.MaxElectricContactSetPointDeviationStr = "/";
                    this.MaxElectricContactSetPointDeviationPercentStr = "/";
                }
                else
                {
                    var uutInfo = UUTInfo as PressureGaugeInfo;
                    // The deviation is formatted with GetBindingValueWithPlusSign, while the
                    // differential gap below uses GetBindingValue. Both use ReferenceDecimalDigits
                    // and the gauge range unit.
                    MaxElectricContactSetPointDeviationStr = GetBindingValueWithPlusSign(value,
                                                                                                  ReferenceDecimalDigits,
                                                                                                  uutInfo.Range.Unit.ToString());
                    // Percent of span is value / |Up - Down| * 100, formatted to two decimals with
                    // a % suffix. For example, 0.05 on a 0 to 1.6 range gives 3.125 before
                    // formatting. Math.Abs makes the result independent of which range end is
                    // larger.
                    MaxElectricContactSetPointDeviationPercentStr = DecimalDigitsRound.GetBindingValue((value / Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 100),2,"%");
                }
                // The display strings are updated before the backing value and its change
                // notification, so a listener reacting to this property already sees matching
                // text.
                SetPropertyValue(ref _MaxElectricContactSetPointDeviation, value, () => MaxElectricContactSetPointDeviation);

                
            }
        }
        /// <summary>
        /// 带单位的最大切换动作值偏差
        /// </summary>
        public string MaxElectricContactSetPointDeviationStr
        {
            get { return _MaxElectricContactSetPointDeviationStr; }
            set { SetPropertyValue(ref _MaxElectricContactSetPointDeviationStr, value, () => MaxElectricContactSetPointDeviationStr); }
        }
        /// <summary>
        /// 带单位的最大切换动作值偏差百分数（以量程为基准）
        /// </summary>
        public string MaxElectricContactSetPointDeviationPercentStr
        {
            get { return _MaxElectricContactSetPointDeviationPercentStr; }
            set { SetPropertyValue(ref _MaxElectricContactSetPointDeviationPercentStr, value, () => MaxElectricContactSetPointDeviationPercentStr); }
        }
        /// <summary>
        /// 最大切换差
        /// [JJF1707 5.6.2 3.3.2]
        /// </summary>
        public double MaxElectricContactDifferentialGap
        {
            get { return _MaxElectricContactDifferentialGap; }
            set
            {
                if (Double.IsNaN(value))
                {
                    this.MaxElectricContactDifferentialGapStr = "/";
                    this.MaxElectricContactDifferentialGapPercentStr = "/";
                }
                else
                {
                    var uutInfo = UUTInfo as PressureGaugeInfo;
                    MaxElectricContactDifferentialGapStr = DecimalDigitsRound.GetBindingValue(value,
                                                                                              ReferenceDecimalDigits,
                                                                                              uutInfo.Range.Unit.ToString());
                    // Same span-based percentage as the set point deviation, but without the
                    // explicit sign formatting.
                    MaxElectricContactDifferentialGapPercentStr = DecimalDigitsRound.GetBindingValue(( value/ Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P) * 100),2,"%");
                }
                SetPropertyValue(ref _MaxElectricContactDifferentialGap, value, () => MaxElectricContactDifferentialGap);
                
            }
        }
        /// <summary>
        /// 带单位的最大切换差
        /// </summary>
        public string MaxElectricContactDifferentialGapStr
        {
            get { return _MaxElectricContactDifferentialGapStr; }
            set { SetPropertyValue(ref _MaxElectricContactDifferentialGapStr, value, () => MaxElectricContactDifferentialGapStr); }
        }
        /// <summary>
        /// 带单位的最大切换差百分数（以量程为基准）
        /// </summary>
        public string MaxElectricContactDifferentialGapPercentStr
        {
            get { return _MaxElectricContactDifferentialGapPercentStr; }
            set { SetPropertyValue(ref _MaxElectricContactDifferentialGapPercentStr, value, () => MaxElectricContactDifferentialGapPercentStr); }
        }
        /// <summary>
        /// 最大切换动作值允差
        /// [JJF1707 5.6.2 3.3.2]
        /// </summary>
        public double ToleranceOfElectricContactSetPointDeviation
        {
            get { return _ToleranceOfElectricContactSetPointDeviation; }
            set
            {
                if (Double.IsNaN(value))
                    this.ToleranceOfElectricContactSetPointDeviationStr = "/";
                else
                {
                    var uutInfo = UUTInfo as PressureGaugeInfo;
                    // The tolerance is shown as ± plus the value padded with trailing zeros to
                    // ReferenceDecimalDigits, then the unit. For example, 0.04 with three digits
                    // is shown as ±0.040 followed by the unit.
                    ToleranceOfElectricContactSetPointDeviationStr =
                        string.Format("±{0}{1}",
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(value, ReferenceDecimalDigits),
                            uutInfo.Range.Unit);
                }
                SetPropertyValue(ref _ToleranceOfElectricContactSetPointDeviation, value, () => ToleranceOfElectricContactSetPointDeviation);
            }
        }
        /// <summary>
        /// 最大切换动作值允多，在非全自动时使用
        /// </summary>
        public double ToleranceOfElectricContactSetPointDeviationMegnetic
        {
            get { return _ToleranceOfElectricContactSetPointDeviationMegnetic; }
            set
            {
                // This setter writes the same display string as
                // ToleranceOfElectricContactSetPointDeviation, including the slash on NaN.
                // Whichever of the two setters runs last decides the shown text.
                if (Double.IsNaN(value))
                    this.ToleranceOfElectricContactSetPointDeviationStr = "/";
                else
                {
                    var uutInfo = UUTInfo as PressureGaugeInfo;
                    // The range form runs from this value to the current
                    // ToleranceOfElectricContactSetPointDeviation. For example, 0.02 and 0.04 with
                    // three digits give ±0.020~±0.040 plus the unit. Set the other tolerance
                    // first, or the range shows its old value and a later assignment to it
                    // replaces the range text.
                    ToleranceOfElectricContactSetPointDeviationStr =
                        string.Format("±{0}~±{1}{2}",
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(value, ReferenceDecimalDigits),
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfElectricContactSetPointDeviation, ReferenceDecimalDigits),
                            uutInfo.Range.Unit);
                }
                SetPropertyValue(ref _ToleranceOfElectricContactSetPointDeviationMegnetic, value, () => ToleranceOfElectricContactSetPointDeviationMegnetic);
            }
        }
        /// <summary>
        /// 带单位的动作值切换偏差允差
        /// </summary>
        public string ToleranceOfElectricContactSetPointDeviationStr
        {
            get { return _ToleranceOfElectricContactSetPointDeviationStr; }
            set { SetPropertyValue(ref _ToleranceOfElectricContactSetPointDeviationStr, value, () => ToleranceOfElectricContactSetPointDeviationStr); }
        }
        /// <summary>
        /// 最大切换差允差
        /// [JJF1707 5.6.2 3.3.2]
        /// </summary>
        public double ToleranceOfElectricContactDifferentialGap
        {
            get { return _ToleranceOfElectricContactDifferentialGap; }
            set
            {
                if (Double.IsNaN(value))
                    this.ToleranceOfElectricContactDifferentialGapStr = "/";
                else
                {
                    var uutInfo = UUTInfo as PressureGaugeInfo;
                    // The differential gap tolerance is shown without a ± sign, only the
                    // zero-padded value and unit.
                    ToleranceOfElectricContactDifferentialGapStr = string.Format("{0}{1}",
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(value, ReferenceDecimalDigits),
                                                                                 uutInfo.Range.Unit);
                }
                SetPropertyValue(ref _ToleranceOfElectricContactDifferentialGap, value, () => ToleranceOfElectricContactDifferentialGap);
                
            }
        }
        /// <summary>
        /// 带单位的切换差允差
        /// </summary>
        public string ToleranceOfElectricContactDifferentialGapStr
        {
            get { return _ToleranceOfElectricContactDifferentialGapStr; }
            set { SetPropertyValue(ref _ToleranceOfElectricContactDifferentialGapStr, value, () => ToleranceOfElectricContactDifferentialGapStr); }
        }
        /// <summary>
        /// 以升压上升趋势开始的指示误差测试项是否判定合格
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set { SetPropertyValue(ref _IsReadingErrorPass, value, () => IsReadingErrorPass); }
        }
        /// <summary>
        /// 轻敲变动性测试项是否判定合格
        /// </summary>
        public bool IsTappedErrorPass
        {
            get { return _IsTappedErrorPass; }
            set { SetPropertyValue(ref _IsTappedErrorPass, value, () => IsTappedErrorPass); }
        }
        /// <summary>
        /// 回程误差测试项是否判定合格
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { SetPropertyValue(ref _IsHysteresisErrorPass, value, () => IsHysteresisErrorPass); }
        }
        /// <summary>
        /// 检定数据是否合格
        /// </summary>
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set { SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass"); }
        }
        /// <summary>
        /// 检定数据是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set { SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus",true); }
        }

        /// <summary>
        /// 整理检定数据是否有效的标识
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            // Pass flags are combined only for complete data. Otherwise IsCalibrationDataPass
            // keeps its previous value and only the status drops back to InCalibration.
            if (IsValidData())
            {
                //计算并整理各测试项合格状态
                IsCalibrationDataPass = IsHysteresisErrorPass && IsTappedErrorPass && IsReadingErrorPass;
                //变更整体测试数据合格状态
                if (IsCalibrationDataPass)
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
                else
                    IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            else
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.InCalibration;
        }


        /// <summary>
        /// 初始化检定数据
        /// </summary>
        public override void Initialize()
        {
            // Clear runs first, so old results are reset even when there is no UUT information and
            // the method returns early.
            Clear();
            if (UUTInfo == null)
                return;
            // Every Initialize overwrites the gauge's EstimatedAccuracy with the global default,
            // so a value set on the gauge beforehand does not survive.
            var uut = UUTInfo as DialPressureGaugeInfo;
            //不考虑有效的情况处理。。。
            uut.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            // Resolution times estimated accuracy is rounded to seven places before counting
            // digits. This removes floating-point noise that would otherwise inflate the digit
            // count of the product.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uut.Resolution * uut.EstimatedAccuracy, 7));

            //重现性的位数为分辨力的位数+1
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            // Order matters: InitilizeProfile creates PressureData, and the grouping step returns
            // early without it.
            InitilizeProfile();
            InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// 根据测量方案初始化数据信息
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue = true)
        {
            //根据检定的方式,设置数据进位方式和数据是否有小数位
            var pressProfile = Profile as PressureCalibrationProfile;
            if (pressProfile != null)
            {
                // Standard targeting and DUT targeting with fix use DUT error rounding, and plain
                // DUT targeting uses reference rounding. Any other method, or a profile that is
                // not a pressure profile, leaves ErrorRoundMethod at its previous value.
                if (pressProfile.CalibrationMethod == PressureCalibrationMethod.StandardTargeting ||
                    pressProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                    ErrorRoundMethod = ErrorRoundingMethod.DUTErrorRound;               //表尾数进位
                else if (pressProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                    ErrorRoundMethod = ErrorRoundingMethod.RefErrorRound;               //对准单位进位
            }
            InitialCalibrationItemsByProfile();

            //检定项初始化
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // New collections replace the old ones, so readings entered before this call are
            // dropped rather than merged.
            PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();

            //最终结果保存
            PressureDataFinalResult = new ObservableCollection<DialPressureGaugeSetPointFinalResult>();

            if (Profile != null && Profile.Points != null)
            {
                // One record is created per point per cycle. For example, 5 points and 3 cycles
                // give 15 PressureData records and 5 final result items, each holding 3 of them.
                // SequenceNumber is j + 1 and is shared by all cycles of a point, while CycleIndex
                // tells them apart.
                for (int j = 0; j < Profile.Points.Count; j++)
                {
                    //最终结果
                    var finalResulItem = new DialPressureGaugeSetPointFinalResult();
                    //初始化检定数据
                    for (int i = 0; i < Profile.Cycles; i++)
                    {
                        var calData = new RoundTripDialPressureGaugeSetPointData();
                        //测方案需要获取到其他的一些数据，因此，需要保存相应的接口
                        calData.TestData = this;
                        calData.CycleIndex = i;
                        calData.SequenceNumber = j + 1;
                        calData.SetPoint = Profile.Points[j].SetPoint;
                        // When isInitilizeRefValue is false, the reference values are left as the
                        // new record sets them. A caller can then rebuild the layout without
                        // seeding standard readings from the set point.
                        if (isInitilizeRefValue)
                        {
                            calData.AscRefValue = Profile.Points[j].SetPoint;
                            calData.AscNotTappedRefValue = Profile.Points[j].SetPoint;      //未轻敲标准器示值
                            // One-way profiles have no descending run, so the descending reference
                            // values are NaN instead of the set point.
                            if (Profile != null && Profile.DivisionMethod == CalibrationPoint.CalibrationPointDivisionMethod.OneWay)
                            {
                                calData.DescRefValue = Double.NaN;
                                calData.DescNotTappedRefValue = Double.NaN;
                            }
                            else
                            {
                                calData.DescRefValue = Profile.Points[j].SetPoint;
                                calData.DescNotTappedRefValue = Profile.Points[j].SetPoint;
                            }

                        }
                        // All cycles of a point share one CalibrationPoint object, and the final
                        // result item holds the same record objects as PressureData. Changes made
                        // through either collection show in the other.
                        calData.CalibrationPoint = Profile.Points[j];
                        //汇总数据到最终结果中
                        finalResulItem.SetPointDataList.Add(calData);
                        PressureData.Add(calData);
                    }

                    finalResulItem.SetPoint = Profile.Points[j].SetPoint;
                    finalResulItem.CalibrationPoint = Profile.Points[j];
                    PressureDataFinalResult.Add(finalResulItem);
                }
                

                // The sequence comes from PressureData, so RoundSetPoint receives each calibration
                // point once per cycle.
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);
                SequencingService.SetCollectionSequence(PressureDataFinalResult);



                // Hysteresis is shown only when the profile has a descending run, that is, when
                // the division method is not one-way.
                IsShowHysteresis = Profile.DivisionMethod != CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
            }
            // Only the electric contact type id gets switch point records. Every other type has
            // ElectricContactPressureData set to null, which Clear and IsValidData guard against.
            if (UUTInfo.UUTType.UUTTypeID == ElectricContactPressureGaugeTypeId)
            {
                InitilizeEProfile();
            }
            else
                this.ElectricContactPressureData = null;
        }

        /// <summary>
        /// Builds the switch point records from the profile's lower set points and, in
        /// three-adjustment mode, from its upper-limit set points. Each lower record at an index is
        /// followed by the upper record at the same index, and numbering is consecutive: two points
        /// of each kind give lower 1, upper 2, lower 3, upper 4.
        /// </summary>
        public void InitilizeEProfile()
        {
            // If the profile is not an electric contact profile, IsDifferentiatedUpperOrLowerLimit
            // keeps its previous value and the new collection stays empty.
            var profile = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
            if (profile != null)
                IsDifferentiatedUpperOrLowerLimit = profile.ElectricContactAdjustType ==
                                                    ElectricContactPressureGaugeAdjustType.ThreeAdjustment;

            //电接点压力表检定数据
            this.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
            if (profile != null && profile.ElectricContactSetPoints != null && profile.ElectricContactUpperLimitSetPoints != null)
            {
                int sequenceNumber = 1;
                // The loop runs ElectricContactSetPointNumber times. The count checks skip indices
                // past the end of either list, so a number of 3 with only 2 lower set points
                // yields 2 lower records.
                for (int i = 0; i < profile.ElectricContactSetPointNumber; i++)
                {
                    if (profile.ElectricContactSetPoints.Count - 1 >= i)
                    {
                        var item = new ElectricContactPressureGaugeSetPointData();
                        item.TestData = this;
                        item.CalibrationPoint = profile.ElectricContactSetPoints[i];
                        item.SequenceNumber = sequenceNumber++;
                        item.IsUpperLimitSetPoint = false;
                        ElectricContactPressureData.Add(item);

                    }
                    // Upper-limit records are added only in three-adjustment mode, even when
                    // upper-limit set points exist.
                    if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        if (profile.ElectricContactUpperLimitSetPoints.Count - 1 >= i)
                        {
                            var item = new ElectricContactPressureGaugeSetPointData();
                            item.TestData = this;
                            item.CalibrationPoint = profile.ElectricContactUpperLimitSetPoints[i];
                            item.SequenceNumber = sequenceNumber++;
                            item.IsUpperLimitSetPoint = true;
                            ElectricContactPressureData.Add(item);
                        }
                    }
                }
            }
        }

        public void InitilizeGroupedTestDataList()
        {
            // A null PressureData leaves GroupedTestDataList as it was.
            if (PressureData == null)
                return;
            // Groups the records by the property named CycleNumber through the base helper.
            GroupedTestDataList = CreateGroupedTestDataList(PressureData, "CycleNumber");
        }


        public override void Clear()
        {
            // Resets results but keeps every collection and its layout. Each record only clears
            // its own readings.
            this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // The pressure results are reset to NaN so that items not computed later stay empty.
            MaxReadingError = MaxTappedChanges = MaxHysteresisError = double.NaN;
            ToleranceOfReading = ToleranceOfTappedChanges = ToleranceOfHysteresisError = double.NaN;
            if (PressureData != null)
            {
                foreach (var pressure in PressureData)
                {
                    pressure.ClearTestData();
                }
            }

            // Chained assignment runs right to left, so
            // ToleranceOfElectricContactSetPointDeviation is assigned first and
            // MaxElectricContactDifferentialGap last. Each setter receives NaN and writes a slash
            // into its display strings, including the shared tolerance string.
            MaxElectricContactDifferentialGap = ToleranceOfElectricContactSetPointDeviationMegnetic = MaxElectricContactSetPointDeviation =
                ToleranceOfElectricContactDifferentialGap = ToleranceOfElectricContactSetPointDeviation = double.NaN;
            SelectedElectricContactData = null;
            if (ElectricContactPressureData != null)
            {
                foreach (var data in ElectricContactPressureData)
                {
                    data.ClearTestData();
                }
            }
            if (PressureDataFinalResult != null)
            {
                foreach (var finalResult in PressureDataFinalResult)
                {
                    finalResult.ClearTestData();
                }
            }
        }


        #region AbstractTestData implements

        /// <summary>
        /// 整理数据完整性
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Validity fails at once when every item is NotCalibration. This includes an empty
            // TestItemStatusList, because 0 equals 0.
            bool result = true;
            var notCalibrationItemsCount =
                        TestItemStatusList.Count(
                            status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (TestItemStatusList.Count == notCalibrationItemsCount)
                return false;
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (PressureData != null && PressureData.Count > 0)
                {
                    foreach (var data in PressureData)
                    {
                        // Each record is pointed back at this instance before its own check, and
                        // the first incomplete record ends the scan with false.
                        data.TestData = this;
                        if (!data.ValidData())
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else
                    return false;
            }

            //电接点压力表指示误差
            var profile = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
            // Switch point records count toward validity only for the electric contact type with
            // an electric contact profile where the pressure item is disabled and the contact item
            // is enabled. In every other case they do not affect the result.
            if (UUTInfo.UUTType.UUTTypeID == ElectricContactPressureGaugeTypeId &&
                profile != null && profile.EnablePressureTestItem == false &&
                profile.EnableElectricContactPointTestItem == true)
            {
                if (TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // An empty or null switch point list makes the data invalid while the contact
                    // item is still active.
                    if (ElectricContactPressureData != null && ElectricContactPressureData.Count > 0)
                    {
                        //使用共享数据计算和保证完整检定数据
                        if (UUTInfo.UUTType != null && UUTInfo.UUTType.UUTTypeID == ElectricContactPressureGaugeTypeId)
                        {
                            foreach (var data in ElectricContactPressureData)
                            {
                                if (!data.ValidData())
                                {
                                    result = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                        return false;
                }
            }
            return result;
        }

        /// <summary>
        /// 计算检定结果值
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            StringBuilder noPassInfo = new StringBuilder();
            // Results are cleared before recomputation, so an item skipped below keeps NaN and a
            // slash rather than a stale number.
            MaxTappedChanges = MaxHysteresisError = MaxReadingError = double.NaN;
            ToleranceOfHysteresisError = ToleranceOfTappedChanges = ToleranceOfReading = double.NaN;

            //计算每个数据的值
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Set point failures are added with a line break, while the electric contact text
                // below is appended without one.
                noPassInfo.AppendLine(CalculateAllSetpoints());
            }

            //计算电接点压力表数据
            if (UUTInfo.UUTType != null &&
                UUTInfo.UUTType.UUTTypeID == ElectricContactPressureGaugeTypeId)
            {
                if (Profile != null && Profile is ElectricContactPressureGaugeCalibrationProfile)
                {
                    // When the profile disables the contact item, its status is forced to
                    // NotCalibration, so it cannot cause the overall result to fail.
                    if (!(Profile as ElectricContactPressureGaugeCalibrationProfile).EnableElectricContactPointTestItem)
                    {
                        this.TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }

                if (TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    noPassInfo.Append(CalculateAllElectricContactSetpoints());
                }
            }

            //获取是否是合格，整理不合格的报告数据
            SetIsCalibrationDataPass();

            // The overall result passes only if every status is Pass or NotCalibration. An empty
            // status list passes, because All is true for no elements.
            NoPassContent = noPassInfo.ToString();
            //整体判定是否合格
            var result = TestItemStatusList.All((b =>
                                                 b == CalibrationRecordTestItemStatus.Pass ||
                                                 b == CalibrationRecordTestItemStatus.NotCalibration));
            if (result)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
                TestResult = CalibrationRecordTestItemStatus.UnPass;

            // The same boolean that set TestResult is returned, so callers and TestResult always
            // agree.
            return result;
        }

        /// <summary>
        /// 数据计算判定
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {
            // Unlike Calculate, InCalibration also counts as acceptable here, so this reports
            // false only when one of the three items has a status other than Pass, NotCalibration
            // or InCalibration.
            bool result = (new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfTappedChanges, TestItemOfHysteresisError }).All
                (b =>
                 b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b==CalibrationRecordTestItemStatus.InCalibration);
            var uutInfo = UUTInfo as ElectricContactPressureGaugeInfo;
            // The electric contact item is included only for a DirectOperated electric contact
            // gauge. For other gauge info or instrument types it does not affect the result.
            if (uutInfo != null && uutInfo.InstrumentType== ElectricContactPressureGaugeType.DirectOperated)
            {
                result &= (new List<CalibrationRecordTestItemStatus>() { TestItemOfElectricContactReadingError }).All
                    (b =>
                     b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
            }
            return result;
        }

        #endregion
    }
}
