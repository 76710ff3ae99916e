/*
 * A non-shared view model exported for bimetal thermometer calibration. It supplies the view keys
 * and the JJF1908_2021_TestData type to the temperature test program base class. It also chooses a
 * recognizer or manual collection routine and writes collected readings into the test data.
 * WriteCurrentSetPointDataToTestData finds the record for the current set point by InnerID and
 * fills either an indicator round-trip slot or the switch values before calling SetCalRecordData.
 * WriteDutTestDataToSetPointData copies each collected temperature, rounded to the UUT resolution,
 * into the matching UUTData slot. Channel verification is switched off.
 */
using System;
using System.Linq;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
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
    /// 双金属温度计TestProgram
    /// </summary>
    [ExportViewModel("Cal2Temperature_BimetalThermometer2021TestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BimetalThermometer2021TestProgramVM : TemperatureTestProgramViewModelBase
    {
        /// <summary>
        /// 是否指针角度调整
        /// </summary>
        public bool AngularAdjustmentWithData
        {
            get
            {
                // Fixed at true for this instrument type and does not depend on any task or
                // setting.
                return true;
            }
        }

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
                // The list view key below is this same key with a _ListView suffix.
                return "Cal2UI_TemperatureTestProgram_BimetalThermometer_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_BimetalThermometer_TestProgramUserControl_ListView";
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                // This must be the same class that WriteCurrentSetPointDataToTestData casts
                // TestData to. With any other type that cast yields null and the method returns
                // without writing anything.
                return typeof(Cal2.DomainModel.Calibration.TestData.Temperatures.JJF1908_2021_TestData);
            }
        }

        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                // The returned string names a collection routine, so enabling the instrument
                // recognizer switches readings from manual entry to the recognizer path.
                if (this.EnableInstrumentRecognizer)
                    return "RecognizerCollectDataProcessOfIndicator";
                else
                    return "ManualCollectDataProcessOfIndicator";
            }
        }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            JJF1908_2021_TestData testData = dutPanel.TestData as JJF1908_2021_TestData;
            // A test data object of another type ends the call here, so SetCalRecordData is not
            // reached either.
            if (testData == null) return;

            if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                var finalResult = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (finalResult == null)
                {
                    // When the set point is missing, the test item is synced once with the task's
                    // calibration profile and searched again. If it is still missing, the check
                    // below sends the call to the early return.
                    testData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    finalResult = testData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // CurrentGroupIndex is 1-based. With 3 round-trip entries, group 3 reads index 2,
                // while group 4 fails this check and returns without recording.
                if (finalResult != null && finalResult.RoundTripSetPointData != null
                    && finalResult.RoundTripSetPointData.Count >= CurrentGroupIndex)
                {
                    TemperatureDUTRoundTripSetPointDataBase spData = finalResult.RoundTripSetPointData[CurrentGroupIndex - 1];
                    TemperatureIndicatorSetPointDataBase spIndicatorData = BuildSetPointIndicatorData(spData, dutPanel);
                    // The panel gets the built indicator object before SetIndicatorPointData pairs
                    // it with the round-trip slot it came from.
                    dutPanel.CurrentSetPointData = spIndicatorData;
                    SetIndicatorPointData(spData, spIndicatorData);
                }
                else
                {
                    // Leaving here skips SetCalRecordData, so nothing is recorded for a point that
                    // has no slot.
                    return;
                }
            }
            else if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
            {
                var spData = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (spData == null)
                {
                    // Switch items use the same lookup, with one profile sync and retry, against
                    // TestItemOfSwitch.
                    testData.TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    spData = testData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                if (spData == null) return;
                // Reference information is stored on the set point in both the automatic and the
                // manual switch modes.
                WriteReferenceInfoToSetPointData(spData);
                if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                {
                    // In automatic mode only the current group's slot is written, and the
                    // direction picks the list. For example, group 2 ascending writes
                    // HighSwitchingValue[1] and group 2 descending writes LowSwitchingValue[1].
                    if (IsAscCalibration)
                    {
                        spData.HighSwitchingValue[this.CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                    else
                    {
                        spData.LowSwitchingValue[this.CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                }
                else
                {
                    // In manual mode every collected row i fills both the ascending value into
                    // HighSwitchingValue[i] and the descending value into LowSwitchingValue[i].
                    for (int i = 0; i < dutPanel.CollectDataList.Count; i++)
                    {
                        spData.HighSwitchingValue[i].Value = (dutPanel.CollectDataList[i] as CollectionDataSwitch).AscSwitchValue.Value;
                        spData.LowSwitchingValue[i].Value = (dutPanel.CollectDataList[i] as CollectionDataSwitch).DescSwitchValue.Value;
                    }
                }

                dutPanel.CurrentSetPointData = spData;
            }
            // This is reached after either branch, and also for an item type that is neither
            // indicator nor switch.
            dutPanel.SetCalRecordData(dataType);
        }


        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            if (spData is ThermometerSetPointDataBase && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Row i of the collected data maps to UUTData[i], so the slot order follows
                // collection order.
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    CollectionDataBase collData = dutPanel.CollectDataList[i];
                    if (collData != null)
                    {
                        // A null row or a null temperature leaves that slot as it was. Otherwise
                        // the value is rounded with RoundDoubleDataByResolution using the UUT
                        // resolution and 0.1 as the further argument.
                        if (collData.TemperatureValue != null)
                            (spData as ThermometerSetPointDataBase).UUTData[i].Value = DecimalDigitsRound.RoundDoubleDataByResolution(collData.TemperatureValue.Value, dutPanel.UUTInfo.Resolution, 0.1);

                    }
                }
            }
        }

        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            // No channel settings check is done for any calibration point.
            return false;
        }
    }
}
