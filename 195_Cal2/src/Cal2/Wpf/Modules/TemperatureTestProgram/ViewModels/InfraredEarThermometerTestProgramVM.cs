/*
 * A non-shared view model exported for infrared ear thermometer calibration. It uses the general
 * infrared views, JJG1164_2019_TestData and manual collection. WriteCurrentSetPointDataToTestData
 * writes only indicator items: it finds the current set point by InnerID, picks the round-trip
 * slot for the current group, builds indicator data from it and then calls SetCalRecordData. Other
 * item types reach SetCalRecordData with nothing written. WriteDutTestDataToSetPointData copies
 * collected temperatures into UUTData by index without rounding. No channel verification is
 * offered.
 */
using System;
using System.Linq;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Temperature;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    /// <summary>
    /// 红外耳温度计TestProgram
    /// </summary>
    [ExportViewModel("Cal2Temperature_InfraredEarThermometerTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InfraredEarThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {

        public override bool IsShowVerifyChannelButton
        {
            get
            {
                return false;
            }
        }

        public override string View
        {
            get
            {
                // Shares its user control key with the body thermometer program.
                return "Cal2UI_TemperatureTestProgram_GeneralInfraredThermometer_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_GeneralInfraredThermometer_TestProgramUserControl_ListView";
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                // This must be the same class that the cast in WriteCurrentSetPointDataToTestData
                // expects; otherwise that method exits without writing.
                return typeof(Cal2.DomainModel.Calibration.TestData.Temperatures.JJG1164_2019_TestData);
            }
        }

        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // Only the manual collection routine is offered for this instrument.
                return "ManualCollectDataProcessOfIndicator";
            }
        }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            JJG1164_2019_TestData testData = dutPanel.TestData as JJG1164_2019_TestData;
            // With a test data object of any other type the method exits before recording.
            if (testData == null) return;

            if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                var finalResult = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (finalResult == null)
                {
                    // A lookup miss leads to one sync with the task's calibration profile and a
                    // retry; a second miss ends the call below.
                    testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    finalResult = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // The 1-based group index must fit the list: with 3 entries, groups 1 to 3 read
                // indexes 0 to 2.
                if (finalResult != null && finalResult.RoundTripSetPointData != null
                    && finalResult.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    TemperatureDUTRoundTripSetPointDataBase spData = finalResult.RoundTripSetPointData[CurrentGroupIndex - 1];
                    TemperatureIndicatorSetPointDataBase spIndicatorData = BuildSetPointIndicatorData(spData, dutPanel);
                    dutPanel.CurrentSetPointData = spIndicatorData;
                    SetIndicatorPointData(spData, spIndicatorData);
                }
                else
                {
                    // Without a slot, the method leaves before SetCalRecordData.
                    return;
                }
            }
            // Switch and other non-indicator items come straight here.
            dutPanel.SetCalRecordData(dataType);
        }


        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Only thermometer set point data with a panel and a collected list gets values.
            if (spData is ThermometerSetPointDataBase && dutPanel != null && dutPanel.CollectDataList != null)
            {
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    CollectionDataBase collData = dutPanel.CollectDataList[i];
                    if (collData != null)
                    {
                        // Values are stored unrounded, and null rows or temperatures skip their
                        // slot.
                        if (collData.TemperatureValue != null)
                            (spData as ThermometerSetPointDataBase).UUTData[i].Value = collData.TemperatureValue.Value;

                    }
                }
            }
        }

        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            // Channel settings never need checking here.
            return false;
        }
    }
}
