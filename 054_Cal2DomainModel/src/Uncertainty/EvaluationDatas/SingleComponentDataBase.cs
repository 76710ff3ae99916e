/*
 * Holds one uncertainty component's evaluation state at one set point as bindable properties,
 * raising change notifications through SetPropertyValue. The constructor copies the set point, its
 * unit and the evaluation data from the SetPointEvaluationData. It then seeds Sensitivity either
 * from a fixed value or from a list of parameter entries in SensitivitySourceDatas.
 * ExtractSensitivityFromCalRecord refreshes those entries from the calibration record, and
 * CalculateSensitivity turns them into Sensitivity. Derived types override Calculate to fill
 * Result, ResultWithSensitivity and the description. CreatRighInstance picks the derived type from
 * the component kind.
 */
using System;
using System.Linq;

using Cal2.Core.Services;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Uncertainty.Components;

namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    /// <summary>
    /// 不确定度计算结果的数据类型Mvvm
    /// </summary>
    [Serializable]
    public class SingleComponentDataBase : SimpleViewModel, Core.Interfaces.ISequencedObject
    {
        #region 序号
        /// <summary>
        /// NonSerialized, so binary serialization skips this field and it comes back as 0 until the
        /// sequence is assigned again.
        /// </summary>
        [NonSerialized]
        private int _SequenceNumber;
        /// <summary>
        /// SequenceNumber
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue<int>(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }
        #endregion
        #region 评定相关数据
        /// <summary>
        /// NonSerialized, so this is null after deserialization until it is set again, for example
        /// by a derived DataMapping. The Result setter and CalculateSensitivity both dereference
        /// it.
        /// </summary>
        [NonSerialized]
        private CompleteEvaluationData _EvaluationData;
        /// <summary>
        /// EvaluationData
        /// </summary>
        public CompleteEvaluationData EvaluationData
        {
            get { return _EvaluationData; }
            set { SetPropertyValue<CompleteEvaluationData>(ref _EvaluationData, value, () => EvaluationData); }
        }
        /// <summary>
        /// NonSerialized like EvaluationData; ExtractSensitivityFromCalRecord reads SetpointIndex
        /// from it, so it must be restored before that call.
        /// </summary>
        [NonSerialized]
        private SetPointEvaluationData _SetPointData;
        /// <summary>
        /// SetPointData
        /// </summary>
        public SetPointEvaluationData SetPointData
        {
            get { return _SetPointData; }
            set { SetPropertyValue<SetPointEvaluationData>(ref _SetPointData, value, () => SetPointData); }
        }
        /// <summary>
        /// Copied from SetPointData once in the constructor and serialized, so it stays a separate
        /// value from SetPointData.SetPoint.
        /// </summary>
        private double _SetPoint;
        /// <summary>
        /// SetPoint
        /// </summary>
        public double SetPoint
        {
            get { return _SetPoint; }
            set
            {
                SetPropertyValue<double>(ref _SetPoint, value, () => SetPoint);
            }
        }
        private string _SetPointUnit;
        /// <summary>
        /// SetPoint单位
        /// </summary>
        public string SetPointUnit
        {
            get { return _SetPointUnit; }
            set
            {
                SetPropertyValue<string>(ref _SetPointUnit, value, () => SetPointUnit);
            }
        }
        /// <summary>
        /// Filled from the component's unit info for the current record, and falls back to
        /// SetPointUnit when that gives null or empty.
        /// </summary>
        private string _UncertaintyUnit;
        /// <summary>
        /// 不确定度单位
        /// </summary>
        public string UncertaintyUnit
        {
            get { return _UncertaintyUnit; }
            set
            {
                SetPropertyValue<string>(ref _UncertaintyUnit, value, () => UncertaintyUnit);
            }
        }
        private UncertaintyComponent _Component;
        /// <summary>
        /// 分量
        /// </summary>
        public UncertaintyComponent Component
        {
            get { return _Component; }
            set
            {
                SetPropertyValue<UncertaintyComponent>(ref _Component, value, () => Component);
            }
        }
        #endregion
        #region 计算因子相关
        /// <summary>
        /// Set to the component's fixed value, or to 1 as a starting value that
        /// CalculateSensitivity replaces for parameter-based sensitivities.
        /// </summary>
        private double _Sensitivity;
        /// <summary>
        /// 测量计算灵敏系数
        /// 循环及重复：灵敏系数
        /// 回程误差：灵敏系数
        /// 重置：灵敏系数
        /// 分辨力：灵敏系数
        /// 参考输入及其尾数：灵敏系数
        /// 依附因素：由于可能会涉及到多个参数导致灵敏系数的变化，因此在实际使用的时候，对灵敏系数使用了自定义公式计算
        /// 环境参数：灵敏系数
        /// </summary>
        public double Sensitivity
        {
            get { return _Sensitivity; }
            set
            {
                SetPropertyValue<double>(ref _Sensitivity, value, () => Sensitivity);
            }
        }
        #endregion
        #region 计算结果相关
        private double _Result;
        /// <summary>
        /// 结果
        /// 循环及重复：实验标准偏差
        /// 回程误差：|上行程(平均)-下行程(平均)|
        /// 重置：|重置前-重置后|
        /// 分辨力：0.5*被检表的分辨力
        /// 参考输入及其尾数：尾数/2/sqrt(3)
        /// 依附因素：依附因素引入的不确定度，如温度系数含温度，湿度系数含湿度
        /// 环境参数：参数引入的范围
        /// </summary>
        public double Result
        {
            get { return _Result; }
            set
            {
                // The value is rounded to the profile's UncertaintyDecimalDigit before it is
                // stored, and ResultString is formatted with the same digit count. Result
                // therefore never holds the unrounded input, and EvaluationData.Profile must be
                // non-null whenever Result is assigned.
                value = DecimalDigitsRound.RoundDouble(value, EvaluationData.Profile.UncertaintyDecimalDigit);
                ResultString = DecimalDigitsRound.Round(value, EvaluationData.Profile.UncertaintyDecimalDigit);
                SetPropertyValue<double>(ref _Result, value, () => Result);
            }
        }

        /// <summary>
        /// Display text of Result, written by the Result setter.
        /// </summary>
        private string _ResultString;
        public string ResultString
        {
            get { return _ResultString; }
            set { SetPropertyValue<string>(ref _ResultString, value, () => ResultString); }
        }

        /// <summary>
        /// Unlike Result, this setter stores the value without rounding.
        /// </summary>
        private double _ResultWithSensitivity;
        /// <summary>
        /// 含灵敏系数后的结果
        /// 循环及重复C：Re=C*Rr
        /// 回程误差/2sqrt(3)：Rh=G*Hr
        /// 重置/2sqrt(3)：Rs=G*Sr
        /// 分辨力/2sqrt(3)：Rb=G*Br
        /// 参考输入和数字/2sqrt(3)：Ri=G*Dr
        /// 依附因素：该项为结果。不用再换算一次
        /// 环境参数/2sqrt(3)：Rp=G*Pr
        /// </summary>
        public double ResultWithSensitivity
        {
            get { return _ResultWithSensitivity; }
            set
            {
                SetPropertyValue<double>(ref _ResultWithSensitivity, value, () => ResultWithSensitivity);
            }
        }

        private string _BindingIndex;
        public string BindingIndex
        {
            get { return _BindingIndex; }
            set
            {
                SetPropertyValue<string>(ref _BindingIndex, value, () => BindingIndex);
            }
        }

        /// <summary>
        /// Written by derived Calculate implementations with the same value they return.
        /// </summary>
        private bool _IsCalculateSuccessed;
        /// <summary>
        /// 计算标志位
        /// </summary>
        public bool IsCalculateSuccessed
        {
            get { return _IsCalculateSuccessed; }
            set
            {
                SetPropertyValue<bool>(ref _IsCalculateSuccessed, value, () => IsCalculateSuccessed);
            }
        }

        /// <summary>
        /// One CodeAndValue per sensitivity parameter, in parameter order, created only when the
        /// sensitivity type is not FixedValue. ExtractSensitivityFromCalRecord finds entries by
        /// Code, and CalculateSensitivity feeds them to the formula.
        /// </summary>
        private ObservableCollection<CodeAndValue> _SensitivitySourceDatas;
        public ObservableCollection<CodeAndValue> SensitivitySourceDatas
        {
            get { return _SensitivitySourceDatas; }
            set { SetPropertyValue<ObservableCollection<CodeAndValue>>(ref _SensitivitySourceDatas, value, () => SensitivitySourceDatas); }
        }

        #endregion
        #region 计算过程说明
        private string _CalCulateDescription;
        /// <summary>
        /// CalCulateDescription
        /// </summary>
        public string CalCulateDescription
        {
            get { return _CalCulateDescription; }
            set
            {
                SetPropertyValue<string>(ref _CalCulateDescription, value, () => CalCulateDescription);
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="setPointData"></param>
        /// <param name="component"></param>
        public SingleComponentDataBase(SetPointEvaluationData setPointData, UncertaintyComponent component)
            : base()
        {
            // SetPointData must be assigned first and must be non-null, because the next three
            // lines read from it.
            SetPointData = setPointData;
            SetPoint = SetPointData.SetPoint;
            SetPointUnit = SetPointData.SetPointUnit;
            EvaluationData = SetPointData.EvaluationData;
            Component = component;
            SensitivitySourceDatas = new ObservableCollection<CodeAndValue>();
            // A fixed sensitivity is taken as is. Any other type starts at 1 and copies each
            // parameter's name, code and current value for later evaluation.
            if (component.Sensitivity.Type == SensitivityType.FixedValue)
            {
                Sensitivity = component.Sensitivity.FixedValue;
            }
            else
            {
                Sensitivity = 1;
                foreach (var c in component.Sensitivity.Parameters)
                {
                    SensitivitySourceDatas.Add(new CodeAndValue(c.Name, c.Code, c.ParameterValue));
                }
            }
            // EvaluationData must already be set here, since its CalRecord is used to resolve the
            // unit.
            UncertaintyUnit = component.UncertaintyUnitInfo.GetUnit(EvaluationData.CalRecord);
            if (string.IsNullOrEmpty(UncertaintyUnit))
                UncertaintyUnit = SetPointUnit;
        }
        #endregion
        #region 内部函数
        /// <summary>
        /// 计算
        /// 返回计算是否有效
        /// </summary>
        /// <returns>计算是否有效</returns>
        public virtual bool Calculate()
        {
            // The base implementation computes nothing and reports success; derived types supply
            // the real calculation.
            return true;
        }
        /// <summary>
        /// 计算灵敏系数
        /// </summary>
        /// <returns></returns>
        public virtual bool CalculateSensitivity()
        {
            // Fixed sensitivities need no evaluation, so Sensitivity keeps its constructor value.
            if(Component.Sensitivity.Type== SensitivityType.FixedValue)
            {
                return true;
            }
            else
            {
                // With two or more parameters, the component's custom formula is evaluated. If the
                // formula is empty or has parse errors, Sensitivity is left unchanged and the
                // method still returns true.
                if (Component.Sensitivity.Parameters.Count > 1)
                {
                    if (!string.IsNullOrEmpty(Component.Sensitivity.CustomFormula))
                    {
                        double tempValue = Sensitivity;
                        var e = new Selbera.ExpressionCal.Expression(Component.Sensitivity.CustomFormula);
                        if (!e.HasErrors())
                        {
                            // Each entry is bound to the expression under its Code. A NaN value
                            // stops the method with false, leaving Sensitivity as it was.
                            foreach (var d in SensitivitySourceDatas)
                            {
                                if (double.IsNaN(d.Value))
                                    return false;
                                e.Parameters.Add(d.Code, d.Value);
                            }
                            // The evaluation result is parsed back through its string form. A
                            // non-numeric result returns false; otherwise the value is rounded to
                            // the profile's uncertainty digit count.
                            if (double.TryParse(e.Evaluate().ToString(), out tempValue))
                            {
                                Sensitivity = DecimalDigitsRound.RoundDouble(tempValue, EvaluationData.Profile.UncertaintyDecimalDigit);
                            }
                            else
                                return false;
                        }
                    }
                }
                else if (Component.Sensitivity.Parameters.Count == 1)
                {
                    // With exactly one parameter, its entry's value is used directly after
                    // rounding. With zero parameters neither branch runs and Sensitivity keeps its
                    // current value.
                    Sensitivity = DecimalDigitsRound.RoundDouble(SensitivitySourceDatas.FirstOrDefault().Value, EvaluationData.Profile.UncertaintyDecimalDigit);
                }
            }
            // Reached for fixed-free paths that did not fail: one or zero parameters, a successful
            // formula, or a missing or erroneous formula.
            return true;
        }
        /// <summary>
        /// 创建单个测量点计算数据
        /// </summary>
        /// <param name="setPointData"></param>
        public virtual void DataMapping(SetPointEvaluationData setPointData)
        {
        }
        /// <summary>
        /// 从记录中获取数据
        /// </summary>
        /// <returns></returns>
        public virtual void ExtractDataFromCalRecord()
        {
            // Repeats the constructor's unit lookup against the current record, and only when the
            // evaluation data, record and component are all present.
            if (EvaluationData != null && EvaluationData.CalRecord != null && Component != null)
            {
                UncertaintyUnit = Component.UncertaintyUnitInfo.GetUnit(EvaluationData.CalRecord);
                if (string.IsNullOrEmpty(UncertaintyUnit))
                    UncertaintyUnit = SetPointUnit;
            }
        }
        /// <summary>
        /// 从记录中获取灵敏系数相关内容
        /// </summary>
        public virtual void ExtractSensitivityFromCalRecord()
        {
            if (Component == null || EvaluationData == null)
                return;

            // Only SystemValue sensitivities pull parameter values from the calibration record;
            // other types keep what they have.
            if (Component.Sensitivity.Type == SensitivityType.SystemValue)
            {
                foreach (var parameter in Component.Sensitivity.Parameters)
                {
                    string unit = string.Empty;
                    // Looks up the parameter for this set point and set point index. A NaN result
                    // keeps the parameter's previous value, and the matching source entry (created
                    // in the constructor) receives the parameter value and the unit reported by
                    // the lookup.
                    double value = parameter.GetCalParameterValue(EvaluationData.CalRecord, SetPoint, SetPointUnit, SetPointData.SetpointIndex, out unit);
                    if (!double.IsNaN(value))
                        parameter.ParameterValue = value;
                    var tempSensibilityData = SensitivitySourceDatas.FirstOrDefault(t => t.Code == parameter.Code);
                    tempSensibilityData.Value = parameter.ParameterValue;
                    tempSensibilityData.UnitString = unit;
                }
            }
        }
        /// <summary>
        /// 根据分量类型创建对应的分量数据
        /// </summary>
        /// <param name="setPointData"></param>
        /// <param name="component"></param>
        /// <returns></returns>
        public static SingleComponentDataBase CreatRighInstance(SetPointEvaluationData setPointData, UncertaintyComponent component)
        {
            // Checks the kinds in order A, B, compound. It returns null when either argument is
            // null or the component matches none of them.
            if (setPointData != null && component != null)
            {
                if (component.IsTypeA())
                    return new TypeAEvaluationData(setPointData, component);
                else if (component.IsTypeB())
                    return new TypeBEvaluationData(setPointData, component);
                else if (component.IsTypeCompound())
                    return new TypeCompoundEvaluationData(setPointData, component);
            }
            return null;
        }
        #endregion
    }
}
