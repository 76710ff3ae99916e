/*
 * Drives digital thermometer calibration for the temperature test program and is exported through
 * MEF as a view model. During automatic production runs, each cycle reads the standard and every
 * calibrating DUT channel and queues the readings into the panels' collect lists on the
 * dispatcher. WriteCurrentSetPointDataToTestData then copies the collected state into the
 * thermometer's indicator or switch test data for the current set point and group. Two other paths
 * feed or copy readings: a manual command adds single DUT readings, and
 * WriteDutTestDataToSetPointData copies collected readings into indicator set point data.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.Thermometer
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so state such as the current set
    /// point and group is not shared between importers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2Temperature_DigitalThermometerTestProgramVM")]
    public class DigitalThermometerTestProgramVM : TemperatureTestProgramViewModelBase
    {
        public override bool IsShowVerifyChannelButton => false;

        public override string View => "Cal2UI_TemperatureTestProgram_DigitalThermometer_TestProgramUserControl";

        public override string ListView =>
            "Cal2UI_TemperatureTestProgram_DigitalThermometer_TestProgramUserControl_ListView";

        /// <summary>
        /// This must stay in step with the cast in WriteCurrentSetPointDataToTestData, which
        /// returns without recording anything for test data of any other type.
        /// </summary>
        public override Type TestDataReflectionType => typeof (DigitalThermometerTestData);

        public override string SinglePointCollectProcessMethodOfIndicator => "AutoManualCollectDataProcessOfIndicator";

        /// <summary>
        /// Stays null until InitializeCommand runs.
        /// </summary>
        public IDelegateCommand ManualCollectUUTDataCommand { get; private set; }

        protected override void InitializeCommand()
        {
            // The base commands are created first, and this class then adds its own command.
            base.InitializeCommand();
            ManualCollectUUTDataCommand = new DelegateCommand(ManualCollectUUTData);
        }

        /// <summary>
        /// Finds the test item's set point data for CurrentSetPoint by InnerID and writes the
        /// values for the current group into it. SetCalRecordData runs at the end unless an early
        /// return was taken. Calibration item types other than Indicator and Switch go straight to
        /// that call.
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            var thermometerTestData = dutPanel.TestData as DigitalThermometerTestData;
            if (thermometerTestData == null) return;
            if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Indicator)
            {
                var spData =
                   thermometerTestData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                       t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                if (spData == null)
                {
                    // If nothing matches, the item is synced once with the task's profile and the
                    // lookup is retried; if it still fails, the method returns without recording.
                    thermometerTestData.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                    spData = thermometerTestData.TestItemOfIndicator.SetPointDatas.FirstOrDefault(
                        mydata => mydata.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                }
                // CurrentGroupIndex is used as 1-based: with two round-trip entries, group 2 reads
                // entry [1], and group 3 returns here.
                if (spData == null || spData.RoundTripSetPointData == null ||
                    spData.RoundTripSetPointData.Count < CurrentGroupIndex) return;

                var dutSpData = spData.RoundTripSetPointData[CurrentGroupIndex - 1];

                // A fresh indicator record is built from the group's round-trip entry and shown on
                // the panel. SetIndicatorPointData then pairs it with that entry.
                var newDutSetPointIndicatorData = BuildSetPointIndicatorData(dutSpData, dutPanel);
                dutPanel.CurrentSetPointData = newDutSetPointIndicatorData;
                SetIndicatorPointData(dutSpData, newDutSetPointIndicatorData);
            }
            else if (CurrentCalibrationItem.Type == TemperatureCalibrationItemType.Switch)
            {
                {
                    var switchData =
                        thermometerTestData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(
                            t => t.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                    if (switchData == null)
                    {
                        thermometerTestData.TestItemOfSwitch.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                        switchData = thermometerTestData.TestItemOfSwitch.SetPointDatas.FirstOrDefault(
                            mydata => mydata.CalibrationPoint.InnerID == CurrentSetPoint.InnerID);
                    }
                    if (switchData == null) return;
                    // The reference information is written before any switching values are filled
                    // in.
                    WriteReferenceInfoToSetPointData(switchData);

                    // In automatic mode only one value per group is written, chosen by direction.
                    // For example, an ascending group 1 sets HighSwitchingValue[0], and a
                    // descending group 1 sets LowSwitchingValue[0].
                    if (!CalibrationTask.CalSetting.EnabledManualCalibrationSwitch)
                    {
                        if (IsAscCalibration)
                        {
                            switchData.HighSwitchingValue[CurrentGroupIndex - 1].Value =
                                dutPanel.SwitchValue.TemperatureValue.Value;
                        }
                        else
                        {
                            switchData.LowSwitchingValue[CurrentGroupIndex - 1].Value =
                                dutPanel.SwitchValue.TemperatureValue.Value;
                        }
                    }
                    else
                    {
                        // In manual mode each collected entry carries both directions. Entry i
                        // fills HighSwitchingValue[i] from AscSwitchValue and LowSwitchingValue[i]
                        // from DescSwitchValue, so both arrays need at least CollectDataList.Count
                        // slots.
                        for (int i = 0; i < dutPanel.CollectDataList.Count; i++)
                        {
                            switchData.HighSwitchingValue[i].Value =
                                (dutPanel.CollectDataList[i] as TemperatureCalBase.CollectionData.CollectionDataSwitch).AscSwitchValue.
                                    Value;
                            switchData.LowSwitchingValue[i].Value =
                                (dutPanel.CollectDataList[i] as TemperatureCalBase.CollectionData.CollectionDataSwitch).DescSwitchValue.
                                    Value;
                        }
                    }
                    dutPanel.CurrentSetPointData = switchData;
                }
            }
            // This records the panel's data under the requested dataType for both indicator and
            // switch paths.
            dutPanel.SetCalRecordData(dataType);
        }

        /// <summary>
        /// Copies each collected reading i into slot i of UUTData and AnalogOutputData. A missing
        /// entry or a null value leaves that slot unchanged, so earlier values survive a failed
        /// reading. The loop bound is DataCount, not Count.
        /// </summary>
        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            var currentSPData = spData as DigitalThermometerSetPointData;
            if (currentSPData == null || dutPanel == null || dutPanel.CollectDataList == null) return;

            for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
            {
                var dutData = dutPanel.CollectDataList[i];

                if (dutData == null) continue;
                {
                    if (dutData.TemperatureValue != null)
                        currentSPData.UUTData[i].Value = dutData.TemperatureValue.Value;
                    if (dutData.ElectricalValue != null)
                        currentSPData.AnalogOutputData[i].Value = dutData.ElectricalValue.Value;
                }
            }
        }

        /// <summary>
        /// Reads the channel's current measurement and keeps only its electrical part. The result
        /// object is always created, so an unrecognised value type gives a non-null result whose
        /// ElectricalValue was not set here.
        /// </summary>
        public override CollectionDataBase ReadDutElectricy(TemperatureDUTTestPanel dutPanel)
        {
            var result = new CollectionDataBase(dutPanel);
            var value = GetCurrentMeasuringValue(dutPanel.ChannelInfo, true);
            if (value is Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelData)
            {
                result.ElectricalValue = (value as Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelData).ChannelData;
            }
            else if (value is MetrologyBase.PhysicalQuantity)
            {
                result.ElectricalValue = value as MetrologyBase.PhysicalQuantity;
            }
            return result;
        }

        /// <summary>
        /// Handler for ManualCollectUUTDataCommand. The parameter must be a CollectionDataBase
        /// whose panel is a DUT panel, otherwise nothing happens. The reading takes the parameter's
        /// CollectionIndex and is added to the first DUT panel with the same UUTID. First throws
        /// InvalidOperationException if no panel has that UUTID.
        /// </summary>
        private void ManualCollectUUTData(object obj)
        {
            var collectData = obj as CollectionDataBase;
            if (collectData == null || !(collectData.currentTestPanel is TemperatureDUTTestPanel)) return;
            var currentTestPanel = collectData.currentTestPanel as TemperatureDUTTestPanel;
            var electricalValue = ReadDutElectricy(currentTestPanel);
            if (electricalValue != null)
            {
                electricalValue.CollectionIndex = collectData.CollectionIndex;
                DUTTestPanelList.Where(t => t.UUTInfo.UUTID == currentTestPanel.UUTInfo.UUTID).First()
                    .CollectDataList.Add(electricalValue);
            }
        }

        /// <summary>
        /// Runs one production-mode collection cycle. Ascending cycles read the standard first and
        /// then the DUTs from first to last. Descending cycles read the DUTs from last to first and
        /// then the standard. Together the two passes give a mirrored reading order across paired
        /// cycles.
        /// </summary>
        public override void AutoCollectOneCycleDataOfIndicator_ProductionMode(GeneralTemperatureTaskCalPointInfo point, int currentCycle)
        {
            // Odd cycles ascend and even ones descend: cycle 1 is ascending, while cycles 2 and 0
            // are descending.
            bool isAscending = currentCycle % 2 == 1;
            if (!IsTaskRunning()) return;
            // All returns true for an empty list too, so the cycle is skipped when there are no
            // DUT panels or no panel has a channel.
            if (DUTTestPanelList.All(t => t.ChannelInfo == null))
            {
                return;
            }
            try
            {
                // The flag is reset in the finally block, so it is cleared on every early return
                // and on exceptions.
                isAppliedChannelReadingDelay = true;
                if (isAscending)
                {
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        // The external cold-junction temperature is read before any channel in
                        // this cycle.
                        ReadExternalCJCTemperature();
                    }

                    if (!IsContinueRunningTask()) return;

                    var refCollectData =
                        StandardTestDataPanel.CollectDataList.FirstOrDefault(
                            t => t.CollectionIndex == currentCycle);
                    // The existing entry for this cycle is flagged as collecting. This branch
                    // clears the flag again only when the read returns nothing.
                    if (refCollectData != null) refCollectData.IsCollecting = true;
                    {
                        var refChannelData = ReadStandardValue(false);
                        if (refChannelData != null)
                        {
                            refChannelData.CollectionIndex = currentCycle;
                            // The list is changed through DispatcherInvoke rather than directly
                            // from the collecting thread.
                            DispatcherInvoke(() => { StandardTestDataPanel.CollectDataList.Add(refChannelData); });
                        }
                        else
                        {
                            if (refCollectData != null) refCollectData.IsCollecting = false;
                        }
                        // This is called whether or not the read produced data, so a null can be
                        // passed.
                        AddCollectionDataInfo(refChannelData);
                    }

                    for (int index = 0; index < DUTTestPanelList.Count; index++)
                    {
                        // Progress runs 0 to 4 by integer division; with four panels, indexes 0 to
                        // 3 give 0, 1, 2 and 3.
                        SVPositionChanged?.Invoke((index * 5) / DUTTestPanelList.Count);
                        if (!IsContinueRunningTask()) return;
                        // A device that is not calibrating at this point is skipped.
                        if (!DUTTestPanelList[index].IsCalibrating(point))
                        {
                            continue;
                        }
                        var dutCollectData =
                            DUTTestPanelList[index].CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (dutCollectData != null)
                            dutCollectData.IsCollecting = true;
                        // For a DUT, the entry's collecting flag is cleared in both outcomes:
                        // inside the dispatcher call after the add on success, or directly when no
                        // data came back.
                        var dutData = ReadDutElectricy(DUTTestPanelList[index]);
                        if (dutData != null)
                        {
                            dutData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                DUTTestPanelList[index].CollectDataList.AddElectricalValue(dutData);
                                if (dutCollectData != null)
                                    dutCollectData.IsCollecting = false;
                            });
                        }
                        else
                        {
                            if (dutCollectData != null)
                                dutCollectData.IsCollecting = false;
                        }
                        AddCollectionDataInfo(dutData);
                    }
                }
                else
                {
                    if (CoolTestDataPanel.IsNeedConfigChannel)
                    {
                        ReadExternalCJCTemperature();
                    }
                    // Reverse order mirrors the ascending pass, so the panel read last going up is
                    // read first coming down.
                    for (int index = DUTTestPanelList.Count - 1; index >= 0; index--)
                    {
                        SVPositionChanged?.Invoke((index * 5) / DUTTestPanelList.Count);

                        if (!IsContinueRunningTask()) return;
                        if (!DUTTestPanelList[index].IsCalibrating(point))
                        {
                            continue;
                        }

                        var dutCollectData =
                            DUTTestPanelList[index].CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                        if (dutCollectData != null)
                            dutCollectData.IsCollecting = true;
                        var dutData = ReadDutElectricy(DUTTestPanelList[index]);
                        if (dutData != null)
                        {
                            dutData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() =>
                            {
                                DUTTestPanelList[index].CollectDataList.AddElectricalValue(dutData);
                                if (dutCollectData != null)
                                    dutCollectData.IsCollecting = false;
                            });
                        }
                        else
                        {
                            if (dutCollectData != null)
                                dutCollectData.IsCollecting = false;
                        }
                        AddCollectionDataInfo(dutData);
                    }

                    // The standard is read last in the descending pass, after every DUT.
                    if (!IsContinueRunningTask()) return;

                    var refCollectData =
                        StandardTestDataPanel.CollectDataList.FirstOrDefault(t => t.CollectionIndex == currentCycle);
                    if (refCollectData != null) refCollectData.IsCollecting = true;
                    {
                        var refChannelData = ReadStandardValue(false);
                        if (refChannelData != null)
                        {
                            refChannelData.CollectionIndex = currentCycle;
                            DispatcherInvoke(() => { StandardTestDataPanel.CollectDataList.Add(refChannelData); });
                        }
                        else
                        {
                            if (refCollectData != null) refCollectData.IsCollecting = false;
                        }
                        AddCollectionDataInfo(refChannelData);
                        // A chart point is added only here, at the end of a descending cycle, and
                        // only when the reference is the temperature source.
                        if (CurrentTemperatureDataSource == TemperatureDataSource.Reference) AddChartPoint();
                    }
                }
            }
            finally
            {
                isAppliedChannelReadingDelay = false;
            }
        }

        /// <summary>
        /// A DUT needs channel configuration if its own info says so, or if the task profile has
        /// any enabled TeletransmissionSignal item. The second check makes every DUT need
        /// configuration, whatever its own flag.
        /// </summary>
        public override bool IsNeedConfigurationDUTChannel(TemperatureUUTInfo temperatureUUTInfo)
        {
            if (temperatureUUTInfo.IsNeedConfigChannel)
            {
                return true;
            }
            foreach (var t in CalibrationTask.CalProfile.TestItems)
            {
                if (t.IsEnable)
                {
                    if (t.Type == TemperatureCalibrationItemType.TeletransmissionSignal)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Channel verification is never requested for any point, which matches the verify button
        /// being hidden.
        /// </summary>
        public override bool IsNeedVerifyChannelSettings(GeneralTemperatureTaskCalPointInfo currentPoint)
        {
            return false;
        }
    }
}
