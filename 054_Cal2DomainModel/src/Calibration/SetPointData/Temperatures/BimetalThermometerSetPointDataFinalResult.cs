/*
 * Final-result record for bimetal thermometer points: it names
 * BimetalThermometerRoundTripSetPointData as the round-trip type it is built from, and it derives
 * the allowed difference from the maximum-reading-error tolerance.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.Util;
using Cal2.Device.Interfaces;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class BimetalThermometerSetPointDataFinalResult : ThermometerSetPointDataFinalResultBase
    {
        public override Type SetPointDataFinalResultReflectionType
        {
            get { return typeof(BimetalThermometerRoundTripSetPointData); }
        }

        public BimetalThermometerSetPointDataFinalResult(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
            : base(point, testData)
        {

        }

        /// <summary>
        /// The allowed difference is half of the tolerance's absolute maximum, so a
        /// GetABSMaxValue() of 1.0 gives 0.5. An empty tolerance gives NaN instead of a number.
        /// </summary>
        protected override double GetToleranceOfDifference()
        {
            double gap = ToleranceOfMaxReadingError.IsEmpty() ?
               double.NaN : Math.Abs(ToleranceOfMaxReadingError.GetABSMaxValue() * 0.5);
            return gap;
        }
    }
}
