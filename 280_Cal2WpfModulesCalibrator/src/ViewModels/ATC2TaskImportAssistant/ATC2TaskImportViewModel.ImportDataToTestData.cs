/*
 * Builds temperature test data for a calibration record and fills it with the values of an ATC2
 * task result. CreateTestData asks the service locator for the record's data program view model
 * and uses that model's reflection type to construct the test data object. ImportDataToTestData
 * then walks the checked test items and sends each one, by its type, to the indicator import or
 * the switch import. The indicator import matches process result points to set points by
 * calibration point ID, repeat index and direction, then copies reference and UUT readings. The
 * switch import matches contact results by set point position, writes switching values, and may
 * change the point's control type.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using System;
using System.Linq;
using System.Windows;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    using SwitchStatus = Selbera.Comm.Devices.ATC.Task.Types.SwitchStatus;
    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Returns null in any of these cases: the record is null, its data program name is empty,
        /// the locator finds no view model, the view model is not a DataProgramViewModelBase or has
        /// no TestDataReflectionType, or the created instance is not a TemperatureTestData.
        /// </summary>
        private TemperatureTestData CreateTestData(CalibrationRecord calRecord, TemperatureCalibrationProfile profile)
        {
            TemperatureTestData testData = null;

            if (calRecord != null)
            {
                // UUTConfiguration and DataProcessorDefinition are dereferenced without checks, so
                // the record must carry both.
                string DataProcessor = calRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;
                if (!string.IsNullOrEmpty(DataProcessor))
                {
                    object DataProcessViewModel;
                    if (Cal2.Core.Services.ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IViewModelLocator>().TryLocate(DataProcessor, out DataProcessViewModel))
                    {
                        DataProgramViewModelBase beamID = DataProcessViewModel as DataProgramViewModelBase;
                        if (beamID != null && beamID.TestDataReflectionType != null)
                        {
                            // The record's configuration is assigned only when the profile has
                            // none, so an existing configuration is kept. The profile is changed
                            // in place, and this happens before construction so the new test data
                            // sees it.
                            if (profile != null && profile.UUTConfiguration == null)
                                profile.UUTConfiguration = calRecord.UUTConfiguration;

                            // The reflected type needs a public constructor taking UUT info,
                            // profile and calibration item list in this order. Otherwise Activator
                            // throws instead of returning null.
                            testData = Activator.CreateInstance(beamID.TestDataReflectionType,
                                      new object[] { calRecord.UUTInfo, profile, calRecord.UUTConfiguration.CalibrationItemList }) as TemperatureTestData;
                        }
                    }
                }
            }

            return testData;
        }

        /// <summary>
        /// Returns false only when an argument is null. It returns true even when no item received
        /// any value. Unchecked items are skipped.
        /// </summary>
        private bool ImportDataToTestData(TemperatureTestData testData, ATC2TestResult result)
        {
            if (testData == null || result == null)
            {
                return false;
            }

            foreach (var testItem in testData.TestItems)
            {
                if (!testItem.IsCheck)
                {
                    continue;
                }

                // The type tests run in order and the first match wins, so an item matching an
                // earlier base type never reaches a later branch. Items matching none of them are
                // left untouched.
                if (testItem is TemperatureIndicatorTestDataItemBase)
                {
                    ImportDataToIndicatorItem(testItem as TemperatureIndicatorTestDataItemBase, result);
                }
                else if (testItem is TemperatureSwitchTestDataItemBase)
                {
                    ImportDataToSwitchItem(testItem as TemperatureSwitchTestDataItemBase, result);
                }
                else if (testItem is TemperatureThermalSimulationTestDataItemBase)
                {
                    // Thermal simulation items take no values from the result.
                    continue;
                }
                else if (testItem is JJF1632_2017_TemperatureSwitchTestDataItem)
                {
                    ImportDataToSwitchItem(testItem as JJF1632_2017_TemperatureSwitchTestDataItem, result);
                }
            }

            return true;
        }

        /// <summary>
        /// Only the first process list fills the regular set point data. A second list is read only
        /// for digital thermometer analog outputs. result.DIResult.ResultData is dereferenced
        /// without a check.
        /// </summary>
        private void ImportDataToIndicatorItem(TemperatureIndicatorTestDataItemBase testDataItem, ATC2TestResult result)
        {
            if (testDataItem != null && testDataItem.SetPointDatas != null )
            {
                if (result.DIResult.ResultData.ProcessResultPointLists == null)
                {
                    return;
                }

                // An empty process list set leaves the item unchanged.
                var processList = result.DIResult.ResultData.ProcessResultPointLists.FirstOrDefault();
                if (processList == null)
                {
                    return;
                }


                foreach (var spFinalResult in testDataItem.SetPointDatas)
                {
                    if (spFinalResult == null || spFinalResult.RoundTripSetPointData == null)
                    {
                        continue;
                    }

                    for (int groupIndex = 0; groupIndex < spFinalResult.RoundTripSetPointData.Count; groupIndex++)
                    {
                        var roundtripSetPointData = spFinalResult.RoundTripSetPointData[groupIndex];

                        if (roundtripSetPointData == null)
                        {
                            continue;
                        }

                        if (roundtripSetPointData.AscSetPointData != null)
                        {
                            // A result point matches when the ACal GUID taken from its Id equals
                            // the calibration point's InnerID, its RepeatIndex equals the
                            // round-trip group position, and its direction is ascending. For
                            // example, group 1 takes the ascending point with RepeatIndex 1. With
                            // no match, null is passed and the set point stays as it was.
                            var proceesPoint = processList.ResultPoints.FirstOrDefault(
                                   t => ATC2DataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID
                                        && t.RepeatIndex == groupIndex
                                        && t.ProcessDirection == ProcessDirection.Ascending);

                            ImportDataToSetPointData(roundtripSetPointData.AscSetPointData, proceesPoint);
                        }

                        // The descending half uses the same key, apart from the direction.
                        if (roundtripSetPointData.DescSetPointData != null)
                        {
                            var proceesPoint = processList.ResultPoints.FirstOrDefault(
                                   t => ATC2DataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID
                                        && t.RepeatIndex == groupIndex
                                     && t.ProcessDirection == ProcessDirection.Descending);

                            ImportDataToSetPointData(roundtripSetPointData.DescSetPointData, proceesPoint);
                        }
                    }
                }

                // The list at index 1 supplies analog output values, and only for digital
                // thermometer items. Lists after index 1 are never read.
                if(result.DIResult.ResultData.ProcessResultPointLists.Count > 1 && testDataItem is DigitalThermometerIndicatorTestDataItem)
                {
                    var processList1 = result.DIResult.ResultData.ProcessResultPointLists[1];
                    foreach (var spFinalResult in testDataItem.SetPointDatas)
                    {
                        if (spFinalResult == null || spFinalResult.RoundTripSetPointData == null)
                        {
                            continue;
                        }

                        for (int groupIndex = 0; groupIndex < spFinalResult.RoundTripSetPointData.Count; groupIndex++)
                        {
                            var roundtripSetPointData = spFinalResult.RoundTripSetPointData[groupIndex];

                            if (roundtripSetPointData == null)
                            {
                                continue;
                            }

                            if (roundtripSetPointData.AscSetPointData != null)
                            {
                                var proceesPoint = processList1.ResultPoints.FirstOrDefault(
                                       t => ATC2DataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID
                                            && t.RepeatIndex == groupIndex
                                            && t.ProcessDirection == ProcessDirection.Ascending);

                                // Set point data that is not DigitalThermometerSetPointData gets
                                // nothing from the second list.
                                var setPpointData = roundtripSetPointData.AscSetPointData as DigitalThermometerSetPointData;

                                if (setPpointData != null)
                                {
                                    // Values are copied by position, and slots beyond the shorter
                                    // list keep their old value. For example, 5 analog slots and 3
                                    // output values fill slots 0 to 2 only.
                                    for(int i = 0;i < setPpointData.AnalogOutputData.Count; i++)
                                    {
                                        var svalue = setPpointData.AnalogOutputData[i];
                                        if (svalue != null && proceesPoint != null && proceesPoint.OutputProcessValues != null && i < proceesPoint.OutputProcessValues.Count())
                                            svalue.Value = proceesPoint.OutputProcessValues[i];
                                    }
                                }

                            }

                            if (roundtripSetPointData.DescSetPointData != null)
                            {
                                var proceesPoint = processList1.ResultPoints.FirstOrDefault(
                                       t => ATC2DataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID
                                            && t.RepeatIndex == groupIndex
                                         && t.ProcessDirection == ProcessDirection.Descending);

                                // The descending half handles the analog outputs the same way as
                                // the ascending half.
                                var setPpointData = roundtripSetPointData.DescSetPointData as DigitalThermometerSetPointData;
                                if (setPpointData != null)
                                {
                                    for (int i = 0; i < setPpointData.AnalogOutputData.Count; i++)
                                    {
                                        var svalue = setPpointData.AnalogOutputData[i];
                                        if (svalue != null && proceesPoint != null && proceesPoint.OutputProcessValues != null && i < proceesPoint.OutputProcessValues.Count())
                                            svalue.Value = proceesPoint.OutputProcessValues[i];
                                    }
                                }
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills one set point from one process result point. It copies the decimal count and the
        /// reference temperatures from the input values, then copies the UUT readings from an
        /// output array chosen by the set point type. A null argument makes it do nothing.
        /// </summary>
        private void ImportDataToSetPointData(TemperatureIndicatorSetPointDataBase setPointData, DIProcessResultPoint atcspData)
        {
            if (setPointData == null || atcspData == null)
            {
                return;
            }

            // Both reference digit properties take the input decimal count of the result point.
            setPointData.ReferenceDecimalDigits = setPointData.ReferenceDecimalDigits_T = atcspData.InputDecimals;

            // Reference slots are filled by position. Extra slots, or slots when
            // InputProcessValues is null, keep their values.
            for (int i = 0; i < setPointData.RefTemperatureData.Count; i++)
            {
                var svalue = setPointData.RefTemperatureData[i];
                if (svalue != null && atcspData.InputProcessValues != null && i < atcspData.InputProcessValues.Count())
                    svalue.Value = atcspData.InputProcessValues[i];
            }

            // Branch order decides which one handles set point data matching several of these
            // types, because only the first match runs.
            if (setPointData is TCSetPointDataBase)
            {
                TCSetPointDataBase tCSetPointDataBase = setPointData as TCSetPointDataBase;
                if (tCSetPointDataBase != null)
                {
                    // For thermocouples, the electrical readings come from the second output
                    // values and the cold-end temperatures from the third. Both use the positions
                    // of UUTElectricityData, so CoolEndUUTTemperatureData must have at least that
                    // many entries.
                    for (int i = 0; i < tCSetPointDataBase.UUTElectricityData.Count; i++)
                    {
                        var svalue = tCSetPointDataBase.UUTElectricityData[i];
                        if (svalue != null && atcspData.SecondOutputProcessValues != null && i < atcspData.SecondOutputProcessValues.Count())
                            svalue.Value = atcspData.SecondOutputProcessValues[i];

                        var svalue1 = tCSetPointDataBase.CoolEndUUTTemperatureData[i];
                        if (svalue1 != null && atcspData.ThirdOutputProcessValues != null && i < atcspData.ThirdOutputProcessValues.Count())
                            svalue1.Value = atcspData.ThirdOutputProcessValues[i];
                    }

                }
            }
            else if (setPointData is RTDSetPointData)
            {
                RTDSetPointData rtdSetPointDataBase = setPointData as RTDSetPointData;
                if (rtdSetPointDataBase != null)
                {
                    // For RTDs, the UUT readings come from the second output values.
                    for (int i = 0; i < rtdSetPointDataBase.UUTData.Count; i++)
                    {
                        var svalue = rtdSetPointDataBase.UUTData[i];
                        if (svalue != null && atcspData.SecondOutputProcessValues!=null && i < atcspData.SecondOutputProcessValues.Count())
                        {
                            svalue.Value = atcspData.SecondOutputProcessValues[i];
                        }

                        // When the UUT info is an RTDInfo with three-wire type, Ra and Rb at the
                        // same position also receive that second output value. TestData must be
                        // non-null, and Ra and Rb must be at least as long as UUTData.
                        var info = rtdSetPointDataBase.TestData.UUTInfo as RTDInfo;
                        if (info != null && info.WireType == RTDWireType.Wire3)
                        {
                            var svalueRa = rtdSetPointDataBase.Ra[i];
                            var svalueRb = rtdSetPointDataBase.Rb[i];
                            if (svalueRa != null && svalueRb != null && atcspData.SecondOutputProcessValues != null && i < atcspData.SecondOutputProcessValues.Count())
                            {
                                svalueRa.Value = atcspData.SecondOutputProcessValues[i];
                                svalueRb.Value = atcspData.SecondOutputProcessValues[i];
                            }

                        }
                    }
                }

            }
            else if (setPointData is ThermistorThermometerSetPointData)
            {
                ThermistorThermometerSetPointData thermistorThermometerSetPointData = setPointData as ThermistorThermometerSetPointData;
                if (thermistorThermometerSetPointData != null)
                {
                    // For thermistor thermometers, the UUT readings also come from the second
                    // output values.
                    for (int i = 0; i < thermistorThermometerSetPointData.UUTData.Count; i++)
                    {
                        var svalue = thermistorThermometerSetPointData.UUTData[i];
                        if (svalue != null && atcspData.SecondOutputProcessValues != null && i < atcspData.SecondOutputProcessValues.Count())
                            svalue.Value = atcspData.SecondOutputProcessValues[i];
                    }

                }
            }
            else if (setPointData is TemperatureTransmitterSetPointData)
            {
                TemperatureTransmitterSetPointData temperatureTransmitterSetPointData = setPointData as TemperatureTransmitterSetPointData;
                if (temperatureTransmitterSetPointData != null)
                {
                    // For transmitters, the UUT readings come from the primary output values, not
                    // from the second output.
                    for (int i = 0; i < temperatureTransmitterSetPointData.UUTData.Count; i++)
                    {
                        var svalue = temperatureTransmitterSetPointData.UUTData[i];
                        if (svalue != null && atcspData.OutputProcessValues != null && i < atcspData.OutputProcessValues.Count())
                            svalue.Value = atcspData.OutputProcessValues[i];
                    }

                }
            }
            else if(setPointData is ThermometerSetPointDataBase)
            {
                ThermometerSetPointDataBase Data = setPointData as ThermometerSetPointDataBase;
                if (Data != null)
                {
                    // Other thermometer set points take the primary output values by position.
                    for (int i = 0; i < Data.UUTData.Count; i++)
                    {
                        var svalue = Data.UUTData[i];
                        if (svalue != null && atcspData.OutputProcessValues != null && i < atcspData.OutputProcessValues.Count())
                            svalue.Value = atcspData.OutputProcessValues[i];
                    }
                }
            }
        }

        /// <summary>
        /// Each set point is paired with one contact result list, found through its position in
        /// SetPointDatas. High switching values come from ascending points and low values from
        /// descending points, each indexed by repeat group. ContactResultPointLists being null
        /// leaves the item unchanged.
        /// </summary>
        private void ImportDataToSwitchItem(TemperatureSwitchTestDataItemBase testDataItem, ATC2TestResult result)
        {
            if (testDataItem != null && testDataItem.SetPointDatas != null)
            {
                if (result.DIResult.ResultData.ContactResultPointLists == null)
                {
                    return;
                }

                for (int spIndex = 0; spIndex < testDataItem.SetPointDatas.Count; spIndex++)
                {
                    var setPointData = testDataItem.SetPointDatas[spIndex];
                    if (setPointData == null)
                    {
                        continue;
                    }

                    // For example, the set point at index 2 uses the first contact list holding
                    // any point with ProcessIndex 2. If several lists hold one, the earliest wins.
                    var itemResult = result.DIResult.ResultData.ContactResultPointLists.FirstOrDefault(t => t.ResultPoints.Any(p => p.ProcessIndex == spIndex));
                    // A set point without a contact list is skipped, and the following set points
                    // are still filled.
                    if (itemResult == null)
                    {
                        continue;
                    }

                    if (setPointData.HighSwitchingValue != null)
                    {
                        for (int groupIndex = 0; groupIndex < setPointData.HighSwitchingValue.Count; groupIndex++)
                        {
                            // The ascending point whose RepeatIndex equals the group position
                            // supplies the high switching value. If there is none, the value and
                            // the control type for that group stay unchanged.
                            var itemResultPoint = itemResult.ResultPoints.FirstOrDefault(
                                     t => t.RepeatIndex == groupIndex
                                      && t.ProcessDirection == ProcessDirection.Ascending);

                            if (itemResultPoint != null)
                            {
                                setPointData.HighSwitchingValue[groupIndex].Value = itemResultPoint.ActionValue;
                            }
                            else
                            {
                                continue;
                            }

                            //添加状态在界面上相反
                            var switchInfo = result.DIResult.DUTInstrument as DIInstrumentSwitch;
                            // On the ascending pass, a normally-closed switch found closed, or a
                            // normally-open switch found open, sets the control type to Low.
                            // DUTInstrument must be a DIInstrumentSwitch and CalibrationPoint a
                            // TemperatureSwitchCalPointInfo, because neither cast is checked.
                            if (switchInfo.SwitchType == SwitchType.NC && itemResultPoint.SWState == SwitchStatus.Close)
                            {
                                (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                            }
                            if (switchInfo.SwitchType == SwitchType.NO && itemResultPoint.SWState == SwitchStatus.Open)
                            {
                                (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                            }
                        }
                    }


                    if (setPointData.LowSwitchingValue != null)
                    {
                        for (int groupIndex = 0; groupIndex < setPointData.LowSwitchingValue.Count; groupIndex++)
                        {
                            // The descending point with the matching RepeatIndex supplies the low
                            // switching value. A missing point skips that group.
                            var itemResultPoint = itemResult.ResultPoints.FirstOrDefault(
                                  t => t.RepeatIndex == groupIndex
                                  && t.ProcessDirection == ProcessDirection.Descending);

                            if (itemResultPoint != null)
                            {
                                setPointData.LowSwitchingValue[groupIndex].Value = itemResultPoint.ActionValue;
                            }
                            else
                            {
                                continue;
                            }

                            var switchInfo = result.DIResult.DUTInstrument as DIInstrumentSwitch;
                            // The descending pass runs after the ascending one, so High set here
                            // replaces a Low set earlier for the same set point. For example, a
                            // normally-open switch reported open on both passes ends up High.
                            if (switchInfo.SwitchType == SwitchType.NO && itemResultPoint.SWState == SwitchStatus.Open)
                            {
                                (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                            }

                            if (switchInfo.SwitchType == SwitchType.NC && itemResultPoint.SWState == SwitchStatus.Close)
                            {
                                (setPointData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                            }
                        }
                    }

                }
            }
        }

    }
}
