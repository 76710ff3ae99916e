/*
 * Stores the readings and results for one calibration point of a resistance-output temperature
 * UUT, and derives its error and pass/fail from them. The constructor sizes four per-cycle reading
 * collections to CalibrationItemProfile.Cycles. AssignmentData parses entered strings into values,
 * and ValidData rejects any NaN. Calculate then calls CalculateAverage and CalculateRefData, so
 * the reference side sets RealTemperatureDeviation and RefTemperatureAverage first; it then
 * converts the UUT resistances to temperatures with a converter taken from the UUT info. Most
 * numeric result setters also write a rounded display string, so results should be assigned
 * through the properties rather than the fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Localization = Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 铂电阻温度器具校准点数据，主要用于铂电阻温度器具数据保存、显示和刷新计算等
    /// </summary>
    [Serializable]
    public abstract class RTDSetPointData : TemperatureIndicatorSetPointDataBase
    {
        /// <summary>
        /// Gives every collection one empty SetPointDataValue per cycle, so with Cycles = 3 each of
        /// UUTData, Ra, Rb and UUTTemperatureData holds three entries. Calculate and its helpers
        /// index all four collections with one shared loop index, and Rb[k] is read alongside Ra,
        /// so the collections must keep equal lengths.
        /// </summary>
        public RTDSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            UUTData = new ObservableCollection<SetPointDataValue>();
            Ra = new ObservableCollection<SetPointDataValue>();
            Rb = new ObservableCollection<SetPointDataValue>();
            UUTTemperatureData = new ObservableCollection<SetPointDataValue>();
            for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
            {
                UUTData.Add(new SetPointDataValue());
                Ra.Add(new SetPointDataValue());
                Rb.Add(new SetPointDataValue());
                UUTTemperatureData.Add(new SetPointDataValue());
            }
        }

        #region 成员变量

        /// <summary>
        /// Measured Rtp. When it is non-null and not empty, CalculateRefData writes its value into
        /// an SPRT converter's SensorParameter.Rtp before any conversion. The summary text also
        /// prints it for a reference graduated "SPRT".
        /// </summary>
        private Cal2.MetrologyBase.PhysicalQuantity _ActualRtp;
        private double _NominalUUTEValue;
        private double _NominalUUTDC;
        private ObservableCollection<SetPointDataValue> _UUTData;
        private ObservableCollection<SetPointDataValue> _UUTTemperatureData;
        private ObservableCollection<SetPointDataValue> _Ra;
        private ObservableCollection<SetPointDataValue> _Rb;

        /// <summary>
        /// Excluded from binary serialization, so after deserialization this field holds 0 until
        /// Calculate assigns it again.
        /// </summary>
        [NonSerialized]
        private double _UUTAverageForIndexing;
        /// <summary>
        /// Rounded to UUTDecimalDigits. By contrast, _UUTAverageForIndexing holds the same mean
        /// with no rounding.
        /// </summary>
        private double _UUTAverage;
        private double _UUTTemperatureAverage;
        private string _UUTTemperatureAverageString;
        private double _e;
        private double _t;
        private double _Delta_e;
        private double _Delta_t;
        private double _Corrected_t;
        private string _eTDeviationString;  //校准RTD的情况下，因环境温度引起的误差值
        private string _eTDeviationString_REF;  //校准RTD的情况下，考虑环境温度引起的误差值
        private string _NominalUUTEValueString;
        private string _NominalUUTDCString;
        private string _UUTAverageString;
        private string _eString;
        private string _tString;
        private string _DeltaString_e;
        private string _DeltaString_t;
        private string _CorrectedString_t;

        /// <summary>
        /// A value of 0 means no UUT electrical correction. Calculate and ClearResultData reset it
        /// to 0, not NaN, because Calculate adds it into every reading and into e.
        /// </summary>
        private double _EUUTCorrectionValue;
        private string _EUUTCorrectionValueString;
        private string _EUUTValueCorrectionID;
        private double _RaAverage;
        private string _RaAverageString;
        private double _RbAverage;
        private string _RbAverageString;
        private double _e_Ra;
        private string _eString_Ra;
        private double _e_Rb;
        private string _eString_Rb;

        /// <summary>
        /// Created here so that ClearResultData and Calculate can call ClearValue and
        /// SetToleranceValue without allocating first. Calculate fills ToleranceValue from the UUT
        /// info's tolerance at the setpoint.
        /// </summary>
        private ToleranceValue _ToleranceValue = new ToleranceValue();
        private string _ToleranceString;
        private ToleranceValue _ToleranceEValue = new ToleranceValue();
        private string _ToleranceEString;

        #endregion

        #region 重要属性

        /// <summary>
        /// 实际4端子RTP值
        /// </summary>
        public PhysicalQuantity ActualRtp
        {
            get { return this._ActualRtp; }
            set { this.SetPropertyValue(ref this._ActualRtp, value); }
        }        

        /// <summary>
        /// UUT标称值
        /// </summary>
        public double NominalUUTEValue
        {
            get { return this._NominalUUTEValue; }
            set
            {
                // NaN maps to an empty display string, so cleared results show blank. Any other
                // value is formatted with the UUT resistance digits. The string is written before
                // the backing value.
                if (double.IsNaN(value))
                    NominalUUTEValueString = "";
                else
                    NominalUUTEValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._NominalUUTEValue, value); 
            }
        }

        /// <summary>
        /// UUT标称值对应的微分电流值
        /// </summary>
        public double NominalUUTDC
        {
            get { return this._NominalUUTDC; }
            set
            {
                // Uses the same NaN-to-empty rule as NominalUUTEValue, and also formats with the
                // resistance digits, UUTDecimalDigits.
                if (double.IsNaN(value))
                    NominalUUTDCString = "";
                else
                    NominalUUTDCString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._NominalUUTDC, value); 
            }
        }

        /// <summary>
        /// UUT读数值
        /// </summary>
        public ObservableCollection<SetPointDataValue> UUTData
        {
            get { return this._UUTData; }
            set { this.SetPropertyValue(ref this._UUTData, value); }
        }

        /// <summary>
        /// UUT对应的温度数据
        /// </summary>
        public ObservableCollection<SetPointDataValue> UUTTemperatureData
        {
            get
            {
                // When the field is null, a new collection sized to Cycles is built on demand, so
                // callers indexing UUTTemperatureData get a list instead of null. UUTData, Ra and
                // Rb have no such fallback.
                if (_UUTTemperatureData == null)
                {
                    _UUTTemperatureData = new ObservableCollection<SetPointDataValue>();
                    for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
                        _UUTTemperatureData.Add(new SetPointDataValue());
                }

                return _UUTTemperatureData;
            }
            set { this.SetPropertyValue(ref this._UUTTemperatureData, value); }
        }

        /// <summary>
        /// Ra值
        /// </summary>
        public ObservableCollection<SetPointDataValue> Ra
        {
            get { return this._Ra; }
            set { this.SetPropertyValue(ref this._Ra, value); }
        }

        /// <summary>
        /// Rb值
        /// </summary>
        public ObservableCollection<SetPointDataValue> Rb
        {
            get { return this._Rb; }
            set { this.SetPropertyValue(ref this._Rb, value); }
        }
        /// <summary>
        /// UUT读数的平均值（不保留小数用于给温度指示器设置序列索引用的属性）
        /// </summary>
        public double UUTAverageForIndexing
        {
            // Set by Calculate to the unrounded mean of the UUT readings. In the three-wire case
            // it is the mean of 2·Ra − Rb computed from unrounded values.
            get { return this._UUTAverageForIndexing; }
            set { this.SetPropertyValue(ref this._UUTAverageForIndexing, value); }
        }

        /// <summary>
        /// UUT读数的平均值
        /// </summary>
        public double UUTAverage
        {
            get { return this._UUTAverage; }
            set
            {
                // The display string always goes through DecimalDigitsRound.Round with the
                // resistance digits; this setter has no NaN check.
                UUTAverageString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._UUTAverage, value); 
            }
        }

        /// <summary>
        /// UUT温度平均值
        /// </summary>
        public double UUTTemperatureAverage
        {
            get { return this._UUTTemperatureAverage; }
            set
            {
                // Temperature-valued results format with UUTDecimalDigits_T. The `as` cast yields
                // null unless TestData is a TemperatureTestData, and reading the property would
                // then throw NullReferenceException, so that type is a precondition here.
                UUTTemperatureAverageString = DecimalDigitsRound.Round(value, (this.TestData as TemperatureTestData).UUTDecimalDigits_T);
                this.SetPropertyValue(ref this._UUTTemperatureAverage, value); 
            }
        }

        /// <summary>
        /// UUT温度平均值（字符串）
        /// </summary>
        public string UUTTemperatureAverageString
        {
            get { return this._UUTTemperatureAverageString; }
            set { this.SetPropertyValue(ref this._UUTTemperatureAverageString, value); }
        }
        /// <summary>
        /// 误差e（电阻）
        /// </summary>
        public double e
        {
            get { return this._e; }
            set
            {
                // e is the UUT resistance after the ambient-deviation term and the electrical
                // correction are applied. Its string uses the resistance digits.
                if (double.IsNaN(value))
                    eString = "";
                else
                    eString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._e, value); 
            }
        }

        /// <summary>
        /// 误差t（温度）
        /// </summary>
        public double t
        {
            get { return this._t; }
            set
            {
                // t is e converted to temperature by the UUT converter. Only its display string is
                // rounded, to the temperature digits; the stored value is not.
                if (double.IsNaN(value))
                    tString = "";
                else
                    tString = DecimalDigitsRound.Round(value, (this.TestData as TemperatureTestData).UUTDecimalDigits_T);
                this.SetPropertyValue(ref this._t, value);
            }
        }

        /// <summary>
        /// UUT读数标称值偏差Δe（电阻）
        /// </summary>
        public double Delta_e
        {
            get { return this._Delta_e; }
            set
            {
                // Delta_e = e − NominalUUTEValue, in resistance units, and is shown with
                // UUTDecimalDigits.
                if (double.IsNaN(value))
                    DeltaString_e = "";
                else
                    DeltaString_e = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._Delta_e, value);
            }
        }

        /// <summary>
        /// UUT温度读数标称值偏差Δt（温度）
        /// </summary>
        public double Delta_t
        {
            get { return this._Delta_t; }
            set
            {
                // Delta_t is the value checked against the tolerance in Calculate. Its string uses
                // the temperature digits.
                if (double.IsNaN(value))
                    DeltaString_t = "";
                else
                    DeltaString_t = DecimalDigitsRound.Round(value, (this.TestData as TemperatureTestData).UUTDecimalDigits_T);
                this.SetPropertyValue(ref _Delta_t, value); 
            }

        }

        /// <summary>
        /// 修约值t（温度）
        /// </summary>
        public double Corrected_t
        {
            get { return this._Corrected_t; }
            set
            {
                // Corrected_t is always set to −Delta_t by Calculate.
                if (double.IsNaN(value))
                    CorrectedString_t = "";
                else
                    CorrectedString_t = DecimalDigitsRound.Round(value, (this.TestData as TemperatureTestData).UUTDecimalDigits_T);
                this.SetPropertyValue(ref this._Corrected_t, value);
            }
        }

        /// <summary>
        /// 因环境温度引起的误差值字符串
        /// </summary>
        public string eTDeviationString
        {
            get { return this._eTDeviationString; }
            set
            {
                this.SetPropertyValue(ref this._eTDeviationString, value);
            }
        }

        /// <summary>
        /// 考虑环境温度引起的基准误差值字符串
        /// </summary>
        public string eTDeviationString_REF
        {
            get { return this._eTDeviationString_REF; }
            set
            {
                this.SetPropertyValue(ref this._eTDeviationString_REF, value);
            }
        }        

        /// <summary>
        /// UUT标称值字符串
        /// </summary>
        public string NominalUUTEValueString
        {
            get { return this._NominalUUTEValueString; }
            set
            {
                this.SetPropertyValue(ref this._NominalUUTEValueString, value);
            }
        }

        /// <summary>
        /// UUT标称值对应的微分电流值字符串
        /// </summary>
        public string NominalUUTDCString
        {
            get { return this._NominalUUTDCString; }
            set
            {
                this.SetPropertyValue(ref this._NominalUUTDCString, value);
            }
        }

        /// <summary>
        /// UUT读数值的平均值字符串
        /// </summary>
        public string UUTAverageString
        {
            get { return this._UUTAverageString; }
            set
            {
                this.SetPropertyValue(ref this._UUTAverageString, value);
            }
        }

        /// <summary>
        /// 显示于Data Center及报表中的误差e（电阻）
        /// </summary>
        public string eString
        {
            get { return this._eString; }
            set { this.SetPropertyValue(ref this._eString, value); }
        }

        /// <summary>
        /// 显示于Data Center及报表中的误差t（温度）
        /// </summary>
        public string tString
        {
            get { return this._tString; }
            set { this.SetPropertyValue(ref this._tString, value); }
        }

        /// <summary>
        /// 显示于Data Center及报表中的误差Delta_e（电阻）
        /// </summary>
        public string DeltaString_e
        {
            get { return this._DeltaString_e; }
            set { this.SetPropertyValue(ref this._DeltaString_e, value); }
        }

        /// <summary>
        /// 显示于Data Center及报表中的误差Delta_t（温度）
        /// </summary>
        public string DeltaString_t
        {
            get { return this._DeltaString_t; }
            set { this.SetPropertyValue(ref this._DeltaString_t, value); }
        }

        /// <summary>
        /// 显示于Data Center及报表中的修约值t（温度）
        /// </summary>
        public string CorrectedString_t
        {
            get { return this._CorrectedString_t; }
            set { this.SetPropertyValue(ref this._CorrectedString_t, value); }
        }

        /// <summary>
        /// 电阻UUT校准修正值
        /// </summary>
        public double EUUTCorrectionValue
        {
            get { return this._EUUTCorrectionValue; }
            set
            {
                // Formatted with the resistance digits through a TemperatureTestData cast, with no
                // NaN-to-empty mapping. The lambda overload of SetPropertyValue passes the
                // property name as an expression.
                this.EUUTCorrectionValueString = DecimalDigitsRound.Round(value, (this.TestData as TemperatureTestData).UUTDecimalDigits);
                this.SetPropertyValue(ref _EUUTCorrectionValue, value, () => this.EUUTCorrectionValue);
            }
        }

        public string EUUTCorrectionValueString
        {
            get { return this._EUUTCorrectionValueString; }
            set { this.SetPropertyValue(ref this._EUUTCorrectionValueString, value, () => this.EUUTCorrectionValueString); }
        }

        /// <summary>
        /// 印制在电阻UUT校准修正值表格中的编号
        /// </summary>
        public string EUUTValueCorrectionID
        {
            get { return this._EUUTValueCorrectionID; }
            set { this.SetPropertyValue(ref this._EUUTValueCorrectionID, value, () => this.EUUTValueCorrectionID); }
        }

        public double RaAverage
        {
            get { return this._RaAverage; }
            set
            {
                // RaAverage and RbAverage are assigned only on the three-wire path of Calculate.
                // ClearResultData resets them to NaN, which empties their strings.
                if (double.IsNaN(value))
                    RaAverageString = "";
                else
                RaAverageString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._RaAverage, value);
            }
        }

        public string RaAverageString
        {
            get { return this._RaAverageString; }
            set
            {
                this.SetPropertyValue(ref this._RaAverageString, value); 
            }
        }

        public double RbAverage
        {
            get { return this._RbAverage; }
            set
            {
                if (double.IsNaN(value))
                    RbAverageString = "";
                else
                RbAverageString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._RbAverage, value);
            }
        }

        public string RbAverageString
        {
            get { return this._RbAverageString; }
            set { this.SetPropertyValue(ref this._RbAverageString, value); }
        }

        public double e_Ra
        {
            get { return this._e_Ra; }
            set
            {
                // e_Ra and e_Rb apply the same ambient and correction terms as e, but to RaAverage
                // and RbAverage separately.
                if (double.IsNaN(value))
                    eString_Ra = "";
                else
                    eString_Ra = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._e_Ra, value);
            }
        }

        public string eString_Ra
        {
            get { return this._eString_Ra; }
            set { this.SetPropertyValue(ref this._eString_Ra, value); }
        }

        public double e_Rb
        {
            get { return this._e_Rb; }
            set
            {
                if (double.IsNaN(value))
                    eString_Rb = "";
                else
                    eString_Rb = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                this.SetPropertyValue(ref this._e_Rb, value);
            }
        }

        public string eString_Rb
        {
            get { return this._eString_Rb; }
            set { this.SetPropertyValue(ref this._eString_Rb, value); }
        }

        public ToleranceValue ToleranceValue
        {
            get { return this._ToleranceValue; }
            set { this.SetPropertyValue(ref this._ToleranceValue, value); }
        }

        public ToleranceValue ToleranceEValue
        {
            get { return this._ToleranceEValue; }
            set { this.SetPropertyValue(ref this._ToleranceEValue, value); }
        }

        public string ToleranceString
        {
            get { return this._ToleranceString; }
            set { this.SetPropertyValue(ref this._ToleranceString, value); }
        }

        public string ToleranceEString
        {
            get { return this._ToleranceEString; }
            set { this.SetPropertyValue(ref this._ToleranceEString, value); }
        }
        #endregion

        #region 重要方法

        protected override void SetNominalRefEValueString(double value)
        {
            // Every reference nominal string is fixed at five decimals here. The private overload
            // below may widen it for an SPRT reference.
            NominalRefEValueString = DecimalDigitsRound.Round(value, 5);
        }

        private void SetNominalRefEValueString(TSensorTechnicalIndicator ti)
        {
            // Applies only when the reference indicator is an SPRTTechnicalIndicator with a
            // positive W100.
            Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator sprt = ti as Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator;
            if (sprt != null && sprt.W100.HasValue && sprt.W100.Value > 0)
            {
                double tempValue = sprt.W100.Value;
                // If DecimalDigitsRound.GetDataDigits reports more than five digits for W100,
                // NominalRefEValue (not W100 itself) is reformatted with that many digits. For
                // example, 6 reported digits give a six-decimal string. Otherwise the five-digit
                // string is kept.
                int digits = DecimalDigitsRound.GetDataDigits(tempValue);
                if (digits > 5)
                {
                    NominalRefEValueString = DecimalDigitsRound.Round(NominalRefEValue, digits);
                }
            }
        }

        protected override void SetRefDCValueString(double value)
        {
            // The reference differential value string is fixed at five decimals.
            RefDCValueString = DecimalDigitsRound.Round(value, 5);
        }

        /// <summary>
        /// 验证当前对象持有的数据的有效性
        /// </summary>
        /// <returns>是否有效，true时为有效</returns>
        public override bool ValidData()
        {
            // The base checks run first, and a false result there short-circuits the UUT checks.
            if (!base.ValidData())
                return false;

            List<double> UUTDatas = new List<double>();
            // For JJG229_2010_TestData with a three-wire RTD, the Ra and Rb readings are checked,
            // because Calculate rebuilds UUTData from them. UUTInfo must then be an RTDInfo, or
            // the cast result is null and reading WireType throws.
            if (this.TestData is JJG229_2010_TestData && (this.TestData.UUTInfo as RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire3)
            {
                foreach (var item in Ra)
                {
                    UUTDatas.Add(item.Value);
                }
                foreach (var item in Rb)
                {
                    UUTDatas.Add(item.Value);
                }
            }
            else
            {
                foreach (var item in UUTData)
                {
                    UUTDatas.Add(item.Value);
                }
            }

            // The point is valid only when PressureDataCalculator.ContainNaN reports no NaN among
            // the gathered readings. Because AssignmentData writes NaN for unparsable entries, one
            // bad or blank entry makes the whole point invalid.
            return !PressureDataCalculator.ContainNaN(UUTDatas);
        }

        /// <summary>
        /// 如果需要和上级单位溯源提供取整的稳定性和重复性,对数据进行重新赋值。
        /// </summary>
        public override void AssignmentData()
        {
            // Runs the base assignment first, then re-parses the bound text of the three
            // resistance collections into their Value. UUTTemperatureData is skipped because
            // Calculate derives it.
            base.AssignmentData();            
            double tempValue = double.NaN;
            if (UUTData != null)
            {
                foreach (var item in UUTData)
                {
                    // double.TryParse sets its out value to 0 on failure and uses the current
                    // culture. The explicit NaN in the else branch is what stops a blank or
                    // malformed entry from turning into a zero reading.
                    if (double.TryParse(item.BindingString, out tempValue))
                        item.Value = tempValue;
                    else
                        item.Value = double.NaN;
                }
            }
            if (Ra != null)
            {
                foreach (var item in Ra)
                {
                    if (double.TryParse(item.BindingString, out tempValue))
                        item.Value = tempValue;
                    else
                        item.Value = double.NaN;
                }
            }
            if (Rb != null)
            {
                foreach (var item in Rb)
                {
                    if (double.TryParse(item.BindingString, out tempValue))
                        item.Value = tempValue;
                    else
                        item.Value = double.NaN;
                }
            }
        }
        
        /// <summary>
        /// 包括温度相关的数据的清除
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();

            // Clears the readings in all four collections after the base clear. It then resets
            // every derived result through ClearResultData.
            SetPointDataValue.ClearSetPointDataValue(UUTData);
            SetPointDataValue.ClearSetPointDataValue(Ra);
            SetPointDataValue.ClearSetPointDataValue(Rb);
            SetPointDataValue.ClearSetPointDataValue(UUTTemperatureData);
            ClearResultData();
        }

        public override void ClearResultData()
        {
            base.ClearResultData();

            // The chained assignment pushes NaN through each setter from right to left. This
            // resets RaAverage first and Delta_t last, and the NaN-aware setters also empty their
            // display strings.
            this.Delta_t = this.Corrected_t = this.Delta_e = this.e = this.UUTTemperatureAverage = this.UUTAverageForIndexing = this.UUTAverage = this.NominalUUTDC = this.NominalUUTEValue = this.RealTemperatureDeviation = this.e_Rb = this.e_Ra = this.RbAverage = this.RaAverage = double.NaN;

            // The correction is reset to 0 rather than NaN because later arithmetic adds it
            // unconditionally.
            this.EUUTCorrectionValue = 0;
            this.EUUTValueCorrectionID = string.Empty;

            // The tolerance objects are cleared in place, not replaced, so any holder of these
            // instances sees the cleared state.
            this.ToleranceValue.ClearValue();
            this.ToleranceEValue.ClearValue();
        }

        public override List<string> GetECorrectionIDList()
        {
            // Starts from the base list and adds this point's UUT correction ID only when it is
            // non-empty. A point with no matched correction therefore contributes nothing, and
            // duplicates are not filtered.
            List<string> ids = base.GetECorrectionIDList();

            if (!string.IsNullOrEmpty(this.EUUTValueCorrectionID))
                ids.Add(this.EUUTValueCorrectionID);

            return ids;
        }

        public override void SetUUTDataDecimalDigits()
        {
            // Without TestData there are no digit settings to apply, so nothing is changed.
            if(this.TestData == null)
                return;

            if (UUTData != null && UUTData.Count > 0)
            {
                foreach (var item in UUTData)
                {
                    item.DecimalDigits = this.TestData.UUTDecimalDigits;
                }
            }
            if (Ra != null && Ra.Count > 0)
            {
                foreach (var item in Ra)
                {
                    item.DecimalDigits = this.TestData.UUTDecimalDigits;
                }
            }
            if (Rb != null && Rb.Count > 0)
            {
                foreach (var item in Rb)
                {
                    item.DecimalDigits = this.TestData.UUTDecimalDigits;
                }
            }
            if (UUTTemperatureData != null && UUTTemperatureData.Count > 0)
            {
                foreach (var item in UUTTemperatureData)
                {
                    // The temperature collection uses UUTDecimalDigits_T, while the three
                    // resistance collections above use UUTDecimalDigits.
                    item.DecimalDigits = (this.TestData as TemperatureTestData).UUTDecimalDigits_T;
                }
            }
        }

        /// <summary>
        /// 计算集合的平均值
        /// </summary>
        public override void CalculateAverage()
        {
            // Only the base averaging runs here. The UUT averages are computed inside Calculate.
            base.CalculateAverage();
        }

        public override bool Calculate()
        {
            // Invalid readings still update the reference temperatures. The method then returns
            // false before any UUT result is written.
            if (!this.ValidData())
            {
                this.CalculateRefTemperatureData();
                return false;
            }

            int digits = this.TestData.UUTDecimalDigits;
            int digits_T = (this.TestData as TemperatureTestData).UUTDecimalDigits_T;
            TemperatureUUTInfo info = this.TestData.UUTInfo as TemperatureUUTInfo;
            // The setpoint is built from the calibration point's numeric value and its unit text.
            // It is later used for the tolerance, the nominal values and the pass check.
            Temperature setPoint = new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            TemperatureRange tolelance = info.GetTolerance(setPoint);
            // The tolerance is looked up and stored even when a later step returns false.
            ToleranceValue.SetToleranceValue(tolelance, digits_T);

            // CalculateRefData must run before the UUT math, because it sets
            // RealTemperatureDeviation and RefTemperatureAverage, which are used below. A false
            // result stops before any UUT result changes.
            this.CalculateAverage();
            if (!this.CalculateRefData())
                return false;

            bool isThreeWire = false;
            TSensorConverterBase converter = null;
            // Only an RTDInfo can be three-wire. A DigitalThermometerInfo supplies a converter but
            // always takes the plain UUTData path.
            if (info is RTDInfo)
            {
                converter = (info as RTDInfo).GetConverter();
                isThreeWire = (info as RTDInfo).WireType == Cal2.DomainModel.Temperatures.RTDWireType.Wire3;
            }
            else if (info is DigitalThermometerInfo)
            {
                converter = (info as DigitalThermometerInfo).GetConverter();
            }

            // Any other UUT info type, or a null converter, ends the calculation with false.
            if (converter == null)
                return false;

            // Resetting the correction ID and value here stops a previous run's correction from
            // carrying over when there is no EReference or the lookup finds nothing.
            this.EUUTValueCorrectionID = string.Empty;
            this.EUUTCorrectionValue = 0;
            // When an electrical reference is present, UUTAverage is computed here before the
            // three-wire branch, because the correction lookup is keyed on the averaged reading.
            // In the three-wire case the key is built from the recombined 2·Ra − Rb values, the
            // same way the three-wire branch below recomputes UUTAverage.
            if (EReference != null)
            {
                // Example with 3 digits: Ra {100.012, 100.014} and Rb {100.004, 100.006} give 2·Ra
                // − Rb = {100.020, 100.022}, whose average rounds to 100.021.
                this.UUTAverage = isThreeWire
                    ? CalculatorWithDigitsRound.RoundDouble(Ra.Select((r, k) => 2 * CalculatorWithDigitsRound.RoundDouble(r.Value, digits) - CalculatorWithDigitsRound.RoundDouble(Rb[k].Value, digits)).Average(), digits)
                    : CalculatorWithDigitsRound.RoundDouble(UUTData.Average(t => t.Value), digits);
                // A correction is accepted only if the lookup returns an object whose
                // CorrectionValue is present and not NaN. Otherwise the zero correction set above
                // stays.
                CorrectionBase e = this.EReference.GetECorrection(this.UUTAverage, (this.TestData as TemperatureTestData).DUTOutputSingalUnit);
                if (e != null && e.CorrectionValue != null && !double.IsNaN(e.CorrectionValue.Value))
                {
                    this.EUUTValueCorrectionID = e.CorrectionID;
                    this.EUUTCorrectionValue = e.CorrectionValue.Value; 
                }
            }

            // Collects unrounded 2·Ra − Rb values, so that UUTAverageForIndexing can be the exact
            // mean.
            List<double> totalUUTdata = new List<double>();

            //3线制情况下，需要RaAverage，RbAverage，并且需要确定a值
            if (isThreeWire)
            {
                // The three-wire path overwrites UUTData[i] with 2·Ra0 − Rb0 built from
                // individually rounded readings. From here on, UUTData holds derived values rather
                // than what was entered.
                for (int i = 0; i < Ra.Count; i++)
                {
                    double Ra0 = CalculatorWithDigitsRound.RoundDouble(Ra[i].Value, digits);
                    double Rb0 = CalculatorWithDigitsRound.RoundDouble(Rb[i].Value, digits);
                    UUTData[i].Value = (2 * Ra0 - Rb0);
                    totalUUTdata.Add(2*Ra[i].Value - Rb[i].Value);
                }
                // Each mean is taken from the raw readings and then rounded to the resistance
                // digits.
                this.RaAverage = CalculatorWithDigitsRound.RoundDouble(Ra.Average(t => t.Value), digits);
                this.RbAverage = CalculatorWithDigitsRound.RoundDouble(Rb.Average(t => t.Value), digits);

                // Recomputes the same rounded mean as the EReference block, so UUTAverage agrees
                // whether or not a correction lookup happened.
                this.UUTAverage = CalculatorWithDigitsRound.RoundDouble(UUTData.Average(t => t.Value), digits);
                this.UUTAverageForIndexing = totalUUTdata.Average();
                
            }
            else
            {
                // A single rounded mean of the readings is stored for display, and the unrounded
                // mean is stored for indexing.
                this.UUTAverage = CalculatorWithDigitsRound.AverageWithDigitsRound(UUTData.Select(t => t.Value), digits);
                this.UUTAverageForIndexing = UUTData.Select(t => t.Value).Average();
            }
            //添加R值修正值
            for (int i = 0; i < UUTData.Count; i++)
            {
                // Each reading and the correction are rounded to resistance digits before they are
                // added, and the sum is rounded again before conversion. For example, reading
                // 138.512 with correction −0.004 converts from 138.508.
                double d = CalculatorWithDigitsRound.RoundDouble(UUTData[i].Value, digits);
                d += CalculatorWithDigitsRound.RoundDouble(this.EUUTCorrectionValue, digits);
                // Each converted temperature is rounded to the temperature digits.
                // UUTTemperatureData must have at least as many entries as UUTData.
                this.UUTTemperatureData[i].Value = CalculatorWithDigitsRound.RoundDouble(converter.EtoT(CalculatorWithDigitsRound.RoundDouble(d, digits)), digits_T);
            }
            // The UUT temperature average is the rounded mean of the per-reading temperatures, not
            // a conversion of the averaged resistance.
            this.UUTTemperatureAverage = CalculatorWithDigitsRound.RoundDouble(this.UUTTemperatureData.Average(t => t.Value), digits_T);

            // The nominal resistance and the differential value come from the UUT converter at the
            // setpoint, and both are rounded to the resistance digits.
            this.NominalUUTEValue = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(setPoint), digits);
            this.NominalUUTDC = CalculatorWithDigitsRound.RoundDouble(converter.DC(setPoint), digits);
            // Converts the reference-derived deviation of the real temperature from the setpoint
            // into resistance, with its sign reversed. For example, a deviation of 0.020 with
            // NominalUUTDC 0.385 gives −0.0077, which rounds to −0.008 at 3 digits.
            double temp = CalculatorWithDigitsRound.RoundDouble(- this.RealTemperatureDeviation * this.NominalUUTDC, digits);
            if (info.SubUUTType.UUTTypeID == 20023000) temp = 0; //防铜电阻校准 环境温度提高小数位     
            this.eTDeviationString = DecimalDigitsRound.Round(temp, this.TestData.UUTDecimalDigits);
            // e = UUTAverage + ambient term + rounded correction. For example, 138.520 − 0.008 +
            // 0.002 = 138.514.
            this.e = this.UUTAverage + temp;
            this.e += CalculatorWithDigitsRound.RoundDouble(this.EUUTCorrectionValue, digits);
            if (isThreeWire)
            {
                // Ra and Rb each receive the same ambient term and correction as the combined
                // value.
                this.e_Ra = this.RaAverage + temp + CalculatorWithDigitsRound.RoundDouble(this.EUUTCorrectionValue, digits);
                this.e_Rb = this.RbAverage + temp + CalculatorWithDigitsRound.RoundDouble(this.EUUTCorrectionValue, digits);
            }
            
            // The stored t is the unrounded conversion of e.
            this.t = converter.EtoT(this.e);

            // Continuing the example, with a nominal of 138.506 the result is Delta_e = 0.008.
            this.Delta_e = this.e - this.NominalUUTEValue;
            // 防铜电阻校准：计算UUT温度偏差时直接取温度平均值之差
            var unitType = info.SubUUTType.UUTTypeID;
            // The condition simplifies to IsFoolCalibrationMode or a UUTTypeID of 20023000 or
            // JJG002_2015_TestData. In that case Delta_t is the difference of the two temperature
            // averages. In all other cases it comes from Delta_e.
            if (!(!GlobalParam.Instance.IsFoolCalibrationMode && unitType != 20023000)
                                      || this.TestData is JJG002_2015_TestData)
            {
                this.Delta_t = this.UUTTemperatureAverage - this.RefTemperatureAverage; 
            }
            else
            {
                // Divides the resistance error by the differential value. In the running example,
                // 0.008 / 0.385 ≈ 0.0208, which rounds to 0.021 at three temperature digits.
                this.Delta_t = CalculatorWithDigitsRound.RoundDouble(this.Delta_e / this.NominalUUTDC, digits_T);
            }

            this.Corrected_t = -this.Delta_t;

            // Pass or fail is decided by the tolerance range's Contains_Span applied to Delta_t,
            // expressed in the setpoint's unit.
            this.Passed = tolelance.Contains_Span(new Cal2.MetrologyBase.Temperatures.Temperature(this.Delta_t, setPoint.Unit));

            return true;
        }

        /// <summary>
        /// 计算基准数据
        /// </summary>
        /// <returns></returns>
        public override bool CalculateRefData()
        {
            // The base reference calculation runs only when both RefData1 and RefData2 are
            // present, and its return value is ignored.
            if (this.RefData1 != null && this.RefData2 != null)
            {
                base.CalculateRefData();
            }
            Temperature setPoint = new Temperature(this.CalibrationPoint.SetPoint, TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            // The condition is true when IsUseTemperatureShowRefValue is true, the reference is a
            // temperature gauge, or there is no reference type. In those cases the reference is
            // taken from RefTemperatureData. Other TC or sensor references use the electrical
            // branch. Any other type computes nothing and returns true.
            if (!(IsUseTemperatureShowRefValue == false && ReferenceType != TSetPointReferenceType.TemperatureGauge) || ReferenceType == TSetPointReferenceType.None)
            {
                // Copies each reference temperature, rounded, into RefData. RefData must have at
                // least RefTemperatureData.Count entries.
                for (int i = 0; i < this.RefTemperatureData.Count; i++)
                {
                    this.RefData[i].Value = CalculatorWithDigitsRound.RoundDouble(this.RefTemperatureData[i].Value, this.ReferenceDecimalDigits_T);
                }
                this.RefAverage = CalculatorWithDigitsRound.RoundDouble(RefData.Average(t => t.Value), this.ReferenceDecimalDigits_T);
                // No electrical nominal or differential applies when the reference reports
                // temperature directly, so both are set to NaN.
                this.NominalRefEValue =
                    this.RefDCValue = double.NaN;
                this.RealTemperature = this.RefAverage;
                if (this.Reference != null)
                {
                    if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
                    {
                        // A gauge's temperature correction at the setpoint is rounded and added to
                        // the averaged reading.
                        this.RefCorrectionValue = this.Reference.GetTRefCorrectionValue(setPoint);
                        this.RealTemperature += CalculatorWithDigitsRound.RoundDouble(this.RefCorrectionValue, this.ReferenceDecimalDigits_T);
                    }
                    else if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
                    {
                        if (this.EReference != null)
                        {
                            // For TC or other sensors on the temperature path, the electrical
                            // correction is looked up with RefAverage as the key, in the
                            // reference's electric unit. The correction is recorded even when no
                            // converter is found later.
                            CorrectionBase e = this.EReference.GetECorrection(this.RefAverage, this.Reference.ElectricUnit);
                            if (e != null && e.CorrectionValue != null && !double.IsNaN(e.CorrectionValue.Value))
                            {
                                this.ERefValueCorrectionID = e.CorrectionID;
                                this.ERefCorrectionValue = e.CorrectionValue.Value;

                                Cal2.MetrologyBase.Temperatures.TSensorTechnicalIndicator ti = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                                Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase converter = Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetReferenceSensorConversion(ti);
                                if (converter != null)
                                {
                                    var dc = CalculatorWithDigitsRound.RoundDouble(converter.DC(this.RealTemperature), this.ReferenceDecimalDigits);
                                    var correct = CalculatorWithDigitsRound.RoundDouble(this.ERefCorrectionValue, this.ReferenceDecimalDigits);
                                    // Converts the electrical correction to temperature by
                                    // dividing it by the sensor's differential value at the
                                    // current real temperature. For example, 0.004 / 0.040 gives
                                    // 0.100.
                                    var dT = CalculatorWithDigitsRound.RoundDouble(correct / dc, this.ReferenceDecimalDigits_T);
                                    this.RealTemperature += dT;
                                }
                            }
                        }
                    }
                }
                // The deviation is the real temperature minus the setpoint rounded to the
                // reference temperature digits. Calculate then scales this deviation into the
                // UUT's ambient term.
                this.RealTemperatureDeviation = this.RealTemperature - CalculatorWithDigitsRound.RoundDouble(this.SetPoint, this.ReferenceDecimalDigits_T);
            }
            else if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
            {
                // The electrical path needs a reference device to obtain a converter, so a missing
                // reference returns false.
                if (this.Reference == null)
                    return false;

                Cal2.MetrologyBase.Temperatures.TSensorTechnicalIndicator ti = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase converter = Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetReferenceSensorConversion(ti);
                // The measured Rtp replaces the SPRT converter's parameter before any E-to-T or
                // T-to-E call below. The `is` test is false for null, so this line is safe to run
                // before the null check.
                if (converter is Cal2.MetrologyBase.Temperatures.Conversions.SPRTConverter && ActualRtp != null && !ActualRtp.IsEmpty())
                {
                    (converter as Cal2.MetrologyBase.Temperatures.Conversions.SPRTConverter).SensorParameter.Rtp = ActualRtp.Value;
                }
                if (converter == null)
                {
                    return false;
                }
                if (this.EReference != null)
                {
                    // The correction lookup is keyed on the mean of the measured electrical
                    // readings, before cold-junction compensation.
                    this.RefAverage = CalculatorWithDigitsRound.RoundDouble(RefElectricityData.Average(t => t.Value), this.ReferenceDecimalDigits);
                    Cal2.MetrologyBase.CorrectionBase e = this.EReference.GetECorrection(this.RefAverage, this.Reference.ElectricUnit);
                    if (e != null && e.CorrectionValue != null && !double.IsNaN(e.CorrectionValue.Value))
                    {
                        this.ERefValueCorrectionID = e.CorrectionID;
                        this.ERefCorrectionValue = e.CorrectionValue.Value;
                    }
                }

                // Keeps the rounded mean of the raw electrical readings, taken before
                // cold-junction compensation, for display and for the difference computed further
                // down.
                var tempValue = CalculatorWithDigitsRound.RoundDouble(RefElectricityData.Average(t => t.Value), this.ReferenceDecimalDigits);
                this.RefAverageStringWithouteCool = DecimalDigitsRound.Round(tempValue, this.ReferenceDecimalDigits);
                if (ReferenceType == TSetPointReferenceType.TC)
                {
                    for (int i = 0; i < this.RefElectricityData.Count; i++)
                    {
                        // For a TC, each reading is compensated by adding the converter's TtoE of
                        // that cycle's cold-end temperature, then rounded.
                        // CoolEndRefTemperatureData and RefData must each have at least
                        // RefElectricityData.Count entries.
                        var cool = converter.TtoE(this.CoolEndRefTemperatureData[i].Value);
                        this.RefData[i].Value = CalculatorWithDigitsRound.AddWithDigitsRound(RefElectricityData[i].Value, cool, this.ReferenceDecimalDigits);
                    }
                }
                else
                {
                    for (int i = 0; i < this.RefElectricityData.Count; i++)
                    {
                        this.RefData[i].Value = CalculatorWithDigitsRound.RoundDouble(this.RefElectricityData[i].Value, this.ReferenceDecimalDigits);
                    }
                }
                // RefAverage is recomputed from the compensated values. This replaces the raw mean
                // that was used as the correction lookup key.
                this.RefAverage = CalculatorWithDigitsRound.RoundDouble(this.RefData.Average(t => t.Value), this.ReferenceDecimalDigits);
                for (int i = 0; i < this.RefData.Count; i++)
                {
                    double d = this.RefData[i].Value;
                    d += CalculatorWithDigitsRound.RoundDouble(this.ERefCorrectionValue, this.ReferenceDecimalDigits);
                    // Each compensated reading plus the rounded correction is converted to
                    // temperature in the setpoint's unit, then rounded to the reference
                    // temperature digits.
                    this.RefTemperatureData[i].Value = CalculatorWithDigitsRound.RoundDouble(converter.EtoT(CalculatorWithDigitsRound.RoundDouble(d, this.ReferenceDecimalDigits), this.TemperatureSetPoint.Unit).Value, this.ReferenceDecimalDigits_T);
                }
                this.RefTemperatureAverage = CalculatorWithDigitsRound.RoundDouble(this.RefTemperatureData.Average(t => t.Value), this.ReferenceDecimalDigits_T);
                if(ReferenceType == TSetPointReferenceType.TC)
                {
                    // The cold-junction contribution shown is compensated average minus raw
                    // average. For example, 5.108 − 4.096 gives 1.012.
                    var tempDif = this.RefAverage - tempValue;
                    this.RefeCoolAverageString = DecimalDigitsRound.Round(tempDif, this.ReferenceDecimalDigits);
                }
                // de is the corrected electrical average that the non-fool branch compares with
                // the nominal value.
                var de = this.RefAverage;
                de += CalculatorWithDigitsRound.RoundDouble(this.ERefCorrectionValue, this.ReferenceDecimalDigits);
                this.RefAverageStringWithCorrection = DecimalDigitsRound.Round(de, this.ReferenceDecimalDigits);
                //伪校准模式下
                if (GlobalParam.Instance.IsFoolCalibrationMode)
                {
                    if (ti is SPRTTechnicalIndicator || ti is RTDTechnicalIndicator)
                    {
                        NominalRefEValue = double.NaN;
                        // For SPRT and RTD references, values are handled as ratios W = R / Rtp,
                        // where Rtp is the converter's resistance at 0.01 °C, rounded.
                        var Rtp = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(new Temperature(0.01, TemperatureUnit.C)), this.ReferenceDecimalDigits);
                        this.RtpStringForCalculation = DecimalDigitsRound.Round(Rtp, this.ReferenceDecimalDigits);
                        Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator sprt = ti as Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator;
                        // At exactly 100 °C, an SPRT's positive W100 is used directly as the
                        // nominal ratio.
                        if (setPoint == new Temperature(100, TemperatureUnit.C) && ti is SPRTTechnicalIndicator && sprt != null && sprt.W100.HasValue && sprt.W100.Value > 0)
                        {
                            NominalRefEValue = (ti as SPRTTechnicalIndicator).W100.Value;
                        }
                        if (double.IsNaN(NominalRefEValue))
                        {
                            // Otherwise the nominal ratio is R(setpoint) / Rtp. For example,
                            // 138.506 / 100.000 = 1.38506.
                            var Rts = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(setPoint), this.ReferenceDecimalDigits);
                            NominalRefEValue = Rts / Rtp;
                        }
                        SetNominalRefEValueString(ti);
                        // The differential is a central difference of W over ±1 unit around the
                        // setpoint, and it is not rounded. For example, (1.38890 − 1.38110) / 2 =
                        // 0.00390.
                        double RtAdd1 = converter.TtoE(new Temperature(setPoint.Value + 1, setPoint.Unit)) / Rtp;
                        double RtMinus1 = converter.TtoE(new Temperature(setPoint.Value - 1, setPoint.Unit)) / Rtp;
                        this.RefDCValue = (RtAdd1 - RtMinus1) / 2;
                    }
                    else
                    {
                        NominalRefEValue = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(setPoint), this.ReferenceDecimalDigits);
                        this.RefDCValue = CalculatorWithDigitsRound.RoundDouble(converter.DC(setPoint), this.ReferenceDecimalDigits);
                    }
                    // In this mode the real temperature is taken directly from the converted
                    // reference average, and the deviation is measured from the setpoint.
                    this.RealTemperature = this.RefTemperatureAverage;
                    this.RealTemperatureDeviation = this.RealTemperature - CalculatorWithDigitsRound.RoundDouble(this.TemperatureSetPoint.Value, this.ReferenceDecimalDigits_T);
                }
                else
                {
                    if (ti is SPRTTechnicalIndicator || ti is RTDTechnicalIndicator)
                    {
                        NominalRefEValue = double.NaN;
                        var Rtp = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(new Temperature(0.01, TemperatureUnit.C)), this.ReferenceDecimalDigits);
                        this.RtpStringForCalculation = DecimalDigitsRound.Round(Rtp, this.ReferenceDecimalDigits);
                        Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator sprt = ti as Cal2.MetrologyBase.Temperatures.SPRTTechnicalIndicator;
                        if (setPoint == new Temperature(100, TemperatureUnit.C) && ti is SPRTTechnicalIndicator && sprt != null && sprt.W100.HasValue && sprt.W100.Value > 0)
                        {
                            NominalRefEValue = (ti as SPRTTechnicalIndicator).W100.Value;
                        }
                        if (double.IsNaN(NominalRefEValue))
                        {
                            var Rts = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(setPoint), this.ReferenceDecimalDigits);
                            NominalRefEValue = Rts / Rtp;
                        }
                        SetNominalRefEValueString(ti);
                        double RtAdd1 = converter.TtoE(new Temperature(setPoint.Value + 1, setPoint.Unit)) / Rtp;
                        double RtMinus1 = converter.TtoE(new Temperature(setPoint.Value - 1, setPoint.Unit)) / Rtp;
                        this.RefDCValue = (RtAdd1 - RtMinus1) / 2;
                        // Deviation = (measured W − nominal W) / dW. For example, de 138.514 with
                        // Rtp 100.000 gives 1.38514. Subtracting 1.38506 leaves 0.00008, and
                        // dividing by 0.00390 gives about 0.0205, which rounds to 0.021.
                        this.RealTemperatureDeviation = CalculatorWithDigitsRound.RoundDouble((de / Rtp - this.NominalRefEValue) / this.RefDCValue, this.ReferenceDecimalDigits_T);
                        // The REF string uses the opposite sign convention from the deviation:
                        // nominal minus measured.
                        this.eTDeviationString_REF = DecimalDigitsRound.Round(this.NominalRefEValue - de / Rtp, this.ReferenceDecimalDigits);
                    }
                    else
                    {
                        NominalRefEValue = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(setPoint), this.ReferenceDecimalDigits);
                        this.RefDCValue = CalculatorWithDigitsRound.RoundDouble(converter.DC(setPoint), this.ReferenceDecimalDigits);
                        // Non-ratio sensors compare directly in electrical units: (de − nominal) /
                        // differential value, rounded to temperature digits.
                        this.RealTemperatureDeviation = CalculatorWithDigitsRound.RoundDouble((de - this.NominalRefEValue) / this.RefDCValue, this.ReferenceDecimalDigits_T);
                        this.eTDeviationString_REF = DecimalDigitsRound.Round(this.NominalRefEValue - de, this.ReferenceDecimalDigits);
                    }
                    // Here the real temperature is rebuilt as the rounded setpoint plus the
                    // deviation. This is the reverse of the temperature path, which derives the
                    // deviation from the real temperature.
                    this.RealTemperature = CalculatorWithDigitsRound.RoundDouble(this.SetPoint, this.ReferenceDecimalDigits_T) + this.RealTemperatureDeviation;
                }
            }
            // Also reached when neither branch applied, in which case nothing on the reference
            // side was changed.
            return true;
        }
        
        public override string GetSetPointReferenceSummaryInfoStr()
        {
            // Builds localized text lines describing the reference devices used at this point.
            StringBuilder sb = new StringBuilder();

            if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
            {
                // The derived real temperature and nominal values are listed only when the
                // reference is read electrically and fool calibration mode is off.
                if (IsUseTemperatureShowRefValue == false && !GlobalParam.Instance.IsFoolCalibrationMode)
                {
                    sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REAL_TEMPERATURE") + string.Format("：{0} {1}", this.RealTemperatureString, (this.TestData as TemperatureTestData).SetPointUnitString));
                    if (ReferenceType == TSetPointReferenceType.TC)
                    {
                        sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NOMINAL") + string.Format("：{0} {1}", this.NominalRefEValueString, this.Reference.ElectricUnitString));
                        sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_DIFFERENTIALCURRENT") + string.Format("：{0} {1}", this.RefDCValueString, this.Reference.ElectricUnitString + "/" + (this.TestData as TemperatureTestData).SetPointUnitString));
                    }
                    else
                    {
                        // Non-TC sensors report ratio quantities, so these lines print the nominal
                        // W and its differential instead of an electrical nominal.
                        sb.AppendLine(string.Format("Wtn：{0}", this.NominalRefEValueString));
                        sb.AppendLine(string.Format("[dWt/dt]tn：{0}", this.RefDCValueString));
                        if (this.Reference != null && this.Reference.TempSensorGraduation == "SPRT" && ActualRtp != null && !ActualRtp.IsEmpty())
                        {
                            sb.AppendLine(string.Format("Rtp{0}：{1}",Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RTPTEST_ACTUAL"), ActualRtp.ToString()));
                        }
                    }
                }
                // The null-conditional access leaves the value empty instead of throwing when
                // there is no reference device.
                sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") + string.Format("：{0}", this.Reference?.DeviceNo));
                sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_UUT_GRADUATION") + string.Format("：{0}", this.Reference?.TempSensorGraduation));
                sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_TEMPERATURE_TYPE_LEVEL") + string.Format("：{0}", this.Reference?.TempGrade));
            }
            else if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
            {
                sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") + string.Format("：{0}", this.Reference?.DeviceNo));
                sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_TEMPERATURE_TYPE_LEVEL") + string.Format("：{0}", this.Reference?.TempGrade));
                // The decimal conversion prints the correction in plain fixed-point form, where a
                // double could print in exponent notation.
                sb.AppendLine(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATURE_REFERENCE_CORRECTION_INFO") + string.Format("{0} {1}", (decimal)this.RefCorrectionValue, (this.TestData as TemperatureTestData).SetPointUnitString));
            }
            
            if (EReference != null)
            {
                // Append, not AppendLine, so the electrical device line ends the text without a
                // trailing line break.
                sb.Append(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_DEVICE_NUMBER") + string.Format("：{0}",this.EReference.DeviceNo));
            }
            return sb.ToString();
        }

        #endregion
    }
}
