/*
 * A view model for resistance thermometer tests under JJG002-2015 test data, exported by name so
 * the module can create a fresh instance each time. When MeteorologicalDeviceFunctionEnable holds,
 * ReadDutElectricy polls the panel's own temperature reading instead of the base reading path.
 * WriteCurrentSetPointDataToTestData locates the current point's round-trip slot and fills it. The
 * retry and exception overrides convert a channel's resistance to temperature through the unit's
 * sensor converter and judge it against the set point.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Electricity;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.RTD
{
    using Configuration = Cal2.Wpf.ModuleBase.Configuration;
	/// <summary>
	/// <para>****RTD温度设备测试方案ViewModel****。</para>
	/// </summary>
	[PartCreationPolicy( CreationPolicy.NonShared )]
	[ExportViewModel( "Cal2Temperature_MetRTDTestProgramVM" )]
	public class MetRTDTestProgramViewModel : Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TestProgram.RTDTestProgramViewModelBase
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
				return "Cal2UI_TemperatureTestProgram_MetRTD_TestProgramUserControl";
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
				return typeof( JJG002_2015_TestData );
			}
		}

		#endregion TestDataReflectionType

		#region IsShowCommunicationConfigurationButton
		public override bool IsShowCommunicationConfigurationButton
		{
			get
			{
				// The communication configuration button is shown exactly when the meteorological
				// device path is active.
				return MeteorologicalDeviceFunctionEnable;
			}
		}
		#endregion IsShowCommunicationConfigurationButton

		#region MeteorologicalDeviceFunctionEnable
		/// <summary>
		/// <para>****是否显示气压对比测试板块****</para>
		/// </summary>
		public override bool MeteorologicalDeviceFunctionEnable
		{
			get
			{
				// All four conditions must hold: a task exists, the unit type is a digital
				// thermometer, the product is flagged for this mode, and at least one digital
				// thermometer device is configured.
				return CalibrationTask != null && CalibrationTask.UUTType.UUTTypeID==UUTTypeConstant.T_DIGITAL_THERMOMETER && ACalProductInfo.IsTemperatureMet && Configuration.MeteorologicalDeviceHelper.DigitalThermometer.Count>0;
			}
		}
		#endregion MeteorologicalDeviceFunctionEnable

		#endregion 属性定义

		#region ReadDutElectricy
		/// <summary>
		/// 读取DUT电参数值
		/// </summary>
		public override CollectionDataBase ReadDutElectricy( TemperatureDUTTestPanel dutPanel )
		{
			if(!MeteorologicalDeviceFunctionEnable)
				return base.ReadDutElectricy( dutPanel );
			// Waits for the profile's channel reading delay first; Thread.Sleep treats the value
			// as milliseconds after truncation to int.
			Thread.Sleep( (int)CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy );
			CollectionDataRTD collect = new CollectionDataRTD( dutPanel );

			DateTime dtnow = DateTime.Now;
			// The flag is cleared before polling so a reading that was already present is not
			// taken as new.
			dutPanel.IsNewData = false;
			do
			{
				//如果取到温度
				if (dutPanel.IsNewData && dutPanel.CurrentTemperature != null && !dutPanel.CurrentTemperature.IsEmpty())
				{
					collect.TemperatureValue = dutPanel.CurrentTemperature;
					break;
				}

				// The panel is checked every 100 ms for up to 120 seconds, which blocks the
				// calling thread meanwhile.
				Thread.Sleep(100);

			}while( ( DateTime.Now - dtnow ) < new TimeSpan( 0, 0, 120 ) );

			// On timeout the collection is returned with no TemperatureValue set.
			return collect;
			
		}

		#endregion ReadDutElectricy

		#region WriteCurrentSetPointDataToTestData
		/// <summary>
		/// 保存当前检定点的数据到TestData
		/// </summary>
		public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
		{
			JJG002_2015_TestData testData = dutPanel.TestData as JJG002_2015_TestData;
			if (testData == null) return;

			//获取检定结果(只能获取第一个温测测量点)
			 TemperatureDUTSetPointDataFinalResultBase finalResult =
				testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

			// If the point is not in the test data yet, the item is synced with the task's
			// calibration profile and the lookup is repeated once.
			if(finalResult == null)
			{
				testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
				finalResult = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault( t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID );
			}

			// CurrentGroupIndex is 1-based: with two round trips, index 2 passes this check and
			// reads element [1], while index 3 returns here.
			if (finalResult == null || finalResult.RoundTripSetPointData == null ||
				finalResult.RoundTripSetPointData.Count < CurrentGroupIndex) return;
				
			TemperatureDUTRoundTripSetPointDataBase roundTripSetPointData = finalResult.RoundTripSetPointData[CurrentGroupIndex - 1];

			TemperatureIndicatorSetPointDataBase data = BuildSetPointIndicatorData(roundTripSetPointData, dutPanel);

			// The built data is stored on the panel before SetIndicatorPointData fills the
			// round-trip slot and the record data is set from it.
			dutPanel.CurrentSetPointData = data;

			SetIndicatorPointData(roundTripSetPointData, data);

			dutPanel.SetCalRecordData(dataType);
		}
		#endregion WriteCurrentSetPointDataToTestData

		#region WriteDutTestDataToSetPointData
		/// <summary>
		/// 向测试点写入数据
		/// </summary>
		public override void WriteDutTestDataToSetPointData( TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel )
		{
			RTDSetPointData spDataRTD = spData as RTDSetPointData;
			if( spDataRTD != null && dutPanel != null && dutPanel.CollectDataList!=null )
			{
				// Reading i goes to position i of UUTData, Ra and Rb, so those lists must hold at
				// least DataCount entries.
				for( int i = 0; i < dutPanel.CollectDataList.DataCount; i++ )
				{
					CollectionDataRTD collect = dutPanel.CollectDataList[i] as CollectionDataRTD;
					if( collect != null )
					{
						// A null value leaves the value already stored at that position unchanged.
						if (collect.ElectricalValue != null)
							spDataRTD.UUTData[i].Value = collect.ElectricalValue.Value;
						if (collect.Ra != null)
							spDataRTD.Ra[i].Value = collect.Ra.Value;
						if (collect.Rb != null)
							spDataRTD.Rb[i].Value = collect.Rb.Value;
					}
				}
			}
		}
		#endregion WriteDutTestDataToSetPointData

		/// <summary>
		/// 是否需要重测
		/// </summary>
		protected override bool IsNeedRetryMeasureDUTPanel(DataAcquisitionChannelData data, DataAcquisitionChannelInfoBase channelInfo, TemperatureDUTTestPanel dutPanel)
		{
			try
			{
				if (dutPanel != null)
				{
					RTDInfo rtd = dutPanel.UUTInfo as RTDInfo;
					TSensorConverterBase converter = rtd?.GetConverter();
					// The channel value is converted to ohms, then to a temperature in the
					// calibration point's unit; a missing RTD info or converter gives null and
					// forces a retry.
					Temperature temp = converter?.EtoT(data.ChannelData.ToOtherUnit(ResistanceUnit.Ohm).Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
					if (temp == null || temp.IsEmpty()) return true;
					// The error is taken against the standard temperature when one is available,
					// otherwise against the nominal point temperature.
					PhysicalQuantity error = temp - ((StandardTemperature == null || StandardTemperature.IsEmpty()) ? CurrentSetPoint.BindingCalPointTemperature : StandardTemperature);
					if (error == null || error.IsEmpty()) return true;
					bool ret = false;
					if (CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingType.ID == DataCollectorOutliersProcessingTypes.MultipleTolerance.ID)
					{
						double mulValue = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingMultipleValue;
						PhysicalQuantityRange tempRange = GetDUTToleranceRange(dutPanel, CurrentSetPoint.BindingCalPointTemperature);
						if (tempRange == null || tempRange.IsEmpty()) return false;
						// For example, with multiple 3 and tolerance ±0.5, an error of 1.2 becomes
						// 0.4 and is kept, while 1.8 becomes 0.6 and triggers a retry.
						error.Value /= mulValue;
						ret = !tempRange.Contains(error);
					}
					else
					{
						// With the fixed-value rule the threshold is inclusive: a limit of 0.3 and
						// an error of −0.3 trigger a retry.
						PhysicalQuantity cp = CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.OutliersProcessingFixedValue.ToOtherUnit(error.Unit);
						ret = Math.Abs(error.Value) >= cp.Value;
					}
					return ret;
				}
				return false;
			}
			catch
			{
				// Any exception in the check counts as no retry.
				return false;
			}
		}

		/// <summary>
		/// Flags the channel data as exceptional only when a converter exists and yields an empty
		/// temperature; a missing converter or any exception leaves the flag untouched.
		/// </summary>
		protected override void AutoDeterminationExceptionData(DataAcquisitionChannelData data, TemperatureDUTTestPanel dutPanel)
		{
			try
			{
				if (dutPanel != null)
				{
					RTDInfo rtd = dutPanel.UUTInfo as RTDInfo;
					TSensorConverterBase converter = rtd?.GetConverter();
					Temperature temp = converter?.EtoT(data.ChannelData.ToOtherUnit(ResistanceUnit.Ohm).Value, CurrentSetPoint.BindingCalPointTemperature.Unit);
					if (temp != null && temp.IsEmpty())
					{
						data.IsExistException = true;
					}
				}
			}
			catch
			{

			}
			return;
		}

	}
}
