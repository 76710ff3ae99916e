/*
 * Round-trip set-point data for surface thermometers that adds no state of its own: it reports
 * SurfaceThermometerSetPointData as its set-point type and passes constructor arguments straight
 * to its base.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
	[Serializable]
	public class SurfaceThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
	{
		public override Type SetPointDataReflectionType
		{
			get { return typeof (SurfaceThermometerSetPointData); }
		}
  
		public SurfaceThermometerRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point,
			TestData.TestDataBase testData, System.Collections.Generic.List<SetPointDataTripType> tripTypeList)
			: base(point, testData, tripTypeList)
		{
		}
	}
}
