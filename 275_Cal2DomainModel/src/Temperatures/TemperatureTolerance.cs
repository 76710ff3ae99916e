/*
 * Defines a temperature tolerance for one temperature range and evaluates its formulas at a set
 * point. It also defines the parameter object that carries inputs for the richer formula
 * variables. In Standard mode the tolerance is Down + Up·|t|, with both parts plain numbers. In
 * Default mode DownToleranceFormula is one expression applied as ±, or, with IsDifferenceFormula,
 * Down and Up give separate lower and upper limits. Formulas are evaluated in the range's unit,
 * and results are converted into the set point's unit or a requested unit; failures are shown or
 * logged, and callers then return empty values or false.
 */
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Text;
using Selbera.Domain;
using Selbera.ExpressionCal;
using Cal2.Util;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 溫度公式的傳入參數
    /// </summary>
    public class TemperatureToleranceExpressionParameter
    {
        /// <summary>
        /// 傳入公式運算
        /// </summary>
        public string ExpressionText { get; set; }

       
        /// <summary>
        /// 是否要顯示錯誤訊息
        /// </summary>
        public bool IsShowErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 溫度允差的單位
        /// </summary>
        public Unit ToleranceUnit { get; set; }

        /// <summary>
        /// 設定點
        /// value
        /// </summary>
        public Temperature SetPoint { get; set; }

        /// <summary>
        /// 參考值
        /// reference value
        /// </summary>
        public Temperature RefValue { get; set; }

        /// <summary>
        /// 溫度範圍
        /// range
        /// </summary>
        public TemperatureRange Range { get; set; }


        /// <summary>
        /// 與前一點溫度的差值
        /// </summary>
        public Temperature DeltaT { get; set; }

        /// <summary>
        /// Converts every value that is present, in place, so the caller's object is changed;
        /// absent values stay null. DeltaT is a difference between two temperatures, so it goes
        /// through ToUnit_Span while the others use ToUnit.
        /// </summary>
        public void ToUnit(Unit unit)
        {
            if (this.SetPoint != null)
                SetPoint = SetPoint.ToUnit(unit);

            if (this.RefValue != null)
                RefValue = RefValue.ToUnit(unit);

            if (this.Range != null)
                Range = Range.ToUnit(unit);

            if (this.DeltaT != null)
                DeltaT = DeltaT.ToUnit_Span(unit);
        }
    }


    /// <summary>
    /// 溫度允許(自訂)
    /// </summary>
    [Serializable]
    public class TemperatureTolerance:SimpleViewModel
    {
        /// <summary>
        /// 溫度的區間
        /// </summary>
        private TemperatureRange _Range;
        /// <summary>
        /// Its Unit is the unit every formula is evaluated in, and it is the fallback for
        /// ToleranceUnit.
        /// </summary>
        public TemperatureRange Range
        {
            get { return _Range; }
            set
            {
                if (SetPropertyValue(ref _Range, value, () => Range))
                {
                    RaisePropertyChanged("Range");
                }
            }
        }

        /// <summary>
        /// 允差類別
        /// </summary>
        private TemperatureToleranceType _Type;
        public TemperatureToleranceType Type
        {
            get { return _Type; }
            set
            {
                // The display text depends on Type, so it is refreshed whenever Type changes.
                if (SetPropertyValue(ref _Type, value, () => Type))
                {
                    RaisePropertyChanged("BindingToleranceText");
                }
            }
        }


        /// <summary>
        /// 溫度允差公式類別
        /// </summary>
        private TemperatureToleranceFormulaType _FormulaType;
        public TemperatureToleranceFormulaType FormulaType
        {
            get { return _FormulaType; }
            set 
            {
                // Choosing Standard resets both formulas to 0 on every assignment, even when the
                // type is already Standard, so any existing numbers are overwritten.
                if (value == TemperatureToleranceFormulaType.Standard)
                {
                    UpToleranceFormula = DownToleranceFormula = "0";
                }

                SetPropertyValue(ref _FormulaType, value, () => FormulaType); 
            }
        }

        /// <summary>
        /// 是否是差異公式
        /// </summary>
        private bool _IsDifferenceFormula = false;
        public bool IsDifferenceFormula
        {
            get { return _IsDifferenceFormula; }
            set
            {
                // Only on a switch from false to true is Up seeded from Down, so both limits start
                // equal. Example: a Down formula of 0.5 makes Up 0.5 as well.
                if(!_IsDifferenceFormula && value)
                {
                    UpToleranceFormula = DownToleranceFormula;
                }

                if (SetPropertyValue(ref _IsDifferenceFormula, value, () => IsDifferenceFormula))
                {
                    this.RaisePropertyChanged("BindingToleranceText");
                }
            }
        }



        /// <summary>
        /// 溫度允差的正負公式
        /// </summary>
        private string _DownToleranceFormula;
        public string DownToleranceFormula
        {
            get { return _DownToleranceFormula; }
            set
            {
                if (SetPropertyValue(ref _DownToleranceFormula, value, () => DownToleranceFormula))
                {
                    RaisePropertyChanged("BindingToleranceText");
                }
            }
        }

        /// <summary>
        /// 溫度允差的正公式
        /// </summary>
        private string _UpToleranceFormula;
        public string UpToleranceFormula
        {
            get { return _UpToleranceFormula; }
            set 
            {
                if (SetPropertyValue(ref _UpToleranceFormula, value, () => UpToleranceFormula))
                {
                    RaisePropertyChanged("BindingToleranceText");
                }
            }
        }

        /// <summary>
        /// 允差的單位(C,F....等)
        /// </summary>
        private Unit _ToleranceUnit;
        public Unit ToleranceUnit
        {
            get 
            {
                // An empty stored unit falls back to the range's unit, so a tolerance without its
                // own unit reads in range units.
                if (_ToleranceUnit.IsEmpty()) return this.Range.Unit;

                return _ToleranceUnit; 
            }
            set
            {
                if (SetPropertyValue(ref _ToleranceUnit, value, () => ToleranceUnit))
                {
                    RaisePropertyChanged("BindingToleranceText");
                }
            }
        }


        /// <summary>
        /// binding 文字顯示
        /// </summary>
        public string BindingToleranceText
        {
            get
            {
                string formulaString = "";

                // Example texts: Standard with Down 0.5 and Up 0.002 gives ± (0.5+0.002*|t|)
                // followed by the range unit, and Down 0 drops the constant to give ± (0.002*|t|).
                // Default shows the Down formula as written, or both formulas through the
                // localized lower/upper pattern.
                if (this.FormulaType == TemperatureToleranceFormulaType.Default)
                {
                    if (this.IsDifferenceFormula)
                    {
                        formulaString = string.Format(LanguageHelper.Instance.GetString("LANG_UUT_LOWER_UPPER"), DownToleranceFormula,UpToleranceFormula);
                    }
                    else
                    {
                        formulaString = DownToleranceFormula;
                    }
                }
                else
                {
                    if (this.DownToleranceFormula != "0")
                    {
                        formulaString = string.Format("± ({0}+{1}*|t|) {2}", DownToleranceFormula, UpToleranceFormula, Range.Unit.ToString());
                    }
                    else
                    {
                        formulaString = string.Format("± ({0}*|t|) {1}", UpToleranceFormula, Range.Unit.ToString());
                    }
                }

                return formulaString;
            }
        }

        /// <summary>
        /// 建構式
        /// </summary>
        public TemperatureTolerance()
        {
            // Going through the property setter also sets both formulas to 0, so a new instance
            // holds a zero Standard tolerance until its range and numbers are set.
            this.FormulaType = TemperatureToleranceFormulaType.Standard;


        }

        /// <summary>
        /// 是否是有效的資訊
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            if (Range.IsEmpty()) return false;

            // 如果上下數值單位不同,需要轉換成相同單位
            if (Range.Lower.Unit != Range.Upper.Unit)
            {
                // This rewrites Upper on the stored Range, so calling IsValid can change the
                // object it checks.
                Range.Upper = Range.Upper.ToOtherUnit(Range.Lower.Unit);
            }

            // Zero-width and reversed ranges are rejected. Example: 100 to 100 is invalid.
            if (Range.Lower >= Range.Upper) return false;


            // 標準公式時,需檢查是否是數字格式
            if (FormulaType== TemperatureToleranceFormulaType.Standard)
            {
                double tempValue;
                // Only Standard formulas must parse as plain numbers; Default expressions are not
                // checked here.
                if (!double.TryParse(this.DownToleranceFormula, out tempValue)) return false;

                if (!double.TryParse(this.UpToleranceFormula, out tempValue)) return false;
                
            }


            return true;
        }


        /// <summary>
        /// 依照輸入數值，計算溫度允差的比較區間 - Range
        /// Standard格式時，單位會設定為與Range的單位相同。 
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public TemperatureRange GetTemperatureToleranceRange(TemperatureToleranceExpressionParameter parameter)
        {
            // Each branch writes ExpressionText into the caller's parameter, and evaluation
            // converts that parameter to Range units, so the object is changed after the call.
            if (FormulaType == TemperatureToleranceFormulaType.Standard)
            {
                 // 使用Standard格式時
                parameter.ExpressionText = string.Format("{0}+{1}*Abs(t)", DownToleranceFormula, UpToleranceFormula);
                // Example: Down 0.5, Up 0.002 and t = −100 evaluate to 0.5 + 0.002·Abs(−100) =
                // 0.7, which gives the range −0.7 to 0.7.
                Temperature tolerance = this.GetTemperatureTolerance(parameter);
                double tempTolerance = Math.Abs(tolerance.Value);
                return new TemperatureRange(-tempTolerance, tempTolerance, tolerance.Unit);
            }
            else
            {
                // 使用Default格式時
                //   1. Down=Up，取得必須金對不等於0的公式
                //   2. 不相同時，依照Range的大小設定比較區間
                if (this.IsDifferenceFormula)
                {
                    // The lower and upper limits come from separate evaluations and keep their
                    // signs. Example: Down −0.3 and Up 0.5 give −0.3 to 0.5.
                    parameter.ExpressionText = DownToleranceFormula;
                    Temperature downTolerance = this.GetTemperatureTolerance(parameter);
                    parameter.ExpressionText = UpToleranceFormula;
                    Temperature upTolerance = this.GetTemperatureTolerance(parameter);

                    return new TemperatureRange(downTolerance, upTolerance);
                }
                else
                {
                    // Down is preferred and Up is used only when Down is empty. With neither
                    // formula there is no range to build.
                    if (!string.IsNullOrEmpty(DownToleranceFormula))
                        parameter.ExpressionText = DownToleranceFormula;
                    else if (!string.IsNullOrEmpty(UpToleranceFormula))
                        parameter.ExpressionText = UpToleranceFormula;
                    else
                        return TemperatureRange.Empty;

                    // 因為Down=Up，因此轉成範圍的方式來取得比較區間 (Range)
                    Temperature tolerance =this.GetTemperatureTolerance(parameter);
                    double tempTolerance = Math.Abs(tolerance.Value);
                    return new TemperatureRange(-tempTolerance, tempTolerance, tolerance.Unit);
                }
            }
        }

        /// <summary>
        /// 用公式計算溫度允差
        /// </summary>
        /// <returns></returns>
        Temperature GetTemperatureTolerance(TemperatureToleranceExpressionParameter parameter)
        {
            // Reads the expression result in Range units and, when the parameter names a
            // ToleranceUnit, converts it as a span into that unit. If evaluation fails,
            // Temperature.Empty is returned.
            Temperature tempTolerance = Temperature.Empty;
            double result;
            if (this.EvaluateTemperatureExpression(parameter, out result))
            {
                tempTolerance = new Temperature(result, this.Range.Unit);

                if (!parameter.ToleranceUnit.IsEmpty())
                    tempTolerance = tempTolerance.ToUnit_Span(parameter.ToleranceUnit);
            }

            return tempTolerance;
        }


        /// <summary>
        /// 使用公式以 SetPoint 計算出溫度的Tolerance,並將數值轉換為與SetPoint相同的單位
        /// </summary>
        public Temperature GetTemperatureTolerance(Temperature setPoint, string formula)
        {
            double result;
            if (this.EvaluateTemperatureExpression(formula, setPoint, out result))
            {
                // The result is taken in Range units and converted as a span, so the tolerance
                // reads in the same unit as the set point.
                return new Temperature(result, this.Range.Unit).ToUnit_Span(setPoint.Unit);
            }

            return Temperature.Empty;
        }

        /// <summary>
        /// 使用公式以 SetPoint 檢查溫度區間
        /// </summary>
        public TemperatureRange GetTemperatureToleranceRange(Temperature setPoint)
        {
            // FormulaType 為Standard 時，不用設定Up<= 100 
            if (this.FormulaType == TemperatureToleranceFormulaType.Standard)
            {
                // In Standard mode and in the single-formula case, both ends of the returned range
                // hold the same tolerance value rather than forming a ± band. The single-formula
                // case evaluates UpToleranceFormula.
                Temperature t = GetTemperatureTolerance(setPoint, string.Format("{0}+{1}*Abs(t)", DownToleranceFormula, UpToleranceFormula));
                return new TemperatureRange(t, t);
            }
            else
            {
                if (this.IsDifferenceFormula)
                {
                    Temperature temp1 = GetTemperatureTolerance(setPoint, DownToleranceFormula);
                    Temperature temp2 = GetTemperatureTolerance(setPoint, UpToleranceFormula);

                    return new TemperatureRange(temp1, temp2);
                }
                else
                {
                    Temperature temp = GetTemperatureTolerance(setPoint, UpToleranceFormula);
                    return new TemperatureRange(temp, temp);
                }
            }
        }

        /// <summary>
        /// 依照SetPoint值，取得溫度的允差Tolerance輸出文字
        /// </summary>
        public bool GetTemperatureToleranceString(Temperature setPoint, out string toleranceString)
        {
            // The output stays empty and the method returns false whenever a needed evaluation
            // fails.
            toleranceString = "";

            // FormulaType 為Standard 時，不用設定Up<= 100 
            if (this.FormulaType == TemperatureToleranceFormulaType.Standard)
            {
                Temperature t = GetTemperatureTolerance(setPoint, string.Format("{0}+{1}*Abs(t)", DownToleranceFormula, UpToleranceFormula));

                if (!t.IsEmpty())
                {
                    // Example: a tolerance of 0.70049 is rounded to 3 decimals and shown as ±0.7
                    // followed by the unit's display text.
                    toleranceString = string.Format("±{0}{1}", Math.Round(t.Value, 3), t.Unit.Display);
                    return true;
                }
            }
            else
            {
                if (!this.IsDifferenceFormula)
                {
                    // Down is used unless it is empty, the same choice the parameter-based range
                    // method makes.
                    Temperature t = GetTemperatureTolerance(setPoint, string.IsNullOrEmpty(DownToleranceFormula) ? UpToleranceFormula : DownToleranceFormula);

                    if (!t.IsEmpty())
                    {
                        toleranceString = string.Format("±{0}{1}", Math.Round(t.Value,3), t.Unit.Display);
                        return true;
                    }
                }
                else
                {
                    Temperature temp1 = GetTemperatureTolerance(setPoint, DownToleranceFormula);
                    Temperature temp2 = GetTemperatureTolerance(setPoint, UpToleranceFormula);

                    if (!temp1.IsEmpty() && !temp2.IsEmpty())
                    {
                        // Both limits are shown with the upper limit's unit; since both were
                        // converted into the set point's unit, that is the set point's unit.
                        toleranceString = string.Format("({0}~{1}){2}", DecimalDigitsRound.Round( temp1.Value,3), DecimalDigitsRound.Round(temp2.Value,3), temp2.Unit.Display);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 依照setPoint值，進行溫度允差的檢查
        /// </summary>
        public bool IsPassTemperatureTolerance(Temperature setPoint, double uutError)
        {
            // FormulaType 為Standard 時，不用設定Up<= 100 
            if (this.FormulaType == TemperatureToleranceFormulaType.Standard)
            {
                // uutError is compared in the set point's unit, because the tolerance is converted
                // into that unit first.
                double result;
                if (this.EvaluateTemperatureExpression(string.Format("{0}+{1}*Abs(t)", DownToleranceFormula, UpToleranceFormula), setPoint, out result))
                {
                    Temperature t = new Temperature(result, this.Range.Unit).ToUnit_Span(setPoint.Unit);
                    // Symmetric test. Example: with a tolerance of 0.7, errors of −0.7 and 0.7
                    // pass and 0.71 fails.
                    return Math.Abs(uutError) <= Math.Abs(t.Value);
                }
            }
            else
            {
                if (!this.IsDifferenceFormula)
                {
                    double result;

                    if (this.EvaluateTemperatureExpression(string.IsNullOrEmpty(DownToleranceFormula) ? UpToleranceFormula : DownToleranceFormula, setPoint, out result))
                    {
                        Temperature t = new Temperature(result, this.Range.Unit).ToUnit_Span(setPoint.Unit);
                        return Math.Abs(uutError) <= Math.Abs(t.Value);
                    }
                }
                else
                {
                    double result1;
                    double result2;
                    // Both formulas must evaluate, and the error must then lie between the signed
                    // limits. Example: with limits −0.3 and 0.5, an error of 0.4 passes and −0.4
                    // fails.
                    if (this.EvaluateTemperatureExpression(this.DownToleranceFormula, setPoint, out result1) && this.EvaluateTemperatureExpression(this.UpToleranceFormula, setPoint, out result2))
                    {
                        Temperature temp2 = new Temperature(result2, this.Range.Unit).ToUnit_Span(setPoint.Unit);
                        Temperature temp1 = new Temperature(result1, this.Range.Unit).ToUnit_Span(setPoint.Unit);
                        return temp1.Value <= uutError && uutError <= temp2.Value;
                    }
                }
            }

            // A failed evaluation counts as a fail.
            return false;
        }


        /// <summary>
        /// 計算公式結果
        /// </summary>
        private bool EvaluateTemperatureExpression(string formula, Temperature setPoint, out double result)
        {
            result = 0;

            Expression expression = new Expression(formula);

            // In this overload, parse errors are always shown to the user and end the evaluation.
            if (expression.HasErrors())
            {
                ACalMessageBox.ShowError(expression.Error);
                return false;
            }

            // The set point is converted to the range's unit before binding, so formulas written
            // for the range see it in that unit under both t and T.
            double t = setPoint.ToUnit(this.Range.Unit).Value;
            expression.Parameters.Add("t", t);
            expression.Parameters.Add("T", t);

            try
            {
                object value = expression.Evaluate();

                if (value != null)
                {
                    // The result is accepted only if its text parses as a double under the current
                    // culture; a null result gives false.
                    return double.TryParse(value.ToString(), out result);
                }

            }
            catch (Exception ex)
            {
                ACalMessageBox.ShowError(ex.Message);
            }

            return false;
        }

        bool EvaluateTemperatureExpression(TemperatureToleranceExpressionParameter parameter, out double result)
        {
            result = 0;
            // With no expression text there is no result.
            if (string.IsNullOrEmpty(parameter.ExpressionText)) return false;

            Dictionary<string, string> displayKeyDatas = new Dictionary<string, string>();
            displayKeyDatas.Add("Δ", "Delta");
            // The Δ mapping is passed to the expression parser along with the text.
            Expression expression = new Expression(parameter.ExpressionText, displayKeyDatas);


            // Parse errors stop evaluation only when messages are wanted. Otherwise evaluation is
            // still attempted, and any exception it throws is logged below.
            if (expression.HasErrors() && parameter.IsShowErrorMessage)
            {
                ACalMessageBox.ShowError(expression.Error);
                return false;
            }

            // 以Range單位顯示資料
            // 變數有rdg, t, fs, Δt等
            parameter.ToUnit(Range.Unit);

            // Variables missing from the parameter default to 0. rdg is the reference value, t the
            // set point, fs the span of the parameter's range and Δt the change from the previous
            // point, all in Range units after the conversion above.
            double rdg =0 ;
            if (parameter.RefValue != null)
                rdg = parameter.RefValue.Value;

            double t = 0;

            if (parameter.SetPoint != null)
                t = parameter.SetPoint.Value;

            double fs =0;
            if (parameter.Range != null)
                fs = parameter.Range.GetSpan();

            double deltaT = 0;
            if (parameter.DeltaT != null)
                deltaT = parameter.DeltaT.Value;


            expression.Parameters.Add("rdg", rdg);
            expression.Parameters.Add("t", t);
            expression.Parameters.Add("fs", fs);
            expression.Parameters.Add("Δt", deltaT);

            try
            {
                object value = expression.Evaluate();

                if (value != null)
                {
                    return double.TryParse(value.ToString(), out result);
                }

            }
            catch (Exception ex)
            {
                // Depending on IsShowErrorMessage the failure is either shown to the user or only
                // logged; both paths return false.
                if (parameter.IsShowErrorMessage)
                    ACalMessageBox.ShowError(ex.Message);
                else
                    Cal2Logger.Instance.Exception(ex);
            }

            return false;
        }

        public override string ToString()
        {
            StringBuilder value = new StringBuilder();

            // A single-point range prints only its lower value; otherwise the whole range is
            // printed. The tolerance text follows after " : ".
            if (Range.Lower == Range.Upper)
            {
                value.Append(Range.Lower.ToString());
            }
            else
            {
                value.Append(Range.ToString());
            }

            value.Append(" : ");
            value.Append(BindingToleranceText);

            return value.ToString();
        }
    }
}
