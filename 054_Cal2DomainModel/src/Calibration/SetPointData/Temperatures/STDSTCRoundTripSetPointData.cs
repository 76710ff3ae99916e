/*
 * Runs the ascending and descending STDSTCSetPointData legs of one calibration point and derives
 * their hysteresis. Each leg is given this object's TestData before it calculates. The hysteresis
 * is the absolute difference of the two legs' e values, checked against a single tolerance of
 * 0.005.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class STDSTCRoundTripSetPointData : TCRoundTripSetPointDataBase
    {
        public override Type SetPointDataReflectionType 
        {
            get 
            {
                return typeof(STDSTCSetPointData);
            }
        }

        public STDSTCRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {

        }

        protected override bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            if (spData == null)
                return false; ;
            // The leg gets the shared TestData before Calculate, because its calculation reads
            // digits and UUT info from it.
            spData.TestData = TestData;
            if (!spData.Calculate())
                return false;
            return true;
        }

        protected override bool Calculate_RoundTrip()
        {
            if (AscSetPointData == null || DescSetPointData == null)
                return false;
            AscSetPointData.TestData = TestData;
            DescSetPointData.TestData = TestData;
            // Both legs are calculated before either result is checked, so the descending leg
            // still runs when the ascending one fails.
            bool ascSuccess = AscSetPointData.Calculate();
            bool descSuccess = DescSetPointData.Calculate();
            if (!ascSuccess || !descSuccess)
                return false;
            // Both legs are cast to STDSTCSetPointData to read e; for example, e values of 10.579
            // and 10.575 give a hysteresis of 0.004.
            HysteresisError = 
                Math.Abs((AscSetPointData as STDSTCSetPointData).e - (DescSetPointData as STDSTCSetPointData).e);
            ToleranceOfHysteresisError.SetSingleToleranceValue(0.005, TestData.UUTDecimalDigits);
            IsHysteresisErrorPassed = ToleranceOfHysteresisError.IsPassed(HysteresisError);

            return true;
        }
    }
}
