/*
 * Builds the final result for an infrared ear thermometer point and supplies the blackbody
 * correction its trips depend on. The correction is computed on construction and again at the
 * start of Calculate. It uses the point's blackbody emissivity, the UUT probe emissivity, the set
 * point and the profile's ambient temperature. It falls back to 0 when the blackbody is disabled
 * or any step throws. Calculate copies the value into the ascending and descending data of every
 * round trip before handing over to the base calculation. The pass state is taken from
 * IsReadingErrorPassed.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class InfraredEarThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        public override Type SetPointDataFinalResultReflectionType
        {
            get
            {
                return (typeof(InfraredEarThermometerRoundTripSetPointData));
            }
        }

        /// <summary>
        /// Defaults to 0, unlike the NaN of the trip class, so an uncomputed correction adds
        /// nothing.
        /// </summary>
        private double _BlackbodyCorrectionValue = 0;
        /// <summary>
        /// 黑体工作炉修正值
        /// </summary>
        public double BlackbodyCorrectionValue
        {
            get { return _BlackbodyCorrectionValue; }
            set
            {
                // The string is rounded to reference digits, whereas the trip class rounds its
                // copy to three. TestData must be a TemperatureTestData.
                BlackbodyCorrectionValueString = value.Round(((TemperatureTestData)TestData).ReferenceDecimalDigits);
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

        public InfraredEarThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {
            CalculateBlackbodyCorrectionValue();
        }

        public void CalculateBlackbodyCorrectionValue()
        {
            // Without a calibration point the correction keeps its current value.
            if (CalibrationPoint == null)
                return;
            GeneralTemperatureTaskCalPointInfo point = (CalibrationPoint as GeneralTemperatureTaskCalPointInfo);
            try
            {
                if (point.EnableBlackbody)
                {
                    double blackbodyEmissivity = point.BlackbodyEmissivity;
                    double probeEmissivity = (this.TestData.UUTInfo as InfraredThermometerInfo).ProbeEmissivity;
                    MetrologyBase.Temperatures.Temperature setPoint = TemperatureSetPoint;
                    MetrologyBase.Temperatures.Temperature ambient = new MetrologyBase.Temperatures.Temperature(Convert.ToDouble(TestData.Profile.Temperature), Selbera.Domain.Thermology.TemperatureUnit.Parse(TestData.Profile.TemperatureUnit));
                    // The converter result is rounded to three decimals before it is stored.
                    BlackbodyCorrectionValue = Math.Round(BlackbodyTemperatureConverterV2.GetBlackbodyCorrectionValue(blackbodyEmissivity, probeEmissivity, setPoint, ambient), 3);
                }
                else
                {
                    BlackbodyCorrectionValue = 0;
                }
            }
            catch
            {
                BlackbodyCorrectionValue = 0;
            }

        }

        public override bool Calculate()
        {
            CalculateBlackbodyCorrectionValue();

            // This must run before base.Calculate so each trip adds the current correction.
            // Non-null trip data must be InfraredEarThermometerSetPointData.
            foreach (var item in RoundTripSetPointData)
            {
                if (item.AscSetPointData != null)
                    (item.AscSetPointData as InfraredEarThermometerSetPointData).BlackbodyCorrectionValue = BlackbodyCorrectionValue;
                if (item.DescSetPointData != null)
                    (item.DescSetPointData as InfraredEarThermometerSetPointData).BlackbodyCorrectionValue = BlackbodyCorrectionValue;
            }

            return base.Calculate();
        }

        protected override void AfterCalculateIndicatorResult()
        {
            // Passed is taken from IsReadingErrorPassed as it stands when this hook runs.
            Passed = IsReadingErrorPassed;
        }

        protected override void ClearResult()
        {
            base.ClearResult();
            // Passed goes back to null, meaning no result.
            Passed = null;
        }
    }
}
