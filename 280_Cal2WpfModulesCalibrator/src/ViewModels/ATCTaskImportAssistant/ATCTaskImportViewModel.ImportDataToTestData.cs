/*
 * Copies the results of an ATC task into the temperature test data of a calibration record.
 * CreateTestData builds the concrete test-data object by asking the record's data program view
 * model for its reflection type and constructing it. ImportDataToTestData then walks the checked
 * test items and sends indicator items to ImportDataToIndicatorItem and switch items to
 * ImportDataToSwitchItem. The indicator path matches ATC process points to each calibration point,
 * repeat and direction, and hands each match to ImportDataToSetPointData, which copies reference
 * and UUT readings by position. The switch path copies switching values and may set the switch
 * control type. Where no ATC data matches, existing values are left unchanged.
 */
using System;
using System.Linq;
using System.Windows;
using Cal2.Core.Services;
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
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    /// <summary>
    /// ATC任务导入Assistant的ViewModel
    /// </summary>
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 创建测试数据
        /// </summary>
        private TemperatureTestData CreateTestData(CalibrationRecord calRecord, TemperatureCalibrationProfile profile)
        {
            // Stays null if the record, its data program name, the locator lookup or the program's
            // reflection type is missing, so callers must check the result for null.
            TemperatureTestData result = null;

            if (calRecord != null)
            {
                // The data program name is the key for finding the view model that knows which
                // concrete test-data type to build; this chain reads UUTConfiguration and
                // DataProcessorDefinition without null checks.
                string dp = calRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;
                if (!string.IsNullOrEmpty(dp))
                {
                    IViewModelLocator locator = ServiceLocator.Instance.Resolve<IViewModelLocator>();
                    object service;
                    // TryLocate reports a name with no registered view model through its return
                    // value, which leads to a null result rather than an exception.
                    if (locator.TryLocate(dp, out service))
                    {
                        // The `as` cast lets a located service of another type fall through to the
                        // null result.
                        DataProgramViewModelBase programService = service as DataProgramViewModelBase;
                        if (programService != null && programService.TestDataReflectionType != null)
                        {
                            // The profile takes the record's configuration only when it has none,
                            // so a configuration already on the profile is kept.
                            if (profile != null && profile.UUTConfiguration == null)
                                profile.UUTConfiguration = calRecord.UUTConfiguration;
                            // The reflection type needs a public constructor taking UUT info,
                            // profile and calibration item list in this order;
                            // Activator.CreateInstance throws if none fits, and the `as` cast
                            // yields null when the built object is not a TemperatureTestData.
                            result = Activator.CreateInstance(programService.TestDataReflectionType, 
                                new object[] { calRecord.UUTInfo, profile, calRecord.UUTConfiguration.CalibrationItemList }) as TemperatureTestData;
                        }
                    }
                }
            }

            return result;
        }

        #region ImportAtc data to testData

        /// <summary>
        /// 导入数据到工作数据
        /// </summary>
        bool ImportDataToTestData(TemperatureTestData testData, ATCTestResult result)
        {
            // Returns false only for null arguments; otherwise it returns true even when no item
            // received any data.
            if (testData == null || result == null)
                return false;
            foreach (TestItemBase item in testData.TestItems)
            {
                // Unchecked items keep their current values.
                if (!item.IsCheck)
                    continue;
                // An item is handled by the first type test it passes, so a type matching several
                // branches goes to the earliest one.
                if (item is TemperatureIndicatorTestDataItemBase)
                {
                    ImportDataToIndicatorItem(item as TemperatureIndicatorTestDataItemBase, result);
                }
                else if (item is TemperatureSwitchTestDataItemBase)
                {
                    ImportDataToSwitchItem(item as TemperatureSwitchTestDataItemBase, result);
                }
                else if (item is TemperatureThermalSimulationTestDataItemBase)
                {
                    // Thermal simulation items take no ATC data.
                    continue;
                }
                else if (item is JJF1632_2017_TemperatureSwitchTestDataItem)
                {
                    ImportDataToSwitchItem(item as JJF1632_2017_TemperatureSwitchTestDataItem, result);
                }
            }

            return true;
        }

        /// <summary>
        /// 导入数据到数字温度指示的测试项目
        /// </summary>
        void ImportDataToIndicatorItem(TemperatureIndicatorTestDataItemBase testDataItem, ATCTestResult result)
        {
            // Only the first process result list feeds the reference and UUT readings; a second
            // list, if present, is used further down for digital thermometer analog outputs.
            if (testDataItem == null || testDataItem.SetPointDatas == null || result.DIResult.ResultData.ProcessResultPointLists == null)
                return;

            var atcProcessResult = result.DIResult.ResultData.ProcessResultPointLists.FirstOrDefault();
            // An empty list of process results leaves the item unchanged.
            if (atcProcessResult == null)
                return;

            foreach (TemperatureDUTSetPointDataFinalResultBase spFinalResult in testDataItem.SetPointDatas)
            {
                if (spFinalResult == null || spFinalResult.RoundTripSetPointData == null)
                    continue;
                // The position of a round trip is also the repeat index it is matched to: round
                // trip 0 takes ATC points with RepeatIndex 0, round trip 1 those with RepeatIndex
                // 1.
                for (int groupIndex = 0; groupIndex < spFinalResult.RoundTripSetPointData.Count; groupIndex++)
                {
                    TemperatureDUTRoundTripSetPointDataBase roundItem = spFinalResult.RoundTripSetPointData[groupIndex];

                    if (roundItem == null)
                        continue;

                    if (roundItem.AscSetPointData != null)
                    {
                        // A point matches when the GUID from its Id equals the calibration point's
                        // InnerID and repeat and direction agree; if several match, the first is
                        // taken, and no match gives null, which ImportDataToSetPointData ignores.
                        var atcspData = atcProcessResult.ResultPoints.FirstOrDefault(t =>
                            ATCDataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID &&
                            t.RepeatIndex == groupIndex &&
                            t.ProcessDirection == ProcessDirection.Asc
                        );

                        ImportDataToSetPointData(roundItem.AscSetPointData, atcspData);
                    }

                    // The descending half uses the same match with the Desc direction, so a round
                    // trip can be filled on one side only.
                    if (roundItem.DescSetPointData != null)
                    {
                        var atcspData = atcProcessResult.ResultPoints.FirstOrDefault(t =>
                            ATCDataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID &&
                            t.RepeatIndex == groupIndex &&
                            t.ProcessDirection == ProcessDirection.Desc
                        );
                        ImportDataToSetPointData(roundItem.DescSetPointData, atcspData);
                    }
                }
            }

            // DigitalThermotometer的测试项目导入
            if (result.DIResult.ResultData.ProcessResultPointLists.Count > 1 && testDataItem is DigitalThermometerIndicatorTestDataItem)
            {
                // The list at index 1 holds the analog output readings for digital thermometers;
                // the list at index 0 was already used above for their reference and UUT readings.
                var contactProcessResult = result.DIResult.ResultData.ProcessResultPointLists[1];
                foreach (TemperatureDUTSetPointDataFinalResultBase spFinalResult in testDataItem.SetPointDatas)
                {
                    if (spFinalResult == null || spFinalResult.RoundTripSetPointData == null)
                        continue;

                    for (var groupIndex = 0; groupIndex < spFinalResult.RoundTripSetPointData.Count; groupIndex++)
                    {
                        TemperatureDUTRoundTripSetPointDataBase roundItem = spFinalResult.RoundTripSetPointData[groupIndex];

                        if (roundItem == null)
                            continue;

                        if (roundItem.AscSetPointData != null)
                        {
                            // Matching here is the same as in the first pass, but against the
                            // second list.
                            var atcspData = contactProcessResult.ResultPoints.FirstOrDefault(t =>
                                ATCDataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID &&
                                t.RepeatIndex == groupIndex &&
                                t.ProcessDirection == ProcessDirection.Asc
                            );

                            // Only DigitalThermometerSetPointData carries AnalogOutputData; any
                            // other set point type is passed over by this cast.
                            DigitalThermometerSetPointData ascSp = roundItem.AscSetPointData as DigitalThermometerSetPointData;
                            if (ascSp != null)
                            {
                                // Analog outputs are copied by position: slot 2 takes
                                // OutputProcessValues[2]; with 3 slots and only 2 ATC values, slot
                                // 2 keeps its old value.
                                for (var analogIndex = 0; analogIndex < ascSp.AnalogOutputData.Count; analogIndex++)
                                {
                                    SetPointDataValue analogItem = ascSp.AnalogOutputData[analogIndex];
                                    if (analogItem != null && atcspData != null && atcspData.OutputProcessValues != null && analogIndex < atcspData.OutputProcessValues.Count())
                                    {
                                        analogItem.Value = atcspData.OutputProcessValues[analogIndex];
                                    }
                                }
                            }
                        }

                        if (roundItem.DescSetPointData != null)
                        {
                            var atcspData = contactProcessResult.ResultPoints.FirstOrDefault(t =>
                                ATCDataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID &&
                                t.RepeatIndex == groupIndex &&
                                t.ProcessDirection == ProcessDirection.Desc
                            );

                            // The descending side copies analog outputs by the same position rule.
                            DigitalThermometerSetPointData descSp = roundItem.DescSetPointData as DigitalThermometerSetPointData;
                            if (descSp != null)
                            {
                                for (var analogIndex = 0; analogIndex < descSp.AnalogOutputData.Count; analogIndex++)
                                {
                                    SetPointDataValue analogItem = descSp.AnalogOutputData[analogIndex];
                                    if (analogItem != null && atcspData != null && atcspData.OutputProcessValues != null && analogIndex < atcspData.OutputProcessValues.Count())
                                    {
                                        analogItem.Value = atcspData.OutputProcessValues[analogIndex];
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        void ImportDataToSetPointData(TemperatureIndicatorSetPointDataBase setPointData, DIProcessResultPoint atcspData)
        {
            // Without a matching ATC point the set point stays as it is, including its decimal
            // digits.
            if (setPointData == null || atcspData == null)
                return;
            // Both reference digit fields take the input decimals of the ATC point.
            setPointData.ReferenceDecimalDigits = setPointData.ReferenceDecimalDigits_T = atcspData.InputDecimals;

            // 导入参考温度值
            for (var inputIndex = 0; inputIndex < setPointData.RefTemperatureData.Count; inputIndex++)
            {
                SetPointDataValue inputItem = setPointData.RefTemperatureData[inputIndex];
                // Reference readings come from InputProcessValues by position; slots beyond the
                // ATC count keep their values.
                if (inputItem != null && atcspData.InputProcessValues != null && inputIndex < atcspData.InputProcessValues.Count())
                {
                    inputItem.Value = atcspData.InputProcessValues[inputIndex];
                }
            }

            // 导入被校温度值
            if (setPointData is TCSetPointDataBase)
            {
                // The source of the UUT reading depends on the set point type: thermocouple, RTD
                // and thermistor data take SecondOutputProcessValues, transmitter and thermometer
                // data take OutputProcessValues.
                TCSetPointDataBase spTCData = setPointData as TCSetPointDataBase;
                if (spTCData != null)
                {
                    // The loop bound is the count of UUTElectricityData, and the cold-end list
                    // below is read at the same index in each pass.
                    for (var uutIndex = 0; uutIndex < spTCData.UUTElectricityData.Count; uutIndex++)
                    {
                        SetPointDataValue uutItem = spTCData.UUTElectricityData[uutIndex];
                        if (uutItem != null && atcspData.SecondOutputProcessValues != null && uutIndex < atcspData.SecondOutputProcessValues.Count())
                        {
                            uutItem.Value = atcspData.SecondOutputProcessValues[uutIndex];
                        }
                        // Cold-end UUT temperatures come from ThirdOutputProcessValues at the same
                        // position as the electrical reading.
                        SetPointDataValue coolUUTItem = spTCData.CoolEndUUTTemperatureData[uutIndex];
                        if (coolUUTItem != null && atcspData.ThirdOutputProcessValues != null && uutIndex < atcspData.ThirdOutputProcessValues.Count())
                        {
                            coolUUTItem.Value = atcspData.ThirdOutputProcessValues[uutIndex];
                        }
                    }
                }
            }
            else if (setPointData is RTDSetPointData)
            {
                RTDSetPointData spRTDData = setPointData as RTDSetPointData;

                if (spRTDData != null)
                {
                    // Each RTD UUT slot takes the SecondOutputProcessValues entry at its own
                    // position.
                    for (var uutIndex = 0; uutIndex < spRTDData.UUTData.Count; uutIndex++)
                    {
                        SetPointDataValue uutItem = spRTDData.UUTData[uutIndex];
                        if (uutItem != null && atcspData.SecondOutputProcessValues != null && uutIndex < atcspData.SecondOutputProcessValues.Count())
                        {
                            uutItem.Value = atcspData.SecondOutputProcessValues[uutIndex];
                        }

                        // The wire type is read from the UUT info of the test data that owns this
                        // set point.
                        RTDInfo rtdInfo = spRTDData.TestData.UUTInfo as RTDInfo;

                        // Ra and Rb are filled only for three-wire RTDs; other wire types fill
                        // only UUTData.
                        if (rtdInfo != null && rtdInfo.WireType == RTDWireType.Wire3)
                        {
                            SetPointDataValue raItem = spRTDData.Ra[uutIndex];
                            SetPointDataValue rbItem = spRTDData.Rb[uutIndex];

                            // The bounds check uses SecondOutputProcessValues, the same source as
                            // the UUT reading.
                            if (raItem != null && rbItem != null && atcspData.SecondOutputProcessValues != null && uutIndex < atcspData.SecondOutputProcessValues.Count())
                            {
                                // Ra and Rb both take the same SecondOutputProcessValues entry as
                                // the UUT reading at this position.
                                raItem.Value = atcspData.SecondOutputProcessValues[uutIndex];
                                rbItem.Value = atcspData.SecondOutputProcessValues[uutIndex];
                            }
                        }
                    }
                }
            }
            else if (setPointData is ThermistorThermometerSetPointData)
            {
                ThermistorThermometerSetPointData spData = setPointData as ThermistorThermometerSetPointData;
                if (spData != null)
                {
                    // Thermistor UUT readings are copied by position from
                    // SecondOutputProcessValues.
                    for (var uutIndex = 0; uutIndex < spData.UUTData.Count; uutIndex++)
                    {
                        SetPointDataValue uutItem = spData.UUTData[uutIndex];
                        if (uutItem != null && atcspData.SecondOutputProcessValues != null && uutIndex < atcspData.SecondOutputProcessValues.Count())
                        {
                            uutItem.Value = atcspData.SecondOutputProcessValues[uutIndex];
                        }
                    }
                }
            }
            else if (setPointData is TemperatureTransmitterSetPointData)
            {
                // Transmitter data is tested before ThermometerSetPointDataBase, so a type
                // matching both is handled here.
                TemperatureTransmitterSetPointData spData = setPointData as TemperatureTransmitterSetPointData;
                if (spData != null)
                {
                    for (var uutIndex = 0; uutIndex < spData.UUTData.Count; uutIndex++)
                    {
                        SetPointDataValue uutItem = spData.UUTData[uutIndex];
                        if (uutItem != null && atcspData.OutputProcessValues != null && uutIndex < atcspData.OutputProcessValues.Count())
                        {
                            uutItem.Value = atcspData.OutputProcessValues[uutIndex];
                        }
                    }
                }
            }
            else if (setPointData is ThermometerSetPointDataBase)
            {
                ThermometerSetPointDataBase spData = setPointData as ThermometerSetPointDataBase;
                if (spData != null)
                {
                    // Thermometer UUT readings are copied by position from OutputProcessValues.
                    for (var uutIndex = 0; uutIndex < spData.UUTData.Count; uutIndex++)
                    {
                        SetPointDataValue uutItem = spData.UUTData[uutIndex];
                        if (uutItem != null && atcspData.OutputProcessValues != null && uutIndex < atcspData.OutputProcessValues.Count())
                        {
                            uutItem.Value = atcspData.OutputProcessValues[uutIndex];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 导入数据到温度开关的测试项目
        /// </summary>
        void ImportDataToSwitchItem(TemperatureSwitchTestDataItemBase testDataItem, ATCTestResult result)
        {
            // Switch items read only the contact result lists, not the process result lists used
            // for indicators.
            if (testDataItem == null || testDataItem.SetPointDatas == null || result.DIResult.ResultData.ContactResultPointLists == null)
                return;

            for (var spIndex = 0; spIndex < testDataItem.SetPointDatas.Count; spIndex++)
            {
                TemperatureSwitchSetPointDataBase sp = testDataItem.SetPointDatas[spIndex];
                if (sp == null)
                    continue;
                // The contact list for a set point is the first list with any point whose
                // ProcessIndex equals the set point's position; set point 1 uses the first list
                // holding a point with ProcessIndex 1.
                DIContactResultPointList processContactResult =
                    result.DIResult.ResultData.ContactResultPointLists.FirstOrDefault(t =>
                        t.ResultPoints.Any(p => p.ProcessIndex == spIndex));

                // A missing contact list skips only this set point; later set points are still
                // filled.
                if (processContactResult == null)
                    continue;

                // High switching values come from ascending points and low ones from descending
                // points, each matched by repeat index equal to the value's position.
                if (sp.HighSwitchingValue != null)
                {
                    for (var groupIndex = 0; groupIndex < sp.HighSwitchingValue.Count; groupIndex++)
                    {
                        DIContactResultPoint groupItem = processContactResult.ResultPoints.FirstOrDefault(t => t.RepeatIndex == groupIndex &&
                            t.ProcessDirection == ProcessDirection.Asc);

                        // A missing group leaves that value unchanged and skips the control type
                        // step for it.
                        if (groupItem != null)
                        {
                            // The ActionValue of the contact point becomes the switching value.
                            sp.HighSwitchingValue[groupIndex].Value = groupItem.ActionValue;
                        }
                        else
                            continue;
                        // 根据动作方向和触点状态来确定到底是高点，还是低点
                        if (!(result.DIResult.DUTInstrument is DIInstrumentSwitch))
                            continue;
                        // In the ascending pass, a close-break switch in High state or a
                        // break-close switch in Low state marks the point Low; this relies on
                        // CalibrationPoint being a TemperatureSwitchCalPointInfo, and each
                        // matching group writes the type again, so the last one decides.
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.SwitchContactCloseBreak && groupItem.SWState == SwitchStatus.High)
                        {
                            (sp.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                        }

                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.SwitchContactBreakClose && groupItem.SWState == SwitchStatus.Low)
                        {
                            (sp.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                        }
                    }
                }

                // The descending pass runs after the ascending one for the same set point.
                if (sp.LowSwitchingValue != null)
                {
                    for (int groupIndex = 0; groupIndex < sp.LowSwitchingValue.Count; groupIndex++)
                    {
                        DIContactResultPoint groupItem = processContactResult.ResultPoints.FirstOrDefault(t => t.RepeatIndex == groupIndex &&
                            t.ProcessDirection == ProcessDirection.Desc);

                        if (groupItem != null)
                        {
                            // The ActionValue of the descending contact point becomes the low
                            // switching value.
                            sp.LowSwitchingValue[groupIndex].Value = groupItem.ActionValue;
                        }
                        else
                            continue;
                        // 根据动作方向和触点状态来确定到底是高点，还是低点
                        if (!(result.DIResult.DUTInstrument is DIInstrumentSwitch))
                            continue;
                        // The same state and type pairs here set High, and since this pass runs
                        // last its setting wins: for a close-break switch with High state on both
                        // sides, the point is first marked Low, then High.
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.SwitchContactBreakClose && groupItem.SWState == SwitchStatus.Low)
                        {
                            (sp.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                        }

                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.SwitchContactCloseBreak && groupItem.SWState == SwitchStatus.High)
                        {
                            (sp.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
