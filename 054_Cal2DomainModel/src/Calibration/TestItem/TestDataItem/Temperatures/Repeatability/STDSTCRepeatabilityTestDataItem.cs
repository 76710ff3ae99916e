/*
 * Binds the repeatability test data item base to STDSTCSetPointDataFinalResult as its set-point
 * data type with no logic of its own; the constructor only hands the test data to the base.
 */
using System;

using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Repeatability
{
	/// <summary>
	/// 标准铂铑-铂热电偶重复性试验数据项
	/// </summary>
	[Serializable]
	public class STDSTCRepeatabilityTestDataItem : TemperatureRepeatabilityTestDataItemBase
	{
		public override Type SetPointDataReflectionType
		{
			get { return typeof(STDSTCSetPointDataFinalResult); }
		}

		public STDSTCRepeatabilityTestDataItem(TestDataBase testData) : base(testData) { }
	}
}
