/*
 * A view model for resistance thermometer tests that store results as GB/T 30121-2013 test data,
 * extending the general RTD test program and exported by its own name. It overrides the view and
 * list view names, the test data type used for reflection, and the step that copies the current
 * set point's readings into the unit's test data.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.RTD
{
	/// <summary>
	/// RTD温度设备测试方案ViewModel
	/// </summary>
	[PartCreationPolicy( CreationPolicy.NonShared )]
	[ExportViewModel( "Cal2Temperature_RTDGBT30121_2013TestProgramVM" )]
	public class RTDGBT30121_2013TestProgramViewModel : RTDTestProgramViewModel
	{
		#region 属性定义

		#region View
		/// <summary>
		/// 该UIElement的完全有界名称/标识符
		/// </summary>
		public override string View
		{
			get
			{
				return "Cal2UI_TemperatureTestProgram_RTD_TestProgramUserControl";
			}
		}
		#endregion View

		#region ListView
		/// <summary>
		/// 该ListView的完全有界名称/标识符
		/// </summary>
		public override string ListView
		{
			get
			{
				return "Cal2UI_TemperatureTestProgram_RTD_TestProgramUserControl_ListView";
			}
		}
		#endregion ListView

		#region TestDataReflectionType
		/// <summary>
		/// 测试数据类型（用于反射的类型）
		/// </summary>
		public override Type TestDataReflectionType
		{
			get
			{
				// The type name is spelled TeatData and must match the domain class exactly.
				return typeof( GBT30121_2013_TeatData );
			}
		}
		#endregion TestDataReflectionType

		#endregion 属性定义

		#region WriteCurrentSetPointDataToTestData
		/// <summary>
		/// 保存当前检定点的数据到TestData
		/// </summary>
		public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
		{
			// If the panel holds test data of another type, nothing is written and no error is
			// raised.
			GBT30121_2013_TeatData testData = dutPanel.TestData as GBT30121_2013_TeatData;
			if (testData == null) return;

			//获取检定结果(只能获取第一个温测测量点)
			 TemperatureDUTSetPointDataFinalResultBase finalResult =
				testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

			// A missing point triggers one sync with the task's calibration profile and a second
			// lookup.
			if(finalResult == null)
			{
				testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
				finalResult = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault( t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID );
			}

			// CurrentGroupIndex counts round trips from 1, so group 1 fills element [0].
			if (finalResult == null || finalResult.RoundTripSetPointData == null ||
				finalResult.RoundTripSetPointData.Count < CurrentGroupIndex) return;
				
			TemperatureDUTRoundTripSetPointDataBase roundTripSetPointData = finalResult.RoundTripSetPointData[CurrentGroupIndex - 1];

			TemperatureIndicatorSetPointDataBase data = BuildSetPointIndicatorData(roundTripSetPointData, dutPanel);

			dutPanel.CurrentSetPointData = data;

			SetIndicatorPointData(roundTripSetPointData, data);

			// The record data is set only after the point data is placed on the panel and in the
			// round-trip slot.
			dutPanel.SetCalRecordData(dataType);
		}
		#endregion WriteCurrentSetPointDataToTestData
	}
}
