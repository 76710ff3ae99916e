/*
 * Test program view model for temperature indication controllers, exported to MEF with a new
 * instance per import. It handles both indicator and switch calibration items. It supplies the
 * view names, the JJG874_2007_TestData type, the manual collection method name and a fixed switch
 * temperature change rate, and it turns channel verification off.
 * WriteCurrentSetPointDataToTestData finds or syncs the set point data for the current point. For
 * indicators it builds data from the round-trip entry of the current group. For switches it fills
 * in dates, reference info and switching values, either from the panel's single switch value or
 * from every collected pair. WriteDutTestDataToSetPointData copies readings into UUTData, rounding
 * them for non-digital gauges.
 */
namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels
{
    using Cal2.Device.Interfaces;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Util;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.Modules.TemperatureCalBase;
    using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
    using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
    using System;
    using System.Linq;
    using System.Windows;
    using System.ComponentModel.Composition;
    using Cal2.Windows.Mvvm;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_TempIndicationControllerTestProgramVM")]
    public class TempIndicationControllerTestProgramVM : TemperatureTestProgramViewModelBase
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
                return "Cal2UI_TemperatureTestProgram_Indicator_TestProgramUserControl";
            }
        }

        public override string ListView
        {
            get
            {
                return "Cal2UI_TemperatureTestProgram_Indicator_TestProgramUserControl_ListView";
            }
        }

        public override string SinglePointCollectProcessMethodOfIndicator
        {
            get
            {
                return "ManualCollectDataProcessOfIndicator";
            }
        }

        public override Type TestDataReflectionType
        {
            get
            {
                return typeof(JJG874_2007_TestData);
            }
        }

        protected override Temperature CalSwitchTempChangeRate
        {
            get
            {
                // Overrides the base class with a fixed rate of 0.1 °C for switch calibration.
                return new Temperature(0.1, Selbera.Domain.Thermology.TemperatureUnit.C); ;
            }
        }

        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;
        }

        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // The panel's test data must be of this type. Otherwise the method returns without
            // writing set point or record data.
            var tdata = dutPanel.TestData as JJG874_2007_TestData;

            if (tdata == null)
                return;

            if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                // Matches the current point by InnerID and, on a miss, syncs the indicator item
                // with the profile once and searches again.
                var sptemp = tdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (sptemp == null)
                {
                    tdata.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    sptemp = tdata.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // Group indexes are 1-based. Group 2 reads element 1 and needs a Count of at least
                // 2; otherwise nothing is written, not even the record data.
                if (sptemp == null || sptemp.RoundTripSetPointData == null || sptemp.RoundTripSetPointData.Count < CurrentGroupIndex)
                    return;

                var data = sptemp.RoundTripSetPointData[CurrentGroupIndex - 1];

                TemperatureIndicatorSetPointDataBase sp = BuildSetPointIndicatorData(data, dutPanel);


                dutPanel.CurrentSetPointData = sp;
                SetIndicatorPointData(data, sp);
            }
            else if (this.CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
            {
                // The switch item goes through the same lookup-sync-retry sequence as the
                // indicator item, but it has no group count check.
                var sptemp = tdata.TestItemOfSwitch.SetPointDatas
                    .FirstOrDefault(t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);

                if (sptemp == null)
                {
                    tdata.TestItemOfSwitch.SyncCalibrationItemProfile(
                        dutPanel.CalTask.CalProfile);
                    sptemp = tdata.TestItemOfSwitch.SetPointDatas.FirstOrDefault(
                        t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }

                if (sptemp == null)
                    return;

                // The start date is copied only while the set point data has none, so the first
                // start is kept. The finish date is overwritten on every call, so the latest
                // finish is kept.
                if (this.CurrentSetPoint.StartTestDate != null)
                    if (sptemp.StartTestDate == null)
                        sptemp.StartTestDate = this.CurrentSetPoint.StartTestDate;
                if (this.CurrentSetPoint.FinishTestDate != null)
                    sptemp.FinishTestDate = this.CurrentSetPoint.FinishTestDate;

                this.WriteReferenceInfoToSetPointData(sptemp);

                // In automatic mode there is one value per call. The direction picks the list: an
                // ascending run writes HighSwitchingValue and a descending run writes
                // LowSwitchingValue, both at index CurrentGroupIndex - 1.
                if (!this.CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                {
                    if (this.IsAscCalibration)
                    {
                        // For example, with ascending calibration in group 1, the panel's switch
                        // temperature goes into HighSwitchingValue[0].
                        sptemp.HighSwitchingValue[this.CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                    else
                    {
                        sptemp.LowSwitchingValue[this.CurrentGroupIndex - 1].Value = dutPanel.SwitchValue.TemperatureValue.Value;
                    }
                }
                else
                {
                    // In manual mode every collected row is read as a CollectionDataSwitch. Its
                    // ascending value goes to HighSwitchingValue[j] and its descending value to
                    // LowSwitchingValue[j], so both lists need at least CollectDataList.Count
                    // entries. This loop uses Count, while WriteDutTestDataToSetPointData uses
                    // DataCount.
                    for (int j = 0; j < dutPanel.CollectDataList.Count; j++)
                    {
                        sptemp.HighSwitchingValue[j].Value = (dutPanel.CollectDataList[j] as CollectionDataSwitch).AscSwitchValue.Value;
                        sptemp.LowSwitchingValue[j].Value = (dutPanel.CollectDataList[j] as CollectionDataSwitch).DescSwitchValue.Value;
                    }
                }
                // For switches the panel gets the stored set point data itself, rather than a
                // newly built object as for indicators.
                dutPanel.CurrentSetPointData = sptemp;
            }
            // Runs for every item type once the cast succeeds, unless a branch returned early.
            dutPanel.SetCalRecordData(dataType);
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var iSPData = spData as ThermometerSetPointDataBase;
            if (iSPData != null && dutPanel != null && dutPanel.CollectDataList != null)
            {
                // Needed to choose between the raw and the rounded reading for each slot.
                var uuInfo = dutPanel.UUTInfo as TemperatureIndicationController;
                for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
                {
                    var item = dutPanel.CollectDataList[i];
                    if (item != null)
                    {
                        if (item.TemperatureValue != null)
                        {
                            // Digital gauges store the reading unchanged. Other gauges pass it to
                            // RoundDoubleDataByResolution with the unit's Resolution and 0.1.
                            if (uuInfo.IsDigitalGuage)
                            {
                                iSPData.UUTData[i].Value = item.TemperatureValue.Value;
                            }
                            else
                            {
                                // Null readings or temperatures are skipped, so those UUTData
                                // slots keep their previous values.
                                iSPData.UUTData[i].Value = DecimalDigitsRound.RoundDoubleDataByResolution(item.TemperatureValue.Value, uuInfo.Resolution, 0.1);
                            }
                        }
                    }
                }
            }
        }
    }
}
