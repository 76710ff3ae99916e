/*
 * Builds and evaluates the data for one type B uncertainty component at a single set point. The
 * constructor copies either the component's fixed value or its parameter list into SourceDatas,
 * together with the formula, sensitivity, distribution and K. ExtractDataFromCalRecord later fills
 * parameter values and units from the calibration record. Calculate turns the source values into a
 * standard uncertainty by dividing by the divisor of the chosen distribution, then applies the
 * sensitivity. CodeAndValue is the observable name, code, value and unit row shown for each source
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Util;
using Selbera.ExpressionCal;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;


namespace Cal2.DomainModel.Uncertainty.EvaluationDatas
{
    /// <summary>
    /// B类评估项目的数据。
    /// </summary>
    [Serializable]
    public class TypeBEvaluationData : SingleComponentDataBase
    {
        /// <summary>
        /// When component is null or is not type B, SourceDatas stays empty and Formula,
        /// Sensitivity, DistributionType and K keep their defaults, so IsMultiDatas ends up false.
        /// </summary>
        public TypeBEvaluationData(SetPointEvaluationData setPointData, UncertaintyComponent component)
            : base(setPointData, component)
        {
            SourceDatas = new ObservableCollection<CodeAndValue>();
            if (component != null && component.IsTypeB())
            {
                TypeBComponentData bComponent = Component.ComponentDatas as TypeBComponentData;

                // A fixed value becomes a single row carrying the component's own name, code and
                // unit. Otherwise each parameter becomes a row keyed by its code, and that row has
                // no unit until ExtractDataFromCalRecord sets one.
                if (bComponent.IsFixedValue)
                {
                    SourceDatas.Add(new CodeAndValue(Component.Name, Component.Code, 
                                                     bComponent.FixedValue, Component.UnitString));
                }
                else
                {
                    foreach (ComponentCalParameter parameter in bComponent.Parameters)
                    {
                        SourceDatas.Add(new CodeAndValue(parameter.Name, parameter.Code, parameter.ParameterValue));
                    }
                }
                // Formula may be null or empty; in that case Calculate falls back to the first
                // row's value.
                Formula = bComponent.CustomFormula;
                Sensitivity = component.Sensitivity.GetSensitivityValue();
                DistributionType = Component.DistributionType;

                K = Component.K;
            }
            // True only with two or more rows, for example a formula over parameters a and b. A
            // fixed value adds a single row and so gives false.
            IsMultiDatas = SourceDatas.Count > 1;
        }

        /// <summary>
        /// Rows that feed the formula; each row's Code is the variable name bound in Calculate, and
        /// ExtractDataFromCalRecord matches rows to parameters by that Code.
        /// </summary>
        private ObservableCollection<CodeAndValue> _SourceDatas;
        public ObservableCollection<CodeAndValue> SourceDatas
        {
            get { return _SourceDatas; }
            set { SetPropertyValue(ref _SourceDatas, value, () => SourceDatas); }
        }

        /// <summary>
        /// Passed to CodeAndValue.GetString for every row by GetString.
        /// </summary>
        private bool _IsMultiDatas;
        public bool IsMultiDatas
        {
            get { return _IsMultiDatas; }
            set
            {
                SetPropertyValue(ref _IsMultiDatas, value, () => IsMultiDatas);
            }
        }

        private string _Formula;
        public string Formula
        {
            get { return _Formula; }
            set { SetPropertyValue(ref _Formula, value, () => Formula); }
        }

        private DistributionTypeEnum _DistributionType;
        public DistributionTypeEnum DistributionType
        {
            get { return _DistributionType; }
            set { SetPropertyValue(ref _DistributionType, value, () => DistributionType); }
        }

        /// <summary>
        /// Divisor used only by the normal-distribution branch of Calculate.
        /// </summary>
        private double _K;
        public double K
        {
            get { return _K; }
            set { SetPropertyValue(ref _K, value, () => K); }
        }

        /// <summary>
        /// Returns false when a source row is NaN, when the formula result is not numeric, when the
        /// value is still NaN, or when an exception is thrown. On success it sets Result,
        /// ResultWithSensitivity, CalCulateDescription and IsCalculateSuccessed.
        /// </summary>
        public override bool Calculate()
        {
            try
            {
                double value = double.NaN;
                // Collects the formula's bound parameters so that their codes in the description
                // can be swapped for values at the end. It stays empty for fixed values and when
                // no formula is used.
                Dictionary<string, object> dicRes = new Dictionary<string, object>();
                //公式值
                if ((Component.ComponentDatas as TypeBComponentData).IsFixedValue)
                {
                    value = (Component.ComponentDatas as TypeBComponentData).FixedValue;
                }
                else
                {
                    if (!String.IsNullOrEmpty(Formula))  //自定义公式不为空
                    {
                        // A formula that reports errors binds nothing and leaves value as NaN,
                        // which the NaN check below turns into a failed calculation.
                        Expression expression = new Expression(Formula);
                        if (!expression.HasErrors())
                        {
                            foreach (var cv in SourceDatas)
                            {
                                // A row that is still NaN, for example one not yet read from the
                                // record, stops the calculation with false before any evaluation.
                                if (double.IsNaN(cv.Value)) return false;
                                expression.Parameters.Add(cv.Code, cv.Value);
                            }
                            dicRes = expression.Parameters;
                            // The result goes through its string form and double.TryParse, so a
                            // result such as a boolean, whose text does not parse, fails the
                            // calculation.
                            if (!double.TryParse(expression.Evaluate().ToString(), out value))
                            {
                                return false;
                            }
                        }
                    }
                    else  //没有公式，取第一个参数值
                    {
                        // With no formula the first row's value is used directly; a single
                        // parameter of 0.3 gives value 0.3.
                        value = SourceDatas.FirstOrDefault().Value;
                    }
                }

                if (double.IsNaN(value))
                {
                    //此时还没有从记录中获取真正的Value！提醒清空后重新获取
                    IsCalculateSuccessed = false;
                    return IsCalculateSuccessed;
                }

                //为了显示可读性更好，减少1E-16误差带来的问题
                string str_value = DecimalDigitsRound.Round(value,
                                               EvaluationData.Profile.UncertaintyDecimalDigit);

                //不确定度计算的平方根计算不涉及矢量计算，可以先不除以sensitivity的值，最后计算时再除以sensitivity的值
                if (DistributionType ==
                    DistributionTypeEnum.Arcsine)
                {
                    //反正弦分布（8.3.7）
                    Result = value / (Math.Sqrt(2));
                    // Arcsine: a value of 1 gives Result 1/√2 ≈ 0.7071. Without a formula the
                    // description shows the rounded str_value; with one it shows the formula in
                    // parentheses. The rounded string never feeds into Result.
                    CalCulateDescription = string.Format("{0} / √2",
                                                         String.IsNullOrEmpty(Formula) ?
                                                         str_value : string.Format("({0})", Formula));
                }
                else if (DistributionType ==
                         DistributionTypeEnum.Normal)
                {
                    //正态分布（8.3.4, （置信概率p=95%的B类评估的k为1.96））
                    Result = value / K;
                    // Normal divides by the configured K; a value of 0.4 with K = 2 gives Result
                    // 0.2 and the description "0.4 / 2".
                    CalCulateDescription = string.Format("{0} / {1}",
                                                         String.IsNullOrEmpty(Formula) ?
                                                         str_value : string.Format("({0})", Formula), K);
                }
                else if (DistributionType ==
                         DistributionTypeEnum.Trapezium)
                {
                    //梯形分布（8.3.3）
                    Result = value / 2;
                    // Trapezium divides by a fixed 2 here, so 0.5 gives 0.25.
                    CalCulateDescription = string.Format("{0} / 2",
                                                         String.IsNullOrEmpty(Formula) ?
                                                         str_value : string.Format("({0})", Formula));
                }
                else if (DistributionType ==
                         DistributionTypeEnum.Triangular)
                {
                    //三角分布（8.3.2）
                    Result = value / (Math.Sqrt(6));
                    // Triangular: 0.6 / √6 ≈ 0.2449.
                    CalCulateDescription = string.Format("{0} / √6",
                                                         String.IsNullOrEmpty(Formula) ?
                                                         str_value : string.Format("({0})", Formula));
                }
                else if (DistributionType ==
                         DistributionTypeEnum.TwoPoint)
                {
                    //两点分布（8.3.5）
                    Result = value;
                    // TwoPoint keeps value unchanged as Result, while the description still shows
                    // a divisor of 1.
                    CalCulateDescription = string.Format("{0} / 1",
                                                         String.IsNullOrEmpty(Formula) ?
                                                         str_value : string.Format("({0})", Formula));
                }
                else if (DistributionType ==
                         DistributionTypeEnum.Uniform)
                {
                    //均匀分布(8.3.1)
                    Result = value / (Math.Sqrt(3));
                    // Uniform: 0.3 / √3 ≈ 0.1732.
                    CalCulateDescription = string.Format("{0} / √3",
                                                         String.IsNullOrEmpty(Formula) ?
                                                         str_value : string.Format("({0})", Formula));
                }

                //已经包含了敏感系数。
                ResultWithSensitivity = Result * Sensitivity;
                // By this point ResultWithSensitivity is Result times Sensitivity, for example
                // 0.1732 × 2 = 0.3464. Only this path marks the calculation as successful.
                IsCalculateSuccessed = true;
                // With a formula, each parameter code in the description is replaced by its bound
                // value, so "(a+b) / √3" with a=1 and b=2 becomes "(1+2) / √3". For a fixed value
                // dicRes is empty and the text is unchanged.
                if (!String.IsNullOrEmpty(Formula))
                {
                    foreach (var key in dicRes.Keys)
                    {
                        CalCulateDescription = CalCulateDescription.Replace(key, dicRes[key].ToString());
                    }
                }
                return true;
            }
            catch
            {
                //calculate fail!
                return false;
            }
        }

        /// <summary>
        /// Joins the text of each row with " , ", so two rows give "a: 1mm , b: 2mm". An empty
        /// SourceDatas gives an empty string.
        /// </summary>
        public String GetString()
        {
            String SourceDataStr = string.Empty;
            SourceDataStr = string.Join(" , ",
                     SourceDatas.Select(t =>
                     t.GetString(IsMultiDatas)));
            return SourceDataStr;
        }

        /// <summary>
        /// Runs the base extraction first. The rest acts only when the evaluation data, its
        /// calibration record and the component are all present.
        /// </summary>
        public override void ExtractDataFromCalRecord()
        {
            base.ExtractDataFromCalRecord();
            if (EvaluationData != null && EvaluationData.CalRecord != null && Component != null)
            {
                if ((Component.ComponentDatas as TypeBComponentData).Parameters != null)
                {
                    foreach (ComponentCalParameter parameter in (Component.ComponentDatas as TypeBComponentData).Parameters)
                    {
                        // Record-driven parameters of a non-fixed component read their value at
                        // this set point and index. A NaN read leaves ParameterValue as it was; a
                        // valid read is rounded to the profile's uncertainty decimal digits.
                        if (!parameter.IsManualDataSource && !(Component.ComponentDatas as TypeBComponentData).IsFixedValue)
                        {
                            string unit = string.Empty;

                            double val = parameter.GetCalParameterValue(EvaluationData.CalRecord, 
                                SetPoint, SetPointUnit, SetPointData.SetpointIndex, out unit);
                            if (!double.IsNaN(val))
                                //记录中读取出的数据应遵循相应的小数位
                                parameter.ParameterValue = DecimalDigitsRound.RoundDouble(val,
                                    EvaluationData.Profile.UncertaintyDecimalDigit);

                            // The row is found by Code, so each parameter's code must match the
                            // code its row was built with in the constructor.
                            var mr = SourceDatas.FirstOrDefault(t => t.Code == parameter.Code);
                            mr.Value = parameter.ParameterValue;
                            mr.UnitString = unit;
                        }
                        else
                        {
                            // Manual parameters, and every parameter of a fixed-value component,
                            // only update units. The parameter's own unit wins; otherwise a lone
                            // row takes the component's uncertainty unit from the record.
                            if (!string.IsNullOrEmpty(parameter.ParameterUnit))
                            {
                                var mr = SourceDatas.FirstOrDefault(t => t.Code == parameter.Code);
                                if (mr != null)
                                    mr.UnitString = parameter.ParameterUnit;
                            }
                            else if (SourceDatas.Count == 1)
                            {
                                SourceDatas[0].UnitString = Component.UncertaintyUnitInfo.GetUnit(EvaluationData.CalRecord);
                            }
                        }
                    }
                    // A fixed value with an empty parameter list still needs its single row's unit
                    // set from the record.
                    if ((Component.ComponentDatas as TypeBComponentData).Parameters.Count == 0 &&
                         (Component.ComponentDatas as TypeBComponentData).IsFixedValue)
                    {
                        if (SourceDatas != null && SourceDatas.Count() == 1)
                        {
                            SourceDatas[0].UnitString = Component.UncertaintyUnitInfo.GetUnit(EvaluationData.CalRecord);
                        }
                    }
                }
                else
                {
                    // With no parameter list at all, a lone row takes the component's uncertainty
                    // unit from the record.
                    if (SourceDatas != null && SourceDatas.Count() == 1)
                    {
                        SourceDatas[0].UnitString = Component.UncertaintyUnitInfo.GetUnit(EvaluationData.CalRecord);
                    }
                }
            }
        }

        /// <summary>
        /// Only repoints SetPointData and EvaluationData; SourceDatas, Formula and the distribution
        /// settings are not rebuilt.
        /// </summary>
        public override void DataMapping(SetPointEvaluationData setPointData)
        {
            SetPointData = setPointData;
            EvaluationData = SetPointData.EvaluationData;
        }

    }

    /// <summary>
    /// One observable row of source data: Name for display, Code as the formula variable name, plus
    /// Value and UnitString. Each setter goes through SetPropertyValue so that bound views are
    /// notified.
    /// </summary>
    [Serializable]
    public class CodeAndValue : SimpleViewModel
    {
        public CodeAndValue()
        {
        }

        public CodeAndValue(string name, string code, double value)
        {
            Name = name;
            Code = code;
            Value = value;
        }

        public CodeAndValue(string name, string code, double value, string unitString)
        {
            Name = name;
            Code = code;
            Value = value;
            UnitString = unitString;
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        private string _Code;
        public string Code
        {
            get { return _Code; }
            set { SetPropertyValue(ref _Code, value, () => Code); }
        }

        private double _Value;
        public double Value
        {
            get { return _Value; }
            set { SetPropertyValue(ref _Value, value, () => Value); }
        }

        private string _UnitString;
        public string UnitString
        {
            get { return _UnitString; }
            set
            {
                SetPropertyValue(ref _UnitString, value, () => UnitString);
            }
        }

        /// <summary>
        /// Both branches produce "Name: ValueUnit" with no space between value and unit, for
        /// example "Resolution: 0.5kPa".
        /// </summary>
        public String GetString(bool withCode)
        {
            String str = string.Empty;

            if (withCode)
            {
                str = String.Format("{0}: {1}{2}", Name, Value, UnitString);
            }
            else
                str = String.Format("{0}: {1}{2}", Name, Value, UnitString);

            return str;
        }
    }



}
