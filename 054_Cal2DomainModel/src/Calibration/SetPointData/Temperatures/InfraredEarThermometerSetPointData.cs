/*
 * Computes one trip of an infrared ear thermometer at a calibration point, where a blackbody
 * correction is added to the reference. CalculateRefData turns the reference readings into
 * RealTemperature in one of two ways. The first uses shown temperatures plus a gauge or electric
 * correction. The second converts the electric readings of a TC or other sensor through the
 * sensor's converter and also derives a nominal value and RefDCValue. Calculate adds
 * BlackbodyCorrectionValue, which the final-result class pushes in before calculating, then keeps
 * the reading with the largest signed error as Delta_t and judges the pass on it.
 * GetSetPointReferenceSummaryInfoStr renders the reference details as localized text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;


namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class InfraredEarThermometerSetPointData : ThermometerSetPointDataBase
    {
        /// <summary>
        /// NaN until set. Calculate adds this value directly to the reference, so an unset
        /// correction turns RealTemperature and every error into NaN.
        /// </summary>
        private double _BlackbodyCorrectionValue = double.NaN;
        /// <summary>
        /// 黑体工作炉修正值
        /// </summary>
        public double BlackbodyCorrectionValue
        {
            get { return _BlackbodyCorrectionValue; }
            set
            {
                // The display string always uses three decimals, whatever the reference or UUT
                // digit settings are.
                BlackbodyCorrectionValueString = value.Round(3);
                SetPropertyValue(ref _BlackbodyCorrectionValue, value, () => BlackbodyCorrectionValue);
            }
        }

        private string _BlackbodyCorrectionValueString;

        /// <summary>
        /// 黑体工作炉修正值
        /// </summary>
        public string BlackbodyCorrectionValueString
        {
            get { return _BlackbodyCorrectionValueString; }
            set
            {
                SetPropertyValue(ref _BlackbodyCorrectionValueString, value, () => BlackbodyCorrectionValueString);
            }
        }

        private double _MaxErrorRefValue = double.NaN;
        /// <summary>
        /// 参考仪器校准证书比较值
        /// </summary>
        public double MaxErrorRefValue
        {
            get { return _MaxErrorRefValue; }
            set
            {
                // The reference value string is rounded to reference digits, while the UUT
                // counterpart below uses UUT digits.
                MaxErrorRefValueString = value.Round(ReferenceDecimalDigits_T);
                SetPropertyValue(ref _MaxErrorRefValue, value, () => MaxErrorRefValue);
            }
        }

        private string _MaxErrorRefValueString;

        /// <summary>
        /// 参考仪器校准证书比较值
        /// </summary>
        public string MaxErrorRefValueString
        {
            get { return _MaxErrorRefValueString; }
            set
            {
                SetPropertyValue(ref _MaxErrorRefValueString, value, () => MaxErrorRefValueString);
            }
        }

        private double _MaxErrorUUTValue = double.NaN;

        /// <summary>
        /// 受检仪器误差值
        /// </summary>
        public double MaxErrorUUTValue
        {
            get { return _MaxErrorUUTValue; }
            set
            {
                MaxErrorUUTValueString = value.Round(((TemperatureTestData)TestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _MaxErrorUUTValue, value, () => MaxErrorUUTValue);
            }
        }

        private string _MaxErrorUUTValueString;

        /// <summary>
        /// 受检仪器误差值
        /// </summary>
        public string MaxErrorUUTValueString
        {
            get { return _MaxErrorUUTValueString; }
            set
            {
                SetPropertyValue(ref _MaxErrorUUTValueString, value, () => MaxErrorUUTValueString);
            }
        }


        public InfraredEarThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            UUTData = new ObservableCollection<SetPointDataValue>();
            // One slot per cycle keeps UUTData[i] paired with RefData[i] for the error loop in
            // Calculate.
            for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
            {
                UUTData.Add(new SetPointDataValueWithError());
            }
        }

        /// <summary>
        /// Returns false only on the TC and other-sensor electric path, when Reference or its
        /// converter is missing. Any other reference type reaching the electric branch leaves the
        /// reference values untouched and still returns true.
        /// </summary>
        public override bool CalculateRefData()
        {
            Temperature SP = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));

            // Shown temperatures are used directly when the flag asks for them, or when the
            // reference is a gauge or there is none.
            if ((IsUseTemperatureShowRefValue || ReferenceType == TSetPointReferenceType.TemperatureGauge) || ReferenceType == TSetPointReferenceType.None)
            {
                for (int i = 0; i < RefTemperatureData.Count; i++)
                {
                    // RefData must hold at least RefTemperatureData.Count entries.
                    // Enumerable.Average below throws if RefData is empty.
                    RefData[i].Value = RefTemperatureData[i].Value.RoundDouble(ReferenceDecimalDigits_T);
                }
                RefAverage = RefData.Average(t => t.Value).RoundDouble(ReferenceDecimalDigits_T);

                // These two values belong only to the electric conversion path, so here they are
                // marked NaN.
                NominalRefEValue = Double.NaN;
                RefDCValue = Double.NaN;
                RealTemperature = RefAverage;
                if (Reference != null)
                {
                    if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
                    {
                        RefCorrectionValue = Reference.GetTRefCorrectionValue(SP);
                        // The gauge correction is looked up at the set point, not at the measured
                        // average, and is added once after rounding.
                        RealTemperature += RefCorrectionValue.RoundDouble(ReferenceDecimalDigits_T);
                    }
                    else if (ReferenceType == TSetPointReferenceType.TC || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
                    {
                        if (EReference != null)
                        {
                            // The electric correction is looked up at RefAverage in the
                            // reference's electric unit and is applied only when it exists and is
                            // not NaN.
                            var correctionValue = EReference.GetECorrection(RefAverage, Reference.ElectricUnit);
                            if (correctionValue != null && correctionValue.CorrectionValue != null && !Double.IsNaN(correctionValue.CorrectionValue.Value))
                            {
                                ERefValueCorrectionID = correctionValue.CorrectionID;
                                ERefCorrectionValue = correctionValue.CorrectionValue.Value;

                                var sensorTec = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                                var converter = TSensorConverterHelper.GetReferenceSensorConversion(sensorTec);
                                if (converter == null)
                                    return false;

                                // Both operands are rounded to reference digits before dividing.
                                // For example, a correction of 0.004 over converter.DC of 0.040 at
                                // RealTemperature adds 0.1 to RealTemperature.
                                var _eCorrectionValue_Float = converter.DC(RealTemperature).RoundDouble(ReferenceDecimalDigits);
                                var _eCorrectionValue = ERefCorrectionValue.RoundDouble(ReferenceDecimalDigits);

                                var _RefCorrectionValue = (_eCorrectionValue / _eCorrectionValue_Float).RoundDouble(ReferenceDecimalDigits_T);
                                RealTemperature += _RefCorrectionValue;
                            }
                        }
                    }
                }

                // The deviation is measured against the set point rounded to reference temperature
                // digits.
                RealTemperatureDeviation = RealTemperature - SetPoint.RoundDouble(ReferenceDecimalDigits_T);     //计算实际偏差值
            }
            else
            {
                //判断温度源是否具备计算电阻的参考值
                if (ReferenceType == TSetPointReferenceType.TC ||
                    ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
                {
                    // A missing Reference or converter aborts with false before any reference
                    // value changes.
                    if (Reference == null)
                        return false;
                    var sensorTec = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    var converter = TSensorConverterHelper.GetReferenceSensorConversion(sensorTec);
                    if (converter == null)
                        return false;
                    // RefAverage here is the value held before this branch recomputes it below. If
                    // no usable correction is found, ERefCorrectionValue keeps whatever it held
                    // before.
                    if (EReference != null)
                    {
                        var correctionValue = EReference.GetECorrection(RefAverage, Reference.ElectricUnit);
                        if (correctionValue != null && correctionValue.CorrectionValue != null && !Double.IsNaN(correctionValue.CorrectionValue.Value))
                        {
                            ERefValueCorrectionID = correctionValue.CorrectionID;
                            ERefCorrectionValue = correctionValue.CorrectionValue.Value;
                        }
                    }

                    for (int i = 0; i < RefElectricityData.Count; i++)
                    {
                        // Readings that are NaN are skipped, so their RefData and
                        // RefTemperatureData slots keep their previous values.
                        if (RefElectricityData[i].Value.Equals(Double.NaN))  //TC工作端电阻不用剔除
                        {
                            continue;
                        }
                        Double val = RefElectricityData[i].Value.RoundDouble(ReferenceDecimalDigits);
                        val += ERefCorrectionValue.RoundDouble(ReferenceDecimalDigits);
                        if (ReferenceType == TSetPointReferenceType.TC)
                        {
                            // CoolEndRefTemperatureData must have an entry for every electric
                            // reading index. A NaN cold-end value skips the reading in the same
                            // way.
                            if (Double.IsNaN(CoolEndRefTemperatureData[i].Value))  //TC冷端温度Nan值不用剔除
                            {
                                continue;
                            }

                            // For a TC, converter.TtoE of the cold-end temperature is added to the
                            // corrected reading with rounding, before converting back to
                            // temperature.
                            val = val.AddWithDigitsRound(converter.TtoE(CoolEndRefTemperatureData[i].Value), ReferenceDecimalDigits);
                        }
                        // The converted temperature is written to both RefData and
                        // RefTemperatureData at reference temperature digits.
                        RefData[i].Value = RefTemperatureData[i].Value = converter.EtoT(val.RoundDouble(ReferenceDecimalDigits), TemperatureSetPoint.Unit).Value.RoundDouble(ReferenceDecimalDigits_T);
                    }

                    RefAverage = RefData.Average(t => t.Value).RoundDouble(ReferenceDecimalDigits_T);
                    RefTemperatureAverage = RefTemperatureData.Average(t => t.Value).RoundDouble(ReferenceDecimalDigits_T);
                    RefElectricityAverage = RefElectricityData.Average(t => t.Value).RoundDouble(ReferenceDecimalDigits);
                    // Skipped slots that hold NaN make these averages NaN, and an empty collection
                    // makes Average throw.
                    CoolEndRefTemperature = CoolEndRefTemperatureData.Average(t => t.Value).RoundDouble(ReferenceDecimalDigits_T);

                    // For SPRT and RTD sensors the nominal value is a ratio to Rtp, the
                    // converter.TtoE value at 0.01 °C.
                    if (sensorTec is SPRTTechnicalIndicator || sensorTec is RTDTechnicalIndicator)
                    {
                        NominalRefEValue = Double.NaN;
                        Double Rtp = converter.TtoE(new Temperature(0.01, TemperatureUnit.C)).RoundDouble(ReferenceDecimalDigits);
                        RtpStringForCalculation = DecimalDigitsRound.Round(Rtp, ReferenceDecimalDigits);
                        // Only at exactly 100 °C with an SPRT does a positive W100 from the
                        // indicator replace the computed ratio.
                        if (SP == new Temperature(100, TemperatureUnit.C) && sensorTec is SPRTTechnicalIndicator)
                        {
                            var W100 = (sensorTec as SPRTTechnicalIndicator);
                            if (W100 != null && W100.W100.HasValue && W100.W100.Value > 0)
                                NominalRefEValue = W100.W100.Value;

                        }
                        if (Double.IsNaN(NominalRefEValue))
                        {
                            Double nominalRef = converter.TtoE(SP).RoundDouble(ReferenceDecimalDigits);
                            // Made-up numbers: converter.TtoE(SP) of 138.5 and an Rtp of 100.0
                            // give 1.385.
                            NominalRefEValue = nominalRef / Rtp;
                        }

                        var endPV = converter.TtoE(new Temperature(SP.Value + 1, SP.Unit)) / Rtp;
                        var beginPV = converter.TtoE(new Temperature(SP.Value - 1, SP.Unit)) / Rtp;
                        // Half the ratio difference across set point ±1 degree. Ratios of 1.389
                        // and 1.381 give 0.004.
                        RefDCValue = (endPV - beginPV) / 2;
                    }
                    else
                    {
                        // Other sensors keep the nominal electric value and the converter.DC value
                        // at the set point, both undivided.
                        NominalRefEValue = converter.TtoE(SP).RoundDouble(ReferenceDecimalDigits);
                        RefDCValue = converter.DC(SP).RoundDouble(ReferenceDecimalDigits);

                    }
                    // On this path RealTemperature is the average converted temperature, with no
                    // separate correction added.
                    RealTemperature = RefTemperatureAverage;
                    RealTemperatureDeviation = RealTemperature - TemperatureSetPoint.Value.RoundDouble(ReferenceDecimalDigits_T);
                }
            }

            return true;
        }

        public override bool Calculate()
        {

            // Invalid data returns false after only refreshing the reference temperatures, and the
            // previous errors are kept.
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }

            TemperatureUUTInfo UUTInfo = (TemperatureUUTInfo)TestData.UUTInfo;
            Temperature SP = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            TemperatureRange UUTSpec = UUTInfo.GetTolerance(SP);
            ToleranceValue.SetToleranceValue(UUTSpec, TestData.UUTDecimalDigits);

            //计算平均值
            CalculateAverage();

            //计算参考值
            if (!CalculateRefData())
            {
                return false;
            }

            //表面温度值补正
            RealTemperature = RealTemperature += BlackbodyCorrectionValue;

            //计算误差
            //求误差最大值
            Double maxValue = 0;
            int maxIndex = 0;
            for (int i = 0; i < UUTData.Count; i++)
            {
                SetPointDataValueWithError uut = UUTData[i] as SetPointDataValueWithError;
                // The error is signed and taken against the reference plus the blackbody
                // correction. A reading of 37.10 against 36.90 with a correction of 0.05 gives
                // 0.15.
                uut.Error = (uut.Value - (RefData[i].Value + BlackbodyCorrectionValue)).RoundDouble(TestData.UUTDecimalDigits);
                uut.Pass = UUTSpec.Contains(new Temperature(uut.Error, TemperatureUnit.Parse(CalibrationPoint.Unit)));
                if (Math.Abs(uut.Error) > Math.Abs(maxValue))
                {
                    maxValue = uut.Error;
                    maxIndex = i;
                }
            }

            Delta_t = maxValue.RoundDouble(TestData.UUTDecimalDigits);
            // UUTData and RefData must each hold at least one entry, because index 0 is read when
            // nothing larger is found.
            MaxErrorRefValue = RefData[maxIndex].Value;
            MaxErrorUUTValue = UUTData[maxIndex].Value;
            Corrected_t = -Delta_t;
            var tempDelta_t = new Temperature(Delta_t, TemperatureUnit.Parse(CalibrationPoint.Unit));
            // The pass is judged on the single largest signed error rather than on the per-reading
            // flags.
            Passed = UUTSpec.Contains_Span(tempDelta_t);
            return true;
        }

        public override void ClearTestData()
        {
            //清空数据
            base.ClearTestData();

            // Both values go through their setters, so their strings are refreshed from NaN too.
            MaxErrorRefValue = MaxErrorUUTValue = Double.NaN;
            // The lambda assigns true and returns it, so All never stops early and every reading's
            // Pass is reset to true.
            UUTData.All(t => (t as SetPointDataValueWithError).Pass = true);
        }

        /// <summary>
        /// Builds one line per detail, chosen by reference type. The blackbody line is always
        /// included, and the electrical device number comes last without a trailing newline.
        /// </summary>
        public override string GetSetPointReferenceSummaryInfoStr()
        {
            var sb = new StringBuilder();
            if (ReferenceType == TSetPointReferenceType.TC ||
                ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
            {
                // The nominal and RefDCValue details appear only on the electric conversion path
                // and outside IsFoolCalibrationMode.
                if (!IsUseTemperatureShowRefValue && !GlobalParam.Instance.IsFoolCalibrationMode)
                {
                    // Reference may be null here, as the lines below also allow.
                    sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REAL_TEMPERATURE") + String.Format("：{0} {1}", RealTemperatureString, ((TemperatureTestData)TestData).SetPointUnitString));
                    if (ReferenceType == TSetPointReferenceType.TC)
                    {
                        sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NOMINAL") + String.Format("：{0} {1}", NominalRefEValueString, Reference?.ElectricUnitString));
                        sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_DIFFERENTIALCURRENT") + String.Format("：{0} {1}", RefDCValueString, Reference?.ElectricUnitString + "/" + ((TemperatureTestData)TestData).SetPointUnitString));
                    }
                    else
                    {
                        // Non-TC sensors label the nominal and RefDCValue values as Wtn and
                        // [dWt/dt]tn, without units.
                        sb.AppendLine(String.Format("Wtn：{0}", NominalRefEValueString));
                        sb.AppendLine(String.Format("[dWt/dt]tn：{0}", RefDCValueString));
                    }
                }
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") + String.Format("：{0}", Reference?.DeviceNo));
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_UUT_GRADUATION") + String.Format("：{0}", Reference?.TempSensorGraduation));
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_TEMPERATURE_TYPE_LEVEL") + String.Format("：{0}", Reference?.TempGrade));
            }
            else if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
            {
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") + String.Format("：{0}", Reference?.DeviceNo));
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_TEMPERATURE_TYPE_LEVEL") + String.Format("：{0}", Reference?.TempGrade));
                // Casting to decimal makes the correction print in plain decimal notation.
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATURE_REFERENCE_CORRECTION_INFO") + String.Format("{0} {1}", (decimal)RefCorrectionValue, ((TemperatureTestData)TestData).SetPointUnitString));
            }

            // The unit comes from the calibration point rather than from the test data's unit
            // string.
            sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_BLACKBODYCORRECTIONVALUE") + string.Format("：{0} {1}", BlackbodyCorrectionValueString, CalibrationPoint.Unit));

            if (EReference != null)
            {
                sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_DEVICE_NUMBER") + String.Format("：{0}", EReference.DeviceNo));
            }
            return sb.ToString();
        }
    }
}
