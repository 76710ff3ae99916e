/*
 * Holds and computes the uncertainty of one set point. Each model component gets one data object,
 * and these are combined into a standard uncertainty, which is expanded by the inclusion factor.
 * Pressure gauges and temperature sensors also get extra relative or converted results. The parent
 * CompleteEvaluationData supplies the calibration record and the profile's rounding digits. The
 * uncertainty setters read EvaluationData.Profile, so EvaluationData must be set, by the
 * constructor or by DataMapping after loading, before any value is assigned. The expected order is
 * DataMapping, then ExtractDataFromCalRecord, then Calculate.
 */
using System;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Uncertainty.Models;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Util;
using Cal2.Core.Services;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Selbera.Domain.Mechanics;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Pressure = Selbera.Domain.Mechanics.Pressure;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    [Serializable]
    public class SetPointEvaluationData : SimpleViewModel, ISequencedObject
    {
        #region Constructors

        /// <summary>
        /// EvaluationData is assigned before the model is read because the unit rule looks at the
        /// parent's calibration record. Components for which CreatRighInstance returns null are
        /// dropped, so ComponentDatas can be shorter than model.Components. Without a model, the
        /// point keeps the default inclusion factor 2.0, no components and no uncertainty unit.
        /// </summary>
        public SetPointEvaluationData(CompleteEvaluationData evaluationData, EvaluationPoint setpoint,string setpointunit,int setpointIndex)
        {
            SetpointIndex = setpointIndex;
            this.EvaluationData = evaluationData;
            this.SetPoint = setpoint.SetPoint;
            this.SetPointUnit = setpointunit;
            this.ComponentDatas = new ObservableCollection<SingleComponentDataBase>();
            EvaluationModel = setpoint.EvaluationModel;
            var model = setpoint.EvaluationModel;
            if (model != null)
            {
                InclusionFactor = model.InclusionFactor;
                foreach (UncertaintyComponent comp in model.Components)
                {
                    SingleComponentDataBase sigData =SingleComponentDataBase.CreatRighInstance(this, comp);
                    if (sigData != null)
                        ComponentDatas.Add(sigData);
                }
                // An empty unit from the model's rule falls back to the set point unit; for
                // example, a set point in kPa with no rule unit gives uncertainties in kPa.
                UncertaintyUnit = model.UncertaintyUnitInfo.GetUnit(EvaluationData.CalRecord);
                if (string.IsNullOrEmpty(UncertaintyUnit))
                    UncertaintyUnit = this.SetPointUnit;
            } 
            // Components are numbered only after all of them have been added.
            SetBindingIndex();
        }
        #endregion
        #region Properties

        /// <summary>
        /// 当前检测点使用的不确定度模型
        /// </summary>
        public UncertaintyModel EvaluationModel
        {
            // Copied from the EvaluationPoint and serialized with this object; Calculate returns
            // false while it is null.
            get;
            private set;
        }

        #region EvaluationData
        /// <summary>
        /// Not serialized, so it is null after deserialization until DataMapping sets it, and every
        /// uncertainty setter dereferences it.
        /// </summary>
        [NonSerialized]
        private CompleteEvaluationData _EvaluationData;
        public CompleteEvaluationData EvaluationData
        {
            get { return _EvaluationData; }
            set
            {
                SetPropertyValue(ref _EvaluationData, value, () => EvaluationData);
            }
        }
        #endregion


        #region SetPoint
        private double _SetPoint;
        public double SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => SetPoint); }
        }

        #endregion


        #region SetPointUnit

        private string _SetPointUnit;
        public string SetPointUnit
        {
            get { return _SetPointUnit; }
            set { SetPropertyValue(ref _SetPointUnit, value, () => SetPointUnit); }
        }

        #endregion


        #region SetpointIndex
        /// <summary>
        /// Position in the profile's point list, given by the constructor. It is not serialized, so
        /// a loaded point has 0.
        /// </summary>
        [NonSerialized]
        private int _SetpointIndex;
        public int SetpointIndex
        {
            get { return _SetpointIndex; }
            set { SetPropertyValue(ref _SetpointIndex, value, () => SetpointIndex); }
        }

        #endregion


        #region ComponentDatas

        private ObservableCollection<SingleComponentDataBase> _ComponentDatas;
        public ObservableCollection<SingleComponentDataBase> ComponentDatas
        {
            get { return _ComponentDatas; }
            set
            {
                SetPropertyValue(ref _ComponentDatas, value, () => ComponentDatas);
            }
        }
        #endregion


        #region StandardUncertainty

        private double _StandardUncertainty;
        public double StandardUncertainty
        {
            get { return _StandardUncertainty; }
            set
            {
                SetPropertyValue(ref _StandardUncertainty, value, () => StandardUncertainty);
                // Setting the value also refreshes the display text, rounded to the profile's
                // UncertaintyDecimalDigit.
                StandardUncertaintyString = DecimalDigitsRound.Round(value, EvaluationData.Profile.UncertaintyDecimalDigit);
            }
        }

        #endregion


        #region StandardUncertaintyString

        private string _StandardUncertaintyString;

        public string StandardUncertaintyString
        {
            get { return _StandardUncertaintyString; }
            set
            {
                SetPropertyValue(ref _StandardUncertaintyString, value, () => StandardUncertaintyString);
            }
        }

        #endregion


        #region ExpandUncertainty
        private double _ExpandedUncertainty;
        public double ExpandedUncertainty
        {
            get { return _ExpandedUncertainty; }
            set
            {
                SetPropertyValue(ref _ExpandedUncertainty, value, () => ExpandedUncertainty);
                // The text uses ExUncertaintyDecimalDigit, the same digit count Calculate uses
                // when rounding the value.
                ExpandedUncertaintyString = DecimalDigitsRound.Round(value, EvaluationData.Profile.ExUncertaintyDecimalDigit);
            }
        }
        #endregion


        #region ExpandedUncertaintyString
        private string _ExpandedUncertaintyString;
        public string ExpandedUncertaintyString
        {
            get { return _ExpandedUncertaintyString; }
            set
            {
                SetPropertyValue(ref _ExpandedUncertaintyString, value, () => ExpandedUncertaintyString);
            }
        }
        #endregion


        #region RelativeUncertainty

        private double _RelativeUncertainty;
        public double RelativeUncertainty
        {
            get { return _RelativeUncertainty; }
            set
            {
                SetPropertyValue(ref _RelativeUncertainty, value, () => RelativeUncertainty);
                // Relative values use the expanded-uncertainty digit count, not the standard one.
                RelativeUncertaintyString = DecimalDigitsRound.Round(value, EvaluationData.Profile.ExUncertaintyDecimalDigit);
            }
        }
        #endregion


        #region RelativeUncertaintyString
        private string _RelativeUncertaintyString;
        public string RelativeUncertaintyString
        {
            get { return _RelativeUncertaintyString; }
            set
            {

                SetPropertyValue(ref _RelativeUncertaintyString, value, () => RelativeUncertaintyString);
            }
        }
        #endregion


        #region UncertaintyUnit

        private string _UncertaintyUnit;
        public string UncertaintyUnit
        {
            get { return _UncertaintyUnit; }
            set { SetPropertyValue(ref _UncertaintyUnit, value, () => UncertaintyUnit); }
        }

        #endregion

        #region InclusionFactor

        /// <summary>
        /// Default used when there is no model; otherwise the constructor copies the model's
        /// inclusion factor.
        /// </summary>
        private double _InclusionFactor = 2.0;

        public double InclusionFactor
        {
            get { return _InclusionFactor; }
            set { SetPropertyValue(ref _InclusionFactor, value, () => InclusionFactor); }
        }

        #endregion



        #region IsShowRelativeUncertainty
        /// <summary>
        /// UncertaintyUnit是否为压力时，且当校准的数据是压力表时需显示相对的不确定度
        /// </summary>
        private bool _IsShowRelativeUncertainty = false;
        public bool IsShowRelativeUncertainty
        {
            get { return _IsShowRelativeUncertainty; }
            set { SetPropertyValue(ref _IsShowRelativeUncertainty, value, () => IsShowRelativeUncertainty); }
        }
        #endregion


        #region IsShowUncertaintyResult2

        private bool _IsShowUncertaintyResult2 = false;
        public bool IsShowUncertaintyResult2
        {
            get { return _IsShowUncertaintyResult2; }
            set { SetPropertyValue(ref _IsShowUncertaintyResult2, value, () => IsShowUncertaintyResult2); }
        }

        #endregion


        /// <summary>
        /// UncertaintyUnit为温度时
        /// 且Profile中是否也使用温度不确定度度 时显示
        /// </summary>

        #region ExpandedUncertainty2

        private double _ExpandedUncertainty2;
        /// <summary>
        /// UncertaintyUnit为温度时ExpandedUncertainty2 =ExpandedUncertainty
        /// 且Profile中是否也使用温度不确定度度 时显示
        /// </summary>
        public double ExpandedUncertainty2
        {
            get { return _ExpandedUncertainty2; }
            set
            {
                SetPropertyValue(ref _ExpandedUncertainty2, value, () => ExpandedUncertainty2);
                ExpandedUncertaintyString2 = DecimalDigitsRound.Round(value, EvaluationData.Profile.ExUncertaintyDecimalDigit);
            }
        }

        #endregion

        #region ExpandedUncertaintyString2

        private string _ExpandedUncertaintyString2;
        public string ExpandedUncertaintyString2
        {
            get { return _ExpandedUncertaintyString2; }
            set { SetPropertyValue(ref _ExpandedUncertaintyString2, value, () => ExpandedUncertaintyString2); }
        }

        #endregion


        #region StandardUncertainty2

        private double _StandardUncertainty2;
        public double StandardUncertainty2
        {
            get { return _StandardUncertainty2; }
            set
            {
                SetPropertyValue(ref _StandardUncertainty2, value, () => StandardUncertainty2);
                // The text keeps one decimal more than the profile's standard digits, for example
                // 4 places when UncertaintyDecimalDigit is 3, although Calculate rounds the value
                // itself to 3 places.
                StandardUncertaintyString2 = DecimalDigitsRound.Round(value, EvaluationData.Profile.UncertaintyDecimalDigit + 1);
            }
        }

        #endregion


        #region StandardUncertaintyString2

        private string _StandardUncertaintyString2;
        public string StandardUncertaintyString2
        {
            get { return _StandardUncertaintyString2; }
            set { SetPropertyValue(ref _StandardUncertaintyString2, value, () => StandardUncertaintyString2); }
        }
        #endregion


        #region UncertaintyUnit2

        private string _UncertaintyUnit2;
        public string UncertaintyUnit2
        {
            get { return _UncertaintyUnit2; }
            set { SetPropertyValue(ref _UncertaintyUnit2, value, () => UncertaintyUnit2); }
        }
        #endregion

        /// <summary>
        /// 报告中显示的绑定数据
        /// </summary>
        public string ResultBindingString
        {
            get
            {
                // The second result is used only when Calculate has switched it on and
                // UncertaintyUnit2 parses as a temperature unit. The raw doubles are formatted, so
                // SetPoint 100 in kPa with U 0.05 kPa and k 2 gives "100kPa: U=0.05kPa,k=2".
                if (IsShowUncertaintyResult2 && !Selbera.Domain.Thermology.TemperatureUnit.Parse(UncertaintyUnit2).IsEmpty())
                {
                    //使用温度单位
                    return string.Format("{0}{1}: U={2}{3},k={4}", SetPoint, SetPointUnit, ExpandedUncertainty2, UncertaintyUnit2, InclusionFactor);
                }
                return string.Format("{0}{1}: U={2}{3},k={4}", SetPoint, SetPointUnit, ExpandedUncertainty, UncertaintyUnit, InclusionFactor);
            }
        }
        #region


        #region SequenceNumber
        [NonSerialized]
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }
        #endregion


        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// A component with SequenceNumber 2 gets "2.". Sub-items of a compound component are
        /// numbered inside it, so its sub-item 1 becomes "2.1".
        /// </summary>
        public void SetBindingIndex()
        {
            if (ComponentDatas == null)
                return;
            SequencingService.SetCollectionSequence(ComponentDatas);
            foreach (var item in ComponentDatas)
            {
                item.BindingIndex = item.SequenceNumber + ".";
                if (item is TypeCompoundEvaluationData)
                {
                    TypeCompoundEvaluationData tmpData =item as TypeCompoundEvaluationData;
                    if (tmpData.SubDatas != null)
                    {
                        SequencingService.SetCollectionSequence(tmpData.SubDatas );
                        foreach (var item2 in tmpData.SubDatas )
                        {
                            item2.BindingIndex = item.BindingIndex +item2.SequenceNumber;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 应用配置文件数据模型中的数据，
        /// </summary>
        /// <param name="evaluationData">配置文件数据模型</param>
        public void DataMapping(CompleteEvaluationData evaluationData)
        {
            // Restores the back-reference first, then lets every component re-link to this point.
            EvaluationData = evaluationData;
            if (ComponentDatas != null)
                ComponentDatas.All(t => { t.DataMapping(this); return true; });
        }

        /// <summary>
        /// 单个检定点的不确定度计算
        /// </summary>
        public bool Calculate()
        {
            bool isSucceed = true;
            // Reset on each run so that a temperature result from an earlier run is shown only if
            // this run produces one again.
            IsShowUncertaintyResult2 = false;
            // Each component computes its sensitivity and then its result. A failure marks the run
            // failed, but the other components are still processed and the combination below is
            // skipped.
            foreach (SingleComponentDataBase comData in ComponentDatas)
            {
                if (!comData.CalculateSensitivity() || !comData.Calculate())
                    isSucceed = false;
            }
            if (isSucceed && EvaluationModel != null)
            {
                // Components are combined by root sum of squares in this unit; for example, 0.3
                // and 0.4 in the same unit give sqrt(0.09+0.16) = 0.5.
                Selbera.Domain.Unit unit = Selbera.Domain.Unit.Parse(UncertaintyUnit);
                //将每个数据转换为UUTRange指定的不确定度单位
                if (EvaluationModel.UUTType.ClassID == 100)
                {
                    //当要求计算指定点的不确定度的单位为非压力单位时
                    if (PressureUnit.Parse(unit.Display).IsEmpty())
                    {
                        // For UUT type ClassID 100 with a non-pressure target unit, a component is
                        // converted when UnitConverter has a bridge between the two units;
                        // otherwise its own value is added unconverted.
                        double sum = 0;
                        foreach (SingleComponentDataBase item in ComponentDatas)
                        {
                            var res = PhysicalQuantity.CreateRightInstance(item.ResultWithSensitivity, item.UncertaintyUnit);
                            //如果当前分量不是压力单位的话，转换状态码可能会失效 
                            if (UnitConverter.HasBridge(unit, res.Unit))
                            {
                                sum += Math.Pow(res.ToOtherUnit(unit).Value, 2);
                            }
                            else
                            {
                                sum += Math.Pow(res.Value, 2);
                            }
                        }
                        StandardUncertainty = Math.Sqrt(sum);
                    }
                    //当要求计算指定点的不确定度的单位为压力单位时
                    else
                    {
                        // With a pressure target unit, components whose unit is not a pressure
                        // unit add their own value unconverted. Pressure components are parsed as
                        // Pressure and converted to the target unit, so 0.001 MPa is added as 1
                        // kPa when the target is kPa.
                        double sum = 0;
                        foreach (var item in ComponentDatas)
                        {
                            //非压力分量单独处理
                            if (PressureUnit.Parse(item.UncertaintyUnit).IsEmpty())
                            {
                                var res = PhysicalQuantity.CreateRightInstance(item.ResultWithSensitivity, item.UncertaintyUnit);
                                sum += Math.Pow(res.Value, 2);
                                continue;
                            }
                            //压力分量的处理
                            var res1 = Pressure.Parse(item.ResultWithSensitivity, item.UncertaintyUnit);
                            sum += Math.Pow(res1.ToUnit(unit).Value, 2);
                        }
                        StandardUncertainty = Math.Sqrt(sum);
                    }
                }
                else//非压力表不区分压力单位和非压力单位
                {
                    // Other UUT types use the same bridge rule for every component, whatever its
                    // unit.
                    double sum = 0;
                    foreach (SingleComponentDataBase item in ComponentDatas)
                    {
                        var res = PhysicalQuantity.CreateRightInstance(item.ResultWithSensitivity, item.UncertaintyUnit);
                        //如果当前分量不是压力单位的话，转换状态码可能会失效
                        if (UnitConverter.HasBridge(unit, res.Unit))
                        {
                            sum += Math.Pow(res.ToOtherUnit(unit).Value, 2);
                        }
                        else
                        {
                            sum += Math.Pow(res.Value, 2);
                        }
                    }
                    StandardUncertainty = Math.Sqrt(sum);
                }
                // The expanded value is built from the unrounded standard uncertainty before that
                // value is itself rounded below. For example, 0.12345 with k = 2 gives 0.2469
                // before rounding. RoundWithCarry is used when the model's rounding type is CARRY,
                // and RoundDouble otherwise.
                if (EvaluationModel?.UncertaintyUnitInfo?.DataRoundType == DataRoundType.CARRY)
                    ExpandedUncertainty = DecimalDigitsRound.RoundWithCarry(StandardUncertainty * InclusionFactor, EvaluationData.Profile.ExUncertaintyDecimalDigit);
                else
                    ExpandedUncertainty = DecimalDigitsRound.RoundDouble(StandardUncertainty * InclusionFactor, EvaluationData.Profile.ExUncertaintyDecimalDigit);
                // Overwrites the combined value with its rounded form. This goes through the
                // setter, so the display text is refreshed as well.
                StandardUncertainty = DecimalDigitsRound.RoundDouble(StandardUncertainty, EvaluationData.Profile.UncertaintyDecimalDigit);//补齐小数位

                #region UncertaintyUnit为压力 且校准的数据是压力表时需额外显示相对的不确定度
                //UncertaintyUnit为压力 且校准的数据是压力表时计算相对的不确定度
                if (EvaluationData.CalRecord != null && EvaluationData.CalRecord.UUTInfo != null)
                {
                    //uut是压力表时
                    if (EvaluationData.CalRecord.UUTInfo is PressureGaugeInfo && !PressureUnit.Parse(unit.Display).IsEmpty())
                    {
                        // For a pressure gauge with a pressure uncertainty unit, the gauge range
                        // is converted to the uncertainty unit. The expanded uncertainty is then
                        // expressed as a percentage of the range span, so U = 0.02 kPa over a 0 to
                        // 10 kPa range gives 0.2.
                        PressureGaugeInfo uutInfo = EvaluationData.CalRecord.UUTInfo as PressureGaugeInfo;
                        var range = uutInfo.Range.ConvertTo(Cal2.MetrologyBase.Unit.GetUnit(UncertaintyUnit));
                        RelativeUncertainty = DecimalDigitsRound.RoundDouble(((ExpandedUncertainty ) / (range.Up.P - range.Down.P)) * 100, EvaluationData.Profile.ExUncertaintyDecimalDigit);
                        IsShowRelativeUncertainty = true;
                    }
                }
                #endregion

                

                #region 温度单位的额外显示

                if (EvaluationData.CalRecord != null && EvaluationData.CalRecord.UUTInfo != null)
                {
                    if (EvaluationData.CalRecord.UUTInfo.UUTType.IsTemperatureSenser)
                    {
                        // The sensor conversion is looked up by the sub-type's UUTTypeID when a
                        // sub-type exists, otherwise by the UUT type's own ID. With no match, the
                        // second result stays hidden.
                        var sensor = TSensorConverterHelper.GetAllConversions().FirstOrDefault(t => t.TypeID == (EvaluationData.CalRecord.UUTInfo.SubUUTType == null ? EvaluationData.CalRecord.UUTInfo.UUTType.UUTTypeID : EvaluationData.CalRecord.UUTInfo.SubUUTType.UUTTypeID));
                        var infoUnit = EvaluationData.CalRecord.UUTInfo.GetOutputRangeUnit();
                        // This flag is true when UncertaintyUnit does not parse as a temperature
                        // unit, which selects the branch that converts the result to temperature.
                        bool isTemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.Parse(UncertaintyUnit).IsEmpty();
                        //温度传感器测试数据
                        var testdata = EvaluationData.CalRecord.TestData as TemperatureTestData;
                        if (sensor != null)
                        {
                            IsShowUncertaintyResult2 = true;
                            // dc is the value the sensor conversion gives at the set point
                            // temperature, and it is the factor used below to move between the
                            // output unit and temperature.
                            var dc = sensor.DC(Cal2.MetrologyBase.Temperatures.Temperature.Parse(SetPoint, SetPointUnit));
                            //Profile中输入的不确定度的单位不是温度单位时，换算为温度单位
                            if (isTemperatureUnit)
                            {
                                // The standard uncertainty is converted to the sensor output unit
                                // and divided by dc, giving a value in the set point's temperature
                                // unit. The expanded value is rounded to the test data's
                                // UUTDecimalDigits_T places.
                                UncertaintyUnit2 = SetPointUnit;
                                //补齐小数
                                StandardUncertainty2 = DecimalDigitsRound.RoundDouble(PhysicalQuantity.CreateRightInstance(StandardUncertainty, UncertaintyUnit).ToOtherUnit(Selbera.Domain.Unit.Parse(infoUnit)).Value / dc, EvaluationData.Profile.UncertaintyDecimalDigit);
                                //使用传感器输出单位的精度
                                ExpandedUncertainty2 = DecimalDigitsRound.RoundDouble(StandardUncertainty2 * InclusionFactor, testdata.UUTDecimalDigits_T);
                            }
                            else
                            {
                                //补齐小数
                                UncertaintyUnit2 = infoUnit;
                                // Here the uncertainty is already in a temperature unit, so
                                // multiplying by dc gives it in the sensor output unit, and the
                                // profile's expanded digits are used.
                                StandardUncertainty2 = DecimalDigitsRound.RoundDouble(StandardUncertainty * dc, EvaluationData.Profile.UncertaintyDecimalDigit);
                                //使用传感器输出单位的精度
                                ExpandedUncertainty2 = DecimalDigitsRound.RoundDouble(StandardUncertainty2 * InclusionFactor, EvaluationData.Profile.ExUncertaintyDecimalDigit);
                            }
                        }
                        else
                        {
                            IsShowUncertaintyResult2 = false;
                        }

                    }
                }
                #endregion


                // True only when all components succeeded and a model exists; a false result
                // leaves the previous results in place.
                return true;
            }
            return false;
        }
        /// <summary>
        /// 从校准记录中将配置文件中的数据进行应用
        /// </summary>
        public void ExtractDataFromCalRecord()
        {
            // Returns without change when there is no parent, record or component. The unit is
            // recomputed from the record with the same fallback as the constructor, and each
            // component reads its sensitivity before its data.
            if (EvaluationData == null
                || EvaluationData.CalRecord == null
                || ComponentDatas == null || ComponentDatas.Count == 0)
                return;
            UncertaintyUnit = EvaluationModel.UncertaintyUnitInfo.GetUnit(EvaluationData.CalRecord);
            if (string.IsNullOrEmpty(UncertaintyUnit))
                UncertaintyUnit = this.SetPointUnit;
            ComponentDatas.All(t => { t.ExtractSensitivityFromCalRecord(); t.ExtractDataFromCalRecord(); return true; });
        }


        #endregion
        /// <summary>
        /// 重写该方法使该类显示校准点信息
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Joins the value and the unit without a space, so 100 and kPa give "100kPa".
            return this.SetPoint  + this.SetPointUnit;
        }
    }
}
