/*
 * Round-trip set-point data for transformer winding thermometers. It adds no state, reports
 * TransformerWindingThermometerSetPointData as its set-point type, and passes constructor
 * arguments straight to its base.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
	[Serializable]
	public class TransformerWindingThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
	{
		public override Type SetPointDataReflectionType
		{
			get { return typeof (TransformerWindingThermometerSetPointData); }
		}
  
		public TransformerWindingThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
			TestData.TestDataBase testData, System.Collections.Generic.List<SetPointDataTripType> tripTypeList)
			: base(point, testData, tripTypeList)
		{
		}
	}
}
