using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.DataCollection;
using Cal2.DomainModel.Calibration.Profiles.MultiFunction;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Database.Inspective;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Thermology;
using Cal2.Metrology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// Final result for one STDSTC calibration point, built from its round-trip data; reading error
    /// is left empty and repeatability is reduced by the reference dC value.
    /// </summary>
    [Serializable]
    public class STDSTCSetPointDataFinalResult : TCSetPointDataFinalResultBase
    {
        public override Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(STDSTCRoundTripSetPointData); }
        }

        /// <summary>
        /// Nothing is added to the base construction.
        /// </summary>
        public STDSTCSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {

        }

        /// <summary>
        /// Deliberately empty, so no reading error is derived for this device type.
        /// </summary>
        protected override void CalculateReadingError()
        {
        }

        /// <summary>
        /// Difference tolerance depends only on the accuracy value: 1 gives 0.003, any other value
        /// gives 0.004.
        /// </summary>
        protected override double GetToleranceOfDifference()
        {
            STDSTCInfo stdStcInfo = TestData.UUTInfo as STDSTCInfo;
            if (stdStcInfo.Accuracy.Value == 1)
                return 0.003;
            else
                return 0.004;
        }

        /// <summary>
        /// Returns false when there are fewer than two trips, no tolerance, no certificate points,
        /// no copper or zinc value, or no aluminum or antimony value to build a conversion from.
        /// </summary>
        public override bool CalculateRepeatability()
        {
            if (RoundTripSetPointData == null || RoundTripSetPointData.Count < 2)
                return false;
            TemperatureIndicatorCalibrationItem calItem = CalibrationItemProfile as TemperatureIndicatorCalibrationItem;
            if (calItem == null || calItem.TemperatureTolerance == null || calItem.TemperatureTolerance.IsEmpty())
                return false;
            // The repeatability tolerance is set before the certificate checks, so it stays set
            // even when the method later returns false.
            ToleranceOfRepeatability.SetSingleToleranceValue(calItem.TemperatureTolerance.Value, TestData.UUTDecimalDigits);

            TemperatureDUTCalibrationProfile temperatureDUTProfile =
                TestData.UUTInfo.DUTProfile as TemperatureDUTCalibrationProfile;
            if (temperatureDUTProfile == null || temperatureDUTProfile.CertData == null || temperatureDUTProfile.CertData.Points == null)
                return false;
            // Each fixed point is taken as the first certificate entry whose set point, in the
            // certificate's unit, the indicator recognises; later matches are ignored.
            TemperatureCertificateSetPointData copperTemperatureCertSetPointData =
                temperatureDUTProfile.CertData.Points.FirstOrDefault(t => STCTechnicalIndicator.IsCopperPoint(new Temperature(t.SetPoint, temperatureDUTProfile.CertData.SetPointUnit)));
            TemperatureCertificateSetPointData zincTemperatureCertSetPointData =
                temperatureDUTProfile.CertData.Points.FirstOrDefault(t => STCTechnicalIndicator.IsZincPoint(new Temperature(t.SetPoint, temperatureDUTProfile.CertData.SetPointUnit)));
            TemperatureCertificateSetPointData aluminumTemperatureCertSetPointData =
                temperatureDUTProfile.CertData.Points.FirstOrDefault(t => STCTechnicalIndicator.IsAluminumPoint(new Temperature(t.SetPoint, temperatureDUTProfile.CertData.SetPointUnit)));
            TemperatureCertificateSetPointData antimonyTemperatureCertSetPointData =
                temperatureDUTProfile.CertData.Points.FirstOrDefault(t => STCTechnicalIndicator.IsAntimonyPoint(new Temperature(t.SetPoint, temperatureDUTProfile.CertData.SetPointUnit)));
            if (copperTemperatureCertSetPointData == null || copperTemperatureCertSetPointData.Value == null ||
                zincTemperatureCertSetPointData == null || zincTemperatureCertSetPointData.Value == null)
                return false;
            // NaN marks that no conversion could be built; the check below relies on it staying
            // NaN.
            double convertReferenceTemperature = double.NaN;
            if (aluminumTemperatureCertSetPointData != null && aluminumTemperatureCertSetPointData.Value != null)
            {
                STCTechnicalIndicator stcProvider = new STCTechnicalIndicator
                {
                    Zinc = zincTemperatureCertSetPointData.Value.Value,
                    Aluminum = aluminumTemperatureCertSetPointData.Value.Value,
                    Antimony = double.NaN,
                    Copper = copperTemperatureCertSetPointData.Value.Value
                };
                TSensorConverterBase sftcConverterBase =
                    TSensorConverterHelper.GetReferenceSensorConversion(stcProvider);
                convertReferenceTemperature = sftcConverterBase.DC(TemperatureSetPoint);
            }
            // When both aluminum and antimony values exist, this antimony-based conversion runs
            // second and its result replaces the aluminum one.
            if (antimonyTemperatureCertSetPointData != null && antimonyTemperatureCertSetPointData.Value != null)
            {
                STCTechnicalIndicator stcProvider = new STCTechnicalIndicator
                {
                    Zinc = zincTemperatureCertSetPointData.Value.Value,
                    Aluminum = double.NaN,
                    Antimony = antimonyTemperatureCertSetPointData.Value.Value,
                    Copper = copperTemperatureCertSetPointData.Value.Value
                };
                TSensorConverterBase tsFtcConverterBase =
                     TSensorConverterHelper.GetReferenceSensorConversion(stcProvider);
                convertReferenceTemperature = tsFtcConverterBase.DC(TemperatureSetPoint);
            }
            if (double.IsNaN(convertReferenceTemperature))
                return false;
            // The larger standard deviation of e across the ascending and descending trips,
            // divided by dC, gives a temperature figure. For example, 0.0006 divided by 0.012
            // gives 0.05.
            double repeatabilityEValue = Math.Max(CalculateStandardDeviation(SelectASCData<TCSetPointDataBase, double>(spData => spData.e)),
                CalculateStandardDeviation(SelectDESCData<TCSetPointDataBase, double>(spData => spData.e))) / convertReferenceTemperature;
            // Built in the point's unit and converted as a span, so only the scale changes and no
            // offset is applied.
            Repeatability = new Temperature(repeatabilityEValue, TemperatureUnit.Parse(CalibrationPoint.Unit)).
                ToUnit_Span(calItem.TemperatureTolerance.Unit).Value;
            IsRepeatabilityPassed = ToleranceOfRepeatability.IsPassed(Repeatability);
            // The pass flag is set even when the value is NaN; only the return value reports that
            // case.
            return !double.IsNaN(repeatabilityEValue);
        }
    }
}
