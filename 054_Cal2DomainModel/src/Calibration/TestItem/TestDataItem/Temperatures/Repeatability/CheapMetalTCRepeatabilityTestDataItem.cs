/*
 * Binds the repeatability test data item base to CheapMetalTCSetPointDataFinalResult as its
 * set-point data type and adds no logic of its own; the constructor only hands the test data to
 * the base.
 */
using System;

using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Repeatability
{
	/// <summary>
	/// 廉金属热电偶重复性试验数据项
	/// </summary>
	[Serializable]
	public class CheapMetalTCRepeatabilityTestDataItem : TemperatureRepeatabilityTestDataItemBase
	{
		public override Type SetPointDataReflectionType
		{
			get { return typeof(CheapMetalTCSetPointDataFinalResult); }
		}

		public CheapMetalTCRepeatabilityTestDataItem(TestDataBase testData) : base(testData) { }
	}
}
