/*
 * Binds the temperature uncertainty test data item base to NobleMetalTCSetPointDataFinalResult as
 * its set-point data type. All judging is inherited, and the constructor just hands the test data
 * to the base.
 */
using System;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Uncertainty
{
	[Serializable]
	public class NobleMetalTCUncertaintyTestDataItem : TemperatureUncertaintyTestDataItemBase
	{
		public override Type SetPointDataReflectionType
		{
			get
			{
				return typeof(NobleMetalTCSetPointDataFinalResult);
			}
		}

		public NobleMetalTCUncertaintyTestDataItem(TestDataBase testData)
			: base(testData)
		{
		}
	}
}
