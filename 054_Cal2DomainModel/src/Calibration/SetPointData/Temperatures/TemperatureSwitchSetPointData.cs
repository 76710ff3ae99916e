/*
 * Temperature-switch set-point data that forwards the calibration point and test data to its base
 * and adds no state.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
	[Serializable]
	public class TemperatureSwitchSetPointData : TemperatureSwitchSetPointDataBase
	{
		public TemperatureSwitchSetPointData(GeneralTemperatureTaskCalPointInfo point, TestData.TestDataBase testData)
			: base(point, testData)
		{
		} 
	}
}
