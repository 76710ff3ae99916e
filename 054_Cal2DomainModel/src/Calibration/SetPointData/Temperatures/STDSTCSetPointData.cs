using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.IocConfig;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Metrology;
using Cal2.DomainModel.Calibration.DataCollection;
using System.Xml.Serialization;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// One trip at one STDSTC point: rounds reference and device readings, applies cold-end and
    /// reference corrections, and derives the real temperature and e.
    /// </summary>
    [Serializable]
    public class STDSTCSetPointData : TCSetPointDataBase
    {
        public STDSTCSetPointData(GeneralTemperatureTaskCalPointInfo point,
         TestData.TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {

        }

        public override bool Calculate()
        {
            if (!ValidData())
                return false;
            // Only a thermocouple reference is handled here; any other reference type makes the
            // point fail.
            if (ReferenceType != TSetPointReferenceType.TC)
                return false;
            int decimalDigits = TestData.UUTDecimalDigits;
            int decimalDigits_T = (TestData as TemperatureTestData).UUTDecimalDigits_T;
            STDSTCInfo uutInfo = TestData.UUTInfo as STDSTCInfo;
            Temperature nominalTemperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            if (RefData1 != null && RefData2 != null)
            {
                CalculateRefData();
            }
            CalculateAverage();
            TSensorTechnicalIndicator provider = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            TSensorConverterBase tsFtcConverterBase =
                TSensorConverterHelper.GetReferenceSensorConversion(provider);
            if (tsFtcConverterBase == null)
                return false;
            // RefData is assumed to hold at least as many entries as RefElectricityData.
            for (int i = 0; i < RefElectricityData.Count; i++)
            {
                RefData[i].Value = CalculatorWithDigitsRound.RoundDouble(RefElectricityData[i].Value, ReferenceDecimalDigits);
            }
            RefAverage = CalculatorWithDigitsRound.RoundDouble(RefData.Average(t => t.Value), ReferenceDecimalDigits);
            NominalRefEValue = CalculatorWithDigitsRound.RoundDouble(tsFtcConverterBase.TtoE(nominalTemperature), ReferenceDecimalDigits);
            RefDCValue = CalculatorWithDigitsRound.RoundDouble(tsFtcConverterBase.DC(nominalTemperature), ReferenceDecimalDigits);
            List<double> eValueList = new List<double>();
            for (int i = 0; i < RefElectricityData.Count; i++)
            {
                // The cold-end temperature is turned into its EMF and added to each reading before
                // averaging, so the sum reflects a reference junction at 0.
                double coolEndValue = tsFtcConverterBase.TtoE(CoolEndRefTemperatureData[i].Value);
                eValueList.Add(CalculatorWithDigitsRound.AddWithDigitsRound(RefElectricityData[i].Value, coolEndValue, ReferenceDecimalDigits));
            }
            if (EReference != null)
            {
                // The correction is looked up at the averaged reference reading. When no valid
                // correction is found, ERefCorrectionValue keeps its earlier value.
                CorrectionBase eCorrectionBase = EReference.GetECorrection(RefAverage, Reference.ElectricUnit);
                if (eCorrectionBase != null && eCorrectionBase.CorrectionValue != null && !double.IsNaN(eCorrectionBase.CorrectionValue.Value))
                {
                    ERefValueCorrectionID = eCorrectionBase.CorrectionID;
                    ERefCorrectionValue = eCorrectionBase.CorrectionValue.Value;
                }
            }
            // The correction is added after rounding, so the sum itself is not rounded again.
            double calculateEValue = CalculatorWithDigitsRound.RoundDouble(eValueList.Average(), ReferenceDecimalDigits) + ERefCorrectionValue;
            // Reset first, so an empty conversion leaves NaN rather than a value from an earlier
            // run.
            RealTemperature = double.NaN;
            Temperature realTemperature = tsFtcConverterBase.EtoT(calculateEValue, nominalTemperature.Unit);
            if (!realTemperature.IsEmpty())
                RealTemperature = CalculatorWithDigitsRound.RoundDouble(realTemperature.Value, ReferenceDecimalDigits_T);
            RealTemperatureDeviation = RealTemperature - CalculatorWithDigitsRound.RoundDouble(SetPoint, ReferenceDecimalDigits_T);
            for (int i = 0; i < UUTElectricityData.Count; i++)
            {
                UUTData[i].Value = CalculatorWithDigitsRound.RoundDouble(UUTElectricityData[i].Value, decimalDigits);
            }
            UUTAverage = CalculatorWithDigitsRound.RoundDouble(UUTData.Average(t => t.Value), decimalDigits);
            // Both sides are rounded to the device's digits before subtracting, so Delta_e carries
            // that precision.
            Delta_e = UUTAverage - CalculatorWithDigitsRound.RoundDouble(RefAverage, decimalDigits);
            // e is the nominal reference EMF shifted by the difference between device and
            // reference.
            e = CalculatorWithDigitsRound.RoundDouble(NominalRefEValue, decimalDigits) + Delta_e;
            return true;
        }
    }
}
