/*
 * Evaluates a compound uncertainty component whose value combines several child components at the
 * same set point. The constructor builds one child data object per sub-component. DataMapping and
 * ExtractDataFromCalRecord push the set point and the record data down to every child. Calculate
 * first computes each child, then combines the children's sensitivity-weighted results in a common
 * unit, either as a maximum or as a root sum of squares. The combined value is finally multiplied
 * by the compound's own sensitivity.
 */
using System;
using System.Linq;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Uncertainty.Components;
using System.Collections.ObjectModel;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Selbera.Domain;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Domain.Mechanics;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Pressure = Selbera.Domain.Mechanics.Pressure;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using PressureUnit = Cal2.MetrologyBase.PressureUnit;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    [Serializable]
    public class TypeCompoundEvaluationData : SingleComponentDataBase
    {
        /// <summary>
        /// SubDatas is always created, so it is empty rather than null when component is null or is
        /// not compound.
        /// </summary>
        public TypeCompoundEvaluationData(SetPointEvaluationData setPointData, UncertaintyComponent component)
            : base(setPointData, component)
        {
            SubDatas = new ObservableCollection<SingleComponentDataBase>();
            if (component != null && component.IsTypeCompound())
            {
                TypeCompoundComponentData cComponent = component.ComponentDatas as TypeCompoundComponentData;
                foreach (var subComponent in cComponent.SubComponents)
                {
                    // Sub-components for which no data object is created are skipped, so SubDatas
                    // can hold fewer entries than SubComponents.
                    SingleComponentDataBase data = SingleComponentDataBase.CreatRighInstance(setPointData, subComponent);
                    if (data != null)
                        SubDatas.Add(data);
                }
                Sensitivity = component.Sensitivity.GetSensitivityValue();
            }
        }

        private ObservableCollection<SingleComponentDataBase> _SubDatas;
        public ObservableCollection<SingleComponentDataBase> SubDatas
        {
            get { return _SubDatas; }
            set { SetPropertyValue(ref _SubDatas, value, () => SubDatas); }
        }

        /// <summary>
        /// Every child is calculated even after another has failed. For each child
        /// CalculateSensitivity runs first, and Calculate runs only if that succeeds. Any failure
        /// returns false without combining, so Result and IsCalculateSuccessed are not set by this
        /// call.
        /// </summary>
        public override bool Calculate()
        {
            bool calculateSuccess = true;
            foreach (var item in SubDatas)
            {
                if (item.CalculateSensitivity() && item.Calculate())
                {

                }
                else
                    calculateSuccess = false;
            }

            if (calculateSuccess)
            {
                TypeCompoundComponentData cc = (Component.ComponentDatas as TypeCompoundComponentData);
                Selbera.Domain.Unit resolutionUnit;

                // The common unit is the range unit of a pressure transmitter under test;
                // otherwise it is this component's UncertaintyUnit.
                if (EvaluationData.CalRecord != null && EvaluationData.CalRecord.UUTInfo is PressureTransmitterInfo)
                    resolutionUnit = Selbera.Domain.Unit.Parse((EvaluationData.CalRecord.UUTInfo as PressureTransmitterInfo).Range.Unit.Name);
                else
                    resolutionUnit = Selbera.Domain.Unit.Parse(UncertaintyUnit);

                // Pressure combining splits on whether the common unit parses as a pressure unit,
                // then on Max versus the root sum of squares.
                if (Component.UUTClassificationID == UUTClassificationConstant.PRESSURE_INSTRUMENTS) //压力计算
                {
                    //Max Or RMS
                    if (cc.ComponentType == ComponentType.Max)
                    {
                        // The common unit is not a pressure unit. Each child is converted to it
                        // only where UnitConverter reports a bridge; otherwise the child's raw
                        // value is used.
                        if (Cal2.MetrologyBase.Unit.IsEmpty(PressureUnit.Parse(resolutionUnit.Display)))
                        {
                            //计算最大值，再按照单位来
                            double maxRes = 0;
                            foreach (var subData in SubDatas)
                            {
                                PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(subData.ResultWithSensitivity, subData.UncertaintyUnit);
                                if (UnitConverter.HasBridge(resolutionUnit, pq.Unit))
                                {
                                    maxRes = Math.Max(maxRes, pq.ToOtherUnit(resolutionUnit).Value);
                                }
                                else
                                {
                                    maxRes = Math.Max(maxRes, pq.Value);
                                }
                            }
                            // The running maximum starts at 0, so this result is never below zero;
                            // children of 3 and 4 give 4.
                            Result = maxRes;
                        }
                        else
                        {
                            // The common unit is a pressure unit. Children whose unit is not a
                            // pressure unit add their raw value, and the rest are parsed as
                            // pressures and converted. For example, 0.1 kPa and 50 Pa with a
                            // common unit of Pa give max(100, 50) = 100.
                            double maxRes = 0;
                            foreach (var subData in SubDatas)
                            {
                                if (Cal2.MetrologyBase.Unit.IsEmpty(PressureUnit.Parse(subData.UncertaintyUnit)))
                                {
                                    PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(subData.ResultWithSensitivity, subData.UncertaintyUnit);
                                    maxRes = Math.Max(maxRes, pq.Value);
                                }
                                else
                                {
                                    Pressure p = Pressure.Parse(subData.ResultWithSensitivity, subData.UncertaintyUnit);
                                    maxRes = Math.Max(maxRes, p.ToUnit(resolutionUnit).Value);
                                }
                            }
                            Result = maxRes;
                        }
                    }
                    else
                    {
                        // Any ComponentType other than Max is combined as a root sum of squares.
                        if (Cal2.MetrologyBase.Unit.IsEmpty(PressureUnit.Parse(resolutionUnit.Display)))
                        {
                            //统一转换为分辨力单位计算
                            double rmsRes = 0;
                            foreach (var subData in SubDatas)
                            {
                                PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(subData.ResultWithSensitivity, subData.UncertaintyUnit);
                                if (UnitConverter.HasBridge(resolutionUnit, pq.Unit))
                                {
                                    rmsRes += Math.Pow(pq.ToOtherUnit(resolutionUnit).Value, 2);
                                }
                                else
                                {
                                    rmsRes += Math.Pow(pq.Value, 2);
                                }

                            }
                            // Children of 3 and 4 in the common unit give √(9 + 16) = 5.
                            Result = Math.Sqrt(rmsRes);
                        }
                        else
                        {
                            double rmsRes = 0;
                            foreach (var subData in SubDatas)
                            {
                                if (Cal2.MetrologyBase.Unit.IsEmpty(PressureUnit.Parse(subData.UncertaintyUnit)))
                                {
                                    PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(subData.ResultWithSensitivity, subData.UncertaintyUnit);
                                    rmsRes += Math.Pow(pq.Value, 2);
                                }
                                else
                                {
                                    Pressure p = Pressure.Parse(subData.ResultWithSensitivity, subData.UncertaintyUnit);
                                    // With the same children, 0.1 kPa and 50 Pa in Pa give √(100²
                                    // + 50²) ≈ 111.8.
                                    rmsRes += Math.Pow(p.ToUnit(resolutionUnit).Value, 2);
                                }
                            }
                            Result = Math.Sqrt(rmsRes);
                        }
                    }
                }
                else if (Component.UUTClassificationID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS ||  Component.UUTClassificationID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS) //直流、频率
                {
                    //Max Or RMS
                    if (cc.ComponentType == ComponentType.Max)
                    {
                        //计算最大值，再按照单位来
                        double maxRes = 0;
                        // The temperature and thermohygrometer branch skips pressure parsing and
                        // relies only on bridge conversion, falling back to raw values.
                        foreach (var subData in SubDatas)
                        {
                            PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(subData.ResultWithSensitivity, subData.UncertaintyUnit);
                            if (UnitConverter.HasBridge(resolutionUnit, pq.Unit))
                            {
                                maxRes = Math.Max(maxRes, pq.ToOtherUnit(resolutionUnit).Value);
                            }
                            else
                            {
                                maxRes = Math.Max(maxRes, pq.Value);
                            }
                        }
                        Result = maxRes;
                    }
                    else
                    {
                        //统一转换为分辨力单位计算
                        double rmsRes = 0;
                        foreach (var subData in SubDatas)
                        {
                            PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(subData.ResultWithSensitivity, subData.UncertaintyUnit);
                            if (UnitConverter.HasBridge(resolutionUnit, pq.Unit))
                            {
                                rmsRes += Math.Pow(pq.ToOtherUnit(resolutionUnit).Value, 2);
                            }
                            else
                            {
                                rmsRes += Math.Pow(pq.Value, 2);
                            }

                        }
                        Result = Math.Sqrt(rmsRes);
                    }
                }

                //已经包含了敏感系数。
                ResultWithSensitivity = Result * Sensitivity;
                // ResultWithSensitivity is now Result times the compound's Sensitivity, applied on
                // top of the sensitivities already inside each child's ResultWithSensitivity. Only
                // the pressure, temperature and thermohygrometer branches above assign Result.
                IsCalculateSuccessed = true;
            }

            return calculateSuccess;
        }

        /// <summary>
        /// Repoints this object and every child to the same set point; All with a lambda that
        /// returns true serves only to visit each child. The child list is then handed to
        /// SequencingService.SetCollectionSequence.
        /// </summary>
        public override void DataMapping(SetPointEvaluationData setPointData)
        {
            SetPointData = setPointData;
            EvaluationData = SetPointData.EvaluationData;

            if (SubDatas != null)
            {
                SubDatas.All(t =>
                {
                    t.DataMapping(SetPointData);
                    return true;
                });
            }
            //做一个Sequence
            SequencingService.SetCollectionSequence(SubDatas);
        }

        /// <summary>
        /// After the base extraction, each child extracts its sensitivity before its data. Nothing
        /// happens without a calibration record or when there are no children.
        /// </summary>
        public override void ExtractDataFromCalRecord()
        {
            base.ExtractDataFromCalRecord();
            if (EvaluationData != null && EvaluationData.CalRecord != null &&
                SubDatas != null && SubDatas.Count != 0)
            {
                SubDatas.All(t =>
                {
                    t.ExtractSensitivityFromCalRecord();
                    t.ExtractDataFromCalRecord();
                    return true;
                });
            }
        }   
    }
}
